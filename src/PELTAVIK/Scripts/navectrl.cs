/*
 * Central partial MonoBehaviour for the app's navigation. Its serialized fields hold
 * Inspector-assigned references to panel controllers, canvases, audio sources and clips, dropdowns
 * and texts, along with the language, layout, animation and dpad settings the rest of the class
 * reads. The logic shown here mostly works on cfgActual, the loaded configuration. Null checks and
 * the esGenuine flag gate the pro, annotation and promo accessors, which read and update its promo
 * and golden counters. The GstUpdt_ methods refresh a Gstats record, cfgActual.gst by default,
 * with play totals, identity, a day count and accumulated time. Most accessors that read cfgActual
 * answer false, 0, -1 or an empty string while it is null.
 */
using UnityEngine;

using System;
using System.Collections.Generic;


using System.Xml.Serialization;

using System.Security.Cryptography;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public partial class naveCtrlr : MonoBehaviour {

	public bool  sysLangSupport;
	
	public int  idVersion= 200;  // de momento 200
	public string lenguaje="English"; // por defecto
	public string cultura="US";	// por defecto
	public string  sysLang = string.Empty; // por si acaso...
	


	[Space(10)]
	public cpitCtrlr cpc;	// referencia al controlador de cpit
	public RepoSprite repoSprites;
	public RepoAvatars repoAvatars;
	public RepoLangs repoLangs;
	public RepoLangs repoLangsV2;
	public PnlCtrltGame pnlCtrlrGame;
	public PanelAnswerCtrlr panelAnswers;

	public PnlCtrlStart pnlCtrlStar;
	public PnlCtrlAdv pnlctrlrAdv;
	public PgCtrlrAdv1 pgCtrlrAdv1;

	public PnlGameEndCtrlr gameEndCtrlr;

	public HsScreenCtrlr hsCtrlr;

	public GameDefs gamedefsCtrlr;
	public Crt gameCreator;

	public scCtrlr scc;
	public PgCtrlrGame1 gameAnsersCtrlr;
	public PgCtrlrGame2 gamePistasCtrlr;

	public PanelInfoOps panelInfoOps;

	public ProfessorInfo profesor;

	public GameObject goEventsSys;

	public IapCtrlr iapctrlr;
	public Srnd srnd;

	public PistasHelp panelPistasHelp;
	public PistasHelp panelPistasOpHelp;

	public AppMsgCtrlr appmsg;



	public bool esFirebase;

	[Space(10)]
	public UnityEngine.UI.Image imHsCommOn;

	public int cImHsStatus;
	public float velocRotImChking = 360;
	public Color cImHsIdle = Color.green;
	public Color cImHsWaitingSrv = Color.cyan;
	public Color cImHsNotUpdated = Color.grey;


	[Space(10)]
	public Canvas[] xCanvas;


	[Space(10)]
	public Canvas mainCanvasCanvas;
	public ModoPagina landscapeModoPag= ModoPagina.doble;
	public ModoPagina portratitModoPag;
	public float oversacnTop;
	public float overscanH;
	public float oversacnW;
	public float marginPnlsTop;



	[Space(10)]
	public int panelActivo = 2;
	public int panelPagActiva;
	public float panelAnimTime = 0.4f;
	public float reSizePanelAnimTime = 0.3f;


	[Space(10)]
	public ButtonPanel icoAppButPanel;

	public Color gradoActualStarColor = Color.white;
	public int gradoActualStatus = -1;

	public Color gradoToStarColor = Color.white;

	[Space(10)]
	public int ixUsrCto = 0;     // usr activo
 
	public int circuitSelecc ;   // circuito 
	public int gradoSelecc;
	public int circuloSelecc;
	public int levelSelecc;
	
	public int gameSelecc ;      // qué componente se juega
	public int gradoActual;      // el grado de usu10. valores de 0-5
	public int gradoActualStar;    // 0 a 3. 0 y -1 son lo mismo/
	public int gradoToStar;      // 0 a 3
	public int gradeNews;
	public int levToNum;
	public int gradToNum;

	public int gameStatus;
	public bool gameHasTimmer;
 	public float gameTime;
 	public int gamePuntosXtime;

	public int totUserPtosCto;
	public int totUserPtosGrad;
	public int totUserPtosLev;

	
	public float caratulaAnimTime= 1.5f;

	[Space(5)]
	public Canvas telonCanvas;
	public UnityEngine.UI.Image telonImage;


	[Space(10)]
	public Canvas canvasStart;
	public Image imgPanelStart;
	public Image imgFondoStart;
	public Image imgFondoStartGame;
	
	public AnimationCurve acScaleStartImg;
	public float scaleLogoV = 2;
	public float scaleLogoH = 1;

	public float velocRotFondo = 360;
	public float acelRotFondo = 1.1f;


	public PanelLogo panelLogo;

	public bool inicBlastAudio;


	public AnimationCurve acFadeCircCarat = AnimationCurve.EaseInOut(0,0,1,1);
	public AnimationCurve acFadeGameCarat = AnimationCurve.EaseInOut(0,0,1,1);
	public AnimationCurve acScaleGameCarat = AnimationCurve.EaseInOut(0,0,1,1);

	public float delayBeforeBlast= 0.7f;
	public float delayAfterBlast= 0.3f;

	[Space(10)]
	public float scnW;
	public float scnH;

	public bool isVertical = true;

	public bool isPaused;

	[Space(10)]
	public RectTransform rtRyBtCpitUpDn;
	public float cpitHmin = -70;   // offset y / hideado parciolm
	public float cpitHmax=-35;   // offset y / hideado parciolm
	public bool cpitCentralMoving;
	
	[Space(20)]
	public Cfg0        cfgActual;

	[Space(10)]
	public GameCircuit[] gameCircuits;

	public usrCtoReg[] userCtos;

	public CfgHS       scoreActual;



	[Space(20)]
	public bool audioOn;
	public bool audioFondoOn;
	
	public float audioHudVolume = 1f;
	public float audioFxVolume = 0.4f;
	public float audioFondoVolume = 0.7f;
	
	
	public float audioHudVolumeBase = 1f;
	public float audioFxVolumeBase = 0.4f;
	public float audioFondoVolumeBase = 0.7f;

	public AudioSource audioFondo;
	public AudioSource audioFx;
	public AudioSource audioHud;

	[Space(10)]
	public AudioClip overtura;
	public AudioClip gaming;
	public AudioClip gameEnd;
	public AudioClip fuegos;
	

	public AudioClip click;
	public AudioClip clickAction;
	public AudioClip clickMenu;
	public AudioClip clickActionPeq;
	public AudioClip clickIrA;

	public AudioClip warning;
	public AudioClip acierto;
	public AudioClip fallo;
	public AudioClip queNo;
	
	public AudioClip fadeout;
	
	public AudioClip popupOn;
	public AudioClip popupOff;
	public AudioClip shiftPage;

	public AudioClip gameCompleted;

	public AudioClip appBye;
	public AudioClip story;
	public AudioClip blast;

	public AudioClip ohh;
	public AudioClip bien;

	[Space(10)]
	public bool gamingByCto = true;

	public AudioClip[] gamingAudios;


	[Space(10)]
	public List<string> collectLangList;
	public List<string> collectLangCorrect;

	public string dicc0name;
	public string[] dicc0;
	public string[] langs0;
	public string[] langs00;
	public string[] langsGO;
	public string[] langsGOxxxx;
	public bool[] langsApple;


	[Space(10)]
	public string[] dicc1;
	[Space(10)]
	public string[] dicc2;
	[Space(10)]
	public bool idiomaEsRL;
	public string[] idiomasRL;

	[Space(10)]
	public string[] langs1;

	public int maxDiccItems = 90;
	public int maxLangItems = 12;

	[Space(10)]
	public Dropdown dListLangs;
	public Dropdown dListLangsWelcome;
	public Dropdown dGameCircuits;
	public Dropdown dpUser;
	public int maxUsers = 5;
	public Dropdown dpFriends;
	public Sprite dpFriendsSprite;
	public Sprite dpFriendsSpriteWorld;
	public Sprite dpFriendsSpriteFriends;
	public int maxFriends = 6;

	public Dropdown dpLopAnd;
	public Dropdown dpLopOr;
	public Dropdown dpLopXor;

	public Image imAvatarActual;

	

	[Space(10)]
	public Image userAvatarIcon;
	public Text userAvatarName;

	public Image userGradoActual;
	public Image userGradoActualStar;

	[Space(10)]
	public Image userGradoTo;
	public Image userGradoToStar;
	public Text userGradoNumTo;
	public Text userLevNumTo;

	public Image userPctgLev;
	public Image userPctgGrad;
	
	[Space(10)]
	public Text userCtoPuntos;
	public Text userGradPuntos;
	public Text userLevPuntos;

	public PuntuacionCounter userTotcounter;
	public PuntuacionCounter userGradcounter;
	public PuntuacionCounter userLevcounter;
	public PuntuacionCounter userGradNumcounter;
	public PuntuacionCounter userLevNumcounter;

	public Image userCirc1B;
	public Image userCirc2B;
	public Image userCirc3B;

	public Image userCirc1F;
	public Image userCirc2F;
	public Image userCirc3F;

	public CirclesShowNextLev circlesshow;

	public Image userCirc1X;
	public Image userCirc2X;
	public Image userCirc3X;

	public Text userNewGameText;
	public Image userNewGameImg1;

	[Space(10)]
	public bool onReadyAnimRings;
	public bool onReadyAnimUsr;
	public bool onReadyAnimAvatar;
	public bool onReadyAnimGradeAct;
	public bool onReadyAnimGradeActSpec;
	public bool onReadyAnimTots;
	public bool onReadyAnimLevToNum;

	public AnimationCurve acUserFade;
	public AnimationCurve acAvatarFade;
	public AnimationCurve acGradeActFade;
	public AnimationCurve acGradeActFadeSpec;
	public AnimationCurve acRingsAnim;
	public AnimationCurve acRingsFade;
	public AnimationCurve acGradeToFade;


	[Space(10)]
	public PanelGrades panelGrades;

	public PuntuacionCounter CpitPuntCounter;
	public TimmerCounter CpitTimmer;
	public ClepsidraCounter CpitClepsidra;
 	public Text CpitPuntuacionGameActual;
 	public Text CpitIndicacionesGameActual;
 	
 	public int puntuacionGameActual;

 	public Button CpitPuntuacBut;
 	public Image imPuntBut;

 	public RectTransform rtPanelIcosPags;
 	public Image imButShoPagDcha;
 	public Image imButShoPagIzda;
 	public RectTransform rtImButShoPags;
 	public RectTransform rtImButShoPagDcha;
 	public RectTransform rtImButShoPagIzda;

 	public RectTransform rtButGoGame;

 	public GameObject goButCpitUpDnFondo;

	[Space(10)]
 	public int mccAxeAnim =1;
 	public float mccAngleAnim =45;
 	public float mccTimeAnim =0.3f;
	[Space(10)]
 	public bool momentAskReward;

	public float circleFxAlpha = 0.4f;

	public Color colPuntButScore = Color.red;
	public Color colPuntButText = Color.yellow;
	
	public float clepsPosX_hor =-170;
	public float clepsPosX_horClock4d =-135;
	public float clepsPosY_hor;
	public float clepsScale_hor =1f;

	public float goGameScaleX_hor =1f;
	public float goGameScaleY_hor =1f;

	public float clepsPosX_ver =-30;
	public float clepsPosY_ver =-8;
	public float clepsScale_ver =0.75f;

	public float goGameScaleX_ver =0.6f;
	public float goGameScaleY_ver =1f;

	public Text[] LangTexts;
	public int[] LangTextsIds;

	public string sStart = "start";
	public string sStartGame = "start game";
	public string sStartGameOrGrade = "start game or select grade";
	public string sCircuitCompleted = "circuit completed, select circuit";
	public string sAllCircuitsCompleted= "all circuits completed";
	public string sAllCircuitsCongrats= "all circuits completed, congratulations champion ! ";
	public int ptosAskReward = 20000;

	public int sStartId;
	public int sStartGameId;
	public int sStartGameOrGradeId;
	public int sCircuitCompletedId;
	public int sAllCircuitsCompletedId;
	public int sAllCircuitsCongratsId;

	public int[] sCircuitsNamesIds;

	[Space(10)]
	public ArrayStrings[] langsCluesText;


	

	public bool mccAnimOn;

	[Space(10)]
	public TextMesh testText;
	/// <summary>
	/// When secpro and testpro are both true, EsPro returns estestpro before any other check. This
	/// holds even with no cfgActual loaded and with esGenuine false.
	/// </summary>
	public bool secpro=false;
	public bool testpro =false;
	public bool estestpro =false;


	/// <summary>
	/// The getter checks in this order: the test override, then a missing cfgActual (false), then
	/// esGenuine false (false), and only then cfgActual.esPro. The setter drops the value silently
	/// while cfgActual is null.
	/// </summary>
	public bool EsPro{
		get{
			if(secpro && testpro )
				return estestpro;
			if( cfgActual == null)
				return false;
			if(!esGenuine)
				return false;
			return cfgActual.esPro;
		}
		set{
			if( cfgActual != null)
				cfgActual.esPro = value;
		}
	}
	/// <summary>
	/// Same gating as EsPro without the test override: cfgActual must be loaded and esGenuine true
	/// before cfgActual.esAnot is returned. Writes are ignored while cfgActual is null.
	/// </summary>
	public bool EsAnotation{
		get{
			if( cfgActual == null)
				return false;
			if(!esGenuine)
				return false;
		return cfgActual.esAnot;
		}
		set{
			if( cfgActual != null)
				cfgActual.esAnot = value;
		}
	}
	/// <summary>
	/// Only an activeIL value of exactly 1 counts as active; 0, 2 or negative values all give
	/// false.
	/// </summary>
	public bool   EsIlActivo(){
		if( cfgActual == null)
			return false;
		if(!esGenuine)
			return false;
	return cfgActual.activeIL == 1;
	}
	/// <summary>
	/// The promo accessors below apply only to non-pro users, so EsPro true makes all of them
	/// report nothing. Here the promo is live when it has been activated (prNovActivo 1) and uses
	/// remain (prNov above 0), the same condition EsProffPromoEnUso tests.
	/// </summary>
	public bool EsProffPromo(){
		if( cfgActual == null)
			return false;
		if(!esGenuine)
			return false;
		if(EsPro)
			return false;
		return cfgActual.prNovActivo == 1 && cfgActual.prNov > 0;
	}
	/// <summary>
	/// Reports the remaining uses only while the promo is live, otherwise 0. For example,
	/// prNovActivo 1 with prNov 3 gives 3, while prNovActivo 0 with prNov 3, or prNov -1, gives 0.
	/// </summary>
	public int ProffPromoCount(){
		if( cfgActual == null)
			return 0;
		if(!esGenuine)
			return 0;
		if(EsPro)
			return 0;
	if(cfgActual.prNovActivo == 1 && cfgActual.prNov > 0)
		return cfgActual.prNov; 
	return 0;
	}
	/// <summary>
	/// True when uses are granted (prNov above 0) but not yet activated (prNovActivo 0), which is
	/// the only state from which ActivaProffPromo succeeds.
	/// </summary>
	public bool EsProffPromoAble(){
		if( cfgActual == null)
			return false;
		if(!esGenuine)
			return false;
		if(EsPro)
			return false;
	return cfgActual.prNovActivo == 0 && cfgActual.prNov > 0;
	}
	/// <summary>
	/// True once the promo was activated and its uses are spent (prNov 0 or below), which is where
	/// repeated GetProfPromo calls lead.
	/// </summary>
	public bool EsProffPromoFinish(){
		if( cfgActual == null)
			return false;
		if(!esGenuine)
			return false;
		if(EsPro)
			return false;
	return cfgActual.prNovActivo == 1 && cfgActual.prNov <= 0;
	}
	public bool EsProffPromoEnUso(){
		if( cfgActual == null)
			return false;
		if(!esGenuine)
			return false;
		if(EsPro)
			return false;
	return cfgActual.prNovActivo == 1 && cfgActual.prNov > 0;
	}
	/// <summary>
	/// Moves the promo from the available state to the live state by setting prNovActivo to 1,
	/// returning true only on that transition. A second call returns false because prNovActivo is
	/// then 1. No store call is made here, so the change stays in cfgActual in memory.
	/// </summary>
	public bool ActivaProffPromo(){
		if( cfgActual == null)
			return false;
		if(!esGenuine)
			return false;
		if(EsPro)
			return false;
		if(cfgActual.prNovActivo == 0 && cfgActual.prNov > 0){
		cfgActual.prNovActivo =1;
		return true;
		}
	return false;
	}
	/// <summary>
	/// Consumes one use when EsProffPromo is true and returns the uses left, otherwise 0.
	/// EsProffPromo already covers the null and esGenuine checks repeated inside. For example,
	/// prNov 2 becomes 1 and returns 1, and the next call makes it 0 and returns 0, leaving the
	/// finished state. So 0 is returned both for the last use and for no promo.
	/// </summary>
	public int GetProfPromo(){
		if(EsProffPromo()){
		if( cfgActual == null)
			return 0;
		if(!esGenuine)
			return 0;
	cfgActual.prNov = cfgActual.prNov - 1;
	return cfgActual.prNov;
	}
	return 0;
	}

	/// <summary>
	/// Plain backing field; EsSolver adds no checks. The default is true, so the solver is on until
	/// something sets it false.
	/// </summary>
	public bool _esSolver= true;
	public bool EsSolver{
		get{
			return _esSolver;
		}
		set{
			_esSolver = value;
		}
	}

	public bool _esAutoAnotation = false;
	public bool EsAutoAnotation{
		get{
			return _esAutoAnotation;
		}
		set{
			_esAutoAnotation = value;
		}
	}
	/// <summary>
	/// The value argument is not used; the state is read from gamePistasCtrlr.togAutoAnotac.isOn,
	/// so gamePistasCtrlr must be assigned when this runs.
	/// </summary>
	public void SetAutoAnotac(bool value){
		EsAutoAnotation = gamePistasCtrlr.togAutoAnotac.isOn;
	}

	public bool _esAutoSolver = false;
	public bool EsAutoSolver{
		get{
			return _esAutoSolver;
		}
		set{
			_esAutoSolver = value;
		}
	}
	/// <summary>
	/// As with SetAutoAnotac, the argument is ignored and the toggle gamePistasCtrlr.togAutoSolver
	/// is read instead.
	/// </summary>
	public void SetAutoASolver(bool value){
		EsAutoSolver = gamePistasCtrlr.togAutoSolver.isOn;
	}

	public int _modoPanelAnswers = 0;
	public int ModoPanelAnswers{
		get{
			return _modoPanelAnswers;
		}
		set{
			_modoPanelAnswers = value;
		}
	}

	/// <summary>
	/// nextVgolds is the value GetNextVgolds hands out next; maxVgolds is the top of its cycle.
	/// </summary>
	public int nextVgolds = 1;
	public int maxVgolds =3;

	/// <summary>
	/// Returns values cycling from 1 to maxVgolds, first clamping an out-of-range counter back to
	/// 1. With maxVgolds 3 the calls return 1, 2, 3, 1, 2 and so on. If maxVgolds is below 1, every
	/// call returns 1.
	/// </summary>
	public int GetNextVgolds(){
		if(nextVgolds < 1)
			nextVgolds=1;
		if(nextVgolds > maxVgolds)
			nextVgolds = 1;
		int returnValue = nextVgolds;
		nextVgolds ++;
		return returnValue;
	}

	/// <summary>
	/// Derived count: goldens granted at the last sync minus those used since then, e.g. 5 synced
	/// and 2 used gives 3. The setter is empty, so assigning to this property changes nothing.
	/// </summary>
	public int GoldenAvailables{

		get{
			if( cfgActual == null)
			return 0;
		return cfgActual.lastGoldensSync - cfgActual.goldensConsumFromLastSync;
		}

		set{

		}
	}
	/// <summary>
	/// Returns -1 when no config is loaded or nothing is left. Otherwise it records one more use,
	/// so the derived count drops by one. It then asks iapctrlr for server ownership data, passing
	/// the pnlctrlrAdv status image, and returns what is left, e.g. 3 available gives 2. Both
	/// iapctrlr and pnlctrlrAdv must be assigned for that path.
	/// </summary>
	public int GetGolden(){
		if(cfgActual == null)
			return-1;
		if(GoldenAvailables <= 0)
			return -1;
		cfgActual.goldensConsumFromLastSync ++;
		iapctrlr.GetSrvOwns(null,null,0,pnlctrlrAdv.imStatusIapConex,-180);
		return  GoldenAvailables;
	}

	// Acceso a los datos de plerchase history.
	public bool esGenuine = true;    // para desactivar basura de hacks

	/// <summary>
	/// A purchaser counts only when prchsrId is non-null and at least 10 characters long; a shorter
	/// id reads as not a purchaser. The setter is empty.
	/// </summary>
	public bool EsPrchsr{

		get{
			if( cfgActual == null)
			return false;
		return cfgActual.prchsrId != null && cfgActual.prchsrId.Length >= 10;
		}

		set{

		}


	}
	/// <summary>
	/// Never returns null: a missing config or id yields string.Empty. The setter ignores
	/// assignments.
	/// </summary>
	public string PrchsrCode{	
		get{
			if( cfgActual == null)
			return string.Empty;
		if( cfgActual.prchsrId == null)
			return string.Empty;
		
				return cfgActual.prchsrId;
			
		}

		set{

		}


	}

	// EL CODIGO DEL USUARIO USADO PARA EL SHARE

	public string CfgCode{	
		// Returns cfgActual.uid, or string.Empty when the config or uid is null. The setter below
		// is empty.
		get{
			if( cfgActual == null)
			return string.Empty;
		if( cfgActual.uid == null)
			return string.Empty;
		
				return cfgActual.uid;
			
		}

		set{

		}


	}
	// Leer el idioma del usuario (cambia por MP)

	public string GetUserLang(){
			// Unlike the properties around it, the stored language is returned as is, with no
			// replacement when cfgActual.lenguaje itself is null.
			if( cfgActual == null)
				return string.Empty;
		
		return cfgActual.lenguaje;
	}

	public int sessionVRs;    // sesiones visitas recom
	public int sessionVs;     // sesiones visitas pagos

	public float lastTimeVR;
	public float lastTimeV;
	
	public int sessionVRToSkipVs= 3;
	
	public float msBetweenV = 1200 ;
	public float msStartV = -900 ;

	// mail
	public string UserMail{
		get{
			if(cfgActual == null)
				return string.Empty;
			if(cfgActual.uMail == null)
				return string.Empty;
			return cfgActual.uMail;
		}
		// Stores the whole config with StoreCfgToDisk only when the mail actually changes or was
		// unset. Assigning the current value again causes no write, but assigning while the stored
		// mail is null always writes, even if the new value is also null.
		set{
			if(cfgActual != null){
				if(cfgActual.uMail == null){
					cfgActual.uMail = value;
					StoreCfgToDisk(false,false,false,false,false,false);
				}
				else if(cfgActual.uMail != value){
					cfgActual.uMail = value;
					StoreCfgToDisk(false,false,false,false,false,false);
				}
			}

		}

	}

	/// <summary>
	/// Reads the cockpit's anchored y against cpitCentralMin minus 10; with the default 75 the
	/// cockpit counts as visible below y 65. cpitCentralRT must already be assigned.
	/// </summary>
	bool CpitEsVisible(){
		return cpitCentralRT.anchoredPosition.y < cpitCentralMin - 10;
	}

	/// <summary>
	/// Shifts the stored maximum by the top overscan so the limit follows the safe area.
	/// </summary>
	float CpitCentralMax(){
		return cpitCentralMax + oversacnTop;
	}

	/// <summary>
	/// Both cockpit limits add the top overscan and subtract the panel top margin. For example,
	/// cpitHmin -70 with oversacnTop 10 and marginPnlsTop 5 gives -65.
	/// </summary>
	float CpitHmin(){
		return cpitHmin + oversacnTop - marginPnlsTop;
	}

	float CpitHmax(){
		return cpitHmax + oversacnTop - marginPnlsTop;
	}

	[Space(20)]
	public bool simulaQry ;
	

	

	


	//   ***   SERVER !!!   ***   



	public bool waitTimeout;
	public float timeout = 4;


	public string srvUrl = "http://puzzle-srv.example/";
	public string webUrl = "https://puzzle-web.example/";
	public string facebookUrl = "http://www.facebook.com";

	
	public string srvPagTest= "GetTest.php";
	public string srvPagGetHS= "GetHS.php";
	public string srvPagGetCfg= "GetCfg.php";
	public string srvPagStoreCfg= "StoreCfg.php";
	public string srvPagGetFriends= "GetFriendsGroup.php";
	public string srvPagCreateFriends= "CreateFriendsGroup.php";
	public string srvPagCreateComments= "CreateComment.php";
	public string srvPagGetPublicGroups = string.Empty;
	public string srvSetGstats= "SetGstats.php";
	public string srvPagGetAppMsg = "GetAppMsg.php";


	[Space(20)]
	public string spublicGroups;

	[Space(20)]
	public int gstLastPanel = -1;
	public float gstLastPanelTime;
	public float timeToSaveCfg = 10;
	public float timeToSaveGstat = 60;
	public float lastCfgSaved;
	public float lastGstatSaved;

	/// <summary>
	/// Sums completed games and grade points over every circuit register of every entry in
	/// cfgActual.wfctos, skipping null entries at both levels. It then writes those totals with the
	/// golden sync count and the pro and annotation flags as 1 or 0. Two registers with 3 games/100
	/// points and 2 games/50 points give nGames 5 and tPtos 150. Even when a gst is passed in,
	/// nothing is written unless cfgActual.gst exists.
	/// </summary>
	public void GstUpdt_totGames(Gstats gst= null){
		if(cfgActual == null)
			return;
		if(cfgActual.gst == null)
			return;
		if( gst == null)
			gst = cfgActual.gst;
		

		int  totg =0;
		int  totp =0;
		if( cfgActual.wfctos !=null )
		foreach( CfgUsersCtos aCfgUsersCtos in cfgActual.wfctos){
			if(aCfgUsersCtos != null && aCfgUsersCtos.uCtos != null ){
			foreach(usrCtoReg aUsrCtoReg in aCfgUsersCtos.uCtos){

					if(aUsrCtoReg != null){
							totg += aUsrCtoReg.gamesCompletos;
							totp += aUsrCtoReg.gradPuntos;
					}
		}
		}
		}
		gst.tPtos = totp;
		gst.nGames = totg;
		gst.nComodGolden = cfgActual.lastGoldensSync;
		gst.nIap6 = (cfgActual.esPro)?1:0;
		gst.nIap7 = (cfgActual.esAnot)?1:0;

	}
	/// <summary>
	/// Records the number of friend groups, 0 when the friends array is null.
	/// </summary>
	public void GstUpdt_totFriends(Gstats gst = null){
		if(cfgActual == null)
			return;
		if(cfgActual.gst == null)
			return;
		if( gst == null)
			gst = cfgActual.gst;

		GroupDef[] frs = cfgActual.friends;
		int len = (frs != null) ? frs.Length : 0;

		gst.nFrJoin = len;

	}

	/// <summary>
	/// Copies identity fields into the stats record. Name and avatar are copied only when uUser
	/// exists, otherwise they keep their previous values. The platform is the name of the running
	/// platform from Application.platform.
	/// </summary>
	public void GstUpdt_user( Gstats gst = null){
		if(cfgActual == null)
			return;
		if(cfgActual.gst == null)
			return;
		
		if( gst == null)
			gst = cfgActual.gst;

		gst.cfgId = cfgActual.uid;
 		if( cfgActual.uUser != null){
 			gst.usrName = cfgActual.uUser.uName;
 			gst.usrAvtr = cfgActual.uUser.sAvatar;
 		}
 		gst.prchsrId = PrchsrCode;
 		gst.lang = cfgActual.lenguaje;
 		gst.plataforma = Application.platform.ToString();



	}
	
	/// <summary>
	/// Uses the current local day as a six-digit yyMMdd key. nDias grows by one the first time a
	/// call happens on a day that is neither the start day nor the last recorded day. Calls on the
	/// start day and repeated calls on the same later day leave it unchanged.
	/// </summary>
	public void GstUpdt_Date( Gstats gst = null){
		if(cfgActual == null)
			return;
		if(cfgActual.gst == null)
			return;
		if( gst == null)
			gst = cfgActual.gst;

 		string ds_dia = System.DateTime.Now.ToString("yyMMdd");
 		if(( ds_dia != gst.startDate) && (ds_dia != gst.lastDate)){
 			gst.lastDate = ds_dia;
 			gst.nDias++;
 		}

	}
	
	/// <summary>
	/// Adds the seven per-panel time accumulators, divides by 60 and rounds up. A sum of 125 gives
	/// 3, and a sum of 0 gives 0.
	/// </summary>
	public void GstUpdt_TiempoApp( Gstats gst = null){
		if(cfgActual == null)
			return;
		if(cfgActual.gst == null)
			return;
		if( gst == null)
			gst = cfgActual.gst;
 			gst.tTot = Mathf.CeilToInt((gst.tTotGame + gst.tTotAdv + gst.tTotLearn + gst.tTotStart +gst.tTotGameEnd + gst.tTotWelcome+ gst.tTotInfo)*1f/60);
	}

	// UIs menu
	GameObject cpitCentral;

	/// <summary>
	/// Used by CpitEsVisible: the cockpit counts as shown once its y is more than 10 below this
	/// value.
	/// </summary>
	float cpitCentralMin = 75;
	float cpitCentralMax;

	GameObject icoApp;
	public RectTransform rtIcoApp;
	
	int numPanels=0;
	GameObject[] panels;
	RectTransform[] panelsRects;
	IpanelCtrlr[]  panelsCtrlr;
	ScrollPanel[] panelsScrollCtrlr;

	bool[] panelsCpit;
	bool[] panelsMenuApp;
	int[] panelsNumPags;

	Image telonPaneles;
	public Text telonPrepGame;

	Button[] cpitButPanels;

	Color cpitButSettOn = Color.cyan;
	Color cpitButSettOff = Color.gray;
	
	public Color cpitButFondoSettOn = Color.cyan;
	public Color cpitButFondoSettOff = Color.gray;
	
	string labelFpsCounter = "fps: ";

	UnityEngine.UI.Image[] pags2;
	UnityEngine.UI.Image[] pags3;
	UnityEngine.UI.Image[] pags4;
	UnityEngine.UI.Image[] pags5;
	Color colorButtonVarOff = Color.white;

	Text uiTextFpsCounter;

	float lastCanvasWidth = -1;

	Image panelAppButImage;
	Sprite appMnuButSpriteOn;

	panelPause panelESC;

	RectTransform cpitCentralRT;

	bool listo=false;

	int newgameNumVars = -1;

	public bool cfgLeida=false;
	public bool cfgSalvada=false;

	bool errorOnRefs = false;

	public float timeRetryHs = 10f;
	public int maxRetryHs = 5;


	bool abortLoadScene=false;
	bool doShowAnswers=false;
	bool startnewgame=false;

	RectTransform rtClepsidra;
	



	// final v.720
	
	// editor scene acceso a los components
	int npanelsBut;
	UnityEngine.UI.Image[] panelsButImages;
	RectTransform canvasRT;
	Coroutine coUpdateActivePanel;


	Coroutine corutQryHs;
	int vecesRetryHs = 0;
	Coroutine coRetryHss;

	// version update check


	public bool updatedVersion;


	public int ixLangActual;

	// patch dic /moment language selection 
	bool dpCtosNoUpdate=false;
	bool dpFriendsNoUpdate=false;
	bool dpUsersNoUpdate=false;
	bool noUpdateLops=false;

	public Toggle tgActiveIL;
	bool noUpdateActiveIL =false;
	public Slider sldrCluesTextSize;
	public Text txCluesTextSize_0;
	public Text txCluesTextSize_1;
	public Text txCluesTextSize_2;
	bool noUPdateTextSize=false;

	Coroutine levToNumAnimCorout;
	Coroutine totsAnimCorout;
	Coroutine userAnimCorout;
	Coroutine avatarAnimCorout;
	Coroutine gradeActAnimCorout;
	Coroutine ringAnimCorout;

	[Space(20)]
	public float levToNumAnimDelay = 0.2f;
	public float totsAnimDelay = 0.2f;
	public float userAnimTime = 2f;
	public float userAnimDelay = 0.2f;
	public float avatarAnimTime = 2f;
	public float avatarAnimDelay = 0.2f;

	public float gradeActAnimTime = 1f;
	public float gradeActAnimDelay = 0.5f;
	public float gradeActSpecAnimTime = 2f;
	public float gradeActSpecialAnimDelay = 0.5f;

	public float ringsAnimTime = 1f;
	public float ringsAnimTimeGameLevel = 1f;
	public int ringsAnimVeces = 1;
	public float ringsAnimDelay = 0.5f;
	public float gradesToAnimTime = 1f;

	public float gameTimeStart;

	public bool mantainOldButtonNext = true;

 	public float MaxOverScan = 30;

 //// Version preview preNav/prePad

	public static naveCtrlr instance;

	public RectTransform rtOversCanFondoApp;
	
	
	// control del zoom
	public bool touchZoom=false;
	float lastZoom = -10000;
	Touch zt1;
	Touch zt2;
	Vector2 zt1Pos;
	Vector2 zt2Pos;
	float ztDist;
	
	int zoomTargetPag = -1;

	// dpad configuracion UI
	
		[Space(30)]
		public bool modeDpad;
		public int dpaNavAppCtrlr;


		public bool dpaNavActiva = false;
		public bool dpaNavApp = true;

		[Space(10)]
		public Selectable[] selectablesCpit;
		public string[] selectablesCpitType;
		public int ixStart0;
		public int ixStart1 = 3;

		public int ixStart;

		


		[Space(10)]
		public Selectable[] selectablesMenu;
		public string[] selectablesMenuType;
		public int ixMenu =0;

		public int ixMenuInic = 0;
		public int ixMenuExit = 0;
		

		[Space(10)]
		public Selectable[] selectablesExit;
		public string[] selectablesExitType;
		public int ixExit = 0;
		public int ixExitInic = 2;
		public int ixExitExit = 2;
		public int ixExitQuit = 3;
		
		[Space(10)]
		public PanelInfoOps pnlInfoOps;

	// recovery
	public Wrecovery wrecover;

	public MsgsSolver msgSolver;
	public bool psenterDn;
	public bool allowRepit;
	public float psTimmerStart;
	public float psenterDelay = 0.5f;
	public EventSystem evsys;

	
	// moments
	int lastNumPags=-99;
    int lastqPags = -99;





	// controles desde solver (V.1010)
	public wMaxPistas werr;
	public UnityEngine.UI.Text txwErr;
	public UnityEngine.UI.Toggle tgATV;




}
