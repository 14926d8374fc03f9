/*
 * Builds and updates per-variable knowledge stores for the puzzle solver: sets of known values
 * (eKDB_*), adjacent-position value pairs (dKDB_*), and a per-variable answer grid kAnsw. KDB_Inic
 * must run first: it allocates every store for pgame.numVars variables and seeds them from the
 * initial clues. ResuelveKDB then runs clue checks until no check reports a change. Cross-variable
 * relations held in bxKDB_D_true and xKDB_D_true copy values from a primary variable's answers
 * into a secondary variable's kAnsw row. From each kAnsw row, the single values and adjacent pairs
 * are written back into the true lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Kdb : MonoBehaviour {

  /// <summary>
  /// Returns adjacent pairs of primary values (.i) from qvar's current answers that
  /// dKDB_P_true[qvar] does not hold yet. The result has no duplicates and no pair with a -1 side.
  /// </summary>
  ArrayListV2i DTnoKdbPP(int qvar) {

    List<V2i> newPistas = GetVarAnswers(qvar);
    ArrayListV2i duplasNew = new ArrayListV2i();

    // Pairs position ind with ind + 1, so a list of n answers gives n - 1 candidate pairs. An
    // empty list or a single answer gives none.
    for (int ind = 0, n = newPistas.Count; ind < n - 1; ind++) {
      V2i nDi = new V2i(newPistas[ind].i, newPistas[ind + 1].i);
      // A pair that touches an unknown (-1) value says nothing about adjacency, so it is skipped.
      if (nDi.i == -1 || nDi.f == -1) { continue; }
      if (!duplasNew.Contains(nDi)) {
        duplasNew.listV2i.Add(nDi);
      }
    }

    // The stored pairs are filtered and deduplicated the same way, so the final membership test
    // compares like with like.
    List<V2i> oldDuplasKdb = dKDB_P_true[qvar].listV2i;
    ArrayListV2i duplasOld = new ArrayListV2i();

    for (int ind = 0, n = oldDuplasKdb.Count; ind < n; ind++) {
      V2i oDi = oldDuplasKdb[ind];
      if (oDi.i == -1 || oDi.f == -1) { continue; }
      if (!duplasOld.Contains(oDi)) {
        duplasOld.listV2i.Add(oDi);
      }
    }

    // Set difference: new minus old. For example, new {(1,2),(2,3)} and old {(1,2)} give {(2,3)}.
    ArrayListV2i duplasNoKdb = new ArrayListV2i();
    for (int ind = 0; ind < duplasNew.listV2i.Count; ind++) {
      V2i din = duplasNew.listV2i[ind];
      if (duplasOld.Contains(din)) { continue; }
      if (!duplasNoKdb.Contains(din)) {
        duplasNoKdb.listV2i.Add(din);
      }
    }
    return duplasNoKdb;
  }

  /// <summary>
  /// Same as DTnoKdbPP but for the secondary component (.f), checked against dKDB_C_true.
  /// </summary>
  ArrayListV2i DTnoKdbCC(int qvar) {

    List<V2i> newPistas = GetVarAnswers(qvar);
    ArrayListV2i duplasNew = new ArrayListV2i();

    for (int ind = 0, n = newPistas.Count; ind < n - 1; ind++) {
      // Builds each pair from the .f of two neighbouring answers. For example, answers (4,7) and
      // (5,9) give (7,9).
      V2i nDi = new V2i(newPistas[ind].f, newPistas[ind + 1].f);
      if (nDi.i == -1 || nDi.f == -1) { continue; }
      if (!duplasNew.Contains(nDi)) {
        duplasNew.listV2i.Add(nDi);
      }
    }

    List<V2i> oldDuplasKdb = dKDB_C_true[qvar].listV2i;
    ArrayListV2i duplasOld = new ArrayListV2i();

    for (int ind = 0, n = oldDuplasKdb.Count; ind < n; ind++) {
      V2i oDi = oldDuplasKdb[ind];
      if (oDi.i == -1 || oDi.f == -1) { continue; }
      if (!duplasOld.Contains(oDi)) {
        duplasOld.listV2i.Add(oDi);
      }
    }

    ArrayListV2i duplasNoKdb = new ArrayListV2i();
    for (int ind = 0; ind < duplasNew.listV2i.Count; ind++) {
      V2i din = duplasNew.listV2i[ind];
      if (duplasOld.Contains(din)) { continue; }
      if (!duplasNoKdb.Contains(din)) {
        duplasNoKdb.listV2i.Add(din);
      }
    }
    return duplasNoKdb;
  }

  // --------------------------------------------------------

  void KDB_Inic() {

    int nr = pgame.numRows;
    int nc = pgame.numCols;
    int rc = pgame.numDigits;
    int nVar = pgame.numVars;

    // Pistas y Filtros KDB

    int ncel = nr * nc;
    TipoAnswers qjtype = pgame.tipoAnswrs;

    // Pistas KDB

    eKDB_P_true = new ArrayListInts[nVar];
    eKDB_P_false = new ArrayListInts[nVar];
    eKDB_C_true = new ArrayListInts[nVar];
    eKDB_C_false = new ArrayListInts[nVar];
    eKDB_D_true = new ArrayListV2i[nVar];
    eKDB_D_false = new ArrayListV2i[nVar];
    dKDB_P_true = new ArrayListV2i[nVar];
    dKDB_P_false = new ArrayListV2i[nVar];
    dKDB_P_false_ori = new ArrayListV2i[nVar];
    dKDB_C_true = new ArrayListV2i[nVar];
    dKDB_C_false = new ArrayListV2i[nVar];
    dKDB_C_false_ori = new ArrayListV2i[nVar];
    dKDB_D_true = new ArrayListDuplas[nVar];
    dKDB_D_false = new ArrayListDuplas[nVar];
    dKDB_D_FL = new ArrayListDuplas[nVar];
    dbgLogP = new string[nVar];
    dbgLogC = new string[nVar];
    dbgLogChkP = new string[nVar];
    dbgLogChkC = new string[nVar];
    dbgLogChkD = new string[nVar];
    dfexclusion = new bool[nVar];

    for (int ind = 0; ind < nVar; ind++) {
      eKDB_P_true[ind] = new ArrayListInts();
      eKDB_P_false[ind] = new ArrayListInts();
      dKDB_P_true[ind] = new ArrayListV2i();
      dKDB_P_false[ind] = new ArrayListV2i();
      dKDB_P_false_ori[ind] = new ArrayListV2i();
      dKDB_D_true[ind] = new ArrayListDuplas();
      dKDB_D_false[ind] = new ArrayListDuplas();
      dKDB_D_FL[ind] = new ArrayListDuplas();
      dKDB_C_false_ori[ind] = new ArrayListV2i();
      eKDB_C_true[ind] = new ArrayListInts();
      eKDB_C_false[ind] = new ArrayListInts();
      eKDB_D_true[ind] = new ArrayListV2i();
      eKDB_D_false[ind] = new ArrayListV2i();
      dKDB_C_true[ind] = new ArrayListV2i();
      dKDB_C_false[ind] = new ArrayListV2i();
    }

    xKDB_D_true = new List<XDupla>();
    xKDB_D_false = new List<XDupla>();
    xdiKDB_D_true = new List<XDupla>();
    xdiKDB_D_false = new List<XDupla>();
    xddKDB_D_true = new List<XDupla>();
    xddKDB_D_false = new List<XDupla>();
    bxKDB_D_true = new List<Bxupla>();
    bxKDB_D_false = new List<Bxupla>();

    // kAnsw holds one row of numDigits slots per variable. Each slot starts as (-1,-1), meaning
    // nothing known.
    kAnsw = new ArrayV2i[nVar];
    for (int ind = 0; ind < nVar; ind++) {
      kAnsw[ind] = new ArrayV2i(new V2i[rc]);
      for (int ip = 0; ip < rc; ip++) {
        kAnsw[ind].arrayV2i[ip] = new V2i(-1, -1);
      }
    }

    solsP = new ArrayISols[nVar];
    solsC = new ArrayISols[nVar];
    solsD = new ArraySoluciones[nVar];

    for (int ind = 0; ind < nVar; ind++) {
      solsP[ind] = new ArrayISols();
      solsC[ind] = new ArrayISols();
      solsD[ind] = new ArraySoluciones();
    }

    kdbChanges = 0;
    pistasPendientes = new List<int>();
    solsSpaceAvailable = false;

    kdbDuplasBasP = new ArrayListV2i[nVar];
    kdbDuplasBasC = new ArrayListV2i[nVar];

    // Seeds the stores from the initial clues. A cell is skipped only when both of its components
    // are -1.
    for (int ind = 0; ind < ncel; ind++) {
      int ip = pgamePistasInic[ind].i;
      int ic = pgamePistasInic[ind].f;
      if (ip == -1 && ic == -1) { continue; }
      int idvar = GameDefs.indiceToVar(pgame, ind);
      TipoVar tpv = pgame.gamevars[idvar].tipoVar;

      // For a sencilla variable only the primary value is recorded. Any other type also records
      // the full pair in eKDB_D_true and the secondary value in eKDB_C_true.
      if (tpv == TipoVar.sencilla) {
        if (ip != -1 && !eKDB_P_true[idvar].listInts.Contains(ip)) {
          eKDB_P_true[idvar].listInts.Add(ip);
        }

      } else {
        if (!(ip == -1 && ic == -1)) {
          if (!eKDB_D_true[idvar].Contains(pgamePistasInic[ind])) {
            eKDB_D_true[idvar].listV2i.Add(pgamePistasInic[ind]);
          }
        }
        if (ip != -1 && !eKDB_P_true[idvar].listInts.Contains(ip)) {
          eKDB_P_true[idvar].listInts.Add(ip);
        }
        if (ic != -1 && !eKDB_C_true[idvar].listInts.Contains(ic)) {
          eKDB_C_true[idvar].listInts.Add(ic);
        }
      }

      // Chooses the slot in the answer row: the cell's row for xColumns, its column for xRrows,
      // and its row for any other answer type.
      if (qjtype == TipoAnswers.xColumns) {
        kAnsw[idvar].arrayV2i[GameDefs.indiceToRow(pgame, ind)] = pgamePistasInic[ind];
      } else if (qjtype == TipoAnswers.xRrows) {
        kAnsw[idvar].arrayV2i[GameDefs.indiceToCol(pgame, ind)] = pgamePistasInic[ind];
      } else {
        kAnsw[idvar].arrayV2i[GameDefs.indiceToRow(pgame, ind)] = pgamePistasInic[ind];
      }
    }

    // Counts the non-empty initial clue cells that belong to each variable.
    gPistasInicXvar = new int[nVar];
    for (int icel = 0; icel < ncel; icel++) {
      if (pgamePistasInic[icel].i == -1 && pgamePistasInic[icel].f == -1) {
        continue;
      }

      int idvar = indiceToVar(pgame, icel);
      gPistasInicXvar[idvar]++;
    }
  }

  public void ResuelveKDB() {

    // First pass checks every clue once. After that, only the clues listed in pistasPendientes are
    // checked again.
    for (int i = 0; i < lpistas.Count; i++) {
      KDB_ChkPista(i);
    }

    // Forced to 1 so the loop below runs at least once when there are clues.
    kdbChanges = 1;

    // Caps the number of repeat passes at ten per clue, so the loop ends even if the checks keep
    // reporting changes. With no clues the cap is 0 and the loop is skipped.
    maxTries = lpistas.Count * 10;
    tries = 0;

    // Each pass resets kdbChanges. The loop repeats only while some KDB_ChkPista call in the pass
    // raises it.
    while (kdbChanges > 0 && tries < maxTries) {
      kdbChanges = 0;
      for (int i = 0; i < lpistas.Count; i++) {
        if (pistasPendientes.Contains(i)) {
          KDB_ChkPista(i);
        }
      }
      tries++;
    }

    UpdteDuplasFromLinfosH();
  }

  void UpdteKanswerPpalToSec(int qvarSec, int qvarPpal) {

    // Variable indices outside 0..numVars-1 return without changing anything.
    if (qvarPpal < 0 || qvarPpal >= pgame.numVars) { return; }
    if (qvarSec < 0 || qvarSec >= pgame.numVars) { return; }

    // rka refers to the same array held in kAnsw, so writes through it update kAnsw[qvarSec]
    // directly.
    V2i[] rka = kAnsw[qvarSec].arrayV2i;

    // For each paired relation that LinfoPpalSec can pin to a unique spot in the primary
    // variable's answers, the secondary variable's answer at that spot is merged into the kAnsw
    // row.
    for (int i = 0; i < bxKDB_D_true.Count; i++) {
      Dupla pDi = new Dupla();
      V2i sDi = new V2i();
      int sPos = -1;

      if (LinfoPpalSec(bxKDB_D_true[i], qvarSec, qvarPpal, ref pDi, ref sDi, ref sPos)) {
        // Merges component by component. A -1 in sDi keeps what the slot already had. For example,
        // slot (3,-1) merged with (-1,5) becomes (3,5).
        rka[sPos] = new V2i((sDi.i != -1) ? sDi.i : rka[sPos].i, (sDi.f != -1) ? sDi.f : rka[sPos].f);
      }
    }

    for (int i = 0; i < xKDB_D_true.Count; i++) {
      XDupla pXi = xKDB_D_true[i];
      V2i pDi = new V2i();
      V2i sDi = new V2i();
      int sPos = -1;

      // With "X", XinfoPpalSec reads the secondary answer at the same position the primary element
      // was found, and that position is where the merge writes.
      if (XinfoPpalSec("X", pXi, qvarSec, qvarPpal, ref pDi, ref sDi, ref sPos)) {
        rka[sPos] = new V2i((sDi.i != -1) ? sDi.i : rka[sPos].i, (sDi.f != -1) ? sDi.f : rka[sPos].f);
      }
    }

    // Both flags can be false for a variable of another type. That type skips the secondary-value
    // updates and uses the non-sencilla branch for full pairs.
    bool doble = pgame.gamevars[qvarSec].tipoVar == TipoVar.doble;
    bool simple = pgame.gamevars[qvarSec].tipoVar == TipoVar.sencilla;

    V2i[] arrKAns = kAnsw[qvarSec].arrayV2i;

    for (int ind = 0; ind < arrKAns.Length; ind++) {
      int ip = arrKAns[ind].i;
      int ic = arrKAns[ind].f;
      V2i di = new V2i(ip, ic);

      // A known primary value is moved into the true set and out of the false set.
      if (ip != -1) {
        if (!eKDB_P_true[qvarSec].listInts.Contains(ip)) {
          eKDB_P_true[qvarSec].listInts.Add(ip);
        }
        if (eKDB_P_false[qvarSec].listInts.Contains(ip)) {
          eKDB_P_false[qvarSec].listInts.Remove(ip);
        }
      }

      if (ic != -1 && doble) {
        if (!eKDB_C_true[qvarSec].listInts.Contains(ic)) {
          eKDB_C_true[qvarSec].listInts.Add(ic);
        }
        if (eKDB_C_false[qvarSec].listInts.Contains(ic)) {
          eKDB_C_false[qvarSec].listInts.Remove(ic);
        }
      }

      // For sencilla variables a slot counts only if its primary value is known. Other types need
      // at least one known component.
      if (simple) {
        if (ip != -1 && !eKDB_D_true[qvarSec].listV2i.Contains(di)) {
          eKDB_D_true[qvarSec].listV2i.Add(di);
        }
      } else {
        if (ip != -1 || ic != -1) {
          if (!eKDB_D_true[qvarSec].listV2i.Contains(di)) {
            eKDB_D_true[qvarSec].listV2i.Add(di);
          }
        }
      }
    }

    // Walks adjacent slots: n slots give n - 1 neighbouring pairs, each recorded when the needed
    // components on both sides are known.
    for (int ind = 0; ind < arrKAns.Length - 1; ind++) {
      int ip1 = arrKAns[ind].i;
      int ic1 = arrKAns[ind].f;
      V2i di1 = new V2i(ip1, ic1);

      int ip2 = arrKAns[ind + 1].i;
      int ic2 = arrKAns[ind + 1].f;
      V2i di2 = new V2i(ip2, ic2);

      Dupla pp = new Dupla(di1, di2);

      // Primary pair, for example slots (2,x) and (5,y) give (2,5).
      if (ip1 != -1 && ip2 != -1) {
        V2i ddp = new V2i(ip1, ip2);

        if (!dKDB_P_true[qvarSec].listV2i.Contains(ddp)) {
          dKDB_P_true[qvarSec].listV2i.Add(ddp);
        }
      }

      if (ic1 != -1 && ic2 != -1 && doble) {
        V2i ddc = new V2i(ic1, ic2);

        if (!dKDB_C_true[qvarSec].listV2i.Contains(ddc)) {
          dKDB_C_true[qvarSec].listV2i.Add(ddc);
        }
      }

      // The full two-slot Dupla is stored under the same knowledge rule as single slots: both
      // primary values for sencilla, otherwise at least one component on each side.
      if (simple) {
        if (ip1 != -1 && ip2 != -1) {
          if (!dKDB_D_true[qvarSec].listDuplas.Contains(pp)) {
            dKDB_D_true[qvarSec].listDuplas.Add(pp);
          }
        }
      } else {
        if (ip1 == -1 && ic1 == -1) { continue; }
        if (ip2 == -1 && ic2 == -1) { continue; }

        if (!dKDB_D_true[qvarSec].listDuplas.Contains(pp)) {
          dKDB_D_true[qvarSec].listDuplas.Add(pp);
        }
      }
    }
  }

  void UpdateKdbFromKAnswers() {

    // Rebuilds the true stores from kAnsw for every variable in index order.
    for (int varv = 0; varv < pgame.numVars; varv++) {
      UpdateKdbVarFromKAnswers(varv);
    }
  }

  /// <summary>
  /// Same write-back as the second half of UpdteKanswerPpalToSec, without first merging any
  /// relation data into kAnsw.
  /// </summary>
  void UpdateKdbVarFromKAnswers(int qvarSec) {
    bool doble = pgame.gamevars[qvarSec].tipoVar == TipoVar.doble;
    bool simple = pgame.gamevars[qvarSec].tipoVar == TipoVar.sencilla;
    V2i[] arrKAns = kAnsw[qvarSec].arrayV2i;

    for (int ind = 0; ind < arrKAns.Length; ind++) {
      int ip = arrKAns[ind].i;
      int ic = arrKAns[ind].f;
      V2i di = new V2i(ip, ic);

      if (ip != -1) {
        if (!eKDB_P_true[qvarSec].listInts.Contains(ip)) {
          eKDB_P_true[qvarSec].listInts.Add(ip);
        }
        if (eKDB_P_false[qvarSec].listInts.Contains(ip)) {
          eKDB_P_false[qvarSec].listInts.Remove(ip);
        }
      }

      if (ic != -1 && doble) {
        if (!eKDB_C_true[qvarSec].listInts.Contains(ic)) {
          eKDB_C_true[qvarSec].listInts.Add(ic);
        }
        if (eKDB_C_false[qvarSec].listInts.Contains(ic)) {
          eKDB_C_false[qvarSec].listInts.Remove(ic);
        }
      }

      if (simple) {
        if (ip != -1 && !eKDB_D_true[qvarSec].listV2i.Contains(di)) {
          eKDB_D_true[qvarSec].listV2i.Add(di);
        }
      } else {
        if (ip != -1 || ic != -1) {
          if (!eKDB_D_true[qvarSec].listV2i.Contains(di)) {
            eKDB_D_true[qvarSec].listV2i.Add(di);
          }
        }
      }
    }

    for (int ind = 0; ind < arrKAns.Length - 1; ind++) {
      int ip1 = arrKAns[ind].i;
      int ic1 = arrKAns[ind].f;
      V2i di1 = new V2i(ip1, ic1);

      int ip2 = arrKAns[ind + 1].i;
      int ic2 = arrKAns[ind + 1].f;
      V2i di2 = new V2i(ip2, ic2);

      Dupla pp = new Dupla(di1, di2);

      if (ip1 != -1 && ip2 != -1) {
        V2i ddp = new V2i(ip1, ip2);

        if (!dKDB_P_true[qvarSec].listV2i.Contains(ddp)) {
          dKDB_P_true[qvarSec].listV2i.Add(ddp);
        }
      }

      if (ic1 != -1 && ic2 != -1 && doble) {
        V2i ddc = new V2i(ic1, ic2);

        if (!dKDB_C_true[qvarSec].listV2i.Contains(ddc)) {
          dKDB_C_true[qvarSec].listV2i.Add(ddc);
        }
      }

      if (simple) {
        if (ip1 != -1 && ip2 != -1) {
          if (!dKDB_D_true[qvarSec].listDuplas.Contains(pp)) {
            dKDB_D_true[qvarSec].listDuplas.Add(pp);
          }
        }
      } else {
        if (ip1 == -1 && ic1 == -1) { continue; }
        if (ip2 == -1 && ic2 == -1) { continue; }

        if (!dKDB_D_true[qvarSec].listDuplas.Contains(pp)) {
          dKDB_D_true[qvarSec].listDuplas.Add(pp);
        }
      }
    }
  }

  // FUNCIONES GENRERALES

  int PosicElemUnicaEnLista(V2i elem, List<V2i> lb) {
    // Returns the index of the only element of lb that is Compatible with elem. Returns -1 if
    // there is no match or more than one.
    int cont = 0;
    int pos = -1;
    int n = lb.Count;

    for (int ind = 0; ind < n; ind++) {
      if (lb[ind].Compatible(elem)) {
        pos = ind;
        cont++;
      }
      // Stops as soon as a second match is seen. For example, matches at 1 and 3 return -1 when
      // ind reaches 3.
      if (cont > 1) {
        return -1;
      }
    }

    return (cont != 1) ? -1 : pos;
  }

  // FUNCIONES PARA DEDUCCIÓN DE PISTAS (Xd, Xi, DD DC)

  bool XinfoPpalSec(string tipoX, XDupla bx, int qvarSec, int qvarPpal, ref V2i elemPpal, ref V2i elemSec,
                    ref int elemPos) {
    // The relation's two ends name their variables. Both qvarSec and qvarPpal must be one of them.
    int pi = bx.di.idVar;
    int pf = bx.df.idVar;

    // Comprueba que las variables indicadas están involucradas en pistaX
    if (qvarSec != pi && qvarSec != pf) { return false; }
    if (qvarPpal != pi && qvarPpal != pf) { return false; }

    // Takes the end that belongs to the primary variable, as a (primary value, secondary value)
    // pair.
    bool primeroppal = (qvarPpal == pi);
    V2i di = (primeroppal) ? new V2i(bx.di.idValorPpal, bx.di.idValorSec) :
                             new V2i(bx.df.idValorPpal, bx.df.idValorSec);
    List<V2i> lAnsPpal = GetVarAnswers(qvarPpal);
    int numelem = lAnsPpal.Count;
    // The primary element must match exactly one of the primary variable's answers, or nothing can
    // be placed.
    int pos = PosicElemUnicaEnLista(di, lAnsPpal);
    // Comprueba que el elementos de la pista X corresponden con las respuestas de qvarPpal
    if (pos < 0) { return false; }

    // Calcula la posición buscada en el caso Xd Xi
    int posnext = pos;
    // "Xd" looks one slot earlier and "Xi" one slot later. Any other tipoX, such as "X", keeps the
    // same slot. With pos 0 and "Xd", posnext is -1 and the method returns false.
    if (tipoX == "Xd") { posnext = pos - 1; }
    if (tipoX == "Xi") { posnext = pos + 1; }

    // Control de índices
    if (posnext < 0 || posnext >= numelem) { return false; }
    // elemPos is set to the primary element's position, pos, not posnext.
    elemPpal = di;
    V2i sdi = GetVarAnswer(qvarSec, posnext);
    // elemSec is left as the caller passed it when the secondary answer has both components -1.
    if (sdi.i != -1 || sdi.f != -1) { elemSec = sdi; }
    elemPos = pos;

    return true;
  }

  /// <summary>
  /// Like PosicElemUnicaEnLista, but tests the n - 1 windows of neighbouring elements. Lists with
  /// fewer than two elements give -1.
  /// </summary>
  int PosicDuplaUnicaEnLista(Dupla dup, List<V2i> lb) {
    int cont = 0;
    int pos = -1;
    int n = lb.Count;

    for (int ind = 0; ind < n - 1; ind++) {
      Dupla expectedDupla = new Dupla(lb[ind], lb[ind + 1]);
      if (expectedDupla.Compatible(dup)) {
        pos = ind;
        cont++;
      }
      if (cont > 1) {
        return -1;
      }
    }
    return (cont != 1) ? -1 : pos;
  }

  /// <summary>
  /// Handles a two-by-two relation where one row (d11,d12 or d21,d22) is a full adjacent pair of
  /// the primary variable and the other row holds one known value of the secondary variable.
  /// </summary>
  bool LinfoPpalSec(Bxupla bx, int qvarSec, int qvarPpal, ref Dupla dupPpal, ref V2i elemSec, ref int elemPos) {
    bool d11 = (bx.d11.idVar >= 0) && ((pgame.gamevars[bx.d11.idVar].tipoVar == TipoVar.sencilla) ?
                                       (bx.d11.idValorPpal != -1) :
                                       (!(bx.d11.idValorPpal == -1 && bx.d11.idValorSec == -1)));
    bool d12 = (bx.d12.idVar >= 0) && ((pgame.gamevars[bx.d12.idVar].tipoVar == TipoVar.sencilla) ?
                                       (bx.d12.idValorPpal != -1) :
                                       (!(bx.d12.idValorPpal == -1 && bx.d12.idValorSec == -1)));
    bool d21 = (bx.d21.idVar >= 0) && ((pgame.gamevars[bx.d21.idVar].tipoVar == TipoVar.sencilla) ?
                                       (bx.d21.idValorPpal != -1) :
                                       (!(bx.d21.idValorPpal == -1 && bx.d21.idValorSec == -1)));
    bool d22 = (bx.d22.idVar >= 0) && ((pgame.gamevars[bx.d22.idVar].tipoVar == TipoVar.sencilla) ?
                                       (bx.d22.idValorPpal != -1) :
                                       (!(bx.d22.idValorPpal == -1 && bx.d22.idValorSec == -1)));
    // A corner counts as present when its variable index is valid and it has a known value. That
    // means the primary value for sencilla variables, and either component otherwise.
    int cnt = 0;
    if (d11) cnt += 1;
    if (d12) cnt += 1;
    if (d21) cnt += 1;
    if (d22) cnt += 1;

    // Exactly three present corners are required, so one row is always complete and the other has
    // one gap.
    if (cnt != 3) { return false; }

    // Row 1 is the primary pair. Both rows must each name a single variable, matching qvarPpal and
    // qvarSec respectively.
    if (d11 && d12) {

      if (bx.d11.idVar != bx.d12.idVar) { return false; }
      int varPp = bx.d11.idVar;
      if (varPp != qvarPpal) { return false; }
      // The absent corner's idVar is still compared, so both secondary corners must carry qvarSec.
      if (bx.d21.idVar != bx.d22.idVar) { return false; }
      if (bx.d21.idVar != qvarSec) { return false; }

      Dupla auxi = new Dupla(new V2i(bx.d11.idValorPpal, bx.d11.idValorSec), new V2i(bx.d12.idValorPpal, bx.d12.idValorSec));
      List<V2i> lAnsPpal = GetVarAnswers(varPp);
      int pos = PosicDuplaUnicaEnLista(auxi, lAnsPpal);
      if (pos < 0) { return false; }

      // The present secondary corner fixes the slot: d21 lines up with the pair's first position,
      // d22 with the second. For example, pair at 2 with d22 present gives slot 3.
      int varSec2 = d21 ? bx.d21.idVar : bx.d22.idVar;
      int posSec2 = pos + ((d21) ? 0 : 1);
      V2i sdi = GetVarAnswer(varSec2, posSec2);
      dupPpal = auxi;
      elemSec = sdi;
      elemPos = posSec2;

      return true;
    }

    // Mirror case: row 2 is the primary pair and row 1 holds the secondary value, with d11 aligned
    // to pos and d12 to pos + 1.
    if (d21 && d22) {
      if (bx.d21.idVar != bx.d22.idVar) { return false; }
      int varPp = bx.d21.idVar;
      if (varPp != qvarPpal) { return false; }
      if (bx.d11.idVar != bx.d12.idVar) { return false; }
      if (bx.d11.idVar != qvarSec) { return false; }

      Dupla auxi = new Dupla(new V2i(bx.d21.idValorPpal, bx.d21.idValorSec), new V2i(bx.d22.idValorPpal, bx.d22.idValorSec));
      List<V2i> lAnsPpal = GetVarAnswers(varPp);
      int pos = PosicDuplaUnicaEnLista(auxi, lAnsPpal);
      if (pos < 0) { return false; }

      int varSec1 = d11 ? bx.d11.idVar : bx.d12.idVar;
      int posSec1 = pos + ((d11) ? 0 : 1);
      V2i sdi = GetVarAnswer(varSec1, posSec1);
      dupPpal = auxi;
      elemSec = sdi;

      elemPos = posSec1;

      return true;
    }
    return false;
  }
}
