/*
 * Holds the inspector-configured state of the game page: clue-list layout, zoom, drag, annotation,
 * summary and solver panels, and a set of highlighters (AutoFillOnOff) that point the player at
 * the next annotation or answer the professor mode wants. The methods shown manage those
 * highlighters. DesactivaDestacadores hides the main highlighter and then every next-answer
 * highlighter. ActivaDestacadoresNextAnswer hands activation to a coroutine.
 * ActivaDestacadoresNextAnswerOLD first clears every next-answer highlighter. It then reads the
 * profAnsw_* fields to pick one of three views (answer SLVs, summary or clue list), lights the
 * matching highlighters and, on request, scrolls to the topmost one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public partial class PgCtrlrGame2 : MonoBehaviour
{

       public int IxlSymbToSelect = 0;

       public bool videoshow = false;

       [Space(10)]
       public naveCtrlr player;

       public PnlCtrltGame pnlgamectrlr = null;
       public PgCtrlrGame1 pnlGame1ctrlr;
       public PanelAnswerCtrlr panelAnswers;

       public SolverEye solvereye;

       public ProfessorInfo profesor;      // script del profesor en posición para Portrait
       public AutoCLoseLandscape profVertical; // script del profesor en posición para Landscape
       public GameObject goXsalvavidas;
       public GameObject goXprofesor;
       public GameObject goXchkAnswr;
       public RectTransform rtProfPortrait;
       public MsgsSolver msgSolverPanl;
       public PanelInfoOps pinfo;

       public float propHi_durationIn = 1;
       public float propHi_durationOut = 1;
       public int propHi_ciclosToColor2 = 1;
       public float propHi_sizeFactor = 2;
       public float propHi_timeToAutoEnd = 0;
       [Space(10)]
       public AutoFillOnOff destacador;

       [Space(10)]
       public AutoFillOnOff[] destacadoresPistas;
       public AutoFillOnOff[] destacadoresResumen;
       public AutoFillOnOff destacadorSLVs;

       [Space(5)]
       public bool profAnsw_Activo = false;
       /// <summary>
       /// Symbol index highlighted when profAnsw_dsymbNext_tipo is 0 to 2; -1 until a hint is
       /// computed.
       /// </summary>
       public int profAnsw_dsymbNext = -1;
       /// <summary>
       /// Selects which highlighter path is used: 0 to 2 mark the single symbol profAnsw_dsymbNext,
       /// 4 marks an answer SLV, and any other value marks every symbol in
       /// profAnsw_varNext_dsymbsNext.
       /// </summary>
       public int profAnsw_dsymbNext_tipo = -1;
       /// <summary>
       /// Index into pnlGame1ctrlr.gameAnswers used only in the tipo 4 path; it must be a valid
       /// index there or the lookup throws.
       /// </summary>
       public int profAnsw_dsymbNext_AnswerPos = -1;
       /// <summary>
       /// In the tipo 4 path, 0 takes the answer's i component and any other value takes its f
       /// component; the unused component is sent as -1.
       /// </summary>
       public int profAnsw_dsymbNext_AnswerPos_PoC = -1;
       public int profAnsw_modoPS = -1;
       public int profAnsw_FirstVar = -1;
       public int profAnsw_SecondVar = -1;
       public int profAnsw_ActualVar = -1;
       /// <summary>
       /// Colour for the single-symbol highlight, the tipo 0 to 2 case.
       /// </summary>
       public Color profAnsw_Color1 = Color.white;
       /// <summary>
       /// Colour applied to every highlighter shown for the profAnsw_varNext_dsymbsNext list.
       /// </summary>
       public Color profAnsw_Color2 = Color.white;
       /// <summary>
       /// Fill colour handed to destacadorSLVs.AutoStart when an answer SLV is marked.
       /// </summary>
       public Color profAnsw_ColorSlv = Color.white;
       /// <summary>
       /// Size factor and fade duration passed straight to destacadorSLVs.AutoStart in the SLV
       /// path.
       /// </summary>
       public float profAnsw_markSizefactor = 1.25f;
       public float profAnsw_markFadeDuraction = 3;
       public List<int> profAnsw_varNext_dsymbs;
       public List<int> profAnsw_varNext_dsymbs2;
       /// <summary>
       /// Symbols highlighted together when the hint is not of tipo 0 to 2; a null list is treated
       /// as empty, so no highlighter is shown and no scroll happens.
       /// </summary>
       public List<int> profAnsw_varNext_dsymbsNext;
       public string profAnsw_ExplicacTxt = null;
       public string profAnsw_CodExplicac1 = null;
       public string profAnsw_CodExplicac2 = null;
       public string profAnsw_CodExplicac3 = null;

       [Space(10)]
       public RectTransform rtCanvas;
       public RepoSprite repoSprites;
       public RepoColors repoColors;
       public ScrollRect scroll;
       public RectTransform pageRect;

       [Space(10)]
       public RectTransform scrollViewRect;
       public RectTransform viewPortRect;
       public RectTransform contentRect;
       public ScrollPanel scrollpanel;

       [Space(10)]
       public wMaxPistas popupMaxPistas;
       public wMaxPistas popupMaxPistasS1;

       [Space(10)]
       public bool  showCluesText = true;
       public float scrollDecRate = 0.135f;
       public float txClueHmin = 20;
       public float txClueZoomMin = 1;
       public float txClueZoomMax = 3;
       public bool  txClueToUpper = true;

       [Space(10)]
       public float marginListaPistasNor = 4;
       public float sepVerListaPistasNor = 4;
       public float marginPanelPistaTopNor = 5;
       public float marginPanelPistaBotNor = 5;
       public Color butCluesTextColorNor = Color.white;

       [Space(10)]
       public RectTransform pistaPanelModelRect;
       public RectTransform pistaContentPanelModelRect;
       public Text pistaContentTextOrden;

       [Space(5)]
       public RectTransform pistaPanelModelRectAlt;
       public RectTransform pistaContentPanelModelRectAlt;
       public Text pistaContentTextOrdenAlt;

       [Space(5)]
       public RectTransform pistaPanelModelRectAnot;
       public RectTransform pistaContentPanelModelRectAnot;
       public Text pistaContentTextOrdenAnot;

       public RectTransform fondoListaItemSymbs;
       public float fondoListaItemSymbMarginHor;

       [Space(10)]
       public RectTransform[] pistasBase;
       public RectTransform[] pistasBaseAlt;
       public RectTransform[] pistasBaseAnot;
       public RectTransform[] pistasBaseResumen;
       public Vector2[] pistasBaseSizes;
       public int[]   pistasNumFrames;
       public RectTransform op;
       public Image imCluesText1;
       public Image imCluesText2;
       public Image imCluesText3;
       [Space(10)]
       public Color colorMasPistasNormal = Color.grey;
       public Color colorMasPistasAdic = Color.red;
       public Color colorMasPistasFIn = Color.grey;

       [Space(10)]
       public Transform contentTransf;
       [Space(10)]
       public float marginListaPistasAlt = 4;
       public float sepVerListaPistasAlt = 12;
       public float marginPanelPistaTopAlt = 8;
       public float marginPanelPistaBotAlt = 8;
       public Color butCluesTextColorAlt = Color.gray;

       public float marginListaPistas = 4;
       public float sepVerListaPistas = 4;
       public float marginPanelPistaTop = 5;
       public float marginPanelPistaBot = 5;
       public float marginPropContentLeft = 6;

       public float panelW = 0;
       public float pistaW = 0;

       public float scrollViewBotMargin = 60;
       public float ContentViewRightMargin = 15;

       public float velocScroll = 200f;
       public float maxTomeToScroll = 0.7f;
       [Space(10)]
       public Color colorTrue = Color.green;
       public Color colorFalse = Color.red;
       /// <summary>
       /// Selection colours, one for a single selected item and one for several.
       /// </summary>
       public Color colorSelect1 = Color.cyan;
       public Color colorSelectN = Color.yellow;

       [Space(5)]
       public float duracResaltaMoreClues = 0.6f;
       public AnimationCurve acResaltamgMoreClues = AnimationCurve.EaseInOut(0, 0, 1, 1);

       [Space(10)]
       public UnityEngine.UI.Button butMoreClues;
       public Image butImgMoreClues;
       public Image butImgMoreCluesAuto;
       public Text txtMoreClues;
       public Image imgMoreClues;

       [Space(10)]
       public UnityEngine.UI.Button butMoreCluesS1;
       public Image butImgMoreCluesS1;
       public Image butImgMoreCluesS1Auto;
       public Text txtMoreCluesS1;
       public Image imgMoreCluesS1;

       /// <summary>
       /// Ids paired with the three "more clues" captions below; LangTexts and LangTextsIds are
       /// parallel arrays, so index i of one belongs to index i of the other.
       /// </summary>
       public int txtoMasPistasNormalId;
       public int txtoMasPistasAdicId;
       public int txtoMasPistasFinId;
       public Text[] LangTexts;
       public int[] LangTextsIds;
       [Space(10)]
       public string txtoMasPistasNormal = "more clues";
       public string txtoMasPistasAdic = "aditional clue";
       public string txtoMasPistasFin = "no more clues availables";

       public float animPistaDuration = 0.3f;
       public float animinicDeltaY = 100f;
       public float animInicDurac = 0.6f;

       public bool showTextOrden = true;

       [Space(10)]
       public int numPistas;
       public int numMaxPistas;
       public int numPistasAdic;

       [Space(10)]
       public float zoomX = 1;
       /// <summary>
       /// Zoom bounds and start value for the current page; deltaMinToZoom is the smallest change
       /// treated as a zoom step.
       /// </summary>
       public float zoomMaxPActual = 3;
       public float zoomMinPActual = 0.25f;
       public float zoomStartPActual = 1;
       public float deltaMinToZoom = 0.05f;
       public Slider sliderZoom;
       [Space(10)]
       public Slider s1sliderZoom;

       [Space(10)]
       public int maxLins = 3;
       public float sepLins = 10;
       public bool centrarProps = false;

       /// <summary>
       /// Tuning values kept next to the clue layout fields (maxLins, sepLins); their use is not
       /// visible here.
       /// </summary>
       public int rndNumProps = 7;
       public int rndLevPistas = 9;
       /// <summary>
       /// Per-line layout data for the proposition rows; private, so it is not serialized by the
       /// inspector.
       /// </summary>
       Vector2[] linsWH;
       public Vector2 opWH; // height,valor
       V2i[] propOfLIn;

       public Pista[] gpistas;
       public GameVar[] gvars;

       [Space(5)]
       public bool allowDragSymbsTrues = true;
       public float minDeltaXtoDragTrues = 20;
       public float minDeltaYtoDragFactor = 1;
       public float maxDeltaYtoDragFactor = 4f;
       public float dragStartAlpha = 0.6f;
       public float dragDuration = 1;
       public AnimationCurve acPsDrag = AnimationCurve.EaseInOut(0, 0, 1, 1);
       public float psDragStartAlpha = 1f;

       public AnimationCurve acResaltaDedo = AnimationCurve.EaseInOut(0, 0, 1, 1);
       public float duracResaltDedo = 0.2f;

       [Space(10)]
       public bool anotationsOn = false;
       public bool resumenOn = false;
       public bool solverOn = false;
       public bool solverActivado = false;
       public bool solverConsistActivado = false;
       public Color imIcoWatchVideoOn = Color.white;
       public Color imIcoWatchVideoOff = Color.gray;

       public GameObject goPanelMaxInfoPlus = null;

       [Space(5)]
       public bool DropSoloUserAnswersOk = false;
       public bool DropSoloAnswersOk = false;
       public RectTransform rtDragTrues;
       public Image[] imDragMarcos;
       public Image[] imDragSymbs;
       public RectTransform rtDragTruesPc;

       [Space(5)]
       public RectTransform rtDedoUp;
       public RectTransform rtDedoRi;
       public RectTransform rtDedoLf;
       public RectTransform rtDedoDn;

       [Space(5)]
       public Button btMenuARS;
       public Image imMenuARS_Anot;
       public Image imAnotOn;
       public Image imMenuARS_Resum;
       public Image imMenuARS_Solver;
       public Image imSolverOn;
       public Image imConsistIco;
       public Image imSolverConsistOn;

       [Space(5)]
       public RectTransform rtPanelAnotActivate;

       public GameObject goButAnotActivPro;
       public Text txLevel1;
       public Text txAccessAT;
       public GameObject goButAnotActivGolden;
       public Text txAnotNumGoldens;
       public GameObject goButAnotActivNoGolden;
       public RectTransform rtPanelAutoAnot;
       public Toggle togAutoAnotac;

       public GameObject goPnlAnotActivInfo;
       public GameObject goPnlAnotActivpromos;
       public Text txAnotWatchPromo;
       public Text txAnotWaitPromo;
       public Text txAnoNoPromo;
       public Button butAnotWatchVideo;
       public Image imIcoWatchVideo;


       [Space(5)]
       public RectTransform rtPanelAnotMenu;
       public Text txNoSymbSelecc;
       public Button butAnotMarcaTrue;
       public Button butAnotMarcaFalse;
       public Button butAnotMarcaSearch;
       public Button butAnotMarcaQuitar;

       [Space(5)]
       public RectTransform rtPanelResumen;
       public RectTransform rtPanelResumenContainerSup;

       [Space(5)]
       public RectTransform rtResumenTrues;
       public ScrollRect scrlResumenTrues;
       public RectTransform rtResumenTruesViewPort;
       public RectTransform rtResumenTruesContent;
       public Text txNoAnotTrues;

       [Space(5)]
       public RectTransform rtResumenFalses;
       public ScrollRect scrlResumenFalses;
       public RectTransform rtResumenFalsesViewPort;
       public RectTransform rtResumenFalsesContent;
       public Text txNoAnotFalse;

       [Space(5)]
       public RectTransform rtPanelResumentMenu;
       /// <summary>
       /// Filter buttons for the summary; each pairs a button with an image and an "On" check
       /// image, one set per variable count.
       /// </summary>
       public Button butResumenFiltraDupla; // boton grafico para activa o desactivar el filtro de duplas (en todos los casos)
       public Image filtroDuplaOn; // check visual de filtro de Duplas on
       public Button butResumenFiltra1Var;
       public Image filtro1Var;
       public Image filtro1VarOn;
       public Button butResumenFiltra2Var;
       public Image filtro2Var;
       public Image filtro2VarOn;
       public Button butResumenFiltra3Var;
       public Image filtro3Var;
       public Image filtro3VarOn;

       public float rtPanelsTruesFalsesMargin = 10;

       [Space(5)]
       public Sprite spV3_1;
       public Sprite spV3_2;
       public Sprite spV3_3;
       [Space(5)]
       public Sprite spV2_1;
       public Sprite spV2_2;

       [Space(5)]
       public Button butResumenAnswerStep;
       public Image imStepAnswersIcoResumen;
       public Slider sldrAnswersStepsResumen;

       [Space(5)]
       public Button butResumenReset;

       [Space(5)]
       public Image imStepIco;
       public Slider sldrSteps;
       public Slider sldrStepsProf;    // slider/before/after mediante imagenes, para el profesor
       [Space(5)]
       public Image imStepAnswersIco;
       public Slider sldrAnswersSteps;
       public Slider sldrAnswersStepsProf;
       [Space(5)]
       public Image imStepCluesOnOff;
       public Image imStepAnswersOnOff;
       public Image imStepAnswersResumenOnOff;

       public Sprite spOn;
       public Sprite spOff;
       public Color imStepOn = Color.white;
       public Color imStepOff = Color.gray;

       [Space(5)]
       public RectTransform rtPanelSolverActivate;
       public GameObject goButSolverActivPro;
       public Text txSolverLevel1;
       public Text txSolverAccessSolver;
       public GameObject goButSolverActivGolden;
       public Text txSolverNumGoldens;
       public GameObject goButSolverActivNoGolden;
       public RectTransform rtPanelAutoSolver;
       public Toggle togAutoSolver;

       public GameObject goPnlSolverActivInfo;
       public GameObject goPnlSolverActivpromos;
       public Text txSolverWatchPromo;
       public Text txSolverWaitPromo;
       public Text txSolverNoPromo;
       public Button butSolverWatchVideo;
       public Image imIcoSolverWatchVideo;

       [Space(5)]
       public RectTransform rtPanelSolverMenu;

       public Button butSolverProffesor;
       public int icoIxProf;

       public DiccProfessor d;

       [Space(10)]
       public bool animUseCurves;
       public bool scaleX = true;
       public bool scaleY = true;
       public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
       public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);
       public float timeAnim = 0.4f;
       public float timeAnimOff = 0.3f;

       public RectTransform rtSAutoScalePanel;
       public AnimationCurve acAutoScale = AnimationCurve.EaseInOut(0, 0, 1, 1);
       public float timeAnimAutoScale = 0.4f;

       [Space(10)]
       public RectTransform rtPanHostPistas;
       public AnimationCurve acPanHostPistasScale = AnimationCurve.EaseInOut(0, 0, 1, 1);
       public float panHostPistasAnimDurac = 0.6f;

       [Space(5)]
       public List<AnotatSymb> lsSymbs;

       [Space(5)]
       AnotPropCtrlr anotPropCtrlrSelecc;
       public int anotSymSelccIx;
       public int anotSymbSelccPista;
       public int anotSymbSeleccPropIx;
       [Space(5)]
       public Color colMarcaTrue = Color.green;
       public Color colMarcaFalse = Color.red;
       public Color colMarcaSearch = Color.white;
       public Color colMarcaNada = Color.black;

       [Space(5)]
       public Sprite spImgAnotNorm;
       public Sprite spImgAnotResalt;

       [Space(5)]
       public Color colorFondoResumenNorm = Color.white;
       public Color colorFondoResumenResal = Color.gray;

       public AnimationCurve acFadeImgAnot = AnimationCurve.EaseInOut(0, 0, 1, 1);
       public float animFadeImgPropVeloc = 2;
       /// <summary>
       /// Handle of the fade animation on the selected proposition image, kept so it can be
       /// referred to after it starts.
       /// </summary>
       IEnumerator corutAnimImagenPropSelecc;

       [Space(5)]
       public GameObject[] goPistas;
       public float[] posPistasUp;
       public float[] posPistasDn;

       /// <summary>
       /// Indices and on-screen objects for the true and false summary lists, each with parallel
       /// arrays of upper and lower positions.
       /// </summary>
       public List<int> ptrsTrues;
       public GameObject[] goSymbsTrues;
       public float[] posSymbTruesUp;
       public float[] posSymbTruesDn;

       public List<int> ptrsFalse;
       public GameObject[] goSymbsFalses;
       public float[] posSymbFalsesUp;
       public float[] posSymbFalsesDn;

       [Space(10)]
       public Transform tmark_MoreClues;
       public int pPanWrongAnot;
       public int pPanZoom;

       [Space(10)]
       public bool fd;
       public bool f0;
       public bool f1;
       public bool f2;
       bool fd_bak;
       bool f0_bak;
       bool f1_bak;
       bool f2_bak;

       /// <summary>
       /// Private scroll bookkeeping: a pending clue index and the last seen scroll positions for
       /// the clue list and the two summary lists.
       /// </summary>
       int skipUpdatePista = -1;
       float lastScrollPos = -333333;
       float lastScrollPosTrues = -333333;
       float lastScrollPosFalses = -333333;

       bool autoScrollOn = false;
       ArrayAnotPropCtrlr[] listaPistasAnotCtrlrs;
       IEnumerator coroutineScroll = null;

       /// <summary>
       /// One Coroutine handle per kind of long-running animation or step sequence, so each can be
       /// tracked separately.
       /// </summary>
       Coroutine corutChkAnotActivate;
       Coroutine corutChkSolverActivate;
       Coroutine corutPseudoDragPropToAnswer;
       Coroutine corutNextAnswerStep;
       Coroutine corutScrollAndFill;
       Coroutine corutScrollProp;
       Coroutine corutPseudoDragProp;
       Coroutine corutDoGame;
       Coroutine corutResumenToAnswers;
       Coroutine corutMarcaSymb;
       Coroutine corutScrollSymbs;
       Coroutine corutNextNpistas;
       Coroutine corutAnimResaltaImagen;
       Coroutine corutAnimDedo;

       bool started;
       bool startedAsPro;

       public ArrayListDuplas[] rDxVar;
       public ArrayListV2i[] rPxVar;
       public ArrayListV2i[] rCxVar;
       public ArrayListV2i[] rPdisjxVar;
       public ArrayListV2i[] rCdisjxVar;

       public int[] kD_DD;
       public int[] kD_PP;
       public int[] kD_CC;
       public int[] kDd_PP;
       public int[] kDd_CC;
       public int[] kE_DD;
       public int[] kE_PP;
       public int[] kE_CC;
       public int[] kEd_PP;
       public int[] kEd_CC;

       public int[] valVars;
       public int[] valVarsD;
       public int[] valVarsP;
       public int[] valVarsC;

       [Space(10)]
       public string sincolor = string.Empty;
       /// <summary>
       /// Two separate code sets for message panels; both use -1 for none and reuse the values 1 to
       /// 5, so a code only has meaning together with the set it came from.
       /// </summary>
       public int pPanNone = -1;
       public int pPanWrongAnsw = 1;
       public int pPanAnotStep = 2;
       public int pPanAnswInic = 3;
       public int pPanAnswStep = 4;
       public int pPanGameSolved = 5;
       public int pPanWrongAnswStep = 6;
       public int pPanResetFilters = 7;
       public int pPanDummy = 8;
       public int pPanMoreNone = -1;
       public int pPanWhyMorePistas = 1;
       public int pPanWhyDirectPistas = 2;
       public int pPanWhyPanelResumen = 3;
       public int pPanWhyNextDeduct = 4;
       public int pPanWhyNextAnswer = 5;

       /// <summary>
       /// Fragments for building messages with Unity rich text: the colour tags open a coloured
       /// span that finColor closes, and rc and drc insert one or two line breaks.
       /// </summary>
       string sp = " ";
       string coma = ", ";
       string punto = ". ";
       string rc = "\n";
       string drc = "\n\n";
       string colorOrange = "<color=orange>";
       string colorLightblue = "<color=lightblue>";
       string finColor = "</color>";

       public float timeWaitEntreFillAnswers = 0.2f;
       /// <summary>
       /// Last symbol and action handled, both -1 until something has been processed.
       /// </summary>
       int lastDsymb = -1;
       int lastAccion = -1;
       public int IxPosTestChkPistaSolve = -1;

       /// <summary>
       /// Hides the main highlighter if one is assigned, then clears all next-answer highlighters.
       /// </summary>
       void DesactivaDestacadores()
       {
              if (destacador != null)
                     destacador.gameObject.SetActive(false);
              DesactivaDestacadoresNextAnswer();
       }
       /// <summary>
       /// Hides every clue, summary and SLV highlighter used for next-answer hints; unassigned
       /// arrays or the SLV highlighter are skipped.
       /// </summary>
       void DesactivaDestacadoresNextAnswer()
       {
              // A null array counts as length 0, so the loop simply does not run.
              int lg = (destacadoresPistas!=null) ? destacadoresPistas.Length : 0;
              for (int i = 0; i < lg; i++)
              {
                     if (destacadoresPistas[i].gameObject != null)
                            destacadoresPistas[i].gameObject.SetActive(false);
              }
              // Same handling for the summary highlighters, reusing lg.
              lg = (destacadoresResumen!=null) ? destacadoresResumen.Length : 0;
              for (int i = 0; i < lg; i++)
              {
                     if (destacadoresResumen[i].gameObject != null)
                            destacadoresResumen[i].gameObject.SetActive(false);
              }
              if (destacadorSLVs != null)
                     destacadorSLVs.gameObject.SetActive(false);
       }
       /// <summary>
       /// Entry point for showing the next-answer hints; the work runs in the
       /// WaitActivaDestacadoresNextAnswer coroutine, not synchronously in the caller.
       /// </summary>
       void ActivaDestacadoresNextAnswer(bool scrollTo = false)
       {
              StartCoroutine(WaitActivaDestacadoresNextAnswer(scrollTo));
       }
       // activa o desactiva los destacadores et. que muestran la siguiente anotación que necesitaría el solver
       // para SOLO ANOTACIONES solo uno de los dos (pistas/resumen) estará activo, el otro estará desactivado
       // scrollTo: nos indica que deberíamos realizar auto-scroll a la anotación
       void ActivaDestacadoresNextAnswerOLD(bool scrollTo = false)
       {
              // Clearing first means any highlighter not relit below stays hidden. That matters
              // when the hint changes from a list of several symbols to one symbol or to an SLV.
              DesactivaDestacadoresNextAnswer();  // aprovechamos para desactivar destacador
              if (!profAnsw_Activo)
                     return;

              // The SLV check comes before resumenOn, so a tipo 4 hint always marks the answer
              // panel, whichever view is active.
              if (profAnsw_dsymbNext_tipo == 4)
              { // estamos en la fase de poder visualizar los SLVs
                     if (destacadorSLVs == null)
                            return;
                     // Builds the value to look up with only one side set. For example, with PoC 0
                     // and an answer whose i is 3, the value is (3, -1); with PoC 1 and f equal to
                     // 7, it is (-1, 7).
                     V2i j = (profAnsw_dsymbNext_AnswerPos_PoC == 0)
                            ? new V2i(pnlGame1ctrlr.gameAnswers[profAnsw_dsymbNext_AnswerPos].i, -1)
                            : new V2i(-1, pnlGame1ctrlr.gameAnswers[profAnsw_dsymbNext_AnswerPos].f);
                     // Three lookups on panelAnswers with the same value and position give the
                     // SLV, the item index inside it and the rect to mark. They are stored on the
                     // highlighter before AutoStart so that scrolling and marking use the same
                     // item.
                     destacadorSLVs.slv = panelAnswers.AnswerValToSlv(j, profAnsw_dsymbNext_AnswerPos);
                     destacadorSLVs.slvItemIx = panelAnswers.AnswerValToSlvItemIx(j, profAnsw_dsymbNext_AnswerPos);
                     destacadorSLVs.rtToMark = panelAnswers.AnswerValToRtMark(j, profAnsw_dsymbNext_AnswerPos);
                     // Starts the highlight over rtToMark, going from white to profAnsw_ColorSlv,
                     // using the configured size factor and fade duration.
                     destacadorSLVs.AutoStart(destacadorSLVs.rtToMark, Color.white, profAnsw_ColorSlv, 1, string.Empty, profAnsw_markSizefactor, 1, profAnsw_markFadeDuraction, 0);
                     if (scrollTo)
                            StartCoroutine(destacadorSLVs.slv.WaitScrollToItem(destacadorSLVs.slvItemIx));
              }
              else if (resumenOn)
              {       // estamos en modo resumen
                     // Values 0 to 2 mark one symbol in the first highlighter slot; every other
                     // value marks the whole list.
                     if (profAnsw_dsymbNext_tipo>=0 && profAnsw_dsymbNext_tipo<=2)
                     {    // el destacador se refiere a variables nacidas de implicaciones
                            // Slot 0 of the summary highlighters is used for the single symbol.
                            ShowDestacadorResumen(profAnsw_dsymbNext, 0, profAnsw_Color1);
                            if (scrollTo)
                                   ScrollToSymb(profAnsw_dsymbNext, true);
                     }
                     else
                     {    // el destacador se refiere a variables nacidas de disyunciones
                            // Each listed symbol uses the summary highlighter at its own list
                            // position, so list entry i lights slot i.
                            int lg = (profAnsw_varNext_dsymbsNext != null) ? profAnsw_varNext_dsymbsNext.Count : 0;
                            for (int i = 0; i < lg; i++)
                            {
                                   ShowDestacadorResumen(profAnsw_varNext_dsymbsNext[i], i, profAnsw_Color2);
                            }
                            // aunque aparezcan varios destacadores (por si es disyunctiva) hacemos scrollTo en función del primero
                            if (scrollTo && lg > 0)
                            {
                                   // Scrolls to the smallest symbol index in the list. For
                                   // example, for {12, 5, 9}, ixMin becomes 5 and ScrollToSymb(5,
                                   // true) is called. Starting the loop at 0 only compares the
                                   // first entry with itself.
                                   int ixMin = profAnsw_varNext_dsymbsNext[0];
                                   for (int i = 0; i < lg; i++)
                                   {
                                          if (profAnsw_varNext_dsymbsNext[i] < ixMin)
                                                 ixMin = profAnsw_varNext_dsymbsNext[i];
                                   }
                                   // Only one scroll is issued even when several highlighters are
                                   // lit.
                                   ScrollToSymb(ixMin, true);
                            }
                     }
              }
              else
              {       // mostramos anotaciones usando pistas
                     if (profAnsw_dsymbNext_tipo >= 0 && profAnsw_dsymbNext_tipo <= 2)
                     {    // el destacador se refiere a variables nacidas de implicaciones
                            // In the clue view the single symbol is marked through slot 0 of
                            // destacadoresPistas.
                            ShowDestacadorPistas(profAnsw_dsymbNext, 0, profAnsw_Color1);
                     }
                     else
                     {
                            int lg = (profAnsw_varNext_dsymbsNext != null) ? profAnsw_varNext_dsymbsNext.Count : 0;
                            for (int i = 0; i < lg; i++)
                            {
                                   // Entry i of the list lights clue highlighter i, the same
                                   // pairing as in the summary path.
                                   ShowDestacadorPistas(profAnsw_varNext_dsymbsNext[i], i, profAnsw_Color2);
                            }
                            // aunque aparezcan varios destacadores (por si es disyunctiva) hacemos scrollTo en función del primero
                            if (scrollTo && lg > 0)
                            {
                                   // The scroll target in the clue view is a clue position, not a
                                   // symbol index: each symbol is mapped to its proposition's
                                   // propPista and the smallest is kept. For example, symbols
                                   // mapping to clues 4, 2 and 6 give ScrollToPista(2).
                                   int posPropMin = SymbToProp(profAnsw_varNext_dsymbsNext[0]).propPista;
                                   int posProp;
                                   for (int i = 1; i < lg; i++)
                                   {
                                          posProp = SymbToProp(profAnsw_varNext_dsymbsNext[i]).propPista;
                                          if (posProp < posPropMin)
                                                 posPropMin = posProp;
                                   }
                                   ScrollToPista(posPropMin);
                            }
                     }
              }
       }


}
