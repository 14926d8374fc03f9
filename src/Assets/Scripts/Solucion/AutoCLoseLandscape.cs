/*
 * Shows a panel with a scale-up animation, keeps it visible for tiempoAutoClose seconds, then
 * scales it down and deactivates it. ShowAnim and CloseAnim each cancel any running animation or
 * pending close before starting their own.
 */
using System.Collections;
using UnityEngine;

// panel del profesor de la otra orientacion: se muestra animado y se cierra solo
public class AutoCLoseLandscape : MonoBehaviour
{
    public float timeAnim = 0.3f;
    public float tiempoAutoClose = 5f;

    public bool EstaActivo()
    {
        return gameObject.activeInHierarchy;
    }

    public void ShowAnim()
    {
        // The object is activated before the coroutine starts, because one can't run on an
        // inactive object; calling again restarts the timer.
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(DoShow());
    }

    public void CloseAnim()
    {
        if (!EstaActivo()) return;
        StopAllCoroutines();
        StartCoroutine(DoClose());
    }

    IEnumerator DoShow()
    {
        yield return StartCoroutine(DoScale(0f, 1f));
        // With the default values the whole cycle takes about 5.6 s: 0.3 s opening, 5 s visible
        // and 0.3 s closing.
        yield return new WaitForSeconds(tiempoAutoClose);
        yield return StartCoroutine(DoClose());
    }

    IEnumerator DoClose()
    {
        yield return StartCoroutine(DoScale(1f, 0f));
        gameObject.SetActive(false);
    }

    IEnumerator DoScale(float from, float to)
    {
        float starttime = Time.time;
        while (Time.time - starttime < timeAnim)
        {
            float f = Mathf.Lerp(from, to, (Time.time - starttime) / timeAnim);
            transform.localScale = new Vector3(f, f, 1f);
            yield return new WaitForSeconds(0f);
        }
        transform.localScale = new Vector3(to, to, 1f);
    }
}
