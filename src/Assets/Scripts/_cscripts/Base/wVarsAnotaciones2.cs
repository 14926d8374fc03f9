/*
 * Pops up a window above a given vertical position, sized to the screen and orientation, with a
 * marker over one of its option buttons, and scales it in and out. OpenPoup stores the originating
 * list and index, computes the target scale rscale and starts the grow. ClosePopUp and Close play
 * the close sound and shrink the window to zero before deactivating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class wVarsAnotacionesCtrlr : IpopUp
{
	public naveCtrlr player;
	public SpriteListView slcOrigen;
	public int indiceOrigen;
	public PgCtrlrGame1 pgCtrlr;

	[Space(10)] public RectTransform winRect;

	[Space(10)] public RectTransform selectImage;

	public RectTransform[] butsRect;

	[Space(10)] public float rwidth;

	[Space(10)] public float basWidth = 640;
	public float maxWidthPctgHor = .5f;
	public float maxWidthPctgVer = .95f;
	public float basHeight = 200;
	public float basMargin = 20;

	public float timeToFadeIn = .2f;
	public float timeToFadeOut = .2f;

	public float rscale = 1;

	public void OpenPoup(SpriteListView slv, int indice, float inicPosY, int qAnotacion)
	{
		// Width is a share of player.scnW capped at scnW minus basMargin. For example, vertical
		// with scnW 1080 gives min(0.95·1080 = 1026, 1060) = 1026, so rscale = 1026 / 640 ≈ 1.6.
		// The rect keeps its base size and only localScale changes.
		var maxwidth = (player.isVertical ? maxWidthPctgVer : maxWidthPctgHor) * player.scnW;
		rwidth = Mathf.Min(maxwidth, player.scnW - basMargin);
		rscale = rwidth / basWidth;
		winRect.sizeDelta = new Vector2(basWidth, basHeight);

		StopAllCoroutines();
		slcOrigen = slv;
		indiceOrigen = indice;

		gameObject.SetActive(true);

		player.PlayAudioHud(player.popupOn);

		var posx = winRect.anchoredPosition.x;
		// Offset by half the unscaled base height.
		var posy = inicPosY + winRect.sizeDelta.y / 2;
		winRect.anchoredPosition = new Vector2(posx, posy);

		// Maps 1 to button 0, 2 to button 1 and anything above 2 to button 2; 0 or less gives a
		// negative index, which hides the marker.
		DestacaOpcActual(qAnotacion > 2 ? 2 : qAnotacion - 1);

		StartCoroutine(DoScaleInImage(timeToFadeIn, posx, posy));
	}

	public void ClosePopUp()
	{
		if (!gameObject.activeSelf) return;
		player.PlayAudioHud(player.popupOff);

		StopAllCoroutines();

		StartCoroutine(DoScaleOutImage(timeToFadeOut));
	}

	public override void Close()
	{
		if (!gameObject.activeSelf) return;
		player.PlayAudioHud(player.popupOff);

		StopAllCoroutines();

		StartCoroutine(DoScaleOutImage(timeToFadeOut));
	}

	public void SetAnotacion(int qAnotacion)
	{
		if (slcOrigen != null)
		{
		}
	}


	private IEnumerator DoScaleInImage(float timeToFill, float inicPosX, float inicPosY)
	{
		var duration = timeToFill;

		var starttime = Time.time;

		var factor = 0f;

		while (true)
		{
			var ctime = Time.time - starttime;

			if (ctime > duration || factor > 1)
				break;


			var t = ctime / duration;

			// Grows from 0 to rscale with sine easing; the end scale keeps z at 1.
			factor = rscale * Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));

			winRect.localScale = new Vector3(factor, factor, factor);

			yield return new WaitForEndOfFrame();
		}

		winRect.localScale = new Vector3(rscale, rscale, 1);
	}

	private IEnumerator DoScaleOutImage(float timeToFill)
	{
		var duration = timeToFill;

		var starttime = Time.time;

		var factor = 0f;

		while (true)
		{
			var ctime = Time.time - starttime;

			if (ctime > duration || factor > 1)
				break;

			var t = ctime / duration;

			factor = rscale * Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));

			winRect.localScale = new Vector3(factor, factor, factor);

			yield return new WaitForEndOfFrame();
		}

		winRect.localScale = new Vector3(0, 0, 0);
		gameObject.SetActive(false);
	}


	public void DestacaOpcActual(int qPos) //apaga si queremos quitar todas
	{
		if (qPos < 0 || qPos >= butsRect.Length)
			selectImage.gameObject.SetActive(false);
		else
		{
			selectImage.gameObject.SetActive(true);
			// Only x follows the button; the marker keeps its own y.
			selectImage.anchoredPosition = new Vector2(butsRect[qPos].anchoredPosition.x,
				selectImage.anchoredPosition.y);
		}
	}
}
