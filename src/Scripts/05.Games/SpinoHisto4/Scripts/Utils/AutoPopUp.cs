/*
 * Opens a panel by growing its scale from zero to one and closes it by shrinking it back, on X, Y
 * or both, using coroutines timed with Time.time. While the panel is open, Update closes it after
 * _timeAutoClose seconds when that value is positive, or when Escape is held, playing player.click
 * first. Open has to be called before these checks run, because only Open sets ready. CloseInmed
 * just hides the panel and leaves ready and the scale unchanged.
 */
using UnityEngine;
using System.Collections;

public class AutoPopUp : MonoBehaviour
{
    public naveCtrlr player;
    public RectTransform rtShowPanel;
    
    [Space(10)]
    public float _timeAutoClose;

    public bool animUseCurves = true;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0, 1, 1, 0);

    public bool scaleX = true;
    public bool scaleY = true;
    public float timeAnim = .5f;
    public float timeAnimOff = .3f;



    /// <summary>
    /// True from Open until Close; Update returns early otherwise, so auto-close and the Escape
    /// close fire once per Open.
    /// </summary>
    bool ready;
    float ts;



    // **** metodos de uso


    public void Open()
    {
        ready = true;
        ts = Time.time;

        rtShowPanel.localScale = new Vector3(0, 1, 1); 
        rtShowPanel.gameObject.SetActive(true);
        StartCoroutine(DoFillInPanel(rtShowPanel, timeAnim));
    }

    public void Close()
    {
        ready = false;
        // Animates out only while the panel is visible; otherwise it just keeps the panel hidden.
        if (rtShowPanel.gameObject.activeInHierarchy)
        {
            StartCoroutine(DoFillOutPanel(rtShowPanel, timeAnimOff));
        }
        else
            rtShowPanel.gameObject.SetActive(false);
    }

    public void CloseInmed()
    {
        rtShowPanel.gameObject.SetActive(false);
    }

    void Update()
    {
        if (!ready)
            return;

        if (_timeAutoClose > 0)
        {
            float diff = Time.time - ts;
            // Example: with _timeAutoClose 3 and Open at t=10, Close runs on the first frame after
            // t=13.
            if (diff > _timeAutoClose)
            {
                Close();
                return;
            }
        }

        // GetKey is true on every frame the key is held, but Close clears ready, so the sound
        // plays and the close happens only once.
        if (Input.GetKey(KeyCode.Escape))
        {
            player.PlayAudioHud(player.click);

            Close();
            return;
        }
    }


    // **** procesos corr

    protected IEnumerator DoFillInPanel(RectTransform rt, float timeToFill)
    {
        float duration = timeToFill;
        float starttime = Time.time;
        // An axis that is not scaled stays at 1 the whole time, so with scaleY false the panel
        // only widens.
        float scX = scaleX ? 0 : 1;
        float scY = scaleY ? 0 : 1;
        rt.localScale = new Vector3(scX, scY, 1);
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration)
                break;

            float t = ctime / duration;

            // Without curves, the factor follows sin(π·t/2): 0 at the start, about .71 at half
            // time, and 1 at the end.
            float factor = animUseCurves ? acOpen.Evaluate(t) : Mathf.Lerp(0, 1, Mathf.Sin(t * Mathf.PI * .5f));
            rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);

            yield return new WaitForSeconds(0);
        }
        rt.localScale = new Vector3(1, 1, 1);
    }

    protected IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
    {
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1, 1, 1);
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration)
                break;

            float t = ctime / duration;

            // Without curves, closing uses cos(π·t/2), the reverse of opening: from 1 down to 0.
            float factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0, 1, Mathf.Cos(t * Mathf.PI * .5f));
            rt.localScale = new Vector3(scaleX ? factor : 1, scaleY ? factor : 1, 1);

            yield return new WaitForSeconds(0);
        }
        // Ends with X at 0 and Y at 1, the same scale Open sets before it starts growing the panel
        // again.
        rt.localScale = new Vector3(0, 1, 1);
        rt.gameObject.SetActive(false);
    }

}
