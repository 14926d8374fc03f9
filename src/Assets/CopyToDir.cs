/*
 * Editor utility that copies listed image files from per-language source folders into three target
 * folders under dirBase, once for every entry in player.langs00. CopyImgsToDirStore builds each
 * language path and calls CopyFiles once per target set. It then adds up the returned counts and
 * logs the total number of files copied.
 */
using UnityEngine;


public class CopyToDir : MonoBehaviour 
{
	   public naveCtrlr player;

	   [Space(10)]	
	   public string dirBase = string.Empty;

	   [Space(10)]	
       public string dirFrom_ph = "VER_res1920x1080";
       public string dirFrom_t7 = "HOR_res1920x1080";
       public string dirFrom_t10 = "HOR_res1920x1080";
       public string dirTo_ph   = "ph";
       public string dirTo_t7   = "t7";
       public string dirTo_t10   = "t10"; 
       public string[] files_ph;
       public string[] files_t7;
       public string[] files_t10;

	   [ContextMenu("Copy Images to Dir Store")]
       public void CopyImgsToDirStore() 
       {
           // A null langs00 gives zero iterations, so nothing is copied and the log shows 0.
           int numLangs = player.langs00 != null ? player.langs00.Length : 0;
           int n = 0;
           for (int i = 0; i < numLangs; i++)
           {
               string dirLang = dirBase + "/" + player.langs00[i] + "/";
               n += CopyFiles(dirLang + dirFrom_ph, dirLang + dirTo_ph, files_ph);
               n += CopyFiles(dirLang + dirFrom_t7, dirLang + dirTo_t7, files_t7);
               n += CopyFiles(dirLang + dirFrom_t10, dirLang + dirTo_t10, files_t10);
           }
           Debug.Log("CopyImgsToDirStore >> copiados: " + n);
	   }

       int CopyFiles(string dirFrom, string dirTo, string[] files)
       {
           int n = 0;
           for (int i = 0; i < files.Length; i++)
           {
               // Missing source files are skipped without a message. The target folder is created
               // only when a source file exists, and existing copies are overwritten.
               if (System.IO.File.Exists(dirFrom + "/" + files[i]))
               {
                   System.IO.Directory.CreateDirectory(dirTo);
                   System.IO.File.Copy(dirFrom + "/" + files[i], dirTo + "/" + files[i], true);
                   n++;
               }
           }
           return n;
       }
}
