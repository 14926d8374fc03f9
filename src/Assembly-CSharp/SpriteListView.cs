/*
 * Lays out a vertical, scrollable column of answer images for one slot of a game page.
 * InicListView finds the image and separator children under the viewport's first child by name
 * prefix. InicGame stores size and zoom values, and UpdateSprites then places, sizes and fills
 * those images from a sprite repository, followed by one trailing question image. UpdateListBox
 * sizes the scroll box from the page controller's layout values and shrinks it when the list is
 * shorter than the space available. Clicks report the chosen index to the answer controller and
 * play a pulse or wobble animation, and WaitScrollToItem animates scrolling so an item comes into
 * view. InicListView has to run before the layout methods, because they use the arrays and rects
 * it fills.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SpriteListView : MonoBehaviour
{
  /// <summary>
  /// Index of this list's slot. It picks the slot entry in the page's game definition for the
  /// highlight colour, and it is passed to the answer controller on clicks.
  /// </summary>
  public int ixSlv;
    /// <summary>
    /// Paquetes de sprites
    /// </summary>
  public RepoSprite repoSprites;

  public GameObject goEventsSys;

  public ScrollRect scroll;

  public PgCtrlrGame1 pageCtrlr;
  public PgSupervisor pageSupervisor;

  public PanelAnswerCtrlr answrCtrlr;
    
    [Space(10)]
    public int repoSpriteIx;
    /// <summary>
    /// Sprite set taken from the chosen repository entry. Its first maxElements entries fill the
    /// answer images.
    /// </summary>
    public UnityEngine.Sprite[] sprites;

    /// <summary>
    /// Number of real answer images. The image at this index holds spriteQuestion instead.
    /// </summary>
    public int maxElements;

    /// <summary>
    /// Set by InicGame to maxElements + 1, which counts the answers plus the question image. It
    /// drives the content height, and images from this index on are hidden.
    /// </summary>
    public int maxSprites;

    /// <summary>
    /// La imagen INTERROGANTE
    /// </summary>
    public UnityEngine.Sprite spriteQuestion;

  [Space(10)]
  public string imgsPrefix="img";

  /// <summary>
    /// Las 7 imagenes + 1 INTERROGANTE
    /// </summary>
    public UnityEngine.UI.Image[] imagenes;
    public UnityEngine.RectTransform[] imagenesRects;

    public UnityEngine.UI.Image[] separadores;
    public UnityEngine.RectTransform[] separadoresRect;

    /// <summary>
    /// Count of container children whose names start with imgsPrefix. The separator arrays get the
    /// same length.
    /// </summary>
    public int numChildImagenes;
    [Space(10)]
  /// <summary>
    /// Los paddres (parents) precisos para calcular la posicion en pantalla
    /// a lo largo de la transformacion en el arbol de unity
    /// </summary>
  public RectTransform[] ancestorsRects;
  /// <summary>
    /// Canvas transform
    /// </summary>
  public RectTransform canvastRect;

  public RectTransform scrollRect;
  /// <summary>
    /// Limite del frame que hace de mascara de todo el bloque ("marco" y "arrow")
    /// </summary>
  public RectTransform viewportRect;

  public RectTransform contentRect;

  [Space(10)]
  /// <summary>
    /// Distancia en unidades de Viewport desde su esquina 
    /// superior izquierda hasta la esquina superior izquierda 
    /// de la region de scroll
    /// </summary>
  public float margenTop;
  /// <summary>
  /// Viewport height left below margenTop, recomputed by UpdateListBox.
  /// </summary>
  public float margenBottom;
  
  /// <summary>
  /// Multiplier on imgSizeBase. imgSize is recomputed as imgSizeBase * zoomActual whenever the
  /// sprites or the screen position are refreshed.
  /// </summary>
  public float zoomActual=1f;

  public float imgSizeBase = 100f;
    public float imgSize = 100f;

  /// <summary>
  /// Vertical step from one item to the next: image size plus a spacing delta.
  /// </summary>
  public float sizeElement = 110f;

  public float frameWidth = 124f;
  /// <summary>
  /// InicGame stores these deltas, but the size recalculations read the page controller's deltas
  /// instead.
  /// </summary>
  public float sizeElementDelta = 10f;
  public float frameWidthDelta = 24f;

  public float deltaMaxToBeClick=2f;
  
  [Space(10)]
  public SnapDirection direction = SnapDirection.Vertical;
  
  [Space(10)]
  public string separadoresPrefix="sep";
  public float maxUserAnswerSimbolZoom=1.5f;
  public float simbolTimeAnimac=0.2f;
  public float simbolRotTimeAnimac=0.1f;
  public float simbolRotAnimLeft=15f;
  public float simbolRotAnimRight=-15f;

  private float StartScrollPos;

  /// <summary>
  /// Unity calls Reset when the component is added or reset in the editor. It picks up the sibling
  /// ScrollRect if none is assigned.
  /// </summary>
  public void Reset()
  {
    if (scroll == null)
    {
      scroll = GetComponent<ScrollRect>();
    }
  }

  /// <summary>
  /// Sets the scroll box's vertical position and its height. The default height is pageH -
  /// marginBotH + slvPosY. Unless the page asks for a maximal box, a list whose total item height
  /// (sizeElement * maxSprites) fits inside that height minus both margins shrinks the box. For
  /// example, with sizeElement 110, maxSprites 4, margins 10 and 20 and a height of 800: 440 &lt;
  /// 770, so the height becomes 440 - 20 - 10 = 410.
  /// </summary>
  private void UpdateListBox()
  {
    // margenTop is the viewport's vertical offset inside the box, so margenTop + margenBottom
    // always equals the viewport's height delta.
    margenTop=viewportRect.anchoredPosition.y;
    margenBottom=viewportRect.sizeDelta.y-margenTop;

    float pageH=pageCtrlr.pageH;
    float marginBotH=pageCtrlr.marginBotH;

    float slvY=pageCtrlr.slvPosY;
    float slvSizeV=pageH-marginBotH+slvY;

    // Only the vertical position changes; the horizontal anchor offset is kept.
    scrollRect.anchoredPosition=new Vector2(scrollRect.anchoredPosition.x, slvY);
    if(!pageCtrlr.slvsBoxMax)
    {
      float sboxVertMaskLen=sizeElement * maxSprites;
      if(sboxVertMaskLen < (slvSizeV - margenBottom-margenTop))
      {
        float margSlv=sboxVertMaskLen - margenBottom-margenTop;
        if(margSlv<slvSizeV)
        {
          slvSizeV=margSlv;
        }

      }
    }
    // The width follows frameWidth, so the box widens and narrows with zoom.
    scrollRect.sizeDelta=new Vector2(frameWidth, slvSizeV);


  }

  /// <summary>
    /// Coloca en su sitio los check y questions en su sitio
    /// iniciales
    /// </summary>
  [ContextMenu("Inic List View Containers")]
  public void InicListView()
  {
    // The question image comes from the repository's empty-answer sprite. Without a repository,
    // the sprite assigned earlier stays in place.
    if(repoSprites==null)
    {
      Debug.Log("Hay que activar RepoSprite o el spriteQuestion no se actualizara");
    }
    else
    {
      spriteQuestion=repoSprites.answerEmpty;
    }

    if (scroll == null)
    {
      scroll = GetComponent<ScrollRect>();
    }

    // The expected hierarchy is this object, then the viewport as its first child, then the
    // content container as the viewport's first child. If either level is missing, the method
    // returns before touching any array.
    if(transform.childCount<1)
    {
      return;
    }
    if(transform.GetChild(0).childCount<1)
    {
      return;
    }
    Transform container=transform.GetChild(0).GetChild(0);

    scrollRect=base.GetComponent<RectTransform>();
    viewportRect=transform.GetChild(0).GetComponent<RectTransform>();
    contentRect=container.GetComponent<RectTransform>();

    // Makes two passes over the container. The first counts matching children so the arrays can be
    // sized exactly. The second fills them in child order, so image i is the i-th child with the
    // prefix.
    numChildImagenes=0;
    int lenContainer=container.childCount;
    for(int i=0; i<lenContainer; i++)
    {
      if(container.GetChild(i).name.StartsWith(imgsPrefix))
      {
        numChildImagenes++;
      }
    }
    // If no images are found, the old arrays are kept and the list box is not resized.
    if(numChildImagenes==0)
    {
      return;
    }
    imagenes=new Image[numChildImagenes];
    imagenesRects=new RectTransform[numChildImagenes];
    int ci=0;
    for(int i=0; i<lenContainer; i++)
    {
      if(container.GetChild(i).name.StartsWith(imgsPrefix))
      {
        imagenes[ci]=container.GetChild(i).GetComponent<Image>();
        imagenesRects[ci]=container.GetChild(i).GetComponent<RectTransform>();
        ci++;
      }
    }

    // Separators are stored in child order, so separator i goes with image i. The separator arrays
    // have the same length as the image arrays.
    separadores=new Image[numChildImagenes];
    separadoresRect=new RectTransform[numChildImagenes];
    ci=0;
    for(int i=0; i<lenContainer; i++)
    {
      if(container.GetChild(i).name.StartsWith(separadoresPrefix))
      {
        separadores[ci]=container.GetChild(i).GetComponent<Image>();
        separadoresRect[ci]=container.GetChild(i).GetComponent<RectTransform>();
        ci++;
      }
    }

    UpdateListBox();
  }

  /// <summary>
    /// Recalcula los tamaños de los elementos y la caja de la lista
    /// </summary>
  [ContextMenu("Recalc Screen Pos")]
  public void RecalcScreenPos()
  {
    int lenParents=ancestorsRects!=null?ancestorsRects.Length:0;

    float acumPosY=scrollRect.anchoredPosition.y;
    
    if(lenParents>0)
    {
      for(int i=0; i<lenParents; i++)
      {
        if(ancestorsRects[i]!=null)
        {
          acumPosY+=ancestorsRects[i].anchoredPosition.y;
        }


      }
    }

    // Sizes use the page controller's current deltas, so changing them there takes effect on the
    // next recalculation.
    imgSize=imgSizeBase*zoomActual;
    sizeElement=imgSize+pageCtrlr.slvDeltaSizeElement;
    frameWidth=imgSize+pageCtrlr.slvDeltaFrameWidth;
    UpdateListBox();

  }
  
  [ContextMenu("Update Sprites")]
  public void UpdateSprites()
  {
    if(repoSprites==null)
    {
      Debug.Log("Hay que activar RepoSprite");
      return;
    }
    // An out-of-range repository index leaves the current images untouched.
    if(repoSpriteIx<0 || repoSpriteIx>=repoSprites.gameSprites.Length)
    {
      return;
    }

    imgSize=imgSizeBase*zoomActual;
    sizeElement=imgSize+pageCtrlr.slvDeltaSizeElement;
    frameWidth=imgSize+pageCtrlr.slvDeltaFrameWidth;

    sprites=repoSprites.gameSprites[repoSpriteIx].arraySprites;

    Color colorHighlight;

    // The hover colour is the slot's variable colour when highlight colouring is on, except when
    // the panel forbids colouring while the player is in d-pad mode. In every other case the
    // panel's neutral highlight colour is used.
    bool colorear=answrCtrlr.panelGameCtrlr.seleccHiColor;
    if(    answrCtrlr.panelGameCtrlr.forceNoColorSlvssSiDpad 
        && answrCtrlr.player.modeDpad)
    {
      colorear=false;
    }

    // The colour index is the slot's refToVar from the game definition, looked up in the
    // collection chosen by colorVarsSchema.
    Color colorVar=pageCtrlr.repoColors.colorsColections[pageCtrlr.colorVarsSchema]
                            .arrayColors[pageCtrlr.gamedef.gameslvs[ixSlv].refToVar];
    if(colorear)
    {
      colorHighlight=colorVar;
    }
    else
    {
      colorHighlight=answrCtrlr.panelGameCtrlr.seleccHiNoColor;
    }


    // Each answer image i sits 5 units below its item's top, at y = -5 - sizeElement*i, and its
    // separator sits at the item's bottom edge, -sizeElement*(i+1). For example, sizeElement 110
    // and i = 2 put the image at -225 and the separator at -330. sprites needs at least
    // maxElements entries, and the image and separator arrays need more than maxElements.
    for(int i=0; i<maxElements; i++)
    {
      imagenesRects[i].anchoredPosition=new Vector2(0, -5 -sizeElement*i);
      imagenesRects[i].sizeDelta=new Vector2(imgSize, imgSize);
      imagenes[i].sprite=sprites[i];
      imagenes[i].gameObject.SetActive(true);
      // ColorBlock is a struct, so it is copied, changed and assigned back for the button to use
      // the new hover colour.
      Button bt=imagenes[i].transform.GetComponent<Button>();
      ColorBlock cb=bt.colors;
      cb.highlightedColor=colorHighlight;
      bt.colors=cb;

      separadoresRect[i].anchoredPosition=new Vector2(separadoresRect[i].anchoredPosition.x, -sizeElement*(i+1));
      separadores[i].gameObject.SetActive(true);
    }

    // The slot after the answers holds the question sprite and is laid out and coloured the same
    // way.
    imagenesRects[maxElements].anchoredPosition=new Vector2(0, -5 -sizeElement*maxElements);
    imagenesRects[maxElements].sizeDelta=new Vector2(imgSize, imgSize);
    imagenes[maxElements].sprite=spriteQuestion;
    imagenes[maxElements].gameObject.SetActive(true);
    Button bt2=imagenes[maxElements].transform.GetComponent<Button>();
    ColorBlock cb2=bt2.colors;
    cb2.highlightedColor=colorHighlight;
    bt2.colors=cb2;
    
    separadoresRect[maxElements].anchoredPosition=new Vector2(separadoresRect[maxElements].anchoredPosition.x, -sizeElement*(maxElements+1));
    separadores[maxElements].gameObject.SetActive(true);

    // Children beyond the answers and the question image are hidden, so a previous game with more
    // items leaves nothing visible behind.
    for(int i=maxSprites; i<numChildImagenes; i++)
    {
      imagenes[i].gameObject.SetActive(false);
      separadores[i].gameObject.SetActive(false);
    }


    // The content height is exactly the height of all items, which sets how far the ScrollRect can
    // scroll. The width is one unit narrower than the frame.
    contentRect.sizeDelta=new Vector2(frameWidth-1, sizeElement * maxSprites );
    UpdateListBox();


  }

  /// <summary>
    /// Inicializa datos del componente para un nuevo juego
    /// siendo propio de este componente.
    /// </summary>
  /// <param name="imgBase"></param>
  /// <param name="deltaSize"></param>
  /// <param name="deltaFrame"></param>
    /// <param name="zoom"></param>
  public void InicGame(int repoIx,
                       int max, 
                       float imgBase,
                       float deltaSize,
                       float deltaFrame, 
                       float zoom,
                       bool recalcPos
                       )
  {
    // Stores the layout values and derives the sizes the same way UpdateSprites does. It then
    // resets the scroll before refreshing the images.
    zoomActual=zoom;

    imgSizeBase=imgBase;
    imgSize=imgBase*zoom;

    sizeElementDelta=deltaSize;
    frameWidthDelta=deltaFrame;

    sizeElement=imgSize+deltaSize;
    frameWidth=imgSize+deltaFrame;

    repoSpriteIx=repoIx;
    maxElements=max;
    // One extra slot for the question image.
    maxSprites=max+1;
    // A vertical normalized position of 1 is the top of the list in a ScrollRect.
    scroll.verticalNormalizedPosition=1;


      //forzar la recolocacion manual (normalmente en la primera llamada)

    if(recalcPos)
    {
      RecalcScreenPos();
    }

    UpdateSprites();
  }

  public void SetZoom(float nuevoZoom)
  {
    // UpdateSprites recomputes every size from the new zoom and lays out the box again.
    zoomActual=nuevoZoom;
    UpdateSprites();
    
  }

  public void OnClick(int ixSelecc)
  {

    // Clicks are ignored while the event-system object is inactive.
    if(!goEventsSys.activeSelf)
    {
      return;
    }

    // Valid indices run from 0 to maxElements inclusive, so the question image counts. A correct
    // check pulses the image from scale 1 up to maxUserAnswerSimbolZoom and back. A wrong one
    // plays the warning sound and wobbles the image. The answer is recorded in both cases.
    if(ixSelecc>=0 && ixSelecc<=maxElements)
    {
        if(answrCtrlr.IsSlvVarOk(ixSlv,ixSelecc))
        {
          StartCoroutine(DoReScaleImage(imagenes[ixSelecc],simbolTimeAnimac, maxUserAnswerSimbolZoom,1,1));
        }
        else
        {
          answrCtrlr.player.PlayAudioHud(answrCtrlr.player.warning);
          StartCoroutine(DoReRotImage(imagenes[ixSelecc],simbolRotTimeAnimac, simbolRotAnimLeft, simbolRotAnimRight));
        }
        answrCtrlr.SetUserAnswer( ixSlv,ixSelecc);

    }
  }

  public bool ItemEsVisible(int ix)
  {
    if(imagenesRects==null)
    {
      return false;
    }
    if(ix<0 || ix>=imagenesRects.Length)
    {
      return false;
    }
    // Compares the item's vertical span in the content's local space with the window the viewport
    // shows. The window's bottom moves from -contentHeight at normalized 0 to -viewportHeight at
    // normalized 1. For example, with content 1000, viewport 400 and normalized 0.5, the window
    // runs from -700 to -300, so an item whose top is at -250 is not visible.
    float contentHeight=contentRect.rect.height;
    float viewportHeight=viewportRect.rect.height;

    RectTransform rtelem=imagenesRects[ix];
    Transform telem=rtelem.transform;

    float upperBound= telem.localPosition.y;
    float lowerBound= upperBound - rtelem.rect.height;

    float lowerVisible=((contentHeight-viewportHeight)*scroll.normalizedPosition.y)-contentHeight;
    float upperVisible= lowerVisible+viewportHeight;

    if(upperBound>upperVisible)
    {
      return false;
    }
    if(lowerBound<lowerVisible)
    {
      return false;
    }
    return true;
  }

  public IEnumerator WaitScrollToItem(int ix)
  {
    if(imagenesRects!=null)
    {
      if(ix>=0 && ix<imagenesRects.Length)
      {
        float contentHeight=contentRect.rect.height;
        float viewportHeight=viewportRect.rect.height;

        RectTransform rtelem=imagenesRects[ix];
        Transform telem=rtelem.transform;

        // Scrolling down to an item leaves a third of its height as margin below it. Scrolling up
        // lines the item's top up with the window's top, with no margin.
        float scroll_margin_slv=rtelem.rect.height*0.33f;

        
        float upperBound= telem.localPosition.y;
        float lowerBound= upperBound - rtelem.rect.height;

        //Desde menos viewable a mas viewable
        float lowerVisible=((contentHeight-viewportHeight)*scroll.normalizedPosition.y)-contentHeight;
        float upperVisible= lowerVisible+viewportHeight;

        if(upperBound>upperVisible)
        {
          float desiredLowerBound=upperBound-viewportHeight;
          // Inverts the window formula to turn the wanted bottom edge into a normalized position.
          // For example, with content 1000 and viewport 400, an item top at -100 gives a wanted
          // bottom of -500, which becomes (-500+1000)/600 ≈ 0.83.
          float normalizedDesired=(desiredLowerBound+contentHeight)/(contentHeight-viewportHeight);
          // The calling coroutine resumes only after the scroll animation has finished.
          yield return StartCoroutine(SlvScroll(normalizedDesired));
        }
        else if(lowerBound<lowerVisible)
        {
          float desiredLowerBound=lowerBound-scroll_margin_slv;
          float normalizedDesired=(desiredLowerBound+contentHeight)/(contentHeight-viewportHeight);
          yield return StartCoroutine(SlvScroll(normalizedDesired));
        }

      }
    }
  }
  IEnumerator SlvScroll(float to)
  {
    float from=scroll.verticalNormalizedPosition;
    
    // A non-positive duration jumps straight to the target.
    float duration=pageCtrlr.pnlGameCtrlr.slvScrollDuration;
    if(duration<=0f)
      {
        scroll.verticalNormalizedPosition=to;
        
        yield break;
      }

    // Each frame, samples the panel's animation curve at elapsed/duration and lerps from the
    // starting position toward the target. The loop stops once the elapsed time passes the
    // duration.
    float starttime=Time.time;
    while(true)
    {

      float ctime=Time.time - starttime;
      if( ctime > duration )
        break;

      float t=ctime/duration;
      float factor=Mathf.Lerp(from,to, pageCtrlr.pnlGameCtrlr.acScroll.Evaluate(t));
      
      scroll.verticalNormalizedPosition=factor;

      // WaitForSeconds(0) yields and resumes on a later frame.
      yield return new WaitForSeconds(0);
    }

    
    
  }

  
  public IEnumerator DoReScaleImage(Image img, float timeToFill, float maxScale, float startScale, float toScale)
    {
      // Runs two phases of timeToFill seconds each: a sine-eased rise toward maxScale, then a
      // cosine-driven return, ending exactly at toScale. A negative startScale means start from
      // the current x scale, and a negative toScale means 1.
      RectTransform rectSimbolo=img.GetComponent<RectTransform>();
      if(startScale<0)
      {
        startScale=rectSimbolo.localScale.x;
      }
      else
      {
        rectSimbolo.localScale= new Vector3(startScale, startScale, startScale);
      }
      if(toScale<0)
      {
        toScale=1;
      }

      float duration=timeToFill;
      float starttime=Time.time;
      float factor=0;
      
      if(startScale<0)
      {
        startScale=0;
      }

      // The first phase starts partway through, in proportion to startScale/maxScale. For example,
      // startScale 1, maxScale 1.5 and duration 0.2 give inicTime ≈ 0.133, so about 0.067 s of the
      // rise remains.
      float inicTime=duration*(startScale/maxScale);
      
      while(true)
      {

        float ctime=inicTime + (Time.time - starttime);
        if( ctime  > duration )
          break;
        
        float t=ctime/duration;
        factor=Mathf.Lerp(startScale, maxScale, Mathf.Sin(t*Mathf.PI*.5f));
        rectSimbolo.localScale= new Vector3(factor, factor, factor);

        yield return new WaitForEndOfFrame();
      }

      starttime=Time.time;
      while(true)
      {
        
        float ctime=Time.time - starttime;
        if(ctime > duration )
          break;
        
        float t=ctime/duration;
        // The cosine falls from 1 to 0 over the phase, so the lerp moves from maxScale down to
        // toScale.
        factor=Mathf.Lerp(toScale, maxScale, Mathf.Cos(t*Mathf.PI*.5f));
        rectSimbolo.localScale= new Vector3(factor, factor, factor);

        yield return new WaitForEndOfFrame();
      }

      rectSimbolo.localScale= new Vector3(toScale, toScale, toScale);
    }

  IEnumerator DoReRotImage(Image img, float timeToAnim, float maxRotLeft, float maxRotRight)
    {
      // Runs three timed phases of timeToAnim seconds each. Each phase writes a z rotation from an
      // eased lerp between 0, maxRotLeft and maxRotRight, and the image is set back to 0 degrees
      // at the end.
      RectTransform rectSimbolo=img.GetComponent<RectTransform>();
      

      float duration=timeToAnim;
      float starttime=Time.time;
      float factor=0;
      
      while(true)
      {
        
        float ctime=Time.time - starttime;
        if( ctime  > duration )
          break;
        
        float t=ctime/duration;
        factor=Mathf.Lerp(0, maxRotLeft, Mathf.Sin(t*Mathf.PI*.5f));
        rectSimbolo.localEulerAngles= new Vector3(0, 0, factor);

        yield return new WaitForEndOfFrame();
      }

      starttime=Time.time;
      while(true)
      {
        
        float ctime=Time.time - starttime;
        if(ctime > duration )
          break;
        
        float t=ctime/duration;
        factor=Mathf.Lerp(maxRotLeft, maxRotRight, Mathf.Cos(t*Mathf.PI*.5f));
        rectSimbolo.localEulerAngles= new Vector3(0, 0, factor);

        yield return new WaitForEndOfFrame();
      }

      starttime=Time.time;
      while(true)
      {
        
        float ctime=Time.time - starttime;
        if(ctime > duration )
          break;
        
        float t=ctime/duration;
        factor=Mathf.Lerp(maxRotRight, 0, Mathf.Cos(t*Mathf.PI*.5f));
        rectSimbolo.localEulerAngles= new Vector3(0, 0, factor);

        yield return new WaitForEndOfFrame();
      }

      rectSimbolo.localEulerAngles= new Vector3(0, 0, 0);
    }

  
}
