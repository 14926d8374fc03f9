/*
 * Handles pointer input on one item of a SpriteListView. A drag scrolls mySlv.scroll until
 * horizontal movement passes answrCtrlr.minDeltaXtoDrag. Then it turns into a drag of
 * answrCtrlr.goDrag showing this item's sprite, and answrCtrlr records the item index and list. A
 * click reaches mySlv.OnClick only if the gesture never moved past that threshold.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SymbDragHndlr : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler {

    public SpriteListView mySlv;
    public int ixSymb;
    public Image myImage;

    private bool dragging;
    private float maxDelta;

    private float lastDeltax;
    private float lastDeltay;
    private float startScrollPosX;
    private float startScrollPosY;
    private bool allowClick = true;

    public void OnBeginDrag(PointerEventData eventData) {
        dragging = false;
        allowClick = true;
        maxDelta = 0f;
        // The start point is recorded only when symbol dragging is allowed; OnDrag measures from
        // it.
        if (mySlv.answrCtrlr.allowDragSymbs) {
            startScrollPosX = eventData.position.x;
            startScrollPosY = eventData.position.y;
        }


        mySlv.scroll.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData) {

        float dx = eventData.position.x;
        float deltax = Mathf.Abs(dx - startScrollPosX);
        float dy = eventData.position.y;
        float deltay = Mathf.Abs(dy - startScrollPosY);
        float newDelta = deltax > deltay ? deltax : deltay;
        if (newDelta > maxDelta) {
            maxDelta = newDelta;
        }
        if (maxDelta > mySlv.answrCtrlr.minDeltaXtoDrag){
            allowClick = false;
        }
        // Only horizontal distance decides here, with no vertical limit, and the drag starts once
        // per gesture.
        if (mySlv.answrCtrlr.allowDragSymbs && deltax > mySlv.answrCtrlr.minDeltaXtoDrag && !dragging) {
            dragging = true;
            mySlv.answrCtrlr.symbDragging = true;
            mySlv.answrCtrlr.symbDraggingIx = ixSymb;
            mySlv.answrCtrlr.slvDragging = mySlv.ixSlv;
            float imgSize = mySlv.imgSize;
            // The drag image is never smaller than imgSizeBase, even when the list shows smaller
            // images.
            if (imgSize < mySlv.imgSizeBase) imgSize = mySlv.imgSizeBase;
            mySlv.answrCtrlr.rtDrag.sizeDelta = new Vector2(imgSize, imgSize);
            mySlv.answrCtrlr.imDrag.sprite = myImage.sprite;
            mySlv.answrCtrlr.goDrag.SetActive(true);
            Color c1 = mySlv.answrCtrlr.imDrag.color;
            c1.a = mySlv.answrCtrlr.dragStartAlpha;
            mySlv.answrCtrlr.imDrag.color = c1;
        }
        if (dragging) {
            Canvas canvas = mySlv.answrCtrlr.player.mainCanvasCanvas;
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay) {
                mySlv.answrCtrlr.goDrag.transform.position = Input.mousePosition;

            }
            else {
                var localPointerPosition = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    canvas.transform as RectTransform, Input.mousePosition
                    , canvas.worldCamera
                , out localPointerPosition
                );
                mySlv.answrCtrlr.goDrag.transform.position = canvas.transform.TransformPoint(localPointerPosition);
            }
        }
        else {
            mySlv.scroll.OnDrag(eventData);
        }
    }

    /// <summary>
    /// symbDragging is cleared here, but symbDraggingIx and slvDragging keep their last values.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        dragging = false;
        mySlv.answrCtrlr.symbDragging = false;
        mySlv.answrCtrlr.imDrag.sprite = null;

        mySlv.answrCtrlr.goDrag.SetActive(false);
        maxDelta = 0f;
        allowClick = true;
        mySlv.scroll.OnEndDrag(eventData);
    }

    /// <summary>
    /// Forwards the click only if the last gesture stayed under the movement threshold.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (allowClick) {
            mySlv.OnClick(ixSymb);
        }
    }

    /// <summary>
    /// Does the same as OnPointerClick for callers that have no event data.
    /// </summary>
    public void OnClick() {
        if (allowClick) {
            mySlv.OnClick(ixSymb);
        }
    }

}
