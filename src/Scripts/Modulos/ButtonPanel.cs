/*
 * Opens and closes a pop-up window (winPanel) tied to a side button. It animates the window either
 * by growing its Image fill or by scaling its RectTransform, fades an optional background image
 * with the same factor, and recolors the button image between colorOn and colorOff. ShowPanel,
 * Close, CloseWithAudio and SwitchPanel all treat winPanel.activeSelf as "open", close every panel
 * in panelSecs and stop running animations before starting a new one. The opening coroutines
 * activate winPanel at once, but the closing coroutines deactivate it only when they finish, so
 * the panel counts as open for the whole fade-out. With isMenuApp set, the player is told through
 * ExternalMenuLat when the panel opens or closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//============================================================
//
//	Panel que se despliega debajo del botón asociado 
//
//============================================================
public class ButtonPanel : IpopUp
{
    public naveCtrlr player;
    public bool isMenuApp;
    public GameObject winPanel;         // La ventana con los botones del btPanel
    public PgSupervisor pageSupervisor;

    /// <summary>
    /// Axes that grow from 0 to full size in the scale animation; an axis left false stays at scale
    /// 1 while animating, although the close animation ends by setting both axes to 0.
    /// </summary>
    public bool scaleX = true, scaleY = true;
    public bool animScale;
    /// <summary>
    /// When true the scale animations take their factor from acOpen and acClose instead of the sine
    /// and cosine ease; the fill animations ignore this flag.
    /// </summary>
    public bool animUseCurves;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.Linear(0, 1, 1, 0);

    /// <summary>
    /// Sub-panels that are closed each time this panel opens or closes.
    /// </summary>
    public ButtonPanel[] panelSecs;

    [Space(10)]     // Separa colors de control
    public float timeToFadeIn = 0.25f;
    public float timeToFadeOut = 0.25f;
    public Color colorOn = Color.grey;
    public Color colorOff = Color.yellow;

    public Image buttonImage;           // OJO: Hijo del PopBtPanel que se ilumina al pulsar, aunque deberia ser padre

    public cpitCtrlr cpit;
    public bool keepColor;
    
    public float fondoOffAlpha = 0f;    // Alpha del fondo cuando la animación comienza
    public float fondoOnAlpha = 1f;     // Alpha del fondo cuando la animación termina
    public Image panelImage;
    /// <summary>
    /// Optional background whose alpha follows the same factor as the panel animation, ending at 1
    /// after opening and 0 after closing.
    /// </summary>
    public Image fondoImage;

    // ButtonPanel iniciado por botón lateral
    [ContextMenu("Inic Button Panel")]
    void Inic()
    {
        // Run from the inspector context menu; with no child there is no button image to take, so
        // nothing is set up.
        if (transform.childCount < 1) return;

        buttonImage = transform.GetChild(0).GetComponent<Image>();

        // Climbs to the root of the hierarchy and looks for cpitCtrlr on that root only; if found,
        // the button colors are copied from it, otherwise the inspector values stay.
        Transform tParent = transform.parent;
        while (tParent != null)
        {
            if (tParent.parent == null)
            {
                cpit = tParent.GetComponent<cpitCtrlr>();
                break;
            }
            tParent = tParent.parent;
        }
        if (cpit != null)
        {
            colorOn = cpit.colorButtonVarOn;
            colorOff = cpit.colorButtonVarOff;
        }
        panelImage = winPanel.GetComponent<Image>();
    }

    // Llamado por el botón lateral asociado
    public void ShowPanel(bool on)
    {
        // The page supervisor is cleaned on every call, before the winPanel check, so even a call
        // that changes nothing clears the page.
        if (pageSupervisor != null)
        {
            pageSupervisor.Clean();
        }
        if (winPanel == null) return;

        if (on)
        {
            // With keepColor the button's current color is saved as colorOff before colorOn
            // replaces it, so closing restores that color instead of the configured one.
            if (keepColor && buttonImage != null)
            {
                colorOff = buttonImage.color;
            }
            // Close other panelSecs
            if (panelSecs != null)
            {
                // Sub-panels are closed before the already-open check, so asking to open an open
                // panel still closes its sub-panels.
                for (int i = 0; i < panelSecs.Length; i++)
                {
                    panelSecs[i].Close();
                }
            }
            // If open do nothing
            if (winPanel.activeSelf) return;

            // Reaching here the panel is inactive; during a close animation winPanel is still
            // active, so an open request then returns above and the panel still ends up closed.
            if (isMenuApp)
            {
                player.ExternalMenuLat(true);
            }
            StopAllCoroutines();
            if (animScale)
            {
                // Scale mode shows the panel fully filled and grows it on the chosen axes; fill
                // mode grows its Image fill from 0.
                StartCoroutine(DoScalenImage(winPanel, panelImage, timeToFadeIn));   // Scale y colores
            }
            else
            {
                StartCoroutine(DoFillInImage(winPanel, panelImage, timeToFadeIn));   // Scale y colores
            }
            if (buttonImage != null)
            {
                buttonImage.color = colorOn;
            }
        }
        else
        {
            // If aready close do nothing
            if (!winPanel.activeSelf) return;
            // Closing cascades to sub-panels only when this panel is open; an inactive panel
            // returns above without touching them.
            if (panelSecs != null)
            {
                for (int i = 0; i < panelSecs.Length; i++)
                {
                    panelSecs[i].Close();
                }
            }
            if (isMenuApp)
            {
                player.ExternalMenuLat(false);
            }

            // Stops a fade-in that may still be running so it does not keep writing fill, scale or
            // alpha alongside the fade-out.
            StopAllCoroutines();

            if (animScale)
            {
                StartCoroutine(DoScalelOutImage(winPanel, panelImage, timeToFadeOut));  // Scale y colores
            }
            else
            {
                StartCoroutine(DoFillOutImage(winPanel, panelImage, timeToFadeOut));   // Scale y colores
            }
            if (buttonImage != null)
            {
                buttonImage.color = colorOff;
            }
        }
    }

    // Lamada por este panel abierto para cerrar abierto
    public override void Close()
    {
        // Unlike ShowPanel(false), the player is notified before the open check, so
        // ExternalMenuLat(false) is called even when the panel is already closed.
        if (isMenuApp)
        {
            player.ExternalMenuLat(false);
        }
        if (winPanel == null) return;

        // If aready close do nothing
        if (!winPanel.activeSelf) return;

        // Cierra los subpaneles
        if (panelSecs != null)
        {
            for (int i = 0; i < panelSecs.Length; i++)
            {
                panelSecs[i].Close();
            }
        }
        StopAllCoroutines();

        if (animScale)
        {
            StartCoroutine(DoScalelOutImage(winPanel, panelImage, timeToFadeOut));   // Scale y colores
        }
        else
        {
            StartCoroutine(DoFillOutImage(winPanel, panelImage, timeToFadeOut));    // fill y colores
        }
        if (buttonImage != null)
        {
            buttonImage.color = colorOff;
        }
    }
    
    /// <summary>
    /// Same closing sequence as Close, plus a click sound through the player, played only when the
    /// panel was open.
    /// </summary>
    public void CloseWithAudio()
    {
        if (isMenuApp)
        {
            player.ExternalMenuLat(false);
        }
        if (winPanel == null) return;

        // If aready close do nothing
        if (!winPanel.activeSelf) return;
        
        if (panelSecs != null)
        {
            for (int i = 0; i < panelSecs.Length; i++)
            {
                panelSecs[i].Close();
            }
        }
        if (player != null)
        {
            player.PlayAudioHud(player.click);
        }
        StopAllCoroutines();

        if (animScale)
        {
            StartCoroutine(DoScalelOutImage(winPanel, panelImage, timeToFadeOut));   // Scale y colores
        }
        else
        {
            StartCoroutine(DoFillOutImage(winPanel, panelImage, timeToFadeOut));    // fill y colores
        }

        if (buttonImage != null)
        {
            buttonImage.color = colorOff;
        }
    }

    public void SwitchPanel()
    {
        if (winPanel == null) return;

        // Toggles by activeSelf, so a toggle during a fade-out counts as open and closes again,
        // restarting the fade-out from full fill.
        if (winPanel.activeSelf)
        {
            ShowPanel(false);
        }
        else
        {
            ShowPanel(true);
        }
    }

    // OnPointerDown es intarceptada en ButtonWinCanCtrlr, ToggleButton o en ButtonLatCtrlr 
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    // FillIn de la imagen
    IEnumerator DoFillInImage(GameObject panel, Image img, float timeToFill)
    {
        float fillamount = 0f;
        panel.SetActive(true);
        img.fillAmount = fillamount;
        float duration = timeToFill;
        float starttime = Time.time;
        Color qc = Color.white;
        if (fondoImage != null)
        {
            qc = fondoImage.color;
        }
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime / duration;
            // sin(t·π/2) rises fast and slows near the end: at half the duration the fill is
            // sin(π/4) ≈ 0.71; Mathf.Lerp(0, 1, x) only clamps x to 0..1.
            float factor = Mathf.Lerp(0f,1f,Mathf.Sin(t * Mathf.PI * 0.5f));
            img.fillAmount = factor;
            if (fondoImage != null)
            {
                qc.a = factor;
                fondoImage.color = qc;
            }
            // WaitForSeconds(0) resumes on a later frame, so the loop advances once per frame.
            yield return new WaitForSeconds(0f);
        }
        // The loop exits as soon as elapsed time passes the duration, without writing that last
        // frame, so the end values are set here to land exactly on full.
        img.fillAmount = 1f;
        if (fondoImage != null)
        {
            qc.a = 1f;
            fondoImage.color = qc;
        }
    }

    // FillIn de la imagen centrado
    IEnumerator DoScalenImage(GameObject panel, Image img, float timeToFill)
    {
        float fillamount = 1f;
        panel.SetActive(true);
        img.fillAmount = fillamount;
        float duration = timeToFill;
        float starttime = Time.time;
        RectTransform rt = panel.GetComponent<RectTransform>();
        // Enabled axes start collapsed at 0 and disabled ones stay at 1, so with only scaleY the
        // panel unfolds vertically at full width.
        float scX = scaleX ? 0f : 1f;
        float scY = scaleY ? 0f : 1f;
        rt.localScale = new Vector3(scX, scY, 1f);

        Color qc = Color.white;
        if (fondoImage != null)
        {
            qc = fondoImage.color;
        }

        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime / duration;
            // Curve values are applied to scale and alpha unclamped, so a curve going outside 0..1
            // overshoots, while the sine path is clamped by Lerp.
            float factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
            if (fondoImage != null)
            {
                qc.a = factor;
                fondoImage.color = qc;
            }
            yield return new WaitForSeconds(0f);
        }
        img.fillAmount = 1f;
        // The final state forces full size on both axes whatever scaleX and scaleY are.
        rt.localScale = new Vector3(1f, 1f, 1f);
        if (fondoImage != null)
        {
            qc.a = 1f;
            fondoImage.color = qc; ;
        }
    }

    // FilltOut de la imagen
    IEnumerator DoFillOutImage(GameObject panel, Image img, float timeToFill)
    {
        float fillamount = 1f;
        img.fillAmount = fillamount;
        float duration = timeToFill;
        float starttime = Time.time;
        Color qc = Color.white;
        if (fondoImage != null)
        {
            qc = fondoImage.color;
        }
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime / duration;
            // cos(t·π/2) falls slowly at first and fast at the end; at half the duration the fill
            // is still about 0.71.
            float factor = Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
            img.fillAmount = factor;
            if (fondoImage != null)
            {
                qc.a = factor;
                fondoImage.color = qc; ;
            }
            yield return new WaitForSeconds(0f);
        }
        img.fillAmount = 0f;
        if (fondoImage != null)
        {
            qc.a = 0f;
            fondoImage.color = qc;
        }
        // The panel stays active for the whole fade-out and is deactivated only here, so stopping
        // this coroutine early leaves it active and partly filled.
        panel.SetActive(false);
    }

    // FilltOut de la imagen centrado
    IEnumerator DoScalelOutImage(GameObject panel, Image img, float timeToFill)
    {
        float fillamount = 1f;
        img.fillAmount = fillamount;
        RectTransform rt = panel.GetComponent<RectTransform>();
        rt.localScale = new Vector3(1f, 1f, 1f);
        float duration = timeToFill;
        float starttime = Time.time;
        Color qc = Color.white;
        if (fondoImage != null)
        {
            qc = fondoImage.color;
        }
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime / duration;
            // The default acClose is a linear ramp from 1 to 0, so with curves enabled the shrink
            // is linear unless the curve is edited.
            float factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(scaleX ? factor : 1f,scaleY ? factor : 1f, 1f);
            if (fondoImage != null)
            {
                qc.a = factor;
                fondoImage.color = qc;
            }
            yield return new WaitForSeconds(0f);
        }

        // Fill is restored to 1 and scale left at 0 on both axes; DoScalenImage sets its own
        // starting scale, so this collapsed state does not carry into the next scale opening.
        img.fillAmount = 1f;
        rt.localScale = new Vector3(0f, 0f, 1f);
        if (fondoImage != null)
        {
            qc.a = 0f;
            fondoImage.color = qc;
        }
        panel.SetActive(false);
    }
}
