/*
 * Builds and lays out one true/false test item at a time inside a UI panel. DoPista reads the
 * current entry of pgInfoCtrlr.gamePistas, instantiates a base prefab for each of its props with
 * an operator image before every prop but the first, fills each frame through SetSimbolo, and
 * wraps everything into lines scaled by zoomX. InicPistas resets zoom, answer buttons and panel
 * and shows the first item, while NextPista and PistaOnReady swap items through coroutines that
 * shrink the panel, rebuild its children and grow it again, guarded by animPistaOn. ClicTrue and
 * ClicFalse compare the answer with pista_tf, and zoom changes re-run RecalcPosPistas on the
 * existing children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class pistaInfoCtrlr : MonoBehaviour {

    /// <summary>
    /// Source of the HUD sounds, the right and wrong answer clips and the isVertical flag that
    /// picks the starting zoom.
    /// </summary>
    public naveCtrlr player;  
    public RepoSprite repoSprites; 
    public RepoColors repoColors;
    /// <summary>
    /// Supplies the base prefabs, their sizes and frame counts, the operator prefab and the margin
    /// values copied by RecalcVarsPos.
    /// </summary>
    public PgCtrlrGame2 pgPistasCtrlr;
    /// <summary>
    /// Holds the game's item list (gamePistas), the variable table used by SetSimbolo and the panel
    /// controller that receives focus requests.
    /// </summary>
    public PgCtrlrInfo1 pgInfoCtrlr;
    
    /// <summary>
    /// When true, RecalcScreenPos also re-lays out the children already in the panel, not just the
    /// measurements.
    /// </summary>
    public bool recalcScreenAll;

    [Space(10)]
    public RectTransform contentRect;
    public RectTransform pistaContentRect;
    Transform contentTransf;

    [Space(10)]
    public Image imgTrueFalse;
    public Image telon;

    [Space(10)]
    public int idPista;
    /// <summary>
    /// Correct answer of the item on screen, set at the end of DoPista and read by ClicTrue,
    /// ClicFalse and ShowRespuesta.
    /// </summary>
    public bool pista_tf;    
    /// <summary>
    /// One-based counter; the item shown is gamePistas[pistaActual - 1].
    /// </summary>
    public int pistaActual;
    public TipoPista pistaOp;

    public RectTransform rtButTrue;
    public Image  imMarcoButTrue;
    public Image  imButTrue;

    public Text ktxButTrue;
    
    public RectTransform rtButFalse;
    public Image  imMarcoButFalse;
    public Image  imButFalse;

    public Text ktxButFalse;

    public Color colorTrue = Color.green;
    public Color colorFalse = Color.red;

    [Space(10)]
    public float panelW;
    public float pistaW;
    public float pistaH;
    public int pista_nProps = 1;

    /// <summary>
    /// Upper bound on the item counter; NextPista calls NewGame once pistaActual reaches maxPistas
    /// - 1, and PistaOnReady once it reaches maxPistas.
    /// </summary>
    public int maxPistas = 10;

    public float marginListaPistas = 0;

    public Slider sliderZoom;


    [Space(10)]
    public wAciertoFallo popupAciertoFallo;

    [Space(10)]
    public AnimationCurve acFade = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acFadeNok = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float timeToFadeIn = 0.6f;
    public float timeToFadeOut = 0.6f;
    public float timeToFadeOutRespNok = 0.6f;
    public float loopsAnimGameCompleted = 10;
    public float timeAnimGameCompleted = 1;
    public float delayAnimGameCompleted = 0.2f;
    public float loopsAnimGameInic = 1;
    public float timeAnimGameInic = 0.4f;
    public float delayAnimGameInic = 0.2f;

    [Space(10)]
    public float animPistaDuration = 0.3f;
    /// <summary>
    /// Initial capacity of the per-line arrays in InicPistas, so an item laid out by DoPista may
    /// wrap into at most this many lines.
    /// </summary>
    public int maxLins = 6;
    public float sepLins = 10;
    public bool centrarProps = true;

    [Space(10)]
    public float marginPanelPistaTop = 5;
    public float marginPanelPistaBot = 5;
    public float marginPanelPistaLeft = 5;
    public float marginPanelPistaRight = 5;
    public float marginPropContentLeft = 6;

    [Space(10)]
    public float zoomX = 1.0f;
    public float zoomMaxPActual = 3.0f;
    public float zoomMinPActual = 0.25f;
    public float zoomStartPActual = 1.0f;
    public float zoomStartPActual_V = 0.75f;
    public float zoomStartPActual_H = 1.0f;
    /// <summary>
    /// Slider changes smaller than this are ignored by SetZoomPistas.
    /// </summary>
    public float deltaMinToZoom = 0.05f;

    /// <summary>
    /// Per line: x is the line's total width and y its tallest child, filled by the wrapping pass
    /// of DoPista or RecalcPosPistas.
    /// </summary>
    Vector2[] linsWH;
    Vector2 opWH;
    /// <summary>
    /// Per line: i and f are the indices of the first and last child or prop on that line,
    /// inclusive.
    /// </summary>
    V2i[] propOfLIn;
    /// <summary>
    /// References taken from pgPistasCtrlr in InicPistasVars; all three are indexed by the prop ids
    /// found in Pista.pProps.
    /// </summary>
    RectTransform[] pistasBase;
    Vector2[] pistasBaseSizes;
    int[] pistasNumFrames;

    /// <summary>
    /// Operator prefab cloned between props; its sizeDelta becomes opWH, the width added in front
    /// of every prop after the first.
    /// </summary>
    RectTransform op;   
    /// <summary>
    /// True while a grow or shrink coroutine runs, so NextPista and PistaOnReady do not start a
    /// second transition on top of it.
    /// </summary>
    bool animPistaOn = false;

    //-----------------------------------------------------------------

    void InicPistasVars() {

        // Must run before DoPista, which indexes these arrays and clones op.
        pistasBase = pgPistasCtrlr.pistasBase;
        pistasBaseSizes = pgPistasCtrlr.pistasBaseSizes;
        pistasNumFrames = pgPistasCtrlr.pistasNumFrames;
        op = pgPistasCtrlr.op;

    }

    //-----------------------------------------------------------------

    [ContextMenu("Recalc Screen Pos")]
    public void RecalcScreenPos() {

        panelW = contentRect.rect.width;
        // Panel width minus the content's left offset plus its right offset (offsetMax.x), giving
        // the usable line width.
        pistaW = panelW - pistaContentRect.offsetMin.x + pistaContentRect.offsetMax.x;
        pistaH = pistaContentRect.rect.height;
    
        RecalcVarsPos();

        if ( recalcScreenAll) {
            RecalcPosPistas();
        }

    }


    public void RecalcVarsPos() {
        // Only these three margins are refreshed from the controller's values; the left, right and
        // prop margins keep their inspector values.
        marginListaPistas = pgPistasCtrlr.marginListaPistasNor;
        marginPanelPistaTop = pgPistasCtrlr.marginPanelPistaTopNor;
        marginPanelPistaBot = pgPistasCtrlr.marginPanelPistaBotNor;
    }

    void PreparePistaBase() {
        pgPistasCtrlr.PreparePistaBase();
    }

    /// <summary>
    /// Removes every child of the item content, from the last index down. Destroy is deferred by
    /// Unity to the end of the frame, so the old children still count in childCount during the
    /// frame in which it is called.
    /// </summary>
    void CleanPistas() {

        bool recalcSld = false;
        contentTransf = pistaContentRect.transform;
        int n = contentTransf.childCount;

        for (int i = n-1; i >= 0; i-- ) {
            if ( recalcSld ) {
                DestroyImmediate(contentTransf.GetChild(i).gameObject);
            } else {
                Destroy( contentTransf.GetChild(i).gameObject);
            }            
        }
     
    }

    /// <summary>
    /// Re-flows the children already in the content under the current zoomX without recreating
    /// them. The children are laid out in their sibling order, which in DoPista is operator, prop,
    /// operator, prop, so an operator may end up at the end of a line here.
    /// </summary>
    void RecalcPosPistas() {

        contentTransf = pistaContentRect.transform;
        Vector3 animScale = new Vector3(zoomX, zoomX, zoomX);

        // Sized to at least childCount + 1 so that even one child per line has a slot, whatever
        // maxLins is.
        linsWH = new Vector2[Mathf.Max(maxLins, contentTransf.childCount + 1)];
        propOfLIn = new V2i[Mathf.Max(maxLins, contentTransf.childCount + 1)];

        int n = contentTransf.childCount;

        int L = 1;
        // With centred lines the start offset is added later per line, so width counting starts at
        // 0; otherwise the left margin is counted as part of the line.
        float xL = centrarProps ? 0
                                : marginPropContentLeft * zoomX;
                                     
        float hL = 0;
        float maxWLs = 0;
        float yTot = 0;
        int firstNewL = 0;
        int ixLast = 0;
        float hCont = 0;
        float newWL = 0;
        for( int i = 0; i< n; i++) {
            RectTransform rt = contentTransf.GetChild(i).GetComponent<RectTransform>();
            newWL = xL + (rt.sizeDelta.x) * zoomX;
            if ( newWL > pistaW) {   
                propOfLIn[L-1] = new V2i(firstNewL, ixLast);                
                linsWH[L-1] = new Vector2(xL, hL);
                if ( xL > maxWLs ) { maxWLs = xL; }
                // The finished line's height plus one scaled gap is added to the block height
                // before the new line starts.
                yTot = yTot + hL + sepLins * zoomX;
                L++;
                hL = rt.sizeDelta.y * zoomX;
                xL = rt.sizeDelta.x * zoomX;
                firstNewL = i;  
            } else {
                hCont = rt.sizeDelta.y * zoomX;
                if ( hCont > hL ) { hL = hCont; }
                xL = newWL;
            }               
            ixLast = i;
        }

        // Closes the last open line, which the loop never reaches through the wrap branch; the
        // last line adds no gap below itself.
        propOfLIn[L-1] = new V2i(firstNewL, ixLast);                
        linsWH[L-1] = new Vector2(xL, hL);
        if ( xL > maxWLs ) { maxWLs = xL; }
        yTot += hL;
        
        float currX = 0;
        float yInic = marginPanelPistaTop * zoomX;
        float hCol = pistaH - yInic;
        // Centres the block of lines in the height left below the top margin. Example: pistaH 200,
        // top margin 5 at zoom 1 and yTot 100 give yInic = 0.5 × (195 − 100) = 47.5.
        yInic = 0.5f * (hCol - yTot);

        for( int i = 0; i< L; i++) {
            
            float hCurrL = linsWH[i].y;
            // Children are placed at the vertical middle of their line; y is negated because
            // anchoredPosition grows upward while lines stack downward.
            float currYOffs = yInic + hCurrL*0.5f;
            
            currX = marginPropContentLeft * zoomX;
            if ( centrarProps ) {
                // Centring uses the recorded line width, so each line is centred on its own.
                // Example: width 240 in 300 starts at x = 30.
                currX = (pistaW-linsWH[i].x)*0.5f;
            } 
            
            for( int j = propOfLIn[i].i; j <= propOfLIn[i].f; j++) {
               RectTransform rt = contentTransf.GetChild(j).GetComponent<RectTransform>();
               rt.anchoredPosition = new Vector2(currX, -currYOffs);
               rt.localScale = animScale;
               currX += rt.sizeDelta.x * zoomX;
            }         
            yInic += hCurrL + sepLins * zoomX;
        }      
    }

	/// <summary>
	/// Applies a zoom from the slider. Values closer than deltaMinToZoom to the current zoom and
	/// values outside the min/max range leave zoomX, the slider and the layout unchanged.
	/// </summary>
	public void SetZoomPistas( float nuevoZoom) {

       if ( Mathf.Abs(nuevoZoom - zoomX) < deltaMinToZoom) {return;}

        if ( nuevoZoom >= zoomMinPActual && nuevoZoom <= zoomMaxPActual) {
            zoomX = nuevoZoom;                
            sliderZoom.value = zoomX;
            RecalcPosPistas();
        }

	}

	/// <summary>
	/// Only the direction of the touch value matters: above 1 zooms in by 10%, otherwise out by
	/// 10%. Example: at 2.8 a zoom-in gives 3.08, above the 3.0 maximum, so nothing changes; there
	/// is no minimum-delta check here.
	/// </summary>
	public void SetTouchZoomPistas( float nuevoZoom) {
        
        nuevoZoom = nuevoZoom > 1.0f ? zoomX * 1.1f
                                     : zoomX * 0.9f;

        if ( nuevoZoom >= zoomMinPActual && nuevoZoom <= zoomMaxPActual) {
            zoomX = nuevoZoom;                
            sliderZoom.value = zoomX;
            RecalcPosPistas();
        }
	}


    /// <summary>
    /// Builds item ii from scratch into pistaContentRect and lays it out with the same wrapping
    /// rules as RecalcPosPistas, except widths are taken from the base sizes and each prop after
    /// the first carries the operator width in front of it. It expects CleanPistas to have run,
    /// opWH to be set, and the item to wrap into no more lines than linsWH holds.
    /// </summary>
    void DoPista(int ii) {

        idPista++;

        // The content is reset to unit scale; zoom is applied per child through animScale2
        // instead.
        Vector3 animScale = new Vector3(1, 1, 1);
        RectTransform content = pistaContentRect; 
        content.localScale = animScale;
        
        Pista pista = pgInfoCtrlr.gamePistas[ii];
        pistaOp = pista.tipoPista;
        int pistaOp1 = (int) pista.tipoPista;
        int pistaOp2 = (int) pista.tipoPistaImpl1;
        int pistaOp3 = (int) pista.tipoPistaImpl2;
        int ixStartPistaOpImpl = pista.ixStartPistasImpl;
        int[] pProps = pista.pProps;

        int nProps = pProps.Length;
        pista_nProps = nProps;

        int L = 1;
        float xL = centrarProps ? 0
                                : marginPropContentLeft * zoomX;
                                     
        float hL = 0;
        float maxWLs = 0;
        float yTot = 0;
        int firstNewL = 0;
        int ixLast = 0;
        float hCont;
        float newWL;
        for( int i = 0; i< nProps; i++) {
            // The operator width is included with the prop it precedes, so an operator and its
            // prop always move to a new line together.
            newWL = xL + (((i>0) ? opWH.x : 0) + pistasBaseSizes[pProps[i]].x) * zoomX;
            if ( newWL > pistaW) {                        
                propOfLIn[L-1] = new V2i(firstNewL, ixLast);                
                linsWH[L-1] = new Vector2(xL, hL);
                if ( xL > maxWLs ) { maxWLs = xL; }
                yTot = yTot + hL + sepLins * zoomX;
                L++;
                hL = pistasBaseSizes[pProps[i]].y * zoomX;
                xL = (((i>0) ? opWH.x : 0) + pistasBaseSizes[pProps[i]].x) * zoomX;
                firstNewL = i;  
            } else {
                hCont = pistasBaseSizes[pProps[i]].y * zoomX;
                if ( hCont > hL ) { hL = hCont; }
                xL = newWL;
            }               
            ixLast = i;
        }

        propOfLIn[L-1] = new V2i(firstNewL, ixLast);                
        linsWH[L-1] = new Vector2(xL, hL);
        if ( xL > maxWLs ) { maxWLs = xL; }
        yTot += hL;
        
        Vector3 animScale2 = new Vector3(zoomX, zoomX, zoomX);

        float currX = 0;
        float yInic = marginPanelPistaTop * zoomX;
        float hCol = pistaH - yInic;
        yInic = 0.5f * (hCol - yTot);

        for( int i = 0; i< L; i++) {
            
            float hCurrL = linsWH[i].y;
            float currYOffs = yInic + hCurrL*0.5f;
            
            currX = marginPropContentLeft * zoomX;
            if ( centrarProps ) {
                currX = (pistaW-linsWH[i].x)*0.5f;
            } 

            for( int j = propOfLIn[i].i; j <= propOfLIn[i].f; j++) {
                // An operator is placed before every prop except the very first prop of the item.
                if ( (i > 0) || (j > propOfLIn[i].i) ) {
                     
                    // A kind of 3 selects per position: props before ixStartPistasImpl use
                    // tipoPistaImpl1, later ones tipoPistaImpl2. Any other kind applies to every
                    // operator.
                    int currOp = (pistaOp1 != 3) ? pistaOp1 
                                                : (j < ixStartPistaOpImpl)? pistaOp2
                                                                        : pistaOp3;
                    RectTransform op = Instantiate(this.op);
                    op.transform.SetParent(content.transform);
                    op.transform.localPosition = Vector3.zero;
                    op.transform.localEulerAngles = Vector3.zero;
                    op.anchoredPosition = new Vector2(currX, -currYOffs);
                    op.localScale = animScale2;
                    // Kind 0 and kind 1 each have their own sprite; every other value falls
                    // through to spopOr.
                    op.transform.GetComponent<Image>().sprite = (currOp == 0) ? repoSprites.spopY
                                                                            : (currOp == 1)? repoSprites.spopXor
                                                                                        : repoSprites.spopOr;
                
                    currX += opWH.x * zoomX;
                    
                }
                
                int currPista = pProps[j];
                RectTransform pist = Instantiate(pistasBase[currPista]);
                pist.transform.SetParent(content.transform);
                pist.transform.localPosition = Vector3.zero;
                pist.transform.localEulerAngles = Vector3.zero;
                pist.anchoredPosition = new Vector2(currX, -currYOffs);
                pist.localScale = animScale2;

                // Each frame k of the base prefab is its child k, whose first child is the Image
                // that receives symbol k of prop j.
                for( int k = 0; k < pistasNumFrames[currPista]; k++ ) {
                    InfSim infS = pista.isimbolos[j].arrayInfSim[k];
                    SetSimbolo(pist.transform.GetChild(k).GetChild(0).GetComponent<Image>(), 
                                infS.idVar, infS.idValorPpal, infS.idValorSec);
                }

                currX += pistasBaseSizes[currPista].x * zoomX;
            }         
            yInic += hCurrL + sepLins * zoomX;
        }      

        pista_tf = pista.esTrue;
        Debug.Log("pista es: " + pista.esTrue);
    }  

    /// <summary>
    /// Shows a variable value as a sprite and tint. A negative variable shows empty. A
    /// single-valued variable shows sprite qValorI from its main set, or empty if out of range,
    /// always untinted. Otherwise the main value picks the sprite and a valid secondary value picks
    /// the tint; with only a valid secondary value the sprite comes from the refToRepoC set.
    /// </summary>
    public void SetSimbolo(Image imgSimbolo, int qVar, int qValorI, int qValorF) {

        if ( qVar < 0 ) {
            imgSimbolo.sprite = repoSprites.empty;
            return;
        }

        bool isOnlyOneValue = (pgInfoCtrlr.gvars[qVar].tipoVar == TipoVar.sencilla);
        if ( isOnlyOneValue ) {
            int idVPpal = pgInfoCtrlr.gvars[qVar].refToRepoP;
            if ( qValorI >= pgInfoCtrlr.gvars[qVar].numElements || qValorI < 0) {
                imgSimbolo.sprite = repoSprites.empty; 
            } else {
                imgSimbolo.sprite = repoSprites.gameSprites[idVPpal].arraySprites[qValorI];
            }
            imgSimbolo.color = Color.white;            
        } else {
            int idVF = pgInfoCtrlr.gvars[qVar].refToRepoF;
            int idVP = pgInfoCtrlr.gvars[qVar].refToRepoP;
            int idVC = pgInfoCtrlr.gvars[qVar].refToRepoC;
            // The refToRepoF set is used only when a secondary value is given and the variable has
            // such a set; otherwise the main set refToRepoP.
            int idVFinal = (qValorF < 0 || idVF < 0) ? idVP : idVF;
            int idRepoC = pgInfoCtrlr.gvars[qVar].refToColorSecundario;
            if( qValorI >= 0 && qValorI < pgInfoCtrlr.gvars[qVar].numElements) {
                // Example: main value 2 and secondary value 1 give arraySprites[2] of the chosen
                // set tinted with arrayColors[1] of the variable's secondary colour collection.
                imgSimbolo.sprite = repoSprites.gameSprites[idVFinal].arraySprites[qValorI];
                if ( qValorF >= 0 && qValorF < pgInfoCtrlr.gvars[qVar].numSecundarios ) {
                    imgSimbolo.color = repoColors.colorsColections[idRepoC].arrayColors[qValorF];
                } else {
                    imgSimbolo.color = Color.white;
                }
            } else {
                if( qValorF >= 0 && qValorF < pgInfoCtrlr.gvars[qVar].numSecundarios) {
                    imgSimbolo.sprite = repoSprites.gameSprites[idVC].arraySprites[qValorF];
                    imgSimbolo.color = Color.white;
                } else {
                    imgSimbolo.sprite = repoSprites.empty;   
                    imgSimbolo.color = Color.white;
                }            
            }
        }

    }

    void InicZoom() {

        // Starting zoom depends on screen orientation reported by the player.
        zoomStartPActual = player.isVertical ? zoomStartPActual_V: zoomStartPActual_H;                               
        zoomX = zoomStartPActual;

        // The range is set before the value because Unity's Slider clamps value to its current min
        // and max.
        sliderZoom.minValue = zoomMinPActual;
        sliderZoom.maxValue = zoomMaxPActual;
        sliderZoom.value = zoomX;
        
    }

    /// <summary>
    /// Resets both answer buttons for a new question: enabled and clickable, frames opaque, fill
    /// and label transparent. Fill and label then blink in through DoBlinkCT and end fully opaque;
    /// the result image is hidden and telon made opaque.
    /// </summary>
    void InicTelon() {

        rtButTrue.gameObject.SetActive(true);
        rtButFalse.gameObject.SetActive(true);
        rtButTrue.gameObject.GetComponent<Button>().enabled = true;
        rtButFalse.gameObject.GetComponent<Button>().enabled = true;
        imMarcoButTrue.color = new Color(imMarcoButTrue.color.r, imMarcoButTrue.color.g
                                        , imMarcoButTrue.color.b, 1.0f);
        imButTrue.color = new Color(imButTrue.color.r, imButTrue.color.g
                                        , imButTrue.color.b, 0.0f);
        ktxButTrue.color = new Color(ktxButTrue.color.r, ktxButTrue.color.g
                                        , ktxButTrue.color.b, 0.0f);

        imMarcoButFalse.color = new Color(imMarcoButFalse.color.r, imMarcoButFalse.color.g
                                        , imMarcoButFalse.color.b, 1.0f);
        imButFalse.color = new Color(imButFalse.color.r, imButFalse.color.g
                                        , imButFalse.color.b, 0.0f);
        ktxButFalse.color = new Color(ktxButFalse.color.r, ktxButFalse.color.g
                                        , ktxButFalse.color.b, 0.0f);

        Image[] img = new Image[2];
        Text[] txs = new Text[2];
        img[0] = imButTrue;
        img[1] = imButFalse;
        txs[0] = ktxButTrue;
        txs[1] = ktxButFalse;
        StartCoroutine(DoBlinkCT(img, txs, timeAnimGameInic, loopsAnimGameInic, delayAnimGameInic));

        imgTrueFalse.enabled = false;
        telon.enabled = true;
        telon.color = new Color(telon.color.r, telon.color.g
                                , telon.color.b, 1.0f);          

    }

    /// <summary>
    /// Records that the test has started, plays the hit or miss clip and opens the popup depending
    /// on whether the item's answer is true, then reveals the answer. ClicFalse is the mirror case.
    /// </summary>
    public void ClicTrue() {
        pgInfoCtrlr.pnlCtrlrInfo.butTestStarted = true;

        if ( pista_tf ) {
            player.PlayAudioHud(player.acierto);
            popupAciertoFallo.OpenPoup(true);
        } else {
            player.PlayAudioHud(player.fallo);
            popupAciertoFallo.OpenPoup(false);
        }


        ShowRespuesta();
    }

        public void ClicFalse() {
        pgInfoCtrlr.pnlCtrlrInfo.butTestStarted = true;        

        if ( !pista_tf ) {
            player.PlayAudioHud(player.acierto);
            popupAciertoFallo.OpenPoup(true);
        } else {
            player.PlayAudioHud(player.fallo);
            popupAciertoFallo.OpenPoup(false);
        }

        ShowRespuesta();
    }

    /// <summary>
    /// Disabling the Button components blocks a second answer until InicTelon enables them again.
    /// The result image starts at alpha 0 in the true or false colour and, with the correct
    /// button's frame, blinks via DoBlinkC; the other button's frame, fill and label and telon fade
    /// out.
    /// </summary>
    void ShowRespuesta() {

        rtButTrue.gameObject.GetComponent<Button>().enabled = false;
        rtButFalse.gameObject.GetComponent<Button>().enabled = false;
        imgTrueFalse.enabled = true;
        if ( pista_tf ) {
            imgTrueFalse.sprite = repoSprites.spopTrue;
            imgTrueFalse.color = new Color(colorTrue.r, colorTrue.g, colorTrue.b, 0);
        } else {
            imgTrueFalse.sprite = repoSprites.spopFalse;
            imgTrueFalse.color = new Color(colorFalse.r, colorFalse.g, colorFalse.b, 0);
        }

        Image[] img = new Image[2];
        Image[] imgOut = new Image[3];
        Text[] txFinal = new Text[1];

        if ( pista_tf ) {
            img[0] = imgTrueFalse;
            img[1] = imMarcoButTrue;
                        
            imgOut[0] = imMarcoButFalse;
            imgOut[1] = imButFalse;
            imgOut[2] = telon;
            txFinal[0] = ktxButFalse; 
        } else {
            img[0] = imgTrueFalse;
            img[1] = imMarcoButFalse;

            imgOut[0] = imMarcoButTrue;
            imgOut[1] = imButTrue;
            imgOut[2] = telon;
            // In this branch the label to fade is found as the first Text under the true button.
            txFinal[0] = rtButTrue.transform.GetComponentInChildren<Text>();  
        } 

        StartCoroutine(DoBlinkC(img, timeAnimGameCompleted, loopsAnimGameCompleted, delayAnimGameCompleted));        
        StartCoroutine(DoFadeOutImagesAndTexts(imgOut, txFinal, timeToFadeOutRespNok));

    }

    
    /// <summary>
    /// Order matters: zoom is set before any layout uses zoomX, the prefab references are taken
    /// before DoPista clones them, and sizes are measured before wrapping. DoPistaAnim then shrinks
    /// the panel, clears and rebuilds the same item and grows it back.
    /// </summary>
    public void InicPistas() {

        InicZoom();
        InicPistasVars();
        InicTelon();        

        CleanPistas();
        pistaActual = 1;
    
        panelW = contentRect.rect.width;
        pistaW = panelW - pistaContentRect.offsetMin.x + pistaContentRect.offsetMax.x;
        pistaH = pistaContentRect.rect.height;
    
        PreparePistaBase();

        // The per-line arrays get maxLins slots here; DoPista reuses them without resizing.
        linsWH = new Vector2[maxLins];
        propOfLIn = new V2i[maxLins];
        
        opWH = op.sizeDelta;
        
        DoPista(pistaActual-1); 

        StartCoroutine(DoPistaAnim());

    }

    /// <summary>
    /// While pistaActual is below maxPistas and no transition is running, replays the shrink,
    /// rebuild and grow cycle for the current item; otherwise asks for a new game.
    /// </summary>
    public void PistaOnReady() {
        
        if ( pistaActual < maxPistas ) {
            
            if ( !animPistaOn ) {
                StartCoroutine(DoPistaAnim()); 
            }

        } else {
            pgInfoCtrlr.NewGame(); 
        }

    }


    public void BtNextPista() {

        player.GstUpdt_Incr("nL1", null);
        pgInfoCtrlr.pnlCtrlrInfo.butTestStarted = true;
        NextPista();

    }   

    public void NextPista() {

        
        // Example with maxPistas 10: items advance while pistaActual is below 9, so the counter
        // reaches at most 9 (gamePistas[8]) before NewGame is called.
        if ( pistaActual < maxPistas-1 ) {
            player.PlayAudioHud(player.clickActionPeq);

            if ( !animPistaOn ) {
                StartCoroutine(DoNextPista()); 
            }

        } else {
            pgInfoCtrlr.NewGame(); 
        }

    }


	/// <summary>
	/// Waits until the panel has shrunk before resetting buttons and replacing the children, so the
	/// swap is not seen; then moves the counter on and grows the panel.
	/// </summary>
	IEnumerator DoNextPista() {

        yield return StartCoroutine(DoAnimPistaOff());
        InicTelon();
    
        CleanPistas();
        pistaActual++;

        DoPista(pistaActual-1); 

        StartCoroutine(DoAnimPista(0.0f));

	}

    /// <summary>
    /// Same cycle as DoNextPista without advancing the counter or resetting the buttons, then
    /// requests focus on the panel's selectable after a new test.
    /// </summary>
    IEnumerator DoPistaAnim() {

        yield return StartCoroutine(DoAnimPistaOff());
        CleanPistas();

        DoPista(pistaActual-1); 

        StartCoroutine(DoAnimPista(0.0f));

        pgInfoCtrlr.pnlCtrlrInfo.DelaySelect(pgInfoCtrlr.pnlCtrlrInfo.selectableIxAfteNewTestL1, true);

	}

	/// <summary>
	/// Grows contentRect from 0.01 to full scale over animPistaDuration with a sine ease-out.
	/// Example: halfway, t = 0.5 gives sin(π/4) ≈ 0.71. Scale is snapped to 1 after the loop
	/// because the last frame can stop short of it.
	/// </summary>
	IEnumerator DoAnimPista(float delay) {

        animPistaOn = true;

        if ( delay > 0 ) {
            yield return new WaitForSeconds( delay);        
        }
    

        Vector3 animScale = new Vector3(1, 1, 1);
        RectTransform pistaRect = contentRect;
        animScale.x = 0.01f;
        animScale.y = 0.01f;
        pistaRect.localScale = animScale;

        float duration = animPistaDuration;
        float starttime = Time.time;

        while (true) {
                                
            float ctime = Time.time - starttime;
            if ( ctime > duration ) { break; }

            float t = ctime / duration; 
            float factor = Mathf.Lerp(0.00f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));

            animScale.x = factor;
            animScale.y = factor;
            pistaRect.localScale = animScale;

            // A zero-second wait resumes the loop on the next frame.
            yield return new WaitForSeconds( 0);            
        }

        animScale.x = 1.0f;
        animScale.y = 1.0f;
        pistaRect.localScale = animScale;

        animPistaOn = false;

        pgInfoCtrlr.pnlCtrlrInfo.DelaySelect(pgInfoCtrlr.pnlCtrlrInfo.selectableIxAfteNewTestL1, true);
    }

	/// <summary>
	/// Mirror of DoAnimPista using cosine, so scale drops from 1 toward 0 and is left at 0.01, the
	/// scale DoAnimPista starts from.
	/// </summary>
	IEnumerator DoAnimPistaOff() {

        animPistaOn = true;

        Vector3 animScale = new Vector3(1, 1, 1);
        RectTransform pistaRect = contentRect;
        pistaRect.localScale = animScale;

        float duration = animPistaDuration;
        float starttime = Time.time;

        while (true) {
                                
            float ctime = Time.time - starttime;
            if ( ctime > duration ) { break; }

            float t = ctime / duration; 
            float factor = Mathf.Lerp(0.00f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));

            animScale.x = factor;
            animScale.y = factor;
            pistaRect.localScale = animScale;

            yield return new WaitForSeconds( 0);            
        }

        animScale.x = 0.01f;
        animScale.y = 0.01f;
        pistaRect.localScale = animScale;

        animPistaOn = false;
    }


	/// <summary>
	/// Pulses the alpha of each image while keeping its captured RGB. Lerp clamps sin(t·π·loops)
	/// into 0..1, so negative half-waves read as hidden. Example: loops 10 gives five visible
	/// pulses, alpha 1 at t = 0.05 and 0 at t = 0.15. All images end fully opaque.
	/// </summary>
	IEnumerator DoBlinkC(Image[] img, float timeDuration, float loops, float delay = 0) {
        
        if ( delay > 0 ) {
            yield return new WaitForSeconds( delay);        
        }

        Color[] c = new Color[img.Length];
        
        for( int i = 0; i < img.Length; i++) {
            c[i] = img[i].color;
        }

        float duration = timeDuration;
        float starttime = Time.time;

        float fl = 1.0f;

        while ( true ) {  
                                
            float ctime = Time.time - starttime;
            if ( ctime > duration ) { break; }

            float t = ctime / duration;             
            fl = Mathf.Lerp(0.00f, 1f, Mathf.Sin(t * Mathf.PI * loops));  
            
            for( int i = 0; i < img.Length; i++) {
                c[i].a = fl;
                img[i].color = c[i];
            }
            
            yield return new WaitForSeconds( 0);            
        }

        fl = 1.0f;
        for( int i = 0; i < img.Length; i++) {
            c[i].a = fl;
            img[i].color = c[i];
        }
        
	}

    	/// <summary>
    	/// Same pulse as DoBlinkC applied to images and texts together; with loops 1, as InicTelon
    	/// uses, it is a single rise and fall before alpha is set to 1.
    	/// </summary>
    	IEnumerator DoBlinkCT(Image[] img, Text[] txs, float timeDuration, float loops, float delay = 0) {
        
        if ( delay > 0 ) {
            yield return new WaitForSeconds( delay);        
        }

        Color[] c = new Color[img.Length];
        
        for( int i = 0; i < img.Length; i++) {
            c[i] = img[i].color;
        }

        Color[] ct = new Color[txs.Length];
        
        for( int i = 0; i < txs.Length; i++) {
            ct[i] = txs[i].color;
        }

        float duration = timeDuration;
        float starttime = Time.time;

        float fl = 1.0f;

        while ( true ) {  
                                
            float ctime = Time.time - starttime;
            if ( ctime > duration ) { break; }

            float t = ctime / duration;             
            fl = Mathf.Lerp(0.00f, 1f, Mathf.Sin(t * Mathf.PI * loops));  
            
            for( int i = 0; i < img.Length; i++) {
                c[i].a = fl;
                img[i].color = c[i];
            }
            for( int i = 0; i < txs.Length; i++) {
                ct[i].a = fl;
                txs[i].color = ct[i];
            }
            yield return new WaitForSeconds( 0);            
        }

        fl = 1.0f;
        for( int i = 0; i < img.Length; i++) {
            c[i].a = fl;
            img[i].color = c[i];
        }
        for( int i = 0; i < img.Length; i++) {
            ct[i].a = fl;
            txs[i].color = ct[i];
        }
	}

	/// <summary>
	/// Fades images and texts from the acFadeNok value at 1 down to its value at 0, evaluating the
	/// curve backward, then forces alpha 0 and requests focus on the panel's selectable after a
	/// result.
	/// </summary>
	IEnumerator DoFadeOutImagesAndTexts(Image[] img, Text[] txs, float timeToFill) {
        
        Color[] c = new Color[img.Length];
        for( int i = 0; i < img.Length; i++) {
            c[i] = img[i].color;
        }

        Color[] ts = new Color[txs.Length];
        for( int i = 0; i < txs.Length; i++) {
            ts[i] = txs[i].color;
        }


        float duration = timeToFill;
        float starttime = Time.time;

        float fl = 1.0f;
        while ( true ) {  
                                
            float ctime = Time.time - starttime;
            if ( ctime > duration ) { break; }
            
            fl = acFadeNok.Evaluate(1.0f - ctime/duration);   
            for( int i = 0; i < img.Length; i++) {
                c[i].a = fl;
                img[i].color = c[i];
            }            
            for( int i = 0; i < txs.Length; i++) {
                ts[i].a = fl;
                txs[i].color = ts[i];
            }

            yield return new WaitForSeconds( 0);            
        }

        fl = 0.0f;
        for( int i = 0; i < img.Length; i++) {
            c[i].a = fl;
            img[i].color = c[i];
        }
        for( int i = 0; i < txs.Length; i++) {
            ts[i].a = fl;
            txs[i].color = ts[i];
        }

        pgInfoCtrlr.pnlCtrlrInfo.DelaySelect(pgInfoCtrlr.pnlCtrlrInfo.selectableIxAfteResultL1, true);
    }


	/// <summary>
	/// Raises the image's alpha from 0 along acFade over timeToFill and sets fillAmount to 1 at the
	/// end.
	/// </summary>
	IEnumerator DoFadeInImage(Image img, float timeToFill) {
        Color c = img.color;
    
        float fillamount = 0.0f;
        c.a = fillamount;
        img.color = c;

        float duration = timeToFill;
        float starttime = Time.time;

        while ( true ) {  
                                
            float ctime = Time.time - starttime;
            if ( ctime > duration ) { break; }

            fillamount = acFade.Evaluate(ctime/duration);
            c.a = fillamount;
            img.color = c;       

            yield return new WaitForSeconds( 0);            
        }

        img.fillAmount = 1;
        c.a = fillamount;
        img.color = c;
    }

	/// <summary>
	/// Enables the image, lowers its alpha from 1 along acFade reversed, then sets fillAmount to 0
	/// and disables the image.
	/// </summary>
	IEnumerator DoFadeOutImage(Image img, float timeToFill) {

        img.enabled = true;
        Color c = img.color;
    
        float fillamount = 1.0f;
        c.a = fillamount;
        img.color = c;

        float duration = timeToFill;
        float starttime = Time.time;

        while ( true ) {  
                                
            float ctime = Time.time - starttime;
            if ( ctime > duration ) { break; }

            fillamount = acFade.Evaluate(1.0f - ctime/duration);
            c.a = fillamount;
            img.color = c;       

            yield return new WaitForSeconds( 0);            
        }

        img.fillAmount = 0;
        c.a = fillamount;
        img.color = c;
        img.enabled = false;
    }

}
