/*
 * Tests that start the game host, drive it with text commands sent to Juego.Do ("tap", "select",
 * "wait", "show", "key") and check the controllers fetched through Scene.Get, from the answer grid
 * to the saved score. Libres finds the cells that had no starting clue, Toca fills one cell the
 * way a player would, and Responde uses both to fill every free cell. Each test calls Juego.Start
 * first, and the helpers then act on that scene's game. The last three tests call the puzzle
 * generator Crt and the solver Kdb directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Play a generated puzzle to its end (and the Crt / Kdb rules it rests on)
public class JuegosTests
{
	/// <summary>
	/// Both properties look the controller up again on every use, so after a Juego.Start they reach
	/// the new scene's objects.
	/// </summary>
	static PgCtrlrGame1 Pg1 => Scene.Get<PgCtrlrGame1>();
	static PanelAnswerCtrlr Pa => Scene.Get<PanelAnswerCtrlr>();

	// the player selects a cell and taps its symbol (and colour) in the symbol lists, as the host's taps
	static void Toca(int ix, int i)
	{
		// Cells are numbered row by row, one row per variable, so with numCols 3, cell 4 belongs
		// to gamevars[1].
		GameVar gv = Pg1.gamedef.gamevars[ix / Pg1.gamedef.numCols];
		Juego.Do("tap PanelAnswerCtrlr.SetAnswerSelect " + ix);
		// Taps symbol i in the symbol list this variable points to, after the cell was selected.
		Juego.Do("tap PgCtrlrGame1.slvs" + gv.refToSlvP + ".OnClick " + i);
		// A double variable needs its colour as well, and the colour is always taken from the
		// right answer, so only the symbol can be wrong.
		if (gv.tipoVar == TipoVar.doble)
			Juego.Do("tap PgCtrlrGame1.slvs" + gv.refToSlvC + ".OnClick " + Pg1.gameAnswers[ix].f);
		Juego.Do("wait 2");
	}

	// every free cell right, but one cell wrong if malo >= 0
	static void Responde(int malo = -1)
	{
		// The wrong choice is the next symbol, wrapping around: with 3 elements, right answer 2
		// becomes 0.
		foreach (int ix in Libres())
			Toca(ix, ix == malo ? (Pg1.gameAnswers[ix].i + 1) % Pg1.gamedef.gamevars[ix / Pg1.gamedef.numCols].numElements : Pg1.gameAnswers[ix].i);
	}

	/// <summary>
	/// A cell is free only if both parts of its starting clue are -1, so cells given at the start
	/// are never tapped.
	/// </summary>
	static int[] Libres() => Enumerable.Range(0, Pg1.gamePistasInic.Length).Where(i => Pg1.gamePistasInic[i].i == -1 && Pg1.gamePistasInic[i].f == -1).ToArray();

	[Fact]
	public void PlaysGeneratedGameToItsEnd()
	{
		naveCtrlr nc = Juego.Start();
		// The output of both commands is joined so one text holds the panel and the game order.
		string juego = Juego.Do("tap naveCtrlr.GoGamePanel true") + Juego.Do("show");
		Assert.Contains("panel 2 game", juego);
		Assert.Contains("orden: 1", juego);
		Assert.True(Scene.Get<PanelInfoOps>().EstaActivo());	// first game: the "howstart" help stays open
		Assert.True(Pg1.slvs[0].gameObject.activeSelf && Pg1.slvs[0].imagenes[0].gameObject.activeSelf);
		// The first free cell is answered wrong, so the game must stay on panel 2 until that cell
		// is tapped again right.
		int malo = Libres()[0];
		Responde(malo);
		Assert.Contains("panel 2 game", Juego.Do("show"));
		Toca(malo, Pg1.gameAnswers[malo].i);
		Assert.Contains("panel 5 end", Juego.Do("show"));
		Assert.Equal(1, nc.gameSelecc);
		// Responde taps each free cell once and the correction adds one tap, so the clicks are
		// Libres().Length + 1; if that exceeds numAnswrs, the score drops from 1200 to 1190.
		int puntos = Libres().Length < Pa.numAnswrs ? 1200 : 1190;	// one click more than cells costs puntosXClickAnswer
		Assert.Equal(puntos, nc.userCto(0, 0).gradPuntos);
		// After a restart the same points and game count are read back, so the result was stored.
		nc = Juego.Start(false);
		Assert.Equal(puntos, nc.userCto(0, 0).gradPuntos);
		Assert.Equal(1, nc.userCto(0, 0).game);
	}

	[Fact]
	public void DropsUndoesRedoesResetsAndZooms()
	{
		Juego.Start();
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		int ix = Libres()[0];
		GameVar gv = Pg1.gamedef.gamevars[ix / Pg1.gamedef.numCols];
		// Symbol image 1 is dragged, which is why the cell must then hold 1.
		SymbDragHndlr sd = Pg1.slvs[gv.refToSlvP].imagenes[1].GetComponent<SymbDragHndlr>();
		// The pointer ends 50 past minDeltaXtoDrag so the move clears that threshold.
		PointerEventData ped = new PointerEventData(EventSystem.current) { position = new Vector2(Pa.minDeltaXtoDrag + 50, 0) };
		// The calls follow the event system's order: begin, drag, drop on the answer frame, end.
		sd.OnBeginDrag(new PointerEventData(EventSystem.current));
		sd.OnDrag(ped);
		Pa.imagenes[ix].GetComponent<AnswerFrame>().OnDrop(ped);
		sd.OnEndDrag(ped);
		Juego.Do("wait 1");
		Assert.Equal(1, Pa.userAnswers[ix].i);
		// -1 is an empty cell: undo empties it, redo brings the drop back, reset empties it again.
		Juego.Do("tap PanelAnswerCtrlr.Undo");
		Assert.Equal(-1, Pa.userAnswers[ix].i);
		Juego.Do("tap PanelAnswerCtrlr.Redo");
		Assert.Equal(1, Pa.userAnswers[ix].i);
		Juego.Do("tap PanelAnswerCtrlr.ResetUserAnswers");
		Assert.Equal(-1, Pa.userAnswers[ix].i);
		// Each zoom tap sets one panel's zoom, and each is read back from the object that holds
		// it.
		Juego.Do("tap PgCtrlrGame1.SetZoomSlvs 0.7");
		Assert.Equal(0.7f, Pg1.slvs[0].zoomActual);
		Juego.Do("tap PgCtrlrGame2.SetZoomPistas 1.5");
		Assert.Equal(1.5f, Scene.Get<PgCtrlrGame2>().zoomX);
		Juego.Do("tap PanelAnswerCtrlr.SetSliderZoom 0.8");
		Assert.Equal(0.8f, Pa.zoomActual);
	}

	[Fact]
	public void ChoosesCircuitAndGradeAndResetsGrade()
	{
		naveCtrlr nc = Juego.Start();
		// The dropdown choice only takes effect once ChangeUIUserCto is tapped.
		Juego.Do("select naveCtrlr.dGameCircuits 1");
		Juego.Do("tap naveCtrlr.ChangeUIUserCto 1");
		Assert.Equal(1, nc.circuitSelecc);
		Juego.Do("tap PanelGrades.Show");
		Juego.Do("tap PanelGrades.GradeSelecc 2");
		Juego.Do("tap PanelGrades.SelectGrade");
		Assert.Equal(2, nc.gradoSelecc);
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		Responde();
		// userCto takes the circuit and the grade, here circuit 1, grade 2.
		Assert.NotEqual(0, nc.userCto(1, 2).gradPuntos);
		Juego.Do("tap PanelGrades.Show");
		Juego.Do("tap PanelGrades.GradeSelecc 2");
		// Resetting the grade clears both its points and its game counter.
		Juego.Do("tap PanelGrades.ResetGrade");
		Assert.Equal(0, nc.userCto(1, 2).gradPuntos);
		Assert.Equal(0, nc.userCto(1, 2).game);
	}

	[Fact]
	public void GameEndShowsScoreAndHighScoresComeBackFromServer()
	{
		naveCtrlr nc = Juego.Start();
		// The user name is "ana" plus the first four characters of the uid.
		Juego.Do("tap naveCtrlr.CreateUser ana" + nc.cfgActual.uid.Substring(0, 4));
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		Responde();
		string fin = Juego.Do("show");
		Assert.Contains("PnlGameEndCtrlr.gameScore_puntuacion: 1200", fin);
		HsScreenCtrlr hs = Scene.Get<HsScreenCtrlr>();
		// The high score list must show a line ending in the new user's name, and the stored score
		// must carry this uid with 1200 points.
		Assert.Contains(hs.txNombres.Select(t => t.text), t => t.EndsWith(nc.cfgActual.uUser.uName));
		Assert.True(nc.scoreActual.idUpdate > 0);
		Assert.Contains(nc.scoreActual.score, r => r.uid == nc.cfgActual.uid && r.nPuntos == 1200);
	}

	[Fact]
	public void TimedGameClepsydraDeductsAndClockStops()
	{
		naveCtrlr nc = Juego.Start();
		Juego.Do("select naveCtrlr.dGameCircuits 1");
		Juego.Do("tap naveCtrlr.ChangeUIUserCto 1");
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		// Circuit 1 is timed: the score starts at 1200, is 1180 after a wait of 13 and 1020 after
		// 123 in all, and by then the clepsydra is off.
		Assert.True(nc.gameHasTimmer);
		Assert.Equal(1200, nc.puntuacionGameActual);
		Juego.Do("wait 13");
		Assert.Equal(1180, nc.puntuacionGameActual);
		Juego.Do("wait 110");
		Assert.Equal(1020, nc.puntuacionGameActual);
		Assert.False(nc.CpitClepsidra.clepsidra.enabled);
	}

	[Fact]
	public void SavesAndReplaysStoredGame()
	{
		Juego.Start();
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		V2i[] guardado = Pg1.gameAnswers;
		int pistas = Scene.Get<PgCtrlrGame2>().gpistas.Length;
		// Saving writes xx.gam in the data folder, and the JSON of the same game is kept for the
		// demo later.
		Juego.Do("tap PnlCtrltGame.SaveActualGame");
		Assert.True(File.Exists(Juego.DataFile("WebPlayerTemplates/games/xx.gam")));
		string json = Scene.Get<PnlCtrltGame>().GetActualGameToJson();
		// A new game is opened first, so the loaded game must bring back the saved answers and
		// clue count by itself.
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		Juego.Do("tap PnlCtrltGame.LoadStoredGame");
		Assert.Equal(guardado.Select(a => a.i + "," + a.f), Pg1.gameAnswers.Select(a => a.i + "," + a.f));
		Assert.Equal(pistas, Scene.Get<PgCtrlrGame2>().gpistas.Length);
		Responde();
		Assert.Contains("panel 5 end", Juego.Do("show"));
		PlayMemJuego pm = Scene.Get<PlayMemJuego>();
		// The saved JSON is fed to the demo sequencer, which must rebuild the same answers.
		pm.jGame1 = json;
		Juego.Do("tap PlayMemJuego.StartSecuenciador");
		Assert.Contains("panel 2 game", Juego.Do("show"));
		Assert.Equal(guardado.Select(a => a.i + "," + a.f), Pg1.gameAnswers.Select(a => a.i + "," + a.f));
		Juego.Do("key Space");					// the demo stops and the game's clues are no longer all shown
		Assert.False(Scene.Get<PgCtrlrGame2>().videoshow);
	}

	// the answer check compares both parts of every cell; the grade's stars by its thresholds; its last game opens the next grade
	[Fact]
	public void AnswerCheckStarsAndNextGrade()
	{
		naveCtrlr nc = Juego.Start();
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		int d = Libres()[0], e = Libres()[1];
		V2i a = Pg1.gameAnswers[d];
		// Every cell is set right except e, left empty, and d, wrong in its colour part: 0 where
		// the right colour is -1, -1 otherwise. Tapping e then leaves d wrong, so no game is
		// counted.
		for (int i = 0; i < Pa.userAnswers.Length; i++)
			Pa.userAnswers[i] = i == e ? new V2i(-1, -1) : i == d ? new V2i(a.i, a.f == -1 ? 0 : -1) : Pg1.gameAnswers[i];
		Toca(e, Pg1.gameAnswers[e].i);
		Assert.Equal(0, nc.gameSelecc);
		// With d fixed, the same tap of e completes the game.
		Pa.userAnswers[d] = a;
		Toca(e, Pg1.gameAnswers[e].i);
		Assert.Equal(1, nc.gameSelecc);

		Grade g = nc.GetGradoActual();
		// These four checks fix the star count just at and just under puntosStarA and puntosStarC.
		Assert.Equal(1, nc.GetStarGrado(0, 0, g.puntosStarA));
		Assert.Equal(2, nc.GetStarGrado(0, 0, g.puntosStarA - 1));
		Assert.Equal(3, nc.GetStarGrado(0, 0, g.puntosStarC));
		Assert.Equal(0, nc.GetStarGrado(0, 0, g.puntosStarC - 1));

		PnlGameEndCtrlr fin = Scene.Get<PnlGameEndCtrlr>();
		// Games 2 to the last game of the grade each finish with 1200 points; GameCompleted gets
		// true only for games 16 and 27.
		for (int n = 2; n <= g.totGamesEnGrade; n++)
		{
			nc.puntuacionGameActual = 1200;
			nc.GameCompleted(n == 16 || n == 27);
			if (n == 16)	// 16 x 1200 passes star C
				Assert.True(fin.scStar == 3 && fin.scGradoStar == 3);
		}
		// After the grade's last game the status is 2, four new grades are reported and the
		// selected grade moves to 1.
		Assert.Equal(2, nc.userCto(0, 0).status);
		Assert.Equal(4, fin.scGradesNews);
		Assert.Equal(1, nc.gradoSelecc);
		Assert.Equal(nc.userCto(0, 0).gradPuntos, nc.totUserPtosCto);
	}

	// Kdb re-solves a generated game's clues to exactly its answers, for 1, 2 and 3 variables
	[Fact]
	public void GeneratedGamesAreSolvedByTheirClues()
	{
		Juego.Start();
		Crt crt = Scene.Get<Crt>();
		// The copy keeps the circuit's own criterion unchanged while each copy forces exactly one
		// double variable.
		CriterioMst simples = GameDefs.instance.circuits[0].critMst, dobles = simples.Clone();
		foreach (CriterioXVar x in new[] { dobles.criterio1v, dobles.criterio2v, dobles.criterio3v })
		{
			x.forzeDVD = true;	// one double var
			x.varSDmin = x.varSDmax = 1;
		}
		// Three variable counts times two criteria make six generated games.
		for (int nv = 1; nv <= 3; nv++)
			foreach (CriterioMst cmst in new[] { simples, dobles })
			{
				crt.CreateGameFromCritMst(true, nv, cmst);
				GameDef g = crt.pgame;
				PgCtrlrGame2 pg2 = Scene.Get<PgCtrlrGame2>();
				Assert.Equal(nv, g.numVars);
				Assert.InRange(g.numDigits, crt.criterioW3.digitsMin, crt.criterioW3.digitsMax);
				Assert.True(crt.gPistas.Sum(p => p.pProps.Length) >= crt.criterioW3.propsMin);
				Assert.True(pg2.numPistas <= pg2.numMaxPistas);
				Assert.Equal(cmst == dobles ? 1 : 0, g.gamevars.Count(x => x.tipoVar == TipoVar.doble));
				// Neither the two symbols of a type 1 prop nor the lower two of a type 4 prop may
				// share a value; -1 (no value) is left out.
				Assert.DoesNotContain(crt.gPistas.SelectMany(p => p.isimbolos.Where((s, j) => p.pProps[j] == 1)), s => s.arrayInfSim[0].idValorPpal != -1 && s.arrayInfSim[0].idValorPpal == s.arrayInfSim[1].idValorPpal);	// no "X followed by X"
				Assert.DoesNotContain(crt.gPistas.SelectMany(p => p.isimbolos.Where((s, j) => p.pProps[j] == 4)), s => s.arrayInfSim[2].idValorPpal != -1 && s.arrayInfSim[2].idValorPpal == s.arrayInfSim[3].idValorPpal);	// no block with one symbol twice below
				// The solver's variable order depends on dificultad: with 3 variables and
				// dificultad 12 it is 0, 2, 1.
				int[] orden = nv == 1 ? new[] { 0 } : nv == 2 ? (g.dificultad == 0 ? new[] { 0, 1 } : new[] { 1, 0 })
					: g.dificultad == 11 ? new[] { 1, 0, 2 } : g.dificultad == 12 ? new[] { 0, 2, 1 } : g.dificultad == 14 ? new[] { 2, 1, 0 } : new[] { 0, 1, 2 };
				Kdb kdb = crt.kdb;
				// The game's name is the failure message, so a failing case can be told apart.
				Assert.True(kdb.KDB_SolverAll(g, crt.pgameAnswers, crt.pgamePistasInic, crt.gPistas, orden, crt.dKDB_P_false_ori, crt.dKDB_C_false_ori,
					crt.eKDB_P_false, crt.eKDB_C_false, new List<V3i>(), new List<V3i>(), new List<VDupla>(), ModoEchoTest.none), g.name);
				for (int v = 0; v < nv; v++)
				{
					// Variable v uses answers v*numDigits up to the next variable; for a simple
					// variable the colour is written as -1, the same text the solver's solutions
					// produce.
					IEnumerable<string> resp = Enumerable.Range(0, g.numDigits).Select(k => crt.pgameAnswers[v * g.numDigits + k]).Select(a => a.i + "," + (g.gamevars[v].tipoVar == TipoVar.doble ? a.f : -1));
					// Only the first solution is compared, taken from solsD or solsP depending on
					// the variable's type.
					IEnumerable<string> sol = g.gamevars[v].tipoVar == TipoVar.doble ? kdb.solsD[v].listSoluciones[0].arrayV2i.Select(a => a.i + "," + a.f)
						: kdb.solsP[v].listSoluciones[0].arrayInts.Select(i => i + ",-1");
					Assert.Equal(resp, sol);
				}
			}
	}

	// the circuit's criterion shares the trues and props among the variables: by its table row, and by each variable's own settings
	[Fact]
	public void CriterioMstSharesTruesAndPropsAmongVariables()
	{
		Juego.Start();
		Crt crt = Scene.Get<Crt>();
		CriterioMst cmst = GameDefs.instance.circuits[0].critMst.Clone();
		// With dFLmin 0 and one variable of 3 digits, propsMin comes out as 2, one less than the
		// digits.
		cmst.criterio1v.dFLmin = 0;
		crt.CreateGameFromCritMst(true, 1, cmst);	// row of 3 simple digits: 2 trues
		Assert.Equal(crt.pgame.numDigits - 1, crt.criterioW3.propsMin);
		cmst.criterio2v.fdf_DTmin = cmst.criterio2v.fdf_DTmax = 13;	// row of 6 trues: one double var
		crt.CreateGameFromCritMst(true, 2, cmst);
		Assert.Equal(1, crt.pgame.gamevars.Count(x => x.tipoVar == TipoVar.doble));
		cmst.criterio2v.propsAdicMin = cmst.criterio2v.propsExtraMin = 6;
		Criterio2Vars c2;
		// ToCriterio2v is called until it gives varsSD 4, since a single call is not bound to that
		// split.
		do c2 = cmst.ToCriterio2v(); while (c2.varsSD != 4);	// the first var double
		// The minimum of 6 is split between the two variables, so each sum must still be 6.
		Assert.Equal(6, c2.cvar1.propsAdicMin + c2.cvar2.propsAdicMin);
		Assert.Equal(6, c2.cvar1.propsExtraMin + c2.cvar2.propsExtraMin);
		cmst.criterio2v.digitsMin = cmst.criterio2v.digitsMax = 6;
		cmst.criterio2v.fdf_DTmin = cmst.criterio2v.fdf_DTmax = 45;	// row of 11 trues in 6 digits: dtom up to 50
		Assert.Equal(50, cmst.ToCriterio2v().dtomMax);

		CriterioXVar v3 = cmst.criterio3v;
		v3.forzeDVD = true;
		v3.varSDmin = v3.varSDmax = 3;	// three double vars
		v3.varRobusta = 1;
		v3.varsPS = 4;
		v3.incrEPmin = 20;
		cmst.civ1.bloqueda = cmst.civ2.bloqueda = true;	// locks of the two-variable criterion
		Criterio3Vars c3 = cmst.ToCriterio3v();
		// With one lock the per-variable minimums must add up to between propsMin and propsMin +
		// 5, and incrEPmin 20 reaches every variable.
		Assert.InRange(c3.cvar1.lMIn + c3.cvar2.lMIn + c3.cvar3.lMIn, c3.propsMin, c3.propsMin + 5);
		Assert.Equal(new[] { -1, 3, 3 }, new[] { c3.cvar1.deF, c3.cvar2.deF, c3.cvar3.deF });
		Assert.Equal(new[] { 20, 20, 20 }, new[] { c3.cvar1.incrEPmin, c3.cvar2.incrEPmin, c3.cvar3.incrEPmin });
		v3.varsPS = 3;
		cmst.civ3.bloqueda = true;	// locks the first of the three vars alone
		// Locking civ3 as well changes what the second variable gets, while incrEPmin still
		// reaches the third.
		c3 = cmst.ToCriterio3v();
		Assert.Equal(-1, c3.cvar2.deF);
		Assert.Equal(20, c3.cvar3.incrEPmin);
	}

	// a small puzzle its clues determine, one they don't, and a candidate that breaks a false pair
	[Fact]
	public void KdbSolvesSmallPuzzles()
	{
		Juego.Start();
		Kdb kdb = Scene.Get<Kdb>();
		// One simple variable of 3 digits, laid out as 1 row of 3 columns.
		GameDef g = new GameDef { name = "t", numVars = 1, numDigits = 3, numRows = 1, numCols = 3, tipoAnswrs = TipoAnswers.xRrows, numSlvs = 1,
			gamevars = new[] { new GameVar(0, TipoVar.sencilla, 0, 3, 0, 3, 2, 0, 0, 0) } };
		V2i[] resp = { new V2i(2, -1), new V2i(0, -1), new V2i(1, -1) };
		V2i[] inic = Enumerable.Repeat(new V2i(-1, -1), 3).ToArray();
		List<Pista> pistas = new List<Pista>();
		// One clue links symbols 2 and 0 only, which leaves more than one order, so the solve
		// fails.
		GameDefsCreatePistasR1.AddPista_1P(pistas, true, new InfProp { ixProp = 1, isims = new[] { new InfSim(0, 2, -1), new InfSim(0, 0, -1) } });
		bool Resuelve() => kdb.KDB_SolverAll(g, resp, inic, pistas, new[] { 0 }, new[] { new ArrayListV2i() }, new[] { new ArrayListV2i() },
			new[] { new ArrayListInts() }, new[] { new ArrayListInts() }, new List<V3i>(), new List<V3i>(), new List<VDupla>(), ModoEchoTest.none);
		Assert.False(Resuelve());

		// The second clue links 0 and 1, and the two together give the single order 2, 0, 1.
		GameDefsCreatePistasR1.AddPista_1P(pistas, true, new InfProp { ixProp = 1, isims = new[] { new InfSim(0, 0, -1), new InfSim(0, 1, -1) } });
		Assert.True(Resuelve());
		Assert.Equal(new[] { 2, 0, 1 }, kdb.solsP[0].listSoluciones.Single().arrayInts);
		Assert.True(kdb.TestSol(1, new[] { 2, 0, 1 }, 0));
		// Marking the pair (0, 1) as false makes TestSol reject the same candidate.
		kdb.dKDB_P_false[0].listV2i.Add(new V2i(0, 1));
		Assert.False(kdb.TestSol(1, new[] { 2, 0, 1 }, 0));
	}
}
