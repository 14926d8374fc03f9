/*
 * Animated pause popup. Show sizes the window from the player's screen width and grows it in with
 * a sine ease; Close and Quit shrink it out with a cosine ease. The activating and desactivating
 * flags are set by whichever coroutine is running, so the entry points can skip repeated requests.
 * Before starting its own coroutine, each entry point stops earlier ones and resets both flags.
 * Quit saves the configuration, fades out and waits for the save flag before quitting. The
 * language methods build, index and apply per-text ids into a shared string list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class panelPause : IpopUp
{
	public naveCtrlr		player;
	public RectTransform	winRect;

	bool					desactivating;
	bool					activating;

	[Space(10)]
	public Image			audioOnOff;
	public Sprite			spAudioOn;
	public Sprite			spAudioOff;		

	[Space(10)]
	public float			rwidth;	
	public float			basWidth		= 640;	
	public float			maxWidthPctgHor	= .75f;	
	public float			maxWidthPctgVer	= .75f;	

	public float			basHeight		= 200;	
	public float			basMargin		= 20;	
	public float			timeToFadeIn	= .25f; 
	public float			timeToFadeOut	= .25f; 
	public float			rscale 			= 1; 

	[Space(10)]
	public Text[]			LangTexts;
	public int[]			LangTextsIds;
//	---------------------------------------------------------------------------------
	public void			Show()
	{
		player.ExternalExit(true);

		// With the horizontal layout, scnW 1000 and the 0.75 limit, maxWidth is 750, rwidth is
		// min(750, 980) = 750, and rscale is 750/640 ≈ 1.17. sizeDelta keeps the base size, and
		// the scale enlarges it.
		float	maxWidth = (player.isVertical ? maxWidthPctgVer : maxWidthPctgHor) * player.scnW;
		rwidth = Mathf.Min(maxWidth, player.scnW - basMargin);
		rscale = rwidth / basWidth;
		winRect.sizeDelta = new Vector2(basWidth, basHeight);
	
		// Sizing runs before this check, so rscale is refreshed even while the panel is open or
		// opening. The early return only skips the sound and the animation.
		if(gameObject.activeSelf || activating) return;
		
		Refresh();

		player.PlayAudioHud	(player.popupOn);

		// The parent is activated first because a child under an inactive parent stays hidden, and
		// a coroutine cannot start on an inactive object.
		transform.parent.gameObject.SetActive(true);
		gameObject.SetActive(true);

		StopAllCoroutines();

		// A stopped coroutine never clears its own flag, so both flags are reset here.
		desactivating = false;
		activating 	  = false;
		StartCoroutine(DoScaleInImage(timeToFadeIn));
	}

	void	Refresh()
	{
		audioOnOff.sprite = player.audioOn ? spAudioOn : spAudioOff;
	}

	public void	SwitchAudioOnOff()
	{
		player.ExternalExitSelectBut("ButtonAudioOnOff");

		player.PlayAudioHud(player.click);

		player.SetAudio(!player.audioOn);
		
		audioOnOff.sprite = player.audioOn ? spAudioOn : spAudioOff;
	}

	public void	DesPause()
	{
		player.PlayAudioHud(player.popupOff);
		player.DesPause();
	}

	public void	Reload()
	{
		player.PlayAudioHud(player.click);
		player.GoAppMenu();
	}
	
	public void	Quit()
	{
		player.PlayAudioHud( player.appBye );

		// When the panel is hidden or already closing, the quit happens at once, with no animation
		// or save wait.
		if(!gameObject.activeSelf || desactivating)
		{
			player.Quit();
			return;
		}
		
		StopAllCoroutines();
		
		desactivating = false;
		activating 	  = false;
		StartCoroutine(DoQuit(1));
	}

	IEnumerator	DoQuit(float delay)
	{
		// The flag is cleared before saving, and the loop below polls each frame until it turns
		// true again.
		player.cfgSalvada = false;
		player.StoreCfgToDisk(true, false, true, false, false, false);

		// Passing false keeps the object active, because deactivating it would also stop this
		// coroutine.
		yield return StartCoroutine(DoScaleOutImage(timeToFadeOut, false));

		player.ActivaTelon(true, delay);
		
		if(delay > 0) yield return new WaitForSeconds(delay);
		
		player.isPaused = false;

		while(!player.cfgSalvada) 
		{
			yield return new WaitForSeconds(0);
		}

		player.SetAudio(false);
		player.Quit();
	}

	public override void	Close()
	{		
		player.ExternalExit(false);
		
		// ExternalExit(false) still runs when this returns early.
		if(!gameObject.activeSelf || desactivating) return;
		
		StopAllCoroutines();
		
		desactivating = false;
		activating 	  = false;
		StartCoroutine(DoScaleOutImage(timeToFadeOut, true));
	}	
	public void SetLang()
	{
		int 	length = LangTexts.Length;
		for(int c = 0; c < length; c++)
		{
			// A negative id marks a text that ResetIndexLang could not find; that text keeps its
			// current value.
			if (LangTexts[c] != null && LangTextsIds[c] >= 0)
			{
				LangTexts[c].text = player.dicc1[LangTextsIds[c]] ;
			}
		}
	}
	public void CollectLang(List<string> collectLangArray)
	{
		int 	length = LangTexts.Length;
		for(int c = 0; c < length; c++)
		{
			// Only distinct texts are added. For example, texts "Play", "Quit", "Play" give the
			// list [Play, Quit], and ResetIndexLang then gives ids [0, 1, 0].
			if(!collectLangArray.Contains(LangTexts[c].text))
				collectLangArray.Add(LangTexts[c].text) ;
			
		}
	}
	public void ResetIndexLang(List<string> collectLangArray)
	{
		int 	length = LangTexts.Length;
		LangTextsIds = new int[length];
		for(int c = 0; c < length; c++)
		{
			int lenguaIndex = collectLangArray.IndexOf(LangTexts[c].text);
			LangTextsIds[c] = lenguaIndex;
			if (lenguaIndex < 0) Debug.Log("ResetIndexLang >> texto no encontrado >> panelPause"
			+ " >>  uiText: " + LangTexts[c].text 
			+ "  texto: " + LangTexts[c].text 
            );
		}
	}
	public void CollectUiTexts()
    {
		// Passing true also includes inactive child Text components.
		LangTexts = this.GetComponentsInChildren<UnityEngine.UI.Text>(true);
    }
	public void SetUiTextIndexLang(List<string> langArray)
	{
		
		// The loop runs over the id array, so LangTexts must be at least as long.
		int 	iLenguageslength = LangTextsIds.Length;

		for(int c = 0; c < iLenguageslength; c++)
        {
			int langid = LangTextsIds[c];
			if (langid < 0) 
			{
				Debug.Log("SetUiTextIndexLang >> uiTextID < 0  " + transform.name + " >>  uiText: " + LangTexts[c].name + "  texto: " + LangTexts[c].text);
				continue;
			}
			LangTexts[c].text = langArray[langid];
		}
	}

	IEnumerator		DoScaleInImage(float timeToFill)
	{
		activating = true;
		
		float duration 		= timeToFill;
		float starttime		= Time.time;
		float factor		= 0;

		while(true)
		{
			float ctime = Time.time - starttime;
			
			if(ctime > duration) break;
			
			float t = ctime / duration;
			// t runs from 0 to 1, and Lerp(0, 1, x) equals x there. At t = 0.5 the factor is
			// rscale × sin(π/4) ≈ 0.71 × rscale.
			factor = rscale * Mathf.Lerp(0, 1, Mathf.Sin(t * Mathf.PI * 0.5f));

			winRect.localScale = new Vector3(factor, factor, factor);

			yield return new WaitForEndOfFrame();
        }		
		
		// The loop exits before t reaches 1, so the final scale is set here. Z becomes 1, while
		// the frames above scale z as well.
		winRect.localScale = new Vector3(rscale, rscale, 1);
		
		activating = false;
	}
	
	IEnumerator		DoScaleOutImage(float timeToFill, bool deactivateOnEnd)
	{
		desactivating = true;
		
		float duration 		= timeToFill;
		float starttime		= Time.time;
		float factor		= 0;

		while(true)
		{
			float ctime = Time.time - starttime;
			
			if(ctime > duration) break;
			
			float t = ctime / duration;
			// The cosine falls from 1 to 0, mirroring the sine grow-in.
			factor = rscale * Mathf.Lerp(0, 1, Mathf.Cos(t * Mathf.PI * 0.5f));

			winRect.localScale = new Vector3(factor, factor, factor);

			yield return new WaitForEndOfFrame();
        }

		winRect.localScale = new Vector3(0, 0, 0);
	
		if(deactivateOnEnd)
		{
			// The child is deactivated before its parent, the reverse of the order in Show.
			gameObject.SetActive(false);
			transform.parent.gameObject.SetActive(false);		
		}
		
		desactivating = false;
	}
	
	/// <summary>
	/// This animates the image's fill instead of the scale, and it uses the same flags as the scale
	/// coroutines.
	/// </summary>
	IEnumerator		DoFillInImage(GameObject panel, Image img, float timeToFill)
	{
		activating = true;
		
		float fillamount 	= 0f;
		
		panel.SetActive(true);
		
		img.fillAmount = fillamount;
		
		float duration 		= timeToFill;
		float starttime		= Time.time;
		
		while(true)
		{
			float ctime = Time.time - starttime;
			
			if(ctime > duration) break;
			
			float t = ctime / duration;
			float factor = Mathf.Lerp(0, 1, Mathf.Sin(t * Mathf.PI * 0.5f));
			
			img.fillAmount = factor;
			
			// WaitForSeconds(0) resumes on the next frame.
			yield return new WaitForSeconds(0);
		}
		
		img.fillAmount = 1;

		activating = false;
	}
	
	IEnumerator		DoFillOutImage(GameObject panel, Image img, float timeToFill)
	{	
		desactivating = true;
		
		float fillamount 	= 1f;
		
		img.fillAmount 		= fillamount;
		
		float duration 		= timeToFill;
		float starttime		= Time.time;
		
		while(true)
		{
			float ctime = Time.time - starttime;
			
			if(ctime > duration) break;
			
			float t = ctime / duration;
			float factor = Mathf.Lerp(0, 1, Mathf.Cos(t * Mathf.PI * 0.5f));
			
			img.fillAmount = factor;
			
			yield return new WaitForSeconds(0);
		}
		
		img.fillAmount = 0;
    		
		desactivating = false;
		
		panel.SetActive(false);
	}
}
