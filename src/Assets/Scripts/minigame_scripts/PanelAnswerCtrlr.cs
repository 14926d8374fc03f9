/*
 * Lays out a grid of answer slots inside a scrolling panel and keeps the player's answers, the
 * undo/redo history and the hint and solver helpers in step with it. Each layout method works the
 * same way: it takes the slot size from zoomActual times imgsSizeBase, sets the panel height from
 * the row count, and then places the slots row by row, centred horizontally in panelWinRect. Two
 * coroutines move the panel between two layouts. Each frame they blend the panel position, the
 * height percentage and the base image size, then rerun the full layout. userAnswers is compared
 * with pgCtrlr.gameAnswers to count right and wrong slots. Undo and redo keep snapshots with the
 * newest entry at index 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Firebase;
using UnityEngine.Purchasing.Extension;
using Firebase.Analytics;


public partial class PanelAnswerCtrlr : Ireciver {



    /// <summary>
    /// ContextMenu lets this run from the Inspector. It does nothing in vertical mode, while the
    /// object is inactive, or while ModoPanelAnswers is 0 unless forceOpen is set. Otherwise it
    /// switches to mode 2 and hides rtPanelRayasySlvs.
    /// </summary>
    [ContextMenu("Set GameAnsw Max to Prof")]
    public void SetGameAnswMaxToProf(bool forceOpen = false)
    {

        if (player.isVertical)
        {
            return;
        }

        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (player.ModoPanelAnswers == 0 && ! forceOpen)
        {
            return;
        }

        player.ModoPanelAnswers = 2;
        rtPanelRayasySlvs.gameObject.SetActive( false );


        // posY is the panel height minus its anchored y. For example, a height of 400 at y 100
        // gives 300. Below maxAnswersPosBotForProf only the info is shown and then hidden.
        // Otherwise DoRecalcMaxToProf also animates the layout, over the same time the info stays
        // visible.
        float posY = panelRect.sizeDelta.y - panelRect.anchoredPosition.y;

        if (posY < maxAnswersPosBotForProf)
        {
            butZoomGame1.SetActive(false);
            panlZoomGame1.SetActive(false);

            MaxInfoActivar(true);
            StartCoroutine(DoHideMaxInfo(timeHideMaxInfo));
            return;
        }

        butZoomGame1.SetActive(false);
        panlZoomGame1.SetActive(false);

        MaxInfoActivar(true);
        StartCoroutine(DoHideMaxInfo(timeHideMaxInfo));
        StartCoroutine(DoRecalcMaxToProf(timeHideMaxInfo));



        return;


    }








    /// <summary>
    /// Animates toward the larger layout. The target y depends on numVars: 2 and 3 have their own
    /// positions, and every other count uses posy1var. Position, height percentage and base image
    /// size are each blended from their current values to their targets.
    /// </summary>
    private IEnumerator DoRecalcProfToMax(float duration)
    {

        float starttime = Time.time;

        int nvs = pgCtrlr.gamedef.numVars;


        float py = posy1var;

        if (nvs == 2)
        {
            py = posy2var;
        }

        if (nvs == 3)
        {
            py = posy3var;
        }

        float posYfrom = panelRect.anchoredPosition.y;
        float posYto = py;
        float deltaPosY = posYto - posYfrom;

        float pctgHfrom = maxAnswersPanelHeightPctg;
        float pctgHto = maxYpctgMax;
        float deltaPctgH = pctgHto - pctgHfrom;

        float imgSfrom = imgsSizeBase;
        float imgSto = maxImgSizeMax;
        float deltaImgS = imgSto - imgSfrom;



        // t is elapsed time over duration, for example 0.25 s of 0.5 s gives 0.5, and acShow
        // reshapes it. WaitForSeconds(0f) resumes on a later frame, so the layout is rebuilt about
        // once per frame.
        while (true)
        {
            float ctime = Time.time - starttime;
            
            if (ctime > duration)
            {
                break;
            }
            
            float t = ctime / duration;
            
            float factor = acShow.Evaluate(t);

            panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, posYfrom + factor * deltaPosY);

            maxAnswersPanelHeightPctg = pctgHfrom + factor * deltaPctgH;

            imgsSizeBase = imgSfrom + factor * deltaImgS;
            // imgsMaxSizeBase is kept equal to the animated size, so the cap that CalcZoomMax and
            // the background width use grows or shrinks along with the images.
            imgsMaxSizeBase = imgsSizeBase;

            RecalcScreenAnswers();
            
            yield return new WaitForSeconds(0f);
        }

        // The loop exits on the first frame past duration, usually before the curve reaches 1, so
        // the final values are written exactly here.
        panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, py);

        maxAnswersPanelHeightPctg = maxYpctgMax;

        imgsSizeBase = maxImgSizeMax;
        imgsMaxSizeBase = maxImgSizeMax;


        RecalcScreenAnswers();



    }



    /// <summary>
    /// Mirror of DoRecalcProfToMax toward the smaller layout. It uses the single target posySlv
    /// whatever the variable count.
    /// </summary>
    private IEnumerator DoRecalcMaxToProf(float duration)
    {

        float starttime = Time.time;


        float py = posySlv;




        float posYfrom = panelRect.anchoredPosition.y;
        float posYto = py;
        float deltaPosY = posYto - posYfrom;

        float pctgHfrom = maxAnswersPanelHeightPctg;
        float pctgHto = maxYpctgSlv;
        float deltaPctgH = pctgHto - pctgHfrom;

        float imgSfrom = imgsSizeBase;
        float imgSto = maxImgSizeSlv;
        float deltaImgS = imgSto - imgSfrom;



        while (true)
        {
            float ctime = Time.time - starttime;

            if (ctime > duration)
            {
                break;
            }

            float t = ctime / duration;

            float factor = acShow.Evaluate(t);

            panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, posYfrom + factor * deltaPosY);

            maxAnswersPanelHeightPctg = pctgHfrom + factor * deltaPctgH;

            imgsSizeBase = imgSfrom + factor * deltaImgS;
            imgsMaxSizeBase = imgsSizeBase;

            RecalcScreenAnswers();

            yield return new WaitForSeconds(0f);
        }

        panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, posYto );

        maxAnswersPanelHeightPctg = maxYpctgSlv;

        imgsSizeBase = maxImgSizeSlv;
        imgsMaxSizeBase = maxImgSizeSlv;


        RecalcScreenAnswers();




    }




    /// <summary>
    /// Resets zoom to zoomStart, clamps it through CalcZoomMax, then resizes and repositions every
    /// slot. RecalcScreenMaxProf runs three times: before the resize, after the height change, and
    /// after the slots move. The last call is needed so the selection frame copies the selected
    /// slot's new position.
    /// </summary>
    public void RecalcScreenAnswers()
    {

        pageSupervisor.Clean();

        RecalcScreenMaxProf();

        zoomActual = zoomStart;

        CalcZoomMax();

        imgsWidth = zoomActual * imgsSizeBase;
        imgsHeight = imgsWidth;

        // The total width is the slot widths plus the gaps between them. For example, 3 columns of
        // 100 with gaps of 10 give 3*100+2*10 = 320.
        anchoTot = colsAnswrs * imgsWidth + (colsAnswrs - 1) * imgsSpaceHoriz;
        altoTot = rowsAnswrs * imgsHeight + (rowsAnswrs - 1) * imgsSpaceVert;

        panelRect.sizeDelta = new Vector2(panelRect.sizeDelta.x, altoTot);

        RecalcScreenMaxProf();


        float deltaX = imgsWidth + imgsSpaceHoriz;
        float deltaY = imgsHeight + imgsSpaceVert;
        // Centres the grid. A window width of 500 gives (500-320)/2 = 90, so the column ii starts
        // at x = 90 + 110*ii. Rows go downward as negative y.
        deltaXinic = (0.5f) * (panelWinRect.sizeDelta.x - anchoTot);


        // nn is the row-major index jj*colsAnswrs+ii. imagenesRect must hold at least
        // rowsAnswrs*colsAnswrs entries.
        int nn = 0;
        for (int jj = 0; jj < rowsAnswrs; jj++)
        {

            for (int ii = 0; ii < colsAnswrs; ii++)
            {
                imagenesRect[nn].anchoredPosition = new Vector2(deltaXinic + deltaX * ii, -deltaY * jj);


                imagenesRect[nn].sizeDelta = new Vector2(imgsWidth, imgsHeight);


                nn++;

            }


        }

        RecalcScreenMaxProf();



    }









    /// <summary>
    /// Sizes the answers background from the cached panel metrics. Its width is every column at
    /// imgsMaxSizeBase plus gaps and margin, for example 3*120+2*10+20 = 400. If that exceeds the
    /// window it becomes the window width minus the margin. Its height adds one vertical margin top
    /// and bottom.
    /// </summary>
    public void RecalcScreenMaxProf()
    {

        panelTop = panelRect.anchoredPosition.y;

        panelH = panelRect.sizeDelta.y;
        panelBot = panelTop - panelH;

        panelWinWidth = panelWinRect.sizeDelta.x;

        float answsW = colsAnswrs * imgsMaxSizeBase + (colsAnswrs - 1) * imgsSpaceHoriz + panelFondoMarginH;

        if (answsW > panelWinWidth)
        {
            answsW = panelWinWidth - panelFondoMarginH;
        }




        panelFondoAnswers.sizeDelta = new Vector2( answsW  , panelH + panelFondoMarginV  + panelFondoMarginV  );

        panelFondoAnswers.anchoredPosition = new Vector2(panelFondoAnswers.anchoredPosition.x, panelRect.anchoredPosition.y + panelFondoMarginV );



        // The frame follows slot answerSelect, which must be a valid index. It reads the slot's
        // current position, so slots must be placed before this for the frame to land on them.
        answSelectRect.anchoredPosition = imagenesRect[answerSelect].anchoredPosition;

        answSelectRect.sizeDelta = new Vector2(imgsWidth, imgsHeight);





    }




    /// <summary>
    /// Refreshes the cached panel edges and the background like RecalcScreenMaxProf. It also sets
    /// the divider lines at half the screen width and 3 units beyond it. It ends by clearing
    /// tranqui and hiding imTelon, which lets ResetAnswerOks accept a new request.
    /// </summary>
    public void RecalcScreenPos(bool updateAnswerSelection = true, bool updatePistasViewer = true)
    {

        panelTop = panelRect.anchoredPosition.y;

        panelH = panelRect.sizeDelta.y;
        panelBot = panelTop - panelH;


        rayasPosW1 = pgCtrlr.scnW / 2f;
        rayasPosW2 = rayasPosW1 + 3f;

        panelWinWidth = panelWinRect.sizeDelta.x;

        float answsW = colsAnswrs * imgsMaxSizeBase + (colsAnswrs - 1) * imgsSpaceHoriz + panelFondoMarginH;

        if (answsW > panelWinWidth)
        {
            answsW = panelWinWidth - panelFondoMarginH;
        }




        panelFondoAnswers.sizeDelta = new Vector2( answsW , panelH + panelFondoMarginV + panelFondoMarginV);

        panelFondoAnswers.anchoredPosition = new Vector2(panelFondoAnswers.anchoredPosition.x, panelRect.anchoredPosition.y + panelFondoMarginV );






        if (updateAnswerSelection)
        {
            UpdateAnswerSelect();
        }

        if (updatePistasViewer)
        {
            InicPistasViewer();
        }

        ReposicButMaxInfo();
        tranqui = false;
        imTelon.gameObject.SetActive(false);



    }





    /// <summary>
    /// Mode 0 uses the solver layout; every other mode uses the max layout.
    /// </summary>
    public void RecalcScreenPosForMaxSlv()
    {

        if (player.ModoPanelAnswers == 0)
        {
            SetGameAnswForSlv(false);
        } else
        {
            SetGameAnswForMax(false);
        }

        return;
    }




    public void BtGamePanelInfo()
    {
        pinfo.Open("explore", 3, true);
    }






    /// <summary>
    /// Finds the largest zoom at which the grid fits. Both limits are measured against the window
    /// width. For example, a width of 600 at 0.9 gives 540; with 4 columns and gaps of 10 the width
    /// allows (540-30)/4 = 127.5 per image. A height share of 0.5 with 2 rows allows (300-10)/2 =
    /// 145. The smaller value, 127.5, is capped at imgsMaxSizeBase (say 120), and 120/imgsSizeBase
    /// of 100 gives zoomMax 1.2.
    /// </summary>
    void CalcZoomMax()
    {
        float maxW = panelWinRect.sizeDelta.x * maxAnswersPanelWidthPctg;
        float maxH = panelWinRect.sizeDelta.x * maxAnswersPanelHeightPctg;


        float imWByW = (maxW - imgsSpaceHoriz * (colsAnswrs - 1)) / colsAnswrs;
        float imHByH = (maxH - imgsSpaceVert * (rowsAnswrs - 1)) / rowsAnswrs;

        float factorSize = imWByW < imHByH ? imWByW : imHByH;

        if (factorSize > imgsMaxSizeBase)
        {
            factorSize = imgsMaxSizeBase;
        }


        zoomMax = factorSize / imgsSizeBase;


        // The zoomMin clamp comes last, so it wins if zoomMin exceeds zoomMax.
        if (zoomActual > zoomMax)
        {
            zoomActual = zoomMax;
        }

        if (zoomActual < zoomMin)
        {
            zoomActual = zoomMin;
        }

                sliderZoom.minValue = zoomMin;
                sliderZoom.maxValue = zoomMax;
                sliderZoom.value = zoomActual;

    }





    /// <summary>
    /// Slider entry point; always takes the unforced path of SetZoom.
    /// </summary>
    public void SetSliderZoom(float nuevoZoom)
    {

        SetZoom(nuevoZoom, false);

    }




    /// <summary>
    /// Without forceZoom it returns early when the new zoom is above zoomMax or the current zoom is
    /// below zoomMin. Even forced values are clamped again by CalcZoomMax before any size is
    /// computed.
    /// </summary>
    public void SetZoom(float nuevoZoom, bool forceZoom = false)
    {



        if (!forceZoom)
        {
                    if (nuevoZoom > zoomMax || zoomActual < zoomMin) return;
        }

        pageSupervisor.Clean();

        zoomActual = nuevoZoom;

        CalcZoomMax();

        imgsWidth = zoomActual * imgsSizeBase;
        imgsHeight = imgsWidth;

        anchoTot = colsAnswrs * imgsWidth + (colsAnswrs - 1) * imgsSpaceHoriz;
        altoTot = rowsAnswrs * imgsHeight + (rowsAnswrs - 1) * imgsSpaceVert;

        panelRect.sizeDelta = new Vector2(panelRect.sizeDelta.x, altoTot);

                // Refreshes the cached edges and background for the new height without moving the
                // selection or the hints viewer. The selection frame is updated separately after
                // the slots are placed.
                RecalcScreenPos(false, false);

                float deltaX = imgsWidth + imgsSpaceHoriz;
                float deltaY = imgsHeight + imgsSpaceVert;
                deltaXinic = (0.5f) * (panelWinRect.sizeDelta.x - anchoTot);

                int nn = 0;
                for (int jj = 0; jj < rowsAnswrs; jj++)
                {

                    for (int ii = 0; ii < colsAnswrs; ii++)
                    {
                        imagenesRect[nn].anchoredPosition = new Vector2(deltaXinic + deltaX * ii, -deltaY * jj);

                        imagenesRect[nn].sizeDelta = new Vector2(imgsWidth, imgsHeight);


                        nn++;

                    }


                }

                answSelectRect.sizeDelta = new Vector2(imgsWidth, imgsHeight);

                UpdateAnswerSelect();
        if (pgCtrlr != null )
        {
            pgCtrlr.RecalcViewsVars();
        }


        // The vertical S2/S1 view is reactivated only on user-driven changes, not on forced ones.
        if (player.isVertical && s2enS1 && !forceZoom)
        {
            ActivaS2S1(true,false);
        }







    }




    /// <summary>
    /// Returns to zoomStart. RecalcScreenPos runs before and after the height change so the cached
    /// edges and background match each state. Unlike SetZoom, the selection frame is not moved
    /// here.
    /// </summary>
    public void ReSetZoom(bool updatePistasViewer = false)
    {

        pageSupervisor.Clean();

        RecalcScreenPos(false,false);

        zoomActual = zoomStart;



        CalcZoomMax();



        imgsWidth = zoomActual * imgsSizeBase;
        imgsHeight = imgsWidth;

        anchoTot = colsAnswrs * imgsWidth + (colsAnswrs - 1) * imgsSpaceHoriz;
        altoTot = rowsAnswrs * imgsHeight + (rowsAnswrs - 1) * imgsSpaceVert;

        panelRect.sizeDelta = new Vector2(panelRect.sizeDelta.x, altoTot);

        RecalcScreenPos(false,false);


        float deltaX = imgsWidth + imgsSpaceHoriz;
        float deltaY = imgsHeight + imgsSpaceVert;
        deltaXinic = (0.5f) * (panelWinRect.sizeDelta.x - anchoTot);

        int nn = 0;
        for (int jj = 0; jj < rowsAnswrs; jj++)
        {

            for (int ii = 0; ii < colsAnswrs; ii++)
            {
                imagenesRect[nn].anchoredPosition = new Vector2(deltaXinic + deltaX * ii, -deltaY * jj);


                imagenesRect[nn].sizeDelta = new Vector2(imgsWidth, imgsHeight);


                nn++;

            }


        }

        if (updatePistasViewer && s2enS1 && player.isVertical)
        {
            ActivaS2S1(true, false);
        }

    }





    /// <summary>
    /// Rebuilds the grid from scratch. It reallocates anotaciones and userAnswers to rows times
    /// columns, which discards every answer. With zero slots it stops after allocating empty
    /// arrays. The zoom is not reset; CalcZoomMax only clamps the current value.
    /// </summary>
    [ContextMenu("Reset Sprites Panel Answers")]
    public void ResetSpritesPanel()
    {

        numAnswrs = rowsAnswrs * colsAnswrs;

        anotaciones = new int[numAnswrs];
        userAnswers = new V2i[numAnswrs];


        if ( numAnswrs <= 0)
        {
            return;
        }


        CalcZoomMax();



        imgsWidth = zoomActual * imgsSizeBase;
        imgsHeight = imgsWidth;

        anchoTot = colsAnswrs * imgsWidth + (colsAnswrs - 1) * imgsSpaceHoriz;
        altoTot = rowsAnswrs * imgsHeight + (rowsAnswrs - 1) * imgsSpaceVert;

        panelRect.sizeDelta = new Vector2(panelRect.sizeDelta.x, altoTot);

        RecalcScreenPos(false, false);


        float deltaX = imgsWidth + imgsSpaceHoriz;
        float deltaY = imgsHeight + imgsSpaceVert;
        deltaXinic = (0.5f) * (panelWinRect.sizeDelta.x - anchoTot);

        // Slot highlight colours come from each variable, unless the game disables them in general
        // or only while the d-pad mode is on.
        bool seleccHiColor = panelGameCtrlr.seleccHiColor;

        if (panelGameCtrlr.forceNoColorAnswrsSiDpad)
        {
            if (player.modeDpad)
            {
                seleccHiColor = false;
            }
        }

        int nn = 0;
        for (int jj = 0; jj < rowsAnswrs; jj++)
        {

            for (int ii = 0; ii < colsAnswrs; ii++)
            {
                imagenes[nn].gameObject.SetActive(true);
                imagenesRect[nn].anchoredPosition = new Vector2(deltaXinic + deltaX * ii, -deltaY * jj);


                imagenesRect[nn].sizeDelta = new Vector2(imgsWidth, imgsHeight);

                // Refills the slot from the initial hints before its button colours are set.
                ResetAnswerByInidice(nn);
                Button btMarco = imagenes[nn].transform.GetComponent<Button>();

                ColorBlock colorVar = btMarco.colors;
                if (seleccHiColor)
                {
                    colorVar.highlightedColor = VarToColor(nn);
                } else
                {
                    colorVar.highlightedColor = panelGameCtrlr.seleccHiNoColor;
                }
                btMarco.colors = colorVar;

                nn++;

            }


        }

        // Slots past the grid up to maxAnswerMarcos are hidden, so imagenes must hold
        // maxAnswerMarcos entries.
        for (int ii = numAnswrs; ii < maxAnswerMarcos; ii++)
        {
            imagenes[ii].gameObject.SetActive(false);
        }




        answSelectRect.sizeDelta = new Vector2(imgsWidth, imgsHeight);

        // Selection returns to the first slot at row 0, column 0.
        answerSelect = 0;
        answerSelectRow = 0;
        answerSelectCol = 0;

        UpdateAnswerSelect();

        SetSpritesMarco();


        if (pgCtrlr != null)
        {
            pgCtrlr.RecalcViewsVars();
        }
        if (pgGame2ctrlr != null)
        {
            pgGame2ctrlr.ChkAnswersInMenus(true);
        }

    }





    /// <summary>
    /// Relayouts the existing slots without touching answers or button colours. The zoom limit is
    /// recomputed only on an orientation change. Otherwise zoomActual is used unclamped.
    /// </summary>
    public void ReCalcSpritesPanel(bool updateAnswerSelection = false, bool esCambioOrientac = false)
    {

        numAnswrs = rowsAnswrs * colsAnswrs;

        if (numAnswrs <= 0)
        {
            return;
        }

        if (esCambioOrientac)
        {
            CalcZoomMax();
        }


        imgsWidth = zoomActual * imgsSizeBase;
        imgsHeight = imgsWidth;

        anchoTot = colsAnswrs * imgsWidth + (colsAnswrs - 1) * imgsSpaceHoriz;
        altoTot = rowsAnswrs * imgsHeight + (rowsAnswrs - 1) * imgsSpaceVert;

        panelRect.sizeDelta = new Vector2(panelRect.sizeDelta.x, altoTot);

        RecalcScreenPos(false, false);


        float deltaX = imgsWidth + imgsSpaceHoriz;
        float deltaY = imgsHeight + imgsSpaceVert;
        deltaXinic = (0.5f) * (panelWinRect.sizeDelta.x - anchoTot);

        int nn = 0;
        for (int jj = 0; jj < rowsAnswrs; jj++)
        {

            for (int ii = 0; ii < colsAnswrs; ii++)
            {
                imagenes[nn].gameObject.SetActive(true);
                imagenesRect[nn].anchoredPosition = new Vector2(deltaXinic + deltaX * ii, -deltaY * jj);


                imagenesRect[nn].sizeDelta = new Vector2(imgsWidth, imgsHeight);


                nn++;

            }


        }

        for (int ii = numAnswrs; ii < maxAnswerMarcos; ii++)
        {
            imagenes[ii].gameObject.SetActive(false);
        }

        answSelectRect.sizeDelta = new Vector2(imgsWidth, imgsHeight);

        if (updateAnswerSelection)
        {
            UpdateAnswerSelect();
        }


        // In the reward state the video form is restarted so it matches the new layout.
        if (estado == "reward")
        {
            StartFormVideoVr(true);
            Debug.Log("ReCalcSpritesPanel  >>  ReCalcSpritesPanel");
        }

        return;

    }






    ///////////////////// PANEL DE ANSWERS   ////////////////////////////////

    public void ShowGameAnswer()
    {
        // Does nothing until a solution is loaded; otherwise the reveal runs as a coroutine.
        if (pgCtrlr.gameAnswers == null)
        {
            return;
        }
        StartCoroutine(IEShowGameAnswer());
    }

    /// <summary>
    /// Writes the solution into each slot in turn, with showWait seconds between slots.
    /// pgCtrlr.gameAnswers must have at least numAnswrs entries. The game is marked answered with
    /// status 2, and completion is checked, only when showAnswerActivo is set.
    /// </summary>
    IEnumerator IEShowGameAnswer()
    {
        for (int nn = 0; nn < numAnswrs; nn++)
        {
            userAnswers[nn] = new V2i(pgCtrlr.gameAnswers[nn].i, pgCtrlr.gameAnswers[nn].f);
            SetUserAnswerByIndice(nn, userAnswers[nn], true);
            yield return new WaitForSeconds(showWait);
        }

        if (showAnswerActivo)
        {
            gameAnswered = true;
            player.gameStatus = 2;
            player.UpdateUserPageCpit(true);
            StartCoroutine(ChkGameCompleted());
        }
        if (pgGame2ctrlr != null)
        {
            pgGame2ctrlr.ChkAnswersInMenus(true);
        }

        yield break;
    }

    /// <summary>
    /// setReceiver runs even when no hints exist. A slot counts as hinted when either of its
    /// components differs from -1, and only hinted slots are animated.
    /// </summary>
    public void ShowPistasInic()
    {
        setReceiver();

        if (pgCtrlr.gamePistasInic == null)
        {
            return;
        }

        for (int jj = 0; jj < numAnswrs; jj++)
        {
            if (pgCtrlr.gamePistasInic[jj].i != -1 || pgCtrlr.gamePistasInic[jj].f != -1)
            {
                Image imagen = imagenes[jj].transform.GetChild(0).GetComponent<Image>();
                StartCoroutine(DoReScaleImage(imagen, simbolTimeAnimac, maxUserAnswerSimbolZoom, -1, 1));
            }
        }

        return;
    }











    /// <summary>
    /// Sets a slot to empty (-1,-1) with the question sprite, or, when the initial hints mark it,
    /// to the solution value with an animation. Without any hint array it returns before the menus
    /// are checked. anotaciones is set to 1 on every path.
    /// </summary>
    private void ResetAnswerByInidice(int ix)
    {
        Image image = imagenes[ix].transform.GetChild(0).GetComponent<Image>();

        if (pgCtrlr.gamePistasInic == null)
        {
            anotaciones[ix] = 1;
            userAnswers[ix] = new V2i(-1, -1);
            image.sprite = spriteQuestion;
            image.color = Color.white;
            return;
        }

        if (pgCtrlr.gamePistasInic[ix].i == -1 && pgCtrlr.gamePistasInic[ix].f == -1)
        {
            anotaciones[ix] = 1;
            userAnswers[ix] = new V2i(-1, -1);
            image.sprite = spriteQuestion;
            image.color = Color.white;
        }
        else
        {
            anotaciones[ix] = 1;
            userAnswers[ix] = new V2i(pgCtrlr.gameAnswers[ix].i, pgCtrlr.gameAnswers[ix].f);
            SetUserAnswerByIndice(ix, userAnswers[ix], false);
            StartCoroutine(DoReScaleImage(image, simbolTimeAnimac, maxUserAnswerSimbolZoom, -1, 1));
        }

        if (pgGame2ctrlr != null)
        {
            pgGame2ctrlr.ChkAnswersInMenus(true);
        }

        return;

    }

    /// <summary>
    /// Like ResetAnswerByInidice, but it animates both branches. It also sets userAnswers for
    /// hinted slots without redrawing their sprite here.
    /// </summary>
    private void SolverResetAnswerByInidice(int ix)
    {
        Image image = imagenes[ix].transform.GetChild(0).GetComponent<Image>();

        if (pgCtrlr.gamePistasInic == null)
        {
            anotaciones[ix] = 1;
            userAnswers[ix] = new V2i(-1, -1);
            image.sprite = spriteQuestion;
            image.color = Color.white;
            return;
        }

        if (pgCtrlr.gamePistasInic[ix].i == -1 && pgCtrlr.gamePistasInic[ix].f == -1)
        {
            anotaciones[ix] = 1;
            userAnswers[ix] = new V2i(-1, -1);
            image.sprite = spriteQuestion;
            image.color = Color.white;
            StartCoroutine(DoReScaleImage(image, simbolTimeAnimac, maxUserAnswerSimbolZoom, -1, 1));
        }
        else
        {
            anotaciones[ix] = 1;
            userAnswers[ix] = new V2i(pgCtrlr.gameAnswers[ix].i, pgCtrlr.gameAnswers[ix].f);
            StartCoroutine(DoReScaleImage(image, simbolTimeAnimac, maxUserAnswerSimbolZoom, -1, 1));
        }

        if (pgGame2ctrlr != null)
        {
            pgGame2ctrlr.ChkAnswersInMenus(true);
        }

        return;

    }





    /// <summary>
    /// Blocked with the "no" sound once the game is answered. tranqui acts as a busy flag: it is
    /// set here and cleared when the delayed message opens or the layout is recalculated, and while
    /// set a repeat press only plays a warning.
    /// </summary>
    public void ResetAnswerOks()
    {




        if (gameAnswered)
        {
            player.PlayAudioHud(player.queNo); return;
        }


        if (tranqui)
        {
            Debug.Log("tranqui : true");
            player.PlayAudioHud(player.warning);
        }
        else
        {

                Debug.Log("tranqui : false");
                tranqui = true;


                // When uses are exhausted, the icon animates to an empty fill and message 8 opens.
                if (dimeoksActual >= maxDimeoks)
                {
                        player.PlayAudioHud(player.clickActionPeq);
                        StartCoroutine(DoReScale2Images(imgDimeOks,
                            imgDimeOksFondo,
                            imgDimeOksTimeScale, imgDimeOksMaxScale, -1, 1,
                            0
                    ));

                        StartCoroutine(ActivaMsgSolverDelay(8, imgDimeOksTimeScale));

                }
                else if (dimeoksActual < maxDimeoks)
                {
                    dimeoksActual++;

                    if (maxDimeoks < 1)
                    {
                        maxDimeoks = 1;
                    }


                    player.PlayAudioHud(player.clickActionPeq);



                // The remaining fill is 1 - used/max. For example, max 3 after the first use
                // leaves 1-1/3 ≈ 0.67.
                StartCoroutine(DoReScale2Images(imgDimeOks,
                    imgDimeOksFondo,
                    imgDimeOksTimeScale, imgDimeOksMaxScale, -1, 1,
                    1 - dimeoksActual * 1f / (maxDimeoks * 1f)
                    ));


                    // Message 7 opens when any slot is wrong; otherwise message 3.
                    if (CountUserAnswersMal() > 0)
                    {
                        StartCoroutine(ActivaMsgSolverDelay(7, imgDimeOksTimeScale));
                    }
                    else
                    {
                        StartCoroutine(ActivaMsgSolverDelay(3, imgDimeOksTimeScale));
                    }


                }

        }

        return;

    }



    /// <summary>
    /// Waits until the icon animation ends, then opens panel qPanel and releases tranqui so the
    /// next request is accepted.
    /// </summary>
    IEnumerator ActivaMsgSolverDelay(int qPanel, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        msgSolverPanl.Activar(true, qPanel);
        tranqui = false;


        yield break;

    }



    //          1   UNDOS & REDOS   1




    void IcoUndoActivo(bool on)
    {
        // The invite icon mirrors the undo icon's state.
        imUndo.color = on ? colorUndosOn : colorUndosOff;
        imUndoInvit.color = on ? colorUndosOn : colorUndosOff;

        return;
    }

    void IcoRedoActivo(bool on)
    {
        imRedo.color = on ? colorUndosOn : colorUndosOff;
        return;

    }


    /// <summary>
    /// Each icon shows as active only while its list has entries.
    /// </summary>
    public void ChkUndos()
    {
        IcoUndoActivo((undos.Count > 0));
        IcoRedoActivo((redos.Count > 0));

        return;
    }


    public void UndoReset()
    {
        undos.Clear();
        redos.Clear();
        ChkUndos();
        return;
    }





    // Insert un un History "Historial"
    public void HistorialInsert()
    {


        // Snapshots the first numAnswrs answers into an array sized to userAnswers. For Undo to
        // revert a change, this must run before the change is written to userAnswers.
        ArrayV2i respActual = new ArrayV2i(userAnswers.Length);

        for (int ii = 0; ii < numAnswrs; ii++)
        {
            respActual.arrayV2i[ii] = userAnswers[ii];
        }

        // Any new step drops the redo branch.
        redos.Clear();

        if (undos.Count == 0)
        {
            undos.Add(respActual);
            ChkUndos();
            return;
        }
        else
        {
            // The newest snapshot goes to the front. Entries past maxUndos are cut from the tail,
            // so the oldest are lost: with maxUndos 20 and 21 entries, one is removed from index
            // 20.
            undos.Insert(0, respActual);

            if (undos.Count > maxUndos)
            {

                int deleta = undos.Count - maxUndos;

                undos.RemoveRange(maxUndos, deleta);

            }
        }



        ChkUndos();


        return;



    }




    /// <summary>
    /// Pushes the current answers to the front of redos, then restores undos[0]. Only slots whose
    /// value differs are written and redrawn, using animUndo to decide whether to animate.
    /// </summary>
    public void Undo()
    {
        ResetMaxInfoAtenuac();

        if (undos.Count == 0)
        {
            player.PlayAudioHud(player.queNo);
            return;
        }

        ArrayV2i actualResp = new ArrayV2i(userAnswers.Length);


        for (int ii = 0; ii < numAnswrs; ii++)
        {
            actualResp.arrayV2i[ii] = userAnswers[ii];
        }

        redos.Insert(0, actualResp);

        for (int ii = 0; ii < numAnswrs; ii++)
        {

            if (!userAnswers[ii].Equal(undos[0].arrayV2i[ii]))
            {
                userAnswers[ii] = undos[0].arrayV2i[ii];
                ShowAnswerByIndice(ii, animUndo);
            }


        }


        undos.RemoveAt(0);

        if (pgGame2ctrlr != null)
        {
            pgGame2ctrlr.ChkAnswersInMenus(true);
        }

        ChkUndos();

        return;

    }




    /// <summary>
    /// Mirror of Undo: the current state goes to undos, and redos[0] is restored and removed.
    /// </summary>
    public void Redo()
    {

        ResetMaxInfoAtenuac();

        if (redos.Count == 0)
        {
            player.PlayAudioHud(player.queNo);
            return;
        }

        ArrayV2i actualResp = new ArrayV2i(userAnswers.Length);

        for (int ii = 0; ii < numAnswrs; ii++)
        {
            actualResp.arrayV2i[ii] = userAnswers[ii];
        }

        undos.Insert(0, actualResp);

        for (int ii = 0; ii < numAnswrs; ii++)
        {

            if (!userAnswers[ii].Equal(redos[0].arrayV2i[ii]))
            {
                userAnswers[ii] = redos[0].arrayV2i[ii];
                ShowAnswerByIndice(ii, animUndo);
            }


        }

        redos.RemoveAt(0);

        if (pgGame2ctrlr != null)
        {
            pgGame2ctrlr.ChkAnswersInMenus(true);
        }
        ChkUndos();



        return;



    }


    private void ShowAllAnswers()
    {

        for (int nn = 0; nn < numAnswrs; nn++)
        {
            ShowAnswerByIndice(nn, animUndo);
        }

        return;
    }



    /// <summary>
    /// Redraws one slot from userAnswers. For simple variables the sprite comes from the primary
    /// repository, and indices outside 0..numElements-1 show the question sprite.
    /// </summary>
    public void ShowAnswerByIndice(int ix, bool anim = false)
    {
        V2i answer = userAnswers[ix];
        int v = indiceToVar(ix);

        Image image = imagenes[ix].transform.GetChild(0).GetComponent<Image>();
        bool esSimple = pgCtrlr.gamedef.gamevars[v].tipoVar == TipoVar.sencilla;

        if (esSimple)
        {
            int repoP = pgCtrlr.gamedef.gamevars[v].refToRepoP;

            if (answer.i >= pgCtrlr.gamedef.gamevars[v].numElements)
            {
                image.sprite = spriteQuestion;
            }
            else if (answer.i < 0)
            {
                image.sprite = spriteQuestion;
            }
            else
            {
                image.sprite = repoSprites.gameSprites[repoP].arraySprites[answer.i];
            }
            image.color = Color.white;
        }
        else
        {
            int repoF = pgCtrlr.gamedef.gamevars[v].refToRepoF;
            int repoP = pgCtrlr.gamedef.gamevars[v].refToRepoP;

            // Compound variables use the secondary repository only when both answer.f and repoF
            // are non-negative.
            int actualRepo = (answer.f < 0 || repoF < 0) ? repoP : repoF;

            if (answer.i >= pgCtrlr.gamedef.gamevars[v].numElements)
            {
                image.sprite = (answer.f < 0) ? spriteQuestion : spriteQuestionLight;
            }
            else if (answer.i < 0)
            {
                image.sprite = (answer.f < 0) ? spriteQuestion : spriteQuestionLight;
            }
            else
            {
                image.sprite = repoSprites.gameSprites[actualRepo].arraySprites[answer.i];
            }



            int colorZ = pgCtrlr.gamedef.gamevars[v].refToColorSecundario;

            // A valid f tints the sprite with that colour, and a missing i shows the light
            // question sprite under the tint. An invalid f leaves the sprite white, and a missing
            // i reverts to the plain question sprite. For example, i=-1 and f=2 with 4 secondaries
            // gives the light question sprite in colour 2.
            if (answer.f < 0 || answer.f >= pgCtrlr.gamedef.gamevars[v].numSecundarios)
            {

                if (answer.i < 0)
                {
                    image.sprite = spriteQuestion;
                }

                image.color = Color.white;

            }
            else
            {

                if (answer.i < 0)
                {
                    image.sprite = spriteQuestionLight;
                }

                image.color = repoColors.colorsColections[colorZ].arrayColors[answer.f];

            }



        }

        if (anim)
        {
            StartCoroutine(DoReScaleImage(image, simbolTimeAnimac, maxUserAnswerSimbolZoom, -1, 1));
        }
    }



    ////// COMODINES   /////////////////////////


    public void MuestraAnswersComodDelay(float delay = 0f)
    {


        // Stops a running sequence so only one runs at a time. It then counts the use and logs a
        // virtual-currency spend of 1 to Firebase Analytics.
        if (estadoBase != null)
        {
            StopCoroutine(estadoBase);
        }


        estadoBase = StartCoroutine(DoComodinEstadoBase(delay));

        player.GstUpdt_Incr("nComodJuego", null);


        FirebaseAnalytics.LogEvent( FirebaseAnalytics.EventSpendVirtualCurrency, new Parameter[]
        {
                new Parameter( FirebaseAnalytics.ParameterItemName, "gameAnwser" ),
                new Parameter( FirebaseAnalytics.ParameterVirtualCurrencyName, "gameWildcard" ),
                new Parameter( FirebaseAnalytics.ParameterValue, 1L )
        } );



    }





    /// <summary>
    /// Runs the answer-box selection to completion, then opens the hints popup and plays a warning.
    /// Points are deducted only while the game is unanswered. Clearing estadoBase at the end stops
    /// the next call from stopping a finished coroutine.
    /// </summary>
    private IEnumerator DoComodinEstadoBase(float delay = 0f)
    {

        yield return DoSelAnswrsBoxes();


        popupMaxPistas.OpenPoup();




        player.PlayAudioHud(player.warning);

        if (!gameAnswered)
        {
            player.SetPuntuacionDeltaGameActual(-critGame.puntosXsalvavidas);
        }

        ChkEstadoComodines();


        estadoBase = null;
    }




    /// <summary>
    /// Both components must match the solution in every slot. With zero slots this returns true.
    /// </summary>
    public bool ChkUserAnswersAllOk()
    {

        int answersOk = 0;

        for (int jj = 0; jj < numAnswrs; jj++)
        {
            if (userAnswers[jj].i == pgCtrlr.gameAnswers[jj].i && userAnswers[jj].f == pgCtrlr.gameAnswers[jj].f)
            {
                answersOk++;
            }
        }

        return answersOk == numAnswrs;
    }





    /// <summary>
    /// Every IsAnswerOk result other than 0 and 4 counts as wrong.
    /// </summary>
    public int CountUserAnswersMal()
    {

        int answersMal = 0;
        for (int jj = 0; jj < numAnswrs; jj++)
        {
            int res = IsAnswerOk(jj);

            if (res == 0 || res == 4) continue;
            answersMal++;

        }

        return answersMal;
    }




    public void ShowAnswersOk()
    {
        StartCoroutine(DoSelAnswrsBoxes());
    }




}
