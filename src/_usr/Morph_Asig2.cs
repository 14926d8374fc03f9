/*
 * Builds a grid of UI Image tiles and animates it between four recorded layouts: state 0 shows
 * origin sprites, state 1 destination sprites, and states 2 and 3 are scattered layouts reached
 * from 0 and 1 respectively. Editor context-menu commands create the tiles from a template, slice
 * two textures into per-tile sprites, and store each tile's anchored position, size and color into
 * horizontal (H) or vertical (V) arrays chosen by player.isVertical. At run time a StartAnim
 * method stops running coroutines, snaps tiles to the starting state with a Get method, then a
 * coroutine lerps every tile toward the target state over timeToAnim seconds and snaps to the end
 * state. All per-tile arrays share the index row * numCols + column and must be at least
 * rtimages.Length long, or the loops throw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Morph : MonoBehaviour
{

    /// <summary>
    /// Its isVertical flag picks which layout arrays (H or V) every Save, Get and animation reads
    /// or writes, and its PlayAudioHud plays the clips.
    /// </summary>
    public naveCtrlr player;
    /// <summary>
    /// clipIn is played only by DoAnimIn; clipOut is played by every other animation coroutine.
    /// </summary>
    public AudioClip clipIn;
    public AudioClip clipOut;

    [Space(10)]
    public RectTransform[] rtimages;
    public Image[] limages;

    [Space(10)]
    public Sprite[] spOrigen;
    public Sprite[] spDestino;

    /// <summary>
    /// Parent of every tile; DeleteMims removes all its children except imTemplate, which is reused
    /// as tile 0.
    /// </summary>
    public Transform tPanelCntnr;
    public Image imTemplate;
    /// <summary>
    /// Placeholder sprite given to freshly created tiles before any sliced sprite exists.
    /// </summary>
    public Sprite spEmpty;


    [Space(10)]
    public Texture2D txtrOrigen;
    public Image imReferenciaOrigen;

    [Space(10)]
    public Texture2D txtrDestino;
    public Image imReferenciaDestino;

    #region Coordenadas Inicio y Fin
    //estado INICIO, posiciones y medidas
    [Space(10)]
    public Vector2[] lposH0;
    public Vector2[] lposV0;
    public Vector2[] lsizeH0;
    public Vector2[] lsizeV0;

    /// <summary>
    /// One color array per state, shared by both orientations, so saving in either orientation
    /// overwrites it.
    /// </summary>
    public Color[] c0;


    //estado FIN, posiciones y medidas
    [Space(10)]
    public Vector2[] lposH1;
    public Vector2[] lposV1;
    public Vector2[] lsizeH1;
    public Vector2[] lsizeV1;

    public Color[] c1;
    #endregion

    #region Coordenadas Inicio y Fin Explosión
    //estado INICIO, posiciones y medidas explosion
    [Space(10)]
    public Vector2[] lposH2;
    public Vector2[] lposV2;
    public Vector2[] lsizeH2;
    public Vector2[] lsizeV2;

    public Color[] c2;


    //estado FIN, posiciones y medidas
    [Space(10)]
    public Vector2[] lposH3;
    public Vector2[] lposV3;
    public Vector2[] lsizeH3;
    public Vector2[] lsizeV3;

    public Color[] c3;
    #endregion



    [Space(10)]
    public int numRows = 8;
    public int numCols = 8;
    /// <summary>
    /// When true and a reference image is set, SaveOrigen and SaveDestino size tiles to the
    /// reference rect instead of the raw slice pixels.
    /// </summary>
    public bool adjustScaleToImRef = true;
    /// <summary>
    /// Seed colors written into c0 and c2 (origin) and c1 and c3 (destination) when CreteImagenes
    /// rebuilds the grid.
    /// </summary>
    public Color colorOrigen = Color.white;
    public Color colorDestino = Color.white;
    [Space(10)]
    public AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public AnimationCurve acOut = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public AnimationCurve acExpl = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public AnimationCurve acAlpha = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    /// <summary>
    /// Duration in seconds, read once when a coroutine starts, so changing it mid-animation does
    /// not affect the running one.
    /// </summary>
    public float timeToAnim = 1;

    /// <summary>
    /// distancia1 and distancia2 bound the random push distance in ExplodeImgs; posicExplode is the
    /// point tiles are pushed away from.
    /// </summary>
    public float distancia1 = 100;
    public float distancia2 = 100;
    public Vector2 posicExplode = Vector2.zero;



    /// <summary>
    /// Animates state 0 to state 1.
    /// </summary>
    [ContextMenu("Start Anim Ini - Fin ")]
    public void StartAnimIn()
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);
        // Stops any running animation so two coroutines never write the same tiles in one frame.
        StopAllCoroutines();

        // Snaps to state 0 so the lerp starts from the exact stored values rather than whatever is
        // on screen.
        GetInicio();
        StartCoroutine(DoAnimIn());
    }

    /// <summary>
    /// Animates state 1 back to state 0, snapping to state 1 first.
    /// </summary>
    [ContextMenu("Start Anim Fin - Ini")]
    public void StartAnimOut()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();

        GetFin();
        StartCoroutine(DoAnimOut());
    }



    /// <summary>
    /// Animates state 0 to scattered state 2.
    /// </summary>
    [ContextMenu("Start Anim Ini - Expl")]
    public void StartAnimIniExpl()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();

        GetInicio();
        StartCoroutine(DoAnimIniExpl());
    }

    /// <summary>
    /// Animates scattered state 2 back to state 0.
    /// </summary>
    [ContextMenu("Start Anim Expl - Ini")]
    public void StartAnimExplIni()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();

        GetInicioExpl();
        StartCoroutine(DoAnimExplIni());
    }

    /// <summary>
    /// Animates state 1 to scattered state 3.
    /// </summary>
    [ContextMenu("Start Anim Fin - Expl")]
    public void StartAnimFinExpl()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();

        GetFin();
        StartCoroutine(DoAnimFinExpl());
    }

    /// <summary>
    /// Animates scattered state 3 back to state 1.
    /// </summary>
    [ContextMenu("Start Anim Expl - Fin")]
    public void StartAnimExplFin()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();

        GetFinExpl();
        StartCoroutine(DoAnimExplFin());
    }


    IEnumerator DoAnimIn()
    {
        // Orientation is read once here, so toggling player.isVertical mid-animation only affects
        // the final GetFin snap.
        Vector2[] lposIni = player.isVertical ? lposV0 : lposH0;
        Vector2[] lsizeIni = player.isVertical ? lsizeV0 : lsizeH0;
        Vector2[] lposFin = player.isVertical ? lposV1 : lposH1;
        Vector2[] lsizeFin = player.isVertical ? lsizeV1 : lsizeH1;

        float duration = timeToAnim;
        float starttime = Time.time;
        float half = duration * 0.5f;
        bool changedSp = false;

        int ll = rtimages.Length;

        if (clipIn != null)
        {
            player.PlayAudioHud(clipIn);
        }

        while (true)
        {
            float ctime = Time.time - starttime;
            // The loop exits on the first frame past the duration, so the last lerp may stop short
            // of factor 1; GetFin afterwards snaps tiles exactly to state 1.
            if (ctime > duration) break;

            float factor = ac.Evaluate(ctime / duration);
            bool ahora = false;
            // ahora is true for exactly one frame: the first with ctime at or past half. With
            // timeToAnim 1, a frame at 0.52 s swaps every sprite once and changedSp blocks further
            // swaps.
            if (ctime >= half && !changedSp)
            {
                ahora = true;
                changedSp = true;
            }

            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = Vector2.Lerp(lposIni[a], lposFin[a], factor);
                rtimages[a].sizeDelta = Vector2.Lerp(lsizeIni[a], lsizeFin[a], factor);
                Color c = Color.Lerp(c0[a], c1[a], factor);
                // Alpha ignores the lerped color and follows acAlpha on raw normalized time, so
                // fading is shaped independently of the position easing.
                float cfac = acAlpha.Evaluate(ctime / duration);
                c.a = cfac;
                limages[a].color = c;
                if (ahora)
                {
                    limages[a].sprite = spDestino[a];
                }


            }
            // A zero-second wait resumes the coroutine on a later frame, giving one update per
            // frame.
            yield return new WaitForSeconds(0.0f);
        }
        GetFin();
    }


    /// <summary>
    /// Mirror of DoAnimIn using the same state 0 and 1 arrays but lerping from state 1 to state 0
    /// with acOut, swapping to origin sprites at the halfway frame.
    /// </summary>
    IEnumerator DoAnimOut()
    {
        Vector2[] lposIni = player.isVertical ? lposV0 : lposH0;
        Vector2[] lsizeIni = player.isVertical ? lsizeV0 : lsizeH0;
        Vector2[] lposFin = player.isVertical ? lposV1 : lposH1;
        Vector2[] lsizeFin = player.isVertical ? lsizeV1 : lsizeH1;

        float duration = timeToAnim;
        float starttime = Time.time;
        float half = duration * 0.5f;
        bool changedSp = false;

        int ll = rtimages.Length;

        if (clipOut != null)
        {
            player.PlayAudioHud(clipOut);
        }

        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float factor = acOut.Evaluate(ctime / duration);
            bool ahora = false;
            if (ctime >= half && !changedSp)
            {
                ahora = true;
                changedSp = true;
            }

            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = Vector2.Lerp(lposFin[a], lposIni[a], factor);
                rtimages[a].sizeDelta = Vector2.Lerp(lsizeFin[a], lsizeIni[a], factor);
                Color c = Color.Lerp(c1[a], c0[a], factor);
                // acAlpha is evaluated on the same forward time as in DoAnimIn, so both directions
                // share one alpha curve.
                float cfac = acAlpha.Evaluate(ctime / duration);
                c.a = cfac;
                limages[a].color = c;
                if (ahora)
                {
                    limages[a].sprite = spOrigen[a];
                }


            }
            yield return new WaitForSeconds(0.0f);
        }
        // Snaps to exact state 0 values, including origin sprites and c0 colors.
        GetInicio();
        yield return new WaitForSeconds(0.0f);

    }


    /// <summary>
    /// Moves tiles from state 0 to state 2; only position and size are lerped, so sprites and
    /// colors stay as GetInicio set them until the final snap.
    /// </summary>
    IEnumerator DoAnimIniExpl()
    {
        Vector2[] lposIni = player.isVertical ? lposV0 : lposH0;
        Vector2[] lsizeIni = player.isVertical ? lsizeV0 : lsizeH0;
        Vector2[] lposFin = player.isVertical ? lposV2 : lposH2;
        Vector2[] lsizeFin = player.isVertical ? lsizeV2 : lsizeH2;

        float duration = timeToAnim;
        float starttime = Time.time;

        int ll = rtimages.Length;

        if (clipOut != null)
        {
            player.PlayAudioHud(clipOut);
        }

        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float factor = acOut.Evaluate(ctime / duration);

            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = Vector2.Lerp(lposIni[a], lposFin[a], factor);
                rtimages[a].sizeDelta = Vector2.Lerp(lsizeIni[a], lsizeFin[a], factor);


            }
            yield return new WaitForSeconds(0.0f);
        }
        // The snap applies c2 colors and origin sprites, which may jump if c2 differs from c0.
        GetInicioExpl();
        yield return new WaitForSeconds(0.0f);

    }


    /// <summary>
    /// Reverses DoAnimIniExpl: lposFin here holds state 2 and the lerp runs from it back to state
    /// 0.
    /// </summary>
    IEnumerator DoAnimExplIni()
    {
        Vector2[] lposIni = player.isVertical ? lposV0 : lposH0;
        Vector2[] lsizeIni = player.isVertical ? lsizeV0 : lsizeH0;
        Vector2[] lposFin = player.isVertical ? lposV2 : lposH2;
        Vector2[] lsizeFin = player.isVertical ? lsizeV2 : lsizeH2;

        float duration = timeToAnim;
        float starttime = Time.time;

        int ll = rtimages.Length;

        if (clipOut != null)
        {
            player.PlayAudioHud(clipOut);
        }

        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float factor = acOut.Evaluate(ctime / duration);

            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = Vector2.Lerp(lposFin[a], lposIni[a], factor);
                rtimages[a].sizeDelta = Vector2.Lerp(lsizeFin[a], lsizeIni[a], factor);


            }
            yield return new WaitForSeconds(0.0f);
        }
        GetInicio();
        yield return new WaitForSeconds(0.0f);

    }


    /// <summary>
    /// Moves tiles from state 1 to state 3 by position and size only; the final GetFinExpl applies
    /// c3 colors.
    /// </summary>
    IEnumerator DoAnimFinExpl()
    {
        Vector2[] lposIni = player.isVertical ? lposV1 : lposH1;
        Vector2[] lsizeIni = player.isVertical ? lsizeV1 : lsizeH1;
        Vector2[] lposFin = player.isVertical ? lposV3 : lposH3;
        Vector2[] lsizeFin = player.isVertical ? lsizeV3 : lsizeH3;

        float duration = timeToAnim;
        float starttime = Time.time;

        int ll = rtimages.Length;

        if (clipOut != null)
        {
            player.PlayAudioHud(clipOut);
        }

        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float factor = acOut.Evaluate(ctime / duration);

            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = Vector2.Lerp(lposIni[a], lposFin[a], factor);
                rtimages[a].sizeDelta = Vector2.Lerp(lsizeIni[a], lsizeFin[a], factor);


            }
            yield return new WaitForSeconds(0.0f);
        }
        GetFinExpl();
        yield return new WaitForSeconds(0.0f);

    }

    /// <summary>
    /// Reverses DoAnimFinExpl: lerps from state 3 back to state 1, then snaps to state 1.
    /// </summary>
    IEnumerator DoAnimExplFin()
    {
        Vector2[] lposIni = player.isVertical ? lposV1 : lposH1;
        Vector2[] lsizeIni = player.isVertical ? lsizeV1 : lsizeH1;
        Vector2[] lposFin = player.isVertical ? lposV3 : lposH3;
        Vector2[] lsizeFin = player.isVertical ? lsizeV3 : lsizeH3;

        float duration = timeToAnim;
        float starttime = Time.time;

        int ll = rtimages.Length;

        if (clipOut != null)
        {
            player.PlayAudioHud(clipOut);
        }

        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;

            float factor = acOut.Evaluate(ctime / duration);

            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = Vector2.Lerp(lposFin[a], lposIni[a], factor);
                rtimages[a].sizeDelta = Vector2.Lerp(lsizeFin[a], lsizeIni[a], factor);

            }
            yield return new WaitForSeconds(0.0f);
        }
        GetFin();
        yield return new WaitForSeconds(0.0f);

    }



    /// <summary>
    /// Rebuilds the grid, discarding every saved layout and sprite, since all per-tile arrays are
    /// reallocated at numRows * numCols and left zeroed.
    /// </summary>
    [ContextMenu("Create Images")]
    public void CreteImagenes()
    {
        int ll = numRows * numCols;

        // Clears old tiles before creating new ones; the template survives because DeleteMims
        // skips it.
        DeleteMims(this.tPanelCntnr, imTemplate);

        limages = new Image[ll];
        rtimages = new RectTransform[ll];


        c0 = new Color[ll];
        c1 = new Color[ll];
        c2 = new Color[ll];
        c3 = new Color[ll];

        for (int a = 0; a < ll; a++)
        {
            // Chained assignment gives states 0 and 2 the origin color and states 1 and 3 the
            // destination color.
            c0[a] = c2[a] = this.colorOrigen;
            c1[a] = c3[a] = this.colorDestino;
        }
        spOrigen = new Sprite[ll];
        spDestino = new Sprite[ll];

        lposH0 = new Vector2[ll];
        lposV0 = new Vector2[ll];

        lsizeH0 = new Vector2[ll];
        lsizeV0 = new Vector2[ll];

        lposH1 = new Vector2[ll];
        lposV1 = new Vector2[ll];

        lsizeH1 = new Vector2[ll];
        lsizeV1 = new Vector2[ll];


        lposH2 = new Vector2[ll];
        lposV2 = new Vector2[ll];

        lsizeH2 = new Vector2[ll];
        lsizeV2 = new Vector2[ll];

        lposH3 = new Vector2[ll];
        lposV3 = new Vector2[ll];

        lsizeH3 = new Vector2[ll];
        lsizeV3 = new Vector2[ll];

        // New tiles are 64 by 64 and all stacked at the panel origin; real layout comes later from
        // SaveOrigen, SaveDestino or hand placement plus a SaveEsc call.
        int nh = 64;
        int nw = 64;
        for (int r = 0; r < numRows; r++)
        {

            for (int c = 0; c < numCols; c++)
            {
                // Row-major index: in an 8x8 grid, row 2 column 3 gives 2 * 8 + 3 = 19.
                int ix = r * numCols + c;
                // The template itself becomes tile 0, so only ll - 1 clones are made.
                Image mim = ix == 0 ? imTemplate : Instantiate(imTemplate);
                // Passing false keeps local values, so the following zeroing places the tile at
                // the panel's origin.
                mim.transform.SetParent(this.tPanelCntnr, false);
                mim.transform.localPosition = Vector3.zero;
                mim.transform.localEulerAngles = Vector3.zero;
                mim.sprite = spEmpty;
                mim.rectTransform.sizeDelta = new Vector2(nw, nh);

                if (ix >= 0 && ix < ll)
                {
                    limages[ix] = mim;
                    rtimages[ix] = mim.rectTransform;
                }

            }
        }

    }

    [ContextMenu("Delete Mims1")]
    public void DeleteMims1()
    {
        DeleteMims(this.tPanelCntnr, imTemplate);
    }

    /// <summary>
    /// The imTemplate parameter shadows the field of the same name; only the passed one is spared.
    /// </summary>
    public void DeleteMims(Transform panelParent, Image imTemplate)
    {
        // Outside play mode Unity does not allow Destroy, so DestroyImmediate is used in the
        // editor.
        bool usarDestroyInmediato = !Application.isPlaying;

        // Children are collected before destroying because DestroyImmediate removes a child at
        // once and would shift the indices being iterated.
        List<Transform> ls = new List<Transform>();
        int cc = panelParent.childCount;
        for (int a = 0; a < cc; a++)
        {
            if (!panelParent.GetChild(a).Equals(imTemplate.transform))
            {
                ls.Add(panelParent.GetChild(a));
            }
        }

        int ll = ls.Count;
        for (int a = 0; a < ll; a++)
        {
            if (usarDestroyInmediato == true)
            {
                DestroyImmediate(ls[a].gameObject);
            }
            else
            {
                Destroy(ls[a].gameObject);
            }

        }
        ls = null;
    }

    /// <summary>
    /// Writes into the existing spOrigen and spDestino arrays, so CreteImagenes must have sized
    /// them to numRows * numCols first.
    /// </summary>
    [ContextMenu("Create Sprites")]
    public void CreteSprites()
    {
        CreteSpritesFromTexture(txtrOrigen, imReferenciaOrigen, this.adjustScaleToImRef, spOrigen);
        CreteSpritesFromTexture(txtrDestino, imReferenciaDestino, this.adjustScaleToImRef, spDestino);
    }

    public void CreteSpritesFromTexture(Texture2D txtr, Image imRef, bool adjustScale, Sprite[] sps)
    {

        // A missing texture only logs and leaves the sprite array unchanged.
        if (txtr == null)
        {
            Debug.Log("CreteSpritesFromTexture >> texture  >> null");
            return;
        }

        int tH = txtr.height;
        int tW = txtr.width;
        Debug.Log("CreteSpritesFromTexture >>  tH= " + tH + "    tW= " + tW);
        // Integer division drops leftover pixels: a 500-pixel-tall texture with 8 rows gives spH
        // 62, leaving 4 bottom pixels unused.
        int spH = tH / numRows;
        int spW = tW / numCols;
        Debug.Log("CreteSpritesFromTexture >>  spH= " + spH + "    spW= " + spW);
        for (int r = 0; r < numRows; r++)
        {

            for (int c = 0; c < numCols; c++)
            {
                int ix = r * numCols + c;
                int posX = c * spW;

                // Texture rects start at the bottom-left, so rows are counted from the top: 512
                // tall with 8 rows puts row 0 at posY 448 and row 7 at posY 0.
                int posY = tH - spH - r * (spH);
                // Each sprite has a centred pivot and 100 pixels per unit.
                sps[ix] = Sprite.Create(txtr, new Rect(posX, posY, spW, spH), new Vector2(0.5f, 0.5f), 100.0f);
            }
        }
    }

    /// <summary>
    /// Lays out tiles as a centred grid showing origin sprites and records the result as state 0
    /// for the current orientation; txtrOrigen must be assigned.
    /// </summary>
    [ContextMenu("Save Origen")]
    public void SaveOrigen()
    {
        int tH = txtrOrigen.height;
        int tW = txtrOrigen.width;
        Debug.Log("CreteSpritesFromTexture >>  tH= " + tH + "    tW= " + tW);
        int spH = tH / numRows;
        int spW = tW / numCols;
        Debug.Log("CreteSpritesFromTexture >>  spH= " + spH + "    spW= " + spW);

        int bestImH = spH;
        int bestImW = spW;
        if (this.imReferenciaOrigen != null && this.adjustScaleToImRef == true)
        {
            int imRefRectH = Mathf.FloorToInt(this.imReferenciaOrigen.rectTransform.rect.height);
            int imRefRectW = Mathf.FloorToInt(this.imReferenciaOrigen.rectTransform.rect.width);

            // Scales the slice to the reference rect, multiplying before dividing to keep integer
            // precision: spH 64 from a 512 texture with a 256-high reference gives 64 * 256 / 512
            // = 32.
            bestImH = spH * imRefRectH / tH;
            bestImW = spW * imRefRectW / tW;
        }

        for (int r = 0; r < numRows; r++)
        {

            for (int c = 0; c < numCols; c++)
            {
                int ix = r * numCols + c;

                SaveOrigenItem(ix, bestImH, bestImW, r, c, numRows, numCols);

            }
        }

    }

    /// <summary>
    /// Same as SaveOrigen for the destination texture and reference, recording state 1.
    /// </summary>
    [ContextMenu("Save Destino")]
    public void SaveDestino()
    {

        int tH = txtrDestino.height;
        int tW = txtrDestino.width;
        Debug.Log("CreteSpritesFromTexture >>  tH= " + tH + "    tW= " + tW);
        int spH = tH / numRows;
        int spW = tW / numCols;
        Debug.Log("CreteSpritesFromTexture >>  spH= " + spH + "    spW= " + spW);


        int bestImH = spH;
        int bestImW = spW;
        if (this.imReferenciaDestino != null && this.adjustScaleToImRef == true)
        {
            int imRefRectH = Mathf.FloorToInt(this.imReferenciaDestino.rectTransform.rect.height);
            int imRefRectW = Mathf.FloorToInt(this.imReferenciaDestino.rectTransform.rect.width);

            bestImH = spH * imRefRectH / tH;
            bestImW = spW * imRefRectW / tW;
        }

        for (int r = 0; r < numRows; r++)
        {

            for (int c = 0; c < numCols; c++)
            {
                int ix = r * numCols + c;
                SaveDestinoItem(ix, bestImH, bestImW, r, c, numRows, numCols);

            }
        }
    }

    /// <summary>
    /// Places one tile at its grid cell centred on the parent and saves its position, size and
    /// current color into state 0.
    /// </summary>
    public void SaveOrigenItem(int ix, int imH, int imW, int imRow, int imCol, int maxRows, int maxCols)
    {
        Image img = limages[ix];
        img.sprite = this.spOrigen[ix];
        img.rectTransform.sizeDelta = new Vector2(imW, imH);
        // x = -((cols - 1) * w / 2) + col * w and y mirrors it downward: 8 columns of width 32
        // span -112 to 112, with row 0 at the top (y = 112). Integer halving truncates odd totals.
        img.rectTransform.anchoredPosition = new Vector2(-((maxCols - 1) * imW / 2) + (imCol) * imW, ((maxRows - 1) * imH / 2) - (imRow) * imH);

        // The tile's current color is stored, not colorOrigen.
        c0[ix] = limages[ix].color;
        if (player.isVertical)
        {
            lposV0[ix] = rtimages[ix].anchoredPosition;
            lsizeV0[ix] = rtimages[ix].sizeDelta;
        }
        else
        {
            lposH0[ix] = rtimages[ix].anchoredPosition;
            lsizeH0[ix] = rtimages[ix].sizeDelta;
        }

    }

    /// <summary>
    /// Same layout as SaveOrigenItem, storing destination sprite placement into state 1.
    /// </summary>
    public void SaveDestinoItem(int ix, int imH, int imW, int imRow, int imCol, int maxRows, int maxCols)
    {
        Image img = limages[ix];
        img.sprite = this.spDestino[ix];
        img.rectTransform.sizeDelta = new Vector2(imW, imH);
        img.rectTransform.anchoredPosition = new Vector2(-((maxCols - 1) * imW / 2) + (imCol) * imW, ((maxRows - 1) * imH / 2) - (imRow) * imH);

        c1[ix] = limages[ix].color;
        if (player.isVertical)
        {
            lposV1[ix] = rtimages[ix].anchoredPosition;
            lsizeV1[ix] = rtimages[ix].sizeDelta;
        }
        else
        {
            lposH1[ix] = rtimages[ix].anchoredPosition;
            lsizeH1[ix] = rtimages[ix].sizeDelta;
        }

    }

    /// <summary>
    /// Captures whatever is on screen as state 0 for the current orientation, so hand-arranged
    /// layouts can be recorded; arrays are reallocated to rtimages.Length.
    /// </summary>
    [ContextMenu("Save Images Inicio")]
    public void SaveEsc0()
    {
        int ll = rtimages.Length;
        if (player.isVertical)
        {
            lposV0 = new Vector2[ll];
            lsizeV0 = new Vector2[ll];
            c0 = new Color[ll];
            for (int a = 0; a < ll; a++)
            {
                lposV0[a] = rtimages[a].anchoredPosition;
                lsizeV0[a] = rtimages[a].sizeDelta;
                c0[a] = limages[a].color;
            }
        }
        else
        {
            lposH0 = new Vector2[ll];
            lsizeH0 = new Vector2[ll];
            c0 = new Color[ll];
            for (int a = 0; a < ll; a++)
            {
                lposH0[a] = rtimages[a].anchoredPosition;
                lsizeH0[a] = rtimages[a].sizeDelta;
                c0[a] = limages[a].color;
            }
        }

    }


    /// <summary>
    /// Captures the on-screen layout as state 1.
    /// </summary>
    [ContextMenu("Save Images Fin")]
    public void SaveEsc1()
    {
        int ll = rtimages.Length;
        if (player.isVertical)
        {
            lposV1 = new Vector2[ll];
            lsizeV1 = new Vector2[ll];
            c1 = new Color[ll];
            for (int a = 0; a < ll; a++)
            {
                lposV1[a] = rtimages[a].anchoredPosition;
                lsizeV1[a] = rtimages[a].sizeDelta;
                c1[a] = limages[a].color;
            }
        }
        else
        {
            lposH1 = new Vector2[ll];
            lsizeH1 = new Vector2[ll];
            c1 = new Color[ll];
            for (int a = 0; a < ll; a++)
            {
                lposH1[a] = rtimages[a].anchoredPosition;
                lsizeH1[a] = rtimages[a].sizeDelta;
                c1[a] = limages[a].color;
            }
        }
    }

    /// <summary>
    /// Captures the on-screen layout as state 2, for example after ExplodeImgs has scattered state
    /// 0.
    /// </summary>
    [ContextMenu("Save Images Inicio Expl")]
    public void SaveEsc2()
    {
        int ll = rtimages.Length;
        if (player.isVertical)
        {
            lposV2 = new Vector2[ll];
            lsizeV2 = new Vector2[ll];
            c2 = new Color[ll];
            for (int a = 0; a < ll; a++)
            {
                lposV2[a] = rtimages[a].anchoredPosition;
                lsizeV2[a] = rtimages[a].sizeDelta;
                c2[a] = limages[a].color;
            }
        }
        else
        {
            lposH2 = new Vector2[ll];
            lsizeH2 = new Vector2[ll];
            c2 = new Color[ll];
            for (int a = 0; a < ll; a++)
            {
                lposH2[a] = rtimages[a].anchoredPosition;
                lsizeH2[a] = rtimages[a].sizeDelta;
                c2[a] = limages[a].color;
            }
        }
    }

    /// <summary>
    /// Captures the on-screen layout as state 3.
    /// </summary>
    [ContextMenu("Save Images Fin Expl")]
    public void SaveEsc3()
    {
        int ll = rtimages.Length;
        if (player.isVertical)
        {
            lposV3 = new Vector2[ll];
            lsizeV3 = new Vector2[ll];
            c3 = new Color[ll];
            for (int a = 0; a < ll; a++)
            {
                lposV3[a] = rtimages[a].anchoredPosition;
                lsizeV3[a] = rtimages[a].sizeDelta;
                c3[a] = limages[a].color;
            }
        }
        else
        {
            lposH3 = new Vector2[ll];
            lsizeH3 = new Vector2[ll];
            c3 = new Color[ll];
            for (int a = 0; a < ll; a++)
            {
                lposH3[a] = rtimages[a].anchoredPosition;
                lsizeH3[a] = rtimages[a].sizeDelta;
                c3[a] = limages[a].color;
            }
        }
    }

    /// <summary>
    /// Snaps every tile to state 0 with origin sprites; used to begin and to end animations.
    /// </summary>
    [ContextMenu("Get Images Inicio")]
    public void GetInicio()
    {
        int ll = rtimages.Length;

        if (player.isVertical)
        {
            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = lposV0[a];
                rtimages[a].sizeDelta = lsizeV0[a];
                limages[a].sprite = spOrigen[a];
                limages[a].color = c0[a];
            }
        }
        else
        {
            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = lposH0[a];
                rtimages[a].sizeDelta = lsizeH0[a];
                limages[a].sprite = spOrigen[a];
                limages[a].color = c0[a];
            }
        }


    }

    /// <summary>
    /// Snaps every tile to state 1 with destination sprites.
    /// </summary>
    [ContextMenu("Get Images Fin")]
    public void GetFin()
    {
        int ll = rtimages.Length;

        if (player.isVertical)
        {
            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = lposV1[a];
                rtimages[a].sizeDelta = lsizeV1[a];
                limages[a].sprite = spDestino[a];
                limages[a].color = c1[a];
            }
        }
        else
        {
            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = lposH1[a];
                rtimages[a].sizeDelta = lsizeH1[a];
                limages[a].sprite = spDestino[a];
                limages[a].color = c1[a];
            }
        }

    }

    /// <summary>
    /// Snaps to state 2, which keeps origin sprites but uses c2 colors.
    /// </summary>
    [ContextMenu("Get Images Inicio Expl")]
    public void GetInicioExpl()
    {
        int ll = rtimages.Length;

        if (player.isVertical)
        {
            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = lposV2[a];
                rtimages[a].sizeDelta = lsizeV2[a];
                limages[a].sprite = spOrigen[a];
                limages[a].color = c2[a];
            }
        }
        else
        {
            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = lposH2[a];
                rtimages[a].sizeDelta = lsizeH2[a];
                limages[a].sprite = spOrigen[a];
                limages[a].color = c2[a];
            }
        }

    }

    /// <summary>
    /// Snaps to state 3, which keeps destination sprites but uses c3 colors.
    /// </summary>
    [ContextMenu("Get Images Fin Expl")]
    public void GetFinExpl()
    {
        int ll = rtimages.Length;

        if (player.isVertical)
        {
            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = lposV3[a];
                rtimages[a].sizeDelta = lsizeV3[a];
                limages[a].sprite = spDestino[a];
                limages[a].color = c3[a];
            }
        }
        else
        {
            for (int a = 0; a < ll; a++)
            {
                rtimages[a].anchoredPosition = lposH3[a];
                rtimages[a].sizeDelta = lsizeH3[a];
                limages[a].sprite = spDestino[a];
                limages[a].color = c3[a];
            }
        }


    }



    /// <summary>
    /// Pushes each tile straight away from posicExplode by a random distance; only live positions
    /// change until a SaveEsc method records them.
    /// </summary>
    [ContextMenu("Explode Images")]
    public void ExplodeImgs()
    {
        int ll = rtimages.Length;

        for (int a = 0; a < ll; a++)
        {
            Vector2 pos = rtimages[a].anchoredPosition;
            // A tile exactly at posicExplode normalizes to a zero vector and so does not move.
            Vector2 dir = (pos - posicExplode).normalized;
            // Example: a tile at (100, 0) with the centre at zero and a drawn distance of 150
            // moves to (250, 0).
            Vector2 pos2 = pos + dir * Random.Range(distancia1, distancia2);
            rtimages[a].anchoredPosition = pos2;
        }
    }

    /// <summary>
    /// Creates one tile with its sprite, size and centred grid position in a single step, combining
    /// CreteImagenes creation with SaveOrigenItem layout but saving no state.
    /// </summary>
    private void CreateMimImg(Transform panelParent, Image imTemplate, Sprite sp, Image[] imArr, RectTransform[] imRts, int ix, int imH, int imW, int imRow, int imCol, int maxRows, int maxCols)
    {
        Image mim = ix == 0 ? imTemplate : Instantiate(imTemplate);
        mim.transform.SetParent(panelParent, false);
        mim.transform.localPosition = Vector3.zero;
        mim.transform.localEulerAngles = Vector3.zero;
        mim.sprite = sp;
        mim.rectTransform.sizeDelta = new Vector2(imW, imH);
        mim.rectTransform.anchoredPosition = new Vector2(-((maxCols - 1) * imW / 2) + (imCol) * imW, ((maxRows - 1) * imH / 2) - (imRow) * imH);

        // A null imArr counts as length 0, so the tile is created but not stored in any array.
        int ll = imArr != null ? imArr.Length : 0;
        if (ix >= 0 && ix < ll)
        {
            imArr[ix] = mim;
            imRts[ix] = mim.rectTransform;
        }
    }
}
