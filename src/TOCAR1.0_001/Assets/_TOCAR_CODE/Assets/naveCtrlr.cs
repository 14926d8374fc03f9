/*
 * Keeps the player configuration in cfgActual (users, friend groups, the selectable game circuits,
 * per-user circuit and grade progress, logic-operator choices, the IL toggle and clue text size)
 * in step with the Unity dropdowns, toggles and slider that show it. UI handlers write into
 * cfgActual, then rebuild circuit data through MountGameCircuits, gamedefsCtrlr.CreateWFCircuits
 * and the userCtos array taken from cfgActual.wfctos, and several of them persist with
 * StoreCfgToDisk. When code sets a control's value, it first raises a NoUpdate flag that the
 * matching handler checks, so the handler skips its own logic for that change. In the friends
 * dropdown, "world" is always option 0 and friends group i is option i+1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public partial class naveCtrlr : MonoBehaviour {

#region MANEJO USERS INFO
	/// <summary>
	/// Refuses with the queNo sound when there are no users, only one user is left, or nusr is not
	/// found. Otherwise it rebuilds users and wfctos without nusr, then re-derives the current
	/// user, circuit, progress array, high-score tables and every dependent UI control.
	/// </summary>
	public void DeleteUser(string nusr) { // borra de cfgActual el user nusr
		if (cfgActual.users == null) {
			PlayAudioHud (queNo);
			return;
		}
		if (cfgActual.users.Length <= 1) {
			PlayAudioHud (queNo);
			return;
		}
		int ix = FindUserEnCfgUsers (nusr);
		if (ix < 0) {
			PlayAudioHud (queNo);
			return;
		}
		// remove user[ix] from users
		string ptr = nusr;
		int ltot = cfgActual.users.Length;
		// The new array is one shorter than the old one, because a single entry (the one found by
		// FindUserEnCfgUsers) is dropped. Survivors are cloned in their original order.
		User[] nUsers = new User[ltot - 1];
		int i8 = 0;
		for (int i = 0; i < ltot; i++) {
			if (ptr != cfgActual.users [i].uName) {
				nUsers [i8] = cfgActual.users [i].Clone ();
				i8++;
			}
		}
		cfgActual.users = nUsers;
		// remove user from wfctos
		int lz = 0;
		ltot = cfgActual.wfctos.Length;
		for (int i = 0; i < ltot; i++) {
			if (ptr != cfgActual.wfctos [i].uName) {
				lz++;
			}
		}
		CfgUsersCtos[] nCfgUsersCtos = new CfgUsersCtos[lz];
		i8 = 0;
		for (int i = 0; i < ltot; i++) {
			if (ptr != cfgActual.wfctos [i].uName) {
				nCfgUsersCtos [i8] = cfgActual.wfctos [i].Clone ();
				i8++;
			}
		}
		cfgActual.wfctos = nCfgUsersCtos;
		//--
		int ncircs = (gamedefsCtrlr.kcircuits != null) ? gamedefsCtrlr.kcircuits.Length : 0;
		// The current user and circuit are rebuilt after removal, because the deleted user may
		// have been the selected one. MountGameCircuits must run before FindIxGameCircuitActual
		// indexes gameCircuits.
		cfgActual.uUser = cfgActual.users [FindIxUserActual ()].Clone ();
		MountGameCircuits ();
		cfgActual.gameCircuitActual = gameCircuits [FindIxGameCircuitActual ()].Clone ();
		// World circuits are built with (-1, -1). Friends circuits use the chosen circuit kCto and
		// grade gGrad.
		if (cfgActual.gameCircuitActual.wf == "w") {
			gamedefsCtrlr.CreateWFCircuits (-1, -1);
		} else {
			gamedefsCtrlr.CreateWFCircuits (cfgActual.gameCircuitActual.kCto, cfgActual.gameCircuitActual.gGrad);
		}
		int wfc0 = FindIxWFCtoActual ();
		userCtos = cfgActual.wfctos [wfc0].uCtos;
		gamedefsCtrlr.userCtos = userCtos;
		// For world play, the circuit is the one marked active in the user's progress. It is only
		// applied when it is a valid index below the circuit count.
		if (cfgActual.gameCircuitActual.wf == "w") {
			int ix0 = GetUserCtoActivo ();
			if (ix0 >= 0 && ix0 < ncircs) {
				cfgActual.gameCircuitActual.qCto = ix0;
				cfgActual.gameCircuitActual = gameCircuits [FindIxGameCircuitActual ()].Clone ();
			}
		}
		// Confirmo la existencia de hsWorld por si es un dispositivo recien estrenado
		if (cfgActual.hsWorld == null || ((cfgActual.hsWorld != null) && (cfgActual.hsWorld.Length < ncircs))) {
			cfgActual.hsWorld = new CfgHS[hsCtrlr.hsWorld.Length];
			for (int qcirc = 0; qcirc < hsCtrlr.hsWorld.Length; qcirc++) {
				cfgActual.hsWorld [qcirc] = new CfgHS ("world", qcirc, hsCtrlr.hsWorld [qcirc].hsregs);
			}
		}
		AsignHsActual ();
		// update UI
		dpFriendsNoUpdate = true;
		dpUsersNoUpdate = true;
		UpdateUsersDropDn ();
		UpdateFriendsDropDn ();
		UpdateCtosSelector ();
		dpFriendsNoUpdate = false;
		dpUsersNoUpdate = false;
		userAvatarName.text = (cfgActual.uUser.uName == string.Empty) ? "click to create user" : cfgActual.uUser.uName;
		// < avatar00
		if (cfgActual.uUser.sAvatar.Length < 2) {
			cfgActual.uUser.sAvatar = "00";
		}
		userAvatarIcon.sprite = (cfgActual.uUser.sAvatar == "00") ? repoSprites.spUser00 : repoAvatars.GetSpriteAvatarFromS (cfgActual.uUser.sAvatar);
		imAvatarActual.sprite = userAvatarIcon.sprite;
		int ix9 = FindIxGameCircuitActual ();
		// Sets the circuit dropdown under its guard, then calls DoChangeUIUserCto directly with
		// forceUpdate so the selection is applied once.
		dpCtosNoUpdate = true;
		dGameCircuits.value = ix9;
		dpCtosNoUpdate = false;
		DoChangeUIUserCto (ix9, true);
		// <- DeleteUser
	}
	/// <summary>
	/// Like DeleteUser, but it has no minimum-count rule. It also drops the group's records from
	/// wfctos (matched on uFriends) and from hsFriends (matched on hsName).
	/// </summary>
	public void DeleteFriends(string nfr) { // borra de cfgActual el friends nfr
		if (cfgActual.friends == null) {
			PlayAudioHud (queNo);
			return;
		}
		int ix = FindFriendEnCfgFriends (nfr);
		if (ix < 0) {
			PlayAudioHud (queNo);
			return;
		}
		// remove friends[ix] from friends
		string ptr = nfr;
		int ltot = cfgActual.friends.Length;
		// The new array is one shorter; the group located by FindFriendEnCfgFriends is the one
		// left out.
		GroupDef[] nFriends = new GroupDef[ltot - 1];
		int i8 = 0;
		for (int i = 0; i < ltot; i++) {
			if (ptr != cfgActual.friends [i].gName) {
				nFriends [i8] = cfgActual.friends [i].Clone ();
				i8++;
			}
		}
		cfgActual.friends = nFriends;
		// remove friends from wfctos
		int lz = 0;
		ltot = cfgActual.wfctos.Length;
		for (int i = 0; i < ltot; i++) {
			if (ptr != cfgActual.wfctos [i].uFriends) {
				lz++;
			}
		}
		CfgUsersCtos[] nCfgUsersCtos = new CfgUsersCtos[lz];
		i8 = 0;
		for (int i = 0; i < ltot; i++) {
			if (ptr != cfgActual.wfctos [i].uFriends) {
				nCfgUsersCtos [i8] = cfgActual.wfctos [i].Clone ();
				i8++;
			}
		}
		cfgActual.wfctos = nCfgUsersCtos;
		// remove friends from hsFriends
		lz = 0;
		// A null hsFriends counts as empty, so the result is a zero-length array, not null.
		ltot = (cfgActual.hsFriends != null) ? cfgActual.hsFriends.Length : 0;
		for (int i = 0; i < ltot; i++) {
			if (ptr != cfgActual.hsFriends [i].hsName) {
				lz++;
			}
		}
		CfgHS[] nCfgHS = new CfgHS[lz];
		i8 = 0;
		for (int i = 0; i < ltot; i++) {
			if (ptr != cfgActual.hsFriends [i].hsName) {
				nCfgHS [i8] = cfgActual.hsFriends [i].Clone ();
				i8++;
			}
		}
		cfgActual.hsFriends = nCfgHS;
		//--
		int ncircs = (gamedefsCtrlr.kcircuits != null) ? gamedefsCtrlr.kcircuits.Length : 0;
		// uFriends is only reassigned when FindIxFriendsActual still finds a current group;
		// otherwise it keeps its previous value.
		ix = FindIxFriendsActual();
		if (ix >= 0) {
			cfgActual.uFriends = cfgActual.friends [ix].Clone ();
		}
		MountGameCircuits ();
		cfgActual.gameCircuitActual = gameCircuits [FindIxGameCircuitActual ()].Clone ();
		if (cfgActual.gameCircuitActual.wf == "w") {
			gamedefsCtrlr.CreateWFCircuits (-1, -1);
		} else {
			gamedefsCtrlr.CreateWFCircuits (cfgActual.gameCircuitActual.kCto, cfgActual.gameCircuitActual.gGrad);
		}
		int wfc0 = FindIxWFCtoActual ();
		userCtos = cfgActual.wfctos [wfc0].uCtos;
		gamedefsCtrlr.userCtos = userCtos;
		if (cfgActual.gameCircuitActual.wf == "w") {
			int ix0 = GetUserCtoActivo ();
			if (ix0 >= 0 && ix0 < ncircs) {
				cfgActual.gameCircuitActual.qCto = ix0;
				cfgActual.gameCircuitActual = gameCircuits [FindIxGameCircuitActual ()].Clone ();
			}
		}
		// Confirmo la existencia de hsWorld por si es un dispositivo recien estrenado
		if (cfgActual.hsWorld == null || ((cfgActual.hsWorld != null) && (cfgActual.hsWorld.Length < ncircs))) {
			cfgActual.hsWorld = new CfgHS[hsCtrlr.hsWorld.Length];
			for (int qcirc = 0; qcirc < hsCtrlr.hsWorld.Length; qcirc++) {
				cfgActual.hsWorld [qcirc] = new CfgHS ("world", qcirc, hsCtrlr.hsWorld [qcirc].hsregs);
			}
		}
		// update UI
		dpFriendsNoUpdate = true;
		dpUsersNoUpdate = true;
		UpdateUsersDropDn ();
		UpdateFriendsDropDn ();
		UpdateCtosSelector ();
		dpFriendsNoUpdate = false;
		dpUsersNoUpdate = false;
		userAvatarName.text = (cfgActual.uUser.uName == string.Empty) ? "click to create user" : cfgActual.uUser.uName;
		// < avatar00
		if (cfgActual.uUser.sAvatar.Length < 2) {
			cfgActual.uUser.sAvatar = "00";
		}
		userAvatarIcon.sprite = (cfgActual.uUser.sAvatar == "00") ? repoSprites.spUser00 : repoAvatars.GetSpriteAvatarFromS (cfgActual.uUser.sAvatar);
		imAvatarActual.sprite = userAvatarIcon.sprite;
		int ix9 = FindIxGameCircuitActual ();
		dpCtosNoUpdate = true;
		dGameCircuits.value = ix9;
		dpCtosNoUpdate = false;
		DoChangeUIUserCto (ix9, true);
		// < DeleteFriends
	}
	/// <summary>
	/// Returns the index of the first user named s, or -1. Expects cfgActual.users to be non-null.
	/// </summary>
	public int FindUserEnCfgUsers (string s) {
		int ix = -1;
		for (int k = 0; k < cfgActual.users.Length; k++) {
			if (cfgActual.users [k].uName == s) {
				ix = k;
				break;
			}
		}
		return ix;
	}
	/// <summary>
	/// Parses an avatar code as a number, so "07" gives 7. Anything that does not parse, such as
	/// "ab", gives 0.
	/// </summary>
	public int AvatarFromString (string sAv) {
		int ix = 0;
		if (!int.TryParse (sAv, out ix)) {
			ix = 0;
		}
		return ix;
	}
	/// <summary>
	/// Dropdown handler. qVal is not used: the index comes from dpUser.value and is used directly
	/// into cfgActual.users, so the dropdown options must be listed in users order.
	/// </summary>
	public void ChangeUIUser (int qVal) {
		if (dpUsersNoUpdate) {
			dpUsersNoUpdate = false;
			return;
		}
		int ix = dpUser.value;
		string nusr = dpUser.options [ix].text;
		PlayAudioHud (clickAction);
		cfgActual.uUser = cfgActual.users [ix].Clone ();
		Sprite spAux = (cfgActual.uUser.sAvatar == "00") ? repoSprites.spUser00 : repoAvatars.GetSpriteAvatarFromS (cfgActual.uUser.sAvatar);
		imAvatarActual.sprite = spAux;
		userAvatarName.text = cfgActual.uUser.uName;
		// Panel 3 plays ready animations for the new user and avatar; other panels only swap
		// sprites.
		if (panelActivo == 3) {
			PrepareUserAnimOnReady ();
		}
		// < avatar00
		userAvatarIcon.sprite = spAux;
		if (panelActivo == 3) {
			PrepareAvatarAnimOnReady ();
		}
		imAvatarActual.sprite = userAvatarIcon.sprite;
		DoChangeUIUserCto (dGameCircuits.value);
	}
	/// <summary>
	/// Ignores codes that match the current one after trimming spaces. uUser is a clone, so the new
	/// code is written both there and into the matching users entry, so the saved list keeps it
	/// too.
	/// </summary>
	public void ChangedUserAvatar (string sav) {
		if (sav.Trim () == cfgActual.uUser.sAvatar.Trim ()) {
			return;
		}
		PlayAudioHud (clickAction);
		cfgActual.uUser.sAvatar = sav;
		int ix = FindIxUserActual ();
		cfgActual.users [ix].sAvatar = sav;
		Sprite spAux = (sav == "00") ? repoSprites.spUser00 : repoAvatars.GetSpriteAvatarFromS (sav);
		imAvatarActual.sprite = spAux;
		// < actualizacion dropdown
		dpUser.options [ix].image = spAux;
		dpUser.captionImage.sprite = spAux;
		// < panel USER
		userAvatarIcon.sprite = spAux;
		if (panelActivo == 3) {
			PrepareAvatarAnimOnReady ();
		}
		// < panel GAME
		DoChangeUIUserCto (dGameCircuits.value);
	}
	/// <summary>
	/// Appends a clone of nfriends and makes it the current group. Only the lists and selector are
	/// refreshed and the config is saved; the selected circuit is left unchanged.
	/// </summary>
	public void AddInviteFriends (GroupDef nfriends) { // add nfriends a la lista de cfgActual.friends
		int ntot = (cfgActual.friends != null) ? cfgActual.friends.Length : 0;
		GroupDef[] auFriends = new GroupDef[ntot + 1];
		for (int ix0 = 0; ix0 < ntot; ix0++) {
			auFriends [ix0] = cfgActual.friends [ix0].Clone ();
		}
		auFriends [ntot] = nfriends.Clone ();
		cfgActual.friends = auFriends;
		cfgActual.uFriends = cfgActual.friends [ntot].Clone ();
		MountGameCircuits ();
		UpdateCtosSelector ();
		UpdateFriendsDropDnList ();
		StoreCfgToDisk (false, false, false, false, false, false);
	}
	/// <summary>
	/// Appends the group, like AddInviteFriends, but also switches play to that group's friends
	/// circuit.
	/// </summary>
	public void CreateFriends (GroupDef nfriends) { // add nfriends a la lista de cfgActual.friends
		int ntot = (cfgActual.friends != null) ? cfgActual.friends.Length : 0;
		GroupDef[] auFriends = new GroupDef[ntot + 1];
		for (int ix0 = 0; ix0 < ntot; ix0++) {
			auFriends [ix0] = cfgActual.friends [ix0].Clone ();
		}
		auFriends [ntot] = nfriends.Clone ();
		cfgActual.friends = auFriends;
		cfgActual.uFriends = cfgActual.friends [ntot].Clone ();
		MountGameCircuits ();
		// wf and cName are set before the lookup, so that FindIxGameCircuitActual can find the new
		// group's circuit.
		cfgActual.gameCircuitActual.wf = "f";
		cfgActual.gameCircuitActual.cName = cfgActual.uFriends.gName;
		cfgActual.gameCircuitActual = gameCircuits [FindIxGameCircuitActual ()].Clone ();
		UpdateCtosSelector ();
		// < actualizacion dropdown DOBLA con UPDATE UI 
		UpdateFriendsDropDnList ();
		// The dropdown is moved under its guard, then ChangeUIFriends runs with the flag already
		// cleared, so it applies the selection itself by reading dpFriends.value.
		dpFriendsNoUpdate = true;
		SelectFriendEnFriendsDropDn (nfriends.gName);
		dpFriendsNoUpdate = false;
		ChangeUIFriends (ntot);
	}
	/// <summary>
	/// Returns the first index whose gName equals s, or -1. A null friends list is treated as
	/// empty.
	/// </summary>
	public int FindFriendEnCfgFriends (string s) { // busca s en cfgActual.friends, lista de grupos de amigos del user
		int ix = -1;
		int ntotfriends = (cfgActual.friends != null) ? cfgActual.friends.Length : 0;
		for (int k = 0; k < ntotfriends; k++) {
			if (cfgActual.friends [k].gName == s) {
				ix = k;
				break;
			}
		}
		return ix;
	}
	/// <summary>
	/// Refills the friends dropdown, then selects "world" or the current group without triggering
	/// ChangeUIFriends.
	/// </summary>
	public void UpdateFriendsDropDn () {
		UpdateFriendsDropDnList ();
		GameCircuit gc = cfgActual.gameCircuitActual;
		dpFriendsNoUpdate = true;
		SelectFriendEnFriendsDropDn ((gc.wf == "w") ? "world" : cfgActual.uFriends.gName);
		dpFriendsNoUpdate = false;
	}
	public void UpdateFriendsDropDnList () {
		int ntot = (cfgActual.friends != null) ? cfgActual.friends.Length : 0;
		dpFriends.ClearOptions ();
		List<Dropdown.OptionData> optsFriends = new List<Dropdown.OptionData> ();
		// "world" is inserted first, which shifts every group by one. For example, friends[2]
		// becomes option 3.
		optsFriends.Add (new Dropdown.OptionData ("world", dpFriendsSpriteWorld));
		for (int ix = 0; ix < ntot; ix++) {
			optsFriends.Add (new Dropdown.OptionData (cfgActual.friends [ix].gName, dpFriendsSpriteFriends));
		}
		dpFriends.AddOptions (optsFriends);
	}
	/// <summary>
	/// Maps a group name to its dropdown index (ix + 1). An unknown name logs an error, clears
	/// uFriends and falls back to world at 0.
	/// </summary>
	public void SelectFriendEnFriendsDropDn (string qFriends) {
		if (qFriends == "world") {
			dpFriends.value = 0;
			return;
		}
		int ix = FindFriendEnCfgFriends (qFriends);
		if (ix < 0) {
			Debug.LogError ("friends group no esta en lista de friends");
			cfgActual.uFriends = null;
			dpFriends.value = 0;
			return;
		}
		dpFriends.value = ix + 1;
	}
	/// <summary>
	/// qVal is overwritten by the dropdown value. Option 0 switches to world play and clears
	/// uFriends; option n selects friends[n-1] and that group's circuit.
	/// </summary>
	public void ChangeUIFriends (int qVal) {
		if (dpFriendsNoUpdate) {
			dpFriendsNoUpdate = false;
			return;
		}
		qVal = dpFriends.value;
		PlayAudioHud (clickAction);
		hsCtrlr.ResetPanelHsLast ();
		if (qVal == 0) {
			cfgActual.gameCircuitActual.wf = "w";
			cfgActual.gameCircuitActual = gameCircuits [FindIxGameCircuitActual ()].Clone ();
			cfgActual.uFriends = null;
		} else {
			cfgActual.uFriends = cfgActual.friends [qVal - 1].Clone ();
			cfgActual.gameCircuitActual.wf = "f";
			cfgActual.gameCircuitActual.cName = cfgActual.uFriends.gName;
			cfgActual.gameCircuitActual = gameCircuits [FindIxGameCircuitActual ()].Clone ();
		}
		// The circuit dropdown is moved under its guard, then the change is applied directly.
		int ix = FindIxGameCircuitActual ();
		dpCtosNoUpdate = true;
		dGameCircuits.value = ix;
		dpCtosNoUpdate = false;
		DoChangeUIUserCto (ix);
	}
	/// <summary>
	/// Rebuilds the circuit dropdown from gameCircuits in the same order, so a dropdown index is a
	/// gameCircuits index. The icon is picked by circuit kind: world, friends with negative gGrad
	/// (the "Fall" set), or plain friends, each indexed by kCto.
	/// </summary>
	public void UpdateCtosSelector () {
		int ntot = gameCircuits.Length;
		dGameCircuits.ClearOptions ();
		List<Dropdown.OptionData> optsCircs = new List<Dropdown.OptionData> ();
		for (int ix = 0; ix < ntot; ix++) {
			string nci = gameCircuits [ix].cName;
			int ki = gameCircuits [ix].kCto;
			bool isWorld = (gameCircuits [ix].wf == "w");
			bool isFall = false;
			if (!isWorld) {
				isFall = gameCircuits [ix].gGrad < 0;
			}
			Sprite sp2 = (isWorld) ? repoSprites.spritesDobleCtoW [ki] : (isFall) ? repoSprites.spritesDobleCtoFall [ki] : repoSprites.spritesDobleCtoF [ki];
			optsCircs.Add (new Dropdown.OptionData (nci, sp2));
		}
		dGameCircuits.AddOptions (optsCircs);
	}
	/// <summary>
	/// Dropdown handler. It skips once when the change came from code; otherwise it plays a click
	/// and applies the change.
	/// </summary>
	public void ChangeUIUserCto (int toCto) {
		if (dpCtosNoUpdate) {
			dpCtosNoUpdate = false;
			return;
		}
		PlayAudioHud (clickAction);
		DoChangeUIUserCto (toCto);
	}
	/// <summary>
	/// Neither parameter is read: the circuit always comes from dGameCircuits.value. Applies the
	/// selected circuit, rebuilds progress and high scores, syncs the friends dropdown, then saves.
	/// </summary>
	public void DoChangeUIUserCto (int toCto = 0, bool forceUpdate = false) {
		int ix = dGameCircuits.value;
		string wf1 = gameCircuits [ix].wf;
		string cName = gameCircuits [ix].cName;
		GameCircuit gc0 = cfgActual.gameCircuitActual;
		if (wf1 == "w") {
			cfgActual.uFriends = null;
			cfgActual.gameCircuitActual = gameCircuits [ix].Clone ();
		} else {
			// el gamecircuit es de un grupo generico de friends
			int ix1 = FindFriendEnCfgFriends (cName);
			// A friends circuit whose group no longer exists falls back to gameCircuits[0].
			if (ix1 < 0) {
				cfgActual.gameCircuitActual = gameCircuits [0].Clone ();
			} else {
				cfgActual.uFriends = cfgActual.friends [ix1];
				cfgActual.gameCircuitActual = gameCircuits [ix].Clone ();
			}
		}
		if (cfgActual.gameCircuitActual.wf == "w") {
			gamedefsCtrlr.CreateWFCircuits (-1, -1);
		} else {
			gamedefsCtrlr.CreateWFCircuits (cfgActual.gameCircuitActual.kCto, cfgActual.gameCircuitActual.gGrad);
		}
		// userCtos is taken from the wfctos record found by FindIxWFCtoActual and shared with
		// gamedefsCtrlr, so both read the same progress array.
		int wfc = FindIxWFCtoActual ();
		userCtos = cfgActual.wfctos [wfc].uCtos;
		gamedefsCtrlr.userCtos = userCtos;
		if (cfgActual.gameCircuitActual.wf == "w") {
			int ix0 = GetUserCtoActivo ();
			if (ix0 >= 0 && ix0 < gamedefsCtrlr.circuits.Length) {
				cfgActual.gameCircuitActual.qCto = ix0;
				cfgActual.gameCircuitActual = gameCircuits [FindIxGameCircuitActual ()].Clone ();
			}
		}
		dpFriendsNoUpdate = true;
		gc0 = cfgActual.gameCircuitActual;
		// In world mode the friends dropdown shows "world"; otherwise it shows the current group.
		SelectFriendEnFriendsDropDn ((gc0.wf == "w") ? "world" : cfgActual.uFriends.gName);
		dpFriendsNoUpdate = false;
		hsCtrlr.ResetPanelHsLast ();
		AsignHsActual ();
		pgCtrlrAdv1.InicComments ();
		ChangeUserCto (cfgActual.gameCircuitActual.qCto);
		Debug.Log ("ChangeUI gameCto");
		StoreCfgToDisk (true, false, false, false, false, false);
	}
	/// <summary>
	/// Selects grade newGrade in the current circuit. It does nothing when no progress record
	/// exists or the record already has status 2.
	/// </summary>
	public void SelectNewGrade (int newGrade) {
		int uix = userCtoIx (circuitSelecc, newGrade);
		if (uix < 0) {
			return;
		}
		if (userCtos [uix].status == 2) { // si ya esta habilitado lo dejo como estaba salvo reset
			return;
		}
		// actualizar a 1 unicamente el nuevo elegido
		ChangeUserGradeEnCto (circuitSelecc, userCtos [uix].grad); // selecc y guarda grado en cto
		// Only the chosen record is set to status 1. Setting gameStatus to 2 together with
		// ChangeUserCto reloads the circuit with that grade.
		userCtos [uix].status = 1;
		gameStatus = 2;
		ChangeUserCto (circuitSelecc);
		StoreCfgToDisk (false, false, false, false, false, false);
	}
	/// <summary>
	/// Clears all points, completion counts and position of the grade's record, then reselects it.
	/// </summary>
	public void ResetGrade (int newGrade) {
		if (newGrade == gradoActual) {
		}
		// actualizar a 1 unicamente el nuevo elegido
		int uix = userCtoIx (circuitSelecc, newGrade);
		if (uix < 0) {
			return;
		}
		// Status is set to 1 before SelectNewGrade is called, so its status-2 early return cannot
		// stop the reselection.
		userCtos [uix].status = 1;
		userCtos [uix].gradPuntos = 0;
		userCtos [uix].levPuntos = 0;
		userCtos [uix].gamesCompletos = 0;
		userCtos [uix].levelsCompletos = 0;
		userCtos [uix].circ = 0;
		userCtos [uix].lev = 0;
		userCtos [uix].game = 0;
		// si resetiamos el que tenemos seleccionado => se resetea el juego del que reseteamos
		gameStatus = 2;
		SelectNewGrade (newGrade);
		StoreCfgToDisk (false, false, false, false, false, false);
	}
	/// <summary>
	/// Sets all three operator choices to option 0. The dropdowns are written under noUpdateLops so
	/// that BtLopAnd/Or/Xor skip, and each option's image is copied into repoSprites for rendering.
	/// </summary>
	public void ResetLops () {
		// reset script navectrl
		cfgActual.lopAnd = 0;
		cfgActual.lopOr = 0;
		cfgActual.lopXor = 0;
		noUpdateLops = true;
		dpLopAnd.value = cfgActual.lopAnd;
		dpLopOr.value = cfgActual.lopOr;
		dpLopXor.value = cfgActual.lopXor;
		noUpdateLops = false;
		repoSprites.spopY = dpLopAnd.options [cfgActual.lopAnd].image;
		repoSprites.spopOr = dpLopOr.options [cfgActual.lopOr].image;
		repoSprites.spopXor = dpLopXor.options [cfgActual.lopXor].image;
		panelInfoOps.SetOpsImgs ();
	}
	public void BtResetLops () {// accion reset and, or, xor > update UI
		ResetLops ();
		PlayAudioHud (clickAction);
	}
	/// <summary>
	/// Clamps each stored choice into the range of its dropdown options, resetting anything out of
	/// range to 0. For example, lopOr 5 with 3 options becomes 0. It then applies the choices like
	/// ResetLops.
	/// </summary>
	public void SetLops () {
		int lopAndCt = (dpLopAnd.options != null) ? dpLopAnd.options.Count : 0;
		int lopOrCt = (dpLopOr.options != null) ? dpLopOr.options.Count : 0;
		int lopXorCt = (dpLopXor.options != null) ? dpLopXor.options.Count : 0;
		if (cfgActual.lopAnd < 0 || cfgActual.lopAnd >= lopAndCt) {
			cfgActual.lopAnd = 0;
		}
		if (cfgActual.lopOr < 0 || cfgActual.lopOr >= lopOrCt) {
			cfgActual.lopOr = 0;
		}
		if (cfgActual.lopXor < 0 || cfgActual.lopXor >= lopXorCt) {
			cfgActual.lopXor = 0;
		}
		noUpdateLops = true;
		dpLopAnd.value = cfgActual.lopAnd;
		dpLopOr.value = cfgActual.lopOr;
		dpLopXor.value = cfgActual.lopXor;
		noUpdateLops = false;
		repoSprites.spopY = dpLopAnd.options [cfgActual.lopAnd].image;
		repoSprites.spopOr = dpLopOr.options [cfgActual.lopOr].image;
		repoSprites.spopXor = dpLopXor.options [cfgActual.lopXor].image;
		panelInfoOps.SetOpsImgs ();
	}
	/// <summary>
	/// Resets only AND to option 0, updates its sprite, and asks gamePistasCtrlr and panelInfoOps
	/// to redraw.
	/// </summary>
	public void ResetLopAnd () {// accion reset and, or, xor > update UI
		// reset script navectrl
		cfgActual.lopAnd = 0;
		dpLopAnd.value = cfgActual.lopAnd;
		repoSprites.spopY = dpLopAnd.options [cfgActual.lopAnd].image;
		gamePistasCtrlr.RecalcOpsSprite ();
		panelInfoOps.SetAndImgs ();
		PlayAudioHud (clickAction);
	}
	public void ResetLopOr () {// accion reset and, or, xor > update UI
		// reset script navectrl
		if (noUpdateLops) {
			return;
		}
		cfgActual.lopOr = 0;
		dpLopOr.value = cfgActual.lopOr;
		repoSprites.spopOr = dpLopOr.options [cfgActual.lopOr].image;
		gamePistasCtrlr.RecalcOpsSprite ();
		panelInfoOps.SetOrImgs ();
		PlayAudioHud (clickAction);
	}
	public void ResetLopXor () {// accion reset and, or, xor > update UI
		// reset script navectrl
		if (noUpdateLops) {
			return;
		}
		cfgActual.lopXor = 0;
		dpLopXor.value = cfgActual.lopXor;
		repoSprites.spopXor = dpLopXor.options [cfgActual.lopXor].image;
		gamePistasCtrlr.RecalcOpsSprite ();
		panelInfoOps.SetXorImgs ();
		PlayAudioHud (clickAction);
	}
	/// <summary>
	/// The parameter is not used; the choice is read from the dropdown. Skipped while noUpdateLops
	/// is raised.
	/// </summary>
	public void BtLopAnd (int value) {
		if (noUpdateLops) {
			return;
		}
		cfgActual.lopAnd = dpLopAnd.value;
		repoSprites.spopY = dpLopAnd.options [cfgActual.lopAnd].image;
		gamePistasCtrlr.RecalcOpsSprite ();
		panelInfoOps.SetAndImgs ();
		PlayAudioHud (clickAction);
	}
	public void BtLopOr (int value) {
		if (noUpdateLops) {
			return;
		}
		cfgActual.lopOr = dpLopOr.value;
		repoSprites.spopOr = dpLopOr.options [cfgActual.lopOr].image;
		gamePistasCtrlr.RecalcOpsSprite ();
		panelInfoOps.SetOrImgs ();
		PlayAudioHud (clickAction);
	}
	public void BtLopXor (int value) {
		if (noUpdateLops) {
			return;
		}
		cfgActual.lopXor = dpLopXor.value;
		repoSprites.spopXor = dpLopXor.options [cfgActual.lopXor].image;
		gamePistasCtrlr.RecalcOpsSprite ();
		panelInfoOps.SetXorImgs ();
		PlayAudioHud (clickAction);
	}
	/// <summary>
	/// Any activeIL other than 0 shows the toggle as on. noUpdateActiveIL keeps ChangeILActive from
	/// writing back.
	/// </summary>
	public void SetILActive () {
		// update toggle
		noUpdateActiveIL = true;
		if (cfgActual.activeIL == 0) { // OFF
			tgActiveIL.isOn = false;
		} else { // ON
			tgActiveIL.isOn = true;
		}
		noUpdateActiveIL = false;
	}
	public void ChangeILActive (int value) {
		if (noUpdateActiveIL) {
			return;
		}
		// Stores only 0 or 1, whatever the previous nonzero value was.
		if (tgActiveIL.isOn) { // ON
			cfgActual.activeIL = 1;
		} else { // OFF
			cfgActual.activeIL = 0;
		}
		PlayAudioHud (clickAction);
	}
	public void ResetILActive () {// accion click toggle
		cfgActual.activeIL = 0;
		PlayAudioHud (clickAction);
	}
	/// <summary>
	/// Maps cluesTxtSize to a slider step: 0 and 2 are kept, and any other value is shown as 1. For
	/// example, 7 shows as step 1.
	/// </summary>
	public void SetCluesTextSize () {
		noUPdateTextSize = true;
		if (cfgActual.cluesTxtSize == 0) {
			sldrCluesTextSize.value = 0;
		} else if (cfgActual.cluesTxtSize == 2) {
			sldrCluesTextSize.value = 2;
		} else {
			sldrCluesTextSize.value = 1;
		}
		UpdateCluesText ();
		noUPdateTextSize = false;
	}
	public void ChangeCluesTextSize (int value) {
		if (noUPdateTextSize) {
			return;
		}
		// The slider value is floored to an int, so 1.9 is stored as 1.
		cfgActual.cluesTxtSize = Mathf.FloorToInt (sldrCluesTextSize.value);
		UpdateCluesText ();
	}
	public void ResetCluesTextSize () {// accion click
		cfgActual.cluesTxtSize = 1;
		UpdateCluesText ();
	}
	/// <summary>
	/// Size 0 gives a minimum height of 30 and zoom 0.5, size 2 gives 40 and 1.0, and every other
	/// value gives 30 and 0.7. Exactly one of the three size labels is shown.
	/// </summary>
	public void UpdateCluesText () {
		if (cfgActual.cluesTxtSize == 0) {
			gamePistasCtrlr.txClueHmin = 30;
			gamePistasCtrlr.txClueZoomMin = 0.5f;
			txCluesTextSize_0.gameObject.SetActive (true);
			txCluesTextSize_1.gameObject.SetActive (false);
			txCluesTextSize_2.gameObject.SetActive (false);
		} else if (cfgActual.cluesTxtSize == 2) {
			gamePistasCtrlr.txClueHmin = 40;
			gamePistasCtrlr.txClueZoomMin = 1f;
			txCluesTextSize_0.gameObject.SetActive (false);
			txCluesTextSize_1.gameObject.SetActive (false);
			txCluesTextSize_2.gameObject.SetActive (true);
		} else {
			gamePistasCtrlr.txClueHmin = 30;
			gamePistasCtrlr.txClueZoomMin = 0.7f;
			txCluesTextSize_0.gameObject.SetActive (false);
			txCluesTextSize_1.gameObject.SetActive (true);
			txCluesTextSize_2.gameObject.SetActive (false);
		}
	}
	/// <summary>
	/// Builds a fresh progress array with one record per (circuit, grade) pair, in circuit then
	/// grade order. For example, circuits with 3 and 2 grades give 5 records: (0,0), (0,1), (0,2),
	/// (1,0), (1,1).
	/// </summary>
	public usrCtoReg[] GetNewUsrCtos () {
		int ncircs = gamedefsCtrlr.circuits.Length;
		int tot = 0;
		for (int ik = 0; ik < ncircs; ik++) {
			tot += gamedefsCtrlr.circuits [ik].grades.Length;
		}
		usrCtoReg[] auxUsrCtos = new usrCtoReg[tot];
		int itot = 0;
		for (int ik = 0; ik < ncircs; ik++) {
			int nigrads = gamedefsCtrlr.circuits [ik].grades.Length;
			for (int ig = 0; ig < nigrads; ig++) {
				auxUsrCtos [itot] = new usrCtoReg (ik, ig, false);
				itot++;
			}
		}
		return auxUsrCtos;
	}
	/// <summary>
	/// Does nothing when from is null. Otherwise it fills to element by element with clones of
	/// from.
	/// </summary>
	public void CloneUserCto (usrCtoReg[] from, usrCtoReg[] to) {
		if (from == null) {
			return;
		}
		if (to == null) {
			to = new usrCtoReg[from.Length];
		}
		if (to.Length != from.Length) {
			to = new usrCtoReg[from.Length];
		}
		for (int ix = 0; ix < from.Length; ix++) {
			to [ix] = from [ix].Clone ();
		}
	}
	/// <summary>
	/// Returns null for null input; otherwise a new array of per-record clones of the same length.
	/// </summary>
	public usrCtoReg[] CloneUserCtoFrom (usrCtoReg[] from) {
		if (from == null) {
			return null;
		}
		usrCtoReg[] auxA = new usrCtoReg[from.Length];
		for (int ix = 0; ix < from.Length; ix++) {
			auxA [ix] = from [ix].Clone ();
		}
		return auxA;
	}
#endregion MANEJO USERS INFO

#region UTILS

	// utils generales de recuperar datos de los circuitos y grados

	public Circuit GetCircuitActual () {
		// Reads the definition at the current selection indices. No range checks are made, so the
		// indices must already be valid.
		return gamedefsCtrlr.circuits [circuitSelecc];
	}

	public Grade GetGradoActual () {
		return gamedefsCtrlr.circuits [circuitSelecc].grades [gradoSelecc];
	}

	public Level GetLevelActual () {
		return gamedefsCtrlr.circuits [circuitSelecc].grades [gradoSelecc].circles [circuloSelecc].levels [levelSelecc];
	}

	/// <summary>
	/// Checks thresholds from A down, so the highest tier reached wins. For example, with A=100,
	/// B=60 and C=30, 70 points gives 2 and 20 points gives 0. Out-of-range circuit or grade
	/// indices also give 0.
	/// </summary>
	public int GetStarGrado(int qCto, int qGrad, int Ptos) { // retorna numero de estrellas: 0, 1= A, 2= B, 3= C
		if ((qCto < 0) || (qCto >= gamedefsCtrlr.circuits.Length)) {
			return 0;
		}
		int ngrad = gamedefsCtrlr.circuits [qCto].grades.Length;
		int auxStar = 0;
		if ((qGrad >= 0) && (qGrad < ngrad)) {
			Grade g = gamedefsCtrlr.circuits [qCto].grades [qGrad];
			if (Ptos >= g.puntosStarA) {
				auxStar = 1;
			} else if (Ptos >= g.puntosStarB) {
				auxStar = 2;
			} else if (Ptos >= g.puntosStarC) {
				auxStar = 3;
			}
		}
		return auxStar;
	}

	/// <summary>
	/// A null record zeroes all three totals. Otherwise the circuit total sums gradPuntos over
	/// every userCtos record in circuitSelecc, and the grade and level totals come from ucto.
	/// </summary>
	private void UpdatePuntos(usrCtoReg ucto) {
		if (ucto == null) {
			totUserPtosCto = 0;
			totUserPtosGrad = 0;
			totUserPtosLev = 0;
		} else {
			totUserPtosCto = 0;
			for (int ik = 0; ik < userCtos.Length; ik ++) {
				if (userCtos [ik].cto == circuitSelecc) {
					totUserPtosCto += userCtos [ik].gradPuntos;
				}
			}
			totUserPtosGrad = ucto.gradPuntos;
			totUserPtosLev = ucto.levPuntos;
		}
	}

	/// <summary>
	/// Same circuit sum as UpdatePuntos, but for any array and circuit; null or empty arrays give
	/// 0.
	/// </summary>
	private int GetTotCtoPuntos(usrCtoReg[] usrcto, int qCto) {
		if (usrcto == null) {
			return 0;
		}
		int ntot = usrcto.Length;
		if (ntot < 1) {
			return 0;
		}
		int tot = 0;
		for (int ik = 0; ik < ntot; ik ++) {
			if (usrcto [ik].cto == qCto) {
				tot += usrcto [ik].gradPuntos;
			}
		}
		return tot;
	}

	/// <summary>
	/// Returns the circuit index of the active record, or -1 for an empty array. It makes three
	/// passes, and later passes also repair the flags.
	/// </summary>
	public int GetUserCtoActivo() {
		if (userCtos.Length < 1) {
			Debug.LogError ("GetUserCtoActivo >> !!! error >> userCtos.Length < 0");
			return -1;
		}
		// eligo los que tienen activo el grad activo o el primero
		for (int ix = 0; ix < userCtos.Length; ix++) {
			// First choice is a record flagged both as active circuit and active grade.
			if (userCtos [ix].ctoActivo && userCtos [ix].gradActivo) {
				return userCtos [ix].cto;
			}
		}
		// si no está el ctoActivo elijo el grad activo y le pongo ctoActivo
		for (int ix = 0; ix < userCtos.Length; ix++) {
			// Next choice is the first active grade. It becomes the only record marked as active
			// circuit and is set to status 1.
			if (userCtos [ix].gradActivo) {
				for (int jk = 0; jk < userCtos.Length; jk++) {
					userCtos [jk].ctoActivo = false;
				}
				userCtos [ix].ctoActivo = true;
				userCtos [ix].status = 1;
				return userCtos [ix].cto;
			}
		}
		// si no eligo el primero y los desactivo
		for (int ix = 0; ix < userCtos.Length; ix++) {
			userCtos [ix].ctoActivo = false;
		}
		userCtos [0].ctoActivo = true;
		userCtos [0].status = 1;
		return userCtos [0].cto;
	}
#endregion UTILS
}
