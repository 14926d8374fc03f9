/*
 * Shows a right/wrong result pop-up whose color and text depend on a bool. It grows the pop-up in,
 * holds it for timeToShowMsg seconds, then shrinks and deactivates it. OpenPoup restarts the
 * sequence from any state. ClosePopUp and Close shrink it early unless a shrink is already
 * running, which animOut tracks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class wScorePistaExtra : IpopUp
{
	[Space(10)] public naveCtrlr player;
	public RectTransform winRect;
	public bool animIn, animOut, keepScaleInic;
	public Image winImage;
	public Text txtRotulo;
	public float timeToFadeIn = .2f;
	public float timeToFadeOut = .2f;
	public float timeToShowMsg = 1;
	public Color colorOk = Color.green, colorMal = Color.red;
	public string textoOk = "Right!", textoMal = "Wrong!";
	public string scoreOk = "100 ", scoreMal = "-100 ";

	public void OpenPoup(bool bien)
	{
		gameObject.SetActive(true);


		StopAllCoroutines();
		animIn = false;
		animOut = false;

		// The header and score label come from player.dicc1; the score line is the prefix string
		// followed by entry 45, with a blank line after the header.
		var t1 = bien ? player.dicc1[24] : player.dicc1[25];
		var t2 = (bien ? scoreOk : scoreMal) + player.dicc1[45];


		txtRotulo.text = t1 + "\n\n" + t2;

		winImage.color = bien ? colorOk : colorMal;

		StartCoroutine(DoScaleInImage(timeToFadeIn));
	}

	public void ClosePopUp()
	{
		if (animOut) return;
		if (!gameObject.activeSelf) return;

		StopAllCoroutines();
		animIn = false;
		animOut = false;

		StartCoroutine(DoScaleOutImage(timeToFadeOut));
	}

	public override void Close()
	{
		if (animOut) return;
		if (!gameObject.activeSelf) return;

		StopAllCoroutines();
		animIn = false;
		animOut = false;

		StartCoroutine(DoScaleOutImage(timeToFadeOut));
	}


	private IEnumerator DoScaleInImage(float timeToFill)
	{
		animIn = true;
		var duration = timeToFill;

		var starttime = Time.time;

		var factor = 0f;

		var startScale = factor;

		// With keepScaleInic the grow resumes from the current x scale, clamped to 0..1 and turned
		// into a time offset, e.g. scale 0.5 with duration 0.2 starts at 0.1 s, where t = 0.5.
		if (keepScaleInic)
			startScale = winRect.localScale.x;
		if (startScale > 1) startScale = 1;
		if (startScale < 0) startScale = 0;

		var inicTime = duration * (startScale);

		while (true)
		{
			var ctime = inicTime + Time.time - starttime;

			if (ctime > duration || factor > 1)
				break;


			var t = ctime / duration;

			factor = Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));

			winRect.localScale = new Vector3(factor, factor, factor);

			yield return new WaitForEndOfFrame();
		}

		winRect.localScale = new Vector3(1, 1, 1);
		animIn = false;

		// Once the grow completes, the pop-up closes itself after the hold time.
		yield return new WaitForSeconds(timeToShowMsg);
		StartCoroutine(DoScaleOutImage(timeToFadeOut));
	}

	private IEnumerator DoScaleOutImage(float timeToFill)
	{
		animOut = true;
		var duration = timeToFill;

		var starttime = Time.time;

		var factor = 0f;

		var startScale = 1 - factor;

		if (keepScaleInic)
			startScale = 1 - winRect.localScale.x;

		if (startScale > 1) startScale = 1;
		if (startScale < 0) startScale = 0;

		var inicTime = duration * (1 - startScale);

		while (true)
		{
			var ctime = inicTime + Time.time - starttime;

			if (ctime > duration || factor > 1)
				break;

			var t = ctime / duration;

			factor = Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));

			winRect.localScale = new Vector3(factor, factor, factor);

			yield return new WaitForEndOfFrame();
		}

		winRect.localScale = new Vector3(0, 0, 0);
		gameObject.SetActive(false);
		animOut = false;
	}
}
