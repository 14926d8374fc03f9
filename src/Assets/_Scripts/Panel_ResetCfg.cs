/*
 * Runs a panel that looks up a purchase record and a saved configuration on a server by an
 * in-app-purchase transaction id, then lets the user apply either one, and it also handles the
 * panel's language texts and d-pad navigation. Activar(true) clears the previous result, resets
 * the sub-panels and scales the container in. StartCheck then runs DoStartCheking, which finds a
 * transaction id, posts it to the server and parses the reply into prchsrId, cfgId, cfgDate and
 * cfg. It then swaps the checking panel for the success or failure panel. RecoveryPurch and
 * RecoveryCfg read those four fields and push them into player. For navigation, OnEnable registers
 * with pnlDpaCtrlr, and each dpaNavigation call reads one input from player.DpaInput; a
 * non-negative ixSelectableActivo sends input to the scroll or popup sub-mode instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Networking;


/// <summary>
/// The four result strings are shared state. DoStartCheking writes them and RecoveryPurch and
/// RecoveryCfg read them, so they only hold a usable result between a finished check and the next
/// Activar(true) or StartCheck, both of which clear them first.
/// </summary>
public class Panel_ResetCfg : Ilang, IDpSource
{

    public naveCtrlr player;

    public PnlCtrlAdv pnlctrlrAdv;

    public IapCtrlr iapctrlr;

    /// <summary>
    /// Set true when DoStartCheking starts, and set false at each of its exits and by
    /// Activar(true).
    /// </summary>
    public bool checkingRecovery;

    [Space(10)]
    public PnlCtrlAdv pnlCtrlr;
    public RectTransform rtPanel;
    public RectTransform rtPnlContainer;
    public RectTransform rtPanelMarco;
    public RectTransform rtPanelApp;
    /// <summary>
    /// A negative value makes SetCntnrSize work out the available width from orientation and
    /// margins instead of using a fixed cap in layout units.
    /// </summary>
    public float maxPanelWidth = 700.0f;
    /// <summary>
    /// Subtracted once from the panel width and also used as the top and bottom offsets of rtPanel.
    /// </summary>
    public float panelMargins = 4.0f;


    [Space(10)]
    public bool scaleX = true;
    public bool scaleY = true;
    /// <summary>
    /// When true, the animations sample acOpen and acClose; when false, they use a sine ease-out
    /// for opening and a cosine curve for closing.
    /// </summary>
    public bool animUseCurves;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0.0f, 0.0f, 1, 1);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0.0f, 1, 1, 0.0f);
    public float timeAnim = 0.4f;
    public float timeAnimOff = 0.3f;

    [Space(20)]
    public ScrollRect scroll;
    public RectTransform rtContent;

    public float scrollDecRate = 0.135f;

    /// <summary>
    /// Seconds DoStartCheking waits for a platform restore to deliver a transaction id before it
    /// gives up.
    /// </summary>
    public float maxWaitRestore = 10.0f;

    [Space(10)]
    public RectTransform rtPanelChk;
    public Button btStartChk;
    public Image imStartCheking;

    [Space(10)]
    public RectTransform rtPanelChkOk;
    public Button btRecoverPurch;
    public Button btRecoverCfg;
    public Text txRecoveryCfg;
    public Text txRecoveryCfgOk;
    public Text txRecoveryCfgNA;
    public string prchsrId = string.Empty;
    public string cfgId = string.Empty;
    public string cfg = string.Empty;
    public string cfgDate = string.Empty;

    [Space(10)]
    public RectTransform rtPanelChkFail;
    public Text txChkFailConex;
    public Text txChkFailTransac;
    public Text txChkFailBD;

    /// <summary>
    /// Minimum seconds the checking spinner stays visible. Every outcome of DoStartCheking waits
    /// until this much time has passed since the check began before it switches panels.
    /// </summary>
    public float simulDelay = 2.0f;

    [Space(10)]
    public Image imRecovering;
    public RectTransform rtPanelRecoveryOk;
    public RectTransform rtPanelRecoveryErr;
    public Button btClose;

    public AnimationCurve acFade = AnimationCurve.EaseInOut(0.0f, 0.0f, 1, 1);
    /// <summary>
    /// Both durations also serve as delays, so a panel that scales in starts only once the one
    /// scaling out has finished.
    /// </summary>
    public float timeToFadeIn = 0.4f;
    public float timeToFadeOut = 0.4f;

    [Space(20)]
    public Text[] LangTexts;
    /// <summary>
    /// Runs parallel to LangTexts and holds indexes into the language list, where -1 means the text
    /// was not found and is left untouched.
    /// </summary>
    public int[] LangTextsIds;
    [Space(10)]
    public Text[] LangRL;
    /// <summary>
    /// Both anchor arrays must be at least as long as LangRL, because SetLang indexes them with the
    /// same counter.
    /// </summary>
    public TextAnchor[] langRLAnchorsL;
    public TextAnchor[] langRLAnchorsR;
    [Space(10)]
    public string[] LangStrings;
    public int[] LangStringsIds;


    #region dpManager
    [Space(30)]
    public PnlCtrlAdv pnlDpaCtrlr; 
    public string selectablePpal;
    public Selectable exitSelectable;
    [Space(10)]
    public Selectable[] selectables;
    /// <summary>
    /// Runs parallel to selectables. The values the code checks are "but", "vscroll", "drop",
    /// "spop" and "popForm"; any other value is treated as a generic selectable.
    /// </summary>
    public string[] seelctTypes;
    /// <summary>
    /// Optional explicit neighbours per index, read through lf, ri, up and dn. A value of -1
    /// triggers DoExit, and indexes beyond this array fall back to stepping by one.
    /// </summary>
    public SelMovTo[] selectMovs;
    /// <summary>
    /// Starting selection index; DpaIxFirstInPage uses it only when it is in range and returns 0
    /// otherwise.
    /// </summary>
    public int ixInic = 0;

    /// <summary>
    /// When stepping without an explicit map runs past that end of the list, these flags make it
    /// exit instead of wrapping or clamping.
    /// </summary>
    [Space(10)]
    public bool exitOnTop = false;
    public bool exitOnBot = false;
    public bool exitOnLeft = false;
    public bool exitOnRight = false;

    /// <summary>
    /// Decides whether stepping past an end wraps around to the other end (true) or stays clamped
    /// at the end (false).
    /// </summary>
    public bool wrapMovAuto = true;

    [Space(10)]
    public Scrollbar vsActual;
    public ScrollRect vsScrollRect;
    public Scroller vsScroller;
    public Transform vsNavPanel;
    public float minScrollDeta1 = 100.0f;
    public float maxScrollDeta1 = 200.0f;

    [Space(10)]
    public ShowPopUp spop;
    /// <summary>
    /// Buttons of the active scroller's nav panel; while in vscroll sub-mode, UP and DOWN move
    /// through them using ixOver.
    /// </summary>
    public Selectable[] spds;

    [Space(20)]
    public int ixOver = -1;

    [Space(20)]
    public int ixSelectableActual = -1;
    /// <summary>
    /// ixSelectableActual is the focused entry, and ixSelectableActivo is the entry whose sub-mode
    /// (vscroll or spop) is capturing input. ResetDp sets both to -1.
    /// </summary>
    public int ixSelectableActivo = -1;
    #endregion
    

    public Panel_ResetCfg()
    { }

    /// <summary>
    /// The layout is only recomputed while the object is active in the hierarchy; Activar(true)
    /// recomputes it anyway on every open.
    /// </summary>
    public void ReCalcScreenPos()
    {
        if (this.gameObject.activeInHierarchy)
        {
            SetCntnrSize();
        }
    }
    /// <summary>
    /// Fits rtPanel horizontally inside rtPanelApp by setting equal left and right offsets.
    /// Example: with maxPanelWidth 700, a marco width of 1000 and an app width of 1080, the width
    /// is capped to 700, reduced to 696 by the margins, and gives panelMarginX = (1080 - 696) / 2 =
    /// 192. That yields offsetMin (192, 4) and offsetMax (-192, -4).
    /// </summary>
    void SetCntnrSize()
    {
        // el tamaño de pantalla es en puntos ej: 720x1280
        // el ancho de los marco es en unidades de layout pueden no coincidir
        float cInRectW = rtPanelMarco.rect.width;
        float cAvlW = maxPanelWidth;

        // With a negative cap, vertical layout uses the marco's own width, which leaves it
        // uncapped. Horizontal layout uses the app width minus twice the sum of the applied
        // horizontal margin and player.oversacnW.
        if(cAvlW < 0.0f)
        {
            if (player.isVertical)
            {
                cAvlW = cInRectW;
            }
            else
            {
                float oWx = pnlCtrlr.panelMarginX_horExp_aplicado + player.oversacnW;
                cAvlW = rtPanelApp.rect.width - (oWx * 2.0f);
            }
        }
        if (cInRectW> cAvlW)
        {
            cInRectW = cAvlW;
        }
        cInRectW = cInRectW - panelMargins;
        float panelMarginX = (rtPanelApp.rect.width - cInRectW) * 0.5f;
        rtPanel.offsetMin = new Vector2(panelMarginX, panelMargins);
        rtPanel.offsetMax = new Vector2(-panelMarginX, -panelMargins);
    }

    /// <summary>
    /// Opening clears the last result, stops any running check or animation, puts every sub-panel
    /// back to its starting state and scales the container in. Closing scales rtPnlContainer out
    /// and deactivates it at the end.
    /// </summary>
    public void Activar(bool on)
    {
        if (on)
        {
            prchsrId = string.Empty;
            cfgId = string.Empty;
            cfg = string.Empty;
            cfgDate = string.Empty;
            checkingRecovery = false;

            // This has to run before the reset, otherwise a check still in flight could later swap
            // panels over the freshly reset state.
            StopAllCoroutines();
            SetCntnrSize();

            // se activan paneles que se modificaran antes de la fade in
            rtPanelChk.gameObject.SetActive(true);
            rtPanelChk.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            btStartChk.gameObject.SetActive(true);
            imStartCheking.gameObject.SetActive(false);
            imStartCheking.rectTransform.localEulerAngles = Vector3.zero;
            rtPanelChkOk.gameObject.SetActive(false);
            rtPanelChkFail.gameObject.SetActive(false);
            rtPanelRecoveryOk.gameObject.SetActive(false);
            rtPanelRecoveryErr.gameObject.SetActive(false);
            btClose.gameObject.SetActive(true);
            rtPnlContainer.gameObject.SetActive(true);

            // ResetContentPos is passed as the end callback, so the content jumps to the top only
            // after the open animation finishes.
            StartCoroutine(DoScaleInPanel(rtPnlContainer, this.timeToFadeIn, 0.0f, ResetContentPos));

            player.PlayAudioHud(player.popupOn);
        }
        else
        {
            // Stopping first keeps a pending scale-in or a check from reactivating panels while
            // the container closes.
            StopAllCoroutines();
            // scale out total
            StartCoroutine(DoScaleOutnPanel(rtPnlContainer, this.timeToFadeOut, 0.0f, true));
            player.PlayAudioHud(player.popupOff);
        }

    }
    public void CloseWithAnim()
    {
        this.Activar(false);
    }

    /// <summary>
    /// Stopping all coroutines first means only one check runs at a time; pressing again restarts
    /// the check from the beginning.
    /// </summary>
    public void StartCheck()
    {
        StopAllCoroutines();
        StartCoroutine( DoStartCheking());
    }
    public void ResetContentPos()
    {
        scroll.verticalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// Writes the found purchaser id and config id into player.cfgActual, stores the configuration
    /// to disk, refreshes the IAP variables and calls iapctrlr.GetSrvOwns. It shows the success
    /// panel right after those calls, without consulting their outcome.
    /// </summary>
    public void RecoveryPurch()
    {
        StopAllCoroutines();
        btRecoverPurch.gameObject.SetActive(false);
        btRecoverCfg.gameObject.SetActive(false);
        imRecovering.gameObject.SetActive(true);
        imRecovering.rectTransform.localEulerAngles = Vector3.zero;

        player.cfgActual.prchsrId = prchsrId;
        player.cfgActual.uid = cfgId;

        player.StoreCfgToDisk(false, false, false, false, false, false);
        pnlctrlrAdv.SetIapVars();
        iapctrlr.GetSrvOwns(null, null, 0.0f, pnlctrlrAdv.imStatusIapConex, -180.0f, false);
        // Both animations start together, but the scale-in is delayed by timeToFadeOut, so it
        // begins as the scale-out ends.
        StartCoroutine(DoScaleOutnPanel(rtPanelChkOk, this.timeToFadeOut, 0.0f, true));
        StartCoroutine(DoScaleInPanel(rtPanelRecoveryOk, this.timeToFadeIn, this.timeToFadeOut));
        btRecoverPurch.gameObject.SetActive(true);
        Debug.Log("RecoveryPurch >> end");
    }
    /// <summary>
    /// Parses the stored cfg JSON into a Cfg0 with JsonUtility. A parse exception is handled the
    /// same way as a null result, which shows the error panel and leaves player untouched.
    /// Otherwise it calls player.RestorCfg and shows the success panel.
    /// </summary>
    public void RecoveryCfg()
    {
        StopAllCoroutines();
        btRecoverPurch.gameObject.SetActive(false);
        btRecoverCfg.gameObject.SetActive(false);
        imRecovering.gameObject.SetActive(true);
        imRecovering.rectTransform.localEulerAngles = Vector3.zero;

        Cfg0 v2;
        try
        {
            v2 = JsonUtility.FromJson<Cfg0>(this.cfg);
        }
        catch (Exception)
        {
            v2 = null;
        }
        if (v2 == null)
        {
            imRecovering.gameObject.SetActive(false);
            StartCoroutine(DoScaleOutnPanel(rtPanelChkOk, this.timeToFadeOut, 0.0f, true));
            StartCoroutine(DoScaleInPanel(rtPanelRecoveryErr, this.timeToFadeIn, this.timeToFadeOut));
            btRecoverPurch.gameObject.SetActive(true);
            Debug.Log("QueryImport >> no tiene una configuracion valida");
            return;
        }
        player.RestorCfg(v2, true);
        imRecovering.gameObject.SetActive(false);
        StartCoroutine(DoScaleOutnPanel(rtPanelChkOk, this.timeToFadeOut, 0.0f, true));
        StartCoroutine(DoScaleInPanel(rtPanelRecoveryOk, this.timeToFadeIn, this.timeToFadeOut));
        btRecoverPurch.gameObject.SetActive(true);
        Debug.Log("QueryImport >> configuracion actualizada");
    }

    /// <summary>
    /// Looks for a transaction id in three places in order: the products' transactionID values, ids
    /// already collected by a restore, and then a fresh platform restore with a timeout. It posts
    /// the id to the recovery page and stores the parsed fields. Each path waits out simulDelay
    /// before swapping rtPanelChk for the success or failure panel.
    /// </summary>
    IEnumerator DoStartCheking()
    {
        prchsrId = string.Empty;
        cfgId = string.Empty;
        cfg = string.Empty;
        cfgDate = string.Empty;
        checkingRecovery = true;

        // Every exit measures simulDelay from this starttime. For example, with simulDelay 2 and a
        // server reply after 0.5 s, the spinner stays up about 1.5 s longer.
        float duration = this.simulDelay;
        float starttime = Time.time;

        btStartChk.gameObject.SetActive(false);
        imStartCheking.rectTransform.localEulerAngles = Vector3.zero;
        imStartCheking.gameObject.SetActive(true);

        string qTransacc = string.Empty;

        // When IAP is not initialized, the flow fails with code 0, which shows only
        // txChkFailConex.
        if (!iapctrlr.IsInitialized())
        {
            Debug.Log("DoStartCheking >> err iap no inicializado");
            // Yields one frame per pass until simulDelay has elapsed since the check started.
            do
            {
                float ctime_x = Time.time - starttime;
                if (ctime_x > duration) break;
                yield return new WaitForSeconds(0.0f);
            } while (true);

            PrepareChkFail(0);
            // yield return on the nested coroutine waits for the scale-out to finish, so the
            // scale-in that follows needs no delay.
            yield return StartCoroutine(DoScaleOutnPanel(rtPanelChk, this.timeToFadeOut, 0.0f, true));
            StartCoroutine(DoScaleInPanel(rtPanelChkFail, this.timeToFadeOut, 0.0f));
            checkingRecovery = false;
            yield break;
        }
        qTransacc = string.Empty; 
        // The first product with a non-null transactionID ends the scan. If that id is an empty
        // string, qTransacc stays empty and the next sources are still tried.
        var prds = iapctrlr.m_Controller.products.all;
        int prdsLL = prds != null ? prds.Length : 0;
        for (int n = 0; n < prdsLL; n++)
        {
            var prd = prds[n];
            if (prd != null)
            {
                if (prd.transactionID != null)
                {
                    qTransacc = prd.transactionID;
                    break;
                }
            }
        }
        // Takes the first non-null, non-empty id already gathered by an earlier restore.
        if(qTransacc == string.Empty && iapctrlr.m_restoreTransaccsId != null)
        {
            for (int n = 0; n < iapctrlr.m_restoreTransaccsId.Count; n++)
            {
                if (iapctrlr.m_restoreTransaccsId[n] != null && iapctrlr.m_restoreTransaccsId[n] != string.Empty)
                {
                    qTransacc = iapctrlr.m_restoreTransaccsId[n];
                    break;
                }
            }
        }
        // Starts a restore and polls each frame. It stops when maxWaitRestore is exceeded, when a
        // deferred-purchase platform reports that restoring has ended, or when at least one id has
        // arrived. It then rescans the ids.
        if (qTransacc == string.Empty && iapctrlr.PlatformHasRestore())
        {
            // lo hago aqui porque a partir del primer evento puede demorarse en el servidor que notifique de la transaccionid de los restore. 
            iapctrlr.StartTransaccRestore();
            var starttimeRestore = Time.time;
            do
            {
                float ctime_x = Time.time - starttimeRestore;
                if (ctime_x > this.maxWaitRestore) break;
                if (iapctrlr.PlatformHasDeferredPurchase() && !iapctrlr.m_restoring) break;
                if (iapctrlr.m_restoreTransaccsId != null && iapctrlr.m_restoreTransaccsId.Count >= 1) break;
                yield return new WaitForSeconds(0.0f);
            } while (true);

            if (iapctrlr.m_restoreTransaccsId != null)
            {
                for (int n = 0; n < iapctrlr.m_restoreTransaccsId.Count; n++)
                {
                    if (iapctrlr.m_restoreTransaccsId[n] != null && iapctrlr.m_restoreTransaccsId[n] != string.Empty)
                    {
                        qTransacc = iapctrlr.m_restoreTransaccsId[n];
                        break;
                    }
                }
            }
        }
        // No id from any source makes the flow fail with code 1, which shows only
        // txChkFailTransac.
        if(qTransacc == string.Empty)
        {
            Debug.Log("DoStartCheking >> err no hay ninguna transaccId");

            do
            {
                float ctime_x = Time.time - starttime;
                if (ctime_x > duration) break;
                yield return new WaitForSeconds(0.0f);
            } while (true);

            PrepareChkFail(1);
            yield return StartCoroutine(DoScaleOutnPanel(rtPanelChk, this.timeToFadeOut, 0.0f, true));
            StartCoroutine(DoScaleInPanel(rtPanelChkFail, this.timeToFadeOut, 0.0f));
            checkingRecovery = false;
            yield break;
        }
        // post
        var form = new WWWForm();
        form.AddField("tTransacc", qTransacc);
        string codRet = string.Empty;
        prchsrId = string.Empty;
        cfgId = string.Empty;
        cfg = string.Empty;
        cfgDate = string.Empty;

        var w = UnityWebRequest.Post(player.srvUrl + iapctrlr.srvPageRecovery, form);
        w.chunkedTransfer = false;
        // The request's own timeout is one second above the polling window, floored to whole
        // seconds; for example, a player.timeout of 10 gives 11.
        w.timeout = Mathf.FloorToInt(player.timeout + 1.0f);
        w.useHttpContinue = false;
        yield return new WaitForSeconds(0.1f);

        var wop = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);
        var timeStart = Time.realtimeSinceStartup;
        bool estimeout = true;
        // Polls in real time, so Time.timeScale does not affect it. A finished request whose body
        // is empty keeps the loop running until the window ends, so such a reply is reported as a
        // timeout.
        while (Time.realtimeSinceStartup < timeStart + player.timeout)
        {
            if (wop.isDone && w.isDone)
            {
                if (string.IsNullOrEmpty(w.downloadHandler.text))
                {
                    yield return new WaitForSecondsRealtime(0.0f);
                    continue;
                }
                estimeout = false;
                break;
            }
            yield return new WaitForSecondsRealtime(0.0f);
        }
        if (estimeout)
        {
            Debug.Log("DoGetRecoveryInfo >> Error >>  timeout ");
        }
        else if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log("DoGetRecoveryInfo >> Error >>    >> " + w.error);
        }
        else
        {
            string ret = w.downloadHandler.text;
            Debug.Log("DoGetRecoveryInfo >>  ret:  " + ret);
            if (string.IsNullOrEmpty(ret))
            {
                Debug.Log("DoGetRecoveryInfo  >>  respuesta del srvr es nula o vacia ");
            }
            else
            {
                if (ret.Length < 3)
                {
                    Debug.Log("DoGetRecoveryInfo >> respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                }
                else
                {
                    // The first three characters are the reply code. With "100",
                    // ExtraeParseString(ret, 5, k) for k = 2, 3, 4 and 5 fills the purchaser id,
                    // config id, date and config in that order.
                    codRet = ret.Substring(0, 3);
                    if (codRet == "100")
                    {
                        prchsrId = iapctrlr.ExtraeParseString(ret, 5, 2);
                        cfgId = iapctrlr.ExtraeParseString(ret, 5, 3);
                        cfgDate = iapctrlr.ExtraeParseString(ret, 5, 4);
                        cfg = iapctrlr.ExtraeParseString(ret, 5, 5);
                        // do ok con lo de los datos
                        Debug.Log("DoGetRecoveryInfo  >>  ok >> transacc: " + qTransacc + "   prchsrId: " + prchsrId + "  cfgId: " + cfgId + "  cfgdate: " + cfgDate + "\ncfg: " + cfg);
                    }
                    else
                    {
                        Debug.Log("DoGetRecoveryInfo  >>  no existe transaccion: " + qTransacc);
                    }
                }
            }
        }
        // paso 2
        do
        {
            float ctime_x = Time.time - starttime;
            if (ctime_x > duration) break;
            yield return new WaitForSeconds(0.0f);
        } while (true);

        imStartCheking.gameObject.SetActive(false);
        imStartCheking.rectTransform.localEulerAngles = Vector3.zero;
        // Success needs both the "100" code and a purchaser id of exactly 24 characters. For
        // example, a "100" reply with a 23-character id still goes to the failure panel.
        bool chkOk = codRet == "100" && prchsrId.Length == 24;
        int chkFail = 3;    // 0 = conex , 1= transacc,  2 = BD

        if (chkOk)
        {
            PrepareChkOk(prchsrId, cfgId, cfgDate, cfg);
            yield return StartCoroutine(DoScaleOutnPanel(rtPanelChk, this.timeToFadeOut, 0.0f, true));
            StartCoroutine(DoScaleInPanel(rtPanelChkOk, this.timeToFadeOut, 0.0f));
        }
        else
        {
            PrepareChkFail(chkFail);
            yield return StartCoroutine(DoScaleOutnPanel(rtPanelChk, this.timeToFadeOut, 0.0f, true));
            StartCoroutine(DoScaleInPanel(rtPanelChkFail, this.timeToFadeOut, 0.0f));
        }
        checkingRecovery = false;
    }
    /// <summary>
    /// Hides both result panels and activates only the failure text whose code matches chkFail,
    /// where 0 is txChkFailConex, 1 is txChkFailTransac and 2 is txChkFailBD. The caller then
    /// scales rtPanelChkFail in, which reactivates it.
    /// </summary>
    void PrepareChkFail(int chkFail)
    {
        rtPanelChkOk.gameObject.SetActive(false);
        rtPanelChkFail.gameObject.SetActive(false);
        txChkFailConex.gameObject.SetActive(chkFail == 0);
        txChkFailTransac.gameObject.SetActive(chkFail == 1);
        txChkFailBD.gameObject.SetActive(chkFail == 2);
    }

    /// <summary>
    /// The hidden txRecoveryCfgOk and txRecoveryCfgNA texts only serve as string sources, so their
    /// translated text can feed txRecoveryCfg. Example: ok text "X" and date "D" give "X  (D)".
    /// Turning off the Button component instead of hiding it keeps the button visible, while
    /// IsSelectableActivo skips it for d-pad moves.
    /// </summary>
    void PrepareChkOk(string prchsrId, string cfgId, string cfgDate, string cfg)
    {
        rtPanelChkOk.gameObject.SetActive(false);
        rtPanelChkFail.gameObject.SetActive(false);
        if (cfg.Length > 0)
        {
            this.btRecoverCfg.enabled = true;
            this.txRecoveryCfg.text = txRecoveryCfgOk.text + "  (" + cfgDate +")";
        }
        else
        {
            this.btRecoverCfg.enabled = false;
            this.txRecoveryCfg.text = txRecoveryCfgNA.text;
        }
        btRecoverPurch.gameObject.SetActive(true);
        btRecoverCfg.gameObject.SetActive(true);
        imRecovering.gameObject.SetActive(false);
        txRecoveryCfg.gameObject.SetActive(true);
        txRecoveryCfgOk.gameObject.SetActive(false);
        txRecoveryCfgNA.gameObject.SetActive(false);
    }

    #region lang
    /// <summary>
    /// rl is true when the language is not right-to-left, which picks the L anchors. Texts whose id
    /// is -1 keep their current content.
    /// </summary>
    public override void SetLang()
    {
        // textos del ui
        bool rl = !player.idiomaEsRL;
        int LL = LangRL.Length;
        for (int n = 0; n < LL; n++)
        {
            LangRL[n].alignment = rl ? langRLAnchorsL[n] : langRLAnchorsR[n];
        }
        //
        LL = LangTexts.Length;
        for (int n = 0; n < LL; n++)
        {
            if (LangTextsIds[n] >= 0) LangTexts[n].text = player.dicc1[LangTextsIds[n]];
        }
        // textos variables
        LL = LangStrings.Length;
        string sep = "";
        for (int n = 0; n < LL; n++)
        {
            sep = sep + ((LangStringsIds[n] >= 0) ? player.dicc1[LangStringsIds[n]] : "") + ((n < LL - 1) ? "\n\n" : "");
        }

    }
    /// <summary>
    /// Only appends strings that are not already present, so the list stays free of duplicates and
    /// keeps first-seen order.
    /// </summary>
    public override void CollectLang(List<string> collectLangArray)
    {
        int LL = LangTexts.Length;
        for (int n = 0; n < LL; n++)
        {
            if (!collectLangArray.Contains(LangTexts[n].text)) collectLangArray.Add(LangTexts[n].text);
        }

        LL = LangStrings.Length;
        for (int n = 0; n < LL; n++)
        {
            if (!collectLangArray.Contains(LangStrings[n])) collectLangArray.Add(LangStrings[n]);
        }
    }
    /// <summary>
    /// Rebuilds both id arrays by position in the given list, so it must run with the same list
    /// CollectLang filled. A missing string gets -1 and is logged.
    /// </summary>
    public override void ResetIndexLang(List<string> collectLangArray)
    {
        int LL = LangTexts.Length;
        LangTextsIds = new int[LL];
        for (int n = 0; n < LL; n++)
        {
            int indx = collectLangArray.IndexOf(LangTexts[n].text);
            LangTextsIds[n] = indx;
            if (indx < 0)
            {
                Debug.Log("ResetIndexLang >> texto no encontrado >> PnlResetCfg >>  uiText: " + LangTexts[n].text + "  texto: " + LangTexts[n].text);
            }
        }

        LL = LangStrings.Length;
        LangStringsIds = new int[LL];
        for (int n = 0; n < LL; n++)
        {
            int indx = collectLangArray.IndexOf(LangStrings[n]);
            LangStringsIds[n] = indx;
            if (indx < 0)
            {
                Debug.Log("ResetIndexLang >> texto no encontrado >> PnlResetCfg >>  string: " + n + "  texto: " + LangStrings[n]);
            }
        }
    }

    /// <summary>
    /// Passing true includes inactive children, so texts on hidden sub-panels are collected too.
    /// LangTextsIds is not resized here, so ResetIndexLang must run afterwards to keep the arrays
    /// parallel.
    /// </summary>
    [ContextMenu("CollectUiTexts")]
    public override void CollectUiTexts()
    {
        LangTexts = this.GetComponentsInChildren<Text>(true);
    }
    /// <summary>
    /// Applies a language list by the stored indexes. LangStrings are overwritten in place, and
    /// entries with a -1 index are only logged.
    /// </summary>
    public override void SetUiTextIndexLang(List<string> langArray)
    {
        int LL = LangTextsIds.Length;
        for (int n = 0; n < LL; n++)
        {
            int indx = LangTextsIds[n];
            if (indx < 0)
            {
                Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + this.transform.name + " >>  uiText: " + LangTexts[n].name + "  texto: " + LangTexts[n].text);
            }
            else
            {
                LangTexts[n].text = langArray[indx];
            }
        }

        LL = LangStrings.Length;
        for (int n = 0; n < LL; n++)
        {
            int indx = LangStringsIds[n];
            if (indx < 0)
            {
                Debug.Log("SetUiTextIndexLang >> LangStringsId < 0  " + this.transform.name + " >>  string: " + n + "  texto: " + LangStrings[n]);
            }
            else
            {
                LangStrings[n] = langArray[indx];
            }
        }
    }


    #endregion
    /// <summary>
    /// Waits the delay, activates the panel, starts the animated axes at 0 and sets the factor each
    /// frame from acOpen or sin(t·π/2), then forces scale 1 and calls OnEnd. Example: at t = 0.5
    /// the sine ease gives about 0.707, and Lerp(0, 1, x) equals x inside [0, 1].
    /// </summary>
    IEnumerator DoScaleInPanel(RectTransform rt, float timeToFill, float delay = 0.0f, System.Action OnEnd = null)
    {
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }
        rt.gameObject.SetActive(true);
        float duration = timeToFill;
        float starttime = Time.time;
        float scX = scaleX ? 0.0f : 1.0f;
        float scY = scaleY ? 0.0f : 1.0f;
        rt.localScale = new Vector3(scX, scY, 1.0f);
        do
        {
            float ctime_x = Time.time - starttime;
            if (ctime_x > duration) break;

            float t = ctime_x / duration;
            float factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0.0f, 1.0f, Mathf.Sin(t * Mathf.PI * 0.5f));

            rt.localScale = new Vector3(scaleX ? factor : 1.0f, scaleY ? factor : 1.0f, 1.0f);
            yield return new WaitForSeconds(0.0f);
        } while (true);
        rt.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (OnEnd != null)
        {
            OnEnd();
        }

    }
    /// <summary>
    /// Activates the panel first so that even a hidden one plays the animation. Each frame the
    /// factor comes from acClose or cos(t·π/2), which at t = 0.5 is also about 0.707. After the
    /// final scale, it optionally deactivates the panel and then calls OnEnd.
    /// </summary>
    IEnumerator DoScaleOutnPanel(RectTransform rt, float timeToFill, float delay = 0.0f, bool deactivateOnEnd = false, System.Action OnEnd = null)
    {
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }
        rt.gameObject.SetActive(true);
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1.0f, 1.0f, 1.0f); ;
        do
        {
            float ctime_x = Time.time - starttime;
            if (ctime_x > duration) break;

            float t = ctime_x / duration;
            float factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0.0f, 1.0f, Mathf.Cos(t * Mathf.PI * 0.5f));

            rt.localScale = new Vector3(scaleX ? factor : 1.0f, scaleY ? factor : 1.0f, 1.0f);
            yield return new WaitForSeconds(0.0f);
        } while (true);

        rt.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        if (deactivateOnEnd)
        {
            rt.gameObject.SetActive(false);
        }
        if (OnEnd != null)
        {
            OnEnd();
        }
    }


    #region dp
    /// <summary>
    /// Resets navigation, selects the initial entry, registers this panel with pnlDpaCtrlr under
    /// selectablePpal, and applies the selection again one frame later.
    /// </summary>
    void OnEnable()
    {
        InicDp();
        pnlDpaCtrlr.ExternalFormActiv(selectablePpal, this);
        StartCoroutine(WaitAndSelect(ixSelectableActual));
    }
    void InicDp()
    {
        ResetDp();
        ixSelectableActual = DpaIxFirstInPage();
        DpaSelect(ixSelectableActual);
    }
    /// <summary>
    /// Selects whatever ixSelectableActual holds when the frame has passed.
    /// </summary>
    IEnumerator WaitAndSelect(int ixSel)
    {
        yield return new WaitForSeconds(0.0f);
        DpaSelect(ixSelectableActual);
    }


    /// <summary>
    /// Leaves any sub-mode by clearing both indexes, switching off a tracked popup, dropping the
    /// scrollbar target and hiding the scroller's nav panel.
    /// </summary>
    void ResetDp()
    {
        ixSelectableActivo = -1;
        ixSelectableActual = -1;

        if (spop != null) spop.SwitchOff();
        spop = null;

        vsActual = null;
        if (vsNavPanel != null) vsNavPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Returns 0 when ixInic is out of range, even with no selectables, so callers still
    /// bounds-check the result.
    /// </summary>
    int DpaIxFirstInPage()
    {
        int selLL = selectables != null ? selectables.Length : 0;
        if (this.ixInic >= 0 && this.ixInic < selLL)
        {
            return this.ixInic;
        }
        return 0;
    }
    /// <summary>
    /// Focus only moves in d-pad mode, and nothing happens when the current index is out of range.
    /// </summary>
    void DpaSelect(int ix)
    {
        int selLL = selectables != null ? selectables.Length : 0;
        if (ixSelectableActual >= 0 && ixSelectableActual < selLL)
        {
            if (player.modeDpad)
            {
                selectables[ix].Select();
            }
        }
    }

    /// <summary>
    /// Used by the move loops to skip unusable entries. A "but" entry needs to be active in the
    /// hierarchy, have its Button component enabled and be interactable; any other type needs only
    /// to be active and interactable.
    /// </summary>
    bool IsSelectableActivo(int ixSel)
    {
        int selLL = selectables != null ? selectables.Length : 0;
        if (ixSel >= 0 && ixSel < selLL)
        {
            if (seelctTypes[ixSelectableActual] == "but")
            {
                if (selectables[ixSelectableActual].gameObject.activeInHierarchy && selectables[ixSelectableActual].GetComponent<Button>().enabled && selectables[ixSelectableActual].IsInteractable())
                {
                    return true;
                }
            }
            else if (seelctTypes[ixSelectableActual] == "vscroll")
            {
                if (!selectables[ixSelectableActual].gameObject.activeInHierarchy)
                {
                    return false;
                }
                if (!selectables[ixSelectableActual].IsInteractable())
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (selectables[ixSelectableActual].gameObject.activeInHierarchy && selectables[ixSelectableActual].IsInteractable())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Focuses the first selectable whose name matches and turns off app-level d-pad navigation.
    /// Every type except "popForm" leaves the current sub-mode first, and an unknown name changes
    /// nothing.
    /// </summary>
    public void ExternalSelectBut(string qSelectableName)
    {
        if (player.dpaNavApp)
        {
            player.dpaNavApp = false;
        }
        int selLL = selectables != null ? selectables.Length : 0;
        for (int n = 0; n < selLL; n++)
        {
            if (selectables[n] != null && selectables[n].name == qSelectableName)
            {
                if (seelctTypes[n] != "popForm")
                {
                    ResetDp();
                }
                ixSelectableActual = n;
                DpaSelect(ixSelectableActual);
                break;
            }
        }
    }
    /// <summary>
    /// Finds the first selectable by name and toggles its sub-mode two frames later.
    /// </summary>
    public void ExternalSelectActiv(string qSelectableName)
    {
        if (player.dpaNavApp)
        {
            player.dpaNavApp = false;
        }
        int selLL = selectables != null ? selectables.Length : 0;
        for (int n = 0; n < selLL; n++)
        {
            if (selectables[n] != null && selectables[n].name == qSelectableName)
            {
                StartCoroutine(WaitToProcessExternalActiv(n));
                break;
            }
        }
    }

    /// <summary>
    /// Works as a toggle: if ixs is already both current and active, its sub-mode is left;
    /// otherwise it becomes current and its sub-mode is entered.
    /// </summary>
    IEnumerator WaitToProcessExternalActiv(int ixs)
    {
        yield return new WaitForSeconds(0.0f);
        yield return new WaitForSeconds(0.0f);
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
    /// Only "spop" and "vscroll" set player.dpaNavActiva and start a sub-mode, and
    /// ixSelectableActivo is set one frame later by their prepare coroutines. Other types end with
    /// no active entry after the reset.
    /// </summary>
    void SetSelectableActivo(int ixSelectable, int ixOpc = -1, bool updatePag = true)
    {
        ResetDp();
        if (ixSelectable >= 0)
        {
            if (seelctTypes[ixSelectable] == "spop")
            {
                player.dpaNavActiva = true;
                StartCoroutine(PrepSpop(ixSelectable));
            }
            else if (seelctTypes[ixSelectable] == "vscroll")
            {
                player.dpaNavActiva = true;
                StartCoroutine(PrepNavVscroll(ixSelectable));
            }
        }
    }
    /// <summary>
    /// Leaves the sub-mode and refocuses the given index, falling back to the initial index when it
    /// is out of range.
    /// </summary>
    void DesSelectableActivo(int ixSelectable)
    {
        ResetDp();
        ixSelectableActual = ixSelectable;
        int selLL = selectables != null ? selectables.Length : 0;
        if (ixSelectableActual < 0 || ixSelectableActual >= selLL)
        {
            ixSelectableActual = DpaIxFirstInPage();
        }
        DpaSelect(ixSelectableActual);
    }

    /// <summary>
    /// A negative argument means the current index is read when the frame has passed.
    /// </summary>
    IEnumerator WaitAndDesActiv(int ixSelectable = -1)
    {
        yield return new WaitForSeconds(0.0f);
        DesSelectableActivo(ixSelectable < 0 ? ixSelectableActual : ixSelectable);
    }


    /// <summary>
    /// A configured exit selectable receives a submit event, just like a pressed button; without
    /// one, the container is hidden at once with no animation.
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
    /// Show and Close switch the container instantly, unlike Activar, which animates.
    /// </summary>
    public void Show()
    {
        InicDp();
        rtPnlContainer.gameObject.SetActive(true);
    }
    public void Close()
    {
        rtPnlContainer.gameObject.SetActive(false);
    }
    public bool IsActive()
    {
        return this.gameObject.activeInHierarchy;
    }
    /// <summary>
    /// Handles one input per call. 99 is ignored, a negative code counts as its positive value, 0
    /// exits, 1 to 4 move left, right, up and down, and 5 acts. An active sub-mode takes the input
    /// before any of this.
    /// </summary>
    public void dpaNavigation()
    {
        if (ixSelectableActivo >= 0)
        {
            if (seelctTypes[ixSelectableActivo] == "vscroll")
            {
                dpaNavVscroll();
            }
            else if (seelctTypes[ixSelectableActivo] == "spop")
            {
                dpaNavSpop();
            }
            return;
        }
        int tecl = player.DpaInput();
        if (tecl == 99)
        {
            return;
        }
        if (tecl < 0)
        {
            tecl = -tecl;
        }

        if (tecl == 0)
        {
            DoExit();
        }

        int selLL = selectables != null ? selectables.Length : 0;
        if (selLL == 0)
        {
            return;
        }
        // When the current index is invalid, the input is spent on selecting the initial entry.
        if (ixSelectableActual < 0 || ixSelectableActual >= selLL)
        {
            ixSelectableActual = DpaIxFirstInPage();
            if (player.modeDpad)
            {
                DpaSelect(ixSelectableActual);
            }
            return;
        }
        int movLL = selectMovs != null ? selectMovs.Length : 0;

        // Tries at most selLL steps and stops at the first usable entry. Each step follows the
        // explicit map or moves by one, with exit, wrap or clamp at the ends. Example: with 4
        // entries, no map, wrapping on and current 0, LEFT goes to 3, and if 3 is unusable it goes
        // on to 2.
        if (tecl == 1)    // LEFT
        {
            player.PlayAudioHud(player.click);
            for (int nx = selLL; nx > 0; nx--)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < movLL)
                {
                    int ixNav = selectMovs[ixSelectableActual].lf;
                    if (ixNav == -1)
                    {
                        DoExit(); return;
                    }
                    ixSelectableActual = selectMovs[ixSelectableActual].lf;
                }
                else
                {
                    ixSelectableActual--;
                    if (ixSelectableActual < 0)
                    {
                        if (exitOnLeft)
                        {
                            DoExit();
                            return;
                        }
                        ixSelectableActual = wrapMovAuto ? selLL - 1 : 0;
                    }
                }
                if (IsSelectableActivo(ixSelectableActual))
                {
                    break;
                }
            }
            DpaSelect(ixSelectableActual);
        }
        else if (tecl == 2) // RIGTH
        {
            player.PlayAudioHud(player.click);
            for (int nx = selLL; nx > 0; nx--)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < movLL)
                {
                    int ixNav = selectMovs[ixSelectableActual].ri;
                    if (ixNav == -1)
                    {
                        DoExit(); ; return;
                    }
                    ixSelectableActual = selectMovs[ixSelectableActual].ri;
                }
                else
                {
                    ixSelectableActual++;
                    if (ixSelectableActual > selLL - 1)
                    {
                        if (exitOnRight)
                        {
                            DoExit(); ; return;
                        }
                        ixSelectableActual = wrapMovAuto ? 0 : selLL - 1;
                    }
                }
                if (IsSelectableActivo(ixSelectableActual))
                {
                    break;
                }
            }
            DpaSelect(ixSelectableActual);
        }
        else if (tecl == 3) //UP
        {
            player.PlayAudioHud(player.click);
            // UP tries at most 16 steps instead of selLL.
            for (int nx = 16; nx > 0; nx--)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < movLL)
                {
                    int ixNav = selectMovs[ixSelectableActual].up;
                    if (ixNav == -1)
                    {
                        DoExit(); ; return;
                    }
                    ixSelectableActual = selectMovs[ixSelectableActual].up;
                }
                else
                {
                    ixSelectableActual--;
                    if (ixSelectableActual < 0)
                    {
                        if (exitOnTop)
                        {
                            DoExit(); ; return;
                        }
                        ixSelectableActual = wrapMovAuto ? selLL - 1 : 0;
                    }
                }
                if (IsSelectableActivo(ixSelectableActual))
                {
                    break;
                }
            }
            DpaSelect(ixSelectableActual);
        }
        else if (tecl == 4) // DOWN
        {
            player.PlayAudioHud(player.click);
            for (int nx = selLL; nx > 0; nx--)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < movLL)
                {
                    int ixNav = selectMovs[ixSelectableActual].dn;
                    if (ixNav == -1)
                    {
                        DoExit(); ; return;
                    }
                    ixSelectableActual = selectMovs[ixSelectableActual].dn;
                }
                else
                {
                    ixSelectableActual++;
                    if (ixSelectableActual > selLL - 1)
                    {
                        if (exitOnBot)
                        {
                            DoExit(); ; return;
                        }
                        ixSelectableActual = wrapMovAuto ? 0 : selLL - 1;
                    }
                }
                if (IsSelectableActivo(ixSelectableActual))
                {
                    break;
                }
            }
            DpaSelect(ixSelectableActual);
        }

        // If nothing is selected in the EventSystem, this only selects the current entry. If the
        // current entry is selected, a "but" leaves any sub-mode and is submitted, "vscroll" and
        // "drop" are submitted and then passed to SetSelectableActivo, and "spop" is only
        // submitted. If something else is selected, focus goes back to the current entry.
        if (tecl == 5)    // ACCION
        {
            player.PlayAudioHud(player.click);
            if (ixSelectableActual < 0 || ixSelectableActual >= selLL)
            {
                ixSelectableActual = DpaIxFirstInPage();
            }
            if (ixSelectableActual >= 0 && ixSelectableActual < selLL)
            {
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    DpaSelect(ixSelectableActual);
                }
                else if (EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject)
                {
                    if (ixSelectableActual >= 0 && ixSelectableActual < selLL)
                    {
                        if (seelctTypes[ixSelectableActual] == "but")
                        {
                            int ixSelx = ixSelectableActual;
                            ResetDp();
                            // Restored after ResetDp cleared it, so the submitted button stays the
                            // current entry.
                            ixSelectableActual = ixSelx;
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelx].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                        }
                        else if (seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop")
                        {
                            int ixSelx = ixSelectableActual;
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                            ixSelectableActual = ixSelx;
                            SetSelectableActivo(ixSelectableActual);
                        }
                        else if (seelctTypes[ixSelectableActual] == "spop")
                        {
                            ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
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


    /// <summary>
    /// One frame later, it reads the Scrollbar on the selectable, the ScrollRect and Scroller on
    /// its parent, and the scroller's nav panel. It collects the panel's active buttons into spds.
    /// ixOver starts at 2 with three or more buttons, at 1 with two, and at 0 otherwise; for
    /// example, five buttons start at index 2.
    /// </summary>
    IEnumerator PrepNavVscroll(int ixSelectable)
    {
        yield return new WaitForSeconds(0.0f);
        vsActual = selectables[ixSelectable].gameObject.GetComponent<Scrollbar>();
        Transform vsParent = selectables[ixSelectable].transform.parent;
        vsScrollRect = vsParent != null ? vsParent.GetComponent<ScrollRect>() : null;
        vsScroller = vsParent != null ? vsParent.GetComponent<Scroller>() : null;
        vsNavPanel = vsScroller != null ? vsScroller.dpaNavPanel : null;
        if (vsNavPanel != null)
        {
            vsNavPanel.gameObject.SetActive(true);
            int num = 0;
            Button[] tbuts = vsNavPanel.GetComponentsInChildren<Button>();
            spds = new Selectable[tbuts.Length];
            for (int dl = 0; dl < tbuts.Length; dl++)
            {
                spds[dl] = tbuts[dl];
                num++;
            }
            Debug.Log("PrepNavVscroll >> num elements: " + num);
        }
        else
        {
            spds = null;
        }
        this.ixSelectableActivo = ixSelectable;
        this.ixSelectableActual = ixSelectable;

        int lls = spds != null ? spds.Length : 0;
        this.ixOver = lls > 2 ? 2 : (lls > 1) ? 1 : 0;
        if (ixOver >= 0 && ixOver < lls)
        {
            spds[ixOver].Select();
        }
    }
    /// <summary>
    /// Leaves the mode if any scroll component is missing. Codes 0, 1 and 2 leave the mode. Up and
    /// down either move ixOver through spds, clamped without wrapping, or move the position by 0.1.
    /// Action either submits the highlighted button or jumps between the ends.
    /// </summary>
    void dpaNavVscroll()
    {
        if (vsActual == null || vsScrollRect == null || vsScroller == null)
        {
            DesSelectableActivo(ixSelectableActual);
            return;
        }
        int tecl = player.DpaInput();
        if (tecl == 99)
        {
            return;
        }
        if (tecl < 0)
        {
            tecl = -tecl;
        }
        if (tecl == 0)
        {
            player.PlayAudioHud(player.click);
            CancelVscroll(ixSelectableActual);
            return;
        }

        if (tecl == 1)    // LEFT
        {
            player.PlayAudioHud(player.click);
            CancelVscroll(ixSelectableActual, 1);
            return;
        }

        if (tecl == 2) // RIGTH
        {
            player.PlayAudioHud(player.click);
            CancelVscroll(ixSelectableActual, 2);
            return;
        }

        if (tecl == 3) //UP
        {
            player.PlayAudioHud(player.click);
            if (vsNavPanel != null)
            {
                int lls = spds != null ? spds.Length : 0;
                if (ixOver > 0)
                {
                    ixOver--;
                }
                if (ixOver >= 0 && ixOver < lls)
                {
                    spds[ixOver].Select();
                }
            }
            else
            {
                // Example: a position of 0.95 plus 0.1 gives 1.05, which clamps to 1, the top.
                float v = vsScrollRect.normalizedPosition.y;
                float d = v + 0.1f;
                vsScroller.FreeScrollTo(Mathf.Clamp01(d));
            }
        }
        else if (tecl == 4) // DOWN
        {
            player.PlayAudioHud(player.click);
            if (vsNavPanel != null)
            {
                int lls = spds != null ? spds.Length : 0;
                if (ixOver < spds.Length - 1)
                {
                    ixOver++;
                }
                if (ixOver >= 0 && ixOver < lls)
                {
                    spds[ixOver].Select();
                }
            }
            else
            {
                float v = vsScrollRect.normalizedPosition.y;
                float d = v - 0.1f;
                vsScroller.FreeScrollTo(Mathf.Clamp01(d));
            }
        }

        if (tecl == 5)    // ACCION
        {
            player.PlayAudioHud(player.click);
            if (vsNavPanel != null)
            {
                int lls = spds != null ? spds.Length : 0;
                if (ixOver >= 0 && ixOver < lls)
                {
                    ExecuteEvents.Execute<ISubmitHandler>(spds[ixOver].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                }
            }
            else
            {
                float vPos = vsScrollRect.normalizedPosition.y;
                // A position at or above 0.99 counts as the top and jumps to the bottom (0); any
                // other position jumps to the top (1).
                if (vPos >= 0.99f && vPos < 1.1f)
                {
                    vsScroller.FreeScrollTo(Mathf.Clamp01(0.0f));
                }
                else
                {
                    vsScroller.FreeScrollTo(Mathf.Clamp01(1.0f));
                }
            }
        }
    }
    public void Vscroll(int qScroll)
    {
        // Coroutines cannot start on an inactive GameObject, so an inactive panel leaves the mode
        // immediately instead of one frame later.
        if (vsActual == null || vsScrollRect == null || vsScroller == null)
        {
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(WaitAndDesActiv(-1));
            }
            else
            {
                DesSelectableActivo(ixSelectableActual);
            }
            return;
        }

        float min = 0.1f;
        float max = 0.2f;
        float limD1 = 0;
        float limD2 = 0;

        float difLim = limD1 - limD2;

        if (difLim > 0.0f)
        {
            float dist1 = difLim * min;
            if (dist1 < minScrollDeta1)
            {
                min = (minScrollDeta1 / difLim);
            }
            if (dist1 > maxScrollDeta1)
            {
                min = (maxScrollDeta1 / difLim);
            }
            if (max < min) max = min;
        }

        float vPos1 = vsScrollRect.normalizedPosition.y;

        float normalPosDesired = vPos1;
        // Codes 0 and 1 scroll up by 0.2 and 0.1, 2 and 3 scroll down by 0.1 and 0.2, -1 goes to
        // the top, 9 goes to the bottom, and any other code keeps the position. Example: 0.95 with
        // code 0 gives 1.15, which clamps to 1.
        if (qScroll == 0)
        {
            normalPosDesired = vPos1 + max;
        }
        else if (qScroll == 1)
        {
            normalPosDesired = vPos1 + min;
        }
        else if (qScroll == 2)
        {
            normalPosDesired = vPos1 - min;
        }
        else if (qScroll == 3)
        {
            normalPosDesired = vPos1 - max;
        }
        else if (qScroll == -1)
        {
            // Max
            normalPosDesired = 1.0f;
        }
        else if (qScroll == 9)
        {
            // Min
            normalPosDesired = 0.0f;
        }
        float v11 = Mathf.Clamp01(normalPosDesired);
        Debug.Log("Vscroll >>  normalizedPosActual: " + vPos1 + "  normalizedDesired: " + normalPosDesired + "  clampDesired:" + v11);
        vsScroller.FreeScrollTo(v11);
    }

    /// <summary>
    /// ixSelect is used only when the panel is inactive. Otherwise the delayed exit refocuses
    /// whatever entry is current at that moment.
    /// </summary>
    void CancelVscroll(int ixSelect, int movTo = 0)
    {
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndDesActiv(-1));
        }
        else
        {
            DesSelectableActivo(ixSelect);
        }
    }


    /// <summary>
    /// One frame later, it picks up the ShowPopUp on the selectable and marks it as the active
    /// entry, so dpaNavigation starts sending input to dpaNavSpop.
    /// </summary>
    IEnumerator PrepSpop(int ixSelectable)
    {
        yield return new WaitForSeconds(0.0f);
        spop = selectables[ixSelectable].gameObject.GetComponent<ShowPopUp>();
        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
    }
    /// <summary>
    /// A missing or hidden popup cancels the mode. Otherwise any input that is not ignored closes
    /// the popup and returns focus to the entry.
    /// </summary>
    void dpaNavSpop()
    {
        if (spop == null)
        {
            CancelSpop(ixSelectableActual);
        }

        if (spop != null && !spop.gameObject.activeInHierarchy)
        {
            CancelSpop(ixSelectableActual);
        }

        int tecl = player.DpaInput();
        if (tecl == 99)
        {
            return;     // no cuenta el input
        }
        player.PlayAudioHud(player.click);
        CancelSpop(ixSelectableActual);
    }
    /// <summary>
    /// Switches the popup off and then leaves the sub-mode, one frame later when active or at once
    /// when inactive, because a coroutine cannot start on an inactive object.
    /// </summary>
    void CancelSpop(int ixSelect)
    {
        if (spop != null)
        {
            spop.SwitchOff();
        }

        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndDesActiv(ixSelect));
        }
        else
        {
            DesSelectableActivo(ixSelect);
        }
    }
    #endregion

}
