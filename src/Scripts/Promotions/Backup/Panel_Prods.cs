/*
 * Runs a store popup for one product purchase. It sizes and centres the panel, scales it open and
 * closed, and shows one of six status sub-panels (request, ok, failure, deferred,
 * deferred-approved, deferred-canceled), each with the child that matches the product index. Every
 * Show method hides all sub-panels, turns on the wanted one through PrepareRts, and then either
 * opens the whole panel through Activar or scales in only that sub-panel. When the panel opens,
 * this object is registered with pnlDpaCtrlr as the d-pad source and the starting selectable is
 * chosen on a later frame. After that, each dpaNavigation call reads a direction code from player
 * and moves ixSelectableActual, using selectMovs or stepping through the selectables array.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

public class Panel_Prods : MonoBehaviour, IDpSource {
	public naveCtrlr player;

	[Space(10)]
	public RectTransform rtProdRequest;
	public RectTransform rtProdOk;
	public RectTransform rtProdErr;
	public RectTransform rtProdOnDeferred;
	public RectTransform rtProdDeferredAproved;
	public Text txApprovedDeferred;
	public Text txApprovedPendiente;
	public RectTransform rtProdDeferredCancel;
	public Text txCanceledDeferred;
	public Text txCanceledPendiente;

	[Space(10)]
	public RectTransform[] rtProdsReq;
	public RectTransform[] rtProdsOk;
	public RectTransform[] rtProdsFail;
	public RectTransform[] rtProdsOnDeferred;
	public RectTransform[] rtProdsDeferredAproved;
	public RectTransform[] rtProdsDeferredCancel;
	/// <summary>
	/// When ShowProdFail gets a non-negative code, every label shows the same "cod N" text; when
	/// the code is negative, every label is hidden.
	/// </summary>
	public Text[] rtMsgErrCod;

	[Space(10)]
	public RectTransform[] rtProdCodErr;

	public string[] sProdCodErr;

	[Space(10)]
	public string[] sProdToSelectPPal;

	[Space(20)]
	public PnlCtrlAdv pnlCtrlr;

	public RectTransform rtPanel;
	public RectTransform rtPnlContainer;
	public RectTransform rtPanelMarco;
	public RectTransform rtPanelApp;
	/// <summary>
	/// Page number sent to player.ActiveAdvPag when Activar is called while the page controller is
	/// inactive.
	/// </summary>
	public int pagStore = 3;
	/// <summary>
	/// A negative value removes the fixed cap: SetCntnrSize then uses the frame width in vertical
	/// mode, or the app width minus both horizontal margins otherwise.
	/// </summary>
	public float maxPanelWidth = 700;
	public float panelMargins = 4;
	public bool scaleX = true;
	public bool scaleY = true;
	public AnimationCurve acOpen = AnimationCurve.EaseInOut (0, 0, 1, 1);
	public AnimationCurve acClose = AnimationCurve.EaseInOut (0, 1, 1, 0);
	public float timeAnim = 0.4f;
	public float timeAnimOff = 0.3f;
	public float timeWaitPromoOkToClose = 1f;

	[Space(10)]
	public bool animUseCurves = false;

	[Space(30)]
	public PnlCtrlAdv pnlDpaCtrlr;

	public string selectablePpal;
	public Selectable exitSelectable;

	[Space(10)]
	public Selectable[] selectables;

	/// <summary>
	/// Follows the order of selectables. A "but" entry also needs an enabled Button to count as
	/// active and is submitted by the done input; "popForm" keeps ExternalSelectBut from resetting
	/// the index.
	/// </summary>
	public string[] seelctTypes;

	/// <summary>
	/// Neighbour table that uses the same indexes as selectables; a -1 in the pressed direction
	/// calls DoExit. Indexes at or past its length fall back to stepping by one.
	/// </summary>
	public SelMovTo[] selectMovs;
	public bool wrapMovAuto = true;
	public int ixInic = 0;

	[Space(10)]
	public bool exitOnTop;
	public bool exitOnBot;
	public bool exitOnLeft;
	public bool exitOnRight;

	[Space(20)]
	public int ixSelectableActual = -1;

	public void ReCalcScreenPos() {
		if (gameObject.activeInHierarchy) {
			SetCntnrSize ();
		}
	}

	/// <summary>
	/// The width is the frame width capped at wMax, minus panelMargins, and the panel is inset
	/// equally on both sides of rtPanelApp. Example: app width 1000, frame 800, cap 700 and margins
	/// 4 give wCalc 696 and an inset of 152 on each side.
	/// </summary>
	private void SetCntnrSize() {
		//ponemos el tamaño del marco del panel
		float wCalc = rtPanelMarco.rect.width;

		float wMax = maxPanelWidth;
		if (wMax < 0) {
			if (player.isVertical) {
				wMax = wCalc;
			} else {
				float marg = pnlCtrlr.panelMarginX_horExp_aplicado + player.oversacnW;
				wMax = rtPanelApp.rect.width - (marg * 2);
			}
		}
		if (wCalc > wMax) {
			wCalc = wMax;
		}
		wCalc -= panelMargins;

		//y el centrado del panel
		float panOffset = (rtPanelApp.rect.width - wCalc) * 0.5f;
		// offsetMax is negative, so the panel shrinks inward from the right and top by the same
		// amounts.
		rtPanel.offsetMin = new Vector2(panOffset, panelMargins);
		rtPanel.offsetMax = new Vector2(-panOffset, -panelMargins);
	}

	public void Activar(int ixProd, bool on, float delay = 0f, Action OnEnd = null) {
		if (on) {
			//si estamos desde otro pag no hacemos la animacion, esperamos a que se active el pag para activarlo
			if (!pnlCtrlr.gameObject.activeInHierarchy) {
				pnlCtrlr.activar_panelProd = Activar;
				pnlCtrlr.activar_ixProd = ixProd;
				pnlCtrlr.activar_on = on;
				pnlCtrlr.activatr_delay = delay;
				pnlCtrlr.activar_OnEnd = OnEnd;
				player.ActiveAdvPag(pagStore);
			} else {
				//hacemos una animacion con efecto de ventana
				SetCntnrSize ();
				rtPnlContainer.gameObject.SetActive (true);
				StartCoroutine(DoScaleInPanel (rtPnlContainer, timeAnim, delay, OnEnd));

				player.PlayAudioHud(player.popupOn);

				selectablePpal = IxToSelectablePpal(ixProd);
				EnableDp ();
				InicDp ();
			}

		} else {

			// Stopping coroutines first keeps a running scale-in or a pending selection from
			// acting during the scale-out. If the container is already hidden, Close runs straight
			// away and OnEnd is never called.
			if (rtPnlContainer.gameObject.activeInHierarchy) {
				StopAllCoroutines ();
				StartCoroutine (DoScaleOutnPanel (rtPnlContainer, timeAnimOff, delay, true, OnEnd));
			}else {
				Close();
			}
			player.PlayAudioHud(player.popupOff);			
		}
	}

	/// <summary>
	/// Same as the closing branch of Activar, but with no delay, no callback and no popup-off
	/// sound.
	/// </summary>
	public void BtClose() {
		if (rtPnlContainer.gameObject.activeInHierarchy) {
			StopAllCoroutines ();
			StartCoroutine (DoScaleOutnPanel (rtPnlContainer, timeAnimOff, 0f, true));
		}else {
			Close();
		}
	}

	/// <summary>
	/// The Show methods call this first so that only one status sub-panel is visible at a time.
	/// </summary>
	private void ClosePanels() {
		rtProdRequest.gameObject.SetActive(false);
		rtProdOk.gameObject.SetActive(false);	
		rtProdErr.gameObject.SetActive(false);
		rtProdOnDeferred.gameObject.SetActive(false);
		rtProdDeferredAproved.gameObject.SetActive(false);
		rtProdDeferredCancel.gameObject.SetActive(false);
	}

	public void ShowProdReq(int ixProd) {
		ClosePanels ();
		rtProdRequest.gameObject.SetActive(true);
		player.PlayAudioHud(player.clickAction);			

		PrepareRts (rtProdsReq, ixProd);
		// If this object is inactive, Activar opens the whole panel; otherwise only the sub-panel
		// scales in.
		if (!gameObject.activeInHierarchy) {
			Activar (ixProd, true);
		}else {
			StartCoroutine (DoScaleInPanel (rtProdRequest, timeAnim, 0));
		}		
	}

	public void ShowProdOk(int ixProd) {
		ClosePanels ();
		rtProdOk.gameObject.SetActive(true);
		player.PlayAudioHud(player.clickAction);			

		PrepareRts (rtProdsOk, ixProd);
		if (!gameObject.activeInHierarchy) {
			Activar (ixProd, true);
		}else {
			StartCoroutine (DoScaleInPanel (rtProdOk, timeAnim, 0));
		}		
	}

	public void ShowProdOnDeferred(int ixProd) {
		ClosePanels ();
		rtProdOnDeferred.gameObject.SetActive(true);
		player.PlayAudioHud(player.warning);			

		PrepareRts (rtProdsOnDeferred, ixProd);
		if (!gameObject.activeInHierarchy) {
			Activar (ixProd, true);
		}else {
			StartCoroutine (DoScaleInPanel (rtProdOnDeferred, timeAnim, 0));
		}		
	}

	public void ShowProdDeferredAproved(int ixProd, string estado) {
		ClosePanels ();
		rtProdDeferredAproved.gameObject.SetActive(true);
		// Only the exact value "deferred" shows the deferred text; any other value, including
		// null, shows the pending text.
		txApprovedDeferred.gameObject.SetActive (estado == "deferred");
		txApprovedPendiente.gameObject.SetActive (estado != "deferred");
		player.PlayAudioHud(player.queNo);			

		PrepareRts (rtProdsDeferredAproved, ixProd);
		if (!gameObject.activeInHierarchy) {
			Activar (ixProd, true);
		}else {
			StartCoroutine (DoScaleInPanel (rtProdDeferredAproved, timeAnim, 0));
		}		
	}

	public void ShowProdDeferredCanceled(int ixProd, string estado) {
		ClosePanels ();
		rtProdDeferredCancel.gameObject.SetActive(true);
		txCanceledDeferred.gameObject.SetActive (estado == "deferred");
		txCanceledPendiente.gameObject.SetActive (estado != "deferred");
		player.PlayAudioHud(player.queNo);			

		PrepareRts (rtProdsDeferredCancel, ixProd);
		if (!gameObject.activeInHierarchy) {
			Activar (ixProd, true);
		}else {
			StartCoroutine (DoScaleInPanel (rtProdDeferredCancel, timeAnim, 0));
		}		
	}

	public void ShowProdFail(int ixProd, string lastErrProdFail, int msgcoderr = -1) {
		ClosePanels ();
		rtProdErr.gameObject.SetActive(true);
		player.PlayAudioHud(player.queNo);			

		// Example: msgcoderr 12 shows "cod 12" on every label, while the default -1 hides them
		// all.
		if (msgcoderr < 0) {
			for (int i = 0; i < rtMsgErrCod.Length; i++) {
				rtMsgErrCod [i].gameObject.SetActive (false);
			}
		}else {
			for (int i = 0; i < rtMsgErrCod.Length; i++) {
				rtMsgErrCod [i].gameObject.SetActive (true);
				rtMsgErrCod [i].text = "cod " + msgcoderr.ToString ();
			}
		}
		int ixCodErr = ProdErrToCodErr (lastErrProdFail);
		PrepareRts (rtProdsFail, ixProd);
		PrepareRts (rtProdCodErr, ixCodErr);
		if (!gameObject.activeInHierarchy) {
			Activar (ixProd, true);
		} else {
			StartCoroutine (DoScaleInPanel (rtProdErr, timeAnim, 0));
		}
	}

	/// <summary>
	/// A null array does nothing, and an index outside the array (for example -1) hides every
	/// element.
	/// </summary>
	private void PrepareRts(RectTransform[] rts, int ix) {
		int max = rts != null ? rts.Length : 0;
		for (int i = 0; i < max; i++) {
			rts[i].gameObject.SetActive(i == ix);
		}
	}

	/// <summary>
	/// Linear search where the first match wins. No match, or a null array, returns 0, so element 0
	/// of rtProdCodErr also serves as the default message.
	/// </summary>
	private int ProdErrToCodErr(string lastErrProdFail) {
		int max = sProdCodErr != null ? sProdCodErr.Length : 0;
		for (int i = 0; i < max; i++) {
			if (sProdCodErr[i] == lastErrProdFail) {
				return i;
			}
		}
		return 0;
	}

	private string IxToSelectablePpal(int ix) {
		int max = sProdToSelectPPal != null ? sProdToSelectPPal.Length : 0;
		if (ix >= 0 && ix < max) {
			return sProdToSelectPPal [ix];
		} else {
			return string.Empty;
		}
	}

	private void EnableDp() {
		pnlDpaCtrlr.ExternalFormActiv(selectablePpal, this);
	}

	/// <summary>
	/// Clears the selection, picks the starting index, and defers the actual Select through a
	/// coroutine.
	/// </summary>
	private void InicDp() {
		ResetDp();

		ixSelectableActual = DpaIxFirstInPage();
		StartCoroutine (WaitAndSelect (ixSelectableActual));
	}

	/// <summary>
	/// WaitForSeconds(0) resumes on a later frame, so the selection happens after the frame that
	/// opened the panel.
	/// </summary>
	private IEnumerator WaitAndSelect(int ixSel) {
		yield return new WaitForSeconds (0f);
		DpaSelect (ixSelectableActual);
	}

	private void ResetDp() {
		ixSelectableActual = -1;
	}

	/// <summary>
	/// Example: ixInic 2 with five selectables returns 2; ixInic 7 or -1 returns 0, even when the
	/// array is empty.
	/// </summary>
	private int DpaIxFirstInPage() {
		int max = selectables != null ? selectables.Length : 0;
		if (ixInic >= 0 && ixInic < max) {
			return ixInic;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Does nothing unless ixSelectableActual is in range and player is in d-pad mode.
	/// </summary>
	private void DpaSelect(int ix) {
		int max = selectables != null ? selectables.Length : 0;
		if (ixSelectableActual >= 0 && ixSelectableActual < max) {
			if (player.modeDpad) {
				selectables [ix].Select ();
			}
		}
	}

	/// <summary>
	/// Used by the navigation loops to skip entries that are hidden or not interactable.
	/// </summary>
	private bool IsSelectableActivo(int ixSel) {
		int max = selectables != null ? selectables.Length : 0;
		if (ixSel >= 0 && ixSel < max) {
			if (seelctTypes [ixSelectableActual] == "but") {
				if (selectables [ixSelectableActual].gameObject.activeInHierarchy && selectables [ixSelectableActual].GetComponent<Button> ().enabled && selectables [ixSelectableActual].IsInteractable ()) {
					return true;
				}
			} else {
				if (selectables [ixSelectableActual].gameObject.activeInHierarchy && selectables [ixSelectableActual].IsInteractable ()) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Called when a selectable is picked by name from outside this panel. It clears
	/// player.dpaNavApp and syncs the index to the first entry with that name, skipping null
	/// entries.
	/// </summary>
	public void ExternalSelectBut (string qSelectableName) {
		if (player.dpaNavApp) {
			player.dpaNavApp = false;
		}
		int maxSels = selectables != null ? selectables.Length : 0;
		for (int i = 0; i < maxSels; i++) {
			if (selectables [i] != null && selectables [i].name == qSelectableName) {
				if (seelctTypes [i] != "popForm") {
					ResetDp ();
				}
				ixSelectableActual = i;
				DpaSelect (ixSelectableActual);
				break;
			}
		}
	}

	/// <summary>
	/// Sending a submit to exitSelectable runs that control's own handler. Without an exit control,
	/// the container is simply hidden.
	/// </summary>
	private void DoExit() {
		if (exitSelectable) {
			ExecuteEvents.Execute<ISubmitHandler> (exitSelectable.gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
		} else {
			Close ();
		}
	}

	/// <summary>
	/// Shows and resets the selection without animation or sound, unlike Activar.
	/// </summary>
	public void Show() {
		InicDp ();
		rtPnlContainer.gameObject.SetActive (true);
	}

	public void Close() {
		rtPnlContainer.gameObject.SetActive (false);
	}

	public bool IsActive() {
		return gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Input codes: 99 means disabled, a negative mouse code is treated as its absolute value, 0
	/// means back, 1 to 4 are left, right, up and down, and 5 is done.
	/// </summary>
	public void dpaNavigation() {
		int ix = player.DpaInput ();
		if (ix == 99) { //desactivado
			return; 
		}

		//el negativo vale solo para el mouse
		if (ix < 0) {
			ix = -ix;
		}

		if (ix == 0) { //voy atras en la navegacion
			DoExit ();
		}

		int max = selectables != null ? selectables.Length : 0;
		if (max == 0) { //si no hay componentes salgo
			return;
		}

		//revisamos si no habia nada seleccionado entonces seleccionamos por defecto al ix 0
		if (ixSelectableActual < 0 || ixSelectableActual >= max) {
			ixSelectableActual = DpaIxFirstInPage();
			if (player.modeDpad) {
				DpaSelect (ixSelectableActual);
			}
			return;
		}

		int maxMov = selectMovs != null ? selectMovs.Length : 0;

		if (ix == 1) { //flecha izquierda
			player.PlayAudioHud (player.click);
			// Each pass moves one step and stops at the first active selectable; the pass count
			// bounds the search. Example: four entries, index 0, no selectMovs and wrapping on:
			// left goes to 3, then to 2 if 3 is inactive.
			for (int i = max, o = 0; o < i; o++) {
				if (ixSelectableActual >= 0 && ixSelectableActual < maxMov) {
					int ixNew = selectMovs [ixSelectableActual].lf;
					if (ixNew == -1) {
						DoExit ();
						return;
					} else {
						ixSelectableActual = selectMovs [ixSelectableActual].lf;
					}
				} else {
					ixSelectableActual--;
					if (ixSelectableActual < 0) {
						if (exitOnLeft) {
							DoExit ();
							return;
						}
						if (wrapMovAuto) {
							ixSelectableActual = max - 1;
						} else {
							ixSelectableActual = 0;
						}
					}
				}

				if (IsSelectableActivo (ixSelectableActual)) {
					break;
				}
			}
			DpaSelect (ixSelectableActual);

		} else if (ix == 2) { //flecha derecha
			player.PlayAudioHud (player.click);
			// Mirrors the left loop but steps upward, wrapping to 0 or clamping at max - 1.
			for (int i = max, o = 0; o < i; o++) {
				if (ixSelectableActual >= 0 && ixSelectableActual < maxMov) {
					int ixNew = selectMovs [ixSelectableActual].ri;
					if (ixNew == -1) {
						DoExit ();
						return;
					} else {
						ixSelectableActual = selectMovs [ixSelectableActual].ri;
					}
				} else {
					ixSelectableActual++;
					if (ixSelectableActual > max - 1) {
						if (exitOnRight) {
							DoExit ();
							return;
						}
						if (wrapMovAuto) {
							ixSelectableActual = 0;
						} else {
							ixSelectableActual = max - 1;
						}
					}
				}

				if (IsSelectableActivo (ixSelectableActual)) {
					break;
				}
			}
			DpaSelect (ixSelectableActual);

		} else if (ix == 3) { //flecha arriba
			player.PlayAudioHud (player.click);
			int N = 16;
			for (int i = N, o = 0; o < i; o++) {
				if (ixSelectableActual >= 0 && ixSelectableActual < maxMov) {
					int ixNew = selectMovs [ixSelectableActual].up;
					if (ixNew == -1) {
						DoExit ();
						return;
					} else {
						ixSelectableActual = selectMovs [ixSelectableActual].up;
					}
				} else {
					ixSelectableActual--;
					if (ixSelectableActual < 0) {
						if (exitOnTop) {
							DoExit ();
							return;
						}
						if (wrapMovAuto) {
							ixSelectableActual = max - 1;
						} else {
							ixSelectableActual = 0;
						}
					}
				}

				if (IsSelectableActivo (ixSelectableActual)) {
					break;
				}
			}
			DpaSelect (ixSelectableActual);

		} else if (ix == 4) { //flecha abajo
			player.PlayAudioHud (player.click);
			// Mirrors the right loop, with exitOnBot deciding whether passing the last entry
			// exits.
			for (int i = max, o = 0; o < i; o++) {
				if (ixSelectableActual >= 0 && ixSelectableActual < maxMov) {
					int ixNew = selectMovs [ixSelectableActual].dn;
					if (ixNew == -1) {
						DoExit ();
						return;
					} else {
						ixSelectableActual = selectMovs [ixSelectableActual].dn;
					}
				} else {
					ixSelectableActual++;
					if (ixSelectableActual > max - 1) {
						if (exitOnBot) {
							DoExit ();
							return;
						}
						if (wrapMovAuto) {
							ixSelectableActual = 0;
						} else {
							ixSelectableActual = max - 1;
						}
					}
				}

				if (IsSelectableActivo (ixSelectableActual)) {
					break;
				}
			}
			DpaSelect (ixSelectableActual);
		}

		if (ix == 5) { //Se apreto un done
			player.PlayAudioHud (player.click);
			if (ixSelectableActual < 0 || ixSelectableActual >= max) {
				ixSelectableActual = DpaIxFirstInPage();
			}
			if (ixSelectableActual >= 0 && ixSelectableActual < max) {
				// If the user clicked elsewhere and nothing is selected, the tracked entry is
				// selected again; a different selected object is also replaced by the tracked
				// entry.
				if (EventSystem.current.currentSelectedGameObject == null) { //si el usuario hizo click fuera del componente lo seleccionamos
					DpaSelect (ixSelectableActual);
				} else if (EventSystem.current.currentSelectedGameObject == selectables [ixSelectableActual].gameObject) {
					if (ixSelectableActual >= 0 && ixSelectableActual < max) {
						// Only "but" entries are submitted; other types ignore the done input once
						// selected.
						if (seelctTypes [ixSelectableActual] == "but") {
							int auxIxSel = ixSelectableActual;
							ResetDp ();
							ixSelectableActual = auxIxSel;
							ExecuteEvents.Execute<ISubmitHandler> (selectables [auxIxSel].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
						}
					}
				} else {
					Debug.Log (" return  en selectable que no es el activo");
					DpaSelect (ixSelectableActual);
				}
			}
		}
	}

	/// <summary>
	/// Waits for the delay, then starts at scale 0 on the scaled axes and sets factor = sin(t·π/2)
	/// each frame; t = 0.5 gives about 0.707. It uses Time.time, so a timeScale of 0 freezes it. At
	/// the end, scale is forced to 1 and OnEnd runs.
	/// </summary>
	IEnumerator DoScaleInPanel(RectTransform rt, float timeToFill, float delay = 0f, System.Action OnEnd = null) {
		if (delay > 0) {
			yield return new WaitForSeconds (delay);
		}

		rt.gameObject.SetActive (true);
		float duration = timeToFill;
		float starttime = Time.time;
		float scX = scaleX ? 0f : 1f;
		float scY = scaleY ? 0f : 1f;
		rt.localScale = new Vector3 (scX, scY, 1f);

		while (true) {
			float ctime = Time.time - starttime;
			if (ctime > duration) {
				break;
			}
			float t = ctime / duration;
			float factor = animUseCurves ? acOpen.Evaluate (t) : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
			rt.localScale = new Vector3 (scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
			yield return new WaitForSeconds (0f);
		}

		rt.localScale = new Vector3 (1f, 1f, 1f);

		if (OnEnd != null) {
			OnEnd ();
		}
	}

	/// <summary>
	/// Activates rt so it stays visible while shrinking, then ramps with cos(t·π/2) from 1 down
	/// toward 0. Deactivation, if requested, happens before OnEnd.
	/// </summary>
	IEnumerator DoScaleOutnPanel(RectTransform rt, float timeToFill, float delay = 0f, bool deactivateOnEnd = false, System.Action OnEnd = null) {
		if (delay > 0) {
			yield return new WaitForSeconds (delay);
		}

		rt.gameObject.SetActive (true);
		float duration = timeToFill;
		float starttime = Time.time;
		rt.localScale = new Vector3 (1f, 1f, 1f);

		while (true) {
			float ctime = Time.time - starttime;
			if (ctime > duration) {
				break;
			}
			float t = ctime / duration;
			float factor = animUseCurves ? acClose.Evaluate (t) : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
			rt.localScale = new Vector3 (scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
			yield return new WaitForSeconds (0f);
		}

		rt.localScale = new Vector3 (0f, 1f, 1f);

		if (deactivateOnEnd) {
			rt.gameObject.SetActive (false);
		}

		if (OnEnd != null) {
			OnEnd ();
		}
	}
}
