/*
 * Maps symbol indices to the annotated-proposition controllers shown in the pistas, scrolls the
 * view to the current selection, and animates a simulated drag of a true proposition into a cell
 * of the answer panel. gpistas and listaPistasAnotCtrlrs are read as parallel arrays, and lsSymbs
 * and ptrsTrues are indexed by the same symbol index. A drag runs in order: PropToAnswer or
 * PropCtrlrToAnswer chooses the target cell, PseudoBeginDragPropToAnswer computes the start point
 * and scale, GeneraDragImage shapes the drag image, and the PseudoDragPropToAnswer coroutine
 * animates it before handing over to panelAnswers.DoPseudoDropProp. Coroutine handles are stored
 * in fields, so a new drag or scroll can stop the one still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PgCtrlrGame2 : MonoBehaviour 
{

	//trasladar el resultado de buscar un symbol a la su propiedad en la pista
	AnotPropCtrlr SymbToProp(int qIxlSymb)
    {
        // Pista nP's nS-th symbol index corresponds to the nS-th controller of
        // listaPistasAnotCtrlrs[nP]. The scan goes pista by pista and the first match wins. It
        // returns null when gpistas is null or no pista holds the symbol. Example: pistaSymbsIx
        // {[4,7],[9]} and symbol 9 give listaPistasAnotCtrlrs[1].arrayPropsCtrlrs[0].
        int qLPistas = gpistas != null ? gpistas.Length : 0;
        for (int nP = 0; nP < qLPistas; nP++)
        {
            int qLProps = gpistas[nP].pistaSymbsIx != null ? gpistas[nP].pistaSymbsIx.Length : 0;
            for (int nS = 0; nS < qLProps; nS++)
            {
                if (gpistas[nP].pistaSymbsIx[nS] == qIxlSymb)
                {
                    return listaPistasAnotCtrlrs[nP].arrayPropsCtrlrs[nS]; //a caption
                }
            }
        }


        return null;
    }





	AnotPropCtrlr SymbInPistaToProp(int qIxlSymb, int qPistaIx)
    {
        int qLPistas = gpistas != null ? gpistas.Length : 0;
        // An out-of-range pista index returns null instead of throwing, so callers can pass an
        // unchecked index.
        if (qPistaIx < 0 || qPistaIx >= qLPistas)
        {
            return null;
        }

        int qLProps = gpistas[qPistaIx].pistaSymbsIx != null ? gpistas[qPistaIx].pistaSymbsIx.Length : 0;

        for (int nS = 0; nS < qLProps; nS++)
        {
            if (gpistas[qPistaIx].pistaSymbsIx[nS] == qIxlSymb)
            {
                return listaPistasAnotCtrlrs[qPistaIx].arrayPropsCtrlrs[nS]; //a caption
            }
        }

        //se ha completado la pista sin encontrar ningun symb
        return null;
    }





	int SymbToFirstPista(int qIxlSymb)
    {
        // Uses the same scan order as SymbToProp, so both agree on which pista a symbol belongs
        // to. Returns that pista's index, or -1 when no pista holds the symbol.
        int qLPistas = gpistas != null ? gpistas.Length : 0;
        for (int nP = 0; nP < qLPistas; nP++)
        {
            int qLProps = gpistas[nP].pistaSymbsIx != null ? gpistas[nP].pistaSymbsIx.Length : 0;
            for (int nS = 0; nS < qLProps; nS++)
            {
                if (gpistas[nP].pistaSymbsIx[nS] == qIxlSymb)
                {
                    return nP; //aixo nomes kan trobi un simbol a pista la emprimera vegada QUE ES LA UNICA QUE DEURNA HAVER
                }
            }
        }

        return -1;// no es troba a cap pista
    }





	/// <summary>
	/// The ContextMenu attribute lets this run from the component's inspector menu in the editor,
	/// as well as from code.
	/// </summary>
	[ContextMenu("Scroll to Prop o Symb Actual")]
    void ScrollToPropActual()
    {
        //temporalmente nomes executem si en scrollsymbs
        if (resumenOn)
        {
            int propActualSelacio = anotSymSelccIx;
            int propActualSelacioCount = lsSymbs != null ? lsSymbs.Count : 0;
            if (propActualSelacio < 0 || propActualSelacio >= propActualSelacioCount)
            {
                return;
            }

            int LaAnotActual = lsSymbs[propActualSelacio].anotacion;
            // realTF 1 maps to annotation code 10 and any other value to 20, so comparing the
            // result with anotacion tells whether the player's mark is right. Example: realTF 1
            // with anotacion 20 gives valAnotReal 10; the values differ, so the warning plays and
            // nothing scrolls.
            int valAnotReal = lsSymbs[propActualSelacio].realTF == 1 ? 10 : 20;

            bool estrue = true;
            // 10 means marked true and 20 means marked false. Any other value counts as unmarked:
            // it plays the warning and returns before the correctness check.
            if (LaAnotActual == 10)
            {
                estrue = true;
            }
            else if (LaAnotActual == 20)
            {
                estrue = false;
            }
            else
            {
                Debug.Log("ScrollToPropActual >>  la prop actual no esta marcada como T o F ");
                player.PlayAudioHud(player.warning);
                return;
            }

            if (LaAnotActual != valAnotReal)
            {
                Debug.Log("ScrollToPropActual >>  la prop actual esta marcada icorrectamente ");
                player.PlayAudioHud(player.warning);
                return;
            }


            ScrollToSymb(propActualSelacio, estrue);
        }
		//este else tal cual a ctrlr4
		else
		{
			// Outside resumen mode the method scrolls to the pista of the selected controller, and
			// does nothing when none is selected.
			if (anotPropCtrlrSelecc == null)
			{
				return;
			}

			ScrollToPista(anotPropCtrlrSelecc.propPista);
		}
    }



	/// <summary>
	/// Coroutine form of ScrollToPropActual that reads IxlSymbToSelect instead of anotSymSelccIx.
	/// Early returns are replaced by the ok flag so the final reset of corutScrollProp runs on
	/// every path.
	/// </summary>
	IEnumerator WaitScrollToPropActual()
    {
        //temporalmente nomes executem si en resumen directe
        if (resumenOn)
        {
            bool ok = true;
            int ixsymbactual = IxlSymbToSelect;
            int ll = lsSymbs != null ? lsSymbs.Count : 0;
            if (ixsymbactual< 0 || ixsymbactual >= ll)
            {
                ok = false;
            }
            bool estrue = true;
            int anot = 0;
            int val = 0;

            if (ok)
            {
                anot = lsSymbs[ixsymbactual].anotacion;
                val = lsSymbs[ixsymbactual].realTF == 1 ? 10 : 20;

                estrue = true;
                if (anot == 10)
                {
                    estrue = true;
                }
                else if (anot == 20)
                {
                    estrue = false;
                }
                else
                {
                    Debug.Log("ScrollToPropActual >>  la prop actual no esta marcada como T o F ");
                    player.PlayAudioHud(player.warning);
                    ok = false;
                }
            }

            if (ok)
            {
                if (anot != val)
                {
                    Debug.Log("ScrollToPropActual >>  la prop actual esta marcada icorrectamente ");
                    player.PlayAudioHud(player.warning);
                    ok = false;
                }
            }

            

            //scrollar!
            if (ok)
            {
                // Waits for the scroll to finish, so corutScrollProp is cleared only after the
                // movement ends.
                yield return StartCoroutine(WaitScrollToSymb(ixsymbactual, estrue));
            }

        }
		//este else asi tal qual del ctlr4 antiguo
		else
		{
			bool ok = true;
			int	ixsymbactual=IxlSymbToSelect;
			int ll = lsSymbs != null ? lsSymbs.Count : 0;
			if (ixsymbactual< 0 || ixsymbactual >= ll)
			{
				ok = false;
			}

			if(ok)
			{
				// This branch skips the annotation checks. If no pista holds the symbol, nothing
				// scrolls and the coroutine ends at once.
				AnotPropCtrlr aprop = SymbToProp(ixsymbactual);
				if (aprop != null)
				{
					yield return StartCoroutine(WaitScrollToPista(aprop.propPista));
				}
			}
		}

		corutScrollProp = null;
    }




    //para responder que una prop esta aqui, tb excepecion del resumen
	public void PropToAnswer(int ixlSSymb, int ixAnswerTarget= -1) 
	{        
        // The controller found here is also the one that gets dragged, so a symbol absent from
        // every pista aborts before any cell is chosen.
        AnotPropCtrlr propsel = SymbToProp(ixlSSymb);//solo para comprovar que el simbolo existeix a pistas

        if (propsel == null)
        { 
            return; 
        }

        // Returns -1 when the symbol is not in ptrsTrues or has no candidate cell; either case
        // aborts the drag.
        int cIxAnswer = GetAnswerPos(ixlSSymb, ixAnswerTarget); //aquest metode ja comprova que no vagi fora de rang

        if (cIxAnswer < 0)
        {
            return;
        }

        PseudoBeginDragPropToAnswer(propsel, cIxAnswer);
    }



	public void ShowPropAnswer()
    {
        // Passing null makes PropCtrlrToAnswer fall back to anotPropCtrlrSelecc.
        PropCtrlrToAnswer(null);
    }

	/// <summary>
	/// Picks a cell for a proposition controller, or for the selected one when aprop is null, and
	/// starts the simulated drag there. Nothing happens when both are null.
	/// </summary>
	public void PropCtrlrToAnswer(AnotPropCtrlr aprop, int ixAnswerTarget = -1)
    {
        if (aprop == null && anotPropCtrlrSelecc == null)
        {
            return;
        }

        if (aprop == null)
        {
            aprop = anotPropCtrlrSelecc;
        }

        //comprovem que el simbol es pot afegir als answers
        bool oksingleTrue = solvereye.SymbIsTrue(lsSymbs[aprop.proplsSymbIx], 1);

        // The symbol must pass solvereye.SymbIsTrue with argument 1. If it fails, the rejection is
        // logged and no drag starts.
        if (oksingleTrue == false)
        {
            Debug.Log("el simbolo no puede estar en los answers porque es falso");
            return;
        }


        // ListaPosSymb returns the candidate answer-cell indices. The loop below only logs them as
        // row and column through panelAnswers.
        List<int> lstpostruesimb = solvereye.ListaPosSymb(lsSymbs[aprop.proplsSymbIx], 1);//ok

        if (lstpostruesimb.Count == 0)
        {
            Debug.Log("Vaya que raro la lista de posiciones en answers del simbolo esta vacia >>> raro  >> revisar solvereye.ListaPosSymb");
            return;
        }


        Debug.Log("el simbolo  puede estar en  >>> " + lstpostruesimb.Count + "  sitios");

        for (int n = 0; n < lstpostruesimb.Count; n++)
        {
            Debug.Log("el simbolo puede estar en  >>>  fila: " + panelAnswers.indiceToRow(lstpostruesimb[n]) + "   col:  " + panelAnswers.indiceToCol(lstpostruesimb[n]));
        }



        if (lstpostruesimb.Count > 0)
        {
            //de momento de todas las opciones seleciionamos la primera
            int posdest = lstpostruesimb[0];

            // The first candidate is used unless ixAnswerTarget is among the candidates. Example:
            // candidates [5, 9] with target 9 give 9; the default -1 or a target of 3 gives 5.
            for (int n = 0; n < lstpostruesimb.Count; n++)
            {
                if (lstpostruesimb[n] == ixAnswerTarget)
                {
                    posdest = ixAnswerTarget;
                    break;
                }
            }
            PseudoBeginDragPropToAnswer(aprop, posdest);
        }

    }





	/// <summary>
	/// Same cell choice as PropCtrlrToAnswer, but without the SymbIsTrue check. Instead, the symbol
	/// must appear in ptrsTrues. The position ixanstrue found there is used only as that check.
	/// </summary>
	int GetAnswerPos(int ixlSSymb,int ixAnswerTarget = -1)
    {
        int ltrues = ptrsTrues != null ? ptrsTrues.Count : 0;
        if (ltrues == 0)
        {
            return -1;
        }

        int ixanstrue = -1;
        for (int nt = 0; nt < ltrues; nt++)
        {
            //este coincide con el answer no con el true en si que es el encontrado en ptrs
            if (ptrsTrues[nt] == ixlSSymb)
            {
                ixanstrue = nt;
                break;
            }
        }

        if (ixanstrue < 0)
        {
            return -1;
        }

        List<int> lstpostruesimb = solvereye.ListaPosSymb(lsSymbs[ixlSSymb], 1);//ok

        if (lstpostruesimb.Count > 0)
        {
            //de momento de todas las opciones cogemos la primera
            int posdest = lstpostruesimb[0];

            for (int n = 0; n < lstpostruesimb.Count; n++)
            {
                if (lstpostruesimb[n] == ixAnswerTarget)
                {
                    posdest = ixAnswerTarget;
                    break;
                }
            }
            return posdest;
        }
        return -1;
    }





	//en lugar de la anotprop llamar generico para que la anima lo sea tb
	SymbCtrlr GetSymbCtrlr(int ixlSSymb)
    {
        // Position nt of the symbol in ptrsTrues selects the nt-th child of rtResumenTruesContent,
        // and that child's first child carries the SymbCtrlr. Example: ptrsTrues [3, 8, 12] with
        // symbol 8 gives child 1. Returns null when the symbol is not listed or there are too few
        // children.
        int ltrues = ptrsTrues != null ? ptrsTrues.Count : 0;
        if (ltrues == 0)
        {
            return null;
        }

        int ixanstrue = -1;
        for (int nt = 0; nt < ltrues; nt++)
        {
            //este coincide con el answer no con el true en si que es el encontrado en ptrs
            if (ptrsTrues[nt] == ixlSSymb)
            {
                ixanstrue = nt;
                break;
            }
        }

        if (ixanstrue < 0)
        {
            return null;
        }

        if (rtResumenTruesContent.childCount > ixanstrue)
        {
            SymbCtrlr dopth = rtResumenTruesContent.GetChild(ixanstrue).GetChild(0).GetComponent<SymbCtrlr>();
            return dopth;
        }

        return null;
    }




	//funcion comun net/ no net
	//Extreido de  PropCtrlrToPropTrues
	//Esta es la primera que imita un drag
	public void PseudoBeginDragPropToAnswer(AnotPropCtrlr aprop, int ixAnswer)
    {
        // Starts a drag animation that mimics the player dragging aprop into answer cell ixAnswer,
        // without any pointer input.
        if (aprop == null)
        {
            return;
        }
       

        // ixAnswer must index panelAnswers.imagenesRect. Cell 0 serves as the size reference for
        // every cell here and in the drag coroutine.
        int ltrues = panelAnswers.imagenesRect != null ? panelAnswers.imagenesRect.Length : 0;
        if (ixAnswer< 0 || ixAnswer >= ltrues)
        {
            return;
        }


        //Posicion inicial!
        Canvas cCanvas = player.mainCanvasCanvas;


        // Half sizes of the prop's first outline frame and of the first answer cell, used for the
        // start offset and the start scale.
        RectTransform rtSym = aprop.outlineMarcos[0].gameObject.transform.GetComponent<RectTransform>();
        float symW = rtSym.rect.width * 0.5f;
        float symH = rtSym.rect.height * 0.5f;

        float answW = panelAnswers.imagenesRect[0].rect.width * 0.5f;
        float answH = panelAnswers.imagenesRect[0].rect.height * 0.5f;



        RectTransform rtanotProp = aprop.gameObject.GetComponent<RectTransform>();
        float scalX = rtanotProp.localScale.x;
        float scalY = rtanotProp.localScale.y;


        // The frame-to-cell size ratio, times the prop's local scale (applied when the coroutine
        // starts), becomes the start scale. The drag image is sized as one cell, so it first
        // appears at the prop's on-screen size. Example: frame 200 wide, cell 100 wide, prop scale
        // 0.5 give ss 2 and a start scale of 1. A zero-size cell falls back to 1.
        float ss = answW != 0 ? symW / answW : 1;
        float ssH = answH != 0 ? symH / answH : 1;

        float factorAW = rtCanvas.localScale.x;
        float factorAH = rtCanvas.localScale.y;

        // The start point is the frame's transform position shifted half a frame right and down.
        // The shift is converted to world units by the canvas scale and the prop scale.
        Vector3 posOrigen = cCanvas.transform.InverseTransformPoint(cCanvas.transform.TransformPoint(rtSym.gameObject.transform.position + new Vector3(symW * factorAW * scalX, - symH * factorAH * scalY, 0)));

        //Drag imagen a dar forma
        //Este metodo ya his esta, saldrá drag por defecto
        bool ok = GeneraDragImage(aprop);



        // Animates only if the drag image was built. Any earlier drag coroutine is stopped first,
        // so two coroutines never move rtDragTrues at the same time.
        if (ok )
        {
            if (corutPseudoDragPropToAnswer != null)
            {
                StopCoroutine(corutPseudoDragPropToAnswer);
            }
            corutPseudoDragPropToAnswer = StartCoroutine(PseudoDragPropToAnswer(aprop.proplsSymbIx, ixAnswer, posOrigen, ss * scalX, ssH * scalY, dragDuration));
        }
    }







    /// <summary>
    /// Yieldable form of PseudoBeginDragPropToAnswer for callers that must wait until the drag and
    /// the drop are done. The ok flag replaces early returns so the final reset is always reached.
    /// </summary>
    private IEnumerator WaitPseudoBeginDragPropToAnswer(AnotPropCtrlr aprop, int ixAnswer)
    {

        bool ok = true;
        if (aprop == null)
        {
            ok = false;
        }


        int ltrues = panelAnswers.imagenesRect != null ? panelAnswers.imagenesRect.Length : 0;
        if (ixAnswer < 0 || ixAnswer >= ltrues)
        {
            ok = false;
        }



        //Posicion inicial!
        if (ok)
        {
            Canvas cCanvas = player.mainCanvasCanvas;


            RectTransform rtSym = aprop.outlineMarcos[0].gameObject.transform.GetComponent<RectTransform>();
            float symW = rtSym.rect.width * 0.5f;
            float symH = rtSym.rect.height * 0.5f;


            float answW = panelAnswers.imagenesRect[0].rect.width * 0.5f;
            float answH = panelAnswers.imagenesRect[0].rect.height * 0.5f;





            RectTransform rtanotProp = aprop.gameObject.GetComponent<RectTransform>();
            float scalX = rtanotProp.localScale.x;
            float scalY = rtanotProp.localScale.y;


            float ss = answW != 0 ? symW / answW : 1;
            float ssH = answH != 0 ? symH / answH : 1;


            float factorAW = rtCanvas.localScale.x;
            float factorAH = rtCanvas.localScale.y;

            // Unlike the non-waiting form, this adds the half-frame offset after passing it
            // through the canvas's TransformVector.
            Vector3 posOrigenWorldPos = cCanvas.transform.TransformPoint(rtSym.gameObject.transform.position + cCanvas.transform.TransformVector(new Vector3(symW * factorAW * scalX, -symH * factorAH * scalY, 0)));
            Vector3 posOrigen = cCanvas.transform.InverseTransformPoint(posOrigenWorldPos);


            //Drag imagen a dar forma
            //Este metodo ya his esta, saldrá drag por defecto
            bool okdrag = GeneraDragImage(aprop);



            if (okdrag)
            {
                if (corutPseudoDragPropToAnswer != null)
                {
                    StopCoroutine(corutPseudoDragPropToAnswer);
                }
                // The assignment stores the handle so another starter can stop this drag, and the
                // yield waits for the drag and its drop to complete.
                yield return corutPseudoDragPropToAnswer = StartCoroutine(PseudoDragPropToAnswer(aprop.proplsSymbIx, ixAnswer, posOrigen, ss * scalX, ssH * scalY, dragDuration));
            }

        }

        // This resets corutPseudoDragProp. The drag handle corutPseudoDragPropToAnswer is reset by
        // the drag coroutine itself.
        corutPseudoDragProp = null;
    }





    /// <summary>
    /// Moves and rescales rtDragTrues from posOrigen to the target cell over duration seconds, with
    /// the finger image rtDedoUp following. It then runs the panel's drop and clears its own
    /// handle.
    /// </summary>
    private IEnumerator PseudoDragPropToAnswer(int ixLsSymb, int ixAnswer, Vector3 posOrigen, float factorScalaX, float factorScalaY, float duration)
    {
        Canvas cCanvas = player.mainCanvasCanvas;



        //Posicion final
        float answW = panelAnswers.imagenesRect[0].rect.width * 0.5f;
        float answH = panelAnswers.imagenesRect[0].rect.height * 0.5f;

        float factorAW = rtCanvas.localScale.x;
        float factorAH = rtCanvas.localScale.y;

        // The destination follows the same convention as the origin: the cell's position shifted
        // half a cell right and down, scaled by the canvas scale.
        Vector3 posDestWorldPos = cCanvas.transform.TransformPoint(
                panelAnswers.imagenesRect[ixAnswer].gameObject.transform.position +
                new Vector3(answW * factorAW, -answH * factorAH, 0)
            );

        Vector3 posDestino = cCanvas.transform.InverseTransformPoint(posDestWorldPos);



        Vector3 scalaOrigen = new Vector3(factorScalaX,factorScalaY,1);


        //activamos drag de botones del pajarito del ps (rtDragTrues) y del dedito (rtDedoUp)
        rtDragTrues.gameObject.SetActive(true);
        // Shows the drag image at the origin with the start scale. rtDedoUp is placed on
        // rtDragTruesPc, the anchor that GeneraDragImage set inside the drag image.
        rtDragTrues.transform.position = posOrigen;
        rtDedoUp.gameObject.SetActive(true);

        rtDragTrues.localScale = scalaOrigen;
        rtDedoUp.transform.position = cCanvas.transform.InverseTransformPoint(cCanvas.transform.TransformPoint(rtDragTruesPc.transform.position));


        float starttime = Time.time;
        while (true)
        {
            // t is elapsed over duration, measured with Time.time (scaled time). acPsDrag reshapes
            // t, and Vector3.Lerp clamps the result to [0,1]. Example: duration 0.5 and 0.25 s
            // elapsed give t 0.5; with a linear curve the image is halfway along and halfway from
            // its start scale to 1.
            float ctime = Time.time - starttime;
            if (ctime > duration)
            {
                break;
            }
            //calculamos las pos, sumando
            float t = ctime / duration;
            float factor = acPsDrag.Evaluate(t);

            Vector3 nuevaPos = Vector3.Lerp(posOrigen, posDestino, factor);


            //de momento escala directa y directo a (1,1,1)
            Vector3 nuevaScala = Vector3.Lerp(scalaOrigen, Vector3.one, factor);


            rtDragTrues.transform.position = nuevaPos;
            rtDragTrues.localScale = nuevaScala;

            // The finger is re-placed on the anchor every frame, so it tracks both the moving and
            // the scaling image.
            rtDedoUp.transform.position = cCanvas.transform.InverseTransformPoint(cCanvas.transform.TransformPoint(rtDragTruesPc.transform.position));

            // WaitForSeconds(0) resumes on a later frame, so the loop advances at most once per
            // frame.
            yield return new WaitForSeconds(0);
        }

        // The last animated frame stops short of t = 1, so the image snaps to the exact
        // destination before both images are hidden.
        rtDragTrues.transform.position = posDestino;
        rtDragTrues.gameObject.SetActive(false);


        rtDedoUp.transform.position = cCanvas.transform.InverseTransformPoint(cCanvas.transform.TransformPoint(rtDragTruesPc.transform.position));
        rtDedoUp.gameObject.SetActive(false);



        // The drop itself is done by panelAnswers. The handle is cleared only after it finishes,
        // so a new drag started meanwhile will stop this one, drop included.
        yield return StartCoroutine(panelAnswers.DoPseudoDropProp(ixLsSymb, ixAnswer, false));



        corutPseudoDragPropToAnswer = null;
    }









    //Ojo que si esta duplicado y no sera bueno hacerlo asi
    bool GeneraDragImage(AnotPropCtrlr aprop)
    {
        // Shapes the drag image for the symbol of aprop: one frame per occupied slot, each sized
        // and spaced like answer cells, showing the prop's sprites at psDragStartAlpha. It also
        // places the rtDragTruesPc anchor.
        if (aprop == null)
        {
            return false;
        }

        int ix = aprop.proplsSymbIx;
        int l = lsSymbs != null ? lsSymbs.Count : 0;
        if (ix >= l)
        {
            return false;
        }

        AnotatSymb asymb = lsSymbs[ix];



        // The root of the drag image takes the size of one answer cell, matching the cell size the
        // scale calculation assumes.
        float dosWrDscd3 = panelAnswers.imagenesRect[0].rect.width;
        float dosWrMilD3 = panelAnswers.imagenesRect[0].rect.height;

        rtDragTrues.sizeDelta = new Vector2(dosWrDscd3, dosWrMilD3);


        // ixProp 0: a single frame at the origin, and frames 1 to 3 hidden.
        if (asymb.ixProp == 0)
        {
            RectTransform rtp = imDragMarcos[0].transform.GetComponent<RectTransform>();
            rtp.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;
            rtp.anchoredPosition = new Vector2(0, 0);


            // Sprite and colour come from the first child Image of the matching outline frame. The
            // alpha of both the frame and the symbol is then set to psDragStartAlpha.
            Image imco0 = aprop.outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();

            imDragSymbs[0].sprite = imco0.sprite;
            imDragSymbs[0].color = imco0.color;

            for (int n = 0; n < 4; n++)
            {
                if (n == 0)
                {
                    //ponemos la primera marca
                    imDragMarcos[n].gameObject.SetActive(true);
                    Color cp = imDragMarcos[n].color;
                    cp.a = psDragStartAlpha;
                    imDragMarcos[n].color = cp;

                    cp = imDragSymbs[n].color;
                    cp.a = psDragStartAlpha;
                    imDragSymbs[n].color = cp;
                }
                else
                {
                    imDragMarcos[n].gameObject.SetActive(false);
                }

            }

            // The anchor sits at the centre of the single frame.
            rtDragTruesPc.anchoredPosition = new Vector2(rtp.sizeDelta.x * .5f, -rtp.sizeDelta.y * .5f);
        }


        // ixProp 1: two frames side by side. The second is offset by xx, the x distance between
        // answer cells 0 and 1.
        if (asymb.ixProp == 1)
        {
            RectTransform rtp = imDragMarcos[0].transform.GetComponent<RectTransform>();
            rtp.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;
            rtp.anchoredPosition = new Vector2(0, 0);


            Image imco0 = aprop.outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();

            imDragSymbs[0].sprite = imco0.sprite;
            imDragSymbs[0].color = imco0.color;


            //pos 2n
            rtp = imDragMarcos[1].transform.GetComponent<RectTransform>();
            rtp.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;
            float xx = panelAnswers.imagenesRect[1].anchoredPosition.x - panelAnswers.imagenesRect[0].anchoredPosition.x;
            rtp.anchoredPosition = new Vector2(xx, 0);

            imco0 = aprop.outlineMarcos[1].transform.GetChild(0).GetComponent<Image>();

            imDragSymbs[1].sprite = imco0.sprite;
            imDragSymbs[1].color = imco0.color;


            for (int n = 0; n < 4; n++)
            {
                if (n <= 1)
                {
                    //ponemos la primera marca
                    imDragMarcos[n].gameObject.SetActive(true);
                    Color cp = imDragMarcos[n].color;
                    cp.a = psDragStartAlpha;
                    imDragMarcos[n].color = cp;

                    cp = imDragSymbs[n].color;
                    cp.a = psDragStartAlpha;
                    imDragSymbs[n].color = cp;
                }
                else
                {
                    imDragMarcos[n].gameObject.SetActive(false);
                }

            }

            // The anchor sits xx across and half a cell down. With cells exactly one width apart,
            // that is the middle of the seam between the two frames.
            rtDragTruesPc.anchoredPosition = new Vector2(xx, -rtp.sizeDelta.y * .5f);
        }




        // ixProp 3: two frames stacked. Cell index colsAnswrs is taken as the cell below cell 0,
        // and yy is its y distance from cell 0.
        if (asymb.ixProp == 3)
        {
            RectTransform rtp = imDragMarcos[0].transform.GetComponent<RectTransform>();
            rtp.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;
            rtp.anchoredPosition = new Vector2(0, 0);


            Image imco0 = aprop.outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();

            imDragSymbs[0].sprite = imco0.sprite;
            imDragSymbs[0].color = imco0.color;


            //pos 2n
            rtp = imDragMarcos[1].transform.GetComponent<RectTransform>();
            rtp.sizeDelta = panelAnswers.imagenesRect[0].sizeDelta;

            int nfila = panelAnswers.colsAnswrs;
            int ixb = 0 + nfila;

            float yy = panelAnswers.imagenesRect[ixb].anchoredPosition.y - panelAnswers.imagenesRect[0].anchoredPosition.y;
            rtp.anchoredPosition = new Vector2(0, yy);

            imco0 = aprop.outlineMarcos[1].transform.GetChild(0).GetComponent<Image>();

            imDragSymbs[1].sprite = imco0.sprite;
            imDragSymbs[1].color = imco0.color;


            for (int n = 0; n < 4; n++)
            {
                if (n <= 1)
                {
                    //ponemos la primera marca
                    imDragMarcos[n].gameObject.SetActive(true);
                    Color cp = imDragMarcos[n].color;
                    cp.a = psDragStartAlpha;
                    imDragMarcos[n].color = cp;

                    cp = imDragSymbs[n].color;
                    cp.a = psDragStartAlpha;
                    imDragSymbs[n].color = cp;
                }
                else
                {
                    imDragMarcos[n].gameObject.SetActive(false);
                }

            }

            // The anchor sits half a width across and yy down, where the two stacked frames meet.
            rtDragTruesPc.anchoredPosition = new Vector2(rtp.sizeDelta.x * .5f, +yy);
        }



        //prop 4
        else if (asymb.ixProp == 4)
        {

            //en lugar de empezar desde sere emprimera prop tenemos que mirar cuales estan vcecs buscamos(interanllo, valorsec) < 0 y los omitimos

            bool[] ikactives = new bool[] { false, false, false, false };
            // Reads four isims entries. A slot whose idValorPpal and idValorSec are both negative
            // counts as empty, and its frame is hidden.
            for (int n = 0; n < 4; n++)
            {
                InfSim infsim = asymb.isims[n];
                ikactives[n] = infsim.idValorPpal < 0 && infsim.idValorSec < 0 ? false : true;

            }



            Vector2 answdrg = panelAnswers.imagenesRect[0].sizeDelta;
            float anchoAnsw = panelAnswers.imagenesRect[1].anchoredPosition.x - panelAnswers.imagenesRect[0].anchoredPosition.x;
            float altoAnsw = panelAnswers.imagenesRect[panelAnswers.colsAnswrs].anchoredPosition.y - panelAnswers.imagenesRect[0].anchoredPosition.y;

            for (int n = 0; n < 4; n++)
            {
                if (!ikactives[n])
                {
                    imDragMarcos[n].gameObject.SetActive(false);
                    continue;
                }

                RectTransform rtp = imDragMarcos[n].transform.GetComponent<RectTransform>();
                rtp.sizeDelta = answdrg;

                // Slot 0 is top-left, 1 is to its right, 2 is below it and 3 is diagonal. Example:
                // anchoAnsw 110 and altoAnsw -110 put frame 3 at (110, -110).
                float xx = (n == 0 || n == 2) ? 0 : anchoAnsw;
                float yy = (n == 0 || n == 1) ? 0 : altoAnsw;
                rtp.anchoredPosition = new Vector2(xx, yy);



                Image imco = aprop.outlineMarcos[n].transform.GetChild(0).GetComponent<Image>();

                imDragSymbs[n].sprite = imco.sprite;
                imDragSymbs[n].color = imco.color;


                //ponemos la primera marca
                Color cp = imDragMarcos[n].color;
                cp.a = psDragStartAlpha;
                imDragMarcos[n].color = cp;

                cp = imDragSymbs[n].color;
                cp.a = psDragStartAlpha;
                imDragSymbs[n].color = cp;


                //activar marco
                imDragMarcos[n].gameObject.SetActive(true);
            }


            // The anchor sits at the corner the four slots share.
            rtDragTruesPc.anchoredPosition = new Vector2(anchoAnsw, altoAnsw);

        }





        // Also returns true when ixProp matches none of 0, 1, 3 or 4; in that case no frame is
        // changed.
        return true;

    }
}
