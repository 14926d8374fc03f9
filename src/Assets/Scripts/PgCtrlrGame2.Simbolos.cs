/*
 * Drives the on-screen highlighting of the next hinted answer, builds the annotated symbol list
 * from the pistas, and handles true, false and search marks the user places on those symbols. It
 * also checks where a symbol marked true fits in the answer grid, and runs a check that replays
 * true symbols onto a copy of the user answers. The members share lsSymbs, gpistas,
 * listaPistasAnotCtrlrs, ptrsTrues/ptrsFalse and the current selection fields
 * (anotPropCtrlrSelecc, anotSymSelccIx and the pista and prop indices). CreaListaSymbs must run
 * first, because the marking and fit-checking methods index lsSymbs and listaPistasAnotCtrlrs by
 * the positions it fills in. Grid positions are flat indices where +1 is the cell to the right and
 * +colsAnswrs is the cell below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PgCtrlrGame2 : MonoBehaviour {

    /// <summary>
    /// Coroutine that clears every highlighter, then re-marks the next hinted target. Type 4 marks
    /// an item in the answers panel's scroll list. Otherwise, with resumenOn it marks symbol
    /// borders in the resumen, and without it, prop toggle images in the pistas. Types 0 to 2 mark
    /// the single profAnsw_dsymbNext in profAnsw_Color1. Other types mark every entry of
    /// profAnsw_varNext_dsymbsNext in profAnsw_Color2, using one highlighter per entry. When
    /// scrollTo is set, it waits for the scroll to finish before marking.
    /// </summary>
    private IEnumerator WaitActivaDestacadoresNextAnswer(bool scrollTo = false) {
		DesactivaDestacadoresNextAnswer();
		// A zero-second WaitForSeconds still suspends the coroutine until a later frame, so the
		// deactivation above runs a frame before the new marks start.
		yield return new WaitForSeconds(0f);
		if (profAnsw_Activo) {
			if (profAnsw_dsymbNext_tipo == 4) {
				if (destacadorSLVs != null) {
					// PoC picks which half of the solution cell is marked: 0 keeps the .i
					// component and blanks .f, anything else keeps .f. For example, with
					// gameAnswers[pos] = (2,5), PoC 0 gives (2,-1) and PoC 1 gives (-1,5).
					V2i slvAnswerNext = 
						profAnsw_dsymbNext_AnswerPos_PoC == 0 ? 
						 new V2i(pnlGame1ctrlr.gameAnswers[profAnsw_dsymbNext_AnswerPos].i,-1) :
						 new V2i(-1,pnlGame1ctrlr.gameAnswers[profAnsw_dsymbNext_AnswerPos].f);
					destacadorSLVs.slv = panelAnswers.AnswerValToSlv(slvAnswerNext,profAnsw_dsymbNext_AnswerPos);
					destacadorSLVs.slvItemIx = panelAnswers.AnswerValToSlvItemIx(slvAnswerNext,profAnsw_dsymbNext_AnswerPos);
					destacadorSLVs.rtToMark = panelAnswers.AnswerValToRtMark(slvAnswerNext,profAnsw_dsymbNext_AnswerPos);
					destacadorSLVs.AutoStart(
                        destacadorSLVs.rtToMark,
						Color.white, profAnsw_ColorSlv,
						1, string.Empty, profAnsw_markSizefactor, 1f,profAnsw_markFadeDuraction,0f);
					// The scroll is awaited after AutoStart, so the mark already exists when the
					// list moves to the item.
					if (scrollTo) {
						yield return StartCoroutine(destacadorSLVs.slv.WaitScrollToItem(destacadorSLVs.slvItemIx));
					}
				}
			} else if (resumenOn) {
				if (profAnsw_dsymbNext_tipo >= 0 && profAnsw_dsymbNext_tipo <= 2) {
					if (scrollTo) {
						yield return StartCoroutine(WaitScrollToSymb(profAnsw_dsymbNext,true));
					}
					ShowDestacadorResumen(profAnsw_dsymbNext,0, profAnsw_Color1);
				} else { 
					// A null list counts as empty, so both the scroll and the marking loop are
					// skipped.
					int ll = profAnsw_varNext_dsymbsNext != null ? profAnsw_varNext_dsymbsNext.Count : 0;
					if (scrollTo && ll > 0) {
						// Scrolls to the lowest symbol index among the targets. For example,
						// {7,3,9} scrolls to symbol 3.
						int smallerSymbIx = profAnsw_varNext_dsymbsNext[0];
						for (int i = 0;  i < ll; i++) {
							if (profAnsw_varNext_dsymbsNext[i] < smallerSymbIx) {
								smallerSymbIx = profAnsw_varNext_dsymbsNext[i];
							}
						}
						yield return StartCoroutine(WaitScrollToSymb(smallerSymbIx,true));
					}
					for (int i = 0; i < ll; i++) {
						ShowDestacadorResumen(profAnsw_varNext_dsymbsNext[i],i, profAnsw_Color2);
					}
				}
			} else {
				if (profAnsw_dsymbNext_tipo >= 0 && profAnsw_dsymbNext_tipo <= 2) {
					if (scrollTo) {
						int smallerPropPista = SymbToProp(profAnsw_dsymbNext).propPista;
						yield return StartCoroutine(WaitScrollToPista(smallerPropPista));
					}
					// In this branch the mark goes on the prop inside its pista, located through
					// SymbToProp.
					ShowDestacadorPistas(profAnsw_dsymbNext,0, profAnsw_Color1);
				} else { 
					int ll = profAnsw_varNext_dsymbsNext != null ? profAnsw_varNext_dsymbsNext.Count : 0;
					if (scrollTo && ll > 0) {
						// Seeded with the first target's propPista, so the search loop starts at
						// 1. For example, props in pistas {4,1,6} scroll to pista 1.
						int smallerPropPista = SymbToProp(profAnsw_varNext_dsymbsNext[0]).propPista;
						for (int i = 1;  i < ll; i++) {
							int cPropPista = SymbToProp(profAnsw_varNext_dsymbsNext[i]).propPista;
							if (cPropPista < smallerPropPista) {
								smallerPropPista = cPropPista;
							}
						}
						yield return StartCoroutine(WaitScrollToPista(smallerPropPista));
					}
					for (int i = 0; i < ll; i++) {
						ShowDestacadorPistas(profAnsw_varNext_dsymbsNext[i],i, profAnsw_Color2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Highlights a symbol's border in the resumen. It returns without doing anything when the
	/// symbol is not in ptrsTrues, has no controller, or ixDestacador falls outside the
	/// destacadoresResumen pool. Targets beyond the pool size are therefore silently left unmarked.
	/// </summary>
	private void ShowDestacadorResumen(int qSymbIx,int ixDestacador, Color colorDestacador) {
		int ixSymTrues = SymbToIxTrue(qSymbIx);
		if (ixSymTrues < 0) {
			return;
		}
		SymbCtrlr symbCtrlr = GetSymbCtrlr(qSymbIx);
		if (symbCtrlr == null) {
			return;
		}
		int maxDestacadores = destacadoresResumen != null ? destacadoresResumen.Length : 0;
		if (ixDestacador < 0 || ixDestacador >= maxDestacadores) {
			return;
		} 
		destacadoresResumen[ixDestacador].AutoStart(symbCtrlr.imBrdr.GetComponent<RectTransform>(),
		                                               Color.white, colorDestacador, 1, string.Empty, profAnsw_markSizefactor, 1f,profAnsw_markFadeDuraction,0f);
	}

	/// <summary>
	/// Pistas counterpart of ShowDestacadorResumen: marks the symbol's prop toggle image, without
	/// the ptrsTrues filter. Like the resumen version, it is limited to the size of the
	/// destacadoresPistas pool.
	/// </summary>
	private void ShowDestacadorPistas(int qSymbIx,int ixDestacador, Color colorDestacador) {
		AnotPropCtrlr anotPropCtrlr = SymbToProp(qSymbIx);
		if (anotPropCtrlr == null) {
			return;
		}
		int maxDestacadores = destacadoresPistas != null ? destacadoresPistas.Length : 0;
		if (ixDestacador < 0 || ixDestacador >= maxDestacadores) {
			return;
		} 
		destacadoresPistas[ixDestacador].AutoStart(anotPropCtrlr.propTogleImage.GetComponent<RectTransform>(),
		                                               Color.white, colorDestacador, 1, string.Empty, profAnsw_markSizefactor, 1f,profAnsw_markFadeDuraction,0f);
	}

	#region symbols

	/// <summary>
	/// Rebuilds lsSymbs from scratch. For each pista and each of its props, it stores in
	/// gpistas[i].pistaSymbsIx[j] the lsSymbs index returned by ChkLsSymbs. That table is how the
	/// marking methods find every prop sharing a symbol. Passing completo = false skips
	/// SolverVarsInfo.
	/// </summary>
	private void CreaListaSymbs(bool completo = true) {
	    int numpist = (gpistas!=null ? gpistas.Length : 0);
		lsSymbs = new List<AnotatSymb>();
		// One prop-controller array per pista, sized to that pista's nProps, so it lines up with
		// pistaSymbsIx.
		listaPistasAnotCtrlrs = new ArrayAnotPropCtrlr[numpist];
		for (int i = 0; i < numpist; i++) {
            int nprops = gpistas[i].nProps;
            gpistas[i].pistaSymbsIx = new int[nprops];
			for (int j = 0; j < nprops; j++) {
				int pprop = gpistas[i].pProps[j];
				InfSim[] isims = gpistas[i].isimbolos[j].arrayInfSim;
                gpistas[i].pistaSymbsIx[j] = ChkLsSymbs(pprop,isims);
			}
			listaPistasAnotCtrlrs[i] = new ArrayAnotPropCtrlr(nprops);
		}
		// The selection is cleared because its stored indices refer to the list that was just
		// replaced.
		anotPropCtrlrSelecc = null;
		anotSymSelccIx = -1;
		anotSymbSelccPista = -1;
		anotSymbSeleccPropIx = -1;
        FillSymbsRealTf();
        if (completo) {
		    SolverVarsInfo();
        }
	}


	/// <summary>
	/// Sets the iVar0/iVar1/iVar2 flags for each variable id (0, 1 or 2) the symbol's isims use,
	/// and sets duplaVar. Flags are only ever set to true here, never cleared. An ixProp value
	/// outside 0, 1, 3 and 4 leaves the symbol untouched.
	/// </summary>
	private void FillInfoVarsFromSymb(AnotatSymb asymb) {
		if (asymb == null) {
			return;
		}
		if (asymb.isims == null) {
			return;
		}
		// PROPIEDADES: 
		// propiedad un valor: 0: pProps: 0
		// propiedad dos valores: 1: pProps: 9; 2: pProps: 12; 3: pProps: 15; 
		// propiedad dos vars distintas: 4 pProps: 21
		if (asymb.ixProp == 0) {
			InfSim isim0 = asymb.isims[0];
			asymb.duplaVar = -1;
			if (isim0.idVar == 0) {
				asymb.iVar0 = true;
			}
			if (isim0.idVar == 1) {
				asymb.iVar1 = true;
			}
			if (isim0.idVar == 2) {
				asymb.iVar2 = true;
			}
		} else if (asymb.ixProp == 1) {
			InfSim isim0 = asymb.isims[0];
			// Only ixProp 1 takes duplaVar directly from its first isim; ixProps 0 and 3 reset it
			// to -1.
			asymb.duplaVar = asymb.isims[0].idVar;
			if (isim0.idVar == 0) {
				asymb.iVar0 = true;
			}
			if (isim0.idVar == 1) {
				asymb.iVar1 = true;
			}
			if (isim0.idVar == 2) {
				asymb.iVar2 = true;
			}
		} else if (asymb.ixProp == 3) {
			asymb.duplaVar = -1;
			InfSim isim0 = asymb.isims[0];
			if (isim0.idVar == 0) {
				asymb.iVar0 = true;
			}
			if (isim0.idVar == 1) {
				asymb.iVar1 = true;
			}
			if (isim0.idVar == 2) {
				asymb.iVar2 = true;
			}
			isim0 = asymb.isims[1];
			if (isim0.idVar == 0) {
				asymb.iVar0 = true;
			}
			if (isim0.idVar == 1) {
				asymb.iVar1 = true;
			}
			if (isim0.idVar == 2) {
				asymb.iVar2 = true;
			}
		} else if (asymb.ixProp == 4) {
		    // For ixProp 4, an isim with both idValorPpal and idValorSec negative counts as an
		    // empty cell and is skipped. duplaVar is the variable of a complete pair, 0-1 or 2-3,
		    // and the 2-3 pair wins when both are complete. For example, if only isims[1] is
		    // empty, okIsim is {T,F,T,T} and duplaVar becomes isims[2].idVar.
		    bool[] okIsim = new bool[4];
		    int ln = asymb.isims.Length;
		    asymb.duplaVar = -1;
            for (int i = 0; i < ln; i++) {
				InfSim isim = asymb.isims[i];
                if (isim.idValorPpal < 0 && isim.idValorSec < 0) {
                    okIsim[i] = false;
                    continue;
                }
				okIsim[i] = true;
				if (isim.idVar == 0) {
					asymb.iVar0 = true;
				}
				if (isim.idVar == 1) {
					asymb.iVar1 = true;
				}
				if (isim.idVar == 2) {
					asymb.iVar2 = true;
				}
            }
            if (okIsim[0] && okIsim[1]) {
                asymb.duplaVar = asymb.isims[0].idVar;
            }
            if (okIsim[2] && okIsim[3]) {
                asymb.duplaVar = asymb.isims[2].idVar;
            }
		}
	}

	// ---------------- ANOTACIONES --------------------------

	public void AnotPropMarcaReset() {
		// Sets every symbol's mark to 0 and repaints every prop frame in colMarcaNada, then
		// re-runs the pistas consistency check.
		int numPropSym = lsSymbs.Count;
		for (int i = 0; i < numPropSym; i++) {
			lsSymbs[i].anotacion = 0;
		}
		// estados de symbols en pistas
		for (int i = 0; i < numPistas; i++) {
			int nprops = gpistas[i].nProps;
			for (int j = 0; j < nprops; j++) {
				listaPistasAnotCtrlrs[i].arrayPropsCtrlrs[j].ResaltaMarcos(colMarcaNada);
			}
		}
		ChkImConsistenciaPistas();
		player.PlayAudioHud(player.acierto);
	}

	public void AnotPropMarcaResetMalas() {
		// Clears only wrong true/false marks: 10 means marked true and 20 marked false, and each
		// is compared with realTF. For example, mark 20 on a symbol with realTF 1 is reset to 0.
		// Marks 0 and 40 are left as they are.
		int numPropSym = lsSymbs.Count;
		for (int i = 0; i < numPropSym; i++) {
            int marcaant = lsSymbs[i].anotacion;
            if (marcaant != 10 && marcaant != 20) {
                continue;
            }
            int marcaTrue = lsSymbs[i].realTF == 1 ? 10 : 20;
            if (marcaant != marcaTrue) {
                lsSymbs[i].anotacion = 0;
            }    
		}
		// estados de symbols en pistas
		for (int i = 0; i < numPistas; i++) {
			int nprops = gpistas[i].nProps;
			for (int j = 0; j < nprops; j++) {
				// Every prop is repainted from its symbol's current mark, so props sharing a
				// cleared symbol all lose their colour together.
				AnotPropCtrlr anotPropCtrlr = listaPistasAnotCtrlrs[i].arrayPropsCtrlrs[j];
				int ixLsSymb = anotPropCtrlr.proplsSymbIx;
				int marca = lsSymbs[ixLsSymb].anotacion;
				anotPropCtrlr.ResaltaMarcos(ColorFromMarca(marca));
			}
		}
		if (panelAnswers.critGame != null) {
			if (!panelAnswers.gameAnswered) {
                // Clearing the wrong marks costs five times the per-click penalty, but only while
                // the game is unanswered. For example, puntosXClickAnswer 2 gives a delta of -10.
                int pdelta = - panelAnswers.critGame.puntosXClickAnswer*5;
				player.SetPuntuacionDeltaGameActual(pdelta);
			}
		}
		ChkImConsistenciaPistas();
		player.PlayAudioHud(player.acierto);
	}

	public void AnotPropMarcaAll(int marca) {
		// Requires a selected symbol; with none it only plays the refusal sound.
		if (anotSymSelccIx < 0) {
			player.PlayAudioHud(player.queNo);
			return;
		}
		lsSymbs[anotSymSelccIx].anotacion = marca;
		Color marcaBordeColor = ColorFromMarca(marca);
		// The mark belongs to the symbol, so every prop in any pista whose pistaSymbsIx matches
		// the selected symbol is repainted, not just the clicked one.
		for (int i = 0; i < numPistas; i++) {
			int nprops = gpistas[i].nProps;
			for (int j = 0; j < nprops; j++) {
				int prsymbIx = gpistas[i].pistaSymbsIx[j];
				if (prsymbIx == anotSymSelccIx) {
					listaPistasAnotCtrlrs[i].arrayPropsCtrlrs[j].ResaltaMarcos(marcaBordeColor);
				}
			}
		}
		player.PlayAudioHud(player.clickAction);
		if (panelAnswers.critGame != null) {
			if (!panelAnswers.gameAnswered) {
				// Only true/false marks (10/20) cost points, and only before the game is answered.
				// A search mark (40) or a clear (0) is free.
				if (marca == 10 || marca == 20) {
					player.SetPuntuacionDeltaGameActual(-panelAnswers.critGame.puntosXClickAnswer);
				}
			}
		}

		ChkImConsistenciaPistas();
	}

	/// <summary>
	/// Maps a mark to a frame colour: 10 is true, 20 is false, 40 is search, and any other value,
	/// including 0, uses colMarcaNada.
	/// </summary>
	private Color ColorFromMarca(int marca) {
		Color colorMarca = colMarcaNada;
		if (marca == 10) {
			colorMarca = colMarcaTrue;
		} else if (marca == 20) {
			colorMarca = colMarcaFalse;
		} else if (marca == 40) {
			colorMarca = colMarcaSearch;
		}
		return colorMarca;
	}

	public void AnotPropSelected(AnotPropCtrlr aprop) {
		// The previous selection is always deactivated, even when the same prop is clicked again.
		// A null argument just clears it.
		if (anotPropCtrlrSelecc != null) {
			DesactivaPropSelected();
		}
		if (aprop != null) {
			anotPropCtrlrSelecc = aprop;
			anotSymSelccIx = aprop.proplsSymbIx;
			anotSymbSelccPista = aprop.propPista;
			anotSymbSeleccPropIx = aprop.propIx;
			ChkAnimPropSeleccImagen(aprop.propTogleImage);
		}
		// menu change
		if (solverActivado && SymbsAnotAllok() && numPistas >= numMaxPistas) {
			if (solverOn) {
				ChkSolverMenu();
			} else {
				ChkAnotMenu();
			}
		} else {
			ChkAnotMenu();
		}
	}
	
	/// <summary>
	/// Same selection update as AnotPropSelected, except that re-selecting the current prop does
	/// not deactivate it, and no menu is refreshed.
	/// </summary>
	public void SymbSelect(AnotPropCtrlr aprop) {
		if (anotPropCtrlrSelecc != null && aprop != anotPropCtrlrSelecc) {
			DesactivaPropSelected();
		}
		if (aprop != null) {
			anotPropCtrlrSelecc = aprop;
			anotSymSelccIx = aprop.proplsSymbIx;
			anotSymbSelccPista = aprop.propPista;
			anotSymbSeleccPropIx = aprop.propIx;
			ChkAnimPropSeleccImagen(aprop.propTogleImage);
		}
	}

	private int SymbToIxTrue(int qIxLsSymb) {
        // Returns the position inside ptrsTrues (not the lsSymbs index) of the first entry equal
        // to the given symbol, or -1 when absent or when the list is null or empty.
        int lnt = ptrsTrues != null ? ptrsTrues.Count : 0;
        if (lnt == 0) {
            return -1;
        }
        int ixLstTrues = -1;
        for (int i = 0;  i < lnt; i++) {
            if (ptrsTrues[i] == qIxLsSymb) {
                ixLstTrues = i;
                return ixLstTrues;
            }
        }
        return -1;
	}
	
	private int SymbToIxFalse(int qIxLsSymb) {
		// Same lookup over ptrsFalse.
		int lnt = ptrsFalse != null ? ptrsFalse.Count : 0;
	    if (lnt == 0) {
	        return -1;
	    }
		int ixLstFalse = -1;
		for (int i = 0; i < lnt; i++) {
			if (ptrsFalse[i] == qIxLsSymb) {
				ixLstFalse = i;
				return ixLstFalse;
			}
		}
		return -1;
	}


	public bool SymbIsInAnswerPos(int qIxLsSymb, int qPosAnswer) {
		// Checks, against the user's answers, every grid cell covered by the symbol's prop shape,
		// anchored at qPosAnswer. ixProp 0 covers one cell, 1 adds the cell to the right, 3 adds
		// the cell below, and 4 covers a 2x2 block. For example, with 4 columns and anchor 5,
		// ixProp 4 checks 5, 6, 9 and 10. Only the anchor is range-checked here. Any other ixProp
		// returns false.
		int numsymbs = lsSymbs != null ? lsSymbs.Count : 0;
		if (qIxLsSymb < 0 || qIxLsSymb >= numsymbs) {
			return false;
		}
		if (panelAnswers.userAnswers == null) {
			return false;
		}
		numsymbs = panelAnswers.userAnswers.Length;
		if (qPosAnswer < 0 || qPosAnswer >= numsymbs) {
			return false;
		} 
		InfSim[] isims = lsSymbs[qIxLsSymb].isims;
		numsymbs = isims.Length;
		int ixProp = lsSymbs[qIxLsSymb].ixProp;
        int ncols = panelAnswers.colsAnswrs;
		if (ixProp == 0) {
			// 0: pProps: 0
			if (!solvereye.IsimEstaEnAnswerPos(isims[0],qPosAnswer)) {
				return false;
			}
		} else if (ixProp == 1) {
			// 1: pProps: 9
			if (!solvereye.IsimEstaEnAnswerPos(isims[0],qPosAnswer)) {
				return false;
			}
			if (!solvereye.IsimEstaEnAnswerPos(isims[1],qPosAnswer+1)) {
				return false;
			}
		} else if (ixProp == 3) {
			// 3: pProps: 15
			if (!solvereye.IsimEstaEnAnswerPos(isims[0],qPosAnswer)) {
				return false;
			}
            if (!solvereye.IsimEstaEnAnswerPos(isims[1],(qPosAnswer + ncols))) {
				return false;
			}
		} else if (ixProp == 4) {
			// 4: pProps: 21
			if (!solvereye.IsimEstaEnAnswerPos(isims[0],qPosAnswer)) {
				return false;
			}
            if (!solvereye.IsimEstaEnAnswerPos(isims[1], (qPosAnswer + 1))) {
				return false;
			}
            if (!solvereye.IsimEstaEnAnswerPos(isims[2], (qPosAnswer + ncols))) {
				return false;
			}
            if (!solvereye.IsimEstaEnAnswerPos(isims[3], (qPosAnswer + 1 + ncols))) {
				return false;
			}
		} else {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same shape walk as SymbIsInAnswerPos, but each isim is checked for compatibility with the
	/// solution (gameAnswers) rather than for presence in the user's answers.
	/// </summary>
	public bool SymbIsInGameAnswers(int qIxLsSymb, int qPosAnswer) {
		int numsymbs = lsSymbs != null ? lsSymbs.Count : 0;
		if (qIxLsSymb < 0 || qIxLsSymb >= numsymbs) {
			return false;
		}
		if (pnlGame1ctrlr.gameAnswers == null) {
			return false;
		}
		numsymbs = pnlGame1ctrlr.gameAnswers.Length;
		if (qPosAnswer < 0 || qPosAnswer >= numsymbs) {
			return false;
		} 
		InfSim[] isims = lsSymbs[qIxLsSymb].isims;
		numsymbs = isims.Length;
		int ixProp = lsSymbs[qIxLsSymb].ixProp;
        int ncols = panelAnswers.colsAnswrs;
		if (ixProp == 0) {
			// 0: pProps: 0
			if (!solvereye.IsimCompatibleGameAnswerPos(isims[0],qPosAnswer)) {
				return false;
			}
		} else if (ixProp == 1) {
			// 1: pProps: 9
			if (!solvereye.IsimCompatibleGameAnswerPos(isims[0],qPosAnswer)) {
				return false;
			}
			if (!solvereye.IsimCompatibleGameAnswerPos(isims[1],qPosAnswer+1)) {
				return false;
			}
		} else if (ixProp == 3) {
			// 3: pProps: 15
			if (!solvereye.IsimCompatibleGameAnswerPos(isims[0],qPosAnswer)) {
				return false;
			}
			if (!solvereye.IsimCompatibleGameAnswerPos(isims[1],(qPosAnswer + ncols))) {
				return false;
			}
		} else if (ixProp == 4) {
			// 4: pProps: 21
			if (!solvereye.IsimCompatibleGameAnswerPos(isims[0],qPosAnswer)) {
				return false;
			}
			if (!solvereye.IsimCompatibleGameAnswerPos(isims[1],(qPosAnswer + 1))) {
				return false;
			}
			if (!solvereye.IsimCompatibleGameAnswerPos(isims[2],(qPosAnswer + ncols))) {
				return false;
			}
			if (!solvereye.IsimCompatibleGameAnswerPos(isims[3],(qPosAnswer + 1 + ncols))) {
				return false;
			}
		} else {
			return false;
		}
		return true;
	}
	

	
	public int SymbResuelto(int qIxLsSymb) {
		// For a symbol marked true (10), returns the first candidate position from ListaPosSymb
		// (mode 2) where the user's answers already contain it. It returns -1 when the symbol is
		// out of range, not marked true, has no candidates, or is not yet placed.
		int numsymbs = lsSymbs != null ? lsSymbs.Count : 0;
		if (qIxLsSymb < 0 || qIxLsSymb >= numsymbs) {
			return -1;
		}
		if (lsSymbs[qIxLsSymb].anotacion != 10) {
			return -1;
		}
        List<int> listaPosSymb = solvereye.ListaPosSymb(lsSymbs[qIxLsSymb], 2);
        if (listaPosSymb.Count == 0) {
			return -1;			
		}

		bool noacabado = true;				
		int resPos = -1;
		for (int j = 0; j < listaPosSymb.Count; j++) {
			if (SymbIsInAnswerPos(qIxLsSymb,listaPosSymb[j])) {
				resPos = listaPosSymb[j];
                noacabado = false;
				break;
			}
		}
		if (noacabado) {
			return -1;
		}
		return resPos;
	}

	public int SymbNoResueltoPos(int qIxLsSymb) {
		// For a symbol marked true, returns the first candidate position not yet filled by the
		// user that is compatible with the solution. A candidate that is neither filled nor
		// compatible is only logged, and the search continues.
		int numsymbs = lsSymbs != null ? lsSymbs.Count : 0;
		if (qIxLsSymb < 0 || qIxLsSymb >= numsymbs) {
			return -1;
		}
		if (lsSymbs[qIxLsSymb].anotacion != 10) {
			return -1;
		}
        List<int> listaPosSymb = solvereye.ListaPosSymb(lsSymbs[qIxLsSymb], 2);
        if (listaPosSymb.Count == 0) {
			return -1;			
		}
        bool acabado = false;
		int resPos = -1;
		for (int j = 0; j < listaPosSymb.Count; j++) {
			if (!SymbIsInAnswerPos(qIxLsSymb,listaPosSymb[j])) {
				if (!SymbIsInGameAnswers(qIxLsSymb,listaPosSymb[j])) {
					Debug.LogWarning(" !!! SymbNoResueltoPos >> se colaba un symb no resuelto en otras pos " +
						 " >> hubiera dicho que encajaba y no esta en answers " );
				} else {
					resPos = listaPosSymb[j];
					acabado = true;
					break;
				}
			}
		}
		if (acabado) {
			return resPos;
		}
		return -1;
	}

	/// <summary>
	/// Result codes: -1 for a bad index, a symbol not marked true, or no candidates; -9999 when
	/// already placed; the position itself for a single candidate, or when exactly one candidate
	/// survives ChkSymbEnPosIsFalse; -8888 when every candidate is discarded. Otherwise it returns
	/// minus the number of survivors, which is -2 or lower. eco only controls logging.
	/// </summary>
	public int SymbFisInAnswer(int qIxLsSymb, bool nodup = true, bool eco = true) {
		int numsymbs = lsSymbs != null ? lsSymbs.Count : 0;
		if (qIxLsSymb < 0 || qIxLsSymb >= numsymbs) {
			return -1;
		}
		if (lsSymbs[qIxLsSymb].anotacion != 10) {
			return -1;
		}
		int symbTrues = SymbToIxTrue(qIxLsSymb);
        List<int> listaPosSymb = solvereye.ListaPosSymb(lsSymbs[qIxLsSymb], 2);
        if (listaPosSymb.Count == 0) {
			return -1;			
		}
		// With nodup, the symbol counts as placed when any candidate matches the user's answers.
		// Without it, the flag starts true and the first unmatched candidate clears it, so every
		// candidate must match.
		bool acabado = nodup ? false : true;				
		int resPos = -1;
		if (nodup) {
			for (int j = 0; j < listaPosSymb.Count; j++) {
				if (SymbIsInAnswerPos(qIxLsSymb,listaPosSymb[j])) {
					resPos = listaPosSymb[j];
					acabado = true;
					break;
				}
			}
		} else {
			for (int j = 0; j < listaPosSymb.Count; j++) {
				if (!SymbIsInAnswerPos(qIxLsSymb,listaPosSymb[j])) {
					acabado = false;
					break;
				}
			}
		}
		if (acabado) {
			if (nodup) {
				if (eco) {
					Debug.Log("symb: " + qIxLsSymb + " (symbTrues: " + symbTrues + ")  " +
						">> Ya esta en answers en " + 
						" la posic: " + resPos );
				}
			} else {
				if (eco) {
                    Debug.Log("symb: " + qIxLsSymb + " (symbTries: " + symbTrues + ")  " +
                                               ">> Ya esta en answers en " +
                                              " " + listaPosSymb.Count + "  >>  posiciones " );
				}
			}
			return -9999;
		}
        if (listaPosSymb.Count == 1) {
			if (eco) {
                Debug.Log("symb: " + qIxLsSymb + " (symbTries: " + symbTrues + ")  " +
                                           ">> encaja en " + listaPosSymb.Count + "  >>  posic en answers: " + listaPosSymb[0]);
			}
            return listaPosSymb[0];
		}
		int ixSalida = -1;
		int das = 0;
        int[] achks = new int[listaPosSymb.Count];
        // A result of 0 or above from ChkSymbEnPosIsFalse discards the candidate, and that value
        // is treated as an lsSymbs index when logging. ixSalida keeps the last surviving
        // candidate, which is the answer only when exactly one survives. For example, 3 candidates
        // with 2 discarded gives da 1 and returns the survivor; 4 with 1 discarded returns -3.
        for (int i = 0; i < listaPosSymb.Count; i++) {
            achks[i] = -1;
        }
        for (int j = 0; j < listaPosSymb.Count; j++) {
            achks[j] = solvereye.ChkSymbEnPosIsFalse(lsSymbs[qIxLsSymb], listaPosSymb[j], true);
            if (achks[j] >= 0) {
                das++;
            } else {
                ixSalida = listaPosSymb[j];
            }
		}
        int da = listaPosSymb.Count - das;
		if (da == 0) {
			if (eco) {
				Debug.Log("RARO >> mirar SymbIsInAnswer " + 
				          " >> symb: " + qIxLsSymb + " (symbTries: " + symbTrues + ")  " +
                                           ">> encaja en " + listaPosSymb.Count + " y se descaratan todas ");
			}
			return -8888;
		}	
		if (da == 1) {
			string LL = string.Empty;
            for (int j = 0; j < listaPosSymb.Count; j++) {
                if (achks[j] >= 0) {
                    // Builds the log of the false symbols, by their ptrsFalse positions, that
                    // caused the discards.
                    int cosa = SymbToIxFalse(achks[j]);
                    LL = LL + cosa + ";";
				}
			}
			if (eco) {
				Debug.Log("symb: " + qIxLsSymb + " (symbTries: " + symbTrues + ")  " +
                                               ">> encaja en " + listaPosSymb.Count + "  >>  descartado todos menos 1  >> posic en answers: " + ixSalida +
					  "  >> symbs x los q se descarta: " + LL);
			}
			return ixSalida;
		}
		if (eco) {
			Debug.Log("symb: " + qIxLsSymb + " (symbTries: " + symbTrues + ")  " +
                                           ">> encaja en " + listaPosSymb.Count + "  >>  descartado en: " + das);
		}
		return -da;
		
	}
	

	public void ListSymbsFitpos() {
        // Runs the fit check for each true symbol only for its log output; the return values are
        // discarded.
        if (ptrsTrues == null || ptrsTrues.Count == 0) {
            return;
        }
        for (int ltD = 0; ltD < ptrsTrues.Count; ltD++) {
            SymbFisInAnswer(ptrsTrues[ltD]);
        }
	}

	
	#endregion
	
	
	#region alg solve

    /// <summary>
    /// ContextMenu exposes this in the Unity inspector. It refuses with a sound when the user's
    /// answers are already all correct or a next-answer step coroutine is running. Otherwise it
    /// replaces any running solve coroutine with a new DoSolveGameByProps.
    /// </summary>
    [ContextMenu("a. solve Game")]
	public void SolveGame() {
		lastDsymb = -1;
		lastAccion = -1;
		bool ok = solvereye.ChkUserAnswersAllOk();
		if (ok) {
			player.PlayAudioHud(player.queNo);
			return;
		} 
		if (corutNextAnswerStep != null) {
			player.PlayAudioHud(player.warning);
			return;
		}
		if (corutDoGame != null) {
			StopCoroutine(corutDoGame);
		}
		corutDoGame = StartCoroutine(DoSolveGameByProps());
	}

    public int ChkSolveGame() {
        // Writes each truly true symbol (realTF 1) into a copy of the user answers at every
        // candidate position from ListaPosSymb (mode 1). Each cell that still differs from
        // gameAnswers afterwards gets a check pista created for it. Returns the number created, 0
        // when there are no user answers, or 1 when nothing was missing and a test position is
        // set.
        int lna = panelAnswers.userAnswers != null ? panelAnswers.userAnswers.Length : 0;
        if (lna == 0) {
            return 0;
        }
        // AnotaChkPos always stores new V2i values rather than changing existing ones, so copying
        // the array keeps panelAnswers.userAnswers unchanged.
        V2i[] sbypUser = new V2i[lna];
        for (int i = 0; i < lna; i++) {
            sbypUser[i] = panelAnswers.userAnswers[i];
        }
        int lns = lsSymbs != null ? lsSymbs.Count : 0;
        for (int i = 0; i < lns; i++) {
            AnotatSymb anotatSymb = lsSymbs[i];
            if (anotatSymb.realTF != 1) {
                continue;
            }
            List<int> listaPos = solvereye.ListaPosSymb(anotatSymb, 1);
            if (listaPos == null) {
                continue;
            }
            int pp = listaPos.Count;
            if (pp == 0) {
                continue;
            }
            for (int j = 0; j < pp; j++) {
                AnotaChkAnswers(sbypUser, anotatSymb, listaPos[j]);
            }
        }
        int npistasCreadas = 0;
        for (int i = 0; i < lna; i++) {
            if (sbypUser[i].i != pnlGame1ctrlr.gameAnswers[i].i || sbypUser[i].f != pnlGame1ctrlr.gameAnswers[i].f) {
                npistasCreadas++;
                int ixPista = CreaChkPista(i); //i = posAnswer
                Debug.Log("ChkSolveGame >> posAnswer no resuelta: " + i + "  >>  creada pista Ix: " + ixPista);
            }
        }
        if (npistasCreadas == 0) {
            Debug.Log("ChkSolveGame >> ok solve by props");
            // A non-negative IxPosTestChkPistaSolve forces one pista at that position even when
            // the props alone solve the game.
            if (IxPosTestChkPistaSolve >= 0) {
                int ixPista = CreaChkPista(IxPosTestChkPistaSolve); //i = posAnswer
                Debug.Log("ChkSolveGame >> posAnswer inventado para test: " + IxPosTestChkPistaSolve + "  >>  creada pista Ix: " + ixPista);
                return 1;
            }
        } else {
            Debug.LogError("ChkSolveGame >> solve by props >> num pistas added: " + npistasCreadas);
        }
        return npistasCreadas;
    }

    /// <summary>
    /// Walks the same cell shape as SymbIsInAnswerPos and writes each isim into its cell. For
    /// ixProp 4, cells whose isim has both ids negative are skipped, which matches the empty-cell
    /// rule in FillInfoVarsFromSymb. ixProp 2 writes nothing.
    /// </summary>
    private void AnotaChkAnswers(V2i[] sbyp, AnotatSymb asymb, int pos) {
        // 0: pProps: 0 ; 1: pProps: 9 ; 3: pProps: 15 ;  4 pProps: 21 ;
        int ixProp = asymb.ixProp;
        int ncols = panelAnswers.colsAnswrs;
        if (ixProp == 0) {
            AnotaChkPos(sbyp, asymb.isims[0].idVar, asymb.isims[0].idValorPpal, asymb.isims[0].idValorSec, pos);
        } else if (ixProp == 1) {
            AnotaChkPos(sbyp, asymb.isims[0].idVar, asymb.isims[0].idValorPpal, asymb.isims[0].idValorSec, pos);
            AnotaChkPos(sbyp, asymb.isims[1].idVar, asymb.isims[1].idValorPpal, asymb.isims[1].idValorSec, pos + 1);
        } else if (ixProp == 3) {
            AnotaChkPos(sbyp, asymb.isims[0].idVar, asymb.isims[0].idValorPpal, asymb.isims[0].idValorSec, pos);
            AnotaChkPos(sbyp, asymb.isims[1].idVar, asymb.isims[1].idValorPpal, asymb.isims[1].idValorSec, pos + ncols);
        } else if (ixProp == 4) {
            if (asymb.isims[0].idValorPpal >= 0 || asymb.isims[0].idValorSec >= 0) {
                AnotaChkPos(sbyp, asymb.isims[0].idVar, asymb.isims[0].idValorPpal, asymb.isims[0].idValorSec, pos);
            }
            if (asymb.isims[1].idValorPpal >= 0 || asymb.isims[1].idValorSec >= 0) {
                AnotaChkPos(sbyp, asymb.isims[1].idVar, asymb.isims[1].idValorPpal, asymb.isims[1].idValorSec, (pos + 1));
            }
            if (asymb.isims[2].idValorPpal >= 0 || asymb.isims[2].idValorSec >= 0) {
                AnotaChkPos(sbyp, asymb.isims[2].idVar, asymb.isims[2].idValorPpal, asymb.isims[2].idValorSec, (pos + ncols));
            }
            if (asymb.isims[3].idValorPpal >= 0 || asymb.isims[3].idValorSec >= 0) {
                AnotaChkPos(sbyp, asymb.isims[3].idVar, asymb.isims[3].idValorPpal, asymb.isims[3].idValorSec, (pos + ncols + 1));
            }
        }  
    }

    private void AnotaChkPos(V2i[] sbyp, int idVar, int idValPpal, int idValSec, int aSel) {
        // For a sencilla variable, the cell is overwritten with (ppal,-1), or (-1,-1) when ppal is
        // at or beyond numElements; a negative ppal is stored as given. For other variables, the
        // two halves are updated independently, and a value out of range becomes -1. For example,
        // a cell (2,4) with idValPpal -1 and idValSec 1 becomes (2,1).
        bool sencilla = pnlGame1ctrlr.gamedef.gamevars[idVar].tipoVar == TipoVar.sencilla;
        if (sencilla) {
            if (idValPpal >= (pnlGame1ctrlr.gamedef.gamevars[idVar].numElements)) {
                sbyp[aSel] = new V2i(-1, -1);
            } else {
                sbyp[aSel] = new V2i(idValPpal, -1);
            }
        } else {
            if (idValPpal >= 0) {
                int altSec = sbyp[aSel].f; 
                if (idValPpal >= (pnlGame1ctrlr.gamedef.gamevars[idVar].numElements)) {
                    sbyp[aSel] = new V2i(-1, altSec);
                } else {
                    sbyp[aSel] = new V2i(idValPpal, altSec);
                }
            }
            if (idValSec >= 0) {
                int valPpl = sbyp[aSel].i;
                if (idValSec >= (pnlGame1ctrlr.gamedef.gamevars[idVar].numSecundarios)) {
                    sbyp[aSel] = new V2i(valPpl, -1);
                } else {
                    sbyp[aSel] = new V2i(valPpl, idValSec);
                }
            }
        }
    }


    #endregion



}
