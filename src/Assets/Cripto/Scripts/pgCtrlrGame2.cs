/*
 * Drives the summary panel of this partial MonoBehaviour and the solver-consistency switch.
 * Coroutines open and close the summary panel and its menu. Four flags, fd and f0 to f2, act as
 * filters and can be backed up and restored. ListSymbs builds two scrolled item lists, trues and
 * falses, from the index lists ptrsTrues and ptrsFalse into lsSymbs, and records each item's top
 * and bottom in parallel arrays. Every caller shown runs PreparePanelResumenMenu before ListSymbs,
 * and ResizeListSymbs, the visibility check and the scroll helpers all work on the items ListSymbs
 * created, matching child index to list position.
 */
using CriptoFrontEnd;
using System.Collections;
using System.Collections.Generic;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;

public partial class PgCtrlrGame2 : MonoBehaviour
{
    /// <summary>
    /// Switches to summary mode and hides the annotation clue scroll view and menu. Filters are
    /// cleared before the menu is prepared, so the menu reflects no active filter. The lists are
    /// rebuilt before the panel animates in. The highlighters are turned off and the click sound
    /// plays only after the fill-in animation has finished.
    /// </summary>
    public IEnumerator WaitActivaResumen()
    {
        solverOn = false;
        resumenOn = true;
        imMenuARS_Resum.gameObject.SetActive(true);
        imMenuARS_Solver.gameObject.SetActive(false);
        imMenuARS_Anot.gameObject.SetActive(false);
        scrollViewRect.gameObject.SetActive(false);
        rtPanelAnotMenu.gameObject.SetActive(false);
        UpdateSizePanelsResumen();
        ResetResumenFiltros();
        PreparePanelResumenMenu();
        // The menu is prepared but left inactive, because WaitMenuResumen only animates it in when
        // it is not already active in the hierarchy.
        rtPanelResumentMenu.gameObject.SetActive(false);
        ListSymbs();
        yield return StartCoroutine(DoFillInPanel(rtPanelResumen, timeAnim));
        ActivaDestacadoresNextAnswer(false);
        player.PlayAudioHud(player.click);
    }

    /// <summary>
    /// Leaves solver mode for the summary: it turns annotations on, hides both solver panels and
    /// then runs WaitActivaResumen as a nested coroutine. That coroutine sets solverOn, resumenOn
    /// and the three menu icons again.
    /// </summary>
    public IEnumerator WaitGotoResumenFromSolver()
    {
        anotationsOn = true;
        resumenOn = true;
        solverOn = false;

        imMenuARS_Resum.gameObject.SetActive(true);
        imMenuARS_Solver.gameObject.SetActive(false);
        imMenuARS_Anot.gameObject.SetActive(false);

        imAnotOn.enabled = false;
        showCluesText = true;

        rtPanelSolverActivate.gameObject.SetActive(false);
        rtPanelSolverMenu.gameObject.SetActive(false);

        yield return WaitActivaResumen();
    }

    /// <summary>
    /// Opening or closing is skipped when the menu is already in the requested state, so repeated
    /// calls cause no second animation. The click sound still plays on every call. Pass prepareMenu
    /// false to reuse the menu's current content.
    /// </summary>
    public IEnumerator WaitMenuResumen(bool show, bool prepareMenu = true)
    {
        if (show)
        {
            if (!rtPanelResumentMenu.gameObject.activeInHierarchy)
            {
                if (prepareMenu)
                {
                    PreparePanelResumenMenu();
                }
                yield return StartCoroutine(DoFillInPanel(rtPanelResumentMenu, timeAnim));
            }
        }
        else
        {
            if (rtPanelResumentMenu.gameObject.activeInHierarchy)
            {
                yield return StartCoroutine(DoFillOutPanel(rtPanelResumentMenu, timeAnimOff));
            }
        }
        player.PlayAudioHud(player.click);
    }

    /// <summary>
    /// Returns from the summary to the annotation view. The clue scroll view is reactivated before
    /// RecalcPosPistas so the positions are computed with it active.
    /// </summary>
    public IEnumerator WaitDesActivaResumen()
    {
        resumenOn = false;
        imMenuARS_Resum.gameObject.SetActive(false);
        imMenuARS_Solver.gameObject.SetActive(false);
        imMenuARS_Anot.gameObject.SetActive(true);
        rtPanelResumentMenu.gameObject.SetActive(false);

        scrollViewRect.gameObject.SetActive(true);
        RecalcPosPistas();
        // Not yielded: the summary panel's fill-out runs alongside the annotation menu's fill-in
        // below, and only the fill-in is awaited.
        StartCoroutine(DoFillOutPanel(rtPanelResumen, timeAnim));

        PreparePanelAnotMenu();

        yield return StartCoroutine(DoFillInPanel(rtPanelAnotMenu, timeAnim));

        player.PlayAudioHud(player.click);
    }

    //=============================================

    private void ResetResumenFiltros()
    {
        // fd is independent of f0 to f2. Clearing all four means no filter is set.
        fd = false;
        f0 = false;
        f1 = false;
        f2 = false;
    }

    private void CopyResumenFiltros()
    {
        // Saves the four filter flags into backup fields, which RestoreResumenFiltros later writes
        // back.
        fd_bak = fd;
        f0_bak = f0;
        f1_bak = f1;
        f2_bak = f2;
    }

    private void RestoreResumenFiltros()
    {
        fd = fd_bak;
        f0 = f0_bak;
        f1 = f1_bak;
        f2 = f2_bak;
    }

    private void SetResumenFiltros(int filtro)
    {
        // Only sets a flag and never clears another one, so unlike SwitchResumenFiltros it can
        // leave several of f0 to f2 on. For example, with f1 on, SetResumenFiltros(0) leaves both
        // f0 and f1 true. Values other than -1, 0, 1 and 2 change nothing.
        if (filtro == -1) fd = true;
        else if (filtro == 0) f0 = true;
        else if (filtro == 1) f1 = true;
        else if (filtro == 2) f2 = true;
    }

    public void SwitchResumenFiltros(int filtro)
    {
        // -1 toggles fd on its own. Turning on one of f0 to f2 turns the other two off, and
        // turning it off leaves all three off. For example, with f1 on, SwitchResumenFiltros(2)
        // gives f2 true and f0 and f1 false, and calling it again with 2 leaves all three false.
        if (filtro == -1) fd = !fd;
        else if (filtro == 0)
        {
            f0 = !f0;
            if (f0) f1 = f2 = false;
        }
        else if (filtro == 1)
        {
            f1 = !f1;
            if (f1) f0 = f2 = false;
        }
        else if (filtro == 2)
        {
            f2 = !f2;
            if (f2) f0 = f1 = false;
        }

        // After any filter change, the menu and both lists are rebuilt, the two scroll counters
        // are incremented, and the highlighters are turned off.
        PreparePanelResumenMenu();
        ListSymbs();
        lastScrollPosFalses++;
        lastScrollPosTrues++;
        ActivaDestacadoresNextAnswer(false);
        player.PlayAudioHud(player.click);
    }

    public void CancelFiltros()
    {
        // Clears all four filters and then rebuilds the menu and lists in the same order as
        // SwitchResumenFiltros.
        ResetResumenFiltros();
        PreparePanelResumenMenu();
        ListSymbs();
        lastScrollPosFalses++;
        lastScrollPosTrues++;
        ActivaDestacadoresNextAnswer(false);
        player.PlayAudioHud(player.click);
    }

    // RESUMEN -----------------------------------------------------

    private void PreparePanelResumenMenu()
    {
        // The menu text, buttons and answers are checked right after PrepListasSymbsTF.
        PrepListasSymbsTF();
        ChkTxtsResumenViews();
        ChkButsResumenMenu();
        ChkAnswersInMenus(false);
    }

    private bool SymIsInResumenFiltro(int ixSymb)
    {
        // Returns true when the index is out of range, and also whenever lsSymbs is null, since n
        // is then 0. Otherwise it returns true only when SymbToIxTrue gives a non-negative index.
        // The filter flags are not read.
        int n = lsSymbs != null ? lsSymbs.Count : 0;
        if (ixSymb < 0 || ixSymb >= n) return true;
        int ixTru = SymbToIxTrue(ixSymb);
        if (ixTru >= 0) return true;
        return false;
    }

    private bool ChkSymInResumenFiltro(int ixSymb, bool resetAll = false)
    {
        // Has the same early true returns as SymIsInResumenFiltro. A false result means the
        // filters were rewritten, either cleared when resetAll is set or derived from the symbol.
        int n = lsSymbs != null ? lsSymbs.Count : 0;
        if (ixSymb < 0 || ixSymb >= n) return true;
        int ixTru = SymbToIxTrue(ixSymb);
        if (ixTru >= 0) return true;
        if (resetAll)
        {
            ResetResumenFiltros();
            return false;
        }
        AnotatSymb anots = lsSymbs[ixSymb];
        int marcaVar = anots.duplaVar;
        // Sets the filters from the symbol's duplaVar. For duplaVar 1 this gives fd and f1 true
        // and f0 and f2 false. For -1 all four are false. For 3, fd is true and none of f0 to f2
        // is.
        fd = (marcaVar >= 0);
        f0 = (marcaVar == 0);
        f1 = (marcaVar == 1);
        f2 = (marcaVar == 2);
        return false;
    }

    private IEnumerator WaitResumenFiltro()
    {
        // Does the same rebuild as SwitchResumenFiltros, but waits for the highlighters to be
        // turned on before the click sound plays.
        PreparePanelResumenMenu();
        ListSymbs();
        lastScrollPosFalses++;
        lastScrollPosTrues++;
        yield return StartCoroutine(WaitActivaDestacadoresNextAnswer(true));
        player.PlayAudioHud(player.click);
    }

    private void ListSymbs()
    {
        // borraDeveras is fixed at false, so the Destroy branch runs. Unity's Destroy removes
        // objects at the end of the frame, so until then the old items still count in childCount
        // and come before the new ones in child order.
        bool borraDeveras = false;
        int hijos = rtResumenFalsesContent.childCount;
        // Children are removed from the last index downwards in both contents.
        for (int ii = hijos - 1; ii >= 0; ii--)
        {
            if (borraDeveras)
            {
                DestroyImmediate(rtResumenFalsesContent.GetChild(ii).gameObject);
            }
            else
            {
                Destroy(rtResumenFalsesContent.GetChild(ii).gameObject);
            }
        }
        hijos = rtResumenTruesContent.childCount;
        for (int ii = hijos - 1; ii >= 0; ii--)
        {
            if (borraDeveras)
            {
                DestroyImmediate(rtResumenTruesContent.GetChild(ii).gameObject);
            }
            else
            {
                Destroy(rtResumenTruesContent.GetChild(ii).gameObject);
            }
        }
        Debug.Log("ListSymbs >> clean trues");

        int n = ptrsTrues != null ? ptrsTrues.Count : 0;
        goSymbsTrues = new GameObject[n];
        posSymbTruesUp = new float[n];
        posSymbTruesDn = new float[n];
        // Items are stacked downwards from -marginListaPistas, and the final offset, negated,
        // becomes the content height. For example, with a margin of 10, two items 50 high, a
        // separator of 5 and zoom 1, the offset goes -10, -65, -120 and the content height becomes
        // 120.
        float posOffY = -marginListaPistas;
        for (int ii = 0; ii < n; ii++)
        {
            // DoSymb reads rtContent.rect.height for its visibility test, and inside this loop
            // that is still the height from before the new sizeDelta is set below.
            posOffY = DoSymb(true, ii, posOffY);
        }
        rtResumenTruesContent.sizeDelta = new Vector2(rtResumenTruesContent.sizeDelta.x, -posOffY);

        n = ptrsFalse != null ? ptrsFalse.Count : 0;
        goSymbsFalses = new GameObject[n];
        posSymbFalsesUp = new float[n];
        posSymbFalsesDn = new float[n];
        posOffY = -marginListaPistas;
        for (int ii = 0; ii < n; ii++)
        {
            posOffY = DoSymb(false, ii, posOffY);
        }
        rtResumenFalsesContent.sizeDelta = new Vector2(rtResumenFalsesContent.sizeDelta.x, -posOffY);

        // The counters are incremented after both lists are rebuilt.
        lastScrollPosFalses++;
        lastScrollPosTrues++;
    }

    /// <summary>
    /// Creates one list item for position ii of the trues or falses list at top offset posY. It
    /// records the item's top and bottom in the matching arrays and returns the top offset for the
    /// next item.
    /// </summary>
    private float DoSymb(bool isSymbTrue, int ii, float posY)
    {
        List<int> ptrList = isSymbTrue ? ptrsTrues : ptrsFalse;
        RectTransform rtContent = isSymbTrue ? rtResumenTruesContent : rtResumenFalsesContent;
        RectTransform rtViewPort = isSymbTrue ? rtResumenTruesViewPort : rtResumenFalsesViewPort;
        Transform ownerTranform = rtContent.transform;
        ScrollRect sr = isSymbTrue ? scrlResumenTrues : scrlResumenFalses;
        GameObject[] a_goSymbs = isSymbTrue ? goSymbsTrues : goSymbsFalses;
        float[] a_posUp = isSymbTrue ? posSymbTruesUp : posSymbFalsesUp;
        float[] a_posDn = isSymbTrue ? posSymbTruesDn : posSymbFalsesDn;

        Vector3 vec1 = new Vector3(1.0f, 1.0f, 1.0f);
        // The item is parented with worldPositionStays false, so its local position, rotation and
        // scale are set relative to the content.
        RectTransform panelItemRect = Instantiate(fondoListaItemSymbs);
        panelItemRect.transform.SetParent(ownerTranform, false);
        panelItemRect.transform.localPosition = Vector3.zero;
        panelItemRect.transform.localEulerAngles = Vector3.zero;
        panelItemRect.anchoredPosition = new Vector2(0.0f, posY);
        panelItemRect.localScale = vec1;

        float contentHeight = rtContent.rect.height;
        float viewportHeight = rtViewPort.rect.height;
        // Visible band in content coordinates, where y runs from 0 at the top down to minus the
        // content height. With content 1000, viewport 300 and normalizedPosition.y 1, the band is
        // -300 to 0, the top. At 0 it is -1000 to -700, the bottom.
        float lowerVisible = (contentHeight - viewportHeight) * sr.normalizedPosition.y - contentHeight;
        float upperVisible = lowerVisible + viewportHeight;

        a_goSymbs[ii] = panelItemRect.gameObject;

        a_posUp[ii] = posY;
        Transform panChild = panelItemRect.transform;
        int ixProp = ptrList[ii];
        AnotatSymb anotProp = lsSymbs[ixProp];
        int idPista = anotProp.ixProp;
        InfSim[] anotSimbs = anotProp.isims;
        int anotPista = anotProp.anotacion;

        // Uses the y component of the base size, the clue height, scaled by zoomX.
        float szPistX = pistasBaseSizes[idPista].y * zoomX;

        // Height is the scaled clue height plus the scaled top and bottom margins. Width is
        // fondoListaItemSymbMarginHor, without zoom.
        panelItemRect.sizeDelta = new Vector2(fondoListaItemSymbMarginHor,
            szPistX + (marginPanelPistaTop + marginPanelPistaBot) * zoomX);

        Vector3 vec0 = new Vector3(zoomX, zoomX, zoomX);
        float szYSr = panelItemRect.rect.height * 0.5f;
        float szXSr = panelItemRect.rect.width * 0.5f;

        RectTransform rtPC1 = Instantiate(pistasBaseResumen[idPista]);
        rtPC1.transform.SetParent(panChild);
        rtPC1.transform.localPosition = Vector3.zero;
        rtPC1.transform.localEulerAngles = Vector3.zero;
        // Centres the scaled clue horizontally within the item and places it half the item height
        // down.
        rtPC1.anchoredPosition = new Vector2(szXSr - rtPC1.rect.width * 0.5f * zoomX, -szYSr);
        rtPC1.localScale = vec0;

        SymbCtrlr symParts = rtPC1.transform.GetComponent<SymbCtrlr>();
        // Needs isims, and the clue's children each with an Image in its first child, for at least
        // pistasNumFrames[idPista] frames.
        for (int f = 0; f < pistasNumFrames[idPista]; f++)
        {
            InfSim anotSim = anotSimbs[f];
            SetSimbolo(rtPC1.transform.GetChild(f).GetChild(0).GetComponent<Image>(), anotSim.idVar, anotSim.idValorPpal, anotSim.idValorSec);
            // A frame's background shows when either the main value or the secondary value is
            // non-negative.
            bool conSimb = anotSim.idValorPpal >= 0 ? true : (anotSim.idValorSec < 0 ? false : true);
            rtPC1.transform.GetChild(f).GetComponent<Image>().enabled = conSimb;
            if (symParts != null)
            {
                // The same index and annotation colour are applied on every frame iteration.
                symParts.ixLsSymbs = ixProp;
                symParts.ResaltaMarcos(ColorFromMarca(anotPista));
            }
        }

        // Next top is this top minus the item height and the scaled separator. For example, top
        // -10, height 60, separator 4 and zoom 1.5 give -76.
        posY -= panelItemRect.sizeDelta.y + sepVerListaPistas * zoomX;
        a_posDn[ii] = posY;
        bool visible = true;
        if (a_goSymbs != null && a_goSymbs.Length > ii
            && a_goSymbs[ii] != null)
        {
            // An item is hidden only when it lies wholly below or wholly above the visible band,
            // so any overlap keeps it active.
            if (a_posUp[ii] < lowerVisible) visible = false;
            if (a_posDn[ii] > upperVisible) visible = false;
            a_goSymbs[ii].SetActive(visible);
            // The item whose lsSymbs index equals IxlSymbToSelect gets the highlight colour, and
            // every other item gets the normal colour.
            if (IxlSymbToSelect >= 0 && ptrList[ii] == IxlSymbToSelect)
            {
                a_goSymbs[ii].GetComponent<Image>().color = colorFondoResumenResal;
            }
            else
            {
                a_goSymbs[ii].GetComponent<Image>().color = colorFondoResumenNorm;
            }
        }
        return posY;
    }

    /// <summary>
    /// Searches only the trues list. It returns null for a symbol that is only in the falses list,
    /// not listed, or whose item is missing.
    /// </summary>
    private RectTransform SymbResumenToRt(int ixSymb)
    {
        int n = ptrsTrues != null ? ptrsTrues.Count : 0;
        for (int ii = 0; ii < n; ii++)
        {
            if (goSymbsTrues != null && goSymbsTrues.Length > ii
                && goSymbsTrues[ii] != null
                && ptrsTrues[ii] == ixSymb)
            {
                return goSymbsTrues[ii].GetComponent<RectTransform>();
            }
        }
        return null;
    }

    /// <summary>
    /// Recolours the items of both lists for the current IxlSymbToSelect without rebuilding them,
    /// using the same rule as DoSymb.
    /// </summary>
    private void ChkSymbResumenSelecc()
    {
        int n = ptrsTrues != null ? ptrsTrues.Count : 0;
        for (int ii = 0; ii < n; ii++)
        {
            if (goSymbsTrues != null && goSymbsTrues.Length > ii
                && goSymbsTrues[ii] != null)
            {
                if (IxlSymbToSelect >= 0 && ptrsTrues[ii] == IxlSymbToSelect)
                {
                    goSymbsTrues[ii].GetComponent<Image>().color = colorFondoResumenResal;
                }
                else
                {
                    goSymbsTrues[ii].GetComponent<Image>().color = colorFondoResumenNorm;
                }
            }
        }
        n = ptrsFalse != null ? ptrsFalse.Count : 0;
        for (int ii = 0; ii < n; ii++)
        {
            if (goSymbsFalses != null && goSymbsFalses.Length > ii
                && goSymbsFalses[ii] != null)
            {
                if (IxlSymbToSelect >= 0 && ptrsFalse[ii] == IxlSymbToSelect)
                {
                    goSymbsFalses[ii].GetComponent<Image>().color = colorFondoResumenResal;
                }
                else
                {
                    goSymbsFalses[ii].GetComponent<Image>().color = colorFondoResumenNorm;
                }
            }
        }
    }

    /// <summary>
    /// Re-lays out the existing items, for example after zoomX changes, without creating new ones.
    /// The position arrays are reallocated, and ReSizeSymb takes child ii of each content as item
    /// ii.
    /// </summary>
    public void ResizeListSymbs()
    {
        int n = ptrsTrues != null ? ptrsTrues.Count : 0;
        goSymbsTrues = new GameObject[n];
        posSymbTruesUp = new float[n];
        posSymbTruesDn = new float[n];
        float posOffY = -marginListaPistas;
        for (int ii = 0; ii < n; ii++)
        {
            posOffY = ReSizeSymb(true, ii, posOffY);
        }
        rtResumenTruesContent.sizeDelta = new Vector2(rtResumenTruesContent.sizeDelta.x, -posOffY);

        n = ptrsFalse != null ? ptrsFalse.Count : 0;
        goSymbsFalses = new GameObject[n];
        posSymbFalsesUp = new float[n];
        posSymbFalsesDn = new float[n];
        posOffY = -marginListaPistas;
        for (int ii = 0; ii < n; ii++)
        {
            posOffY = ReSizeSymb(false, ii, posOffY);
        }
        rtResumenFalsesContent.sizeDelta = new Vector2(rtResumenFalsesContent.sizeDelta.x, -posOffY);

        lastScrollPosFalses++;
        lastScrollPosTrues++;
    }

    private float ReSizeSymb(bool isSymbTrue, int ii, float posY)
    {
        List<int> ptrList = isSymbTrue ? ptrsTrues : ptrsFalse;
        RectTransform rtContent = isSymbTrue ? rtResumenTruesContent : rtResumenFalsesContent;
        RectTransform rtViewPort = isSymbTrue ? rtResumenTruesViewPort : rtResumenFalsesViewPort;
        Transform ownerTranform = rtContent.transform;
        ScrollRect sr = isSymbTrue ? scrlResumenTrues : scrlResumenFalses;
        GameObject[] a_goSymbs = isSymbTrue ? goSymbsTrues : goSymbsFalses;
        float[] a_posUp = isSymbTrue ? posSymbTruesUp : posSymbFalsesUp;
        float[] a_posDn = isSymbTrue ? posSymbTruesDn : posSymbFalsesDn;

        // Relies on the content's children being in the same order and count as the pointer list.
        RectTransform panelItemRect = ownerTranform.GetChild(ii).GetComponent<RectTransform>();
        panelItemRect.anchoredPosition = new Vector2(0.0f, posY);
        float contentHeight = rtContent.rect.height;
        float viewportHeight = rtViewPort.rect.height;
        float lowerVisible = (contentHeight - viewportHeight) * sr.normalizedPosition.y - contentHeight;
        float upperVisible = lowerVisible + viewportHeight;

        a_goSymbs[ii] = panelItemRect.gameObject;

        a_posUp[ii] = posY;
        Transform panChild = panelItemRect.transform;
        // Looks up the clue type through the pointer list to size the item the same way DoSymb
        // does.
        int ixProp = lsSymbs[ptrList[ii]].ixProp;

        float szPistX = pistasBaseSizes[ixProp].y * zoomX;

        panelItemRect.sizeDelta = new Vector2(fondoListaItemSymbMarginHor,
            szPistX + (marginPanelPistaTop + marginPanelPistaBot) * zoomX);

        Vector3 vec0 = new Vector3(zoomX, zoomX, zoomX);
        float szYSr = panelItemRect.rect.height * 0.5f;
        float szXSr = panelItemRect.rect.width * 0.5f;

        // The clue instance is the item's first child, as DoSymb added it.
        RectTransform rtPC1 = panChild.GetChild(0).GetComponent<RectTransform>();
        rtPC1.anchoredPosition = new Vector2(szXSr - rtPC1.rect.width * 0.5f * zoomX, -szYSr);
        rtPC1.localScale = vec0;

        posY -= panelItemRect.sizeDelta.y + sepVerListaPistas * zoomX;
        a_posDn[ii] = posY;
        bool visible = true;
        if (a_goSymbs != null && a_goSymbs.Length > ii
            && a_goSymbs[ii] != null)
        {
            if (a_posUp[ii] < lowerVisible) visible = false;
            if (a_posDn[ii] > upperVisible) visible = false;
            a_goSymbs[ii].SetActive(visible);
        }
        return posY;
    }

    /// <summary>
    /// Reports whether the item for lsSymbs index ixSymb overlaps the visible band. It reads the
    /// item's current anchored position and size rather than the stored arrays. It returns false
    /// when the list is empty, the symbol is not listed, or the matching child does not exist.
    /// </summary>
    private bool ChkSymbEsVisible(int ixSymb, bool isSymbTrue)
    {
        List<int> ptrList = isSymbTrue ? ptrsTrues : ptrsFalse;
        ScrollRect sr = isSymbTrue ? scrlResumenTrues : scrlResumenFalses;
        RectTransform rtContent = isSymbTrue ? rtResumenTruesContent : rtResumenFalsesContent;
        RectTransform rtViewPort = isSymbTrue ? rtResumenTruesViewPort : rtResumenFalsesViewPort;
        int lim = ptrList != null ? ptrList.Count : 0;
        if (lim == 0) return false;
        int qIx = -1;
        for (int ii = 0; ii < lim; ii++)
        {
            if (ptrList[ii] != ixSymb) continue;
            qIx = ii;
            // Setting ii past lim ends the loop, so the first match wins.
            ii = lim + 1;// break
        }
        lim = rtContent.transform.childCount;
        if (qIx < 0 || qIx >= lim) return false;

        float contentHeight = rtContent.rect.height;
        float viewportHeight = rtViewPort.rect.height;
        float scroll_inferior = (contentHeight - viewportHeight) * sr.normalizedPosition.y - contentHeight;
        float scroll_superior = scroll_inferior + viewportHeight;
        RectTransform pistaActualRect = rtContent.transform.GetChild(qIx).GetComponent<RectTransform>();
        float posUp = pistaActualRect.anchoredPosition.y;
        float posDn = posUp - pistaActualRect.sizeDelta.y - sepVerListaPistas * zoomX;
        bool esVisible = true;
        if (posUp < scroll_inferior)
        {
            esVisible = false;
        }
        if (posDn > scroll_superior)
        {
            esVisible = false;
        }
        return esVisible;
    }

    /// <summary>
    /// Starts a scroll of the chosen list so that the item for ixSymb is fully visible. Unlike
    /// ChkSymbEsVisible, a partly visible item counts as not visible here.
    /// </summary>
    private void ScrollToSymb(int ixSymb, bool isSymbTrue)
    {
        List<int> ptrList = isSymbTrue ? ptrsTrues : ptrsFalse;
        ScrollRect sr = isSymbTrue ? scrlResumenTrues : scrlResumenFalses;
        RectTransform rtContent = isSymbTrue ? rtResumenTruesContent : rtResumenFalsesContent;
        RectTransform rtViewPort = isSymbTrue ? rtResumenTruesViewPort : rtResumenFalsesViewPort;
        int lim = ptrList != null ? ptrList.Count : 0;
        int qIx = -1;
        for (int ii = 0; ii < lim; ii++)
        {
            if (ptrList[ii] != ixSymb) continue;
            qIx = ii;
            ii = lim + 1;// break
        }
        if (qIx >= 0 && qIx < lim)
        {
            lim = rtContent.transform.childCount;
            float contentHeight = rtContent.rect.height;
            float viewportHeight = rtViewPort.rect.height;
            float scroll_inferior = (contentHeight - viewportHeight) * sr.normalizedPosition.y - contentHeight;
            float scroll_superior = scroll_inferior + viewportHeight;
            RectTransform pistaActualRect = rtContent.transform.GetChild(qIx).GetComponent<RectTransform>();
            float posUp = pistaActualRect.anchoredPosition.y;
            float posDn = posUp - pistaActualRect.sizeDelta.y - sepVerListaPistas * zoomX;
            bool esVisible = true;
            if (posUp < scroll_inferior)
            {
                esVisible = false;
            }
            if (posDn > scroll_superior)
            {
                esVisible = false;
            }
            if (esVisible)
            {
                bool parcVisible = false;
                if (posUp > scroll_superior)
                {
                    parcVisible = true;
                }
                if (posDn < scroll_inferior)
                {
                    parcVisible = true;
                }
                if (parcVisible)
                {
                    Debug.Log("parcialmente visible");
                }
                if (parcVisible)
                {
                    esVisible = false;
                }
            }
            if (!esVisible)
            {
                // The margin is 30% of the item height, so the item lands that far inside the edge
                // it came from.
                float scroll_margin = pistaActualRect.sizeDelta.y * 0.3f;
                float desiredLowerBound = 0.0f;
                float normalizedDesired = 0.0f;
                if (posUp > scroll_superior)
                {
                    // Inverts the band formula: with lower = (C − V)·n − C, n = (lower + C)/(C −
                    // V). For example, C 1000, V 300, item top −100 and height 50 give a margin of
                    // 15, lower = −385, and n = 615/700 ≈ 0.879.
                    desiredLowerBound = posUp - viewportHeight + scroll_margin;
                    normalizedDesired = (desiredLowerBound + contentHeight) / (contentHeight - viewportHeight);
                }
                else if (posDn < scroll_inferior)
                {
                    desiredLowerBound = posDn - scroll_margin;
                    normalizedDesired = (desiredLowerBound + contentHeight) / (contentHeight - viewportHeight);
                }
                // Stops any scroll still running, so only the coroutine stored in corutScrollSymbs
                // animates the lists.
                if (corutScrollSymbs != null)
                {
                    StopCoroutine(corutScrollSymbs);
                }
                corutScrollSymbs = StartCoroutine(DoScrollLsSymbs(isSymbTrue, normalizedDesired));
            }
        }
    }

    /// <summary>
    /// Computes the same target as ScrollToSymb, but the caller can wait until the scroll finishes.
    /// It ends at once if the symbol is not listed or is already fully visible.
    /// </summary>
    private IEnumerator WaitScrollToSymb(int ixSymb, bool isSymbTrue)
    {
        List<int> ptrLsSymbs = isSymbTrue ? ptrsTrues : ptrsFalse;
        ScrollRect scroll = isSymbTrue ? scrlResumenTrues : scrlResumenFalses;
        RectTransform rtContent = isSymbTrue ? rtResumenTruesContent : rtResumenFalsesContent;
        RectTransform rtViewPort = isSymbTrue ? rtResumenTruesViewPort : rtResumenFalsesViewPort;
        int ll = ptrLsSymbs != null ? ptrLsSymbs.Count : 0;
        int qIx = -1;
        for (int ii = 0; ii < ll; ii++)
        {
            if (ptrLsSymbs[ii] != ixSymb) continue;
            qIx = ii;
            ii = ll + 1;// break
        }
        if (qIx >= 0 && qIx < ll)
        {
            ll = rtContent.transform.childCount;
            float contentHeight = rtContent.rect.height;
            float viewportHeight = rtViewPort.rect.height;
            float lowerVisible = (contentHeight - viewportHeight) * scroll.normalizedPosition.y - contentHeight;
            float upperVisible = lowerVisible + viewportHeight;
            RectTransform pistaActualRect = rtContent.transform.GetChild(qIx).GetComponent<RectTransform>();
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
                bool parcVisible = false;
                if (posUp > upperVisible)
                {
                    parcVisible = true;
                }
                if (posDn < lowerVisible)
                {
                    parcVisible = true;
                }
                if (parcVisible)
                {
                    Debug.Log("parcialmente visible");
                }
                if (parcVisible)
                {
                    esVisible = false;
                }
            }
            if (!esVisible)
            {
                float scroll_margin = pistaActualRect.sizeDelta.y * 0.3f;
                float desiredLowerBound = 0.0f;
                float normalizedDesired = 0.0f;
                if (posUp > upperVisible)
                {
                    desiredLowerBound = posUp - viewportHeight + scroll_margin;
                    normalizedDesired = (desiredLowerBound + contentHeight) / (contentHeight - viewportHeight);
                }
                else if (posDn < lowerVisible)
                {
                    desiredLowerBound = posDn - scroll_margin;
                    normalizedDesired = (desiredLowerBound + contentHeight) / (contentHeight - viewportHeight);
                }
                if (corutScrollSymbs != null)
                {
                    StopCoroutine(corutScrollSymbs);
                }
                // Keeps the coroutine in corutScrollSymbs so a later scroll can stop it, then
                // waits for it to complete.
                yield return corutScrollSymbs = StartCoroutine(DoScrollLsSymbs(isSymbTrue, normalizedDesired));
            }
        }
    }

    // solver

    public void ActivaSolverConsistencia()
    {
        // Activation is one-shot: once on, further calls only play the refusal sound.
        if (solverConsistActivado)
        {
            player.PlayAudioHud(player.queNo);
        }
        else
        {
            solverConsistActivado = true;
            imSolverConsistOn.enabled = true;
            ResetPistas();
            // Points are deducted only when game criteria exist and the game is unanswered. The
            // cost is five times the per-click cost, so a per-click cost of 10 gives a change of
            // −50.
            if (panelAnswers.critGame != null && !panelAnswers.gameAnswered)
            {
                player.SetPuntuacionDeltaGameActual(-panelAnswers.critGame.puntosXClickAnswer * 5);
            }
            player.PlayAudioHud(player.clickAction);
        }
    }
}
