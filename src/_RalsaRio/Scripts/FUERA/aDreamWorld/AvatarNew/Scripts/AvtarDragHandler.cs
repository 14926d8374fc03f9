/*
 * Shows a drag image carrying pnlAvatrs' avatar sprite while the pointer drags, if pnlAvatrs
 * allows it, and hides it when the drag ends. dragging is static, so all instances share it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AvtarDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public Panel_NewAvatar pnlAvatrs;
    public ScrollRect scrollrectPnlCfg;
    public GameObject goDrag;
    public Image imDrag;

    public static bool dragging;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (pnlAvatrs.AvtrDragAllowed())
        {
            dragging = true;
            imDrag.sprite = pnlAvatrs.imAvatar.sprite;
            goDrag.SetActive(true);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Canvas canvasIt = pnlAvatrs.player.mainCanvasCanvas;

        // Overlay canvases use screen pixels as positions directly; other canvases convert the
        // mouse point to canvas-local units through the canvas camera, then to world space.
        if (canvasIt.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasIt.transform as RectTransform, Input.mousePosition, canvasIt.worldCamera, out pos);  // pixels a unidades de UI
            goDrag.transform.position = canvasIt.transform.TransformPoint(pos);
        }
        else
            goDrag.transform.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Resets everything whether or not the drag was allowed at its start.
        dragging = false;
        imDrag.sprite = null;
        goDrag.SetActive(false);
    }
}
