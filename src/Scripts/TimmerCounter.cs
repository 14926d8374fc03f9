/*
 * Drives a six-digit hours:minutes:seconds display in which each digit is two stacked Text objects
 * that slide by rt's height to roll to the next value. TimeToDIgits splits seconds into per-digit
 * arrays, n for what is shown and nTo for the target. Calc0izq decides how far leading zeros stay
 * visible, and ResetAllDigits snaps the Texts to n. SetValor and SetValorTo roll from the old
 * value to the new one through DoSetDigits, FastJump and DoIncr, which advance n one step at a
 * time. StartClck runs DoClock, which sets a new target about once a second until the end value.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TimmerCounter : MonoBehaviour
{
    /// <summary>
    /// Its height is read as dY, the distance a digit slides per step; it is fetched with
    /// GetComponent when left empty.
    /// </summary>
    public RectTransform rt;
    public string sepChar = ":";
    [Space(10)]
    public int nDigits = 6;
    /// <summary>
    /// Index 0 is the units of seconds and index 5 the tens of hours; digits2 must be at least as
    /// long as digits1 because EdInic indexes both in one loop.
    /// </summary>
    public Text[] digits1;
    public Text[] digits2;
    public Text sephm;
    public Text sepms;

    public float startAt;
    public float endAt = 30;

    /// <summary>
    /// Set by StartClck; DoClock recomputes elapsed time from clockStartTime on each tick, so late
    /// frames do not add drift.
    /// </summary>
    public float clockStartTime;
    public float clockElapsedTime;
    public float clockTotalTime;

    /// <summary>
    /// Current value in seconds; SetValor and SetValorTo overwrite it with the target before the
    /// roll has finished.
    /// </summary>
    public float valor;
    public float toValor;

    public bool skipIguales;
    /// <summary>
    /// True when counting up; it decides both the side the hidden digit waits on and whether digits
    /// wrap 9 to 0 or 0 to 9.
    /// </summary>
    public bool adelante = true;

    /// <summary>
    /// When set, Calc0izq returns nDigits, so every zero and both separators stay visible.
    /// </summary>
    public bool lead0s;


    /// <summary>
    /// Keeps the tens digit of the highest non-zero pair visible, so five minutes shows as 05
    /// rather than 5.
    /// </summary>
    public bool leads0HMS = true;

    public float timeAnim = 0.5f;
    public float timeFastAnim = 0.1f;

    private float dY = 50;

    [Space(10)]
    public AnimationCurve acDelta;

    [Space(10)]
    public System.Action OnClockEnd;

    [Space(20)]
    public RectTransform[] rt1s;
    public RectTransform[] rt2s;
    /// <summary>
    /// Per digit, 1 when digits1 is the resting Text and 2 when digits2 is; DoIncr flips it after
    /// each step.
    /// </summary>
    public int[] marcas;


    /// <summary>
    /// n is the digit currently on screen and nTo the digit being rolled towards.
    /// </summary>
    public int[] n;
    public int[] nTo;

    /// <summary>
    /// Highest digit index whose zero is still drawn for n and nTo; zeros above it show as empty
    /// text.
    /// </summary>
    public int n0izq;
    public int nTo0izq;

    float lastTime;
    Coroutine crtnClock;

    /// <summary>
    /// Builds the per-digit arrays from digits1 and caches both RectTransforms; it must run before
    /// any value is set, since the other methods index these arrays.
    /// </summary>
    [ContextMenu("Inicializar")]
    public void EdInic() {
        n = new int[digits1.Length];
        nTo = new int[digits1.Length];
        rt1s = new RectTransform[digits1.Length];
        rt2s = new RectTransform[digits1.Length];
        marcas = new int[digits1.Length];

        for(int ii = 0; ii < digits1.Length; ii++) {
            rt1s[ii] = digits1[ii].GetComponent<RectTransform>();
            rt2s[ii] = digits2[ii].GetComponent<RectTransform>();
            marcas[ii] = 1;
        }
    }

    public void Hide() {
        for (int ii = 0; ii < digits1.Length; ii++) {
            digits1[ii].enabled = false;
            digits2[ii].enabled = false;
        }
        sephm.enabled = false;
        sepms.enabled = false;

    }

    public void Show() {
        for (int ii = 0; ii < digits1.Length; ii++) {
            digits1[ii].enabled = true;
            digits2[ii].enabled = true;
        }
        sephm.enabled = true;
        sepms.enabled = true;
    }

    /// <summary>
    /// Forgets any stored clock handle and restarts the one-second tick base from now.
    /// </summary>
    void OnEnable() {
        if (rt == null) { rt = GetComponent<RectTransform>(); }
        crtnClock = null;
        lastTime = Time.time;

    }

    void ResetAllDigits() {
        if (rt == null) { rt = GetComponent<RectTransform>(); }

        // Separators read n[5] down to n[2] directly, so the arrays need six entries; the hour
        // separator shows only when an hour digit is non-zero, so 0:12:30 shows as 12:30.
        sephm.text=(lead0s || n[5] + n[4] > 0) ? sepChar : string.Empty;
        sepms.text= (lead0s || n[3] + n[2] > 0) ? sepChar : string.Empty;

        for (int ii = 0; ii < nDigits; ii++) {
            ResetDigit(ii);
        }
    }

    /// <summary>
    /// Puts digits1 at rest and digits2 one height away on the side the next value comes from
    /// (below when counting up). It shows the current digit and its neighbour in the direction of
    /// travel, e.g. 9 then 0 when counting up.
    /// </summary>
    void ResetDigit(int ii) {
        dY= rt.sizeDelta.y;
        float yMarca = 0f;
        float yUpDn = adelante ? -dY : dY;

        Text t1 = digits1[ii];
        Text t2 = digits2[ii];

        RectTransform rt1 = rt1s[ii];
        RectTransform rt2 = rt2s[ii];

        float x = rt1.anchoredPosition.x;
        int m = n[ii];

        marcas[ii] = 1;
        rt1.anchoredPosition = (marcas[ii] == 1) ? new Vector2(x, yMarca) : new Vector2(x, yUpDn);
        rt2.anchoredPosition = (marcas[ii] == 1) ? new Vector2(x, yUpDn) : new Vector2(x, yMarca);

        int nn = adelante ? (m < 9) ? (m + 1) : 0 : (m > 0) ? (m - 1) : 9;

        // m1tx hides a zero above n0izq, while m2tx hides a zero above nTo0izq.
        string m1tx = ((m == 0) && (ii > n0izq)) ? string.Empty : m.ToString();
        string m2tx = ((nn == 0) && (ii > nTo0izq)) ? string.Empty : nn.ToString();

        t1.text = (marcas[ii] == 1) ? m1tx : m2tx; 
        t2.text = (marcas[ii] == 1) ? m2tx : m1tx;
    }

    /// <summary>
    /// Scans from the tens of hours downward for the first non-zero digit. With leads0HMS, 5:03 (an
    /// = 3,0,5,0,0,0) finds index 2, a units position, and returns 3, so the minute tens shows 0,
    /// giving 05:03. An all-zero value returns 1, giving 00.
    /// </summary>
    public int Calc0izq(int[] an) {
        if (lead0s) return nDigits;

        for (int ii = nDigits - 1; ii >= 0; ii--) {
            if (an[ii] != 0) {
                if (!leads0HMS) return ii;
                if((ii==4)||(ii==2)||(ii==0)) return ii + 1;
                return ii;
            }
        }
        return leads0HMS?1:0; // Todos son 0!! -> el de la izq es el ultimo!
    }

    /// <summary>
    /// Steps one digit in the current direction, wrapping 0-9 at indices 0, 2, 4 and 5, and 0-5 at
    /// the tens of seconds and minutes, indices 1 and 3.
    /// </summary>
    public int NextDigits(int nd, int IxDigit) {
        if ((IxDigit==5)||(IxDigit==4)||(IxDigit==2)||(IxDigit==0)) {
            return adelante ? (nd < 9) ? (nd + 1) : 0 : (nd > 0) ? (nd - 1) : 9;
        }
        return adelante ? (nd < 5) ? (nd + 1) : 0 : (nd > 0) ? (nd - 1) : 5;
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds, then into tens and units: 3725 gives 1 h, 2
    /// min and 5 s, so an becomes 5,0,2,0,1,0. Anything above 356400 (99 × 3600) is treated as 0,
    /// and fractions of a second are dropped.
    /// </summary>
    public virtual void TimeToDIgits(float num, int[] an) {
        if (num > 356400) num = 0;
        int nh = Mathf.FloorToInt(num / 3600f);
        int nm = Mathf.FloorToInt((num - nh * 3600) / 60);
        int ns = Mathf.FloorToInt(num - nh * 3600 - nm * 60);

        an[5] = Mathf.FloorToInt(nh / 10f);
        an[4] = nh - (an[5] * 10);

        an[3] = Mathf.FloorToInt(nm / 10f);
        an[2] = nm - (an[3] * 10);

        an[1] = Mathf.FloorToInt(ns / 10f);
        an[0] = ns - (an[1] * 10);
    }

    [ContextMenu("Ed Reset Valor")]
    public void EdResetValor() {
        ReSetValor(valor);
    }


    /// <summary>
    /// Shows num at once: n and nTo get the same digits, so nothing is left to roll.
    /// </summary>
    public void ReSetValor(float num) {
        Stop();

        valor = num;
        TimeToDIgits(valor, n);
        TimeToDIgits(valor, nTo);
        n0izq = Calc0izq(n);
        nTo0izq = Calc0izq(nTo);
        ResetAllDigits();
    }


    [ContextMenu("Ed Set Valor To")]
    public void EdSetValorTo() {
        SetValorTo(toValor);
    }

    /// <summary>
    /// Stops every running animation, snaps the display to the old value, then rolls each digit to
    /// the new one, while valor takes the target at once. When the object is inactive only the snap
    /// happens, as coroutines cannot start there.
    /// </summary>
    public void SetValor(float nuevoValor) {
        Stop();

        adelante = (nuevoValor) >= (valor);
        TimeToDIgits(valor, n);
        TimeToDIgits(nuevoValor, nTo);
        n0izq = Calc0izq(n);
        nTo0izq = Calc0izq(nTo);
        ResetAllDigits();

        valor = nuevoValor;
        if (!enabled || !gameObject.activeInHierarchy) return;
        StartCoroutine(DoSetDigits());
    }

    /// <summary>
    /// Same steps as SetValor but without Stop or the active check, so DoClock can call it without
    /// ending its own coroutine.
    /// </summary>
    void SetValorTo(float nuevoValor) {
        adelante = (nuevoValor) >= (valor);
        TimeToDIgits(valor, n);
        TimeToDIgits(nuevoValor, nTo);
        n0izq = Calc0izq(n);
        nTo0izq = Calc0izq(nTo);
        ResetAllDigits();

        valor = nuevoValor;
        StartCoroutine(DoSetDigits());
    }

    /// <summary>
    /// Works from the most significant digit down and finishes each digit's fast steps before
    /// starting the next digit. Equal digits are skipped until a higher digit has moved; after that
    /// they spin a full ten steps unless skipIguales is set.
    /// </summary>
    IEnumerator DoSetDigits() {
        
        bool salto = false;
        for (int ii = nDigits - 1; ii >= 0; ii--) {

            if ((n[ii] == 0) && (nTo[ii] == 0) && skipIguales && (ii>nTo0izq) && (ii>n0izq)) continue;
            if ((n[ii] == nTo[ii]) && ((!salto || skipIguales) && (ii <= nTo0izq) && (ii <= n0izq))) continue;
            salto = true;

            int nactual = n[ii];
            int toNum = nTo[ii];
            int jumps = 0;

            // jumps counts steps in the direction of travel modulo 10: counting up from 7 to 2
            // gives 2 + 10 - 7 = 5, and an equal digit gives 10.
            if (adelante) {
                if (toNum > nactual) jumps = toNum - nactual;
                else jumps = (toNum + 10) - nactual;

            } else {
                if (toNum < nactual) jumps = (nactual - toNum);
                else jumps = ((nactual >= 0 ? nactual : (nactual + 1)) + 10) - toNum;
            }

            yield return StartCoroutine(FastJump(ii, jumps));
        }
    }


    public float GetN() {
        return valor;
    }

    [ContextMenu("Stop Anim")]
    public void Stop() {
        // Ends the clock and any roll in progress, leaving digits wherever they stopped.
        StopAllCoroutines();
        crtnClock = null;
    }

    [ContextMenu("Stop Clock Inmed")]
    public void StopClckInmed() {
        // Halts only the clock tick, so a roll already under way still finishes.
        if (crtnClock != null) {
            StopCoroutine(crtnClock);
        }
        crtnClock = null;
    }

    [ContextMenu("Stop Fade Clock")]
    public void StopClck(float endValor) {
        StopAllCoroutines();
        crtnClock = null;

        // A negative endValor keeps the current value; either way the display snaps without
        // animation.
        if (endValor >= 0)
            ReSetValor(endValor);
        else ReSetValor(valor);
    }

    [ContextMenu("Editor Start Clock Anim")]
    public void EdStartClck() {
        StartClck(startAt, endAt);
    }

    /// <summary>
    /// Shows start immediately and begins the tick. clockTotalTime is the distance between start
    /// and end in either direction, so 60 to 0 gives 60 seconds counting down.
    /// </summary>
    public void StartClck(float start, float end) {
        Stop();

        startAt = start;
        endAt = end;

        adelante = end >= start;

        clockTotalTime = adelante ? endAt - startAt : startAt - endAt;
        clockStartTime = Time.time;
        lastTime = Time.time;
        clockElapsedTime = Time.time - clockStartTime;
        valor = adelante ? (startAt + clockElapsedTime) : (startAt - clockElapsedTime);
        ReSetValor(valor);


        crtnClock = StartCoroutine(DoClock());
    }

    IEnumerator DoClock() {
        yield return new WaitForSeconds(0f);
        while (true) {
            // Ticks once at least a second of Time.time has passed since the last tick; the shown
            // value comes from total elapsed time, so a slow frame can make one roll cover two
            // seconds.
            if (Time.time >= (lastTime + 1)) {

                lastTime = Time.time;
                clockElapsedTime = Time.time - clockStartTime;
                // Once the total is reached, the exact endAt is shown, the loop ends and
                // OnClockEnd fires.
                if (clockElapsedTime >= clockTotalTime) {
                    float aux = endAt;
                    SetValorTo(aux);
                    break;
                }

                float auxtime = adelante ? (startAt + clockElapsedTime) : (startAt - clockElapsedTime);
                SetValorTo(auxtime);
            }

            yield return new WaitForSeconds(0f);
        }

        if (OnClockEnd != null) OnClockEnd.Invoke();
    }
    /// <summary>
    /// Plays jumps - 1 quick steps in sequence that share timeFastAnim, then a last step of
    /// timeAnim that is started but not awaited, so the next digit begins while this one settles.
    /// For 5 jumps and 0.1, that is four steps of 0.02 s, then one of 0.5 s.
    /// </summary>
    IEnumerator FastJump(int Ix, int jumps) {

        for (int ii = 0; ii < jumps-1; ii++) {
            yield return StartCoroutine(DoIncr(adelante,Ix, timeFastAnim/(jumps*1f)));
        }

        StartCoroutine(DoIncr(adelante, Ix, timeAnim));
    }

    /// <summary>
    /// Slides both Texts of one digit by acDelta times the digit height, then snaps them back and
    /// flips marcas so the other Text rests. It then advances n[Ix] by one and loads the new
    /// current and next digits. The slide's sign follows incrementa, while the wrap and hidden side
    /// follow adelante.
    /// </summary>
    IEnumerator DoIncr(bool incrementa, int Ix, float tanim) {
        dY = rt.sizeDelta.y;
        float yMarca = 0f;
        float yUpDn = adelante ? -dY : dY;

        int marca = marcas[Ix];
        Text t1 = digits1[Ix];
        Text t2 = digits2[Ix];

        RectTransform rt1 = rt1s[Ix];
        RectTransform rt2 = rt2s[Ix];

        float x = rt1.anchoredPosition.x;
        float rt1y = ((marca == 1)) ? yMarca : yUpDn;
        float rt2y = ((marca == 2)) ? yMarca : yUpDn;

        float duration = tanim;
        float starttime = Time.time;
        while (true) {
            float ctime = (Time.time - starttime);
            // The loop can end before t reaches 1; the snap below sets the final position.
            if (ctime > duration) {
                break;
            }
            float t = ctime / duration;

            float delta = acDelta.Evaluate(t) * dY;

            if (!incrementa) delta = -delta;

            rt1.anchoredPosition = new Vector2(x, rt1y + delta);
            rt2.anchoredPosition = new Vector2(x, rt2y + delta);

            yield return new WaitForSeconds(0f);
        }

        n[Ix] = adelante ? (n[Ix] < 9) ? (n[Ix] + 1) : 0 : (n[Ix] > 0) ? (n[Ix] - 1) : 9;
        int nd = n[Ix];
        int nn = adelante ? (nd < 9) ? (nd + 1) : 0 : (nd > 0) ? (nd - 1) : 9;


        marcas[Ix] = (marca == 1) ? 2 : 1;
        rt1.anchoredPosition = (marcas[Ix] == 1) ? new Vector2(x, yMarca) : new Vector2(x, yUpDn);
        rt2.anchoredPosition = (marcas[Ix] == 1) ? new Vector2(x, yUpDn) : new Vector2(x, yMarca);
        // Both texts test against nTo0izq here, so zeros above the target's visible range vanish
        // as the roll proceeds.
        string m1tx = ((nd == 0) && (Ix > nTo0izq)) ? string.Empty : nd.ToString();
        string m2tx = ((nn == 0) && (Ix > nTo0izq)) ? string.Empty : nn.ToString();

        t1.text = (marcas[Ix] == 1) ? m1tx : m2tx;
        t2.text = (marcas[Ix] == 1) ? m2tx : m1tx;

        yield return new WaitForSeconds(0f);
    }
}
