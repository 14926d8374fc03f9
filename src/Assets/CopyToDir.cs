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
	   }
}
