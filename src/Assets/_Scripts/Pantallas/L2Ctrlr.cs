/*
 * Builds and runs one round of a logic puzzle: it picks true and false info props, chains them
 * into Pista objects, shows them as a scrollable list of panels, and scores the player's true,
 * false or unknown answer. A new round starts when OnReady or NewGameL2 asks gameCreator to create
 * a game. SetGameInfoProps receives the props, builds and shuffles the pistas, and passes them to
 * InicPistas. InicPistas copies the layout data from pgPistasCtrlr, then calls DoPista once per
 * pista to create the panels and wrap their symbol groups into lines. A zoom change runs
 * RecalcPosPistas, which re-lays out the existing children and creates nothing new. zoomX, the
 * per-line scratch arrays linsWH and propOfLIn, and the expected answer x_tf are shared by these
 * methods and must be set before the answer buttons are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class L2Ctrlr : MonoBehaviour {

	/// <summary>
	/// When true, DoPista writes each panel's 1-based position into its first child Text, and
	/// PreparePistaBase enables that Text on the model prefab.
	/// </summary>
	public bool showTextOrden = true;
	/// <summary>
	/// showCluesText picks the Alt model prefabs, the Alt margin set and the neutral separator
	/// sprite. When false, the Nor models and the operator sprites are used.
	/// </summary>
	[Space (10)]
	public bool showCluesText= true;

	/// <summary>
	/// Base height of a panel's text strip. DoPista multiplies it by zoomX clamped to [1,3]: zoom
	/// 0.5 gives 20, zoom 2 gives 40, zoom 4 gives 60.
	/// </summary>
	public float txClueHmin = 20.0f;

	/// <summary>
	/// The Nor and Alt sets are inputs only. RecalcVarsPos copies one of them into the active
	/// margin fields below.
	/// </summary>
	[Space (10)]
	public float marginListaPistasNor = 4f;
	public float sepVerListaPistasNor = 4f;
	public float marginPanelPistaTopNor= 5f;
	public float marginPanelPistaBotNor= 5f;
	public Color butCluesTextColorNor= Color.white;

	[Space (10)]
	public float marginListaPistasAlt = 4f;
	public float sepVerListaPistasAlt = 12f;
	public float marginPanelPistaTopAlt= 8f;
	public float marginPanelPistaBotAlt= 8f;
	public Color butCluesTextColorAlt= Color.grey;

	/// <summary>
	/// Active layout values read by DoPista and RecalcPosPistas. RecalcVarsPos overwrites them, so
	/// an inspector edit to these four is lost on the next recalculation.
	/// </summary>
	public float marginListaPistas = 4f;
	public float sepVerListaPistas = 4f;
	public float marginPanelPistaTop= 5f;
	public float marginPanelPistaBot= 5f;
	/// <summary>
	/// Horizontal padding on each side of a line of symbol groups. The first line's measured width
	/// starts at twice this value, unscaled.
	/// </summary>
	public float marginPropContentLeft= 6f;

	public Color telonPista= Color.black;
	public Color marcoPista= Color.grey;

	/// <summary>
	/// Scale for the preview group under the curtain. XscaleS is used for ixProp 0, 1 and 2, and
	/// XscaleD for any other ixProp.
	/// </summary>
	public Vector3 XscaleS= Vector3.one;
	public Vector3 XscaleD= Vector3.one;

	/// <summary>
	/// acFade drives the single-image fades and fills. acFadeNok drives the fade-out of the wrong
	/// answer's elements.
	/// </summary>
	public AnimationCurve acFade= AnimationCurve.EaseInOut(0f,0f,1f,1f);
	public AnimationCurve acFadeNok= AnimationCurve.EaseInOut(0f,0f,1f,1f);
	public float timeToFadeIn = 0.6f;
	public float timeToFadeOut = 0.6f;
	public float timeToFadeOutRespNok = 0.6f;

	/// <summary>
	/// DoBlink uses this as the sine multiplier. With 10, sin(t·π·10) has 10 half-waves over the
	/// duration, and Lerp clamps the negative ones to 0, so 5 visible pulses alternate with 5 dark
	/// gaps.
	/// </summary>
	public int loopsAnimGameCompleted = 10;
	public float timeAnimGameCompleted= 1.0f;
	public float delayAnimGameCompleted = 0.3f;

	[Space (10)]
	public float velocScroll= 200.0f;
	public float maxTimeToScroll= 0.7f;

	[Space (10)]
	public Color colorTrue= Color.green;
	public Color colorFalse= Color.red;
	public Color colorUnknown= Color.magenta;

	public float animPistaDuration= 0.3f;

	[Space (10)]
	public float zoomX= 1f;

	/// <summary>
	/// The zoom handlers ignore a value outside [zoomMinPActual, zoomMaxPActual] rather than
	/// clamping it. The two non-touch handlers also ignore a change smaller than deltaMinToZoom.
	/// </summary>
	public float zoomMaxPActual= 3f;
	public float zoomMinPActual= 0.25f;
	public float zoomStartPActual = 1.0f;
	public float deltaMinToZoom = 0.05f;

	[Space (10)]

	public int maxLins= 3;
	public float sepLins= 10f;

	/// <summary>
	/// RecalcScreenPos uses the _Ver values when player.isVertical is true and the _Hor values
	/// otherwise.
	/// </summary>
	public float titLearningWidth_Hor= 200f;
	public float titLearningWidth_Ver= 75f;
	public float titsSepWidth_Hor= 15f;
	public float titsSepWidth_Ver= 10f;
	public float titRightMargin_Hor= 100f;
	public float titRightMargin_Ver= 50f;

	[Space (10)]
	public float loopsAnimGameInic = 1.0f;
	public float timeAnimGameInic = 0.4f;
	public float delayAnimGameInic = 0.2f;

	public Color colorRyButs= Color.gray;

	/// <summary>
	/// UpdatePanelDificultad colors the four difficulty images like a filled bar, using On up to
	/// the current level.
	/// </summary>
	public Color colorDifOn = Color.cyan;
	public Color colorDifOff = Color.white;

	/// <summary>
	/// SetGameInfoProps overwrites this with the number of props in the built chain.
	/// </summary>
	public int l2NumPistas= 4;
	/// <summary>
	/// Kept in 1..4 by SetDificultad, IncrDificultad and DecrDificultad. SetGameInfoProps requires
	/// difficulty+1 info props.
	/// </summary>
	public int l2DificultadActual= 1;
	public int l2MaxgamesXNivelDificultad= 10;

	/// <summary>
	/// When true, InicPistas creates panels hidden and StartAnimPistas scales them in one after
	/// another, animPistasDelay seconds apart.
	/// </summary>
	public bool animPistas= true;
	public float animPistasDelay= 0.2f;

	//==============================

	public naveCtrlr player;
	public Crt gameCreator;
	public PgCtrlrGame2 pgPistasCtrlr;
	public PgCtrlrInfo1 L1ctrlr;

	public RepoSprite repoSprites;
	public RepoColors repoColors;

	[Space (10)]
	public UnityEngine.UI.ScrollRect scroll= null;
	public ScrollPanel scrollpanel = null;
	public RectTransform scrollViewRect= null;
	public RectTransform viewPortRect= null;
	public RectTransform contentRect= null;

	/// <summary>
	/// Set in CleanPistas. ResetPistas and DoPista read it, so InicPistas must have run at least
	/// once before ResetPistas.
	/// </summary>
	private Transform contentTransf;

	public RectTransform pistaPanelModelRect= null;
	public RectTransform pistaContentPanelModelRect= null;
	public Text pistaContentTextOrden= null;

	public RectTransform pistaPanelModelRectAlt= null;
	public RectTransform pistaContentPanelModelRectAlt= null;
	public Text pistaContentTextOrdenAlt= null;

	public Image imCluesText1;
	public Image imCluesText2;
	public Image imCluesText3;

	[Space (10)]
	public float panelW= 0f;
	public float pistaW= 0f;

	/// <summary>
	/// Filled by InicPistasVars and indexed by prop index (the pProps entries and ixProp).
	/// pistasNumFrames gives the number of symbol frames among each group's children.
	/// </summary>
	private RectTransform[] pistasBase;
	private RectTransform[] pistasBaseAlt;
	private Vector2[] pistasBaseSizes;
	private int[] pistasNumFrames;
	private RectTransform op;

	[Space (10)]
	public RectTransform Xcontainer= null;
	public Image imXtelon= null;
	public Sprite spUnknown= null;

	[Space (10)]
	public int numPistas= 0;
	public Slider sliderZoom= null;

	public bool centrarProps= true;

	/// <summary>
	/// Cached sizeDelta of op. Its x is the horizontal gap taken by the separator placed before a
	/// symbol group.
	/// </summary>
	public Vector2 opWH;
	/// <summary>
	/// Per-line scratch data. linsWH holds each line's width and height, and propOfLIn its first
	/// and last group index. The measuring pass fills them and the placing pass reads them.
	/// </summary>
	private Vector2[] linsWH= null;
	private V2i[] propOfLIn= null;

	/// <summary>
	/// DoPista indexes gpistas by panel number. SetSimbolo indexes gvars by a symbol's idVar.
	/// </summary>
	public Pista[] gpistas;
	public GameVar[] gvars;

	//------

	[Space (20)]
	public RectTransform rtTitLearning= null;
	public RectTransform rtTitPag= null;

	public RectTransform rtButTrue= null;
	public Image imMarcoButTrue= null;
	public Image imButTrue= null;
	public Text ktxButTrue= null;

	public RectTransform rtButFalse= null;
	public Image imMarcoButFalse= null;
	public Image imButFalse= null;
	public Text ktxButFalse= null;

	public RectTransform rtButUnknown= null;
	public Image imMarcoButUnk= null;
	public Image imButUnk= null;
	public Text ktxButUnk= null;

	[Space (10)]
	public Image imgTrueFalse= null;
	public Image telon= null;

	//------

	[Space (10)]
	public Image imDific1= null;
	public Image imDific2= null;
	public Image imDific3= null;
	public Image imDific4= null;

	public int l2GamesElapsed= 0;

	//-------

	[Space (10)]
	public Rlog[] rlog= null;

	//--------
	[Space (10)]
	public wAciertoFallo popupAciertoFallo= null;


	//=========
	public bool gemeL2Inic= false;

	/// <summary>
	/// Expected answer of the current round. SetGameInfoProps sets it from the first chosen
	/// relation's deducida, and the three answer buttons compare against it.
	/// </summary>
	public Kbool x_tf;


	//===============
	public void SetLang() {
	}

	/// <summary>
	/// Stops running coroutines and reapplies the stored difficulty every time. It creates a game
	/// only while gemeL2Inic is still false.
	/// </summary>
	public void OnReady() {

		StopAllCoroutines ();

		SetDificultad (l2DificultadActual);

		if (gemeL2Inic)
			return;

		int ntf = 1;

		// Random.Range with ints excludes the maximum. Difficulty 1 gives 1, 2 gives 1 or 2, 3
		// gives 1 to 3, and 4 gives 2 or 3.
		if (l2DificultadActual == 2)
			ntf= UnityEngine.Random.Range (1, 3);
		else if (l2DificultadActual == 3)
			ntf= UnityEngine.Random.Range (1, 4);
		else if (l2DificultadActual == 4)
			ntf= UnityEngine.Random.Range (2, 4);

		gameCreator.CreateGame (false, ntf, true, true);

		gemeL2Inic= true;
	}

	[ContextMenu("InicPistasVars from Game2")]
	private void InicPistasVars() {

		// Must run before DoPista or SetGameInfoProps, because both index these arrays. InicPistas
		// calls it first for that reason.
		pistasBase= pgPistasCtrlr.pistasBase;
		pistasBaseAlt= pgPistasCtrlr.pistasBaseAlt;
		pistasBaseSizes= pgPistasCtrlr.pistasBaseSizes;
		pistasNumFrames= pgPistasCtrlr.pistasNumFrames;
		op= pgPistasCtrlr.op;
	}

	[ContextMenu("Recalc Screen Pos")]
	public void RecalcScreenPos() {

		// The pista width is the panel width minus the content's left offset plus its right
		// offset. For example, 400 − 30 + (−10) = 360.
		panelW= contentRect.rect.width;
		pistaW= panelW - pistaContentPanelModelRect.offsetMin.x + pistaContentPanelModelRect.offsetMax.x;

		RecalcVarsPos ();

		rtTitLearning.sizeDelta= new Vector2 ( player.isVertical ? titLearningWidth_Ver : titLearningWidth_Hor, rtTitLearning.sizeDelta.y);

		// Places the page title just right of the learning title. A title at x 0 with width 200
		// and a 15 gap puts it at 215.
		float posX= rtTitLearning.anchoredPosition.x + rtTitLearning.sizeDelta.x + (player.isVertical ? titsSepWidth_Ver : titsSepWidth_Hor);
		rtTitPag.anchoredPosition= new Vector2 (posX, rtTitPag.anchoredPosition.y);
		rtTitPag.offsetMax= new Vector2 (player.isVertical ? -titRightMargin_Ver : -titRightMargin_Hor, rtTitPag.offsetMax.y);
	}

	public void RecalcVarsPos() {

		panelW= contentRect.rect.width;
		// Unlike RecalcScreenPos, this measures against the Alt content model when showCluesText
		// is on.
		pistaW= panelW - (showCluesText ? pistaContentPanelModelRectAlt : pistaContentPanelModelRect).offsetMin.x + (showCluesText ? pistaContentPanelModelRectAlt : pistaContentPanelModelRect).offsetMax.x;

		// Copies the matching margin set into the active fields and tints the three clue-text
		// button images to show the current mode.
		if (showCluesText) {
			marginListaPistas = marginListaPistasAlt;
			sepVerListaPistas= sepVerListaPistasAlt;
			marginPanelPistaTop= marginPanelPistaTopAlt;
			marginPanelPistaBot= marginPanelPistaBotAlt;
			imCluesText1.color = butCluesTextColorAlt;
			imCluesText2.color = butCluesTextColorAlt;
			imCluesText3.color = butCluesTextColorAlt;
		} else {
			marginListaPistas= marginListaPistasNor;
			sepVerListaPistas= sepVerListaPistasNor;
			marginPanelPistaTop= marginPanelPistaTopNor;
			marginPanelPistaBot= marginPanelPistaBotNor;
			imCluesText1.color = butCluesTextColorNor;
			imCluesText2.color = butCluesTextColorNor;
			imCluesText3.color = butCluesTextColorNor;
		}
	}

	private void CleanPistas(bool inicNumPistas= true) {

		// Destroy is deferred to the end of the frame, so the destroyed children still count in
		// childCount during this frame. The loop runs backward so each GetChild index stays valid.
		bool destroyImediat= false;
		contentTransf= contentRect.transform;
		int childs = contentTransf.childCount;
		for (int i = childs - 1; i >= 0; i--)
		{
			if (destroyImediat)
				DestroyImmediate(contentTransf.GetChild(i).gameObject);
			else
				Destroy(contentTransf.GetChild(i).gameObject);
		}

		// InicPistas calls this with the default and sets numPistas again right afterward.
		if (inicNumPistas)
			numPistas= 0;
	}

	/// <summary>
	/// Removes the previous preview group before SetGameInfoProps builds a new one.
	/// </summary>
	private void CleanXcontainer() {

		bool destroyImediat= false;
		Transform Xcont= Xcontainer.transform;
		int childs = Xcont.childCount;
		for (int i = childs - 1; i >= 0; i--)
		{
			if (destroyImediat)
				DestroyImmediate(Xcont.GetChild(i).gameObject);
			else
				Destroy(Xcont.GetChild(i).gameObject);
		}
	}

	private void PreparePistaBase() {

		// Acts only when showTextOrden is true, and then only enables the order Text on the
		// current model. It never disables it.
		if (showTextOrden)
			(showCluesText ? pistaContentTextOrdenAlt : pistaContentTextOrden).enabled = showTextOrden;
	}

	/// <summary>
	/// Maps pista type, truth and prop count to an index in the current language's string array.
	/// For example, unaP with tf 1 and 3 props gives index 2, and xtodos with tf 0 and 2 props
	/// gives 9. Any tf other than 1 takes the false branch, and a type not listed returns an empty
	/// string.
	/// </summary>
	public string GetClueText(int tipoPista, int tf, int numProps) {

		int ch = -1;

		if (tipoPista == (int)TipoPista.unaP) {

			if (tf == 1) {

				if (numProps == 1)
					ch = 0;
				else if (numProps == 2)
					ch = 1;
				else
					ch = 2;
			} else {

				if (numProps == 1)
					ch = 3;
				else
					ch = 4;
			}

		} else if (tipoPista == (int)TipoPista.xtodos) {

			if (tf == 1)
				ch = 8;
			else if (numProps == 2)
				ch = 9;
			else
				ch = 10;

		} else if (tipoPista == (int)TipoPista.dosPistas) {

			if (tf == 1)
				ch = 5;
			else if (numProps == 1)
				ch = 3;
			else if(numProps == 2)
				ch = 6;
			else
				ch = 7;
		}


		return ch >= 0 ? player.langsCluesText [player.ixLangActual].arrayStrings [ch] : string.Empty;
	}

	/// <summary>
	/// Creates one panel at posY and returns the top position for the next panel. A first pass
	/// greedily wraps the symbol groups into lines no wider than maxW. A second pass instantiates a
	/// separator and the group for each entry and positions them.
	/// </summary>
	private float DoPista(int ii, float posY, bool hidePista= false) {
	
		Vector3 scaleUn= new Vector3 (1f, 1f, 1f);

		opWH= op.sizeDelta;

		RectTransform pistaPanel= Instantiate<RectTransform> (showCluesText ? pistaPanelModelRectAlt : pistaPanelModelRect);
		pistaPanel.transform.SetParent (contentTransf, false);
		pistaPanel.transform.localPosition= Vector3.zero;
		pistaPanel.transform.localEulerAngles= Vector3.zero;
		pistaPanel.anchoredPosition= new Vector2 (0, posY);
		pistaPanel.localScale= scaleUn;

		// The code relies on the prefab's child order: 0 is the order Text, 1 is the true/false
		// Image, 2 is the content container, and an optional 3 is the text strip.
		Transform pistaContent= pistaPanel.transform.GetChild (2);

		Pista pist= gpistas [ii];

		// For a compuesta pista, groups before ixStartPistasImpl get the tipoPistaImpl1 separator
		// and later groups get tipoPistaImpl2.
		int tipp= (int)pist.tipoPista;
		int tip1= (int)pist.tipoPistaImpl1;
		int tip2= (int)pist.tipoPistaImpl2;

		int _ixStart= pist.ixStartPistasImpl;
		int[] ppropps= pist.pProps;
		
		// The number of prop groups inside this pista, not the number of panels.
		int _numPistas= ppropps.Length;
		int lins= 1;

		float linSizeX= marginPropContentLeft * 2f;
		float linSizeY= 0f;
		float linSizeYAct= 0f;
		float linsMaxSizeX= 0f;
		float linsHtoAdd= 0f;
		int lstart= 0;
		int lend= 0;
		float tempW= 0f;
		float tempH= 0f;
		float maxW= pistaW - marginPropContentLeft * 2f;

		for (int j = 0; j < _numPistas; j++)
		{
			// Projected line width if group j joins the line: every group after the very first
			// adds the separator width first. With pistaW 300, margin 6 and opWH.x 20, widths 100,
			// 100, 100 give 112, then 232, then 352.
			tempW= linSizeX + ((j > 0 ? opWH.x : 0f) + pistasBaseSizes [ppropps [j]].x) * zoomX;

			if (tempW > maxW) {

				propOfLIn [lins-1]= new V2i(lstart, lend);
				linsWH [lins-1]= new Vector2 (linSizeX, linSizeY);

				if(linSizeX > linsMaxSizeX)
					linsMaxSizeX= linSizeX;

				linsHtoAdd+= linSizeY + sepLins * zoomX;

				lins++;
				// With maxLins 3, a fourth line enlarges both arrays to 4. They stay that size for
				// the later panels of the same build.
				if (lins > propOfLIn.Length) {
					System.Array.Resize (ref propOfLIn, lins);
					System.Array.Resize (ref linsWH, lins);
				}
				linSizeY= pistasBaseSizes [ppropps [j]].y * zoomX;
				linSizeX= ((j > 0 ? opWH.x : 0f) + pistasBaseSizes [ppropps [j]].x) * zoomX;

				lstart= j;

			} else {

				tempH= pistasBaseSizes [ppropps [j]].y * zoomX;
				if(tempH > linSizeY)
					linSizeY= tempH;

				linSizeX= tempW;
			}

			lend= j;
		}

		propOfLIn [lins-1]= new V2i(lstart, lend);
		linsWH [lins-1]= new Vector2 (linSizeX, linSizeY);

		if(linSizeX > linsMaxSizeX)
			linsMaxSizeX= linSizeX;

		linsHtoAdd+= linSizeY;

		pistaPanel.sizeDelta= new Vector2 (0, linsHtoAdd + (marginPanelPistaTop + marginPanelPistaBot) * zoomX);

		Vector3 propScale= new Vector3 (zoomX, zoomX, zoomX);

		float linPosY= marginPanelPistaTop * zoomX;
		for(int hh= 0; hh < lins; hh++) {

			linSizeYAct= linsWH [hh].y;

			// The y value is the line's vertical centre. It is applied negated because the panels
			// grow downward.
			float _posY= linPosY + linSizeYAct * 0.5f;
			float _posX= marginPropContentLeft * zoomX;

			// Centering example: pistaW 300 and a 232-wide line give (300−232)/2 + 6 = 40.
			if(centrarProps)
				_posX= (pistaW - linsWH [hh].x) * 0.5f + marginPropContentLeft;

			int li= propOfLIn [hh].i;
			int lf= propOfLIn [hh].f;

			for(int e= li; e <= lf; e++) {

				// A separator is placed before every group except the first of the first line.
				// This matches the measurement, which counted opWH.x for the first group of each
				// wrapped line.
				if(hh > 0 || e > li) {

					int xpista= tipp != (int) TipoPista.compuesta ? tipp : e < _ixStart ? tip1 : tip2;

					RectTransform prop= Instantiate<RectTransform> (op);
					prop.transform.SetParent (pistaContent);
					prop.transform.localPosition = Vector3.zero;
					op.transform.localEulerAngles= Vector3.zero;
					prop.anchoredPosition= new Vector2 (_posX, -_posY);
					prop.localScale= propScale;

					// With the text strip the separator is neutral. Otherwise it shows the
					// operator: spopY for unaP, spopXor for xtodos, and spopOr for any other type.
					if (showCluesText)
						prop.transform.GetComponent<Image> ().sprite = repoSprites.spopSeparador;
					else
						prop.transform.GetComponent<Image> ().sprite = xpista == (int)TipoPista.unaP ? repoSprites.spopY : xpista == (int)TipoPista.xtodos ? repoSprites.spopXor : repoSprites.spopOr;

					_posX+= opWH.x * zoomX;
				}

				int ixPista= ppropps[e];
				RectTransform prueba1pista= Instantiate<RectTransform> (showCluesText ? pistasBaseAlt[ixPista] : pistasBase [ixPista]);
				prueba1pista.transform.SetParent (pistaContent);
				prueba1pista.transform.localPosition= Vector3.zero;
				prueba1pista.transform.localEulerAngles= Vector3.zero;
				prueba1pista.anchoredPosition= new Vector2 (_posX, -_posY);
				prueba1pista.localScale= propScale;

				// Each symbol frame gets its sprite from the matching InfSim. The frame's
				// background image is hidden when both the main value and the secondary value are
				// negative.
				for(int e1= 0; e1 < pistasNumFrames[ixPista]; e1++) {

					InfSim iS= pist.isimbolos[e].arrayInfSim[e1];
					SetSimbolo (prueba1pista.GetChild(e1).GetChild(0).GetComponent<Image>(), iS.idVar, iS.idValorPpal, iS.idValorSec);

					bool isim= iS.idValorPpal >= 0 || iS.idValorSec >= 0;
					prueba1pista.GetChild (e1).GetComponent<Image> ().enabled = isim;
				}

				_posX+= pistasBaseSizes [ixPista].x * zoomX;
			}

			linPosY= linPosY + linSizeYAct + sepLins * zoomX;
		}

		// The strip is added only when the fourth child is named pistaContentText. The panel grows
		// by the strip height, and the content's bottom offset rises by the same amount so the
		// symbols sit above the strip.
		if (pistaPanel.transform.childCount > 3) {
			
			Transform cluetextTr= pistaPanel.transform.GetChild (3);

			if (cluetextTr.name == "pistaContentText") {

				float _zoomf= zoomX;
				if (_zoomf < 1f)
					_zoomf = 1f;

				if (_zoomf > 3f)
					_zoomf = 3f;

				float tcsy= txClueHmin * _zoomf;

				pistaPanel.sizeDelta= new Vector2 (0f, pistaPanel.sizeDelta.y + tcsy);

				RectTransform content = pistaContent.GetComponent<RectTransform> ();
				content.offsetMin= new Vector2 (content.offsetMin.x, tcsy);

				RectTransform cluetextTrRt= cluetextTr.GetComponent<RectTransform>();
				cluetextTrRt.sizeDelta= new Vector2(cluetextTrRt.sizeDelta.x, tcsy);

				cluetextTr.GetChild (0).GetComponent<Text>().text= GetClueText(tipp, pist.esTrue ? 1 : 0, _numPistas);

			}
		}



		pistaPanel.name= "pista_" + ii;
		if(showTextOrden)
			pistaPanel.transform.GetChild (0).GetComponent<Text> ().text = (ii + 1).ToString ();

		Image im= pistaPanel.transform.GetChild (1).GetComponent<Image> ();

		if (pist.esTrue) {
			im.sprite= repoSprites.spopTrue;
			im.color= colorTrue;
		} else {
			im.sprite= repoSprites.spopFalse;
			im.color= colorFalse;
		}
	
		// preparar para siguiente pista
		posY= posY - pistaPanel.sizeDelta.y - sepVerListaPistas * zoomX;
		// enviar datos para reposicionar la pista al hacer zoom en sus columnas
		BtHelpPista xp= pistaPanel.GetComponent<BtHelpPista>();
		// The posY sent here is already the next panel's top after the spacing, not this panel's
		// own position.
		if (xp != null) {
			xp.orden= ii+1;
			xp.tipoPista= tipp;
			xp.pistaTf= pist.esTrue;
			xp.numPistas= _numPistas;
			xp.rt= pistaPanel;
			xp.posY= posY;
			xp.sizeY= pistaPanel.sizeDelta.y;
		}

		// InicPistas passes animPistas here, so animated panels start inactive until DoAnimPista
		// reveals them.
		if (hidePista)
			pistaPanel.gameObject.SetActive (false);

		return posY;
	}

	/// <summary>
	/// A negative qVar gives the empty sprite. A sencilla var shows sprite qValorI from its P repo,
	/// or empty when out of range. Otherwise, qValorF selects the secondary: for example, qValorI
	/// 2, qValorF 1 and refToRepoF 5 give gameSprites[5][2] tinted with
	/// colorsColections[refToColorSecundario][1].
	/// </summary>
	public void SetSimbolo(Image imgSimbolo, int qVar, int qValorI, int qValorF) {

		if (qVar < 0) {

			imgSimbolo.sprite = repoSprites.empty;
			return;
		}

		bool isSencilla= gvars [qVar].tipoVar == TipoVar.sencilla;

		if (isSencilla) {

			int pRepoP1= gvars [qVar].refToRepoP;

			if (qValorI >= gvars [qVar].numElements || qValorI < 0f) {
				imgSimbolo.sprite = repoSprites.empty;
			} else
				imgSimbolo.sprite = repoSprites.gameSprites [pRepoP1].arraySprites [qValorI];

			imgSimbolo.color= Color.white;

		} else {

			int pRepoF1= gvars [qVar].refToRepoF;
			int pRepoP1= gvars [qVar].refToRepoP;
			int pRepoC1= gvars [qVar].refToRepoC;

			// The F repo is used only when both qValorF and refToRepoF are non-negative. In any
			// other case the P repo is used.
			int repo_1= qValorF < 0f || pRepoF1 < 0f ? pRepoP1 : pRepoF1;

			int ixColRef1= gvars [qVar].refToColorSecundario;

			// When the main index is invalid, the secondary sprite from the C repo is shown by
			// itself, if qValorF is valid.
			if (qValorI < 0 || qValorI >= gvars [qVar].numElements) {

				if (qValorF < 0 || qValorF >= gvars [qVar].numSecundarios) {
					imgSimbolo.sprite = repoSprites.empty;
					imgSimbolo.color= Color.white;
				} else {
					imgSimbolo.sprite = repoSprites.gameSprites [pRepoC1].arraySprites [qValorF];
					imgSimbolo.color= Color.white;
				}
			} else {

				imgSimbolo.sprite = repoSprites.gameSprites [repo_1].arraySprites [qValorI];

				if (qValorF < 0 || qValorF >= gvars [qVar].numSecundarios)
					imgSimbolo.color= Color.white;
				else
					imgSimbolo.color= repoColors.colorsColections [ixColRef1].arrayColors [qValorF];
			}
		}
	}

	/// <summary>
	/// Flips the mode and rebuilds every panel with the other prefabs and margins.
	/// </summary>
	public void SwitchShowCLuesText() {

		showCluesText= !showCluesText;

		ResetPistas ();
	}

	public void SetShowCLuesText(bool onoff) {

		showCluesText= onoff;

		ResetPistas ();
	}

	/// <summary>
	/// Rebuilds from the data already stored, without InicPistasVars and without resetting zoom.
	/// RecalcVarsPos runs before the build so that the new mode's margins are used.
	/// </summary>
	public void ResetPistas() {

		// se destruyen todas las pistas
		// se vuelven a colocar segun el tipo de clue text actual (L/c)

		bool destroyImediat= false;
		int childs = contentTransf.childCount;
		for (int i = childs - 1; i >= 0; i--)
		{
			if (destroyImediat)
				DestroyImmediate(contentTransf.GetChild(i).gameObject);
			else
				Destroy(contentTransf.GetChild(i).gameObject);
		}

		PreparePistaBase ();

		RecalcVarsPos ();

		// posY starts below the list margin and falls with each panel. With margin 4, panels 110
		// and 90 and spacing 4, it ends at −212, so the content height becomes 212.
		float posY= -marginListaPistas;
		linsWH= new Vector2[maxLins];
		propOfLIn= new V2i[maxLins];
		
		opWH= op.sizeDelta;

		for(int i= 0; i < numPistas; i++) {

			posY= DoPista (i, posY);

		}

		contentRect.sizeDelta= new Vector2(contentRect.sizeDelta.x, -posY);

		// Scrolls the list back to the top after the rebuild.
		contentRect.anchoredPosition= new Vector2(contentRect.anchoredPosition.x, 0f);

		if(animPistas)
			StartCoroutine (StartAnimPistas ());
	}

	[ContextMenu("Test Pistas")]
	public void TestPistas() {
	
		// Shows the first 1 to 4 of L1ctrlr's pistas with its vars, without building a new round.
		InicPistas (L1ctrlr.gamePistas, L1ctrlr.gvars, UnityEngine.Random.Range (1, 5));
	}

	public void BtNewGameL2() {

		// Increments the counter nL2 through the player, marks the test as started, and then
		// starts a round.
		player.GstUpdt_Incr ("nL2", null);

		L1ctrlr.pnlCtrlrInfo.butTestStarted = true;

		NewGameL2 ();
	}

	public void NewGameL2() {

		player.PlayAudioHud (player.clickAction);
		int ntf= 1;

		// Same difficulty-to-count mapping as OnReady. Unlike OnReady, it creates a game every
		// time it is called.
		if (l2DificultadActual == 2)
			ntf= UnityEngine.Random.Range (1, 3);
		else if (l2DificultadActual == 3)
			ntf= UnityEngine.Random.Range (1, 4);
		else if (l2DificultadActual == 4)
			ntf= UnityEngine.Random.Range (2, 4);

		gameCreator.CreateGame (false, ntf, true, true);

		gemeL2Inic= true;
	}

	/// <summary>
	/// The caller's lists are consumed: each prop drawn is removed, so no prop appears twice in a
	/// round. ipDT holds the true props and ipDF plus ipEF the false ones. The method needs
	/// difficulty+1 props and returns without building when too few are available.
	/// </summary>
	public void SetGameInfoProps(GameVar[] lgameVars, List<InfPropTF> ipDT, List<InfPropTF> ipDF, List<InfPropTF> ipEF) {

		const int MAXPISTASL2= 5;

		int ipneced= l2DificultadActual+1;
		int IpT= ipDT.Count;
		int IpF= ipDF.Count+ipEF.Count;

		List<InfPropTF> ipIgual= new List<InfPropTF> ();

		// When true props are short, or at difficulty 1, up to three of them are taken from ipDT
		// and split into single-symbol true props in ipIgual. Those are drawn before the remaining
		// ipDT entries.
		if (IpT < ipneced || l2DificultadActual == 1) {

			//===========================
			// prepara en segundo caso
			List<InfPropTF> ipIgualT= new List<InfPropTF> ();

			int tvp= IpT < 3 ? IpT : 3;
			for (int x = 0; x < tvp; x++) {

				ipIgualT.Add (ipDT [x]);
			}

			// eliminar lo añadido a ipIgualT
			for (int x = 0; x < tvp; x++) {

				ipDT.RemoveAt (0);
			}

			for (int x = 0; x < ipIgualT.Count; x++) {

				InfPropTF ik= ipIgualT [x];

				// A prop with ixProp 1 or 3 yields its first two symbols. ixProp 4 yields up to
				// four, skipping any symbol whose two values are both −1.
				if (ik.iprop.ixProp == 1 || ik.iprop.ixProp == 3) {

					ipIgual.Add (new InfPropTF (0, new InfSim[]{ik.iprop.isims [0]}, true));
					ipIgual.Add (new InfPropTF (0, new InfSim[]{ik.iprop.isims [1]}, true));

				} else if (ik.iprop.ixProp == 4) {

					for(int kk= 0; kk < 4; kk++) {
						InfSim __iP= ik.iprop.isims[kk];
						if (__iP.idValorPpal == -1 && __iP.idValorSec == -1)
							continue;
						
						ipIgual.Add (new InfPropTF (0, new InfSim[]{ik.iprop.isims [kk]}, true));
					}
				}
			}
		}

		IpT= ipDT.Count + ipIgual.Count;
		IpF= ipDF.Count+ipEF.Count;

		// When props are still short, the chain shrinks to min(T,F)−1, capped at 5. For example, 4
		// true and 3 false give 2. Below 2 available, it logs and gives up.
		if (IpT < ipneced || IpF < ipneced) {

			int tp= Mathf.Min (IpT, IpF);
			if (tp < 2) {
				Debug.Log ("SetGameInfoProps >> pocas info props >>  num Ts: "+IpT+"   numFs: "+IpF + "   para Nec Info props: "+ipneced);
				return;
			}

			ipneced= tp - 1;

			// limite en numero de pistas
			if (ipneced > MAXPISTASL2)
				ipneced = MAXPISTASL2;
			
		}

		List<InfPropTF> ip= new List<InfPropTF> ();
		List<Slog> infsLogs= new List<Slog>();

		bool deducAntec= false;

		if(ipneced >= 1) {

			Slog rrsl= GetRndRlog();
			infsLogs.Add( rrsl );

			// The first relation fixes the round's answer. For unknown, the first prop's truth is
			// a coin flip, because Range(0,10)<5 holds for half of the values 0..9.
			x_tf= rrsl.deducida;

			bool tfv;
			if (x_tf == Kbool.unknown)
				tfv = (UnityEngine.Random.Range (0, 10) < 5 ? true : false);
			else
				tfv= x_tf == Kbool.cierto ? true : false;

			if(!GetInfProp(ip, tfv, l2DificultadActual == 1, ipDT, ipIgual, ipDF, ipEF))
				return;

			deducAntec= rrsl.antecesor;
		}


		// Each later link takes its truth from the previous relation's antecesor. With the first
		// and last draws, the chain holds exactly ipneced props and ipneced−1 relations.
		for (int i = 2; i < ipneced; i++) {

			if(!GetInfProp (ip, deducAntec, l2DificultadActual == 1, ipDT, ipIgual, ipDF, ipEF))
				return;

			Slog iLog= GetSlog (deducAntec);
			
			infsLogs.Add( iLog );

			deducAntec= iLog.antecesor;
		}

		if(!GetInfProp (ip, deducAntec, l2DificultadActual == 1, ipDT, ipIgual, ipDF, ipEF))
			return;

		// Set before the final pista is added. The loop below makes ip.Count−1 two-prop pistas and
		// one more is always added, so this equals the number of pistas even if the else branch
		// draws an extra prop.
		l2NumPistas= ip.Count;

		List<Pista>_gpistas= new List<Pista>();
		for (int i = 0; i < ip.Count-1; i++) {

			gameCreator.AddPista_2P (_gpistas, infsLogs[i].tp, infsLogs[i].vtf, ip [i].iprop, ip [i + 1].iprop);

		}

		bool deducPas= ip [ip.Count - 1].esTrue;

		// The last pista is either a one-prop pista on the final prop or, with half probability, a
		// two-prop pista pairing it with one more drawn prop. The one-prop form is the fallback
		// when no prop is left.
		bool twopXorr= UnityEngine.Random.Range (0, 10) < 5;
		if (twopXorr) {
			// aqui va con una pista logica
			gameCreator.AddPista_1P (_gpistas, deducPas, ip[ip.Count-1].iprop);

		} else {

			if (GetInfProp (ip, deducPas, l2DificultadActual == 1, ipDT, ipIgual, ipDF, ipEF))
				gameCreator.AddPista_2P (_gpistas, deducPas ? TipoPista.dosPistasTrue : TipoPista.dosPistasFalse, deducPas, ip [ip.Count - 1].iprop, ip [ip.Count - 2].iprop);	// aqui va con una pista logica
			else
				gameCreator.AddPista_1P (_gpistas, deducPas, ip[ip.Count-1].iprop);
		}

		// Draws the pistas randomly without replacement, so the display order differs from the
		// chain order.
		Pista[] npistas= new Pista[_gpistas.Count];
		List<Pista> jj= new List<Pista> ();
		for (int i = 0; i < _gpistas.Count; i++) {
			jj.Add (_gpistas [i]);
		}

		int jjc= jj.Count;
		for (int j = 0; j < jjc; j++) {
			int jk= UnityEngine.Random.Range (0, jj.Count);
			npistas[j]= jj[jk];
			jj.RemoveAt(jk);
		}

		InicPistas (npistas, lgameVars, l2NumPistas);

		// prueba pista telon
		CleanXcontainer ();
		// The preview shows the first prop of the chain, taken from ip[0].iprop and not from any
		// Pista.
		int ixp= ip [0].iprop.ixProp;
		RectTransform prueba1pista= Instantiate<RectTransform> (showCluesText ? pistasBaseAlt[ixp] : pistasBase [ixp]);
		prueba1pista.transform.SetParent (Xcontainer.transform, false);
		prueba1pista.transform.localPosition= Vector3.zero;
		prueba1pista.transform.localEulerAngles= Vector3.zero;

		prueba1pista.transform.localPosition= Xcontainer.transform.localPosition;
		prueba1pista.transform.localRotation= Xcontainer.transform.localRotation;

		prueba1pista.localScale= ixp == 0 || ixp == 1 || ixp == 2 ? XscaleS : XscaleD;

		// Centered horizontally: with a 300-wide container, a 100-wide group and scale 1.5, x =
		// 150 − 75 = 75. Its y is half the container height down.
		prueba1pista.anchoredPosition= new Vector2 (Xcontainer.rect.width / 2f - prueba1pista.rect.width / 2f * prueba1pista.localScale.x, -Xcontainer.rect.height / 2f);

		prueba1pista.gameObject.AddComponent<Image> ();
		prueba1pista.gameObject.GetComponent<Image>().color= telonPista;

		for(int e1= 0; e1 < pistasNumFrames[ixp]; e1++) {

			InfSim iS= ip [0].iprop.isims [e1];	
			SetSimbolo (prueba1pista.GetChild(e1).GetChild(0).GetComponent<Image>(), iS.idVar, iS.idValorPpal, iS.idValorSec);

			bool isim= iS.idValorPpal >= 0 || iS.idValorSec >= 0;
			prueba1pista.GetChild (e1).GetComponent<Image> ().enabled = isim;
		}

		// With animation, the buttons are reset and the curtain fades out. Without it, the curtain
		// is made transparent and disabled at once.
		if (animPistas) {
			
			InicRespuestas ();

			prueba1pista.gameObject.SetActive (true);
			imXtelon.enabled = true;
			StartCoroutine (DoFadeOutImage (imXtelon, timeToFadeOut));

		} else {

			prueba1pista.gameObject.SetActive (true);
			imXtelon.color = new Color (imXtelon.color.r, imXtelon.color.g, imXtelon.color.b, 0f);

			imXtelon.enabled = false;
		}

		Debug.Log ("el simbolo es: " + x_tf.ToString ());
	}

	/// <summary>
	/// A true value draws from the true lists and a false value from the false lists. It returns
	/// false when both chosen lists are empty, and the caller then stops building the round.
	/// </summary>
	private bool GetInfProp(List<InfPropTF> toLista, bool tf_valor, bool elemsFirst, List<InfPropTF> ipDT, List<InfPropTF> ipET, List<InfPropTF> ipDF, List<InfPropTF> ipEF) {

		if (tf_valor)
			return elemsFirst ? GetInfPropElemFirst (ipDT, ipET, toLista) : GetInfPropDuplasFirst (ipDT, ipET, toLista);
		else
			return elemsFirst ? GetInfPropElemFirst (ipDF, ipEF, toLista) : GetInfPropDuplasFirst (ipDF, ipEF, toLista);
	}

	/// <summary>
	/// Takes a random prop from the second list when it has any, otherwise from the first list, and
	/// removes the taken prop from its list.
	/// </summary>
	private bool GetInfPropElemFirst(List<InfPropTF> ipDT, List<InfPropTF> ipET, List<InfPropTF> ToLista) {

		if (ipET.Count > 0) {

			int nDT = UnityEngine.Random.Range (0, ipET.Count);

			ToLista.Add (ipET [nDT]);
			ipET.RemoveAt (nDT);

			return true;

		} else if (ipDT.Count > 0) {

			int nDT = UnityEngine.Random.Range (0, ipDT.Count);

			ToLista.Add (ipDT [nDT]);
			ipDT.RemoveAt (nDT);

			return true;
		}

		Debug.Log ("SetGameInfoProps >> ERR  >> no hay pistas True suficientes");
		return false;
	}

	private bool GetInfPropDuplasFirst(List<InfPropTF> ipDT, List<InfPropTF> ipET, List<InfPropTF> ToLista) {

		if (ipET.Count > 0) {

			int nDT = UnityEngine.Random.Range (0, ipET.Count);

			ToLista.Add (ipET [nDT]);
			ipET.RemoveAt (nDT);

			return true;

		} else if (ipDT.Count > 0) {

			int nDT = UnityEngine.Random.Range (0, ipDT.Count);

			ToLista.Add (ipDT [nDT]);
			ipDT.RemoveAt (nDT);

			return true;
		}

		Debug.Log ("SetGameInfoProps >> ERR  >> no hay pistas True suficientes");
		return false;
	}

	/// <summary>
	/// Without solotf, Range(1,11)/2 maps 1..10 to 0..5. Indexes 0 and 5 get 1 chance in 10 each
	/// and indexes 1 to 4 get 2 in 10 each, so rlog needs at least six entries. Each side, tp1/vtf1
	/// or tp2/vtf2, is then chosen with even odds.
	/// </summary>
	private Slog GetRndRlog(bool solotf= false) {

		int rndCase= 0;

		if (solotf) {

			rndCase = UnityEngine.Random.Range (0, 4);

		} else {

			int rcase= UnityEngine.Random.Range(1, 11);
			rndCase = rcase / 2;
		}

		Rlog rlg= rlog [rndCase];

		bool p1val = UnityEngine.Random.Range (0, 10) < 5;

		Slog r = new Slog(rlg.deducida, rlg.antecesor, p1val ? rlg.tp1 : rlg.tp2, p1val ? rlg.vtf1 : rlg.vtf2);

		return r;
	}

	/// <summary>
	/// A true previous result picks rlog 0 or 1, and a false one picks 2 or 3.
	/// </summary>
	private Slog GetSlog(bool resultado) {

		int rndCase= 0;

		if (resultado) {

			rndCase = UnityEngine.Random.Range (0, 2);

		} else {

			rndCase = UnityEngine.Random.Range (2, 4);

		}

		Rlog rlg= rlog [rndCase];

		bool p1val = UnityEngine.Random.Range (0, 10) < 5;

		Slog r = new Slog(rlg.deducida, rlg.antecesor, p1val ? rlg.tp1 : rlg.tp2, p1val ? rlg.vtf1 : rlg.vtf2);

		return r;
	}

	//============================
	// BOTON RESPUESTA
	//============================
	public void ClickRespuestaTrue(){

		// Each answer button plays the hit or miss sound and opens the popup according to whether
		// its value equals x_tf.
		L1ctrlr.pnlCtrlrInfo.butTestStarted= true;

		if (x_tf == Kbool.cierto) {

			player.PlayAudioHud (player.acierto);
			popupAciertoFallo.OpenPoup (true);

		} else {

			player.PlayAudioHud (player.fallo);
			popupAciertoFallo.OpenPoup (false);
		}

		ShowRespuesta (x_tf == Kbool.cierto);
	}

	public void ClickRespuestaFalse(){

		L1ctrlr.pnlCtrlrInfo.butTestStarted= true;

		if (x_tf == Kbool.falso) {

			player.PlayAudioHud (player.acierto);
			popupAciertoFallo.OpenPoup (true);

		} else {

			player.PlayAudioHud (player.fallo);
			popupAciertoFallo.OpenPoup (false);
		}

		ShowRespuesta (x_tf == Kbool.falso);
	}

	public void ClickRespuestaUnknown(){

		L1ctrlr.pnlCtrlrInfo.butTestStarted= true;

		if (x_tf == Kbool.unknown) {

			player.PlayAudioHud (player.acierto);
			popupAciertoFallo.OpenPoup (true);

		} else {

			player.PlayAudioHud (player.fallo);
			popupAciertoFallo.OpenPoup (false);
		}

		ShowRespuesta (x_tf == Kbool.unknown);
	}

	/// <summary>
	/// Resets the answer area: curtain and button frames opaque, buttons active and clickable,
	/// fills and labels transparent until DoBlinkC brings them in, result image hidden, and the
	/// telon covering. Then focus moves to the configured selectable.
	/// </summary>
	public void InicRespuestas() {
		imXtelon.color = new Color (imXtelon.color.r, imXtelon.color.g, imXtelon.color.b, 1f);
		rtButTrue.gameObject.SetActive (true);
		rtButFalse.gameObject.SetActive (true);
		rtButUnknown.gameObject.SetActive (true);

		rtButTrue.gameObject.GetComponent<Button> ().enabled= true;
		rtButFalse.gameObject.GetComponent<Button> ().enabled= true;
		rtButUnknown.gameObject.GetComponent<Button> ().enabled= true;

		imMarcoButTrue.color = new Color (imMarcoButTrue.color.r, imMarcoButTrue.color.g, imMarcoButTrue.color.b, 1f);
		imMarcoButFalse.color = new Color (imMarcoButFalse.color.r, imMarcoButFalse.color.g, imMarcoButFalse.color.b, 1f);
		imMarcoButUnk.color = new Color (imMarcoButUnk.color.r, imMarcoButUnk.color.g, imMarcoButUnk.color.b, 1f);

		imButTrue.color = new Color (imButTrue.color.r, imButTrue.color.g, imButTrue.color.b, 0f);
		ktxButTrue.color = new Color (ktxButTrue.color.r, ktxButTrue.color.g, ktxButTrue.color.b, 0f);
		imButFalse.color = new Color (imButFalse.color.r, imButFalse.color.g, imButFalse.color.b, 0f);
		ktxButFalse.color = new Color (ktxButFalse.color.r, ktxButFalse.color.g, ktxButFalse.color.b, 0f);
		imButUnk.color = new Color (imButUnk.color.r, imButUnk.color.g, imButUnk.color.b, 0f);
		ktxButUnk.color = new Color (ktxButUnk.color.r, ktxButUnk.color.g, ktxButUnk.color.b, 0f);

		Image[] imgs= new Image[3];
		Text[] texts= new Text[3];
		imgs [0] = imButTrue;
		imgs [1] = imButFalse;
		imgs [2] = imButUnk;
		texts [0] = ktxButTrue;
		texts [1] = ktxButFalse;
		texts [2] = ktxButUnk;
		StartCoroutine (DoBlinkC (imgs, texts, timeAnimGameInic, loopsAnimGameInic, delayAnimGameInic));

		imgTrueFalse.enabled = false;
		telon.enabled= true;
		telon.color = new Color (telon.color.r, telon.color.g, telon.color.b, 1f);


		L1ctrlr.pnlCtrlrInfo.DelaySelect(L1ctrlr.pnlCtrlrInfo.selectableIxAfteNewTestL2, true);
	}

	/// <summary>
	/// The buttons are disabled so only one answer counts. Which elements blink and which fade is
	/// chosen by x_tf, the correct answer, whatever button was pressed.
	/// </summary>
	public void ShowRespuesta(bool acertado) {

		rtButTrue.gameObject.GetComponent<Button> ().enabled= false;
		rtButFalse.gameObject.GetComponent<Button> ().enabled= false;
		rtButUnknown.gameObject.GetComponent<Button> ().enabled= false;

		imgTrueFalse.enabled = true;
		// The result image starts at alpha 0. DoBlink captures this color and pulses the alpha,
		// leaving it at 1.
		if (x_tf == Kbool.cierto) {
			imgTrueFalse.sprite = repoSprites.spopTrue;
			imgTrueFalse.color = new Color (colorTrue.r, colorTrue.g, colorTrue.b, 0f);
		} else if(x_tf == Kbool.falso) {
			imgTrueFalse.sprite = repoSprites.spopFalse;
			imgTrueFalse.color = new Color (colorFalse.r, colorFalse.g, colorFalse.b, 0f);
		} else {
			imgTrueFalse.sprite = spUnknown;
			imgTrueFalse.color = new Color (colorUnknown.r, colorUnknown.g, colorUnknown.b, 0f);
		}

		Image[] imgsAcert = new Image[2];
		Image[] imgsDesAcert = new Image[5];
		Text[] texts = new Text[2];

		imXtelon.enabled = true;
		if (x_tf == Kbool.cierto) {

			imgsAcert[0]= imMarcoButTrue;
			imgsAcert [1] = imgTrueFalse;

			imgsDesAcert [0] = imMarcoButFalse;
			imgsDesAcert [1] = imButFalse;
			imgsDesAcert [2] = imMarcoButUnk;
			imgsDesAcert [3] = imButUnk;
			imgsDesAcert [4] = telon;

			texts [0] = ktxButFalse;
			texts [1] = ktxButUnk;

		} else if (x_tf == Kbool.falso) {

			imgsAcert[0]= imMarcoButFalse;
			imgsAcert [1] = imgTrueFalse;

			imgsDesAcert [0] = imMarcoButTrue;
			imgsDesAcert [1] = imButTrue;
			imgsDesAcert [2] = imMarcoButUnk;
			imgsDesAcert [3] = imButUnk;
			imgsDesAcert [4] = telon;

			texts [0] = ktxButTrue;
			texts [1] = ktxButUnk;

		} else {

			imgsAcert[0]= imMarcoButUnk;
			imgsAcert [1] = imgTrueFalse;

			imgsDesAcert [0] = imMarcoButFalse;
			imgsDesAcert [1] = imButFalse;
			imgsDesAcert [2] = imMarcoButTrue;
			imgsDesAcert [3] = imButTrue;
			imgsDesAcert [4] = telon;

			texts [0] = ktxButTrue;
			texts [1] = ktxButFalse;
		}

		// The correct button's frame and the result image blink. The other buttons and the telon
		// fade out, and DoFadeOutImagesAndTexts then moves focus.
		StartCoroutine (DoBlink (imgsAcert, timeAnimGameCompleted, loopsAnimGameCompleted, delayAnimGameCompleted));
		StartCoroutine (DoFadeOutImagesAndTexts (imgsDesAcert, texts, timeToFadeOutRespNok));
	}

	//============================
	// END BOTON RESPUESTA
	//============================

	public void InicPistas(Pista[] pistas, GameVar[] pgamevars, int nPistas) {

		// Stops earlier animations so that no coroutine keeps touching panels that CleanPistas is
		// about to destroy.
		StopAllCoroutines ();

		InicPistasVars ();

		// Every new set of pistas starts at zoom 1, and the slider range is refreshed from the
		// zoom limits.
		zoomX = 1f;
		sliderZoom.minValue= zoomMinPActual;
		sliderZoom.maxValue= zoomMaxPActual;
		sliderZoom.value= zoomX;

		CleanPistas ();

		numPistas = nPistas;
		gpistas = pistas;
		gvars = pgamevars;

		panelW= contentRect.rect.width;
		pistaW= panelW - (showCluesText ? pistaContentPanelModelRectAlt : pistaContentPanelModelRect).offsetMin.x + (showCluesText ? pistaContentPanelModelRectAlt : pistaContentPanelModelRect).offsetMax.x;

		PreparePistaBase ();

		float posY= -marginListaPistas;
		linsWH= new Vector2[maxLins];
		propOfLIn= new V2i[maxLins];

		opWH= op.sizeDelta;

		// When animating, panels are created hidden, and StartAnimPistas shows them.
		for(int i= 0; i < numPistas; i++) {

			posY= DoPista (i, posY, animPistas);

		}

		contentRect.sizeDelta= new Vector2(contentRect.sizeDelta.x, -posY);

		RecalcVarsPos ();

		contentRect.anchoredPosition= new Vector2(contentRect.anchoredPosition.x, 0f);


		if(animPistas)
			StartCoroutine (StartAnimPistas ());
	}

	/// <summary>
	/// Yields once so that panels destroyed with deferred Destroy in this frame are gone before the
	/// children are counted. Each panel then starts i·animPistasDelay later: with 0.2, the fourth
	/// panel starts at 0.6 s.
	/// </summary>
	IEnumerator StartAnimPistas() {

		yield return new WaitForSeconds (0f);

		Transform temp= contentRect.transform;
		int childs= temp.childCount;
		for (int i = 0; i < childs; i++) {

			StartCoroutine (DoAnimPista (temp.GetChild (i).GetComponent<RectTransform> (), i * animPistasDelay));
		}
	}

	/// <summary>
	/// Re-lays out the existing panels after a zoom change. It measures each child of the content,
	/// separators included, by its own sizeDelta instead of pistasBaseSizes, so no separator gap is
	/// added. It assumes the first numPistas children of the content are the panels.
	/// </summary>
	private void RecalcPosPistas() {

		float posY= -marginListaPistas;
		Vector3 propScale= new Vector3 (zoomX, zoomX, zoomX);
		linsWH= new Vector2[maxLins];
		propOfLIn= new V2i[maxLins];
		Transform pistaPanel = null;
		RectTransform pistaPanelRect= null;
		Transform pistaContent= null;


		for (int i = 0; i < numPistas; i++) {
			
			pistaPanel = contentRect.transform.GetChild (i);
			pistaPanelRect= pistaPanel.GetComponent<RectTransform> ();
			pistaContent = pistaPanel.GetChild (2);

			int _numPistas= pistaContent.childCount;
			pistaPanelRect.anchoredPosition= new Vector2 (0, posY);

			int lins= 1;

			float linSizeX= marginPropContentLeft * 2f;
			float linSizeY= 0f;
			float linSizeYAct= 0f;
			float linsMaxSizeX= 0f;
			float linsHtoAdd= 0f;
			int lstart= 0;
			int lend= 0;
			float tempW= 0f;
			float tempH= 0f;
			// The wrap width comes from the first panel's content rect, so every panel wraps to
			// the same width.
			float maxW= UnityEngine.Mathf.Abs ( contentRect.transform.GetChild (0).GetChild (2).GetComponent<RectTransform> ().rect.width) - marginPropContentLeft * 2f;

			for (int y = 0; y < _numPistas; y++) {

				RectTransform pistaArr1 = pistaContent.GetChild (y).GetComponent<RectTransform> ();

				tempW= linSizeX + pistaArr1.sizeDelta.x * zoomX;

				if (tempW > maxW) {

					propOfLIn [lins-1]= new V2i(lstart, lend);
					linsWH [lins-1]= new Vector2 (linSizeX, linSizeY);

					if(linSizeX > linsMaxSizeX)
						linsMaxSizeX= linSizeX;

					linsHtoAdd+= linSizeY + sepLins * zoomX;

					lins++;
					if (lins > propOfLIn.Length) {
						System.Array.Resize (ref propOfLIn, lins);
						System.Array.Resize (ref linsWH, lins);
					}
					linSizeY= pistaArr1.sizeDelta.y * zoomX;
					linSizeX= pistaArr1.sizeDelta.x * zoomX;

					lstart= y;

				} else {

					tempH= pistaArr1.sizeDelta.y * zoomX;
					if(tempH > linSizeY)
						linSizeY= tempH;

					linSizeX= tempW;
				}

				lend= y;
			}

			// Guards the final line's write into the scratch arrays and logs when the index is
			// outside them.
			int c1= propOfLIn == null ? 0 : propOfLIn.Length;
			int c2= lins - 1;
			if (c2 >= 0 && c2 < c1) {
				propOfLIn [lins-1]= new V2i(lstart, lend);
				linsWH [lins-1]= new Vector2 (linSizeX, linSizeY);
			} else
				Debug.Log ("index out of range en calc pistas");
				
			if(linSizeX > linsMaxSizeX)
				linsMaxSizeX= linSizeX;

			linsHtoAdd+= linSizeY;

			pistaPanelRect.sizeDelta= new Vector2 (0, linsHtoAdd + (marginPanelPistaTop + marginPanelPistaBot) * zoomX);

			Vector3 pScale= new Vector3 (zoomX, zoomX, zoomX);

			float linPosY= marginPanelPistaTop * zoomX;
			for(int hh= 0; hh < lins; hh++) {

				linSizeYAct= linsWH [hh].y;

				float _posY= linPosY + linSizeYAct * 0.5f;
				float _posX= marginPropContentLeft * zoomX;

				if(centrarProps)
					_posX= (pistaW - linsWH [hh].x) * 0.5f + marginPropContentLeft;

				int li= propOfLIn [hh].i;
				int lf= propOfLIn [hh].f;

				for(int e= li; e <= lf; e++) {

					RectTransform pistaArr1 = pistaContent.GetChild (e).GetComponent<RectTransform> ();

					pistaArr1.anchoredPosition= new Vector2 (_posX, -_posY);
					pistaArr1.localScale= pScale;
					_posX+= pistaArr1.sizeDelta.x * zoomX;
				}

				linPosY= linPosY + linSizeYAct + sepLins * zoomX;
			}

			// The text strip height is recomputed with the same [1,3] zoom clamp as DoPista, but
			// its text is left unchanged.
			if (pistaPanel.childCount > 3) {
			
				Transform cluetextTr= pistaPanel.GetChild (3);

				if (cluetextTr.name == "pistaContentText") {
					
					float _zoomf= zoomX;
					if (_zoomf < 1f)
						_zoomf = 1f;

					if (_zoomf > 3f)
						_zoomf = 3f;

					float tcsy= txClueHmin * _zoomf;

					pistaPanelRect.sizeDelta= new Vector2 (0f, pistaPanelRect.sizeDelta.y + tcsy);

					RectTransform content = pistaContent.GetComponent<RectTransform> ();
					content.offsetMin= new Vector2 (content.offsetMin.x, tcsy);

					RectTransform cluetextTrRt= cluetextTr.GetComponent<RectTransform>();
					cluetextTrRt.sizeDelta= new Vector2(cluetextTrRt.sizeDelta.x, tcsy);
				}
			}
		
			// preparar para siguiente pista
			posY= posY - pistaPanelRect.sizeDelta.y - sepVerListaPistas * zoomX;
		}

		contentRect.sizeDelta= new Vector2(contentRect.sizeDelta.x, -posY);
		RecalcVarsPos ();
	}

	//------------------
	// DIFICULTAD
	//------------------

	public void IncrDificultad() {

		// Only changes the stored level and its display. The current round stays as built until a
		// new game is created.
		if (l2DificultadActual < 4) {

			player.PlayAudioHud (player.click);
			l2DificultadActual++;
			UpdatePanelDificultad ();
		}
	}

	public void DecrDificultad() {

		if (l2DificultadActual > 1) {

			player.PlayAudioHud (player.click);
			l2DificultadActual--;
			UpdatePanelDificultad ();
		}
	}

	public void SetDificultad(int toDificultad) {

		// Any value outside 1..4 falls back to 1.
		if (toDificultad >= 1 && toDificultad <= 4)
			l2DificultadActual = toDificultad;
		else
			l2DificultadActual= 1;

		UpdatePanelDificultad ();
	}

	private void UpdatePanelDificultad() {
	
		// Bar display: at difficulty 3, images 1 to 3 use colorDifOn and image 4 uses colorDifOff.
		imDific1.color = l2DificultadActual >= 1 ? colorDifOn : colorDifOff;
		imDific2.color = l2DificultadActual >= 2 ? colorDifOn : colorDifOff;
		imDific3.color = l2DificultadActual >= 3 ? colorDifOn : colorDifOff;
		imDific4.color = l2DificultadActual >= 4 ? colorDifOn : colorDifOff;
	}
	//------------------
	// ZOOM PISTAS
	//------------------
	public void ZoomLista(float nuevoZoom) {

		// Scales only the content's y axis and leaves the panel layout and zoomX unchanged.
		contentRect.localScale = new Vector3 (contentRect.localScale.x, nuevoZoom, contentRect.localScale.z);
	}

	public void ZoomPistas(float nuevoZoom) {

		// With zoomX 1 and deltaMinToZoom 0.05, a request of 1.03 is ignored. A request of 3.5 is
		// also ignored when the maximum is 3.
		if (Mathf.Abs (nuevoZoom - zoomX) < deltaMinToZoom)
			return;
		
		if (nuevoZoom >= zoomMinPActual && nuevoZoom <= zoomMaxPActual ) {

			zoomX = nuevoZoom;

			sliderZoom.value= zoomX;

			RecalcPosPistas ();
		}
	}

	public void SldrZoomPistas(float value) {

		// Reads the slider itself and ignores the passed value, using the same delta and range
		// checks as ZoomPistas.
		float nuevoZoom= sliderZoom.value;

		if (Mathf.Abs (nuevoZoom - zoomX) < deltaMinToZoom)
			return;
		
		if (nuevoZoom >= zoomMinPActual && nuevoZoom <= zoomMaxPActual ) {

			zoomX = nuevoZoom;

			sliderZoom.value= zoomX;

			RecalcPosPistas ();
		}
	}

	public void TouchZoomPistas(float nuevoZoom) {

		// The argument only gives the direction: above 1 is a 10% step up, anything else a 10%
		// step down. From 2.8 a step up gives 3.08, which is rejected when the maximum is 3, so
		// the zoom stays 2.8.
		nuevoZoom= nuevoZoom > 1f ? zoomX * 1.1f : zoomX * 0.9f;
		
		if (nuevoZoom >= zoomMinPActual && nuevoZoom <= zoomMaxPActual ) {

			zoomX = nuevoZoom;

			sliderZoom.value= zoomX;

			RecalcPosPistas ();
		}
	}

	/// <summary>
	/// Ease-out scroll. With content 1000, view 400 and a half-range jump, the duration is 600 ×
	/// 0.5 / 200 = 1.5 s, capped to 0.7. At the end the position is set exactly to the target.
	/// </summary>
	IEnumerator DoScrollContent(float toVertNormPos) {

		float vnpActual= scroll.verticalNormalizedPosition;
		float contentSizeV= contentRect.sizeDelta.y - scrollViewRect.sizeDelta.y;
		float dist= toVertNormPos - vnpActual;

		float duration= contentSizeV * Mathf.Abs( dist ) / velocScroll;
		if (duration > maxTimeToScroll)
			duration = maxTimeToScroll;
			
		float starttime = Time.time;

		while (true) {

			float ctime= Time.time - starttime;
			if (ctime > duration)
				break;

			float t= ctime / duration;
			float factor = Mathf.Lerp (0f, 1f, Mathf.Sin (t * Mathf.PI * 0.5f));
			scroll.verticalNormalizedPosition = vnpActual + dist * factor;
			yield return new WaitForSeconds (0.0f);
		}

		scroll.verticalNormalizedPosition= toVertNormPos;
	}

	/// <summary>
	/// Hides the panel, waits, then scales it from 0.01 to 1 with a sine ease-out. The null checks
	/// after each yield cover a panel destroyed by a rebuild while the coroutine waits.
	/// </summary>
	IEnumerator DoAnimPista(RectTransform pistaRect, float delay) {

		if (pistaRect != null) {
			pistaRect.gameObject.SetActive (false);
			if(delay > 0f)
				yield return new WaitForSeconds (delay);

			Vector3 animScale = Vector3.one;

			animScale.x= 0.01f;
			animScale.y= 0.01f;

			if (pistaRect != null)
				pistaRect.gameObject.SetActive (true);

			if (pistaRect != null)
				pistaRect.localScale= animScale;

			float duration = animPistaDuration;
			float starttime = Time.time;

			while (true) {

				float ctime= Time.time - starttime;
				if (ctime > duration)
					break;

				float t= ctime / duration;

				float factor = Mathf.Lerp (0f, 1f, Mathf.Sin (t * Mathf.PI * 0.5f));
				animScale.x= factor;
				animScale.y= factor;

				if (pistaRect != null)
					pistaRect.localScale= animScale;

				yield return new WaitForSeconds (0.0f);
			}

			animScale.x= 1f;
			animScale.y= 1f;

			if (pistaRect != null)
				pistaRect.localScale= animScale;
		}
	}

	/// <summary>
	/// The alpha follows acFade from 0. The final alpha is the last value evaluated, not forced to
	/// 1.
	/// </summary>
	IEnumerator DoFadeInImage(Image img, float timeToFill) {

		Color imcolor= img.color;
		float fillamount = 0f;
		imcolor.a= fillamount;
		img.color = imcolor;

		float duration = timeToFill;
		float starttime = Time.time;

		while (true) {

			float ctime= Time.time - starttime;
			if (ctime > duration)
				break;

			fillamount = acFade.Evaluate (ctime / duration);

			imcolor.a= fillamount;
			img.color = imcolor;

			yield return new WaitForSeconds (0.0f);
		}

		img.fillAmount = 1f;
		imcolor.a = fillamount;
		img.color = imcolor;
	}

	/// <summary>
	/// Enables the image, starts it opaque and evaluates acFade backward. It disables the image at
	/// the end.
	/// </summary>
	IEnumerator DoFadeOutImage(Image img, float timeToFill) {

		img.enabled = true;
		Color imcolor= img.color;
		float fillamount = 1f;
		imcolor.a= fillamount;
		img.color = imcolor;

		float duration = timeToFill;
		float starttime = Time.time;

		while (true) {

			float ctime= Time.time - starttime;
			if (ctime > duration)
				break;

			fillamount = acFade.Evaluate (1f - ctime / duration);

			imcolor.a= fillamount;
			img.color = imcolor;

			yield return new WaitForSeconds (0.0f);
		}

		img.fillAmount = 0f;
		imcolor.a = fillamount;
		img.color = imcolor;

		img.enabled = false;
	}

	/// <summary>
	/// Keeps each element's RGB from the start and fades only the alpha using acFadeNok. When done
	/// it sets alpha 0 and moves focus to the post-result selectable.
	/// </summary>
	IEnumerator DoFadeOutImagesAndTexts(Image[] img, Text[] txs, float timeToFill) {

		Color[] colors= new Color[img.Length];
		for (int i = 0; i < img.Length; i++) {
			
			colors [i] = img [i].color;
		}

		Color[] colorsTxs= new Color[txs.Length];
		for (int i = 0; i < txs.Length; i++) {

			colorsTxs [i] = txs [i].color;
		}

		float duration = timeToFill;
		float starttime = Time.time;
		float fillamount= 1f;

		while (true) {

			float ctime= Time.time - starttime;

			if (ctime > duration)
				break;

			fillamount = acFadeNok.Evaluate (1f - ctime / duration);

			for (int i = 0; i < img.Length; i++) {
				colors[i].a= fillamount;
				img[i].color = colors[i];
			}

			for (int i = 0; i < txs.Length; i++) {
				colorsTxs[i].a= fillamount;
				txs[i].color = colorsTxs[i];
			}

			yield return new WaitForSeconds (0.0f);
		}

		fillamount = 0f;

		for (int i = 0; i < img.Length; i++) {
			colors[i].a= fillamount;
			img[i].color = colors[i];
		}

		for (int i = 0; i < txs.Length; i++) {
			colorsTxs[i].a= fillamount;
			txs[i].color = colorsTxs[i];
		}

		L1ctrlr.pnlCtrlrInfo.DelaySelect(L1ctrlr.pnlCtrlrInfo.selectableIxAfteResultL2, true);
	}

	/// <summary>
	/// Animates fillAmount from 0 to 1 along acFade.
	/// </summary>
	IEnumerator DoFillInImage(Image img, float timeToFill) {

		float fillamount = 0f;
		img.fillAmount = fillamount;

		float duration = timeToFill;
		float starttime = Time.time;

		while (true) {

			float ctime= Time.time - starttime;
			if (ctime > duration)
				break;

			fillamount = acFade.Evaluate (ctime / duration);
			img.fillAmount = fillamount;

			yield return new WaitForSeconds (0.0f);
		}

		img.fillAmount = 1f;
	}

	/// <summary>
	/// Animates fillAmount from 1 to 0, reading acFade backward.
	/// </summary>
	IEnumerator DoFillOutImage(Image img, float timeToFill) {

		float fillamount = 1;
		img.fillAmount = fillamount;

		float duration = timeToFill;
		float starttime = Time.time;

		while (true) {

			float ctime= Time.time - starttime;
			if (ctime > duration)
				break;

			fillamount = acFade.Evaluate (1f - ctime / duration);
			img.fillAmount = fillamount;

			yield return new WaitForSeconds (0.0f);
		}

		img.fillAmount = 0f;
	}

	/// <summary>
	/// Colors are captured after the delay, so they keep their current RGB. The alpha is clamped to
	/// 0 on negative sine values and set to 1 at the end.
	/// </summary>
	IEnumerator DoBlink(Image[] img, float timeDuration, float loops, float delay= 0f) {

		if (delay > 0f)
			yield return new WaitForSeconds (delay);

		Color[] colors = new Color[img.Length];
		for (int i = 0; i < img.Length; i++) {

			colors [i] = img[i].color;
		}

		float duration = timeDuration;
		float starttime = Time.time;

		float fillamount = 1f;

		while (true) {

			float ctime = Time.time - starttime;
			if (ctime > duration)
				break;

			float t = ctime / duration;
			fillamount = Mathf.Lerp (0f, 1f, Mathf.Sin (t * Mathf.PI * loops));

			for (int i = 0; i < img.Length; i++) {
				colors[i].a= fillamount;
				img[i].color = colors[i];
			}
			
			yield return new WaitForSeconds (0.0f);
		}

		fillamount = 1f;

		for (int i = 0; i < img.Length; i++) {
			colors[i].a= fillamount;
			img[i].color = colors[i];
		}
	}

	/// <summary>
	/// Same pulse as DoBlink, applied to texts as well as images.
	/// </summary>
	IEnumerator DoBlinkC(Image[] img, Text[] txs, float timeDuration, float loops, float delay= 0f) {

		if (delay > 0f)
			yield return new WaitForSeconds (delay);

		Color[] colors = new Color[img.Length];
		for (int i = 0; i < img.Length; i++) {
			colors [i] = img[i].color;
		}

		Color[] colorsTxs = new Color[txs.Length];
		for (int i = 0; i < txs.Length; i++) {
			colorsTxs [i] = txs[i].color;
		}

		float duration = timeDuration;
		float starttime = Time.time;

		float fillamount = 1f;

		while (true) {

			float ctime = Time.time - starttime;
			if (ctime > duration)
				break;

			float t = ctime / duration;
			fillamount = Mathf.Lerp (0f, 1f, Mathf.Sin (t * Mathf.PI * loops));

			for (int i = 0; i < img.Length; i++) {
				colors[i].a= fillamount;
				img[i].color = colors[i];
			}

			for (int i = 0; i < txs.Length; i++) {
				colorsTxs[i].a= fillamount;
				txs[i].color = colorsTxs[i];
			}

			yield return new WaitForSeconds (0.0f);
		}

		fillamount = 1f;

		for (int i = 0; i < img.Length; i++) {
			colors[i].a= fillamount;
			img[i].color = colors[i];
		}

		for (int i = 0; i < txs.Length; i++) {
			colorsTxs[i].a= fillamount;
			txs[i].color = colorsTxs[i];
		}
	}
}
