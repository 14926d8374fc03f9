/*
 * Opens and closes the rtPanel by scaling it over time in a coroutine, with an optional delay
 * before the motion starts. Activar grows it from zero to full size, and Desactivar shrinks it to
 * zero and then deactivates it. Each call first plays a popup sound through player, if one is set.
 * Switch chooses between the two by checking whether the panel is active. Both animations ease
 * with a quarter sine wave and are timed with Time.time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowPanel : MonoBehaviour {
    public naveCtrlr player;
    public RectTransform      rtPanel;
    public float timeToScaleInPanels = 0.5f;
    public float timeToScaleOutPanels = 0.5f;

	public void Activar(float delay = 0) {
        if (player != null){
            player.PlayAudioHud(player.popupOn);
        }
        // Stopping all coroutines first drops any pending delay or unfinished scale from an
        // earlier call, so only one animation drives rtPanel at a time.
        StopAllCoroutines();
        StartCoroutine(DoScaleInPanel(rtPanel, timeToScaleInPanels, delay));
    }

    public void Desactivar(float delay = 0) {
        if (player != null){
            player.PlayAudioHud(player.popupOff);
        }
        StopAllCoroutines();
        StartCoroutine(DoScaleOutnPanel(rtPanel, timeToScaleOutPanels, delay, true));
    }
	
    public void Switch(float delay = 0) {
        // The panel stays active during a close and stays inactive during an open's delay, so a
        // Switch in either window repeats the call in progress instead of reversing it.
        if ( rtPanel.gameObject.activeInHierarchy) {
            Desactivar(delay);
        }
        else {
            Activar(delay);
        }
	}

    private IEnumerator DoScaleInPanel(RectTransform rt, float timeToFill, float delay = 0f) {
        if (delay > 0f) {
            yield return new WaitForSeconds(delay);
        }
        float duration = timeToFill;
        float starttime = Time.time;
        // Scale is zeroed before activation so the panel never shows for a frame at full size.
        rt.localScale = new Vector3(0f, 0f, 1.0f);
        rt.gameObject.SetActive(true);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            // Lerp from 0 to 1 gives back the sine value itself, an ease-out: halfway through (t =
            // 0.5) the factor is sin(π/4) ≈ 0.71.
            float factor = Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(factor, factor, 1.0f);
            yield return new WaitForSeconds(0.0f);
        }
        rt.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    private IEnumerator DoScaleOutnPanel(RectTransform rt, float timeToFill, float delay = 0f, bool deactivateOnEnd = false) {
        if (delay > 0f) {
            yield return new WaitForSeconds(delay);
        }
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1f, 1f, 1.0f);
        // The object is activated here as well, so a close started on a hidden panel still shows
        // it shrinking from full size.
        rt.gameObject.SetActive(true);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            float factor = 1f-Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(factor, factor, 1.0f);
            yield return new WaitForSeconds(0.0f);
        }
        rt.localScale = new Vector3(0f, 0f, 1.0f);
        if (deactivateOnEnd) {
            rt.gameObject.SetActive(false);
        }
    }
}
