/*
 * Builds a random puzzle game from a criterion. CreaGameCrit sets the number of vars and digits,
 * CreaGameDef lays out the GameDef, and OrdenVars fixes the solve order. Each attempt then redraws
 * the solution (SorteaSolucion), rebuilds the true and false knowledge lists from it
 * (KDB_FromAnswers), may give one starting cell, and asks MakeGame for a game. The fields pgame,
 * pgameAnswers, pIx, criterioW3, clogW, ordenVars and the KDB lists are shared state, so these
 * steps must run in that order. The Props and Pistas helpers turn known true or false props into
 * clues: starting ones, deduced ones and extra redundant ones.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Crt : MonoBehaviour
{
	public Kdb kdb;
	public PgCtrlrInfo1 infoCtrlr;
	public PgCtrlrGame1 gamePageCtrlr;
	public PgCtrlrGame2 gamePistasCtrlr;
	public L2Ctrlr l2ctrlr;

	[Space(10)]
	public bool chkKDb = true;
	public bool ecoSolver = false;
	public bool ecoDebug = false;
	public bool debugOnOkNext = false;
	public bool debugSolved = false;
	public bool lastGame = false;
	/// <summary>
	/// attempts CreaGameCrit makes before it gives up and returns 0
	/// </summary>
	public int maxIntentos = 50;
	/// <summary>
	/// how many games TestGetResultadosCritMstVeces generates per run
	/// </summary>
	public int nVecesTest = 20;

	[Space(10)]
	public GameDef pgame;
	/// <summary>
	/// one cell per (var row, digit column), at the index GameDefs.RowColToIx gives: V2i(element
	/// index, colour index or -1 for a var without colours)
	/// </summary>
	public V2i[] pgameAnswers;
	/// <summary>
	/// all cells are (-1,-1) except, at most, the one cell PrepareVarPistasInic copies from the
	/// answers
	/// </summary>
	public V2i[] pgamePistasInic;
	public List<Pista> lPistas;
	public List<Pista> gPistas;
	public List<Pista> lkpistas;
	/// <summary>
	/// per var, a shuffle of its element indices; the first numDigits entries are the elements
	/// placed in the columns
	/// </summary>
	public ArrayInts[] pIx;
	/// <summary>
	/// the criterion in 3-var form, whatever the var count, so the rest of the code reads one shape
	/// </summary>
	public Criterio3Vars criterioW3;

	[Space(10)]
	public ArrayListDuplas[] dKDB_D_true;
	public ArrayListDuplas[] dKDB_D_false;
	public ArrayListDuplas[] dKDB_D_FL;
	public ArrayListXDuplas[] xKDB_D_true;
	public ArrayListXDuplas[] xKDB_D_false;
	public ArrayListXDuplas[] xiKDB_D_true;
	public ArrayListXDuplas[] xiKDB_D_false;
	public ArrayListXDuplas[] xdKDB_D_true;
	public ArrayListXDuplas[] xdKDB_D_false;
	public ArrayListBxuplas[] lKDB_D_true;
	public ArrayListBxuplas[] lKDB_D_false;
	public ArrayListInts[] gKDB_P_eF;
	public ArrayListInts[] gKDB_C_eF;
	public ArrayListV2i[] dKDB_P_false_ori;
	public ArrayListV2i[] dKDB_C_false_ori;
	public ArrayListInts[] eKDB_P_false;
	public ArrayListInts[] eKDB_C_false;

	private CriteriosLogicos clogW;
	/// <summary>
	/// the order in which vars are solved, set once per CreaGameCrit and read by PpalDe
	/// </summary>
	private int[] ordenVars;


	#region Entradas

	public void CreateGame(bool toGame = false, int numVars = -1, bool esForL2 = false, bool x4 = false)
	{
		// numVars outside 1..3 (the default -1) lets the criterion's probabilities choose it
		CreaGameCrit(toGame, numVars, GameDefs.instance.criterion, esForL2, x4);
	}

	public void CreateGameFromCritMst(bool toGame, int numVars, CriterioMst cmst)
	{
		CreaGameCrit(toGame, numVars, cmst, false, false);
	}

	// genera nVecesTest juegos con el criterio sin jugarlos y saca las estadisticas
	public void TestGetResultadosCritMstVeces(CriterioMst cmst)
	{
		// the debug and check flags are forced on for the test and restored afterwards, so the
		// test leaves the inspector values as they were
		bool okNext = debugOnOkNext;
		bool chk = chkKDb;
		debugOnOkNext = true;
		chkKDb = true;

		int nOk = 0, totIntentos = 0, totPistas = 0, minPistas = 0, maxPistas = 0;
		for (int i = 0; i < nVecesTest; i++)
		{
			int intentos = CreaGameCrit(true, -1, cmst, false, false);
			// failed games (no game within maxIntentos) count neither in the averages nor in
			// min/max
			if (intentos == 0) { continue; }

			int np = gPistas.Count;
			// the first good game sets minPistas, because its starting 0 would otherwise always
			// win
			minPistas = (nOk == 0 || np < minPistas)? np : minPistas;
			maxPistas = (np > maxPistas)? np : maxPistas;
			nOk++; totIntentos += intentos; totPistas += np;
		}

		debugOnOkNext = okNext;
		chkKDb = chk;

		Debug.Log("TestGetResultadosCritMstVeces >> juegos ok: " + nOk + "/" + nVecesTest + "  >> intentos medios: " + ((nOk > 0)? totIntentos / (float)nOk : 0) +
		          "  >> pistas min/med/max: " + minPistas + " / " + ((nOk > 0)? totPistas / (float)nOk : 0) + " / " + maxPistas);
	}

	// devuelve los intentos que ha necesitado MakeGame (0: no se consiguio)
	private int CreaGameCrit(bool toGame, int numVars, CriterioMst cmst, bool esForL2, bool x4)
	{
		// weighted draw: with probCrit1v 20, 2v 30, 3v 50, r falls in 0..99; r<20 gives 1 var,
		// r<50 gives 2, anything else gives 3
		if (numVars < 1 || numVars > 3)
		{
			int r = UnityEngine.Random.Range(0, cmst.probCrit1v + cmst.probCrit2v + cmst.probCrit3v);
			numVars = (r < cmst.probCrit1v)? 1 : (r < cmst.probCrit1v + cmst.probCrit2v)? 2 : 3;
		}

		int modo3V = 0;
		int modo2V = 0;

		// 1- and 2-var criteria are copied field by field into a Criterio3Vars; fields they lack
		// keep their defaults (for 1 var, cvar2 and cvar3)
		if (numVars == 1)
		{
			CriterioSelectors cs = cmst.ToCriterio1v();
			clogW = cs.ToCriteriosLogicos();
			criterioW3 = new Criterio3Vars { digitsMin = cs.digitsMin, digitsMax = cs.digitsMax, dtomMin = cs.dtomPctgMin, dtomMax = cs.dtomPctgMax,
			                                 factorFlMin = cs.minDfLogMin, factorFlMax = cs.maxDfLogMax, propsMin = cs.lMIn, propsMax = cs.lMax,
			                                 pasosMin = cs.pasosMin, pasosMax = cs.pasosMax, propsAdicMin = cs.propsAdicMin, propsExtraMin = cs.propsExtraMin,
			                                 cvar1 = cs.ToCritSelMultiVar() };
		}
		else if (numVars == 2)
		{
			Criterio2Vars c2 = cmst.ToCriterio2v();
			clogW = c2.ToCriteriosLogicos();
			modo2V = c2.varPPal;
			criterioW3 = new Criterio3Vars { digitsMin = c2.digitsMin, digitsMax = c2.digitsMax, dtomMin = c2.dtomMin, dtomMax = c2.dtomMax,
			                                 factorFlMin = c2.factorFlMin, factorFlMax = c2.factorFlMax, propsMin = c2.propsMin, propsMax = c2.propsMax,
			                                 pasosMin = c2.pasosMin, pasosMax = c2.pasosMax, propsAdicMin = c2.propsAdicMin, propsExtraMin = c2.propsExtraMin,
			                                 vsMinOmitDuplas = c2.vsMinOmitDuplas, vsMaxOmitDuplas = c2.vsMaxOmitDuplas, vsfactorXmin = c2.vsfactorXmin,
			                                 vsfactorXmax = c2.vsfactorXmax, vsfactorLmin = c2.vsfactorLmin, vsfactorLmax = c2.vsfactorLmax,
			                                 cvar1 = c2.cvar1, cvar2 = c2.cvar2 };
		}
		else
		{
			criterioW3 = cmst.ToCriterio3v();
			clogW = criterioW3.ToCriteriosLogicos();
			modo3V = criterioW3.varsPS;
		}

		// x4 forces 4 digits; otherwise digitsMax is made inclusive by the +1
		int nd = x4? 4 : UnityEngine.Random.Range(criterioW3.digitsMin, criterioW3.digitsMax + 1);

		CreaGameDef(numVars, nd);
		ordenVars = OrdenVars(numVars, modo3V, modo2V);

		// the game def and var order stay fixed; each attempt draws a new solution and a fresh KDB
		for (int intento = 1; intento <= maxIntentos; intento++)
		{
			List<V2i> lsSol = SorteaSolucion();
			KDB_FromAnswers();

			// with factorSinPi% chance no starting cell (-1); otherwise a 1-based column from
			// 1..nd of the first var in solve order
			int lpi = (UnityEngine.Random.Range(0, 100) < clogW.factorSinPi)? -1 : UnityEngine.Random.Range(1, nd + 1);
			if (lpi != -1)
			{
				PrepareVarPistasInic(ordenVars[0], lpi);
			}

			if (MakeGame(modo3V, modo2V, criterioW3.propsMin, criterioW3.propsMax, criterioW3.pasosMin, criterioW3.pasosMax, criterioW3.propsAdicMin,
			             criterioW3.propsExtraMin, clogW, toGame, false, esForL2, lpi, lsSol))
			{
				// set once any game for play succeeds; it is never cleared here
				lastGame |= toGame;
				return intento;
			}
		}

		Debug.Log("Crt >> CreaGameCrit >> no se ha conseguido juego en " + maxIntentos + " intentos  >> vars: " + numVars + "  digits: " + nd);
		return 0;
	}

	#endregion


	#region Juego y solucion

	private void CreaGameDef(int nv, int nd)
	{
		GameDefs gds = GameDefs.instance;

		pgame = new GameDef();
		pgame.name = "crt " + nv + "x" + nd;
		pgame.tipoAnswrs = TipoAnswers.xRrows;
		pgame.numVars = nv;
		pgame.numDigits = nd;
		// rows are vars and columns are digits
		pgame.numRows = nv;
		pgame.numCols = nd;
		pgame.gamevars = new GameVar[nv];

		List<GameSlv> slvs = new List<GameSlv>();
		for (int v = 0; v < nv; v++)
		{
			CriterioSelectorsMultiVar cv = CvarDe(v);
			// filtroVar all makes the var double with a 50% chance
			bool doble = cv.filtroVar == SeleccVar.doble || (cv.filtroVar == SeleccVar.all && UnityEngine.Random.Range(0, 2) == 0);
			TipoVar tv = doble? TipoVar.doble : TipoVar.sencilla;

			// at least nd elements, so every column of the row can hold a different element
			int nElem = UnityEngine.Random.Range(nd, Mathf.Max(nd, cv.varP_elemsMax) + 1);
			// a double var uses 2..4 colours, however large varC_elemsMax is
			int nSec = doble? UnityEngine.Random.Range(2, Mathf.Clamp(cv.varC_elemsMax, 2, 4) + 1) : 0;
			int repoP = RepoParaVar(doble, nElem);

			// sP and sC index into slvs; a simple var has no secondary solver, so its sC equals
			// sP. Example: var 0 simple, var 1 double gives slvs 0 (v0), 1 (v1 principal), 2 (v1
			// secondary), so var 1 gets sP 1 and sC 2
			int sP = slvs.Count;
			int sC = sP;
			slvs.Add(new GameSlv(v, tv, TipoSlv.principal, pgame.tipoAnswrs, v, repoP, nElem));
			if (doble)
			{
				sC = slvs.Count;
				slvs.Add(new GameSlv(v, tv, TipoSlv.secundario, pgame.tipoAnswrs, v, gds.repo4Colors, nSec));
			}

			pgame.gamevars[v] = new GameVar(v, tv, v, nElem, nSec, repoP, gds.repo4Colors, gds.refTo4Cols, sP, sC);
		}

		pgame.gameslvs = slvs.ToArray();
		pgame.numSlvs = slvs.Count;
	}

	private int RepoParaVar(bool doble, int nElem)
	{
		GameDefs gds = GameDefs.instance;
		int[] lr = doble? gds.reposDobles : gds.reposSencillos;

		List<int> ok = new List<int>();
		for (int i = 0; i < lr.Length; i++)
		{
			if (gds.repoSprites.gameSprites[lr[i]].numElements >= nElem) { ok.Add(lr[i]); }
		}
		// if no repo of the kind has nElem sprites, any repo of that kind is taken, even one with
		// fewer elements
		return (ok.Count > 0)? ok[UnityEngine.Random.Range(0, ok.Count)] : lr[UnityEngine.Random.Range(0, lr.Length)];
	}

	private CriterioSelectorsMultiVar CvarDe(int v)
	{
		return (v == 0)? criterioW3.cvar1 : (v == 1)? criterioW3.cvar2 : criterioW3.cvar3;
	}

	// el orden en que el solver resuelve las vars (el mismo que MakeGame pasa a KDB_SolverAll)
	private int[] OrdenVars(int nv, int modo3V, int modo2V)
	{
		if (nv == 3)
		{
			// varsPS 1, 2 and 4 pick the listed orders; any other value solves top to bottom
			return (modo3V == 1)? new int[] {1, 0, 2} : (modo3V == 2)? new int[] {0, 2, 1} : (modo3V == 4)? new int[] {2, 1, 0} : new int[] {0, 1, 2};
		}
		if (nv == 2)
		{
			return (modo2V == 0)? new int[] {0, 1} : new int[] {1, 0};
		}
		return new int[] {0};
	}

	// var vecina ya resuelta antes en el orden (-1: es la principal)
	private int PpalDe(int v)
	{
		List<int> ppals = new List<int>();
		// only vars earlier in the order and adjacent by index count. Example: order {0,2,1} gives
		// PpalDe(2) = -1 (0 is not its neighbour), so var 2 also acts as a principal, and
		// PpalDe(1) picks 0 or 2
		for (int i = 0; i < ordenVars.Length && ordenVars[i] != v; i++)
		{
			if (Mathf.Abs(ordenVars[i] - v) == 1) { ppals.Add(ordenVars[i]); }
		}
		return (ppals.Count > 0)? ppals[UnityEngine.Random.Range(0, ppals.Count)] : -1;
	}

	// P: elementos distintos (pIx baraja los del repo); C: colores con repeticion
	private List<V2i> SorteaSolucion()
	{
		int nv = pgame.numVars;
		int nd = pgame.numDigits;

		pgameAnswers = new V2i[nv * nd];
		pgamePistasInic = new V2i[nv * nd];
		pIx = new ArrayInts[nv];
		List<V2i> lsSol = new List<V2i>();

		for (int v = 0; v < nv; v++)
		{
			GameVar gv = pgame.gamevars[v];
			pIx[v] = new ArrayInts(Baraja(gv.numElements));
			// simple vars get no colours; their answer cells hold -1 as colour
			int[] cols = (gv.tipoVar == TipoVar.doble)? SorteaColores(CvarDe(v), gv.numSecundarios, nd) : null;

			for (int k = 0; k < nd; k++)
			{
				int ix = GameDefs.RowColToIx(pgame, v, k);
				int c = (cols != null)? cols[k] : -1;
				pgameAnswers[ix] = new V2i(pIx[v].arrayInts[k], c);
				pgamePistasInic[ix] = new V2i(-1, -1);
				// lsSol gets one entry per column of var 0: the column index and its colour, not
				// the element
				if (v == 0) { lsSol.Add(new V2i(k, c)); }
			}
		}
		return lsSol;
	}

	private int[] SorteaColores(CriterioSelectorsMultiVar cv, int nSec, int nd)
	{
		// the number of colours used is capped by c_elemsMax, the colours available and the
		// digits, and is never below 1
		int cMax = Mathf.Max(1, Mathf.Min(Mathf.Min(cv.c_elemsMax, nSec), nd));
		int cMin = Mathf.Clamp(cv.c_elemsMin, 1, cMax);
		int nc = UnityEngine.Random.Range(cMin, cMax + 1);

		int[] usa = Baraja(nSec);
		int[] pos = Baraja(nd);
		int[] cols = new int[nd];
		for (int k = 0; k < nd; k++)
		{
			// the first nc shuffled positions get nc distinct colours, so each chosen colour
			// appears at least once; the other positions repeat one of them. Example: nd 4, nc 2,
			// usa {2,0,1}: two random columns get 2 and 0, the other two get 2 or 0
			cols[pos[k]] = usa[(k < nc)? k : UnityEngine.Random.Range(0, nc)];
		}
		return cols;
	}

	private static int[] Baraja(int n)
	{
		int[] a = new int[n];
		for (int i = 0; i < n; i++) { a[i] = i; }
		// Fisher-Yates: Random.Range with ints excludes its upper bound, so i + 1 lets an element
		// stay in place
		for (int i = n - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			int t = a[i]; a[i] = a[j]; a[j] = t;
		}
		return a;
	}

	private void PrepareVarPistasInic(int ivar, int pos)
	{
		for (int k = 0; k < pgame.numCols; k++)
		{
			// clears the whole row first, so only one starting cell remains; pos is 1-based
			pgamePistasInic[GameDefs.RowColToIx(pgame, ivar, k)] = new V2i(-1, -1);
		}
		int ix = GameDefs.RowColToIx(pgame, ivar, pos - 1);
		pgamePistasInic[ix] = pgameAnswers[ix];
	}

	#endregion


	#region KDB desde la solucion

	private V2i Answ(int v, int k)
	{
		return pgameAnswers[GameDefs.RowColToIx(pgame, v, k)];
	}

	private InfSim Sim(int v, int k)
	{
		V2i a = Answ(v, k);
		return new InfSim(v, a.i, a.f);
	}

	// el color (o la dupla de colores) esta en alguna var doble: las props solo de color valen para todo el juego
	private bool ColorEnDobles(int c1, int c2 = -2)
	{
		for (int v = 0; v < pgame.numVars; v++)
		{
			if (pgame.gamevars[v].tipoVar != TipoVar.doble) { continue; }
			for (int k = 0; k < pgame.numDigits; k++)
			{
				if (Answ(v, k).f != c1) { continue; }
				// c2 == -2 matches c1 anywhere; otherwise c1 must be followed by c2 in the next
				// column of the same double var. Every double var is searched, because colour
				// props hold for the whole game
				if (c2 == -2 || (k + 1 < pgame.numDigits && Answ(v, k + 1).f == c2)) { return true; }
			}
		}
		return false;
	}

	private static T[] Nuevos<T>(int n) where T : new()
	{
		T[] a = new T[n];
		for (int i = 0; i < n; i++) { a[i] = new T(); }
		return a;
	}

	// pasa hasta n elementos al azar de origen a destino
	private static void Toma<T>(List<T> origen, List<T> destino, int n)
	{
		// n is capped by what is left; origen loses the elements taken, so moving all of them
		// shuffles the list
		for (int i = 0; i < n && origen.Count > 0; i++)
		{
			int x = UnityEngine.Random.Range(0, origen.Count);
			destino.Add(origen[x]);
			origen.RemoveAt(x);
		}
	}

	private static void AddDupla(ArrayListDuplas l, Dupla d)
	{
		if (!l.Contains(d)) { l.listDuplas.Add(d); }
	}

	private static void AddXDupla(ArrayListXDuplas l, XDupla x)
	{
		if (!l.Contains(x)) { l.listXDuplas.Add(x); }
	}

	// vertical entre dos vars vecinas en la columna k
	private void AddXTrue(int va, int vb, int k)
	{
		// va and vb must be neighbours by index (PpalDe and the neighbour loop ensure it); the
		// pair is stored under the upper one
		int u = Mathf.Min(va, vb);
		AddXDupla(xKDB_D_true[u], new XDupla(Sim(u, k), Sim(u + 1, k)));
	}

	// linfo: la dupla k de la ppal y la celda kc de la sec (la otra celda de la sec queda vacia)
	private void AddLinfoTrue(int ppal, int sec, int k, int kc)
	{
		int u = Mathf.Min(ppal, sec);
		InfSim[] c4 = { Sim(u, k), Sim(u, k + 1), Sim(u + 1, k), Sim(u + 1, k + 1) };
		// index 0 or 2 picks the sec's row and +1 its right cell. Example: ppal 0, sec 1, k 2, kc
		// 2: u 0, offset 2, kc==k adds 1, so c4[3], cell (1,3), is blanked and (1,2) stays
		c4[((sec == u)? 0 : 2) + ((kc == k)? 1 : 0)] = new InfSim(sec, -1, -1);
		lKDB_D_true[u].listBxuplas.Add(new Bxupla(c4[0], c4[1], c4[2], c4[3]));
	}

	private void KDB_FromAnswers()
	{
		int nv = pgame.numVars;
		int nd = pgame.numDigits;

		dKDB_D_true = Nuevos<ArrayListDuplas>(nv);
		dKDB_D_false = Nuevos<ArrayListDuplas>(nv);
		dKDB_D_FL = Nuevos<ArrayListDuplas>(nv);
		xKDB_D_true = Nuevos<ArrayListXDuplas>(nv);
		xKDB_D_false = Nuevos<ArrayListXDuplas>(nv);
		xiKDB_D_true = Nuevos<ArrayListXDuplas>(nv);
		xiKDB_D_false = Nuevos<ArrayListXDuplas>(nv);
		xdKDB_D_true = Nuevos<ArrayListXDuplas>(nv);
		xdKDB_D_false = Nuevos<ArrayListXDuplas>(nv);
		lKDB_D_true = Nuevos<ArrayListBxuplas>(nv);
		lKDB_D_false = Nuevos<ArrayListBxuplas>(nv);
		gKDB_P_eF = Nuevos<ArrayListInts>(nv);
		gKDB_C_eF = Nuevos<ArrayListInts>(nv);
		dKDB_P_false_ori = Nuevos<ArrayListV2i>(nv);
		dKDB_C_false_ori = Nuevos<ArrayListV2i>(nv);
		eKDB_P_false = Nuevos<ArrayListInts>(nv);
		eKDB_C_false = Nuevos<ArrayListInts>(nv);

		for (int v = 0; v < nv; v++)
		{
			GameVar gv = pgame.gamevars[v];
			CriterioSelectorsMultiVar cv = CvarDe(v);
			bool doble = gv.tipoVar == TipoVar.doble;

			// duplas ciertas: las de la dtom% de posiciones de una doble van partidas en P y C;
			// una var secundaria puede omitir duplas, que pasan a X o linfo con su var ppal ya resuelta
			int ppal = PpalDe(v);
			// pOmit and pLinfo are percentages per adjacent pair; a var with no principal (ppal
			// -1) gets 0, so it never reaches AddLinfoTrue or AddXTrue with -1
			int pOmit = (ppal < 0)? 0 : UnityEngine.Random.Range(criterioW3.vsMinOmitDuplas, criterioW3.vsMaxOmitDuplas + 1);
			int pLinfo = UnityEngine.Random.Range(criterioW3.vsfactorLmin, criterioW3.vsfactorLmax + 1);
			// how many of the nd-1 adjacent pairs of a double var are split; ordPos picks which.
			// Example: nd 5, dtom 50: floor(4*50/100) = 2 of the 4 pairs go out as an element
			// dupla plus a colour dupla
			int nSplit = doble? Mathf.FloorToInt((nd - 1) * UnityEngine.Random.Range(criterioW3.dtomMin, criterioW3.dtomMax + 1) / 100f) : 0;
			int[] ordPos = Baraja(nd - 1);

			for (int k = 0; k < nd - 1; k++)
			{
				V2i a = Answ(v, k);
				V2i b = Answ(v, k + 1);

				if (UnityEngine.Random.Range(0, 100) < pOmit)
				{
					// kc is the column, k or k+1, of the sec's cell that the omitted pair keeps
					int kc = k + UnityEngine.Random.Range(0, 2);
					if (UnityEngine.Random.Range(0, 100) < pLinfo) { AddLinfoTrue(ppal, v, k, kc); }
					else                                           { AddXTrue(ppal, v, kc); }
					continue;
				}

				if (doble && ordPos[k] >= nSplit)
				{
					AddDupla(dKDB_D_true[v], new Dupla(a, b));
				}
				else
				{
					// simple vars always come here and get element-only duplas
					AddDupla(dKDB_D_true[v], new Dupla(new V2i(a.i, -1), new V2i(b.i, -1)));
					if (doble) { AddDupla(dKDB_D_true[v], new Dupla(new V2i(-1, a.f), new V2i(-1, b.f))); }
				}
			}

			// elementos falsos y duplas falsas candidatas (ori)
			for (int e = 0; e < gv.numElements; e++)
			{
				bool esta = false;
				// elements of the var that sit in no column are false elements
				for (int k = 0; k < nd; k++) { esta |= Answ(v, k).i == e; }
				if (!esta) { gKDB_P_eF[v].listInts.Add(e); eKDB_P_false[v].listInts.Add(e); }
			}

			for (int k = 0; k < nd; k++)
			{
				for (int j = 0; j < nd; j++)
				{
					V2i d = new V2i(Answ(v, k).i, Answ(v, j).i);
					// ordered element pairs that are not left-next-to-right in the row. Example:
					// row a,b,c gives (a,c),(b,a),(c,a),(c,b); (a,b) and (b,c) are excluded
					if (j != k && j != k + 1 && !dKDB_P_false_ori[v].Contains(d)) { dKDB_P_false_ori[v].listV2i.Add(d); }
				}
			}

			if (doble)
			{
				for (int c = 0; c < gv.numSecundarios; c++)
				{
					// a colour or pair of colours is false only if no double var of the game has
					// it; pairs of one colour twice are tested too
					if (!ColorEnDobles(c)) { gKDB_C_eF[v].listInts.Add(c); eKDB_C_false[v].listInts.Add(c); }
					for (int c2 = 0; c2 < gv.numSecundarios; c2++)
					{
						if (!ColorEnDobles(c, c2)) { dKDB_C_false_ori[v].listV2i.Add(new V2i(c, c2)); }
					}
				}
			}

			// duplas falsas fijas (df) sacadas de las ori, dentro del factor de falsas (factorFl) de la var; y duplas falsas de relleno (FL)
			int nFalsas = Mathf.FloorToInt((nd - 1) * UnityEngine.Random.Range(criterioW3.factorFlMin, criterioW3.factorFlMax + 1) / 100f);
			List<V2i> ori = new List<V2i>(dKDB_P_false_ori[v].listV2i);
			List<V2i> dfs = new List<V2i>();
			Toma(ori, dfs, UnityEngine.Random.Range(0, Mathf.Min(cv.p_dfMax, nFalsas) + 1));
			for (int i = 0; i < dfs.Count; i++) { AddDupla(dKDB_D_false[v], new Dupla(new V2i(dfs[i].i, -1), new V2i(dfs[i].f, -1))); }

			if (doble)
			{
				ori = new List<V2i>(dKDB_C_false_ori[v].listV2i);
				dfs = new List<V2i>();
				// the colour duplas may only use the share of nFalsas that the element duplas left
				// over
				Toma(ori, dfs, UnityEngine.Random.Range(0, Mathf.Min(cv.c_dfMax, nFalsas - dKDB_D_false[v].listDuplas.Count) + 1));
				for (int i = 0; i < dfs.Count; i++) { AddDupla(dKDB_D_false[v], new Dupla(new V2i(-1, dfs[i].i), new V2i(-1, dfs[i].f))); }
			}

			List<Dupla> fls = new List<Dupla>();
			for (int k = 0; k < nd; k++)
			{
				for (int j = 0; j < nd; j++)
				{
					// double vars take whole cells (element and colour), simple vars elements
					// only; pairs already fixed as false are skipped
					Dupla d = doble? new Dupla(Answ(v, k), Answ(v, j)) : new Dupla(new V2i(Answ(v, k).i, -1), new V2i(Answ(v, j).i, -1));
					if (j != k && j != k + 1 && !dKDB_D_false[v].Contains(d)) { fls.Add(d); }
				}
			}
			List<Dupla> flsOk = new List<Dupla>();
			Toma(fls, flsOk, Mathf.Min(cv.p_dFLogMax, 2 * nd));
			dKDB_D_FL[v].listDuplas.AddRange(flsOk);
		}

		// entre vars vecinas (v arriba, v+1 abajo): X/Xi/Xd ciertas extra y las falsas de relleno
		for (int v = 0; v < nv - 1; v++)
		{
			// nX random draws, each one vertical, down-right (Xi) or down-left (Xd); a diagonal
			// draw that leaves the row is dropped and AddXDupla drops repeats, so fewer than nX
			// may be added
			int nX = Mathf.FloorToInt(nd * UnityEngine.Random.Range(criterioW3.vsfactorXmin, criterioW3.vsfactorXmax + 1) / 100f);
			for (int n = 0; n < nX; n++)
			{
				int t = UnityEngine.Random.Range(0, 3);
				int k = UnityEngine.Random.Range(0, nd);
				if (t == 0)                { AddXTrue(v, v + 1, k); }
				else if (t == 1 && k < nd - 1) { AddXDupla(xiKDB_D_true[v], new XDupla(Sim(v, k), Sim(v + 1, k + 1))); }
				else if (t == 2 && k > 0)  { AddXDupla(xdKDB_D_true[v], new XDupla(Sim(v, k), Sim(v + 1, k - 1))); }
			}

			List<XDupla> xf = new List<XDupla>();
			List<XDupla> xif = new List<XDupla>();
			List<XDupla> xdf = new List<XDupla>();
			List<Bxupla> lf = new List<Bxupla>();
			for (int k = 0; k < nd; k++)
			{
				for (int j = 0; j < nd; j++)
				{
					// false pairs across the two rows: any column except the true vertical, right
					// diagonal or left diagonal; for l, the 2x2 block with the lower right cell
					// moved to a column outside k..k+1
					if (j != k)                      { xf.Add(new XDupla(Sim(v, k), Sim(v + 1, j))); }
					if (k < nd - 1 && j != k + 1)    { xif.Add(new XDupla(Sim(v, k), Sim(v + 1, j))); }
					if (k > 0 && j != k - 1)         { xdf.Add(new XDupla(Sim(v, k), Sim(v + 1, j))); }
					if (k < nd - 1 && j != k && j != k + 1) { lf.Add(new Bxupla(Sim(v, k), Sim(v, k + 1), Sim(v + 1, k), Sim(v + 1, j))); }
				}
			}
			Toma(xf, xKDB_D_false[v].listXDuplas, nd);
			Toma(xif, xiKDB_D_false[v].listXDuplas, nd - 1);
			Toma(xdf, xdKDB_D_false[v].listXDuplas, nd - 1);
			Toma(lf, lKDB_D_false[v].listBxuplas, nd - 1);
		}
	}

	#endregion


	#region Props

	private InfPropTF FillPropTF_Elem(int ivar, V2i elem, bool tf)
	{
		// ixProp codes used here: 0 one cell, 1 two cells of one var, 3 two cells of neighbour
		// vars, 4 a 2x2 block
		return new InfPropTF(0, new InfSim[] { new InfSim(ivar, elem.i, elem.f) }, tf);
	}

	private InfPropTF FillPropTF_Dupla(int ivar, Dupla d, bool tf)
	{
		return new InfPropTF(1, new InfSim[] { new InfSim(ivar, d.di.i, d.di.f), new InfSim(ivar, d.df.i, d.df.f) }, tf);
	}

	private InfPropTF FillPropTF_xdupla(XDupla x, bool tf)
	{
		return new InfPropTF(3, new InfSim[] { x.di, x.df }, tf);
	}

	// 2x2: di arriba izq, df abajo dcha
	private InfPropTF FillPropTF_xidupla(XDupla x, bool tf)
	{
		// the two empty cells carry only their var id, with element and colour -1
		return new InfPropTF(4, new InfSim[] { x.di, new InfSim(x.di.idVar, -1, -1), new InfSim(x.df.idVar, -1, -1), x.df }, tf);
	}

	// 2x2: di arriba dcha, df abajo izq
	private InfPropTF FillPropTF_xddupla(XDupla x, bool tf)
	{
		return new InfPropTF(4, new InfSim[] { new InfSim(x.di.idVar, -1, -1), x.di, x.df, new InfSim(x.df.idVar, -1, -1) }, tf);
	}

	private InfPropTF FillPropTF_ldupla(Bxupla b, bool tf)
	{
		return new InfPropTF(4, new InfSim[] { b.d11, b.d12, b.d21, b.d22 }, tf);
	}

	#endregion


	#region Pistas

	public void AddPista_1P(List<Pista> l, bool tf, InfProp A)
	{
		GameDefsCreatePistasR1.AddPista_1P(l, tf, A);
	}

	public void AddPista_2P(List<Pista> l, TipoPista tp, bool tf, InfProp A, InfProp B)
	{
		GameDefsCreatePistasR1.AddPista_2P(l, tp, tf, A, B);
	}

	public void AddPista_3P(List<Pista> l, TipoPista tp, bool tf, InfProp A, InfProp B, InfProp C)
	{
		// builds the Pista directly from each prop's ixProp and cells
		InfProp[] ps = { A, B, C };
		int[] ixprops = new int[3];
		ArrayInfSim[] aarrsims = new ArrayInfSim[3];
		for (int i = 0; i < 3; i++)
		{
			ixprops[i] = ps[i].ixProp;
			aarrsims[i] = new ArrayInfSim(ps[i].isims);
		}
		l.Add(new Pista(tp, ixprops, tf, aarrsims));
	}

	// pista de 2 props: sabida la conocida, se deduce el valor de target
	private void CreatePistadeducible(List<Pista> l, InfPropTF known, InfPropTF target)
	{
		TipoPista tp = TipoPista.Xor;
		bool tf = false;

		// same truth values give Xor false, meaning both are equal. Otherwise either Xor true, or,
		// for a true known, Y false (A and B false, so target false), or, for a false known, Or
		// true (target true)
		if (known.esTrue != target.esTrue)
		{
			if (UnityEngine.Random.Range(0, 2) == 0) { tf = true; }
			else { tp = known.esTrue? TipoPista.Y : TipoPista.Or; tf = !known.esTrue; }
		}

		// the known prop goes on either side at random, so the order of the clue does not show
		// which one is known
		bool left = UnityEngine.Random.Range(0, 2) == 0;
		AddPista_2P(l, tp, tf, left? known.iprop : target.iprop, left? target.iprop : known.iprop);
	}

	// (nProps - nPasos) props de arranque dadas directamente (1 prop, o 2 del mismo valor con Y / Or),
	// el resto, un paso cada una, deducidas de las ya sabidas con pistas de 2 o 3 props
	private void CreatePistasBas(List<Pista> l, int nProps, int nPasos, List<InfPropTF> trues, List<InfPropTF> falses, List<InfPropTF> usados, CriteriosLogicos clog)
	{
		List<InfPropTF> todas = new List<InfPropTF>(trues);
		todas.AddRange(falses);
		List<InfPropTF> pend = new List<InfPropTF>();
		// moving every prop into pend shuffles them; todas is left empty
		Toma(todas, pend, todas.Count);

		int nPs = Mathf.Min(pend.Count, nProps);
		// the start props are the nPs props minus the steps, keeping at least 1. Example: nProps
		// 6, nPasos 4, 10 props: nPs 6, nArranque 2; the second loop then gives a deducing clue to
		// each of the 8 props still pending
		int nArranque = nPs - Mathf.Min(nPasos, nPs - 1);

		for (int s = 0; s < nArranque && pend.Count > 0; )
		{
			InfPropTF a = pend[0];
			pend.RemoveAt(0);

			// a true start prop is allowed only with allowPistas1x1Trues% chance; otherwise the
			// first pending false takes its place and it goes back to the end of pend
			if (a.esTrue && UnityEngine.Random.Range(0, 100) >= clog.allowPistas1x1Trues)
			{
				int jf = pend.FindIndex(x => !x.esTrue);
				if (jf >= 0) { pend.Add(a); a = pend[jf]; pend.RemoveAt(jf); }
			}

			// a pair needs two start slots left, so s never passes nArranque; two trues go as Y
			// true, two falses as Or false
			int jb = (s + 1 < nArranque && UnityEngine.Random.Range(0, 100) < clog.factorStart2Props)? pend.FindIndex(x => x.esTrue == a.esTrue) : -1;
			if (jb >= 0)
			{
				InfPropTF b = pend[jb];
				pend.RemoveAt(jb);
				AddPista_2P(l, a.esTrue? TipoPista.Y : TipoPista.Or, a.esTrue, a.iprop, b.iprop);
				usados.Add(a);
				usados.Add(b);
				s += 2;
			}
			else
			{
				AddPista_1P(l, a.esTrue, a.iprop);
				usados.Add(a);
				s++;
			}
		}

		int f23 = clog.factorPistas1x2 + clog.factorPistas1x3;
		// share of 3-prop clues in percent: factors 60 (1x2) and 20 (1x3) give 25
		int p3 = (f23 > 0)? 100 * clog.factorPistas1x3 / f23 : 0;

		for (int i = 0; i < pend.Count; i++)
		{
			if (usados.Count > 1 && UnityEngine.Random.Range(0, 100) < p3)
			{
				PreparePista3P(l, usados, pend[i]);
			}
			else
			{
				// the known prop is one of the last three already used, so each step builds on
				// recent ones; every deduced prop joins usados for the next steps
				CreatePistadeducible(l, usados[UnityEngine.Random.Range(Mathf.Max(0, usados.Count - 3), usados.Count)], pend[i]);
			}
			usados.Add(pend[i]);
		}
	}

	// pct (0-100) de los elementos falsos dados directamente como pista de 1 prop
	private void AddPistasElemsFalses(List<Pista> l, int pct, List<InfPropTF> falseElems)
	{
		List<InfPropTF> ls = new List<InfPropTF>(falseElems);
		List<InfPropTF> dadas = new List<InfPropTF>();
		// the count is rounded: 7 false elements at 30% gives round(2.1) = 2 clues
		Toma(ls, dadas, Mathf.RoundToInt(falseElems.Count * pct / 100f));

		for (int i = 0; i < dadas.Count; i++)
		{
			AddPista_1P(l, false, dadas[i].iprop);
		}
	}

	// pagina de info: entre nMin y nMax pistas mas de 2 props ya sabidas, con cualquier operador
	private void CreatePistasExtraBall(List<Pista> l, List<InfPropTF> usados, int nMax, int nMin)
	{
		if (usados.Count < 2) { return; }

		int n = UnityEngine.Random.Range(nMin, nMax + 1);
		for (int i = 0; i < n; i++)
		{
			int ia = UnityEngine.Random.Range(0, usados.Count);
			// the offset 1..Count-1 keeps ib different from ia
			int ib = (ia + UnityEngine.Random.Range(1, usados.Count)) % usados.Count;
			bool a = usados[ia].esTrue;
			bool b = usados[ib].esTrue;

			TipoPista tp = (TipoPista)UnityEngine.Random.Range(0, 3);
			// tf is the operator's real result on the two known values, so the extra clues agree
			// with the solution and add nothing new
			bool tf = (tp == TipoPista.Y)? a && b : (tp == TipoPista.Or)? a || b : a != b;
			AddPista_2P(l, tp, tf, usados[ia].iprop, usados[ib].iprop);
		}
	}

	#endregion
}
