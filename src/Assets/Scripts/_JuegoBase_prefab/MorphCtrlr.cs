/*
 * Cuts a texture into a numRows × numCols grid of UI Images and stores a start layout and an end
 * layout (anchored positions and sizes) for each of two orientations, chosen by player.isVertical.
 * It then animates the pieces between those layouts. Editor context-menu helpers either build the
 * images from the texture or collect existing children into limages/rtimages. The Save helpers
 * record the current layout into the start (…0) or end (…1) arrays. Start0AnimIn and StartAnimOut
 * snap to one layout, lerp positions along a curve each frame, then snap to the other layout. The
 * layout arrays are indexed in parallel with rtimages, so each must hold at least rtimages.Length
 * entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MorphCtrlr : MonoBehaviour {

    public naveCtrlr player;
    public AudioClip clipIn;
    public AudioClip clipOut;

    /// <summary>
    /// rtimages and limages are filled together and share indices; the animations and layout
    /// helpers read only rtimages.
    /// </summary>
    public RectTransform[] rtimages;    //array de RectTf de las imagenes
    public Image[] limages;             //array de imagenes

    [Space(10)]
    public Texture2D txtrOrigen;        //textura desde donde sacaremos las imagenes
    public Transform tPanelMim1;        //Panel (parent) donde ubicaremos los mims
    public Image mim1_base;             //imagen que servira de base para instanciar el resto 
    public Image imReferencia;
    /// <summary>
    /// When true and imReferencia is set, piece sizes are scaled so the whole grid fits
    /// imReferencia's rect instead of the texture's pixel size.
    /// </summary>
    public bool adjustScaleToImRef = false;

    [Space(10)]
    //ITEM0
    public Vector2[] lposVr;       //lista de posiciones mode V, mode H
    public Vector2[] lsizeVr;      
    public Vector2[] lposHr;      
    public Vector2[] lsizeHr;     
    
    [Space(10)]
    public Vector2[] lposH0;       //lista de posiciones mode V, mode H
    public Vector2[] lposV0;       
    public Vector2[] lsizeH0;      
    public Vector2[] lsizeV0;      
    
    [Space(10)]
    public Vector2[] lposH1;       
    public Vector2[] lposV1;       
    public Vector2[] lsizeH1;      
    public Vector2[] lsizeV1;      

    [Space(10)]
    public string imgsPrefix = "Image_";
    public int numRows = 5;
    public int numCols = 5;

    [Space(10)]
    public AnimationCurve ac = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acOut = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float timeToAnim = 1.0f;

    public float distancia1 = 100f; //usada para explode images
    public float distancia2 = 100f;
    public Vector2 posicExplode = Vector2.zero ; 


    [ContextMenu("Start 0 Anim In ")]
    public void Start0AnimIn(){
        
        // Stopping any running animation first keeps two coroutines from writing the same
        // positions; GetInicio then snaps positions and sizes to the start layout so the lerp
        // begins from a known state.
        StopAllCoroutines();
        GetInicio();
        StartCoroutine(DoAnimIn0());
    }

    [ContextMenu("Start 0 Anim Out")]
    public void StartAnimOut(){
        // Activating first is needed because a coroutine cannot be started on an inactive
        // GameObject.
        gameObject.SetActive(true);

        StopAllCoroutines();
        GetFin();
        StartCoroutine(DoAnimOut());
    }

    IEnumerator DoAnimIn0(){
        // Orientation is read once when the animation starts; a change of player.isVertical
        // mid-animation is not seen until the next call.
        Vector2[] lposIni = player.isVertical ? lposV0 : lposH0;
        Vector2[] lposFin = player.isVertical ? lposV1 : lposH1;
        
        float duration = timeToAnim;
        float starttime = Time.time;
        int ll  = rtimages.Length;

        if(clipIn != null){     player.PlayAudioHud(clipIn);   }   //reproducimos Sonido

        // Only positions are interpolated here; sizes change only at the snaps before and after
        // the loop.
        while(true){
            float ctime = Time.time - starttime;
            if(ctime > duration) { break; }
            float porc = ctime / duration;
            float factor = ac.Evaluate(porc);   
            for(int i = 0; i < ll ; i++ ) {
                rtimages[i].anchoredPosition = Vector2.Lerp(lposIni[i], lposFin[i], factor);
            }
            // WaitForSeconds(0) resumes on a later frame, so each pass of the loop draws one frame
            // of the animation.
            yield return new WaitForSeconds(0);
        }
        // The loop exits on the first frame past duration, so the last drawn factor is usually
        // below 1; this snap puts every image exactly on the end layout, sizes included.
        GetFin();
    }

    IEnumerator DoAnimOut(){
        Vector2[] lposIni = player.isVertical ? lposV0 : lposH0;
        Vector2[] lposFin = player.isVertical ? lposV1 : lposH1;
        
        float duration = timeToAnim;
        float starttime = Time.time;
        int ll  = rtimages.Length;

        if(clipOut != null){     player.PlayAudioHud(clipOut);   }   //reproducimos Sonido

        while(true){
            float ctime = Time.time - starttime;
            if(ctime > duration) { break; }
            float porc = ctime / duration;
            float factor = acOut.Evaluate(porc);   
            for(int i = 0; i < ll ; i++ ) {
                // Lerps from the end layout back to the start layout, the reverse of DoAnimIn0,
                // using the same position arrays.
                rtimages[i].anchoredPosition = Vector2.Lerp(lposFin[i], lposIni[i], factor);
            }
            yield return new WaitForSeconds(0);
        }
        // Snaps positions and sizes back to the start layout after the last partial frame.
        GetInicio();
        yield return new WaitForSeconds(0);
    }

    //**********************************************************************************************
    //************* HELPERS ************************************************************************
    [ContextMenu("Create Images from Texture")]
    void CreteSpritesFromTexture(){
        if(txtrOrigen == null){  
            Debug.Log("CreteSpritesFromTexture >> null");
            return; 
        }
        int numImg  = numRows * numCols;
        int texH    = txtrOrigen.height;
        int texW    = txtrOrigen.width;

        Debug.Log("CreteSpritesFromTexture >>  tH= " + texH + "    tW= " + texW);

        // Example: a 500×400 texture split into 5 rows and 5 columns gives spW = 100 and spH = 80;
        // integer division leaves any leftover pixels unused at the right and bottom edges.
        int spH     = texH / numRows;
        int spW     = texW / numCols; 

        Debug.Log("CreteSpritesFromTexture >>  spH= " + spH + "    spW= " + spW);

		int imH	= spH;
		int imW	= spW;
        if(imReferencia != null && adjustScaleToImRef){
			int refH	= Mathf.FloorToInt( imReferencia.rectTransform.rect.height );
			int refW	= Mathf.FloorToInt( imReferencia.rectTransform.rect.width);
			// Multiplying before dividing keeps integer precision: spH 80, a reference 200 high
			// and texH 400 give imH = 80*200/400 = 40, so five rows fill the reference's height.
			imH		= spH * refH / texH;
			imW		= spW * refW / texW;
		}
        // Old clones are removed before the arrays are reallocated, leaving only the template
        // under the panel.
        DeleteMims(tPanelMim1, mim1_base);
        limages = new Image[numImg];
        rtimages = new RectTransform[numImg];

        //***** Crear  Image  (mim1_base -> 0 + SerieMims)
        for(int iRow=0; iRow < numRows; iRow++){
            for(int iCol=0; iCol < numCols; iCol++){
                // ix is row-major: row 1, column 2 in a 5-column grid gives 7.
                int ix = iRow * numCols + iCol;
                int offsetX = iCol * spW;
                // Texture rects start at the bottom-left, so row 0 is taken from the top strip:
                // with texH 400 and spH 80, row 0 uses y 320..400 and row 4 uses y 0..80.
                int offsetY = texH - spH - (iRow * spH);
                Rect rect   = new Rect(offsetX, offsetY , spW, spH);

                // Pivot at the sprite's center, 100 pixels per unit.
                Sprite sp = Sprite.Create(
                    txtrOrigen,
                    rect, 
                    new Vector2(0.5f, 0.5f),
                    100
                );


                CreateMimImg(
                    tPanelMim1, mim1_base,
                    sp,    
                    limages, rtimages,
                    ix, imH, imW,
                    iRow, iCol, numRows, numCols
                );
            }
        }
    }

    [ContextMenu("Delete Mims1")]
    void DeleteMims1(){
        DeleteMims( tPanelMim1,   mim1_base);
    }

    void DeleteMims(Transform panelParent, Image imTemplate){
        // Destroy cannot be used in edit mode, so DestroyImmediate is chosen when the game is not
        // playing.
        bool ED = !Application.isPlaying;

        //1) BUS CAR LOS MIM1 (Son childs del PanelParent y no son el mim0 (clonador)
        List<Transform> lchilds = new List<Transform>();

        int num = panelParent.childCount;
        for(int i =0; i < num ; i++){
            var ch =  panelParent.GetChild(i);
            // Every direct child except the template is removed, whatever its name.
            if( !ch.Equals(imTemplate.transform) ){ 
                lchilds.Add(ch); 
            }
        }

        
        int numToDel = lchilds.Count;
        for(int i=0;i < numToDel; i++ ){
            if(ED)  DestroyImmediate(  lchilds[i].gameObject );
            else    Destroy( lchilds[i].gameObject );
        }

        lchilds = null;
    }

    void CreateMimImg(
        Transform panelParent, Image imTemplate, Sprite sp,                         //los componentes 
        Image[] imArr, RectTransform[] imRts, int ix, int imH, int imW,                  //indice en los Arrays y el tamano de las imagenes
        int imRow, int imCol, int maxRows, int maxCols                              //la posicion en la matriz
        ){
        
        // Index 0 reuses the template object itself, so the template becomes the first grid piece
        // and DeleteMims keeps it; every other piece is a clone of it.
        Image im    = ix == 0 ? imTemplate : Instantiate(imTemplate);               //la imagen
        // With worldPositionStays false, the local values set next are taken as they are instead
        // of keeping the world position.
        im.transform.SetParent(panelParent, false);
        im.transform.localPosition      = Vector3.zero;
        im.transform.localEulerAngles   = Vector3.zero;
        im.sprite                   = sp;
        im.rectTransform.sizeDelta  = new Vector2(imW, imH);

        //la posicion respecto al centro es 
        // px = - (NC - 1) * SP / 2  + iCol * SP
        // py =  (NR - 1) * SP / 2  - iRow * SP
        int px  = -(maxCols-1) * imW / 2  +  imCol * imW;
        // py decreases from the top row downward, mirroring px.
        int py  =  (maxRows-1) * imH / 2  -  imRow * imH;
        im.rectTransform.anchoredPosition = new Vector2(px, py);


        //ADD A ARRAYS
        int maxArr  = imArr != null ? imArr.Length : 0;
        // A piece whose index falls outside the arrays is still created and placed but not
        // recorded.
        if(ix >= 0 && ix < maxArr ){
            imArr[ix] = im;
            imRts[ix] = im.rectTransform;
        }
    }

    [ContextMenu("Read Images Array")]
    void ReadImagesArray(){

        //buscar los hijos que son imagenes y empiezan con imgsPrefix
        int childs = 0;
        // Two passes: the first counts matching direct children so the arrays get the exact size,
        // the second fills them in sibling order.
        for(int i=0;i<transform.childCount;i++){
            if (transform.GetChild(i).name.StartsWith(imgsPrefix)){    childs++;  }
        }
        // With no match, the existing arrays are left as they were.
        if(childs <= 0) {   return;     }

        limages     = new Image[childs];
        rtimages    = new RectTransform[childs];
        //asginar 
        int ii = 0;
        for(int i=0;i<transform.childCount;i++){
            if (transform.GetChild(i).name.StartsWith(imgsPrefix)){    
                limages[ii]    = transform.GetChild(i).GetComponent<Image>();
                rtimages[ii]    = transform.GetChild(i).GetComponent<RectTransform>();
                ii++;
            }
        }
    }

    [ContextMenu("Save Images Inicio")]
    void SaveEsc0(){
        // Stores the current layout in the vertical or horizontal start arrays according to
        // player.isVertical at the time of the call, so each orientation has to be saved
        // separately with the player set to it.
        int num = rtimages.Length;     
        if(player.isVertical){
            lposV0      = new Vector2[num];
            lsizeV0   = new Vector2[num];
            for(int i=0;i<num;i++){
                lposV0[i] = rtimages[i].anchoredPosition;
                lsizeV0[i] = rtimages[i].sizeDelta;
            }
        }else{
            lposH0      = new Vector2[num];
            lsizeH0   = new Vector2[num];
            for(int i=0;i<num;i++){
                lposH0[i] = rtimages[i].anchoredPosition;
                lsizeH0[i] = rtimages[i].sizeDelta;
            }
        }
    }

    [ContextMenu("Save Images Fin")]
    void SaveEsc1(){
        // End-layout counterpart of SaveEsc0; the in-animation moves toward these arrays and the
        // out-animation starts from them.
        int num = rtimages.Length;     
        if(player.isVertical){
            lposV1      = new Vector2[num];
            lsizeV1   = new Vector2[num];
            for(int i=0;i<num;i++){
                lposV1[i] = rtimages[i].anchoredPosition;
                lsizeV1[i] = rtimages[i].sizeDelta;
            }
        }else{
            lposH1      = new Vector2[num];
            lsizeH1   = new Vector2[num];
            for(int i=0;i<num;i++){
                lposH1[i] = rtimages[i].anchoredPosition;
                lsizeH1[i] = rtimages[i].sizeDelta;
            }
        }
    }


    [ContextMenu("Get Images Inicio")]
    void GetInicio(){
        // Applies both position and size, reading as many entries as rtimages holds.
        int num = rtimages.Length;  
        if(player.isVertical){
           for(int i =0; i<num ; i++){
               rtimages[i].anchoredPosition = lposV0[i];
               rtimages[i].sizeDelta        = lsizeV0[i];
           }
        }else{
            for(int i =0; i<num ; i++){
               rtimages[i].anchoredPosition = lposH0[i];
               rtimages[i].sizeDelta        = lsizeH0[i];
           }
        }
    }

    [ContextMenu("Get Images Fin")]
    void GetFin(){
        int num = rtimages.Length;  
        if(player.isVertical){
           for(int i =0; i<num ; i++){
               rtimages[i].anchoredPosition = lposV1[i];
               rtimages[i].sizeDelta        = lsizeV1[i];
           }
        }else{
            for(int i =0; i<num ; i++){
               rtimages[i].anchoredPosition = lposH1[i];
               rtimages[i].sizeDelta        = lsizeH1[i];
           }
        }
    }

    [ContextMenu("Explode Images")]
    void ExplodeImgs(){
        // Each image moves along the line from posicExplode through it; an image exactly at
        // posicExplode gets a zero direction and stays put. Random.Range picks a new distance per
        // image, e.g. 50 and 150 move each piece between 50 and 150 units outward.
        int num = rtimages.Length;  
        for(int i =0; i<num ; i++){
            Vector2 po = rtimages[i].anchoredPosition;
            Vector2 vv = (po - posicExplode).normalized;
            Vector2 px = po + vv * Random.Range(distancia1, distancia2);
            rtimages[i].anchoredPosition = px;
        }
    }

}
