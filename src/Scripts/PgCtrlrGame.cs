/*
 * Drives the solver, annotation and summary side panels of a game screen: which one is open, how
 * they animate, what their activation buttons offer, and the score penalties for hints. Entry
 * points such as SwitchMenuSolver, StartSolver, StartAnotation and ActivaResumen set the shared
 * mode flags (solverOn, resumenOn, anotationsOn, solverActivado), swap the menu icons, and then
 * start DoFillInPanel or DoFillOutPanel coroutines that scale a RectTransform in or out. While an
 * activation panel is visible, a polling coroutine rebuilds it every 0.2 s whenever the player's
 * status changes. Its handle is kept in a field so a new poll replaces the old one. Symbols in
 * lsSymbs carry realTF, which FillSymbsRealTf fills and SolverAllSteps reads to reveal every
 * answer.
 */
using UnityEngine;

public partial class PgCtrlrGame2 : MonoBehaviour {

    /// <summary>
    /// Reveals every symbol at once: each gets anotacion 10 if realTF is 1, else 20. The game is
    /// charged one click penalty per solver step, the hint count is set to its maximum, and the
    /// panels are refreshed.
    /// </summary>
    [ContextMenu("all Steps")]
    public void SolverAllSteps() {
        // llamada de debug-contextMenu para mostrar todos los pasos del algoritmo de hints
        solvereye.SolverPistasLog();

        // nos saltamos el paso si no quedan estados por declarar y con los estados marcados como hints ya se puede responder
        bool noStateRest = SymbsAnotAllok();
        // Nothing is left to reveal when SymbsAnotAllok reports no undeclared states and all hints
        // are already shown, so only the "no" sound plays. No annotation or score changes.
        if (noStateRest && numPistas>=numMaxPistas) {
            // no queda nada por hacer
            player.PlayAudioHud(player.queNo);
            return;
        }

        // enseñar todos los pasos
        int nsymbs = (lsSymbs != null) ? lsSymbs.Count : 0;
        for (int ss=0; ss<nsymbs; ss++) {
            AnotatSymb symb = lsSymbs[ss];
            // realTF 1 means true. Any other value, including 2 or a symbol never filled (0),
            // takes the false mark 20.
            bool itIsTrue = (symb.realTF == 1);
            symb.anotacion = (itIsTrue) ? 10 : 20;
        }

        // ajustar la puntuación
        int numpasos = (solvereye.solverInfo != null) ? solvereye.solverInfo.Count : 0;
        // The penalty scales with the number of solver steps. With puntosXClickAnswer 5 and 4
        // entries in solverInfo the delta is -20. A null solverInfo gives 0 steps and no penalty.
        // No charge is made once the game is answered or when it has no criteria.
        if (panelAnswers.critGame!=null && !panelAnswers.gameAnswered) {
            player.SetPuntuacionDeltaGameActual(-panelAnswers.critGame.puntosXClickAnswer * numpasos);
        }
        
        // deshacer los filtros de userFiltraSymbs (giphys, trues, falses...) y ponerlo a todos
        CancelFiltros();

        // a tope
        numPistas = numMaxPistas;
        
        // numPistas must be at its maximum before this refresh and before ResetPistas, so both
        // draw every hint.
        PreparePanelSolverMenu(); // parece un buen refresco

        // visualizar (y ademas actualizar pleyer.hintsUsed, estadisticas y simbolos seleccionados de lo ya conocido)
        ResetPistas();

        player.PlayAudioHud(player.clickAction);

    }

    /// <summary>
    /// Caches the solver's verdict per symbol as 1 (true) or 2 (false), the encoding SolverAllSteps
    /// relies on. A null list makes this a no-op.
    /// </summary>
    public void FillSymbsRealTf() {
        int nsymbs = (lsSymbs != null) ? lsSymbs.Count : 0;
        for (int nsymb=0; nsymb<nsymbs; nsymb++) {
            AnotatSymb symb = lsSymbs[nsymb];
            bool trueSymbol = solvereye.SymbIsTrue(symb, 1);
            symb.realTF = (trueSymbol) ? 1 : 2;
        }
    }

    /// <summary>
    /// Highlights, in every visible hint, the frame of each prop whose symbol index equals ixSymb,
    /// using the color mapped from marca. A negative index means the symbol was not found: only the
    /// "no" sound plays and no penalty applies. Otherwise one click penalty is charged even if no
    /// prop matched, and the hint consistency check runs immediately.
    /// </summary>
    public void Anot(int ixSymb, int marca) {
        if (ixSymb<0) {
            // fonema no encontrado
            player.PlayAudioHud(player.queNo);
            return;
        }

        Color col = ColorFromMarca(marca);

        // buscamos el simbolo por "ixSymb=prop.ix" en las pistas (inconsistencia palabra/letra)
        for (int npist= 0; npist<numPistas; npist++) {
            // Only the first numPistas hints are scanned. listaPistasAnotCtrlrs runs parallel to
            // gpistas, and arrayPropsCtrlrs to pistaSymbsIx, so the same npist/nprop pair
            // addresses both. A symbol appearing in several hints is highlighted in all of them.
            int nprops = gpistas[npist].nProps;
            for (int nprop= 0; nprop<nprops; nprop++) {
                int ixsymb = gpistas[npist].pistaSymbsIx[nprop];
                if (ixsymb==ixSymb) {
                    // hemos encontrado el simbolo en la pista con la marca
                    AnotPropCtrlr propctrlr = listaPistasAnotCtrlrs[npist].arrayPropsCtrlrs[nprop];
                    propctrlr.ResaltaMarcos(col);

                }
            }
        }

        // ajustar la puntuación
        if (panelAnswers.critGame!=null && !panelAnswers.gameAnswered) {
            player.SetPuntuacionDeltaGameActual(-panelAnswers.critGame.puntosXClickAnswer);
        }

        // comprobar que no haya ninguna inconsistencia
        ChkImConsistenciaPistas(); // sin delay
    }


    /// <summary>
    /// Three-way toggle. An open solver menu is animated out. An open activation panel is animated
    /// out and the icons revert to annotation mode. With neither open, ShowSolver opens the right
    /// one.
    /// </summary>
    public void SwitchMenuSolver() {
        if (rtPanelSolverMenu.gameObject.activeInHierarchy) {
            // dejar de ver el menu de solver, a panel de resumen y ocultar el boton de solver a estado anterior hide anotation button
            StartCoroutine(DoFillOutPanel(rtPanelSolverMenu,timeAnimOff));

        } else if (rtPanelSolverActivate.gameObject.activeInHierarchy) {
            // dejar de ver la activacion, a panel de resumen y ocultar el boton de solver a estado anterior hide anotation button
            StartCoroutine(DoFillOutPanel(rtPanelSolverActivate,timeAnimOff));
            // Only leaving the activation panel clears solverOn and re-shows the annotation icon.
            // Closing the menu leaves solverOn set.
            solverOn = false;
            imMenuARS_Solver.gameObject.SetActive(false);
            imMenuARS_Resum.gameObject.SetActive(false);
            imMenuARS_Anot.gameObject.SetActive(true);
            imAnotOn.enabled = true;
        } else {
            ShowSolver();
        }

        player.PlayAudioHud(player.click);
    }

    /// <summary>
    /// Marks the solver as unlocked, with the consistency sub-mode off, and re-shows the max-info
    /// panel. ShowSolver then takes its activated branch and opens the solver menu.
    /// </summary>
    public void StartSolver() {
        // doy por hecho que el solver solo esta activable si no esta ya activo
        solverActivado = true;
        solverConsistActivado = false;
        goPanelMaxInfoPlus.SetActive(true);
        panelAnswers.ResetMaxInfoAtenuac();
        ChkButsProfComodAnswr();

        ShowSolver();
    }

    /// <summary>
    /// Same as StartSolver, but first spends one golden through the player and increments the
    /// "nComodGolden" counter.
    /// </summary>
    public void UseSolverGolden() {
        // doy por hecho que el solver solo esta activable si no esta ya activo
        player.GetGolden();
        player.GstUpdt_Incr("nComodGolden", null);
        solverActivado = true;
        solverConsistActivado = false;
        goPanelMaxInfoPlus.SetActive(true);
        panelAnswers.ResetMaxInfoAtenuac();
        ChkButsProfComodAnswr();

        ShowSolver();
    }

    /// <summary>
    /// Both branches hide the competing panels instantly, slide the summary out if visible, show
    /// the hint scroll view and recalculate hint positions. They then animate in the solver menu
    /// when the solver is unlocked, or the activation panel otherwise.
    /// </summary>
    public void ShowSolver() {
        solverOn = true;
        resumenOn = false;
        imMenuARS_Resum.gameObject.SetActive(false);
        imMenuARS_Solver.gameObject.SetActive(true);
        imSolverOn.enabled = solverActivado;
        imSolverConsistOn.enabled = solverConsistActivado;
        imMenuARS_Anot.gameObject.SetActive(false);

        // enseñar el panel de solver menu o el de solver activate, segun si esta ya activ0 o no
        if (solverActivado) {
            rtPanelSolverActivate.gameObject.SetActive(false);
            rtPanelResumentMenu.gameObject.SetActive(false);
            rtPanelAnotMenu.gameObject.SetActive(false);
            if (rtPanelResumen.gameObject.activeInHierarchy) {
                StartCoroutine(DoFillOutPanel(rtPanelResumen,timeAnim));    //moviento de panel resumen get outside
            }
            scrollViewRect.gameObject.SetActive(true);
            RecalcPosPistas();
            PreparePanelSolverMenu();
            StartCoroutine(DoFillInPanel(rtPanelSolverMenu,timeAnim));		//moviento de panel resumen get inside
            ActivaDestacadoresNextAnswer(false);
        } else {
            rtPanelSolverMenu.gameObject.SetActive(false);
            rtPanelResumentMenu.gameObject.SetActive(false);
            if (rtPanelResumen.gameObject.activeInHierarchy) {
                StartCoroutine(DoFillOutPanel(rtPanelResumen,timeAnim));    //moviento de panel resumen get outside
            }
            rtPanelAnotMenu.gameObject.SetActive(false);
            scrollViewRect.gameObject.SetActive(true);
            RecalcPosPistas();

            PreparePanelSolverActivate();
            rtPanelSolverActivate.gameObject.SetActive(true);
            rtPanelSolverActivate.localScale = new Vector3(0f, 0f, 1f);
            StartCoroutine(DoFillInPanel(rtPanelSolverActivate,timeAnim));

            // Must come after the activation panel is activated: ChkActivateSolver only starts its
            // poll while that panel is active in the hierarchy.
            ChkActivateSolver();
        }

        player.PlayAudioHud(player.click);
    }

    /// <summary>
    /// Re-syncs the solver view without the sound or the activation panel, and does nothing while
    /// the solver is locked. The scroll view and menu are only opened when not already active, so
    /// an open menu is not re-animated from zero.
    /// </summary>
    private void ChkSolverMenu() {   // sin activables
        if (!solverActivado) {
            return;
        }
        solverOn = true;
        resumenOn = false;
        imMenuARS_Resum.gameObject.SetActive(false);
        imMenuARS_Solver.gameObject.SetActive(true);
        imSolverOn.enabled = solverActivado;
        imSolverConsistOn.enabled = solverConsistActivado;
        imMenuARS_Anot.gameObject.SetActive(false);

        // enseñar el panel de solver menu solver (ya activo?) o el de anot menu
        rtPanelSolverActivate.gameObject.SetActive(false);
        rtPanelResumentMenu.gameObject.SetActive(false);
        rtPanelAnotMenu.gameObject.SetActive(false);
        if (rtPanelResumen.gameObject.activeInHierarchy) {
            StartCoroutine(DoFillOutPanel(rtPanelResumen,timeAnim));    //moviento de panel resumen get outside
        }

        if (!scrollViewRect.gameObject.activeInHierarchy) {
            scrollViewRect.gameObject.SetActive(true);
            RecalcPosPistas();
        }
        PreparePanelSolverMenu();
        if (!rtPanelSolverMenu.gameObject.activeInHierarchy) {
            StartCoroutine(DoFillInPanel(rtPanelSolverMenu,timeAnim));	    //moviento de panel resumen get inside
        }
    }

    /// <summary>
    /// Chooses one of four activation layouts, first match wins. Pro, pro-promo or solver status
    /// comes first, then the first level (circuit, grade and circle all 0), then available goldens
    /// (showing the count and the auto toggle). The fallback is the promo-video layout.
    /// </summary>
    private void PreparePanelSolverActivate() {

        // es-PRO
        if (player.EsPro || player.EsProffPromo() || player.EsSolver) {
            goButSolverActivPro.SetActive(true);
            txSolverLevel1.gameObject.SetActive(false);
            txSolverAccessSolver.gameObject.SetActive(true);
            goButSolverActivGolden.SetActive(false);
            goButSolverActivNoGolden.SetActive(false);
            goPnlSolverActivInfo.SetActive(true);
            goPnlSolverActivpromos.SetActive(false);

            // panel actTime-100%
            rtPanelAutoSolver.gameObject.SetActive(false);

        // resuelto-level01
        } else if (player.circuitSelecc == 0 && player.gradoSelecc == 0 && player.circuloSelecc == 0) {
            goButSolverActivPro.SetActive(true);
            txSolverLevel1.gameObject.SetActive(true);
            txSolverAccessSolver.gameObject.SetActive(false);
            goButSolverActivGolden.SetActive(false);
            goButSolverActivNoGolden.SetActive(false);
            goPnlSolverActivInfo.SetActive(true);
            goPnlSolverActivpromos.SetActive(false);

            // panel actTime-100%
            rtPanelAutoSolver.gameObject.SetActive(false);

        // es golden availables
        } else if (player.GoldenAvailables>0) {
            goButSolverActivPro.SetActive(false);
            txSolverLevel1.gameObject.SetActive(false);
            txSolverAccessSolver.gameObject.SetActive(false);
            goButSolverActivGolden.SetActive(true);
            txSolverNumGoldens.text = player.GoldenAvailables.ToString();
            goButSolverActivNoGolden.SetActive(false);
            goPnlSolverActivInfo.SetActive(true);
            goPnlSolverActivpromos.SetActive(false);

            // panel actTime-100%
            rtPanelAutoSolver.gameObject.SetActive(true);
            togAutoSolver.isOn = player.EsAutoSolver;

        // puedes ver la publi
        } else {
            goButSolverActivPro.SetActive(false);
            txSolverLevel1.gameObject.SetActive(false);
            txSolverAccessSolver.gameObject.SetActive(false);
            goButSolverActivGolden.SetActive(false);
            goButSolverActivNoGolden.SetActive(true);
            goPnlSolverActivInfo.SetActive(false);
            goPnlSolverActivpromos.SetActive(true);

            // panel actTime-100%
            rtPanelAutoSolver.gameObject.SetActive(false);

            // The video layout always starts in the waiting state with the watch button disabled.
            // DoChkActivateSolver switches it to the watch state once a video is ready.
            txSolverWatchPromo.gameObject.SetActive(false);
            txSolverWaitPromo.gameObject.SetActive(true);
            txSolverNoPromo.gameObject.SetActive(false);
            butSolverWatchVideo.interactable = false;
            imIcoSolverWatchVideo.color = imIcoWatchVideoOff;
        }
    }
    /// <summary>
    /// The solver menu's content comes from the answer check with false passed, so callers such as
    /// SolverAllSteps use this as a refresh.
    /// </summary>
    private void PreparePanelSolverMenu() {
        ChkAnswersInMenus(false);
    }

    /// <summary>
    /// Stopping the previous poll first keeps at most one running. A new one starts only while the
    /// activation panel is active, since its loop would end at once otherwise.
    /// </summary>
    private void ChkActivateSolver() {
        // kill corut
        if (corutChkSolverActivate!=null) {
            StopCoroutine(corutChkSolverActivate);
            corutChkSolverActivate = null;
        }
        // crea corut si current Activate
        if (rtPanelSolverActivate.gameObject.activeInHierarchy) {
            corutChkSolverActivate = StartCoroutine(DoChkActivateSolver());
        }
    }
    /// <summary>
    /// Takes a snapshot of the four status tests, then polls every 0.2 s. When a test differs from
    /// its snapshot, the snapshot is updated and the panel rebuilt. The else-if chain handles one
    /// change per tick, and the rest are picked up on later ticks.
    /// </summary>
    private System.Collections.IEnumerator DoChkActivateSolver() {

        bool esPro = player.EsPro || player.EsProffPromo() || player.EsSolver;
        bool esLevel1 = player.circuitSelecc==0 && player.gradoSelecc==0 && player.circuloSelecc==0;
        bool esGolden = player.GoldenAvailables>0;
        bool esNoGolden = player.GoldenAvailables<=0;

        // The loop ends when the panel leaves the hierarchy, typically when DoFillOutPanel
        // deactivates it. The handle is then cleared below.
        while (rtPanelSolverActivate.gameObject.activeInHierarchy) {

            bool tesPro = player.EsPro || player.EsProffPromo() || player.EsSolver;
            bool tesLevel1 = player.circuitSelecc<=1 && player.gradoSelecc==0 && player.circuloSelecc==0;
            bool tesGolden = player.GoldenAvailables>0;
            bool tesNoGolden = player.GoldenAvailables<=0;

            // concept esPro/levelOne/GoldenReady/NotTimeReset
            if (tesPro!=esPro) {
                esPro = tesPro;
                PreparePanelSolverActivate();
            } else if (tesLevel1!=esLevel1) {
                esLevel1 = tesLevel1;
                PreparePanelSolverActivate();
            } else if (tesGolden!=esGolden) {
                esGolden = tesGolden;
                PreparePanelSolverActivate();
            } else if (tesNoGolden!=esNoGolden) {
                esNoGolden = tesNoGolden;
                PreparePanelSolverActivate();
            }

            // concept noGolden
            if (esNoGolden) {
                // The button, icon color and texts are only touched when the readiness state
                // flips, so they are not rewritten every tick.
                if (panelAnswers.HayVideoReady()) {
                    if (!butSolverWatchVideo.interactable) {
                        butSolverWatchVideo.interactable = true;
                        imIcoSolverWatchVideo.color = imIcoWatchVideoOn;
                        txSolverWatchPromo.gameObject.SetActive(true);
                        txSolverWaitPromo.gameObject.SetActive(false);
                    }
                } else {
                    if (butSolverWatchVideo.interactable) {
                        butSolverWatchVideo.interactable = false;
                        imIcoSolverWatchVideo.color = imIcoWatchVideoOff;
                        txSolverWatchPromo.gameObject.SetActive(false);
                        txSolverWaitPromo.gameObject.SetActive(true);
                    }
                }
            }

            yield return new WaitForSeconds(0.2f);
        }

        corutChkSolverActivate = null;
    }
    /// <summary>
    /// Coroutine twin of ShowSolver: it yields until the fill-in animation ends. The highlight
    /// reset or the activation poll therefore starts only after the panel is fully open. It must be
    /// run with StartCoroutine.
    /// </summary>
    public System.Collections.IEnumerator WaitShowSolver() {
        solverOn = true;
        resumenOn = false;
        imMenuARS_Resum.gameObject.SetActive(false);
        imMenuARS_Solver.gameObject.SetActive(true);
        imSolverOn.enabled = solverActivado;
        imSolverConsistOn.enabled = solverConsistActivado;
        imMenuARS_Anot.gameObject.SetActive(false);

        // enseñar el panel de solver menu o el de solver activate, segun si esta ya activ0 o no
        if (solverActivado) {
            rtPanelSolverActivate.gameObject.SetActive(false);
            rtPanelResumentMenu.gameObject.SetActive(false);
            rtPanelAnotMenu.gameObject.SetActive(false);
            if (rtPanelResumen.gameObject.activeInHierarchy) {
                StartCoroutine(DoFillOutPanel(rtPanelResumen,timeAnim));    //moviento de panel resumen get outside
            }
            scrollViewRect.gameObject.SetActive(true);
            RecalcPosPistas();
            PreparePanelSolverMenu();
            yield return StartCoroutine(DoFillInPanel(rtPanelSolverMenu,timeAnim));		//moviento de panel resumen get inside
            ActivaDestacadoresNextAnswer(false);

        } else {
            rtPanelSolverMenu.gameObject.SetActive(false);
            rtPanelResumentMenu.gameObject.SetActive(false);
            if (rtPanelResumen.gameObject.activeInHierarchy) {
                StartCoroutine(DoFillOutPanel(rtPanelResumen,timeAnim));    //moviento de panel resumen get outside
            }
            rtPanelAnotMenu.gameObject.SetActive(false);
            scrollViewRect.gameObject.SetActive(true);
            RecalcPosPistas();

            PreparePanelSolverActivate();
            rtPanelSolverActivate.gameObject.SetActive(true);
            rtPanelSolverActivate.localScale = new Vector3(0f, 0f, 1f);
            yield return StartCoroutine(DoFillInPanel(rtPanelSolverActivate,timeAnim));
            ChkActivateSolver();
        }

        player.PlayAudioHud(player.click);
    }
    

    /// <summary>
    /// Enables annotation mode, rebuilds the symbol list (which also refreshes the summary) and
    /// resets the hints, then calls SwitchAnotations. If an annotation panel is still visible,
    /// SwitchAnotations takes its first branch and animates it out. Otherwise, since anotationsOn
    /// is now true, it opens the annotation menu.
    /// </summary>
    public void StartAnotation() {
        // doy por hecho que la anotacion solo esta activable si no esta ya activa
        anotationsOn = true;
        imAnotOn.enabled = true;
        resumenOn = false;
        solverOn = false;
        goPanelMaxInfoPlus.SetActive(true);
        panelAnswers.ResetMaxInfoAtenuac();
        panelAnswers.ReposicButMaxInfo();
        ChkButsProfComodAnswr();

        showCluesText = true;
        CreaListaSymbs(true);    // esto refresca el panel resumen
        ResetPistas();
        SwitchAnotations();
    }
    /// <summary>
    /// Switches from solver to annotation mode. Solver and summary-menu panels are hidden
    /// instantly, the summary slides out if visible, and the annotation menu is rebuilt and
    /// animated in.
    /// </summary>
    public void GotoAnotFromSolver() {
        // doy por hecho que la anotacion solo esta activable si no esta ya activa
        anotationsOn = true;
        imAnotOn.enabled = true;
        resumenOn = false;
        solverOn = false;

        imMenuARS_Resum.gameObject.SetActive(false);
        imMenuARS_Solver.gameObject.SetActive(false);
        imMenuARS_Anot.gameObject.SetActive(true);
        imAnotOn.enabled = true;
        showCluesText = true;

        // enseñar el panel de activate anota o el de anot menu segun si esta ya activ0 o no
        rtPanelSolverActivate.gameObject.SetActive(false);
        rtPanelSolverMenu.gameObject.SetActive(false);
        rtPanelResumentMenu.gameObject.SetActive(false);
        if (rtPanelResumen.gameObject.activeInHierarchy) {
            StartCoroutine(DoFillOutPanel(rtPanelResumen,timeAnim));	//moviento de panel resumen get outside
        }
        rtPanelAnotMenu.gameObject.SetActive(false);

        scrollViewRect.gameObject.SetActive(true);
        RecalcPosPistas();
        ActivaDestacadoresNextAnswer(false);

        PreparePanelAnotMenu();
        StartCoroutine(DoFillInPanel(rtPanelAnotMenu,timeAnim));		//moviento de panel resumen get inside
        imAnotOn.enabled = true;
    }

    /// <summary>
    /// A negative anotSymSelccIx means no symbol is selected: the hint text is shown and all four
    /// marking buttons are hidden. Any index 0 or above shows the buttons instead.
    /// </summary>
    private void PreparePanelAnotMenu() {
        // simbolo seleccionado, ixSymb==-1 es el seleccionado
        if (anotSymSelccIx<0) {
            txNoSymbSelecc.gameObject.SetActive(true);
            butAnotMarcaTrue.gameObject.SetActive(false);
            butAnotMarcaFalse.gameObject.SetActive(false);
            butAnotMarcaSearch.gameObject.SetActive(false);
            butAnotMarcaQuitar.gameObject.SetActive(false);
        } else {
            txNoSymbSelecc.gameObject.SetActive(false);
            butAnotMarcaTrue.gameObject.SetActive(true);
            butAnotMarcaFalse.gameObject.SetActive(true);
            butAnotMarcaSearch.gameObject.SetActive(true);
            butAnotMarcaQuitar.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// If either annotation panel is open, each open one is animated out, and the prop selection is
    /// cleared before the menu closes. Otherwise, with annotations enabled, the menu opens. If they
    /// are not enabled, the activation panel opens and its status poll starts.
    /// </summary>
    public void SwitchAnotations() {
        if (rtPanelAnotActivate.gameObject.activeInHierarchy || rtPanelAnotMenu.gameObject.activeInHierarchy)  {
            if (rtPanelAnotActivate.gameObject.activeInHierarchy) {
                // dejar de ver la activacion, a panel de resumen y ocultar el boton de anotations a estado anterior hide anotation button
                StartCoroutine(DoFillOutPanel(rtPanelAnotActivate,timeAnimOff));
            }
            if (rtPanelAnotMenu.gameObject.activeInHierarchy) {
                DesactivaPropSelected();
                StartCoroutine(DoFillOutPanel(rtPanelAnotMenu,timeAnimOff));
            }
        } else if (anotationsOn) {
            PreparePanelAnotMenu();
            StartCoroutine(DoFillInPanel(rtPanelAnotMenu,timeAnim));
        } else {
            PreparePanelAnotActivate();
            rtPanelAnotActivate.gameObject.SetActive(true);
            rtPanelAnotActivate.localScale = new Vector3(0f, 0f, 1f);
            StartCoroutine(DoFillInPanel(rtPanelAnotActivate,timeAnim));
            ChkActivateAnot();
        }

        player.PlayAudioHud(player.click);
    }
    /// <summary>
    /// Re-syncs to the annotation menu without sound. Leaving solver mode animates out whichever
    /// solver panel is open, and an open activation panel is also closed. The menu is only animated
    /// in when not already open.
    /// </summary>
    private void ChkAnotMenu() {    //sin activables
        // enseñar el panel de activate anota o el de anot menu segun si esta ya activ0 o no
        if (solverOn) {
            solverOn = false;
            imMenuARS_Resum.gameObject.SetActive(false);
            imMenuARS_Solver.gameObject.SetActive(false);
            imMenuARS_Anot.gameObject.SetActive(true);
            imAnotOn.enabled = true;    //boton activo si menu abierto
            if (rtPanelSolverMenu.gameObject.activeInHierarchy) {
                StartCoroutine(DoFillOutPanel(rtPanelSolverMenu,timeAnimOff));
            } else if (rtPanelSolverActivate.gameObject.activeInHierarchy) {
                StartCoroutine(DoFillOutPanel(rtPanelSolverActivate,timeAnimOff));
            }
        }
        if (rtPanelAnotActivate.gameObject.activeInHierarchy) {
            StartCoroutine(DoFillOutPanel(rtPanelAnotActivate,timeAnimOff));
        }

        PreparePanelAnotMenu();
        if (!rtPanelAnotMenu.gameObject.activeInHierarchy) {
            StartCoroutine(DoFillInPanel(rtPanelAnotMenu,timeAnim));
        }
    }

    /// <summary>
    /// show true opens the menu if closed, clearing the prop selection first. show false closes it
    /// if open. Either way the caller resumes only after the animation, and nothing happens when
    /// the menu is already in the requested state.
    /// </summary>
    public System.Collections.IEnumerator WaitMenuAnot(bool show) {
        if (show) {
            if (!rtPanelAnotMenu.gameObject.activeInHierarchy) {
                DesactivaPropSelected();
                yield return StartCoroutine(DoFillInPanel(rtPanelAnotMenu,timeAnim));
            }
        } else if (rtPanelAnotMenu.gameObject.activeInHierarchy) {
            PreparePanelAnotMenu();
            yield return StartCoroutine(DoFillOutPanel(rtPanelAnotMenu,timeAnimOff));
        }
    }
    /// <summary>
    /// Same four-way priority as PreparePanelSolverActivate, with annotation status in place of
    /// solver status and the annotation widgets and auto toggle.
    /// </summary>
    private void PreparePanelAnotActivate() {
        // es-PRO
        if (player.EsPro || player.EsProffPromo() || player.EsAnotation) {
            goButAnotActivPro.SetActive(true);
            txLevel1.gameObject.SetActive(false);
            txAccessAT.gameObject.SetActive(true);
            goButAnotActivGolden.SetActive(false);
            goButAnotActivNoGolden.SetActive(false);
            goPnlAnotActivInfo.SetActive(true);
            goPnlAnotActivpromos.SetActive(false);

            // panel actTime-100%
            rtPanelAutoAnot.gameObject.SetActive(false);

        // resuelto-level01
        } else if (player.circuitSelecc == 0 && player.gradoSelecc == 0 && player.circuloSelecc == 0) {
            goButAnotActivPro.SetActive(true);
            txLevel1.gameObject.SetActive(true);
            txAccessAT.gameObject.SetActive(false);
            goButAnotActivGolden.SetActive(false);
            goButAnotActivNoGolden.SetActive(false);
            goPnlAnotActivInfo.SetActive(true);
            goPnlAnotActivpromos.SetActive(false);

            // panel actTime-100%
            rtPanelAutoAnot.gameObject.SetActive(false);

        // es golden availables
        } else if (player.GoldenAvailables>0) {
            goButAnotActivPro.SetActive(false);
            txLevel1.gameObject.SetActive(false);
            txAccessAT.gameObject.SetActive(false);
            goButAnotActivGolden.SetActive(true);
            txAnotNumGoldens.text = player.GoldenAvailables.ToString();
            goButAnotActivNoGolden.SetActive(false);
            goPnlAnotActivInfo.SetActive(true);
            goPnlAnotActivpromos.SetActive(false);

            // panel actTime-100%
            rtPanelAutoAnot.gameObject.SetActive(true);
            togAutoAnotac.isOn = player.EsAutoAnotation;

        // puedes ver la publi
        } else {
            goButAnotActivPro.SetActive(false);
            txLevel1.gameObject.SetActive(false);
            txAccessAT.gameObject.SetActive(false);
            goButAnotActivGolden.SetActive(false);
            goButAnotActivNoGolden.SetActive(true);
            goPnlAnotActivInfo.SetActive(false);
            goPnlAnotActivpromos.SetActive(true);

            // panel actTime-100%
            rtPanelAutoAnot.gameObject.SetActive(false);

            txAnotWatchPromo.gameObject.SetActive(false);
            txAnotWaitPromo.gameObject.SetActive(true);
            txAnoNoPromo.gameObject.SetActive(false);
            butAnotWatchVideo.interactable = false;
            imIcoWatchVideo.color = imIcoWatchVideoOff;
        }
    }

    
    /// <summary>
    /// Keeps at most one annotation activation poll alive and starts one only while that panel is
    /// active.
    /// </summary>
    private void ChkActivateAnot() {
        // kill corut
        if (corutChkAnotActivate!=null) {
            StopCoroutine(corutChkAnotActivate);
            corutChkAnotActivate = null;
        }
        // crea corut si current Activate
        if (rtPanelAnotActivate.gameObject.activeInHierarchy) {
            corutChkAnotActivate = StartCoroutine(DoChkActivateAnot());
        }
    }
    /// <summary>
    /// Mirrors DoChkActivateSolver for the annotation activation panel, logging when it starts and
    /// ends.
    /// </summary>
    private System.Collections.IEnumerator DoChkActivateAnot() {
        Debug.Log("corutChkAnotActivate >> Start");
        bool esPro = player.EsPro || player.EsProffPromo() || player.EsAnotation;
        bool esLevel1 = player.circuitSelecc==0 && player.gradoSelecc==0 && player.circuloSelecc==0;
        bool esGolden = player.GoldenAvailables>0;
        bool esNoGolden = player.GoldenAvailables<=0;

        while (rtPanelAnotActivate.gameObject.activeInHierarchy) {
            bool tesPro = player.EsPro || player.EsProffPromo() || player.EsAnotation;
            bool tesLevel1 = player.circuitSelecc<=1 && player.gradoSelecc==0 && player.circuloSelecc==0;
            bool tesGolden = player.GoldenAvailables>0;
            bool tesNoGolden = player.GoldenAvailables<=0;

            // concept esPro/levelOne/GoldenReady/NotTimeReset
            if (tesPro!=esPro) {
                esPro = tesPro;
                PreparePanelAnotActivate();
            } else if (tesLevel1!=esLevel1) {
                esLevel1 = tesLevel1;
                PreparePanelAnotActivate();
            } else if (tesGolden!=esGolden) {
                esGolden = tesGolden;
                PreparePanelAnotActivate();
            } else if (tesNoGolden!=esNoGolden) {
                esNoGolden = tesNoGolden;
                PreparePanelAnotActivate();
            }

            // concept noGolden
            if (esNoGolden) {
                if (panelAnswers.HayVideoReady()) {
                    if (!butAnotWatchVideo.interactable) {
                        butAnotWatchVideo.interactable = true;
                        imIcoWatchVideo.color = imIcoWatchVideoOn;
                        txAnotWatchPromo.gameObject.SetActive(true);
                        txAnotWaitPromo.gameObject.SetActive(false);
                    }
                } else {
                    if (butAnotWatchVideo.interactable) {
                        butAnotWatchVideo.interactable = false;
                        imIcoWatchVideo.color = imIcoWatchVideoOff;
                        txAnotWatchPromo.gameObject.SetActive(false);
                        txAnotWaitPromo.gameObject.SetActive(true);
                    }
                }
            }

            yield return new WaitForSeconds(0.2f);
        }

        corutChkAnotActivate = null;
        Debug.Log("corutChkAnotActivate >> fin");
    }

    /// <summary>
    /// Spends one golden, counts it under "nComodGolden", then unlocks annotation mode through
    /// StartAnotation.
    /// </summary>
    public void UseGoldenAnotation() {
        player.GetGolden();
    	player.GstUpdt_Incr("nComodGolden", null);
        StartAnotation();
    }

    #region Menu Logo - video
    public void GotoVideo() {
        panelAnswers.StartVideo();
    }
    public void GotoAdvPag(int qPag) {
        player.ActiveAdvPag(qPag);
    }
    #endregion
    #region Activacion de paneles

    /// <summary>
    /// Hides the hint scroll view and annotation menu, resizes the trues/falses columns and resets
    /// the summary filters. It then refreshes the summary menu but keeps it hidden, fills the
    /// symbol list, and animates the summary panel in.
    /// </summary>
    public void ActivaResumen() {
        solverOn = false;
        resumenOn = true;
        imMenuARS_Resum.gameObject.SetActive(true);
        imMenuARS_Solver.gameObject.SetActive(false);
        imMenuARS_Anot.gameObject.SetActive(false);
        scrollViewRect.gameObject.SetActive(false);

        rtPanelAnotMenu.gameObject.SetActive(false);
        UpdateSizePanelsResumen();
        ResetResumenFiltros();
        PreparePanelResumenMenu();
        rtPanelResumentMenu.gameObject.SetActive(false);
        ListSymbs();
        StartCoroutine(DoFillInPanel(rtPanelResumen,timeAnim));		//moviento de panel resumen get inside
        ActivaDestacadoresNextAnswer(false);

        player.PlayAudioHud(player.click);
    }
    /// <summary>
    /// Leaving the solver for the summary also enables annotation mode but turns its icon off.
    /// Solver panels are hidden instantly rather than animated.
    /// </summary>
    public void GotoResumenFromSolver() {
        // doy por hecho que el solver solo esta activable si no esta ya activo
        anotationsOn = true;
        resumenOn = true;
        solverOn = false;
        imMenuARS_Resum.gameObject.SetActive(true);
        imMenuARS_Solver.gameObject.SetActive(false);
        imMenuARS_Anot.gameObject.SetActive(false);
        imAnotOn.enabled = false;
        showCluesText = true;

        // ocultar los paneles (si estainn activos)
        rtPanelSolverActivate.gameObject.SetActive(false);
        rtPanelSolverMenu.gameObject.SetActive(false);

        // activacion normal de resumen
        ActivaResumen();
    }
    /// <summary>
    /// Toggles the summary's options menu, rebuilding its content only when opening.
    /// </summary>
    public void SwitchMenuResumen() {
        if (rtPanelResumentMenu.gameObject.activeInHierarchy) {
            // dejar de ver el menu resumen, a panel de anot
            StartCoroutine(DoFillOutPanel(rtPanelResumentMenu,timeAnimOff));
        } else {
            PreparePanelResumenMenu();
            StartCoroutine(DoFillInPanel(rtPanelResumentMenu,timeAnim));
        }

        player.PlayAudioHud(player.click);
    }

    /// <summary>
    /// Each column takes half the container width minus the margin, and the height is kept. A
    /// container 800 wide with a margin of 10 gives two columns 390 wide.
    /// </summary>
    public void UpdateSizePanelsResumen() {
        float horsupCada = rtPanelResumenContainerSup.rect.width*0.5f - rtPanelsTruesFalsesMargin;
        float vertsupHe = rtResumenTrues.sizeDelta.y;
        rtResumenTrues.sizeDelta = new Vector2(horsupCada, vertsupHe);
        rtResumenFalses.sizeDelta = new Vector2(horsupCada, vertsupHe);
    }

    /// <summary>
    /// Reverses ActivaResumen: shows the hint scroll view with recalculated positions, slides the
    /// summary out and the annotation menu in.
    /// </summary>
    public void DesActivaResumen() {
        resumenOn = false;
        imMenuARS_Resum.gameObject.SetActive(false);
        imMenuARS_Solver.gameObject.SetActive(false);
        imMenuARS_Anot.gameObject.SetActive(true);
        rtPanelResumentMenu.gameObject.SetActive(false);
        scrollViewRect.gameObject.SetActive(true);
        RecalcPosPistas();

        StartCoroutine(DoFillOutPanel(rtPanelResumen,timeAnim));		//moviento de panel resumen get outside
        PreparePanelAnotMenu();
        StartCoroutine(DoFillInPanel(rtPanelAnotMenu,timeAnim));		//moviento de panel resumen get inside
        ActivaDestacadoresNextAnswer(false);

        player.PlayAudioHud(player.click);

    }

    /// <summary>
    /// Scales the panel up from zero on the axes flagged by scaleX and scaleY, activating it first.
    /// Each frame the elapsed fraction t is mapped by the acOpen curve or by sin(t·π/2). At t = 0.5
    /// the sine gives about 0.707, an ease-out. Lerp from 0 to 1 returns its input unchanged here.
    /// </summary>
    private System.Collections.IEnumerator DoFillInPanel(RectTransform rt, float timeToFill) {
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(scaleX ? 0f : 1f, scaleY ? 0f : 1f, 1f);
        rt.gameObject.SetActive(true);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            float factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
            // A zero-second wait resumes on a later frame, so the scale advances once per frame.
            yield return new WaitForSeconds(0f);
        }
        // The loop exits on the first frame past the duration, before t reaches 1, so full scale
        // is set explicitly.
        rt.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Shrinks the panel using acClose or cos(t·π/2), which is also about 0.707 at t = 0.5.
    /// </summary>
    private System.Collections.IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill) {
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1f, 1f, 1f);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            float factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
            yield return new WaitForSeconds(0f);
        }
        rt.localScale = new Vector3(0f, 0f, 1f);
        // Deactivating at the end is what makes the activeInHierarchy checks elsewhere see the
        // panel as closed and lets the activation polls finish.
        rt.gameObject.SetActive(false);
    }
    #endregion Activacion de paneles
}
