/*
 * Plays generated games and checks the clue, help, wildcard, solver, annotation, summary and
 * professor features against the game's own solution. Partida starts a game in grade 0 or 1, and
 * G2 fetches the game controller anew on each use, since every Juego.Start rebuilds the scene.
 * Most tests tap a tool, wait, then compare counts, messages (MsgsSolver.msgActual), scores or
 * annotations; an annotation is 10 for a symbol true in the solution (realTF 1) and 20 for a false
 * one. The last test checks the equality rules of V2i, InfSim and the dupla lists directly.
 */
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Clues, clue help, wildcards, solver/annotations/summary and the professor guide, played in a game
public class PistasTests
{
	/// <summary>
	/// Read through Scene.Get on every access, so it never holds a controller from an earlier
	/// start.
	/// </summary>
	static PgCtrlrGame2 G2 => Scene.Get<PgCtrlrGame2>();

	// a new game; grade 1 is outside the first circle, where annotations and solver are open to everyone
	static naveCtrlr Partida(bool grado1 = false)
	{
		naveCtrlr nc = Juego.Start();
		if (grado1)
			Juego.Do("tap naveCtrlr.SelectNewGrade 1");
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		// Grade 0 starts with annotations on and grade 1 with them off; the assert fails if a
		// start lands the other way.
		Assert.Equal(grado1, !G2.anotationsOn);
		return nc;
	}

	[Fact]
	public void MasPistasHastaElMaximoYDespuesConPenalizacion()
	{
		naveCtrlr nc = Partida();
		PgCtrlrGame2 g2 = G2;
		// Up to 30 new games are drawn looking for one with extra clues beyond the maximum; if
		// none turns up, the test goes on with the last.
		for (int k = 0; k < 30 && g2.numPistasAdic == 0; k++)
			Juego.Do("tap naveCtrlr.GoGamePanel true");
		int pts = nc.puntuacionGameActual, max = g2.numMaxPistas, coste = Scene.Get<PanelAnswerCtrlr>().critGame.puntosXpista;
		// Showing clues up to the maximum is free: the score is unchanged and no cost text
		// appears.
		Juego.Do("tap PgCtrlrGame2.NextNhastapista " + max);
		Juego.Do("wait 10");
		Assert.Equal(max, g2.numPistas);
		Assert.Equal(pts, nc.puntuacionGameActual);
		Assert.DoesNotContain("txWClue", Juego.Do("show"));

		// One clue past the maximum costs puntosXpista, taken from the score and shown as "- " and
		// the cost.
		Juego.Do("tap PgCtrlrGame2.MorePistas");
		Assert.Contains("PnlCtrltGame.txWClue: - " + coste, Juego.Do("show"));
		Assert.Equal(max + 1, g2.numPistas);
		Assert.Equal(pts - coste, nc.puntuacionGameActual);

		// the clues the logic needs: the maximum (and the first additional one)
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		Juego.Do("tap PgCtrlrGame2.MaxPistasLogicas");
		Juego.Do("wait 10");
		// The logic's clues are the maximum plus one if the game has extra ones, capped at all it
		// has: a maximum of 6 with extras and 9 in all shows 7.
		Assert.Equal(Mathf.Min(g2.numMaxPistas + (g2.numPistasAdic > 0 ? 1 : 0), g2.gpistas.Length), g2.numPistas);
		// on to a game without annotations: the panel switch ends (no clue panel left from the other game)
		Juego.Do("tap naveCtrlr.SelectNewGrade 1");
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		Juego.Do("wait 1");
		// After moving to a grade 1 game, annotations are off and the panel curtain is not left
		// showing.
		Assert.False(g2.anotationsOn || nc.cpc.telonPaneles.gameObject.activeSelf);
	}

	[Fact]
	public void AyudaDeUnaPistaYDeSuOperador()
	{
		Partida();
		// Buttons carry a 1-based order, so clue data is read at orden - 1; the first button whose
		// clue type is at most Or in the enum is used.
		BtHelpPista bh = G2.contentRect.GetComponentsInChildren<BtHelpPista>().First(b => G2.gpistas[b.orden - 1].tipoPista <= TipoPista.Or);
		PistasHelp ph = Scene.Get<PistasHelp>();
		bh.GetComponent<Button>().onClick.Invoke();	// the clue's own button
		Assert.True(ph.rtPanel.gameObject.activeSelf);
		Assert.Equal(bh.orden.ToString(), ph.txOrden.text);
		// Opening from the clue's own button uses mode 1 and a definition index, and the panel
		// closes itself within the wait.
		Assert.Equal(1, ph.modoActual);
		Assert.True(ph.ixDefs >= 0);
		Juego.Do("wait 3");
		Assert.False(ph.rtPanel.gameObject.activeSelf);

		// the learning page's clue: its operator
		Juego.Do("tap PgCtrlrInfo1.BtNewGame");
		pistaInfoCtrlr pic = Scene.Get<pistaInfoCtrlr>();
		PistasOpInfo po = Scene.Get<PistasOpInfo>();
		Juego.Do("tap PistasOpInfo.Open");
		Assert.True(po.rtPanel.gameObject.activeSelf);
		Assert.Equal(pic.idPista, po.idPista);
		RepoSprite rs = Scene.Get<RepoSprite>();
		// A one-prop clue shows the empty icon; otherwise the icon matches its operator, Y, Or, or
		// any other as Xor.
		Assert.Same(pic.pista_nProps == 1 ? po.spVacio : pic.pistaOp == TipoPista.Y ? rs.spopY : pic.pistaOp == TipoPista.Or ? rs.spopOr : rs.spopXor, po.imOp.sprite);
		Juego.Do("tap PistasOpInfo.Open");
		// A second Open on the same panel switches it to mode 2.
		Assert.Equal(2, po.modoActual);
	}

	// the operator icons of each shown clue (its content holds props and, between them, operators)
	static List<Sprite> Ops(int pista)
	{
		// Child 2 of a clue object is its content; operator images are picked out by the name
		// prefix, in child order.
		Transform content = G2.goPistas[pista].transform.GetChild(2);
		return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i)).Where(t => t.name.StartsWith("PgCtrlrGame2.op"))
			.Select(t => t.GetComponent<Image>().sprite).ToList();
	}

	[Fact]
	public void PistasComoTextoOIconosYZoom()
	{
		Partida(true);
		PgCtrlrGame2 g2 = G2;
		RepoSprite rs = Scene.Get<RepoSprite>();
		Juego.Do("tap PgCtrlrGame2.SwitchShowCLuesText");
		// The first switch turns the clue texts into icons.
		Assert.False(g2.showCluesText);
		for (int i = 0; i < g2.numPistas; i++)
		{
			TipoPista tp = g2.gpistas[i].tipoPista;
			// In icon mode each clue's operators are all its type's one icon, one fewer than its
			// props: a clue of 3 props shows 2.
			Sprite icono = tp == TipoPista.Y ? rs.spopY : tp == TipoPista.Xor ? rs.spopXor : rs.spopOr;
			Assert.Equal(3, g2.goPistas[i].transform.childCount);
			Assert.All(Ops(i), s => Assert.Same(icono, s));
			Assert.Equal(g2.gpistas[i].nProps - 1, Ops(i).Count);
		}
		Juego.Do("tap PgCtrlrGame2.SwitchShowCLuesText");
		Assert.True(g2.showCluesText);
		// Back in text mode a fourth child holds the text and the operators become separators.
		Assert.Equal("pistaContentText", g2.goPistas[0].transform.GetChild(3).name);
		Assert.All(Ops(0), s => Assert.Same(rs.spopSeparador, s));

		// zoom: the clues grow with it; out of its range it is ignored
		float h = g2.goPistas[0].GetComponent<RectTransform>().sizeDelta.y;
		Juego.Do("slide PgCtrlrGame2.sliderZoom 2");
		Assert.Equal(2f, g2.zoomX);
		// Compared to 3 decimals: a zoom of 2 doubles each clue's height.
		Assert.Equal(2 * h, g2.goPistas[0].GetComponent<RectTransform>().sizeDelta.y, 3);
		Juego.Do("tap PgCtrlrGame2.SetZoomPistas 5");
		// 5 is outside the zoom range, so the zoom stays 2; the touch zoom of 1.5 then takes it
		// from 2 to 2.2.
		Assert.Equal(2f, g2.zoomX);
		Juego.Do("tap PgCtrlrGame2.SetTouchZoomPistas 1.5");
		Assert.Equal(2.2f, g2.zoomX, 3);
	}

	[Fact]
	public void ComodinMuestraLasRespuestasMalYSeAgota()
	{
		naveCtrlr nc = Partida();
		PanelAnswerCtrlr pa = Scene.Get<PanelAnswerCtrlr>();
		MsgsSolver ms = Scene.Get<MsgsSolver>();
		V2i ok = Scene.Get<PgCtrlrGame1>().gameAnswers[0];
		// A wrong answer: value 1 if the right one is 0, else 0, keeping the right f.
		pa.userAnswers[0] = new V2i(ok.i == 0 ? 1 : 0, ok.f);	// a wrong answer put by the player
		Juego.Do("tap PanelAnswerCtrlr.ResetAnswerOks");
		Juego.Do("wait 1");
		// ResetAnswerOks flags the wrong answer with message 7 and uses the first check.
		Assert.Equal(7, ms.msgActual);
		Assert.Equal(1, pa.dimeoksActual);

		int pts = nc.puntuacionGameActual;
		Juego.Do("tap PanelAnswerCtrlr.MuestraAnswersComodDelay");
		Juego.Do("wait 6");
		// The wildcard costs puntosXsalvavidas, clears the wrong answer to -1 and counts one use.
		Assert.Equal(pts - pa.critGame.puntosXsalvavidas, nc.puntuacionGameActual);
		Assert.Equal(-1, pa.userAnswers[0].i);
		Assert.Equal(1, pa.comodinesUsed);

		// Checks run until maxDimeoks is reached, bounded at 20 tries; one more then gives message
		// 8 and no count past the maximum.
		for (int k = 0; k < 20 && pa.dimeoksActual < pa.maxDimeoks; k++)
		{
			Juego.Do("tap PanelAnswerCtrlr.ResetAnswerOks");
			Juego.Do("wait 1");
		}
		Juego.Do("tap PanelAnswerCtrlr.ResetAnswerOks");
		Juego.Do("wait 1");
		Assert.Equal(8, ms.msgActual);
		Assert.Equal(pa.maxDimeoks, pa.dimeoksActual);
		Juego.Do("tap PanelAnswerCtrlr.MuestraAnswersComodDelay");
		Juego.Do("wait 6");
		// With the checks used up, the wildcard leaves the answer panel in state "none".
		Assert.Equal("none", pa.estado);
	}

	[Fact]
	public void SolverYAnotacionesSinProSePaganConComodinesDorados()
	{
		naveCtrlr nc = Partida(true);
		PgCtrlrGame2 g2 = G2;
		Juego.Do("tap PgCtrlrGame2.SwitchMenuSolver");
		// Without pro or goldens the menu offers the non-golden button and the promos panel, and
		// the solver stays off; annotations likewise stay off.
		Assert.True(g2.goButSolverActivNoGolden.activeInHierarchy);
		Assert.True(g2.goPnlSolverActivpromos.activeInHierarchy);
		Assert.False(g2.solverActivado);
		Juego.Do("tap PgCtrlrGame2.SwitchAnotations");
		Assert.True(g2.goButAnotActivNoGolden.activeInHierarchy);
		Assert.False(g2.anotationsOn);

		Juego.Do("type PnlCtrlAdv.inpPromo LOGIC10");
		Juego.Do("tap PnlCtrlAdv.btGetPromo");
		Juego.Do("wait 2");
		// The promo code adds 10 golden wildcards, shown on the solver's golden button.
		Assert.Equal(10, nc.GoldenAvailables);
		Assert.True(g2.goButSolverActivGolden.activeInHierarchy);
		Assert.Equal("10", g2.txSolverNumGoldens.text);

		Juego.Do("tap PgCtrlrGame2.UseSolverGolden");
		Assert.True(g2.solverActivado);
		Assert.True(g2.rtPanelSolverMenu.gameObject.activeInHierarchy);
		bool faltan = g2.numPistas < g2.numMaxPistas;
		Juego.Do("tap PgCtrlrGame2.BtSolverNextStep");	// not all clues yet: it shows them and says so
		Juego.Do("wait 10");
		// If clues were still hidden, the first step shows message 2 and reveals them up to the
		// maximum.
		Assert.True(!faltan || Scene.Get<MsgsSolver>().msgActual == 2);
		Assert.True(g2.numPistas >= g2.numMaxPistas);
		Juego.Do("tap PgCtrlrGame2.UseGoldenAnotation");
		Assert.True(g2.anotationsOn);
		Juego.Do("wait 2");
		// Two goldens used, one for the solver and one for annotations, leave 8, and the synced
		// count agrees.
		Assert.Equal(8, nc.GoldenAvailables);
		Assert.Equal(8, nc.cfgActual.lastGoldensSync);	// the server counts the used ones

		Juego.Do("tap PgCtrlrGame2.ActivaResumen");
		Assert.True(g2.resumenOn && g2.rtPanelResumen.gameObject.activeInHierarchy);
		Juego.Do("tap PgCtrlrGame2.SwitchResumenFiltros 1");
		// Filter 1 leaves only f1 on.
		Assert.True(g2.f1 && !g2.f0 && !g2.f2);
	}

	[Fact]
	public void ElProfesorExplicaLasDeduccionesYCorrigeRespuestas()
	{
		Partida();
		PgCtrlrGame2 g2 = G2;
		ProfessorInfo pr = Scene.Get<ProfessorInfo>();
		MsgsSolver ms = Scene.Get<MsgsSolver>();
		// The first deduction step reveals the missing clues; the second makes the professor
		// explain one, the text beginning with one of the first dictionary entry's strings.
		Juego.Do("tap PgCtrlrGame2.SolverNextDeduct");
		Juego.Do("wait 10");
		Assert.True(g2.numPistas >= g2.numMaxPistas);
		Juego.Do("tap PgCtrlrGame2.SolverNextDeduct");
		Juego.Do("wait 3");
		string[] explicaciones = Scene.Get<SolverEye>().diccSolver[0].arrayStrings;
		Assert.Contains(explicaciones, e => pr.txPpal.text.StartsWith(e));
		Juego.Do("wait 5");
		List<AnotatSymb> anotados = g2.lsSymbs.Where(s => s.anotacion != 0).ToList();
		Assert.NotEmpty(anotados);
		// Every symbol the professor annotated is annotated right: 10 when true, 20 when false.
		Assert.All(anotados, s => Assert.Equal(s.realTF == 1 ? 10 : 20, s.anotacion));

		Juego.Do("tap PgCtrlrGame2.BtChkWrongAnswers");
		// With no wrong answers the check shows message 3; after a wrong one is put in, message 4,
		// and cleaning sets it back to -1.
		Assert.Equal(3, ms.msgActual);
		PanelAnswerCtrlr pa = Scene.Get<PanelAnswerCtrlr>();
		V2i ok = Scene.Get<PgCtrlrGame1>().gameAnswers[0];
		pa.userAnswers[0] = new V2i(ok.i == 0 ? 1 : 0, ok.f);
		Juego.Do("tap PgCtrlrGame2.BtChkWrongAnswers");
		Assert.Equal(4, ms.msgActual);
		Juego.Do("tap PgCtrlrGame2.CleanWrongAnswers");
		Juego.Do("wait 4");
		Assert.Equal(-1, pa.userAnswers[0].i);

		// all the steps at once: every symbol annotated as the solution says, then on to the answers
		Juego.Do("tap PgCtrlrGame2.ProfesorSolverAllStep");
		Juego.Do("wait 15");
		Assert.All(g2.lsSymbs, s => Assert.Equal(s.realTF == 1 ? 10 : 20, s.anotacion));
		// After all steps the professor stands at the answer panel's first action, and the next
		// answer step fills at least one answer as in the solution.
		Assert.Equal(g2.pPanAnswInic, pr.panelAccionActual);
		Juego.Do("tap PgCtrlrGame2.BtSolverNextAnswer");
		Juego.Do("wait 8");
		Assert.Contains(Enumerable.Range(0, pa.numAnswrs), i => pa.userAnswers[i].Equal(Scene.Get<PgCtrlrGame1>().gameAnswers[i]));
	}

	[Fact]
	public void LasDeduccionesDelSolverSonCiertasEnLaSolucion()
	{
		naveCtrlr nc = Partida();
		SolverEye se = Scene.Get<SolverEye>();
		PanelAnswerCtrlr pa = Scene.Get<PanelAnswerCtrlr>();
		for (int k = 0; k < 8; k++)
		{
			// Each round draws a new game, eight in all.
			nc.GoGamePanel(true);
			V2i[] sol = Scene.Get<PgCtrlrGame1>().gameAnswers;
			// what each single-symbol prop says, read straight from the solution
			foreach (AnotatSymb s in G2.lsSymbs.Where(s => s.ixProp == 0 && s.isims[0].idValorPpal >= 0))
			{
				// A single-symbol prop is true when row idVar of the solution holds its main value
				// with the matching secondary, -1 matching any: with 3 columns and idVar 2, cells
				// 6, 7 and 8 are searched.
				InfSim x = s.isims[0];
				bool esta = Enumerable.Range(0, pa.colsAnswrs).Select(c => sol[x.idVar * pa.colsAnswrs + c])
					.Any(v => v.i == x.idValorPpal && (x.idValorSec < 0 || v.f == x.idValorSec));
				Assert.Equal(esta ? 1 : 2, s.realTF);
			}
			// SolverPistasLog fills solverInfo; each deduction must give the same truth value as
			// the solution.
			se.SolverPistasLog();
			Assert.NotEmpty(se.solverInfo);
			Assert.All(se.solverInfo, i => Assert.Equal(G2.lsSymbs[i.symbIx].realTF, i.calcTF));
		}
	}

	[Fact]
	public void GuiaDelProfesorConElCodigo22222()
	{
		naveCtrlr nc = Juego.Start();
		MsgsSolver ms = Scene.Get<MsgsSolver>();
		Juego.Do("type PnlCtrlAdv.inpPromo 22222");
		Juego.Do("tap PnlCtrlAdv.btGetPromo");
		Juego.Do("wait 2");
		Assert.Equal(11, ms.msgActual);
		Assert.False(nc.EsProffPromo());

		nc.cfgActual.prNov = 9;	// a config that still holds the guide's uses
		Juego.Do("tap PnlCtrlAdv.btGetPromo");
		Juego.Do("wait 2");
		Assert.Equal(10, ms.msgActual);
		Assert.True(nc.EsProffPromo());

		// with the guide, outside the first circle: professor and solver open; each new game uses one
		Juego.Do("tap naveCtrlr.SelectNewGrade 1");
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		Assert.True(G2.goXprofesor.activeSelf && G2.solverActivado);
		Juego.Do("tap PgCtrlrGame2.StartSolver");
		Assert.True(G2.solverOn && G2.rtPanelSolverMenu.gameObject.activeInHierarchy);
		Juego.Do("tap PgCtrlrGame2.StartGameSameLevel");
		Assert.Equal(8, nc.cfgActual.prNov);

		// the other two buttons that switch it on
		nc.cfgActual.prNovActivo = 0;
		Juego.Do("tap PanelInfoOps.BtActivaProfPromo");
		Assert.True(nc.EsProffPromo());
		nc.cfgActual.prNovActivo = 0;
		Juego.Do("tap PgCtrlrGame2.ActivaProfPromo");
		Assert.True(nc.EsProffPromo());
	}

	[Fact]
	public void CuentasDelResumenEnUnaPartida()
	{
		Partida();
		PgCtrlrGame2 g2 = G2;
		for (int v = 0; v < g2.kD_DD.Length; v++)
		{
			bool senci = Scene.Get<SolverEye>().EsSenci(v);
			List<Dupla> ds = new List<Dupla>();
			foreach (AnotatSymb s in g2.lsSymbs.Where(s => s.realTF == 1 && s.duplaVar == v && (s.ixProp == 1 || s.ixProp == 4)))
			{
				// Kind 4 props hold two duplas; the second, isims 2 and 3, is used when the first
				// does not belong to variable v.
				int a = s.ixProp == 4 && s.isims[0].idVar != v ? 2 : 0;
				Dupla d = new Dupla(s.isims[a].ToV2i(), s.isims[a + 1].ToV2i());
				// A dupla counts if the variable is simple or all four components are known, and
				// only once.
				if ((senci || new[] { d.di.i, d.di.f, d.df.i, d.df.f }.All(x => x != -1)) && !ds.Any(e => e.di.Equal(d.di) && e.df.Equal(d.df)))
					ds.Add(d);
			}
			Assert.Equal(ds.Count, g2.kD_DD[v]);
			// kE_DD counts halves with any known component: a dupla (1,-1)-(-1,-1) adds 1.
			Assert.Equal(ds.Sum(d => (d.di.i != -1 || d.di.f != -1 ? 1 : 0) + (d.df.i != -1 || d.df.f != -1 ? 1 : 0)), g2.kE_DD[v]);
			// kEd_PP counts the distinct known i values over both halves.
			Assert.Equal(ds.SelectMany(d => new[] { d.di.i, d.df.i }).Where(x => x != -1).Distinct().Count(), g2.kEd_PP[v]);
			List<V2i> disj = g2.rPdisjxVar[v].listV2i;
			Assert.Equal(disj.Count, g2.kDd_PP[v]);
			Assert.True(disj.Count <= g2.kD_PP[v]);
			// The disjoint duplas of v number kDd_PP, at most kD_PP, and share no element.
			Assert.Equal(disj.SelectMany(p => new[] { p.i, p.f }).Count(), disj.SelectMany(p => new[] { p.i, p.f }).Distinct().Count());
		}
	}

	[Fact]
	public void ReglasDeIgualdadYCompatibilidadDeV2iEInfSim()
	{
		// -1 is "not said": compatible with anything, but not equal
		Assert.True(new V2i(2, -1).Compatible(new V2i(2, 5)));
		Assert.False(new V2i(2, 4).Compatible(new V2i(2, 5)));
		// CompatibleColor's flag decides whether a differing f is accepted.
		Assert.True(new V2i(2, 4).CompatibleColor(new V2i(2, 5), true));
		Assert.False(new V2i(2, 4).CompatibleColor(new V2i(2, 5), false));
		Assert.Contains(new V2i(1, 3), new List<V2i> { new V2i(1, 3) });
		Assert.True(new InfSim(1, 2, -1).IsEqual(new InfSim(1, 2, -1)));
		Assert.False(new InfSim(0, 2, -1).IsEqual(new InfSim(1, 2, -1)));
		Assert.True(new InfSim(1, 2, 3).ToV2i().Equal(new V2i(2, 3)));

		// the lists of duplas: Contains is equality, Existe/Compatible read -1 as "any"
		ArrayListDuplas ld = new ArrayListDuplas();
		ld.listDuplas.Add(new Dupla(new V2i(1, 2), new V2i(3, 4)));
		Assert.True(ld.Contains(new Dupla(new V2i(1, 2), new V2i(3, 4))));
		Assert.False(ld.Contains(new Dupla(new V2i(1, -1), new V2i(3, 4))));
		Assert.True(ld.Existe(new Dupla(new V2i(1, -1), new V2i(3, 4))));
		Assert.True(ld.Compatible(new Dupla(new V2i(1, -1), new V2i(-1, 4))));
		Assert.False(ld.Compatible(new Dupla(new V2i(1, -1), new V2i(-1, 5))));
		ArrayListV2i lv = new ArrayListV2i(new List<V2i> { new V2i(0, 1) });
		Assert.True(lv.Contains(new V2i(0, 1)) && !lv.Contains(new V2i(0, -1)) && lv.Compatible(new V2i(0, -1)));

		// Kdb's largest set of duplas with no element in common
		List<V2i> disj = new List<V2i>();
		// (1,2) shares an element with each of the others, so the largest disjoint set is (0,1)
		// and (2,3).
		Assert.Equal(2, Kdb.DuplasDisjuntas(new List<V2i> { new V2i(0, 1), new V2i(1, 2), new V2i(2, 3) }, disj));
		Assert.Equal(new[] { new V2i(0, 1), new V2i(2, 3) }, disj);
		// -1 is not taken as a shared element, so both (0,-1) and (-1,1) count.
		Assert.Equal(2, Kdb.DuplasDisjuntas(new List<V2i> { new V2i(0, -1), new V2i(-1, 1) }, disj));
	}
}
