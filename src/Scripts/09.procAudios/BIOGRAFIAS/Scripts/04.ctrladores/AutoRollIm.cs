/*
 * Spins imToRot around Z at velocRotIm degrees per second on every frame and, if animDespl is set,
 * swings rtImg sideways on a sine wave after a real-time delay, keeping its starting Y.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoRollIm : MonoBehaviour
{
    public Image imToRot;

    [Space(10)]
    public bool animRot = true;
    public float velocRotIm=180f;

    [Space(10)]
    public bool animDespl;
    public RectTransform rtImg;
    public float posX;
    public float maxDx=200;
    public float frec=.5f;
    public float delay=.25f;
    float posY;
    float ts;

    void Start()
    {
        imToRot.transform.localEulerAngles = Vector3.zero;

        //desplazamiento
        posY = (rtImg != null) ? rtImg.anchoredPosition.y : 0;
        // posX holds only during the delay; once the swing starts, the sine sets x directly,
        // centred on 0.
        if (rtImg != null)
            rtImg.anchoredPosition = new Vector2(posX, posY);
        ts = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (animRot)
        {
            //rotacion
            Vector3 ea = imToRot.transform.localEulerAngles;
            ea.z += velocRotIm * Time.deltaTime;
            imToRot.transform.localEulerAngles = ea;
        }

        //desplazamiento
        if (animDespl && rtImg != null && Time.realtimeSinceStartup > ts + delay)
        {
            // Real time since the delay ended; e.g. with frec .5 and maxDx 200, x reaches 200
            // after 1 s and is back at 0 after 2 s.
            float te = Time.realtimeSinceStartup - ts - delay;
            if (te < 0)
                te = 0;
            float px = maxDx * Mathf.Sin(te * Mathf.PI * frec);
            rtImg.anchoredPosition = new Vector2(px, posY);
        }
    }
}
