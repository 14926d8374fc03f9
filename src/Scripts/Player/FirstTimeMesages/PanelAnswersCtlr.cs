/*
 * Runs the answer panel's ad and golden-reward flow, maps grid indexes to answer variables, and
 * holds the coroutines that animate its images. WatchVideoReward checks that the "rewardedVideo"
 * placement is ready, pauses audio and shows the ad. VideoRewardCallback then either grants
 * goldens and refreshes the golden button, closes the panel, or shows the failure state.
 * GetShowVideo gates the separate "video" placement with per-session counts and time spacing. The
 * spacing uses lastTimeVR, which the reward callback stamps. The animation coroutines step through
 * Time.time or Time.realtimeSinceStartup and expect to be started with StartCoroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public partial class PanelAnswerCtrlr : Ireciver {

	/// <summary>
	/// Waiting state: the watch button and its label are off, and only the wait text and wait image
	/// are visible.
	/// </summary>
	void IsNotReadyAdvRecived(){
		btWatchVideoReward.enabled = false;
		txWatchWait.enabled = true;
		txWatchVideoReward.enabled = false;
		txNoVideoReward.enabled = false;
		
		imWatchWait.gameObject.SetActive(true);
	}


	/// <summary>
	/// Failure state: the button, its label and the wait indicator are hidden, and only the
	/// no-video text shows. VideoRewardCallback calls this on ShowResult.Failed, so the panel stays
	/// open.
	/// </summary>
	void IsFailAdvRecived(){
		btWatchVideoReward.enabled = false;
		txWatchWait.enabled = false;
		txWatchVideoReward.enabled = false;
		txNoVideoReward.enabled = true;
		
		imWatchWait.gameObject.SetActive(false);
	}


	/// <summary>
	/// Refreshes the golden controls from player.GoldenAvailables. With 3 available, the use button
	/// and its label are on, the count reads "3" and the no-goldens backdrop is hidden. With 0, the
	/// reverse holds, so exactly one of the two labels is enabled.
	/// </summary>
	public void UpdtVrGoldensButton(){
		int gldAvail = GetGoldenAvailables();
		btUseGolden.enabled = gldAvail > 0;
		txBtUseGolden.enabled = gldAvail > 0;
		txBtNoGolden.enabled = gldAvail <= 0;
		txNumGolden.text = gldAvail.ToString();
		goPanelVrFondoNoGoldens.SetActive(gldAvail <= 0);
	}


	/// <summary>
	/// Does nothing unless "rewardedVideo" is ready. Audio is paused before the ad, and
	/// VideoRewardCallback unpauses it after any result.
	/// </summary>
	public void WatchVideoReward(){
		if (Advertisement.IsReady("rewardedVideo")) {
			player.PauseAudio(true);
			// Recorded before the result is known; the callback later records "nVROk", "nVRCancel"
			// or "nVRErr".
			player.GstUpdt_Incr("nVRShown", null);
			ShowOptions options = new ShowOptions { resultCallback = VideoRewardCallback };
			Advertisement.Show("rewardedVideo", options);
		}
	}

	/// <summary>
	/// Stops the coroutine held in coShowVideoVr, if any, and clears the field so later checks see
	/// none running. It then closes the panel and hands selection back to sSelectablePpal.
	/// </summary>
	public void CancelVideoReward(){
		if (coShowVideoVr != null) {
			StopCoroutine(coShowVideoVr);
			coShowVideoVr = null;
		}
		CloseVideoReward();
		panelGameCtrlr.ExternalSelectBut(sSelectablePpal);
	}

	/// <summary>
	/// The reward panel is closed before player.ActiveAdvPag opens page qPag.
	/// </summary>
	public void btGotoAdvPagFromReward(int qPag){
		CloseVideoReward();
		player.ActiveAdvPag(qPag);
	}

	/// <summary>
	/// Only a negative player.GetGolden() takes the refusal path with the queNo sound; zero passes
	/// the check. On use, dimeoksActual drops by one but never below zero, so 0 stays 0.
	/// ChkEstadoComodines then re-evaluates state before the panel closes.
	/// </summary>
	public void UseGoldenReward(){
		if (player.GetGolden() < 0) {
			player.PlayAudioHud(player.queNo);
			return;
		}
		player.GstUpdt_Incr("nComodGolden", null);
		if (dimeoksActual > 0) dimeoksActual--;
		ChkEstadoComodines();
		CloseVideoReward();
	}

	/// <summary>
	/// Grants the amount N from player.GetNextVgolds. It shows "+ N" on the go1Golden badge, plays
	/// aclip1Golden, adds N under "tGoldens" and adds N to cfgActual.lastGoldensSync. It also
	/// passes N to iap.GetPromo1Golden. VideoCallback uses this version.
	/// </summary>
	public void GetPromo1Golden(){
		int gldAvail = player.GetNextVgolds();
		tx1Golden.text = "+ "+gldAvail;
		go1Golden.SetActive(true);
		player.PlayAudioHud(aclip1Golden);
		player.GstUpdt_Suma("tGoldens",gldAvail,null);
		player.cfgActual.lastGoldensSync += (int)gldAvail;
		
		iap.GetPromo1Golden(gldAvail);
	}

	/// <summary>
	/// Same bookkeeping as GetPromo1Golden, but the badge is tx1GoldenVr/go1GoldenVr on the reward
	/// panel. Keep the two methods in step when changing either.
	/// </summary>
	public void GetPromo1GoldenVr(){
		int gldAvail = player.GetNextVgolds();
		tx1GoldenVr.text = "+ "+gldAvail;
		go1GoldenVr.SetActive(true);
		player.PlayAudioHud(aclip1Golden);
		player.GstUpdt_Suma("tGoldens",gldAvail,null);
		player.cfgActual.lastGoldensSync += (int)gldAvail;
		
		iap.GetPromo1Golden(gldAvail);

	}
	/// <summary>
	/// On Finished, sessionVRs and lastTimeVR are updated first; GetShowVideo reads both for
	/// throttling. The grant then runs, and the button refresh shows the new count. Skipped closes
	/// the panel with no reward. Failed keeps the panel open in the failure state. Any other result
	/// only unpauses audio.
	/// </summary>
	public void VideoRewardCallback(ShowResult result){
		if (result == ShowResult.Finished) {
			player.GstUpdt_Incr("nVROk", null);
			player.sessionVRs++;
			player.lastTimeVR = Time.realtimeSinceStartup;
			GetPromo1GoldenVr();
			UpdtVrGoldensButton();
		} else if (result == ShowResult.Skipped) {
			player.GstUpdt_Incr("nVRCancel", null);
			CloseVideoReward();
		} else if (result == ShowResult.Failed) {
			player.GstUpdt_Incr("nVRErr", null);
			IsFailAdvRecived();
		}
		player.PauseAudio(false);
	}


	/// <summary>
	/// Result handler for the "video" placement whose readiness GetShowVideo checks. Only Finished
	/// grants goldens; each listed result is counted and logged, and audio is unpaused in every
	/// case.
	/// </summary>
	public void VideoCallback(ShowResult result)
	{
		if(result == ShowResult.Finished)
		{
			GetPromo1Golden();
			player.GstUpdt_Incr("nVideoOk");
			Debug.Log("Video Callback: finished");
		}
		else if(result == ShowResult.Skipped)
		{
			player.GstUpdt_Incr("nVideoCancel");
			Debug.Log("Video Callback: Skipped");
		}
		else if(result == ShowResult.Failed)
		{
			player.GstUpdt_Incr("nVideoErr");
			Debug.Log("Video Callback: Failed");
		}
		player.PauseAudio(false);
	}


	/// <summary>
	/// False for EsPro or EsAnotation players, true for everyone else.
	/// </summary>
	bool CanVideoReward(){
		if(player.EsPro || player.EsAnotation)return false;
		return true;
	}


	/// <summary>
	/// Same readiness test WatchVideoReward repeats before showing.
	/// </summary>
	bool GetAdvAvailable(){
		
		return Advertisement.IsReady("rewardedVideo");
		
	}

	bool GetVideoAdvAvailable(){
		
		return Advertisement.IsReady("video");
		
	}

	/// <summary>
	/// Decides whether a "video" ad may show now. player.EsTimeToSave is called first on every
	/// path. The answer is then false for EsPro/EsAnotation players, when session limits are
	/// exceeded, or when msBetweenV has not elapsed since both the last plain and the last rewarded
	/// video.
	/// </summary>
	bool GetShowVideo(){
		player.EsTimeToSave();
		if(player.EsPro || player.EsAnotation)return false;

		// Example with sessionVRToSkipVs = 2: sessionVRs = 3 blocks, and sessionVs above 10 (2*5)
		// blocks.
		if(player.sessionVRs>player.sessionVRToSkipVs)return false;

		if(player.sessionVs>player.sessionVRToSkipVs*5)return false;

		// Real time, matching how VideoRewardCallback stamps lastTimeVR. Example: lastTimeV = 100,
		// msBetweenV = 60, now = 150; 150 < 160, so the method returns false.
		float timeN = Time.realtimeSinceStartup;	
		float llastVideo = player.lastTimeV + player.msBetweenV;
		float llastVideoReward = player.lastTimeVR + player.msBetweenV;

		if(timeN<llastVideo)return false;
		if(timeN<llastVideoReward)return false;

		// Counted only after every limit passes, even if the placement then turns out not to be
		// ready.
		player.GstUpdt_Incr("nVideoOcasiones");

		return GetVideoAdvAvailable();
		
	}

	/// <summary>
	/// Each ColorMarco method sets the grouping mode that indiceToVar and VarToColor read, then
	/// redraws the frames via SetSpritesMarco.
	/// </summary>
	public void ColorMarcoNone(){
		tipoAnswrColRow = TipoAnswers.all;
		SetSpritesMarco();
	}
	public void ColorMarcoRows(){
		tipoAnswrColRow = TipoAnswers.xRrows;
		SetSpritesMarco();
	}
	public void ColorMarcoCols(){
		tipoAnswrColRow = TipoAnswers.xCols;
		SetSpritesMarco();
	}

	/// <summary>
	/// Cycles 1, 2, 3, 1…; any value of 3 or more resets to 1.
	/// </summary>
	public void IncrementRows(){
		if(rowsAnswrs<3){
			rowsAnswrs ++;
		}else{
			rowsAnswrs = 1;
		}
	}

	/// <summary>
	/// Cycles 1 through 6, then back to 1; indiceToRow and indiceToCol divide by this value, so it
	/// must not be 0.
	/// </summary>
	public void IncrementCols(){
		if(colsAnswrs<6){
			colsAnswrs ++;
		}else{
			colsAnswrs = 1;
		}
	}


	/// <summary>
	/// True only when the variable referenced by gameslvs[ixSlv].refToVar is varActual.
	/// </summary>
	public bool IsSlvVarOk(int ixSlv,int qValor){
		int qVar = pgCtrlr.gamedef.gameslvs[ixSlv].refToVar;
		if(qVar!=varActual)return false;
		return true;
	}

	/// <summary>
	/// Scans the first numVars entries of gamevars and ignores types other than doble and ent.
	/// Example: [ent, doble] returns true, while [ent, ent] returns false.
	/// </summary>
	bool HayMixDobles(GameDef gamedef){
		bool hayEnt = false;
		bool hayDoble = false;

		for(int i=0;i<gamedef.numVars;i++){

			if(gamedef.gamevars[i].tipoVar==TipoVar.doble){
				hayDoble = true;
			}else if(gamedef.gamevars[i].tipoVar==TipoVar.ent){
				hayEnt = true;
			}

		}

		if(hayEnt && hayDoble)return true;
		return false;

	}

	/// <summary>
	/// All mode maps every index to variable 0; xRrows uses the row, and any other mode uses the
	/// column.
	/// </summary>
	public int indiceToVar(int qIx){
		if(tipoAnswrColRow ==TipoAnswers.all)return 0;
		if(tipoAnswrColRow ==TipoAnswers.xRrows)return indiceToRow( qIx);
		return indiceToCol( qIx);
	}

	/// <summary>
	/// qIx/colsAnswrs is already integer division, so FloorToInt receives a truncated int. With 4
	/// columns, index 9 gives row 2.
	/// </summary>
	public int indiceToRow(int qIx){
		return Mathf.FloorToInt(qIx/colsAnswrs);
	}

	/// <summary>
	/// Column is the remainder after removing full rows. With 4 columns, index 9 gives 9 - 2*4 = 1.
	/// </summary>
	public int indiceToCol(int qIx){
		int row = Mathf.FloorToInt(qIx/colsAnswrs);
		return qIx - row*colsAnswrs;
	}

	/// <summary>
	/// colorMarcos needs an entry for every row or column index in use; all mode reads only entry
	/// 0.
	/// </summary>
	Color VarToColor(int ix){
		if(tipoAnswrColRow ==TipoAnswers.all)return colorMarcos[0];
		if(tipoAnswrColRow ==TipoAnswers.xRrows)return colorMarcos[indiceToRow(ix)];
		return colorMarcos[indiceToCol(ix)];
	}

	public int GetAnswerSelect(){
		return answerSelect;
	}

	/// <summary>
	/// Reads the text between the first "(" and the next ")", so "Answer (12)" yields 12. Each
	/// character adds its code minus 48 ('0'): "12" gives 0*10+1 = 1, then 1*10+2 = 12. Returns -1
	/// if either bracket is missing; "()" yields 0.
	/// </summary>
	int nameToRefAnswer(string s){
		int ixIni = s.IndexOf("(");
		int ixFin = -1;
		if(ixIni>=0){
			ixFin = s.IndexOf(")",ixIni+1);
		}
		if(ixIni>=0 && ixFin>=0){
			string sNum = s.Substring(ixIni+1,ixFin-ixIni-1);
			int numero = 0;
			for(int i=0;i<sNum.Length;i++){
				char c = sNum[i];				
				numero = 10*numero + ((int)c-48);
			}
			return numero;
		}
		return -1;
	}



	int GetGoldenAvailables(){
		return player.GoldenAvailables;
	}

	/// <summary>
	/// Two-phase pulse lasting 2*timeToFill in total. answSelectRect is hidden for the whole run. A
	/// negative startScale keeps the image's current x scale, and a negative toScale becomes 1.
	/// Phase one eases from startScale up to maxScale; phase two eases from maxScale down to
	/// toScale.
	/// </summary>
	IEnumerator DoReScaleImageNoSelect(Image img, float timeToFill,float maxScale,float startScale = 1f,float toScale = 1f){

		answSelectRect.gameObject.SetActive(false);

		RectTransform rectSimbolo = img.GetComponent<RectTransform>();
		

		if(startScale<0){
			startScale = rectSimbolo.localScale.x;
		}else{
			rectSimbolo.localScale = new Vector3(startScale,startScale,startScale);
		}

		if(toScale<0){
			toScale = 1;
		}
		
	
		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time

		float factor = 0;
			
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			// sin(t·π/2) rises 0→1 with ease-out. With start 1 and max 1.5, t = 0.5 gives sin(π/4)
			// ≈ 0.707, so the scale is ≈ 1.354.
			factor = Mathf.Lerp(startScale,maxScale, Mathf.Sin(t*Mathf.PI*0.5f));
			rectSimbolo.localScale = new Vector3(factor,factor,factor);
			yield return new WaitForEndOfFrame();
		}

		starttime = Time.time;
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			// cos(t·π/2) falls 1→0, so this Lerp moves from maxScale toward toScale.
			factor = Mathf.Lerp(toScale,maxScale, Mathf.Cos(t*Mathf.PI*0.5f));
			rectSimbolo.localScale = new Vector3(factor,factor,factor);
			yield return new WaitForEndOfFrame();
		}

		// make sure to finish in exact correct scale
		rectSimbolo.localScale = new Vector3(toScale,toScale,toScale);
		// Re-enabled only here, when the coroutine runs to its end.
		answSelectRect.gameObject.SetActive(true);
		
	}


	/// <summary>
	/// Same two-phase pulse as DoReScaleImageNoSelect, without touching answSelectRect.
	/// </summary>
	IEnumerator DoReScaleImage(Image img, float timeToFill,float maxScale,float startScale = 1f,float toScale = 1f){

		RectTransform rectSimbolo = img.GetComponent<RectTransform>();
		
		if(startScale<0){
			startScale = rectSimbolo.localScale.x;
		}else{
			rectSimbolo.localScale = new Vector3(startScale,startScale,startScale);
		}

		if(toScale<0){
			toScale = 1;
		}
		
		
		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time

		float factor = 0;
			
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = Mathf.Lerp(startScale,maxScale, Mathf.Sin(t*Mathf.PI*0.5f));
			rectSimbolo.localScale = new Vector3(factor,factor,factor);
			yield return new WaitForEndOfFrame();
		}

		starttime = Time.time;
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = Mathf.Lerp(toScale,maxScale, Mathf.Cos(t*Mathf.PI*0.5f));
			rectSimbolo.localScale = new Vector3(factor,factor,factor);
			yield return new WaitForEndOfFrame();
		}

		// make sure to finish in exact correct scale
		rectSimbolo.localScale = new Vector3(toScale,toScale,toScale);
		
	}



	/// <summary>
	/// Pulse that swaps in sprite sp and colour col2 at the peak, between the grow and shrink
	/// phases.
	/// </summary>
	IEnumerator DoReScaleImageFromTo(Image img, Sprite sp,Color col2, float timeToFill,float maxScale,float startScale,float toScale){

		RectTransform rectSimbolo = img.GetComponent<RectTransform>();
		
		if(startScale<0){
			startScale = rectSimbolo.localScale.x;
		}else{
			rectSimbolo.localScale = new Vector3(startScale,startScale,startScale);
		}
		
		if(toScale<0){
			toScale = 1;
		}
		
		
		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time
		
		float factor = 0;
		
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = Mathf.Lerp(startScale,maxScale, Mathf.Sin(t*Mathf.PI*0.5f));
			rectSimbolo.localScale = new Vector3(factor,factor,factor);
			yield return new WaitForEndOfFrame();
		}

		img.sprite = sp;
		img.color = col2;
		
		starttime = Time.time;
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = Mathf.Lerp(toScale,maxScale, Mathf.Cos(t*Mathf.PI*0.5f));
			rectSimbolo.localScale = new Vector3(factor,factor,factor);
			yield return new WaitForEndOfFrame();
		}
		
		// make sure to finish in exact correct scale
		rectSimbolo.localScale = new Vector3(toScale,toScale,toScale);
		
	}

	/// <summary>
	/// Scales img and fondo together along acDimeOksScale over timeToFill. Fill moves linearly from
	/// img's current fillAmount to toFillAmount. Each frame's fill is written to imgDimeOks.
	/// </summary>
	IEnumerator DoReScale2Images(Image img,Image fondo, float timeToFill,float maxScale,float startScale,float toScale,float toFillAmount){

		float imgFillinic = (float)(img.fillAmount);
		float imgFillend = toFillAmount;

		RectTransform rectSimbolo = img.GetComponent<RectTransform>();
		RectTransform rectFondo = fondo.GetComponent<RectTransform>();
		
		if(startScale<0){
			startScale = rectSimbolo.localScale.x;
		}else{
			rectSimbolo.localScale = new Vector3(startScale,startScale,startScale);
			rectFondo.localScale = new Vector3(startScale,startScale,startScale);
		}
		
		if(toScale<0){
			toScale = 1;
		}

		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time
		
		float factor = 0;

		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = acDimeOksScale.Evaluate(t);

			// z stays 1 during the animation; the final assignment below sets z to toScale as
			// well.
			rectSimbolo.localScale = new Vector3(factor,factor,1);
			rectFondo.localScale = new Vector3(factor,factor,1);

			// Example: fill from 0.25 to 0.75 at t = 0.5 gives 0.5.
			float imgFillTo = imgFillinic + (imgFillend - imgFillinic)*t;
			
			imgDimeOks.fillAmount = imgFillTo;

			yield return new WaitForEndOfFrame();
		}
		imgDimeOks.fillAmount = imgFillend;
		
		rectSimbolo.localScale = new Vector3(toScale,toScale,toScale);
		rectFondo.localScale = new Vector3(toScale,toScale,toScale);
		
	}



	/// <summary>
	/// Drains fill from 1 to 0 counterclockwise over timeToFill while scaling along acDimeOksScale.
	/// img's fill is set to 1 before the first frame.
	/// </summary>
	IEnumerator DoReScale2ImagesFill(Image img,float timeToFill,float maxScale,float startScale,float toScale){
		
		float imgFillinic = 1f;
		img.fillAmount = imgFillinic;
		img.fillClockwise = false;
		float imgFillend = 0f;
		
		RectTransform rectSimbolo = img.GetComponent<RectTransform>();
		
		
		if(startScale<0){
			startScale = rectSimbolo.localScale.x;
		}else{
			rectSimbolo.localScale = new Vector3(startScale,startScale,startScale);
		}
		
		if(toScale<0){
			toScale = 1;
		}
		
		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time
		
		float factor = 0;
		
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = acDimeOksScale.Evaluate(t);
			
			rectSimbolo.localScale = new Vector3(factor,factor,1);
			
			float imgFillTo = imgFillinic + (imgFillend - imgFillinic)*t;
			
			imgDimeOks.fillAmount = imgFillTo;
			
			yield return new WaitForEndOfFrame();
		}
		imgDimeOks.fillAmount = imgFillend;
		
		rectSimbolo.localScale = new Vector3(toScale,toScale,toScale);

	}


	/// <summary>
	/// Waits delay seconds first (0.3 by default, no wait when ≤ 0), then fills clockwise from 0 to
	/// 1. At the end, fillClockwise is reset to false, which is the direction DoReScale2ImagesFill
	/// drains in.
	/// </summary>
	IEnumerator DoReScale2ImagesReFill(Image img,float timeToFill,float maxScale,float startScale,float toScale, float delay = 0.3f){

		if(delay>0){
			yield return new WaitForSeconds(delay);
		}
		float imgFillinic = 0;
		img.fillAmount = imgFillinic;
		img.fillClockwise = true;
		float imgFillend = 1f;
		
		RectTransform rectSimbolo = img.GetComponent<RectTransform>();
		
		
		if(startScale<0){
			startScale = rectSimbolo.localScale.x;
		}else{
			rectSimbolo.localScale = new Vector3(startScale,startScale,startScale);
		}
		
		if(toScale<0){
			toScale = 1;
		}
		
		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time
		
		float factor = 0;
		
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = acDimeOksScale.Evaluate(t);
			
			rectSimbolo.localScale = new Vector3(factor,factor,1);
			
			float imgFillTo = imgFillinic + (imgFillend - imgFillinic)*t;
			
			imgDimeOks.fillAmount = imgFillTo;
			
			yield return new WaitForEndOfFrame();
		}
		imgDimeOks.fillAmount = imgFillend;
		
		rectSimbolo.localScale = new Vector3(toScale,toScale,toScale);
		img.fillClockwise = false;

	}


	/// <summary>
	/// Captures the current x scale as the start, snaps the image to 1, then eases toward toScale.
	/// There is no final snap, so the last frame may stop short of toScale.
	/// </summary>
	IEnumerator DoScaleOutImage(Image img, float timeToFill,float toScale){
		
		RectTransform rectSimbolo = img.GetComponent<RectTransform>();
		
		float startScale = rectSimbolo.localScale.x;
			
		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time
		
		float factor = 0;
		
		rectSimbolo.localScale = new Vector3(1,1,1);
		while(true)
		{

			float ctime = Time.time - starttime;
			if(ctime>duration)break;

			float t = ctime / duration;

			factor =  Mathf.Lerp(startScale,toScale, Mathf.Sin(t*Mathf.PI*0.5f));

			rectSimbolo.localScale = new Vector3(factor,factor,factor);
			yield return new WaitForEndOfFrame();
		}
	
	}
	
	
	
	/// <summary>
	/// Same steps as DoScaleOutImage; whether it grows or shrinks depends only on toScale versus
	/// the captured scale.
	/// </summary>
	IEnumerator DoScaleInImage(Image img, float timeToFill,float toScale){
		
		RectTransform rectSimbolo = img.GetComponent<RectTransform>();
		
		float startScale = rectSimbolo.localScale.x;


		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time
		
		float factor = 0;

		rectSimbolo.localScale = new Vector3(1,1,1);

		while(true)
		{
			
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			
			float t = ctime / duration;
			
			factor = Mathf.Lerp(startScale,toScale, Mathf.Sin(t*Mathf.PI*0.5f));
			
			rectSimbolo.localScale = new Vector3(factor,factor,factor);
			yield return new WaitForEndOfFrame();
		}
		
	}

	
	/// <summary>
	/// Three phases of timeToAnim each (3*timeToAnim total) drive the z rotation through sine and
	/// cosine Lerps. The image finishes at exactly 0 degrees.
	/// </summary>
	IEnumerator DoReRotImage(Image img, float timeToAnim,float maxRotLeft,float maxRotRight){
		
		RectTransform rectSimbolo = img.GetComponent<RectTransform>();
		
		
		float duration = timeToAnim;
		float starttime = Time.time;    // remember starting time
		
		float factor = 0;
		
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = Mathf.Lerp(0,maxRotLeft, Mathf.Sin(t*Mathf.PI*0.5f));
			rectSimbolo.localEulerAngles = new Vector3(0,0,factor);
			yield return new WaitForEndOfFrame();
		}
		
		starttime = Time.time;
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = Mathf.Lerp(maxRotLeft,maxRotRight, Mathf.Cos(t*Mathf.PI*0.5f));
			rectSimbolo.localEulerAngles = new Vector3(0,0,factor);
			yield return new WaitForEndOfFrame();
		}
		
		starttime = Time.time;
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			factor = Mathf.Lerp(maxRotRight,0, Mathf.Cos(t*Mathf.PI*0.5f));
			rectSimbolo.localEulerAngles = new Vector3(0,0,factor);
			yield return new WaitForEndOfFrame();
		}
		
		// make sure to finish in exact correct rotation
		rectSimbolo.localEulerAngles = new Vector3(0,0,0);
		
	}
	
	
	
	/// <summary>
	/// Splits timeToFill into veces equal slices; for example, 1 second and 4 times gives 0.25 per
	/// loop. Each pass picks a random colour with each channel between color1 and color2 and
	/// animates only its alpha. The original colour is restored at the end.
	/// </summary>
	IEnumerator DoColorFlash(Image img, float timeToFill,int veces,Color color1,Color color2){
		
		Color colorOri = img.color;
		float duration = timeToFill/veces;
		float starttime = Time.time;    // remember starting time
		
		float factor = 0;
		
		for(int ii=0;ii<veces;ii++){
			Color col = new Color(UnityEngine.Random.Range(color1.r,color2.r),UnityEngine.Random.Range(color1.g,color2.g),UnityEngine.Random.Range(color1.b,color2.b),1);
			while(true)
			{
				// calculates how log has passed
				float ctime = Time.time - starttime;
				if(ctime>duration)break;
				// scales from 0.0 to 1.0 during duration
				float t = ctime / duration;
				
				factor = Mathf.Lerp(0,1, Mathf.Sin(t*Mathf.PI*0.5f));
				col = new Color(col.r,col.g,col.b,factor);
				img.color =col;
				yield return new WaitForEndOfFrame();
			}
			
			starttime = Time.time;
			while(true)
			{
				// calculates how log has passed
				float ctime = Time.time - starttime;
				if(ctime>duration)break;
				// scales from 0.0 to 1.0 during duration
				float t = ctime / duration;
				
				factor = Mathf.Lerp(0,1, Mathf.Sin(t*Mathf.PI*0.5f));
				col = new Color(col.r,col.g,col.b,factor);
				img.color =col;
				yield return new WaitForEndOfFrame();
			}
			
		}

		img.color =colorOri;
		
	}


	/// <summary>
	/// Activates imTelon and starts its alpha at 0, then follows acFadeIn and forces alpha to 1 at
	/// the end. Elapsed time comes from realtimeSinceStartup, which ignores Time.timeScale.
	/// </summary>
	IEnumerator FadeInTelon(float timetoFade){
		imTelon.gameObject.SetActive(true);
		
		Color ci = imTelon.color;
		ci.a = 0;
		imTelon.color = ci;
		
		float duration = timetoFade;   //animate over duration
		float starttime = Time.realtimeSinceStartup;    // remember starting time
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.realtimeSinceStartup - starttime;
			if(ctime>duration)break;
			
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			ci.a = acFadeIn.Evaluate(t);
			imTelon.color =ci;
			yield return new WaitForSeconds(0);
		}
		ci.a = 1;
		imTelon.color = ci;
	}


	/// <summary>
	/// Mirror of FadeInTelon: alpha starts at 1, follows acFadeOut, ends at 0, and imTelon is
	/// deactivated.
	/// </summary>
	IEnumerator FadeOutTelon(float timetoFade){
		Color ci = imTelon.color;
		ci.a = 1;
		imTelon.color = ci;

		float duration = timetoFade;   //animate over duration
		float starttime = Time.realtimeSinceStartup;    // remember starting time
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.realtimeSinceStartup - starttime;
			if(ctime>duration)break;

			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;

			ci.a = acFadeOut.Evaluate(t);
			imTelon.color =ci;
			yield return new WaitForSeconds(0);
		}
		ci.a = 0;
		imTelon.color =ci;
		imTelon.gameObject.SetActive(false);
	}



	/// <summary>
	/// Fades every image together over timeFadeAnim along acFadeOut, changing only alpha and ending
	/// at 0. The images stay active. An empty array still waits the full duration.
	/// </summary>
	IEnumerator FadeAndHide(Image[] img){
		
		float duration = timeFadeAnim;
		int li = img.Length;
		float starttime = Time.realtimeSinceStartup;
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.realtimeSinceStartup - starttime;
			if(ctime>duration)break;
			float t = ctime / duration;
			for(int i=0;i<li;i++){
				Color ci = img[i].color;
				ci.a = acFadeOut.Evaluate(t);
				img[i].color =ci;
			}
			yield return new WaitForSeconds(0);
		}
		for(int i=0;i<li;i++){
			Color ci = img[i].color;
			ci.a = 0;
			img[i].color =ci;
		}
	}


	/// <summary>
	/// The sprite follows s2enS1 before the fade starts, and alpha is forced from 1 through
	/// acFadeOut to 0.
	/// </summary>
	IEnumerator FadeOutImgPanInv(float timetoFade){
		
		Color ci = panInvButImage.color;
		ci.a = 1;
		panInvButImage.color = ci;
		
		panInvButImage.sprite = s2enS1? spPanInvDesactivar:spPanInvActivar;
		
		float duration = timetoFade;   //animate over duration
		float starttime = Time.realtimeSinceStartup;    // remember starting time
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.realtimeSinceStartup - starttime;
			if(ctime>duration)break;
			
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			Color c = panInvButImage.color;
			c.a = acFadeOut.Evaluate(t);
			panInvButImage.color =c;
			yield return new WaitForSeconds(0);
		}
		
		ci = panInvButImage.color;
		ci.a = 0;
		panInvButImage.color = ci;

	}


	/// <summary>
	/// Fades in along acFadeIn, with no final snap; alpha ends at the last sampled curve value.
	/// </summary>
	IEnumerator FadeInImgPanInv(float timetoFade){
		
		Color ci = panInvButImage.color;
		ci.a = 0;
		panInvButImage.color = ci;
		
		panInvButImage.sprite = s2enS1? spPanInvDesactivar:spPanInvActivar;
		
		float duration = timetoFade;   //animate over duration
		float starttime = Time.realtimeSinceStartup;    // remember starting time
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.realtimeSinceStartup - starttime;
			if(ctime>duration)break;
			
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			Color c = panInvButImage.color;
			c.a = acFadeIn.Evaluate(t);
			panInvButImage.color =c;
			yield return new WaitForSeconds(0);
		}
		
	}


	/// <summary>
	/// Sprite and the normal-colour alpha (alphaS2S1on/off) follow s2enS1. ColorBlock is a struct,
	/// so the edited copy has to be assigned back to panInvBut.colors.
	/// </summary>
	void SetPanInvBut(){
		panInvButImage.sprite = s2enS1? spPanInvDesactivar:spPanInvActivar;
		ColorBlock cb = panInvBut.colors;
		Color ci = cb.normalColor;
		ci.a = s2enS1? alphaS2S1on:alphaS2S1off;
		cb.normalColor = ci;
		panInvBut.colors = cb;
	}

	/// <summary>
	/// Grows rt from 0 to 1 along acPanInvScale. Only after it finishes are the pistas viewer
	/// reparented and the guest zoom and scroll position restored.
	/// </summary>
	IEnumerator DoScaleInRt(RectTransform rt, float timeToFill){
		
		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time
		
		rt.localScale = new Vector3(0,0,1);
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
		
			float factor = acPanInvScale.Evaluate(t);

			rt.localScale = new Vector3(factor,factor,1);
			yield return new WaitForSeconds(0);
		}

		// make sure to finish in exact correct scale
		rt.localScale = new Vector3(1,1,1);
		ParentPistasViewer(true);
		pgGame2ctrlr.ReSetZoomPistasS1(pvInvitadoZoom);
		pgGame2ctrlr.DoPosicScrollPistas(pvInvitadoScrollPos,false);
	}

	/// <summary>
	/// Plays the same curve backward by evaluating it at 1 - t. It then snaps rt to 0 and
	/// deactivates it.
	/// </summary>
	IEnumerator DoScaleOutRt(RectTransform rt, float timeToFill){
		
		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time
		
		rt.localScale = new Vector3(1,1,1);
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			float factor = acPanInvScale.Evaluate(1-t);

			rt.localScale = new Vector3(factor,factor,1);
			yield return new WaitForSeconds(0);
		}

		// make sure to finish in exact correct scale
		rt.localScale = new Vector3(0,0,1);
		rt.gameObject.SetActive(false);
	}


	/// <summary>
	/// Same grow as DoScaleInRt, but afterwards it restores only the host scroll position, with no
	/// reparenting or zoom.
	/// </summary>
	IEnumerator DoScaleInRtHost(RectTransform rt, float timeToFill){
		
		float duration = timeToFill;
		float starttime = Time.time;    // remember starting time
		
		rt.localScale = new Vector3(0,0,1);
		while(true)
		{
			// calculates how log has passed
			float ctime = Time.time - starttime;
			if(ctime>duration)break;
			// scales from 0.0 to 1.0 during duration
			float t = ctime / duration;
			
			float factor = acPanInvScale.Evaluate(t);

			rt.localScale = new Vector3(factor,factor,1);
			yield return new WaitForSeconds(0);
		}

		// make sure to finish in exact correct scale
		rt.localScale = new Vector3(1,1,1);
		pgGame2ctrlr.DoPosicScrollPistas(pvHostScrollPos,false);
	}

}
