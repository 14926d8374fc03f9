/*
 * Shows a popup that sends an invite either for the current game or for one friends group picked
 * from a dropdown, and lets the user drive it with a directional pad. Activar(true) sizes the
 * panel inside the app area, scales it open, rebuilds the dropdown from player.cfgActual.friends
 * and records the picked group's name. SendInvite hands inviteContrlr an empty string for a game
 * invite or groupSelected for a group, then scales the panel closed. The other half is pad
 * navigation: each dpaNavigation call reads one input from player.DpaInput and moves focus through
 * the selectables array. While a dropdown list or popup is open, the same input goes to that
 * control instead. ixSelectableActual (focused entry), ixSelectableActivo (opened dropdown or
 * popup, else -1), ddActual and spop hold that state, and ResetDp clears all of it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;


//------------------------------------------------------------------------------------------------------

public class Panel_Invite : Ilang, IDpSource
{
    /// <summary>
    /// Supplies the friends config (cfgActual.friends), HUD audio clips, the language table dicc1,
    /// orientation and overscan values, and the pad input and mode flags the panel reads.
    /// </summary>
    public naveCtrlr player;
    public GameDefs gameDefCtrlr;
    public RepoSprite repoSrites;
    public InvitesCtrlr inviteContrlr;

    /// <summary>
    /// Upper bound for the panel width; a negative value makes SetCntnrSize derive the bound from
    /// the frame or app width instead.
    /// </summary>
    public float maxPanelWidth = 700;
    /// <summary>
    /// Taken off the clamped width and also used as the top and bottom inset of rtPanel.
    /// </summary>
    public float panelMargins = 4.0f;

    [Space(10)]

    public PnlCtrlAdv pnlCtrlr;
    public RectTransform rtPanel;
    public RectTransform rtPnlContainer;
    public RectTransform rtPanelMarco;
    public RectTransform rtPanelApp;

    [Space(10)]

    public Dropdown dpFriends;
    public Image selectGame;
    public Image selectGroup;
    [Space(10)]
    public bool isSelectGame = true;
    public string groupSelected = string.Empty;



    //    El deslizamiento:
    public bool scaleX = true;
    public bool scaleY = true;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);
    public float timeAnim = 0.4f;
    public float timeAnimOff = 0.3f;
    public AnimationCurve acFade = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Durations in seconds of the scale-in and scale-out coroutines that Activar starts.
    /// </summary>
    public float timeToFadeIn = 0.6f;
    public float timeToFadeOut = 0.6f;
    public float timeToFadeInPanel = 0.6f;
    [Space(10)]
    public bool animUseCurves = false;


    [Space(10)]
    public Text[] LangTexts;
    public int[] LangTextsIds;

    [Space(10)]
    public Text[] LangRL;
    public TextAnchor[] langRLAnchorsL;
    public TextAnchor[] langRLAnchorsR;

    [Space(30)]
    public PnlCtrlAdv pnlDpaCtrlr;

    /// <summary>
    /// Name passed to pnlDpaCtrlr.ExternalFormActiv each time the panel is enabled.
    /// </summary>
    public string selectablePpal;
    /// <summary>
    /// DoExit sends a submit event to this control; if it is not set, DoExit just hides the
    /// container.
    /// </summary>
    public Selectable exitSelectable;

    [Space(10)]
    public Selectable[] selectables;
    public string[] seelctTypes;
    public SelMovTo[] selectMovs;
    /// <summary>
    /// Index focused first; any value outside the selectables range falls back to 0.
    /// </summary>
    public int ixInic;

    [Space(10)]
    public bool exitOnTop;
    public bool exitOnBot;
    public bool exitOnLeft;
    public bool exitOnRight;

    [Space(10)]
    public Dropdown ddActual;
    public ScrollRect ddActualScroll;
    public RectTransform ddActualViewport;
    public RectTransform ddActualContent;

    /// <summary>
    /// When linear stepping runs past either end, true wraps to the other end and false clamps to
    /// the end it reached.
    /// </summary>
    public bool wrapMovAuto = true;
    /// <summary>
    /// Fraction of an item's height kept as a gap between the item and the viewport edge when the
    /// open list scrolls to reveal it.
    /// </summary>
    public float drop_scroll_margin = 0.3f;
    public float dropScrollDuration = 0.1f;
    public AnimationCurve acScroll = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Space(10)]
    public ShowPopUp spop;
    /// <summary>
    /// Toggles of the open dropdown list, in hierarchy order; their positions match the option
    /// indices used by ixOver.
    /// </summary>
    public Selectable[] spds;



    [Space(20)]
    public int ixOver = -1;
    [Space(20)]
    public int ixSelectableActual = -1;

    /// <summary>
    /// Set only by PrepNavDropList and PrepSpop; while it is 0 or more, dpaNavigation sends input
    /// to the open control instead of moving focus.
    /// </summary>
    public int ixSelectableActivo = -1;

    //------------------------------------------------------------------------------------------------------

    private void SetCntnrSize()
    {
        // Width of rtPanelMarco, clamped to maxWidth and shrunk by panelMargins, then centred in
        // rtPanelApp. Example: frame 1000, maxPanelWidth 700, app 1200, panelMargins 4 gives 696,
        // so the left and right insets are (1200-696)/2 = 252 and the top and bottom insets are 4.
        float cntW = rtPanelMarco.rect.width;

        float maxWidth = maxPanelWidth;
        if (maxPanelWidth < 0)  // si max panel width es negativo: calcularlo como el ancho de app menos márgenes laterales
        {
            if (player.isVertical)
            {
                maxWidth = cntW; //  en vertical: el panel ya ha sido dimensionado con los márgenes
            }
            else 
            {
                // The side margin is pnlCtrlr.panelMarginX_horExp_aplicado plus player.oversacnW,
                // and it is taken off both sides.
                float mgx = pnlCtrlr.panelMarginX_horExp_aplicado + player.oversacnW;
                maxWidth = rtPanelApp.rect.width - mgx * 2; // en horizontal: el panel no abarca el cntW sino el ancho de la app
            }
        }
        if (cntW > maxWidth) cntW = maxWidth;
        cntW = cntW - panelMargins;

        float mgn = (rtPanelApp.rect.width - cntW) * 0.5f;

        rtPanel.offsetMin = new Vector2(mgn, panelMargins);
        rtPanel.offsetMax = new Vector2(-mgn, -panelMargins);
    }

    public void ReCalcScreenPos()
    {
        // Does nothing while the panel is inactive; Activar(true) sizes it again when it is shown.
        if (!gameObject.activeInHierarchy) return;
        SetCntnrSize();
    }


    public void Activar(bool on)
    {
        if (on)
        {
            // The size is set before the container is shown, so the scale-in animation starts from
            // the final rectangle.
            SetCntnrSize();
            rtPnlContainer.gameObject.SetActive(true);
            StartCoroutine(DoFillInPanel(rtPnlContainer, timeToFadeIn));
            // The list is rebuilt before dpFriends.value is read below, so the value indexes the
            // current friends array.
            UpdateFriendsDropDnList();
            player.PlayAudioHud(player.popupOn);

            // n is 0 when there is no config or no friends list, and then groupSelected keeps its
            // previous value.
            var n = player.cfgActual != null && player.cfgActual.friends != null ? player.cfgActual.friends.Length : 0;
            var dpv = dpFriends.value;
            
            if (dpv >= 0 && dpv < n)
            {
                groupSelected = player.cfgActual.friends[dpv].gName;
            }
            
        }
        else if (gameObject.activeInHierarchy)
        {
            StartCoroutine(DoFillOutPanel(rtPnlContainer, timeToFadeOut));
            player.PlayAudioHud(player.popupOff);
        }
    }

    //------------------------------------------------------------------------------------------------------
    [ContextMenu("Send Invite")]
    public void SendInvite()
    {
        // An empty string means a game invite rather than a group invite.
        inviteContrlr.SendInvite(isSelectGame ? string.Empty : groupSelected);
        Activar(false);
    }

    /// <summary>
    /// Choosing the group falls back to the game choice and plays the warning sound when there are
    /// no friends groups, or when the dropdown index is outside the friends array. Only a valid
    /// index switches the markers and stores that group's name.
    /// </summary>
    public void SelectGameOrGroup(bool seleccGame)
    {
        if (seleccGame)
        {
            isSelectGame = true;
            selectGame.enabled = true;
            selectGroup.enabled = false;
        }
        else
        { 
            var n = player.cfgActual.friends != null ? player.cfgActual.friends.Length : 0;
            if (n == 0)
            {
                player.PlayAudioHud(player.warning);
                isSelectGame = true;
                selectGame.enabled = true;
                selectGroup.enabled = false;
                return;
            }

            var dpv = dpFriends.value;

            if (dpv < 0 || dpv >= n)
            {
                player.PlayAudioHud(player.warning);
                isSelectGame = true;
                selectGame.enabled = true;
                selectGroup.enabled = false;
                return;
            }

            isSelectGame = false;
            selectGame.enabled = false;
            selectGroup.enabled = true;
            groupSelected = player.cfgActual.friends[dpv].gName;
        }
    }


    //------------------------------------------------------------------------------------------------------

    public void UpdateFriendsDropDnList()
    {

        // Adds one option per friends entry, in array order and all with the same sprite. Option
        // index therefore equals friends index, which Activar and SelectGameOrGroup rely on when
        // they read dpFriends.value.
        var n = player.cfgActual.friends != null ? player.cfgActual.friends.Length : 0;

        dpFriends.ClearOptions();
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();

        for (int sc = 0; sc < n; sc++)
        {
            list.Add(new Dropdown.OptionData( player.cfgActual.friends[sc].gName, player.dpFriendsSpriteFriends) );
        }

        dpFriends.AddOptions(list);
    }
  

    //-------------------------------------------------------------------------------------------------------
    private IEnumerator DoFillInPanel(RectTransform rt, float timeToFill)
    {
        float duration = timeToFill;
        float starttime = Time.time;

        float scX = scaleX ? 0 : 1;
        float scY = scaleY ? 0 : 1;

        rt.localScale = new Vector3(scX, scY, 1);

        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float t = ctime / duration;

            float factor;

            if (animUseCurves)
            {
                factor = acOpen.Evaluate(t);
            }
            else
            {
                factor = Mathf.Lerp(0, 1, Mathf.Sin(t * Mathf.PI * 0.5f));
            }

            rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);

            // Resumes on a later frame, so the scale is updated about once per frame.
            yield return new WaitForSeconds(0);
        }

        // The loop stops once elapsed time passes the duration, before the factor reaches exactly
        // 1, so full scale is set here.
        rt.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Mirror of DoFillInPanel: the factor is cos(t·π/2), or acClose(t) with curves, which goes
    /// from 1 toward 0. At the end the rect is left at x scale 0 and deactivated; DoFillInPanel
    /// sets the scale again on the next open.
    /// </summary>
    private IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
    {
        float duration = timeToFill;
        float starttime = Time.time;

        rt.localScale = new Vector3(1, 1, 1);

        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float t = ctime / duration;

            float factor;

            if (animUseCurves)
            {
                factor = acClose.Evaluate(t);
            }
            else
            {
                factor = Mathf.Lerp(0, 1, Mathf.Cos(t * Mathf.PI * 0.5f));
            }

            rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);
            yield return new WaitForSeconds(0);
        }

        rt.localScale = new Vector3(0, 1, 1);
        rt.gameObject.SetActive(false);
    }
    //----------------------------------------------------------uitext lang

    public override void SetLang()
    {
        // rl is true for a non-RL language, which picks the left anchors; an RL language gets the
        // right anchors.
        var rl = !player.idiomaEsRL;
        int n = LangRL.Length;
        for (int sc = 0; sc < n; sc++)
            LangRL[sc].alignment = rl ? langRLAnchorsL[sc] : langRLAnchorsR[sc];
        n = LangTexts.Length;
        for (int sc = 0; sc < n; sc++)
        {
            // Uses ids stored by ResetIndexLang and skips any text whose id is negative.
            if (LangTextsIds[sc] >= 0) LangTexts[sc].text = player.dicc1[LangTextsIds[sc]];
        }
    }

    

    /// <summary>
    /// Adds each current text that is not yet in the shared list, keeping first-seen order, so
    /// ResetIndexLang can then map each text to its position.
    /// </summary>
    public override void CollectLang(System.Collections.Generic.List<string> collectLangArray)
    {
        var n = LangTexts.Length;
        for (int i = 0; i < n; i++)
        {
            if (!collectLangArray.Contains(LangTexts[i].text))
            {
                collectLangArray.Add(LangTexts[i].text);
            }
        }
    }

    public override void ResetIndexLang(System.Collections.Generic.List<string> collectLangArray)
    {
        int n = LangTexts.Length;
        // Rebuilt to LangTexts' length, so it must run after CollectUiTexts whenever the set of
        // Text components changes.
        LangTextsIds = new int[n];

        for (int i = 0; i < n; i++)
        {
            int ix = collectLangArray.IndexOf(LangTexts[i].text);
            LangTextsIds[i] = ix;

            if (ix < 0)
            {
                Debug.Log("ResetIndexLang >> texto no encontrado >> PanelNewFriends >>  uiText: " + LangTexts[i].text + "  texto: " + LangTexts[i].text);
            }
        }
    }

    public override void CollectUiTexts()
    {
        // Passing true also collects Text components on inactive children.
        LangTexts = GetComponentsInChildren<Text>(true);
    }

    /// <summary>
    /// Writes langArray[id] into each text; a negative id is logged and the text is left unchanged.
    /// </summary>
    public override void SetUiTextIndexLang(System.Collections.Generic.List<string> langArray)
    {
        int n = LangTextsIds.Length;
        for (int i = 0; i < n; i++)
        {
            int ix = LangTextsIds[i];
            if (ix < 0)
            {
                Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts[i].name + "  texto: " + LangTexts[i].text);
                continue;
            }
            LangTexts[i].text = langArray[ix];
        }
    }




    //----------------------------------------------------------uidpa


    void OnEnable()
    {
        InicDp();

        pnlDpaCtrlr.ExternalFormActiv(selectablePpal, this);

        StartCoroutine(WaitAndSelect(ixSelectableActual));
    }



    private void InicDp()
    { 
        ResetDp();
        ixSelectableActual = DpaIxFirstInPage();
        DpaSelect(ixSelectableActual);
    }


    /// <summary>
    /// The parameter is not read; the coroutine selects whatever ixSelectableActual holds when it
    /// resumes.
    /// </summary>
    private IEnumerator WaitAndSelect(int ixSel)
    {
        yield return new WaitForSeconds(0);
        DpaSelect(ixSelectableActual);
    }


    /// <summary>
    /// Returns to plain navigation: nothing focused or opened, player.dpaNavActiva off, and any
    /// open popup switched off. Callers that need to keep focus save the index first and restore it
    /// after.
    /// </summary>
    private void ResetDp()
    {
        ixSelectableActivo = -1;
        ixSelectableActual = -1;

        player.dpaNavActiva = false;

        ddActual = null;

        if (spop != null)
        {
            spop.SwitchOff();  
        }
        spop = null;    
    }

    /// <summary>
    /// Returns 0 even when selectables is empty, so callers still check the range.
    /// </summary>
    private int DpaIxFirstInPage()
    {
        var n = selectables != null ? selectables.Length : 0;;
        if (ixInic >= 0 && ixInic < n) return ixInic;
        return 0;
    }

    /// <summary>
    /// Only moves the EventSystem selection in pad mode. The range check reads ixSelectableActual,
    /// and every caller here passes that same field as ix.
    /// </summary>
    private void DpaSelect(int ix)
    {
        var n = selectables != null ? selectables.Length : 0;;
        if (ixSelectableActual >= 0 && ixSelectableActual < n && player.modeDpad)
        {
            selectables[ix].Select();
        }
    }

    /// <summary>
    /// Decides whether stepping may stop on an entry. A "but" entry needs an active object, an
    /// enabled Button component and interactability; other types need only active and interactable.
    /// The checks read ixSelectableActual, which is what every caller passes.
    /// </summary>
    private bool IsSelectableActivo(int ixSel)
    {
        var n = selectables != null ? selectables.Length : 0;;
        if (ixSel >= 0 && ixSel < n)
        {
            if (seelctTypes[ixSelectableActual] == "but")
            {
                if ( selectables[ixSelectableActual].gameObject.activeInHierarchy &&
                     selectables[ixSelectableActual].GetComponent<Button>().enabled  &&
                     selectables[ixSelectableActual].IsInteractable()
                    )
                {
                    return true;
                }
            }
            else
            {
                if ( selectables[ixSelectableActual].gameObject.activeInHierarchy &&  selectables[ixSelectableActual].IsInteractable())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Focuses the first selectable with the given name and clears player.dpaNavApp. A "popForm"
    /// entry keeps the current open or active state, while any other type resets it first.
    /// </summary>
    public void ExternalSelectBut(string qSelectableName)
    {
        if (player.dpaNavApp) player.dpaNavApp = false;

        int n = selectables != null ? selectables.Length : 0;;
        for (int sc = 0; sc < n; sc++)
        {
            if (selectables[sc] != null && selectables[sc].name == qSelectableName)
            {

                if (seelctTypes[sc] != "popForm")
                {
                    ResetDp();
                }
                ixSelectableActual = sc;
                DpaSelect(ixSelectableActual);
                
                break;
            }
        }
    }

    /// <summary>
    /// Finds the first selectable with the name and handles it two frames later in
    /// WaitToProcessExternalActiv.
    /// </summary>
    public void ExternalSelectActiv(string qSelectableName)
    {
        if (player.dpaNavApp) player.dpaNavApp = false;

        int n = selectables != null ? selectables.Length : 0;;
        for (int sc = 0; sc < n; sc++)
        {
            if (selectables[sc] != null && selectables[sc].name == qSelectableName)
            {
                StartCoroutine(WaitToProcessExternalActiv(sc));
                break;
            }
        }
    }

    private IEnumerator WaitToProcessExternalActiv(int ixs)
    {
        yield return new WaitForSeconds(0);
        yield return new WaitForSeconds(0);

        // Acts as a toggle. If the entry isn't both focused and opened, it is focused and opened;
        // otherwise it is closed and stays focused.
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
    /// Always resets first. Only "drop" and "spop" entries turn on player.dpaNavActiva and start
    /// their prepare coroutine, which marks them opened one frame later. Any other type is only
    /// reset, which leaves ixSelectableActual at -1, so the next dpaNavigation call refocuses the
    /// first entry.
    /// </summary>
    private void SetSelectableActivo(int ixSelectable, int ixOpc = -1, bool updatePag = true)
    {
        ResetDp();

        if (ixSelectable >= 0)
        {
            if (seelctTypes[ixSelectable] == "drop")
            {
                player.dpaNavActiva = true;
                StartCoroutine(PrepNavDropList(ixSelectable)); 
            }
            else if (seelctTypes[ixSelectable] == "spop")
            {
                player.dpaNavActiva = true;
                StartCoroutine(PrepSpop(ixSelectable)); 
            }
        }
    }


    /// <summary>
    /// Leaves the opened state and refocuses the given entry, or the first entry when the index is
    /// out of range.
    /// </summary>
    private void DesSelectableActivo(int ixSelectable)
    {
        ResetDp();
        ixSelectableActual = ixSelectable;
        int n = selectables != null ? selectables.Length : 0;;
        if(ixSelectableActual < 0 || ixSelectableActual >= n) ixSelectableActual = DpaIxFirstInPage();
        DpaSelect(ixSelectableActual);
    }
     
    /// <summary>
    /// With the default -1 it uses ixSelectableActual as it stands when the coroutine resumes.
    /// </summary>
    private IEnumerator WaitAndDesActiv(int ixSelectable = -1)
    {
       yield return new WaitForSeconds(0);
       DesSelectableActivo(ixSelectable < 0 ? ixSelectableActual : ixSelectable);
    }

    private void DoExit()
    {
        if (exitSelectable) ExecuteEvents.Execute(exitSelectable.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        else Close();
    }

    /// <summary>
    /// Show and Close toggle the container at once, without the scale animation or sounds that
    /// Activar uses.
    /// </summary>
    public  void Show()
    {
        InicDp();

        rtPnlContainer.gameObject.SetActive(true);
    }
    public  void Close()
    {
        rtPnlContainer.gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Input codes as handled here: 99 means no input, the sign is dropped, 0 exits, 1 to 4 move
    /// left, right, up and down, and 5 submits. An open popup or dropdown takes the input first.
    /// </summary>
    public void dpaNavigation()
    {
        if (ixSelectableActivo >= 0)
        {
            if (seelctTypes[ixSelectableActivo] == "spop")
            {
                dpaNavSpop();
                return;
            }
            else if (seelctTypes[ixSelectableActivo] == "drop")
            {
                dpaNavDropDn();
                return;
            }
            return;
        }

        int dp = player.DpaInput();

        if (dp == 99) return; // nada a reportar

        if (dp < 0) dp = -dp;
        if (dp == 0) DoExit();

        int n = selectables != null ? selectables.Length : 0;;
        if (n == 0) return;

        // Focus that fell out of range (for example -1 after a reset) is restored to the first
        // entry and that input is used up.
        if (ixSelectableActual < 0 || ixSelectableActual >= n)
        {
            ixSelectableActual = DpaIxFirstInPage();
            if(player.modeDpad) DpaSelect(ixSelectableActual);
            return;
        }

        int nMovs = selectMovs != null ? selectMovs.Length : 0;

        if (dp == 1)
        {
            player.PlayAudioHud(player.click);
            // Steps at most n times, skipping entries that IsSelectableActivo rejects. Example
            // with 4 entries, no selectMovs, wrap on and focus at 0: left goes to 3, and if 3 is
            // inactive it goes to 2. If every entry is rejected, focus stays wherever the last
            // step landed.
            for (int i = n; i > 0; i--)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < nMovs)
                {
                    var ixlf = selectMovs[ixSelectableActual].lf;
                    if (ixlf == -1)
                    {
                        DoExit();
                        return;
                    }

                    ixSelectableActual = selectMovs[ixSelectableActual].lf;
                }
                else
                {
                    ixSelectableActual -= 1;
                    if (ixSelectableActual < 0)
                    {
                        if (exitOnLeft)
                        {
                            DoExit();
                            return;
                        }

                        ixSelectableActual = wrapMovAuto ? n - 1 : 0;
                    }
                }
                if (IsSelectableActivo(ixSelectableActual)) break;
            }
           DpaSelect(ixSelectableActual);
        }
        else if (dp == 2)
        {
            player.PlayAudioHud(player.click);
            for (int i = n; i > 0; i--)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < nMovs)
                {
                    var ixri = selectMovs[ixSelectableActual].ri;
                    if (ixri == -1)
                    {
                        DoExit();
                        return;
                    }

                    ixSelectableActual = selectMovs[ixSelectableActual].ri;
                }
                else
                {
                    ixSelectableActual += 1;
                    if (ixSelectableActual > n - 1)
                    {
                        if (exitOnRight)
                        {
                            DoExit();
                            return;
                        }

                        ixSelectableActual = wrapMovAuto ? 0 : n - 1;
                    }
                }
                if (IsSelectableActivo(ixSelectableActual)) break;
            }
            DpaSelect(ixSelectableActual);
        }
        else if (dp == 3)
        {
            player.PlayAudioHud(player.click);
            // The upward walk is bounded by 16 steps rather than by n.
            for (int i = 16; i > 0; i--)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < nMovs)
                {
                    var ixup =  selectMovs[ixSelectableActual].up;
                    if (ixup == -1)
                    {
                        DoExit();
                        return;
                    }

                    ixSelectableActual = selectMovs[ixSelectableActual].up;
                }
                else
                {
                    ixSelectableActual -= 1;
                    if (ixSelectableActual < 0)
                    {
                        if (exitOnTop)
                        {
                            DoExit();
                            return;
                        }

                        ixSelectableActual = wrapMovAuto ? n - 1 : 0;
                    }
                }
                if (IsSelectableActivo(ixSelectableActual)) break;
            }
            DpaSelect(ixSelectableActual);
        }
        else if (dp == 4)
        {
            player.PlayAudioHud(player.click);
            for (int i = n; i > 0; i--)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < nMovs)
                {
                    var ixdn = selectMovs[ixSelectableActual].dn;
                    if (ixdn == -1)
                    {
                        DoExit();
                        return;
                    }

                    ixSelectableActual = selectMovs[ixSelectableActual].dn;
                }
                else
                {
                    ixSelectableActual += 1;
                    if (ixSelectableActual > n - 1)
                    {
                        if (exitOnBot)
                        {
                            DoExit();
                            return;
                        }

                        ixSelectableActual = wrapMovAuto ? 0 : n - 1;
                    }
                }

                if (IsSelectableActivo(ixSelectableActual)) break;
            }
            DpaSelect(ixSelectableActual);
        }


        if (dp == 5)
        {
            player.PlayAudioHud(player.click);

            if (ixSelectableActual < 0 || ixSelectableActual >= n)
            {
                ixSelectableActual = DpaIxFirstInPage();
            }

            if (ixSelectableActual >= 0 && ixSelectableActual < n)
            {
                // Nothing selected in the EventSystem: this press only restores the selection.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                   DpaSelect(ixSelectableActual);
                }
                else if (EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject)
                {
                    if (ixSelectableActual >= 0 && ixSelectableActual < n)
                    {
                        // A button press clears any open or active state but keeps the focus
                        // index, then sends the submit event.
                        if (seelctTypes[ixSelectableActual] == "but")
                        {
                            int six = ixSelectableActual;
                            ResetDp();
                            ixSelectableActual = six;
                            ExecuteEvents.Execute(selectables[six].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                        }
                        else if (seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop")
                        {
                            int six = ixSelectableActual;
                            ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                            ixSelectableActual = six;
                            SetSelectableActivo(ixSelectableActual);
                        }
                        else if (seelctTypes[ixSelectableActual] == "spop")
                        {
                            ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                        }
                        else if (seelctTypes[ixSelectableActual].Contains("input"))
                        {
                            SetSelectableActivo(ixSelectableActual);
                        }
                    }
                }
                else 
                { 
                    // The EventSystem selection differs from the focused entry, so this press only
                    // brings the selection back in line.
                    Debug.Log(" return  en selectable que no es el activo");
                    DpaSelect(ixSelectableActual);
                }
            }


        }

    }

    /// <summary>
    /// Runs one frame after SetSelectableActivo, then stores the entry's ShowPopUp and marks the
    /// entry opened so input goes to dpaNavSpop.
    /// </summary>
    private IEnumerator PrepSpop(int ixSelectable)
    {
        yield return new WaitForSeconds(0);

        spop = selectables[ixSelectable].gameObject.GetComponent<ShowPopUp>();
      
        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
    }

    /// <summary>
    /// Closes the popup and returns to normal navigation when the popup is missing or hidden, or
    /// when any input is reported while it is open.
    /// </summary>
    private void dpaNavSpop()
    {
        if (spop == null)
        {
            CancelSpop(ixSelectableActual);
        }

        if (spop != null)
        {
            if (!spop.gameObject.activeInHierarchy)
            {
                CancelSpop(ixSelectableActual);
            }
        }

        int dp = player.DpaInput();

        if (dp == 99) return; // nada a reportar

        player.PlayAudioHud(player.click);
        CancelSpop(ixSelectableActual);
    }

    /// <summary>
    /// The return to navigation is delayed a frame when the panel is active, since coroutines need
    /// an active object; otherwise it happens at once.
    /// </summary>
    private void CancelSpop(int ixSelect)
    {
        if (spop != null)
        {
            spop.SwitchOff();
        }

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndDesActiv(ixSelect));
        }
        else
        {
            DesSelectableActivo(ixSelect);
        }
    }

    /// <summary>
    /// Runs one frame after the submit that opened the list. It takes the sibling right after the
    /// dropdown's template as the open list and uses its ScrollRect. Without a ScrollRect, spds is
    /// null and dpaNavDropDn leaves the list.
    /// </summary>
    private IEnumerator PrepNavDropList(int ixSelectable)
    {
        yield return new WaitForSeconds(0);

        ddActual = selectables[ixSelectable].gameObject.GetComponent<Dropdown>();
        var nix = ddActual.template.parent.childCount;
        int tix = ddActual.template.GetSiblingIndex();
        int lix = tix + 1;
        var dparent = nix > tix ? ddActual.template.parent : null;
        bool dpchilds = dparent != null ? dparent.childCount > lix : false;
        var dpl = dpchilds ? dparent.GetChild(lix).gameObject : null;
        ddActualScroll = dpl != null ? dpl.GetComponent<ScrollRect>() : null;

        if (ddActualScroll != null)
        {
            ddActualViewport = ddActualScroll.viewport;
            ddActualContent = ddActualScroll.content;
        }
        else dpl = null;
        

        if (dpl != null)
        {
            var nc = 0;
            var xsp = dpl.GetComponentsInChildren<Toggle>();
            spds = new Selectable[xsp.Length];
            for (int i = 0; i < xsp.Length; i++)
            {
                spds[i] = xsp[i];
                nc++;
            }

            Debug.Log("PrepNavDropList >> num elements: " + nc.ToString());
            
        }
        else
        {
            spds = null;
        }

        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;

        // Highlighting starts on the dropdown's current value, or on item 0 when the value is
        // negative.
        ixOver = ddActual.value;
        if (ixOver < 0 && spds.Length > 0) ixOver = 0;

        SelectDropDownItem(ixOver);
    }

    private void dpaNavDropDn()
    {
        // Any missing piece of the open list ends list navigation and returns to normal focus.
        if (spds == null || ddActual == null || ddActualScroll == null)
        {
            DesSelectableActivo(ixSelectableActual);
            return;
        }

        int dp = player.DpaInput();

        if (dp == 99) return; // nada a reportar

        if (dp < 0) dp = -dp;

        // Exit, left and right close the list without changing the value.
        if (dp == 0 || dp == 1 || dp == 2) CancelDropDown(ixSelectableActual);

        if (dp == 3)
        {
           player.PlayAudioHud(player.click);

            // Up and down clamp at the ends of the list without wrapping. Example with 5 items:
            // down from 4 stays on 4.
            if (ixOver > 0) ixOver -= 1;

            SelectDropDownItem(ixOver);

            return;
        }
        
        
        if (dp == 4)
        {
            player.PlayAudioHud(player.click);

            if (ixOver < spds.Length - 1) ixOver += 1;

            SelectDropDownItem(ixOver); 

            return;
        }

        if (dp == 5)
        {
            player.PlayAudioHud(player.click);

            // The value is set before the submit and cancel events so the dropdown closes showing
            // the chosen item.
            selectables[ixSelectableActual].gameObject.GetComponent<Dropdown>().value = ixOver;
            SubmitDropDown(ixSelectableActual);
            CancelDropDown(ixSelectableActual);

            return;
        }
    }

    /// <summary>
    /// Scrolls the open list only when the item's edge lies outside the visible window, then
    /// selects the item.
    /// </summary>
    private void SelectDropDownItem(int qIx)
    {
        if (ddActual == null) return;

        if (ddActualContent == null) return;
        if (ddActualViewport == null) return;

        if (spds == null) return;

        int n = spds != null ? spds.Length : 0;
        if (qIx < 0 || qIx >= n) return;

        float contentH = ddActualContent.rect.height;
        float viewportH = ddActualViewport.rect.height;

        var rt1 = spds[qIx].transform;
        if (rt1 == null) return;

        var rt2 = rt1.GetComponent<RectTransform>();

        float y = rt1.localPosition.y;

        float yMax =  y + rt2.rect.height * 0.5f;
        float yMin =  y - rt2.rect.height * 0.5f;


        // Bottom and top of the visible window, in content-local y. Example: contentH 500,
        // viewportH 200, normalized y 1 gives y0 = -200 and y1 = 0.
        float y0 = (contentH - viewportH) * ddActualScroll.normalizedPosition.y - contentH;
        float y1 = y0 + viewportH;

        if (yMax > y1)
        {
            float newY = yMax - viewportH + rt2.rect.height * drop_scroll_margin;

            float yn =  (newY + contentH) / (contentH - viewportH);

            yn = Mathf.Clamp01(yn);

            StartCoroutine(DropScroll(yn));
        }
        else if (yMin < y0)
        {
            // Continuing the example, an item at y -250 with height 40 has yMin -270, which is
            // below y0. newY = -270 - 12 = -282, and yn = (-282+500)/300 ≈ 0.727. That moves the
            // window bottom to -282.
            float newY = yMin - rt2.rect.height * drop_scroll_margin;

            float yn = (newY + contentH) / (contentH - viewportH);
 
            yn = Mathf.Clamp01(yn);

            StartCoroutine(DropScroll(yn));
        }

        spds[qIx].Select();
    }

    /// <summary>
    /// Eases verticalNormalizedPosition from its current value to the target over
    /// dropScrollDuration with acScroll. It stops early if the ScrollRect reference is cleared, and
    /// ends exactly on the target.
    /// </summary>
    private IEnumerator DropScroll (float to)
    {
        if (ddActual != null && ddActualContent != null && ddActualViewport != null && ddActualScroll != null)
        {
            float from = ddActualScroll.verticalNormalizedPosition;

            float duration = dropScrollDuration;
            float starttime = Time.time;

            while (ddActualScroll != null)
            {
                float ctime = Time.time - starttime;
                if (ctime > duration) break;

                float t = ctime / duration;
            
                float factor = Mathf.Lerp (from, to, acScroll.Evaluate (t) );

                if (ddActualScroll != null) ddActualScroll.verticalNormalizedPosition = factor; 

                yield return new WaitForSeconds(0);
            }

            if (ddActualScroll != null) ddActualScroll.verticalNormalizedPosition = to;
        }
    }

    /// <summary>
    /// Sends submit to the dropdown's object, then returns to normal navigation (a frame later when
    /// active). The deferred path uses ixSelectableActual as it is at that time.
    /// </summary>
    private void SubmitDropDown(int ixSelect)
    {
        ExecuteEvents.Execute(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndDesActiv());
        }
        else
        {
            DesSelectableActivo(ixSelect);
        }
    }

    /// <summary>
    /// Sends cancel to the dropdown's object to close its list, then returns to normal navigation
    /// the same way SubmitDropDown does.
    /// </summary>
    private void CancelDropDown(int ixSelect)
    {
        ExecuteEvents.Execute(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndDesActiv());
        }
        else
        {
            DesSelectableActivo(ixSelect);
        }
    }
    //------------------------------------------------------------------------------------------------------
}
