/*
 * Lets the user name the current configuration and send it to a server, with d-pad navigation and
 * language switching around that. Activar opens or closes the panel with a scale animation and
 * reloads the name and check fields from player.cfgActual. Each edit of the name runs ChkFile and
 * ShowButonState. ExportFile starts QueryExport, which posts the form, reads a three-character
 * reply code, shows an ok or error strip, and then closes the panel or shows a warning. Activar
 * and ExportFile both call StopAllCoroutines, so opening, closing or exporting cancels any
 * animation or request already running. The d-pad part uses ixSelectableActual for the focused
 * control and ixSelectableActivo for a control in edit mode.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

using System;
using System.Collections.Generic;


/// <summary>
/// Overrides the Ilang text hooks and serves as an IDpSource for the panel controller. Most shared
/// state comes from player: cfgActual, dicc1, server url and timeout, audio clips and the d-pad
/// mode flags.
/// </summary>
public class Panel_ExportCfg : Ilang, IDpSource
{
	public naveCtrlr player;


	[Space(10)]
	public PnlCtrlAdv pnlCtrlr;

	public RectTransform rtPanel;
	public RectTransform rtPnlContainer;
	public RectTransform rtPanelMarco;
	public RectTransform rtPanelApp;
	/// <summary>
	/// A negative value makes SetCntnrSize compute the width limit itself, from the frame width
	/// when vertical or from the app width minus margins when horizontal.
	/// </summary>
	public float maxPanelWidth = 700;
	/// <summary>
	/// Subtracted once from the panel width and also used as the top and bottom inset of rtPanel.
	/// </summary>
	public float panelMargins = 4;

	/// <summary>
	/// Axes that DoFillInPanel and DoFillOutPanel animate; an axis set to false stays at scale 1.
	/// </summary>
	public bool scaleX = true;
	public bool scaleY = true;

	/// <summary>
	/// acOpen and acClose are read only when animUseCurves is true; otherwise the animations use
	/// sine and cosine easing.
	/// </summary>
	public AnimationCurve acOpen = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	public AnimationCurve acClose = AnimationCurve.EaseInOut(0.0f, 1.0f, 1.0f, 0.0f);
	[Space(10)]
	public bool animUseCurves = false;

	public float timeAnim = 0.4f;
	public float timeAnimOff = 0.3f;
	/// <summary>
	/// Degrees per second the exporting spinner turns; z is decreased, so it turns clockwise.
	/// </summary>
	public float velocRotImChking = 360f;

	public AnimationCurve acFade = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	public float timeToFadeIn = 0.6f;
	public float timeToFadeOut = 0.6f;

	/// <summary>
	/// The first value sets the length of both the grow and the shrink of the result strip; the
	/// second sets the hold time between them.
	/// </summary>
	public float timeToFadeInExportOkErr = 0.3f;
	public float timeToWaitExportOkErr = 1.0f;




	[Space(20)]
	public InputField inpFileName;
	public InputField inpFileCheck;
	public RectTransform rtPanelExporting;
	public Image imExporting;
	public RectTransform rtPanelExportOk;
	public RectTransform rtPanelExportErr;

	/// <summary>
	/// ShowButonState always enables bClose, and bSelect follows newFileNameOk.
	/// </summary>
	public ButEnabler bClose;
	public ButEnabler bSelect;

	public Image panelImage;

	public RectTransform rtWarnings;
	public RectTransform rtMsgs;

	public Text txWarnings;
	public Text txMsgs;


	//idiomas 
	[Space(10)]
	public Text[] LangTexts;
	/// <summary>
	/// Parallel to LangTexts and holds indices into the dictionary; -1 means the text was not
	/// found, and that entry is skipped.
	/// </summary>
	public int[] LangTextsIds;



	[Space(10)]
	public Text[] LangRL;
	/// <summary>
	/// langRLAnchorsL and langRLAnchorsR are indexed in step with LangRL, so both must be at least
	/// as long as LangRL.
	/// </summary>
	public TextAnchor[] langRLAnchorsL;
	public TextAnchor[] langRLAnchorsR;



	[Space(10)]
	public string[] LangStrings;
	/// <summary>
	/// Parallel to LangStrings; SetLang joins the translated lines into txMsgs.
	/// </summary>
	public int[] LangStringsIds;

	[Space(10)]
	public string wrnNoEmpty = "Export name can't be empty";
	public int wrnNoEmptyId;
	public string wrnConexErr = "Conexion error";
	public int wrnConexErrId;
	public string wrnTooLong = "Export name name has to be less than 25 characters";
	public int wrnTooLongId;
	public string wrnTooShort = "Export name name has to be more than 5 characters";
	public int wrnTooShortId;
	public string wrnErrChars = "Export name has characters not allowed. use [aA .. zZ] [0..9]";
	public int wrnErrCharsId;
	public string wrnErrOnSave = "Export has not been saved";
	public int wrnErrOnSaveId;

	[Space(10)]
	public string charsAllowed = "abcdefghijklmnñopqrstuvwxyzABCDEFGHIJKLMNÑOPQRSTUVWXYZ _-0123456789";
	/// <summary>
	/// Result of the last ChkFile; it drives bSelect through ShowButonState.
	/// </summary>
	public bool newFileNameOk;

	/// <summary>
	/// Set to true while DoFillInPanel is scaling the container in.
	/// </summary>
	private bool activatingPanel = false;



	[Space(30)]
	public PnlCtrlAdv pnlDpaCtrlr;
	public string selectablePpal;
	/// <summary>
	/// DoExit sends a submit event to this control; if it is unassigned, DoExit calls Close
	/// instead.
	/// </summary>
	public Selectable exitSelectable;

	[Space(10)]
	public Selectable[] selectables;
	public string[] seelctTypes;
	/// <summary>
	/// Each entry gives lf, ri, up and dn target indices, and -1 means exit. Any selectable whose
	/// index is past the end of this array is moved linearly instead.
	/// </summary>
	public SelMovTo[] selectMovs;
	public int ixInic;        // index del selectable sobre el que se comienza

	[Space(10)]
	public bool exitOnTop = false;
	public bool exitOnBot = false;
	public bool exitOnLeft = false;
	public bool exitOnRight = false;

	[Space(10)]
	public InputField inpf = null;
	public bool inpfReady = false;
	public InputField[] inpfs;
	/// <summary>
	/// inpfsIxSelectables[i] is the index in selectables whose input field is inpfs[i]; that
	/// selectable's Button is hidden while the field is edited.
	/// </summary>
	public int[] inpfsIxSelectables;


	[Space(10)]
	public ShowPopUp spop;



	[Space(20)]
	public int ixSelectableActual = -1;
	public int ixSelectableActivo = -1;
	/// <summary>
	/// Seconds PrepInpFld waits before it activates the field and accepts characters.
	/// </summary>
	public float delayInpReady = 0.2f;


	public bool wrapMovAuto = true;



	//funciones para mainpanel

	public void ReCalcScreenPos()
	{
		// An inactive panel is not resized here; Activar(true) calls SetCntnrSize when it opens.
		if (gameObject.activeInHierarchy)
		{
			SetCntnrSize();
		}
	}



	/// <summary>
	/// Centres rtPanel inside the app width. Example: frame width 800, maxPanelWidth 700 and
	/// margins 4 give pnlW 700, then 696. With an app width of 1000, offX is 152, so offsetMin is
	/// (152, 4) and offsetMax is (-152, -4).
	/// </summary>
	private void SetCntnrSize()
	{

		float pnlW = rtPanelMarco.rect.width;
		float maxW = maxPanelWidth;

		// Auto mode: when vertical, the limit equals the frame width, so nothing is clamped. When
		// horizontal, the controller's applied margin plus the overscan width is taken off each
		// side of the app width.
		if (maxW < 0.0f)
		{ //  requerido un calculo automatico
			if (player.isVertical)
			{
				maxW = pnlW;
			}
			else
			{
				float panelMargin = pnlCtrlr.panelMarginX_horExp_aplicado + player.oversacnW;
				maxW = rtPanelApp.rect.width - panelMargin * 2.0f;
			}
		}

		if (pnlW > maxW)
		{
			pnlW = maxW;
		}

		pnlW = pnlW - panelMargins;

		float marcoW = rtPanelApp.rect.width;
		// Half of the unused app width goes on each side, which centres the panel horizontally.
		float offX = (marcoW - pnlW) * 0.5f;

		rtPanel.offsetMin = new Vector2(offX, panelMargins);
		rtPanel.offsetMax = new Vector2(-offX, -panelMargins);
	}








	/// <summary>
	/// Both opening and closing first hide the exporting view, stop every coroutine including a
	/// running QueryExport, and reload the two fields from cfgActual, so unsaved edits are lost.
	/// </summary>
	public void Activar(bool on)
	{
		rtPanelExporting.gameObject.SetActive(false);
		imExporting.transform.localEulerAngles = Vector3.zero;

		StopAllCoroutines();
		activatingPanel = false;

		inpFileName.text = player.cfgActual.exportName;
		inpFileCheck.text = player.cfgActual.exportCheck;

		if (on)
		{
			if (!activatingPanel)
			{
				SetCntnrSize();

				rtWarnings.gameObject.SetActive(false);
				rtMsgs.gameObject.SetActive(true);

				// Validation must run before ShowButonState, which reads newFileNameOk.
				ChkFile();

				ShowButonState();

				// The container must be active before the fill-in coroutine scales it;
				// DoFillOutPanel deactivates it at the end.
				rtPnlContainer.gameObject.SetActive(true);
				StartCoroutine(DoFillInPanel(rtPnlContainer, timeToFadeIn));

				player.PlayAudioHud (player.popupOn);
			}
		}
		else
		{
			StopAllCoroutines();
			StartCoroutine(DoFillOutPanel(rtPnlContainer, timeToFadeOut));

			player.PlayAudioHud (player.popupOff);

		}
	}





	/// <summary>
	/// Revalidates on every text change, so the warning and the select button track the typed name.
	/// </summary>
	public void InpFileNameChange(string s)
	{
		ChkFile();
		ShowButonState();

	}



	/// <summary>
	/// Writes the trimmed name and check into cfgActual before cloning, so the clone carries them.
	/// The log masks the check value.
	/// </summary>
	public void ExportFile()
	{

		string claveN = inpFileName.text.Trim();
		string claveC = inpFileCheck.text.Trim();
		string claveU = player.cfgActual.uid;
		player.cfgActual.exportName = claveN;
		player.cfgActual.exportCheck = claveC;

		// QueryExport serializes this clone, not cfgActual.
		Cfg0 cfg = player.cfgActual.Clone();

		StopAllCoroutines();
		activatingPanel = false;
		Debug.Log("ExportFile start >> claveN: " + claveN + "    claveC: ***    claveU: " + claveU);
		StartCoroutine(QueryExport(claveN, claveC, claveU, cfg));
	}


	/// <summary>
	/// Shows the spinner while the request runs, decides success from the server's reply code, and
	/// then plays the result strip grow, hold and shrink. On success it closes the panel; on
	/// failure it shows wrnErrOnSave.
	/// </summary>
	IEnumerator QueryExport(string claveN, string claveC, string claveU, Cfg0 cfg)
	{
		bool qryCreateOk = false;
		string clave = "Export clave >> claveN: " + claveN + "    claveC: ***    claveU: " + claveU;

		rtWarnings.gameObject.SetActive(false);

		rtPanelExporting.gameObject.SetActive(true);
		rtPanelExportOk.gameObject.SetActive(false);
		rtPanelExportErr.gameObject.SetActive(false);

		imExporting.gameObject.SetActive(true);
		imExporting.transform.localEulerAngles = Vector3.zero;
		float timeStart = Time.realtimeSinceStartup;

		// Simulation mode spins for 2 real seconds and then succeeds at random. Range(0,10)
		// returns 0..9, so 5 of the 10 values give success.
		if (player.simulaQry)
		{
			while (Time.realtimeSinceStartup < timeStart + 2.0f)
			{
				Vector3 eu = imExporting.transform.localEulerAngles;
				eu.z -= velocRotImChking * Time.deltaTime;
				imExporting.transform.localEulerAngles = eu;


				yield return new WaitForSecondsRealtime(0.0f);
			}
			imExporting.transform.localEulerAngles = Vector3.zero;

			qryCreateOk = UnityEngine.Random.Range(0, 10) < 5;
		}
		else
		{


			// Posts four fields: name, check, uid and the configuration as JSON.
			string cfgJson = JsonUtility.ToJson(cfg);

			WWWForm form = new WWWForm();
			form.AddField("tCfgName", claveN);
			form.AddField("tChk", claveC);
			form.AddField("tUid", claveU);
			form.AddField("tCfg", cfgJson);

			UnityWebRequest w = new UnityWebRequest();
			w = UnityWebRequest.Post(player.srvUrl + player.srvPagStoreCfg, form);
			w.chunkedTransfer = false;
			// Example: a player.timeout of 10.4 gives FloorToInt(11.4) = 11 seconds, at least one
			// second more than the local wait loop below.
			w.timeout = Mathf.FloorToInt(player.timeout + 1.0f);
			w.useHttpContinue = false;

			yield return new WaitForSeconds(0.1f);

			UnityWebRequestAsyncOperation wop = w.SendWebRequest();

			//  y esperar aunque el timeou no esa alcanzado
			yield return new WaitForSeconds(0.1f);

			bool estimeout = true;
			// Waits until player.timeout seconds after timeStart, counting the two 0.1 s pauses. A
			// non-empty body counts as a reply. With waitTimeout set, the spinner keeps turning
			// until the deadline even after a reply has arrived.
			while (Time.realtimeSinceStartup < timeStart + player.timeout)
			{
				Vector3 eu = imExporting.transform.localEulerAngles;
				eu.z -= velocRotImChking * Time.deltaTime;
				imExporting.transform.localEulerAngles = eu;


				if (wop.isDone && w.isDone)
				{
					if (!string.IsNullOrEmpty(w.downloadHandler.text))
					{
						estimeout = false;
						if (!player.waitTimeout)
						{
							break;
						}
					}
				}

				yield return new WaitForSecondsRealtime(0.0f);
			}
			imExporting.transform.localEulerAngles = Vector3.zero;


			// estimeout stays true whenever no non-empty body arrived, including error replies
			// with an empty body, so w.error is checked only after a body was received.
			if (estimeout)
			{
				Debug.Log("Error >> QueryExport >> " + clave + "  >>  timeout");
				qryCreateOk = false;
			}
			else if (!string.IsNullOrEmpty(w.error))
			{
				Debug.Log("Error >> QueryExport >> " + clave + "  >> " + w.error);
				qryCreateOk = false;
			}
			else
			{

				string rt = w.downloadHandler.text;

				Debug.Log("QueryExport >> " + clave + " >> ret from pag ok >> " + rt);

				if (string.IsNullOrEmpty(rt))
				{
					Debug.Log("QueryExport >> " + clave + "  >>  respuesta del srvr es nula o vacia ");
					qryCreateOk = false;
				}
				else if (rt.Length < 3)
				{
					Debug.Log("QueryExport >> " + clave + "  >>  respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
					qryCreateOk = false;
				}
				else
				{

					// Only the first three characters are read. "100" is the only success code;
					// 000 to 007, 010 and any unknown code count as failure.
					string sCo = rt.Substring(0, 3);
					if (sCo == "000")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  respuesta del srvr >> nombre de la configuracion vacio o incorecto");
						qryCreateOk = false;
					}
					else if (sCo == "001")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  datos del srvr >> datos de la configuracion vacio o incorecto");
						qryCreateOk = false;
					}
					else if (sCo == "002")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  datos del srvr >> error json en la configuracion");
						qryCreateOk = false;
					}
					else if (sCo == "003")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  datos del srvr >> error conexion BD");
						qryCreateOk = false;
					}
					else if (sCo == "004")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  datos del srvr >> error en select");
						qryCreateOk = false;
					}


					else if (sCo == "005")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  datos del srvr >> error en insert");
						qryCreateOk = false;
					}
					else if (sCo == "006")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  datos del srvr >> error en replace");
						qryCreateOk = false;
					}
					else if (sCo == "007")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  datos del srvr >> error en delete");
						qryCreateOk = false;
					}


					else if (sCo == "010")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  respuesta del srvr >> cfg NO guardada");
						qryCreateOk = false;
					}
					else if (sCo == "100")
					{
						Debug.Log("QueryExport >> " + clave + "  >>  respuesta del srvr >> cfg se ha guardado");
						qryCreateOk = true;
					}
					else
					{
						Debug.Log("QueryExport >> " + clave + "  >>  respuesta del srvr >> no tiene un codigo de respueta correcto: " + sCo);
						qryCreateOk = false;
					}

				}
			}
		}




		// The strip to show is chosen once here, and the same strip is used for the grow, hold and
		// shrink phases.
		RectTransform rtShow = qryCreateOk ? rtPanelExportOk : rtPanelExportErr;
		if (qryCreateOk)
		{
			player.PlayAudioHud(player.clickIrA);

			// claves a utilizar para import

			player.cfgActual.exportName = claveN;
			player.cfgActual.exportCheck = claveC;
		}
		else
		{
			player.PlayAudioHud(player.queNo);
		}

		// transicion Img exportando a ok o err


		imExporting.gameObject.SetActive(false);

		float duration = timeToFadeInExportOkErr;
		float starttime = Time.time;

		// Grows the strip's x scale from 0 with sine easing. For example, at t = 0.5 the factor is
		// sin(π/4) ≈ 0.707.
		rtShow.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		rtShow.gameObject.SetActive(true);

		while (true)
		{
			var ctime = Time.time - starttime;
			if (ctime > duration) { break; }

			var t = ctime / duration;

			float factor = Mathf.Lerp(0.0f, 1.0f, Mathf.Sin(t * Mathf.PI * 0.5f));

			rtShow.localScale = new Vector3(factor, 1.0f, 1.0f);
			yield return new WaitForSeconds(0.0f);
		}

		yield return new WaitForSeconds(timeToWaitExportOkErr);


		duration = timeToFadeInExportOkErr;
		starttime = Time.time;

		while (true)
		{
			var ctime = Time.time - starttime;
			if (ctime > duration) { break; }

			var t = ctime / duration;

			// Mirror of the grow phase: 1 - sin, from 1 down to 0.
			float factor = Mathf.Lerp(0.0f, 1.0f, (1.0f - Mathf.Sin(t * Mathf.PI * 0.5f)));

			rtShow.localScale = new Vector3(factor, 1.0f, 1.0f);
			yield return new WaitForSeconds(0.0f);
		}



		// Hides all three result views and restores the spinner, so the next export starts clean.
		rtPanelExporting.gameObject.SetActive(false);
		rtPanelExportOk.gameObject.SetActive(false);
		rtPanelExportErr.gameObject.SetActive(false);

		imExporting.transform.localEulerAngles = Vector3.zero;
		imExporting.gameObject.SetActive(true);


		if (qryCreateOk)
		{

			// Activar(false) reloads the fields from cfgActual and starts the fold-out animation.
			Activar(false);
		}
		else
		{

			// On failure the panel stays open and shows the save error.
			txWarnings.text = wrnErrOnSave;
			rtWarnings.gameObject.SetActive(true);
		}
	}




	/// <summary>
	/// Checks in this order and keeps the first failure's message: empty, bad characters, shorter
	/// than 5, longer than 25. Example: "ab" passes the character test and fails on length; a
	/// 25-character name passes.
	/// </summary>
	private void ChkFile()
	{
		// The check uses the trimmed, lowercased text, while ExportFile sends the trimmed text
		// with its case unchanged.
		string s = inpFileName.text.Trim().ToLowerInvariant();
		bool newNameOk = true;

		if (s == string.Empty)
		{
			txWarnings.text = wrnNoEmpty;
			newNameOk = false;
		}
		else if (!chkChars(s))
		{
			txWarnings.text = wrnErrChars;
			newNameOk = false;
		}
		else if (s.Length < 5)
		{
			txWarnings.text = wrnTooShort;
			newNameOk = false;
		}
		else if (s.Length > 25)
		{
			txWarnings.text = wrnTooLong;
			newNameOk = false;
		}


		newFileNameOk = newNameOk;
		// The warning box is shown only while the name fails a check.
		rtWarnings.gameObject.SetActive(!newNameOk);
	}



	/// <summary>
	/// Tests each character of s against charsAllowed, one at a time. An empty string returns true;
	/// ChkFile catches empty names before this call.
	/// </summary>
	private bool chkChars(string s)
	{
		int ls = s.Length;
		for (int i = 0; i < ls; i++)
		{
			if (charsAllowed.IndexOf(s.Substring(i, 1)) < 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Only the select button depends on validity; the close button stays usable.
	/// </summary>
	private void ShowButonState()
	{
		if (newFileNameOk)
		{
			bClose.Activar(true);
			bSelect.Activar(true);
		}
		else
		{
			bClose.Activar(true);
			bSelect.Activar(false);
		}
	}







	//colccion palabras clave
	public override void SetLang()
	{
		// The local flag is the negation of player.idiomaEsRL, so an RL language picks
		// langRLAnchorsR, and any other language picks langRLAnchorsL.
		bool isRL = !player.idiomaEsRL;

		int ltr = LangRL.Length;
		for (int i = 0; i < ltr; i++)
		{
			LangRL[i].alignment = isRL ? langRLAnchorsL[i] : langRLAnchorsR[i];
		}


		ltr = LangTexts.Length;
		for (int i = 0; i < ltr; i++)
		{
			if (LangTextsIds[i] >= 0)
			{
				LangTexts[i].text = player.dicc1[LangTextsIds[i]];
			}
		}

		ltr = LangStrings.Length;
		string msg = string.Empty;
		for (int i = 0; i < ltr; i++)
		{
			// Lines are joined with "\n" and no trailing newline. For example, three strings give
			// "a\nb\nc".
			msg += player.dicc1[LangStringsIds[i]] + ((i < ltr - 1) ? "\n" : string.Empty);
		}
		txMsgs.text = msg;




		// Each warning is replaced only when its index was found by ResetIndexLang.
		if (wrnNoEmptyId >= 0) { wrnNoEmpty = player.dicc1[wrnNoEmptyId]; }
		if (wrnConexErrId >= 0) { wrnConexErr = player.dicc1[wrnConexErrId]; }
		if (wrnTooLongId >= 0) { wrnTooLong = player.dicc1[wrnTooLongId]; }
		if (wrnTooShortId >= 0) { wrnTooShort = player.dicc1[wrnTooShortId]; }
		if (wrnErrCharsId >= 0) { wrnErrChars = player.dicc1[wrnErrCharsId]; }
		if (wrnErrOnSaveId >= 0) { wrnErrOnSave = player.dicc1[wrnErrOnSaveId]; }

	}







	/// <summary>
	/// Appends each text not already present, so the list's order sets the indices that
	/// ResetIndexLang later looks up.
	/// </summary>
	public override void CollectLang(List<string> collectLangArray)
	{
		int ltr = LangTexts.Length;
		for (int i = 0; i < ltr; i++)
		{
			if (!collectLangArray.Contains(LangTexts[i].text))
			{
				collectLangArray.Add(LangTexts[i].text);
			}
		}

		ltr = LangStrings.Length;
		for (int i = 0; i < ltr; i++)
		{
			if (!collectLangArray.Contains(LangStrings[i]))
			{
				collectLangArray.Add(LangStrings[i]);
			}
		}


		if (!collectLangArray.Contains(wrnNoEmpty)) { collectLangArray.Add(wrnNoEmpty); }

		if (!collectLangArray.Contains(wrnConexErr)) { collectLangArray.Add(wrnConexErr); }

		if (!collectLangArray.Contains(wrnTooLong)) { collectLangArray.Add(wrnTooLong); }
		if (!collectLangArray.Contains(wrnTooShort)) { collectLangArray.Add(wrnTooShort); }
		if (!collectLangArray.Contains(wrnErrChars)) { collectLangArray.Add(wrnErrChars); }

		if (!collectLangArray.Contains(wrnErrOnSave)) { collectLangArray.Add(wrnErrOnSave); }


	}


	/// <summary>
	/// IndexOf returns the first match, so duplicate texts share one index; a missing text gets -1
	/// and is logged.
	/// </summary>
	public override void ResetIndexLang(List<string> collectLangArray)
	{
		int i = collectLangArray.IndexOf(wrnNoEmpty);
		wrnNoEmptyId = i;
		if (i < 0) { Debug.Log("ResetIndexLang >> texto no encontrado >> PanelExportCfg >>   texto: " + wrnNoEmpty); }

		i = collectLangArray.IndexOf(wrnConexErr);
		wrnConexErrId = i;
		if (i < 0) { Debug.Log("ResetIndexLang >> texto no encontrado >> PanelExportCfg >>   texto: " + wrnConexErr); }

		i = collectLangArray.IndexOf(wrnTooLong);
		wrnTooLongId = i;
		if (i < 0) { Debug.Log("ResetIndexLang >> texto no encontrado >> PanelExportCfg >>   texto: " + wrnTooLong); }

		i = collectLangArray.IndexOf(wrnTooShort);
		wrnTooShortId = i;
		if (i < 0) { Debug.Log("ResetIndexLang >> texto no encontrado >> PanelExportCfg >>   texto: " + wrnTooShort); }

		i = collectLangArray.IndexOf(wrnErrChars);
		wrnErrCharsId = i;
		if (i < 0) { Debug.Log("ResetIndexLang >> texto no encontrado >> PanelExportCfg >>   texto: " + wrnErrChars); }

		i = collectLangArray.IndexOf(wrnErrOnSave);
		wrnErrOnSaveId = i;
		if (i < 0) { Debug.Log("ResetIndexLang >> texto no encontrado >> PanelExportCfg >>   texto: " + wrnErrOnSave); }




		int ltr = LangTexts.Length;
		// The index arrays are rebuilt to match the current lengths of LangTexts and LangStrings.
		LangTextsIds = new int[ltr];

		for (i = 0; i < ltr; i++)
		{
			int j = collectLangArray.IndexOf(LangTexts[i].text);
			LangTextsIds[i] = j;
			if (j < 0)
			{
				Debug.Log("ResetIndexLang >> texto no encontrado >> PanelExportCfg >>  uiText: " + LangTexts[i].text + "  texto: " + LangTexts[i].text);
			}
		}




		ltr = LangStrings.Length;
		LangStringsIds = new int[ltr];

		for (i = 0; i < ltr; i++)
		{
			int j = collectLangArray.IndexOf(LangStrings[i]);
			LangStringsIds[i] = j;
			if (j < 0)
			{
				Debug.Log("ResetIndexLang >> texto no encontrado >> PanelExportCfg >>  string: " + i + "  texto: " + LangStrings[i]);
			}
		}
	}






	/// <summary>
	/// Includes inactive children and replaces the array, so ResetIndexLang must run again to
	/// realign LangTextsIds.
	/// </summary>
	public override void CollectUiTexts()
	{
		LangTexts = GetComponentsInChildren<Text>(true);
	}


	/// <summary>
	/// Translates from the langArray argument rather than player.dicc1. LangStrings is updated
	/// here, but txMsgs is rebuilt only in SetLang.
	/// </summary>
	public override void SetUiTextIndexLang(List<string> langArray)
	{
		if (wrnNoEmptyId < 0) { Debug.Log("SetUiTextIndexLang >> wrnNoEmptyId < 0  " + transform.name + "." + wrnNoEmpty); }
		else { wrnNoEmpty = langArray[wrnNoEmptyId]; }


		if (wrnConexErrId < 0) { Debug.Log("SetUiTextIndexLang >> wrnConexErrId < 0  " + transform.name + "." + wrnConexErr); }
		else { wrnConexErr = langArray[wrnConexErrId]; }


		if (wrnTooLongId < 0) { Debug.Log("SetUiTextIndexLang >> wrnTooLongId < 0  " + transform.name + "." + wrnTooLong); }
		else { wrnTooLong = langArray[wrnTooLongId]; }

		if (wrnTooShortId < 0) { Debug.Log("SetUiTextIndexLang >> wrnTooShortId < 0  " + transform.name + "." + wrnTooShort); }
		else { wrnTooShort = langArray[wrnTooShortId]; }

		if (wrnErrCharsId < 0) { Debug.Log("SetUiTextIndexLang >> wrnErrCharsId < 0  " + transform.name + "." + wrnErrChars); }
		else { wrnErrChars = langArray[wrnErrCharsId]; }

		if (wrnErrOnSaveId < 0) { Debug.Log("SetUiTextIndexLang >> wrnErrOnSaveId < 0  " + transform.name + "." + wrnErrOnSave); }
		else { wrnErrOnSave = langArray[wrnErrOnSaveId]; }




		// The loop runs over LangTextsIds, so LangTexts must be at least as long as it.
		int ltr = LangTextsIds.Length;
		for (int i = 0; i < ltr; i++)
		{
			int j = LangTextsIds[i];

			if (j < 0)
			{
				Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts[i].name + "  texto: " + LangTexts[i].text);
			}
			else
			{
				LangTexts[i].text = langArray[j];
			}
		}



		ltr = LangStrings.Length;
		for (int i = 0; i < ltr; i++)
		{
			int j = LangStringsIds[i];

			if (j < 0)
			{
				Debug.Log("SetUiTextIndexLang >> LangStringsId < 0  " + transform.name + " >>  string: " + i + "  texto: " + LangStrings[i]);
			}
			else
			{
				LangStrings[i] = langArray[j];
			}
		}

	}








	/// <summary>
	/// Scales the enabled axes from 0 to 1 over timeToFill seconds of scaled game time. Example:
	/// with 0.6 s, at 0.3 s the factor is about 0.707. The last line snaps the scale to exactly 1.
	/// </summary>
	IEnumerator DoFillInPanel(RectTransform RT, float timeToFill)
	{
		activatingPanel = true;

		float duration = timeToFill;
		float starttime = Time.time;

		float scX = scaleX ? 0.0f : 1.0f;
		float scY = scaleY ? 0.0f : 1.0f;

		RT.localScale = new Vector3(scX, scY, 1.0f);

		while (true)
		{
			var ctime = Time.time - starttime;
			if (ctime > duration) { break; }

			var t = ctime / duration;
			float factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0.0f, 1.0f, Mathf.Sin(t * Mathf.PI * 0.5f));

			RT.localScale = new Vector3(scaleX ? factor : 1.0f, scaleY ? factor : 1.0f, 1.0f);
			yield return new WaitForSeconds(0.0f);
		}

		RT.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		activatingPanel = false;
	}


	/// <summary>
	/// Cosine easing from 1 down to 0. The end state is x = 0 and y = 1 whatever scaleY is, and
	/// then the container is deactivated.
	/// </summary>
	IEnumerator DoFillOutPanel(RectTransform RT, float timeToFill)
	{
		float duration = timeToFill;
		float starttime = Time.time;

		RT.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		while (true)
		{
			var ctime = Time.time - starttime;
			if (ctime > duration) { break; }

			var t = ctime / duration;
			float factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0.0f, 1.0f, Mathf.Cos(t * Mathf.PI * 0.5f));

			RT.localScale = new Vector3(scaleX ? factor : 1.0f, scaleY ? factor : 1.0f, 1.0f);
			yield return new WaitForSeconds(0.0f);
		}
		RT.localScale = new Vector3(0.0f, 1.0f, 1.0f);

		RT.gameObject.SetActive(false);
	}





	//      dpad


	void OnEnable()
	{
		// InicDp selects at once, then the panel registers with the controller, and one frame
		// later WaitAndSelect selects again.
		InicDp();
		pnlDpaCtrlr.ExternalFormActiv(selectablePpal, this);
		StartCoroutine(WaitAndSelect(ixSelectableActual));
	}


	void InicDp()
	{
		ResetDp();
		ixSelectableActual = DpaIxFirstInPage();
		DpaSelect(ixSelectableActual);
	}


	/// <summary>
	/// Selects whatever ixSelectableActual holds after the wait, not the value passed in.
	/// </summary>
	IEnumerator WaitAndSelect(int ixSel)
	{
		yield return new WaitForSeconds(0.0f);
		DpaSelect(ixSelectableActual);
	}


	/// <summary>
	/// Leaves any edit mode: clears player.dpaNavActiva, switches off the popup, deactivates every
	/// listed input field, and shows its cover Button again.
	/// </summary>
	void ResetDp()
	{
		ixSelectableActivo = -1;
		ixSelectableActual = -1;

		player.dpaNavActiva = false;

		if (spop != null)
		{
			spop.SwitchOff();
		}
		spop = null;

		inpf = null;
		inpfReady = false;

		int lsi = inpfsIxSelectables != null ? inpfsIxSelectables.Length : 0;
		for (int i = 0; i < lsi; i++)
		{
			if (inpfs[i] != null)
			{
				inpfs[i].DeactivateInputField();
				inpfs[i].interactable = false;

			}

			int ixs = inpfsIxSelectables[i];
			var BT = selectables[ixs].transform.GetComponent<Button>();
			if (BT != null)
			{
				BT.gameObject.SetActive(true);
			}
		}
	}


	/// <summary>
	/// Returns ixInic when it is in range; otherwise 0, including when there are no selectables.
	/// </summary>
	int DpaIxFirstInPage()
	{
		int lls = selectables != null ? selectables.Length : 0;

		if (ixInic >= 0 && ixInic < lls)
		{
			return ixInic;
		}
		else
		{
			return 0;
		}
	}


	/// <summary>
	/// Callers pass ixSelectableActual, which is the value the range test checks. Selection happens
	/// only when player.modeDpad is set.
	/// </summary>
	void DpaSelect(int ix)
	{
		int lls = selectables != null ? selectables.Length : 0;

		if (ixSelectableActual >= 0 && ixSelectableActual < lls && player.modeDpad)
		{
			selectables[ix].Select();
		}

	}

	/// <summary>
	/// Callers pass ixSelectableActual. A "but" must be active in the hierarchy, have its Button
	/// component enabled, and be interactable; any other type needs only to be active and
	/// interactable.
	/// </summary>
	bool IsSelectableActivo(int ixSel)
	{
		int lls = selectables != null ? selectables.Length : 0;

		if (ixSel >= 0 && ixSel < lls)
		{
			if (seelctTypes[ixSelectableActual] == "but")
			{
				if (selectables[ixSelectableActual].gameObject.activeInHierarchy)
				{
					bool v2 = selectables[ixSelectableActual].GetComponent<Button>().enabled;
					bool v3 = selectables[ixSelectableActual].IsInteractable();

					if (v2 && v3)
					{
						return true;
					}
				}
			}
			else
			{
				if (selectables[ixSelectableActual].gameObject.activeInHierarchy)
				{
					if (selectables[ixSelectableActual].IsInteractable())
					{
						return true;
					}
				}
			}
		}
		return false;
	}


	//apis de activar y desactivar selectores
	//deben ser llamadas por controlador padre cuando se active una pagina - eventualmente mediante un OnActivePage

	public void ExternalSelectBut(string qSelectableName)
	{
		if (player.dpaNavApp)
		{
			player.dpaNavApp = false;
		}

		int lls = selectables != null ? selectables.Length : 0;
		for (int i = 0; i < lls; i++)
		{
			if (selectables[i] != null)
			{
				if (selectables[i].name == qSelectableName)
				{
					if (seelctTypes[i] != "popForm")
					{
						ResetDp();
					}

					ixSelectableActual = i;
					DpaSelect(ixSelectableActual);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Toggles edit mode on the named control after waiting two frames in
	/// WaitToProcessExternalActiv.
	/// </summary>
	public void ExternalSelectActiv(string qSelectableName)
	{
		if (player.dpaNavApp)
		{
			player.dpaNavApp = false;
		}

		int lls = selectables != null ? selectables.Length : 0;
		for (int i = 0; i < lls; i++)
		{
			if (selectables[i] != null)
			{
				if (selectables[i].name == qSelectableName)
				{
					StartCoroutine(WaitToProcessExternalActiv(i));
					break;
				}
			}
		}
	}

	IEnumerator WaitToProcessExternalActiv(int ixs)
	{
		yield return new WaitForSeconds(0.0f);

		yield return new WaitForSeconds(0.0f);

		// If the control is not both focused and active, it is focused and put into edit mode;
		// otherwise edit mode is left.
		if (ixSelectableActual != ixs || ixSelectableActivo != ixs)
		{
			ixSelectableActual = ixs;
			DpaSelect(ixSelectableActual);
			SetSelectableActivo(ixs);
		}

		else if (ixSelectableActual == ixs || ixSelectableActivo == ixs)
		{
			DesSelectableActivo(ixs);
		}
	}



	/// <summary>
	/// ResetDp runs first, so at most one control is in edit mode. An "input" type starts
	/// PrepInpFld and a "spop" type starts PrepSpop; any other type is only reset.
	/// </summary>
	void SetSelectableActivo(int ixSelectable, int ixOpc = -1, bool updatePag = true)
	{
		ResetDp();

		if (ixSelectable >= 0)
		{
			if (seelctTypes[ixSelectable].Contains("input"))
			{
				player.dpaNavActiva = true;
				StartCoroutine(PrepInpFld(ixSelectable));
			}
			else if (seelctTypes[ixSelectable] == "spop")
			{
				player.dpaNavActiva = true;
				inpfReady = false;
				StartCoroutine(PrepSpop(ixSelectable));
			}
		}

	}

	/// <summary>
	/// Refocuses the given control after leaving edit mode, falling back to the first index when it
	/// is out of range.
	/// </summary>
	void DesSelectableActivo(int ixSelectable)
	{
		ResetDp();

		ixSelectableActual = ixSelectable;

		int lls = selectables != null ? selectables.Length : 0;
		if (ixSelectableActual < 0 || ixSelectableActual >= lls)
		{
			ixSelectableActual = DpaIxFirstInPage();
		}
		DpaSelect(ixSelectableActual);
	}

	IEnumerator WaitAndDesActiv(int ixSelectable = -1)
	{
		yield return new WaitForSeconds(0.0f);
		DesSelectableActivo(ixSelectable < 0 ? ixSelectableActual : ixSelectable);
	}





	/// <summary>
	/// Returns to the caller's exit control if one is set, otherwise hides the container without
	/// animation.
	/// </summary>
	void DoExit()
	{
		if (exitSelectable)
		{
			ExecuteEvents.Execute(exitSelectable.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
		}
		else
		{
			Close();
		}
	}

	public void Show()
	{
		InicDp();
		rtPnlContainer.gameObject.SetActive(true);
	}

	public void Close()
	{
		rtPnlContainer.gameObject.SetActive(false);
	}

	public bool IsActive()
	{
		return gameObject.activeInHierarchy;
	}



	/// <summary>
	/// While a control is in edit mode, input goes to its handler. Otherwise the input codes are:
	/// 99 for none, a negative value folded to positive, 0 for exit, 1 to 4 for left, right, up and
	/// down, and 5 for confirm. After DoExit for code 0 the method does not return, so the
	/// out-of-range reselect below can still run.
	/// </summary>
	public void dpaNavigation()
	{
		if (ixSelectableActivo >= 0)
		{
			if (seelctTypes[ixSelectableActivo].Contains("input"))
			{
				if (inpf != null)
				{
					dpaNavInpFld();
				}
				else
				{
					ixSelectableActivo = -1;
				}
			}
			else if (seelctTypes[ixSelectableActivo] == "spop")
			{
				dpaNavSpop();
			}

			return;
		}

		int dir = player.DpaInput();

		if (dir == 99)
		{
			return;
		}//  no hay info al respecto

		if (dir < 0)
		{
			dir = -dir;
		}

		if (dir == 0)
		{
			DoExit();
		}

		int lls = selectables != null ? selectables.Length : 0;
		if (lls == 0)
		{
			return;
		}

		//  sin seleccionado - por la razon que sea
		if (ixSelectableActual < 0 || ixSelectableActual >= lls)
		{
			ixSelectableActual = DpaIxFirstInPage();

			if (player.modeDpad)
			{
				DpaSelect(ixSelectableActual);
			}
			return;
		}




		// Indices below lls4 move through the selectMovs table; any others step linearly.
		int lls4 = selectMovs != null ? selectMovs.Length : 0;
		if (dir == 1)
		{// izquierda
			player.PlayAudioHud(player.click);

			// Makes up to lls steps to skip inactive controls. Example with 3 controls, linear,
			// wrapping: left from 0 goes to 2; if 2 is inactive, the next step goes to 1.
			int nInt = lls;
			for (int i = 0; i < nInt; i++)
			{
				if (ixSelectableActual >= 0 && ixSelectableActual < lls4)
				{
					int ixx = selectMovs[ixSelectableActual].lf;
					if(ixx==-1){
						DoExit();
						return;
					}else{
						ixSelectableActual=selectMovs [ixSelectableActual].lf;
					}
				}
				else
				{
					ixSelectableActual--;
					if (ixSelectableActual < 0)
					{
						if (exitOnLeft)
						{
							DoExit();
							return;
						}
						else
						{
							ixSelectableActual = wrapMovAuto ? lls - 1 : 0;
						}
					}
				}

				if (IsSelectableActivo(ixSelectableActual))
				{
					break;
				}
			}
			DpaSelect(ixSelectableActual);
		}

		else if (dir == 2)
		{// derecha
			player.PlayAudioHud(player.click);

			int nInt = lls;
			for (int i = 0; i < nInt; i++)
			{
				if (ixSelectableActual >= 0 && ixSelectableActual < lls4)
				{
					int ixx = selectMovs[ixSelectableActual].ri;
					if(ixx==-1){
						DoExit();
						return;
					}else{
						ixSelectableActual=selectMovs [ixSelectableActual].ri;
					}
				}
				else
				{
					ixSelectableActual++;
					if (ixSelectableActual > lls - 1)
					{
						if(exitOnRight){
							DoExit();
							return;
						}else{
							ixSelectableActual = wrapMovAuto ? 0 : lls - 1;
						}
					}
				}

				if (IsSelectableActivo(ixSelectableActual))
				{
					break;
				}
			}
			DpaSelect(ixSelectableActual);
		}

		else if (dir == 3)
		{// arriba
			player.PlayAudioHud(player.click);

			// Up makes at most 16 steps, while the other directions make at most lls.
			int nInt = 16;
			for (int i = 0; i < nInt; i++)
			{
				if (ixSelectableActual >= 0 && ixSelectableActual < lls4)
				{
					int ixx = selectMovs[ixSelectableActual].up;
					if(ixx==-1){
						DoExit();
						return;
					}else{
						ixSelectableActual=selectMovs [ixSelectableActual].up;
					}
				}
				else
				{
					ixSelectableActual--;
					if (ixSelectableActual < 0)
					{
						if(exitOnTop){
							DoExit();
							return;
						}else{
							ixSelectableActual = wrapMovAuto ? lls - 1 : 0;
						}
					}
				}

				if (IsSelectableActivo(ixSelectableActual))
				{
					break;
				}
			}
			DpaSelect(ixSelectableActual);
		}

		else if (dir == 4)
		{// abajo
			player.PlayAudioHud(player.click);

			int nInt = lls;
			for (int i = 0; i < nInt; i++)
			{
				if (ixSelectableActual >= 0 && ixSelectableActual < lls4)
				{
					int ixx = selectMovs[ixSelectableActual].dn;
					if(ixx==-1){
						DoExit();
						return;
					}else{
						ixSelectableActual=selectMovs [ixSelectableActual].dn;
					}
				}
				else
				{
					ixSelectableActual++;
					if (ixSelectableActual > lls - 1)
					{
						if(exitOnBot){
							DoExit();
							return;
						}else{
							ixSelectableActual = wrapMovAuto ? 0 : lls - 1;
						}
					}
				}

				if (IsSelectableActivo(ixSelectableActual))
				{
					break;
				}
			}
			DpaSelect(ixSelectableActual);
		}

		//  reconfirmar el selectable activo por si param el loop de arriba
		if (dir == 5)
		{

			player.PlayAudioHud(player.click);

			if (ixSelectableActual < 0 || ixSelectableActual >= lls)
			{
				ixSelectableActual = DpaIxFirstInPage();
			}


			if (ixSelectableActual >= 0 && ixSelectableActual < lls)
			{

				GameObject cur = EventSystem.current.currentSelectedGameObject;

				if (cur == null)
				{
					DpaSelect(ixSelectableActual);
				}
				else if (EventSystem.current.currentSelectedGameObject == (selectables[ixSelectableActual].gameObject))
				{
					if (ixSelectableActual >= 0 && ixSelectableActual < lls)
					{
						if (seelctTypes[ixSelectableActual] == "but")
						{
							// The index is kept across ResetDp, which sets ixSelectableActual to
							// -1, and then the button gets a submit event.
							int ixb = ixSelectableActual;

							ResetDp();
							ixSelectableActual = ixb;

							ExecuteEvents.Execute(selectables[ixb].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

						}
						// Scroll and dropdown controls get a submit event and then go through
						// SetSelectableActivo.
						if (seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop")
						{
							int ixv = ixSelectableActual;

							ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

							ixSelectableActual = ixv;
							SetSelectableActivo(ixSelectableActual);


						}
						else if (seelctTypes[ixSelectableActual] == "spop")
						{
							ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

						}
						else if (seelctTypes[ixSelectableActual].Contains("input"))
						{

							SetSelectableActivo(ixSelectableActual);

						}
					}
				}
				else
				{
					Debug.Log(" return  en selectable que no es el activo");
					//LOGICA - solo actua el del que tiene el foco
					DpaSelect(ixSelectableActual);
				}
			}
			return;
		}
	}



	/// <summary>
	/// Waits delayInpReady, hides the cover Button, attaches ValidateInput, activates the field,
	/// and then marks both indices and inpfReady.
	/// </summary>
	IEnumerator PrepInpFld(int ixSelectable)
	{
		inpfReady = false;

		yield return new WaitForSeconds(delayInpReady);

		// activar Inputfield y establecer datos para recepción de texto por via dispositivo DAD
		inpf = InpfOfIxSelectable(ixSelectable);

		if (inpf != null)
		{
			//quitar el boton del input mientras haga de input
			var BT = selectables[ixSelectable].transform.GetComponent<Button>();
			if (BT != null)
			{
				BT.gameObject.SetActive(false);
			}


			inpf.ActivateInputField();

			// Removing the handler before adding it keeps it attached once even after repeated
			// calls.
			inpf.onValidateInput -= ValidateInput;
			inpf.onValidateInput += ValidateInput;
			inpf.interactable = true;
			inpf.ActivateInputField();

			ixSelectableActivo = ixSelectable;
			ixSelectableActual = ixSelectable;

			inpfReady = true;
		}
	}




	/// <summary>
	/// Returning '\0' makes InputField discard the character, so nothing is typed until inpfReady
	/// is set.
	/// </summary>
	public char ValidateInput(string text, int charIndex, char addedChar)
	{
		if (!inpfReady)
		{
			return '\0';
		}
		else
		{
			return addedChar;
		}
	}



	/// <summary>
	/// Returns the field whose owner index matches, or null when the selectable has none.
	/// </summary>
	InputField InpfOfIxSelectable(int ixSelectable)
	{

		int lsi = inpfsIxSelectables != null ? inpfsIxSelectables.Length : 0;
		for (int i = 0; i < lsi; i++)
		{
			int ixs = inpfsIxSelectables[i];
			if (ixs == ixSelectable)
			{
				return inpfs[i];
			}
		}

		return null;
	}




	void CancelInpFld(int ixSelect)
	{
		StartCoroutine(InternalEndEdit(ixSelect));
	}



	/// <summary>
	/// Exit cancels editing even before the field is ready. Up and down end editing only in a
	/// single-line field; left, right and confirm are ignored here.
	/// </summary>
	void dpaNavInpFld()
	{
		if (inpf == null)
		{
			return;
		}

		int dir = player.DpaInput();

		if (dir < 0)
		{
			dir = -dir;
		}

		if (dir == 0)
		{
			CancelInpFld(ixSelectableActual);
			return;
		}

		if (!inpfReady)
		{
			return;
		}

		if (dir == 99)
		{
			return;
		}//  no hay info al respecto


		if (dir == 3 && !inpf.multiLine)
		{
			CancelInpFld(ixSelectableActual);
		}
		else if (dir == 4 && !inpf.multiLine)
		{
			CancelInpFld(ixSelectableActual);
		}
	}


	/// <summary>
	/// Ends editing on the first "input" control with this name, one frame later through
	/// InternalEndEdit.
	/// </summary>
	public void ExternalEndEdit(string qSelectableName)
	{
		if (player.dpaNavApp)
		{
			player.dpaNavApp = false;
		}

		int lls = selectables != null ? selectables.Length : 0;
		for (int i = 0; i < lls; i++)
		{
			if (selectables[i] != null)
			{
				if (selectables[i].name == qSelectableName)
				{
					if (seelctTypes[i].Contains("input"))
					{
						Debug.Log("End Edit >> " + qSelectableName);
						StartCoroutine(InternalEndEdit(i));
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Deactivates the field and shows its cover Button again, then reselects it if it is still
	/// focused. ixSelectableActivo is left set; the next dpaNavigation call finds inpf null and
	/// clears it.
	/// </summary>
	IEnumerator InternalEndEdit(int ixSelect)
	{
		yield return new WaitForSeconds(0.0f);

		int lls = selectables != null ? selectables.Length : 0;
		if (ixSelect >= 0 && ixSelect < lls)
		{
			inpf = InpfOfIxSelectable(ixSelect);
			string n1 = selectables[ixSelect].name;

			Debug.Log("Internal End Edit >> " + n1);
			if (inpf != null)
			{
				Debug.Log("Internal End Edit >> " + n1 + "  >> des seleccionando");
				inpf.DeactivateInputField();
				inpf.interactable = false;


				//reactivar el boton oculto para poder tener input
				var BT = selectables[ixSelect].transform.GetComponent<Button>();
				if (BT != null)
				{
					BT.gameObject.SetActive(true);
				}


				inpf = null;

				if (ixSelectableActual == ixSelect)
				{
					StartCoroutine(WaitAndSelect(ixSelectableActual));
				}
			}
		}
	}



	/// <summary>
	/// Waits one frame before taking the ShowPopUp, which may be null if the control has none;
	/// dpaNavSpop handles that case.
	/// </summary>
	IEnumerator PrepSpop(int ixSelectable)
	{
		yield return new WaitForSeconds(0.0f);

		spop = selectables[ixSelectable].gameObject.GetComponent<ShowPopUp>();

		ixSelectableActivo = ixSelectable;
		ixSelectableActual = ixSelectable;
	}


	/// <summary>
	/// A missing or hidden popup cancels at once. Any real input then plays a click and cancels as
	/// well, so CancelSpop can run twice in one call.
	/// </summary>
	void dpaNavSpop()
	{
		//en el caso spop puede haberes odido por otro sitio durante espera
		if (spop == null)
		{
			CancelSpop(ixSelectableActual);
		}
		else if (spop != null && !spop.gameObject.activeInHierarchy)
		{
			CancelSpop(ixSelectableActual);
		}

		int dir = player.DpaInput();
		if (dir == 99) { return; }

		player.PlayAudioHud(player.click);

		CancelSpop(ixSelectableActual);
	}

	void CancelSpop(int ixSelect)
	{
		if(spop!=null){
			spop.SwitchOff();
		}

		// Unity cannot start a coroutine on an inactive object, so the refocus is done directly in
		// that case.
		if(gameObject.activeInHierarchy){
			StartCoroutine(WaitAndDesActiv(ixSelect));
		}else{
			DesSelectableActivo(ixSelect);
		}
	}


}
