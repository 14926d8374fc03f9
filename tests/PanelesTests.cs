using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using GameHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Start, panels, cockpit, pause, d-pad; server messages, statistics, genuine check, skip games
public class PanelesTests
{
	/// <summary>
	/// The private field is read by reflection. Renaming it breaks this test at run time, not at
	/// compile time.
	/// </summary>
	static readonly FieldInfo listo = typeof(naveCtrlr).GetField("listo", BindingFlags.NonPublic | BindingFlags.Instance);

	static void AssertSoloActivo(naveCtrlr nc, int p)
	{
		for (int i = 0; i < nc.cpc.panels.Length; i++)
			Assert.True(nc.cpc.panels[i].activeSelf == (i == p), "panel " + i + " active: " + nc.cpc.panels[i].activeSelf + " (expected only " + p + ")");
	}

	[Fact]
	public void TitleScreenSkipsWithAnyKeyThenFirstPanelReady()
	{
		naveCtrlr nc = Juego.Start();
		// The time a normal start takes, title screen played through.
		float normal = Time.time;
		Assert.False(nc.canvasStart.gameObject.activeSelf);
		AssertSoloActivo(nc, (int)MainPanel.start);

		// A separate data directory for the second start, unique per run through the GUID.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		Scene.Start();
		// Space is pressed on every frame until the new instance reports ready. The loop has no
		// frame limit.
		while (naveCtrlr.instance == null || !(bool)listo.GetValue(naveCtrlr.instance))
		{
			Keys.Press(KeyCode.Space);
			Loop.Frame();
		}
		// Skipping must save more than 2 s over the normal start.
		Assert.True(Time.time < normal - 2f, "skipped at " + Time.time + ", normal " + normal);
		AssertSoloActivo(naveCtrlr.instance, (int)MainPanel.start);
	}

	[Fact]
	public void SwitchingPanelsActivatesOnlyThatOne()
	{
		naveCtrlr nc = Juego.Start();
		foreach (int p in new[] { 0, 2, 3, 4, 5, 6, 7, 1 })
		{
			// Panel 2 is entered through GoGamePanel, which starts a game. The other panels go by
			// index.
			string log = Juego.Log(() => Juego.Do(p == 2 ? "tap naveCtrlr.GoGamePanel true" : "tap naveCtrlr.UpadteActivePanels " + p));
			Assert.False(log.Contains("Exception"), "panel " + p + ": " + log);
			Assert.Contains("panel " + p + " " + (MainPanel)p, Juego.Do("show"));
			AssertSoloActivo(nc, p);
			// The active panel's cockpit button shows the 'on' background colour.
			Assert.Equal(nc.cpitButFondoSettOn, nc.cpc.cpitButPanels[p].transform.GetChild(0).GetComponent<Image>().color);
		}
	}

	[Fact]
	public void SideMenuAndPageDotsAndOrientation()
	{
		naveCtrlr nc = Juego.Start();
		ButtonPanel menu = nc.icoAppButPanel;
		Juego.Do("tap ButtonPanel.ShowPanel true");
		Assert.True(menu.winPanel.activeSelf);
		Assert.True(nc.dpaNavApp);
		((Button)nc.selectablesMenu[(int)MainPanel.pro]).onClick.Invoke();
		Juego.Do("wait 1");
		Assert.False(menu.winPanel.activeSelf);
		AssertSoloActivo(nc, (int)MainPanel.pro);

		// the pro panel's 4 pages: dots of 4, the first lit; a scroll to page 2 moves the light
		PnlCtrlrPro pro = Scene.Get<PnlCtrlrPro>();
		// The pro panel uses the set of four dots, and the three-dot set stays hidden.
		Assert.True(nc.cpc.pags4[0].gameObject.activeInHierarchy);
		Assert.False(nc.cpc.pags3[0].gameObject.activeSelf);
		Assert.Equal(nc.cpc.cpitButSettOn, nc.cpc.pags4[0].color);
		pro.scrollCtrlr.ScrollToScreen(2);
		Assert.Equal(nc.cpc.cpitButSettOn, nc.cpc.pags4[2].color);
		Assert.Equal(nc.cpc.cpitButSettOff, nc.cpc.pags4[0].color);

		// landscape double page: half-screen pages; single page: full width; portrait: the narrow screen's width
		Assert.Equal(640f, pro.paneles[0].sizeDelta.x);
		Juego.Do("tap naveCtrlr.SwitchModoPag");
		Assert.Equal(1280f, pro.paneles[0].sizeDelta.x);
		Juego.Do("screen 720 1280");
		Juego.Do("wait 1");
		Assert.True(nc.isVertical);
		Assert.Equal(720f, pro.paneles[0].sizeDelta.x);
		AssertSoloActivo(nc, (int)MainPanel.pro);
	}

	[Fact]
	public void DpadMovesInCockpitAndEnterOpensPanel()
	{
		naveCtrlr nc = Juego.Start();
		PnlCtrlStart ps = Scene.Get<PnlCtrlStart>();
		Juego.Do("key RightArrow");			// the first press enters d-pad mode on the first button
		Juego.Do("key RightArrow");
		Assert.True(nc.modeDpad);
		Assert.Same(ps.selectables[1].gameObject, EventSystem.current.currentSelectedGameObject);
		Juego.Do("key LeftArrow");
		Assert.Same(ps.selectables[0].gameObject, EventSystem.current.currentSelectedGameObject);
		Juego.Do("key Return");
		Juego.Do("wait 1");
		AssertSoloActivo(nc, (int)MainPanel.game);

		// the game panel: escape closes the first game's help; the first arrow lands on the answers' zoom, the next on the answers:
		// return enters them, right and return select a cell; down past the last row goes to a symbol list, where return answers the cell;
		// right through the following lists goes to the clue list, where return opens a clue's help; escape, escape: back to the cockpit
		PnlCtrltGame pg = Scene.Get<PnlCtrltGame>();
		PanelAnswerCtrlr pa = Scene.Get<PanelAnswerCtrlr>();
		PistasHelp ph = Scene.Get<PistasHelp>();
		Juego.Do("key Escape");
		Juego.Do("key RightArrow");
		Juego.Do("key RightArrow");
		Juego.Do("key Return");
		Juego.Do("key RightArrow");
		Juego.Do("key Return");
		// From cell 0, one right press selects cell 1.
		Assert.Equal(1, pa.answerSelect);
		// One down press per answer row leaves the answers for the symbol list at slvIx.
		for (int i = 0; i < pa.rowsAnswrs; i++)
			Juego.Do("key DownArrow");
		Assert.Equal(pg.firstSlvSelctableIx + pg.slvIx, pg.ixSelectableActivo);
		Juego.Do("key DownArrow");
		Juego.Do("key Return");
		// One down press in the list reaches symbol 1, and return puts it in selected cell 1.
		Assert.Equal(1, pa.userAnswers[1].i);
		// One right press per remaining symbol list reaches the clue list.
		for (int i = pg.slvIx; i < Scene.Get<PgCtrlrGame1>().numGameSlvs; i++)
			Juego.Do("key RightArrow");
		Assert.Equal(pg.selectablePistasIx, pg.ixSelectableActivo);
		Juego.Do("key DownArrow");
		// One down press in the clue list reaches clue 2.
		Assert.Contains("click pista: 2", Juego.Log(() => Juego.Do("key Return")));
		Assert.Equal(2, ph.orden);
		Assert.NotEqual(0, ph.modoActual);
		Juego.Do("key Escape");
		Juego.Do("key Escape");
		Assert.True(nc.dpaNavApp);

		Juego.Do("tap naveCtrlr.UpadteActivePanels 1");
		Juego.Do("key Escape");			// the start panel hands the d-pad to the cockpit
		Assert.True(nc.dpaNavApp);
		// Four right presses from cockpit button 0 reach button 4, which opens the welcome panel.
		for (int i = 0; i < 4; i++)
			Juego.Do("key RightArrow");
		Assert.Same(nc.cpc.cpitButPanels[4].gameObject, EventSystem.current.currentSelectedGameObject);
		Juego.Do("key Return");
		Juego.Do("wait 1");
		AssertSoloActivo(nc, (int)MainPanel.welcome);

		// the pro panel: escape gives the d-pad back to the cockpit; there escape opens the side menu
		Juego.Do("tap naveCtrlr.UpadteActivePanels 6");
		// Opening the pro panel takes the d-pad away from the cockpit.
		Assert.False(nc.dpaNavApp);
		Juego.Do("key Escape");
		Assert.True(nc.dpaNavApp);
		Juego.Do("key Escape");
		Assert.True(nc.icoAppButPanel.winPanel.activeSelf);
	}

	[Fact]
	public void PauseResumeBackToMenuAndQuitSavingConfig()
	{
		naveCtrlr nc = Juego.Start();
		panelPause pause = nc.cpc.panelESC;
		Assert.Contains("no method naveCtrlr.set_EsPro", Juego.Do("tap naveCtrlr.set_EsPro true"));	// a button calls no accessor
		Juego.Do("tap naveCtrlr.UpadteActivePanels 5");	// a panel without the app menu: escape pauses
		Juego.Do("key RightArrow");
		Juego.Do("key Escape");
		Assert.True(nc.isPaused);
		Assert.True(pause.gameObject.activeInHierarchy);
		Juego.Do("tap panelPause.SwitchAudioOnOff");
		Assert.False(nc.audioOn);
		Assert.Equal(pause.spAudioOff, pause.audioOnOff.sprite);
		Juego.Do("tap panelPause.DesPause");
		Assert.False(nc.isPaused);
		Assert.False(pause.gameObject.activeInHierarchy);
		Assert.True(Scene.root.activeSelf);

		// by keys: the arrows move on the pause window's buttons, return on resume and escape close it
		Juego.Do("key Escape");
		Juego.Do("key RightArrow");
		// The first right press lands on exit button 3, the next on button 0, where return
		// resumes.
		Assert.Same(nc.selectablesExit[3].gameObject, EventSystem.current.currentSelectedGameObject);
		Juego.Do("key RightArrow");
		Assert.Same(nc.selectablesExit[0].gameObject, EventSystem.current.currentSelectedGameObject);
		Juego.Do("key Return");
		Assert.False(nc.isPaused);
		Assert.Equal(5, nc.panelActivo);
		Juego.Do("key Escape");
		Assert.True(nc.isPaused);
		Juego.Do("key Escape");
		Assert.False(pause.gameObject.activeInHierarchy);

		Juego.Do("tap naveCtrlr.Pause");
		Juego.Do("tap panelPause.Reload");
		Juego.Do("wait 1");
		Assert.False(pause.gameObject.activeInHierarchy);
		AssertSoloActivo(nc, (int)MainPanel.start);
		Assert.True(nc.icoAppButPanel.winPanel.activeSelf);

		// Deleted first, so the file existing after quitting shows quitting wrote it.
		File.Delete(Juego.DataFile("il35.cfg"));
		// The side menu is still open after Reload, asserted above.
		Juego.Do("key UpArrow");		// the side menu's exit button opens the pause window; its quit button, by keys
		Juego.Do("key Return");
		Assert.True(nc.isPaused);
		Juego.Do("key RightArrow");
		Juego.Do("key Return");
		Juego.Do("wait 3");
		Assert.True(Loop.quit);
		Assert.True(File.Exists(Juego.DataFile("il35.cfg")));
	}

	[Fact]
	public void ServerMessageShownWithLineBreaksOrNone()
	{
		naveCtrlr nc = Juego.Start();
		Juego.Do("wait 1");
		Assert.Contains("AppMsgCtrlr.txToShowMsg: hola | mundo", Juego.Do("show"));
		Juego.Do("wait 8");
		// Sent 8 s into the first message.
		Juego.Do("tap AppMsgCtrlr.ShowAppMsg otro");	// a second message is shown for its own whole time
		// The second message is still up after 7 s, so its time starts afresh.
		Juego.Do("wait 7");
		Assert.Contains("AppMsgCtrlr.txToShowMsg: otro", Juego.Do("show"));
		Juego.Do("wait 16");					// closes by itself
		Assert.DoesNotContain("txToShowMsg", Juego.Do("show"));

		Process p = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" 0") { RedirectStandardOutput = true, UseShellExecute = false });
		try
		{
			string line;
			// If the server's output ends without a URL line, line is null and the Substring below
			// throws.
			while ((line = p.StandardOutput.ReadLine()) != null && !line.Contains("http://")) { }
			// The trailing slash is trimmed and one added back, so the URL ends with exactly one.
			nc.srvUrl = line.Substring(line.IndexOf("http://")).Trim().TrimEnd('/') + "/";
			string log = Juego.Log(() => { Juego.Do("tap naveCtrlr.Caratula"); Juego.Do("wait 8"); });
			// The server's 000 reply leaves the message panel hidden.
			Assert.Contains("DoGetAppMsg >>  ret from pag ok >> 000", log);
			Assert.False(nc.appmsg.rtShowPanel.gameObject.activeSelf);
		}
		finally { p.Kill(); }
	}

	[Fact]
	public void StatisticsCountAndAreSentToAnalyticsAndServer()
	{
		naveCtrlr nc = Juego.Start();
		Juego.Do("tap naveCtrlr.UpadteActivePanels 0");
		Juego.Do("wait 3");
		// Leaving the learn panel adds its time to tTotLearn, hence at least the 3 s waited.
		string log = Juego.Log(() => Juego.Do("tap naveCtrlr.UpadteActivePanels 1"));
		Assert.True(nc.cfgActual.gst.tTotLearn >= 3);
		Assert.Contains("select_content content_type=Learn value=" + nc.cfgActual.gst.tTotLearn, log);

		log = Juego.Log(() => { Juego.Do("tap PanelSkipGames.Skip10G"); Juego.Do("tap naveCtrlr.FirebaseProps"); Juego.Do("tap naveCtrlr.SendGstats"); Juego.Do("wait 2"); });
		Assert.Equal(10, nc.cfgActual.gst.nGames);
		Assert.Contains("FirebaseAnalytics event: level_up level=10", log);
		Assert.Contains("FirebaseAnalytics user property: games=Games3", log);
		Assert.Contains("DoSendGstats >> respuesta del srvr >> OK : 100", log);

		nc.cfgActual.gst.nDias = 20;
		nc.cfgActual.gst.tPtos = 150000;
		log = Juego.Log(nc.FirebaseProps);
		// Days and points go out as band labels, not raw values. 20 days reads DYS10 and 150000
		// points reads PTS100.
		Assert.Contains("user property: days=DYS10", log);
		Assert.Contains("user property: points=PTS100", log);
	}

	[Fact]
	public void NotGenuineTurnsProNotesAndProfessorPromoOff()
	{
		try
		{
			foreach (bool genuino in new[] { false, true })
			{
				// Unset means genuine, "0" means not genuine. The finally clears it so later tests
				// start genuine.
				Environment.SetEnvironmentVariable("GAME_GENUINE", genuino ? null : "0");
				naveCtrlr nc = Juego.Start();
				Assert.Equal(genuino, nc.esGenuine);
				// Each option is set on in the config. Only a genuine install must report it on.
				nc.cfgActual.esPro = false;
				nc.cfgActual.esAnot = true;
				nc.cfgActual.prNovActivo = 1;
				nc.cfgActual.prNov = 3;
				Assert.Equal(genuino, nc.EsAnotation);
				Assert.Equal(genuino, nc.EsProffPromo());
				nc.cfgActual.esPro = true;
				Assert.Equal(genuino, nc.EsPro);
			}
		}
		finally { Environment.SetEnvironmentVariable("GAME_GENUINE", null); }
	}

	[Fact]
	public void SkipGamesAdvancesProgress()
	{
		naveCtrlr nc = Juego.Start();
		Juego.Do("tap PanelSkipGames.Skip10G");
		Assert.Equal(1000, nc.totUserPtosCto);			// 10 games at 10% of their points
		// Skipping ten games moves on to circle 1.
		Assert.Equal(1, nc.circuloSelecc);
		Juego.Do("tap PanelSkipGames.butPanel.ShowPanel true");
		string s = Juego.Do("show");
		Assert.Contains("PanelSkipGames.iCirc: 1", s);
		Assert.Contains("PanelSkipGames.iSkip: 1", s);
		Assert.Contains("PanelSkipGames.iPuntuac: 90", s);
		nc = Juego.Start(false);					// saved
		Assert.Equal(1000, nc.totUserPtosCto);
	}
}
