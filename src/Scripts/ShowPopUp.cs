/*
 * Shows rtShowPanel in one of two ways: instantly while a pointer is held down, or by toggling it
 * with an unfolding scale animation on X, Y or both. Before opening, Switch shrinks away every
 * other active panel listed in rtsHide. The open and close factors come either from the acOpen and
 * acClose curves or from a sine or cosine ease, depending on animUseCurves. AutoScale plays a
 * separate grow animation on rtSAutoScalePanel. Nothing stops an earlier coroutine, so calls that
 * overlap run side by side and each writes localScale.
 */
using UnityEngine;
using System.Collections;

public class ShowPopUp : MonoBehaviour {
    public RectTransform	rtShowPanel;
    [Space(10)]
    public bool animUseCurves;
    public RectTransform    rtSAutoScalePanel;
    [Space(10)]
    public RectTransform[] 	rtsHide = null;
    public bool scaleX        = true;
    public bool scaleY        = true;
    public AnimationCurve   acOpen = AnimationCurve.EaseInOut(0f,0f,1f,1f);
    public AnimationCurve   acClose = AnimationCurve.EaseInOut(0f,1f,1f,0f);
    public float timeAnim     = 0.4f;
    public float timeAnimOff  = 0.3f;
 
    public AnimationCurve   acAutoScale = AnimationCurve.EaseInOut(0f,0f,1f,1f);
    public float            timeAnimAutoScale = 0.4f;

    /// <summary>
    /// PointerDn and PointerUp show and hide the panel at once, with no animation, for hold-to-show
    /// use.
    /// </summary>
    public void PointerDn() {
		rtShowPanel.gameObject.SetActive(true);
    }

    public void PointerUp() {
		rtShowPanel.gameObject.SetActive(false);
    }

    public void Switch() {
   		if (rtShowPanel.gameObject.activeInHierarchy == true) {
            SwitchOff();
        }
        else {
            // The rtsHide panels shrink with the same scaleX, scaleY and curve settings as
            // rtShowPanel; a null array and null entries are skipped.
            int qc = rtsHide != null ? rtsHide.Length: 0;
            for (int c = 0; c < qc; c++) {
                if (rtsHide[c] != null && rtsHide[c].gameObject.activeInHierarchy == true) {
                    StartCoroutine(DoFillOutPanel(rtsHide[c], timeAnimOff));
                }
            }
            SwitchOn();
        }
    }
    public void SwitchOn() {
   		rtShowPanel.localScale = new Vector3(0f,1f,1f);
   		rtShowPanel.gameObject.SetActive(true);
        StartCoroutine(DoFillInPanel(rtShowPanel, timeAnim));
    }
    public void SwitchOff() {
       	// A panel that is already inactive in the hierarchy is only set inactive, since there is
       	// nothing visible to shrink.
       	if (rtShowPanel.gameObject.activeInHierarchy == true) {
       		StartCoroutine(DoFillOutPanel(rtShowPanel, timeAnimOff));
       	}
       	else {
       		rtShowPanel.gameObject.SetActive(false);
        }
    }
    public void AutoScale() {
        // Unity cannot start a coroutine on an inactive game object, so this check comes first.
        if (gameObject.activeInHierarchy == true && rtSAutoScalePanel != null) {
            StartCoroutine(DoAutoScale(rtSAutoScalePanel, timeAnimAutoScale));
        }
    }

    private IEnumerator DoAutoScale(RectTransform rt, float timeToFill) {
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1f,1f,1f);

        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            // With the default acAutoScale the factor runs from 0 to 1, so the rect drops to
            // nothing and grows back to full size over timeAnimAutoScale seconds.
            float factor = acAutoScale.Evaluate(t);
            rt.localScale = new Vector3(factor,factor,1f);
            yield return new WaitForSeconds(0f);
        }
        rt.localScale = new Vector3(1f,1f,1f);
    }
    private IEnumerator DoFillInPanel(RectTransform rt, float timeToFill) {
        float duration = timeToFill;
        float starttime = Time.time;
        // An axis that is left out of scaling starts at 1 and stays there, so with only scaleX the
        // panel unfolds sideways at full height.
        float scX   = (scaleX ? 0f: 1f);
        float scY   = (scaleY ? 0f: 1f);
        rt.localScale = new Vector3(scX ,scY,1f);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            float factor = (animUseCurves? acOpen.Evaluate(t) : 
                Mathf.Lerp(0f,1f,Mathf.Sin(t*Mathf.PI*0.5f))
            );

            rt.localScale = new Vector3(scaleX ? factor: 1f, scaleY ? factor:1f, 1f);
            yield return new WaitForSeconds(0f);
        }
        rt.localScale = new Vector3(1f,1f,1f);
    }

    private IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill) {
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1f,1f,1f);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }
            
            float t = ctime / duration;

            // Without curves the factor is cos(t·π/2): 1 at the start, about 0.71 halfway through,
            // and 0 at the end.
            float factor 	= (animUseCurves? acClose.Evaluate(t) : Mathf.Lerp(0f,1f,Mathf.Cos(t*Mathf.PI*0.5f)));

            rt.localScale = new Vector3(scaleX ? factor: 1f, scaleY ? factor:1f, 1f);
            yield return new WaitForSeconds(0.0f);
        }
        // The closed state has zero X scale and a Y scale of 1, which matches what SwitchOn sets
        // before the next open.
        rt.localScale = new Vector3(0f,1f,1f);
        rt.gameObject.SetActive(false);
    }

}
