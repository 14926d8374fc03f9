/*
 * Opens and closes a pop-up panel with a scale animation, and drives it with d-pad input read from
 * the shared player controller. Opening sizes the panel, claims the player's d-pad navigation with
 * dpaCtrlrCod and grows the container. One frame later it selects the start control and lets
 * Update handle input. Closing disables input, cancels coroutines, shrinks and hides the
 * container, and releases the d-pad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Wrecovery : MonoBehaviour
{
	public naveCtrlr player;
	public RectTransform rtPanel, rtPanelCntrnr;
	public Vector2 margVertical, margHorizontal;
	public bool scaleX = true, scaleY = true;
	[Space(10)] public bool animUseCurves;
	public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);
	public float timeAnim = .4f, timeAnimOff = .3f;
	public bool shown;
	public Selectable[] selectables;
	public int ixSelInic, ixSel;
	/// <summary>
	/// Input gate for Update: WaitAndDpa sets it after opening, and closing clears it first.
	/// </summary>
	private bool readyDp;

	/// <summary>
	/// Written to player.dpaNavAppCtrlr while the panel is open; any other value there makes Update
	/// close the panel.
	/// </summary>
	[Space(20)] public int dpaCtrlrCod = 4;

	public void ReCalcScreenPos()
	{
		if (gameObject.activeInHierarchy)
			SetCntnrSize();
	}

	private void SetCntnrSize()
	{
		if (player.isVertical)
		{
			// Margins are positive insets and are negated for offsetMax, e.g. (20, 40) gives
			// offsetMin (20, 40) and offsetMax (-20, -40).
			rtPanel.offsetMin = new Vector2(margVertical.x, margVertical.y);
			rtPanel.offsetMax = new Vector2(-margVertical.x, -margVertical.y);
		}
		else
		{
			rtPanel.offsetMin = new Vector2(margHorizontal.x, margHorizontal.y);
			rtPanel.offsetMax = new Vector2(-margHorizontal.x, -margHorizontal.y);
		}
	}

	public void Activar(bool on)
	{
		if (on)
		{
			shown = true;
			SetCntnrSize();
			InicDp();

			rtPanelCntrnr.gameObject.SetActive(true);
			rtPanelCntrnr.localScale = new Vector3(0, 0, 1);
			StartCoroutine(DoFillInPanel(rtPanelCntrnr, timeAnim));

			player.PlayAudioHud(player.popupOn);

			PrepDp();
		}
		else
		{
			// Cleared before StopAllCoroutines, which also cancels a pending WaitAndDpa, so input
			// stops at once and cannot be switched back on.
			SetReadyDp(false);
			StopAllCoroutines();
			StartCoroutine(DoFillOutPanel(rtPanelCntrnr, timeAnimOff, true));
			player.PlayAudioHud(player.popupOff);
			EndDp();
		}
	}

	public void Close()
	{
		Activar(false);
	}

	public void btGotoAdvPag(int qPag)
	{
		// A later Activar(false) would cancel this coroutine with StopAllCoroutines before
		// ActiveAdvPag is reached.
		StartCoroutine(DoGoAdvWait(qPag));
	}

	private IEnumerator DoGoAdvWait(int qPag)
	{
		yield return DoFillOutPanel(rtPanelCntrnr, timeAnimOff, false);
		player.ActiveAdvPag(qPag);
		rtPanelCntrnr.gameObject.SetActive(false);
	}

	private IEnumerator DoFillInPanel(RectTransform rt, float timeToFill)
	{
		var duration = timeToFill;

		var starttime = Time.time;
		float scX = scaleX ? 0 : 1;
		float scY = scaleY ? 0 : 1;
		rt.localScale = new Vector3(scX, scY, 1);
		while (true)
		{
			var ctime = Time.time - starttime;
			if (ctime > duration)
				break;

			// Without curves the factor is sin(t·π/2), e.g. t = 0.5 gives about 0.707, so growth
			// is fast early and slows at the end.
			var t = ctime / duration;

			var factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
			rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);

			// A zero wait resumes on the next frame, giving one scale step per frame.
			yield return new WaitForSeconds(0);
		}

		// The loop exits on the first frame past duration, so the end scale is set explicitly.
		rt.localScale = new Vector3(1, 1, 1);
	}

	private IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill, bool deactivateOnEnd = false)
	{
		var duration = timeToFill;

		var starttime = Time.time;

		rt.localScale = new Vector3(1, 1, 1);
		while (true)
		{
			var ctime = Time.time - starttime;
			if (ctime > duration)
				break;

			var t = ctime / duration;

			var factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
			rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);


			yield return new WaitForSeconds(0);
		}

		rt.localScale = new Vector3(0, 1, 1);
		if (deactivateOnEnd) rt.gameObject.SetActive(false);
	}

	private void InicDp()
	{
		player.dpaNavApp = true;
		player.dpaNavAppCtrlr = dpaCtrlrCod;
		player.ResetPanelDp();
	}

	private void EndDp()
	{
		player.dpaNavApp = false;
		player.dpaNavAppCtrlr = 0;
	}

	private void PrepDp()
	{
		StartCoroutine(WaitAndDpa());
	}

	private void SetReadyDp(bool onoff)
	{
		readyDp = onoff;
	}

	private IEnumerator WaitAndDpa()
	{
		yield return new WaitForSeconds(0);
		ixSel = ixSelInic;
		var ll = selectables != null ? selectables.Length : 0;
		// Selects the start control only in d-pad mode and only for a valid ixSelInic.
		if (ixSel >= 0 && ixSel < ll && player.modeDpad)
			selectables[ixSel].Select();
		SetReadyDp(true);
	}

	private void Update()
	{
		if (!readyDp)
			return;

		if (!player.dpaNavApp)
		{
			Close();
		}

		if (player.dpaNavAppCtrlr != dpaCtrlrCod)
			Close();

		var cdp = player.DpaInput();
		// Dp.NONE (99) means no input; a negative code counts as its positive, so -2 acts as
		// Dp.RI.
		if (cdp == 99) return;
		if (cdp < 0) cdp = -cdp;

		if (cdp == 0)
		{
			player.PlayAudioHud(player.click);
			Close();
			return;
		}

		var ll = selectables != null ? selectables.Length : 0;
		if (ll == 0)
			return;

		// Steps forward with wrap-around, e.g. with 4 entries index 3 becomes 0. One inactive
		// entry is stepped over, and if that step leaves the range nothing is selected on this
		// press.
		if (cdp == Dp.RI || cdp == Dp.DN)
		{
			player.PlayAudioHud(player.click);
			ixSel++;
			if (ixSel >= ll) ixSel = 0;

			if (!selectables[ixSel].gameObject.activeSelf)
				ixSel++;

			if (ixSel >= 0 && ixSel < ll)
				selectables[ixSel].Select();
		}

		if (cdp == Dp.LF || cdp == Dp.UP)
		{
			player.PlayAudioHud(player.click);
			ixSel--;
			if (ixSel < 0) ixSel = ll - 1;

			if (!selectables[ixSel].gameObject.activeSelf)
				ixSel--;

			if (ixSel >= 0 && ixSel < ll)
				selectables[ixSel].Select();
		}

		if (cdp == Dp.RET)
		{
			player.PlayAudioHud(player.click);
			// Return with nothing selected only selects the entry at ixSel. Otherwise it submits
			// that entry, even when another object holds the selection.
			if (EventSystem.current.currentSelectedGameObject == null)
			{
				if (ixSel < 0 || ixSel >= ll) ixSel = ixSelInic;
				selectables[ixSel].Select();
			}
			else
			{
				if (ixSel < 0 || ixSel >= ll) ixSel = ixSelInic;
				if (EventSystem.current.currentSelectedGameObject == selectables[ixSel].gameObject)
					ExecuteEvents.Execute(selectables[ixSel].gameObject,
						new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
				else
				{
					Debug.Log(" return  en selectable que no es el activo");
					ExecuteEvents.Execute(selectables[ixSel].gameObject,
						new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
				}
			}
		}
	}
}
