/*
 * Runs a promo-code popup with four sub-panels: a request, a VR request, a success message showing
 * a golden count, and an error with one visible message. It sizes the container to the frame and
 * opens or closes it with scale coroutines. When the promo controller layer is inactive, it stores
 * the open arguments in pnlCtrlr and asks the player to show page pagStore; the stored callback
 * points back to Activar, which then opens the panel. As an IDpSource it receives dpad input
 * through dpaNavigation. That method moves ixSelectableActual through parallel arrays of
 * selectables, types and movement links, and selects the result on the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Panel_Promos : MonoBehaviour, IDpSource
{
    /// <summary>
    /// Supplies orientation, overscan, HUD audio, dpad input and the dpad-mode flags read
    /// throughout the panel.
    /// </summary>
    public naveCtrlr player;

    [Space(10)]
    public int pagStore = 3; //pagina en el panel de promocode para permitir panelSalir

    [Header("PANELS")]
    public RectTransform rtPromoRequest;
    public RectTransform rtPromoOk;
    /// <summary>
    /// Filled with the goldens count given to ShowPromoOk.
    /// </summary>
    public Text txPromoOkNumGoldens;
    public RectTransform rtPromoRequestVR;
    public RectTransform rtPromoErr;
    /// <summary>
    /// Parallel to sPromoCodErr by index. When the error string equals sPromoCodErr[i],
    /// rtPromoCodErr[i] is the only message shown; any unmatched string shows index 0.
    /// </summary>
    public RectTransform[] rtPromoCodErr;
    public string[] sPromoCodErr;


    [Space(20)]
    public PnlCtrlAdv pnlCtrlr;
    public RectTransform rtPanel, rtPnlContainer;
    public RectTransform rtPanelMarco;
    public RectTransform rtPanelApp;
    /// <summary>
    /// A negative value makes SetCntnrSize derive the limit from the layout instead of using a
    /// fixed cap.
    /// </summary>
    public float maxPanelWidth = 700;
    /// <summary>
    /// Subtracted once from the width and also used as the top and bottom inset of rtPanel.
    /// </summary>
    public float panelMargins = 4;
    /// <summary>
    /// Axes with these flags off keep scale 1 during both animations.
    /// </summary>
    public bool scaleX = true;
    public bool scaleY = true;
    [Space(10)]
    public bool animUseCurves = true;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);   //curva de apertura animada
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);   //curva de cierre animada
    public float timeAnim = 0.4f;
    public float timeAnimOff = 0.3f;
    public float timeWaitPromoOkToClose = 1f;

    [Space(30), Header("DPAD")]
    public PnlCtrlAdv pnlDpaCtrlr;
    /// <summary>
    /// Name under which this panel registers itself with pnlDpaCtrlr in EnableDp.
    /// </summary>
    public string selectablePpal;
    /// <summary>
    /// When assigned, an exit triggers a submit event on this selectable; otherwise the container
    /// is simply deactivated.
    /// </summary>
    public Selectable exitSelectable;
    [Space(10)]
    public Selectable[] selectables;
    public string[] seelctTypes;
    public SelMovTo[] selectMovs;
    /// <summary>
    /// Used as the starting selection only when it lies inside selectables; otherwise 0 is used.
    /// </summary>
    public int ixInic;
    [Space(10)]
    public bool exitOnTop = false; //permitir salida por arriba
    public bool exitOnBot = false; //permitir salida por abajo
    public bool exitOnLeft = false; //permitir salida por izquierda
    public bool exitOnRight = false;//permitir salida por derecha
    /// <summary>
    /// Applies only to index stepping. On: stepping past either end wraps to the other end. Off: it
    /// stays clamped at the end.
    /// </summary>
    public bool wrapMovAuto = true;//desplasarse al final-ppio de los selecctables, cuando no se define conexion


    [Space(20)]
    public int ixSelectableActual = -1;




    public void ReCalcScreenPos()
    {
        // The container is resized only while the panel is active in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            SetCntnrSize();
        }
    }

    private void SetCntnrSize()
    {
        // The width comes from the frame, is capped, and loses panelMargins. The rest of the app
        // width is split equally left and right. Example: frame 900, cap 700, margins 4, app 1000
        // gives w = 696, so the left and right offsets are 152 and the top and bottom offsets are
        // 4.
        float w = rtPanelMarco.rect.width;

        float maxW = maxPanelWidth;
        if (maxW < 0)
        {
            // In vertical mode the frame width itself is the cap, so no reduction happens.
            if (player.isVertical)
            {
                maxW = w;
            }
            else
            {
                // Example: app width 1280, controller margin 40, overscan 20 gives maxW = 1280 - 2
                // × 60 = 1160.
                float totalMargenExp_H = pnlCtrlr.panelMarginX_horExp_aplicado + player.oversacnW;
                maxW = rtPanelApp.rect.width - totalMargenExp_H * 2;
            }
        }

        if (w > maxW) w = maxW;

        w -= panelMargins;

        float mrg = (rtPanelApp.rect.width - w) * 0.5f;
        rtPanel.offsetMin = new Vector2(mrg, panelMargins); //x=left, y=bottom
        rtPanel.offsetMax = new Vector2(-mrg, -panelMargins); //x=-right, y=-top
    }



    //---
    public void Activar(bool on, float delay = 0f, System.Action OnEnd = null)
    {
        if (on)
        {
            // Nothing is shown here. The arguments wait in pnlCtrlr until the page activation runs
            // the stored callback, which is this method, with the layer active.
            if (!pnlCtrlr.gameObject.activeInHierarchy)
            { //se debe salir deseactivado antes de activar por si la capa adv esta inactiva

                //activa mediante el controldador global de paneles
                pnlCtrlr.activar_callback = Activar;
                pnlCtrlr.activar_on = on;
                pnlCtrlr.activatr_delay = delay;
                pnlCtrlr.activar_OnEnd = OnEnd;

                //activa en el pnlCtrl de adv (se activa la pag correcta y se llama a Activar que es esta funcion )
                player.ActiveAdvPag(pagStore);
                return;
            }

            // Sizing happens before the container becomes visible, so the scale-in starts from the
            // final layout.
            SetCntnrSize();

            rtPnlContainer.gameObject.SetActive(true);

            // OnEnd runs only after the scale-in finishes. The dpad setup below does not wait for
            // it.
            StartCoroutine(DoScaleInPanel(rtPnlContainer, timeAnim, delay, OnEnd));

            player.PlayAudioHud(player.popupOn);

            //dpad
            EnableDp();
            // The selection itself happens a frame later in WaitAndSelect.
            InicDp();
        }
        else
        {
            if (rtPnlContainer.gameObject.activeInHierarchy)
            {
                // StopAllCoroutines stops every coroutine on this component, including a pending
                // scale-in, a delayed close from ShowPromoOk and WaitAndSelect.
                StopAllCoroutines();
                StartCoroutine(DoScaleOutnPanel(rtPnlContainer, timeAnimOff, delay, true, OnEnd));
            }
            else
            {
                // On this path the container is only deactivated, and OnEnd is not called.
                Close();
            }

            player.PlayAudioHud(player.popupOff);
        }


    }

    public void BtClose()
    {
        // Same close as Activar(false) but without delay, callback or close sound.
        if (rtPnlContainer.gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            StartCoroutine(DoScaleOutnPanel(rtPnlContainer, timeAnimOff, 0, true));
        }
        else
        {
            Close();
        }
    }


    //--

    void ClosePanels()
    {
        // Hides all four sub-panels so each Show method leaves exactly one visible. The individual
        // error messages are handled in ShowPromoFail.
        rtPromoRequest.gameObject.SetActive(false);
        rtPromoOk.gameObject.SetActive(false);
        rtPromoRequestVR.gameObject.SetActive(false);
        rtPromoErr.gameObject.SetActive(false);
    }

    public void ShowPromoRequest()
    {
        ClosePanels();

        rtPromoRequest.gameObject.SetActive(true);

        // If the whole panel is inactive, Activar opens it and scales the container. If it is
        // already open, only this sub-panel scales in.
        if (!gameObject.activeInHierarchy)
        {
            Activar(true);
        }
        else
        {
            StartCoroutine(DoScaleInPanel(rtPromoRequest, timeAnim));
        }
    }

    public void ShowPromoVrRequest(float delay = 0f)
    {
        Debug.Log("ShowPromoVrRequest");

        ClosePanels();

        rtPromoRequestVR.gameObject.SetActive(true);

        if (!gameObject.activeInHierarchy)
        {
            // The delay is forwarded on both paths, so the sub-panel appears after it either way.
            Activar(true, delay);
        }
        else
        {
            StartCoroutine(DoScaleInPanel(rtPromoRequestVR, timeAnim, delay));
        }
    }


    public void ShowPromoOk(int goldens, bool desactivAll = false)
    {
        ClosePanels();

        rtPromoOk.gameObject.SetActive(true);

        txPromoOkNumGoldens.text = goldens.ToString();

        player.PlayAudioHud(player.clickAction);

        if (!gameObject.activeInHierarchy)
        {
            Activar(true);
        }
        else
        {
            StartCoroutine(DoScaleInPanel(rtPromoOk, timeAnim));
        }

        // Runs alongside the scale-in. It waits timeWaitPromoOkToClose (1 s by default), then
        // shrinks the container over timeAnimOff and deactivates it.
        if (desactivAll)
        {
            StartCoroutine(DoScaleOutnPanel(rtPnlContainer, timeAnimOff, timeWaitPromoOkToClose, true));
        }

    }


    

    public void ShowPromoFail(string lastErrPromoFail)
    {
        ClosePanels();

        rtPromoErr.gameObject.SetActive(true);
        player.PlayAudioHud(player.queNo);


        int ixErr = PromoErrToCodErr(lastErrPromoFail);

        // Shows only the message whose index matches. Every other entry, including the fallback at
        // 0 when ixErr is not 0, is hidden.
        int lenErrs = (rtPromoCodErr!=null) ? rtPromoCodErr.Length : 0;
        for (int i = 0; i < lenErrs; i++)
        {
            rtPromoCodErr[i].gameObject.SetActive( i == ixErr);
        }

        if (!gameObject.activeInHierarchy)
        {
            Activar(true);
        }
        else
        {
            StartCoroutine(DoScaleInPanel(rtPromoErr, timeAnim));
        }

    }

    int PromoErrToCodErr(string lastErrPromoFail)
    {
        // Does a linear search using exact, case-sensitive string equality, and the first
        // duplicate wins. A null array or no match returns 0. Example: an input equal to
        // sPromoCodErr[2] returns 2.
        int lenErrs = (sPromoCodErr != null) ? sPromoCodErr.Length : 0;
        for (int i = 0; i < lenErrs; i++)
        {
            if (sPromoCodErr[i] == lastErrPromoFail)
                return i;
        }
        return 0;
    }







    //--
    void EnableDp()
    {
        // Registers this panel under selectablePpal so pnlDpaCtrlr routes dpad input to
        // dpaNavigation.
        pnlDpaCtrlr.ExternalFormActiv(selectablePpal, this);
    }

    void InicDp()
    {
        // Clears the position first so DpaIxFirstInPage decides the start, not any earlier
        // selection.
        ResetDp();

        ixSelectableActual = DpaIxFirstInPage();

        StartCoroutine(WaitAndSelect(ixSelectableActual));
    }

    IEnumerator WaitAndSelect(int ixSel)
    {
        // Yields once so the selection happens a frame later, after activation. It then selects
        // whatever ixSelectableActual holds when it resumes.
        yield return new WaitForSeconds(0);
        DpaSelect(ixSelectableActual);
    }

    void ResetDp()
    {
        ixSelectableActual = -1;
    }

    int DpaIxFirstInPage()
    {
        //devuelve el indice del selectable que debe estar seleccion al inicializa/calcula
        int lenSelectables = (selectables != null) ? selectables.Length : 0;
        // With an empty or null selectables array this falls through to 0.
        if (ixInic >= 0 && ixInic < lenSelectables)
            return ixInic; //ixInic es el indice del selectable que debe estar seleccionado al entrar en esta pag

        return 0; //por defecto es el botón que hay que seleccionar al iniciar la pagina
    }



    void DpaSelect(int ix)
    {
        int lenSelectables = (selectables != null) ? selectables.Length : 0;
        // Selection only happens in dpad mode, and only when the current position lies inside
        // selectables. Every caller passes ixSelectableActual as ix.
        if ((ixSelectableActual >= 0) && (ixSelectableActual < lenSelectables) && player.modeDpad)
        {
            selectables[ix].Select();
        }
    }

    bool IsSelectableActivo(int ixSel)
    {
        int leng = (selectables != null) ? selectables.Length : 0;

        // Counts as active when the object is active in the hierarchy and interactable. The "but"
        // type also needs its Button component enabled. The checks read the entry at
        // ixSelectableActual, which every caller passes as ixSel.
        if ((ixSel >= 0) && (ixSel < leng))
        {
            if (seelctTypes[ixSelectableActual] == "but")
            {
                if ((selectables[ixSelectableActual].gameObject.activeInHierarchy) && (selectables[ixSelectableActual].GetComponent<Button>().enabled) && (selectables[ixSelectableActual].IsInteractable()))
                    return true;
            }
            else
            {
                if ((selectables[ixSelectableActual].gameObject.activeInHierarchy) && (selectables[ixSelectableActual].IsInteractable()))
                    return true;
            }

        }
        return false;
    }



    

    public void ExternalSelectBut(string qSelectableName)
    {
        // Any external selection turns off player.dpaNavApp, even when no selectable matches the
        // name.
        if (player.dpaNavApp)
            player.dpaNavApp = false;



        int len = selectables != null ? selectables.Length : 0;
        for (int j = 0; j < len; j++)
        {
            // The first non-null selectable with that exact name is taken. The position is cleared
            // before the jump unless the entry's type is "popForm".
            if ((selectables[j] != null) && (selectables[j].name == qSelectableName))
            {
                if (seelctTypes[j] != "popForm") ResetDp();
                ixSelectableActual = j;
                DpaSelect(ixSelectableActual);

                break;
            }
        }
    }



    //---
    void DoExit()
    {
        // Exiting either submits exitSelectable, letting its handler decide, or just hides the
        // container.
        if (exitSelectable)
            ExecuteEvents.Execute(exitSelectable.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        else
            Close();
    }

    public void Show()
    {
        // Unlike Activar, this shows the container without sizing, animation or sound.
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


    public void dpaNavigation()
    {
        // player.DpaInput codes: 99 means no input, 0 means back, 1 to 4 mean left, right, up and
        // down, and 5 means submit. The sign is dropped, so -3 is treated as 3.
        int ret = player.DpaInput();

        if (ret == 99)
            return; //no ha pulsado izda, dcha, arriba o abajo en teclado o dpad --> no hacer más

        if (ret < 0) ret = -ret; //value unsigned


        // After back runs DoExit, execution continues. Since 0 matches no direction branch, only
        // the first-selection step below can still run.
        if (ret == 0) //back/esc
        {
            DoExit();
        }

        int lenSelectables = (selectables != null) ? selectables.Length : 0;
        if (lenSelectables == 0) return; //no hay selectables --> no hacer más

        //iniciar indice inicial para movimiento.
        if ((ixSelectableActual < 0) || (ixSelectableActual >= lenSelectables))
        {
            ixSelectableActual = DpaIxFirstInPage();
            if (player.modeDpad) DpaSelect(ixSelectableActual);
            return; //no se ha seleccionado ningún item aún --> return para esperar a la siguiente llamada
        }


        //------------ ret 1 (LEFT)
        int lenSelectMov = (selectMovs != null) ? selectMovs.Length : 0;
        // Tries up to lenSelectables steps, stopping at the first active item. Example: three
        // selectables, no selectMovs, position 0, wrapMovAuto on and exitOnLeft off gives -1,
        // which wraps to 2. If item 2 is inactive, the next step goes to 1. If no item is active,
        // the last position reached is selected anyway.
        if (ret == 1) //leftAxis
        {
            player.PlayAudioHud(player.click);

            int qVeces = lenSelectables;
            for (int q = 0; q < qVeces; q++)
            {
                if ((ixSelectableActual >= 0) && (ixSelectableActual < lenSelectMov))
                {
                    // A defined link wins over index stepping, and -1 closes the panel even when
                    // exitOnLeft is off.
                    int selClicked = selectMovs[ixSelectableActual].lf;

                    if (selClicked == -1)
                    {
                        DoExit(); //esta fuera de la pág. hay que cerrar panel y continuar.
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
                            DoExit(); //esta fuera de la pág. hay que cerrar panel y continuar.
                            return;
                        }
                        ixSelectableActual = (wrapMovAuto) ? lenSelectables - 1 : 0; //llega al final por la izda --> vuelve a enpezar por la dcha
                    }
                }


                if (IsSelectableActivo(ixSelectableActual))
                    break;
            }

            DpaSelect(ixSelectableActual);
        }


        //------------ ret 2 (RIGHT)
        if (ret == 2) //rightAxis
        {
            player.PlayAudioHud(player.click);

            int qVeces = lenSelectables;
            for (int q = 0; q < qVeces; q++)
            {
                if ((ixSelectableActual >= 0) && (ixSelectableActual < lenSelectMov))
                {
                    int selClicked = selectMovs[ixSelectableActual].ri;

                    if (selClicked == -1)
                    {
                        DoExit(); //esta fuera de la pág. hay que cerrar panel y continuar.
                        return;
                    }
                    else ixSelectableActual = selectMovs[ixSelectableActual].ri;
                }
                else
                {
                    ixSelectableActual++;
                    if (ixSelectableActual > lenSelectables - 1)
                    {
                        if (exitOnRight)
                        {
                            DoExit(); //esta fuera de la pág. hay que cerrar panel y continuar.
                            return;
                        }
                        ixSelectableActual = (wrapMovAuto) ? 0 : lenSelectables - 1; //llega al final por dcha --> vuelve a empezar por la izquierda
                    }
                }


                if (IsSelectableActivo(ixSelectableActual))
                    break;
            }

            DpaSelect(ixSelectableActual);
        }


        //------------ ret 3 (UP)
        if (ret == 3) //upAxis
        {
            player.PlayAudioHud(player.click);

            int qVeces = 16;
            for (int q = 0; q < qVeces; q++)
            {
                if ((ixSelectableActual >= 0) && (ixSelectableActual < lenSelectMov))
                {
                    int selClicked = selectMovs[ixSelectableActual].up;

                    if (selClicked == -1)
                    {
                        DoExit(); //esta fuera de la pág. hay que cerrar panel y continuar.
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
                            DoExit(); //esta fuera de la pág. hay que cerrar panel y continuar.
                            return;
                        }
                        ixSelectableActual = (wrapMovAuto) ? lenSelectables - 1 : 0; //llega al final por arriba --> vuelve a enpezar por abajo
                    }
                }


                if (IsSelectableActivo(ixSelectableActual))
                    break;
            }

            DpaSelect(ixSelectableActual);
        }


        //------------ ret 4 (DOWN)
        if (ret == 4) //downAxis
        {
            player.PlayAudioHud(player.click);

            int qVeces = lenSelectables;
            for (int q = 0; q < qVeces; q++)
            {
                if ((ixSelectableActual >= 0) && (ixSelectableActual < lenSelectMov))
                {
                    int selClicked = selectMovs[ixSelectableActual].dn;

                    if (selClicked == -1)
                    {
                        DoExit(); //esta fuera de la pág. hay que cerrar panel y continuar.
                        return;
                    }
                    else ixSelectableActual = selectMovs[ixSelectableActual].dn;
                }
                else
                {
                    ixSelectableActual++;
                    if (ixSelectableActual > lenSelectables - 1)
                    {
                        if (exitOnBot)
                        {
                            DoExit(); //esta fuera de la pág. hay que cerrar panel y continuar.
                            return;
                        }
                        ixSelectableActual = (wrapMovAuto) ? 0 : lenSelectables - 1; //llega al final por abajo --> vuelve a empezar por arriba
                    }
                }

                if (IsSelectableActivo(ixSelectableActual))
                    break;
            }

            DpaSelect(ixSelectableActual);
        }


        //------------ ret 5 (BUT/ENTER)
        if (ret == 5) //triggerUse
        {

            player.PlayAudioHud(player.click);

            if ((ixSelectableActual < 0) || (ixSelectableActual >= lenSelectables))
            {
                ixSelectableActual = DpaIxFirstInPage();
            }



            if ((ixSelectableActual >= 0) && (ixSelectableActual < lenSelectables))
            {
                //si no hay nada seleccionado en EventSystem.current -> activar el seleccionado por cula
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    DpaSelect(ixSelectableActual);
                }
                else if (EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject)//en caso de entrar en selct el submitHandler
                {
                    if ((ixSelectableActual >= 0 && (ixSelectableActual < lenSelectables)) && (seelctTypes[ixSelectableActual] == "but"))
                    {
                        // ResetDp sets the position to -1, so it is saved and restored. The
                        // submitted button stays the current position while its handler runs.
                        int ixSelecto = ixSelectableActual;
                        ResetDp();
                        ixSelectableActual = ixSelecto;
                        ExecuteEvents.Execute(selectables[ixSelecto].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                    }
                }
                else // si no es el objeto seleccionado, seleccionarlo
                {
                    Debug.Log(" return  en selectable que no es el activo");
                    DpaSelect(ixSelectableActual);
                }


            }

        }





    }
















    //----
    IEnumerator DoScaleInPanel(RectTransform rt, float timeToFill, float delay = 0f, System.Action OnEnd = null)
    {
        // Waits the optional delay, activates the object, starts the animated axes at 0, then
        // eases them to 1 using acOpen or a sine ease-out. Example without curves: at t = 0.5 the
        // factor is sin(π/4) ≈ 0.707. The scale is forced to exactly 1 before OnEnd, because the
        // loop stops before t reaches 1. Time.time follows scaled game time.
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        rt.gameObject.SetActive(true);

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
            float factor = animUseCurves ? acOpen.Evaluate(t) : (Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f)));

            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);

            // A zero-second wait resumes the loop on a later frame, giving one scale update per
            // frame.
            yield return new WaitForSeconds(0f);
        }

        rt.localScale = new Vector3(1f, 1f, 1f);
        if (OnEnd != null) OnEnd();
    }

    /// <summary>
    /// Mirror of the scale-in using acClose or a cosine ease: at t = 0.5 without curves the factor
    /// is cos(π/4) ≈ 0.707. The object is activated first, so a panel that was already hidden still
    /// plays the shrink.
    /// </summary>
    IEnumerator DoScaleOutnPanel(RectTransform rt, float timeToFill, float delay = 0f, bool deactivateOnEnd = false, System.Action OnEnd = null)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        rt.gameObject.SetActive(true);

        float duration = timeToFill;
        float starttime = Time.time;

        rt.localScale = new Vector3(1f, 1f, 1f);

        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime / duration;
            float factor = animUseCurves ? acClose.Evaluate(t) : (Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f)));

            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);

            yield return new WaitForSeconds(0f);
        }

        // The end scale is (0, 1, 1) whatever scaleX and scaleY are. A later scale-in resets the
        // scale before it draws.
        rt.localScale = new Vector3(0f, 1f, 1f);

        if (deactivateOnEnd)
        {
            rt.gameObject.SetActive(false);
        }

        // OnEnd runs after the optional deactivation, so callbacks see the container already
        // hidden.
        if (OnEnd != null) OnEnd();
    }

}
