/*
 * Drives an hourglass display: two fill images trade amounts while a countdown runs, and when time
 * is up it raises OnClockEnd, spins the hourglass and starts counting again. StartClck sets the
 * duration in minutes and starts DoClock, which samples elapsed game time every deltaTimeFill
 * seconds and passes the remaining fraction to SetValorTo. A value of zero there triggers the
 * end-of-cycle sequence, so the countdown repeats until EdStop, StopClck or Stop cancels it. Stop
 * can fade the images out before hiding them.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//==========================================================
//
//  Script que gestiona la animacion de la clepsidra
//
//==========================================================
public class ClepsidraCounter : MonoBehaviour
{
    public RectTransform rt;
    public float duracion = 0.5f;
    /// <summary>
    /// Minimum interval, in game seconds, between fill updates; DoClock skips the frames in
    /// between.
    /// </summary>
    public float deltaTimeFill = 0.1f;
    public Image fill1;
    public Image fill2;
    public Image clepsidra;
    [Space(10)]     // Separa colors de control
    public int veces;
    public float fillAmount;                // Cuánto del fondo está rellenado
    public AnimationCurve acFill;           // Curve para adaptar al 20/80
    
    [Space(10)]
    public bool onStartFadeIn = true;
    public bool onEndFadeOut = true;
    public float timeFadeAnim = 1f;
    public float timeRotAnim = 1f;
    public System.Action OnClockEnd;        // Invocada cuando termina el tiempo
    public AnimationCurve acFadeIn;
    public AnimationCurve acFadeOut;

    [Space(10)]
    public AnimationCurve acRot;            // Rotación de la clepsidra

    /// <summary>
    /// In seconds; StartClck sets it to duracion × 60, so duracion 0.5 gives 30 s.
    /// </summary>
    private float totalTime = 30f;          // En segundos, calculado con la duracion
    private Coroutine crtnClock;

    private RectTransform rt1, rt2;
    private float timeStart;                // Instante del arranque de la Clepsidra
    private float lastTime;                 // Instante del último SetValor
    private float elapsedTime;              // Tiempo transcurrido desde el arranque de la Clepsidra

    private void OnEnable()
    {
        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
        }
        if (rt1 == null)
        {
            rt1 = fill1.GetComponent<RectTransform>();
        }
        if (rt2 == null)
        {
            rt2 = fill2.GetComponent<RectTransform>();
        }

        // Only the handle is cleared here; nothing starts counting until StartClck is called.
        crtnClock = null;
        lastTime = Time.time;
    }

    private void ResetClepsidra()
    {
        // Puts the hourglass upright and full, undoing the 180° turn left by ReStart, and starts a
        // fresh DoClock only when the component is active and enabled.
        rt.localEulerAngles = new Vector3(0f, 0f, 0f);
        SetValorTo(1f);
        if (isActiveAndEnabled)
        {
            crtnClock = StartCoroutine(DoClock());
        }
    }

    public void Hide()
    {
        fill1.enabled = false;
        fill2.enabled = false;
        clepsidra.enabled = false;
    }

    public void Show()
    {
        fill1.enabled = true;
        fill2.enabled = true;
        clepsidra.enabled = true;
        // Alpha is restored because FadeAndHide leaves the images at the last value acFadeOut
        // produced.
        ResetAlpha(fill1);
        ResetAlpha(fill2);
        ResetAlpha(clepsidra);
    }

    private void ResetAlpha(Image img)
    {
        Color vColor = img.color;
        vColor.a = 1f;
        img.color = vColor;
    }
    
    [ContextMenu("Ed Start Clock")]
    public void EdStartClck()
    {
        StartClck(duracion);
    }
    
    public void StartClck(float duracion)
    {
        // EdStop cancels every coroutine, including a running ReStart or fade, so only the new
        // countdown runs.
        EdStop();

        this.duracion = duracion;
        timeStart = Time.time;
        lastTime = Time.time;
        totalTime = duracion * 60f;
        elapsedTime = Time.time - timeStart;

        totalTime = duracion * 60f;
        ResetClepsidra();
    }
    
    [ContextMenu("Ed Stop Anim")]
    public void EdStop()
    {
        StopAllCoroutines();
        crtnClock = null;
    }

    [ContextMenu("Stop")]
    public void Stop()
    {
        StopAllCoroutines();
        crtnClock = null;
        if (onEndFadeOut)
        {
            StartCoroutine(FadeAndHide(new Image[] { fill1, fill2, clepsidra }));
        }
        else
        {
            Hide();
        }
    }

    [ContextMenu("Stop Clock")]
    public void StopClck()
    {
        // Stops only the countdown; a running ReStart or FadeAndHide keeps going.
        if (crtnClock != null)
        {
            StopCoroutine(crtnClock);
        }
        crtnClock = null;
    }

    // Inicio o Reinicio la animación del clock
    private void SetValorTo(float nuevoValor)
    {
        fillAmount = nuevoValor;

        // The fills change only while fill1 sits above fill2 by anchored y. fillAmount 0.6 gives
        // fill1 = acFill(0.4) and fill2 its complement, which with an identity curve is 0.4 and
        // 0.6.
        if (rt1.anchoredPosition.y > rt2.anchoredPosition.y)    // Llena el fill1 y vacía el fill2
        {
            float nuevoValorCurve = acFill.Evaluate(1f - fillAmount);
            fill1.fillAmount = nuevoValorCurve;
            fill2.fillAmount = (1f - nuevoValorCurve);
        }

        // Values at or below zero end the cycle; timing is reset before OnClockEnd runs, so the
        // next cycle counts from now.
        if (fillAmount <= 0f)
        {
            fillAmount = 0f;
            StopClck();
            //Lo deja listo para arrancar de nuevo
            timeStart = Time.time;
            lastTime = Time.time;
            totalTime = duracion * 60f;
            elapsedTime = Time.time - timeStart;

            OnClockEnd?.Invoke();   // Evento a invocar al terminar el tiempo

            // When active it spins for timeRotAnim and then resets, which starts the next
            // countdown; when inactive it refills at once and starts no coroutine.
            if (isActiveAndEnabled)
            {
                // Anima la clepsidra al reiniciar 
                StartCoroutine(ReStart());
            }
            else
            {
                ResetClepsidra();
            }
        }
    }

    IEnumerator ReStart()
    {
        // Anim el giro
        float duration = timeRotAnim;
        float starttime = Time.realtimeSinceStartup;
        while (true)
        {
            float ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration) break;
            float t = ctime / duration;
            // acRot maps progress to a fraction of a half turn, so an ending value of 1 leaves the
            // hourglass upside down at 180°.
            rt.eulerAngles = new Vector3(0f, 0f, acRot.Evaluate(t) * 180f);

            yield return new WaitForSeconds(0f);
        }

        ResetClepsidra();
    }

    IEnumerator DoClock()
    {
        while (true)
        {
            // Game time is used here, so the countdown follows Time.timeScale, while the spin and
            // the fade use real time.
            if (Time.time >= lastTime + deltaTimeFill)
            {
                lastTime = Time.time;
                elapsedTime = Time.time - timeStart;
                if (elapsedTime >= totalTime)     // Final del tiempo de reproducción
                {
                    float nuevoValor = 0f;
                    SetValorTo(nuevoValor);
                    break;
                }
                else
                {
                    // For example, totalTime 30 and elapsedTime 12 give 1 − 12/30 = 0.6.
                    float nuevoValor = 1f - (elapsedTime / totalTime);
                    SetValorTo(nuevoValor);
                }
            }

            yield return new WaitForSeconds(0f);
        }
    }

    IEnumerator FadeAndHide(Image[] img)
    {
        float duration = timeFadeAnim;
        int li = img.Length;
        float starttime = Time.realtimeSinceStartup;
        while (true)
        {
            float ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration) break;

            float t = ctime / duration;
            for (int i = 0; i < li; i++)
            {
                Color vColorFill = img[i].color;
                // All images share one alpha from acFadeOut each frame; the last value stays when
                // the loop ends, and Hide only disables the images.
                vColorFill.a = acFadeOut.Evaluate(t);
                img[i].color = vColorFill;
            }

            yield return new WaitForSeconds(0f);
        }

        Hide();
    }
}
