/*
 * Drives a grid of answer cells: switching between S1 and S2 modes for rtPanelInvitados,
 * highlighting the selected cell with colored connectors, committing a symbol from a
 * SpriteListView into a cell, and checking whether a dragged symbol or symbol group may be dropped
 * on a cell. Cells are indexed row by row, so row = index / colsAnswrs and column = index - row *
 * colsAnswrs. Selecting a cell sets answerSelect with its row and column and then calls
 * UpdateAnswerSelect, which also sets the varActual that SetUserAnswer checks. In a V2i cell
 * value, i is the main value and f the secondary one, and -1 in both marks an empty cell. Drop
 * checks compare a candidate against gamePistasInic, or against userAnswers or pgCtrlr.gameAnswers
 * when pgGame2ctrlr enables DropSoloUserAnswersOk or DropSoloAnswersOk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class PanelAnswerCtrlr : Ireciver
{
    /// <summary>
    /// Switches between S2 (on = true, rtPanelInvitados shown) and S1 (on = false, panel hidden),
    /// keeping separate scroll positions and zoom levels for each mode; inmed skips the scale
    /// animation.
    /// </summary>
    public void ActivaS2S1(bool on, bool inmed = false)
    {
        // Any running scale-in or scale-out coroutine is stopped first, so an earlier animation
        // cannot keep resizing the panel after this call changes mode.
        if (crtPaninvScaleIn != null)
        {
            StopCoroutine(crtPaninvScaleIn);
        }

        if (crtPanInvScaleOut != null)
        {
            StopCoroutine(crtPanInvScaleOut);
        }

        if (on) //Activar S2
        {
            // When S2 is already active, this only re-applies the parenting, visibility and top
            // offset, so the saved S1 scroll and zoom are not overwritten with S2 values.
            if (s2enS1)
            {
                ParentPistasViewer(true);
                rtPanelInvitados.gameObject.SetActive(true);
                rtPanelInvitados.offsetMax = new Vector2(rtPanelInvitados.offsetMax.x, panelBot - panInvDeltaYtop);
                return;
            }

            rtPanelInvitados.offsetMax = new Vector2(rtPanelInvitados.offsetMax.x, panelBot - panInvDeltaYtop);

            // The current scroll and zoom are saved as S1 state before anything changes them, so
            // that switching back to S1 can restore them.
            pvHostScrollPos = pgGame2ctrlr.GetPosicScrollPistas();
            pvHostZoom = pgGame2ctrlr.zoomX;

            if (inmed)
            {
                rtPanelInvitados.localScale = new Vector3(1f, 1f, 1f);
                rtPanelInvitados.gameObject.SetActive(true);
                ParentPistasViewer(true);

                // Only the immediate path re-applies the stored S2 zoom and scroll here; the
                // animated path just starts the scale-in from zero.
                pgGame2ctrlr.ReSetZoomPistasS1(pvInvitadoZoom);
                pgGame2ctrlr.DoPosicScrollPistas(pvInvitadoScrollPos, false);
            }
            else
            {
                rtPanelInvitados.localScale = new Vector3(0f, 0f, 1f);
                rtPanelInvitados.gameObject.SetActive(true);
                crtPaninvScaleIn = StartCoroutine(DoScaleInRt(rtPanelInvitados, timeToFadeInPanInv));
            }

            s2enS1 = true;
            panelGameCtrlr.UpdateModoS2S1();
        }
        else //Activar S1
        {
            // When S1 is already active, this just makes sure the panel is hidden and the pistas
            // panel is at full scale, without touching the saved state.
            if(!s2enS1)
            {
                ParentPistasViewer(false);
                rtPanelInvitados.gameObject.SetActive(false);
                rtPanelHostPistas.localScale = Vector3.one;
                return;
            }

            // The S2 scroll and zoom are saved before the S1 zoom is restored, because restoring
            // it first would save the S1 zoom as S2 state.
            pvInvitadoScrollPos = pgGame2ctrlr.GetPosicScrollPistas();
            pvInvitadoZoom = pgGame2ctrlr.zoomX;

            pgGame2ctrlr.SetZoomPistas(pvHostZoom);
            pgCtrlr.ResetSliderZoomSlvs();

            if (inmed)
            {
                rtPanelInvitados.localScale = new Vector3(0f, 0f, 1f);
                rtPanelInvitados.gameObject.SetActive(false);
            }
            else
            {
                crtPanInvScaleOut = StartCoroutine(DoScaleOutRt(rtPanelInvitados, timeToFadeOutPanInv));
            }

            rtPanelHostPistas.localScale = Vector3.one;
            ParentPistasViewer(false);
            // The S1 scroll position is restored after ParentPistasViewer(false) has moved the
            // viewer back.
            pgGame2ctrlr.DoPosicScrollPistas(pvHostScrollPos, false);

            s2enS1 = false;

            panelGameCtrlr.UpdateModoS2S1();
        }

        
    }

    /// <summary>
    /// Makes the next immediate S2 activation use pvInvitadoZoomInic instead of the last zoom saved
    /// on leaving S2.
    /// </summary>
    public void ResetZoomPanInv()
    {
        pvInvitadoZoom = pvInvitadoZoomInic;
    }

    /// <summary>
    /// Draws the highlight over answerSelect: a colored marker on the cell, one horizontal
    /// connector from the cell's right edge to the x position of its variable's line, and vertical
    /// connectors through the rows below. It does nothing until inicGameEnd is set.
    /// </summary>
    [ContextMenu("Update Answer Select")]
    public void UpdateAnswerSelect()
    {
        if (!inicGameEnd)
            return;

        Color tSlvCol = VarToColor(answerSelect);
        answSelectRect.anchoredPosition = imagenesRect[answerSelect].anchoredPosition;

        answSelectRect.GetComponent<Image>().color = tSlvCol;

        // dcha is the cell's right edge, found as its centre x plus half the cell width.
        float dcha = imagenesRect[answerSelect].anchoredPosition.x + imgsWidth*0.5f;

        bool haymixdobles = HayMixDobles(pgCtrlr.gamedef);
        bool esV2izqSinDcha = false;

        float rayaResv = 0f;
        bool esRayaResvSimple = false;

        // varActual is set here, and SetUserAnswer rejects any symbol whose variable differs from
        // it.
        varActual = indiceToVar(answerSelect);
        rayaResv = pgCtrlr.slvVarPosX[varActual];
        // esRayaResvSimple is true only for TipoVar.doble variables, even though its name suggests
        // otherwise.
        esRayaResvSimple = (pgCtrlr.gamedef.gamevars[varActual].tipoVar == TipoVar.doble) ? true : false;

        if (haymixdobles && !esRayaResvSimple)
        {
            esV2izqSinDcha = true;
        }

        // The connector height is rayasUpH + rayasDnH only when the variable is not doble and no
        // mixed doubles exist; otherwise it is rayasUpH alone.
        float altoRaya = pgCtrlr.rayasUpH + ((esRayaResvSimple) ? 0f : pgCtrlr.rayasDnH);
        if (esV2izqSinDcha)
        {
            altoRaya = pgCtrlr.rayasUpH;
        }


        // Which of the four horizontal connectors is used depends on whether the line lies right
        // of the cell edge (Izq rects) or left of it (Dcha rects); exactly one of the four is left
        // active.
        if (dcha <= rayaResv)
        {
            float wEnlIzq = rayaResv - dcha;

            // Connectors narrower than enlaceUpDnMinWidth use the Min variant, and their width is
            // raised to at least enlaceUpDnMinMinWidth. Example: with limits 40 and 10, dcha 100
            // and rayaResv 130 give a Min rect of width 30, while rayaResv 105 gives width 10.
            if (wEnlIzq < enlaceUpDnMinWidth)
            {
                if (wEnlIzq < enlaceUpDnMinMinWidth)
                {
                    wEnlIzq = enlaceUpDnMinMinWidth;
                }

                answEnlaceIzqRectMin.gameObject.SetActive(true);
                answEnlaceIzqRectMin.anchoredPosition = new Vector2(dcha, panelBot);
                answEnlaceIzqRectMin.sizeDelta = new Vector2(wEnlIzq, altoRaya);
                answEnlaceIzqRectMin.GetComponent<Image>().color = tSlvCol;

                answEnlaceIzqRect.gameObject.SetActive(false);
                answEnlaceDchaRect.gameObject.SetActive(false);
                answEnlaceDchaRectMin.gameObject.SetActive(false);
            }
            else
            {
                answEnlaceIzqRect.gameObject.SetActive(true);
                answEnlaceIzqRect.anchoredPosition = new Vector2(dcha, panelBot);
                answEnlaceIzqRect.sizeDelta = new Vector2(wEnlIzq, altoRaya);
                answEnlaceIzqRect.GetComponent<Image>().color = tSlvCol;

                answEnlaceIzqRectMin.gameObject.SetActive(false);
                answEnlaceDchaRect.gameObject.SetActive(false);
                answEnlaceDchaRectMin.gameObject.SetActive(false);
            }
        }
        else
        {
            answEnlaceDchaRect.gameObject.SetActive(true);

            // Here the line is at or left of the cell edge, so the width is dcha - rayaResv, which
            // is never negative.
            float wEnlDcha = dcha - rayaResv;

            if (wEnlDcha < enlaceUpDnMinWidth)
            {
                if (wEnlDcha < enlaceUpDnMinMinWidth)
                {
                    wEnlDcha = enlaceUpDnMinMinWidth;
                }

                answEnlaceDchaRectMin.gameObject.SetActive(true);
                answEnlaceDchaRectMin.anchoredPosition = new Vector2(dcha, panelBot);
                answEnlaceDchaRectMin.sizeDelta = new Vector2(wEnlDcha, altoRaya);
                answEnlaceDchaRectMin.GetComponent<Image>().color = tSlvCol;

                answEnlaceDchaRect.gameObject.SetActive(false);
                answEnlaceIzqRect.gameObject.SetActive(false);
                answEnlaceIzqRectMin.gameObject.SetActive(false);
            }
            else
            {
                answEnlaceDchaRect.gameObject.SetActive(true);
                answEnlaceDchaRect.anchoredPosition = new Vector2(dcha, panelBot);
                answEnlaceDchaRect.sizeDelta = new Vector2(wEnlDcha, altoRaya);
                answEnlaceDchaRect.GetComponent<Image>().color = tSlvCol;

                answEnlaceIzqRect.gameObject.SetActive(false);
                answEnlaceIzqRectMin.gameObject.SetActive(false);
                answEnlaceDchaRectMin.gameObject.SetActive(false);
            }
        }

        // Vertical connectors bridge the imgsSpaceVert gaps between rows below the selected cell.
        // The bottom row needs none, the second-to-last row needs one and the third-to-last needs
        // two; higher rows leave the vertical connectors as they were.
        if (answerSelectRow == rowsAnswrs - 1)
        {
            answEnlaceRyVertRect.gameObject.SetActive(false);
            answEnlaceRyVertRect2.gameObject.SetActive(false);
        }
        else if (answerSelectRow == rowsAnswrs - 2)
        {
            answEnlaceRyVertRect.anchoredPosition = new Vector2(dcha, panelBot + imgsHeight);
            answEnlaceRyVertRect.sizeDelta = new Vector2(answEnlaceRyVertRect.sizeDelta.x, imgsSpaceVert);
            answEnlaceRyVertRect.GetComponent<Image>().color = tSlvCol;
            answEnlaceRyVertRect.gameObject.SetActive(true);
            answEnlaceRyVertRect2.gameObject.SetActive(false);
        }
        else if (answerSelectRow == rowsAnswrs - 3)
        {
            answEnlaceRyVertRect.anchoredPosition = new Vector2(dcha, panelBot + imgsHeight);
            answEnlaceRyVertRect.sizeDelta = new Vector2(answEnlaceRyVertRect.sizeDelta.x, imgsSpaceVert);
            answEnlaceRyVertRect.GetComponent<Image>().color = tSlvCol;
            answEnlaceRyVertRect.gameObject.SetActive(true);

            // The second vertical segment starts one row height plus one gap above the first one.
            answEnlaceRyVertRect2.anchoredPosition = new Vector2(dcha, panelBot + 2 * (imgsHeight) + imgsSpaceVert);
            answEnlaceRyVertRect2.sizeDelta = new Vector2(answEnlaceRyVertRect.sizeDelta.x, imgsSpaceVert);
            answEnlaceRyVertRect2.GetComponent<Image>().color = tSlvCol;
            answEnlaceRyVertRect2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Commits item qValor of sprite list ixSlv into the selected cell. panelGameCtrlr is notified
    /// before any check, so it hears about the choice even when the cell then rejects it.
    /// </summary>
    public void SetUserAnswer(int ixSlv, int qValor)
    {

        panelGameCtrlr.ExternalSlvSel(ixSlv, qValor);

        // The selection is captured now, so the cell passed to UserSelction is the one that was
        // validated.
        int tAnswerSelect = answerSelect;
        int varSlv = pgCtrlr.gamedef.gameslvs[ixSlv].refToVar;

        // A symbol whose variable differs from the selected cell's varActual gets only a warning
        // sound.
        if (varSlv != varActual)
        {
            player.PlayAudioHud(player.warning);
            return;
        }

        if (pgCtrlr.gamePistasInic != null)
        {
            // A cell whose gamePistasInic entry has either component set is locked: it plays a
            // refusal sound and a shake animation instead.
            if (pgCtrlr.gamePistasInic[tAnswerSelect].i != -1 || pgCtrlr.gamePistasInic[tAnswerSelect].f != -1)
            {
                player.PlayAudioHud(player.queNo);
                StartCoroutine(DoReRotImage(imagenes[tAnswerSelect].transform.GetChild(0).GetComponent<Image>(), simbolRotTimeAnimac, simbolRotAnimLeft, simbolRotAnimRight));
                return;
            }
        }

        // A history entry is inserted before the answer changes, and the coroutine is started with
        // its fourth argument set to true.
        HistorialInsert();
        StartCoroutine(UserSelction(ixSlv, varSlv, qValor, tAnswerSelect, true, false));
        player.PlayAudioHud(clipSymbSet);
    }

    /// <summary>
    /// Makes cell answer the selected cell when goEventsSys is active. Picking the already selected
    /// cell again plays the refusal feedback if that cell holds a gamePistasInic value.
    /// </summary>
    public void SetAnswerSelect(int answer)
    {
        if (!goEventsSys.activeSelf)
            return;

        if(answer == answerSelect)
        {
            if (pgCtrlr.gamePistasInic[answer].i != -1 || pgCtrlr.gamePistasInic[answer].f != -1)
            {
                player.PlayAudioHud(player.queNo);
                StartCoroutine(DoReRotImage(imagenes[answerSelect].transform.GetChild(0).GetComponent<Image>(), simbolRotTimeAnimac, simbolRotAnimLeft, simbolRotAnimRight));
            }
        }

        // The cell pulses to maxSelectSimbolZoom and back before the index range check below.
        StartCoroutine(DoReScaleImage(imagenes[answer].transform.GetChild(0).GetComponent<Image>(), simbolTimeAnimac, maxSelectSimbolZoom, 1f, 1f));



        if (answer < 0 || answer >= numAnswrs)
        {
            return;
        }

        answerSelect = answer;
        // Example: with colsAnswrs 4 and answer 9, the integer division gives row 2, so the column
        // is 9 - 8 = 1.
        answerSelectRow = Mathf.FloorToInt(answerSelect / colsAnswrs);
        answerSelectCol = answerSelect - answerSelectRow * colsAnswrs;

        UpdateAnswerSelect();
    }

    public V2i AnswerPosToAnswerVal(int answerPos)
    {
        return new V2i();
    }

    /// <summary>
    /// Returns the sprite list a cell value belongs to: the variable's refToSlvP list for a main
    /// value, or its refToSlvC list for a secondary-only value. It returns null for an out-of-range
    /// cell or an invalid value.
    /// </summary>
    public SpriteListView AnswerValToSlv(V2i valor, int answerPos)
    {
        int vPpal = valor.i;
        int vSec = valor.f;

        int varSlv = indiceToVar(answerPos);
        bool esVarSencilla = pgCtrlr.gamedef.gamevars[varSlv].tipoVar == TipoVar.sencilla;

        bool esokAnswerPos = (answerPos >= 0 && answerPos < numAnswrs);
        // A value is valid when its main part is set, or when only the secondary part is set and
        // the variable is not sencilla; a sencilla variable accepts main values only.
        bool esokValor = (vPpal >= 0 || (vPpal < 0 && vSec >= 0 && !esVarSencilla));

        if (esokAnswerPos && esokValor)
        {
            int ixSlvP = pgCtrlr.gamedef.gamevars[varSlv].refToSlvP;
            int ixSlvC = pgCtrlr.gamedef.gamevars[varSlv].refToSlvC;

            int ixSlv = (vPpal >= 0) ? ixSlvP : ixSlvC;

            return pgCtrlr.slvs[ixSlv];

        }

        return null;
    }

    /// <summary>
    /// Uses the same list selection as AnswerValToSlv, then returns the RectTransform of the first
    /// child of that list's image at the chosen value.
    /// </summary>
    public RectTransform AnswerValToRtMark(V2i valor, int answerPos)
    {
        int vPpal = valor.i;
        int vSec = valor.f;

        int varSlv = indiceToVar(answerPos);
        bool esVarSencilla = pgCtrlr.gamedef.gamevars[varSlv].tipoVar == TipoVar.sencilla;

        bool esokAnswerPos = (answerPos >= 0 && answerPos < numAnswrs);
        bool esokValor = (vPpal >= 0 || (vPpal < 0 && vSec >= 0 && !esVarSencilla));

        if (esokAnswerPos && esokValor)
        {
            int ixSlvP = pgCtrlr.gamedef.gamevars[varSlv].refToSlvP;
            int ixSlvC = pgCtrlr.gamedef.gamevars[varSlv].refToSlvC;

            int ixSlv = (vPpal >= 0) ? ixSlvP : ixSlvC;
            // The value used is the main one when present, otherwise the secondary one.
            int qValor = (vPpal >= 0) ? vPpal : vSec;

            SpriteListView ssSlv = pgCtrlr.slvs[ixSlv];
            return ssSlv.imagenes[qValor].transform.GetChild(0).GetComponent<RectTransform>();

        }

        return null;
    }

    /// <summary>
    /// Returns the item index within the selected list, which is the main value or else the
    /// secondary one, or -1 when the cell or value is invalid.
    /// </summary>
    public int AnswerValToSlvItemIx(V2i valor, int answerPos)
    {
        int vPpal = valor.i;
        int vSec = valor.f;

        int varSlv = indiceToVar(answerPos);
        bool esVarSencilla = pgCtrlr.gamedef.gamevars[varSlv].tipoVar == TipoVar.sencilla;

        bool esokAnswerPos = (answerPos >= 0 && answerPos < numAnswrs);
        bool esokValor = (vPpal >= 0 || (vPpal < 0 && vSec >= 0 && !esVarSencilla));

        if (esokAnswerPos && esokValor)
        {
            return (vPpal >= 0) ? vPpal : vSec;
        }

        return -1;
    }

    /// <summary>
    /// Animates an automatic drop: it scrolls the source list to the item, pulses it, moves a drag
    /// image with a finger marker from the item to cell answerPos, then selects the cell and
    /// commits the value. Unlike SetUserAnswer, it makes no variable or gamePistasInic check and
    /// inserts no history entry.
    /// </summary>
    public IEnumerator WaitAutoSymbDrop(V2i valor, int answerPos)
    {
        int vPpal = valor.i;
        int vSec = valor.f;

        int varSlv = indiceToVar(answerPos);
        bool esVarSencilla = pgCtrlr.gamedef.gamevars[varSlv].tipoVar == TipoVar.sencilla;

        bool esokAnswerPos = (answerPos >= 0 && answerPos < numAnswrs);
        bool esokValor = (vPpal >= 0 || (vPpal < 0 && vSec >= 0 && !esVarSencilla));

        if (esokAnswerPos && esokValor)
        {
            int ixSlvP = pgCtrlr.gamedef.gamevars[varSlv].refToSlvP;
            int ixSlvC = pgCtrlr.gamedef.gamevars[varSlv].refToSlvC;

            int ixSlv = (vPpal >= 0) ? ixSlvP : ixSlvC;
            int qValor = (vPpal >= 0) ? vPpal : vSec;

            SpriteListView tSlv = pgCtrlr.slvs[ixSlv];
            Image tImage = tSlv.imagenes[qValor];

            // These two steps are awaited, so the flight only starts once the item is visible and
            // its pulse has finished.
            yield return StartCoroutine(tSlv.WaitScrollToItem(qValor));
            yield return StartCoroutine(tSlv.DoReScaleImage(tImage, tSlv.simbolTimeAnimac, tSlv.maxUserAnswerSimbolZoom, 1f, 1f));

            
            player.PlayAudioHud(player.click);


            // The drag image is never smaller than imgSizeBase, even when the list is zoomed out.
            float imSizeActual = tSlv.imgSize;
            if (imSizeActual < tSlv.imgSizeBase)
            {
                imSizeActual = tSlv.imgSizeBase;
            }
            rtDrag.sizeDelta = new Vector2(imSizeActual, imSizeActual);

            imDrag.sprite = tImage.sprite;


            float pW = tImage.rectTransform.rect.width * 0.5f;
            float pH = tImage.rectTransform.rect.height * 0.5f;
            float aW = imagenesRect[0].rect.width * 0.5f;
            float aH = imagenesRect[0].rect.height * 0.5f;

            float pX = tImage.rectTransform.localScale.x;
            float pY = tImage.rectTransform.localScale.y;

            // The drag image starts at the source item's apparent size relative to a cell.
            // Example: an item 60 wide and a cell 120 wide give sX = 30 / 60 = 0.5, and with item
            // localScale 1.2 the start scale x is 0.6. A zero cell size falls back to a ratio of
            // 1.
            float sX = (aW != 0) ? pW / aW : 1f;
            float sY = (aH != 0) ? pH / aH : 1f;

            Canvas canvas = player.mainCanvasCanvas;
            RectTransform rtCanvas = pgGame2ctrlr.rtCanvas;
            float faw = rtCanvas.localScale.x;
            float fah = rtCanvas.localScale.y;
            float factorScalaX = sX * pX;
            float factorScalaY = sY * pY;

            // The start and end points are offset from each transform's position by half its width
            // to the right and half its height down, scaled by the canvas scale and, for the
            // source, its local scale.
            Vector3 posOrigenWorldPos = canvas.transform.TransformPoint(tImage.gameObject.transform.position + new Vector3(pW * faw * pX, -pH*fah*pY, 0f));
            Vector3 posOrigen = canvas.transform.InverseTransformPoint(posOrigenWorldPos);

            goDrag.SetActive(true);
            pgGame2ctrlr.rtDedoUp.transform.position = posOrigen;
            pgGame2ctrlr.rtDedoUp.gameObject.SetActive(true);

            Vector3 posDestWorldPos = canvas.transform.TransformPoint(imagenesRect[answerPos].gameObject.transform.position + new Vector3(aW * faw, -aH*fah, 0f));
            Vector3 posDestino = canvas.transform.InverseTransformPoint(posDestWorldPos);

            Vector3 scalaOrigen = new Vector3(factorScalaX, factorScalaY, 1f);

            float starttime = Time.time;
            float duration = DuractionPseudoDragSymSlv;

            // Each frame, curve acDragScaleSymSlv maps elapsed time t in 0..1 to the factor used
            // for both position and scale. The loop exits on the first frame past the duration, so
            // the last applied factor can be a little short of the curve's end.
            while (true)
            {
                float ctime = Time.time - starttime;
                
                if(ctime > duration)
                {
                    break;
                }

                float t = ctime / duration;

                float factor = acDragScaleSymSlv.Evaluate(t);

                rtDrag.transform.position = Vector3.Lerp(posOrigen, posDestino, factor);
                rtDrag.localScale = Vector3.Lerp(scalaOrigen, Vector3.one, factor);

                pgGame2ctrlr.rtDedoUp.transform.position = rtDrag.transform.position;

                // WaitForSeconds(0f) suspends the loop until a later frame.
                yield return new WaitForSeconds(0f);
            }

            goDrag.SetActive(false);
            pgGame2ctrlr.rtDedoUp.gameObject.SetActive(true);
            answSelectRect.gameObject.SetActive(false);

            // WaitAnimPseudDropSymbSlv decides whether this coroutine waits for the cell pulse and
            // for UserSelction, or only starts them and goes on.
            if (WaitAnimPseudDropSymbSlv)
            {
                yield return StartCoroutine(DoReScaleImage(imagenes[answerPos].transform.GetChild(0).GetComponent<Image>(), simbolTimeAnimac, maxSelectSimbolZoom, 1f, 1f));
            }
            else
            {
                StartCoroutine(DoReScaleImage(imagenes[answerPos].transform.GetChild(0).GetComponent<Image>(), simbolTimeAnimac, maxSelectSimbolZoom, 1f, 1f));
            }

            answerSelect = answerPos;
            answerSelectRow = Mathf.FloorToInt(answerSelect / colsAnswrs);
            answerSelectCol = answerSelect - answerSelectRow * colsAnswrs;
            UpdateAnswerSelect();

            if (WaitAnimPseudDropSymbSlv)
            {
                yield return StartCoroutine(UserSelction(ixSlv, varSlv, qValor, answerPos, WaitAnimPseudDropSymbSlv, false));
            }
            else {
                StartCoroutine(UserSelction(ixSlv, varSlv, qValor, answerPos, WaitAnimPseudDropSymbSlv, false));
            }

            player.PlayAudioHud(clipSymbSet);
        }
    }

    /// <summary>
    /// Handles a drop of item symbDraggingIx from list slvDragging onto cell answer. A variable
    /// mismatch or a set gamePistasInic entry gets the refusal feedback; otherwise the cell is
    /// selected and SetUserAnswer commits the item.
    /// </summary>
    public void SymbDrop(int answer)
    {
        int refVarSlv = pgCtrlr.gamedef.gameslvs[slvDragging].refToVar;
        int refVarResv = indiceToVar(answer);

        if (refVarSlv != refVarResv)
        {
            player.PlayAudioHud(player.queNo);
            StartCoroutine(DoReRotImage(imagenes[answer].transform.GetChild(0).GetComponent<Image>(), simbolRotTimeAnimac, simbolRotAnimLeft, simbolRotAnimRight));
            return;
        }

        if (pgCtrlr.gamePistasInic != null)
        {
            if (pgCtrlr.gamePistasInic[answer].i != -1 || pgCtrlr.gamePistasInic[answer].f != -1)
            {
                player.PlayAudioHud(player.queNo);
                StartCoroutine(DoReRotImage(imagenes[answer].transform.GetChild(0).GetComponent<Image>(), simbolRotTimeAnimac, simbolRotAnimLeft, simbolRotAnimRight));
                return;
            }
        }

        answSelectRect.gameObject.SetActive(false);

        StartCoroutine(DoReScaleImage(imagenes[answer].transform.GetChild(0).GetComponent<Image>(), simbolTimeAnimac, maxSelectSimbolZoom, 1f, 1f));

        if (answer < 0 && answer >= numAnswrs)
        {
            return;
        }

        answerSelect = answer;
        answerSelectRow = Mathf.FloorToInt(answerSelect / colsAnswrs);
        answerSelectCol = answerSelect - answerSelectRow * colsAnswrs;

        // UpdateAnswerSelect must run before SetUserAnswer, since it sets the varActual that
        // SetUserAnswer compares with the dragged item's variable.
        UpdateAnswerSelect();

        SetUserAnswer(slvDragging, symbDraggingIx);
    }

    /// <summary>
    /// Tells whether the item being dragged may land on cell answer. It reads gamePistasInic.Length
    /// first, so that array must exist when this is called.
    /// </summary>
    public bool DropAllowed(int answer)
    {
        int tsize = pgCtrlr.gamePistasInic.Length;

        if (answer < 0 || answer >= tsize)
            return false;

        tsize = pgCtrlr.gamedef.gameslvs.Length;

        if (slvDragging < 0 || slvDragging >= tsize)
            return false;

        int refVarSlv = pgCtrlr.gamedef.gameslvs[slvDragging].refToVar;
        int refVarResv = indiceToVar(answer);

        if (refVarSlv != refVarResv)
        {
            return false;
        }

        // In the DropSolo modes the target is compared with the solution (DropSoloAnswersOk, which
        // takes precedence) or with the user's answer, and gamePistasInic is not checked. An empty
        // target accepts any item of the right variable.
        if(pgGame2ctrlr.DropSoloUserAnswersOk || pgGame2ctrlr.DropSoloAnswersOk)
        {
            bool symbEsPpal = (pgCtrlr.gamedef.gameslvs[slvDragging].tipoSlv == TipoSlv.principal) ? true : false;
            // An item from a principal list is treated as a main value and any other item as a
            // secondary value. Example: main item 3 becomes (3,-1); against target (3,1) it passes
            // and against (2,-1) it fails. Secondary item 1 becomes (-1,1); against (5,2) it fails
            // and against (5,-1) it passes.
            V2i valor = (symbEsPpal) ? new V2i(symbDraggingIx, -1) : new V2i(-1, symbDraggingIx);

            int vPpal = pgGame2ctrlr.DropSoloAnswersOk ? pgCtrlr.gameAnswers[answer].i : userAnswers[answer].i;
            int vSec = pgGame2ctrlr.DropSoloAnswersOk ? pgCtrlr.gameAnswers[answer].f : userAnswers[answer].f;

            bool drpUserNook = (vPpal == -1 && vSec == -1);

            if (!drpUserNook)
            {
                int valPpal = valor.i;
                int valSec = valor.f;

                if (valPpal >= 0 && valPpal != vPpal)
                {
                    return false;
                }

                if (valSec >= 0 && vSec >= 0 && valSec != vSec)
                {
                    return false;
                }
            }

            return true;
        }

        // Outside the DropSolo modes, only cells with no gamePistasInic value accept a drop.
        if (pgCtrlr.gamePistasInic != null)
        {
            tsize = pgCtrlr.gamePistasInic.Length;

            if (answer < 0 || answer >= tsize)
                return false;

            if (pgCtrlr.gamePistasInic[answer].i != -1 || pgCtrlr.gamePistasInic[answer].f != -1)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Checks whether symbol group lsSymbs[ixlsSymbDrag] fits with its anchor at cell answer. Every
    /// exit first reports the result through ActivaDropProp. ixProp 0 covers one cell, 1 covers the
    /// cell and its right neighbour, 3 the cell and the one below, and 4 a 2x2 block.
    /// </summary>
    public bool DropPropAllowed(int answer)
    {
        bool dropMixOk = true;

        int tsize = pgCtrlr.gamePistasInic.Length;

        if (answer < 0 || answer >= tsize)
        {
            dropMixOk = false;
            ActivaDropProp(dropMixOk);
            return dropMixOk;
        }

        tsize = (pgGame2ctrlr.lsSymbs != null) ? pgGame2ctrlr.lsSymbs.Count : 0;

        if (ixlsSymbDrag < 0 || ixlsSymbDrag >= tsize)
        {
            dropMixOk = false;
            ActivaDropProp(dropMixOk);
            return dropMixOk;
        }

        AnotatSymb infsimbProp = pgGame2ctrlr.lsSymbs[ixlsSymbDrag];

        // For a 2x2 group the variable comes from isims[0] when it is set (>= 0), and otherwise
        // from isims[1]; the other shapes always use isims[0].
        if (infsimbProp.ixProp == 4)
        {
            int idVarA = infsimbProp.isims[0].idVar;
            int idVarB = infsimbProp.isims[1].idVar;

            int symbVar = indiceToVar(answer);

            int varSymb = (idVarA >= 0) ? idVarA : idVarB;

            if (varSymb != symbVar)
            {
                dropMixOk = false;
                ActivaDropProp(dropMixOk);
                return dropMixOk;
            }
        }
        else
        {
            int symbVar = indiceToVar(answer);
            int varSymb = infsimbProp.isims[0].idVar;

            if (varSymb != symbVar)
            {
                dropMixOk = false;
                ActivaDropProp(dropMixOk);
                return dropMixOk;
            }
        }

        // A group that would run past the last column or row is rejected. Example: with colsAnswrs
        // 5, anchor 4 is in column 4, so ixProp 1 or 4 is refused there.
        if (infsimbProp.ixProp == 1)
        {
            int resultCol = indiceToCol(answer);
            if (resultCol >= (colsAnswrs - 1))
                dropMixOk = false;
        }
        else if (infsimbProp.ixProp == 3)
        {
            int resultFil = indiceToRow(answer);
            if (resultFil >= (rowsAnswrs - 1))
                dropMixOk = false;
        }
        else if (infsimbProp.ixProp == 4)
        {
            int resultCol = indiceToCol(answer);
            if (resultCol >= (colsAnswrs - 1))
                dropMixOk = false;

            int resultFil = indiceToRow(answer);
            if (resultFil >= (rowsAnswrs - 1))
                dropMixOk = false;
        }

        if (!dropMixOk)
        {
            ActivaDropProp(dropMixOk);
            return dropMixOk;
        }

        // Each covered cell is checked against its own isims entry without stopping early, and the
        // result is false if any of them fails. Any ixProp value not listed passes once the
        // variable check succeeds.
        if (infsimbProp.ixProp == 0)
        {
            if (pgCtrlr.gamePistasInic != null)
            {
                if (pgCtrlr.gamePistasInic[answer].i != -1 || pgCtrlr.gamePistasInic[answer].f != -1)
                {
                    dropMixOk = false;
                }
            }

        }
        else if (infsimbProp.ixProp == 1)
        {

            if (!EsCompatibleConPI(answer, infsimbProp.isims[0]))
            {
                dropMixOk = false;
            }

            if (!EsCompatibleConPI(answer + 1, infsimbProp.isims[1]))
            {
                dropMixOk = false;
            }
        }
        else if (infsimbProp.ixProp == 3)
        {

            if (!EsCompatibleConPI(answer, infsimbProp.isims[0]))
            {
                dropMixOk = false;
            }

            if (!EsCompatibleConPI(answer + colsAnswrs, infsimbProp.isims[1]))
            {
                dropMixOk = false;
            }
        }
        else if (infsimbProp.ixProp == 4)
        {

            if (!EsCompatibleConPI(answer, infsimbProp.isims[0]))
            {
                dropMixOk = false;
            }

            if (!EsCompatibleConPI(answer + 1, infsimbProp.isims[1]))
            {
                dropMixOk = false;
            }

            // The cells below are reached by adding colsAnswrs, which is one full row in
            // row-by-row order.
            if (!EsCompatibleConPI(answer + colsAnswrs, infsimbProp.isims[2]))
            {
                dropMixOk = false;
            }

            if (!EsCompatibleConPI(answer + colsAnswrs + 1, infsimbProp.isims[3]))
            {
                dropMixOk = false;
            }
        }

        ActivaDropProp(dropMixOk);
        return dropMixOk;
    }

    /// <summary>
    /// Tells whether symbol isim agrees with cell answer. With no gamePistasInic it always returns
    /// true, even in the DropSolo modes. Otherwise it uses the same rules as DropAllowed, with
    /// isim's idValorPpal and idValorSec as the candidate.
    /// </summary>
    bool EsCompatibleConPI(int answer, InfSim isim)
    {
        if(pgCtrlr.gamePistasInic == null)
        {
            return true;
        }

        if (pgGame2ctrlr.DropSoloUserAnswersOk || pgGame2ctrlr.DropSoloAnswersOk)
        {
            int vPpal = pgGame2ctrlr.DropSoloAnswersOk ? pgCtrlr.gameAnswers[answer].i : userAnswers[answer].i;
            int vSec = pgGame2ctrlr.DropSoloAnswersOk ? pgCtrlr.gameAnswers[answer].f : userAnswers[answer].f;

            bool drpUserNook = (vPpal == -1 && vSec == -1);

            if (!drpUserNook)
            {
                int valPpal = isim.idValorPpal;
                int valSec = isim.idValorSec;



                if (valPpal >= 0 && valPpal != vPpal)
                {
                    return false;
                }

                if (valSec >= 0 && vSec >= 0 && valSec != vSec)
                {
                    return false;
                }
            }

            return true;
        }

        int vPpalPI = pgCtrlr.gamePistasInic[answer].i;
        int vSecPI = pgCtrlr.gamePistasInic[answer].f;

        // A cell with no gamePistasInic value accepts anything; otherwise a set main value must
        // equal the stored one, and the secondary values must match only when both are set.
        if (vPpalPI != -1 || vSecPI != -1)
        {
            int valPpal = isim.idValorPpal;
            int valSec = isim.idValorSec;



            if (valPpal >= 0 && valPpal != vPpalPI)
            {
                return false;
            }

            if (valSec >= 0 && vSecPI >= 0 && valSec != vSecPI)
            {
                return false;
            }
        }

        return true;
    }
}
