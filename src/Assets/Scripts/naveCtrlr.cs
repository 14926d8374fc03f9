/*
 * Runs the cockpit part of a Unity user page and moves the player's per-circuit progress records
 * (userCtos) forward. The class keeps shared selection state: circuitSelecc, gradoSelecc,
 * circuloSelecc, levelSelecc, gameSelecc, ixUsrCto, the status code gameStatus and the running
 * score puntuacionGameActual. SetPuntuacionGameActual starts a game with its main clock and
 * clepsidra. Score changes go through SetPuntuacionDeltaGameActual or ClepsidraTimeUp, and each
 * redraws the cockpit through UpdateUserPageCpit. GameCompleted adds the score to the current
 * record and uses GameIsEndOfGrade to move it to the next game, level, circle or grade. It then
 * sets gameStatus and gradeNews, logs analytics and saves the configuration. AnimInicRings and the
 * fade coroutines animate the progress rings and grade images when the page is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;

public partial class naveCtrlr : MonoBehaviour

{
    /// <summary>
    /// Coroutine that waits an optional delay and then hides the grade images. It plays
    /// ringsAnimVeces fill-then-drain cycles on the active rings, fades the grade images back in at
    /// the same time, and fills each ring in turn up to the value CalcCircles gave it.
    /// </summary>
    IEnumerator AnimInicRings(float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        // Alpha is set to zero here so that FadeInImgs near the end can fade these images back in
        // from fully transparent.
        Image[] gradosTo = { userGradoTo, userGradoToStar };
        int ngrto = gradosTo.Length;
        for (int i = 0; i < ngrto; i++)
        {
            Color cg = gradosTo[i].color;
            cg.a = 0;
            gradosTo[i].color = cg;
        }
        ShowGradosTo();
        // The circuit's idSpritesCircles and idSpritesCirclesFx indexes pick the base and FX
        // sprite arrays from repoSprites, and both are passed to each CalcCircles call.
        Sprite[] spritesCircDelCto = repoSprites.spritesCircles[gamedefsCtrlr.circuits[circuitSelecc].idSpritesCircles].arraySprites;
        Sprite[] spritesCircFXDelCto = repoSprites.spritesCircles[gamedefsCtrlr.circuits[circuitSelecc].idSpritesCirclesFx].arraySprites;
        int numCircs = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].numCirclesEnGrade;
        ApagaCircs(true);
        // Only as many rings as the grade's numCirclesEnGrade are set up. For example, numCircs 2
        // configures rings 1 and 2 and leaves ring 3 untouched.
        if (numCircs >= 1) CalcCircles(0, userCirc1B, userCirc1F, userCirc1X, spritesCircDelCto, spritesCircFXDelCto);
        if (numCircs >= 2) CalcCircles(1, userCirc2B, userCirc2F, userCirc2X, spritesCircDelCto, spritesCircFXDelCto);
        if (numCircs >= 3) CalcCircles(2, userCirc3B, userCirc3F, userCirc3X, spritesCircDelCto, spritesCircFXDelCto);

        // The fill amounts that CalcCircles just produced are saved before they are zeroed below.
        // They become the final targets of the fill pass after the cycles.
        float fam1 = userCirc1F.fillAmount;
        float fam2 = userCirc2F.fillAmount;
        float fam3 = userCirc3F.fillAmount;

        Color c0 = userCirc1F.color;
        Color c = c0;
        // The original fill direction is saved so that each drain phase can run with the opposite
        // direction and the next cycle can restore it.
        bool cw = userCirc1F.fillClockwise;

        userCirc1F.fillAmount = 0;
        userCirc2F.fillAmount = 0;
        userCirc3F.fillAmount = 0;
        c.a = acRingsFade.Evaluate(0);
        userCirc1F.color = c;
        userCirc2F.color = c;
        userCirc3F.color = c;
        // This array holds only the rings in use. With numCircs 0 it is empty, so the cycles below
        // still take their time but change no image.
        Image[] img = new Image[numCircs];
        if (numCircs >= 1) { userCirc1F.gameObject.SetActive(true); img[0] = userCirc1F; }
        if (numCircs >= 2) { userCirc2F.gameObject.SetActive(true); img[1] = userCirc2F; }
        if (numCircs >= 3) { userCirc3F.gameObject.SetActive(true); img[2] = userCirc3F; }

        int vez = 0; float startime; float ctime; float t; float fam;
        float duration = ringsAnimTime;
        int li = img.Length;

        // Each cycle lasts about twice ringsAnimTime: one phase fills and one phase drains.
        while (vez < ringsAnimVeces)
        {
            // Elapsed time is measured with Time.realtimeSinceStartup, which ignores
            // Time.timeScale.
            startime = Time.realtimeSinceStartup;
            while (true)
            {
                ctime = Time.realtimeSinceStartup - startime;
                if (ctime > duration) break;
                // t is normalised progress from 0 to 1. For example, with duration 0.5 and ctime
                // 0.2, t is 0.4 and both curves are sampled at 0.4.
                t = ctime / duration;
                fam = acRingsAnim.Evaluate(t);
                c.a = acRingsFade.Evaluate(t);
                for (int i = 0; i < li; i++)
                {
                    img[i].fillAmount = fam;
                    img[i].color = c;
                }
                // Resumes on a later frame so the ring updates are spread over frames.
                yield return new WaitForSeconds(0.0f);
            }

            // The loop breaks before t reaches exactly 1, so the rings are forced completely full
            // before the direction flips.
            for (int i = 0; i < li; i++)
                img[i].fillAmount = 1;

            for (int i = 0; i < li; i++)
                img[i].fillClockwise = !cw;

            startime = Time.realtimeSinceStartup;
            while (true)
            {
                ctime = Time.realtimeSinceStartup - startime;
                if (ctime > duration) break;
                t = ctime / duration;
                // Sampling the curves at 1 - t plays both curves backwards, so the rings drain and
                // fade out in reverse of the fill phase.
                fam = acRingsAnim.Evaluate(1 - t);
                c.a = acRingsFade.Evaluate(1 - t);
                for (int i = 0; i < li; i++)
                {
                    img[i].fillAmount = fam;
                    img[i].color = c;
                }
                yield return new WaitForSeconds(0.0f);
            }
            // Rings are forced to empty and the original direction is restored, so every cycle
            // starts from the same state.
            for (int i = 0; i < li; i++)
                img[i].fillAmount = 0;

            for (int i = 0; i < li; i++)
                img[i].fillClockwise = cw;

            vez++;
        }

        // Restores the colour, including alpha, that was captured before the cycles began. The
        // fade curve may have left a different alpha.
        userCirc1F.color = c0;
        userCirc2F.color = c0;
        userCirc3F.color = c0;

        // Started as a separate coroutine so the grade images fade in while the rings below fill
        // one after another.
        StartCoroutine(FadeInImgs(gradosTo, gradesToAnimTime, acGradeToFade, 0));

        for (int i = 0; i < li; i++)
        {
            if (i >= numCircs) continue;
            startime = Time.realtimeSinceStartup;
            // Each ring goes back to its saved CalcCircles value: ring 0 to fam1, ring 1 to fam2,
            // ring 2 to fam3.
            float toFam = i == 0 ? fam1 : i == 1 ? fam2 : fam3;
            while (true)
            {
                ctime = Time.realtimeSinceStartup - startime;
                if (ctime > ringsAnimTimeGameLevel) break;
                t = ctime / ringsAnimTimeGameLevel;
                fam = acRingsAnim.Evaluate(t);
                // The fill stops as soon as the curve passes the target. With a linear curve,
                // ringsAnimTimeGameLevel 2 and toFam 0.4, it stops after about 0.8 s, and the line
                // after the loop snaps the ring to exactly 0.4.
                if (fam > toFam) break;
                img[i].fillAmount = fam;
                yield return new WaitForSeconds(0.0f);
            }
            img[i].fillAmount = toFam;
        }
        EnciendeCircs(numCircs, circuloSelecc);
    }

    /// <summary>
    /// Coroutine that drives the alpha of every image along curve ac over animDuration seconds of
    /// real time, keeping each image's RGB. At the end it sets alpha to 1, whatever value the curve
    /// ends on.
    /// </summary>
    IEnumerator FadeInImgs(Image[] img, float animDuration, AnimationCurve ac, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        float startime; float ctime; float t;
        float duration = animDuration;
        int li = img.Length;
        startime = Time.realtimeSinceStartup;
        while (true)
        {
            ctime = Time.realtimeSinceStartup - startime;
            if (ctime > duration) break;
            t = ctime / duration;
            for (int i = 0; i < li; i++)
            {
                Color c = img[i].color;
                c.a = ac.Evaluate(t);
                img[i].color = c;
            }
            yield return new WaitForSeconds(0.0f);
        }
        for (int i = 0; i < li; i++)
        {
            Color c = img[i].color;
            c.a = 1;
            img[i].color = c;
        }
    }
    /// <summary>
    /// Same fade as FadeInImgs but for Text components. It keeps each text's RGB, and final alpha
    /// is 1.
    /// </summary>
    IEnumerator FadeInTexts(Text[] txts, float animDuration, AnimationCurve ac, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        float startime; float ctime; float t;
        float duration = animDuration;
        int li = txts.Length;
        startime = Time.realtimeSinceStartup;
        while (true)
        {
            ctime = Time.realtimeSinceStartup - startime;
            if (ctime > duration) break;
            t = ctime / duration;
            for (int i = 0; i < li; i++)
            {
                Color c = txts[i].color;
                c.a = ac.Evaluate(t);
                txts[i].color = c;
            }
            yield return new WaitForSeconds(0.0f);
        }
        for (int i = 0; i < li; i++)
        {
            Color c = txts[i].color;
            c.a = 1;
            txts[i].color = c;
        }
    }

    /// <summary>
    /// Sets which cockpit widgets are visible and enabled, and the status and button texts, for
    /// gameStatus 0 to 5. Any other value changes none of them, and pnlCtrlStar.ChkAnimButton runs
    /// in every case. When puntuacIsDelta is true the counter is updated with SetValorTo, otherwise
    /// with ReSetValor.
    /// </summary>
    public void UpdateUserPageCpit(bool puntuacIsDelta = true)
    {
        // The codes as this class sets them: 0 is the reset state in ChangeUserCto, 1 a game in
        // play, 2 a game selected and ready, 3 a grade finished, 4 a circuit completed, and 5 all
        // circuits completed.
        if (gameStatus == 0)
        {
            CpitPuntCounter.gameObject.SetActive(false);
            CpitTimmer.gameObject.SetActive(false);
            CpitClepsidra.gameObject.SetActive(false);
            CpitIndicacionesGameActual.text = "";
            CpitIndicacionesGameActual.enabled = false;
            CpitPuntuacBut.enabled = false;
            imPuntBut.enabled = false;
            UpdateButonNextGame(true, sStart);
        }
        else if (gameStatus == 1)
        {
            CpitPuntCounter.gameObject.SetActive(true);
            if (puntuacIsDelta)
                CpitPuntCounter.SetValorTo(puntuacionGameActual);
            else
                CpitPuntCounter.ReSetValor(puntuacionGameActual);
            CpitIndicacionesGameActual.text = "";
            CpitIndicacionesGameActual.enabled = false;
            CpitPuntuacBut.enabled = true;
            imPuntBut.enabled = true;
            UpdateButonNextGame(true, "start");
        }
        else if (gameStatus == 2)
        {
            CpitPuntCounter.gameObject.SetActive(false);
            CpitTimmer.gameObject.SetActive(false);
            CpitClepsidra.gameObject.SetActive(false);
            CpitIndicacionesGameActual.text = sStartGame + " ...";
            CpitIndicacionesGameActual.enabled = true;
            CpitPuntuacBut.enabled = true;
            imPuntBut.enabled = true;
            UpdateButonNextGame(true, sStart);
        }
        else if (gameStatus == 3)
        {
            CpitPuntCounter.gameObject.SetActive(false);
            CpitTimmer.gameObject.SetActive(false);
            CpitClepsidra.gameObject.SetActive(false);
            CpitIndicacionesGameActual.text = sStartGameOrGrade + " ... ";
            CpitIndicacionesGameActual.enabled = true;
            CpitPuntuacBut.enabled = false;
            imPuntBut.enabled = false;
            UpdateButonNextGame(false, sStartGameOrGrade);
        }
        else if (gameStatus == 4)
        {
            CpitPuntCounter.gameObject.SetActive(false);
            CpitTimmer.gameObject.SetActive(false);
            CpitClepsidra.gameObject.SetActive(false);
            CpitIndicacionesGameActual.text = sCircuitCompleted + " ... ";
            CpitIndicacionesGameActual.enabled = true;
            CpitPuntuacBut.enabled = false;
            imPuntBut.enabled = false;
            UpdateButonNextGame(false, sCircuitCompleted);
        }
        else if (gameStatus == 5)
        {
            CpitPuntCounter.gameObject.SetActive(false);
            CpitTimmer.gameObject.SetActive(false);
            CpitClepsidra.gameObject.SetActive(false);
            CpitIndicacionesGameActual.text = sAllCircuitsCongrats;
            CpitIndicacionesGameActual.enabled = true;
            CpitPuntuacBut.enabled = false;
            imPuntBut.enabled = false;
            UpdateButonNextGame(false, sAllCircuitsCompleted);
        }
        pnlCtrlStar.ChkAnimButton();
    }
    /// <summary>
    /// Reapplies only the localised strings for the current gameStatus, without touching
    /// visibility. Its texts have to stay in step with the ones UpdateUserPageCpit and
    /// UpdateButonNextGame set for the same status.
    /// </summary>
    void UpdateUserPageCpitLang()
    {
        if (gameStatus == 0)
        {
            CpitIndicacionesGameActual.text = "";
            userNewGameText.text = sStart;
        }
        else if (gameStatus == 1)
        {
            CpitIndicacionesGameActual.text = "";
            userNewGameText.text = sStart;
        }
        else if (gameStatus == 2)
        {
            CpitIndicacionesGameActual.text = sStartGame + " ...";
            userNewGameText.text = sStart;
        }
        else if (gameStatus == 3)
        {
            CpitIndicacionesGameActual.text = sStartGameOrGrade + " ... ";
            userNewGameText.text = sStartGameOrGrade;
        }
        else if (gameStatus == 4)
        {
            CpitIndicacionesGameActual.text = sCircuitCompleted + " ... ";
            userNewGameText.text = sCircuitCompleted;
        }
        else if (gameStatus == 5)
        {
            CpitIndicacionesGameActual.text = sAllCircuitsCongrats;
            userNewGameText.text = sAllCircuitsCompleted;
        }
    }

    /// <summary>
    /// Both branches show the given text. The on flag only decides whether userNewGameImg1 follows
    /// mantainOldButtonNext or is forced off.
    /// </summary>
    void UpdateButonNextGame(bool on, string text)
    {
        if (on)
        {
            userNewGameText.text = text;
            userNewGameText.enabled = true;
            userNewGameImg1.enabled = mantainOldButtonNext;
        }
        else
        {
            userNewGameText.text = text;
            userNewGameText.enabled = true;
            userNewGameImg1.enabled = false;
        }
    }

    /// <summary>
    /// Applies the vertical or horizontal scale to the go button. When the game has a timer it also
    /// shows or hides the clock and moves and scales the clepsidra for that orientation.
    /// </summary>
    public void CpitOrientation()
    {
        if (isVertical)
            rtButGoGame.localScale = new Vector3(goGameScaleX_ver, goGameScaleY_ver, 1);
        else
            rtButGoGame.localScale = new Vector3(goGameScaleX_hor, goGameScaleY_hor, 1);

        // The go-button scale is applied before this return, so it changes with orientation even
        // in games without a timer.
        if (!gameHasTimmer)
            return;
        if (isVertical)
        {

            CpitTimmer.Hide();
            rtClepsidra.anchoredPosition = new Vector2(clepsPosX_ver, clepsPosY_ver);
            rtClepsidra.localScale = new Vector3(clepsScale_ver, clepsScale_ver, 1);
        }
        else
        {
            CpitTimmer.Show();
            float qx = clepsPosX_hor;
            // In landscape, the x position clepsPosX_horClock4d is used instead of clepsPosX_hor
            // when gameTime is below 1 * 60 and the clock has no lead0s.
            if (gameTime < (1f * 60) && !CpitTimmer.lead0s)
                qx = clepsPosX_horClock4d;
            rtClepsidra.anchoredPosition = new Vector2(qx, clepsPosY_hor);
            rtClepsidra.localScale = new Vector3(clepsScale_hor, clepsScale_hor, 1);
        }

    }

    /// <summary>
    /// Handler for the clepsidra's OnClockEnd. It takes gamePuntosXtime off the score without going
    /// below zero. For example, 25 with a deduction of 4 becomes 21, and 3 becomes 0.
    /// </summary>
    public void ClepsidraTimeUp()
    {
        int pts = puntuacionGameActual - gamePuntosXtime;
        if (pts< 0) pts = 0;
        puntuacionGameActual = pts;
        UpdateUserPageCpit(true);
    }
    /// <summary>
    /// Handler for the main clock's OnClockEnd. It stops the clepsidra so its end handler no longer
    /// deducts points once the game time has run out.
    /// </summary>
    public void TimeUp()
    {
        CpitClepsidra.Stop();
    }

    /// <summary>
    /// Adds a positive or negative delta, clamped at zero: a score of 3 with a delta of -5 gives 0.
    /// It also marks the game as in play (status 1) and animates the counter toward the new value.
    /// </summary>
    public void SetPuntuacionDeltaGameActual(int qDelta)
    {
        int npts = puntuacionGameActual;
        npts += qDelta;
        if (npts < 0) npts = 0;
        puntuacionGameActual = npts;
        gameStatus = 1;
        UpdateUserPageCpit(true);
    }
    /// <summary>
    /// Clears the score without changing gameStatus.
    /// </summary>
    public void SetPuntuacionTo0()
    {
        puntuacionGameActual = 0;
        UpdateUserPageCpit(true);
    }
    /// <summary>
    /// Starts a game. The opening score is qPuntos, clamped at zero, plus the whole time bonus
    /// puntosXtime. The counter is reset to that value instead of animated. A positive totGameTime
    /// also starts the main clock and the clepsidra.
    /// </summary>
    public void SetPuntuacionGameActual(int qPuntos, int puntosXtime, int totGameTime)
    {
        gameTimeStart = Time.time;
        if (qPuntos < 0) qPuntos = 0;
        puntuacionGameActual = qPuntos + puntosXtime;
        gameStatus = 1;
        UpdateUserPageCpit(false);

        // gameTime and gameHasTimmer must be set before CpitOrientation runs below, because that
        // method reads both.
        gameTime = totGameTime;
        gameHasTimmer = gameTime > 0;
        // Each clepsidra expiry costs a tenth of the time bonus, rounded down. With puntosXtime 45
        // the deduction is 4, and with 9 it is 0.
        gamePuntosXtime = Mathf.FloorToInt(puntosXtime * 0.1f);
        float cleps = gameTime * 0.1f;

        if (gameHasTimmer)
        {
            CpitTimmer.gameObject.SetActive(true);
            CpitClepsidra.gameObject.SetActive(true);
            CpitClepsidra.Show();
            CpitOrientation();
            // Removing the handler before adding it keeps a single subscription when a game is
            // started more than once. Removing a handler that is not subscribed has no effect on a
            // C# event.
            CpitTimmer.OnClockEnd -= TimeUp;
            CpitTimmer.OnClockEnd += TimeUp;
            // The main clock gets gameTime * 60 and the clepsidra gets gameTime * 0.1. For
            // example, totGameTime 5 gives StartClck(300, 0) and StartClck(0.5).
            CpitTimmer.StartClck(gameTime * 60f, 0f);  // STARTS CLOCK -> 
            CpitClepsidra.OnClockEnd -= ClepsidraTimeUp;
            CpitClepsidra.OnClockEnd += ClepsidraTimeUp;
            CpitClepsidra.StartClck(cleps);        // STARTS CLEPSIDRA <-
        }
        else
        {
            CpitTimmer.gameObject.SetActive(false);
            CpitClepsidra.gameObject.SetActive(false);
        }

    }
    
    /// <summary>
    /// For every record of circuit qCto, clears both the circuit-active and grade-active flags. It
    /// then re-activates the grade toGrade, unless that record has status 2, which is the status
    /// GameCompleted gives a finished grade.
    /// </summary>
    public void ChangeUserGradeEnCto(int qCto, int toGrade)
    {
        for (int i = 0; i < userCtos.Length; i++)
        {
            if (userCtos[i].cto == qCto)
            {
                userCtos[i].ctoActivo = false;
                userCtos[i].gradActivo = false;
                if (toGrade == userCtos[i].grad)
                {
                    if (userCtos[i].status != 2)
                        userCtos[i].gradActivo = true;
                }
            }
        }
    }
    /// <summary>
    /// Linear search for the first record that matches both circuit and grade. Returns null when
    /// none matches.
    /// </summary>
    public usrCtoReg userCto(int qCto, int qGrade)
    {
        for (int i = 0; i < userCtos.Length; i++)
        {
            if (userCtos[i].cto == qCto && userCtos[i].grad == qGrade)
                return userCtos[i];
        }
        return null;
    }
    /// <summary>
    /// Same search as userCto but returns the array index, or -1 when no record matches.
    /// </summary>
    public int userCtoIx(int qCto, int qGrade)
    {
        for (int i = 0; i < userCtos.Length; i++)
        {
            if (userCtos[i].cto == qCto && userCtos[i].grad == qGrade)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// Selects circuit toCto. A completed circuit goes to status 4, or 5 if all circuits are
    /// complete, and loads its last record. Otherwise it picks a record of that circuit, makes it
    /// the only active one, loads its selection, and shows the page ready to play (status 2).
    /// </summary>
    public void ChangeUserCto(int toCto)
    {
        gameStatus = 0;
        if (CircuitCompleted(toCto))
            gameStatus = 4;
        // This check comes after the single-circuit check so that "all completed" (5) wins over
        // "circuit completed" (4).
        if (AllCircuitCompleted())
            gameStatus = 5;
        if (gameStatus == 4 || gameStatus == 5)
        {
            FindLastAndInicGradeOfCto(toCto);
            UpdateUserPage();
            return;
        }

        int ixu = -1;
        for (int i = 0; i < userCtos.Length; i++)
        {
            if (userCtos[i].cto == toCto)
            {
                if (userCtos[i].gradActivo)
                {
                    ixu = i;
                    break;
                }
            }
        }
        // Second choice is a record with status 1. The loop does not break, so the last such
        // record of the circuit wins.
        if (ixu < 0)
        {
            for (int i = 0; i < userCtos.Length; i++)
            {
                if (userCtos[i].cto == toCto)
                {
                    if (userCtos[i].status == 1)
                        ixu = i;
                }
            }
        }
        // Last resort is the first record of the circuit. If the circuit has no record at all, ixu
        // stays -1 and only the page is refreshed with gameStatus 0.
        if (ixu < 0)
        {
            for (int i = 0; i < userCtos.Length; i++)
            {
                if (userCtos[i].cto == toCto)
                {
                    ixu = i;
                    break;
                }
            }
        }
        if (ixu >= 0)
        {
            // ctoActivo is cleared on the records of every circuit, so afterwards exactly one
            // record carries it. gradActivo is not cleared on the other records.
            for (int i = 0; i < userCtos.Length; i++)
                userCtos[i].ctoActivo = false;
            userCtos[ixu].ctoActivo = true;
            userCtos[ixu].gradActivo = true;
            userCtos[ixu].status = 1;
            usrCtoReg rq = userCtos[ixu];
            ixUsrCto = ixu;
            circuitSelecc = rq.cto;
            gradoSelecc = rq.grad;
            circuloSelecc = rq.circ;
            levelSelecc = rq.lev;
            gameSelecc = rq.game;
            UpdateGradoSelcc(ixUsrCto);
            gradoActual = SelectGradoActual(circuitSelecc);
            ReCalcUsrCto(ixUsrCto);
            gameStatus = 2;
            UpdatePuntos(rq);
            UpdateUserPage();
        }
        else
        {
            UpdateUserPage();
        }
    }

    /// <summary>
    /// Compares the current circle, level and game selection with the last indexes of the record's
    /// circuit and grade. The flags are nested: esEndGrade implies esEndCirc, which implies
    /// esEndLev, which implies esEndGam. All four stay false when cix is negative.
    /// </summary>
    void GameIsEndOfGrade(int cix, out bool esEndGrade, out bool esEndCirc, out bool esEndLev, out bool esEndGam)
    {
        esEndGrade = false;
        esEndCirc = false;
        esEndLev = false;
        esEndGam = false;
        if (cix < 0) return;
        int cIx = userCtos[cix].cto;
        int gIx = userCtos[cix].grad;
        Circuit xCir = gamedefsCtrlr.circuits[cIx];
        Grade xGrd = xCir.grades[gIx];
        Circle xCrc = xGrd.circles[circuloSelecc];
        Level xLev = xCrc.levels[levelSelecc];

        // Example: 3 grades, 2 circles, 4 levels and 5 games per level. At grade 2, circle 1,
        // level 3, game 4 all four flags are true. At grade 0 with the same other indexes, every
        // flag except esEndGrade is true.
        int maxGrd = xCir.grades.Length - 1;
        int maxCrc = xGrd.circles.Length - 1;
        int maxLev = xCrc.levels.Length - 1;
        int maxGam = xLev.numGamesEnLevel - 1;

        if (maxGrd == gradoSelecc && maxCrc == circuloSelecc && maxLev == levelSelecc && maxGam == gameSelecc)
            esEndGrade = true;
        if (maxCrc == circuloSelecc && maxLev == levelSelecc && maxGam == gameSelecc)
            esEndCirc = true;
        if (maxLev == levelSelecc && maxGam == gameSelecc)
            esEndLev = true;
        if (maxGam == gameSelecc)
            esEndGam = true;
    }

    /// <summary>
    /// Scans from the end, so it loads the highest-index record of the circuit into the selection.
    /// Returns false, with nothing changed, when the circuit has no record. It does not touch
    /// gameStatus or the active flags.
    /// </summary>
    public bool FindLastAndInicGradeOfCto(int qCto)
    {
        int ix = -1;
        int max = userCtos.Length;
        for (int i = max - 1; i >= 0; i--)
        {
            if (userCtos[i].cto == qCto)
            {
                ix = i;
                break;
            }
        }
        if (ix < 0)
            return false;
        ixUsrCto = ix;
        usrCtoReg rq = userCtos[ixUsrCto];
        circuitSelecc = rq.cto;
        gradoSelecc = rq.grad;
        circuloSelecc = rq.circ;
        levelSelecc = rq.lev;
        gameSelecc = rq.game;
        UpdateGradoSelcc(ixUsrCto);
        gradoActual = SelectGradoActual(circuitSelecc);
        ReCalcUsrCto(ixUsrCto);
        UpdatePuntos(rq);
        return true;
    }

    /// <summary>
    /// Expects the circuit's records to sit in consecutive slots, one per grade, starting at the
    /// first match ix, so ix + j is grade j. It picks the first unfinished grade from qDesde
    /// upward, wrapping round to grade 0, and marks it status 1. circuitSelecc is not set here; the
    /// shown callers pass circuitSelecc as qCto.
    /// </summary>
    public bool FindAndInicNextGame(int qCto, int qDesde = 0)
    {// start from grade qDesde
        int ix = -1;
        for (int i = 0; i < userCtos.Length; i++)
        {
            if (userCtos[i].cto == qCto)
            {
                ix = i;
                break;
            }
        }
        if (ix < 0)
            return false;
        int n = gamedefsCtrlr.circuits[qCto].grades.Length;
        int jx = -1;
        for (int j = qDesde; j < n; j++)
        {
            if (userCtos[ix + j].status != 2)
            {
                jx = ix + j;
                break;
            }
        }
        // Wrap-around example: 4 grades with statuses [0, 2, 2, 2] and qDesde 2. Grades 2 and 3
        // are finished, so the second loop picks grade 0.
        if (jx < 0)
        {
            for (int j = 0; j < qDesde; j++)
            {
                if (userCtos[ix + j].status != 2)
                {
                    jx = ix + j;
                    break;
                }
            }
        }
        if (jx < 0)
            return false; // no more
        ixUsrCto = jx;
        userCtos[ixUsrCto].status = 1;
        usrCtoReg rq = userCtos[ixUsrCto];
        gradoSelecc = rq.grad;
        circuloSelecc = rq.circ;
        levelSelecc = rq.lev;
        gameSelecc = rq.game;
        UpdateGradoSelcc(ixUsrCto);
        gradoActual = SelectGradoActual(circuitSelecc);
        ReCalcUsrCto(ixUsrCto);

        UpdatePuntos(rq);
        return true;
    }

    /// <summary>
    /// Completes up to gSkip games, each scored as floor(puntosGame * pctgPuntos / 100). With
    /// pctgPuntos 50 and puntosGame 25, each scores 12. Only the last game may show the
    /// celebration. A gSkip of 1 or less still completes exactly one game.
    /// </summary>
    public void SkipGames(int gSkip, int pctgPuntos, bool conCelebracion = false)
    {
        float pctg = pctgPuntos * 1f / 100f;
        int u0 = 0;
        for (int i = 0; i < gSkip - 1; i++)
        {
            // The record is looked up again on each pass because GameCompleted may have moved the
            // selection to another grade. Skipping stops early once that grade is finished (status
            // 2) or has no record.
            u0 = userCtoIx(circuitSelecc, gradoSelecc);
            if (u0 < 0) return;
            int status0 = userCtos[u0].status;
            if (status0 == 2) return;
            puntuacionGameActual = Mathf.FloorToInt(gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].circles[circuloSelecc].levels[levelSelecc].critGame.puntosGame * pctg);
            GameCompleted(false);
        }
        u0 = userCtoIx(circuitSelecc, gradoSelecc);
        if (u0 < 0) return;
        int status = userCtos[u0].status;
        if (status == 2) return;
        puntuacionGameActual = Mathf.FloorToInt(gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].circles[circuloSelecc].levels[levelSelecc].critGame.puntosGame * pctg);
        GameCompleted(conCelebracion);
    }
    /// <summary>
    /// Ends the current game. It adds its score to the record, works out how far the selection
    /// advances and the resulting gameStatus, checks the high-score table, and then either shows
    /// the end-of-game panel or just refreshes the user page. It finishes by saving the
    /// configuration.
    /// </summary>
    public void GameCompleted(bool conCelbracion = true)
    {
        startnewgame = true;
        gameCreator.lastGame = false;
        ScoreData scoreData;
        // Snapshot of the position, grade and totals from before this game's points are added.
        // These old values go into ScoreData and are used to tell whether the grade's star has
        // changed.
        int g0cto = circuitSelecc;
        int g0Gr = gradoSelecc;
        int g0Crc = circuloSelecc;
        int g0Lvl = levelSelecc;
        int g0nLvl = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].circles[circuloSelecc].numLevelsEnCircle;
        int g0Grd = gradoActual;
        int g0pCto = totUserPtosCto;
        int g0pGr = totUserPtosGrad; 
        int g0sGr = GetStarGrado(circuitSelecc, g0Gr, g0pGr);
        
        int pantsPCto = 0;
        int pantsPGrd = 0;
        int u0 = userCtoIx(circuitSelecc, gradoSelecc);
        if (u0 >= 0)
        {
            // The game's score counts toward both the grade total and the current level total. The
            // level total is reset whenever the selection moves to a new level or circle.
            userCtos[u0].gradPuntos += puntuacionGameActual;
            userCtos[u0].levPuntos += puntuacionGameActual;
            pantsPGrd = userCtos[u0].gradPuntos;
        }
        int g1sGr = GetStarGrado(circuitSelecc, g0Gr, pantsPGrd);
        UpdatePuntos(userCtos[u0]);
        // Read after UpdatePuntos so it includes this game's points, for the reward threshold
        // check below.
        pantsPCto = totUserPtosCto;
        GetProfPromo();

        GstUpdt_Suma("tPtos", puntuacionGameActual, null);
        GstUpdt_Incr("nGames", null);
        // The level-up event uses the stored game count as its level parameter. It is only sent
        // when the config and its gst object exist.
        if (cfgActual != null && cfgActual.gst != null)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(
                Firebase.Analytics.FirebaseAnalytics.EventLevelUp,
                Firebase.Analytics.FirebaseAnalytics.ParameterLevel,
                cfgActual.gst.nGames);
        }
        
        // Both comparisons are strict, so the prompt is armed only in circuit 0 when this game
        // moves the total from below ptosAskReward to above it. With a threshold of 100, 90 to 110
        // arms it, but 90 to 100 or 100 to 120 does not.
        if (circuitSelecc == 0 && g0pCto < ptosAskReward && pantsPCto > ptosAskReward)
            momentAskReward = true;

        bool _esEndGrd;
        bool _esEndCrc;
        bool _esEndLev;
        bool _esEndGam;
        GameIsEndOfGrade(u0, out _esEndGrd, out _esEndCrc, out _esEndLev, out _esEndGam);
        // Finishing the circuit's last grade: the record is marked completed (status 2) and the
        // status becomes 3, 4 or 5. Only at 3 does the search for the next unfinished grade start
        // again from grade 0.
        if (_esEndGrd)
        {
            userCtos[u0].status = 2;
            ReCalcUsrCto(u0);
            userCtos[u0].gamesCompletos += 1;
            userCtos[u0].levelsCompletos += 1;
            gradoActual = SelectGradoActual(circuitSelecc);
            gameStatus = 3;
            if (CircuitCompleted(circuitSelecc))
                gameStatus = 4;
            if (AllCircuitCompleted())
                gameStatus = 5;
            if (gameStatus == 3)
                FindAndInicNextGame(circuitSelecc, 0);
            PrepareGradeActToAnimOnReady(true);
        }
        else
        {
            gameStatus = 2;
            // The grade's last circle is done but the grade is not the circuit's last one. The
            // grade is marked completed, and the search for the next unfinished grade starts at
            // this grade index and wraps.
            if (_esEndCrc) // incluye esEndLev esEndGam
            {

                userCtos[u0].status = 2;
                ReCalcUsrCto(u0);
                userCtos[u0].gamesCompletos += 1;
                userCtos[u0].levelsCompletos += 1;
                FindAndInicNextGame(circuitSelecc, gradoSelecc);
            }
            else if (_esEndLev) // incluye esEndGam
            {
                // Last level of a circle: the selection moves to the next circle at level 0 and
                // game 0, with a fresh level total.
                userCtos[u0].game = 0;
                userCtos[u0].lev = 0;
                userCtos[u0].circ += 1;
                userCtos[u0].levPuntos = 0;
                usrCtoReg rqm1 = userCtos[u0];
                circuloSelecc = rqm1.circ;
                levelSelecc = rqm1.lev;
                gameSelecc = rqm1.game;
                ReCalcUsrCto(u0);
                UpdatePuntos(rqm1);
            }
            else if (_esEndGam)
            {
                // Last game of a level: the selection moves to the next level at game 0 within the
                // same circle.
                userCtos[u0].game = 0;
                userCtos[u0].lev += 1;
                userCtos[u0].levPuntos = 0;
                usrCtoReg rqm1 = userCtos[u0];
                levelSelecc = rqm1.lev;
                gameSelecc = rqm1.game;
                ReCalcUsrCto(u0);
                UpdatePuntos(rqm1);
            }
            else
            {
                // Ordinary case: only the game index moves forward, and the completed-games count
                // goes up.
                userCtos[u0].game += 1;
                userCtos[u0].gamesCompletos += 1;
                gameSelecc = userCtos[u0].game;
            }
        }
        // A change in the grade's star, comparing before and after this game's points, also starts
        // the grade animation.
        bool graduacCambioEnElotherGrade = !(g0sGr == g1sGr);
        if (graduacCambioEnElotherGrade)
            PrepareGradeActToAnimOnReady(true);

        bool nuevaPuntuacionCircuito = false;

        bool nuevaPuntuacionGrado = false;
        bool puntuacionDelGradoEstaBien = false;
        HsReg nuevo_p = new HsReg(cfgActual.uUser.uName, cfgActual.uid, cfgActual.uUser.sAvatar, gradoActual, GetStarGrado(circuitSelecc, gradoActual, pantsPGrd), totUserPtosCto);
        // The new entry is built from the updated circuit total. Whether
        // scoreActual.ChkScore(nuevo_p, 10) accepts it decides the flags below and the analytics
        // post. ChkSrvrHS is called whether or not it was accepted.
        bool nueva_p = scoreActual.ChkScore(nuevo_p, 10);

        if (nueva_p)
        {
            // The wf value of the active circuit decides which of the two flags is set. Either one
            // makes nuevaPuntuacion 1 below.
            if (cfgActual.gameCircuitActual.wf == "w")
                nuevaPuntuacionGrado = true;
            else
                puntuacionDelGradoEstaBien = true;

              Firebase.Analytics.FirebaseAnalytics.LogEvent(
                Firebase.Analytics.FirebaseAnalytics.EventPostScore,
                new Firebase.Analytics.Parameter[] {
                    new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterScore, totUserPtosCto),
                    new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, cfgActual.gst.nGames),
                    new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterCharacter, panelAnswers.infoLevel),
                  }
                );
        }
        ChkSrvrHS(scoreActual, nuevo_p, nueva_p);

        int gradeNewToShow = g0Grd != gradoActual ? gradoActual : g0Grd;
        int oldStarToShow = graduacCambioEnElotherGrade ? g1sGr : 0;
        // The news code is chosen in priority order: 6 all circuits, 5 circuit, 4 grade finished
        // with a new gradoActual, 3 grade finished, 2 level, 1 game, 0 nothing. Because the end
        // flags are nested, the most complete step is tested first.
        gradeNews = 0;
        if (gameStatus == 5)
            gradeNews = 6;
        else if (gameStatus == 4)
            gradeNews = 5;
		else if (_esEndGrd || _esEndCrc)
        {
            if(g0Grd != gradoActual)
                gradeNews = 4;
            else
                gradeNews = 3;
        }
        else if (_esEndLev)
            gradeNews = 2;
        else if (_esEndGam)
            gradeNews = 1;


        int nuevaPuntuacion;
        if (nuevaPuntuacionGrado == true || nuevaPuntuacionCircuito == true || puntuacionDelGradoEstaBien == true)
            nuevaPuntuacion = 1;
        else
            nuevaPuntuacion = 0;

        if (nuevaPuntuacion > 0)
            hsCtrlr.hsHasChanged = true;

        // With celebration, the old and new totals go to gameEndCtrlr and panel 5 is shown.
        // Without it, as in the intermediate games of SkipGames, only the user page is refreshed.
        if (conCelbracion)
        {
            scoreData = new ScoreData(g0cto, g0Gr, g0Crc, g0Lvl, g0nLvl, puntuacionGameActual, pantsPGrd, pantsPCto, g0pGr, g0pGr, g0pCto, g1sGr, gradeNews, oldStarToShow, gradeNewToShow,
                nuevaPuntuacion, nuevaPuntuacionGrado, nuevaPuntuacionCircuito, puntuacionDelGradoEstaBien);
            gameEndCtrlr.PrepareGameEnd(scoreData);
            UpadteActivePanels(5);
        }
        else
            UpdateUserPage();
        Debug.Log("Game Completed");
        // The first flag passed to the save is whether the high-score table took a new entry.
        StoreCfgToDisk((nuevaPuntuacion>0), false, false, false, false, false);
    }

    /// <summary>
    /// Sets the static instance and caches the clepsidra's RectTransform, which CpitOrientation
    /// positions and scales. It also deactivates every canvas in xCanvas, so panels stay hidden
    /// until they are activated.
    /// </summary>
    void Awake()

    {
        esFirebase = true;
        instance = this;
        listo = false;
        rtClepsidra = CpitClepsidra.transform.GetComponent<RectTransform>();

        for (int i = 0; i < xCanvas.Length; i++)
            xCanvas[i].gameObject.SetActive(false);
        coUpdateActivePanel = null;
    }

    /// <summary>
    /// Singleton guard: the first instance survives scene loads, and any later one destroys its own
    /// GameObject.
    /// </summary>
    void DontDestroyAwake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Shows or hides the page-icon panel and sets both page arrow images to alpha 1 or 0, keeping
    /// their RGB.
    /// </summary>
    void SetImgsPagsOnOff(bool on)
    {
        rtPanelIcosPags.gameObject.SetActive(on);
        float al = on ? 1f : 0f;
        Color c = imButShoPagIzda.color;
        c.a = al;
        imButShoPagIzda.color = c;
        c = imButShoPagDcha.color;
        c.a = al;
        imButShoPagDcha.color = c;
    }

}
