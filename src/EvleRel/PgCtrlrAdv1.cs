/*
 * Runs a settings page that copies values from the player controller into sliders, toggles and
 * fields in Ready, and writes them back to the player or the EventSystem from UI callbacks.
 * Overscan is kept with opposite signs in the player and on its slider, so every path between them
 * negates the value. Sending a comment is done by a coroutine. It posts a form, spins an icon
 * while it polls until the player's timeout, classifies the reply by its first three characters,
 * and then scales a success or failure banner in and out. Ready reads player, gamedefsCtrlr and
 * the repositories, so they must be assigned before it runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;



/// <summary>
/// Scene references are assigned in the Inspector. The hidden public fields cache the user summary
/// that InicComments builds and DoSendComments sends.
/// </summary>
public class PgCtrlrAdv1 : MonoBehaviour
{
    [Header("Refs")]
    public naveCtrlr player;
    public GameDefs gamedefsCtrlr;   // Gameobject con scrpit GameDefs
    public RepoSprite repoSprites;          // referencia al repositorio de sprites
    public RepoAvatars repoAvatars;         // referencia al repositorio de aavatares
    [Header("Pages RectTrans")]
    [Space(10)]
    public RectTransform pageRect;
    public RectTransform canvasRect;
    public RectTransform[] ancestorsRects;
    [Header("Page Dims")]
    [Space(10)]
    public float pageTop = 0f;
    public float pageH = 0f;
    public float scnH = 0f;
    public float scnW = 0f;
    [Header("saved sensib")]
    [Space(10)]
    public float sensibSlv; // controla overscan
    /// <summary>
    /// Default scroll sensitivity used by both reset methods.
    /// </summary>
    public float sensibScroll = 20f; // normal sensibil
    /// <summary>
    /// Default EventSystem pixel drag threshold used by both reset methods.
    /// </summary>
    public int sysdragthr = 20;

    [Header("Conex Page")]
    [Space(10)]
    public PgCtrlrGame1 pgCtrlrGame1;

    [Header("Overscan Conex")]
    public Slider sliderSensibSlv;  // referencia a slider en panel sensib
    public RectTransform rtOverScanChkr;
    public Text sliderSensibSlvValue;      // referencia a text de valor slider sensib

    [Header("Scrolls")]
    [Space(10)]
    public ScrollRect[] mainPanelsScrolls; // referencia a scrolls rects
    public Slider sliderSensibScrolls; // referencia a slider sensib scrolls
    public Text sliderSensibScrollsValue; // referencia a text de valor slider sensib scrolls

    [Header("System Drag Sensib")]
    [Space(10)]
    public Slider sliderSysDragThr;        // referencia a slider
    public Text sliderSysDragThrValue; // referencia a text de valor slider sensib system drag

    [Header("Audio")]
    public float velocRotImChking = 180f;
    [Space(10)]
    public Image audioOnOff;
    public Sprite spAudioOn;
    public Sprite spAudioOff;
    [Space(10)]
    public Slider sliderAudioFondo;
    public Slider sliderAudioFx;
    public Slider sliderAudioHud;

    [Header("Var Conex")]
    [Space(10)]
    public InputField inpHost;
    public Toggle tgPro;
    public Toggle tgEsPro;
    public Toggle tgWaitTimeout;
    public Toggle tgSimulQry;
    public Slider sldrTimeOut;
    public Text txValueTimeOut;
    float respuestaTimeConex = 0;
    public RectTransform rtTestingConex;
    public Image imTesting;

    public Text txRespuestaTestConex;
    public Text txRespuesta0;
    public Text txRespuesta10;
    public Text txRespuesta100;

    [Header("Comments")]
    [Space(10)]
    public InputField inpComments;
    /// <summary>
    /// Used as the duration of both the scale-in and the scale-out of the result banner.
    /// </summary>
    public float timeToFadeInExportOkErr = 0.3f;     // tiempo en aparecer - fadein - aumentando scalax (0->1) text bien o mal
    public float timeToWaitExportOkErr = 1f;     // tiempo de wait - fijo - text
    [HideInInspector]
    public bool commentsOk = false;
    public ButEnabler bSend;  // referencia a comp ButEnabler del boton enviar
    public RectTransform rtPanelSending;
    public Image imSending;
    public RectTransform rtSendOk;
    public RectTransform rtSendFail;
    public Text txUser;
    public Image imAvatar;
    public Image imBadge;
    public Image imBadgeStar;
    public InputField inMail;
    public Dropdown dpWarn;
    [HideInInspector]
    public int qcto = 0;
    [HideInInspector]
    public int qgrad = 0;
    [HideInInspector]
    public int qptosGr = 0;
    [HideInInspector]
    public int qgradostar = 0;
    [HideInInspector]
    public int qptosW = 0;
    [HideInInspector]
    public string tName;
    [HideInInspector]
    public string tId;
    [HideInInspector]
    public string tAvatar;
    [HideInInspector]
    public string tGrado;
    [HideInInspector]
    public string tGrStar;
    [HideInInspector]
    public string tPuntos;
    [HideInInspector]
    public Color cstar;
    [HideInInspector]
    public Sprite spAvatar;
    [HideInInspector]
    public Sprite spBadge;

    // Inicialización de los controles de la pagina
    public void Ready()
    {
        // Overscan
        float swi = -player.GetOverScan();

        if (sliderSensibSlv != null)
        {
            sliderSensibSlv.value = swi; // update @ inicio
            sliderSensibSlvValue.text = swi.ToString("F0");
        }

        // ScrollsSensib Slider  
        int ncs = mainPanelsScrolls != null ? mainPanelsScrolls.Length : 0;
        float sw2 = ncs > 0 ? mainPanelsScrolls[0].scrollSensitivity : 20f;

        if (sliderSensibScrolls != null)
        {
            // Assigning a Slider value fires onValueChanged when the value differs, so handlers
            // wired to it reapply this same value.
            sliderSensibScrolls.value = sw2;
            sliderSensibScrollsValue.text = sw2.ToString("F0");
        }
        // System Drag Slider

        int swi2 = Mathf.FloorToInt(EventSystem.current.pixelDragThreshold);

        if (sliderSysDragThr != null)
        {
            sliderSysDragThr.value = swi2;
            sliderSysDragThrValue.text = swi2.ToString();
        }

        // audio

        if (audioOnOff != null)
        {
            audioOnOff.sprite = player.audioOn ? spAudioOn : spAudioOff;
        }
        if (sliderAudioFondo != null)
        {
            sliderAudioFondo.value = player.audioFondoVolume;
        }

        if (sliderAudioFx != null)
        {
            sliderAudioFx.value = player.audioFxVolume;
        }
        if (sliderAudioHud != null)
        {
            sliderAudioHud.value = player.audioHudVolume;
        }
        // TESTING
        // TESTING
        InicConex();

        // COMMENTS
        // COMMENTS
        InicComments();

    }


    // INIC CONEX
    // INIC CONEX
    void InicConex()
    {
        // Testing Dialog Off
        rtTestingConex.gameObject.SetActive(false);
        // llenar los campos desde el player
        inpHost.text = player.srvUrl;
        tgPro.isOn = player.testpro;
        tgEsPro.isOn = player.estestpro;
        tgSimulQry.isOn = player.simulaQry;
        tgWaitTimeout.isOn = player.waitTimeout;
        sldrTimeOut.value = player.timeout;
        // The timeout is shown with one decimal, so 2.5 seconds appears as "2.5".
        txValueTimeOut.text = player.timeout.ToString("F1");

        // The send overlay is also hidden here, so a re-initialisation during a send hides its
        // panel.
        rtPanelSending.gameObject.SetActive(false);

    }

    // INIC COMMENTS
    // INIC COMMENTS
    public void InicComments()
    {
        rtPanelSending.gameObject.SetActive(false);
        ShowButonState();
        // x is the circuit, y the grade within it, and z the points earned in that grade.
        V3i qd = player.GetUserHighWGrade();
        qcto = qd.x;
        qgrad = qd.y;
        // Clamps the grade into the circuit's grade array, so with 5 grades a reported 7 becomes 4
        // and -1 becomes 0. This assumes the circuit has at least one grade.
        if (qgrad >= gamedefsCtrlr.kcircuits[qcto].grades.Length) { qgrad = gamedefsCtrlr.kcircuits[qcto].grades.Length - 1; }
        if (qgrad < 0) { qgrad = 0; }
        qptosGr = qd.z;
        // The result is a star level where 1 to 3 pick a star colour and 0 hides the star.
        qgradostar = player.GetWStarGrado(qcto, qgrad, qptosGr);

        qptosW = player.GetTotWPuntos();
        tName = player.cfgActual.uUser.uName;
        tId = player.cfgActual.uid;
        tAvatar = player.cfgActual.uUser.sAvatar;
        // These strings are cached because DoSendComments sends them as form fields.
        tGrado = qgrad.ToString();
        tGrStar = qgradostar.ToString();
        tPuntos = qptosW.ToString();
        // The grade definition supplies the index into that circuit's badge sprite array.
        int qidbadge = qgrad >= 0 ? gamedefsCtrlr.kcircuits[qcto].grades[qgrad].idSpriteGrad : 0;
        spBadge = qgrad >= 0 ? repoSprites.spritesBadges[qcto].arraySprites[qidbadge] : repoSprites.spriteSinGrado;
        // color estrella
        if (qgradostar == 1)
        {
            cstar = repoSprites.colorGradoStarA;
        }
        else if (qgradostar == 2)
        {
            cstar = repoSprites.colorGradoStarB;
        }
        else if (qgradostar == 3)
        {
            cstar = repoSprites.colorGradoStarC;
        }
        // Avatar code "00" uses the built-in default user sprite, and any other code is looked up
        // in the avatar repository.
        spAvatar = (tAvatar == "00") ? repoSprites.spUser00 : repoAvatars.GetSpriteAvatarFromS(tAvatar);

        imAvatar.sprite = spAvatar;
        imBadgeStar.enabled = qgradostar > 0;
        imBadgeStar.color = cstar;
        imBadge.sprite = spBadge;
        txUser.text = tName;
        inMail.text = player.UserMail;
    }

    public void ResetConexCfg()
    {
        player.PlayAudioHud(player.clickIrA);
        // After the hard reset, InicConex copies the player's restored connection values back into
        // the controls.
        player.ResetCfgSrvr(); // HARD RESET
        // report inic page params
        InicConex();
    }

    public void InpHostEndEdit(string s)
    {
        player.PlayAudioHud(player.clickIrA);
        // Reads the field itself rather than the s argument.
        player.srvUrl = inpHost.text;
    }

    public void InpCommentsChange(string s)
    {
        // Re-evaluates the send button on every edit of the comment text.
        ShowButonState();
    }

    public void InpMailEndEdit(string s)
    {
        player.PlayAudioHud(player.clickIrA);
        // The mail is stored trimmed, and DoSendComments trims it again from the field when
        // sending.
        player.UserMail = inMail.text.Trim();
    }

    void ShowButonState()
    {
        // Only trimmed lengths from 1 to 999 enable sending, so whitespace-only text and texts of
        // 1000 or more characters keep the button off.
        int l = inpComments.text.Trim().Length;
        commentsOk = l > 0 && l < 1000;
        if (commentsOk)
        {
            bSend.Activar(true);
        }
        else
        {
            bSend.Activar(false);
        }
    }

    // Enviar Comments
    public void SendComments()
    {
        player.PlayAudioHud(player.click);

        // Stops any earlier DoSendComments or banner animation on this component, so only one send
        // runs at a time.
        StopAllCoroutines();

        rtPanelSending.gameObject.SetActive(true);

        imSending.gameObject.SetActive(true);
        // The state is reset so the banner starts hidden and the spinner upright before the
        // coroutine starts.
        imSending.transform.localEulerAngles = Vector3.zero;
        rtSendOk.gameObject.SetActive(false);
        rtSendFail.gameObject.SetActive(false);

        StartCoroutine(DoSendComments());
    }


    // Enviar Comments
    IEnumerator DoSendComments() // llamado con StartCoroutine(DoSendComments()) @SendComments
    {
        // Real time keeps the deadline independent of Time.timeScale. The two 0.1 s delays below
        // also count against it, so a 2.5 s timeout leaves about 2.3 s of polling.
        float timeStart = Time.realtimeSinceStartup;

        // The comment is read at send time, not when the button was enabled.
        string tComment = inpComments.text.Trim();

        WWWForm form = new WWWForm();
        form.AddField("tName", tName);
        form.AddField("tId", tId);
        form.AddField("tAvatar", tAvatar);
        form.AddField("tGrado", tGrado);
        form.AddField("tPuntos", tPuntos);
        form.AddField("tComment", tComment);
        // Sends the dropdown's selected index as an integer field.
        form.AddField("tWarnLevel", dpWarn.value);
        form.AddField("tPrchsrId", player.PrchsrCode);
        form.AddField("tMail", inMail.text.Trim());


        UnityEngine.Networking.UnityWebRequest w = new UnityEngine.Networking.UnityWebRequest();
        // The target is the server base URL followed by the comments page path.
        w = UnityEngine.Networking.UnityWebRequest.Post(player.srvUrl + player.srvPagCreateComments, form);
        w.chunkedTransfer = false;
        // The request timeout is floor(timeout + 1) seconds, e.g. 2.5 gives 3, so the polling loop
        // below normally reaches its deadline first.
        w.timeout = Mathf.FloorToInt(player.timeout + 1); // tiempo que wwww.done o isDone está a false 
        w.useHttpContinue = false;

        // retardo para ver como gira imSending
        yield return new WaitForSeconds(0.1f);

        UnityEngine.Networking.UnityWebRequestAsyncOperation wop = w.SendWebRequest();

        // retardo para ver como gira imSending
        yield return new WaitForSeconds(0.1f);

        // Stays true unless a non-empty reply body is seen before the deadline.
        bool estimeout = true;

        // When waitTimeout is on, the loop keeps spinning until the full deadline even after a
        // reply has arrived.
        while (Time.realtimeSinceStartup < timeStart + player.timeout)
        {
            // rot icono
            Vector3 eu = imSending.transform.localEulerAngles;
            eu.z -= velocRotImChking * Time.deltaTime;
            imSending.transform.localEulerAngles = eu;
            // ver si ha finalizado perteneciendo dentro del loop del timeout
            if (wop.isDone && w.isDone && !string.IsNullOrEmpty(w.downloadHandler.text))
            {
                estimeout = false;
                if (player.waitTimeout == false) { break; }            // Muerte prematura del loop
            }
            // WaitForSecondsRealtime(0) resumes on the next frame.
            yield return new WaitForSecondsRealtime(0f);
        }


        imSending.transform.localEulerAngles = Vector3.zero;
        imSending.gameObject.SetActive(false);

        bool qryCreateOk = false;


        if (estimeout == true)
        {
            Debug.Log("Error >> DoSendComments >>  timeout");
            qryCreateOk = false;
        }
        else if (string.IsNullOrEmpty(w.error) == false)
        {                       //definir error negativo
            Debug.Log("Error >> DoSendComments >> " + w.error);
            qryCreateOk = false;
        }
        else
        {

            string qwr = w.downloadHandler.text;
            Debug.Log("DoSendComments >> ret from pag ok >> " + qwr);
            if (string.IsNullOrEmpty(qwr))
            {
                Debug.Log("DoSendComments  >>  respuesta del srvr es nula o vacia ");
                qryCreateOk = false;
            }
            else if (qwr.Length < 3)
            {
                Debug.Log("DoSendComments >>  respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                qryCreateOk = false;
            }
            else
            {
                // The first three characters are the status: "100" or "101" mean success, "000" is
                // a server-side failure, and anything else fails. For example, "101ok" succeeds.
                string qwr2 = qwr.Substring(0, 3);
                switch (qwr2)
                {
                    case "000":
                        Debug.Log("DoSendComments >>  respuesta del srvr >> error  >> comments no se han guardado");
                        qryCreateOk = false;
                        break;

                    case "100":
                    case "101":
                        Debug.Log("DoSendComments   >>  respuesta del srvr >> comments recibidos ok");
                        qryCreateOk = true;
                        break;
                    default:
                        Debug.Log("DoSendComments >>  respuesta del srvr >> no tiene un codigo de respueta correcto: " + qwr2);
                        qryCreateOk = false;
                        break;
                }
            }
        }
        // Success plays clickIrA, and any failure plays queNo.
        player.PlayAudioHud((qryCreateOk == true) ? player.clickIrA : player.queNo); // sonido de ok error
        RectTransform rtShow = qryCreateOk == true ? rtSendOk : rtSendFail;


        // fadein scalando x de 0 a 1
        {
            float duration = timeToFadeInExportOkErr;
            float starttime = Time.time;

            // The banner starts collapsed horizontally and grows in x only.
            rtShow.localScale = new Vector3(0f, 1f, 1f);
            rtShow.gameObject.SetActive(true);
            while (true)
            {
                float ctime = Time.time - starttime;
                if (ctime > duration) { break; }
                float t = ctime / duration;
                // Ease-out sine: at t = 0.5 the factor is sin(π/4), about 0.71, so most of the
                // growth happens early.
                float factor = Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
                rtShow.localScale = new Vector3(factor, 1f, 1f);
                yield return new WaitForSeconds(0f);
            }

        }

        // dejar sobre el panel mesg unos segundos
        yield return new WaitForSeconds(timeToWaitExportOkErr);

        // fadeout scalando x de 1 a 0
        {
            float duration = timeToFadeInExportOkErr;
            float starttime = Time.time;

            while (true)
            {
                float ctime = Time.time - starttime;
                if (ctime > duration) { break; }
                float t = ctime / duration;
                // Mirrors the fade-in with 1 - sin, so at t = 0.5 the width is about 0.29.
                float factor = Mathf.Lerp(0f, 1f, 1f - Mathf.Sin(t * Mathf.PI * 0.5f));
                rtShow.localScale = new Vector3(factor, 1f, 1f);
                yield return new WaitForSeconds(0f);
            }
        }

        // The text is cleared only on success, which keeps it for another try after a failure.
        if (qryCreateOk == true)
        {
            inpComments.text = string.Empty;
        }
        // Restores the hidden state that SendComments prepares before the next send.
        rtPanelSending.gameObject.SetActive(false);

        imSending.gameObject.SetActive(true);
        imSending.transform.localEulerAngles = Vector3.zero;
        rtSendOk.gameObject.SetActive(false);
        rtSendFail.gameObject.SetActive(false);

    }



    // START WEB
    // START WEB

    public void StartWeb()
    {
        // If OpenURL throws, the error sound plays instead of the confirmation sound.
        try
        {
            Application.OpenURL(player.webUrl);
            player.PlayAudioHud(player.clickIrA);
        }
        catch { player.PlayAudioHud(player.queNo); }
    }
    public void StartFacebook()
    {
        try
        {
            Application.OpenURL(player.facebookUrl);
            player.PlayAudioHud(player.clickIrA);
        }
        catch { player.PlayAudioHud(player.queNo); }
    }


    // pongo explicitos para poder combinar ambos toggles !!
    public void TestProChange(bool value)
    {
        // Copies the toggle's own state rather than the value argument.
        player.PlayAudioHud(player.clickIrA);
        player.testpro = tgPro.isOn;
    }

    public void TestEsProChange(bool value)
    {
        player.PlayAudioHud(player.clickIrA);
        player.estestpro = tgEsPro.isOn;
    }

    public void WaitTimeOutChange(bool value)
    {
        player.PlayAudioHud(player.clickIrA);
        player.waitTimeout = tgWaitTimeout.isOn;
    }

    public void SimulQryChange(bool value)
    {
        player.PlayAudioHud(player.clickIrA);
        player.simulaQry = tgSimulQry.isOn;
    }



    public void SldrTimeOutChange(bool value)
    {
        // Takes the slider's value rather than the bool argument, and shows it with one decimal.
        player.timeout = sldrTimeOut.value;
        txValueTimeOut.text = player.timeout.ToString("F1");
    }



    // AUDIO SYS
    // AUDIO SYS
    // AUDIO SYS
    // AUDIO SYS
    // AUDIO SYS

    public void SwitchAudioOnOff()
    {
        player.SetAudio(!player.audioOn);

        // The icon is refreshed from player.audioOn after SetAudio, so it reflects what the player
        // actually stored.
        audioOnOff.sprite = player.audioOn ? spAudioOn : spAudioOff;
    }


    public void SetAudioFondo(float qValue)
    {
        // The argument is overwritten with the slider's current value before it is applied.
        qValue = sliderAudioFondo.value;
        player.SetAudioFondoVolume(qValue);
    }

    public void SetAudioFx(float qValue)
    {
        qValue = sliderAudioFx.value;
        player.SetAudioFxVolume(qValue);
    }

    public void SetAudioHud(float qValue)
    {
        qValue = sliderAudioHud.value;
        player.SetAudioHudVolume(qValue);

    }

    public void ReSetAudio()
    {
        // After resetting the volumes, the sliders are reassigned so they show the player's
        // restored defaults.
        player.ReSetAudioVolumes();

        sliderAudioFondo.value = player.audioFondoVolume;
        sliderAudioFx.value = player.audioFxVolume;
        sliderAudioHud.value = player.audioHudVolume;

        player.PlayAudioHud(player.clickAction);

    }

    public void StoreCfgAudio()
    {
        // Persists the current audio settings through the player.
        player.StoreCfgAudioToDisk();

        player.PlayAudioHud(player.clickIrA);
    }



    // SENSIB SYS
    // SENSIB SYS
    // SENSIB SYS
    // SENSIB SYS
    // SENSIB SYS



    public float GetSlvsSensib()
    {
        // Returns the player's raw overscan, which is the negative of what the slider shows.
        return player.GetOverScan();
    }

    // OnValueChange Slider sensib scrolls
    public void SetScrollsSensib(float qValue)
    {
        qValue = sliderSensibScrolls.value;

        // Every assigned scroll rect gets the same sensitivity.
        for (int ii = 0; ii < mainPanelsScrolls.Length; ii++)
        {
            mainPanelsScrolls[ii].scrollSensitivity = qValue;
        }

        sliderSensibScrollsValue.text = (qValue).ToString("F0");
    }
    public float GetScrollSensib()
    {

        // The first scroll rect stands for all of them, so at least one must be assigned.
        return mainPanelsScrolls[0].scrollSensitivity;
    }

    // OnValueChange Slider system drag
    public void SetSysDragThr(float qValue)
    {
        qValue = sliderSysDragThr.value;

        // The threshold is an integer, so a slider value of 12.7 becomes 12.
        EventSystem.current.pixelDragThreshold = Mathf.FloorToInt(qValue);

        sliderSysDragThrValue.text = (qValue).ToString("F0");
    }

    public int GetSysDragThr()
    {
        return EventSystem.current.pixelDragThreshold;
    }


    public void ReSetSensib()
    {
        // Setting the sliders fires their change handlers, which apply the defaults.
        // DesActivaMarcoOverScan then commits the overscan and hides the frame.
        sliderSensibSlv.value = sensibSlv;
        sliderSensibScrolls.value = sensibScroll;
        sliderSysDragThr.value = sysdragthr;

        DesActivaMarcoOverScan();

        player.PlayAudioHud(player.clickAction);
    }

    public void StoreCfSensib()
    {
        // Persists the current sensitivity settings through the player.
        player.StoreCfgSensibToDisk();

        player.PlayAudioHud(player.clickIrA);
    }

    /// <summary>
    /// Applies values straight to the player, the scroll rects and the EventSystem without touching
    /// the sliders. sensib_slv goes to SetOverScan unchanged, unlike the slider paths that negate
    /// it.
    /// </summary>
    public void SetSensibs(float sensib_slv, float sensib_scrolls, int sysdrag)
    {
        player.SetOverScan(sensib_slv);

        for (int ii = 0; ii < mainPanelsScrolls.Length; ii++)
        {
            mainPanelsScrolls[ii].scrollSensitivity = sensib_scrolls;
        }

        EventSystem.current.pixelDragThreshold = sysdrag;
    }


    // OnValueChange Slider Overscan en drag
    public void SldrOverScanDrag()
    {
        float swi = sliderSensibSlv.value;
        // The value is negated back into the player's sign convention before being stored.
        player.SetOverScan(-swi);

        sliderSensibSlvValue.text = (swi).ToString("F0");

        rtOverScanChkr.gameObject.SetActive(true);
        // Relative to its anchors, the preview frame moves out by oversacnW horizontally and
        // overscanH vertically on each side, so negative values inset it.
        rtOverScanChkr.offsetMin = new Vector2(-player.oversacnW, -player.overscanH);
        rtOverScanChkr.offsetMax = new Vector2(player.oversacnW, player.overscanH);

    }

    // OnValueChange Slider Overscan al mover value con Inspector
    public void SetSlvsSensibOLD(float qValue)
    {
        qValue = sliderSensibSlv.value;

        // Applies the slider value in the same way as SldrOverScanDrag.
        player.SetOverScan(-qValue);

        sliderSensibSlvValue.text = (qValue).ToString("F0");

        rtOverScanChkr.gameObject.SetActive(true);
        rtOverScanChkr.offsetMin = new Vector2(-player.oversacnW, -player.overscanH);
        rtOverScanChkr.offsetMax = new Vector2(player.oversacnW, player.overscanH);

    }

    // Activar marco en pointerDown OnDrag sin onValueChange
    public void ActivaMarcoOverScan()
    {
        // Shows the frame at the current overscan without changing any value.
        rtOverScanChkr.gameObject.SetActive(true);
        rtOverScanChkr.offsetMin = new Vector2(-player.oversacnW, -player.overscanH);
        rtOverScanChkr.offsetMax = new Vector2(player.oversacnW, player.overscanH);
    }

    // Desactivar marco en pointerUp EndDrag
    public void DesActivaMarcoOverScan()
    {
        float swi = sliderSensibSlv.value;
        // At the end of a drag the final value goes through SetOverScanUpdate rather than
        // SetOverScan, and then the preview frame is hidden.
        player.SetOverScanUpdate(-swi);

        rtOverScanChkr.gameObject.SetActive(false);
    }

    // reset bg
    public void ReSetSensibBG()
    {
        // Applies the defaults directly without moving the sliders, negating sensibSlv just as the
        // slider paths do.
        player.SetOverScan(-sensibSlv);

        for (int ii = 0; ii < mainPanelsScrolls.Length; ii++)
        {
            mainPanelsScrolls[ii].scrollSensitivity = sensibScroll;
        }

        EventSystem.current.pixelDragThreshold = sysdragthr;
    }
}
