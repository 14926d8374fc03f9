/*
 * Builds and animates ghost copies of annotated symbols, checks the player's symbol annotations
 * against the solver's results, and keeps the progress sliders, summary filters and helper panel
 * in step with them. Moving a symbol to an answer follows one path: ResumenSymbToAnswer or
 * ResumenTruesToAnswers starts a coroutine held in corutResumenToAnswers,
 * DoPseudoBeginDragPSymbTrueToAnswer works out the start point, GeneraDragImageSymbTrue lays out
 * the drag frames, and PseudoDragPropToAnswer animates them. The state shared by these parts is
 * lsSymbs, which is indexed both by SymbCtrlr.ixLsSymbs and by the symbIx of each
 * solvereye.solverInfo entry. Annotation 10 means a symbol is marked true and 20 means it is
 * marked false. Each check only counts clues whose index is below numMaxPistas.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Firebase.Analytics;

public partial class PgCtrlrGame2 : MonoBehaviour
{    
	/// <summary>
	/// Sizes the drag frames to the first answer slot and copies the sprite and colour of each
	/// outline frame into them, using a layout that depends on ixProp. An ixProp of 0 shows one
	/// frame, 1 shows two side by side, 3 shows two stacked, and 4 shows up to four in a 2x2 grid.
	/// Any other ixProp changes only the size of rtDragTrues and still returns true. It returns
	/// false, and builds nothing, when aprop is null or its index is past the end of lsSymbs.
	/// </summary>
	bool GeneraDragImageSymbTrue(SymbCtrlr aprop)
	{
		if (aprop == null) return false;
		int iprop   = aprop.ixLsSymbs;
		int nSymbs  = (lsSymbs != null)?lsSymbs.Count:0;
		if (iprop >= nSymbs) return false;
		AnotatSymb anotatel = lsSymbs[iprop];

		float aW = panelAnswers.imagenesRect[0].rect.width;
		float aH = panelAnswers.imagenesRect[0].rect.height;
		rtDragTrues.sizeDelta = new Vector2(aW,aH);

		// One frame at the origin. rtDragTruesPc goes to its centre offset, so a 100x80 slot gives
		// (50,-40).
		if (anotatel.ixProp == 0)
		{
			RectTransform rtImMarc = imDragMarcos[0].transform.GetComponent<RectTransform>();
			rtImMarc.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;
			rtImMarc.anchoredPosition = new Vector2(0,0);

			Image im = aprop.outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();
			imDragSymbs[0].sprite = im.sprite;
			imDragSymbs[0].color  = im.color;
			// Only frame 0 is shown, at the starting alpha, and frames 1 to 3 are hidden so
			// nothing is left over from an earlier drag.
			for (int ii = 0; ii < 4; ii++)
			{
				if (ii == 0)
				{
					imDragMarcos[ii].gameObject.SetActive(true);
					Color co = imDragMarcos[ii].color;
					co.a = psDragStartAlpha;
					imDragMarcos[ii].color = co;
					co = imDragSymbs[ii].color;
					co.a = psDragStartAlpha;
					imDragSymbs[ii].color = co;
				}
				else imDragMarcos[ii].gameObject.SetActive(false);
			}

			rtDragTruesPc.anchoredPosition = new Vector2(rtImMarc.sizeDelta.x*0.5f,-rtImMarc.sizeDelta.y*0.5f);
		}
		if (anotatel.ixProp == 1)
		{
			RectTransform rtImMarc = imDragMarcos[0].transform.GetComponent<RectTransform>();
			rtImMarc.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;
			rtImMarc.anchoredPosition = new Vector2(0,0);
			Image im = aprop.outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();
			imDragSymbs[0].sprite = im.sprite;
			imDragSymbs[0].color  = im.color;

			rtImMarc = imDragMarcos[1].transform.GetComponent<RectTransform>();
			rtImMarc.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;
			// The horizontal step between answer slot 1 and slot 0 puts the second frame where the
			// next column would be.
			float posx = panelAnswers.imagenesRect[1].anchoredPosition.x - panelAnswers.imagenesRect[0].anchoredPosition.x;
			rtImMarc.anchoredPosition = new Vector2(posx,0);
			im = aprop.outlineMarcos[1].transform.GetChild(0).GetComponent<Image>();
			imDragSymbs[1].sprite = im.sprite;
			imDragSymbs[1].color  = im.color;
			
			for (int ii = 0; ii < 4; ii++)
			{
				if (ii <= 1)
				{
					imDragMarcos[ii].gameObject.SetActive(true);
					Color co = imDragMarcos[ii].color;
					co.a = psDragStartAlpha;
					imDragMarcos[ii].color = co;
					co = imDragSymbs[ii].color;
					co.a = psDragStartAlpha;
					imDragSymbs[ii].color = co;
				}
				else imDragMarcos[ii].gameObject.SetActive(false);
			}

			// The x of rtDragTruesPc is the column step and its y is half the frame height down.
			rtDragTruesPc.anchoredPosition = new Vector2(posx,-rtImMarc.sizeDelta.y*0.5f);

		}
		if (anotatel.ixProp == 3)
		{
			RectTransform rtImMarc = imDragMarcos[0].transform.GetComponent<RectTransform>();
			rtImMarc.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;
			rtImMarc.anchoredPosition = new Vector2(0,0);
			Image im = aprop.outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();
			imDragSymbs[0].sprite = im.sprite;
			imDragSymbs[0].color  = im.color;

			rtImMarc = imDragMarcos[1].transform.GetComponent<RectTransform>();
			rtImMarc.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;
			// The slot at index colsAnswrs is taken as the one directly below slot 0, so its y
			// offset from slot 0 gives the row step. With 3 columns, slot 3 is used.
			int colprim = panelAnswers.colsAnswrs;
			int idxprim = colprim;
			float posy = panelAnswers.imagenesRect[idxprim].anchoredPosition.y - panelAnswers.imagenesRect[0].anchoredPosition.y;
			rtImMarc.anchoredPosition = new Vector2(0,posy);
			im = aprop.outlineMarcos[1].transform.GetChild(0).GetComponent<Image>();
			imDragSymbs[1].sprite = im.sprite;
			imDragSymbs[1].color  = im.color;
			
			for (int ii = 0; ii < 4; ii++)
			{
				if (ii <= 1)
				{
					imDragMarcos[ii].gameObject.SetActive(true);
					Color co = imDragMarcos[ii].color;
					co.a = psDragStartAlpha;
					imDragMarcos[ii].color = co;
					co = imDragSymbs[ii].color;
					co.a = psDragStartAlpha;
					imDragSymbs[ii].color = co;
				}
				else imDragMarcos[ii].gameObject.SetActive(false);
			}

			rtDragTruesPc.anchoredPosition = new Vector2(rtImMarc.sizeDelta.x*0.5f,posy);

		}
		if (anotatel.ixProp == 4)
		{
			// A quadrant counts as filled when either its main or its secondary value id is 0 or
			// more. Empty quadrants get no frame.
			bool[] dosQTzts = new bool[4];
			for (int ii = 0; ii < 4; ii++)
			{
				InfSim isi  = anotatel.isims[ii];
				dosQTzts[ii] =  isi.idValorPpal >= 0 || isi.idValorSec >= 0; 
			}

			Vector2 szimag = panelAnswers.imagenesRect[0].sizeDelta;
			float px1x2 = panelAnswers.imagenesRect[1].anchoredPosition.x - panelAnswers.imagenesRect[0].anchoredPosition.x;
			float py1x2 = panelAnswers.imagenesRect[panelAnswers.colsAnswrs].anchoredPosition.y - panelAnswers.imagenesRect[0].anchoredPosition.y;
			for (int jj = 0; jj < 4; jj++)
			{
				if (!dosQTzts[jj])
				{
					imDragMarcos[jj].gameObject.SetActive(false);
					continue;
				}
				RectTransform rtImMarc = imDragMarcos[jj].transform.GetComponent<RectTransform>();
				rtImMarc.sizeDelta = szimag;
				// Quadrant 0 sits at (0,0), 1 at (step x,0), 2 at (0,step y) and 3 at (step x,step
				// y).
				float posxa = (jj==0 || jj==2)?0:px1x2;
				float posya = (jj==0 || jj==1)?0:py1x2;
				rtImMarc.anchoredPosition = new Vector2(posxa,posya);
				Image im = aprop.outlineMarcos[jj].transform.GetChild(0).GetComponent<Image>();
				imDragSymbs[jj].sprite = im.sprite;
				imDragSymbs[jj].color  = im.color;
				
					Color co = imDragMarcos[jj].color;
					co.a = psDragStartAlpha;
					imDragMarcos[jj].color = co;
					co = imDragSymbs[jj].color;
					co.a = psDragStartAlpha;
					imDragSymbs[jj].color = co;
					imDragMarcos[jj].gameObject.SetActive(true);
			}
			// For the grid, the reference point sits at the offset of the bottom-right cell.
			rtDragTruesPc.anchoredPosition = new Vector2(px1x2,py1x2);
		}
		return true;
	}

	/// <summary>
	/// GetAnswerPos turns the symbol and optional target into a slot, and a negative slot ends the
	/// call. Any animation already running is stopped first, so only one ghost moves at a time.
	/// </summary>
	public void ResumenSymbToAnswer(int ixlSSymb,int ixAnswerTarget = -1)
	{
		int ixAnswer = GetAnswerPos(ixlSSymb,ixAnswerTarget);
		if (ixAnswer < 0) return;
		SymbCtrlr syprop = GetSymbCtrlr(ixlSSymb);
		if (syprop == null) return;
		if(corutResumenToAnswers != null) StopCoroutine(corutResumenToAnswers);
		corutResumenToAnswers = StartCoroutine(DoPseudoBeginDragPSymbTrueToAnswer(syprop,ixAnswer));
	}

	/// <summary>
	/// Animates every symbol in the true-summary list to its answer, one after another.
	/// </summary>
	public void ResumenTruesToAnswers()
	{
		if(corutResumenToAnswers != null)
		{
			StopCoroutine(corutResumenToAnswers);
			corutResumenToAnswers = null;
		}
		corutResumenToAnswers = StartCoroutine(DoResumenTruesToAnswers());
	}

	/// <summary>
	/// Each move is awaited before the next begins. A symbol goes to the first position
	/// ListaPosSymb returns for it with argument 1, and a symbol with no position is skipped.
	/// </summary>
	IEnumerator DoResumenTruesToAnswers()
	{
		int nts = rtResumenTruesContent.childCount;
		for (int ii = 0; ii < nts; ii++)
		{
			SymbCtrlr syprop = rtResumenTruesContent.GetChild(ii).GetChild(0).GetComponent<SymbCtrlr>(); //El primer child lo es del fondo, y luego viene el SymbCtrlr
			List<int> lixansers = solvereye.ListaPosSymb(lsSymbs[syprop.ixLsSymbs],1);
			if (lixansers.Count > 0)
			{
				yield return StartCoroutine(DoPseudoBeginDragPSymbTrueToAnswer(syprop,lixansers[0]));
			}
		}

	}

	/// <summary>
	/// Finds the centre of the symbol's first outline frame and a scale that shrinks or grows the
	/// ghost from the symbol's size to the answer slot's size. It then builds the ghost and runs
	/// the drag for dragDuration.
	/// </summary>
	IEnumerator DoPseudoBeginDragPSymbTrueToAnswer(SymbCtrlr aprop,int ixAnswer)
	{
		Canvas canvas = player.mainCanvasCanvas;
		RectTransform trp = aprop.outlineMarcos[0].gameObject.transform.GetComponent<RectTransform>();
		float pW = trp.rect.width*0.5f;
		float pH = trp.rect.height*0.5f;
		float aW = panelAnswers.imagenesRect[0].rect.width*0.5f;
		float aH = panelAnswers.imagenesRect[0].rect.height*0.5f;
		RectTransform rtProp = aprop.gameObject.GetComponent<RectTransform>();
		float pX = rtProp.localScale.x;
		float pY = rtProp.localScale.y;
		// The ratio of half sizes gives the starting scale, so a 40-wide frame going to an 80-wide
		// slot gives 0.5, which is then multiplied by the symbol's own local scale. A zero-sized
		// slot falls back to 1 so there is no division by zero.
		float sX = (aW != 0)?pW/aW:1;
		float sY = (aH != 0)?pH/aH:1;
		float faw = rtCanvas.localScale.x;
		float fah = rtCanvas.localScale.y;

		// The offset from the frame's pivot to its centre is half its size, times the canvas scale
		// and the symbol scale, with y negative because it points downward.
		Vector3 deltaPos = new Vector3(pW*faw*pX,-pH*fah*pY,0);
		Vector3 posOrigenWorldPos = canvas.transform.TransformPoint(trp.gameObject.transform.position + deltaPos);
		Vector3 posOrigen =  canvas.transform.InverseTransformPoint(posOrigenWorldPos);

		if (GeneraDragImageSymbTrue(aprop))
		{
			yield return StartCoroutine(PseudoDragPropToAnswer(aprop.ixLsSymbs,ixAnswer,posOrigen,sX*pX,sY*pY,dragDuration));
		}
		// The handle is cleared after the move finishes, and also when no ghost could be built, so
		// the next call does not stop a coroutine that has already ended.
		corutResumenToAnswers = null;
		
	}

	/// <summary>
	/// Runs the rect's position through the main canvas transform and back, the same way
	/// DoPseudoBeginDragPSymbTrueToAnswer does for its start point.
	/// </summary>
	Vector3 WorldPos(RectTransform rtt)
	{
		Canvas canvas = player.mainCanvasCanvas;
		Vector3 posOrigenWorldPos = canvas.transform.TransformPoint(rtt.gameObject.transform.position);
		return canvas.transform.InverseTransformPoint(posOrigenWorldPos);
	}

	/// <summary>
	/// Switches between the two pages while dragging, but only in the vertical layout and only when
	/// s2enS1 is off. The trigger is 40% of the canvas anchored x. With x = 500, page 1 moves to
	/// page 0 when posX is below -200, and page 0 moves to page 1 when posX is above 200.
	/// </summary>
	public void ChkDragPag(float posX)
	{		
		if (!player.isVertical) return;
		if (panelAnswers.s2enS1) return;
		if (pnlgamectrlr.GetPagActual() == 1)
 		{
			if (posX < -rtCanvas.anchoredPosition.x*0.4f)
			{
				pnlgamectrlr.SetPagActualScroll(0);
				// Returning here keeps the page-0 test from running in the same call just after
				// the switch.
				return;
			}
		}
		if (pnlgamectrlr.GetPagActual() == 0)
		{
			if (posX > rtCanvas.anchoredPosition.x*0.4f)
			{
				pnlgamectrlr.SetPagActualScroll(1);
				return;
			}
		}
	}


	//********************************************************************************
	//*********************** HI ILUMINAR PROPIEDAD SELECCIONADA *********************
	//********************************************************************************
	public void DesactivaPropSelected ()
	{
		// Does nothing while no property is selected. Otherwise it stops the pulse and resets all
		// three selection indices to -1.
		if (anotPropCtrlrSelecc != null)
		{
			if (corutAnimImagenPropSelecc != null) StopCoroutine(corutAnimImagenPropSelecc);
			corutAnimImagenPropSelecc = null;
			anotPropCtrlrSelecc.Desactiva();
			anotSymSelccIx = -1;
			anotSymbSelccPista = -1;
			anotSymbSeleccPropIx = -1;
		}
	}

	/// <summary>
	/// Any earlier pulse is stopped before a new one starts, so two coroutines never write the same
	/// alpha. Passing null just stops it.
	/// </summary>
	void ChkAnimPropSeleccImagen(Image im)
	{
		if (corutAnimImagenPropSelecc != null) StopCoroutine(corutAnimImagenPropSelecc);
		corutAnimImagenPropSelecc = null;
		if (im != null)
		{
			corutAnimImagenPropSelecc = AnimPropSeleccImagen(im);
			StartCoroutine(corutAnimImagenPropSelecc);
		}
	}

	/// <summary>
	/// Pulses the image's alpha along the acFadeImgAnot curve, using the fractional part of elapsed
	/// time times the speed. With a speed of 2, after 1.3 s ntimes is 2.6, so the curve is read at
	/// 0.6. The loop only ends when the image is destroyed or the coroutine is stopped.
	/// </summary>
	IEnumerator AnimPropSeleccImagen (Image im)
	{
		Color col = im.color;
		float tStart = Time.time;
		while (im != null) 
		{	
			float ntimes = animFadeImgPropVeloc*(Time.time - tStart);
			float posT = ntimes-Mathf.Floor (ntimes);
			col.a = acFadeImgAnot.Evaluate (posT);
			im.color = col;
			yield return new WaitForSeconds (0);
		}
		if (im != null) 
		{	
			col.a = 1;
			im.color = col;
		}	
		
	}

	/// <summary>
	/// Returns the index of the first entry with the same ixProp and equal isims, so duplicates are
	/// never added. When there is no match it appends a new entry, fills its variable info, and
	/// returns the new last index.
	/// </summary>
	int ChkLsSymbs (int iprop,InfSim[] isims)
	{
		int nAno =  (lsSymbs != null)?lsSymbs.Count:0;
		for (int ii = 0; ii < nAno; ii++)
		{
			if (lsSymbs[ii].ixProp != iprop) continue;
			if (!IsimsAreEqual(lsSymbs[ii].isims,isims)) continue;
			return ii;
		}
		
		lsSymbs.Add(new AnotatSymb(iprop,isims));
		FillInfoVarsFromSymb(lsSymbs[lsSymbs.Count-1]);
		return lsSymbs.Count-1;
	}

	bool IsimsAreEqual (InfSim[] isim1,InfSim[] isim2)
	{	
		//uso esta función porque da erro comparar los arrays directamente.
		//podemos tener un array null y esto da error
		if (isim1 == null && isim2 == null) return true;
		if (isim1 == null || isim2 == null) return false;
		// Two non-null arrays match only when their lengths are the same and each pair of elements
		// passes IsEqual in order.
		int nd =  isim1.Length;
		if (isim2.Length != nd) return false;
		for (int ii = 0; ii < nd; ii++)
		{
		  if (!isim1[ii].IsEqual(isim2[ii]) ) return false;
		}
		return true;
	}

	/// <summary>
	/// Runs the solver's clue log and clears the filters. It then rebuilds the summary if that view
	/// is open, and otherwise resets the clues.
	/// </summary>
	public void SymbsCalcTF()
	{
		solvereye.SolverPistasLog();
		CancelFiltros();
		if (resumenOn) 
		{
			ActivaResumen();
		}
		else
		{
			ResetPistas();
		}
	}

	/// <summary>
	/// The solver mode is checked before the summary mode, and annotations are the fallback. The
	/// info button below uses the same order.
	/// </summary>
	public void SwitchMenuARS ()
	{
		if (solverOn)
		{
			SwitchMenuSolver();
		}
		else if (resumenOn)
		{
			SwitchMenuResumen();
		}
		else SwitchAnotations();
	}

	public void BtarsPanelInfo()
	{
		if (solverOn)
		{
			pinfo.Open("howsolver");
		}
		else if (resumenOn)
		{
			pinfo.Open("resumentool");
		}
		else
		{
			pinfo.Open("howanotations");
		}
	}

	/// <summary>
	/// Both the answer progress and the clue progress depend on one test: every counted annotation
	/// is correct and numPistas has reached numMaxPistas. When it holds, the answer sliders show
	/// the share of correct user answers and the consistency icons go off. When it fails, the
	/// answer sliders are hidden and the clue progress is shown instead.
	/// </summary>
	public void ChkAnswersInMenus(bool cleanDestacadores = true)
	{
		if (!started) return;

		bool allok = SymbsAnotAllok();
		if (allok && numPistas >= numMaxPistas)
		{
			imStepAnswersIco.color = imStepOn;
			sldrAnswersSteps.gameObject.SetActive(true);
			imStepAnswersIcoResumen.color = imStepOn;
			sldrAnswersStepsResumen.gameObject.SetActive(true);
			float porc = solvereye.UserAnswersOkPorcentaje();
			sldrAnswersSteps.value = porc;
			sldrAnswersStepsResumen.value = porc;
			imConsistIco.color = imStepOff;
			imSolverConsistOn.color = imStepOff;
			imStepAnswersOnOff.gameObject.SetActive(true);
			imStepAnswersResumenOnOff.gameObject.SetActive(true);
			imStepAnswersOnOff.sprite = spOn;
			imStepAnswersResumenOnOff.sprite = spOn;
		}
		else
		{
			imStepAnswersIco.color = imStepOff;
			sldrAnswersSteps.gameObject.SetActive(false);
			imStepAnswersIcoResumen.color = imStepOff;
			sldrAnswersStepsResumen.gameObject.SetActive(false);
			imConsistIco.color = imStepOn;
			imSolverConsistOn.color = imStepOn;
			imStepAnswersOnOff.gameObject.SetActive(true);
			imStepAnswersResumenOnOff.gameObject.SetActive(true);
			imStepAnswersOnOff.sprite = spOff;
			imStepAnswersResumenOnOff.sprite = spOff;
		}

		if (allok && numPistas >= numMaxPistas)
		{
			imStepIco.color = imStepOff;
			sldrSteps.gameObject.SetActive(false);
			imStepCluesOnOff.gameObject.SetActive(true);
			imStepCluesOnOff.sprite = spOff;
		}
		else
		{
			imStepIco.color = imStepOn;

			// The clue-step slider only appears once all clues are in use. Before that, there is
			// no meaningful step progress to show.
			if (numPistas >= numMaxPistas) {
				sldrSteps.gameObject.SetActive(true);
				sldrSteps.value = StepsPorcentaje();
			} else {
				sldrSteps.gameObject.SetActive(false);
			}
		
			imStepCluesOnOff.gameObject.SetActive(true);
			imStepCluesOnOff.sprite = spOn;
		}

		// The helper panel's sliders copy whatever state and values the main sliders have just
		// been given.
		sldrStepsProf.gameObject.SetActive(sldrSteps.gameObject.activeInHierarchy);
		sldrStepsProf.value = sldrSteps.value;
		sldrAnswersStepsProf.value = sldrAnswersSteps.value;

		// By default the highlight for the next answer is cleared, because the answers may have
		// changed.
		if (cleanDestacadores)
		{
			profAnsw_Activo = false;
			DesactivaDestacadoresNextAnswer();
		}
	}

	/// <summary>
	/// A step of -1 means every annotation is correct, which gives 1. A step of 0, which includes
	/// no solver data, gives 0. Any other step is divided by max step + 1, so step 2 with a max
	/// step of 4 gives 2/5 = 0.4.
	/// </summary>
	float StepsPorcentaje()
	{
		int solverStepAct = SymbsAnotStep();
		if (solverStepAct < 0) return 1f;
		if (solverStepAct == 0) return 0;
		float maxStep = ((SymbsMaxStep()+1) + 0f);
		float actualsStep = (solverStepAct + 0f);
		return ((maxStep > 0)?actualsStep/maxStep:0);
	}

	/// <summary>
	/// Rebuilds the index lists of true and false annotated symbols, keeping only those that pass
	/// the active filters. Each of f0, f1 and f2 requires the matching iVar flag.
	/// </summary>
	void PrepListasSymbsTF()
	{
		int numLs = (lsSymbs != null)?lsSymbs.Count:0;
		ptrsTrues = new List<int>();
		ptrsFalse = new List<int>();
		for (int ii = 0; ii < numLs; ii++)
		{
			if (lsSymbs[ii] == null) continue;
			if (lsSymbs[ii].anotacion == 10)
			{
				bool okForFilt = true;
				if (f0 && !lsSymbs[ii].iVar0) okForFilt = false;
				if (f1 && !lsSymbs[ii].iVar1) okForFilt = false;
				if (f2 && !lsSymbs[ii].iVar2) okForFilt = false;
				// The pair filter needs duplaVar to be 0 or more. With no variable filter or two
				// of them on, any pair passes. With exactly one on, duplaVar must equal that
				// variable. With all three on, duplaVar must be 0, 1 or 2.
				if (fd && okForFilt)
				{
					if (lsSymbs[ii].duplaVar < 0)
					{
						 okForFilt = false;
					}
					else
					{
						bool fTT = false;
						if ((f0==f1) != f2) fTT = true;
						else
						{
							if (f0 && lsSymbs[ii].duplaVar == 0) fTT = true;
							if (f1 && lsSymbs[ii].duplaVar == 1) fTT = true;
							if (f2 && lsSymbs[ii].duplaVar == 2) fTT = true;
						}
						okForFilt = fTT;
					}
				}
				if (okForFilt) ptrsTrues.Add(ii);
			}
			else if (lsSymbs[ii].anotacion == 20)
			{
				bool okForFilt = true;
				if (f0 && !lsSymbs[ii].iVar0) okForFilt = false;
				if (f1 && !lsSymbs[ii].iVar1) okForFilt = false;
				if (f2 && !lsSymbs[ii].iVar2) okForFilt = false;
				if (okForFilt) ptrsFalse.Add(ii);
			}
		}
	}

	/// <summary>
	/// Each "no annotations" text shows only when its list is empty or has not been built.
	/// </summary>
	void ChkTxtsResumenViews()
	{
		int numTrues = (ptrsTrues != null)?ptrsTrues.Count:0;
		int numFalses = (ptrsFalse != null)?ptrsFalse.Count:0;
		
		txNoAnotTrues.gameObject.SetActive(numTrues == 0);
		txNoAnotFalse.gameObject.SetActive(numFalses == 0);
	}

	/// <summary>
	/// Shows as many filter buttons as there are gvars. The pair filter needs at least 1, the first
	/// two variable filters need 2, and the third needs 3. Icon sprites are only swapped for 2 or 3
	/// variables, so other counts keep whatever sprites were there before.
	/// </summary>
	void ChkButsResumenMenu()
	{
		int ngvars = (gvars != null)?gvars.Length:0;
		
		butResumenFiltraDupla.gameObject.SetActive(ngvars >= 1);
		butResumenFiltra1Var.gameObject.SetActive(ngvars >= 2);
		butResumenFiltra2Var.gameObject.SetActive(ngvars >= 2);
		butResumenFiltra3Var.gameObject.SetActive(ngvars >= 3);

		if (ngvars == 2)
		{
			filtro1Var.sprite = spV2_1;
			filtro2Var.sprite = spV2_2;
		}
		else if (ngvars == 3)
		{
			filtro1Var.sprite = spV3_1;
			filtro2Var.sprite = spV3_2;
			filtro3Var.sprite = spV3_3;
		}
		
		filtroDuplaOn.gameObject.SetActive(fd);
		filtro1VarOn.gameObject.SetActive(f0);
		filtro2VarOn.gameObject.SetActive(f1);
		filtro3VarOn.gameObject.SetActive(f2);

		// Once the solver has been activated, the answer-step button replaces the reset button.
		if (solverActivado)
		{
			butResumenAnswerStep.gameObject.SetActive(true);
			butResumenReset.gameObject.SetActive(false);
		}
		else
		{
			butResumenAnswerStep.gameObject.SetActive(false);
			butResumenReset.gameObject.SetActive(true);
		}

	}


	/// <summary>
	/// Checks lsSymbs directly rather than solver info, and skips symbols whose ixProp is
	/// numMaxPistas or more. It returns false when there are no symbols or when every counted
	/// symbol is still unannotated (0). Otherwise each counted symbol must carry 10 when realTF is
	/// 1, and 20 in all other cases.
	/// </summary>
	public bool SymbsAnotAllokMal ()
	{
		int nSy = (lsSymbs != null)?lsSymbs.Count:0;
		if (nSy == 0) return false;
		bool todasUnknown = true;
		for (int ii = 0; ii < nSy; ii++)
		{
			if (lsSymbs[ii].ixProp >= numMaxPistas) continue;

			if (lsSymbs[ii].anotacion != 0) todasUnknown = false;
		}
		if (todasUnknown) return false;
		
		for (int ii = 0; ii < nSy; ii++)
		{
			if (lsSymbs[ii].ixProp >= numMaxPistas) continue;
			
			int okAnota = (lsSymbs[ii].realTF == 1)?10:20;
			if (lsSymbs[ii].anotacion != okAnota) return false;
		}
		return true;
	}
	/// <summary>
	/// Checks only the symbols named by solver info entries, skipping clues past numMaxPistas, and
	/// requires 10 for realTF 1 and 20 otherwise. No solver info gives false. If every entry is
	/// skipped, the result is true.
	/// </summary>
	public bool SymbsAnotAllok()
	{
		int nSol = (solvereye.solverInfo != null)?solvereye.solverInfo.Count:0;
		if (nSol == 0) return false;
		
		for (int ii = 0; ii < nSol; ii++)
		{
			if (solvereye.solverInfo[ii].pistaIx >= numMaxPistas) continue;
			
			int iSimb = solvereye.solverInfo[ii].symbIx;
			int okAnota = (lsSymbs[iSimb].realTF == 1)?10:20;
			if (lsSymbs[iSimb].anotacion != okAnota) return false;
		}
		
		return true;
	}

	/// <summary>
	/// Goes through solver info in order and returns the step of the first counted entry whose
	/// annotation is wrong. It returns -1 when all are correct and 0 when there is no solver info.
	/// </summary>
	public int SymbsAnotStep()
	{
		int nSol = (solvereye.solverInfo != null)?solvereye.solverInfo.Count:0;
		if (nSol == 0) return 0;
		
		for (int ii = 0; ii < nSol; ii++)
		{
			if (solvereye.solverInfo[ii].pistaIx >= numMaxPistas) continue;
			
			int iSimb = solvereye.solverInfo[ii].symbIx;
			int okAnota = (lsSymbs[iSimb].realTF == 1)?10:20;
			if (lsSymbs[iSimb].anotacion != okAnota) return solvereye.solverInfo[ii].step;
		}
		return -1;
	}

	/// <summary>
	/// Returns 0 when there is no solver info or when no symbol it names has been annotated yet.
	/// That first check looks at all entries, including clues past the limit. Otherwise it returns
	/// the largest step among counted entries.
	/// </summary>
	public int SymbsMaxStep()
	{
		int nSol = (solvereye.solverInfo != null)?solvereye.solverInfo.Count:0;
		if (nSol == 0) return 0;
		bool todasUnknown = true;
		for (int ii = 0; ii < nSol; ii++)
		{
			int iSimb = solvereye.solverInfo[ii].symbIx;
			if (lsSymbs[iSimb].anotacion != 0) 
			{
				todasUnknown = false;
				break;
			}
		}
		if (todasUnknown) return 0;

		int maxStep = 0;
		for (int ii = 0; ii < nSol; ii++)
		{
			if (solvereye.solverInfo[ii].pistaIx >= numMaxPistas) continue;
			if (solvereye.solverInfo[ii].step > maxStep) maxStep = solvereye.solverInfo[ii].step;
		}
		return maxStep;
	}

	/// <summary>
	/// Same walk as SymbsAnotStep, but it returns the position of the first wrong entry in
	/// solverInfo, or -1 when there is none.
	/// </summary>
	public int SolverInfoNextDeduct()
	{
		int nSol = (solvereye.solverInfo != null)?solvereye.solverInfo.Count:0;
		if (nSol == 0) return -1;
		
		for (int ii = 0; ii < nSol; ii++)
		{
			if (solvereye.solverInfo[ii].pistaIx >= numMaxPistas) continue;
			int iSimb = solvereye.solverInfo[ii].symbIx;
			int okAnota = (lsSymbs[iSimb].realTF == 1)?10:20;
			if (lsSymbs[iSimb].anotacion != okAnota) return ii;
		}
		
		return -1;
	}

	/// <summary>
	/// Each clue row has two children. The second is used when annotations are showing and the
	/// first when they are not. An index out of range gives null.
	/// </summary>
	Transform PistaOrdenToTransform(int pistaIx)
	{
		int nPisY = (contentRect != null)?contentRect.transform.childCount:0;
		if (pistaIx < 0  || pistaIx >= nPisY) return null;
		Transform  rta = contentRect.transform.GetChild(pistaIx);
		return rta.GetChild(anotationsOn?1:0);
	}

	public void OpenProfDelayed(int inicFrom = 1)
	{
		StartCoroutine(WaitOpenProf(inicFrom));
	}

	/// <summary>
	/// Waits one yield before toggling the helper panel. If it is open, the panel closes. Otherwise
	/// it opens on the answer-step pages when everything is solved and all clues are in use, and on
	/// the annotation-step pages in every other case.
	/// </summary>
	IEnumerator WaitOpenProf (int inicFrom = 1)
	{
		yield return new WaitForSeconds(0.0f);
		if (profesor.EstaActivo()) profesor.Close();
		else if (SymbsAnotAllok() && numPistas >= numMaxPistas)
		{
			// The true and false lists are rebuilt first so the answer pages read the current
			// filters.
			PrepListasSymbsTF();
			string ptx = d.Dicc(42);
			profesor.Open(icoIxProf,ptx,string.Empty,false,sincolor,pPanAnswStep,true,pPanWhyNextAnswer,"Izq","Abajo",inicFrom,true,true);
		}
		else 
		{
			string ptx = d.Dicc(42);
			profesor.Open(icoIxProf,ptx,string.Empty,false,sincolor,pPanAnotStep,true,pPanWhyNextDeduct,"Izq","Abajo",inicFrom,true,true);
		}
	}


	/// <summary>
	/// In the vertical layout only the animated vertical panel is toggled. In the other layout this
	/// does the same toggle as WaitOpenProf, without the wait.
	/// </summary>
	public void OpenProf(int inicFrom = 1)
	{
		if (player.isVertical)
		{
			if (profVertical.EstaActivo()) profVertical.CloseAnim();
			else profVertical.ShowAnim();
		}
		else
		{
			if (profesor.EstaActivo()) profesor.Close();
			else if (SymbsAnotAllok() && numPistas >= numMaxPistas)
			{
				PrepListasSymbsTF();
				string ptx = d.Dicc(42);
				profesor.Open(icoIxProf,ptx,string.Empty,false,sincolor,pPanAnswStep,true,pPanWhyNextAnswer,"Izq","Abajo",inicFrom,true,true);
			}
			else 
			{
				string ptx = d.Dicc(42);
				profesor.Open(icoIxProf,ptx,string.Empty,false,sincolor,pPanAnotStep,true,pPanWhyNextDeduct,"Izq","Abajo",inicFrom,true,true);
			}
		}
	}

	public void StartAnswersSteps (bool resumenPanel)
	{
		StartCoroutine(WaitStartAnswersSteps(resumenPanel));
	}
	/// <summary>
	/// Moves to the requested panel first, waiting for each transition. Reaching the summary from
	/// the solver uses its own transition, and leaving the summary shows the solver. Only then does
	/// it open the helper on the answer-step pages, whatever the solved state.
	/// </summary>
	public IEnumerator WaitStartAnswersSteps (bool resumenPanel)
	{
		if (resumenPanel && !resumenOn) 
		{
			if (solverOn) 
			{
				yield return StartCoroutine(WaitGotoResumenFromSolver ());
			} 
			else 
			{
				yield return StartCoroutine(WaitActivaResumen());
			}
		}
		if (!resumenPanel && resumenOn) 
		{
			yield return StartCoroutine(WaitShowSolver());
		}
		string ptx = d.Dicc(42);
		profesor.Open(icoIxProf,ptx,string.Empty,false,sincolor,pPanAnswStep,true,pPanWhyNextAnswer,"Izq","Abajo",1,true,true);
	}

}
