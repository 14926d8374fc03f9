/*
 * Drives the game's editor tools through the host and checks what they change in scene components
 * and in files in the per-run data folder. Each test begins with Juego.Start, which gives a fresh
 * data folder and a fixed random seed. It then finds components with Scene.Get and calls tools by
 * name with Tap, capturing a tool's logged output with Juego.Log where needed. Several tests write
 * input files into the data folder before tapping the tool that reads them, or read back the files
 * a tool wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GameHost;
using UnityEngine;
using Xunit;

// The editor tools ([ContextMenu] entries) run with the host's tap
public class HerramientasTests
{
	/// <summary>
	/// Runs a "tap" host command and fails the test at once if the host's reply contains "error:",
	/// so every tool call below also asserts that the tool was found and ran.
	/// </summary>
	static string Tap(string what)
	{
		string r = Juego.Do("tap " + what);
		Assert.DoesNotContain("error:", r);
		return r;
	}

	[Fact]
	public void CircuitosSeCreanDeLosKcircuitsYSeFijanSusCriterios()
	{
		Juego.Start();
		GameDefs gd = Scene.Get<GameDefs>();
		gd.kcircuits = new[] { new Circuit(), new Circuit() };
		// Two default circuits give known counts: CreateWcircuits makes two circuits from them,
		// CreateFcircuits1 leaves one.
		Tap("GameDefs.CreateWcircuits");
		Assert.Equal(2, gd.circuits.Length);
		Tap("GameDefs.CreateFcircuits1");
		Assert.Single(gd.circuits);
		// The circuit left must hold its own grade object, not the same instance as the second
		// kcircuit's first grade.
		Assert.NotSame(gd.kcircuits[1].grades[0], gd.circuits[0].grades[0]);
		Assert.Contains("circuits error: 2", Juego.Log(() => Tap("GameDefs.CreateFcircuits2")));
		Tap("GameDefs.SetAllCriterioGame");
		// SetAllCriterioGame sets 100 on every level of every circle of every grade of the first
		// circuit, and CreateKcircuits then carries it back into kcircuits, checked on an inner
		// level.
		Assert.All(gd.circuits[0].grades.SelectMany(g => g.circles).SelectMany(c => c.levels), l => Assert.Equal(100, l.critGame.puntosXsalvavidas));
		Tap("GameDefs.CreateKcircuits");
		Assert.Equal(100, gd.kcircuits[0].grades[2].circles[2].levels[2].critGame.puntosXsalvavidas);
		// Both arrays are nulled so InicArraysFttoT has to rebuild them, with 12 and 16 entries.
		gd.fTtoTrues1var = gd.fTtoTrues3var = null;
		Tap("GameDefs.InicArraysFttoT");
		Assert.Equal(12, gd.fTtoTrues1var.Length);
		Assert.Equal(16, gd.fTtoTrues3var.Length);
	}

	[Fact]
	public void CircuitosSeGuardanYSeLeenDeDisco()
	{
		Juego.Start();
		GameDefs gd = Scene.Get<GameDefs>();
		gd.kcircuits = new[] { new Circuit(), new Circuit() };
		gd.kcircuits[1].uName = "avanzado";
		gd.kcircuits[1].grades[1].circles[0].levels[2].critGame.puntosXTiempo = 777;
		// Each circuit's JsonUtility text before saving; after the round trip through disk the
		// same joined text must come back, field for field.
		string antes = string.Join("\n", gd.kcircuits.Select(c => JsonUtility.ToJson(c)));
		Tap("GameDefs.edStoreCircuitsToDisk");
		// The saved file holds one line per circuit, so two circuits give two lines.
		Assert.Equal(2, File.ReadAllLines(Juego.DataFile("kcircuits.json")).Length);
		gd.kcircuits = new Circuit[0];
		Tap("GameDefs.edLoadCircuitsFromDisk");
		Assert.Equal(antes, string.Join("\n", gd.kcircuits.Select(c => JsonUtility.ToJson(c))));
		Assert.Equal(777, gd.kcircuits[1].grades[1].circles[0].levels[2].critGame.puntosXTiempo);

		// Storing one circuit under another name must leave kcircuits.json alone, whose two
		// circuits still load back.
		string otro = Juego.DataFile("otro.json");
		gd.kcircuits = new[] { new Circuit() };
		Tap("GameDefs.StoreCircuitsToDisk " + otro);
		Tap("GameDefs.LoadCircuitsFromDisk " + Juego.DataFile("kcircuits.json"));
		Assert.Equal("avanzado", gd.kcircuits[1].uName);
		Tap("GameDefs.LoadCircuitsFromDisk " + otro);
		Assert.Single(gd.kcircuits);
		// Loading a missing file logs "File not found" and leaves the circuits already loaded,
		// here one, in place.
		Assert.Contains("File not found", Juego.Log(() => Tap("GameDefs.LoadCircuitsFromDisk " + Juego.DataFile("no.json"))));
		Assert.Single(gd.kcircuits);
	}

	[Fact]
	public void HerramientasDelSolverSobreElJuegoEnCurso()
	{
		Juego.Start();
		Tap("naveCtrlr.GoGamePanel true");
		Kdb kdb = Scene.Get<Kdb>();
		// With the first variable space removed, DbgCreateVarSpace0 has to build it again, with
		// solutions in it.
		kdb.solsP[0] = null;
		Tap("Kdb.DbgCreateVarSpace0");
		Assert.NotEmpty(kdb.solsP[0].listSoluciones);
		Assert.Contains("KDB_SolverAll", Juego.Log(() => Tap("Kdb.DbgRepiteSolver")));
		Tap("Kdb.TestAllSols");
		Tap("Kdb.InicPropsRxC");
		// Compared as text through ToString, not by calling Equal on the values.
		Assert.Equal(new V2i(3, 3).ToString(), kdb.RCxTipoProp[8].ToString());
		// The pattern needs a digit 1 to 9 after "juegos ok: ", so a count of zero fails.
		Assert.Matches("juegos ok: [1-9]", Juego.Log(() => Scene.Get<GameDefs>().TestGetResultsFromCtoIx(0, 0, 0, 0, 0)));

		PgCtrlrGame2 g2 = Scene.Get<PgCtrlrGame2>();
		Tap("PgCtrlrGame2.SolverAllSteps");
		Assert.Equal(g2.numMaxPistas, g2.numPistas);
		// After all solver steps every symbol is annotated 10 when really true (realTF 1) and 20
		// otherwise.
		Assert.All(g2.lsSymbs, s => Assert.Equal(s.realTF == 1 ? 10 : 20, s.anotacion));
		Tap("PgCtrlrGame2.SolveBySlvs");
		Juego.Do("wait 10");
		Assert.True(g2.solvereye.ChkUserAnswersAllOk());
		Tap("naveCtrlr.GoGamePanel true");
		Tap("PgCtrlrGame2.SolveGame");
		Juego.Do("wait 30");
		// SolveGame must take the new game to panel 5's end state within the wait.
		Assert.Contains("panel 5 end", Juego.Do("show"));
		Tap("PanelAnswerCtrlr.EditorSetGameAnswForProf");
		Tap("PgCtrlrInfo1.NewGame");
		Tap("L2Ctrlr.TestPistas");
		// TestPistas must leave between one and four children in the clue list.
		Assert.InRange(Scene.Get<L2Ctrlr>().contentRect.childCount, 1, 4);
	}

	[Fact]
	public void TextosDeIdiomasSeEscribenYSeLeenDeDisco()
	{
		naveCtrlr nc = Juego.Start();
		Tap("naveCtrlr.CollectAllLangs");
		Tap("naveCtrlr.ResetAllLangs");
		Tap("naveCtrlr.ListaLangChange 1");
		Tap("naveCtrlr.WriteFileGruposSelectors");
		string[] lineas = File.ReadAllLines(Juego.DataFile("Langs/naveCtrlr/collectLangList.txt"));
		Assert.Equal(nc.collectLangList, lineas);
		// IndexOf gives -1 if the collected list lacks "CONGRATULATIONS", and the write below then
		// throws, so the test needs that entry.
		int ix = Array.IndexOf(lineas, "CONGRATULATIONS");
		lineas[ix] = "¡ENHORABUENA!";
		// The edited copy is written as the corrected file that LoadCorrectLangs reads;
		// SetUiTextsCorregidos then puts the edited text in the game-end panel's title.
		File.WriteAllLines(Juego.DataFile("Langs/naveCtrlr/collectLangCorrect.txt"), lineas);
		Tap("naveCtrlr.LoadCorrectLangs");
		Assert.Equal(lineas, nc.collectLangCorrect);
		Tap("naveCtrlr.SetUiTextsCorregidos");
		Assert.Equal("¡ENHORABUENA!", Scene.Get<PnlGameEndCtrlr>().sTit1);

		Directory.CreateDirectory(Juego.DataFile("Langs/RepoLangs"));
		// The second line holds a backslash and an n as two characters; LoadLangs must turn them
		// into a real line break.
		File.WriteAllLines(Juego.DataFile("Langs/RepoLangs/Spanish.txt"), new[] { "hola", "dos\\nlíneas" });
		RepoLangs rl = Scene.Get<RepoLangs>();
		string[] ingles = rl.arrLangs[0].arrayStrings;
		Tap("RepoLangs.LoadLangs");
		Assert.Equal(new[] { "hola", "dos\nlíneas" }, rl.arrLangs[1].arrayStrings);
		// Only the language whose file exists is reloaded: entry 0 keeps the very same array
		// object.
		Assert.Same(ingles, rl.arrLangs[0].arrayStrings);

		PistasHelp ph = Scene.Get<PistasHelp>();
		Directory.CreateDirectory(Juego.DataFile("Langs/PistasHelp/stxDedt"));
		// The file is named after the language at ph.xIxLang, and LeeTxtsEn reads it into the same
		// index of stxDedt.
		File.WriteAllLines(Juego.DataFile("Langs/PistasHelp/stxDedt/" + nc.langs0[ph.xIxLang] + ".txt"), new[] { "a", "b" });
		Tap("PistasHelp.LeeTxtsEn");
		Assert.Equal(new[] { "a", "b" }, ph.stxDedt[ph.xIxLang].arrayStrings);
	}

	[Fact]
	public void CapturasSeGuardanEnBlancoAlTamanoPedido()
	{
		naveCtrlr nc = Juego.Start();
		// Starting from language 10, the batch must produce no Korean folder, while Arabic and
		// Hebrew each get a screenshot.
		Scene.Get<ScreensShotsMngr>().fromLang = 10;
		Tap("ScreensShotsMngr.SelectBaseDir");
		Tap("ScreensShotsMngr.PrepareBatchScreenShots");
		Juego.Do("wait 1");
		Assert.False(Directory.Exists(Juego.DataFile("ScreenShots/Korean")));
		foreach (string lang in new[] { "Arabic", "Hebrew" })
		{
			byte[] png = File.ReadAllBytes(Juego.DataFile("ScreenShots/" + lang + "/HOR_res1920x1080/I.png"));
			// Bytes 16 to 23 of a PNG are its header chunk's width and height fields, so this
			// checks the size written, not the pixels.
			Assert.Equal(new byte[] { 0, 0, 7, 128, 0, 0, 4, 56 }, png.Skip(16).Take(8));
		}
		Tap("CopyToDir.CopyImgsToDirStore");
		// CopyImgsToDirStore copies the images into the t7 folder and makes no ph folder.
		Assert.True(File.Exists(Juego.DataFile("ScreenShots/Hebrew/t7/I.png")));
		Assert.False(Directory.Exists(Juego.DataFile("ScreenShots/Hebrew/ph")));

		ScreenVideoMngr sv = Scene.Get<ScreenVideoMngr>();
		// Recording on, all takes, only language 1 and jpg output: one folder per take under the
		// Spanish 1920x1080 folder, and recording off again when done.
		sv.NoRec = false;
		sv.soloTomaActual = false;
		sv.fromLang = sv.toLang = 1;
		sv.saveFormat = SaveVideoImagFormat.jpg;
		Tap("ScreenVideoMngr.SelectBaseDir");
		Tap("ScreenVideoMngr.PrepareBatchScreenShots");
		Juego.Do("wait 1");
		Assert.False(sv.recActivo);
		string dir = Juego.DataFile("ScreenVideo/Spanish/HOR_res1920x1080/");
		// Names are sorted so the check does not depend on the order the file system returns them
		// in.
		Assert.Equal(new[] { "G1_0.jpg", "G1_1.jpg", "G1_2.jpg" }, Directory.GetFiles(dir + "G1").Select(Path.GetFileName).OrderBy(f => f));
		Assert.Equal(2, Directory.GetFiles(dir + "G2").Length);
		// The saved frame begins with the JPEG start-of-image marker, so the jpg format setting
		// was used.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(dir + "G2/G2_1.jpg").Take(2));
	}

	[Fact]
	public void HerramientasDePosicionesYPaneles()
	{
		Juego.Start();
		posEPW pe = Scene.Get<posEPW>();
		pe.rt.anchoredPosition = new Vector2(10, 20);
		Tap("posEPW.SetEditorScreenPos1");
		pe.rt.anchoredPosition = new Vector2(50, 50);
		// Slot 1 saved (10,20), so recalculating from it after the move restores that; slot 0 was
		// not set in this test and gives zero.
		Tap("posEPW.RecalcEditorScreenPos1");
		Assert.Equal(new Vector2(10, 20), pe.rt.anchoredPosition);
		Tap("posEPW.RecalcEditorScreenPos0");
		Assert.Equal(Vector2.zero, pe.rt.anchoredPosition);
		// a panel's placed elements: found, saved, and a moved one put back
		PnlCtrlStart ps = Scene.Get<PnlCtrlStart>();
		Tap("PnlCtrlStart.FillArrayPoses");
		// FillArrayPoses finds three placed elements on the start panel.
		Assert.Equal(3, ps.iposes.Length);
		ps.rtbuttonNextGame.anchoredPosition = new Vector2(10, 20);
		Tap("PnlCtrlStart.SetEditorScreenPos0");
		ps.rtbuttonNextGame.anchoredPosition = new Vector2(50, 50);
		Tap("PnlCtrlStart.GetEditorScreenPos0");
		Assert.Equal(new Vector2(10, 20), ps.rtbuttonNextGame.anchoredPosition);
		Tap("cpitCtrlr.InicPanel");
		Tap("TimmerCounter.EdStartClck");
		Juego.Do("wait 3");
		// The clock is looked up by name in Scene.comps; after a wait of 3 its value must be
		// within one of that.
		Assert.InRange(((TimmerCounter)Scene.comps["TimmerCounter"]).valor, 2f, 4f);
	}

	[Fact]
	public void EspectroSeLeeDeDiscoYAnima()
	{
		Juego.Start();
		// Lines split on a space, a tab or a semicolon and the empty last line is skipped: times
		// 0, 0.5, 1 and values 1, 2.5, 0.5.
		File.WriteAllLines(Juego.DataFile("spctrmGameEnd50.txt"), new[] { "0 1", "0.5\t2.5", "1;0.5", "" });
		AnimCtrlrGameEnd ge = Scene.Get<AnimCtrlrGameEnd>();
		Tap("AnimCtrlrGameEnd.edLoadCircuitsFromDisk");
		Assert.Equal(new[] { 0f, 0.5f, 1f }, ge.rtimes);
		Assert.Equal(new[] { 1f, 2.5f, 0.5f }, ge.rspectrum);
		File.WriteAllLines(Juego.DataFile("mio.txt"), new[] { "0 3", "2 4" });
		AnimAudioRec ar = Scene.Get<AnimAudioRec>();
		// The tool takes the path; two lines give the two spectrum values 3 and 4.
		Tap("AnimAudioRec.LoadSpectrumFromDisk " + Juego.DataFile("mio.txt"));
		Assert.Equal(new[] { 3f, 4f }, ar.rspectrum);
		Tap("AnimAudioRec.StartAnimtRecording");
		Juego.Do("wait 1");
		Assert.True(ar.animPlaying);
		Juego.Do("wait 4");
		Assert.False(ar.animPlaying);			// ends with the clip, and plays again
		Tap("AnimAudioRec.StartAnimtRecording");
		Assert.True(ar.animPlaying);
		Tap("AnimCtrlr.edLoadCircuitsFromDisk");
		// With no spectrum file of its own in the data folder, AnimCtrlr ends with an empty
		// spectrum.
		Assert.Empty(Scene.Get<AnimCtrlr>().rspectrum);
		Tap("Morph.CreteImagenes");
		Tap("Morph.CreteSprites");
		Tap("Morph.SaveOrigen");
		// The 64th saved origin sprite is 32 by 32, so at least 64 were made.
		Assert.Equal(new Vector2(32, 32), Scene.Get<Morph>().spOrigen[63].rect.size);
	}

	[Fact]
	public async Task SimuladoresDeInvitacionYCompra()
	{
		naveCtrlr nc = Juego.Start();
		InvitesCtrlr ic = Scene.Get<InvitesCtrlr>();
		Tap("InvitesCtrlr.SimulaReceiveInvites3");
		Juego.Do("wait 1");
		// Invite 3 adds no friend group; a null friends array counts as zero.
		Assert.Equal(0, nc.cfgActual.friends?.Length ?? 0);
		// Group ic.fr2 is created on the test server first, so invite 2 finds it and adds one
		// group named "los lógicos".
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
			await http.PostAsync(Juego.url + "CreateFriendsGroup.php", new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> {
				{ "tGrupo", ic.fr2 }, { "tCto", "0" }, { "tGrad", "1" }, { "tComod", "1" } }));
		Tap("InvitesCtrlr.SimulaReceiveInvites2");
		Juego.Do("wait 1");
		Assert.Equal("los lógicos", nc.cfgActual.friends.Single().gName);
		Assert.Contains("accepted, group has been added", ic.txInviteSent.text);
		Tap("InvitesCtrlr.SimulaReceiveInvitesErr");
		// A failing invite sets its own error text.
		Assert.Equal("Error occurred received the invite", ic.txInviteSent.text);
		Tap("IapCtrlr.SimulProcessPurchase");
		Juego.Do("wait 2");
		// The simulated purchase shows the recovery popup and does not make the config pro.
		Assert.True(Scene.Get<IapCtrlr>().popupWrecovery.shown);
		Assert.False(nc.cfgActual.esPro);
	}

	[Fact]
	public void ResetCfgVuelveALaDeFabrica()
	{
		naveCtrlr nc = Juego.Start();
		string uid = nc.cfgActual.uid;
		// A changed setting and the current uid show that ResetCfg replaces the whole config with
		// a new one.
		nc.cfgActual.sensibScrolls = 33f;
		Tap("naveCtrlr.ResetCfg");
		Juego.Do("wait 5");
		Assert.NotEqual(33f, nc.cfgActual.sensibScrolls);
		Assert.NotEqual(uid, nc.cfgActual.uid);
		Assert.Contains("panel 1 start", Juego.Do("show"));
		// Starting again without a fresh data folder reads the saved config, so the reset one was
		// written to disk with its new uid.
		Assert.Equal(nc.cfgActual.uid, Juego.Start(false).cfgActual.uid);
	}
}
