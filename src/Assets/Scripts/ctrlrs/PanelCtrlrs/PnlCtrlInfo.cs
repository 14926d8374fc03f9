/*
 * Manages a horizontally scrolling set of child pages. It lays the pages out for the current
 * screen width and orientation, fills their texts from a shared language table, and passes pinch
 * zoom on to the two page controllers. It also runs a d-pad navigation state machine over a table
 * of selectables. Each frame, Update reads input from `player`. While no selectable is entered
 * (`ixSelectableActivo` < 0), input moves the highlight using `selectMovs` or index wrap-around.
 * While one is entered, input goes to the list of buttons inside `pgInfo2`, to a popup, or to an
 * external form. The per-selectable arrays are indexed together, so they must stay aligned. `Inic`
 * must run before any layout call, because it fills the RectTransform fields those calls use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;

#pragma warning disable 0414

/// <summary>
/// Overrides the `IpanelCtrlr` members. The pages are the children of the scroll content that
/// `Inic` finds, so reordering those children changes page indices everywhere, including the page
/// numbers stored in `selectPags` and the per-page entry tables.
/// </summary>
public class PnlCtrlInfo : IpanelCtrlr {

    /// <summary>
    /// Shared state read and written throughout: the `dicc1` language table, orientation and
    /// page-mode flags, overscan values, d-pad mode and input, HUD audio, and the
    /// `dpaNavApp`/`dpaNavActiva` flags that decide whether this panel or the app-level navigation
    /// consumes input.
    /// </summary>
    public naveCtrlr player;

    /// <summary>
    /// Page 0 controller. It receives `ZoomPistas` from `SetTouchZoom` and a `RecalcScreenPos`
    /// after each layout pass.
    /// </summary>
    public PgCtrlrInfo1 pgInfo1;
    /// <summary>
    /// Page 1 controller. Besides zoom and layout, its `contentRect`, `viewPortRect`, `scroll` and
    /// `scrollpanel` supply the geometry and scrolling used by the pistas button navigation.
    /// </summary>
    public L2Ctrlr      pgInfo2;

    /// <summary>
    /// Both supervisors receive the `Clean` and `CleanMenuPanels` calls, in that order (1 then 2).
    /// </summary>
    public PgSupervisor pgSuperv1;
    public PgSupervisor pgSuperv2;

    /// <summary>
    /// Taken from this same GameObject by `Inic`. Its `posScreen` and `screens` are the current
    /// page and page count that `NavToPag` and `dpaIxFirstInPage` rely on.
    /// </summary>
    public ScrollPanel scrollCtrlr;

    /// <summary>
    /// Destination page stored by `SetPagActual`. `Ready` hands it to `InicDp` and then sets it to
    /// -1, so the next `RecalcScreenPos` passes -1 to `UpdateModoPag`.
    /// </summary>
    [Space(10)]
    public int      pagActiva;

    [Space(10)]
    public RectTransform[] paneles;
    public int             numChildPanels;

    [Space(10)]
    public RectTransform panelRect;
    public RectTransform viewRect;
    public RectTransform contentRect;

    /// <summary>
    /// Fraction of the screen width given to each page. It is recomputed on every layout: 1 for
    /// `pag1Tercio` or expanded landscape, otherwise 0.5 (two pages per screen).
    /// </summary>
    public float   panelRateOfScreen = 0.5f;

    [Space(10)]
    public float   panelMarginX_horExp = 200f;

    [Space(10)]
    public float   panelMarginX_hor;
    public float   panelMarginX_ver;

    /// <summary>
    /// Amounts taken off the panel height in landscape and portrait before it is applied to the
    /// view and the pages.
    /// </summary>
    public float   panelMarginY_hor;
    public float   panelMarginY_ver;

    /// <summary>
    /// Optional per-page margins for expanded landscape. Once an entry has been applied, later
    /// pages without their own entry keep the last value used, not `panelMarginX_horExp`.
    /// </summary>
    public float[] panelMarginX_horExpPags;

    [Space(10)]
    public RectTransform[] rtTitFondoHorExp;

    [Space(10)]
    public bool withCpit = true;
    public bool withManuApp = true;

    [Space(10)]
    public Text[]  LangTexts;
    public int[]   LangTextsIds;

    [Space(10)]
    public Text    popupHelpL1;
    public Text    popupHelpL2;

    /// <summary>
    /// Source strings used in language collection. `SetUiTextIndexLang` overwrites them in place
    /// with translations. `LangStringsIds` holds their positions in the list.
    /// </summary>
    public string[]  LangStrings;
    public int[]     LangStringsIds;

    /// <summary>
    /// Time of the last `OnEnable`. `OnDisable` uses it to measure how long the panel was shown.
    /// </summary>
    private float   tsA;

    /// <summary>
    /// Previous pinch zoom value. It is only compared with the next one to get the zoom direction.
    /// </summary>
    private float   lastTouchZoom = 1f;


    /// <summary>
    /// Gate for expanded landscape mode. When false, the switch and set methods return false and
    /// leave `activeModoHorExp` unchanged.
    /// </summary>
    public bool     allowModoHorExp;
    public bool     activeModoHorExp = true;

    [Space(30)]
    public int         ixSelectableActual = -1;
    public int         ixSelectableActivo = -1;
    public int         ixLastSelctable = -1;

    [Space(30)]
    public Selectable[] selectables;
    public string[]     seelctTypes;
    public Image[]      seelectsImgs;
    public V2i[]        selectPags;
    /// <summary>
    /// Index of the first selectable on each page, used when entering the page. The `v` tables are
    /// for portrait or expanded landscape and the `h` tables for plain landscape. The plain tables
    /// serve entry code 0, the `99` tables code 99, and the `R` tables any other code.
    /// </summary>
    public int[]        vSelectIx;
    public int[]        hSelectIx;
    public int[]        vSelectIxR;
    public int[]        hSelectIxR;
    public int[]        vSelectIx99;
    public int[]        hSelectIx99;
    /// <summary>
    /// Neighbour target for each direction. Below 1000 it is a selectable index. From 1000 to 9999
    /// it goes to `SpecialMovTo`, from 10000 up to `ActionMovTo`, and for up only, -1/-2/-3 mean
    /// leave to the cockpit.
    /// </summary>
    public SelMovTo[]   selectMovs;

    [Space(10)]
    public float       scroll_margin = 70f;
    /// <summary>
    /// Selectable index that `ActionMovTo` enters as the pistas list.
    /// </summary>
    public int         selectablePistasIx = 7;
    public int         selectableScrollPistasIx = 13;

    [Space(10)]
    public ShowPopUp     spop;
    public IDpSource     dpform;
    public Selectable[]  spds;

    public int     selectableIxAfteNewTestL1 = 2;
    public int     selectableIxAfteNewTestL2 = 10;
    public int     selectableIxAfteResultL1  = 5;
    public int     selectableIxAfteResultL2  = 15;

    /// <summary>
    /// `DelaySelect` does nothing unless this is true. `OnDisable`, `EnableDp` and `InicDp` clear
    /// it.
    /// </summary>
    public bool     butTestStarted;


    /// <summary>
    /// Index into `spds` of the focused pistas button. If it is out of range, `dpaNavPistas`
    /// reselects the first visible button.
    /// </summary>
    public int ixOver = -1;

#region   --------------------------------------------
    /// <summary>
    /// Logs the seconds shown, rounded up, and sends them as an analytics event before clearing
    /// navigation. Example: enabled at 10.2 s and disabled at 13.5 s gives 3.3, which becomes 4 and
    /// is sent as "learning*4".
    /// </summary>
    void    OnDisable() {
        float t = Time.time;
        int   d = Mathf.CeilToInt(t - tsA);
        Debug.Log("panel Learning End: " + d);
        Analytics.CustomEvent("panels", new Dictionary<string, object> { {"panel","learning*" + d } });
        ResetDp();
        butTestStarted = false;
    }

    /// <summary>
    /// Records the start time and clears any leftover selection, popup or form from an earlier
    /// activation.
    /// </summary>
    void    OnEnable() {
        tsA = Time.time;
        EnableDp();
        ResetDp();
    }

    public override bool    GetPanelCpit() {
        return this.withCpit;
    }

    public override bool    GetPanelAppMenu() {
        return this.withManuApp;
    }

    public override int     GetNumPags() {
        return this.numChildPanels;
    }

    public override int     GetPagActual() {
        // Returns the scroll controller's live position, which is not the same as `pagActiva`.
        return (this.scrollCtrlr.ActualPosition());
    }

    public override void     SetPagActual(int qPag) {
        pagActiva = qPag;
    }


    /// <summary>
    /// Child pages are readied first. D-pad entry is set up only when app-level navigation is not
    /// holding input. `pagActiva` is then set to -1 so it is used once.
    /// </summary>
    public override void     Ready() {
        pgInfo1.OnReady();
        pgInfo2.OnReady();
        if (!this.player.dpaNavApp) {
            InicDp(pagActiva);
        }
        pagActiva = -1;
    }

    public override void     End() {
    }

    public override void     Clean() {
        pgSuperv1.Clean();
        pgSuperv2.Clean();
    }

    public override void     CleanMenuPanels() {
        pgSuperv1.CleanMenuPanels();
        pgSuperv2.CleanMenuPanels();
    }

    /// <summary>
    /// Reads `player.dicc1` at the stored ids. A negative id becomes an empty string in the help
    /// popups, but `LangTexts` ids are used without a check. Sections are joined with blank lines.
    /// </summary>
    public override void     SetLang() {
        int     sz = LangTexts.Length;
        for(int i = 0;  i < sz;  i++) {
            LangTexts[i].text = player.dicc1[ LangTextsIds[i] ];
        }
        popupHelpL1.text = ((LangStringsIds[0] >= 0) ? player.dicc1[ LangStringsIds[0] ] : String.Empty) + "\n\n"
                         + ((LangStringsIds[1] >= 0) ? player.dicc1[ LangStringsIds[1] ] : String.Empty) + "\n\n"
                         + ((LangStringsIds[2] >= 0) ? player.dicc1[ LangStringsIds[2] ] : String.Empty) + "\n\n"
                         + ((LangStringsIds[3] >= 0) ? player.dicc1[ LangStringsIds[3] ] : String.Empty);
        popupHelpL2.text = ((LangStringsIds[4] >= 0) ? player.dicc1[ LangStringsIds[4] ] : String.Empty) + "\n\n"
                         + ((LangStringsIds[5] >= 0) ? player.dicc1[ LangStringsIds[5] ] : String.Empty) + "\n\n"
                         + ((LangStringsIds[6] >= 0) ? player.dicc1[ LangStringsIds[6] ] : String.Empty);
    }

    /// <summary>
    /// Appends each text and string not already in the list, so a list shared with other panels
    /// ends up with every string once. `Contains` is a linear search, so the cost grows with list
    /// size times item count.
    /// </summary>
    public override void     CollectLang(List<string> collectLangArray) {
        int     sz = LangTexts.Length;
        for(int i = 0;  i < sz;  i++) {
            if (! collectLangArray.Contains(LangTexts[i].text)) { collectLangArray.Add(LangTexts[i].text); }
        }
        sz = LangStrings.Length;
        for(int i = 0;  i < sz;  i++) {
            if (! collectLangArray.Contains(LangStrings[i])) { collectLangArray.Add(LangStrings[i]); }
        }
    }

    /// <summary>
    /// Rebuilds both id arrays from positions in the list `CollectLang` filled. A string missing
    /// from the list gets -1 and is logged, and `SetLang`/`SetUiTextIndexLang` then treat it as
    /// missing.
    /// </summary>
    public override void     ResetIndexLang(List<string> collectLangArray) {
        int     sz = LangTexts.Length;
        LangTextsIds = new int[sz];
        for(int i = 0;  i < sz;  i++) {
            int     ix = collectLangArray.IndexOf(LangTexts[i].text);    LangTextsIds[i] = ix;
            if (ix < 0) { Debug.Log("ResetIndexLang >> texto no encontrado >> PnlCtrlInfo >>  uiText: " + LangTexts[i].text + "  texto: " + LangTexts[i].text); }
        }
        sz = LangStrings.Length;
        LangStringsIds = new int[sz];
        for(int i = 0;  i < sz;  i++) {
            int     ix = collectLangArray.IndexOf(LangStrings[i]);    LangStringsIds[i] = ix;
            if (ix < 0) { Debug.Log("ResetIndexLang >> texto no encontrado >> PnlCtrlInfo >>  string: " + i.ToString() + "  texto: " + LangStrings[i]); }
        }
    }

    public override void    CollectUiTexts() {
    }

    /// <summary>
    /// Replaces each text and string with `langArray` at its stored id, skipping and logging
    /// negative ids. `LangTextsIds` is assumed to be as long as `LangTexts`.
    /// </summary>
    public override void    SetUiTextIndexLang(List<string> langArray) {
        int     sz = LangTextsIds.Length;
        for(int i = 0;  i < sz;  i++) {
            int     ix = LangTextsIds[i];
            if (ix < 0) { Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts[i].name + "  texto: " + LangTexts[i].text); }
            else {
                LangTexts[i].text = langArray[ix];
            }
        }
        sz = LangStrings.Length;
        for(int i = 0;  i < sz;  i++) {
            int     ix = LangStringsIds[i];
            if (ix < 0) { Debug.Log("SetUiTextIndexLang >> LangStringsId < 0  " + transform.name + " >>  string: " + i.ToString() + "  texto: " + LangStrings[i]); }
            else {
                LangStrings[i] = langArray[ix];
            }
        }
    }

    /// <summary>
    /// Only the direction of the pinch matters. Growth gives a 1.1 step and no growth gives 0.9.
    /// Example: last 1.0 and `qZoom` 1.3 gives 1.1; a next `qZoom` of 1.2 gives 0.9. Pages other
    /// than 0 and 1 are ignored.
    /// </summary>
    public override void    SetTouchZoom(int qPag, float qZoom, Vector2 posTouch1, Vector2 posTouch2) {
        float   mult = (qZoom > lastTouchZoom) ? 1.1f : 0.9f;
        lastTouchZoom = qZoom;

        if (qPag == 0) {
            pgInfo1.ZoomPistas(mult);
        }
        if (qPag == 1) {
            pgInfo2.TouchZoomPistas(mult);
        }
    }

    /// <summary>
    /// Editor context-menu entry that caches the hierarchy. It returns before touching any field if
    /// the view or content level is missing, and it leaves `paneles` as it was when the content has
    /// no children.
    /// </summary>
    [ContextMenu("Inic Panel-ctrlr Info")]
    public override void    Inic() {
        if (this.transform.childCount < 1) { return; }
        if (this.transform.GetChild(0).childCount < 1) { return; }

        Transform   tContent = this.transform.GetChild(0).GetChild(0);

        panelRect = this.GetComponent<RectTransform>();
        viewRect = this.transform.GetChild(0).GetComponent<RectTransform>();
        contentRect = tContent.GetComponent<RectTransform>();
        numChildPanels = tContent.childCount;
        if (numChildPanels <= 0) { return; }

        paneles = new RectTransform[numChildPanels];
        for(int i = 0;  i < numChildPanels;  i++) { paneles[i] = tContent.GetChild(i).GetComponent<RectTransform>(); }
        scrollCtrlr = this.GetComponent<ScrollPanel>(); 
    }

#endregion

    public override bool            GetPanelHorAllowModoExp() {
        return this.allowModoHorExp;
    }

    public override bool            GetPanelHorModoExp() {
        return this.activeModoHorExp;
    }
    
    /// <summary>
    /// Returns the new state. When the mode is not allowed it returns false, which is
    /// indistinguishable from the mode being switched off.
    /// </summary>
    public override bool            SwitchPanelHorModoExp() {
        if (this.allowModoHorExp) {
            this.activeModoHorExp = !this.activeModoHorExp;
            return this.activeModoHorExp;
        }
        return false;
    }

    public override bool            SetPanelHorModoExp(bool onoff) {
        if (this.allowModoHorExp) {
            this.activeModoHorExp = onoff;
            return this.activeModoHorExp;
        }
        return false;
    }

    /// <summary>
    /// Lays out the panel, view, content and pages for the current screen width. Example: width
    /// 1000, rate 0.5, 3 pages and margin 40 give content 1500 wide and pages 920 wide at x 40,
    /// 540, 1040. In expanded landscape with margin 200 and rate 1, pages are 600 wide at x 200,
    /// 1200, 2200.
    /// </summary>
    public override void            RecalcScreenPos(float screenWidth, bool esCambioOrientac = false) {
        
        ModoPagina  modoPag = (this.player.isVertical) ? this.player.portratitModoPag : this.player.landscapeModoPag;

        panelRateOfScreen = (modoPag == ModoPagina.pag1Tercio) ? 1f : 0.5f;
        if (this.activeModoHorExp && ! this.player.isVertical) {
            panelRateOfScreen = 1f;
        }

        // The panel's current height is read before its width is replaced, so the height carries
        // through unchanged.
        float   area_height = panelRect.sizeDelta.y;

        panelRect.sizeDelta = new Vector2(screenWidth, area_height);
        // Removes the orientation-specific vertical margin and adds `player.overscanH` for the
        // view and page height.
        area_height = area_height - ((player.isVertical) ? panelMarginY_ver : panelMarginY_hor) + this.player.overscanH;

        viewRect.sizeDelta = new Vector2(screenWidth, area_height);
        contentRect.sizeDelta = new Vector2(screenWidth * panelRateOfScreen * numChildPanels, area_height);

        // Overscan reduces the margin. `widthx` is both margins together, taken off each page's
        // width.
        float marginx = ((player.isVertical) ? panelMarginX_ver : panelMarginX_hor) - this.player.oversacnW;
        float widthx = 2f * marginx;
        if (this.activeModoHorExp && ! this.player.isVertical) {
            marginx =   panelMarginX_horExp;
            widthx =  2f * marginx;
        }
        for (int i = 0; i < numChildPanels; i++) {
            
            int     numpm = (panelMarginX_horExpPags != null) ? panelMarginX_horExpPags.Length : 0;
            // A per-page margin is used only in expanded landscape. It stays in effect for later
            // pages that lack an entry.
            if (panelMarginX_horExpPags != null && i < numpm && this.activeModoHorExp && ! this.player.isVertical) {
                marginx = panelMarginX_horExpPags[i];
                widthx = 2f * marginx;
            }

            float   posy = paneles[i].anchoredPosition.y;
            paneles[i].sizeDelta = new Vector2(screenWidth * panelRateOfScreen - widthx, area_height);
            paneles[i].anchoredPosition = new Vector2(i * screenWidth * panelRateOfScreen + marginx, posy);
        }


        // Called after the pages have been moved, so the scroll controller works from the new
        // sizes and `pagActiva`.
        this.scrollCtrlr.UpdateModoPag(this.numChildPanels, this.activeModoHorExp, pagActiva);

        int numft = (rtTitFondoHorExp != null) ? rtTitFondoHorExp.Length : 0;
        if (this.activeModoHorExp && ! this.player.isVertical) {
            int     numpm = (panelMarginX_horExpPags != null) ? panelMarginX_horExpPags.Length : 0;
            for(int i = 0;  i < numft;  i++) {
                
                if (panelMarginX_horExpPags != null && i < numpm && this.activeModoHorExp && ! this.player.isVertical) {
                    marginx = panelMarginX_horExpPags[i];
                    widthx = 2f * marginx;
                }

                rtTitFondoHorExp[i].gameObject.SetActive(true);
                // Sets the x of the background to minus the margin of the page with the same
                // index; y is kept.
                rtTitFondoHorExp[i].anchoredPosition = new Vector2(-marginx, rtTitFondoHorExp[i].anchoredPosition.y);
            }
        }
        else {
            for(int i = 0;  i < numft;  i++) {
                rtTitFondoHorExp[i].gameObject.SetActive(false);
            }
        }


        // The child pages recompute after their RectTransforms have been resized here.
        pgInfo1.RecalcScreenPos();
        pgInfo2.RecalcScreenPos();
    }

    /// <summary>
    /// Simpler layout without margins or expanded mode; the scroll controller is told expanded is
    /// off with no destination page. Example: width 800, rate 1 and 2 pages give pages 800 wide at
    /// x 0 and 800, and content 1600 wide.
    /// </summary>
    public void            RecalcScreenPosClas(float screenWidth, bool esCambioOrientac = false) {
        
        ModoPagina  modoPag = (this.player.isVertical) ? this.player.portratitModoPag : this.player.landscapeModoPag;

        panelRateOfScreen = (modoPag == ModoPagina.pag1Tercio) ? 1f : 0.5f;

        this.scrollCtrlr.UpdateModoPag(this.numChildPanels, false, -1);

        float   area_height = panelRect.sizeDelta.y;

        panelRect.sizeDelta = new Vector2(screenWidth, area_height);
        
        viewRect.sizeDelta = new Vector2(screenWidth, area_height);
        // Only the height is set here. The content width is set after the page loop.
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, area_height);

        for (int i = 0; i < numChildPanels; i++) {
            float   posy = paneles[i].anchoredPosition.y;
            paneles[i].sizeDelta = new Vector2(screenWidth * panelRateOfScreen, area_height);
            paneles[i].anchoredPosition = new Vector2(i * screenWidth * panelRateOfScreen, posy);
        }
        contentRect.sizeDelta = new Vector2(screenWidth * panelRateOfScreen * numChildPanels, area_height);

        pgInfo1.RecalcScreenPos();
        pgInfo2.RecalcScreenPos();
    }

    /// <summary>
    /// Takes input back from app-level navigation and clears state. In d-pad mode it picks the
    /// entry selectable for `destPag`, which uses the portrait tables when `destPag` ≥ 0, and
    /// selects it a frame later.
    /// </summary>
    void        InicDp(int destPag = -1) {
        
        player.dpaNavApp = false;
        ResetDp();
        butTestStarted = false;

        if (player.modeDpad) {
            ixSelectableActual = dpaIxFirstInPage(0, destPag);
            StartCoroutine(WaitAndSelect(ixSelectableActual));
        }
    }

    void        EnableDp() {
        player.dpaNavApp = false;
        ResetDp();
        butTestStarted = false;
    }

    /// <summary>
    /// An out-of-range index falls back to the first selectable on the current page.
    /// </summary>
    public void DelaySelect(int ixSel, bool updatePag = true) {
        if (! butTestStarted) { return; }

        int    selLenght = (selectables != null) ? selectables.Length : 0;
        ixSelectableActual = (ixSel < 0 || ixSel >= selLenght) ? dpaIxFirstInPage() : ixSel;
        StartCoroutine(WaitAndSelect(ixSelectableActual, updatePag));
    }

    /// <summary>
    /// `WaitForSeconds(0)` resumes on a later frame, so the selection happens after the current
    /// frame's UI changes.
    /// </summary>
    IEnumerator WaitAndSelect(int ixSel, bool updatePag = true) {
        yield return new WaitForSeconds(0);
        dpaSelect(ixSel, updatePag);
    }

    /// <summary>
    /// Turns off all highlights, clears both indices and the player's navigation flag, and closes
    /// and drops any popup or form.
    /// </summary>
    public override void    ResetDp() {

        ResetSelectablesImag();

        ixSelectableActivo = -1;
        ixSelectableActual = -1;
        player.dpaNavActiva = false;

        if (spop != null) { spop.SwitchOff(); }
        spop = null;

        if (dpform != null) {
            if (dpform.IsActive()) { dpform.Close(); }
            dpform = null;
        }
    }

    /// <summary>
    /// `enterNav` chooses the entry table (0, 99, or any other value for the `R` tables). The index
    /// is stored even when not in d-pad mode, but selection happens only in d-pad mode.
    /// </summary>
    public override void    EnterDpa(int enterNav) {
        int    ix = dpaIxFirstInPage(enterNav);
        int    selLenght = (selectables != null) ? selectables.Length : 0;
        if (ix >= 0 && ix < selLenght) {
            ixSelectableActual = ix; 
            if (player.modeDpad) { dpaSelect(ixSelectableActual); }
        }
    }

    /// <summary>
    /// With `updatePag`, first scrolls to the selectable's page, using `.f` for portrait or
    /// expanded landscape and `.i` otherwise. Highlights are always cleared, but focus and a new
    /// highlight are applied only in d-pad mode.
    /// </summary>
    void        dpaSelect(int ix, bool updatePag = true) {
        int     checkLen = (selectables != null) ? selectables.Length : 0;
        if (ix >= 0 && ix < checkLen) {
            if (updatePag) {
                int     destPag = (this.player.isVertical || (this.activeModoHorExp && ! this.player.isVertical )) ? selectPags[ix].f : selectPags[ix].i;
                NavToPag(destPag);
            }
            ResetSelectablesImag();
            if (player.modeDpad) {
                if (selectables[ix] != null) { selectables[ix].Select(); }
                SetSelectableImag(ix);
            }
        }
    }

    void        ChkAndUpdatePagSelectable(int ix) {
        int     checkLen = (selectables != null) ? selectables.Length : 0;
        if (ix >= 0 && ix < checkLen) {
            int     destPag = (this.player.isVertical || (this.activeModoHorExp && ! this.player.isVertical )) ? selectPags[ix].f : selectPags[ix].i;
            NavToPag(destPag);
        }
    }

    /// <summary>
    /// Returns the table entry for the page only if that selectable really sits on that page;
    /// otherwise returns 0. Example: page 2, `vSelectIx[2]` = 9 and `selectPags[9].f` = 2 gives 9,
    /// but `.f` = 1 gives 0. An explicit `destPag` always uses the portrait tables and `.f`.
    /// </summary>
    int         dpaIxFirstInPage(int enterMov = 0, int destPag = -1) {
        if (destPag == -1) {
            int         pag = scrollCtrlr.posScreen;
            int[]       refArr = (this.player.isVertical || (this.activeModoHorExp && ! this.player.isVertical )) ?
                                 ((enterMov == 0) ? vSelectIx : ((enterMov == 99) ? vSelectIx99 : vSelectIxR))
                               : ((enterMov == 0) ? hSelectIx : ((enterMov == 99) ? hSelectIx99 : hSelectIxR));
            int         refArrLen = (refArr != null) ? refArr.Length : 0;
            if (pag >= 0 && pag < refArrLen) {
                int     selectLen = (selectables != null) ? selectables.Length : 0;
                int     ix = refArr[pag];
                if (ix >= 0 && ix < selectLen) {
                    int     posp = (this.player.isVertical || (this.activeModoHorExp && ! this.player.isVertical )) ? selectPags[ix].f : selectPags[ix].i;
                    if (posp == pag) { return ix; }
                }
            }
            return 0;
        }
        else {
            int     pag = destPag;
            int[]   refArr = (enterMov == 0) ? vSelectIx : ((enterMov == 99) ? vSelectIx99 : vSelectIxR);
            int     refArrLen = (refArr != null) ? refArr.Length : 0;
            if (pag >= 0 && pag < refArrLen) {
                int     selectLen = (selectables != null) ? selectables.Length : 0;
                int     ix = refArr[pag];
                if (ix >= 0 && ix < selectLen) {
                    int     posp = selectPags[ix].f;
                    if (posp == pag) { return ix; }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Clamps a negative page to 0 and a page above `screens` to the last page. It moves only if
    /// the page differs from the current one or was clamped. It animates the scroll when active in
    /// the hierarchy and jumps otherwise. Example: 3 screens, current 1, request -2 scrolls to 0; a
    /// request for 1 does nothing.
    /// </summary>
    public void     NavToPag(int qPag) {
        if (scrollCtrlr == null) { return; }

        int     maxPags = scrollCtrlr.screens;
        int     pagActual = scrollCtrlr.posScreen;
        bool    sameIx = false;

        if (qPag > maxPags) { qPag = maxPags - 1; sameIx = true; }
        if (qPag < 0) { qPag = 0; sameIx = true; }
        if (qPag != pagActual) { sameIx = true; }

        if (sameIx) {
            if (scrollCtrlr.gameObject.activeInHierarchy) { scrollCtrlr.ScrollToScreen(qPag); }
            else { scrollCtrlr.JumpToScreen(qPag); }
        }
    }

    //  --------------------- intervención externa (clicks de boton-ctrlrs en lugar de dpad)  ----------------------

    public void     ExternalFormActiv(string qSelectableName, IDpSource idpForm) {    //  sólo para los forms que pueden tener 2 pasos de activación
        // Finds the selectable by name, clears state, and marks it both highlighted and entered
        // with `idpForm` attached. `Update` then passes input to the form for "popForm" and "but"
        // types. With no name match, only `dpaNavApp` is cleared.
        if (player.dpaNavApp) { player.dpaNavApp = false; }

        int     selLenght = (selectables != null) ? selectables.Length : 0;
        for(int i = 0;  i < selLenght; i++) {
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

    public void      ExternalSelectBut(string qSelectableName) {
        if (player.dpaNavApp) { player.dpaNavApp = false; }

        int     selLenght = (selectables != null) ? selectables.Length : 0;
        for(int i = 0;  i < selLenght; i++) {
            if (selectables[i] != null && selectables[i].name == qSelectableName) {
                // "popForm" selectables keep the current popup and form state instead of being
                // reset.
                if (seelctTypes[i] != "popForm") { ResetDp(); }
                ixSelectableActual = i;
                dpaSelect(ixSelectableActual);
                break;
            }
        }
    }

    public void     ExternalSelectActiv(string qSelectableName) {
        if (player.dpaNavApp) { player.dpaNavApp = false; }

        int     selLenght = (selectables != null) ? selectables.Length : 0;
        for(int i = 0;  i < selLenght; i++) {
            if (selectables[i] != null && selectables[i].name == qSelectableName) {
                // The toggle is decided two frames later, after other handlers of the same click
                // have run.
                StartCoroutine(WaitToProcessExternalActiv(i));
                break;
            }
        }
    }

    IEnumerator   WaitToProcessExternalActiv(int ixs) {
        yield return new WaitForSeconds(0);
        yield return new WaitForSeconds(0);
        // Enters the selectable unless it is already both highlighted and entered. The `else`
        // branch is therefore reached only when both indices equal `ixs`, and it leaves.
        if (ixSelectableActual != ixs || ixSelectableActivo != ixs) {
            ixSelectableActual = ixs; 
            SetSelectableActivo(ixs);
        }
        else if (ixSelectableActual == ixs || ixSelectableActivo == ixs) {
            DesSelectableActivo(ixs);
        }
    }

    /// <summary>
    /// Always resets first, then scrolls to the selectable's page. Only "subPanel-pistas" and
    /// "spop" are entered, and their coroutines set both indices a frame later. For any other type
    /// the call only resets and scrolls, leaving both indices at -1.
    /// </summary>
    void        SetSelectableActivo(int ixSelectable, int ixOpc = -1) {
        ResetDp();
        if (ixSelectable >= 0 ) {
            ChkAndUpdatePagSelectable(ixSelectable);

            if (seelctTypes[ixSelectable] == "subPanel-pistas") {
                player.dpaNavActiva = true;
                StartCoroutine(PrepareNavPistas(ixSelectable, ixOpc));
            }
            else if (seelctTypes[ixSelectable] == "spop") {
                player.dpaNavActiva = true;
                StartCoroutine(PrepSpop(ixSelectable));
            }
        }
    }

    /// <summary>
    /// Leaves inner navigation and highlights the given selectable again. An out-of-range index
    /// falls back to the first selectable on the current page.
    /// </summary>
    void        DesSelectableActivo(int ixSelectable) {
        ResetDp();
        ixSelectableActual = ixSelectable;
        int     selLenght = (selectables != null) ? selectables.Length : 0;
        if (ixSelectableActual < 0 || ixSelectableActual >= selLenght) { ixSelectableActual = dpaIxFirstInPage(); }
        dpaSelect(ixSelectableActual);
    }

    IEnumerator   WaitAndDesActiv(int ixSelectable) {
        yield return new WaitForSeconds(0);
        DesSelectableActivo(ixSelectable);
    }


    //  --------------------- dpad navigation Update  ----------------------

    void         Update() {
        // App-level navigation takes all input. Otherwise input goes to plain navigation or to the
        // entered selectable's handler by type. "popForm" and "but" forward input to `dpform`
        // while it is active and leave as soon as it is not.
        if (player.dpaNavApp) { return; }

        if (ixSelectableActivo < 0) { dpaNavigation(); }
        else {
            if (seelctTypes[ixSelectableActivo] == "subPanel-pistas") { dpaNavPistas(); }
            else if (seelctTypes[ixSelectableActivo] == "spop") { dpaNavSpop(); }
            else if (seelctTypes[ixSelectableActivo] == "popForm") {
                if (this.dpform != null && this.dpform.IsActive()) { this.dpform.dpaNavigation(); }
                else { DesSelectableActivo(ixSelectableActivo);  }
            }
            else if (seelctTypes[ixSelectableActivo] == "but") {
                if (this.dpform != null && this.dpform.IsActive()) { this.dpform.dpaNavigation(); }
                else { DesSelectableActivo(ixSelectableActivo); }
            }
        }
    }

    /// <summary>
    /// Hands control to the cockpit navigation. The highlighted index survives the reset, so
    /// re-entering resumes from it.
    /// </summary>
    void    dpaNavigationESC(int fromNav = 0) {
        player.PlayAudioHud( player.popupOff );
        player.dpaNavActiva = false;
        int    ixl = ixSelectableActual;
        ResetDp();
        ixSelectableActual = ixl;
        player.PrepNavCpit(fromNav);
    }

    /// <summary>
    /// Hides every highlight image; null entries are skipped.
    /// </summary>
    void        ResetSelectablesImag() {
        int     selLenght = (seelectsImgs != null) ? seelectsImgs.Length : 0;
        for(int i = 0;  i < selLenght;  i++) {
            if (seelectsImgs[i] != null) { seelectsImgs[i].gameObject.SetActive(false); }
        }
    }
    void        SetSelectableImag(int ixSel) {
        int     checkLen = (seelectsImgs != null) ? seelectsImgs.Length : 0;
        if (ixSel >= 0 && ixSel < checkLen) {
            if (seelectsImgs[ixSel] != null) { seelectsImgs[ixSel].gameObject.SetActive(true); }
        }
    }

    /// <summary>
    /// Decides whether a selectable can take the highlight. Answer and solution sub-panels need an
    /// active parent, "but" needs an active object with an enabled Button, and every other type
    /// needs an active object.
    /// </summary>
    bool    IsSelectableActivo(int ixSel) {

        int     selectLen = (selectables != null) ? selectables.Length : 0;
        if (ixSel >= 0 && ixSel < selectLen && seelctTypes[ixSel] != null) {
            if (seelctTypes[ixSel] == "subPanel-answ") {
                if (selectables[ixSel].transform.parent.gameObject.activeInHierarchy) { return true; }
            }
            else if (seelctTypes[ixSel] == "subPanel-slv") {
                if (selectables[ixSel].transform.parent.gameObject.activeInHierarchy) { return true; }
            }
            else if (seelctTypes[ixSel] == "but") {
                if (selectables[ixSel].gameObject.activeInHierarchy && selectables[ixSel].GetComponent<Button>().enabled) { return true; }
            }
            else {
                if (selectables[ixSel].gameObject.activeInHierarchy) { return true; }
            }
        }
        return false;
    }

    /// <summary>
    /// Key codes from `DpaInput`: 99 means no input, a negative value is taken as positive, 0 is
    /// escape, 1–4 are left/right/up/down (matching the `lf`/`ri`/`up`/`dn` fields of
    /// `selectMovs`), and 5 is submit.
    /// </summary>
    void        dpaNavigation() {
        int     qKey = player.DpaInput();
        if (qKey == 99) { return; }
        if (qKey < 0) { qKey = -qKey;}
        if (qKey == 0) { dpaNavigationESC(); return; }
        int     selLenght = (selectables != null) ? selectables.Length : 0;
        if (selLenght == 0) { return; }

        // Without a valid highlight, the first key press only picks the first selectable on the
        // current page.
        if (ixSelectableActual < 0 || ixSelectableActual >= selLenght) {
            ixSelectableActual = dpaIxFirstInPage();
            if (player.modeDpad) { dpaSelect(ixSelectableActual); }
            return;
        }

        int     movLen = (selectMovs != null) ? selectMovs.Length : 0;
        if (qKey == 1) {
            player.PlayAudioHud( player.click );
            // Follows left targets for up to 16 hops until an available selectable is reached. If
            // none is found within 16 hops, the last one visited is selected anyway. Example: from
            // 3, with `lf` = 2 unavailable and `selectMovs[2].lf` = 1 available, the highlight
            // stops at 1. Without a `selectMovs` entry the index wraps from 0 to the last.
            for (int i = 0; i < 16; i++) {
                if (ixSelectableActual >= 0 && ixSelectableActual < movLen) {
                    int     tgt = selectMovs[ixSelectableActual].lf;
                    if (tgt >= 10000) { ActionMovTo(ixSelectableActual, tgt); return; }
                    ixSelectableActual = (tgt < 1000) ? tgt : SpecialMovTo(ixSelectableActual, tgt);
                }
                else {
                    if (ixSelectableActual <= 0) { ixSelectableActual = selLenght - 1; }
                    else { ixSelectableActual = ixSelectableActual - 1; }
                }
                if (IsSelectableActivo(ixSelectableActual)) { break; }
            }
            dpaSelect(ixSelectableActual);
        }
        else if (qKey == 2) {
            player.PlayAudioHud( player.click );
            // Same hop loop using right targets; without a `selectMovs` entry the index wraps from
            // the last to 0.
            for (int i = 0; i < 16; i++) {
                if (ixSelectableActual >= 0 && ixSelectableActual < movLen) {
                    int     tgt = selectMovs[ixSelectableActual].ri;
                    if (tgt >= 10000) { ActionMovTo(ixSelectableActual, tgt); return; }
                    ixSelectableActual = (tgt < 1000) ? tgt : SpecialMovTo(ixSelectableActual, tgt);
                }
                else {
                    if (ixSelectableActual >= selLenght - 1) { ixSelectableActual = 0; }
                    else { ixSelectableActual = ixSelectableActual + 1; }
                }
                if (IsSelectableActivo(ixSelectableActual)) { break; }
            }
            dpaSelect(ixSelectableActual);
        }
        else if (qKey == 3) {
            player.PlayAudioHud( player.click );
            for (int i = 0; i < 16; i++) {
                if (ixSelectableActual >= 0 && ixSelectableActual < movLen) {
                    int     tgt = selectMovs[ixSelectableActual].up;
                    if (tgt >= 10000) { ActionMovTo(ixSelectableActual, tgt); return; }
                    // Negative up targets leave to the cockpit. -3 picks entry 0 in portrait or
                    // expanded landscape and 1 otherwise.
                    if (tgt == -1) { dpaNavigationESC(0); return; }
                    if (tgt == -2) { dpaNavigationESC(1); return; }
                    if (tgt == -3) { dpaNavigationESC((this.player.isVertical || (this.activeModoHorExp && ! this.player.isVertical )) ? 0 : 1); return; }
                    ixSelectableActual = (tgt < 1000) ? tgt : SpecialMovTo(ixSelectableActual, tgt);
                }
                else {
                    if (ixSelectableActual <= 0) { ixSelectableActual = selLenght - 1; }
                    else { ixSelectableActual = ixSelectableActual - 1; }
                }
                if (IsSelectableActivo(ixSelectableActual)) { break; }
            }
            dpaSelect(ixSelectableActual);
        }
        else if (qKey == 4) {
            player.PlayAudioHud( player.click );
            // Same hop loop using down targets; the index wraps forward like right.
            for (int i = 0; i < 16; i++) {
                if (ixSelectableActual >= 0 && ixSelectableActual < movLen) {
                    int     tgt = selectMovs[ixSelectableActual].dn;
                    if (tgt >= 10000) { ActionMovTo(ixSelectableActual, tgt); return; }
                    ixSelectableActual = (tgt < 1000) ? tgt : SpecialMovTo(ixSelectableActual, tgt);
                }
                else {
                    if (ixSelectableActual >= selLenght - 1) { ixSelectableActual = 0; }
                    else { ixSelectableActual = ixSelectableActual + 1; }
                }
                if (IsSelectableActivo(ixSelectableActual)) { break; }
            }
            dpaSelect(ixSelectableActual);
        }

        // Redraws the highlight after any key, including submit, before the submit is handled.
        if (ixSelectableActual >= 0 && ixSelectableActual < selLenght) { ResetSelectablesImag(); SetSelectableImag(ixSelectableActual); }

        if (qKey == 5) {
            player.PlayAudioHud( player.click );
            if (ixSelectableActual < 0 || ixSelectableActual >= selLenght) {
                ixSelectableActual = dpaIxFirstInPage();
            }
            if (ixSelectableActual >= 0 && ixSelectableActual < selLenght) {
                // Submit acts only when the EventSystem's selected object is this selectable. If
                // nothing is selected, or another object is, it re-selects instead.
                if (EventSystem.current.currentSelectedGameObject == null) {
                    dpaSelect(ixSelectableActual);
                }
                else if (EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject) {
                    if (ixSelectableActual >= 0 && ixSelectableActual < selLenght && seelctTypes[ixSelectableActual] != null) {
                        // Sends the submit to the control, then calls `SetSelectableActivo`. For
                        // these types that only resets state and scrolls to the selectable's page.
                        if (seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop") {
                            int     iax = ixSelectableActual;
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);  // ------    SELECCION BUTTON VSCROLL O DROP
                            ixSelectableActual = iax;
                            SetSelectableActivo(ixSelectableActual);
                        }
                        else if (seelctTypes[ixSelectableActual] == "spop") {
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);  // ------    SELECCION BUTTON sPOP
                        }
                        else if (seelctTypes[ixSelectableActual] == "sform") {
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);  // ------    SELECCION BUTTON sform
                        }
                        else if (seelctTypes[ixSelectableActual] == "popForm") {
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);  // ------    SELECCION BUTTON popForm
                        }
                        else if (seelctTypes[ixSelectableActual] == "subPanel-pistas") {
                            SetSelectableActivo(ixSelectableActual);
                        }
                        else if (seelctTypes[ixSelectableActual] == "but") {
                            // State is cleared before the button's submit runs, and the index is
                            // restored so the highlight resumes from this button.
                            int ixs = ixSelectableActual;
                            ResetDp();
                            ixSelectableActual = ixs;
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixs].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);  // ------    SELECCION BUTTON 
                        }
                    }
                }
                else {
                    Debug.Log(" return  en selectable que no es el activo");
                    dpaSelect(ixSelectableActual);
                }
            }
        }
    }

    //  --------------------- dpad navigation Pistas de la opción seleccipnadx ----------------------

    IEnumerator   PrepareNavPistas(int ixSelectable, int ixOpc) {
        // After one frame, collects every Button under page 1's content in hierarchy order; by
        // default `GetComponentsInChildren` skips inactive ones. `ixOpc` -1 focuses the first
        // visible button, -2 the last visible, and any other value that index.
        yield return new WaitForSeconds(0);

        RectTransform   tContent = pgInfo2.contentRect;
        spds = null;
        if (tContent != null) {
            int     spdsl = 0;
            //  -------- CON COMPONENTS
            Button[]  butRt = tContent.GetComponentsInChildren<Button>();
            spds = new Selectable[butRt.Length];
            for(int i = 0;  i < butRt.Length;  i++) { spds[i] = butRt[i]; spdsl++; }

            Debug.Log("tContent >> num elements: " + spdsl.ToString());

        }

        ResetSelectablesImag();
        ixSelectableActivo = ixSelectable;

        ixSelectableActual = ixSelectable;

        if (ixOpc == -1)     { DpaPistasSelect( DpaPistasFirstVisible() ); }
        else if (ixOpc == -2) { DpaPistasSelect( DpaPistasLastVisible() ); }
        else                 { ixOver = ixOpc; DpaPistasSelect( ixOpc ); }
    }
    
    public void ExternalPistasSel(int ixOpc) {     //  llega el click sobre el boton de una pregunta
        // Handles a click on a pistas button. If the pistas list is already entered, only a
        // changed index is focused. Otherwise it enters the first selectable typed
        // "subPanel-pistas", starting at the clicked button.
        int     selLenght = (selectables != null) ? selectables.Length : 0;

        int    ixActivo = this.ixSelectableActivo;
        if (ixActivo >= 0 && ixActivo < selLenght && seelctTypes[ixActivo] == "subPanel-pistas") {
            if (this.ixOver != ixOpc) { this.ixOver = ixOpc; DpaPistasSelect(ixOpc); }
        }
        else {
            ixActivo = -1;
            for(int i = 0;  i < selLenght; i++) {
                if (seelctTypes[i] == "subPanel-pistas") { ixActivo = i; break; }
            }
            if (ixActivo >= 0) {
                ixSelectableActual = ixActivo;
                SetSelectableActivo(ixSelectableActual, ixOpc);
            }
        }
    }

    void    CancelNavPistas(int ixSelect, int movTo = 0) {
        // Moves 1–4 take the pistas selectable's neighbour from `selectMovs` and use it as a plain
        // index. An out-of-range value falls back to the first selectable on the page in
        // `DesSelectableActivo`.
        if (movTo == 1) { ixSelect = selectMovs[ixSelectableActual].lf; }
        else if (movTo == 2) { ixSelect = selectMovs[ixSelectableActual].ri; }
        else if (movTo == 3) { ixSelect = selectMovs[ixSelectableActual].up; }
        else if (movTo == 4) { ixSelect = selectMovs[ixSelectableActual].dn; }

        // Unity cannot start a coroutine on an inactive object, so the deferred path is used only
        // while active.
        if (base.gameObject.activeInHierarchy) { StartCoroutine(WaitAndDesActiv(ixSelect)); }
        else { DesSelectableActivo(ixSelect); }
    }

    /// <summary>
    /// Acts only in d-pad mode. It focuses the button and scrolls it into view; callers keep
    /// `ixOver` in step themselves.
    /// </summary>
    void    DpaPistasSelect(int ix) {
        int     selLenght = (spds != null) ? spds.Length : 0;
        if (player.modeDpad) {
            if (ix >= 0 && ix < selLenght) {
                if (spds[ix] != null) {
                    spds[ix].Select();
                    DpaPistasScrollVisible(ix);
                }
            }
        }
    }

    /// <summary>
    /// In content-local y, the visible window runs from `dy` (bottom) to `qy` (top). Example:
    /// content 1000, viewport 400 and normalized 0.5 give `dy` = -700 and `qy` = -300. The first
    /// button whose top is at or below -300, or which spans the bottom edge, is chosen. An empty
    /// list returns 0.
    /// </summary>
    int     DpaPistasFirstVisible() {
        ixOver = 0;
        float   cih = pgInfo2.contentRect.rect.height;
        float   vph = pgInfo2.viewPortRect.rect.height;

        float   dy = (cih - vph) * pgInfo2.scroll.normalizedPosition.y - cih;
        float   qy = dy + vph;

        int     spdsl = (spds != null) ? spds.Length : 0;
        for(var i = 0; i < spdsl; i++) {
            Transform     tch = spds[i].transform;
            RectTransform rt = tch.GetComponent<RectTransform>();

            float        posy = tch.localPosition.y;
            float        boty = posy - rt.rect.height;


            if (posy <= qy) { ixOver = i; break; }
            else if (posy > qy && boty < dy) { ixOver = i; break; }
        }
        return    ixOver;
    }

    /// <summary>
    /// Scans from the end and returns the first button whose bottom lies above the window bottom,
    /// or which spans it. An empty list returns 0.
    /// </summary>
    int     DpaPistasLastVisible() {
        ixOver = 0;
        float   cih = pgInfo2.contentRect.rect.height;
        float   vph = pgInfo2.viewPortRect.rect.height;

        float   dy = (cih - vph) * pgInfo2.scroll.normalizedPosition.y - cih;
        float   qy = dy + vph;

        int     spdsl = (spds != null) ? spds.Length : 0;
        for(var i = spdsl - 1; i >= 0; i--) {
            Transform     tch = spds[i].transform;
            RectTransform rt = tch.GetComponent<RectTransform>();

            float        posy = tch.localPosition.y;
            float        boty = posy - rt.rect.height;

            if (boty > dy) { ixOver = i; break; }
            else if (boty < dy && posy > qy) { ixOver = i; break; }
        }
        return    ixOver;
    }

    /// <summary>
    /// Scrolls by inverting the window formula: n = (bottom + content) / (content − viewport).
    /// Example: content 1000, viewport 400, margin 70 and a button top at -100 above a window of
    /// [-700, -300] give a new bottom of -430. Then n = 570/600 = 0.95, and the window becomes
    /// [-430, -30].
    /// </summary>
    void    DpaPistasScrollVisible(int ix) {
        int     spdsl = (spds != null) ? spds.Length : 0;
        if (player.modeDpad) {
            if (ix >= 0 && ix < spdsl) {
                float   cih = pgInfo2.contentRect.rect.height;
                float   vph = pgInfo2.viewPortRect.rect.height;

                Transform     tch = spds[ix].transform;
                RectTransform rt = tch.GetComponent<RectTransform>();

                float         posy = tch.localPosition.y;
                float         boty = posy - rt.rect.height;

                float     dy = (cih - vph) * pgInfo2.scroll.normalizedPosition.y - cih;
                float     qy = dy + vph;
                if (posy > qy) { 
                    float  dys = posy - vph + scroll_margin;
                    float  xn = (dys + cih) / ( cih - vph);
                    pgInfo2.scrollpanel.FreeScrollTo(xn);
                }
                else if (boty < dy) { 
                    float  dys = boty - scroll_margin;
                    float  xn = (dys + cih) / ( cih - vph);
                    pgInfo2.scrollpanel.FreeScrollTo(xn);
                }
            }
        }
    }

    void        dpaNavPistas() {
        int     spdsl = (spds != null) ? spds.Length : 0;
        // An empty button list leaves inner navigation at once.
        if (spdsl == 0) { DesSelectableActivo(ixSelectableActual); return; }
        int     qKey = player.DpaInput();
        if (qKey == 99) { return; }
        if (qKey < 0) { qKey = -qKey;}
        // Escape, left and right leave the list; escape and left/right leave toward the stored
        // index or the `selectMovs` neighbour respectively. Up at the first button and down at the
        // last also leave, through the pistas selectable's `up`/`dn` targets.
        if (qKey == 0) { player.PlayAudioHud( player.click ); CancelNavPistas(ixSelectableActual); }
        if (qKey == 1) { player.PlayAudioHud( player.click ); CancelNavPistas(ixSelectableActual, 1); }
        if (qKey == 2) { player.PlayAudioHud( player.click ); CancelNavPistas(ixSelectableActual, 2); }

        if (ixOver < 0 || ixOver >= spdsl) { DpaPistasSelect(DpaPistasFirstVisible()); }

        if (qKey == 3) {
            player.PlayAudioHud( player.click );
            if (ixOver > 0) {
                ixOver--;
                if (ixOver >= 0 && ixOver < spdsl) { DpaPistasSelect(ixOver); }
            }
            else {
                CancelNavPistas(ixSelectableActual, 3);
            }
        }
        else if (qKey == 4) {
            player.PlayAudioHud( player.click );
            if (ixOver < spds.Length - 1) {
                ixOver++;
                if (ixOver >= 0 && ixOver < spdsl) { DpaPistasSelect(ixOver); }
            }
            else {
                CancelNavPistas(ixSelectableActual, 4);
            }
        }
        else if (qKey == 5) {
            player.PlayAudioHud( player.click );
            if (ixOver >= 0 && ixOver < spdsl) {
                // Submit is sent to the focused pistas button itself, not to the selectable that
                // owns the list.
                ExecuteEvents.Execute<ISubmitHandler>(spds[ixOver].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);  // ------    SELECCION BUTTON
            }
        }
    }

    IEnumerator   PrepSpop(int ixSelectable) {
        yield return new WaitForSeconds(0);
        // Runs a frame after entry. It then takes the popup component and marks the selectable as
        // entered.
        spop = selectables[ixSelectable].gameObject.GetComponent<ShowPopUp>();
        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
    }

    void        dpaNavSpop() {
        // A missing or hidden popup cancels. Any key also closes the popup and returns to plain
        // navigation.
        if (spop == null) { CancelSpop(ixSelectableActual); }
        if (spop != null && ! spop.gameObject.activeInHierarchy) { CancelSpop(ixSelectableActual); }
        int     qKey = player.DpaInput();
        if (qKey == 99) { return; }
        player.PlayAudioHud( player.click );
        CancelSpop(ixSelectableActual);
    }

    void        CancelSpop(int ixSelect) {
        if (spop != null) { spop.SwitchOff(); }
        if (base.gameObject.activeInHierarchy) { StartCoroutine(WaitAndDesActiv(ixSelect)); }
        else { DesSelectableActivo(ixSelect); }
    }

    /// <summary>
    /// 10001 enters the pistas list at its first visible button and 10002 at its last. Other codes
    /// change nothing, and the calling loop returns without selecting.
    /// </summary>
    void        ActionMovTo(int ixSelec, int codMov) {
        if (codMov == 10001) {
            SetSelectableActivo(selectablePistasIx, -1);  //    ir a nav-pistas inf
        }
        else if (codMov == 10002) {
            SetSelectableActivo(selectablePistasIx, -2);  //    ir a nav-pistas sup
        }
    }

    /// <summary>
    /// Ignores both arguments and returns the first selectable on the current page.
    /// </summary>
    int     SpecialMovTo(int ixSelec, int codMov) {
        return dpaIxFirstInPage();
    }
}

#pragma warning restore 0414
