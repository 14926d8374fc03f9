/*
 * Draws a highlight image over a target RectTransform on every frame, centred on it and sized to
 * its world size times sizeFactor, and animates it in one of two styles. Style 0 loops fillAmount
 * in with acFillin and out with acFillout. Style 1 fills once, then pulses alpha in colImToAnim2
 * with acAlpha until timeToAutoEnd passes. AutoStart sets the targets and turns the object off and
 * on, so that OnEnable resets the timers and the fill. AutoEnd either hides the object now or sets
 * a short auto-end time. The image hides, while its timers keep running, whenever the target is
 * inactive or slv.ItemEsVisible reports false.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoFillOnOff : MonoBehaviour
{
    public naveCtrlr player;
    /// <summary>
    /// 0 runs DoFillAmount and 1 runs DoFillAlpha; any other value still positions and sizes the
    /// image but does not animate it.
    /// </summary>
    public int stilo = 1; //0-estilo antiguo de fillto y volver (fillValue) / 1 - estilo nuevo de aparecer y desvanecerse con alpha

    [Space(10)]
    public RectTransform rtToMark;
    /// <summary>
    /// When slv is set and slvItemIx is zero or more, the overlay hides while that item is not
    /// visible; a negative index turns this check off.
    /// </summary>
    public SpriteListView slv;
    public int slvItemIx;

    [Space(10)]
    public RectTransform rtToAnim;
    public Image imToAnim;
    /// <summary>
    /// AutoPosicion acts only on the empty string; any other value leaves the position as it is.
    /// </summary>
    public string alineacion=string.Empty; //en blanco: alineacion con el medio del elemento
    /// <summary>
    /// Multiplies the target's world width and height, so 1.25 makes the overlay 25% larger in each
    /// direction.
    /// </summary>
    public float sizeFactor=1.25f;
    public float durationIn = 1f;
    public float durationOut = 1f;
    /// <summary>
    /// Seconds after enable before the effect ends; zero or less means it runs until AutoEnd or
    /// until the object is disabled.
    /// </summary>
    public float timeToAutoEnd;
    public Color colImToAnim = Color.white;
    public Color colImToAnim2 = Color.white;
    /// <summary>
    /// Used only by style 0: fill-in phases use colImToAnim while ciclos is below this value, and
    /// colImToAnim2 after that.
    /// </summary>
    public int ciclosToColor2 = 1;


    [Space(20)]
    public AnimationCurve acFillin = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve acFillout = AnimationCurve.Linear(0, 1, 1, 0);
    public AnimationCurve acAlpha = AnimationCurve.EaseInOut(1, 1, 0, 0);


    //privadas=========================

    bool filling = true;
    /// <summary>
    /// Goes up once for every frame spent in the out phase, so with ciclosToColor2 = 1 only the
    /// first fill-in uses colImToAnim.
    /// </summary>
    int ciclos = 0;
    /// <summary>
    /// Time.time at enable; the auto-end check measures from here.
    /// </summary>
    float timeStarted;
    /// <summary>
    /// Set when style 1's auto-end time has passed; the next DoFillAlpha call then deactivates the
    /// object.
    /// </summary>
    bool saliendo;
    /// <summary>
    /// Start time of the current phase; it is reset each time a phase ends.
    /// </summary>
    float ts;
    float fillAmount;

    //mtodos=========================

    public void AutoStart(RectTransform rtToMark, Color colImToAnim, Color colImToAnim2, int ciclosToColor2=1, string alineacion="", float sizeFactor=1.25f, float durationIn=1f, float durationOut=1f, float timeToAutoEnd=0)
    {
        // Turning the object off and on forces OnEnable to run, which restarts timers, cycle count
        // and fill even when the object was already active.
        gameObject.SetActive(false);

        this.rtToMark = rtToMark;
        this.colImToAnim = colImToAnim;
        this.colImToAnim2 = colImToAnim2;
        this.ciclosToColor2 = ciclosToColor2;
        this.alineacion = alineacion;
        this.sizeFactor = sizeFactor;
        this.durationIn = durationIn;
        this.durationOut = durationOut;
        this.timeToAutoEnd = timeToAutoEnd;

        gameObject.SetActive(true);
    }

    public void AutoEnd(bool inmed=false) //levantaD un aviso para desparecer el efecto onFraw y de fillamount
    {
        // inmed hides the object at once; otherwise it sets a 0.1 s auto-end, measured from
        // enable, for the current style's end check to act on.
        if (inmed)
            gameObject.SetActive(false);
        else
            this.timeToAutoEnd = 0.1f;
    }


    /// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
    {
        timeStarted = Time.time;
        ciclos = 0;
        filling = true;
        saliendo = false;
        imToAnim.color = colImToAnim;
        // The starting fill is taken from the fill-in curve at time 0, which is 0 with the default
        // curve.
        fillAmount = this.acFillin.Evaluate(0);
        ts = timeStarted;
        imToAnim.fillClockwise = filling;
        imToAnim.fillAmount = fillAmount;
    }



    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {
        if (rtToMark == null)
            return;

        // Hiding only disables the Image and skips the animation; the phase timers are not paused,
        // so a long hide ends the current phase on the next visible frame.
        if (!rtToMark.gameObject.activeInHierarchy)
        {
            imToAnim.enabled = false;
            return;
        }

        if (slv != null && slvItemIx >= 0 && !slv.ItemEsVisible(slvItemIx))
        {
            imToAnim.enabled = false;
            return;
        }

        imToAnim.enabled = true;

        // Position and size are recomputed every frame, so the overlay follows a target that moves
        // or resizes.
        AutoPosicion();
        AutoSize();

        if (stilo == 0)
            DoFillAmount();
        else if (stilo == 1)
            DoFillAlpha();
    }

    /// <summary>
    /// /estilo - aparecer brillando y desvanecerse
    /// </summary>
    void DoFillAlpha()
    {
        // SetActive(false) does not stop this method, so the rest of the call still runs once.
        if (saliendo)
            gameObject.SetActive(false);

        if (filling)
        {
            float diff = Time.time - ts;
            // Once durationIn has passed, the phase switches to pulsing and ts restarts; on the
            // same frame, the !filling block below runs too.
            if (diff > durationIn)
            {
                filling = false;
                ts = Time.time;
            }
            else
            {
                float frac = diff / durationIn;

                imToAnim.color = colImToAnim; 
                imToAnim.fillClockwise = filling;
                // Example: with durationIn 1 and 0.5 s elapsed, frac is .5 and the default ease
                // curve gives a fill of .5.
                imToAnim.fillAmount = acFillin.Evaluate(frac);
            }
        }
        if (!filling)
        {
            imToAnim.fillAmount = 1;

            float diff = Time.time - ts;
            // The pulse repeats: after durationOut the phase timer restarts and diff drops to 0,
            // so alpha follows acAlpha from frac 0 again.
            if (diff > durationOut)
            {
                ts = Time.time;
                diff = Time.time - ts;
            }

            float frac = diff / durationOut;
            Color col = colImToAnim2;
            col.a = acAlpha.Evaluate(frac);
            imToAnim.color = col;

            ciclos++;

            // Auto-end is checked only while pulsing, so with timeToAutoEnd .5 and durationIn 1
            // the effect ends right after the fill-in finishes.
            if (timeToAutoEnd > 0)
            {
                if (Time.time - timeStarted > timeToAutoEnd)
                    saliendo = true;
            }
        }
    }

    /// <summary>
    /// estilo - fuer a dentro y lo vuelve a dejar igual
    /// </summary>
    void DoFillAmount()
    {
        // Loops with no end: fills in clockwise over durationIn, then empties counter-clockwise
        // with acFillout over durationOut, flipping filling and restarting ts at each switch.
        if (filling)
        {
            float diff = Time.time - ts;
            if (diff > durationIn)
            {
                filling = false;
                ts = Time.time;
            }
            else
            {
                float frac = diff / durationIn;

                imToAnim.color = (ciclos<ciclosToColor2)? colImToAnim : colImToAnim2;
                imToAnim.fillClockwise = filling;
                imToAnim.fillAmount = acFillin.Evaluate(frac);
            }
        }
        if (!filling)
        {
            float diff = Time.time - ts;
            if (diff > durationOut)
            {
                filling = true;
                ts = Time.time;
            }
            else
            {
                float frac = diff / durationOut;

                imToAnim.fillClockwise = filling;
                // The default acFillout runs linearly from 1 to 0, so with durationOut 1 the fill
                // is .25 after .75 s.
                imToAnim.fillAmount = acFillout.Evaluate(frac);
            }
            ciclos++;
        }

        if (fillAmount < 0.1f && timeToAutoEnd > 0 && Time.time - timeStarted > timeToAutoEnd)
            gameObject.SetActive(false);
    }


    Vector3 GetPosTarget()
    {
        if (rtToMark == null)
            return Vector3.zero;

        Canvas canvasIt = player.mainCanvasCanvas;
        Vector3 posWorld = canvasIt.transform.TransformPoint(rtToMark.position);
        return canvasIt.transform.InverseTransformPoint(posWorld);
    }
    Vector2 GetSizeTarget()
    {
        if (rtToMark == null)
            return Vector2.zero;

        Canvas canvasIt = player.mainCanvasCanvas;
        Vector3 posWorld = canvasIt.transform.TransformPoint(rtToMark.position);
        return canvasIt.transform.InverseTransformPoint(posWorld);
    }

    void AutoPosicion()
    {
        if (rtToMark == null)
            return;

        // Sets this object's world position to the target's position after passing it through the
        // canvas transform and back. It then measures its own position the same way and adds
        // posIt1 - posIt2 as a correction.
        if (alineacion == string.Empty)    //mismo centro que el elemento marcado
        {
            Canvas canvasIt = player.mainCanvasCanvas;

            Transform tIt = transform;

            Vector3 posWorld1 = canvasIt.transform.TransformPoint(rtToMark.position);
            Vector3 posIt1 = canvasIt.transform.InverseTransformPoint(posWorld1);
            transform.position = posIt1;

            Vector3 posWorld2 = canvasIt.transform.TransformPoint(tIt.position);
            Vector3 posIt2 = canvasIt.transform.InverseTransformPoint(posWorld2);
            transform.position = posIt1 + posIt1 - posIt2;
        } 

    }

    void AutoSize()
    {
        if (rtToMark == null)
            return;

        // Rect size times lossyScale gives the target's world size; e.g. a 100×40 rect at scale .5
        // with factor 1.25 gives 62.5×25.
        float w = rtToMark.rect.width * rtToMark.lossyScale.x * sizeFactor;
        float h = rtToMark.rect.height * rtToMark.lossyScale.y * sizeFactor;

        rtToAnim.sizeDelta = new Vector2(w, h);
    }

}
