/*
 * Takes single high-resolution screenshots of a camera, either on request or as a batch over a
 * range of languages. For each language a resolution list is built from orientation, proportion,
 * format and the language's langsApple flag. LateUpdate drives the batch one step per frame: it
 * either switches to the next queued language and rebuilds the list, or pops one resolution and
 * captures it. Each image goes to a language and resolution folder under dirBase as imgName plus
 * the format extension.
 */
using System.IO;
using UnityEngine;
using AssemblyCSharp;
using System.Collections.Generic;

public class ScreensShotsMngr : MonoBehaviour {

	public naveCtrlr             player;
	public Camera                cam;
	[Space(10)]
	public bool                  allImages;
	[Space(10)]
	public SnapDirection         orientation     = SnapDirection.Horizontal;
	public ScreenProportion      proportion      = ScreenProportion.prop16x9;
	public ScreenResolution      resolution      = ScreenResolution.res1920x1080;
	public SaveImagFormat        saveFormat      = SaveImagFormat.png;
	public int                   sshotLang;
	[Space(10)]
	public int                   fromLang;
	[Space(10)]
	public bool                  takeHiResShot;
	[Space(10)]
	public string dirBase  = string.Empty;
	[Space(10)]
	public string                imgName        = "I";
	public TextureFormat         txtrFormat      = TextureFormat.RGB24;
	public int                   txtrDepth       = 24;
	public bool                  autoDir         = true;
	public string dirOut       = string.Empty;
	public int resWidth             = 1920;
	public int resHeight            = 1080;
	public int toLang               = 37;
	[Space(10)]
	public List<ScreenResolution> bresolutions  = new List<ScreenResolution>();
	public List<int>             blanguages  = new List<int> ();

	/// <summary>
	/// fromLang is applied at once, so only fromLang+1 through toLang are queued, limited to valid
	/// indexes.
	/// </summary>
	[ContextMenu("Activa screenshots")]
	public void PrepareBatchScreenShots() {
		if (allImages) {
			Debug.Log ("Desactiva allImages");
			return;
		}
		blanguages  = new List<int> ();
		int numLangs = player.langs00 != null ? player.langs00.Length : 0;
		for (int i = fromLang + 1; i <= toLang; i++) {
			if (i >= 0 && i < numLangs) {
				blanguages.Add (i);
			}
		}
		player.SetLang (fromLang);
		sshotLang = fromLang;
		PrepareBatchResolutions (fromLang);
		allImages = true;
	}

	/// <summary>
	/// E.g. horizontal 16x9 gives 1920x1080, plus 2208x1242 when the language is marked in
	/// langsApple and saving JPG; 4x3 gives 2732x2048 only for marked languages and otherwise
	/// nothing. An invalid index leaves the list empty.
	/// </summary>
	public void PrepareBatchResolutions(int ixLang) {
		bresolutions = new List<ScreenResolution> ();
		int numLangs = player.langs00 != null ? player.langs00.Length : 0;
		if (ixLang < 0 || ixLang >= numLangs) {
			Debug.Log ("Lenguaje: " + ixLang + "  >> incorrecto");
			return;
		}
		bool isApple = player.langsApple [ixLang];
		if (orientation == SnapDirection.Horizontal) {
			if (proportion == ScreenProportion.prop16x9) {
				bresolutions.Add (ScreenResolution.res1920x1080); 
				if (isApple && saveFormat == SaveImagFormat.jpg) {
					bresolutions.Add (ScreenResolution.res2208x1242); 
				} 
			} else if (proportion == ScreenProportion.prop4x3 && isApple) { 
				bresolutions.Add (ScreenResolution.res2732x2048); 
			} 
		} else { 
			if (proportion == ScreenProportion.prop16x9) {
				bresolutions.Add (ScreenResolution.res1920x1080); 
				if (isApple && saveFormat == SaveImagFormat.jpg && isApple) {
					bresolutions.Add (ScreenResolution.res2208x1242); 
				}
			} else if (proportion == ScreenProportion.prop4x3 && isApple) { 
				bresolutions.Add (ScreenResolution.res2732x2048);
			} 
		}
	} 

	/// <summary>
	/// Path dirBase, langs00 entry, then HOR_ or VER_ plus the resolution name; false only when
	/// dirBase is missing.
	/// </summary>
	public bool ChkDirStruct() {
		if (!Directory.Exists (dirBase)) {
			return false;
		}
		if (autoDir) {
			dirOut = dirBase + "/" + player.langs00 [sshotLang] + "/" + (orientation == SnapDirection.Horizontal ? "HOR_" : "VER_") + resolution.ToString ();
		}
		Directory.CreateDirectory (dirOut);
		return true;
	}

	// la captura: el lote (idiomas x resoluciones) o una sola
	void LateUpdate() {
		// A language switch returns without capturing, so the new language is set one frame before
		// its first shot; a pending manual request keeps the batch from advancing that frame.
		if (allImages && !takeHiResShot) {
			if (bresolutions.Count == 0) {
				if (blanguages.Count == 0) {
					allImages = false;
					Debug.Log ("screenshots >> terminados");
					return;
				}
				sshotLang = blanguages [0];
				blanguages.RemoveAt (0);
				player.SetLang (sshotLang);
				PrepareBatchResolutions (sshotLang);
				return;
			}
			// Setting resolution and takeHiResShot here makes the code below capture it in this
			// same frame.
			resolution = bresolutions [0];
			bresolutions.RemoveAt (0);
			takeHiResShot = true;
		}
		if (!takeHiResShot) {
			return;
		}
		takeHiResShot = false;
		// SetWH must precede ChkDirStruct and the texture sizes.
		SetWH ();
		if (!ChkDirStruct ()) {
			Debug.Log ("dir base: " + dirBase + "  >> no existe");
			allImages = false;
			return;
		}
		// A new render texture per shot, destroyed once read, with the camera restored to the
		// screen afterwards.
		RenderTexture rt = new RenderTexture (resWidth, resHeight, txtrDepth);
		cam.targetTexture = rt;
		Texture2D screenShot = new Texture2D (resWidth, resHeight, txtrFormat, false);
		cam.Render ();
		RenderTexture.active = rt;
		screenShot.ReadPixels (new Rect (0, 0, resWidth, resHeight), 0, 0);
		cam.targetTexture = null;
		RenderTexture.active = null;
		Destroy (rt);
		byte[] bytes = saveFormat == SaveImagFormat.png ? screenShot.EncodeToPNG () : saveFormat == SaveImagFormat.jpg ? screenShot.EncodeToJPG () : screenShot.GetRawTextureData ();
		// File.WriteAllBytes replaces an existing file, so a second shot into the same folder
		// overwrites the first.
		File.WriteAllBytes (ScreenShotName (), bytes);
		Debug.Log ("screenshot >> " + ScreenShotName ());
	}

	/// <summary>
	/// Only with autoDir; vertical swaps the sides, e.g. res2732x2048 becomes 2048x2732, and other
	/// values keep the current size.
	/// </summary>
	void SetWH() {
		if (!autoDir) {
			return;
		}
		if (orientation == SnapDirection.Horizontal) {
			if (resolution == ScreenResolution.res1920x1080) {
				resWidth = 1920;  
				resHeight = 1080;
			} else if (resolution == ScreenResolution.res2208x1242) {
				resWidth = 2208;  
				resHeight = 1242;		
			} else if (resolution == ScreenResolution.res2560x1440) {
				resWidth = 2560;  
				resHeight = 1440;			
			} else if (resolution == ScreenResolution.res2732x2048) {
				resWidth = 2732;  
				resHeight = 2048;		
			}
		
		} else {
			if (resolution == ScreenResolution.res1920x1080) {
				resWidth = 1080;  
				resHeight = 1920;
			} else if (resolution == ScreenResolution.res2208x1242) {
				resWidth = 1242;  
				resHeight = 2208;		
			} else if (resolution == ScreenResolution.res2560x1440) {
				resWidth = 1440;  
				resHeight = 2560;			
			} else if (resolution == ScreenResolution.res2732x2048) {
				resWidth = 2048;  
				resHeight = 2732;		
			}
		}
	}

	public string ScreenShotName() {
		return dirOut + "/" + imgName + "." + saveFormat.ToString ();
	}

	public void TakeHiResShot() {
		takeHiResShot = true;
	}

	[ContextMenu ("Canvas ")]
	public void ChkCanvas () {
		if (player.mainCanvasCanvas.renderMode != RenderMode.ScreenSpaceCamera) {
			player.mainCanvasCanvas.renderMode = RenderMode.ScreenSpaceCamera;
		}
	}
	void Start () {
		// Replaces any inspector camera with the one on this GameObject.
		cam = gameObject.GetComponent<Camera>();
	}

	[ContextMenu ("Select Base Directory")]
	public void SelectBaseDir() {
		if (dirBase == string.Empty) {
			dirBase = Application.dataPath + "/ScreenShots";
		}
		Directory.CreateDirectory (dirBase);
	}

	/// <summary>
	/// Falls back to dirBase when dirOut is empty; clearing autoDir keeps the chosen folder and
	/// size.
	/// </summary>
	[ContextMenu ("Select Out Directory")]
	public void SelectOutDir() {
		if (dirOut == string.Empty) {
			SelectBaseDir ();
			dirOut = dirBase;
		}
		Directory.CreateDirectory (dirOut);
		autoDir = false;
	}
}
