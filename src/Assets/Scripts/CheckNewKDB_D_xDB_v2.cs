/*
 * Enumerates, checks and prunes candidate answers for the puzzle variables held by Kdb.
 * SolverByKanswer and HelperVariac2 fill the per-variable P or C lists by trying value
 * combinations in free positions and keeping those that TestSol accepts. TestsolsD screens a
 * candidate, given as principal and secondary arrays, against the known answers and the
 * single-variable true/false rules. ChkSolEnSolsP, C and D report whether the game's stored answer
 * appears in a list. TestAllSols repeatedly calls TestVars on neighbouring variables, which
 * removes from solsD any candidate with no partner satisfying the cross-variable rules checked by
 * TestSolsXduplas and its helpers. Throughout, -1 in a rule field or known answer matches any
 * value.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;


public partial class Kdb : MonoBehaviour{

	//--------------------------------------------------------
    
    void HelperVariac2(int cp, int[] tsol, int qvar, int[] vP, int pos1, int pos2) {

        // Chooses the target list: cp equal to 1 selects the P list, any other value selects the C
        // list.
        ArrayISols ssols = cp == 1 ? solsP[qvar] : solsC[qvar];

        int tam = vP.Length;

        // Tries every ordered pair, repeats included: with vP of 3 values, 9 combinations are
        // written into pos1 and pos2. tsol is changed in place, so afterwards both positions hold
        // the last value of vP, while its other positions keep whatever the caller put there.
        for (int i = 0; i < tam; i++) {
            for (int j = 0; j < tam; j++) {

                tsol[pos1] = vP[i];
                tsol[pos2] = vP[j];

                bool out1 = TestSol(cp,tsol,qvar);

                if (out1) {

                    // The same tsol array goes to AddSol for every accepted pair and is then
                    // overwritten by the next iteration.
                    AddSol(tsol,ssols);                       

                }
            }
        }

    }//-------------------------------

    /// <summary>
    /// Linear scan returning the index of the first element equal to kr, or -1 when kr is absent or
    /// vp is empty.
    /// </summary>
    int IxEnArr(int kr, int[] vp) {
       
        int tam = vp.Length;

        for (int i = 0; i < tam; i++) {

            if (vp[i] == kr) return i;
        }

        return -1;
    }

    /// <summary>
    /// Returns the index of the first pair whose i and f both equal those of dupla, or -1 when none
    /// does or the array is empty.
    /// </summary>
    int IxOfV2iInArray(V2i dupla, V2i[] arrayDuplas)
    {
        int n1 = arrayDuplas.Length;

        for (int j1 = 0; j1 < n1; j1++)
        {
            if (dupla.i == arrayDuplas[j1].i && dupla.f == arrayDuplas[j1].f) {

                return j1;

            }
        }

        return -1;
    }

    /// <summary>
    /// Reports whether the game's stored answer for variable qvar is among solsP[qvar], comparing
    /// only the i field of each pgameAnswers entry with the candidate's integers. On success the
    /// out text is "solucion: " followed by the matched values, each followed by " , ". On failure
    /// it holds one of two messages, telling apart an empty list from a list that lacks the answer.
    /// </summary>
    bool ChkSolEnSolsP(int qvar,out string txtlogSol_P) {

        int nrows = pgame.numRows;
        int ncols = pgame.numCols;

        int ndigs = pgame.numDigits;

        TipoAnswers tpAnsw = pgame.tipoAnswrs;

        // Positions compared per candidate: numDigits times the row count in xRows mode, numDigits
        // alone otherwise. Example: 3 rows of 4 digits in xRows mode gives 12.
        int posSol = ndigs * (tpAnsw == TipoAnswers.xRows ? nrows : 1);

        txtlogSol_P = "solucion: ";

        int totSols = solsP[qvar].listSoluciones.Count;

        // Start of this variable's block in pgameAnswers for the non-xCols layout: variable 2 with
        // 4 digits starts at index 8.
        int qDig = qvar * ndigs;

        if (totSols > 0)
        {

            for (int i = 0; i < totSols; i++)
            {

                bool okSol = true;

                for (int j = 0; j < posSol; j++)
                {
                    if (pgame.tipoAnswrs == TipoAnswers.xCols)
                    {

                        // In xCols mode each row holds numCols entries, so position j of variable
                        // qvar is at j*ncols+qvar; with 5 columns, qvar 1 and j 2 read index 11.
                        int i1 = j * ncols + qvar;

                        // Only the i field is compared with the P values; the f field plays no
                        // part in this check.
                        if (pgameAnswers[i1].i != solsP[qvar].listSoluciones[i].arrayInts[j])
                        {
                            okSol = false;
                            break;
                        }

                    }
                    else
                    {

                        // Outside xCols mode the variable's positions are consecutive entries
                        // starting at qDig.
                        if (pgameAnswers[qDig + j].i != solsP[qvar].listSoluciones[i].arrayInts[j])
                        {
                            okSol = false;
                            break;
                        }
                    }                    
                }

                // The first candidate matching at every position ends the search, so later equal
                // entries are never looked at.
                if (okSol) {

                    for (int j = 0; j < posSol; j++)
                    {

                        txtlogSol_P += "" + solsP[qvar].listSoluciones[i].arrayInts[j] + " , ";

                    }

                    return true;
                }

            }

            // Replaces the "solucion: " prefix entirely, so the caller sees only the failure text.
            txtlogSol_P = "!!! No se ha encontrado la solucion correcta en la lista de soluciones P";

            return false;

        }//if (totSols > 0) {
        else {

            txtlogSol_P = "!!! No se ha encontrado ninguna solucion P";

            return false;
        }
    }//--------------

    /// <summary>
    /// Same search as ChkSolEnSolsP, but against solsC[qvar] and comparing the f field of each
    /// stored answer instead of i.
    /// </summary>
    bool ChkSolEnSolsC(int qvar, out string txtlogSol_C)
    {

        int nrows = pgame.numRows;
        int ncols = pgame.numCols;

        int ndigs = pgame.numDigits;

        TipoAnswers tpAnsw = pgame.tipoAnswrs;

        int posSol = ndigs * (tpAnsw == TipoAnswers.xRows ? nrows : 1);

        txtlogSol_C = "solucion: ";

        int totSols = solsC[qvar].listSoluciones.Count;

        int qDig = qvar * ndigs;

        if (totSols > 0)
        {

            for (int i = 0; i < totSols; i++)
            {

                bool okSol = true;

                for (int j = 0; j < posSol; j++)
                {
                    if (pgame.tipoAnswrs == TipoAnswers.xCols)
                    {

                        int i1 = j * ncols + qvar;

                        // Only f is compared here; the i field is ignored.
                        if (pgameAnswers[i1].f != solsC[qvar].listSoluciones[i].arrayInts[j])
                        {
                            okSol = false;
                            break;
                        }

                    }
                    else
                    {

                        if (pgameAnswers[qDig + j].f != solsC[qvar].listSoluciones[i].arrayInts[j])
                        {
                            okSol = false;
                            break;
                        }
                    }
                }

                if (okSol)
                {

                    for (int j = 0; j < posSol; j++)
                    {

                        txtlogSol_C += "" + solsC[qvar].listSoluciones[i].arrayInts[j] + " , ";

                    }

                    return true;
                }

            }

            txtlogSol_C = "!!! No se ha encontrado la solucion correcta en la lista de soluciones C";

            return false;

        }//if (totSols > 0) {
        else {

            txtlogSol_C = "!!! No se ha encontrado ninguna solucion C";

            return false;
        }
    }//--------------

    /// <summary>
    /// Same search against solsD[qvar], whose candidates hold a pair at each position, so both i
    /// and f of the stored answer must equal that pair.
    /// </summary>
    bool ChkSolEnSolsD(int qvar, out string txtlogSol_D)
    {

        int nrows = pgame.numRows;
        int ncols = pgame.numCols;

        int ndigs = pgame.numDigits;

        TipoAnswers tpAnsw = pgame.tipoAnswrs;

        int posSol = ndigs * (tpAnsw == TipoAnswers.xRows ? nrows : 1);

        txtlogSol_D = "solucion: ";

        List<ArrayV2i> lisols = solsD[qvar].listSoluciones;

        int totSols = lisols.Count;

        int qDig = qvar * ndigs;

        if (totSols > 0)
        {

            for (int i = 0; i < totSols; i++)
            {

                bool okSol = true;

                for (int j = 0; j < posSol; j++)
                {
                    if (pgame.tipoAnswrs == TipoAnswers.xCols)
                    {

                        int i1 = j * ncols + qvar;

                        // A mismatch in either field rejects this candidate; the f check below
                        // runs only if i matched.
                        if (pgameAnswers[i1].i != solsD[qvar].listSoluciones[i].arrayV2i[j].i)
                        {
                            okSol = false;
                            break;
                        }

                        if (pgameAnswers[i1].f != solsD[qvar].listSoluciones[i].arrayV2i[j].f)
                        {
                            okSol = false;
                            break;
                        }

                    }
                    else
                    {

                        if (pgameAnswers[qDig + j].i != solsD[qvar].listSoluciones[i].arrayV2i[j].i)
                        {
                            okSol = false;
                            break;
                        }

                        if (pgameAnswers[qDig + j].f != solsD[qvar].listSoluciones[i].arrayV2i[j].f)
                        {
                            okSol = false;
                            break;
                        }
                    }
                }

                if (okSol)
                {

                    for (int j = 0; j < posSol; j++)
                    {

                        // Each matched position is logged as "i/f , ", principal value first.
                        txtlogSol_D += solsD[qvar].listSoluciones[i].arrayV2i[j].i + "/" + solsD[qvar].listSoluciones[i].arrayV2i[j].f + " , ";

                    }

                    return true;
                }

            }

            txtlogSol_D = "!!! No se ha encontrado la solucion correcta en la lista de soluciones D (P+C)";

            return false;

        }//if (totSols > 0) {
        else {

            txtlogSol_D = "!!! No se ha encontrado ninguna solucion D (P+C)";

            return false;
        }
    }//--------------

    /// <summary>
    /// Returns whether a candidate for qvar, given as parallel principal values ps and secondary
    /// values cs of length tl, fits the known answers and qvar's rule lists. Each stage returns
    /// false at its first failure; true means every rule passed. kAnsw[qvar] must hold at least tl
    /// entries or indexing fails.
    /// </summary>
    bool TestsolsD(int qvar, int tl, int[] ps, int[] cs) {

        V2i[] lanswrs = kAnsw[qvar].arrayV2i;

        //Primero comprueba la pareja de respuestas con la solucion

        for (int i = 0; i < tl; i++) {

            // A known-answer field of -1 leaves that position free; any other value must equal the
            // candidate's value at the same position.
            if (lanswrs[i].i != -1 && lanswrs[i].i != ps[i]) {
                return false;
            }

            if (lanswrs[i].f != -1 && lanswrs[i].f != cs[i])
            {
                return false;
            }

        }//----------------------------------

        List<V2i> leKDB_true = eKDB_D_true[qvar].listV2i;
        List<V2i> leKDB_false = eKDB_D_false[qvar].listV2i;

        List<Dupla> ldKDB_true = dKDB_D_true[qvar].listDuplas;
        List<Dupla> ldKDB_false = dKDB_D_false[qvar].listDuplas;

        //Comprueba las EKBD-A (simple)

        int ntr = leKDB_true.Count;

        // Every true single rule must match at some position: a position matches when each rule
        // field is -1 or equals ps[j] or cs[j]. Example: rule i=2, f=-1 is met by any position
        // whose principal value is 2.
        for (int i = 0; i < ntr; i++) {

            bool okSol = false;

            V2i adupla = leKDB_true[i];


            for (int j = 0; j < tl; j++) {

                if (adupla.i != -1 && ps[j] != adupla.i) continue;
                if (adupla.f != -1 && cs[j] != adupla.f) continue;

                okSol = true;

                break;
            }

            // No position satisfied this true rule, so the candidate fails.
            if (!okSol) {

                return false;
            }
        }

        ntr = leKDB_false.Count;

        // A false single rule must match at no position; one matching position rejects the
        // candidate.
        for (int i = 0; i < ntr; i++) {

            V2i adupla = leKDB_false[i];

            for (int j = 0; j < tl; j++) {


                if (adupla.i != -1 && ps[j] != adupla.i) continue;
                if (adupla.f != -1 && cs[j] != adupla.f) continue;

                // A rule with both fields -1 matches every position, so it is skipped here instead
                // of rejecting every candidate; it is reached only after both field tests have
                // passed.
                if (adupla.i == -1 && adupla.f == -1) continue;

                return false;

            }//-------------------------
        }


        //Comprueba las DKBD-A (duplas)
        ntr = ldKDB_true.Count;

        // True pair rules describe two adjacent positions: di must match position j and df
        // position j+1, for some j from 0 to tl-2. With tl of 1 no j exists, so any true pair rule
        // rejects the candidate.
        for (int i = 0; i < ntr; i++) {

            bool okSol = false;

            V2i d11 = ldKDB_true[i].di;
            V2i d12 = ldKDB_true[i].df;

            int kl = tl - 1;

            for (int j = 0; j < kl; j++) {

                if (d11.i != -1 && d11.i != ps[j]) continue;
                if (d11.f != -1 && d11.f != cs[j]) continue;

                if (d12.i != -1 && d12.i != ps[j + 1]) continue;
                if (d12.f != -1 && d12.f != cs[j + 1]) continue;

                okSol = true;

                break;

            }//-------------------------------------

            if (!okSol) {

                return false;
            }


        }//--------------------------------------------

        // False pair rules reject the candidate when di and df match some adjacent positions j and
        // j+1.
        ntr = ldKDB_false.Count;

        for (int i = 0; i < ntr; i++) {

            V2i d11 = ldKDB_false[i].di;
            V2i d12 = ldKDB_false[i].df;

            int kl = tl - 1;

            for (int j = 0; j < kl; j++) {

                if (d11.i != -1 && d11.i != ps[j]) continue;
                if (d11.f != -1 && d11.f != cs[j]) continue;

                if (d12.i != -1 && d12.i != ps[j + 1]) continue;
                if (d12.f != -1 && d12.f != cs[j + 1]) continue;

                // A match is not counted when either half has both fields -1, so a false pair rule
                // with a fully wildcard half never rejects anything.
                if (d11.i == -1 && d11.f == -1) {                    
                    continue;
                }

                if (d12.i == -1 && d12.f == -1) {
                    continue;
                }

                return false;
            }


        }//--------------------------------------



        // Reached only when no known answer, single rule or pair rule failed.
        return true;
    } //-------------------


    /// <summary>
    /// ContextMenu lets this be run from the component's context menu in the Unity editor. Passes
    /// repeat over neighbouring variable pairs (0 and 1, 1 and 2, and so on) until a pass removes
    /// nothing, with at most 19 passes from the loop bound.
    /// </summary>
    [ContextMenu("Debug TestAllSols")]
    public void TestAllSols() {

        int nr = pgame.numRows;
        int ndg = pgame.numDigits;
        int nvar = pgame.numVars;

        TipoAnswers tpAnw = pgame.tipoAnswrs;

        // Positions per candidate, using the same formula as the ChkSolEnSols methods.
        int kl = ndg * (tpAnw == TipoAnswers.xRows ? nr : 1);

        bool nada = false;

        // nada is set true at the start of each pass and cleared when TestVars removes something;
        // removing a candidate of variable i+1 can leave one of variable i without a partner, so
        // passes repeat until stable.
        for (int j = 1; j < 20 && !nada; j++) {

            nada = true;

            for (int i = 0; i < (nvar - 1); i++) {

                // Pairs with an empty list on either side are skipped; TestVars would remove
                // nothing for them anyway because of its n1 and n2 guards.
                if (solsD[i].listSoluciones.Count == 0) continue;
                if (solsD[i + 1].listSoluciones.Count == 0) continue;

                if (TestVars(i, i + 1, kl)) {

                    nada = false;

                }

            }//----------------------

        }//

    }//------------

    /// <summary>
    /// Removes each candidate of either variable that has no compatible partner in the other list,
    /// and returns true if anything was removed. Compatibility is TestSolsXduplas with the qvar1
    /// candidate passed first.
    /// </summary>
    bool TestVars(int qvar1, int qvar2, int kl) {

        bool algunCambio = false;

        List<ArrayV2i> vsol1 = solsD[qvar1].listSoluciones;
        List<ArrayV2i> vsol2 = solsD[qvar2].listSoluciones;

        // vsol2 is not changed during the first loop, so its count can be read once.
        int n2 = vsol2.Count;

        int i1, i2;

        int ncons = 0;

        // vsol1.Count is read again each iteration because entries are removed; RemoveAt followed
        // by i1-- makes the next iteration examine the element that moved into the freed slot.
        // Example: removing index 2 of 5 leaves 4 entries and checks the new index 2 next.
        for (i1 = 0; i1 < vsol1.Count && n2 > 0; i1++) {

            bool canTrue = false;


            for (i2 = 0; i2 < n2; i2++) {

                // The scan stops at the first partner found; one compatible partner is enough to
                // keep the candidate.
                canTrue = TestSolsXduplas(qvar1, qvar2, vsol1[i1].arrayV2i, vsol2[i2].arrayV2i, kl);

                if (canTrue) break;                

            }

            if (canTrue) {

                continue;
            }

            vsol1.RemoveAt(i1); i1--;

            algunCambio = true;

            ncons++;

        }

        ncons = 0;

        // n1 is read after the first loop, so qvar2 candidates are tested only against qvar1
        // candidates that survived it.
        int n1 = vsol1.Count;

        for (i2 = 0; i2 < vsol2.Count && n1 > 0; i2++) {

            bool canTrue = false;

            for (i1 = 0; i1 < n1; i1++) {

                canTrue = TestSolsXduplas(qvar1, qvar2, vsol1[i1].arrayV2i, vsol2[i2].arrayV2i, kl);

                if (canTrue) break;                

            }

            if (canTrue) {

                continue;
            }

            // Same removal pattern as above, applied to the second list.
            vsol2.RemoveAt(i2); i2--;

            algunCambio = true;

            ncons++;

        }

        return algunCambio;
    }//--------------------

    /// <summary>
    /// Returns whether candidate sols1 of qvar1 and sols2 of qvar2 can hold together under every
    /// cross-variable rule whose first symbol belongs to qvar1 and second to qvar2; rules naming
    /// other variables or the reverse order are skipped. True rules must match somewhere, false
    /// rules nowhere.
    /// </summary>
    bool TestSolsXduplas(int qvar1, int qvar2, V2i[] sols1, V2i[] sols2, int kl) {

        //Test KBD-D_TRUE

        int ndxTrue = xKDB_D_true.Count;

        // Same-position rules: di must match sol1[j] and df sol2[j] at one common j.
        for (int i = 0; i < ndxTrue; i++) {

            XDupla xdupla = xKDB_D_true[i];

            if (xdupla.di.idVar != qvar1 || xdupla.df.idVar != qvar2) {

                continue;

            }

            bool canTrue = TestXduplasTrue(xdupla, sols1, sols2, kl, 0, 0, 0);

            if (!canTrue) {

                return false;
            }
        }//--------------------------------
  
        ndxTrue = xdiKDB_D_true.Count;

        for (int i = 0; i < ndxTrue; i++) {

            XDupla xdupla = xdiKDB_D_true[i];

            if (xdupla.di.idVar != qvar1 || xdupla.df.idVar != qvar2) {

                continue;

            }

            // Arguments 0, -1, 1 pair sol1[j] with sol2[j+1] for j from 0 to kl-2.
            bool canTrue = TestXduplasTrue(xdupla, sols1, sols2, kl, 0, -1, 1);

            if (!canTrue) {

                return false;
            }
        }//--------------------------------

        ndxTrue = xddKDB_D_true.Count;

        for (int i = 0; i < ndxTrue; i++) {

            XDupla xdupla = xddKDB_D_true[i];

            if (xdupla.di.idVar != qvar1 || xdupla.df.idVar != qvar2) {

                continue;

            }

            // Arguments 1, 0, -1 pair sol1[j] with sol2[j-1] for j from 1 to kl-1.
            bool canTrue = TestXduplasTrue(xdupla, sols1, sols2, kl, 1, 0, -1);

            if (!canTrue) {

                return false;
            }

        }//--------------------------------

        //Test KBD-D_FALSE

        ndxTrue = xKDB_D_false.Count;

        for (int i = 0; i < ndxTrue; i++) {

            XDupla xdupla = xKDB_D_false[i];

            if (xdupla.di.idVar != qvar1 || xdupla.df.idVar != qvar2) {

                continue;

            }

            // TestXduplasFalse returns false as soon as the forbidden pattern appears, which
            // rejects this pair of candidates.
            bool canTrue = TestXduplasFalse(xdupla, sols1, sols2, kl, 0, 0, 0);

            if (!canTrue) {

                return false;
            }                    

        }//--------------------------------

        ndxTrue = xdiKDB_D_false.Count;

        for (int i = 0; i < ndxTrue; i++) {

            XDupla xdupla = xdiKDB_D_false[i];

            if (xdupla.di.idVar != qvar1 || xdupla.df.idVar != qvar2) {

                continue;

            }

            bool canTrue = TestXduplasFalse(xdupla, sols1, sols2, kl, 0, -1, 1);

            if (!canTrue) {

                return false;
            }    

        }//--------------------------------

        ndxTrue = xddKDB_D_false.Count;

        for (int i = 0; i < ndxTrue; i++) {

            XDupla xdupla = xddKDB_D_false[i];

            if (xdupla.di.idVar != qvar1 || xdupla.df.idVar != qvar2) {

                continue;

            }

            bool canTrue = TestXduplasFalse(xdupla, sols1, sols2, kl, 1, 0, -1);

            if (!canTrue) {

                return false;
            }
        }        

        //Test KBD-D_TRUE

        if (pgame.tipoAnswrs == TipoAnswers.xCols) {

            // xCols layout for four-symbol rules: the first variable is read from d11, or from d21
            // when d11's idVar is negative; the second from d12, falling back to d22.
            ndxTrue = bxKDB_D_true.Count;

            for (int i = 0; i < ndxTrue; i++) {

                Bxupla xdupla = bxKDB_D_true[i];

                // Fallback to the lower symbol when d11 names no variable.
                int qv1 = xdupla.d11.idVar >= 0 ? xdupla.d11.idVar : xdupla.d21.idVar;
                int qv2 = xdupla.d12.idVar >= 0 ? xdupla.d12.idVar : xdupla.d22.idVar;

                if (qv1 != qvar1 || qv2 != qvar2) {

                    continue;

                }

                bool canTrue = TestBXuplasXcols(xdupla, sols1, sols2, kl);

                if (!canTrue) {

                    return false;
                }

            }//--------------------------------

        }//if (pgame.tipoAnswrs == TipoAnswers.xCols) {
        else {

            ndxTrue = bxKDB_D_true.Count;

            for (int i = 0; i < ndxTrue; i++) {

                Bxupla xdupla = bxKDB_D_true[i];

                // xRows layout: d11 and d12 describe the first variable and d21 and d22 the
                // second, matching how TestBXuplasXrows reads them.
                int qv1 = xdupla.d11.idVar >= 0 ? xdupla.d11.idVar : xdupla.d12.idVar;
                int qv2 = xdupla.d21.idVar >= 0 ? xdupla.d21.idVar : xdupla.d22.idVar;

                if (qv1 != qvar1 || qv2 != qvar2) {

                    continue;

                }

                bool canTrue = TestBXuplasXrows(xdupla, sols1, sols2, kl);

                if (!canTrue) {

                    return false;
                }

            }//--------------------------------

            //Test KBD-D_FALSE

            ndxTrue = bxKDB_D_false.Count;

            for (int i = 0; i < ndxTrue; i++) {

                Bxupla xdupla = bxKDB_D_false[i];

                int qv1 = xdupla.d11.idVar >= 0 ? xdupla.d11.idVar : xdupla.d12.idVar;
                int qv2 = xdupla.d21.idVar >= 0 ? xdupla.d21.idVar : xdupla.d22.idVar;

                if (qv1 != qvar1 || qv2 != qvar2) {

                    continue;

                }

                // A true result here means the forbidden pattern occurs in both candidates, so the
                // pair is rejected.
                bool canTrue = TestBXuplasXrowsFalse(xdupla, sols1, sols2, kl);

                if (canTrue) {

                    return false;
                }

            }//--------------------------------


        }//else {


        //Si no encuentra conflictos de falsedad devuelve TRUE

        return true;
    }//--------

    /// <summary>
    /// Returns whether some j in the range start to kl+end-1 has ii1 matching sol1[j] and ii2
    /// matching sol2[j+delta], with -1 fields matching anything. Example: kl 4 with start 0, end
    /// -1, delta 1 tests j 0 to 2 against sol2 indexes 1 to 3. An empty range returns false.
    /// </summary>
    bool TestXduplasTrue(XDupla xd, V2i[] sol1, V2i[] sol2, int kl, int start, int end, int delta) {

        InfSim ii1 = xd.di;
        InfSim ii2 = xd.df;

        bool canTrue = false;

        for (int j = start; j < kl + end; j++) {

            if (ii1.idValorPpal != -1 && ii1.idValorPpal != sol1[j].i) {

                continue;
            }

            if (ii1.idValorSec != -1 && ii1.idValorSec != sol1[j].f) {
                continue;
            }

            if (ii2.idValorPpal != -1 && ii2.idValorPpal != sol2[j + delta].i) {
                continue;
            }

            if (ii2.idValorSec != -1 && ii2.idValorSec != sol2[j + delta].f) {
                continue;
            }

            canTrue = true;

            break;

        }//---------------------------

        return canTrue;
    }

    /// <summary>
    /// Scans the same range and returns false at the first position where both halves match; every
    /// branch after the field tests sets false, so unlike TestsolsD a fully wildcard half does not
    /// exempt the rule. Returns true when no position matches or the range is empty.
    /// </summary>
    bool TestXduplasFalse(XDupla xd, V2i[] sol1, V2i[] sol2, int kl, int start, int end, int delta) {

        InfSim ii1 = xd.di;
        InfSim ii2 = xd.df;

        bool canTrue = true;

        for (int j = start; j < kl + end; j++) {

            if (ii1.idValorPpal != -1 && ii1.idValorPpal != sol1[j].i) {

                continue;
            }

            if (ii1.idValorSec != -1 && ii1.idValorSec != sol1[j].f) {
                continue;
            }

            if (ii2.idValorPpal != -1 && ii2.idValorPpal != sol2[j + delta].i) {
                continue;
            }

            if (ii2.idValorSec != -1 && ii2.idValorSec != sol2[j + delta].f) {
                continue;
            }

            if (ii1.idValorPpal == -1 && ii1.idValorSec == -1) {

                canTrue = false;
                break;

            }

            if (ii2.idValorPpal == -1 && ii2.idValorSec == -1) {

                canTrue = false;
                break;

            }

            canTrue = false;
            break;

        }//---------------------------

        return canTrue;
    }

    /// <summary>
    /// xCols layout: d11 and d21 describe adjacent positions j and j+1 of sol1, d12 and d22 the
    /// same positions of sol2. Returns true if some j from 0 to kl-2 matches all four, with -1
    /// fields matching anything.
    /// </summary>
    bool TestBXuplasXcols(Bxupla bx, V2i[] sol1, V2i[] sol2, int kl) {

        bool canTrue = false;

        InfSim ii1 = bx.d11;
        InfSim ii12 = bx.d12;

        InfSim ii2 = bx.d21;
        InfSim ii22 = bx.d22;

        //Test taut

        bool nii1 = ii1.idVar >= 0 ? (pgame.gamevars[ii1.idVar].tipoVar == TipoVar.tpuStd ? ii1.idValorPpal != -1 : ii1.idValorPpal != -1 || ii1.idValorSec != -1) : false;
        // Each flag tells whether a symbol names a value: false when its idVar is negative; for a
        // tpuStd variable only idValorPpal counts, for other types either field does. The other
        // three flags are computed the same way.
        bool nii12 = ii12.idVar >= 0 ? (pgame.gamevars[ii12.idVar].tipoVar == TipoVar.tpuStd ? ii12.idValorPpal != -1 : ii12.idValorPpal != -1 || ii12.idValorSec != -1) : false;

        bool nii2 = ii2.idVar >= 0 ? (pgame.gamevars[ii2.idVar].tipoVar == TipoVar.tpuStd ? ii2.idValorPpal != -1 : ii2.idValorPpal != -1 || ii2.idValorSec != -1) : false;
        bool nii22 = ii22.idVar >= 0 ? (pgame.gamevars[ii22.idVar].tipoVar == TipoVar.tpuStd ? ii22.idValorPpal != -1 : ii22.idValorPpal != -1 || ii22.idValorSec != -1) : false;

        // When only the diagonal pair d11 and d22, or only d12 and d21, name values, the rule is
        // accepted at once without scanning the candidates.
        if (nii1 && nii22 && !nii12 && !nii2) return true;      //TRUE
        if (nii12 && nii2 && !nii1 && !nii22) return true;      //TRUE

        // Needs at least two positions; with kl below 2 the loop never runs and the result is
        // false.
        for (int j = 0; j < kl - 1; j++)
        {

            if (ii1.idValorPpal != -1 && ii1.idValorPpal != sol1[j].i) {
                continue;
            }

            if (ii1.idValorSec != -1 && ii1.idValorSec != sol1[j].f) {
                continue;
            }

            if (ii2.idValorPpal != -1 && ii2.idValorPpal != sol1[j + 1].i) {
                continue;
            }

            if (ii2.idValorSec != -1 && ii2.idValorSec != sol1[j + 1].f) {
                continue;
            }

            if (ii12.idValorPpal != -1 && ii12.idValorPpal != sol2[j].i) {
                continue;
            }

            if (ii12.idValorSec != -1 && ii12.idValorSec != sol2[j].f) {
                continue;
            }

            if (ii22.idValorPpal != -1 && ii22.idValorPpal != sol2[j + 1].i) {
                continue;
            }

            if (ii22.idValorSec != -1 && ii22.idValorSec != sol2[j + 1].f) {
                continue;
            }

            canTrue = true;

            break;

        }//---------------------------

        return canTrue;
    }

    /// <summary>
    /// xRows layout: d11 and d12 describe adjacent positions j and j+1 of sol1, d21 and d22 the
    /// same positions of sol2. Returns true if some j from 0 to kl-2 matches all four.
    /// </summary>
    bool TestBXuplasXrows(Bxupla bx, V2i[] sol1, V2i[] sol2, int kl) {

        bool canTrue = false;

        InfSim ii1 = bx.d11;
        InfSim ii12 = bx.d12;

        InfSim ii2 = bx.d21;
        InfSim ii22 = bx.d22;

        for (int j = 0; j < kl - 1; j++)
        {

            if (ii1.idValorPpal != -1 && ii1.idValorPpal != sol1[j].i) {
                continue;
            }

            if (ii1.idValorSec != -1 && ii1.idValorSec != sol1[j].f) {
                continue;
            }

            if (ii12.idValorPpal != -1 && ii12.idValorPpal != sol1[j + 1].i) {
                continue;
            }

            if (ii12.idValorSec != -1 && ii12.idValorSec != sol1[j + 1].f) {
                continue;
            }

            if (ii2.idValorPpal != -1 && ii2.idValorPpal != sol2[j].i) {
                continue;
            }

            if (ii2.idValorSec != -1 && ii2.idValorSec != sol2[j].f) {
                continue;
            }

            if (ii22.idValorPpal != -1 && ii22.idValorPpal != sol2[j + 1].i) {
                continue;
            }

            if (ii22.idValorSec != -1 && ii22.idValorSec != sol2[j + 1].f) {
                continue;
            }

            canTrue = true;

            break;

        }//---------------------------

        return canTrue;
    }

    /// <summary>
    /// Same scan as TestBXuplasXrows; here a true result means a forbidden pattern was found, and
    /// TestSolsXduplas treats it as a rejection.
    /// </summary>
    bool TestBXuplasXrowsFalse(Bxupla bx, V2i[] sol1, V2i[] sol2, int kl) {

        bool canTrue = false;

        InfSim ii1 = bx.d11;
        InfSim ii12 = bx.d12;

        InfSim ii2 = bx.d21;
        InfSim ii22 = bx.d22;

        for (int j = 0; j < kl - 1; j++)
        {

            if (ii1.idValorPpal != -1 && ii1.idValorPpal != sol1[j].i) {
                continue;
            }

            if (ii1.idValorSec != -1 && ii1.idValorSec != sol1[j].f) {
                continue;
            }

            if (ii12.idValorPpal != -1 && ii12.idValorPpal != sol1[j + 1].i) {
                continue;
            }

            if (ii12.idValorSec != -1 && ii12.idValorSec != sol1[j + 1].f) {
                continue;
            }

            if (ii2.idValorPpal != -1 && ii2.idValorPpal != sol2[j].i) {
                continue;
            }

            if (ii2.idValorSec != -1 && ii2.idValorSec != sol2[j].f) {
                continue;
            }

            if (ii22.idValorPpal != -1 && ii22.idValorPpal != sol2[j + 1].i) {
                continue;
            }

         
            if (ii22.idValorSec != -1 && ii22.idValorSec != sol2[j + 1].f) {
                continue;
            }

            canTrue = true;

            break;

        }//---------------------------

        return canTrue;
    }


    /// <summary>
    /// Fills solsP or solsC for qvar from a partial answer ksol in which -1 marks a free position.
    /// Every assignment of vps values to the free positions is tried, kpos to the power of the free
    /// count; 4 values and 3 free positions give 64 TestSol calls. Only 1 to 6 free positions are
    /// handled; with 0 or more than 6, nothing is tested or added.
    /// </summary>
    void SolverByKanswer(int qvar, int cp, int[] vps, int[] ksol) {

        ArrayISols ssols = cp == 1 ? solsP[qvar] : solsC[qvar];

        int numpos = ksol.Length;

        int kpos = vps.Length;

        int nposoc = 0;

        for (int j = 0; j < numpos; j++)
        {
            // Counts fixed positions, those whose value is not -1.
            if (ksol[j] != -1) nposoc++;
        }

        int numposlib = numpos - nposoc;

        int[] vposlibes = new int[numposlib];

        int i1 = 0;

        // Collects free indexes in ascending order: ksol {5,-1,2,-1} gives vposlibes {1,3}.
        for (int j = 0; j < numpos; j++) {

            if (ksol[j] == -1) {

                vposlibes[i1] = j;
                i1++;

            }
        }

        // ksol is copied so it stays unchanged; sol is rewritten in place and the same array is
        // passed to every AddSol call.
        int[] sol = new int[numpos];

        for (int i = 0; i < numpos; i++) {

            sol[i] = ksol[i];

        }


        // One branch per free count, each nesting one loop per free position.
        if (numposlib == 1)
        {


            for (int i = 0; i < kpos; i++)
            {

                sol[vposlibes[0]] = vps[i];

                if (TestSol(cp, sol, qvar)) {

                    AddSol(sol, ssols);                        

                }

            }//-----------------------------

        }
        else if(numposlib == 2)
        {


            // The outer loop sets the first free position and the inner loop the second, so the
            // last free position changes fastest.
            for (int i = 0; i < kpos; i++)
            {

                sol[vposlibes[0]] = vps[i];

                for (int j = 0; j < kpos; j++)
                {


                    sol[vposlibes[1]] = vps[j];


                    if (TestSol(cp, sol, qvar)) {

                        AddSol(sol, ssols);                            

                    }

                }

            }


        }
        else if (numposlib == 3)
        {

            // Three free positions: kpos cubed combinations.
            for (int i = 0; i < kpos; i++)
            {

                sol[vposlibes[0]] = vps[i];

                for (int j = 0; j < kpos; j++)
                {


                    sol[vposlibes[1]] = vps[j];

                    for (int k = 0; k < kpos; k++)
                    {

                        sol[vposlibes[2]] = vps[k];

                        if (TestSol(cp, sol, qvar))
                        {

                            AddSol(sol, ssols);                                

                        }

                    }

                }

            }
        }
        else if (numposlib == 4)
        {

            // Four free positions, one nested loop per free index.
            for (int i = 0; i < kpos; i++)
            {

                sol[vposlibes[0]] = vps[i];

                for (int j = 0; j < kpos; j++)
                {

                    sol[vposlibes[1]] = vps[j];

                    for (int k = 0; k < kpos; k++)
                    {

                        sol[vposlibes[2]] = vps[k];

                        for (int l = 0; l < kpos; l++)
                        {

                            sol[vposlibes[3]] = vps[l];


                            if (TestSol(cp, sol, qvar))
                            {

                                AddSol(sol, ssols);                                    

                            }

                        }

                    }

                }

            }

        }
        else if (numposlib == 5)
        {

            // Five free positions; the count of TestSol calls grows as kpos to the fifth power.
            for (int i = 0; i < kpos; i++)
            {

                sol[vposlibes[0]] = vps[i];

                for (int j = 0; j < kpos; j++)
                {

                    sol[vposlibes[1]] = vps[j];

                    for (int k = 0; k < kpos; k++)
                    {

                        sol[vposlibes[2]] = vps[k];

                        for (int l = 0; l < kpos; l++)
                        {

                            sol[vposlibes[3]] = vps[l];

                            for (int m = 0; m < kpos; m++) {

                                sol[vposlibes[4]] = vps[m];

                                if (TestSol(cp, sol, qvar))
                                {

                                    AddSol(sol, ssols);                                        

                                }

                            }

                        }

                    }

                }

            }

        }
        else if (numposlib == 6) {

            // Six free positions, the largest count handled; 4 values already give 4096
            // combinations.
            for (int i = 0; i < kpos; i++)
            {

                sol[vposlibes[0]] = vps[i];

                for (int j = 0; j < kpos; j++)
                {

                    sol[vposlibes[1]] = vps[j];

                    for (int k = 0; k < kpos; k++)
                    {

                        sol[vposlibes[2]] = vps[k];

                        for (int l = 0; l < kpos; l++)
                        {

                            sol[vposlibes[3]] = vps[l];

                            for (int m = 0; m < kpos; m++) {

                                sol[vposlibes[4]] = vps[m];

                                for (int n = 0; n < kpos; n++)
                                {

                                    sol[vposlibes[5]] = vps[n];

                                    if (TestSol(cp, sol, qvar))
                                    {

                                        AddSol(sol, ssols);                                            

                                    }

                                }

                            }

                        }

                    }

                }

            }


        }

    }//----------------------
}
