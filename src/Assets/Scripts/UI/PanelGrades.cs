/*
 * Lays out a grid of grade tiles for the player's current circuit, fills each tile from the
 * circuit's grade definitions and the user's per-grade records, and lets the user pick a grade to
 * select or reset. Show or Activar(true) opens the panel: it starts a scale-in animation, rebuilds
 * the tiles with UpdtContent, and then InicDp collects the child buttons into a grid for gamepad
 * navigation. dpaNavigation reads one input per call and moves or submits along that grid.
 * GradeSelecc marks the chosen tile, keeps the gamepad cursor on the same index and refreshes
 * which buttons are enabled. SelectGrade and ResetGrade pass the choice to the player controller
 * and close the panel with a scale-out animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelGrades:MonoBehaviour, IDpSource
{
	public    naveCtrlr       player;
	public    GameDefs        gamedefsCtrlr;
	public    RepoSprite      repoSprites;
	public    PnlCtrlStart   panelCtrlr;
	public    PgSupervisor    pageSupervisor;
	
	/// <summary>
	/// Set by UpdtContent to centre the tile grid horizontally, so any value set in the Inspector
	/// is overwritten.
	/// </summary>
	public    int MarginHor;
	[Space (10)]
	public    int imgsSpaceHoriz = 10;
	public    int imgsSpaceVert  = 10;
	public    int maxImgsWidth   = 140;
	public    int maxImgsHeight  = 140;

	[Space (10)]
	public    int MarginTop  = 60;
	public    int MarginBottom = 60;
	public    int MarginHorInic = 10;

	[Space (5)]
	public    Color colorMarcoStatus01 = Color.gray;
	public    Color colorMarcoStatus2 = Color.gray;
	public    Color colorMarcoGradoActual = Color.gray;

	[Space (5)]
	public	  Color colorImgGradoStatus0 = Color.black;
	public	  Color colorImgGradoStatus12 = Color.white;

	[Space (5)]
	public    Color colorPuntosActivo  = Color.cyan;
	public    Color colorPuntosNormal  = Color.white;

	public    Color   colorMarcoSelecc     = Color.yellow;
	[Space (5)]
	public    Sprite spriteMarcoSelcc;

	[Space (5)]
	public    int    ctoActual;
	public    int    gradeActual;
	public    int    gradeActivo;
    public    int    gradosEnCto;
	
	[Space (5)]
	public    int    selecActual    = -1;

	[Space(10)]
	public    string imgsPrefix = "grade";
	
	[Space (20)]
	public    RectTransform   panelRect;
	public    RectTransform   panelWinRect;
	public    RectTransform   panelViewRect;
	/// <summary>
	/// Tile components in child order, built by ReadGradesArray; tiles beyond gradosEnCto are
	/// hidden.
	/// </summary>
	public    PanelGrade[]    pGrados;

	[Space (10)]
	public	  ButEnabler     bClose;
	public    ButEnabler     bReset;
	public    ButEnabler     bSelect;

	public    Text	         tTitulo;
	public    Image          panelImage;

	[Space (20)]
	public	 int rows;
	public	 int cols;
	public	 int imgsWidth;
	public	 int imgsHeight;
	public	 int anchoTot;
	public	 int altoTot;
	public	 int panelTop;
	public	 int panelBot;
	public	 int panelLeft;
	public	 int panelRight;

	public   int panelWinWidth;
	public   int panelWinHeight;

	public    bool scaleX = true;
	public    bool scaleY = true;

	public 	  AnimationCurve acOpen  = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	public 	  AnimationCurve acClose = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 0.0f);
	public    float timeToFadeIn   = 0.6f; 
	public    float timeToFadeOut  = 0.6f;
	public    float timeToAnim     = 0.6f;
	public    float maxAnimZomm    = 1.5f;
	
	[Space (10)]
	public    bool animUseCurves  = false;
	public    bool  animOnSelecc  = false;

	[Space (30)]
	public    Selectable[]   selectables;
	public    V2i[]         selectablesPos;
	public    int           ixSelectableActual = -1;
	public    int           ixInic;
	public    int           ixSelect;
	public	  int           nCols              = 3;
	public	  int           nFilas             = 1;

	private
	void InicDp()
    {
        // The buttons are reread on each open, so buttons toggled at runtime are picked up.
        var s = gameObject.GetComponentsInChildren<Button>();
        selectables       = new Selectable[s.Length];
        selectablesPos    = new V2i[s.Length];

        for (int i=0; i<s.Length; i++)
        {
			selectables[ i ]  = s[i];
			// The name checks are case-insensitive; if several names match, the last match wins.
			if (s[i].name.ToLower().Contains("close"))
				ixInic        = i;
			if (s[i].name.ToLower().Contains("select"))
				ixSelect      = i;

			// For example, with nCols 3, button 4 lands in row 1, column 1.
			int nfila         = Mathf.FloorToInt(i / nCols);
			int ncol          = i - nfila * nCols;
			selectablesPos[i] = new V2i(ncol, nfila);
        }

		// Row count, rounded up: 7 buttons with nCols 3 give 1 + 6/3 = 3 rows.
		nFilas             = 1 + Mathf.FloorToInt((s.Length - 1) / nCols);
		// The cursor starts on the "close" button when one was found, otherwise on button 0.
		ixSelectableActual = dpaIxFirstInPage();  
		dpaSelect(ixSelectableActual);

		panelCtrlr.ExternalFormActiv("gradeTo", this);
    }

	public
	void dpaNavigation()
    {
        // Negative values are folded to their absolute value below, so a negative code acts as the
        // matching direction; 0 after folding closes the panel.
        int value = player.DpaInput();
		if ( value == (int) naveCtrlr.EDpControlsDef.nada) 
			return;

		if (value < 0) value = -value;
		if (value == 0)
		{
			Close();
			return ;
		}

		int nSelect = selectables == null ? 0 : selectables.Length;

		if (nSelect == 0)
			return ;

		if (value == (int) naveCtrlr.EDpControlsDef.up)
		{
			player.PlayAudioHud(player.click);
         	int nextIx  = ixSelectableActual;
         	// An out-of-range cursor, such as the initial -1, jumps to the first button instead of
         	// moving.
         	if (nextIx < 0 || nextIx >= nSelect)
			{
				nextIx = dpaIxFirstInPage();
			}
			else
			{
				int nextRow = selectablesPos[nextIx].f;
				int nextCol = selectablesPos[nextIx].i;
				
				// In the top row, "up" jumps to the first button rather than wrapping to the
				// bottom.
				if (nextRow > 0)
					nextIx       = SelectablePosToIx(nextRow - 1, nextCol);
				else
					nextIx  = dpaIxFirstInPage();

				// If the target is hidden or disabled, this steps backwards, wrapping to the last
				// index, for at most nSelect+1 tries; if none is active, the last index tried
				// stays chosen.
				if (!SelectableActivo(nextIx))
				{ 
					for (int ii = nSelect + 1, i = 0; i < ii; i++) 
					{
						nextIx--;
						if (nextIx <= 0)
							nextIx = nSelect - 1;
						if (SelectableActivo(nextIx))
							break;
					}
				}
			}

			ixSelectableActual    = nextIx;
			dpaSelect( ixSelectableActual );
        } 
		else if (value == (int) naveCtrlr.EDpControlsDef.right)
		{
 			player.PlayAudioHud(player.click);
         	int nextIx  = ixSelectableActual;
         	if (nextIx < 0 || nextIx >= nSelect)
			{
				nextIx = dpaIxFirstInPage();
			}
			else
			{
				int nextRow = selectablesPos[nextIx].f;
				int nextCol = selectablesPos[nextIx].i;
				
				// "Right" runs along the row, then to the start of the next row, and from the last
				// cell wraps to cell (0,0).
				if (nextCol < nCols-1)
					nextIx       = SelectablePosToIx(nextRow, nextCol + 1);
				else if (nextRow < nFilas-1)
					nextIx       = SelectablePosToIx(nextRow + 1, 0);
				else
					nextIx       = SelectablePosToIx(0, 0);

				if (!SelectableActivo(nextIx))
				{ 
					// Same fallback as for "up", but stepping forward and wrapping to 0.
					for (int ii = nSelect + 1, i = 0; i < ii; i++) 
					{
						nextIx++;
						if (nextIx >= nSelect-1)
							nextIx = 0;
						if (SelectableActivo(nextIx))
							break;
					}
				}
			}

			ixSelectableActual    = nextIx;
			dpaSelect( ixSelectableActual );
		}
		else if (value == (int) naveCtrlr.EDpControlsDef.left) {
 			player.PlayAudioHud(player.click);
         
		 	int nextIx  = ixSelectableActual;
         	if (nextIx < 0 || nextIx >= nSelect)
			{
				nextIx = dpaIxFirstInPage();
			}
			else
			{
				int nextRow = selectablesPos[nextIx].f;
				int nextCol = selectablesPos[nextIx].i;
				
				// "Left" mirrors "right": it goes to the end of the previous row, and from cell
				// (0,0) to the first button.
				if (nextCol > 0)
					nextIx       = SelectablePosToIx(nextRow, nextCol - 1);
				else if (nextRow > 0)
					nextIx       = SelectablePosToIx(nextRow - 1, nCols-1);
				else 
					nextIx       = dpaIxFirstInPage();

				if (!SelectableActivo(nextIx))
				{ 
					for (int ii = nSelect + 1, i = 0; i < ii; i++) 
					{
						nextIx--;
						if (nextIx <= 0)
							nextIx = nSelect - 1;
						if (SelectableActivo(nextIx))
							break;
					}
				}
			}

			ixSelectableActual    = nextIx;
			dpaSelect( ixSelectableActual );

		}
		else if (value == (int) naveCtrlr.EDpControlsDef.down)
		{
 			player.PlayAudioHud(player.click);
         	int nextIx  = ixSelectableActual;
         	if (nextIx < 0 || nextIx >= nSelect)
			{
				nextIx = dpaIxFirstInPage();
			}
			else
			{
				int nextRow = selectablesPos[nextIx].f;
				int nextCol = selectablesPos[nextIx].i;
				
				// "Down" never wraps: from the bottom row, or onto an inactive target, it goes to
				// the first button.
				if (nextRow < nFilas-1)
					nextIx       = SelectablePosToIx(nextRow + 1, nextCol);
				else
 					nextIx       = dpaIxFirstInPage();

				if (!SelectableActivo(nextIx))
					nextIx       = dpaIxFirstInPage();
			}

			ixSelectableActual    = nextIx;
			dpaSelect( ixSelectableActual );
		}
		else if (value == (int) naveCtrlr.EDpControlsDef.a)
		{
 			player.PlayAudioHud(player.click);
			if (ixSelectableActual < 0 || ixSelectableActual >= nSelect)
         		ixSelectableActual    = dpaIxFirstInPage();

         	if (ixSelectableActual >= 0 && ixSelectableActual < nSelect)
         	{
				// A press only fires a submit when the event system's selection already matches
				// the cursor; otherwise the first press only moves the visual selection onto the
				// cursor.
				GameObject pulsado = EventSystem.current.currentSelectedGameObject;

				if (pulsado == null)
					dpaSelect( ixSelectableActual );
				else if (pulsado == selectables[ixSelectableActual].gameObject)
					ExecuteEvents.Execute(selectables[ixSelectableActual].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
				else
				{
					Debug.Log(" return  en selectable que no es el activo");
          		 	dpaSelect( ixSelectableActual );
				}
         	}
		}
    }

	private
    bool SelectableActivo(int qIx)
    {
        // A button counts only if it is shown in the hierarchy and its component is enabled.
        return selectables[qIx].gameObject.activeInHierarchy && selectables[qIx].enabled;
    }

	private
    int SelectablePosToIx(int nfila, int ncol)
    {
		int nn = selectables == null ? 0 : selectables.Length;
 		// This is a linear search, since positions are stored per button; a cell with no button,
 		// such as a gap in a short last row, falls back to the first button.
 		for (int i = 0; i < nn; i++) {
			if (selectablesPos[i].i == ncol && selectablesPos[i].f == nfila)
				return i;
		}

        return dpaIxFirstInPage();
    }

	private
	int dpaIxFirstInPage()
	{
		int nn = selectables == null ? 0 : selectables.Length;
		// Returns ixInic only when it indexes a collected button, otherwise 0.
		if (ixInic >= 0 && ixInic < nn)
			return ixInic;
	
		return 0;
	}

	private
	void dpaSelect(int ix)
	{
		int nSelect = selectables != null ? selectables.Length : 0;
		// The range check is on ixSelectableActual rather than ix, so callers set it first. Focus
		// is moved only in gamepad mode, so mouse and touch use leave the event system's selection
		// alone.
		if (ixSelectableActual >= 0 && ixSelectableActual < nSelect && player.modeDpad)
			selectables[ix].Select();
	}	
  
	public 
	void Show()
	{
		// Increments a named counter each time the panel opens.
		player.GstUpdt_Incr("nGrAcceso");

		// Fill is zeroed before activation; DoFillInImage then sets fill to 1 and scale to 0 in
		// the same call, before the first frame is drawn.
		panelImage.fillAmount = 0f;
		panelImage.gameObject.SetActive(true);
		StartCoroutine( DoFillInImage (panelImage.gameObject, panelImage, timeToFadeIn) );

		// UpdtContent runs before InicDp, so the tiles and buttons are laid out and enabled before
		// the navigation grid is read.
		UpdtContent(resetSelecc: true);
		player.PlayAudioHud(player.popupOn);
		InicDp();
	}

	public 
	void Close()
	{
		panelImage.fillAmount = 1f;

		player.PlayAudioHud(player.popupOff);
		// A coroutine cannot run on an inactive object, so in that case the image is just hidden
		// without animation.
		if (gameObject.activeInHierarchy)
			StartCoroutine( DoFillOutImage (panelImage.gameObject, panelImage, timeToFadeOut) );
		else
			panelImage.gameObject.SetActive (false);
    }

	public
	bool IsActive(){
		return gameObject.activeInHierarchy;
	}

	public
	void Activar(bool on)
	{
		if (on)
		{
			panelImage.fillAmount = 0f;
			panelImage.gameObject.SetActive(true);
			StartCoroutine( DoFillInImage (panelImage.gameObject, panelImage, timeToFadeIn) );

			UpdtContent(resetSelecc: true);
			player.PlayAudioHud(player.popupOn);
			InicDp();
		}
		else
		{
			panelImage.fillAmount = 1f;

			player.PlayAudioHud(player.popupOff);
			if (gameObject.activeInHierarchy)
				StartCoroutine( DoFillOutImage (panelImage.gameObject, panelImage, timeToFadeOut) );
			else
				panelImage.gameObject.SetActive (false);
    	}
	}

	[ContextMenu("Read Grades Array")]
	public
	void ReadGradesArray()
	{
		// Two passes are made: count the matching children, then fill an array of exactly that
		// size in child order. With no match, the previous array is kept.
		int nn = 0;
		for (int i= 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).name.StartsWith(imgsPrefix) )
				nn ++;	
		}
		

		if (nn <= 0) return;

		pGrados = new PanelGrade[nn];
		int nac = 0;
		for (int i= 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).name.StartsWith(imgsPrefix) )
			{
				PanelGrade pg = transform.GetChild(i).GetComponent<PanelGrade>();
				// Each tile's indice is its position among the matching children, not among all
				// children.
				pg.indice = nac;
				pGrados[nac] = pg;
				nac ++;	
			}
		}
	}

	public
	void UpdtContent(bool resetSelecc = false)
	{
		// This checks only the object's own active flag, so it still rebuilds while a parent is
		// inactive.
		if (!gameObject.activeSelf)
			return ;

		ctoActual     = player.circuitSelecc;
		gradeActual   = player.gradoActual;
		gradeActivo   = player.gradoSelecc;
		gradosEnCto   = gamedefsCtrlr.circuits[ctoActual].grades.Length;

		// The grid size is chosen by grade count: 13 or more gives 4x4, 10 to 12 gives 4 rows of
		// 3, and 9 or fewer gives 3x3; for example, 10 grades give 4 rows and 3 columns.
		if (gradosEnCto > 12)  //4x4
		{
			rows = 4;
			cols = 4;
		}
		else if (gradosEnCto > 9) 	//4x3
		{
			rows = 4;
			cols = 3;
		}
		else  ///3x3
		{
			rows = 3;
			cols = 3;
		}

		if (resetSelecc)
        	selecActual = -1;

    	panelWinWidth  = Mathf.FloorToInt(panelRect.rect.width);
    	panelWinHeight = Mathf.FloorToInt(panelRect.rect.height);

      	// Integer division. Example: width 500, MarginHorInic 10, spacing 10, 3 columns gives (500
      	// - 40) / 3 = 153, which is then clamped to maxImgsWidth 140.
      	imgsWidth      = Mathf.FloorToInt((panelWinWidth - (2*MarginHorInic + (cols-1) * imgsSpaceHoriz)) / cols);
		imgsHeight     = Mathf.FloorToInt((panelWinHeight - (MarginTop + MarginBottom + (rows-1) * imgsSpaceHoriz)) / rows);

		if (imgsWidth > maxImgsWidth)   imgsWidth  = maxImgsWidth;
		if (imgsHeight > maxImgsHeight) imgsHeight = maxImgsHeight;

		// Width is capped to height, so a tile is never wider than tall; height may still exceed
		// width.
		if (imgsWidth > imgsHeight)
			imgsWidth = imgsHeight;

		// Example: 140-wide tiles with spacing 10 in 3 columns give anchoTot 450 and MarginHor
		// (500 - 450) / 2 = 25; the total counts one extra gap.
		anchoTot       = (imgsWidth  + imgsSpaceHoriz) * cols;
		MarginHor      = Mathf.FloorToInt((panelWinWidth - anchoTot) / 2);

		int aux = -1;

		// aux is the first user record of this circuit. Grade i is read at aux + i, so one
		// circuit's records are expected to be consecutive and in grade order.
		for (int i =0; i < gamedefsCtrlr.userCtos.Length; i ++)
		{
			if (gamedefsCtrlr.userCtos[i].cto == ctoActual)
			{
				aux = i;
				break;
			}
		}

		// Half-tile offsets are added so each anchored position is shifted by half a cell from the
		// panel's top-left.
		int imgOx = Mathf.FloorToInt(imgsWidth / 2);
		int imgOy = Mathf.FloorToInt(imgsHeight / 2);
		for (int i =0; i < pGrados.Length; i++)
		{
			if (i >= gradosEnCto)
				pGrados[i].gameObject.SetActive(false);
			else
			{

				int row    = Mathf.FloorToInt(i / cols); 
				int col    = i - row * cols;

				pGrados[i].rtGradeRect.sizeDelta       = new Vector2(imgsWidth, imgsHeight);
				// Y grows downward as a negative value. Example: 140x140 tiles, MarginHor 25,
				// MarginTop 60, column 1, row 0 give (70 + 25 + 150, -70 - 60) = (245, -130).
				pGrados[i].rtGradeRect.anchoredPosition= new Vector2(imgOx + MarginHor + (imgsWidth  + imgsSpaceHoriz) * col,
			 	                                                     -imgOy - MarginTop - (imgsHeight + imgsSpaceVert) * row);


				int ciIx = gamedefsCtrlr.circuits[ctoActual].idSpriteCto;
				int grIx = gamedefsCtrlr.circuits[ctoActual].grades[i].idSpriteGrad;

				// The sprite set is chosen by the circuit's sprite id and the image within it by
				// the grade's sprite id.
				pGrados [i].iGradeImg.sprite = repoSprites.spritesBadges[ ciIx ].arraySprites[grIx];

				Grade gr     = gamedefsCtrlr.circuits[ctoActual].grades[i];
				usrCtoReg regusr = gamedefsCtrlr.userCtos[i + aux];

				int puntos   = regusr.gradPuntos;
				// The bars show fractions: points over the grade's total points, and games over
				// total games. A record with status 2 always shows a full games bar.
				pGrados[i].iPctgPuntos.fillAmount   = (float)(puntos * 1f/gr.totPuntosEnGrade);

				int games   = (regusr.status == 2) ? gr.totGamesEnGrade : regusr.gamesCompletos;
				pGrados[i].iPctgGames.fillAmount	= (float)(games * 1f/  gr.totGamesEnGrade);

				// Points text is blank only when there are 0 points and the grade is not active;
				// an active grade shows "0".
				pGrados[i].iGradePuntos.text        = puntos == 0 && !regusr.gradActivo ? string.Empty : puntos.ToString();
				pGrados[i].iGradePuntos.color		= regusr.gradActivo ? colorPuntosActivo : colorPuntosNormal;

				pGrados[i].iGradeActivo.enabled	    = regusr.gradActivo;
				pGrados[i].iGradeActivo2.enabled    = regusr.gradActivo;

				pGrados[i].iGradeActual.enabled	    = (i == gradeActual);
				pGrados[i].iGradeActual2.enabled    = (i == gradeActual);

				// The border colour takes the first rule that fits: current grade, then status 2,
				// then any other status.
				if (i == gradeActual)
				{
					pGrados[i].iGradeActual.color = colorMarcoGradoActual;
					pGrados[i].iGradeActual2.color = colorMarcoGradoActual;
					pGrados[i].iGradeBorder.color = colorMarcoGradoActual;
				}
				else if(regusr.status == 2)
				{
					pGrados[i].iGradeBorder.color = colorMarcoStatus2;
				}
				else
				{
					pGrados[i].iGradeBorder.color = colorMarcoStatus01;
				}

				// The tile is drawn in the "lit" colour once it has points or is the active grade.
				if (puntos > 0  || regusr.gradActivo)
				{
					pGrados[i].iGradeImg.color = colorImgGradoStatus12;
				}
				else
				{
					pGrados[i].iGradeImg.color = colorImgGradoStatus0;
				}
				
				// All selection frames are cleared here; GradeSelecc at the end redraws the one
				// for selecActual.
				pGrados[i].iGradeBorderSel.enabled = false;

				// Star tiers are tested from A down and the first threshold reached wins; 0
				// points, or fewer than puntosStarC, hide the stars.
				if (puntos != 0)
				{
					if (puntos >= gr.puntosStarA)
						PintaStars(i, on: true, c: repoSprites.colorGradoStarA);
					else if (puntos >= gr.puntosStarB)
						PintaStars(i, on: true, c: repoSprites.colorGradoStarB);
					else if (puntos >= gr.puntosStarC)
						PintaStars(i, on: true, c: repoSprites.colorGradoStarC);
					else
						PintaStars(i, on: false, c: new Color(1, 1,1));
				}
				else
				{
						PintaStars(i, on: false, c: new Color(1, 1,1));
				}


				pGrados[i].gameObject.SetActive(true);
			} 
		}

		// Three equal buttons span the panel: width 500 gives (500 - 40) / 3 = 153, placed at x
		// 10, 173 and 336 for reset, close and select. Height and y are kept.
		int buttonW   = Mathf.FloorToInt((panelWinWidth - (2 * MarginHorInic + 2 * imgsSpaceHoriz))/3);

		float butH    = bReset.rectTransf.sizeDelta.y;
		float butY    = bReset.rectTransf.anchoredPosition.y;

		bReset.rectTransf.sizeDelta         = new Vector2(buttonW, butH);
		bReset.rectTransf.anchoredPosition  = new Vector2(MarginHorInic, butY);

		bClose.rectTransf.sizeDelta         = new Vector2(buttonW, butH);
		bClose.rectTransf.anchoredPosition  = new Vector2(MarginHorInic + 1 * (buttonW + imgsSpaceHoriz), butY);

		bSelect.rectTransf.sizeDelta        = new Vector2(buttonW, butH);
		bSelect.rectTransf.anchoredPosition = new Vector2(MarginHorInic + 2 * (buttonW + imgsSpaceHoriz), butY);

		// With selecActual at -1, GradeSelecc returns at once and only the button state is
		// refreshed.
		GradeSelecc(selecActual);
		ShowButonState();
	}

	private
	void PintaStars(int ix, bool on, Color c)
	{
    	// When the stars are turned off their colour is left unchanged, since it is set again when
    	// they are next turned on.
    	pGrados[ix].iGradeStar.enabled = on;
		pGrados[ix].iGradeStar2.enabled = on;
		pGrados[ix].iGradeStar3.enabled = on;
		pGrados[ix].iGradeStar4.enabled = on;

		if (on)
		{
			pGrados[ix].iGradeStar.color = c;
			pGrados[ix].iGradeStar2.color = c;
			pGrados[ix].iGradeStar3.color = c;
			pGrados[ix].iGradeStar4.color = c;
		}
	}

	private 
	void ShowButonState()
	{
		// There are four states: no valid selection or no user record disables both buttons,
		// status 2 allows reset only, zero points allow select only, and otherwise both are
		// enabled.
		if (selecActual < 0 || selecActual >= gradosEnCto)
		{
			bReset.Activar(false);
			bSelect.Activar(false);
		}
		else
		{
			usrCtoReg regUser = player.userCto(ctoActual, selecActual);
			if (regUser == null)
			{
				bReset.Activar(false);
				bSelect.Activar(false);
			}
			else if (regUser.status == 2)   ///super completado está permitido hacer reset
			{
				bReset.Activar(true);
				bSelect.Activar(false);
			}
			else if (regUser.gradPuntos == 0)
			{
				// A grade with no points allows select but not reset.
				bReset.Activar(false);
				bSelect.Activar(true);
			}
			else
			{
				bReset.Activar(true);
				bSelect.Activar(true);
			}
		} 
	}

	public
	void SelectGrade()
	{
		// An invalid selection plays a sound and does nothing else; the panel stays open.
		if (selecActual < 0 || selecActual >= gradosEnCto)
		{
			player.PlayAudioHud(player.clickAction);
			return ;
		}

		player.GstUpdt_Incr("nGrSelect");

		player.SelectNewGrade(selecActual); //Cambia la preselección del grado dentro de Circuito + cto
		Close ();
	}

	public
	void ResetGrade()
	{
		// Same guard as SelectGrade, but with the warning sound.
		if (selecActual < 0 || selecActual >= gradosEnCto)
		{
			player.PlayAudioHud(player.warning);
			return ;
		}

		player.GstUpdt_Incr("nGrreset");

		player.ResetGrade(selecActual);
		Close ();
	}


	public
	void GradeSelecc(int qGrade)
    {
 		// Out-of-range values, including -1 from a reset selection, leave the selection unchanged.
 		if (qGrade < 0 || qGrade >= gradosEnCto)
			return ; 

		if (animOnSelecc)
		{
			StartCoroutine( DoReScaleImage (pGrados[qGrade].rtGradeRect, timeToAnim, maxAnimZomm, -1f, 1f) );
		}

		// Only the previous frame is cleared before the new one is drawn, so one frame is shown at
		// a time.
		if (selecActual >= 0 && selecActual < gradosEnCto)
			pGrados[selecActual].iGradeBorderSel.enabled = false;

 		selecActual    = qGrade;
		pGrados[selecActual].iGradeBorderSel.enabled = true;
		pGrados[selecActual].iGradeBorderSel.sprite  = spriteMarcoSelcc;
	    pGrados[selecActual].iGradeBorderSel.color   = colorMarcoSelecc;

		// The gamepad cursor is set to the grade's index, so grade i is taken to be selectable i
		// in child order.
		ixSelectableActual = qGrade;
		dpaSelect( ixSelectableActual );

		ShowButonState();
		player.PlayAudioHud(player.click);
   }


	private
	IEnumerator DoFillInImage (GameObject panel, Image img, float timeToFill)
	{
		float fillamount = 1f;
		panel.SetActive(true);
		img.fillAmount = fillamount;
		float duration = timeToFill ;
		float startTime = Time.time;

		RectTransform rt   = panel.GetComponent<RectTransform>();
		// Only the axes enabled by scaleX or scaleY animate; the other axes stay at 1.
		float scX          = scaleX ? 0f : 1f;
		float scY          = scaleY ? 0f : 1f;
		rt.localScale      = new Vector3(scX, scY, 1f);

	   	while (true)
    	{
        	float timeDelta= Time.time - startTime;
         	if (timeDelta > duration)
            	break;

        	float t           = timeDelta / duration;
    	    // Without curves, the ease is sin(t·π/2); at t = 0.5 the scale is about 0.707.
    	    float factorScale = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0, 1, Mathf.Sin( t * Mathf.PI *0.5f));
			rt.localScale     = new Vector3( scaleX? factorScale : 1, scaleY ? factorScale : 1, 1);

			// Waiting zero seconds resumes on a later frame, so the loop advances about once per
			// frame.
			yield return new WaitForSeconds (0.000f);
    	}

			// The end values are set after the loop, since the last frame can stop short of t = 1.
			img.fillAmount = 1f;
			rt.localScale  = new Vector3(1f, 1f, 1f);

	}

	private
	IEnumerator DoFillOutImage (GameObject panel, Image img, float timeToFill)
	{
		float fillamount = 1f;
		img.fillAmount = fillamount;

		float duration = timeToFill ;
       	float startTime = Time.time;

		RectTransform rt   = panel.GetComponent<RectTransform>();
		rt.localScale      = new Vector3(1, 1, 1);

	   	while (true)
    	{
        	float timeDelta= Time.time - startTime;
         	if (timeDelta > duration)
            	break;

        	float t           = timeDelta / duration;
    	    // The mirror ease is cos(t·π/2), running from 1 down to 0; at t = 0.5 it is about
    	    // 0.707.
    	    float factorScale = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0, 1, Mathf.Cos( t * Mathf.PI * 0.5f));
			rt.localScale     = new Vector3( scaleX? factorScale : 1, scaleY ? factorScale : 1, 1);

			yield return new WaitForSeconds (0.000f);
    	}

			img.fillAmount = 1f;
			// The panel ends at zero scale and is deactivated, so it is hidden until the next
			// open.
			rt.localScale  = new Vector3(0, 0, 1f);
			panel.SetActive(false); 
	}

	private 
	IEnumerator DoReScaleImage( RectTransform rectSimbolo, float timeToFill, float maxScale, float startScale, float toScale)
	{
        float duration     = timeToFill; 
        float startTime    = Time.time;
		
		// A negative startScale means "start from the current x scale"; a negative toScale means
		// 1.
		if (startScale < 0) 
			startScale = rectSimbolo.localScale.x;
		else 
			rectSimbolo.localScale = new Vector3(startScale, startScale, startScale);

	  	if (toScale < 0) toScale = 1;
		float factor = 0f;

	   	while (true)
    	{
        	float timeDelta= Time.time - startTime;
         	if (timeDelta > duration)
            	break;

        	float t           = timeDelta / duration;
    	    // The first phase grows from startScale to maxScale over one duration with a sine
    	    // ease.
    	    factor            = Mathf.Lerp(startScale, maxScale, Mathf.Sin( t * Mathf.PI *0.5f));
			rectSimbolo.localScale = new Vector3(factor, factor, factor);
			
			yield return new WaitForEndOfFrame();
    	}

	   	startTime = Time.time;
		while (true)
    	{
        	float timeDelta= Time.time - startTime;
         	if (timeDelta > duration)
            	break;

        	float t           = timeDelta / duration;
    	    // The second phase runs from maxScale at t = 0 down to toScale at t = 1, so the whole
    	    // pulse lasts twice the duration; with the defaults it runs from 1 to 1.5 and back to
    	    // 1 over 1.2 seconds.
    	    factor            = Mathf.Lerp(toScale, maxScale, Mathf.Cos( t * Mathf.PI *0.5f));
			rectSimbolo.localScale = new Vector3(factor, factor, factor);
			
			yield return new WaitForEndOfFrame();
    	}

		// The end scale is set after the loop, since the last frame can stop short of t = 1.
		rectSimbolo.localScale = new Vector3(toScale, toScale, toScale);

	}

}
