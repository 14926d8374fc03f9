/*
 * Drives user, avatar, friends-group and invite flows from config panel 3 through Juego.Do
 * commands, checking scene state and the saved config. Abre starts the game and opens that panel.
 * Crea and Grupo fill a name field and tap create only when the panel allows it, so invalid names
 * exercise the warnings instead. Many tests end with Juego.Start(false) to confirm that changes
 * were read back from disk. Server groups get a random name from Nuevo so that runs do not share
 * names.
 */
using System;
using System.IO;
using System.Linq;
using Firebase.Invites;
using GameHost;
using UnityEngine;
using Xunit;

// Users, avatars, friends groups and invites, driven from the config panel (3)
public class UsuariosTests
{
	static naveCtrlr Abre()
	{
		naveCtrlr nc = Juego.Start();
		Juego.Do("tap naveCtrlr.UpadteActivePanels 3");
		return nc;
	}

	static string Crea(string nombre)
	{
		Juego.Do("tap PanelNewUser.Activar true");
		Juego.Do("type PanelNewUser.inpNewUser " + nombre);
		Juego.Do("tap PanelNewUser.InpNewUserChange x");
		// The panel text is captured before the create tap so that warnings for a rejected name
		// reach the caller.
		string visto = Juego.Do("show");
		// For an invalid name the select button stays disabled and no user is created.
		if (Scene.Get<PanelNewUser>().bSelect.boton.enabled)
			Juego.Do("tap PanelNewUser.CreateNewUser");
		Juego.Do("wait 0.5");
		return visto;
	}

	// a friends group through its panel: mode 1 creates it on the server, mode 0 joins it
	static void Grupo(int modo, string nombre)
	{
		Juego.Do("tap Panel_NewFriends.Activar true");
		Juego.Do("tap Panel_NewFriends.btModo " + modo);
		Juego.Do("type Panel_NewFriends.inpNewFriend " + nombre);
		Juego.Do("tap Panel_NewFriends.InpNewFriendsChange x");
		Juego.Do("tap Panel_NewFriends.StartQryFriends");
		Juego.Do("wait 1");
		// Create is tapped only when the query leaves the panel in the "fields" state.
		if (Scene.Get<Panel_NewFriends>().stado == "fields")
			Juego.Do("tap Panel_NewFriends.CreateNewFriends");
		Juego.Do("wait 1");
	}

	/// <summary>
	/// "g" followed by the first 8 hex digits of a new GUID, for example g3f9a0c1b, 9 characters in
	/// all.
	/// </summary>
	static string Nuevo() => "g" + Guid.NewGuid().ToString("N").Substring(0, 8);

	[Fact]
	public void CreaUsuariosConSuProgresoYLosGuarda()
	{
		naveCtrlr nc = Abre();
		Crea("Ana");
		Assert.Contains("naveCtrlr.userAvatarName: ana", Juego.Do("show"));
		Crea("Bea");
		nc = Juego.Start(false);
		// Users keep creation order, the last created (bea) is current after restart, and its
		// progress row is in group world with at least one entry.
		Assert.Equal(new[] { "ana", "bea" }, nc.cfgActual.users.Select(u => u.uName));
		Assert.Equal("bea", nc.cfgActual.uUser.uName);
		Assert.Contains(nc.cfgActual.wfctos, w => w.uName == "bea" && w.uFriends == "world" && w.uCtos.Length > 0);
	}

	[Fact]
	public void ElNombreNoPuedeSerVacioRepetidoNiLargoYHayUnMaximoDeUsuarios()
	{
		naveCtrlr nc = Abre();
		PanelNewUser pnu = Scene.Get<PanelNewUser>();
		Crea("ana");
		// An empty name, Ana (names are stored lower-case, so it clashes with ana) and 21
		// characters each raise their own warning and keep select disabled.
		foreach ((string nombre, string aviso) in new[] { ("", pnu.wrnNoEmpty), ("Ana", pnu.wrnExiste), (new string('x', 21), pnu.wrnTooLong) })
		{
			Assert.Contains("PanelNewUser.txWarnings: " + aviso, Crea(nombre));
			Assert.False(pnu.bSelect.boton.enabled);
		}
		Assert.Single(nc.cfgActual.users);
		Assert.DoesNotContain("txWarnings", Crea("bea"));
		Assert.True(pnu.btCreteNewUser.boton.enabled);
		// Starts at 3 because two users already exist; once maxUsers is reached the PnlCtrlAdv
		// create button is disabled.
		for (int i = 3; i <= nc.maxUsers; i++)
			Crea("user" + i);
		Assert.Equal(nc.maxUsers, nc.cfgActual.users.Length);
		Assert.False(Scene.Get<PnlCtrlAdv>().btCreteNewUser.boton.enabled);
	}

	[Fact]
	public void EditaElAvatarPorCapasConDeshacerYLoGuardaEnElUsuario()
	{
		naveCtrlr nc = Abre();
		Panel_NewAvatar pna = Scene.Get<Panel_NewAvatar>();
		Crea("ana");
		Juego.Do("tap Panel_NewAvatar.EditAvatar *");
		Juego.Do("tap Panel_NewAvatar.btImgCompClick 2");
		// Clicking image 2 loads pnlAvVs[2] into the editor string.
		Assert.Equal(nc.cfgActual.pnlAvVs[2].Trim(), pna.sicavs.Trim());
		Juego.Do("tap Panel_NewAvatar.ActivaCapa 5");
		Juego.Do("tap Panel_NewAvatar.btImgCompClick 3");
		// Each layer takes 5 characters, so layer 5 starts at index 25; image 3 writes 0300 there
		// and undo restores 0000.
		Assert.Equal("0300", pna.sicavs.Substring(25, 4));
		Juego.Do("tap Panel_NewAvatar.btUndoClick");
		Assert.Equal("0000", pna.sicavs.Substring(25, 4));
		Juego.Do("tap Panel_NewAvatar.btImgCompClick 3");
		Juego.Do("tap Panel_NewAvatar.SaveAndClose");
		Assert.Equal(pna.sicavs, nc.cfgActual.users[0].sAvatar);
		// After saving, the icon is no longer the default spUser00, and a restart returns the same
		// sAvatar string.
		Assert.NotSame(Scene.Get<RepoSprite>().spUser00, nc.userAvatarIcon.sprite);
		Assert.Equal(pna.sicavs, Juego.Start(false).cfgActual.uUser.sAvatar);
	}

	[Fact]
	public void ElAvatarSeComponeDeCapasTenidasEnSuSitio()
	{
		Juego.Start();
		RepoAvatars ra = Scene.Get<RepoAvatars>();
		// Layer 0 is 0003, layers 1 to 4 are 20 blank characters, and layer 5 is 0507. On the
		// 128-pixel texture, (0,0) must take colour 3 of set 0, and the centre (64,64) must take
		// colour 7 of the set chosen by sprite def 5's ixToPanelColor.
		Texture2D tex = ra.GetSpriteAvatarFromS("0003 " + new string(' ', 20) + "0507").texture;
		Assert.Equal(128, tex.width);
		Assert.Equal(ra.avColorsDefs[0].arrayColors[3], tex.GetPixels(0, 0, 1, 1)[0]);
		Assert.Equal(ra.avColorsDefs[ra.avSpriteDefs[5].ixToPanelColor].arrayColors[7], tex.GetPixels(64, 64, 1, 1)[0]);
	}

	[Fact]
	public void ArrastraElAvatarAlPanelYAlReabrirNoQuedaPendienteDeGuardar()
	{
		Abre();
		Panel_NewAvatar pna = Scene.Get<Panel_NewAvatar>();
		string[] panel = Scene.Get<RepoAvatars>().avPanelsVH[0].arrayStrings;
		Juego.Do("tap Panel_NewAvatar.EditAvatar *");
		Juego.Do("tap Panel_NewAvatar.btImgCompClick 1");
		Juego.Do("tap AvtarDragHandler.OnBeginDrag");
		Juego.Do("tap PnlImgAvtr.OnDrop");
		Juego.Do("tap AvtarDragHandler.OnEndDrag");
		// The drop stores the editor string in slot 0 of panel 0's arrayStrings.
		Assert.Equal(pna.sicavs, panel[0]);
		Juego.Do("tap Panel_NewAvatar.StartPrepToSave");
		Juego.Do("tap Panel_NewAvatar.Activar false");
		Juego.Do("tap Panel_NewAvatar.EditAvatar *");
		// After saving and reopening, clicking slot 3 only loads it: the stored string is
		// unchanged and matches the editor, so nothing is pending.
		string antes = panel[3];
		Juego.Do("tap Panel_NewAvatar.btImgCompClick 3");
		Assert.Equal(antes, panel[3]);
		Assert.Equal(antes.Trim(), pna.sicavs.Trim());
	}

	[Fact]
	public void CambiaDeUsuarioYLaPaginaMuestraSuProgreso()
	{
		naveCtrlr nc = Abre();
		Crea("ana");
		Crea("bea");
		// Giving ana 2500 points lets the switch be checked through totUserPtosCto, which must be
		// 2500 for ana and 0 for bea.
		nc.cfgActual.wfctos.First(w => w.uName == "ana").uCtos[0].gradPuntos = 2500;
		// The dropdown selection and ChangeUIUser take the same index.
		Juego.Do("select naveCtrlr.dpUser 0");
		Juego.Do("tap naveCtrlr.ChangeUIUser 0");
		Juego.Do("tap naveCtrlr.UpadteActivePanels 1");
		Assert.Contains("naveCtrlr.userAvatarName: ana", Juego.Do("show"));
		Assert.Equal(2500, nc.totUserPtosCto);
		Juego.Do("select naveCtrlr.dpUser 1");
		Juego.Do("tap naveCtrlr.ChangeUIUser 1");
		Assert.Contains("naveCtrlr.userAvatarName: bea", Juego.Do("show"));
		Assert.Equal(0, nc.totUserPtosCto);
	}

	[Fact]
	public void ListaOrdenaYBorraUsuariosYGrupos()
	{
		naveCtrlr nc = Abre();
		Crea("bea");
		Crea("ana");
		// The group amigos is added directly so that the scores list can order it against the
		// default world.
		nc.CreateFriends(new GroupDef("amigos", 0, -1, 1));
		nc.cfgActual.wfctos.First(w => w.uName == "bea").uCtos[0].gradPuntos = 700;
		Juego.Do("tap Panel_ListCfg.Activar true");
		Juego.Do("tap Panel_ListCfg.SetPanel 0");
		Juego.Do("tap Panel_ListCfg.SortByName");
		string s = Juego.Do("show");
		// Sorting by name puts ana before bea even though bea was created first.
		Assert.True(s.IndexOf("TemplateListCfgs.txUser: ana") < s.IndexOf("TemplateListCfgs.txUser: bea"));
		Assert.Contains("TemplateListCfgs.txPuntos: 700", s);
		Juego.Do("tap Lista_Scores.SortByFriends");
		s = Juego.Do("show");
		Assert.True(s.IndexOf("Lista_Scores.rowTemplate.txFriends: amigos") < s.IndexOf("Lista_Scores.rowTemplate.txFriends: world"));

		// On the users panel, index 1 is ana (creation order bea, ana), as the deletion text
		// confirms.
		Juego.Do("tap Panel_ListCfg.SetPanel 2");
		Juego.Do("select Panel_ListCfg.dpUser 1");
		Juego.Do("tap Panel_ListCfg.dpUserClick 1");
		Juego.Do("tap Panel_ListCfg.btDelete x");
		Assert.Contains("Panel_ListCfg.txDeletion: ana", Juego.Do("show"));
		Juego.Do("tap Panel_ListCfg.btDeleteConfirm");
		Assert.Equal(new[] { "bea" }, nc.cfgActual.users.Select(u => u.uName));
		// Deleting a user also removes its wfctos rows, and after the wait the delete button is no
		// longer interactable.
		Assert.DoesNotContain(nc.cfgActual.wfctos, w => w.uName == "ana");
		Juego.Do("wait 1");
		Assert.False(Scene.Get<Panel_ListCfg>().btDeleteUsr.interactable);

		// A second group is added so that otros, at dropdown index 1, can be deleted; it also
		// leaves the game-circuit dropdown.
		nc.CreateFriends(new GroupDef("otros", 0, -1, 1));
		Juego.Do("tap Panel_ListCfg.SetPanel 1");
		Juego.Do("select Panel_ListCfg.dpFriends 1");
		Juego.Do("tap Panel_ListCfg.dpFriendsClick 1");
		Juego.Do("tap Panel_ListCfg.btDelete x");
		Juego.Do("tap Panel_ListCfg.btDeleteConfirm");
		Assert.Equal("amigos", nc.cfgActual.friends.Single().gName);
		Assert.DoesNotContain(nc.dGameCircuits.options, o => o.text == "otros");
		// The restart shows that both deletions were saved.
		nc = Juego.Start(false);
		Assert.Equal(new[] { "bea" }, nc.cfgActual.users.Select(u => u.uName));
		Assert.Equal("amigos", nc.cfgActual.friends.Single().gName);
	}

	[Fact]
	public void CreaUnGrupoEnElServidorYOtroJugadorSeUne()
	{
		naveCtrlr nc = Abre();
		string grupo = Nuevo();
		Grupo(1, grupo);
		// A group created in mode 1 becomes the selected game circuit, with wf set to f.
		Assert.Equal(grupo, nc.dGameCircuits.options[nc.dGameCircuits.value].text);
		Assert.Equal("f", nc.cfgActual.gameCircuitActual.wf);

		// After the second Abre, joining an unknown name reports "does not exist", and the final
		// Single check shows that only the joined group is saved.
		nc = Abre();
		Grupo(0, Nuevo());
		Assert.Contains("does not exist", Juego.Do("show Panel_NewFriends"));
		Assert.False(Scene.Get<Panel_NewFriends>().bSelect.boton.enabled);
		Grupo(0, grupo);
		Assert.Contains(nc.dGameCircuits.options, o => o.text == grupo);
		Assert.Equal(grupo, Juego.Start(false).cfgActual.friends.Single().gName);
	}

	[Fact]
	public void InvitaAUnAmigoYRecibeUnaInvitacionAUnGrupo()
	{
		naveCtrlr nc = Abre();
		string grupo = Nuevo();
		Grupo(1, grupo);
		Juego.Do("tap Panel_Invite.Activar true");
		Juego.Do("tap Panel_Invite.SelectGameOrGroup false");
		// The output of the send tap is captured so that the invite link can be read from it
		// below.
		string log = Juego.Log(() => Juego.Do("tap Panel_Invite.SendInvite"));
		Assert.Contains("InvitesCtrlr.txInviteSent: 1 invites sent successfully.", Juego.Do("show"));
		Assert.Equal(1, nc.cfgActual.gst.nInvSend);

		// the friend's game opened from the sent link
		string enlace = log.Split('\n').Single(l => l.StartsWith("FirebaseInvites invite link: ")).Substring(29).Trim();
		Uri link = new Uri(enlace);
		// The link reaches the next start through GAME_INVITE and is cleared in finally so that
		// later starts run without it.
		Environment.SetEnvironmentVariable("GAME_INVITE", enlace);
		try { nc = Abre(); } finally { Environment.SetEnvironmentVariable("GAME_INVITE", null); }
		Juego.Do("wait 1");
		Assert.Contains("accepted, group has been added", Juego.Do("show"));
		Assert.Contains(nc.dGameCircuits.options, o => o.text == grupo);
		// A second invite for the same group leaves exactly one friends entry.
		FirebaseInvites.Receive("inv2", link);
		Juego.Do("wait 1");
		Assert.Single(nc.cfgActual.friends);
		Assert.Equal(grupo, Juego.Start(false).cfgActual.friends.Single().gName);
	}
}
