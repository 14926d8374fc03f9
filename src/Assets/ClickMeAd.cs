/*
 * Runs a looping attention animation on a UI badge. After an initial wait, it shows the root
 * image, the rolling image and the text, animates them for a set duration, then hides them and
 * pauses before the next cycle. OnEnable restarts the single coroutine from a clean state, so
 * re-enabling the object restarts the timing. ResetAll restores scale, rotation and text colour,
 * and its flag chooses between forcing everything visible and applying enableWhileNotAnim.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ClickMeAd : MonoBehaviour 
{
		public naveCtrlr player;

		[Space(10)]
		public bool animScale;
		[Space(10)]
		public bool animRot = true;
		[Space(10)]
		public bool	enableWhileNotAnim;
		/// <summary>
		/// velocRotIm is in degrees per second, and periodoRot is the number of seconds before the
		/// swing reverses. With the defaults of 360 and 2.5, each swing turns about 900 degrees.
		/// </summary>
		public float velocRotIm = 360f;
		public float periodoRot = 2.5f;
		public bool	animScaleX = true;
		public bool	animScaleY = true;
		/// <summary>
		/// Sampled with the fraction of duration elapsed (0 to 1). The default curve eases from 0
		/// to 1, so the root grows from nothing to full size.
		/// </summary>
		public AnimationCurve acScale = AnimationCurve.EaseInOut(0,0,1,1);

		[Space(10)]
		public bool	animFade = true;
		public float velocFade = 2f;
		public AnimationCurve acFade = AnimationCurve.EaseInOut(0,0,1,1);

		[Space(10)]
		public Image imRoot;
		public Image imRoll;
		public Text	txFade;
		public Color colorTxFade;

		public float initialDelay = 2f;
		public float delay = 2f;
		public float duration = 5f;

		private void OnEnable ()
		{
		   // Stopping first keeps two DoAnim loops from running at once when the object is toggled
		   // quickly.
		   StopAllCoroutines();
		   ResetAll();
		   // With all three animations off, no coroutine starts and the elements stay as ResetAll
		   // left them.
		   if (animRot || animScale || animFade) {
		   StartCoroutine (DoAnim ());
		   }
		}

		private void ResetAll (bool on=false) 
		{
		   imRoot.rectTransform.localScale = Vector3.one;
		   imRoll.rectTransform.localEulerAngles= Vector3.zero;
		   txFade.color = colorTxFade;
		   if(on) {
		    imRoot.enabled = true; 
		    imRoll.gameObject.SetActive(true);
		    txFade.gameObject.SetActive(true);
		   } else {
		    imRoot.enabled = enableWhileNotAnim; 
		    imRoll.gameObject.SetActive(enableWhileNotAnim);
		    txFade.gameObject.SetActive(enableWhileNotAnim);
		   }
		}

		private IEnumerator DoAnim() 
		{
		   yield return new WaitForSeconds(initialDelay);
		   // Works on a copy so that only its alpha changes each frame, while colorTxFade stays
		   // intact for the next reset.
		   Color c = new Color(colorTxFade.r,colorTxFade.g,colorTxFade.b,colorTxFade.a);
		   while(true)
		   {
			  float ts = Time.time;
			  float tr = ts;
			  float rotdir = 1;

			  ResetAll(true);

			  // Each pass is one frame, because WaitForSeconds(0f) resumes on the following frame.
			  while (Time.time< ts+duration) {
					 if(animRot) {
					   float t = Time.time-tr;
					   // tr marks the start of the current swing, and the direction flips each
					   // time periodoRot elapses.
					   if(t>periodoRot) {
					   	tr = Time.time;
					   	rotdir = -rotdir;
					   }
					   Vector3 v = imRoll.transform.localEulerAngles;
					   v.z = v.z +(velocRotIm*rotdir *Time.deltaTime);
					   imRoll.transform.localEulerAngles = v; 
					 }
					 if(animScale) {
					   float t = (Time.time-ts);
					   // d runs from 0 to 1 across the cycle. For example, with duration 5, two
					   // seconds in gives 0.4.
					   float d = t / duration;
					   float a = acScale.Evaluate(d);
					   imRoot.rectTransform.localScale = new Vector3(animScaleX? a:1,animScaleY?a:1,1);
					 }
					 if(animFade) {
					   float t = (Time.time-ts);
					   float d = t / duration;
					   float a = acFade.Evaluate(d);
					   c.a = a;
					   txFade.color = c;
					 }

				   yield return new WaitForSeconds(0f);
			  }


			  // Between cycles the elements stay hidden unless enableWhileNotAnim is set.
			  ResetAll();

			  yield return new WaitForSeconds(delay);
		   }
	  }
}
