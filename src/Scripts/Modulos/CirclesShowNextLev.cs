/*
 * Makes a circular Image fill pulse between two amounts, easing from pctgIni to pctgFin and back,
 * over and over until disabled or given new values. It starts on enable or through CircleToAnim,
 * and only when an image is set and both amounts are non-negative and different.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//=========================================================+
//
// Anima la aparición del círculo <from> final a <to> final      
//
//==========================================================
public class CirclesShowNextLev : MonoBehaviour
{
    public Image circToAnim;
    public float pctgIni;
    public float pctgFin;
    public float timeToAnim = 0.5f;


    private void OnEnable()
    {
        StopAllCoroutines();
        if (circToAnim != null && pctgIni >= 0f && pctgFin >= 0f && pctgIni != pctgFin)
        {
            StartCoroutine(AnimCircleShow(circToAnim, timeToAnim, pctgIni, pctgFin));
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public void CircleToAnim(Image img, float from, float to)
    {
        circToAnim = img;
        pctgIni = from;
        pctgFin = to;
        StopAllCoroutines();

        // The values are stored before this check so an inactive object picks them up in OnEnable,
        // since a coroutine cannot be started on an inactive object.
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy || !this.enabled) return;

        if (circToAnim != null && pctgIni >= 0f && pctgFin >= 0f && pctgIni != pctgFin)
        {
            StartCoroutine(AnimCircleShow(circToAnim, timeToAnim, pctgIni, pctgFin));
        }
    }

    IEnumerator AnimCircleShow(Image img, float timeAnim, float from, float to)
    {
        // Each cycle has two halves, so timeToAnim 0.5 gives 0.25 s to go and 0.25 s back; real
        // time is used, so Time.timeScale does not slow it.
        float duration = timeAnim * 0.5f;
        while (true)
        {
            if (img != null && from >= 0f && to >= 0f && from != to)
            {
                // show NumLevel
                float starttime = Time.realtimeSinceStartup;
                while (true)
                {
                    float ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) break;
                    float t = ctime / duration;
                    img.fillAmount = Mathf.Lerp(from, to, Mathf.Sin(t * Mathf.PI * 0.5f));
                    yield return new WaitForSeconds(0f);
                }
                starttime = Time.realtimeSinceStartup;
                while (true)
                {
                    float ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) break;
                    float t = ctime / duration;
                    // cos(t·π) reaches 0 at t = 0.5 and goes negative after; Lerp clamps it, so
                    // the fill returns to from in the first half of this phase and holds there
                    // until the next cycle.
                    img.fillAmount = Mathf.Lerp(from, to, Mathf.Cos(t * Mathf.PI * 1f));
                    yield return new WaitForSeconds(0f);
                }
            }
            else
            {
                // Exits only when img stops passing the null check, such as after it is destroyed;
                // otherwise the loop runs until OnDisable or CircleToAnim stops it.
                break;
            }
        }
    }
}
