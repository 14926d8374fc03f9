/*
 * Drives a Unity UI avatar editor panel. It opens and closes the panel with a scale animation and
 * lays out a scrollable grid of image cells. In that grid the user picks saved presets, per-layer
 * sprites or per-layer colors, and the result is encoded as the string sicavs. Clicks go through
 * btImgCompClick, which rewrites sicavs or the icavs layer array through repoAvatars, pushes the
 * result onto the undo list lundo, redraws the large avatar image and then refreshes the grid with
 * DistribImAvtrs. The shared fields capaActual, capaSelVH, modoSprite and modoZoom decide what the
 * grid shows and how many rows it has. The second half implements gamepad navigation over a table
 * of selectables and, as a sub-mode, over the grid cells themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using UnityEngine.EventSystems;

using AvStKeysRepo.RagdollParams;
using MyStKeysRepo.Screens;
using Lang_UiText;

public class Panel_NewAvatar : Ilang, IDpSource
{
    public naveCtrlr player;
    public RepoAvatars repoAvatars;

    [Space(10)]
    public PnlCtrlAdv pnlCtrlr;
    /// <summary>
    /// Read by SetCntnrSize. Any negative value takes the full-width path, not only -1. A positive
    /// value caps the width taken from rtPanelMarco.
    /// </summary>
    public float maxPanelWidth = 700f;  //-1 indica que ocupará todo el espacio disponible
    public float panelMargins = 4f;   //margenes entre el panel y el similpanel ponEn1

    public bool scaleX = true;
    public bool scaleY = true;

    public RectTransform rtPanel;
    public RectTransform rtPnlContainer;
    public RectTransform rtPanelMarco;
    public RectTransform rtPanelApp;

    [Space(10)]
    public bool animUseCurves = false;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);
    public float timeAnim = 0.4f;
    public float timeAnimOff = 0.3f;
    /// <summary>
    /// Copied into scroll.decelerationRate at the end of DoFillInPanel, when inertia is switched
    /// back on.
    /// </summary>
    public float scInteria = 0.135f;

    public Image panelImage;
    public AnimationCurve acFade = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Durations in seconds of DoFillInPanel and DoFillOutPanel. Both are measured with Time.time,
    /// so they follow the game's time scale.
    /// </summary>
    public float timeToFadeIn = 0.6f;
    public float timeToFadeOut = 0.6f;

    public ScrollRect scroll;

    public ButEnabler bClose;

    [Space(10)]
    public RectTransform rtPanelButs1;  //panel padre de los 4 botones de la primera fila
    /// <summary>
    /// Laid out side by side by DistribHor. Only the ones whose GameObject is active get a slot, so
    /// hiding btBarba widens the rest.
    /// </summary>
    public RectTransform[] btsPanelButs1; //los 4 botones de la primera fila
    public float sepPanelButs1 = 4f;
    /// <summary>
    /// ActivaBtCapa turns on the imFondo of every entry whose ixCapa equals capaActual and turns
    /// all others off.
    /// </summary>
    public btCapa[] btsCapa;
    /// <summary>
    /// Shown only while capaSelVH is 0. Toggling it changes how many row buttons are active, so
    /// DistribHorButs1 is rerun after each toggle.
    /// </summary>
    public GameObject btBarba;

    [Space(10)]
    public Image imBtCapaV;
    public Image imBtCapaH;
    public Image imBtSprOcolor;
    public Image imBtUndo;
    public Image imBtPelo;
    public Sprite spPeloV;
    public Sprite spPeloH;


    [Space(10)]
    public RectTransform rtPnlCabecera;   //piario y botones  close y save
    public RectTransform rtPnlImAvtar;    //panel que tendrá la imagen del avatar
    public float ImAvCabeceraWidth = 132; //ancho que deberá tener dentro del panel cabecera
    /// <summary>
    /// Width of the strip at the right of rtPnlCabecera that CalcScreenPosCabecera reserves for the
    /// close and save buttons. The avatar image gets the rest of the header.
    /// </summary>
    public float butsCabeceraWidth;       //ancho total de los dos botones
    public float sepWbtSC = 10;           //apartado no usable ente los dos botones de x y save
    public float margWbtSC = 8;           //apartado margen usable exterior a la izda del botone de close y  a la dcha del de save
    public RectTransform rtBtClose;       //RectTransform del botón de close 
    public RectTransform rtButSave;       //RectTransform del botón de save
    public Image imAvatar;                //imagen que mostrará el avatar creado

    public Sprite spBlanco;                   //sprite para la silueta del Avatar
    public Sprite spVacio;                    //sprite para la silueta del Avatar
    public Sprite spVaron;                    //sprite para el tipo varón
    public Sprite spHembra;                   //sprite para el tipo varón

    public Color colMarcoImgSelecc = Color.cyan;    //color del marco seleccionad
    public Color colMarcoImgNoSelecc = Color.white; //color del marco cuando no hay sprite y no está en foco
    public Color colMarcoPanelColor = Color.white;  //color del marco de los paneles de colores
    public Sprite marcoImgSelecc;                   //sprite del marco seleccionado
    public Sprite marcoImgNoSelecc;                 //sprite del marco no seleccionadoy no estando en foco
    public Sprite marcoImgOver;                     //sprite del marco no seleccionadoy estando en foco

    [Space(10)]
    public GameObject semillaImgsAvtrs;
    public RectTransform rtImgsViewPort;
    public RectTransform rtImgsContent;
    /// <summary>
    /// Filled by CreayDistribImAvtrs with maxImgsAvtrs entries: the seed object at index 0 and
    /// clones after it. DistribImAvtrs and the dpad code index these by cell number, so
    /// numImgsToShow must stay within their length.
    /// </summary>
    public RectTransform[] rtPnlsImBorder;
    public PnlImgAvtr[] pnlImAvtars;
    public float margVerImAvtrs;                            //margen por arriba y por abajo dentro del viewport
    [Space(10)]
    public InfoCreateAvSprite[] icavs = new InfoCreateAvSprite[11]; //el array de informaciones que componen la cara actual


    /// <summary>
    /// -1 means the grid shows saved preset avatars. A value of 0 or more is the icavs index of the
    /// layer being edited with sprites or colors.
    /// </summary>
    public int capaActual;
    /// <summary>
    /// Selects the preset and panel family: 0 or 1. It is kept consistent with the face, 0 when
    /// icavs[0].indiceSp is below numVcapa0 and 1 otherwise.
    /// </summary>
    public int capaSelVH;

    /// <summary>
    /// Encoded avatar. Its first two characters are the face code read by S2ToInt, and lengths of 2
    /// or less count as a bare face with nothing worth saving.
    /// </summary>
    public string sicavs = string.Empty;
    /// <summary>
    /// Undo history. The last entry is always the current sicavs, which is why btUndoClick needs at
    /// least two entries.
    /// </summary>
    public List<string> lundo = new List<string>();

    public int panelSpriteToShow;
    public int panelColorToShow;

    public int ixToColorVH;
    public int ixToSpriteCapaActual;
    public int ixToColorCapa;

    public Color colorVH;
    public Color colorCapaActual;

    /// <summary>
    /// Face sprite indices below this value belong to family 0 and the rest to family 1. For
    /// example, with 9, face 4 is family 0 and face 12 is family 1.
    /// </summary>
    public int numVcapa0 = 9;
    public float sepHorImAvtrs = 4f;    //separación horizontal entre imagenes
    public float sepVerImAvtrs = 4f;    //separación horizontal entre imagenes
    public float margHorImAvtrs = 4;      	//margen a izda y dcha del viewport
    public int numImAvtrsRows = 4;
    public int numImAvtrsRowsZoom1 = 4;
    public int numImAvtrsRowsZoom2 = 3;
    /// <summary>
    /// Row count used in color mode. In sprite mode modoZoom picks between the two zoom row counts,
    /// with 1 selecting numImAvtrsRowsZoom1.
    /// </summary>
    public int numImAvtrsRowsColors = 6;
    public int maxImgsAvtrs = 36;

    [Space(10)]
    public int numPelones = 8;
    public bool showPointerOver = true;

    [Space(10)]
    public int modoZoom = 1;
    /// <summary>
    /// Recomputed on each DistribImAvtrs call. The dpad methods derive the grid's column count from
    /// it, so they rely on the last layout.
    /// </summary>
    public int numImgsToShow = 32;
    public bool modoSprite = true;
    public bool modoAnchorSprites = true;

    //contenedores de los textos a traducir
    [Space(10)]
    public Text[] LangTexts;
    /// <summary>
    /// Parallel to LangTexts. Each entry is the index of that text in the shared language list, or
    /// -1 when ResetIndexLang did not find it.
    /// </summary>
    public int[] LangTextsIds;

    //contolar que actividad(esta/vuelta) en curso
    bool activatingPanel = false;
    /// <summary>
    /// Raised for the duration of DoFillInPanel and DoFillOutPanel. Activar ignores repeated open
    /// or close requests while the matching animation runs.
    /// </summary>
    bool desactivatingPanel = false;


    /// <summary>
    /// Time.time when the panel was last enabled. OnDisable uses it to measure the session length.
    /// </summary>
    float tsA = 0;


    /// <summary>
    /// Adds the whole seconds spent with the panel enabled to the player's counter keyed
    /// "tTotAvtrs", rounded up. For example, 12.3 s becomes 13.
    /// </summary>
    private void OnDisable()
    {
        float ts = Time.time;

        int t = Mathf.CeilToInt(ts - tsA);
        Debug.Log("panel Avatars End: " + t);
        player.GstUpdt_Suma("tTotAvtrs", t);
    }

    /// <summary>
    /// Cancels any pending save prompt left from a previous session, then sets up dpad selection
    /// and starts the timer that OnDisable reads.
    /// </summary>
    void OnEnable()
    {
        StopPrepToSave();
        EnableDp();
        tsA = Time.time;
    }

    /// <summary>
    /// Editor-only helper run from the context menu. It builds the pool of maxImgsAvtrs grid cells
    /// by cloning semillaImgsAvtrs and gives each clone its index, so the pool must exist before
    /// DistribImAvtrs runs.
    /// </summary>
    [ContextMenu("Crea y Distrib Imgs Avatar")]
    void CreayDistribImAvtrs()
    {

        int panelMaxRows = modoSprite ? (modoZoom == 1 ? numImAvtrsRowsZoom1 : numImAvtrsRowsZoom2) : numImAvtrsRowsColors;
        // Columns are the rounded-up quotient of cells by rows. For example, 36 cells in 4 rows
        // give 9 columns.
        int panelMaxCols = Mathf.CeilToInt((maxImgsAvtrs * 1f) / ((panelMaxRows * 1f)));

        float viewPortHeight = rtImgsViewPort.rect.height;
        // Usable height after the top and bottom margins. For example, a 303 px viewport with 10
        // px margins leaves 283.
        viewPortHeight = viewPortHeight - (margVerImAvtrs * 2f);

        //numFilas * H + (numFilas-1) * sepV = viewPortH
        //H = ( viewPortH - ((numFilas-1) * sepV) ) / numFilas

        //igualar la medida de cada columna para completarlo exactamente al final
        //calculamos tamaño total vertical de las filas agrupadas
        float rowsMinus1 = panelMaxRows - 1;
        float tamVerFilasMinus1 = rowsMinus1 * sepVerImAvtrs;
        float tamVerFilasRest = viewPortHeight - tamVerFilasMinus1;
        //El cálculo inicial elimina los decimales y calcula la altura redondeando a la baja para que se vean unos pixelillos
        float tamFilCasiFinal = Mathf.Floor(tamVerFilasRest / panelMaxRows);
        //calculamos lo que falta para medir el viewport y repartimos el hueco en la parte superior
        float endTamVert = (tamFilCasiFinal * panelMaxRows) + tamVerFilasMinus1;
        float freHuecoVertSum = viewPortHeight - endTamVert;
        // Rounding leftovers are centered. With 4 rows and 4 px gaps on 283 px, rows are
        // floor(271/4) = 67, the rows and gaps use 280, the 3 px left give 1 px at the top, so
        // yInicial is 11.
        float yInicial = margVerImAvtrs + Mathf.Floor(freHuecoVertSum / 2f);

        float separacVerPanels = tamFilCasiFinal + sepVerImAvtrs;

        //distancia laterales smallSilueta(lo mismo a izda y dcha) y  separación horizontal entre paneles
        //totalSize-  2*ml -  (n-1)*sh = cols*tamSm
        //(totalSize- 2*ml -  (n-1)*sh )/cols = tamSm
        float mL = margHorImAvtrs;
        // Cells are square: their width equals the row height, so the column count, not the
        // viewport width, sets the content width.
        float tamSmallSilueta = tamFilCasiFinal;


        float incHorSmall = tamSmallSilueta + sepHorImAvtrs;

        rtPnlsImBorder = new RectTransform[maxImgsAvtrs];
        pnlImAvtars = new PnlImgAvtr[maxImgsAvtrs];
        int nPanel = 0;
        for (int ff = 0; ff < panelMaxRows; ff++)
        {
            for (int pp = 0; pp < panelMaxCols; pp++)
            {
                nPanel = (ff * panelMaxCols) + pp;

                // Cell 0 reuses the seed object itself instead of a clone, so the seed is always
                // part of the pool.
                if (nPanel == 0)
                {
                    rtPnlsImBorder[nPanel] = semillaImgsAvtrs.GetComponent<RectTransform>();
                    pnlImAvtars[nPanel] = semillaImgsAvtrs.GetComponent<PnlImgAvtr>();
                }
                else
                {
                    RectTransform tDigCnt = (RectTransform)(Instantiate(semillaImgsAvtrs.transform));

                    // Parented with worldPositionStays false so the clone keeps its local layout
                    // values under the same container as the seed.
                    tDigCnt.transform.SetParent(semillaImgsAvtrs.transform.parent, false);
                    tDigCnt.transform.localPosition = Vector3.zero;
                    tDigCnt.transform.localEulerAngles = Vector3.zero;
                    rtPnlsImBorder[nPanel] = tDigCnt;
                    pnlImAvtars[nPanel] = tDigCnt.gameObject.GetComponent<PnlImgAvtr>();
                }

                // Each cell needs its own index so that its click and drag callbacks can report
                // which slot they belong to.
                pnlImAvtars[nPanel].index = nPanel; //necesario para cada panel

                rtPnlsImBorder[nPanel].sizeDelta = new Vector2(tamSmallSilueta, tamFilCasiFinal);
                // Rows grow downward, hence the negative y. Column pp sits at margin plus pp times
                // cell width plus gap.
                rtPnlsImBorder[nPanel].anchoredPosition = new Vector2(mL + (pp * incHorSmall), -(yInicial + (ff * separacVerPanels)));

            }
        }

        // Content is sized to hold every column, so the ScrollRect can scroll to the last one.
        rtImgsContent.sizeDelta = new Vector2(mL + panelMaxCols * incHorSmall, yInicial + panelMaxRows * separacVerPanels);

    }

    /// <summary>
    /// Refreshes the grid for the current mode. Preset view, eye layer, layer 1 and any other layer
    /// each get their own preview, and color mode shows a palette. With soloUpdate true, cells keep
    /// their size, position and active state and only their sprites, tints and frames are
    /// rewritten. Callers use this when the cell count cannot have changed, as after a click or a
    /// drop.
    /// </summary>
    void DistribImAvtrs(bool soloUpdate = false)
    {
        Debug.Log("DistribImAvtrs >> soloUpdate" + soloUpdate);

        Color cBlanco = new Color(1f, 1f, 1f, 1f);
        Color cTransparente = new Color(1f, 1f, 1f, 0f);
        int capaOjos = 9;
        int capaOjosExtra = 11;
        int capaVartnHmbr = 1;
        int capaVartnHmbrColor = 12;
        int freeSizeW = 64;
        int freeSizeH = 8;

        // The prepare-to-save button is offered only in preset view, the only place where the
        // current avatar can be stored in a slot.
        goButPrepToSAbe.SetActive(capaActual == -1);

        ixToColorVH = (int)icavs[0].indiceColor;
        colorVH = repoAvatars.avColorsDefs[0].arrayColors[ixToColorVH];

        // In preset view there is no edited layer, so the face layer 0 supplies the sprite and
        // color indices.
        ixToSpriteCapaActual = capaActual >= 0 ? (int)icavs[capaActual].indiceSp : (int)icavs[0].indiceSp;
        ixToColorCapa = capaActual >= 0 ? (int)icavs[capaActual].indiceColor : ixToColorVH;

        // Each sprite definition names the palette used to color it. colorCapaActual is that
        // palette's entry at the layer's color index.
        int panelColor = capaActual >= 0 ? repoAvatars.avSpriteDefs[capaActual].ixToPanelColor : repoAvatars.avSpriteDefs[0].ixToPanelColor;
        int numItemsColors = repoAvatars.avColorsDefs[panelColor].arrayColors.Length;
        colorCapaActual = repoAvatars.avColorsDefs[panelColor].arrayColors[ixToColorCapa];


        int indiceSelImAvt = 0;
        // Encoded face code. A preset whose string equals it is drawn as selected.
        string seleccionado = repoAvatars.IntToS0((int)(icavs[0].indiceSp));


        numImgsToShow = 0;

        if (modoSprite)
        {
            if (capaActual == -1)
            {
                // Preset cell count is the length of that family's preset string array. Empty
                // strings still occupy a cell and are drawn as transparent blanks.
                numImgsToShow = repoAvatars.avPanelsVH[capaSelVH].arrayStrings.Length;
                if (capaSelVH == 0 && indiceSelImAvt >= numVcapa0)
                {
                    indiceSelImAvt = -1;
                }
                if (capaSelVH == 1 && indiceSelImAvt < numVcapa0)
                {
                    indiceSelImAvt = -1;
                }
            }
            else
            {
                // A layer has a separate sprite panel per family: field i is used for family 0 and
                // field f for family 1.
                panelSpriteToShow = capaSelVH == 0 ? repoAvatars.capaToPanel[capaActual].i : repoAvatars.capaToPanel[capaActual].f;
                numImgsToShow = repoAvatars.avPanels[panelSpriteToShow].arrayiPnlAv[0].refToiSpAv.Length;
                // An empty layer has no selected cell, so -1 leaves every frame unselected.
                indiceSelImAvt = icavs[capaActual].empty ? -1 : ixToSpriteCapaActual;
            }
        }
        else
        {
            panelColorToShow = panelColor;
            numImgsToShow = numItemsColors;
            // A negative capaActual reads layer 0. This keeps the palette selection in step with
            // the layer whose palette is shown.
            indiceSelImAvt = icavs[capaActual > 0 ? capaActual : 0].empty ? -1 : ixToColorCapa;
        }

        int panelMaxRows = modoSprite ? (modoZoom == 1 ? numImAvtrsRowsZoom1 : numImAvtrsRowsZoom2) : numImAvtrsRowsColors;
        // Layout is recomputed the same way as in CreayDistribImAvtrs, but for the cells actually
        // shown. For example, 20 cells in 4 rows give 5 columns.
        int panelMaxCols = Mathf.CeilToInt((numImgsToShow * 1f) / ((panelMaxRows * 1f)));

        float viewPortHeight = rtImgsViewPort.rect.height;
        viewPortHeight = viewPortHeight - (margVerImAvtrs * 2f);



        //igualar la medida de cada columna para completarlo exactamente al final
        //calculamos tamaño total vertical de las filas agrupadas
        float rowsMinus1 = panelMaxRows - 1;
        float tamVerFilasMinus1 = rowsMinus1 * sepVerImAvtrs;
        float tamVerFilasRest = viewPortHeight - tamVerFilasMinus1;
        //El cálculo inicial elimina los decimales y calcula la altura redondeando a la baja para que se vean unos pixelillos
        float tamFilCasiFinal = Mathf.Floor(tamVerFilasRest / panelMaxRows);
        //calculamos lo que falta para medir el viewport y repartimos el hueco en la parte superior
        float endTamVert = (tamFilCasiFinal * panelMaxRows) + tamVerFilasMinus1;
        float freHuecoVertSum = viewPortHeight - endTamVert;
        float yInicial = margVerImAvtrs + Mathf.Floor(freHuecoVertSum / 2f);

        float separacVerPanels = tamFilCasiFinal + sepVerImAvtrs;

        //distancia laterales smallSilueta(lo mismo a izda y dcha) y  separación horizontal entre paneles
        //totalSize-  2*ml -  (n-1)*sh = cols*tamSm
        //(totalSize- 2*ml -  (n-1)*sh )/cols = tamSm
        float mL = margHorImAvtrs;
        float tamSmallSilueta = tamFilCasiFinal;


        float incHorSmall = tamSmallSilueta + sepHorImAvtrs;


        int nPanel = 0;

        for (int ff = 0; ff < panelMaxRows; ff++)
        {


            for (int pp = 0; pp < panelMaxCols; pp++)
            {

                // Cells are numbered row by row. With 5 columns, cell 7 is row 1, column 2, and
                // the loops stop as soon as the number reaches numImgsToShow.
                nPanel = (ff * panelMaxCols) + pp;

                if (nPanel >= numImgsToShow) break;

                if (!soloUpdate)
                {
                    rtPnlsImBorder[nPanel].gameObject.SetActive(true);
                    rtPnlsImBorder[nPanel].sizeDelta = new Vector2(tamSmallSilueta, tamFilCasiFinal);
                    rtPnlsImBorder[nPanel].anchoredPosition = new Vector2(mL + (pp * incHorSmall), -(yInicial + (ff * separacVerPanels)));
                }

                if (modoSprite)
                {
                    if (capaActual == -1)
                    {
                        // Preset cells render the stored avatar string. The frame is highlighted
                        // when the preset equals either the current face code or the whole current
                        // avatar.
                        string avS = repoAvatars.avPanelsVH[capaSelVH].arrayStrings[nPanel].Trim();
                        Sprite avSp;
                        if (avS.Trim().Length == 0) avSp = spBlanco;
                        else avSp = repoAvatars.GetSpriteAvatarFromS(avS);

                        pnlImAvtars[nPanel].imSiluetaAvtr.sprite = avSp;
                        pnlImAvtars[nPanel].imSiluetaAvtr.color = avS.Trim().Length == 0 ? cTransparente : cBlanco;
                        bool s0 = avS == seleccionado;
                        bool s1 = sicavs.Trim() == avS;
                        pnlImAvtars[nPanel].imBorder.sprite = (s0 || s1) ? marcoImgSelecc : marcoImgNoSelecc;
                        pnlImAvtars[nPanel].imBorder.color = (s0 || s1) ? colMarcoImgSelecc : colMarcoImgNoSelecc;

                        pnlImAvtars[nPanel].SetColorBackGr(pnlImAvtars[nPanel].imBorder.color);

                    }
                    else if (capaActual == capaOjos)
                    {
                        panelSpriteToShow = capaSelVH == 0 ? repoAvatars.capaToPanel[capaActual].i : repoAvatars.capaToPanel[capaActual].f;

                        int ixToSp = repoAvatars.avPanels[panelSpriteToShow].arrayiPnlAv[0].refToiSpAv[nPanel].f;

                        // Eye previews composite three layers: the extra eye layer 11 at index 0,
                        // a copy of the current face at index 1 and the eye sprite at index 2.
                        // Each candidate eye is therefore seen on the user's face, rendered at
                        // 128x128.
                        InfoCreateAvSprite infoOjos = icavs[capaOjos].Clone();
                        InfoCreateAvSprite[] ncavs = new InfoCreateAvSprite[3];
                        ncavs[2] = new InfoCreateAvSprite(false, capaOjos, ixToSp, infoOjos.indiceColor, repoAvatars.GetAvInfo(capaOjos, ixToSp), infoOjos.cTint);
                        ncavs[1] = icavs[0].Clone();
                        ncavs[0] = new InfoCreateAvSprite(false, capaOjosExtra, ixToSp, infoOjos.indiceColor, repoAvatars.GetAvInfo(capaOjosExtra, ixToSp), infoOjos.cTint);

                        // Sprite cells are compared by sprite index (ixToSp), not by cell number,
                        // because the panel's reference table maps cells to sprite indices.
                        pnlImAvtars[nPanel].imBorder.sprite = (ixToSp != indiceSelImAvt) ? marcoImgNoSelecc : marcoImgSelecc;
                        pnlImAvtars[nPanel].imBorder.color = (ixToSp != indiceSelImAvt) ? colMarcoImgNoSelecc : colMarcoImgSelecc;

                        pnlImAvtars[nPanel].SetColorBackGr(pnlImAvtars[nPanel].imBorder.color);

                        pnlImAvtars[nPanel].imSiluetaAvtr.sprite = repoAvatars.GetSpriteFromInfo(ncavs, 128, 128);

                        pnlImAvtars[nPanel].imSiluetaAvtr.color = cBlanco;

                    }
                    else if (capaActual == capaVartnHmbr)
                    {

                        panelSpriteToShow = capaSelVH == 0 ? repoAvatars.capaToPanel[capaActual].i : repoAvatars.capaToPanel[capaActual].f;

                        int ixToSp = repoAvatars.avPanels[panelSpriteToShow].arrayiPnlAv[0].refToiSpAv[nPanel].f;

                        InfoCreateAvSprite infoVartn = icavs[capaVartnHmbr].Clone();
                        InfoCreateAvSprite[] ncavs = new InfoCreateAvSprite[2];
                        // Layer 1 previews pair the candidate sprite with its companion layer 12
                        // at the same index. The companion is tinted with the face color, and the
                        // pair is rendered through GetSpriteFromInfoFreeSize with the sizes 64 and
                        // 8.
                        ncavs[1] = new InfoCreateAvSprite(false, capaVartnHmbr, ixToSp, infoVartn.indiceColor, repoAvatars.GetAvInfo(capaVartnHmbr, ixToSp), infoVartn.cTint);
                        ncavs[0] = new InfoCreateAvSprite(false, capaVartnHmbrColor, ixToSp, ixToColorVH, repoAvatars.GetAvInfo(capaVartnHmbrColor, ixToSp), colorVH);

                        pnlImAvtars[nPanel].imBorder.sprite = (ixToSp != indiceSelImAvt) ? marcoImgNoSelecc : marcoImgSelecc;
                        pnlImAvtars[nPanel].imBorder.color = (ixToSp != indiceSelImAvt) ? colMarcoImgNoSelecc : colMarcoImgSelecc;

                        pnlImAvtars[nPanel].SetColorBackGr(pnlImAvtars[nPanel].imBorder.color);

                        pnlImAvtars[nPanel].imSiluetaAvtr.sprite = repoAvatars.GetSpriteFromInfoFreeSize(ncavs, freeSizeW, freeSizeH);

                        pnlImAvtars[nPanel].imSiluetaAvtr.color = cBlanco;

                    }
                    else
                    {

                        panelSpriteToShow = capaSelVH == 0 ? repoAvatars.capaToPanel[capaActual].i : repoAvatars.capaToPanel[capaActual].f;

                        // Field i of the reference is passed as the layer to GetAvInfo and field f
                        // as the sprite index within it, so one panel can list sprites from
                        // several layers.
                        V2i rusultado = repoAvatars.avPanels[panelSpriteToShow].arrayiPnlAv[0].refToiSpAv[nPanel];
                        int ixToSp = rusultado.f;
                        iSpAv info_iSpAv = repoAvatars.GetAvInfo(rusultado.i, rusultado.f);
                        Sprite spAv = info_iSpAv.sp;
                        Color cAvMarco = colorCapaActual;
                        // Tint rules for the cell. A positive ixToPanelColor takes that palette's
                        // color at the cell number. -2 shows the sprite untinted. -3 bakes the
                        // current layer color into the sprite and then draws it untinted. Any
                        // other value tints with the current layer color.
                        if (info_iSpAv.ixToPanelColor > 0)
                        {
                            cAvMarco = repoAvatars.avColorsDefs[info_iSpAv.ixToPanelColor].arrayColors[nPanel];
                        }
                        else if (info_iSpAv.ixToPanelColor == -2)
                        {
                            cAvMarco = cBlanco;
                        }
                        else if (info_iSpAv.ixToPanelColor == -3)
                        {
                            spAv = repoAvatars.TintaSprite(spAv, cAvMarco);
                            cAvMarco = cBlanco;
                        }

                        pnlImAvtars[nPanel].imBorder.sprite = (ixToSp != indiceSelImAvt) ? marcoImgNoSelecc : marcoImgSelecc;
                        pnlImAvtars[nPanel].imBorder.color = (ixToSp != indiceSelImAvt) ? colMarcoImgNoSelecc : colMarcoImgSelecc;

                        pnlImAvtars[nPanel].SetColorBackGr(pnlImAvtars[nPanel].imBorder.color);

                        pnlImAvtars[nPanel].imSiluetaAvtr.sprite = spAv;

                        pnlImAvtars[nPanel].imSiluetaAvtr.color = cAvMarco;   
                    }
                }
                else
                {
                    // Color mode: each cell is the blank sprite tinted with the palette color at
                    // the cell number, so the cell number itself is the color index being
                    // compared.
                    pnlImAvtars[nPanel].imSiluetaAvtr.sprite = spBlanco;
                    pnlImAvtars[nPanel].imSiluetaAvtr.color = repoAvatars.avColorsDefs[panelColor].arrayColors[nPanel];
                    pnlImAvtars[nPanel].imBorder.sprite = (nPanel != indiceSelImAvt) ? marcoImgNoSelecc : marcoImgSelecc;
                    pnlImAvtars[nPanel].imBorder.color = (nPanel != indiceSelImAvt) ? colMarcoPanelColor : colMarcoImgSelecc;

                    pnlImAvtars[nPanel].SetColorBackGr(pnlImAvtars[nPanel].imBorder.color);
                }


            }

            // Stops the row loop too once the last shown cell has been filled.
            if (nPanel >= numImgsToShow) break;
        }

        if (!soloUpdate)
        {
            // Only a full layout hides the pooled cells past the ones in use.
            for (int o = numImgsToShow; o < maxImgsAvtrs; o++)
            {
                rtPnlsImBorder[o].gameObject.SetActive(false);
            }

            float heightContent = yInicial + (panelMaxRows * separacVerPanels);
            // Content height is kept 2 px below the viewport height, so the content never exceeds
            // the viewport vertically.
            if (heightContent > rtImgsViewPort.rect.height - 2f)
            {
                heightContent = rtImgsViewPort.rect.height - 2f;
            }
            rtImgsContent.sizeDelta = new Vector2(mL + (panelMaxCols * incHorSmall), heightContent);
            // A full layout returns the scroll to its start.
            rtImgsContent.anchoredPosition = Vector2.zero;
        }
    }



    #region sourceDragDrop
    /// <summary>
    /// Dropping or dragging is allowed only in preset view and when the current avatar is more than
    /// a bare two-character face.
    /// </summary>
    public bool PnlDragEnterAllowed(int indice)
    {
        return capaActual == -1 && sicavs.Trim().Length > 2;
    }

    public bool AvtrDragAllowed()
    {
        return capaActual == -1 && sicavs.Trim().Length > 2;
    }

    /// <summary>
    /// Overwrites the preset slot with the current avatar string in repoAvatars' preset array for
    /// the active family, then repaints the cells without moving them.
    /// </summary>
    public void PnlDrop(int indice)
    {
        if (capaActual == -1 && sicavs.Trim().Length > 2)
        {
            repoAvatars.avPanelsVH[capaSelVH].arrayStrings[indice] = sicavs;
            DistribImAvtrs(true);
        }


    }

    #endregion


    [ContextMenu("Distrib Hor Buts1")]
    void DistribHorButs1()
    {
        DistribHor(rtPanelButs1, btsPanelButs1, sepPanelButs1);
    }
    /// <summary>
    /// Lays the buttons out in one row with equal widths and equal gaps. With soloEnabled true,
    /// inactive buttons are left out. Example: a width of 403 with 4 buttons and gaps of 4 leaves
    /// 391 for the buttons, each becomes floor(97.75) = 97, the row uses 400 and starts at x = 1,
    /// so each next button is 101 further right. The method also refreshes the hair button icon for
    /// the current family.
    /// </summary>
    void DistribHor(RectTransform rtEn, RectTransform[] bts, float sep, bool soloEnabled = true)
    {
        int ll = bts.Length;
        int ll2 = ll;

        if (soloEnabled)
        {
            ll2 = 0;
            for (int r = 0; r < ll; r++)
            {
                if (bts[r].gameObject.activeSelf)
                {
                    ll2++;
                }
            }
        }
        RectTransform[] arr = new RectTransform[ll2];
        ll2 = 0;
        for (int i = 0; i < ll; i++)
        {
            if (soloEnabled)
            {
                if (bts[i].gameObject.activeSelf)
                {
                    arr[ll2] = bts[i];
                    ll2++;
                }
            }
            else
            {
                // With soloEnabled false only the counter advances and arr receives no elements.
                ll2++;
            }
        }



        //DISTRIBUIMOS LOS BOTONES EQUIDISTANTES pero igual ancho
        float totalWidth = rtEn.rect.width;
        int ll0 = arr.Length;
        int ll1 = ll0 - 1;
        float tSepTotal = ll1 * sep;
        float tamVar = totalWidth - tSepTotal;
        float tamVarDivCant = tamVar / ll0;
        float tamVarFinalVer = Mathf.Floor(tamVarDivCant);   //y de tamaño final
        float tamFinalEntreValls = tamVarFinalVer * ll0;
        float tamFinalEntrBarsYvals = tamFinalEntreValls + tSepTotal;
        float restaParaRepartir = totalWidth - tamFinalEntrBarsYvals;

        float xInicial = Mathf.Floor(restaParaRepartir / 2f);
        float incX = tamVarFinalVer + sep;



        for (int i = 0; i < ll0; i++)
        {
            arr[i].sizeDelta = new Vector2(tamVarFinalVer, arr[i].sizeDelta.y);
            arr[i].anchoredPosition = new Vector2(xInicial + (incX * i), arr[i].anchoredPosition.y);
        }

        imBtPelo.sprite = capaSelVH == 0 ? spPeloV : spPeloH;
    }

    /// <summary>
    /// Toggles between modoZoom 1 and 0, which changes the sprite grid's row count, so a full
    /// relayout follows.
    /// </summary>
    public void SwitchZoom()
    {
        if (modoZoom == 0)
        {
            modoZoom = 1;
        }
        else
        {
            modoZoom = 0;
        }

        player.PlayAudioHud(player.click);
        DistribImAvtrs();
    }

    /// <summary>
    /// Switching family returns to preset view. ActivaCapa is then called with -1, which repaints
    /// the grid for that view.
    /// </summary>
    public void ActivaCapaVH(int qcapaVH)
    {
        player.PlayAudioHud(player.click);
        ActivaBtCapaVH(qcapaVH);
        ActivaCapa(capaActual);
    }

    /// <summary>
    /// Sets the family, forces preset view, swaps the V/H button images and shows the beard button
    /// only for family 0. The row buttons are relaid because their active count changed.
    /// </summary>
    public void ActivaBtCapaVH(int qcapaVH)
    {
        //actualiza vertical horizontal
        if (qcapaVH == 0)
        {
            capaSelVH = 0;
            capaActual = -1;
            imBtCapaV.enabled = true;
            imBtCapaH.enabled = false;
            btBarba.SetActive(true);
            DistribHorButs1();

        }
        else
        {
            capaSelVH = 1;
            capaActual = -1;
            imBtCapaV.enabled = false;
            imBtCapaH.enabled = true;
            btBarba.SetActive(false);
            DistribHorButs1();
        }
    }

    /// <summary>
    /// Only updates capaActual and the highlight of the layer buttons, with no sound or redraw.
    /// ShowButonState relies on this when restoring state.
    /// </summary>
    public void ActivaBtCapa(int qCapa)
    {


        //actualiza la seleccción de la capa
        capaActual = qCapa;
        for (int i = 0; i < btsCapa.Length; i++)
        {
            btsCapa[i].imFondo.enabled = (btsCapa[i].ixCapa == capaActual) ? true : false;
        }

    }

    public void ActivaCapa(int qCapa)
    {
        // Clicking the layer already being edited switches between sprites and colors instead of
        // reselecting it.
        if (qCapa == capaActual && capaActual >= 0)
        {

            btSpriteOcolor();

            return;
        }
        player.PlayAudioHud(player.click);

        //actualiza la seleccción de la capa
        ActivaBtCapa(qCapa);

        // When a layer is chosen, the family follows the current face. A face below numVcapa0
        // forces family 0 and any other face forces family 1, so the layer panels match the face.
        if (capaActual >= 0)
        {
            if (icavs[0].indiceSp < numVcapa0 && capaSelVH == 1)
            {
                capaSelVH = 0;
                imBtCapaV.enabled = true;
                imBtCapaH.enabled = false;
                btBarba.SetActive(true);
                DistribHorButs1();
            }
            else if (icavs[0].indiceSp >= numVcapa0 && capaSelVH == 0)
            {
                capaSelVH = 1;
                imBtCapaV.enabled = false;
                imBtCapaH.enabled = true;
                btBarba.SetActive(false);
                DistribHorButs1();
            }
        }

        DistribImAvtrs();
    }

    /// <summary>
    /// The indicator image is enabled in color mode and disabled in sprite mode.
    /// </summary>
    public void ShowBtSpriteOColor()
    {
        imBtSprOcolor.enabled = !modoSprite;
    }

    public void btSpriteOcolor()
    {
        player.PlayAudioHud(player.click);

        modoSprite = !modoSprite;

        ShowBtSpriteOColor();

        DistribImAvtrs();
    }

    /// <summary>
    /// Drops the oldest entry first once the list holds more than 128 entries, so after any add the
    /// list holds at most 129 entries.
    /// </summary>
    public void AddToLundo(string s)
    {
        if (lundo.Count > 128)
        {
            lundo.RemoveRange(0, 1);
        }
        lundo.Add(s);
    }

    /// <summary>
    /// Removes the current state and restores the one before it. Example: ["00","A","B"] becomes
    /// ["00","A"] with sicavs "A". The layers are then decoded again and the large image is
    /// redrawn. With one entry or none there is nothing to undo and the refusal sound plays.
    /// </summary>
    public void btUndoClick()
    {
        if (lundo.Count > 1)
        {
            player.PlayAudioHud(player.click);
            if (lundo.Count > 128) lundo.RemoveRange(0, 1);

            lundo.RemoveAt(lundo.Count - 1);

            sicavs = lundo[lundo.Count - 1];

            repoAvatars.UpdateInfoAvFromString(icavs, sicavs);
            UpdateSpriteAvatar();
        }
        else
        {
            player.PlayAudioHud(player.queNo);
        }

        ShowBtUndo();

    }

    /// <summary>
    /// The undo button is fully opaque only when an undo is possible and dims to 40% alpha
    /// otherwise.
    /// </summary>
    public void ShowBtUndo()
    {
        Color c = imBtUndo.color;
        c.a = lundo.Count > 1 ? 1 : .4f;
        imBtUndo.color = c;
    }

    #region alertPrepToSave


    public GameObject goButPrepToSAbe;
    public Image imAlertPrepSave;
    public Color imAlertColorNor = Color.white;
    public Color imAlertColorAlert = Color.cyan;
    public float imAlertPrepDuration = 5f; //se activa cada avista de un avatar
    public float imAlertPrepBlink = 0.2f;   //Tiempo de parpadeo
    public bool prepToSave = false;

    Coroutine coImAlertPrep;
    /// <summary>
    /// Blinks the alert image between the alert and normal colors while real time is within
    /// imAlertPrepDuration of the start. It then clears prepToSave, which ends the window in which
    /// a cell click stores the avatar.
    /// </summary>
    IEnumerator WaitAlertPrep()
    {
        float ts = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < (ts + imAlertPrepDuration))
        {
            imAlertPrepSave.color = imAlertColorAlert;
            yield return new WaitForSeconds(imAlertPrepBlink);
            imAlertPrepSave.color = imAlertColorNor;
            yield return new WaitForSeconds(imAlertPrepBlink);
        }
        imAlertPrepSave.color = imAlertColorNor;
        prepToSave = false;

        coImAlertPrep = null;
    }

    Coroutine coAvImAlertPrep;
    public Color colMarcoDragOk = Color.green;
    public Color colMarcoDragNo = Color.red;
    public Color colMarcoOver = Color.white;
    public float imAlertMarcoDuration = 0.05f;   //duración de cada parpadeo del marco de las imágenes
    /// <summary>
    /// Flashes every cell frame five times in colMarcoDragOk and restores the colors it recorded at
    /// the start. It restores once more after the loop, so the frames end as they began.
    /// </summary>
    IEnumerator AlerImAvatPrepSave()
    {
        int ll = pnlImAvtars.Length;
        Color[] lastColor = new Color[ll];
        for (int l = 0; l < ll; l++)
        {
            lastColor[l] = pnlImAvtars[l].imBorder.color;
        }
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < ll; j++)
            {
                pnlImAvtars[j].imBorder.color = colMarcoDragOk;
            }
            yield return new WaitForSeconds(imAlertMarcoDuration);
            for (int j = 0; j < ll; j++)
            {
                pnlImAvtars[j].imBorder.color = lastColor[j];
            }
            yield return new WaitForSeconds(imAlertMarcoDuration);
        }

        for (int j = 0; j < ll; j++)
        {
            pnlImAvtars[j].imBorder.color = lastColor[j];
        }

        coAvImAlertPrep = null;
    }

    /// <summary>
    /// Opens the save window. This works only in preset view with an avatar longer than a bare
    /// face. Running flashes are stopped first and their frames reset to colMarcoOver, because an
    /// interrupted flash would leave them green. Coroutines are started only when the object is
    /// active, and prepToSave is raised only in that case.
    /// </summary>
    public void StartPrepToSave()
    {
        if (capaActual == -1 && sicavs.Trim().Length > 2)
        {
            if (coAvImAlertPrep != null)
            {
                StopCoroutine(coAvImAlertPrep);
                coAvImAlertPrep = null;

                int ll = pnlImAvtars.Length;
                for (int j = 0; j < ll; j++)
                {
                    pnlImAvtars[j].imBorder.color = colMarcoOver;
                }
            }

            if (coImAlertPrep != null) StopCoroutine(coImAlertPrep);
            coImAlertPrep = null;


            if (gameObject.activeInHierarchy)
            {
                prepToSave = true;
                coAvImAlertPrep = StartCoroutine(AlerImAvatPrepSave());
                coImAlertPrep = StartCoroutine(WaitAlertPrep());
            }
        }
    }

    /// <summary>
    /// Closes the save window and resets the alert image. Frames are reset only if the flash
    /// coroutine was still running.
    /// </summary>
    public void StopPrepToSave()
    {
        prepToSave = false;
        if (coImAlertPrep != null) StopCoroutine(coImAlertPrep);
        coImAlertPrep = null;
        imAlertPrepSave.color = imAlertColorNor;

        if (coAvImAlertPrep != null)
        {
            StopCoroutine(coAvImAlertPrep);
            coAvImAlertPrep = null;

            int ll = pnlImAvtars.Length;
            for (int j = 0; j < ll; j++)
            {
                pnlImAvtars[j].imBorder.color = colMarcoOver;
            }
        }
    }


    #endregion


    #region metodos para generar el avatar




    /// <summary>
    /// Handles a click on grid cell indice, with three cases. In preset view it either stores the
    /// avatar into the slot (when the save window is open) or loads the preset. On layer 0 in
    /// sprite mode it swaps the face. For any other layer or in color mode it sets that layer's
    /// sprite or color. Every case ends by pushing the new state to undo and repainting.
    /// </summary>
    public void btImgCompClick(int indice)
    {

        if (modoSprite && capaActual < 0)
        {
            if (prepToSave)
            {
                StopPrepToSave();
                PnlDrop(indice);
                return;
            }
            string seleccionado = repoAvatars.avPanelsVH[capaSelVH].arrayStrings[indice].Trim();

            // Empty preset slots do nothing and play no sound.
            if (seleccionado.Length == 0) return;

            player.PlayAudioHud(player.click);

            // A two-character preset is only a face. pareceActual records whether the current face
            // is in the shown family, and only then are the other layers kept.
            bool presCol = seleccionado.Length == 2;
            bool pareceActual = true;

            if (icavs[0].indiceSp < numVcapa0 && capaSelVH == 1)
            {
                pareceActual = false;
            }
            if (icavs[0].indiceSp >= numVcapa0 && capaSelVH == 0)
            {
                pareceActual = false;
            }

            if (pareceActual && presCol)
            {
                // Rebuilt as the chosen face, the encoded face color and a space, followed by the
                // old string from index 5 onward.
                sicavs = seleccionado + repoAvatars.IntToS0((int)icavs[0].indiceColor) + " " + (sicavs.Length >= 5 ? sicavs.Substring(5) : string.Empty);
            }
            else if (presCol)
            {
                // Face from the other family: the other layers are dropped and only the face and
                // its color remain.
                sicavs = seleccionado + repoAvatars.IntToS0((int)icavs[0].indiceColor) + " ";
            }
            else
            {
                sicavs = seleccionado;
            }

            repoAvatars.UpdateInfoAvFromString(icavs, sicavs);
        }
        else if (modoSprite && capaActual == 0)
        {
            bool pareceActual = true;

            if (icavs[0].indiceSp < numVcapa0 && capaSelVH == 1)
            {
                pareceActual = false;
            }
            if (icavs[0].indiceSp >= numVcapa0 && capaSelVH == 0)
            {
                pareceActual = false;
            }

            sicavs = repoAvatars.InfoAvToString(icavs);

            // A string shorter than 5 characters has no tail to keep, so Substring(5) is avoided.
            if (sicavs.Length < 5)
            {
                pareceActual = false;
            }

            panelSpriteToShow = capaSelVH == 0 ? repoAvatars.capaToPanel[capaActual].i : repoAvatars.capaToPanel[capaActual].f;

            int ixToSp = repoAvatars.avPanels[panelSpriteToShow].arrayiPnlAv[0].refToiSpAv[indice].f;

            // Rebuilt the same way as a two-character preset click, with the face taken from the
            // clicked cell through the layer 0 sprite panel.
            sicavs = repoAvatars.IntToS0(ixToSp) + repoAvatars.IntToS0((int)icavs[0].indiceColor) + " " + (pareceActual ? sicavs.Substring(5) : string.Empty);

            repoAvatars.UpdateInfoAvFromString(icavs, sicavs);
        }
        else
        {

            player.PlayAudioHud(player.click);
            if (modoSprite)
            {
                panelSpriteToShow = capaSelVH == 0 ? repoAvatars.capaToPanel[capaActual].i : repoAvatars.capaToPanel[capaActual].f;

                int ixToSp = repoAvatars.avPanels[panelSpriteToShow].arrayiPnlAv[0].refToiSpAv[indice].f;


                // Sprite mode keeps the layer's current color and changes only its sprite index.
                repoAvatars.AddCapaInfoToArray(icavs, capaActual, ixToSp, (int)icavs[capaActual].indiceColor);


            }
            else
            {
                int capa = capaActual >= 0 ? capaActual : 0;
                // Color mode keeps the layer's sprite and uses the cell number as the color index,
                // matching how DistribImAvtrs paints palette cells.
                repoAvatars.AddCapaInfoToArray(icavs, capa, (int)icavs[capa].indiceSp, indice);
            }

            sicavs = repoAvatars.InfoAvToString(icavs);
        }


        AddToLundo(sicavs);
        UpdateSpriteAvatar();



        DistribImAvtrs(true);
        ShowBtUndo();



    }

    /// <summary>
    /// Renders the full avatar from icavs through repoAvatars into the header image.
    /// </summary>
    public void UpdateSpriteAvatar()
    {
        imAvatar.sprite = repoAvatars.GetSpriteAvatarFromInfo(icavs);
    }



    //inicializa los estados de los butones segun la generación actual
    void ShowButonState()
    {

        DistribHor(rtPanelButs1, btsPanelButs1, sepPanelButs1);

        ActivaBtCapa(capaActual);
        ActivaBtCapaVH(capaSelVH);
        ShowBtSpriteOColor();
        ShowBtUndo();

        CalcScreenPosCabecera();
        bClose.Activar(true);


    }
    #endregion


    /// <summary>
    /// Cancels a pending save window if one is open.
    /// </summary>
    void Chk()
    {
        if (prepToSave)
        {
            StopPrepToSave();
        }
    }

    /// <summary>
    /// Fits rtPanel inside the app width. Example: a frame of 900 with maxPanelWidth 700 gives 700,
    /// minus a margin of 4 gives 696. In an app 1000 wide this leaves 152 on each side, and the
    /// panel is also inset by the margin at the top and bottom.
    /// </summary>
    void SetCntnrSize()
    {

        float w = rtPanelMarco.rect.width;
        float maxWidthAplicar = maxPanelWidth;
        if (maxWidthAplicar < 0)
        {
            // In portrait layout the panel simply uses the frame's full width.
            if (player.isVertical)
            {
                maxWidthAplicar = w;    //no tenemos margenes y ocupará todo el espacio disponible
            }
            else
            {
                float REpRest = pnlCtrlr.panelMarginX_horExp_aplicado + player.oversacnW;
                maxWidthAplicar = rtPanelApp.rect.width - (REpRest * 2f);    //como los margenes son proporcionales al size total podemos calcar el max a partir del ancho de la app esto nos permite ir probando diferentes resoluciones y consus margenes(despues del calculo medido) sin lios
            }
        }

        if (w > maxWidthAplicar)
        {
            w = maxWidthAplicar;//como máximo
        }


        w = w - panelMargins;

        float hAmbPnlsMarco = (rtPanelApp.rect.width - w) * 0.5f;

        rtPanel.offsetMin = new Vector2(hAmbPnlsMarco, panelMargins);
        rtPanel.offsetMax = new Vector2(-hAmbPnlsMarco, -panelMargins);

    }


    /// <summary>
    /// Opens the editor on an existing avatar. "*" loads the user's stored avatar, and anything
    /// shorter than 2 characters falls back to "00". The family is taken from the first
    /// two-character face code, and the undo history restarts with this avatar as its only entry.
    /// The image grid stays hidden until DoFillInPanel finishes and lays it out.
    /// </summary>
    public void EditAvatar(string sinfoCapas = "00")
    {

        if (sinfoCapas == "*")
        {
            sinfoCapas = player.cfgActual.uUser.sAvatar;
        }

        if (sinfoCapas.Length < 2)
        {
            sinfoCapas = "00";
        }



        SetCntnrSize();


        capaActual = -1;   //visual
        int c0 = repoAvatars.S2ToInt(sinfoCapas);  //cara actual
        capaSelVH = c0 < numVcapa0 ? 0 : 1;


        sicavs = sinfoCapas;
        repoAvatars.UpdateInfoAvFromString(icavs, sinfoCapas);
        lundo = new List<string>(); lundo.Add(sicavs);
        UpdateSpriteAvatar();
        rtImgsContent.gameObject.SetActive(false);
        goButPrepToSAbe.SetActive(false);
        rtPnlContainer.gameObject.SetActive(true);

        Chk();
        ShowButonState();

        StartCoroutine(DoFillInPanel(rtPnlContainer, timeToFadeIn));

        player.PlayAudioHud(player.popupOn);
    }

    /// <summary>
    /// Opens the editor on the default face "00" in family 0 with a fresh undo history, or starts
    /// the closing animation. Requests arriving while the matching animation runs are ignored.
    /// </summary>
    public void Activar(bool on)
    {

        //activamos acciones pertinentes para todas las capas fondo
        if (on)
        {
            if (!activatingPanel)
            {
                SetCntnrSize();

                capaActual = -1;   //visual
                capaSelVH = 0;
                sicavs = "00";

                repoAvatars.UpdateInfoAvFromString(icavs, sicavs);
                lundo = new List<string>(); lundo.Add(sicavs);
                UpdateSpriteAvatar();
                rtImgsContent.gameObject.SetActive(false);
                goButPrepToSAbe.SetActive(false);
                rtPnlContainer.gameObject.SetActive(true);

                Chk();
                ShowButonState();

                StartCoroutine(DoFillInPanel(rtPnlContainer, timeToFadeIn));

                player.PlayAudioHud(player.popupOn);
                pnlCtrlr.CloseClicksMe();
            }
        }
        else
        {
            if (!desactivatingPanel)
            {

                StartCoroutine(DoFillOutPanel(rtPnlContainer, timeToFadeOut));

                player.PlayAudioHud(player.popupOff);
                pnlCtrlr.SetClicksMe();
            }
        }

    }

    /// <summary>
    /// Hands the current encoded avatar to the player and then closes the panel with its animation.
    /// </summary>
    public void SaveAndClose()
    {
        player.ChangedUserAvatar(sicavs);
        Activar(false);
    }


    /// <summary>
    /// Relays out the panel for a new screen size. Only the image grid is skipped during the
    /// opening animation, because DoFillInPanel lays it out when it ends.
    /// </summary>
    public void ReCalcScreenPos()
    {
        if (gameObject.activeInHierarchy)
        {
            SetCntnrSize();
            CalcScreenPosCabecera();
            DistribHor(rtPanelButs1, btsPanelButs1, sepPanelButs1);
            if (!activatingPanel) DistribImAvtrs();
        }
    }


    /// <summary>
    /// Centers the avatar image in the header space left of the button strip, shrinking it if that
    /// space is narrower than ImAvCabeceraWidth, and splits the usable strip width between two
    /// equal buttons. Example: a header 400 wide with a 200 strip leaves 200, the image is 132 wide
    /// at x = 34. The strip minus margins 8 and 8 and gap 10 leaves 174, so each button is 87, with
    /// close at -8 and save at -105 from the anchor.
    /// </summary>
    void CalcScreenPosCabecera()
    {
        float w = rtPnlCabecera.rect.width;

        float butsWidth = w - butsCabeceraWidth;
        float iMwidth = ImAvCabeceraWidth;
        if (butsWidth < ImAvCabeceraWidth)
        {
            iMwidth = butsWidth;
        }

        float fromLeftIm = Mathf.Floor((butsWidth - iMwidth) / 2f);

        rtPnlImAvtar.sizeDelta = new Vector2(iMwidth, rtPnlImAvtar.sizeDelta.y);
        rtPnlImAvtar.anchoredPosition = new Vector2(fromLeftIm, rtPnlImAvtar.anchoredPosition.y);

        //x - 3sep - 2 marg
        float bsTot = butsCabeceraWidth - (margWbtSC + margWbtSC + sepWbtSC);
        //cada boton ll ocupara la mitad exacta de la zona util
        float halff = Mathf.Floor(bsTot / 2f);

        Vector2 newSze = new Vector2(halff, rtBtClose.sizeDelta.y);
        rtBtClose.sizeDelta = newSze;
        rtButSave.sizeDelta = newSze;

        rtBtClose.anchoredPosition = new Vector2(-margWbtSC, rtBtClose.anchoredPosition.y);
        rtButSave.anchoredPosition = new Vector2(-margWbtSC - sepWbtSC - halff, rtButSave.anchoredPosition.y);

    }




    //Inicializa los textos estáticos
    public override void SetLang()
    {
        // i holds the text count and j walks the texts. Each text is replaced by the entry of
        // player.dicc1 at its stored id, so ResetIndexLang must have filled LangTextsIds first.
        for (int i = LangTexts.Length, j = 0; j < i; j++)
        {
            LangTexts[j].text = player.dicc1[LangTextsIds[j]];
        }
    }

    /// <summary>
    /// Adds each distinct current text once to the shared list. ResetIndexLang later maps the texts
    /// to positions in this list.
    /// </summary>
    public override void CollectLang(List<string> collectLangArray)
    {
        for (int i = LangTexts.Length, j = 0; j < i; j++)
        {
            if (!collectLangArray.Contains(LangTexts[j].text)) collectLangArray.Add(LangTexts[j].text);
        }
    }

    /// <summary>
    /// Rebuilds LangTextsIds from the current texts. A text missing from the list gets -1, which
    /// SetUiTextIndexLang later skips.
    /// </summary>
    public override void ResetIndexLang(List<string> collectLangArray)
    {
        int lll = LangTexts.Length;
        LangTextsIds = new int[lll];

        for (int i = 0; i < lll; i++)
        {
            int p = collectLangArray.IndexOf(LangTexts[i].text);
            LangTextsIds[i] = p;

            if (p < 0)
            {
                Debug.Log("ResetIndexLang >> texto no encontrado >> Panel_NewAvatar >>  uiText: " +
                  LangTexts[i].text + "  texto: " + LangTexts[i].text);
            }
        }
    }

    /// <summary>
    /// The true argument includes Text components on inactive children, so hidden labels are
    /// translated too.
    /// </summary>
    public override void CollectUiTexts()
    {
        LangTexts = GetComponentsInChildren<Text>(true);
    }

    public override void SetUiTextIndexLang(List<string> langArray)
    {
        int ll = LangTextsIds.Length;
        for (int i = 0; i < ll; i++)
        {
            int langId = LangTextsIds[i];
            if (langId < 0)
            {
                Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " +
                 LangTexts[i].name + "  texto: " + LangTexts[i].text);

                continue;
            }
            LangTexts[i].text = langArray[langId];
        }
    }




    //==================================================================================
    IEnumerator DoFillInPanel(RectTransform rt, float timeToFill)
    {
        activatingPanel = true;
        float factor;
        float duration = timeToFill;

        float starttime = Time.time;

        float scX = scaleX ? 0f : 1f;
        float scY = scaleY ? 0f : 1f;

        // Only the axes flagged by scaleX and scaleY start at zero, and the other axis stays at
        // full size.
        rt.localScale = new Vector3(scX, scY, 1f);

        //descativamos temporalmente el scroll por si acaso navema

        scroll.inertia = false;


        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float t = ctime / duration;
            factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);

            // Waits with WaitForSeconds(0), then recomputes the factor from the elapsed time, so
            // the animation length does not depend on frame rate.
            yield return new WaitForSeconds(0f);
        }
        // The last step can overshoot the duration, so the final scale is forced to exactly 1.
        rt.localScale = new Vector3(1f, 1f, 1f);

        activatingPanel = false;

        rtImgsContent.gameObject.SetActive(true);

        CalcScreenPosCabecera();
        DistribImAvtrs();

        scroll.inertia = true;

        //reactivamos el scroll cuando haya sido completamente desplegado el panel

        scroll.inertia = true;
        scroll.decelerationRate = scInteria;
    }


    /// <summary>
    /// Shrinks the container on the enabled axes. Without curves the factor is cos(t*pi/2), so it
    /// goes from 1 to 0. After the loop it sets the final scale, clears the closing flag and
    /// deactivates the container.
    /// </summary>
    IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
    {

        desactivatingPanel = true;

        float factor;
        float duration = timeToFill;

        float starttime = Time.time;

        rt.localScale = new Vector3(1f, 1f, 1f);

        while (true)
        {
            float ctime = Time.time - starttime;

            if (ctime > duration) break;

            float t = ctime / duration;

            factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));

            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);

            yield return new WaitForSeconds(0f);

        }
        rt.localScale = new Vector3(0f, 1f, 1f);
        desactivatingPanel = false;

        rt.gameObject.SetActive(false);
    }

    #region DpaMetodos


    /// <summary>
    /// Resets and selects the first dpad target, registers this panel with the dpad controller
    /// under selectablePpal, and repeats the selection after a yield.
    /// </summary>
    private void EnableDp()
    {
        InicDp();

        pnlDpaCtrlr.ExternalFormActiv(selectablePpal, this);
        //dpad exterior
        StartCoroutine(WaitAndSelect(ixSelectableActual));
    }

    private void InicDp()
    {
        ResetDp();
        ixSelectableActual = DpaIxFirstInPage();
        DpaSelect(ixSelectableActual);

    }

    IEnumerator WaitAndSelect(int ixSel)
    {
        yield return new WaitForSeconds(0f);
        DpaSelect(ixSelectableActual);

    }

    #endregion


    #region dpadApp
    [Space(30)]
    public PnlCtrlAdv pnlDpaCtrlr;
    public string selectablePpal;   //nombre del objeto de tipo popForm del que depende esta app
    public Selectable exitSelectable; //el submit que mueve la activación a yType = 0 en la info Spds
    [Space(10)]
    public Selectable[] selectables;


    public string[] seelctTypes;
    public SelMovTo[] selectMovs;
    public int ixInic = 0;              //indice que será activado al entrar en esta app


    //estado Dpad
    [Space(10)]
    public bool exitOnTop = false;
    public bool exitOnBot = false;
    public bool exitOnLeft = false;
    public bool exitOnRight = false;
    public bool wrapMovAuto = true;


    /// <summary>
    /// Both indices at -1 mean nothing is focused and no sub-navigation is running.
    /// </summary>
    void ResetDp()
    {
        ixSelectableActivo = -1; //Seran seleccionables parte espcñiales
        ixSelectableActual = -1; //Aquí habrá el índice (local) que se creará con algoritmo 
    }

    /// <summary>
    /// Returns ixInic when it is a valid index into selectables, and 0 otherwise.
    /// </summary>
    int DpaIxFirstInPage()
    {
        //algoritmosBasicos
        int l = selectables != null ? selectables.Length : 0;
        if (ixInic >= 0 && ixInic < l)
        {
            return ixInic;
        }
        return 0;
    }

    /// <summary>
    /// Focuses selectables[ix] only in dpad mode, and only when ixSelectableActual is a valid
    /// index.
    /// </summary>
    void DpaSelect(int ix)
    {
        //algoritmosBasicos
        int l = selectables != null ? selectables.Length : 0;
        if (ixSelectableActual >= 0 && ixSelectableActual < l && player.modeDpad)
        {
            selectables[ix].Select();
        }
    }

    /// <summary>
    /// A target counts as reachable when its object is active in the hierarchy and interactable.
    /// Entries typed "but" also need an enabled Button component.
    /// </summary>
    bool IsSelectableActivo(int ixSel)
    {
        int l = selectables != null ? selectables.Length : 0;

        if (ixSel >= 0 && ixSel < l)
        {
            if (seelctTypes[ixSel] == "but")
            {
                if (selectables[ixSel].gameObject.activeInHierarchy &&
                    selectables[ixSel].GetComponent<Button>().enabled &&
                    selectables[ixSel].IsInteractable()) return true;
            }
            else if (selectables[ixSel].gameObject.activeInHierarchy &&
                    selectables[ixSel].IsInteractable()) return true;
        }
        return false;
    }

    /// <summary>
    /// Layer buttons sit in selectables starting at ixStartButCapas, so button n maps to that
    /// offset plus n.
    /// </summary>
    public void ExternalSelectButCapa(int ixBut)
    {
        ixSelectableActual = ixStartButCapas + ixBut;
        DpaSelect(ixSelectableActual);
    }


    /// <summary>
    /// Leaves app-level navigation and focuses the selectable with this name. Dpad state is reset
    /// first unless its type is "popForm". Setting t to l ends the search at the first match.
    /// </summary>
    public void ExternalSelectBut(string qSelectableName)
    {
        if (player.dpaNavApp) player.dpaNavApp = false;

        //algoritmosBasicos
        int l = selectables != null ? selectables.Length : 0;
        int t;
        for (t = 0; t < l; t++)
        {

            if (selectables[t] != null)
            {
                if (selectables[t].name == qSelectableName)
                {
                    if (seelctTypes[t] != "popForm") ResetDp();
                    ixSelectableActual = t;
                    DpaSelect(ixSelectableActual);
                    t = l;
                }
            }
        }
    }

    public void ExternalSelectActiv(string qSelectableName)
    {

        if (player.dpaNavApp) player.dpaNavApp = false;

        //algoritmosBasicos
        int l = selectables != null ? selectables.Length : 0;
        int t;
        for (t = 0; t < l; t++)
        {
            if (selectables[t] != null)
            {
                if (selectables[t].name == qSelectableName)
                {
                    StartCoroutine(WaitToProcessExternalActiv(t));
                    t = l;
                }
            }
        }
    }

    /// <summary>
    /// After two yields, the call works as a toggle. Focusing a selectable that is not both current
    /// and active enters it, and repeating it on one that is leaves it.
    /// </summary>
    IEnumerator WaitToProcessExternalActiv(int ixs)
    {
        yield return new WaitForSeconds(0f);
        yield return new WaitForSeconds(0f);
        if (ixSelectableActual != ixs || ixSelectableActivo != ixs)
        {
            ixSelectableActual = ixs;
            DpaSelect(ixSelectableActual);
            SetSelectableActivo(ixs);
        }
        else if (ixSelectableActual == ixs || ixSelectableActivo == ixs)
        {
            DesSelectableActivo(ixs);
        }
    }

    /// <summary>
    /// Only "subPanel-imags" entries start a sub-navigation. ixOpc is passed on to PrepareNavImags
    /// to choose the first highlighted cell, and -1 means the first cell.
    /// </summary>
    void SetSelectableActivo(int ixSelectable, int ixOpc = -1)
    {
        ResetDp();
        if (ixSelectable >= 0 && seelctTypes[ixSelectable] == "subPanel-imags")
        {
            player.dpaNavActiva = true;
            StartCoroutine(PrepareNavImags(ixSelectable, ixOpc));
        }
    }

    /// <summary>
    /// Leaves any sub-navigation and refocuses the given selectable, falling back to the first one
    /// when the index is out of range.
    /// </summary>
    void DesSelectableActivo(int ixSelectable)
    {
        ResetDp();
        ixSelectableActual = ixSelectable;

        int l = selectables != null ? selectables.Length : 0;
        if (ixSelectableActual < 0 || ixSelectableActual >= l)
        {
            ixSelectableActual = DpaIxFirstInPage();
        }
        DpaSelect(ixSelectableActual);
    }


    IEnumerator WaitAndDesActiv(int ixSelectable = -1)
    {
        yield return new WaitForSeconds(0f);
        DesSelectableActivo(ixSelectable < 0 ? ixSelectableActual : ixSelectable);
    }

    /// <summary>
    /// Submits on exitSelectable when one is assigned, and otherwise simply hides the container.
    /// </summary>
    void DoExit()
    {
        if (exitSelectable)
        {
            ExecuteEvents.Execute<ISubmitHandler>(exitSelectable.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Shows or hides the container at once, without the scale animation.
    /// </summary>
    public void Show()
    {
        InicDp();
        rtPnlContainer.gameObject.SetActive(true);
        pnlCtrlr.CloseClicksMe();
    }

    public void Close()
    {
        rtPnlContainer.gameObject.SetActive(false);
        pnlCtrlr.SetClicksMe();
    }

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }

    //algoritmo de navegación
    public void dpaNavigation()
    {

        if (ixSelectableActivo >= 0)
        {
            if (seelctTypes[ixSelectableActivo] == "subPanel-imags")
            {
                dpaNavImags();
            }
            return;
        }


        int inpc = player.DpaInput();

        if (inpc == 99) return;

        if (inpc < 0) inpc = -inpc;




        //esc
        if (inpc == 0)
        {
            // The method continues after DoExit, but with code 0 none of the later branches match.
            DoExit();
        }



        int ll = selectables != null ? selectables.Length : 0;
        if (ll == 0) return;
        // An invalid current index is replaced by the first one, without moving.
        if (ixSelectableActual < 0 || ixSelectableActual >= ll)
        {
            ixSelectableActual = DpaIxFirstInPage();
            if (player.modeDpad) DpaSelect(ixSelectableActual);
            return;
        }


        int ls = selectMovs != null ? selectMovs.Length : 0;

        //left
        if (inpc == 1)
        {
            player.PlayAudioHud(player.click);

            // Tries up to 16 steps to skip targets that are not reachable. A selectMovs entry
            // below 1000 is a direct index, 1000 to 9999 goes through SpecialMovTo, and 10000 or
            // more triggers ActionMovTo and ends the step. Without an entry, movement is linear
            // and wraps, for example left from 0 among 5 goes to 4.
            int mTot = 16;
            for (int cll = 0; cll < mTot; cll++)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < ls)
                {
                    int movTo = selectMovs[ixSelectableActual].lf;
                    if (movTo >= 10000)
                    {
                        ActionMovTo(ixSelectableActual, movTo);
                        return;
                    }
                    ixSelectableActual = movTo < 1000 ? movTo : SpecialMovTo(ixSelectableActual, movTo);
                }
                else
                {
                    if (ixSelectableActual <= 0)
                        ixSelectableActual = ll - 1;
                    else
                        ixSelectableActual--;
                }

                if (IsSelectableActivo(ixSelectableActual)) break;
            }

            DpaSelect(ixSelectableActual);
        }
        //rigth
        else if (inpc == 2)
        {
            player.PlayAudioHud(player.click);

            int mTot = 16;
            for (int cll = 0; cll < mTot; cll++)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < ls)
                {
                    int movTo = selectMovs[ixSelectableActual].ri;
                    if (movTo >= 10000)
                    {
                        ActionMovTo(ixSelectableActual, movTo);
                        return;
                    }
                    ixSelectableActual = movTo < 1000 ? movTo : SpecialMovTo(ixSelectableActual, movTo);
                }
                else
                {
                    if (ixSelectableActual >= ll - 1)
                        ixSelectableActual = 0;
                    else
                        ixSelectableActual++;
                }


                if (IsSelectableActivo(ixSelectableActual)) break;
            }

            DpaSelect(ixSelectableActual);
        }
        //up
        else if (inpc == 3)
        {
            player.PlayAudioHud(player.click);

            int mTot = 16;
            for (int cll = 0; cll < mTot; cll++)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < ls)
                {
                    int movTo = selectMovs[ixSelectableActual].up;
                    if (movTo >= 10000)
                    {
                        ActionMovTo(ixSelectableActual, movTo);
                        return;
                    }
                    ixSelectableActual = movTo < 1000 ? movTo : SpecialMovTo(ixSelectableActual, movTo);
                }
                else
                {
                    if (ixSelectableActual <= 0)
                        ixSelectableActual = ll - 1;
                    else
                        ixSelectableActual--;
                }

                if (IsSelectableActivo(ixSelectableActual)) break;
            }

            DpaSelect(ixSelectableActual);
        }
        //down
        else if (inpc == 4)
        {
            player.PlayAudioHud(player.click);

            int mTot = 16;
            for (int cll = 0; cll < mTot; cll++)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < ls)
                {
                    int movTo = selectMovs[ixSelectableActual].dn;
                    if (movTo >= 10000)
                    {
                        ActionMovTo(ixSelectableActual, movTo);
                        return;
                    }
                    ixSelectableActual = movTo < 1000 ? movTo : SpecialMovTo(ixSelectableActual, movTo);
                }
                else
                {
                    if (ixSelectableActual >= ll - 1)
                        ixSelectableActual = 0;
                    else
                        ixSelectableActual++;
                }

                if (IsSelectableActivo(ixSelectableActual)) break;
            }

            DpaSelect(ixSelectableActual);
        }

        if (inpc == 5)
        {
            player.PlayAudioHud(player.click);



            if (ixSelectableActual < 0 || ixSelectableActual >= ll)
            {
                ixSelectableActual = DpaIxFirstInPage();
            }

            if (ixSelectableActual >= 0 && ixSelectableActual < ll)
            {
                // The first submit with nothing focused only restores the focus.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    DpaSelect(ixSelectableActual);
                }
                else if (EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject)
                {
                    if (ixSelectableActual >= 0 && ixSelectableActual < ll)
                    {
                        if (seelctTypes[ixSelectableActual] == "but")
                        {

                            // ResetDp clears ixSelectableActual, so the index is saved and put
                            // back before submitting.
                            int ass = ixSelectableActual;
                            ResetDp();
                            ixSelectableActual = ass;

                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ass].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                        }
                        else if (seelctTypes[ixSelectableActual] == "subPanel-imags")
                        {
                            SetSelectableActivo(ixSelectableActual);
                        }
                    }
                }
                else
                {
                    Debug.Log(" return  en selectable que no es el activo");
                    DpaSelect(ixSelectableActual);
                }

            }
        }

    }

    #endregion



    #region DpaImagsBusi


    public int ixAvatarImgBut = 0;  //indice que será activado al entrar en esta app
    public int ixStartIzqMenu = 0;     //indice del primer boton de la izda del menú dcho
    public int ixStartDchaMenu = 0;    //indice del primer boton de la dcha del menú dcho
    public int ixStartButCapas = 0;  //indice del primer boton de la lista de los 9
    // Current subapp settings
    public int imagsSelectIx = 0;       //indice para question_get_imag
    public Transform imagsContainer;      //contenedor de las imagenes seleccionables
    public ScrollRect imagsScrollRect;	  //ScrollRect de las imágenes tipo mochila
    public int[] CapasToButs;               //array para conversión entre indice de imagen y la capa 
    public Scroller imagsScroller;
    public Selectable[] spds;			        //botones de respuestas
    public V2i[] selectablesPos;         //Localización de cada botón (col, row)
    [Space(20)]
    public int ixOver = -1;

    [Space(20)]
    public int ixSelectableActual = -1;     //Aquí habrá el índice (local) que se creará con algoritmo 
    public int ixSelectableActivo = -1;   //Seran seleccionables parte espcñiales


    public float scroll_margin = 70;


    /// <summary>
    /// After a yield, lists the active Buttons under imagsContainer and gives each a grid position.
    /// The order is row by row, with the same column count that DistribImAvtrs used, so positions
    /// match the drawn layout. ixOpc from 0 to 10 places the first highlight at that tenth of the
    /// visible column span in the first row, and -1 or out-of-range values highlight cell 0.
    /// </summary>
    IEnumerator PrepareNavImags(int ixSelectable, int ixOpc)
    {
        yield return new WaitForSeconds(0f);

        Transform tContent = imagsContainer;

        Button[] tdps = tContent.GetComponentsInChildren<Button>(false);
        int ntdps = tdps != null ? tdps.Length : 0;
        spds = new Selectable[tdps.Length];
        selectablesPos = new V2i[tdps.Length];


        int nrows = modoSprite ? (modoZoom == 1 ? numImAvtrsRowsZoom1 : numImAvtrsRowsZoom2) : numImAvtrsRowsColors;
        int nCols = Mathf.CeilToInt((numImgsToShow * 1f) / ((nrows * 1f)));

        int iix = 0;
        for (int i = 0; i < ntdps; i++)
        {
            spds[i] = tdps[i];
            // Integer division already floors here. With 5 columns, button 7 gets row 1, column 2.
            int fI = Mathf.FloorToInt(i / nCols); //Fila
            int col = i - fI * nCols;                   //Columna
            selectablesPos[i] = new V2i(col, fI); //De izquierda a derecha y de abajo a arriba
            iix++;
        }


        ixSelectableActivo = ixSelectable; //Seran seleccionables parte espcñiales
        ixSelectableActual = ixSelectable; //Aquí habrá el índice (local) que se creará con algoritmo 


        if (ixOpc < 0)
        {
            DpaAnswrSelect(-1);
        }
        else
        {
            if (ixOpc < nCols)
            {
                int columIzq = ImagsFirstColVisible();
                int columDch = ImagsLastColVisible();

                // Example: visible columns 2 to 6 and ixOpc 5 give 2 + floor(4 x 0.5) = 4. In the
                // first row the cell index equals the column.
                int numNewIx = columIzq + Mathf.FloorToInt((columDch - columIzq) * (ixOpc * .1f));

                DpaAnswrSelect(numNewIx);

            }
            else
            {
                DpaAnswrSelect(-1);
            }
        }
    }

    /// <summary>
    /// Moves the highlight when image navigation is already running. Otherwise it finds the first
    /// "subPanel-imags" selectable and enters it, starting at ixOpc.
    /// </summary>
    public void ExternalImagSel(int ixOpc)
    {
        int l = selectables != null ? selectables.Length : 0;
        int ixSelectable = ixSelectableActivo;


        if (ixSelectable >= 0 && ixSelectable < l && seelctTypes[ixSelectable] == "subPanel-imags")
        {
            if (ixOver != ixOpc)
            {
                DpaAnswrSelect(ixOpc);
            }
        }
        else
        {
            ixSelectable = -1;
            for (int t = 0; t < l; t++)
            {
                if (seelctTypes[t] == "subPanel-imags")
                {
                    ixSelectable = t;
                    break;
                }
            }
            if (ixSelectable >= 0)
            {
                ixSelectableActual = ixSelectable;
                SetSelectableActivo(ixSelectableActual, ixOpc);
            }
        }
    }

    /// <summary>
    /// Leaves image navigation. With movTo 3 (up from the top row) focus returns to a layer button,
    /// and any other movTo exits the panel through DoExit. The button is the current layer's one
    /// through CapasToButs when possible. Otherwise it is chosen by where the highlighted column
    /// sits in the visible range: column 4 in range 2 to 6 with 9 layer buttons gives
    /// ixStartButCapas + 4, or the button before it when that one is not reachable.
    /// </summary>
    private void CancelNavImags(int ixSelect, int movTo = 0)
    {

        int l = spds != null ? spds.Length : 0;
        if (movTo == 3)
        {
            DesResaltaSelectImag(ixOver);

            int lcx = CapasToButs != null ? CapasToButs.Length : 0;
            if (capaActual >= 0 && capaActual < lcx)
            {
                ixSelectableActual = ixStartButCapas + CapasToButs[capaActual];
                // Deactivation waits a yield while the object is active, and runs at once when it
                // is inactive, since coroutines cannot be started on inactive objects.
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(WaitAndDesActiv(ixSelectableActual));
                }
                else
                {
                    DesSelectableActivo(ixSelectableActual);
                }
            }
            else
            {

                int ii = ixOver >= 0 && ixOver < l ? selectablesPos[ixOver].i : 0;

                int fromImgCol = ImagsFirstColVisible();
                int toImgCol = ImagsLastColVisible();

                //la equivalencia entre columna de las imagenes y posicion en el menu der

                float percentage1 = ((ii - fromImgCol) * 1f) / ((toImgCol - fromImgCol) * 1f);

                int ll0 = CapasToButs != null ? CapasToButs.Length : 0;

                int ibut = ixStartButCapas + Mathf.FloorToInt(percentage1 * ll0);
                int ll = selectables != null ? selectables.Length : 0;
                if (ibut >= 0 && ibut < ll)
                {
                    if (IsSelectableActivo(ibut)) ixSelectableActual = ibut;
                    else ixSelectableActual = ibut - 1;
                }
                else
                {
                    ixSelectableActual = ixStartButCapas;
                }

                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(WaitAndDesActiv(ixSelectableActual));
                }
                else
                {
                    DesSelectableActivo(ixSelectableActual);
                }
            }




        }
        else
        {
            DoExit();
        }
    }


    /// <summary>
    /// Assumes that index ix means the same cell in spds and in pnlImAvtars. Highlighting happens
    /// only in dpad mode.
    /// </summary>
    void ResaltaSelectImag(int ix)
    {
        int l = spds != null ? spds.Length : 0;
        if (player.modeDpad && ix >= 0 && ix < l)
        {
            pnlImAvtars[ix].Select();
        }
    }

    void DesResaltaSelectImag(int ix)
    {
        int l = spds != null ? spds.Length : 0;
        if (player.modeDpad && ix >= 0 && ix < l)
        {
            pnlImAvtars[ix].DesSelect();
        }
    }

    /// <summary>
    /// An index past the end keeps the current highlight, and a negative one picks cell 0.
    /// AnswrPosToIx returns the length when a move hits no cell, so such moves stay put. The image
    /// container keeps the UI focus while the cell itself is highlighted and scrolled into view.
    /// </summary>
    void DpaAnswrSelect(int ix = -1)
    {
        int l = spds != null ? spds.Length : 0;
        DesResaltaSelectImag(ixOver);
        if (ix >= l) ix = ixOver;
        if (ix < 0) ix = DpaAnswrFirst();
        ixOver = ix;
        if (player.modeDpad && ix >= 0 && ix < l)
        {
            selectables[imagsSelectIx].Select();
            ResaltaSelectImag(ixOver);
            ImagsScrollVisible(ixOver);
        }
    }

    int DpaAnswrFirst()
    {
        return 0;// SIEMPRE
    }

    /// <summary>
    /// Converts the normalized scroll into a visible x range and returns the first column whose
    /// left edge is inside it. Example: content 1000, viewport 400 and scroll 0.5 give the range
    /// 300 to 700. With 100 px steps and a margin of 4, column 3 at x 304 is the first visible one.
    /// </summary>
    int ImagsFirstColVisible()
    {
        int l0 = spds != null ? spds.Length : 0;
        if (l0 == 0) { return 0; }

        float wC = imagsScroller.rtContent.rect.width;
        float wV = imagsScroller.rtViewport.rect.width;
        float scX = imagsScrollRect.normalizedPosition.x;
        float posXmax = wV + ((wC - wV) * scX);
        float posXmin = posXmax - wV;

        int nrows = modoSprite ? (modoZoom == 1 ? numImAvtrsRowsZoom1 : numImAvtrsRowsZoom2) : numImAvtrsRowsColors;
        int nCols = Mathf.CeilToInt((numImgsToShow * 1f) / ((nrows * 1f)));

        float selW = spds[0].GetComponent<RectTransform>().rect.width + sepHorImAvtrs;
        for (int i = 0; i < nCols; i++)
        {
            float x = margHorImAvtrs + (i * selW);
            if (x >= posXmin) return i;
        }
        return 0;
    }

    /// <summary>
    /// Same visible range as ImagsFirstColVisible, scanning from the right. In the same example,
    /// column 6 at x 604 is the last one whose left edge is at most 700.
    /// </summary>
    int ImagsLastColVisible()
    {
        int nrows = modoSprite ? (modoZoom == 1 ? numImAvtrsRowsZoom1 : numImAvtrsRowsZoom2) : numImAvtrsRowsColors;
        int nCols = Mathf.CeilToInt((numImgsToShow * 1f) / ((nrows * 1f)));
        int l0 = spds != null ? spds.Length : 0;

        if (l0 == 0) { return nCols - 1; }

        float wC = imagsScroller.rtContent.rect.width;
        float wV = imagsScroller.rtViewport.rect.width;
        float scX = imagsScrollRect.normalizedPosition.x;
        float posXmax = wV + ((wC - wV) * scX);


        float selW = spds[0].GetComponent<RectTransform>().rect.width + sepHorImAvtrs;
        for (int i = nCols - 1; i >= 0; i--)
        {
            float x = margHorImAvtrs + (i * selW);
            if (x <= posXmax) return i;
        }
        return 0;
    }

    /// <summary>
    /// Scrolls only when the cell lies outside the visible range, by at least scroll_margin. The
    /// desired left offset is divided by the scrollable distance (content width minus viewport
    /// width) to get the normalized position for FreeScrollTo.
    /// </summary>
    void ImagsScrollVisible(int ix)
    {
        int l0 = spds != null ? spds.Length : 0;
        if (!player.modeDpad || ix < 0 || ix >= l0) { return; }

        float wC = imagsScroller.rtContent.rect.width;
        float wV = imagsScroller.rtViewport.rect.width;

        float scX = imagsScrollRect.normalizedPosition.x;
        float posXmax = wV + ((wC - wV) * scX);
        float posXmin = posXmax - wV;

        Transform tt = spds[ix].transform;
        RectTransform tRT = tt.GetComponent<RectTransform>();

        float cx = tt.localPosition.x;
        float hAltura = cx + tRT.rect.height;

        if (hAltura > posXmax)
        {
            float posXmaxDeseada = (hAltura) - wV + scroll_margin;

            float tPorc = posXmaxDeseada / (wC - wV);

            imagsScroller.FreeScrollTo(tPorc);

        }
        else if (cx < posXmin)
        {
            float posXmaxDeseada = cx - scroll_margin;
            float tPorc = posXmaxDeseada / (wC - wV);

            imagsScroller.FreeScrollTo(tPorc);
        }
    }

    /// <summary>
    /// Linear search for the cell at that row and column. It returns the cell count when none
    /// exists, for example in a short last column.
    /// </summary>
    int AnswrPosToIx(int nfila, int ncol)
    {
        int l = spds != null ? spds.Length : 0;

        for (int i = 0; i < l; i++)
        {
            if (selectablesPos[i].i == ncol && selectablesPos[i].f == nfila)
            {
                return i;
            }
        }
        return l;
    }

    /// <summary>
    /// One dpad step inside the image grid. With no cells, it leaves the sub-navigation. Escape
    /// cancels with movTo 0, which exits the panel. Up from the top row returns to the layer
    /// buttons. Down, left and right stop at the grid edges. Submit fires the highlighted cell's
    /// submit handler.
    /// </summary>
    void dpaNavImags()
    {

        int l = spds != null ? spds.Length : 0;
        if (l == 0)
        {
            DesSelectableActivo(ixSelectableActual);
            return;
        }



        int inpc = player.DpaInput();

        if (inpc == 99) return;

        if (inpc < 0) inpc = -inpc;

        if (inpc == 0)   //esc
        {
            player.PlayAudioHud(player.click);
            CancelNavImags(ixSelectableActual);
        }

        if (ixOver < 0 || ixOver >= l)
        {
            DpaAnswrSelect(-1);
        }

        int nrow = selectablesPos[ixOver].f;
        int ncol = selectablesPos[ixOver].i;

        //arriba abajo	3(arriba) - 4(bajo)       

        if (inpc == 3)   //arriba
        {
            player.PlayAudioHud(player.click);
            if (nrow > 0) DpaAnswrSelect(AnswrPosToIx(nrow - 1, ncol));
            else
            {
                CancelNavImags(ixSelectableActual, inpc);
            }
        }
        else if (inpc == 4)  //abajo
        {
            player.PlayAudioHud(player.click);

            int nrows = modoSprite ? (modoZoom == 1 ? numImAvtrsRowsZoom1 : numImAvtrsRowsZoom2) : numImAvtrsRowsColors;

            if (nrow < nrows - 1) DpaAnswrSelect(AnswrPosToIx(nrow + 1, ncol));
        }

        //izgda dcha	1 (izqda) - 2 (dcha)
        if (inpc == 1)   //izqda
        {
            player.PlayAudioHud(player.click);
            if (ncol > 0) DpaAnswrSelect(AnswrPosToIx(nrow, ncol - 1));
        }
        else if (inpc == 2)  //dcha
        {
            player.PlayAudioHud(player.click);

            int nrows = modoSprite ? (modoZoom == 1 ? numImAvtrsRowsZoom1 : numImAvtrsRowsZoom2) : numImAvtrsRowsColors;
            int ncols = Mathf.CeilToInt((numImgsToShow * 1f) / ((nrows * 1f)));

            if (ncol < ncols - 1) DpaAnswrSelect(AnswrPosToIx(nrow, ncol + 1));
        }


        if (inpc == 5)
        {
            player.PlayAudioHud(player.click);
            if (ixOver >= 0 && ixOver < l)
            {
                ExecuteEvents.Execute<ISubmitHandler>(spds[ixOver].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            }
        }
    }

    /// <summary>
    /// The three handled codes jump to index 0, and any other code falls back to DpaIxFirstInPage.
    /// </summary>
    int SpecialMovTo(int ixSelec, int codMov)
    {
        if (codMov == 1002)
        {
            return 0;
        }
        else if (codMov == 1009)
        {
            return 0;
        }
        else if (codMov == 1010)
        {
            return 0;
        }
        return DpaIxFirstInPage();
    }

    /// <summary>
    /// Codes 10001 to 10011 enter image navigation with ixOpc equal to the code minus 10001, so 0
    /// to 10. PrepareNavImags turns this into a fraction of the visible columns, for example 10006
    /// gives 5, the middle. Other codes do nothing.
    /// </summary>
    void ActionMovTo(int ixSelec, int codMov)
    {

        if (codMov == 10001)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10001 - 10001);
        }
        else if (codMov == 10002)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10002 - 10001);
        }
        else if (codMov == 10003)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10003 - 10001);
        }
        else if (codMov == 10004)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10004 - 10001);
        }
        else if (codMov == 10005)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10005 - 10001);
        }
        else if (codMov == 10006)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10006 - 10001);
        }
        else if (codMov == 10007)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10007 - 10001);
        }
        else if (codMov == 10008)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10008 - 10001);
        }
        else if (codMov == 10009)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10009 - 10001);
        }
        else if (codMov == 10010)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10010 - 10001);
        }
        else if (codMov == 10011)
        {
            // change imgsmenu
            SetSelectableActivo(imagsSelectIx, 10011 - 10001);
        }

    }


    #endregion



}
