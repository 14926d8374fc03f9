/*
 * Handles the player's settings, language and background music, and includes editor tools for
 * managing translated UI text. FactoryCfg builds a default Cfg0, and RestoreFactoryCfgUI or
 * LoadLastCfgUI push the stored values of cfgActual into the language dropdowns, the sensitivity
 * controller and the audio sources. UpdateCfgFromUI copies the live fields back into cfgActual
 * before the StoreCfg wrappers write it out. SetLang swaps the string arrays by language index and
 * refreshes every dependent text and panel. The context-menu tools must run in order: collect
 * unique texts into collectLangList, reset every index against that list, and only then apply a
 * corrected list by those same indices.
 */
using CLUESV3;
using UnityEngine;
using UnityEngine.UI;

//-------------------------------------------


//---------------------------------------------
public partial class naveCtrlr : MonoBehaviour
{

	/// <summary>
	/// The config starts with one unnamed user, and uUser is a clone of it. CreateUser later fills
	/// in this slot instead of appending a user. The single "world" wfctos entry also starts with
	/// an empty name, which CreateUser fills in too.
	/// </summary>
	public Cfg0 FactoryCfg()
	{
		Cfg0 qCfg = new Cfg0();
		qCfg.idVersion = 200;
		qCfg.uid = CreateUid ();
		qCfg.exportName = string.Empty;
		qCfg.exportCheck = string.Empty;


		qCfg.lenguaje = "English";
		qCfg.cultura = string.Empty;
		qCfg.sensibSys = 20;
		qCfg.sensibScrolls = 20.0f;
		qCfg.sensibSlvs = 0f;
		qCfg.audioON = true;
		qCfg.audioFondoVolume = 0.5f;
		qCfg.audioFxVolume = 0.3f;
		qCfg.audioHudVolume = 0.7f;
		qCfg.lopAnd = 0;
		qCfg.lopOr = 0;
		qCfg.lopXor = 0;
		qCfg.uRegion = string.Empty;

		qCfg.users = new User[1];
		qCfg.users [0] = new User ();
		qCfg.uUser = qCfg.users [0].Clone ();

		qCfg.friends = null;
		qCfg.uFriends = null;

		qCfg.wfctos = new CfgUsersCtos[1];
		qCfg.wfctos [0] = new CfgUsersCtos (string.Empty, "world", gamedefsCtrlr.GetEmptyWFtUsrCtos (-1, -1, string.Empty));


		qCfg.gameCircuitActual = null;

		// Allocates one CfgHS per entry in hsCtrlr.hsWorld, each built from that entry's hsregs,
		// so the count follows whatever hsCtrlr holds at the time of the call.
		qCfg.hsWorld = new CfgHS[hsCtrlr.hsWorld.Length];
		for (int i = 0; i < hsCtrlr.hsWorld.Length; i++)
		{
			qCfg.hsWorld [i] = new CfgHS ("world", i, hsCtrlr.hsWorld [i].hsregs);
		}

		qCfg.hsFriends = null;

		qCfg.pnlAvVs = new string[32];

		qCfg.pnlAvHs = new string[32];

		// Both panel arrays are already 32 long here, so this call only fills their contents.
		SetFactoryPnlsAvVHs (qCfg);

		qCfg.idLastGame = string.Empty;
		qCfg.prchsrId = string.Empty;
		qCfg.esPro = false;

		qCfg.lastGoldensSync = 0;
		qCfg.goldensConsumFromLastSync = 0;
		qCfg.lastGoldensUpdateId = -1;
		qCfg.uMail = string.Empty;

		qCfg.showClluesText = true;

		qCfg.gst = new Gstats();

		qCfg.esAnot = false;

		qCfg.activeIL = 0;	// 0. English ; 1. Español ispanic latin
		qCfg.cluesTxtSize = 1;

		qCfg.prNov = 0;
		qCfg.prNovActivo = 0;

        return qCfg;
	}

	/// <summary>
	/// Guarantees both arrays exist with exactly 32 entries, replacing a null or wrongly sized
	/// array (and dropping its contents), then overwrites every slot. Vertical slots 0 to 4 and
	/// horizontal slots 0 to 6 get fixed encoded strings, and all other slots become empty.
	/// </summary>
	public void SetFactoryPnlsAvVHs(Cfg0 qCfg)
	{

		if (qCfg.pnlAvVs == null) qCfg.pnlAvVs = new string[32];
		if (qCfg.pnlAvHs == null) qCfg.pnlAvHs = new string[32];

		if (qCfg.pnlAvVs.Length != 32) qCfg.pnlAvVs = new string[32];
		if (qCfg.pnlAvHs.Length != 32) qCfg.pnlAvHs = new string[32];

		qCfg.pnlAvVs[0] = "0207 1000 0209 1800 0000 1724 1300 0932 0509 1609 1018 ";
		qCfg.pnlAvVs[1] = "0000 0100 0209 1800 0000 0404 1825      0009 0009";
		qCfg.pnlAvVs[2] =         "0007 2004 0209 0700 0000 0000 1300 0735 1330 0230 1018 ";
		qCfg.pnlAvVs[3] = "0830 1106 0709 1901 0000 2801 1312      1607 0106      ";
		qCfg.pnlAvVs[4] = "0830 0903 1811 0801 0000 0311 3123      1607 2406      ";
		qCfg.pnlAvVs[5] = string.Empty;
		qCfg.pnlAvVs[6] = string.Empty;
		qCfg.pnlAvVs[7] = string.Empty;
		qCfg.pnlAvVs[8] = string.Empty;
		qCfg.pnlAvVs[9] = string.Empty;
		qCfg.pnlAvVs[10] = string.Empty;
		qCfg.pnlAvVs[11] = string.Empty;
		qCfg.pnlAvVs[12] = string.Empty;
		qCfg.pnlAvVs[13] = string.Empty;
		qCfg.pnlAvVs[14] = string.Empty;
		qCfg.pnlAvVs[15] = string.Empty;
		qCfg.pnlAvVs[16] = string.Empty;
		qCfg.pnlAvVs[17] = string.Empty;
		qCfg.pnlAvVs[18] = string.Empty;
		qCfg.pnlAvVs[19] = string.Empty;
		qCfg.pnlAvVs[20] = string.Empty;
		qCfg.pnlAvVs[21] = string.Empty;
		qCfg.pnlAvVs[22] = string.Empty;
		qCfg.pnlAvVs[23] = string.Empty;
		qCfg.pnlAvVs[24] = string.Empty;
		qCfg.pnlAvVs[25] = string.Empty;
		qCfg.pnlAvVs[26] = string.Empty;
		qCfg.pnlAvVs[27] = string.Empty;
		qCfg.pnlAvVs[28] = string.Empty;
		qCfg.pnlAvVs[29] = string.Empty;
		qCfg.pnlAvVs[30] = string.Empty;
		qCfg.pnlAvVs[31] = string.Empty;

		qCfg.pnlAvHs[0] = "0900 0600 0100 1500 0400 3600 5502 0801      4201";
		qCfg.pnlAvHs[1] =         "1500 0100 0110 1307 0400 4900 6002 0024      5910 0235 ";
		qCfg.pnlAvHs[2] = "0911 1200 1311 0021 0610 5300 5522 1024      4827 1035";
		qCfg.pnlAvHs[3] = "0912 1800 1311 0011 0610 4602 6322 1024      4622 1035";
		qCfg.pnlAvHs[4] = "1104 1400 0100 0103 0400 4800 6302 1033      4029 0021";
		qCfg.pnlAvHs[5] =         "1500 0100 0110 1307 0400 4900 6002 0024      4610 1035";
		qCfg.pnlAvHs[6] = "0900 0600 0100 1500 0400 3600 5502 0801      4201 ";
		qCfg.pnlAvHs[7] = string.Empty;
		qCfg.pnlAvHs[8] = string.Empty;
		qCfg.pnlAvHs[9] = string.Empty;
		qCfg.pnlAvHs[10] = string.Empty;
		qCfg.pnlAvHs[11] = string.Empty;
		qCfg.pnlAvHs[12] = string.Empty;
		qCfg.pnlAvHs[13] = string.Empty;
		qCfg.pnlAvHs[14] = string.Empty;
		qCfg.pnlAvHs[15] = string.Empty;
		qCfg.pnlAvHs[16] = string.Empty;
		qCfg.pnlAvHs[17] = string.Empty;
		qCfg.pnlAvHs[18] = string.Empty;
		qCfg.pnlAvHs[19] = string.Empty;
		qCfg.pnlAvHs[20] = string.Empty;
		qCfg.pnlAvHs[21] = string.Empty;
		qCfg.pnlAvHs[22] = string.Empty;
		qCfg.pnlAvHs[23] = string.Empty;
		qCfg.pnlAvHs[24] = string.Empty;
		qCfg.pnlAvHs[25] = string.Empty;
		qCfg.pnlAvHs[26] = string.Empty;
		qCfg.pnlAvHs[27] = string.Empty;
		qCfg.pnlAvHs[28] = string.Empty;
		qCfg.pnlAvHs[29] = string.Empty;
		qCfg.pnlAvHs[30] = string.Empty;
		qCfg.pnlAvHs[31] = string.Empty;
	}


	/// <summary>
	/// Uses its own values, which differ from FactoryCfg for sensibSys (2 against 20),
	/// sensibScrolls (10 against 20) and audioHudVolume (1 against 0.7). The rest follows the same
	/// application sequence as LoadLastCfgUI.
	/// </summary>
	public void RestoreFactoryCfgUI()
	{

		cfgActual.lenguaje = "English";
		cfgActual.cultura = string.Empty;
		cfgActual.sensibSys = 2;	// para que arrastre casi siempre	sensib mayor que arrastre por pixeles
		cfgActual.sensibScrolls = 10.0f;	// normalmente menor que el arrastre por pixeles
		cfgActual.sensibSlvs = 0f;
		cfgActual.audioON = true;
		cfgActual.audioFondoVolume = 0.5f;
		cfgActual.audioFxVolume = 0.3f;
		cfgActual.audioHudVolume = 1;

		// Runs first so the dropdowns and texts show the right language before the controls are
		// set up.
		ChkLang (cfgActual.lenguaje);

		if (cfgActual.sensibSlvs > 0 || cfgActual.sensibSlvs > MaxOverScan)
		{
			cfgActual.sensibSlvs = 0;
		}

		// Sensitivities must reach pgCtrlrAdv1 before its Ready call at the end of this method.
		pgCtrlrAdv1.SetSensibs (cfgActual.sensibSlvs, cfgActual.sensibScrolls, cfgActual.sensibSys);

		SetAudioFondoVolume (cfgActual.audioFondoVolume);
		SetAudioFxVolume (cfgActual.audioFxVolume);
		SetAudioHudVolume (cfgActual.audioHudVolume);
		// Volumes are set before SetAudio, so music that ChkAudioFondo starts plays at the
		// restored level.
		SetAudio (cfgActual.audioON);

		pgCtrlrAdv1.Ready ();
	}

	/// <summary>
	/// Applies cfgActual as it stands, with no defaults, through the same steps as
	/// RestoreFactoryCfgUI.
	/// </summary>
	public void LoadLastCfgUI()
	{
		ChkLang (cfgActual.lenguaje);

		if (cfgActual.sensibSlvs > 0 || cfgActual.sensibSlvs > MaxOverScan)
		{
			cfgActual.sensibSlvs = 0;
		}

		pgCtrlrAdv1.SetSensibs (cfgActual.sensibSlvs, cfgActual.sensibScrolls, cfgActual.sensibSys);

		SetAudioFondoVolume (cfgActual.audioFondoVolume);
		SetAudioFxVolume (cfgActual.audioFxVolume);
		SetAudioHudVolume (cfgActual.audioHudVolume);
		SetAudio (cfgActual.audioON);

		pgCtrlrAdv1.Ready ();
	}


	/// <summary>
	/// Only copies the selected groups of live fields into cfgActual and writes nothing to disk.
	/// The StoreCfg wrappers handle writing. Language comes from lenguaje and cultura, and audio
	/// from the fields the SetAudio methods maintain.
	/// </summary>
	public void UpdateCfgFromUI(bool saveLang, bool saveSensib, bool saveAudio)
	{
		if (saveLang)
		{
			cfgActual.lenguaje = lenguaje;
			cfgActual.cultura = cultura;
		}

		if (saveSensib)
		{
			// Sensitivities are read back from the controller itself, because the UI may have
			// changed them since SetSensibs.
			cfgActual.sensibScrolls = pgCtrlrAdv1.GetScrollSensib ();
			cfgActual.sensibSlvs = pgCtrlrAdv1.GetSlvsSensib ();
			if (cfgActual.sensibSlvs > 0 || cfgActual.sensibSlvs > MaxOverScan)
			{
				cfgActual.sensibSlvs = 0;
			}
			cfgActual.sensibSys = pgCtrlrAdv1.GetSysDragThr ();
		}

		if (saveAudio)
		{
			cfgActual.audioON = audioOn;
			cfgActual.audioFondoVolume = audioFondoVolume;
			cfgActual.audioFxVolume = audioFxVolume;
			cfgActual.audioHudVolume = audioHudVolume;
		}
	}


	/// <summary>
	/// The three wrappers pass the same first three flags and each set exactly one of the last
	/// three.
	/// </summary>
	public void StoreCfgLangToDisk ()
	{
		StoreCfgToDisk (true, false, true, true, false, false);
	}

	public void StoreCfgSensibToDisk ()
	{
		StoreCfgToDisk (true, false, true, false, true, false);
	}

	public void StoreCfgAudioToDisk ()
	{
		StoreCfgToDisk (true, false, true, false, false, true);
	}


	//--------------------- audio

	public void PlayAudioHud (AudioClip clip)
	{
		// Plays nothing when audio is off or the clip is missing, so callers can pass unset clips.
		if (audioOn && clip != null)
			audioHud.PlayOneShot (clip);
	}

	/// <summary>
	/// The background track starts or stops immediately, because ChkAudioFondo reads the new
	/// audioOn.
	/// </summary>
	public void SetAudio (bool on)
	{
		audioOn = on;
		ChkAudioFondo ();
	}

	/// <summary>
	/// Stores the value and applies it to the AudioSource in one step, so the field always matches
	/// the source. The same holds for the Fx and Hud setters.
	/// </summary>
	public void SetAudioFondoVolume (float qVolume)
	{
		audioFondoVolume = qVolume;
		audioFondo.volume = audioFondoVolume;
	}

	public void SetAudioFxVolume (float qVolume)
	{
		audioFxVolume = qVolume;
		audioFx.volume = audioFxVolume;
	}

	public void SetAudioHudVolume (float qVolume)
	{
		audioHudVolume = qVolume;
		audioHud.volume = audioHudVolume;
	}

	/// <summary>
	/// Restores the base volumes to the sources only and leaves cfgActual unchanged.
	/// </summary>
	public void ReSetAudioVolumes ()
	{
		SetAudioFondoVolume (audioFondoVolumeBase);
		SetAudioFxVolume (audioFxVolumeBase);
		SetAudioHudVolume (audioHudVolumeBase);
	}

	// musica de fondo segun lo activo: tutorial, juego (por circuito), fin de juego, o la obertura
	public void ChkAudioFondo ()
	{
		// audioFondoOn mirrors audioOn so that PauseAudio knows whether unpausing is allowed.
		audioFondoOn = audioOn;
		if (!audioFondoOn)
		{
			audioFondo.Stop ();
			return;
		}

		AudioClip fondo = overtura;
		// The story canvas takes priority over every panel. For example, with panel 2 active and
		// the canvas shown, the story clip plays.
		if (scc.canvas.gameObject.activeInHierarchy)
		{
			fondo = story;
		}
		else if (panelActivo == 2)
		{
			fondo = gaming;
			// A per-circuit clip is used only when gamingByCto is set and circuitSelecc is within
			// gamingAudios. Otherwise the shared gaming clip plays.
			if (gamingByCto && circuitSelecc < gamingAudios.Length)
				fondo = gamingAudios [circuitSelecc];
		}
		else if (panelActivo == 5)
		{
			fondo = gameEnd;
		}

		// Restarts only when the clip changes or playback has stopped, so repeated calls do not
		// restart the current track.
		if (audioFondo.clip != fondo || !audioFondo.isPlaying)
		{
			audioFondo.clip = fondo;
			audioFondo.Play ();
		}
	}

	// pausa la musica (p.e. durante un video)
	public void PauseAudio (bool pause)
	{
		// Unpausing is skipped while music is off, so resuming after a video cannot bring back
		// disabled music.
		if (pause)
			audioFondo.Pause ();
		else if (audioFondoOn)
			audioFondo.UnPause ();
	}


	public string SaveLastGame()
	{

		return string.Empty;
	}

	//---------------------

	public string srvUrlReset = "https://www.game-server.example/";

	/// <summary>
	/// Puts the server query settings back to their defaults: real queries, the reset URL, a
	/// timeout of 4.0 and waitTimeout off.
	/// </summary>
	public void ResetCfgSrvr()
	{
		simulaQry = false;
		srvUrl = srvUrlReset;
		timeout = 4.0f;
		waitTimeout = false;
	}


	//---------------------------

	public void ChkLang(string qLang)
	{
		// An empty qLang falls back to the device language name from the enum, for example
		// "Spanish". That name is then looked up in langs0.
		sysLang = Application.systemLanguage.ToString ();

		string qLanguage = sysLang;

		if (qLang != string.Empty)
		{
			qLanguage = qLang;
		}

		lenguaje = "english";
		int ix = 0;

		sysLangSupport = false;

		// Searches only the first maxLangItems entries of langs0. If there is no match, the
		// language stays "english" at index 0 and sysLangSupport stays false.
		for (int i = 0; i < maxLangItems; i++)
		{
			if (qLanguage == langs0 [i])
			{
				lenguaje = qLanguage;
				ix = i;
				sysLangSupport = true;
				break;
			}
		}
			
		SetLang (ix);

		// Both dropdowns are set to the same index, so the welcome page and the settings page
		// agree.
		dListLangs.value = ix;
		dListLangsWelcome.value = ix;
		Debug.Log ("ChkLang: " + lenguaje + "  ;  device lang: " + sysLang);
	}

    [ContextMenu("ListLangsForArr")]
	public void ListLangsForArr()
    {
		// Prints langs0 as a quoted, comma-separated list with a trailing ", " so it can be pasted
		// into an array initializer.
		string lts = string.Empty;

		for (int i = 0; i < langs0.Length; i++)
		{
			lts += "\"" + langs0 [i] + "\"" + ", ";
		}

		Debug.Log (lts);
    }


	/// <summary>
	/// Does nothing when the chosen entry already equals lenguaje, so re-selecting the current
	/// language neither rewrites the config nor plays the click.
	/// </summary>
	public void ListaLangChange (int qIx)
	{
		string newLang = langs0 [qIx];

		if (newLang != lenguaje)
		{
			Debug.Log ("ListaLangChange >> " + newLang);
			// lenguaje must be set before SetLang, because SetLang compares it against idiomasRL.
			lenguaje = langs0 [qIx];

			SetLang (qIx);
			StoreCfgLangToDisk ();

			PlayAudioHud (clickIrA);
		}
	}

    /// <summary>
    /// ixLang indexes the language arrays of both repositories, so they must list languages in the
    /// same order.
    /// </summary>
    public void SetLang(int ixLang)
    {
		ixLangActual = ixLang;

		dicc1 = repoLangs.arrLangs [ixLang].arrayStrings;
		dicc2 = repoLangsV2.arrLangs [ixLang].arrayStrings;

		idiomaEsRL = false;
		//chequea si ix lang es  _rl
        for (int i = 0; i < idiomasRL.Length; i++)
        {
			if (lenguaje == idiomasRL [i])
			{
				idiomaEsRL = true;
				break;
			}
        }

		int n = LangTexts.Length;

		for (int i = 0; i < n; i++)
		{
			// Each UI text takes the string at its stored index, so LangTextsIds must match
			// LangTexts in length and hold valid indices. ResetIndexLang builds them.
			LangTexts [i].text = dicc1 [LangTextsIds [i]];
		}

		sStart = dicc1 [sStartId];
		sStartGame = dicc1 [sStartGameId];
		sStartGameOrGrade = dicc1 [sStartGameOrGradeId];
		sCircuitCompleted = dicc1 [sCircuitCompletedId];
		sAllCircuitsCompleted = dicc1 [sAllCircuitsCompletedId];
		sAllCircuitsCongrats = dicc1 [sAllCircuitsCongratsId];


        if (gamedefsCtrlr.kcircuits != null)
        {
			n = gamedefsCtrlr.kcircuits.Length;

			// sCircuitsNamesIds must be at least as long as kcircuits, since it is indexed by
			// circuit number.
			for (int i = 0; i < n; i++)
			{
				gamedefsCtrlr.kcircuits [i].uName = dicc1 [sCircuitsNamesIds [i]];
			}
        }

		// Called after the circuit names are translated, so the circuits are built with the new
		// names.
		MountGameCircuits ();

		if (cfgActual != null && cfgActual.gameCircuitActual != null && cfgActual.gameCircuitActual.wf != null)
		{
			// Only a circuit with wf equal to "w" takes its name from kcircuits, using qCto as the
			// index. In every case with a current circuit, the high-score panel title is
			// refreshed.
			if (cfgActual.gameCircuitActual.wf == "w")
			{
				int qInGw = cfgActual.gameCircuitActual.qCto;
				cfgActual.gameCircuitActual.cName = gamedefsCtrlr.kcircuits [qInGw].uName;
			}

			hsCtrlr.UpdateTitPanelHs ();
		}

		for (int i = 0; i < numPanels; i++)
		{
			panelsCtrlr[i].SetLang ();
		}

		UpdateCtosSelector ();
		UpdateUserPageCpitLang ();

		panelESC.SetLang ();

        panelInfoOps.SetLang();


		msgSolver.SetLang ();

		profesor.SetLang ();
	}



	//----------------------

	[ContextMenu("Collect All UI Tets")]
	public void CollectAllUiTexts()
	{
		// Only panels that carry an IpanelCtrlr component are asked to collect their texts. All
		// others are skipped silently.
		int n = cpc.panels.Length;

		for (int i = 0; i < n; i++)
		{
			IpanelCtrlr qCtrlr = cpc.panels [i].GetComponent <IpanelCtrlr> ();

			if (qCtrlr != null)
			{
				qCtrlr.CollectUiTexts ();
				Debug.Log ("CollectAllUiTexts >> " + qCtrlr.name);
			}
		}
		//---  player es uno de los vPanels agregados al cpc.panels
		//   se usa para chequear que lang uses los distintos textos
		// funciona a traves de manipular repoLang

		CollectUiTexts ();
		Debug.Log ("CollectAllUiTexts >> player");
	}

	[ContextMenu("Collect All Langs")]
	public void CollectAllLangs()
	{
		// Starting from a new list makes the indices that ResetAllLangs computes depend only on
		// this run's collection order.
		collectLangList = new System.Collections.Generic.List<string> ();

		int n = cpc.panels.Length;

		for (int i = 0; i < n; i++)
		{
			IpanelCtrlr qCtrlr = cpc.panels [i].GetComponent <IpanelCtrlr> ();

			if (qCtrlr != null)
			{
				qCtrlr.CollectLang (collectLangList);
				Debug.Log ("CollectAllLangs >> " + qCtrlr.name);
			}
		}


		CollectLang (collectLangList);
		Debug.Log ("CollectAllLangs >> player");
	}

    [ContextMenu ("WriteFile Collect Langs")]
    void WriteFileGruposSelectors()
    {
		// Writes the collected list to disk under this object's name so it can be corrected
		// outside the game and read back by LoadCorrectLangs.
		DiscoLangs.Escribe (name + "/collectLangList", collectLangList);
    }

    [ContextMenu("Reset All Langs")]
	public void ResetAllLangs()
	{
		int n = cpc.panels.Length;

		for (int i = 0; i < n; i++)
		{
			IpanelCtrlr qCtrlr = cpc.panels [i].GetComponent <IpanelCtrlr> ();

			if (qCtrlr != null)
			{
				qCtrlr.ResetIndexLang (collectLangList);
				Debug.Log ("ResetAllLangs >> " + qCtrlr.name);
			}
		}


		ResetIndexLang (collectLangList);
		Debug.Log ("ResetAllLangs >> player");
	}

	[ContextMenu("Load Lang Corregido")]
	public void LoadCorrectLangs()
	{
		// The corrected list must keep the positions of collectLangList. SetUiTextsCorregidos
		// applies it through the indices that ResetAllLangs computed against the original list.
		collectLangCorrect = DiscoLangs.LeeLista (name + "/collectLangCorrect", collectLangCorrect);
	}
	[ContextMenu("Pasa array Lang Corregido a array  CollectLang")]
	public void UpdateCollectConCorrect()
	{
		// Copies the corrected strings one by one, so later edits to collectLangList leave
		// collectLangCorrect untouched.
		collectLangList = new System.Collections.Generic.List<string> ();

		for (int i = 0; i < collectLangCorrect.Count; i++)
		{
			collectLangList.Add (collectLangCorrect [i]);
		}
		Debug.Log ("UpdateCollectConCorrect >> hecho");
	}



	[ContextMenu("Update uiTexts con Lang Corregido")]
	public void SetUiTextsCorregidos()
	{
		int n = cpc.panels.Length;

		for (int i = 0; i < n; i++)
		{
			IpanelCtrlr qCtrlr = cpc.panels [i].GetComponent <IpanelCtrlr> ();

			if (qCtrlr != null)
			{
				qCtrlr.SetUiTextIndexLang (collectLangCorrect);
				Debug.Log ("CollectAllUiTexts >> " + qCtrlr.name);
			}
		}
	
		SetUiTextIndexLang (collectLangCorrect);
	}



	[ContextMenu("Duplica Langs to Google")]
	void DuplicaToLangsGoogle()
	{
		int n = langs00.Length;
		langsGO = new string[n];

		for (int i = 0; i < n; i++)
		{
			// Builds uppercase copies of every langs00 code, matching it entry for entry.
			string qLang = langs00 [i].ToUpper ();

			langsGO [i] = qLang;
		}
	}




	[ContextMenu("Duplica Langs to Googlexxxx")]
	void DuplicaToLangsGooglexxxx()
	{
		int n = langs00.Length;
		langsGOxxxx = new string[n];

		for (int i = 0; i < n; i++)
		{
			string qLang1 = langs00 [i].ToLower ();
			string qLang2 = langs00 [i].ToUpper ();

			// Combines the lower and upper forms of each code, for example "es" becomes "es-ES".
			langsGOxxxx [i] = qLang1 + "-" + qLang2;
		}
	}


	//-----------------------------

	public bool IsPlayerActivo()
	{
		// True only when panelsCtrlr exists and panelActivo is a valid index into it.
		if (panelsCtrlr == null)
		{
			return false;
		}

		if (panelActivo < 0 || panelActivo >= panelsCtrlr.Length)
		{
			return false;
		}

		return true;
	}
	
	public bool IsPanelActivoHorExp()
	{
		if (panelsCtrlr == null)
		{
			// With no valid active panel, the screen orientation is the answer.
			return isVertical;
		}

		if (panelActivo < 0 || panelActivo >= panelsCtrlr.Length)
		{
			return isVertical;
		}

		return panelsCtrlr [panelActivo].GetPanelHorModoExp ();
	}

	public bool IsPanelActivoVerOrHorExp ()
	{
		if (panelsCtrlr == null)
		{
			return isVertical;
		}

		if (panelActivo < 0 || panelActivo >= panelsCtrlr.Length)
		{
			return isVertical;
		}

		// True when vertical, or when horizontal and the active panel is in expanded mode.
		return isVertical || (!isVertical && IsPanelActivoHorExp ());
	}

	public bool IsPanelActivoHorExpandable ()
	{
		if (panelsCtrlr == null)
		{
			return false;
		}

		if (panelActivo < 0 || panelActivo >= panelsCtrlr.Length)
		{
			return false;
		}

		return panelsCtrlr [panelActivo].GetPanelHorAllowModoExp ();
	}


	public void CollectUiTexts()
	{
		cpc.panelESC.CollectUiTexts ();
        panelInfoOps.CollectUiTexts();
	}

	public void CollectLang (System.Collections.Generic.List<string> collectLangArray)
	{
		//-------------------
		int n = LangTexts.Length;

		for (int i = 0; i < n; i++)
		{
			// Adds each text only once, so the list keeps first-seen order. For example, if sStart
			// and sStartGame are both "Start", one entry is added and both later map to the same
			// index.
			if (!collectLangArray.Contains (LangTexts [i].text))
			{
				collectLangArray.Add (LangTexts [i].text);
			}
		}

		//--------
		if (!collectLangArray.Contains (sStart))
		{
			collectLangArray.Add (sStart);
		}
		if (!collectLangArray.Contains (sStartGame))
		{
			collectLangArray.Add (sStartGame);
		}
		if (!collectLangArray.Contains (sStartGameOrGrade))
		{
			collectLangArray.Add (sStartGameOrGrade);
		}
		if (!collectLangArray.Contains (sCircuitCompleted))
		{
			collectLangArray.Add (sCircuitCompleted);
		}
		if (!collectLangArray.Contains (sAllCircuitsCompleted))
		{
			collectLangArray.Add (sAllCircuitsCompleted);
		}
		if (!collectLangArray.Contains (sAllCircuitsCongrats))
		{
			collectLangArray.Add (sAllCircuitsCongrats);
		}

		// When kcircuits is null, the method returns before panelESC and panelInfoOps add their
		// texts.
		if (gamedefsCtrlr.kcircuits == null)
		{
			return;
		}

		n = gamedefsCtrlr.kcircuits.Length;

		for (int i = 0; i < n; i++)
		{
			string qGwUnName = gamedefsCtrlr.kcircuits [i].uName;

			if (!collectLangArray.Contains (qGwUnName))
			{
				collectLangArray.Add (qGwUnName);
			}
		}

		//------------------
		cpc.panelESC.CollectLang (collectLangArray);

        panelInfoOps.CollectLang(collectLangArray);
	}


	public void ResetIndexLang(System.Collections.Generic.List<string> collectLangArray)
	{
		// IndexOf returns the first match, so duplicate texts share one index. A missing text
		// gives -1, which is logged and stored as is.
		int qIx = collectLangArray.IndexOf (sStart);
		sStartId = qIx;

		if (qIx < 0)
		{
			Debug.Log ("ResetIndexLang >> texto no encontrado >> Player >>   texto: " + sStart);
		}

		//--------
		qIx = collectLangArray.IndexOf (sStartGame);
		sStartGameId = qIx;

		if (qIx < 0)
		{
			Debug.Log ("ResetIndexLang >> texto no encontrado >> Player >>   texto: " + sStartGame);
		}
		//--------
		qIx = collectLangArray.IndexOf (sStartGameOrGrade);
		sStartGameOrGradeId = qIx;

		if (qIx < 0)
		{
			Debug.Log ("ResetIndexLang >> texto no encontrado >> Player >>   texto: " + sStartGameOrGrade);
		}
		//-------
		qIx = collectLangArray.IndexOf (sCircuitCompleted);
		sCircuitCompletedId = qIx;

		if (qIx < 0)
		{
			Debug.Log ("ResetIndexLang >> texto no encontrado >> Player >>   texto: " + sCircuitCompleted);
		}
		//-------
		qIx = collectLangArray.IndexOf (sAllCircuitsCompleted);
		sAllCircuitsCompletedId = qIx;

		if (qIx < 0)
		{
			Debug.Log ("ResetIndexLang >> texto no encontrado >> Player >>   texto: " + sAllCircuitsCompleted);
		}
		//--------
		qIx = collectLangArray.IndexOf (sAllCircuitsCongrats);
		sAllCircuitsCongratsId = qIx;

		if (qIx < 0)
		{
			Debug.Log ("ResetIndexLang >> texto no encontrado >> Player >>   texto: " + sAllCircuitsCongrats);
		}

		//----------------------
		int n = LangTexts.Length;
		// The array is rebuilt to the current length of LangTexts, which keeps the two arrays
		// aligned for SetLang and SetUiTextIndexLang.
		LangTextsIds = new int[n];

		for (int i = 0; i < n; i++)
		{
			qIx = collectLangArray.IndexOf (LangTexts [i].text);
			LangTextsIds [i] = qIx;

			if (qIx < 0)
			{
				Debug.Log ("ResetIndexLang >> texto no encontrado >> Player >>  uiText: " + LangTexts[i].text + "  texto: " + LangTexts[i].text);
			}
		}

		// When kcircuits is null, the method returns before sCircuitsNamesIds is rebuilt and
		// before panelESC and panelInfoOps are reindexed.
		if (gamedefsCtrlr.kcircuits == null)
		{
			return;
		}

		n = gamedefsCtrlr.kcircuits.Length;
		sCircuitsNamesIds = new int[n];

		for (int i = 0; i < n; i++)
		{
			string qGwUnName = gamedefsCtrlr.kcircuits [i].uName;

			qIx = collectLangArray.IndexOf (qGwUnName);

			sCircuitsNamesIds [i] = qIx;

			if (qIx < 0)
			{
				Debug.Log ("ResetIndexLang >> texto no encontrado >> Player >>   texto: " + qGwUnName);
			}
		}

		//---------------
		cpc.panelESC.ResetIndexLang (collectLangArray);
        panelInfoOps.ResetIndexLang(collectLangArray);
	}


	public void SetUiTextIndexLang(System.Collections.Generic.List<string> langArray)
	{
		//----
		if (sStartId < 0)
		{
			Debug.Log ("SetUiTextIndexLang >> sStartId < 0  " + transform.name + "." + sStart);
		}
		else
		{
			sStart = langArray [sStartId];
		}
		//----
		if (sStartGameId < 0)
		{
			Debug.Log ("SetUiTextIndexLang >> sStartGameId < 0  " + transform.name + "." + sStartGame);
		}
		else
		{
			sStartGame = langArray [sStartGameId];
		}
		//----
		if (sStartGameOrGradeId < 0)
		{
			Debug.Log ("SetUiTextIndexLang >> sStartGameOrGradeId < 0  " + transform.name + "." + sStartGameOrGrade);
		}
		else
		{
			sStartGameOrGrade = langArray [sStartGameOrGradeId];
		}
		//----
		if (sCircuitCompletedId < 0)
		{
			Debug.Log ("SetUiTextIndexLang >> sCircuitCompletedId < 0  " + transform.name + "." + sCircuitCompleted);
		}
		else
		{
			sCircuitCompleted = langArray [sCircuitCompletedId];
		}
		//----
		if (sAllCircuitsCompletedId < 0)
		{
			Debug.Log ("SetUiTextIndexLang >> sAllCircuitsCompletedId < 0  " + transform.name + "." + sAllCircuitsCompleted);
		}
		else
		{
			sAllCircuitsCompleted = langArray [sAllCircuitsCompletedId];
		}
		//----
		if (sAllCircuitsCongratsId < 0)
		{
			Debug.Log ("SetUiTextIndexLang >> sAllCircuitsCongratsId < 0  " + transform.name + "." + sAllCircuitsCongrats);
		}
		else
		{
			sAllCircuitsCongrats = langArray [sAllCircuitsCongratsId];
		}

		//------
		int n = LangTextsIds.Length;
		for (int i = 0; i < n; i++)
		{
			int qIx = LangTextsIds [i];

			if (qIx < 0)
			{
				Debug.Log ("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts [i].name + "  texto: " + LangTexts [i].text);
			}
			else 
			{
				// langArray must be at least as long as the largest stored index, or this lookup
				// throws.
				LangTexts [i].text = langArray [qIx];
			}
		}



		// Loops over sCircuitsNamesIds but writes into kcircuits by the same index, so both must
		// have matching lengths.
		n = sCircuitsNamesIds.Length;

		for (int i = 0; i < n; i++)
		{
			int qIx = sCircuitsNamesIds [i];

			if (qIx < 0)
			{
				Debug.Log ("SetUiTextIndexLang >> sCircuitsNamesIds < 0  " + transform.name + " >>  cto: " + i.ToString () + "  texto: " + gamedefsCtrlr.kcircuits[i].uName);
			}
			else 
			{
				gamedefsCtrlr.kcircuits [i].uName = langArray [qIx];
			}
		}
		//------------------
		cpc.panelESC.SetUiTextIndexLang (langArray);
        panelInfoOps.SetUiTextIndexLang(langArray);
	}
	//-------------------------

	public void UpdateUsersDropDn()
	{
		UpdateUsersDropDnList ();
		// Option indices follow the order of cfgActual.users, so the current user's array index
		// selects its dropdown entry.
		dpUser.value = FindIxUserActual ();
	}

	void UpdateUsersDropDnList()
	{
		dpUser.ClearOptions ();

		System.Collections.Generic.List <UnityEngine.UI.Dropdown.OptionData> listOption;

		listOption = new System.Collections.Generic.List<UnityEngine.UI.Dropdown.OptionData> ();

		for (int i = 0; i < cfgActual.users.Length; i++)
		{
            string sAvatar = cfgActual.users[i].sAvatar;
            // The avatar code "00" uses the built-in default sprite. Any other code is looked up
            // in the avatar repository.
            Sprite sp = sAvatar == "00" ? repoSprites.spUser00 : repoAvatars.GetSpriteAvatarFromS(cfgActual.users[i].sAvatar);
            listOption.Add(new Dropdown.OptionData(cfgActual.users[i].uName, sp));
		}

		dpUser.AddOptions (listOption);
	}

	public void CreateUser (string nusr)
	{
		// An empty current name means the unnamed factory user still exists, so that slot is
		// renamed instead of a new user being added.
		if (cfgActual.uUser.uName == string.Empty)
		{
			PlayAudioHud (clickAction);
			cfgActual.users [0].uName = nusr;

			UpdateUsersDropDnList ();
			cfgActual.uUser = cfgActual.users [0].Clone ();

			for (int i = 0; i < cfgActual.wfctos.Length; i++)
			{
				if (cfgActual.wfctos [0].uName == string.Empty)
				{
					cfgActual.wfctos [0].uName = nusr;
				}
			}

			userAvatarName.text = cfgActual.uUser.uName;

			if (panelActivo == 3)
			{
				PrepareUserAnimOnReady ();
			}

			UpdateUsersDropDnList ();
			dpUser.value = 0;

			ChangeUIUser (0);
			return;
		}

		int qLen0 = cfgActual.users.Length;
		// Grows the array by one: with 2 users, a 3-slot array is built, the old users are cloned
		// in, and the new user goes to index 2. The new user also takes the current user's avatar.
		User[] uNew = new User[qLen0 + 1];

		for (int i = 0; i < qLen0; i++)
		{
			uNew [i] = cfgActual.users [i].Clone ();
		}

		uNew [qLen0] = new User (nusr, cfgActual.uUser.sAvatar);

		cfgActual.users = uNew;
		cfgActual.uUser = cfgActual.users [qLen0].Clone ();

		userAvatarName.text = cfgActual.uUser.uName;

		if (panelActivo == 3)
		{
			PrepareUserAnimOnReady ();
		}

		// The dropdown is rebuilt before its value is set, so index qLen0 exists when it is
		// selected.
		UpdateUsersDropDnList ();
		dpUser.value = qLen0;

		ChangeUIUser (qLen0);
	}

}
