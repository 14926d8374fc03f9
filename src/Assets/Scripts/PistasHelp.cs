/*
 * Shows a hint panel for a clicked hint button and lets repeated clicks page through up to three
 * texts: a definition, a first deduction and a second deduction. Open maps the button's tipoPista,
 * pistaTf and numPistas to indices into per-language string tables, and modoActual records which
 * page is showing. Panel scale, text swap, button highlight and an auto-close timer each run as a
 * coroutine whose handle is kept in a field. ResetCorutinas stops every one of them before a new
 * transition, and ResetPista clears the current hint state. All timing reads
 * Time.realtimeSinceStartup, so the animations run even when timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PistasHelp : MonoBehaviour
{
    public naveCtrlr player;
    /// <summary>
    /// Language index used only by the editor loaders LeeTxtsEn and LoadLangFromDisk; the displayed
    /// text uses player.ixLangActual instead.
    /// </summary>
    public int xIxLang = 4;
    /// <summary>
    /// Page currently shown: 1 definition, 2 first deduction, 3 second deduction; ResetPista sets
    /// it back to 0.
    /// </summary>
    public int modoActual; //0=off, 1=modo1, 2=modo2
    public RectTransform rtPanel;
    Coroutine coPanelOpenm;
    Coroutine coPanelClose;

    public Image imFondo;
    public Text txOrden;
    public Text txPista;

    public RectTransform rtScrollBar;
    public RectTransform rtHandle;
    /// <summary>
    /// Scrollbar handle Y positions; SetScrollHandle also uses 0 for the middle page when there are
    /// three pages.
    /// </summary>
    public float handleModo1Y = 40; //in pixeles
    public float handleModo2Y = 40; //in pixeles

    /// <summary>
    /// posH/sizeH are the landscape layout and posV/sizeV the portrait one, applied by
    /// OnOrientationChange.
    /// </summary>
    public Vector2 posH;
    public Vector2 sizeH;
    public Vector2 posV;
    public Vector2 sizeV;

    /// <summary>
    /// The button currently shown; orden is -1 when nothing is shown. ResetPista clears orden but
    /// leaves pista set, so Open's same-button test fails after a reset.
    /// </summary>
    public BtHelpPista pista;
    public RectTransform rtPista;
    public Image imPista;
    public int orden = -1;
    /// <summary>
    /// Seconds before auto-close: timeToShowPag1 for page 1, timeToShowPag2s for pages 2 and 3,
    /// chosen when DoTimmer starts.
    /// </summary>
    public float timeToShowPag1 = 2;
    public float timeToShowPag2s = 3;

    Coroutine coTimmer;
    Coroutine coTextAnim;

    public Color colorFondoPanel = Color.black;
    public Color colorFondoPistaNormal = Color.blue;
    public Color colorFondoPistaResaltada = Color.black;
    /// <summary>
    /// Colour the button background fades back to; copied from the button on show and reset to
    /// colorFondoPistaNormal by ResetPista.
    /// </summary>
    public Color rtColorOrig;
    public Color colorTxDef = Color.white;
    public Color colorTxDdcts = Color.white;

    /// <summary>
    /// Text indices for the three pages; -1 means the hint has no text of that kind, which also
    /// lowers the page count.
    /// </summary>
    public int ixDefs = -1;
    public int ixDdcts = -1;
    public int ixDdcts2 = -1;
    /// <summary>
    /// Tables are indexed as [language].arrayStrings[text index] and read by TxtDicc.
    /// </summary>
    public ArrayStrings[] stxDefs;
    public ArrayStrings[] stxDedt;
    public ArrayStrings[] stxDedt2;

    [Space(20)]
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.Linear(1, 1, 0, 0);
    public AnimationCurve acTxOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acTxClose = AnimationCurve.Linear(1, 1, 0, 0);
    public float timeAnimOpen = 0.3f;
    public float timeAnimacCLose = 0.2f;

    Coroutine coFondoPistaResalta;
    Coroutine coFondoPistaNormal;
    public float timeAnimPistaResalta = 0.3f;
    public float timeAnimPistaNormal = 0.2f;
    public float timeAnimTxt = 0.2f;

    /// <summary>
    /// A portrait screen, or an expanded horizontal panel, uses the portrait layout. Otherwise the
    /// panel shifts right by a quarter of the background width, e.g. width 1200 gives dx 300 and x
    /// = posH.x + 300.
    /// </summary>
    public void OnOrientationChange()
    {
        if (player.isVertical || player.IsPanelActivoHorExp())
        {
            rtPanel.anchoredPosition = new Vector2(posV.x, posV.y);
            rtPanel.sizeDelta = sizeV;
        }
        else
        {
            float dx = player.rtOversCanFondoApp.rect.width * 0.25f;
            rtPanel.anchoredPosition = new Vector2(posH.x + dx, posH.y);
            rtPanel.sizeDelta = sizeH;
        }
    }

    public void Open(BtHelpPista bthToShow)
    {
        // Layout is applied before the null check, so even a null button repositions the panel.
        OnOrientationChange();

        if (bthToShow == null)
            return;

        //.. si el panel esta abierto ...
        if (rtPanel.gameObject.activeInHierarchy)
        { //ya estaba abierto el panel
            //... y el boton de abrir el panel es el mismo...
            if (bthToShow.orden == orden && bthToShow == pista)
            {
                //...muestra la siguiente pista...
                ResetCorutinas();

                // Indices are recomputed from the button on every click.
                ixDefs = TipoPistaToIxTxtDefs(bthToShow.tipoPista, bthToShow.pistaTf, bthToShow.numPistas);
                ixDdcts = TipoPistaToIxTxtDeduct(bthToShow.tipoPista, bthToShow.pistaTf, bthToShow.numPistas);
                ixDdcts2 = TipoPistaToIxTxtDeduct2(bthToShow.tipoPista, bthToShow.pistaTf, bthToShow.numPistas);

                //sino hay defs no seguimos
                if (ixDefs < 0)
                {
                    player.PlayAudioHud(player.queNo);
                    modoActual = 0;
                    return;
                }

                //...creamos el contador de estados de ayuda...
                int maxmodo = ixDefs < 0 ? 0 : 1;
                if (ixDdcts >= 0)
                    maxmodo = 2;
                if (ixDdcts2 >= 0)
                    maxmodo = 3;

                // Pages cycle 1→2→3→1, and a click sound plays on wrap. With a single page, 1
                // becomes 2, exceeds maxmodo and returns to 1, so it only replays.
                modoActual++;
                if (modoActual > maxmodo)
                {
                    modoActual = 1;
                    player.PlayAudioHud(player.clickActionPeq);
                }

                // Reached only if modoActual held -1 before the increment.
                if (modoActual == 0)
                {
                    player.PlayAudioHud(player.queNo);
                    return;
                }

                //...y actulizamos la vista y el scrollbar
                UpdateTxHelp(modoActual, ixDefs, ixDdcts, ixDdcts2, true);
                SetScrollHandle(modoActual, ixDefs, ixDdcts, ixDdcts2);
                ReStartTimmer();
            }
            //...si el btn no es el mismo...
            else
            {
                // A different button was clicked: the old button fades back, and then the new one
                // is loaded. StartNormalFondoPista must run before ResetPista because it reads
                // imPista and rtColorOrig.
                ResetCorutinas();
                StartNormalFondoPista();
                ResetPista();
                UPdatePistaActual(bthToShow);
            }
        }
        else
        { //sino esta abierto el panel
            // The panel was hidden, so any leftover button colour is restored instantly rather
            // than faded.
            ResetCorutinas();
            ResetColorPista();
            ResetPista();
            UPdatePistaActual(bthToShow);
        }
    }

    /// <summary>
    /// Loads a button into the panel at page 1, then starts the open animation, the timer and the
    /// highlight. With no definition text it returns before storing the button or activating the
    /// panel.
    /// </summary>
    public void UPdatePistaActual(BtHelpPista bthToShow)
    {
        ixDefs = TipoPistaToIxTxtDefs(bthToShow.tipoPista, bthToShow.pistaTf, bthToShow.numPistas);
        ixDdcts = TipoPistaToIxTxtDeduct(bthToShow.tipoPista, bthToShow.pistaTf, bthToShow.numPistas);
        ixDdcts2 = TipoPistaToIxTxtDeduct2(bthToShow.tipoPista, bthToShow.pistaTf, bthToShow.numPistas);

        if (ixDefs < 0)
        {
            player.PlayAudioHud(player.queNo);
            modoActual = 0;
            return;
        }

        // The button's state is stored before StartResaltaFondoPista, which needs imPista to be
        // set.
        pista = bthToShow;
        rtPista = bthToShow.rt;
        imPista = rtPista.GetComponent<Image>();
        orden = bthToShow.orden;
        rtColorOrig = bthToShow.rtColorOrig;

        modoActual = 1;
        SetScrollHandle(modoActual, ixDefs, ixDdcts, ixDdcts2);

        txOrden.text = bthToShow.orden.ToString();
        UpdateTxHelp(modoActual, ixDefs, ixDdcts, ixDdcts2);

        rtPanel.gameObject.SetActive(true);
        // Y scale is set to 0 before activation finishes its frame, so the panel does not flash at
        // full size before DoShowPanel runs.
        rtPanel.localScale = new Vector3(1, 0, 1);

        coPanelOpenm = StartCoroutine(DoShowPanel());
        ReStartTimmer();
        StartResaltaFondoPista();
    }

    /// <summary>
    /// A second Close while the close animation or fade is still running finishes everything at
    /// once.
    /// </summary>
    public void Close()
    {
        if (coPanelClose != null || coFondoPistaNormal != null)
        {
            CloseInmmed();
            return;
        }

        ResetCorutinas();
        StartNormalFondoPista();
        // DoSClosePanel hides the panel and clears the hint state when it ends.
        coPanelClose = StartCoroutine(DoSClosePanel());
    }

    /// <summary>
    /// Immediate close: colour restored without a fade, state cleared and the panel hidden.
    /// </summary>
    public void CloseInmmed()
    {
        ResetCorutinas();
        ResetColorPista();
        ResetPista();
        rtPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each handle is nulled as well as stopped, because Close and the Start methods test for
    /// non-null to know whether an animation is live.
    /// </summary>
    void ResetCorutinas()
    {
        if (coTimmer != null) StopCoroutine(coTimmer);
        coTimmer = null;
        if (coTextAnim != null) StopCoroutine(coTextAnim);
        coTextAnim = null;
        if (coPanelClose != null) StopCoroutine(coPanelClose);
        coPanelClose = null;
        if (coPanelOpenm != null) StopCoroutine(coPanelOpenm);
        coPanelOpenm = null;
        if (coFondoPistaResalta != null) StopCoroutine(coFondoPistaResalta);
        coFondoPistaResalta = null;
        if (coFondoPistaNormal != null) StopCoroutine(coFondoPistaNormal);
        coFondoPistaNormal = null;
    }

    /// <summary>
    /// Clears the hint indices and the page but keeps the pista reference.
    /// </summary>
    void ResetPista()
    {
        rtPista = null;
        imPista = null;
        orden = -1;
        ixDefs = -1;
        ixDdcts = -1;
        ixDdcts2 = -1;
        rtColorOrig = colorFondoPistaNormal;
        modoActual = 0;
    }

    /// <summary>
    /// Must run before ResetPista, which nulls imPista and overwrites rtColorOrig.
    /// </summary>
    void ResetColorPista()
    {
        if (rtPista != null && imPista != null)
            imPista.color = rtColorOrig;
    }

    /// <summary>
    /// Places the handle by page count and the modoActual field. One page uses handleModo2Y. Two
    /// pages use handleModo1Y for page 1 and handleModo2Y otherwise. Three pages use handleModo1Y,
    /// then 0, then handleModo2Y. Only Y changes.
    /// </summary>
    void SetScrollHandle(int modo, int ixDef, int ixDeduct, int ixDeduct2)
    {
        int maxmodo = ixDef < 0 ? 0 : 1;
        if (ixDeduct >= 0)
            maxmodo = 2;
        if (ixDeduct2 >= 0)
            maxmodo = 3;

        float dy = handleModo1Y;
        if (maxmodo == 1)
        {
            dy = handleModo2Y;
        }
        else if (maxmodo == 2)
        {
            dy = modoActual == 1 ? handleModo1Y : handleModo2Y;
        }
        else if (maxmodo == 3)
        {
            dy = modoActual == 1 ? handleModo1Y : modoActual == 2 ? 0 : handleModo2Y;
        }
        rtHandle.anchoredPosition = new Vector2(rtHandle.anchoredPosition.x, dy);
    }

    /// <summary>
    /// Definitions use colorTxDef and deductions colorTxDdcts. The index is chosen by page, and the
    /// text comes from the current player language.
    /// </summary>
    void UpdateTxHelp(int modoActual, int ixDefs, int ixDdcts, int ixDdcts2, bool anim = false)
    {
        int maxmodo = ixDefs < 0 ? 0 : 1;
        if (ixDdcts >= 0)
            maxmodo = 2;
        if (ixDdcts2 >= 0)
            maxmodo = 3;

        txPista.color = modoActual == 1 ? colorTxDef : colorTxDdcts;
        string stxt = TxtDicc(modoActual == 1 ? ixDefs : modoActual == 2 ? ixDdcts : ixDdcts2, modoActual, player.ixLangActual);

        // With three pages, ellipses link pages 2 and 3: page 2 shows "text ..." and page 3 shows
        // "... text". The non-short-circuit & gives the same result for these bools.
        if (modoActual == 2 & maxmodo == 3)
            stxt += " ...";

        if (modoActual == 3 & maxmodo == 3)
            stxt = "... " + stxt;

        if (anim)
        {
            StartScaleTxt(stxt);
        }
        else
        {
            txPista.text = stxt;
        }
    }

    /// <summary>
    /// tipoPista 0 is 4x4 houses, 1 rows and 2 columns, and numProps is the property count. Returns
    /// the definition index or -1. For example, tipoPista 2 with numProps 4 and pistaTf false
    /// returns 9, and numProps 0 or an unknown type returns -1.
    /// </summary>
    int TipoPistaToIxTxtDefs(int tipoPista, bool pistaTf, int numProps)
    {
        //4x4 casas
        if (tipoPista == 0)
        {
            //tipo 4
            if (numProps == 1)
            {
                if (pistaTf)
                {
                    return 0; //esta
                }
                else
                {
                    return 1; //no esta
                }
            }
            //tipo 5
            else if (numProps == 2)
            {
                if (pistaTf)
                {
                    return 2; //no esta en alguna
                }
                else
                {
                    return 3; //no esta en esta
                }
            }
            //tipo 6
            else if (numProps >= 3)
            {
                if (pistaTf)
                {
                    return 4; //no esta en ninguna
                }
                else
                {
                    // Three or more properties when false share index 3 with the two-property
                    // case.
                    return 3;
                }
            }
            return -1;
        }
        //filas
        else if (tipoPista == 1)
        {
            //tipo 3
            if (numProps == 1)
            {
                if (pistaTf)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            //tipo 1
            else if (numProps == 2)
            {
                if (pistaTf)
                {
                    return 5;
                }
                else
                {
                    return 10;
                }
            }
            //tipo 2
            else if (numProps == 3)
            {
                if (pistaTf)
                {
                    return 11;
                }
                else
                {
                    return 6;
                }
            }
            // Rows accept only 1–3 properties; 4 or more falls through to -1, unlike houses and
            // columns, which use >= 3.
            return -1;
        }
        //cols
        else if (tipoPista == 2)
        {
            //tipo 3
            if (numProps == 1)
            {
                if (pistaTf)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            //tipo 7
            else if (numProps == 2)
            {
                if (pistaTf)
                {
                    return 7;
                }
                else
                {
                    return 8;
                }
            }
            //tipo 8
            else if (numProps >= 3)
            {
                if (pistaTf)
                {
                    return 7;
                }
                else
                {
                    return 9;
                }
            }
            return -1;
        }

        return -1;
    }

    /// <summary>
    /// Deduction index (page 2). For houses it exists only when pistaTf is false, and for columns
    /// only when true. The exact == 3 test means tipoPista 0 with numProps 4 and pistaTf false has
    /// a definition (3) but no deduction, giving one page.
    /// </summary>
    int TipoPistaToIxTxtDeduct(int tipoPista, bool pistaTf, int numProps)
    {
        //4x4 casas
        if (tipoPista == 0)
        {
            //tipo 4
            if (numProps == 1)
            {
                if (pistaTf)
                {
                    return -1;
                }
                else
                {
                    return -1;
                }
            }
            //tipo 5
            else if (numProps == 2)
            {
                if (pistaTf)
                {
                    return -1;
                }
                else
                {
                    return 0; //deduccio casa
                }
            }
            //tipo 8
            else if (numProps == 3)
            {
                if (pistaTf)
                {
                    return -1;
                }
                else
                {
                    return 1; //deduccion casas conocidas
                }
            }
            return -1;
        }
        //filas
        else if (tipoPista == 1)
        {
            //tipo 3
            if (numProps == 1)
            {
                if (pistaTf)
                {
                    return -1;
                }
                else
                {
                    return -1;
                }
            }
            //tipo 1
            else if (numProps == 2)
            {
                if (pistaTf)
                {
                    return 2; //en alguna de las filas
                }
                else
                {
                    return 3; //en alguna de las filas no esta
                }
            }
            //tipo 2
            else if (numProps == 3)
            {
                if (pistaTf)
                {
                    return 4; //en alguna de la filas
                }
                else
                {
                    return 5; //alguna de las filas
                }
            }
            return -1;
        }
        //cols
        else if (tipoPista == 2)
        {
            //tipo 3
            if (numProps == 1)
            {
                if (pistaTf)
                {
                    return -1;
                }
                else
                {
                    return -1;
                }
            }
            //tipo 7-in
            else if (numProps == 2)
            {
                if (pistaTf)
                {
                    return 6;
                }
                else
                {
                    return -1;
                }
            }
            //tipo 8-out
            else if (numProps == 3)
            {
                if (pistaTf)
                {
                    return 7;
                }
                else
                {
                    return -1;
                }
            }
            return -1;
        }

        return -1;
    }

    /// <summary>
    /// Second deduction index (page 3); only rows with 2 or 3 properties have one, so only row
    /// hints reach three pages. Columns fall to the final -1.
    /// </summary>
    int TipoPistaToIxTxtDeduct2(int tipoPista, bool pistaTf, int numProps)
    {
        //4x4 casas
        if (tipoPista == 0)
        {
            //tipo 4
            if (numProps == 1)
            {
                return -1;
            }
            //tipo 5
            else if (numProps == 2)
            {
                return -1;
            }
            //tipo 8
            else if (numProps == 3)
            {
                return -1;
            }
            return -1;
        }
        //filas
        else if (tipoPista == 1)
        {
            //tipo 3
            if (numProps == 1)
            {
                return -1;
            }
            //tipo 1
            else if (numProps == 2)
            {
                if (pistaTf)
                {
                    return 0;//en la fila actual
                }
                else
                {
                    return 1;//en la fila actual no esta
                }
            }
            //tipo 2
            else if (numProps == 3)
            {
                if (pistaTf)
                {
                    return 2;//en la fila actual alguna
                }
                else
                {
                    return 3;//en la fila actual ninguna
                }
            }
            return -1;
        }

        return -1;
    }

    /// <summary>
    /// Picks the table by page and returns "..." when the table is null or the language or text
    /// index is past its end. Only upper bounds are checked; callers pass indices of 0 or more
    /// because the page never exceeds the pages available.
    /// </summary>
    string TxtDicc(int ixtxt=0, int modo=1, int ixlang=0)
    {
        if (modo == 1)
        {
            int a1 = stxDefs != null ? stxDefs.Length : 0;
            if(ixlang >= a1)
            {
                return "...";
            }

            int a2 = stxDefs[ixlang].arrayStrings != null ? stxDefs[ixlang].arrayStrings.Length : 0;
            if (ixtxt >= a2)
            {
                return "...";
            }

            return stxDefs[ixlang].arrayStrings[ixtxt];
        }
        else  if (modo == 2)
        {
            int a1 = stxDedt != null ? stxDedt.Length : 0;
            if (ixlang >= a1)
            {
                return "...";
            }

            int a2 = stxDedt[ixlang].arrayStrings != null ? stxDedt[ixlang].arrayStrings.Length : 0;
            if (ixtxt >= a2)
            {
                return "...";
            }

            return stxDedt[ixlang].arrayStrings[ixtxt];
        }
        else if (modo == 3)
        {
            int a1 = stxDedt2 != null ? stxDedt2.Length : 0;
            if (ixlang >= a1)
            {
                return "...";
            }

            int a2 = stxDedt2[ixlang].arrayStrings != null ? stxDedt2[ixlang].arrayStrings.Length : 0;
            if (ixtxt >= a2)
            {
                return "...";
            }

            return stxDedt2[ixlang].arrayStrings[ixtxt];
        }

        return "...";
    }

    /// <summary>
    /// Replacing a running timer restarts the countdown from now.
    /// </summary>
    void ReStartTimmer()
    {
        if (coTimmer != null) StopCoroutine(coTimmer);
        coTimmer = StartCoroutine(DoTimmer());
    }

    /// <summary>
    /// Length is fixed at start from modoActual: 2 s on page 1 and 3 s otherwise with the defaults.
    /// WaitForSeconds(0) yields about one frame per check.
    /// </summary>
    IEnumerator DoTimmer()
    {
        float ts = Time.realtimeSinceStartup;
        float ttend = ts + (modoActual == 1 ? timeToShowPag1 : timeToShowPag2s);
        while (Time.realtimeSinceStartup < ttend)
        {
            yield return new WaitForSeconds(0);
        }
        // Cleared before Close so that ResetCorutinas inside Close does not stop this running
        // coroutine.
        coTimmer = null;

        Close();
    }

    /// <summary>
    /// t runs 0 to 1 over timeAnimOpen and is shaped by acOpen, e.g. 0.15 s into 0.3 s gives t 0.5.
    /// The final assignment forces full scale because the last frame usually lands short of 1.
    /// </summary>
    IEnumerator DoShowPanel()
    {
        float duration = timeAnimOpen;
        float starttime = Time.realtimeSinceStartup;
        rtPanel.localScale = new Vector3(1, 0, 1);
        float ctime;
        while ((ctime = Time.realtimeSinceStartup - starttime) <= duration)
        {
            float t = ctime / duration;
            float factor = acOpen.Evaluate(t);
            rtPanel.localScale = new Vector3(1, factor, 1);
            yield return new WaitForSeconds(0);
        }
        rtPanel.localScale = new Vector3(1, 1, 1);
        coPanelOpenm = null;
    }

    /// <summary>
    /// Scales Y through acClose over timeAnimOpen seconds. At the end it forces scale 0, hides the
    /// panel, restores the button colour and clears the hint state.
    /// </summary>
    IEnumerator DoSClosePanel()
    {
        float duration = timeAnimOpen;
        float starttime = Time.realtimeSinceStartup;
        rtPanel.localScale = new Vector3(1, 1, 1);
        float ctime;
        while ((ctime = Time.realtimeSinceStartup - starttime) <= duration)
        {
            float t = ctime / duration;
            float factor = acClose.Evaluate(t);
            rtPanel.localScale = new Vector3(1, factor, 1);
            yield return new WaitForSeconds(0);
        }
        rtPanel.localScale = new Vector3(1, 0, 1);
        rtPanel.gameObject.SetActive(false);
        ResetColorPista();
        ResetPista();
        coPanelClose = null;
    }

    /// <summary>
    /// Restarting stops a half-finished swap; the new coroutine starts from scale 1.
    /// </summary>
    void StartScaleTxt(string stxt)
    {
        if (coTextAnim != null) StopCoroutine(coTextAnim);
        coTextAnim = null;
        coTextAnim = StartCoroutine(DoScaleTxt(stxt));
    }

    /// <summary>
    /// Splits timeAnimTxt into two halves: it shrinks with acTxClose, swaps the text at the
    /// midpoint and grows with acTxOpen. For example, 0.2 gives 0.1 s each way.
    /// </summary>
    IEnumerator DoScaleTxt(string stxt)
    {
        float duration = timeAnimTxt/2;
        float starttime = Time.realtimeSinceStartup;

        txPista.rectTransform.localScale = new Vector3(1, 1, 1);
        float ctime;
        while ((ctime = Time.realtimeSinceStartup - starttime) <= duration)
        {
            float t = ctime / duration;
            float factor = acTxClose.Evaluate(t);
            txPista.rectTransform.localScale = new Vector3(factor, factor, 1);
            yield return new WaitForSeconds(0);
        }

        txPista.text = stxt;

        duration = timeAnimTxt/2;
        starttime = Time.realtimeSinceStartup;
        while ((ctime = Time.realtimeSinceStartup - starttime) <= duration)
        {
            float t = ctime / duration;
            float factor = acTxOpen.Evaluate(t);
            txPista.rectTransform.localScale = new Vector3(factor, factor, 1);
            yield return new WaitForSeconds(0);
        }
        txPista.rectTransform.localScale = new Vector3(1, 1, 1);

        coTextAnim = null;
    }

    /// <summary>
    /// Stops only a previous highlight, not the fade-back; callers run ResetCorutinas first where
    /// both could overlap.
    /// </summary>
    void StartResaltaFondoPista()
    {
        if (coFondoPistaResalta != null) StopCoroutine(coFondoPistaResalta);
        coFondoPistaResalta = null;
        if (imPista != null)
            coFondoPistaResalta = StartCoroutine(DoFondoPistaResalta(imPista));
    }

    /// <summary>
    /// imPista and rtColorOrig are passed by value, so a later ResetPista does not change the fade
    /// already started.
    /// </summary>
    void StartNormalFondoPista()
    {
        if (coFondoPistaNormal != null) StopCoroutine(coFondoPistaNormal);
        coFondoPistaNormal = null;
        if (imPista != null)
            coFondoPistaNormal = StartCoroutine(DoFondoPistaNormal(imPista, rtColorOrig));
    }

    /// <summary>
    /// Lerps from the image's current colour, so an interrupted fade resumes smoothly. The
    /// per-frame null checks cover an image destroyed mid-animation, which Unity compares equal to
    /// null.
    /// </summary>
    IEnumerator DoFondoPistaResalta(Image impista)
    {
        if (impista != null)
        {
            float duration = timeAnimPistaResalta;
            float starttime = Time.realtimeSinceStartup;

            Color colorFrom = impista.color;
            Color colorTo = colorFondoPistaResaltada;

            float ctime;
            while ((ctime = Time.realtimeSinceStartup - starttime) <= duration)
            {
                float t = ctime / duration;

                if (impista != null)
                    impista.color = Color.Lerp(colorFrom, colorTo, t);

                yield return new WaitForSeconds(0);
            }

            if (impista != null)
                impista.color = colorFondoPistaResaltada;

            // Skipped when the image was null on entry, but the handle is then nulled by the next
            // Start call or ResetCorutinas.
            coFondoPistaResalta = null;
        }
    }

    /// <summary>
    /// Same as the highlight fade, but towards the colour captured when it started.
    /// </summary>
    IEnumerator DoFondoPistaNormal(Image impista, Color colorTo)
    {
        if (impista != null)
        {
            float duration = timeAnimPistaNormal;
            float starttime = Time.realtimeSinceStartup;

            Color colorFrom = impista.color;

            float ctime;
            while ((ctime = Time.realtimeSinceStartup - starttime) <= duration)
            {
                float t = ctime / duration;

                if (impista != null)
                    impista.color = Color.Lerp(colorFrom, colorTo, t);

                yield return new WaitForSeconds(0);
            }

            if (impista != null)
                impista.color = colorTo;

            coFondoPistaNormal = null;
        }
    }

    /// <summary>
    /// Editor context-menu action: fills the three tables for language xIxLang from paths built as
    /// object name + "/" + table name + "/" + player.langs0[xIxLang].
    /// </summary>
    [ContextMenu("Lee txts")]
    void LeeTxtsEn()
    {
        string lang = "/" + player.langs0[xIxLang];
        DiscoLangs.LeeDicc(stxDefs, xIxLang, name + "/stxDefs" + lang);
        DiscoLangs.LeeDicc(stxDedt, xIxLang, name + "/stxDedt" + lang);
        DiscoLangs.LeeDicc(stxDedt2, xIxLang, name + "/stxDedt2" + lang);
    }

    /// <summary>
    /// An empty filename means object name + "/" + the language code for xIxLang.
    /// </summary>
    string[] LoadLangFromDisk(string filename = "")
    {
        return DiscoLangs.Lee(filename == "" ? name + "/" + player.langs0[xIxLang] : filename);
    }
}
