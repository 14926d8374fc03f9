using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngineInternal;

public partial class PgCtrlrGame2 : MonoBehaviour
{
	/// <summary>
	/// Returns 0 when the annotations on the symbols this clue points at agree with its kind, -1
	/// otherwise, and -1 for an index out of range or a kind TipoTPista cannot map. pistaSymbsIx
	/// must hold as many valid lsSymbs indices as the branch reads (1, 2 or 3), or the lookup
	/// throws.
	/// </summary>
	private int ChkConsistencia(int ixPista)
	{
		// A null gpistas counts as zero clues, so every index gets -1.
		int n = gpistas != null ? gpistas.Length : 0;
		if ((ixPista<0) || (ixPista >= n))
		{
			return -1;
		}
		Pista pistaActual = gpistas[ixPista];
		// Folds category, true/false flag and property count into one kind 0..17. Example:
		// category 1, esTrue false, nProps 2 gives 9.
		int tipoPista = TipoTPista((int)pistaActual.tipoPista, pistaActual.esTrue, pistaActual.nProps);
		// TipoTPista gives -1 for a category outside 0..2 or a count it does not handle, such as
		// 0.
		if (tipoPista <0)
		{
			return -1;
		}
		//Una propiedad en lugar de true
		if (tipoPista == 0)
		{
			int ixSymb = pistaActual.pistaSymbsIx[0];
			if (lsSymbs[ixSymb].anotacion == 20)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Una propiedad en lugar de false
		else if (tipoPista == 1)
		{
			int ixSymb = pistaActual.pistaSymbsIx[0];
			if (lsSymbs[ixSymb].anotacion == 10)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Una de mas de una propiedad en lugar de true
		else if(tipoPista == 2)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			// Passes when either symbol carries 20. Kinds 3 and 5 below instead need every symbol
			// at 10.
			if ((lsSymbs[ixSymb0].anotacion == 20)|| (lsSymbs[ixSymb1].anotacion == 20))
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Una de mas de una propiedad en lugar de false
		else if (tipoPista == 3)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			if ((lsSymbs[ixSymb0].anotacion == 10) && (lsSymbs[ixSymb1].anotacion == 10) )
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Una de tres propiedad en lugar de true
		else if (tipoPista == 4)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			int ixSymb2 = pistaActual.pistaSymbsIx[2];
			if ((lsSymbs[ixSymb0].anotacion == 20) || (lsSymbs[ixSymb1].anotacion == 20) || (lsSymbs[ixSymb2].anotacion == 20))
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Una de tres propiedad en lugar de false
		else if (tipoPista == 5)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			int ixSymb2 = pistaActual.pistaSymbsIx[2];
			if ((lsSymbs[ixSymb0].anotacion == 10) && (lsSymbs[ixSymb1].anotacion == 10) && (lsSymbs[ixSymb2].anotacion == 10))
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Reglon: Una de las cajas dice true
		else if (tipoPista == 6)
		{
			int ixSymb = pistaActual.pistaSymbsIx[0];
			if (lsSymbs[ixSymb].anotacion == 20)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Reglon: Una de las cajas dice false
		else if (tipoPista == 7)
		{
			int ixSymb = pistaActual.pistaSymbsIx[0];
			if (lsSymbs[ixSymb].anotacion == 10)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Reglon: Una de las primeras dos cajas es verdad
		else if (tipoPista == 8)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			// Kind 8 passes when both symbols carry the same value, both 10 or both 20. A mixed or
			// unannotated pair fails.
			if ((lsSymbs[ixSymb0].anotacion == 10) && (lsSymbs[ixSymb1].anotacion == 10))
			{
				return 0;
			}
			if ((lsSymbs[ixSymb0].anotacion == 20) && (lsSymbs[ixSymb1].anotacion == 20))
			{
				return 0;
			}
			return -1;
		}
		//Reglon: Una de las primeras dos cajas es falsa
		else if (tipoPista == 9)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			// Kind 9 is the opposite of kind 8: it passes only when one symbol is 10 and the other
			// 20.
			if ((lsSymbs[ixSymb0].anotacion == 10) && (lsSymbs[ixSymb1].anotacion == 20))
			{
				return 0;
			}
			if ((lsSymbs[ixSymb0].anotacion == 20) && (lsSymbs[ixSymb1].anotacion == 10))
			{
				return 0;
			}
			return -1;
		}
		//Reglon: al menos 2 de las 3 cajas son verdad
		else if (tipoPista == 10)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			int ixSymb2 = pistaActual.pistaSymbsIx[2];
			// Three 20s pass at once. Otherwise at least two 10s are needed. Example: 10,10,0
			// passes and 10,20,0 fails.
			if ((lsSymbs[ixSymb0].anotacion == 20) && (lsSymbs[ixSymb1].anotacion == 20) && (lsSymbs[ixSymb2].anotacion == 20))
			{
				return 0;
			}
			int nTrue = 0;
			if (lsSymbs[ixSymb0].anotacion == 10)
			{
				nTrue++;
			}
			if (lsSymbs[ixSymb1].anotacion == 10)
			{
				nTrue++;
			}
			if (lsSymbs[ixSymb2].anotacion == 10)
			{
				nTrue++;
			}
			if (nTrue >= 2)
			{
				return 0;
			}
			return -1;
		}
		//Reglon: al menos 1 de la 3 cajas es verdad y al menos 2 son falsas
		else if (tipoPista == 11)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			int ixSymb2 = pistaActual.pistaSymbsIx[2];
			// Three 10s pass at once. Otherwise the counts below need at least one 10 and exactly
			// two 20s, so only 10,20,20 in some order passes. 20,20,0 fails.
			if ((lsSymbs[ixSymb0].anotacion == 10) && (lsSymbs[ixSymb1].anotacion == 10) && (lsSymbs[ixSymb2].anotacion == 10))
			{
				return 0;
			}
			int nTrue = 0;
			if (lsSymbs[ixSymb0].anotacion == 10)
			{
				nTrue++;
			}
			if (lsSymbs[ixSymb1].anotacion == 10)
			{
				nTrue++;
			}
			if (lsSymbs[ixSymb2].anotacion == 10)
			{
				nTrue++;
			}
			int nFalses = 0;
			if (lsSymbs[ixSymb0].anotacion == 20)
			{
				nFalses++;
			}
			if (lsSymbs[ixSymb1].anotacion == 20)
			{
				nFalses++;
			}
			if (lsSymbs[ixSymb2].anotacion == 20)
			{
				nFalses++;
			}
			if ((nTrue>=1) && (nFalses ==2))
			{
				return 0;
			}
			return -1;
		}

		//Tabulador: defaults o una caja marcada como true
		else if (tipoPista == 12)
		{
			int ixSymb = pistaActual.pistaSymbsIx[0];
			if (lsSymbs[ixSymb].anotacion == 20)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Tabulador: defaults o una caja marcada como false
		else if (tipoPista == 13)
		{
			int ixSymb = pistaActual.pistaSymbsIx[0];
			if (lsSymbs[ixSymb].anotacion == 10)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Tabulador: defaults o una de las primeras dos cajas marcada como true
		else if (tipoPista == 14)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			// Kind 14 needs both symbols at 20, while kind 15 passes if either is 10. Kinds 16 and
			// 17 follow the same rule for three symbols.
			if ((lsSymbs[ixSymb0].anotacion == 20) && (lsSymbs[ixSymb1].anotacion==20))
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Tabulador: defaults o una de las primeras dos cajas marcada como false
		else if (tipoPista == 15)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			if ((lsSymbs[ixSymb0].anotacion == 10) || (lsSymbs[ixSymb1].anotacion == 10))
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Tabulador: defaults o al menos una de las 3 cajas marcada como true
		else if (tipoPista == 16)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			int ixSymb2 = pistaActual.pistaSymbsIx[2];
			if ((lsSymbs[ixSymb0].anotacion == 20) && (lsSymbs[ixSymb1].anotacion == 20) && (lsSymbs[ixSymb2].anotacion == 20))
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		//Tabulador: defaults o al menos una de las 3 cajas es false 
		else if (tipoPista == 17)
		{
			int ixSymb0 = pistaActual.pistaSymbsIx[0];
			int ixSymb1 = pistaActual.pistaSymbsIx[1];
			int ixSymb2 = pistaActual.pistaSymbsIx[2];
			if ((lsSymbs[ixSymb0].anotacion == 10) || (lsSymbs[ixSymb1].anotacion == 10) || (lsSymbs[ixSymb2].anotacion == 10))
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		// Fallback for any kind outside 0..17.
		return -1;
	}

	/// <summary>
	/// Maps (category, flag, count) to the kind used by ChkConsistencia. Categories 0 and 2 treat
	/// any count of 3 or more as three. Category 1 takes exactly 3. Example: (0, true, 5) gives 4
	/// and (1, true, 5) gives -1.
	/// </summary>
	private int TipoTPista(int tipoPista, bool pistaTf, int numProps)
	{
		//Renglon
		if (tipoPista == 0)
		{
			//una de las cajas dice True
			if (numProps == 1)
			{
				if (pistaTf == true)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}
			//una de las primeras dos cajas es verdad
			else if (numProps == 2)
			{
				if (pistaTf == true)
				{
					return 2;
				}
				else
				{
					return 3;
				}
			}
			//una de las primeras tres cajas es verdad
			else if (numProps >= 3)
			{
				if (pistaTf == true)
				{
					return 4;
				}
				else
				{
					return 5;
				}
			}
		}
		//Tabulacion
		else if (tipoPista == 1)
		{
			//defaults o una de las cajas dice true
			if (numProps == 1)
			{
				if (pistaTf == true)
				{
					return 6;
				}
				else
				{
					return 7;
				}
			}
			//defaults o  una de las primeras dos cajas es true
			else if (numProps == 2)
			{
				if (pistaTf == true)
				{
					return 8;
				}
				else
				{
					return 9;
				}
			}
			//defaults o una de las primeras tres cajas marcada true
			else if (numProps == 3)
			{
				if (pistaTf == true)
				{
					return 10;
				}
				else
				{
					return 11;
				}
			}
		}
		//Absoluta
		else if (tipoPista == 2)
		{
			//defaults o una de las cajas dice true
			if (numProps == 1)
			{
				if (pistaTf == true)
				{
					return 12;
				}
				else
				{
					return 13;
				}
			}
			//defaults o  una de las primeras dos cajas es true
			else if (numProps == 2)
			{
				if (pistaTf == true)
				{
					return 14;
				}
				else
				{
					return 15;
				}
			}
			//defaults o una de las primeras tres cajas es true
			else if (numProps >= 3)
			{
				if (pistaTf == true)
				{
					return 16;
				}
				else
				{
					return 17;
				}
			}
		}
		// Reached for an unknown category or a count no branch takes, such as 0 or a negative.
		return -1;
	}

	/// <summary>
	/// Shows the first child of each visible clue row when the clue is consistent and hides it
	/// otherwise. It does nothing unless annotations and the consistency solver are both on.
	/// </summary>
	private void ChkImConsistenciaPistas()
	{
		if (anotationsOn == false)
		{
			return;
		}
		if (solverConsistActivado == false)
		{
			return;
		}
		int ns = contentRect != null ? contentRect.transform.childCount : 0;
		for (int i=0; i<numPistas; i++)
		{
			// Clue i is assumed to be child i of contentRect. Clues without a row yet are skipped.
			if (i>=ns)
			{
				continue;
			}
			if (ChkConsistencia(i) >= 0)
			{
				// Each row must have at least one child, or GetChild(0) throws.
				contentRect.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
			}
			else
			{
				contentRect.transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
			}
		}
	}

	public void ActivaProfPromo()
	{
		player.ActivaProffPromo();
		if (this.gameObject.activeInHierarchy)
		{
			RecalcScreenPos();
		}
	}
	/// <summary>
	/// Upgrades a running game to pro at most once. startedAsPro blocks repeat runs, and started
	/// keeps it out until InicPistas has finished.
	/// </summary>
	public void ProUpdated()
	{
		if (!this.gameObject.activeInHierarchy)
		{
			return;
		}
		if (!started)
		{
			return;
		}
		bool esProCir0 = false;
		// Circuit 1 or lower, grade 0 and circle 0 count as pro. The same test is repeated in
		// RecalcScreenPos, InicPistas and ChkButsProfComodAnswr and must be kept in step.
		if ((player.circuitSelecc <= 1) && (player.gradoSelecc == 0) && (player.circuloSelecc == 0))
		{
			esProCir0 = true;
		}
		bool esPro = ((player.EsPro) || (player.EsProffPromo()) || (player.EsSolver) || (esProCir0));
		//Si no estaba activado como pro pero ahora lo es, me lo hago pro ya adentro de la partida
		if (!startedAsPro && esPro)
		{
			// InicVars1 first clears every mode flag, hides the panels and closes the professor.
			// The lines after it turn back on only what pro needs, so this call must come first.
			InicVars1();
			startedAsPro = true;

			anotationsOn = true;
			resumenOn = false;
			solverOn = false;
			solverActivado = true;
			solverConsistActivado = true;

			imMenuARS_Solver.gameObject.SetActive(false);
			imMenuARS_Resum.gameObject.SetActive(false);
			imMenuARS_Anot.gameObject.SetActive(true);
			imAnotOn.enabled = true;

			goPanelMaxInfoPlus.SetActive(true);
			panelAnswers.ResetMaxInfoAtenuac();
			panelAnswers.ReposicButMaxInfo();
			ChkButsProfComodAnswr();

			showCluesText = true;

			// The symbol list is rebuilt with annotation before the clues are reset.
			CreaListaSymbs(true);
			ResetPistas();
		}
	}
	public void RecalcScreenPos(bool inic = false)
	{
		// The sentinel can never equal a normalized scroll position, so the next Update recomputes
		// row visibility.
		lastScrollPos = -333333;
		lastScrollPosTrues = -333333;
		lastScrollPosFalses = -333333;
		if (scrollViewRect.gameObject.activeInHierarchy)
		{
			RecalcVarsPos();
			RecalcPosPistas();
			UpdateMorePistas();
		}
		UpdateSizePanelsResumen();
		if (rtPanelResumen.gameObject.activeInHierarchy)
		{
			ResizeListSymbs();
		}
		//Si no estaba activado como pro pero ahora lo es, me lo hago pro
		bool esProCir0 = false;
		if ((player.circuitSelecc <= 1) && (player.gradoSelecc == 0) && (player.circuloSelecc == 0))
		{
			esProCir0 = true;
		}
		goPanelMaxInfoPlus.SetActive((player.EsPro || player.EsProffPromo()|| player.EsAnotation || anotationsOn || esProCir0));
		// Activation checks start only when no coroutine handle is held. OnDisable clears the
		// handles so they run again after re-enabling.
		if (corutChkAnotActivate == null)
		{
			ChkActivateAnot();
		}
		if (corutChkSolverActivate == null)
		{
			ChkActivateSolver();
		}
		ChkButsProfComodAnswr();
		// ProUpdated returns early if the object is inactive or the game has not started.
		ProUpdated();
	}
	public void ResetLasScollPos()
	{
		lastScrollPos = -333333f;
		lastScrollPosTrues = -333333f;
		lastScrollPosFalses = -333333f;
	}

	/// <summary>
	/// Coroutines on this object stop when its GameObject is deactivated. The handles are cleared
	/// so later null checks do not treat them as still running.
	/// </summary>
	private void OnDisable()
	{
		corutAnimImagenPropSelecc = null;
		corutChkAnotActivate = null;
		corutChkSolverActivate = null;
		corutNextNpistas = null;
		corutPseudoDragProp = null;
		corutPseudoDragPropToAnswer = null;
		corutResumenToAnswers = null;
		corutScrollAndFill = null;
		corutScrollProp = null;
		corutScrollSymbs = null;
		corutNextAnswerStep = null;
		corutDoGame = null;
		corutMarcaSymb = null; 
		corutAnimResaltaImagen = null;
		corutAnimDedo = null;
	}
	private void InicVars1()
	{
		anotationsOn = false;
		resumenOn = false;
		solverOn = false;
		solverActivado = false;
		solverConsistActivado = false;

		scrollViewRect.gameObject.SetActive(true);
		rtPanelResumen.gameObject.SetActive(false);

		imMenuARS_Resum.gameObject.SetActive(false);
		imMenuARS_Solver.gameObject.SetActive(false);
		imMenuARS_Anot.gameObject.SetActive(true);
		imAnotOn.enabled = false;

		rtPanelAnotActivate.gameObject.SetActive(false);
		rtPanelAnotMenu.gameObject.SetActive(false);

		rtPanelResumen.gameObject.SetActive(false);
		rtPanelResumentMenu.gameObject.SetActive(false);

		rtPanelSolverActivate.gameObject.SetActive(false);
		rtPanelSolverMenu.gameObject.SetActive(false);

		imSolverConsistOn.enabled = solverConsistActivado;

		butImgMoreCluesS1Auto.gameObject.SetActive(false);
		butImgMoreCluesAuto.gameObject.SetActive(false);

		//Variables globales associadas a la anotación que estó en curso
		anotPropCtrlrSelecc = null;
		anotSymSelccIx = -1;
		anotSymbSelccPista = -1;
		anotSymbSeleccPropIx = -1;

		rtDragTrues.gameObject.SetActive(false);

		//Variables globales del tutorial
		rtDedoUp.gameObject.SetActive(false);  //Dedo de animación
		rtDedoRi.gameObject.SetActive(false);  //Dedo de animación
		rtDedoLf.gameObject.SetActive(false);  //Dedo de animación
		rtDedoDn.gameObject.SetActive(false);  //Dedo de animación
		lastDsymb = -1; //Para saber cuál fue la última bolita en la que estuvo el dedo de animación (para que no se mueva el dedo encima de la misma bolita)
		lastAccion = -1;

		profAnsw_Activo = false;
		DesactivaDestacadores();

		if (profesor.EstaActivo())
		{
			profesor.Close();
		}
		rtProfPortrait.gameObject.SetActive(false);

		corutNextNpistas = null;
	}
	private void InicCoruts1()
	{
		//Si había corutinas viejas erróneamente todavía corriendo (se suponía que debían de haberse detenido con el Close), las detengo forzosamente ahora.
		StopAllCoroutines();

		corutAnimImagenPropSelecc = null;
		corutChkAnotActivate = null;
		corutChkSolverActivate = null;
		corutNextNpistas = null;
		corutPseudoDragProp = null;
		corutPseudoDragPropToAnswer = null;
		corutResumenToAnswers = null;
		corutScrollAndFill = null;
		corutScrollProp = null;
		corutScrollSymbs = null;
		corutNextAnswerStep = null;
		corutDoGame = null;
		corutMarcaSymb = null;
		corutAnimResaltaImagen = null;
		corutAnimDedo = null;
	}
	public void InicPistas (Pista[] pistas, GameVar[] pgamevars, int minPistas, int maxPistas, int maxPistasAdic, float qZoom = 1.0f)
	{
		// Coroutines are stopped and state reset before anything is built.
		InicCoruts1();
		InicVars1();

		zoomX = qZoom;
		sliderZoom.minValue = zoomMinPActual;
		sliderZoom.maxValue = zoomMaxPActual;
		sliderZoom.value = zoomX;

		scroll.decelerationRate = 0;
		numPistas = minPistas;
		numMaxPistas = maxPistas;
		numPistasAdic = maxPistasAdic;
		if (videoshow)
		{
			// In video show mode every clue up to the maximum is laid out at once.
			numPistas = maxPistas;
		}
		gpistas = pistas;
		gvars = pgamevars;
		int np = gpistas != null ? gpistas.Length : 0;
		// Sized by the total clue count, not by numPistas, so rows added later by DoNextPista fit.
		goPistas = new GameObject[np];
		posPistasUp = new float[np];
		posPistasDn = new float[np];
		lastScrollPos = -333333f;
		lastScrollPosTrues = -333333f;
		lastScrollPosFalses = -333333f;
		//Construye la lista de símbolos
		//habilita o deshabilita la anotación
		bool esProCir0 = false;
		if ((player.circuitSelecc <= 1) && (player.gradoSelecc == 0) && (player.circuloSelecc == 0))
		{
			esProCir0 = true;
		}
		if (player.EsPro || player.EsProffPromo() || player.EsAnotation || esProCir0)
		{
			anotationsOn = true;
			imAnotOn.enabled = true;
			showCluesText = true;
			goPanelMaxInfoPlus.SetActive(true);
			CreaListaSymbs(true);
		}
		else
		{
			CreaListaSymbs(false);
			goPanelMaxInfoPlus.SetActive(false);
		}

		// When this returns a positive count, the per-clue arrays and the symbol list are rebuilt
		// from gpistas.Length again, so they match gpistas as it stands after the call.
		int n1 = ChkSolveGame();
		if (n1>0)
		{
			np = gpistas != null ? gpistas.Length : 0;
			goPistas = new GameObject[np];
			posPistasUp = new float[np];
			posPistasDn = new float[np];
			if (player.EsPro || player.EsProffPromo() || player.EsAnotation || esProCir0)
			{
				CreaListaSymbs(true);
			}
			else
			{
				CreaListaSymbs(false);
			}
		}
		// The solver test uses EsSolver, whereas the annotation test above uses EsAnotation.
		if (player.EsPro || player.EsProffPromo() || player.EsSolver || esProCir0)
		{
			startedAsPro = true;
			solverActivado = true;
		}
		else
		{
			startedAsPro = false;
		}
		ChkButsProfComodAnswr();

		CleanPistas();
		panelW = contentRect.rect.width;
		pistaW = panelW - CalcMarginPista();
		PreparePistaBase();
		// Each DoPista returns the next, lower y. Negated, the final value is the content height.
		float posY = -marginListaPistas;

		linsWH = new Vector2[maxLins];
		propOfLIn = new V2i[maxLins];
		opWH = op.sizeDelta;

		for (int ix = 0; ix < numPistas; ix++)
		{
			posY = DoPista(ix, posY);
		}

		//Ajusta el tamaño de la banda que sí se va a mover
		contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, -posY);
		contentRect.anchoredPosition = new Vector2 (contentRect.anchoredPosition.x, 0);//añadí 24 de oct 2023

		DoPosicScrollPistas(1);
		RecalcVarsPos();
		StartCoroutine(DoScaleInRtHost());
		// Set last so ProUpdated ignores calls made during setup.
		started = true;
	}
	/// <summary>
	/// Three tiers. Pro gets the professor and the answer check. Annotation only gets the answer
	/// check. Everyone else gets the lifeline.
	/// </summary>
	public void ChkButsProfComodAnswr()
    {
		//Si no estaba activado como pro pero ahora lo es, me lo hago pro
		bool esProCir0 = false;
		if ((player.circuitSelecc <= 1) && (player.gradoSelecc == 0) && (player.circuloSelecc == 0))
		{
			esProCir0 = true;
		}
		if (player.EsPro || (player.EsProffPromo()) || esProCir0)
		{
			goXprofesor.SetActive(true);
			profesor.ActivaIcoProfButGame(true);
			goXsalvavidas.SetActive(false);
			goXchkAnswr.SetActive(true);
		}
		else if (player.EsAnotation || anotationsOn)
		{
			goXprofesor.SetActive(false);
			profesor.ActivaIcoProfButGame(true);
			goXsalvavidas.SetActive(false);
			goXchkAnswr.SetActive(true);
		}
		else
		{
			goXprofesor.SetActive(false);
			goXsalvavidas.SetActive(true);
			goXchkAnswr.SetActive(false);
		}
	}
	void Update()
	{
		//Optimiza el tiempo...
		if (scrollViewRect.gameObject.activeInHierarchy)
		{
			float vnp = scroll.normalizedPosition.y;
			// Exact float compare. Visibility is recomputed only when the scroll moved or a
			// sentinel was set.
			if (vnp == lastScrollPos)
			{
				//No hay nada que hacer, así que sal
				return;
			}
			float contentSzRctHeight = contentRect.rect.height;
			float viewPortSzRctHeight = viewPortRect.rect.height;
			// Content y runs from 0 at the top to -height at the bottom. Example: content 1000,
			// viewport 400, vnp 0.5 gives a visible window from -700 to -300. With vnp 1 the
			// window is -400..0.
			float lowerVisible = ((contentSzRctHeight - viewPortSzRctHeight) * vnp) - contentSzRctHeight;
			float upperVisible = lowerVisible + viewPortSzRctHeight;

			int nl = numPistas;

			for (int pista = 0; pista < nl; pista++)
			{
				// The row being animated in stays active until its coroutine ends.
				if (pista == skipUpdatePista)
				{
					//Si lo activé desde una animacion, no puedo volver a desactivatrlo hasta que haya terminado la coroutine...
					continue;
				}

				//Si la pista se ve no tiene que ser cambiada
				bool active = true;
				// A row is hidden only when it lies wholly outside the window, so partly visible
				// rows stay active.
				if (goPistas != null && goPistas.Length > pista && goPistas[pista] != null)
				{
					//A huevo que la pista sí existe
					if (posPistasUp[pista] < lowerVisible)
					{
						//Arriba de lo visible
						active = false;
					}
					if (posPistasDn[pista] > upperVisible)
					{
						//Abajo de lo visible
						active = false;
					}
					goPistas[pista].SetActive(active);
				}
			}
			lastScrollPos = vnp;
		}

		if (rtPanelResumen.gameObject.activeInHierarchy)
		{
			//Scroll en true
			float vnp = scrlResumenTrues.normalizedPosition.y;
			if (vnp != lastScrollPosTrues)
			{
				float contentSzRctHeight = rtResumenTruesContent.rect.height;
				float viewPortSzRctHeight = rtResumenTruesViewPort.rect.height;
				float lowerVisible = ((contentSzRctHeight - viewPortSzRctHeight) * vnp) - contentSzRctHeight;
				float upperVisible = lowerVisible + viewPortSzRctHeight;

				int nl = goSymbsTrues != null ? goSymbsTrues.Length : 0;

				for (int i = 0; i < nl; i++)
				{
					//Si la pista se ve no tiene que ser cambiada
					bool active = true;
					if (goSymbsTrues != null && goSymbsTrues.Length > i && goSymbsTrues[i] != null)
					{
						//A huevo que la pista sí existe
						if (posSymbTruesUp[i] < lowerVisible)
						{
							//Arriba de lo visible
							active = false;
						}
						if (posSymbTruesDn[i] > upperVisible)
						{
							//Abajo de lo visible
							active = false;
						}
						goSymbsTrues[i].SetActive(active);
					}
				}
				lastScrollPosTrues = vnp;
			}

			//Scroll en false
			vnp = scrlResumenFalses.normalizedPosition.y;
			if (vnp != lastScrollPosFalses)
			{
				float contentSzRctHeight = rtResumenFalsesContent.rect.height;
				float viewPortSzRctHeight = rtResumenFalsesViewPort.rect.height;
				float lowerVisible = ((contentSzRctHeight - viewPortSzRctHeight) * vnp) - contentSzRctHeight;
				float upperVisible = lowerVisible + viewPortSzRctHeight;

				int nl = goSymbsFalses != null ? goSymbsFalses.Length : 0;

				for (int i = 0; i < nl; i++)
				{
					//Si la pista se ve no tiene que ser cambiada
					bool active = true;
					if (goSymbsFalses != null && goSymbsFalses.Length > i && goSymbsFalses[i] != null)
					{
						//A huevo que la pista sí existe
						if (posSymbFalsesUp[i] < lowerVisible)
						{
							//Arriba de lo visible
							active = false;
						}
						if (posSymbFalsesDn[i] > upperVisible)
						{
							//Abajo de lo visible
							active = false;
						}
						goSymbsFalses[i].SetActive(active);
					}
				}
				lastScrollPosFalses = vnp;
			}
		}
	}

	//Do scroll to an specific clue (used when closing resummeen and showing the last clue used)
	private void ScrollToPista(int qPistaIx)
	{
		int nPistas = contentRect.transform.childCount;
		if (qPistaIx < 0 || qPistaIx >= nPistas)
		{
			return;
		}
		float contentSzRctHeight = contentRect.rect.height;
		float viewPortSzRctHeight = viewPortRect.rect.height;
		float lowerVisible = (contentSzRctHeight - viewPortSzRctHeight) * scroll.normalizedPosition.y - contentSzRctHeight;
		float upperVisible = lowerVisible + viewPortSzRctHeight;
		RectTransform pistaActualRect = contentRect.transform.GetChild(qPistaIx).GetComponent<RectTransform>();
		float posUp = pistaActualRect.anchoredPosition.y;
		// The row's bottom includes the vertical gap, scaled by zoom.
		float posDn = posUp - pistaActualRect.sizeDelta.y - sepVerListaPistas * zoomX;
		bool esVisible = true;
		if (posUp < lowerVisible)
		{
			esVisible = false;
		}
		if (posDn > upperVisible)
		{
			esVisible = false;
		}
		if (esVisible)
		{
			bool esParcial = false;
			if (posUp > upperVisible)
			{
				esParcial = true;
			}
			if (posDn < lowerVisible)
			{
				esParcial = true;
			}
			if (esParcial)
			{
				Debug.Log("parcialmente visible");
			}
			if (!esParcial)
			{
				return;
			}
		}
		float scroll_margin = pistaActualRect.sizeDelta.y * 0.3f;
		float desiredLowerBound = 0f;
		float normalizedDesiredPosition = 0f;
		if (posUp > upperVisible)
		{
			desiredLowerBound = posUp - viewPortSzRctHeight;
			// Inverse of the window formula: vnp = (lower + C) / (C - V). Example: C 1000, V 400,
			// desired lower -700 gives 0.5.
			normalizedDesiredPosition = (desiredLowerBound + contentSzRctHeight) / (contentSzRctHeight - viewPortSzRctHeight);
		}
		else if (posDn < lowerVisible)
		{
			// Leaves 30% of the row height below the row.
			desiredLowerBound = posDn - scroll_margin;
			normalizedDesiredPosition = (desiredLowerBound + contentSzRctHeight) / (contentSzRctHeight - viewPortSzRctHeight);
		}
		if (autoScrollOn && coroutineScroll != null)
		{
			StopCoroutine(coroutineScroll);
		}
		coroutineScroll = DoScrollContent(normalizedDesiredPosition);
		StartCoroutine(coroutineScroll);
	}
	private IEnumerator WaitScrollToPista(int qPistaIx)
	{
		int nPistas = contentRect.transform.childCount;
		// Same test as ScrollToPista, but a partly visible row counts as hidden, and the caller
		// waits until the scroll ends.
		if (qPistaIx >= 0 && qPistaIx < nPistas)
		{
			float contentSzRctHeight = contentRect.rect.height;
			float viewPortSzRctHeight = viewPortRect.rect.height;
			float lowerVisible = (contentSzRctHeight - viewPortSzRctHeight) * scroll.normalizedPosition.y - contentSzRctHeight;
			float upperVisible = lowerVisible + viewPortSzRctHeight;
			RectTransform pistaActualRect = contentRect.transform.GetChild(qPistaIx).GetComponent<RectTransform>();
			float posUp = pistaActualRect.anchoredPosition.y;
			float posDn = posUp - pistaActualRect.sizeDelta.y - sepVerListaPistas * zoomX;
			bool esVisible = true;
			if (posUp < lowerVisible)
			{
				esVisible = false;
			}
			if (posDn > upperVisible)
			{
				esVisible = false;
			}
			if (esVisible)
			{
				bool esParcial = false;
				if (posUp > upperVisible)
				{
					esParcial = true;
				}
				if (posDn < lowerVisible)
				{
					esParcial = true;
				}
				if (esParcial)
				{
					Debug.Log("parcialmente visible");
				}
				if (esParcial)
				{
					esVisible = false;
				}
			}
			if (!esVisible)
			{
				float scroll_margin = pistaActualRect.sizeDelta.y * 0.3f;
				float desiredLowerBound = 0f;
				float normalizedDesiredPosition = 0f;
				if (posUp > upperVisible)
				{
					desiredLowerBound = posUp - viewPortSzRctHeight;
					normalizedDesiredPosition = (desiredLowerBound + contentSzRctHeight) / (contentSzRctHeight - viewPortSzRctHeight);
				}
				else if (posDn < lowerVisible)
				{
					desiredLowerBound = posDn - scroll_margin;
					normalizedDesiredPosition = (desiredLowerBound + contentSzRctHeight) / (contentSzRctHeight - viewPortSzRctHeight);
				}
				if (autoScrollOn && coroutineScroll != null)
				{
					StopCoroutine(coroutineScroll);
				}
				coroutineScroll = DoScrollContent(normalizedDesiredPosition);

				yield return base.StartCoroutine(coroutineScroll);
			}
		}
	}
	//Returns false if a specific pista is not visible...
	private bool ChkPistaEsVisible(int qPistaIx)
	{
		int nPistas = contentRect.transform.childCount;
		if (qPistaIx < 0 || qPistaIx >= nPistas)
		{
			return false;
		}
		float contentSzRctHeight = contentRect.rect.height;
		float viewPortSzRctHeight = viewPortRect.rect.height;
		float lowerVisible = (contentSzRctHeight - viewPortSzRctHeight) * scroll.normalizedPosition.y - contentSzRctHeight;
		float upperVisible = lowerVisible + viewPortSzRctHeight;
		RectTransform pistaActualRect = contentRect.transform.GetChild(qPistaIx).GetComponent<RectTransform>();
		float posUp = pistaActualRect.anchoredPosition.y;
		float posDn = posUp - pistaActualRect.sizeDelta.y - sepVerListaPistas * zoomX;
		bool result = true;
		if (posUp < lowerVisible)
		{
			result = false;
		}
		if (posDn > upperVisible)
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Adds one clue row at the bottom of the content and animates it in.
	/// </summary>
	private void DoNextPista()
	{
		//Calcula cuál es la última pista a mostrar
		numPistas++;
		if (numPistas > gpistas.Length)
		{
			numPistas = gpistas.Length - 1;
			//Checks Answer in menu acording to numPistas
			ChkAnswersInMenus();
			return;
		}
		RecalcVarsPos();
		int pistaActual = numPistas - 1;
		// The new row starts at the current bottom of the content.
		float newY = DoPista(pistaActual, -contentRect.sizeDelta.y, true);
		skipUpdatePista = pistaActual;//Indica a la actualición del vnp que me permita encender la pista que quiero agregar hasta que termine la coroutine
		contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, -newY);
		if (contentRect.sizeDelta.y > scrollViewRect.sizeDelta.y)
		{
			//Sí tiene que scrollear
			//Hace el scroll al 100%
			if (autoScrollOn)
			{
				if (coroutineScroll != null)
				{
					StopCoroutine(coroutineScroll);
				}
			}
			coroutineScroll = DoScrollContent(0);
			StartCoroutine(coroutineScroll);
			// Read right after starting the scroll. Time = remaining distance / speed, capped at
			// maxTomeToScroll, then 0.1 s shorter if over 0.1. Example: delta 600, position 0.5,
			// speed 1000 gives 0.3 s, then 0.2 s.
			float newNormal = scroll.verticalNormalizedPosition;
			float delta = contentRect.sizeDelta.y - scrollViewRect.sizeDelta.y;
			float altura = (0 - newNormal) ;
			//velocScroll unidades/s
			float tomeToScroll = delta * Mathf.Abs(altura) / velocScroll;
			if (tomeToScroll > maxTomeToScroll)
			{
				tomeToScroll = maxTomeToScroll;
			}
			if (tomeToScroll > 0.1)
			{
				tomeToScroll = tomeToScroll - 0.1f;
			}
			StartCoroutine(DoAnimPista(numPistas - 1, tomeToScroll));
		}
		else
		{
			StartCoroutine(DoAnimPista(numPistas - 1, 0));
		}
	}

	/// <summary>
	/// Reveals rows up to numMaxPistas, plus one more if any extra clues are allowed, capped at the
	/// clue count. Example: max 5, extras 2, 20 clues and 3 shown gives 3 more. Any running
	/// sequence is cancelled first.
	/// </summary>
	public void MaxPistasLogicas()
	{
		if (corutNextNpistas != null)
		{
			StopCoroutine(corutNextNpistas);
			corutNextNpistas = null;
		}
		int maximoPistaDelJuego = numMaxPistas;
		if (numPistasAdic > 0)
		{
			maximoPistaDelJuego++;
		}
		if (maximoPistaDelJuego > gpistas.Length)
		{
			maximoPistaDelJuego = gpistas.Length;
		}

		int faltanPistas = maximoPistaDelJuego - numPistas;
		if (faltanPistas > 0)
		{
			corutNextNpistas = StartCoroutine(DoMaxNpistas(faltanPistas));
		}
	}
	private IEnumerator WaitMaxPistasLogicas()
	{
		if (corutNextNpistas != null)
		{
			StopCoroutine(corutNextNpistas);
			corutNextNpistas = null;
		}
		int maximoPistaDelJuego = numMaxPistas;
		if (numPistasAdic > 0)
		{
			maximoPistaDelJuego++;
		}
		if (maximoPistaDelJuego >= gpistas.Length)
		{
			maximoPistaDelJuego = gpistas.Length;
		}

		int faltanPistas = maximoPistaDelJuego - numPistas;
		if (faltanPistas > 0)
		{
			yield return corutNextNpistas =  StartCoroutine(DoMaxNpistas(faltanPistas));
		}
	}
	/// <summary>
	/// Adds rows one at a time, waiting for each animation. Every row past numMaxPistas plays a
	/// warning, opens the popup and applies a penalty.
	/// </summary>
	private IEnumerator DoMaxNpistas(int cuantas)
	{
		for (int i = 0; i < cuantas; i++)
		{
			// Once every clue is shown, the remaining iterations add nothing.
			if (numPistas < gpistas.Length) //Do not show new clue if there are no remaining clues
			{
				//Nueva lógica en el botón de pista (24 agust 2023)
				player.PlayAudioHud(player.clickActionPeq);

				Image imHiMorePista;
				if (panelAnswers.s2enS1)
				{
					imHiMorePista = butImgMoreCluesS1Auto;
				}
				else
				{
					imHiMorePista = butImgMoreCluesAuto;
				}
				if (corutAnimResaltaImagen != null)
				{
					StopCoroutine(corutAnimResaltaImagen);
				}
				corutAnimResaltaImagen = StartCoroutine(AnimResaltaImagen(imHiMorePista, duracResaltaMoreClues));

				if (corutAnimDedo != null)
				{
					StopCoroutine(corutAnimDedo);
				}
				corutAnimDedo = StartCoroutine(AnimDedo(rtDedoUp, imHiMorePista.rectTransform, duracResaltDedo));

				numPistas++;
				RecalcVarsPos();
				int pistaActual = numPistas - 1;
				float newY = DoPista(pistaActual, -contentRect.sizeDelta.y, true);
				skipUpdatePista = pistaActual;//Indica a la actualición del vnp que me permita encender la pista que quiero agregar hasta que termine la coroutine
				contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, -newY);
				if (contentRect.sizeDelta.y > scrollViewRect.sizeDelta.y)
				{
					//Sí tiene que scrollear
					//Hace el scroll al 100%
					if (autoScrollOn)
					{
						if (coroutineScroll != null)
						{
							StopCoroutine(coroutineScroll);
						}
					}
					coroutineScroll = DoScrollContent(0);
					StartCoroutine(coroutineScroll);
					float newNormal = scroll.verticalNormalizedPosition;
					float delta = contentRect.sizeDelta.y - scrollViewRect.sizeDelta.y;
					float altura = (0 - newNormal);
					//velocScroll unidades/s
					float tomeToScroll = delta * Mathf.Abs(altura) / velocScroll;
					if (tomeToScroll > maxTomeToScroll)
					{
						tomeToScroll = maxTomeToScroll;
					}
					if (tomeToScroll > 0.1)
					{
						tomeToScroll = tomeToScroll - 0.1f;
					}


					//2024_01_02: cambié la manera de esperar a que terminara la coutine
					yield return StartCoroutine(DoAnimPista(numPistas - 1, tomeToScroll));
				}
				else
				{
					//2024_01_02: cambié la manera de esperar a que terminara la coutine
					yield return StartCoroutine(DoAnimPista(numPistas - 1, 0));
				}
				if (numPistas > numMaxPistas)
				{
					//Si entra aqui sólo está en modalidad 3 - Tutorial del juego ("-2" en duración del juego)
					player.PlayAudioHud(player.warning);
					if (panelAnswers.s2enS1)
					{
						popupMaxPistasS1.OpenPoup();
					}
					else
					{
						popupMaxPistas.OpenPoup();
					}
					panelAnswers.PistaPenalty();
					//Aunque no haya pistas sigue con el comportamiento habitual de más otra pista.y no termina sino hasta que terminen de salir las n pistas...
				}
			}
		}
		//Detiene la animación del icono de pista (si es que estaba animado porque se hicieron pistas en serie y aún no había informado al juego que ya no había penalización en dar más pistas)
		CancelFiltros();
		player.PlayAudioHud(player.clickAction);
		ChkAnswersInMenus();
		// The handle is cleared only after a full run. If the coroutine is stopped, the caller
		// clears it.
		corutNextNpistas = null;
	}
	/// <summary>
	/// Fades the image's alpha through the curve and returns to it for one pulse: PingPong(2t/dur)
	/// goes 0 to 1 and back over the duration. Afterwards alpha is 1 and the image is hidden.
	/// </summary>
	private IEnumerator AnimResaltaImagen(Image im, float dur)
	{
		Color col = im.color;
		im.gameObject.SetActive(true);
		float starttime = Time.time;
		float ctime;
		while ((ctime = Time.time - starttime) < dur)
		{
			col.a = acResaltamgMoreClues.Evaluate(Mathf.PingPong(2f * ctime / dur, 1f));
			im.color = col;
			// A zero wait resumes on a later frame.
			yield return new WaitForSeconds(0);
		}
		col.a = 1f;
		im.color = col;
		im.gameObject.SetActive(false);
		corutAnimResaltaImagen = null;
	}
	/// <summary>
	/// The target position is read every frame, so the finger follows a moving target. It is left
	/// visible at the end.
	/// </summary>
	private IEnumerator AnimDedo(RectTransform dedo, RectTransform target, float dur)
	{
		dedo.gameObject.SetActive(true);
		Vector3 posOrigen = dedo.position;
		float starttime = Time.time;
		float ctime;
		while ((ctime = Time.time - starttime) < dur)
		{
			dedo.position = Vector3.Lerp(posOrigen, target.position, acResaltaDedo.Evaluate(ctime / dur));
			yield return new WaitForSeconds(0);
		}
		dedo.position = target.position;
		corutAnimDedo = null;
	}
	public void NextNhastapista(int HastaPista)
	{
		if (corutNextNpistas != null)
		{
			StopCoroutine(corutNextNpistas);
			corutNextNpistas = null;
		}
		// A target past the clue count is clamped to it. A target at or below numPistas adds
		// nothing.
		if (HastaPista >= gpistas.Length)
		{
			HastaPista = gpistas.Length;
		}
		int faltanPistas = HastaPista - numPistas;
		if (faltanPistas == 1)
		{
			// A single missing clue is added directly, with no coroutine.
			DoNextPista();
			UpdateMorePistas();
			return;
		}
		else if (faltanPistas > 1)
		{
			corutNextNpistas = StartCoroutine(DoNextNpistas(faltanPistas));
		}
	}

}
