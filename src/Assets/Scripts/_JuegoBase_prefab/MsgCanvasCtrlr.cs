/*
 * Keeps references to the start-screen message canvas and fades its background image, countdown
 * text and label from transparent to opaque. Awake publishes the component through the static
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MsgCanvasCtrlr : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static MsgCanvasCtrlr instance;

    [Space(10)]
    public Canvas msgCanvas;
    
    [Space(5)]
    public Image imgTempStart;
    public Image imgFondoStart;
    public Text txtCountDwn;
    public Text rotuloCountDwn;
    public float timeToFadeIn = 0.5f;

    void Awake(){
        instance   = this;
    }

    void DontDestroyAwake(){
        if(instance == null){
            DontDestroyOnLoad(this.gameObject);
            instance = this; 
        }else if(instance != this){
            Destroy(gameObject);
        }
    }

    public void FadeInStartImg(){
        StartCoroutine(DoFadeInStartImg());
    }

    /// <summary>
    /// Alpha is forced to 0 before the first frame so the fade always starts fully transparent,
    /// keeping each element's own RGB.
    /// </summary>
    IEnumerator DoFadeInStartImg(){
        Color bc    = imgFondoStart.color;
        Color bct   = txtCountDwn.color;
        Color bcr   = rotuloCountDwn.color;
        bc.a    = 0;
        bct.a   = 0;
        bcr.a   = 0;
        imgFondoStart.color     = bc;
        txtCountDwn.color       = bct;
        rotuloCountDwn.color    = bcr;
        float duration = timeToFadeIn;
        // Real time is used, so the fade still runs when Time.timeScale is 0.
        float starttime = Time.realtimeSinceStartup;

        while(true){
            float ctime = Time.realtimeSinceStartup - starttime;
            if(ctime > duration) {
                break;
            }
            float t = ctime / duration;
            // sin(t·π/2) eases out: at t = 0.5 alpha is about 0.71; the Lerp from 0 to 1 returns
            // that value unchanged.
            float factor = Mathf.Lerp(0, 1, Mathf.Sin(t * Mathf.PI*0.5f));    //variacion de AC2 ANIM
            bc.a = factor;
            bct.a = factor;
            bcr.a = factor;
            imgFondoStart.color     = bc;
            txtCountDwn.color       = bct;
            rotuloCountDwn.color    = bcr;

            yield return new WaitForSeconds(0);
        }

        // The loop ends with alpha still below 1, so all three are set fully opaque here.
        bc.a = 1;
        bct.a = 1;
        bcr.a = 1;
        imgFondoStart.color     = bc;
        txtCountDwn.color       = bct;
        rotuloCountDwn.color    = bcr;
    }

}
