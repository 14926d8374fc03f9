/*
 * Drives a music-synced celebration. Once started, a coroutine polls the AudioSource playback time
 * every frame and samples the sound_ins curve at an offset time for each of four particle systems.
 * It turns those samples into emission rates, start sizes and texture-sheet cycle counts. It also
 * steps through text slides, which a second coroutine fades out, swaps and fades in on a UI Text.
 * When playback jumps back to an earlier time, the pass ends, waits pauseRestart seconds and
 * starts over. Slide texts come from player.dicc1 through the id table asArrayIds, which the
 * language methods build from asArray.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimCtrlrWellcome : MonoBehaviour {

    public naveCtrlr player;
    public AudioSource audiosource;
    public AnimationCurve sound_bas;
    public AnimationCurve sound_ins;
    [Space(10)]
    public float pauseRestart = 0;
    [Space(20)]
    public GameObject psParent;
    [Space(20)]
    public ParticleSystem ps0;
    [Space(20)]
    public ParticleSystem psR1;
    public float psR1_delay;
    public float psR1_desfaseSound;
    [Space(20)]
    public ParticleSystem psR2;
    /// <summary>
    /// psR2 samples sound_ins at playback time minus psR2_desfaseSound, clamped to the clip length.
    /// The sample is forced to 0 while that time is below psR2_delay. The rate and size settings
    /// here scale that sample.
    /// </summary>
    public float psR2_rate_base = 2f;
    public float psR2_rate_mult = 2f;
    public bool psR2_animSize = true;
    public float psR2_size_min = 10f;
    public float psR2_size_max = 20f;
    public float psR2_size_mult = 1.5f;
    public float psR2_delay;
    public float psR2_desfaseSound;
    public bool psR2_animRate;
    [Space(20)]
    public ParticleSystem psR3;
    public float psR3_rate_base = 4f;
    public float psR3_rate_mult = 2f;
    public bool psR3_animSize = true;
    public float psR3_size_min = 25;
    public float psR3_size_max = 35;
    public float psR3_size_mult = 1.5f;
    public float psR3_delay;
    public float psR3_desfaseSound;
    public bool psR3_animRate;
    public bool psR3_animAlfa;
    public AnimationCurve acR3_alfa;
    public Color acR3_col1 = Color.white;
    public Color acR3_col2 = Color.white;
    [Space(20)]
    public ParticleSystem psPT;
    public float psPT_rate_base = 3;
    public float psPT_size_min = 2f;
    public float psPT_size_max = 10f;
    public float psPT_size_mult = 1.5f;
    public int psPT_cycles_base = 1;
    public int psPT_cycles_mult = 2;
    public float psPT_delay;
    public float psPT_desfaseSound;
    public bool psPT_anim_size;
    public bool psPT_animCycles;
    [Space(20)]
    public ParticleSystem psPA;
    public float psPA_rate_base = 3;
    public float psPA_size_min = 2f;
    public float psPA_size_max = 10f;
    public float psPA_size_mult = 1.5f;
    public int psPA_cycles_base = 1;
    public int psPA_cycles_mult = 2;
    public float psPA_delay;
    public float psPA_desfaseSound;
    public bool psPA_anim_size;
    public bool psPA_animCycles;

    [Space(10)]
    public Text asText;
    /// <summary>
    /// Column of each slide's id row whose text is shown, in asAnim and SetLang.
    /// </summary>
    public int asArrayElemToShow = 0;
    public ArrayStrings[] asArray;
    public ArrayInts[] asArrayIds;


    public float asTimeEntreDiapos = 6;
    public AnimationCurve asCurveFadeIn;
    public float asTimeFadeIn;
    public Gradient asColors;
    public float asTimeColorHi;
    public AnimationCurve asCurveFadeOut;
    public float asTimeFadeOut;
    public bool asWrap = true;
    /// <summary>
    /// On the first pass, without startAt0, the first slide change happens once playback passes
    /// this second.
    /// </summary>
    public float asStartFstTime = 15;
    /// <summary>
    /// No slide change starts once playback time reaches this value.
    /// </summary>
    public float asStopDiapos = 95;
    public bool startAt0;


    /// <summary>
    /// Index of the last started slide, or -1 before the first one of a pass. Without asWrap it
    /// keeps growing past the last slide, and then nothing more is shown.
    /// </summary>
    public int asDiapoIx = 0;
    /// <summary>
    /// Set from asArray.Length only when DoCelebracion starts. Until then it is 0, which makes
    /// SetLang skip its live text update.
    /// </summary>
    int asNumDiapos;

    /// <summary>
    /// Interpolation factor for the particle parent's z: 0 gives the min limit and 1 gives the max.
    /// SetTouchZoom moves it.
    /// </summary>
    public float lastTouchZoom = 0.65f;
    public Vector3 posicPS0_horz = new Vector3(512, 300, -470);
    public Vector3 posicPS0_vert = new Vector3(512, 300, -450);
    public float maxZ_hor = -490f;
    public float minZ_hor = -420f;
    public float maxZ_ver = -480f;
    public float minZ_ver = -410f;




    /// <summary>
    /// StopAllCoroutines also ends any running slide fades, so the new run starts from a clean text
    /// state.
    /// </summary>
    [ContextMenu("Prepere Celeb ")]
    public void PrepereCeleb0() {
        StopAllCoroutines();
        StartCoroutine(DoCelebracion());
    }

    IEnumerator DoCelebracion() {

        // The clip length is needed for every clamp below, so this polls once per frame until a
        // clip is assigned.
        while (audiosource.clip == null) {
            yield return new WaitForSeconds(0);
        }

        // The length is read once per run, so assigning a different clip later is not picked up
        // until PrepereCeleb0 runs again.
        float rdur = audiosource.clip.length;
        float clipTime = audiosource.time;

        GameObject ps0_go;
        ParticleSystem.EmissionModule ps0_em;
        ParticleSystem.MainModule ps0_mm;
        ParticleSystem.EmissionModule psR1_em;
        ParticleSystem.MainModule psR1_mm;
        ParticleSystem.EmissionModule psR2_em;
        ParticleSystem.MainModule psR2_mm;
        ParticleSystem.EmissionModule psR3_em;
        ParticleSystem.MainModule psR3_mm;
        ParticleSystem.EmissionModule psPT_em;
        ParticleSystem.MainModule psPT_mm;
        ParticleSystem.LimitVelocityOverLifetimeModule psPT_lv;
        ParticleSystem.TextureSheetAnimationModule psPT_tm;
        ParticleSystem.EmissionModule psPA_em;
        ParticleSystem.MainModule psPA_mm;
        ParticleSystem.LimitVelocityOverLifetimeModule psPA_lv;
        ParticleSystem.TextureSheetAnimationModule psPA_tm;


        // The module structs are cached once. Setting their properties in the loop below changes
        // the live particle systems.
        ps0_go = ps0.gameObject;
        ps0_em = ps0.emission;
        ps0_mm = ps0.main;

        psR1_em = psR1.emission;
        psR1_mm = psR1.main;

        psR2_em = psR2.emission;
        psR2_mm = psR2.main;

        psR3_em = psR3.emission;
        psR3_mm = psR3.main;

        psPT_em = psPT.emission;
        psPT_mm = psPT.main;
        psPT_lv = psPT.limitVelocityOverLifetime;
        psPT_tm = psPT.textureSheetAnimation;

        psPA_em = psPA.emission;
        psPA_mm = psPA.main;
        psPA_lv = psPA.limitVelocityOverLifetime;
        psPA_tm = psPA.textureSheetAnimation;

        bool fstPass = true;


        float asTime = 0;

        asDiapoIx = 0;

        asNumDiapos = asArray.Length;

        float lasClipTime = 0;

        while (true) {

            clipTime = 0;
            lasClipTime = 0;

            // Example with asStartFstTime 15 and asTimeEntreDiapos 6: asTime becomes 9, so the
            // first change happens when playback passes 15 and raises the index from 0 to 1. With
            // startAt0, asTime is -16, so the change fires on the first frame and shows slide 0.
            // Later passes also show slide 0 on their first frame.
            if (fstPass) {
                float at = asStartFstTime - asTimeEntreDiapos;
                if (startAt0) {
                    asDiapoIx = -1;
                    asTime = (-asStartFstTime) - 1;
                } else {
                    asTime = (at);
                    asDiapoIx = 0;
                }
            } else {
                asTime = -asTimeEntreDiapos - 1f;
                asDiapoIx = -1;
            }

            // The sentinels differ from any real rate or cycle count, so the first frame of each
            // pass always writes to the modules.
            float lastSoundBas = -1000f;
            float sb = sound_bas.Evaluate(clipTime);
            float psR2_lastRate = -1000f;
            float psR3_lastRate = -1000f;
            int psPT_lastCycles = -1;
            int psPA_lastCycles = -1;

            // Switching ps0 off and then on gives it a fresh activation when a pause is used. The
            // next line makes sure ps0 is active for the pass either way.
            if (pauseRestart != 0) {
                ps0_go.SetActive(false);
            }

            ps0_go.SetActive(true);

            // Waits while the reported time is still beyond the clip length, so the pass below
            // starts from a valid time.
            while (audiosource.time > rdur) {
                yield return new WaitForSeconds(0);
            }
            while (clipTime <= rdur) {
                clipTime = audiosource.time;
                // A time smaller than the last frame's means playback looped or restarted.
                // Breaking ends the pass, which then still waits pauseRestart seconds.
                if (clipTime < lasClipTime) {
                    fstPass = false;
                    break;
                } else {
                    lasClipTime = clipTime;
                }


                sb = sound_bas.Evaluate(clipTime);
                if (sb != lastSoundBas) {

                    lastSoundBas = sb;

                }

                // A slide change needs asTimeEntreDiapos seconds since the last change and a time
                // below asStopDiapos. The index is lifted from -1 to 0, wrapped to 0 past the end
                // when asWrap is set, and only animated while it is in range.
                if (clipTime > (asTime + asTimeEntreDiapos) && clipTime < asStopDiapos) {
                    asTime = clipTime;
                    asDiapoIx++;
                    if (asDiapoIx < 0) {
                        asDiapoIx = 0;
                    }
                    if (asDiapoIx >= asNumDiapos && asWrap) {
                        asDiapoIx = 0;
                    }
                    if (asDiapoIx < asNumDiapos) {
                        StartCoroutine(asAnim(asDiapoIx));
                    }
                }





                float aTime = clipTime - psR2_desfaseSound;

                if (aTime < 0) {
                    aTime = 0;
                }
                if (aTime > rdur) {
                    aTime = rdur;
                }

                float aSb = sound_ins.Evaluate(aTime);

                // Before the delay the sample is forced to 0. Both branches below then switch
                // emission off, and an animated size becomes 0.
                if (aTime < psR2_delay) {
                    aSb = 0;
                }

                if (psR2_animRate) {
                    // Above 1.1 the multiplier also applies. With base 2, mult 2 and a sample of
                    // 1.5 the rate is 2*2*1.5 = 6, while a sample of 1.0 gives 2. The module is
                    // written only when the value changes.
                    float rRate = psR2_rate_base * ((aSb > 1.1f) ? psR2_rate_mult : 1f) * aSb;
                    if (rRate != psR2_lastRate) {
                        psR2_lastRate = rRate;
                        psR2_em.rateOverTime = rRate;
                    }
                } else {
                    // Without rate animation, emission just switches between 0 and the base rate
                    // at a sample of 0.1.
                    if (aSb < 0.1f) {
                        psR2_em.rateOverTime = 0;
                    } else {
                        psR2_em.rateOverTime = psR2_rate_base;
                    }
                }

                float aSize = 1;
                if (psR2_animSize) {
                    // With min 10, max 20, mult 1.5 and a sample of 1.5, aSize is 2.25, so start
                    // sizes fall between 22.5 and 45.
                    aSize = ((aSb > 1.1f) ? psR2_size_mult : 1f) * aSb;
                }

                // The start size is drawn again every frame, so each new particle picks a random
                // size within the current range.
                psR2_mm.startSize = Random.Range(psR2_size_min * aSize, psR2_size_max * aSize);





                aTime = clipTime - psR3_desfaseSound;

                if (aTime < 0) {
                    aTime = 0;
                }
                if (aTime > rdur) {
                    aTime = rdur;
                }

                aSb = sound_ins.Evaluate(aTime);

                if (aTime < psR3_delay) {
                    aSb = 0;
                }

                if (psR3_animRate) {
                    float rRate = psR3_rate_base * ((aSb > 1.1f) ? psR3_rate_mult : 1f) * aSb;
                    if (rRate != psR3_lastRate) {
                        psR3_lastRate = rRate;
                        psR3_em.rateOverTime = rRate;
                    }
                } else {
                    if (aSb < 0.1f) {
                        psR3_em.rateOverTime = 0;
                    } else {
                        psR3_em.rateOverTime = psR3_rate_base;
                    }
                }

                aSize = 1;
                if (psR3_animSize) {
                    aSize = ((aSb > 1.1f) ? psR3_size_mult : 1f) * aSb;
                }


                // This value replaces the one above, whatever psR3_animSize holds. It grows more
                // gently above 1.1: with mult 1.5 and a sample of 1.5, aSize is 1 + 0.5*0.5/2 =
                // 1.125, which gives sizes between 28.125 and 39.375.
                aSize = aSb > 1.1f ? 1 + ((psR3_size_mult - 1) * (aSb - 1) / 2) : aSb;

                psR3_mm.startSize = Random.Range(psR3_size_min * aSize, psR3_size_max * aSize);



                aTime = clipTime - psPT_desfaseSound;

                if (aTime < 0) {
                    aTime = 0;
                }
                if (aTime >= rdur) {
                    aTime = rdur;
                }

                aSb = sound_ins.Evaluate(aTime);

                if (aTime < psPT_delay) {
                    aSb = 0;
                }

                // psPT only switches emission between 0 and its base rate. Its size fields are not
                // read in this loop.
                if (aSb < 0.1f) {
                    psPT_em.rateOverTime = 0;
                } else {
                    psPT_em.rateOverTime = psPT_rate_base;
                }

                if (psPT_animCycles) {
                    // With base 1 and mult 2, samples above 1.1 double the texture-sheet cycles to
                    // 2. The module is written only when the count changes.
                    int cycles = psPT_cycles_base * ((aSb > 1.1f) ? psPT_cycles_mult : 1);
                    if (cycles != psPT_lastCycles) {
                        psPT_lastCycles = cycles;
                        psPT_tm.cycleCount = cycles;
                    }
                }



                // psPA follows the same steps as psPT with its own offset, delay and cycle
                // settings.
                aTime = clipTime - psPA_desfaseSound;

                if (aTime < 0) {
                    aTime = 0;
                }
                if (aTime >= rdur) {
                    aTime = rdur;
                }

                aSb = sound_ins.Evaluate(aTime);

                if (aTime < psPA_delay) {
                    aSb = 0;
                }

                if (aSb < 0.1f) {
                    psPA_em.rateOverTime = 0;
                } else {
                    psPA_em.rateOverTime = psPA_rate_base;
                }

                if (psPA_animCycles) {
                    int cycles = psPA_cycles_base * ((aSb > 1.1f) ? psPA_cycles_mult : 1);
                    if (cycles != psPA_lastCycles) {
                        psPA_lastCycles = cycles;
                        psPA_tm.cycleCount = cycles;
                    }
                }




                // Yields for one frame, so the whole mapping runs once per rendered frame.
                yield return new WaitForSeconds(0);
            }
            yield return new WaitForSeconds(pauseRestart);
            // Every pass after the first uses the later-pass slide schedule.
            fstPass = false;

        }






    }



    /// <summary>
    /// Runs three phases in real time, which is unaffected by Time.timeScale: fade out, text swap,
    /// fade in, then a sweep across the gradient. If the three durations add up to more than
    /// asTimeEntreDiapos, two runs write to asText at the same time.
    /// </summary>
    IEnumerator asAnim(int diapoIx) {

        Color c;
        float duration;
        float starttime;
        float ctime;
        float t;

        // The gradient's end colour is used as the resting colour. Both fades keep its RGB and
        // only drive the alpha.
        Color asColorFrom = asColors.Evaluate(1);

        c = asColors.Evaluate(1);
        duration = asTimeFadeOut;
        starttime = Time.realtimeSinceStartup;
        while (true) {
            ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration) {
                break;
            }
            t = ctime / duration;
            c.a = (asCurveFadeOut.Evaluate(t));
            asText.color = c;
            yield return new WaitForSeconds(0f);
        }

        int ll = asArray[diapoIx].arrayStrings.Length;

        // The shown text is looked up in player.dicc1 through the id table, not taken from
        // asArray.
        asText.text = player.dicc1[asArrayIds[diapoIx].arrayInts[asArrayElemToShow]];


        duration = asTimeFadeIn;
        starttime = Time.realtimeSinceStartup;
        while (true) {
            ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration) {
                break;
            }
            t = ctime / duration;
            c.a = (asCurveFadeIn.Evaluate(t));
            asText.color = c;
            yield return new WaitForSeconds(0f);
        }

        duration = asTimeColorHi;
        starttime = Time.realtimeSinceStartup;
        while (true) {
            ctime = Time.realtimeSinceStartup - starttime;
            if (ctime > duration) {
                break;
            }
            t = ctime / duration;
            // The full gradient colour, alpha included, replaces the faded colour during the
            // highlight.
            c = (asColors.Evaluate(t));
            asText.color = c;
            yield return new WaitForSeconds(0f);
        }

        // Restores the resting colour so the next fade out starts from it.
        asText.color = asColorFrom;
    }



    void Awake() {

    }




    /// <summary>
    /// Keeps ps0 hidden until a celebration pass switches it on, and places the particle parent for
    /// the current orientation and zoom.
    /// </summary>
    void OnEnable() {
        if (ps0) {
            ps0.gameObject.SetActive(false);
        }
        RacalcScreenPos();
    }

    public void RacalcScreenPos() {
        if (player.isVertical) {
            // Mathf.Lerp clamps the factor to [0,1]. For a horizontal screen at the default 0.65
            // this gives -420 + (-70 * 0.65) = -465.5.
            posicPS0_vert.z = Mathf.Lerp(minZ_ver, maxZ_ver, lastTouchZoom);
            if (psParent != null) {
                psParent.transform.position = posicPS0_vert;
            }
        } else {
            posicPS0_horz.z = Mathf.Lerp(minZ_hor, maxZ_hor, lastTouchZoom);
            if (psParent) {
                psParent.transform.position = posicPS0_horz;
            }
        }
    }

    /// <summary>
    /// Only the direction of nuevoZoom counts: below 1 shrinks the factor by 10%, above 1 grows it
    /// by 5%, and exactly 1 just recalculates the position.
    /// </summary>
    public void SetTouchZoom(float nuevoZoom) {
        if (nuevoZoom < 1f) {
            // Once the factor is at 0 or below it is pinned to 0 and the position is left as it
            // is. From 0.1, one shrink gives 0.09, and the next shrink resets it to 0.1.
            if (lastTouchZoom <= 0) {
                lastTouchZoom = 0f;
                return;
            } else if (lastTouchZoom < 0.1f) {
                lastTouchZoom = 0.1f;
            } else {
                lastTouchZoom = lastTouchZoom * 0.9f;
            }
        }
        if (nuevoZoom > 1f) {
            // Growing can overshoot, for example 0.99 * 1.05 = 1.0395. The next grow call pins it
            // to 1 without a recalculation, and Lerp clamps the overshoot anyway.
            if (lastTouchZoom >= 1) {
                lastTouchZoom = 1;
                return;
            } else if (lastTouchZoom < 0.1f) {
                lastTouchZoom = 0.1f;
            } else {
                lastTouchZoom = lastTouchZoom * 1.05f;
            }
        }
        RacalcScreenPos();
    }

    /// <summary>
    /// Stops the celebration and the slide fades. Re-enabling does not restart them, so
    /// PrepereCeleb0 has to be called again.
    /// </summary>
    void OnDisable() {
        StopAllCoroutines();
        if (ps0) {
            ps0.gameObject.SetActive(false);
        }
    }



    /// <summary>
    /// Rewrites every slide string that has a valid id from player.dicc1, then refreshes the
    /// visible text if a slide is showing.
    /// </summary>
    public void SetLang() {
        for (int i = 0; i < asArrayIds.Length; i++) {
            for (int j = 0; j < asArrayIds[i].arrayInts.Length; j++) {
                if (asArrayIds[i].arrayInts[j] >= 0) {
                    asArray[i].arrayStrings[j] = player.dicc1[asArrayIds[i].arrayInts[j]];
                }
            }
        }
        if (asDiapoIx >= 0 && asDiapoIx < asNumDiapos) {
            asText.text = player.dicc1[asArrayIds[asDiapoIx].arrayInts[asArrayElemToShow]];
        }
    }

    /// <summary>
    /// Adds each distinct slide string to the shared list in first-seen order. Strings already in
    /// the list, from this or other sources, are not added again.
    /// </summary>
    public void CollectLang( List<string> collectLangArray) {

        for (int i = 0; i < asArray.Length; i++) {
            for (int j = 0; j < asArray[i].arrayStrings.Length; j++) {

                string nuevo = asArray[i].arrayStrings[j];

                if (!collectLangArray.Contains(nuevo)) {
                    collectLangArray.Add(nuevo);
                }

            }

        }
    }

    /// <summary>
    /// Each slide needs at least one string, because only element 0 is logged.
    /// </summary>
    [ContextMenu("Log ArrayTextos")]
    void LogArrayTextos() {
        string pp = string.Empty;
        for (int i = 0; i < asArray.Length; i++) {
            pp = pp + asArray[i].arrayStrings[0] + '\n';
        }
        Debug.Log(pp);
    }

    /// <summary>
    /// Rebuilds the id table to the same shape as asArray. Each id is the string's position in the
    /// given list, usually the one filled by CollectLang, and -1 when the string is missing.
    /// </summary>
    public void ResetIndexLang(List<string> collectLangArray) {


        int arLength = asArray.Length;
        asArrayIds = new ArrayInts[arLength];
        for (int i = 0; i < asArray.Length; i++) {
            int i2Length = asArray[i].arrayStrings.Length;
            asArrayIds[i] = new ArrayInts(new int[i2Length]);
            for (int j = 0; j < i2Length; j++) {
                string nuevo = asArray[i].arrayStrings[j];
                int nueId = collectLangArray.IndexOf(nuevo);
                asArrayIds[i].arrayInts[j] = nueId;
                if (nueId < 0) {
                    Debug.Log("ResetIndexLang >> texto no encontrado >> AnimCtrlrWellcome >>  string en  i= " + i + "  j= " + j + "  texto: " + nuevo);
                }
            }
        }

    }

    public void CollectUiTexts() {
    }

    public void SetUiTextIndexLang(List<string> langArray) {

        // The loops follow asArrayIds' shape and index asArray with it, so both must match, as
        // ResetIndexLang leaves them. langArray must be index-aligned with the list those ids came
        // from. Entries with id -1 keep their old text.
        for (int i = 0; i < asArrayIds.Length; i++) {
            int i2Length = asArrayIds[i].arrayInts.Length;
            for (int j = 0; j < i2Length; j++) {
                string nuevo = asArray[i].arrayStrings[j];
                int nueId = asArrayIds[i].arrayInts[j];
                if (nueId < 0) {
                    Debug.Log("ResetIndexLang >> texto no encontrado >> AnimCtrlrWellcome >>  string en  i= " + i + "  j= " + j + "  texto: " + nuevo);
                    continue;
                }
                asArray[i].arrayStrings[j] = langArray[nueId];
            }
        }
    }

}
