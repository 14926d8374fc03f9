/*
 * Drives a help-index panel whose width follows the screen and whose texts can be translated. Inic
 * caches the rect hierarchy, RecalcScreenPos resizes it, and Ready and End raise and clear a ready
 * flag, with Ready also starting D-pad navigation. Texts are gathered into a shared list without
 * duplicates, each text stores its position in that list, and those positions later pull strings
 * from a dictionary or list. Update reads D-pad input each frame and moves an index over one of
 * two selectable arrays chosen by orientation. Selection and the return to cockpit navigation are
 * deferred by a coroutine yield.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// padre >>  IpanelCtrlr
public class PnlCtrlrIndiceAyuda : IpanelCtrlr {


	//ref a player
	public naveCtrlr player;

	public PgCtrlrInfo0 pgInfo0;
	public PgSupervisor pgSuperv0;

	//----
	//ref a  paneles
	[Space(10)]
	public RectTransform[] paneles;
	/// <summary>
	/// Set by Inic from the content container's child count, it bounds the resize loop and is
	/// reported as the page count.
	/// </summary>
	public int numChildPanels;
	//rct

	[Space(10)]
	public RectTransform panelRect;
	public RectTransform viewRect;
	public RectTransform contentRect;

	public bool ready;

	/// <summary>
	/// Fraction of the screen width given to each child panel; at 1 and a 1080 screen, each panel
	/// is 1080 wide.
	/// </summary>
	public float panelRateOfScreen = 1f;

	//testos...los iDs de los testos a trducir.
	[Space(10)]
	public Text[] LangTexts;  
	/// <summary>
	/// Parallel to LangTexts; a negative id marks a text missing from the collected list, and
	/// SetLang skips it.
	/// </summary>
	public int[] LangTextsIds;


	//panel
	[Space(10)]
	public bool withCpit = true;
	public bool withManuApp = true;


	public bool allowModoHorExp;
	/// <summary>
	/// Only SwitchPanelHorModoExp and SetPanelHorModoExp change this, and only while
	/// allowModoHorExp is true.
	/// </summary>
	public bool activeModoHorExp = true;


	//DPAD
	[Space(30)]
	public Selectable [] selectables;
	public Selectable [] selectablesV;
	public Selectable [] selectablesH;
	/// <summary>
	/// -1 means nothing chosen yet; the value survives orientation changes, so it may be out of
	/// range for the other array until WaitAndSelect or enter resets it.
	/// </summary>
	public int  ixSelectableActual=-1;
	/// <summary>
	/// Parallel to selectables; a "but" entry also needs its Button component enabled to count as
	/// active.
	/// </summary>
	public string [] seelctTypes;

	//pags/paneles de enter
	public V2i enterV;
	/// <summary>
	/// Entry indices per orientation: i is used when entering with 0, and f for any other value.
	/// </summary>
	public V2i enterH;

	public bool dpReady;


	public override bool GetPanelCpit ()
	{
		return withCpit;
	}
	public override bool GetPanelAppMenu ()
	{
		return withManuApp;
	}
	public override int GetNumPags(){
		return numChildPanels;
	}
	public override int GetPagActual(){
		// The page comes from orientation alone, 0 in portrait and 1 in landscape, so SetPagActual
		// has nothing to do.
		return player.isVertical ? 0:1;
	}
	public override void SetPagActual(int qPag){
	}



	/// <summary>
	/// The info page is readied and the flag raised before InicDp, and the player's save check runs
	/// last.
	/// </summary>
	public override void Ready(){
		pgInfo0.OnReady();
		ready = true;
		InicDp();
		player.EsTimeToSave();
	}

	public override void End(){
		ready = false;
	}

	public override void SetLang(){
		int length = LangTexts.Length;
		for(int n=0; n<length; n++){
			// A non-negative id is a key into player.dicc1.
			if (LangTextsIds[n] >= 0) LangTexts[n].text = player.dicc1[LangTextsIds[n]];
		}
	}


	public override void CollectLang(List<string> collectLangArray ){
		int length = LangTexts.Length;
		for(int n=0; n<length; n++){
			// Each distinct text goes in once, so its list position can serve as a stable id for
			// ResetIndexLang.
			if(!collectLangArray.Contains(LangTexts[n].text)){
				collectLangArray.Add(LangTexts[n].text);
			}
		}
	}

	public override void ResetIndexLang(List<string> collectLangArray ){
		int length = LangTexts.Length;
		// A new array sized to LangTexts, so ids stay parallel; texts "A","B" against the list
		// ["B","A"] give ids [1,0].
		LangTextsIds = new int[length];
		for(int n=0; n<length; n++){
			int ix = collectLangArray.IndexOf(LangTexts[n].text);
			LangTextsIds[n] = ix;
			if(ix<0)
				Debug.Log("ResetIndexLang >> texto no encontrado >> PnlCtrlStart >>  uiText: "+LangTexts[n].text+"  texto: "+LangTexts[n].text);
		}
	}

	public override void CollectUiTexts(){
	}


	public override void SetUiTextIndexLang(List<string> langArray ){
		int length = LangTextsIds.Length;
		for(int n=0; n<length; n++){
			int ix = LangTextsIds[n];
			if(ix<0)
				Debug.Log("SetUiTextIndexLang >> uiTextID < 0  "+transform.name+" >>  uiText: "+LangTexts[n].name+"  texto: "+LangTexts[n].text);
			else{
				// langArray needs at least as many entries as the largest id plus one.
				LangTexts[n].text = langArray[ix];
			}
		}
	}

	void OnDisable(){
		ready = false;
	}

	public override void SetTouchZoom(int qPag, float qZoom , Vector2 posTouch1 , Vector2 posTouch2 ){
	}


	[ContextMenu("Inic Panel-ctrlr IndiceAyuda")]
	public override void Inic(){
		// The expected hierarchy is this panel, its first child as the view, that child's first
		// child as the content, then the pages; a missing level returns early and keeps the old
		// references.
		if(transform.childCount < 1) return;
		if(transform.GetChild(0).childCount < 1) return;
		Transform myPanelsCtnr = transform.GetChild(0).GetChild(0);
		panelRect = 	transform.GetComponent<RectTransform>();
		viewRect = 	transform.GetChild(0).GetComponent<RectTransform>();
		contentRect = 	myPanelsCtnr.GetComponent<RectTransform>();
		numChildPanels = myPanelsCtnr.childCount;
		if(numChildPanels <= 0) return;
		paneles = new RectTransform[numChildPanels];
		for(int n=0; n<numChildPanels; n++){
			paneles[n] = myPanelsCtnr.GetChild(n).GetComponent<RectTransform>();
		}
	}

	void Awake(){
		ready = false;
	}




	public override bool GetPanelHorAllowModoExp() {
		return allowModoHorExp;
	}

	public override bool GetPanelHorModoExp() {
		return activeModoHorExp;
	}

	public override bool SwitchPanelHorModoExp(){
		if(allowModoHorExp){
			activeModoHorExp = ! activeModoHorExp;
			return activeModoHorExp;
		}
		return false;
	}
	public override bool SetPanelHorModoExp(bool onoff) {
		if(allowModoHorExp){
			activeModoHorExp = onoff;
			return activeModoHorExp;
		}
		return false;
	}




	/// <summary>
	/// Height stays at panelRect's current height for every rect, and only the widths follow
	/// screenWidth.
	/// </summary>
	public override void RecalcScreenPos(float screenWidth , bool esCambioOrientac=false){
		float posY = panelRect.sizeDelta.y;
		panelRect.sizeDelta = new Vector2(screenWidth , posY );
		viewRect.sizeDelta = new Vector2(screenWidth , posY );
		contentRect.sizeDelta = new Vector2(screenWidth , posY );
		for(int n=0; n<numChildPanels; n++){
			paneles[n].sizeDelta = new Vector2( screenWidth*panelRateOfScreen , posY );
		}

		if(player.isVertical){
			paneles[0].gameObject.SetActive(true);
		}else{
			paneles[0].gameObject.SetActive(true);
		}

		pgInfo0.RecalcScreenPos();

		// When app navigation is off, the selectable array is swapped for the new orientation and
		// the same index is reselected.
		if(!player.dpaNavApp){ //si esta desactivada la naveg de applicaciones
			DpaChgOrientation();
		}

	}



	public override void Clean(){
		pgSuperv0.Clean();
	}
	public override void CleanMenuPanels(){
		pgSuperv0.CleanMenuPanels();
	}


	void OnEnable(){
		// Enabling gives input to this panel, but dpReady stays false until Ready runs InicDp, so
		// Update ignores the D-pad until then.
		player.dpaNavApp = false;
		dpReady = false;
	}


	//----------------------
	//----------------------
	//DPAD

	public override void ResetDp(){
	}

	public override void EnterDpa(int enterNav){
		ixSelectableActual = DpaIxFirstInPage(enterNav);
		if(player.modeDpad)
			StartCoroutine(WaitAndSelect( ixSelectableActual));
	}

	void InicDp(){
		selectables = player.isVertical ? selectablesV : selectablesH;
		player.dpaNavApp = false;// esta en false siempre, solo para el inicio del juego o para comutar on-off modda_navApp.
		ResetDp();
		dpReady = true;
		ixSelectableActual = DpaIxFirstInPage(0);  //enterNav 0 es enter Abajo Izq
		if(player.modeDpad)
			StartCoroutine(WaitAndSelect( ixSelectableActual));
	}



	void DpaChgOrientation(){
		selectables = player.isVertical ? selectablesV : selectablesH;
		DpaSelect(ixSelectableActual);
	}

	/// <summary>
	/// Works on ixSelectableActual rather than ixSel; after the yield an index outside the current
	/// array falls back to entry 0.
	/// </summary>
	IEnumerator WaitAndSelect( int ixSel){
		yield return new WaitForSeconds(0);

		int ll = selectables != null ? selectables.Length : 0;
		if(ixSelectableActual < 0 || ixSelectableActual >= ll ){
			ixSelectableActual = DpaIxFirstInPage(0);
		}
		DpaSelect(ixSelectableActual);
		dpReady = true;
	}




	//----------------------
	//----------------------
	//Interfaz gráfica D-pad
	// 0: ESC
	// 1: Izq
	// 2: Der
	// 3: Arriba
	// 4: down
	// 5: enter
	void Update(){
		// Input is read only once D-pad is ready, app navigation is off and player.scc's object is
		// inactive.
		if( ! dpReady ) return;
		if(player.dpaNavApp) return;
		if(player.scc.gameObject.activeSelf) return;


		// 99 means no input; a negative code resets to entry 0 and reselects instead of moving.
		int dpaQ = player.DpaInput();
		if(dpaQ == 99) return;

		if(dpaQ < 0){
			dpaQ = -dpaQ;
			ixSelectableActual = DpaIxFirstInPage(0);
			if(player.modeDpad)
				StartCoroutine(WaitAndSelect(ixSelectableActual));
			return;
		}

		int ll = selectables != null ? selectables.Length : 0;
		if(ll == 0)  return;

		if(dpaQ == 0){
			dpaNavigationESC();
			return;
		}
		if(dpaQ == 2){ // Derecha
			player.PlayAudioHud(player.click);
			// Left and right wrap around: with 5 selectables, right from 4 goes to 0 and left from
			// 0 goes to 4.
			ixSelectableActual ++;
			if(ixSelectableActual >= ll ){
				ixSelectableActual = 0;
			}
			DpaSelect(ixSelectableActual);
		}else
		if(dpaQ == 1){ // Izq
			player.PlayAudioHud(player.click);
			ixSelectableActual --;
			if(ixSelectableActual < 0 ){
				ixSelectableActual = ll-1;
			}
			DpaSelect(ixSelectableActual);
		}else

		if(dpaQ == 4){ // Abajo
			player.PlayAudioHud(player.click);
			if(player.isVertical){
				// Portrait down: 0 or 1 goes to 3, 2 goes to 4, and 3 or higher stays put.
				if(ixSelectableActual <= 2){
					ixSelectableActual = (ixSelectableActual<2) ? 3 : 4 ;
					DpaSelect(ixSelectableActual);
				}else{
				} 
			}else{
				ixSelectableActual ++;
				if(ixSelectableActual >= ll ){
					ixSelectableActual = 0;
				}
				DpaSelect(ixSelectableActual);
			}
		}else
		if(dpaQ == 3){ // Arriba
			// Portrait up: 3 goes to 0, 4 or higher goes to 2, and 0 to 2 leave for the cockpit
			// with 0 for indices below 2 and 1 for index 2. Landscape up always leaves, with 0 for
			// the first half and 1 for the second, so with 6 selectables index 2 passes 0 and
			// index 3 passes 1.
			player.PlayAudioHud(player.click);
			if(player.isVertical){
				if(ixSelectableActual <= 2){
					//navigation controller
					dpaNavigationESC((ixSelectableActual<2) ? 0 : 1);
				}else{
					ixSelectableActual = (ixSelectableActual<4) ? 0 : 2 ;
					DpaSelect(ixSelectableActual);
				}
			}else{ 
				//navigation controller
				dpaNavigationESC((ixSelectableActual<ll/2) ? 0 : 1);
			}
		}else
		if(dpaQ == 5){ // enter
			player.PlayAudioHud(player.click);
			// With nothing selected, enter only repairs an out-of-range index; otherwise it
			// submits the tracked selectable, whether or not it is the EventSystem's current
			// selection, and logs in the latter case.
			if( EventSystem.current.currentSelectedGameObject == null){
				if(ixSelectableActual < 0 || ixSelectableActual >= ll ){
					ixSelectableActual = DpaIxFirstInPage(0);
					DpaSelect(ixSelectableActual);
				}
			}else
			if(EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject)
				ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
			else{
				Debug.Log(" return  en selectable que no es el activo");
				ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
			}
		}
	}



	/// <summary>
	/// Stores the entry index in ixSelectableActual as well as returning it.
	/// </summary>
	int DpaIxFirstInPage (int enterMov=0){ //valores 0: izquierdaAbajo , 1:derecha/Arriba
		if(player.isVertical){
			ixSelectableActual = (enterMov == 0) ? enterV.i : enterV.f;
		}else{
			ixSelectableActual = (enterMov == 0) ? enterH.i : enterH.f;
		}
		return ixSelectableActual;
	}


	void DpaSelect(int ix){
		int ll = selectables != null ? selectables.Length : 0;
		// The bound test is on ixSelectableActual, which is what every caller passes as ix;
		// nothing is selected outside D-pad mode.
		if( ixSelectableActual >= 0 && ixSelectableActual < ll  && player.modeDpad) {
			selectables[ix].Select();
		} 
	}
	bool IsSelectableActivo(int ixSel){
		int ll = selectables != null ? selectables.Length : 0;
		if( ixSel >= 0 && ixSel < ll ) {
			if(seelctTypes[ixSelectableActual]=="but"){
				if(selectables[ixSelectableActual].gameObject.activeInHierarchy 
					&& selectables[ixSelectableActual].GetComponent<Button>().enabled)  //por si es un botón..los botones van para atras, las luces no
					return true;
			}else if(selectables[ixSelectableActual].gameObject.activeInHierarchy){
				return true;
			}
		} 
		return false;
	}


	// 0: Arriba
	void dpaNavigationESC(int fromNav=0) {
		player.PlayAudioHud(player.popupOff);
		// The index is saved around ResetDp so the position survives the trip to the cockpit.
		int ixSels= ixSelectableActual;
		ResetDp();
		ixSelectableActual = ixSels;
		StartCoroutine(WaitAndEsc(fromNav));
	}

	//esperamos un frame para evita que se ejecuto el mismo boton 2 veces.
	IEnumerator WaitAndEsc(int fromNav ) {
		yield return new WaitForSeconds(0);
		player.PrepNavCpit(fromNav);
	}


}
