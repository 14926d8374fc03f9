#define ACTIVE_BUTTONS_BLANK_ON_TOUCH

using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PgCtrlrGame1 : MonoBehaviour {

	public naveCtrlr player;
	public PgCtrlrGame2 pgGamectrlr2;
	public GameDefs gameDefs;
	public RepoColors repoColors;
	public PgSupervisor pageSupervisor;
	[Space(10)]
	public PnlCtrltGame pnlGameCtrlr;

	public PanelAnswerCtrlr panelAnswers;
	public bool slvsBoxMax;
	public int colorVarsSchema=6;
	public SpriteListView[] slvs;
	[Space(10)]
	public int maxSlvsActivos = 6;
	public float slvZoomMin= 0.6f;
	public float slvZoomMax = 1.2f;
	public float maxSeparcSlvs = 30.0f;
	public float minSeparcSlvs = 10.0f;
	public float marginLeft = 35;
	[Space(10)]
	public float slvImgSize = 80;
	public float slvMaxImgSize= 90;
	public float slvDeltaSizeElement = 10;
	public float slvDeltaFrameWidth = 24;

	public float uMargin;
	public float uMinSep;

	[Space(10)]
	public float slvZoomMinActual = .4f;
	public float slvZoomMaxActual = 1.2f;
	public float slvZoomStart =1;
	public float slvZoomActual =1;
	public float slvZoomActualPstsS1 =1;
	public Slider slvZoomSlider;

	public RectTransform[] rySlvDobles;
	[Space(10)]
	public float rayasUpH = 50;
	public float rayasDnH = 20;
	[Space(10)]
	public float scnH;
	public float scnW;
	public float pageTop;
	public float pageH;
	public float slvPosY;
	[Space(10)]
	public float marginBotBase=10;
	public float marginBotH=10;
	[Space(10)]
	public RectTransform pageRect;
	[Space(10)]
	public RectTransform canvasRect;
	public RectTransform[] ancestorsRects;
	[Space(10)]
	public int gameXdefecto=0;
	public GameDef gamedef;
	public int numGameVars;
	public int numGameSlvs;
	public V2i[] gameAnswers;
	public V2i[] gamePistasInic;

	public float[] slvPosX;
	public float[] slvPosC;
	public float[] slvVarPosX;
	public float[] slvVarPosY;

[ContextMenu("Inic Page")]
public void InicPageCtrlr () {
	
	pageRect = this.transform.GetComponent<RectTransform>();
	pageTop = pageRect.anchoredPosition.y;

	float sH;
	Transform parentCandidato = this.transform.parent;

	scnH= 0;

	int ancestorsRectsCount=0;

	while (parentCandidato != null) {
		if (parentCandidato.parent == null) {
			canvasRect = parentCandidato.GetComponent<RectTransform>();
			sH = canvasRect.sizeDelta.y;
			scnH= sH;
			break;
		} else {
			if (parentCandidato.GetComponent<RectTransform>() != null) {
				pageTop += parentCandidato.GetComponent<RectTransform>().anchoredPosition.y;
				ancestorsRectsCount++;
			} 
		}
		parentCandidato = parentCandidato.parent;
	}
	if (ancestorsRectsCount > 0) {
		ancestorsRects = new RectTransform[ancestorsRectsCount];
		parentCandidato = this.transform.parent;
		for(int i=0;i<ancestorsRectsCount;i++) {
			if (parentCandidato.GetComponent<RectTransform>() != null) {
				ancestorsRects[i] = parentCandidato.GetComponent<RectTransform>();
			} 
			parentCandidato = parentCandidato.parent;
		}
	}

	
	pageH = pageRect.rect.height;
	slvPosY = panelAnswers.panelBot - rayasUpH - rayasDnH;

	slvPosX = new float[maxSlvsActivos];
	slvPosC = new float[maxSlvsActivos];
	slvVarPosX = new float[maxSlvsActivos];
}

public void RecalcScreenPos(bool esCambioOrientac=false) {
// recalc screenH as sizeview may be not the same in new orientation
// same to pageH - pageposY del page
int ancestorsRectsCount = ancestorsRects == null ? 0 : ancestorsRects.Length;

pageTop = pageRect.anchoredPosition.y;
if (ancestorsRectsCount > 0) {
	for(int i=0;i<ancestorsRectsCount;i++) {
		if (ancestorsRects[i] != null) {
			pageTop += ancestorsRects[i].anchoredPosition.y;
		}
	}
}

scnH = canvasRect.sizeDelta.y;
pageH = pageRect.rect.height;

scnW= pageRect.sizeDelta.x;

if (esCambioOrientac) {
	panelAnswers.ReSetZoom(false);
}

panelAnswers.RecalcScreenPos(true, true);
panelAnswers.ReCalcSpritesPanel(true, false);
if (esCambioOrientac) {
	panelAnswers.RecalcScreenPosForMaxSlv();
}
slvPosY = panelAnswers.panelBot - rayasUpH - rayasDnH;

if (esCambioOrientac) {
	RecalcViewsVars();
}
panelAnswers.UpdateAnswerSelect();
RecalcViewsVars();
}

public void AnswersRecalcPanel() {
	panelAnswers.ShowPistasInic();
}

public void RecalcAnswers() {
	panelAnswers.RecalcScreenPos(true, false);
	panelAnswers.ResetSpritesPanel();
}

public void RecalcViewsVars() {

	// Game viewSolv
	slvZoomActual = slvZoomStart;
	CalcSlvZoomMax();

	CalcSlvPos();
	for(int slvit=0;slvit<numGameSlvs;slvit++) {
		slvs[slvit].zoomActual = slvZoomActual;
		slvs[slvit].RecalcScreenPos();
		slvs[slvit].UpdateSprites();
	}
}

#region Buttons Responses	

	[ContextMenu("Set Max Zoom Posible")]
	public void SetMaxZoomPosible () {

		// get TOP of page
		// page IS child of anchor/panel --> anchor --> useful for return
		int ancestorsRectsCount = ancestorsRects == null ? 0 : ancestorsRects.Length;

		pageTop = pageRect.anchoredPosition.y;
		if (ancestorsRectsCount > 0) {
			for(int i=0;i<ancestorsRectsCount;i++) {
				if (ancestorsRects[i] != null) {
					pageTop += ancestorsRects[i].anchoredPosition.y;
				}
			}
		}
 
		scnH = canvasRect.sizeDelta.y;
		pageH = pageRect.rect.height;
		scnW = pageRect.sizeDelta.x;

		panelAnswers.SetZoom(1000f, true);
		panelAnswers.RecalcScreenPos(true, false);
		panelAnswers.ReCalcSpritesPanel(true, false);
		slvPosY = panelAnswers.panelBot - rayasUpH - rayasDnH; 

		player.PlayAudioHud (player.click); 

		slvZoomActual = 1000;
		CalcSlvZoomMax ();
		CalcSlvPos();

		for(int slvit=0;slvit<numGameSlvs;slvit++) {
			slvs[slvit].zoomActual = slvZoomActual;
			slvs[slvit].RecalcScreenPos();
			slvs[slvit].UpdateSprites();
		}
		panelAnswers.UpdateAnswerSelect();

		
		if (panelAnswers.s2enS1) {
			panelAnswers.ResetZoomPanInv ();
			pgGamectrlr2.SetZoomPistasS1(panelAnswers.pvInvitadoZoomInic);
		}

	}

#endregion
	
#region Stablish Game
	public void InicGame(GameDef newgame, V2i[] newanswers, V2i[] newpistasinic, bool esTest) {

		// pista viewers
		panelAnswers.InicPistasViewer();

		if (newgame == null) {
			gamedef = gameDefs.gameDefinitions[gameXdefecto];
			ResetGameAnswers ();
		} else {
			gamedef = newgame;
			gameAnswers = newanswers;
			gamePistasInic = newpistasinic;
		}

		// Game viewAnswers
		panelAnswers.InicGame(gamedef.tipoAnswrs, gamedef.numRows, gamedef.numCols, esTest);

		// Game viewSolv
		slvZoomActual = slvZoomStart;
		CalcSlvZoomMax();

		CalcSlvPos();
		for(int slvit=0;slvit<numGameSlvs;slvit++) {
			slvs[slvit].InicGame(
				gamedef.gameslvs[slvit].repoId,
				gamedef.gameslvs[slvit].maxSprites,
				slvImgSize,
				slvDeltaSizeElement,
				slvDeltaFrameWidth,
				slvZoomActual,
				true);
		}
		panelAnswers.UpdateAnswerSelect();
	}

	public void RepiteGame() {

		// pista viewers

		panelAnswers.InicPistasViewer();
		// Game viewAnswers
		panelAnswers.InicGame(gamedef.tipoAnswrs, gamedef.numRows, gamedef.numCols, false);

		// Game viewSolv
		slvZoomActual = slvZoomStart;
		CalcSlvZoomMax();

		CalcSlvPos();
		for(int slvit=0;slvit<numGameSlvs;slvit++) {
			slvs[slvit].InicGame(
				gamedef.gameslvs[slvit].repoId,
				gamedef.gameslvs[slvit].maxSprites,
				slvImgSize,
				slvDeltaSizeElement,
				slvDeltaFrameWidth,
				slvZoomActual,
				true);
		}
		panelAnswers.UpdateAnswerSelect();

		// reset pstsViewer
		pgGamectrlr2.ResetPistas ();
	}

	private void ResetGameAnswers() {
		int size = gamedef.numCols * gamedef.numRows;
		gameAnswers = new V2i[size];
		gamePistasInic = new V2i[size];

		for( int i=0;i<size;i++) {
			gameAnswers[i] = new V2i(-1,-1);
			gamePistasInic[i] = new V2i(-1,-1);
		}
	}
		
	#endregion

	#region Calculus
private void CalcSlvZoomMax() {

	numGameSlvs = gamedef.numSlvs;
	numGameVars = gamedef.numVars;

	uMargin = marginLeft;
	uMinSep = minSeparcSlvs;

	float width = scnW - marginLeft * 2 - (numGameSlvs-1) * minSeparcSlvs; // total width slvs to distribute
	float ancho = width / numGameSlvs; // width for each slv
	float elementSize = ancho-slvDeltaFrameWidth;
	if (elementSize > slvMaxImgSize) elementSize = slvMaxImgSize;
	slvZoomMaxActual = elementSize / slvImgSize;
	slvZoomMinActual = slvZoomMin;

	if (slvZoomActual > slvZoomMaxActual) slvZoomActual = slvZoomMaxActual;
	if (slvZoomActual < slvZoomMinActual) slvZoomActual= slvZoomMinActual;

	if (slvZoomActual > (slvZoomMaxActual - 0.25f)) {
		uMargin = marginLeft * 0.7f;
		uMinSep = minSeparcSlvs * 0.5f;

		width = scnW - uMargin * 2 - (numGameSlvs-1) * uMinSep; // total width slvs to distribute
		ancho = width / numGameSlvs; // width for each slv
		elementSize = ancho-slvDeltaFrameWidth;
		if (elementSize > slvMaxImgSize) elementSize = slvMaxImgSize;
		slvZoomMaxActual = elementSize / slvImgSize;
		slvZoomMinActual = slvZoomMin;

		slvZoomActual = slvZoomMaxActual;

		if (slvZoomActual < slvZoomMinActual) slvZoomActual= slvZoomMinActual;
	}

	if (! panelAnswers.s2enS1) {
		slvZoomSlider.minValue = slvZoomMinActual;
		slvZoomSlider.maxValue = slvZoomMaxActual;
		slvZoomSlider.value = slvZoomActual;
	}
}

	private bool HayMixDobles(GameDef gamedef) {
		bool hayDelSimple = false;
		bool hayDelDoble = false;

		for (int i = 0; i < gamedef.numVars; i++) {
			if (gamedef.gamevars [i].tipoVar == TipoVar.doble) {
				hayDelDoble = true;
			} else if (gamedef.gamevars [i].tipoVar == TipoVar.unitario) {
				hayDelSimple = true;
			}
		}
		if (hayDelSimple && hayDelDoble)
			return true;
		else
			return false;
	}

	private void CalcSlvPos() {

		if (gamedef == null)
			gamedef = gameDefs.gameDefinitions [gameXdefecto];
		
		numGameSlvs = gamedef.numSlvs;
		numGameVars = gamedef.numVars;

		bool esDoble = HayMixDobles (gamedef);

		slvPosY = panelAnswers.panelBot - rayasUpH - rayasDnH;

		// Calculo posiciones de los slvs
		// Parto de slvImgSize slvDeltaSizeElement

		slvPosX = new float[maxSlvsActivos];
		slvPosC = new float[maxSlvsActivos];
		slvVarPosX = new float[maxSlvsActivos];

		float maxTotalWidth = scnW - uMargin * 2 - (numGameSlvs-1) * uMinSep; // total width slvs to distribute
		float slvWidthMax = (slvImgSize * slvZoomMaxActual)+ slvDeltaFrameWidth; // slv with for a slv having max sprite size
		float slvVsMaxTotalWidth = slvWidthMax * numGameSlvs;
		float deltaTotalWidth = maxTotalWidth - slvVsMaxTotalWidth;
		float separ = numGameSlvs>1 ? deltaTotalWidth / (numGameSlvs-1) : deltaTotalWidth;

		if (separ > maxSeparcSlvs)
			separ = maxSeparcSlvs;
		if (separ< uMinSep)
			separ = uMinSep;

		float ancho = slvWidthMax + separ;

		float margenH = (scnW - ( slvWidthMax * numGameSlvs + separ * (numGameSlvs - 1))) *.5f;
		float slvMid = slvWidthMax *0.5f;

		// get slv pos
		for(int slvit=0;slvit<numGameSlvs;slvit++) {
			slvPosX[slvit] = margenH + slvit * ancho;
			slvPosC[slvit] = margenH + slvit * ancho + slvWidthMax * 0.5f;
			slvs [slvit].gameObject.SetActive (true);
			Color slvColor = repoColors.colorsColections[this.colorVarsSchema].arrayColors[gamedef.gameslvs[slvit].refToVar];
			slvs [slvit].transform.GetComponent<Image> ().color = slvColor;
			slvs [slvit].transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2(slvPosX[slvit]+slvMid, slvPosY); 
		}

		for(int slvit=numGameSlvs;slvit<maxSlvsActivos;slvit++) {
			slvs [slvit].gameObject.SetActive (false);
		}
		// variable Idx
		for(int vit=0;vit<numGameVars;vit++) {
			if (gamedef.gamevars [vit].tipoVar == TipoVar.unitario) {
				//pos es la del slv al que esta asociado
				slvVarPosX [vit] = slvPosC[gamedef.gamevars[vit].refToSlvP];
			} else {
				// está entre dos slvs

				slvVarPosX [vit] = 0.5f * (slvPosC[gamedef.gamevars[vit].refToSlvP] + slvPosC[gamedef.gamevars[vit].refToSlvC]);
			}
		}


		// RAYAs
		int doblesActivos= 0;
		for(int vit=0;vit<numGameVars;vit++) {

			Color varColor = repoColors.colorsColections[this.colorVarsSchema].arrayColors[vit];

			if (gamedef.gamevars [vit].tipoVar == TipoVar.doble) {
				rySlvDobles [doblesActivos].gameObject.SetActive (true);
				rySlvDobles [doblesActivos].transform.GetComponent<Image> ().color = varColor;
				rySlvDobles [doblesActivos].anchoredPosition = new Vector2 (slvPosC[gamedef.gamevars[vit].refToSlvP], slvPosY);
				rySlvDobles [doblesActivos].sizeDelta = new Vector2 (ancho, rayasDnH); 
				doblesActivos++;
			} else if (esDoble && gamedef.gamevars [vit].tipoVar == TipoVar.unitario) {
				rySlvDobles [doblesActivos].gameObject.SetActive (true);
				rySlvDobles [doblesActivos].transform.GetComponent<Image> ().color = varColor;
				float slvPos = slvPosC [gamedef.gamevars [vit].refToSlvP];
				float slvSpriteSize = slvWidthMax * slvZoomActual;
				int key = Mathf.CeilToInt (slvSpriteSize * 0.3f);
				float posIniBar = slvPos - key;
				float anchoBar = key*2;
				rySlvDobles [doblesActivos].anchoredPosition = new Vector2 (posIniBar, slvPosY);
				rySlvDobles [doblesActivos].sizeDelta = new Vector2 (anchoBar, rayasDnH); 
				doblesActivos++;
			}
		}
		for(int vit=doblesActivos;vit<rySlvDobles.Length;vit++) {
			rySlvDobles [vit].gameObject.SetActive (false);
		}
	}
	#endregion

	#region SlvsSizingCenter
	public void SetZoomSlvs (float nuevoZoom) {
		pageSupervisor.Clean ();
		if (panelAnswers.s2enS1) {
			pgGamectrlr2.SetZoomPistasS1(nuevoZoom);
			return;
		}
		if ( nuevoZoom >= slvZoomMinActual &&  nuevoZoom <= slvZoomMaxActual) {
			slvZoomActual = nuevoZoom;
			slvZoomSlider.value = slvZoomActual;
			if (HayMixDobles (gamedef))
				CalcSlvPos ();
			for(int slvit=0;slvit<numGameSlvs;slvit++) {
				slvs[slvit].SetZoom(nuevoZoom);
			}
		}
	}

	public void ResetSliderZoomSlvs() {
		slvZoomSlider.minValue = slvZoomMinActual;
		slvZoomSlider.maxValue = slvZoomMaxActual;
		slvZoomSlider.value = slvZoomActual;
	}

	public void SetTouchZoomSlvs(float nuevoZoom) {
		pageSupervisor.Clean ();
		nuevoZoom = nuevoZoom>1 ? slvZoomActual * 1.1f : slvZoomActual *.9f;

		if ( nuevoZoom >= slvZoomMinActual &&  nuevoZoom <= slvZoomMaxActual) {

			#if ACTIVE_BUTTONS_BLANK_ON_TOUCH
				Transform parent = panelAnswers.panelRect.transform;
				Button[] dudBtns = parent.GetComponentsInChildren<Button> (false);

				foreach (Button dudBtn in dudBtns) {
					dudBtn.enabled = false;
					dudBtn.targetGraphic.enabled = false;
				}

				List<Button> dudBtnsInSlv = new List<Button>();

				int len = slvs.Length;
				for (int i = 0; i < len; i++) {
					SpriteListView slv = slvs [i];
					if (slv.gameObject.activeInHierarchy) {
						dudBtnsInSlv.AddRange (slv.contentRect.transform.GetComponentsInChildren<Button> (false));
					}
				}

				foreach (Button dudBtn in dudBtnsInSlv) {
					dudBtn.enabled = false;
					dudBtn.targetGraphic.enabled = false;
				}
			#endif
			slvZoomActual = nuevoZoom;
			slvZoomSlider.value = slvZoomActual;
			if (HayMixDobles (gamedef))
				CalcSlvPos ();
			for(int slvit=0;slvit<numGameSlvs;slvit++) {
				slvs[slvit].SetZoom(nuevoZoom);
			}

			#if ACTIVE_BUTTONS_BLANK_ON_TOUCH
				foreach (Button dudBtn in dudBtns) {
					dudBtn.enabled = true;
					dudBtn.targetGraphic.enabled = true;
				}

				foreach (Button dudBtn in dudBtnsInSlv) {
					dudBtn.enabled = true;
					dudBtn.targetGraphic.enabled = true;
				}
			#endif

		}
	}
	#endregion

		#region Inverts
	public void SetTouchZoomPstsS1(float nuevoZoom) {
		pageSupervisor.Clean ();
		pgGamectrlr2.SetTouchZoomPistasS1 (nuevoZoom);

	}
		#endregion

	#region AnswerSizingCenter

	public void SetTouchZoomAnsw(float nuevoZoom) {

		pageSupervisor.Clean ();
		float zoomNuevo = panelAnswers.zoomActual * (nuevoZoom>1 ? 1.1f : .9f);

	
		if ( zoomNuevo <= panelAnswers.zoomMax &&  zoomNuevo >= panelAnswers.zoomMin) {

			#if ACTIVE_BUTTONS_BLANK_ON_TOUCH
				Transform parent = panelAnswers.panelRect.transform;
				Button[] dudBtns = parent.GetComponentsInChildren<Button> (false);

				foreach (Button dudBtn in dudBtns) {
					dudBtn.enabled = false;
					dudBtn.targetGraphic.enabled = false;
				}

				List<Button> dudBtnsInSlv = new List<Button>();

				int len = slvs.Length;
				for (int i = 0; i < len; i++) {
					SpriteListView slv = slvs [i];
					if (slv.gameObject.activeInHierarchy) {
						dudBtnsInSlv.AddRange (slv.contentRect.transform.GetComponentsInChildren<Button> (false));
					}
				}

				foreach (Button dudBtn in dudBtnsInSlv) {
					dudBtn.enabled = false;
					dudBtn.targetGraphic.enabled = false;
				}
			#endif

			panelAnswers.SetZoom(zoomNuevo, false);

			#if ACTIVE_BUTTONS_BLANK_ON_TOUCH
				foreach (Button dudBtn in dudBtns) {
					dudBtn.enabled = true;
					dudBtn.targetGraphic.enabled = true;
				}

				foreach (Button dudBtn in dudBtnsInSlv) {
					dudBtn.enabled = true;
					dudBtn.targetGraphic.enabled = true;
				}
			#endif

		}
	}
	#endregion

	#region Both
	public void SetTouchZoomAnswSlvs(float nuevoZoom) {
		pageSupervisor.Clean ();

		float zoomNuevoAnsw = panelAnswers.zoomActual * (nuevoZoom>1 ? 1.1f : .9f);
		nuevoZoom = nuevoZoom>1 ? slvZoomActual * 1.1f : slvZoomActual *.9f; // 1.1f zoom per In, .9f Out

		if (nuevoZoom >= slvZoomMinActual &&  nuevoZoom <= slvZoomMaxActual) {
			slvZoomActual = nuevoZoom;
			if (HayMixDobles (gamedef))
				CalcSlvPos ();
			for(int slvit=0;slvit<numGameSlvs;slvit++) {
				slvs[slvit].SetZoom(nuevoZoom);
			}
		} else if (zoomNuevoAnsw <= panelAnswers.zoomMax && zoomNuevoAnsw >= panelAnswers.zoomMin) {
			panelAnswers.SetZoom (zoomNuevoAnsw, false);
		}

	}
	#endregion

	public void SetSensibSlv(float qValue) {
		for(int slvIt=0;slvIt<numGameSlvs;slvIt++) {
			slvs[slvIt].deltaMaxToBeClick = qValue;
		}
	}
	public float GetSensibSlv() {
		return slvs[0].deltaMaxToBeClick;
	}
}
