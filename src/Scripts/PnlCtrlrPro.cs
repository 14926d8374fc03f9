/*
 * Controls a panel of pages laid side by side in a ScrollPanel. Inic caches the rect hierarchy and
 * the scroll controller, RecalcScreenPos sets each page to full or half screen width according to
 * the orientation's page mode, and page get and set pass through to the scroll controller. Clean
 * calls fan out to four page supervisors. Update moves a single selectables array with wraparound,
 * submits on enter, and hands control to cockpit navigation on ESC, on up, or when nothing is
 * selectable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


// padre >>  IpanelCtrlr
public class PnlCtrlrPro : IpanelCtrlr {

	//ref a player
	public naveCtrlr player;

	//ref a pgs
	[Space(10)]
	public PgSupervisor pgSuperv1;
	public PgSupervisor pgSuperv2;
	public PgSupervisor pgSuperv3;
	public PgSupervisor pgSuperv4;

	//ref a  paneles
	[Space(10)]
	public ScrollPanel scrollCtrlr;
	/// <summary>
	/// RecalcScreenPos overwrites this each time from the page mode.
	/// </summary>
	public float panelRateOfScreen = 0.5f;
	[Space(10)]
	public RectTransform[] paneles;
	public int numChildPanels;
	//rct
	[Space(10)]
	public RectTransform panelRect;
	public RectTransform viewRect;
	public RectTransform contentRect;

	[Space(10)]
	[Space(10)]
	public bool withCpit = true;
	public bool withManuApp = true;


	public bool allowModoHorExp;
	public bool activeModoHorExp = true;

	[Space(10)]
	public Text[] LangTexts;
	public int[] LangTextsIds;

	//DPAD
	[Space(30)]
	public Selectable [] selectables;
	/// <summary>
	/// -1 means no selection; ResetDp restores it.
	/// </summary>
	public int  ixSelectableActual=-1;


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
		return scrollCtrlr.ActualPosition();
	}
	public override void SetPagActual(int qPag){
		scrollCtrlr.JumpToScreen(qPag);
	}


	public override void Ready(){
		// D-pad starts at the first selectable only while app navigation is off.
		if(!player.dpaNavApp)
			InicDp();
		player.EsTimeToSave();
	}
	public override void End(){
	}
	public override void SetLang(){
		int length = LangTexts.Length;
		for(int n=0; n<length; n++){
			LangTexts[n].text = player.dicc1[LangTextsIds[n]];
		}
	}

	public override void CollectLang(List<string> collectLangArray ){
	}
	public override void ResetIndexLang(List<string> collectLangArray ){
	}

	public override void SetTouchZoom(int qPag, float qZoom , Vector2 posTouch1 , Vector2 posTouch2 ){
	}


	public override void CollectUiTexts(){
	}
	public override void SetUiTextIndexLang(List<string> langArray ){
	}

	[ContextMenu("Inic Panel-ctrlr PRO")]
	public override void Inic(){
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
		// The ScrollPanel must be on this same object.
		scrollCtrlr = transform.GetComponent<ScrollPanel>();

	}


	void Awake(){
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




	public override void RecalcScreenPos(float screenWidth , bool esCambioOrientac=false){

		ModoPagina modoPag = (player.isVertical)? player.portratitModoPag : player.landscapeModoPag;

		// The default page mode gives full width and any other mode half width; with a 1080
		// screen, 3 pages and half width, pages are 540 wide at x 0, 540 and 1080, and the content
		// is 1620 wide.
		panelRateOfScreen = (modoPag == default(ModoPagina))? 1f : 0.5f;

		scrollCtrlr.UpdateModoPag( numChildPanels , false, -1);


		float posY = panelRect.sizeDelta.y;
		panelRect.sizeDelta = new Vector2(screenWidth , posY );
		viewRect.sizeDelta = new Vector2(screenWidth , posY );

		for(int n=0; n<numChildPanels; n++){
			// Each page keeps its own vertical position, and only x is laid out.
			float posY1 = paneles[n].anchoredPosition.y;
			paneles[n].sizeDelta = new Vector2( screenWidth*panelRateOfScreen , posY );
			paneles[n].anchoredPosition = new Vector2(n*screenWidth*panelRateOfScreen , posY1 );
		}
		contentRect.sizeDelta = new Vector2(screenWidth*panelRateOfScreen*numChildPanels , posY );

	}

	public override void Clean(){
		pgSuperv1.Clean();
		pgSuperv2.Clean();
		pgSuperv3.Clean();
		pgSuperv4.Clean();
	}
	public override void CleanMenuPanels(){
		pgSuperv1.CleanMenuPanels();
		pgSuperv2.CleanMenuPanels();
		pgSuperv3.CleanMenuPanels();
		pgSuperv4.CleanMenuPanels();
	}



	//----------------------
	//----------------------
	//DPAD

	public override void ResetDp(){
		ixSelectableActual = -1;
	}
	public override void EnterDpa(int enterNav){
		int ll = selectables != null ? selectables.Length : 0;
		if(ll == 0) return;
		// An enterNav of 0 enters at the first selectable, and any other value enters at the last.
		ixSelectableActual = (enterNav == 0) ? 0 : ll-1;
		DpaSelect(ixSelectableActual);
	}	

	void InicDp(){
		player.dpaNavApp = false;
		ResetDp();
		EnterDpa(0);
	}

	void DpaSelect(int ix){
		int ll = selectables != null ? selectables.Length : 0;
		if( ix >= 0 && ix < ll && player.modeDpad)
			selectables[ix].Select();
	}

	// 0: ESC, 1: Izq, 2: Der, 3: Arriba, 4: Abajo, 5: enter
	void Update(){
		if(player.dpaNavApp) return;

		int dpaQ = player.DpaInput();
		if(dpaQ == 99) return;
		// A negative code is handled as its absolute value, with no reset.
		if(dpaQ < 0) dpaQ = -dpaQ;

		int ll = selectables != null ? selectables.Length : 0;
		// ESC, up or an empty array play the close sound, clear the index and return to the
		// cockpit at entry 0.
		if(dpaQ == 0 || dpaQ == 3 || ll == 0){	//al cpit
			player.PlayAudioHud(player.popupOff);
			ResetDp();
			player.PrepNavCpit(0);
			return;
		}
		player.PlayAudioHud(player.click);
		if(dpaQ == 2 || dpaQ == 4){
			// Down moves like right, with wraparound: with 4 selectables, 3 goes to 0 and -1 goes
			// to 0, while left from -1 or 0 goes to 3.
			ixSelectableActual = (ixSelectableActual >= ll-1) ? 0 : ixSelectableActual+1;
		}else if(dpaQ == 1){
			ixSelectableActual = (ixSelectableActual <= 0) ? ll-1 : ixSelectableActual-1;
		}else if(dpaQ == 5 && ixSelectableActual >= 0 && EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject){
			ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
			return;
		}
		DpaSelect(ixSelectableActual);
	}




}
