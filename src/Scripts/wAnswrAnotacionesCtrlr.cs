/*
 * Opens a choice window sized to the screen and placed from a given vertical position, with a
 * marker moved under the button for the current choice. Its width comes from player's screen width
 * and orientation and becomes a uniform scale, rscale, which the grow coroutine reaches and the
 * shrink coroutine starts from before the window deactivates. animIn and animOut flag the running
 * phase, and Close and ClosePopUp take the same steps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class wAnswrAnotacionesCtrlr : IpopUp {
    public naveCtrlr player;
    public PgCtrlrGame1 pgCtrlr;
    [Space(10)]
    public RectTransform winRect;
    public bool animIn, animOut;

    [Space(10)]
    public RectTransform selectImage;
    public RectTransform[] butsRect;

    [Space(10)]
    public float rwidth;
    [Space(10)]
    public float basWidth=640;
    public float maxWidthPctgHor=0.50f,maxWidthPctgVer=0.95f;


    public float basHeight=200;
    public float basMargin = 20;

    public float timeToFadeIn = 0.2f;
    public float timeToFadeOut = 0.2f;
    public float rscale = 1;

    /// <summary>
    /// Width is a share of player.scnW (maxWidthPctgVer when vertical, maxWidthPctgHor otherwise),
    /// capped at the screen width less basMargin. With scnW 1920 horizontal, 0.5 × 1920 = 960 is
    /// below 1900, so rscale = 960 / 640 = 1.5.
    /// </summary>
    public void OpenPoup(float inicPosY,int qAnotacion) {
        float pctWidthMax = player.isVertical ? maxWidthPctgVer : maxWidthPctgHor;
        float maxWidth = pctWidthMax * player.scnW;
        rwidth = Mathf.Min(maxWidth, player.scnW- basMargin);
        rscale = (rwidth / (basWidth));
        winRect.sizeDelta = new Vector2(basWidth, basHeight);
        gameObject.SetActive(true);
        StopAllCoroutines();
        animIn = false;
        animOut = false;

        player.PlayAudioHud(player.popupOn);

        float newX = winRect.anchoredPosition.x;
        // The height was just reset to basHeight, so the window's centre sits basHeight / 2 below
        // inicPosY, 100 with the defaults.
        float newY = inicPosY - (winRect.sizeDelta.y/2);
        winRect.anchoredPosition = new Vector2(newX, newY);

        // qAnotacion 1 maps to button 0, 2 to button 1, and anything above 2 to button 2.
        DestacaOpcActual(qAnotacion>2?2:qAnotacion-1);

        StartCoroutine(DoScaleInImage(timeToFadeIn, newX, newY));
    }

    public void ClosePopUp() {
        if (animOut) return;
        if (!gameObject.activeSelf) return;

        player.PlayAudioHud(player.popupOff);

        StopAllCoroutines();
        animIn = false;
        animOut = false;
        StartCoroutine(DoScaleOutImage(timeToFadeOut));
    }

    public override void Close() {
        if (animOut) { return; }
        if (!gameObject.activeSelf) return;

        player.PlayAudioHud(player.popupOff);

        StopAllCoroutines();
        animIn = false;
        animOut = false;
        StartCoroutine(DoScaleOutImage(timeToFadeOut));
    }

    IEnumerator DoScaleInImage(float timeToFill,float inicPosX,float inicPosY) {
        animIn = true;

        float duration = timeToFill;
        float starttime = Time.time;
        float factor = 0;
        
        while (true) {
            float ctime = (Time.time - starttime);
            // Stops at the end of the duration or once the factor passes 1, then sets the exact
            // rscale.
            if ((ctime > duration) || (factor>1)) {
                break;
            }
            float t = ctime / duration;
            factor = (rscale*Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f)));

            winRect.localScale = new Vector3(factor,factor,factor);

            yield return new WaitForEndOfFrame();
        }
        winRect.localScale = new Vector3(rscale, rscale, 1);

        animIn = false;
    }

    IEnumerator DoScaleOutImage(float timeToFill) {
        animOut = true;

        float duration = timeToFill;
        float starttime = Time.time;
        float factor = 0;

        while (true) {
            float ctime = (Time.time - starttime);
            if ((ctime > duration) || (factor > 1)) {
                break;
            }
            float t = ctime / duration;
            // Starts from rscale rather than 1, since the window rests at that scale while open.
            factor = (rscale * Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f)));

            winRect.localScale = new Vector3(factor, factor, factor);

            yield return new WaitForEndOfFrame();
        }
        winRect.localScale = new Vector3(0, 0, 0);
        gameObject.SetActive(false);
        animOut = false;
    }

    /// <summary>
    /// Moves the marker horizontally to the chosen button and keeps its own vertical position.
    /// </summary>
    public void DestacaOpcActual(int qPos) {
        selectImage.anchoredPosition = new Vector2(butsRect[qPos].anchoredPosition.x, selectImage.anchoredPosition.y);
    }
}
