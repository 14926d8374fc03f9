/*
 * Shows one RectTransform page at a time from an array, moved by swipes, buttons and a position
 * indicator. Show sets the page and enables the object, and OnEnable then sizes the indicator and
 * shows that page. Every navigation method ends in ActivaPag, which clamps pagActual, toggles the
 * arrows, moves the indicator and runs the fade coroutines. The indicator is either a Scrollbar,
 * whose value changes come back through SldrPagsChange, or a thumb inside a background rect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PagsCtrlr : MonoBehaviour, IEndDragHandler, IDragHandler, IBeginDragHandler {

	public naveCtrlr player;
	
	public RectTransform[] pags;
	[Space (10)]
	public RectTransform rtNext;
	public RectTransform rtPrev;
	public RectTransform rtPagsFondo;
	public RectTransform rtPagsThumb;
	[Space (10)]
	public Scrollbar sldrPags;
	public int pagActual = 0;
	[Space (10)]
	public bool animUseCurves = false;
	
    private int numPags = 0;
    private float pagsFondoWidth = 0;
    private float pagsThumbWidth = 0;

	private float dragStartX;
	private float dragStartY;
	[Space (10)]
	public float umbralDeltaX = 50f;
	public float umbralDeltaY = 150f;
	
    public bool scaleX = true;
    public bool scaleY = true;

    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.Linear(0, 1, 1, 0);
    public float timeToFadeInPanel = 0.3f;
    public float timeToFadeOutPanel = 0.3f;
	
	/// <summary>
	/// Set just before SetPagsThumb writes the slider value, so the SldrPagsChange call that this
	/// write raises is skipped instead of being taken as user input.
	/// </summary>
	private bool sldrManualChange = false;
	
	/// <summary>
	/// Enabling the object runs OnEnable, which lays out the indicator and shows qPag; ActivaPag
	/// clamps an out-of-range qPag.
	/// </summary>
	public void Show(int qPag = 0) {
		pagActual = qPag;	
		gameObject.SetActive(true);
	}
	
	void OnEnable() {
		Inic();
		ActivaPag();
	}
	
	void OnDisable() {
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Uses the slider if there is one and hides the thumb background; otherwise it uses the
	/// background thumb. Either branch refreshes numPags, which ActivaPag reads next.
	/// </summary>
	private void Inic() {
	    if (sldrPags != null) {
	        rtPagsFondo.gameObject.SetActive(false);
	        sldrPags.gameObject.SetActive(true);
	        InicPagsSlider();
	        return;
	    } else {
	        rtPagsFondo.gameObject.SetActive(true);
	        InicPagsThumb();
	    }
	}
	
	private void InicPagsThumb() {
		numPags = pags != null ? pags.Length : 0; 
		if (numPags == 0) {
            pagsFondoWidth = rtPagsFondo.rect.width;
             pagsThumbWidth = 0f;
             rtPagsThumb.sizeDelta = new Vector2 (pagsThumbWidth, rtPagsThumb.sizeDelta.y);
            return;
		}
	    pagsFondoWidth = rtPagsFondo.rect.width;
	    // Each page gets an equal share of the background, e.g. 300 wide with 3 pages gives 100.
	    pagsThumbWidth = pagsFondoWidth / (pags.Length * 1f);
	    rtPagsThumb.sizeDelta = new Vector2 (pagsThumbWidth, rtPagsThumb.sizeDelta.y);
	}
	
	private void InicPagsSlider() {
		if (sldrPags == null) {
			return;
		}
		
		numPags = pags != null ? pags.Length : 0; 
		if (numPags == 0) {
             pagsThumbWidth = 0f;
             sldrPags.size = pagsThumbWidth;
            return;
		}
	    // Scrollbar size is a 0..1 fraction, so 4 pages give a handle a quarter of the track.
	    pagsThumbWidth = 1f / (numPags * 1f);
	    sldrPags.size = pagsThumbWidth;
	}
	
	private void SetPagsThumb() {
		if (sldrPags != null) {
			numPags = pags != null ? pags.Length : 0; 
			if (numPags > 0) { 
				float value = 0f;
				if (pagActual == 0) {
					value = 0f;
				} else if (pagActual == numPags-1) {
					value = 1f;
				} else {
					// Middle pages are spaced evenly between the ends: with 5 pages borde is 0.2,
					// rango 0.6 and interv 0.15, so page 1 maps to 0.35 and page 2 to 0.5.
					float borde = (1f / (numPags * 1f));
					float rango = 1f - borde - borde;
					float interv = rango / (numPags - 1);
					value = borde + (pagActual * interv); 
				}
				sldrManualChange = true;
	            sldrPags.value = value;		
			}
		} else {
	        // The thumb moves one width per page, e.g. page 2 with width 100 sits at x 200.
	        rtPagsThumb.anchoredPosition = new Vector2(pagActual * pagsThumbWidth, rtPagsThumb.anchoredPosition.y);
		}
	}
	
	public void SldrPagsChange(float qvalue) {
		if (sldrManualChange) {
			sldrManualChange = false;
			return;
		}
		
		numPags = pags != null ? pags.Length : 0; 
		if (numPags == 0) {
			return;
		}
		
		int newPag = 0;

		float rawPag = sldrPags.value;
		if (rawPag == 0f) {
			newPag = 0;
		} else if (rawPag == 1f) {
			newPag = numPags-1;
		} else {
			if (numPags > 2) {
				float borde = (1f / (numPags * 1f));
				float interv = (1f - borde - borde) / (numPags - 1);
				// Reverses the mapping in SetPagsThumb: with 5 pages a value of 0.35 gives (0.35 -
				// 0.2) / 0.15 = 1.
				newPag = Mathf.RoundToInt((rawPag - borde) / interv);
			} else {
				// With two pages 0.2 gives round(0.4) = 0 and 0.3 gives round(0.6) = 1.
				newPag = Mathf.RoundToInt(rawPag * (numPags * 1f));
			}
		}
		if (newPag >= numPags) {
			newPag = numPags - 1;
		}
		if (newPag < 0) {
			newPag = 0;
		}
		if (newPag != pagActual) {
			GotoPage(newPag);
		}
	}

	public void HomePage() {
		numPags = pags != null ? pags.Length : 0; 
		if (numPags > 0) {
			pagActual = 0;
			ActivaPag();
			player.PlayAudioHud (player.click);
		} else {
			player.PlayAudioHud (player.warning);
		}
	}

	public void LastPage() {
		numPags = pags != null ? pags.Length : 0; 
		if (numPags > 0) {
			pagActual = numPags-1;
			ActivaPag();
			player.PlayAudioHud (player.click);
		} else {
			player.PlayAudioHud (player.warning);
		}
	}

	public void GotoPage(int qPage) {
		numPags = pags != null ? pags.Length : 0; 
		if (qPage >= 0 && qPage < numPags) {
			pagActual = qPage;
			ActivaPag();
			player.PlayAudioHud (player.click);
		} else {
			player.PlayAudioHud (player.warning);
		}
	}

	public void NextPage() {
		if (pagActual < (numPags-1)) {
			pagActual++;
			ActivaPag();
			player.PlayAudioHud (player.click);
		} else {
			player.PlayAudioHud (player.queNo);
		}
	}

	public void PrevPage() {
		if (pagActual >= 1) {
			pagActual--;
			ActivaPag();
			player.PlayAudioHud (player.click);
		} else {
			player.PlayAudioHud (player.queNo);
		}
	}

	/// <summary>
	/// With anim false the pages switch at once, at full scale.
	/// </summary>
	private void ActivaPag(bool anim = true) {
		if (pagActual < 0) {
			pagActual = 0;
		}	
		if (pagActual >= numPags) {
			pagActual = numPags - 1;
		}

		rtPrev.gameObject.SetActive(pagActual > 0);
		rtNext.gameObject.SetActive(pagActual < (numPags-1));
		
		SetPagsThumb();
			
		if (anim) {
			// Stops any transition that is still running, so only one fade sequence drives the
			// pages.
			StopAllCoroutines();
			StartCoroutine(DoActivaPag());
		} else {
			for(int ii=0; ii < numPags; ii++) {
				if (ii == pagActual) {
					pags[ii].gameObject.SetActive (true);
					pags[ii].localScale = Vector3.one;
				} else {
					pags[ii].gameObject.SetActive (false);
				}
			}
		}
    }

    public void OnBeginDrag(PointerEventData eventData) {
		dragStartX = eventData.position.x;
		dragStartY = eventData.position.y;
    }
    public void OnDrag(PointerEventData eventData) {
	}
    /// <summary>
    /// Horizontal swipes win over vertical ones. With umbralDeltaX 50, a drag that ends 80 px left
    /// of its start calls PrevPage.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
		float deltaX = eventData.position.x - dragStartX;
		float deltaY = eventData.position.y - dragStartY;
		if (deltaX < -umbralDeltaX) {
			PrevPage();
		} else if (deltaX > umbralDeltaX) {
			NextPage();
		} else if (deltaY > umbralDeltaY) {
			HomePage();
		} else if (deltaY < -umbralDeltaY) {
			LastPage();
		}
    }
    
   /// <summary>
   /// Fades out the active pages one after another, waiting for each fade to finish. It then shows
   /// only pagActual and grows it from zero scale.
   /// </summary>
   IEnumerator DoActivaPag() {
        for (int ii=0; ii<pags.Length; ii++) {
			if (pags[ii].gameObject.activeInHierarchy) {
                yield return StartCoroutine(DoFillOutPanel(pags[ii], timeToFadeOutPanel, true));
            }
        }
        
		for (int ii=0; ii<pags.Length; ii++) {
			pags[ii].gameObject.SetActive(ii == pagActual);
		}
		
		pags[pagActual].localScale = new Vector3(0, 0, 1);
		pags[pagActual].gameObject.SetActive(true);
		StartCoroutine(DoFillInPanel(pags[pagActual], timeToFadeInPanel));
   }
    
    IEnumerator DoFillInPanel(RectTransform rt, float timeToFill) {
        float duration = timeToFill;
        float starttime = Time.time;

        float scX = scaleX ? 0f : 1f;
        float scY = scaleY ? 0f : 1f;
        rt.localScale = new Vector3(scX, scY, 1f);
        rt.gameObject.SetActive(true);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            // Without curves the scale follows a sine ease-out, e.g. t 0.5 gives about 0.71.
            float factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
            // A zero-second wait resumes on a later frame, so the scale updates about once per
            // frame.
            yield return new WaitForSeconds(0f);
        }
        // The loop exits once the time passes duration, before t reaches 1, so full scale is set
        // here.
        rt.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Works like DoFillInPanel in reverse: the scale falls from 1 to 0 on a cosine ease. If
    /// desactivaOnEnd is set, the panel is hidden once it has shrunk.
    /// </summary>
    IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill, bool desactivaOnEnd) {
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1f, 1f, 1f);
        rt.gameObject.SetActive(true);
        while (true) {
            float ctime = Time.time - starttime;
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;
            float factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3(scaleX ? factor : 1f, scaleY ? factor : 1f, 1f);
            yield return new WaitForSeconds(0f);
        }
        rt.localScale = new Vector3(0f, 0f, 1f);
		if (desactivaOnEnd) {
	        rt.gameObject.SetActive(false);
		}
    }
   
}
