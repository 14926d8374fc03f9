using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;
using Firebase.Analytics;

public partial class PanelAnswerCtrlr : Ireciver
{

    /// <summary>
    /// Coroutine that visits every answer slot in index order. For each slot it gets a result code
    /// from GetAnswerEsOk, which also clears the wrong parts of the user's answer. It then starts a
    /// symbol animation that matches the code and fades in the shared highlight box over the slot
    /// before moving on. Each slot waits for its own fade, so the total time is about
    /// delayShowBoxesOk per empty slot and twice that per filled one.
    /// </summary>
    private IEnumerator DoSelAnswrsBoxes()
    {
        // The counter goes up before any animation runs, so it stays counted even if the coroutine
        // is stopped partway, for example by StopAllCoroutines in InicGame.
        comodinesUsed++;
        // One highlight rectangle, answSelectOk, is reused for every slot; its Image is fetched
        // once and only recoloured per slot.
        Image im = answSelectOk.transform.GetComponent<Image>();
        // Called before the loop, so it runs before any GetAnswerEsOk call resets wrong entries in
        // userAnswers to -1.
        HistorialInsert();
        for (int ii = 0; ii < numAnswrs; ii++)
        {
            // Result codes are listed at the end of GetAnswerEsOk: 0 correct, 1, 2 or 3 wrong in
            // some part (already cleared by the call), 4 nothing entered.
            int esCorrecto = GetAnswerEsOk(ii);
            answSelectOk.gameObject.SetActive(true);
            // The box takes the slot's position and size, so it lines up with whichever slot is
            // being shown.
            answSelectOk.anchoredPosition = imagenesRect[ii].anchoredPosition;
            answSelectOk.sizeDelta = imagenesRect[ii].sizeDelta;
            // cAnswOk is indexed directly by the result code, so it needs at least five entries;
            // alpha starts at 0 so the box can fade in.
            Color ci = cAnswOk[esCorrecto];
            ci.a = 0f;
            im.color = ci;
            // The symbol drawn in a slot is the Image on the slot's first child.
            Image imgSimbolo = imagenes[ii].transform.GetChild(0).GetComponent<Image>();
            if (esCorrecto == 0)
            {
                // A correct slot is zoomed to maxUserAnswerSimbolZoom; wrong slots below use
                // minUserAnswerSimbolZoom instead.
                StartCoroutine(DoReScaleImage(imgSimbolo, delayShowBoxesOk, maxUserAnswerSimbolZoom, -1, 1));
            }
            else if (esCorrecto == 4)
            {
            }
            else
            {
                // An empty slot (4) gets no symbol animation. For a wrong slot, a single-type
                // variable always goes back to spriteQuestion in opaque white. A double-type
                // variable picks its sprite from which part was wrong.
                bool variableSencilla = pgCtrlr.gamedef.gamevars[indiceToVar(ii)].tipoVar == TipoVar.sencilla;
                if (variableSencilla)
                {
                    StartCoroutine(DoReScaleImageFromTo(imgSimbolo, spriteQuestion, new Color(1f, 1f, 1f, 1f), delayShowBoxesOk, minUserAnswerSimbolZoom, -1, 1));
                }
                else
                {
                    // Code 3 (both parts wrong) resets fully, code 2 (i wrong, f right) switches
                    // to spriteQuestionLight and keeps the current colour, and code 1 (i right, f
                    // wrong) keeps the sprite but forces opaque white.
                    if (esCorrecto == 3)
                    {
                        StartCoroutine(DoReScaleImageFromTo(imgSimbolo, spriteQuestion, new Color(1f, 1f, 1f, 1f), delayShowBoxesOk, minUserAnswerSimbolZoom, -1, 1));
                    }
                    else if (esCorrecto == 2)
                    {
                        StartCoroutine(DoReScaleImageFromTo(imgSimbolo, spriteQuestionLight, imgSimbolo.color, delayShowBoxesOk, minUserAnswerSimbolZoom, -1, 1));
                    }
                    else if (esCorrecto == 1)
                    {
                        StartCoroutine(DoReScaleImageFromTo(imgSimbolo, imgSimbolo.sprite, new Color(1f, 1f, 1f, 1f), delayShowBoxesOk, minUserAnswerSimbolZoom, -1, 1));
                    }
                }
            }
            // For example, with delayShowBoxesOk = 0.5 an empty slot fades for 0.5 s and a filled
            // one for 1.0 s. Real time is used, so the fade is not affected by Time.timeScale.
            float duration = esCorrecto == 4 ? delayShowBoxesOk : delayShowBoxesOk * 2f;
            float starttime = Time.realtimeSinceStartup;
            while (true)
            {
                float ctime = Time.realtimeSinceStartup - starttime;
                if (ctime > duration)
                {
                    break;
                }

                // t is the progress from 0 to 1, and acFadeIn maps it to the box alpha.
                float t = ctime / duration;
                ci.a = acFadeIn.Evaluate(t);
                im.color = ci;
                // A zero-second wait resumes on a later frame, so the loop moves forward one step
                // per frame.
                yield return new WaitForSeconds(0f);
            }

            // The loop exits once ctime passes duration, before t is sampled at exactly 1, so full
            // alpha is set here explicitly.
            ci.a = 1f;
            im.color = ci;
            yield return new WaitForSeconds(0f);
        }
        // The box is hidden only after the last slot has been shown.
        answSelectOk.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing when CountUserAnswersMal returns 0. With anim, the coroutine charges the
    /// lifeline cost, records history and animates. Without anim, only the symbols are swapped at
    /// once: no score change and no HistorialInsert call.
    /// </summary>
    public void QuitaAnswersMal(bool anim = true)
    {
        if (CountUserAnswersMal() == 0)
        {
            return;
        }
        if (anim)
        {
            StartCoroutine(DoQuitaAnswersMal());
        }
        else
        {
            // This instant path also goes through GetAnswerEsOk, so the wrong parts of userAnswers
            // are cleared here just as in the animated path.
            for (int ii = 0; ii < numAnswrs; ii++)
            {
                int esCorrecto = GetAnswerEsOk(ii);
                // Only wrong slots (codes 1 to 3) are changed; correct and empty slots keep their
                // symbols.
                if (esCorrecto != 0 && esCorrecto != 4)
                {
                    Image imgSimbolo = imagenes[ii].transform.GetChild(0).GetComponent<Image>();
                    bool variableSencilla = pgCtrlr.gamedef.gamevars[indiceToVar(ii)].tipoVar == TipoVar.sencilla;
                    if (variableSencilla)
                    {
                        imgSimbolo.sprite = spriteQuestion;
                        imgSimbolo.color = new Color(1f, 1f, 1f, 1f);
                    }
                    else
                    {
                        // Same sprite choice as the animated version, applied in one step: code 3
                        // resets fully, code 2 only swaps the sprite to spriteQuestionLight, and
                        // code 1 only forces opaque white.
                        if (esCorrecto == 3)
                        {
                            imgSimbolo.sprite = spriteQuestion;
                            imgSimbolo.color = new Color(1f, 1f, 1f, 1f);
                        }
                        else if (esCorrecto == 2)
                        {
                            imgSimbolo.sprite = spriteQuestionLight;
                            imgSimbolo.color = imgSimbolo.color;
                        }
                        else if (esCorrecto == 1)
                        {
                            imgSimbolo.sprite = imgSimbolo.sprite;
                            imgSimbolo.color = new Color(1f, 1f, 1f, 1f);
                        }
                    }
                }
            }
            // Menus are refreshed once more after all slots, on top of the refresh done inside
            // each GetAnswerEsOk call.
            if (pgGame2ctrlr != null)
            {
                pgGame2ctrlr.ChkAnswersInMenus(true);
            }
        }
    }

    /// <summary>
    /// Charges puntosXsalvavidas once, and only while the game is not yet answered. It then records
    /// history and visits only the wrong slots, fading the highlight box in each wrong slot's
    /// result colour. Correct and empty slots are skipped without any wait.
    /// </summary>
    public IEnumerator DoQuitaAnswersMal()
    {
        if (!gameAnswered)
        {
            // The cost is passed as a negative delta; for example, puntosXsalvavidas = 20 changes
            // the current game score by -20.
            player.SetPuntuacionDeltaGameActual(-critGame.puntosXsalvavidas);
        }
        HistorialInsert();
        Image im = answSelectOk.transform.GetComponent<Image>();
        for (int ii = 0; ii < numAnswrs; ii++)
        {
            int esCorrecto = GetAnswerEsOk(ii);
            // Inside this branch the code is 1, 2 or 3, so the duration below works out to twice
            // delayShowBoxesOk.
            if (esCorrecto != 0 && esCorrecto != 4)
            {
                answSelectOk.gameObject.SetActive(true);
                answSelectOk.anchoredPosition = imagenesRect[ii].anchoredPosition;
                answSelectOk.sizeDelta = imagenesRect[ii].sizeDelta;
                Color ci = cAnswOk[esCorrecto];
                ci.a = 0f;
                im.color = ci;
                Image imgSimbolo = imagenes[ii].transform.GetChild(0).GetComponent<Image>();
                bool variableSencilla = pgCtrlr.gamedef.gamevars[indiceToVar(ii)].tipoVar == TipoVar.sencilla;
                if (variableSencilla)
                {
                    StartCoroutine(DoReScaleImageFromTo(imgSimbolo, spriteQuestion, new Color(1f, 1f, 1f, 1f), delayShowBoxesOk, minUserAnswerSimbolZoom, -1, 1));
                }
                else
                {
                    if (esCorrecto == 3)
                    {
                        StartCoroutine(DoReScaleImageFromTo(imgSimbolo, spriteQuestion, new Color(1f, 1f, 1f, 1f), delayShowBoxesOk, minUserAnswerSimbolZoom, -1, 1));
                    }
                    else if (esCorrecto == 2)
                    {
                        StartCoroutine(DoReScaleImageFromTo(imgSimbolo, spriteQuestionLight, imgSimbolo.color, delayShowBoxesOk, minUserAnswerSimbolZoom, -1, 1));
                    }
                    else if (esCorrecto == 1)
                    {
                        StartCoroutine(DoReScaleImageFromTo(imgSimbolo, imgSimbolo.sprite, new Color(1f, 1f, 1f, 1f), delayShowBoxesOk, minUserAnswerSimbolZoom, -1, 1));
                    }
                }
                float duration = esCorrecto == 4 ? delayShowBoxesOk : delayShowBoxesOk * 2f;
                float starttime = Time.realtimeSinceStartup;
                while (true)
                {
                    float ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration)
                    {
                        break;
                    }

                    float t = ctime / duration;
                    ci.a = acFadeIn.Evaluate(t);
                    im.color = ci;
                    yield return new WaitForSeconds(0f);
                }
                // Alpha is forced to full because the fade loop stops before reaching the end of
                // the curve.
                ci.a = 1;
                im.color = ci;
                yield return new WaitForSeconds(0f);
            }
        }
        answSelectOk.gameObject.SetActive(false);
        // The menus are refreshed after every wrong slot has been visited.
        if (pgGame2ctrlr != null)
        {
            pgGame2ctrlr.ChkAnswersInMenus(true);
        }
    }

    /// <summary>
    /// Compares userAnswers[ii] with pgCtrlr.gameAnswers[ii], where -1 marks an unset part. It also
    /// resets each wrong part to -1, so calling it twice on one slot can give a different result.
    /// For example, a double slot with i wrong and f right returns 2 first; then i is -1 and f
    /// still matches, so the second call returns 0.
    /// </summary>
    public int GetAnswerEsOk(int ii)
    {
        // The variable type comes from the slot mapped through indiceToVar, while both answer
        // arrays are indexed by the slot itself.
        int varEnComprobacion = indiceToVar(ii);
        bool variableSencilla = pgCtrlr.gamedef.gamevars[varEnComprobacion].tipoVar == TipoVar.sencilla;
        int result = 0;
        if (variableSencilla)
        {
            // A single-type variable is judged only on its i part; f is not read.
            if (userAnswers[ii].i == -1)
            {
                result = (4);
            }
            else if (userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i)
            {
                result = (0);
            }
            else
            {
                userAnswers[ii].i = (-1);
                result = (3);
            }
        }
        else
        {
            // A double-type variable is judged on which of its two parts are set: none (4), both
            // (compared part by part), or only one of them.
            if (userAnswers[ii].i == -1 && userAnswers[ii].f == -1)
            {
                result = (4);
            }
            else if (userAnswers[ii].i != -1 && userAnswers[ii].f != -1)
            {
                // With both parts set, each of the four match patterns gives its own code and
                // clears only the parts that do not match.
                if (userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f == pgCtrlr.gameAnswers[ii].f)
                {
                    result = (0);
                }
                else if (userAnswers[ii].i != pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f != pgCtrlr.gameAnswers[ii].f)
                {
                    userAnswers[ii].i = (-1);
                    userAnswers[ii].f = (-1);
                    result = (3);
                }
                else if (userAnswers[ii].i != pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f == pgCtrlr.gameAnswers[ii].f)
                {
                    userAnswers[ii].i = (-1);

                    result = (2);
                }
                else if (userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f != pgCtrlr.gameAnswers[ii].f)
                {
                    userAnswers[ii].f = (-1);
                    result = (1);
                }
            }
            else if (userAnswers[ii].i != -1 && userAnswers[ii].f == -1)
            {
                // Only i entered: a wrong i gives 2 and is cleared, while a correct i leaves the
                // result at 0, so a half-filled but correct entry counts as correct.
                if (userAnswers[ii].i != pgCtrlr.gameAnswers[ii].i)
                {
                    userAnswers[ii].i = (-1);
                    result = (2);
                }
            }
            else if (userAnswers[ii].i == -1 && userAnswers[ii].f != -1)
            {
                // Only f entered: this mirrors the case above, with a wrong f giving 1 and being
                // cleared.
                if (userAnswers[ii].f != pgCtrlr.gameAnswers[ii].f)
                {
                    userAnswers[ii].f = (-1);
                    result = (1);
                }
            }
        }
        // The menus are refreshed on every call, so loops that call this once per slot refresh the
        // menus once per slot.
        if (pgGame2ctrlr != null)
        {
            pgGame2ctrlr.ChkAnswersInMenus(true);
        }
        return result;
        //		0=>correcta
        //		1=>incorrecta y corregida en el acto	marco=correcto tapado=incorrecto
        //		2=>incorrecta y corregida en el acto	marco=incorrecto tapado=correcto
        //		3=>incorrecta y corregida en el acto ambos
        //		4=>sin introducir
    }

    /// <summary>
    /// Same classification as GetAnswerEsOk, but it neither clears userAnswers nor refreshes menus,
    /// so repeated calls agree. For example, a single slot with user i = 3 and answer i = 5 returns
    /// 3 every time, while GetAnswerEsOk returns 3 and then 4.
    /// </summary>
    public int IsAnswerOk(int ii)
    {
        int varEnComprobacion = indiceToVar(ii);
        bool variableSencilla = pgCtrlr.gamedef.gamevars[varEnComprobacion].tipoVar == TipoVar.sencilla;
        int result = 0;
        if (variableSencilla)
        {
            if (userAnswers[ii].i == -1)
            {
                result = (4);
            }
            else if (userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i)
            {
                result = (0);
            }
            else
            {
                result = (3);
            }
        }
        else
        {
            if (userAnswers[ii].i == -1 && userAnswers[ii].f == -1)
            {
                result = (4);
            }
            else if (userAnswers[ii].i != -1 && userAnswers[ii].f != -1)
            {
                if (userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f == pgCtrlr.gameAnswers[ii].f)
                {
                    result = (0);
                }
                else if (userAnswers[ii].i != pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f != pgCtrlr.gameAnswers[ii].f)
                {
                    result = (3);
                }
                else if (userAnswers[ii].i != pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f == pgCtrlr.gameAnswers[ii].f)
                {
                    result = (2);
                }
                else if (userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f != pgCtrlr.gameAnswers[ii].f)
                {
                    result = (1);
                }
            }
            else if (userAnswers[ii].i != -1 && userAnswers[ii].f == -1)
            {
                if (userAnswers[ii].i != pgCtrlr.gameAnswers[ii].i)
                {
                    result = (2);
                }
            }
            else if (userAnswers[ii].i == -1 && userAnswers[ii].f != -1)
            {
                if (userAnswers[ii].f != pgCtrlr.gameAnswers[ii].f)
                {
                    result = (1);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Classifies double-type variables by comparing both parts directly, without first checking
    /// which parts are set. So i correct with f = -1 returns 1 here, unless the stored f is itself
    /// -1, while IsAnswerOk returns 0 for the same slot.
    /// </summary>
    public int IsAnswerOkOLDyMAL(int ii)
    {
        int varEnComprobacion = indiceToVar(ii);
        bool variableSencilla = pgCtrlr.gamedef.gamevars[varEnComprobacion].tipoVar == TipoVar.sencilla;
        int result = 0;
        if (variableSencilla)
        {
            if (userAnswers[ii].i == -1)
            {
                result = (4);
            }
            else if (userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i)
            {
                result = (0);
            }
            else
            {
                result = (3);
            }
        }
        else
        {
            if (userAnswers[ii].i == -1 && userAnswers[ii].f == -1)
            {
                result = (4);
            }
            else if (userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f == pgCtrlr.gameAnswers[ii].f)
            {
                result = (0);
            }
            else if (userAnswers[ii].i != pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f != pgCtrlr.gameAnswers[ii].f)
            {
                result = (3);
            }
            else if (userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f != pgCtrlr.gameAnswers[ii].f)
            {
                result = (1);
            }
            else if (userAnswers[ii].i != pgCtrlr.gameAnswers[ii].i && userAnswers[ii].f == pgCtrlr.gameAnswers[ii].f)
            {
                result = (2);
            }
        }
        return result;
    }

    /// <summary>
    /// ContextMenu adds these two entries to the component's menu in the Unity inspector, so each
    /// mode can be run by hand.
    /// </summary>
    [ContextMenu("Quita Answers Mal")]
    private void QuitaMalos()
    {
        QuitaAnswersMal(false);
    }

    [ContextMenu("Quita Answers Mal Anim")]
    private void QuitaMalosAnim()
    {
        QuitaAnswersMal(true);
    }

    /// <summary>
    /// Resets all per-game state before a game starts. StopAllCoroutines runs first so animations
    /// or ad flows from the previous game stop. That can leave the highlight box or the pre-banner
    /// visible, which is why they are hidden explicitly right after.
    /// </summary>
    public void InicGame(TipoAnswers tipoAnswer, int filas, int columnas, bool esTest)
    {
        timeStart = Time.time;
        // inicGameEnd stays false until every reset below has finished.
        inicGameEnd = false;
        StopAllCoroutines();
        gameAnswered = false;
        tranqui = false;
        estadoBase = null;
        comodinesUsed = 0;
        videoRewards = 0;
        videoRewardsOk = 0;
        rtNoneReward.gameObject.SetActive(false);
        rtSponsoredReward.gameObject.SetActive(false);
        rtExtraReward.gameObject.SetActive(false);
        answSelectOk.gameObject.SetActive(false);
        if (preBanner.gameObject.activeInHierarchy)
        {
            preBanner.gameObject.SetActive(false);
        }
        go1Golden.SetActive(false);
        imTelon.gameObject.SetActive(false);
        // A test game uses a freshly built CriteriosGame instead of the current level's criteria.
        if (esTest)
        {
            critGame = new CriteriosGame();
        }
        else
        {
            critGame = player.GetLevelActual().critGame;
        }
        tipoAnswrColRow = tipoAnswer;
        rowsAnswrs = filas;
        colsAnswrs = columnas;
        // For example, 3 rows by 4 columns gives 12 slots, which is the loop bound used by the
        // answer methods above.
        numAnswrs = filas * columnas;
        ResetZoomPanInv();
        colorMarcos = repoColors.colorsColections[pgCtrlr.colorVarsSchema].arrayColors;

        if (player.ModoPanelAnswers == 0)
        {
            SetGameAnswForSlv(false);
        }
        else
        {
            SetGameAnswForMax(false);
        }
        ReSetZoom(true);
        ResetSpritesPanel();

        // Lifelines are at least 1, multiplied by fComods, which is also at least 1. For example,
        // salvavidas 0 with fComods 3 gives 3, and salvavidas 2 with fComods 0 gives 2.
        maxDimeoks = critGame.salvavidas;
        if (maxDimeoks <= 1)
        {
            maxDimeoks = 1;
        }
        int fComods = player.cfgActual.gameCircuitActual.fComods;
        if (fComods < 1)
        {
            fComods = 1;
        }
        maxDimeoks *= fComods;
        dimeoksActual = 0;
        // With dimeoksActual at 0, this sets the lifeline fill to full and estado to "base".
        ChkEstadoComodines();
        clicksAnswers = 0;
        //para las vars dobles se multiplica por 2 su calc 
        int numVars = pgCtrlr.gamedef.numVars;
        // Each double-type variable counts twice. For example, 5 variables with 2 doubles and 4
        // columns give (5 + 2) * 4 = 28 allowed clicks.
        int numdobles = 0;
        for (int ii = 0; ii < numVars; ii++)
        {
            if (pgCtrlr.gamedef.gamevars[ii].tipoVar == TipoVar.doble)
            {
                numdobles++;
            }
        }
        int numAnsws = (numVars + numdobles) * colsAnswrs;
        // When clicks cost no points (puntosXClickAnswer of 0 or less), the cap is fixed at 99.
        maxClicksAnswers = critGame.puntosXClickAnswer > 0 ? numAnsws : 99;

        player.SetPuntuacionGameActual(critGame.puntosGame, critGame.puntosXTiempo, critGame.tiempoBonificacion);

        panelGameCtrlr.SetPopUpComodinText(critGame.puntosXsalvavidas);
        panelGameCtrlr.SetPopUpPistaText(critGame.puntosXpista);
        UndoReset();
        inicGameEnd = true;
        if (player.cfgActual != null)
        {
            // The label is "world" when wf is "w", otherwise the circuit name, followed by the
            // five selection indices, for example "world : 1-2-3-4-5".
            infoLevel = player.cfgActual.gameCircuitActual.wf == "w" ? "world" : player.cfgActual.gameCircuitActual.cName;
            infoLevel += " : " + player.circuitSelecc + "-" + player.gradoSelecc + "-" + player.circuloSelecc + "-" + player.levelSelecc + "-" + player.gameSelecc;

            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart, FirebaseAnalytics.ParameterLevelName, infoLevel);
        }
        // The pre-ad banner only starts when GetShowVideo is true, no reward prompt is pending and
        // a video is ready. Otherwise, outside a reward prompt, a first-time player gets the
        // "howstart" info and an updated install gets "novedades" once, since the flag is cleared.
        if (GetShowVideo() && !player.momentAskReward)
        {
            if (Advertisement.IsReady("video"))
            {
                StartCoroutine(DoPreAdv());
            }
        }
        else
        {
            if (!player.momentAskReward)
            {
                if (player.totUserPtosCto == 0 && player.cfgActual.gameCircuitActual.qCto == 0)
                {
                    player.OpenInfoOps("howstart");
                }
                else
                {
                    if (player.updatedVersion)
                    {
                        player.updatedVersion = false;
                        player.OpenInfoOps("novedades");
                    }
                }
            }
        }
        // Counts how many times InicGame has run.
        inicis++;
    }

    /// <summary>
    /// No video is offered while estado is "reward".
    /// </summary>
    public bool HayVideoReady()
    {
        if (estado != "reward")
        {
            return Advertisement.IsReady("video");
        }
        return false;
    }

    public void StartVideo()
    {
        if (!HayVideoReady())
        {
            return;
        }
        if (estado != "reward")
        {
            StartCoroutine(DoPreAdv());
        }
    }

    /// <summary>
    /// Fades the pre-banner in over timeFadePreBanner, holds it for the same time, shows the ad if
    /// it is still ready, then fades the banner out and hides it. Readiness is checked again
    /// because it can change during the wait of roughly two timeFadePreBanner periods.
    /// </summary>
    private IEnumerator DoPreAdv()
    {
        Color c = txBanner.color;
        c.a = 0f;
        txBanner.color = c;
        Color ci = imBanner.color;
        ci.a = 0f;
        imBanner.color = ci;
        preBanner.gameObject.SetActive(true);
        float duration = timeFadePreBanner;
        float starttime = Time.realtimeSinceStartup;
        while (true)
        {
            float ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration)
            {
                break;
            }

            float t = ctime / duration;
            c.a = acPreBanner.Evaluate(t);
            // The text and the image share one alpha, so they fade together.
            ci.a = c.a;
            txBanner.color = c;
            imBanner.color = ci;
            yield return new WaitForSeconds(0f);
        }

        yield return new WaitForSeconds(timeFadePreBanner);
        if (Advertisement.IsReady("video"))
        {
            player.PauseAudio(true);
            player.GstUpdt_Incr("nVideoShown");
            ShowOptions options = new ShowOptions();
            // The result of the ad is reported through VideoCallback.
            options.resultCallback = this.VideoCallback;
            Advertisement.Show("video", options);
            // The session video count and last video time are updated only when an ad was actually
            // shown.
            player.sessionVs++;
            player.lastTimeV = Time.realtimeSinceStartup;
        }

        duration = timeFadePreBanner;
        starttime = Time.realtimeSinceStartup;
        while (true)
        {
            float ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration)
            {
                break;
            }

            float t = ctime / duration;
            // The fade-out runs the same curve in reverse by subtracting it from 1.
            c.a = 1f - acPreBanner.Evaluate(t);
            ci.a = c.a;
            txBanner.color = c;
            imBanner.color = ci;
            yield return new WaitForSeconds(0f);
        }

        // Alpha is restored to full before the banner is hidden.
        c.a = 1;
        ci.a = 1f;
        txBanner.color = c;
        imBanner.color = ci;
        preBanner.gameObject.SetActive(false);
    }

    /// <summary>
    /// Polling variant: it calls PrepAdv and then waits up to timeWaitVideoNoreward seconds of real
    /// time for uwpAdvReady, calling PrepAdv again about once every timePollVR. For example, with a
    /// wait of 5 and a poll of 1 it makes about four extra calls. If the ad never becomes ready, no
    /// banner is shown.
    /// </summary>
    private IEnumerator DoPreAdvWS()
    {
        PrepAdv();
        // WaitForSeconds uses scaled time, so this first short delay depends on Time.timeScale.
        yield return new WaitForSeconds(0.2f);
        bool okadv = false;
        float st = Time.realtimeSinceStartup;
        float et = 0f;
        float lastPoll = 0f;
        while (et < timeWaitVideoNoreward)
        {
            if (uwpAdvReady)
            {
                okadv = true;
                break;
            }

            if (et - lastPoll > timePollVR)
            {
                lastPoll = et;
                PrepAdv();
            }

            yield return new WaitForSeconds(0f);
            // et is updated after the yield, so the next readiness check sees the state from the
            // new frame.
            et = Time.realtimeSinceStartup - st;
        }

        if (okadv)
        {
            Color c = txBanner.color;
            c.a = 0f;
            txBanner.color = c;
            Color ci = imBanner.color;
            ci.a = 0f;
            imBanner.color = ci;
            preBanner.gameObject.SetActive(true);
            float duration = timeFadePreBanner;
            float starttime = Time.realtimeSinceStartup;
            while (true)
            {
                float ctime = Time.realtimeSinceStartup - starttime;
                if (ctime > duration)
                {
                    break;
                }

                float t = ctime / duration;
                c.a = acPreBanner.Evaluate(t);
                ci.a = c.a;
                txBanner.color = c;
                imBanner.color = ci;
                yield return new WaitForSeconds(0f);
            }

            yield return new WaitForSeconds(timeFadePreBanner);
            // lastTimeV is set both before and after ShowAdv.
            player.lastTimeV = Time.realtimeSinceStartup;
            player.PauseAudio(true);
            ShowAdv();
            player.GstUpdt_Incr("nVideoShown");
            player.sessionVs++;
            player.lastTimeV = Time.realtimeSinceStartup;
            duration = timeFadePreBanner;
            starttime = Time.realtimeSinceStartup;
            while (true)
            {
                float ctime = Time.realtimeSinceStartup - starttime;
                if (ctime > duration)
                {
                    break;
                }

                float t = ctime / duration;
                c.a = 1f - acPreBanner.Evaluate(t);
                ci.a = c.a;
                txBanner.color = c;
                imBanner.color = ci;
                yield return new WaitForSeconds(0f);
            }

            c.a = 1f;
            ci.a = 1f;
            txBanner.color = c;
            imBanner.color = ci;
            preBanner.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The fill shows the fraction of lifelines left. For example, maxDimeoks 4 with 1 used gives
    /// 0.75. Once every lifeline is used, the fill is 0 and estado becomes "none".
    /// </summary>
    private void ChkEstadoComodines()
    {
        if (dimeoksActual < maxDimeoks)
        {
            // Keeps the divisor at 1 or more, so the fill below never divides by zero.
            if (maxDimeoks < 1)
            {
                maxDimeoks = 1;
            }
            float f = 1f - dimeoksActual * 1f / (maxDimeoks * 1f);
            imgDimeOks.fillAmount = f;
            estado = "base";
            return;
        }
        imgDimeOks.fillAmount = 0f;
        estado = "none";
    }

    /// <summary>
    /// Hints cost puntosXpista only while the game is still unanswered.
    /// </summary>
    public void PistaPenalty()
    {
        if (!gameAnswered)
        {
            player.SetPuntuacionDeltaGameActual(-critGame.puntosXpista);
        }
    }

    public int GetPistaAdicCost()
    {
        return critGame.puntosXpista;
    }

    /// <summary>
    /// In vertical layout the S2/S1 arrangement follows ModoPanelAnswers; otherwise the hints
    /// viewer goes back to its host panel. The page handler is removed before it is possibly added
    /// again, so it is never subscribed twice across calls.
    /// </summary>
    public void InicPistasViewer()
    {
        if (player.isVertical)
        {
            if (player.ModoPanelAnswers == 0)
            {
                ActivaS2S1(false, true);
                SetGameAnswForSlv(false);
            }
            else
            {
                ActivaS2S1(true, true);
                SetGameAnswForMax(false);
            }
        }
        else
        {
            s2enS1 = false;
            rtPanelInvitados.gameObject.SetActive(false);
            rtPanelHostPistas.localScale = Vector3.one;
            ParentPistasViewer(false);
        }
        panelGameCtrlr.UpdateModoS2S1();
        panelGameCtrlr.scrollCtrlr.OnPageChange -= ScrollPageChange;
        if (player.isVertical)
        {
            panelGameCtrlr.scrollCtrlr.OnPageChange += ScrollPageChange;
        }
        else
        {
            panInvBut.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Page 1 undoes the S2-in-S1 mode. Page 0 turns it on, but only in answers mode 1. Nothing
    /// happens outside vertical layout.
    /// </summary>
    public void ScrollPageChange(int qPag)
    {
        if (player.isVertical)
        {
            if (qPag == 1 && s2enS1)
            {
                ActivaS2S1(false, true);
            }
            if (player.ModoPanelAnswers == 1 && qPag == 0 && !s2enS1)
            {
                ActivaS2S1(true, true);
            }
        }
    }

    /// <summary>
    /// Moves the hints viewer and the ARS panel between the guest and host containers and applies
    /// each container's offsets. The summary panel's top margin uses .y in guest mode and .x in
    /// host mode.
    /// </summary>
    public void ParentPistasViewer(bool invitado)
    {
        if (invitado)
        {
            rtPistasViewer.transform.SetParent(rtPanelInvitados.transform);
            // Sibling index 0 places the viewer first among the guest panel's children, so it is
            // drawn beneath them.
            rtPistasViewer.transform.SetSiblingIndex(0);
            rtPistasViewer.localScale = Vector3.one;
            rtPistasViewer.offsetMin = pvInvitadoMinOffset;
            rtPistasViewer.offsetMax = pvInvitadoMaxOffset;
            pgGame2ctrlr.rtPanelResumen.offsetMax = new Vector2(0f, pnlResumenMargTopNorInvit.y);
            rtPanelARS.transform.SetParent(rtPanelInvitadosARS.transform);
            rtPanelARS.localScale = Vector3.one;
            rtPanelARS.offsetMin = Vector3.zero;
            rtPanelARS.offsetMax = Vector3.zero;
        }
        else
        {
            rtPistasViewer.transform.SetParent(rtPanelHostPistas.transform);
            rtPistasViewer.localScale = Vector3.one;
            rtPistasViewer.offsetMin = pvHostMinOffset;
            rtPistasViewer.offsetMax = pvHostMaxOffset;
            rtPanelARS.transform.SetParent(rtPanelHostARS.transform);
            rtPanelARS.localScale = Vector3.one;
            rtPanelARS.offsetMin = Vector3.zero;
            rtPanelARS.offsetMax = Vector3.zero;
            pgGame2ctrlr.rtPanelResumen.offsetMax = new Vector2(0f, pnlResumenMargTopNorInvit.x);
        }
        // After moving the panels, the summary sizes are recalculated and the saved scroll
        // positions are reset.
        pgGame2ctrlr.UpdateSizePanelsResumen();
        pgGame2ctrlr.ResetLasScollPos();
    }

    /// <summary>
    /// Switches the answers mode between 0 and 1, applies the matching layout, and then flips the
    /// S2-in-S1 state.
    /// </summary>
    public void SwitchS2S()
    {
        int modoAnscurr = player.ModoPanelAnswers;
        if (modoAnscurr == 0)
        {
            player.ModoPanelAnswers = 1;
            SetGameAnswForMax(false);
        }
        else
        {
            player.ModoPanelAnswers = 0;
            SetGameAnswForSlv(false);
        }
        ActivaS2S1(!s2enS1, false);
    }
}
