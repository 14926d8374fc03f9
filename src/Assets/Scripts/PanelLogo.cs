/*
 * Moves a set of UI images between two saved layouts, a start and an end, choosing the vertical or
 * horizontal set of arrays from player.isVertical. Editor context-menu actions collect the images
 * by child name and capture their anchored positions and sizes into those arrays, and the Get
 * methods write them back. The Start methods stop any running tween, snap the images to one layout
 * and run a coroutine that interpolates only positions toward the other. The outgoing animation
 * ends by resetting to the start layout and deactivating the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PanelLogo : MonoBehaviour {

    /// <summary>
    /// Supplies isVertical, which picks the array set every method reads or writes, and
    /// PlayAudioHud, which plays the in and out clips.
    /// </summary>
    public naveCtrlr player;

    public AudioClip clipIn;
    public AudioClip clipOut;

    /// <summary>
    /// Parallel arrays filled by ReadImagesArray. The length of rtimages drives every loop, so each
    /// saved array used with it needs at least as many entries or indexing throws.
    /// </summary>
    public RectTransform[] rtimages;
    public Image[] limages;

    [Space(10f)]
    public Vector2[] lposVr;
    public Vector2[] lsizeVr;
    public Vector2[] lposHr;
    public Vector2[] lsizeHr;

    [Space(10f)]
    public Vector2[] lposH0;
    public Vector2[] lposV0;
    public Vector2[] lsizeH0;
    public Vector2[] lsizeV0;

    [Space(10f)]
    public Vector2[] lposH1;
    public Vector2[] lposV1;
    public Vector2[] lsizeH1;
    public Vector2[] lsizeV1;




    [Space(10f)]
    public string imgsPrefix = "Image_";

    [Space(10f)]
    public AnimationCurve ac = AnimationCurve.EaseInOut(0,0,1,1);
    public AnimationCurve acOut = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float timeToAnim = 1;
    /// <summary>
    /// Lower and upper bounds of the random push distance used by ExplodeImgs.
    /// </summary>
    public float distancia1 = 100,distancia2 = 100;
    public Vector2 posicExplode = Vector2.zero;



    [ContextMenu("Start Anim In")]
    public void StartAnimIn() {

        // Stopping first keeps an unfinished tween from overwriting the snapped layout on its next
        // frame.
        StopAllCoroutines();

        GetInicio();

        StartCoroutine(DoAnimIn());
    }

    [ContextMenu("Start 0 Anim In ")]
    public void Start0AnimIn() {

        // Activation comes first because Unity cannot start a coroutine on an inactive object.
        // Unlike StartAnimIn, this path also plays clipIn.
        gameObject.SetActive(true);
        StopAllCoroutines();

        GetInicio();

        StartCoroutine(DoAnimIn0());
    }


    [ContextMenu("Start 0 Anim Out")]
    public void StartAnimOut() {

        gameObject.SetActive(true);
        StopAllCoroutines();

        GetFin();

        StartCoroutine(DoAnimOut());
    }


    IEnumerator DoAnimIn0() {

        // Only anchored positions are tweened; sizes stay at whatever GetInicio applied until
        // GetFin runs at the end.
        Vector2[] lposIni = player.isVertical ? lposV0 : lposH0;
        Vector2[] lposFin = player.isVertical ? lposV1 : lposH1;


        float duration = timeToAnim;
        float starttime = Time.time;

        int ll = rtimages.Length;

        if (clipIn != null) {
            player.PlayAudioHud(clipIn);
        }

        while (true) {
            float ctime = Time.time - starttime;
            // The last frame inside the loop usually stops short of factor 1, so GetFin afterwards
            // snaps to the exact end pose.
            if (ctime > duration) {
                break;
            }

            // With timeToAnim 1 and 0.5 s elapsed, the default EaseInOut curve gives 0.5, putting
            // each image halfway.
            float factor = ac.Evaluate(ctime / duration);
            for (int a = 0; a < ll; a++) {
                rtimages[a].anchoredPosition = Vector2.Lerp(lposIni[a], lposFin[a], factor);
            }

            // Yields until the next frame.
            yield return new WaitForSeconds(0);
        }

        GetFin();
    }

    IEnumerator DoAnimIn() {

        Vector2[] lposIni = player.isVertical ? lposV0 : lposH0;
        Vector2[] lposFin = player.isVertical ? lposV1 : lposH1;


        float duration = timeToAnim;
        float starttime = Time.time;

        int ll = rtimages.Length;

        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }

            float factor = ac.Evaluate(ctime / duration);
            for (int a = 0; a < ll; a++) {
                rtimages[a].anchoredPosition = Vector2.Lerp(lposIni[a], lposFin[a], factor);
            }

            yield return new WaitForSeconds(0);
        }

        GetFin();
    }

    IEnumerator DoAnimOut() {

        Vector2[] lposIni = player.isVertical ? lposV0 : lposH0;
        Vector2[] lposFin = player.isVertical ? lposV1 : lposH1;



        float duration = timeToAnim;
        float starttime = Time.time;

        int ll = rtimages.Length;

        if (clipOut != null) {
            player.PlayAudioHud(clipOut);
        }


        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }

            float factor = acOut.Evaluate(ctime / duration);
            for (int a = 0; a < ll; a++) {
                // The arguments are reversed, so a factor of 0 is the end pose and 1 is the start
                // pose.
                rtimages[a].anchoredPosition = Vector2.Lerp(lposFin[a], lposIni[a], factor);
            }

            yield return new WaitForSeconds(0);
        }

        // Restores start positions and sizes, so the next in animation begins from a consistent
        // state. The panel then waits one more frame before hiding.
        GetInicio();

        yield return new WaitForSeconds(0);

        gameObject.SetActive(false);
    }

    [ContextMenu("Read Images Array")]
    void ReadImagesArray() {
        // The first pass counts the matches so the arrays can be sized exactly. For children
        // Image_A, Label and Image_B with the default prefix, ls is 2. If nothing matches, the old
        // arrays are kept.
        int ls = 0;
        for (int a = 0; a < transform.childCount; a++) {
            if (transform.GetChild(a).name.StartsWith(imgsPrefix)) {
                ls++;
            }
        }

        if (ls <= 0) {
            return;
        }

        limages = new Image[ls];
        rtimages = new RectTransform[ls];

        int b = 0;
        for (int a = 0; a < transform.childCount; a++) {
            if (transform.GetChild(a).name.StartsWith(imgsPrefix)) {
                limages[b] = transform.GetChild(a).GetComponent<Image>();
                rtimages[b] = transform.GetChild(a).GetComponent<RectTransform>();
                b++;
            }
        }
    }

    [ContextMenu("Save Images Referencia")]
    void SaveRef() {
        int ll = rtimages.Length;
        // Captures the current on-screen layout into the current orientation's reference arrays.
        // Arrange the panel and run this once per orientation.
        if (player.isVertical) {
            lposVr = new Vector2[ll];
            lsizeVr = new Vector2[ll];

            for (int a = 0; a < ll; a++) {
                lposVr[a] = rtimages[a].anchoredPosition;
                lsizeVr[a] = rtimages[a].sizeDelta;
            }
        }
        else {
            lposHr = new Vector2[ll];
            lsizeHr = new Vector2[ll];

            for (int a = 0; a < ll; a++) {
                lposHr[a] = rtimages[a].anchoredPosition;
                lsizeHr[a] = rtimages[a].sizeDelta;
            }
        }
    }
	
	[ContextMenu("Save Images Inicio")]
    void SaveEsc0() {
        // Captures the current layout as the start pose for the current orientation.
        int ll = rtimages.Length;
        if (player.isVertical) {
            lposV0 = new Vector2[ll];
            lsizeV0 = new Vector2[ll];

            for (int a = 0; a < ll; a++) {
                lposV0[a] = rtimages[a].anchoredPosition;
                lsizeV0[a] = rtimages[a].sizeDelta;
            }
        }
        else {
            lposH0 = new Vector2[ll];
            lsizeH0 = new Vector2[ll];

            for (int a = 0; a < ll; a++) {
                lposH0[a] = rtimages[a].anchoredPosition;
                lsizeH0[a] = rtimages[a].sizeDelta;
            }
        }
    }
	
	[ContextMenu("Save Images Fin")]
    void SaveEsc1() {
        // Captures the current layout as the end pose for the current orientation.
        int ll = rtimages.Length;
        if (player.isVertical) {
            lposV1 = new Vector2[ll];
            lsizeV1 = new Vector2[ll];

            for (int a = 0; a < ll; a++) {
                lposV1[a] = rtimages[a].anchoredPosition;
                lsizeV1[a] = rtimages[a].sizeDelta;
            }
        }
        else {
            lposH1 = new Vector2[ll];
            lsizeH1 = new Vector2[ll];

            for (int a = 0; a < ll; a++) {
                lposH1[a] = rtimages[a].anchoredPosition;
                lsizeH1[a] = rtimages[a].sizeDelta;
            }
        }
    }
	

    [ContextMenu("Get Images Referencia")]
    void GetRef() {
        // Applies the stored reference positions and sizes for the current orientation.
        int ll = rtimages.Length;
        if (player.isVertical) {
            for (int a = 0; a < ll; a++) {
                 rtimages[a].anchoredPosition = lposVr[a];
                 rtimages[a].sizeDelta = lsizeVr[a];
            }
        }
        else {
            for (int a = 0; a < ll; a++) {
                 rtimages[a].anchoredPosition = lposHr[a];
                 rtimages[a].sizeDelta = lsizeHr[a];
            }
        }
    }
	
	[ContextMenu("Get Images Inicio")]
    void GetInicio() {
        // Snaps the images to the start pose, including sizes. This is the starting point for both
        // in animations.
        int ll = rtimages.Length;
        if (player.isVertical) {
            for (int a = 0; a < ll; a++) {
                 rtimages[a].anchoredPosition = lposV0[a];
                 rtimages[a].sizeDelta = lsizeV0[a];
            }
        }
        else {
            for (int a = 0; a < ll; a++) {
                 rtimages[a].anchoredPosition = lposH0[a];
                 rtimages[a].sizeDelta = lsizeH0[a];
            }
        }
    }

    [ContextMenu("Get Images Fin")]
    void GetFin() {
        // Snaps the images to the end pose. It runs before the out tween and at the end of each in
        // tween.
        int ll = rtimages.Length;
        if (player.isVertical) {
            for (int a = 0; a < ll; a++) {
                rtimages[a].anchoredPosition = lposV1[a];
                rtimages[a].sizeDelta = lsizeV1[a];
            }
        }
        else {
            for (int a = 0; a < ll; a++) {
                rtimages[a].anchoredPosition = lposH1[a];
                rtimages[a].sizeDelta = lsizeH1[a];
            }
        }
    }


    [ContextMenu("Explode Images")]
    void ExplodeImgs() {
        int ll = rtimages.Length;

        for (int a = 0; a < ll; a++) {
            Vector2 v = rtimages[a].anchoredPosition;

            // Direction from the explosion centre. An image sitting exactly on posicExplode gets a
            // zero vector and does not move.
            Vector2 v2 = (v - posicExplode).normalized;

            // With v at (30,40), posicExplode at zero and both distances 100, the direction is
            // (0.6,0.8) and the new position is (90,120).
            Vector2 v3 = v + (v2 * Random.Range(distancia1, distancia2));

            rtimages[a].anchoredPosition = v3;
        }
    }
}
