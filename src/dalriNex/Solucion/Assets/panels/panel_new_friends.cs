using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Panel_NewFriends : Ilang, IDpSource {
    public naveCtrlr player  = null;
    public GameDefs gameDefCtrlr = null;
    public RepoSprite repoSrites = null;
    
    public float maxPanelWidth = 700f;
    public float panelMargins = 4f;
    public bool scaleX = true; 
    public bool scaleY = true;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);
    public float timeAnim = 0.4f;
    public float timeAnimOff = 0.3f;
    public bool esBas = true;
    [Space(10)]
    public PnlCtrlAdv pnlCtrlr = null;
    public RectTransform rtPanel = null;
    public RectTransform rtPnlContainer = null;
    public RectTransform rtPanelMarco = null;
    public RectTransform rtPanelApp = null;
    [Space(10)]
    public bool animUseCurves = false;

    // modo de ventana
    // -1 >> undefinido
    // 0 >> modo join friend
    // 1 >> modo crear friends
    [Space(10)]
    public int modo = -1;

    public string stado = "name";
    public bool esPro  = false;
    public bool esMaster = false;
    public bool[] esCtoMaster = null;
    public GroupDef fDef = null;
    public List<int> mstrCtos = null;
    public Dropdown dpPublicGroups  = null;
    [Space(10)]
    public ButEnabler btCreteNewFriends = null;
    public InputField inpNewFriend = null;
    public ButEnabler bClose  = null;
    public ButEnabler bSelect = null;
    public ButEnabler bChk = null;
    public float velocRotImChking = 90f;

    public RectTransform rtPanelMsgsName = null; // cabecera name y campo sin validar
    public RectTransform rtPanelChkName = null; // cabecera y resultado
    public RectTransform rtPanelFormGroup = null; // cabecera y resultado
    public RectTransform rtPanelTelon = null;
    public RectTransform rtWarnings = null; // bad name warnings
    public RectTransform rtMsgs = null; // text help
    public RectTransform rtChkButton = null; // button qry bd
    public RectTransform rtChkText = null; // text resuldaqry
    public RectTransform rtCreateErr = null;
    public Text txCreateErr = null;
    public Image imCreateErr = null;
    public Sprite chkOk = null;
    public Sprite chkIng = null;
    public Sprite chkErr = null;
    public Sprite salvavidas = null;
    public Image fondoModoJoin = null;
    public Image fondoModoCreate = null;

    public Dropdown dpGcto = null;
    public Dropdown dpGgrad = null;
    public Dropdown dpGcomod = null;
    public GameObject dpGctoArrow = null;
    public GameObject dpGgradArrow = null;
    public GameObject dpGcomodArrow = null;

    public string nameChecked = "";
    [Space(10)]
    public RectTransform[] rtsInfoPanels = null;

    [Space(10)]
    public AnimationCurve acFade = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float timeToFadeIn = 0.6f;
    public float timeToFadeOut = 0.6f;
    public float timeToFadeInPanel = 0.6f;
    [Space(10)]
    public Text txWarnings = null;
    public Text txMsgs = null;
    public Text txChk = null;
    public Image imgChk = null;
    public Text bSelectText = null;

    public RectTransform fieldsNotAllowed = null;

    [Space(10)]
    public string wrnExiste  = "Friends group name already exists in your friends group list ";
    public string wrnNoEmpty = "Friends group name can't be empty";
    public string wrnTooLong = "Friends group name too long";
    public string wrnTooSmall = "Friends group name has to be more than 5 characters";
    public string wrnChkQuery = "checking if group name exist ...";
    public string wrnChkExiste = " group name already exist, you can join it";
    public string wrnChkNoExiste = " group name does not exist, you can create it";
    public string wrnChkNoAnswer = "no connection with comunity host";
    public string wrnErrChars = "group name has characters not allowed. use [aA .. zZ] [0..9] [- + .]";
    public string wrnErrNameWorld = "group name can not be the reserved word: world";
    public string wrnErrCreate = "error, the group has not been created ";
    public string sJoin = "join";
    public string sCreate = "create";
    public string todos = "All";

    [Space(10)]
    public string charsAllowed = "abcdefghijklmnñopqrstuvwxyzABCDEFGHIJKLMNÑOPQRSTUVWXYZ 0123456789_-+"; // Space Needed

    [Space(10)]
    public Text[] LangTexts = null;
    public int[] LangTextsIds = null;

    [Space(10)]
    public Text[] LangRL = null;
    public TextAnchor[] langRLAnchorsL = null;
    public TextAnchor[] langRLAnchorsR = null;

    [Space(10)]
    public string[] LangStrings = null;
    public int[] LangStringsIds = null;

    public int wrnExisteId = -1;
    public int wrnNoEmptyId = -1;
    public int wrnTooLongId = -1;
    public int wrnTooSmallId = -1;
    public int wrnChkQueryId = -1;
    public int wrnChkExisteId = -1;
    public int wrnChkNoExisteId = -1;
    public int wrnChkNoAnswerId = -1;
    public int wrnErrCharsId = -1;
    public int wrnErrNameWorldId = -1;
    public int wrnErrCreateId = -1;
    public int sJoinId = -1;
    public int sCreateId = -1;
    public int qryExist = -1;
    // si el nombre no de un grupo cumple los requisitos necesarios
    public bool newFriendsOk = false;

    private Coroutine qryFriendsCorout;
    [Space(30)]
    public PnlCtrlAdv pnlDpaCtrlr  = null;
    public string selectablePpal = "";
    public Selectable exitSelectable = null;
    [Space(10)]
    public Selectable[] selectables = null;
    public string[] seelctTypes = null;
    // guarda la estructura de movimientos
    public SelMovTo[] selectMovs = null;
    public int ixInic = -1;
    [Space(10)]
    public bool wrapMovAuto = true; // el look-up de selectables se hace circular
    public bool exitOnTop = false;
    public bool exitOnBot = false;
    public bool exitOnLeft = false;
    public bool exitOnRight = false;
    public float delayInpReady = 0.2f;
    [Space(10)]
    public InputField inpf = null;
    public bool inpfReady = false;
    public InputField[] inpfs = null;
    public int[] inpfsIxSelectables = null;
    //
    public Dropdown ddActual = null;
    public ScrollRect ddActualScroll = null;
    public RectTransform ddActualViewport = null;
    public RectTransform ddActualContent = null;
    public float drop_scroll_margin = 0.3f;
    public float dropScrollDuration = 0.1f;
    public AnimationCurve acScroll = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [Space(10)]
    public ShowPopUp spop = null;
    public Selectable[] spds = null;


    [Space(20)]
    public int ixOver = -1;
    [Space(20)]
    public int ixSelectableActual = -1;
    public int ixSelectableActivo = -1;

    public void btModo( int qModo ) 
    {
        modo = qModo;
        ShowButonState();
        stadoName();
    }    

    private void SetCntnrSize() 
    {
        float w = rtPanelMarco.rect.width;
        float wMax = maxPanelWidth;
        #region get maxWidth
        if( wMax < 0 ) 
        {
            if ( player.isVertical ) 
                wMax = w;
            else {
                // marco del panel escena
                float margenParaColision = pnlCtrlr.panelMarginX_horExp_aplicado + player.oversacnW;
                wMax = rtPanelApp.rect.width - margenParaColision * 2;
            }
        }
        #endregion
        if( w > wMax )
            w = wMax;

        w -= panelMargins;
        float wm = ( rtPanelApp.rect.width - w ) * .5f;
        rtPanel.offsetMin = new Vector2( wm, panelMargins );
        rtPanel.offsetMax = new Vector2( -wm, -panelMargins );
    }

    public void ReCalcScreenPos() 
    {
        if ( gameObject.activeInHierarchy )
            SetCntnrSize();
    }

    public void Activar( bool on )
    {
        if ( on ) {
            SetCntnrSize();
            rtPnlContainer.gameObject.SetActive( true ); 
            inpNewFriend.text = string.Empty;
            stadoName();
            ShowButonState();
            CloseInfoPanels();
            UpdateFriendsDropDnList();
            StartCoroutine( DoFillInPanel( rtPnlContainer, timeToFadeIn ) );
            player.PlayAudioHud( player.popupOn );
           
        } else {
            StartCoroutine( DoFillOutPanel( rtPnlContainer, timeToFadeOut ) );
            player.PlayAudioHud( player.popupOff );

            if ( player.cfgActual != null && player.cfgActual.friends != null )
                btCreteNewFriends.Activar(
                    player.cfgActual.friends.Length < player.maxFriends    
                );
                
        }
    }

    private void CloseInfoPanels() 
    {
        int ln = rtsInfoPanels != null ? rtsInfoPanels.Length : 0;
        for( int i = 0; i < ln; i ++ ) 
            if( rtsInfoPanels[i] != null )
                rtsInfoPanels[i].gameObject.SetActive( false );
    }

    public void CreateNewFriends() 
    {
        if( modo == 0 ) {
            player.CreateFriends( fDef );
            Debug.Log( "Create friends: " + fDef.gName );
            player.GstUpdt_Incr( "nFrJoin", null );
            #if USE_FIREBASE
            Firebase.Analytics.FirebaseAnalytics.LogEvent  
            (
                Firebase.Analytics.FirebaseAnalytics.EventJoinGroup,
                Firebase.Analytics.FirebaseAnalytics.ParameterGroupId, fDef.gName
            );
            #endif
            Activar( false );
            
        } else {

            StartCoroutine( QueryCreateFriends( fDef ) );
        }
    }

    // se modifica el texto del inpufield
    public void InpNewFriendsChange( string s ) 
    {
        if( qryFriendsCorout != null )
            StopQryngBD();
        
        stadoName();
        ShowButonState();
        
    }

    // si todos los caracteres estan permitidos
    private bool chkChars( string s ) 
    {
        int ln = s.Length;
        for( int i = 0; i < ln; i ++ ) {
            if( charsAllowed.IndexOf( s.Substring( i, 1 ) ) < 0 )
                return false;
        }
        return true;
    }
   
    private void stadoName() 
    {
        stado = "name";


        nameChecked = "";
        qryExist = -1;
        bool ok = true;
        string s = inpNewFriend.text.Trim().ToLowerInvariant();
        
        if( s == string.Empty) {
            txWarnings.text = wrnNoEmpty;
            ok = false;
        }
        else if( !chkChars( s ) ) {
            txWarnings.text = wrnErrChars;
            ok = false;
        }
        else if( s == "world" ) {
            txWarnings.text = wrnErrNameWorld;
            ok = false;
        }
        else {
            // existe ya en la lista de grupos?
            int ixEx = player.FindFriendEnCfgFriends( s );
            bool existe = ixEx >= 0;
            if( existe ) {
                txWarnings.text = wrnExiste;
                ok = false;
            } else if( s.Length > 20 ) {
                txWarnings.text = wrnTooLong;
                ok = false;
            } else if( s.Length < 5 ) {
                txWarnings.text = wrnTooSmall;
                ok = false;
            }
        }
        
        newFriendsOk = ok;
        if( newFriendsOk ) { 
            stadoChkBD();
            
        }
        else {
            rtPanelMsgsName.gameObject.SetActive( true );
            rtPanelChkName.gameObject.SetActive( false );
            rtPanelFormGroup.gameObject.SetActive( false );
            rtPanelTelon.gameObject.SetActive( false );
            imCreateErr.transform.localEulerAngles = Vector3.zero;
            StopQryngBD();
        }
    }

    private void stadoNameAuto() 
    {
        stado = "name";


        nameChecked = "";
        qryExist = -1;
        bool ok = true;
        string s = inpNewFriend.text.Trim().ToLowerInvariant();
        
        if( s == string.Empty) {
            txWarnings.text = wrnNoEmpty;
            ok = false;
        }
        else if( !chkChars( s ) ) {
            txWarnings.text = wrnErrChars;
            ok = false;
        }
        else if( s == "world" ) {
            txWarnings.text = wrnErrNameWorld;
            ok = false;
        }
        else {
            // existe ya en la lista de grupos?
            int ixEx = player.FindFriendEnCfgFriends( s );
            bool existe = ixEx >= 0;
            if( existe ) {
                txWarnings.text = wrnExiste;
                ok = false;
            } else if( s.Length > 20 ) {
                txWarnings.text = wrnTooLong;
                ok = false;
            } else if( s.Length < 5 ) {
                txWarnings.text = wrnTooSmall;
                ok = false;
            }
        }
        
        newFriendsOk = ok;
        if( newFriendsOk ) { 
            ShowButonState();
            StartQryFriends();
            
        }
        else {
            rtPanelMsgsName.gameObject.SetActive( true );
            rtPanelChkName.gameObject.SetActive( false );
            rtPanelFormGroup.gameObject.SetActive( false );
            rtPanelTelon.gameObject.SetActive( false );
            imCreateErr.transform.localEulerAngles = Vector3.zero;
            StopQryngBD();
        }

    }

    private void stadoChkBD() 
    {
        stado = "chking";
        rtPanelMsgsName.gameObject.SetActive( false );
        rtPanelChkName.gameObject.SetActive( true );
        rtPanelFormGroup.gameObject.SetActive( false );
        rtPanelTelon.gameObject.SetActive( false );
        imCreateErr.transform.localEulerAngles = Vector3.zero;

        // si no se ha hecho el qry
        if( qryExist == -1 ) {
            rtChkText.gameObject.SetActive( false );
            bChk.Activar( true );
        }
        // si se esta haciendo la consulta
        else if( qryExist == 0 ) {
            bChk.Activar( false );
            txChk.text = wrnChkQuery;
            rtChkText.gameObject.SetActive( true );
            imgChk.sprite = chkIng;
            imgChk.transform.localEulerAngles = Vector3.zero;
        }
        // si existe el groupo
        else if( qryExist == 1 ) {
            bChk.Activar( true );
            txChk.text = inpNewFriend.text.Trim().ToLowerInvariant() + " " + wrnChkExiste;
            rtChkText.gameObject.SetActive( true );
            imgChk.sprite = chkErr;
            imgChk.transform.localEulerAngles = Vector3.zero;
        }
        // si no existe el grupo
        else if( qryExist == 2 ) {
            bChk.Activar( true );
            txChk.text = inpNewFriend.text.Trim().ToLowerInvariant() + " " + wrnChkNoExiste;
            rtChkText.gameObject.SetActive( true );
            imgChk.sprite = chkErr;
            imgChk.transform.localEulerAngles = Vector3.zero;
        }
        // algun error en la conexion bd registrado
        else if( qryExist == 3 ) {
            bChk.Activar( true );
            txChk.text = wrnChkNoAnswer;
            rtChkText.gameObject.SetActive( true );
            imgChk.sprite = chkErr;
            imgChk.transform.localEulerAngles = Vector3.zero;
        }
    }

    private void stadoGroupFields() 
    {
        stado = "fields";
        rtPanelMsgsName.gameObject.SetActive( false );
        rtPanelChkName.gameObject.SetActive( false );
        rtPanelTelon.gameObject.SetActive( false );
        rtCreateErr.gameObject.SetActive( false );
        imCreateErr.transform.localEulerAngles = Vector3.zero;
        StartCoroutine( DoFillInPanelForm( rtPanelFormGroup, timeToFadeInPanel ) );

        dpGcomod.interactable = false;
        dpGcto.interactable   = false;
        dpGgrad.interactable  = false;
        dpGctoArrow.SetActive(  false );
        dpGcomodArrow.SetActive(  false );
        dpGgradArrow.SetActive(  false );   

        fieldsNotAllowed.gameObject.SetActive( false );


        int lnCircuits = gameDefCtrlr.kcircuits != null ? gameDefCtrlr.kcircuits.Length : 0;

        if( modo == 0 ) {
            bool[] ctosMostrar = new bool[ lnCircuits ]; 
            for( int i = 0; i < lnCircuits; i++ ) {
                ctosMostrar[i] = ( i == fDef.gCto );
            }   
            PrepareDpGcto( ctosMostrar );
            PrepareDpGgrad( fDef.gCto, fDef.gGrades, false );
            PrepareDpGcomod( fDef.fComodines - 1 );
        } else {
            // mira los permisos y cete del usaurios y muestra lo que tenga :p
            chkUsrCreateMode();
            if( esBas ) {
                fieldsNotAllowed.gameObject.SetActive( true );
                fDef = new GroupDef( nameChecked, 0, -1, 1 );
                bool[] ctosMostrar = new bool[ lnCircuits ]; 
                for( int i = 0; i < lnCircuits; i++ ) {
                    ctosMostrar[i] = ( i == fDef.gCto );
                }
                PrepareDpGcto( ctosMostrar );
                PrepareDpGgrad( fDef.gCto, fDef.gGrades );
                PrepareDpGcomod( fDef.fComodines - 1 );
            }
            else if( esMaster ) {
                fDef = new GroupDef( nameChecked, 0, -1, 2 );
                PrepareDpGcto( esCtoMaster );
                PrepareDpGgrad( fDef.gCto, fDef.gGrades, true );
                PrepareDpGcomod( fDef.fComodines - 1 );
            }
            else {
                // ahora todos caminan hacia el master ^.^ 
                fDef = new GroupDef( nameChecked, 0, -1, 2 );
                PrepareDpGcto( esCtoMaster );
                PrepareDpGgrad( fDef.gCto, fDef.gGrades, true );
                PrepareDpGcomod( fDef.fComodines - 1 );
            }
                
        }

        if( modo == 1 ) {
            if( esMaster || esPro ) {
                dpGcomod.interactable = true;
                dpGcto.interactable   = true;
                dpGgrad.interactable  = true;
                dpGctoArrow.SetActive(  true );
                dpGcomodArrow.SetActive(  true );
                dpGgradArrow.SetActive(  true );   
            }
        }

        ShowButonState();  
    }

    public void dpGctoChange( int value ) 
    {
        if( esPro ) {
            fDef.gCto = dpGcto.value;
        }
        else if( esMaster ) {
            fDef.gCto = mstrCtos[ dpGcto.value ];
        }

        fDef.gGrades = -1;
        PrepareDpGgrad( fDef.gCto, fDef.gGrades, true );

    }

    public void dpGgradChange( int value )
    {
        fDef.gGrades = value - 1;
    }

    public void dpGcomodChange( int value )
    {
        fDef.fComodines = value + 1;
    }

    private void PrepareDpGcto( bool[] qkctoShow ) 
    {
        int lkCtos  = gameDefCtrlr.kcircuits != null ? gameDefCtrlr.kcircuits.Length : 0;

        mstrCtos = new List<int>();
        dpGcto.ClearOptions();
        List<Dropdown.OptionData> opcs = new List<Dropdown.OptionData>();
        for( int i = 0; i < lkCtos; i++ ) {
            if( qkctoShow[i] ) {
                mstrCtos.Add( i );
                int idSpCto = gameDefCtrlr.kcircuits[i].idSpriteCto;
                string uName = gameDefCtrlr.kcircuits[i].uName;
                Sprite spCto = repoSrites.spritesIcoCtoF[idSpCto];
                opcs.Add( new Dropdown.OptionData( uName, spCto ) );
            }
        }
        dpGcto.AddOptions( opcs );
    
    }

    private void PrepareDpGgrad( int qkCto, int qkGrado, bool listaCompleta = false ) 
    {
        int lkCtos  = gameDefCtrlr.kcircuits != null ? gameDefCtrlr.kcircuits.Length : 0;
        if( qkCto < 0 || qkCto >= lkCtos )  {
            qkCto = 0;
        }

        Sprite[] badges = repoSrites.spritesBadges[qkCto].arraySprites; 
        int lnBadges = badges.Length;
        List<Dropdown.OptionData> opcs = new List<Dropdown.OptionData>();
        dpGgrad.ClearOptions();
        if( qkGrado < 0 ) {
            opcs.Add( new Dropdown.OptionData( todos, badges[0] ) );
            if( listaCompleta ) {
                for (int i = 0; i < lnBadges; i++) {
                    opcs.Add( new Dropdown.OptionData( ( i + 1 ).ToString(), badges[i] ) );
                }
            } 
        } 
        else {
            opcs.Add( new Dropdown.OptionData( ( qkGrado + 1 ).ToString(), badges[qkGrado] ) );
        }

        dpGgrad.AddOptions( opcs );
        dpGgrad.value = 0;
    }
    #region prepareDpGcomod
    private void PrepareDpGcomod( int qSel ) 
    {
        dpGcomod.ClearOptions();
        List<Dropdown.OptionData> opcs = new List<Dropdown.OptionData>();
        for( int i = 1; i <= 4; i++ ) {
            opcs.Add( new Dropdown.OptionData( " x " + i.ToString(), salvavidas ) );
        }
        dpGcomod.AddOptions( opcs );
        if( qSel < 0 || qSel >= opcs.Count ) {
            qSel = 0;
        }
        dpGcomod.value = qSel;
    }

    #endregion
    private void chkUsrCreateMode() 
    {
        int lnCircuits = gameDefCtrlr.kcircuits != null ? gameDefCtrlr.kcircuits.Length : 0;
        
        esPro = false;
        esMaster = false;
        esBas = false;
        esCtoMaster = new bool[ lnCircuits ];

        if ( player.EsPro ) {
            esPro = true;
            esCtoMaster = new bool[ lnCircuits ];
            for( int i = 0; i < lnCircuits; i++ ) {
                esCtoMaster[i] = true;
            }
            return;
        }
        esCtoMaster = player.UserEsMaster();
        
        for( int i = 0; i < esCtoMaster.Length; i++ ) {
            if( esCtoMaster[i] ) {
                esMaster = true;
            }
        }
        if( esMaster ) 
            return;
        esBas = true;
    }

    private void ShowButonState() 
    {
        if( stado == "fields" ) {
            bClose.Activar( true );
            bSelect.Activar( true );
        } else {
            bClose.Activar( true );
            bSelect.Activar( false );
        }

        bSelectText.text =  modo == 0 ? sJoin : sCreate;
        fondoModoCreate.enabled = modo == 1;
        fondoModoJoin.enabled = modo == 0;
        dpPublicGroups.gameObject.SetActive( modo == 0 );

    }

    public void UpdateFriendsDropDnList()
    {
    
        string[] sGps = player.spublicGroups.Split( ';' );
        int ln = sGps != null ? sGps.Length : 0;
        dpPublicGroups.ClearOptions();
        List<Dropdown.OptionData> opcs = new List<Dropdown.OptionData>();
            
        for (int i = 0; i < ln; i++)
        {
            opcs.Add( new Dropdown.OptionData( sGps[i] , player.dpFriendsSpriteFriends ) );
        }
        dpPublicGroups.AddOptions( opcs );

    }

    public void DropPublicGroupsChange( int ix )
    {
        int nop = dpPublicGroups.options.Count;
        int v = dpPublicGroups.value;
        if( v < 0 || v >= nop ) 
        {
            return;
        }
        string st = dpPublicGroups.options[v].text;
        inpNewFriend.text = st;
        if ( st.Trim() == string.Empty )
        {
            return;
        }
        if( qryFriendsCorout != null )
            StopQryngBD();

        stadoNameAuto();
    }

    private void StopQryngBD() 
    {
        if( qryFriendsCorout != null )
            StopCoroutine( qryFriendsCorout );

        imgChk.transform.localEulerAngles = Vector3.zero;
        qryExist = -1;
        qryFriendsCorout = null;

    }

    public void StartQryFriends()
    {
        nameChecked = inpNewFriend.text.Trim().ToLowerInvariant();
        Debug.Log( "StartQryFriends >> " + nameChecked );
        StopQryngBD();
        qryExist = 0;
        stadoChkBD();
        qryFriendsCorout = StartCoroutine( QueryFriends( nameChecked ) );
        ShowButonState();
    }

    private IEnumerator QueryFriends( string s ) 
    {
        imgChk.transform.localEulerAngles = Vector3.zero;
        float timeStart = Time.realtimeSinceStartup;
        if( player.simulaQry ) {
            while ( Time.realtimeSinceStartup < timeStart + 2f  ) {
                Vector3 eu = imgChk.transform.localEulerAngles;
                eu.z += velocRotImChking * Time.deltaTime;
                imgChk.transform.localEulerAngles = eu;
                yield return new WaitForSecondsRealtime( 0f );
            }
            imgChk.transform.localEulerAngles = Vector3.zero;
            qryExist = UnityEngine.Random.Range( 1, 4 );
        }
        else {

            #region querry to DB
            WWWForm form = new WWWForm();
            form.AddField( "tGrupo", s );

            UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
            w = UnityEngine.Networking.UnityWebRequest.Post( player.srvUrl + player.srvPagGetFriends, form ); 
            w.chunkedTransfer = false;
            w.timeout = Mathf.FloorToInt(player.timeout + 1);
            w.useHttpContinue = false;
            yield return new WaitForSeconds( .1f );
            UnityEngine.Networking.UnityWebRequestAsyncOperation wop = w.SendWebRequest();
            yield return new WaitForSeconds( .1f );
            timeStart = Time.realtimeSinceStartup;
            bool estimeout = true;
            while ( Time.realtimeSinceStartup < timeStart + player.timeout ) {
                Vector3 eu = imgChk.transform.localEulerAngles;
                eu.z += velocRotImChking * Time.deltaTime;
                imgChk.transform.localEulerAngles = eu;
                if( wop.isDone && w.isDone ) {
                    if( string.IsNullOrEmpty( w.downloadHandler.text ) ) {
                        yield return new WaitForSecondsRealtime( 0f );
                        continue;
                    }
                    estimeout = false; 
                    break;
                }
                yield return new WaitForSecondsRealtime( 0f );
            }
            imgChk.transform.localEulerAngles = Vector3.zero; 
            if( estimeout ) {
                Debug.Log( "Error >> QueryFriends >> " + s + "  >>  timeout" );
                qryExist = 3;
            } else if( !string.IsNullOrEmpty( w.error ) )  {
                Debug.Log( "Error >> QueryFriends >> " + s + "  >> " + w.error ); 
                qryExist = 3;
            } else {
                string ans = w.downloadHandler.text;
                Debug.Log( "QueryFriends >> " + s + " >> ret ok >> " + ans );
                if( string.IsNullOrEmpty( ans ) ) {
                    Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr es nula o vacia " );
                    qryExist = 3; // error no conectado
                }
                else if( ans.Length < 3 ) {
                    Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> longitud rspuesta menor de 3 caracteres" );
                    qryExist = 3; // error no conectado
                }   
                
                else {
                    // codigos de respuesta
                    // 000  >> trGrupo  esta vacio o no se ha recibido información para trGrupo
                    // 001  >> trGrupo no existe
                    // 100  >> trGrupo sí existe  // si se devuelve un 1 hay que volver a recivir datos, el group name y los datos de cirtuito y comodines
                    #region process answer
                    string c = ans.Substring( 0, 3 );

                    if( c == "000" )  {
                        Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> nombre del grupo vacio o incorecto" );
                        qryExist = 3; // error no conectado
                    }
                    else if( c == "001" ) {
                        Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> nombre del grupo NO existe" );
                        qryExist = 2;
                    }
                    else if( c == "100" ) {
                        Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> nombre del grupo SI existe" );
                        qryExist = 1;

                        if( ans.Length < 5 ) {
                            Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> nombre del grupo existe, pero la respuesta no es valida" );
                            qryExist = 3; // error no conectado
                            
                        } else {
                        
                            string cs = ans.Substring( 4 );
                            // se parsea la información devuelta que viene como groupname;gCto;dGrad;fcomod
                            string[] cts = cs.Split( ';' );
                            if( cts.Length < 4 ) {
                                Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> no hay 4 elementos" );
                                qryExist = 3; // error no conectado
                            }
                            string gn = cts[0];
                            if( cts[0] != s ) {
                                Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el nombre del grupo no coincide" );
                                qryExist = 3; // error no conectado
                            }
                            int gc = 0;
                            if( !int.TryParse( cts[1], out gc ) ) {
                                Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el cto del grupo no es correcto" );
                                qryExist = 3; // error no conectado
                            }
                            int gg = 0;
                            if( !int.TryParse( cts[2], out gg ) ) {
                                Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el grado del grupo no es correcto" );
                                qryExist = 3; // error no conectado
                            }
                            int fc = 0;
                            if( !int.TryParse( cts[3], out fc ) ) {
                                Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el factor comodines del grupo no es correcto" );
                                qryExist = 3; // error no conectado
                            }
                            if( qryExist == 1 ) {
                                fDef = new GroupDef( gn, gc, gg, fc );
                                Debug.Log( "QueryFriends >>  recibido info del grupo >>  nombre: " + gn  + "    cto: " + gc + "   grad: " + gg + "    comods: " + fc );
                            }
                        }

                    } else {
                        Debug.Log( "QueryFriends >> " + s + "  >>  respuesta del srvr >> no tiene un codigo de respueta correcto: " + c );
                        qryExist = 3; // error no conectado
                    }
                    #endregion
                }
            }
            w.Dispose();
           
            #endregion
        }
        imgChk.transform.localEulerAngles = Vector3.zero;
        ShowButonState();
        if( qryExist == 1 ) {
            if( modo == 0 ) {
                if( player.simulaQry ) {
                    fDef = new GroupDef( s, UnityEngine.Random.Range( 0, 3 ), -1, UnityEngine.Random.Range( 1, 5 ) );
                }
                stadoGroupFields();

            }
            else {
                player.PlayAudioHud( player.queNo );
                stadoChkBD();
            }
        }
        else if( qryExist == 2 ) {
            if( modo == 1 ) {
                
                stadoGroupFields();
            }    
            else {
                player.PlayAudioHud( player.queNo );
                stadoChkBD();
            }
        }
        else if( qryExist == 3 ) {
            player.PlayAudioHud( player.queNo );
            stadoChkBD();
        }

  
    }

    private IEnumerator QueryCreateFriends( GroupDef fdef ) {
        bool qryCreateExist = false;
        rtPanelTelon.gameObject.SetActive( true );
        rtCreateErr.gameObject.SetActive( false );
        imCreateErr.transform.localEulerAngles = Vector3.zero;

        float timeStart = Time.realtimeSinceStartup;
        if( player.simulaQry ) {
            while ( Time.realtimeSinceStartup < timeStart + 2f  ) {
                Vector3 eu = imCreateErr.transform.localEulerAngles;
                eu.z -= velocRotImChking * Time.deltaTime;
                imCreateErr.transform.localEulerAngles = eu;
                yield return new WaitForSecondsRealtime( 0f );
            }
            qryCreateExist = UnityEngine.Random.Range( 0, 10 ) < 5;
        }
        else {

            #region querry to DB
            string inpName = fdef.gName;
            string inpCto  = fdef.gCto.ToString();
            string inpGrad = fdef.gGrades.ToString();
            string inpComod = fdef.fComodines.ToString();
            Debug.Log( "QueryCreateFriends >> nombre: " + inpName + "    cto: " + inpCto + "   grad: " + inpGrad + "    comods: " + inpComod );

            

            WWWForm form = new WWWForm();
            form.AddField( "tGrupo", inpName );
            form.AddField( "tCto", inpCto );
            form.AddField( "tGrad", inpGrad );
            form.AddField( "tComod", inpComod );

            UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
            w = UnityEngine.Networking.UnityWebRequest.Post( player.srvUrl + player.srvPagCreateFriends, form ); 
            w.chunkedTransfer = false;
            w.timeout = Mathf.FloorToInt(player.timeout + 1);
            w.useHttpContinue = false;
            yield return new WaitForSeconds( .1f );
            UnityEngine.Networking.UnityWebRequestAsyncOperation wop = w.SendWebRequest();
            yield return new WaitForSeconds( .1f );
            timeStart = Time.realtimeSinceStartup;
            bool estimeout = true;
            while ( Time.realtimeSinceStartup < timeStart + player.timeout ) {
                Vector3 eu = imCreateErr.transform.localEulerAngles;
                eu.z -= velocRotImChking * Time.deltaTime;
                imCreateErr.transform.localEulerAngles = eu;
                if( wop.isDone && w.isDone ) {
                    if( string.IsNullOrEmpty( w.downloadHandler.text ) ) {
                        yield return new WaitForSecondsRealtime( 0f );
                        continue;
                    }
                    estimeout = false; 
                    break;
                }
                yield return new WaitForSecondsRealtime( 0f );
            }
            if( estimeout ) {
                Debug.Log( "Error >> QueryCreateFriends >> " + inpName + "  >>  timeout" );
                qryCreateExist = false;
            } else if( !string.IsNullOrEmpty( w.error ) )  {
                Debug.Log( "Error >> QueryCreateFriends >> " + inpName + "  >> " + w.error ); 
                qryCreateExist = false;
            } else {
                string ans = w.downloadHandler.text;
                Debug.Log( "QueryCreateFriends >> " + inpName + " >> ret ok >> " + ans );
                if( string.IsNullOrEmpty( ans ) ) {
                    Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr es nula o vacia " );
                    qryCreateExist = false; // error no conectado
                }
                else if( ans.Length < 3 ) {
                    Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> longitud rspuesta menor de 3 caracteres" );
                    qryCreateExist = false; // error no conectado
                }   
                else {
                    // codigos de respuesta
                    // 000 >> no hay parametros
                    // 001 >> grupo ya existe. no se crea
                    // 005 >> insert grupo  not ok
                    // 003 >> error conexion bd
                    // 004 >> error select groups
                    // 100 >> OK
                    #region process answer
                    string c = ans.Substring( 0, 3 );

                    if( c == "000" )  {
                        Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> nombre del grupo vacio o incorecto" );
                        qryCreateExist = false; // error no conectado
                    }
                    else if( c == "001" ) {
                        Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> grupo ya existe, no se crea" );
                        qryCreateExist = false; // grupo ya existe
                    }
                    else if( c == "005" ) {
                        Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> grupo no creado, error insert" );
                        qryCreateExist = false; 
                    }
                    else if( c == "003" ) {
                        Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> error conexion bd" );
                        qryCreateExist = false; 
                    }
                    else if( c == "004" ) {
                        Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> error en select groups" );
                        qryCreateExist = false; 
                    }
                    else if( c == "100" ) {
                        Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> nombre del grupo SI existe" );
                        qryCreateExist = true;

                        if( ans.Length < 5 ) {
                            Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> nombre del grupo existe, pero la respuesta no es valida" );
                            qryCreateExist = false; // error
                            
                        } else {
                        
                            // se parsea la información devuelta que viene como groupname;gCto;dGrad;fcomod
                            string cs = ans.Substring( 4 );
                            string[] cts = cs.Split( ';' );
                            if( cts.Length < 4 ) {
                                Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> no hay 4 elementos" );
                                qryExist = 3; // error no conectado
                            }
                            string gn = cts[0];
                            if( cts[0] != inpName ) {
                                Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el nombre del grupo no coincide" );
                                qryCreateExist = false; // error no conectado
                            }
                            int gc = 0;
                            if( !int.TryParse( cts[1], out gc ) ) {
                                Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el cto del grupo no es correcto" );
                                qryCreateExist = false; // error no conectado
                            }
                            int gg = 0;
                            if( !int.TryParse( cts[2], out gg ) ) {
                                Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el grado del grupo no es correcto" );
                                qryCreateExist = false; // error no conectado
                            }
                            int fc = 0;
                            if( !int.TryParse( cts[3], out fc ) ) {
                                Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el factor comodines del grupo no es correcto" );
                                qryCreateExist = false; // error no conectado
                            }
                            if( qryCreateExist ) {
                                fDef = new GroupDef( gn, gc, gg, fc );
                                Debug.Log( "QueryCreateFriends >>  creado grupo >>  nombre: " + gn  + "    cto: " + gc + "   grad: " + gg + "    comods: " + fc );
                            }
                        }

                    } else {
                        Debug.Log( "QueryCreateFriends >> " + inpName + "  >>  respuesta del srvr >> no tiene un codigo de respueta correcto: " + c );
                        qryExist = 3; // error no conectado
                    }
                    #endregion
                }
            }
           
            #endregion
        }
        rtPanelTelon.gameObject.SetActive( false );
        imCreateErr.transform.localEulerAngles = Vector3.zero;

        if( qryCreateExist ) {
            player.CreateFriends( fdef );
            player.GstUpdt_Incr( "nFrCreate", null );
            #if USE_FIREBASE
            Firebase.Analytics.FirebaseAnalytics.LogEvent  
            (
                Firebase.Analytics.FirebaseAnalytics.EventJoinGroup,
                Firebase.Analytics.FirebaseAnalytics.ParameterGroupId, fdef.gName
            );
            #endif
            Activar( false );
            
        } else {
            player.PlayAudioHud( player.queNo );
            rtCreateErr.localScale = new Vector3( 0, 1, 1 );
            rtCreateErr.gameObject.SetActive( true );
            txCreateErr.text = wrnErrCreate;

            float duration = timeToFadeIn;
            float starttime = Time.time ;
            while( true ) {
                float ctime = Time.time - starttime;
                if( ctime > duration ) 
                    break;
                float t = ctime / duration;
                float factor = Mathf.Lerp( 0f, 1f, Mathf.Sin( t * Mathf.PI * 0.5f ) );
                rtCreateErr.localScale = new Vector3( factor, 1, 1 );
                yield return new WaitForSeconds( 0f );
            }
            rtCreateErr.localScale = new Vector3( 1f, 1, 1 );
        }
    }


    #region anims

    private IEnumerator DoFillInPanel( RectTransform rt, float timeToFill ) {
        float duration = timeToFill;
        float starttime = Time.time ;
        float scX = scaleX ? 0 : 1;
        float scY = scaleY ? 0 : 1;
        rt.localScale = new Vector3( scX, scY, 1 );
        while( true ) {
            float ctime = Time.time - starttime;
            if( ctime > duration ) 
                break;
            float t = ctime / duration;
            float factor = animUseCurves ? acOpen.Evaluate( t ) : Mathf.Lerp( 0f, 1f, Mathf.Sin( t * Mathf.PI * 0.5f ) );
            rt.localScale = new Vector3( scaleX ? factor : 1, scaleY ? factor : 1, 1 );
            yield return new WaitForSeconds( 0f );
        }
        rt.localScale = new Vector3( 1f, 1f, 1 );
    }

    private IEnumerator DoFillOutPanel( RectTransform rt, float timeToFill ) {
        float duration = timeToFill;
        float starttime = Time.time ;
        rt.localScale = new Vector3( 1f, 1f, 1 );
        while( true ) {
            float ctime = Time.time - starttime;
            if( ctime > duration ) 
                break;
            float t = ctime / duration;
            float factor = animUseCurves ? acClose.Evaluate( t ) : Mathf.Lerp( 0f, 1f, Mathf.Cos( t * Mathf.PI * 0.5f ) );
            rt.localScale = new Vector3( scaleX ? factor : 1, scaleY ? factor : 1, 1 );
            yield return new WaitForSeconds( 0f );
        }
        rt.localScale = new Vector3( 0, 1, 1 );
        rt.gameObject.SetActive( false );
    }

    private IEnumerator DoFillInPanelForm( RectTransform rt, float timeToFill ) {
        float duration = timeToFill;
        float starttime = Time.time ;
        rt.localScale = new Vector3( 0, 0, 1 );
        rt.gameObject.SetActive( true );
        while( true ) {
            float ctime = Time.time - starttime;
            if( ctime > duration ) 
                break;
            float t = ctime / duration;
            float factor = Mathf.Lerp( 0f, 1f, Mathf.Sin( t * Mathf.PI * 0.5f ) );
            rt.localScale = new Vector3( factor, factor, 1 );
            yield return new WaitForSeconds( 0f );
        }
        rt.localScale = new Vector3( 1, 1, 1 );
    }
    #endregion

    #region implementa ilang
    public override void SetLang() 
    {
        bool useLtR = !player.idiomaEsRL;

        int lnRL = LangRL.Length;
        for( int i = 0; i < lnRL; i ++ ) {
            LangRL[i].alignment = useLtR ?  langRLAnchorsL[i] : langRLAnchorsR[i];
        }

        int ln = LangTexts.Length;
        for( int i = 0; i < ln; i++ ) {
            if( LangTextsIds[i] >= 0 )
                LangTexts[i].text = player.dicc1[LangTextsIds[i]];
            
        }
        ln = LangStrings.Length;
        string st = string.Empty;
        for( int i = 0; i < ln; i++ ) {
            string s = LangStringsIds[i] >= 0 ? player.dicc1[LangStringsIds[i]] : LangStrings[i];
            st += s + ( i < ln - 1 ? "\n" : string.Empty );
        }
        txMsgs.text = st;
        if( wrnNoEmptyId >= 0 ) {
            wrnNoEmpty = player.dicc1[wrnNoEmptyId]; 
        }
        if( wrnExisteId >= 0 ) {
            wrnExiste = player.dicc1[wrnExisteId]; 
        }
        if( wrnTooLongId >= 0 ) {
            wrnTooLong = player.dicc1[wrnTooLongId]; 
        }
        if( wrnTooSmallId >= 0 ) {
            wrnTooSmall = player.dicc1[wrnTooSmallId]; 
        }
        if( wrnChkQueryId >= 0 ) {
            wrnChkQuery = player.dicc1[wrnChkQueryId]; 
        }
        if( wrnChkExisteId >= 0 ) {
            wrnChkExiste = player.dicc1[wrnChkExisteId]; 
        }
        if( wrnChkNoExisteId >= 0 ) {
            wrnChkNoExiste = player.dicc1[wrnChkNoExisteId]; 
        }
        if( wrnChkNoAnswerId >= 0 ) {
            wrnChkNoAnswer = player.dicc1[wrnChkNoAnswerId]; 
        }
        if( wrnErrCharsId >= 0 ) {
            wrnErrChars = player.dicc1[wrnErrCharsId]; 
        }
        if( wrnErrNameWorldId >= 0 ) {
            wrnErrNameWorld = player.dicc1[wrnErrNameWorldId]; 
        }
        if( wrnErrCreateId >= 0 ) {
            wrnErrCreate = player.dicc1[wrnErrCreateId]; 
        }
        if( sJoinId >= 0 ) {
            sJoin = player.dicc1[sJoinId];
        }
        if( sCreateId >= 0 ) {
            sCreate = player.dicc1[sCreateId];
        }

    }

    public override void CollectLang( List<string> collectLangArray )
    {
        int ln = LangTexts.Length;
        for( int i = 0; i < ln; i ++ ) {
            if( !collectLangArray.Contains( LangTexts[i].text ) ) {
                collectLangArray.Add( LangTexts[i].text );
            }
        }
        ln = LangStrings.Length;
        for( int i = 0; i < ln; i ++ ) {
            if( !collectLangArray.Contains( LangStrings[i] ) ) {
                collectLangArray.Add( LangStrings[i] );
            }
        }
        if( !collectLangArray.Contains( wrnExiste ) ) {
            collectLangArray.Add( wrnExiste );
        }
        if( !collectLangArray.Contains( wrnNoEmpty ) ) {
            collectLangArray.Add( wrnNoEmpty );
        }
        if( !collectLangArray.Contains( wrnTooLong ) ) {
            collectLangArray.Add( wrnTooLong );
        }
        if( !collectLangArray.Contains( wrnTooSmall) ) {
            collectLangArray.Add( wrnTooSmall );
        }
        if( !collectLangArray.Contains( wrnChkQuery ) ) {
            collectLangArray.Add( wrnChkQuery );
        }
        if( !collectLangArray.Contains( wrnChkExiste ) ) {
            collectLangArray.Add( wrnChkExiste );
        }
        if( !collectLangArray.Contains( wrnChkNoExiste ) ) {
            collectLangArray.Add( wrnChkNoExiste );
        }
        if( !collectLangArray.Contains( wrnChkNoAnswer ) ) {
            collectLangArray.Add( wrnChkNoAnswer );
        }
        if( !collectLangArray.Contains( wrnErrChars ) ) {
            collectLangArray.Add( wrnErrChars );
        }
        if( !collectLangArray.Contains( wrnErrNameWorld) ) {
            collectLangArray.Add( wrnErrNameWorld);
        }
        if( !collectLangArray.Contains( wrnErrCreate ) ) {
            collectLangArray.Add( wrnErrCreate );
        }
        if( !collectLangArray.Contains( sJoin ) ) {
            collectLangArray.Add( sJoin );
        }
        if( !collectLangArray.Contains( sCreate ) ) {
            collectLangArray.Add( sCreate );
        }
    }

    public override void ResetIndexLang( List<string> collectLangArray )
    {
        int ix = collectLangArray.IndexOf( wrnExiste );
        wrnExisteId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnExiste );
        }
        ix = collectLangArray.IndexOf( wrnNoEmpty );
        wrnNoEmptyId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnNoEmpty );
        }
        ix = collectLangArray.IndexOf( wrnTooLong );
        wrnTooLongId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnTooLong );
        }
        ix = collectLangArray.IndexOf( wrnTooSmall );
        wrnTooSmallId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnTooSmall );
        }
        ix = collectLangArray.IndexOf( wrnChkQuery );
        wrnChkQueryId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnChkQuery );
        }
        ix = collectLangArray.IndexOf( wrnChkExiste );
        wrnChkExisteId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnChkExiste );
        }
        ix = collectLangArray.IndexOf( wrnChkNoExiste );
        wrnChkNoExisteId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnChkNoExiste );
        }
        ix = collectLangArray.IndexOf( wrnChkNoAnswer );
        wrnChkNoAnswerId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnChkNoAnswer );
        }
        ix = collectLangArray.IndexOf( wrnErrChars );
        wrnErrCharsId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnErrChars );
        }
        ix = collectLangArray.IndexOf( wrnErrNameWorld );
        wrnErrNameWorldId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnErrNameWorld );
        }
        ix = collectLangArray.IndexOf( wrnErrCreate );
        wrnErrCreateId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + wrnErrCreate );
        }
        ix = collectLangArray.IndexOf( sJoin );
        sJoinId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + sJoin );
        }
        ix = collectLangArray.IndexOf( sCreate );
        sCreateId = ix;
        if( ix < 0 ) {
            Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>   texto: " + sCreate );
        }
        int ln = LangTexts.Length;
        LangTextsIds = new int[ln];
        for( int i = 0; i < ln; i++ ) {
            ix = collectLangArray.IndexOf( LangTexts[i].text );
            LangTextsIds[i] = ix;
            if( ix < 0 ) {
                Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>  uiText: " + LangTexts[i].text + "  texto: " + LangTexts[i].text );
            }
        }
        ln = LangStrings.Length;
        LangStringsIds = new int[ln];
        for( int i = 0; i < ln; i++ ) {
            ix = collectLangArray.IndexOf( LangStrings[i] );
            LangStringsIds[i] = ix;
            if( ix < 0 ) {
                Debug.Log( "ResetIndexLang >> texto no encontrado >> PanelNewFriends >>  string: " + i.ToString() + "  texto: " + LangStrings[i] );
            }
        }
    }

    public override void CollectUiTexts() 
    {
        LangTexts = GetComponentsInChildren<Text>( true );    
    }

    public override void SetUiTextIndexLang( List<string> langArray ) 
    {
        if ( wrnExisteId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnExisteId < 0  " + transform.name + "." + wrnExiste );
        else
            wrnExiste = langArray[wrnExisteId];
        if ( wrnNoEmptyId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnNoEmptyId < 0  " + transform.name + "." + wrnNoEmpty );
        else
            wrnNoEmpty = langArray[wrnNoEmptyId];
        if ( wrnTooLongId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnTooLongId < 0  " + transform.name + "." + wrnTooLong );
        else
            wrnTooLong = langArray[wrnTooLongId];
        if ( wrnTooSmallId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnTooSmallId < 0  " + transform.name + "." + wrnTooSmall );
        else
            wrnTooSmall = langArray[wrnTooSmallId];
        if ( wrnChkQueryId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnChkQueryId < 0  " + transform.name + "." + wrnChkQuery );
        else
            wrnChkQuery = langArray[wrnChkQueryId];
        if ( wrnChkExisteId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnChkExisteId < 0  " + transform.name + "." + wrnChkExiste );
        else
            wrnChkExiste = langArray[wrnChkExisteId];
        if ( wrnChkNoExisteId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnChkNoExisteId < 0  " + transform.name + "." + wrnChkNoExiste );
        else
            wrnChkNoExiste = langArray[wrnChkNoExisteId];
        if ( wrnChkNoAnswerId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnChkNoAnswerId < 0  " + transform.name + "." + wrnChkNoAnswer );
        else
            wrnChkNoAnswer = langArray[wrnChkNoAnswerId];
        if ( wrnErrCharsId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnErrCharsId < 0  " + transform.name + "." + wrnErrChars );
        else
            wrnErrChars = langArray[wrnErrCharsId];
        if ( wrnErrNameWorldId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnErrNameWorldId < 0  " + transform.name + "." + wrnErrNameWorld );
        else
            wrnErrNameWorld = langArray[wrnErrNameWorldId];
        if ( wrnErrCreateId < 0 )
            Debug.Log( "SetUiTextIndexLang >> wrnErrCreateId < 0  " + transform.name + "." + wrnErrCreate );
        else
            wrnErrCreate = langArray[wrnErrCreateId];
        if ( sJoinId < 0 )
            Debug.Log( "SetUiTextIndexLang >> sJoinId < 0  " + transform.name + "." + sJoin );
        else
            sJoin = langArray[sJoinId];
        if ( sCreateId < 0 )
            Debug.Log( "SetUiTextIndexLang >> sCreateId < 0  " + transform.name + "." + sCreate );
        else
            sCreate = langArray[sCreateId];

        int ln =  LangTextsIds.Length;
        for( int i = 0; i < ln; i++ ) {
            int id = LangTextsIds[i];
            if( id < 0 ) {
                Debug.Log( "SetUiTextIndexLang >> uiTextID < 0  " + transform.name +
                    " >>  uiText: " + LangTexts[i].name + "  texto: " + LangTexts[i].text );
                continue;
            }

            LangTexts[i].text = langArray[id]; 
        }
        ln =  LangStrings.Length;
        for( int i = 0; i < ln; i++ ) {
            int id = LangStringsIds[i];
            if( id < 0 ) {
                Debug.Log( "SetUiTextIndexLang >> LangStringsId < 0  " + transform.name + " >>  string: " + i.ToString() + "  texto: " + LangStrings[i] );
                continue;
            }

            LangStrings[i] = langArray[id]; 
        }
    }

    #endregion

    #region DPAD funciones para el dpad

    private void OnEnable() 
    {
        InicDp();
        pnlDpaCtrlr.ExternalFormActiv( selectablePpal, this );
        StartCoroutine( WaitAndSelect( ixSelectableActual ) );
    }

    private void InicDp() 
    {
        ResetDp();
        ixSelectableActual = DpaIxFirstInPage();
        DpaSelect( ixSelectableActual );
    }

    private IEnumerator WaitAndSelect( int ixSel ) 
    {
        yield return new WaitForSeconds( 0.0f );
        DpaSelect( ixSelectableActual );
    }

    private void ResetDp() 
    {
        ixSelectableActivo = -1;
        ixSelectableActual = -1;
        player.dpaNavActiva = false;

        // drop down
        ddActual = null;

        // pop up
        if( spop != null )
            spop.SwitchOff();
        spop = null;

        // input fld
        inpf = null;
        inpfReady = false;

        int lne = inpfsIxSelectables != null ? inpfsIxSelectables.Length : 0;
        for( int i = 0; i < lne; i++ ) {
            if( inpfs[i] != null ) {
                inpfs[i].onValidateInput -= ValidateInput;
                inpfs[i].DeactivateInputField();
                inpfs[i].interactable = false;
            }

            // se activa el botón que sirve para activar el inputfield
            int ixButDestino = inpfsIxSelectables[i];
            Button b = selectables[ixButDestino].transform.GetComponent<Button>();
            if( b != null ) {
                b.gameObject.SetActive( true );
            }
        
        }

    }

    private int DpaIxFirstInPage() 
    {
        int lne = selectables != null ? selectables.Length : 0;
        if( ixInic >= 0 && ixInic < lne ) {
            return ixInic;
        }
        return 0;
    }

    private void DpaSelect( int ix ) 
    {
        int lne = selectables != null ? selectables.Length : 0;

        if( ixSelectableActual >= 0 && ixSelectableActual < lne && player.modeDpad ) {
            selectables[ix].Select();
        }
    }

    // si el selectable esta active e iteractuable
    private bool IsSelectableActivo( int ixSel ) 
    {
        int lnSelectables = selectables != null ? selectables.Length : 0;
        if( ixSel >= 0 && ixSel < lnSelectables ) {
            if( seelctTypes[ixSelectableActual] == "but" ) {
                if (     selectables[ixSelectableActual].gameObject.activeInHierarchy
                      && selectables[ixSelectableActual].GetComponent<Button>().enabled
                      && selectables[ixSelectableActual].IsInteractable()
                ) {
                    return true;
                }
            }
            else {
                if (    selectables[ixSelectableActual].gameObject.activeInHierarchy
                    &&  selectables[ixSelectableActual].IsInteractable()
                ) {
                    return true;
                }
            }
        }
        return false;

    }

    public void ExternalSelectBut( string qSelectableName ) {
        if( player.dpaNavApp ) {
            #if UNITY_ANDROID && !UNITY_EDITOR
            player.dpaNavApp = false;
            #endif      
        }
        int ln = selectables != null ? selectables.Length : 0;

        for( int i = 0; i < ln; i++ ) {
            if( selectables[i] != null && selectables[i].name == qSelectableName ) {
                if( seelctTypes[i] != "popForm" ) {
                    ResetDp();
                }

                ixSelectableActual = i;
                DpaSelect( ixSelectableActual );
                break;
            }
        }
    }


    public void ExternalSelectActiv( string qSelectableName ) {
        if( player.dpaNavApp ) {
            #if UNITY_ANDROID && !UNITY_EDITOR
            player.dpaNavApp = false;
            #endif      
        }
        
        int ln = selectables != null ? selectables.Length : 0;

        for( int i = 0; i < ln; i++ ) {
            if( selectables[i] != null && selectables[i].name == qSelectableName ) {
                StartCoroutine( WaitToProcessExternalActiv( i ) );
                break;
            }
        }
    }

    private IEnumerator WaitToProcessExternalActiv( int ixs ) 
    {
        
        
        yield return new WaitForSeconds( 0.0f );
        yield return new WaitForSeconds( 0.0f );
        if( ixSelectableActual != ixs || ixSelectableActivo != ixs ) {
            ixSelectableActual = ixs;
            DpaSelect( ixSelectableActual );
            SetSelectableActivo( ixs );
        }
        else if( ixSelectableActual == ixs || ixSelectableActivo == ixs ) {
            DesSelectableActivo( ixs );
        }
    }

    private void SetSelectableActivo( int ixSelectable, int ixOpc = -1, bool updatePag = true ) 
    {
        ResetDp();
        if( ixSelectable >= 0 ) {
            if( seelctTypes[ixSelectable].Contains( "input" ) ) {
                player.dpaNavActiva = true;
                StartCoroutine( PrepInpFld( ixSelectable ) );
            } else if( seelctTypes[ixSelectable] == "drop" ) {
                player.dpaNavActiva = true;
                StartCoroutine( PrepNavDropList( ixSelectable ) );
            } else if( seelctTypes[ixSelectable] == "spop" ) {
                player.dpaNavActiva = true;
                inpfReady = false;
                StartCoroutine( PrepSpop( ixSelectable ) );
            }
        }
    }

    private void DesSelectableActivo( int ixSelectable ) 
    {
        ResetDp();
        ixSelectableActual = ixSelectable;
        int lnSelectables = selectables != null ? selectables.Length : 0;
        if( ixSelectableActual < 0 || ixSelectableActual >= lnSelectables ) {          
            ixSelectableActual = DpaIxFirstInPage();
        }
        DpaSelect( ixSelectableActual );

    }

    private IEnumerator WaitAndDesActiv( int ixSelectable = -1 ) 
    {
        yield return new WaitForSeconds( 0.0f );
        DesSelectableActivo( ixSelectable < 0 ? ixSelectableActual : ixSelectable );
    }

    private void DoExit() 
    {
        if( exitSelectable ) {
         
            ExecuteEvents.Execute( exitSelectable.gameObject, new BaseEventData( EventSystem.current ), ExecuteEvents.submitHandler );
        }
        else {
            Close();
        }
    }

    public void Show() 
    {
        InicDp();
        rtPnlContainer.gameObject.SetActive( true );
    }

    public void Close() 
    {
        rtPnlContainer.gameObject.SetActive( false );
    }

    public bool IsActive() 
    {
        return gameObject.activeInHierarchy;
    }

    // para la navegación del item actual y encontrar el primero activo ( todos los panles heran de este panel :)  )
    public void dpaNavigation() 
    {
        if( ixSelectableActivo >= 0 ) {
            if( seelctTypes[ixSelectableActivo] == "spop" ) {
                dpaNavSpop();
            }
            else if( seelctTypes[ixSelectableActivo] == "drop" ) {
                dpaNavDropDn();
            }
            else if( seelctTypes[ixSelectableActivo].Contains( "input" ) ) {
                if( inpf != null ) {
                    dpaNavInpFld();
                }
                else
                    ixSelectableActivo = -1;
            }
            return;
        }

        int ix = player.DpaInput();
        if( ix == 99 ) {
            return;
        }
        if( ix < 0 ) {
            ix = -ix;
        }

        if (ix == 0) {
            DoExit();
        }

        int lnSelectables = selectables != null ? selectables.Length : 0;
        if( lnSelectables == 0 )  {
            return;
        }
        if( ixSelectableActual < 0 || ixSelectableActual >= lnSelectables ) {
            ixSelectableActual = DpaIxFirstInPage();
            if ( player.modeDpad)
                DpaSelect( ixSelectableActual );
            return;
        }

        int lnSelectMovs = selectMovs != null ? selectMovs.Length : 0;
        if( ix == 1 ) {
            player.PlayAudioHud( player.click );
            for( int i = 0, n = lnSelectables; i < n; i++ ) {
                if( ixSelectableActual >= 0 && ixSelectableActual < lnSelectMovs ) {
                    int ixn = selectMovs[ixSelectableActual].lf;
                    if( ixn == -1 ) {
                        DoExit();
                        return;
                    }
                    ixSelectableActual = selectMovs[ixSelectableActual].lf;
                }
                else {
                    ixSelectableActual--;
                    if( ixSelectableActual < 0 ) {
                        if( exitOnLeft ) {
                            DoExit();
                            return;
                        }
                        ixSelectableActual = wrapMovAuto ? lnSelectables - 1 : 0;
                    }
                }

                if( IsSelectableActivo( ixSelectableActual ) ) {
                    break;
                }
            }
            DpaSelect( ixSelectableActual );            
        }
        else if( ix == 2 ) {
            player.PlayAudioHud( player.click );
            for( int i = 0, n = lnSelectables; i < n; i++ ) {
                if( ixSelectableActual >= 0 && ixSelectableActual < lnSelectMovs ) {
                    int ixn = selectMovs[ixSelectableActual].ri;
                    if( ixn == -1 ) {
                        DoExit();
                        return;
                    }
                    ixSelectableActual = selectMovs[ixSelectableActual].ri;
                }
                else {
                    ixSelectableActual++;
                    if( ixSelectableActual > lnSelectables - 1 ) {
                        if( exitOnRight ) {
                            DoExit();
                            return;
                        }
                        ixSelectableActual = wrapMovAuto ? 0 : lnSelectables - 1;
                    }
                }

                if( IsSelectableActivo( ixSelectableActual ) )
                    break;
            }
            DpaSelect( ixSelectableActual );   
        }
        else if( ix == 3 ) {
            player.PlayAudioHud( player.click );
            for( int i = 0, n = 16; i < n; i++ ) {
                if( ixSelectableActual >= 0 && ixSelectableActual < lnSelectMovs  ) {
                    int ixn = selectMovs[ixSelectableActual].up;
                    if( ixn == -1 ) {
                        DoExit();
                        return;
                    }
                    ixSelectableActual = selectMovs[ixSelectableActual].up;
                }
                else {
                    ixSelectableActual--;
                    if( ixSelectableActual < 0 ) {
                        if( exitOnTop ) {
                            DoExit();
                            return;
                        }
                        ixSelectableActual = wrapMovAuto ? lnSelectables - 1 : 0;
                    }
                }
                
                if( IsSelectableActivo( ixSelectableActual ) )
                    break;
            }
            DpaSelect( ixSelectableActual );   
        }
        else if( ix == 4 ) {
            player.PlayAudioHud( player.click );
            for( int i = 0, n = lnSelectables; i < n; i++ ) {
                if( ixSelectableActual >= 0 && ixSelectableActual < lnSelectMovs ) {
                    int ixn = selectMovs[ixSelectableActual].dn;
                    if( ixn == -1 ) {
                        DoExit();
                        return;
                    }
                    ixSelectableActual = selectMovs[ixSelectableActual].dn;
                }
                else {
                    ixSelectableActual++;
                    if( ixSelectableActual > lnSelectables - 1 ) {
                        if( exitOnBot ) {
                            DoExit();
                            return;
                        }
                        ixSelectableActual = wrapMovAuto ? 0 : lnSelectables - 1;
                    }
                }
                
                if( IsSelectableActivo( ixSelectableActual ) )
                    break;
            }
            DpaSelect( ixSelectableActual );   
        }       
        if( ix == 5 ) {
            player.PlayAudioHud( player.click );
            
            if( ixSelectableActual < 0 || ixSelectableActual >= lnSelectables ) {
                ixSelectableActual = DpaIxFirstInPage();
            }

            if( ixSelectableActual >= 0 && ixSelectableActual < lnSelectables  ) {
                if( EventSystem.current.currentSelectedGameObject == null ) {
                    DpaSelect( ixSelectableActual );
                }
                else if( EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject ) {
                    if( ixSelectableActual >= 0 && ixSelectableActual < lnSelectables ) {
                            
                        if( seelctTypes[ixSelectableActual] == "but" ) {
                            int ixg = ixSelectableActual;
                            ResetDp();
                            ixSelectableActual = ixg;
                            ExecuteEvents.Execute( selectables[ixg].gameObject, new BaseEventData( EventSystem.current ), ExecuteEvents.submitHandler );
                        }
                        else if( seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop" ) {
                            int ixg = ixSelectableActual;
                            ExecuteEvents.Execute( selectables[ixSelectableActual].gameObject, new BaseEventData( EventSystem.current ), ExecuteEvents.submitHandler );
                            ixSelectableActual = ixg;
                            SetSelectableActivo( ixSelectableActual );
                        }
                        else if( seelctTypes[ixSelectableActual] == "spop" ) {
                            ExecuteEvents.Execute( selectables[ixSelectableActual].gameObject, new BaseEventData( EventSystem.current ), ExecuteEvents.submitHandler );
                        }
                        else if( seelctTypes[ixSelectableActual].Contains( "input" ) ) {
                            SetSelectableActivo( ixSelectableActual );
                        }
                    }
                }
                else {
                    Debug.Log( " return  en selectable que no es el activo" );
                    DpaSelect( ixSelectableActual );
                }        
            } 
        }
    }
    
    ////
    private IEnumerator PrepInpFld( int ixSelectable ) 
    {
        inpfReady = false;
        yield return new WaitForSeconds( delayInpReady );
        inpf = InpfOfIxSelectable( ixSelectable );
        if( inpf != null ) {
            string tsc = inpf.text;
            Button ba = selectables[ixSelectable].transform.GetComponent<Button>();
            if( ba != null ) {
                ba.gameObject.SetActive( false );
            }
            inpf.ActivateInputField();
            inpf.onValidateInput -= ValidateInput;
            inpf.onValidateInput += ValidateInput;
            inpf.interactable = true;
            inpf.ActivateInputField();
            inpf.text = tsc;
            ixSelectableActivo = ixSelectable;
            ixSelectableActual = ixSelectable;
            inpfReady = true;
        }
    }

    // bloquea la entrada de caracteres hasta que el inputfield esta listo
    public char ValidateInput(string text, int charIndex, char addedChar) {
        if( !inpfReady ) {
            return '\0';
        }
        return addedChar;
    }


    private InputField InpfOfIxSelectable( int ixSelectable ) 
    {
        int ln = inpfsIxSelectables != null ? inpfsIxSelectables.Length : 0;
        for( int i = 0; i < ln; i++ ) {
            if( inpfsIxSelectables[i] == ixSelectable ) {
                return inpfs[i];
            }
        }
        return null;
    }

    private void CancelInpFld( int ixSelect ) 
    {
        StartCoroutine( InternalEndEdit( ixSelect ) );
    }

    private void dpaNavInpFld() 
    {
        if( inpf == null ) {
            return;
        }
        int ix = player.DpaInput();
        if( ix < 0 ) {
            ix = - ix;
        }
        if( ix == 0 ) {
            CancelInpFld( ixSelectableActual );
            return;
        }
        if( !inpfReady ) 
            return;
        if( ix == 99 ) {
            return;
        }
        if( ix == 3 && !inpf.multiLine ) {
            CancelInpFld( ixSelectableActual );
        }
        else if ( ix == 4 && !inpf.multiLine ) {
            CancelInpFld( ixSelectableActual );
        }
    }

    public void ExternalEndEdit( string qSelectableName ) {
        if( player.dpaNavApp ) {
            #if UNITY_ANDROID && !UNITY_EDITOR
            player.dpaNavApp = false;
            #endif      
        }            
        int ln = selectables != null ? selectables.Length : 0;

        for( int i = 0; i < ln; i++ ) {
            if( selectables[i] != null && selectables[i].name == qSelectableName && seelctTypes[i].Contains( "input" ) ) {
                Debug.Log( "End Edit >> " + qSelectableName );
                StartCoroutine( InternalEndEdit( i ) );
                break;
            }
        }
    }

    private IEnumerator InternalEndEdit( int ixSelect ) 
    {
        yield return new WaitForSeconds( 0.0f );
        int lls = selectables != null ? selectables.Length : 0;

        if( ixSelect >= 0 && ixSelect < lls )  {
            inpf = InpfOfIxSelectable( ixSelect );
            string sSel = selectables[ixSelect].name;
            Debug.Log( "Internal End Edit >> " + sSel );
            if( inpf != null ) {
                Debug.Log( "Internal End Edit >> " + sSel + "  >> des seleccionando"  );
                inpf.DeactivateInputField();
                inpf.interactable = false;
                Button ba = selectables[ixSelect].transform.GetComponent<Button>();
                if( ba != null ) {
                    ba.gameObject.SetActive( true );
                }
                inpf = null;
                if( ixSelectableActual == ixSelect ) {
                    StartCoroutine( WaitAndSelect( ixSelectableActual ) );
                }
            }
        }
    }


    private IEnumerator PrepSpop( int ixSelectable ) 
    {
        
        yield return new WaitForSeconds( 0.0f );

        spop = selectables[ixSelectable].gameObject.GetComponent<ShowPopUp>();
        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
    }

    private void dpaNavSpop() 
    {
        if( spop == null ) {
            CancelSpop( ixSelectableActual );
        }
        if( spop != null ) {
            if( !spop.gameObject.activeInHierarchy ) {
                CancelSpop( ixSelectableActual );
            }
        }
        
        int ix = player.DpaInput();
        // obliga a que no haya error de asignación de ixSelectivo actual con la tecla arriba que hace desaparecer el popups
        if( ix == 99 ) {
            return;
        }
        player.PlayAudioHud( player.click );
        CancelSpop( ixSelectableActual );
    }

    private void CancelSpop( int ixSelect ) 
    {
        if( spop != null ) {
            spop.SwitchOff();
        }

        if( gameObject.activeInHierarchy ) {
            StartCoroutine( WaitAndDesActiv( ixSelect ) );
        }
        else {
            DesSelectableActivo( ixSelect );
        }
    }

    private IEnumerator PrepNavDropList( int ixSelectable ) 
    {
        yield return new WaitForSeconds( 0.0f );
        ddActual = selectables[ixSelectable].gameObject.GetComponent<Dropdown>();

        int nix = ddActual.template.parent.childCount;

        int tix = ddActual.template.GetSiblingIndex();
        int lix = tix + 1;
        Transform dparent = nix > tix ?  ddActual.template.parent : null;
        bool dpchilds = dparent != null ? dparent.childCount > lix : false; 
        GameObject dpl = dpchilds ? dparent.GetChild( lix ).gameObject : null;
        ddActualScroll = dpl != null ? dpl.GetComponent<ScrollRect>() : null;
        if( ddActualScroll != null ) {
            ddActualViewport = ddActualScroll.viewport;
            ddActualContent = ddActualScroll.content;
            
        }
        else {
            dpl = null;
        }
       

        if( dpl != null ) {
            int f = 0;
            Toggle[] tgs = dpl.GetComponentsInChildren<Toggle>();
            spds = new Selectable[tgs.Length];
            for( int i = 0; i < tgs.Length; i++ ) {
                spds[i] = tgs[i];
                f++;
            }
            Debug.Log( "PrepNavDropList >> num elements: " + f.ToString() );
        } else {
            spds = null;
        }
        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;

        ixOver = ddActual.value;

        // segurisimo niño
        if( ixOver < 0 && spds.Length > 0 ) {
            ixOver = 0;
        }

        SelectDropDownItem( ixOver );    
    }
    
    private void dpaNavDropDn() 
    {
        if( spds == null || ddActual == null || ddActualScroll == null ) {
            DesSelectableActivo( ixSelectableActual );
            return;
        }
        int ix = player.DpaInput();
        if( ix == 99 ) {
            return;
        }
       
        if( ix < 0 ) {
            ix = -ix;
        }
        if( ix == 0 || ix == 1 || ix == 2 ) {
            CancelDropDown( ixSelectableActual );
        }
        if( ix == 3 ) {
            player.PlayAudioHud( player.click );
            if( ixOver > 0 ) {
                ixOver -= 1;
            }
            SelectDropDownItem( ixOver );
        }
        else if( ix == 4 ) {
            player.PlayAudioHud( player.click );
            if( ixOver < spds.Length - 1 ) {
                ixOver += 1;
            }
            SelectDropDownItem( ixOver );
        }
        else if(ix == 5 ) {
            player.PlayAudioHud( player.click );
            selectables[ixSelectableActual].gameObject.GetComponent<Dropdown>().value = ixOver;
            SubmitDropDown( ixSelectableActual );
            CancelDropDown( ixSelectableActual );
        }

    }

    private void SelectDropDownItem( int qIx ) 
    {
        if( ddActual == null ) {
            return;
        }
        if( ddActualContent == null ) {
            return;
        }
        if( ddActualViewport == null ) {
            return;
        }
        if( spds == null ) {
            return;
        }

        float contentH = ddActualContent.rect.height;
        float viewportH = ddActualViewport.rect.height;
        
        Transform tDestino = spds[qIx].transform;
        RectTransform rtDestino = tDestino.GetComponent<RectTransform>();
        float localY = tDestino.localPosition.y;
        float destTop = localY + rtDestino.rect.height / 2;
        float destBot = localY - rtDestino.rect.height / 2;
        
        float lookStart =  ( contentH - viewportH ) * ddActualScroll.normalizedPosition.y - contentH;
        float lookEnd   = lookStart + viewportH;

        if( destTop > lookEnd ) {
            float scrollDest = destTop - viewportH + ( rtDestino.rect.height * drop_scroll_margin );
            // calcula el Y normalizado
            float y = ( scrollDest + contentH ) / ( contentH - viewportH );
            y = Mathf.Clamp01( y );
            StartCoroutine( DropScroll( y ) );
        }
        else if( destBot < lookStart ) {
            float scrollDest = destBot - ( rtDestino.rect.height * drop_scroll_margin );
            // calcula el Y normalizado
            float y = ( scrollDest + contentH ) / ( contentH - viewportH );
            y = Mathf.Clamp01( y );
            StartCoroutine( DropScroll( y ) );
        
        }
        spds[qIx].Select();
    }

    private IEnumerator DropScroll( float to ) 
    {
        if( ddActual != null && ddActualContent != null && ddActualViewport != null && ddActualScroll != null ) {
            float from = ddActualScroll.verticalNormalizedPosition; 
            float duration = dropScrollDuration;
            float starttime = Time.time ;
            while( ddActualScroll != null ) {
                float ctime = Time.time - starttime;
                if( ctime > duration ) 
                    break;
                float t = ctime / duration;
                float factor = Mathf.Lerp( from, to, acScroll.Evaluate( t ) );
                if( ddActualScroll != null ) {
                    ddActualScroll.verticalNormalizedPosition = factor;
                }

                yield return new WaitForSeconds( 0f );
            }
            if( ddActualScroll != null ) {
                ddActualScroll.verticalNormalizedPosition = to;
            }
        }
    }

    private void SubmitDropDown( int ixSelect ) 
    {
        ExecuteEvents.Execute( selectables[ixSelect].gameObject, new BaseEventData( EventSystem.current ), ExecuteEvents.submitHandler );
        if( gameObject.activeInHierarchy ) {
            StartCoroutine( WaitAndDesActiv() );
        }
        else {
            DesSelectableActivo( ixSelect );
        }
    }

    private void CancelDropDown( int ixSelect ) 
    {
        ExecuteEvents.Execute( selectables[ixSelect].gameObject, new BaseEventData( EventSystem.current ), ExecuteEvents.cancelHandler );
        if( gameObject.activeInHierarchy ) {
            StartCoroutine( WaitAndDesActiv() );
        }
        else {
            DesSelectableActivo( ixSelect );
        }
    }
    #endregion
}
