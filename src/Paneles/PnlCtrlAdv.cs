/*
 * Runs a scrollable multi-page settings and store panel. It sizes and places its child pages for
 * the current screen width and orientation, and shows three purchasable products with their store
 * prices. It turns purchase, deferred-purchase, promo-code and rewarded-video results into goldens
 * and Pro or annotation flags on player, and lets a d-pad move focus through a configured list of
 * selectables. Ready is the entry point after startup, RecalcScreenPos reruns layout on size or
 * orientation changes, and store requests go out through iapctrlr with this class's methods as
 * callbacks, guarded by btStoreOn. Update, unless player.dpaNavApp is set, runs free navigation
 * while ixSelectableActivo is negative and otherwise the handler for the engaged selectable's
 * type, so selectables, seelctTypes, selectPags and selectMovs must share one index order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;     // para Product, Store y PurchaseFailureReason
using UnityEngine.EventSystems;


/// <summary>
/// Implements the IpanelCtrlr overrides for page count, layout, language and d-pad entry, and adds
/// the store, promo and navigation logic on top of them.
/// </summary>
public class PnlCtrlAdv : IpanelCtrlr
{
	/// <summary>
	/// Shared game controller read and written throughout: purchase flags (EsPro, EsAnotation),
	/// goldens, user config, audio, stats counters and the d-pad input source.
	/// </summary>
	public naveCtrlr     player;
    public IapCtrlr      iapctrlr;
    public AdvReceiver   advReceiver;
    public PgCtrlrAdv1   pgCtrlrAdv1;
    public Panel_NewAvatar pnlAvatars;
    public PanelNewUser  pnlNewUser;
    public Panel_ExportCfg pnlExport;
    public Panel_ImportCfg pnlImport;
    public Panel_NewFriends pnlNewFriends;
    public Panel_ListCfg pnlListCfg;
    public Panel_ResetCfg pnlResetCfg;

    public Panel_Promos pnlPromos;
    public Panel_Prods pnlProds;

    public MsgsSolver    msgSolverPanl;
    public StoreDicc     storedicc;

    [Space(10)]  public PgSupervisor pgSuperv1;
    public PgSupervisor pgSuperv2;
    public PgSupervisor pgSuperv3;
    public PgSupervisor pgSuperv4;
    public PgSupervisor pgSuperv5;

    [Space(10)]  public ScrollPanel scrollCtrlr;
    /// <summary>
    /// Page RectTransforms, one per child of the content object; Inic fills this array and
    /// numChildPanels, and RecalcScreenPos resizes and places every entry.
    /// </summary>
    [Space(10)]  public RectTransform[] paneles;
    public int  numChildPanels;

    [Space(10)]  public RectTransform panelRect;
    /// <summary>
    /// Horizontal margins are subtracted from both sides of each page in RecalcScreenPos (with
    /// player.oversacnW taken off), while the Y margins shrink the view height.
    /// </summary>
    public float panelMarginX_hor;
    public float panelMarginX_ver;
    public float panelMarginY_hor;
    public float panelMarginY_ver;
    /// <summary>
    /// Per-page margin overrides that apply only in expanded landscape mode when the computed page
    /// is wide enough; index i matches paneles[i] and rtTitFondoHorExp[i].
    /// </summary>
    public float[] panelMarginX_horExpPags; // marginX de excepción modo hor para cada página

    [Space(10)]  public RectTransform viewRect;
    public RectTransform contentRect;

    [Space(10)]  public GameObject goClickmeUser;
    public GameObject goClickmeAvatar;


    [Space(10)]  public Ilang[] pgLangs;

    [Space(10)]  public ButEnabler btCreteNewUser;
    public ButEnabler  btCreteNewFriends;

    public  RectTransform   rtMarcoBotones;
    public  float           mbMarginLeft;
    public  float           mbMarginRight;
    public  RectTransform[] mbButtonsRt;
    public  RectTransform[] pnlsPopUp;

    // iap

    [Space(20)]  public  iapProdDef[] iapDefs;
    [Space(10)] public RectTransform rtPanelIapSiPro;
    public RectTransform rtPanelIapNoPro;
    public RectTransform rtItem2;
    public RectTransform rtItem3;
    public RectTransform rtPromo;
    public RectTransform rtOwns;
    public RectTransform rtOwnsAnot;
    /// <summary>
    /// Gap between the bottom-bar buttons, used both in the width formula and in the step between
    /// button positions in DistribHMarcoBotones.
    /// </summary>
    public float mbSepH = 10;
    /// <summary>
    /// The x and y components are not an x/y pair. SetPosicStoreItems uses .x as the anchored Y
    /// when player is not in annotation mode and .y when it is. posPromo therefore gives Y = -396
    /// in normal mode and -310 in annotation mode, while posItem2 yields -173 either way.
    /// </summary>
    public Vector2 posItem2  = new Vector2(-173, -173);
    public Vector2 posItem3  = new Vector2(-266, -173);
    public Vector2 posPromo  = new Vector2(-396, -310);
    public Vector2 posOwns    = new Vector2(-186,  200);

	[Space(10)]  public GameObject goInfoSolverH;
	public GameObject goInfoSolverV;
	public GameObject goInfoAnotH;
	public GameObject goInfoAnotV;
	public GameObject goOwnsAnotH;
	public GameObject goOwnsAnotV;
	public GameObject goOwnsSolverH;
	public GameObject goOwnsSolverV;

    /// <summary>
    /// Product slot 1: store id, goldens granted on purchase, and a pro flag string that PurchaseOk
    /// acts on ("1" sets EsPro, "2" sets EsAnotation, anything else changes neither).
    /// </summary>
    [Space(20)]  public string  prod1_id;
    public int     prod1_goldens = 100;
    public  string  prod1_pro    = "0";
    public int     prod1_bdix;
    public RectTransform prod1_rt;
    public      Text             prod1_price;
    public      Button           prod1_butBuy;

    
    /// <summary>
    /// Product slot 2; its default pro flag "2" makes a successful purchase set player.EsAnotation.
    /// </summary>
    [Space(20)]  public string  prod2_id;
    public int     prod2_goldens;
    public  string  prod2_pro    = "2";
    public int     prod2_bdix;
    public RectTransform prod2_rt;
    public      Text             prod2_price;
    public      Button           prod2_butBuy;

    
    /// <summary>
    /// Product slot 3; its default pro flag "1" makes a successful purchase set player.EsPro, and
    /// it grants no goldens by default.
    /// </summary>
    [Space(20)]  public string  prod3_id;
    public int     prod3_goldens = 0;
    public  string  prod3_pro    = "1";
    public int     prod3_bdix;
    public RectTransform prod3_rt;
    public      Text             prod3_price;
    public      Button           prod3_butBuy;

    
    /// <summary>
    /// Extra store ids that idToProdIx and PurchaseOk fold into slot 3, and whose receipts
    /// ChkPurchaseStatus also accepts as proof of Pro.
    /// </summary>
    [Space(20)]  public string  prodOld3_id;
    public int     prodOld3_bdix;

    
    public string  prodOld4_id;
    public int     prodOld4_bdix;

    /// <summary>
    /// Product objects cached by ChkPurchaseStatus from the initialized store controller. They stay
    /// null until the store is initialized, or when an id is missing from the catalogue, and
    /// ixToProd returns them as they are.
    /// </summary>
    private Product prod1;
    private Product prod2;
    private Product prod3;
    private Product prodOld3;
    private Product prodOld4;


    [Space(10)]  public Text goldens;

    [Space(10)]  public ShowPopUp      btPopUpIapConex;
    public Image         imStatusIapConex;
    public Color         imStatusIapOk      = Color.white;
    public Color         imStatusIapNoPurch = Color.grey;
    public Color         imStatusIapNo      = Color.red;
    public float         velocRotImChking   = 180;
    /// <summary>
    /// Minimum wait handed to iapctrlr.GetSrvOwns by the "get owns" button.
    /// </summary>
    public float         minWaitGetOwns     = 1;

    [Space(10)] public RectTransform rtGoldenOwns;
    public Image imGoldenOwns;
    public RectTransform rtProOwns;
    public Image imProOwns;
    public Color imColNormal  = Color.white;
    public Color imColDestac = Color.red;


    public InputField inpPromo;
    public Image imPromoBlink;
    public AnimationCurve acBlinkInpPromo;
    public string promoSponsorCod      = "00000";
    /// <summary>
    /// The interval is in minutes and btGetPromo multiplies it by 60. The start value of -100000
    /// lets the first sponsor attempt pass: at any startup time t, delta = t + 100000, which
    /// exceeds 30 * 60 = 1800.
    /// </summary>
    public float promoSponsorInterval = 30;  // en minutos
    public int promoSponsorGoldens    = 1;
    public float promoSponsorLastTime = -100000;
    public Color inpPromoColNormal = Color.white;
    public Color inpPromoColDestac = Color.red;
    public float inpTimeBlink      = 0.4f;

    /// <summary>
    /// Read only when the user is not Pro and no video is available: 1 sends the sponsor code to
    /// the server anyway, 0 fails it with "errorSponsorplatform".
    /// </summary>
    [Space(10)] public int errOnSponsorPlatform;   // 0 = sin promo de sponsor si no hay video, 1 = promo de sponsor por servidor

    public string lastErrPromoFail;

    [Space(10)] public RectTransform rtPromoVr;
    public Button    btPromoVrWatch;
    public Text      txPromoVrWatch;
    public Text      txPromoVrNoWatch;
    public Text      txPromoVrWait;
    public Text      txPromoVrNoSponsor;
    public Text      txPromoVrFailVr;
    public Image    imPromoVrChk;
    public float     timeToDelayPanelVr  = 1f;
    public float     timeToDelayPrepAdv  = 1f;
    /// <summary>
    /// DoPrepareVR checks ad readiness every timeReadyPoll seconds until timeToWaitVrReady seconds
    /// have passed. With 10 and 300 that is about thirty checks. PromoOtherSponsor sets the limit
    /// to 0 to stop the wait early.
    /// </summary>
    public float     timeReadyPoll  = 10;
    public float     timeToWaitVrReady  = 300;
    /// <summary>
    /// uwpfailsCount is compared with this limit in PromoOtherSponsor: with 3, the first three
    /// failures re-request an ad and the fourth stops the waiting loop.
    /// </summary>
    public int       maxUwpFailsToStop  = 3;
    public bool      uwpAdvReady;
    public bool      uwpRequestOn;
    public int       uwpfailsCount = 0;

    /// <summary>
    /// One-shot activation requests consumed by Ready: activar_panelProd takes priority over
    /// activar_callback, and each is set back to null after it is invoked so it fires once.
    /// </summary>
    [Space(10)]  public Activar activar_callback = null;
    public bool      activar_on;
    public float     activatr_delay;
    public System.Action activar_OnEnd;

    public ActivarProdPanel activar_panelProd = null;
    public int activar_ixProd;

    public string lastErrProdFail;
    public int    lastErrProdFailProductIx;

    public Text txApprovedDeferred;
    public Text txApprovedPendiente;
    public Text txCanceledDeferred;
    public Text txCanceledPendiente;

    /// <summary>
    /// Delay handed to iapctrlr.StartPurchase together with the status image and a negative
    /// rotation speed.
    /// </summary>
    [Space(10)]  public float     timeToDelayPurchase  = 1f;
    public Product simulProd;
    public SimulFailStart simulFailstart;
    public SimulDeferrEstado simuldeferEstado;
    [Space(10)]  public float       timeToScaleInPanels = 0.4f;
    public float       timeToScaleOutPanels = 0.4f;
    public float       timeToWaitPanelRet = 0.4f;
    /// <summary>
    /// While simulOn is set, btGetProd records the slot and product, PurchaseOk takes the product
    /// id from simulIxProd instead of the event, and both the stats counters and the server
    /// transaction are skipped.
    /// </summary>
    [Space(10)]  public bool      simulOn = true;
    public SimulIapProcess simulProcess = SimulIapProcess.purcahseOk;
    public int       simulIxProd = 1;
    public PurchaseFailureReason  simulFailReason = PurchaseFailureReason.UserCancelled;
    public string    simulTxAdic = "deferred";
    public string    simulToken = "ttttttt";

    [Space(20)] public RectTransform rtDeferredGoldens;
    public RectTransform rtDeferredPro;

    /// <summary>
    /// Re-entry guard for the store buttons: set while a purchase or promo request is being started
    /// and cleared on every path that finishes that setup, so a second tap in between only plays
    /// the reject sound and shows the connection popup.
    /// </summary>
    [Space(10)]  public  bool btStoreOn = false;

    /// <summary>
    /// LangTexts and LangTextsIds are parallel: entry i holds the index into player.dicc1 for text
    /// i, and a negative id leaves the text untouched in SetLang.
    /// </summary>
    [Space(20)]  public Text[] LangTexts;
    public int[]  LangTextsIds;

    /// <summary>
    /// langRLAnchorsL and langRLAnchorsR must be at least as long as LangRL, since SetLang indexes
    /// them with the same i.
    /// </summary>
    [Space(10)]  public Text[]     LangRL;             // textos con fuente árabe
    public TextAnchor[] langRLAnchorsL;     // textos con fuente árabe  // anclajes normales
    public TextAnchor[] langRLAnchorsR;     // textos con fuente árabe  // anclajes invertidos

    /// <summary>
    /// LangStrings and LangStringsIds are parallel; SetLang uses the first three ids for the dpWarn
    /// dropdown options.
    /// </summary>
    [Space(10)]  public string[] LangStrings;
    public int[]  LangStringsIds;

    public Dropdown dpWarn;


    //
    // =======================================================
    // =================================  modo hor exp
    // =======================================================
    //   nuevo
    //


	private int     pagActiva = -1;

    /// <summary>
    /// Fraction of the screen width given to one page: 1 in the porCinco page mode or in expanded
    /// landscape, 0.5 otherwise, so at 1600 px each page is 800 px wide unless one of those modes
    /// applies.
    /// </summary>
    public float panelRateOfScreen = 0.5f;

    public float panelMarginX_horExp = 200;
    /// <summary>
    /// Margin actually used for expanded landscape after RecalcScreenPos checks the minimum width;
    /// it equals panelMarginX_horExp when there is room and is reduced otherwise.
    /// </summary>
    public float panelMarginX_horExp_aplicado = 200;

    [Space(10)]  public bool withCpit    = true;
    public bool withManuApp  = true;
    /// <summary>
    /// A page narrower than this, after subtracting both expanded margins, makes RecalcScreenPos
    /// shrink the margin so the page is exactly this wide.
    /// </summary>
    public float minWidthToHorExp = 700;

    public bool   activeModoHorExp = false;
    /// <summary>
    /// activeModoHorExp can only be changed through the Switch and Set methods while
    /// allowModoHorExp is true.
    /// </summary>
    public bool allowModoHorExp  = false;

    public RectTransform[] rtTitFondoHorExp;

    //
    // =======================================================
    // =========================  selects
    // =======================================================
    //   nuevo
    //

    [Space(30)] public Selectable[] selectables;
    /// <summary>
    /// ixSelectableActual is the selectable holding d-pad focus. ixSelectableActivo is the one
    /// currently engaged (slider, dropdown, popup, form or input field), or -1 while the d-pad
    /// moves focus freely.
    /// </summary>
    [Space(10)] public int           ixSelectableActual    = -1;
    public int           ixSelectableActivo    = -1;
    /// <summary>
    /// Type tag per selectable; the code tests for "but", "toggle", "spop", "sform", "popForm",
    /// "drop", "vscroll", any tag containing "slider" or "input", and "sliderV" for vertical
    /// sliders.
    /// </summary>
    public string[]      seelctTypes;
    // "slider", "but", "spop"; ctrls de navegacion
    public Image[]       seelectsImgs;
    /// <summary>
    /// Indexed by selectable; ChkAndUpdatePagSelectable and dpaIxFirstInPage read .f in vertical or
    /// expanded landscape mode and .i in normal landscape mode.
    /// </summary>
    public V2i[]         selectPags;      // página i y página f / para los saltos de página /
    /// <summary>
    /// Per-page entry points, one array per layout and entry kind: the v arrays serve vertical or
    /// expanded landscape and the h arrays normal landscape; the plain arrays are for entry code 0,
    /// the 99 arrays for code 99 and the R arrays for any other code.
    /// </summary>
    public int[]         vSelectIx;   // arreglo de indices de primer selectable en cada página
                                        // arreglo para cada página
    public int[]         hSelectIx;   // arreglo de indices de primer selectable en cada página
                                        // arreglo para cada página
    public int[]         vSelectIxR;   // arreglo de indices de primer selectable en cada página
                                        // arreglo para cada página  // reverse
    public int[]         hSelectIxR;   // arreglo de indices de primer selectable en cada página
                                        // arreglo para cada página  // reverse
    public int[]         vSelectIx99;   // arreglo de indices de primer selectable en cada página
                                        // arreglo para cada página
    public int[]         hSelectIx99;   // arreglo de indices de primer selectable en cada página
                                        // arreglo para cada página
    public SelMovTo[]    selectMovs;      // 0 movUp al selectable self / -1 movUp al vértice del icono_menu de la página self



    //
    // =======================================================
    // ============================  dropDn
    // =======================================================
    //   nuevo
    //

    public Dropdown    ddActual;
    public ScrollRect  ddActualScroll;
    public RectTransform  ddActualViewport;
    public RectTransform  ddActualContent;
    /// <summary>
    /// Fraction of an option's height kept as a gap when SelectDropDownItem scrolls an option into
    /// view; dropScrollDuration and acScroll shape that scroll.
    /// </summary>
    public float drop_scroll_margin = 0.3f;
    public float dropScrollDuration = 0.1f;
    public AnimationCurve acScroll = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);




    //
    // =======================================================
    // =========================  popUps
    // =======================================================
    //   nuevo
    //

    [Space(10)] public ShowPopUp spop;
    /// <summary>
    /// External form that has taken over d-pad input; Update forwards navigation to it while it is
    /// active, and ResetDp closes and drops it.
    /// </summary>
    [Space(10)] public IDpSource dpform = null;


    //
    // =======================================================
    // =========================  slider
    // =======================================================
    //   nuevo
    //

    public Slider sldrActual;
    public Image sldrIm0;
    public Image sldrIm1;
    [Space(10)] public Color sldrImIddle  = Color.black;
    public Color sldrImActiva = Color.white;

    /// <summary>
    /// Normalized step per d-pad press on a slider without whole numbers: 0.1 moves it a tenth of
    /// its range, so ten presses cross it.
    /// </summary>
    public float sldrNormDelta = 0.1f;
    public float sldrTimeToActivBut = 0.15f;

	// sldr Over scan
    public int ixSldrOverScan = 29;


    //
    // =======================================================
    // =========================  inputfields
    // =======================================================
    //   nuevo
    //

    InputField inpf;
    /// <summary>
    /// Input field being edited and a flag that stays false until PrepInpFld has finished arming
    /// it; the validators reject every character while the flag is false.
    /// </summary>
    public bool inpfReady = false;
    /// <summary>
    /// inpfs and inpfsIxSelectables are parallel: inpfsIxSelectables[i] is the selectables index
    /// whose overlay button stands for inpfs[i].
    /// </summary>
    public InputField[]  inpfs;
    public int[] inpfsIxSelectables;

    public float delayInpReady = 0.2f;

    /// <summary>
    /// Option toggles of the open dropdown list, gathered by PrepNavDropList and walked by index
    /// with ixOver.
    /// </summary>
    public Selectable[] spds;

    /// <summary>
    /// Set after a newline is typed into a multi-line field, so that a second consecutive newline
    /// ends editing in ValidateInputComments.
    /// </summary>
    bool lastCharEnterInputsComents;



	/// <summary>
	/// Index of the highlighted option in the open dropdown, moved by the d-pad and committed to
	/// ddActual.value on submit.
	/// </summary>
	[Space(20)]  public int ixOver = -1;

	/// <summary>
	/// EnableDp already resets navigation state; the second ResetDp repeats it after the dpaNavApp
	/// flag has been cleared.
	/// </summary>
	void OnEnable() {
		EnableDp();
		ResetDp();
	}
	void OnDisable() {
		ResetDp();
	}




	/// <summary>
	/// Shows the user hint while the configured user name is empty; once a name exists it hides
	/// that hint and shows the avatar hint only while sAvatar equals "00".
	/// </summary>
	public void SetClicksMe() {
		if (player.cfgActual.uUser.uName == string.Empty) {
			goClickmeUser.SetActive(true);
		} else {
			goClickmeUser.SetActive(false);

			if (player.cfgActual.uUser.sAvatar == "00") {
				goClickmeAvatar.SetActive(true);
			} else {
				goClickmeAvatar.SetActive(false);
			}
		}
	}

	public void CloseClicksMe() {
		goClickmeUser.SetActive(false);
		goClickmeAvatar.SetActive(false);
	}

    /// <summary>
    /// Lays the store rows out again and, only when iapctrlr reports no request in progress, clears
    /// the stored promo and product error codes and returns the status image to zero rotation after
    /// the spinning it gets from the store calls.
    /// </summary>
    private void ChkIapVars()
    {
        SetPosicStoreItems();
        if (!iapctrlr.GetIapIsOn()) {
            lastErrPromoFail = string.Empty;
            lastErrProdFail  = string.Empty;
            lastErrProdFailProductIx = 0;
            imStatusIapConex.transform.localEulerAngles = Vector3.zero;
        }
    }
    /// <summary>
    /// Pro users see only the Pro panel. Otherwise the non-Pro panel is shown and four rows get a
    /// new anchored Y from the pos* fields, item 2 is shown only in normal mode and the annotation
    /// owns row only in annotation mode, and the goldens counter is refreshed.
    /// </summary>
    private void SetPosicStoreItems()
	{	
        if (player.EsPro) {
            rtPanelIapSiPro.gameObject.SetActive(true);
            rtPanelIapNoPro.gameObject.SetActive(false);
        } else {
            rtPanelIapSiPro.gameObject.SetActive(false);
            rtPanelIapNoPro.gameObject.SetActive(true);
            // para normal de pantalla
            bool normal = !player.EsAnotation;
            rtItem2.anchoredPosition    = new Vector2(rtItem2.anchoredPosition.x,    normal ? posItem2.x : posItem2.y);
            rtItem3.anchoredPosition    = new Vector2(rtItem3.anchoredPosition.x,    normal ? posItem3.x : posItem3.y);
            rtPromo.anchoredPosition    = new Vector2(rtPromo.anchoredPosition.x,    normal ? posPromo.x : posPromo.y);
            rtOwns.anchoredPosition     = new Vector2(rtOwns.anchoredPosition.x,     normal ? posOwns.x : posOwns.y);
            rtItem2.gameObject.SetActive(normal);
            rtOwnsAnot.gameObject.SetActive(!normal);

            goldens.text = player.GoldenAvailables.ToString();
        }
    }

	/// <summary>
	/// Order matters: ChkIapVars lays out the rows for the current flags, ChkPurchaseStatus
	/// refreshes products and may promote the user to Pro or annotation from receipts, and
	/// ChkIapDeferred then asks about deferred purchases.
	/// </summary>
	public void SetIapVars()
    {   
        ChkIapVars();
		ChkPurchaseStatus();
        ChkIapDeferred();
	}

    /// <summary>
    /// Starts with all three rows visible and their buy buttons and prices hidden, so an
    /// uninitialized store shows the rows without anything to tap; the rest only switches buttons
    /// on when a product is available to purchase.
    /// </summary>
    public void ChkPurchaseStatus() 
    {
        prod1_rt.      gameObject.SetActive(true);
        prod1_butBuy.  gameObject.SetActive(false);
		prod1_price.   gameObject.SetActive(false);

        prod2_rt.      gameObject.SetActive(true);
        prod2_butBuy.  gameObject.SetActive(false);
		prod2_price.   gameObject.SetActive(false);

        prod3_rt.      gameObject.SetActive(true);
        prod3_butBuy.  gameObject.SetActive(false);
		prod3_price.   gameObject.SetActive(false);

		if (iapctrlr.IsInitialized()) {
			imStatusIapConex.color = imStatusIapOk;
            // ProductCollection.WithID returns null for an id the store does not know, which the
            // null checks below rely on.
            prod1 = iapctrlr.m_Controller.products.WithID(prod1_id);
            prod2 = iapctrlr.m_Controller.products.WithID(prod2_id);
            prod3 = iapctrlr.m_Controller.products.WithID(prod3_id);

            prodOld3 = iapctrlr.m_Controller.products.WithID(prodOld3_id);
            prodOld4 = iapctrlr.m_Controller.products.WithID(prodOld4_id);

            // tengo que confirmar si esta comprada o no pro
            if (!player.EsPro)  {
                 if ((prod3 != null && prod3.hasReceipt) ||
                    (prodOld3 != null && prodOld3.hasReceipt) ||
                    (prodOld4 != null && prodOld4.hasReceipt) ){
                        player.EsPro = true;
                 }
            }

            // si no esta activada la anotacion y esta comprada
            if (!player.EsAnotation) {
                 if (prod2 != null && prod2.hasReceipt) {
                        player.EsAnotation = true;
                 }
            }

            // For Pro users the row layout is settled by SetPosicStoreItems, which shows only the
            // Pro panel, so pricing is skipped.
            if (player.EsPro) {
                ChkIapVars();
                return;
            }
            else {
                if ((prod1 != null) && prod1.availableToPurchase)
                {
                    prod1_butBuy.gameObject.SetActive(true);
                    prod1_price.gameObject.SetActive(true);
                    prod1_price.text = prod1.metadata.localizedPriceString;
                }
                else
                {
                    prod1_butBuy.gameObject.SetActive(false);
                    prod1_price.gameObject.SetActive(false);
                }

                // With annotation already owned, row 2 is hidden and only row 3 can be offered;
                // otherwise rows 2 and 3 are both priced, each showing its buy button only while
                // availableToPurchase is true.
                if (player.EsAnotation) {
                    prod2_rt.gameObject.SetActive(false);

                     if (prod3 == null) {  // no hay producto en la tienda
						prod3_rt.      gameObject.SetActive(true);
						prod3_butBuy.  gameObject.SetActive(false);
						prod3_price.   gameObject.SetActive(false);
					} else {
											prod3_rt.gameObject.SetActive(true);
						if ((prod3 != null) && prod3.availableToPurchase)
						{
							prod3_butBuy.gameObject.SetActive(true);
							prod3_price.gameObject.SetActive(true);
							prod3_price.text = prod3.metadata.localizedPriceString;
						}
						else
						{
							prod3_butBuy.gameObject.SetActive(false);
							prod3_price.gameObject.SetActive(false);
						}
		            }
                } else {
                     if (prod2 == null) {  // no hay producto en la tienda
						prod2_rt.      gameObject.SetActive(true);
						prod2_butBuy.  gameObject.SetActive(false);
						prod2_price.   gameObject.SetActive(false);
					} else {
						prod2_rt.gameObject.SetActive(true);
						if ((prod2 != null) && prod2.availableToPurchase)
						{
							prod2_butBuy.gameObject.SetActive(true);
							prod2_price.gameObject.SetActive(true);
							prod2_price.text = prod2.metadata.localizedPriceString;
						}
						else
						{
							prod2_butBuy.gameObject.SetActive(false);
							prod2_price.gameObject.SetActive(false);
						}
					}

					 if (prod3 == null) {  // no hay producto en la tienda
						prod3_rt.      gameObject.SetActive(true);
						prod3_butBuy.  gameObject.SetActive(false);
						prod3_price.   gameObject.SetActive(false);
					} else {
					
						prod3_rt.gameObject.SetActive(true);						if ((prod3 != null) && prod3.availableToPurchase)
						{
							prod3_butBuy.gameObject.SetActive(true);
							prod3_price.gameObject.SetActive(true);
							prod3_price.text = prod3.metadata.localizedPriceString;
						}
						else
						{
							prod3_butBuy.gameObject.SetActive(false);
							prod3_price.gameObject.SetActive(false);
						}
					}
                }
            }

        } else {
			// Store not initialized: the status image turns grey and the rows keep the hidden
			// buttons set at the start.
			imStatusIapConex.color = imStatusIapNoPurch;
		}

        ChkIapVars();
    }

    /// <summary>
    /// Alternative status check that prices slots 1 and 2 unconditionally. On a slot-3 receipt it
    /// hides row 3, sets Pro and queues a Pro transaction carrying that receipt, but only when
    /// iapctrlr has no pending Pro transaction, so repeated checks do not queue duplicates.
    /// </summary>
    public void ChkPurchaseStatusOLD() 
    {
        prod1_rt.      gameObject.SetActive(true);
        prod1_butBuy.  gameObject.SetActive(false);
        prod1_price.   gameObject.SetActive(false);

        prod2_rt.      gameObject.SetActive(true);
        prod2_butBuy.  gameObject.SetActive(false);
        prod2_price.   gameObject.SetActive(false);

        prod3_rt.      gameObject.SetActive(true);
        prod3_butBuy.  gameObject.SetActive(false);
        prod3_price.   gameObject.SetActive(false);

        if (iapctrlr.IsInitialized()) {
            imStatusIapConex.color = imStatusIapOk;
            prod1 = iapctrlr.m_Controller.products.WithID(prod1_id);
            if ((prod1 != null) && prod1.availableToPurchase)
            {
                prod1_butBuy.  gameObject.SetActive(true);
                prod1_price.   gameObject.SetActive(true);
                prod1_price.   text = prod1.metadata.localizedPriceString;
            }
            else
            {
                prod1_butBuy.  gameObject.SetActive(false);
                prod1_price.   gameObject.SetActive(false);
            }

            prod2 = iapctrlr.m_Controller.products.WithID(prod2_id);
            if ((prod2 != null) && prod2.availableToPurchase)
            {
                prod2_butBuy.  gameObject.SetActive(true);
                prod2_price.   gameObject.SetActive(true);
                prod2_price.   text = prod2.metadata.localizedPriceString;
            }
            else
            {
                prod2_butBuy.  gameObject.SetActive(false);
                prod2_price.   gameObject.SetActive(false);
            }

            if (player.EsPro) {
                prod3_rt.gameObject.SetActive(false);
            } else {
                prod3 = iapctrlr.m_Controller.products.WithID(prod3_id);
                if (prod3 == null) {  // no hay producto en la tienda
                    prod3_rt.      gameObject.SetActive(true);
                    prod3_butBuy.  gameObject.SetActive(false);
                    prod3_price.   gameObject.SetActive(false);
                } else if (prod3.hasReceipt) {
                    // tengo que desactivar la opción del Pro
                    prod3_rt.gameObject.SetActive(false);

                    player.EsPro = true;
                    ChkIapVars();
                
                    string prod3Tr = string.Empty;
                    string prod3Re = string.Empty;
                    if (prod3.hasReceipt) {
                        prod3Tr = prod3.transactionID;
                        prod3Re = prod3.receipt;
                    }

                    if (! iapctrlr.ExisteTransaccPdtePro()) {
                            iapctrlr.AddTransacc(TransaccIap.TransaccIapPro(player.PrchsrCode,  player.cfgActual.uid, prod3Tr, prod3Re, Application.platform.ToString(), string.Empty, 0));                                         
                    }

                } else {
                    prod3_rt.      gameObject.SetActive(true);

                    prod3_rt.gameObject.SetActive(true);
                    if ((prod3 != null) && prod3.availableToPurchase)
                    {
                        prod3_butBuy.  gameObject.SetActive(true);
                        prod3_price.   gameObject.SetActive(true);
                        prod3_price.   text = prod3.metadata.localizedPriceString;
                    }
                    else 
                    {
                        prod3_butBuy.  gameObject.SetActive(false);
                        prod3_price.   gameObject.SetActive(false);
                    }
                }
            }
        } else {
            imStatusIapConex.color = imStatusIapNoPurch;
        }

    }

	

	/// <summary>
	/// Hides both deferred markers first so stale ones disappear, then, on platforms with deferred
	/// purchases, lets iapctrlr report counts through ResultDeferred.
	/// </summary>
	public void ChkIapDeferred() {

        rtDeferredGoldens.gameObject.SetActive(false);
        rtDeferredPro.    gameObject.SetActive(false);

        if (iapctrlr.PlatformHasDeferredPurchase()) {
			iapctrlr.ChkDeferred(ResultDeferred);
        } else {
            // no hace falta hacer nada
		}
	}
	/// <summary>
	/// Each marker is shown only for a positive count; zero or negative hides it.
	/// </summary>
	public void ResultDeferred(int deferredGoldens, int deferredPros) {
        rtDeferredGoldens.gameObject.SetActive(deferredGoldens > 0);
        rtDeferredPro.    gameObject.SetActive(deferredPros > 0);
    }
  

    /// <summary>
    /// While a store request is running it only plays the reject sound. Otherwise it asks the
    /// server for owned items, with OwnsOk and OwnsFail as callbacks and the status image spun
    /// during the wait.
    /// </summary>
    public void btGetOwns() {
         if (iapctrlr.GetIapIsOn()) { // compra en curso 
            player.PlayAudioHud(player.queNo);
            return;
        } else {
            player.PlayAudioHud(player.clickAction);
            iapctrlr.GetSrvOwns(OwnsOk, OwnsFail, minWaitGetOwns, imStatusIapConex, -180f, false);
        }
    }
    /// <summary>
    /// Refreshes the rows for the possibly changed flags and blinks both owned icons six times; the
    /// coroutines start only while the object is active in the hierarchy, because Unity cannot
    /// start a coroutine on an inactive object.
    /// </summary>
    public void OwnsOk() {
         player.PlayAudioHud(player.acierto);

        SetPosicStoreItems();
        if (gameObject.activeInHierarchy) {
            StartCoroutine(Blink(imGoldenOwns, inpTimeBlink, acBlinkInpPromo, imColNormal, imColDestac, 6, 0f, true));
            StartCoroutine(Blink(imProOwns,    inpTimeBlink, acBlinkInpPromo, imColNormal, imColDestac, 6, 0f, true));

            
        }
        
    }
    public void OwnsFail() {
        player.PlayAudioHud(player.queNo);
    }

    /// <summary>
    /// Slot number 1 to 3 to the cached Product; any other number, or a slot whose product was
    /// never loaded, gives null.
    /// </summary>
    public Product ixToProd(int qProd) {
        if      (qProd == 1) return prod1;
        else if (qProd == 2) return prod2;
        else if (qProd == 3) return prod3;
        return null;
    }
    public string GetProdDef(int qProd) {
        if      (qProd == 1) return prod1_id;
        else if (qProd == 2) return prod2_id;
        else if (qProd == 3) return prod3_id;

        return "unknown";
    }
    /// <summary>
    /// Store id to slot; the two older ids also map to slot 3, and an unknown id gives 0.
    /// </summary>
    public int idToProdIx(string idProd) {
        if      (idProd == prod1_id) return 1;
        else if (idProd == prod2_id) return 2;
        if ((idProd == prod3_id) || (idProd == prodOld3_id) || (idProd == prodOld4_id)) return 3;

        return 0;
    }
    /// <summary>
    /// Store id to the index sent with transactions: slot 1 gives 2, slot 2 gives 7, slot 3 gives
    /// 6, and the older ids give 3 and 4.
    /// </summary>
    public int idToProdBdIx(string idProd) {
        if      (idProd == prod1_id) return 2;
        else if (idProd == prod2_id) return 7;
        else if (idProd == prod3_id) return 6;
        else if (idProd == prodOld3_id) return 3;
        else if (idProd == prodOld4_id) return 4;

        return 0;
    }
    /// <summary>
    /// Slot to transaction index, matching idToProdBdIx for the current ids; for example, slot 2
    /// gives 7.
    /// </summary>
    public int ixToProdBdIx(int ixProd) {
        if (ixProd == 1) return 2;
        else if (ixProd == 2) return 7;
        else if (ixProd == 3) return 6;
        return 0;
    }
    /// <summary>
    /// Inverse of the transaction index: 2 or 1 give slot 1, 7 gives slot 2, 6, 3 or 4 give slot 3,
    /// and anything else gives 0. ixToProdBdIx(1) returns 2, so transaction index 1 comes back as 2
    /// after a round trip.
    /// </summary>
    public int ixBdToProdIx(int ixBdProd) {
        if      ((ixBdProd == 2) || (ixBdProd == 1)) return 1;
        else if (ixBdProd == 7) return 2;
        else if ((ixBdProd == 6) || (ixBdProd == 3) || (ixBdProd == 4)) return 3;
        return 0;
    }
    
    public int ixToProdGoldens(int qProd) {
        if      (qProd == 1) return prod1_goldens;
        else if (qProd == 2) return prod2_goldens;
        else if (qProd == 3) return prod3_goldens;
        return 0;
    }
    /// <summary>
    /// Pro flag string per slot; unknown slots return "0", which PurchaseOk treats as granting no
    /// flag.
    /// </summary>
    public string ixToProdPro(int qProd) {
        if      (qProd == 1) return prod1_pro;
        else if (qProd == 2) return prod2_pro;
        else if (qProd == 3) return prod3_pro;
        return "0";
    } 
    /// <summary>
    /// Tapped purchase button. A tap during setup, a running store request or an unloaded product
    /// is rejected with a sound, and btStoreOn is cleared on each exit after it has been set.
    /// </summary>
    public void btGetProd(int qProd) {
         UnityEngine.Debug.Log("btGetProd: " + qProd);

        if (btStoreOn) {
			player.PlayAudioHud(player.queNo);
	        btPopUpIapConex.AutoScale();
			return;			
		} else {
			btStoreOn = true;
			if (iapctrlr.GetIapIsOn()) {  // compra en curso 
	            player.PlayAudioHud(player.queNo);
	            btPopUpIapConex.AutoScale();
	            btStoreOn = false;
	            return;			
			}
		}

        Product prod = ixToProd(qProd);
        if (prod == null) {
			player.PlayAudioHud(player.queNo);
            btStoreOn = false;
            return;
        }
        string prodDef = prod.definition.id;
        
        if (simulOn) {
            simulIxProd = qProd;
            simulProd = prod;
        }

		// The request panel is shown and the slot recorded before StartPurchase, so
		// StartPurchaseFail can name the product if the purchase cannot begin.
		pnlProds.ShowProdReq(qProd);

        lastErrProdFailProductIx = qProd; 
        // iapctrlr receives the store id and the transaction index, not the slot number; slot 3,
        // for example, sends index 6.
        iapctrlr.StartPurchase(prodDef, ixToProdBdIx(qProd), null, StartPurchaseFail, timeToDelayPurchase, imStatusIapConex, -velocRotImChking, false);
        btStoreOn = false;
    }
    /// <summary>
    /// Whatever the cause, which is only logged, the user sees the "errorConex" failure for the
    /// last requested slot with reason -1.
    /// </summary>
    public void StartPurchaseFail(string causa) {
        UnityEngine.Debug.Log("StartPurchaseFail >> " + causa);

        lastErrProdFail = "errorConex";
		pnlProds.ShowProdFail(lastErrProdFailProductIx, lastErrProdFail, -1);
    }


    /// <summary>
    /// Maps the failure reason to an error code for pnlProds. Cancelled, unavailable and other
    /// reasons pass the enum value as pr, while declined payment and an already pending purchase
    /// keep pr at -1. The slot comes from the failed product's id.
    /// </summary>
    public void PurchaseFail(Product item, PurchaseFailureReason r) {

        int pr = -1;
		UnityEngine.Debug.Log("PurchaseFail >> " + r.ToString());
        if (r == PurchaseFailureReason.UserCancelled || r == PurchaseFailureReason.ProductUnavailable || r == PurchaseFailureReason.PurchasingUnavailable) {
            pr = (int)r;
            lastErrProdFail = "canceled";
            lastErrProdFailProductIx = idToProdIx(item.definition.id);
        } else if (r == PurchaseFailureReason.PaymentDeclined) {
            lastErrProdFail = "paymentDeclined";
             lastErrProdFailProductIx = idToProdIx(item.definition.id);
        } else if (r == PurchaseFailureReason.ExistingPurchasePending) {
            lastErrProdFail = "purchasePending";
             lastErrProdFailProductIx = idToProdIx(item.definition.id);
        } else {
            pr = (int)r;
            lastErrProdFail = "purchaseFail";
            lastErrProdFailProductIx = idToProdIx(item.definition.id);                    
        }

        // pánel de fallo compra
        pnlProds.ShowProdFail(lastErrProdFailProductIx, lastErrProdFail, pr);
    }

    /// <summary>
    /// Grants a completed purchase. An empty token ends it at once. Otherwise the id comes from the
    /// event, or from simulIxProd in simulation. The id gives the slot, goldens and pro flag, and
    /// an unknown id shows success for slot 0 and grants nothing.
    /// </summary>
    public void PurchaseOk(PurchaseEventArgs e, string token) {
        if (token == string.Empty) {
            return;
        }

		string prodDef = string.Empty; 
		if (!simulOn) {
			if (e != null && e.purchasedProduct != null) {
				prodDef = e.purchasedProduct.definition.id;
			}
		} else {
			prodDef = GetProdDef(simulIxProd);
		}


        int sumGoldens = 0;
        int prodIx = 0;
        string prodIxPro = "0";

        // Example: a slot 1 purchase increments nIap1, adds prod1_goldens (100 by default) to
        // tGoldens and lastGoldensSync, and changes no flag because prod1_pro defaults to "0".
        if (prodDef == prod1_id) {
            if (!simulOn) player.GstUpdt_Incr("nIap1");
            prodIx = 1;
            sumGoldens  = prod1_goldens;
            prodIxPro = prod1_pro;
        } else if (prodDef == prod2_id) {
            if (!simulOn) player.GstUpdt_Incr("nIap7");
            prodIx = 2;
            sumGoldens  = prod2_goldens;
            prodIxPro = prod2_pro;
        } else if (prodDef == prod3_id || prodDef == prodOld3_id || prodDef == prodOld4_id) {
            if (!simulOn) player.GstUpdt_Incr("nIap6");
            prodIx = 3;
            sumGoldens  = prod3_goldens;
            prodIxPro = prod3_pro;
        } else {
            prodIx = 0;
            pnlProds.ShowProdOk(prodIx);
            return;            
        }

        int prodIxBd = ixToProdBdIx(prodIx);
        if (sumGoldens > 0) {
            player.GstUpdt_Suma("tGoldens", sumGoldens);
            // lastGoldensSync rises by the same amount as the granted goldens.
            player.cfgActual.lastGoldensSync += sumGoldens;
            goldens.text = player.GoldenAvailables.ToString();
        }

        // Flags are only turned on here, never off, so buying a product the user already owns
        // leaves the state unchanged.
        if (prodIxPro == "2" && !player.EsAnotation) {
            player.EsAnotation = true;
        }

        if (prodIxPro == "1" && !player.EsPro) {
            player.EsPro = true;                    
        }

        pnlProds.ShowProdOk(prodIx);

        SetPosicStoreItems();
        if (gameObject.activeInHierarchy && sumGoldens > 0) {
            StartCoroutine(Blink(imGoldenOwns, inpTimeBlink, acBlinkInpPromo, imColNormal, imColDestac, 6, 1f, true));
        }

        // Outside simulation the purchase is queued as a transaction carrying the token, store
        // receipt, transaction index, goldens and pro flag, and an owns refresh is started with no
        // callbacks and no minimum wait.
        if (!simulOn) {
            TransaccIap tr = new TransaccIap("tokenPurchase", player.PrchsrCode, player.cfgActual.uid, token, e.purchasedProduct.transactionID, e.purchasedProduct.receipt, Application.platform.ToString(), string.Empty, string.Empty, prodIxBd, sumGoldens, prodIxPro, 0);
            iapctrlr.AddTransacc(tr);

            iapctrlr.GetSrvOwns(null, null, 0f, null, -180f, false);
        }
    }

    /// <summary>
    /// Grants a purchase that arrives by transaction index instead of store event, such as an
    /// approved deferred one. It applies the same goldens and flags as PurchaseOk but adds no stats
    /// or transaction. "deferred" and "pendiente" show the approval panel and other states show
    /// plain success.
    /// </summary>
    public void PurchaseOkNoToken(int prodBdId, string estado = "deferred") {
        // paso el ixbd
        int prodIx = ixBdToProdIx(prodBdId);
        int sumGoldens = 0;
        string prodIxPro = "0";

        if (prodIx == 1) {
            sumGoldens  = prod1_goldens;
            prodIxPro = prod1_pro;
        } else if (prodIx == 2) {
            sumGoldens  = prod2_goldens;
            prodIxPro = prod2_pro;
        } else if (prodIx == 3) {
            sumGoldens  = prod3_goldens;
            prodIxPro = prod3_pro;
        } else {
            prodIx = 0;
            pnlProds.ShowProdOk(prodIx);
            return;            
        }

        if (sumGoldens > 0) { 
            player.GstUpdt_Suma("tGoldens", sumGoldens);
            player.cfgActual.lastGoldensSync += sumGoldens;
            goldens.text = player.GoldenAvailables.ToString();
        }

        if (prodIxPro == "2" && !player.EsAnotation) {
            player.EsAnotation = true;
        }

        if (prodIxPro == "1" && !player.EsPro) {
            player.EsPro = true; 
        }

        if (estado == "deferred" || estado == "pendiente") {
            pnlProds.ShowProdDeferredAproved(prodIx, estado);
        } else {
            pnlProds.ShowProdOk(prodIx);
        }

        SetPosicStoreItems();
        if (gameObject.activeInHierarchy && sumGoldens > 0) {
            StartCoroutine(Blink(imGoldenOwns, inpTimeBlink, acBlinkInpPromo, imColNormal, imColDestac, 6, 0f, true));
        }

    }

    public void btPurchaseDeferredAprovedClose() {
        pnlProds.BtClose();
    }

    /// <summary>
    /// Maps the transaction index back to a slot and shows the cancelled-deferred panel for it with
    /// the given state.
    /// </summary>
    public void PurchaseFailNoToken(int prodBdId, string estado = "deferred") {
        // paso el ixbd
        int prodIx = ixBdToProdIx(prodBdId);

        pnlProds.ShowProdDeferredCanceled(prodIx, estado);
    }

    public void btPurchaseDeferredCancelClose() {
        pnlProds.BtClose();
    }










    /// <summary>
    /// Shows the deferred-purchase panel for the product's slot; txAdic is not used.
    /// </summary>
    public void PurchaseDeferred(Product item, string txAdic) {
        ShowPanelProdDeferred(idToProdIx(item.definition.id));

    }

    public void ShowPanelProdDeferred(int prodIx) {
       pnlProds.ShowProdOnDeferred(prodIx);
    }
      

     public void btProdDeferredWhyClose() {
        pnlProds.BtClose();
    }

    public void btProdWhy() {

        if (lastErrProdFail == "errorConex") {
		} else if (lastErrProdFail == "canceled") {
		} else if (lastErrProdFail == "paymentDeclined") {
		} else if (lastErrProdFail == "purchaseFail") {
		} else if (lastErrProdFail == "purchasePending") {
		} else if (lastErrProdFail == "purchaseAprovalCanceled") {
		}              
        
    }

    public void btPrdWhyClose() {
        pnlProds.BtClose();
    }


    /// <summary>
    /// Promo button. It rejects a tap while a request is being set up, an empty code and a running
    /// store request. A code equal to promoSponsorCod goes through the rewarded-video path, and any
    /// other code is sent to the server with PromoOk and PromoFail as callbacks.
    /// </summary>
    public void btGetPromo() {
        if (btStoreOn) {
			player.PlayAudioHud(player.queNo);
	        btPopUpIapConex.AutoScale();
			return;			
		} else {
			btStoreOn = true;
		}

        string cod = inpPromo.text.Trim();
        // This literal code first triggers the player's own promo, showing message 10 when allowed
        // and 11 otherwise, and then continues through the normal code handling below.
        if (cod == "22222") {
            if (player.EsProffPromoAble()) {
                player.ActivaProffPromo();
                msgSolverPanl.Activar(true, 10);
            } else {
                msgSolverPanl.Activar(true, 11);
            }

        }


        if (cod == string.Empty) {
            player.PlayAudioHud(player.queNo);
            // The empty-code blink passes false for deactivateOnEnd, so the input's highlight
            // image stays enabled afterwards.
            StartCoroutine(Blink(imPromoBlink, inpTimeBlink, acBlinkInpPromo, inpPromoColNormal, inpPromoColDestac, 6, 0f, false));
            btStoreOn = false;
            return;
        } else if (iapctrlr.GetIapIsOn()) {  // compra en curso 
            player.PlayAudioHud(player.queNo);
            btPopUpIapConex.AutoScale();
            btStoreOn = false;
            return;
        } else {
            player.PlayAudioHud(player.clickAction);
            pnlPromos.ShowPromoRequest();

            if (cod == promoSponsorCod) {
                // check intervalo sponsor
                float actTime = Time.realtimeSinceStartup;
                float interval = promoSponsorInterval * 60;
                float delta = actTime - promoSponsorLastTime;
                if (delta < interval) {
                    PromoFail("errorSponsorpromoInterval");
                    btStoreOn = false;
                    return;
                }

                // Pro users, or setups that allow server sponsor promos, skip the video and claim
                // the sponsor code from the server; the interval timer is stamped before the
                // request.
                if (player.EsPro || ! GetVideoAdvAvailable()) {
                    if (player.EsPro || errOnSponsorPlatform == 1) {
                        player.GstUpdt_Incr("nPromos");
                        promoSponsorLastTime = Time.realtimeSinceStartup;
                        iapctrlr.GetPromo(cod, PromoOk, PromoFail, imStatusIapConex, -velocRotImChking, false);
                        btStoreOn = false;
                        return;
                    } else if (errOnSponsorPlatform == 0) {
                        // se termina porque aunque no se ha sido Pro no ha disponibilidad
                        PromoFail("errorSponsorplatform");
                        btStoreOn = false;
                        return;
                    }
                }

                player.GstUpdt_Incr("nPromos");
                player.GstUpdt_Incr("nPrVideo");

                // inicia el proceso de preparación del video de sponsor
                StartCoroutine(DoPrepareVR());
            } else {
                player.GstUpdt_Incr("nPromos");

                iapctrlr.GetPromo(cod, PromoOk, PromoFail, imStatusIapConex, -velocRotImChking, false);
                btStoreOn = false;
            }
        }

    }

    /// <summary>
    /// Shows the sponsor panel in its waiting state after timeToDelayPanelVr, releases btStoreOn
    /// after timeToDelayPrepAdv, then polls ad readiness. Once the promos panel is still open it
    /// either enables the watch button or shows the no-sponsor text and counts nPrVideonotReady.
    /// The wait limit is reset to 300 at each start.
    /// </summary>
    System.Collections.IEnumerator DoPrepareVR(){

        timeToWaitVrReady = 300;
        btPromoVrWatch.enabled = false;

        txPromoVrWatch.gameObject.SetActive(false);
        txPromoVrNoWatch.gameObject.SetActive(true);
        txPromoVrWait.gameObject.SetActive(true);
        txPromoVrNoSponsor.gameObject.SetActive(false);
        txPromoVrFailVr.gameObject.SetActive(false);

        imPromoVrChk.gameObject.SetActive(false);


        yield return new WaitForSeconds(timeToDelayPanelVr);
        player.PlayAudioHud(player.clickAction);
        pnlPromos.ShowPromoVrRequest();

        yield return new WaitForSeconds(timeToDelayPrepAdv);
        btStoreOn = false;

        imPromoVrChk.gameObject.SetActive(true);
        
        Boolean failed = true;
        float st = Time.realtimeSinceStartup;
		float et = 0;
		// The limit is re-read on every pass, so PromoOtherSponsor setting it to 0 ends the loop
		// after the current poll. Readiness is checked before the first wait, so an ad already
		// loaded is found at once.
		while (et < timeToWaitVrReady) {
			if (Advertisement.IsReady("rewardedVideo")) {
				failed = false;
				break;
			}
            yield return new WaitForSeconds(timeReadyPoll);   //  time between checks
            et = Time.realtimeSinceStartup - st;
		}
        // The extra second after the loop gives the status image a moment before the result
        // replaces it.
        yield return new WaitForSeconds(1f);

        if (pnlPromos.IsActive()) {
            if (failed) {
                btPromoVrWatch.enabled = false;
                txPromoVrWatch.       gameObject.SetActive(false);
                txPromoVrNoWatch.     gameObject.SetActive(true);
                txPromoVrWait.        gameObject.SetActive(false);
                txPromoVrNoSponsor.   gameObject.SetActive(true);
                txPromoVrFailVr.      gameObject.SetActive(false);
                imPromoVrChk.         gameObject.SetActive(false);
                player.GstUpdt_Incr("nPrVideonotReady");
            } else {
                btPromoVrWatch.enabled = true;
                txPromoVrWatch.       gameObject.SetActive(true);
                txPromoVrNoWatch.     gameObject.SetActive(false);
                txPromoVrWait.        gameObject.SetActive(false);
                txPromoVrNoSponsor.   gameObject.SetActive(false);
                txPromoVrFailVr.      gameObject.SetActive(false);
                imPromoVrChk.         gameObject.SetActive(false);
            }

        }
        


    }
  



    private bool GetVideoAdvAvailable() {
        return true;
    }


    /// <summary>
    /// Audio is paused before showing the rewarded video, and VideoRewardCallback reports the
    /// outcome when the ad is shown.
    /// </summary>
    public void WatchVideoReward() {
        
        player.PauseAudio(true);
        if (Advertisement.IsReady("rewardedVideo")) {
            player.GstUpdt_Incr("nPrVideoShown");
            var options = new ShowOptions { resultCallback = VideoRewardCallback };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    


    /// <summary>
    /// Finished videos count a session view and credit the sponsor promo, skipped ones close the
    /// promos panel, and failed ones close it too; each result bumps its own stats counter, and
    /// audio resumes at the end.
    /// </summary>
    public void VideoRewardCallback(ShowResult result)
    {

        if (result == ShowResult.Finished)
        {
            player.GstUpdt_Incr("nPrVideoOk");

            player.sessionVRs++;
			player.lastTimeVR = Time.realtimeSinceStartup;							
            SponsorPromoOk();
            UnityEngine.Debug.Log("VideoRewardCallback: finished");
			
        }
        else if(result == ShowResult.Skipped){
            player.GstUpdt_Incr("nPrVidCancel");

            SponsorPromoSkipped();
            UnityEngine.Debug.Log("VideoRewardCallback: Skipped");
           
        }
        else if(result == ShowResult.Failed){
            player.GstUpdt_Incr("nPrVidErr");

            SponsorPromoFail();
            UnityEngine.Debug.Log("VideoRewardCallback: Failed");
        }
        player.PauseAudio(false); 
    }


    /// <summary>
    /// Credits the sponsor goldens and stamps the interval at once, then reports the code to the
    /// server. Success only refreshes the display, and failure records the goldens for a later
    /// sync.
    /// </summary>
    public void SponsorPromoOk()
    {
        player.GstUpdt_Suma("tGoldens", promoSponsorGoldens);
        promoSponsorLastTime = Time.realtimeSinceStartup;

        iapctrlr.GetPromo(promoSponsorCod, PromoOkSponsor, PromoFailSponsor, imStatusIapConex, -velocRotImChking, false);
        pnlPromos.ShowPromoOk(promoSponsorGoldens, false);

        player.PauseAudio(false);
        
    }
    public void SponsorPromoFail()
    {
        pnlPromos.Activar(false);
        
        player.PauseAudio(false);
    }
    public void SponsorPromoSkipped()
    {
        pnlPromos.Activar(false);
        player.PauseAudio(false);
    }



	//   --------------------    adv
    public void PromoOtherSponsor(string codErr) {
 		uwpfailsCount++;

        if (pnlPromos.IsActive()) {
            if (uwpfailsCount <= maxUwpFailsToStop) {
                RequestAdv();
                PrepAdv();
            } else {
                timeToWaitVrReady = 0;// no esperamos mas
            }
        }

    }


    //   --------------------    promos




    public void PromoOk(int nGoldens) {
        player.GstUpdt_Suma("tGoldens", nGoldens);
        player.PlayAudioHud(player.acierto);
        pnlPromos.ShowPromoOk(nGoldens, false);
        goldens.text = player.GoldenAvailables.ToString();
        if (gameObject.activeInHierarchy) {
            StartCoroutine(Blink(imGoldenOwns, inpTimeBlink, acBlinkInpPromo, imColNormal, imColDestac, 6, 1f, true));
        }
    }
    public void PromoFail(string codErr) {
        lastErrPromoFail = codErr;
        pnlPromos.ShowPromoFail(lastErrPromoFail);
    }




    /// <summary>
    /// The goldens were already credited by SponsorPromoOk, so server success only refreshes the
    /// counter and blinks the icon.
    /// </summary>
    public void PromoOkSponsor(int nGoldens) {
        Debug.Log("PromoSponsorOk >> " + nGoldens.ToString());

        goldens.text = player.GoldenAvailables.ToString();
        if (gameObject.activeInHierarchy) {
            StartCoroutine(Blink(imGoldenOwns, inpTimeBlink, acBlinkInpPromo, imColNormal, imColDestac, 6, 1f, true));
        }
        
    }
    /// <summary>
    /// When the server rejects or misses the sponsor claim, the already credited goldens are added
    /// to lastGoldensSync, the config is saved, and a promo transaction with the sponsor code and
    /// amount is queued for later.
    /// </summary>
    public void PromoFailSponsor(string codErr) {
        Debug.Log("PromoFailSponsor >> " + codErr);

        player.cfgActual.lastGoldensSync += promoSponsorGoldens;        
        player.StoreCfgToDisk();
        TransaccIap tr = TransaccIap.TransaccIapPromo(player.PrchsrCode, player.cfgActual.uid, promoSponsorCod, 5, promoSponsorGoldens);
        iapctrlr.AddTransacc(tr);

        goldens.text = player.GoldenAvailables.ToString();
        if (gameObject.activeInHierarchy) {
            StartCoroutine(Blink(imGoldenOwns, inpTimeBlink, acBlinkInpPromo, imColNormal, imColDestac, 6, 1f, true));
        }

        txPromoVrFailVr.gameObject.SetActive(false);
    }



    public void btPromoWhy() {

        if (lastErrPromoFail == "errorConex") {
		} else if (lastErrPromoFail == "errorMaxpromos") {
		} else if (lastErrPromoFail == "errorApp") {
		} else if (lastErrPromoFail == "errorNotpromo") {
		} else if (lastErrPromoFail == "errorSponsorpromoInterval") {
		} else if (lastErrPromoFail == "errorSponsorplatform") {
		} 
        
    }



	public override bool GetPanelCpit() {
		 return withCpit;
	}
    public override bool GetPanelAppMenu() {
		 return withManuApp;
	}

    public override int GetNumPags() {
         return numChildPanels;
    }
    /// <summary>
    /// The current page comes from the scroller's position, while SetPagActual only records a
    /// destination for the next Ready or RecalcScreenPos.
    /// </summary>
    public override int GetPagActual() {
         return scrollCtrlr.ActualPosition();
    }
    public override void SetPagActual(int qPag) {
		pagActiva = qPag;
    }

    /// <summary>
    /// Runs once the program has finished starting up. Popups are hidden, the create buttons are
    /// enabled only while the user and friend counts are under the player limits, and the store and
    /// page controller are refreshed. D-pad focus starts on pagActiva, then a pending one-shot
    /// activation runs, or if none the save check and hints.
    /// </summary>
    public override void Ready() {  // llamar al final de iniProg

        for (int i = 0; i < pnlsPopUp.Length; i++) {
            if (pnlsPopUp[i] != null) pnlsPopUp[i].gameObject.SetActive(false);
        }

 		// A missing users or friends array counts as zero, so both create buttons are enabled in
 		// that case when the limits are positive.
 		int numCfgUsers = player.cfgActual.users != null ? player.cfgActual.users.Length : 0;
		int numCfgFriends = player.cfgActual.friends != null ? player.cfgActual.friends.Length : 0;

        btCreteNewUser.Activar(numCfgUsers < player.maxUsers);   
        btCreteNewFriends.Activar(numCfgFriends < player.maxFriends);   

        DistribHMarcoBotones();

		SetIapVars();        




		pgCtrlrAdv1.Ready();


         
        // D-pad focus is only set up when app-level navigation is off; pagActiva is then cleared
        // so a later Ready starts from the current page.
        if (!player.dpaNavApp) InicDp(pagActiva);


        pagActiva = -1;
	

        if (activar_panelProd != null) {
            activar_panelProd(activar_ixProd, activar_on, activatr_delay, activar_OnEnd);
            activar_panelProd = null;
        }
        else if (activar_callback != null) {
            activar_callback(activar_on, activatr_delay, activar_OnEnd);
            activar_callback = null;
        } else {
            player.EsTimeToSave();
            SetClicksMe();
        }

	}

    /// <summary>
    /// Splits the bar width evenly between the buttons. Example: bar 800 wide, margins 20 and 20,
    /// four buttons, gap 10 gives floor((800 - 40 - 30) / 4) = 182 each, at x = 20, 212, 404 and
    /// 596. Height and Y come from the first button, and an empty array leaves the bar unchanged.
    /// </summary>
    private void DistribHMarcoBotones() {
        if (mbButtonsRt.Length == 0) {
            return; // error
        }
        float viewWidth      = rtMarcoBotones.rect.width;
        float buttonsWidth = Mathf.Floor((viewWidth - mbMarginLeft - mbMarginRight - (mbButtonsRt.Length - 1)*mbSepH ) / mbButtonsRt.Length);
        
        float height       = mbButtonsRt[0].sizeDelta.y;

        float posY         = mbButtonsRt[0].anchoredPosition.y;
        
        for (int i = 0; i < mbButtonsRt.Length; i++) {
            mbButtonsRt[i].anchoredPosition   = new Vector2(mbMarginLeft + i*(buttonsWidth+mbSepH), posY);
            mbButtonsRt[i].sizeDelta          = new Vector2(buttonsWidth, height);
        }
    }

	public override void End() {
	}
    
	/// <summary>
	/// rl is true when the language is not right-to-left, which selects the normal anchors. Texts
	/// take the dictionary entry for their id, and negative ids keep their text. Only the first
	/// three dpWarn options are translated, so LangStringsIds and the dropdown need at least three
	/// entries. Child pages and the store dictionary follow.
	/// </summary>
	public override void SetLang() {
		bool rl = ! player.idiomaEsRL;
		int numLines = LangRL.Length;
        for (int i = 0; i < numLines; i++) {
			if (LangRL[i] != null) LangRL[i].alignment = rl ? langRLAnchorsL[i] : langRLAnchorsR[i];
		}

		numLines = LangTexts.Length;
        for (int i = 0; i < numLines; i++) {
            if (LangTextsIds[i] >= 0 && LangTexts[i] != null) LangTexts[i].text = player.dicc1[LangTextsIds[i]];
		}

		numLines = LangStrings.Length;
		List<Dropdown.OptionData> ddw = dpWarn.options;
        for (int i = 0; i < 3; i++) {
			ddw[i].text = (LangStringsIds[i] >= 0) ? player.dicc1[LangStringsIds[i]] : ddw[i].text;
		}
		dpWarn.RefreshShownValue();
		
        for (int i = 0; i < pgLangs.Length; i++) {
			pgLangs[i].SetLang();
		}

		storedicc.SetLang();
	}

    /// <summary>
    /// Editor helper that assigns fixed dictionary ids to texts whose trimmed content matches one
    /// of three product labels; the logged count includes every non-null text, not just the
    /// matches.
    /// </summary>
    [ContextMenu("Actualiza UiTxts Prods")]
    public void ActlzUiTextsProds() {
        int ctrlChilds = (LangTexts != null ? LangTexts.Length : 0);

        int contAdd = 0;
        for (int j = 0; j < ctrlChilds; j++) {
            if (LangTexts[j] == null) continue;
            string tx = LangTexts[j].text.Trim();

            if (tx == "100 wildcards") {  LangTextsIds[j] = 565;   }
            if (tx == "Pro Notes") {    LangTextsIds[j] = 566;    }
            if (tx == "Pro Solver") {  LangTextsIds[j] = 567;  }

            contAdd++;
        }
        Debug.Log("ActlzUiTextsProds: " + contAdd);
    }

    /// <summary>
    /// Editor helper that drops null texts while keeping ids paired: texts [A, null, B] with ids
    /// [4, 9, 7] become [A, B] and [4, 7]. The first pass counts survivors to size the new arrays
    /// and the second copies them.
    /// </summary>
    [ContextMenu("Borra y compacta UiTxts nulos")]
    public void DeletaUiTxtNulos() {
        int ctrlChilds = (LangTexts != null ? LangTexts.Length : 0);
        
        int contAdd = 0;
        for (int j = 0; j < ctrlChilds; j++) {
            if (LangTexts[j] == null) continue;
            contAdd++;
        }
        Text[] newLangTextsArr = new Text[contAdd];
        int[] newLangTextsIds = new int[contAdd];
        int l = 0;
        for (int j = 0; j < ctrlChilds; j++) {
            if (LangTexts[j] == null) continue;
            newLangTextsArr[l] = LangTexts[j];
            newLangTextsIds[l] = LangTextsIds[j];
            l++;
        }

        LangTexts = newLangTextsArr;
        LangTextsIds = newLangTextsIds;
    }


    /// <summary>
    /// Appends each text and string not already in the shared list, then lets every child page do
    /// the same, so the list holds unique entries in first-seen order.
    /// </summary>
    public override void CollectLang(List<string> collectLangArray) {
        int numLines = LangTexts.Length;
        for (int i = 0; i < numLines; i++) {
            if (!collectLangArray.Contains(LangTexts[i].text)) collectLangArray.Add(LangTexts[i].text);            
        }

        numLines = LangStrings.Length;
        for (int i = 0; i < numLines; i++) {
            if (!collectLangArray.Contains(LangStrings[i])) collectLangArray.Add(LangStrings[i]);            
        }
        
        for (int i = 0; i < pgLangs.Length; i++) {
            pgLangs[i].CollectLang(collectLangArray);
		}
    }

    /// <summary>
    /// Rebuilds both id arrays as positions in the collected list; a text missing from the list
    /// gets -1 and a log line, and SetLang and SetUiTextIndexLang then skip it.
    /// </summary>
    public override void ResetIndexLang(List<string> collectLangArray) {
        int numLines = LangTexts.Length;
        LangTextsIds = new int[numLines];
        for (int i = 0; i < numLines; i++) {
            int ix = collectLangArray.IndexOf(LangTexts[i].text);
            LangTextsIds[i] = ix;
            if (ix < 0) UnityEngine.Debug.Log("ResetIndexLang >> texto no encontrado >> PnlCtrlAdv >>  uiText: " + LangTexts[i].text + "  texto: " + LangTexts[i].text);
        }

        numLines = LangStrings.Length;
        LangStringsIds = new int[numLines];
        for (int i = 0; i < numLines; i++) {
            int ix = collectLangArray.IndexOf(LangStrings[i]);
            LangStringsIds[i] = ix;
            if (ix < 0) UnityEngine.Debug.Log("ResetIndexLang >> texto no encontrado >> PnlCtrlAdv >>  string: " + i + "  texto: " + LangStrings[i] );
        }

        for (int i = 0; i < pgLangs.Length; i++) {
            pgLangs[i].ResetIndexLang(collectLangArray);
        }
    }

	[ContextMenu("Collect All popUps UI Tets")]
    public override void CollectUiTexts() {
        for (int i = 0; i < pgLangs.Length; i++) {
            pgLangs[i].CollectUiTexts();
		}
    }


    /// <summary>
    /// Writes the entry at each stored id back into the texts and strings, logging and skipping ids
    /// below zero, then passes the list on to the child pages.
    /// </summary>
    public override void SetUiTextIndexLang(List<string> langArray) {
        int numLines = LangTextsIds.Length;
        for (int i = 0; i < numLines; i++) {
            int ix = LangTextsIds[i];
            if (ix < 0) {
                UnityEngine.Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts[i].name + "  texto: " + LangTexts[i].text);
            } else {
                LangTexts[i].text = langArray[ix];
            }
        }

        numLines = LangStrings.Length;
        for (int i = 0; i < numLines; i++) {
            int ix = LangStringsIds[i];
            if (ix < 0) {
                UnityEngine.Debug.Log("SetUiTextIndexLang >> LangStringsId < 0  " + transform.name + " >>  string: " + i + "  texto: " + LangStrings[i]);
            } else {
                LangStrings[i] = langArray[ix];
            }
        }

        for (int i = 0; i < pgLangs.Length; i++) {
            pgLangs[i].SetUiTextIndexLang(langArray);
		}
    }



    public override void SetTouchZoom(int qPag, float qZoom, Vector2 posTouch1, Vector2 posTouch2) {}

    /// <summary>
    /// Editor setup that expects child 0 to be the view, its child 0 to be the content, and each
    /// content child to be a page; if any level is missing it returns and keeps the previous
    /// references.
    /// </summary>
    [ContextMenu("Inic Panel-ctrlr Adv")]
	public override void Inic() {
		if (transform.childCount < 1)          return;
		if (transform.GetChild(0).childCount < 1) return;
		Transform contentTr = transform.GetChild(0).GetChild(0);

        panelRect            = transform.GetComponent<RectTransform>();
        viewRect             = transform.GetChild(0).GetComponent<RectTransform>();    
		contentRect          = contentTr.GetComponent<RectTransform>();    

        numChildPanels = contentTr.childCount;
		if (numChildPanels <= 0) return;
		paneles = new RectTransform[numChildPanels];

		for (int j = 0; j < numChildPanels; j++) {
			paneles[j] = contentTr.GetChild(j).GetComponent<RectTransform>();
		}  
        
		scrollCtrlr = transform.GetComponent<ScrollPanel>();
	}

    void Awake() {
        
    }






    public override bool GetPanelHorAllowModoExp() {
        return allowModoHorExp;
    }
    public override bool GetPanelHorModoExp() {
        return activeModoHorExp;
    }
    /// <summary>
    /// Toggles expanded landscape and returns the new state; while not allowed it changes nothing
    /// and returns false.
    /// </summary>
    public override bool SwitchPanelHorModoExp() {
        if (allowModoHorExp) {
            activeModoHorExp = ! activeModoHorExp;
            return activeModoHorExp;
        }
        return false;
    }
    public override bool SetPanelHorModoExp(bool onoff) {
        if (allowModoHorExp) {
            activeModoHorExp = onoff;
            return activeModoHorExp;
        }
        return false;
    }


    /// <summary>
    /// Lays out the pages for a screen width. Example at 1600 px in normal landscape: rate 0.5,
    /// page slot 800, and page i at x = i * 800 + margin with width 800 - 2 * margin. Expanded
    /// landscape with 200 margins gives 1600 - 400 = 1200 &gt; 700, so margin 200. At 1000 px it
    /// gives 600, so the margin becomes 0.5 * (1000 - 700) = 150 and the page is exactly 700 wide.
    /// </summary>
    public override void RecalcScreenPos(float screenWidth, bool esCambioOrientac = false) {

        ModoPagina mPag = player.isVertical ? player.portratitModoPag : player.landscapeModoPag;
        panelRateOfScreen = mPag == ModoPagina.porCinco ? 1 : 0.5f;

        if (activeModoHorExp && ! player.isVertical) panelRateOfScreen = 1;
        
        float panRectHeight = panelRect.sizeDelta.y;
        panelRect.sizeDelta = new Vector2(screenWidth, panRectHeight);

        // The view and content heights drop by the orientation's Y margin and add
        // player.overscanH; the content is wide enough for every page side by side.
        panRectHeight = panRectHeight - (player.isVertical ? panelMarginY_ver : panelMarginY_hor) + player.overscanH;  // overscan y cpit
        viewRect.sizeDelta = new Vector2(screenWidth, panRectHeight);

        contentRect.sizeDelta = new Vector2(screenWidth*panelRateOfScreen*numChildPanels, panRectHeight);

        float marginX = ((player.isVertical) ? panelMarginX_ver : panelMarginX_hor) - player.oversacnW;
		float incXPos = 2*marginX;
        // chk si realmente es expansivo



		float testWidth = screenWidth*panelRateOfScreen - 2*panelMarginX_horExp;
		bool esDepanelCorrecto = testWidth > minWidthToHorExp;

        if (activeModoHorExp && !player.isVertical) {
			if (esDepanelCorrecto) {
				marginX = panelMarginX_horExp;
				incXPos = 2*marginX;
                panelMarginX_horExp_aplicado = panelMarginX_horExp;
            } else {
				panelMarginX_horExp_aplicado = 0.5f*(screenWidth*panelRateOfScreen - minWidthToHorExp);
                marginX = panelMarginX_horExp_aplicado;
				incXPos = 2*marginX;
            }
        }
		
		for (int i = 0; i < numChildPanels; i++) {
			int fromTo = panelMarginX_horExpPags != null ? panelMarginX_horExpPags.Length : 0;
			
			
			// Per-page overrides change marginX only when the page is wide enough. marginX is not
			// reset between pages, so pages past the end of the override array keep the last
			// override.
			if (panelMarginX_horExpPags != null && i < fromTo && activeModoHorExp && !player.isVertical && esDepanelCorrecto) {
				marginX = panelMarginX_horExpPags[i];
				incXPos = 2*marginX;
			}

            float actualPosY = paneles[i].anchoredPosition.y;
		    // Each page keeps its own Y and is placed at its slot start plus the margin, with both
		    // margins taken off its width.
		    paneles[i].sizeDelta = new Vector2(screenWidth*panelRateOfScreen - incXPos, panRectHeight);
		    paneles[i].anchoredPosition = new Vector2(i*screenWidth*panelRateOfScreen + marginX, actualPosY);
		}

		// The scroller is told the page count, the mode and the stored destination page so its
		// snapping matches the new layout.
		scrollCtrlr.UpdateModoPag(numChildPanels, activeModoHorExp, pagActiva);			
        
		// titulos
		int cRtFondos = rtTitFondoHorExp != null ? rtTitFondoHorExp.Length : 0;
        // In expanded landscape the title backgrounds are shown and moved left by their page's
        // margin; in any other mode they are hidden.
        if (activeModoHorExp && !player.isVertical && esDepanelCorrecto) {

            int lls = panelMarginX_horExpPags != null ? panelMarginX_horExpPags.Length : 0;

            for (int i = 0; i < cRtFondos; i++) {
                if (panelMarginX_horExpPags != null && i < lls && activeModoHorExp && !player.isVertical) {
				    marginX = panelMarginX_horExpPags[i];
				    incXPos = 2*marginX;
			    }

                rtTitFondoHorExp[i].gameObject.SetActive(true);
                rtTitFondoHorExp[i].anchoredPosition = new Vector2(-marginX, rtTitFondoHorExp[i].anchoredPosition.y);
            }
        } else {
            for (int i = 0; i < cRtFondos; i++) {
                rtTitFondoHorExp[i].gameObject.SetActive(false);
            }
        }



        DistribHMarcoBotones();


        //   En paneles
        pnlNewUser.ReCalcScreenPos();
		pnlNewFriends.ReCalcScreenPos();
        pnlExport.ReCalcScreenPos();
        pnlImport.ReCalcScreenPos();
		pnlListCfg.ReCalcScreenPos();
		pnlResetCfg.ReCalcScreenPos();
		pnlAvatars.ReCalcScreenPos();
		pnlPromos.ReCalcScreenPos();
		pnlProds.ReCalcScreenPos();
		
		// Info and owns graphics come in horizontal and vertical variants; exactly one of each
		// pair is active for the current orientation.
		if (player.isVertical) {
			goInfoSolverH.SetActive(false);
			goInfoSolverV.SetActive(true);
			goInfoAnotH.SetActive(false);
			goInfoAnotV.SetActive(true);
			goOwnsAnotH.SetActive(false);
			goOwnsAnotV.SetActive(true);
			goOwnsSolverH.SetActive(false);
			goOwnsSolverV.SetActive(true);	
		} else {
			goInfoSolverH.SetActive(true);
			goInfoSolverV.SetActive(false);
			goInfoAnotH.SetActive(true);
			goInfoAnotV.SetActive(false);		
			goOwnsAnotH.SetActive(true);
			goOwnsAnotV.SetActive(false);	
			goOwnsSolverH.SetActive(true);
			goOwnsSolverV.SetActive(false);				
		}

    }

    /// <summary>
    /// Passes Clean and CleanMenuPanels to the five page supervisors, none of which may be null.
    /// </summary>
    public override void Clean() {
        pgSuperv1.Clean();
        pgSuperv2.Clean();
        pgSuperv3.Clean();
        pgSuperv4.Clean();
        pgSuperv5.Clean();
	}

    public override void CleanMenuPanels() {
        pgSuperv1.CleanMenuPanels();
        pgSuperv2.CleanMenuPanels();
        pgSuperv3.CleanMenuPanels();
        pgSuperv4.CleanMenuPanels();
        pgSuperv5.CleanMenuPanels();
    }










    /// <summary>
    /// Scales the panel up from zero with a sine ease on scaled time; at half the duration the
    /// factor is sin(pi / 4) = 0.707. It ends at exactly 1 even when the last frame overshoots.
    /// </summary>
    System.Collections.IEnumerator DoScaleInPanel(RectTransform rt, float timeToFill, float delay = 0f) {
        if (delay > 0f) yield return new WaitForSeconds(delay);

        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(0f, 0f, 1f);
        rt.gameObject.SetActive(true);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime/duration;

            float factor = Mathf.Lerp(0f, 1f, Mathf.Sin(t*(Mathf.PI/2)));
            rt.localScale = new Vector3(factor, factor, 1f);
            yield return new WaitForSeconds(0f);
        }
        rt.localScale = new Vector3(1f, 1f, 1f);

    }
    /// <summary>
    /// Mirror of the scale-in: 1 minus the same eased factor, ending at exactly zero and
    /// deactivating the panel when asked.
    /// </summary>
    System.Collections.IEnumerator DoScaleOutnPanel(RectTransform rt, float timeToFill, float delay = 0f, bool deactivateOnEnd = false) {
        if (delay > 0f) yield return new WaitForSeconds(delay);
        
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1f, 1f, 1f);
        rt.gameObject.SetActive(true);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime/duration;

            float factor = 1f - Mathf.Lerp(0f, 1f, Mathf.Sin(t*(Mathf.PI/2)));
            rt.localScale = new Vector3(factor, factor, 1f);
            yield return new WaitForSeconds(0f);
        }
        rt.localScale = new Vector3(0f, 0f, 1f);
        if (deactivateOnEnd) rt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each of veces cycles fades toward the target color over half of timeAnim and back over the
    /// other half, on real time so a paused timescale does not stop it. With 0.4 s and 6 cycles it
    /// runs about 2.4 s. Equal colors end it at once, and deactivateOnEnd enables the image only
    /// for the blink.
    /// </summary>
    System.Collections.IEnumerator Blink(Image img, float timeAnim, AnimationCurve ac, Color from, Color to, int veces = 1, float delay = 0f, bool deactivateOnEnd = false) {
        if (delay > 0f) yield return new WaitForSeconds(delay);

        img.color = from;
        if (deactivateOnEnd) img.enabled = true;

        int iv = 0;
        float duration = timeAnim/2f;
        

        while (iv < veces) {
            iv++;

            if (img != null && from != to) {

                float starttime = Time.realtimeSinceStartup;
                while (true) {
                    float ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) break;
                    float t = ctime/duration;

                    img.color = Color.Lerp(from, to, ac.Evaluate(t));
                    yield return new WaitForSeconds(0f);
                }

                starttime = Time.realtimeSinceStartup;
                while (true) {
                    float ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) break;
                    float t = ctime/duration;

                    img.color = Color.Lerp(from, to, ac.Evaluate(1 - t));
                    yield return new WaitForSeconds(0f);
                }

            } else {
                break;
            }
        }


        img.color = from;
        if (deactivateOnEnd) img.enabled = false;
    }

	/// <summary>
	/// Passes the receiver setup on to advReceiver.
	/// </summary>
	public void setReceiver(){
        advReceiver.setReceiver();
    }



	/// <summary>
	/// Ad commands go out as text messages through the Conectador singleton, and nothing is sent
	/// when no instance exists.
	/// </summary>
	public void RequestAdv(){
        if(Conectador._instance!=null)Conectador._instance.SendToUWP("requestAdv");
    }
    public void PrepAdv(){
        if(Conectador._instance!=null)Conectador._instance.SendToUWP("isReadyAdv");
    }

    public void ShowAdv(){
        if(Conectador._instance!=null)Conectador._instance.SendToUWP("showAdv");
    }




    //
    // =======================================================
    // =========================  dpad
    // =======================================================
    //   nuevo
    //

    private void EnableDp() {
        player.dpaNavApp = false;
        ResetDp();
    }
    /// <summary>
    /// Clears app navigation and focus, then in d-pad mode picks the page's entry selectable (or
    /// destPag's) and selects it after a yield so the UI is active first.
    /// </summary>
    private void InicDp(int destPag = -1) {
        player.dpaNavApp = false;
        ResetDp();

        if (player.modeDpad) {
            ixSelectableActual = dpaIxFirstInPage(0, destPag);
            StartCoroutine(WaitAndSelect(ixSelectableActual));
        }

    }
    IEnumerator WaitAndSelect(int ixSel) {
        yield return new WaitForSeconds(0.0f);
        dpaSelect(ixSel);
    }

    /// <summary>
    /// Returns navigation to free movement. It clears both indexes, closes any popup or external
    /// form and drops the dropdown, restores slider handle images and disables every input field.
    /// Each field's overlay button is shown again. inpfsIxSelectables must point at valid
    /// selectables, and inpfs must be at least as long.
    /// </summary>
    public override void ResetDp() {

        ixSelectableActivo = - 1;
        ixSelectableActual = - 1;
        player.dpaNavActiva = false;

        ddActual = null;

        if (spop != null) spop.SwitchOff();
        spop = null;

        if (dpform != null) {
            if (dpform.IsActive()) dpform.Close();
            dpform = null;
        }
        
        ResetSldrs();

        inpf  = null;
        inpfReady = false;
        int lls = inpfsIxSelectables != null ? inpfsIxSelectables.Length : 0;
        for (int i = 0; i < lls; i++) {
            if (inpfs[i] != null) {
                inpfs[i]. interactable = false;
                inpfs[i].DeactivateInputField();
            }

            int ix = inpfsIxSelectables[i];
            Button but = selectables[ix].transform.GetComponent<Button>();
            if (but != null) {
                but.gameObject.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Enters the panel on the current page's entry selectable for the given entry code and selects
    /// it in d-pad mode; an index outside selectables leaves focus unchanged.
    /// </summary>
    public override void EnterDpa(int enterNav) {
        int ixSelect = dpaIxFirstInPage(enterNav);
        int lls = selectables != null ? selectables.Length : 0;
        if (ixSelect >= 0 && ixSelect < lls) {
            ixSelectableActual = ixSelect;
            if (player.modeDpad) dpaSelect(ixSelectableActual);
        }
    }

    /// <summary>
    /// Scrolls to the selectable's page first when updatePag is true, and only moves UI focus in
    /// d-pad mode.
    /// </summary>
    void dpaSelect(int ix, bool updatePag = true) {        
        int lls = selectables != null ? selectables.Length : 0;
        if (ix >= 0 && ix < lls) {
            if (updatePag) ChkAndUpdatePagSelectable(ix);
            if (player.modeDpad) selectables[ix].Select();
        }
    }

    /// <summary>
    /// In vertical or expanded mode the scroller must be on the selectable's .f page. In normal
    /// landscape it stays where it is when on .i or the page before it: with .i = 3, positions 2
    /// and 3 stay and position 0 scrolls to 3.
    /// </summary>
    void ChkAndUpdatePagSelectable(int ix) {
        int lls = selectables != null ? selectables.Length : 0;
        if (ix >= 0 && ix < lls) {
            int pagdAct = scrollCtrlr.posScreen;

            // vertical u horizontal expandido
            if (player.isVertical || (activeModoHorExp && !player.isVertical)) {
                int pagdFinal = selectPags[ix].f;
                if (pagdAct != pagdFinal) NavToPag(pagdFinal);

            // horizontal normal
            } else {
                int pagdInic = selectPags[ix].i;
                if (pagdAct != pagdInic && pagdAct != pagdInic - 1) NavToPag(pagdInic);
            }
        }
    }

    // enterMov: 0 entrada normal, 99 entrada alternativa, otro valor entrada en reverso
    int dpaIxFirstInPage(int enterMov = 0, int destPag = -1) {

        if (destPag == -1) {
            int pagActual = scrollCtrlr.posScreen;
            int[] auxIxs = (player.isVertical || (activeModoHorExp && !player.isVertical)) ? ((enterMov == 0) ? vSelectIx : ((enterMov == 99) ? vSelectIx99 : vSelectIxR)) : ((enterMov == 0) ? hSelectIx : ((enterMov == 99) ? hSelectIx99 : hSelectIxR)); 
            
            int lls = auxIxs != null ? auxIxs.Length : 0;
            if (pagActual >= 0 && pagActual < lls) {

                int lls2 = selectables != null ? selectables.Length : 0;
                int ix = auxIxs[pagActual];
                if (ix >= 0 && ix < lls2) {
                    int ip = (player.isVertical || (activeModoHorExp && !player.isVertical)) ? selectPags[ix].f : selectPags[ix].i;
                    if (ip == pagActual) {

                        return ix;
                    }                
                }
            }
            return 0;
        } else {
            int dpActual = destPag;
            int[] auxIxs = (enterMov == 0) ? vSelectIx : ((enterMov == 99) ? vSelectIx99 : vSelectIxR);
            int lls = auxIxs != null ? auxIxs.Length : 0;
            if (dpActual >= 0 && dpActual < lls) {
                int lls2 = selectables != null ? selectables.Length : 0;
                int ix = auxIxs[dpActual];
                if (ix >= 0 && ix < lls2) {
                    int ip = selectPags[ix].f;  // no importa si estamos en vertical u horizontal expandido
                    if (ip == dpActual) {
                        return ix;
                    }                
                }
            }
            return 0;
        }
    }



	/// <summary>
	/// Clamps the page into range and moves only when it differs from the current one: with 5
	/// screens, 7 becomes 4. It animates while the scroller is active and jumps otherwise.
	/// </summary>
	public void NavToPag(int qPag) {

        if (scrollCtrlr == null) return;
   
        int scrs    = scrollCtrlr.screens;
        int posscrs = scrollCtrlr.posScreen;
        
        bool diferente = false;
        if (qPag >= scrs) {
            qPag = scrs - 1;
            diferente = true;
        }
        if (qPag < 0) {
            qPag = 0;
            diferente = true;
        }
        if (qPag != posscrs) diferente = true;

		if (diferente) {
			if(scrollCtrlr.gameObject.activeInHierarchy) scrollCtrlr.ScrollToScreen(qPag);
			else scrollCtrlr.JumpToScreen(qPag);
		}
	}


    /// <summary>
    /// An external form that opened from a named selectable takes over input: navigation is reset,
    /// the selectable becomes focused and engaged, and Update forwards the d-pad to the form until
    /// it closes.
    /// </summary>
    public void ExternalFormActiv(string qSelectableName, IDpSource idpForm) {
        if (player.dpaNavApp) player.dpaNavApp = false;

		int lls = selectables != null ? selectables.Length : 0;
        for (int i = 0; i < lls; i++) {
            if (selectables[i] != null && selectables[i].name == qSelectableName) {
                ResetDp();
                player.dpaNavActiva = true;
                dpform = idpForm;
                ixSelectableActual = i; 
                ixSelectableActivo = i; 
				break;
            }
        }
    }

    /// <summary>
    /// Focuses a selectable by name; popForm selectables keep the current navigation state so their
    /// form is not closed.
    /// </summary>
    public void ExternalSelectBut(string qSelectableName) {
        if (player.dpaNavApp) player.dpaNavApp = false;

		int lls = selectables != null ? selectables.Length : 0;
        for (int i = 0; i < lls; i++) {
            if (selectables[i] != null && selectables[i].name == qSelectableName) {
                if (seelctTypes[i] != "popForm") ResetDp();
                ixSelectableActual = i; 
                dpaSelect(ixSelectableActual);
				break;
            }
        }
    }
    /// <summary>
    /// Handles activation from a pointer click two frames later, after the UI's own click handling;
    /// it engages the selectable unless it is already both focused and engaged, in which case it
    /// disengages it.
    /// </summary>
    public void ExternalSelectActiv(string qSelectableName) {
        if (player.dpaNavApp) player.dpaNavApp = false;

        int lls = selectables != null ? selectables.Length : 0;
        for (int i = 0; i < lls; i++) {
            if (selectables[i] != null && selectables[i].name == qSelectableName) {
                StartCoroutine(WaitToProcessExternalActiv(i));
                break;
            }
        }
    }
    IEnumerator WaitToProcessExternalActiv(int ixs ) {
        yield return new WaitForSeconds(0.0f);
        yield return new WaitForSeconds(0.0f);

        if ((ixSelectableActual != ixs) || (ixSelectableActivo != ixs)) {
            ixSelectableActual = ixs;
            dpaSelect(ixSelectableActual, false);
            SetSelectableActivo(ixs);
        } else if ((ixSelectableActual == ixs) || (ixSelectableActivo == ixs)) {
            DesSelectableActivo(ixs);
        }
    }
    
    /// <summary>
    /// Ends editing only for input-type selectables, on the next frame, so the field's own end-edit
    /// processing completes first.
    /// </summary>
    public void ExternalEndEdit(string qSelectableName) {
        if (player.dpaNavApp) player.dpaNavApp = false;

        int lls = selectables != null ? selectables.Length : 0;
        for (int i = 0; i < lls; i++) {
            if (selectables[i] != null && selectables[i].name == qSelectableName && seelctTypes[i].Contains("input")) {
				Debug.Log("End Edit >> " + qSelectableName);
                StartCoroutine(InternalEndEdit(i));
				break;
            }
        }
    }
    /// <summary>
    /// Disables and deactivates the field, shows its overlay button again and, if that selectable
    /// still has focus, reselects it a frame later so d-pad navigation continues from it.
    /// </summary>
    IEnumerator InternalEndEdit(int ixSelect) {
        yield return new WaitForSeconds(0.0f);

        int lls = selectables != null ? selectables.Length : 0;
        if (ixSelect >= 0 && ixSelect < lls) {
            inpf = InpfOfIxSelectable(ixSelect);
            string selName = selectables[ixSelect].name;
            UnityEngine.Debug.Log("Internal End Edit >> " + selName );
                        
            if (inpf != null) {
                UnityEngine.Debug.Log("Internal End Edit >> " + selName + "  >> des seleccionando" );

                if (inpf.multiLine) lastCharEnterInputsComents = false;
                inpf.DeactivateInputField();
                inpf. interactable = false;                
                Button but = selectables[ixSelect].transform.GetComponent<Button>();
                if (but != null) {
                    but.gameObject.SetActive(true);
                }
                
                inpf = null;

                if (ixSelectableActual == ixSelect) {
                    StartCoroutine(WaitAndSelect(ixSelectableActual));
                }
            }
        }
    }


    // ixOpc no se usa  || updatePag = true / solo false si estamos restaurando los diccionarios
    void SetSelectableActivo(int ixSelectable, int ixOpc = -1, bool updatePag = true) {
        ResetDp();

        if (ixSelectable >= 0 ) {
            if (updatePag) ChkAndUpdatePagSelectable(ixSelectable);
            
            if (seelctTypes[ixSelectable].Contains("slider")) {
                 player.dpaNavActiva = true;
                StartCoroutine(PrepSliderl(ixSelectable));
            } else if (seelctTypes[ixSelectable] == "drop") {
                player.dpaNavActiva = true;
                StartCoroutine(PrepNavDropList(ixSelectable));
            } else if (seelctTypes[ixSelectable] == "spop") {
                player.dpaNavActiva = true;
                StartCoroutine(PrepSpop(ixSelectable));
			} else if (seelctTypes[ixSelectable].Contains("input")) {
                player.dpaNavActiva = true;
                inpfReady = false;
                StartCoroutine(PrepInpFld(ixSelectable));  // click
            }
        }
    }
    
    /// <summary>
    /// Disengages, keeps focus on the given selectable, or the page entry when the index is out of
    /// range, and tells pgCtrlrAdv1 when leaving the overscan slider.
    /// </summary>
    void DesSelectableActivo(int ixSelectable) {
        ResetDp();


        ixSelectableActual = ixSelectable;
        int lls = selectables != null ? selectables.Length : 0;
        if (ixSelectableActual < 0 || ixSelectableActual >= lls) {
            ixSelectableActual = dpaIxFirstInPage(0);
        }
        dpaSelect(ixSelectableActual);

        if (ixSelectableActual == ixSldrOverScan) pgCtrlrAdv1.DesActivaMarcoOverScan();
    }

    IEnumerator WaitAndDesActiv(int ixSelectable = - 1) {        
        yield return new WaitForSeconds(0.0f);
        DesSelectableActivo(ixSelectable < 0 ? ixSelectableActual :ixSelectable);
    }

    /// <summary>
    /// A selectable can take focus when it is active in the hierarchy; a "but" also needs its
    /// Button component enabled, and that component must exist.
    /// </summary>
    bool IsSelectableActivo(int ixSel) {
        int lls = selectables != null ? selectables.Length : 0;
        if (ixSel >= 0 && ixSel < lls) {
            if (seelctTypes[ixSel] == "but") {
                    if (selectables[ixSel].gameObject.activeInHierarchy && selectables[ixSel].GetComponent<Button>().enabled) return true;
            } else {
                if (selectables[ixSel].gameObject.activeInHierarchy) return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Frame dispatcher: with nothing engaged the d-pad moves focus. Otherwise the engaged type's
    /// handler runs, and a form or button whose form has closed, or an input with no field, is
    /// released.
    /// </summary>
    void Update() {
        if (player.dpaNavApp) return;

        if (ixSelectableActivo < 0) {
            dpaNavigation();
        } else {
            int lls = seelctTypes != null ? seelctTypes.Length : 0;
            if (ixSelectableActivo >= 0 && ixSelectableActivo < lls) {
                if (seelctTypes[ixSelectableActivo] == "spop") {
                    dpaNavSpop();
                } else if (seelctTypes[ixSelectableActivo].Contains("slider")) {
                    dpaNavSldr();
                } else if (seelctTypes[ixSelectableActivo] == "drop") {
                    dpaNavDropDn();
                } else if (seelctTypes[ixSelectableActivo] == "popForm") {
                    if (dpform != null && dpform.IsActive()) dpform.dpaNavigation();
                    else DesSelectableActivo(ixSelectableActivo);
                } else if (seelctTypes[ixSelectableActivo] == "but") {
                    if (dpform != null && dpform.IsActive()) {
                        dpform.dpaNavigation();
                    } else {
                        DesSelectableActivo(ixSelectableActivo);
                    } 

                
                } else if (seelctTypes[ixSelectableActivo].Contains("input")) { 
                    if (inpf != null) {
                        dpaNavInpFld();
                    } else {
                        ixSelectableActivo = -1;
                    }
                } 
            }
        }
    }

    /// <summary>
    /// Leaves the panel for the cockpit with the closing sound; the focused index survives ResetDp
    /// so coming back restores it.
    /// </summary>
    void dpaNavigationESC(int fromNav = 0) {
        player.PlayAudioHud(player.popupOff);
        player.dpaNavActiva = false;
        int actu = ixSelectableActual;
        ResetDp();  
        ixSelectableActual = actu;  

        player.PrepNavCpit(fromNav);
    }


    /// <summary>
    /// DpaInput code 99 means no input and negatives are treated as their absolute value. 0 exits,
    /// 1 to 4 move focus and 5 submits. Each move hops at most 16 times, skipping selectables that
    /// cannot take focus; after 16 hops it selects wherever it stopped.
    /// </summary>
    void dpaNavigation() {
        int btn = player.DpaInput();
        if (btn == 99) return;
        if (btn < 0) btn = -btn;

        if (btn == 0) {
            dpaNavigationESC();
            return;
        }

        int qty = selectables != null ? selectables.Length : 0;
        if (qty == 0) return;

        if (ixSelectableActual < 0 || ixSelectableActual >= qty) {
            ixSelectableActual = dpaIxFirstInPage();
            if (player.modeDpad) dpaSelect(ixSelectableActual);
            return;
        }

        int qtySauts = selectMovs != null ? selectMovs.Length : 0;
        if (btn == 1) {
            player.PlayAudioHud(player.click);
            // Selectables beyond the jump table step by index and wrap: with 10 selectables and no
            // table, code 1 from index 0 goes to 9, and code 2 from 9 goes to 0.
            for (int i = 0; i < 16; i++) {
                if (ixSelectableActual >= 0 && ixSelectableActual < qtySauts) {
                    int toL = selectMovs[ixSelectableActual].lf;
                    if (toL >= 10000) {
                        ActionMovTo(ixSelectableActual, toL);
                        return;
                    } else {
                        ixSelectableActual = toL < 1000 ? toL : SpecialMovTo(ixSelectableActual, toL);
                    }
                } else {
                    if (ixSelectableActual <= 0) {
                        ixSelectableActual = qty - 1;
                    } else {
                        ixSelectableActual--;
                   }
                }
                if (IsSelectableActivo(ixSelectableActual)) break;
            }


            dpaSelect(ixSelectableActual);

        } else if (btn == 2) {
            player.PlayAudioHud(player.click);
            for (int i = 0; i < 16; i++) {
                if (ixSelectableActual >= 0 && ixSelectableActual < qtySauts) {
                    int toR = selectMovs[ixSelectableActual].ri;
                    if (toR >= 10000) {
                        ActionMovTo(ixSelectableActual, toR);
                        return;
                    } else {
                        ixSelectableActual = toR < 1000 ? toR : SpecialMovTo(ixSelectableActual, toR);
                    }
                } else {
                    if (ixSelectableActual >= qty - 1) {
                        ixSelectableActual = 0;
                    } else {
                        ixSelectableActual++;
                   }
                }
                if (IsSelectableActivo(ixSelectableActual)) break;
            }
            dpaSelect(ixSelectableActual);

        } else if (btn == 3) {
            player.PlayAudioHud(player.click);
            for (int i = 0; i < 16; i++) {
                if (ixSelectableActual >= 0 && ixSelectableActual < qtySauts) {
                    int toU = selectMovs[ixSelectableActual].up;
                    if (toU >= 10000) {
                        ActionMovTo(ixSelectableActual, toU);
                        return;
                    }

                    // Negative up values leave the panel: -1 and -2 pass 0 and 1 to the cockpit,
                    // and -3 and -4 choose between them by layout, swapped between vertical or
                    // expanded and normal landscape.
                    if (toU == -1) {
                         dpaNavigationESC(0);
                        return;
                    } else if (toU == -2) {
                        dpaNavigationESC(1);
                        return;
                    } else if (toU == -3) {
						dpaNavigationESC((player.isVertical || (activeModoHorExp && !player.isVertical)) ? 0 : 1);
                        return;
                    } else if (toU == -4) {
						dpaNavigationESC((player.isVertical || (activeModoHorExp && !player.isVertical)) ? 1 : 0);
                        return;
                    } else {
                        ixSelectableActual = toU < 1000 ? toU : SpecialMovTo(ixSelectableActual, toU);
                   }               
                } else {
                    if (ixSelectableActual <= 0) {
                        ixSelectableActual = qty - 1;
                    } else {
                        ixSelectableActual--;
                   }
                }
                if (IsSelectableActivo(ixSelectableActual)) break;
            }
            dpaSelect(ixSelectableActual);

        } else if (btn == 4) {
            player.PlayAudioHud(player.click);
            for (int i = 0; i < 16; i++) {
                if (ixSelectableActual >= 0 && ixSelectableActual < qtySauts) {
                    int toD = selectMovs[ixSelectableActual].dn;
                    if (toD >= 10000) {
                        ActionMovTo(ixSelectableActual, toD);
                        return;
                    }
                    ixSelectableActual = toD < 1000 ? toD : SpecialMovTo(ixSelectableActual, toD);
                } else {
                    if (ixSelectableActual >= qty - 1) {
                        ixSelectableActual = 0;
                    } else {
                        ixSelectableActual++;
                   }
                }
                if (IsSelectableActivo(ixSelectableActual)) break;
            }
            dpaSelect(ixSelectableActual);

        }

        // Submit acts only when the EventSystem selection matches the focused selectable;
        // otherwise it just reselects it, so the first press after focus drift only restores
        // focus.
        if (btn == 5) {
            player.PlayAudioHud(player.click);
            if (ixSelectableActual < 0 || ixSelectableActual >= qty) ixSelectableActual = dpaIxFirstInPage();

            if (ixSelectableActual >= 0 && ixSelectableActual < qty) {
            
                if (EventSystem.current.currentSelectedGameObject == null) {  // caso raro
                    dpaSelect(ixSelectableActual);
                    return;
                }

                if (EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject) {  // es el activo
                    
                    if (ixSelectableActual >= 0 && ixSelectableActual < qty) {

                        // Submitting a scroll or dropdown opens it, and the saved index is
                        // restored before engaging it, in case the submit handler changed the
                        // focus state.
                        if (seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop") {
                            int ixs = ixSelectableActual;
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                            ixSelectableActual = ixs;
                            SetSelectableActivo(ixSelectableActual);   


                        } else if (seelctTypes[ixSelectableActual] == "spop")  {
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

                        } else if (seelctTypes[ixSelectableActual] == "sform") {
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                        } else if (seelctTypes[ixSelectableActual] == "popForm") {
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                        } else if (seelctTypes[ixSelectableActual] == "but" || seelctTypes[ixSelectableActual] == "toggle") {
                            // Buttons and toggles reset navigation before submitting, so anything
                            // the handler opens starts from a clean state while focus stays on the
                            // pressed control.
                            int ixs = ixSelectableActual;
                            ResetDp(); 
                            ixSelectableActual = ixs;      

                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixs].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                            
                        } else if (seelctTypes[ixSelectableActual].Contains("slider")) {
                            SetSelectableActivo(ixSelectableActual);   
                        } else if (seelctTypes[ixSelectableActual].Contains("input")) {
                            SetSelectableActivo(ixSelectableActual);   
                        }
                    }
                } else {  // no es el activo
					Debug.Log(" return  en selectable que no es el activo");
					dpaSelect(ixSelectableActual);
                }
            }
        }
    }



    //   drop
    System.Collections.IEnumerator PrepNavDropList(int ixSelectable) {
        yield return new WaitForSeconds(0.0f);     
         
        ddActual = selectables[ixSelectable].gameObject.GetComponent<Dropdown>();
        
        int nix = ddActual.template.parent.childCount;
        int tix = ddActual.template.GetSiblingIndex();
        int lix = tix + 1;
        Transform dparent = nix > tix ? ddActual.template.parent : null; 
        bool dpchilds = dparent != null ? dparent.childCount > lix : false;
        GameObject dpl = dpchilds ? dparent.GetChild(lix).gameObject : null;


        ddActualScroll = dpl != null ? dpl.GetComponent<ScrollRect>() : null;
        if (ddActualScroll != null) {
            ddActualViewport = ddActualScroll.viewport;
            ddActualContent = ddActualScroll.content;
        } else {
            dpl = null;
        }

        if (dpl != null) {

            int k = 0;
             
            // añadir el scroll
            Toggle[] toggles = dpl.GetComponentsInChildren<Toggle>();
            spds = new Selectable[toggles.Length];
            for (int j = 0; j < toggles.Length; j++) {
                spds[j] = toggles[j];
                k++;
            }
            UnityEngine.Debug.Log("PrepNavDropList >> num elements: " + k.ToString());
        } else {
            spds = null;
        }

        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;

        // Highlights the current value, or the first option when the value is negative.
        ixOver = ddActual.value;
        if (ixOver < 0 && spds.Length > 0) ixOver = 0;

        SelectDropDownItem(ixOver);


    }

    /// <summary>
    /// Inside an open dropdown, codes 3 and 4 move the highlight within the option range. Code 5
    /// writes it to the value, submits and closes. Codes 0, 1 and 2 cancel.
    /// </summary>
    void dpaNavDropDn() {

        if (spds == null || ddActual == null || ddActualScroll == null)  {
            DesSelectableActivo(ixSelectableActual);  // si no tiene array / es un dd de solo 1 item
            return;
        }

        int btn = player.DpaInput();
        if (btn == 99) return;
        if (btn < 0) btn = -btn;

        if (btn == 0 || btn == 1 || btn == 2) {
            CancelDropDown(ixSelectableActual);
        }
        if (btn == 3) {
            player.PlayAudioHud(player.click);
            if (ixOver > 0) ixOver--;
            SelectDropDownItem(ixOver);
        } else if (btn == 4) {
            player.PlayAudioHud(player.click);
            if (ixOver < spds.Length - 1) ixOver++;
            SelectDropDownItem(ixOver);
        } else if (btn == 5) {
            player.PlayAudioHud(player.click);

            ddActual.value = ixOver;
            SubmitDropDown(ixSelectableActual);
            CancelDropDown(ixSelectableActual);
        }       
    }

    /// <summary>
    /// Scrolls only when the option lies outside the visible band. Example: content 500, viewport
    /// 200 and normalized Y 1 give a band from -200 to 0. An option at -350 with height 40 has its
    /// bottom at -370, below the band. The target is -370 - 12 = -382, and (-382 + 500) / 300 gives
    /// 0.393.
    /// </summary>
    void SelectDropDownItem(int qIx) {

        if (ddActual == null)         return;
        if (ddActualContent == null)  return;
        if (ddActualViewport == null) return;
        if (spds == null)             return;
        if (spds.Length < 1)          return;

		float dropPosY;
		
		float delDropPosY = ddActualContent.rect.height;
		float delViewY    = ddActualViewport.rect.height;

		RectTransform chRt = spds[qIx].transform.GetComponent<RectTransform>();
		dropPosY = chRt.localPosition.y;

		float posAltTop = dropPosY + chRt.rect.height/2;
		float posAltBot = dropPosY - chRt.rect.height/2;
		float rangActTop = (delDropPosY - delViewY)*ddActualScroll.normalizedPosition.y - delDropPosY;
		float rangActBot = rangActTop + delViewY;

		float ScroPos;
		if (posAltTop > rangActBot) {
			ScroPos = posAltTop - delViewY + chRt.rect.height*drop_scroll_margin;
            
            ScroPos = (ScroPos + delDropPosY)/(delDropPosY - delViewY);
            ScroPos = Mathf.Clamp01(ScroPos);

            StartCoroutine(DropScroll(ScroPos));
		} else if (posAltBot < rangActTop) {
		    ScroPos = posAltBot - chRt.rect.height*drop_scroll_margin;
            ScroPos = (ScroPos + delDropPosY)/(delDropPosY - delViewY);
            ScroPos = Mathf.Clamp01(ScroPos);
			
            StartCoroutine(DropScroll(ScroPos));
		}

        spds[qIx].Select();

    }

    /// <summary>
    /// Eases the list's vertical position to the target over dropScrollDuration, stopping if the
    /// scroll rect goes away, and finishes exactly on the target.
    /// </summary>
    IEnumerator DropScroll(float to) {
		if (ddActual != null && ddActualContent != null && ddActualViewport != null && ddActualScroll != null) {
			float from = ddActualScroll.verticalNormalizedPosition;
			float duration = dropScrollDuration;
			float starttime = Time.time;

			while (ddActualScroll != null) {
				float ctime = Time.time - starttime;
				if (ctime > duration) break;
				float t = ctime/duration;

				float factor = Mathf.Lerp(from, to, acScroll.Evaluate(t));
				
				if (ddActualScroll != null) ddActualScroll.verticalNormalizedPosition = factor;
				yield return new WaitForSeconds(0f);
			}
		
			if (ddActualScroll != null) ddActualScroll.verticalNormalizedPosition = to;
		}
    }

    /// <summary>
    /// Submit and cancel both release the dropdown a frame later while the panel is active, or
    /// immediately when it is inactive and cannot run coroutines.
    /// </summary>
    void SubmitDropDown(int ixSelect) {
        ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        if (gameObject.activeInHierarchy) {
            StartCoroutine(WaitAndDesActiv());
        } else {
            DesSelectableActivo(ixSelect);
        }
    }
    void CancelDropDown(int ixSelect) {
        ExecuteEvents.Execute<ICancelHandler>(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
        if (gameObject.activeInHierarchy) {
            StartCoroutine(WaitAndDesActiv());
        } else {
            DesSelectableActivo(ixSelect);
        }
    }

	/// <summary>
	/// Slider handles need at least two child images; they are set to the idle color and hidden
	/// whenever navigation resets.
	/// </summary>
	void ResetSldrs() {
        int lls = selectables != null ? selectables.Length : 0;
        if (lls == 0) return;
        for (int i = 0; i < lls; i++) {
            if (seelctTypes[i].Contains("slider")) {
                Slider sldr = selectables[i].gameObject.GetComponent<Slider>();
				if (sldr != null && sldr.handleRect != null && sldr.handleRect.transform.childCount >= 2) {
					Image im0 = sldr.handleRect.transform.GetChild(0).GetComponent<Image>();
					Image im1 = sldr.handleRect.transform.GetChild(1).GetComponent<Image>();
					im0.color = sldrImIddle;
					im1.color = sldrImIddle;
					im0.gameObject.SetActive(false);
					im1.gameObject.SetActive(false);
				}
			}
            
        }

    }

    //  sldr
    System.Collections.IEnumerator PrepSliderl(int ixSelectable) {
        yield return new WaitForSeconds(0.0f);     
        
        sldrActual = selectables[ixSelectable].gameObject.GetComponent<Slider>();
 
         if (sldrActual != null && sldrActual.handleRect != null && sldrActual.handleRect.transform.childCount >= 2) {
            sldrIm0 = sldrActual.handleRect.transform.GetChild(0).GetComponent<Image>();
            sldrIm1 = sldrActual.handleRect.transform.GetChild(1).GetComponent<Image>();
            sldrIm0.color = sldrImIddle;
            sldrIm1.color = sldrImIddle;
            sldrIm0.gameObject.SetActive(true);
            sldrIm1.gameObject.SetActive(true);
        } else {
            sldrIm0 = null;
            sldrIm1 = null;
        }

        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
    }

    /// <summary>
    /// Codes 0 and 5, or presses across the slider's axis, release it. Codes 1 and 3 add the step
    /// and 2 and 4 subtract it, and TopToBottom or LeftToRight sliders flip the sign. Whole-number
    /// sliders step by 1 / (max - min + 1): from 0 to 4 that is 0.2.
    /// </summary>
    void dpaNavSldr() {

        int btn = player.DpaInput();
        if (btn == 99) return;
        if (btn < 0) btn = -btn;

        if (btn == 0 || btn == 5) {
            DesSelectableActivo(ixSelectableActivo);
            return;
        }

        if (sldrActual == null) {
            DesSelectableActivo(ixSelectableActivo);
            return;
        }

        bool vertical = seelctTypes[ixSelectableActivo] == "sliderV" ? true : false;
        if (vertical) {
            if (btn == 1 || btn == 2) {
            DesSelectableActivo(ixSelectableActivo);
            return;
			}
        } else {
            if (btn == 3 || btn == 4) {
                DesSelectableActivo(ixSelectableActivo);
                return;
                }
        }

        bool esRev = false;
		if (sldrActual.direction == Slider.Direction.TopToBottom || sldrActual.direction == Slider.Direction.LeftToRight) esRev = true;

        float delDif = esRev ? -sldrNormDelta : sldrNormDelta;
        if (sldrActual.wholeNumbers) {
             float maxVall = sldrActual.maxValue;
             float minVall = sldrActual.minValue;
             float difVall = maxVall - minVall + 1;
             if (difVall <= 1) difVall = 1;
             float finVall = 1 / difVall;
             delDif = esRev ? -finVall : finVall;
        }

        if (btn == 1 || btn == 3) {
            float minVal = sldrActual.minValue;
            float maxVal = sldrActual.maxValue;
            float actVal = sldrActual.value;            
            float actVaR = sldrActual.normalizedValue;            
            float actValN = sldrActual.normalizedValue + delDif;
            float actValP = Mathf.Clamp01(actValN);
            StartCoroutine(SldrScroll0(actVaR, actValP));
            player.PlayAudioHud(player.click);

        }
        if (btn == 2 || btn == 4) {
            float actValO = sldrActual.normalizedValue;
            float actValN = sldrActual.normalizedValue - delDif;
            float actValR = Mathf.Clamp01(actValN);
            StartCoroutine(SldrScroll1(actValO, actValR));
            player.PlayAudioHud(player.click);

        }

    }
    System.Collections.IEnumerator Sldr0() {
        if (sldrIm1 != null) sldrIm1.color = sldrImIddle;
        if (sldrIm0 != null) {
            sldrIm0.color = sldrImActiva;
            yield return new WaitForSeconds(sldrTimeToActivBut);
            sldrIm0.color = sldrImIddle;
        }
    }

    // dpad coroutine
    System.Collections.IEnumerator SldrScroll0(float from, float to) {
		if (sldrIm1 != null) sldrIm1.color = sldrImIddle;
		if (sldrIm0 != null) {

			sldrIm0.color = sldrImActiva;

			float duration = sldrTimeToActivBut;
			float starttime = Time.time;

			while (true) {
				float ctime = Time.time - starttime;
				if (ctime > duration) break;
				float t = ctime/duration;

				float factor = Mathf.Lerp(from, to, t);
				sldrActual.normalizedValue = factor;
				if (ixSelectableActual == ixSldrOverScan) pgCtrlrAdv1.SldrOverScanDrag();

				yield return new WaitForSeconds(0f);
			}
		
			sldrActual.normalizedValue = to;
			sldrIm0.color = sldrImIddle;
		}
    }

    // dpad coroutine
    System.Collections.IEnumerator Sldr1() {
        if (sldrIm0 != null) sldrIm0.color = sldrImIddle;
        if (sldrIm1 != null) {
            sldrIm1.color = sldrImActiva;
            yield return new WaitForSeconds(sldrTimeToActivBut);
            sldrIm1.color = sldrImIddle;
        }
    }

    /// <summary>
    /// Same as SldrScroll0 but lights the second handle image, used for the opposite direction.
    /// </summary>
    System.Collections.IEnumerator SldrScroll1(float from, float to) {
		if (sldrIm0 != null) sldrIm0.color = sldrImIddle;
		if (sldrIm1 != null) {

			sldrIm1.color = sldrImActiva;

			float duration = sldrTimeToActivBut;
			float starttime = Time.time;

			while (true) {
				float ctime = Time.time - starttime;
				if (ctime > duration) break;
				float t = ctime/duration;

				float factor = Mathf.Lerp(from, to, t);
				sldrActual.normalizedValue = factor;
				if (ixSelectableActual == ixSldrOverScan) pgCtrlrAdv1.SldrOverScanDrag();

				yield return new WaitForSeconds(0f);
			}
		
			sldrActual.normalizedValue = to;
            sldrIm1.color = sldrImIddle;
		}

    }

    

    //   popup
    System.Collections.IEnumerator PrepSpop(int ixSelectable) {
        yield return new WaitForSeconds(0.0f);
         
        spop = selectables[ixSelectable].gameObject.GetComponent<ShowPopUp>();

        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
    }

    /// <summary>
    /// Leaves the popup when it is missing or has closed by itself, and on any d-pad input
    /// otherwise.
    /// </summary>
    void dpaNavSpop() {
         if (spop == null) CancelSpop(ixSelectableActual);
       
        if (spop != null && ! spop.gameObject.activeInHierarchy) {
            CancelSpop(ixSelectableActual);
        }
        

        int btn = player.DpaInput();
        if (btn == 99) return;
        player.PlayAudioHud(player.click);
        CancelSpop(ixSelectableActual); // siempre sale
             
    }

    /// <summary>
    /// Closes the popup and releases the selectable, a frame later if the panel is active and at
    /// once otherwise.
    /// </summary>
    void CancelSpop(int ixSelect) {
        if (spop != null) spop.SwitchOff();

        if (gameObject.activeInHierarchy) {
            StartCoroutine(WaitAndDesActiv(ixSelect));
        } else {
            DesSelectableActivo(ixSelect);
        }
    }

    /// <summary>
    /// After delayInpReady it hides the overlay button and attaches one validator: the comment
    /// validator for multi-line fields, the plain one otherwise. Both are removed first so repeated
    /// activation never stacks them, and the field is activated. inpfReady is set last, so
    /// characters arriving before then are rejected.
    /// </summary>
    System.Collections.IEnumerator PrepInpFld(int ixSelectable) {
        inpfReady = false;
        ixSelectableActivo = - 1;
        
        yield return new WaitForSeconds(delayInpReady);

        inpf = InpfOfIxSelectable(ixSelectable);
        if (inpf != null) {
            string origTx = inpf.text;

             Button but = selectables[ixSelectable].transform.GetComponent<Button>();
             if (but != null) {
                 but.gameObject.SetActive(false);
             }

            if (inpf.multiLine) {
                lastCharEnterInputsComents = false;
                inpf.onValidateInput -= new InputField.OnValidateInput(ValidateInput);
                inpf.onValidateInput -= new InputField.OnValidateInput(ValidateInputComments);
                inpf.onValidateInput += new InputField.OnValidateInput(ValidateInputComments);
            } else {
                inpf.onValidateInput -= new InputField.OnValidateInput(ValidateInputComments);
                inpf.onValidateInput -= new InputField.OnValidateInput(ValidateInput);
                inpf.onValidateInput += new InputField.OnValidateInput(ValidateInput);
            }
            inpf.interactable = true;
            inpf.ActivateInputField();

            origTx = inpf.text;

            ixSelectableActivo = ixSelectable;
            ixSelectableActual = ixSelectable;

            inpfReady = true;
        }

    }
    System.Collections.IEnumerator WaitAndInpfReady(float delay = 0) {        
        yield return new WaitForSeconds(delay);
        inpfReady = true;
    }

    // cuando se cierra por intro y esta multline, tengo que evitar que tambien se meta la letra
    public char ValidateInputComments(string text, int charIndex, char addedChar) {
        int adCh = addedChar;
         UnityEngine.Debug.Log("addedChar   i >>  " + adCh + " s >> " + addedChar);
        if (! inpfReady) return '\0';
        if (adCh == 10 || adCh == 13) {
            if (lastCharEnterInputsComents) {
                lastCharEnterInputsComents = false;
                StartCoroutine(InternalEndEdit(ixSelectableActual));
                return '\0';
            }
            lastCharEnterInputsComents = true;
        } else {
            lastCharEnterInputsComents = false;
        }       

        return addedChar;
    }

    public char ValidateInput(string text, int charIndex, char addedChar) {
        if (! inpfReady) return '\0';
        return addedChar;
    }

    /// <summary>
    /// Finds the field whose entry in inpfsIxSelectables matches the selectable, or null when none
    /// does.
    /// </summary>
    InputField InpfOfIxSelectable(int ixSelectable) {
        int lls = inpfsIxSelectables != null ? inpfsIxSelectables.Length : 0;
        for (int i = 0; i < lls; i++) {
            if (inpfsIxSelectables[i] == ixSelectable) return inpfs[i];
        }
        return null;
    }

    void CancelInpFld(int ixSelect) {
        StartCoroutine(InternalEndEdit(ixSelect));
    }

    /// <summary>
    /// Code 0 leaves even before the field is ready. Single-line fields leave on codes 3 or 4.
    /// Multi-line fields leave on 3 only with the caret at 0 and on 4 near the end, with no text
    /// selected: for "hello" (length 5) caret 4 or 5.
    /// </summary>
    void dpaNavInpFld() {
        if (inpf == null) return;

        int btn = player.DpaInput();
         if (btn < 0) btn = -btn;
        if (btn == 0) {
            CancelInpFld(ixSelectableActual);
            return;
        }

        if (!inpfReady) return;
        if (btn == 99) return;

        if (inpf.multiLine) {
            int caretPos = inpf.caretPosition;
            bool caretEnd = inpf.selectionAnchorPosition == inpf.selectionFocusPosition;
            if (btn == 3 && caretEnd && caretPos <= 0) {
                CancelInpFld(ixSelectableActual);
            } 
            if (btn == 4 && caretEnd && caretPos >= inpf.text.Length - 1) {
                CancelInpFld(ixSelectableActual);
            } 
        
            return;
        } else if (btn == 3 && !inpf.multiLine) {
            CancelInpFld(ixSelectableActual);
        } else if (btn == 4 && !inpf.multiLine) {
            CancelInpFld(ixSelectableActual);
        }

    }




    void ActionMovTo(int ixSelec, int codMov) {
        if (codMov == 10001) {
            return;
        } else if (codMov == 10002) {
            return;
        }

    }



    // chequeo siguiente selectable usable
    int SpecialMovTo(int ixSelec, int codMov) {

        return dpaIxFirstInPage();
    }

    




}
