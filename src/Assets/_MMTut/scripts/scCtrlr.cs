/*
 * Drives a full-screen tutorial canvas whose panel 0 is a cover of tiled shows and whose panels 1
 * to n are stories, each story slot having a vertical and a horizontal version chosen by whether
 * the canvas is taller than it is wide. Entry and exit run as coroutine chains that scale and fade
 * an overlay image, or hand over to the player's curtain. Panel changes fade a separate curtain
 * in, swap the active object, lay it out and fade the curtain out again. Update watches the canvas
 * size; a change re-derives orientation, refills istories from the matching set and carries the
 * open story's page and time across using a per-slot rule. panelActivo, canvasVertical and
 * istories are the shared state read by layout and activation, while context-menu tools collect,
 * compare, load and edit language tables and gather operator images for sprite swapping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class scCtrlr : MonoBehaviour
{
    /// <summary>
    /// Receives the audio cues, curtain calls and per-story view counters, and its langs0 entries
    /// name the language files loaded from disk.
    /// </summary>
    public naveCtrlr player;
    /// <summary>
    /// Source table for CopyLansItemFromPlayer, indexed by language in the same order as arrLangs.
    /// </summary>
    public RepoLangs playerRepoLangs;
    /// <summary>
    /// Supplies the replacement sprites written by SetAndImgs, SetOrImgs and SetXorImgs.
    /// </summary>
    public RepoSprite  reposrites;
    public Gtraductor gtraductor;
    
    public Canvas canvas;
    public ButtonPanel toolbar;

    /// <summary>
    /// True when the canvas height exceeds its width. Start, EditorRecalcScreenPos, SetIstories and
    /// UpdateOrientacion recompute it, and it selects between the V and H story sets.
    /// </summary>
    public bool canvasVertical;
    /// <summary>
    /// 0 means the cover; a value k of 1 or more means istories[k-1]. Every entry point accepts 0
    /// up to istories.Length.
    /// </summary>
    public int panelActivo;

    public Image canvasFondo;
    public Image canvasTelon;
    public RectTransform portada;
    
    /// <summary>
    /// Working set of story slots, refilled from istoriesV or istoriesH by SetIstories. Its length
    /// bounds every valid panel index, and a slot keeps its old entry when the matching V or H
    /// entry is missing or null.
    /// </summary>
    public Istory[] istories;
    public Istory[] istoriesV;
    public Istory[] istoriesH;
    
    /// <summary>
    /// Per story slot rule for orientation changes: 0 keeps the page, and also the time if the
    /// page's duration matches; 1 keeps the page but restarts its time; any other value restarts at
    /// page 0. It needs an entry for every slot that can be active.
    /// </summary>
    public int[] chgStoryOrientation;
    
    /// <summary>
    /// When set, Entradilla calls player.ActivaTelon instead of running the overlay animation, so
    /// panels are not activated here.
    /// </summary>
    public bool startTelon;
    /// <summary>
    /// When set, DoSalidilla hides the canvas at once and calls player.ActivaTelon instead of
    /// animating the overlay.
    /// </summary>
    public bool endTelon;

    /// <summary>
    /// Overlay image scaled from enScaleFrom to enScaleTo on entry and back on exit. Its alpha
    /// hides the panel swap underneath it.
    /// </summary>
    public Image imEntradilla;
    public float enScaleFrom = 1;
    public float enScaleTo = 1;
    /// <summary>
    /// Shared by the overlay scale, the overlay fades and the backImg fades, for both entry and
    /// exit.
    /// </summary>
    public AnimationCurve acScaleEntradilla = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// entradillaAnimTime times the entry scale and the exit fade-in of the overlay.
    /// entradillaFadeInTime times the entry fade-out and both backImg fades, and
    /// salidillaFadeOutTime times the exit scale back down.
    /// </summary>
    public float entradillaAnimTime = 1;
    public float salidillaAnimTime = 1;
    public float entradillaFadeInTime = 1;
    public float salidillaFadeOutTime = 1;
    
    
    
    public RectTransform rtBack;
    /// <summary>
    /// Alpha goes 0 to 1 at the end of entry and 1 to 0 at the start of exit; Entradilla zeroes it
    /// first.
    /// </summary>
    public Image backImg;
    
    
    [Space(20)]
    public RectTransform content;
    /// <summary>
    /// x is the left and right inset and y the bottom and top inset for content in landscape;
    /// marginPortr does the same in portrait.
    /// </summary>
    public Vector2 MarginLands;
    public Vector2 marginPortr;

    /// <summary>
    /// Cover tile that gets the full content width and half the height; rtTilesHalf get half of
    /// both.
    /// </summary>
    public RectTransform rtTile;
    public RectTransform[] rtTilesHalf;
    public Text[] portadaTexts;
    /// <summary>
    /// Gap removed before halving, so with content 1000 wide and sepHor 20 each half tile is
    /// (1000-20)/2 = 490 wide.
    /// </summary>
    public float sepHor = 20;
    public float sepVer = 20;
    /// <summary>
    /// Written as resizeTextMaxSize on every cover text, the portrait value when canvasVertical is
    /// set and the landscape value otherwise.
    /// </summary>
    public int pTextsFontSize_Port = 20;
    public int pTextsFontSize_Lands = 34;
    /// <summary>
    /// When false, cover tiles are still activated but their shows are not started.
    /// </summary>
    public bool ShowOn = true;
    public Sshow[] asPanelsMore;
    
    
    
    [Space(20)]
    public AnimationCurve acFadeTelon = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float telonFadeInTime = 1;
    public float telonFadeOutTime = 1;
    
    [Space(20)]
    public AudioClip[] audiosClips;
    public Image[] imgsToolBarXPanels;
    public Color colorImgToolBarSel = Color.white;
    public Color colorImgToolBarNoSel = Color.yellow;
    
    [Space(20)]
    public ArrayStrings[] arrLangs;
    public int langActual;
    /// <summary>
    /// Set by SetLang to the selected language's array itself, not a copy, so edits to that
    /// arrLangs entry show through it.
    /// </summary>
    public string[] dicc;

    public bool idiomaEsRL;
    
    [Space(10)]
    public List<string> collectLangList;
    public List<string> collectLangCorrect;
    /// <summary>
    /// Overwritten by CollectLangList with the number of collected strings.
    /// </summary>
    public int maxDiccItems = 90;


    [Space(10)] 
    public Sprite spAnd;
    public Sprite spOr;
    public Sprite spXor;
    public Image[] imgsAnd;
    public Image[] imgsOr;
    public Image[] imgsXor;


    

    //// Internals
    
  
    private float tsA;
    
    /// <summary>
    /// Cached in Awake because Start, Update and UpdateOrientacion read its size before any other
    /// setup.
    /// </summary>
    private RectTransform canvasRT;

    /// <summary>
    /// Set by OnDisable so OnEnable can tell a re-enable from the first enable after Awake.
    /// </summary>
    public bool disabled;
    /// <summary>
    /// Set true only at the end of the animated exit, and cleared again by Entradilla and by a
    /// re-enable.
    /// </summary>
    public bool salidaProgramada;

    /// <summary>
    /// Both start at -1, so the first Update sees a change for any non-negative canvas size and
    /// runs UpdateOrientacion once.
    /// </summary>
    private float lastCanvasWidth = -1;   // Evita recalc por cada frame
    private float lastCanvasHeight = -1;   // Evita recalc por cada frame

 



    /// <summary>
    /// Also called at runtime by ActivaPanel and DoChangeToPanel: it refreshes canvasVertical from
    /// the live canvas before laying out the active panel.
    /// </summary>
    [ContextMenu("Editor Recalc Screen Pos")]
    public void EditorRecalcScreenPos()
    {
        canvasRT = canvas.GetComponent<RectTransform>();
        canvasVertical = canvasRT.sizeDelta.y > canvasRT.sizeDelta.x;
        
        RecalcScreenPos();
    }
    
    
    public RectTransform GetCanvasRect()
    {
        return canvas.GetComponent<RectTransform>();
    }
    
    /// <summary>
    /// Lays out only the active panel. The cover uses its own method, a story uses its slot, and an
    /// out-of-range panelActivo does nothing.
    /// </summary>
    public void RecalcScreenPos()
    {
        if (panelActivo == 0)
        {
            PortadaRecalcScreenPos();
        }

        if (panelActivo > 0 && panelActivo <= istories.Length)
        {
            istories[panelActivo - 1].RecalcScreenPos();
        }
    }



    /// <summary>
    /// Replaces only slots that exist in istories. For example, with 3 slots, 2 vertical entries
    /// and a tall canvas, slots 0 and 1 take istoriesV and slot 2 keeps whatever it held.
    /// </summary>
    public void SetIstories()
    {
        if (canvasRT == null)
        {
            canvasRT = canvas.GetComponent<RectTransform>();
        }
        
        canvasVertical = canvasRT.sizeDelta.y > canvasRT.sizeDelta.x;
        
        int numIstories = istories != null ? istories.Length : 0;
        int numV        = istoriesV != null ? istoriesV.Length : 0;
        int numH        = istoriesH != null ? istoriesH.Length : 0;
        
        for (int qIx = 0; qIx < numIstories; qIx++)
        {
            if (canvasVertical)
            {
                if (qIx < numV && istoriesV[qIx] != null)
                {
                    istories[qIx] = istoriesV[qIx];
                }
            }
            else
            {
                if (qIx < numH && istoriesH[qIx] != null)
                {
                    istories[qIx] = istoriesH[qIx];
                }
            }
        }
    }
    
    
    /// <summary>
    /// Applies orientation margins, then sizes the tiles from the resulting content rect. For
    /// example, content 1000x600 with gaps of 20 gives rtTile 1000x290 and each half tile 490x290.
    /// The tile shows restart on every call.
    /// </summary>
    public void PortadaRecalcScreenPos()
    {
        if (canvasVertical)
        {
            content.offsetMin = new Vector2(marginPortr.x, marginPortr.y);
            content.offsetMax = new Vector2(-marginPortr.x, -marginPortr.y);
        }
        else
        {
            content.offsetMin = new Vector2(MarginLands.x, MarginLands.y);
            content.offsetMax = new Vector2(-MarginLands.x, -MarginLands.y);
        }

        // Recalculo dos elementos Portada
        float w = content.rect.width;
        float tw = (w - sepHor) / 2;
        float h = content.rect.height;
        float th = (h - sepVer) / 2;
        
        rtTile.sizeDelta = new Vector2(w, th);
        for (int i = 0; i < rtTilesHalf.Length; i++)
        {
            rtTilesHalf[i].sizeDelta = new Vector2(tw, th);
        }

        int tFontSize = canvasVertical ? pTextsFontSize_Port : pTextsFontSize_Lands;
        for (int i = 0; i < portadaTexts.Length; i++)
        {
            portadaTexts[i].resizeTextMaxSize = tFontSize;
        }

        StartTilesShows();
    }

    /// <summary>
    /// Activates every tile show object and starts it only when ShowOn is set.
    /// </summary>
    private void StartTilesShows()
    {
        for (int i = 0; i < asPanelsMore.Length; i++)
        {
            asPanelsMore[i].gameObject.SetActive(true);
            if (ShowOn)
            {
                asPanelsMore[i].StartShow(false);
            }
        }
    }

    /// <summary>
    /// Only deactivates the tile show objects.
    /// </summary>
    private void StopTilesShows()
    {
        for (int i = 0; i < asPanelsMore.Length; i++)
        {
            asPanelsMore[i].gameObject.SetActive(false);
        }
    }



    /// <summary>
    /// Clears the exit flags and caches the canvas RectTransform before Start and Update use it.
    /// </summary>
    void Awake()
    {
        disabled = false;
        salidaProgramada = false;
        canvasRT = canvas.GetComponent<RectTransform>();
    }
    
    /// <summary>
    /// After a disable, restarts the cover tile shows if the cover was the active panel, then
    /// clears both flags. On the first enable, disabled is still false from Awake, so nothing
    /// happens.
    /// </summary>
    private void OnEnable()
    {
        if (disabled)
        {
            if (panelActivo == 0)
            {
                StartTilesShows();
            }

            disabled = false;
            salidaProgramada = false;
        }
    }

    private void OnDisable()
    {
        disabled = true;
    }

    
    
    
    /// <summary>
    /// Runs after Awake has cached canvasRT; orientation is set first because SetIstories picks V
    /// or H from it.
    /// </summary>
    void Start()
    {
        canvasVertical = canvasRT.sizeDelta.y > canvasRT.sizeDelta.x;
        SetIstories();
    }
    

    /// <summary>
    /// Cheap per-frame size check; UpdateOrientacion stores the new size, so later frames skip it
    /// until the canvas changes again.
    /// </summary>
    void Update()
    {
        // Detecta cambio de tamaño del canvas para actualizar orientación  (evitando recalc por cada frame)
        if (canvasRT.sizeDelta.x != lastCanvasWidth || canvasRT.sizeDelta.y != lastCanvasHeight)
        {
            UpdateOrientacion();
        }
    }



    /// <summary>
    /// Opens the tutorial at panel qPanel. It cancels running coroutines so an exit or fade in
    /// progress cannot keep writing alpha or scale, then hides the background, curtain and all
    /// panels. The overlay is shown opaque at enScaleFrom before the canvas is activated.
    /// </summary>
    public void Entradilla(int qPanel = 0)
    {
        disabled = false;
        salidaProgramada = false;

        StopAllCoroutines();

        SetIstories();
        canvasFondo.gameObject.SetActive(false);
        canvasTelon.gameObject.SetActive(false);

        Color c = backImg.color;
        c.a = 0;
        backImg.color = c;
        
        DesActivaPanels();

        // Single-element array so the array-based DoScale and DoFade helpers can be reused.
        Image[] im = {imEntradilla};
        for (int k= 0; k < im.Length; k++)
        {
            im[k].gameObject.SetActive(true);
            im[k].rectTransform.localScale = new Vector3(enScaleFrom, enScaleFrom, 1);
            c = im[k].color;
            c.a = 1;
            im[k].color = c;
        }
        
        canvas.gameObject.SetActive(true);
        
        if (startTelon)
        {
            player.ActivaTelon(false, 1);   
        }
        else
        {
            // The overlay animation and panel activation run only on this path; with startTelon,
            // qPanel is not applied here.
            StartCoroutine(DoEntradilla(qPanel));
        }
        
        // Entry time read by Salidilla to count seconds spent in the tutorial.
        tsA = Time.time;
    }

    /// <summary>
    /// Scales the overlay up, then shows the background and activates the panel while the overlay
    /// still covers it. The overlay then fades out and is disabled, and finally backImg fades in
    /// without being awaited.
    /// </summary>
    private System.Collections.IEnumerator DoEntradilla(int qPanel)
    {
        Image[] im = {imEntradilla};

        yield return StartCoroutine(DoScale(im, entradillaAnimTime, acScaleEntradilla, enScaleFrom, enScaleTo));
        canvasFondo.gameObject.SetActive(true);

        player.ChkAudioFondo();
        ActivaPanel(qPanel);

        yield return StartCoroutine(DoFade(im, entradillaFadeInTime, acScaleEntradilla, 1, 0, true));
        
        StartCoroutine(DoFade(new []{backImg}, entradillaFadeInTime, acScaleEntradilla, 0, 1));
    }




    /// <summary>
    /// Starts the exit and adds the elapsed seconds, rounded up, to "tTotTut". For example, opened
    /// at 10.2 and closed at 25.5 gives 15.3, which is sent as 16.
    /// </summary>
    public void Salidilla()
    {
        StartCoroutine(DoSalidilla());
        player.PlayAudioHud(player.popupOff);

        float tsB = Time.time;
        int seconds = Mathf.CeilToInt(tsB - tsA);
        
        player.GstUpdt_Suma("tTotTut", seconds);
        
        print("panel Stories End: "+ seconds);
    }


    /// <summary>
    /// Exits like Salidilla but records no time. Only 0 or 1 also open an info page; any other
    /// value just exits.
    /// </summary>
    public void btGoToPanelLearning(int qL)
    {
        StartCoroutine(DoSalidilla());
        player.PlayAudioHud(player.popupOff);
        
        if (qL == 0 || qL == 1)
        {
            player.ActiveInfopag(qL);
        }
    }


    /// <summary>
    /// With endTelon the canvas hides at once. Otherwise the overlay reappears transparent at
    /// enScaleTo and fades in while backImg fades out, the panels are hidden behind it, and the
    /// overlay scales back to enScaleFrom and is disabled before the canvas hides.
    /// </summary>
    private System.Collections.IEnumerator DoSalidilla()
    {
        if (endTelon)
        {
            player.ActivaTelon(false, 1);
            canvas.gameObject.SetActive(false);
        }
        else
        {
            Image[] im = {imEntradilla};
            for (int k= 0; k < im.Length; k++)
            {
                im[k].gameObject.SetActive(true);
                im[k].rectTransform.localScale = new Vector3(enScaleTo, enScaleTo, 1);
                Color c = im[k].color;
                c.a = 0;
                im[k].color = c;
            }
        
            StartCoroutine(DoFade(new []{backImg}, entradillaFadeInTime, acScaleEntradilla, 1, 0));
            
            yield return StartCoroutine(DoFade(im, entradillaAnimTime, acScaleEntradilla, 0, 1));

            Color cc = backImg.color;
            cc.a = 0;
            backImg.color = cc;
            
            canvasFondo.gameObject.SetActive(false);
            
            DesActivaPanels();
            
            yield return StartCoroutine(DoScale(im, salidillaFadeOutTime, acScaleEntradilla, enScaleTo, enScaleFrom, true));

            salidaProgramada = true;
       
            canvas.gameObject.SetActive(false);
            player.ChkAudioFondo();
        
            print("salidilla");
        }
    }
    
    
    /// <summary>
    /// Activates panel qPanel without a curtain and rejects values outside 0 to istories.Length.
    /// For example, qPanel 2 gives slot 1, increments "nS2" and calls istories[1].Ready(); qPanel 0
    /// shows the cover and calls no Ready.
    /// </summary>
    private void ActivaPanel(int qPanel = 0)
    {
        if (qPanel < 0 || qPanel > istories.Length)
        {
            return;
        }
        
        panelActivo = qPanel;
        DesActivaRestoPanels(panelActivo);
        
        // Runs after the chosen panel is active, re-deriving orientation from the canvas and
        // laying out that panel.
        EditorRecalcScreenPos();
        
        int sPanel = panelActivo - 1;

        if (sPanel == 0)
        {
            player.GstUpdt_Incr("nS1");
        }
        
        if (sPanel == 1)
        {
            player.GstUpdt_Incr("nS2");
        }
        
        if (sPanel == 2)
        {
            player.GstUpdt_Incr("nS3");
        }

        
        if (sPanel >= 0 && sPanel < istories.Length)
        {
            istories[sPanel].Ready();
        }
    }
    
    
    /// <summary>
    /// The click sound plays even when the index is rejected. A page of -1 makes DoChangeToPanel
    /// skip Inic and SetPagActual but still call Ready after the curtain fades.
    /// </summary>
    public void ChangeToPanel(int qPanel = 0)
    {
        player.PlayAudioHud(player.click);
        
        if (qPanel < 0 || qPanel > istories.Length)
        {
            return;
        }
        
        panelActivo = qPanel;
        StartCoroutine(DoChangeToPanel(-1, 0, false));
    }
    
    
    /// <summary>
    /// Used by UpdateOrientacion with esChgOrientac true, so the curtain starts opaque instead of
    /// fading in, and the story resumes at qPag and startAt.
    /// </summary>
    public void ChangeToPanelPag(int qPanel, int qPag, float startAt = 0f, bool esChgOrientac = false)
    {
        if (qPanel < 0 || qPanel > istories.Length)
        {
            return;
        }
        
        panelActivo = qPanel;
        StartCoroutine(DoChangeToPanel(qPag, startAt, esChgOrientac));
    }


    private void UpdateImgsToolBar()
    {
        for (int k = 0; k < imgsToolBarXPanels.Length; k++)
        {
            // Toolbar image k is compared with panelActivo directly, so image 0 stands for the
            // cover and image k for story slot k-1.
            imgsToolBarXPanels[k].color = (k == panelActivo) ? colorImgToolBarSel : colorImgToolBarNoSel;
        }
    }


    /// <summary>
    /// Covers the screen with canvasTelon, swaps to panelActivo and lays it out, then optionally
    /// restarts the story at a page and time. It fades the curtain out and disables it, bumps the
    /// view counter, and calls Ready only for a start from the beginning. For example, page 3 at
    /// 4.5 seconds runs Inic and SetPagActual(3, true, 4.5) but skips Ready.
    /// </summary>
    private System.Collections.IEnumerator DoChangeToPanel(int qPag, float startAt, bool esChgOrientac)
    {
        // Keeps the curtain's RGB and changes only its alpha.
        Color cc = canvasTelon.color;
        canvasTelon.gameObject.SetActive(true);
        
        if (esChgOrientac)
        {
            canvasTelon.color = new Color(cc.r, cc.g, cc.b, 1);
        }
        else
        {
            canvasTelon.color = new Color(cc.r, cc.g, cc.b, 0);
            yield return StartCoroutine(DoFade(new []{canvasTelon}, telonFadeOutTime, acFadeTelon, 0, 1));
        }
        
        
        DesActivaRestoPanels(panelActivo);
        EditorRecalcScreenPos();
        
        
        int sPanel = panelActivo - 1;
        bool esStory = sPanel >= 0 && sPanel < istories.Length;

        // A negative page leaves the story's current state as it is.
        if (esStory && qPag >= 0)
        {
            istories[sPanel].Inic();
            istories[sPanel].SetPagActual(qPag, true, startAt);
        }
        
        yield return StartCoroutine(DoFade(new []{canvasTelon}, telonFadeOutTime, acFadeTelon, 1, 0, true));
        
        // Counters also rise on orientation-driven changes, since UpdateOrientacion routes through
        // this coroutine.
        if (sPanel == 0)    {   player.GstUpdt_Incr("nS1");     }
        if (sPanel == 1)    {   player.GstUpdt_Incr("nS2");     }
        if (sPanel == 2)    {   player.GstUpdt_Incr("nS3");     }

        // Ready runs only for page 0 or a negative page with no start time, so a resumed mid-story
        // position is not reset.
        if (esStory && qPag <= 0 && startAt <= 0)
        {
            istories[sPanel].Ready();
        }
    }
    

    
    /**
     * TODOS OFF
     */
    private void DesActivaPanels()
    {
        // Hides the cover and every story in both orientation sets, not only those currently in
        // istories.
        portada.gameObject.SetActive(false);

        int numH = istoriesH != null ? istoriesH.Length : 0;
        int numV = istoriesV != null ? istoriesV.Length : 0;

        for (int i = 0; i < numH; i++)
        {
            istoriesH[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < numV; i++)
        {
            istoriesV[i].gameObject.SetActive(false);
        }
    }

    /**
         * DESACTIVAMOS todos MENOS EL SELECCIONADO
         */
    private void DesActivaRestoPanels(int excepto)
    {
        // No usar Destry, puesto que lo que necesitamos es "ocultar"  
        //  no "distruirlos"
        DesActivaPanels();

        // Solo activar el que se ha seleccinado
        if (excepto == 0)
        {
            // PORTADA
            portada.gameObject.SetActive(true);
            return;
        }

        // El resto (excepto 0)  les ajustamos (restamos uno) 
        //      dado que el primero (0) siempre es la PORTADA
        int st = excepto - 1;
        
        // Picks the story straight from the V or H set by canvasVertical rather than from
        // istories. For example, excepto 2 on a tall canvas activates istoriesV[1], and an index
        // past the set's end leaves everything hidden.
        int numH = istoriesH != null ? istoriesH.Length : 0;
        int numV = istoriesV != null ? istoriesV.Length : 0;
        
        if (canvasVertical)
        {
            if (st >= 0 && st < numV)
            {
                istoriesV[st].gameObject.SetActive(true);
            }
        }
        else
        {
            if (st >= 0 && st < numH)
            {
                istoriesH[st].gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Sets each object straight to its final state in one pass instead of hiding everything first.
    /// The set for the other orientation is turned fully off.
    /// </summary>
    private void DesActivaRestoPanelsOLD(int excepto)
    {
        // No usar Destry, puesto que lo que necesitamos es "ocultar"  
        //  no "distruirlos"

        portada.gameObject.SetActive(excepto == 0);

        int numH = istoriesH != null ? istoriesH.Length : 0;
        int numV = istoriesV != null ? istoriesV.Length : 0;
            
        if (canvasVertical)
        {
            for (int i = 0; i < numH; i++)
            {
                istoriesH[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < numV; i++)
            {
                istoriesV[i].gameObject.SetActive(excepto - 1 == i);
            }
        }
        else
        {
            for (int i = 0; i < numV; i++)
            {
                istoriesV[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < numH; i++)
            {
                istoriesH[i].gameObject.SetActive(excepto - 1 == i);
            }
        }
    }



    //////////////////////////////////////////////////////////
    //
    ////   Recalcular Orientación   (con optimización)
    //


    public void UpdateOrientacion(bool firstTime = false)
    {
        // Reads the canvas size. Update calls this on any change, and the check below makes a
        // direct call with an unchanged size do nothing.
        float newW = canvasRT.sizeDelta.x;
        float newH = canvasRT.sizeDelta.y;

        // Solo actualizar si hay cambio real
        if (newW != lastCanvasWidth || newH != lastCanvasHeight)
        {
            // Stored first so the next Update sees no change even if the steps below start a
            // coroutine.
            lastCanvasWidth = newW;
            lastCanvasHeight = newH;
            
            newH = canvasRT.sizeDelta.y;
            canvasVertical = newH > newW;

            // Position to carry from the old orientation's story to the new one; it stays 0 when
            // the cover is active.
            int pag = 0;
            float timepag = 0;

            int sPanel = panelActivo - 1;
            bool esStory = sPanel >= 0 && sPanel < istories.Length;


            if (esStory)
            {
                // Read before SetIstories, while istories still holds the story from the old
                // orientation.
                pag = istories[sPanel].GetPagActual();
                timepag = 0;


                // Example under rule 0: both versions have 5 pages and page 2 lasts 8 seconds in
                // each, so a switch at 3.1 seconds resumes page 2 at 3.1.
                if (chgStoryOrientation[sPanel] == 0)
                {
                    // Page indices are not comparable when the counts differ, so playback restarts
                    // at the first page.
                    if (istoriesH[sPanel].GetNumPags() != istoriesV[sPanel].GetNumPags())
                    {
                        pag = 0;
                        timepag = 0;
                    }
                    else if (istoriesH[sPanel].GetDuracionPag(pag) != istoriesV[sPanel].GetDuracionPag(pag))
                    {
                        // Same page count but a different duration for this page: keep the page
                        // and restart its time.
                        timepag = 0;
                    }
                    else
                    {
                        // Page and duration match, so the elapsed time on the page carries over.
                        timepag = istories[sPanel].GetTimePagActual();
                    }
                    
                    
                }
                else if (chgStoryOrientation[sPanel] == 1)
                {
                    // Rule 1 never keeps the time; it keeps the page only when both versions have
                    // the same page count.
                    if (istoriesH[sPanel].GetNumPags() != istoriesV[sPanel].GetNumPags())
                    {
                        pag = 0;
                        timepag = 0;
                    }
                    else
                    {
                        timepag = 0;
                    }
                }
                else
                {
                    //reinicia paginas y history
                    pag = 0;
                    timepag = 0;
                }
            }
            
            
            // Now istories holds the new orientation's stories, so the following calls act on
            // them.
            SetIstories();

            if (esStory)
            {
                // The page is never negative here, so the new story is restarted with Inic and
                // placed at the carried page and time under an opaque curtain.
                ChangeToPanelPag(panelActivo, pag, timepag, true);
            }
            
            // By this point the coroutine started above has already swapped and laid out the
            // panel, because with esChgOrientac its first yield is the curtain fade-out. This lays
            // it out again, and for the cover it is the only layout.
            RecalcScreenPos();
        }
    }

    /// <summary>
    /// Defers a layout of the active panel to the end of the current frame.
    /// </summary>
    private System.Collections.IEnumerator DoUpdateOrientation()
    {
        yield return new WaitForEndOfFrame();  
        
        RecalcScreenPos();
    }


    
        
    

    /// <summary>
    /// Scales every image by the curve between from and to, timed with realtimeSinceStartup so
    /// Time.timeScale does not change the duration.
    /// </summary>
    private System.Collections.IEnumerator DoScale(Image[] img, float timeAnim, AnimationCurve ac, float from, float to,
        bool disableOnEnd = false)
    {
        float duration = timeAnim; // Time it takes to move between the two Vectors.
        int li = img.Length;
        
        float starttime = Time.realtimeSinceStartup;

        while (true)
        {
            float ctime = Time.realtimeSinceStartup - starttime;
            
            if (ctime > duration)
            {
                break;
            }
            
            // For example, with duration 1, an elapsed time of 0.25 and the default ease curve,
            // the curve gives 0.15625, so scaling from 1 to 2 yields about 1.156.
            float t = ctime / duration;
            float factor = Mathf.Lerp(from, to, ac.Evaluate(t));
            
            for (int k= 0; k < li; k++)
            {
                img[k].rectTransform.localScale = new Vector3(factor, factor, 1);
            }

            yield return new WaitForSeconds(0f);
        }
        
        // After the time is up, every image is set exactly to the target scale, and disabled when
        // asked.
        for (int k= 0; k < li; k++)
        {
            img[k].rectTransform.localScale = new Vector3(to, to, 1);
            
            if (disableOnEnd)
            {
                img[k].gameObject.SetActive(false);
            }
        }
        
    }
    
    
    /// <summary>
    /// Fades only the alpha of every image, keeping RGB, with the same real-time timing as DoScale.
    /// </summary>
    private System.Collections.IEnumerator DoFade(Image[] img, float timeAnim, AnimationCurve ac, float from, float to,
        bool disableOnEnd = false)
    {
        float duration = timeAnim; // Time it takes to move between the two Vectors.
        int li = img.Length;

        // Writes the starting alpha before the first wait so the images do not show their previous
        // alpha for a frame.
        float a = from;
        
        for (int k= 0; k < li; k++)
        {
            Color c = img[k].color;
            c.a = a;
            img[k].color = c;
        }

        
        float starttime = Time.realtimeSinceStartup;

        while (true)
        {
            float ctime = Time.realtimeSinceStartup - starttime;
            
            if (ctime > duration)
            {
                break;
            }
            
            float t = ctime / duration;
            a = Mathf.Lerp(from, to, ac.Evaluate(t));
            
            for (int k= 0; k < li; k++)
            {
                Color c = img[k].color;
                c.a = a;
                img[k].color = c;
            }

            yield return new WaitForSeconds(0f);
        }
        
        // The closing pass reapplies the last alpha from the loop and, when asked, disables each
        // image.
        for (int k= 0; k < li; k++)
        {
            Color c = img[k].color;
            c.a = a;
            img[k].color = c;
            
            if (disableOnEnd)
            {
                img[k].gameObject.SetActive(false);
            } 
        }
    }



    /// <summary>
    /// Selects the language table for dicc and tells every story in both orientation sets to
    /// refresh, not only those in istories. An ixLang outside arrLangs throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void SetLang(int ixLang, bool esRL)
    {
        langActual = ixLang;
        idiomaEsRL = esRL;
        
        dicc = arrLangs[ixLang].arrayStrings;
        
        
        int numItems = istoriesV != null ? istoriesV.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesV[i].SetLang();  
        }
        
        numItems = istoriesH != null ? istoriesH.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesH[i].SetLang();  
        }
    }



    //===========================================
    //
    [ContextMenu("Set Lang UI Tets")]
    public void CollectUiTexts()
    {
        // Editor tool that passes the collection request to every vertical story and then every
        // horizontal one, logging each object's name.
        int numItems = istoriesV != null ? istoriesV.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesV[i].CollectUiTexts();  
            Debug.Log("Set Lang UI Tets >> " + istoriesV[i].transform.name);
        }
        
        numItems = istoriesH != null ? istoriesH.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesH[i].CollectUiTexts();  
            Debug.Log("Set Lang UI Tets >> " + istoriesH[i].transform.name);
        }
    }



    //===========================================
    //
    [ContextMenu("Collect Lang List")]
    public void CollectLangList()
    {
        // Starts a fresh list each run. Vertical stories are visited before horizontal ones, so
        // that order determines the line positions compared later.
        collectLangList = new List<string>();
        
        int numItems = istoriesV != null ? istoriesV.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesV[i].CollectLang(collectLangList);  
            Debug.Log("Collect Lang List >> " + istoriesV[i].transform.name);
        }
        
        numItems = istoriesH != null ? istoriesH.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesH[i].CollectLang(collectLangList);  
            Debug.Log("Collect Lang List >> " + istoriesH[i].transform.name);
        }
        
        maxDiccItems = collectLangList.Count;
        Debug.Log("Collect Lang List  >> maxDiccItems : " + maxDiccItems);
    }



    //===================================================

    [ContextMenu("WriteFile Collect Lang List")]
    void WriteFileGruposSelectors()
    {
        // Saves the collected list under a path built from this object's name.
        DiscoLangs.Escribe(name + "/collectLangList", collectLangList);
    }





    [ContextMenu("re Set Index Lang")]
    public void ResetIndexLang()
    {
        int numItems = istoriesV != null ? istoriesV.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesV[i].ResetIndexLang(collectLangList);  
            Debug.Log("re Set Index Lang >> " + istoriesV[i].transform.name);
        }
        
        numItems = istoriesH != null ? istoriesH.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesH[i].ResetIndexLang(collectLangList);  
            Debug.Log("re Set Index Lang >> " + istoriesH[i].transform.name);
        }
    }

    
   
    
    //===========================================
    //
    [ContextMenu("Load Lang Corregido")]
    public void LoadCorrectLangs()
    {
        // The result replaces collectLangCorrect, with the current list passed along to the
        // reader.
        collectLangCorrect = DiscoLangs.LeeLista(name + "/collectLangCorrect", collectLangCorrect);
    }
    
    //===========================================
    //
    [ContextMenu("Chk Lang Corregido")]
    public void ChkCorrectLangs()
    {
        // Compares the two lists by position only. Lines beyond the shorter list are skipped, so
        // with 100 collected and 98 corrected lines, indices 98 and 99 are never checked.
        int numItems = collectLangList.Count;
        int numItemsCorrect = collectLangCorrect.Count;
        
        Debug.Log("Chk Lang Corregido >>    collectLangList: " + numItems + "   collectLangCorrect:" + numItemsCorrect);
        
        for (int i = 0; i < numItems; i++)
        {
            if (i >= numItemsCorrect)
            {
                continue;
            }

            if (collectLangList[i] != collectLangCorrect[i])
            {
                Debug.Log("Chk Lang Corregido >>  diferencia en lin: " + i + "   collectLangList: " + collectLangList[i] + "   collectLangCorrect:" + collectLangCorrect[i]);
            }
            
        }
    }
    
    
    //===========================================
    // 
    [ContextMenu("Pasa array Lang Corregido a array  CollectLang")]
    public void UpdateCollectConCorrect()
    {
        // Builds a new list object rather than sharing collectLangCorrect, so later edits to
        // either list do not affect the other.
        collectLangList = new List<string>();

        for (int i = 0; i < collectLangCorrect.Count; i++)
        {
            collectLangList.Add(collectLangCorrect[i]);
        }
        
        Debug.Log("UpdateCollectConCorrect >> hecho");
    }

    
    [ContextMenu("Update uiTexts con Lang Corregido")]
    public void SetUiTextsCorregidos()
    {
        // Hands the corrected list to every story in both sets to update their UI texts.
        int numItems = istoriesV != null ? istoriesV.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesV[i].SetUiTextIndexLang(collectLangCorrect);
        }
        
        numItems = istoriesH != null ? istoriesH.Length : 0;
        
        for (int i = 0; i < numItems; i++)
        {
            istoriesH[i].SetUiTextIndexLang(collectLangCorrect);
        }
    }
    
    
    
    
    
        
    //===========================================
    //
    [ContextMenu("Load Languages")]
    public void LoadLangs()
    {
        // Loads every language index in arrLangs; a null array loads nothing.
        int numLangs = arrLangs != null ? arrLangs.Length : 0;
        for (int i = 0; i < numLangs; i++)
        {
            LoadLangFromDisk(i);
        }
    }



   
    
    private void LoadLangFromDisk(int qDicc, string filename = "")
    {
        // When no filename is passed, the path is built from this object's name and the language's
        // entry in player.langs0, so langs0 needs an entry for every arrLangs index.
        DiscoLangs.LeeDicc(arrLangs, qDicc, filename == "" ? name + "/" + player.langs0[qDicc] : filename);
    }


    /// <summary>
    /// Logs each index whose string contains qTxt, matched case-sensitively with String.Contains,
    /// and then the hit count. An out-of-range language index only logs.
    /// </summary>
    public void SearchInLang(int qIx, string qTxt)
    {
        int numLangs = arrLangs.Length;
        
        if (qIx < 0 || qIx >= numLangs) 
        {
            Debug.Log("RepoLangs >> SearchInLang >> indice langs no es correcto: " + qIx);
            return;
        }
        
        int c = 0;
        int numItems = arrLangs[qIx].arrayStrings.Length;

        for (int i = 0; i < numItems; i++)
        {
            if (arrLangs[qIx].arrayStrings[i].Contains(qTxt))
            {
                Debug.Log(">> " + i + " >> " + arrLangs[qIx].arrayStrings[i]);  
                c++;
            }
        }
        
        Debug.Log("RepoLangs >> SearchInLang >> dicc: "+ qIx  + "(" + player.langs0[qIx] + ") >> encontrados: " + c); 
    }
    
    

    /// <summary>
    /// qTxt holds one string per language in arrLangs order, all written at item qIx. For example,
    /// with 3 languages, ["a","b","c"] at qIx 5 sets arrLangs[0..2].arrayStrings[5]. A count
    /// mismatch logs and changes nothing.
    /// </summary>
    public void UpdateIxLang(int qIx, string[] qTxt)
    {
        int numLangs = arrLangs.Length;
        int numItems = qTxt.Length;
        
        if (numLangs != numItems)
        {
            Debug.Log("RepoLangs >> EditIxLang: " + qIx + " >> ERROR array strings length: " + numItems);
            return;
        }
        
        for (int i = 0; i < numLangs; i++)
        {
            arrLangs[i].arrayStrings[qIx] = qTxt[i];
        }
        
        Debug.Log("RepoLangs >> EditIxLang >> actualizado indice: " + qIx); 
    }

    
    public void IncrLangsArrays()
    {
        int numLangs = arrLangs.Length;
        // The length of language 0 sizes every new array, so other languages are copied up to that
        // length.
        int numItems = arrLangs[0].arrayStrings.Length;
        int newNumItems = numItems + 1;
        
        for (int i = 0; i < numLangs; i++)
        {
            // Each language gets a new array one slot longer whose last slot is empty. For
            // example, 236 items become 237, with index 236 set to "".
            string[] sarr = new string[newNumItems];
            
            for (int j = 0; j < newNumItems; j++)
            {
                if (j < numItems)
                {
                    sarr[j] = arrLangs[i].arrayStrings[j];
                }
                else
                {
                    sarr[j] = "";   
                }
            }
            
            arrLangs[i].arrayStrings = sarr;  
        }
        
        Debug.Log("IncrLangsArrays >> " + newNumItems); 
    }
    
    
    [ContextMenu("Copy Lang Item")]
    void CopyLansItemFromPlayer()
    {
        int numLangs = arrLangs.Length;

        for (int i = 0; i < numLangs; i++)
        {
            // Copies the player's items 140 and 138 into this table's items 234 and 235 for every
            // language, which needs both tables to reach those indices.
            arrLangs[i].arrayStrings[234] = playerRepoLangs.arrLangs[i].arrayStrings[140];
            arrLangs[i].arrayStrings[235] = playerRepoLangs.arrLangs[i].arrayStrings[138];
        }
        
        Debug.Log("Copiados  >> "); 
    }
    
    
    [ContextMenu("CollectOpImgs")]
    public void CollectOpImgs()
    {
        // Includes inactive children, then runs two passes over the same array: the first counts
        // matches, the second fills arrays sized exactly to those counts.
        Image[] imes = GetComponentsInChildren<Image>(true);
        int numImg = imes != null ? imes.Length : 0;
        
        int numAnd = 0;
        int numOr = 0;
        int numXor = 0;

        for (int i = 0; i < numImg; i++)
        {
            Image im = imes[i];
            // Images without a sprite cannot match and are skipped in both passes.
            if (im.sprite == null)
            {
                continue;
            }
            
            // The three checks are independent, so an image whose sprite name equals more than one
            // operator sprite's name is stored in each matching array.
            if (im.sprite.name == spAnd.name)
            {
                numAnd++;
            }
            if (im.sprite.name == spOr.name)
            {
                numOr++;
            }
            if (im.sprite.name == spXor.name)
            {
                numXor++;
            }
        }
        
        imgsAnd = new Image[numAnd];
        imgsOr =  new Image[numOr];
        imgsXor =  new Image[numXor];
       
        
        numAnd = 0;
        numOr = 0;
        numXor = 0;
        
        for (int i = 0; i < numImg; i++)
        {
            Image im = imes[i];
            if (im.sprite == null)
            {
                continue;
            }

            if (im.sprite.name == spAnd.name)
            {
                imgsAnd[numAnd] = im;
                numAnd++;
            }
            if (im.sprite.name == spOr.name)
            {
                imgsOr[numOr] = im;
                numOr++;
            }
            if (im.sprite.name == spXor.name)
            {
                imgsXor[numXor] = im;
                numXor++;
            }
        }
    }


    public void SetOpsImgs()
    {
        // Swaps the sprites of all three gathered groups for the ones in reposrites.
        SetAndImgs();
        SetOrImgs();
        SetXorImgs();
    }
    
    public void SetAndImgs()
    {
        int numImg = imgsAnd != null ? imgsAnd.Length : 0;
        for (int i = 0; i < numImg; i++)
        {
            // Destroyed images compare equal to null in Unity, so they are passed over instead of
            // throwing.
            if (imgsAnd[i] != null)
            {
                imgsAnd[i].sprite = reposrites.spopY;
            } 
        }
    }
    
    public void SetOrImgs()
    {
        int numImg = imgsOr != null ? imgsOr.Length : 0;
        for (int i = 0; i < numImg; i++)
        {
            if (imgsOr[i] != null)
            {
                imgsOr[i].sprite = reposrites.spopOr;
            } 
        }
    }
    
    public void SetXorImgs()
    {
        int numImg = imgsXor != null ? imgsXor.Length : 0;
        for (int i = 0; i < numImg; i++)
        {
            if (imgsXor[i] != null)
            {
                imgsXor[i].sprite = reposrites.spopXor;
            } 
        }
    }


    
    
    
    //==============================================
    ///  Funcion de traducir RepoLangs 
    // desde inglés   (idioma 0)

    public void TraduccArrLangsRepo(int startLang = 1, int endLang = -1, int startItem = 0, int endItem = - 1)
    {
        // Clamps the language range to 1 through the last table and the item range to 0 through
        // the last item, then orders each pair. For example, the defaults with 4 languages and 200
        // items give endLang -1, which becomes 1, and endItem -1, which becomes 0, so the range is
        // language 1, item 0.
        int numL = arrLangs != null ? arrLangs.Length : 0;
        int numI = numL > 0 ? arrLangs[0].arrayStrings.Length : 0;
        
        
        if (startLang < 1) startLang = 1;
        if (endLang >= numL) endLang = numL - 1;
        if (endLang < 1) endLang = 1; 
        
        
        if (startItem < 0) startItem = 0;
        if (endItem >= numI) endItem = numI - 1;
        if (endItem < 0) endItem = 0; 
        
        // Swapped so a reversed range such as 3 to 1 becomes 1 to 3.
        if (startLang > endLang)
        {
            int mem = startLang;
            startLang = endLang;
            endLang = mem;
        }
        
        if (startItem > endItem)
        {
            int mem = startItem;
            startItem = endItem;
            endItem = mem;
        }
        
        
        // Reports the clamped ranges.
        Debug.Log(" Traducir >> Stories langs >>>  langs: " + startLang + "<>" + endLang + "   item: " + startItem + "<>" + endItem);
    }
}
