/*
 * Snaps a ScrollRect to evenly spaced pages along one axis. A page's index is its normalized
 * position divided by 1/(screens-1), rounded. In a drag, OnBeginDrag records the starting page,
 * OnDrag keeps the latest pointer delta, and OnEndDrag starts SnapRect, which moves to the nearest
 * page or one page further on a fast flick. ScrollToScreen, NextScreen and PrevScreen set jumpTo
 * before starting SnapRect. JumpToScreen and SnapToScreen set the position in one step. The single
 * snapRoutine field lets a new snap or drag stop the animation that is running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class snapRectScroll : MonoBehaviour, IEndDragHandler, IDragHandler, IBeginDragHandler {
    public ScrollRect scroll;
    [Tooltip("screens or pages to step")]
    public int screens = 1;
    public float snapSpeed = 0.3f;
    public float scrollDeltaToSnapNext = 10.0f;
    public SnapDirection direction;
    public AnimationCurve curve = AnimationCurve.EaseInOut(0f,0f,1f,1f);
    [Tooltip("delta con signo para forzar naveCtrlr exit (dn: - , up:+")]
    public  float   deltaToExit = 0f;
    [Tooltip("tipo de panel para llamada a naveCtrl en exit panel")]
    public Spanel   tipoPanel;
    [Tooltip("screens click goto panel, -1 no click")]
    public int[]   screenGotoPanel; 
   	/// <summary>
   	/// Pointer delta of the latest drag event only, not a sum over the whole drag; SnapRect reads
   	/// the axis that matches direction.
   	/// </summary>
   	private float   deltax;
    private float   deltay;

    /// <summary>
    /// -1 means the next SnapRect comes from a drag; any other value is a page chosen by code,
    /// which SnapRect uses and then resets to -1.
    /// </summary>
    int jumpTo = -1;
    int targetOnBeginDrag = 0;
    Coroutine snapRoutine;

    public void Reset() {
        if (scroll == null) {
            scroll = GetComponent<ScrollRect>();
        }
        snapSpeed = 0.3f;
        scrollDeltaToSnapNext = 10f;
        direction = SnapDirection.Horizontal;
        curve = AnimationCurve.EaseInOut(0f,0f,1f,1f);
        if (transform.childCount > 0) {
            // The page count defaults to the number of children under this object's first child.
            screens = transform.GetChild(0).childCount;
        }
        var curveKeys = new Keyframe[2];
        // The final curve has a steep start tangent of 3 and a flat end, so a snap moves fast at
        // first and then settles onto its target.
        curveKeys[0] = new Keyframe( 0 , 0 , 3, 3 );
        curveKeys[1] = new Keyframe( 1 , 1 , 0, 0 );

        curve = new AnimationCurve( curveKeys );
    }
    public void ScrollToScreen(int qScreen) {        
        if (screens <= 1) {
            return;
        }
        if (qScreen < 0 || qScreen >= screens) {
            return;
        }
        if (snapRoutine != null) StopCoroutine(snapRoutine);
        float ts        = ((direction == SnapDirection.Horizontal) ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition);
        // Pages sit at multiples of 1/(screens-1): with 5 screens delta is 0.25, so position 0.5
        // is page 2.
        float delta     = 1f / (screens-1);
        // Recording the current page lets SnapRect scale its speed by how many pages the move
        // crosses.
        targetOnBeginDrag = (int)Mathf.RoundToInt(ts / delta);
        jumpTo = qScreen;
        snapRoutine = StartCoroutine(SnapRect());
    }
    public void JumpToScreen(int qScreen) {        
        if (screens <= 1) {
            return;
        }
        if (qScreen < 0 || qScreen >= screens) {
            return;
        }
        float delta     = 1f / (screens-1);
        if (direction == SnapDirection.Horizontal) {
            scroll.horizontalNormalizedPosition = qScreen * delta;
        }
        else {
            scroll.verticalNormalizedPosition   = qScreen * delta;
        }
    }
    public void SnapToScreen() {
        if (screens <= 1) {
            return;
        }
        float ts        = ((direction == SnapDirection.Horizontal) ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition);
        float delta     = 1f / (screens-1);
        // Rounds to the nearest page: at 0.6 with 5 screens, 0.6/0.25 = 2.4 rounds to page 2, and
        // the position is set to 0.5.
        float target    = (int)Mathf.RoundToInt(ts / delta);
        if (direction == SnapDirection.Horizontal) {
            scroll.horizontalNormalizedPosition = target * delta;
        }
        else {
            scroll.verticalNormalizedPosition   = target * delta;
        }
    }
    public void NextScreen() {        
        if (screens <= 1) {
            return;
        }
        // On the last page this does nothing; PrevScreen does the same at page 0.
        int ts = ScreenActual() + 1;
        if (ts >= screens) {
            return;
        }
        if (snapRoutine != null) StopCoroutine(snapRoutine);
        float d        = ((direction == SnapDirection.Horizontal) ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition);
        float delta     = 1f / (screens-1);
        targetOnBeginDrag = (int)Mathf.RoundToInt(d / delta);
        jumpTo = ts;
        snapRoutine = StartCoroutine(SnapRect());
    }

    public void PrevScreen() {        
        if (screens <= 1) {
            return;
        }
        int ts = ScreenActual() - 1;
        if (ts < 0) {
            return;
        }
        if (snapRoutine != null) StopCoroutine(snapRoutine);
        float d        = ((direction == SnapDirection.Horizontal) ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition);
        float delta     = 1f / (screens-1);
        targetOnBeginDrag = (int)Mathf.RoundToInt(d / delta);
        jumpTo = ts;
        snapRoutine = StartCoroutine(SnapRect());
    }
    public int ScreenActual() {
        float ts       = ((direction == SnapDirection.Horizontal) ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition);
        float delta     = 1f / (screens-1);
        return (int)Mathf.RoundToInt(ts / delta);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // Stopping a running snap lets the finger take over mid-animation, and the page under it
        // now becomes the reference for the flick test.
        if (snapRoutine != null) StopCoroutine(snapRoutine);
        float startNormal   = ((direction == SnapDirection.Horizontal) ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition);
        float delta         = 1f / (screens - 1);
        targetOnBeginDrag      = (int)Mathf.RoundToInt(startNormal / delta);
    }
    public void OnDrag(PointerEventData eventData) {
    	deltax = eventData.delta.x;
    	deltay = eventData.delta.y;
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (screens > 1) {
            snapRoutine = StartCoroutine(SnapRect());
        }
    }

    private IEnumerator SnapRect() {
        int target      = 0;
        float snapfactor = 1f;
        if (scroll == null) {
            throw new System.Exception("Scroll Rect can not be null");
        }
        if (screens <= 1) {
            throw new System.Exception("Item count can not menos de uno");
        }
        
        float startNormal   = ((direction == SnapDirection.Horizontal) ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition);
        float delta         = 1f / (screens - 1);
        if (jumpTo < 0) {
        
            target      = (int)Mathf.RoundToInt(startNormal / delta);
        
            float dragDelta = ((direction == SnapDirection.Horizontal) ? deltax : deltay);
            // A flick adds one page only if rounding left the drag on its starting page: start on
            // page 1, release near 1.3 with a last delta of -15 against the default threshold of
            // 10, and the target becomes page 2; negative deltas move forward and positive ones
            // back, clamped to the ends.
            if ((Mathf.Abs(dragDelta) > scrollDeltaToSnapNext) && (targetOnBeginDrag == target)) {
                if (dragDelta < 0f && target < (screens -1)) {
                    target ++;
                }
                if (dragDelta > 0f && target > 0) {
                    target --;
                }
            }
        }
        else {
            target      = jumpTo;
            if (Mathf.Abs(target - targetOnBeginDrag) > 1) {
                // Longer jumps speed up in proportion to their size: page 0 to page 3 gives
                // snapfactor 4, while a one-page step keeps 1.
                snapfactor *= (1f+Mathf.Abs(target - targetOnBeginDrag));
            }
            jumpTo      = -1;
        }
        
        float endNormal     = delta * target;
        // Duration is distance over speed: 0.25 of normalized travel at snapSpeed 0.3 takes about
        // 0.83 s, and a 0.75 jump with snapfactor 4 takes 0.75/1.2 = 0.625 s.
        float duration      = Mathf.Abs((endNormal - startNormal) / (snapSpeed * snapfactor));
        // Real time keeps the snap running at normal pace even when Time.timeScale is 0 or
        // changed.
        float starttime     = Time.realtimeSinceStartup;

        while (true) {
            float ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            float value = Mathf.Lerp(startNormal, endNormal, curve.Evaluate(t));
            if (direction == SnapDirection.Horizontal) {
                scroll.horizontalNormalizedPosition = value;
            }
            else {
                scroll.verticalNormalizedPosition = value;
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
