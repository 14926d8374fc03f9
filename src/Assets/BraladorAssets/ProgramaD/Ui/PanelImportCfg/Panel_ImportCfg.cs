/*
 * Imports a saved configuration from a server into the player: the user types a configuration name
 * and a check value, ChkFile validates the name locally, and ImportFile posts both with the
 * current uid so QueryImport can fetch and apply the result. Activar opens and closes the panel
 * with scale animations. QueryImport spins a progress image, reads a three-character status prefix
 * and four separated fields, parses the last field as JSON into a Cfg0 for player.RestorCfg, and
 * then shows an OK or error strip. The language overrides collect, index and apply translated
 * strings through the player's dicc1 table. The second half drives directional-pad focus over the
 * selectables array, where input fields and popups enter an active mode that takes pad input until
 * it is cancelled. Activar and ImportFile both call StopAllCoroutines, so opening, closing or
 * importing cancels any animation or query already running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Overrides the Ilang language hooks below and implements IDpSource; OnEnable hands this instance
/// to pnlDpaCtrlr together with selectablePpal.
/// </summary>
public class Panel_ImportCfg : Ilang, IDpSource
{
    //   CONFIGURACIONES:
    //  =================
    public naveCtrlr player;

    [Space(10)]
    public PnlCtrlAdv pnlCtrlr;
    public RectTransform rtPanel;
    public RectTransform rtPnlContainer;
    public RectTransform rtPanelMarco;
    public RectTransform rtPanelApp;
    /// <summary>
    /// A negative value tells SetCntnrSize to derive the width limit from the player's orientation
    /// instead of using this number.
    /// </summary>
    public float maxPanelWidth = 700f;
    /// <summary>
    /// Taken once off the clamped width and also used as the top and bottom inset of rtPanel.
    /// </summary>
    public float panelMargins = 4f;
    public bool scaleX = true;
    public bool scaleY = true;
    [Space(10)]
    public bool animUseCurves;
    /// <summary>
    /// acOpen and acClose are read only when animUseCurves is true; otherwise the fill animations
    /// use sine and cosine easing.
    /// </summary>
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0,0f,1f,1f);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0,1f,1f,0f);
    public float timeAnim = 0.4f;
    public float timeAnimOff = 0.3f;

    [Space(20)]
    public InputField inpFileName;
    public InputField inpFileCheck;

    public RectTransform rtPanelExporting;
    public Image imExporting;
    /// <summary>
    /// Degrees per second subtracted from the spinner's z angle on each polling frame while a query
    /// runs.
    /// </summary>
    public float velocRotImChking = 360f;
    public AnimationCurve acFade = AnimationCurve.EaseInOut(0,0f,1f,1f);
    /// <summary>
    /// Durations in seconds of the open and close scale animations that Activar starts.
    /// </summary>
    public float timeToFadeIn = 0.6f;
    public float timeToFadeOut = 0.6f;
    public RectTransform rtPanelExportOk;
    public RectTransform rtPanelExportErr;
    /// <summary>
    /// Used for both the grow and the shrink of the OK or error strip; timeToWaitExportOkErr is the
    /// hold between them.
    /// </summary>
    public float timeToFadeInExportOkErr = 0.3f;
    public float timeToWaitExportOkErr = 1f;

    public ButEnabler bClose;
    public ButEnabler bSelect;
    public Image panelImage;

    [Space(10)]
    public string wrnNoEmpty = "Import name can't be empty";
    public string wrnTooLong = "Import name not accepted";
    public string wrnErrChars = "Import name has characters not allowed. use [aA .. zZ] [0..9]";
    public string wrnErrOnRead = "File has not been imported";
    public string wrnErrOnRead1 = "File does not contains a valid scores configuration";
    public string wrnErrOnRead2 = "File not found";
    public string wrnConexErr = "Conexion error";

    [Space(10)]
    public string charsAllowed = "abcdefghijklmnñopqrstuvwxyzABCDEFGHIJKLMNÑOPQRSTUVWXYZ _-0123456789";

    public RectTransform rtWarnings;
    public RectTransform rtMsgs;
    public Text txWarnings;
    public Text txMsgs;
    [Space(10)]
    public Text[] LangTexts;
    public int[] LangTextsIds;
    [Space(10)]
    public Text[] LangRL;
    public TextAnchor[] langRLAnchorsL;
    public TextAnchor[] langRLAnchorsR;
    [Space(10)]
    public string[] LangStrings;
    public int[] LangStringsIds;
    public int wrnNoEmptyId;
    public int wrnConexErrId;
    public int wrnTooLongId;
    public int wrnErrCharsId;
    public int wrnErrOnReadId;
    public int wrnErrOnRead1Id;
    public int wrnErrOnRead2Id;
    //  ============================
    //  FIN DE CONFIGURACIONES

    public bool newFileNameOk;

    /// <summary>
    /// Set true while DoFillInPanel runs and false when it ends or when Activar or ImportFile stop
    /// the coroutines.
    /// </summary>
    bool activatingPanel;

    // PARAMETROS DPAD
    [Space(30)]
    public PnlCtrlAdv pnlDpaCtrlr;
    /// <summary>
    /// Name passed to pnlDpaCtrlr.ExternalFormActiv each time the panel is enabled.
    /// </summary>
    public string selectablePpal;
    /// <summary>
    /// When assigned, DoExit sends it a submit event; when it is null, DoExit calls Close instead.
    /// </summary>
    public Selectable exitSelectable;
    [Space(10)]
    public Selectable[] selectables;
    public string[] seelctTypes;
    /// <summary>
    /// When an entry exists for the current index, pad moves follow its lf, ri, up and dn targets,
    /// and a target of -1 exits the panel. Without an entry, the index simply steps by one.
    /// </summary>
    public SelMovTo[] selectMovs;
    /// <summary>
    /// Starting index for focus; DpaIxFirstInPage falls back to 0 when this is out of range.
    /// </summary>
    public int ixInic;
    /// <summary>
    /// On stepping past either end with no selectMovs entry, true wraps to the other end and false
    /// clamps at the end reached.
    /// </summary>
    public bool wrapMovAuto = true;
    /// <summary>
    /// Seconds PrepInpFld waits before the input field starts accepting characters.
    /// </summary>
    public float delayInpReady = 0.2f;
    [Space(10)]
    public bool exitOnTop;
    public bool exitOnBot;
    public bool exitOnLeft;
    public bool exitOnRight;
    // indices en selectables de los que tienen que funcionar como cajas texto
    // cuando estan activas es cuando el dpad funciona dentro de la caja texto
    [Space(10)]
    public InputField inpf;
    /// <summary>
    /// Until this is true, ValidateInput rejects every typed character and dpaNavInpFld ignores
    /// every input except cancel.
    /// </summary>
    public bool inpfReady;
    public InputField[] inpfs;
    public int[] inpfsIxSelectables;

    // PARAMETROS DPAD
    // Dpad pop up selection panel
    [Space(10)]
    public ShowPopUp spop;

    [Space(20)]

    public int ixSelectableActual = -1;
    public int ixSelectableActivo = -1;
    //

    //  =========================
    //   FUNCIONES DEL COMPONENTE
    //
    
    public void ReCalcScreenPos()
    {
        if(gameObject.activeInHierarchy)
        {
            SetCntnrSize();
        }
    }

    /// <summary>
    /// Clamps the frame width and centres rtPanel horizontally inside rtPanelApp. For example, with
    /// a frame 800 wide, maxPanelWidth 700, panelMargins 4 and an app width of 1000, the width
    /// becomes 700 − 4 = 696 and each side gets (1000 − 696) / 2 = 152.
    /// </summary>
    void SetCntnrSize()
    {
        float pw = rtPanelMarco.rect.width ;
        float aw = maxPanelWidth;

        // A negative max means no fixed limit. In vertical layout the frame width is kept, and in
        // horizontal layout the limit is the app width minus, on each side, the margin applied by
        // pnlCtrlr plus the player's overscan width.
        if(aw < 0 )
        {
            if(player.isVertical)
            {
                aw = pw;
            }
            else
            {
                float sacnMarg = pnlCtrlr.panelMarginX_horExp_aplicado + player.oversacnW;
                aw = rtPanelApp.rect.width - sacnMarg * 2f ;
            }
        }
        if(pw > aw ) pw = aw;
        pw -= panelMargins ;

        // Half the unused width goes to each side, and the offsets below are applied as left and
        // right insets.
        float porMarg = (rtPanelApp.rect.width - pw) * 0.5f;

        // offsetMin and offsetMax pull the stretched rect in by these amounts. offsetMax is
        // negated because it is measured from the top-right corner.
        rtPanel.offsetMin = new Vector2(porMarg, panelMargins);
        rtPanel.offsetMax = new Vector2(-porMarg, -panelMargins);
    }

    /// <summary>
    /// Stops every coroutine on this component, including a running QueryImport, hides the query
    /// overlay and reloads both fields from cfgActual. Opening or closing therefore discards
    /// unsaved edits and cancels any import in progress.
    /// </summary>
    public void Activar(bool on)
    {
        rtPanelExporting.gameObject.SetActive(false);
        imExporting.transform.localEulerAngles = Vector3.zero;

        StopAllCoroutines();
        activatingPanel = false;

        inpFileName.text = player.cfgActual.exportName;
        inpFileCheck.text = player.cfgActual.exportCheck;

        if(on)
        {
            if(!activatingPanel)
            {
                SetCntnrSize();

                rtWarnings.gameObject.SetActive(false);
                rtMsgs.gameObject.SetActive(true);

                // ChkFile has to run first because ShowButonState reads the newFileNameOk value
                // that ChkFile writes.
                ChkFile();
                ShowButonState();

                rtPnlContainer.gameObject.SetActive(true);
                StartCoroutine(DoFillInPanel(rtPnlContainer, timeToFadeIn));

                player.PlayAudioHud(player.popupOn);
            }
        }
        else
        {
            // Restores the image to full fill before the shrink animation starts.
            panelImage.fillAmount = 1f;

            // DoFillOutPanel deactivates the container at the end of the animation, so a closed
            // panel stays hidden.
            StartCoroutine(DoFillOutPanel(rtPnlContainer, timeToFadeOut));

            player.PlayAudioHud(player.popupOff);
        }
    }

    /// <summary>
    /// The string argument matches the InputField change-event signature but is ignored; ChkFile
    /// rereads inpFileName itself.
    /// </summary>
    public void InpFileNameChange(string s)
    {
        ChkFile();
        ShowButonState();
    }

    /// <summary>
    /// Trims both fields and starts the query. The name is not checked again here; ChkFile's result
    /// only gates the select button through ShowButonState.
    /// </summary>
    public void ImportFile()
    {
        string clave = inpFileName.text.Trim();
        string cve2 = inpFileCheck.text.Trim();
        string uId = player.cfgActual.uid;
        // Cancels any open or close animation and any earlier query, so only one QueryImport runs
        // at a time.
        StopAllCoroutines();
        activatingPanel = false;
        Debug.Log("ImportFile start >> claveN: " + clave + "    claveC: " + cve2 + "    claveU: " + uId );
        StartCoroutine(QueryImport(clave, cve2, uId));
    }

    /// <summary>
    /// Sends the query, or simulates it, then sets qryErr, applies the configuration on success and
    /// plays the result strip. On success it closes the panel; on failure it shows a warning.
    /// </summary>
    IEnumerator QueryImport(string claveN, string claveC, string claveU)
    {
        string clave = "Import clave >> claveN: " + claveN + "    claveC: " + claveC + "    claveU: " + claveU;
        bool qryCreateOk = UnityEngine.Random.Range(0, 10) < 5;
        // 0 means the configuration was applied, 1 means the data could not be turned into a
        // configuration, and 2 means the query itself failed. The value picks the strip, the sound
        // and the warning text.
        int qryErr = 0;

        // Fields parsed from a successful response; retN and retC are written back to cfgActual
        // when the import succeeds.
        string qtyRet = string.Empty;
        string retN = string.Empty;
        string retC = string.Empty;
        string retU = string.Empty;

        rtWarnings.gameObject.SetActive(false);

        rtPanelExporting.gameObject.SetActive(true);
        rtPanelExportOk.gameObject.SetActive(false);
        rtPanelExportErr.gameObject.SetActive(false);
        imExporting.gameObject.SetActive(true);

        imExporting.transform.localEulerAngles = Vector3.zero;

        // Real time is used, so the two-second simulation and the server timeout ignore
        // Time.timeScale.
        float timeStart = Time.realtimeSinceStartup;
        // Simulation mode spins the image for two seconds and then succeeds at random:
        // Random.Range(0, 10) returns 0 to 9, and values below 5 count as success, so success is
        // one in two.
        if(player.simulaQry)
        {
            while( Time.realtimeSinceStartup < timeStart + 2f )
            {
                Vector3 rot = imExporting.transform.localEulerAngles;
                rot.z -= velocRotImChking * Time.deltaTime;
                imExporting.transform.localEulerAngles = rot;

                // A zero-second realtime wait resumes on a following frame, which gives one
                // spinner step per frame.
                yield return new WaitForSecondsRealtime(0f);
            }
            imExporting.transform.localEulerAngles = Vector3.zero;

            qryCreateOk = UnityEngine.Random.Range(0, 10) < 5;
        }
        else
        {
            // The name, check and uid go out as three POST form fields to srvUrl followed by
            // srvPagGetCfg.
            WWWForm form = new WWWForm();
            form.AddField("tCfgName", claveN);
            form.AddField("tChk", claveC);
            form.AddField("tUid", claveU);

            UnityWebRequest w = new UnityWebRequest();
            w = UnityWebRequest.Post(player.srvUrl + player.srvPagGetCfg, form);
            w.chunkedTransfer = false;
            // The request's own limit is the floor of timeout plus one. For example, 5.0 gives 6
            // and 4.5 gives 5, so it always exceeds player.timeout and the polling loop below
            // reaches its deadline first.
            w.timeout = Mathf.FloorToInt(player.timeout + 1f);
            w.useHttpContinue = false;
            // These scaled waits fall after timeStart was taken, so they count against the polling
            // deadline.
            yield return new WaitForSeconds(0.1f);

            var wop = w.SendWebRequest();
            yield return new WaitForSeconds(0.1f);

            // Stays true unless a finished request produces a non-empty body before the deadline.
            bool estimeout = true;
            while (Time.realtimeSinceStartup < timeStart + player.timeout)
            {
                Vector3 rot = imExporting.transform.localEulerAngles;
                rot.z -= velocRotImChking * Time.deltaTime;
                imExporting.transform.localEulerAngles = rot;

                if (wop.isDone && w.isDone)
                {
                    // A finished request with an empty body keeps the loop waiting until the
                    // deadline. Such a request, even one carrying an error, therefore ends on the
                    // timeout branch.
                    if (string.IsNullOrEmpty(w.downloadHandler.text))
                    {
                        yield return new WaitForSecondsRealtime(0f);
                        continue;
                    }

                    estimeout = false;
                    // With waitTimeout set, the spinner keeps turning for the full timeout even
                    // after a valid body has arrived.
                    if (!player.waitTimeout) break;
                }

                yield return new WaitForSecondsRealtime(0f);
            }
            imExporting.transform.localEulerAngles = Vector3.zero;

            // Timeout is checked first, then a transport error, and only then is the body read.
            if (estimeout)
            {
                Debug.Log("Error >> QueryImport >> " + clave + "  >>  timeout");
                qryCreateOk = false;
            }
            else if (!string.IsNullOrEmpty(w.error))
            {
                Debug.Log("Error >> QueryImport >> " + clave + "  >> " + w.error);
                qryCreateOk = false;
            }
            else
            {
                string ret = w.downloadHandler.text;
                Debug.Log("QueryImport >> " + clave + " >> ret from pag ok >> " + ret);

                if (string.IsNullOrEmpty(ret))
                {
                    Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr es nula o vacia ");
                    qryCreateOk = false;
                }
                else if (ret.Length < 3)
                {
                    Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                    qryCreateOk = false;
                }
                else
                {
                    // The first three characters are the status code; every code except "100" and
                    // "101" ends as a query failure.
                    string strRet = ret.Substring(0, 3);

                    if (strRet == "000")  // nombre de cfg invalido
                    {
                        Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> nombre de la configuracion vacio o incorecto");
                        qryCreateOk = false;
                    }
                    else if (strRet == "002")  // no se ha podido leer archivo
                    {
                        Debug.Log("QueryImport >> " + clave + "  >>  datos del srvr >> no se puede acceder al archivo de configuración");
                        qryCreateOk = false;
                    }
                    else if (strRet == "003")  // error de conexion bd
                    {
                        Debug.Log("QueryImport >> " + clave + "  >>  datos del srvr >> error conexion BD");
                        qryCreateOk = false;
                    }
                    else if (strRet == "004")  // error de qry en select
                    {
                        Debug.Log("QueryImport >> " + clave + "  >>  datos del srvr >> error en select");
                        qryCreateOk = false;
                    }
                    else if (strRet == "010")  // cfg no existe
                    {
                        Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> cfg NO existe");
                        qryCreateOk = false;
                    }
                    else if (strRet == "100" || strRet == "101") // cfg si existe, incluido n.check mal
                    {
                        Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> cfg se ha recuperado");
                        qryCreateOk = true;

                        // At least five characters are needed because the fields start at index 4.
                        // The character at index 3 is skipped as the separator after the code.
                        if (ret.Length < 5)
                        {
                            Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> cfg existe, pero la respuesta no tiene una longitud es valida");
                            qryCreateOk = false;
                        }
                        else
                        {
                            string strDtGrp = ret.Substring(4);
                            // The split is limited to 4 parts, so the fourth part keeps any
                            // further ';' in the JSON. For example, "100;a;b;u;{x;y}" yields "a",
                            // "b", "u" and "{x;y}".
                            string[] dt = strDtGrp.Split(new char[] { ';' }, 4);

                            if (dt.Length < 4)
                            {
                                Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> no hay 4 elementos");
                                qryCreateOk = false;
                            }
                            else
                            {
                                retN = dt[0];
                                retC = dt[1];
                                retU = dt[2];
                                qtyRet = dt[3];

                                // The returned name and check must equal what was sent, or the
                                // import fails; a differing uid is only logged.
                                if(retN != claveN)
                                {
                                    Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> nombre de cfg existe, error parsing respuesta >> el nombre de cfg no coincide");
                                    qryCreateOk = false;
                                }
                                if(retC != claveC)
                                {
                                    Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> nombre de cfg existe, error parsing respuesta >> la version check de cfg no coincide");
                                    qryCreateOk = false;
                                }
                                if(retU != claveU)
                                {
                                    Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> nombre de cfg existe, warning parsing respuesta >> la version uid de cfg no coincide");
                                }
                                // An empty fourth field means there is no configuration data to
                                // parse.
                                if(qtyRet == string.Empty)
                                {
                                    Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> nombre de cfg existe, error parsing respuesta >> los datos de cfg estan vacios");
                                    qryCreateOk = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("QueryExport >> " + clave + "  >>  respuesta del srvr >> no tiene un codigo de respueta correcto: " + strRet);
                        qryCreateOk = false;
                    }
                }
            }
        }
        imExporting.transform.localEulerAngles = Vector3.zero;

        if (qryCreateOk)
        {
            Cfg0 cfgToImport;
            if (player.simulaQry)
            {
                // Simulation applies a clone of the current configuration, and it fails with
                // qryErr 1 one time in two.
                cfgToImport = player.cfgActual.Clone();

                if (UnityEngine.Random.Range(0, 10) < 5) qryErr = 1;

                if (qryErr == 0)
                {
                    player.RestorCfg(cfgToImport, true);
                }
            }
            else
            {
                cfgToImport = default(Cfg0);
                // JsonUtility.FromJson throws on malformed JSON. The exception is caught and
                // handled like a null result, giving qryErr 1.
                try
                {
                    cfgToImport = JsonUtility.FromJson<Cfg0>(qtyRet);
                }
                catch (Exception)
                {
                    cfgToImport = null;
                }
                if(cfgToImport == null)
                {
                    qryErr = 1;
                    Debug.Log("QueryImport >> no tiene una configuracion valida");
                }
                else
                {
                    // Only a configuration that parsed and passed every check above reaches
                    // RestorCfg.
                    player.RestorCfg(cfgToImport, true);
                    Debug.Log("QueryImport >> configuracion actualizada");
                }
            }
        }
        else
        {
            qryErr = 2;
        }

        RectTransform rtShow = qryErr == 0 ? rtPanelExportOk : rtPanelExportErr;

        if(qryErr == 0)
        {
            player.PlayAudioHud(player.clickIrA);

            // Saving the server's name and check means the next Activar fills the two fields with
            // them.
            player.cfgActual.exportName = retN;
            player.cfgActual.exportCheck = retC;
        }
        else
        {
            player.PlayAudioHud(player.queNo);
        }

        // The spinner is hidden while the result strip plays; the end of this coroutine makes it
        // visible again.
        imExporting.gameObject.SetActive(false);

        // fade in
        float duration = timeToFadeInExportOkErr;
        // The strip grows along x only, using scaled Time.time. At half the duration the scale is
        // sin(π/4) ≈ 0.71.
        float starttime = Time.time;
        rtShow.localScale = new Vector3(0f, 1f, 1f);
        rtShow.gameObject.SetActive(true);
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float t = ctime / duration;
            float factor =  Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
            rtShow.localScale = new Vector3(factor, 1f, 1f);

            yield return new WaitForSeconds(0f);
        }

        yield return new WaitForSeconds(timeToWaitExportOkErr);

        // fade out
        duration = timeToFadeInExportOkErr;
        starttime = Time.time;
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float t = ctime / duration;
            float factor = Mathf.Lerp(0f, 1f, 1f - Mathf.Sin(t * Mathf.PI * 0.5f));
            rtShow.localScale = new Vector3(factor, 1f, 1f);

            yield return new WaitForSeconds(0f);
        }

        // Puts the overlay back in its idle state, with every panel hidden and the spinner upright
        // and active for the next query.
        rtPanelExporting.gameObject.SetActive(false);
        rtPanelExportOk.gameObject.SetActive(false);
        rtPanelExportErr.gameObject.SetActive(false);
        imExporting.transform.localEulerAngles = Vector3.zero;
        imExporting.gameObject.SetActive(true);

        // A successful import closes the panel through Activar(false), which also stops the
        // coroutines and plays the close sound.
        if (qryErr == 0)
        {
            Activar(false);
        }
        else
        {
            // qryErr 1, a failed parse, shows wrnErrOnRead1; qryErr 2, a failed query, shows
            // wrnErrOnRead2.
            txWarnings.text = qryErr == 1 ? wrnErrOnRead1 : wrnErrOnRead2;
            rtWarnings.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Validates the trimmed, lowercased name and shows or hides the warning. For example, "My
    /// Cfg-1" becomes "my cfg-1" and passes, "cfg.1" fails at '.', and a name of spaces only is
    /// reported as empty. No length limit is applied.
    /// </summary>
    void ChkFile()
    {
        string p = inpFileName.text.Trim().ToLowerInvariant();

        bool fileNameOk = true;

        if (p == string.Empty)
        {
            txWarnings.text = wrnNoEmpty;
            fileNameOk = false;
        }
        else if(!chkChars(p))
        {
            txWarnings.text = wrnErrChars;
            fileNameOk = false;
        }
        newFileNameOk = fileNameOk;

        rtWarnings.gameObject.SetActive(!fileNameOk);
    }

    /// <summary>
    /// Returns false at the first character that does not appear in charsAllowed; an empty string
    /// returns true.
    /// </summary>
    bool chkChars(string s)
    {
        for(int i=0; i < s.Length; i++)
        {
            if(charsAllowed.IndexOf(s.Substring(i,1)) < 0) return false;
        }
        return true;
    }

    /// <summary>
    /// The close button always stays enabled; the select button follows newFileNameOk.
    /// </summary>
    void ShowButonState()
    {
        if(newFileNameOk)
        {
            bClose.Activar(true);
            bSelect.Activar(true);
        }
        else
        {
            bClose.Activar(true);
            bSelect.Activar(false);
        }
    }

    /// <summary>
    /// Applies the current language from player.dicc1 using the ids stored by ResetIndexLang. For
    /// example, three LangStrings give txMsgs the text "a\nb\nc", with no trailing newline.
    /// </summary>
    public override void SetLang()
    {
        // When idiomaEsRL is false, the left anchors are used; when it is true, the right anchors
        // are used.
        bool letraEsRL = !player.idiomaEsRL;

        int llRL = LangRL.Length;
        for (int i = 0; i < llRL; i++)
        {
            LangRL[i].alignment = letraEsRL ? langRLAnchorsL[i] : langRLAnchorsR[i];
        }

        int ll = LangTexts.Length;

        for (int i = 0; i < ll; i++)
        {
            if (LangTextsIds[i] >= 0)
                LangTexts[i].text = player.dicc1[LangTextsIds[i]];
        }

        ll = LangStrings.Length;
        string s = string.Empty;
        for (int i = 0; i < ll; i++)
        {
            s += player.dicc1[LangStringsIds[i]] + (i < (ll - 1) ? "\n" : string.Empty);
        }
        txMsgs.text = s;

        if (wrnNoEmptyId >= 0) wrnNoEmpty  = player.dicc1[wrnNoEmptyId];
        if (wrnConexErrId >= 0) wrnConexErr = player.dicc1[wrnConexErrId];
        if (wrnTooLongId >= 0) wrnTooLong = player.dicc1[wrnTooLongId];
        if (wrnErrCharsId >= 0) wrnErrChars = player.dicc1[wrnErrCharsId];
        if (wrnErrOnReadId >= 0) wrnErrOnRead = player.dicc1[wrnErrOnReadId];
        if (wrnErrOnRead1Id >= 0) wrnErrOnRead1 = player.dicc1[wrnErrOnRead1Id];
        if (wrnErrOnRead2Id >= 0) wrnErrOnRead2 = player.dicc1[wrnErrOnRead2Id];
    }
    /// <summary>
    /// Appends each current UI text, each message string and the seven warnings to the shared list,
    /// skipping duplicates. ResetIndexLang can then find each one with IndexOf.
    /// </summary>
    public override void CollectLang(List<string> collectLangArray)
    {
        int ll = LangTexts.Length;
        for (int i = 0; i < ll; i++)
        {
            if (!collectLangArray.Contains(LangTexts[i].text)) collectLangArray.Add(LangTexts[i].text);
        }

        ll = LangStrings.Length;

        for (int i = 0; i < ll; i++)
        {
            if (!collectLangArray.Contains(LangStrings[i])) collectLangArray.Add(LangStrings[i]);
        }

        if (!collectLangArray.Contains(wrnNoEmpty))  collectLangArray.Add(wrnNoEmpty);
        if (!collectLangArray.Contains(wrnConexErr))  collectLangArray.Add(wrnConexErr);
        if (!collectLangArray.Contains(wrnTooLong))  collectLangArray.Add(wrnTooLong);
        if (!collectLangArray.Contains(wrnErrChars))  collectLangArray.Add(wrnErrChars);
        if (!collectLangArray.Contains(wrnErrOnRead))  collectLangArray.Add(wrnErrOnRead);
        if (!collectLangArray.Contains(wrnErrOnRead1))  collectLangArray.Add(wrnErrOnRead1);
        if (!collectLangArray.Contains(wrnErrOnRead2))  collectLangArray.Add(wrnErrOnRead2);
    }
    /// <summary>
    /// Stores the list position of every warning, UI text and message string, or -1 with a log
    /// entry when a text is missing. The two id arrays are rebuilt at the current lengths of
    /// LangTexts and LangStrings.
    /// </summary>
    public override void ResetIndexLang(List<string> collectLangArray)
    {
        int ix = collectLangArray.IndexOf(wrnNoEmpty);
        wrnNoEmptyId = ix ;
        if (ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PanelImportCfg >>   texto: " + wrnNoEmpty);

        ix = collectLangArray.IndexOf(wrnConexErr);
        wrnConexErrId = ix ;
        if (ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PanelImportCfg >>   texto: " + wrnConexErr);

        ix = collectLangArray.IndexOf(wrnTooLong);
        wrnTooLongId = ix ;
        if (ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PanelImportCfg >>   texto: " + wrnTooLong);

        ix = collectLangArray.IndexOf(wrnErrChars);
        wrnErrCharsId = ix ;
        if (ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PanelImportCfg >>   texto: " + wrnErrChars);

        ix = collectLangArray.IndexOf(wrnErrOnRead);
        wrnErrOnReadId = ix ;
        if (ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PanelImportCfg >>   texto: " + wrnErrOnRead);

        ix = collectLangArray.IndexOf(wrnErrOnRead1);
        wrnErrOnRead1Id = ix ;
        if (ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PanelImportCfg >>   texto: " + wrnErrOnRead1);

        ix = collectLangArray.IndexOf(wrnErrOnRead2);
        wrnErrOnRead2Id = ix ;
        if (ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PanelImportCfg >>   texto: " + wrnErrOnRead2);

        int ll = LangTexts.Length;
        LangTextsIds = new int[ll];

        for (int i = 0; i < ll; i++)
        {
            ix = collectLangArray.IndexOf(LangTexts[i].text);
            LangTextsIds[i] = ix;
            if (ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PanelImportCfg >>  uiText: " + LangTexts[i].text + "  texto: " + LangTexts[i].text);
        }

        ll = LangStrings.Length;
        LangStringsIds = new int[ll];

        for (int i = 0; i < ll; i++)
        {
            ix = collectLangArray.IndexOf(LangStrings[i]);
            LangStringsIds[i] = ix;
            if (ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PanelExportCfg >>  string: " + i.ToString() + "  texto: " + LangStrings[i]);
        }
    }
    /// <summary>
    /// Includes inactive children and replaces LangTexts. ResetIndexLang has to run afterwards so
    /// that LangTextsIds matches the new array.
    /// </summary>
    public override void CollectUiTexts()
    {
        LangTexts = GetComponentsInChildren<Text>(true);
    }
    /// <summary>
    /// Translates from a supplied list instead of dicc1. It skips and logs every id below zero, and
    /// it writes LangStrings back in place rather than rebuilding txMsgs.
    /// </summary>
    public override void SetUiTextIndexLang(List<string> langArray)
    {
        if(wrnNoEmptyId < 0)
        {
            Debug.Log("SetUiTextIndexLang >> wrnNoEmptyId < 0  " + transform.name + "." + wrnNoEmpty);
        }
        else wrnNoEmpty = langArray[wrnNoEmptyId];

        if(wrnConexErrId < 0)
        {
            Debug.Log("SetUiTextIndexLang >> wrnConexErrId < 0  " + transform.name + "." + wrnConexErr);
        }
        else wrnConexErr = langArray[wrnConexErrId];

        if(wrnTooLongId < 0)
        {
            Debug.Log("SetUiTextIndexLang >> wrnTooLongId < 0  " + transform.name + "." + wrnTooLong);
        }
        else wrnTooLong = langArray[wrnTooLongId];

        if(wrnErrCharsId < 0)
        {
            Debug.Log("SetUiTextIndexLang >> wrnErrCharsId < 0  " + transform.name + "." + wrnErrChars);
        }
        else wrnErrChars = langArray[wrnErrCharsId];

        if(wrnErrOnReadId < 0)
        {
            Debug.Log("SetUiTextIndexLang >> wrnErrOnReadId < 0  " + transform.name + "." + wrnErrOnRead);
        }
        else wrnErrOnRead = langArray[wrnErrOnReadId];

        if(wrnErrOnRead1Id < 0)
        {
            Debug.Log("SetUiTextIndexLang >> wrnErrOnRead1Id < 0  " + transform.name + "." + wrnErrOnRead1);
        }
        else wrnErrOnRead1 = langArray[wrnErrOnRead1Id];

        if(wrnErrOnRead2Id < 0)
        {
            Debug.Log("SetUiTextIndexLang >> wrnErrOnRead2Id < 0  " + transform.name + "." + wrnErrOnRead2);
        }
        else wrnErrOnRead2 = langArray[wrnErrOnRead2Id];

        int ll = LangTextsIds.Length;
        for (int i = 0; i < ll; i++)
        {
            int ix = LangTextsIds[i];
            if (ix < 0)
            {
                Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts[i].name + "  texto: " + LangTexts[i].text);
            }
            else
                LangTexts[i].text = langArray[ix];
        }

        ll = LangStrings.Length;

        for (int i = 0; i < ll; i++)
        {
            int ix = LangStringsIds[i];

            if (ix < 0)
            {
                Debug.Log("SetUiTextIndexLang >> LangStringsId < 0  " + transform.name + " >>  string: " + i.ToString() + "  texto: " + LangStrings[i]);
            }
            else LangStrings[i] = langArray[ix];
        }
    }
    
    /// <summary>
    /// Grows rt on the enabled axes from 0 to 1. At t = 0.5 the sine easing gives about 0.71, and
    /// the scale is set to exactly 1 once the duration has passed.
    /// </summary>
    IEnumerator DoFillInPanel(RectTransform rt, float timeToFill)
    {
        activatingPanel = true;

        float duration = timeToFill;
        float starttime = Time.time;
        float scX = scaleX ? 0f : 1f;
        float scY = scaleY ? 0f : 1f;
        rt.localScale = new Vector3(scX, scY, 1f);

        while (true)
        {
            float ctime = Time.time - starttime;

            if (ctime > duration) break;

            float t = ctime / duration;
            float factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);

            yield return new WaitForSeconds(0f);
        }

        rt.localScale = new Vector3(1f, 1f, 1f);
        activatingPanel = false;
    }

    /// <summary>
    /// Shrinks rt from 1 to 0 along cos(t·π/2), or along acClose. It ends at scale (0, 1, 1) and
    /// deactivates the object.
    /// </summary>
    IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
    {
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1f, 1f, 1f);

        while (true)
        {
            float ctime = Time.time - starttime;

            if (ctime > duration) break;

            float t = ctime / duration;
            float factor = animUseCurves ? acClose.Evaluate(t): Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);

            yield return new WaitForSeconds(0f);
        }

        rt.localScale = new Vector3(0f, 1f, 1f);
        rt.gameObject.SetActive(false);
    }
    ///////////////////

    //   PARA EL MODO DPAD
    //    ================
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
    /// The parameter is not used; the selection uses ixSelectableActual as it stands when the
    /// coroutine resumes.
    /// </summary>
    IEnumerator WaitAndSelect(int ixSel)
    {
        yield return new WaitForSeconds(0f);
        DpaSelect(ixSelectableActual);
    }

    /// <summary>
    /// Leaves active mode: it switches off any popup, deactivates and locks every listed input
    /// field, and shows each field's Button again so focus lands on that button.
    /// </summary>
    void ResetDp()
    {
        ixSelectableActivo = -1;
        ixSelectableActual = -1;

        player.dpaNavActiva = false;

        if (spop != null)
        {
            spop.SwitchOff();
        }
        spop = null;

        inpf = null;
        inpfReady = false;
        int ll = (inpfsIxSelectables != null) ? inpfsIxSelectables.Length : 0;
        for (int i = 0; i < ll; i++)
        {
            if (inpfs[i] != null)
            {
                inpfs[i].DeactivateInputField();
                inpfs[i].interactable = false;
            }

            int ix = inpfsIxSelectables[i];
            Button but = selectables[ix].transform.GetComponent<Button>();
            if(but != null) but.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns ixInic when it is a valid index and 0 otherwise, including when the list is empty.
    /// </summary>
    int DpaIxFirstInPage()
    {
        int ll = (selectables != null) ? selectables.Length : 0 ;

        if (ixInic >= 0 && ixInic < ll) return ixInic;

        return 0;
    }

    /// <summary>
    /// Selects only in pad mode. The range check tests ixSelectableActual, and every caller here
    /// passes that same value as ix.
    /// </summary>
    void DpaSelect(int ix)
    {
        int ll = (selectables != null) ? selectables.Length : 0;
        if (ixSelectableActual >= 0 && ixSelectableActual < ll && player.modeDpad)
        {
            selectables[ix].Select();
        }
    }

    /// <summary>
    /// A "but" also needs an enabled Button component; every other type needs only to be active in
    /// the hierarchy and interactable. The navigation loops set ixSelectableActual before calling,
    /// so the checked index matches ixSel.
    /// </summary>
    bool IsSelectableActivo(int ixSel)
    {
        int lls = (selectables != null) ? selectables.Length : 0;
        if (ixSel >= 0 && ixSel < lls)
        {
            if (seelctTypes[ixSelectableActual] == "but")
            {
                if (selectables[ixSelectableActual].gameObject.activeInHierarchy &&
                    selectables[ixSelectableActual].GetComponent<Button>().enabled &&
                    selectables[ixSelectableActual].IsInteractable())
                {
                    return true;
                }
            }
            else
            {
                if (selectables[ixSelectableActual].gameObject.activeInHierarchy && 
                    selectables[ixSelectableActual].IsInteractable())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Moves pad focus to the selectable with this name. A "popForm" target keeps the current
    /// active state, and any other type resets it first.
    /// </summary>
    public void ExternalSelectBut(string qSelectableName)
    {
        if (player.dpaNavApp)
        {
            player.dpaNavApp = false;
        }
        int lls = (selectables != null) ? selectables.Length : 0;

        for(int i=0; i< lls; i++)
        {
            if (selectables[i] != null && selectables[i].name == qSelectableName)
            {
                if (seelctTypes[i] != "popForm")
                {
                    ResetDp();
                }

                ixSelectableActual = i;
                DpaSelect(ixSelectableActual);
                break;
            }
        }
    }

    /// <summary>
    /// Defers by two frames so the toggle below sees the state left behind by other events in the
    /// same frame.
    /// </summary>
    public void ExternalSelectActiv(string qSelectableName)
    {
        if (player.dpaNavApp)
        {
            player.dpaNavApp = false;
        }

        int lls = (selectables != null) ? selectables.Length : 0;

        for (int i = 0; i < lls; i++)
        {
            if (selectables[i] != null && selectables[i].name == qSelectableName)
            {
                StartCoroutine(WaitToProcessExternalActiv(i));
                break;
            }
        }
    }

    /// <summary>
    /// Activates ixs unless it already holds both focus and active mode, in which case active mode
    /// is dropped. Repeated calls therefore toggle it.
    /// </summary>
    IEnumerator WaitToProcessExternalActiv(int ixs)
    {
        yield return new WaitForSeconds(0f);
        yield return new WaitForSeconds(0f);

        if(ixSelectableActual != ixs || ixSelectableActivo != ixs)
        {
            ixSelectableActual = ixs;
            DpaSelect(ixSelectableActual);

            SetSelectableActivo(ixs);
        }
        else if(ixSelectableActual == ixs || ixSelectableActivo == ixs)
        {
            DesSelectableActivo(ixs);
        }
    }

    /// <summary>
    /// Always resets first. Only input and "spop" types enter active mode, each after a coroutine
    /// delay. ixOpc and updatePag are not read.
    /// </summary>
    void SetSelectableActivo(int ixSelectable, int ixOpc = -1, bool updatePag = true)
    {
        ResetDp();

        if (ixSelectable >= 0)
        {
            if (seelctTypes[ixSelectable].Contains( "input" ))
            {
                player.dpaNavActiva = true;

                StartCoroutine(PrepInpFld(ixSelectable));
            }
            else if(seelctTypes[ixSelectable] == "spop")
            {
                player.dpaNavActiva = true;
                inpfReady = false;
                StartCoroutine(PrepSpop(ixSelectable));
            }
        }
    }

    /// <summary>
    /// Resets pad state, then restores focus to the given index, or to the first index when that
    /// one is out of range.
    /// </summary>
    void DesSelectableActivo(int ixSelectable)
    {
        ResetDp();

        ixSelectableActual = ixSelectable;
        int lls = (selectables != null) ? selectables.Length : 0;

        if (ixSelectableActual < 0 || ixSelectableActual >= lls)
        {
            ixSelectableActual = DpaIxFirstInPage();
        }
        DpaSelect(ixSelectableActual);
    }

    /// <summary>
    /// A negative argument means the index that is current when the coroutine resumes.
    /// </summary>
    IEnumerator WaitAndDesActiv(int ixSelectable = -1)
    {
        yield return new WaitForSeconds(0f);
        DesSelectableActivo((ixSelectable < 0 )? ixSelectableActual : ixSelectable);
    }

    void DoExit()
    {
        if (exitSelectable)
        {
            ExecuteEvents.Execute(exitSelectable.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Show reinitialises pad focus. Close hides the container at once, with no animation or sound.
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
        return gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Handles one pad step. While an input field or popup is active, its handler takes the input;
    /// otherwise the input moves focus, exits or activates.
    /// </summary>
    public void dpaNavigation()
    {
        // dpad selectable en modo activo  <======  que puede ser input o spop
        if (ixSelectableActivo >= 0)
        {
            if (seelctTypes[ixSelectableActivo] == "spop")
            {
                dpaNavSpop();
            }
            else if (seelctTypes[ixSelectableActivo].Contains("input"))
            {
                // After InternalEndEdit clears inpf, the next pad step lands here and ends active
                // mode.
                if (inpf != null)
                {
                    dpaNavInpFld();
                }
                else ixSelectableActivo = -1;
            }
            return;
        }

        ///  si no al modo activo
        ///  
        int dir = player.DpaInput();

        // A value of 99 from DpaInput ends the step without any action.
        if (dir == 99) return;
        // Negative directions are folded onto their positive code, so -3 acts as 3.
        if (dir < 0) dir = -dir;

        // exit del panel
        if (dir == 0)
        {
            DoExit();
        }

        int lls = (selectables != null) ? selectables.Length : 0;

        // With no selectables there is nothing to move between.
        if (lls == 0) return;

        // si esta fuera de rango asigna el selectable que toca
        if (ixSelectableActual < 0 || ixSelectableActual >= lls)
        {
            ixSelectableActual = DpaIxFirstInPage();
            // selected
            if (player.modeDpad)
            {
                DpaSelect(ixSelectableActual);
            }
            
            return;
        }

        int lmovs = (selectMovs != null) ? selectMovs.Length : 0;

        /////   DPAD imput LEFT
        if (dir == 1)
        {
            player.PlayAudioHud(player.click);

            // Tries at most lls steps to find an active selectable. For example, with 3
            // selectables, focus on 0, no selectMovs, wrapping on and exitOnLeft off, the steps go
            // 0 → 2 and then 1 if 2 is inactive.
            for (int i = lls; i > 0; --i)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < lmovs)
                {
                    int ixl = selectMovs[ixSelectableActual].lf;
                    if (ixl == -1)
                    {
                        DoExit();
                        return;
                    }
                    else ixSelectableActual = selectMovs[ixSelectableActual].lf;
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

                        if (!wrapMovAuto)
                        {
                            ixSelectableActual = 0;
                        }
                        else
                        {
                            ixSelectableActual = lls - 1;
                        }
                    }
                }

                if (IsSelectableActivo(ixSelectableActual))
                {
                    break;
                }
            }

            DpaSelect(ixSelectableActual);

        }
        /////
        ///  DPAD imput RIGHT
        else if (dir == 2)
        {
            player.PlayAudioHud(player.click);
            // The mirror of left: it steps forward and wraps or clamps at lls − 1.
            for (int i = lls; i > 0; --i)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < lmovs)
                {
                    int ixr = selectMovs[ixSelectableActual].ri;
                    if (ixr == -1)
                    {
                        DoExit();
                        return;
                    }
                    else ixSelectableActual = selectMovs[ixSelectableActual].ri;
                }
                else
                {
                    ixSelectableActual++;

                    if (ixSelectableActual > lls - 1)
                    {

                        if (exitOnRight)
                        {
                            DoExit();
                            return;
                        }

                        if (!wrapMovAuto)
                        {
                            ixSelectableActual = lls - 1;
                        }
                        else
                        {
                            ixSelectableActual = 0;
                        }
                    }
                }

                if (IsSelectableActivo(ixSelectableActual))
                {
                    break;
                }
            }
            DpaSelect(ixSelectableActual);
        }
        /////
        ///  DPAD imput UP
        else if (dir == 3)
        {
            player.PlayAudioHud(player.click);

            // las veces para asegurar que se cicla
            for (int i = 16; i > 0; --i)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < lmovs)
                {
                    int ixu = selectMovs[ixSelectableActual].up;
                    if (ixu == -1)
                    {
                        DoExit();
                        return;
                    }
                    else ixSelectableActual = selectMovs[ixSelectableActual].up;
                }
                else
                {
                    ixSelectableActual--;

                    if (ixSelectableActual < 0)
                    {
                        if (exitOnTop)
                        {
                            DoExit();
                            return;
                        }

                        if (!wrapMovAuto)
                        {
                            ixSelectableActual = 0;
                        }
                        else
                        {
                            ixSelectableActual = lls - 1;
                        }
                    }
                }

                if (IsSelectableActivo(ixSelectableActual))
                {
                    break;
                }
            }
            // fin del ciclo


            DpaSelect(ixSelectableActual);
        }
        ////
        ///  DPAD imput DOWN
        else if (dir == 4)
        {
            player.PlayAudioHud(player.click);
            // The mirror of up: it steps forward through ri order and wraps or clamps past the
            // last index.
            for (int i = lls; i > 0; --i)
            {
                if (ixSelectableActual >= 0 && ixSelectableActual < lmovs)
                {
                    int ixd = selectMovs[ixSelectableActual].dn;
                    if (ixd == -1)
                    {
                        DoExit();
                        return;
                    }
                    else ixSelectableActual = selectMovs[ixSelectableActual].dn;
                }
                else
                {
                    ixSelectableActual++;

                    if (ixSelectableActual > lls - 1)
                    {
                        if (exitOnBot)
                        {
                            DoExit();
                            return;
                        }

                        if (!wrapMovAuto)
                        {
                            ixSelectableActual = lls - 1;
                        }
                        else
                        {
                            ixSelectableActual = 0;
                        }
                    }
                }

                if (IsSelectableActivo(ixSelectableActual))
                {
                    break;
                }
            }
            DpaSelect(ixSelectableActual);
        }
        ///   DPAD imput ACTION
        ///   =================
        if (dir == 5)
        {
            // Action first makes sure something in the EventSystem is selected, and only a press
            // on the focused selectable runs its type's behaviour.
            player.PlayAudioHud(player.click);

            if (ixSelectableActual < 0 || ixSelectableActual >= lls)
            {
                ixSelectableActual = DpaIxFirstInPage();
            }

            if (ixSelectableActual >= 0 && ixSelectableActual < lls)
            {
                // solo si no hay un selectable seleccionado lo selecciona
                if( EventSystem.current.currentSelectedGameObject == null)
                {
                    DpaSelect(ixSelectableActual);
                    return;
                }

                if (EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject)
                {
                    if (ixSelectableActual >= 0 && ixSelectableActual < lls)
                    {
                        if (seelctTypes[ixSelectableActual] == "but")
                        {
                            // se resetea y se vuelve a poner para asegurar que se vuelve a foco normal una vez que se ha ejecutado la funcion del boton
                            int ixR = ixSelectableActual;
                            // ResetDp clears ixSelectableActual, so the index is saved and
                            // restored around it before the submit event runs.
                            ResetDp();
                            ixSelectableActual = ixR;
                            ExecuteEvents.Execute(selectables[ixR].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                        }

                        // Sends the submit event and then calls SetSelectableActivo. Neither
                        // "vscroll" nor "drop" matches its input or "spop" branches, so the call
                        // only resets pad state.
                        if (seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop")
                        {
                            int dx = ixSelectableActual;
                            ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                            ixSelectableActual = dx;
                            SetSelectableActivo(ixSelectableActual, -1, true);
                        }

                        else if (seelctTypes[ixSelectableActual] == "spop")
                        {
                            ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                        }
                        else if (seelctTypes[ixSelectableActual].Contains("input"))
                        {
                            SetSelectableActivo(ixSelectableActual, -1, true);
                        }
                    }
                }
                else
                {
                    // When another object holds EventSystem selection, the press only moves
                    // selection back to the pad's index.
                    Debug.Log(" return  en selectable que no es el activo");
                    DpaSelect(ixSelectableActual);
                }
            }
        }
    }

    /// <summary>
    /// After delayInpReady (scaled) it hides the field's Button, hooks ValidateInput and activates
    /// the field. Removing the handler before adding it keeps one subscription when this runs
    /// again.
    /// </summary>
    IEnumerator PrepInpFld(int ixSelectable)
    {
        inpfReady = false;
        yield return new WaitForSeconds(delayInpReady);

        inpf = InpfOfIxSelectable(ixSelectable);

        if (inpf != null)
        {
            string s = inpf.text;

            Button but = selectables[ixSelectable].transform.GetComponent<Button>();
            if (but != null) but.gameObject.SetActive(false);

            inpf.ActivateInputField();

            inpf.onValidateInput -= ValidateInput;
            inpf.onValidateInput += ValidateInput;

            inpf.interactable = true;
            inpf.ActivateInputField();
            s = inpf.text;

            ixSelectableActivo = ixSelectable;
            ixSelectableActual = ixSelectable;

            inpfReady = true;
        }
    }

    /// <summary>
    /// Returning '\0' makes the InputField drop the character, so no text is entered until
    /// PrepInpFld marks the field ready.
    /// </summary>
    public char ValidateInput(string text, int charIndex, char addedChar)
    {
        if (!inpfReady) return '\0';
        return addedChar;
    }

    /// <summary>
    /// Returns the field mapped to the first matching index, or null when the selectable has no
    /// input field.
    /// </summary>
    InputField InpfOfIxSelectable(int ixSelectable)
    {
        int lllls = (inpfsIxSelectables != null) ? inpfsIxSelectables.Length : 0;
        for (int i = 0; i < lllls; i++)
        {
            if (inpfsIxSelectables[i] == ixSelectable)
            {
                return inpfs[i];
            }
        }
        return null;
    }

    void CancelInpFld(int ixSelect)
    {
        StartCoroutine(InternalEndEdit(ixSelect));
    }

    /// <summary>
    /// Cancel (0) ends editing at any time. Other input is ignored until the field is ready, and up
    /// or down ends editing on single-line fields. Left, right and action stay with the field.
    /// </summary>
    void dpaNavInpFld()
    {
        if (inpf == null) return;

        int dir = player.DpaInput();

        if (dir < 0) dir = -dir;
        // cancela
        if (dir == 0)
        {
            CancelInpFld(ixSelectableActual);
            return;
        }

        else if (!inpfReady) return;

        if (dir == 99)
        {
            return;
        }

        if (dir == 3 && !inpf.multiLine)
        {
            CancelInpFld(ixSelectableActual);
            return;
        }

        if (dir == 4 && !inpf.multiLine)
        {
            CancelInpFld(ixSelectableActual);
            return;
        }
    }

    /// <summary>
    /// Matches only selectables whose type contains "input", so names of other types are ignored.
    /// </summary>
    public void ExternalEndEdit(string qSelectableName)
    {
        if (player.dpaNavApp)
        {
            player.dpaNavApp = false;
        }

        int lls = (selectables != null) ? selectables.Length : 0;

        for (int i = 0; i < lls; i++)
        {
            if (selectables[i] != null 
                && selectables[i].name == qSelectableName
                && seelctTypes[i].Contains("input"))
            {
                Debug.Log("End Edit >> " + qSelectableName);
                StartCoroutine(InternalEndEdit(i));
                break;
            }
        }
    }

    /// <summary>
    /// One frame later it locks the field, shows its Button again, clears inpf and reselects if
    /// focus has not moved. ixSelectableActivo is cleared on the next dpaNavigation.
    /// </summary>
    IEnumerator InternalEndEdit(int ixSelect)
    {
        yield return new WaitForSeconds(0f);

        int lls = (selectables != null) ? selectables.Length : 0;

        if (ixSelect >= 0 && ixSelect < lls)
        {
            inpf = InpfOfIxSelectable(ixSelect);

            string sT = selectables[ixSelect].name;

            Debug.Log("Internal End Edit >> " + sT);

            if (inpf != null)
            {
                Debug.Log("Internal End Edit >> " + sT + "  >> des seleccionando");

                inpf.DeactivateInputField();
                inpf.interactable = false;
                Button but = selectables[ixSelect].transform.GetComponent<Button>();
                if (but != null) but.gameObject.SetActive(true);

                inpf = null;

                if (ixSelectableActual == ixSelect)
                {
                    StartCoroutine(WaitAndSelect(ixSelectableActual));
                }
            }
        }
    }

    /// <summary>
    /// Fetches the ShowPopUp one frame later. If the selectable has none, spop stays null and
    /// dpaNavSpop cancels on its next call.
    /// </summary>
    IEnumerator PrepSpop(int ixSelectable)
    {
        yield return new WaitForSeconds(0f);

        spop = selectables[ixSelectable].gameObject.GetComponent<ShowPopUp>();

        ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
    }

    /// <summary>
    /// A missing or hidden popup is cancelled at once. Otherwise any pad input other than 99 plays
    /// a click and closes it.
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

        int dir = player.DpaInput();

        if (dir == 99) return;

        player.PlayAudioHud(player.click);
        CancelSpop(ixSelectableActual);
    }

    /// <summary>
    /// Ends active mode a frame later through a coroutine, or directly when the object is inactive
    /// and cannot start coroutines.
    /// </summary>
    void CancelSpop(int ixSelect)
    {
        if (spop != null)
        {
            spop.SwitchOff();
        }

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndDesActiv( ixSelect ));
        }
        else
        {
            DesSelectableActivo(ixSelect);
        }
    }
}
