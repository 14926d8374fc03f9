/*
 * Exercises the game's settings by starting it with Juego.Start, sending text commands through
 * Juego.Do, and asserting on components fetched with Scene.Get, on the file il35.cfg and on log
 * text caught by Juego.Log. Helpers open panel 3, attach a translated text to an owner, move a
 * slider and wait, or write a config before starting again. Many tests set values, then start
 * again with Juego.Start(false) and expect the saved values back, so what a test stores before
 * that second start decides what it can assert after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Settings: language, audio, sensitivity, clue display, save and reset, export/import, recovery, feedback, links, connection
public class AjustesTests
{
	/// <summary>
	/// Starts the game and taps UpadteActivePanels with 3, the panel whose controls the tests below
	/// use, then returns the naveCtrlr for reading cfgActual.
	/// </summary>
	static naveCtrlr Ajustes()
	{
		naveCtrlr nc = Juego.Start();
		Juego.Do("tap naveCtrlr.UpadteActivePanels 3");
		return nc;
	}

	// a text of the scene translated by its owner's LangTexts (id 1999)
	static Text Texto(MonoBehaviour c)
	{
		Text t = Scene.NewComponent<Text>(c.name + ".txLang", c.transform);
		// GetField looks the fields up by name on the runtime type, so every owner passed in needs
		// public LangTexts and LangTextsIds; if one is missing, GetField gives null and SetValue
		// throws NullReferenceException.
		c.GetType().GetField("LangTexts").SetValue(c, new[] { t });
		c.GetType().GetField("LangTextsIds").SetValue(c, new[] { 1999 });
		return t;
	}

	// the player moves a slider (the scene wires it to its handler)
	static void Desliza(Slider s, float v)
	{
		s.value = v;
		// The wait lets the game run on for 0.1 after the change, so what the change triggers in
		// that time is done before the caller asserts.
		Juego.Do("wait 0.1");
	}

	static naveCtrlr ArrancaCon(Cfg0 cfg)
	{
		// The config goes in as JSON passed through Srnd.Liala, as the first line of the file;
		// Start(false) then loads it, which is how older or altered configs reach the game.
		File.WriteAllText(Juego.DataFile("il35.cfg"), new Srnd().Liala(JsonUtility.ToJson(cfg)) + "\n");
		return Juego.Start(false);
	}

	[Fact]
	public void LanguageChangeTranslatesPanelsPopupsAndProfessorAndIsSaved()
	{
		naveCtrlr nc = Juego.Start();
		// Id 1999 of language 1 becomes Hola, so every text that Texto gives that id should read
		// Hola once language 1 is picked.
		Scene.Get<RepoLangs>().arrLangs[1].arrayStrings[1999] = "Hola";
		// One translated text per owner; ts[3] belongs to Panel_ExportCfg and is also its only
		// right-to-left aligned text.
		Text[] ts = new MonoBehaviour[] { Scene.Get<PnlCtrlStart>(), nc.cpc.panelESC, nc.profesor, Scene.Get<Panel_ExportCfg>(), Scene.Get<PnlCtrlWellcome>() }.Select(Texto).ToArray();
		AnimCtrlrWellcome aw = Scene.Get<AnimCtrlrWellcome>();
		aw.asArray = new[] { new ArrayStrings(new[] { "Welcome" }) };
		aw.asArrayIds = new[] { new ArrayInts(new[] { 1999 }) };
		Panel_ExportCfg pe = Scene.Get<Panel_ExportCfg>();
		pe.LangRL = new[] { ts[3] };
		pe.langRLAnchorsL = new[] { TextAnchor.UpperLeft };
		pe.langRLAnchorsR = new[] { TextAnchor.UpperRight };

		Juego.Do("select naveCtrlr.dListLangs 1");	// picking it in the list applies it
		Assert.All(ts, t => Assert.Equal("Hola", t.text));
		Assert.Equal("Hola", aw.asArray[0].arrayStrings[0]);
		Assert.Equal(TextAnchor.UpperLeft, ts[3].alignment);
		// Language 10 counts as right-to-left: idiomaEsRL is set and ts[3] moves from its
		// langRLAnchorsL anchor to its langRLAnchorsR one; picking 2 in the welcome list clears
		// the flag again.
		Juego.Do("tap naveCtrlr.ListaLangChange 10");
		Assert.True(nc.idiomaEsRL);
		Assert.Equal(TextAnchor.UpperRight, ts[3].alignment);
		Juego.Do("select naveCtrlr.dListLangsWelcome 2");
		Assert.False(nc.idiomaEsRL);

		// The last choice, index 2, is what was saved: named French, shown by both lists, and
		// dicc1 is the very string array of language 2, since Assert.Same compares references.
		nc = Juego.Start(false);
		Assert.Equal("French", nc.cfgActual.lenguaje);
		Assert.Same(Scene.Get<RepoLangs>().arrLangs[2].arrayStrings, nc.dicc1);
		Assert.Equal(2, nc.dListLangs.value);
		Assert.Equal(2, nc.dListLangsWelcome.value);
	}

	[Fact]
	public void AudioSwitchVolumesResetAndSave()
	{
		naveCtrlr nc = Ajustes();
		PgCtrlrAdv1 pg = Scene.Get<PgCtrlrAdv1>();
		Assert.True(nc.audioFondo.isPlaying);
		Juego.Do("tap PgCtrlrAdv1.SwitchAudioOnOff");
		Assert.False(nc.audioOn);
		Assert.False(nc.audioFondo.isPlaying);
		Desliza(pg.sliderAudioFondo, 0.2f);
		Desliza(pg.sliderAudioHud, 0.9f);
		Assert.Equal(0.2f, nc.audioFondo.volume);
		// StoreCfgAudio saves audio off with volumes 0.2 and 0.9; the switch back on and
		// ReSetAudio after it are not saved, as the restart below still finds that state.
		Juego.Do("tap PgCtrlrAdv1.StoreCfgAudio");
		Juego.Do("tap panelPause.SwitchAudioOnOff");
		Assert.True(nc.audioOn && nc.audioFondo.isPlaying);
		Juego.Do("tap PgCtrlrAdv1.ReSetAudio");
		Assert.Equal(new[] { nc.audioFondoVolumeBase, nc.audioFxVolumeBase, nc.audioHudVolumeBase }, new[] { pg.sliderAudioFondo.value, pg.sliderAudioFx.value, nc.audioHud.volume });

		nc = Juego.Start(false);
		Assert.False(nc.audioOn || nc.audioFondo.isPlaying);
		Assert.Equal((0.2f, 0.9f), (nc.audioFondo.volume, nc.audioHud.volume));
	}

	[Fact]
	public void SensitivityAndOverscanApplyResetAndSave()
	{
		naveCtrlr nc = Ajustes();
		PgCtrlrAdv1 pg = Scene.Get<PgCtrlrAdv1>();
		// Worked case: slider values 35, 7 and 12 give scroll sensitivity 35, drag threshold 7 and
		// oversacnW -12, so the last value is stored negated, while offsetMin becomes (12, 12).
		Desliza(pg.sliderSensibScrolls, 35);
		Desliza(pg.sliderSysDragThr, 7);
		Desliza(pg.sliderSensibSlv, 12);
		Assert.True(pg.rtOverScanChkr.gameObject.activeSelf);
		Juego.Do("tap PgCtrlrAdv1.DesActivaMarcoOverScan");
		Assert.False(pg.rtOverScanChkr.gameObject.activeSelf);
		Assert.Equal((35f, 7, -12f), (pg.mainPanelsScrolls[0].scrollSensitivity, EventSystem.current.pixelDragThreshold, nc.oversacnW));
		Assert.Equal(new Vector2(12, 12), nc.rtOversCanFondoApp.offsetMin);
		Assert.Contains("PgCtrlrAdv1.sliderSensibScrollsValue: 35", Juego.Do("show"));
		Juego.Do("tap PgCtrlrAdv1.StoreCfSensib");

		// ReSetSensib brings the sliders to 0, 20 and 20 and oversacnW to 0 without saving: the
		// restart still reads the stored values, sensibSlvs included as -12.
		Juego.Do("tap PgCtrlrAdv1.ReSetSensib");
		Assert.Equal(new[] { 0f, 20f, 20f }, new[] { pg.sliderSensibSlv.value, pg.sliderSensibScrolls.value, pg.sliderSysDragThr.value });
		Assert.Equal(0f, nc.oversacnW);

		nc = Juego.Start(false);
		Assert.Equal((35f, 7, -12f), (nc.cfgActual.sensibScrolls, nc.cfgActual.sensibSys, nc.cfgActual.sensibSlvs));
		Assert.Equal((35f, -12f), (Scene.Get<PgCtrlrAdv1>().mainPanelsScrolls[0].scrollSensitivity, nc.oversacnW));
	}

	[Fact]
	public void ClueDisplayOptionsChangeAndReset()
	{
		naveCtrlr nc = Ajustes();
		foreach (string op in new[] { "And", "Or", "Xor" })
		{
			// For each operator, option 2 is picked and its button tapped with 2; all three fields
			// then hold 2, and option 2 of the Xor list shows spopXor.
			Juego.Do("select naveCtrlr.dpLop" + op + " 2");
			Juego.Do("tap naveCtrlr.BtLop" + op + " 2");
		}
		Assert.Equal((2, 2, 2), (nc.cfgActual.lopAnd, nc.cfgActual.lopOr, nc.cfgActual.lopXor));
		Assert.Same(nc.dpLopXor.options[2].image, Scene.Get<RepoSprite>().spopXor);
		Juego.Do("tap naveCtrlr.BtResetLops");
		Assert.Equal((0, 0, 0, 0), (nc.cfgActual.lopAnd, nc.cfgActual.lopOr, nc.cfgActual.lopXor, nc.dpLopAnd.value));

		Juego.Do("toggle naveCtrlr.tgActiveIL on");
		Juego.Do("tap naveCtrlr.ChangeILActive 1");
		Assert.Equal(1, nc.cfgActual.activeIL);
		// Clue text size 2 gives a minimum clue height of 40 and shows the size 2 label instead of
		// the size 1 one.
		Desliza(nc.sldrCluesTextSize, 2);
		Assert.Equal((2, 40f), (nc.cfgActual.cluesTxtSize, nc.gamePistasCtrlr.txClueHmin));
		Assert.True(nc.txCluesTextSize_2.gameObject.activeSelf && !nc.txCluesTextSize_1.gameObject.activeSelf);
	}

	[Fact]
	public void SavedOnTimersAndFactoryResets()
	{
		naveCtrlr nc = Ajustes();
		string fcfg = Juego.DataFile("il35.cfg");
		File.Delete(fcfg);
		// Right after the file is deleted, a panel switch writes nothing, as no save is due yet.
		Juego.Do("tap naveCtrlr.UpadteActivePanels 1");
		Assert.False(File.Exists(fcfg));
		// Moving lastCfgSaved back by 11 * 60 = 660 makes the next switch write il35.cfg again.
		nc.lastCfgSaved -= 11 * 60;
		Juego.Do("tap naveCtrlr.UpadteActivePanels 3");
		Assert.True(File.Exists(fcfg));
		// Likewise 61 * 60 = 3660 makes the next switch send the stats; the two-second wait lets
		// the server's reply reach the log.
		nc.lastGstatSaved -= 61 * 60;
		Assert.Contains("DoSendGstats >> respuesta del srvr >> OK", Juego.Log(() => { Juego.Do("tap naveCtrlr.UpadteActivePanels 1"); Juego.Do("wait 2"); }));

		PgCtrlrAdv1 pg = Scene.Get<PgCtrlrAdv1>();
		Desliza(pg.sliderSensibScrolls, 44);
		// The unsaved 44 is dropped for 20, the value in the config the earlier switch wrote;
		// factory values differ again: 10, 2 and 1.
		Juego.Do("tap naveCtrlr.LoadLastCfgUI");
		Assert.Equal(20f, pg.mainPanelsScrolls[0].scrollSensitivity);
		Juego.Do("tap naveCtrlr.RestoreFactoryCfgUI");
		Assert.Equal((10f, 2, 1f), (pg.sliderSensibScrolls.value, EventSystem.current.pixelDragThreshold, pg.sliderAudioHud.value));

		string uid = nc.cfgActual.uid;
		Juego.Do("tap naveCtrlr.CreateUser ana");
		// RestoreFactoryAll also replaces the uid and empties the user name; a fresh start reading
		// the same uid shows it was saved.
		Juego.Do("tap naveCtrlr.RestoreFactoryAll");
		Assert.NotEqual(uid, nc.cfgActual.uid);
		Assert.Equal("", nc.cfgActual.uUser.uName);
		Assert.Equal(nc.cfgActual.uid, Juego.Start(false).cfgActual.uid);
	}

	// a config exported then imported through the game's own requests and reply parsing, against the server stand-in
	[Fact]
	public void ConfigExportedThenImportedThroughServer()
	{
		naveCtrlr nc = Ajustes();
		Panel_ExportCfg pe = Scene.Get<Panel_ExportCfg>();
		Panel_ImportCfg pi = Scene.Get<Panel_ImportCfg>();
		// Three letters plus the first 8 hex digits of a new Guid give an 11-character name of its
		// own for each run.
		string nombre = "cfg" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Juego.Do("tap Panel_ExportCfg.Activar true");
		// A three-letter name gives the too-short warning and disables the select button until the
		// longer name is typed.
		Juego.Do("type Panel_ExportCfg.inpFileName abc");
		Juego.Do("tap Panel_ExportCfg.InpFileNameChange abc");
		Assert.Contains("Panel_ExportCfg.txWarnings: " + pe.wrnTooShort, Juego.Do("show"));
		Assert.False(pe.bSelect.boton.enabled);
		Juego.Do("type Panel_ExportCfg.inpFileName " + nombre);
		Juego.Do("tap Panel_ExportCfg.InpFileNameChange x");
		Assert.True(pe.bSelect.boton.enabled);
		Juego.Do("type Panel_ExportCfg.inpFileCheck 1234");
		// The export carries user ana, check 1234 and scroll sensitivity 33, which the import at
		// the end must bring back.
		Juego.Do("tap naveCtrlr.CreateUser ana");
		nc.cfgActual.sensibScrolls = 33;
		Juego.Do("tap Panel_ExportCfg.ExportFile");
		Juego.Do("wait 3");
		Assert.False(pe.rtPnlContainer.gameObject.activeSelf);

		Juego.Do("tap naveCtrlr.RestoreFactoryAll");
		Juego.Do("tap Panel_ExportCfg.Activar true");
		Juego.Do("type Panel_ExportCfg.inpFileName " + nombre);
		// Exporting again under the same name, with no check typed since the reset, gets
		// wrnErrOnSave.
		Juego.Do("tap Panel_ExportCfg.ExportFile");
		Juego.Do("wait 3");
		Assert.Contains("Panel_ExportCfg.txWarnings: " + pe.wrnErrOnSave, Juego.Do("show"));

		Juego.Do("tap Panel_ImportCfg.Activar true");
		// A wrong check for the right name, and the right check for an unknown name, each give
		// wrnErrOnRead2 and leave the user name empty.
		foreach ((string n, string chk) in new[] { (nombre, "9999"), (nombre + "x", "1234") })
		{
			Juego.Do("type Panel_ImportCfg.inpFileName " + n);
			Juego.Do("type Panel_ImportCfg.inpFileCheck " + chk);
			Juego.Do("tap Panel_ImportCfg.ImportFile");
			Juego.Do("wait 3");
			Assert.Contains("Panel_ImportCfg.txWarnings: " + pi.wrnErrOnRead2, Juego.Do("show"));
			Assert.Equal("", nc.cfgActual.uUser.uName);
		}
		Juego.Do("type Panel_ImportCfg.inpFileName " + nombre);
		Juego.Do("type Panel_ImportCfg.inpFileCheck 1234");
		Juego.Do("tap Panel_ImportCfg.ImportFile");
		Juego.Do("wait 3");
		// The right pair restores ana and 33, sets gst.origen to 2, keeps the export name and
		// check, and survives a restart.
		Assert.Equal(("ana", 33f, 2), (nc.cfgActual.uUser.uName, nc.cfgActual.sensibScrolls, nc.cfgActual.gst.origen));
		Assert.Equal((nombre, "1234"), (nc.cfgActual.exportName, nc.cfgActual.exportCheck));
		Assert.Equal("ana", Juego.Start(false).cfgActual.uUser.uName);
	}

	[Fact]
	public void RecoveryWithoutAPaidPurchaseFindsNothing()
	{
		naveCtrlr nc = Ajustes();
		Panel_ResetCfg pr = Scene.Get<Panel_ResetCfg>();
		// A check with no transactions to look up fails and shows the transaction message.
		Juego.Do("tap IapCtrlr.TestRecovery");
		Assert.True(Scene.Get<Wrecovery>().shown);
		Juego.Do("tap Wrecovery.btGotoAdvPag 1");
		Juego.Do("tap Panel_ResetCfg.Activar true");
		Juego.Do("tap Panel_ResetCfg.StartCheck");
		Juego.Do("wait 4");
		Assert.True(pr.rtPanelChkFail.gameObject.activeSelf && pr.txChkFailTransac.gameObject.activeSelf);

		// A transaction id the server has no record of is named in the log; no purchaser id is
		// stored and EsPro and EsAnotation stay false.
		Scene.Get<IapCtrlr>().m_restoreTransaccsId = new List<string> { "t-1" };
		Assert.Contains("DoGetRecoveryInfo  >>  no existe transaccion: t-1", Juego.Log(() => { Juego.Do("tap Panel_ResetCfg.StartCheck"); Juego.Do("wait 4"); }));
		Assert.True(pr.rtPanelChkFail.gameObject.activeSelf && !pr.rtPanelChkOk.gameObject.activeSelf);
		Assert.Equal("", nc.cfgActual.prchsrId);
		Assert.False(nc.EsPro || nc.EsAnotation);
	}

	[Fact]
	public void RecoveredConfigIsRestoredAndABrokenOneIsRefused()
	{
		naveCtrlr nc = Ajustes();
		Panel_ResetCfg pr = Scene.Get<Panel_ResetCfg>();
		Cfg0 cfg = nc.cfgActual.Clone();
		cfg.users[0].uName = "eva";
		// A cut-off JSON text is refused; a whole one, whose first user is renamed eva, is
		// accepted and saved, so the restart finds eva as the current user.
		pr.cfg = "{\"idVersion\":";
		Juego.Do("tap Panel_ResetCfg.RecoveryCfg");
		Assert.True(pr.rtPanelRecoveryErr.gameObject.activeSelf);
		pr.cfg = JsonUtility.ToJson(cfg);
		Juego.Do("tap Panel_ResetCfg.RecoveryCfg");
		Assert.True(pr.rtPanelRecoveryOk.gameObject.activeSelf);
		Assert.Equal("eva", Juego.Start(false).cfgActual.uUser.uName);
	}

	[Fact]
	public void FeedbackIsSentToServer()
	{
		naveCtrlr nc = Ajustes();
		PgCtrlrAdv1 pg = Scene.Get<PgCtrlrAdv1>();
		Juego.Do("tap PgCtrlrAdv1.InpCommentsChange");
		Assert.False(pg.bSend.boton.enabled);
		Juego.Do("type PgCtrlrAdv1.inpComments me gusta");
		Juego.Do("tap PgCtrlrAdv1.InpCommentsChange x");
		Assert.True(pg.bSend.boton.enabled);
		Juego.Do("select PgCtrlrAdv1.dpWarn 2");
		Assert.Equal(2, pg.dpWarn.value);	// the warning level posted
		// The reply is found in the log after one second; three seconds later the comment box has
		// been cleared.
		string log = Juego.Log(() => { Juego.Do("tap PgCtrlrAdv1.SendComments"); Juego.Do("wait 1"); });
		Assert.Contains("comments recibidos ok", log);
		Assert.True(pg.rtSendOk.gameObject.activeSelf);
		Juego.Do("wait 3");
		Assert.Equal("", pg.inpComments.text);
	}

	[Fact]
	public void WebLinksOpen()
	{
		naveCtrlr nc = Ajustes();
		string log = Juego.Log(() => { Juego.Do("tap PgCtrlrAdv1.StartWeb"); Juego.Do("tap PgCtrlrAdv1.StartFacebook"); });
		Assert.Contains("OpenURL: " + nc.webUrl, log);
		Assert.Contains("OpenURL: " + nc.facebookUrl, log);
	}

	[Fact]
	public void ConnectionSettingsChangeAndResetToTheSetting()
	{
		naveCtrlr nc = Ajustes();
		PgCtrlrAdv1 pg = Scene.Get<PgCtrlrAdv1>();
		Juego.Do("type PgCtrlrAdv1.inpHost " + Juego.url + "otro/");
		Juego.Do("tap PgCtrlrAdv1.InpHostEndEdit x");
		Assert.Equal(Juego.url + "otro/", nc.srvUrl);
		// Each entry is a toggle and its handler split on the dot: the toggle is switched on, then
		// the handler tapped with true.
		foreach (string t in new[] { "tgPro.TestProChange", "tgEsPro.TestEsProChange", "tgSimulQry.SimulQryChange", "tgWaitTimeout.WaitTimeOutChange" })
		{
			Juego.Do("toggle PgCtrlrAdv1." + t.Split('.')[0] + " on");
			Juego.Do("tap PgCtrlrAdv1." + t.Split('.')[1] + " true");
		}
		Desliza(pg.sldrTimeOut, 7.5f);
		// EsPro stays false even with both test flags on; the timeout slider's 7.5 is shown as
		// "7.5".
		Assert.Equal((true, true, true, true, 7.5f), (nc.testpro, nc.estestpro, nc.simulaQry, nc.waitTimeout, nc.timeout));
		Assert.Equal("7.5", pg.txValueTimeOut.text);
		Assert.False(nc.EsPro);

		// ResetConexCfg restores the default url, both flags false and timeout 4, and writes the
		// url back into the host box.
		Juego.Do("tap PgCtrlrAdv1.ResetConexCfg");
		Assert.Equal((Juego.url, false, false, 4f), (nc.srvUrl, nc.simulaQry, nc.waitTimeout, nc.timeout));
		Assert.Equal(Juego.url, pg.inpHost.text);
	}

	// the config encoded to il35.cfg and decoded at start; an unreadable file gives the factory config
	[Fact]
	public void ConfigFileIsEncodedAndAnUnreadableOneFallsBackToFactory()
	{
		naveCtrlr nc = Juego.Start();
		// The line decodes with DesLiala into JSON with the same uid, while the uid never appears
		// in the raw line.
		string linea = File.ReadAllLines(Juego.DataFile("il35.cfg"))[0];
		Assert.Equal(nc.cfgActual.uid, JsonUtility.FromJson<Cfg0>(nc.srnd.DesLiala(linea)).uid);
		Assert.DoesNotContain(nc.cfgActual.uid, linea);
		// Text that is not base64, base64 of a short byte array, half a good line and an empty
		// line each give a new uid, the factory config, and a file rewritten to decode to it.
		foreach (string malo in new[] { "no es base64 !!", Convert.ToBase64String(new byte[] { 1, 2, 3, 250 }), linea.Substring(0, linea.Length / 2), "" })
		{
			string uid = nc.cfgActual.uid;
			File.WriteAllText(Juego.DataFile("il35.cfg"), malo + "\n");
			nc = Juego.Start(false);
			Assert.NotEqual(uid, nc.cfgActual.uid);
			Assert.Equal(nc.cfgActual.uid, JsonUtility.FromJson<Cfg0>(nc.srnd.DesLiala(File.ReadAllLines(Juego.DataFile("il35.cfg"))[0])).uid);
		}
	}

	[Fact]
	public void OlderVersionsAreMigratedOnLoad()
	{
		naveCtrlr nc = Juego.Start();
		Cfg0 cfg = nc.cfgActual.Clone();
		cfg.showClluesText = false;
		cfg.esAnot = true;
		cfg.activeIL = 1;
		cfg.cluesTxtSize = 2;
		cfg.gst.startDate = "200101";
		cfg.wfctos[0].uCtos[0].gradPuntos = 50;

		// At version 200 every change is kept, prNov is 0 and the toggle follows activeIL.
		cfg.idVersion = 200;
		nc = ArrancaCon(cfg);
		Assert.Equal((false, true, 1, 2, 0, 50), (nc.cfgActual.showClluesText, nc.cfgActual.esAnot, nc.cfgActual.activeIL, nc.cfgActual.cluesTxtSize, nc.cfgActual.prNov, nc.userCtos[0].gradPuntos));
		Assert.True(nc.tgActiveIL.isOn);

		// At version 100 the four clue settings revert to false, false, 0 and 1, prNov becomes 9
		// with prNovActivo 1, and startDate and gradPuntos are kept.
		cfg.idVersion = 100;
		nc = ArrancaCon(cfg);
		Assert.Equal((false, false, 0, 1, 9, 1), (nc.cfgActual.showClluesText, nc.cfgActual.esAnot, nc.cfgActual.activeIL, nc.cfgActual.cluesTxtSize, nc.cfgActual.prNov, nc.cfgActual.prNovActivo));
		Assert.Equal(("200101", 50), (nc.cfgActual.gst.startDate, nc.userCtos[0].gradPuntos));

		// At version 10 clue text shows again, origen is 1, startDate is replaced and gradPuntos
		// cleared; the rewritten file carries version 200.
		cfg.idVersion = 10;
		nc = ArrancaCon(cfg);
		Assert.Equal((true, 1), (nc.cfgActual.showClluesText, nc.cfgActual.gst.origen));
		Assert.NotEqual("200101", nc.cfgActual.gst.startDate);
		Assert.Equal(0, nc.userCtos[0].gradPuntos);
		Assert.Equal(200, JsonUtility.FromJson<Cfg0>(nc.srnd.DesLiala(File.ReadAllLines(Juego.DataFile("il35.cfg"))[0])).idVersion);
	}

	[Fact]
	public void AvatarStringsAndPerGradeProgressRecords()
	{
		naveCtrlr nc = Juego.Start();
		// One record per grade of every circuit, in circuit then grade order, with status 1 only
		// for grade 0 of circuit 0.
		Assert.Equal(nc.gamedefsCtrlr.kcircuits.Sum(c => c.grades.Length), nc.cfgActual.wfctos[0].uCtos.Length);
		Assert.Equal(nc.gamedefsCtrlr.kcircuits.SelectMany((c, i) => c.grades.Select((g, j) => (i, j, i + j == 0 ? 1 : 0))),
			nc.cfgActual.wfctos[0].uCtos.Select(u => (u.cto, u.grad, u.status)));
		Assert.Equal("0207 1000 0209 1800 0000 1724 1300 0932 0509 1609 1018 ", nc.cfgActual.pnlAvVs[0]);

		Cfg0 cfg = nc.cfgActual.Clone();
		// 32 identical strings reach the avatar repository, and an empty avatar string becomes
		// "00".
		cfg.pnlAvVs = Enumerable.Repeat("0101 0202                                          ", 32).ToArray();
		cfg.users[0].sAvatar = "";
		nc = ArrancaCon(cfg);
		Assert.Equal(cfg.pnlAvVs[5], Scene.Get<RepoAvatars>().avPanelsVH[0].arrayStrings[5]);
		Assert.Equal("00", nc.cfgActual.uUser.sAvatar);

		// With 31 strings the list is not used: the config holds 32 again and the repository's
		// first string differs from the one given.
		cfg.pnlAvVs = cfg.pnlAvVs.Take(31).ToArray();
		nc = ArrancaCon(cfg);
		Assert.Equal(32, nc.cfgActual.pnlAvVs.Length);
		Assert.NotEqual(cfg.pnlAvVs[0], Scene.Get<RepoAvatars>().avPanelsVH[0].arrayStrings[0]);
	}
}
