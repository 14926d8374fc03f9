/*
 * Shows a notice panel that scales open, holds for timeToShowMsg seconds and closes itself, using
 * two pairs of animations. OpenPoup and ClosePopUp use DoFillInPanel and DoFillOutPanel, which
 * scale the chosen axes with sine or curve easing and end by deactivating winRect's object. Close
 * uses DoScaleOutImage, which scales all three axes evenly, can start part way when keepScaleInic
 * is set, and deactivates this component's object. Each entry point stops running coroutines
 * first, so an earlier phase cannot keep running alongside.
 */
using System.Collections;
using UnityEngine;

public class wMaxPistas : IpopUp
{
    public RectTransform winRect;

    [Space(10)]
    public bool animUseCurves = false;
    public bool animIn, animOut ,keepScaleInic;

    public bool scaleX = true;
    public bool scaleY = true;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);
    public float timeAnim = 0.4f;
    public float timeToShowMsg = 1;
    public float timeAnimOff = 0.3f;

    [Space(10)]
    public float timeToFadeIn = 0.2f;
    public float timeToFadeOut = 0.2f;



    /// <summary>
    /// Restarts from zero scale on every call, so the hold time starts over.
    /// </summary>
    public void OpenPoup() {
        gameObject.SetActive(true);
        StopAllCoroutines();
        animIn = false;
        animOut = false;
        StartCoroutine(
            DoFillInPanel(winRect, timeAnim)
                       );
    }

    public void ClosePopUp() {
        if (animOut) return;
        if (!gameObject.activeSelf) return;
        StopAllCoroutines();
        animIn = false;
        animOut = false;
        StartCoroutine(
 DoFillOutPanel(winRect, timeAnimOff)
        );
    }

    public override void Close() {
        if (animOut) { return; }
        if (!gameObject.activeSelf) return;
        StopAllCoroutines();
        animIn = false;
        animOut = false;
        StartCoroutine(DoScaleOutImage(timeToFadeOut));
    }

    /// <summary>
    /// Unselected axes stay at 1 throughout; with sine easing the panel is at about 71% size
    /// halfway.
    /// </summary>
    IEnumerator DoFillInPanel(RectTransform rt, float timeToFill) {
        animIn = true;
        float duration = timeToFill;

        float starttime = Time.time;
        float scX = scaleX ? 0 : 1;
        float scY = scaleY ? 0 : 1;
        rt.localScale = new Vector3(scX, scY, 1);
        while (true) {
            float ctime = (Time.time - starttime);
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            float factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));

            rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);

            yield return new WaitForSeconds(0f);
        }
        rt.localScale = new Vector3(1, 1, 1);
        // animIn stays true through the hold, so it covers both growing and showing.
        yield return new WaitForSeconds(timeToShowMsg);
        animIn = false;

        // Chains straight into the close, so the panel dismisses itself with no further call.
        StartCoroutine(DoFillOutPanel(winRect, timeAnimOff));
    }

    IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill) {
        animOut = true;
        float duration = timeToFill;

        float starttime = Time.time;
        rt.localScale = new Vector3(1, 1, 1);
        while (true) {
            float ctime = (Time.time - starttime);
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            float factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));

            rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);

            yield return new WaitForSeconds(0f);
        }
        // DoFillInPanel sets its own starting scale, so this value does not carry into the next
        // opening.
        rt.localScale = new Vector3(0, 1, 1);
        

        animOut = false;
        rt.gameObject.SetActive(false);
    }






    /// <summary>
    /// Grows all axes together along sin(t·π/2). With keepScaleInic, the start time is shifted by
    /// the current x scale clamped to 0-1: from 0.5 the curve starts at t = 0.5, so the panel shows
    /// about 0.71 at once and takes half the duration to reach 1.
    /// </summary>
    IEnumerator DoScaleInImage(float timeToFill) {
        animIn = true;

        float duration = timeToFill;
        float starttime = Time.time;

        float factor = 0;

        float startScale = factor;
        if (keepScaleInic) {
            startScale = winRect.localScale.x;
        }
        if (startScale > 1) startScale = 1;
        if (startScale < 0) startScale = 0;

        float inicTime = duration*startScale;
        while (true) {
            float ctime = inicTime + (Time.time - starttime);
            if (ctime > duration || factor > 1) {
                break;
            }
            float t = ctime / duration;
            factor = Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));

            winRect.localScale = new Vector3(factor, factor, factor);

            yield return new WaitForEndOfFrame();
        }
        winRect.localScale = new Vector3(1, 1, 1);

        yield return new WaitForSeconds(timeToShowMsg);
        animIn = false;
        StartCoroutine(DoScaleOutImage(timeToFadeOut));
    }

    /// <summary>
    /// Shrinks all axes along cos(t·π/2). Without keepScaleInic inicTime is 0 and the full duration
    /// plays; with it, inicTime is the duration times the current x scale clamped to 0-1, so the
    /// curve is entered part way.
    /// </summary>
    IEnumerator DoScaleOutImage(float timeToFill) {
        animOut = true;

        float duration = timeToFill;
        float starttime = Time.time;
        float factor = 0;

        float startScale = 1-factor;
        if (keepScaleInic) {
            startScale = 1 - winRect.localScale.x;
        }
        if (startScale > 1) startScale = 1;
        if (startScale < 0) startScale = 0;

        float inicTime = duration * (1- startScale);
        while (true) {
            float ctime = inicTime + (Time.time - starttime);
            if (ctime > duration || factor > 1) {
                break;
            }
            float t = ctime / duration;
            factor = Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));

            winRect.localScale = new Vector3(factor, factor, factor);

            yield return new WaitForEndOfFrame();
        }
        winRect.localScale = new Vector3(0, 0, 0);
        // Deactivates this component's object, whereas DoFillOutPanel deactivates the object
        // owning the RectTransform it was given.
        gameObject.SetActive(false);
        animOut = false;
    }
}
