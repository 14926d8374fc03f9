/*
 * Runs the answers panel of a game screen. It collects the child images whose names start with
 * imgsPrefix into numbered answer frames, styles them, and switches the panel between layout modes
 * (game_crts, answers and prof). Each mode switch writes player.ModoPanelAnswers, the panel's Y
 * position, the size limits, and the visibility of the stripes panel, the zoom button and the
 * max-info panel. Switches that update the screen run as coroutines that fade a curtain in, apply
 * the layout, recalculate and fade it out. The max-info panel slides between MaxInfoMinY and
 * MaxInfoMaxY, and its Y doubles as its state. A dimming coroutine darkens it after idle time and
 * then hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;

public partial class PanelAnswerCtrlr : Ireciver {
	public naveCtrlr player;
	public IapCtrlr iap;
	public GameObject goEventsSys;
	
	public RepoSprite repoSprites;
	public RepoColors repoColors;

	public wMaxPistas popupMaxPistas;

	public ProfessorInfo profesor;
	public AutoCLoseLandscape profVertical;
	public MsgsSolver msgSolverPanl;

	public PanelInfoOps pinfo;

	[Space(20)]
	public RectTransform rtPanelRayasySlvs;
	public RectTransform rtPanelMaxInfo;
	public GameObject goPanelMaxInfoPlus;
	public Image imPanelMaxInfoAtenuacion;
	/// <summary>
	/// Time at which ResetMaxInfoAtenuac last restarted the dimming; ChkMaxInfoAtenuac measures
	/// elapsed time from it.
	/// </summary>
	float miaLastStart;
	/// <summary>
	/// Working copy of the overlay colour; only its alpha is changed before it is written back to
	/// imPanelMaxInfoAtenuacion.
	/// </summary>
	Color miaColorAtenuac;
	/// <summary>
	/// With these defaults the overlay stays clear for 4 s and rises to alpha 0.5 over the next 2
	/// s. At 6 s it is pinned at 0.5 and the panel is hidden.
	/// </summary>
	public float miaMinAlpha = 0.5f;
	public float miaTiempoToStartFade = 4;
	public float miaTiempoToFadeOut = 2;
	public float miaTiempoToFadeIn = 0.5f;
	/// <summary>
	/// Hidden Y of the max-info panel. The code tests anchoredPosition.y against it with == to
	/// decide whether the panel counts as hidden, so it must be assigned exactly, never approached.
	/// </summary>
	public float MaxInfoMinY;
	public float MaxInfoMaxY = 120;
	public float timeShowMaxInfo = 0.3f;
	public float timeHideMaxInfo = 0.3f;
	public AnimationCurve acShow = AnimationCurve.EaseInOut(0,0,1,1);
	public AnimationCurve acHide = AnimationCurve.EaseInOut(0, 1, 1, 0);
	/// <summary>
	/// Panel Y in game_crts and prof modes. The three posyNvar values are chosen by the game's
	/// numVars in horizontal answers mode.
	/// </summary>
	public float posySlv = -60;
	public float posy1var = -120;
	public float posy2var = -90;
	public float posy3var = -60;
	public float maxAnswersPanelWidthPctg = 0.9f;
	public float maxAnswersPanelHeightPctg = 0.45f;
	public float maxAnswersPosBotForProf = 350;
	/// <summary>
	/// Mode setters copy these into maxAnswersPanelHeightPctg, imgsSizeBase and imgsMaxSizeBase;
	/// the Slv pair also serves vertical answers mode.
	/// </summary>
	public float maxYpctgSlv = 0.45f;
	public float maxYpctgMax = 0.75f;
	public float maxImgSizeSlv = 90;
	public float maxImgSizeMax = 120;
	public float timeAnimTelon = 0.6f;
	public Image imTelon;

	public GameObject butZoomGame1;
	public GameObject panlZoomGame1;
	public GameObject butGoInfoMax;
	public GameObject butGoSlv;

	public RectTransform[] rtButsMaxInfoRePosic;
	public RectTransform rtPanelIcos;
	public GameObject goInfoMaxAnswerView;
	public GameObject goInfoMaxMaxView;
	public GameObject goInfoMaxAnswerViewVert;
	public GameObject goInfoMaxCluesView;
	public GameObject goUndoInvit;

	[Space(10)]
	public AudioClip clipSymbSet;
	public bool allowDragSymbs = false;
	[Space(20)]
	public bool showAnswerActivo = true;
	public float minDeltaXtoDrag = 20;
	public GameObject goDrag;          // symbol dragging
	public RectTransform rtDrag;        // symbol dragging
	public Image imDrag;				// symbol dragging
	public float dragFlashTime = 0.3f;
	public float dragFlashAlpha0 = 0.3f;
	public float dragFlashAlpha1 = 1f;
	public float dragStartAlpha = 0.5f;
	[Space(10)]
	public bool allowDragProps = true;
	public bool symbDragging = false;
	public int slvDragging = -2;
	public int symbDraggingIx = -2;
	public int ixlsSymbDrag = -1;
	public Slider sliderZoom;

	[Space(10)]
	public PnlCtrltGame panelGameCtrlr;
	public PgCtrlrGame1 pgCtrlr;
	public PgCtrlrGame2 pgGame2ctrlr;
	public PgSupervisor pageSupervisor;

	[Space(10)]
	public RectTransform panelFondoAnswers;

	[Space(10)]
	public RectTransform rtPanelHostPistas;
	public RectTransform rtPistasViewer;
	public Vector2 pvHostMinOffset;
	public Vector2 pvHostMaxOffset;
	public Vector2 pvInvitadoMinOffset;
	public Vector2 pvInvitadoMaxOffset;
	public Vector2 pnlResumenMargTopNorInvit;

	[Space(10)]
	public RectTransform rtPanelHostARS;
	public RectTransform rtPanelARS;

	[Space(10)]
	public bool s2enS1 = true;
	public RectTransform rtPanelInvitados;
	public RectTransform rtPanelInvitadosARS;
	public Button panInvBut;
	public Image panInvButImage;
	public Sprite spPanInvActivar;
	public Sprite spPanInvDesactivar;

	[Space(5)]
	public Sprite spriteMarco;
	public bool marcosColorSlv;
	public TipoAnswers tipoAnswrColRow;
	public Color[] colorMarcos;

	[Space(5)]
	public int varActual;

	[Space(5)]
	public Sprite spriteSelect;

	[Space(5)]
	public Sprite spriteQuestion;
	public Sprite spriteQuestionLight;

    [Space(10)]
    public RectTransform answSelectRect;
    public RectTransform answSelectExtra;
	public RectTransform answSelectOk;

	public RectTransform preBanner;
	public Text txBanner;
	public Image imBanner;
	public Color[] cAnswOk;

	public RectTransform answEnlaceIzqRect;
	public RectTransform answEnlaceDchaRect;
	public RectTransform answEnlaceIzqRectMin;
	public RectTransform answEnlaceDchaRectMin;
	public RectTransform answEnlaceRyVertRect;
	public RectTransform answEnlaceRyVertRect2;

	[Space(10)]
	public int answerSelect;
	public int answerSelectRow;
	public int answerSelectCol;

	public float anchoTot;
	public float altoTot;

	[Space(30)]
	public RectTransform panelRect;
	public float panelTop;
	public float panelH;
	public float panelBot;

    [Space(10)]
	public float rayasPosW1;
	public float rayasPosW2;

	[Space(10)]
	public RectTransform panelWinRect;
	public float panelWinWidth;	

	[Space(10)]
	public Image[] imagenes;
	public RectTransform[] imagenesRect;
	[Space(10)]
	public int maxAnswerMarcos;
	public int numAnswrs;
	[Space(10)]
	public int rowsAnswrs = 1;
	public int colsAnswrs = 1;
	public float imgsSizeBase = 80;
	public float imgsMaxSizeBase = 90;
	public float zoomActual = 1;
	public float zoomMin = 1;
	public float zoomMax = 1;
	public float zoomStart = 1;

	public float imgsWidth = 90;
	public float imgsHeight = 90;
	public float imgsSpaceHoriz = 10;
	public float imgsSpaceVert = 10;
	public float deltaXinic;
	public float panelFondoMarginH = 40;
	public float panelFondoMarginV = 40;
	public float timeToFadeIn = 0.6f;
	public float timeToFadeOut = 0.6f;

	public float pvHostScrollPos = 1;
	public float pvInvitadoScrollPos = 1;
	public float pvHostZoom = 1;
	public float pvInvitadoZoomInic = 1;
	public float pvInvitadoZoom = 1; 
	public float panInvDeltaYtop = 40;
	public AnimationCurve acPanInvScale = AnimationCurve.EaseInOut(0,0,1,1);
	public float timeToFadeInPanInv = 0.6f;
	public float timeToFadeOutPanInv = 0.6f;
	public float timeToFadeInButImg = 0.3f;
	Coroutine crtPaninvScaleIn;
	Coroutine crtPanInvScaleOut;
	Coroutine estadoBase;
    /// <summary>
    /// Handle kept so ResetMaxInfoAtenuac can stop a running dimming check before starting another;
    /// ChkMaxInfoAtenuac sets it back to null when it ends.
    /// </summary>
    Coroutine corutChkMaxInfoAtenuac;

	public V2i[] userAnswers;
	public int[] anotaciones;

	[Space(10)]
	public string  imgsPrefix = "answ";
	public float marginMarco = 4;
	public Color colorMarco = Color.gray;
	public Color colorSelect = Color.yellow;
	public float enlaceUpDnMinWidth = 30;
	public float enlaceUpDnMinMinWidth = 10;
	public float maxSelectSimbolZoom = 1.2f;
	public float maxUserAnswerSimbolZoom = 1.5f;
	public float minUserAnswerSimbolZoom = 0.33f;
	public float simbolTimeAnimac = 0.2f;
	public float simbolRotTimeAnimac = 0.1f;
	public float simbolRotAnimLeft = 30;
	public float simbolRotAnimRight = -30;

	[Space(10)]
	public Image imgDimeOks;
	public Image imgDimeOksFondo;
	public Sprite spSalvavidas;
	public float imgDimeOksMaxScale = 1.15f;
	public float imgDimeOksTimeScale = 0.5f;
	public AnimationCurve acDimeOksScale;
	public int dimeoksActual = 0;
	public int maxDimeoks = 4;

	[Space(10)]
	public RectTransform rtSponsoredReward;
	public Text txSponsoredReward;
	public Gradient msgGradSponsor;

	public RectTransform rtExtraReward;
	public Text txExtraReward;
	public Gradient msgGradExtra;

	public RectTransform rtGoldenReward;
	public Text txGoldenReward;
	public Gradient msgGoldenExtra;

	public RectTransform rtNoneReward;
	public float timePanelNoneRewardScale = 0.4f;

	[Space(10)]
	public string estado = "base";

    [Space(10)]
	public RectTransform rtPanelSponsorVr;
	public RectTransform rtPanelVrAsk;
	public RectTransform rtPanelVrFull;
	public Button btWatchVideoReward;
	public Text txWatchWait;
	public Image imWatchWait;
	public Text txWatchVideoReward;
	public Text txNoVideoReward;
	public Button btUseGolden;
	public Text txBtUseGolden;
	public Text txBtNoGolden;
	public Text txNumGolden;
	public Text txTxGolden;
	public GameObject goPanelVrFondoNoGoldens;
	public float timeToWaitVrReady = 300;
	public float timeReadyPoll = 10;
	public bool uwpAdvReady;
	public bool uwpRequestOn;
	public int uwpfailsCount;
	public int maxUwpFailsToStop = 3;

    [Space(10)]
	public GameObject go1Golden;
	public Text tx1Golden;
	public AnimationCurve acMsg = AnimationCurve.EaseInOut(0,0,1,1);
	public AnimationCurve acFadeOut = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve acFadeIn = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public float timeFadeAnim = 1;
	public float timeMsgAnim = 0.5f;
	public float timeSalvavidScaleIn = 0.6f;
	public AudioClip aclip1Golden;

	[Space(10)]
	public GameObject go1GoldenVr;
	public Text tx1GoldenVr;

	[Space(10)]
	public float timeAnimGameCompleted = 1;
	public int loopsAnimGameCompleted = 10;
	public Color color1AnimGameCompleted = Color.cyan;
	public Color color2AnimGameCompleted = Color.red;

	public bool gameAnswered = false;
	public bool tranqui= false;


	public float showWait = 0.1f;

	public int maxUndos = 50;
	public bool animUndo = true;
	public List<ArrayV2i> undos = new List<ArrayV2i>();
	public List<ArrayV2i> redos = new List<ArrayV2i>();
	public Image imUndo;
	public Color colorUndosOn = Color.white;
	public Color colorUndosOff = Color.gray;
	public Image imRedo;

	public Image imUndoInvit;

	public CriteriosGame critGame;

	public bool inicGameEnd;
	public int inicis;
	public int maxClicksAnswers;
	public int clicksAnswers;
	public int comodinesUsed;
	public int videoRewards;
	public int videoRewardsOk;

	public float delayShowBoxesOk = 0.1f;
	public float timeFadePreBanner = 1;
	public AnimationCurve acPreBanner;

	public string infoLevel = string.Empty;

    public float timeWaitVideoNoreward = 5;
	public float timePollVR = 1;

	public float timeStart;

	public float DuractionPseudoDragSymSlv = 0.2f;
	public AnimationCurve acDragScaleSymSlv = AnimationCurve.EaseInOut(0,0,1,1);
	public bool WaitAnimPseudDropSymbSlv = false;

    [Space(10)]
    public RectTransform rtFormVideoVrContnr;
	Coroutine coShowVideoVr;
	public float formVideoVrMaxWidth = 900;

    [Space(10)]
    public Selectable[] selectables;
	public SelMovTo[] selectMovs;
	public string[] seelctTypes;
	public string sSelectablePpal = "ButSalvavidas";
	public float alphaS2S1on = 0.6f;
	public float alphaS2S1off = 1;
	public int ixCancel = 2;
	public int ixVideo;
	public int ixSelectableActual = -1;
	public int ixRedo = 3;

	public float deltaRedo = 30;

	public float butsMaxInfodeltaX_Vert = 80;
	public float butsMaxInfodeltaX_Hor = 100;
	/// <summary>
	/// Below this icon-panel width, horizontal layout falls back to the vertical button spacing.
	/// </summary>
	float minWithToIcosVert = 330;


	//EditorContex Methods ~~~~~~~~~~~~~~~~~~~~~
	[ContextMenu("Inic Panel Answers")]
	/// <summary>
	/// Initializes the answers panel.
	/// </summary>
	public void InicPanel()
	{
		// Without children there are no frames to collect, and the existing arrays and state are
		// kept.
		if (transform.childCount < 1) { return;}

		panelRect = GetComponent<RectTransform>();
		panelWinRect = transform.parent.GetComponent<RectTransform>();

		// Screen position is recalculated before the frames are sized with panelH.
		RecalcScreenPos(false);

		int i;
		int c = transform.childCount;
		int j = 0;
		// Two passes: the first counts matching children so the arrays get the exact size, and the
		// second fills them. For example, children "answ0", "fondo", "answ1" give j = 2, with
		// answ0 at index 0 and answ1 at index 1.
		for (i = 0; i < c; i++)
		{
			if (transform.GetChild(i).name.StartsWith(imgsPrefix)) { j++; }
		}
		// No prefixed child leaves imagenes and maxAnswerMarcos as they were.
		if (j == 0) { return; }

		imagenes = new Image[j];
		imagenesRect = new RectTransform[j];
		int k = 0;
		for (int i2 = 0; i2 < c; i2++)
		{
			if (transform.GetChild(i2).name.StartsWith(imgsPrefix))
			{
				imagenes[k] = transform.GetChild(i2).GetComponent<Image>();
				imagenesRect[k] = transform.GetChild(i2).GetComponent<RectTransform>();
				imagenesRect[k].sizeDelta = new Vector2(imgsWidth, this.panelH);
				// Each matched child must carry an AnswerFrame; it receives its position among the
				// matches only, not its sibling index.
				transform.GetChild(i2).GetComponent<AnswerFrame>().SetIndice(k);
				k++;
			}
		}
		varActual = 0;
		maxAnswerMarcos = j;

		// Sprites Defecto
		if (repoSprites == null) { Debug.Log("Hay que activar RepoSprite o el spriteQuestion no se actualizara"); }
		else
		{
			spriteQuestion = repoSprites.answerEmpty;
			spriteQuestionLight = repoSprites.answerSoloColor;
		}
		ResetSpritesPanel();

		// dimeoks init
		dimeoksActual = 0;
		// The hint meter starts full, with its counter at zero.
		imgDimeOks.fillAmount = 1;
	}


	[ContextMenu("Set Sprites Marco")]
	/// <summary>
	/// Sets the sprites marco.
	/// </summary>
	public void SetSpritesMarco()
	{
		if (spriteMarco == null) { return; }
		if (repoColors == null) { 
			Debug.Log("Pannel answers >> Tienes que Re Start RepoColors instance"); 
			return; }
		// Frame colours come from the colour collection chosen by the game controller's
		// colorVarsSchema and are read before the loop.
		colorMarcos = repoColors.colorsColections[pgCtrlr.colorVarsSchema].arrayColors;
		int i;
		// Loops over numAnswrs, not maxAnswerMarcos, so numAnswrs must not exceed the imagenes
		// length.
		for (i = 0; i < this.numAnswrs; i++)
		{
			imagenes[i].sprite = spriteMarco;
			imagenes[i].color = (marcosColorSlv)?VarToColor(i):colorMarco;
			// Child 0 of each frame is inset by marginMarco on every side; with 4, it sits 4 units
			// inside each edge of the frame.
			RectTransform r  = imagenes[i].transform.GetChild(0).GetComponent<RectTransform>();
			r.offsetMax = new Vector2(-marginMarco,-marginMarco);
			r.offsetMin = new Vector2(marginMarco,marginMarco);
		}
        // The selection highlight is restyled only when spriteSelect is set; its colour follows
        // the currently selected answer.
        if (spriteSelect == null) { return; }
        answSelectRect.transform.GetComponent<Image>().sprite = spriteSelect;
        answSelectRect.transform.GetComponent<Image>().color = VarToColor(answerSelect);

    }

	[ContextMenu("Set GameAnsw For Slv")]
	/// <summary>
	/// Sets the game answer for SLV.
	/// </summary>
	void EditorSetGameAnswForSlv()
	{
		SetGameAnswForSlv();
	}

	[ContextMenu("Set GameAnsw For Max")]
	/// <summary>
	/// Sets the game answer for MAX.
	/// </summary>
	void EditorSetGameAnswForMax()
	{
		SetGameAnswForMax();
	}

	[ContextMenu("Set GameAnsw For Prof")]
	/// <summary>
	/// Sets the game answer for PROF.
	/// </summary>
	void EditorSetGameAnswForProf()
	{
		SetGameAnswForProf();
	}


    /// <summary>
    /// Turning on repositions the buttons before activation and restarts the dimming timer. Turning
    /// off also snaps Y to MaxInfoMinY, so the next SwitchMaxInfo treats the panel as hidden.
    /// </summary>
    void MaxInfoActivar(bool on)
    {
        if (on) {
			ReposicButMaxInfo();
            rtPanelMaxInfo.gameObject.SetActive(true);
            ResetMaxInfoAtenuac();
		}
        else
        {
            rtPanelMaxInfo.gameObject.SetActive(false);
            MaxInfoPosY(MaxInfoMinY);

		}
    }

    void MaxInfoPosY(float posY)
    {
		rtPanelMaxInfo.anchoredPosition = new Vector2(rtPanelMaxInfo.anchoredPosition.x, posY);
	}

    /// <summary>
    /// Moves from the current Y to MaxInfoMaxY along acShow. WaitForSeconds(0) resumes on a
    /// following frame. For example, with 0.3 s at 0.15 s, the EaseInOut curve gives 0.5 and the
    /// panel is halfway. The final assignment lands exactly on MaxInfoMaxY, since the loop stops
    /// before t reaches 1.
    /// </summary>
    IEnumerator DoShowMaxInfo(float timeToShow)
    {
        float posIni = rtPanelMaxInfo.anchoredPosition.y;
        float starttime = Time.time;
        float ctime;
        while ((ctime = Time.time - starttime) < timeToShow)
        {
            MaxInfoPosY(Mathf.Lerp(posIni, MaxInfoMaxY, acShow.Evaluate(ctime / timeToShow)));
            yield return new WaitForSeconds(0);
        }
        MaxInfoPosY(MaxInfoMaxY);
    }

    /// <summary>
    /// acHide runs from 1 to 0, so the lerp starts at the current Y and ends at MaxInfoMinY. The
    /// closing MaxInfoActivar(false) both deactivates the panel and snaps it to the exact hidden Y.
    /// </summary>
    IEnumerator DoHideMaxInfo(float timeToHide)
    {
        float posIni = rtPanelMaxInfo.anchoredPosition.y;
        float starttime = Time.time;
        float ctime;
        while ((ctime = Time.time - starttime) < timeToHide)
        {
            MaxInfoPosY(Mathf.Lerp(MaxInfoMinY, posIni, acHide.Evaluate(ctime / timeToHide)));
            yield return new WaitForSeconds(0);
        }
        MaxInfoActivar(false);
    }


    /// <summary>
    /// Switchs the max info.
    /// </summary>
    public void SwitchMaxInfo()
    {
        // While either professor view is open, the toggle opens the professor through the game
        // controller instead of moving the panel.
        if (profesor.EstaActivo() || profVertical.EstaActivo())
        {
            pgGame2ctrlr.OpenProf();
            return ;
        }

		// An inactive panel is forced to the hidden Y so that this toggle opens it.
		if (!rtPanelMaxInfo.gameObject.activeInHierarchy) { MaxInfoPosY(MaxInfoMinY); }
        if (rtPanelMaxInfo.anchoredPosition.y == MaxInfoMinY)
        {
			MaxInfoActivar(true);
			// Both the show and the hide here run for timeHideMaxInfo seconds.
			StartCoroutine(DoShowMaxInfo(timeHideMaxInfo));
		}
        else
        {
            // Any Y other than MaxInfoMinY, including a position mid-slide, counts as shown.
            StartCoroutine(DoHideMaxInfo(timeHideMaxInfo));
		}
    }

	/// <summary>
	/// Button 0 stays put, and button i gets x = i * delta with its y kept. Vertically, delta is
	/// 80, so button 2 sits at 160. Horizontally, with the icon panel at least 330 wide, delta is
	/// 100 and button ixRedo (3) is pulled back by deltaRedo: 300 - 30 = 270. Narrower panels use
	/// 80 with no pull-back.
	/// </summary>
	public void ReposicButMaxInfo()
	{
		int lo=0;
		 // A null array gives zero buttons to move, but the view toggles below still run.
		 if(rtButsMaxInfoRePosic != null)
		{
			lo = rtButsMaxInfoRePosic.Length;
		}
		float w = rtPanelIcos.rect.width;
		
		if (player.isVertical)
		{
			for (int i = 1; i < lo; i++)
			{
				rtButsMaxInfoRePosic[i].anchoredPosition = new Vector2((i * butsMaxInfodeltaX_Vert), rtButsMaxInfoRePosic[i].anchoredPosition.y);
			}
		}
		else
		{
			// some icons are 2x => 3 pos for 2 icons
			bool isCanonical = true;
			if (w < minWithToIcosVert) { isCanonical = false; }
			float deltaX = (isCanonical) ? butsMaxInfodeltaX_Hor : butsMaxInfodeltaX_Vert;
			for (int i = 1; i < lo; i++)
			{
				rtButsMaxInfoRePosic[i].anchoredPosition = new Vector2((i * deltaX) - ((i == ixRedo && isCanonical) ? deltaRedo : 0), rtButsMaxInfoRePosic[i].anchoredPosition.y);
			}
		}

		// In answers or game_crts mode exactly one of these four views is active, chosen by
		// orientation; in any other mode all four are off.
		goInfoMaxAnswerView.SetActive(!player.isVertical && player.ModoPanelAnswers == (int)ModosGame.answers);
		goInfoMaxMaxView.SetActive(!player.isVertical && player.ModoPanelAnswers == (int)ModosGame.game_crts);

		goInfoMaxAnswerViewVert.SetActive(player.isVertical && player.ModoPanelAnswers == (int)ModosGame.answers);
		goInfoMaxCluesView.SetActive(player.isVertical && player.ModoPanelAnswers == (int)ModosGame.game_crts);

		// The undo invite shows for pro, professor-promo or annotation users, when annotations are
		// on, or at circuit 1 or below with grade and circle both 0.
		goUndoInvit.SetActive(player.EsPro || player.EsProffPromo() || player.EsAnotation || pgGame2ctrlr.anotationsOn || ((player.circuitSelecc<=1 && player.gradoSelecc == 0 && player.circuloSelecc == 0)));

	}

    /// <summary>
    /// Resets the max info atenuacion.
    /// </summary>
    public void ResetMaxInfoAtenuac()
    {
        // Restarts the idle timer and clears the overlay at once, so any user action that calls
        // this undoes a dim in progress.
        miaLastStart = Time.time; 
        miaColorAtenuac = imPanelMaxInfoAtenuacion.color;
        miaColorAtenuac.a = 0;
        imPanelMaxInfoAtenuacion.color = miaColorAtenuac;

        if (corutChkMaxInfoAtenuac != null) { StopCoroutine(corutChkMaxInfoAtenuac); }
        corutChkMaxInfoAtenuac = StartCoroutine(ChkMaxInfoAtenuac());
    }

    /// <summary>
    /// Runs only if the panel is active when started; otherwise it ends at once and clears its
    /// handle. Each frame it falls in one of three phases: clear, fading, or done. Example with
    /// defaults: te = 5 gives t2 = 1 and perc = 0.5, so alpha = 0.5 * acShow(0.5) = 0.25.
    /// </summary>
    IEnumerator ChkMaxInfoAtenuac()
    {
        if (rtPanelMaxInfo.gameObject.activeInHierarchy)
        {
            while (true)
            {
                float te = Time.time - miaLastStart;
                float maxDurac = miaTiempoToStartFade + miaTiempoToFadeOut;
                if (te > (maxDurac))
                {
                    miaColorAtenuac.a = miaMinAlpha;
                    imPanelMaxInfoAtenuacion.color = miaColorAtenuac;
                    if (rtPanelMaxInfo.anchoredPosition.y != (MaxInfoMinY))
                    {
                        // Once dimmed, the panel slides away unless the layout is horizontal in
                        // mode 1 (answers), where it stays at the dimmed alpha.
                        if (player.isVertical || (!player.isVertical && player.ModoPanelAnswers != 1))
                        {
                            StartCoroutine(DoHideMaxInfo(timeHideMaxInfo));
                        }
                    }
                    // The loop ends after the first pass past the full duration, and the handle is
                    // cleared below.
                    break;
                }
                else if (te < miaTiempoToStartFade) { 
                    miaColorAtenuac.a = 0;
                    imPanelMaxInfoAtenuacion.color = miaColorAtenuac;
                }
                else
                {
                    float durac = miaTiempoToFadeOut;
                    float t2 = te - miaTiempoToStartFade;
                    if (t2 < durac)
                    {
                        var perc = t2 / durac;
                        miaColorAtenuac.a = miaMinAlpha * acShow.Evaluate(perc);
                        imPanelMaxInfoAtenuacion.color = miaColorAtenuac;
                    }
                }
                yield return new WaitForSeconds(0);
            }
        }
        corutChkMaxInfoAtenuac = null;
    }




    /// <summary>
    /// Sets the saves GameAnswers UI for salvavidas.
    /// </summary>
    public void SetGameAnswForSlv(bool updateScreen = true)
	{		
        // With updateScreen the change happens behind the curtain, and ModoPanelAnswers switches
        // only after the curtain is in, so callers read the old mode right after this returns.
        // Without it, the layout applies immediately with no zoom reset or recalculation.
        if (updateScreen) { StartCoroutine(PrepScreenForSlv()); }
		else
		{
            player.ModoPanelAnswers = (int)ModosGame.game_crts;

            panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, posySlv);
			maxAnswersPanelHeightPctg = maxYpctgSlv;
			imgsSizeBase = maxImgSizeSlv;
			imgsMaxSizeBase = maxImgSizeSlv;

			rtPanelRayasySlvs.gameObject.SetActive(true);
			
			MaxInfoActivar(false);

			butZoomGame1.SetActive(true);
		}
	}

    /// <summary>
    /// Prepares the screen.
    /// </summary>
    IEnumerator PrepScreenForSlv()
    {
        // Waiting for the curtain to cover the screen hides the jump in layout that follows.
        yield return StartCoroutine(FadeInTelon(timeAnimTelon));

        player.ModoPanelAnswers = (int)ModosGame.game_crts;

        panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, posySlv);
        maxAnswersPanelHeightPctg = maxYpctgSlv;
        imgsSizeBase = maxImgSizeSlv;
        imgsMaxSizeBase = maxImgSizeSlv;

        rtPanelRayasySlvs.gameObject.SetActive(true);

        MaxInfoActivar(false);

        MaxInfoPosY(MaxInfoMinY);
        butZoomGame1.SetActive(true);

        // Zoom reset and position recalculation run only after the new position and size limits
        // are in place.
        ReSetZoom(false);
        pgCtrlr.RecalcScreenPos(false);

        yield return StartCoroutine(FadeOutTelon(timeAnimTelon));
    }

    /// <summary>
    /// Sets the game answer for max.
    /// </summary>
    public void SetGameAnswForMax(bool updateScreen = true)
	{
	    // With the professor active, this goes to SetGameAnswMaxToProf whatever updateScreen says.
	    if (profesor.EstaActivo())
        {
			SetGameAnswMaxToProf();
			return;
		}

		if (updateScreen) { StartCoroutine(PrepScreenForMax()); }
	    else
        {
			player.ModoPanelAnswers = (int)ModosGame.answers;

			// Vertical answers mode reuses the Slv sizes and parks the max-info panel at
			// MaxInfoMaxY while inactive. SwitchMaxInfo later forces an inactive panel back to the
			// hidden Y.
			if (player.isVertical)
			{
				panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, posySlv);
				maxAnswersPanelHeightPctg = maxYpctgSlv;
				imgsSizeBase = maxImgSizeSlv;
				imgsMaxSizeBase = maxImgSizeSlv;

				rtPanelRayasySlvs.gameObject.SetActive(false);

				MaxInfoActivar(false);

				MaxInfoPosY(MaxInfoMaxY);

				butZoomGame1.SetActive(true);
			}
			else
			{
				// Panel Y by variable count: 2 gives posy2var (-90 by default), 3 gives posy3var,
				// and any other count gives posy1var.
				var nvs = pgCtrlr.gamedef.numVars;
				var py = posy1var;
				if (nvs == 2) { py = posy2var; }
				if (nvs == 3) { py = posy3var; }
				panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, py);

				maxAnswersPanelHeightPctg = maxYpctgMax;
				imgsSizeBase = maxImgSizeMax;
				imgsMaxSizeBase = maxImgSizeMax;

				rtPanelRayasySlvs.gameObject.SetActive(false);

				MaxInfoActivar(true);
				MaxInfoPosY(MaxInfoMaxY);

				butZoomGame1.SetActive(false);
				panlZoomGame1.SetActive(false);
			}
		}
    }

	/// <summary>
	/// Prepares the screen for max.
	/// </summary>
	IEnumerator PrepScreenForMax()
	{
		// Unlike PrepScreenForSlv, the mode is set before the curtain, so callers see answers mode
		// immediately.
		player.ModoPanelAnswers = (int)ModosGame.answers;

		if (player.isVertical)
		{
			yield return StartCoroutine(FadeInTelon(timeAnimTelon));

			panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, posySlv);
			maxAnswersPanelHeightPctg = maxYpctgSlv;
			imgsSizeBase = maxImgSizeSlv;
			imgsMaxSizeBase = maxImgSizeSlv;

			rtPanelRayasySlvs.gameObject.SetActive(false);

			MaxInfoActivar(false);

			MaxInfoPosY(MaxInfoMaxY);

			butZoomGame1.SetActive(true);

			// Answers are recalculated while the curtain still covers the screen, after the new
			// size limits are set.
			RecalcScreenAnswers();
			
			yield return StartCoroutine(FadeOutTelon(timeAnimTelon));
		}
		else
		{

			yield return StartCoroutine(FadeInTelon(timeAnimTelon));

			var nvs = pgCtrlr.gamedef.numVars;
			var py = posy1var;
			if (nvs == 2) { py = posy2var; }
			if (nvs == 3) { py = posy3var; }
			panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, py);

			maxAnswersPanelHeightPctg = maxYpctgMax;
			imgsSizeBase = maxImgSizeMax;
			imgsMaxSizeBase = maxImgSizeMax;

			rtPanelRayasySlvs.gameObject.SetActive(false);

			MaxInfoActivar(true);
			MaxInfoPosY(MaxInfoMaxY);

			butZoomGame1.SetActive(false);
			panlZoomGame1.SetActive(false);

			RecalcScreenAnswers();
			
			yield return StartCoroutine(FadeOutTelon(timeAnimTelon));
		}
	}

    /// <summary>
    /// Sets the game answer for prof.
    /// </summary>
    public void SetGameAnswForProf(bool updateScreen = true)
	{
        // Mode and layout apply at once with no curtain; updateScreen only controls the final
        // recalculation. The max-info panel is activated, which starts dimming, but is left at the
        // hidden Y so SwitchMaxInfo will slide it up.
        player.ModoPanelAnswers = (int)ModosGame.prof; //2;

        panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, posySlv);
		maxAnswersPanelHeightPctg = maxYpctgSlv;
		imgsSizeBase = maxImgSizeSlv;
		imgsMaxSizeBase = maxImgSizeSlv;

		rtPanelRayasySlvs.gameObject.SetActive(false);

		MaxInfoActivar(true);
		MaxInfoPosY(MaxInfoMinY);

		butZoomGame1.SetActive(false);
		panlZoomGame1.SetActive(false);

		if (!updateScreen) { return;  }
		RecalcScreenAnswers();
	}

	[ContextMenu("Set GameAnsw Prof To Max")] 
	public void SetGameAnswProfToMax(bool forceOpen=false)
	{
		// Does nothing in vertical layout or while this object is inactive. From game_crts mode it
		// acts only when forceOpen is set.
		if (player.isVertical) { return; }
		if (!gameObject.activeInHierarchy) { return; }
		if (player.ModoPanelAnswers == (int)ModosGame.game_crts  && !forceOpen) { return; } // volver a slv

        player.ModoPanelAnswers = (int)ModosGame.answers; // 1;

		rtPanelRayasySlvs.gameObject.SetActive(false);

		var nvs = pgCtrlr.gamedef.numVars;
		var py = posy1var;
		if (nvs == 2) { py = posy2var; }
		if (nvs == 3) { py = posy3var; }
		var ry = panelRect.anchoredPosition.y;

		// If the panel is already at the answers Y for this variable count, only the info panel
		// slides in.
		if (ry == py)
		{
			butZoomGame1.SetActive(false);
			panlZoomGame1.SetActive(false);

			MaxInfoActivar(true);

			StartCoroutine(DoShowMaxInfo(timeHideMaxInfo));

			return;
		}

		butZoomGame1.SetActive(false);
		panlZoomGame1.SetActive(false);
        MaxInfoActivar(true);

		StartCoroutine(DoShowMaxInfo(timeHideMaxInfo));
		// Otherwise the panel's move to the answers layout runs alongside the info slide, over the
		// same duration.
		StartCoroutine(DoRecalcProfToMax(timeHideMaxInfo));
	}

}
