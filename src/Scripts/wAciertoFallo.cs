/*
 * Shows a right-or-wrong message window that grows in, stays for timeToShowMsg seconds, shrinks
 * out and then deactivates itself. OpenPoup picks the colour, sprite and text for the result and
 * starts the grow coroutine, which chains into the shrink one. Close and ClosePopUp jump straight
 * to the shrink, and animIn and animOut mark which phase is running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class wAciertoFallo : MonoBehaviour {
    [Space(10)]
    public RectTransform winRect;
    public Text txOk;
    public Text txFail;
    public Image imColorFondo;
    public Image imOkFail;
    public Sprite spOk,  spFail;

    public Color colorOk = Color.green;
    public Color colorFail = Color.red;

    public bool animIn, animOut,keepScaleInic;
    public float timeToFadeIn=0.2f, timeToFadeOut=0.2f,timeToShowMsg=1f;
    public bool scaleX=true;
    public bool scaleY=true;

    [Space(10)]
    public bool animUseCurves = false;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);

    /// <summary>
    /// Calling again while open stops the running phases and restarts the grow from zero, so the
    /// hold time starts over.
    /// </summary>
    public void OpenPoup(bool ok) {
        if (ok) {
            imColorFondo.color = colorOk;
            imOkFail.sprite = spOk;
            txOk.gameObject.SetActive(true);
            txFail.gameObject.SetActive(false);
        } else {
            imColorFondo.color = colorFail;
            imOkFail.sprite = spFail;
            txOk.gameObject.SetActive(false);
            txFail.gameObject.SetActive(true);
        }
        gameObject.SetActive(true);
        StopAllCoroutines();
        animIn = false;
        animOut = false;
        StartCoroutine(DoScaleInImage(timeToFadeIn));
    }

    public void ClosePopUp() {
        // Ignored while already shrinking or when inactive; otherwise it cancels the grow or hold
        // before shrinking.
        if (animOut) return;
        if (!gameObject.activeSelf) return;
        StopAllCoroutines();
        animIn = false;
        animOut = false;
        StartCoroutine(DoScaleOutImage(timeToFadeOut));
    }

    public void Close() {
        if (animOut) { return; }
        if (!gameObject.activeSelf) return;
        StopAllCoroutines();
        animIn = false;
        animOut = false;
        StartCoroutine(DoScaleOutImage(timeToFadeOut));
    }

    IEnumerator DoScaleInImage(float timeToFill) {
        animIn = true;

        float duration = timeToFill;
        float starttime = Time.time;
        // Only the axes selected by scaleX and scaleY start at 0; the others stay at 1 throughout.
        float scX = scaleX?0:1;
        float scY = scaleY?0:1;
        winRect.localScale = new Vector3(scX, scY, 1);
        while (true) {
            float ctime = (Time.time - starttime);
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            // Without curves the scale follows sin(t·π/2), fast at first and slowing at the end;
            // halfway through it is about 0.71.
            float factor = animUseCurves? acOpen.Evaluate(t):Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));

            winRect.localScale = new Vector3(scaleX?factor:1, scaleY?factor:1, 1);

            yield return new WaitForSeconds(0f);
        }
        // Snaps to full size because the loop can stop short of t = 1.
        winRect.localScale = new Vector3(1, 1, 1);
        animIn = false;

        yield return new WaitForSeconds(timeToShowMsg);
        StartCoroutine(DoScaleOutImage(timeToFadeOut));
    }

    IEnumerator DoScaleOutImage(float timeToFill) {
        animOut = true;

        float duration = timeToFill;
        float starttime = Time.time;
        winRect.localScale = new Vector3(1, 1, 1);
        while (true) {
            float ctime = (Time.time - starttime);
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            // cos(t·π/2) runs from 1 down to 0 and is about 0.71 halfway.
            float factor = animUseCurves?acClose.Evaluate(t):Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));

            winRect.localScale = new Vector3(scaleX?factor:1, scaleY?factor:1, 1);

            yield return new WaitForSeconds(0f);
        }
        // DoScaleInImage sets its own starting scale, so this value does not carry into the next
        // opening.
        winRect.localScale = new Vector3(0, 1, 1);
        gameObject.SetActive(false);
        animOut = false;
    }
}
