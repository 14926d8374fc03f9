/*
 * Records image sequences of the game camera for each take listed in cfgTomas and for each
 * language in a range, one step per LateUpdate. PrepareBatchScreenShots sizes the textures in the
 * ScrrensShotsHolder and queues the languages. PrepareLang applies a language and queues the take
 * ids, and PrepareIm loads one take's delay and frame count. ControlVideo waits out the delay,
 * reads each rendered frame into ssh.screenshots, writes them to dirOut, then pops the next take
 * or language until both queues are empty. With NoRec set the same schedule runs without
 * rendering, creating folders or writing files.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class ScreenVideoMngr : MonoBehaviour {

	public naveCtrlr             player;
	public ScrrensShotsHolder    ssh;
	public PanelAnswerCtrlr      pAnswers;
	public PnlGameEndCtrlr       gameEndCtrlr;
	public SlideSherlok          slideSherlok;
	public GameObject            goPanelEnd;
	[Space(10)]
	public Camera                cam;
	public bool                  dummySave       = false;
	/// <summary>
	/// Frames ControlVideo skips before its first capture; PrepareIm overwrites it from the take's
	/// config.
	/// </summary>
	public int                   delayFramesToStart = 0;

	[Space(10)]
	public bool                  recActivo       = false;
	/// <summary>
	/// When true, frames are counted but no render texture is created and nothing is captured or
	/// saved.
	/// </summary>
	public bool                  NoRec           = true;
	[Space(10)]
	public SnapDirection         orientation     = SnapDirection.Horizontal;
	public ScreenProportion      proportion      = ScreenProportion.prop16x9;
	public VideoResolution       resolution      = VideoResolution.res1920x1080;
	public SaveVideoImagFormat   saveFormat      = SaveVideoImagFormat.png;
	public int                   sshotLang;
	[Space(10)]
	public int                   fromLang;
	[Space(10)]
	public bool                  takeHiResShot;
	[Space(10)]
	public string                dirBase         = string.Empty;
	[Space(10)]
	public bool                  soloTomaActual  = true;
	public string                tomaName        = "G1";
	public bool                  ecoFilesWrite   = true;
	public bool					 reActivaCamDuranteRec = true;
	public TextureFormat         txtrFormat      = TextureFormat.RGB24;
	public int                   txtrDepth       = 24;
	/// <summary>
	/// When true, SetWH derives the size from orientation and resolution, and ChkDirStruct rebuilds
	/// dirOut; SelectOutDir clears it.
	/// </summary>
	public bool                  autoDir         = true;
	public string dirOut       = string.Empty;
	public int resWidth             = 1920;
	public int resHeight            = 1080;
	public int toLang               = 37;
	[Space(10)]
	public List<int> blanguages  = new List<int> ();
	public int numImgsToSave = 30;
	public int                   frameRate       = 30;
	[Space(10)]
	public int                   actualFrameImage;
	/// <summary>
	/// Frames counted since the current take started, delay frames included.
	/// </summary>
	public int                   actualFrame;
	/// <summary>
	/// Take ids left for the current language.
	/// </summary>
	public List<string>          bimages         = new List<string> ();
	private RenderTexture         rt;
	[Space(10)]
	public CfgSaveVideo[]    cfgTomas;
	[Space(10)]
	public CfgStoredGame         storedGame1;
	public CfgStoredGame         storedGame2;
	public CfgStoredGame         storedGame3;
	[Space(10)]
	public ScoreData             gameEnd1;
	public ScoreData             gameEnd2;
	public ScoreData             gameEnd3;


	/// <summary>
	/// Starts a batch and is ignored while one runs. With soloTomaActual the texture count is
	/// numFramesToSave of tomaName; otherwise it is the sum over saved takes, e.g. takes of 30 and
	/// 60 frames give 90 textures, while each take writes from slot 0.
	/// </summary>
	public void PrepareBatchScreenShots() {
		if (recActivo) {
			Debug.Log ("Desactiva recActivo");
			return;
		}
		// A screen-space-overlay canvas is not drawn by cam.Render, so the main canvas is switched
		// to camera space to appear in the captures.
		ChkCanvas ();
		if (!NoRec) {
			Application.targetFrameRate = frameRate;
			// SetWH must run before the render texture and the textures are sized below.
			SetWH ();
		}
		rt = NoRec ? null : new RenderTexture (resWidth, resHeight, txtrDepth);

		int numImgs;
		if (soloTomaActual) {
			numImgs = GetMaxScreenShotsToma (tomaName);
		} else {
			numImgs = GetMaxScreenShotsAllTomas ();
		}
		PrepareScreenShots (numImgs);

		blanguages  = new List<int> ();
		// Queues fromLang through toLang inclusive, dropping indexes outside player.langs00; e.g.
		// fromLang 2 and toLang 37 with 5 languages queue 2, 3 and 4.
		int numLangs = player.langs00 != null ? player.langs00.Length : 0;
		for (int i = fromLang; i <= toLang; i++) {
			if (i >= 0 && i < numLangs) {
				blanguages.Add (i);
			}
		}
		// Set before PrepareLang, which clears it again if the output directory can't be made.
		recActivo = true;
		PrepareLang ();
        
	}

	/// <summary>
	/// Pops the next language, applies it, rebuilds the take queue and loads the first take; does
	/// nothing when no language is queued.
	/// </summary>
	private void PrepareLang() {
		if (blanguages.Count == 0) {
			return;
		}
		sshotLang = blanguages [0];
		// sshotLang must be set before ChkDirStruct, which names the folder after
		// player.langs00[sshotLang].
		player.SetLang (sshotLang);
		blanguages.RemoveAt (0);

		// This check still uses the previous tomaName; PrepareIm checks again once the new take is
		// loaded.
		if (!NoRec && !ChkDirStruct ()) {
			Debug.Log ("dir out: " + dirOut + "  >> no existe");
			recActivo = false;
			return;
		}

		bimages  = new List<string> ();
		if (soloTomaActual) {
			bimages.Add (tomaName); 
		} else {
			for (int i = 0; i < cfgTomas.Length; i++) {
				if (cfgTomas [i].save) {
					bimages.Add (cfgTomas [i].id); 
				}
			}
		}
		// Resets the frame counters so the new language's first take starts at slot 0.
		ReStartScreenShots ();
		PrepareIm (bimages [0]);
		bimages.RemoveAt (0);

	}

	/// <summary>
	/// Sum of numFramesToSave over entries marked save; 0 when cfgTomas is null or none is marked.
	/// </summary>
	int GetMaxScreenShotsAllTomas() {
		int sum = 0;
		int numTomas = cfgTomas != null ? cfgTomas.Length : 0;
		for (int i = 0; i < numTomas; i++) {
			if (cfgTomas [i] != null && cfgTomas [i].save) {
				sum += cfgTomas [i].numFramesToSave;
			}
		}
		return sum;
	}

	/// <summary>
	/// numFramesToSave of the first entry whose id matches, or 0 if none does.
	/// </summary>
	int GetMaxScreenShotsToma(string qToma) {
		int numTomas = cfgTomas != null ? cfgTomas.Length : 0;
		for (int i = 0; i < numTomas; i++) {
			if (cfgTomas [i] != null && cfgTomas [i].id == qToma) {
				return cfgTomas [i].numFramesToSave;
			}
		}
		return 0;
	}

	/// <summary>
	/// Replaces the holder's array with cuantas textures at the current resWidth x resHeight and
	/// format; ControlVideo reads into these slots.
	/// </summary>
	void PrepareScreenShots(int cuantas) {
		ssh.resWidth = resWidth;
		ssh.resHeight = resHeight;
		ssh.txtrFormat = txtrFormat;
		ssh.screenshots = new Texture2D[cuantas];
		for (int i = 0; i < cuantas; i++) {
			ssh.screenshots [i] = new Texture2D (resWidth, resHeight, txtrFormat, false);
		}
	}

	private void ReStartScreenShots() {
		// -1 because ControlVideo increments before use, so the first capture lands in slot 0.
		actualFrameImage = -1;
		actualFrame		 = 0;
		recActivo = true;
	}

	/// <summary>
	/// Copies delay, frame count and id from the first matching entry; an unknown id leaves the
	/// previous settings in place.
	/// </summary>
	public void PrepareIm(string qToma) {
		int numTomas = cfgTomas != null ? cfgTomas.Length : 0;
		for (int i = 0; i < numTomas; i++) {
			if (cfgTomas [i] != null && cfgTomas [i].id == qToma) {
				delayFramesToStart = cfgTomas [i].delayFrames;
				numImgsToSave = cfgTomas [i].numFramesToSave;
				tomaName			= cfgTomas [i].id  ;
				if (!NoRec && !ChkDirStruct ()) {
					Debug.Log ("dir out: " + dirOut + "  >> no existe");
					recActivo = false;
				}
				return;
			}
		}
	}

	/// <summary>
	/// accFrame1, 2 or 3 of the matching take for qAcc 1 to 3; -1 for any other qAcc or an unknown
	/// take.
	/// </summary>
	int GetFrameAcc(string qToma, int qAcc) {
		int numTomas = cfgTomas != null ? cfgTomas.Length : 0;
		for (int i = 0; i < numTomas; i++) {
			if (cfgTomas [i] != null && cfgTomas [i].id == qToma) {
				if (qAcc == 1) {
					return cfgTomas [i].accFrame1;
				}
				if (qAcc == 2) { 
					return cfgTomas [i].accFrame2;
				}
				if (qAcc == 3) {
					return cfgTomas [i].accFrame3;
				}
				return -1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same lookup for parm1 to parm3, returning -1.0 when nothing matches.
	/// </summary>
	float GetParmToma(string qToma, int qParm) {
		int numTomas = cfgTomas != null ? cfgTomas.Length : 0;
		for (int i = 0; i < numTomas; i++) {
			if (cfgTomas [i] != null && cfgTomas [i].id == qToma) {
				if (qParm == 1) {
					return cfgTomas [i].parm1;
				}
				if (qParm == 2) {
					return cfgTomas [i].parm2;
				}
				if (qParm == 3) {
					return cfgTomas [i].parm3;
				}
				return -1.0f;
			}
		}
		return -1.0f;
	}

	/// <summary>
	/// LateUpdate runs after every Update of the frame, so captures see the frame's final state;
	/// ControlVideo's result decides whether recording continues.
	/// </summary>
	void LateUpdate() {
		if (recActivo) {
			recActivo = ControlVideo ();
		}
	}

	// un frame de la toma: tras delayFramesToStart, numImgsToSave capturas; luego las guarda y sigue con la toma o el idioma siguiente
	public bool ControlVideo() {
		// With delayFramesToStart 2 and numImgsToSave 3: frames 1 and 2 only wait, frames 3 to 5
		// capture into slots 0 to 2, and frame 6 saves and moves on.
		actualFrame++;
		if (actualFrame <= delayFramesToStart) {
			return true;
		}
		actualFrameImage++;
		if (actualFrameImage < numImgsToSave) {
			if (!NoRec) {
				// Renders into rt and makes it active so ReadPixels copies from it, then restores
				// both so the camera draws to the screen again.
				cam.targetTexture = rt;
				cam.Render ();
				RenderTexture.active = rt;
				ssh.screenshots [actualFrameImage].ReadPixels (new Rect (0, 0, resWidth, resHeight), 0, 0);
				cam.targetTexture = null;
				RenderTexture.active = null;
			}
			return true;
		}
		if (!NoRec) {
			SaveScreenShots (numImgsToSave);
		}
		// Returns recActivo, not true, because PrepareIm and PrepareLang clear it when the output
		// directory is missing.
		if (bimages.Count > 0) {
			ReStartScreenShots ();
			PrepareIm (bimages [0]);
			bimages.RemoveAt (0);
			return recActivo;
		}
		if (blanguages.Count > 0) {
			PrepareLang ();
			return recActivo;
		}
		Debug.Log ("video >> terminado");
		return false;
	}

	/// <summary>
	/// False only when dirBase is missing. With autoDir the path is dirBase, the langs00 entry,
	/// HOR_ or VER_ plus the resolution name, then tomaName, e.g. ".../HOR_res1920x1080/G1";
	/// otherwise dirOut is used as set. CreateDirectory also makes missing parent folders.
	/// </summary>
	public bool ChkDirStruct() {
		if (!Directory.Exists (dirBase)) {
			return false;
		}
		if (autoDir) {
			dirOut = dirBase + "/" + player.langs00 [sshotLang] + "/" + (orientation == SnapDirection.Horizontal ? "HOR_" : "VER_") + resolution.ToString () + "/" + tomaName;
		}
		Directory.CreateDirectory (dirOut);
		return true;
	}

	/// <summary>
	/// Only with autoDir; vertical orientation swaps the sides, e.g. res1600x1200 gives 1200x1600,
	/// and other resolution values keep the current size.
	/// </summary>
	void SetWH() {
		if (!autoDir) {
			return;
		}
		if (orientation == SnapDirection.Horizontal) {
			if (resolution == VideoResolution.res1920x1080) {
				resWidth = 1920;  
				resHeight = 1080;
			} else if (resolution == VideoResolution.res1600x1200) {
				resWidth = 1600;  
				resHeight = 1200;		
			}
		
		} else {
			if (resolution == VideoResolution.res1920x1080) {
				resWidth = 1080;  
				resHeight = 1920;
			} else if (resolution == VideoResolution.res1600x1200) {
				resWidth = 1200;  
				resHeight = 1600;		
			}
		}
	}

	/// <summary>
	/// dirOut/tomaName_index plus the saveFormat name as extension, e.g. G1_0.png.
	/// </summary>
	public string ScreenShotName() {
		return dirOut + "/" + tomaName + "_" + actualFrameImage.ToString () +
			    "." + saveFormat.ToString ();
	}

	/// <summary>
	/// Same name for an explicit frame index; SaveScreenShots uses this form.
	/// </summary>
	public string ScreenShotName(int ixFrame) {
		return dirOut + "/" + tomaName + "_" + ixFrame.ToString () +
			"." + saveFormat.ToString ();
	}

	[ContextMenu ("Canvas ")]
	public void ChkCanvas () {
		if (player.mainCanvasCanvas.renderMode != RenderMode.ScreenSpaceCamera) {
			player.mainCanvasCanvas.renderMode = RenderMode.ScreenSpaceCamera;
		}
	}

	void Start () {
	}

	/// <summary>
	/// Writes the first numImgs textures, bounded by the array length, as PNG, JPG or raw texture
	/// bytes depending on saveFormat.
	/// </summary>
	void SaveScreenShots(int numImgs) {
		for (int i = 0; i < numImgs && i < ssh.screenshots.Length; i++) {
			Texture2D im = ssh.screenshots [i];
			File.WriteAllBytes (ScreenShotName (i), saveFormat == SaveVideoImagFormat.png ? im.EncodeToPNG () : saveFormat == SaveVideoImagFormat.jpg ? im.EncodeToJPG () : im.GetRawTextureData ());
		}
		if (ecoFilesWrite) {
			Debug.Log ("video >> " + numImgs + " imagenes en: " + dirOut);
		}
	}

	/// <summary>
	/// Defaults to Application.dataPath/ScreenVideo when dirBase is empty, then creates it.
	/// </summary>
	public void SelectBaseDir() {
		if (dirBase == string.Empty) {
			dirBase = Application.dataPath + "/ScreenVideo";
		}
		Directory.CreateDirectory (dirBase);
	}
	
	/// <summary>
	/// Falls back to dirBase when dirOut is empty; clearing autoDir stops ChkDirStruct and SetWH
	/// overriding the chosen folder and size.
	/// </summary>
	public void SelectOutDir() {
		if (dirOut == string.Empty) {
			SelectBaseDir ();
			dirOut = dirBase;
		}
		Directory.CreateDirectory (dirOut);
		autoDir = false;
	}

	public void SelectStoredGame(int ix) {
	}

}
