/*
 * Animates a ScrollRect to a normalized position along one axis with an eased curve, or sets the
 * clamped position directly when the object is inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AssemblyCSharp;

public class Scroller : MonoBehaviour {
	public ScrollRect scroll;

	public RectTransform rtScoll;
	public RectTransform rtViewport;
	public RectTransform rtContent;
	public Transform dpaNavPanel;

	[Space(10)]
	public SnapDirection direction  = SnapDirection.Horizontal;
	public float freeScrollVeloc    = 0.3f;

	public AnimationCurve curve     = AnimationCurve.EaseInOut (0, 0, 1, 1);

	public void FreeScrollTo(float nuevaPos) {
		if (gameObject.activeInHierarchy) {
			// Stops any earlier animation so only one coroutine writes the position.
			StopAllCoroutines ();
			StartCoroutine (DoFreeScrollTo (nuevaPos));
		} else {
			if (scroll == null) {
				throw new Exception ("scroll no definido");
			}
			if (direction == SnapDirection.Horizontal) {
				scroll.horizontalNormalizedPosition = Mathf.Clamp01 (nuevaPos);
			} else {
				scroll.verticalNormalizedPosition = Mathf.Clamp01 (nuevaPos);
			}
		}
	}

	private IEnumerator DoFreeScrollTo(float nuevaPos) {
		if (scroll == null) {
			throw new Exception ("scroll no definido");
		}
		float startNormal = direction == SnapDirection.Horizontal ? 
			scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition;
		float endNormal = nuevaPos;
		// Distance over freeScrollVeloc, kept between 0.1 and 1 second, e.g. a move of 0.15 at 0.3
		// per second takes 0.5 s.
		float duration = Mathf.Abs ((endNormal - startNormal) / freeScrollVeloc);
		if (duration >= 1.0f) {
			duration = 1.0f;
		}
		if (duration < 0.1f) {
			duration = 0.1f;
		}
		float starttime = Time.realtimeSinceStartup;
		while (duration > 0.0f) {
			float ctime = Time.realtimeSinceStartup - starttime;
			if (ctime > duration) {
				break;
			}
			float t = ctime / duration;
			float value = Mathf.Lerp (startNormal, endNormal, curve.Evaluate (t));
			if (direction == SnapDirection.Horizontal) {
				scroll.horizontalNormalizedPosition = value;
			} else {
				scroll.verticalNormalizedPosition = value;
			}
			yield return new WaitForEndOfFrame ();
		}
		// The exact target is set after the last eased step.
		if (direction == SnapDirection.Horizontal) {
			scroll.horizontalNormalizedPosition = endNormal;
		} else {
			scroll.verticalNormalizedPosition = endNormal;
		}
	}
}
