/*
 * Lays out a grid of answer frames inside a panel and shows in each frame the symbol of its stored
 * game answer or a placeholder; the frames are the children whose names start with imgsPrefix.
 * InicPanel gathers and numbers the frames once, and InicGame reads rows, columns and layout type
 * from the game definition before laying the grid out. Cell side is a zoom factor times
 * imgsSizeBase, clamped by CalcZoomMax so the grid fits 90% of the parent window. SetZoom,
 * ReSetZoom and ResetSpritesPanel repeat the same centring and placement. The layout type decides
 * which variable and frame colour a cell uses: one for all, one per row, or one per column.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Cells are indexed row-major, index = row * colsAnswrs + column, and the placement loops, the
/// answer array and the row/column helpers all share this order.
/// </summary>
public class PanelAnswersInfoCtrlr : MonoBehaviour {
    public GameObject goEventsSys;
    public RepoSprite repoSprites;
    public RepoColors repoColors;
    public PgCtrlrInfo1 pgCtrlr;
    public PgSupervisor pageSupervisor;

    [Space(10)]
    public RectTransform panelRect;
    public RectTransform panelWinRect;
    public RectTransform marcoIntRect;
    [Space(5)]
    public Sprite spriteMarco;
    public TipoAnswers tipoAnswrColRow;
    public Color[] colorMarcos;
    [Space(5)]
    public Sprite spriteQuestion; // para indicar que no ha contestado
    public Sprite spriteQuestionLight; // para indicar que no ha contestado
    [Space(10)]
    public Image[] imagenes;
    public RectTransform[] imagenesRect;
    [Space(10)]
	public int maxAnswerMarcos; // Numero Maximo de Marcos
    public int numAnswrs;
    /// <summary>
    /// Left offset that centres the grid: half of the window width minus the grid width.
    /// </summary>
    public float deltaXinic;
    public float anchoTot;
    public float altoTot;
    public float margenMarcoInterior=10;
    [Space(10)]
    public int rowsAnswrs = 1;
    public int colsAnswrs = 1;
    public string imgsPrefix = "answ";
    public float imgsSizeBase = 80;
    public float imgsMaxSizeBase = 90;// tamaño maximo de las celdas
    /// <summary>
    /// Multiplier on imgsSizeBase giving the cell side, kept between zoomMin and the fit limit from
    /// CalcZoomMax.
    /// </summary>
    public float zoomActual = 1;
    public float zoomMin = 1;
    public float zoomMax = 1;
    public float zoomStart = 1;
    public float imgsWidth = 90; // ancho de la imagen
    public float imgsHeight = 90; // alto de la imagen
    public float imgsSpaceHoriz = 10;
    public float imgsSpaceVert = 10;
    public float inicPosY = -60;
    public float marginMarco=4;
    public Color colorMarco=Color.gray; // cuando no hay repo para los colores
    [Space(5)]
    public bool useColorVars=true;
    [Space(10)]
    public float timeToFadeIn=0.6f; // cuanto dura algo en aparecer
    public float timeToFadeOut=0.6f;
    public float maxSelectSimbolZoom=1.2f;
    public float maxUserAnswerSimbolZoom=1.5f;
    public float simbolTimeAnimac=0.2f;

    [ContextMenu("Inic Panel Answers")]
    public void InicPanel(){
        // With no children there are no frames to collect, so the arrays keep their previous
        // contents.
        if(transform.childCount<1) {
            return;
        }
        panelRect=GetComponent<RectTransform>();
        panelWinRect=transform.parent.GetComponent<RectTransform>();
        RecalcScreenPos(false);
        int num_marcos=0;
        // Two passes over the children: the first counts matching names so the arrays can be sized
        // exactly, the second fills them in child order.
        int ntot=transform.childCount;
        for(int i=0;i<ntot;i++)
        {
            if(transform.GetChild(i).name.StartsWith(imgsPrefix))
            {
                num_marcos++;
            }
        }
        if(num_marcos==0) {
            return;
        }
        imagenes=new Image[num_marcos];
        imagenesRect=new RectTransform[num_marcos];
        int kk=0;
        for(int i=0;i<ntot;i++)
        {
            if(transform.GetChild(i).name.StartsWith(imgsPrefix))
            {
                imagenes[kk]=transform.GetChild(i).GetComponent<Image>();
                imagenesRect[kk]=transform.GetChild(i).GetComponent<RectTransform>();
                imagenesRect[kk].sizeDelta=new Vector2(imgsWidth, imgsHeight);
                // Each frame's index is its position in the arrays, which is also its cell index
                // in the grid; every matching child needs Image, RectTransform and AnswerFrame
                // components.
                transform.GetChild(i).GetComponent<AnswerFrame>().SetIndice(kk);
                kk++;
            }
        }
        maxAnswerMarcos=num_marcos;
        // Inic Sprites Question's tip       
        if(repoSprites==null)
        {
            Debug.Log("Hay que activar RepoSprite o el spriteQuestion no se actualizara");
        }else{
            spriteQuestion=repoSprites.answerEmpty;
            spriteQuestionLight=repoSprites.answerSoloColor;
        }
        ResetSpritesPanel();
	}


    [ContextMenu("Calc Panel Pos")]
    public void RecalcScreenPos(bool updateSpritePanel=true){
        if(updateSpritePanel)
        {
            ResetSpritesPanel();
        }
    }
    
    [ContextMenu("Set Sprites Marco")]
    public void SetSpritesMarco(){
        if(spriteMarco==null) {
            return;
        }
        if(repoColors==null) {
            Debug.Log("Pannel answers >> Tienes que Re Start RepoColors instance");
            return;
        }

        // Frame colours are reloaded on each call from the collection chosen by the page's
        // colorVarsSchema.
        colorMarcos= repoColors.colorsColections[pgCtrlr.colorVarsSchema].arrayColors;
        for(int i=0; i<numAnswrs; i++) {
            imagenes[i].sprite=spriteMarco;
            imagenes[i].color=useColorVars ? VarToColor(i) : colorMarco;
            // Child 0 of each frame, the symbol image, is inset by marginMarco on all four sides
            // so the frame sprite shows around it.
            RectTransform rtI = imagenes[i].transform.GetChild(0).GetComponent<RectTransform>();
            rtI.offsetMax=new Vector2(-marginMarco,-marginMarco);
            rtI.offsetMin=new Vector2(marginMarco,marginMarco);
        }
    }

    /// <summary>
    /// Fit limit: the largest cell side that lets the columns and their gaps fit 90% of the window
    /// width, and the rows 90% of its height, capped at imgsMaxSizeBase and turned into a zoom.
    /// E.g. window 500x400, 4 columns, 3 rows, gaps 10: (450-30)/4=105 and (360-20)/3≈113.3 give
    /// 105, capped to 90; with imgsSizeBase 80 the limit is 1.125, lowered further if zoomMax is
    /// smaller.
    /// </summary>
    void CalcZoomMax(){
        float wW=panelWinRect.rect.width*0.9f;
        float hH=panelWinRect.rect.height*0.9f;
        float z0=(wW-(colsAnswrs-1)*imgsSpaceHoriz)/(colsAnswrs);
        float z1=(hH-(rowsAnswrs-1)*imgsSpaceVert)/(rowsAnswrs);
        float zTot=z0<z1 ? z0 : z1;
        if(zTot>imgsMaxSizeBase) {
            zTot=imgsMaxSizeBase;
        }

        float zoomLimit=zTot/imgsSizeBase;
        if(zoomLimit>zoomMax) {
            zoomLimit=zoomMax;
        }
        if(zoomActual>zoomLimit) {
            zoomActual=zoomLimit;
        }
        // zoomMin is applied last, so it wins when the window is too small for it.
        if(zoomActual<zoomMin) {
            zoomActual=zoomMin;
        }
    }

    public void SetZoom(float nuevoZoom){
        // Requests above zoomMax are ignored; an accepted value can still be lowered by
        // CalcZoomMax.
        if(nuevoZoom>zoomMax||zoomActual<zoomMin)
        {
            return;
        }

        pageSupervisor.Clean();
        zoomActual=nuevoZoom;
        CalcZoomMax();
        imgsWidth=zoomActual*imgsSizeBase;
        imgsHeight=imgsWidth;
        
        anchoTot=colsAnswrs*imgsWidth+(colsAnswrs-1)*imgsSpaceHoriz;
        altoTot=rowsAnswrs*imgsHeight+(rowsAnswrs-1)*imgsSpaceVert;
        panelRect.sizeDelta=new Vector2(panelRect.sizeDelta.x,altoTot);
        RecalcScreenPos(false);
        float deltaX=imgsWidth+imgsSpaceHoriz;
        float deltaY=imgsHeight+imgsSpaceVert;
        // With a 500-wide window and 4 cells of 90 plus 3 gaps of 10, anchoTot is 390 and the
        // first cell starts at 55; cell (row 1, column 2) then sits at (255, -100).
        deltaXinic=0.5f*(panelWinRect.rect.width-anchoTot);
        int ikk=0;
        for(int i=0;i<rowsAnswrs;i++)
        {
            for(int j=0;j<colsAnswrs;j++)
            {
                imagenesRect[ikk].anchoredPosition=new Vector2(deltaXinic+deltaX*j,-deltaY*i);
                imagenesRect[ikk].sizeDelta=new Vector2(imgsWidth,imgsHeight);
                ikk++;
            }
        }
        // The inner frame is the grid size plus margenMarcoInterior in each direction.
        marcoIntRect.sizeDelta=new Vector2(anchoTot+margenMarcoInterior,altoTot+margenMarcoInterior);
    }

    /// <summary>
    /// Same layout as SetZoom, but it starts from zoomStart with no upper check, leaving
    /// CalcZoomMax to clamp it.
    /// </summary>
    public void ReSetZoom(){
        pageSupervisor.Clean();
        RecalcScreenPos(false);
        zoomActual=zoomStart;
        CalcZoomMax();
        imgsWidth=zoomActual*imgsSizeBase;
        imgsHeight=imgsWidth;
        
        anchoTot=colsAnswrs*imgsWidth+(colsAnswrs-1)*imgsSpaceHoriz;
        altoTot=rowsAnswrs*imgsHeight+(rowsAnswrs-1)*imgsSpaceVert;

        panelRect.sizeDelta=new Vector2(panelRect.sizeDelta.x,altoTot);
        RecalcScreenPos(false);
        float deltaX=imgsWidth+imgsSpaceHoriz;
        float deltaY=imgsHeight+imgsSpaceVert;
        deltaXinic=0.5f*(panelWinRect.rect.width-anchoTot);

        int ikk=0;
        for(int i=0;i<rowsAnswrs;i++)
        {
            for(int j=0;j<colsAnswrs;j++)
            {
                imagenesRect[ikk].anchoredPosition=new Vector2(deltaXinic+deltaX*j,-deltaY*i);
                imagenesRect[ikk].sizeDelta=new Vector2(imgsWidth,imgsHeight);
                ikk++;
            }
        }
        marcoIntRect.sizeDelta=new Vector2(anchoTot+margenMarcoInterior,altoTot+margenMarcoInterior);
    }


    // AnswerQuestion ====================================
    // ***   CAMBIOS APARTIR DE MULTIVAR ***
    void ResetAnswerByInidice(int ix){
        // The symbol lives in the frame's first child.
        Image imgAnswr=imagenes[ix].transform.GetChild(0).GetComponent<Image>();
        // With no stored answers the placeholder is shown; otherwise gameAnswers is read at the
        // cell index, so it needs an entry for every cell.
        if(pgCtrlr.gameAnswers==null||(pgCtrlr.gameAnswers!=null&&pgCtrlr.gameAnswers.Length==0) )
        {
            imgAnswr.sprite=spriteQuestion;
            imgAnswr.color=Color.white;
        }else{
            SetSimbolo(imgAnswr, indiceToVar(ix), pgCtrlr.gameAnswers[ix].i, pgCtrlr.gameAnswers[ix].f);                
            // A startScale of -1 makes the pop start from the symbol's current scale and end at 1.
            StartCoroutine(DoReScaleImage(imgAnswr, simbolTimeAnimac, maxUserAnswerSimbolZoom, -1f, 1f));
        }
    }
    /// <summary>
    /// A negative variable index blanks the symbol.
    /// </summary>
    public void SetSimbolo(Image imgSimbolo, int qVar, int qValorI, int qValorF){
        if(qVar < 0 ) // la variable no existe
        {
            imgSimbolo.sprite=repoSprites.empty;
            return;
        }
        // For a simple variable, qValorI picks a sprite from the variable's refToRepoP set; an
        // out-of-range value shows answerEmpty, always untinted.
        bool sencilla = pgCtrlr.gvars[qVar].tipoVar == TipoVar.sencilla;
        if(sencilla){
            int refP=pgCtrlr.gvars[qVar].refToRepoP;
            if(qValorI>=pgCtrlr.gvars[qVar].numElements||qValorI<0) {
                imgSimbolo.sprite=repoSprites.answerEmpty;
            }else{
                imgSimbolo.sprite=repoSprites.gameSprites[refP].arraySprites[qValorI];
            }
            imgSimbolo.color=Color.white;
        }else{
            // A compound variable has a primary value qValorI and a secondary value qValorF. If
            // the primary is out of range, a valid secondary shows its sprite from the refToRepoC
            // set, otherwise answerEmpty. A valid primary takes its sprite from the refToRepoF
            // set, or the refToRepoP set when qValorF is invalid or refToRepoF is negative, and a
            // valid secondary tints it. E.g. qValorI 2 and qValorF -1 give sprite 2 of the
            // refToRepoP set in white.
            int refP=pgCtrlr.gvars[qVar].refToRepoF;
            int refNP=pgCtrlr.gvars[qVar].refToRepoP;
            int refNC=pgCtrlr.gvars[qVar].refToRepoC;
            int refF= qValorF<0 || refP<0 ? refNP : refP;
            int refColor= pgCtrlr.gvars[qVar].refToColorSecundario;
            if (qValorI<0 || qValorI>=pgCtrlr.gvars[qVar].numElements){
                if (qValorF<0 || qValorF>=pgCtrlr.gvars[qVar].numSecundarios){
                    imgSimbolo.sprite=repoSprites.answerEmpty;
                    imgSimbolo.color=Color.white;
                }else{
                    imgSimbolo.sprite=repoSprites.gameSprites[refNC].arraySprites[qValorF];
                    imgSimbolo.color=Color.white;
                }
            }else{
                imgSimbolo.sprite=repoSprites.gameSprites[refF].arraySprites[qValorI];
                if (qValorF<0 || qValorF>=pgCtrlr.gvars[qVar].numSecundarios){
                    imgSimbolo.color=Color.white;
                }else{
                    imgSimbolo.color=repoColors.colorsColections[refColor].arrayColors[qValorF];
                }
            }
        }
    }
    // CAMBIOS APARTIR DE MULTIVAR
    // FIN AnswerQuestions ==================================== 
    //   FIN EVENTOS DE RESPUESTAS


    [ContextMenu("Reset Sprites Panel Answers")]
    public void ResetSpritesPanel(){
        // A grid with no cells leaves everything unchanged.
        numAnswrs=rowsAnswrs*colsAnswrs;
        if(numAnswrs<=0) {
            return;
        }
        CalcZoomMax();
        imgsWidth=zoomActual*imgsSizeBase;
        imgsHeight=imgsWidth;
        
        anchoTot=colsAnswrs*imgsWidth+(colsAnswrs-1)*imgsSpaceHoriz;
        altoTot=rowsAnswrs*imgsHeight+(rowsAnswrs-1)*imgsSpaceVert;

        panelRect.sizeDelta=new Vector2(panelRect.sizeDelta.x,altoTot);
        RecalcScreenPos(false);
        float deltaX=imgsWidth+imgsSpaceHoriz;
        float deltaY=imgsHeight+imgsSpaceVert;
        deltaXinic=0.5f*(panelWinRect.rect.width-anchoTot);
        int kk=0;
        for(int i=0;i<rowsAnswrs;i++)
        {
            for(int j=0;j<colsAnswrs;j++)
            {
                // Frames 0 to numAnswrs-1 are shown, placed and refilled, so there must be at
                // least rows*cols frames.
                imagenes[kk].gameObject.SetActive(true);
                imagenesRect[kk].anchoredPosition=new Vector2(deltaXinic+deltaX*j,-deltaY*i);
                imagenesRect[kk].sizeDelta=new Vector2(imgsWidth,imgsHeight);
                ResetAnswerByInidice(kk);
                kk++;
            }
        }
        // Frames beyond the grid stay in the arrays but are hidden.
        for(int i=numAnswrs;i<maxAnswerMarcos;i++)
        {
            imagenes[i].gameObject.SetActive(false);
        }
        // Runs after the answers so frame sprites and colours cover the cells just shown.
        SetSpritesMarco();
        marcoIntRect.sizeDelta=new Vector2(anchoTot+margenMarcoInterior,altoTot+margenMarcoInterior);
    }

    public void InicGame(){
        // Reads the grid shape from the game definition, lays it out at zoomStart, then refreshes
        // symbols and frame colours.
        tipoAnswrColRow=pgCtrlr.gamedef.tipoAnswrs;
        rowsAnswrs=pgCtrlr.gamedef.numRows;
        colsAnswrs=pgCtrlr.gamedef.numCols;
        numAnswrs=rowsAnswrs*rowsAnswrs;
        colorMarcos=repoColors.colorsColections[pgCtrlr.colorVarsSchema].arrayColors;     
        ReSetZoom();
        ResetSpritesPanel();
    }

    Color VarToColor(int ix) {
        // Index 5 with 3 columns is row 1, column 2, so the colour index is 1 for per-row layouts
        // and 2 otherwise; one-row layouts always use colour 0.
        if(tipoAnswrColRow == TipoAnswers.unaFila) return colorMarcos[0];
        if(tipoAnswrColRow == TipoAnswers.xRrows)
            return colorMarcos[indiceToRow(ix)];
        else
            return colorMarcos[indiceToCol(ix)];
    }

    int indiceToVar(int qIx) {
        // Same choice as VarToColor, giving the index of the variable whose value the cell shows.
        if(tipoAnswrColRow == TipoAnswers.unaFila) return 0;
        if(tipoAnswrColRow == TipoAnswers.xRrows)
            return indiceToRow(qIx);
        else
            return indiceToCol(qIx);
    }
    
    int indiceToRow(int qIx){
        // Integer division already drops the fraction, so this is the row of a row-major index.
        return Mathf.FloorToInt(qIx/colsAnswrs);
    }

    int indiceToCol(int qIx){
        int ky=Mathf.FloorToInt(qIx/colsAnswrs);
        // The column is what remains after removing whole rows: index 7 with 3 columns gives row
        // 2, column 1.
        return qIx-ky*colsAnswrs;
    }

    /// <summary>
    /// Two phases of timeToFill seconds each, timed with Time.time and stepping at end of frame:
    /// the first eases from startScale up to maxScale on a sine curve, the second eases back down
    /// to toScale on a cosine curve, then the scale is set exactly. A negative toScale becomes 1;
    /// with 0.2 and 1.5 the pop lasts about 0.4 s.
    /// </summary>
    IEnumerator DoReScaleImage(Image img, float timeToFill, float maxScale, float startScale, float toScale)
    {
        RectTransform rectSimbolo=img.GetComponent<RectTransform>();
        
        if(startScale < 0)
            startScale = rectSimbolo.localScale.x;
        else
            rectSimbolo.localScale=(new Vector3(startScale,startScale,startScale));
        if(toScale < 0) toScale = 1;
        float duration = timeToFill;
        float starttime = Time.time;
        float factor = 0;
         
        while((Time.time - starttime) <= duration)
        {
        float ctime = Time.time - starttime;
        float t = ctime/duration;
        factor = Mathf.Lerp(startScale, maxScale, Mathf.Sin(t*Mathf.PI/2));
        rectSimbolo.localScale=(new Vector3(factor,factor,factor));
        yield return new WaitForEndOfFrame();
        }
        
        starttime= Time.time;
        while((Time.time - starttime) <= duration)
        {
            float ctime = Time.time - starttime;
            float t = ctime/duration;
            // At t=0 the cosine is 1, giving maxScale; at t=1 it is 0, giving toScale.
            factor = Mathf.Lerp(toScale,maxScale, Mathf.Cos(t*Mathf.PI/2));
            rectSimbolo.localScale=(new Vector3(factor,factor,factor));
            yield return new WaitForEndOfFrame();
        }
        rectSimbolo.localScale=(new Vector3(toScale,toScale,toScale));
    }

}
