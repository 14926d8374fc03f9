/*
 * Tests candidate digit arrays for a variable against its knowledge base (kdb), builds solution
 * sets by backtracking, turns clues into kdb facts and logs the result. In the solution search,
 * ExploreDuplas starts an all -1 array, ColocaDuplas places each required pair at every slot where
 * it fits, and RellenaLibres fills the remaining slots from the candidate list. RellenaLibres
 * prunes every partial array with TestSol and stores complete ones through AddSol in solsP or
 * solsC. Throughout, cp == 1 means the primary side (V2i.i, P lists) and cp == 0 the secondary
 * side (V2i.f, C lists). In the clue path, KDB_ChkPista reads each prop with LeeProp, evaluates it
 * with ValorProp and writes the assignments its logic forces with AplicaProp, which goes through
 * AplicaElem and AplicaDupla. Each prop whose application adds facts increments kdbChanges, and
 * pistasPendientes holds the clues that are not yet settled.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Kdb : MonoBehaviour
{
    #region Espacio de soluciones

    void KDB_CreateVarSpace(int qvar)
    {
        // The returned value is kept only for Msg_NoSolucion, which prints it at ModoEchoTest.max.
        dbgLogP[qvar] = KDB_Explore_Var(1, qvar);

        // Only doble vars get the second exploration and GetSolD, so dbgLogC stays unset for the
        // others; Msg_NoSolucion checks it for null.
        if (pgame.gamevars[qvar].tipoVar == TipoVar.doble)
        {
            dbgLogC[qvar] = KDB_Explore_Var(0, qvar);
            GetSolD(qvar);
        }

        // Set after the exploration whatever the var type.
        solsSpaceAvailable = true;
    }


    // comprueba una solucion (-1 = libre) de P (cp == 1) o C (cp == 0) contra la kdb de la var
    public bool TestSol(int cp, int[] sol, int qvar)
    {
        // Works on partial arrays: each -1 is a free slot, so every test here is one that any
        // completion of sol would also have to pass. The array is rejected if a placed value
        // contradicts a known answer at its position, is a false element, or sits in a false pair,
        // if the true elements missing from it outnumber its free slots, or if a true pair cannot
        // fit anywhere.
        int n = sol.Length;
        V2i[] ka = kAnsw[qvar].arrayV2i;

        List<int> eTrues = cp == 1 ? eKDB_P_true[qvar].listInts : eKDB_C_true[qvar].listInts;
        List<int> eFalses = cp == 1 ? eKDB_P_false[qvar].listInts : eKDB_C_false[qvar].listInts;
        List<V2i> dupTrues = cp == 1 ? dKDB_P_true[qvar].listV2i : dKDB_C_true[qvar].listV2i;
        List<V2i> dupFalses = cp == 1 ? dKDB_P_false[qvar].listV2i : dKDB_C_false[qvar].listV2i;

        int libres = 0;
        for (int k = 0; k < n; k++)
        {
            if (sol[k] == -1)
            {
                libres++;
                continue;
            }

            // kAnsw may be shorter than sol; positions past its end skip the answer check and only
            // meet the element tests.
            if (k < ka.Length)
            {
                int kv = cp == 1 ? ka[k].i : ka[k].f;
                if (kv != -1 && kv != sol[k])
                {
                    return false;
                }
            }

            if (eFalses.Contains(sol[k]))
            {
                return false;
            }
        }

        int faltan = 0;
        for (int i = 0; i < eTrues.Count; i++)
        {
            // A true element counts as missing when IxEnArr finds no slot holding it.
            if (IxEnArr(eTrues[i], sol) == -1)
            {
                faltan++;
            }
        }
        // Example: sol [3,-1,-1] with true elements {3,5,7} leaves 5 and 7 missing, and 2 free
        // slots cover them. True elements {5,7,8} would leave 3 missing, so the array fails.
        if (faltan > libres)
        {
            return false;
        }

        for (int i = 0; i < dupFalses.Count; i++)
        {
            V2i d = dupFalses[i];
            for (int h = 0; h < n - 1; h++)
            {
                // The sol[h] != -1 guard keeps a free first slot from ever matching a forbidden
                // pair. The pair is only rejected once both of its values are actually placed side
                // by side.
                if (sol[h] != -1 && sol[h] == d.i && sol[h + 1] == d.f)
                {
                    return false;
                }
            }
        }

        for (int i = 0; i < dupTrues.Count; i++)
        {
            V2i d = dupTrues[i];
            bool cabe = false;
            for (int h = 0; h < n - 1 && !cabe; h++)
            {
                // Free slots act as wildcards, so for required pair (2,4) the array [2,-1,9] fits
                // at h = 0. Each required pair is tested on its own.
                cabe = (sol[h] == d.i || sol[h] == -1) && (sol[h + 1] == d.f || sol[h + 1] == -1);
            }
            if (!cabe)
            {
                return false;
            }
        }

        return true;
    }


    // añade una copia de sol si no esta ya
    void AddSol(int[] sol, ArrayISols sols)
    {
        // Finds duplicates by linear scan with element-by-element comparison. Arrays of different
        // length never count as equal.
        for (int r = 0; r < sols.listSoluciones.Count; r++)
        {
            int[] s = sols.listSoluciones[r].arrayInts;
            if (s.Length != sol.Length)
            {
                continue;
            }

            bool igual = true;
            for (int k = 0; k < s.Length && igual; k++)
            {
                igual = s[k] == sol[k];
            }
            if (igual)
            {
                return;
            }
        }

        // The clone matters because RellenaLibres keeps writing into the same array and resets it
        // to -1 on the way back. Without the copy, every stored solution would change with it.
        sols.listSoluciones.Add(new ArrayInts((int[])sol.Clone()));
    }


    // coloca la dupla en sol: ya esta, o encaja en huecos libres (-1) junto a lo colocado
    bool TestDupEnSol(int[] sol, V2i dup)
    {
        // Changes sol in place and prefers the least disruptive position. An existing occurrence
        // is accepted first. Pass 0 then looks for a slot pair where one half already matches and
        // the other is free, and pass 1 for two free slots. On false, sol is left unchanged.
        int n = sol.Length;

        for (int h = 0; h < n - 1; h++)
        {
            if (sol[h] == dup.i && sol[h + 1] == dup.f)
            {
                return true;
            }
        }

        for (int pasada = 0; pasada < 2; pasada++)
        {
            for (int h = 0; h < n - 1; h++)
            {
                bool a = sol[h] == dup.i;
                bool b = sol[h + 1] == dup.f;
                bool la = sol[h] == -1;
                bool lb = sol[h + 1] == -1;

                // Example: sol [1,-1,-1,-1] with dup (1,5) matches in pass 0 at h = 0 and becomes
                // [1,5,-1,-1]. The leftmost fitting position always wins.
                bool encaja = pasada == 0 ? ((a && lb) || (la && b)) : (la && lb);
                if (encaja)
                {
                    sol[h] = dup.i;
                    sol[h + 1] = dup.f;
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Number of positions whose primary answer is known.
    /// </summary>
    int CountPKanswr(int qvar)
    {
        int cont = 0;
        V2i[] ka = kAnsw[qvar].arrayV2i;
        for (int k = 0; k < ka.Length; k++)
        {
            if (ka[k].i != -1) cont++;
        }
        return cont;
    }

    /// <summary>
    /// Number of positions whose secondary answer is known.
    /// </summary>
    int CountCKanswr(int qvar)
    {
        int cont = 0;
        V2i[] ka = kAnsw[qvar].arrayV2i;
        for (int k = 0; k < ka.Length; k++)
        {
            if (ka[k].f != -1) cont++;
        }
        return cont;
    }

    /// <summary>
    /// Copies the known primaries by position, leaving -1 where the primary is unknown.
    /// </summary>
    int[] SolPKanswr(int qvar)
    {
        V2i[] ka = kAnsw[qvar].arrayV2i;
        int[] sol = new int[ka.Length];
        for (int k = 0; k < ka.Length; k++)
        {
            sol[k] = ka[k].i;
        }
        return sol;
    }

    int[] SolCKanswr(int qvar)
    {
        V2i[] ka = kAnsw[qvar].arrayV2i;
        int[] sol = new int[ka.Length];
        for (int k = 0; k < ka.Length; k++)
        {
            sol[k] = ka[k].f;
        }
        return sol;
    }

    void UpdateSolPFromKanswr(int qvar)
    {
        int[] sol = SolPKanswr(qvar);
        // The set is always replaced, so a failed TestSol leaves solsP empty. The stored array may
        // still hold -1 entries, because TestSol accepts partial arrays.
        solsP[qvar] = new ArrayISols();
        if (TestSol(1, sol, qvar))
        {
            AddSol(sol, solsP[qvar]);
        }
    }

    void UpdateSolCFromKanswr(int qvar)
    {
        int[] sol = SolCKanswr(qvar);
        // Same as UpdateSolPFromKanswr, but for the secondary values and solsC.
        solsC[qvar] = new ArrayISols();
        if (TestSol(0, sol, qvar))
        {
            AddSol(sol, solsC[qvar]);
        }
    }


    // maximo conjunto de duplas sin elementos comunes, guardado en kdbDuplasBasP/C
    int DuplasDisjuntas(List<V2i> pairs, int qvar, int cp)
    {
        // The new list is stored in kdbDuplasBasP or kdbDuplasBasC before it is filled, so the
        // static overload fills the stored instance through disj.listV2i.
        ArrayListV2i disj = new ArrayListV2i();
        if (cp == 1)
        {
            kdbDuplasBasP[qvar] = disj;
        }
        else
        {
            kdbDuplasBasC[qvar] = disj;
        }
        return DuplasDisjuntas(pairs, disj.listV2i);
    }

    public static int DuplasDisjuntas(List<V2i> pairs, List<V2i> disj)
    {
        // Clears disj first, so an earlier result never survives into a new search.
        disj.Clear();
        MejorDisjuntas(pairs, 0, new List<V2i>(), disj);
        return disj.Count;
    }

    /// <summary>
    /// Exhaustive branch-and-bound search over subsets of pairs taken in list order. actual is the
    /// subset being built and mejor the largest one seen so far; actual is restored after each
    /// branch.
    /// </summary>
    static void MejorDisjuntas(List<V2i> pairs, int ix, List<V2i> actual, List<V2i> mejor)
    {
        // A best result is copied, not referenced, because actual keeps changing as the search
        // backtracks.
        if (actual.Count > mejor.Count)
        {
            mejor.Clear();
            mejor.AddRange(actual);
        }

        for (int i = ix; i < pairs.Count; i++)
        {
            // Bound: even if every pair from i onward were added, the subset could not beat the
            // best one. Example: actual holds 1 pair, there are 5 pairs, i = 3 and the best has 3,
            // so 1 + 2 ≤ 3 and this branch stops.
            if (actual.Count + pairs.Count - i <= mejor.Count)
            {
                return;
            }

            V2i d = pairs[i];
            bool disjunta = true;
            for (int j = 0; j < actual.Count && disjunta; j++)
            {
                V2i e = actual[j];
                // Two pairs clash when a known value of d equals either value of e. A -1 in d
                // never clashes.
                disjunta = !((d.i != -1 && (d.i == e.i || d.i == e.f)) || (d.f != -1 && (d.f == e.i || d.f == e.f)));
            }
            if (!disjunta)
            {
                continue;
            }

            actual.Add(d);
            MejorDisjuntas(pairs, i + 1, actual, mejor);
            actual.RemoveAt(actual.Count - 1);
        }
    }


    void Explore2duplas4d(int cp, int qvar, V2i a, V2i b, int[] pasibles)
    {
        ExploreDuplas(cp, qvar, new V2i[] { a, b }, pasibles, 4);
    }

    void Explore2duplas5d(int cp, int qvar, V2i a, V2i b, int[] pasibles)
    {
        ExploreDuplas(cp, qvar, new V2i[] { a, b }, pasibles, 5);
    }

    void Explore2duplas6d(int cp, int qvar, V2i a, V2i b, int[] pasibles)
    {
        ExploreDuplas(cp, qvar, new V2i[] { a, b }, pasibles, 6);
    }

    void Explore2duplasDisjuntas6d(int cp, int qvar, V2i a, V2i b, int[] pasibles)
    {
        ExploreDuplas(cp, qvar, new V2i[] { a, b }, pasibles, 6);
    }

    void Explore3duplas5d(int cp, int qvar, V2i a, V2i b, V2i c, int[] pasibles)
    {
        ExploreDuplas(cp, qvar, new V2i[] { a, b, c }, pasibles, 5);
    }

    void Explore3duplas6d(int cp, int qvar, V2i a, V2i b, V2i c, int[] pasibles)
    {
        ExploreDuplas(cp, qvar, new V2i[] { a, b, c }, pasibles, 6);
    }

    // tres duplas que ocupan los 6 digitos
    void Explore3duplasDisjuntas6d(int cp, int qvar, V2i[] d)
    {
        // With no candidate values, RellenaLibres cannot fill any slot left free. Only placements
        // where the three pairs cover all six digits produce solutions.
        ExploreDuplas(cp, qvar, d, new int[0], 6);
    }

    // una dupla en cada posicion y variaciones de los 4 digitos libres
    void ExxploreVariac1Dupla6d(int cp, int qvar, V2i d, int[] pasibles)
    {
        // For each start h from 0 to 4 the pair takes digits h and h+1, and libres lists the other
        // four positions in order. For example, h = 2 gives [0,1,4,5]. The first two free slots
        // are filled here, and the last two are passed to HelperVariac2, which makes np² calls per
        // position.
        int np = pasibles.Length;

        for (int h = 0; h < 5; h++)
        {
            int[] libres = new int[4];
            int nl = 0;
            for (int k = 0; k < 6; k++)
            {
                if (k != h && k != h + 1)
                {
                    libres[nl] = k;
                    nl++;
                }
            }

            // A fresh array for each h, so values left by an earlier position of the pair do not
            // carry over.
            int[] tsol = new int[6];
            tsol[h] = d.i;
            tsol[h + 1] = d.f;

            for (int x = 0; x < np; x++)
            {
                tsol[libres[0]] = pasibles[x];
                for (int y = 0; y < np; y++)
                {
                    tsol[libres[1]] = pasibles[y];
                    HelperVariac2(cp, tsol, qvar, pasibles, libres[2], libres[3]);
                }
            }
        }
    }

    // todas las colocaciones de las duplas en ndigs posiciones, huecos con pasibles
    void ExploreDuplas(int cp, int qvar, V2i[] ds, int[] pasibles, int ndigs)
    {
        // All slots start at -1 because ColocaDuplas, RellenaLibres and TestSol all treat -1 as
        // free.
        int[] sol = new int[ndigs];
        for (int k = 0; k < ndigs; k++)
        {
            sol[k] = -1;
        }
        ColocaDuplas(cp, qvar, sol, ds, 0, pasibles);
    }

    /// <summary>
    /// Places pair ds[id] at every position where each half is free or already holds the same
    /// value. Overlaps are allowed: pairs (1,2) and (2,3) can share the middle slot of [1,2,3].
    /// Repeated arrays from different placements are merged by AddSol.
    /// </summary>
    void ColocaDuplas(int cp, int qvar, int[] sol, V2i[] ds, int id, int[] pasibles)
    {
        if (id == ds.Length)
        {
            RellenaLibres(cp, qvar, sol, 0, pasibles);
            return;
        }

        V2i d = ds[id];
        for (int h = 0; h < sol.Length - 1; h++)
        {
            int a = sol[h];
            int b = sol[h + 1];
            if ((a != -1 && a != d.i) || (b != -1 && b != d.f))
            {
                continue;
            }

            sol[h] = d.i;
            sol[h + 1] = d.f;
            ColocaDuplas(cp, qvar, sol, ds, id + 1, pasibles);
            // Restoring the two slots before trying the next h keeps later positions from seeing
            // this placement.
            sol[h] = a;
            sol[h + 1] = b;
        }
    }

    /// <summary>
    /// Recursive fill of the free slots, left to right, with each candidate value. Because TestSol
    /// runs on entry, every complete array that reaches AddSol has passed it.
    /// </summary>
    void RellenaLibres(int cp, int qvar, int[] sol, int k, int[] pasibles)
    {
        if (!TestSol(cp, sol, qvar))
        {
            return;
        }

        while (k < sol.Length && sol[k] != -1)
        {
            k++;
        }

        // Example: ndigs 4, one free slot and pasibles {0,1,2} give three complete arrays. Each is
        // tested in the next call and stored only if it passes.
        if (k == sol.Length)
        {
            AddSol(sol, cp == 1 ? solsP[qvar] : solsC[qvar]);
            return;
        }

        for (int i = 0; i < pasibles.Length; i++)
        {
            sol[k] = pasibles[i];
            RellenaLibres(cp, qvar, sol, k + 1, pasibles);
        }
        // Puts the slot back to free so the caller sees the array as it was before this level.
        // With an empty pasibles list, the slot simply stays -1 and nothing is stored.
        sol[k] = -1;
    }

    #endregion


    #region Respuestas

    int indiceToVar(GameDef g, int cellIx)
    {
        return GameDefs.indiceToVar(g, cellIx);
    }

    // respuestas del juego de la var, en orden
    List<V2i> GetVarAnswers(int qvar)
    {
        // Scans every cell index from 0 to numRows*numCols - 1, so the answers come out in
        // cell-index order.
        List<V2i> l = new List<V2i>();
        int ncel = pgame.numRows * pgame.numCols;
        for (int ind = 0; ind < ncel; ind++)
        {
            if (indiceToVar(pgame, ind) == qvar)
            {
                l.Add(pgameAnswers[ind]);
            }
        }
        return l;
    }

    V2i GetVarAnswer(int qvar, int pos)
    {
        List<V2i> l = GetVarAnswers(qvar);
        if (pos < 0 || pos >= l.Count)
        {
            // An out-of-range position returns the empty V2i (-1,-1) instead of throwing.
            return new V2i(-1, -1);
        }
        return l[pos];
    }

    // la dupla de colores no esta en ninguna var doble
    bool ChkDuplaCCFalseAllVars(V2i dcc)
    {
        // Only doble vars are checked. The secondaries of each two consecutive answers are
        // compared with the pair, and the first match returns false.
        for (int v = 0; v < pgame.numVars; v++)
        {
            if (pgame.gamevars[v].tipoVar != TipoVar.doble)
            {
                continue;
            }

            List<V2i> la = GetVarAnswers(v);
            for (int k = 0; k < la.Count - 1; k++)
            {
                if (la[k].f == dcc.i && la[k + 1].f == dcc.f)
                {
                    return false;
                }
            }
        }
        return true;
    }

    #endregion


    #region Pistas

    // una prop de una pista vista desde la kdb
    class PropKdb
    {
        public int tipo = -1;   // 0 elem, 1 dupla, 2 X, 3 Xi, 4 Xd, 5 bx, -1 no tratable
        public int qvar;
        public V2i e;
        public Dupla d;
        public XDupla x;
        public Bxupla bx;
    }

    static bool SimVacio(InfSim s)
    {
        // A cell with no var, or with both values -1, counts as empty.
        return s.idVar < 0 || (s.idValorPpal == -1 && s.idValorSec == -1);
    }

    /// <summary>
    /// RCxTipoProp gives the prop grid size, rows in .i and columns in .f. Non-empty cells are
    /// collected with their position along the answer line. Props that fit none of the kinds below
    /// keep tipo -1, which ValorProp reports as unknown and AplicaProp ignores.
    /// </summary>
    PropKdb LeeProp(int ixProp, InfSim[] isims)
    {
        PropKdb pk = new PropKdb();
        int nrows = RCxTipoProp[ixProp].i;
        int ncols = RCxTipoProp[ixProp].f;
        bool xCols = pgame.tipoAnswrs == TipoAnswers.xCols;

        List<InfSim> cel = new List<InfSim>();
        List<int> pos = new List<int>();
        for (int k = 0; k < isims.Length; k++)
        {
            if (SimVacio(isims[k]))
            {
                continue;
            }
            cel.Add(isims[k]);
            // In xCols mode the position is the row, otherwise the column. Example with ncols 2
            // and k = 2: xCols gives 1, the other mode gives 0.
            pos.Add(xCols ? k / ncols : k % ncols);
        }

        if (cel.Count == 1)
        {
            pk.tipo = 0;
            pk.qvar = cel[0].idVar;
            pk.e = cel[0].ToV2i();
        }
        else if (cel.Count == 2)
        {
            InfSim a = cel[0];
            InfSim b = cel[1];
            int pa = pos[0];
            int pb = pos[1];

            if (a.idVar == b.idVar)
            {
                pk.qvar = a.idVar;
                // Cells of the same var form a pair only if they are adjacent, and the pair is
                // ordered by position. Other gaps leave tipo at -1.
                if (pb == pa + 1)
                {
                    pk.tipo = 1;
                    pk.d = new Dupla(a.ToV2i(), b.ToV2i());
                }
                else if (pa == pb + 1)
                {
                    pk.tipo = 1;
                    pk.d = new Dupla(b.ToV2i(), a.ToV2i());
                }
            }
            else
            {
                // Sorting by idVar puts the lower var first, so the X tipo is measured from the
                // lower var's position.
                if (a.idVar > b.idVar)
                {
                    InfSim t = a; a = b; b = t;
                    int tp = pa; pa = pb; pb = tp;
                }

                if (b.idVar == a.idVar + 1)
                {
                    pk.qvar = a.idVar;
                    pk.x = new XDupla(a, b);
                    // 2 when both cells share a position, 3 when the higher var sits one step
                    // after, 4 when it sits one step before; any other offset is untreatable.
                    pk.tipo = pb == pa ? 2 : (pb == pa + 1 ? 3 : (pb == pa - 1 ? 4 : -1));
                }
            }
        }
        else if (cel.Count > 2 && nrows == 2 && ncols == 2)
        {
            // Expects at least four cells in isims and keeps their order. Empty cells become
            // (-1,-1,-1), and qvar is the var of the first non-empty cell.
            InfSim[] s = new InfSim[4];
            for (int k = 0; k < 4; k++)
            {
                s[k] = SimVacio(isims[k]) ? new InfSim(-1, -1, -1) : isims[k];
            }
            pk.tipo = 5;
            pk.qvar = cel[0].idVar;
            pk.bx = new Bxupla(s[0], s[1], s[2], s[3]);
        }

        return pk;
    }

    /// <summary>
    /// Tipo 3 and 4 have their own list pairs. Any other tipo, in practice 2, uses the plain X
    /// lists.
    /// </summary>
    List<XDupla> ListaX(int tipo, bool tf)
    {
        if (tipo == 3) return tf ? xdiKDB_D_true : xdiKDB_D_false;
        if (tipo == 4) return tf ? xddKDB_D_true : xddKDB_D_false;
        return tf ? xKDB_D_true : xKDB_D_false;
    }

    /// <summary>
    /// True facts are checked before false ones. An X or bx prop is also false as soon as one of
    /// its component elements is false, since the combination cannot then hold.
    /// </summary>
    Kbool ValorProp(PropKdb pk)
    {
        if (pk.tipo == 0)
        {
            if (ElemCierto(pk.qvar, pk.e)) return Kbool.cierto;
            if (ElemFalso(pk.qvar, pk.e)) return Kbool.falso;
        }
        else if (pk.tipo == 1)
        {
            if (DuplaCierta(pk.qvar, pk.d)) return Kbool.cierto;
            if (DuplaFalsa(pk.qvar, pk.d)) return Kbool.falso;
        }
        else if (pk.tipo >= 2 && pk.tipo <= 4)
        {
            if (ContieneX(ListaX(pk.tipo, true), pk.x)) return Kbool.cierto;
            if (ContieneX(ListaX(pk.tipo, false), pk.x) || ElemFalso(pk.x.di.idVar, pk.x.di.ToV2i()) || ElemFalso(pk.x.df.idVar, pk.x.df.ToV2i())) return Kbool.falso;
        }
        else if (pk.tipo == 5)
        {
            if (ContieneBx(bxKDB_D_true, pk.bx)) return Kbool.cierto;
            if (ContieneBx(bxKDB_D_false, pk.bx)) return Kbool.falso;
            InfSim[] s = { pk.bx.d11, pk.bx.d12, pk.bx.d21, pk.bx.d22 };
            for (int k = 0; k < 4; k++)
            {
                if (!SimVacio(s[k]) && ElemFalso(s[k].idVar, s[k].ToV2i())) return Kbool.falso;
            }
        }
        return Kbool.unknown;
    }

    /// <summary>
    /// Returns whether the kdb gained anything. Asserting an X or bx as true also makes each of its
    /// elements true. Asserting it false touches only the combination list, because it does not say
    /// which part is wrong.
    /// </summary>
    bool AplicaProp(PropKdb pk, bool tf)
    {
        if (pk.tipo == 0)
        {
            return AplicaElem(pk.qvar, pk.e, tf);
        }
        if (pk.tipo == 1)
        {
            return AplicaDupla(pk.qvar, pk.d, tf);
        }
        if (pk.tipo >= 2 && pk.tipo <= 4)
        {
            List<XDupla> l = ListaX(pk.tipo, tf);
            bool nuevo = false;
            if (!ContieneX(l, pk.x))
            {
                l.Add(pk.x);
                nuevo = true;
            }
            if (tf)
            {
                nuevo |= AplicaElem(pk.x.di.idVar, pk.x.di.ToV2i(), true);
                nuevo |= AplicaElem(pk.x.df.idVar, pk.x.df.ToV2i(), true);
            }
            return nuevo;
        }
        if (pk.tipo == 5)
        {
            List<Bxupla> l = tf ? bxKDB_D_true : bxKDB_D_false;
            bool nuevo = false;
            if (!ContieneBx(l, pk.bx))
            {
                l.Add(pk.bx);
                nuevo = true;
            }
            if (tf)
            {
                InfSim[] s = { pk.bx.d11, pk.bx.d12, pk.bx.d21, pk.bx.d22 };
                for (int k = 0; k < 4; k++)
                {
                    if (!SimVacio(s[k])) nuevo |= AplicaElem(s[k].idVar, s[k].ToV2i(), true);
                }
            }
            return nuevo;
        }
        return false;
    }

    /// <summary>
    /// The lookup list depends on which halves are known. Example: (3,-1) checks 3 in the P list,
    /// (3,5) checks the D list. (-1,-1) is never true.
    /// </summary>
    bool ElemCierto(int v, V2i e)
    {
        if (e.i != -1 && e.f != -1) return eKDB_D_true[v].Contains(e);
        if (e.i != -1) return eKDB_P_true[v].listInts.Contains(e.i);
        if (e.f != -1) return eKDB_C_true[v].listInts.Contains(e.f);
        return false;
    }

    /// <summary>
    /// A false primary or a false secondary makes the whole element false; otherwise the D false
    /// list decides.
    /// </summary>
    bool ElemFalso(int v, V2i e)
    {
        if (e.i != -1 && eKDB_P_false[v].listInts.Contains(e.i)) return true;
        if (e.f != -1 && eKDB_C_false[v].listInts.Contains(e.f)) return true;
        return eKDB_D_false[v].Contains(e);
    }

    bool DuplaCierta(int v, Dupla d)
    {
        if (dKDB_D_true[v].Contains(d)) return true;
        // A pure-primary pair has no secondaries at all. Example: Dupla((3,-1),(5,-1)) is true if
        // (3,5) is in dKDB_P_true.
        bool puraP = d.di.f == -1 && d.df.f == -1;
        bool puraC = d.di.i == -1 && d.df.i == -1;
        if (puraP && dKDB_P_true[v].Contains(new V2i(d.di.i, d.df.i))) return true;
        if (puraC && dKDB_C_true[v].Contains(new V2i(d.di.f, d.df.f))) return true;
        return false;
    }

    bool DuplaFalsa(int v, Dupla d)
    {
        if (dKDB_D_false[v].Contains(d)) return true;
        // Unlike DuplaCierta, this needs only both primaries or both secondaries known. A false
        // primary pair rules out every pair built on it, whatever the secondaries are.
        if (d.di.i != -1 && d.df.i != -1 && dKDB_P_false[v].Contains(new V2i(d.di.i, d.df.i))) return true;
        if (d.di.f != -1 && d.df.f != -1 && dKDB_C_false[v].Contains(new V2i(d.di.f, d.df.f))) return true;
        return ElemFalso(v, d.di) || ElemFalso(v, d.df);
    }

    /// <summary>
    /// Secondaries are recorded as true only for doble vars. A false element with both halves known
    /// goes only to the D list, since either half could be the wrong one; a half-known false
    /// element also marks that half false.
    /// </summary>
    bool AplicaElem(int v, V2i e, bool tf)
    {
        bool doble = pgame.gamevars[v].tipoVar == TipoVar.doble;
        bool nuevo = false;

        if (tf)
        {
            if (e.i != -1) nuevo |= AddInt(eKDB_P_true[v].listInts, e.i);
            if (e.f != -1 && doble) nuevo |= AddInt(eKDB_C_true[v].listInts, e.f);
            nuevo |= AddV2i(eKDB_D_true[v], e);
        }
        else if (e.i != -1 && e.f != -1)
        {
            nuevo |= AddV2i(eKDB_D_false[v], e);
        }
        else if (e.i != -1)
        {
            nuevo |= AddInt(eKDB_P_false[v].listInts, e.i);
            nuevo |= AddV2i(eKDB_D_false[v], e);
        }
        else if (e.f != -1)
        {
            nuevo |= AddInt(eKDB_C_false[v].listInts, e.f);
            nuevo |= AddV2i(eKDB_D_false[v], e);
        }
        return nuevo;
    }

    /// <summary>
    /// Asserting a pair true also records its primary pair, its secondary pair (doble vars only)
    /// and both elements as true. A false pair adds P or C facts only when the pair is pure on that
    /// side.
    /// </summary>
    bool AplicaDupla(int v, Dupla d, bool tf)
    {
        bool doble = pgame.gamevars[v].tipoVar == TipoVar.doble;
        bool nuevo = false;

        if (tf)
        {
            if (!dKDB_D_true[v].Contains(d))
            {
                dKDB_D_true[v].listDuplas.Add(d);
                nuevo = true;
            }
            if (d.di.i != -1 && d.df.i != -1) nuevo |= AddV2i(dKDB_P_true[v], new V2i(d.di.i, d.df.i));
            if (doble && d.di.f != -1 && d.df.f != -1) nuevo |= AddV2i(dKDB_C_true[v], new V2i(d.di.f, d.df.f));
            nuevo |= AplicaElem(v, d.di, true);
            nuevo |= AplicaElem(v, d.df, true);
        }
        else
        {
            if (!dKDB_D_false[v].Contains(d))
            {
                dKDB_D_false[v].listDuplas.Add(d);
                nuevo = true;
            }
            bool puraP = d.di.f == -1 && d.df.f == -1;
            bool puraC = d.di.i == -1 && d.df.i == -1;
            if (puraP) nuevo |= AddV2i(dKDB_P_false[v], new V2i(d.di.i, d.df.i));
            if (puraC && doble) nuevo |= AddV2i(dKDB_C_false[v], new V2i(d.di.f, d.df.f));
        }
        return nuevo;
    }

    /// <summary>
    /// The bool result is what feeds the nuevo flags and, in the end, kdbChanges.
    /// </summary>
    static bool AddInt(List<int> l, int x)
    {
        if (l.Contains(x)) return false;
        l.Add(x);
        return true;
    }

    static bool AddV2i(ArrayListV2i l, V2i x)
    {
        if (l.Contains(x)) return false;
        l.listV2i.Add(x);
        return true;
    }

    /// <summary>
    /// Matches by IsEqual on both components, not by reference, so an equal XDupla built from
    /// another clue is found.
    /// </summary>
    static bool ContieneX(List<XDupla> l, XDupla x)
    {
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].di.IsEqual(x.di) && l[i].df.IsEqual(x.df)) return true;
        }
        return false;
    }

    static bool ContieneBx(List<Bxupla> l, Bxupla b)
    {
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].d11.IsEqual(b.d11) && l[i].d12.IsEqual(b.d12) && l[i].d21.IsEqual(b.d21) && l[i].d22.IsEqual(b.d22)) return true;
        }
        return false;
    }

    /// <summary>
    /// Props already known keep asig -1 and are not applied again.
    /// </summary>
    static void AsignaDesconocidas(Kbool[] vals, int[] asig, int valor)
    {
        for (int k = 0; k < vals.Length; k++)
        {
            if (vals[k] == Kbool.unknown) asig[k] = valor;
        }
    }

    // aplica la pista a la kdb; queda pendiente mientras no se pueda concluir
    void KDB_ChkPista(int ixPista)
    {
        // The prop grid table is built on first use.
        if (RCxTipoProp == null || RCxTipoProp.Length == 0)
        {
            InicPropsRxC();
        }

        Pista pista = lpistas[ixPista];
        // A clue with no props gives n = 0, so nU = 0 and it is concluded and removed at once.
        int n = pista.pProps != null ? pista.pProps.Length : 0;

        PropKdb[] props = new PropKdb[n];
        Kbool[] vals = new Kbool[n];
        int[] asig = new int[n];
        int nT = 0;
        int nF = 0;
        int nU = 0;

        for (int k = 0; k < n; k++)
        {
            props[k] = LeeProp(pista.pProps[k], pista.isimbolos[k].arrayInfSim);
            vals[k] = ValorProp(props[k]);
            asig[k] = -1;
            if (vals[k] == Kbool.cierto) nT++;
            else if (vals[k] == Kbool.falso) nF++;
            else nU++;
        }

        bool conclusa = nU == 0;
        TipoPista tp = pista.tipoPista;
        bool tf = pista.esTrue;

        if (!conclusa)
        {
            if (n == 1)
            {
                // A single-prop clue simply takes the truth value of the clue.
                AsignaDesconocidas(vals, asig, tf ? 1 : 0);
            }
            else if (tp == TipoPista.Un || tp == TipoPista.Xor)
            {
                // true: solo una cierta;  false: no es solo una
                if (tf)
                {
                    // Example: a true Un with one true prop and two unknowns sets both unknowns
                    // false. With no true prop and one unknown left, that unknown must be true.
                    if (nT == 1) AsignaDesconocidas(vals, asig, 0);
                    else if (nT > 1) conclusa = true;
                    else if (nU == 1) AsignaDesconocidas(vals, asig, 1);
                }
                else
                {
                    // With fewer than two true props and a single unknown, that unknown is set to
                    // the value that makes the count differ from one: true if one is already true,
                    // false if none is.
                    if (nT >= 2) conclusa = true;
                    else if (nU == 1) AsignaDesconocidas(vals, asig, nT == 1 ? 1 : 0);
                }
            }
            else if (tp == TipoPista.No || tp == TipoPista.Or)
            {
                // true: alguna cierta;  false: todas falsas
                if (!tf) AsignaDesconocidas(vals, asig, 0);
                else if (nT > 0) conclusa = true;
                else if (nU == 1) AsignaDesconocidas(vals, asig, 1);
            }
            else if (tp == TipoPista.Impl && n == 2)
            {
                if (!tf)
                {
                    // A false implication holds only with a true antecedent and a false
                    // consequent.
                    if (vals[0] == Kbool.unknown) asig[0] = 1;
                    if (vals[1] == Kbool.unknown) asig[1] = 0;
                }
                else if (vals[0] == Kbool.falso || vals[1] == Kbool.cierto) conclusa = true;
                else if (vals[0] == Kbool.cierto) asig[1] = 1;
                else if (vals[1] == Kbool.falso) asig[0] = 0;
            }
            else if (tp == TipoPista.Y)
            {
                // true: todas ciertas;  false: alguna falsa
                if (tf) AsignaDesconocidas(vals, asig, 1);
                else if (nF > 0) conclusa = true;
                else if (nU == 1) AsignaDesconocidas(vals, asig, 0);
            }
            else
            {
                // Other clue types, and Impl with a prop count other than two, are marked
                // concluded and so leave the pending list without changing the kdb.
                conclusa = true;
            }
        }

        for (int k = 0; k < n; k++)
        {
            if (asig[k] == -1)
            {
                continue;
            }
            // Any forced assignment settles the clue, even if AplicaProp finds the facts already
            // known.
            conclusa = true;
            if (AplicaProp(props[k], asig[k] == 1))
            {
                kdbChanges++;
            }
        }

        // A clue still pending is added only once, so the list never holds duplicates.
        if (conclusa)
        {
            pistasPendientes.Remove(ixPista);
        }
        else if (!pistasPendientes.Contains(ixPista))
        {
            pistasPendientes.Add(ixPista);
        }
    }

    // las duplas horizontales de las linfos ciertas son duplas ciertas de su var
    void UpdteDuplasFromLinfosH()
    {
        // For every true bx and every var, DuplaVarHor gives that var's horizontal pair, or null
        // when there is none. The AplicaDupla result is discarded, so these additions do not
        // increase kdbChanges.
        for (int i = 0; i < bxKDB_D_true.Count; i++)
        {
            for (int v = 0; v < pgame.numVars; v++)
            {
                Dupla d = bxKDB_D_true[i].DuplaVarHor(v);
                if (d != null)
                {
                    AplicaDupla(v, d, true);
                }
            }
        }
    }

    #endregion


    #region Resultado y mensajes

    public bool Solucionado()
    {
        for (int v = 0; v < pgame.numVars; v++)
        {
            bool esSencilla = pgame.gamevars[v].tipoVar == TipoVar.sencilla;
            // Solved means exactly one solution per var: solsP for sencilla vars, solsD for every
            // other type. With no vars it returns true.
            int nsols = esSencilla ? solsP[v].listSoluciones.Count : solsD[v].listSoluciones.Count;
            if (nsols != 1)
            {
                return false;
            }
        }
        return true;
    }

    void Msg_Solucion()
    {
        if (testEcho != ModoEchoTest.min && testEcho != ModoEchoTest.max)
        {
            return;
        }

        string s = "KDB_SolverAll >> solucionado";
        for (int v = 0; v < pgame.numVars; v++)
        {
            bool esSencilla = pgame.gamevars[v].tipoVar == TipoVar.sencilla;
            // Reads listSoluciones[0] of each var, so it relies on every var having a solution, as
            // Solucionado checks.
            s += "\nvar " + v + "  >>  " + (esSencilla ? PretyListaSolInts(solsP[v].listSoluciones[0].arrayInts) : PretyArrayV2iColorConv(solsD[v].listSoluciones[0].arrayV2i, 1));
        }
        Debug.Log(s);
    }

    void Msg_NoSolucion()
    {
        if (testEcho != ModoEchoTest.min && testEcho != ModoEchoTest.max)
        {
            return;
        }

        string s = "KDB_SolverAll >> NO solucionado";
        for (int v = 0; v < pgame.numVars; v++)
        {
            s += "\nvar " + v + "  >>  sols P: " + solsP[v].listSoluciones.Count + "  C: " + solsC[v].listSoluciones.Count + "  D: " + solsD[v].listSoluciones.Count;
            if (testEcho == ModoEchoTest.max)
            {
                // At max echo the texts kept by KDB_CreateVarSpace are added; the C text is
                // appended only when it is not null.
                s += "\n   " + dbgLogP[v] + (dbgLogC[v] != null ? "\n   " + dbgLogC[v] : "");
            }
        }
        Debug.Log(s);
    }

    // confirma si las soluciones encontradas contienen las respuestas del juego
    void Msg_Confirm()
    {
        // The ChkSolEnSols calls always run and fill the dbgLogChk arrays; only the logging
        // depends on ModoEchoTest.max.
        string s = "KDB_SolverAll >> confirmar respuestas";
        for (int v = 0; v < pgame.numVars; v++)
        {
            ChkSolEnSolsP(v, out dbgLogChkP[v]);
            s += "\nvar " + v + "  P >> " + dbgLogChkP[v];

            if (pgame.gamevars[v].tipoVar == TipoVar.doble)
            {
                ChkSolEnSolsC(v, out dbgLogChkC[v]);
                ChkSolEnSolsD(v, out dbgLogChkD[v]);
                s += "\nvar " + v + "  C >> " + dbgLogChkC[v] + "\nvar " + v + "  D >> " + dbgLogChkD[v];
            }
        }

        if (testEcho == ModoEchoTest.max)
        {
            Debug.Log(s);
        }
    }

    string PretyListaSolInts(int[] sol)
    {
        string s = "[";
        for (int k = 0; k < sol.Length; k++)
        {
            // Free slots print as uvacio. Example: [2,-1] gives "[" + utest1[2] + "," + uvacio +
            // "]".
            s += (k > 0 ? "," : "") + (sol[k] == -1 ? uvacio : TxtSimb(sol[k], utest1));
        }
        return s + "]";
    }

    // mode 1: el secundario como color del primario
    string PretyArrayV2iColorConv(V2i[] arr, int mode)
    {
        // In mode 1, a secondary within ucolors wraps the primary text in ucolors[f] and
        // "</color>", a Unity rich-text colour tag. Otherwise the secondary's symbol from utest2
        // is appended.
        string s = "[";
        for (int k = 0; k < arr.Length; k++)
        {
            V2i v = arr[k];
            string p = v.i == -1 ? uvacio : TxtSimb(v.i, utest1);
            if (v.f != -1)
            {
                p = (mode == 1 && v.f < ucolors.Length) ? ucolors[v.f] + p + "</color>" : p + TxtSimb(v.f, utest2);
            }
            s += (k > 0 ? "," : "") + p;
        }
        return s + "]";
    }

    string PretyDuplaColorConv(Dupla d)
    {
        return PretyArrayV2iColorConv(new V2i[] { d.di, d.df }, 1);
    }

    static string TxtSimb(int x, string[] tabla)
    {
        // Values outside the table, including -1, print as plain numbers.
        return (x >= 0 && x < tabla.Length) ? tabla[x] : x.ToString();
    }

    #endregion
}
