/*
 * Drives a welcome panel with four jobs: laying it out, translating its texts, fading one text at
 * a time, and moving a gamepad or keyboard highlight across its controls. Inic finds the
 * panel/viewport/content hierarchy and its child pages, and RecalcScreenPos resizes them before
 * repositioning the Ipos children and the animator. Ready restarts the fade and, one frame later,
 * turns on directional navigation, which Update then runs each frame together with the fade.
 * Language setup runs in order: CollectUiTexts fills LangTexts, CollectLang gathers distinct
 * strings, ResetIndexLang maps each text to an index, and SetUiTextIndexLang applies a language
 * list through those indices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class PnlCtrlWellcome : IpanelCtrlr{
    /// <summary>
    /// Source of orientation (isVertical), the string table dicc1, dpad mode flags, the DpaInput
    /// code and hud audio; every override below reads it, so it must be assigned before Ready or
    /// SetLang run.
    /// </summary>
    public naveCtrlr player;
    public AnimCtrlrWellcome animWellcome;

    [Space(10)]
    public RectTransform[] paneles;
    /// <summary>
    /// Written by Inic as the content's child count; it bounds the resize loop in RecalcScreenPos
    /// and is what GetNumPags reports.
    /// </summary>
    public int numChildPanels;
    [Space(10)]
    public RectTransform panelRect;
    public RectTransform viewRect;
    public RectTransform contentRect;
    /// <summary>
    /// Page width factor: with a screen width of 1080 and 0.9 here, each page in paneles becomes
    /// 972 wide while panel, viewport and content stay 1080.
    /// </summary>
    public float panelRateOfScreen = 1.0f;

    [Space(10)]
    public bool withCpit;
	public bool withManuApp;

    [Space(10)]
    public Text titUp;
    public Text titDn;

    public Image[] imagesToAnim;
    public Text[] txtsToAnim;

    public RectTransform[] fondos;

    [Space(10)]
    public Text[] LangTexts;
    /// <summary>
    /// Parallel to LangTexts: entry i is the index of LangTexts[i]'s string in the collected
    /// language list, or -1 when ResetIndexLang did not find it.
    /// </summary>
    public int[] LangTextsIds;


    /// <summary>
    /// Last pinch value seen, kept only to tell whether the next value grew or shrank.
    /// </summary>
    private float lastTouchZoom = 1.0f;

    private int numImagsToAnim;
    private int numTxtsToAnim;
    
    /// <summary>
    /// Index into txtsToAnim of the text currently fading; it advances once per fade cycle and
    /// wraps to 0.
    /// </summary>
    private int ix;
    private float starttime;
    private bool ready = false;
    /// <summary>
    /// True right after a fade cycle starts, so the low alpha at the start of a cycle is not
    /// mistaken for its end.
    /// </summary>
    private bool inicciclo = true;
    public float frecAnim = 0.3f;

    
    public Ipos[] iposes;
    [Space(10)]
    private int maxEscenarios = 1;

    [ContextMenu("Fill Array Poses")]
    public void FillArrayPoses(){
        // Without the includeInactive flag only active Ipos components are found, so inactive
        // children are left out of iposes.
        Ipos[] myIposes = GetComponentsInChildren<Ipos>();
        iposes = new Ipos[myIposes.Length];
        for(int k=0; k<iposes.Length; k++){
            iposes[k] = myIposes[k] as Ipos;
        }
    }

    [ContextMenu("Inic escenarios en Array Poses")]
    public void InicEscenariosPoses(){
        // Needs iposes filled first, through FillArrayPoses or the inspector.
        for(int k=0; k<iposes.Length; k++){
            iposes[k].SetNumEscenarios(maxEscenarios);
        }
    }

    [ContextMenu("Save Screen Poses esc 0")]
    public void SetEditorScreenPos0(){
        // Stores each Ipos's current on-screen position as scenario 0; GetEditorScreenPos0 applies
        // those stored positions back.
        SavecAllIposes(0);
    }

    [ContextMenu("Get Screen Poses esc 0")]
    public void GetEditorScreenPos0(){
        RecalcAllIposes(0);
    }

   /// <summary>
   /// Called from RecalcScreenPos and Ready, so every screen-size change and every panel start
   /// reapplies scenario 0 positions.
   /// </summary>
   public void RecalcAllIposes(int qEscenario){
        for(int k=0; k<iposes.Length; k++){
            iposes[k].RecalcScreenPos(qEscenario);
        }
   }

   public void SavecAllIposes(int qEscenario){
        for(int k=0; k<iposes.Length; k++){
            iposes[k].SetScreenPos(qEscenario);
        }
   }

    public override bool GetPanelCpit(){
		return withCpit;
	}

    public override bool GetPanelAppMenu(){
		return withManuApp;
	}

    public override int GetNumPags(){
        return numChildPanels; 
    }

    public override int GetPagActual(){
        // The page number follows orientation: 0 in portrait, 1 in landscape; SetPagActual
        // therefore has nothing to store.
        return player.isVertical ? 0 : 1;
    }

    public override void SetPagActual(int qPag){
    }

    public override void End(){
        // Clearing ready stops both the text fade and dpad handling in Update until Ready is
        // called again.
        ready = false;
    }

    public override void SetLang(){
        int tot = LangTexts.Length;
        for(int i=0; i<tot; i++){
            // Looks up each text through the ids built by ResetIndexLang, then lets the animator
            // translate its own texts.
            LangTexts[i].text = player.dicc1[LangTextsIds[i]];
        }

        animWellcome.SetLang();
    }

    public override void CollectLang(List<string> collectLangArray){
        int tot = LangTexts.Length;
        for(int i=0; i<tot; i++){
            // Adds each distinct string once, in order of first appearance: two labels reading the
            // same word add one entry.
            if(!collectLangArray.Contains(LangTexts[i].text)){
                collectLangArray.Add(LangTexts[i].text);
            }
        }

        animWellcome.CollectLang(collectLangArray);

    } 

    public override void ResetIndexLang(List<string> collectLangArray){
        int tot = LangTexts.Length;
        // Rebuilt to match the current LangTexts length, so any ids from before CollectUiTexts are
        // thrown away.
        LangTextsIds = new int[tot];
        for(int i=0; i<tot; i++){
            // IndexOf returns the first match; a text missing from the list gets -1, which
            // SetUiTextIndexLang later skips.
            int myIndex = collectLangArray.IndexOf(LangTexts[i].text);
            LangTextsIds[i] = myIndex; 
            if(myIndex < 0){ 
                Debug.Log("ResetIndexLang >> texto no encontrado >> PnlWellcome >>  uiText: "+ LangTexts[i].text + "  texto: " + LangTexts[i].text );
            }
        }

        animWellcome.ResetIndexLang(collectLangArray);
    }

     public override void CollectUiTexts(){
        // Passing true includes texts on inactive children, so hidden labels are translated too.
        LangTexts = GetComponentsInChildren<Text>(true);
        animWellcome.CollectUiTexts();
    }

    public override void SetUiTextIndexLang(List<string> langArray){
        int tot = LangTextsIds.Length;
        for(int i=0; i<tot; i++){
            int myIx = LangTextsIds[i];
            // Negative ids are logged and left untouched rather than indexing the list.
            if(myIx < 0) {
                Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: "+ LangTexts[i].name + "  texto: " + LangTexts[i].text );
            }else{
                LangTexts[i].text = langArray[myIx]; 
            }
        }
        animWellcome.SetUiTextIndexLang(langArray);
    }

    public override void SetTouchZoom(int qPag, float qZoom, Vector2 posTouch1, Vector2 posTouch2){
        // Only the direction of the pinch is kept: after 1.0, a value of 1.3 sends 1.1 to the
        // animator, while 1.0 or 0.8 sends 0.9; the page and touch points are not used.
        float delta = qZoom > lastTouchZoom ? 1.1f : 0.9f;
        lastTouchZoom = qZoom;
        animWellcome.SetTouchZoom(delta);
    }
    

    [ContextMenu("Inic Panel-ctrlr Start")]
    public override void Inic(){
        // estructura:
        // panel / viewport / content / paneles[]

        // usado con: 
        // numChildPanels
        // paneles[]
        // panelRect
        // viewRect
        // contentRect

        if(transform.childCount  < 1){
            return;
        }

        if(transform.GetChild(0).childCount  < 1)
        {
            return;
        }

        Transform myChild = transform.GetChild(0).GetChild(0);
        panelRect = GetComponent<RectTransform>();
        viewRect = transform.GetChild(0).GetComponent<RectTransform>();
        contentRect = myChild.GetComponent<RectTransform>(); 
    
        //GetChildTotsPages
        numChildPanels = myChild.childCount;
        
        if(numChildPanels <= 0){ 
            return;
        }
        // Rebuilt on every Inic; a child without a RectTransform yields a null entry here, which
        // RecalcScreenPos would then dereference.
        paneles = new RectTransform[numChildPanels];

        //pags array
        for(int i=0; i < numChildPanels; i++){ 
            paneles[i] = myChild.GetChild(i).GetComponent<RectTransform>();  
        }
    }

    #region paginas Orienta y Modoexp

    //____________________ Pagina Orientac __________

    
    public bool allowModoHorExp;
    public bool activeModoHorExp = true;


    /// <summary>
    /// Whether horizontal expanded mode may be toggled at all; when false, the switch and set calls
    /// below leave activeModoHorExp unchanged.
    /// </summary>
    public override bool GetPanelHorAllowModoExp(){
        return allowModoHorExp; 
    }

    public override bool GetPanelHorModoExp(){
        return activeModoHorExp; 
    }

    public override bool SwitchPanelHorModoExp(){

        // Returns the new state, or false when the mode is not allowed, so a false result does not
        // by itself tell the two cases apart.
        if(allowModoHorExp){ 
            activeModoHorExp = !activeModoHorExp;
            return activeModoHorExp;
        }else{
            return false; 
        }
    }

    public override bool SetPanelHorModoExp(bool onoff){

        if(allowModoHorExp){
            // Same gate as SwitchPanelHorModoExp, but assigns the requested value instead of
            // flipping it.
            activeModoHorExp = onoff;
            return activeModoHorExp;
        }else{ 
            return false; 
        }
    }



    //____________________ Fin pagina Modoexp __________
    #endregion



    #region funciones gestion precarg, scrolling

    public override void RecalcScreenPos(float screenWidth, bool esCambioOrientac = false){

        //panel, view
        float h = panelRect.sizeDelta.y;
        // Height is kept from the current panel size and only the width follows the screen.
        panelRect.sizeDelta = new Vector2(screenWidth , h); 
        viewRect.sizeDelta = new Vector2(screenWidth, h); 
        //paneles:
        for(int i=0; i < numChildPanels; i++){ 
            // Pages get the scaled width, content keeps the full width, so with a rate below 1 the
            // pages are narrower than the viewport.
            paneles[i].sizeDelta = new Vector2(screenWidth * panelRateOfScreen, h);  
        } 
        //content: 
        contentRect.sizeDelta = new Vector2(screenWidth,h);

        //posiciones de botones
        RecalcAllIposes(0);

        //llamar a rectcalc del animator
        animWellcome.RacalcScreenPos();
    }

    #endregion



    #region reset y clen

    public override void Clean(){
        
    }
    
    public override void CleanMenuPanels(){
    }
     

    #endregion


    #region testeo dpad

    public RectTransform panelTestInputs;
    public Text txTestInput;
    /// <summary>
    /// Input latch: once an input is reported, later input is ignored until every key is released
    /// or, with allowRepit, psenterDelay seconds have passed.
    /// </summary>
    public bool psenterDn = false;
    public bool allowRepit = false;
    public float psenterDelay = 0.5f;
    public float psTimmerStart;

    /// <summary>
    /// Time of the last reported input; TestInputs clears the readout psenterDelay seconds after
    /// it.
    /// </summary>
    private float genTimeStart;

    private void InicTestInputs(){
        panelTestInputs.gameObject.SetActive(true); 
        txTestInput.gameObject.SetActive(true);
        string[] joystick_names = Input.GetJoystickNames();
        // GetJoystickNames is guarded against null so the count falls back to 0.
        int numJoys = (joystick_names == null) ?  (0) : (joystick_names.Length);
        txTestInput.text = "joysticks: " + numJoys.ToString(); 
        for (int i = 0; i < numJoys; ++i){    
            txTestInput.text +=   '\n' + joystick_names[i] ;     
        }
        txTestInput.text += '\n';  
    }

    private void TestInputs(){

        // Clears the readout once psenterDelay has passed since the last reported input, so old
        // results do not linger.
        if(Time.realtimeSinceStartup > genTimeStart + psenterDelay){
            txTestInput.text = string.Empty;
        }

        // Releasing all inputs is the usual way the latch reopens.
        if(!Input.anyKey){ 
            psenterDn = false;
            return;    
        }

        // With repeat allowed, holding an input re-reports it every psenterDelay seconds, since
        // the latch is reopened here.
        if(allowRepit && psenterDn){
            if(Time.realtimeSinceStartup > (psTimmerStart + psenterDelay)){
                psenterDn = false;
                Debug.Log("psenterDn repuesto"); 
            }
        }
   
        if(psenterDn){
            return;
        }

        // Escape hides the test panel and latches, so it is not read again while held.
        if(Input.GetKey(KeyCode.Escape)){ 
            psenterDn = true;
            panelTestInputs.gameObject.SetActive(false); 
            return;
        }

        genTimeStart = Time.realtimeSinceStartup;

        // Checks button 0 on the generic joystick and on joysticks 1 to 8, all reported as one
        // return press.
        if(
           Input.GetKey(KeyCode.JoystickButton0) || Input.GetKey(KeyCode.Joystick1Button0) || Input.GetKey(KeyCode.Joystick2Button0)
        || Input.GetKey(KeyCode.Joystick3Button0) || Input.GetKey(KeyCode.Joystick4Button0) || Input.GetKey(KeyCode.Joystick5Button0)
        || Input.GetKey(KeyCode.Joystick6Button0) || Input.GetKey(KeyCode.Joystick7Button0) || Input.GetKey(KeyCode.Joystick8Button0)
        ){ 
            txTestInput.text =  " RET (jstk) ";
            psenterDn = true;
            return;
        }

        if(
            Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2) 
        || Input.GetMouseButton(3) || Input.GetMouseButton(4) || Input.GetMouseButton(5) || Input.GetMouseButton(6)
        ){ 
            txTestInput.text =  " NONE (mouse) ";
            psenterDn = true;
            return;
        }
   
        // Arrow keys use GetKeyDown, so they report only on the frame they go down, unlike the
        // held checks above.
        if(Input.GetKeyDown(KeyCode.LeftArrow)){
            txTestInput.text =  "LF";
            psenterDn = true;
            return;
        }
         if(Input.GetKeyDown(KeyCode.RightArrow)){ 
            txTestInput.text =  "RI";
            psenterDn = true;
            return;
        }
         if(Input.GetKeyDown(KeyCode.UpArrow)){
            txTestInput.text =  "UP";
            psenterDn = true;
            return;
        }
         if(Input.GetKeyDown(KeyCode.DownArrow)){
            txTestInput.text =  "DN";
            psenterDn = true;
            return;
        }

        if(
           Input.GetKeyDown(KeyCode.Return)
        || Input.GetKeyDown(KeyCode.KeypadEnter)
        ){ 
            txTestInput.text =  "RET (tecla)";
            psenterDn = true;
            return;
        }

        // por si es un jstk no mapeado
        if(!psenterDn) {
            txTestInput.text =  "RET (?) "; 
            psenterDn = true;
            psTimmerStart = Time.realtimeSinceStartup;
            return;
        }
    }

    private void ChkKeyCodesInput(){ 
        bool keyDown = false;

        // Walks every KeyCode value each frame; when several are pressed in one frame, the text of
        // the last match overwrites the earlier ones.
        foreach(KeyCode kcode in System.Enum.GetValues(typeof(KeyCode))) { 
			if(Input.GetKeyDown (kcode)){
				txTestInput.text = kcode.ToString();
                int kInt = (int) kcode;
                // Codes from 330 to 509 are tagged as joystick and 323 to 329 as mouse; every
                // other code counts as a key, with the arrows, Escape, Return and RightControl
                // tagged as dp.
                if(kInt >= 330 && kInt <= 509){
                    txTestInput.text += " (+ jstk) "; 
                    keyDown = true;
                }else if(kInt >= 323 && kInt <= 329){ 
                        txTestInput.text += " (+ mouse) ";
                        keyDown = true;
                }else{
                    if(kcode == KeyCode.UpArrow || kcode == KeyCode.UpArrow || kcode == KeyCode.DownArrow 
                    || kcode == KeyCode.LeftArrow || kcode == KeyCode.RightArrow || kcode == KeyCode.Escape || kcode == KeyCode.Return || kcode == KeyCode.RightControl)
                    {
                        txTestInput.text += " (+ dp) ";
                    }else{
                        txTestInput.text += " (+ tecla) ";
                    }
                    keyDown = true;
                }
			}
		}

        // A held input with no KeyDown this frame is tagged unknown once, then the latch reopens
        // after psenterDelay so it can be tagged again.
        if(!keyDown  && Input.anyKey){ 
            if(!psenterDn){ 
                txTestInput.text +=  " (?) "; 
                psenterDn = true;
                psTimmerStart = Time.realtimeSinceStartup;
            }
            if(psenterDn){
                if(Time.realtimeSinceStartup > (psTimmerStart + psenterDelay)){
                    psenterDn = false;
                }
            }
        }
    }
   
    #endregion


    #region funciones de panel

    void Awake()
    {   
        // Array lengths are cached, with null treated as 0, so Update can test for an empty text
        // list without touching the array.
        numImagsToAnim = (imagesToAnim == null) ? (0) :(imagesToAnim.Length);
        numTxtsToAnim = (txtsToAnim == null) ? (0) :(txtsToAnim.Length);

        ready = false;
        starttime = Time.time; 
        inicciclo = true;
    }

   void OnEnable()
    {
        // Clears the player's app-level navigation flag on every enable, since dpaNavigation does
        // nothing while it is set.
        player.dpaNavApp = false;
    }


    /// <summary>
    /// Ipos positions are applied before PrepereCeleb0 so the animator reads final positions; the
    /// fade then restarts at a cycle start and dpad navigation turns on one frame later through
    /// PrepDp.
    /// </summary>
    public override void Ready(){
        //posiciones de botones
        RecalcAllIposes(0);

        //ahora ya se han calculado 
        animWellcome.PrepereCeleb0();
        
        starttime = Time.time; 
        inicciclo = true;
        ready = true;
        PrepDp();
    }

    void OnDisable()
    {
        // Disabling stops Update work the same way End does; Ready must run again to resume.
        ready = false;
    }

    private void Update()
    {   
        if(!ready){
            return;
        }

        //chkeo de orientacion
        if(player.isVertical){ 

            if(numTxtsToAnim == 0){ 
                return;
            }

            // Seconds since the current text's cycle started; starttime is reset each time ix
            // advances.
            float timeDif = Time.time - starttime;

            // Lerp clamps its factor to 0..1, so the negative half of the sine reads as 0.4. With
            // frecAnim 0.3 the sine peaks at about 1.67 s and returns to 0 at about 3.33 s, which
            // gives one cycle per text.
            float alpha = Mathf.Lerp(0.4f, 1.0f, Mathf.Sin(timeDif * Mathf.PI * frecAnim)); 

            // The first frame of a cycle reads about 0.4 and only clears inicciclo; the next
            // reading below 0.401, when the sine falls back to 0, moves to the next text and
            // restarts the timer.
            if(alpha < 0.401f){
                if(inicciclo){ 
                    inicciclo = false;
                
                }else{ 
                    ix++;
                    starttime = Time.time;
                    inicciclo = true;
                    
                    if(ix >= numTxtsToAnim){ 
                        ix =0;
                    }
                        
                }
            }

            // Inverts the range so the text starts fully opaque, dims to 0.4 at the sine peak and
            // returns to 1.0; the previous text is left at the near-opaque value last written to
            // it.
            alpha = 1.4f - alpha;
            
            Color myColor = txtsToAnim[ix].color;
            myColor.a = alpha;
            txtsToAnim[ix].color = myColor;

        }else{

            if(numTxtsToAnim == 0){ 
                return;
            }

            float timeDif = Time.time - starttime;

            float alpha = Mathf.Lerp(0.4f, 1.0f, Mathf.Sin(timeDif * Mathf.PI * frecAnim)); 

            if(alpha < 0.401f){

                if(inicciclo){ 
                    inicciclo = false;
                
                }else{ 
                    ix++;
                    starttime = Time.time;
                    inicciclo = true;
                    
                    if(ix >= numTxtsToAnim){ 
                        ix =0;
                    }
                        
                }
            }

            alpha = 1.4f - alpha;
            
            Color myColor = txtsToAnim[ix].color;
            myColor.a = alpha;
            txtsToAnim[ix].color = myColor;
        }   


        // dpad:
        if(!readyDp){
            return;
        }

        // With no control entered, the dpad moves between controls; once a "drop" control is
        // entered, input goes to its open list instead.
        if(ixSelectableActivo < 0){
            // navegación entre controles de menú activo.
            dpaNavigation();
        }else if(selectablesType[ixSelectableActivo] == "drop"){
            // controles de dropdown-menu abierto
            dpaNavDropDn();
        }
    }

    #endregion


    #region funciones dpad, temas generales

    [Space(30)]
    public Selectable[] selectables;
    /// <summary>
    /// Parallel to selectables, one type tag per control; the code checks for "but", "drop" and
    /// "vscroll".
    /// </summary>
    public string[] selectablesType;
    /// <summary>
    /// Per-control move targets for left, right, up and down. Values below 1000 are direct indices
    /// into selectables, 1000 to 9999 go through SpecialMovTo, and 10000 or more go through
    /// ActionMovTo.
    /// </summary>
    public SelMovTo[] selectMovs;
    public Dropdown ddActual;
    public ScrollRect ddActualScroll;
    public RectTransform ddActualViewport;
    public RectTransform ddActualContent;
    public Selectable[] spds;
    
    /// <summary>
    /// ixSelectableActual is the highlighted control; ixSelectableActivo is the control entered for
    /// list navigation, or -1 when none is.
    /// </summary>
    public int ixSelectableActual = -1;
    public int ixSelectableActivo = -1;

    [Space(20)]
    public int ixOver = -1;

    public bool readyDp = false;
    /// <summary>
    /// Start index for navigation; every fallback below returns here through DpaIxFirstInPage.
    /// </summary>
    public int ixSelInic;

    
    /// <summary>
    /// Fraction of an item's height kept visible beyond the viewport edge when the list scrolls to
    /// it: 0.3 on a 40-unit item leaves 12 extra units.
    /// </summary>
    public float drop_scroll_margin = 0.3f;
    public float dropScrollDuration = 0.1f;
    /// <summary>
    /// Easing applied to the list scroll over dropScrollDuration seconds.
    /// </summary>
    public AnimationCurve acScroll = AnimationCurve.EaseInOut(0,0,1,1);

    

    private void PrepDp(){
        StartCoroutine(WaitAndDpa());
    }

    public override void ResetDp(){
        // Leaves entered mode and clears the highlight index, so Update goes back to plain
        // navigation.
        ixSelectableActivo = -1;  
        ixSelectableActual = -1;   
        ddActual = null; 
    }

    private void SetReadyDp(bool onoff){
        readyDp = onoff;
    }

    private IEnumerator WaitAndDpa(){
        
        // A zero wait still suspends until the next frame, so the first selection happens after
        // the frame in which Ready ran.
        yield return new WaitForSeconds(0); 
        
        ixSelectableActual = DpaIxFirstInPage();
            DpaSelect(ixSelectableActual);

        SetReadyDp(true); 
        
    }

    //______________________ dpad auxiliar

    private void DpaSelect(int ix){ 

        int qSelecs = (selectables == null) ? (0) :  (selectables.Length);

        // Selection only shows in dpad mode; with a bad index nothing is selected and the stored
        // index is kept.
        if(player.modeDpad && ix >= 0 && ix < qSelecs ){
            selectables[ix].Select();
        } 
    }

    private void SetSelectableActivo(int ixSelectable, int ixOpc = -1, bool updatePag = true){ 
        // The reset sets both indices to -1 until PrepNavDropList, one frame later, sets them
        // again; entering any type other than "drop" only resets.
        ResetDp();
        if(ixSelectable >= 0 && selectablesType[ixSelectable] == "drop" ){
            player.dpaNavActiva = true;
            StartCoroutine(PrepNavDropList(ixSelectable)); 
        }

        
    }

    private void DesSelectableActivo(int ixSelectable){
        ResetDp();
        
        // Out-of-range indices, including -1 from the reset, fall back to the start control.
        ixSelectableActual = ixSelectable;
        int qSelecs = (selectables == null) ? (0) :  (selectables.Length);

        if(ixSelectableActual < 0 || ixSelectableActual >= qSelecs){
            ixSelectableActual = DpaIxFirstInPage();
        }
        DpaSelect(ixSelectableActual);
    }

    private IEnumerator WaitAndDesActiv(int ixSelectable = -1){
        
        yield return new WaitForSeconds(0);  

        // With no argument, the index read is the one current when the coroutine resumes a frame
        // later, not the one at start.
        DesSelectableActivo(ixSelectable < 0 ? (ixSelectableActual) : (ixSelectable)); 
    }

    private bool IsSelectableActivo(int ixSel){
        
        int qSelecs = (selectables == null) ? (0) :  (selectables.Length);

        if(ixSel >=0 && ixSel < qSelecs){
            // Buttons also need their Button component enabled; other types only need to be active
            // in the hierarchy.
            if(selectablesType[ixSel] == "but"){
                if(selectables[ixSel].gameObject.activeInHierarchy && selectables[ixSel].GetComponent<Button>().enabled){
                    return true;
                }
            }else if(selectables[ixSel].gameObject.activeInHierarchy  ){
                return true;
            }
        } 
        return false;
    }

    private int DpaIxFirstInPage(){
        
        return ixSelInic;
    }

    private void ActionMovTo(int ixSelec, int codMov){
        
        // Every action code leads back to the start control, whatever the code or source index.
        ixSelectableActual = DpaIxFirstInPage();
        DpaSelect(ixSelectableActual);

        
    }

    private int SpecialMovTo(int ixSelec, int codMov){
        return DpaIxFirstInPage();
    }

    //__________________
    

    private void dpaNavigation(){ 

        if(player.dpaNavApp){ 
            return;
        }

        // DpaInput codes as used here: 99 means nothing to do, negative values are folded to
        // positive, 0 pauses in dpad mode, 1 to 4 move left, right, up and down, and 5 selects.
        int confKeyDown = player.DpaInput();

        if(confKeyDown == 99){
            return;
        }

        //dpad movs
        if(confKeyDown < 0){
            confKeyDown = -confKeyDown; 
            
        }

        int qSelecs = (selectables == null) ? (0) :  (selectables.Length);

        if(qSelecs == 0){
            return;
        }

        if(confKeyDown == 0){  
            if(player.modeDpad){ 
                player.Pause();  
            }

        }
        
        // A highlight outside the list is reset to the start control, and the input that found it
        // is consumed.
        if(ixSelectableActual < 0 || ixSelectableActual >= qSelecs){
            
            ixSelectableActual = DpaIxFirstInPage();
            DpaSelect(ixSelectableActual); 
            return;
        } 


        //-------npad - pulsaciones  left, right, up, down. 

        int qNavMovs = (selectMovs == null) ? (0) :  (selectMovs.Length);


        // Move left 
        if(confKeyDown == 1){ // left
            
            player.PlayAudioHud(player.click);

            // Steps through up to 16 targets to skip controls that are inactive; if all 16 are
            // inactive, the highlight stays on the last one tried.
            for(int k=0, tope=16; k<tope; k++){

                if(ixSelectableActual >= 0 && ixSelectableActual < qNavMovs){
                    
                    int codMov = selectMovs[ixSelectableActual].lf;
                    
                    // An action move ends navigation for this input without the selection step
                    // below.
                    if(codMov >= 10000){

                        ActionMovTo(ixSelectableActual,codMov);
                        
                        return;
                    }else{

                        // Example: if control 3 maps left to 2 and control 2 is inactive, the loop
                        // reads 2's left target next, and so on until IsSelectableActivo passes.
                        ixSelectableActual = (codMov < 1000) ? (codMov) : (SpecialMovTo(ixSelectableActual, codMov)); 
                    } 

                }else{ //default  
                    // Without a move map entry, left steps back one index and wraps: with 5
                    // controls, index 0 goes to 4.
                    if(ixSelectableActual > 0){
                        ixSelectableActual--; 
                    }else{
                        ixSelectableActual = qSelecs -1;
                    }

                }

                if(IsSelectableActivo(ixSelectableActual)){ 
                    break;
                }
            }

            DpaSelect(ixSelectableActual);

            
        }

        //_______ mov 2 right
        if(confKeyDown == 2){ // right
            
            player.PlayAudioHud(player.click);
            
            for(int k=0, tope=16; k<tope; k++){

                if(ixSelectableActual >= 0 && ixSelectableActual < qNavMovs){
                    
                    // Same stepping as left, using the right targets.
                    int codMov = selectMovs[ixSelectableActual].ri;
                    
                    if(codMov >= 10000){

                        ActionMovTo(ixSelectableActual,codMov);
                        
                        return;
                    }else{

                        ixSelectableActual = (codMov < 1000) ? (codMov) : (SpecialMovTo(ixSelectableActual, codMov)); 
                    } 

                }else{ //default  
                    // Without a map entry, right steps forward and wraps from the last index to 0.
                    if(ixSelectableActual < qSelecs -1){
                        ixSelectableActual++;
                    }else{
                        ixSelectableActual = 0;
                    }

                }

                if(IsSelectableActivo(ixSelectableActual)){
                    break;
                }
            }

            DpaSelect(ixSelectableActual);

            
        }

        //_______ move 3 up
        if(confKeyDown == 3){ // up
            
            player.PlayAudioHud(player.click);
            for(int k=0, tope=16; k<tope; k++){

                if(ixSelectableActual >= 0 && ixSelectableActual < qNavMovs){
                    
                    // Up uses the up targets and, by default, steps backward with wrap like left.
                    int codMov = selectMovs[ixSelectableActual].up;
                    
                    if(codMov >= 10000){

                        ActionMovTo(ixSelectableActual,codMov);
                        
                        return;
                    }else{

                        ixSelectableActual = (codMov < 1000) ? (codMov) : (SpecialMovTo(ixSelectableActual, codMov)); 
                    } 

                }else{ //default  
                    if(ixSelectableActual > 0){
                        ixSelectableActual--;
                    }else{
                        ixSelectableActual = qSelecs -1;
                    }

                }

                if(IsSelectableActivo(ixSelectableActual)){
                    break;
                }
            }

            DpaSelect(ixSelectableActual);

            
        }


        //_______ move 4 down
        if(confKeyDown == 4){ // down
            
            player.PlayAudioHud(player.click);
            
            for(int k=0, tope=16; k<tope; k++){

                if(ixSelectableActual >= 0 && ixSelectableActual < qNavMovs){
                    
                    // Down uses the down targets and, by default, steps forward with wrap like
                    // right.
                    int codMov = selectMovs[ixSelectableActual].dn;
                    
                    if(codMov >= 10000){

                        ActionMovTo(ixSelectableActual,codMov);
                        
                        return;
                    }else{

                        ixSelectableActual = (codMov < 1000) ? (codMov) : (SpecialMovTo(ixSelectableActual, codMov)); 
                    } 

                }else{ //default  
                    if(ixSelectableActual < qSelecs -1){
                        ixSelectableActual++;
                    }else{
                        ixSelectableActual = 0;
                    }

                }

                if(IsSelectableActivo(ixSelectableActual)){
                    break;
                }
            }

            DpaSelect(ixSelectableActual);

            
        }


        //_______ sel
        if(confKeyDown == 5){ // Select (accion)
            player.PlayAudioHud(player.click);
            // The action only proceeds when the EventSystem's selection is the highlighted
            // control, so a selection made by mouse or touch elsewhere is not submitted.
            if(EventSystem.current.currentSelectedGameObject == null){//nada seleccionado

                if(ixSelectableActual < 0 || ixSelectableActual >= qSelecs ){
                    ixSelectableActual = DpaIxFirstInPage();
                    DpaSelect(ixSelectableActual); 
                    return;
                } 

            }else if(EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject){

                if(ixSelectableActual >= 0 && ixSelectableActual < qSelecs ){
                    
                    if(selectablesType[ixSelectableActual] == "but"){
                        // A button gets a submit event, the same path as pressing it through the
                        // UI.
                        ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler); 
                    
                    }
                    if(selectablesType[ixSelectableActual] == "vscroll" || selectablesType[ixSelectableActual] == "drop" ){
                        
                        //este esta todo hecho aqui:
                        int ixPrev; 
                        
                        // The index is saved and restored around the submit, since handlers run by
                        // it can reach public methods that change ixSelectableActual.
                        ixPrev = ixSelectableActual; 
                        ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

                        ixSelectableActual = ixPrev;

                        // y en espera a que termine la actualizacion de la lista:
                        SetSelectableActivo(ixSelectableActual, -1, true);
                    } 

                     

                } 
            }else{
                Debug.Log(" return  en selectable que no es el activo");
                // A selection that differs from the highlight is pulled back to the highlighted
                // control.
                DpaSelect(ixSelectableActual);
            }

        } 
    }

    public override void EnterDpa(int enterNav){
        
        // Starts from the configured start control when it is in range; the highlight only appears
        // in dpad mode.
        int ixSelInic = DpaIxFirstInPage();

        int qSelecs = (selectables == null) ? (0) :  (selectables.Length);

        if(ixSelInic >= 0 && ixSelInic < qSelecs){
            ixSelectableActual = ixSelInic;
            
            if(player.modeDpad){
                DpaSelect(ixSelectableActual);
            }
        }      
    }

    public void ExternalSelectBut(string qSelectableName){

        int v = (selectables == null) ? (0) :  (selectables.Length);
        // The first control whose name matches is highlighted; null entries are skipped.
        for(int k=0; k < v; k++){
            
            if(selectables[k] != null){
                if(selectables[k].name == qSelectableName){
                    ixSelectableActual = k;
                    DpaSelect(ixSelectableActual); 
                    break;
                }
            } 
        }    
    }

    public void ExternalSelectActiv(string qSelectableName){  

        // Clears app-level navigation so this panel's dpad handling resumes.
        if(player.dpaNavApp){
            player.dpaNavApp = false;
        }

        int v = (selectables == null) ? (0) :  (selectables.Length);
        for(int k=0; k < v; k++){
            
            if(selectables[k] != null){
                if(selectables[k].name == qSelectableName){
                    StartCoroutine(WaitToProcessExternalActiv(k));
                    break;
                }
            } 
        }    
    }

    private IEnumerator WaitToProcessExternalActiv(int ixs){
        // Two frame waits give the clicked control's own handlers time to run before the indices
        // change.
        yield return new WaitForSeconds(0); 

        yield return new WaitForSeconds(0);
         
        // Toggles entry: unless ixs is both highlighted and entered, it is entered; a second call
        // with the same name leaves it. Example: with ixs 2, highlight 2 and nothing entered, the
        // control is entered.
        if(ixSelectableActual != ixs || ixSelectableActivo != ixs){ 
                    
            ixSelectableActual = ixs;
            DpaSelect(ixSelectableActual); 
            SetSelectableActivo(ixs, -1, true);

        }else if (ixSelectableActual == ixs || ixSelectableActivo == ixs)
        {
            DesSelectableActivo(ixs);
            
        } 
    }

    //_____________________________________________drop functs
    

    private IEnumerator PrepNavDropList(int ixSelectable){
        // One frame lets the dropdown build its opened list before it is searched.
        yield return new WaitForSeconds(0); 

        ddActual = selectables[ixSelectable].gameObject.GetComponent<Dropdown>();

        // The opened list is looked for under the template's parent, in the sibling slot right
        // after the template.
        int nix = ddActual.template.parent.childCount;
        int tix = ddActual.template.GetSiblingIndex();
        int lix = tix +1;

        Transform dparent = nix > tix ? (ddActual.template.parent) : (null);
        bool dpchilds = dparent != null ? (dparent.childCount > lix) : (false);
        
        GameObject dpl = dpchilds ? (dparent.GetChild(lix).gameObject) : (null);

        // Without a ScrollRect the list is treated as missing, so spds becomes null and
        // dpaNavDropDn leaves entered mode on its next call.
        ddActualScroll = dpl != null ? (dpl.GetComponent<ScrollRect>()) : (null);
        if(ddActualScroll != null){
            ddActualViewport = ddActualScroll.viewport;
            ddActualContent = ddActualScroll.content;
        }else{
            dpl = null;
        }

        if(dpl != null){
            int childCount = 0;

            Toggle[] cs = dpl.GetComponentsInChildren<Toggle>();
            spds = new Selectable[cs.Length];
            for(int k=0; k<cs.Length; k++){
                spds[k] = cs[k];
                childCount++;
            }

            Debug.Log("PrepNavDropList >> num elements: " + childCount );

        }else{
            spds = null;
        }

        // Setting both indices routes Update to dpaNavDropDn from the next frame on.
        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;

        // The list highlight starts on the dropdown's current value.
        ixOver = ddActual.value;
        if(ixOver < 0 && spds.Length > 0){
            ixOver = 0;
        }

        SelectDropDownItem(ixOver);
    

    }

    private void dpaNavDropDn(){

        // If any part of the open list is missing, for example because it closed some other way,
        // navigation returns to the control.
        if(spds == null || ddActual == null || ddActualScroll == null){ 
            DesSelectableActivo(ixSelectableActual);
            return;
        }

        int confKeyDown = player.DpaInput();

        if(confKeyDown == 99){
            return;
        }

        //dpad movs
        if(confKeyDown < 0){
            confKeyDown = -confKeyDown; 
            //cancelar con dpad = pulsa pause
        }
        // Pause, left and right close the list without changing the value.
        if(confKeyDown == 0 || confKeyDown == 1 || confKeyDown == 2){
            CancelDropDown(ixSelectableActual);
            
        }

        // npad - pulsaciones
        if(confKeyDown == 3){ // up
            
            player.PlayAudioHud(player.click);

            // Up and down clamp at the ends instead of wrapping: at item 0, up stays on 0.
            if(ixOver > 0){ 
                ixOver--; 
            } 

            SelectDropDownItem(ixOver);
         
        }

        if(confKeyDown == 4){ // down
           
            player.PlayAudioHud(player.click);

            if(ixOver < spds.Length-1){ 
                ixOver++; 
            } 

            SelectDropDownItem(ixOver);

        }

        if(confKeyDown == 5){ // sel
            
            player.PlayAudioHud(player.click);

            // The value is written first, then a submit and a cancel close the list; each of the
            // two starts its own deferred return to plain navigation.
            selectables[ixSelectableActual].gameObject.GetComponent<Dropdown>().value = ixOver;

            SubmitDropDown(ixSelectableActual);
            CancelDropDown(ixSelectableActual);
            

        } 

    }

     private void SelectDropDownItem(int qIx){

        // Each missing piece of the open list ends the call before any scrolling or selection.
        if(ddActual == null){ 
            return;
        }
        if(ddActualContent == null){ 
            return;
        }
        if(ddActualViewport == null){ 
            return;
        }
        if(spds == null){  
            return;
        }
        if(spds.Length < 1){ 
            return;
        }

        float total_height = ddActualContent.rect.height;
        float viewport_height = ddActualViewport.rect.height;

        Transform it = spds[qIx].transform;
        RectTransform it_rt = it.GetComponent<RectTransform>();

        float it_y = it.localPosition.y;
        float it_top = it_y + it_rt.rect.height / 2.0f;
        float it_bottom = it_y - it_rt.rect.height / 2.0f;

        // Visible window in item coordinates: with content 500, viewport 200 and normalized y 1,
        // it spans -200 to 0; at y 0 it spans -500 to -300.
        float scroll_top = (total_height - viewport_height) *
            ddActualScroll.normalizedPosition.y - total_height;
            float scroll_bottom = scroll_top + viewport_height;

         float new_scroll = 0;
        // Item above the window: scroll so its top plus the margin meets the viewport top.
        // Example: item y -20, height 40, window -500 to -300: new_scroll = 0 - 200 + 12 = -188,
        // new_pos = 312 / 300 = 1.04, clamped to 1.
        if (it_top > scroll_bottom)
        {
            new_scroll = it_top - viewport_height + 
                it_rt.rect.height * drop_scroll_margin;
            float new_pos = (new_scroll + total_height) / (total_height - viewport_height);
            new_pos = Mathf.Clamp01(new_pos);
            StartCoroutine(DropScroll(new_pos));
        }
        else if (it_bottom < scroll_top)
        {
            // Item below the window: scroll so its bottom minus the margin becomes the window's
            // lower edge. Example: bottom -500, window -200 to 0: new_scroll = -512, new_pos = -12
            // / 300, clamped to 0.
            new_scroll = it_bottom - it_rt.rect.height * 
                drop_scroll_margin;
            float new_pos = (new_scroll + total_height) / (total_height - viewport_height);
            new_pos = Mathf.Clamp01(new_pos);
            StartCoroutine(DropScroll(new_pos));
        }
        else
        {
            
        }

        

        // The item is selected at once, while any scroll is still animating.
        spds[qIx].Select();

    }

    private IEnumerator DropScroll(float to){
        // Every step re-checks ddActualScroll, since closing the list during the animation can
        // leave it null.
        if(ddActual != null && ddActualContent != null && ddActualViewport != null && ddActualScroll != null){
         
            float from = ddActualScroll.verticalNormalizedPosition;
            float duration = dropScrollDuration; 

            float starttime = Time.time;
            while(ddActualScroll != null){ 
                float ctime = Time.time - starttime;
                if(ctime > duration){
                    break;
                }
                float t = (ctime/duration);

                // The eased factor from acScroll drives the move: with the default curve, halfway
                // through the time gives halfway between from and to.
                float factor = Mathf.Lerp(from, to, acScroll.Evaluate(t));
                if(ddActualScroll != null){ddActualScroll.verticalNormalizedPosition = factor;}
                
                yield return new WaitForSeconds(0); 
            }

            if(ddActualScroll != null){
                // Snaps to the exact target, since the last loop frame stops short of t = 1.
                ddActualScroll.verticalNormalizedPosition = to;
                
            }
        }
    }


    private void SubmitDropDown(int ixSelect){ 

        ExecuteEvents.Execute(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        
        // A coroutine cannot start on an inactive object, so an inactive panel returns to plain
        // navigation at once instead.
        if(transform.gameObject.activeInHierarchy){ 
            StartCoroutine(WaitAndDesActiv());
        }else{
            DesSelectableActivo(ixSelect);
        }
    }

     private void CancelDropDown(int ixSelect){ 
         
        // The cancel event closes the dropdown's list; the inactive-panel fallback is the same as
        // in SubmitDropDown.
        ExecuteEvents.Execute(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
         
         if(transform.gameObject.activeInHierarchy){ 
            StartCoroutine(WaitAndDesActiv());
         }else{
             DesSelectableActivo(ixSelect);
         }
    }


    #endregion

}
