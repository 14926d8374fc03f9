/*
 * Shows a small help panel for the clue currently selected in pistaCntrlr, with an operator icon
 * and a localized text in one of two modes. Open is the entry point, and what it does depends on
 * the panel state. On a closed panel it copies the clue, scales the panel open, highlights the
 * clue background imPista and starts a timer. On the same clue it toggles between mode 1 and mode
 * 2 with an animated text swap, and on another clue it switches to that clue. Each animation runs
 * as a coroutine whose handle is stored, so ResetCorutinas can stop all of them before new state
 * is set; the timer ends in Close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PistasOpInfo : MonoBehaviour
{
    public naveCtrlr player;
    public pistaInfoCtrlr pistaCntrlr;
    public RepoSprite repoSprites;
    public RepoLangs repoLangs;

    /// <summary>
    /// Current help mode: 0 when no clue is shown, 1 for the first text page from stxTrues, 2 for
    /// the second from stxFalses.
    /// </summary>
    public int modoActual;
    /// <summary>
    /// Index into player.langs0 used by the editor loaders LeeTxtsEn and LoadLangFromDisk; the
    /// runtime text lookup uses player.ixLangActual instead.
    /// </summary>
    public int xIxLang = 4;
    public RectTransform rtPanel;
    public Image imOp;
    public Text txOrden;
    public Text txPista;
    public RectTransform rtScrollBar;
    public RectTransform rtHandle;
    public Sprite spVacio;
    /// <summary>
    /// Y anchored positions of the scrollbar handle for mode 1 and mode 2; SetScrollHandle applies
    /// one of them and keeps the handle's x.
    /// </summary>
    public float handleModo1Y = 40f;

    public float handleModo2Y = 40f;
    /// <summary>
    /// Anchored position and size applied to rtPanel in horizontal layout; OnOrientationChange
    /// shifts posH.x further left.
    /// </summary>
    public Vector2 posH;
    public Vector2 sizeH;

    /// <summary>
    /// Anchored position and size applied to rtPanel in vertical layout, used as they are.
    /// </summary>
    public Vector2 posV;
    public Vector2 sizeV;

    /// <summary>
    /// Seconds the panel stays open before the timer closes it, for mode 1 and for mode 2; DoTimmer
    /// reads one of them once, when it starts.
    /// </summary>
    public float timeToShowPag1 = 2f;
    public float timeToShowPag2s = 2f;
    /// <summary>
    /// Text color for mode 1; every other mode uses colorTxDdcts.
    /// </summary>
    public Color colorTxDef = Color.white;

    public Color colorTxDdcts = Color.white;
    public Color colorFondoPanel = Color.black;
    /// <summary>
    /// Background colors for imPista: the normal one when no help is shown, the highlighted one
    /// while the panel shows its clue.
    /// </summary>
    public Color colorFondoPistaNormal = Color.blue;
    public Color colorFondoPistaResaltada = Color.black;

    /// <summary>
    /// Snapshot of the shown clue, copied from pistaCntrlr by UPdatePistaActual; -1 means none, and
    /// Open compares idPista with pistaCntrlr.idPista to tell a repeat from a new clue.
    /// </summary>
    public int idPista = -1;
    public TipoPista pistaOp;
    public int pistaNprops;
    public int ixDefs = -1;

    public Image imPista;

    /// <summary>
    /// Curves for the panel's vertical scale and for the text scale, each evaluated with t running
    /// from 0 to 1.
    /// </summary>
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    public AnimationCurve acClose = AnimationCurve.Linear(1f, 1f, 0f, 0f);

    public AnimationCurve acTxOpen = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    public AnimationCurve acTxClose = AnimationCurve.Linear(1f, 1f, 0f, 0f);

    public float timeAnimOpen = 0.3f;
    public float timeAnimacCLose = 0.2f;
    public float timeAnimPistaResalta = 0.3f;
    public float timeAnimPistaNormal = 0.2f;
    public float timeAnimTxt = 0.2f;

    /// <summary>
    /// Localized texts indexed first by language and then by ixDefs: stxTrues for mode 1, stxFalses
    /// for mode 2.
    /// </summary>
    public ArrayStrings[] stxTrues;
    public ArrayStrings[] stxFalses;

    // Corutinas
    private Coroutine coPanelOpenm;
    /// <summary>
    /// Each handle is set when its coroutine starts and set back to null when the coroutine ends or
    /// is stopped, so non-null means running; Close relies on this for coPanelClose and
    /// coFondoPistaNormal.
    /// </summary>
    private Coroutine coPanelClose;
    private Coroutine coTextAnim;
    private Coroutine coTimmer;
    private Coroutine coFondoPistaResalta;
    private Coroutine coFondoPistaNormal;

    // post orientation change
    public void OnOrientationChange()
    {
        // Vertical layout is used both in portrait and when the player reports an expanded
        // horizontal panel.
        if (player.isVertical || player.IsPanelActivoHorExp())
        {
            rtPanel.anchoredPosition = new Vector2(posV.x, posV.y);
            rtPanel.sizeDelta = sizeV;
            return;
        }
        // Horizontal layout moves the panel left by a quarter of the background width: with width
        // 800 and posH.x 100, x becomes 100 - 200 = -100.
        float dy2transparent = player.rtOversCanFondoApp.rect.width * 0.25f;
        rtPanel.anchoredPosition = new Vector2(posH.x - dy2transparent, posH.y);
        rtPanel.sizeDelta = sizeH;
    }

    /// <summary>
    /// A clue with one property always maps to text index 3; any other clue maps to the integer
    /// value of its operator.
    /// </summary>
    private int TipoPistaToIxTxtDefs (TipoPista tipoPista, int nprops )
    {
        // solo es un int si no, se usa el tipo
        //  las pistas PageInfo_Y = 3;
        if (nprops == 1)
        {
            return 3;
        }
        return (int)tipoPista;
    }

    /// <summary>
    /// Uses the empty sprite when pistaNprops is 1, spopY when the operator value is 0, and spopOr
    /// or spopXor for those operators; any other operator keeps the previous sprite.
    /// </summary>
    private void SetImOp (TipoPista tipoPista, int nprops )
    {
        if (pistaNprops == 1)
        {
            imOp.sprite = spVacio;
            return;
        }
        if ((int)tipoPista == 0)
        {
            imOp.sprite = repoSprites.spopY;
            return;
        }

        if (tipoPista == TipoPista.Or)
        {
            imOp.sprite = repoSprites.spopOr;
        }
        else if (tipoPista == TipoPista.Xor)
        {
            imOp.sprite = repoSprites.spopXor;
        }
    }

    public void Open ()
    {
        // Layout is refreshed first, so every path below shows the panel in the current
        // orientation.
        OnOrientationChange();

         // primero comprobar si esta ya abierto
        if (rtPanel.gameObject.activeInHierarchy)
        {
            // la misma pista --> inc modo info
            if (pistaCntrlr.idPista == idPista)
            {
                // REINICIAR CONTADOR , ResetCorutinas, Reset Animaciones
                ResetCorutinas();
                // ixDefs is taken again from pistaCntrlr, not from the stored pistaOp, before the
                // mode steps.
                ixDefs = TipoPistaToIxTxtDefs(pistaCntrlr.pistaOp,pistaCntrlr.pista_nProps); 
                // Cycles the mode: 1 goes to 2, and 2 goes to 3, which wraps to 1 and plays the
                // small click sound.
                modoActual += 1;
                // reiniciar modo 
                if (modoActual > 2f)
                {
                    modoActual = 1;
                    player.PlayAudioHud(player.clickActionPeq);
                }
                if (modoActual == 0)
                {
                    player.PlayAudioHud(player.queNo);
                    return;
                }
                // Animated text swap and handle move for the new mode, then the close timer
                // restarts with that mode's duration.
                UpdateTxHelp(modoActual, ixDefs, true);
                SetScrollHandle(modoActual, ixDefs);

                ReStartTimmer();
            return;
            }

            //   ResetCorutinas(),  Reset Animaciones, StartFadeFondoPistaAzul
            // otra pista --> cierro y abro de otra pista
            ResetCorutinas();
            // fade de fondopista azul
            StartNormalFondoPista();
            ResetPista();
            UPdatePistaActual();
            return;
        }   

        // si esta cerrado modo a 0 y Open
        //  Resert pista 
        ResetCorutinas();
        // The panel was closed, so the background is set to normal at once, without a fade, before
        // the new clue is shown.
        ResetColorPista();
        ResetPista();
        UPdatePistaActual();
    }

    ///   + UPdatePistaActual() // set pista actual y pistaCntrlr, !
    public void UPdatePistaActual()
    {
        // set modo 1, set postion scroll , set txto txto 
        idPista = pistaCntrlr.idPista;
        // Copies the clue from pistaCntrlr and sets mode 1; the text is set directly, without
        // animation, because the panel starts collapsed.
        pistaOp = pistaCntrlr.pistaOp;
        pistaNprops = pistaCntrlr.pista_nProps;

        ixDefs = TipoPistaToIxTxtDefs(pistaOp, pistaNprops);
        modoActual = 1;
        SetScrollHandle(modoActual, ixDefs);
        SetImOp(pistaOp, pistaNprops);
        UpdateTxHelp(modoActual, ixDefs, false);
        // Show panel
        rtPanel.gameObject.SetActive(true);
        // The panel starts collapsed on y, and DoShowPanel grows it with acOpen.
        rtPanel.localScale = new Vector3(1,0,1);
        coPanelOpenm = StartCoroutine(DoShowPanel());

        // The timer starts after the mode has been set to 1, so DoTimmer picks the mode 1
        // duration.
        ReStartTimmer();
        StartResaltaFondoPista();

    }

    ///
    ///  PANEL + ANIM + Fade + Close in time
    /// 
    public void Close()
    {
        // +StopCoroutine(co_panelOppen && co_panelClose && TxtAnim )
        if (coPanelClose != null || coFondoPistaNormal != null)
        {
            // A second Close while the close animation or the background fade is still running
            // skips the animation and hides the panel at once.
            CloseInmmed();
            return;
        }

        ResetCorutinas();
        StartNormalFondoPista();
        // DoSClosePanel hides the panel and clears the clue state only when its animation ends.
        coPanelClose = StartCoroutine(DoSClosePanel());
    }

    /// <summary>
    /// Hides the panel with no animation, restores the background color and clears the clue state.
    /// </summary>
    public void CloseInmmed ()
    {
        // StopCoroutine(co_panelOppen && co_panelClose && TxtAnim ) +  
        ResetCorutinas();
        ResetColorPista();
        ResetPista();
        rtPanel.gameObject.SetActive(false);
    }

    // reset y stop todas las corutinas
    private void ResetCorutinas ()
    {
        // Stops all six tracked coroutines and nulls every handle, which Close and the Start
        // helpers read as not running.
        if (coTimmer != null)
        {
            StopCoroutine(coTimmer);
        }
        coTimmer = null;

        if (coTextAnim != null)
        {
            StopCoroutine(coTextAnim);
        }
        coTextAnim = null;

        if (coPanelClose != null)
        {
            StopCoroutine(coPanelClose);
        }
        coPanelClose = null;

        if (coPanelOpenm != null)
        {
            StopCoroutine(coPanelOpenm);
        }
        coPanelOpenm = null;

        if (coFondoPistaResalta != null)
        {
            StopCoroutine(coFondoPistaResalta);
        }
        coFondoPistaResalta = null;

        if (coFondoPistaNormal != null)
        {
            StopCoroutine(coFondoPistaNormal);
        }
        coFondoPistaNormal = null;
    }

    private void ResetPista ()
    {
        // Marks that no clue is shown, so no real clue id matches idPista until UPdatePistaActual
        // runs again.
        idPista = -1;
        ixDefs = -1;
        modoActual = 0;
    }

    private void ResetColorPista ()
    {
        imPista.color = colorFondoPistaNormal;
    }

    ///
    /// poner el txt del panel en rumbo, pistatype...
    /// set scrollbar
    /// 
    private void SetScrollHandle (int modo, int ixDef)
    {
        // Reads the field modoActual: mode 1 uses handleModo1Y, every other mode uses
        // handleModo2Y.
        float newy = modoActual == 1 ? handleModo1Y : handleModo2Y;
        rtHandle.anchoredPosition = new Vector2(rtHandle.anchoredPosition.x, newy);
    }

    private void UpdateTxHelp (int modoActual , int ixDefs, bool anim = false )
    {
        txPista.color = (modoActual == 1) ? colorTxDef : colorTxDdcts;
        string sTxt = TxtDicc(ixDefs, modoActual, player.ixLangActual);
        // Add puntitos de continuidad a la izqda.
        if (modoActual == 1)
        {
            // The dots hint at the other page: text A shows as "A ..." in mode 1, and text B shows
            // as "... B" in mode 2.
            sTxt = sTxt + " ...";
        }
        // y derecha
        if (modoActual == 2)
        {
            sTxt = "... " + sTxt;
        }

        // With anim the text is replaced at the midpoint of a scale animation; otherwise it is
        // replaced at once.
        if (anim)
        {
            StartScaleTxt(sTxt);
        }
        else
        {
            txPista.text = sTxt;
        }
        
    }

    private string TxtDicc (int ixtxt = 0,int modo = 1, int ixlang = 0)
    {
        // Returns "..." instead of indexing past the end: for a null table, a language or text
        // index beyond its array, or a mode other than 1 and 2. With two languages, ixlang 2 gives
        // "...".
        if (modo == 1)
        {
            int nlang = stxTrues != null ? stxTrues.Length : 0;
            if (ixlang >= nlang)
            {
                return "...";
            }

            int ntxt = stxTrues[ixlang].arrayStrings != null ? stxTrues[ixlang].arrayStrings.Length : 0;
            if (ixtxt >= ntxt)
            {
                return "...";
            }

            return stxTrues[ixlang].arrayStrings[ixtxt];
        }

        if (modo == 2)
        {
            int nlang = stxFalses != null ? stxFalses.Length : 0;
            if (ixlang >= nlang)
            {
                return "...";
            }

            int ntxt = stxFalses[ixlang].arrayStrings != null ? stxFalses[ixlang].arrayStrings.Length : 0;
            if (ixtxt >= ntxt)
            {
                return "...";
            }

            return stxFalses[ixlang].arrayStrings[ixtxt];
        }
        return "...";
    }

    /// <summary>
    ///  Cortutinas TIMER
    /// </summary>
    private void ReStartTimmer()
    {
        // Only one timer runs at a time; a restart gives the full duration again, counted from
        // now.
        if (coTimmer != null)
        {
            StopCoroutine(coTimmer);
        }
        coTimmer = StartCoroutine(DoTimmer());
    }

    private IEnumerator DoTimmer()
    {
        float ts = Time.realtimeSinceStartup;
        // Time is measured with real time since startup, and the duration is picked once, from the
        // mode at start: 2 s for mode 1 with the defaults.
        float ttend = ts + (modoActual == 1 ? timeToShowPag1 : timeToShowPag2s);
        while (Time.realtimeSinceStartup < ttend)
        {
            yield return new WaitForSeconds(0.0f);
        }
        // The handle is cleared before Close, so ResetCorutinas inside Close does not stop this
        // coroutine while it runs.
        coTimmer = null;
        Close();
    }

    ///
    /// Corutina del panel
    /// 
    private IEnumerator DoShowPanel ()
    {
        float duration = timeAnimOpen;

        float starttime = Time.realtimeSinceStartup;
        rtPanel.localScale = new Vector3(1, 0, 1);
        while (true)
        {
            // With timeAnimOpen 0.3 and the default ease curve, at 0.15 s t is 0.5 and the y scale
            // is 0.5. Past the duration the loop ends and the scale is set to exactly 1.
            float ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration)
            {
                break;
            }
            float t = ctime / duration;
            float factor = acOpen.Evaluate(t);
            rtPanel.localScale = new Vector3(1, factor, 1);
            yield return new WaitForSeconds(0.0f);
        }
        rtPanel.localScale = new Vector3(1, 1, 1);
        coPanelOpenm = null;
    }

    private IEnumerator DoSClosePanel()
    {
        float duration = timeAnimOpen;
        float starttime = Time.realtimeSinceStartup;

        rtPanel.localScale = new Vector3(1, 1, 1);
        while (true)
        {
            float ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration)
            {
                break;
            }
            float t = ctime / duration;
            float factor = acClose.Evaluate(t);
            rtPanel.localScale = new Vector3(1, factor, 1);
            yield return new WaitForSeconds(0.0f);
        }
        // After the loop the panel is collapsed and hidden, and its clue background and state are
        // reset. Only then is the handle nulled, so a Close during the animation goes to
        // CloseInmmed.
        rtPanel.localScale = new Vector3(1, 0, 1);
        rtPanel.gameObject.SetActive(false);
        ResetColorPista();
        ResetPista();
        coPanelClose = null;
    }

    /// 
    /// Corutina del Txt
    /// 
    private void StartScaleTxt(string stxt)
    {
        // A quick second toggle stops the pending animation, and the new text replaces the old
        // one.
        if (coTextAnim != null)
        {
            StopCoroutine(coTextAnim);
        }
        coTextAnim = null;
        coTextAnim = StartCoroutine(DoScaleTxt(stxt));
    }

    // lo escala dos veces
    private IEnumerator DoScaleTxt(string stxt)
    {
        // Each half lasts half of timeAnimTxt, 0.1 s with the default 0.2. Scaling follows
        // acTxClose in the first half, the text is swapped, scaling follows acTxOpen in the second
        // half, and the scale ends at 1.
        float duration = timeAnimTxt / 2f;
        float starttime = Time.realtimeSinceStartup;

        txPista.rectTransform.localScale = new Vector3(1, 1, 1);
        while (true)
        {
            float ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration)
            {
                break;
            }
            float t = ctime / duration;
            float factor = acTxClose.Evaluate(t);
            txPista.rectTransform.localScale = new Vector3(factor, factor, 1);
            yield return new WaitForSeconds(0.0f);
        }

        txPista.text = stxt;

        duration = timeAnimTxt / 2f;
        starttime = Time.realtimeSinceStartup;

        while (true)
        {
            float ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration)
            {
                break;
            }
            float t = ctime / duration;
            float factor = acTxOpen.Evaluate(t);
            txPista.rectTransform.localScale = new Vector3(factor, factor, 1);
            yield return new WaitForSeconds(0.0f);
        }
        txPista.rectTransform.localScale = new Vector3(1, 1, 1);
        coTextAnim = null;
    }

    /// <summary>
    /// Corutinas para fondo pista 
    /// </summary>
    private void StartResaltaFondoPista ()
    {
        if (coFondoPistaResalta != null)
        {
            StopCoroutine(coFondoPistaResalta);
        }
        coFondoPistaResalta = null;
        // The fade starts only when imPista is assigned; any earlier highlight fade is stopped
        // first.
        if (imPista != null)
        {
            coFondoPistaResalta = StartCoroutine(DoFondoPistaResalta(imPista));
        }
    }

    private void StartNormalFondoPista()
    {
        if (coFondoPistaNormal != null)
        {
            StopCoroutine(coFondoPistaNormal);
        }
        coFondoPistaNormal = null;
        if (imPista != null)
        {
            coFondoPistaNormal = StartCoroutine(DoFondoPistaNormal(imPista, colorFondoPistaNormal));
        }
    }


    private IEnumerator DoFondoPistaResalta(Image impista)
    {
        if (impista != null)
        {
            float duration = timeAnimPistaResalta;
            float starttime = Time.realtimeSinceStartup;
            // The fade starts from the image's current color, so an interrupted fade continues
            // from where it stopped. t stays within 0..1 because the loop exits once time passes
            // the duration.
            Color colorFrom = impista.color;
            Color colorTo = colorFondoPistaResaltada;
            while (true)
            {
                float ctime = Time.realtimeSinceStartup - starttime;
                if (ctime > duration)
                {
                    break;
                }
                float t = ctime / duration;
                if (impista != null)
                {
                    impista.color = Color.Lerp(colorFrom, colorTo, t);
                }
                
                yield return new WaitForSeconds(0.0f);
            }

            if (impista != null)
            {
                // The final color is set exactly, because the last frame's t can be below 1.
                impista.color = colorFondoPistaResaltada;
            }
            coFondoPistaResalta = null;
        }
    }

    private IEnumerator DoFondoPistaNormal(Image impista, Color colorTo)
    {
        if (impista != null)
        {
            float duration = timeAnimPistaNormal;
            float starttime = Time.realtimeSinceStartup;
            Color colorFrom = impista.color;
            while (true)
            {
                float ctime = Time.realtimeSinceStartup - starttime;
                if (ctime > duration)
                {
                    break;
                }
                float t = ctime / duration;
                if (impista != null)
                {
                    impista.color = Color.Lerp(colorFrom, colorTo, t);
                }
                yield return new WaitForSeconds(0.0f);
            }
            if (impista != null)
            {
                impista.color = colorTo;
            }
            // Nulling this handle ends the window in which a second Close hides the panel at once.
            coFondoPistaNormal = null;
        }
    }



    /// <summary>
    /// Editor menu action: loads both text tables for language xIxLang from
    /// name/stxTrues/&lt;lang&gt; and name/stxFalses/&lt;lang&gt;, with the language name taken
    /// from player.langs0.
    /// </summary>
    [ContextMenu("Lee txts")]
    void LeeTxtsEn()
    {
        string lang = "/" + player.langs0[xIxLang];
        DiscoLangs.LeeDicc(stxTrues, xIxLang, name + "/stxTrues" + lang);
        DiscoLangs.LeeDicc(stxFalses, xIxLang, name + "/stxFalses" + lang);
    }

    private string[] LoadLangFromDisk(string filename= "")
    {               

        // An empty filename selects the default path name/<language>.
        return DiscoLangs.Lee(filename == "" ? name + "/" + player.langs0[xIxLang] : filename);

    }
}
