/*
 * Controls a slide panel of three rects. Set16x9 and Set4x3 apply preset scales and a Y position
 * taken from serialized fields, and both can be run from the inspector context menu. SetLang fills
 * Text components from the player's language tables. The P key pauses or resumes the panel's
 * Animator. The remaining Start and Get methods pass through to morph, and the Start methods
 * activate morph's game object before calling it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideSherlok : MonoBehaviour {
	public Morph        morph;
	public RectTransform	rtPista1;
	public RectTransform 	rtPista2;
	public RectTransform	rtPista3;
	public Vector2			scPista2_16x9;
	public Vector2			scPista2_4x3;
	public float			posY_Pista2_16x9;
	public float			posY_Pista2_4x3;
	public float			scX_Pista1_16x9;
	public float			scX_Pista1_4x3;
	public 	naveCtrlr		player;
	public AudioClip	clipEnd;
	public Text[]		LangTexts;
	public int[]		LangTextsIds;
	[Space(10)]	
	public Text[]		CluesTexts;
	public int[]		CluesTextsIds;

	[ContextMenu("Set 16x9")]
	public void Set16x9() {
		rtPista2.localScale = new Vector3(scPista2_16x9.x, scPista2_16x9.y, 1f);
		rtPista2.anchoredPosition = new Vector2(rtPista2.anchoredPosition.x, posY_Pista2_16x9);
		// Both outer rects take scX_Pista1_* as their X scale and keep their own Y scale; rtPista2
		// keeps its anchored X and moves only vertically.
		rtPista1.localScale 	= new Vector3(scX_Pista1_16x9, rtPista1.localScale.y, 1f);		
		rtPista3.localScale 	= new Vector3(scX_Pista1_16x9, rtPista3.localScale.y, 1f);		
	}
	[ContextMenu("Set 4x3")]
	public void Set4x3() {
		rtPista2.localScale = new Vector3(scPista2_4x3.x, scPista2_4x3.y, 1f);
		rtPista2.anchoredPosition = new Vector2(rtPista2.anchoredPosition.x, posY_Pista2_4x3);
		rtPista1.localScale 	= new Vector3(scX_Pista1_4x3, rtPista1.localScale.y, 1f);		
		rtPista3.localScale 	= new Vector3(scX_Pista1_4x3, rtPista3.localScale.y, 1f);		
	}

    void Update() {
        if (gameObject.activeInHierarchy == true && Input.GetKeyDown(KeyCode.P) == true) {
        	Animator a = gameObject.GetComponent<Animator>();
        	if (a != null) {
        		float f = a.speed;
        		// Any positive speed becomes 0 (paused), and anything else resumes at exactly 1,
        		// so a speed set elsewhere, such as 2, comes back as 1.
        		if (f > 0f) {
        			f = 0f;
        		}
        		else {
        			f = 1f;
        		}
        		a.speed = f;
        	}
        }
    }
 
	public void SetLang() {
		// LangTextsIds and CluesTextsIds are read at the same index as their Text arrays and must
		// be at least as long; a null Text skips its id without shifting the others.
		int qt = LangTexts.Length;
		for (int c = 0; c < qt; c++) {
			if (LangTexts[c] != null) {
				LangTexts[c].text = player.dicc1[LangTextsIds[c]];
			}
		}
		qt = CluesTexts.Length;
		for (int c = 0; c < qt; c++) {
			if (CluesTexts[c] != null) {
				// Clue strings come from the player.langsCluesText entry picked by
				// player.ixLangActual, so SetLang must run again after that index changes.
				CluesTexts[c].text = player.langsCluesText[player.ixLangActual].arrayStrings[CluesTextsIds[c]];
			}
		}
	}
	public void StartClosePanel(){
		if (player != null && clipEnd != null) {
			player.PlayAudioHud(clipEnd);
		}
		gameObject.SetActive(false);
	}

	public void StartActivaMorph(){
		morph.gameObject.SetActive(true);
	}
	public void StartDesActivaMorph(){
		morph.gameObject.SetActive(false);
	}
	public void StartAnimIn(){
		// Each animation starter activates morph first, so the call reaches an active object even
		// after StartDesActivaMorph has hidden it.
		morph.gameObject.SetActive(true);
		morph.StartAnimIn();
	}
	public void StartAnimOut(){
		morph.gameObject.SetActive(true);
		morph.StartAnimOut();
	}
	public void StartAnimIniExpl(){
		morph.gameObject.SetActive(true);
		morph.StartAnimIniExpl();
	}
	public void StartAnimExplIni(){
		morph.gameObject.SetActive(true);
		morph.StartAnimExplIni();
	}
	public void StartAnimFinExpl(){
		morph.gameObject.SetActive(true);
		morph.StartAnimFinExpl();
	}
	public void StartAnimExplFin(){
		morph.gameObject.SetActive(true);
		morph.StartAnimExplFin();
	}

	public void GetInicio() {
		morph.GetInicio();
	}
	public void GetFin() {
		morph.GetFin();
	}
	public void GetInicioExpl() {
		morph.GetInicioExpl();
	}
	public void GetFinExpl() {
		morph.GetFinExpl();
	}
}
