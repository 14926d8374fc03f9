/*
 * Partial MonoBehaviour code that picks the player's active circuit-and-grade record and fills the
 * user page with grade badges, star ratings, counters and progress rings. The selection fields set
 * in SelectUserCto (circuitSelecc, gradoSelecc, circuloSelecc, levelSelecc, gameSelecc, ixUsrCto)
 * drive what the page builds in UpdateUserPage. Progress helpers turn a circle/level/game position
 * into running totals by walking the circuit definitions in gamedefsCtrlr. "W" helpers read the
 * world record in cfgActual.wfctos through kcircuits instead. Each animated element uses one
 * pattern: Prepare...OnReady hides it and raises an onReady flag, Anim... plays it once and clears
 * the flag, and ...Reset shows the final state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public partial class naveCtrlr : MonoBehaviour
{


    /// <summary>
    /// Picks the record to show in three passes and stops at the first match: a record with both
    /// ctoActivo and gradActivo, else the first with gradActivo, else index 0. Each pass copies the
    /// record's position into the selection fields, syncs the circuit dropdown, recomputes points
    /// and the last passed grade, then redraws the user page. With an empty userCtos nothing is
    /// selected or redrawn.
    /// </summary>
    public void SelectUserCto()
    {
        bool toRet = false;
        for (int i = 0; i < userCtos.Length; ++i)
        {
            if (userCtos[i].ctoActivo && userCtos[i].gradActivo)
            {
                toRet = true;
                usrCtoReg auxUserCto = userCtos[i];

                ixUsrCto = i;
                circuitSelecc = auxUserCto.cto;
                gradoSelecc = auxUserCto.grad;
                circuloSelecc = auxUserCto.circ;
                levelSelecc = auxUserCto.lev;
                gameSelecc = auxUserCto.game;

                dGameCircuits.value = circuitSelecc;

                UpdatePuntos(auxUserCto);
                gradoActual = SelectGradoActual(circuitSelecc);

                UpdateUserPage();
                return;
            }

        }

        // Second pass: keep the first grade still flagged active, but make it the only active
        // circuit.
        for (int i = 0; i < userCtos.Length; ++i)
        {
            if (userCtos[i].gradActivo)
            {
                toRet = true;
                for (int j = 0; j < userCtos.Length; ++j)
                    userCtos[j].ctoActivo = false;

                userCtos[i].ctoActivo = true;
                // Status 1 is assigned whenever a record is forced active; status 2 is read
                // elsewhere as grade passed.
                userCtos[i].status = 1;

                usrCtoReg auxUserCto = userCtos[i];

                ixUsrCto = i;
                circuitSelecc = auxUserCto.cto;
                gradoSelecc = auxUserCto.grad;
                circuloSelecc = auxUserCto.circ;
                levelSelecc = auxUserCto.lev;
                gameSelecc = auxUserCto.game;

                dGameCircuits.value = circuitSelecc;

                UpdatePuntos(auxUserCto);
                gradoActual = SelectGradoActual(circuitSelecc);

                UpdateUserPage();
                return;
            }

        }

        // Reaching here means neither pass found a grade flag, so record 0 is activated as a
        // fallback.
        if (!toRet && userCtos.Length > 0)
        {
            for (int j = 0; j < userCtos.Length; ++j)
                userCtos[j].ctoActivo = false;

            userCtos[0].ctoActivo = true;
            userCtos[0].gradActivo = true;
            userCtos[0].status = 1;

            usrCtoReg auxUserCto = userCtos[0];

            ixUsrCto = 0;
            circuitSelecc = auxUserCto.cto;
            gradoSelecc = auxUserCto.grad;
            circuloSelecc = auxUserCto.circ;
            levelSelecc = auxUserCto.lev;
            gameSelecc = auxUserCto.game;

            dGameCircuits.value = circuitSelecc;

            UpdatePuntos(auxUserCto);
            gradoActual = SelectGradoActual(circuitSelecc);

            UpdateUserPage();
        }
    }


    /// <summary>
    /// Makes iUsrCto the only active record within its circuit, unless its status is 2, in which
    /// case it ends with both flags off. Records of other circuits lose ctoActivo but keep
    /// gradActivo.
    /// </summary>
    public void UpdateGradoSelcc(int iUsrCto)
    {
        int qCto  = userCtos[iUsrCto].cto;
        // Counts down from Length-1 to 0: the pre-decrement makes the first z Length-1, and the
        // loop stops once z would be -1.
        for (int z = userCtos.Length; --z != -1;)
        {
            if (userCtos[z].cto == qCto)
            {
                if (z == iUsrCto && userCtos[z].status != 2)
                {
                    userCtos[z].ctoActivo = true;
                    userCtos[z].gradActivo = true;
                }

                else
                {
                    userCtos[z].ctoActivo = false;
                    userCtos[z].gradActivo = false;
                }
            }
            else
            {
                userCtos[z].ctoActivo = false;
            }
        }
    }

    /// <summary>
    /// Returns the grade of the highest-indexed record in qCto with status 2, or -1 if none is
    /// passed. Example: records for qCto with grades 0,1,2 and statuses 2,2,1 give 1.
    /// </summary>
    public int SelectGradoActual(int qCto)
    {
        int res = -1;
        for (int i = 0; i < userCtos.Length; ++i)
        {
            if (userCtos[i].cto == qCto && userCtos[i].status == 2)
            {
                res = userCtos[i].grad;
            }
        }

        return res;
    }

    /// <summary>
    /// Also true when qCto has no records at all, since nothing fails the test.
    /// </summary>
    public bool CircuitCompleted(int qCto)
    {
        for (int i = 0; i < userCtos.Length; ++i)
        {
            if (userCtos[i].cto == qCto && userCtos[i].status != 2)
                return false;
        }

        return true;
    }

    /// <summary>
    /// True on an empty userCtos as well.
    /// </summary>
    public bool AllCircuitCompleted()
    {
        for (int i = 0; i < userCtos.Length; ++i)
        {
            if (userCtos[i].status != 2)
                return false;
        }

        return true;
    }
    /// <summary>
    /// Lower numbers mean better stars: 1 at puntosStarA or above, then 2 for B, 3 for C, and 0
    /// below C or for an out-of-range circuit or grade. Example with thresholds 900/600/300: 650
    /// points gives 2.
    /// </summary>
    int OLDGradeStar(int qCto, int qGrado, int qPuntos)
    {
        int res = 0;

        if (qCto < 0 || qCto >= gamedefsCtrlr.circuits.Length)
            return 0;

        if (qGrado < 0 || qGrado >= gamedefsCtrlr.circuits[qCto].grades.Length)
            return 0;

        Grade grad = gamedefsCtrlr.circuits[qCto].grades[qGrado];

        if (qPuntos >= grad.puntosStarA)
            res = 1;
        else if (qPuntos >= grad.puntosStarB)
            res = 2;
        else if (qPuntos >= grad.puntosStarC)
            res = 3;

        return res;
    }


    /// <summary>
    /// Refreshes the stored levelsCompletos and gamesCompletos of one record from its position; an
    /// out-of-range index is ignored.
    /// </summary>
    public void ReCalcUsrCto(int qIx)
    {
        if (qIx < 0 || qIx >= userCtos.Length)
            return;

        int cto =  userCtos[qIx].cto;
        int grad = userCtos[qIx].grad;
        int circ = userCtos[qIx].circ;
        int lev =  userCtos[qIx].lev;
        int game = userCtos[qIx].game;

        userCtos[qIx].levelsCompletos = GetLevelEnGrado(cto, grad, circ, lev);
        userCtos[qIx].gamesCompletos = GetGameEnGrado(cto, grad, circ, lev, game);
    }

    /// <summary>
    /// Levels before the position inside a grade: all levels of earlier circles plus lev in the
    /// current circle. Example: circles with 4 and 5 levels, circ 1, lev 2 gives 4 + 2 = 6. Invalid
    /// input returns 0, the same as the very first level.
    /// </summary>
    public int GetLevelEnGrado(int cto, int grad, int circ, int lev)
    {
        int totCircuitos = gamedefsCtrlr.circuits.Length; ;
        if (cto < 0 || cto >= totCircuitos)
            return 0;

        int totGrades = gamedefsCtrlr.circuits[cto].grades.Length;
        if (grad < 0 || grad >= totGrades)
            return 0;

        int totCircs = gamedefsCtrlr.circuits[cto].grades[grad].circles.Length;
        if (circ < 0 || circ >= totCircs)
            return 0;

        int totLeves = gamedefsCtrlr.circuits[cto].grades[grad].circles[circ].levels.Length;
        // lev may equal the level count, which counts the current circle as fully done.
        if (lev < 0 || lev > totLeves)
            return 0;

        int ret = 0;
        for (int i = 0; i < gamedefsCtrlr.circuits[cto].grades[grad].circles.Length; ++i)
        {
            if (circ > i)
                ret += gamedefsCtrlr.circuits[cto].grades[grad].circles[i].numLevelsEnCircle;
            else
            if (circ == i)
                ret += lev;
        }

 
        return ret;
    }

    /// <summary>
    /// Games before the position inside a grade: totGamesEnCircle of earlier circles, plus
    /// numGamesEnLevel of earlier levels in circle circ, plus gam. Example: circle 0 holds 10
    /// games, circle 1 levels hold 3 and 4; circ 1, lev 1, gam 2 gives 10 + 3 + 2 = 15.
    /// </summary>
    public int GetGameEnGrado(int cto, int grad, int circ, int lev, int gam)
    {
        int totCircuitos = gamedefsCtrlr.circuits.Length; ;
        if (cto < 0 || cto >= totCircuitos)
            return 0;

        int totGrades = gamedefsCtrlr.circuits[cto].grades.Length;
        if (grad < 0 || grad >= totGrades)
            return 0;

        // circ and lev are not range-checked: a lev past the last level adds the whole circle's
        // levels but not gam.
        int totCircs = gamedefsCtrlr.circuits[cto].grades[grad].circles.Length;

        int ret = 0;
        for (int j = 0; j < totCircs; ++j)
        {
            if (circ > j)
                ret += gamedefsCtrlr.circuits[cto].grades[grad].circles[j].totGamesEnCircle;
            else
            if (circ == j)
            {
                int totLevs = gamedefsCtrlr.circuits[cto].grades[grad].circles[j].levels.Length;

                for (int i = 0; i < totLevs; ++i)
                {
                    if (lev > i)
                        ret += gamedefsCtrlr.circuits[cto].grades[grad].circles[j].levels[i].numGamesEnLevel;
                    else if (lev == i)
                        ret += gam;
                }
            }
        }

        return ret;
    }



    // Master Reg
    public bool[] UserEsMaster()
    {
        // One flag per kcircuits entry, all false when there are no kcircuits or no world record.
        // Circuit c is mastered when a world record for c sits on its last grade with status 2.
        int totCircs = (gamedefsCtrlr.kcircuits != null) ? gamedefsCtrlr.kcircuits.Length : 0;
        bool[] masterRes = new bool [totCircs];

        for (int i = 0; i < totCircs; ++i)
            masterRes[i] = false;


        int ix = FindIxUserCtoWorld(string.Empty);
        if (ix < 0)
            return masterRes;

        // Fijamos maestria a los circuitos con su ultima titulacion pasada
        usrCtoReg[] ua = cfgActual.wfctos[ix].uCtos;
        int totUsrCtos = ua.Length;

        for (int c = 0; c < totCircs; ++c)
        { 
            int imaxGradCirc = gamedefsCtrlr.kcircuits[c].grades.Length - 1;

            for (int u = 0; u < totUsrCtos; ++u)
            {
                if (ua[u].cto == c && ua[u].grad == imaxGradCirc && ua[u].status == 2)
                {
                    masterRes[c] = true;
                    break;
                }
            }
        }

        return masterRes;
    }

    // Arriba del todo 
    // qGrad = -1 : circ sin acabar
    // qPtos = puntos grad arriba del todo
    public V3i GetUserHighWGrade()
    {
        // Default (0, -1, 0) marks that no grade has been passed. The result carries cto, grade
        // and gradPuntos of the highest-indexed world record with status 2.
        V3i res = new V3i(0, -1, 0);

        int ix = FindIxUserCtoWorld(string.Empty);
        if (ix < 0)
            return res;

        // Desde el final: ultimo completado con exito: un grado pasado
        usrCtoReg[] ua = cfgActual.wfctos[ix].uCtos;
        int totUsrCtos = ua.Length;

        for (int z = totUsrCtos - 1; z >= 0; z--)
        {
            if (ua[z].status == 2)
            {
                res = new V3i(ua[z].cto, ua[z].grad, ua[z].gradPuntos);
                break;
            }
        }

        return res;
    }

    /// <summary>
    /// Same star scale as OLDGradeStar but measured against kcircuits; 0 for an out-of-range
    /// circuit or grade, or points under the C threshold.
    /// </summary>
    public int GetWStarGrado(int qCto, int qGrad, int Ptos)
    {
        if (qCto < 0 || qCto >= gamedefsCtrlr.kcircuits.Length)
            return 0;

        int totGrados = gamedefsCtrlr.kcircuits[qCto].grades.Length;
        int sres = 0;

        if (qGrad >= 0 && qGrad < totGrados)
        {
            Grade grad = gamedefsCtrlr.kcircuits[qCto].grades[qGrad];

            if (Ptos >= grad.puntosStarA)
                sres = 1;
            else if (Ptos >= grad.puntosStarB)
                sres = 2;
            else if (Ptos >= grad.puntosStarC)
                sres = 3;
        }

        return sres;
    }

    /// <summary>
    /// Sums gradPuntos over every world record; 0 when there is no world record or it is empty.
    /// </summary>
    public int GetTotWPuntos()
    {
        int res = 0;

        int ix = FindIxUserCtoWorld(string.Empty);
        if (ix < 0)
            return res;

        usrCtoReg[] ua = cfgActual.wfctos[ix].uCtos;
        int totUsrs = ua.Length;

        if (totUsrs < 1)
            return 0;

        for (int i = 0; i < totUsrs; ++i)
            res += ua[i].gradPuntos;

        return res;
    }

    /// <summary>
    /// Returns 0 without a world record or when it is empty; otherwise it adds gradPuntos of
    /// userCtos entries whose cto is qCto, over the first ua.Length positions.
    /// </summary>
    int GetTotWCtoPuntos(int qCto)
    {
        int res = 0;

        int ix = FindIxUserCtoWorld(string.Empty);
        if (ix < 0)
            return res;

        usrCtoReg[] ua = cfgActual.wfctos[ix].uCtos;
        int totUsrs = ua.Length;

        if (totUsrs < 1)
            return 0;

        for (int i = 0; i < totUsrs; ++i)
        {
            if (userCtos[i].cto == qCto)
                res += userCtos[i].gradPuntos;

        }

        return res;
    }

    // gradoActual = Grado de la ventana anterior
    // gradoSelecc = Grado que estamos jugando
    public void UpdateUserPage()
    {
        // Titulo: Grado conseguido

        if (panelActivo == 1)
        {
            // Panel 1 is on screen, so the badge, counters and rings play at once; with another
            // panel, everything is staged hidden and the onReady flags let the matching Anim calls
            // play it later.
            if (onReadyAnimGradeActSpec)
                AnimGradeAct(gradeActSpecAnimTime);
            else
                AnimGradeAct(gradeActAnimDelay);
        }
        else
        {
            HideGradoAct();
            PreparaGradoAct();
            if (!onReadyAnimGradeAct)
                ShowGradoAct();
        }

        // levelsCompletos counts finished levels, so adding 1 gives the 1-based level being
        // played; gradToNum is likewise 1-based.
        levToNum = (userCtos[ixUsrCto].levelsCompletos) + 1; 
        gradToNum = gradoSelecc + 1;


        if (panelActivo == 1)
        {
            userLevNumcounter.SetValorTo(levToNum);
            userGradNumcounter.SetValorTo(gradToNum);
            onReadyAnimLevToNum = false;
        }
        else
        {
            // Counters are left for AnimLevToNum to set once this panel opens.
            onReadyAnimLevToNum = true;
        }


        if (panelActivo == 1)
        {
            userTotcounter.SetValorTo(totUserPtosCto);
            userGradcounter.SetValorTo(totUserPtosGrad);
            userLevcounter.SetValorTo(totUserPtosLev);
            onReadyAnimTots = false;
        }
        else
        {
            onReadyAnimTots = true;
        }


        if (panelActivo == 1)
        {
            PreparaGradosTo();
            AnimRings(ringsAnimDelay);
        }
        else 
        {
            // Off-panel, rings are rebuilt directly: backgrounds stay on, and only up to three
            // circles are filled because there are three sets of ring images.
            HideGradosTo();
            PreparaGradosTo();
            Sprite[] spritesCircDelCto = repoSprites.spritesCircles[gamedefsCtrlr.circuits[circuitSelecc].idSpritesCircles].arraySprites;
            Sprite[] spritesCircFXDelCto = repoSprites.spritesCircles[gamedefsCtrlr.circuits[circuitSelecc].idSpritesCirclesFx].arraySprites;
            int totCircs = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].numCirclesEnGrade;

            ApagaCircs(true);
            if (totCircs >= 1)
                CalcCircles(0, userCirc1B, userCirc1F, userCirc1X, spritesCircDelCto, spritesCircFXDelCto);
            if (totCircs >= 2)
                CalcCircles(1, userCirc2B, userCirc2F, userCirc2X, spritesCircDelCto, spritesCircFXDelCto);
            if (totCircs >= 3)
                CalcCircles(2, userCirc3B, userCirc3F, userCirc3X, spritesCircDelCto, spritesCircFXDelCto);

            // If a ring animation is pending, the rings stay hidden for AnimRings to reveal.
            if (!onReadyAnimRings)
            {
                ShowGradosTo();
                EnciendeCircs(totCircs, circuloSelecc);
            }
        }

        // The grades panel, cockpit, high-score panel and background audio are refreshed after
        // every page update, whichever panel is active.
        panelGrades.UpdtContent(true);
        UpdateUserPageCpit(true);
        hsCtrlr.UpdatePanelHs();

        ChkAudioFondo();

    }








    #region LevToNum Text
    /// <summary>
    /// Zeroes both number counters so a later AnimLevToNum counts up from 0.
    /// </summary>
    public void PrepareLevToNumAnimOnReady()
    {
        onReadyAnimLevToNum = true;
        userLevNumcounter.ReSetValor(0);
        userGradNumcounter.ReSetValor(0);
    }

    public bool GetOnReadyLevToNum()
    {
        return onReadyAnimLevToNum;
    }


    /// <summary>
    /// A negative delay means the default levToNumAnimDelay. When a reveal is pending, any running
    /// reveal is stopped and restarted so only one coroutine writes the counters; otherwise the
    /// values are set at once.
    /// </summary>
    public void AnimLevToNum(float delay = -1)
    {
        if (delay < 0)
            delay = levToNumAnimDelay; 

        if (onReadyAnimLevToNum)
        {
            if (levToNumAnimCorout != null)
            {
                StopCoroutine(levToNumAnimCorout);
                levToNumAnimCorout = null;
            }

            levToNumAnimCorout = StartCoroutine(UserLevToNum(delay));
            onReadyAnimLevToNum = false;
        }
        else
        {
            userLevNumcounter.SetValorTo(levToNum);
            userGradNumcounter.SetValorTo(gradToNum);
            onReadyAnimLevToNum = false;
        }
    }

    public void AnimLevToNumReset()
    {
        userLevNumcounter.SetValorTo(levToNum);
        userGradNumcounter.SetValorTo(gradToNum);
    }


    /// <summary>
    /// With delay 0 the coroutine has no yield, so it sets the counters within the StartCoroutine
    /// call.
    /// </summary>
    IEnumerator UserLevToNum(float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        userLevNumcounter.SetValorTo(levToNum);
        userGradNumcounter.SetValorTo(gradToNum);
        onReadyAnimLevToNum = false;
    }
    #endregion

    #region Tots
    /// <summary>
    /// Zeroes the three point counters so AnimTots counts up from 0.
    /// </summary>
    public void PrepareTotAnimOnReady()
    {
        onReadyAnimTots = true;
        userTotcounter.ReSetValor(0);
        userGradcounter.ReSetValor(0);
        userLevcounter.ReSetValor(0);
    }

    public bool GetOnReadyTots()
    {
        return onReadyAnimTots;
    }

    /// <summary>
    /// Same pattern as AnimLevToNum, applied to the circuit, grade and level point totals.
    /// </summary>
    public void AnimTots(float delay = -1)
    {
        if (delay < 0)
            delay = totsAnimDelay; 

        if (onReadyAnimTots)
        {
            if (totsAnimCorout != null)
            {
                StopCoroutine(totsAnimCorout);
                totsAnimCorout = null;
            }

            totsAnimCorout = StartCoroutine(UserTots(delay));
            onReadyAnimTots = false;
        }
        else
        {
            userTotcounter.SetValorTo(totUserPtosCto);
            userGradcounter.SetValorTo(totUserPtosGrad);
            userLevcounter.SetValorTo(totUserPtosLev);
            onReadyAnimTots = false;
        }
    }

    public void AnimTotsReset()
    {
        userTotcounter.SetValorTo(totUserPtosCto);
        userGradcounter.SetValorTo(totUserPtosGrad);
        userLevcounter.SetValorTo(totUserPtosLev);
    }


    IEnumerator UserTots(float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        userTotcounter.SetValorTo(totUserPtosCto);
        userGradcounter.SetValorTo(totUserPtosGrad);
        userLevcounter.SetValorTo(totUserPtosLev);
        onReadyAnimTots = false;
    }
    #endregion

    #region UserName
    /// <summary>
    /// Hides the name until AnimUser fades it in.
    /// </summary>
    public void PrepareUserAnimOnReady()
    {
        onReadyAnimUsr = true;
        userAvatarName.enabled = false;
    }

    public bool GetOnReadyUser()
    {
        return onReadyAnimUsr;
    }

    /// <summary>
    /// Alpha is forced to 0 before enabling so the text cannot flash at full opacity before the
    /// fade starts. The fade uses the userAnimDelay field for its delay.
    /// </summary>
    public void AnimUser(float delay = 0f)
    {
        if (userAnimCorout != null)
        {
            StopCoroutine(userAnimCorout);
            userAnimCorout = null;
        }

        Color userC = userAvatarName.color;
        userC.a = 0;
        userAvatarName.color = userC;
        userAvatarName.enabled = true;


        userAnimCorout = StartCoroutine(FadeInTexts(new Text[] { userAvatarName }, userAnimTime, acUserFade, userAnimDelay));
        onReadyAnimUsr = false;
    }

    public void AnimUserReset()
    {
        Color userC = userAvatarName.color;
        userC.a = 1;
        userAvatarName.color = userC;
        userAvatarName.enabled = true;
    }
    #endregion

    #region Avatar
    public void PrepareAvatarAnimOnReady()
    {
        onReadyAnimAvatar = true;
        userAvatarIcon.enabled = false;
    }

    public bool GetOnReadyAvatar()
    {
        return onReadyAnimAvatar;
    }

    /// <summary>
    /// Same fade-in as AnimUser for the avatar icon, using the avatarAnimDelay field.
    /// </summary>
    public void AnimAvatar(float delay = 0f)
    {
        if (avatarAnimCorout != null)
        {
            StopCoroutine(avatarAnimCorout);
            avatarAnimCorout = null;
        }

        Color avatarC = userAvatarIcon.color;
        avatarC.a = 0;
        userAvatarIcon.color = avatarC;
        userAvatarIcon.enabled = true;

        avatarAnimCorout = StartCoroutine(FadeInImgs(new Image[] { userAvatarIcon }, avatarAnimTime, acAvatarFade, avatarAnimDelay));
        onReadyAnimAvatar = false;
    }

    public void AnimAvatarReset()
    {
        Color avatarC = userAvatarIcon.color;
        avatarC.a = 1;
        userAvatarIcon.color = avatarC;
        userAvatarIcon.enabled = true;
    }
    #endregion

    #region  Grade Act   // grado conseguido
    /// <summary>
    /// especial selects the longer special fade time and curve for the next AnimGradeAct.
    /// </summary>
    public void PrepareGradeActToAnimOnReady(bool especial = false)
    {
        onReadyAnimGradeAct = true;
        onReadyAnimGradeActSpec = especial;
        HideGradoAct();
    }

    public bool GetOnReadyGradeAct()
    {
        return onReadyAnimGradeAct;
    }

    /// <summary>
    /// The special flag is read before anything else because both flags are cleared once the fade
    /// starts. Badge and star are rebuilt from the current state, set to alpha 0, shown (the star
    /// only if one was earned), then faded in together.
    /// </summary>
    public void AnimGradeAct(float delay = 0f)
    {
        bool esEspec = onReadyAnimGradeActSpec;

        HideGradoAct();
        PreparaGradoAct();

        if (gradeActAnimCorout != null)
        {
            StopCoroutine(gradeActAnimCorout);
            gradeActAnimCorout = null;
        }

        Image[] aux = new Image[] { userGradoActual, userGradoActualStar };
        for (int i = 0, nA = aux.Length; i < nA; ++i)
        {
            Color auxC = aux[i].color;
            auxC.a = 0;
            aux[i].color = auxC;
        }

        ShowGradoAct();
        gradeActAnimCorout = StartCoroutine(FadeInImgs(aux, (esEspec) ? gradeActSpecAnimTime : gradeActAnimTime, (esEspec) ? acGradeActFadeSpec : acGradeActFade, delay));
        onReadyAnimGradeAct = false;
        onReadyAnimGradeActSpec = false;
    }

    /// <summary>
    /// Sets the badge for gradoActual, the last passed grade, or spriteSinGrado when it is -1, then
    /// rates that grade's stored points on the star scale. Zero points or points below C leave
    /// gradoActualStar at 0, so ShowGradoAct keeps the star hidden.
    /// </summary>
    void PreparaGradoAct()
    {
        int qSprCto = gamedefsCtrlr.circuits[circuitSelecc].idSpriteCto;
        int qSprGrad =  (gradoActual >= 0) ? gamedefsCtrlr.circuits[circuitSelecc].grades[gradoActual].idSpriteGrad : 0;

        userGradoActual.sprite = (gradoActual >= 0) ? repoSprites.spritesBadges[qSprCto].arraySprites[qSprGrad] : repoSprites.spriteSinGrado;

        gradoActualStar = 0;
        gradoActualStarColor = Color.white;
        if (gradoActual >= 0)
        {
            Grade Gact = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoActual];

            // userCto may return null, which counts as 0 points.
            usrCtoReg ucr = userCto(circuitSelecc, gradoActual);
            int ptos = (ucr != null) ? ucr.gradPuntos : 0;
            if (ptos != 0)
            {
                if (ptos >= Gact.puntosStarA)
                {
                    gradoActualStar = 1;
                    gradoActualStarColor = repoSprites.colorGradoStarA;
                }
                else if (ptos >= Gact.puntosStarB)
                {
                    gradoActualStar = 2;
                    gradoActualStarColor = repoSprites.colorGradoStarB;
                }
                else if (ptos >= Gact.puntosStarC)
                {
                    gradoActualStar = 3;
                    gradoActualStarColor = repoSprites.colorGradoStarC;
                }
            }

            userGradoActualStar.color = gradoActualStarColor;
        }
    }

    public void ShowGradoAct()
    {
        userGradoActual.enabled = true;

        if (gradoActualStar > 0)
            userGradoActualStar.enabled = true;
        else
            userGradoActualStar.enabled = false;

    }

    void HideGradoAct()
    {
        userGradoActual.enabled = false;
        userGradoActualStar.enabled = false;
    }

    public void HideGradosTo()
    {
        userGradoTo.enabled = false;
        userGradoToStar.enabled = false;
    }

    /// <summary>
    /// Same as PreparaGradoAct, but for the grade being played (gradoSelecc), rated with
    /// totUserPtosGrad instead of a stored record.
    /// </summary>
    void PreparaGradosTo()
    {
        int qSprCto = gamedefsCtrlr.circuits[circuitSelecc].idSpriteCto;
        int qSprGrad = (gradoSelecc >= 0) ? gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].idSpriteGrad : 0;

        userGradoTo.sprite = (gradoSelecc >= 0) ? repoSprites.spritesBadges[qSprCto].arraySprites[qSprGrad] : repoSprites.spriteSinGrado;

        gradoToStar = 0;
        gradoToStarColor = Color.white;

        if (gradoSelecc >= 0)
        {
            Grade Gact = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc];

            int ptos = totUserPtosGrad;
            if (ptos != 0)
            {
                if (ptos >= Gact.puntosStarA)
                {
                    gradoToStar = 1;
                    gradoToStarColor = repoSprites.colorGradoStarA;
                }
                else if (ptos >= Gact.puntosStarB)
                {
                    gradoToStar = 2;
                    gradoToStarColor = repoSprites.colorGradoStarB;
                }
                else if (ptos >= Gact.puntosStarC)
                {
                    gradoToStar = 3;
                    gradoToStarColor = repoSprites.colorGradoStarC;
                }
            }

            userGradoToStar.color = gradoToStarColor;
        }
    }

    public void ShowGradosTo()
    {
        userGradoTo.enabled = true;
        if (gradoToStar > 0)
            userGradoToStar.enabled = true;
        else
            userGradoToStar.enabled = false;
    }

    /// <summary>
    /// Fills one progress ring of the current grade. The ring sprite is chosen by the circle's
    /// level count, so the sprite arrays are indexed by number of levels.
    /// </summary>
    public void CalcCircles(int qCircle, Image fondo, Image frente, Image fx, Sprite[] spritesCircDelCto, Sprite[] spritesCircFXDelCto)
    {
        // Sprite & Color
        int qSprite = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].circles[qCircle].numLevelsEnCircle;
        // Background and front use the same sprite; only their colours and the front's fill
        // differ.
        fondo.sprite = spritesCircDelCto[qSprite];
        fondo.color = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].fondoCircles.ToColor();
        Color frenteCol = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].frontCirclese.ToColor();

        frente.sprite = spritesCircDelCto[qSprite];
        frente.color = frenteCol;
        // LLenado
        if (gameStatus > 2 || circuloSelecc > qCircle)
        {
            // A gameStatus above 2, or a circle before the current one, shows as completely
            // filled.
            frente.fillAmount = 1f;
        }
        else
        if (circuloSelecc == qCircle)
        {
            // For the current circle the fill is games done over total games. Example: levels of
            // 3, 3 and 4 games (10 in all), levelSelecc 1, gameSelecc 2: done = 3 + 2 = 5, fill
            // 0.5.
            int qTotGame = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].circles[qCircle].totGamesEnCircle;
            int qTotGameRealizados = 0;
            for (int i = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].circles[qCircle].levels.Length, j = 0; j < i; ++j)
            {
                if (levelSelecc > j)
                    qTotGameRealizados += gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].circles[qCircle].levels[j].numGamesEnLevel;
                else if (levelSelecc == j)
                    qTotGameRealizados += gameSelecc;

            }

            float proporcion = (float)qTotGameRealizados / (float)qTotGame;
            frente.fillAmount = proporcion;


            // The fx ring matches the front fill and is then animated toward one game further,
            // (done + 1) / total, 0.6 in the example above.
            fx.sprite = spritesCircFXDelCto[qSprite];
            fx.color = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].fxCirclese.ToColor();
            fx.fillAmount = proporcion;


            circlesshow.CircleToAnim(fx, proporcion, ((qTotGameRealizados + 1) * 1.0f) / qTotGame  );



        }
        else
            frente.fillAmount = 0f;
    }

    /// <summary>
    /// Hides every ring part, backgrounds included, and the target badge, so AnimRings starts from
    /// an empty view.
    /// </summary>
    public void PrepareRingsToAnimOnReady()
    {
        onReadyAnimRings = true;
        ApagaCircs(false);
        HideGradosTo();
    }

    public bool GetOnReadyRings()
    {
        return onReadyAnimRings;
    }

    /// <summary>
    /// Fx markers and fronts are always switched off; backgrounds follow exceptFondos.
    /// </summary>
    public void ApagaCircs(bool exceptFondos = true)
    {
        userCirc1X.gameObject.SetActive(false);
        userCirc2X.gameObject.SetActive(false);
        userCirc3X.gameObject.SetActive(false);

        userCirc1B.gameObject.SetActive(exceptFondos);
        userCirc2B.gameObject.SetActive(exceptFondos);
        userCirc3B.gameObject.SetActive(exceptFondos);

        userCirc1F.gameObject.SetActive(false);
        userCirc2F.gameObject.SetActive(false);
        userCirc3F.gameObject.SetActive(false);
    }


    /// <summary>
    /// Turns on background and front for the first numCircs rings (at most three) and the fx marker
    /// only on the selected circle; a circle index outside 0 to 2 leaves every marker off.
    /// </summary>
    void EnciendeCircs(int numCircs, int circSeleccionado)
    {
        if (numCircs >= 1)
        {
            userCirc1B.gameObject.SetActive(true);
            userCirc1F.gameObject.SetActive(true);
        }

        if (numCircs >= 2)
        {
            userCirc2B.gameObject.SetActive(true);
            userCirc2F.gameObject.SetActive(true);
        }

        if (numCircs >= 3)
        {
            userCirc3B.gameObject.SetActive(true);
            userCirc3F.gameObject.SetActive(true);
        }

        if (circSeleccionado == 0)
            userCirc1X.gameObject.SetActive(true);
        else if (circSeleccionado == 1)
            userCirc2X.gameObject.SetActive(true);
        else if (circSeleccionado == 2)
            userCirc3X.gameObject.SetActive(true);
    }


    /// <summary>
    /// Restarts the ring coroutine so only one runs at a time, and clears the pending flag right
    /// away.
    /// </summary>
    public void AnimRings(float delay = 0f)
    {
        if (ringAnimCorout != null)
        {
            StopCoroutine(ringAnimCorout);
            ringAnimCorout = null;
        }

        ringAnimCorout = StartCoroutine(AnimInicRings(delay));
        onReadyAnimRings = false;

    }

    /// <summary>
    /// Shows the target badge and lights the rings at once without animating.
    /// </summary>
    public void AnimRingsReset()
    {
        ShowGradosTo();

        int totCircs = gamedefsCtrlr.circuits[circuitSelecc].grades[gradoSelecc].numCirclesEnGrade;
        EnciendeCircs(totCircs, circuloSelecc);
    }
    #endregion





}
