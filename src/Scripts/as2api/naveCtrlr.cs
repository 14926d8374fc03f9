using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Firebase.Analytics;
using UMP;


public partial class naveCtrlr : MonoBehaviour
{

	// 'real' awake
	IEnumerator Start()
	{
		//TEST
		esFirebase = true;

		dicc1 = repoLangs.arrLangs [0].arrayStrings;
		dicc2 = repoLangsV2.arrLangs [0].arrayStrings;

		idiomaEsRL = false;


		listo = false;
		// Cleared so the first UpadteActivePanels does not stop a stale coroutine.
		coUpdateActivePanel = null;
		inicSceneRefs();
		InicGuiPanels();		//inicializar componentes del GUI


		LoadCfgFromDisk ();	


		//sets initials
		cpitCentral.SetActive (true);
		icoApp.SetActive (false);

		Color ici = imButShoPagIzda.color;
		ici.a = 0;
		SetImgsPagsOnOff(false);

		canvasRT = cpc.GetComponent<RectTransform> ();	//para orientacion

		lastNumPags = -99;
		lastqPags = -99;

		for (int c = 0; c < numPanels; c++) {
			panels [c].SetActive (false);	//mantener cerrados
		}

		//stats
		sessionVRs = 0;
		sessionVs = 0;
		lastTimeVR = 0f;
		lastTimeV = msStartV;		//an odd time frequently changing, not a not so repetitive time between marks
		panelAnswers.setReceiver();		//tell the answer panel who is is the receptor of it's events 

		UpdateOrientacion (true);

		yield return new WaitForEndOfFrame();

		yield return StartCoroutine (ReStart());

	}	//s:inic

	#region ' Actualizo orientacion ------------------------------

	IEnumerator DoUpdateOrientation ()
	{

		//define sizes first
		CpitOrientation();
		panelPistasHelp.OnOrientationChange();
		panelPistasOpHelp.OnOrientationChange();

		lastNumPags = -99;
		lastqPags = -99;

		SetAppPanelsBut(panelActivo);

		// The curtain is opaque before panels are rearranged and then fades out over one second.
		Color bc = telonImage.color; bc.a=1; telonImage.color = bc;
		telonCanvas.gameObject.SetActive (true);

			scnW = cpc.transform.GetComponent<RectTransform> ().sizeDelta.x;
			scnH = cpc.transform.GetComponent<RectTransform> ().sizeDelta.y;

		//activar o desactivar pags de cpit

		for (int p = 0; p < numPanels; p++) {
			if (p == panelActivo) {
				panels [p].SetActive (true);
				ChkCpitIcos (p);
				//adapto posiciones del pnl actual
				panelsCtrlr [p].RecalcScreenPos (scnW);
			} else {
				panels [p].SetActive (false);
			}
		}

		//Cierra el telon
		StartCoroutine (Telon (false, 1f));

		yield return new WaitForEndOfFrame();
	}	//s:doupdatear


	// chk if enter panels and cpit icons are visible
	void ChkCpitIcos(int ixPanel){

		if (panelsCpit [ixPanel]) {
			// Panel 2 does not force the cpit to its raised position.
			if (ixPanel != 2) {
				ShowCpitCentralInmed ();
			} 

			//count pags. pager will not go up to the last page in double page mode
			int nPgs = panelsNumPags[ixPanel];
			// In double page mode, the pager stops one page early: 4 pages show as 3 dots. A panel
			// in horizontal expanded mode is not reduced.
			if (! panelsCtrlr [panelActivo].GetPanelHorModoExp ()) {
				if ((isVertical && portratitModoPag == ModoPagina.doble) || 
					(!isVertical && landscapeModoPag == ModoPagina.doble))
					nPgs--;
			}

			ShowPags (nPgs);
		} else {
			SetImgsPagsOnOff (false);	//hide pags
			HideCpitCentralInmed ();
		}


		if (panelsMenuApp [ixPanel]) {
			icoApp.SetActive (true);		//else activated with upwards

			goButCpitUpDnFondo.SetActive (true);
			rtRyBtCpitUpDn.offsetMax = new Vector2 (oversacnW, oversacnTop);
			rtRyBtCpitUpDn.offsetMin = new Vector2 (-oversacnW, oversacnTop - 2f);

			cpitCentralRT.offsetMax = new Vector2 (oversacnW, cpitCentralRT.offsetMax.y);
			cpitCentralRT.offsetMin = new Vector2 (-oversacnW, cpitCentralRT.offsetMin.y);

		} else {
			icoApp.SetActive (false);
			goButCpitUpDnFondo.SetActive(false);

		}
	}	//s:chk icos and pags

	#endregion --------------------------------------------------------------

	#region ' Paneles, telon y cpit -----------------------------------------

	// activa el panel qPanel (y cierra los demas), como en DoUpdateOrientation y CountDwn
	public void UpadteActivePanels(int qPanel)
	{
		// Only one panel switch runs at a time. A new call stops the previous one before its fade
		// and its Ready call, so Ready runs only for the switch that completes.
		if (coUpdateActivePanel != null)
			StopCoroutine (coUpdateActivePanel);
		coUpdateActivePanel = StartCoroutine (DoUpadteActivePanels (qPanel));
	}

	IEnumerator DoUpadteActivePanels(int qPanel)
	{
		// Re-activating the same panel (overscan or page mode changes) does not call End, but
		// still runs the full layout and Ready.
		if (qPanel != panelActivo)
			panelsCtrlr [panelActivo].End ();

		//stats del panel que se deja
		GstUpdt_PanelsTime (null);
		gstLastPanel = qPanel;
		gstLastPanelTime = Time.time;

		panelActivo = qPanel;
		// -99 never matches a real count, so the next ShowPags call always redraws.
		lastNumPags = -99;
		lastqPags = -99;
		SetAppPanelsBut (panelActivo);

		//telon de paneles
		telonPaneles.gameObject.SetActive (true);
		telonPaneles.fillAmount = 1f;
		Color ct = telonPaneles.color; ct.a = 1; telonPaneles.color = ct;

		scnW = cpc.transform.GetComponent<RectTransform> ().sizeDelta.x;
		scnH = cpc.transform.GetComponent<RectTransform> ().sizeDelta.y;

		for (int p = 0; p < numPanels; p++) {
			if (p == panelActivo) {
				panels [p].SetActive (true);
				ChkCpitIcos (p);	//activar cpits y pags indicadores
				panelsCtrlr [p].RecalcScreenPos (scnW);
				// The panel is shorter when the cpit is visible and takes the full height when it
				// is not.
				float nuevaH = (CpitEsVisible ()) ? CpitHmin () : CpitHmax ();
				ResizePanel (p, nuevaH, reSizePanelAnimTime, appMnuButSpriteOn, colorButtonVarOff);
			} else {
				panels [p].SetActive (false);
			}
		}

		ChkAudioFondo ();

		// WaitForSeconds(0f) still waits at least one frame, so the panel layout above is applied
		// before the fade starts.
		yield return new WaitForSeconds(0f);
		yield return StartCoroutine(DoFadeOutImage(telonPaneles, panelAnimTime));
		telonPaneles.gameObject.SetActive(false);

		panelsCtrlr [panelActivo].Ready ();
		coUpdateActivePanel = null;
	}	//s:update active panel

	public void ActivaTelon(bool on, float qTime)
	{
		StartCoroutine (Telon (on, qTime));
	}

	// on: cierra el telon (fade in), !on: lo abre (fade out)
	IEnumerator Telon(bool on, float qTime)
	{
		telonCanvas.gameObject.SetActive (true);
		Color c = telonImage.color;
		float from = on ? 0f : 1f;
		float to = on ? 1f : 0f;
		float starttime = Time.time;
		while (true) {
			float ctime = Time.time - starttime;
			if (ctime > qTime)
				break;
			c.a = Mathf.Lerp (from, to, ctime / qTime);
			telonImage.color = c;
			yield return new WaitForSeconds (0f);
		}
		// Sets the exact end alpha, because the loop exits on the first frame past qTime without
		// drawing it.
		c.a = to;
		telonImage.color = c;
		// The curtain canvas is only switched off after opening. A closed curtain stays active.
		if (!on)
			telonCanvas.gameObject.SetActive (false);
	}	//s:telon

	IEnumerator DoFadeOutImage(Image img, float timeToFill)
	{
		img.enabled = true;
		Color c = img.color;
		c.a = 1f;
		img.color = c;

		float duration = timeToFill;
		float starttime = Time.time;
		while (true) {
			float ctime = Time.time - starttime;
			if (ctime > duration)
				break;
			c.a = 1f - ctime / duration;
			img.color = c;
			yield return new WaitForSeconds (0f);
		}
		c.a = 0f;
		img.color = c;
	}	//s:fade out image

	// indicador de paginas: pags2..pags5 segun numPags, actPag resaltada
	public void ShowPags(int numPags, int actPag = 0)
	{
		if (!panelsCpit [panelActivo])
			return;
		// Cached against the last call. The early return above does not update the cache.
		if (numPags == lastNumPags && actPag == lastqPags)
			return;
		lastNumPags = numPags;
		lastqPags = actPag;

		SetImgsPagsOnOff (numPags > 1);

		// Only pages 2 to 5 have indicator sets. numPags 3 shows pags3 and hides the rest. 1, or
		// more than 5, shows none. An actPag outside the set highlights nothing.
		UnityEngine.UI.Image[][] pagsXnum = { pags2, pags3, pags4, pags5 };
		for (int n = 0; n < pagsXnum.Length; n++) {
			bool on = (n + 2 == numPags);
			for (int i = 0; i < pagsXnum [n].Length; i++) {
				pagsXnum [n] [i].gameObject.SetActive (on);
				pagsXnum [n] [i].color = (i == actPag) ? cpitButSettOn : cpitButSettOff;
			}
		}
	}	//f:show pags

	// resalta el boton del panel activo
	void SetAppPanelsBut(int qPanel)
	{
		for (int i = 0; i < npanelsBut; i++) {
			panelsButImages [i].color = (i == qPanel) ? cpitButFondoSettOn : cpitButFondoSettOff;
		}
	}

	void ResizePanel(int qPanel, float toH, float qTime, Sprite sp, Color col)
	{
		StartCoroutine (DoResizePanel (qPanel, toH, qTime, sp, col));
	}

	// el alto del panel (offset top) segun el cpit
	IEnumerator DoResizePanel(int qPanel, float toH, float qTime, Sprite sp, Color col)
	{
		panelAppButImage.sprite = sp;
		panelAppButImage.color = col;

		RectTransform rt = panelsRects [qPanel];
		float fromH = rt.offsetMax.y;
		float starttime = Time.time;
		while (true) {
			float ctime = Time.time - starttime;
			if (ctime > qTime)
				break;
			float t = ctime / qTime;
			// Sine ease-out: at half the time the height is already about 71% of the way (sin(π/4)
			// ≈ 0.707).
			rt.offsetMax = new Vector2 (rt.offsetMax.x, Mathf.Lerp (fromH, toH, Mathf.Sin (t * Mathf.PI * 0.5f)));
			yield return new WaitForSeconds (0f);
		}
		rt.offsetMax = new Vector2 (rt.offsetMax.x, toH);
	}	//s:resize panel

	IEnumerator MoveVerticalRT(RectTransform rt, float toY)
	{
		cpitCentralMoving = true;
		float fromY = rt.anchoredPosition.y;
		float duration = reSizePanelAnimTime;
		float starttime = Time.time;
		while (true) {
			float ctime = Time.time - starttime;
			if (ctime > duration)
				break;
			float t = ctime / duration;
			rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x, Mathf.Lerp (fromY, toY, Mathf.Sin (t * Mathf.PI * 0.5f)));
			yield return new WaitForSeconds (0f);
		}
		rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x, toY);
		cpitCentralMoving = false;
	}	//s:move vertical

	public void ShowCpitCentral()
	{
		StartCoroutine (MoveVerticalRT (cpitCentralRT, CpitCentralMax ()));
	}

	void ShowCpitCentralInmed()
	{
		cpitCentralRT.anchoredPosition = new Vector2 (cpitCentralRT.anchoredPosition.x, CpitCentralMax ());
	}

	void HideCpitCentralInmed()
	{
		cpitCentralRT.anchoredPosition = new Vector2 (cpitCentralRT.anchoredPosition.x, cpitCentralMin);
	}

	// recoloca el cpit con el overscan actual
	void UpdatePosCpit()
	{
		if (CpitEsVisible ())
			ShowCpitCentralInmed ();
	}

	//is android (also TV): con mando d-pad desde el inicio
	void SetIsAndroidTV()
	{
		if (Application.platform == RuntimePlatform.Android && tgATV.isOn)
			modeDpad = true;
	}

	#endregion --------------------------------------------------------------


	#region ' Variaciones de overscan y de zoom -------------------------------

	public float GetOverScan()
	{
		if(cfgActual == null)
			return 0f;
		if( cfgActual.sensibSlvs > 0f || cfgActual.sensibSlvs > MaxOverScan ){
			cfgActual.sensibSlvs = 0f;
		}
		return cfgActual.sensibSlvs;
	}	//f:get overscan - cfg actual

	public void SetOverScan(float qVal)
	{
		if(qVal > 0f || qVal > MaxOverScan)
			qVal = 0f;

		cfgActual.sensibSlvs = qVal;

		oversacnTop = qVal;
		oversacnW = qVal;	
		overscanH = qVal;
		//adjust bg
		rtOversCanFondoApp.offsetMin = new Vector2(-oversacnW, -overscanH);
		rtOversCanFondoApp.offsetMax = new Vector2(oversacnW, overscanH);
	}	//f:set overscan

	public void SetOverScanUpdate(float qVal)
	{
		if(qVal > 0f || qVal > MaxOverScan)
			qVal = 0f;
			
		cfgActual.sensibSlvs = qVal;

		oversacnTop = qVal;
		oversacnW = qVal;	
		overscanH = qVal;

		UpdatePosCpit();
		//redo active panel
		UpadteActivePanels(panelActivo);
		//adapt panel image to new view size
		scnW = cpc.transform.GetComponent<RectTransform> ().sizeDelta.x;
		// Panel 2 is recalculated for the new width even when it is not the active panel.
		panelsCtrlr[2].RecalcScreenPos (scnW);
		//adjust bg
		rtOversCanFondoApp.offsetMin = new Vector2(-oversacnW, -overscanH);
		rtOversCanFondoApp.offsetMax = new Vector2(oversacnW, overscanH);
	}	//f:set overscan update


	[ContextMenu ("Editor Update Orientacion")]
	public void EditorUpdateOrientation(){
		StartCoroutine (DoUpdateOrientation ());
	}
		
	public void SwitchModoPag()
	{
		// Page mode is toggled only in landscape. The portrait mode is left unchanged.
		if( isVertical )
			return;
		
		if (landscapeModoPag == ModoPagina.sencilla)
			landscapeModoPag = ModoPagina.doble;
		else
			landscapeModoPag = ModoPagina.sencilla;

		UpadteActivePanels(panelActivo);
		PlayAudioHud (click);
	}	//f:switch modo pag


	#endregion ----------------------------------------------------------------


	/* last canvas RT size to compare with actual
	 * if modify detected changes vars accordignly
	 */
	public void UpdateOrientacion(bool firstTime=false)
	{
		// While mccAnimOn, lastCanvasWidth is not updated, so a size change during the animation
		// is picked up by the first Update after it ends.
		if (mccAnimOn) {	//if ending mcc animation on wait for it to end
			return;
		}
		float nueW = canvasRT.sizeDelta.x;
		// Only a width change triggers the orientation work. A change in height alone is not
		// detected.
		if (nueW != lastCanvasWidth) {
			lastCanvasWidth = nueW;
			float nueH = canvasRT.sizeDelta.y;

			// A square canvas counts as horizontal.
			isVertical = nueH > nueW;


			//  recalculate scroll container size
			if (wrecover.gameObject.activeInHierarchy) {
				wrecover.ReCalcScreenPos ();
			} 

			if (pnlInfoOps.gameObject.activeInHierarchy) {
				pnlInfoOps.ReCalcScreenPos ();
			} 

			if (msgSolver.gameObject.activeInHierarchy) {
				msgSolver.ReCalcScreenPos ();
			} 

			RectTransform rtg = panelLogo.transform.GetComponent<RectTransform> ();
			rtg.localScale = (isVertical) ? new Vector3 (scaleLogoV, scaleLogoV, 1f) : new Vector3 (scaleLogoH, scaleLogoH, 1f);


			//adjust left pros pnl
			pnlCtrlrGame.RevisaModoPanel();

			StartCoroutine (DoUpdateOrientation ());
		}	//if new orientation required
	}	//f:update orientacion

	// cambio de tamaño del canvas y navegacion dpad del cpit (cuando ningun pop-up la tiene)
	void Update()
	{
		// listo is set only after the intro in ReStart, so no resize or dpad handling happens
		// before that.
		if (!listo)
			return;
		UpdateOrientacion ();
		// Only one holder reads input per frame: 0 is the cpit, 1 the side menu, 2 the exit panel.
		if (dpaNavApp && dpaNavAppCtrlr == 0)
			dpaNavCpit ();
		else if (dpaNavApp && dpaNavAppCtrlr == 1)
			dpaNavPopUp (selectablesMenu, selectablesMenuType, ref ixMenu);
		else if (dpaNavApp && dpaNavAppCtrlr == 2)
			dpaNavPopUp (selectablesExit, selectablesExitType, ref ixExit);
	}

	public void EditorOrientation()
	{
		if (mccAnimOn) {	//if ending mcc animation on wait for it to end
			return;
		}
		canvasRT = cpc.GetComponent<RectTransform> ();	//siempre


		float nueW = canvasRT.sizeDelta.x;
		float nueH = canvasRT.sizeDelta.y;

		isVertical = nueH > nueW;

		Debug.Log ("EditorOrientation >> orientacion:  " + ((isVertical) ? "vertical " : " horizontal"));

	}	//f:editor orientation



	// Initial games frist start countdown 
	IEnumerator ReStart()
	{
		yield return StartCoroutine (CountDwn (false));

		listo = true; // solo recibe comando reset si esta listo
		evsys = EventSystem.current;
	}

	[ContextMenu ("Caratula")]
	public void Caratula()
	{
		StartCoroutine (CountDwn (false));
	}

	[ContextMenu ("Ir a Panel activo")]
	public void ShowPanelActivo()
	{
		UpadteActivePanels (panelActivo);
	}

	// Close all panels
	void CloseAllPanels()
	{
		for (int p = 0; p < numPanels; p++) {
			panels[p].SetActive(false);	//mantener cerrados
		}
	}	//f: close all panels

	// pausa: panel de salida (panelESC)
	public void Pause()
	{
		isPaused = true;
		panelESC.Show ();
	}

	public void DesPause()
	{
		isPaused = false;
		panelESC.Close ();
	}

	public void Quit()
	{
		Application.Quit ();
	}

	// desde la pausa: al menu de la app (en un panel que lo tenga)
	public void GoAppMenu()
	{
		DesPause ();
		// A panel without an app menu is swapped for panel 1 before the menu is shown.
		if (!panelsMenuApp [panelActivo])
			UpadteActivePanels (1);	//start
		icoAppButPanel.ShowPanel (true);
	}

	// al panel de juego; nuevoGame: crea el game del circuito/grado/circulo/nivel/game seleccionado
	public void GoGamePanel(bool nuevoGame)
	{
		UpadteActivePanels (2);	//game
		// startnewgame is consumed once, so a pending new game starts on the next visit to the
		// game panel even when nuevoGame is false.
		if (nuevoGame || startnewgame) {
			startnewgame = false;
			gamedefsCtrlr.StartGameFromCtoIx (circuitSelecc, gradoSelecc, circuloSelecc, levelSelecc, gameSelecc, newgameNumVars);
		}
	}

	public void ActiveAdvPag(int qPag)
	{
		panelsCtrlr [3].SetPagActual (qPag);
		UpadteActivePanels (3);	//adv
	}

	public void ActiveInfopag(int qPag)
	{
		panelsCtrlr [7].SetPagActual (qPag);
		UpadteActivePanels (7);	//info
	}

	public void OpenInfoOps(string codPanel)
	{
		panelInfoOps.Open (codPanel);
	}


	// question bank inic or reinic
	IEnumerator CountDwn(bool isInic)
	{
		SetIsAndroidTV();		//is android (also TV)

		lastNumPags = -99;
		lastqPags = -99;

		if(inicBlastAudio)
			StartCoroutine (playHudDelayed (blast, delayBeforeBlast));
		/*
		 * PHASE ONE - fade in image
		 */
		panelLogo.gameObject.SetActive(false);
		Color cGame = imgFondoStartGame.color;
		imgFondoStartGame.color = new Color (cGame.r, cGame.g, cGame.b, 0f);
		//set values
		telonPaneles.gameObject.SetActive(true);
		telonPrepGame.gameObject.SetActive(false);
		telonPaneles.fillAmount = 1f;
		canvasStart.gameObject.SetActive(true);
		imgPanelStart.gameObject.SetActive(true);
		imgFondoStart.fillAmount = 0f;

		RectTransform rtImgStart = imgPanelStart.GetComponent<RectTransform>();
		RectTransform rtImgFondo = imgFondoStart.GetComponent<RectTransform>();

		RectTransform rtPanelLogo = panelLogo.transform.GetComponent<RectTransform> ();
		rtPanelLogo.localScale = (isVertical) ? new Vector3 (scaleLogoV, scaleLogoV, 1f) : new Vector3 (scaleLogoH, scaleLogoH, 1f);

		rtImgStart.localScale = new Vector3 (1f, 1f, 1f);
		rtImgFondo.localEulerAngles = new Vector3 (0f, 0f, 0f);

		yield return new WaitForSeconds(0f);
		panelLogo.Start0AnimIn();
		yield return new WaitForSeconds(1.1f);
		float ts = Time.realtimeSinceStartup;

		float duration = caratulaAnimTime;

		float tend = ts + duration;
		float w = velocRotFondo;
		Color cFondo = imgFondoStart.color;
		imgFondoStart.fillAmount = 0f;
		bool quieroSalir = false;
		// realtimeSinceStartup times the intro independently of Time.timeScale, while the rotation
		// below still uses Time.deltaTime.
		while (Time.realtimeSinceStartup <= tend) {
			float timeElapsed = Time.realtimeSinceStartup - ts;
			// A key skips the intro only after the config has been read. Skipping here also skips
			// the second phase.
			if (Input.anyKey) {
				
				if (cfgLeida) {
					quieroSalir = true;
					break;
				}
			}	//if input key

			//fade in both: image and green fond.
			float factor = acFadeCircCarat.Evaluate(timeElapsed / duration) ;
			cFondo.a = factor;
			imgFondoStart.color = cFondo;
			//fade game 
			cGame.a = acFadeGameCarat.Evaluate(timeElapsed / duration) ;
			imgFondoStartGame.color = cGame;
			float tsc = acScaleGameCarat.Evaluate(timeElapsed / duration) ;
			imgFondoStartGame.rectTransform.localScale = new Vector3(tsc, tsc, tsc);

			imgFondoStart.fillAmount = factor;

			//rotate fond
			float angz = rtImgFondo.localEulerAngles.z;
			// The rotation speed grows a little each frame: with acelRotFondo 0.5 and a 0.02 s
			// frame, w rises by 1%.
			w *= 1+ (acelRotFondo * Time.deltaTime);
			float deltaz = w * Time.deltaTime;
			angz += deltaz;

			rtImgFondo.localEulerAngles = new Vector3(rtImgFondo.localEulerAngles.x, rtImgFondo.localEulerAngles.y, angz);


			yield return new WaitForEndOfFrame();
		}	//while


		// Final values are forced because the loop can end early on a key press.
		imgFondoStart.fillAmount = 1f;
		imgFondoStartGame.rectTransform.localScale = new Vector3 (1f, 1f, 1f);		//had enhance the starup logo

		/*
		 * PHASE ONE - shrink starup logo
		 */
		ts = Time.realtimeSinceStartup;
		tend = ts + duration;
		bool quieroSalir2 = false;
		while (!quieroSalir && Time.realtimeSinceStartup <= tend) {
			if (Input.anyKey) {	//KPS FAST ANIM
				if (cfgLeida) {
					quieroSalir2 = true;
					break;
				}
			}	//if input key

			float timeElapsed = Time.realtimeSinceStartup - ts;
			float factor = timeElapsed / duration ;

			float nscale = acScaleStartImg.Evaluate(factor) ;
			rtImgStart.localScale = new Vector3(nscale,nscale,1f);

			//rotate fond
			float angz = rtImgFondo.localEulerAngles.z;
			w *= 1+ (acelRotFondo * Time.deltaTime);
			float deltaz = w * Time.deltaTime;
			angz += deltaz;

			rtImgFondo.localEulerAngles = new Vector3(rtImgFondo.localEulerAngles.x, rtImgFondo.localEulerAngles.y, angz);

			yield return new WaitForEndOfFrame();
		}	//while

		// Waits for the config to load, showing the preparation curtain instead of the intro
		// meanwhile.
		while (!cfgLeida) {
			yield return new WaitForSeconds (0f);
			canvasStart.gameObject.SetActive(false);
			telonPrepGame.gameObject.SetActive(true);
		}   
		telonPrepGame.gameObject.SetActive(false);
		telonPaneles.gameObject.SetActive(false);
		canvasStart.gameObject.SetActive(false);

		// When isInic is false, only the active panel is opened and sized. The others are closed.
		if (!isInic) {
			//vars
			float nuevaH = (CpitEsVisible ()) ? CpitHmin () : CpitHmax ();
			//medidas panel
			for (int p = 0; p < numPanels; p++) {
				if (p == panelActivo) {
					panels [p].SetActive (true);
					ChkCpitIcos (p);	//activar cpits y pags indicadores
					ResizePanel (panelActivo, nuevaH, reSizePanelAnimTime, appMnuButSpriteOn, colorButtonVarOff);
				} else {
					panels [p].SetActive (false);
				}
			}
		}

		//wait
		yield return new WaitForSeconds(0f);

		// A skipped intro removes the curtain at once, without fading.
		if (!(quieroSalir || quieroSalir2)) {
			//fade out 
			yield return StartCoroutine(DoFadeOutImage(telonPaneles, panelAnimTime));
		} else {
			telonPrepGame.gameObject.SetActive(false);
		}
		telonPaneles.gameObject.SetActive(false);
		telonPrepGame.gameObject.SetActive(false);

		//set new pages point	
		panelsCtrlr[panelActivo].Ready();


		GstUpdt_PanelsTime(null);
		gstLastPanel = panelActivo;
		gstLastPanelTime = Time.time;


		//delay to not froze loading assessments
		if(inicBlastAudio)
			yield return new WaitForSeconds(delayAfterBlast);

		ChkAudioFondo ();
		//check if app is Genuine or not
		ChkEsGenuine ();

		string qUid = string.Empty;
		string qVer = string.Empty;
		string qLang = string.Empty;
		// Without a config, the message request is sent with empty uid, version and language.
		if (cfgActual != null) {
			qUid = cfgActual.uid;
			qVer = cfgActual.idVersion.ToString ();
			qLang = cfgActual.lenguaje;
		}
		StartCoroutine (DoGetAppMsg (qUid, qVer, qLang));
	}	//f countdw

	IEnumerator playHudDelayed(AudioClip audioclip, float delay){
		yield return new WaitForSeconds (delay);
		PlayAudioHud (blast);
	} // s:play hud delayed


	//no tengo ni clase ni script correspondiente; lo hago con variables
	void InicGuiPanels(){	//inicializar componentes del GUI
		
		cpitCentralRT = cpitCentral.transform.GetComponent<RectTransform> ();		

		//configuramos los botones de panel
		npanelsBut =  ((cpitButPanels != null) && (cpitButPanels.Length > 0)) ? cpitButPanels.Length : 0;

		panelsButImages = new Image[npanelsBut];
		for(int i = 0; i < npanelsBut; i++){
			//obtener botón 
			GameObject gcpitBut =  cpitButPanels[i].gameObject;
			Transform tr = gcpitBut.transform;
			//image button is the first child
			Transform trIm = tr.GetChild(0);
			Image im = trIm.GetComponent<Image>();
			panelsButImages[i] = im;
		}	//for
	}


	// load scene references to variables
	void inicSceneRefs(){

		// Everything below depends on cpc. Without it, the return leaves all these fields
		// unassigned.
		if(cpc == null){
			if (testText != null) {
				testText.text += "E ";
			}
			Debug.Log("inicSceneRefs >> no se encuentra alguna referencia");
			return;
		}

		cpitCentral = cpc.cpitCentral;

		cpitCentralMin = cpc.cpitCentralMin;
		cpitCentralMax = cpc.cpitCentralMax;
		icoApp = cpc.icoApp;
		cpitButSettOn = cpc.cpitButSettOn;
		cpitButSettOff = cpc.cpitButSettOff;
		cpitButPanels = cpc.cpitButPanels;

		pags2 = cpc.pags2;
		pags3 = cpc.pags3;
		pags4 = cpc.pags4;
		pags5 = cpc.pags5;

		uiTextFpsCounter = cpc.uiTextFpsCounter;
		labelFpsCounter = cpc.labelFpsCounter;
		colorButtonVarOff = cpc.colorButtonVarOff;

		panels = cpc.panels;
		numPanels = panels.Length;

		panelsRects = new RectTransform[numPanels];
		panelsCtrlr = new IpanelCtrlr[numPanels];
		panelsScrollCtrlr = new ScrollPanel[numPanels];
		panelsCpit = new bool[numPanels];
		panelsMenuApp = new bool[numPanels];
		panelsNumPags = new int[numPanels];

		// Every panel needs an IpanelCtrlr. Its cpit flag, menu flag and page count are read once
		// here, and ChkCpitIcos uses these cached values.
		for (int p = 0; p < numPanels; p++) {
				panelsRects [p] = panels [p].GetComponent<RectTransform> ();
				panelsCtrlr [p] = panels [p].GetComponent<IpanelCtrlr> ();
				panelsScrollCtrlr [p] = panels [p].GetComponent<ScrollPanel> ();
				panelsCpit [p] = panelsCtrlr [p].GetPanelCpit ();
				panelsMenuApp [p] = panelsCtrlr [p].GetPanelAppMenu ();
				panelsNumPags [p] = panelsCtrlr [p].GetNumPags ();
		}

		telonPaneles = cpc.telonPaneles;
		panelAppButImage = cpc.panelAppButImage;
		appMnuButSpriteOn = cpc.appMnuButSpriteOn;
		panelESC = cpc.panelESC;


		if (testText != null ) {
			testText.text += "OK ";
		}



	}	//f:inic refs


	public void ResetPanelDp(){
		panelsCtrlr[panelActivo].ResetDp();
	}	//

	public void SelectDpPanelSelect(int codSelect)
	{
		StartCoroutine(WaitAndDpPanelSelect(codSelect));
	}	// f
		
	IEnumerator WaitAndDpPanelSelect(int pstart)
	{
		yield return new WaitForSeconds(0f);
		panelsCtrlr[panelActivo].EnterDpa(pstart);
	}	//i


	public void ResetDp()
	{
		panelPistasHelp.Close ();
		panelPistasOpHelp.Close ();
	}	//reset dp


	/// <summary>
	/// pstart below 0 only releases the dpad. 0 enters the panel with EnterDpa(0), and any value of
	/// 1 or more with EnterDpa(1).
	/// </summary>
	void CancelNavApp(int pstart = -1)		//-1 = no fija start, 0 cpit, 1 first button, other just enter panel from start
	{
		dpaNavApp = false;
		dpaNavAppCtrlr = 0;	//ya no busco indice inicial
		if (pstart >= 0) {
			panelsCtrlr [panelActivo].EnterDpa((pstart >= 1) ? 1 : 0);	//fija selcicon... comportamieto como desde mando

		}	//if estart <> -1
	}	//f:cancel dpa indice desde la app

	void CancelNavCpit(int pstart = -1)
	{
		StartCoroutine (WaitAndCancelDpa (pstart));
	}	// f

	IEnumerator WaitAndCancelDpa(int pstart)
	{
		yield return new WaitForSeconds(0f);
		CancelNavApp (pstart);
		//start = 0 bot cpit, 1 button start	-1 =false  >  return with current values already fixed
	}	// f

	public void PrepNavCpit(int pstart = 0)		//start 0 default = cpit  // -1 noi valido porque no tiene no controlador  , 1 start topanel first visible button
	{
		CloseDpPopUps ();

		dpaNavApp = true;

		if (CpitEsVisible ()) {
			StartNavCpit (pstart);
		} else {
			StartCoroutine (WaitShowCpitCentral (pstart));
		}

	}	//prepnavcpit

	void CloseDpPopUps()	//los pop-ups que tienen el dpad lo sueltan antes de tomarlo
	{
		if (pnlInfoOps.gameObject.activeInHierarchy) {
			pnlInfoOps.Close ();
		}
		if (wrecover.gameObject.activeInHierarchy) {
			wrecover.Close ();
		}
	}	//f

	void StartNavCpit(int pstart = 0)
	{
		dpaNavApp = true;
		dpaNavAppCtrlr = 0;

		// pstart 1 starts at ixStart1 (first panel button). Any other value starts at ixStart0
		// (cpit button).
		ixStart = (pstart == 1) ? ixStart1 : ixStart0;	//bot cpit or first button from panel

		int tot = (selectablesCpit != null) ? selectablesCpit.Length : 0;
		// Selection only happens in dpad mode and with a valid index. Otherwise only the index is
		// stored.
		if (ixStart >= 0 && ixStart < tot) {
			if (modeDpad) {
				StartCoroutine (WaitAndSelect(ixStart));
			}
		}
	}	//f:pregarati nav cpit 

	/// <summary>
	/// The cpit slide and the panel resize start together. Navigation starts only when the resize
	/// coroutine has finished.
	/// </summary>
	IEnumerator WaitShowCpitCentral(int pstart = 0)
	{
		dpaNavApp = true;

		StartCoroutine (MoveVerticalRT (cpitCentralRT, CpitCentralMax () ));

		float nuevaH = CpitHmin() ;

		yield return StartCoroutine (
			DoResizePanel (panelActivo, nuevaH, reSizePanelAnimTime, appMnuButSpriteOn, colorButtonVarOff));				//anim
			

		StartNavCpit (pstart);
	}	//f:i show cpit center

	//FAV alternar tiempos de espera por si modifican 
	IEnumerator WaitAndSelect(int ixSel)
	{
		
		yield return new WaitForSeconds(0f);
		if (modeDpad)
			selectablesCpit [ixSel].Select ();
	}	//FAV  s

	#region ' Nav dpad ---------------------------


	//retorna indice de teclas:   1 = left, 2 = right, 3 = up, 4 = down, 5 enter (negativo si activa el modo dpad)
	//                            99 = val no valido. PAsar por alto. En transicion de tecla pulsada a no pusada.
	//							  0 comando teclado para mostrar controles
	public int DpaInput()
	{
		// Input.anyKey is also true for mouse buttons. Releasing every key and button clears the
		// latch, so each fresh press gives exactly one code and holding it gives 99 until release.
		if (!Input.anyKey) { 
			//ningun tecla: retornar tecla pulsar == no tecla
			psenterDn = false;	//ko
			return 99;
		} //if no key
		  //hay tecla
		if (allowRepit && psenterDn) {	//on counting
			if (Time.realtimeSinceStartup > psTimmerStart + psenterDelay) {
				psenterDn = false;	//init
			}	//if time
		}	//if esperar o no TECLA PULSADA ANTES

		if (psenterDn) {	//key pressed BEFORE
			return 99;
		}

		if(Input.GetKey(KeyCode.Escape) ){	//key ESC SOLO 
			psenterDn = true;	//control
			return 0;
		}else if (Input.GetKey (KeyCode.JoystickButton0) || Input.GetKey (KeyCode.Joystick1Button0) 
			|| Input.GetKey (KeyCode.Joystick2Button0) || Input.GetKey (KeyCode.Joystick3Button0) 
			|| Input.GetKey (KeyCode.Joystick4Button0) || Input.GetKey (KeyCode.Joystick5Button0) 
			|| Input.GetKey (KeyCode.Joystick6Button0) || Input.GetKey (KeyCode.Joystick7Button0)
			|| Input.GetKey (KeyCode.Joystick8Button0)) {
			psenterDn = true;	//control
			psTimmerStart = Time.realtimeSinceStartup;
			// The first press while not in dpad mode switches modeDpad on and returns the code
			// negated. Callers drop the sign, so that press still acts.
			if (modeDpad)
				return +5;
			else {
				modeDpad = true;
				return -5;
			}
		}

		// Mouse buttons return 99 without latching, so a click never reaches the catch-all enter
		// branch below.
		if (Input.GetMouseButton (0) || Input.GetMouseButton (1) || Input.GetMouseButton (2)
			|| Input.GetMouseButton (3) || Input.GetMouseButton (4) || Input.GetMouseButton (5) || Input.GetMouseButton (6)) {	//key 0
			return 99;				
		}
		if (Input.GetKey (KeyCode.LeftArrow)) {	//left
			psenterDn = true;	//control
			psTimmerStart = Time.realtimeSinceStartup;
			if (modeDpad)
				return 1;
			else {
				modeDpad = true;
				return -1;
			}
		} else if (Input.GetKey (KeyCode.RightArrow)) {	//right
			psenterDn = true;	//control
			psTimmerStart = Time.realtimeSinceStartup;
			if (modeDpad)
				return 2;
			else {
				modeDpad = true;
				return -2;
			}
		} else if (Input.GetKey (KeyCode.UpArrow)) {	//up
			psenterDn = true;	//control
			psTimmerStart = Time.realtimeSinceStartup;
			if (modeDpad)
				return 3;
			else {
				modeDpad = true;
				return -3;
			}
		} else if (Input.GetKey (KeyCode.DownArrow)) {	//down
			psenterDn = true;	//control
			psTimmerStart = Time.realtimeSinceStartup;
			if (modeDpad)
				return 4;
			else {
				modeDpad = true;
				return -4;
			}
		} else if (Input.GetKey (KeyCode.Return)) {	//enter
			psenterDn = true;	//control
			psTimmerStart = Time.realtimeSinceStartup;
			if (modeDpad)
				return 5;
			else {
				modeDpad = true;
				return -5;
			}
		} else if (
			Input.GetKey (KeyCode.Keypad0) || Input.GetKey (KeyCode.Keypad1) || Input.GetKey (KeyCode.Keypad2)
			|| Input.GetKey (KeyCode.Space) || Input.GetKey (KeyCode.LeftAlt) || Input.GetKey (KeyCode.Tab)
			|| Input.GetKey (KeyCode.P) || Input.GetKey (KeyCode.Z) || Input.GetKey (KeyCode.X) 
			|| Input.GetKey (KeyCode.C)
		) 
		{	
			//tecla modificadora, puede pasar por alto no reseteo dp
			return 99;
		}

		// Any other held key that is not a mouse button or one of the ignored keys above counts as
		// enter. psenterDn is always false here, because a true value returned at the check above,
		// so this branch always fires when reached.
		if (!psenterDn) {
			//ninguna antes - resetear por enter
			psenterDn = true;					//pulsada
			psTimmerStart = Time.realtimeSinceStartup;		//marca de tiempo
			if (modeDpad)
				return 5;
			else {
				modeDpad = true;
				return -5;
			}
		}	//if not key down before

		return 99;
	}	// f: Input DPA

	//retorna 1 = left, 2 = right, 3 = up, 4 = down, 5 enter (negativo si activa el modo dpad)
	public int DpaInputOLD()
	{
		//marca controlador ok
		if(Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.Joystick1Button0) || 
			Input.GetKeyDown(KeyCode.Joystick2Button0) || Input.GetKeyDown(KeyCode.Joystick3Button0) ||
			Input.GetKeyDown(KeyCode.Joystick4Button0) || Input.GetKeyDown(KeyCode.Joystick5Button0) ||
			Input.GetKeyDown(KeyCode.Joystick6Button0) || Input.GetKeyDown(KeyCode.Joystick7Button0) ||
			Input.GetKeyDown(KeyCode.Joystick8Button0))
		{
			if (modeDpad)
				return +5;
			else {
				modeDpad = true;
				return -5;
			}
		}

		if (!Input.anyKey) { return 99;} //nada relevante

		// This older reader uses key-down events without the hold latch, and also takes
		// RightControl as ESC.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.RightControl) )	//key ESC
		{
			return 0;
		}


		if (Input.GetKeyDown(KeyCode.LeftArrow)  )	//left
		{
			if (modeDpad)
				return 1;
			else {
				modeDpad = true;
				return -1;
			}
		} else if (Input.GetKeyDown(KeyCode.RightArrow))	//right
		{
			if (modeDpad)
				return 2;
			else {
				modeDpad = true;
				return -2;
			}
		} else if (Input.GetKeyDown(KeyCode.UpArrow) ) {	//up
			if (modeDpad)
				return 3;
			else {
				modeDpad = true;
				return -3;
			}
		} else if (Input.GetKeyDown(KeyCode.DownArrow)) {	//down
			if (modeDpad)
				return 4;
			else {
				modeDpad = true;
				return -4;
			}
		} else if (Input.GetKeyDown(KeyCode.Return)) {
			if (modeDpad)
				return 5;
			else {
				modeDpad = true;
				return -5;
			}
		}

		//nada
		return 99;
	}	// f: Input DPA

	#endregion // ==============================================
	#region con dpad navegar -------------------

	void dpaNavCpit()
	{
		int ikey = DpaInput();
		if (ikey == 99)
			return;

		// The sign only marks the press that turned dpad mode on. The key itself is handled the
		// same way.
		if (ikey < 0)
			ikey = -ikey;		//cambio de signo

		if (ikey == 0) {	//salir: mostrar control
			PlayAudioHud (click);
			// ESC on a panel without an app menu pauses. With the cpit hidden, it brings the cpit
			// up first. Otherwise it opens the app menu.
			if (!panelsMenuApp [panelActivo]) {
				Pause ();
				return;
			}
			if (!CpitEsVisible ()) {
				PrepNavCpit (pstart: 0);
				return;
			}
			icoAppButPanel.ShowPanel (true);
			return;				
		}
		if (modeDpad == false)
			modeDpad = true;

		int numSel = (selectablesCpit != null) ? selectablesCpit.Length : 0;
		if (numSel == 0) 
			return; //no hay controles


		// Keeps ixStart valid if the selectables array changed since it was set.
		if (ixStart < 0 || ixStart >= numSel) {
			ixStart = ixStart0;
		}

		// Up or down leaves the cpit. An index past 1 enters the panel at its first button (1),
		// otherwise at its cpit entry (0). The hand-over runs one frame later.
		if (ikey == 3 || ikey == 4) {	//exit  por eje X >>  page panel
			
			PlayAudioHud (click);
			CancelNavCpit (pstart: (ixStart > 1 ) ? 1 : 0);	//start bot cpit or first but panel
			return;
		}	//if exit by X



		if (ikey == 1) {	//izda
			PlayAudioHud (click);
			int numDps = (selectablesCpit != null) ? selectablesCpit.Length : 0;
			// Wraps around: with 4 items, left from 0 goes to 3, and right from 3 goes to 0.
			if (ixStart <= 0)
				ixStart = numDps - 1;
			else
				ixStart--;
			if (ixStart >= 0 && ixStart < numDps)
				if (modeDpad) {
					selectablesCpit [ixStart].Select ();
				}
		} else if (ikey == 2) {	//dcha
			PlayAudioHud (click);
			int numDps = (selectablesCpit != null) ? selectablesCpit.Length : 0;
			if (ixStart >= numDps-1)
				ixStart = 0;
			else
				ixStart++;
			if (ixStart >= 0 && ixStart < numDps)
				if (modeDpad) {
					selectablesCpit [ixStart].Select ();
				}
		} else if (ikey == 5) {	//OK
			PlayAudioHud (click);
			// With nothing selected (for example after the mouse left an item), enter only
			// reselects the current item. Enter executes only when the current item is already
			// selected, so the first press selects and the second runs it.
			if (EventSystem.current.currentSelectedGameObject == null ) {	//if the cusor is hover the items on mouse exit or reset in panel hover down = null
				if (ixStart < 0 || ixStart >= numSel) {
					ixStart = ixStart0;
				}
				if (modeDpad) {
					selectablesCpit [ixStart].Select ();
				}
			} else if (EventSystem.current.currentSelectedGameObject == selectablesCpit [ixStart].gameObject) {
				//si es el activo ejecutarlo, si no es el activo seleccionar el activo
				if (ixStart >= 0 && ixStart < numSel) {
					if (selectablesCpitType [ixStart] == "but") {
						// ixStart is saved around ResetDp so the submit below targets the item
						// chosen here.
						int ips = ixStart;
						ResetDp ();	//panel restore index dp to first
						ixStart = ips;
						ExecuteEvents.Execute (selectablesCpit [ixStart].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
					}
					if (selectablesCpitType [ixStart] == "xbut") {
						int ips = ixStart;
						ResetDp ();	//panel restore index dp to first
						ixStart = ips;
						// An "xbut" also resets the panel's own dpad index and then gives up cpit
						// navigation with pstart -1, so the panel is not entered.
						panelsCtrlr[panelActivo].ResetDp();	//ixdpaEnter = 0
						ExecuteEvents.Execute (selectablesCpit [ixStart].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
						CancelNavCpit ();	//cancel
					}
				}
			} else {
				Debug.Log(" return  en selectable que no es el activo");
				if (ixStart >= 0 && ixStart < numSel)
					if (modeDpad) {
						selectablesCpit [ixStart].Select ();
					}
			}	//if empty selec
		}	//if ikey
	}	//f:navegar

	// navegar los botones del pop-up que tiene el dpad: 1 menu lateral, 2 panel de salida (pausa)
	void dpaNavPopUp(Selectable[] sels, string[] tipos, ref int ix)
	{
		int ikey = DpaInput();
		if (ikey == 99)
			return;

		if (ikey < 0)
			ikey = -ikey;		//cambio de signo

		if (ikey == 0) {	//salir: cerrar el pop-up
			if (dpaNavAppCtrlr == 1)
				icoAppButPanel.CloseWithAudio ();
			else
				panelESC.DesPause ();
			return;
		}

		int numSel = (sels != null) ? sels.Length : 0;
		if (numSel == 0)
			return; //no hay controles
		if (ix < 0 || ix >= numSel)
			ix = 0;

		if (ikey == 1 || ikey == 3) {	//izda o arriba
			PlayAudioHud (click);
			// Wraps around: with 3 entries, left or up from 0 goes to 2.
			ix = (ix <= 0) ? numSel - 1 : ix - 1;
			sels [ix].Select ();
		} else if (ikey == 2 || ikey == 4) {	//dcha o abajo
			PlayAudioHud (click);
			ix = (ix >= numSel - 1) ? 0 : ix + 1;
			sels [ix].Select ();
		} else if (ikey == 5) {	//OK: ejecutar el activo, si no es el activo seleccionar el activo
			PlayAudioHud (click);
			// A "but" entry runs only if it is already the selected object. Otherwise, or for
			// other types, enter just selects it.
			if (EventSystem.current.currentSelectedGameObject == sels [ix].gameObject && tipos [ix] == "but")
				ExecuteEvents.Execute (sels [ix].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
			else
				sels [ix].Select ();
		}
	}	//f:navegar pop-up

	void PrepNavMenuLat(int pstart = 0)		//start 0 default = cpit  // -1 puede ser bot derecha = shop
	{
		StartCoroutine (WaitPrepMenuLat ());
	}	//prepnavcpit

	IEnumerator WaitPrepMenuLat()
	{
		CloseDpPopUps ();
		dpaNavApp = true;
		yield return new WaitForSeconds(0f);
		// Set again after the one-frame wait. A CancelNavCpit queued in the same frame runs its
		// own one-frame wait and clears dpaNavApp, so setting it before the yield alone could be
		// undone.
		dpaNavApp = true;	//tambien tras un CancelNavCpit del mismo frame
		dpaNavAppCtrlr = 1;	//el menu lateral tiene el dpad
		ixMenu = ixMenuInic;
		int tot = (selectablesMenu != null) ? selectablesMenu.Length : 0;
		if (modeDpad && ixMenu >= 0 && ixMenu < tot)
			selectablesMenu [ixMenu].Select ();
	}	//i

	// el menu lateral toma o devuelve el dpad
	public void ExternalMenuLat(bool open)
	{
		if (open) {
			PrepNavMenuLat ();
		} else {
			ixMenu = ixMenuExit;
			// The dpad is released only if the side menu held it. If the exit panel holds it (2),
			// navigation is left alone.
			if (dpaNavAppCtrlr == 1)
				dpaNavAppCtrlr = 0;
			if (dpaNavAppCtrlr == 0)	//no hay otro pop-up con el dpad
				CancelNavCpit ();
		}
	}	//f

	// el panel de salida (pausa) toma o devuelve el dpad
	public void ExternalExit(bool entering)
	{
		if (entering) {
			CloseDpPopUps ();
			dpaNavApp = true;
			ixExit = ixExitInic;
			StartCoroutine (WaitAndSelectExit ());
		} else {
			ixExit = ixExitExit;
			// Same rule as the side menu: release only when the exit panel was the holder.
			if (dpaNavAppCtrlr == 2)
				dpaNavAppCtrlr = 0;
			if (dpaNavAppCtrlr == 0)
				CancelNavCpit ();
		}
	}	//f

	public void ExternalExitSelectBut(string qSelectableName)
	{
		int ls = (selectablesExit != null) ? selectablesExit.Length : 0;
		for (int i = 0; i < ls; i++) {
			// Matches on the GameObject name, and the first match wins. With no match, ixExit
			// keeps its value.
			if (selectablesExit [i].name == qSelectableName) {
				ixExit = i;
				if (modeDpad)
					selectablesExit [ixExit].Select ();
				break;
			}
		}
	}	//f

	IEnumerator WaitAndSelectExit()
	{
		yield return new WaitForSeconds(0f);
		dpaNavApp = true;	//tambien tras un CancelNavCpit del mismo frame
		// The holder is set after the yield so that a CancelNavCpit from the same frame does not
		// reset it to 0.
		dpaNavAppCtrlr = 2;	//el panel de salida tiene el dpad
		int tot = (selectablesExit != null) ? selectablesExit.Length : 0;
		if (modeDpad && ixExit >= 0 && ixExit < tot)
			selectablesExit [ixExit].Select ();
	}	//i


	#endregion




}   //cs:main
