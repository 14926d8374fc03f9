/*
 * A Unity component that holds the game's configuration tree and the operations that read, rebuild
 * and derive values in it. The tree runs from circuits to grades, circles and levels, and each
 * level holds one CriterioMst per game round. Index-based lookups, saves and pastes walk this
 * tree; a negative index stops the walk at that depth, and an out-of-range index yields null or
 * does nothing. RecalcFactorPpal fills a CriterioXVar from its fdf_ percentage fields, and its
 * steps must run in order: trues, then falses, then props, then vars before ivars. Template
 * circuits in kcircuits are cloned into the working circuits and saved to disk as one JSON line
 * each. Game and point totals are summed bottom-up before the star thresholds are derived from
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one shared instance in a static field; working data sits in the circuits tree, the edited
/// criterion, the clipboard and the user progress records.
/// </summary>
public class GameDefs : MonoBehaviour {
	/// <summary>
	/// Set in Awake, Reset and InicArraysFttoT; if several components exist, the last one to run
	/// any of these is the one other code reaches.
	/// </summary>
	public static GameDefs instance;
	/// <summary>
	/// Receives the resolved CriterioMst when a game is started or tested through the StartGame…
	/// and TestGet… methods below.
	/// </summary>
	[Space(10)]	public Crt crt;
	public naveCtrlr player;
	[Space(10)]	public RepoSprite repoSprites;
	public RepoColors repoColors;
	public int[] reposDobles;
	public int[] reposSencillos;
	public int[] reposColores;
	public int[] reposDoblesDificil;
	public int[] reposTest;
	public int refTo4Cols;
	public int repo4Colors = 2;
	public int[] excludeReposId;
	[Space(10)] public GameDef[] gameDefinitions;
	/// <summary>
	/// Lookup tables filled by InicArraysFttoT and scanned by CalcTrues1Vars, CalcTrues2Vars and
	/// CalcTrues3Vars; those scans index fixed row counts (12, 12, 16), so the tables must be
	/// filled before any trues recalculation.
	/// </summary>
	[Space(10)] public fTtoTrues[] fTtoTrues1var;
	public fTtoTrues[] fTtoTrues2var;
	public fTtoTrues[] fTtoTrues3var;
	[Space(10)] public int[] numSimbolosxTipoProp;
	public V2i[] RCxTipoProp;
	public int[] propsBaseNo3Cols;
	/// <summary>
	/// Working tree indexed by every …FromCto, Recrea…, Update… and Incr… method; CreateWFCircuits
	/// replaces it with clones of kcircuits.
	/// </summary>
	[Space(10)]	public Circuit[] circuits;
	/// <summary>
	/// Filled with a clone by LoadCriterionFrom and written back as a clone by SaveCriterionTo, so
	/// the stored tree stays separate from this copy while it is edited.
	/// </summary>
	[Space(10)]	public CriterioMst criterion; // realmente es un criterio en curso de edición en modo no game
	public CriterioMst clipboard; // es donde se guarda para él cut&paste
	/// <summary>
	/// One record per (circuit, grade) pair, in circuit order and then grade order; only the record
	/// for circuit 0, grade 0 gets true as its third constructor argument.
	/// </summary>
	[Space(10)] public usrCtoReg[] userCtos;
	/// <summary>
	/// Source for CreateWFCircuits, CreateWFtUsrCtos and GetEmptyWFtUsrCtos, and the only array
	/// that StoreCircuitsToDisk and LoadCircuitsFromDisk read or write.
	/// </summary>
	[Space(10)]	public Circuit[] kcircuits; //uno estándar solo para generar los Circuits por copia

	/// <summary>
	/// Replaces kcircuits with one Clone(-1, true) result per entry of circuits; if circuits is
	/// null, kcircuits becomes an empty array.
	/// </summary>
	[ContextMenu("Crea K circuits")]
	public void CreateKcircuits() {
		int n = circuits != null ? circuits.Length : 0;
		kcircuits = new Circuit[n];
		for (int i = 0; i < n; i++)
			kcircuits[i] = circuits[i].Clone(-1, true);
		Debug.Log("Kcircuits creados: " + n);
	}
	/// <summary>
	/// Editor menu entry that rebuilds circuits from every template (qCto = -1).
	/// </summary>
	[ContextMenu("Crea W circuits")]
	public void CreateWcircuits() {
		CreateWFCircuits(-1, -1);
	}
	/// <summary>
	/// Editor menu entries at 45, 49 and 53 each rebuild circuits as a one-circuit array holding
	/// only template 0, 1 or 2.
	/// </summary>
	[ContextMenu("Crea F circuits 0")]
	public void CreateFcircuits0() {
		CreateWFCircuits(0, -1);
	}
	[ContextMenu("Crea F circuits 1")]
	public void CreateFcircuits1() {
		CreateWFCircuits(1, -1);
	}
	[ContextMenu("Crea F circuits 2")]
	public void CreateFcircuits2() {
		CreateWFCircuits(2, -1);
	}
	
	/// <summary>
	/// With a negative qCto, circuits gets one Clone(-1, false) per template. With a valid index,
	/// circuits becomes a single-element array holding that template cloned with qGrad. An
	/// out-of-range index leaves circuits as it was and only logs. The first branch logs qCto
	/// itself, so its message shows the negative value.
	/// </summary>
	public void CreateWFCircuits(int qCto, int qGrad = -1) {
		if (qCto < 0) {
			int n = kcircuits != null ? kcircuits.Length : 0;
			circuits = new Circuit[n];
			for (int i = 0; i < n; i++)
				circuits[i] = kcircuits[i].Clone(-1, false);
			Debug.Log("circuits creado: " + qCto);
		}
		else {
			int n = kcircuits != null ? kcircuits.Length : 0;
			if (qCto >= 0 && qCto < n) {
				circuits = new Circuit[1];
				circuits[0]= kcircuits[qCto].Clone(qGrad, false);
				Debug.Log("circuits creado: " + qCto);
			}
			else {
				Debug.Log("circuits error: " + qCto);
			}
		}
	}
	/// <summary>
	/// Builds userCtos from the template sizes rather than from circuits. In the single-template
	/// branch, every record uses circuit index 0, which matches the one-entry circuits array that
	/// CreateWFCircuits builds for one template.
	/// </summary>
	public void CreateWFtUsrCtos(int qCto) {
		if (qCto < 0) {
			// primero hay que saber cuantos grados hay en total
			int ng = 0;
			// kcircuits must be non-null here; this branch has no null guard.
			for (int i = 0; i < kcircuits.Length; i++)
				ng += kcircuits[i].grades.Length;
			// Sized to the total grade count, so counter ends exactly at ng. Example: templates
			// with 3 and 2 grades give 5 records: (0,0,true), (0,1), (0,2), (1,0), (1,1).
			userCtos = new usrCtoReg[ng];
			int counter = 0;
			for (int i = 0; i < kcircuits.Length; i++) {
				int ngrd = kcircuits[i].grades.Length;
				for (int j = 0; j < ngrd; j++) {
					userCtos[counter] = new usrCtoReg(i, j, i == 0 && j == 0);
					counter += 1;
				}
			}
		} else {
			int n = kcircuits != null ? kcircuits.Length : 0;
			// A too-large index falls back to template 0; a negative one cannot reach this branch.
			if (qCto >= n)
				qCto = 0;
			int ng = kcircuits[qCto].grades.Length;
			userCtos = new usrCtoReg[ng];
			for (int j = 0; j < ng; j++) {
				userCtos[j] = new usrCtoReg(0, j, j == 0);
			}
		}
	}
	/// <summary>
	/// Same layouts as CreateWFtUsrCtos, but returns a new array and leaves userCtos alone. When
	/// qGrad is non-negative, it returns a single (0,0,true) record, because the matching circuits
	/// array then holds one grade of one circuit.
	/// </summary>
	public usrCtoReg[] GetEmptyWFtUsrCtos(int qCto, int qGrad, string sGrad = "") {
		usrCtoReg[] arr;
		if (qCto < 0) {
			// primero hay que saber cuantos grados hay en total
			int ng = 0;
			for (int i = 0; i < kcircuits.Length; i++)
				ng += kcircuits[i].grades.Length;
			arr = new usrCtoReg[ng];
			int counter = 0;
			for (int i = 0; i < kcircuits.Length; i++) {
				int ngrd = kcircuits[i].grades.Length;
				for (int j = 0; j < ngrd; j++) {
					arr[counter] = new usrCtoReg(i, j, i == 0 && j == 0);
					counter += 1;
				}
			}
		} else if (qGrad >= 0) {
			int n = kcircuits != null ? kcircuits.Length : 0;
			if (qCto >= n)
				qCto = 0;
			arr = new usrCtoReg[1];
			arr[0] = new usrCtoReg(0, 0, true);
		} else {
			int n = kcircuits != null ? kcircuits.Length : 0;
			if (qCto >= n)
				qCto = 0;
			int ng = kcircuits[qCto].grades.Length;
			arr = new usrCtoReg[ng];
			for (int j = 0; j < ng; j++) {
				arr[j] = new usrCtoReg(0, j, j == 0);
			}
		}
		return arr;
	}
	
	/// <summary>
	/// Runtime registration of the shared instance; code that reads GameDefs.instance before this
	/// Awake runs sees null.
	/// </summary>
	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so a fresh component
	/// gets its lookup tables filled at once.
	/// </summary>
	void Reset () {
		instance = this;
		InicArraysFttoT();
	}

	/// <summary>
	/// Editor menu entry "Re Start" that also registers the instance and rebuilds all three lookup
	/// tables from scratch, overwriting any edits made in the inspector.
	/// </summary>
	[ContextMenu("Re Start")]
    private void InicArraysFttoT() {
	    instance = this;
	    
	    // Four groups of three rows; within a group the third argument is constant (3, 4, 5, 6),
	    // the fourth steps 0, 1, 1, and the last two split 0–100 into 0–0, 0–50 and 50–100.
	    fTtoTrues1var = new fTtoTrues[12];
	    fTtoTrues1var[0] = new fTtoTrues(2, 2, 3, 0, 0, 0); 
	    fTtoTrues1var[1] = new fTtoTrues(2, 3, 3, 1, 0, 50);
	    fTtoTrues1var[2] = new fTtoTrues(3, 4, 3, 1, 50, 100);
	    
	    fTtoTrues1var[3] = new fTtoTrues(3, 3, 4, 0, 0, 0); 
	    fTtoTrues1var[4] = new fTtoTrues(3, 4, 4, 1, 0, 50);
	    fTtoTrues1var[5] = new fTtoTrues(4, 6, 4, 1, 50, 100);

	    fTtoTrues1var[6] = new fTtoTrues(4, 4, 5, 0, 0, 0);
	    fTtoTrues1var[7] = new fTtoTrues(4, 6, 5, 1, 0, 50);
	    fTtoTrues1var[8] = new fTtoTrues(6, 8, 5, 1, 50, 100);

	    fTtoTrues1var[9] = new fTtoTrues(5, 5, 6, 0, 0, 0);
	    fTtoTrues1var[10] = new fTtoTrues(5, 7, 6, 1, 0, 50);
	    fTtoTrues1var[11] = new fTtoTrues(7, 10, 6, 1, 50, 100);

	    // Same four-group layout as the one-variable table, but the fourth argument steps 0, 1, 2.
	    fTtoTrues2var = new fTtoTrues[12];
	    fTtoTrues2var[0] = new fTtoTrues(4, 4, 3, 0, 0, 0);
	    fTtoTrues2var[1] = new fTtoTrues(4, 6, 3, 1, 0, 50);
	    fTtoTrues2var[2] = new fTtoTrues(6, 8, 3, 2, 50, 100);

	    fTtoTrues2var[3] = new fTtoTrues(6, 6, 4, 0, 0, 0); 
	    fTtoTrues2var[4] = new fTtoTrues(6, 9, 4, 1, 0, 50);
	    fTtoTrues2var[5] = new fTtoTrues(9, 12, 4, 2, 50, 100);

	    fTtoTrues2var[6] = new fTtoTrues(8, 8, 5, 0, 0, 0);
	    fTtoTrues2var[7] = new fTtoTrues(8, 12, 5, 1, 0, 50);
	    fTtoTrues2var[8] = new fTtoTrues(12, 16, 5, 2, 50, 100);

	    fTtoTrues2var[9] = new fTtoTrues(10, 10, 6, 0, 0, 0);
	    fTtoTrues2var[10] = new fTtoTrues(10, 15, 6, 1, 0, 50);
	    fTtoTrues2var[11] = new fTtoTrues(15, 20, 6, 2, 50, 100);

	    // Four groups of four rows; the fourth argument steps 0 to 3 and the last two split 0–100
	    // into 0–0, 0–30, 30–60 and 60–100.
	    fTtoTrues3var = new fTtoTrues[16];
	    fTtoTrues3var[0] = new fTtoTrues(6, 6, 3, 0, 0, 0);
	    fTtoTrues3var[1] = new fTtoTrues(6, 8, 3, 1, 0, 30);
	    fTtoTrues3var[2] = new fTtoTrues(8, 10, 3, 2, 30, 60);
	    fTtoTrues3var[3] = new fTtoTrues(10, 12, 3, 3, 60, 100);
	    
	    fTtoTrues3var[4] = new fTtoTrues(9, 9, 4, 0, 0, 0);
	    fTtoTrues3var[5] = new fTtoTrues(9, 12, 4, 1, 0, 30);
	    fTtoTrues3var[6] = new fTtoTrues(12, 15, 4, 2, 30, 60);
	    fTtoTrues3var[7] = new fTtoTrues(15, 18, 4, 3, 60, 100);
	    
	    fTtoTrues3var[8] = new fTtoTrues(12, 12, 5, 0, 0, 0);
	    fTtoTrues3var[9] = new fTtoTrues(12, 16, 5, 1, 0, 30);
	    fTtoTrues3var[10] = new fTtoTrues(16, 20, 5, 2, 30, 60);
	    fTtoTrues3var[11] = new fTtoTrues(20, 24, 5, 3, 60, 100);
	    
	    fTtoTrues3var[12] = new fTtoTrues(15, 15, 6, 0, 0, 0);
	    fTtoTrues3var[13] = new fTtoTrues(15, 20, 6, 1, 0, 30);
	    fTtoTrues3var[14] = new fTtoTrues(20, 25, 6, 2, 30, 60);
	    fTtoTrues3var[15] = new fTtoTrues(25, 30, 6, 3, 60, 100);	    
    }
    
	/// <summary>
	/// Resolves the criterion with GetCritMstFromCto using the same index rules, then hands it to
	/// crt with true and numvars; a null result is only logged, and no game starts.
	/// </summary>
	public void StartGameFromCtoIx(int ctoIx, int gradIx=-1, int cirIx=-1, int levIx=-1, int gamIx=-1, int numvars=-1) {
		CriterioMst cmst = GetCritMstFromCto(ctoIx, gradIx, cirIx, levIx, gamIx);
		if (cmst == null) {
			Debug.Log("Gamedefs >> StartGameFromCtoIx >> error  >> CriterioMst es nulo : " + ctoIx + "/" + gradIx + "/" + cirIx + "/" + levIx + "/" + gamIx);
		}
		else {
			crt.CreateGameFromCritMst(true, numvars, cmst);
		}
	}

	/// <summary>
	/// Same resolution as StartGameFromCtoIx, but passes the criterion to crt's repeated-results
	/// test instead of creating a game.
	/// </summary>
	public void TestGetResultsFromCtoIx(int ctoIx, int gradIx=-1, int cirIx=-1, int levIx=-1, int gamIx=-1, int numvars=-1) {
		CriterioMst cmst = GetCritMstFromCto(ctoIx, gradIx, cirIx, levIx, gamIx);
		if (cmst == null) {
			Debug.Log("Gamedefs >> StartGameFromCtoIx >> error  >> CriterioMst es nulo : " + ctoIx + "/" + gradIx + "/" + cirIx + "/" + levIx + "/" + gamIx);
		}
		else {
			crt.TestGetResultadosCritMstVeces(cmst);
		}
	}
	/// <summary>
	/// Variant for a criterion the caller already holds; null is only logged.
	/// </summary>
	public void TestGetResultsFromCritMst(CriterioMst critmst) {
		if (critmst == null) {
			Debug.Log("Gamedefs >> StartGameFromCtoIx >> error  >> CriterioMst es nulo : ");
		}
		else {
			crt.TestGetResultadosCritMstVeces(critmst);
		}
	}
	/// <summary>
	/// Starts a game from a criterion the caller already holds, passing numvars through; null is
	/// only logged.
	/// </summary>
	public void StartGameFromCritMst(CriterioMst critmst, int numvars=-1) {
		if (critmst == null) {
			Debug.Log("Gamedefs >> StartGameFromCtoIx >> error  >> CriterioMst es nulo : ");
		}
		else {
			crt.CreateGameFromCritMst(true, numvars, critmst);
		}
	}
	
	/// <summary>
	/// al poner un grado se ponen el criterio del circuito (Mast)
	/// al poner un circuito se ponen el criterio del nivel (último) (circle)
	/// al poner un nivel se ponen el criterio del último game (level level)
	/// al poner un game se pone el criterio de ese Game
	/// </summary>
	public CriterioMst GetCritMstFromCto(int ctoIx, int gradIx=-1, int cirIx=-1, int levIx=-1, int gamIx=-1) {
		// The walk stops at the first negative index and returns the critMst of the node reached;
		// any too-large index returns null. At round depth a negative gamIx also returns null,
		// unlike the other depths. Example: (1, 0) returns grade 0's critMst in circuit 1.
		// circuits must be non-null.
		if (ctoIx < 0 || ctoIx >= circuits.Length) return null;
		if (gradIx < 0) return circuits[ctoIx].critMst;
		if (gradIx >= circuits[ctoIx].grades.Length) return null;
		if (cirIx < 0) return circuits[ctoIx].grades[gradIx].critMst;
		if (cirIx >= circuits[ctoIx].grades[gradIx].circles.Length) return null;
		if (levIx < 0) return circuits[ctoIx].grades[gradIx].circles[cirIx].critMst;
		if (levIx >= circuits[ctoIx].grades[gradIx].circles[cirIx].levels.Length) return null;
		if (gamIx < 0 || gamIx >= circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios.Length)
			return null;
		return circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios[gamIx];
	}
	/// <summary>
	/// Same walk as GetCritMstFromCto, then picks criterio1v, 2v or 3v by nvar; an nvar outside 1–3
	/// returns null before any index is checked.
	/// </summary>
	public CriterioXVar GetXvarFromCto(int ctoIx, int gradIx=-1, int cirIx=-1, int levIx=-1, int gamIx=-1, int nvar=1) {
		if (nvar < 1 || nvar > 3) return null;
		if (ctoIx < 0 || ctoIx >= circuits.Length) return null;
		if (gradIx < 0) return nvar == 1 ? circuits[ctoIx].critMst.criterio1v : nvar == 2 ? circuits[ctoIx].critMst.criterio2v : circuits[ctoIx].critMst.criterio3v;
		if (gradIx >= circuits[ctoIx].grades.Length) return null;
		if (cirIx < 0) return nvar == 1 ? circuits[ctoIx].grades[gradIx].critMst.criterio1v : nvar == 2 ? circuits[ctoIx].grades[gradIx].critMst.criterio2v : circuits[ctoIx].grades[gradIx].critMst.criterio3v;
		if (cirIx >= circuits[ctoIx].grades[gradIx].circles.Length) return null;
		if (levIx < 0) return nvar == 1 ? circuits[ctoIx].grades[gradIx].circles[cirIx].critMst.criterio1v : nvar == 2 ? circuits[ctoIx].grades[gradIx].circles[cirIx].critMst.criterio2v : circuits[ctoIx].grades[gradIx].circles[cirIx].critMst.criterio3v;
		if (levIx >= circuits[ctoIx].grades[gradIx].circles[cirIx].levels.Length) return null;
		if (gamIx < 0 || gamIx >= circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios.Length)
			return null;
		return nvar == 1 ? circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios[gamIx].criterio1v : nvar == 2 ? circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios[gamIx].criterio2v : circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios[gamIx].criterio3v;
	}
	/// <summary>
	/// Null criterion or nvar outside 1–3 gives null; nvar 3 falls through to criterio3v.
	/// </summary>
	public CriterioXVar GetXvarFromCriterio(CriterioMst critmast, int nvar) {
		if (nvar < 1 || nvar > 3) return null;
		if (critmast == null) return null;
		
		if (nvar == 1) return critmast.criterio1v;
		if (nvar == 2) return critmast.criterio2v;
		return critmast.criterio3v;
	}
	
	/// <summary>
	/// Recalculates all three per-variable criteria of one CriterioMst; RecalcFactorPpal skips any
	/// that are null.
	/// </summary>
	public void RecalcAllFactorPpal(string qFactor, CriterioMst critmst) {
		RecalcFactorPpal(qFactor, critmst.criterio1v, critmst);
		RecalcFactorPpal(qFactor, critmst.criterio2v, critmst);
		RecalcFactorPpal(qFactor, critmst.criterio3v, critmst);
	}
	/// <summary>
	/// qFactor picks groups by exact string match: "TFP" runs trues, falses and props; "all" runs
	/// every group; "vars" also runs ivars; any other string matches at most one group or none. The
	/// order matters. Trues set dtMin/dtMax and falses set dFLmin/dFLmax, which props then read.
	/// The vars step sets varDef, varRobusta, varsPS and the incr values that CalcIvars copies.
	/// </summary>
	public void RecalcFactorPpal(string qFactor, CriterioXVar xvar, CriterioMst critmst) {
		if(xvar == null) return;
		
		int nvars = xvar.nvars;
		
		// An nvars outside 1–3 gets no trues update; the falses, props and vars steps below treat
		// any value other than 1 as the two-or-three-variable case.
		if(qFactor == "trues" || qFactor == "TFP" || qFactor == "all") {
			if (nvars == 1) CalcTrues1Vars(xvar);
			else if (nvars == 2) CalcTrues2Vars(xvar);
			else if (nvars == 3) CalcTrues3Vars(xvar);
		}
		
		if(qFactor == "falses" || qFactor == "TFP" || qFactor == "all") {
			if(nvars == 1) CalcFalses1Vars(xvar);
			else CalcFalses23Vars(xvar);
		}
		
		if(qFactor == "props" || qFactor == "TFP" || qFactor == "all") {
			if(nvars == 1) CalcProps1Vars(xvar);
			else CalcProps23Vars(xvar);
		}
		if(qFactor == "vars" || qFactor == "all") {
			if(nvars == 1) CalcVars1Vars(xvar);
			else CalcVars23Vars(xvar);
		} 
		if(qFactor == "pistas" || qFactor == "all") {
			CalcPistasVars(xvar);
		}
		if(qFactor == "logicas" || qFactor == "all") {
			CalcLogicVars(xvar);
		}
		if(qFactor == "repo" || qFactor == "all") {
			CalcReposVars(xvar);
		}
		if(qFactor == "game" || qFactor == "all") {
			CalcGamesVars(xvar);
		}
		
		// Runs last so that it reads the values CalcVars1Vars or CalcVars23Vars have just written.
		if(qFactor == "ivars" || qFactor == "vars" || qFactor == "all") {
			CalcIvars(xvar, critmst);
		}
		
	}
	
	/// <summary>
	/// Writes limits into the CriterioMst's per-variable slots: civ0 for one variable, civ1–civ2
	/// for two, civ3–civ5 for three. A slot whose bloqueda is true is left untouched. Each other
	/// slot gets defaults (up to 6 p elements and 4 c elements, df limits 99), and where its pDflt
	/// test holds it also takes varDef and varDtpc and gets df maximums of 0. Through
	/// RecalcFactorPpal with "vars", CalcVars23Vars has just set varsPS to 0, so pDflt then holds
	/// only when varRobusta is 2.
	/// </summary>
	public void CalcIvars(CriterioXVar xvar, CriterioMst critmst) {
		int nvars = xvar.nvars;
		if(nvars == 1) {
			CriterioIVar civ1 = critmst.civ0;
			if (!civ1.bloqueda) {
				civ1.enIds = "";
				civ1.noIds = "";
				civ1.varP_elemsMax = 6;
				civ1.varC_elemsMax = 4;
				civ1.p_elemsMin = 0; 
				civ1.p_elemsMax = 6;
				civ1.p_dtMin = 0; 
				civ1.p_dtMax = 6;
				civ1.p_dfMax = 99; 
				civ1.p_dFLogMax = 99;
				// The "*" marker is set only when varNonDF is true; in the one-variable case this
				// is decided without any pDflt test.
				civ1.p_eFmin = xvar.varNonDF ? "*" : "";

				civ1.c_elemsMin = 0; 
				civ1.c_elemsMax = 4;
				civ1.c_dtMin = 0; 
				civ1.c_dtMax = 6;
				civ1.c_dfMax = 99; 
				civ1.c_dFLogMax = 99;
				civ1.c_eFmin = xvar.varNonDF ? "*" : "";
			}
		}
		else if(nvars == 2) {
			CriterioIVar civ1 = critmst.civ1;
			CriterioIVar civ2 = critmst.civ2;
			if (!civ1.bloqueda) {
				civ1.enIds = "";
				civ1.noIds = "";
				civ1.incrEPmin = xvar.incrEPmin; 
				civ1.incrEPmax = xvar.incrEPmax;
				civ1.incrECmin = xvar.incrECmin; 
				civ1.incrECmax = xvar.incrECmax;
				civ1.varP_elemsMax = 6;
				civ1.varC_elemsMax = 4;

				civ1.p_elemsMin = 0; 
				civ1.p_elemsMax = 6;
				civ1.p_dtMin = 0; 
				civ1.p_dtMax = 6;
				civ1.p_dfMax = 99; 
				civ1.p_dFLogMax = 99;
				civ1.p_eFmin = "";

				civ1.c_elemsMin = 0; 
				civ1.c_elemsMax = 4;
				civ1.c_dtMin = 0; 
				civ1.c_dtMax = 6;
				civ1.c_dfMax = 99; 
				civ1.c_dFLogMax = 99;
				civ1.c_eFmin = "";
				civ1.deF = -1;
				civ1.dtpc = -1;

				// The first of two slots takes the xvar defaults when varRobusta is 2, or when it
				// is 1 and varsPS selects slot 1.
				bool pDflt = (xvar.varRobusta == 2) || (xvar.varRobusta == 1 && xvar.varsPS == 1);
				if(pDflt) {
					civ1.deF = xvar.varDef;
					civ1.dtpc = xvar.varDtpc;
					civ1.p_eFmin = xvar.varNonDF ? "*" : "";
					civ1.p_dfMax = 0;
					civ1.c_eFmin = xvar.varNonDF ? "*" : "";
					civ1.c_dfMax = 0;
				}
			}
			if (!civ2.bloqueda) {
				civ2.enIds = "";
				civ2.noIds = "";
				civ2.incrEPmin = xvar.incrEPmin; 
				civ2.incrEPmax = xvar.incrEPmax;
				civ2.incrECmin = xvar.incrECmin; 
				civ2.incrECmax = xvar.incrECmax;
				civ2.varP_elemsMax = 6;
				civ2.varC_elemsMax = 4;
				
				civ2.p_elemsMin = 0; 
				civ2.p_elemsMax = 6;
				civ2.p_dtMin = 0; 
				civ2.p_dtMax = 6;
				civ2.p_dfMax = 99; 
				civ2.p_dFLogMax = 99;
				civ2.p_eFmin = "";

				civ2.c_elemsMin = 0; 
				civ2.c_elemsMax = 4;
				civ2.c_dtMin = 0; 
				civ2.c_dtMax = 6;
				civ2.c_dfMax = 99; 
				civ2.c_dFLogMax = 99;
				civ2.c_eFmin = "";
				civ2.deF = -1;
				civ2.dtpc = -1;
				// The second slot takes the defaults when varRobusta is 2, or when it is 1 and
				// varsPS is 2.
				bool pDflt = (xvar.varRobusta == 2) || (xvar.varRobusta == 1 && xvar.varsPS == 2);
				if(pDflt) {
					civ2.deF = xvar.varDef;
					civ2.dtpc = xvar.varDtpc;
					civ2.p_eFmin = xvar.varNonDF ? "*" : "";
					civ2.p_dfMax = 0;
					civ2.c_eFmin = xvar.varNonDF ? "*" : "";
					civ2.c_dfMax = 0;
				}
			}
		}

		else if(nvars == 3) {
			CriterioIVar civ3 = critmst.civ3;
			CriterioIVar civ4 = critmst.civ4;
			CriterioIVar civ5 = critmst.civ5;
			if (!civ3.bloqueda) {
				civ3.enIds = "";
				civ3.noIds = "";
				civ3.incrEPmin = xvar.incrEPmin; 
				civ3.incrEPmax = xvar.incrEPmax;
				civ3.incrECmin = xvar.incrECmin; 
				civ3.incrECmax = xvar.incrECmax;
				civ3.varP_elemsMax = 6;
				civ3.varC_elemsMax = 4;
				
				civ3.p_elemsMin = 0; 
				civ3.p_elemsMax = 6;
				civ3.p_dtMin = 0; 
				civ3.p_dtMax = 6;
				civ3.p_dfMax = 99; 
				civ3.p_dFLogMax = 99;
				civ3.p_eFmin = "";
				
				civ3.c_elemsMin = 0; 
				civ3.c_elemsMax = 4;
				civ3.c_dtMin = 0; 
				civ3.c_dtMax = 6;
				civ3.c_dfMax = 99; 
				civ3.c_dFLogMax = 99;
				civ3.c_eFmin = "";
				civ3.deF = -1;
				civ3.dtpc = -1;

				// With three variables, each slot has its own varsPS set; with varRobusta 1, civ3
				// matches 2 or 3, civ4 matches 1, 3 or 4, and civ5 matches 2 or 4. Example: varsPS
				// 3 affects civ3 and civ4 but not civ5.
				bool pDflt = (xvar.varRobusta == 2 || (xvar.varRobusta == 1 && (xvar.varsPS == 2 || xvar.varsPS == 3)));
				if(pDflt) {
					civ3.deF = xvar.varDef;
					civ3.dtpc = xvar.varDtpc;
					civ3.p_eFmin = xvar.varNonDF ? "*" : "";
					civ3.p_dfMax = 0;
					civ3.c_eFmin = xvar.varNonDF ? "*" : "";
					civ3.c_dfMax = 0;
				}
			}
			if (!civ4.bloqueda) {
				civ4.enIds = "";
				civ4.noIds = "";
				civ4.incrEPmin = xvar.incrEPmin; 
				civ4.incrEPmax = xvar.incrEPmax;
				civ4.incrECmin = xvar.incrECmin; 
				civ4.incrECmax = xvar.incrECmax;
				civ4.varP_elemsMax = 6;
				civ4.varC_elemsMax = 4;
				
				civ4.p_elemsMin = 0; 
				civ4.p_elemsMax = 6;
				civ4.p_dtMin = 0; 
				civ4.p_dtMax = 6;
				civ4.p_dfMax = 99; 
				civ4.p_dFLogMax = 99;
				civ4.p_eFmin = "";

				civ4.c_elemsMin = 0; 
				civ4.c_elemsMax = 4;
				civ4.c_dtMin = 0; 
				civ4.c_dtMax = 6;
				civ4.c_dfMax = 99; 
				civ4.c_dFLogMax = 99;
				civ4.c_eFmin = "";
				civ4.deF = -1;
				civ4.dtpc = -1;

				// civ4 takes the defaults for varsPS 1, 3 or 4 when varRobusta is 1.
				bool pDflt = (xvar.varRobusta == 2 || (xvar.varRobusta == 1 && (xvar.varsPS == 1 || xvar.varsPS == 3 || xvar.varsPS == 4)));
					   
				if(pDflt) {
					civ4.deF = xvar.varDef;
					civ4.dtpc = xvar.varDtpc;
					civ4.p_eFmin = xvar.varNonDF ? "*" : "";
					civ4.p_dfMax = 0;
					civ4.c_eFmin = xvar.varNonDF ? "*" : "";
					civ4.c_dfMax = 0;
				}
			}
			if (!civ5.bloqueda) {
				civ5.enIds = "";
				civ5.noIds = "";
				civ5.incrEPmin = xvar.incrEPmin; 
				civ5.incrEPmax = xvar.incrEPmax;
				civ5.incrECmin = xvar.incrECmin; 
				civ5.incrECmax = xvar.incrECmax;
				civ5.varP_elemsMax = 6;
				civ5.varC_elemsMax = 4;
				
				civ5.p_elemsMin = 0; 
				civ5.p_elemsMax = 6;
				civ5.p_dtMin = 0; 
				civ5.p_dtMax = 6;
				civ5.p_dfMax = 99; 
				civ5.p_dFLogMax = 99;
				civ5.p_eFmin = "";
				
				civ5.c_elemsMin = 0; 
				civ5.c_elemsMax = 4;
				civ5.c_dtMin = 0; 
				civ5.c_dtMax = 6;
				civ5.c_dfMax = 99; 
				civ5.c_dFLogMax = 99;
				civ5.c_eFmin = "";
				civ5.deF = -1;
				civ5.dtpc = -1;

				// civ5 takes the defaults for varsPS 2 or 4 when varRobusta is 1.
				bool pDflt = (xvar.varRobusta == 2 || (xvar.varRobusta == 1 && (xvar.varsPS == 2 || xvar.varsPS == 4)));
					   
				if(pDflt) {
					civ5.deF = xvar.varDef;
					civ5.dtpc = xvar.varDtpc;
					civ5.p_eFmin = xvar.varNonDF ? "*" : "";
					civ5.p_dfMax = 0;
					civ5.c_eFmin = xvar.varNonDF ? "*" : "";
					civ5.c_dfMax = 0;
				}
			}
		}
		
	}
	
	public void CalcGamesVars(CriterioXVar xvar) {
	
	}

	/// <summary>
	/// When bloqueoRepo is set, nothing changes; otherwise the simple/double tags return to
	/// sencillas/dobles and all three repo ids return to 0.
	/// </summary>
	public void CalcReposVars(CriterioXVar xvar) {
		if(xvar.bloqueoRepo) {
			return;
		}
		xvar.tagS = GameReposTag.sencillas;
		xvar.tagD = GameReposTag.dobles;
		xvar.repoid1 = 0;
		xvar.repoid2 = 0;
		xvar.repoid3 = 0;
	}

	/// <summary>
	/// pmid is the integer midpoint of fdf_PSTmin and fdf_PSTmax, so it truncates. Example: 45 and
	/// 50 give 47.
	/// </summary>
	public void CalcLogicVars(CriterioXVar xvar) {
		int pmin = xvar.fdf_PSTmin;
		int pmax = xvar.fdf_PSTmax;
		int pmid = (pmin+pmax)/2;
		
		xvar.factorSinPi = pmid;
		
		// Three bands pick the factorPistas trio, and each trio sums to 100 (30+10+60, 20+20+60,
		// 10+40+50). Example: PST 20–50 gives pmid 35, so the first band applies, and
		// allowPistas1x1Trues below becomes 65.
		if(pmid < 40) { //fácil
			xvar.factorPistas1x1 = 30;// si aparece la pista; juegos max con 1x3k??????
			xvar.factorPistas1x3 = 10;
			xvar.factorPistas1x2 = 60;
		} else if(pmid < 80) {//medio
			xvar.factorPistas1x1 = 20;// si aparece la pista; juegos max con 1x1k??????
			xvar.factorPistas1x3 = 20;
			xvar.factorPistas1x2 = 60;
		} else {//difícil
			xvar.factorPistas1x1 = 10;// si aparece la pista; juegos max con 1x3k??????
			xvar.factorPistas1x3 = 40;
			xvar.factorPistas1x2 = 50;
		}
		// si aparece la pista
		xvar.allowPistas1x1Trues = 100 - pmid;//+-2
		// The remaining fields are either pmid or 100 - pmid, so they move in opposite directions
		// as the midpoint rises.
		xvar.allowPistas1x31T2F= pmid; 
		
		//si no aparece la pista
		xvar.factorStart2Props = 100 - pmid;
		xvar.allowStartTrues = 100 - pmid;
		
		// Fixed at -1 regardless of the percentages.
		xvar.factorNumPistasEfs = -1;

		xvar.factorEfToDFL = pmid; //si hay 1 efg
		xvar.factorLinfoDoble = pmid;
	}
	/// <summary>
	/// pmid is the truncated midpoint of fdf_VPSmin and fdf_VPSmax. Min/max pairs derived from both
	/// ends are swapped when needed so that Min never exceeds Max.
	/// </summary>
	public void CalcPistasVars(CriterioXVar xvar) {
		int pdFmin = xvar.fdf_VPSmin;
		int pdmax = xvar.fdf_VPSmax;
		int pmid = (pdFmin+pdmax)/2;
		
		// posibilidades de aparecer dudas multiglóbulos para una regla concreta
		xvar.dtomxDD = SeleccDtoM.normal;
		xvar.dtomxNoDD = SeleccDtoM.normal;
		
		// posibilidades de que aparecen VP's fijos(0) uniformes (1) totales (2);
		xvar.vpFijosMin = pdFmin < 35 ? 2 : (pdFmin < 75 ? 1 : 0);
		// Below 35 maps to 2, below 75 to 1, otherwise 0. A higher percentage gives a lower value,
		// so the swap below usually fires. Example: VPS 20–80 gives 2 and 0, which are stored as
		// 0..2.
		xvar.vpFijosMax = pdmax < 35 ? 2 : (pdmax < 75 ? 1 : 0);
		// Swaps the pair so vpFijosMin never exceeds vpFijosMax.
		if(xvar.vpFijosMax < xvar.vpFijosMin) {
			int k = xvar.vpFijosMax;
			xvar.vpFijosMax = xvar.vpFijosMin;
			xvar.vpFijosMin = k;
		}
		
		// posibilidades VP en L
		xvar.vpfactorLmin = 100 - pdFmin;
		// Inverted percentages: VPS 20–80 gives 80 and 20, which the swap below stores as 20..80.
		xvar.vpfactorLmax = 100 - pdmax;
		if(xvar.vpfactorLmax < xvar.vpfactorLmin) {
			int k = xvar.vpfactorLmax;
			xvar.vpfactorLmax = xvar.vpfactorLmin;
			xvar.vpfactorLmin = k;
		}
		
		//posibilidad de omitir pistas adicionales de elementos duplicados
		xvar.vsMinOmitDuplas = pdFmin;
		// This pair, and the vsfactorX and vsfactorL pairs, copy the inputs without a swap, so
		// they stay ordered only if fdf_VPSmin ≤ fdf_VPSmax.
		xvar.vsMaxOmitDuplas = pdmax;
		
		//posibilidades de pistas en filas (0 filas sin pista; 100 filas con pista)
		xvar.vsfactorFmin = 100-pdFmin;
		xvar.vsfactorFmax = 100-pdmax;
		if(xvar.vsfactorFmax < xvar.vsfactorFmin) {
			int k = xvar.vsfactorFmax;
			xvar.vsfactorFmax = xvar.vsfactorFmin;
			xvar.vsfactorFmin = k;
		}

		//estás con posibilidad de omitir para la generación de pistas siguientes.
		xvar.vsfactorXmin = pdFmin;
		xvar.vsfactorXmax = pdmax;

		//en caso de que estén posibilidad de columnas en falta (solución ciega)
		xvar.vsfactorLmin = pdFmin;
		xvar.vsfactorLmax = pdmax;
		
		// algoritmo generador de pistas
				
		//posibilidad de utilizar una dupla verdadera asociada a una linfo. Ej: la pista Boo y la dupla O
		xvar.AllowDuplaTrueSiLinfo = 100-pmid; // es aplicable a VPs o a pistas primarias ??? o a ambos
		
		//posibilidad de utilizar dos combinaciones coincidentes como pista.Ej: GR Y GR de referente
		xvar.AllowCCtrues = pmid;
		
		//posibilidad de usar una ccombinación coincidente como linfo
		xvar.ConvertCCtoLinfo = pmid;

		//posibilidad de convertir una L en un trío de CCs (en la 1ª fila);
		xvar.AllowLinfo3cc = pmid;
		
		//posibilidad de convertir una X en 2 CCs
		xvar.AllowXinfo2cc = pmid;
	}
	/// <summary>
	/// pmid is the truncated midpoint of fdf_VRmin and fdf_VRmax. varDef falls in bands: below 30
	/// gives 3, below 60 gives 2, below 90 gives 1, otherwise 0. varDtpc is 1 below 70, and
	/// varNonDF is true below 80. varRobusta is fixed at 0 here.
	/// </summary>
	public void CalcVars1Vars(CriterioXVar xvar) {
		
		// Example: VR 40–60 gives pmid 50, so varDef 2, varDtpc 1 and varNonDF true.
		int pmid = (xvar.fdf_VRmin + xvar.fdf_VRmax) / 2;
		
		// posibilidad de que aparezcan reglas que sólo pueden colocar por deducción NIE
		xvar.varRobusta = 0;// no hay reglas robustas en 1var
		
		// posibilidad de que sea Ayuda en la DEFinición o en l DuDa
		xvar.varDef = pmid < 30 ? 3 : (pmid < 60 ? 2 : (pmid < 90 ? 1 : 0));
		
		// posibilidad de pista de P en la duda???????
		xvar.varDtpc = pmid < 70 ? 1 : 0;
		
		// posibilidad de que aparezcan reglas no df que en su aplicación son útiles en df
		xvar.varNonDF = pmid < 80;
		
		// cuanto se incrementa la prob cuando se empieza desde una P que no es el TT
		xvar.incrEPmin = Mathf.FloorToInt(xvar.fdf_VRmin/10);
		// The integer value is floor(percentage / 10). Example: fdf_VRmin 45 gives incrEPmin 4.
		xvar.incrEPmax = Mathf.FloorToInt(xvar.fdf_VRmax/10);
		
		// cuanto se incrementa la prob cuando se empieza desde una C que no es la P0
		xvar.incrECmin = Mathf.FloorToInt(0.4f * xvar.fdf_VRmin/10);//%60 para la P
		// 0.4f is applied first, so this is float arithmetic: fdf_VRmin 45 gives floor(1.8) = 1.
		xvar.incrECmax = Mathf.FloorToInt(0.4f * xvar.fdf_VRmax/10);
	}

	/// <summary>
	/// Same bands and incr formulas as the one-variable case. It adds varRobusta (below 50 gives 2,
	/// below 90 gives 1, otherwise 0) and resets varsPS to 0 and ForceLineal to false, which
	/// narrows CalcIvars' per-slot defaults to the varRobusta == 2 case.
	/// </summary>
	public void CalcVars23Vars(CriterioXVar xvar) {
		
		//posibilidad de que aparezcan reglas no resolubles con V0 inteligente o con reglas no determinísticas	
		int pmid = (xvar.fdf_VRmin + xvar.fdf_VRmax) / 2;
		// Example: pmid 70 gives varRobusta 1, which with varsPS just set to 0 matches no slot in
		// CalcIvars.
		xvar.varRobusta = pmid < 50 ? 2 : (pmid < 90 ? 1 : 0);
		
		// posibilidad de que sea Ayuda en la DEFinición o en l DuDa
		xvar.varDef = pmid < 30 ? 3 : (pmid < 60 ? 2 : (pmid < 90 ? 1 : 0));
		
		// posibilidad de pista d P en la duda???????
		xvar.varDtpc = pmid < 70 ? 1 : 0;
		
		// posibilidad de que aparezcan reglas no df que en su aplicación son útiles en df
		xvar.varNonDF = pmid < 80;


		// de que V sea sensible a la P o la C
		xvar.varsPS = 0;
		xvar.ForceLineal= false;
		
		// cuanto se incrementa la probab cuando se empieza desde una P que no es el TT
		xvar.incrEPmin = Mathf.FloorToInt(xvar.fdf_VRmin/10);
		xvar.incrEPmax = Mathf.FloorToInt(xvar.fdf_VRmax/10);
		
		// cuanto se incrementa la prob cuando se empieza desde una C que no es la P0
		xvar.incrECmin = Mathf.FloorToInt(0.4f * xvar.fdf_VRmin/10);//%60 para la P
		xvar.incrECmax = Mathf.FloorToInt(0.4f * xvar.fdf_VRmax/10);
	}
	
	/// <summary>
	/// pmid is the truncated midpoint of fdf_PPmin and fdf_PPmax. factorPasos runs from 300 at pmid
	/// 0 down to 100 at pmid 100 (200 at pmid 50) and is a percentage divisor for the pasos counts
	/// below. factorTF is 100 - pmid.
	/// </summary>
	public void CalcProps1Vars(CriterioXVar xvar) {
		int pmid = (xvar.fdf_PPmax + xvar.fdf_PPmin) / 2;
		
		// num de resultados interpasos por cada paso
		xvar.factorPasos = 300 - Mathf.FloorToInt(200 * pmid/100f); // en pasos de 1 de desde valor x1.0 a valor x3.0
		// Keeps the divisor at 100 or more, so pasos never exceeds props when pmid is above 100.
		if(xvar.factorPasos < 100) xvar.factorPasos = 100;
		
		// factor T/F de partida (0/100)
		xvar.factorTF = 100 - pmid; // 0/100

		// implicaciones de las pasos 1M intepasos en el num de props trás eliminar duplicados (1M: cuando hay > de 1M claves, se dejan en 1M)
		xvar.filtaXpasos = false;
		
		// implicaciones de filtaLaspasos vs numero de base vs, num de adics que aparezcan
		xvar.filtrarXadic = false;
		//temporales para el cálculo de los params que siguen)
		int factAdics = Mathf.FloorToInt(pmid/10f);
		// factAdics is capped at 5 before the three mins, so propsAdicMin tops out at 5,
		// propsExtraMin at 3 and propsXXextra at 4. Example: pmid 40 gives 4, 3 and 4.
		if(factAdics > 5) factAdics = 5;
		
		// mínimo num de adics que puede aparecer, (0/5) independiente de base y factAdics
		xvar.propsAdicMin = factAdics > 5 ? 5 : factAdics;
		
		// mínimo num de extras que puede aparecer, (0/3) independiente de base y factAdics
		xvar.propsExtraMin = factAdics > 3 ? 3 : factAdics;
		
		// mínimo num de adics que puede aparecer, (0/4) independiente de base y factAdics
		xvar.propsXXextra = factAdics > 4 ? 4 : factAdics;
		
		// el número mínimo de base , a oartir del cual se generarán los numeros de pasos mínimos y máximos
		xvar.propsMin = Mathf.FloorToInt(xvar.dtMin * (1 + xvar.dFLmin / 100.0f));//num mínimo de props 
		// Reads dtMin/dtMax from CalcTruesFromDDV and dFLmin/dFLmax from the falses step, so both
		// must already have run. Example: dtMin 6 and dFLmin 50 give floor(6 × 1.5) = 9; propsMax
		// is capped at 20.
		xvar.propsMax = Mathf.FloorToInt(xvar.dtMax * (1 + xvar.dFLmax / 100.0f));
		if(xvar.propsMax > 20) xvar.propsMax = 20;
		
		// Example: propsMin 9 with factorPasos 200 gives floor(4.5) = 4; both pasos values are
		// then clamped to 2–8.
		xvar.pasosMin = Mathf.FloorToInt(xvar.propsMin / (xvar.factorPasos / 100.0f));///numero de elementos mínimo en un paso
		if(xvar.pasosMin < 2) xvar.pasosMin = 2;//asegurarse de que al menos sean 2
		if(xvar.pasosMin > 8) xvar.pasosMin = 8;//por si las flais y no tiene mucho sentido pasar de X
		xvar.pasosMax = Mathf.FloorToInt(xvar.propsMax / (xvar.factorPasos / 100.0f));
		if(xvar.pasosMax > 8) xvar.pasosMax = 8;
		if(xvar.pasosMax < 2) xvar.pasosMax = 2;
		
	}
	/// <summary>
	/// Same derivation as CalcProps1Vars, with a propsMax cap of 30 for two variables and 40 for
	/// three, and pasos clamped to 3–12. factorTF, filtaXpasos and filtrarXadic are not touched
	/// here.
	/// </summary>
	public void CalcProps23Vars(CriterioXVar xvar) {
		int pmid = (xvar.fdf_PPmax + xvar.fdf_PPmin) / 2;
		float oonda = pmid/100.0f;

		// Example: pmid 50 gives 300 - floor(100) = 200, meaning each paso holds about twice the
		// props.
		xvar.factorPasos = 300 - Mathf.FloorToInt(200 *oonda); // en pasos de 1 de desde valor x1.0 a valor x3.0
		if(xvar.factorPasos < 100) xvar.factorPasos = 100;
		
		int factAdics = Mathf.FloorToInt(pmid/10f);
		if(factAdics > 5) factAdics = 5;
		xvar.propsAdicMin = factAdics > 5 ? 5 : factAdics;
		xvar.propsExtraMin = factAdics > 3 ? 3 : factAdics;
		xvar.propsXXextra = factAdics > 4 ? 4 : factAdics;
		
		// el número mínimo de base , a partir del cual se generarán los numeros de pasos mínimos y máximos
		xvar.propsMin = Mathf.FloorToInt(xvar.dtMin * (1 + xvar.dFLmin / 100.0f));//num mínimo de props 
		xvar.propsMax = Mathf.FloorToInt(xvar.dtMax * (1 + xvar.dFLmax / 100.0f));
		if(xvar.nvars == 2 && xvar.propsMax > 30) xvar.propsMax = 30;
		if(xvar.nvars == 3 && xvar.propsMax > 40) xvar.propsMax = 40;
		
		// Example: propsMin 14 with factorPasos 200 gives 7, which is inside the 3–12 clamp.
		xvar.pasosMin = Mathf.FloorToInt(xvar.propsMin / (xvar.factorPasos / 100.0f));
		if(xvar.pasosMin < 3) xvar.pasosMin = 3;
		if(xvar.pasosMin > 12) xvar.pasosMin = 12;//por si las flais y no tiene mucho sentido pasar de X
		xvar.pasosMax = Mathf.FloorToInt(xvar.propsMax / (xvar.factorPasos / 100.0f));
		if(xvar.pasosMax > 12) xvar.pasosMax = 12;
		if(xvar.pasosMax < 3) xvar.pasosMax = 3;
	}
	
	/// <summary>
	/// Copies the DF percentages straight into dFLmin/dFLmax, which CalcProps1Vars then reads. It
	/// fixes dfMin 99, dfLogMin 0 and dFLogMax 99, and sets allowAddEf to 100 - fdf_DFmin.
	/// </summary>
	public void CalcFalses1Vars(CriterioXVar xvar) {
		// These two values feed the props multiplier (1 + dFL/100), so DF 0–50 raises the props
		// range by up to half.
		xvar.dFLmin = xvar.fdf_DFmin;
		xvar.dFLmax = xvar.fdf_DFmax;
		// These three fixed values are set only in the one-variable case; CalcFalses23Vars leaves
		// them unchanged.
		xvar.dfMin = 99;
		xvar.dfLogMin = 0;
		xvar.dFLogMax = 99;
		// posibilidades de que existan EFs//no debería decaer a 0 hasta 10
		xvar.allowAddEf = 100 - xvar.fdf_DFmin;

		//posibilidad de que exista C = 0 (si V no puede ser C = 0 utilizar DF=0)
		xvar.allowElimDf = xvar.fdf_DFmin < 51 ? 1 : 0;
	}

	/// <summary>
	/// Like CalcFalses1Vars, but allowElimDf is always 1 and dfMin, dfLogMin and dFLogMax are left
	/// as they were.
	/// </summary>
	public void CalcFalses23Vars(CriterioXVar xvar) {
		// Read by CalcProps23Vars as the dFLmin/dFLmax multiplier.
		xvar.dFLmin = xvar.fdf_DFmin;
		xvar.dFLmax = xvar.fdf_DFmax;
		
		// posibilidades de que existan EFs//no debería decaer a 0 hasta 10
		xvar.allowAddEf = 100 - xvar.fdf_DFmin;

		//posibilidad de que exista C = 0 (si V no puede ser C = 0 utilizar DF=0)
		xvar.allowElimDf =  1;
	}
	
	/// <summary>
	/// Maps the fdf_DT percentages to digit counts, looks up matching rows in fTtoTrues1var, and
	/// copies digits, varSD and dtom from them before deriving dtMin/dtMax.
	/// </summary>
	public void CalcTrues1Vars(CriterioXVar xvar) {
		if(xvar == null) return;
		
		// calcula el número mínimo de Digits que tendrá la colección que se genere en 1var, y el máximo
		// basándose en los factores de grado en el criterio building
		int imin = 2 + Mathf.FloorToInt(8 * xvar.fdf_DTmin / 100.0f);//factor dt min de 2 a 10, 8 incrementos
		// Example: fdf_DTmin 50 gives 2 + floor(4.0) = 6; the bounds then clamp to 2–10 and are
		// swapped if reversed.
		int imax = 2 + Mathf.FloorToInt(8 * xvar.fdf_DTmax / 100.0f);
		
		// The clamps cover percentages outside 0–100, and the swap keeps imin ≤ imax.
		if(imin < 2) imin = 2;
		if(imin > 10) imin = 10;
		if(imax < 2) imax = 2;
		if(imax > 10) imax = 10;

		if(imin > imax) {
			int k = imax;
			imax = imin;
			imin = k;
		}
		
		//busca el imin la posición en la tabla en la que se cumple (imin <= max && imin >= min)
		List<int> lst = new List<int>();
		// Collects every row whose range contains imin; the minimum side takes the first match and
		// the maximum side takes the last, so an overlap resolves low for the minimum and high for
		// the maximum.
		for (int i = 0; i < 12; ++i)
			if (imin <= fTtoTrues1var[i].imax && imin >= fTtoTrues1var[i].imin)
				lst.Add(i);
		
		// If no row contains the value, row 0 is used.
		fTtoTrues miids = lst.Count > 0 ? fTtoTrues1var[lst[0]] : fTtoTrues1var[0];
		lst = new List<int>();
		for (int i = 0; i < 12; ++i)
			if (imax <= fTtoTrues1var[i].imax && imax >= fTtoTrues1var[i].imin)
				lst.Add(i);
		
		// Last matching row for imax, or row 0 when there is no match.
		fTtoTrues miids1 = lst.Count > 0 ? fTtoTrues1var[lst[lst.Count - 1]] : fTtoTrues1var[0];
		xvar.digitsMin = miids.idgts;
		xvar.digitsMax = miids1.idgts;

		xvar.varSDmin = miids.tipovar;
		xvar.varSDmax = miids1.tipovar;

		xvar.dtomMin = miids.idtommin;
		xvar.dtomMax = miids1.idtommax;
		
		// An out-of-range dtomMin becomes a random integer 0–99, because Random.Range(int, int)
		// excludes its upper bound.
		if(xvar.dtomMin < 0 || xvar.dtomMin > 100) {
			xvar.dtomMin = UnityEngine.Random.Range(0, 100);
		}
		// An invalid dtomMax, or one below dtomMin, becomes a random integer from dtomMin to 100,
		// so the pair ends ordered.
		if(xvar.dtomMax < 0 || xvar.dtomMax > 100 || xvar.dtomMax < xvar.dtomMin) {
			xvar.dtomMax = UnityEngine.Random.Range(xvar.dtomMin, 101);
		}
		
		// Turns the chosen digit counts, varSD codes and dtom percentages into dtMin/dtMax.
		CalcTruesFromDDV(xvar);
	}

	/// <summary>
	/// Same procedure as the one-variable case, over fTtoTrues2var, with digit bounds 4–20.
	/// </summary>
	public void CalcTrues2Vars(CriterioXVar xvar) {
		if(xvar == null) return;
		
		// calcula el número mínimo de Digits que tendrá la colección que se genere en 1var, y el máximo
		// basándose en los factores de grado en el criterio building
		int imin = 4 + Mathf.FloorToInt(16 * xvar.fdf_DTmin / 100.0f);//factor dt min de 4 a 20, 16 incrementos
		// Example: fdf_DTmax 75 gives 4 + floor(12.0) = 16.
		int imax = 4 + Mathf.FloorToInt(16 *  xvar.fdf_DTmax / 100.0f);
		
		if(imin < 4) imin = 4;
		if(imin > 20) imin = 20;
		if(imax < 4) imax = 4;
		if(imax > 20) imax = 20;

		if(imin > imax) {
			int k = imax;
			imax = imin;
			imin = k;
		}
		
		//busca el imin la posición en la tabla en la que se cumple (imin <= max && imin >= min)
		List<int> lst = new List<int>();
		// The scan assumes the table has at least 12 rows.
		for (int i = 0; i < 12; ++i)
			if (imin <= fTtoTrues2var[i].imax && imin >= fTtoTrues2var[i].imin)
				lst.Add(i);
		
		fTtoTrues miids = lst.Count > 0 ? fTtoTrues2var[lst[0]] : fTtoTrues2var[0];
		lst = new List<int>();
		for (int i = 0; i < 12; ++i)
			if (imax <= fTtoTrues2var[i].imax && imax >= fTtoTrues2var[i].imin)
				lst.Add(i);

		fTtoTrues miids1 = lst.Count > 0 ? fTtoTrues2var[lst[lst.Count - 1]] : fTtoTrues2var[0];
		xvar.digitsMin = miids.idgts;
		xvar.digitsMax = miids1.idgts;
		
		xvar.varSDmin = miids.tipovar;
		xvar.varSDmax = miids1.tipovar;
		
		xvar.dtomMin = miids.idtommin;
		xvar.dtomMax = miids1.idtommax;
		
		if(xvar.dtomMin < 0 || xvar.dtomMin > 100) {
			xvar.dtomMin = UnityEngine.Random.Range(0, 100);
		}
		if(xvar.dtomMax < 0 || xvar.dtomMax > 100 || xvar.dtomMax < xvar.dtomMin) {
			xvar.dtomMax = UnityEngine.Random.Range(xvar.dtomMin, 101);
		}

		CalcTruesFromDDV(xvar);
	}
	
	/// <summary>
	/// Same procedure over fTtoTrues3var's 16 rows, with digit bounds 6–30.
	/// </summary>
	public void CalcTrues3Vars(CriterioXVar xvar) {
		if(xvar == null) return;
		
		// calcula el número mínimo de Digits que tendrá la colección que se genere en 1var, y el máximo
		// basándose en los factores de grado en el criterio building
		int imin = 6 + Mathf.FloorToInt(24 * xvar.fdf_DTmin / 100.0f);//factor dt min de 6 a 30, 24 incrementos
		// Example: fdf_DTmin 50 gives 6 + 12 = 18.
		int imax = 6 + Mathf.FloorToInt(24 * xvar.fdf_DTmax / 100.0f);
		
		if(imin < 6) imin = 6;
		if(imin > 30) imin = 30;
		if(imax < 6) imax = 6;
		if(imax > 30) imax = 30;

		if(imin > imax) {
			int k = imax;
			imax = imin;
			imin = k;
		}
		
		//busca el imin la posición en la tabla en la que se cumple (imin <= max && imin >= min)
		List<int> lst = new List<int>();
		// The scan assumes 16 rows, as InicArraysFttoT builds them.
		for (int i = 0; i < 16; ++i)
			if (imin <= fTtoTrues3var[i].imax && imin >= fTtoTrues3var[i].imin)
				lst.Add(i);
		
		fTtoTrues miids = lst.Count > 0 ? fTtoTrues3var[lst[0]] : fTtoTrues3var[0];
		lst = new List<int>();
		for (int i = 0; i < 16; ++i)
			if (imax <= fTtoTrues3var[i].imax && imax >= fTtoTrues3var[i].imin)
				lst.Add(i);

		fTtoTrues miids1 = lst.Count > 0 ? fTtoTrues3var[lst[lst.Count - 1]] : fTtoTrues3var[0];
		xvar.digitsMin = miids.idgts;
		xvar.digitsMax = miids1.idgts;
		
		xvar.varSDmin = miids.tipovar;
		xvar.varSDmax = miids1.tipovar;

		xvar.dtomMin = miids.idtommin;
		xvar.dtomMax = miids1.idtommax;
		
		if(xvar.dtomMin < 0 || xvar.dtomMin > 100) {
			xvar.dtomMin = UnityEngine.Random.Range(0, 100);
		}
		if(xvar.dtomMax < 0 || xvar.dtomMax > 100 || xvar.dtomMax < xvar.dtomMin) {
			xvar.dtomMax = UnityEngine.Random.Range(xvar.dtomMin, 101);
		}

		CalcTruesFromDDV(xvar);
	}

	/// <summary>
	/// With F = digits - 1 and D = F + floor(F × dtom/100), varSD sets how many of the variables
	/// use D instead of F. An unlisted varSD code leaves that bound unchanged, and an nvars outside
	/// 1–3 changes nothing.
	/// </summary>
	public void CalcTruesFromDDV(CriterioXVar xvar) {
		if (xvar == null) return;
		
		int nvars = xvar.nvars;
		int imin = xvar.digitsMin; 
		int imax = xvar.digitsMax; 

		float dtMinIncr = xvar.dtomMin / 100.0f;
		float dtMaxIncr = xvar.dtomMax / 100.0f;
		// Example: digitsMin 5 and dtomMin 50 give F = 4 and D = 4 + 2 = 6.
		int FdigitEnDigitosMin = imin - 1;
		// The float multiply is floored, so small dtom values can add nothing. Example: F 4 at 20%
		// gives floor(0.8) = 0.
		int DincrMIn = FdigitEnDigitosMin + Mathf.FloorToInt(FdigitEnDigitosMin * 1.0f *dtMinIncr);
		int FdigitEnDigitosMax = imax - 1;
		int DincrMax = FdigitEnDigitosMax + Mathf.FloorToInt(FdigitEnDigitosMax * 1.0f *dtMaxIncr);
		
		// With one variable, any non-zero varSD selects D.
		if (nvars == 1) { 
			xvar.dtMin = xvar.varSDmin == 0 ? FdigitEnDigitosMin : DincrMIn; 
			xvar.dtMax = xvar.varSDmax == 0 ? FdigitEnDigitosMax : DincrMax;
		}
		else if (nvars == 2) {
			// Two variables: code 0 gives 2F, 1 gives F+D, 2 gives 2D. Example: F 4, D 6 and code
			// 1 give dtMin 10.
			if (xvar.varSDmin == 0) xvar.dtMin = 2 * FdigitEnDigitosMin;
			else if (xvar.varSDmin == 1) xvar.dtMin = FdigitEnDigitosMin + DincrMIn;
			else if(xvar.varSDmin == 2) xvar.dtMin = 2 * DincrMIn;
			 
			if (xvar.varSDmax == 0) xvar.dtMax = 2 * FdigitEnDigitosMax; 
			else if (xvar.varSDmax == 1) xvar.dtMax = FdigitEnDigitosMax + DincrMax;
			else if(xvar.varSDmax == 2) xvar.dtMax = 2 * DincrMax;
		}
		else if (nvars == 3) {
			// Three variables: codes 0–3 swap in D for 0 to 3 of the F terms. Example: F 4, D 6
			// and code 2 give 2×6 + 4 = 16.
			if (xvar.varSDmin == 0) xvar.dtMin = 3 * FdigitEnDigitosMin; 
			else if (xvar.varSDmin == 1) xvar.dtMin = 2 * FdigitEnDigitosMin + DincrMIn; 
			else if (xvar.varSDmin == 2) xvar.dtMin = 2 * DincrMIn + FdigitEnDigitosMin; 
			else if(xvar.varSDmin == 3) xvar.dtMin = 3 * DincrMIn;
			
			if (xvar.varSDmax == 0) xvar.dtMax = 3 * FdigitEnDigitosMax;
			else if (xvar.varSDmax == 1) xvar.dtMax = 2 * FdigitEnDigitosMax + DincrMax;
			else if (xvar.varSDmax == 2) xvar.dtMax = 2 * DincrMax + FdigitEnDigitosMax;
			else if(xvar.varSDmax == 3) xvar.dtMax = 3 * DincrMax;
		}
	}
	/// <summary>
	/// Maps a code to up to three SeleccVar values: codes 0–1 set one slot, 2–5 set two, and 6–13
	/// set three. All slots start as simple, so unset slots and unknown codes leave simple values.
	/// </summary>
	private void SDToVars(int tipovars, ref SeleccVar tv1, ref SeleccVar tv2, ref SeleccVar tv3) {
		tv1 = SeleccVar.simple;
		tv2 = SeleccVar.simple;
		tv3 = SeleccVar.simple;
		
		// Codes 0, 2 and 6 produce the same all-simple result.
		if (tipovars == 0) { tv1 = SeleccVar.simple; }
		else if (tipovars == 1) { tv1 = SeleccVar.doble; }
		else if (tipovars == 2) { tv1 = SeleccVar.simple; tv2 = SeleccVar.simple; }
		else if (tipovars == 3) { tv1 = SeleccVar.simple; tv2 = SeleccVar.doble; } 
		else if (tipovars == 4) { tv1 = SeleccVar.doble; tv2 = SeleccVar.simple; }
		else if (tipovars == 5) { tv1 = SeleccVar.doble; tv2 = SeleccVar.doble; }
		else if (tipovars == 6) { tv1 = SeleccVar.simple; tv2 = SeleccVar.simple; tv3 = SeleccVar.simple; }
		else if (tipovars == 7) { tv1 = SeleccVar.simple; tv2 = SeleccVar.simple; tv3 = SeleccVar.doble; }
		else if (tipovars == 8) { tv1 = SeleccVar.simple; tv2 = SeleccVar.doble; tv3 = SeleccVar.simple; }
		else if (tipovars == 9) { tv1 = SeleccVar.doble; tv2 = SeleccVar.simple; tv3 = SeleccVar.simple; }
		else if (tipovars == 10) { tv1 = SeleccVar.simple; tv2 = SeleccVar.doble; tv3 = SeleccVar.doble; }
		else if (tipovars == 11) { tv1 = SeleccVar.doble; tv2 = SeleccVar.simple; tv3 = SeleccVar.doble; }
		else if (tipovars == 12) { tv1 = SeleccVar.doble; tv2 = SeleccVar.doble; tv3 = SeleccVar.simple; }
		else if (tipovars == 13) { tv1 = SeleccVar.doble; tv2 = SeleccVar.doble; tv3 = SeleccVar.doble; }
	}
	
	/// <summary>
	/// With updateCtos set, it first refreshes the game and point totals across all circuits. It
	/// then rebuilds userCtos from circuits, not from the templates, and discards any progress held
	/// in the previous records.
	/// </summary>
	public void ResetUsrCtos(bool updateCtos=false) {
		// updateCtos: asegura que el árbol circuit/grades/circuits/levels/games están con los criterios correctos
		// y que las variables asociadas se han calculado
		if (updateCtos)
			UpdateAllCtos();
		
		// primero hay que saber cuantos grados hay en total
		int ng = 0;
		// circuits and every grades array must be non-null; the layout matches CreateWFtUsrCtos'
		// all-templates branch.
		for (int i = 0; i < circuits.Length; i++)
			ng += circuits[i].grades.Length;
		userCtos = new usrCtoReg[ng];
		int counter = 0;
		for (int i = 0; i < circuits.Length; i++) {
			int ngrd = circuits[i].grades.Length;
			for (int j = 0; j < ngrd; j++) {
				userCtos[counter] = new usrCtoReg(i, j, i == 0 && j == 0);
				counter += 1;
			}
		}
	}

	/// <summary>
	/// Same rebuild as ResetUsrCtos without the totals refresh.
	/// </summary>
	public void CreatetUsrCtos() {
		// primero hay que saber cuantos grados hay en total
		int ng = 0;
		for (int i = 0; i < circuits.Length; i++)
			ng += circuits[i].grades.Length;
		userCtos = new usrCtoReg[ng];
		int counter = 0;
		for (int i = 0; i < circuits.Length; i++) {
			int ngrd = circuits[i].grades.Length;
			for (int j = 0; j < ngrd; j++) {
				userCtos[counter] = new usrCtoReg(i, j, i == 0 && j == 0);
				counter += 1;
			}
		}
	}
	/// <summary>
	/// Recomputes each record's grade-wide level and game positions from its own circuit, grade,
	/// circle, level and game indices; the game count relies on totals set by UpdateCirc.
	/// </summary>
	public void ReCalcUsrCtos() {
		int nusrctos = userCtos.Length;
		
		for (int i = 0; i < nusrctos; ++i) {
			int cto = userCtos[i].cto;
			int grad = userCtos[i].grad;
			int circ = userCtos[i].circ;
			int lev = userCtos[i].lev;
			int gam = userCtos[i].game;

			userCtos[i].levelsCompletos = GetLevelEnGrado(cto, grad, circ, lev);
			userCtos[i].gamesCompletos = GetGameEnGrado(cto, grad, circ, lev, gam);
		}
	}

	/// <summary>
	/// Single-record form of ReCalcUsrCtos; an out-of-range index does nothing.
	/// </summary>
	public void ReCalcUsrCto(int qIx) {
		if (qIx < 0 || qIx >= userCtos.Length)
			return;

		int cto = userCtos[qIx].cto;
		int grad = userCtos[qIx].grad;
		int circ = userCtos[qIx].circ;
		int lev = userCtos[qIx].lev;
		int gam = userCtos[qIx].game;

		userCtos[qIx].levelsCompletos = GetLevelEnGrado(cto, grad, circ, lev);
		userCtos[qIx].gamesCompletos = GetGameEnGrado(cto, grad, circ, lev, gam);
	}

	/// <summary>
	/// Linear search that returns the first record matching both indices, or -1.
	/// </summary>
	public int GetIndiceUsrCto(int qCto, int qGrad) {
		int nusrctos = userCtos.Length;
		
		for (int i = 0; i < nusrctos; ++i) {
			int cto = userCtos[i].cto;
			int grad = userCtos[i].grad;
			if(cto == qCto && grad == qGrad) {
				return i;
			}
		}
		return -1;
	}


	/// <summary>
	/// Returns the first matching record itself, or null when none matches.
	/// </summary>
	public usrCtoReg GetUsrCto(int qCto, int qGrad) {
		int nusrctos = userCtos.Length;
		
		for (int i = 0; i < nusrctos; ++i) {
			int cto = userCtos[i].cto;
			int grad = userCtos[i].grad;
			if(cto == qCto && grad == qGrad) {
				return userCtos[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Counts the levels that come before a position in its grade: numLevelsEnCircle of every
	/// earlier circle plus lev. Example: circles of 4 levels each, circ 2, lev 1 give 4 + 4 + 1 =
	/// 9. Any invalid index gives 0.
	/// </summary>
	public int GetLevelEnGrado(int cto, int grad, int circ, int lev) {
		
		int nc = circuits.Length;
		if (cto < 0 || cto >= nc)
			return 0;
		
		int ng = circuits[cto].grades.Length;
		if (grad < 0 || grad >= ng )
			return 0;
		
		int ncirc = circuits[cto].grades[grad].circles.Length;
		if (circ < 0 || circ >= ncirc)
			return 0;

		int nlev = circuits[cto].grades[grad].circles[circ].levels.Length;
		// lev is accepted up to and including the level count, one past the last index.
		if (lev < 0 || lev > nlev)
			return 0;
		
		//calcular el total
		int total = 0;
		// Uses the numLevelsEnCircle field for earlier circles, not their levels array length.
		for (int i = 0; i < circuits[cto].grades[grad].circles.Length; ++i) {
			if (circ > i) {
				total += circuits[cto].grades[grad].circles[i].numLevelsEnCircle;
			} else if (circ == i) {
				total += lev;
			}
		}
		return total;
	}

	/// <summary>
	/// Counts the games before a position: totGamesEnCircle of earlier circles, then
	/// numGamesEnLevel of earlier levels in the current circle, plus gam. Example: an earlier
	/// circle with 12 games, levels of 3 games, lev 2 and gam 1 give 12 + 3 + 3 + 1 = 19.
	/// </summary>
	public int GetGameEnGrado(int cto, int grad, int circ, int lev, int gam) {
		
		int nc = circuits.Length;
		if (cto < 0 || cto >= nc)
			return 0;
		
		int ng = circuits[cto].grades.Length;
		if (grad < 0 || grad >= ng )
			return 0;
		
		int ncirc = circuits[cto].grades[grad].circles.Length;
		
		//calcular el total
		int total = 0;
		// Only circuit and grade are range-checked; a circ past the end sums every circle, and a
		// lev past the end sums every level without adding gam.
		for (int i = 0; i < ncirc; ++i) {
			if (circ > i) {
				total += circuits[cto].grades[grad].circles[i].totGamesEnCircle;
			} else if (circ == i) {
				// Earlier circles use their stored totals, so UpdateCirc must have run for these
				// numbers to be current.
				int nlevs = circuits[cto].grades[grad].circles[i].levels.Length;
				for (int j = 0; j < nlevs; ++j) {
					if (lev > j) {
						total += circuits[cto].grades[grad].circles[i].levels[j].numGamesEnLevel;
					} else if (lev == j) {
						total += gam;
					}
				}
			}
		}
		return total;
	}

	/// <summary>
	/// Refreshes every circuit's totals bottom-up.
	/// </summary>
	public void UpdateAllCtos() {
		for (int i = 0; i < circuits.Length; ++i)
			UpdateCto(i);
	}

	/// <summary>
	/// Walks each grade through UpdateGrad and then sums the grade totals into the circuit, so
	/// every level below ends up counted once.
	/// </summary>
	public void UpdateCto(int cto) {
		int ncto = circuits.Length;
		if (cto < 0 || cto >= ncto)
			return;
		
		int totgames = 0;
		int totpuntos = 0;
		for (int j = 0; j < circuits[cto].grades.Length; ++j) {
			UpdateGrad(cto, j, false);
			totgames += circuits[cto].grades[j].totGamesEnGrade;
			totpuntos += circuits[cto].grades[j].totPuntosEnGrade;
		}
		circuits[cto].totGamesEnCircuit = totgames; 
		circuits[cto].totPuntosEnCircuit = totpuntos;
	}

	/// <summary>
	/// Bounds are checked only when test is true; UpdateCto passes false because its indices come
	/// from its own loop.
	/// </summary>
	public void UpdateGrad(int cto, int grad, bool test = false) {
		if (test) {
			int ncto = circuits.Length;
			if (cto < 0 || cto >= ncto)
				return;
			int ngrad = circuits[cto].grades.Length;
			if (grad < 0 || grad >= ngrad)
				return;
		}

		int totgames = 0;
		int totpuntos = 0;
		int ncircles = circuits[cto].grades[grad].circles.Length;
		for (int i = 0; i < ncircles; ++i) {
			UpdateCirc(cto, grad, i, false);
			totgames += circuits[cto].grades[grad].circles[i].totGamesEnCircle;
			totpuntos += circuits[cto].grades[grad].circles[i].totPuntosEnCircle;
		}
		circuits[cto].grades[grad].totGamesEnGrade = totgames;
		circuits[cto].grades[grad].totPuntosEnGrade = totpuntos;
	
	}

	/// <summary>
	/// Sums numGamesEnLevel and numGamesEnLevel × critGame.puntosGame over the circle's levels.
	/// Example: 3 games at 100 and 4 games at 50 give 7 games and 500 points.
	/// </summary>
	public void UpdateCirc(int cto, int grad, int circ, bool test = false) {
		if (test) {
			int ncto = circuits.Length;
			if (cto < 0 || cto >= ncto)
				return;

			int ngrad = circuits[cto].grades.Length;
			if (grad < 0 || grad >= ngrad)
				return;
			
			int ncircles = circuits[cto].grades[grad].circles.Length;
			if (circ < 0 || circ >= ncircles)
				return;
		}

		int nlevels = circuits[cto].grades[grad].circles[circ].levels.Length;
		int totgames = 0;
		int totpuntos = 0;
		for (int i = 0; i < nlevels; ++i) {
			Level lev = circuits[cto].grades[grad].circles[circ].levels[i];
			totgames += lev.numGamesEnLevel;
			// Every level needs a non-null critGame for this product.
			totpuntos += lev.numGamesEnLevel * lev.critGame.puntosGame;
		}
		circuits[cto].grades[grad].circles[circ].totGamesEnCircle =totgames;
		circuits[cto].grades[grad].circles[circ].totPuntosEnCircle =totpuntos;
	
	}

	
	

	/// <summary>
	/// Editor menu entry that sets the scoring fields of every level's critGame by circuit index.
	/// Indices 0–2 share puntosXTiempo 500 and puntosXClickAnswer 10 and differ only in
	/// puntosXsalvavidas (100, 150, 250); circuits past index 2 are untouched.
	/// </summary>
	[ContextMenu("Set All Criterio Game")]
	private void SetAllCriterioGame() {
		int nctos = circuits.Length;
		for (int i = 0; i < nctos; ++i) {
			int ngrades = circuits[i].grades.Length;
			for (int j = 0; j < ngrades; ++j) {
				int ncics = circuits[i].grades[j].circles.Length;
				for (int k = 0; k < ncics; ++k) {
					int nlevs = circuits[i].grades[j].circles[k].levels.Length;
					for (int l = 0; l < nlevs; ++l) {
						Level lev = circuits[i].grades[j].circles[k].levels[l];
						// This local named crt hides the crt field inside the loop.
						CriteriosGame crt = lev.critGame;

						if (i == 0) {
							crt.puntosXTiempo = 500;
							crt.puntosXsalvavidas = 100;
							crt.puntosXClickAnswer = 10;
						}
						else if (i == 1) {
							crt.puntosXTiempo = 500;
							crt.puntosXsalvavidas = 150;
							crt.puntosXClickAnswer = 10;
						}
						else if (i == 2) {
							crt.puntosXTiempo = 500;
							crt.puntosXsalvavidas = 250;
							crt.puntosXClickAnswer = 10;
						}
					}
				}
			}
		}
	}
	

	/// <summary>
	/// Editor menu entry that gives every round criterion's active slots a random c_elemsMin and
	/// c_elemsMax 4. Random.Range(0, 10) picks one of the ten entries uniformly, so c_elemsMin is 1
	/// with chance 2/10, 2 with 4/10 and 3 with 4/10.
	/// </summary>
	[ContextMenu("Set Rnd var C num colors")]
	public void SetRndCcolors() {
		int[] probs = { 2, 3, 1, 1,2, 2,2, 3,3, 3 };

		int nctos = circuits.Length;
		for (int i = 0; i < nctos; ++i) {
			int ngrades = circuits[i].grades.Length;
			for (int j = 0; j < ngrades; ++j) {
				int ncics = circuits[i].grades[j].circles.Length;
				for (int k = 0; k < ncics; ++k) {
					int nlevs = circuits[i].grades[j].circles[k].levels.Length;
					for (int l = 0; l < nlevs; ++l) {
						int ngames = circuits[i].grades[j].circles[k].levels[l].roundCriterios.Length;
						for (int m = 0; m < ngames; ++m) {
							CriterioMst crtm = circuits[i].grades[j].circles[k].levels[l].roundCriterios[m];

							//calcular la num var
							int nump = 1; 
							// The first probCrit field equal to 100 sets the variable count; if
							// none is 100, nump stays 1 and civ0 is changed.
							if (crtm.probCrit1v == 100)
								nump = 1;
							else if (crtm.probCrit2v == 100)
								nump = 2;
							else if (crtm.probCrit3v == 100)
								nump = 3;

							if (nump == 1) {
								int rndprob = UnityEngine.Random.Range(0, 10);
								crtm.civ0.c_elemsMin = probs[rndprob];
								crtm.civ0.c_elemsMax = 4;
							}
							else if (nump == 2) {
								int rndprob = UnityEngine.Random.Range(0, 10);
								crtm.civ1.c_elemsMin = probs[rndprob];
								crtm.civ1.c_elemsMax = 4;

								rndprob = UnityEngine.Random.Range(0, 10);
								crtm.civ2.c_elemsMin = probs[rndprob];
								crtm.civ2.c_elemsMax = 4;

							}
							else if (nump == 3) {
								int rndprob = UnityEngine.Random.Range(0, 10);
								crtm.civ3.c_elemsMin = probs[rndprob];
								crtm.civ3.c_elemsMax = 4;

								rndprob = UnityEngine.Random.Range(0, 10);
								crtm.civ4.c_elemsMin = probs[rndprob];
								crtm.civ4.c_elemsMax = 4;

								rndprob = UnityEngine.Random.Range(0, 10);
								crtm.civ5.c_elemsMin = probs[rndprob];
								crtm.civ5.c_elemsMax = 4;
							}
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Recomputes the star thresholds of every grade in every circuit.
	/// </summary>
	public void UpdateAllCtosStars() {
		// Se calcula cuando se genera el criterio por la plataforma de generación de circuitos
		// voy a dejarlo para que se calcule desde el principio, y yo lo tenga comprobado y sea inviolable
		int nctos = circuits.Length;
		for (int i = 0; i < nctos; ++i) {
			UpdateAllCtoGradStars(i);
		}
	}

	public void UpdateAllCtoGradStars(int cto) {
		// Se calcula cuando se genera el criterio por la plataforma de generación de circuitos
		// voy a dejarlo para que se calcule desde el principio, y yo lo tenga comprobado y sea inviolable
		int nctos = circuits.Length;
		if (cto < 0 || cto >= nctos) {
			return;
		}

		int ngrads = circuits[cto].grades.Length;
		for (int i = 0; i < ngrads; ++i) {
			UpdateGradStar(cto, i);
		}
	}
	
	/// <summary>
	/// Derives three point thresholds from the grade totals, so UpdateGrad must have run first.
	/// Each subtracts puntosXpista per game; C also subtracts puntosXsalvavidas per game, B per
	/// circle, and A once. Example: 5000 points, 20 games, 4 circles, puntosXsalvavidas 100,
	/// puntosXpista 10 give C 2800, B 4400, A 4700.
	/// </summary>
	public void UpdateGradStar(int cto, int grad) {
		// Se calcula cuando se genera el criterio por la plataforma de generación de circuitos
		// voy a dejarlo para que se calcule desde el principio, y yo lo tenga comprobado y sea inviolable
		int nctos = circuits.Length;
		if (cto < 0 || cto >= nctos) {
			return;
		}
		int ngrads = circuits[cto].grades.Length;
		if (grad < 0 || grad >= ngrads) {
			return;
		}

		Grade gt = circuits[cto].grades[grad];
		// The threshold uses numCirclesEnGrade, the configured count, not circles.Length.
		gt.puntosStarC = gt.totPuntosEnGrade - gt.totGamesEnGrade * gt.critGame.puntosXsalvavidas 
			- gt.totGamesEnGrade * gt.critGame.puntosXpista;
		gt.puntosStarB = gt.totPuntosEnGrade - gt.numCirclesEnGrade * gt.critGame.puntosXsalvavidas 
			- gt.totGamesEnGrade * gt.critGame.puntosXpista;
		gt.puntosStarA = gt.totPuntosEnGrade 
			- gt.critGame.puntosXsalvavidas 
			- gt.totGamesEnGrade * gt.critGame.puntosXpista;

	}

	/// <summary>
	/// Pushes the circuit's celebration id and circle visuals down to each of its grades.
	/// </summary>
	public void UpdateAllCtoGradCC(int cto) {
		int nctos = circuits.Length;
		if (cto < 0 || cto >= nctos) {
			return;
		}

		int ngrads = circuits[cto].grades.Length;
		for (int i = 0; i < ngrads; ++i) {
			UpdateGradCC(cto, i);
		}
	}
	/// <summary>
	/// Each grade gets its own Clone() of the circuit's three visual fields; idCelebGrade is
	/// assigned directly.
	/// </summary>
	public void UpdateGradCC(int cto, int grad) {
		int nctos = circuits.Length;
		if (cto < 0 || cto >= nctos) {
			return;
		}
		int ngrads = circuits[cto].grades.Length;
		if (grad < 0 || grad >= ngrads) {
			return;
		}

		var ac = circuits[cto];
		var gt = circuits[cto].grades[grad];
		gt.idCelebGrade = ac.idCelebGrade;
		gt.fondoCircles = ac.fondoCircles.Clone();
		gt.frontCirclese = ac.frontCirclese.Clone();
		gt.fxCirclese = ac.fxCirclese.Clone();
	}

	
	/// <summary>
	/// Keeps existing entries up to size and fills new slots with new Circuit(); shrinking drops
	/// the tail, an unchanged size returns at once, and a negative size throws on allocation.
	/// </summary>
	public int ResizeCircuitsArray(int size) {
		int oldsize = circuits.Length;
		if (size == oldsize)
			return oldsize;
		
		var arr = new Circuit[size];
		for (int i = 0; i < size; i++) {
			if (i < oldsize) {
				arr[i] = circuits[i];
			}
			else {
				arr[i] = new Circuit();
			}
		}
		circuits = arr;
		return size;
	}

	/// <summary>
	/// Appends one new Circuit and returns the new length.
	/// </summary>
	public int IncrCircuitsArray() {
		int oldsize = circuits.Length;
		int newsize = oldsize + 1;
		
		var arr = new Circuit[newsize];
		for (int i = 0; i < newsize; i++) {
			if (i < oldsize) {
				arr[i] = circuits[i];
			}
			else {
				arr[i] = new Circuit();
			}
		}
		circuits = arr;
		return newsize;
	}

	/// <summary>
	/// Appends one new Grade; an invalid Cto leaves everything unchanged and returns the circuit
	/// count.
	/// </summary>
	public int IncrGradesArray(int Cto) {
		int maxcto = circuits.Length;
		if (Cto < 0 || Cto >= maxcto)
			return maxcto;

		int oldsizegrads = circuits[Cto].grades.Length;
		int newsize = oldsizegrads + 1;
		
		var arr = new Grade[newsize];
		for (int i = 0; i < newsize; i++) {
			if (i < oldsizegrads) {
				arr[i] = circuits[Cto].grades[i];
			}
			else {
				arr[i] = new Grade();
			}
		}
		circuits[Cto].grades = arr;
		return newsize;
	}

	/// <summary>
	/// Appends one new Circle. An invalid Cto returns 0, and an invalid grad returns that circuit's
	/// grade count.
	/// </summary>
	public int IncrCircsArray(int Cto, int grad) {
		int maxcto = circuits.Length;
		if (Cto < 0 || Cto >= maxcto)
			return 0;
		int maxgrads = circuits[Cto].grades.Length;
		if (grad < 0 || grad >= maxgrads )
			return maxgrads;

		int oldsizegrads = circuits[Cto].grades[grad].circles.Length;
		int newsize = oldsizegrads + 1;
		
		var arr = new Circle[newsize];
		for (int i = 0; i < newsize; i++) {
			if (i < oldsizegrads) {
				arr[i] = circuits[Cto].grades[grad].circles[i];
			}
			else {
				arr[i] = new Circle();
			}
		}
		circuits[Cto].grades[grad].circles = arr;
		return newsize;
	}

	/// <summary>
	/// Appends one new Level. Invalid circuit or grade indices return 0, and an invalid circ
	/// returns the circle count.
	/// </summary>
	public int IncrLevsArray(int Cto, int grad, int circ) {
		int maxcto = circuits.Length;
		if (Cto < 0 || Cto >= maxcto)
			return 0;
		int maxgrads = circuits[Cto].grades.Length;
		if (grad < 0 || grad >= maxgrads )
			return 0;
		int maxcircs = circuits[Cto].grades[grad].circles.Length;
		if (circ < 0 || circ >= maxcircs )
			return maxcircs;
		
		
		int oldsizelevs = circuits[Cto].grades[grad].circles[circ].levels.Length;
		int newsize = oldsizelevs + 1;
		
		var arr = new Level[newsize];
		for (int i = 0; i < newsize; i++) {
			if (i < oldsizelevs) {
				arr[i] = circuits[Cto].grades[grad].circles[circ].levels[i];
			}
			else {
				arr[i] = new Level();
			}
		}
		circuits[Cto].grades[grad].circles[circ].levels = arr;
		return newsize;
	}
	
	/// <summary>
	/// Appends one new CriterioMst round; any invalid index returns 0.
	/// </summary>
	public int IncrGamesArray(int Cto, int grad, int circ, int lev) {
		int maxcto = circuits.Length;
		if (Cto < 0 || Cto >= maxcto)
			return 0;
		int maxgrads = circuits[Cto].grades.Length;
		if (grad < 0 || grad >= maxgrads )
			return 0;
		int maxcircs = circuits[Cto].grades[grad].circles.Length;
		if (circ < 0 || circ >= maxcircs )
			return 0;
		int maxlevs = circuits[Cto].grades[grad].circles[circ].levels.Length;
		if (lev < 0 || lev >= maxlevs )
			return 0;
		
		
		int oldsizelevels = circuits[Cto].grades[grad].circles[circ].levels[lev].roundCriterios.Length;
		int newsize = oldsizelevels + 1;
		
		var arr = new CriterioMst[newsize];
		for (int i = 0; i < newsize; i++) {
			if (i < oldsizelevels) {
				arr[i] = circuits[Cto].grades[grad].circles[circ].levels[lev].roundCriterios[i];
			}
			else {
				arr[i] = new CriterioMst();
			}
		}
		circuits[Cto].grades[grad].circles[circ].levels[lev].roundCriterios = arr;
		return newsize;
	}
	
	
	/// <summary>
	/// Dispatches on the first negative index: circuit, grade, circle or level. When all five
	/// indices are set, nothing happens. soloCritGame and allTree are not passed to RecreaLevel.
	/// </summary>
	public void RecreaNodo(bool soloCriterio, bool soloCritGame = false, bool allTree = false, 
		int ctoIx = -1, int gradIx=-1, int cirIx=-1, int levIx=-1, int gamIx=-1) {
		
		int maxcto = circuits.Length;
		if (ctoIx < 0 || ctoIx >= maxcto)
			return; 
		
		if (gradIx < 0) {
			RecreaCircuit(ctoIx, soloCriterio, allTree, soloCritGame);
		}
		else if (cirIx < 0) {
			RecreaGrado(ctoIx, gradIx, soloCriterio, allTree, soloCritGame);
		}
		else if(levIx < 0) {
			RecreaCirc(ctoIx, gradIx, cirIx, soloCriterio, soloCritGame);
		}
		else if(gamIx < 0) {
			RecreaLevel(ctoIx, gradIx, cirIx, levIx, soloCriterio);
		}
	}
	
	/// <summary>
	/// With soloCriterio set, it copies a clone of the circuit's critGame, and unless soloCritGame
	/// also its critMst, into each grade; allTree then repeats this down the tree. Without
	/// soloCriterio it replaces the grades array with numGradesEnCircuit new Grade objects built
	/// from the circuit's settings, discarding the existing grades.
	/// </summary>
	public void RecreaCircuit(int qCto, bool soloCriterio, bool allTree=false, bool soloCritGame=false) {
		int maxcto = circuits.Length;
		if (qCto < 0 || qCto >= maxcto)
			return; 
		
		Circuit cto = circuits[qCto];
		if (soloCriterio) {
			int n1 = cto.grades.Length;
			//crit game
			for (int i = 0; i < n1; ++i) {
				cto.grades[i].critGame = cto.critGame.Clone();
			}
			if (!soloCritGame) {
				for (int i = 0; i < n1; ++i) {
					cto.grades[i].critMst = cto.critMst.Clone();
				}
			}

			if (allTree) {
				for (int i = 0; i < n1; ++i) {
					RecreaGrado(qCto, i, soloCriterio, allTree, soloCritGame);
				}
			}
		}
		else {
			// The new count comes from numGradesEnCircuit, not from the old array length; critGame
			// is cloned for each grade, while critMst is passed as is.
			cto.grades = new Grade[cto.numGradesEnCircuit];
			for (int i = 0; i < cto.numGradesEnCircuit; ++i) {
				cto.grades[i] = new Grade(cto.idCelebGrade, i, cto.critMst, cto.numCirclesEnGrade, 
					                          cto.numLevelsEnCircle, cto.numGamesEnLevel, 
					                          cto.critGame.Clone(),
					                          cto.fondoCircles, cto.frontCirclese, cto.fxCirclese, cto.clockwise);
			}
		}
	}
	/// <summary>
	/// Same two modes one level down. Criterion mode pushes clones of the grade's criteria into
	/// each circle. Rebuild mode makes numCirclesEnGrade new Circle objects from the grade's
	/// settings.
	/// </summary>
	public void RecreaGrado(int cto, int grad, bool soloCriterio, bool allTree=false, bool soloCritGame=false) {
		int ncto = circuits.Length;
		if (cto < 0 || cto >= ncto)
			return; 
		int ngrad = circuits[cto].grades.Length;
		if (grad < 0 || grad >= ngrad )
			return;

		var Grado = circuits[cto].grades[grad];
		var circs = circuits[cto].grades[grad].circles;
		if (soloCriterio) {
			int n1 = circs.Length;
			//crit game
			for (int i = 0; i < n1; ++i) {
				circs[i].critGame = Grado.critGame.Clone();
				if(!soloCritGame) {
					
					circs[i].critMst = Grado.critMst.Clone();
				}
			}
			if (allTree) {
				for (int i = 0; i < n1; ++i) {
					RecreaCirc(cto, grad, i, soloCriterio, soloCritGame);
				}
			}
		}
		else {
			int nCircs = circuits[cto].grades[grad].numCirclesEnGrade;
			circuits[cto].grades[grad].circles = new Circle[nCircs];
			circs = circuits[cto].grades[grad].circles;
			for (int i = 0; i < nCircs; ++i) {
				
				// Here critGame is passed as is, where RecreaCircuit passes a clone.
				circs[i] = new Circle(Grado.critMst, Grado.numLevelsEnCircle, Grado.numGamesEnLevel, Grado.critGame);
			}
		}
	}
	
	/// <summary>
	/// Criterion mode gives each level a clone of the circle's critGame and, unless soloCritGame,
	/// overwrites every existing round with a clone of the circle's critMst; the round count stays
	/// the same. Rebuild mode makes numLevelsEnCircle new Level objects.
	/// </summary>
	public void RecreaCirc(int cto, int grad, int circ, bool soloCriterio, bool soloCritGame = false) {
		int ncto = circuits.Length;
		if (cto < 0 || cto >= ncto)
			return; 
		int ngrad = circuits[cto].grades.Length;
		if (grad < 0 || grad >= ngrad )
			return;
		int ncirc = circuits[cto].grades[grad].circles.Length;
		if (circ < 0 || circ >= ncirc )
			return;

		var C = circuits[cto].grades[grad].circles[circ];
		var lvls = circuits[cto].grades[grad].circles[circ].levels;
		if (soloCriterio) {
			int n2 = lvls.Length;
			//crit game
			for (int i = 0; i < n2; ++i) {
				lvls[i].critGame = C.critGame.Clone();
				if (!soloCritGame) {
					//crit mst
					for (int j = 0; j < lvls[i].roundCriterios.Length; ++j) {
						// Each round receives its own clone.
						lvls[i].roundCriterios[j] = C.critMst.Clone();
					}
				}
			}
		}
		else {
			int nLevs = C.numLevelsEnCircle;
			circuits[cto].grades[grad].circles[circ].levels = new Level[nLevs];
			lvls = circuits[cto].grades[grad].circles[circ].levels;
			for (int i = 0; i < nLevs; ++i) {
				// Each level is built from the circle's game count and its critGame and critMst
				// objects.
				lvls[i] = new Level(C.numGamesEnLevel, C.critGame, C.critMst);
			}
		}
	}
	
	/// <summary>
	/// Copies a clone of round 0 over every later round of the level; a level with fewer than two
	/// rounds is left alone.
	/// </summary>
	public void RecreaLevel(int cto, int grad, int circ, int lev, bool soloCriterio) {
		int ncto = circuits.Length;
		if (cto < 0 || cto >= ncto)
			return; 
		int ngrad = circuits[cto].grades.Length;
		if (grad < 0 || grad >= ngrad )
			return;
		int ncirc = circuits[cto].grades[grad].circles.Length;
		if (circ < 0 || circ >= ncirc )
			return;
		int nlev = circuits[cto].grades[grad].circles[circ].levels.Length;
		if (lev < 0 || lev >= nlev )
			return;
		
		var L = circuits[cto].grades[grad].circles[circ].levels[lev];
		var crts = circuits[cto].grades[grad].circles[circ].levels[lev].roundCriterios;
		int ncrits = crts.Length;
		// With 0 or 1 rounds there is nothing to copy.
		if (ncrits < 2)
			return;
		
		var glanta = circuits[cto].grades[grad].circles[circ].levels[lev].roundCriterios[0];
		for (int i = 1; i < ncrits; ++i) {
			L.roundCriterios[i] = glanta.Clone();
		}
	}
	
	/// <summary>
	/// Takes a clone of the criterion found by GetCritMstFromCto into criterion; if none is found,
	/// it logs and leaves criterion unchanged.
	/// </summary>
	public void LoadCriterionFrom(int ctoIx, int gradIx = -1, int cirIx = -1, int levIx = -1, int gamIx = -1) {
		CriterioMst cs = GetCritMstFromCto(ctoIx, gradIx, cirIx, levIx, gamIx);
		if (cs == null) {
			Debug.Log("LoadCriterion >> Error from es nulo >>  from: "+ ctoIx+ "/"+gradIx+ "/"+cirIx+"/"+levIx+"/"+gamIx);
			return;
		}

		criterion = cs.Clone();
	}
	
	/// <summary>
	/// Follows the same index walk as GetCritMstFromCto but stores a clone of criterion at the node
	/// reached; invalid indices do nothing. criterion must be non-null.
	/// </summary>
	public void SaveCriterionTo(int ctoIx, int gradIx = -1, int cirIx = -1, int levIx = -1, int gamIx = -1) {
		if (ctoIx < 0 || ctoIx >= circuits.Length)
			return;
		
		if (gradIx < 0) {
			circuits[ctoIx].critMst = criterion.Clone();
			return;
		}
		if (gradIx >= circuits[ctoIx].grades.Length)
			return;

		if (cirIx < 0) {
			circuits[ctoIx].grades[gradIx].critMst = criterion.Clone();
			return;
		}
		if (cirIx >= circuits[ctoIx].grades[gradIx].circles.Length )
			return;

		if (levIx < 0) {
			circuits[ctoIx].grades[gradIx].circles[cirIx].critMst = criterion.Clone();
			return;
		}
		if (levIx >= circuits[ctoIx].grades[gradIx].circles[cirIx].levels.Length)
			return;

		if (gamIx < 0 || gamIx >= circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios.Length) 
			return;
		circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios[gamIx] = criterion.Clone();
	}
	
	/// <summary>
	/// Discards the edited criterion for a new default one.
	/// </summary>
	public void CleanCriterion() {
		criterion = new CriterioMst();
	}
	
	/// <summary>
	/// Clones the edited criterion into the clipboard; later edits to either do not affect the
	/// other through this call.
	/// </summary>
	public void CopyCriterion() {
		clipboard = criterion.Clone();
	}
	
	/// <summary>
	/// clipboard must hold a criterion before this is called.
	/// </summary>
	public void PasteCriterion() {
		criterion = clipboard.Clone();
	}
	/// <summary>
	/// Fills the clipboard from any criterion, not only the edited one.
	/// </summary>
	public void CopyCriterio(CriterioMst critmst) {
		clipboard = critmst.Clone();
	}
	
	/// <summary>
	/// Replaces the caller's variable with a new clone of the clipboard.
	/// </summary>
	public void PasteCriterio(ref CriterioMst critmst) {
		critmst = clipboard.Clone();
	}
	
	/// <summary>
	/// Same walk as SaveCriterionTo, but pastes a clone of the clipboard at the node reached.
	/// </summary>
	public void PasteCriterio (int ctoIx, int gradIx = -1, int cirIx = -1, int levIx = -1, int gamIx = -1) {
		if (ctoIx < 0 || ctoIx >= circuits.Length)
			return;

		if (gradIx < 0) {
			circuits[ctoIx].critMst = clipboard.Clone();
			return;
		}
		if (gradIx >= circuits[ctoIx].grades.Length)
			return;

		if (cirIx < 0) {
			circuits[ctoIx].grades[gradIx].critMst = clipboard.Clone();
			return;
		}
		if (cirIx >= circuits[ctoIx].grades[gradIx].circles.Length)
			return;

		if (levIx < 0) {
			circuits[ctoIx].grades[gradIx].circles[cirIx].critMst = clipboard.Clone();
			return;
		}
		if (levIx >= circuits[ctoIx].grades[gradIx].circles[cirIx].levels.Length)
			return;

		if (gamIx < 0 || gamIx >= circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios.Length)
			return;
		circuits[ctoIx].grades[gradIx].circles[cirIx].levels[levIx].roundCriterios[gamIx] = clipboard.Clone();
	}

	/// <summary>
	/// Maps a grid index to a variable number: xColor always gives 0, xRrows gives the row, and
	/// anything else gives the column. Example: numCols 4 and qIx 9 give row 2 and column 1.
	/// </summary>
	public static int indiceToVar(GameDef qgame, int qIx) {
		if (qgame.tipoAnswrs == TipoAnswers.xColor)
			return 0;
		else if(qgame.tipoAnswrs == TipoAnswers.xRrows) {
			// Row = qIx / numCols, truncated.
			return Mathf.FloorToInt(qIx / qgame.numCols);
		}
		else {
			int qrow = Mathf.FloorToInt(qIx / qgame.numCols);
			return qIx - qrow * qgame.numCols;
		}
	}
	
	/// <summary>
	/// Column = qIx minus its row times numCols; for non-negative qIx this is the remainder of qIx
	/// / numCols.
	/// </summary>
	public static int indiceToCol(GameDef qgame, int qIx) {
		int qrow = Mathf.FloorToInt(qIx / qgame.numCols);
		return qIx - qrow * qgame.numCols;
	}
	public static int indiceToRow(GameDef qgame, int qIx) {
		return Mathf.FloorToInt(qIx / qgame.numCols);
	}

	/// <summary>
	/// Same variable choice as indiceToVar, but from a row and column already known.
	/// </summary>
	public static int RowColToVar(GameDef qgame, int qRow, int qCol) {
		if (qgame.tipoAnswrs == TipoAnswers.xColor)
			return 0;
		else if(qgame.tipoAnswrs == TipoAnswers.xRrows) {
			return qRow;
		}
		else {
			return qCol;
		}
	}
	/// <summary>
	/// Inverse of indiceToRow and indiceToCol. Example: row 2, column 1 and numCols 4 give 9.
	/// </summary>
	public static int RowColToIx(GameDef qgame, int qRow, int qCol) {
		return qRow * qgame.numCols + qCol;
	}
	
	/// <summary>
	/// Editor menu entries at 1851 and 1855 save or load the templates at the default path.
	/// </summary>
	[ContextMenu("Store Circuits to Disk")]
	public void edStoreCircuitsToDisk() {
		StoreCircuitsToDisk();
	}
	[ContextMenu("Load Circuits from Disk")]
	public void edLoadCircuitsFromDisk() {
		LoadCircuitsFromDisk();
	}
	/// <summary>
	/// Writes one JsonUtility line per template; JsonUtility.ToJson without pretty printing gives
	/// single-line JSON, which lets LoadCircuitsFromDisk read the file back line by line.
	/// </summary>
	public void StoreCircuitsToDisk(string toFile = "") {
		// An empty argument selects kcircuits.json under Application.dataPath.
		string fname = toFile == string.Empty ? Application.dataPath + "/kcircuits.json" : toFile;
		int n = kcircuits != null ? kcircuits.Length : 0;
		string[] lineas = new string[n];
		for (int i = 0; i < n; i++)
			lineas[i] = JsonUtility.ToJson(kcircuits[i]);
		// WriteAllLines overwrites any existing file; a null kcircuits writes an empty file.
		System.IO.File.WriteAllLines(fname, lineas);
		Debug.Log("StoreCircuitsToDisk >> " + n + " circuits en: " + fname);
	}

	/// <summary>
	/// Reads the same one-object-per-line format and replaces kcircuits with the parsed circuits; a
	/// missing file is only logged, and kcircuits is left as it was.
	/// </summary>
	public void LoadCircuitsFromDisk(string fromFile = "") {
		string fname = fromFile == string.Empty ? Application.dataPath + "/kcircuits.json" : fromFile;
		if (!System.IO.File.Exists(fname)) {
			Debug.Log("LoadCircuitsFromDisk >> File not found: " + fname);
			return;
		}
		List<Circuit> ctos = new List<Circuit>();
		// Blank or whitespace-only lines are skipped, so a trailing newline does not add an empty
		// circuit.
		foreach (string linea in System.IO.File.ReadAllLines(fname))
			if (linea.Trim() != string.Empty)
				ctos.Add(JsonUtility.FromJson<Circuit>(linea));
		// The whole template array is replaced, not merged; circuits is not rebuilt until
		// CreateWFCircuits runs.
		kcircuits = ctos.ToArray();
		Debug.Log("LoadCircuitsFromDisk >> " + kcircuits.Length + " circuits de: " + fname);
	}
}
