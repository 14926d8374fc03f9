/*
 * Animates a UI Text one character at a time with rich-text colour tags, over repeated runs.
 * Enabling the component calls StartMainAnim, which resets the text through Ready and then starts
 * the wave coroutine. Each character's colour follows the ac curve through the gColors gradient
 * over animDurac real seconds, with pauses between characters and between runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimTextChars : MonoBehaviour {

    public Text uiText;
    public string texto;
    public int nChars;

    public Color cFrom = Color.white;
    public Color cTo = Color.red;
    public float animDurac = 0.5f;
    public Gradient gColors;
    /// <summary>
    /// 0 repeats without end. Otherwise this is the number of runs, counted in ixVeces.
    /// </summary>
    public int animVeces;
    public int ixVeces;
    public float animPauseEntreChars;
    public float animPauseEntreVeces = 1f;

    public AnimationCurve ac;
    /// <summary>
    /// Phase offset for the neighbouring characters in the wave. With 0.1 and the current character
    /// at t 0.5, the left neighbour uses 0.4 and the right one 0.6.
    /// </summary>
    public float deltaTime = 0.1f;

    void OnEnable() {
        StartMainAnim();
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    public void Ready() {
        if (uiText == null) {
            uiText = GetComponent<Text>();
        }
        // Without a Text, this returns early and leaves nChars and ixVeces as they were.
        if (uiText == null) {
            return;
        }
        uiText.text = texto;
        uiText.color = cFrom;
        nChars = texto.Length;
        ixVeces = 0;
    }
    public void End() {
    }

    public void StartMainAnim() {
        StopAllCoroutines();
        Ready();
        StartCoroutine(DoMainAnimOnda());
    }

    /// <summary>
    /// Colours only the current character and leaves the rest as plain text.
    /// </summary>
    IEnumerator DoMainAnim() {
        while (animVeces == 0 || ixVeces < animVeces) {
            for (int ii = 0; ii < nChars; ii++) {

                float duration;
                float starttime;
                float ctime;
                float t;

                duration = animDurac;
                starttime = Time.realtimeSinceStartup;
                while (true) {

                    ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) {
                        break;
                    }
                    t = ctime / duration;

                    Color c = gColors.Evaluate(ac.Evaluate(t));
                    string colhex = ColorUtility.ToHtmlStringRGBA(c);
                    string srtf = "<color=#" + colhex + ">" + texto[ii] + "</color>";
                    // For "abc" at index 1, this builds "a" + the tagged "b" + "c".
                    string ntext = (ii > 0 ? texto.Substring(0, ii) : string.Empty) + srtf + (ii < nChars - 1 ? texto.Substring(ii + 1) : string.Empty);

                    uiText.text = ntext;



                    yield return new WaitForSeconds(0);
                }
                yield return new WaitForSeconds(animPauseEntreChars);

            }


            ixVeces++;

            uiText.color = cFrom;



            yield return new WaitForSeconds(animPauseEntreVeces);
        }
    }


    IEnumerator DoMainAnimOnda() {

        // Entries not yet visited are null and concatenate as nothing, so on the first run the
        // text appears left to right. In later runs each entry keeps its last tag.
        string[] resul = new string[nChars];

        while (animVeces == 0 || ixVeces < animVeces) {
            for (int ii = 0; ii < nChars; ii++) {

                float duration;
                float starttime;
                float ctime;
                float t;

                duration = animDurac;
                starttime = Time.realtimeSinceStartup;

                // Resets the current character to plain text before its animation frames overwrite
                // it.
                resul[ii] = texto.Substring(ii, 1);

                while (true) {

                    ctime = Time.realtimeSinceStartup - starttime;
                    if (ctime > duration) {
                        break;
                    }
                    t = ctime / duration;

                    Color c = gColors.Evaluate(ac.Evaluate(t));
                    string colhex = ColorUtility.ToHtmlStringRGBA(c);
                    resul[ii] = "<color=#" + colhex + ">" + texto[ii] + "</color>";

                    // The left neighbour lags by deltaTime, and its phase is clamped to [0,1] so
                    // the curve is only sampled inside its range.
                    if (ii > 0) {
                        t = ctime / duration - deltaTime;
                        if (t < 0) {
                            t = 0;
                        }
                        if (t > 1f) {
                            t = 1f;
                        }
                        c = gColors.Evaluate(ac.Evaluate(t));
                        colhex = ColorUtility.ToHtmlStringRGBA(c);
                        resul[ii - 1] = "<color=#" + colhex + ">" + texto[ii - 1] + "</color>";
                    }

                    // The right neighbour runs ahead by deltaTime, clamped the same way, which
                    // makes the highlight look like a wave.
                    if (ii < nChars - 1) {
                        t = ctime / duration + deltaTime;
                        if (t < 0) {
                            t = 0;
                        }
                        if (t > 1f) {
                            t = 1f;
                        }
                        c = gColors.Evaluate(ac.Evaluate(t));
                        colhex = ColorUtility.ToHtmlStringRGBA(c);
                        resul[ii + 1] = "<color=#" + colhex + ">" + texto[ii + 1] + "</color>";
                    }

                    string srtf = string.Empty;
                    // Rebuilds the whole string every frame from the per-character pieces.
                    for (int i = 0; i < nChars; i++) {
                        srtf = srtf + resul[i];
                    }

                    uiText.text = srtf;



                    yield return new WaitForSeconds(0);
                }
                yield return new WaitForSeconds(animPauseEntreChars);

            }


            ixVeces++;

            uiText.color = cFrom;



            yield return new WaitForSeconds(animPauseEntreVeces);
        }
    }

}
