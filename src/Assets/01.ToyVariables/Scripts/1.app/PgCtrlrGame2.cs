/*
 * Builds extra Pista entries and drives step-by-step and fully automatic solving of the answer
 * grid. CreaChkPista picks one or two InfSim entries from the game answers plus a symbol from
 * lsSymbs, then inserts the new Pista at a random slot inside the first numMaxPistas entries of
 * gpistas. The solve coroutines first raise numPistas to numMaxPistas, force every symbol's
 * anotacion to match realTF and remove wrong answers, then repeat single steps until the answers
 * check out. Each step (WaitNextAnswerMove) tries several target-finding strategies in a fixed
 * order and hands the first hit to WaitNextAction or WaitNextActionSlv, which apply score
 * penalties and animate the fill. The coroutine handles corutDoGame, corutNextAnswerStep and
 * corutScrollAndFill, and the lastDsymb/lastAccion pair, are shared between these methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PgCtrlrGame2 : MonoBehaviour {

    /// <summary>
    /// Returns the slot in gpistas where the new Pista was inserted, or -1 when no symbol in
    /// lsSymbs fits the chosen rule, in which case gpistas and numMaxPistas stay unchanged.
    /// </summary>
    private int CreaChkPista(int posAnswer)
    {
        // posAnswer indexes the flat answer grid; panelAnswers converts it to its variable, row
        // and column, and the same row/column scheme is used below to rebuild a second grid index.
        V2i target = pnlGame1ctrlr.gameAnswers[posAnswer];
        int tbase = panelAnswers.indiceToVar(posAnswer);
        int nvars = pnlGame1ctrlr.gamedef.numVars;
        int ncols = pnlGame1ctrlr.gamedef.numCols;
        int ydinf = panelAnswers.indiceToRow(posAnswer);
        int xpos = panelAnswers.indiceToCol(posAnswer);

        InfSim sim1 = new InfSim(tbase, target.i, target.f);
        InfSim sim2 = new InfSim();
        int poddinf = -1;
        int ff = -1;
        int xfant = xpos;
        int taltd = tbase;
        V2i simf = target;
        int pkind = 0;

        // With one variable the Pista holds only the target cell (pkind 0); otherwise a second
        // cell from the same column but another row is added (pkind 3).
        if (nvars == 1)
        {
            pkind = 0;
            poddinf = -1;
        }
        else
        {
            pkind = 3;
            if (pkind == 3)
            {
                xfant = xpos;
                // Two rows: the other row is always chosen, so row 0 pairs with row 1 and row 1
                // with row 0.
                if (nvars == 2)
                {
                    ff = ydinf == 0 ? 1 : 0;
                }
                else if (nvars == 3)
                {
                    // Three rows: the outer rows 0 and 2 both pair with the middle row 1, while
                    // the middle row pairs at random with row 0 or row 2.
                    if (ydinf == 0)
                    {
                        ff = 1;
                    }
                    else if (ydinf == 2)
                    {
                        ff = 1;
                    }
                    else
                    {
                        bool aax = UnityEngine.Random.Range(0, 2) < 1;
                        if (aax)
                        {
                            ff = 0;
                        }
                        else
                        {
                            ff = 2;
                        }
                    }
                }
            }
            // Rows are stored ncols apart in the flat grid. Example: ncols 4, column 2, ff 2 gives
            // poddinf 2*4+2 = 10.
            poddinf = ff * ncols + xfant;
            simf = pnlGame1ctrlr.gameAnswers[poddinf];
            taltd = panelAnswers.indiceToVar(poddinf);
            sim2 = new InfSim(taltd, simf.i, simf.f);
        }

        InfSim[] insimsArr = new InfSim[1];
        if (pkind == 0)
        {
            insimsArr = new InfSim[1] { sim1 };
        }
        else if (pkind == 3)
        {
            insimsArr = new InfSim[2];
            // The two InfSim entries are kept in row order, so the upper row always comes first.
            // Example: target in row 1 paired with row 2 gives {sim1, sim2}; paired with row 0
            // gives {sim2, sim1}.
            if (ydinf <= ff)
            {
                insimsArr[0] = sim1;
                insimsArr[1] = sim2;
            }
            else
            {
                insimsArr[0] = sim2;
                insimsArr[1] = sim1;
            }
        }

        // Integer Random.Range excludes its upper bound, so this yields 0, 1 or 2: 0 and 1 try a
        // symbol that is not true, and 2 takes a true symbol.
        int symoPistaTarget = UnityEngine.Random.Range(0, 3);

        int ixsymb1target = -1;
        int nss = lsSymbs != null ? lsSymbs.Count : 0;

        // FstSymPropFalse only looks at symbols already used by the active Pista entries; if none
        // of them is non-true, the choice falls back to the true-symbol case.
        if (symoPistaTarget < 2)
        {
            ixsymb1target = FstSymPropFalse();
            if (ixsymb1target < 0)
            {
                symoPistaTarget = 2;
            }
        }
        // Takes the lowest-indexed symbol whose realTF is 1.
        if (symoPistaTarget == 2)
        {
            for (int k = 0; k < nss; k++)
            {
                AnotatSymb symbk = lsSymbs[k];
                if (symbk.realTF == 1)
                {
                    ixsymb1target = k;
                    break;
                }
            }
        }
        // Nothing matched in either branch, so no Pista is built.
        if (ixsymb1target < 0) return -1;

        // Choices 1 and 2 give TipoPista.Falsas and 0 gives TipoPista.Desactiv; chkteoric is true
        // only for choices 0 and 1.
        TipoPista kyind = symoPistaTarget > 0 ? TipoPista.Falsas : TipoPista.Desactiv;
        bool chkteoric = symoPistaTarget > 1 ? false : true;
        int[] newpIxProps = new int[] {
                pkind,
                lsSymbs[ixsymb1target].ixProp
            };

        ArrayInfSim[] newpsimsKind = new ArrayInfSim[2] {
                new ArrayInfSim(insimsArr),
                new ArrayInfSim(lsSymbs[ixsymb1target].isims)
            };

        Pista nwpA = new Pista(kyind, newpIxProps, chkteoric, newpsimsKind);

        nss = gpistas != null ? gpistas.Length : 0;

        // Insertion index lies in [0, numMaxPistas), so the new entry lands among the active ones.
        // Example: length 5, numMaxPistas 3, ixAaux 1 gives [g0, new, g1, g2, g3, g4].
        int ixAaux = UnityEngine.Random.Range(0, numMaxPistas);
        Pista[] gpisaux = new Pista[gpistas.Length + 1];
        for (int k = 0; k < ixAaux; k++)
        {
            gpisaux[k] = gpistas[k];
        }
        gpisaux[ixAaux] = nwpA;
        // Entries from ixAaux onward shift one slot right to make room for the new Pista.
        for (int k = ixAaux; k < nss; k++)
        {
            gpisaux[k + 1] = gpistas[k];
        }
        gpistas = gpisaux;

        // The active count grows by one so that it still covers every entry that was active before
        // plus the inserted one.
        numMaxPistas++;

        return ixAaux;

    }
    
    /// <summary>
    /// Scans the first numMaxPistas Pista entries in order and returns the first symbol index in
    /// their pistaSymbsIx whose realTF is not 1. Returns -1 when numMaxPistas lies outside
    /// 0..gpistas.Length or when every referenced symbol is true.
    /// </summary>
    private int FstSymPropFalse()
    {
        int npistasarr = gpistas != null ? gpistas.Length : 0;
        if (numMaxPistas < 0 || numMaxPistas > npistasarr)
            return -1;

        for (int k = 0; k < numMaxPistas; k++)
        {
            int npropsk = gpistas[k].nProps;
            for (int j = 0; j < npropsk; j++)
            {
                int symbPista = gpistas[k].pistaSymbsIx[j];
                AnotatSymb symb = lsSymbs[symbPista];
                if (symb.realTF != 1)
                {
                    return symbPista;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Automatic solve that moves one answer at a time through WaitNextAnswerMove with accion 4. It
    /// is identical to DoSolveGameBySlv except for the step coroutine used in the loop.
    /// </summary>
    IEnumerator DoSolveGameByProps()
    {
        solvereye.SolverPistasLog();

        // Solving needs every annotation resolved and all numMaxPistas entries in use; either gap
        // is filled in below before any answer is placed.
        bool chkSlv = SymbsAnotAllok() && numPistas >= numMaxPistas;

        if (!chkSlv)
        {
            // Raises the shown count to the maximum and waits for WaitResetPistas before touching
            // the annotations.
            if (numPistas < numMaxPistas)
            {
                numPistas = numMaxPistas;
                yield return StartCoroutine(WaitResetPistas());
            }
            if (!SymbsAnotAllok())
            {
                int nss = lsSymbs != null ? lsSymbs.Count : 0;
                for (int j = 0; j < nss; j++)
                {
                    AnotatSymb symbj = lsSymbs[j];
                    bool chkTrue = symbj.realTF == 1;
                    // Forces each annotation to the real value: 10 for realTF 1, 20 for anything
                    // else. The value 10 is the one GetNumSymsTrue and the ChkNextAnswer* finders
                    // look for.
                    symbj.anotacion = chkTrue ? 10 : 20;
                }
                CancelFiltros();
            }
        }

        // Wrong answers are cleared first so that every later step only adds correct values.
        int nincorr = solvereye.CountUserAnswersMal();
        if (nincorr > 0)
        {
            yield return StartCoroutine(panelAnswers.DoQuitaAnswersMal());
            ChkAnswersInMenus();
        }

        // The loop ends once ChkUserAnswersAllOk passes, and the cap of 100 steps stops it when a
        // step places nothing.
        int maxIntentos = 100;
        int intentos = 0;
        while (intentos < maxIntentos)
        {
            intentos++;
            bool chkok = solvereye.ChkUserAnswersAllOk();
            if (chkok)
            {
                break;
            }
            yield return StartCoroutine(WaitNextAnswerMove(4));
        }

        // Clearing the handle lets SolveBySlvs start a new run without stopping a finished one.
        corutDoGame = null;
        yield break;
    }
    /// <summary>
    /// Same preparation as DoSolveGameByProps, but each step fills the next unresolved answer slot
    /// directly through WaitNextAnswerMoveBySlv.
    /// </summary>
    IEnumerator DoSolveGameBySlv()
    {
        solvereye.SolverPistasLog();

        bool chkSlv = SymbsAnotAllok() && numPistas >= numMaxPistas;

        if (!chkSlv)
        {
            if (numPistas < numMaxPistas)
            {
                numPistas = numMaxPistas;
                yield return StartCoroutine(WaitResetPistas());
            }
            if (!SymbsAnotAllok())
            {
                int nss = lsSymbs != null ? lsSymbs.Count : 0;
                for (int j = 0; j < nss; j++)
                {
                    AnotatSymb symbj = lsSymbs[j];
                    bool chkTrue = symbj.realTF == 1;
                    symbj.anotacion = chkTrue ? 10 : 20;
                }
                CancelFiltros();
            }
        }

        int nincorr = solvereye.CountUserAnswersMal();
        if (nincorr > 0)
        {
            yield return StartCoroutine(panelAnswers.DoQuitaAnswersMal());
            ChkAnswersInMenus();
        }

        int maxIntentos = 100;
        int intentos = 0;
        while (intentos < maxIntentos)
        {
            intentos++;
            bool chkok = solvereye.ChkUserAnswersAllOk();
            if (chkok)
            {
                break;
            }
            yield return StartCoroutine(WaitNextAnswerMoveBySlv());
        }

        corutDoGame = null;
        yield break;
    }


    /// <summary>
    /// Button handler for one hint step. Players matching iniSolveModo in horizontal layout go
    /// straight to NextAnswerMove, which runs its own checks; all others are checked here with
    /// message-panel feedback.
    /// </summary>
    public void BtSolverNextAnswer()
    {
        // True for EsPro, EsProffPromo, or the selection circuit <= 1, grade 0 and circle 0.
        bool iniSolveModo = (player.EsPro || player.EsProffPromo() || ((player.circuitSelecc <= 1) && (player.gradoSelecc == 0) && (player.circuloSelecc == 0)));
        if (iniSolveModo && (!player.isVertical))
        {
            NextAnswerMove(4);
        }
        else
        {
            // Unresolved annotations or inactive Pista entries block the step and show message 9.
            if (!SymbsAnotAllok() || numPistas < numMaxPistas)
            {
                Debug.Log("BtSolverNextAnswer >>  !SymbsAnotAllok()) || numPistas < numMaxPistas  >>  return");
                player.PlayAudioHud(player.queNo);
                msgSolverPanl.Activar(true, 9);
                return;
            }

            if (solvereye.ChkUserAnswersAllOk())
            {
                Debug.Log("BtSolverNextAnswer >>  ChkUserAnswersAllOk()  >>  return");
                player.PlayAudioHud(player.queNo);
                return;
            }
            if (corutNextAnswerStep != null)
            {
                Debug.Log("BtSolverNextStep >>  corutNextAnswerStep esta activa  >>  return");
                player.PlayAudioHud(player.warning);
                return;
            }

            // Unlike NextAnswerMove, wrong answers here show message 1 and stop, instead of
            // calling AskWrongAnswersStep.
            int nincorr = solvereye.CountUserAnswersMal();
            if (nincorr > 0)
            {
                Debug.Log("BtSolverNextStep >>  CountUserAnswersMal() > 0  >>  return");
                msgSolverPanl.Activar(true, 1);
                return;
            }

            NextAnswerMove(4);
        }


    }

    public void BtInfoIndice()
    {
        panelAnswers.ResetMaxInfoAtenuac();
        player.OpenInfoOps("index");
    }

    /// <summary>
    /// Shows message 4 when some answer is wrong and message 3 otherwise; it changes no answers.
    /// </summary>
    public void BtChkWrongAnswers()
    {
        panelAnswers.ResetMaxInfoAtenuac();
        int nincorr = solvereye.CountUserAnswersMal();
        if (nincorr > 0)
        {
            msgSolverPanl.Activar(true, 4);
        }
        else
        {
            msgSolverPanl.Activar(true, 3);
        }
    }
    /// <summary>
    /// Shows message 5 when there are wrong answers; otherwise plays the refusal sound and shows
    /// message 6.
    /// </summary>
    public void BtResetAnswers()
    {
        panelAnswers.ResetMaxInfoAtenuac();
        int nincorr = solvereye.CountUserAnswersMal();
        if (nincorr > 0)
        {
            msgSolverPanl.Activar(true, 5);
        }
        else
        {
            player.PlayAudioHud(player.queNo);
            msgSolverPanl.Activar(true, 6);
        }
    }
    /// <summary>
    /// Entry point for one hint step with the given accion (0 to 4, see WaitNextAction). It refuses
    /// while annotations or Pista entries are incomplete, when everything is already correct, or
    /// while corutNextAnswerStep is set; wrong answers are sent to AskWrongAnswersStep first.
    /// </summary>
    public void NextAnswerMove(int accion)
    {
        lastDsymb = -1;
        lastAccion = -1;

        // The refusal opens the profesor panel, whose button points the player to the annotation
        // step.
        if (!SymbsAnotAllok() || numPistas < numMaxPistas)
        {
            player.PlayAudioHud(player.queNo);
            string ptx = d.Dicc(2) + drc + colorOrange + d.Dicc(3) + finColor;
            profesor.Open(icoIxProf, ptx, string.Empty, false, sincolor,
                        pPanAnotStep, true, pPanWhyNextDeduct, "Izq", "Abajo");
            return;
        }

        if (solvereye.ChkUserAnswersAllOk())
        {
            player.PlayAudioHud(player.queNo);
            return;
        }
        if (corutNextAnswerStep != null)
        {
            player.PlayAudioHud(player.warning);
            return;
        }

        int nincorr = solvereye.CountUserAnswersMal();
        if (nincorr > 0)
        {
            AskWrongAnswersStep();
        }
        else
        {
            StartCoroutine(WaitNextAnswerMove(accion));
        }
    }

    /// <summary>
    /// Chooses the next target by trying, in order: an annotated-true symbol that fits an answer
    /// directly, the pending symbols of the current pair variables, the first unresolved
    /// annotated-true symbol, a position for an annotated-true symbol, and finally the next
    /// unresolved answer slot. Only the first strategy that finds something acts, and
    /// profAnsw_dsymbNext_tipo records which one it was (0, 3, 2, 1, 4).
    /// </summary>
    IEnumerator WaitNextAnswerMove(int accion)
    {
        lastDsymb = -1;
        lastAccion = -1;

        // Setting gameAnswered before the step makes WaitNextAction skip the smaller penalties
        // guarded by !gameAnswered; accion 2 still takes its full penalty.
        if (accion == 2)
        {
            panelAnswers.gameAnswered = true;// resoluciones automaticas penalizan
        }

        string ptx = string.Empty;
        // dsymbPos receives the answer position found by each finder; the pair strategy sends -1
        // so the target is looked up later through GetAnswerPos.
        int dsymbfit = -1;
        int dsymbPos = -1;
        bool ok = false;

        //******************** DIRECTA SYM COMPLETO QUE TOCA EN ANSWERS
        dsymbfit = ChkNextAnswerDirecta(out dsymbPos);
        if (dsymbfit >= 0)
        {
            ok = true;
            profAnsw_dsymbNext_tipo = 0;
            profAnsw_dsymbNext = dsymbfit;
            profAnsw_Activo = true;
            ptx = d.Dicc(4) + sp;
            Debug.Log("fit1: " + profAnsw_dsymbNext);
            yield return StartCoroutine(WaitNextAction(accion, profAnsw_dsymbNext, -1, ptx, string.Empty, "Izq"));
        }


        //******************** DUPLAS
        if (!ok &&
            profAnsw_ActualVar >= 0)
        {
            // channw tracks which pair list was used (1 first, 2 second) and selects the matching
            // explanation code below.
            int channw = 1;
            profAnsw_ActualVar = profAnsw_FirstVar;
            int ll = profAnsw_varNext_dsymbs.Count;
            profAnsw_varNext_dsymbsNext = new List<int>();
            for (int j = 0; j < ll; j++)
            {
                int symbIx = profAnsw_varNext_dsymbs[j];
                if (symbIx < 0)
                {
                    continue;
                }
                if (SymbResuelto(symbIx) < 0)
                {
                    profAnsw_varNext_dsymbsNext.Add(symbIx);
                }
            }

            int ll2 = profAnsw_varNext_dsymbsNext.Count;
            Debug.Log("profAnsw_ActualVar >>   first Var:" +
                profAnsw_ActualVar + "  duplinsSyms orig: " + ll +
                "   duplins actuales: " + ll2);

            // Moves to the second variable's list only when the first list has nothing pending and
            // a second variable exists.
            if (ll2 == 0 && profAnsw_SecondVar >= 0)
            {
                channw = 2;
                profAnsw_ActualVar = profAnsw_SecondVar;
                ll = profAnsw_varNext_dsymbs2.Count;
                profAnsw_varNext_dsymbsNext = new List<int>();

                for (int j = 0; j < ll; j++)
                {
                    int symbIx = profAnsw_varNext_dsymbs2[j];
                    if (symbIx < 0)
                    {
                        continue;
                    }
                    if (SymbResuelto(symbIx) < 0)
                    {
                        profAnsw_varNext_dsymbsNext.Add(symbIx);
                    }
                }

                ll2 = profAnsw_varNext_dsymbsNext.Count;
                Debug.Log("profAnsw_ActualVar >>   second Var:" +
                    profAnsw_ActualVar + "  duplinsSyms orig: " + ll +
                    "   duplins actuales: " + ll2);
            }

            if (ll2 > 0)
            {
                ok = true;
                profAnsw_dsymbNext_tipo = 3;
                profAnsw_Activo = true;
                string ptxV = string.Empty;
                // Chooses the variable label: modoPS 0 uses entry 5, modoPS 1 uses entry 7, and
                // modoPS 11 to 14 pick 5, 6 or 7 from the current variable 0, 1 or 2. Any other
                // case leaves the label empty.
                if (profAnsw_modoPS == 0)
                {
                    ptxV = d.Dicc(5);
                }
                else if (profAnsw_modoPS == 1)
                {
                    ptxV = d.Dicc(7);
                }
                else if (profAnsw_modoPS <= 14 && profAnsw_modoPS >= 11)
                {
                    if (profAnsw_ActualVar == 0)
                    {
                        ptxV = d.Dicc(5);
                    }
                    else if (profAnsw_ActualVar == 1)
                    {
                        ptxV = d.Dicc(6);
                    }
                    else if (profAnsw_ActualVar == 2)
                    {
                        ptxV = d.Dicc(7);
                    }

                }

                string codExpl = channw == 1 ? profAnsw_CodExplicac1 : profAnsw_CodExplicac2;
                string pocExpli = string.Empty;
                // A code of "P" or "C" adds a trailing text with the variable label; it is used
                // only in the "duplas disjuntas" branches.
                if (profAnsw_CodExplicac3 == "P" || profAnsw_CodExplicac3 == "C")
                {
                    if (profAnsw_CodExplicac3 == "P")
                    {
                        pocExpli = drc + d.Dicc(8) + " " + ptxV;
                    }
                    if (profAnsw_CodExplicac3 == "C")
                    {
                        pocExpli = drc + d.Dicc(9) + " " + ptxV;
                    }
                }

                string txtclickumat = string.Empty;
                // Equal counts mean every listed entry is still pending, so the opening wording is
                // used; otherwise the wording for a partly solved list applies. Example: 3 listed,
                // 1 already resolved gives ll2 2 and the second set.
                if (ll2 == ll)
                {
                    if (codExpl == "una dupla")
                    {
                        ptx = d.Dicc(10) + sp + ptxV + sp + d.Dicc(11) + sp;
                        txtclickumat = string.Empty;
                    }
                    else if (codExpl == "duplas no suficientes")
                    {
                        ptx = d.Dicc(10) + sp + ptxV + sp + d.Dicc(12);
                        txtclickumat = d.Dicc(10) + sp + ptxV + sp + d.Dicc(12) + coma +
                            drc + d.Dicc(13) + punto + rc + d.Dicc(14);
                    }
                    else if (codExpl == "duplas disjuntas")
                    {
                        ptx = d.Dicc(10) + sp + ptxV + sp + d.Dicc(15);
                        txtclickumat = d.Dicc(10) + sp + ptxV + sp + d.Dicc(15) + drc +
                            d.Dicc(16) + sp + pocExpli;
                    }
                    else
                    {
                        ptx = d.Dicc(10) + sp + ptxV + sp + d.Dicc(17);
                        ptx = d.Dicc(10) + sp + ptxV + sp + d.Dicc(17) + punto + drc + d.Dicc(18) + punto + drc + d.Dicc(19);
                    }
                }
                else
                {
                    if (codExpl == "una dupla")
                    {
                        ptx = d.Dicc(20) + sp + ptxV + sp + d.Dicc(21) + sp;
                        txtclickumat = string.Empty;
                    }
                    else if (codExpl == "duplas no suficientes")
                    {
                        ptx = d.Dicc(22) + sp + ptxV + sp + d.Dicc(23);
                        txtclickumat = d.Dicc(22) + sp + ptxV + sp + d.Dicc(23) + coma + drc + d.Dicc(24);
                    }
                    else if (codExpl == "duplas disjuntas")
                    {
                        ptx = d.Dicc(25) + sp + ptxV + sp + d.Dicc(26);
                        txtclickumat = d.Dicc(25) + sp + ptxV + sp + d.Dicc(26) + punto + drc + d.Dicc(27) + sp +
                            pocExpli;
                    }
                    else
                    {
                        ptx = d.Dicc(28) + sp + ptxV + coma + d.Dicc(29);
                        txtclickumat = d.Dicc(28) + sp + ptxV + coma + d.Dicc(29) + punto + drc + d.Dicc(30) + punto + drc + d.Dicc(31);
                    }
                }


                // The first pending symbol of the chosen list becomes the target.
                profAnsw_dsymbNext = profAnsw_varNext_dsymbsNext[0];
                dsymbPos = -1;
                Debug.Log("Var: " + profAnsw_dsymbNext);
                yield return StartCoroutine(WaitNextAction(accion, profAnsw_dsymbNext, dsymbPos, ptx, txtclickumat, "Izq"));
            }
        }

        //************************ PRIMERA DIAGONAL INICIAL
        if (!ok)
        {
            // Fallback: the lowest-indexed annotated-true symbol that SymbResuelto still reports
            // as unresolved.
            dsymbfit = ChkNextAnswerPropFirst(out dsymbPos);
            if (dsymbfit >= 0)
            {
                ok = true;
                profAnsw_dsymbNext_tipo = 2;
                profAnsw_dsymbNext = dsymbfit;
                profAnsw_Activo = true;
                ptx = d.Dicc(32) + sp;
                Debug.Log("FirstProp " + profAnsw_dsymbNext);
                yield return StartCoroutine(WaitNextAction(accion, profAnsw_dsymbNext, dsymbPos, ptx, string.Empty, "Izq"));
            }
        }

        //************************ POSICION EN ANSWERS
        if (!ok)
        {
            dsymbPos = -1;
            dsymbfit = ChkNextAnswerPos(out dsymbPos);
            if (dsymbfit >= 0)
            {
                ok = true;
                profAnsw_dsymbNext_tipo = 1;
                profAnsw_dsymbNext = dsymbfit;
                profAnsw_Activo = true;
                ptx = d.Dicc(33) + sp;
                Debug.Log("dupl " + profAnsw_dsymbNext);
                yield return StartCoroutine(WaitNextAction(accion, profAnsw_dsymbNext, dsymbPos, ptx, string.Empty, "Izq"));
            }
        }

        if (!ok)
        {
            int esPoC = 0;
            // Last strategy: no symbol is chosen, only the next unresolved answer slot and which
            // part of it differs (esPoC 0 or 1).
            int nextAnswerPos = ChkNextAnswerEnAnswers(out esPoC);
            if (nextAnswerPos >= 0)
            {
                ok = true;
                profAnsw_dsymbNext_tipo = 4;
                profAnsw_dsymbNext_AnswerPos = nextAnswerPos;
                profAnsw_dsymbNext_AnswerPos_PoC = esPoC;
                profAnsw_Activo = true;
                ptx = d.Dicc(34) + sp;
                Debug.Log("slv >> pos " + nextAnswerPos);
                yield return StartCoroutine(WaitNextActionSlv(accion, nextAnswerPos, ptx));
            }
        }


        // After a full-solve step, a finished grid shows the solved panel when the score is under
        // 500 and ends the game otherwise; an unfinished grid lets the player continue.
        if (accion == 2)
        {
            if (solvereye.ChkUserAnswersAllOk())
            {
                if (player.puntuacionGameActual < 500)
                {
                    string ptx2 = "<b>" + d.Dicc(35) + "</b>" + drc + colorLightblue + "<b>" + player.puntuacionGameActual +
                        sp + d.Dicc(36) + "</b>" + finColor + drc + d.Dicc(37) + coma + drc + colorOrange +
                        d.Dicc(38) + finColor;
                    profesor.Open(icoIxProf, ptx2, string.Empty, false, sincolor,
                                pPanGameSolved, true, pPanZoom, "Izq", "Abajo");

                    profAnsw_Activo = false;
                }
                else
                {
                    corutNextAnswerStep = null;
                    ProfEndGame();
                }
            }
            else
            {
                // The short pause runs before gameAnswered is cleared again, so later steps are
                // scored normally.
                yield return new WaitForSeconds(0.5f);
                panelAnswers.gameAnswered = false;
                string ptx2 = d.Dicc(39) + coma + drc + colorOrange + d.Dicc(3) + finColor;
                profesor.Open(icoIxProf, ptx2, string.Empty, false, sincolor,
                            pPanAnswStep, true, pPanWhyNextAnswer, "Izq", "Abajo");
            }
        }
        // Cleared on every path so NextAnswerMove and SolveBySlvs accept the next request.
        corutNextAnswerStep = null;
    }


    /// <summary>
    /// One automatic step that only fills the next unresolved answer slot, always with accion 4 so
    /// there is no highlight or panel. When every slot is resolved it does nothing.
    /// </summary>
    IEnumerator WaitNextAnswerMoveBySlv()
    {
        string ptx = string.Empty;

        int esPoC = 0;
        int nextAnswerPos = ChkNextAnswerEnAnswers(out esPoC);
        if (nextAnswerPos >= 0)
        {
            profAnsw_dsymbNext_tipo = 4;
            profAnsw_dsymbNext_AnswerPos = nextAnswerPos;
            profAnsw_dsymbNext_AnswerPos_PoC = esPoC;
            profAnsw_Activo = true;
            ptx = d.Dicc(64) + " ... ";
            yield return StartCoroutine(WaitNextActionSlv(4, nextAnswerPos, ptx));
        }

    }


    /// <summary>
    /// Carries out a symbol hint. accion 0 only highlights, 1 highlights and explains, 2 also fills
    /// the answer, and 3 and 4 fill without highlight or text. Each applies a score penalty first
    /// when critGame exists.
    /// </summary>
    IEnumerator WaitNextAction(int accion, int dsymb, int dpos, string ptx, string ptxZoom, string alineacion = "Izq")
    {
        bool ixSvisible = SymIsInResumenFiltro(dsymb);
        // For the interactive modes (accion < 3) a symbol hidden by the summary filter stops the
        // step: the player is asked to reset filters, and the pending accion and symbol are kept
        // in lastAccion/lastDsymb.
        if (!ixSvisible && accion < 3)
        {
            string ptx2 = d.Dicc(40) + punto + drc + colorOrange + d.Dicc(41) + finColor;
            profesor.Open(icoIxProf, ptx2, string.Empty, false, sincolor,
                    pPanResetFilters, true, pPanZoom, alineacion, "Abajo");
            lastAccion = accion;
            lastDsymb = dsymb;
            yield break;
        }
        lastDsymb = -1;
        lastAccion = -1;

        // Penalty per symbol = total game points / number of annotated-true symbols, with 1000
        // points when critGame is null and 100 when no symbol is true. Example: 1200 points and 8
        // symbols give ptosFit 150 and ptosMark 15.
        int ns = GetNumSymsTrue();
        int pg = panelAnswers.critGame != null ?
                panelAnswers.critGame.puntosGame +
                panelAnswers.critGame.puntosXTiempo : 1000;

        int ptosFit = ns >= 1 ? pg / ns : 100;
        int ptosMark = Mathf.FloorToInt(ptosFit * 0.1f);

        // Highlight-only modes cost 10% of a symbol's points and skip the penalty when
        // gameAnswered is already set.
        if (accion == 0)
        {
            if (panelAnswers.critGame != null && !panelAnswers.gameAnswered)
            {
                player.SetPuntuacionDeltaGameActual(-ptosMark);
            }
            yield return StartCoroutine(WaitActivaDestacadoresNextAnswer(true));
        }
        else if (accion == 1)
        {
            if (panelAnswers.critGame != null && !panelAnswers.gameAnswered)
            {
                player.SetPuntuacionDeltaGameActual(-ptosMark);
            }
            yield return StartCoroutine(WaitActivaDestacadoresNextAnswer(true));
            profesor.Open(icoIxProf, ptx, ptxZoom, false, sincolor,
                        pPanAnswStep, true, pPanZoom, alineacion, "Abajo");
            yield return new WaitForSeconds(1.0f * profesor.acelerador);
        }
        else if (accion == 2)
        {
            // A full fill with explanation always costs the whole per-symbol amount, even after
            // gameAnswered was set.
            if (panelAnswers.critGame != null)
            {
                player.SetPuntuacionDeltaGameActual(-ptosFit);
            }
            yield return StartCoroutine(WaitActivaDestacadoresNextAnswer(true));
            profesor.Open(icoIxProf, ptx, ptxZoom, false, sincolor,
                        pPanAnswStep, true, pPanZoom, alineacion, "Abajo");
            yield return new WaitForSeconds(2.0f * profesor.acelerador);

            if (corutScrollAndFill != null)
            {
                StopCoroutine(corutScrollAndFill);
            }
            // WaitScrollAndFillTestSymb reads the symbol from IxlSymbToSelect, so the field has to
            // be set before the coroutine starts.
            IxlSymbToSelect = dsymb;
            yield return corutScrollAndFill = StartCoroutine(WaitScrollAndFillTestSymb(dpos));

        }
        else if (accion == 3 || accion == 4)
        {
            // Silent fills cost the full amount unless gameAnswered is set, so the automatic solve
            // loops, once the game is marked answered, add no further penalty.
            if (panelAnswers.critGame != null)
            {
                if (!panelAnswers.gameAnswered)
                {
                    player.SetPuntuacionDeltaGameActual(-ptosFit);
                }
            }
            if (corutScrollAndFill != null)
            {
                StopCoroutine(corutScrollAndFill);
            }
            IxlSymbToSelect = dsymb;
            yield return corutScrollAndFill = StartCoroutine(WaitScrollAndFillTestSymb(dpos));
        }

    }

    /// <summary>
    /// Same mode scheme as WaitNextAction, but for an answer slot instead of a symbol, with no
    /// score penalty and with right-hand alignment by default.
    /// </summary>
    IEnumerator WaitNextActionSlv(int accion, int nextAnswerPos, string ptx, string alineacion = "Dcha")
    {
        // The highlight coroutine is stored in corutNextAnswerStep, which makes NextAnswerMove
        // refuse new steps while it is set.
        if (accion == 0)
        {
            yield return corutNextAnswerStep = StartCoroutine(WaitActivaDestacadoresNextAnswer(true));
        }
        else if (accion == 1)
        {
            yield return corutNextAnswerStep = StartCoroutine(WaitActivaDestacadoresNextAnswer(true));
            profesor.Open(icoIxProf, ptx, string.Empty, false, sincolor,
                    pPanAnswStep, true, pPanZoom, alineacion, "Abajo");
            yield return new WaitForSeconds(1.0f * profesor.acelerador);
        }
        else if (accion == 2)
        {
            yield return corutNextAnswerStep = StartCoroutine(WaitActivaDestacadoresNextAnswer(true));
            profesor.Open(icoIxProf, ptx, string.Empty, false, sincolor,
                        pPanAnswStep, true, pPanZoom, alineacion, "Abajo");
            yield return new WaitForSeconds(2.0f * profesor.acelerador);
            yield return corutScrollAndFill = StartCoroutine(WaitSymbSlvDrag(nextAnswerPos));

        }
        else if (accion == 3 || accion == 4)
        {
            yield return corutScrollAndFill = StartCoroutine(WaitSymbSlvDrag(nextAnswerPos));
        }
    }



    /// <summary>
    /// Drops the correct value into one slot, fixing the i component first and the f component only
    /// when the i component already matches. Nothing is dropped when both match.
    /// </summary>
    IEnumerator WaitSymbSlvDrag(int nextAnswerPos)
    {

        int svar = panelAnswers.indiceToVar(nextAnswerPos);

        // For a variable where EsSenci is true, the f component is never considered.
        bool essenci = solvereye.EsSenci(svar);

        bool esPpal = pnlGame1ctrlr.gameAnswers[nextAnswerPos].i >= 0;
        bool esSec = essenci ? false : pnlGame1ctrlr.gameAnswers[nextAnswerPos].f >= 0;
        // Each drop passes -1 for the component it does not set.
        if (esPpal && panelAnswers.userAnswers[nextAnswerPos].i != pnlGame1ctrlr.gameAnswers[nextAnswerPos].i)
        {
            yield return StartCoroutine(panelAnswers.WaitAutoSymbDrop
                (
                    new V2i(pnlGame1ctrlr.gameAnswers[nextAnswerPos].i, -1),
                    nextAnswerPos
                ));
        }
        else if (esSec && panelAnswers.userAnswers[nextAnswerPos].f != pnlGame1ctrlr.gameAnswers[nextAnswerPos].f)
        {

            yield return StartCoroutine(panelAnswers.WaitAutoSymbDrop
                (
                    new V2i(-1, pnlGame1ctrlr.gameAnswers[nextAnswerPos].f),
                    nextAnswerPos
                ));
        }
        yield break;

    }


    /// <summary>
    /// Counts symbols whose anotacion is 10; WaitNextAction divides the game points by this count.
    /// </summary>
    int GetNumSymsTrue()
    {
        int nn = 0;
        int ns = lsSymbs != null ? lsSymbs.Count : 0;
        for (int k = 0; k < ns; k++)
        {
            if (lsSymbs[k].anotacion == 10)
            {
                nn += 1;
            }
        }
        return nn;
    }

    /// <summary>
    /// Returns the lowest-indexed annotated-true symbol for which SymbFisInAnswer gives a position,
    /// with that position in rpos; returns -1 with rpos -1 when none qualifies.
    /// </summary>
    int ChkNextAnswerDirecta(out int rpos)
    {
        int cosymb = -1;
        rpos = -1;
        int ns = lsSymbs != null ? lsSymbs.Count : 0;

        for (int k = 0; k < ns; k++)
        {
            if (lsSymbs[k] == null) continue;
            if (lsSymbs[k].anotacion == 10)
            {
                int symbk = k;
                int posAns = SymbFisInAnswer(symbk);
                if (posAns >= 0)
                {
                    cosymb = symbk;
                    rpos = posAns;
                    break;
                }
            }
        }
        return cosymb;
    }

    /// <summary>
    /// Same scan as ChkNextAnswerDirecta but uses SymbNoResueltoPos, so rpos is the position
    /// reported for a symbol not yet resolved.
    /// </summary>
    int ChkNextAnswerPos(out int rpos)
    {
        int cosymb = -1;
        rpos = -1;
        int ns = lsSymbs != null ? lsSymbs.Count : 0;

        for (int k = 0; k < ns; k++)
        {
            if (lsSymbs[k] == null) continue;

            if (lsSymbs[k].anotacion == 10)
            {
                int symbk = k;
                int posAns = SymbNoResueltoPos(symbk);
                if (posAns >= 0)
                {
                    cosymb = symbk;
                    rpos = posAns;
                    break;
                }
            }
        }
        return cosymb;
    }

    /// <summary>
    /// Returns the first annotated-true symbol that SymbResuelto reports as unresolved; rpos then
    /// holds that negative result, not an answer position.
    /// </summary>
    int ChkNextAnswerPropFirst(out int rpos)
    {
        int cosymb = -1;
        rpos = -1;
        int ns = lsSymbs != null ? lsSymbs.Count : 0;
        for (int k = 0; k < ns; k++)
        {
            if (lsSymbs[k] == null) continue;

            if (lsSymbs[k].anotacion == 10)
            {
                int symbk = k;
                int posAns = SymbResuelto(symbk);
                if (posAns < 0)
                {
                    cosymb = symbk;
                    rpos = posAns;
                    break;
                }
            }
        }
        return cosymb;
    }

    /// <summary>
    /// Returns the next unresolved answer slot from solvereye, or -1. answerPoC is 0 when the i
    /// component differs, 1 when only the f component differs, and stays 0 otherwise, using the
    /// same rule as WaitSymbSlvDrag.
    /// </summary>
    int ChkNextAnswerEnAnswers(out int answerPoC)
    {
        int cosymb = -1;
        answerPoC = 0;

        int nreso = solvereye.NextUserAnswersNoResuelta();
        if (nreso >= 0)
        {
            // posiciones i o posiciones f
            cosymb = nreso;
            int var = panelAnswers.indiceToVar(nreso);
            Debug.Log("DoSolveGame >> x symb x slv >>  var:  " + var + "   >> posicAnswers: " + nreso);
            bool essenci = solvereye.EsSenci(var);

            bool esPpal = pnlGame1ctrlr.gameAnswers[nreso].i >= 0;
            bool esSec = essenci ? false : pnlGame1ctrlr.gameAnswers[nreso].f >= 0;
            if (esPpal && panelAnswers.userAnswers[nreso].i != pnlGame1ctrlr.gameAnswers[nreso].i)
            {
                answerPoC = 0;
            }
            else if (esSec && panelAnswers.userAnswers[nreso].f != pnlGame1ctrlr.gameAnswers[nreso].f)
            {
                answerPoC = 1;
            }
        }
        return cosymb;
    }


    /// <summary>
    /// Editor menu entry that starts the slot-by-slot full solve, replacing a run that is still
    /// active.
    /// </summary>
    [ContextMenu("b. solve Game by Slvs")]
    void SolveBySlvs()
    {
        lastDsymb = -1;
        lastAccion = -1;

        if (solvereye.ChkUserAnswersAllOk())
        {
            player.PlayAudioHud(player.queNo);
            return;
        }
        if (corutNextAnswerStep != null)
        {
            player.PlayAudioHud(player.warning);
            return;
        }

        // Stopping the old run first keeps two solve loops from stepping the same grid.
        if (corutDoGame != null)
        {
            StopCoroutine(corutDoGame);
        }

        corutDoGame = StartCoroutine(DoSolveGameBySlv());
    }


    // TESTS
    [ContextMenu("Scroll And Fill Answers with Test Symb")]
    void ScrollAndFillTestSymb()
    {
        // With no selected symbol it only clears the selection instead of starting the coroutine.
        if (IxlSymbToSelect < 0)
        {
            DesactivaPropSelected();
            if (resumenOn)
            {
                ChkSymbResumenSelecc();// ojo puede ser null n resumen
            }
            return;
        }

        if (corutScrollAndFill != null)
            StopCoroutine(corutScrollAndFill);
        corutScrollAndFill = StartCoroutine(WaitScrollAndFillTestSymb());
    }
    /// <summary>
    /// Selects the symbol in IxlSymbToSelect, scrolls to it and moves it into an answer. With the
    /// summary on, it drags the summary symbol after making sure the filter shows it; otherwise it
    /// drags the prop label. ixAnswerTarget -1 lets GetAnswerPos choose the slot.
    /// </summary>
    IEnumerator WaitScrollAndFillTestSymb(int ixAnswerTarget = -1)
    {
        if (IxlSymbToSelect < 0)
        {
            DesactivaPropSelected();
            if (resumenOn)
            {
                ChkSymbResumenSelecc();// ojo puede ser null n resumen
            }
        }
        else
        {
            AnotPropCtrlr label1test = SymbToProp(IxlSymbToSelect);
            if (label1test != null)
            {
                label1test.Activa(false);
                if (resumenOn)
                {
                    ChkSymbResumenSelecc();// ojo puede ser null n resumen
                }


                // Each sub-coroutine handle is stopped before it is restarted, so only one scroll
                // or drag of each kind runs at a time.
                if (corutScrollProp != null)
                    StopCoroutine(corutScrollProp);
                yield return  corutScrollProp = StartCoroutine(WaitScrollToPropActual());

                if (resumenOn)
                {
                    // A symbol hidden by the current filter is brought into view through
                    // WaitResumenFiltro before the drag, since the drag needs its SymbCtrlr.
                    bool ixSvisible = ChkSymInResumenFiltro(IxlSymbToSelect);

                    if (!ixSvisible)
                    {
                        yield return StartCoroutine(WaitResumenFiltro());
                    }

                    int answerTarget = GetAnswerPos(IxlSymbToSelect, ixAnswerTarget);
                    SymbCtrlr syc = GetSymbCtrlr(IxlSymbToSelect);
                    if (answerTarget >= 0 && syc != null)
                    {
                        if (corutResumenToAnswers != null)
                            StopCoroutine(corutResumenToAnswers);
                        yield return corutResumenToAnswers = StartCoroutine(DoPseudoBeginDragPSymbTrueToAnswer(syc, answerTarget));
                    }
                }
                else
                {
                    int answerTarget = GetAnswerPos(IxlSymbToSelect, ixAnswerTarget);
                    if (answerTarget >= 0)
                    {
                        if (corutPseudoDragProp != null)
                            StopCoroutine(corutPseudoDragProp);
                        yield return corutPseudoDragProp = StartCoroutine(WaitPseudoBeginDragPropToAnswer(label1test, answerTarget));
                    }
                }


            }
        }
        // Runs on every path, including when no symbol is selected, and then clears the handle so
        // the next fill can start.
        ChkAnswersInMenus();

        corutScrollAndFill = null;

    }


    /// <summary>
    /// Editor menu entry that highlights the selected symbol and scrolls to it without filling an
    /// answer.
    /// </summary>
    [ContextMenu("Scroll to Test Symb")]
    void ScrollToTestSymb()
    {
        if (IxlSymbToSelect < 0)
        {
            DesactivaPropSelected();
            if (resumenOn)
                ChkSymbResumenSelecc();// ojo puede ser null n resumen
            return;
        }

        AnotPropCtrlr label1test = SymbToProp(IxlSymbToSelect);
        if (label1test != null)
        {
            label1test.Activa(false);
            if (resumenOn)
                ChkSymbResumenSelecc();// ojo puede ser null n resumen
            ScrollToPropActual();
        }
    }

    /// <summary>
    /// Editor menu entry that places the selected symbol at once, without scrolling or animation;
    /// -1 leaves the answer slot to the called method.
    /// </summary>
    [ContextMenu("Fill Answer with Test Symb")]
    void FillAnswerTestSymb()
    {
        if (IxlSymbToSelect < 0)
        {
            return;
        }

        if (resumenOn)
        {
            ResumenSymbToAnswer(IxlSymbToSelect, -1);
        }
        else
        {
            PropToAnswer(IxlSymbToSelect, -1);
        }
    }

}
