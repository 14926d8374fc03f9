/*
 * Animates one rolling digit using two stacked Text elements. The text at y 0 shows the current
 * digit, and the other waits one slot away with the next digit. A curve slides both by one slot
 * height per step. Reset lays out the texts and fills them from n. DoIncr and DoDecr each roll one
 * step and then read the new value back from the texts into n. SetN counts the steps around 0 to 9
 * and plays them through FastJump, while DoClock triggers one step per second. animOn marks a roll
 * in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CounterAnim : MonoBehaviour 
{
	   public int  n = 0;
	   public int  toN = 0;
	   public RectTransform rt;
	   public Text t1;
	   public Text t2;
	   public AnimationCurve acDelta;
	   public  bool adelante = true; 
	   public float timeAnim = 0.5f;
	   public float timeFastAnim = 0.1f;
	   private float x;
	   /// <summary>
	   /// The default of 50 is replaced in Reset by the RectTransform height, which is the distance
	   /// of one step.
	   /// </summary>
	   private float dY = 50f;
	   private float yUp;
	   private float yDn = -50f;
	   RectTransform rt1;
	   RectTransform rt2;
       bool animOn = false;
       float lastTime;

		private void OnEnable() 
		{
  		   if(rt==null)rt = GetComponent<RectTransform>();	
           animOn = false;
           lastTime = Time.time;
	       Reset();
		}

		void Reset() 
		{
  
           if(rt==null)rt = GetComponent<RectTransform>();
		   dY = rt.sizeDelta.y;
		   yUp = 0f;
		   // When counting up, the next digit waits one slot below (negative y). When counting
		   // down, it waits above.
		   yDn = adelante? -dY:dY;
		   rt1 = t1.rectTransform;
		   rt2 = t2.rectTransform;
		   x = rt1.anchoredPosition.x;
		   rt1.anchoredPosition = new Vector2(x,yUp);
		   rt2.anchoredPosition = new Vector2(x,yDn);
		   // A negative n shows as blank, and the waiting text then holds 0 going up or 9 going
		   // down.
		   t1.text = n<0?string.Empty:n.ToString();
		   if(adelante) {
              if(n<0) {
 				 t2.text = "0";
              }  else {
	   		     // Wraps around, so 9 going up gives 0 and 0 going down gives 9.
	   		     int y = n<9?(n+1):0;
				 t2.text = y.ToString();
			  }

		   } else {
              if(n<0) {
 				 t2.text = "9";
              }  else {
	   		     int y = n>0?(n-1):9;
				 t2.text = y.ToString();
			  }
		   }
		}

		[ContextMenu("Reset N")]
		public void ResetN() 
		{
	       ReSetN(n);
		}

		[ContextMenu("Set To")]
		public void SetTo() 
		{
	       SetN(toN);
		}

		public void ReSetN(int num) 
		{
		   Stop();
	       n = num;
	       Reset();
		}
		
		public void SetN(int toNum) 
		{
           Stop();
           Reset();		
		   int n0 = n;
		   if(toNum==n0) {
			  return;
		   }
		   // Example: counting up from 7 to 2 gives (2+10)-7 = 5 steps (8, 9, 0, 1, 2). Counting
		   // down from 3 to 6 gives (3+10)-6 = 7 steps. A blank digit counts as 0 when counting
		   // down.
		   int jumps = 0;
		   if(adelante) {
		   	  if(toNum >n0) {
				jumps = toNum - n0;
		   	  } else {
				jumps = (toNum+10) - n0;
		   	  }

		   } else {
		   	  if(toNum <n0) {
				jumps = n0 - toNum;
		   	  } else {
				jumps = ((n0<0?0:n0)+10) - toNum;
		   	  }
		   }
		   StartCoroutine(FastJump(jumps));
		}

		public int GetN(int num) 
		{
	       return n;
		}

		[ContextMenu("Incr")]
		public void Incr() 
		{
           AcabaPaso();
           adelante = true;		
           Stop();
	       Reset();
		   StartCoroutine(DoIncr(timeAnim));
		}

		[ContextMenu("Decr")]
		public void Decr() 
		{
           AcabaPaso();
           adelante = false;		
           Stop();
	       Reset();
		   StartCoroutine(DoDecr(timeAnim));
		}

		// un paso a medias cuenta como dado antes de empezar otro
		void AcabaPaso() 
		{
           if(!animOn) return;
           // Commits the step that was interrupted. For example, a roll upward from 9 is counted
           // as 0 before the new one starts.
           n = adelante ? (n<9?(n+1):0) : (n>0?(n-1):9);
		}

		[ContextMenu("Stop Anim")]
		public void Stop() 
		{
		   StopAllCoroutines();
		   animOn = false;
		}

		[ContextMenu("Start Clock Anim")]
		public void StartClckSegs() 
		{
 		    n = 0;
	        lastTime = Time.time;
  		    ReSetN(0);
		    StartCoroutine(DoClock());
		}

		private IEnumerator DoClock() 
		{
           while(true)
           {
			  // Steps at most once per second, and skips the tick if a roll is still running.
			  if(Time.time >= lastTime + 1f)
			  {
			  	lastTime = Time.time;
			  	if(!animOn)
			  	{
				  if(adelante) 
				  {
					  StartCoroutine(DoIncr(timeAnim));
				  } else {
					  StartCoroutine(DoDecr(timeAnim));
				  }
			  	}
			  }
			  yield return new WaitForSeconds(0f);
			  
           }
		}

		private IEnumerator FastJump(int jumps) 
		{
           // The first jumps-1 steps play back to back at timeFastAnim, each waiting for the
           // previous one. The final step uses timeAnim and is not awaited, so with one jump only
           // the normal step plays.
           for ( int i = 0; i < jumps - 1; i++ )
           {
             if(adelante) {
			    yield return StartCoroutine(DoIncr(timeFastAnim));
			 } else {
			    yield return StartCoroutine(DoDecr(timeFastAnim));
			 }
		   }
		   if(adelante) {
			   	StartCoroutine(DoIncr(timeAnim));
			} else {
			   	StartCoroutine(DoDecr(timeAnim));
			}
		}

		
		private IEnumerator DoIncr(float tanim) 
		{
  		   animOn = true;
		   float duration = tanim;
		   float starttime = Time.time;
		   // Which text is on top is decided from the current y positions, because the two texts
		   // swap roles after every step.
		   RectTransform rtUp = rt1.anchoredPosition.y > rt2.anchoredPosition.y? rt1: rt2; 
		   RectTransform rtDn = rt1.anchoredPosition.y > rt2.anchoredPosition.y? rt2: rt1; 
           while(true)
           {
			 float ctime = Time.time - starttime;
			 if(ctime > duration) {
			 break;}
			 float t = ctime / duration;
			 float delta = acDelta.Evaluate(t)*dY; 
 			 rtUp.anchoredPosition = new Vector2(x,delta);
			 rtDn.anchoredPosition = new Vector2(x,delta - dY);
			 yield return new WaitForSeconds(0f);
           }
 			 // The text that slid out through the top is parked in the waiting slot below, so the
 			 // one that arrived becomes the shown digit.
 			 rtUp.anchoredPosition = new Vector2(x,yDn);
			 rtDn.anchoredPosition = new Vector2(x,yUp);
             Text textUp = rt1.anchoredPosition.y > rt2.anchoredPosition.y? t1: t2; 
             Text textDn = rt1.anchoredPosition.y > rt2.anchoredPosition.y? t2: t1; 

		   // textUp is now the shown digit, and its text gives the new n, with blank read as -1.
		   // The waiting text then gets the following digit.
		   if(textUp.text==string.Empty) {
		     n = -1;
		   } else {
		     n = int.Parse(textUp.text);
		   }
		   int nn = n<9?(n+1):0;
		   textUp.text = n.ToString();
		   textDn.text = nn.ToString();
		   animOn = false;
		   yield return new WaitForSeconds(0f);
		} 

		private IEnumerator DoDecr(float tanim) 
		{
  		   animOn = true;
		   float duration = tanim;
		   float starttime = Time.time;
		   RectTransform rtUp = rt1.anchoredPosition.y > rt2.anchoredPosition.y? rt1: rt2; 
		   RectTransform rtDn = rt1.anchoredPosition.y > rt2.anchoredPosition.y? rt2: rt1; 
           while(true)
           {
			 float ctime = Time.time - starttime;
			 if(ctime > duration) {
			 break;}
			 float t = ctime / duration;
			 float delta = acDelta.Evaluate(t)*dY; 
 			 // Mirror of DoIncr: the upper text slides down into view while the shown one leaves
 			 // below, and afterwards the departed text is parked above.
 			 rtUp.anchoredPosition = new Vector2(x,dY-delta);
			 rtDn.anchoredPosition = new Vector2(x,-delta);
			 yield return new WaitForSeconds(0f);
           }
 			 rtUp.anchoredPosition = new Vector2(x,yUp);
			 rtDn.anchoredPosition = new Vector2(x,yDn);

             Text textUp = rt1.anchoredPosition.y > rt2.anchoredPosition.y? t1: t2; 
             Text textDn = rt1.anchoredPosition.y > rt2.anchoredPosition.y? t2: t1; 
		   // Here the shown digit is the lower text, so n is read from textDn and the parked text
		   // above gets n-1.
		   if(textDn.text==string.Empty) {
		     n = -1;
		   } else {
		     n = int.Parse(textDn.text);
		   }
		   int nn = n>0?(n-1):9;
		   textDn.text = n.ToString();
		   textUp.text = nn.ToString();
		   animOn = false;
		   yield return new WaitForSeconds(0f);
		} 	

}
