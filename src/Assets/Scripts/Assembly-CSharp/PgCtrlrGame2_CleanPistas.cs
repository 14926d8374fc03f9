/*
 * Builds and maintains the scrolling list of clue panels: each clue's propositions are
 * instantiated from templates, wrapped into lines that fit the panel width, joined by operator
 * separators and stacked top-down in the scroll content. DoPista lays out one panel at a given top
 * y and returns the next panel's top, so ResetPistas rebuilds the list by chaining it from
 * -marginListaPistas, while DoNextNpistas appends hidden panels and runs DoAnimPista on each. The
 * zoom setters change zoomX and call RecalcPosPistas, which re-wraps and moves the existing
 * children instead of recreating them. RecalcVarsPos must run before layout, since both layout
 * passes read the pistaW and margin fields it sets and share goPistas, posPistasUp and posPistasDn
 * to deactivate off-screen panels. MorePistas and UpdateMorePistas drive the more-clues buttons,
 * sounds, popups and penalties as numPistas passes numMaxPistas.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public partial class PgCtrlrGame2 : MonoBehaviour {
    /// <summary>
    /// Coroutine that appends up to cuantas clues one at a time, waiting for each one's DoAnimPista
    /// before building the next; iterations where numPistas already equals numMaxPistas add
    /// nothing. After the loop it refreshes the solver and answer menus and clears
    /// corutNextNpistas.
    /// </summary>
    IEnumerator DoNextNpistas(int cuantas)
    {
        int ii;

        for(ii=0;ii<cuantas;ii++)
        {
            if (numPistas<numMaxPistas)
            {
                numPistas++;
                // Refreshes pistaW and the margins before DoPista reads them.
                RecalcVarsPos();
                int nextPista = numPistas-1;
                // Content height equals the distance from its top to the last panel's bottom plus
                // gap, so its negation is the new panel's top y.
                float pw = -contentRect.sizeDelta.y;
                // Built inactive (hidePista true); the returned next-top, negated, becomes the new
                // content height.
                float posY = DoPista(nextPista,pw,true);

                skipUpdatePista = nextPista;
                contentRect.sizeDelta = new Vector2 (contentRect.sizeDelta.x, -posY);

                // Scrolling happens only when the content now overflows the viewport; otherwise
                // DoAnimPista gets 0 as its duration argument.
                if (contentRect.sizeDelta.y>scrollViewRect.sizeDelta.y)
                {
                    if (autoScrollOn && coroutineScroll != null)
                        StopCoroutine(coroutineScroll);
                            
                    // A vertical normalized position of 0 is the bottom of the content, where the
                    // new panel sits.
                    coroutineScroll = DoScrollContent(0.0f);
                    StartCoroutine(coroutineScroll);

                    float vnpActual = scroll.verticalNormalizedPosition;
                    float contentSizeV = contentRect.sizeDelta.y - scrollViewRect.sizeDelta.y;

                    // Time to travel from the current position to 0 at speed velocScroll, e.g. 500
                    // units of overflow, position 0.4 and velocScroll 1000 give 0.2, which is then
                    // capped at maxTomeToScroll and shortened by 0.1 because it exceeds 0.1.
                    float dist = 0.0f - vnpActual;
                    float duration = (contentSizeV * Mathf.Abs(dist)) / velocScroll;
                    if (duration>maxTomeToScroll)
                        duration=maxTomeToScroll;
                    if (duration>0.1f)
                        duration-=0.1f;
                    player.PlayAudioHud(player.clickActionPeq);
                    // The loop waits for this panel's animation to finish before adding the next
                    // clue.
                    yield return StartCoroutine(DoAnimPista(numPistas-1, duration));
                }
                else
                {
                    player.PlayAudioHud(player.clickActionPeq);
                    yield return StartCoroutine(DoAnimPista(numPistas-1, 0.0f));
                }

            }
        }
        // These run once after the whole batch, even when no clue was added.
        PreparePanelSolverMenu();
        player.PlayAudioHud(player.clickAction);
        ChkAnswersInMenus(false);
        corutNextNpistas = null;
    }

    /// <summary>
    /// Creates the panel for clue ii with its top at posY (content y grows negative downward) and
    /// returns the next panel's top: posY minus this panel's height and the scaled gap
    /// sepVerListaPistas. It records the panel in goPistas and its top and next-top in posPistasUp
    /// and posPistasDn, and reuses the shared line buffers propOfLIn and linsWH, growing them when
    /// a clue needs more lines. With hidePista the panel stays inactive; otherwise it is active
    /// only if it overlaps the viewport.
    /// </summary>
    private float DoPista(int ii, float posY, bool hidePista = false)
    {
        Vector3 vec1 = new Vector3(1.0f, 1.0f, 1.0f);

        // Separator size is read once per panel; its width is counted before every proposition
        // except the first when measuring lines.
        opWH = op.sizeDelta;

        // Template follows the display mode: annotated or alternative layout when clue text is
        // shown, plain otherwise.
        RectTransform panelP = Object.Instantiate(showCluesText?(anotationsOn?pistaPanelModelRectAnot:pistaPanelModelRectAlt):pistaPanelModelRect);

        panelP.transform.SetParent(contentTransf, false);
        panelP.transform.localPosition = Vector3.zero;
        panelP.transform.localEulerAngles = Vector3.zero;
        panelP.anchoredPosition = new Vector2(0f, posY);
        panelP.transform.localScale = vec1;

        float scaleContentH = contentRect.rect.height;
        float visibleHeight = viewPortRect.rect.height;
        // Visible window in content coordinates, with normalizedPosition.y 1 at the top and 0 at
        // the bottom; e.g. content 1000, viewport 400 and position 0.5 give bottomScreen 300 -
        // 1000 = -700 and topScreen -300.
        float bottomScreen = (scaleContentH - visibleHeight) * scroll.normalizedPosition.y - scaleContentH;
        float topScreen = bottomScreen + visibleHeight;
        goPistas[ii] = panelP.gameObject;
        posPistasUp[ii] = posY;

        // With annotations on, the consistency mark, order text and true/false image occupy
        // children 0 to 2, so the content child holding propositions and separators moves from
        // index 2 to 3.
        Transform tContent = panelP.transform.GetChild(anotationsOn?3:2);

        if (anotationsOn){

            GameObject goCchk = panelP.transform.GetChild(0).gameObject;

            // The consistency mark shows only when the solver check is enabled and ChkConsistencia
            // returns a non-negative value for this clue.
            if (solverConsistActivado)
                goCchk.SetActive(ChkConsistencia(ii)>=0);
            else
                goCchk.SetActive(false);

        }

        Pista pp = gpistas[ii];

        int rTipoPista = (int)pp.tipoPista;
        int rTpImpl1 = (int)pp.tipoPistaImpl1;
        int rTpImpl2 = (int)pp.tipoPistaImpl2;

        // Index in pProps from which an implication clue switches its separators from
        // tipoPistaImpl1 to tipoPistaImpl2.
        int pIxStartImpl = pp.ixStartPistasImpl;

        int [] propsArray = pp.pProps;
        int numPistaProps = propsArray.Length;

        // ccc counts lines from 1; line k's first and last proposition indices go to
        // propOfLIn[k-1] and its width and height to linsWH[k-1].
        int ccc = 1;

        // The first line's running width starts at twice the unscaled side margin and is compared
        // with pistaContentW, which is pistaW less that same amount.
        float curW = marginPropContentLeft*2.0f;
        float curH = (0.0f);
        float curMaxW = 0.0f;
        float totalH = 0.0f;

        int nPrimLin=0;
        int nUltLin=0;

        float auxW = 0.0f;
        float pistaContentW = pistaW - marginPropContentLeft*2.0f;

        for (int ips=0;ips<numPistaProps;ips++)
        {
            // Each proposition after the first adds the separator width before its own; both are
            // scaled by zoomX.
            float newW = curW  + ((ips>0?opWH.x:0.0f) + pistasBaseSizes[propsArray[ips]].x)*zoomX;

            if (newW > pistaContentW )
            {
                propOfLIn[ccc-1] = new V2i(nPrimLin,nUltLin);
                linsWH[ccc-1] = new Vector2(curW,curH);

                if (curW>curMaxW)
                    curMaxW = curW;

                // Closed lines add their height plus the scaled line gap; the last line adds no
                // gap below it.
                totalH+= curH + sepLins*zoomX;

                ccc++;
                // The shared buffers only grow here and keep their size for later clues until
                // ResetPistas or RecalcPosPistas reallocates them at maxLins.
                if (ccc > propOfLIn.Length) {
                    System.Array.Resize (ref propOfLIn, ccc);
                    System.Array.Resize (ref linsWH, ccc);
                }

                curH = pistasBaseSizes[propsArray[ips]].y*zoomX;
                // A wrapped line starts with just the separator and this proposition, without the
                // side margin the first line began with.
                curW = ((ips>0?opWH.x:0.0f) + pistasBaseSizes[propsArray[ips]].x)*zoomX;


                nPrimLin = ips;

            }
            else
            {
                // auxW holds a height here: the line is as tall as its tallest proposition.
                auxW= pistasBaseSizes[propsArray[ips]].y*zoomX;
                if (auxW>curH)
                    curH = auxW;

                curW = newW;
            }
            nUltLin = ips;
        }


        // The line still in progress is closed after the loop.
        propOfLIn[ccc-1] = new V2i(nPrimLin,nUltLin);
        linsWH[ccc-1] = new Vector2(curW,curH);

        if (curW>curMaxW)
            curMaxW = curW;
        totalH+= curH;

        // Panel height is the summed line heights plus the scaled top and bottom margins.
        panelP.sizeDelta = new Vector2(0.0f,totalH  + (marginPanelPistaTop + marginPanelPistaBot)*zoomX);

        Vector3 vec = new Vector3(zoomX,zoomX,zoomX);

        // Lines are placed from the top margin downward, each element on its line's vertical
        // centre.
        float curPosY = marginPanelPistaTop*zoomX;

        float _marginPropContentLeft;
        for (int tll = 0; tll<ccc ; tll++)
        {
            float lineH = linsWH[tll].y;
            float currentPosY = curPosY + lineH*0.5f;

            _marginPropContentLeft = marginPropContentLeft*zoomX;
            // When centrarProps is set, each line starts at half of the width pistaW leaves beyond
            // the measured line width, plus the unscaled margin.
            if (centrarProps)
            {
                _marginPropContentLeft = (pistaW - linsWH[tll].x) * 0.5f + marginPropContentLeft;
            }
            int fPropIni = propOfLIn[tll].i;
            int fPropFin = propOfLIn[tll].f;
            for (int colSimb=fPropIni; colSimb<=fPropFin ; colSimb++)
            {

                // A separator precedes every proposition except the clue's very first, including
                // the first one on each wrapped line, matching how widths were measured.
                if (tll>0 || colSimb>fPropIni)
                {
                    // Implication clues use tipoPistaImpl1 for separators before pIxStartImpl and
                    // tipoPistaImpl2 from there on; other clues use their own type.
                    int ttt = (rTipoPista==(int)TipoPista.Impl) ? ((colSimb < pIxStartImpl) ? rTpImpl1 : rTpImpl2) : rTipoPista;

                    RectTransform opT = Object.Instantiate (op) as RectTransform;
                    opT.transform.SetParent (tContent);
                    opT.transform.localPosition = Vector3.zero;
                    opT.transform.localEulerAngles = Vector3.zero;
                    opT.anchoredPosition = new Vector2 (_marginPropContentLeft, -currentPosY);
                    opT.transform.localScale = vec;

                    // With clue text shown every separator gets the same sprite; otherwise type 0
                    // selects spopY, 1 spopXor and any other value spopOr.
                    if (showCluesText){
                        opT.transform.GetComponent<Image>().sprite = repoSprites.spopSeparador;
                    }else
                        opT.transform.GetComponent<Image>().sprite = (ttt==0)?repoSprites.spopY:(ttt==1)?repoSprites.spopXor:repoSprites.spopOr;

                    _marginPropContentLeft+= opWH.x *zoomX;


                }
                int iProp = propsArray[colSimb];

                // Proposition image comes from the template array matching the display mode,
                // indexed by proposition id iProp.
                RectTransform tpP = Object.Instantiate (showCluesText?(anotationsOn?pistasBaseAnot[iProp]:pistasBaseAlt[iProp]):pistasBase[iProp]);

                tpP.transform.SetParent (tContent);
                tpP.transform.localPosition = Vector3.zero;
                tpP.transform.localEulerAngles = Vector3.zero;

                tpP.anchoredPosition = new Vector2 (_marginPropContentLeft, -currentPosY);
                tpP.transform.localScale = vec;
                AnotPropCtrlr anotPropCtrlr = null;

                if (anotationsOn){

                    anotPropCtrlr = tpP.transform.GetComponent<AnotPropCtrlr>();

                }else{

                    anotPropCtrlr = tpP.transform.GetComponent<AnotPropCtrlr>();

                }
                // Each proposition template has pistasNumFrames[iProp] symbol frames; with
                // annotations on they start at child 1, hence plusFrame.
                for (int ipp=0;ipp<pistasNumFrames[iProp];ipp++)
                {
                    InfSim infSm = pp.isimbolos[colSimb].arrayInfSim[ipp];
                    int plusFrame = anotationsOn?1:0;
                    SetSimbolo(tpP.transform.GetChild(plusFrame+ipp).GetChild(0).GetComponent<Image>(),infSm.idVar, infSm.idValorPpal, infSm.idValorSec);

                    // A frame is hidden when both its primary and secondary values are negative.
                    bool hide = (infSm.idValorPpal<0 && infSm.idValorSec<0);
                    tpP.transform.GetChild(plusFrame+ipp).GetComponent<Image>().enabled = !hide;

                }
                // Templates carrying an AnotPropCtrlr get back-references to this clue,
                // proposition and symbol and are stored in listaPistasAnotCtrlrs[ii] at index
                // colSimb; with annotations on, their frames take the colour of the mark stored
                // for that symbol.
                if (anotPropCtrlr != null)
                {
                    anotPropCtrlr.propPista = ii;
                    anotPropCtrlr.propIx = colSimb;
                    anotPropCtrlr.proplsSymbIx = gpistas[ii].pistaSymbsIx[colSimb];

                    listaPistasAnotCtrlrs[ii].arrayPropsCtrlrs[colSimb] = anotPropCtrlr;

                    if (anotationsOn){
                        int marca = lsSymbs[anotPropCtrlr.proplsSymbIx].anotacion;
                        anotPropCtrlr.ResaltaMarcos(ColorFromMarca(marca));
                    }
                }
                _marginPropContentLeft += pistasBaseSizes[iProp].x*zoomX;
            }
            curPosY += lineH + sepLins*zoomX;
        }

        // Only templates with more than three children can carry a text strip, which sits right
        // after the content child and must be named pistaContentText.
        if (panelP.childCount > 3){

            Transform tPista = panelP.transform.GetChild(anotationsOn?4:3);

            if (tPista.name == "pistaContentText"){

                // zoomX is used as-is between 1 and 3 and replaced by txClueZoomMin below 1 or
                // txClueZoomMax above 3; e.g. zoomX 1.5 with txClueHmin 40 gives a 60-unit strip.
                float scNormCtext = zoomX;
                if (scNormCtext<1.0f) scNormCtext = txClueZoomMin;
                if (scNormCtext>3.0f) scNormCtext = txClueZoomMax;

                float txHmin = txClueHmin*scNormCtext;

                // The panel grows by the strip height and the content child's bottom edge is
                // raised by the same amount, keeping the propositions above the text.
                panelP.sizeDelta = new Vector2 (0.0f, panelP.sizeDelta.y + txHmin);

                RectTransform rtt = tContent.GetComponent<RectTransform>();
                rtt.offsetMin = new Vector2 (rtt.offsetMin.x, txHmin);

                RectTransform rtTxPista = tPista.GetComponent<RectTransform>();
                rtTxPista.sizeDelta = new Vector2 (rtTxPista.sizeDelta.x, txHmin);

                string clueText = GetClueText(rTipoPista, pp.esTrue?1:0, numPistaProps);

                if (txClueToUpper)
                    clueText = clueText.ToUpper();

                tPista.GetChild(0).GetComponent<Text>().text = clueText;
              
            }
        }
        panelP.name = "pista_"+ii;

        if (showTextOrden){
            panelP.transform.GetChild(anotationsOn?1:0).GetComponent<Text>().text = (ii+1).ToString();
        }
        Image ImgTfP = panelP.transform.GetChild(anotationsOn?2:1).GetComponent<Image>();

        if (pp.esTrue)
        {
            ImgTfP.sprite = repoSprites.spopTrue;
            ImgTfP.color = colorTrue;
        }
        else
        {
            ImgTfP.sprite = repoSprites.spopFalse;
            ImgTfP.color = colorFalse;
        }

        // posPistasDn therefore stores this panel's bottom minus the gap, which is also the next
        // panel's top.
        posY-= panelP.sizeDelta.y + sepVerListaPistas*zoomX;
        posPistasDn[ii] = posY;
        // A BtHelpPista on the panel receives the clue's number, type, truth, proposition count
        // and geometry.
        BtHelpPista hp = panelP.GetComponent<BtHelpPista>();
        if (hp != null)
        {
            hp.orden = ii+1;
            hp.tipoPista = rTipoPista;
            hp.pistaTf = pp.esTrue;
            hp.numPistas = numPistaProps;
            hp.rt = panelP;
            hp.posY = posY;
            hp.sizeY = panelP.sizeDelta.y ;

        }
        // Culling: a panel is inactive when its top is below the viewport bottom or its stored
        // lower bound is above the viewport top.
        if (hidePista) {
            panelP.gameObject.SetActive(false);
        }
        else
        {
            // Control for performance
            bool isVisible = true;
            if (goPistas!=null && goPistas.Length>ii && goPistas[ii]!=null )
            {
                if (posPistasUp[ii]<bottomScreen)
                    isVisible = false;

                if(posPistasDn[ii]>topScreen)
                    isVisible = false;

                goPistas[ii].SetActive(isVisible);
            }
        }

        return posY;
    }
    /// <summary>
    /// Re-lays out the first numPistas existing panels for the current zoomX without recreating
    /// them: each panel's content children, separators included, are re-wrapped by their own
    /// widths, moved and rescaled, then the panel is resized and stacked from -marginListaPistas,
    /// with off-screen panels deactivated. It returns without changes when goPistas is null or
    /// shorter than gpistas. Layout uses pistaW from the previous RecalcVarsPos; RecalcVarsPos runs
    /// again at the end.
    /// </summary>
    private void RecalcPosPistas()
    {
        int numPis = (gpistas!=null)?gpistas.Length:0;
        if (goPistas == null){return;}
        if (goPistas.Length<numPis){return;}

        // Reallocated to the full clue count, though only the first numPistas entries are filled
        // here.
        posPistasUp = new float[numPis];
        posPistasDn = new float[numPis];

        float scaleContentH = contentRect.rect.height;
        float visibleHeight = viewPortRect.rect.height;
        float bottomScreen = (scaleContentH - visibleHeight) * scroll.normalizedPosition.y - scaleContentH;
        float topScreen = bottomScreen + visibleHeight;

        float posY = -marginListaPistas;
        Vector3 vec = new Vector3(zoomX,zoomX,zoomX);
        linsWH = new Vector2[maxLins];
        propOfLIn = new V2i[maxLins];


        Transform panelT = null;
        RectTransform panelRT = null;
        Transform t1 = null;
        for (int i=0;i<numPistas ;i++ )
        {
            // Panels are matched to clues by child index, so child order must match clue order.
            panelT = contentRect.transform.GetChild(i);
            if (panelT == null){
                Debug.Log("RecalcPosPistas >> pista actual null  >> pista Ix: "+i+"   numPistas:"+numPistas );
                continue;    
            }
            
            panelRT = panelT.GetComponent<RectTransform>();
            if (panelRT == null){
                Debug.Log("RecalcPosPistas >> pistaActualRect actual null  >> pista Ix: "+i+"   numPistas:"+numPistas );
                continue;    
            }

            t1 = panelT.GetChild((anotationsOn) ? 3 : 2);
            if (t1 == null){
                Debug.Log("RecalcPosPistas >> contentActual actual null  >> pista Ix: "+i+"   numPistas:"+numPistas + "   anotationsOn:"+anotationsOn );
                continue;
            }

            int childs = t1.childCount;

            panelRT.anchoredPosition = new Vector2 (0, posY);
            posPistasUp[i] = posY;

            int ccc = 1;

            float curW = marginPropContentLeft*2.0f;
            float curH = (0.0f);
            float curMaxW = 0.0f;
            float totalH = 0.0f;

            int nPrimLin=0;
            int nUltLin=0;

            float auxW = 0.0f;
            float pistaContentW = pistaW - marginPropContentLeft*2.0f;

            // Separators are children too, so each item is measured by its own width and no
            // separator width is added.
            for (int ips=0;ips<childs;ips++)
            {
                // Annotation and consistency-check children are left out of the width measurement.
                if (t1.GetChild(ips).name.StartsWith("anotation")) continue;
                if (t1.GetChild(ips).name.StartsWith("cchk")) continue;
                RectTransform rtprop = t1.GetChild(ips).GetComponent<RectTransform>();
                float newW = curW  + (rtprop.sizeDelta.x*zoomX);

                if (newW > pistaContentW )
                {
                    propOfLIn[ccc-1] = new V2i(nPrimLin,nUltLin);
                    linsWH[ccc-1] = new Vector2(curW,curH);

                    if (curW>curMaxW)
                        curMaxW = curW;

                    totalH+= curH + sepLins*zoomX;
                    ccc++;
                    if (ccc > propOfLIn.Length) {
                        System.Array.Resize (ref propOfLIn, ccc);
                        System.Array.Resize (ref linsWH, ccc);
                    }

                    curH = rtprop.sizeDelta.y*zoomX;
                    curW = rtprop.sizeDelta.x*zoomX;
                    nPrimLin = ips;

                }
                else
                {
                    auxW= rtprop.sizeDelta.y*zoomX;
                    if (auxW>curH)
                        curH = auxW;

                    curW = newW;
                }
                nUltLin = ips;
            }
            propOfLIn[ccc-1] = new V2i(nPrimLin,nUltLin);
            linsWH[ccc-1] = new Vector2(curW,curH);

            if (curW>curMaxW)
                curMaxW = curW;
            totalH+= curH;

            panelRT.sizeDelta = new Vector2(0.0f,totalH + (marginPanelPistaTop + marginPanelPistaBot)*zoomX);

            float curPosY = marginPanelPistaTop*zoomX;

            float _marginPropContentLeft;

            for (int tll = 0; tll<ccc ; tll++)
            {
                float lineH = linsWH[tll].y;
                float currentPosY = curPosY + lineH*0.5f;
                _marginPropContentLeft = marginPropContentLeft*zoomX;
                if (centrarProps)
                {
                    _marginPropContentLeft = (pistaW - linsWH[tll].x) * 0.5f + marginPropContentLeft;
                }
                int fPropIni = propOfLIn[tll].i;
                int fPropFin = propOfLIn[tll].f;
                for (int colSimb=fPropIni; colSimb<=fPropFin ; colSimb++)
                {
                    Transform cp = t1.GetChild(colSimb);
                    RectTransform rtprop =cp.GetComponent<RectTransform>();

                    // Items are placed left to right on each line's centre, as in DoPista, and
                    // rescaled to zoomX.
                    rtprop.anchoredPosition = new Vector2 (_marginPropContentLeft, -currentPosY);
                    rtprop.transform.localScale = vec;
                    _marginPropContentLeft+= rtprop.sizeDelta.x *zoomX;
                }
                curPosY += lineH + sepLins*zoomX;
            }

            // Mirrors DoPista's text strip; since the panel height was recomputed above and
            // offsetMin is assigned outright, repeating this on every zoom change does not
            // accumulate.
            if (panelT.childCount > 3){

                Transform tPista = panelT.GetChild(anotationsOn?4:3);

                if (tPista.name == "pistaContentText"){

                    float scNormCtext = zoomX;
                    if (scNormCtext<1.0f) scNormCtext = txClueZoomMin;
                    if (scNormCtext>3.0f) scNormCtext = txClueZoomMax;

                    float txHmin = txClueHmin*scNormCtext;

                    panelRT.sizeDelta = new Vector2 (0.0f, panelRT.sizeDelta.y + txHmin);

                    RectTransform rtt = t1.GetComponent<RectTransform>();
                    rtt.offsetMin = new Vector2 (rtt.offsetMin.x, txHmin);

                    RectTransform rtTxPista = tPista.GetComponent<RectTransform>();
                    rtTxPista.sizeDelta = new Vector2 (rtTxPista.sizeDelta.x, txHmin);
                  
                }
            }
            posY = posY - panelRT.sizeDelta.y - sepVerListaPistas*zoomX;
            posPistasDn[i] = posY;

            bool isVisible = true;

            if (goPistas!=null && goPistas.Length>i && goPistas[i]!=null )
            {
                if (posPistasUp[i]<bottomScreen)
                    isVisible = false;

                if(posPistasDn[i]>topScreen)
                    isVisible = false;

                goPistas[i].SetActive(isVisible);
            }
        }
        // Content height becomes the last panel's bottom plus gap.
        contentRect.sizeDelta = new Vector2 (contentRect.sizeDelta.x, -posY);

        RecalcVarsPos();
    }
    /// <summary>
    /// Slider zoom: changes smaller than deltaMinToZoom are ignored and values outside
    /// zoomMinPActual to zoomMaxPActual are rejected rather than clamped; accepted values update
    /// the slider and re-lay out the clues.
    /// </summary>
    public void SetZoomPistas(float nuevoZoom)
    {
        if (Mathf.Abs(nuevoZoom - zoomX) < deltaMinToZoom) {return;}
        if (nuevoZoom >= zoomMinPActual && nuevoZoom <= zoomMaxPActual) {
            zoomX = nuevoZoom;
            sliderZoom.value = zoomX;
            RecalcPosPistas();
        }
    }
    /// <summary>
    /// Only the direction of nuevoZoom matters: above 1 multiplies zoomX by 1.1, otherwise by 0.9,
    /// e.g. 1.0 becomes 1.1 or 0.9; if that step leaves the allowed range the zoom stays unchanged,
    /// even when a smaller step would fit.
    /// </summary>
    public void SetTouchZoomPistas(float nuevoZoom)
    {
        nuevoZoom = nuevoZoom > 1.0f ? zoomX * 1.1f : zoomX * 0.9f;
        if (nuevoZoom >= zoomMinPActual && nuevoZoom <= zoomMaxPActual) {
            zoomX = nuevoZoom;
            sliderZoom.value = zoomX;
            RecalcPosPistas();
        }
    }
    /// <summary>
    /// Like SetZoomPistas but drives s1sliderZoom through ReSetZoomPistasS1.
    /// </summary>
    public void SetZoomPistasS1(float nuevoZoom)
    {
        if (Mathf.Abs(nuevoZoom - zoomX) < deltaMinToZoom) {return;}
        ReSetZoomPistasS1(nuevoZoom);
    }
    /// <summary>
    /// Touch variant for s1sliderZoom; steps by 10% like SetTouchZoomPistas and skips the
    /// minimum-change check.
    /// </summary>
    public void SetTouchZoomPistasS1(float nuevoZoom)
    {
        ReSetZoomPistasS1(nuevoZoom > 1.0f ? zoomX * 1.1f : zoomX * 0.9f);
    }
    /// <summary>
    /// Applies an in-range zoom without the minimum-change check, syncing s1sliderZoom and
    /// re-laying out the clues.
    /// </summary>
    public void ReSetZoomPistasS1(float nuevoZoom)
    {
        if (nuevoZoom >= zoomMinPActual && nuevoZoom <= zoomMaxPActual) {
            zoomX = nuevoZoom;
            s1sliderZoom.value = zoomX;
            RecalcPosPistas();
        }
    }
    /// <summary>
    /// Rebuilds every panel: destroys the content children, refreshes templates and layout
    /// variables, recreates clues 0 to numPistas-1 as visible panels chained from
    /// -marginListaPistas, restores the previous vertical scroll position and starts
    /// DoScaleInRtHost.
    /// </summary>
    public void ResetPistas ()
    {
        // Saved before the content is resized and re-anchored below.
        float bakScrollPos = scroll.verticalNormalizedPosition;
        bool isEditor = false;

        int childs = contentTransf.childCount;
        // Removes children from the last index down; with isEditor false, Unity's Destroy defers
        // removal to the end of the frame, so the old panels stay children until then and the new
        // ones are appended after them.
        for (int i = childs -1 ; i >=0 ; i--) {

            if (isEditor) {
                DestroyImmediate (contentTransf.GetChild (i).gameObject);
            } else {
                Destroy (contentTransf.GetChild (i).gameObject);
            }
        }

        PreparePistaBase();

        RecalcVarsPos();

        float posY = -marginListaPistas;
        // Shared line buffers and separator size are reset before the chained DoPista calls.
        linsWH = new Vector2[maxLins];
        propOfLIn = new V2i[maxLins];
        opWH = op.sizeDelta;
        for (int i=0;i<numPistas ;i++ )
        {
            posY = DoPista (i, posY, false);
        }

        contentRect.sizeDelta = new Vector2 (contentRect.sizeDelta.x, -posY);
        // Content is anchored back to the top before DoPosicScrollPistas reapplies the saved
        // position.
        contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, 0.0f);

        DoPosicScrollPistas(bakScrollPos, false);

        StartCoroutine(DoScaleInRtHost());
    }
    /// <summary>
    /// Same rebuild as ResetPistas, as a coroutine that completes only when DoScaleInRtHost
    /// completes, so a caller can yield on it.
    /// </summary>
    public IEnumerator WaitResetPistas ()
    {
        float bakScrollPos = scroll.verticalNormalizedPosition;
        bool isEditor = false;

        int childs = contentTransf.childCount;
        for (int i = childs -1 ; i >=0 ; i--) {

            if (isEditor) {
                DestroyImmediate (contentTransf.GetChild (i).gameObject);
            } else {
                Destroy (contentTransf.GetChild (i).gameObject);
            }
        }

        PreparePistaBase();

        RecalcVarsPos();

        float posY = -marginListaPistas;
        linsWH = new Vector2[maxLins];
        propOfLIn = new V2i[maxLins];
        opWH = op.sizeDelta;

        for (int i=0;i<numPistas ;i++ )
        {
            posY = DoPista (i, posY, false);
        }

        contentRect.sizeDelta = new Vector2 (contentRect.sizeDelta.x, -posY);
        contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, 0.0f);

        DoPosicScrollPistas(bakScrollPos, false);

        yield return StartCoroutine(DoScaleInRtHost());
    }
    /// <summary>
    /// Removes all clue panels with the same deferred Destroy and refreshes the more-clues buttons;
    /// numPistas and the position arrays are left as they are.
    /// </summary>
    private void CleanPistas ()
    {
        bool isEditor = false;

        int childs = contentTransf.childCount;
        for (int i = childs -1 ; i >=0 ; i--) {

            if (isEditor) {
                DestroyImmediate (contentTransf.GetChild (i).gameObject);
            } else {
                Destroy (contentTransf.GetChild (i).gameObject);
            }
        }
        UpdateMorePistas();
    }

    /// <summary>
    /// Sets a symbol image from variable qVar with primary value qValorI and secondary value
    /// qValorF; a negative qVar gives the empty sprite and leaves the colour unchanged.
    /// </summary>
    public void SetSimbolo(Image imgSimbolo, int qVar, int qValorI, int qValorF)
    {
        if (qVar<0){
            imgSimbolo.sprite = repoSprites.empty;
            return;
        }
        // Simple variables use only the primary value, indexing refToRepoP's sprites when it lies
        // in [0, numElements), and are always drawn white.
        bool esSencilla = (gvars[qVar].tipoVar == TipoVar.sencilla);
        if (esSencilla)
        {
            int qRepoP = gvars[qVar].refToRepoP;
            if (qValorI>=gvars[qVar].numElements || qValorI<0) {
                imgSimbolo.sprite = repoSprites.empty;
            }else{
                imgSimbolo.sprite = repoSprites.gameSprites[qRepoP].arraySprites[qValorI];
            }
            imgSimbolo.color = Color.white;
        }
        else
        {
            int qRepoF = gvars[qVar].refToRepoF;
            int qRepoP = gvars[qVar].refToRepoP;
            int qRepoC = gvars[qVar].refToRepoC;

            // Other variables take sprites from refToRepoF when both the secondary value and
            // refToRepoF are non-negative, else from refToRepoP.
            int qRepoS = (qValorF<0 || qRepoF<0)?qRepoP:qRepoF;

            int qValoColSecund = gvars[qVar].refToColorSecundario;
            // Without a valid primary value, a secondary value in [0, numSecundarios) shows
            // refToRepoC's sprite at that index in white; with neither, the empty sprite.
            if (qValorI<0 || qValorI>=gvars[qVar].numElements) {
                if (qValorF<0 || qValorF>=gvars[qVar].numSecundarios) {
                    imgSimbolo.sprite = repoSprites.empty;
                    imgSimbolo.color = Color.white;
                }else{
                    imgSimbolo.sprite = repoSprites.gameSprites[qRepoC].arraySprites[qValorF];
                    imgSimbolo.color = Color.white;
                }

            }else{
                // With a valid primary value, a valid secondary value tints the sprite from colour
                // collection refToColorSecundario; e.g. primary 2 and secondary 1 give sprite 2 of
                // the chosen set coloured with colour 1.
                imgSimbolo.sprite = repoSprites.gameSprites[qRepoS].arraySprites[qValorI];
                if (qValorF<0 || qValorF>=gvars[qVar].numSecundarios) {
                    imgSimbolo.color = Color.white;
                }else{
                    imgSimbolo.color = repoColors.colorsColections[qValoColSecund].arrayColors[qValorF];
                }
            }
        }
    }
    /// <summary>
    /// Sums the current mode's content template offsetMin.x and offsetMax.x; RecalcVarsPos
    /// subtracts the result from the content width to get pistaW.
    /// </summary>
    private float CalcMarginPista()
    {
        if (showCluesText){
            if (anotationsOn){
            return pistaContentPanelModelRectAnot.offsetMin.x + pistaContentPanelModelRectAnot.offsetMax.x;
            }else{
            return pistaContentPanelModelRectAlt.offsetMin.x + pistaContentPanelModelRectAlt.offsetMax.x;            
            }
        } else {
            return pistaContentPanelModelRect.offsetMin.x + pistaContentPanelModelRect.offsetMax.x;
        }
    }
    /// <summary>
    /// Sets panelW and pistaW from the current content width and picks the Alt or Nor margin set
    /// and clue-text button colours by showCluesText; DoPista and RecalcPosPistas read these
    /// fields, so it must run before layout.
    /// </summary>
    public void RecalcVarsPos()
    {

        panelW = contentRect.rect.width;
        pistaW = panelW - CalcMarginPista();

        if (showCluesText){
            marginListaPistas = marginListaPistasAlt;
            sepVerListaPistas = sepVerListaPistasAlt;
            marginPanelPistaTop = marginPanelPistaTopAlt;
            marginPanelPistaBot = marginPanelPistaBotAlt;
            imCluesText1.color = butCluesTextColorAlt;
            imCluesText2.color = butCluesTextColorAlt;
            imCluesText3.color = butCluesTextColorAlt;
        }else{
            marginListaPistas = marginListaPistasNor;
            sepVerListaPistas = sepVerListaPistasNor;
            marginPanelPistaTop = marginPanelPistaTopNor;
            marginPanelPistaBot = marginPanelPistaBotNor;
            imCluesText1.color = butCluesTextColorNor;
            imCluesText2.color = butCluesTextColorNor;
            imCluesText3.color = butCluesTextColorNor;            
        }
    }
    /// <summary>
    /// Acts only when showTextOrden is set, enabling the order label on the current mode's template
    /// so panels instantiated afterwards show it.
    /// </summary>
    public void PreparePistaBase()
    {
        if (showTextOrden){
            (showCluesText?(anotationsOn?pistaContentTextOrdenAnot:pistaContentTextOrdenAlt):pistaContentTextOrden).enabled = showTextOrden;
        }
    }
    /// <summary>
    /// Gives both more-clues buttons, main and S1, one of three looks; e.g. numMaxPistas 10 and
    /// numPistasAdic 3: up to 10 clues normal, 11 to 12 additional, 13 finished, while with
    /// numPistasAdic 0 reaching 10 is already finished.
    /// </summary>
    private void UpdateMorePistas ()
    {
        // Must precede the <= test, which would otherwise show the normal look at exactly the
        // maximum.
        if (numPistas == numMaxPistas && numPistasAdic == 0) {
            txtMoreCluesS1.color = txtMoreClues.color = colorMasPistasFIn;
            txtMoreCluesS1.text = txtMoreClues.text = txtoMasPistasFin;
            imgMoreCluesS1.enabled = imgMoreClues.enabled = false;
            butMoreCluesS1.enabled = butMoreClues.enabled = false;
            butImgMoreCluesS1.enabled = butImgMoreClues.enabled = false;
            return;
        }
        if (numPistas<=numMaxPistas)
        {
            txtMoreCluesS1.color = txtMoreClues.color = colorMasPistasNormal;
            txtMoreCluesS1.text = txtMoreClues.text = txtoMasPistasNormal;
            imgMoreCluesS1.enabled = imgMoreClues.enabled = true;
            butMoreCluesS1.enabled = butMoreClues.enabled = true;
            butImgMoreCluesS1.enabled = butImgMoreClues.enabled = true;
            return;
        }
        if (numPistas<numMaxPistas+numPistasAdic)
        {
            txtMoreCluesS1.color = txtMoreClues.color = colorMasPistasAdic;
            txtMoreCluesS1.text = txtMoreClues.text = txtoMasPistasAdic;
            imgMoreCluesS1.enabled = imgMoreClues.enabled = true;
            butMoreCluesS1.enabled = butMoreClues.enabled = true;
            butImgMoreCluesS1.enabled = butImgMoreClues.enabled = true;
            return;
        }
        txtMoreCluesS1.color = txtMoreClues.color = colorMasPistasFIn;
        txtMoreCluesS1.text = txtMoreClues.text = txtoMasPistasFin;
        imgMoreCluesS1.enabled = imgMoreClues.enabled = false;
        butMoreCluesS1.enabled = butMoreClues.enabled = false;
        butImgMoreCluesS1.enabled = butImgMoreClues.enabled = false;
    }

    /// <summary>
    /// Handles a request for another clue; e.g. numMaxPistas 10 and numPistasAdic 3: at 9 clues a
    /// click and a free clue; at 10 and 11 a warning sound, the max-clues popup and PistaPenalty;
    /// at 12, the last extra, queNo instead of the warning; at 13 or more only the buttons and
    /// answer menus are refreshed.
    /// </summary>
    public void MorePistas()
    {
        if (numPistas >= numMaxPistas + numPistasAdic)
        {
            UpdateMorePistas();
            ChkAnswersInMenus(false);
            return;
        }
        // The last additional clue is tested first so it gets the queNo sound; the popup used
        // depends on panelAnswers.s2enS1.
        if (numPistas >= numMaxPistas && numPistas == numMaxPistas + numPistasAdic - 1)
        {

            player.PlayAudioHud(player.queNo);
            if (panelAnswers.s2enS1)
            {
                popupMaxPistasS1.OpenPoup();
            }
            else
            {
                popupMaxPistas.OpenPoup();
            }
            DoNextPista();           
            panelAnswers.PistaPenalty();
        }
        else
        if (numPistas>numMaxPistas)
        {

            player.PlayAudioHud(player.warning);
            if (panelAnswers.s2enS1)
            {
                popupMaxPistasS1.OpenPoup();
            }
            else
            {
                popupMaxPistas.OpenPoup();
            }
            DoNextPista();
            panelAnswers.PistaPenalty();
        }
            else
        if (numPistas == numMaxPistas){

            player.PlayAudioHud(player.warning);
            if (panelAnswers.s2enS1)
            {
                popupMaxPistasS1.OpenPoup();
            }
            else
            {
                popupMaxPistas.OpenPoup();
            }
            DoNextPista();
            panelAnswers.PistaPenalty();
        }else
        {
            // Below the maximum no popup or penalty applies.
            player.PlayAudioHud(player.clickActionPeq);
            DoNextPista();
        }

        UpdateMorePistas();
    }
}
