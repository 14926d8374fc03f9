/*
 * Shows a text message in a panel that grows open, stays up for timeToAutoClose seconds and then
 * shrinks closed. SwitchOn and SwitchOff cancel any pending auto-close; DoFillInPanel starts the
 * timer only after the opening animation ends, and WaitAndExit clears its handle before calling
 * SwitchOff. Scaling follows the animation curves when animUseCurves is set, otherwise a sine ease
 * in and a cosine ease out, on the axes scaleX and scaleY select.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AppMsgCtrlr : MonoBehaviour
{
    public naveCtrlr          player;

    public RectTransform      rtShowPanel;
    
    [Space(10)]
    public Text               txToShowMsg;

    [Space(10)]
    public bool               animUseCurves;

    private Coroutine         waitandClose = null;

    public float                timeToAutoClose = 15; 
    public bool                 scaleX = true;
    public bool                 scaleY = true; 
    public AnimationCurve acOpen  = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);

    public float timeAnim = 0.4f;
    public float timeAnimOff = 0.3f;


    public void ShowAppMsg(string qMsg)
    {
       var sep = string.Empty + '\n';
       // The marker "-+-" in a message becomes a line break.
       qMsg = qMsg.Replace( "-+-", sep );
        txToShowMsg.text = qMsg;

        SwitchOn();
    }

    public void Switch()
    {
        if (rtShowPanel.gameObject.activeInHierarchy) SwitchOff();
        else SwitchOn();
    }

    public void SwitchOn()
    {
        if (waitandClose != null) StopCoroutine(waitandClose);
        waitandClose = null;
        // Starts collapsed horizontally; DoFillInPanel then sets the starting scale from scaleX
        // and scaleY.
        rtShowPanel.localScale = new Vector3(0, 1, 1);
        rtShowPanel.gameObject.SetActive(true);
        StartCoroutine(DoFillInPanel(rtShowPanel, timeAnim));
    }

    public void SwitchOff()
    {
       if (waitandClose != null) StopCoroutine(waitandClose);
       waitandClose = null;

       // Coroutines cannot start on an inactive object, so an inactive panel is only deactivated.
       if (rtShowPanel.gameObject.activeInHierarchy) StartCoroutine(DoFillOutPanel(rtShowPanel, timeAnimOff));
       else  rtShowPanel.gameObject.SetActive(false);
    }

    IEnumerator WaitAndExit(float delay)
    {
       yield return new WaitForSeconds(delay);
       waitandClose = null;
       SwitchOff();
    }

     private IEnumerator DoFillInPanel(RectTransform rt, float timeToFill)
    {
       float duration = timeToFill;
       float starttime = Time.time;
       float scX =  scaleX ? 0 : 1;
       float scY =  scaleY ? 0 : 1;
       rt.localScale = new Vector3(scX, scY, 1);
       while (Time.time - starttime <= duration)
       {
          float t = (Time.time - starttime)/ duration;
          // Without curves the factor is sin(t·π/2): about 0.71 at t=0.5 and 1 at t=1.
          float factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0, 1, Mathf.Sin(t * Mathf.PI*0.5f));
          rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);   
          yield return new WaitForSeconds(0.0f);
       }
       // Set exactly because the last loop step can stop short of t=1.
       rt.localScale = new Vector3(1, 1, 1);

       if (waitandClose != null) StopCoroutine(waitandClose);
       waitandClose = StartCoroutine(WaitAndExit(timeToAutoClose));
    }

    private IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
    {
       float duration = timeToFill;
       float starttime = Time.time;
       rt.localScale = new Vector3(1, 1, 1);
       while (Time.time - starttime <= duration)
       {
          float t = (Time.time - starttime)/ duration;
          // Without curves the factor is cos(t·π/2), falling from 1 to 0; about 0.71 halfway.
          float factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0, 1, Mathf.Cos(t * Mathf.PI*0.5f));
          rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);   
          yield return new WaitForSeconds(0.0f);
       }
       // Ends at the same collapsed scale SwitchOn starts from.
       rt.localScale = new Vector3(0, 1, 1);

       rt.gameObject.SetActive(false);
    }

}
