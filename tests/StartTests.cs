/*
 * Checks that a first launch shows the start panel and writes il35.cfg, and that a relaunch with
 * Start(false) reads back the uid and a setting saved through StoreCfgToDisk.
 */
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartsToFirstPanelAndWritesFactoryConfig()
	{
		naveCtrlr nc = Juego.Start();
		Assert.True(nc.cpc.panels[(int)MainPanel.start].activeSelf);
		Assert.False(nc.cpc.panels[(int)MainPanel.game].activeSelf);
		Assert.Contains("panel 1 start", Juego.Do("show"));
		Assert.Contains("click to create user", Juego.Do("show"));
		Assert.True(File.Exists(Juego.DataFile("il35.cfg")));
	}

	[Fact]
	public void SecondStartReadsSavedConfig()
	{
		naveCtrlr nc = Juego.Start();
		string uid = nc.cfgActual.uid;
		nc.cfgActual.sensibScrolls = 33f;
		nc.StoreCfgToDisk(false, false, false, false, false, false);
		// The setting name must not appear in the file text, so a plain-text save fails this
		// check.
		Assert.DoesNotContain("sensibScrolls", File.ReadAllText(Juego.DataFile("il35.cfg")));	// written encoded
		nc = Juego.Start(false);
		Assert.Equal(uid, nc.cfgActual.uid);
		Assert.Equal(33f, nc.cfgActual.sensibScrolls);
	}
}
