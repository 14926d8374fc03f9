/*
 * Drives the learning pages through Juego.Do commands, with direct calls and Loop.Run where
 * needed, and checks which panels, pages and pop-ups are active and how the counters in
 * cfgActual.gst grow. AlPanel opens a main panel and confirms the switch before a test begins. One
 * test works out the level 2 answer itself by trying every truth assignment of the clues' facts
 * and compares it with the game's.
 */
using System.Linq;
using GameHost;
using UnityEngine.StandIn;
using Xunit;

// Learning levels 1 and 2, tutorial stories, help browser, learn index
public class AprenderTests
{
	/// <summary>
	/// Checking panelActivo here means a later failure cannot come from the switch itself.
	/// </summary>
	static naveCtrlr AlPanel(int p)
	{
		naveCtrlr nc = Juego.Start();
		Juego.Do("tap naveCtrlr.UpadteActivePanels " + p);
		Juego.Do("wait 1");
		Assert.Equal(p, nc.panelActivo);
		return nc;
	}

	[Fact]
	public void Level1ClueIsAnsweredTrueOrFalseAndTold()
	{
		naveCtrlr nc = AlPanel((int)MainPanel.info);
		PgCtrlrInfo1 p1 = Scene.Get<PgCtrlrInfo1>();
		pistaInfoCtrlr pic = Scene.Get<pistaInfoCtrlr>();
		wAciertoFallo popup = Scene.Get<wAciertoFallo>();
		// The returned text must not mention an error; the first new game makes nL1 equal 1.
		Assert.DoesNotContain("error", Juego.Do("tap PgCtrlrInfo1.BtNewGame"));
		Assert.Equal(1, nc.cfgActual.gst.nL1);
		Assert.True(p1.gameInfoInic && p1.gamePistas.Length > 0);
		Assert.Equal(p1.gamePistas[0].esTrue, pic.pista_tf);
		Assert.True(pic.pistaContentRect.childCount >= p1.gamePistas[0].pProps.Length);
		// The info clue takes its top margin from the game page: 9 set there becomes 9 after
		// RecalcScreenPos.
		Scene.Get<PgCtrlrGame2>().marginPanelPistaTopNor = 9;	// the clue layout of the game page
		Juego.Do("tap PgCtrlrInfo1.RecalcScreenPos");
		Assert.Equal(9, pic.marginPanelPistaTop);

		// The matching button shows the OK text and disables the True button; the pop-up is gone
		// two seconds later.
		Juego.Do("tap pistaInfoCtrlr." + (pic.pista_tf ? "ClicTrue" : "ClicFalse"));
		Assert.True(popup.gameObject.activeSelf && popup.txOk.gameObject.activeSelf && !popup.txFail.gameObject.activeSelf);
		Assert.False(pic.rtButTrue.GetComponent<UnityEngine.UI.Button>().enabled);
		Juego.Do("wait 2");
		Assert.False(popup.gameObject.activeSelf);

		// pistaActual counts from 1, so clue 2 is gamePistas[1]; the wrong button then shows the
		// failure text.
		Juego.Do("tap pistaInfoCtrlr.BtNextPista");
		Juego.Do("wait 1");
		Assert.Equal(2, pic.pistaActual);
		Assert.Equal(p1.gamePistas[1].esTrue, pic.pista_tf);
		Juego.Do("tap pistaInfoCtrlr." + (pic.pista_tf ? "ClicFalse" : "ClicTrue"));
		Assert.True(popup.txFail.gameObject.activeSelf && !popup.txOk.gameObject.activeSelf);
	}

	[Fact]
	public void Level2DeducesTrueFalseOrUnknown()
	{
		naveCtrlr nc = AlPanel((int)MainPanel.info);
		L2Ctrlr l2 = Scene.Get<L2Ctrlr>();
		wAciertoFallo popup = Scene.Get<wAciertoFallo>();
		Assert.True(l2.gemeL2Inic);
		Juego.Do("tap L2Ctrlr.IncrDificultad");
		Assert.Equal(2, l2.l2DificultadActual);
		Juego.Do("tap L2Ctrlr.BtNewGameL2");
		Assert.Equal(1, nc.cfgActual.gst.nL2);
		Assert.DoesNotContain("error", Juego.Do("tap L2Ctrlr.ZoomPistas 3"));
		Assert.True(l2.numPistas >= 2);
		Assert.Equal(l2.numPistas, l2.contentRect.childCount);
		Assert.Equal(1, l2.Xcontainer.childCount);

		// The test relies on (int)x_tf indexing this array as 0 unknown, 1 true, 2 false; the next
		// index mod 3 is always wrong, e.g. 2 gives 0, Unknown.
		string[] botones = { "ClickRespuestaUnknown", "ClickRespuestaTrue", "ClickRespuestaFalse" };
		Juego.Do("tap L2Ctrlr." + botones[(int)l2.x_tf]);
		Assert.True(popup.txOk.gameObject.activeSelf);
		Juego.Do("wait 2");
		Juego.Do("tap L2Ctrlr." + botones[((int)l2.x_tf + 1) % 3]);
		Assert.True(popup.txFail.gameObject.activeSelf);
	}

	// the answer taken as right is what the clues imply about the prop shown (a prop named by one clue only)
	[Fact]
	public void Level2AnswerIsWhatTheCluesImply()
	{
		AlPanel((int)MainPanel.info);
		L2Ctrlr l2 = Scene.Get<L2Ctrlr>();
		for (int g = 0; g < 8; g++)
		{
			// Difficulties 1 to 4, twice each.
			l2.SetDificultad(1 + g % 4);
			l2.NewGameL2();
			Pista[] ps = l2.gpistas.Take(l2.numPistas).ToArray();
			// Each prop becomes a key of its name and its symbols' variable and value ids, so one
			// fact in two clues gets one key.
			string[][] props = ps.Select(p => p.isimbolos.Select((a, i) => p.pProps[i] + ":" + string.Join(",", a.arrayInfSim.Select(x => x.idVar + "/" + x.idValorPpal + "/" + x.idValorSec))).ToArray()).ToArray();
			string[] ks = props.SelectMany(k => k).Distinct().ToArray();
			// Bit i of a mask is the truth of ks[i], so 3 keys try all 8 masks; a mask is kept
			// when every clue then evaluates to its esTrue.
			var sols = Enumerable.Range(0, 1 << ks.Length).Where(m => ps.Select((p, j) => {
				bool[] v = props[j].Select(k => (m >> System.Array.IndexOf(ks, k) & 1) == 1).ToArray();
				// A one-prop clue is its fact; two props combine as and for Y, or for Or, else
				// true when they differ.
				bool r = v.Length == 1 ? v[0] : p.tipoPista == TipoPista.Y ? v[0] && v[1] : p.tipoPista == TipoPista.Or ? v[0] || v[1] : v[0] != v[1];
				return r == p.esTrue;
			}).All(ok => ok)).ToArray();
			Assert.NotEmpty(sols);
			// Among keys named by one clue only, one must match x_tf: unknown when kept masks give
			// it both values, otherwise their common value.
			Assert.Contains(ks.Where(k => props.Count(pp => pp.Contains(k)) == 1), k => {
				bool[] vs = sols.Select(m => (m >> System.Array.IndexOf(ks, k) & 1) == 1).Distinct().ToArray();
				return (vs.Length > 1 ? Kbool.unknown : vs[0] ? Kbool.cierto : Kbool.falso) == l2.x_tf;
			});
		}
	}

	[Fact]
	public void TutorialStoriesPlayAndLeave()
	{
		naveCtrlr nc = AlPanel((int)MainPanel.learn);
		scCtrlr sc = Scene.Get<scCtrlr>();
		Juego.Do("tap scCtrlr.Entradilla 0");
		Juego.Do("wait 2");
		Assert.True(sc.canvas.gameObject.activeSelf && sc.portada.gameObject.activeSelf);
		Assert.True(sc.asPanelsMore.All(s => s.pags[0].gameObject.activeSelf));

		// Panel 2 opens istories[1]; two seconds later it is on page 1 with no tap, and nS2 counts
		// it.
		Juego.Do("tap scCtrlr.ChangeToPanel 2");
		Juego.Do("wait 2");
		sStory st = (sStory)sc.istories[1];
		Assert.False(sc.portada.gameObject.activeSelf);
		Assert.True(st.gameObject.activeSelf && st.pags[0].gameObject.activeSelf);
		Juego.Do("wait 2");
		Assert.Equal(1, st.GetPagActual());
		Assert.True(st.pags[1].gameObject.activeSelf && !st.pags[0].gameObject.activeSelf);
		Assert.Equal(1, nc.cfgActual.gst.nS2);

		// Leaving closes the canvas and adds time to tTotTut.
		Juego.Do("tap scCtrlr.Salidilla");
		Juego.Do("wait 3");
		Assert.False(sc.canvas.gameObject.activeSelf);
		Assert.True(nc.cfgActual.gst.tTotTut > 0);

		Juego.Do("tap scCtrlr.Entradilla 1");
		Juego.Do("wait 3");
		Assert.Equal(1, nc.cfgActual.gst.nS1);
		Assert.True(sc.istories[0].gameObject.activeSelf);
		Juego.Do("tap scCtrlr.btGoToPanelLearning 1");
		Juego.Do("wait 3");
		Assert.False(sc.canvas.gameObject.activeSelf);
		Assert.Equal((int)MainPanel.info, nc.panelActivo);
		Assert.Equal(1, Scene.Get<PnlCtrlInfo>().GetPagActual());	// learning level 2's page
	}

	// also a pop-up opened and closed through the code that calls it
	[Fact]
	public void HelpBrowserOpensByCodeTurnsPagesAndCloses()
	{
		naveCtrlr nc = Juego.Start();
		PanelInfoOps pio = Scene.Get<PanelInfoOps>();
		// Each code is opened by a direct call and given one second of frames; the 7 openings
		// leave nInfo at 7.
		foreach (string cod in new[] { "howstart", "novedades", "index", "explore", "howsolver", "resumentool", "howanotations" })
		{
			nc.OpenInfoOps(cod);
			Loop.Run(1);
			Assert.True(pio.EstaActivo());
			Assert.Equal(cod, pio.pagsPanelActual.cod);
		}
		Juego.Do("tap PanelInfoOps.btExit");
		Assert.False(pio.EstaActivo());
		Assert.Equal(7, nc.cfgActual.gst.nInfo);

		// The score panel's info button opens explore at page 4.
		Juego.Do("tap PnlCtrlStart.BtScorePanelInfo");
		Assert.Equal("explore", pio.pagsPanelActual.cod);
		Assert.True(pio.pagsPanelActual.pags[4].gameObject.activeSelf);
		Juego.Do("tap PanelInfoOps.NextPage");
		Assert.Equal(4, pio.pagsPanelActual.pagActual);	// last page, nothing to go back to
		Juego.Do("tap PanelInfoOps.HomePage");
		Assert.True(pio.pagsPanelActual.pags[0].gameObject.activeSelf && !pio.pagsPanelActual.pags[4].gameObject.activeSelf);
		Juego.Do("tap PanelInfoOps.GotoPage 2");
		Juego.Do("tap PanelInfoOps.PrevPage");
		Assert.Equal(1, pio.pagsPanelActual.pagActual);

		// From the index, PrevPage returns to explore at page 1, where it was left.
		Juego.Do("tap PanelInfoOps.btGotoPanel0");
		Assert.Equal("index", pio.pagsPanelActual.cod);
		Juego.Do("tap PanelInfoOps.PrevPage");	// back to where it came from
		Assert.Equal("explore", pio.pagsPanelActual.cod);
		Assert.Equal(1, pio.pagsPanelActual.pagActual);
		Assert.True(pio.pagsPanelActual.pags[1].gameObject.activeSelf);
	}

	[Fact]
	public void LearnIndexLeadsToStoriesAndLevels()
	{
		naveCtrlr nc = AlPanel((int)MainPanel.learn);
		PgCtrlrInfo0 p0 = Scene.Get<PgCtrlrInfo0>();
		// Exactly one of the horizontal and vertical panels is active, since the two flags must
		// differ.
		Assert.True(Scene.Get<PnlCtrlrIndiceAyuda>().ready);
		Assert.True(p0.panelHor.gameObject.activeSelf != p0.panelVer.gameObject.activeSelf);
		Assert.True(p0.rtPanelesVideoHalf[0].sizeDelta.x > 0);
		foreach (string k in new[] { "RightArrow", "RightArrow", "RightArrow", "Return" })	// the d-pad to the third tutorial's tile
			Juego.Do("key " + k);
		Juego.Do("wait 3");
		Assert.True(Scene.Get<scCtrlr>().istories[2].gameObject.activeSelf);
		Assert.Equal(1, nc.cfgActual.gst.nS3);
		Juego.Do("tap scCtrlr.Salidilla");
		Juego.Do("wait 3");
		// ActiveInfopag 0 switches to the info panel with a level 1 game started.
		Juego.Do("tap naveCtrlr.ActiveInfopag 0");
		Juego.Do("wait 1");
		Assert.Equal((int)MainPanel.info, nc.panelActivo);
		Assert.True(Scene.Get<PgCtrlrInfo1>().gameInfoInic);
	}
}
