using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
#pragma warning disable 0219, 0414

/// <summary>
/// Start-screen panel controller. It lays out its child pages for portrait, landscape and landscape
/// "horizontal exp". It animates the start button and drives d-pad navigation over the selectables
/// array. Contextual widgets (dropdown, vertical scroll, info pop-up, external form) take over
/// input while active.
/// </summary>
public class PnlCtrlStart : IpanelCtrlr
{
    // de otros componetes
    public naveCtrlr player;        // player del juego
    public HsScreenCtrlr hsCtrlr;   // panel-ctrlr del puntaje
    
    public RepoAnimCurves rcurvas;      // repositorio de curvas de animación
    public PanelInfoOps pinfo;          // para abrir el panel de info

    public PgSupervisor pgSuperv1;
    public PgSupervisor pgSuperv2;
    public PgSupervisor pgSuperv3;
    public PgSupervisor pgSuperv4;

    public ScrollPanel scrollCtrlr;   // por si queremos navegar por los paneles de este componente (solicitud de un panel que este en el hijo)

    // pantalla //
    [Space(10)]
    public float panelMarginX_hor = 0;      // panel inactivo -> margen derecho e izquierdo de los panales (panel = pagina del libro)
    public float panelMarginX_ver = 0;
    public float panelMarginY_hor = 0;      // panel inactivo -> margen superior e inferior de los panales (panel = pagina del libro)
    public float panelMarginY_ver = 0;

	[Space(10)]
    public RectTransform rtLevelsScores;    // transformacion para escalar los grupos de levels y scores
    /// <summary>
    /// Optional per-page side margin, used only in landscape expanded mode when the page is wide
    /// enough.
    /// </summary>
    public float [] panelMarginX_horExpPags;

	[Space(10)]
    public PanelGrades panelGrades;

    [Space(10)]
    public RectTransform[] paneles;
    /// <summary>
    /// Filled by Inic from the content children and used as the page count by every layout loop.
    /// </summary>
    public int numChildPanels;
    
    [Space(10)]    
    public RectTransform panelRect;     // el panel de este componente
    public RectTransform viewRect;      // el viewport del panel
    public RectTransform contentRect;   // el contenedor de los paneles (el content del scrollview)

    [Space(10)]    
    public GameObject goClickmeUser;

    [Space(10)]    
    public Text tUserNick;      // nick del jugador
    public Image tUserAvatar;   // imagen del avatar del jugaodr

    [Space(10)]    
    public int minStatusToAnim = 0; 
    public float animStartButtonTime = 2f;      // tiempo de animación del boton start
    public float scaleButtonNext = 1.1f;        // cuando crece el botón
    public RectTransform rtbuttonNextGame;      // tranform del boton del start
    public Text txbuttonNextGame;               // label del boton del botón del start
    public bool scaleX = true;                  // cuando creces el 'boton start' en x y en y
    public bool scaleY = true;
    public bool animColor = true;
    public Color colorFrom = Color.white;       // color de texto cuando el 'boton start' crece
    public Color colorTo = Color.red;

    public AnimationCurve curveNextGame;
    public string curvaNextGameId;
    public bool curvaNextGameReverse;
    public WrapMode curvaNextGameWrapPre;
    public WrapMode curvaNextGameWrapPos;

    private IEnumerator animStartButtonCorout;
    public bool animStartButttonOn;

    [Space(10)]
    public int maxEscenarios = 1;

    public Ipos[] iposes;
    
    [Space(10)]
    public Text[] LangTexts;
    public int[] LangTextsIds;

    // modo horizontal > hay 200 pixeles a ambos lados 
    public bool allowModoHorExp = false;
    public bool activeModoHorExp = true;
    [Space(10)]     
    public float panelMarginX_horExp = 200f;
    /// <summary>
    /// Margin actually applied in the last expanded layout. It may be smaller than
    /// panelMarginX_horExp on narrow screens.
    /// </summary>
    public float panelMarginX_horExp_aplicado = 200f;
    [Space(10)]     
    public bool withCpit = true;
    public bool withManuApp = true;
    /// <summary>
    /// Not an inspector setting: RecalcScreenPos overwrites it every time.
    /// </summary>
    public float panelRateOfScreen = 0.5f;  // 1 = 100%

    // modo horizontal >> si aparecen los rectangulos del titulo y del fondo del segundo panel
    public RectTransform[] rtTitFondoHorExp;
    public float minWidthToHorExp = 800f;

    // modo d-pad
    [Space(30)]
    public Selectable[] selectables;
    /// <summary>
    /// Parallel to selectables. Each entry is a type tag: "drop", "vscroll", "spop" or "sform", or
    /// anything else for a plain button.
    /// </summary>
    public string[] seelctTypes; 
    /// <summary>
    /// Parallel to selectables. .f is the page in portrait or landscape expanded; .i is the page in
    /// plain landscape.
    /// </summary>
    public V2i[] selectPags;
    /// <summary>
    /// Indexed by page: the first selectable of each page, used for entering the page. The R arrays
    /// are used when entering from the other side (enterMov != 0).
    /// </summary>
    public int[] vSelectIx;
    public int[] hSelectIx;
    public int[] vSelectIxR;
    public int[] hSelectIxR;
    /// <summary>
    /// Optional. Indexes below its length move by this table. Higher indexes wrap linearly through
    /// selectables.
    /// </summary>
    public SelMovTo[] selectMovs;

    /// <summary>
    /// Selectable that d-pad input currently points at. -1 means none.
    /// </summary>
    public int ixSelectableActual = -1;
    /// <summary>
    /// Selectable whose contextual widget owns the input. -1 means normal navigation.
    /// </summary>
    public int ixSelectableActivo = -1;
    public int ixLastSelctable = -1;

    // dd
    public Dropdown ddActual = null;
    public ScrollRect ddActualScroll = null;
    public RectTransform ddActualViewport = null;
    public RectTransform ddActualContent = null;
    // scroll
    public Scrollbar vsActual = null;
    public ScrollRect vsScrollRect = null;
    public ScrollPanel vsScrolPanel = null;
    public Transform vsNavPanel = null;      // panel con botones de navegación atraves del panel
    // pop info
    public ShowPopUp spop = null;
    // formularios varios
    public IDpSource dpform = null;

    /// <summary>
    /// Contents from scMinH to scMaxH high map linearly to a level/score scale from scMinScY to
    /// scMaxScY. scMaxH must be greater than scMinH.
    /// </summary>
    public float scMaxH = 780f;
    public float scMinH = 675f;
    public float scMaxScY = 1f;
    public float scMinScY = 0.35f;
    public float scDScX1 = 0.2f;
    public float scDScX2 = 0.4f;

    /// <summary>
    /// Extra room left past a dropdown item when scrolling it into view, as a fraction of its
    /// height.
    /// </summary>
    public float scroll_margin = 0.3f;
    public float dropScrollDuration = 0.1f;
    public AnimationCurve acScroll = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    // navegación atraves del panel ver
    public Selectable[] spds = null;
    /// <summary>
    /// Highlighted index inside spds while a dropdown or scroll nav panel has the input.
    /// </summary>
    public int ixOver = -1;

    // recalcular screens poses
    [ContextMenu("Fill Array Poses")]
    public void FillArrayPoses () {
        // GetComponentsInChildren skips inactive objects, so hidden Ipos children are left out.
        iposes = gameObject.GetComponentsInChildren<Ipos>();
    }

    // iniciar todos los Iposes de Array Poses de forma automática numero escenarios configurados en el panel
    [ContextMenu("Inic escenarios en Array Poses")]
    public void InicEscenariosPoses () {
        int lli = iposes.Length;
        for (int i = 0; i < lli; i++) {
            iposes[i].SetNumEscenarios(maxEscenarios);
        }
    }

    // recalcular screens poses
    [ContextMenu("Save Screen Poses esc 0")]
    public void SetEditorScreenPos0 () {
        SavecAllIposes(0);
    }

    // recalcular screens poses
    [ContextMenu("Get Screen Poses esc 0")]
    public void GetEditorScreenPos0 () {
        // OJO EN EJECUTAR DESDE EDITOR ES NECESARIO ESPERAR A QUE LOS COMPONENTES ESTén DEESACTIVADOS TRAS 3 FRAME
        RecalcAllIposes(0);
    }
    // recalcular las posiciones respecto pantalla de los componentes 'Ipos' en una escena determinada
    public void RecalcAllIposes (int qEscenario) {
        int lli = iposes.Length;
        for (int i = 0; i < lli; i++) {
            iposes[i].RecalcScreenPos(qEscenario);
        }        
    }

    // actualiza todas las 'iposes' con su posición respecto de la pantalla
    public void SavecAllIposes (int qEscenario) {
        int lli = iposes.Length;
        for (int i = 0; i < lli; i++) {
            iposes[i].SetScreenPos(qEscenario);
        }   
    }

    [ContextMenu("Copia curvaNextGame")]
    private void GetGurvaNextGame () {
        curveNextGame = rcurvas.CurvaClon(curvaNextGameId, curvaNextGameReverse);
        curveNextGame.preWrapMode = curvaNextGameWrapPre;
        curveNextGame.postWrapMode = curvaNextGameWrapPos;
    }

    [ContextMenu("Editor Copia curvaNextGame")]
    private void EditorGetGurvaNextGame () {
        // The static instance exists only after RepoAnimCurves has initialised; in edit mode it
        // may be null.
        if (RepoAnimCurves.instance == null) {
            Debug.Log("!! instance es null >>  hay que re start RepoAnimCurves");
            return;
        }
        curveNextGame = RepoAnimCurves.instance.CurvaClon(curvaNextGameId, curvaNextGameReverse);
        curveNextGame.preWrapMode = curvaNextGameWrapPre;
        curveNextGame.postWrapMode = curvaNextGameWrapPos;
    }

    // si el panel incluye barra de tiulo y parte inferior con accesos a opciones del juego
    public override bool GetPanelCpit () {
        return withCpit;
    }

    // si el panel incluye un menu de accesos este returna 'true'
    public override bool GetPanelAppMenu () {
        return withManuApp;
    }

    public override int GetPagActual () {
        return scrollCtrlr.ActualPosition();
    }
  
    public override void SetPagActual (int qPag) {
        scrollCtrlr.JumpToScreen (qPag);
    }  

    public override int GetNumPags () {
        return numChildPanels;
    }

    // hay que avisar a este componente que ya todos los componentes estan inicializados (o son de una nueva inicialización)
    public override void Ready () {
        // Positions are recalculated before anything reads them. Saving is asked for last, after
        // all the animation state above has been applied.
        RecalcAllIposes(0);

        // boton start
        animStartButttonOn = false;
        ChkAnimButton();

        // player user
        if (player.GetOnReadyRings()) {
            player.AnimRings(0f);
        } else {
            player.AnimRingsReset();
        }
        if (player.GetOnReadyGradeAct()) {
            player.AnimGradeAct(0f);
        } else {
            player.ShowGradoAct();
        }
        if (player.GetOnReadyUser()) {
            player.AnimUser(0f);
        } else {
            player.AnimUserReset();
        }
        if (player.GetOnReadyAvatar()) {
            player.AnimAvatar(0f);
        } else {
            player.AnimAvatarReset();
        }
        if (player.GetOnReadyTots()) {
            player.AnimTots(-1f);
        } else {
            player.AnimTotsReset();
        }
        if (player.GetOnReadyLevToNum()) {
            player.AnimLevToNum(-1f);
        } else {
            player.AnimLevToNumReset();
        }

        if (hsCtrlr.hsHasChanged) {
            hsCtrlr.UpdatePanelHs();
        }

        // D-pad navigation starts only when app-level navigation is not active.
        if (!player.dpaNavApp) {
            InicDp();
        }

        // menus-paneles
        player.EsTimeToSave();
    }

    // el usuario ha pulsado sobre el score (puntos del usuario)
    public void BtScorePanelInfo () {
        pinfo.Open("explore", 4, true);
    }

	[ContextMenu("Test Stop Anim")]
    public void TestStopAnim () {
        if (animStartButttonOn || animStartButtonCorout != null) {
            if (animStartButtonCorout != null) StopCoroutine(animStartButtonCorout);
        }
        animStartButtonCorout = null;
        animStartButttonOn = false;
        rtbuttonNextGame.localScale = new Vector3(1f,1f,1f);
        txbuttonNextGame.color = colorFrom;
    }

    // comprueba si hay que animar o parar el botón start (el estado se chequea para evitar animPanel (coroutines) inncesarias
    [ContextMenu("Test Chk Anim")]
    public void ChkAnimButton () {
        // StartCoroutine cannot start on an inactive GameObject, so the check is skipped while the
        // panel is hidden. Ready calls it again when the panel is shown.
        if (!(enabled && gameObject.activeSelf && gameObject.activeInHierarchy)) return;

        if (player.gameStatus >= minStatusToAnim) {
            // Only starts when the animation is not already running. The coroutine sets
            // animStartButttonOn before its first yield, so a second call in the same frame does
            // not start another.
            if (!animStartButttonOn) {
                if (animStartButtonCorout != null) {
                    StopCoroutine(animStartButtonCorout);
                }
                // lanzar animación del boton..
                animStartButtonCorout = AnimCurveStartButton(rtbuttonNextGame, txbuttonNextGame, curveNextGame, animStartButtonTime, scaleX, scaleY, 1f, scaleButtonNext, animColor, colorFrom, colorTo);
                StartCoroutine(animStartButtonCorout);
            }
        } else {
            if (animStartButttonOn || animStartButtonCorout != null) {
                if (animStartButtonCorout != null) {
                    StopCoroutine(animStartButtonCorout);
                }
            }
            animStartButtonCorout = null;
            animStartButttonOn = false;
            rtbuttonNextGame.localScale = new Vector3(1f,1f,1f);
            txbuttonNextGame.color = colorFrom;
        }
    }

    // hay que avisar a este comoponente que otro panel va a estar activo en pantalla
    public override void End () {

    }

    public override void SetLang () {
        // LangTextsIds must be parallel to LangTexts, as built by ResetIndexLang.
        int lai = LangTexts.Length;
        for (int i = 0; i < lai; i++) {
            LangTexts[i].text = player.dicc1 [ LangTextsIds[i] ];
        }
    }

    // añade a la lista del diccionario los componentes tipo 'uiText' introducidos editor
    public override void CollectLang (List<string> collectLangArray) {
        int lai = LangTexts.Length;
        for (int i = 0; i < lai; i++) {
            // Duplicates are skipped, so equal texts share one dictionary entry.
            if (!collectLangArray.Contains(LangTexts[i].text)) collectLangArray.Add(LangTexts[i].text);
        }
    }

    // en el editor asigna los indices traducidos en base a los 'uiText'
    public override void ResetIndexLang (List<string> collectLangArray) {
        int lar = LangTexts.Length;
        // Rebuilt to the current length. Texts missing from the list get -1 and are skipped by
        // SetUiTextIndexLang.
        LangTextsIds = new int [lar];
        for (int i = 0; i < lar; i++) {
            int index = collectLangArray.IndexOf(LangTexts[i].text);        // indice del texto en el diccionario
            LangTextsIds[i] = index;
            if (index < 0) {
                Debug.Log ("ResetIndexLang >> texto no encontrado >> PnlCtrlStart >>  uiText: " + LangTexts[i].text + "  texto: " + LangTexts[i].text );
            }
        }
    }

    // pone en el array de traducción de textos los textos estáticos
    public override void CollectUiTexts () {

    }

    // actualiza el lenguaje num uitext 
    public override void SetUiTextIndexLang (List<string> langArray) {
        int ltx = LangTextsIds.Length;
        int ix;
        for (int i = 0; i < ltx; i++) {
            ix = LangTextsIds[i];
            if (ix < 0) {
                Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts[i].name + "  texto: " + LangTexts[i].text);
            } else {
                LangTexts[i].text = langArray [ix];                
            }
        }
    }
	
    // Solo en paneles tipo 3D. cuando AppMenu activa un zoom en un panel concreto, el panel llama a esta función si quiere recibir el mensaje
    public override void SetTouchZoom (int qPag, float qZoom, Vector2 posTouch1, Vector2 posTouch2) {

    }

    // MENTOD GHETTO >> temporal por inicializacion de panel-ctrlr
    [ContextMenu("Inic Panel-ctrlr Start")]
    public override void Inic () {
        // Expected hierarchy: child 0 is the viewport, its child 0 is the content, and each
        // content child is a page. An early return leaves the previous references untouched.
        if (transform.childCount < 1) return;
        if (transform.GetChild(0).childCount < 1) return;

        Transform myContent = transform.GetChild(0).GetChild(0);   // recoger hijo que contiene los paneles

        panelRect = this.GetComponent<RectTransform>();
        viewRect = transform.GetChild(0).GetComponent<RectTransform>();
        contentRect = myContent.GetComponent<RectTransform>();
        
        numChildPanels = myContent.childCount;
        if (numChildPanels <= 0) return;

        paneles = new RectTransform[numChildPanels];
        for (int i = 0; i < numChildPanels; i++) {
            paneles[i] = myContent.GetChild(i).GetComponent<RectTransform>();
        }

        // ScrollPanel must sit on this same GameObject.
        scrollCtrlr = this.GetComponent<ScrollPanel>();
    }
    // MENTOD GHETTO >> temporal por inicializacion de panel-ctrlr

    void Awake () {
    }

    // si el panel tiene la posibilidad de un modo 'horizontal exp' (comportamiento diferente si es landscape y si es portrait)
    public override bool GetPanelHorAllowModoExp () {
        return allowModoHorExp;
    }  
    
    // devuelve 'true' si el panel esta en modo 'normal'; y 'false' si esta en modo 'horizontal explorer'        
    public override bool GetPanelHorModoExp () {
        return activeModoHorExp;
    }

    // si el panel esta activo se modo 'horizontal explorer', si esta en modo 'normal', lo convierte ah Modo H EXp
    // devuelve 'true' si el panel cambio a modo 'horizontal exp' : 'false' en otro caso
    public override bool SwitchPanelHorModoExp () {
        // Returns the new state, so false means either switched off or not allowed.
        if (allowModoHorExp) {
            activeModoHorExp = !activeModoHorExp;
            return activeModoHorExp;
        }
        return false;
    }

    // aplica un valor al posible modo horizontal exp;  
    // devuelve el valor intruducido si el panel admite esa posibilidad; en caso contrario returna 'false'
    public override bool SetPanelHorModoExp (bool onoff) {
        if (allowModoHorExp) {
            activeModoHorExp = onoff;
            return activeModoHorExp;
        }
        return false;
    }

        // recalcula el escalado de los paneles en función de las dimesiones de la pantalla del dispositivo
    public override void RecalcScreenPos (float screenWidth, bool esCambioOrientac = false) {

        // 1 shows one page per screen width and 0.5 shows two. Landscape in expanded mode always
        // forces 1.
        ModoPagina rateLib = player.isVertical ? player.portratitModoPag : player.landscapeModoPag;
        panelRateOfScreen =  rateLib == ModoPagina.CompletoPorPag ? 1f : 0.5f;
        if (activeModoHorExp && (!player.isVertical)) panelRateOfScreen = 1f;        // modo 'horizontal exp' en 'land' solo caben dos paneles        
        

        // tamaño del panel (nunca vale cero!!)
        float panelHeight = panelRect.sizeDelta.y;
        // Only the width follows the screen. The height read just above is kept and reused for the
        // viewport and pages.
        panelRect.sizeDelta = new Vector2(screenWidth, panelHeight);    // todos los paneles miden lo mismo y deben caber en la pantalla


        // al elemento den medio (contentPanel-->content) se le añaden lateralmente los margenes y las barras inf y sup
        panelHeight = panelHeight - (player.isVertical ? panelMarginY_ver : panelMarginY_hor) + player.overscanH;
        // The viewport loses the vertical margin for the orientation and gains overscanH. The
        // content is then sized to hold every page: screenWidth × panelRateOfScreen ×
        // numChildPanels, e.g. 1920 × 0.5 × 4 = 3840.
        viewRect.sizeDelta = new Vector2(screenWidth, panelHeight);

        // al elemento más amplio (contentPanel-->content) se restan laterlamente los margenes
        contentRect.sizeDelta = new Vector2(screenWidth * panelRateOfScreen * numChildPanels, panelHeight);

        // calculo del margen en x de los panales hijos {si es vertical no hay ningún margen}
        float panelMarginX = player.isVertical ? panelMarginX_ver - player.oversacnW: panelMarginX_hor - player.oversacnW;
        // The margin applies to both sides, so page width = slot width − 2 × margin. oversacnW is
        // subtracted before doubling.
        float totalMarginWidth = 2f * panelMarginX;    // el margen es por propio elemento, y la longitud final es margen izqueirdo más blanco más margen derecho

        // si el panel es grande, modo hoizontal expandido
        float canvasPanelWidth = screenWidth * panelRateOfScreen - (2f * panelMarginX_horExp);
        // The expanded layout is used only if a page, after subtracting the configured side
        // margins, stays wider than minWidthToHorExp. Example: 1920 × 1 − 2 × 200 = 1520 > 800.
        bool bigEnought = (canvasPanelWidth > minWidthToHorExp);
        if (activeModoHorExp && (!player.isVertical)) {
            
            if (bigEnought) {
                panelMarginX = panelMarginX_horExp;
                totalMarginWidth = 2f * panelMarginX;   
                panelMarginX_horExp_aplicado = panelMarginX_horExp;             
            } else {
                // The screen is too narrow for the configured margin, so the margin shrinks until
                // the page is exactly minWidthToHorExp wide. Example: 1000 × 1 gives 0.5 × (1000 −
                // 800) = 100 per side and an 800 wide page.
                panelMarginX_horExp_aplicado = 0.5f * (screenWidth * panelRateOfScreen - minWidthToHorExp);
                panelMarginX = panelMarginX_horExp_aplicado;   
                totalMarginWidth = 2f * panelMarginX;   
            }
        }

        // a cada 'page' del this.component se le establece el tamaño y la posicion
        for (int i = 0; i < numChildPanels; i++) { 
            // si estan habilitados los margenes individuales por pagina; para panel 'horizontei' expadido cuando es landscape
            int lhe = panelMarginX_horExpPags != null ? panelMarginX_horExpPags.Length : 0;
            // A per-page margin is never reset inside the loop, so pages past the end of
            // panelMarginX_horExpPags keep the margin of the last overridden page.
            if (panelMarginX_horExpPags != null && i < lhe && activeModoHorExp && (!player.isVertical) && bigEnought) {
                panelMarginX = panelMarginX_horExpPags[i];
                totalMarginWidth = 2f * panelMarginX;
            }

            float panelPosY = paneles[i].anchoredPosition.y;                
            paneles[i].sizeDelta = new Vector2 (screenWidth * panelRateOfScreen - totalMarginWidth, panelHeight);
            // Pages sit side by side, each one page-slot wide, and shift right by their own
            // margin. Example: width 1920, rate 0.5, margin 40 puts page 2 at x = 2 × 960 + 40 =
            // 1960 with width 960 − 80 = 880.
            paneles[i].anchoredPosition = new Vector2 (i*screenWidth*panelRateOfScreen + panelMarginX, panelPosY);
        }

        // para este panel, solo si tiene componente 'scrollPanel', se configura para poder controlar la navegacion por los 'panels' de este componente
        scrollCtrlr.UpdateModoPag(numChildPanels, activeModoHorExp, -1);

        // el dibujo del rectangulo del titulo de la segunda pagina  
        int ltt = rtTitFondoHorExp != null ? rtTitFondoHorExp.Length : 0;
        // Title/background rectangles are shown only in landscape expanded mode when the page is
        // wide enough. In every other case they are hidden, so a switch back always clears them.
        if (activeModoHorExp && (!player.isVertical) && bigEnought) {
            int lhe = panelMarginX_horExpPags != null ? panelMarginX_horExpPags.Length : 0;
            for (int i = 0; i < ltt; i++) {
                // si estan habilitados los margenes individuales por pagina; para panel 'horizontei' expadido cuando es landscape
                if (panelMarginX_horExpPags != null && i < lhe && activeModoHorExp && (!player.isVertical)) {
                    panelMarginX = panelMarginX_horExpPags[i];
                    totalMarginWidth = 2f * panelMarginX;
                }

                // Each rectangle is shifted left by the margin of its own page index, or by the
                // last margin computed when the per-page array is shorter.
                rtTitFondoHorExp[i].gameObject.SetActive(true);
                // en segundo panel centras
                rtTitFondoHorExp[i].anchoredPosition = new Vector2 (- (panelMarginX), rtTitFondoHorExp[i].anchoredPosition.y);
            }
        } else {
            for (int i = 0; i < ltt; i++) {
                rtTitFondoHorExp[i].gameObject.SetActive(false);
            }
        }        
        // Ipos screen positions are recalculated only after pages are resized, because they depend
        // on the new layout.
        RecalcAllIposes(0);

        // redimesionar lvl y score
        UpdateLevelScoresScale();
        
        // si no se hace el pintado antes de la barra de desplazamiento de panel no se pintan las 2x10 caras
        panelGrades.UpdtContent(false);

        // reescalado de los panelws de highscore si return hay >> void Redraw () pero no se acutza la posicion
        if (player.panelActivo == 1) {
            // High-score panels are redrawn here only while panel 1 is the active one.
            hsCtrlr.UpdatePanelHs();
        }
    }
            
    // redimesionar lvl y score
    public void UpdateLevelScoresScale () {

        // lvl y score
        float difH = scMaxH - scMinH;
        float difS = scMaxScY - scMinScY;
        float contentH = contentRect.sizeDelta.y;

        if (contentH < scMinH) contentH = scMinH;
        if (contentH > scMaxH) contentH = scMaxH;

        // Heights outside the range are clamped first, so factor always lies in 0..1. Example:
        // 727.5 gives 0.5 and a scale of 0.35 + 0.65 × 0.5 = 0.675.
        float factor = (contentH - scMinH ) / difH;  // 0..1
        float correctHor = 0;

        // en landscape hay que dismuir para que no se solapen panel grados y panel lvl-score
        if (!player.isVertical) {
            // In landscape the extra amount goes to x only, so the level/score group widens
            // without growing taller.
            correctHor = activeModoHorExp ? scDScX2 : scDScX1;
        }

        float scala= scMinScY + difS * factor;
        rtLevelsScores.localScale = new Vector3 (scala + correctHor, scala, 1f);
    }

    // limpiar si esto tiene elementos estáticos
    public override void Clean () {
        // Always the four fixed supervisors, in this order.
        pgSuperv1.Clean();
        pgSuperv2.Clean();
        pgSuperv3.Clean();
        pgSuperv4.Clean();
    }

    // limpiar los busys creados'popUps-paneles contextuales'
    public override void CleanMenuPanels () {
        pgSuperv1.CleanMenuPanels();
        pgSuperv2.CleanMenuPanels();
        pgSuperv3.CleanMenuPanels();
        pgSuperv4.CleanMenuPanels();
    }






    // animación consciente del juego :: vibración
    // ojo el escale en la y main (desde 1 a 1.2 luego a 1) (ver hud de ug sima puntuacion)
    // ojo cambio de color del texto main (de negro a negro a rojo clarito a rojo fuerton a rojomedio clarito a negro)  (ver hud de ug sima puntuacion)
    private IEnumerator AnimStartButton (RectTransform rt, Text tx, float timeAnim, bool scaleX, bool scaleY, float from, float to, bool animColor, Color colorFrom, Color colorTo) {
        animStartButttonOn = true;

        Vector3 scaleOrig = new Vector3 (from, from, 1f);
        float duration = timeAnim/2f;

        bool animTx = (tx != null && animColor);

        // sin estos niveles animar el boton
        while (player.gameStatus >= minStatusToAnim) {

            if (rt != null) {
                // crecer ida y vuelta
                float starttime = Time.realtimeSinceStartup;
                while (true) {
                    float ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) break;
                    float t = ctime / duration;

                    if (scaleX || scaleY) {
                        float factor = Mathf.Lerp(from, to, Mathf.Sin (t * Mathf.PI * 0.5f) );
                        rt.localScale = new Vector3 (scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
                    }

                    if (animTx) {
                        tx.color = Color.Lerp(colorFrom, colorTo, Mathf.Sin (t * Mathf.PI * 0.5f));
                    }

                    yield return new WaitForSeconds(0);
                }

                // crecer vuelta 
                starttime = Time.realtimeSinceStartup;
                while (true) {
                    float ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) break;
                    float t = ctime / duration;

                    if (scaleX || scaleY) {
                        float factor = Mathf.Lerp(from, to, Mathf.Cos (t * Mathf.PI * 1f) );
                        rt.localScale = new Vector3 (scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
                    }                    

                    if (animTx) {
                        tx.color = Color.Lerp(colorFrom, colorTo, Mathf.Cos (t * Mathf.PI * 1f)); 
                    }

                    yield return new WaitForSeconds(0);
                }

            } else {
                break;
            }
        }
        
        animStartButttonOn = false;

        // volver a color negro
        if (animColor) {
            tx.color = colorFrom;
        }

        // asegurarse que vuelve a reposo
        rt.localScale = scaleOrig;
    }

    // animacion consinete del juego: vibracion
    // ojo el escale en la y main (desde 1 a 1.2 luego a 1) (ver hud de ug sima puntuacion)
    // ojo cambio de color del texto main (de negro a negro a rojo clarito a rojo fuerton a rojomedio clarito a negro)  (ver hud de ug sima puntuacion)
    private IEnumerator AnimCurveStartButton (RectTransform rt, Text tx, AnimationCurve ac, float timeAnim, bool scaleX, bool scaleY, float from, float to, bool animColor, Color colorFrom, Color colorTo) {
        // The loop only ends when gameStatus drops below minStatusToAnim or rt is null, and this
        // is checked only between full grow/shrink cycles.
        animStartButttonOn = true;

        Vector3 scaleOrig = new Vector3 (from, from, 1f);
        // Each cycle is two halves. Example: 2 s gives 1 s to grow along the curve and 1 s back
        // along the same curve reversed.
        float duration = timeAnim/2f;

        bool animTx = (tx != null && animColor);

        // sin estos niveles animar el boton
        while (player.gameStatus >= minStatusToAnim) {

            if (rt != null) {
                // crecer ida y vuelta
                float starttime = Time.realtimeSinceStartup;
                // Uses unscaled real time, so the button keeps pulsing when Time.timeScale is 0.
                while (true) {
                    float ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) break;
                    float t = ctime / duration;
                    float eval = ac.Evaluate(t);

                    if (scaleX || scaleY) {
                        float factor = Mathf.Lerp(from, to, eval );
                        rt.localScale = new Vector3 (scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
                    }

                    if (animTx) {
                        tx.color = Color.Lerp(colorFrom, colorTo, eval);
                    }

                    yield return new WaitForSeconds(0);
                }

                // crecer vuelta 
                starttime = Time.realtimeSinceStartup;
                while (true) {
                    float ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) break;
                    // Curve evaluated from 1 back to 0, so the return mirrors the growth.
                    float t = 1f - ctime / duration;
                    float eval = ac.Evaluate(t);

                    if (scaleX || scaleY) {
                        float factor = Mathf.Lerp(from, to, eval );
                        rt.localScale = new Vector3 (scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
                    }                    

                    if (animTx) {
                        tx.color = Color.Lerp(colorFrom, colorTo, eval); 
                    }

                    yield return new WaitForSeconds(0);
                }

            } else {
                break;
            }
        }
        
        // Rest state is scale (from, from, 1), which with from = 1 matches what ChkAnimButton and
        // TestStopAnim restore.
        animStartButttonOn = false;

        // volver a color negro
        if (animColor) {
            tx.color = colorFrom;
        }

        // asegurarse que vuelve a reposo
        rt.localScale = scaleOrig;
    }

    // navegar atraves de los paneles hijos (no hay scroll s modo independiente del alayot principal pero usa los mimos métodos para ubicar los hijos)
    // en base al panel actual o al cual quiere ir el usuario 
    public void NavToPag (int qPag) {
        // control de que los scripts están asignados
        if (scrollCtrlr == null) return;
    
        int limit = scrollCtrlr.screens;
        int activeN = scrollCtrlr.posScreen;
        bool saltar = false;
        
        // Requests above the page count go to the last page and negatives go to 0. A page request
        // equal to the current one does nothing unless it was clamped.
        if (qPag > limit) {
            qPag = limit - 1; //hijo[limit -1]
            saltar = true;
        }
        
        if (qPag < 0) {
            qPag = 0;
            saltar = true;
        }

        if (qPag != activeN) {
            saltar = true;
        }
        
        if (saltar) {
            // The animated scroll needs an active object; otherwise the panel jumps directly.
            if (scrollCtrlr.gameObject.activeInHierarchy) {
                scrollCtrlr.ScrollToScreen (qPag);
            } else {
                scrollCtrlr.JumpToScreen (qPag);
            }
        }
    }

    private void OnEnable () {
        EnableDp();
    }
    
    // al no estar visibe el panel, el resto de funcionalidad no deseada debe estar desactivada (selectables y botones)
    private void OnDisable () {
        ResetDp();            
    }	

    private void EnableDp () {
        // Enabling the panel hands input back from app navigation to this panel's Update.
        player.dpaNavApp = false;
        ResetDp();
    }


    // hacer visible la navegacion dpad cuando el jugador interactuar con elementos interactivos con este panel
    private void InicDp () {

        player.dpaNavApp = false;

        ResetDp ();

        // la primera ves que se visualiza el menu de navegación seleccionar el inicio que indique el panel 
        // cuando se abre el panel layout no compartimos ninguno de sus paneles
        // cuando navegamos atraves del panel siempre esa `pagina = 0` y `panel = 0`, el de la izquierda y abajo (y no tner activado el primer componente en el panel de la izquierda, al estar ya en el izquierdo al cerrar petaba)
        if (player.modeDpad) {
            // In d-pad mode the first view selects the first selectable of the current page.
            ixSelectableActual = dpaIxFirstInPage(0);
            dpaSelect (ixSelectableActual);
        }
    }

    /// <summary>
    /// Releases every contextual widget: it closes the pop-up and the active form and hides the
    /// scroll nav panel. It does not touch player.dpaNavApp.
    /// </summary>
    public override void ResetDp () {        
        ixSelectableActivo = -1;
        ixSelectableActual = -1;
        ddActual = null;
        vsActual = null;
        if (vsNavPanel != null) vsNavPanel.gameObject.SetActive(false);

        player.dpaNavActiva = false;

        // cerrar pop info de selectables
        if (spop != null) spop.SwitchOff();
        spop = null;

        // cerrar selectable-form
        if (dpform != null && dpform.IsActive()) dpform.Close();
        dpform = null;
    }

    // entrar todo a principio de modo layout
    public override void EnterDpa (int enterNav) {
        // Out-of-range results are ignored, and selection happens only in d-pad mode.
        int ix = dpaIxFirstInPage(enterNav);
        int ls = selectables != null ? selectables.Length : 0;
        if (ix >= 0 && ix < ls) {
            ixSelectableActual = ix;
            if (player.modeDpad) dpaSelect(ixSelectableActual);
        }
    }
      
    // dos componentes externos pero que se mueven en este panel
    public void ExternalFormActiv (string qSelectableName, IDpSource idpForm) {        
        // Looked up by GameObject name; the first match wins. Marking the selectable active with
        // dpaNavActiva routes Update to the "sform" branch.
        CleanMenuPanels();
        // salir del navigation-app (si se esta en el) sin habilitar la navegacion
        if (player.dpaNavApp) player.dpaNavApp = false;
        
        int ls = selectables != null ? selectables.Length : 0;

        for (int i = 0; i < ls; i++) {
            Selectable sel = selectables[i];
            if (sel != null && sel.name == qSelectableName) {
                ResetDp ();
                player.dpaNavActiva = true;
                dpform = idpForm;
                ixSelectableActual = i;
                ixSelectableActivo = i;
                break;
            }
        }
    }

    // seleccionar el boton marcado externamente
    public void ExternalSelectBut (string qSelectableName) {
        
        CleanMenuPanels();
        // salir del navigation-app (si se esta en el) sin habilitar la navegacion
        if (player.dpaNavApp) player.dpaNavApp = false;
        
        int ls = selectables != null ? selectables.Length : 0;

        for (int i = 0; i < ls; i++) {
            Selectable sel = selectables[i];
            if (sel != null && sel.name == qSelectableName) {
                ResetDp ();
                ixSelectableActual = i;
                // Only the index is set outside d-pad mode, so nothing is highlighted visibly.
                if (player.modeDpad) {
                    selectables[ixSelectableActual].Select();
                }
                break;
            }
        }
    }
    
    // si panel externo activa componente de este panel (como pop-up o panel contextual)
    public void ExternalSelectActiv (string qSelectableName) {

        CleanMenuPanels();
        // salir del navigation-app (si se esta en el) sin habilitar la navegacion
        if (player.dpaNavApp) player.dpaNavApp = false;
        
        int ls = selectables != null ? selectables.Length : 0;

        for (int i = 0; i < ls; i++) {
            Selectable sel = selectables[i];
            if (sel != null && sel.name == qSelectableName) {
                StartCoroutine(WaitToProcessExternalActiv (i));
                break;
            }
        }        
    }

    // ojo : a veces el _enable_ de este panel se realiza después andando el enable del panel que llama
    // así que hay que esperar a que _enbable_ de este panel se realize antes de iniciar el pop_up
    private IEnumerator WaitToProcessExternalActiv (int ixs) {
        // Two frames pass: one for the calling panel and one for this panel's enable, start and
        // update. Only then is the pop-up started, so ResetDp from OnEnable cannot wipe it.
        yield return new WaitForSeconds(0f);                            // panel=que manda   
        yield return new WaitForSeconds(0f);                            // panel=this >> destino del .enable y .start y .update
        // Toggles: this runs the selectable in contextual mode unless it is already both current
        // and active, in which case it releases it back to normal navigation.
        if (ixSelectableActual != ixs || ixSelectableActivo != ixs) {
            ixSelectableActual = ixs;
            SetSelectableActivo (ixs);
        } else if (ixSelectableActual == ixs || ixSelectableActivo == ixs) {
            DesSelectableActivo (ixs);
        }
    }
    
    void Update () {
        // si no se usa el Dpad la ejecución aqui se anula
        if (player.dpaNavApp) {
            // While app-level navigation is on, this panel ignores the d-pad entirely.
            return;
        }
        
        // selectable normal de datapad
        if (ixSelectableActivo < 0) {
            // With no contextual widget active, input is plain selectable navigation. Otherwise it
            // is dispatched by the type tag of the active selectable.
            dpaNavigation ();
        }

        // dropdown. si es dropdown en lugar de un Selectable común hay que tener un tratamiento diferente
        // Ojo en los DropDown se incluye previamente en el array 'selectables' en el puesto del ixSelectableActivo un selectable para mantener los valores del selectkey;
        // de esta forma al cerrar el dropDown el 'dpaNavigation' recupera el selectabke para continuar por el array 'selectables'
        else if (seelctTypes[ixSelectableActivo] == "drop") {            
            dpaNavDropDn ();
        }

        // scrollvertical
        else if (seelctTypes[ixSelectableActivo] == "vscroll") {            
            dpaNavVscroll();
        }

        // info-popup
        else if (seelctTypes[ixSelectableActivo] == "spop") {            
            dpaNavSpop();
        }

        // selectable + canvas externo  (cuando se desactiva el canvas se llama a este metodo para continuar la navegación del panel)
        else if (seelctTypes[ixSelectableActivo] == "sform") {
            // Once the external form closes, control returns to the selectable that opened it.
            if (dpform != null && dpform.IsActive()) {
                dpform.dpaNavigation ();
            } else {
                DesSelectableActivo (ixSelectableActivo);
            }
        }
    }

    // este layout ha encontrado un selectable que necesita traspasar el control a otro script (dropdown, por ejemplo). 
    // este método traspasa desde el array 'selectabes' donde sigue el valor de 'ixSelectableActivo' al script concreto 
    private void SetSelectableActivo (int ixSelectable) {

        // ResetDp sets ixSelectableActivo to -1 until the Prep coroutine runs next frame. During
        // that frame Update still sends input to dpaNavigation.
        ResetDp ();

        // nuevo selectable
        if (ixSelectable >= 0) {
            CleanMenuPanels();

            // procesar drop down
            if (seelctTypes[ixSelectable] == "drop") {
                // Only "drop", "vscroll" and "spop" are taken over here. "sform" becomes active
                // only through ExternalFormActiv.
                player.dpaNavActiva = true;
                StartCoroutine(PrepNavDropList (ixSelectable));
            }

            // procesar vertical scroll
            else if (seelctTypes[ixSelectable] == "vscroll") {
                player.dpaNavActiva = true;
                StartCoroutine(PrepNavVscroll (ixSelectable));
            }


            // procesar pop info
            else if (seelctTypes[ixSelectable] == "spop") {
                player.dpaNavActiva = true;
                StartCoroutine(PrepSpop (ixSelectable));
            }
        }            
    }

    // este layout se hace activo para técnicas dpad normales //
    // ojo hay veces que desde llamada externa se invoca el metodo antes de q el panel esté todavia activo (linea 744);al asigna ixselectableActual = ix;y el algo trata de hacer dpaSelect(ix)
    // ojo cuando la linea 744 es ixSelectableActual = ix en este método estableces ixSelectbleActivo = -1 y eso provoca que dpaSelect(ix) falle
    // en dpaSelect solo se incluye el control de selectable normal no contexytual al llamarse en otros métodos la variable 'player.dpaNavActiva' siempre da vlaor false <<but error en ixSelectableActual = ix;
    private void DesSelectableActivo (int ixSelectable) {

        // Everything is cleared, then the given index is restored. With -1 it falls back to the
        // first selectable of the current page.
        ResetDp();

        ixSelectableActual = ixSelectable;
        if (ixSelectableActual < 0) {
            ixSelectableActual = dpaIxFirstInPage(0);
        }
        dpaSelect(ixSelectableActual);                
    }

    // usado por algunos componenentes externos para continuar la navegación al prceso anterior
    private IEnumerator WaitAndDesActiv () {
        // One frame later, so the restore runs after the current Update. It is started only while
        // active, since coroutines cannot run otherwise.
        yield return new WaitForSeconds(0f);
        DesSelectableActivo (ixSelectableActual);
    }

    /*********** panel contextual de info *************/
    // iniciar componente 
    private IEnumerator PrepSpop (int ixSelectable) {
        yield return new WaitForSeconds(0f);
        
        spop = selectables[ixSelectable].gameObject.GetComponent<ShowPopUp>();
        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
    }

    // navegación atraves del panel standar;  ojo no hay que cambiar el variable ixSelecgtableActual del padre
    private void dpaNavSpop () {
        
        // Closes when the pop-up is gone or hidden. Otherwise any key closes it.
        if (spop == null) CancelSpop(ixSelectableActual);
        if (spop != null && (!spop.gameObject.activeInHierarchy)) CancelSpop(ixSelectableActual);

        int dpin = player.DpaInput();
        if (dpin == 99) return;

        // cualquier tecla cierra este selectable
        player.PlayAudioHud (player.click);
        CancelSpop(ixSelectableActual);
        
    }

    // desactiva el componente (explorador, carpeta, selectInfo) y restaura el control de la navegación al emisor
    private void CancelSpop (int ixSelect) {

        if (spop != null) spop.SwitchOff();
        if (gameObject.activeInHierarchy) {
            StartCoroutine(WaitAndDesActiv());
        } else {
            DesSelectableActivo (ixSelect);
        }
    }
    /*********** panel contextual de info ENDDD *************/


    /*********** navegar con vscroll *************/
    // iniciar componente vscroll
    private IEnumerator PrepNavVscroll (int ixSelectable) {
        yield return new WaitForSeconds(0f);
        
        vsActual = selectables[ixSelectable].gameObject.GetComponent<Scrollbar>();
        vsScrollRect = selectables[ixSelectable].transform.parent.GetComponent<ScrollRect>();
        vsScrolPanel = selectables[ixSelectable].transform.parent.GetComponent<ScrollPanel>();

        // A nav panel, when the ScrollPanel has one, is shown and its buttons become spds.
        // Otherwise up/down move the scrollbar directly.
        vsNavPanel = vsScrolPanel != null ? vsScrolPanel.dpaNavPanel : null;
        if (vsNavPanel != null) {
            vsNavPanel.gameObject.SetActive(true);

            int ls = 0;
            Button[] blsa = vsNavPanel.GetComponentsInChildren<Button>();
            spds = new Selectable[blsa.Length];
            // copia a array de tipo selectable
            for (int i = 0; i < blsa.Length; i++) {
                spds[i] = blsa[i];
                ++ls;
            }

            Debug.Log("PrepNavVscroll >> num elements: " + ls);
        } else {
            spds = null;
        }

        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;

        // ojo en tele tv so3 empieza en el medio pues estan en ix 1,2,3 >> default x el mimso valor
        int lls = spds != null ? spds.Length : 0;
        // The start highlight is index 2 with three or more buttons, 1 with two, and 0 otherwise.
        // With no buttons nothing is selected.
        ixOver = lls > 2 ? 2 : (lls > 1 ? 1 : 0);
        if (ixOver >= 0 && ixOver < lls) {
            spds[ixOver].Select();
        }
    }
    
    // navegación atraves del panel standar;  ojo no hay que cambiar el variable ixSelecgtableActual del padre
    private void dpaNavVscroll () {
        
        if (vsActual == null || vsScrollRect == null || vsScrolPanel == null) {
            DesSelectableActivo(ixSelectableActual);
            return;
        }
        
        int dpin = player.DpaInput();
        if (dpin == 99) return;
        // Folded like dpaNavigation. 0, 1 and 2 close the scroll; 3 and 4 move; 5 submits.
        if (dpin < 0) dpin = - dpin;        // como 'keydw'
        
        // key up, key left, key esc y key enter >> tecla para cerrar scroll y pasar el control de datapad al panel
        if (dpin == 0 || dpin == 1 || dpin == 2) {
            player.PlayAudioHud (player.click);
            CancelVscroll(ixSelectableActual);
        }

        // subir barra/botón
        else if (dpin == 3) {
            player.PlayAudioHud (player.click);
            
            if (vsNavPanel != null) {
                int ls = spds != null ? spds.Length : 0;
                if (ixOver > 0) ixOver--;

                if (ixOver >= 0 && ixOver < ls) {
                    spds[ixOver].Select();
                } 
            } else {
                // Normalized y 1 is the top, so "up" adds 0.1. The result is clamped to 0..1.
                float scrollPos = vsScrollRect.normalizedPosition.y;
                float newScrollPose = scrollPos + 0.1f;
                vsScrolPanel.FreeScrollTo(Mathf.Clamp01 (newScrollPose));
            }
        }
        // bajar barra/botón
        else if (dpin == 4) {
            player.PlayAudioHud (player.click);
            if (vsNavPanel != null) {
                int ls = spds != null ? spds.Length : 0;
                if (ixOver < spds.Length - 1) ixOver++;
                
                if (ixOver >= 0 && ixOver < ls) {
                    spds[ixOver].Select();
                } 
            } else {
                float scrollPos = vsScrollRect.normalizedPosition.y;
                float newScrollPose = scrollPos - 0.1f;
                vsScrolPanel.FreeScrollTo(Mathf.Clamp01 (newScrollPose));
            }
        }

        // pulsado enter en boton seleccionado
        else if (dpin == 5) {
            player.PlayAudioHud (player.click);
            if (vsNavPanel != null) {
                int ls = spds != null ? spds.Length : 0;                
                if (ixOver >= 0 && ixOver < ls) {
                    ExecuteEvents.Execute<ISubmitHandler>(spds[ixOver].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                }
            } else {
                // en version vscroll con panel embebido en el ScrollRect hay que cerrar al estar en un extremo
                float scrollPos = vsScrollRect.normalizedPosition.y;
                // Enter at the top (≥ 0.99) jumps to the bottom; anywhere else jumps to the top.
                if (scrollPos >= 0.99f && scrollPos < 1.1f ) {
                    vsScrolPanel.FreeScrollTo(Mathf.Clamp01 (0f));
                } else {
                    vsScrolPanel.FreeScrollTo(Mathf.Clamp01 (1f));
                }
            }
        }
    }

    public void Vscroll (int qScroll) {
        if (vsActual == null || vsScrollRect == null || vsScrolPanel == null) {
            if (gameObject.activeInHierarchy) {
                StartCoroutine(WaitAndDesActiv());
            } else {
                DesSelectableActivo (ixSelectableActual);
            }
            return;
        }

        // 0 and 1 scroll up by 0.2 and 0.1; 2 and 3 scroll down by 0.1 and 0.2. All are clamped to
        // 0..1. Without an active scroll, control returns to the panel.
        if (qScroll == 0) {
            float scrollPos = vsScrollRect.normalizedPosition.y;
            float newScrollPose = scrollPos + 0.2f;
            vsScrolPanel.FreeScrollTo(Mathf.Clamp01 (newScrollPose));
        }
        else if (qScroll == 1) {
            float scrollPos = vsScrollRect.normalizedPosition.y;
            float newScrollPose = scrollPos + 0.1f;
            vsScrolPanel.FreeScrollTo(Mathf.Clamp01 (newScrollPose));
        }

        else if (qScroll == 2) {
            float scrollPos = vsScrollRect.normalizedPosition.y;
            float newScrollPose = scrollPos - 0.1f;
            vsScrolPanel.FreeScrollTo(Mathf.Clamp01 (newScrollPose));
        }

        else if (qScroll == 3) {
            float scrollPos = vsScrollRect.normalizedPosition.y;
            float newScrollPose = scrollPos - 0.2f;
            vsScrolPanel.FreeScrollTo(Mathf.Clamp01 (newScrollPose));
        }
    }

    // desactiva el componente (explorador, carpeta, selectInfo) y restaura el control de la navegación al emisor
    private void CancelVscroll (int ixSelect) {
        if (gameObject.activeInHierarchy) {
            StartCoroutine(WaitAndDesActiv());
        } else {
            DesSelectableActivo (ixSelect);
        }
    }
    /*********** navegar con vscroll ENDDD *************/


    /*********** navegar con dropList *************/
    // iniciar componente dropdown
    private IEnumerator PrepNavDropList (int ixSelectable) {
        yield return new WaitForSeconds(0f);
        
        ddActual = selectables[ixSelectable].gameObject.GetComponent<Dropdown>();
        
        // The opened list is taken to be the sibling right after the template. If that sibling is
        // missing or has no ScrollRect, spds stays null and dpaNavDropDn hands control back on its
        // first call.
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

        // hay q recopilar aqui la lista de selectabes en los vertical layout 
        if (dpl != null) {
            int ls = 0;

            Toggle[] blsa = dpl.GetComponentsInChildren<Toggle>();
            spds = new Selectable[blsa.Length];
            for (int i = 0; i < blsa.Length; i++) {
                spds[i] = blsa[i];
                ++ls;
            }
            
            Debug.Log("PrepNavDropList >> num elements: " + ls);

        } else {
            spds = null;
        }

        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;

        // The highlight starts on the current dropdown value. This assumes the toggles in the list
        // come in option order.
        ixOver = ddActual.value;
        if (ixOver < 0 && spds != null && spds.Length > 0) ixOver = 0;

        SelectDropDownItem (ixOver);
    }
    
    // navegación atraves del panel standar;  ojo no hay que cambiar el variable ixSelecgtableActual del padre
    private void dpaNavDropDn () {
        
        if (spds == null || ddActual == null || ddActualScroll == null) {
            DesSelectableActivo(ixSelectableActual);
            return;
        }

        int dpin = player.DpaInput();
        if (dpin == 99) return;
        if (dpin < 0) dpin = - dpin;        // como 'keydw'

        // key up, key left, key esc y key enter >> tecla para cerrar dropdawn y pasar el control de datapad al panel
        if (dpin == 0 || dpin == 1 || dpin == 2) {
            CancelDropDown(ixSelectableActual);
        }

        // arriba
        else if (dpin == 3) {
            player.PlayAudioHud (player.click);
            if (ixOver > 0) ixOver--;
            SelectDropDownItem(ixOver);
        }
        // bajar barra/botón
        else if (dpin == 4) {
            player.PlayAudioHud (player.click);
            if (ixOver < spds.Length - 1) ixOver++;
            SelectDropDownItem(ixOver);
        }

        // pulsado enter en boton seleccionado
        else if (dpin == 5) {
            player.PlayAudioHud (player.click);
            // The value is written before Submit and Cancel, so the dropdown's change event sees
            // the chosen option before the list closes.
            selectables[ixSelectableActual].gameObject.GetComponent<Dropdown>().value = ixOver;            
            SubmitDropDown(ixSelectableActual);
            CancelDropDown(ixSelectableActual);
        }
    }

    // selecciona componente dropdown 
    private void SelectDropDownItem (int qIx) {
        if (ddActual == null) return;
        if (ddActualContent == null) return;
        if (ddActualViewport == null) return;
        if (spds == null) return;
        if (spds.Length < 1) return;
        
        // mira donde esta el ScrollDropDown
        float dparealheight = ddActualContent.rect.height;
        float viewport = ddActualViewport.rect.height;        

        Transform dd = spds[qIx].transform;
        RectTransform ddr = dd.GetComponent<RectTransform>();
        float ddpos = dd.localPosition.y;
        float ddposmax = ddpos + ddr.rect.height/2;
        float ddposmin = ddpos - ddr.rect.height/2;

        // Visible window in content coordinates, with item y measured down from the content top as
        // negative values. Example: content height 500, viewport 200, normalized y 1 (top) gives
        // min -200 and max 0. Normalized y 0 gives -500 to -300.
        float actualvpmin = (dparealheight - viewport) * ddActualScroll.normalizedPosition.y - dparealheight;
        float actualvpmax = actualvpmin + viewport;

        // si debe moverse el viewport para hacer visible el selectable lo mueve; puede que solo sea un cambio de selectable
        float to, fromNorm, toNorm;
        if (ddposmax > actualvpmax) {
            // The item is above the window, so move the window top to the item top plus
            // scroll_margin times the item height.
            to = ddposmax - viewport + ddr.rect.height * scroll_margin;
            // Inverse of the window formula: norm = (newMin + H) / (H - V). Example: an item
            // spanning -280 to -240 below a window starting at -200, with a 40 high item and
            // margin 0.3, gives to = -292 and norm = 208 / 300 ≈ 0.69. H and V must differ or this
            // divides by zero.
            fromNorm = (to + dparealheight) / (dparealheight - viewport);
            toNorm = Mathf.Clamp01 (fromNorm);
            StartCoroutine(DropScroll (toNorm));
        } else if (ddposmin < actualvpmin) {
            // The item is below the window, so move the window bottom to the item bottom minus the
            // same margin.
            to = ddposmin - ddr.rect.height * scroll_margin;
            fromNorm = (to + dparealheight) / (dparealheight - viewport);
            toNorm = Mathf.Clamp01 (fromNorm);
            StartCoroutine(DropScroll (toNorm));
        }

        // Selection happens even when no scroll is needed, so moving between items that are
        // already visible only changes the highlight.
        spds[qIx].Select();
    }

    // efecto de scroll del panel
    private IEnumerator DropScroll (float to) {
        if (ddActual != null && ddActualContent != null && ddActualViewport != null && ddActualScroll != null) {

            float from = ddActualScroll.verticalNormalizedPosition;
            float duration = dropScrollDuration;

            // mover solo si hay que mover
            float starttime = Time.time;
            // Driven by scaled Time.time, unlike the button pulse. The final assignment lands
            // exactly on the target even if the last frame overshoots.
            while (ddActualScroll != null) {
                float ctime = Time.time - starttime;
                if (ctime > duration) break;
                float t = ctime/duration;
                
                float factor = Mathf.Lerp(from, to, acScroll.Evaluate(t));
                
                if (ddActualScroll != null) {
                    ddActualScroll.verticalNormalizedPosition = factor;
                }
                
                yield return new WaitForSeconds(0);
            }
            if (ddActualScroll != null) {
                ddActualScroll.verticalNormalizedPosition = to;
            }
        }
    }

    // se cierra el drop-down avisando al script que hace como emisor
    private void SubmitDropDown(int ixSelect) {
        ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);        
        if (gameObject.activeInHierarchy) {
            StartCoroutine(WaitAndDesActiv());
        } else {
            DesSelectableActivo (ixSelect);
        }
    }

    // se cierra el drop-down avisando al script que hace como emisor
    private void CancelDropDown(int ixSelect) {
        ExecuteEvents.Execute<ICancelHandler>(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
        if (gameObject.activeInHierarchy) {
            StartCoroutine(WaitAndDesActiv());
        } else {
            DesSelectableActivo (ixSelect);
        }
    }
    /*********** navegar con dropList ENDDDD *************/


    // navegación atraves del panel standar 
    private void dpaNavigationESC (int fromNav = 0) {
        player.PlayAudioHud (player.popupOff);
        player.dpaNavActiva = false;
        // restaurar selectable actual para que al pof player traspase de main-panel a sttings-panel y no le prgunte al panel actual cual seria su inicio de navegacion
        int ixs = ixSelectableActual;
        // The current index survives ResetDp so the cockpit can return to it instead of asking the
        // panel for a new start point.
        ResetDp();
        ixSelectableActual = ixs;
        player.PrepNavCpit (fromNav);
    }
    
    // navegación atraves del panel standar 
    private void dpaNavigation () {
        
        // 99 means nothing to process this frame. Negative codes are folded to the same action as
        // positive ones.
        int dpin = player.DpaInput();
        if (dpin == 99) return;        
        if (dpin < 0) dpin = - dpin;
        
        // key esc
        if (dpin == 0) {
            dpaNavigationESC();
            return;
        }
        // control de fallos
        int ls = selectables != null ? selectables.Length : 0;
        if (ls == 0) {
            return;
        }
        // An out-of-range index, including one coming from a selectMovs entry, is reseeded to the
        // first selectable of the current page instead of moving.
        if (ixSelectableActual < 0 || ixSelectableActual >= ls) {
            ixSelectableActual = dpaIxFirstInPage(0);
            if (player.modeDpad) dpaSelect (ixSelectableActual);
            return;
        }
        
        // ok controlados TCs y mirado si están inciaciados los compoentes de movimiento standar
        int lm = selectMovs != null ? selectMovs.Length : 0;
        if (dpin == 1) {
            player.PlayAudioHud (player.click);
            if (ixSelectableActual >= 0 && ixSelectableActual < lm) {
                ixSelectableActual = selectMovs[ixSelectableActual].lf;
            } else {
                if (ixSelectableActual <= 0) ixSelectableActual = ls - 1;
                else ixSelectableActual--;
            }
            dpaSelect (ixSelectableActual);
        } else if (dpin == 2) {
            player.PlayAudioHud (player.click);
            if (ixSelectableActual >= 0 && ixSelectableActual < lm) {
                ixSelectableActual = selectMovs[ixSelectableActual].ri;
            } else {
                if (ixSelectableActual >= ls - 1) ixSelectableActual = 0;
                else ixSelectableActual++;
            }
            dpaSelect (ixSelectableActual);
        } else if (dpin == 3) {
            player.PlayAudioHud (player.click);
            if (ixSelectableActual >= 0 && ixSelectableActual < lm) {
                
                int upvalue = selectMovs[ixSelectableActual].up;

                // navegar con up y escape:
                if (upvalue == -1) {
                    // Negative up entries leave the panel for the cockpit navigation. -1 and -2
                    // pass fromNav 0 and 1; -3 picks by orientation.
                    dpaNavigationESC(0);
                    return;
                } else if (upvalue == -2) {
                    dpaNavigationESC(1);
                    return;
                } else if (upvalue == -3) {
                    dpaNavigationESC(player.isVertical || (activeModoHorExp && (!player.isVertical)) ? 0 : 1);
                    return;
                } else {
                    ixSelectableActual = selectMovs[ixSelectableActual].up;
                }
            } else {
                if (ixSelectableActual <= 0) ixSelectableActual = ls - 1;
                else ixSelectableActual--;
            }
            dpaSelect (ixSelectableActual);
        } else if (dpin == 4) {
            player.PlayAudioHud (player.click);
            if (ixSelectableActual >= 0 && ixSelectableActual < lm) {
                ixSelectableActual = selectMovs[ixSelectableActual].dn;
            } else {
                if (ixSelectableActual >= ls - 1) ixSelectableActual = 0;
                else ixSelectableActual++;
            }
            dpaSelect (ixSelectableActual);
        } else if (dpin == 5) {
            player.PlayAudioHud (player.click);

            if (ixSelectableActual < 0 || ixSelectableActual >= ls) {
                ixSelectableActual = dpaIxFirstInPage(0);
            }

            if (ixSelectableActual >= 0 && ixSelectableActual < ls) {
                // With nothing selected in the EventSystem, the first enter only selects; a second
                // one submits.
                if (EventSystem.current.currentSelectedGameObject == null) {
                    dpaSelect(ixSelectableActual);
                } else if (EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject) {

                    if (ixSelectableActual >= 0 && ixSelectableActual < ls) {

                        // panel contextual
                        if (seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop") {
                            // Submit first so the widget opens, then hand input to the contextual
                            // handler.
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);    // avisa que enter ha sido pulsado y q continue la la rutina
                            SetSelectableActivo(ixSelectableActual);                // fija el selectable a modo navegacion secundario                             
                        } 

                        // pop info
                        else if (seelctTypes[ixSelectableActual] == "spop") {
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);    // avisa que enter ha sido pulsado y q continue la la rutina
                        }

                        // formulario externo
                        else if (seelctTypes[ixSelectableActual] == "sform") {
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);    // avisa que enter ha sido pulsado y q continue la la rutina
                        }

                        // resto de navegaciones: cerrar panel de navegación 4 >> solo los que no van a vscroll ni a navegacion contextual navegacion
                        else {
                            // Any open pop-up or form is cleared before submitting a plain button,
                            // with the current index kept.
                            int ixact = ixSelectableActual;
                            ResetDp();
                            ixSelectableActual = ixact;
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixact].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);                            
                        }
                    }
                } else {
                    Debug.Log(" return  en selectable que no es el activo");
                    dpaSelect (ixSelectableActual);
                }
            }
        }
    }
    
    // selecciona el objeto que sabemos que ya esta caergado y toma el valor de la página    
    private void dpaSelect (int ix) {
        int ls = selectables != null ? selectables.Length : 0;
        if (ix >= 0 && ix < ls) {
            // The page for a selectable depends on orientation. Portrait and landscape expanded
            // use .f; plain landscape uses .i. The panel is scrolled there before selecting.
            int newpage = player.isVertical || (activeModoHorExp && (!player.isVertical)) ? selectPags[ix].f : selectPags[ix].i;
            NavToPag(newpage);
            if (player.modeDpad) {
                selectables[ix].Select();
            }
        }
    }      

    private int dpaIxFirstInPage (int enterMov = 0) {  // se usa int para comparar int adaptado  
        int pg = scrollCtrlr.posScreen;
        // Same orientation rule picks the vertical or horizontal first-selectable table. enterMov
        // picks the normal or R variant.
        int[] pgSelIxes = player.isVertical || (activeModoHorExp && (!player.isVertical)) ? (enterMov == 0 ? vSelectIx : vSelectIxR) : (enterMov == 0 ? hSelectIx : hSelectIxR);
        int lpb = pgSelIxes != null ? pgSelIxes.Length : 0;              //  << podria sobrar pero funciona bien asi

        if (pg >= 0 && pg < lpb) {
            int ls = selectables != null ? selectables.Length : 0;
            int nselix = pgSelIxes [ pg ];

            if (nselix >= 0 && nselix < ls) {
                int finalPage = player.isVertical || (activeModoHorExp && (!player.isVertical)) ? selectPags[nselix].f : selectPags[nselix].i;
                // Accepted only if that selectable really lives on the current page.
                if (finalPage == pg) {
                    return nselix;
                }
            }
        }
        // Any miss falls back to index 0, even if it sits on another page.
        return 0;
    }

    // en los movimientos al no haber animación no hacía falta, pero con animación hay que controlar la página en que debe estar un selectable
    // el jugador puede navegar dentro de un panel y elgir un selectable que está fuera para pasar después a otro panel.
    // cuando entramos en dpa-navegate del panel siepre se lleva el cursor al primer selectable del panel
    private void ChkAndUpdatePagSelectable (int ix) {
        // Scrolls to the selectable's page without selecting it.
        int ls = selectables != null ? selectables.Length : 0;
        if (ix >= 0 && ix < ls) {
            int finalPage = player.isVertical || (activeModoHorExp && (!player.isVertical)) ? selectPags[ix].f : selectPags[ix].i;
            NavToPag(finalPage);
        }
    }
    
}
