/*
 * Runs a paged in-game panel. It sizes a horizontally scrolling strip and its child pages to the
 * screen, passes layout, language and pinch-zoom events on to the pageAnswers and pageProps pages,
 * and saves or restores game state as JSON through the player object. Most of the code is a d-pad
 * navigator driven from Update. A table of selectables with string type tags, per-index move
 * tables and per-page entry tables decides which control gets focus. Container entries (answer
 * grid, sprite lists, pistas list, scrollbar) capture input once activated and move focus among
 * their own buttons until cancelled. Container switches go through SetSelectableActivo or
 * DesSelectableActivo, which both begin with ResetDp, and container setup runs in coroutines a
 * frame later.
 */
using UnityEngine;
using DetectorPasesUtils;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inic must have run, or the fields must be set in the inspector, before RecalcScreenPos. That
/// method indexes paneles up to numChildPanels and uses panelRect, viewRect and contentRect with no
/// null checks.
/// </summary>
public class PnlCtrltGame : IpanelCtrlr
{

  [Space(10)]
  public naveCtrlr player;
	//menu g, pg, popup g, fichaCircuit 
	public PgCtrlrGame1 pageAnswers;
  /// <summary>
  /// Read for the grid's columns, rows, selected answer, current variable and the s2enS1 flag. The
  /// buttons under its panelRect are the answer grid's items.
  /// </summary>
  public PanelAnswerCtrlr panlAnswwersCtrlr;

  public PgCtrlrGame2 pageProps;

   /// <summary>
   /// Only Clean and CleanMenuPanels use these two supervisors.
   /// </summary>
   public PgSupervisor pgSupervAmswers;
   public PgSupervisor pgSupervProps;


	public ScrollPanel scrollCtrlr;

  [Space(10)]
  public RectTransform [] paneles;
  /// <summary>
  /// Inic sets this from the child count of the content transform. It is the page count GetNumPags
  /// reports and the number of pages RecalcScreenPos lays out.
  /// </summary>
  public int numChildPanels;

  [Space(10)]
  public RectTransform panelRect;
  public RectTransform viewRect;
  public RectTransform contentRect;

  /// <summary>
  /// Save and load key for the context-menu commands. It is trimmed in place, and an empty value
  /// falls back to "xx".
  /// </summary>
  public string fnameSaveGame = string.Empty;

  /// <summary>
  /// Fraction of the screen width each page takes. RecalcScreenPos overwrites it with 1 for
  /// ModoPagina.MpOcupaMedscr and 0.5 otherwise, so the inspector value only matters until that
  /// first call.
  /// </summary>
  public float panelRateOfScreen = 0.5f;

  public float panelMarginX_hor = 20f;
  /// <summary>
  /// The vertical margins have no initializer and start at 0 unless set in the inspector.
  /// RecalcScreenPos subtracts the one for the current orientation from the viewport height.
  /// </summary>
  public float panelMarginY_hor;


  public float panelMarginX_ver = 20f;
  public float panelMarginY_ver;

  /// <summary>
  /// Update shows this while showLandsWarning is on, the device is vertical, and both
  /// player.totUserPtosCto and player.cfgActual.gameCircuitActual.qCto are 0. NoWarningLands turns
  /// the flag off and hides it.
  /// </summary>
  public GameObject goTurnLandscape;
  [Space(10)]
  public bool showLandsWarning = true;

  [Space(10)]
  public bool forceNoColorAnswrsSiDpad = true;
  public bool forceNoColorSlvssSiDpad = true;
  public bool seleccHiColor = true;
  public Color seleccHiNoColor = Color.yellow;

  [Space(10)]
  public bool withCpit = true;
  public bool withManuApp = true;

  public GameObject goClickMeInfoOps;
  public GameObject goClickMeSalvavidas;

  /// <summary>
  /// Last pinch value seen for each zoom target. SetTouchZoom compares a new value with the stored
  /// one to choose a step of 1.1 or 0.9, so each target keeps its own reference.
  /// </summary>
  private float lastTouchZoomAnsw = 1f;
  private float lastTouchZoomSlvs = 1f;
  private float lastTouchZoomPsts = 1f;
  private float lastTouchZoomPstsS1= 1f;

  [Space(10)]
  public Text txWoks;
  public Text txWClue;
  public Text txWClueS1;

  [Space(10)]
  public  Text[] LangTexts;
  /// <summary>
  /// Parallel to LangTexts. Entry n is the position of LangTexts[n] in the language list, or
  /// negative when ResetIndexLang did not find that text; negative entries are skipped when a
  /// language is applied.
  /// </summary>
  public int [] LangTextsIds; // serializado

  // chk=>2023
  // el modo hor 2 debe desactivarse cuando el pnlSheet tiene el modo exp forzado
  public bool allowModoHorExp;
  /// <summary>
  /// Changed only through SwitchPanelHorModoExp and SetPanelHorModoExp, and only while
  /// allowModoHorExp is true. Otherwise those methods return false and leave this field as it is.
  /// </summary>
  public bool activeModoHorExp = true;

  public override bool GetPanelCpit(){
    return withCpit;
  }
  public override bool GetPanelAppMenu()
  {
    return withManuApp;
  }

  #region DpNavigator

  [Space(30)]

  public int ixSelectableActual = -1;
  /// <summary>
  /// ixSelectableActual is the focused top-level selectable. This field is the container whose own
  /// navigation is running, and -1 means Update uses top-level navigation. Both index selectables,
  /// seelctTypes, seelectsImgs, selectPags and selectMovs, which must stay parallel.
  /// </summary>
  public int ixSelectableActivo = -1;
  public int ixLastSelctable = -1;

  //OJO aqui debe pincharse si se crearan nuevos selectionables

  public int[] vSelectIx;
  /// <summary>
  /// Entry tables by page: element p is the selectable focused first on page p, read by
  /// dpaIxFirstInPage. The v tables apply in portrait and the h tables in landscape; the enterNav
  /// code chooses the R and 99 variants.
  /// </summary>
  public int[] hSelectIx;

  public int[] vSelectIxR;
  public int[] hSelectIxR;
  public int[] vSelectIx99;
  public int[] hSelectIx99;


  [Space(30)]
  // scrolpanels
  public Selectable[] selectables;
  /// <summary>
  /// Type tag per selectable, compared as exact strings. "vscroll", "subPanel-pistas",
  /// "subPanel-slv" and "subPanel-answ" open containers, while "but", "popForm", "sform", "spop"
  /// and "drop" receive a submit event. A tag that matches none of these can take focus but does
  /// nothing on submit.
  /// </summary>
  public string[] seelctTypes;
  public Image[] seelectsImgs;

  /// <summary>
  /// Page of each selectable: dpaSelect reads .f in portrait and .i in landscape and scrolls to
  /// that page before focusing.
  /// </summary>
  public V2i [] selectPags;
  /// <summary>
  /// Per-selectable targets lf, ri, up and dn. Values below 1000 are selectable indices and values
  /// from 1000 up are codes for SpecialMovTo. The up entry also accepts -1, -2 and -3 to leave
  /// toward cockpit navigation.
  /// </summary>
  public SelMovTo [] selectMovs;

  // se actualiza cuando cambian los controles
  [Space(10)]
  public V2i [] selectPagsNorm;
  public SelMovTo [] selectMovsNorm;
  public V2i [] selectPagsS2S1;
  public SelMovTo [] selectMovsS2S1;

  /// <summary>
  /// Pixel bounds for one small step in Vscroll. The 10% step is widened or narrowed so it moves
  /// between these distances in the pageProps scroll area.
  /// </summary>
  public float minScrollDeta1 = 100f;
  public float maxScrollDeta1 = 200f;
  /// <summary>
  /// Extra pixels left beyond an item when DpaPistasScrollVisible scrolls it into view.
  /// scroll_margin_slv does the same for the sprite lists and defaults to 0.
  /// </summary>
  public float scroll_margin = 70f;
  public float scroll_margin_slv;
    
  /// <summary>
  /// Duration in seconds and easing curve of the SlvScroll animation.
  /// </summary>
  public float slvScrollDuration = 0.1f;
  public AnimationCurve acScroll = AnimationCurve.EaseInOut(0,0,1,1);


  public Scrollbar vsActual;


  public ScrollRect vsScrollRect;
  public ScrollPanel vsScrolPanel;

  /// <summary>
  /// Fixed selectable indices used as jump targets when a container is left sideways: the answer
  /// grid, the pistas list and its scrollbar.
  /// </summary>
  public int selectableAnswersIx = 1;
  public int selectablePistasIx = 11;
  public int selectableScrollPistasIx = 13;

  public Transform vsNavPanel;

  /// <summary>
  /// Index into spds of the item focused inside the active container. It is rewritten whenever a
  /// container picks its first visible item.
  /// </summary>
  public int ixOver = -1;

  /// <summary>
  /// Sprite list being navigated. PrepareNavSlv sets it and ResetDp clears it; SlvScroll checks it
  /// every step, so a reset stops a running animation.
  /// </summary>
  public SpriteListView slv = null;

  // todas las slv tienen el mismo selectable name
  [Space(10)]
  public int firstSlvSelctableIx = 2;
  /// <summary>
  /// Inclusive range of sprite-list selectables. CancelNavPistas and SpecialMovTo scan it downward
  /// to find the last active one. SlvToSelectableIx uses a fixed offset of 2, which matches the
  /// default first index.
  /// </summary>
  public int lastSlvSelctableIx = 7;
  
  /// <summary>
  /// Selectable indices of the s2s1 control and the answers zoom control, used as targets of move
  /// code 1009.
  /// </summary>
  public int s2s1SelctableIx;
  public int zoomAnswrsSelectableIx;

  /// <summary>
  /// Index into pageAnswers.slvs of slv, or -1.
  /// </summary>
  public int slvIx;
  /// <summary>
  /// Grid cell of each spds entry while the answer grid is active, filled by PrepareNavAnswrs.
  /// </summary>
  public V2i [] selectablesPos;

  /// <summary>
  /// Rebuilt each time a container is activated to hold that container's buttons; ixOver indexes
  /// it.
  /// </summary>
  public Selectable[] spds;//solo especiales
  /// <summary>
  /// Takes focus instead of a real control when not in d-pad mode, so no visible button stays
  /// selected.
  /// </summary>
  public Button btDummy;

  public ShowPopUp spop = null;

  /// <summary>
  /// Form whose own navigation Update runs while a "popForm" or "but" entry is active.
  /// ExternalFormActiv sets it, and ResetDp closes it if it is still active.
  /// </summary>
  public IDpSource dpform = null;
  #endregion DpNavigator


  #region GameCtrlr

  void Awake(){
  }


	/// <summary>
	/// Expects the hierarchy panel &gt; viewport &gt; content &gt; pages. It returns early, leaving
	/// earlier references in place, if the first two levels are missing or the content has no
	/// children. paneles is filled in child order, so page n of the strip is content child n.
	/// </summary>
	[ContextMenu("Inic Panel-ctrlr Game")]
	public override void Inic(){
    if (transform.childCount < 1){
      return;
    }
	  if (transform.GetChild(0).childCount < 1) {
      return;
	  }

    Transform tcontent = transform.GetChild(0).GetChild(0);

    panelRect = GetComponent<RectTransform>();//la unica q si se asigna en editor
    viewRect = transform.GetChild(0).GetComponent<RectTransform>();
    contentRect = tcontent.GetComponent<RectTransform>();

    numChildPanels = tcontent.childCount;
    if (numChildPanels <= 0) {return;}

    paneles = new RectTransform[numChildPanels];
    for (int n = 0; n < numChildPanels; n++){
      paneles[n] = tcontent.GetChild(n).GetComponent<RectTransform>();
    }

    // The ScrollPanel on this object is the page scroller used by NavToPag, GetPagActual and
    // SetPagActual.
    scrollCtrlr = GetComponent<ScrollPanel>();

	}

  /// <summary>
  /// Bundles the definition, answers and initial pistas from pageAnswers with the pistas state,
  /// counts and zoom from pageProps. It serializes them to JSON and hands the result to the player
  /// to store under the trimmed name.
  /// </summary>
  [ContextMenu("Save Game")]
  public void SaveActualGame(){
    fnameSaveGame = fnameSaveGame.Trim();
    string fname = fnameSaveGame == string.Empty ? "xx" : fnameSaveGame;
    string jscfg = new CfgStoredGame(fname, pageAnswers.gamedef, pageAnswers.gameAnswers, pageAnswers.gamePistasInic,
                                     pageProps.gpistas, pageProps.numPistas, pageProps.numMaxPistas, pageProps.numPistasAdic, pageProps.zoomX).ToJson();
    player.SaveCfgGameStoredToDisk(jscfg, fname);
  }

  /// <summary>
  /// Same snapshot as SaveActualGame, with the name fixed to "xx", returned instead of written.
  /// </summary>
  public string GetActualGameToJson(){
    string fname = "xx";
    string jscfg = new CfgStoredGame(fname, pageAnswers.gamedef, pageAnswers.gameAnswers, pageAnswers.gamePistasInic,
                                     pageProps.gpistas, pageProps.numPistas, pageProps.numMaxPistas, pageProps.numPistasAdic, pageProps.zoomX).ToJson();
    return jscfg;
  }

  /// <summary>
  /// A malformed string makes JsonUtility throw. The catch sends that case down the same path as a
  /// null result, so bad input only logs and returns.
  /// </summary>
  public void PlayStoredGame(string jscfg){
    CfgStoredGame cfg = null;
    try {
      cfg = JsonUtility.FromJson<CfgStoredGame>(jscfg);
    } catch (System.Exception) {
      cfg = null;
    }

    if (cfg == null){
      Debug.Log("PlayStoredGame >>  no es una cfg game valida");
      return;
    }

    player.PlayStoredGame(cfg);
  }

  [ContextMenu("Load Stored Game")]
  public void LoadStoredGame(){
    fnameSaveGame = fnameSaveGame.Trim();
    string fname = fnameSaveGame == string.Empty ? "xx" : fnameSaveGame;
    // The false argument goes through to the player's loader unchanged. A null return is treated
    // as an invalid config.
    CfgStoredGame cfg = player.LoadCfgGameStoredToDisk(fname, false);

    if (cfg == null){
      Debug.Log("PlayStoredGame >>  no es una cfg game valida");
      return;
    }

    player.PlayStoredGame(cfg);
  }

  public void SetPopUpComodinText(int qCost){
    // Shows the cost as a deduction, e.g. 3 becomes "- 3".
    txWoks.text = "- " + qCost.ToString();
  }

  public void SetPopUpPistaText(int qCost){
    // Writes the same "- n" text to both pistas cost labels.
    string tx = "- " + qCost.ToString();
    txWClueS1.text = tx;
    txWClue.text = tx;
  }

  #endregion GameCtrlr

  #region IpanelCtrlr

  public override int GetNumPags()
  {
    return numChildPanels;
  }

  public override int GetPagActual( ){
    return scrollCtrlr.ActualPosition();
  }


  public override void SetPagActual( int qPag)
  {
    // Jumps without animation. SetPagActualScroll below animates, and NavToPag chooses between the
    // two by whether the scroller is active.
    scrollCtrlr.JumpToScreen( qPag);
  }

  // solo se llama cuando se usa la dpad
  public void SetPagActualScroll( int qPag)
  {
    scrollCtrlr.ScrollToScreen( qPag);
  }

  /// <summary>
  /// Recomputes both pages, shows the central cockpit and forces page 0 in portrait when
  /// ModoPanelAnswers is 1. Unless app-level d-pad navigation owns input, it then resets navigation
  /// and focuses the page's first entry.
  /// </summary>
  public override void Ready()
  {
    // a este le avisan cuando ha cambiado el  iersaPrefab en modo vert
    pageAnswers.AnswersRecalcPanel();

    pageProps.RecalcScreenPos(true);

    player.ShowCpitCentral();


    // In portrait with answers mode 1 only page 0 is used, so any other position is scrolled back.
    if (player.isVertical && (player.ModoPanelAnswers == 1) && (scrollCtrlr.posScreen != 0)){
      NavToPag(0);
    }

    if(!player.dpaNavApp)  InicDp();

  }

  /// <summary>
  /// Same page-0 correction as Ready, callable at any time; skipped while this object is inactive
  /// in the hierarchy.
  /// </summary>
  public void RevisaModoPanel(){
    if (gameObject.activeInHierarchy && player.isVertical && (player.ModoPanelAnswers == 1) && (scrollCtrlr.posScreen != 0)){
      NavToPag(0);
    }
  }

  public override void End(){

  }

  public override void SetLang()
  {
    // Looks up each label's stored index in player.dicc1; labels with a negative index keep their
    // current text.
    for (int n = 0, ntot = LangTexts.Length; n < ntot; n++){
      if (LangTextsIds[n] >= 0) LangTexts[n].text = player.dicc1[LangTextsIds[n]];
    }
    pageProps.SetLang();

  }

  public override void CollectLang(List<string> collectLangArray){
    // Appends each label's current text unless it is already in the list, so equal texts across
    // panels share one entry whose position ResetIndexLang later records.
    for (int n = 0, ntot = LangTexts.Length; n < ntot; n++) {
      if(!collectLangArray.Contains(LangTexts[n].text)) collectLangArray.Add(LangTexts[n].text);
    }
    pageProps.CollectLang(collectLangArray);
  }

  public override void ResetIndexLang(List<string> collectLangArray)
  {
    int num = LangTexts.Length;
    // Rebuilds the index array from scratch, so afterwards its length matches LangTexts. A text
    // missing from the list gets -1 and is logged.
    LangTextsIds = new int[num];
    for (int n = 0; n < num; n++){
      int fix = collectLangArray.IndexOf(LangTexts[n].text);
      LangTextsIds[n] = fix;
      if(fix < 0 ) Debug.Log("ResetIndexLang >> texto no encontrado >> PnlCtrlGame >>  uiText: " + LangTexts[n].text + "  texto: " + LangTexts[n].text);
    }

    pageProps.ResetIndexLang(collectLangArray);
  }

  public override void CollectUiTexts()
  {
    pageProps.CollectUiTexts();
  }

  public override void SetUiTextIndexLang(List<string> langArray)
  {
    // Iterates LangTextsIds but indexes LangTexts with the same n, so the two arrays must have
    // equal length, as ResetIndexLang builds them.
    for (int n = 0, ntot = LangTextsIds.Length; n < ntot; n++){
      int ix = LangTextsIds[n];

      if(ix < 0 ) {
        Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts[n].name + "  texto: " + LangTexts[n].text);
      } else {
        LangTexts[n].text = langArray[ix];
      }
    }

    pageProps.SetUiTextIndexLang(langArray);
  }

  /// <summary>
  /// Only the pinch direction is used. Each call compares qZoom with the last value stored for the
  /// chosen target and applies 1.1 if it grew, 0.9 otherwise; starting from 1, readings 1.2 then
  /// 1.1 give 1.1 then 0.9. Page 1 always zooms the pageProps pistas.
  /// </summary>
  public override void SetTouchZoom(int qPag, float qZoom, Vector2 posTouch1, Vector2 posTouch2)
  {
    if (qPag == 0){
      // Threshold at 60% of the screen height, scaled by the cockpit's vertical scale. A pinch
      // whose higher touch is above it targets the answers; below it, the sprite lists, or
      // SetTouchZoomPstsS1 while s2enS1 is set.
      float limY = player.scnH * player.cpc.transform.GetComponent<RectTransform>().localScale.y * 0.6f;
      float maxY = Mathf.Max(posTouch1.y, posTouch2.y);

      if (player.isVertical){
        if (maxY > limY){
          float fz = qZoom > lastTouchZoomAnsw ? 1.1f : 0.9f;
          lastTouchZoomAnsw = qZoom;
          pageAnswers.SetTouchZoomAnsw(fz);
        } else if (panlAnswwersCtrlr.s2enS1){
          float fz = qZoom > lastTouchZoomPstsS1 ? 1.1f : 0.9f;
          lastTouchZoomPstsS1 = qZoom;
          pageAnswers.SetTouchZoomPstsS1(fz);
        } else {
          float fz = qZoom > lastTouchZoomSlvs ? 1.1f : 0.9f;
          lastTouchZoomSlvs = qZoom;
          pageAnswers.SetTouchZoomSlvs(fz);
        }
      } else if (maxY > limY){
        if (player.ModoPanelAnswers == 0){
          float fz = qZoom > lastTouchZoomAnsw ? 1.1f : 0.9f;
          lastTouchZoomAnsw = qZoom;
          pageAnswers.SetTouchZoomAnsw(fz);
        }
      } else if (panlAnswwersCtrlr.s2enS1){
        float fz = qZoom > lastTouchZoomPstsS1 ? 1.1f : 0.9f;
        lastTouchZoomPstsS1 = qZoom;
        pageAnswers.SetTouchZoomPstsS1(fz);
      } else if (player.ModoPanelAnswers == 0){
        float fz = qZoom > lastTouchZoomSlvs ? 1.1f : 0.9f;
        lastTouchZoomSlvs = qZoom;
        pageAnswers.SetTouchZoomSlvs(fz);
      }
    } else if (qPag == 1){
      float fz = qZoom > lastTouchZoomPsts ? 1.1f : 0.9f;
      lastTouchZoomPsts = qZoom;
      pageProps.SetTouchZoomPistas(fz);
    }
  }

  #endregion IpanelCtrlr

  public override bool GetPanelHorAllowModoExp(){
    return allowModoHorExp;
  }

  public override bool GetPanelHorModoExp(){
    return activeModoHorExp;
  }

  /// <summary>
  /// Returns the new state, or false with nothing changed when the mode is not allowed. A false
  /// result can therefore mean either case.
  /// </summary>
  public override bool SwitchPanelHorModoExp(){
    if (allowModoHorExp){
      activeModoHorExp = !activeModoHorExp;
      return activeModoHorExp;
    }
    return false;
  }

  public override bool SetPanelHorModoExp(bool onoff){
    if (allowModoHorExp){
      activeModoHorExp = onoff;
      return activeModoHorExp;
    }
    return false;
  }


  /// <summary>
  /// Lays the pages side by side in the content strip. With screenWidth 1080, rate 0.5, 2 pages,
  /// margin 20 and no overscan, content is 1080 wide and each page is 500 wide at x 20 and 560.
  /// With rate 1, pages are 1040 wide at 20 and 1100.
  /// </summary>
  public override void RecalcScreenPos(float screenWidth, bool esCambioOrientac = false)
  {

    ModoPagina mp = player.isVertical ? player.portratitModoPag:player.landscapeModoPag;
    panelRateOfScreen = (mp == ModoPagina.MpOcupaMedscr)? 1f: 0.5f;

    // rectPanel
    float height = panelRect.sizeDelta.y;
    // Only the root panel's width changes. Its current height is read first and, adjusted by
    // margin and overscan, reused for the viewport and the pages.
    panelRect.sizeDelta =new Vector2( screenWidth, height);

    // ajustar el viewport
    height = height - (player.isVertical? panelMarginY_ver:panelMarginY_hor)
             + (player.overscanH);

    viewRect.sizeDelta =new Vector2( screenWidth, height);

    // ajustar el content
    contentRect.sizeDelta = new Vector2(screenWidth * panelRateOfScreen * (float)(numChildPanels),
                                        height);

    // ajustar cada panel
    float marginX = player.isVertical? panelMarginX_ver:panelMarginX_hor;
    // Horizontal overscan shrinks the margin on both sides, so each page widens by twice
    // player.oversacnW.
    float mreal = marginX - player.oversacnW;
    float metot = 2f * mreal;
    for (int n = 0; n < numChildPanels; n++){
      // Each page keeps its own vertical anchored position.
      float posy = paneles[n].anchoredPosition.y;
      paneles[n].sizeDelta = new Vector2( screenWidth *panelRateOfScreen - metot, height);
      paneles[n].anchoredPosition = new Vector2( (float)n*screenWidth *panelRateOfScreen + mreal, posy);
    }


    // colcar la pag (ponr el nuevo numero de pags)
    scrollCtrlr.UpdateModoPag(numChildPanels, false, -1);

    // LSEP
    pageAnswers.RecalcScreenPos(esCambioOrientac);
    // LSP
    pageProps.RecalcScreenPos(false);    

  }




  // to rep posible sigout
	public override void Clean(){

    pgSupervAmswers.Clean();
    pgSupervProps.Clean();
	}


	public override void CleanMenuPanels(){

    pgSupervAmswers.CleanMenuPanels();
    pgSupervProps.CleanMenuPanels();
  }

  public void NoWarningLands(){
    showLandsWarning = false;
    goTurnLandscape.SetActive(false);
  }

  // Activar esta pantalla: mostrar elegibles de pagacturs
  void OnEnable(){

    // Enabling hands d-pad input back from the app navigator and clears all navigation state.
    // Focus is placed later, by InicDp or EnterDpa.
    Enable();

  }


  /// <summary>
  /// Clearing on disable hides selection frames, switches off the popup and closes an active form,
  /// so nothing stays open while the panel is hidden.
  /// </summary>
  void OnDisable(){

    // secpodria hacer este caso cuando se rechazan los tutos o se continua
    ResetDp();
  }

  /// <summary>
  /// Call this whenever s2enS1 changes, because dpaNavigation and dpaSelect read selectMovs and
  /// selectPags directly.
  /// </summary>
  public void UpdateModoS2S1(){

    if(panlAnswwersCtrlr.s2enS1) {
      selectMovs = selectMovsS2S1;
      selectPags = selectPagsS2S1;
    } else {
      selectMovs = selectMovsNorm;
      selectPags = selectPagsNorm;
    }
  
  }

  #region DpNavigator

  private void Enable(){
    
    player.dpaNavApp = false;
    ResetDp();
  }

  private void InicDp(){

    player.dpaNavApp = false;
    ResetDp();

    // Focus is placed through WaitAndSelect, a frame later, and only in d-pad mode.
    if(player.modeDpad) {
      ixSelectableActual = dpaIxFirstInPage();
      StartCoroutine(WaitAndSelect(ixSelectableActual));
    }
  }

  //on activation Unity needs a while to place buttons? 
  private IEnumerator WaitAndSelect(int ixSel){
    // A zero wait still suspends until a later frame before dpaSelect runs.
    yield return new WaitForSeconds(0.0f);
      dpaSelect(ixSel);
  }

  /// <summary>
  /// Returns to top-level navigation with nothing selected: frames hidden, both indices -1, scroll
  /// helper hidden, popup off, active form closed, sprite list cleared. Callers that keep the
  /// focused index save it first and restore it after, as dpaNavigationESC and the "but" submit do.
  /// </summary>
  public override void ResetDp(){
    ResetSelectablesImag();
    ixSelectableActivo = -1;
    ixSelectableActual = -1;

    vsActual = null;
    if(vsNavPanel != null) vsNavPanel.gameObject.SetActive(false);
    player.dpaNavActiva = false;
    if(spop != null) spop.SwitchOff();
    spop = null;

		if (dpform != null) {
			if (dpform.IsActive ()) {
				dpform.Close ();
			}
			dpform = null;
		}

    slv = null;
    slvIx = -1;
  }

  /// <summary>
  /// enterNav chooses which entry table dpaIxFirstInPage uses. An index outside selectables is
  /// ignored, and focus moves only in d-pad mode.
  /// </summary>
  public override void EnterDpa(int enterNav)
  {
    int ixSel = dpaIxFirstInPage(enterNav);
   int lls = selectables != null ? selectables.Length: 0;
    if (ixSel < 0 || ixSel >= lls) return;

    ixSelectableActual = ixSel;
    if(player.modeDpad) dpaSelect(ixSelectableActual);
  }

  /// <summary>
  /// Scrolls to the selectable's page first. In d-pad mode it then selects it and shows the frame
  /// for ixSelectableActual, which every caller has set to ix; otherwise the dummy button takes
  /// focus.
  /// </summary>
  private void dpaSelect(int ix){
   int lls = selectables != null ? selectables.Length: 0;
    if (ix < 0 || ix >= lls) return;

    int pag = player.isVertical? selectPags[ix].f: selectPags[ix].i;
    NavToPag(pag);

    ResetSelectablesImag();

    if(player.modeDpad) {
      selectables[ix].Select();
      SetSelectableImag(ixSelectableActual);
    }
    else {
      if(btDummy != null) btDummy.Select();
    }
  }

  /// <summary>
  /// Same page move as dpaSelect, without changing focus or frames.
  /// </summary>
  private void ChkAndUpdatePagSelectable(int ix){
   int lls = selectables != null ? selectables.Length: 0;

    if (ix < 0 || ix >= lls) return;

    int pag = player.isVertical? selectPags[ix].f: selectPags[ix].i;
    NavToPag(pag);
  }

  /// <summary>
  /// The page is the scroller position in portrait, but 0 in landscape and in portrait with
  /// ModoPanelAnswers 1. enterMov 0 picks the plain table, 99 the 99 table, anything else the R
  /// table. The entry counts only if its page matches: hSelectIx[0] = 4 with selectPags[4].i = 0
  /// gives 4, with .i = 1 gives 0, and every failure returns 0.
  /// </summary>
  private int dpaIxFirstInPage(int enterMov = 0){
    int pag = scrollCtrlr.posScreen; 

    //si es directo y no hay otros paneles activos
    if(!player.isVertical) pag = 0;

    if(player.isVertical && (player.ModoPanelAnswers == 1)) 
      pag = 0;    

    int[] vix = player.isVertical? 
          (enterMov == 0? vSelectIx : enterMov == 99? vSelectIx99: vSelectIxR):
          (enterMov == 0? hSelectIx : enterMov == 99? hSelectIx99: hSelectIxR);

   int lls = vix != null? vix.Length: 0;
    if (pag < 0 || pag >= lls) {return 0;}

   int lls2 = selectables != null ? selectables.Length: 0;

    int ixSel = vix[pag];

    if (ixSel < 0 || ixSel >= lls2) {return 0;}

    int pag2 = player.isVertical? selectPags[ixSel].f: selectPags[ixSel].i;

    if (pag2 == pag){
      return ixSel;
    } 

    return 0;

  }

  /// <summary>
  /// A negative target becomes 0 and one above scrollCtrlr.screens becomes the last page. The move
  /// happens only if the target differs from the current page or was adjusted; it animates when the
  /// scroller is active in the hierarchy and jumps otherwise.
  /// </summary>
  public void NavToPag(int qPag){

    if(scrollCtrlr == null) return;

    int tot = scrollCtrlr.screens;
    int actual = scrollCtrlr.posScreen;

    bool canodt = false;

    if (qPag > tot){
      qPag = tot - 1;
      canodt = true;
    }

    if (qPag < 0) {
      qPag = 0;
      canodt = true;
    }

    if(qPag != actual) canodt = true;

    if (canodt){
      if(scrollCtrlr.gameObject.activeInHierarchy) scrollCtrlr.ScrollToScreen(qPag);
      else scrollCtrlr.JumpToScreen(qPag);
    }
  }

  // acciones externas que obligan a ilumiar las selecciones en la pantlla de juego
  public void ExternalFormActiv(string qSelectableName, IDpSource idpForm)
  {
    // Makes the named selectable the active entry with idpForm as its form, so Update forwards
    // input to the form while it stays active. An unknown name changes nothing beyond turning off
    // app navigation.
    if(player.dpaNavApp) player.dpaNavApp = false;

   int lls = selectables != null ? selectables.Length: 0;
    for (int n = 0; n < lls; n++){
      if(selectables[n] != null && selectables[n].name == qSelectableName){
        ResetDp();
        player.dpaNavActiva = true;
        dpform = idpForm;
        ixSelectableActual = n;
        ixSelectableActivo = n;
        break;
      }
    }
  }

  public void ExternalSelectBut(string qSelectableName){

    // Moves focus to the named selectable without activating it. The reset is skipped for
    // "popForm" entries so that an open dpform is not closed; selection frames are not redrawn
    // here.
    if(player.dpaNavApp) player.dpaNavApp = false;

    int lls = selectables != null ? selectables.Length: 0;
    for (int n = 0; n < lls; n++){
      if(selectables[n] != null && selectables[n].name == qSelectableName){

        if (seelctTypes[n] != "popForm"){
          ResetDp();
        }

        ixSelectableActual = n;
        if(player.modeDpad) {
          selectables[ixSelectableActual].Select();
        }
        else {
          if(btDummy != null) btDummy.Select();
        }
        break;
      }
    }
  }

  // esta secuencia vale para todas las acciones delector
  // con esto, se elimina el problema detectado en hp-s2s1
  public void ExternalSelectActiv(string qSelectableName){

    // The match is handled two frames later by WaitToProcessExternalActiv, which toggles the
    // selectable between active and plain focus.
    if(player.dpaNavApp) player.dpaNavApp = false;

    int lls = selectables != null ? selectables.Length: 0;
    for (int n = 0; n < lls; n++){
      if(selectables[n] != null && selectables[n].name == qSelectableName){
        StartCoroutine(WaitToProcessExternalActiv(n));
        break;
      }
    }
  }

  // si no lo hace de esta forma, se muestran movimientos eraticos del panel
  private IEnumerator WaitToProcessExternalActiv(int ixs)
  {
    // Two zero waits let two frames pass before the state is read and changed.
    yield return new WaitForSeconds(0f);
    yield return new WaitForSeconds(0f);

    // If either index differs from ixs, the selectable is activated; when both already equal ixs,
    // the call returns it to plain focus.
    if(ixSelectableActual != ixs || ixSelectableActivo != ixs) {
      ixSelectableActual = ixs;
      SetSelectableActivo(ixs);
    }
    else if(ixSelectableActual == ixs || ixSelectableActivo == ixs) {
      DesSelectableActivo(ixs);
    }
  }

  /// <summary>
  /// Starts with ResetDp, then scrolls to the selectable's page. For container tags it starts the
  /// matching Prepare coroutine, which fills spds and sets both indices a frame later; until then
  /// ixSelectableActivo stays -1 and Update uses top-level navigation. ixOpc of 0 or more is the
  /// item to focus inside the container.
  /// </summary>
  private void SetSelectableActivo(int ixSelectable, int ixOpc = -1){
    ResetDp();

    if (ixSelectable >= 0) {

      ChkAndUpdatePagSelectable(ixSelectable);

      if (seelctTypes[ixSelectable] == "subPanel-pistas"){
        player.dpaNavActiva = true;
        StartCoroutine(PrepareNavPistas(ixSelectable, ixOpc));
      } else if (seelctTypes[ixSelectable] == "subPanel-slv"){
        player.dpaNavActiva = true;
        StartCoroutine(PrepareNavSlv(ixSelectable, ixOpc));
      } else if (seelctTypes[ixSelectable] == "subPanel-answ"){
        player.dpaNavActiva = true;
        StartCoroutine(PrepareNavAnswrs(ixSelectable, ixOpc));
      } else if (seelctTypes[ixSelectable] == "vscroll"){
        player.dpaNavActiva = true;
        StartCoroutine(PrepNavVscroll(ixSelectable));
      } else if (seelctTypes[ixSelectable] == "spop"){
        player.dpaNavActiva = true;
      }
    }
  }

  /// <summary>
  /// Leaves the container and refocuses the same selectable at top level. An out-of-range index
  /// falls back to the page's first entry.
  /// </summary>
  private void DesSelectableActivo(int ixSelectable){

    ResetDp();

    ixSelectableActual = ixSelectable;

    int lls = selectables != null ? selectables.Length: 0;
    if(ixSelectableActual < 0 || ixSelectableActual >= lls) ixSelectableActual = dpaIxFirstInPage();
    dpaSelect(ixSelectableActual);
  }

  /// <summary>
  /// The Cancel methods use this only while the object is active, since Unity cannot start a
  /// coroutine on an inactive object; otherwise they call DesSelectableActivo directly.
  /// </summary>
  private IEnumerator WaitAndDesActiv(){
    yield return new WaitForSeconds(0.0f);
    DesSelectableActivo(ixSelectableActual);
  }


  /// <summary>
  /// Nothing runs while app-level navigation owns input, and the VR sponsor panel's navigation
  /// takes over while it is shown. Otherwise top-level navigation runs when no container is active,
  /// or the handler for the active tag. "popForm" and "but" forward to dpform while it is active
  /// and drop back to plain focus once it closes.
  /// </summary>
  void Update(){

    if(player.dpaNavApp) return;


    // ojo al vr
    if(panlAnswwersCtrlr.rtPanelSponsorVr.gameObject.activeInHierarchy){
      panlAnswwersCtrlr.dpaVideoVrNavigation();
      return;
    }

    // lo normal
    if (ixSelectableActivo < 0) {
      dpaNavigation();
    } else {
     int lls = seelctTypes != null? seelctTypes.Length:0;
      if (ixSelectableActivo >= 0 && ixSelectableActivo < lls){
        if (seelctTypes[ixSelectableActivo] == "vscroll"){
          dpaNavVscroll();
        } else  if (seelctTypes[ixSelectableActivo] == "subPanel-pistas"){
          dpaNavPistas();
        } else  if (seelctTypes[ixSelectableActivo] == "subPanel-slv"){
          dpaNavSlv();
        } else  if (seelctTypes[ixSelectableActivo] == "subPanel-answ"){
          dpaNavAnswrs();
        } else  if (seelctTypes[ixSelectableActivo] == "popForm"){
          if(dpform != null && dpform.IsActive()){
            dpform.dpaNavigation();
          } else {
            DesSelectableActivo(ixSelectableActivo);
          }
        } else  if (seelctTypes[ixSelectableActivo] == "but"){
          if(dpform != null && dpform.IsActive()){
            dpform.dpaNavigation();
          } else {
            DesSelectableActivo(ixSelectableActivo);
          }
        }
      }
    }

    // el warning de landscape: 
    if(showLandsWarning) {
      // Refreshed every frame except when the VR branch returned early.
      if(player.isVertical && player.totUserPtosCto == 0 && player.cfgActual.gameCircuitActual.qCto == 0)
        goTurnLandscape.SetActive(true);
      else 
        goTurnLandscape.SetActive(false);
    }
  }

  /// <summary>
  /// Plays the popup-off sound and clears state but keeps the focused index, so later top-level
  /// moves continue from it. fromNav is passed to the player's cockpit navigation.
  /// </summary>
  private void dpaNavigationESC(int fromNav = 0){
    player.PlayAudioHud(player.popupOff);
    player.dpaNavActiva = false;
    int ixh = ixSelectableActual; 
    ResetDp();

    ixSelectableActual = ixh; 

    player.PrepNavCpit(fromNav);
  }

  /// <summary>
  /// Frames are parallel to selectables, so frame n belongs to selectable n; null frames are
  /// skipped.
  /// </summary>
  private void ResetSelectablesImag(){
   int lls = seelectsImgs != null? seelectsImgs.Length:0;
    for (int n = 0; n < lls; n++){
      if(seelectsImgs[n] != null) seelectsImgs[n].gameObject.SetActive(false);
    }
  }
  private void SetSelectableImag(int ixSel){
    int lls = seelectsImgs != null? seelectsImgs.Length:0;
    if (ixSel < 0 || ixSel >= lls || seelectsImgs[ixSel] == null) return;

    seelectsImgs[ixSel].gameObject.SetActive(true);
  }

  /// <summary>
  /// Container tags for answers and sprite lists count as available when their parent is active in
  /// the hierarchy. "but" also needs an enabled Button and interactable state; every other tag
  /// needs the object active and interactable.
  /// </summary>
  private bool IsSelectableActivo(int ixSel){
   int lls = selectables != null? selectables.Length:0;
    if (ixSel >= 0 && ixSel < lls){
      if (seelctTypes[ixSel] == "subPanel-answ"){
        if(selectables[ixSel].transform.parent.gameObject.activeInHierarchy) return true;
      } else  if (seelctTypes[ixSel] == "subPanel-slv"){
        if(selectables[ixSel].transform.parent.gameObject.activeInHierarchy) return true;
      } else  if (seelctTypes[ixSel] == "but"){
        if(selectables[ixSel].gameObject.activeInHierarchy && selectables[ixSel].GetComponent<Button>().enabled && selectables[ixSel].IsInteractable()) return true;
      } else {
        if(selectables[ixSel].gameObject.activeInHierarchy && selectables[ixSel].IsInteractable()) return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Reads one input code. 99 does nothing; a negative code refreshes highlight colors and is then
  /// negated; 0 leaves for cockpit navigation. 1 to 4 move by the lf, ri, up and dn entries, and 5
  /// submits or activates the focused selectable according to its tag.
  /// </summary>
  private void dpaNavigation(){
    int mov = player.DpaInput();

    if (mov == 99) {return;}

    if (mov < 0) {mov = - mov; UpdateHiColor();}

    if (mov == 0){
      dpaNavigationESC(0);
      return;
    }

   int lls = selectables != null ? selectables.Length: 0;

    if (lls == 0) {return;}

    // With no valid focus, the first move only places focus on the page's first entry.
    if (ixSelectableActual < 0 || ixSelectableActual >= lls){
      ixSelectableActual = dpaIxFirstInPage();
      if(player.modeDpad) dpaSelect(ixSelectableActual);
      return;
    }

   int lls2 = selectMovs != null ? selectMovs.Length: 0;

    if (mov == 1){
      player.PlayAudioHud(player.click);
      // Follows the move chain for up to 16 hops, passing over entries IsSelectableActivo rejects;
      // if none qualifies, focus ends on the 16th target. Indices outside selectMovs step by one
      // instead, wrapping from 0 or below to the last selectable.
      for (int n = 0; n < 16; n++){

        if(ixSelectableActual >= 0 && ixSelectableActual < lls2){
          int vix = selectMovs[ixSelectableActual].lf;
          ixSelectableActual = vix < 1000? vix: SpecialMovTo(ixSelectableActual, vix);
        } else {
          if (ixSelectableActual <= 0) ixSelectableActual = lls - 1;
          else ixSelectableActual--;
        }

        if(IsSelectableActivo(ixSelectableActual)) break;
      }
      dpaSelect(ixSelectableActual);
    } else if (mov == 2){
      player.PlayAudioHud(player.click);
      for (int n = 0; n < 16; n++){

        if(ixSelectableActual >= 0 && ixSelectableActual < lls2){
          int vix = selectMovs[ixSelectableActual].ri;
          ixSelectableActual = vix < 1000? vix: SpecialMovTo(ixSelectableActual, vix);
        } else {
          if (ixSelectableActual >= lls - 1) ixSelectableActual = 0;
          else ixSelectableActual++;
        }

        if(IsSelectableActivo(ixSelectableActual)) break;
      }
      dpaSelect(ixSelectableActual);
    } else if (mov == 3){
      player.PlayAudioHud(player.click);
      for (int n = 0; n < 16; n++){

        if(ixSelectableActual >= 0 && ixSelectableActual < lls2){
          int vix = selectMovs[ixSelectableActual].up;
          // On up, -1 and -2 leave toward cockpit navigation with codes 0 and 1; -3 uses 0 in
          // portrait and 1 in landscape.
          if(vix == -1) {dpaNavigationESC(0);return;}
          if(vix == -2) {dpaNavigationESC(1);return;}
          if(vix == -3) {dpaNavigationESC(player.isVertical? 0: 1);return;}

          ixSelectableActual = vix < 1000? vix: SpecialMovTo(ixSelectableActual, vix);
        } else {
          if (ixSelectableActual <= 0) ixSelectableActual = lls - 1;
          else ixSelectableActual--;
        }

        if(IsSelectableActivo(ixSelectableActual)) {
          break;
        } 
      }
      dpaSelect(ixSelectableActual);
    } else if (mov == 4){
      player.PlayAudioHud(player.click);
      for (int n = 0; n < 16; n++){

        if(ixSelectableActual >= 0 && ixSelectableActual < lls2){
          int vix = selectMovs[ixSelectableActual].dn;
          ixSelectableActual = vix < 1000? vix: SpecialMovTo(ixSelectableActual, vix);
        } else {
          if (ixSelectableActual >= lls - 1) ixSelectableActual = 0;
          else ixSelectableActual++;
        }

        if(IsSelectableActivo(ixSelectableActual)) break;
      }

      dpaSelect(ixSelectableActual);
    }

    // After any move the selection frame follows the focused index.
    if(ixSelectableActual >= 0 && ixSelectableActual < lls){
      ResetSelectablesImag();
      SetSelectableImag(ixSelectableActual);
    }


    if (mov == 5) {

      player.PlayAudioHud(player.click);

      if(ixSelectableActual < 0 || ixSelectableActual >= lls) ixSelectableActual = dpaIxFirstInPage();

      if(ixSelectableActual >= 0 && ixSelectableActual < lls){

        // With no UI selection, submit only restores focus. When a different object is selected
        // than the tracked one, submit only refocuses the tracked one, so the d-pad never triggers
        // a stray selection.
        if(EventSystem.current.currentSelectedGameObject == null)
          dpaSelect(ixSelectableActual);
        else if (EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject){

          if(ixSelectableActual >= 0 && ixSelectableActual < lls){
            if (seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop"){
              int lastIxS = ixSelectableActual;
              ExecuteEvents.Execute (selectables[ixSelectableActual].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
              ixSelectableActual = lastIxS;
              SetSelectableActivo(ixSelectableActual);
            } else  if (seelctTypes[ixSelectableActual] == "spop"){
              ExecuteEvents.Execute (selectables[ixSelectableActual].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
            } else  if (seelctTypes[ixSelectableActual] == "sform"){
              ExecuteEvents.Execute (selectables[ixSelectableActual].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
            } else  if (seelctTypes[ixSelectableActual] == "popForm"){
              ExecuteEvents.Execute (selectables[ixSelectableActual].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
            } else  if (seelctTypes[ixSelectableActual] == "subPanel-pistas"){
              SetSelectableActivo(ixSelectableActual);
            } else  if (seelctTypes[ixSelectableActual] == "subPanel-slv"){
              SetSelectableActivo(ixSelectableActual);
            } else  if (seelctTypes[ixSelectableActual] == "subPanel-answ"){
              SetSelectableActivo(ixSelectableActual);
            } else  if (seelctTypes[ixSelectableActual] == "but"){
              // A plain button clears navigation state, keeping its index, before it receives the
              // submit, so whatever it opens starts from clear state.
              int lastIxS = ixSelectableActual;
              ResetDp();
              ixSelectableActual = lastIxS;
              ExecuteEvents.Execute (selectables[lastIxS].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
            }
          }

        }else{
          Debug.Log (" return  en selectable que no es el activo");
          dpaSelect(ixSelectableActual);
        }
      }
    }
  }

  /// <summary>
  /// If the scrollbar's parent ScrollPanel has a dpaNavPanel, that panel's buttons become spds and
  /// up, down and submit move between and press them. Without it, up and down nudge the scroll
  /// position directly. The initial item is the third button when there are more than two, else the
  /// second, else the first.
  /// </summary>
  private IEnumerator PrepNavVscroll(int ixSelectable)
  {
    yield return new WaitForSeconds(0.0f);

    // The scrollbar's parent must carry the ScrollRect and ScrollPanel. If either is missing,
    // dpaNavVscroll deactivates on its first frame.
    vsActual = selectables[ixSelectable].gameObject.GetComponent<Scrollbar>();
    vsScrollRect = selectables[ixSelectable].transform.parent.GetComponent<ScrollRect>();
    vsScrolPanel = selectables[ixSelectable].transform.parent.GetComponent<ScrollPanel>(); 
    vsNavPanel = vsScrolPanel != null ? vsScrolPanel.dpaNavPanel: null;

    if(vsNavPanel != null) {
      vsNavPanel.gameObject.SetActive(true);
      int noff = 0;
      Button[] bbs = vsNavPanel.GetComponentsInChildren<Button>();
      spds = new Selectable[bbs.Length];
      for (int n = 0, ntot = bbs.Length; n < ntot; n++)
      {
        spds [n] = bbs [n];
        noff++;
      }
      Debug.Log("PrepNavVscroll >> num elements: " + noff.ToString());
    } else {
      spds = null;
    }

      ixSelectableActivo = ixSelectable;
      ixSelectableActual = ixSelectable;

      int lls = spds != null? spds.Length:0;
      ixOver = lls > 2 ? 2: (lls > 1 ? 1: 0);
      if(ixOver >= 0 && ixOver < lls) spds[ixOver].Select();

  }

  /// <summary>
  /// Code 1 goes to the pistas container when s2enS1 is off; codes 0 and 2, and 1 otherwise, return
  /// to top-level focus. Without a nav panel, 3 and 4 move by 0.1 of the normalized position
  /// clamped to 0..1. Submit at 0.99 or more (the top) jumps to 0 (the bottom), otherwise to 1.
  /// </summary>
  private void dpaNavVscroll(){

    // ojo:solo para debug
    if(vsActual == null || vsScrollRect == null || vsScrolPanel == null){
      DesSelectableActivo(ixSelectableActual);
      return;
    }

    int mov = player.DpaInput();

    if (mov == 99) {return;}

    if (mov < 0) {mov = - mov; UpdateHiColor();}

    if (mov == 0){
        //tocho
      player.PlayAudioHud(player.click);
      CancelVscroll(ixSelectableActual);
      return;
    }


    if(mov == 1){
      player.PlayAudioHud(player.click);
      CancelVscroll(ixSelectableActual, 1);
      return;
    }

    if(mov == 2){
      player.PlayAudioHud(player.click);
      CancelVscroll(ixSelectableActual, 2);
      return;
    }

    if(mov == 3){

      player.PlayAudioHud(player.click);

      if(vsNavPanel != null){

        int lls = spds != null? spds.Length:0;
        if(ixOver > 0) ixOver--;
        if(ixOver >= 0 && ixOver < lls) spds[ixOver].Select();

      }else{

        float vscrActual = vsScrollRect.normalizedPosition.y;
        float vscrTo = vscrActual + 0.1f;

        vsScrolPanel.FreeScrollTo( Mathf.Clamp01(vscrTo));
      }

    } else if (mov == 4){
      player.PlayAudioHud(player.click);


      if(vsNavPanel != null){

        int lls = spds != null? spds.Length:0;
        if(ixOver < spds.Length - 1) ixOver++;
        if(ixOver >= 0 && ixOver < lls) spds[ixOver].Select();

      }else{

        float vscrActual = vsScrollRect.normalizedPosition.y;
        float vscrTo = vscrActual - 0.1f;

        vsScrolPanel.FreeScrollTo( Mathf.Clamp01(vscrTo));
      }

    } else if (mov == 5){
      player.PlayAudioHud(player.click);


      if(vsNavPanel != null){

        int lls = spds != null? spds.Length:0;
        if(ixOver >= 0 && ixOver < lls) ExecuteEvents.Execute (spds[ixOver].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);

      }else{

        float vscrActual = vsScrollRect.normalizedPosition.y;

        if(vscrActual >= 0.99f && vscrActual < 1.1f){
          vsScrolPanel.FreeScrollTo( Mathf.Clamp01(0f));
        } else {
          vsScrolPanel.FreeScrollTo( Mathf.Clamp01(1f));
        }

      }

    }
  }

  /// <summary>
  /// Scrolls the pageProps area: 0 and 1 move up by the large and small step, 2 and 3 down, -1 to
  /// the top, 9 to the bottom; other codes keep the position. The small step is 10% of the
  /// scrollable height bounded to minScrollDeta1..maxScrollDeta1 pixels: 600 px gives 100/600 ≈
  /// 0.167 and 3000 px gives 200/3000 ≈ 0.067. The large step is 0.2, or the small step if larger.
  /// </summary>
  public void Vscroll(int qScroll){

    // ojo:solo para debug
    if(vsActual == null || vsScrollRect == null || vsScrolPanel == null){
      if(gameObject.activeInHierarchy)  StartCoroutine(WaitAndDesActiv());
      else  DesSelectableActivo(ixSelectableActual);
      return;
    }

    float deltaIni = 0.1f;
    float deltaIni2 = 0.2f;

    // fuerzo el delta inicial: fila = 100 pixels ≅(150 > 100)
    float totPH = pageProps.contentRect.rect.height;
    float paneHeig = pageProps.viewPortRect.rect.height;

    float totPHSnd = totPH - paneHeig;

    // When the content fits the viewport there is no adjustment, and the steps stay 0.1 and 0.2.
    if(totPHSnd > 0){
      float delta1 = totPHSnd*deltaIni;

      if(delta1 < minScrollDeta1){//100
        deltaIni = minScrollDeta1 / totPHSnd;
      }
      if(delta1 > maxScrollDeta1){//200
        deltaIni = maxScrollDeta1 / totPHSnd;
      }

      if(deltaIni2 < deltaIni) deltaIni2 = deltaIni;

    }

    float vscrActual = vsScrollRect.normalizedPosition.y;

    float vscrTo = vscrActual;

    // 0 UP_2  1 UP_1  2 DOWN_1 3 DOWN_2
    if(qScroll == 0){ // UP_2
      vscrTo = vscrActual + deltaIni2;
    } else if(qScroll == 1){//UP_1
      vscrTo = vscrActual + deltaIni;
    } else if(qScroll == 2){//DOWN_1
      vscrTo = vscrActual - deltaIni;
    } else if(qScroll == 3){//DOWN_2
      vscrTo = vscrActual - deltaIni2;
    } else if(qScroll == -1){// ini 
      vscrTo = 1f; // en el 000 de slider para y empieza el panel
    } else if(qScroll == 9){// final 
      vscrTo = 0f; // en el 100 de slider para y empieza el panel
    }

    float vscrTofinal = Mathf.Clamp01(vscrTo);

    Debug.Log("Vscroll >>  normalizedPosActual: " + vscrActual + "  normalizedDesired: " + vscrTo + "  clampDesired:" + vscrTofinal);

    vsScrolPanel.FreeScrollTo(vscrTofinal); // mejor asi, menos propensos a errores y tiene la promo
  }

  private void CancelVscroll(int ixSelect, int movTo = 0){

    // Only code 1 with s2enS1 off moves to the pistas container. Everything else returns to
    // top-level focus, deferred a frame when the object is active.
    if(!panlAnswwersCtrlr.s2enS1 && (movTo == 1)){
      SetSelectableActivo(selectablePistasIx);
    } else {
      if(gameObject.activeInHierarchy)  StartCoroutine(WaitAndDesActiv());
      else DesSelectableActivo(ixSelect);
    }
  }

  /// <summary>
  /// Collects every Button under the pageProps content, inactive ones included, then focuses either
  /// the first visible item or the one given by ixOpc.
  /// </summary>
  private IEnumerator PrepareNavPistas(int ixSelectable, int ixOpc = -1)
  {
    yield return new WaitForSeconds(0.0f);

    Transform tContent = pageProps.contentTransf; 

    spds = null; // no selectables now

    // solo para debug
    if(tContent != null ) {
      int noff = 0;
      Button[] bbs = tContent.GetComponentsInChildren<Button>(true);
      spds = new Selectable[bbs.Length];
      for (int n = 0, ntot = bbs.Length; n < ntot; n++)
      {
        spds [n] = bbs [n];
        noff++;
      }
      Debug.Log("tContent >> num elements: " + noff.ToString());
    }

      ResetSelectablesImag();

      ixSelectableActivo = ixSelectable;
      ixSelectableActual = ixSelectable;

      if(ixOpc < 0)DpaPistasSelect(DpaPistasFirstVisible());
      else {
        ixOver = ixOpc;
        DpaPistasSelect(ixOpc);
      }
  }

  /// <summary>
  /// When the pistas container is already active, only the inner focus moves. Otherwise the first
  /// "subPanel-pistas" entry is activated with ixOpc as its initial item, and with no such entry
  /// nothing happens.
  /// </summary>
  public void ExternalPistasSel(int ixOpc){
    int lls = selectables != null ? selectables.Length: 0;
    int ix = ixSelectableActivo;
    if (ix >= 0 && ix < lls && seelctTypes[ix] == "subPanel-pistas"){
      if(ixOver != ixOpc){
        ixOver = ixOpc;
        DpaPistasSelect(ixOpc);
      }
    } else {// lo activo
      ix = -1;
      for (int n = 0; n < lls; n++){
        if (seelctTypes[n] == "subPanel-pistas"){
          ix = n;
          break;
        }
      }

      if(ix >= 0) {
        ixSelectableActual = ix;
        SetSelectableActivo(ixSelectableActual, ixOpc);
      }
    }
  }

  private void CancelNavPistas(int ixSelect, int movTo = 0){

    // With s2enS1 off, code 1 goes to the last active sprite list (scanning down from
    // lastSlvSelctableIx, defaulting to the first) and code 2 to the pistas scrollbar. Any other
    // case returns to top-level focus.
    if(!panlAnswwersCtrlr.s2enS1){

      if(movTo == 1){
          // El ixSelectableActual debe ser el primero visible de los slv sel
          int ixs = firstSlvSelctableIx;
          for (int n = lastSlvSelctableIx; n >= firstSlvSelctableIx; n--)
          {
            if(IsSelectableActivo(n)){
              ixs = n;
              break;
            }
          }

          ixSelectableActual = ixs;
          SetSelectableActivo(ixSelectableActual);
          return;
      } else if(movTo == 2){
        SetSelectableActivo(selectableScrollPistasIx);
        return;
      }
    }

    if(gameObject.activeInHierarchy)  StartCoroutine(WaitAndDesActiv());
    else DesSelectableActivo(ixSelect);
  }

  private void DpaPistasSelect(int ix){

    int lls = spds != null? spds.Length:0;

    // Scrolls before selecting so the item is on screen when it gets focus.
    if (player.modeDpad && ix >= 0 && ix < lls) {
      DpaPistasScrollVisible(ix);
      spds[ix].Select();
    }
    else {
      if(btDummy != null) btDummy.Select();
    }
  }

  /// <summary>
  /// Works in content-local y, where the window is ymin..ymin + viewport with ymin = (content −
  /// viewport) × normalized − content. With content 1000 and viewport 400 that is -400..0 at
  /// normalized 1 and -1000..-600 at 0. Returns, and stores in ixOver, the first item whose top is
  /// at or below the window top or that spans the window, else 0.
  /// </summary>
  private int DpaPistasFirstVisible(){

    ixOver = 0;

    // in pixels
    float totPH = pageProps.contentRect.rect.height;
    float paneHeig = pageProps.viewPortRect.rect.height;
    float ymintotPH = (totPH - paneHeig)*pageProps.scroll.normalizedPosition.y - totPH;
    float ymaxtotPH =  ymintotPH + paneHeig;

    int lls = spds != null? spds.Length:0;

    for (int n = 0; n < lls; n++)
    {
      Transform spdtr = spds[n].transform;
      RectTransform rectSpt = spdtr.GetComponent<RectTransform>();
      float spY = spdtr.localPosition.y; 
      float spY2 = spY - rectSpt.rect.height; 
      if (spY <= ymaxtotPH){
        ixOver = n;
        break;
      } else if (spY > ymaxtotPH && spY2 < ymintotPH){
        ixOver = n;
        break;
      } 
    }

    return ixOver;
  }

  /// <summary>
  /// An item whose top is above the window is scrolled to sit scroll_margin below the window top;
  /// one whose bottom is below is scrolled to sit scroll_margin above the window bottom. With
  /// content 1000, viewport 400, window -400..0 and an item from -700 to -800, margin 70 gives
  /// -870, i.e. normalized (−870 + 1000) / 600 ≈ 0.217, window -870..-470.
  /// </summary>
  private void DpaPistasScrollVisible(int ix){

    int lls = spds != null? spds.Length:0;

    if (!player.modeDpad || ix < 0 || ix >= lls) return;

    // in pixels
    float totPH = pageProps.contentRect.rect.height;
    float paneHeig = pageProps.viewPortRect.rect.height;


    Transform spdtr = spds[ix].transform;
    RectTransform rectSpt = spdtr.GetComponent<RectTransform>();
    float spY = spdtr.localPosition.y; 
    float spY2 = spY - rectSpt.rect.height; 

    float ymintotPH = (totPH - paneHeig)*pageProps.scroll.normalizedPosition.y - totPH;
    float ymaxtotPH =  ymintotPH + paneHeig;

    float vscrTo;

    if (spY > ymaxtotPH) {
      vscrTo = spY - paneHeig + scroll_margin;
      float vscrToTotalized = (vscrTo + totPH)/( totPH - paneHeig);
      pageProps.scrollpanel.FreeScrollTo(vscrToTotalized);
    } else if (spY2 < ymintotPH) {
      vscrTo = spY2 - scroll_margin;
      float vscrToTotalized = (vscrTo + totPH)/(totPH - paneHeig);
      pageProps.scrollpanel.FreeScrollTo(vscrToTotalized);
    }
    
  }

  /// <summary>
  /// An empty list deactivates at once. Codes 0, 1 and 2 hand off through CancelNavPistas; 3 and 4
  /// step ixOver by one without wrapping; 5 submits the focused button.
  /// </summary>
  private void dpaNavPistas(){

    int lls = spds != null? spds.Length:0;

    if(lls == 0) {
      DesSelectableActivo(ixSelectableActual);
      return;
    }

    int mov = player.DpaInput();

    if (mov == 99) {return;}

    if (mov < 0) {mov = - mov; UpdateHiColor();}

    if (mov == 0){
        //tocho
      player.PlayAudioHud(player.click);
      CancelNavPistas(ixSelectableActual);
    }
    if(mov == 1){
      player.PlayAudioHud(player.click);
      CancelNavPistas(ixSelectableActual, 1);
    }
    if(mov == 2){
      player.PlayAudioHud(player.click);
      CancelNavPistas(ixSelectableActual, 2);
    }


    // An out-of-range ixOver is first reset to the first visible item.
    if(ixOver < 0 || ixOver >= lls) DpaPistasSelect(DpaPistasFirstVisible());

    if (mov == 3){

      player.PlayAudioHud(player.click);

      if(ixOver > 0) ixOver--;

      if(ixOver >= 0 && ixOver < lls) DpaPistasSelect(ixOver);

    } else if (mov == 4){
      player.PlayAudioHud(player.click);

      if(ixOver < spds.Length - 1) ixOver++;

      if(ixOver >= 0 && ixOver < lls) DpaPistasSelect(ixOver);

    } else if (mov == 5){
      // tocho 
      player.PlayAudioHud(player.click);
      if(ixOver >= 0 && ixOver < lls)  ExecuteEvents.Execute (spds[ixOver].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
    }


  }

  #region DpSlv
  /// <summary>
  /// Maps the selectable to a sprite list by the fixed offset. A result outside pageAnswers.slvs
  /// leaves slv and spds null with ixSelectableActivo at -1, so top-level navigation continues.
  /// Only active buttons are collected, unlike the pistas list.
  /// </summary>
  private IEnumerator PrepareNavSlv(int ixSelectable, int ixOpc = -1)
  {
    yield return new WaitForSeconds(0.0f);

    slvIx = SelectableIxToSlvIx(ixSelectable);
    int sll = pageAnswers.slvs.Length;
    if(slvIx < 0 || slvIx >= sll) {
      slvIx = -1;
      slv = null;
      spds = null;
    } else {
      slv = pageAnswers.slvs[slvIx];
      
      Transform tContent = slv.contentRect.transform; 

      spds = null; // no selectables now

      // solo para debug
      if(tContent != null ) {
        int noff = 0;
        Button[] bbs = tContent.GetComponentsInChildren<Button>(false);
        spds = new Selectable[bbs.Length];
        for (int n = 0, ntot = bbs.Length; n < ntot; n++)
        {
          spds [n] = bbs [n];
          noff++;
        }
        Debug.Log("tContent >> num elements: " + noff.ToString());
      }

      ResetSelectablesImag();

      ixSelectableActivo = ixSelectable;
      ixSelectableActual = ixSelectable;

      if(ixOpc < 0)DpaSlvSelect(DpaSlvFirstVisible());
      else {
        ixOver = ixOpc;
        DpaSlvSelect(ixOpc);
      }
    }
  }

  /// <summary>
  /// If that list is already the active container, only the inner focus moves. Otherwise it is
  /// activated with ixOpc as the initial item, provided its selectable is tagged "subPanel-slv".
  /// </summary>
  public void ExternalSlvSel(int qSlv, int ixOpc){

    int lls = selectables != null ? selectables.Length: 0;

    int ix = SlvToSelectableIx(qSlv);

    if (ixSelectableActivo == ix && ixSelectableActual == ix && ix >= 0 && ix < lls && seelctTypes[ix] == "subPanel-slv"){
      if(ixOver != ixOpc){
        ixOver = ixOpc;
        DpaSlvSelect(ixOpc);
      }
    } else { if(ix >= 0 && ix < lls && seelctTypes[ix] == "subPanel-slv"){
        ixSelectableActual = ix;
        SetSelectableActivo(ixSelectableActual, ixOpc);
      }
    }
  }

  private void CancelNavSlv(int ixSelect, int movTo = 0){

    // With s2enS1 off: code 3 goes to the answer grid; 2 goes to the next sprite list, or after
    // the last one to the pistas list; 1 goes to the previous list. From the first list, or with
    // s2enS1 on, focus returns to top level.
    if(!panlAnswwersCtrlr.s2enS1){

      if(movTo == 3){

        int ixslvv = SelectableIxToSlvIx(ixSelect);

        // Focus in the grid goes to the selected answer if it belongs to this list's variable,
        // else to the first cell of that variable's row. For example, variable 2 with 3 columns
        // gives index 6.
        int varix = pageAnswers.gamedef.gameslvs[ixslvv].refToVar;
        int sela = panlAnswwersCtrlr.answerSelect;
        int iix = panlAnswwersCtrlr.indiceToVar(sela);

        // el padre esta directamente en la lista
        // pero la rsp activa está en respuestas de otra
        int newix = iix == varix? sela : varix*panlAnswwersCtrlr.colsAnswrs;

        ixSelectableActual = selectableAnswersIx;
 
        SetSelectableActivo(selectableAnswersIx, newix);
        return;
      } else if(movTo == 2){// hacia pistas
        int ixslv = SelectableIxToSlvIx(ixSelect);
        int tot = pageAnswers.numGameSlvs;

        if(ixslv < tot - 1){
          ixSelectableActual = SlvToSelectableIx(ixslv + 1);
          SetSelectableActivo(ixSelectableActual);
        } else {
          SetSelectableActivo(selectablePistasIx);
        }
        return;
      } else if(movTo == 1){// hacia la anterior
        int ixslv = SelectableIxToSlvIx(ixSelect);

        if(ixslv > 0){
          ixSelectableActual = SlvToSelectableIx(ixslv - 1);
          SetSelectableActivo(ixSelectableActual);
          return;
        } 
      } 
    }

    if(gameObject.activeInHierarchy)  StartCoroutine(WaitAndDesActiv());
    else DesSelectableActivo(ixSelect);
  }

  private void DpaSlvSelect(int ix){
    int lls = spds != null? spds.Length:0;

    // Selects first, then starts the eased scroll toward the item.
    if (player.modeDpad && ix >= 0 && ix < lls) {
      spds[ix].Select();
      DpaSlvScrollVisible(ix);
    }
    else {
      if(btDummy != null) btDummy.Select();
    }

  }

  /// <summary>
  /// Same window test as DpaPistasFirstVisible, on the given list or on slv when qSlv is -1;
  /// returns 0 when there is no list.
  /// </summary>
  private int DpaSlvFirstVisible(int qSlv = -1){

    ixOver = 0;

    SpriteListView slv1 = qSlv == -1? slv: pageAnswers.slvs[qSlv];

    if(slv1 == null) return 0;


    // in pixels
    float totPH = slv1.contentRect.rect.height;
    float paneHeig = slv1.viewportRect.rect.height;
    float ymintotPH = (totPH - paneHeig)*slv1.scroll.normalizedPosition.y - totPH;
    float ymaxtotPH =  ymintotPH + paneHeig;

    int lls = spds != null? spds.Length:0;

    for (int n = 0; n < lls; n++)
    {
      Transform spdtr = spds[n].transform;
      RectTransform rectSpt = spdtr.GetComponent<RectTransform>();
      float spY = spdtr.localPosition.y; 
      float spY2 = spY - rectSpt.rect.height; 
      if (spY <= ymaxtotPH){
        ixOver = n;
        break;
      } else if (spY > ymaxtotPH && spY2 < ymintotPH){
        ixOver = n;
        break;
      } 
    }

    return ixOver;
  }

  /// <summary>
  /// Scans from the end for the last item whose bottom is above the window bottom or that spans the
  /// window. qSlv is not read; slv is always used.
  /// </summary>
  private int DpaSlvLastVisible(int qSlv = -1){

    ixOver = 0;

    if(slv == null) return 0;

    // in pixels
    float totPH = slv.contentRect.rect.height;
    float paneHeig = slv.viewportRect.rect.height;
    float ymintotPH = (totPH - paneHeig)*slv.scroll.normalizedPosition.y - totPH;
    float ymaxtotPH =  ymintotPH + paneHeig;

    int lls = spds != null? spds.Length:0;

    for (int n = lls - 1; n >= 0; n--)
    {
      Transform spdtr = spds[n].transform;
      RectTransform rectSpt = spdtr.GetComponent<RectTransform>();
      float spY = spdtr.localPosition.y; 
      float spY2 = spY - rectSpt.rect.height; 
      if (spY2 > ymintotPH){
        ixOver = n;
        break;
      } else if (spY > ymaxtotPH && spY2 < ymintotPH){
        ixOver = n;
        break;
      } 
    }

    return ixOver;
  }

  /// <summary>
  /// Same targets as DpaPistasScrollVisible but with scroll_margin_slv, reached through the
  /// SlvScroll animation rather than FreeScrollTo.
  /// </summary>
  private void DpaSlvScrollVisible(int ix){

    if(slv == null) return;

    int lls = spds != null? spds.Length:0;

    if (!player.modeDpad || ix < 0 || ix >= lls) return;

    // in pixels
    float totPH = slv.contentRect.rect.height;
    float paneHeig = slv.viewportRect.rect.height;

    Transform spdtr = spds[ix].transform;
    RectTransform rectSpt = spdtr.GetComponent<RectTransform>();
    float spY = spdtr.localPosition.y; 
    float spY2 = spY - rectSpt.rect.height; 

    float ymintotPH = (totPH - paneHeig)*slv.scroll.normalizedPosition.y - totPH;
    float ymaxtotPH =  ymintotPH + paneHeig;

    float vscrTo;

    if (spY > ymaxtotPH) {
      vscrTo = spY - paneHeig + scroll_margin_slv;
      float vscrToTotalized = (vscrTo + totPH)/( totPH - paneHeig);
      StartCoroutine(SlvScroll(vscrToTotalized));
    } else if (spY2 < ymintotPH) {
      vscrTo = spY2 - scroll_margin_slv;
      float vscrToTotalized = (vscrTo + totPH)/(totPH - paneHeig);
      StartCoroutine(SlvScroll(vscrToTotalized));
    }
    
  }

  /// <summary>
  /// Eases verticalNormalizedPosition from its current value to the target over slvScrollDuration
  /// using acScroll, one step per frame, then sets the exact target. If slv is cleared meanwhile,
  /// the loop stops without the final set. A call made while another runs starts a second animation
  /// alongside it.
  /// </summary>
  IEnumerator SlvScroll(float to){
    if(slv != null) {
      float from = slv.scroll.verticalNormalizedPosition;
      float duration = slvScrollDuration;
      float starttime = Time.time;

      while(slv != null){
        float ctime = Time.time - starttime;
        if(ctime > duration) break;

        float t = ctime/duration;
        float factor = Mathf.Lerp(from, to, acScroll.Evaluate(t));

        if(slv != null) slv.scroll.verticalNormalizedPosition = factor;
        yield return new WaitForSeconds(0.0f);
      }
      if(slv != null)  slv.scroll.verticalNormalizedPosition = to; 
    }
  }

  /// <summary>
  /// Sprite list n maps to selectable n + 2 and back; list 0 is selectable 2.
  /// </summary>
  private int SlvToSelectableIx(int qSlvIx) {return qSlvIx + 2;}
  private int SelectableIxToSlvIx(int qSelectable) {return qSelectable - 2;}

  /// <summary>
  /// Code 3 at the first item leaves to the answer grid instead of stopping there, while 4 stops at
  /// the last item. Code 5 calls OnClick on the item's SymbDragHndlr rather than sending a submit
  /// event.
  /// </summary>
  private void dpaNavSlv(){

    int lls = spds != null? spds.Length:0;

    if(lls == 0) {
      DesSelectableActivo(ixSelectableActual);
      return;
    }

    int mov = player.DpaInput();

    if (mov == 99) {return;}

    if (mov < 0) {mov = - mov; UpdateHiColor();}

    if (mov == 0){
        //tocho
      player.PlayAudioHud(player.click);
      CancelNavSlv(ixSelectableActual);
    }

    if(mov == 1){
      player.PlayAudioHud(player.click);
      CancelNavSlv(ixSelectableActual, 1);
    }
    if(mov == 2){
      player.PlayAudioHud(player.click);
      CancelNavSlv(ixSelectableActual, 2);
    }


    if(ixOver < 0 || ixOver >= lls) DpaSlvSelect(DpaSlvFirstVisible());

    if (mov == 3){

      player.PlayAudioHud(player.click);
      if(ixOver > 0) ixOver--;
      else {
        CancelNavSlv(ixSelectableActual, 3);
        return;
      }

      if(ixOver >= 0 && ixOver < lls) DpaSlvSelect(ixOver);

    } else if (mov == 4){

      player.PlayAudioHud(player.click);
      if(ixOver < spds.Length - 1) ixOver++;

      if(ixOver >= 0 && ixOver < lls) DpaSlvSelect(ixOver);

    } else if (mov == 5){

      player.PlayAudioHud(player.click);

      if(ixOver >= 0 && ixOver < lls) {
        SymbDragHndlr symb = spds[ixOver].GetComponent<SymbDragHndlr>();
        symb.OnClick();
      }
    }
  }
  #endregion


  #region DpAnswer
  /// <summary>
  /// Collects the active buttons under the answers panel and gives each a grid cell from its order:
  /// row n / colsAnswrs and column the remainder. With 3 columns, button 7 is row 2, column 1. The
  /// initial item is ixOpc or panlAnswwersCtrlr.answerSelect.
  /// </summary>
  private IEnumerator PrepareNavAnswrs(int ixSelectable, int ixOpc = -1)
  {
    yield return new WaitForSeconds(0.0f);

    Transform tContent = panlAnswwersCtrlr.panelRect.transform; 

    Button[] tdps = tContent.GetComponentsInChildren<Button>(false);

    spds = new Selectable[tdps.Length];
    selectablesPos = new V2i[tdps.Length];

    int nCols = panlAnswwersCtrlr.colsAnswrs;

    int iix = 0;
    for (int n = 0, ntot = tdps.Length; n < ntot; n++)
    {
      spds [n] = tdps [n];

      int fila1 = Mathf.FloorToInt((float)(n/nCols));
      int col1 = n - fila1*nCols;

      selectablesPos[n] = new V2i(col1, fila1);

      iix++;
    }

    ResetSelectablesImag();

    ixSelectableActivo = ixSelectable;
    ixSelectableActual = ixSelectable;

    if(ixOpc < 0) DpaAnswrSelect(DpaAnswrFirst());
    else {
      ixOver = ixOpc;
      DpaAnswrSelect(ixOpc);
    }
  }

  /// <summary>
  /// If the grid is already active, only the inner focus moves. Otherwise the first "subPanel-answ"
  /// entry is activated with ixOpc as its initial item.
  /// </summary>
  public void ExternalAnswrSel(int ixOpc){

    int lls = selectables != null ? selectables.Length: 0;
    int ix = ixSelectableActivo;
    
    if (ix >= 0 && ix < lls && seelctTypes[ix] == "subPanel-answ"){
      if(ixOver != ixOpc){
        ixOver = ixOpc;
        DpaAnswrSelect(ixOpc);
      }
    } else {// lo activo
      ix = -1;
      for (int n = 0; n < lls; n++){
        if (seelctTypes[n] == "subPanel-answ"){
          ix = n;
          break;
        }
      }

      if(ix >= 0) {
        ixSelectableActual = ix;
        SetSelectableActivo(ixSelectableActual, ixOpc);
      }
    }

  }

  private void CancelNavAnswr(int ixSelect, int movTo = 0){

    // Code 4 goes to the sprite list of the current variable and 2 to the pistas list. Any other
    // code, including 1 and 3 from the grid's edges, returns to top-level focus.
    if(movTo == 4){ // hacia el slv actual
      int qslv = SlvVarActual();
      ixSelectableActual = SlvToSelectableIx(qslv);
      SetSelectableActivo(ixSelectableActual);
      return;


    } else if(movTo == 2){// hacia pistas
      SetSelectableActivo(selectablePistasIx);
      return;
    } 

    if(gameObject.activeInHierarchy) 
      StartCoroutine(WaitAndDesActiv());
    else 
      DesSelectableActivo(ixSelect);
  }

  private void DpaAnswrSelect(int ix){

    int lls = spds != null? spds.Length:0;

    if (player.modeDpad && ix >= 0 && ix < lls) spds[ix].Select();
    else {
      if(btDummy != null) btDummy.Select();
    }
  }

  /// <summary>
  /// Starts from the answer selected in the grid and stores it in ixOver.
  /// </summary>
  private int DpaAnswrFirst(){
    ixOver = panlAnswwersCtrlr.answerSelect;

    return ixOver;
  }

  // La pos del selectable 
  private int AnswrPosToIx(int nfila, int ncol){
    // Linear search of selectablesPos for the cell; a cell with no button, such as one past a
    // short last row, falls back to the selected answer.
    int lls = spds != null? spds.Length:0;
    for (int n = 0; n < lls; n++)
    {
      if(selectablesPos[n].i == ncol && selectablesPos[n].f == nfila) return n;
    }
    return DpaAnswrFirst();
  }

  /// <summary>
  /// Moves cell by cell. 3 and 4 change row and leave the grid from the top or bottom row. 1 walks
  /// left, wrapping to the end of the previous row, and leaves at the first cell; 2 walks right and
  /// leaves at the last column; 5 submits.
  /// </summary>
  private void dpaNavAnswrs(){

    int lls = spds != null? spds.Length:0;

    if(lls == 0) {
      DesSelectableActivo(ixSelectableActual);
      return;
    }

    int mov = player.DpaInput();

    if (mov == 99) {return;}


    if (mov < 0) {mov = - mov; UpdateHiColor();}


    if (mov == 0){
        //tocho
      player.PlayAudioHud(player.click);
      CancelNavAnswr(ixSelectableActual, 0);
    }

    // ixOver must be a valid index before its row and column are read below.
    if(ixOver < 0 || ixOver >= lls) DpaAnswrSelect(DpaAnswrFirst());

    int fila1 = selectablesPos[ixOver].f;
    int col1 = selectablesPos[ixOver].i;

    if (mov == 3){

      player.PlayAudioHud(player.click);

      if(fila1 > 0){
        ixOver = AnswrPosToIx(fila1 - 1, col1);
        DpaAnswrSelect(ixOver);
      } else {
        CancelNavAnswr(ixSelectableActual, 3);
        return;
      }

    } else if (mov == 4){

      player.PlayAudioHud(player.click);

      if(fila1 < panlAnswwersCtrlr.rowsAnswrs - 1){
        ixOver = AnswrPosToIx(fila1 + 1, col1);
        DpaAnswrSelect(ixOver);
      } else {
        CancelNavAnswr(ixSelectableActual, 4);
        return;
      }
    }

    if(mov == 1){

      player.PlayAudioHud(player.click);

      if(col1 > 0){
        ixOver = AnswrPosToIx(fila1, col1 - 1);
        DpaAnswrSelect(ixOver);
      } else if(fila1 > 0){
        ixOver = AnswrPosToIx(fila1 - 1, panlAnswwersCtrlr.colsAnswrs - 1);
        DpaAnswrSelect(ixOver);
      }
      else {
        CancelNavAnswr(ixSelectableActual, 1);
        return;
      }

    } else if (mov == 2){

      player.PlayAudioHud(player.click);

      if(col1 < panlAnswwersCtrlr.colsAnswrs - 1){
        ixOver = AnswrPosToIx(fila1, col1 + 1);
        DpaAnswrSelect(ixOver);
      } else {
        CancelNavAnswr(ixSelectableActual, 2);
        return;
      }
    } else if (mov == 5){
      // tocho 
      player.PlayAudioHud(player.click);
      if(ixOver >= 0 && ixOver < lls)  ExecuteEvents.Execute (spds[ixOver].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
    }
  }

  #endregion DpAnswer

  #region ExceptionsSelCases

  /// <summary>
  /// Code 1002 goes to the sprite list whose refToVar equals the current variable, or list 0. Code
  /// 1009 goes to the zoom control, or to the s2s1 control when it is active and the source list is
  /// past the middle: with 6 lists, 0 to 3 give zoom and 4 and 5 give s2s1. Code 1010 goes to the
  /// last active list when s2s1 is active, else the first; other codes return the page's first
  /// entry.
  /// </summary>
  private int SpecialMovTo(int ixSelec, int codMov){

   // movimiento a un slv especifico en slvs mov = 1002
    if(codMov == 1002){
      int ngslvs = pageAnswers.gamedef.gameslvs.Length;
      for (int n = 0; n < ngslvs; n++){
        if(panlAnswwersCtrlr.varActual == pageAnswers.gamedef.gameslvs[n].refToVar){
          return SlvToSelectableIx(n);
        }
      }
      return SlvToSelectableIx(0);
    }

   // mov = 1009 // mueve hacia el controlador de zoomslv
    if(codMov == 1009){
      if(IsSelectableActivo(s2s1SelctableIx)){
        int ixslv = SelectableIxToSlvIx(ixSelec);
        int nslvs = pageAnswers.numGameSlvs;
        if(ixslv >= 0 && ixslv < nslvs){
          int mitad = nslvs/2;
          if(ixslv <= mitad) return zoomAnswrsSelectableIx;
          return s2s1SelctableIx;
        }
      }

      // si no estuviera activo, lo usa el control del zoom en todos los casos
      return zoomAnswrsSelectableIx;
    }

   // mov = 1010 // mueve hacia desde el controlador de zoomslv
    if(codMov == 1010){

      if(IsSelectableActivo(s2s1SelctableIx)){ // mov a la derecha en la mitad a la derecha:a la ultima posicion de slv
        for (int n = lastSlvSelctableIx; n >= firstSlvSelctableIx; n--)
        {
          if(IsSelectableActivo(n)) return n;
        }
      }

      return firstSlvSelctableIx; // PELCR_SELCTBLE_SLV
    }

    return dpaIxFirstInPage(); // que no cambie

  }

  /// <summary>
  /// Same lookup as code 1002, returning the list index itself, or 0 when no list matches.
  /// </summary>
  private int SlvVarActual(){
    int ngslvs = pageAnswers.gamedef.gameslvs.Length;
    for (int n = 0; n < ngslvs; n++){
      if(panlAnswwersCtrlr.varActual == pageAnswers.gamedef.gameslvs[n].refToVar){
        return n;
      }
    }
    return 0;
  }


  #endregion ExcetionSelcCases



  #endregion DpNavigator

  #region externs

  // los cambios de color segun la forma de navegacion
  public void UpdateHiColor(){

    // fijar color de resaltado de las rtas y slvs
    bool qqq = seleccHiColor;
    // Runs on every negative input code. When highlighting is off, the highlighted color of each
    // active answer button and sprite-list button becomes seleccHiNoColor. When it is allowed
    // nothing changes, so colors replaced earlier are not restored.
    if(forceNoColorAnswrsSiDpad && player.modeDpad) qqq = false;
    if(!qqq){

      Transform tContent = panlAnswwersCtrlr.panelRect.transform; 

      Button[] tdps = tContent.GetComponentsInChildren<Button>(false);

      int np = tdps.Length;
      for (int n = 0; n < np; n++)
      {
        ColorBlock cb = tdps[n].colors;
        cb.highlightedColor = seleccHiNoColor;
        tdps[n].colors = cb;
      }
    }

    qqq = seleccHiColor;
    if(forceNoColorSlvssSiDpad && player.modeDpad) qqq = false;
    if(!qqq){
      int nslvs1 = pageAnswers.slvs.Length;

      for (int n = 0; n < nslvs1; n++)
      {
        Transform tContent = pageAnswers.slvs[n].contentRect.transform; 

        Button[] tbts = tContent.GetComponentsInChildren<Button>(false);

        int np = tbts.Length;
        for (int m = 0; m < np; m++)
        {
		        ColorBlock cb2 = tbts[m].colors;
            cb2.highlightedColor = seleccHiNoColor;
						tbts [m].colors = cb2;
        }
      }
    }
  }




  #endregion externs

}
