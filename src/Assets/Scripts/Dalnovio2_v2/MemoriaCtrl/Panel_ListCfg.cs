/*
 * Shows per-user records from player.cfgActual as a scrolling list in one of three modes: scores
 * (every record), friends (records whose friends value matches the friends dropdown) and users
 * (records whose name matches the user dropdown). Activar lays the panel out and scales it in or
 * out. SetPanel picks the mode, refills the matching dropdown, sets filterBy and filterValue, then
 * calls InicLista, which rebuilds the rows by cloning one template row. Deleting goes through the
 * popSiNo confirmation and reloads the mode after a short delay. The second half moves d-pad focus
 * over the selectables array each time dpaNavigation is called, with sub-modes for an open
 * dropdown, a vertical scrollbar or a popup form, tracked by ixSelectableActivo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; 

/// <summary>
/// Overrides the Ilang language methods. It implements IDpSource, and OnEnable passes this instance
/// to pnlDpaCtrlr.ExternalFormActiv, so that controller can call back into the same d-pad methods.
/// </summary>
public class Panel_ListCfg : Ilang, IDpSource 
{
    public naveCtrlr player;
    [Space(10)]
    public PnlCtrlAdv pnlCtrlr;
    public RectTransform rtPanel;
    public RectTransform rtPnlContainer;
    public RectTransform rtPanelMarco;
    public RectTransform rtPanelApp;
    /// <summary>
    /// A negative value makes SetCntnrSize derive the width from the layout instead: the full frame
    /// width in vertical mode, otherwise the app width minus twice the horizontal margin plus
    /// overscan.
    /// </summary>
    public float maxPanelWidth = 700f;
    /// <summary>
    /// Subtracted once from the panel width and also used as the top and bottom inset in
    /// SetCntnrSize.
    /// </summary>
    public float panelMargins = 4f;
    public bool scaleX = true;
    public bool scaleY = true;
	/// <summary>
	/// acOpen and acClose are used only when animUseCurves is true; otherwise the fill coroutines
	/// use sine and cosine easing.
	/// </summary>
	public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);
    public float timeAnim = 0.4f;
    public float timeAnimOff = 0.3f;
    [Space(10)]
    public bool animUseCurves;
    //
    [Space(20)]
    // ===========  repos variables  ==========
    public RepoAvatars repoAvatars;
    public RepoSprite   repoSprites;
    public Image panelImage;
    [Space(10)]
    public int panelActual;
    public RectTransform rtPanelScores;
    public RectTransform rtPanelFriends;
    public RectTransform rtPanelUsers;
    public Text txDeletion; 
    public Button btDeleteUsr; 
    public Button btDeleteFrnds; 
    public Image imButtScores;
    public Image imButtFriends;
    public Image imButtUsers;
    //
    [Space(10)]
    public RectTransform rtListaContent;
    public ScrollRect srListaContent;
    public int imgsSpaceVert = 14;
    public int MarginTop = -14;
    public RectTransform rowRt;
    public TemplateListCfgs rowTemplate;
    public RectTransform rtSortName;
    public RectTransform rtSortFriends;
    public Image icoSortName;
    public Image icoSortFriends;
    /// <summary>
    /// wPSepH is a gap in pixels between columns. The other w* values are fractions of the row
    /// width left after five such gaps.
    /// </summary>
    public float wPSepH = 10f;
    public float wPUser = 0.35f;
    public float wPFriens = 0.35f;
    public float wPuntos = 0.2f;
    public float wPGrado = 0.1f;
    /// <summary>
    /// Base column share. SetPanel derives wPUser and wPFriens from it: both equal wUf in scores
    /// mode, and in the friends or users mode one column gets twice wUf while the other is set to
    /// zero and hidden.
    /// </summary>
    public float wUf = 0.35f;
    /// <summary>
    /// Sorting is independent of filterBy. SortByName and SortByFriends set it, and it stays set
    /// across mode changes.
    /// </summary>
    public int sortBy = 0; // 0: DEfault; 1: Name; 2: Friends 
    public int filterBy = 0; // 0: Default; 1: Friends; =2: Name
    public string filterValue = string.Empty;
    public Dropdown dpUser;
    public Dropdown dpFriends;
    public Sprite icoUserAll;
    public AnimationCurve acFade = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float timeToFadeIn = 0.6f;
    public float timeToFadeOut = 0.6f;
    public ButEnabler bClose;
    //
    [Space(10)]
    public int vecesXdata = 1;
    public bool wrapMovAuto = true;
    public float minScrollDeta1 = 100f;
    public float maxScrollDeta1 = 200f;
    public float drop_scroll_margin = 0.3f;
    public float dropScrollDuration = 0.1f;
    public AnimationCurve acScroll = AnimationCurve.EaseInOut(0, 0, 1, 1);
    //
    [Space(10)]
    public Text[] LangTexts;
    /// <summary>
    /// Parallel to LangTexts: each entry is the position of that text in the language list, or -1
    /// when ResetIndexLang could not find it.
    /// </summary>
    public int[] LangTextsIds;
    /// <summary>
    /// These two flags stop Activar from starting a second fill-in or fill-out while one is still
    /// running. The fill coroutines clear them when they finish.
    /// </summary>
    private bool activatingPanel;
    private bool desactivatingPanel;
    /// <summary>
    /// Rebuilt from scratch by GetUserCtosDataList on every InicLista. Row i of the list shows
    /// listCtos[i].
    /// </summary>
    private List<CfgUsersCtos> listCtos;
    //
    [Space(30)]
    public PnlCtrlAdv pnlDpaCtrlr;
    /// <summary>
    /// Name of a selectable that OnEnable passes to pnlDpaCtrlr.ExternalFormActiv together with
    /// this panel.
    /// </summary>
    public string selectablePpal; 
	public Selectable exitSelectable;
	[Space(10)]
	public Selectable[] selectables;
	/// <summary>
	/// seelctTypes runs parallel to selectables and must be at least as long. The code reacts to
	/// the values "but", "vscroll", "drop" and "popForm".
	/// </summary>
	public string[] seelctTypes;
	/// <summary>
	/// An entry at index i gives explicit left, right, up and down target indices for selectable i;
	/// a target of -1 triggers DoExit. Indices beyond this array fall back to stepping by one
	/// through selectables.
	/// </summary>
	public SelMovTo[] selectMovs;
	/// <summary>
	/// Starting focus index; DpaIxFirstInPage falls back to 0 when it is outside selectables.
	/// </summary>
	public int ixInic = 0;
	[Space(20)]
	public int ixSelectableActual = -1;
    //
	[Space(10)]
	public bool exitOnTop = false;
	public bool exitOnBot = false;
	public bool exitOnLeft = false;
	public bool exitOnRight = false;
	/// <summary>
	/// Index of the selectable whose own navigation is open (an open dropdown, a scrollbar or a
	/// popup form), or -1. While it is 0 or more, dpaNavigation hands input to that sub-mode
	/// instead of moving focus.
	/// </summary>
	public int ixSelectableActivo = -1;
	//
	[Space(10)]
	public Scrollbar vsActual;
	/// <summary>
	/// vsActual, vsScrollRect, vsScroller and vsNavPanel are filled by PrepNavVscroll and cleared
	/// by ResetDp. dpaNavVscroll leaves the scrollbar mode when any of the first three is null.
	/// </summary>
	public ScrollRect vsScrollRect;
	public Scroller vsScroller;
	public Transform vsNavPanel;
    //
	public Dropdown ddActual;
	/// <summary>
	/// ddActual, ddActualScroll, ddActualViewport and ddActualContent are set by PrepNavDropList.
	/// SelectDropDownItem and DropScroll do nothing unless they are present.
	/// </summary>
	public ScrollRect ddActualScroll;
	public RectTransform ddActualViewport;
	public RectTransform ddActualContent;
	//
	[Space(20)]
	public int ixOver = -1;
    //
	[Space(10)]
	public IDpSource dpform;
    /// <summary>
    /// Yes/no confirmation used by btDelete. SetPanel and InicDp close it.
    /// </summary>
    public PopAutoForm popSiNo;
	/// <summary>
	/// Items of the open sub-mode: the toggles of an open dropdown list or the buttons of a
	/// scroller nav panel. ixOver indexes into it.
	/// </summary>
	public Selectable[] spds;      // selectables dentro de los drops
    //
    void SetCntnrSize()
    {
		// Centres the panel horizontally inside rtPanelApp and caps its width. Example: frame
		// width 900, maxPanelWidth 700, panelMargins 4 and app width 1000 give widthParent 700 and
		// recy 696. Then mx = (1000 - 696) / 2 = 152, so the panel is inset 152 on the left and
		// right and 4 at the top and bottom.
		var widthParent = rtPanelMarco.rect.width;
		var widthDesired = maxPanelWidth; 
		if(widthDesired < 0)
		{
			if(player.isVertical) {
			    widthDesired = widthParent;
			}
			else {
				var xMarg = pnlCtrlr.panelMarginX_horExp_aplicado + player.oversacnW ;
			    widthDesired = rtPanelApp.rect.width - xMarg * 2.0f;
			}
		}
		if(widthParent > widthDesired) widthParent = widthDesired;
		//
		var recy = widthParent - panelMargins;
		var mx = (rtPanelApp.rect.width - recy) * 0.5f;
		var my = panelMargins;
		//
        rtPanel.offsetMin = new Vector2(mx, my);
        rtPanel.offsetMax = new Vector2(-mx, -my);
    }
	//
    public void Activar(bool on) 
	{
		// Opening runs layout, mode selection and list rebuild before the container is shown, so
		// the first visible frame is already filled; DoFillInPanel then scales it in. Closing sets
		// panelImage.fillAmount to 1 and scales out. DoFillOutPanel deactivates the container at
		// the end, not here.
		if (on) 
		{
			if(!activatingPanel)
			{
               //
               {
                  SetCntnrSize();
			      SetPanel(panelActual);
                  ShowButonState();
               }
               //
			   rtPnlContainer.gameObject.SetActive(true);
               StartCoroutine(DoFillInPanel(rtPnlContainer, timeToFadeIn));
		    	player.PlayAudioHud(player.popupOn);
			}
		} 
		else 
		{
			if(!desactivatingPanel)
			{
                panelImage.fillAmount = 1.0f;
				StartCoroutine(DoFillOutPanel(rtPnlContainer, timeToFadeOut));
		    	player.PlayAudioHud(player.popupOff);
			}
		}
    }
    //
    public void SetPanel(int qPanel)
    {
        // Any pending delete confirmation is hidden, because the panel content under it is about
        // to be rebuilt.
        popSiNo.gameObject.SetActive(false);
        //
        // qPanel:  0: Scores ;   1:Friends ;  2: Users
        if(qPanel == 2)
        {
			// Users mode hides the name column, gives the friends column twice wUf and filters by
			// record name. The user dropdown is rebuilt on every call, so its stored value is
			// checked again: out of range resets it to 0. The delete-user button is only enabled
			// with more than one user in the dropdown.
			panelActual = 2;
       	    //
            rtPanelScores.gameObject.SetActive(false);
            rtPanelFriends.gameObject.SetActive(false);
            rtPanelUsers.gameObject.SetActive(true);
            //
            imButtScores.gameObject.SetActive(false);
            imButtFriends.gameObject.SetActive(false);
            imButtUsers.gameObject.SetActive(true);
            //
            wPUser = 0.0f;
            wPFriens = wUf *2f;
            filterBy = 2;
            UpdateUsersDropDnList();
            int users = dpUser.options != null ? dpUser.options.Count : 0;
            if(users == 0)
            {
                filterValue = string.Empty;
            }
            else
            {
                int v = dpUser.value;
                if(v < 0 || v >= users)
                {
                    dpUser.value = 0;
                    filterValue = dpUser.options[0].text;
                }
                else
                {
                    filterValue = dpUser.options[v].text;
                }
            }
            //
            btDeleteUsr.interactable = users > 1;
            //
        }
        else if(qPanel == 1)
        {
			// Friends mode mirrors the users mode: the friends column is hidden and records are
			// filtered by their friends value. The delete-friends button needs at least one entry.
			panelActual = 1;
            //
            rtPanelScores.gameObject.SetActive(false);
            rtPanelFriends.gameObject.SetActive(true);
            rtPanelUsers.gameObject.SetActive(false);
            //
            imButtScores.gameObject.SetActive(false);
            imButtFriends.gameObject.SetActive(true);
            imButtUsers.gameObject.SetActive(false);
            //
            wPUser = wUf *2f;
            wPFriens = 0.0f;
            filterBy = 1;
            UpdateFriendsDropDnList();
            int users = dpFriends.options != null ? dpFriends.options.Count : 0;
            if(users == 0)
            {
                filterValue = string.Empty;
            }
            else
            {
                int v = dpFriends.value;
                if(v < 0 || v >= users)
                {
                    dpFriends.value = 0;
                    filterValue = dpFriends.options[0].text;
                }
                else
                {
                    filterValue = dpFriends.options[v].text;
                }
            }
            //
            btDeleteFrnds.interactable = users > 0;
            //
        }
        else
        {
			// Scores mode clears the filter, so every record in cfgActual.wfctos is listed.
			panelActual = 0;
            //
            rtPanelScores.gameObject.SetActive(true);
            rtPanelFriends.gameObject.SetActive(false);
            rtPanelUsers.gameObject.SetActive(false);
            //
            imButtScores.gameObject.SetActive(true);
            imButtFriends.gameObject.SetActive(false);
            imButtUsers.gameObject.SetActive(false);
            //
            wPUser = wUf;
            wPFriens = wUf;
            filterBy = 0;
            filterValue = string.Empty;
        }
        //
        InicLista();
    }
    //
    [ContextMenu("Inic Lista")]
    public void InicLista()
    {
        // destroy ch
        var nch = rtListaContent.transform;
        // With this false, children go through Destroy, which Unity defers to the end of the
        // frame. childCount and child indices therefore stay stable while this loop runs. The
        // template rowRt is skipped and reused as row 0.
        bool destroyDelay = false;
        for(int i = 0; i< nch.childCount; i++)
        {
            if(!nch.GetChild(i).Equals(rowRt.transform)) 
			{
			    if(destroyDelay)
				     DestroyImmediate(nch.GetChild(i).gameObject);
				else
				     Destroy(nch.GetChild(i).gameObject);
			}
        }
        //
        // List
        GetUserCtosDataList();
        // For values above 1, vecesXdata more entries built from the first record are appended,
        // each with a loop counter added to its name. This enlarges the list without changing
        // cfgActual.
        if(vecesXdata > 1)
        {
            var ctos = listCtos[0];
            for(int i = 0 ; i < vecesXdata; i++)
            {
                ctos.uName = ctos.uName + " " + i.ToString(); 
                listCtos.Add(ctos);
            }
        }
        //
        int cslCtos = listCtos.Count;
        // With no records, the template row is hidden and the method returns early. Content height
        // and scroll position are then left as they were.
        if(cslCtos == 0)
        {
            rowRt.gameObject.SetActive(false);
            //
            return;
        }
        else
        {
           rowRt.gameObject.SetActive(true);
        }

        // Rows are stacked downward from MarginTop at a pitch of the row height plus
        // imgsSpaceVert. Only the template's columns are sized here, and each clone copies that
        // layout.
        float rx = rowRt.anchoredPosition.x;
        float ry = rowRt.sizeDelta.y;
        float wCntnr = rowRt.rect.width;
        // Worked example in scores mode: row width 610 and wPSepH 10 give wEnd 560. The user
        // column is 196 wide at x 10 and the friends column 196 wide at x 216. Points are 112 wide
        // at x 422. The grade column is 56, capped to 32, and placed at 610 - 10 - 32 = 568.
        float wEnd = wCntnr - wPSepH * 5;
        //
        // row 0
        {
			// wPSepH
			float wu1 = wPSepH;
			// wUser
			float wu2 = wEnd * wPUser;
			// wPSepH
			float wf1 = wu1 + wu2 + wPSepH;
			// wFriends
			float wf2 = wEnd * wPFriens;
			// wPSepH
			float wp1 = wf1 + wf2 + wPSepH;
			// wPuntos
			float wp2 = wEnd * wPuntos;
			// wGrado
			float wg2 = wEnd * wPGrado;
			// The grade badge never exceeds 32 units. It is anchored from the right edge rather
			// than following the points column.
			if (wg2 > 32) wg2 = 32;
			//
			float ig1 = wCntnr - wPSepH - wg2;
			//
			rowRt.anchoredPosition = new Vector2(rx, MarginTop - 0 * (ry + imgsSpaceVert));
            rowTemplate.rtUser.anchoredPosition = new Vector2(wu1, rowTemplate.rtUser.anchoredPosition.y);
            rowTemplate.rtUser.sizeDelta = new Vector2(wu2, rowTemplate.rtUser.sizeDelta.y);
            rowTemplate.rtFriends.anchoredPosition = new Vector2(wf1, rowTemplate.rtFriends.anchoredPosition.y);
            rowTemplate.rtFriends.sizeDelta = new Vector2(wf2, rowTemplate.rtFriends.sizeDelta.y);
            rowTemplate.rtPuntos.anchoredPosition = new Vector2(wp1, rowTemplate.rtPuntos.anchoredPosition.y);
            rowTemplate.rtPuntos.sizeDelta = new Vector2(wp2, rowTemplate.rtPuntos.sizeDelta.y);
            rowTemplate.rtGrado.anchoredPosition = new Vector2(ig1, rowTemplate.rtGrado.anchoredPosition.y);
            rowTemplate.rtGrado.sizeDelta = new Vector2(wg2, rowTemplate.rtGrado.sizeDelta.y);
            // A column whose share was set to zero by SetPanel is hidden rather than drawn at zero
            // width.
            rowTemplate.rtUser.gameObject.SetActive(wPUser == 0 ? false : true);
            rowTemplate.rtFriends.gameObject.SetActive(wPFriens == 0 ? false : true);
            //
            UpdateElement(rowTemplate, 0);
            //
            rtSortName.anchoredPosition = new Vector2(wu1, rtSortName.anchoredPosition.y);
            // The header sort buttons take the same x and width as the name and friends columns,
            // so they stay aligned when the mode changes column widths.
            rtSortName.sizeDelta = new Vector2(wu2, rtSortName.sizeDelta.y);
            rtSortFriends.anchoredPosition = new Vector2(wf1, rtSortFriends.anchoredPosition.y);
            rtSortFriends.sizeDelta = new Vector2(wf2, rtSortFriends.sizeDelta.y);
            //
            icoSortName.enabled = icoSortFriends.enabled = false;
            // Only the active sort shows its icon; sortBy 0 shows neither.
            if(sortBy == 1) icoSortName.enabled = true;
            if(sortBy == 2) icoSortFriends.enabled = true;
  			//
        }
        //
        for(int i = 1 ; i < cslCtos ; i++)
        {
            // Clones for rows 1 to n-1 inherit the template's column layout, so only their
            // vertical position and content are set. After the loop the content height becomes
            // MarginTop + n × pitch + 30; for example -14 + 5 × (40 + 14) + 30 = 286. The list
            // then scrolls back to the top.
            var nd = (RectTransform)Instantiate(rowRt.transform);
            nd.transform.SetParent(nch, false);
            nd.transform.localPosition = Vector3.zero;
            nd.transform.localEulerAngles = Vector3.zero;
            nd.anchoredPosition = new Vector2(rx, MarginTop - i * (ry + imgsSpaceVert));
            UpdateElement(nd.GetComponent<TemplateListCfgs>(), i);
        }
        //
        nch.GetComponent<RectTransform>().sizeDelta = new Vector2(nch.GetComponent<RectTransform>().sizeDelta.x, MarginTop + cslCtos * (ry + imgsSpaceVert) + 30);
        //
		srListaContent.verticalNormalizedPosition = 1.0f;
        //
    }
    //
    void GetUserCtosDataList()
    {
        // Copies matching records from cfgActual.wfctos into a new list. With sortBy 0 the source
        // order is kept; otherwise an index list is sorted first and the same filter is applied
        // while walking it, so filtered rows keep the sorted order.
        int xLen = player.cfgActual.wfctos.Length;
        listCtos = new List<CfgUsersCtos>();
        //
        if(sortBy == 0)
        {
            for(int i = 0; i< xLen; i++)
            {
		        if(filterBy == 1)  // friend
		        {
		            if(filterValue == player.cfgActual.wfctos[i].uFriends)
		            {
                        listCtos.Add(new CfgUsersCtos(player.cfgActual.wfctos[i].uName, player.cfgActual.wfctos[i].uFriends, player.cfgActual.wfctos[i].uCtos));
                    }    
                }
		        else if(filterBy == 2)  // name
		        {
		            if(filterValue == player.cfgActual.wfctos[i].uName)
		            {
                        listCtos.Add(new CfgUsersCtos(player.cfgActual.wfctos[i].uName, player.cfgActual.wfctos[i].uFriends, player.cfgActual.wfctos[i].uCtos));
                    }
                }
                else
                {
                    listCtos.Add(new CfgUsersCtos(player.cfgActual.wfctos[i].uName, player.cfgActual.wfctos[i].uFriends, player.cfgActual.wfctos[i].uCtos));
                }
            }
        }
        else
        {
            // The sort key joins name and friends value (name first for sortBy 1, friends first
            // for sortBy 2), so ties on the first field are ordered by the second. The source
            // index travels with the key as sIx.
            var slist = new List<SortString>();
            for(int i = 0; i < xLen; i++)
            {
                var txsrt = sortBy == 1 ? 
                    player.cfgActual.wfctos[i].uName + player.cfgActual.wfctos[i].uFriends :
                    player.cfgActual.wfctos[i].uFriends + player.cfgActual.wfctos[i].uName;
                slist.Add(new SortString(txsrt, i));
            }
            // Ordering comes from SortString's own comparison; records are then read back through
            // sIx, and cfgActual itself is never reordered.
            slist.Sort();
            var xSlen = slist.Count;
            for(int i = 0; i < xSlen; i++)
            {
                var ix = slist[i].sIx;
		        if(filterBy == 1)  // friend
		        {
		            if(filterValue == player.cfgActual.wfctos[ix].uFriends)
		            {
                        listCtos.Add(new CfgUsersCtos(player.cfgActual.wfctos[ix].uName, player.cfgActual.wfctos[ix].uFriends, player.cfgActual.wfctos[ix].uCtos));
                    }    
                }
		        else if(filterBy == 2)  // name
		        {
		            if(filterValue == player.cfgActual.wfctos[ix].uName)
		            {
                        listCtos.Add(new CfgUsersCtos(player.cfgActual.wfctos[ix].uName, player.cfgActual.wfctos[ix].uFriends, player.cfgActual.wfctos[ix].uCtos));
                    }
                }
                else
                {
                    listCtos.Add(new CfgUsersCtos(player.cfgActual.wfctos[ix].uName, player.cfgActual.wfctos[ix].uFriends, player.cfgActual.wfctos[ix].uCtos));
                }
            }
        }
        //
    }
    //
    void UpdateElement(TemplateListCfgs tcfg, int ix)
    {
        // Fills one row from listCtos[ix]. The points cell is the sum of gradPuntos over every
        // entry of the record, and 0 when it has none.
        tcfg.txUser.text = listCtos[ix].uName;
        tcfg.txFriends.text = listCtos[ix].uFriends;
        //
        usrCtoReg[] lctos = listCtos[ix].uCtos;
        int xLenCtos = lctos.Length;
        int sum1 = 0;
        for(int i = 0; i < xLenCtos ; i++)
        {
            sum1 = sum1 + lctos[i].gradPuntos;
        }
        tcfg.txPuntos.text = sum1.ToString();
        //
        int cto = -1;
        int grad = -1;
        for(int i = xLenCtos - 1; i >= 0 ; i--)
        {
            if(lctos[i].status == 2)
            {
                cto = lctos[i].cto;
                grad = lctos[i].grad;
                break;
            }
        }
        //
        tcfg.imGrado.sprite = (cto >=0 && grad >= 0) ? repoSprites.spritesBadges[cto].arraySprites[grad] : repoSprites.spriteSinGrado;
        //
    }
    //
    public void SortByName()
    {
		// The current mode and filter are kept; only the order changes before the rebuild.
		player.PlayAudioHud(player.click);
        sortBy = 1;
        InicLista();
    }
    //
    public void SortByFriends()
    {
		player.PlayAudioHud(player.click);
        sortBy = 2;
        InicLista();
    }
    //
    public void ReCalcScreenPos()
    {
        // Re-runs layout and rebuild after a screen change, only while the panel is active in the
        // hierarchy.
        if(gameObject.activeInHierarchy)
        {
		    SetCntnrSize();
            InicLista();
        }
    }
    //
	// Users
    public void dpUserClick(int value) 
    {
		// SetPanel reads dpUser.value itself, so the new selection becomes filterValue and the
		// list is rebuilt. The dropdown options are also regenerated in the process.
		player.PlayAudioHud(player.click);
        SetPanel(panelActual);
    }
    //
	// Friends
    public void dpFriendsClick(int value) 
    {
		player.PlayAudioHud(player.click);
        SetPanel(panelActual);
        
    }
    //
    public void btDelete(string qSelectableName)
    {
		// The confirmation shows filterValue, which is the user or friends entry that
		// btDeleteConfirm will delete.
		player.PlayAudioHud(player.warning);
        //
        txDeletion.text = filterValue;
        popSiNo.Activar(true, qSelectableName);        
    }
    //
    public void btDeleteCancel()
    {
		// The reload runs after 0.5 s through WaitSetPanel, so the popup's own closing runs first.
		player.PlayAudioHud(player.click);
        popSiNo.Activar(false, string.Empty);
		//
		StartCoroutine( WaitSetPanel(panelActual, 0.5f));
    }
    //
    public void btDeleteConfirm()
    {
		// Deletion depends on panelActual: 1 deletes by friends value, 2 deletes a user, and 0
		// deletes nothing. The delayed SetPanel afterwards rebuilds the dropdown and list from the
		// updated cfgActual.
		player.PlayAudioHud(player.click);
        popSiNo.Activar(false, string.Empty);
        //
        if(panelActual == 1)
        {
            player.DeleteFriends(filterValue);
        }
        else if(panelActual == 2)
        {
            player.DeleteUser(filterValue);
        }
        //
		player.PlayAudioHud(player.clickIrA);
		//
		StartCoroutine( WaitSetPanel(panelActual, 0.5f));
    }
    //
	IEnumerator WaitSetPanel(int toPanel, float delay = 0)
	{
	    // WaitForSeconds uses scaled time, so a time scale of zero would hold the reload back.
	    yield return new WaitForSeconds(delay);
        SetPanel(toPanel);
	}
    //
    void UpdateUsersDropDnList()
    {
        // A null users array yields an empty dropdown. SetPanel then uses an empty filterValue and
        // disables the delete-user button.
        int len = player.cfgActual.users != null ? player.cfgActual.users.Length : 0;
        dpUser.ClearOptions();
        List<Dropdown.OptionData> dpOptions = new List<Dropdown.OptionData>();
        for(int i = 0; i < len; i++)
        {
            var sprite = repoAvatars.GetSpriteAvatarFromS(player.cfgActual.users[i].sAvatar);
            dpOptions.Add(new Dropdown.OptionData(player.cfgActual.users[i].uName, sprite));
        }
        dpUser.AddOptions(dpOptions);
    }
    //
    public void UpdateFriendsDropDnList()
    {
        int len = player.cfgActual.friends != null ? player.cfgActual.friends.Length : 0;
        dpFriends.ClearOptions();
        List<Dropdown.OptionData> dpOptions = new List<Dropdown.OptionData>();
        for(int i = 0; i < len; i++)
        {
            // Every friends entry uses the same sprite, player.dpFriendsSpriteFriends; only user
            // entries get per-user avatars.
            dpOptions.Add(new Dropdown.OptionData(player.cfgActual.friends[i].gName, player.dpFriendsSpriteFriends));
        }
        dpFriends.AddOptions(dpOptions);
    }
    //
    private void ShowButonState()
    {
        bClose.Activar(true);
    }
    //
    public override void SetLang()
    {
        // LangTexts and LangTextsIds must have matching lengths and order. Each id is looked up in
        // player.dicc1.
        var cnt = LangTexts.Length;
        for(int i = 0; i < cnt; i++)
        {
            LangTexts[i].text = player.dicc1[LangTextsIds[i]];
        }
    }
    //
    public override void CollectLang(List<string> collectLangArray)
    {
        // Appends each distinct text of this panel once. collectLangArray can already hold texts
        // from other panels, and those are not duplicated.
        var cnt = LangTexts.Length;
        for(int i = 0; i < cnt; i ++)
        {
            if(!collectLangArray.Contains(LangTexts[i].text)) collectLangArray.Add(LangTexts[i].text);
        }
    }
    //
    public override void ResetIndexLang(List<string> collectLangArray)
    {
        var cnt = LangTexts.Length;
        LangTextsIds = new int[cnt];
        for(int i = 0; i < cnt; i ++)
        {
            // IndexOf returns the first match, so identical texts share one id. A missing text
            // stores -1, which SetUiTextIndexLang skips.
            var ix = collectLangArray.IndexOf(LangTexts[i].text);
            LangTextsIds[i] = ix;
            if(ix < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PnlListaCfg>>  uiText: " + LangTexts[i].text + "  texto: " + LangTexts[i].text);
        }
    }
    //
    public override void CollectUiTexts()
    {
        // Includes inactive children. LangTexts gets a new order and length here, so LangTextsIds
        // stays stale until ResetIndexLang runs again.
        LangTexts = GetComponentsInChildren<Text>(true);
    }
    //
    public override void SetUiTextIndexLang(List<string> langArray)
    {
        // Negative ids are logged and skipped, so those texts keep their current content.
        var cnt = LangTextsIds.Length;
        for (int i = 0; i < cnt; i++)
        {
            var uiTextID = LangTextsIds[i];
            if (uiTextID < 0)
            {
                Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name +
                    " >>  uiText: " + LangTexts[i].name +
                    "  texto: " + LangTexts[i].text);
                continue;
            }
            LangTexts[i].text = langArray[uiTextID];
        }
    }
    //
    IEnumerator DoFillInPanel(RectTransform rt, float timeToFill)
    {
		// Starts at zero scale on each enabled axis and one on the others, then grows once per
		// frame for timeToFill seconds.
		activatingPanel = true;
		//
        float duration = timeToFill;
        float starttime = Time.time;
        //
        float scX = scaleX ? 0.0f : 1.0f;
        float scY = scaleY ? 0.0f : 1.0f;
        //
        rt.localScale = new Vector3(scX, scY, 1);
        //
        while (true)
        {
            float ctime = Time.time - starttime;
            //
            if (ctime > duration) break;
            //
            float t = ctime / duration;
            // Without curves the factor is sin(t·π/2), because Lerp from 0 to 1 returns its
            // argument. At t = 0.5 the factor is about 0.707, so the panel opens quickly and
            // settles near the end.
            var factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp( 0.0f, 1.0f, Mathf.Sin(t * Mathf.PI * 0.5f));
			//
            rt.localScale = new Vector3( scaleX ? factor : 1, scaleY ? factor : 1, 1 );
            //
            yield return new WaitForSeconds(0);
         }
         // The final scale is set exactly, since the last frame's t can stop just short of 1. The
         // list is then reset to its top.
         rt.localScale = new Vector3(1, 1, 1);
		 //
		 srListaContent.verticalNormalizedPosition = 1.0f;
        //
		activatingPanel = false;
    }
    //
    IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
    {
		// Shrinks with cos(t·π/2), or acClose, from full size over timeToFill seconds.
		desactivatingPanel = true;
		//
        float duration = timeToFill;
        float starttime = Time.time;
        //
        rt.localScale = new Vector3(1, 1, 1);
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime / duration;
			//
            var factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp( 0.0f, 1.0f, Mathf.Cos(t * Mathf.PI * 0.5f));
			//
            rt.localScale = new Vector3( scaleX ? factor : 1, scaleY ? factor : 1, 1 );
			//
            yield return new WaitForSeconds(0);
        }
        // The end scale is zero only on x, and the container is deactivated right after. The next
        // open resets the scale anyway.
        rt.localScale = new Vector3(0, 1, 1);
		//
		desactivatingPanel = false;
        rt.gameObject.SetActive(false);
    }
    //
	// =======  dpad ==========
    //
    void OnEnable()
    {
		// Resets d-pad state and registers this panel with pnlDpaCtrlr. The selection is repeated
		// one frame later, after other objects enabled in the same frame have run.
		InicDp();
		//
		pnlDpaCtrlr.ExternalFormActiv(selectablePpal, this);
		StartCoroutine(WaitAndSelect(ixSelectableActual));
    }
    //
    private void InicDp()
    {
        // An open confirmation popup is closed, and focus returns to the first index (ixInic, or
        // 0).
        ResetDp();
        if(popSiNo != null && popSiNo.gameObject.activeInHierarchy) popSiNo.Close();
        ixSelectableActual = DpaIxFirstInPage();
		DpaSelect(ixSelectableActual);
    }
    //
    IEnumerator WaitAndSelect(int ixSel)
    {
        // Selects ixSelectableActual, as it is at the moment the frame wait ends.
        yield return new WaitForSeconds(0);
        DpaSelect(ixSelectableActual);
    }
    //
    void ResetDp()
    {
        // Leaves every sub-mode: it closes any registered form, forgets the open dropdown and
        // scrollbar, and hides the scroller nav panel. Both focus indices become -1, so callers
        // that need an index set it again afterwards.
        ixSelectableActivo = -1;
        ixSelectableActual = -1;
        //
        ddActual = null;
        if(dpform != null)
        {
            if(dpform.IsActive()) dpform.Close();
            dpform = null;
        }
        vsActual = null;
        if(vsNavPanel != null) vsNavPanel.gameObject.SetActive(false);
    }
    //
    private int DpaIxFirstInPage()
    {
        // Example: ixInic 3 with two selectables returns 0; an empty array also returns 0, which
        // callers check against the count.
        var sCount = selectables != null ? selectables.Length : 0;
        if(ixInic >= 0 && ixInic < sCount) return ixInic;
        
        return 0;
    }
    //
    void DpaSelect(int ix)
    {
        var sCount = selectables != null ? selectables.Length : 0;
        // Moves UI focus only when the player is in d-pad mode; otherwise just the index is kept.
        if(ixSelectableActual >= 0 && ixSelectableActual < sCount && player.modeDpad) 
        {
            selectables[ix].Select();
        }
    }
    //
    private bool IsSelectableActivo(int ixSel)
    {
        // Each caller passes ixSelectableActual itself. A "but" entry also needs an enabled Button
        // component; every other type needs only to be active in the hierarchy and interactable.
        var sCount = selectables != null ? selectables.Length : 0;
        // verificar elemento es activable
        if(ixSel >= 0 && ixSel < sCount)
        {
            //
            if(seelctTypes[ixSelectableActual] == "but")
            {
                if(selectables[ixSelectableActual].gameObject.activeInHierarchy &&
                   selectables[ixSelectableActual].GetComponent<Button>().enabled &&
                   selectables[ixSelectableActual].IsInteractable()) return true;
            }
            else if(seelctTypes[ixSelectableActual] == "vscroll")
            {
                if(!selectables[ixSelectableActual].gameObject.activeInHierarchy)
                {
                        return false;
                }
                if(!selectables[ixSelectableActual].IsInteractable())
                {
                        return false;
                }
                return true;
            }
            else if(selectables[ixSelectableActual].gameObject.activeInHierarchy &&
               selectables[ixSelectableActual].IsInteractable()) return true;
        }       
        return false;
    }
	//
    // form has calls this
    // used to notify la activation of form
	public void ExternalFormActiv(string qSelectableName, IDpSource idpForm)
	{
        // Called by a form that opens from one of these selectables. It clears player.dpaNavApp
        // and finds the selectable by name. That selectable becomes both focused and active, and
        // idpForm is stored so a "popForm" entry forwards navigation to it. An unknown name leaves
        // the focus state unchanged.
        if(player.dpaNavApp) player.dpaNavApp = false;
        var selCount = selectables != null ? selectables.Length : 0;
        for(int i = 0; i < selCount; i++)
        {
            if(selectables[i] != null && selectables[i].name == qSelectableName)
            {
                ResetDp();
                //
                player.dpaNavActiva = true;
                //
                dpform = idpForm;
                //
                ixSelectableActual = i;
                ixSelectableActivo = i;
                //
                return;
            }
        }
    }
    
    public void ExternalSelectBut(string qSelectableName)
    {
        if(player.dpaNavApp) player.dpaNavApp = false;
        var selCount = selectables != null ? selectables.Length : 0;
        for(int i = 0; i < selCount; i++)
        {
            if(selectables[i] != null && selectables[i].name == qSelectableName)
            {
                // For a "popForm" entry the sub-mode state is kept, so a form that is already open
                // stays registered.
                if(seelctTypes[i] != "popForm") 
                {
                    ResetDp();
                }
                ixSelectableActual = i;
                DpaSelect(ixSelectableActual);
                break;
            }
        }
    }
    
    public void ExternalSelectActiv(string qSelectableName)
	{
        // Only the index is looked up here; the real work runs two frames later in
        // WaitToProcessExternalActiv.
        if(player.dpaNavApp) player.dpaNavApp = false;
        var selCount = selectables != null ? selectables.Length : 0;
        for(int i = 0; i < selCount; i++)
        {
            if(selectables[i] != null && selectables[i].name == qSelectableName)
            {
                //
                StartCoroutine(WaitToProcessExternalActiv(i));
                //
                break;
            }
        }
    }
	//
    IEnumerator WaitToProcessExternalActiv(int ixs)
    {
        // Two frame waits let the UI's own click handling run first.
        yield return new WaitForSeconds(0);
        yield return new WaitForSeconds(0);
        //
        bool condi = ixSelectableActual != ixs || ixSelectableActivo != ixs;
        // If the caller is not already both focused and active, its sub-mode is opened. Otherwise
        // the call comes from the selectable that is already open, and that selectable is closed,
        // which makes a repeated activation act as a toggle.
        if(condi)
        {
            // desde otro selectable que no es el activo
            //
            // Selectable activo distinto del que llama y en el que debe iniciar
            //
            ixSelectableActual = ixs;
            DpaSelect(ixSelectableActual);
            SetSelectableActivo(ixs, -1, true);
        }
        else if(ixSelectableActual == ixs || ixSelectableActivo == ixs)
        {
            //
            // desde el selectable activo - cierra selectable activo y activa selectable actual
            //
            DesSelectableActivo(ixs);
        }
    }
    //
    private void SetSelectableActivo(int ixSelectable, int ixOpc = -1, bool updatePag = true)
    {
        // Only "drop" and "vscroll" open a sub-mode, prepared one frame later. Any other type just
        // ends reset with no active selectable.
        ResetDp();
        
        if(ixSelectable >= 0)
        {
            if(seelctTypes[ixSelectable] == "drop")
            {
                player.dpaNavActiva = true;
                StartCoroutine(PrepNavDropList(ixSelectable));
            }
            else if(seelctTypes[ixSelectable] == "vscroll")
            {
                player.dpaNavActiva = true;
                StartCoroutine(PrepNavVscroll(ixSelectable));
            }
        }
    }
    //
    private void DesSelectableActivo(int ixSelectable)
    {
        // Closes any sub-mode and puts focus back on the given selectable, or on the first one
        // when the index is out of range.
        ResetDp();
        //
        ixSelectableActual = ixSelectable;
        var sCount = selectables != null ? selectables.Length : 0;
        if(ixSelectableActual < 0 || ixSelectableActual >= sCount)
        {
            ixSelectableActual = DpaIxFirstInPage();
        }
        DpaSelect(ixSelectableActual);
    }
    //
    IEnumerator WaitAndDesActiv(int ixSelectable = -1)
    {
        // A negative argument means the current focus index. The frame wait lets submit and cancel
        // events on the dropdown finish first.
        yield return new WaitForSeconds(0);
        DesSelectableActivo(ixSelectable < 0 ? ixSelectableActual : ixSelectable);
    }

    private void DoExit()
    {
        // Exiting is routed through exitSelectable's submit handler when one is set, so its normal
        // click behaviour runs; otherwise only the container is hidden.
        if(exitSelectable)
        {
			ExecuteEvents.Execute<ISubmitHandler>(exitSelectable.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
        else Close();
    }
    //
    public void Show()
    {
        // Unlike Activar, this shows the container immediately, with no layout pass or animation.
        InicDp();
        rtPnlContainer.gameObject.SetActive(true);
    }
    //
    public void Close()
    {
        rtPnlContainer.gameObject.SetActive(false);
    }
    //
    public bool IsActive()
    {
        // Reports the whole panel object, not just the inner container that Close hides.
        return gameObject.activeInHierarchy;
    }
    //
	public void dpaNavigation()
	{
		//
        if(ixSelectableActivo >= 0)
        {
            // While a sub-mode is active, all input goes to it and this call returns. A "popForm"
            // entry whose form is gone or inactive is closed so that normal navigation resumes.
            if(seelctTypes[ixSelectableActivo] == "vscroll")
            {
                dpaNavVscroll();
            }
            else if(seelctTypes[ixSelectableActivo] == "drop")
            {
                dpaNavDropDn();
            }
            else if(seelctTypes[ixSelectableActivo] == "popForm")
            {
                if(dpform != null && dpform.IsActive()) dpform.dpaNavigation();
                else DesSelectableActivo(ixSelectableActivo);
            }
            return;
        }
        //
		var sectype = player.DpaInput();
		//
        if(sectype == 99) return; // no hubo input
        // DpaInput codes as used below: 99 means no input; a negative value is a release and is
        // treated like the press; 0 exits, 1–4 are left, right, up and down, and 5 selects.
        if(sectype < 0) sectype = -sectype; // releazed
		//
		if(sectype == 0) DoExit();
        //
        var selCount = selectables != null ? selectables.Length : 0;
        // A focus index outside the array only refocuses the first selectable and uses up this
        // input.
        if(selCount == 0) return; // no selectables en este panel
		//
		if(ixSelectableActual < 0 || ixSelectableActual >= selCount)
		{
			ixSelectableActual = DpaIxFirstInPage();
			if(player.modeDpad) DpaSelect(ixSelectableActual);
			return;
		}
		//
		int xLenMovs = selectMovs != null ? selectMovs.Length : 0;
		// Each direction steps through selectMovs or by one, skipping selectables that are
		// inactive or not interactable. Left, right and down try at most selCount steps; up tries
		// at most 16. If no candidate qualifies, focus stays on the last index tried.
		if(sectype == 1)   // left
		{
            player.PlayAudioHud(player.click);
            //
			for(int k = selCount; k > 0; k--)
			{
			    // An explicit -1 target exits the panel instead of moving.
			    if(ixSelectableActual >= 0 && ixSelectableActual < xLenMovs)
				{
					var ilf = selectMovs[ixSelectableActual].lf;
					if(ilf == -1)
					{
						DoExit();
						return;
					}
					ixSelectableActual = selectMovs[ixSelectableActual].lf;
				}
				else
				{
    			        ixSelectableActual--;
    				    if(ixSelectableActual < 0) 
    				    {
    				        if(exitOnLeft)
    				        {
    				            DoExit();
    				            return;
    				        }
    					    // When linear stepping passes an end, focus either exits (if
    					    // exitOnLeft), wraps to the other end (wrapMovAuto) or stays at the
    					    // edge.
    					    ixSelectableActual = wrapMovAuto ? selCount - 1 : 0;
    				    }
				}
				if(IsSelectableActivo(ixSelectableActual))
				{
				    break;
				}
			}
			DpaSelect(ixSelectableActual);
		}
		else if(sectype == 2)  // right
		{
            player.PlayAudioHud(player.click);
            //
			for(int k = selCount; k > 0; k--)
			{
			    // Same rules as left, with the ri target, exitOnRight, and wrapping from the last
			    // index to 0.
			    if(ixSelectableActual >= 0 && ixSelectableActual < xLenMovs)
				{
					var iri = selectMovs[ixSelectableActual].ri;
					if(iri == -1)
					{
						DoExit();
						return;
					}
					ixSelectableActual = selectMovs[ixSelectableActual].ri;
				}
				else
				{
    			        ixSelectableActual++;
    				    if(ixSelectableActual > selCount - 1) 
    				    {
    				        if(exitOnRight)
    				        {
    				            DoExit();
    				            return;
    				        }
    					    ixSelectableActual = wrapMovAuto ? 0 : selCount - 1;
    				    }
				}
			    if(IsSelectableActivo(ixSelectableActual))
				{
				    break;
				}
			}
			DpaSelect(ixSelectableActual);
		}
		//
		else if(sectype == 3)     // up
		{
            player.PlayAudioHud(player.click);
            //
			for(int k = 16; k > 0; k--)
			{
			    // Up uses the same linear order as left, with the up target and exitOnTop.
			    if(ixSelectableActual >= 0 && ixSelectableActual < xLenMovs)
				{
    					var iup = selectMovs[ixSelectableActual].up;
    					if(iup == -1)
    					{
    						DoExit();
    						return;
    					}
						ixSelectableActual = selectMovs[ixSelectableActual].up;
				}
				else
				{
    			        ixSelectableActual--;
    				    if(ixSelectableActual < 0) 
    				    {
    				        if(exitOnTop)
    				        {
    				            DoExit();
    				            return;
    				        }
    					    ixSelectableActual = wrapMovAuto ? selCount - 1 : 0;
    				    }
				}
			    if(IsSelectableActivo(ixSelectableActual))
				{
				    break;
				}
			}
			DpaSelect(ixSelectableActual);
		}
		else if(sectype == 4)   // down
		{
            player.PlayAudioHud(player.click);
            //
			for(int k = selCount; k > 0; k--)
			{
			    // Down uses the same linear order as right, with the dn target and exitOnBot.
			    if(ixSelectableActual >= 0 && ixSelectableActual < xLenMovs)
				{
					var idn = selectMovs[ixSelectableActual].dn;
					if(idn == -1)
					{
						DoExit();
						return;
					}
					ixSelectableActual = selectMovs[ixSelectableActual].dn;
				}
				else
				{
    			        ixSelectableActual++;
    				    if(ixSelectableActual > selCount - 1) 
    				    {
    				        if(exitOnBot)
    				        {
    				            DoExit();
    				            return;
    				        }
    					    ixSelectableActual = wrapMovAuto ? 0 : selCount - 1;
    				    }
				}
				if(IsSelectableActivo(ixSelectableActual))
				{
				    break;
				}
			}
			DpaSelect(ixSelectableActual);
		}
		//
		if(sectype == 5)  // select
		{
            // Select acts only when the EventSystem focus matches the tracked selectable. With no
            // UI focus, or focus elsewhere, it just re-applies the tracked focus.
            player.PlayAudioHud(player.click);
            //
            if(ixSelectableActual < 0 || ixSelectableActual >= selCount)
            {
                ixSelectableActual = DpaIxFirstInPage();
            }
			if(ixSelectableActual >= 0 && ixSelectableActual < selCount)
			{
				// Focus can be lost, for example after a mouse click on empty space, so the first
				// press only restores it.
				if(EventSystem.current.currentSelectedGameObject == null) 
				{
					DpaSelect(ixSelectableActual);
				}
				else
				if(EventSystem.current.currentSelectedGameObject == selectables[ixSelectableActual].gameObject) 
				{
					if(ixSelectableActual >= 0 && ixSelectableActual < selCount)
					{
					    if(seelctTypes[ixSelectableActual] == "but")
						{
                            // ResetDp clears ixSelectableActual, so the index is saved and
                            // restored before the button's submit handler runs.
                            var dna = ixSelectableActual;
                            ResetDp();
                            ixSelectableActual = dna;
							ExecuteEvents.Execute<ISubmitHandler>(selectables[dna].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
						}
						else if(seelctTypes[ixSelectableActual] == "vscroll" || seelctTypes[ixSelectableActual] == "drop")
						{
							// The submit opens the dropdown list or starts the scrollbar;
							// SetSelectableActivo then enters its sub-mode one frame later.
							var dna1 = ixSelectableActual;
							ExecuteEvents.Execute<ISubmitHandler>(
							    selectables[ixSelectableActual].gameObject, 
							    new BaseEventData(EventSystem.current), 
							    ExecuteEvents.submitHandler);
							ixSelectableActual = dna1;
							//
						    SetSelectableActivo(ixSelectableActual, -1, true);
						}
						else if(seelctTypes[ixSelectableActual] == "popForm")
						{
							ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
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
	//
    IEnumerator PrepNavDropList(int ixSelectable)
    {
		// Waits one frame so the dropdown's popup list exists. The list is taken as the sibling
		// right after the template, and it is used only if it has a ScrollRect.
		yield return new WaitForSeconds(0);
        //
		ddActual = selectables[ixSelectable].gameObject.GetComponent<Dropdown>();
        // These lookups guard each step, so a missing sibling or ScrollRect leaves spds null;
        // dpaNavDropDn then closes the sub-mode.
        int nix_dn = ddActual.template.parent.childCount;
        int ix_dn = ddActual.template.GetSiblingIndex();
        int lix_dn = ix_dn + 1;
        //
        var dparent = nix_dn > ix_dn ? ddActual.template.parent : null;
        bool dpChilds = dparent != null ? dparent.childCount > lix_dn : false;
        var dpl = dpChilds ? dparent.GetChild(lix_dn).gameObject : null;
        ddActualScroll = dpl != null ? dpl.GetComponent<ScrollRect>() : null;
		if(ddActualScroll != null)
		{
		    ddActualViewport = ddActualScroll.viewport;
		    ddActualContent = ddActualScroll.content;
		}
		else
		{
		    dpl = null;
		}
		//
        if(dpl != null)
        {
			int cnt1 = 0;
			// The list's toggles become the d-pad items, in hierarchy order.
			var togls = dpl.GetComponentsInChildren<Toggle>();
			spds = new Selectable[togls.Length];
			for(int i = 0; i < togls.Length ; i++)
			{
				spds[i] = togls[i];
				cnt1++;
			}
            Debug.Log("PrepNavDropList >> num elements: " + cnt1);
        }
        else
        {
            spds = null;
        }
		// The highlight starts on the dropdown's current value, or on 0 when that value is
		// negative.
		ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
        //
        ixOver = ddActual.value;
        if(ixOver < 0 && spds.Length > 0 ) ixOver = 0;
        //
        SelectDropDownItem(ixOver);
    }
	//
	private void dpaNavDropDn()
	{
        // Handles input while a dropdown list is open. Missing list parts end the sub-mode at
        // once.
        if(spds == null || ddActual == null || ddActualScroll == null)
        {
            DesSelectableActivo(ixSelectableActual);
            return;
        }
        //
		var sectype = player.DpaInput();
		//
        if(sectype == 99) return; // no hubo input
        if(sectype < 0) sectype = -sectype; // releazed
        //
		if(sectype == 0 || sectype == 1 || sectype == 2) 
		{
			// Back, left and right all close the list without changing the value.
			CancelDropDown(ixSelectableActual);
		}
		else if(sectype == 3)   // up
		{
            // Up and down move the highlight and stop at the first and last items, without
            // wrapping.
            player.PlayAudioHud(player.click);
            //
			if(ixOver > 0) ixOver--;
			SelectDropDownItem(ixOver);
		}
		else if(sectype == 4)
		{
            player.PlayAudioHud(player.click);
            //
			if(ixOver < spds.Length - 1) ixOver++;
			SelectDropDownItem(ixOver);
		}
		else if(sectype == 5)
		{
            // The value is set first, then submit and cancel events close the list. The dropdown's
            // own change callback, such as dpUserClick, can fire from this assignment.
            player.PlayAudioHud(player.click);
            //
			selectables[ixSelectableActual].gameObject.GetComponent<Dropdown>().value = ixOver;
			SubmitDropDown(ixSelectableActual);
			CancelDropDown(ixSelectableActual);	
		}
	}
	//
    void SelectDropDownItem(int qIx)
    {
        if(ddActual == null) 
        {
            return;
        }
        if(ddActualContent == null) 
        {
            return;
        }
        if(ddActualViewport == null) 
        {
            return;
        }
        if(spds == null) return;
        if(spds.Length < 1) return;
        //
        var content_h = ddActualContent.rect.height;
        // Works in the content's local y, where items sit at negative y below the top. cont_y1 and
        // cont_y0 are the bottom and top of the visible window.
        var viewport_h = ddActualViewport.rect.height;
        var tr = spds[qIx].transform;
           var tr_rect = tr.GetComponent<RectTransform>();
        var tr_y = tr.localPosition.y;
        var tr_y1 = tr_y + tr_rect.rect.height / 2;
        var tr_y0 = tr_y - tr_rect.rect.height / 2;
        // Example: content 500 high, viewport 200 and normalized position 1 give a window from
        // -200 to 0. An item at -250 that is 40 high spans -270 to -230 and lies below it. It
        // scrolls to (-270 - 12 + 500) / 300 ≈ 0.727, keeping a margin of drop_scroll_margin ×
        // item height.
        var cont_y1 = (content_h - viewport_h) * ddActualScroll.normalizedPosition.y - content_h;
        var cont_y0 = cont_y1 + viewport_h;

        float deltaScrollY = -1;
        // Only an item partly outside the window scrolls the list; a visible item is just
        // selected.
        if(tr_y1 > cont_y0)
        {
            deltaScrollY = tr_y1 - viewport_h + tr_rect.rect.height * drop_scroll_margin;
            var toScroll = (deltaScrollY + content_h) / (content_h - viewport_h) ;
            toScroll = Mathf.Clamp01(toScroll);
            StartCoroutine(DropScroll(toScroll));
        }
        else if(tr_y0 < cont_y1)
        {
            deltaScrollY = tr_y0 - tr_rect.rect.height * drop_scroll_margin;
            var toScroll = (deltaScrollY + content_h) / (content_h - viewport_h) ;
            toScroll = Mathf.Clamp01(toScroll);
            StartCoroutine(DropScroll(toScroll));
        }
        else
        {
        }
        spds[qIx].Select();
    }
    //
    IEnumerator DropScroll(float to)
    {
        // Eases from the current position to the target through acScroll over dropScrollDuration.
        // It stops early if the scroll rect is cleared, which happens when the list closes.
        if(ddActual != null && ddActualContent != null && ddActualViewport != null && ddActualScroll != null)
        {
            float from = ddActualScroll.verticalNormalizedPosition;
            float duration = dropScrollDuration;
            float starttime = Time.time;
            while (ddActualScroll != null)
            {
                float ctime = Time.time - starttime;
                if (ctime > duration) break;
                float t = ctime / duration;
                float factor = Mathf.Lerp(from, to, acScroll.Evaluate(t));
                if(ddActualScroll != null) ddActualScroll.verticalNormalizedPosition = factor;
                yield return new WaitForSeconds(0);
            }
            if(ddActualScroll != null) ddActualScroll.verticalNormalizedPosition = to;
        }
    }
    //
    void SubmitDropDown(int ixSelect)
    {
        // Sends submit to the dropdown itself, then leaves the sub-mode; when the panel is active
        // that step is deferred one frame.
        ExecuteEvents.Execute<ISubmitHandler>(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        if(gameObject.activeInHierarchy) StartCoroutine(WaitAndDesActiv());
        else DesSelectableActivo(ixSelect);
    }
    //
    void CancelDropDown(int ixSelect)
    {
        // Same as SubmitDropDown but with a cancel event, which closes the list.
        ExecuteEvents.Execute<ICancelHandler>(selectables[ixSelect].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
        if(gameObject.activeInHierarchy) StartCoroutine(WaitAndDesActiv());
        else DesSelectableActivo(ixSelect);
    }
	//
    IEnumerator PrepNavVscroll(int ixSelectable)
    {
		// The scrollbar's parent is expected to hold both the ScrollRect and the Scroller. A
		// Scroller with a nav panel supplies button items; without one, up and down scroll
		// directly.
		yield return new WaitForSeconds(0);
        vsActual = selectables[ixSelectable].gameObject.GetComponent<Scrollbar>();
        var vsParent = selectables[ixSelectable].transform.parent;
        vsScrollRect = vsParent != null ? vsParent.GetComponent<ScrollRect>() : null;
        vsScroller = vsParent != null ? vsParent.GetComponent<Scroller>() : null;
        vsNavPanel = vsScroller != null ? vsScroller.dpaNavPanel : null;
        if(vsNavPanel != null)
        {
            vsNavPanel.gameObject.SetActive(true);
			int cnt1 = 0;
			var buts = vsNavPanel.GetComponentsInChildren<Button>();
            if(buts != null)
			{
			    spds = new Selectable[buts.Length];
			    for(int i = 0; i < buts.Length ; i++)
			    {
				    spds[i] = buts[i];
				    cnt1++;
			    }
                Debug.Log("PrepNavVscroll >> num elements: " + cnt1);
            }
        }
        else
        {
            spds = null;
        }
        //
		ixSelectableActivo = ixSelectable;
        ixSelectableActual = ixSelectable;
        //
        var lls = spds != null ? spds.Length : 0;
        // The first highlight is button 2 when there are three or more buttons, 1 with two, and 0
        // otherwise.
        ixOver = lls > 2 ? 2 : lls > 1 ? 1 : 0;
        if(ixOver >= 0 && ixOver < lls) spds[ixOver].Select();
    }
    //
	private void dpaNavVscroll() 
	{
        // Handles input while a scrollbar is active. Back, left and right all leave the scrollbar
        // mode.
        if(vsActual == null || vsScrollRect == null || vsScroller == null)
        {
            DesSelectableActivo(ixSelectableActual);
            return;
        }
        //
		var sectype = player.DpaInput();
        //
        if(sectype == 99) return; // no hubo input
        if(sectype < 0) sectype = -sectype; // releazed
        //
		if(sectype == 0) 
		{
	         player.PlayAudioHud(player.click);
	         CancelVscroll(ixSelectableActual, 0);
        }
        else if(sectype == 1) 
        {    // left
	        player.PlayAudioHud(player.click);
	        CancelVscroll(ixSelectableActual, 1);
        }
        else if(sectype == 2)
		{   // right
	        player.PlayAudioHud(player.click);
	        CancelVscroll(ixSelectableActual, 2);
		}
		else if(sectype == 3)   // up
		{
            player.PlayAudioHud(player.click);
            //
            if(vsNavPanel != null)
            {
                // With a nav panel, up and down move the highlight between its buttons and stop at
                // the ends.
                var lls = spds != null ? spds.Length : 0;
                if(ixOver > 0) ixOver--;
                if(ixOver >= 0 && ixOver < lls) spds[ixOver].Select();
			}
			else
			{
        	    // Without a nav panel, each press moves a tenth of the normalized range: up raises
        	    // the position and down lowers it, clamped to 0..1.
        	    var npos = vsScrollRect.normalizedPosition.y;
                var nd1 = npos + 0.1f;
                vsScroller.FreeScrollTo(Mathf.Clamp01(nd1));
			}
		}
		else if(sectype == 4)
		{
            player.PlayAudioHud(player.click);
            //
            if(vsNavPanel != null)
            {
                var lls = spds != null ? spds.Length : 0;
                if(ixOver < spds.Length - 1) ixOver++;
                if(ixOver >= 0 && ixOver < lls) spds[ixOver].Select();
			}
			else
			{
        	    var npos = vsScrollRect.normalizedPosition.y;
                var nd1 = npos - 0.1f;
                vsScroller.FreeScrollTo(Mathf.Clamp01(nd1));
			}
		}
		else if(sectype == 5)
		{
            // Select presses the highlighted nav button. Without a nav panel it jumps to 0 when
            // the view is at the top (position 0.99 or more) and to 1 otherwise.
            player.PlayAudioHud(player.click);
			//
            if(vsNavPanel != null)
            {
                var lls = spds != null ? spds.Length : 0;
                if(ixOver >= 0 && ixOver < lls) 
                {
 			        ExecuteEvents.Execute<ISubmitHandler>(spds[ixOver].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                }
			}
			else
			{
        	    var npos = vsScrollRect.normalizedPosition.y;
                if(npos >= 0.99f && npos < 1.1f)
                {
                    vsScroller.FreeScrollTo(Mathf.Clamp01(0.0f));
                }
                else
                {
                    vsScroller.FreeScrollTo(Mathf.Clamp01(1.0f));
                }
			}
		}
	}
    //
    public void Vscroll(int qScroll)
    {
        // Scrolls the active scrollbar by a step chosen by qScroll. With no scrollbar set up, it
        // leaves the sub-mode instead.
        if(vsActual == null || vsScrollRect == null || vsScroller == null)
        {
            if(gameObject.activeInHierarchy) StartCoroutine(WaitAndDesActiv());
            else DesSelectableActivo(ixSelectableActual);
            return;
        }
        //
		var scrhek1 = 0.1f;
		// Steps are in normalized units, so 0.1 and 0.2 are a tenth and a fifth of the scroll
		// range.
		var scrhek2 = 0.2f;
		//
        var docHeigh = 0.0f;
        var vpHeigh = 0.0f;
        var deltaHeigh = docHeigh - vpHeigh;
        if(deltaHeigh > 0)
        {
            float deltaScrolldy = deltaHeigh * scrhek1;
            if(deltaScrolldy < minScrollDeta1) scrhek1 = minScrollDeta1 / deltaHeigh;
            if(deltaScrolldy > maxScrollDeta1) scrhek1 = maxScrollDeta1 / deltaHeigh;
            if(scrhek2 < scrhek1) scrhek2 = scrhek1;
        }
        //
        var actual = vsScrollRect.normalizedPosition.y;
        //
        var desired = actual;  
        // qScroll 0 and 1 raise the position by the large and small step, 2 and 3 lower it by the
        // small and large step, -1 jumps to 1 and 9 jumps to 0. Example: 0.5 with qScroll 0 gives
        // 0.7.
        if(qScroll == 0) // left;
        {    
            desired = actual + scrhek2;  
        }
        else if(qScroll == 1) // right
        {    
            desired = actual + scrhek1;  
        }
        else if(qScroll == 2) // botom
        {    
            desired = actual - scrhek1;  
        }
        else if(qScroll == 3) // top
        {    
            desired = actual - scrhek2;  
        }
        else if(qScroll == -1) // A end / botom
        {    
            desired = 1;
        }
        else if(qScroll == 9) // top
        {    
            desired = 0; 
        }
        //
        var clampDesired = Mathf.Clamp01(desired); 
        //
        Debug.Log("Vscroll >>  normalizedPosActual: " + actual + "  normalizedDesired: " + desired + "  clampDesired:" + clampDesired);
        // The target is clamped to 0..1 before it reaches the Scroller.
        vsScroller.FreeScrollTo(clampDesired);
    }
    //
    private void CancelVscroll(int ixSelect, int movTo = 0)
    {
        // Leaves the scrollbar sub-mode, one frame later when the panel is active, and refocuses
        // the scrollbar.
        if(gameObject.activeInHierarchy) 
        {
            StartCoroutine(WaitAndDesActiv());
        }
        else DesSelectableActivo(ixSelect);
    }
}
