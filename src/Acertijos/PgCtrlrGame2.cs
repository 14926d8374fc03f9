/*
 * Drives the clue page of a logic puzzle and holds the logic that picks its solving hints.
 * Coroutines animate the clue host panel, each clue row and the scroll views frame by frame; the
 * language methods map every UI Text to an index in a shared string list and then write translated
 * strings back through that index. SolverVarsInfo reads the true annotated symbols into
 * per-variable pair lists and counts, derives a value for each variable, and then picks which
 * variable to explain first, which symbol indices to point at and which label describes the hint.
 * Chk2VarsSenci, Chk2VarsDoble and the Symb* helpers read those same per-variable arrays, so
 * SolverVarsInfo must run before any of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PgCtrlrGame2 : MonoBehaviour {
	/// <summary>
	/// Grows the clue host panel from zero scale to full size over panHostPistasAnimDurac seconds,
	/// taking each frame's scale from acPanHostPistasScale at normalised time t = elapsed /
	/// duration. The content's anchored y is held at 0 on every frame so the list stays at its top
	/// while the panel grows. At the end the scale is set to exactly 1, because the last sampled
	/// frame rarely lands on t = 1. The scroll deceleration rate is then restored, which turns back
	/// on the inertia that SetScrolliniercia(false) sets to 0.
	/// </summary>
	private IEnumerator DoScaleInRtHost() {
		float duration = panHostPistasAnimDurac;
		float starttime = Time.time;
		AnimationCurve ac = acPanHostPistasScale;
		float t, ctime, factor;
		((Transform)rtPanHostPistas).localScale = new Vector3(0f, 0f, 1f);
		for (; ; ) {
			ctime = (Time.time - starttime);
			if (ctime > duration) break;
			t = (ctime / duration);
			factor = ac.Evaluate(t);
			((Transform)rtPanHostPistas).localScale = new Vector3(factor, factor, 1f);
			contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, 0f);
			// Waiting zero seconds resumes the loop on a later frame, so the loop runs once per
			// frame and never blocks.
			yield return new WaitForSeconds(0f);
		}
		((Transform)rtPanHostPistas).localScale = new Vector3(1f, 1f, 1f);
		contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, 0f);
		scroll.decelerationRate = scrollDecRate;
	}
	/// <summary>
	/// Eases the clue list's vertical normalised position to toVertNormPos, with autoScrollOn set
	/// for as long as it runs. The duration scales with the pixel distance, capped at
	/// maxTomeToScroll. Example: content 1000 high and viewport 400 give 600 scrollable pixels;
	/// moving from 0.2 to 0.7 is 300 px, so with velocScroll 600 it takes 0.5 s.
	/// </summary>
	private IEnumerator DoScrollContent(float toVertNormPos) {
		autoScrollOn = true;
		float vnpActual = scroll.verticalNormalizedPosition;
		float contentSizeV = contentRect.sizeDelta.y - scrollViewRect.sizeDelta.y;
		float dist = toVertNormPos - vnpActual;
		float duration = contentSizeV * Mathf.Abs(dist) / velocScroll;
		if (duration > maxTomeToScroll) duration = maxTomeToScroll;
		float starttime = Time.time;
		float t, ctime, factor;
		for (; ; ) {
			ctime = (Time.time - starttime);
			if (ctime > duration) break;
			t = (ctime / duration);
			// Sin(t·π/2) is an ease-out curve that reaches 1 at t = 1, and Lerp(0,1,x) only clamps
			// it to [0,1]. At t = 0.5 the factor is about 0.707, so about 71% of the distance is
			// covered by half time.
			factor = Mathf.Lerp(0f, 1f, Mathf.Sin((t * (float)Mathf.PI) * 0.5f));
			scroll.verticalNormalizedPosition = vnpActual + (dist * factor);
			yield return new WaitForSeconds(0f);
		}
		// Lands exactly on the target, since the loop breaks as soon as the elapsed time exceeds
		// the duration and its last frame can stop short.
		scroll.verticalNormalizedPosition = toVertNormPos;
		autoScrollOn = false;
	}
	/// <summary>
	/// Pops clue row numPista in after an optional delay: the row is shown at 0.01 scale and eased
	/// up to 1 with the same sine curve as the scroll. The clue's index in gpistas is used as the
	/// child index under contentTransf, so the rows must be in clue order.
	/// </summary>
	private IEnumerator DoAnimPista(int numPista, float delay) {
		int gpistas_length = (gpistas != null) ? gpistas.Length : 0;
		// When the index is past the clue array, or the array is null, the animation is skipped,
		// but the reset and answer check below still run.
		if (numPista < gpistas_length) {
			if (delay > 0f) yield return new WaitForSeconds(delay);
			Vector3 animScale = new Vector3(1f, 1f, 1f);
			// The row is shrunk before SetActive(true) so that it never shows at full size for one
			// frame.
			RectTransform pistaRect = ((Transform)contentTransf.GetChild(numPista)).GetComponent<RectTransform>();
			animScale.x = 0.01f;
			animScale.y = 0.01f;
			pistaRect.localScale = animScale;
			pistaRect.gameObject.SetActive(true);
			float duration = animPistaDuration;
			float starttime = Time.time;
			float t, ctime, factor;
			for (; ; ) {
				ctime = (Time.time - starttime);
				if (ctime > duration) break;
				t = (ctime / duration);
				factor = Mathf.Lerp(0f, 1f, Mathf.Sin((t * (float)Mathf.PI) * 0.5f));
				animScale.x = factor;
				animScale.y = factor;
				pistaRect.localScale = animScale;
				yield return new WaitForSeconds(0f);
			}
			animScale.x = 1f;
			animScale.y = 1f;
			pistaRect.localScale = animScale;
		}
		// Setting skipUpdatePista to -1 and rechecking the answers run last, so they only happen
		// once the row has reached full size.
		skipUpdatePista = -1;
		ChkAnswersInMenus(false);

	}
	/// <summary>
	/// Same eased scroll as DoScrollContent, but it acts on the true-symbol or false-symbol summary
	/// list picked by isSymbTrue. It does not touch autoScrollOn.
	/// </summary>
	private IEnumerator DoScrollLsSymbs(bool isSymbTrue, float toVertNormPos) {
		ScrollRect scroll = isSymbTrue ? scrlResumenTrues : scrlResumenFalses;
		RectTransform rtContent = isSymbTrue ? rtResumenTruesContent : rtResumenFalsesContent;
		RectTransform rtViewPort = isSymbTrue ? rtResumenTruesViewPort : rtResumenFalsesViewPort;
		float vnpActual = scroll.verticalNormalizedPosition;
		float contentSizeV = rtContent.sizeDelta.y - rtViewPort.sizeDelta.y;
		float dist = toVertNormPos - vnpActual;
		// The duration comes from the chosen list's own content and viewport heights, still
		// divided by velocScroll and capped by maxTomeToScroll.
		float duration = contentSizeV * Mathf.Abs(dist) / velocScroll;
		if (duration > maxTomeToScroll) duration = maxTomeToScroll;
		float starttime = Time.time;
		float t, ctime, factor;
		for (; ; ) {
			ctime = (Time.time - starttime);
			if (ctime > duration) break;
			t = (ctime / duration);
			factor = Mathf.Lerp(0f, 1f, Mathf.Sin((t * (float)Mathf.PI) * 0.5f));
			scroll.verticalNormalizedPosition = vnpActual + (dist * factor);
			yield return new WaitForSeconds(0f);
		}
		scroll.verticalNormalizedPosition = toVertNormPos;
	}
	public void SetScrolliniercia(bool on) {
		// Turning inertia off sets deceleration to 0; turning it on restores the stored
		// scrollDecRate.
		scroll.decelerationRate = on ? scrollDecRate : 0f;
	}
	/// <summary>
	/// Scrolls the clue list to a normalised position, either eased through DoScrollContent (with
	/// the coroutine kept in coroutineScroll) or set at once when animOn is false.
	/// </summary>
	public void DoPosicScrollPistas(float scrollPos, bool animOn = true) {
		if (animOn) {
			coroutineScroll = DoScrollContent(scrollPos);
			StartCoroutine(coroutineScroll);
		} else {
			scroll.verticalNormalizedPosition = scrollPos;
		}
	}
	public float GetPosicScrollPistas() {
		return scroll.verticalNormalizedPosition;
	}
	/// <summary>
	/// Rewrites the text of each clue row in the current language. The row's child layout shifts by
	/// one when annotations are on: the operator holder is at child 2 or 3 and the clue text at
	/// child 3 or 4. A row is skipped if it is missing, has fewer than 3 children, or has no
	/// matching clue in gpistas.
	/// </summary>
	private void RecalcCluesLang() {
		if (numPistas <= 0) return;
		Transform gob, gobparent = null;
		int li = (gpistas != null ? gpistas.Length : 0);
		for (int i = 0; i < numPistas; i++) {
			if (contentRect == null) continue;
			if (i >= contentRect.childCount) continue;
			gob = (contentRect).transform.GetChild(i);
			if (gob == null) continue;
			if (gob.childCount < 3) continue;
			gobparent = gob.GetChild((anotationsOn) ? 3 : 2);
			if (gobparent == null) continue;
			if (i >= li) continue;
			Pista pista = gpistas[i];
			if (pista == null) continue;
			int pn = gpistas[i].nProps;
			int itipo = (int)pista.tipoPista;
			// Only rows with more than 3 children can hold the text child, and it is rewritten
			// only when its name is exactly "pistaContentText".
			if (gob.childCount > 3) {
				Transform clueText = gob.GetChild((anotationsOn) ? 4 : 3);
				if (clueText.name == "pistaContentText") {
					string cluetx = GetClueText(itipo, (pista.esTrue ? 1 : 0), pn);
					if (txClueToUpper) cluetx = cluetx.ToUpper();
					clueText.GetChild(0).GetComponent<Text>().text = cluetx;
				}
			}
		}
	}
	/// <summary>
	/// Maps clue type, truth flag and proposition count to a slot in the current language's clue
	/// strings. Example: type 0, true, 2 props gives slot 1; type 2, false, 1 prop gives slot 3,
	/// the same slot as type 0 false with 1 prop. Any other type leaves the slot at -1 and returns
	/// string.Empty.
	/// </summary>
	public string GetClueText(int tipoPista, int tf, int numProps) {
		int iky = -1;
		if (tipoPista == 0) {
			if (tf == 1) { //YT1
				if (numProps == 1) iky = 0;
				else if (numProps == 2) iky = 1;
				else iky = 2;
			} else { //YF1
				if (numProps == 1) iky = 3;
				else iky = 4;
			}
		} else if (tipoPista == 1) {
			if (tf == 1) iky = 8; //XorT1
			else {
				if (numProps == 2) iky = 9; //XorF2
				else iky = 10; //XorF3
			}
		} else if (tipoPista == 2) {
			if (tf == 1) iky = 5; //OrT1
			else {
				if (numProps == 1) iky = 3; //OrT12->YF1
				else if (numProps == 2) iky = 6; //OrT23
				else iky = 7; //OrT123                
			}
		}
		// Looks up the slot in player.langsCluesText at player.ixLangActual, so it relies on that
		// language's array having at least 11 entries.
		return (iky >= 0) ? player.langsCluesText[player.ixLangActual].arrayStrings[iky] : string.Empty;
	}
	/// <summary>
	/// Sets the operator icon on each clue row by clue type: type 0 gets spopY, type 1 gets
	/// spopXor, and any other type gets spopOr. It does nothing while annotations or clue texts are
	/// shown, so it reaches the loop only with annotations off, and child 2 is the holder it reads.
	/// </summary>
	public void RecalcOpsSprite() {
		if (anotationsOn) return;
		if (showCluesText) return;
		Transform T1, T1a = null;
		for (int i = 0; i < numPistas; i++) {
			T1 = (contentRect).transform.GetChild(i);
			T1a = T1.GetChild((anotationsOn) ? 3 : 2);
			int nchld = T1a.childCount;
			Pista pista = gpistas[i];
			int itipo = (int)pista.tipoPista;
			for (int c = 0; c < nchld; c++) {
				Transform chd = T1a.GetChild(c);
				// Only children whose name starts with "op" are treated as operator images.
				if (chd.name.StartsWith("op")) {
					chd.transform.GetComponent<Image>().sprite =
							(itipo == 0) ? repoSprites.spopY :
							((itipo == 1) ? repoSprites.spopXor : repoSprites.spopOr);
				}
			}
		}
	}
	/// <summary>
	/// Both toggles rebuild the clue rows through ResetPistas, so the new display mode takes effect
	/// at once.
	/// </summary>
	public void SwitchShowCLuesText() {
		showCluesText = !showCluesText;
		ResetPistas();
	}
	public void SetShowCLuesText(bool onoff) {
		showCluesText = onoff;
		ResetPistas();
	}
	/// <summary>
	/// Writes player.dicc1 strings into every Text that has a valid index, and into the three extra
	/// clue strings. It needs the indexes from ResetIndexLang, and entries at -1 keep their current
	/// text.
	/// </summary>
	public void SetLang() {
		for (int n = 0, ntot = LangTexts.Length; n < ntot; n++) {
			if (LangTextsIds[n] >= 0) LangTexts[n].text = player.dicc1[LangTextsIds[n]];
		}
		if (txtoMasPistasNormalId >= 0) txtoMasPistasNormal = player.dicc1[txtoMasPistasNormalId];
		if (txtoMasPistasAdicId >= 0) txtoMasPistasAdic = player.dicc1[txtoMasPistasAdicId];
		if (txtoMasPistasFinId >= 0) txtoMasPistasFin = player.dicc1[txtoMasPistasFinId];
	}
	/// <summary>
	/// Adds each UI text and the three extra clue strings to the shared list, skipping any string
	/// already in it. This builds the list that ResetIndexLang searches.
	/// </summary>
	public void CollectLang(List<string> collectLangArray) {
		for (int n = 0, ntot = LangTexts.Length; n < ntot; n++) {
			if (!collectLangArray.Contains(LangTexts[n].text)) collectLangArray.Add(LangTexts[n].text);
		}
		if (!collectLangArray.Contains(txtoMasPistasNormal)) collectLangArray.Add(txtoMasPistasNormal);
		if (!collectLangArray.Contains(txtoMasPistasAdic)) collectLangArray.Add(txtoMasPistasAdic);
		if (!collectLangArray.Contains(txtoMasPistasFin)) collectLangArray.Add(txtoMasPistasFin);
	}
	/// <summary>
	/// Records, for each Text found by CollectUiTexts, the index of its current text in the
	/// collected list. A text that is not found gets -1 and a log line, and the apply methods skip
	/// it later.
	/// </summary>
	public void ResetIndexLang(List<string> collectLangArray) {
		int num = LangTexts.Length;
		// The index array is rebuilt at the same length as LangTexts, so the two stay parallel as
		// long as CollectUiTexts is not run again without this.
		LangTextsIds = new int[num];
		for (int n = 0; n < num; n++) {
			LangTextsIds[n] = collectLangArray.IndexOf(LangTexts[n].text);
			if (LangTextsIds[n] < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PgCtrlrGame2 >>  uiText: " + LangTexts[n].name + "  texto: " + LangTexts[n].text);
		}
		txtoMasPistasNormalId = collectLangArray.IndexOf(txtoMasPistasNormal);
		txtoMasPistasAdicId = collectLangArray.IndexOf(txtoMasPistasAdic);
		txtoMasPistasFinId = collectLangArray.IndexOf(txtoMasPistasFin);
		if (txtoMasPistasNormalId < 0 || txtoMasPistasAdicId < 0 || txtoMasPistasFinId < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> PgCtrlrGame2 >>  txtoMasPistas");
	}
	public void CollectUiTexts() {
		// Passing true includes Text components on inactive children, so hidden panels are
		// translated as well.
		LangTexts = GetComponentsInChildren<Text>(true);
	}
	/// <summary>
	/// Applies a language array indexed like the collected list, so langArray must line up with the
	/// list that ResetIndexLang searched.
	/// </summary>
	public void SetUiTextIndexLang(List<string> langArray) {
		for (int n = 0, ntot = LangTextsIds.Length; n < ntot; n++) {
			int ix = LangTextsIds[n];
			if (ix < 0) Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts[n].name + "  texto: " + LangTexts[n].text);
			else LangTexts[n].text = langArray[ix];
		}
		if (txtoMasPistasNormalId >= 0) txtoMasPistasNormal = langArray[txtoMasPistasNormalId];
		if (txtoMasPistasAdicId >= 0) txtoMasPistasAdic = langArray[txtoMasPistasAdicId];
		if (txtoMasPistasFinId >= 0) txtoMasPistasFin = langArray[txtoMasPistasFinId];
	}
	/// <summary>
	/// Builds the per-variable solver data from the annotated symbols, then picks the hint. numV
	/// comes from gamedef.numVars and numD from gamedef.numCols. Every per-variable array is
	/// reallocated here, so results from an earlier puzzle are dropped.
	/// </summary>
	private void SolverVarsInfo() {
		int numV = pnlGame1ctrlr.gamedef.numVars, numD = pnlGame1ctrlr.gamedef.numCols;
		valVars = new int[numV];
		valVarsD = new int[numV];
		valVarsP = new int[numV];
		valVarsC = new int[numV];
		rDxVar = new ArrayListDuplas[numV];
		rPxVar = new ArrayListV2i[numV];
		rCxVar = new ArrayListV2i[numV];
		rPdisjxVar = new ArrayListV2i[numV];
		rCdisjxVar = new ArrayListV2i[numV];
		for (int i = 0; i < numV; i++) {
			rDxVar[i] = new ArrayListDuplas();
			rPxVar[i] = new ArrayListV2i();
			rCxVar[i] = new ArrayListV2i();
			rPdisjxVar[i] = new ArrayListV2i();
			rCdisjxVar[i] = new ArrayListV2i();
		}
		// Count arrays, indexed by variable: kD_ holds distinct pairs, kDd_ disjoint pairs, kE_
		// total non -1 elements, and kEd_ distinct elements. DD, PP and CC are the full pair, its
		// i parts and its f parts. The CC entries stay 0 for a variable where solvereye.EsSenci is
		// true, because they are only filled when it is false.
		kD_DD = new int[numV];
		kD_PP = new int[numV];
		kD_CC = new int[numV];
		kDd_PP = new int[numV];
		kDd_CC = new int[numV];
		kE_DD = new int[numV];
		kE_PP = new int[numV];
		kE_CC = new int[numV];
		kEd_PP = new int[numV];
		kEd_CC = new int[numV];
		AnotatSymb symbol;
		for (int i = (lsSymbs != null ? lsSymbs.Count : 0), c = 0; c < i; c++) {
			// Only symbols marked true (realTF 1) that belong to a variable (duplaVar ≥ 0) feed
			// the pair lists.
			if (lsSymbs[c].realTF != 1) continue; //CON PISTA TRUE para cada var
			if (lsSymbs[c].duplaVar < 0) continue; //SOLO VARS 
			symbol = lsSymbs[c];
			int actualv = symbol.duplaVar;
			bool esSenci = solvereye.EsSenci(actualv);
			V2i pi; pi = new V2i();
			V2i pf; pf = new V2i();
			// ixProp 1 takes isims 0 and 1. ixProp 4 takes isims 0–1 when isims[0] is this
			// variable and isims 2–3 otherwise. Any other ixProp keeps the values that new V2i()
			// gives.
			if (lsSymbs[c].ixProp == 1) { //XX1
				pi = symbol.isims[0].ToV2i();
				pf = symbol.isims[1].ToV2i();
			} else if (lsSymbs[c].ixProp == 4) { //4prop, nless que 1V
				if (symbol.isims[0].idVar == actualv) {
					pi = symbol.isims[0].ToV2i();
					pf = symbol.isims[1].ToV2i();
				} else {
					pi = symbol.isims[2].ToV2i();
					pf = symbol.isims[3].ToV2i();
				}
			}
			ArrayListDuplas rDvar = rDxVar[actualv];
			ArrayListV2i rPvar = rPxVar[actualv];
			ArrayListV2i rCvar = rCxVar[actualv];

			/**verif incluir dupla*/
			if (esSenci || ((pi.i != -1) && (pf.i != -1) && (pi.f != -1) && (pf.f != -1))) {
				Dupla bdupla = new Dupla(pi, pf);
				if (!rDvar.Contains(bdupla)) rDvar.listDuplas.Add(bdupla);
			}
			/**verif incluir duplasP*/
			if ((pi.i != -1) && (pf.i != -1)) { //XX,X1
				V2i P; P = new V2i(pi.i, pf.i);
				if (!rPvar.Contains(P)) rPvar.listV2i.Add(P);
			}
			/**verif incluir duplasC**/
			if ((!esSenci) && (pi.f != -1) && (pf.f != -1)) { //XX, 1X
				V2i C; C = new V2i(pi.f, pf.f);
				if (!rCvar.Contains(C)) rCvar.listV2i.Add(C);
			}
		}
		/**** Calc sucesos P & C */
		for (int i = 0; i < numV; i++) {
			ArrayListDuplas listDuplas = rDxVar[i];
			ArrayListV2i listPxVar = rPxVar[i];
			ArrayListV2i listCxVar = rCxVar[i];
			bool esSenci = solvereye.EsSenci(i);
			kD_DD[i] = listDuplas.listDuplas.Count;
			kD_PP[i] = listPxVar.listV2i.Count;
			kE_DD[i] = CountElemsDD(listDuplas);
			kE_PP[i] = CountElemsPP(listDuplas);
			kEd_PP[i] = CountElemsPPd(listDuplas);
			if (!esSenci) {
				kD_CC[i] = listCxVar.listV2i.Count;
				kE_CC[i] = CountElemsCC(listDuplas);
				kEd_CC[i] = CountElemsCCd(listDuplas);
			}
			// The disjoint count for P uses the i parts of all stored full pairs, not rPxVar, and
			// passes in the rPdisjxVar list that SymbsFirstFromDuplasDisj_P later reads.
			List<V2i> arrP = new List<V2i>();
			for (int kj = 0; kj < listDuplas.listDuplas.Count; kj++) {
				Dupla dupla = listDuplas.listDuplas[kj];
				arrP.Add(new V2i(dupla.di.i, dupla.df.i));
			}
			kDd_PP[i] = DuplasDisjuntas(arrP, rPdisjxVar[i]);
			if (!esSenci) {
				List<V2i> arrC = new List<V2i>();
				for (int kj = 0; kj < listDuplas.listDuplas.Count; kj++) {
					Dupla dupla = listDuplas.listDuplas[kj];
					arrC.Add(new V2i(dupla.di.f, dupla.df.f));
				}
				kDd_CC[i] = DuplasDisjuntas(arrC, rCdisjxVar[i]);
			}
			// An EsSenci variable is valued by its P pairs only. Any other variable takes the
			// largest of its D, P and C values.
			if (esSenci) {
				valVars[i] = DeducvValVarP(i, numD);
				Debug.Log("valor: " + valVars[i] + " >>  Dgts: " + numD + "  >>  var: " + i + " >> Senci  >>   nDD: " + kD_PP[i] + "   nDDdisj: " + kDd_PP[i] + "   nElems: " + kE_PP[i] + "  nElemsDif: " + kEd_PP[i]);
			} else {
				valVarsD[i] = DeducvValVarD(i, numD);
				valVarsP[i] = DeducvValVarP(i, numD);
				valVarsC[i] = DeducvValVarC(i, numD);
				valVars[i] = valVarsD[i];
				if (valVarsP[i] > valVars[i]) valVars[i] = valVarsP[i];
				if (valVarsC[i] > valVars[i]) valVars[i] = valVarsC[i];
				Debug.Log("valor: " + valVars[i] + " >>  Dgts: " + numD + "  >>  var: " + i + " >> Doble  >>  nDD: " + kD_DD[i] + "   nPP: " + kD_PP[i] + "   nCC: " + kD_CC[i] + "   nDDdisj PP: " + kDd_PP[i] + "   nDDdisj CC: " + kDd_CC[i] + "   nElems: " + kE_DD[i] + "  nElemsDif P: " + kEd_PP[i] + "  nElemsDif C: " + kEd_CC[i]);
			}
		}

		/**** solver hints */
		profAnsw_modoPS = pnlGame1ctrlr.gamedef.dificultad;
		Debug.Log("modoGame 1V/2V/3V: " + profAnsw_modoPS);
		profAnsw_ActualVar = -1;
		profAnsw_FirstVar = -1;
		profAnsw_SecondVar = -1;
		profAnsw_CodExplicac1 = string.Empty;
		profAnsw_CodExplicac2 = string.Empty;
		profAnsw_CodExplicac3 = string.Empty;
		profAnsw_varNext_dsymbs = new List<int>();
		profAnsw_varNext_dsymbs2 = new List<int>();
		profAnsw_varNext_dsymbsNext = new List<int>();
		// With one variable it is always variable 0, and the branch choice below is the same as in
		// Chk2VarsSenci and Chk2VarsDoble. The one exception is the EsSenci "duplas no
		// suficientes" case, which here lists the first symbol per P pair instead of calling
		// SymbFromDuplas.
		if (numV == 1) {
			profAnsw_ActualVar = 0;
			profAnsw_FirstVar = profAnsw_ActualVar; //da igual solo es una
			profAnsw_SecondVar = -1;
			bool gsenci = solvereye.EsSenci(profAnsw_ActualVar);
			if (gsenci) {
				int kd_pp = kD_PP[profAnsw_ActualVar];
				int kdd_pp = kDd_PP[profAnsw_ActualVar];
				// The disjoint case needs numD/2 disjoint pairs (2 for 4 digits, 3 for 6).
				// "Sufficient" means exactly numD − 1 pairs, for example 3 pairs with 4 digits.
				if (numD == 4 && kdd_pp == 2) { //disj
					profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_P(profAnsw_ActualVar);
					profAnsw_CodExplicac1 = "duplas disjuntas";
				} else if (numD == 6 && kdd_pp == 3) { //disj
					profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_P(profAnsw_ActualVar);
					profAnsw_CodExplicac1 = "duplas disjuntas";
				} else if (kd_pp == (numD - 1)) { //suficientes
					profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
					profAnsw_CodExplicac1 = "duplas suficientes";
				} else if (kd_pp > 1) {
					profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
					profAnsw_CodExplicac1 = "duplas no suficientes";
				} else {
					profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
					profAnsw_CodExplicac1 = "una dupla";

				}
			} else {
				int kd_dd = kD_DD[profAnsw_ActualVar];
				int kd_pp = kD_PP[profAnsw_ActualVar];
				int kd_cc = kD_CC[profAnsw_ActualVar];
				string kwer = "D";
				int npmax = kd_dd;
				// Strict comparisons break ties toward D, then P. With counts D 2, P 2, C 1 the
				// source stays "D".
				if (kd_pp > npmax) { kwer = "P"; npmax = kd_pp; }
				if (kd_cc > npmax) { kwer = "C"; npmax = kd_cc; }
				int kdd_pp = kDd_PP[profAnsw_ActualVar];
				int kdd_cc = kDd_CC[profAnsw_ActualVar];
				string kwer2 = "P";
				int nddmax = kdd_pp;
				if (kdd_cc > nddmax) { kwer2 = "C"; nddmax = kdd_cc; }
				if (numD == 4 && nddmax == 2) { //disj
					profAnsw_CodExplicac1 = "duplas disjuntas";
					profAnsw_CodExplicac3 = kwer2;
					if (kwer2 == "P") profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_P(profAnsw_ActualVar);
					else profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_C(profAnsw_ActualVar);
				} else if (numD == 6 && nddmax == 3) { //disj
					profAnsw_CodExplicac1 = "duplas disjuntas";
					profAnsw_CodExplicac3 = kwer2;
					if (kwer2 == "P") profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_P(profAnsw_ActualVar);
					else profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_C(profAnsw_ActualVar);
				} else if (npmax == (numD - 1)) { //suficientes
					profAnsw_CodExplicac1 = "duplas suficientes";
					profAnsw_CodExplicac3 = kwer;
					if (kwer == "D") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas(profAnsw_ActualVar);
					else if (kwer == "P") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
					else if (kwer == "C") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_C(profAnsw_ActualVar);
				} else if (npmax > 1) {
					profAnsw_CodExplicac1 = "duplas no suficientes";
					profAnsw_CodExplicac3 = kwer;
					if (kwer == "D") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas(profAnsw_ActualVar);
					else if (kwer == "P") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
					else if (kwer == "C") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_C(profAnsw_ActualVar);
				} else {
					profAnsw_CodExplicac1 = "una dupla";
					profAnsw_CodExplicac3 = kwer;
					if (kwer == "D") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas(profAnsw_ActualVar);
					else if (kwer == "P") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
					else if (kwer == "C") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_C(profAnsw_ActualVar);
				}
			}
		} else if (numV == 2) { //2 Vars
			// With two variables, the difficulty value picks the variable, and any value other
			// than 0 or 1 falls back to 0.
			profAnsw_ActualVar = profAnsw_modoPS;
			if (profAnsw_ActualVar < 0 || profAnsw_ActualVar > 1) profAnsw_ActualVar = 0;
			profAnsw_FirstVar = profAnsw_ActualVar;
			profAnsw_SecondVar = -1;
			bool gsenci = solvereye.EsSenci(profAnsw_ActualVar);
			if (gsenci) {
				Chk2VarsSenci(numD, profAnsw_ActualVar);
			} else {
				Chk2VarsDoble(numD, profAnsw_ActualVar);
			}
		} else if (numV == 3) { //3 Vars
			// Difficulty 11–14 sets the first variable, and for 12–14 also a second one. Any other
			// value leaves both at -1, so the first variable becomes 0 and the current variable
			// follows it.
			if (profAnsw_modoPS == 11) { //V1
				profAnsw_ActualVar = 1;
				profAnsw_FirstVar = 1;
				profAnsw_SecondVar = -1;
			} else if (profAnsw_modoPS == 12) { //V12
				profAnsw_ActualVar = 0;
				profAnsw_FirstVar = 0;
				profAnsw_SecondVar = 2;
			} else if (profAnsw_modoPS == 13) { //V13
				profAnsw_ActualVar = 0;
				profAnsw_FirstVar = 0;
				profAnsw_SecondVar = 1;
			} else if (profAnsw_modoPS == 14) { //V23
				profAnsw_ActualVar = 2;
				profAnsw_FirstVar = 2;
				profAnsw_SecondVar = 1;
			}
			if (profAnsw_FirstVar < 0 || profAnsw_FirstVar > 2) profAnsw_FirstVar = 0;
			if (profAnsw_ActualVar < 0) profAnsw_ActualVar = profAnsw_FirstVar;
			bool gsenci = solvereye.EsSenci(profAnsw_ActualVar);
			if (gsenci) {
				Chk2VarsSenci(numD, profAnsw_ActualVar);
			} else {
				Chk2VarsDoble(numD, profAnsw_ActualVar);
			}
			if (profAnsw_SecondVar >= 0) {
				// Chk2Vars* write the shared result fields, so the first variable's symbols and
				// labels are saved before the second run. The second run's results are then moved
				// into profAnsw_varNext_dsymbs2 and profAnsw_CodExplicac2, and its CodExplicac3 is
				// dropped.
				List<int> firstSymbs = profAnsw_varNext_dsymbs;
				string firstExplic1 = profAnsw_CodExplicac1;
				string firstExplic3 = profAnsw_CodExplicac3;
				gsenci = solvereye.EsSenci(profAnsw_SecondVar);
				if (gsenci) {
					Chk2VarsSenci(numD, profAnsw_SecondVar);
				} else {
					Chk2VarsDoble(numD, profAnsw_SecondVar);
				}
				profAnsw_varNext_dsymbs2 = profAnsw_varNext_dsymbs;
				profAnsw_CodExplicac2 = profAnsw_CodExplicac1;
				profAnsw_varNext_dsymbs = firstSymbs;
				profAnsw_CodExplicac1 = firstExplic1;
				profAnsw_CodExplicac3 = firstExplic3;
			}
		}
		Debug.Log("profAnsw_CodExplicac3: " + profAnsw_CodExplicac3);
	}
	/// <summary>
	/// Picks hint symbols for a variable where solvereye.EsSenci is true, using its P pair counts.
	/// The order of checks matters: the disjoint cases come first, then exactly ndigits − 1 pairs,
	/// then more than one pair, and otherwise a single pair or none.
	/// </summary>
	private void Chk2VarsSenci(int ndigits, int profAnsw_ActualVar) {
		int kd_pp = kD_PP[profAnsw_ActualVar];
		int kdd_pp = kDd_PP[profAnsw_ActualVar];
		if (ndigits == 4 && kdd_pp == 2) { //disj
			profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_P(profAnsw_ActualVar);
			profAnsw_CodExplicac1 = "duplas disjuntas";
		} else if (ndigits == 6 && kdd_pp == 3) { //disj
			profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_P(profAnsw_ActualVar);
			profAnsw_CodExplicac1 = "duplas disjuntas";
		} else if (kd_pp == (ndigits - 1)) { //suficientes
			profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
			profAnsw_CodExplicac1 = "duplas suficientes";
		} else if (kd_pp > 1) {
			// Here every true symbol whose P pair is compatible is listed, not just one per pair.
			// If that gives more symbols than pairs and the count reaches ndigits − 1, the label
			// is raised to "duplas suficientes".
			profAnsw_varNext_dsymbs = SymbFromDuplas(profAnsw_ActualVar);
			profAnsw_CodExplicac1 = "duplas no suficientes";
			//FORCE_DUPLASUFS
			if (profAnsw_varNext_dsymbs.Count > kd_pp) {
				if (profAnsw_varNext_dsymbs.Count == (ndigits - 1)) { //suficientes
					profAnsw_CodExplicac1 = "duplas suficientes";
					Debug.Log("SolverVarsInfo >> dupla adiconal >> cambia a duplas suficientes   var: " + profAnsw_ActualVar);
				} else {
					Debug.Log("SolverVarsInfo >> dupla adiconal >> pero no cambia a duplas suficientes   var: " + profAnsw_ActualVar);
				}
			}
		} else {
			profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
			profAnsw_CodExplicac1 = "una dupla";
		}
	}
	/// <summary>
	/// Same decision as Chk2VarsSenci, but for a variable where solvereye.EsSenci is false. It
	/// takes the source with the most pairs (D, P or C) and puts its letter in
	/// profAnsw_CodExplicac3, and it uses kwer2 for the disjoint cases, where P wins a tie.
	/// </summary>
	private void Chk2VarsDoble(int ndigits, int profAnsw_ActualVar) {
		int kd_dd = kD_DD[profAnsw_ActualVar];
		int kd_pp = kD_PP[profAnsw_ActualVar];
		int kd_cc = kD_CC[profAnsw_ActualVar];
		string kwer = "D";
		int npmax = kd_dd;
		if (kd_pp > npmax) { kwer = "P"; npmax = kd_pp; }
		if (kd_cc > npmax) { kwer = "C"; npmax = kd_cc; }
		int kdd_pp = kDd_PP[profAnsw_ActualVar];
		int kdd_cc = kDd_CC[profAnsw_ActualVar];
		string kwer2 = "P";
		int nddmax = kdd_pp;
		if (kdd_cc > nddmax) { kwer2 = "C"; nddmax = kdd_cc; }
		if (ndigits == 4 && nddmax == 2) { //disj
			profAnsw_CodExplicac1 = "duplas disjuntas";
			profAnsw_CodExplicac3 = kwer2;
			if (kwer2 == "P") profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_P(profAnsw_ActualVar);
			else profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_C(profAnsw_ActualVar);
		} else if (ndigits == 6 && nddmax == 3) { //disj
			profAnsw_CodExplicac1 = "duplas disjuntas";
			profAnsw_CodExplicac3 = kwer2;
			if (kwer2 == "P") profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_P(profAnsw_ActualVar);
			else profAnsw_varNext_dsymbs = SymbsFirstFromDuplasDisj_C(profAnsw_ActualVar);
		} else if (npmax == (ndigits - 1)) { //suficientes
			profAnsw_CodExplicac1 = "duplas suficientes";
			profAnsw_CodExplicac3 = kwer;
			if (kwer == "D") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas(profAnsw_ActualVar);
			else if (kwer == "P") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
			else if (kwer == "C") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_C(profAnsw_ActualVar);
		} else if (npmax > 1) {
			profAnsw_CodExplicac1 = "duplas no suficientes";
			profAnsw_CodExplicac3 = kwer;
			if (kwer == "D") profAnsw_varNext_dsymbs = SymbFromDuplas(profAnsw_ActualVar);
			else if (kwer == "P") profAnsw_varNext_dsymbs = SymbFromDuplasPoC("P", profAnsw_ActualVar);
			else if (kwer == "C") profAnsw_varNext_dsymbs = SymbFromDuplasPoC("C", profAnsw_ActualVar);
			//FORCE_DUPLASUFS
			if (profAnsw_varNext_dsymbs.Count > npmax) {
				if (profAnsw_varNext_dsymbs.Count == (ndigits - 1)) { //suficientes
					profAnsw_CodExplicac1 = "duplas suficientes";
					Debug.Log("SolverVarsInfo >> dupla adicional >> " + kwer + " >>  cambia a duplas suficientes   var: " + profAnsw_ActualVar);
				} else {
					Debug.Log("SolverVarsInfo >> dupla adicional >> " + kwer + " >>  pero no cambia a duplas suficientes   var: " + profAnsw_ActualVar);
				}
			}
		} else {
			profAnsw_CodExplicac1 = "una dupla";
			profAnsw_CodExplicac3 = kwer;
			if (kwer == "D") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas(profAnsw_ActualVar);
			else if (kwer == "P") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_P(profAnsw_ActualVar);
			else if (kwer == "C") profAnsw_varNext_dsymbs = SymbsFirstFromDuplas_C(profAnsw_ActualVar);
		}
	}
	/// <summary>
	/// Returns one symbol index per stored full pair of the variable, in list order, holding -1
	/// where no symbol matches. An index that is out of range, or arrays not yet built, give an
	/// empty list.
	/// </summary>
	private List<int> SymbsFirstFromDuplas(int ivar) {
		List<int> res = new List<int>();
		if (rDxVar == null) return res;
		int lenr = rDxVar.Length;
		if (ivar < 0 || ivar >= lenr) return res;
		ArrayListDuplas olddd = rDxVar[ivar];
		for (int i = (olddd != null ? olddd.listDuplas.Count : 0), c = 0; c < i; c++) {
			res.Add(SymbFirstCompatibleDupla(olddd.listDuplas[c], ivar));
		}
		return res;
	}
	/// <summary>
	/// Same as SymbsFirstFromDuplas, but for the variable's stored P pairs, matched on the i parts
	/// of each symbol.
	/// </summary>
	private List<int> SymbsFirstFromDuplas_P(int ivar) {
		List<int> res = new List<int>();
		if (rPxVar == null) return res;
		int lenr = rPxVar.Length;
		if (ivar < 0 || ivar >= lenr) return res;
		ArrayListV2i olddd = rPxVar[ivar];
		for (int i = (olddd != null ? olddd.listV2i.Count : 0), c = 0; c < i; c++) {
			res.Add(SymbFirstCompatibleDupla_PoC("P", olddd.listV2i[c], ivar));
		}
		return res;
	}
	/// <summary>
	/// Same, but for stored C pairs, matched on the f parts.
	/// </summary>
	private List<int> SymbsFirstFromDuplas_C(int ivar) {
		List<int> res = new List<int>();
		if (rCxVar == null) return res;
		int lenr = rCxVar.Length;
		if (ivar < 0 || ivar >= lenr) return res;
		ArrayListV2i olddd = rCxVar[ivar];
		for (int i = (olddd != null ? olddd.listV2i.Count : 0), c = 0; c < i; c++) {
			res.Add(SymbFirstCompatibleDupla_PoC("C", olddd.listV2i[c], ivar));
		}
		return res;
	}
	/// <summary>
	/// Uses the disjoint P pairs that the disjoint count filled into rPdisjxVar, so it is only
	/// meaningful after SolverVarsInfo.
	/// </summary>
	private List<int> SymbsFirstFromDuplasDisj_P(int ivar) {
		List<int> res = new List<int>();
		if (rPdisjxVar == null) return res;
		int lenr = rPdisjxVar.Length;
		if (ivar < 0 || ivar >= lenr) return res;
		ArrayListV2i olddd = rPdisjxVar[ivar];
		for (int i = (olddd != null ? olddd.listV2i.Count : 0), c = 0; c < i; c++) {
			res.Add(SymbFirstCompatibleDupla_PoC("P", olddd.listV2i[c], ivar));
		}
		return res;
	}
	/// <summary>
	/// Same as SymbsFirstFromDuplasDisj_P, but for the disjoint C pairs in rCdisjxVar.
	/// </summary>
	private List<int> SymbsFirstFromDuplasDisj_C(int ivar) {
		List<int> res = new List<int>();
		if (rCdisjxVar == null) return res;
		int lenr = rCdisjxVar.Length;
		if (ivar < 0 || ivar >= lenr) return res;
		ArrayListV2i olddd = rCdisjxVar[ivar];
		for (int i = (olddd != null ? olddd.listV2i.Count : 0), c = 0; c < i; c++) {
			res.Add(SymbFirstCompatibleDupla_PoC("C", olddd.listV2i[c], ivar));
		}
		return res;
	}
	/// <summary>
	/// Counts the ends of each pair that have at least one coordinate other than -1, so a full pair
	/// counts 2.
	/// </summary>
	private int CountElemsDD(ArrayListDuplas ld) {
		int n = 0;
		foreach (Dupla d in ld.listDuplas) {
			if (d.di.i != -1 || d.di.f != -1) n++;
			if (d.df.i != -1 || d.df.f != -1) n++;
		}
		return n;
	}
	/// <summary>
	/// Counts the i coordinates that differ from -1, repeats included. Pairs (1,2) and (2,3) give
	/// 4.
	/// </summary>
	private int CountElemsPP(ArrayListDuplas ld) {
		int n = 0;
		foreach (Dupla d in ld.listDuplas) {
			if (d.di.i != -1) n++;
			if (d.df.i != -1) n++;
		}
		return n;
	}
	/// <summary>
	/// Counts distinct i values. Pairs (1,2) and (2,3) give 3, so one element is shared.
	/// </summary>
	private int CountElemsPPd(ArrayListDuplas ld) {
		List<int> elems = new List<int>();
		foreach (Dupla d in ld.listDuplas) {
			if (d.di.i != -1 && !elems.Contains(d.di.i)) elems.Add(d.di.i);
			if (d.df.i != -1 && !elems.Contains(d.df.i)) elems.Add(d.df.i);
		}
		return elems.Count;
	}
	/// <summary>
	/// Same as CountElemsPP, but for the f coordinates.
	/// </summary>
	private int CountElemsCC(ArrayListDuplas ld) {
		int n = 0;
		foreach (Dupla d in ld.listDuplas) {
			if (d.di.f != -1) n++;
			if (d.df.f != -1) n++;
		}
		return n;
	}
	/// <summary>
	/// Same as CountElemsPPd, but for the f coordinates.
	/// </summary>
	private int CountElemsCCd(ArrayListDuplas ld) {
		List<int> elems = new List<int>();
		foreach (Dupla d in ld.listDuplas) {
			if (d.di.f != -1 && !elems.Contains(d.di.f)) elems.Add(d.di.f);
			if (d.df.f != -1 && !elems.Contains(d.df.f)) elems.Add(d.df.f);
		}
		return elems.Count;
	}
	private int DuplasDisjuntas(List<V2i> duplas, ArrayListV2i disj) {
		return Kdb.DuplasDisjuntas(duplas, disj.listV2i);
	}
	// valor: uniones fijadas en la fila = elementos encadenados - cadenas (cadenas = duplas - elementos compartidos)
	private int DeducvValVarP(int ivar, int numDigits) {
		if (kD_PP[ivar] == 0) return 0;
		int cadenas = Mathf.Max(1, kD_PP[ivar] - (kE_PP[ivar] - kEd_PP[ivar]));
		return Mathf.Clamp(kEd_PP[ivar] - cadenas, 0, numDigits - 1);
	}
	/// <summary>
	/// Same formula as DeducvValVarP, but on the C counts.
	/// </summary>
	private int DeducvValVarC(int ivar, int numDigits) {
		if (kD_CC[ivar] == 0) return 0;
		int cadenas = Mathf.Max(1, kD_CC[ivar] - (kE_CC[ivar] - kEd_CC[ivar]));
		return Mathf.Clamp(kEd_CC[ivar] - cadenas, 0, numDigits - 1);
	}
	/// <summary>
	/// The D value is just the pair count, capped at numDigits − 1. For example, 5 pairs with 4
	/// digits gives 3.
	/// </summary>
	private int DeducvValVarD(int ivar, int numDigits) {
		return Mathf.Min(kD_DD[ivar], numDigits - 1);
	}
	/// <summary>
	/// Extracts a symbol's pair for variable ivar by the same ixProp rules SolverVarsInfo uses. It
	/// returns false, with both ends at (-1,-1), when the symbol is not true, belongs to another
	/// variable, or has an ixProp other than 1 or 4.
	/// </summary>
	private bool SymbDuplaDeVar(int c, int ivar, out V2i pi, out V2i pf) {
		AnotatSymb symbol = lsSymbs[c];
		pi = new V2i(-1, -1);
		pf = new V2i(-1, -1);
		if (symbol.realTF != 1 || symbol.duplaVar != ivar) return false;
		if (symbol.ixProp == 1 || (symbol.ixProp == 4 && symbol.isims[0].idVar == ivar)) {
			pi = symbol.isims[0].ToV2i();
			pf = symbol.isims[1].ToV2i();
		} else if (symbol.ixProp == 4) {
			pi = symbol.isims[2].ToV2i();
			pf = symbol.isims[3].ToV2i();
		} else return false;
		return true;
	}
	private int SymbFirstCompatibleDupla(Dupla d, int ivar) {
		bool esSenci = solvereye.EsSenci(ivar);
		V2i pi, pf;
		for (int i = (lsSymbs != null ? lsSymbs.Count : 0), c = 0; c < i; c++) {
			if (!SymbDuplaDeVar(c, ivar, out pi, out pf)) continue;
			// For a variable where EsSenci is false, only symbols with all four coordinates set
			// are considered, matching the filter used when its pairs were stored.
			if (!esSenci && (pi.i == -1 || pf.i == -1 || pi.f == -1 || pf.f == -1)) continue;
			// Returns the first match in lsSymbs order, so later symbols for the same pair are
			// never chosen.
			if (d.Compatible(new Dupla(pi, pf))) return c;
		}
		return -1;
	}
	/// <summary>
	/// Builds the symbol's i-part pair for "P" or its f-part pair for any other poc. Pairs with a
	/// -1 end are skipped.
	/// </summary>
	private int SymbFirstCompatibleDupla_PoC(string poc, V2i d, int ivar) {
		V2i pi, pf;
		for (int i = (lsSymbs != null ? lsSymbs.Count : 0), c = 0; c < i; c++) {
			if (!SymbDuplaDeVar(c, ivar, out pi, out pf)) continue;
			V2i sd = (poc == "P") ? new V2i(pi.i, pf.i) : new V2i(pi.f, pf.f);
			if (sd.i != -1 && sd.f != -1 && sd.Compatible(d)) return c;
		}
		return -1;
	}
	/// <summary>
	/// Unlike the first-match helpers, this collects every true symbol of the variable that the
	/// variable's whole pair list accepts. The result can be longer than the pair count, and the
	/// callers check for that case.
	/// </summary>
	private List<int> SymbFromDuplas(int ivar) {
		List<int> res = new List<int>();
		if (rDxVar == null || ivar < 0 || ivar >= rDxVar.Length || rDxVar[ivar] == null) return res;
		bool esSenci = solvereye.EsSenci(ivar);
		V2i pi, pf;
		for (int i = (lsSymbs != null ? lsSymbs.Count : 0), c = 0; c < i; c++) {
			if (!SymbDuplaDeVar(c, ivar, out pi, out pf)) continue;
			if (!esSenci && (pi.i == -1 || pf.i == -1 || pi.f == -1 || pf.f == -1)) continue;
			if (rDxVar[ivar].Compatible(new Dupla(pi, pf))) res.Add(c);
		}
		return res;
	}
	/// <summary>
	/// "P" selects the P lists; any other string selects the C lists, the same rule used when
	/// building each symbol's sub-pair.
	/// </summary>
	private List<int> SymbFromDuplasPoC(string poc, int ivar) {
		List<int> res = new List<int>();
		ArrayListV2i[] rxVar = (poc == "P") ? rPxVar : rCxVar;
		if (rxVar == null || ivar < 0 || ivar >= rxVar.Length || rxVar[ivar] == null) return res;
		V2i pi, pf;
		for (int i = (lsSymbs != null ? lsSymbs.Count : 0), c = 0; c < i; c++) {
			if (!SymbDuplaDeVar(c, ivar, out pi, out pf)) continue;
			V2i sd = (poc == "P") ? new V2i(pi.i, pf.i) : new V2i(pi.f, pf.f);
			if (sd.i != -1 && sd.f != -1 && rxVar[ivar].Compatible(sd)) res.Add(c);
		}
		return res;
	}
}
