/*
 * Drives a paged information panel with several sections, each a PagsPanel made of page
 * RectTransforms, which opens and closes with scale animations. Open, WaitOpen, SetPag and the
 * page coroutines keep one panel and one page active and show the page position on a scrollbar or
 * thumb. Pages can be turned by button, slider, swipe or d-pad, and the hal list gives back
 * navigation across panels. Opening claims the player's d-pad navigation, and Update closes the
 * panel once that claim is lost. Editor context-menu tools collect the UI texts and operator
 * images and map them to language dictionaries and sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelInfoOps : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
 public naveCtrlr player;
 public RepoSprite reposrites;
 public PgCtrlrGame2 gameCtrlr;
 public RepoLangs repoLangV2;
 [Space(10)]
 public RectTransform rt;              // Transform del panel
 public GameObject goPanelFondo;       
 [Space(10)]
 public Gtraductor gtraduct;
 public int startLang=1;              // idioma con que empezamos
 public int endLang=-1;               // ultimo idioma valido
 public int startItem=0;              // id dle primer item [titulo] de todos los lenguages
 public int endItem=-1;               // id dle ultimo item [titulo] de todos los lenguages
 //--- como funciona un panel en si
 //---- paginas
 //---- titulo
 [Space(10)]
 public PagsPanel [] pagsPanels;
 [Space(10)]
 public AutoPopUp [] popups;
 [Space(10)]
 public Text txTitulo;
 public GameObject goButIndex;    // Imagen Acceso a Home-Index
 public Image imIco;              // Imagen Título
 public Sprite spIcoOmis;         // Ico para panel no definido
 public RectTransform rtNext;
 public RectTransform rtPrev;
 public Image imPrev;             // Imagen Flecha reverse
 public Image imNext;             // Imagen Flecha next
 public Sprite spPrev;            // Imagen prev
 public Sprite spNext;            // Imagen next
 public Sprite spBack;            // Imagen previo panel
 public Scrollbar sldrPags;
 public RectTransform rtPagsFondo;    // RectTransform Fondo Páginas
 public RectTransform rtPagsThumb;    // RectTransform Página actual
 public Toggle tgSecpro;
 [Space(10)]
 public Image imFondoPanel;           // colores automaticos segun modo "landscape / portrait"
 public Image imFondoShield;
 public Color colorFondoPanel;
 public Color colorFondoShield;
 public Color colorIcoOmis = Color.white;

 [Space(10)]
 public PagsPanel pagsPanelOmisInfo;
 public PagsPanel pagsPanelOmisOps;
 public PagsPanel pagsPanelindex;
 public PagsPanel pagsPanelActual;     // panel que se esta visualizando
 [Space(20)]
 public List<PagsPanel> hal = new List<PagsPanel> {};
 /// <summary>
 /// Cap on hal; with the default 0, every pushed entry is trimmed straight away, so no back history
 /// is kept.
 /// </summary>
 public int maxBacks=0;                // maxima cantidad maxima de hakBack
 [Space(10)]
 public float umbralDeltaX = 50f;
 public float umbralDeltaY = 150f;
 [Space(10)]
 public float scV=1f;
 public float scH=1.5f;
 public bool scaleX=true;
 public bool scaleY=true;
 [Space(20)]
 public bool animUseCurves;
 public AnimationCurve acOpen 
  = AnimationCurve.EaseInOut(0, 0, 1, 1 );
 public AnimationCurve acClose 
  = AnimationCurve.Linear(0, 1, 1, 0 );  
 public float timeToFadeInPanel=0.3f;
 public float timeToFadeOutPanel=0.3f;
 public float timeToResizePanel=0.3f;
 [Space(20)]
 public bool scaleXpag=true;
 public bool scaleYpag=true;
 public AnimationCurve acOpenPag 
  = AnimationCurve.EaseInOut(0, 0, 1, 1);
 public AnimationCurve acClosePag
  = AnimationCurve.Linear(0, 1, 1, 0 );  
 public float timeToFadeInPag=0.3f;
 public float timeToFadeOutPag=0.3f;
 public float timeToResizePag=0.3f;
  /// <summary>
  /// When the panel with this code reaches page pagIndexScrollRect, DoAnimSetPag scrolls srIndex
  /// back to the top.
  /// </summary>
  public string codIndex = "index";
  public int pagIndexScrollRect = 2;
 //----- profeser promo
 [Space(20)]
 public GameObject goActivaProfPromo;
 public GameObject goEnUsoProfPromo;
 public Text txProfPromoEnUso;
 public Text txProfPromoEnUsoTxtOrig;
 public GameObject goEsPro;
 public GameObject goPromo22222;
 public GameObject goFstLevels;
 [Space(10)]
 public ArrayStrings[] diccTits;                    // copia instanciada
 [Space(10)]
 public Text [] LangTexts;                          // texts a actualizar con entre "play" y "stop"
 /// <summary>
 /// Parallel to LangTexts: entry i is the player.dicc2 index for LangTexts[i], and a negative id
 /// leaves that text untouched.
 /// </summary>
 public int [] LangTextsIds;                       // texts a actualizar con entre "play" y "stop"
 [Space(10)]
 public Text [] LangTexts2;
 public int [] LangTexts2Ids;
 //----- adaptador de mi ubya a las imagenes de itslogic
 [Space(10)]
 public Sprite spAnd;
 public Sprite spOr;
 public Sprite spXor;
 public Image [] imgsAnd;
 public Image [] imgsOr;
 public Image [] imgsXor;
 //---- POINTER
 private float dragXstart;
 private float dragYstart;
 private float lastPosX;
 private float lastPosY;
 private float dragStartX;
 private float dragStartY;
 [Space(20)]
 public int dpaCtrlrCod=3;
 public ScrollRect srIndex;
 public Selectable [] selectables;
 /// <summary>
 /// Parallel to selectables; "but" entries count as usable only while their Button component is
 /// enabled, other entries only need to be active.
 /// </summary>
 public string [] selectablesType;      // "but" // "other"
 /// <summary>
 /// Per-selectable d-pad neighbours: a value below 1000 is a direct index, 1000 to 9999 goes
 /// through SpecialMovTo, and 10000 or more goes through ActionMovTo.
 /// </summary>
 public SelMovTo [] selectMovs;
 public int ixSelInic;
 /// <summary>
 /// Index into selectables of the d-pad focus; -1 or any out-of-range value makes Update reselect
 /// ixSelInic.
 /// </summary>
 public int ixSelectableActual=-1;
 private float pagsThumbWidth; // tamaño en le espacio 0..1 del pag thumb
 /// <summary>
 /// Time.time at the last Open, used by Close to add the seconds the panel stayed open.
 /// </summary>
 private float tsA;
 /// <summary>
 /// Set just before the scrollbar value is written in code, so the next SldrPagsChange call returns
 /// early instead of turning the page again.
 /// </summary>
 private bool sldrManualChange;
 /// <summary>
 /// Gates Update: it becomes true a frame after opening in WaitAndDpa and false in Close.
 /// </summary>
 private bool readyDp;
 private bool panelFillIn;             // animación de apertura del panel en curso
 /// <summary>
 /// Sizes the scrollbar handle to one page's share of the track, e.g. 4 pages give 0.25; a panel
 /// with no pages gets size 0.
 /// </summary>
 private void InicPagsThumb()
 {
  if (sldrPags==null){
   return;
  }
  int pp=pagsPanels!=null ? pagsPanels.Length : 0;
  if (pp==0){
   return;
  }
  // Falls back to the default info or ops panel when none is current yet.
  if (pagsPanelActual==null){
   SetPagPanelxOmis();
  }
  if (pagsPanelActual==null){
   return;
  }
  int pags=pagsPanelActual.pags!=null ? pagsPanelActual.pags.Length : 0;
  if (pags==0){
   pagsThumbWidth=0f;
   sldrPags.size=pagsThumbWidth;
  } else {
   pagsThumbWidth=1f/(pags*1f);
   sldrPags.size=pagsThumbWidth;
  }
 }
 /// <summary>
 /// Moves the page indicator and picks the arrow sprites for the current page. On the first page
 /// the prev arrow becomes a back arrow if hal has entries, and on the last page the next arrow
 /// does the same.
 /// </summary>
 private void SetPagsThumb()
 {
  if (pagsPanelActual==null){
   return;
  }
  RectTransform [] pags=pagsPanelActual.pags;
  int pagActual=pagsPanelActual.pagActual;
  int numPages=pags!=null ? pags.Length : 0;

  if (sldrPags!=null){
   if (numPages>0){
    float f=0f;
    // The ends map exactly to 0 and 1. Middle pages are spread evenly between 1/n and 1-1/n: with
    // 4 pages, first=0.25, ang=0.5/3≈0.167, so page 1 gives 0.417 and page 2 gives 0.583.
    if (pagActual==0){
     f=0;
    } else if (pagActual==(numPages-1)){
     f=1;
    } else {  
     float first=1f/(numPages*1f);
     float last=1f-first-first;
     float ang=(last)/(numPages-1);
     f=first+pagActual*ang;
    }
    sldrManualChange=true;
    sldrPags.value=f;
   }
  } else {
   // Without a scrollbar the thumb rect is shifted by pagActual times the thumb width;
   // pagsThumbWidth stays 0 in that case because InicPagsThumb returns early without a slider.
   rtPagsThumb.anchoredPosition=new Vector2((pagActual*pagsThumbWidth),rtPagsThumb.anchoredPosition.y);
  }
  // Prev - back
  if (pagActual>0){
   imPrev.sprite=spPrev;
   rtPrev.gameObject.SetActive(true);
  } else if (hal.Count>0){
   imPrev.sprite=spBack;
   rtPrev.gameObject.SetActive(true);
  } else {
   rtPrev.gameObject.SetActive(false);
  }
  // Next - back
  if (pagActual<(numPages-1)){
   imNext.sprite=spNext;
   rtNext.gameObject.SetActive(true);
  } else if (hal.Count>0){
   imNext.sprite=spBack;
   rtNext.gameObject.SetActive(true);
  } else {
   rtNext.gameObject.SetActive(false);
  }
 }
 /// <summary>
 /// Handles user slider moves by inverting the mapping in SetPagsThumb. With 4 pages, a value of
 /// 0.417 gives (0.417-0.25)/0.167 ≈ 1, so page 1; the result is clamped to the page range and
 /// GotoPage runs only when it differs from the current page.
 /// </summary>
 public void SldrPagsChange(float qvalue)
 {
  if (sldrManualChange){
   sldrManualChange=false;
   return;
  }
  if (pagsPanelActual==null){
   return;
  }
  RectTransform [] pags=pagsPanelActual.pags;
  int pagActual=pagsPanelActual.pagActual;
  int numPages=pags!=null ? pags.Length : 0;

  if (numPages==0){
   return;
  }
  int ixToUpdt=0;
  float f=sldrPags.value;
  if (f==0){
   ixToUpdt=0;
  }else if (f==1){
   ixToUpdt=numPages-1;
  } else if (numPages>2){
   float first=1f/(numPages*1f);
   float ang=(1f-first-first)/(numPages-1);
   ixToUpdt=Mathf.RoundToInt((f-first)/ang);
  } else {
   // With two pages the value is only ever 0 or 1 when set from SetPagsThumb; other values are
   // scaled by the page count and rounded, then clamped below.
   ixToUpdt=Mathf.RoundToInt(f*(numPages*1f));
  }
  if (ixToUpdt>=numPages){
   ixToUpdt=numPages-1;
  }
  if (ixToUpdt<0){
   ixToUpdt=0;
  }
  if (ixToUpdt!=pagActual){
   GotoPage(ixToUpdt);
  }
 }

 //---------------------------------
 // metodos privados
 //---------------------------------
 private void SetPagPanelxOmis()
 {
  if (player.panelActivo!=0){
   pagsPanelActual=pagsPanelOmisInfo;
  } else {
   pagsPanelActual=pagsPanelOmisOps;
  }
 }
 private PagsPanel ixToPagsPanel(int qIx)
 {
  int cantPanels=pagsPanels!=null ? pagsPanels.Length : 0;
  if (qIx>=0 && qIx<cantPanels)
  {
   return pagsPanels[qIx];
  }
  return null;
 }
 /// <summary>
 /// Linear search by code; returns the first panel whose cod matches, or null if none does. Callers
 /// treat null as a failed open.
 /// </summary>
 private PagsPanel CodToPagsPanel(string qCod)
 {
  int cantPanels=pagsPanels!=null ? pagsPanels.Length : 0;
  for (int i=0;i<cantPanels;i++)
  {
   if (pagsPanels[i].cod==qCod)
   {
    return pagsPanels[i];
   }
  }
  return null;
 }

 public void ReCalcScreenPos()
 {
  if (gameObject.activeInHierarchy){
   if (pagsPanelActual==null){
    SetPagPanelxOmis();
   }
   if (pagsPanelActual==null){
    return;
   }
   ResetPos();
  }
 }

 /// <summary>
 /// Recentres the panel and applies the orientation scale: 1 for non-resizable panels, otherwise
 /// scV in portrait or scH in landscape.
 /// </summary>
 private void ResetPos()
 {
  if (pagsPanelActual==null){
   return;
  }
  rt.anchoredPosition=Vector2.zero;
  float f=pagsPanelActual.resizable 
             ? (player.isVertical ? scV : scH)
             : 1;
  rt.localScale=new Vector3(f,f,1);
 }
 /// <summary>
 /// Keeps only the current panel active and resets its scale to 1, since an interrupted page
 /// animation can leave a scale below 1.
 /// </summary>
 private void PrepPaneles()
 {
  int cantPanels=pagsPanels!=null ? pagsPanels.Length : 0;
  for (int i=0;i<cantPanels;i++)
  {
   if (pagsPanels[i]!=pagsPanelActual)
   {
    pagsPanels[i].gameObject.SetActive(false);
   } else {
    pagsPanels[i].transform.GetComponent<RectTransform>().localScale=Vector3.one;
    pagsPanels[i].gameObject.SetActive(true);
   }
  }
 }
 /// <summary>
 /// Activates a single page of the current panel and records it in pagActual. A negative qPag means
 /// keep the stored page, and a still-negative stored page becomes 0. A page index past the end
 /// returns without changing any page.
 /// </summary>
 private void PrepPags(int qPag=-1)
 {
  if (pagsPanelActual==null){
   return;
  }
  if (qPag<0){
   qPag=pagsPanelActual.pagActual;
  }
  if (qPag<0){
   qPag=0;
  }
  int cantPags=pagsPanelActual.pags!=null ? pagsPanelActual.pags.Length : 0;
  if (qPag<0 || qPag>=cantPags){
   return;
  }
  pagsPanelActual.pagActual=qPag;
  for (int i=0;i<cantPags;i++)
  {
   if (qPag!=i)
   {
    pagsPanelActual.pags[i].gameObject.SetActive(false);
   } else {
    pagsPanelActual.pags[i].transform.GetComponent<RectTransform>().localScale=Vector3.one;
    pagsPanelActual.pags[i].gameObject.SetActive(true);
   }
  }
 }
 /// <summary>
 /// Applies the current panel's look and title: shield visibility, background colours, icon and
 /// title text. Portrait mode or colorAuto uses the shared colours instead of the panel's own, and
 /// a panel without an icon gets spIcoOmis.
 /// </summary>
 private void PrepPanelActual()
 {
  if (pagsPanelActual==null){
   return;
  }
  InicPagsThumb();
  imFondoShield.gameObject.SetActive(pagsPanelActual.fondoShield);
  if (pagsPanelActual.colorAuto || player.isVertical){
   imFondoPanel.color=colorFondoPanel;
   imFondoShield.color=colorFondoShield;
  } else {
   imFondoPanel.color=pagsPanelActual.colorFondoPanel;
   imFondoShield.color=pagsPanelActual.colorFondoShield;
  }
  if (pagsPanelActual.ico!=null){
   imIco.sprite=pagsPanelActual.ico;
   imIco.color=pagsPanelActual.colorIco;
  } else {
   imIco.sprite=spIcoOmis;
   imIco.color=colorIcoOmis;
  }
  goButIndex.SetActive(pagsPanelActual.showIco);
  if (pagsPanelActual.ixDiccTitulo>=0){
   txTitulo.text=TraduccTit(pagsPanelActual.ixDiccTitulo);
  } else {
   txTitulo.text=pagsPanelActual.titulo;
  }
  rt.anchoredPosition=Vector2.zero;
  // Keeps the last on-screen position if TestPos accepts it; otherwise the panel goes back to
  // world position 0,0.
  if(TestPos(transform.position.x,transform.position.y)){
   lastPosX=transform.position.x;
   lastPosY=transform.position.y;
  } else {
   lastPosX=0;
   lastPosY=0;
  }
  transform.position = new Vector3(lastPosX, lastPosY, transform.position.z);
  //--- profPromo
  if (pagsPanelActual.cod=="novedades"){
    PreparePnlNovedades();
  }
 }
 /// <summary>
 /// Shows exactly one promo state for the "novedades" panel, checking in order: pro, promo
 /// available, promo in use, promo finished, and anything else. The last two states show the same
 /// objects.
 /// </summary>
 private void PreparePnlNovedades()
 {
  if (player.EsPro){
      goActivaProfPromo.SetActive(false);
      goEnUsoProfPromo.SetActive(false);
      goEsPro.SetActive(true);
      goPromo22222.SetActive(false);
      goFstLevels.SetActive(false);
   } else if (player.EsProffPromoAble()){
      goActivaProfPromo.SetActive(true);
      goEnUsoProfPromo.SetActive(false);
      goEsPro.SetActive(false);
      goPromo22222.SetActive(true);
      goFstLevels.SetActive(false);
   } else if (player.EsProffPromoEnUso()){
      goActivaProfPromo.SetActive(false);
      goEnUsoProfPromo.SetActive(true);
      // Every '9' character in the template text is replaced by the remaining promo count, e.g. a
      // count of 4 turns each 9 into 4.
      txProfPromoEnUso.text=txProfPromoEnUsoTxtOrig.text.Replace("9",player.ProffPromoCount().ToString());
      goEsPro.SetActive(false);
      goPromo22222.SetActive(false);
      goFstLevels.SetActive(false);
   } else if (player.EsProffPromoFinish()){
      goActivaProfPromo.SetActive(false);
      goEnUsoProfPromo.SetActive(false);
      goEsPro.SetActive(false);
      goPromo22222.SetActive(false);
      goFstLevels.SetActive(true);
    } else {
      goActivaProfPromo.SetActive(false);
      goEnUsoProfPromo.SetActive(false);
      goEsPro.SetActive(false);
      goPromo22222.SetActive(false);
      goFstLevels.SetActive(true);
   }
 }

 //---------------------------------
 // metodos públicos
 //---------------------------------
 public void OpenPanel(string codPanel)
 {
  // Button entry point: opens the named panel on its first page and records the current panel in
  // the back history.
  Open(codPanel,0,true);
 }
 /// <summary>
 /// Two paths. If the panel is already showing, the current panel may be pushed onto hal and
 /// WaitOpen swaps panels after the page fade-out. Otherwise it claims d-pad navigation, clears the
 /// history and scales the whole panel in from zero. An empty code picks the default panel, and an
 /// unknown code plays queNo and aborts.
 /// </summary>
 public void Open(
   string codPanel=""
  ,int startPag=-1
  ,bool halback=true
 ){
  // desactiva ventanas popup
  int pp=popups!=null ? popups.Length : 0;
  for (int i=0;i<pp;i++){
   if (popups[i]!=null)
    popups[i].gameObject.SetActive(false);
  }

  tsA=Time.time;
  player.GstUpdt_Incr("nInfo");

  if (gameObject.activeInHierarchy)
  {
   // Back navigation passes halback=false so the panel being returned to is not pushed again. With
   // maxBacks=3 and 4 entries, RemoveRange(3,1) drops the oldest.
   if (halback && pagsPanelActual!=null){
    hal.Insert(0,pagsPanelActual);
    if (hal.Count>maxBacks){
     int bj=hal.Count-maxBacks;
     hal.RemoveRange(maxBacks,bj);
    }
   }
   StartCoroutine( WaitOpen(codPanel,startPag) );
  } else {
   InicDp();
   if (codPanel!=string.Empty){
    pagsPanelActual=CodToPagsPanel(codPanel);
   } else {
    SetPagPanelxOmis();
   }
   if (pagsPanelActual==null){
    player.PlayAudioHud(player.queNo);
    return;
   }
   hal.Clear();
   PrepPanelActual();

   player.PlayAudioHud(player.popupOn);

   // Stops any running fade before the fresh fill-in so two coroutines never scale rt at once.
   StopAllCoroutines();
   PrepPaneles();
   PrepPags(startPag);
   rt.localScale=new Vector3(0,0,1);
   rt.gameObject.SetActive(true);
   // Non-animated SetPag only refreshes the thumb and activates the stored page; the panel-wide
   // fill-in below provides the animation.
   SetPag(false);
   StartCoroutine( DoFillInPanel(rt,timeToFadeInPanel,pagsPanelActual.resizable) );
   PrepDp();
  }
 }

 /// <summary>
 /// Used by Open when the panel is already visible: fades out the showing page, switches
 /// pagsPanelActual, restores layout and scale, then fades in the start page. A failed lookup
 /// leaves pagsPanelActual null after the fade-out.
 /// </summary>
 public IEnumerator WaitOpen(
   string codPanel=""
  ,int startPag=-1
 ){
  yield return StartCoroutine(WaitClosePag());
  if (codPanel!=string.Empty){
   pagsPanelActual=CodToPagsPanel(codPanel);
  } else {
   SetPagPanelxOmis();
  }
  if (pagsPanelActual!=null){
   player.PlayAudioHud(player.popupOn);
   PrepPanelActual();
   ResetPos();
   PrepPaneles();
   PrepPags(startPag);
   yield return StartCoroutine( WaitShowPag() );
  } else {
   player.PlayAudioHud(player.queNo);
  }
 }

 /// <summary>
 /// Adds the open time rounded up to whole seconds to the "tTotInfoOp" stat (e.g. 12.3 s adds 13).
 /// It then disables d-pad handling and plays the fade-out, which deactivates rt when it ends.
 /// </summary>
 public void Close()
 {
  float tefA=Time.time;
  int tefI=Mathf.CeilToInt(tefA-tsA);
  player.GstUpdt_Suma("tTotInfoOp",tefI);
  Debug.Log("panel Info ops End: "+tefI);
  SetReadyDp(false);
  StopAllCoroutines();
  if (rt.gameObject.activeInHierarchy){
   StartCoroutine( DoFillOutPanel(rt,timeToFadeOutPanel,true) );
  } else {
   rt.gameObject.SetActive(false);
  }
  EndDp();
 }
 //---> metodo Close() ---> ocultar panel que se esta mostrando, con animación
 public bool EstaActivo()
 {
  return rt.gameObject.activeInHierarchy;
 }
 /// <summary>
 /// Toggles the panel; opening through Switch uses the default panel and the stored page.
 /// </summary>
 public void Switch()
 {
  if (rt.gameObject.activeInHierarchy){
   btExit();
  } else {
   Open();
  }
 }
 public void btExit()
 {
  player.PlayAudioHud(player.popupOff);
  Close();
 }
 //---> metodos para controlar páginas

 public void OpenPopUp(int qPop)
 {
  int pp=popups!=null ? popups.Length : 0;
  if (qPop>=0 && qPop<pp){
   popups[qPop].Open();
  }
 }
 /// <summary>
 /// Opens the index panel from any other panel, or jumps to page 0 when the index is already
 /// showing.
 /// </summary>
 public void btGotoPanel0()
 {
  player.PlayAudioHud(player.click);
  if (pagsPanelActual!=pagsPanelindex){
   Open("index");
  } else {
   pagsPanelActual.pagActual=0;
   SetPag();
  }
 }

 /// <summary>
 /// With anim, stops running coroutines and plays fade-out, page switch and fade-in through
 /// DoAnimSetPag. If the panel's opening scale-in was cut off here, its scale is snapped to the
 /// final value first.
 /// </summary>
 private void SetPag(bool anim=true)
 {
  SetPagsThumb();
  if (!anim){
   PrepPaneles();
   PrepPags(-1);
   return;
  }
  StopAllCoroutines();
  if (panelFillIn){
   panelFillIn=false;
   float f=pagsPanelActual.resizable ? (player.isVertical ? scV : scH) : 1f;
   rt.localScale=new Vector3(f,f,1);
  }
  StartCoroutine(DoAnimSetPag());
 }
 /// <summary>
 /// Valid indexes play click and animate to that page; an out-of-range index plays warning and
 /// changes nothing.
 /// </summary>
 public void GotoPage(int qPage)
 {
  if (pagsPanelActual==null){
   player.PlayAudioHud(player.queNo);
   return;
  }
  RectTransform [] pags=pagsPanelActual.pags;
  int numPages=pags!=null ? pags.Length : 0;
  if (numPages==0){
   return;
  }
  if (qPage>=0 && qPage<numPages){
   pagsPanelActual.pagActual=qPage;
   SetPag();
   player.PlayAudioHud(player.click);
  } else {
   player.PlayAudioHud(player.warning);
  }
 }
 /// <summary>
 /// Moves forward one page; on the last page it pops hal[0] and reopens that panel on the page it
 /// was left at. With no history it plays queNo. A null history entry is dropped with queNo instead
 /// of opening.
 /// </summary>
 public void NextPage()
 {
  if (pagsPanelActual==null){
   player.PlayAudioHud(player.queNo);
   return;
  }
  RectTransform [] pags=pagsPanelActual.pags;
  int pagActual=pagsPanelActual.pagActual;
  int numPages=pags!=null ? pags.Length : 0;
  if (numPages==0){
   return;
  }
  if (pagActual<(numPages-1)){
   player.PlayAudioHud(player.click);
   pagsPanelActual.pagActual++;
   SetPag();
  } else if (hal.Count>0)
  {
   PagsPanel bPanel=hal[0];
   if (bPanel==null){
    hal.RemoveAt(0);
    player.PlayAudioHud(player.queNo);
    return;
   }
   string qCodPanel=bPanel.cod;
   int qPagActual=bPanel.pagActual;
   hal.RemoveAt(0);
   Open(qCodPanel,qPagActual,false);
  } else {
   player.PlayAudioHud(player.queNo);
  }
 }
 /// <summary>
 /// Mirror of NextPage: steps back one page, or on page 0 returns to the most recent panel in hal.
 /// </summary>
 public void PrevPage()
 {
  if (pagsPanelActual==null){
   player.PlayAudioHud(player.queNo);
   return;
  }
  RectTransform [] pags=pagsPanelActual.pags;
  int pagActual=pagsPanelActual.pagActual;
  int numPages=pags!=null ? pags.Length : 0;
  if (numPages==0){
   return;
  }
  if (pagActual>=1){
   player.PlayAudioHud(player.click);
   pagsPanelActual.pagActual--;
   SetPag();
  } else if (hal.Count>0)
  {
   PagsPanel bPanel=hal[0];
   if (bPanel==null){
    hal.RemoveAt(0);
    player.PlayAudioHud(player.queNo);
    return;
   }
   string qCodPanel=bPanel.cod;
   int qPagActual=bPanel.pagActual;
   hal.RemoveAt(0);
   Open(qCodPanel,qPagActual,false);
  } else {
   player.PlayAudioHud(player.queNo);
  }
 }
 public void HomePage()
 {
  if (pagsPanelActual==null){
   player.PlayAudioHud(player.queNo);
   return;
  }
  RectTransform [] pags=pagsPanelActual.pags;
  int numPages=pags!=null ? pags.Length : 0;
  if (numPages==0){
   return;
  }
  if (numPages>0){
   pagsPanelActual.pagActual=0;
   SetPag();
   player.PlayAudioHud(player.click);
  } else {
   player.PlayAudioHud(player.warning);
  }
 }
 public void LastPage()
 {
  if (pagsPanelActual==null){
   player.PlayAudioHud(player.queNo);
   return;
  }
  RectTransform [] pags=pagsPanelActual.pags;
  int numPages=pags!=null ? pags.Length : 0;
  if (numPages==0){
   return;
  }
  if (numPages>0){
   pagsPanelActual.pagActual=numPages-1;
   SetPag();
   player.PlayAudioHud(player.click);
  } else {
   player.PlayAudioHud(player.warning);
  }
 }
 //--------------------------------
 // Ajustes
 //--------------------------------
 public void SecProChange(bool value)
 {
  player.PlayAudioHud(player.clickIrA);
  // Copies the toggle's current isOn into player.secpro rather than using the callback argument.
  player.secpro=tgSecpro.isOn;
 }
 //---------------------------------
 // POINTER
 //---------------------------------
 public void OnBeginDrag(PointerEventData eventData)
 {
  if (pagsPanelActual==null){
   return;
  }
  if (pagsPanelActual.dragable){
   dragXstart = Input.mousePosition.x-transform.position.x;
   dragYstart = Input.mousePosition.y-transform.position.y;
  } else {
   dragStartX=eventData.position.x;
   dragStartY=eventData.position.y;
  }
 }
 /// <summary>
 /// Moves a dragable panel with the pointer, judging each axis on its own. X must stay between -100
 /// and canvas pixel width + 100. Y limits depend on half the panel height in pixels: height 800 at
 /// scale factor 1 gives 400, so Y must lie between -300 and canvas height + 300. A rejected axis
 /// keeps its old position.
 /// </summary>
 public void OnDrag(PointerEventData eventData)
 {
  if (pagsPanelActual==null){
   return;
  }
  if (pagsPanelActual.dragable){
   
   bool modX_ok=true;
   float potenModX=Input.mousePosition.x-dragXstart;
   float maxModX=player.mainCanvasCanvas.pixelRect.width+100f;
   if(potenModX>maxModX){
    modX_ok=false;
   }
   float pXmin=-100f;
   if(potenModX<pXmin){
    modX_ok=false;
   }
   
   bool modY_ok=true;
   float potenModY=Input.mousePosition.y-dragYstart;
   float posRealRect=(rt.rect.height*(player.mainCanvasCanvas.scaleFactor))*0.5f;
   float needModY=100f-posRealRect;
   if(potenModY<needModY){
    modY_ok=false;
   }
   float maxModY=player.mainCanvasCanvas.pixelRect.height+posRealRect-100f;
   if(potenModY>maxModY){
    modY_ok=false;
   }
   lastPosX=Input.mousePosition.x-dragXstart;
   lastPosY=Input.mousePosition.y-dragYstart;
   transform.position = new Vector3(modX_ok? lastPosX:transform.position.x,
                                    modY_ok? lastPosY:transform.position.y, 
                                    transform.position.z);
  }
 }
 /// <summary>
 /// Turns swipes on non-dragable panels into navigation. Horizontal is checked first: left goes to
 /// the next page, right to the previous one. Then up goes to the first page and down to the last.
 /// </summary>
 public void OnEndDrag(PointerEventData eventData)
 {
  if (pagsPanelActual==null){
   return;
  }
  if (!pagsPanelActual.dragable){
   float dx = eventData.position.x-dragStartX;
   float dy = eventData.position.y-dragStartY;
   if (dx<-umbralDeltaX){
    NextPage();
   } else if (dx>umbralDeltaX){
    PrevPage();
   } else if (dy>umbralDeltaY){
    HomePage();
   } else if (dy<-umbralDeltaY){
    LastPage();
   }
  }
 }
 //-------------
 // OUT
 //-------------
 private bool TestPos ( float newPosX, float newPosY)
 {
  float paso = player.mainCanvasCanvas.pixelRect.width+100f;
  if(newPosX>paso){return false;}
  if(newPosX<-100){return false;}
  float posRealRect=(rt.rect.height*(player.mainCanvasCanvas.scaleFactor))*0.5f;
  float needModY=100f-posRealRect;
  if(newPosY<needModY){return false;}
  float maxModY=player.mainCanvasCanvas.pixelRect.height+posRealRect-100f;
  if(newPosY>maxModY){return false;}
  return true;
 }
 //-----------------------------------
 // ANIMACION
 //-----------------------------------
 // metodos para controlar animación
 public void NoWarningLands()
 {
 }

 /// <summary>
 /// Runs fade-out of the showing page, activation of the stored page and fade-in in sequence, each
 /// waiting for the previous one.
 /// </summary>
 IEnumerator DoAnimSetPag()
 {
  yield return StartCoroutine(WaitClosePag());
  PrepPags(-1);
  yield return StartCoroutine(WaitShowPag());
  if (pagsPanelActual != null && pagsPanelActual.cod == codIndex)
  {
   int page = pagsPanelActual.pagActual;
   if (page == pagIndexScrollRect)
   {
    ResetScrollRect();
   }
  }
 }
 void ResetScrollRect(){
  if (srIndex != null && srIndex.gameObject.activeInHierarchy){
   // A normalized vertical position of 1 is the top of the scroll content.
   srIndex.verticalNormalizedPosition = 1;
  }
 }
 /// <summary>
 /// Fades out every page still active in the hierarchy, one after another, deactivating each at the
 /// end.
 /// </summary>
 IEnumerator WaitClosePag()
 {
  if (pagsPanelActual!=null){
   int pp=pagsPanelActual.pags!=null ? pagsPanelActual.pags.Length : 0;
   for (int ii=0;ii<pp;ii++){
    if (pagsPanelActual.pags[ii].gameObject.activeInHierarchy){
     yield return StartCoroutine(DoFillOutPag(pagsPanelActual.pags[ii],timeToFadeOutPag,true));
    }
   }
  }
 }
 //------------------
 // profPromo
 //------------------
 public void BtActivaProfPromo()
 {
  if (player.EsProffPromoAble())
   {
      gameCtrlr.ActivaProfPromo();
      PreparePnlNovedades();
      OpenPopUp(0);
   } else {
      player.PlayAudioHud(player.queNo);
   }
 }
 /// <summary>
 /// Starts the stored page from scale 0, grows it to full size, then refreshes the thumb and
 /// arrows. An out-of-range pagActual skips the animation but still refreshes the thumb.
 /// </summary>
 IEnumerator WaitShowPag()
 {
  if (pagsPanelActual!=null){
   int pp=pagsPanelActual.pags!=null ? pagsPanelActual.pags.Length : 0;
   if (pagsPanelActual.pagActual>=0 && pagsPanelActual.pagActual<pp){
    pagsPanelActual.pags[pagsPanelActual.pagActual].transform.localScale=new Vector3(0,0,1);
    pagsPanelActual.pags[pagsPanelActual.pagActual].gameObject.SetActive(true);
    yield return StartCoroutine(DoFillInPag(pagsPanelActual.pags[pagsPanelActual.pagActual],timeToFadeInPag));
 }
    SetPagsThumb();
  }
 }
 /// <summary>
 /// Grows the panel from zero to the orientation scale, using acOpen or a sine ease-out: halfway
 /// through, sin(π/4)≈0.71 of full size. Only axes flagged by scaleX or scaleY animate. The final
 /// line sets the exact scale because the last frame stops short of t=1. panelFillIn stays true
 /// while this runs.
 /// </summary>
 private IEnumerator DoFillInPanel(RectTransform rt, float timeToFill, bool applyScale=true)
 {
  panelFillIn=true;
  float duration = timeToFill;
  float starttime = Time.time ;
  float sc=applyScale
             ? (player.isVertical ? scV : scH)
             : 1f;
  float scX=scaleX ? (0) : 1f;
  float scY=scaleY ? (0) : 1f;
  rt.localScale=new Vector3(scX*sc,scY*sc,1);
  rt.gameObject.SetActive(true);
  while (true) {
   float ctime=Time.time-starttime;
   if (ctime>duration){
    break;
   }
   float t=ctime/duration;
   float factor=animUseCurves
                 ? acOpen.Evaluate(t)
                 : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
   rt.localScale=new Vector3( sc * (scaleX ? factor : 1f), 
                              sc * (scaleY ? factor : 1f),
                              1 );
   // WaitForSeconds(0) resumes the loop on a later frame, so the scale changes once per frame.
   yield return new WaitForSeconds(0);
  }
  rt.localScale=new Vector3( sc,sc, 1 );
  panelFillIn=false;
 }
 /// <summary>
 /// Shrinks the panel from the orientation scale to zero, using acClose or a cosine curve that is
 /// also ≈0.71 halfway. It ends at scale 0 and optionally deactivates rt.
 /// </summary>
 private IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill, bool desactivaOnEnd, bool applyScale=true)
 {
  panelFillIn=false;
  float duration = timeToFill;
  float starttime = Time.time ;
  float sc=applyScale
             ? (player.isVertical ? scV : scH)
             : 1f;
  rt.localScale=new Vector3(sc,sc,1);
  rt.gameObject.SetActive(true);
  while (true) {
   float ctime=Time.time-starttime;
   if (ctime>duration){
    break;
   }
   float t=ctime/duration;
   float factor=animUseCurves
                 ? acClose.Evaluate(t)
                 : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
   rt.localScale=new Vector3( sc * (scaleX ? factor : 1f), 
                              sc * (scaleY ? factor : 1f),
                              1 );
   yield return new WaitForSeconds(0);
  }
  rt.localScale=new Vector3(0,0,1);
  if (desactivaOnEnd){
   rt.gameObject.SetActive(false);
  }
 }
 /// <summary>
 /// Eases rt's height from its current value to ToSize with the same sine curve while keeping the
 /// width. The image's enabled state is set before the animation when imAtStart is true, otherwise
 /// after it.
 /// </summary>
 private IEnumerator DoResizePanel(
   RectTransform rt, float ToSize
  ,Image im,bool imEnable, bool imAtStart
  ,float timeToFill)
 {
  float duration = timeToFill;
  float starttime = Time.time ;
  float fromSize = rt.sizeDelta.y;
  
  if (imAtStart && im!=null){
   im.enabled=imEnable;
  }
  while (true) {
   float ctime=Time.time-starttime;
   if (ctime>duration){
    break;
   }
   float t=ctime/duration;
   float factor=Mathf.Lerp(fromSize, ToSize, Mathf.Sin(t * Mathf.PI * 0.5f));
   rt.sizeDelta = new Vector2(rt.sizeDelta.x, factor);
   yield return new WaitForSeconds(0);
  }
  rt.sizeDelta = new Vector2( rt.sizeDelta.x, ToSize );
  if (!imAtStart && im!=null){
   im.enabled=imEnable;
  }
 }
 /// <summary>
 /// Page version of DoFillInPanel using the page curves and flags; applyScale defaults to false, so
 /// pages normally grow to scale 1.
 /// </summary>
 private IEnumerator DoFillInPag(RectTransform rt, float timeToFill,  bool applyScale=false)
 {
  float duration = timeToFill;
  float starttime = Time.time ;
  float sc=applyScale
             ? (player.isVertical ? scV : scH)
             : 1f;
  float scX=scaleXpag ? (0) : 1f;
  float scY=scaleYpag ? (0) : 1f;
  rt.localScale=new Vector3(scX*sc,scY*sc,1);

  rt.gameObject.SetActive(true);
  while (true) {
   float ctime=Time.time-starttime;
   if (ctime>duration){
    break;
   }
   float t=ctime/duration;
   float factor=0;
   factor=animUseCurves
           ? acOpenPag.Evaluate(t)
           : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
   rt.localScale=new Vector3( sc * (scaleXpag ? factor : 1f), 
                              sc * (scaleYpag ? factor : 1f),
                              1 );
   yield return new WaitForSeconds(0);
  }
  rt.localScale=new Vector3( sc,sc,1 );
 }
 /// <summary>
 /// Page version of DoFillOutPanel; it always ends at scale 0 and deactivates the page when
 /// desactivaOnEnd is set.
 /// </summary>
 private IEnumerator DoFillOutPag(RectTransform rt, float timeToFill, bool desactivaOnEnd, bool applyScale=false)
 {
  float duration = timeToFill;
  float starttime = Time.time ;
  float sc=applyScale
             ? (player.isVertical ? scV : scH)
             : 1f;
  rt.localScale=new Vector3(sc,sc,1);
  rt.gameObject.SetActive(true);
  while (true) {
   float ctime=Time.time-starttime;
   if (ctime>duration){
    break;
   }
   float t=ctime/duration;
   float factor=0;
   factor=animUseCurves
           ? acClosePag.Evaluate(t)
           : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
   rt.localScale=new Vector3( sc * (scaleXpag ? factor : 1f), 
                              sc * (scaleYpag ? factor : 1f),
                              1 );
   yield return new WaitForSeconds(0);
  }
  rt.localScale=new Vector3(0,0,1);
  if (desactivaOnEnd){
   rt.gameObject.SetActive(false);
  }
 }
 //-----------------
 //  Lenguages 22
 //-----------------
 [ContextMenu("Prepare Dicc Titulos")]
 void PrepareTitsDicc()
 {
  int cantPags=pagsPanels!=null ? pagsPanels.Length : 0;
  int cantLangs=player.langs0.Length;
  diccTits=new ArrayStrings[cantLangs];
  diccTits[0]=new ArrayStrings( new string[cantPags] );
  for (int i=0;i<cantPags;i++)
  {
   diccTits[0].arrayStrings[i]=pagsPanels[i].titulo;  
   pagsPanels[i].ixDiccTitulo=i;
  }
  for (int i=1;i<cantLangs;i++)
  {
   diccTits[i]=new ArrayStrings( new string[cantPags] );   
   for (int k=0;k<cantPags;k++)
   {
    diccTits[i].arrayStrings[k]=pagsPanels[k].titulo;
   }
  }
 }

 [ContextMenu("Traduce InfoOps Dicc")]
 public void Traduce()
 {
 }
 [ContextMenu("Log sOut InfoOps Dicc")]
 public void LogSout()
 {
  // Logs the language-0 titles one per line.
  int cantItems=diccTits[0].arrayStrings.Length;
  string sout=string.Empty;
  for (int i=0;i<cantItems;i++){
   sout+=diccTits[0].arrayStrings[i]+'\n';
  }
  Debug.Log(sout);
 }
 /// <summary>
 /// Looks up a title for the player's current language; an out-of-range language or title index
 /// returns "?".
 /// </summary>
 public string TraduccTit(int ixDiccTit)
 {
  int cantLangsArr=diccTits!=null ? diccTits.Length : 0;
  int ixLang=player.ixLangActual;
  if (ixLang<0 || ixLang>=cantLangsArr){
   return "?";
  }
  int cantItems=diccTits[ixLang]!=null ? diccTits[ixLang].arrayStrings.Length : 0;
  if (ixDiccTit<0 || ixDiccTit>=cantItems){
   return "?";
  }
  return diccTits[ixLang].arrayStrings[ixDiccTit];
 }
 //------- Lenguajes 33
 public void SetLang()
 {
  int cant=LangTexts!=null ? LangTexts.Length : 0;
  for (int i=0;i<cant;i++){
   if (LangTexts[i]!=null && LangTextsIds[i]>=0){
    LangTexts[i].text=player.dicc2[LangTextsIds[i]];
   }
  }

  cant=LangTexts2!=null ? LangTexts2.Length : 0;
  for (int i=0;i<cant;i++){
   if (LangTexts2[i]!=null && LangTexts2Ids[i]>=0){
    LangTexts2[i].text=player.dicc2[LangTexts2Ids[i]];
   }
  }
 }
 /// <summary>
 /// Logs LangTexts in two chunks split at index 350, the first 350 here and the rest in LogLang2.
 /// </summary>
 [ContextMenu("Log Langs texts 1 - 350")]
 public void LogLang1()
 {
  string sout=string.Empty;
  int cantLang=LangTexts.Length;
  int fin=cantLang;
  if (cantLang>350){
   fin=350;
  }
  for (int i=0;i<fin;i++){
   sout+=LangTexts[i].text+'\n';
  }
  Debug.Log(sout);
 }
 [ContextMenu("Log Langs texts 350 - ")]
 public void LogLang2()
 {
  string sout=string.Empty;
  int cantLang=LangTexts.Length;
  for (int i=350;i<cantLang;i++){
   sout+=LangTexts[i].text+'\n';
  }
  Debug.Log(sout); 
 }
 //- depuración LangsText
 [ContextMenu("CollectUiTexts")]
 public void CollectUiTexts()
 {
  Text [] uiTexts=GetComponentsInChildren<Text>(true);
  int cantTotUiTexts=uiTexts!=null ? uiTexts.Length : 0;
  //--- primero calcula el tamaño
  int cant=0;
  for (int i=0;i<cantTotUiTexts;i++){
   string sAux=uiTexts[i].text.Trim();
   if (sAux==string.Empty){
    continue;
   }
   if (sAux=="="){
    continue;
   }
   if (sAux=="1"){
    continue;
   }
   if (sAux=="2"){
    continue;
   }
   if (sAux=="3"){
    continue;
   }
   if (sAux=="4"){
    continue;
   }
   if (sAux=="5"){
    continue;
   }
   if (sAux=="6"){
    continue;
   }
   if (sAux=="7"){
    continue;
   }
   if (sAux=="8"){
    continue;
   }
   if (sAux=="9"){
    continue;
   }
   if (sAux=="0"){
    continue;
   }
   cant++;
  }
  LangTexts=new Text[cant];
  int jj=0;
  for (int i=0;i<cantTotUiTexts;i++){
   string sAux=uiTexts[i].text.Trim();
   if (sAux==string.Empty){
    continue;
   }
   if (sAux=="="){
    continue;
   }
   if (sAux=="1"){
    continue;
   }
   if (sAux=="2"){
    continue;
   }
   if (sAux=="3"){
    continue;
   }
   if (sAux=="4"){
    continue;
   }
   if (sAux=="5"){
    continue;
   }
   if (sAux=="6"){
    continue;
   }
   if (sAux=="7"){
    continue;
   }
   if (sAux=="8"){
    continue;
   }
   if (sAux=="9"){
    continue;
   }
   if (sAux=="0"){
    continue;
   }
   LangTexts[jj]=uiTexts[i];
   jj++;
  }
  Debug.Log(" PanelInfoOps >> CollectUiTexts >> uiTexts:"+cant);
 }
 [ContextMenu("UiTexts Correciones ")]
 public void DepuraUiTexts()
 {
  int tama=80;
  string [] strASust=new string[tama];
  string [] strAPoner=new string[tama];

  strASust[0]="how do I start ?";
  strAPoner[0]="how do I start?";
  strASust[1]="how to think ?";
  strAPoner[1]="how to think";
  strASust[2]="unlimeted";
  strAPoner[2]="unlimited";
  strASust[3]="Aditional";
  strAPoner[3]="Additional";
  strASust[4]="enought";
  strAPoner[4]="enough";

  strASust[5]="Use the helpers tools available";
  strAPoner[5]="Use the available help tools";

  strASust[6]="The full Pro version is automatically activated on the first level of the beginner and advanced circuits. so you can use it to learn and explore the possibilities of the game";
  strAPoner[6]="The full Pro version is automatically activated on the first level of the beginner and advanced circuits. so, you can use it to learn and explore the possibilities of the game";

  strASust[7]="See  'circuits and grades' page";
  strAPoner[7]="See ‘circuits and grades' page";

  strASust[8]="martian";
  strAPoner[8]="Martian";

  strASust[9]="demon";
  strAPoner[9]="Demon";

  strASust[10]="sm¡ling";
  strAPoner[10]="smiling";

  strASust[11]="allows";
  strAPoner[11]="allow";

  strASust[12]="and  always allow you to sove the game";
  strAPoner[12]="and always allow you to solve the game";

  strASust[13]="Absolutly";
  strAPoner[13]="Absolutely";

  strASust[14]="discipline, but";
  strAPoner[14]="discipline but";

  strASust[15]="first of all";
  strAPoner[15]="first";

  strASust[16]="what helpers can we use";
  strAPoner[16]="what helpers we can use";

  strASust[17]="a number of";
  strAPoner[17]="several";

  strASust[18]="functioinality";
  strAPoner[18]="functionality";

  strASust[19]="do not sost points";
  strAPoner[19]="do not cost points";

  strASust[20]="tool !";
  strAPoner[20]="tool!";

  strASust[21]="give an explanation";
  strAPoner[21]="explain";

  strASust[22]="and also";
  strAPoner[22]="and";

  strASust[23]="anotations";
  strAPoner[23]="annotations";

  strASust[24]="anotations tool ?";
  strAPoner[24]="Anotations tool?";

  strASust[25]="Anotations";
  strAPoner[25]="Annotations";

  strASust[26]="goto eStore";
  strAPoner[26]="go to eStore";

  strASust[27]="helpfull";
  strAPoner[27]="helpful";

  
  strASust[28]="no hay mingún símbolo seleccionado";
  strAPoner[28]="There is no selected symbol";

  
  strASust[29]="hilight";
  strAPoner[29]="highlight";


  strASust[30]="it doesn't meen that has to be correct";
  strAPoner[30]="it doesn't mean that has to be correct";

  strASust[31]="visualize the deductions";
  strAPoner[31]="visualizes the deductions";

  strASust[32]="quite similar to what we do menthally to solve the game, but much more confortable";
  strAPoner[32]="quite like what we do mentally to solve the game, but much more comfortable";

  strASust[33]="clues ,";
  strAPoner[33]="clues,";

  strASust[34]="confortable";
  strAPoner[34]="confortable";

  strASust[35]="Ofcourse";
  strAPoner[35]="Of course,";

  strASust[36]="Sumary";
  strAPoner[36]="Summary";

  strASust[37]="Why ?";
  strAPoner[37]="Why?";

  strASust[38]="fullfill";
  strAPoner[38]="complete";

  strASust[39]="has to";
  strAPoner[39]="must";

  strASust[40]="and let's you learn";
  strAPoner[40]="and lets you learn";

  strASust[41]="exhanging";
  strAPoner[41]="exchanging";
  
  strASust[42]="Begining";
  strAPoner[42]="Beginning";

  strASust[43]="porpouses";
  strAPoner[43]="porpoises";

  strASust[44]="it is true when one part is true and the rest are false";
  strAPoner[44]="it is true when one part is true, and the rest are false";
  
  strASust[45]="proffesor";
  strAPoner[45]="professor";

  strASust[46]="funcionality";
  strAPoner[46]="functionality";
  
  strASust[47]="See  'game aditional menus' page";
  strAPoner[47]="See ‘game additional menus' page";

  strASust[48]="game wildcards has changed to check answers";
  strAPoner[48]="game wildcards have changed to check answers";

  strASust[49]="It is still available but you have to activate it on the settings section";
  strAPoner[49]="It is still available, but you must activate it on the settings section";
  
  strASust[50]="exhange";
  strAPoner[50]="exchange";

  strASust[51]="will go trrought";
  strAPoner[51]="will go through";

  strASust[52]="deducte";
  strAPoner[52]="deduce";

  strASust[53]="Why 'more clues' ?";
  strAPoner[53]="Why 'more clues'?";

  strASust[54]="Why 'direct clues' ?";
  strAPoner[54]="Why 'direct clues'?";

  strASust[55]="you  will";
  strAPoner[55]="you will";

  strASust[56]="Before starting the next deduction step";
  strAPoner[56]="Before starting the next deduction step,";

  strASust[57]="anwers";
  strAPoner[57]="answers";

  strASust[58]="thats is:";
  strAPoner[58]="that’s is:";

  strASust[59]="allways";
  strAPoner[59]="always";

  strASust[60]="sequecial";
  strAPoner[60]="sequential";

  strASust[61]="Profesor";
  strAPoner[61]="Professor";

  strASust[62]="can not be true";
  strAPoner[62]="cannot be true";

  strASust[63]="Many times when";
  strAPoner[63]="Many times, when";

  strASust[64]="wich";
  strAPoner[64]="which";

  strASust[65]="becouse";
  strAPoner[65]="because";


  strASust[66]="You  can";
  strAPoner[66]="You can";

  strASust[67]="necesary";
  strAPoner[67]="necessary";

  strASust[68]="you  are";
  strAPoner[68]="you are";

  strASust[69]="Find a solution, and as it only exist one it will be the solution";
  strAPoner[69]="Find a solution, and as it only exists one it will be the solution";
  
  strASust[70]="throught";
  strAPoner[70]="through";

  strASust[71]="you may explore users and grupos";
  strAPoner[71]="you may explore users and groups";

  strASust[72]="aditional";
  strAPoner[72]="additional";

  strASust[73]="yur main score";
  strAPoner[73]="your main score";

  strASust[74]="you can alway select";
  strAPoner[74]="you can always select";

  strASust[75]="When you crete, or join, to a friends group you also create, or join, to the group circuit";
  strAPoner[75]="When you create or join a group of friends, you also create or join the group circuit";
  
  strASust[76]="ypur";
  strAPoner[76]="your";
  
  strASust[77]="Proffesor";
  strAPoner[77]="Professor";
  
  strASust[78]="its better to quit";
  strAPoner[78]="it’s better to quit";
  
  strASust[79]="Proffesor includes the complete funcionality of itysLogic. You may try the Annotation tool, the Solver Tool, the Proffesr tool and, ofcourse, unlimited check-answers and Undo";
  strAPoner[79]="Professor includes the complete functionality of itsLogic. You may try the Annotation tool, the Solver Tool, the Professor tool and unlimited check-answers and Undo";

  //--- Procesa
  string qstr = string.Empty;
  int cantUiTexts=LangTexts.Length;
  int cantStrASust=strASust.Length;
  for (int i=0;i<cantUiTexts;i++)
  {
   qstr=LangTexts[i].text;
   for (int ii=0;ii<cantStrASust;ii++){
    if (qstr.Contains(strASust[ii])){
     LangTexts[i].text=LangTexts[i].text.Replace(strASust[ii],strAPoner[ii]);
    }
   }
  }
  Debug.Log(qstr);
 }
 [ContextMenu("Prepara LangsId")]
 public void PrepLangsIds()
 {
  int cantUiTexts=LangTexts!=null ? LangTexts.Length : 0;
  LangTextsIds=new int[cantUiTexts];
  for (int i=0;i<cantUiTexts;i++)
  {
   if (LangTexts[i]!=null){
    LangTextsIds[i]=repoLangV2.GetDiccId(LangTexts[i].text);
   }
  }
 }
 [ContextMenu("Update UiTexts con Langs0")]
 public void UpdateUiTexts()
 {
  int cantUiTexts=LangTexts!=null ? LangTexts.Length : 0;
  for (int i=0;i<cantUiTexts;i++)
  {
   if (LangTexts[i]!=null && LangTextsIds[i]>=0){
    LangTexts[i].text=repoLangV2.arrLangs[0].arrayStrings[ LangTextsIds[i] ];
   }
  }
 }
 /// <summary>
 /// Appends each LangTexts string to the shared list unless an equal string is already there, so
 /// the list holds distinct texts.
 /// </summary>
 public void CollectLang( List<string> collectLangArray )
 {
  int cantUiTexts=LangTexts.Length;
  for (int i=0;i<cantUiTexts;i++)
  {
   if (!collectLangArray.Contains(LangTexts[i].text)){
    collectLangArray.Add( LangTexts[i].text );
   }
  }
 }
 /// <summary>
 /// Rebuilds LangTextsIds as positions in the collected list; a text not in the list gets -1 and is
 /// logged.
 /// </summary>
 public void ResetIndexLang(List<string> collectLangArray)
 {
  int cantUiTexts=LangTexts.Length;
  LangTextsIds=new int[cantUiTexts];
  for (int i=0;i<cantUiTexts;i++){
   int ix=collectLangArray.IndexOf(LangTexts[i].text);
   LangTextsIds[i]=ix;
   if ( ix<0 ){
    Debug.Log("ResetIndexLang >> texto no encontrado >> "
             +"panelPause >>  "
             +" uiText: "+LangTexts[i].text
             +"  texto: "+LangTexts[i].text
             );
   }
  }
  
 }
 /// <summary>
 /// Writes langArray entries into the texts by their stored ids, logging and skipping any id below
 /// 0.
 /// </summary>
 public void SetUiTextIndexLang(List<string> langArray)
 {
  int cantUiTextsIds=LangTextsIds.Length;
  for (int i=0;i<cantUiTextsIds;i++)
  {
   int ix=LangTextsIds[i];
   if (ix<0)
   {
    Debug.Log("SetUiTextIndexLang >> uiTextID < 0  "+transform.name
             +" >>  "
             +" uiText: "+LangTexts[i].name
             +"  texto: "+LangTexts[i].text
             );
   } else {
    LangTexts[i].text=langArray[ix];
   }
  }
 }
 //--- imagenes de mi ubya
 [ContextMenu("CollectOpImgs")]
 public void CollectOpImgs()
 {
  Image [] imgs=GetComponentsInChildren<Image>(true);
  int cantTotImgs=imgs!=null ? imgs.Length : 0;
  int contAnds=0;
  int contOrs=0;
  int contXors=0;
  for (int i=0;i<cantTotImgs;i++){
   Image im=imgs[i];
   if (im.sprite==null){
    continue;
   }
   if (im.sprite.name==spAnd.name){
    contAnds++;
   }
   if (im.sprite.name==spOr.name){
    contOrs++;
   }
   if (im.sprite.name==spXor.name){
    contXors++;
   }
  }
  imgsAnd=new Image[contAnds];
  imgsOr=new Image[contOrs];
  imgsXor=new Image[contXors];
  contAnds=0;
  contOrs=0;
  contXors=0;
  for (int i=0;i<cantTotImgs;i++){
   Image im=imgs[i];
   if (im.sprite==null){
    continue;
   }
   if (im.sprite.name==spAnd.name){
    imgsAnd[contAnds]=im;
    contAnds++;
   }
   if (im.sprite.name==spOr.name){
    imgsOr[contOrs]=im;
    contOrs++;
   }
   if (im.sprite.name==spXor.name){
    imgsXor[contXors]=im;
    contXors++;
   }
  }
 }
 /// <summary>
 /// Swaps every collected operator image to the sprites held by reposrites.
 /// </summary>
 public void SetOpsImgs()
 {
  SetAndImgs();
  SetOrImgs();
  SetXorImgs();
 }
 public void SetAndImgs()
 {
  int num=imgsAnd!=null ? imgsAnd.Length : 0;
  for (int i=0;i<num;i++){
   if (imgsAnd[i]!=null){
    imgsAnd[i].sprite=reposrites.spopY;
   }
  }
 }
 public void SetOrImgs()
 {
  int num=imgsOr!=null ? imgsOr.Length : 0;
  for (int i=0;i<num;i++){
   if (imgsOr[i]!=null){
    imgsOr[i].sprite=reposrites.spopOr;
   }
  }  
 }
 public void SetXorImgs()
 {
  int num=imgsXor!=null ? imgsXor.Length : 0;
  for (int i=0;i<num;i++){
   if (imgsXor[i]!=null){
    imgsXor[i].sprite=reposrites.spopXor;
   }
  }  
 }

 //------------------- pointer
 private void InicDp(){
  player.dpaNavApp=true;
  player.dpaNavAppCtrlr=dpaCtrlrCod;
  player.ResetPanelDp();
 }
 private void EndDp()
 {
  player.dpaNavApp=false;
  player.dpaNavAppCtrlr=0;
 }
 private void PrepDp(){
  StartCoroutine(WaitAndDpa());
 }
 private void SetReadyDp( bool onoff)
 {
  readyDp=onoff;
 }
 /// <summary>
 /// Waits a frame after opening before focusing the first selectable and enabling Update's input
 /// handling.
 /// </summary>
 IEnumerator WaitAndDpa()
 {
  yield return new WaitForSeconds(0);
  ixSelectableActual=DpaIxFirstInPage();
  DpaSelect(ixSelectableActual);
  SetReadyDp(true);
 }
 /// <summary>
 /// Only selects when the player is in d-pad mode and the index is in range.
 /// </summary>
 void DpaSelect(int ix)
 {
  int cantSelects=selectables!=null ? selectables.Length : 0;
  if (player.modeDpad && ix>=0 && ix<cantSelects)
  {
   selectables[ix].Select();
  }
 }
 private bool IsSelectableActivo(int ixSel)
 {
  int cantSelects=selectables!=null ? selectables.Length : 0;
  if (ixSel>=0 && ixSel<cantSelects){
   if (selectablesType[ixSel]=="but")
   {
    if ( selectables[ixSel].gameObject.activeInHierarchy
      && selectables[ixSel].GetComponent<Button>().enabled )
    {
     return true;
    }
   } else { // es un deslizador
    if ( selectables[ixSel].gameObject.activeInHierarchy )
    {
     return true;
    }
   }
  }
  return false;
 }
 /// <summary>
 /// Per-frame d-pad handling, active only after WaitAndDpa. DpaInput code 99 means no input, and
 /// negative codes are treated as their absolute value. Code 0 closes the panel, 1 to 4 move left,
 /// right, up and down, and 5 submits.
 /// </summary>
 void Update()
 {
  if (!readyDp){
   return;
  }
  if (!player.dpaNavApp){
   Close();
  }
  if (player.dpaNavAppCtrlr!=dpaCtrlrCod){
   Close();
  }

  // The P key toggles the current panel's Animator between speed 0 and 1, and skips d-pad handling
  // for that frame.
  if (Input.GetKeyDown(KeyCode.P) && pagsPanelActual!=null)
  {
   Animator animator=pagsPanelActual.gameObject.GetComponent<Animator>();
   if (animator!=null){
    float pSpeed=animator.speed;
    if (pSpeed>0){pSpeed=0;} else {pSpeed=1;}
    animator.speed=pSpeed;
    return;
   }
  }
  //
  int ddpad=player.DpaInput();
  if (ddpad==99){return;}
  if (ddpad<0){
   ddpad=-ddpad;
  }
  if (ddpad==0){
   player.PlayAudioHud(player.click);
   Close();
   return;  
  }
  int cantSelects=selectables!=null ? selectables.Length : 0;
  if (cantSelects==0){
   return;
  }
  if (ixSelectableActual<0 || ixSelectableActual>=cantSelects){
   ixSelectableActual=DpaIxFirstInPage();
   DpaSelect(ixSelectableActual);
   return;
  }
  int cantSelMovs=selectMovs!=null ? selectMovs.Length : 0;
  // Each direction follows the selectMovs neighbour, or without an entry steps by one with
  // wrap-around. Up to 16 steps skip inactive selectables; if none is found, focus stays on the
  // last index tried.
  if (ddpad==1)
  {
   player.PlayAudioHud(player.click);
   int vMax=16;
   for (int i=0;i<vMax;i++){
    cantSelMovs=selectMovs!=null ? selectMovs.Length : 0;
    if (ixSelectableActual>=0 && ixSelectableActual<cantSelMovs)
    {
     int newSel=selectMovs[ixSelectableActual].lf;
     if (newSel>=10000){
      ActionMovTo(ixSelectableActual,newSel);
      return;
     }
     ixSelectableActual=newSel<1000 ? newSel : SpecialMovTo(ixSelectableActual,newSel);
    } else {
     if (ixSelectableActual<=0){
      ixSelectableActual=cantSelects-1;
     } else {
      ixSelectableActual--;
     }
    }
    if (IsSelectableActivo(ixSelectableActual)){
     break;
    }
   }
   DpaSelect(ixSelectableActual);
  } else if (ddpad==2)
  {
   player.PlayAudioHud(player.click);
   int vMax=16;
   for (int i=0;i<vMax;i++){
    cantSelMovs=selectMovs!=null ? selectMovs.Length : 0;
    if (ixSelectableActual>=0 && ixSelectableActual<cantSelMovs)
    {
     int newSel=selectMovs[ixSelectableActual].ri;
     if (newSel>=10000){
      ActionMovTo(ixSelectableActual,newSel);
      return;
     }
     ixSelectableActual=newSel<1000 ? newSel : SpecialMovTo(ixSelectableActual,newSel);
    } else {
     if (ixSelectableActual>=cantSelects-1){
      ixSelectableActual=0;
     } else {
      ixSelectableActual++;
     }
    }
    if (IsSelectableActivo(ixSelectableActual)){
     break;
    }
   }
   DpaSelect(ixSelectableActual);
  } else if (ddpad==3)
  {
   player.PlayAudioHud(player.click);
   int vMax=16;
   for (int i=0;i<vMax;i++){
    cantSelMovs=selectMovs!=null ? selectMovs.Length : 0;
    if (ixSelectableActual>=0 && ixSelectableActual<cantSelMovs)
    {
     int newSel=selectMovs[ixSelectableActual].up;
     if (newSel>=10000){
      ActionMovTo(ixSelectableActual,newSel);
      return;
     }
     ixSelectableActual=newSel<1000 ? newSel : SpecialMovTo(ixSelectableActual,newSel);
    } else {
     if (ixSelectableActual<=0){
      ixSelectableActual=cantSelects-1;
     } else {
      ixSelectableActual--;
     }
    }
    if (IsSelectableActivo(ixSelectableActual)){
     break;
    }
   }
   DpaSelect(ixSelectableActual);
  } else if (ddpad==4)
  {
   player.PlayAudioHud(player.click);
   int vMax=16;
   for (int i=0;i<vMax;i++){
    cantSelMovs=selectMovs!=null ? selectMovs.Length : 0;
    if (ixSelectableActual>=0 && ixSelectableActual<cantSelMovs)
    {
     int newSel=selectMovs[ixSelectableActual].dn;
     if (newSel>=10000){
      ActionMovTo(ixSelectableActual,newSel);
      return;
     }
     ixSelectableActual=newSel<1000 ? newSel : SpecialMovTo(ixSelectableActual,newSel);
    } else {
     if (ixSelectableActual>=cantSelects-1){
      ixSelectableActual=0;
     } else {
      ixSelectableActual++;
     }
    }
    if (IsSelectableActivo(ixSelectableActual)){
     break;
    }
   }
   DpaSelect(ixSelectableActual);
  }
  //------------------
  // Enter
  //------------------
  if (ddpad==5)
  {
      player.PlayAudioHud(player.click);
   // With nothing selected, an out-of-range focus is reset. When our focused selectable is
   // selected and is a "but", a submit event presses it. A different selected object gets focus
   // moved back to ours.
   if (EventSystem.current.currentSelectedGameObject==null)
   {
    cantSelects=selectables!=null ? selectables.Length : 0;
    if (ixSelectableActual<0 || ixSelectableActual>=cantSelects){
     ixSelectableActual=DpaIxFirstInPage();
     DpaSelect(ixSelectableActual);
     return;
    }
   } else if (EventSystem.current.currentSelectedGameObject==selectables[ixSelectableActual].gameObject )
   {
    cantSelects=selectables!=null ? selectables.Length : 0;
    if (ixSelectableActual>=0 && ixSelectableActual<cantSelects && selectablesType[ixSelectableActual]=="but"){
     ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject,new BaseEventData(EventSystem.current),ExecuteEvents.submitHandler);
    } 
   } else {
    Debug.Log(" return  en selectable que no es el activo");
    DpaSelect(ixSelectableActual);
   }
  }
 }
 /// <summary>
 /// Moves d-pad focus to the first selectable with the given GameObject name; an unknown name
 /// leaves focus unchanged.
 /// </summary>
 public void ExternalSelectBut(string qSelectableName)
 {
  int cantSelects=selectables!=null ? selectables.Length : 0;
  for (int i=0;i<cantSelects;i++){
   if (selectables[i]!=null && selectables[i].name==qSelectableName){
    ixSelectableActual=i;
    DpaSelect(ixSelectableActual);
    break;
   }
  }
 }
 private int DpaIxFirstInPage()
 {
  return ixSelInic;
 }
 /// <summary>
 /// Both move codes send focus back to ixSelInic, so d-pad moves never leave this panel.
 /// </summary>
 private void ActionMovTo( int ixSelec,int codMov )
 {
  ixSelectableActual=DpaIxFirstInPage();   // simplemente posiciono en el primero
  DpaSelect(ixSelectableActual);
 }
 private int SpecialMovTo( int ixSelec,int codMov )
 {
  // del panel info no salgo con flechas
  return DpaIxFirstInPage();
 }
}
