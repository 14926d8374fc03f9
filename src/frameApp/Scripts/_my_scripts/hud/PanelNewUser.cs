/*
 * Drives a HUD popup where the user types a new nickname. Activar shows or hides it with a scale
 * animation and sizes it against the layout, and each edit revalidates the text so the select
 * button is enabled only for an acceptable name, which CreateNewUser passes lower-cased to player.
 * A language block gathers the panel's strings into a shared list, stores each one's index, and
 * later swaps in translated text and right-to-left alignment. A d-pad block moves focus across the
 * selectables array, through the selectMovs neighbour table or by stepping through the array,
 * submits buttons on enter, and opens input fields after a short delay. The d-pad state lives in
 * ixSelectableActual, ixSelectableActivo, inpf and inpfReady, and ResetDp clears all of it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The d-pad half is driven from outside through dpaNavigation and the public External* methods,
/// after OnEnable registers this panel with pnlDpaCtrlr.
/// </summary>
public class PanelNewUser : Ilang,IDpSource
{
	public naveCtrlr player;
	public PnlCtrlAdv pnlCtrlr;

	public RectTransform rtPanel;
	public RectTransform rtPnlContainer;
	public RectTransform rtPanelMarco;
	public RectTransform rtPanelApp;
	/// <summary>
	/// Upper bound for the panel width in SetCntnrSize; a negative value makes that method derive
	/// the bound from the layout instead.
	/// </summary>
	public float maxPanelWidth=700;
	public float panelMargins=4;
	/// <summary>
	/// Axes the open and close animations scale; an axis left false stays at 1.
	/// </summary>
	public bool scaleX=true;
	public bool scaleY=true;
	public AnimationCurve acOpen=AnimationCurve.EaseInOut(0,0,1,1);
	public AnimationCurve acClose=AnimationCurve.EaseInOut(0,1,1,0);
	public float timeAnim=0.4f;
	public float timeAnimOff=0.3f;
	/// <summary>
	/// Durations that Activar passes to the fill-in and fill-out coroutines.
	/// </summary>
	public float timeToFadeIn=0.6f;
	public float timeToFadeOut=0.6f;

	/// <summary>
	/// When set, the animations read acOpen and acClose; otherwise they use a sine or cosine ease.
	/// </summary>
	[Space(10)]
	public bool animUseCurves;

	[Space(10)]
	//_________ id_user
	public ButEnabler btCreteNewUser;
	public InputField inpNewUser;
	/// <summary>
	/// chkChars checks the text one character at a time after it is lower-cased, so the upper-case
	/// letters here never decide the result.
	/// </summary>
	public string charsAllowed="abcdefghijklmnñopqrstuvwxyzABCDEFGHIJKLMNÑOPQRSTUVWXYZ 0123456789_-+";
	public ButEnabler bClose;
	public ButEnabler bSelect;
	public RectTransform rtWarnings;
	public RectTransform rtMsgs;
	public Text txWarnings;
	public Text txMsgs;

	[Space(10)]
	public string wrnNoEmpty="User nick name can't be empty";
	public string wrnExiste="User nick name already exists";
	public string wrnTooLong="User nick name too long";
	public string wrnErrChars="User nick name has characters not allowed. use [aA .. zZ] [0..9] [- + .]";

	/// <summary>
	/// Result of the last ChkUser run; ShowButonState reads it to enable bSelect.
	/// </summary>
	public bool newUserOk=false;

	//----------idiomas-------
	[Space(10)]
	public Text[] LangTexts;
	/// <summary>
	/// Parallel to LangTexts: entry n is the list index of LangTexts[n]'s text, or -1 when it was
	/// not found; ResetIndexLang rebuilds it.
	/// </summary>
	public int[]		LangTextsIds;
	[Space(10)]
	public Text[] LangRL;
	/// <summary>
	/// Parallel to LangRL: SetLang uses the L anchor for left-to-right languages and the R anchor
	/// when player.idiomaEsRL is true.
	/// </summary>
	public TextAnchor[] langRLAnchorsL;
	public TextAnchor[] langRLAnchorsR;
	[Space(10)]
	public string[] LangStrings;
	public int[]		LangStringsIds;
	//---------- textos de warns
	public int		wrnNoEmptyId;
	public int		wrnExisteId;
	public int		wrnTooLongId;
	public int		wrnErrCharsId;
	//-------------------
	private bool activatingPanel;
	private bool desactivatingPanel;
	/// <summary>
	/// Opening validates the text already in the field after hiding the warnings, so ChkUser can
	/// turn rtWarnings back on. Closing skips the shrink if one is running, but refreshes the
	/// create button and pnlCtrlr.SetClicksMe every time; btCreteNewUser is enabled only while the
	/// user count is below player.maxUsers, e.g. 3 users with maxUsers 4 enables it and 4 users
	/// disable it.
	/// </summary>
	public void Activar(bool on)
	{
		if (on)
		{
			if (!activatingPanel)
			{
				SetCntnrSize();
				rtWarnings.gameObject.SetActive(false);
				rtMsgs.gameObject.SetActive(true);

				rtPnlContainer.gameObject.SetActive(true);
				ChkUser();
				ShowButonState();
				StartCoroutine(DoFillInPanel(rtPnlContainer,timeToFadeIn));

				player.PlayAudioHud(player.popupOn);
				pnlCtrlr.CloseClicksMe();
			}
		}
		else
		{
			if (!desactivatingPanel)
			{
				StartCoroutine(DoFillOutPanel(rtPnlContainer,timeToFadeOut));
				player.PlayAudioHud(player.popupOff);
			}
			btCreteNewUser.Activar(player.cfgActual.users.Length<player.maxUsers);
			pnlCtrlr.SetClicksMe();
		}
	}
	public void ReCalcScreenPos()
	{
		if (gameObject.activeInHierarchy) SetCntnrSize();
	}
	/// <summary>
	/// Centers rtPanel horizontally in rtPanelApp with a capped width. Example: frame width 1000,
	/// maxPanelWidth 700, margins 4 and app width 1080 give w = 700 - 4 = 696 and left = (1080 -
	/// 696) / 2 = 192, so offsetMin = (192, 4) and offsetMax = (-192, -4).
	/// </summary>
	private void SetCntnrSize()
	{
		float w=rtPanelMarco.rect.width;
		float wMax=maxPanelWidth;
		// Negative bound: a vertical layout uses the frame width itself, so nothing is capped;
		// otherwise the bound is the app width minus the controller's horizontal margin plus
		// player's overscan on each side.
		if (wMax<0)
		{
			if (player.isVertical)
			{
				wMax=w;
			}
			else
			{
				float k=pnlCtrlr.panelMarginX_horExp_aplicado+player.oversacnW;
				wMax=rtPanelApp.rect.width-k*2f;
			}

		}
		if (w>wMax) w=wMax;
		w=w-panelMargins;
		float left=(rtPanelApp.rect.width-w)*0.5f;
		rtPanel.offsetMin=new Vector2(left,panelMargins);
		rtPanel.offsetMax=-new Vector2(left,panelMargins);
	}
	//---------- editar nuevo user nick name
	public void CreateNewUser()
	{
		// Uses the same trimmed, lower-cased form that ChkUser validated.
		player.CreateUser(inpNewUser.text.Trim().ToLowerInvariant());
		Debug.Log("Create User ");
		Analytics.CustomEvent("createUser*"+inpNewUser.text.Trim().ToLowerInvariant());

		// Closing through Activar runs the shrink, the sound and the create-button refresh.
		Activar(false);
	}
	/// <summary>
	/// The passed string is ignored; ChkUser reads the field text again.
	/// </summary>
	public void InpNewUserChange(string s)
	{
		ChkUser();
		ShowButonState();
	}
	/// <summary>
	/// Checks run in the order empty, allowed characters, existing user, length over 20, and only
	/// the first failure sets the warning. Example: "  Ana-1 " becomes "ana-1" and passes if no
	/// user has that name, while "Bob!" fails at the character check, so the later checks are not
	/// reached.
	/// </summary>
	private void ChkUser()
	{
		string s=inpNewUser.text.Trim().ToLowerInvariant();
		bool isOk=true;
		if (s==string.Empty)
		{
			txWarnings.text=wrnNoEmpty;
			isOk=false;
		}
		else
		{
			bool okChars=chkChars(s);
			if (!okChars)
			{
				txWarnings.text=wrnErrChars;
				isOk=false;
			}
			else
			{
				// Any index of 0 or more from FindUserEnCfgUsers counts as an existing user.
				bool existe=player.FindUserEnCfgUsers(s.Trim())>=0;
				if (existe)
				{
					txWarnings.text=wrnExiste;
					isOk=false;
				}
				else if (s.Length>20)
					{
						// Length is taken after trimming, so 21 characters fail and 20 pass.
						txWarnings.text=wrnTooLong;
						isOk=false;
					}
			}
		}
		newUserOk=isOk;
		rtWarnings.gameObject.SetActive(!isOk);
	}

	/// <summary>
	/// Returns false at the first character missing from charsAllowed. An empty string returns
	/// true, but ChkUser rejects empty text before calling it.
	/// </summary>
	bool chkChars(string s)
	{
		for (int n=0;n<s.Length;n++)
		{
			string s_=s.Substring(n,1);
			bool esValido=charsAllowed.IndexOf(s_)>=0;
			if(!esValido)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Close stays available in every case; only select depends on the validation result.
	/// </summary>
	private void ShowButonState()
	{
		if (newUserOk)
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
	//----------idiomas----------
	#region "idiomas"

	public override void SetLang()
	{


		bool ar=!player.idiomaEsRL;
		int l;
		l=LangRL.Length;
		for (int n=0;n<l;n++)
			{
			LangRL[n].alignment=(ar)?langRLAnchorsL[n]:langRLAnchorsR[n];
		}

		l=LangTexts.Length;
		for (int n=0;n<l;n++)
			{
			if (LangTextsIds[n]>=0) LangTexts[n].text=player.dicc1[LangTextsIds[n]];
		}

		l=LangStrings.Length;
		string s="";
		for (int n=0;n<l;n++)
			{
			// Builds one block for txMsgs with a newline between entries and none after the last;
			// a negative id leaves an empty line, e.g. ids {5, -1, 7} give entry 5, a blank line,
			// then entry 7.
			s=s+((LangStringsIds[n]>=0)?player.dicc1[LangStringsIds[n]]:"")+((n<l-1)?"\n":"");
		}
		txMsgs.text=s;

		// Replacing the warnings here makes the next ChkUser show them in the new language.
		if (wrnNoEmptyId>=0) wrnNoEmpty=player.dicc1[wrnNoEmptyId];
		if (wrnExisteId>=0) wrnExiste=player.dicc1[wrnExisteId];
		if (wrnTooLongId>=0) wrnTooLong=player.dicc1[wrnTooLongId];
		if (wrnErrCharsId>=0) wrnErrChars=player.dicc1[wrnErrCharsId];

	}
	//-----------coleccion idiomas-----------
	public override void CollectLang(List<string> collectLangArray)
	{
		// Appends each panel string only when the shared list lacks it, so texts repeated across
		// panels get one entry.
		int l;

		l=LangTexts.Length;
		for (int n=0;n<l;n++)
		{
			if (!collectLangArray.Contains(LangTexts[n].text)) collectLangArray.Add(LangTexts[n].text);
		}

		l=LangStrings.Length;
		for (int n=0;n<l;n++)
		{
			if(!collectLangArray.Contains(LangStrings[n])) collectLangArray.Add(LangStrings[n]);
		}
		
		if(!collectLangArray.Contains(wrnNoEmpty)) collectLangArray.Add(wrnNoEmpty);
		if(!collectLangArray.Contains(wrnExiste)) collectLangArray.Add(wrnExiste);
		if(!collectLangArray.Contains(wrnTooLong)) collectLangArray.Add(wrnTooLong);
		if(!collectLangArray.Contains(wrnErrChars)) collectLangArray.Add(wrnErrChars);

		
	}
	//------------Indices-------------
	public override void ResetIndexLang(List<string> collectLangArray)
	{
		// Records where each string sits in the list built by CollectLang, logging -1 for strings
		// not found. The id arrays are recreated at the current lengths of LangTexts and
		// LangStrings so they stay parallel.
		int id;
		id= collectLangArray.IndexOf(wrnNoEmpty);
		wrnNoEmptyId=id;
		if(id<0)  Debug.Log("ResetIndexLang >> texto no encontrado >> PanelNewUser >>   texto: "+wrnNoEmpty);
		id= collectLangArray.IndexOf(wrnExiste);
		wrnExisteId=id;
		if(id<0)  Debug.Log("ResetIndexLang >> texto no encontrado >> PanelNewUser >>   texto: "+wrnExiste);
		id= collectLangArray.IndexOf(wrnTooLong);
		wrnTooLongId=id;
		if(id<0)  Debug.Log("ResetIndexLang >> texto no encontrado >> PanelNewUser >>   texto: "+wrnTooLong);
		id= collectLangArray.IndexOf(wrnErrChars);
		wrnErrCharsId=id;
		if(id<0)  Debug.Log("ResetIndexLang >> texto no encontrado >> PanelNewUser >>   texto: "+wrnErrChars);



		int l;
		l=LangTexts.Length;
		LangTextsIds=new int[l];
			for (int n=0;n<l;n++)
			{
			id= collectLangArray.IndexOf(LangTexts[n].text);
			LangTextsIds[n]=id;
			if(id<0)  Debug.Log("ResetIndexLang >> texto no encontrado >> PanelNewUser >>  uiText: "+LangTexts[n].text+"  texto: "+LangTexts[n].text);
		}
		l=LangStrings.Length;
		LangStringsIds=new int[l];
		for (int n=0;n<l;n++)
			{
			id= collectLangArray.IndexOf(LangStrings[n]);
			LangStringsIds[n]=id;
			if(id<0)  Debug.Log("ResetIndexLang >> texto no encontrado >> PanelNewUser >>  string: "+n+"  texto: "+LangStrings[n]);
		}




	}
	//------------ui texts-------------
	public override void CollectUiTexts()
	{

		// Includes inactive children, so hidden texts are translated too; this replaces the array
		// and leaves LangTextsIds out of step until ResetIndexLang runs again.
		LangTexts=base.GetComponentsInChildren<Text>(true);
	}

	//-------setear indice actual del idioma------
	public override void SetUiTextIndexLang(List<string> langArray)
	{
		// Takes each string from langArray at its stored index; a negative index keeps the current
		// value and is logged.
		if(wrnNoEmptyId<0) 	Debug.Log("SetUiTextIndexLang >> wrnNoEmptyId < 0  "+base.transform.name+"."+wrnNoEmpty);
		else				wrnNoEmpty=langArray[wrnNoEmptyId];
		if(wrnExisteId<0) 	Debug.Log("SetUiTextIndexLang >> wrnExisteId < 0  "+base.transform.name+"."+wrnExiste);
		else				wrnExiste=langArray[wrnExisteId];
		if(wrnTooLongId<0) 	Debug.Log("SetUiTextIndexLang >> wrnTooLongId < 0  "+base.transform.name+"."+wrnTooLong);
		else				wrnTooLong=langArray[wrnTooLongId];
		if(wrnErrCharsId<0) 	Debug.Log("SetUiTextIndexLang >> wrnErrCharsId < 0  "+base.transform.name+"."+wrnErrChars);
		else				wrnErrChars=langArray[wrnErrCharsId];

		int l;

		l=LangTextsIds.Length;
		for (int n=0;n<l;n++)
			{
			int ix=LangTextsIds[n];
			if(ix<0) 
			{
				Debug.Log("SetUiTextIndexLang >> uiTextID < 0  "+base.transform.name+" >>  uiText: "+LangTexts[n].name+"  texto: "+LangTexts[n].text);
			}
			else LangTexts[n].text=langArray[ix];
		}
		// LangStrings is updated but txMsgs is not; only SetLang rebuilds txMsgs.
		l=LangStrings.Length;
			for (int n=0;n<l;n++)
			{
			int ix=LangStringsIds[n];
			if(ix<0) 
			{
				Debug.Log("SetUiTextIndexLang >> LangStringsId < 0  "+base.transform.name+" >>  string: "+n+"  texto: "+LangStrings[n]);
			}
			else LangStrings[n]=langArray[ix];
		}

	}

	#endregion //idiomas
	




	//----------corrutina de efecto--------------
	IEnumerator DoFillInPanel(RectTransform rt, float timeToFill)
	{
		
		// Starts collapsed on each scaled axis and grows over timeToFill seconds of Time.time;
		// without curves the factor is sin(t·π/2), e.g. t = 0.5 gives about 0.71, so it opens fast
		// and settles slowly.
		activatingPanel=true;
		float duration = timeToFill;
		float starttime=Time.time;
		float scX=(scaleX)?0:1;
		float scY=(scaleY)?0:1;
		rt.localScale=new Vector3(scX,scY,1);
		while(true)
		{
			float ctime=Time.time-starttime;
			if (ctime>duration) break;
			float t=(ctime/duration);

			float factor;
			if(animUseCurves) factor=acOpen.Evaluate(t);
			else			factor=Mathf.Lerp(0,1,Mathf.Sin(t*Mathf.PI*0.5f));
			rt.localScale =new Vector3((scaleX)?factor:1,(scaleY)?factor:1,1);
			// WaitForSeconds(0) resumes on a later frame, so the scale changes once per frame.
			yield return new WaitForSeconds(0);
		}
		// Snaps to full size, since the last frame of the loop stops short of t = 1.
		rt.localScale=new Vector3(1,1,1);
		activatingPanel=false;

	}


	/// <summary>
	/// From full size the factor falls as cos(t·π/2) or along acClose, then the container is
	/// deactivated. The final scale is x 0, y 1 whatever scaleX and scaleY say; DoFillInPanel sets
	/// the scale again at the next opening.
	/// </summary>
	IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
	{
		desactivatingPanel=true;
		float duration = timeToFill;
		float starttime=Time.time;
		rt.localScale=new Vector3(1,1,1);
		while(true)
		{
			float ctime=Time.time-starttime;
			if (ctime>duration) break;
			float t=(ctime/duration);
			float factor;
			if(animUseCurves) factor=acClose.Evaluate(t);
			else			factor=Mathf.Lerp(0,1,Mathf.Cos(t*Mathf.PI*0.5f));

			rt.localScale =new Vector3((scaleX)?factor:1,(scaleY)?factor:1,1);

			yield return new WaitForSeconds(0);
		}
		rt.localScale=new Vector3(0,1,1);
		desactivatingPanel=false;
		rt.gameObject.SetActive(false);
	}

	//=========================NUEVA VERSION
	[Space(30)]
	public PnlCtrlAdv pnlDpaCtrlr;

	public string selectablePpal;
	/// <summary>
	/// Starting selectable for d-pad focus; -1 or any out-of-range value falls back to 0.
	/// </summary>
	public int ixInic=-1;
	/// <summary>
	/// DoExit submits this when assigned and calls Close otherwise.
	/// </summary>
	public Selectable exitSelectable;
	[Space(10)]
	public Selectable[] selectables;
	/// <summary>
	/// Parallel to selectables: "but" entries are submitted on enter, entries containing "input"
	/// open their field, and "popForm" entries keep the editing state in ExternalSelectBut.
	/// </summary>
	public string[] seelctTypes;
	/// <summary>
	/// Per-selectable neighbour indexes lf, ri, up and dn, where -1 leaves the panel; selectables
	/// past the end of this array move by stepping through selectables.
	/// </summary>
	public SelMovTo[] selectMovs;

	/// <summary>
	/// Used only when stepping: passing that edge calls DoExit instead of wrapping.
	/// </summary>
	[Space(10)]
	public bool exitOnTop;
	public bool exitOnBot;
	public bool exitOnLeft;
	public bool exitOnRight;



	/// <summary>
	/// ixSelectableActual is the focused index and ixSelectableActivo the input being edited; -1
	/// means none.
	/// </summary>
	[Space(20)]
	public int ixSelectableActual=-1;
	public int ixSelectableActivo=-1;
	//-------------------------I dpad
	[Space(10)]
	public InputField inpf;
	public bool inpfReady;
	/// <summary>
	/// inpfs[n] belongs to selectable inpfsIxSelectables[n]; ResetDp loops over the index array and
	/// reads both.
	/// </summary>
	public InputField[] inpfs;
	public int[] inpfsIxSelectables;
	public bool wrapMovAuto=true;
	public float delayInpReady=0.2f;



	//--------------------------dpad

	void OnEnable()
	{
		// Focuses the start item, registers the panel with the d-pad controller, then selects
		// again a frame later.
		InicDp();
		pnlDpaCtrlr.ExternalFormActiv(selectablePpal,this);
		StartCoroutine(WaitAndSelect(ixSelectableActual));
	}

	//---------------------
	void InicDp()
	{
		ResetDp();
		ixSelectableActual=DpaIxFirstInPage();
		DpaSelect(ixSelectableActual);
	}


	//-------------Recien se habilita el panel voy al primer boton que indique
	IEnumerator WaitAndSelect(int ixSel)
	{
		// Selects whatever ixSelectableActual holds when the coroutine resumes, which can differ
		// from the value it was started with.
		yield return new WaitForSeconds(0);
		DpaSelect(ixSelectableActual);
	}

	//------------------------DPD

	void ResetDp()
	{
		// Every mapped field ends inactive and non-interactable, and the button object that
		// PrepInpFld hides over it is shown again.
		ixSelectableActivo=-1;
		ixSelectableActual=-1;
		player.dpaNavActiva=false;
		inpf=null;
		inpfReady=false;
		int ll=(inpfsIxSelectables!=null)?inpfsIxSelectables.Length:0;
		for (int nl=0;nl<ll;nl++)
			{
			if(inpfs[nl]!=null)
			{
				inpfs[nl].DeactivateInputField();
				inpfs[nl].interactable=false;
			}
			int ixs=inpfsIxSelectables[nl];
			// selectables must cover every index listed in inpfsIxSelectables.
			Button boton=selectables[ixs].transform.GetComponent<Button>(); 
			if(boton!=null) boton.gameObject.SetActive(true);
		}
	}




	//----------------------
	int DpaIxFirstInPage()
	{
		int l=(selectables!=null)?selectables.Length:0;
		if(ixInic>=0 && ixInic<l)
			return ixInic;
		else return 0;
	}
	//------------------------
	void DpaSelect(int ix)
	{
		int l=(selectables!=null)?selectables.Length:0;
		// Focus is set only in d-pad mode and only for an index inside the array; each caller
		// passes ixSelectableActual as ix.
		if(ixSelectableActual>=0 && ixSelectableActual<l && player.modeDpad)
		{
			selectables[ix].Select();
		}
	}
	//-------------------------
	bool IsSelectableActivo(int ixSel)
	{
		// Decides whether a walk may stop on an item: buttons need an active object with an
		// enabled Button component, other types only an active object. Each caller passes
		// ixSelectableActual, so the range check and the lookups refer to the same item.
		int ll=(selectables!=null)?selectables.Length:0;
		if(ixSel>=0 && ixSel<ll)
		{
			if(seelctTypes[ixSelectableActual]=="but")
			{
				if(selectables[ixSelectableActual].gameObject.activeInHierarchy && selectables[ixSelectableActual].GetComponent<Button>().enabled)
					return true;
			}
			else
			{
				if(selectables[ixSelectableActual].gameObject.activeInHierarchy )
					return true;
			}
		}
		return false;
	}


	//--------------externos, selectable indicado por el nombre, se activa el modo dpa. no activa el selectable
	public void ExternalSelectBut(string qSelectableName)
	{
		// Focuses the named selectable without activating it.
		if(player.dpaNavApp)	player.dpaNavApp=false;
		int l=(selectables!=null)?selectables.Length:0;
		for (int n=0;n<l;n++)
		{
			if(selectables[n]!=null && selectables[n].name==qSelectableName)
			{
				if(seelctTypes[n]!="popForm")	ResetDp();
				ixSelectableActual=n;
				DpaSelect(ixSelectableActual);
				break;
			}
		}
	}
	//---------selecciona y ademas activa si fue un elemento activable
	public void ExternalSelectActiv(string qSelectableName)
	{
		if(player.dpaNavApp)	player.dpaNavApp=false;
		int l=(selectables!=null)?selectables.Length:0;
		for (int n=0;n<l;n++)
		{
			if(selectables[n]!=null && selectables[n].name==qSelectableName)
			{
				StartCoroutine(WaitToProcessExternalActiv(n));
				break;
			}
		}
	}
	IEnumerator WaitToProcessExternalActiv(int ixs)
	{
		// Waits two frames. An item not both focused and being edited is focused and activated,
		// while one that already is both ends editing, so repeated calls toggle.
		yield return new WaitForSeconds(0);
		yield return new WaitForSeconds(0);
		if(ixSelectableActual!=ixs || ixSelectableActivo!=ixs)
		{
			ixSelectableActual=ixs;
			DpaSelect(ixSelectableActual);
			SetSelectableActivo(ixs);
		}
		else if(ixSelectableActual==ixs || ixSelectableActivo==ixs)
		{
			DesSelectableActivo(ixs);
		}
	}

	//--------------activar activaSelect
	//recibe el selectable sobre el que se hirguea enter
	void SetSelectableActivo(int ixSelectable,int ixOpc=-1,bool updatePag=true)
	{
		// ResetDp also clears ixSelectableActual; for inputs PrepInpFld sets both indexes again
		// once the field is live, while other types end with no focused index.
		ResetDp();
		if(ixSelectable>=0 && seelctTypes[ixSelectable].Contains("input"))
		{
			player.dpaNavActiva=true;
			//--------recien ahora se puede activa textbox por la demora del espacio que es un intro en antetior.
			inpfReady=false;
			StartCoroutine(PrepInpFld(ixSelectable));

		}
	}
	void DesSelectableActivo(int ixSelectable)
	{
		// Ends any editing and returns focus to ixSelectable, or to the start index when that is
		// out of range.
		ResetDp();
		ixSelectableActual=ixSelectable;
		int l=(selectables!=null)?selectables.Length:0;
		if(ixSelectableActual<0 || ixSelectableActual>=l)
			{
			ixSelectableActual=DpaIxFirstInPage();
		}
		DpaSelect(ixSelectableActual);
	}
	IEnumerator WaitAndDesActiv(int ixSelectable=-1)
	{
		yield return new WaitForSeconds(0);
		if(ixSelectable<0) DesSelectableActivo(ixSelectableActual);
		else DesSelectableActivo(ixSelectable);
	}



	void DoExit()
	{
		if (exitSelectable)
		{
			// Sends a submit event as if the exit control were pressed.
			ExecuteEvents.Execute (exitSelectable.gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
		}
		else
		{	
			Close();
		}
	}
	//-----------------externos,-------------

	public void Show()
	{
		// Unlike Activar, shows the container at once with no animation, validation or sound.
		InicDp();
		rtPnlContainer.gameObject.SetActive(true);
		pnlCtrlr.CloseClicksMe();
	}
	//----------------------------
	public void Close()
	{
		rtPnlContainer.gameObject.SetActive(false);
		pnlCtrlr.SetClicksMe();
	}
	public bool IsActive()
	{
		return gameObject.activeInHierarchy;
	}
	//----------------------------
	public void dpaNavigation()
	{
		// While an input is being edited, the d-pad goes to dpaNavInpFld; once its field has been
		// released (inpf null), editing is marked finished and this call does nothing more.
		if(ixSelectableActivo>=0)
		{
			if(seelctTypes[ixSelectableActivo].Contains("input"))
			{

				if(inpf!=null)	dpaNavInpFld();
				else ixSelectableActivo=-1;
			}
			return;
		}

		// Negative codes act like their positive counterparts and 99 returns at once; below, 0
		// exits, 1 to 4 move left, right, up and down, and 5 is enter.
		int dir=player.DpaInput();
		if(dir==99) return;
		if(dir<0)	dir=-dir;
		if(dir==0)
			{
				DoExit();
			}
		
		int llSelectables=(selectables!=null)?selectables.Length:0;	//cantidad de selectables en el array
		if(llSelectables==0) return;
		//------------------------
		if(ixSelectableActual<0 || ixSelectableActual>=llSelectables) 
		{
			// An out-of-range focus is only repaired on this call; the direction pressed is not
			// applied.
			ixSelectableActual=DpaIxFirstInPage();
			if(player.modeDpad)	DpaSelect(ixSelectableActual);
			return;
		}
		else
		{
			//------------Define movimiento de ixSelectableActual
			int llSelectsMov=(selectMovs!=null)?selectMovs.Length:0;
			//----------------------izq - onleft
			if(dir==1)
			{
				// Each walk goes at most once round the array looking for an item
				// IsSelectableActivo accepts. With 3 items and no selectMovs, left from 0 gives 2
				// when wrapMovAuto is set, or DoExit when exitOnLeft is set; a table entry with lf
				// = -1 exits at once.
				player.PlayAudioHud(player.click);
				for (int n=0;n<llSelectables;n++)
					{
					if(ixSelectableActual>=0 && ixSelectableActual<llSelectsMov)
					{
						int nextSelButN=selectMovs[ixSelectableActual].lf;
						if(nextSelButN==-1)
						{
							DoExit();
							return;
						}
						ixSelectableActual=selectMovs[ixSelectableActual].lf;
					}
					else
					{
						ixSelectableActual--;
						if(ixSelectableActual<0) 
						{
							if(exitOnLeft){DoExit();return;}
							ixSelectableActual=(wrapMovAuto)?llSelectables-1:0;
						}
					}
					if(IsSelectableActivo(ixSelectableActual)) break;
				}
				// If no item qualified, focus stays wherever the walk ended.
				DpaSelect(ixSelectableActual);
			}
			//----------------------der -onright
			else if(dir==2)
			{
				// Same walk using ri and exitOnRight; stepping past the last index wraps to 0.
				player.PlayAudioHud(player.click);
				for (int n=0;n<llSelectables;n++)
					{
					if(ixSelectableActual>=0 && ixSelectableActual<llSelectsMov)
					{
						int nextSelButN=selectMovs[ixSelectableActual].ri;
						if(nextSelButN==-1)
						{
							DoExit();
							return;
						}
						ixSelectableActual=selectMovs[ixSelectableActual].ri;
					}
					else
					{
						ixSelectableActual++;
						if(ixSelectableActual>llSelectables-1) 
						{
							if(exitOnRight){DoExit();return;}
							ixSelectableActual=(wrapMovAuto)?0:llSelectables-1;
						}
					}
					if(IsSelectableActivo(ixSelectableActual)) break;
				}
				DpaSelect(ixSelectableActual);

			}
			//----------------------up - ontop
			else if(dir==3)
			{
				player.PlayAudioHud(player.click);
				// The up walk is capped at 16 steps rather than the array length.
				for (int n=0;n<(16);n++)
				{
					if(ixSelectableActual>=0 && ixSelectableActual<llSelectsMov)
					{
						int nextSelButN=selectMovs[ixSelectableActual].up;
						if(nextSelButN==-1)
						{
							DoExit();
							return;
						}
						ixSelectableActual=selectMovs[ixSelectableActual].up;
					}
					else
					{
						ixSelectableActual--;
						if(ixSelectableActual<0) 
						{
							if(exitOnTop){DoExit();return;}
							ixSelectableActual=(wrapMovAuto)?llSelectables-1:0;
						}
					}
					if(IsSelectableActivo(ixSelectableActual)) break;
				}
				DpaSelect(ixSelectableActual);
			}
			//----------------------down - onbot
			else if(dir==4)
			{
				player.PlayAudioHud(player.click);
				for (int n=0;n<llSelectables;n++)
				{
					if(ixSelectableActual>=0 && ixSelectableActual<llSelectsMov)
					{
						int nextSelButN=selectMovs[ixSelectableActual].dn;
						if(nextSelButN==-1)
						{
							DoExit();
							return;
						}
						ixSelectableActual=selectMovs[ixSelectableActual].dn;
					}
					else
					{
						ixSelectableActual++;
						if(ixSelectableActual>llSelectables-1) 
						{
							if(exitOnBot){DoExit();return;}
							ixSelectableActual=(wrapMovAuto)?0:llSelectables-1;
						}
					}
					if(IsSelectableActivo(ixSelectableActual)) break;
				}
				DpaSelect(ixSelectableActual);
			}
		}	//------------Define movimiento de ixSelectableActual

		// Enter acts only on the item the event system already has selected; otherwise it selects
		// that item, so the press only moves focus.
		if(dir==5)	//accion de elemento enfocado, enter
		{

			player.PlayAudioHud(player.click);
			if(ixSelectableActual<0 || ixSelectableActual>=llSelectables) 
			{
				ixSelectableActual=DpaIxFirstInPage();
			}


			if(ixSelectableActual>=0 && ixSelectableActual<llSelectables)
			{

				if(EventSystem.current.currentSelectedGameObject==null)
				{
					DpaSelect(ixSelectableActual);
				}
				
				else if(EventSystem.current.currentSelectedGameObject==selectables[ixSelectableActual].gameObject)
				{

					if(ixSelectableActual>=0 && ixSelectableActual<llSelectables)
					{
						if(seelctTypes[ixSelectableActual]=="but")
						{
							int ix=ixSelectableActual;
							// ResetDp clears ixSelectableActual, so the index is kept across the
							// call before the button is submitted.
							ResetDp();
							ixSelectableActual=ix;
							ExecuteEvents.Execute (selectables[ix].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
						}
						else if(seelctTypes[ixSelectableActual].Contains("input"))	
						{
							SetSelectableActivo(ixSelectableActual);
						}

					}

				}
				else 
				{
					Debug.Log(" return  en selectable que no es el activo");
					DpaSelect(ixSelectableActual);
				}
				
			}
		}

	}

	//--------------inputs como hijos-------
	//---------demoras en el arranque de inpf>>


	IEnumerator PrepInpFld(int ixSelectable)
	{
		// Waits delayInpReady seconds, 0.2 by default, before the field takes keys.
		inpfReady=false;
		yield return new WaitForSeconds(delayInpReady);	
		inpf=InpfOfIxSelectable(ixSelectable);
		if(inpf!=null)
		{
			string txOld=inpf.text;
			Button boton=selectables[ixSelectable].transform.GetComponent<Button>(); 
			// Hides the button in front of the field while editing; ResetDp and InternalEndEdit
			// show it again.
			if(boton!=null) boton.gameObject.SetActive(false);
			inpf.interactable=true;
			inpf.ActivateInputField();


			// Removing before adding keeps a single ValidateInput subscription however often the
			// field is opened.
			inpf.onValidateInput-=ValidateInput;
			inpf.onValidateInput+=ValidateInput;
			inpf.ActivateInputField();

			txOld=inpf.text;

			ixSelectableActivo=ixSelectable;
			ixSelectableActual=ixSelectable;
			// Characters typed before this point were rejected by ValidateInput.
			inpfReady=true;
		}
	}

	/// <summary>
	/// Returning the null character makes InputField drop the keystroke, so typing is ignored until
	/// PrepInpFld marks the field ready.
	/// </summary>
	public char ValidateInput(string text, int charIndex, char addedChar)  
	{


		if(!inpfReady)
		{
			return '\0';
		}
		return addedChar;
	}


	/// <summary>
	/// Searches the parallel arrays and returns null when the selectable has no mapped field.
	/// </summary>
	InputField InpfOfIxSelectable(int ixSelectable)
	{
		int l=(inpfsIxSelectables!=null)?inpfsIxSelectables.Length:0;
		for (int n=0;n<l;n++)
		{
			if(inpfsIxSelectables[n]==ixSelectable)
			return inpfs[n];
		}
		return null;
	}


	//-------------teclas arriba/abajo durante cambio de keyb--------------

	void CancelInpFld(int ixSelect)
	{
		StartCoroutine(InternalEndEdit(ixSelect));
	}



	void dpaNavInpFld()
	{
		if(inpf==null)
		{
			return;
		}
		// Exit (0) cancels editing even before the field is ready; afterwards up or down cancel
		// only on a single-line field, and other directions are left to the field.
		int dir=player.DpaInput();
		if(dir<0)	dir=-dir;
		if(dir==0)
		{
			CancelInpFld(ixSelectableActual);
			return;
		}
		if(!inpfReady) return;
		if(dir==99) 
			{
			return;
		}
		if(dir==3 && !inpf.multiLine)		//up
		{
			CancelInpFld(ixSelectableActual);
		}
		else if(dir==4 && !inpf.multiLine)	//down	
		{
			CancelInpFld(ixSelectableActual);
		}

	}
	//---------------------externo----
	public void ExternalEndEdit(string qSelectableName)
	{

		if(player.dpaNavApp)	player.dpaNavApp=false;
		int l=(selectables!=null)?selectables.Length:0;
		for (int n=0;n<l;n++)
		{
			if(selectables[n]!=null && selectables[n].name==qSelectableName && seelctTypes[n].Contains("input"))
				{
				Debug.Log("End Edit >> "+qSelectableName);
				StartCoroutine(InternalEndEdit(n));
				break;
			}
		}
	}

	IEnumerator InternalEndEdit(int ixSelect)
	{
		// After a frame the field is deactivated, made non-interactable, its button shown again
		// and inpf cleared. ixSelectableActivo stays set until the next dpaNavigation call resets
		// it to -1 because inpf is null.
		yield return new WaitForSeconds(0);
		int ls=(selectables!=null)?selectables.Length:0;
		if(ixSelect>=0 && ixSelect<ls)
		{
			inpf=InpfOfIxSelectable(ixSelect);
			string cmp=selectables[ixSelect].name;
			Debug.Log("Internal End Edit >> "+cmp);

			if(inpf!=null)
			{
				Debug.Log("Internal End Edit >> "+cmp+"  >> des seleccionando");
				inpf.DeactivateInputField();
				inpf.interactable=false;
				Button boton=selectables[ixSelect].transform.GetComponent<Button>(); 
				if(boton!=null) boton.gameObject.SetActive(true);
				inpf=null;
				// Focus returns only if this item is still the focused index, and WaitAndSelect
				// applies it a frame later.
				if(ixSelectableActual==ixSelect)
				{
					StartCoroutine(WaitAndSelect(ixSelectableActual));
				}
			}
		}
	}
}
