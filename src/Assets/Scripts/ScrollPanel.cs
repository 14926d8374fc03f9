/*
 * Turns a ScrollRect into a paged scroller: the normalized position 0 to 1 holds screens stops
 * spaced delta apart, and the page is position over delta, rounded. A drag ends in the SnapRect
 * coroutine, which eases to the nearest page or one further on a fast flick; NextScreen,
 * PrevScreen and ScrollToScreen animate through it with jumpTo set, while JumpToScreen and
 * SnapToScreen move instantly. Update raises OnPageChange, and page moves are reported to
 * player.ShowPags. A vertical panel passes sideways swipes to scParent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AssemblyCSharp;

public class ScrollPanel : MonoBehaviour, IEndDragHandler, IDragHandler, IBeginDragHandler, IPointerDownHandler {
	[Tooltip("ScrollRect ( reset bueca el componente ScrollRect de este objeto")]
	public ScrollRect scroll;

	[Tooltip("direccion (hor o vert) de este scroll panel")]
		public SnapDirection direction  = SnapDirection.Horizontal;

	/// <summary>
	/// Number of page stops; delta is 1/(screens-1), e.g. 5 screens give stops at 0, 0.25, 0.5,
	/// 0.75 and 1.
	/// </summary>
	[Tooltip("screens or pages to step")]
	public int screens              = 1;
	public float snapSpeed          = 0.3f;
	public float delta;
	public bool listenClicks;
	public ScrollPanel scParent;
	private float deltax;
	private float deltay;
	public float startNormal;
	private int targetOnBeginDrag;
	public float posScroll;
	public int posScreen;

	/// <summary>
	/// A last drag movement larger than this in the scroll direction pushes the snap one page past
	/// the nearest one.
	/// </summary>
	public float scrollDeltaToSnapNext = 10;

	[Tooltip("ease curve to snap")]
	public AnimationCurve curve        = AnimationCurve.EaseInOut (0, 0, 1, 1);
	public bool calcDelta       = true;

	[Space(10)]
	public naveCtrlr             player;
	public IpanelCtrlr           pnlCtrlr;

	[Space(10)]
	public ModoPagina modoPagina;
	public bool modoHorExp;
	public float deltaMazToClick = 9.0f;
	public bool doScroll   = true;

	public IntWarning OnPageChange;


	public Transform dpaNavPanel;
	/// <summary>
	/// Target page of a programmatic scroll; -1 means SnapRect follows the drag.
	/// </summary>
	private int jumpTo = -1;
	/// <summary>
	/// The running snap, stopped before a new one starts so two animations never drive the
	/// position.
	/// </summary>
	private Coroutine snapRoutine;
	public float freeScrollVeloc    = 0.3f;

	/// <summary>
	/// Picks the player's portrait or landscape mode. UnoYMitadMedia and the expanded mode use one
	/// stop per panel, the other mode one fewer, e.g. 4 panels give 3 stops at 0, 0.5 and 1. The
	/// current page, or gotoPag when in range, is clamped to the stops and applied instantly.
	/// </summary>
	public void UpdateModoPag(int numPanels, bool modohorExpandido = false, int gotoPag = -1) {
		modoHorExp = modohorExpandido;
		ModoPagina modo = player.isVertical ? player.portratitModoPag: player.landscapeModoPag;
		int actPag = posScreen;
		if (modo == ModoPagina.UnoYMitadMedia) {
			screens = numPanels;
			snapSpeed = 0.6f;
			if (screens > 1) {
				delta = 1.0f / (screens - 1); 
			} else {  
				delta = 0; 
			}
			if (gotoPag >= 0 && gotoPag < screens) {
				actPag = gotoPag;
			}
			if (actPag >= screens) {
				actPag = screens - 1;
			}
			if (actPag < 0) {
				actPag = 0;
			}
			JumpToScreen (actPag);

		} else if (modoHorExp == true) {
			screens = numPanels;
			snapSpeed = 1.0f;
			if (screens > 1) {
				delta = 1.0f / (screens - 1); 
			} else {  
				delta = 0; 
			}
			if (gotoPag >= 0 && gotoPag < screens) {
				actPag = gotoPag;
			}
			if (actPag >= screens) {
				actPag = screens - 1;
			}
			if (actPag < 0) {
				actPag = 0;
			}
			JumpToScreen (actPag);
		} else {
			screens = (numPanels > 1 ? numPanels - 1 : 1);
			snapSpeed = 1.0f;
			if (screens > 1) {
				delta = 1.0f / (screens - 1); 
			} else {  
				delta = 0; 
			}
			// Here gotoPag may equal screens and is then clamped to the last stop.
			if (gotoPag >= 0 && gotoPag <= screens) {
				actPag = gotoPag;
			}
			if (actPag >= screens) {
				actPag = screens -1;
			}
			if (actPag < 0) {
				actPag = 0;
			}
			JumpToScreen (actPag);

		}

		// Reports numPanels, not screens, to the page display.
		player.ShowPags (numPanels, actPag);

	}

	/// <summary>
	/// Compares the page before and after refreshing posScreen, so OnPageChange fires once per
	/// change, during drags and animations alike.
	/// </summary>
	void Update () {
		int actualPag = posScreen;
		posScroll = direction == SnapDirection.Horizontal ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition;
		posScreen = ScreenActual ();
		if (OnPageChange != null) {
			if (actualPag != posScreen) {
				OnPageChange.Invoke (posScreen);
			}
		}
	}

	void Awake () {
		if (calcDelta) {
			delta = 1.0f / (screens - 1);
		}
	}

	[ContextMenu ("Upadate Scroll Panel")]
	private void UpadateScrollPanel() {
		if (calcDelta) {
			delta = 1.0f / (screens - 1);
		}
	}

	/// <summary>
	/// Editor reset: finds the ScrollRect and counts the children of the first child's first child
	/// as pages. The EaseInOut curve is then replaced by one starting with slope 3 and ending flat,
	/// so snaps start fast and settle slowly.
	/// </summary>
	void Reset() {
		if (scroll == null) {
			scroll = GetComponent<ScrollRect> ();
		}
		snapSpeed = 0.3f;
		scrollDeltaToSnapNext = 10;
		direction = SnapDirection.Horizontal;
		curve = AnimationCurve.EaseInOut (0, 0, 1, 1);
		if (transform.childCount > 0) {
			screens = transform.GetChild (0).GetChild (0).childCount;
		}

		Keyframe[] keys = new Keyframe[2];
		keys [0] = new Keyframe (0, 0, 3, 3);
		keys [1] = new Keyframe (1, 1, 0, 0);
		curve = new AnimationCurve (keys);
	}


	/// <summary>
	/// Like ScreenActual but also stores the position in startNormal; gives the page a snap starts
	/// from.
	/// </summary>
	public int ActualPosition () {
		startNormal = direction == SnapDirection.Horizontal ? 
			scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition;
		return delta == 0 ? 0 : Mathf.RoundToInt (startNormal / delta);
	}

	/// <summary>
	/// Ignores out-of-range pages; the page display updates at once, before the animation ends, and
	/// no animation starts while the object is inactive.
	/// </summary>
	public void ScrollToScreen(int qScreen) {
		if (screens <= 1) {
			return;
		}
		if (qScreen < 0 || qScreen >= screens) {
			return;
		}
		if (snapRoutine != null) StopCoroutine (snapRoutine);
		targetOnBeginDrag = ActualPosition ();
		jumpTo = qScreen; 
		if (gameObject.activeInHierarchy) {
			snapRoutine = StartCoroutine (SnapRect ());
		}
		player.ShowPags (screens, qScreen);
	}

	[ContextMenu ("Test Jump to Pag 3")]
	public void  TestJump() {
		JumpToScreen (3);
	}
	// salta sin scroll a la pagina numero qScreen 
	public void  JumpToScreen(int qScreen) {
		// Clamps to the valid range, e.g. 7 with 5 screens becomes 4; with one screen delta is 0,
		// so the position becomes 0.
		if (screens <= 1) {
			qScreen = 0;
		}
		if (qScreen < 0) {
			qScreen = 0;
		}
		if (qScreen >= screens) {
			qScreen = screens - 1;
		}
		float vx = qScreen * delta;
		if (direction == SnapDirection.Horizontal) {
			if (scroll.horizontalNormalizedPosition != vx) {
				scroll.horizontalNormalizedPosition = vx;
			}
		} else {
			if (scroll.verticalNormalizedPosition != vx) {
				scroll.verticalNormalizedPosition = vx;
			}
		}
		player.ShowPags (screens, qScreen);
	}

	// arregla el scroll hasta la página en la que esta
	public void  SnapToScreen() {
		if (screens <= 1) {
			return;
		}
		// Rounds to the nearest page and sets it without animation.
		int qScreen = ScreenActual ();
		if (direction == SnapDirection.Horizontal) {
			scroll.horizontalNormalizedPosition = qScreen * delta;
		} else {
			scroll.verticalNormalizedPosition = qScreen * delta;
		}
		player.ShowPags (screens, qScreen);
	}

	/// <summary>
	/// Animates one page forward; no-op on the last page.
	/// </summary>
	public void NextScreen() {
		if (screens <= 1) {
			return;
		}
		int qScreen = ScreenActual () + 1;
		if (qScreen >= screens) {
			return;
		}
		if (snapRoutine != null) StopCoroutine (snapRoutine);
		targetOnBeginDrag = ActualPosition ();
		jumpTo = qScreen;
		snapRoutine = StartCoroutine (SnapRect ());
		player.ShowPags (screens, qScreen);
	}

	/// <summary>
	/// Animates one page back; no-op on page 0.
	/// </summary>
	public void PrevScreen() {
		if (screens <= 1) {
			return;
		}
		int qScreen = ScreenActual () - 1;
		if (qScreen < 0) {
			return;
		}
		if (snapRoutine != null) StopCoroutine (snapRoutine);
		targetOnBeginDrag = ActualPosition ();
		jumpTo = qScreen;
		snapRoutine = StartCoroutine (SnapRect ());
		player.ShowPags (screens, qScreen);
	}

	/// <summary>
	/// E.g. position 0.6 with delta 0.25 gives 2.4, rounded to page 2; always 0 while delta is 0.
	/// </summary>
	public int ScreenActual() {
		float coordenada = direction == SnapDirection.Horizontal ? 
			scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition;
		return delta == 0 ? 0 : Mathf.RoundToInt (coordenada / delta);
	}

	/// <summary>
	/// Any press clears the panel controller's state.
	/// </summary>
	public void OnPointerDown (PointerEventData eventData) {
		if (pnlCtrlr != null) {
			pnlCtrlr.Clean ();
			pnlCtrlr.CleanMenuPanels ();
		}
	}

	/// <summary>
	/// Stops a running snap so it does not fight the finger, and records the start page SnapRect
	/// compares with.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData) {
		if (snapRoutine != null) StopCoroutine (snapRoutine);
		targetOnBeginDrag = ActualPosition ();
		jumpTo = -1;
		if (pnlCtrlr != null) {
			pnlCtrlr.ResetDp ();
		}
	}

	/// <summary>
	/// Keeps only the movement of the latest drag event, read by SnapRect and OnEndDrag. A vertical
	/// child seeing a mostly sideways movement (over 10 across, under 10 along) pages its parent:
	/// leftward to the next page, rightward to the previous.
	/// </summary>
	public void OnDrag(PointerEventData eventData) {
		deltax = eventData.delta.x;
		deltay = eventData.delta.y;
		if (direction == SnapDirection.Vertical &&   
			Mathf.Abs (deltax) > 10 && Mathf.Abs(deltay) < 10 && scParent != null) {
			if (deltax < 0) {
				if (pnlCtrlr != null) {
					pnlCtrlr.ResetDp ();
				}
				scParent.NextScreen ();
			} else {
				if (pnlCtrlr != null) {
					pnlCtrlr.ResetDp ();
				}
				scParent.PrevScreen ();
			} 
		}
	}

	/// <summary>
	/// With listenClicks, a release whose last movement is under 9 on both axes counts as a click
	/// and leaves the position unsnapped.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData) {
		if (listenClicks) {
			float absx = (deltax < 0 ? -deltax : deltax);
			float absy = (deltay < 0 ? -deltay : deltay);
			if (absx < 9.0f && absy < 9.0f) {
				return;
			}
		}
		if (doScroll && screens > 1 ) {
			snapRoutine = StartCoroutine (SnapRect ());
		}
	}

	/// <summary>
	/// Throws when scroll is missing or there is at most one screen.
	/// </summary>
	private IEnumerator SnapRect() {
		int target       = 0;
		float snapfactor = 1.0f;
		if (scroll == null) {
			throw new Exception ("Scroll Rect can not be null");
		}
		if (screens <= 1) {
			throw new Exception ("Item count can not menos de uno");
		}
		float startNormal = direction == SnapDirection.Horizontal ? 
			scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition;
		// Drag case: with 5 screens and start page 2, a release at 0.55 rounds to page 2; a last
		// movement of -15 exceeds 10 and, as the page is unchanged, advances to 3.
		if (jumpTo < 0) { 
			target = Mathf.RoundToInt (startNormal / delta);
			float dragDelta = direction == SnapDirection.Horizontal ? deltax : deltay;
			if (Mathf.Abs (dragDelta) > scrollDeltaToSnapNext && targetOnBeginDrag == target) {
				if (dragDelta < 0 && target < (screens - 1)) {
					target++;
				}
				if (dragDelta > 0 && target > 0) {
					target--;
				}
			}
		} else {                   // en caso de Jump el salto es a velocidad maxima
			target = jumpTo;
			// Jumps over more than one page are sped up by 1 plus the distance, e.g. 0 to 3 gives
			// snapfactor 4.
			if (Mathf.Abs (target - targetOnBeginDrag) > 1) {
				snapfactor *= 1.0f + Mathf.Abs (target - targetOnBeginDrag);
			}
			jumpTo = -1;
		}
		float endNormal = delta * target;
		// Distance over speed, capped at 1 second: with snapSpeed 1, moving 0.75 at factor 4 takes
		// 0.1875 s. Zero distance skips the loop.
		float duration = Mathf.Abs ((endNormal - startNormal) / (snapSpeed * snapfactor));
		if (duration >= 1.0f) {
			duration = 1.0f;
		}
		// Real time keeps the animation independent of Time.timeScale.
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
		// The exact end is set after the loop, since the last eased step stops short of it.
		if (direction == SnapDirection.Horizontal) {
			scroll.horizontalNormalizedPosition = endNormal;
		} else {
			scroll.verticalNormalizedPosition = endNormal;
		}
		player.ShowPags (screens, target);
	}

	/// <summary>
	/// An inactive object can't run coroutines, so the clamped position is then set directly.
	/// </summary>
	public void FreeScrollTo(float nuevaPos) {
		if (gameObject.activeInHierarchy) {
			StartCoroutine (DoFreeScrollTo (nuevaPos));
		} else {
			if (scroll == null) {
				throw new Exception ("Scroll Rect can not be null");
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
			throw new Exception ("Scroll Rect can not be null");
		}
		float startNormal = direction == SnapDirection.Horizontal ? 
			scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition;
		float endNormal = nuevaPos;
		// Kept between 0.1 and 1 second: 0.2 to 0.5 at 0.3 per second takes 1 s, while 0.2 to 0.21
		// would take 0.033 s and is raised to 0.1.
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
		if (direction == SnapDirection.Horizontal) {
			scroll.horizontalNormalizedPosition = endNormal;
		} else {
			scroll.verticalNormalizedPosition = endNormal;
		}
	}
}
