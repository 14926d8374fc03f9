/*
 * Every delay seconds, while player.isVertical is true and pnlAnswer.s2enS1 is false, starts a
 * coroutine that spins imToAnim and/or pulses rtImg's scale for duration seconds, then resets
 * rotation and scale. When both animations are off or those conditions fail, the enabled image is
 * reset, and also hidden if disableWhileNotAnim is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AutoS2S1 : MonoBehaviour
{
    public naveCtrlr player;
    public PanelAnswerCtrlr pnlAnswer;

    [Space(10)]
    public Image imToAnim;

    [Space(10)]
    public bool animScale;
    public RectTransform rtImg;
    public bool disableWhileNotAnim=false;
    public bool animScaleX = true;
    public bool animScaleY = true;
    public float maxSc = 1.2f;
    public float frec = .5f;
    public AnimationCurve ac;
    public float delay = 5; //en seg
    public float duration = 2; //en seg
    float startTime;

    [Space(10)]
    public bool animRot = true;
    public float velocRotIm = 180f;


    private void OnEnable()
    {
        // With startTime 0, the first run starts as soon as Time.time is greater than delay, which
        // is at once if the object is enabled late.
        startTime = 0;
    }

    void Update()
    {
        if (!animRot && !animScale || !player.isVertical || pnlAnswer.s2enS1)
        {
            if (imToAnim.enabled)
            {
                if (disableWhileNotAnim)
                    imToAnim.enabled = false;

                rtImg.localScale = Vector3.one;
                imToAnim.transform.localEulerAngles = Vector3.zero;
            }

            return;
        }

        if (Time.time > startTime + delay)
        {
            startTime = Time.time;
            if (gameObject.activeInHierarchy)
                StartCoroutine(DoAnim());
            return;
        }
    }

    IEnumerator DoAnim()
    {
        float ts = Time.time;
        imToAnim.enabled = true;
        rtImg.localScale = Vector3.one;

        // This loop and the restart check in Update share startTime; with the defaults (delay 5,
        // duration 2) the image rests about 3 s between runs.
        while (Time.time < startTime + duration)
        {
            if (animRot)
            {
                //rotacion
                Vector3 ea = imToAnim.transform.localEulerAngles;
                // velocRotIm is in degrees per second; multiplying by deltaTime keeps the spin
                // independent of frame rate.
                ea.z += velocRotIm * Time.deltaTime;
                imToAnim.transform.localEulerAngles = ea;
            }

            //zoomping
            if (animScale)
            {
                float diff = Time.time - startTime;
                // frac is the fractional part of the elapsed seconds, so the scale pulse restarts
                // every second; frec .5 reads ac only over 0 to 0.5.
                float frac = diff - Mathf.Floor(diff);
                float sc = maxSc * ac.Evaluate(frac * frec);
                rtImg.localScale = new Vector3(animScaleX ? sc : 1, animScaleY ? sc : 1, 1);
            }

            yield return new WaitForSeconds(0);
        }

        if (disableWhileNotAnim)
            imToAnim.enabled = false;

        rtImg.localScale = Vector3.one;
        imToAnim.transform.localEulerAngles = Vector3.zero;
    }
}
