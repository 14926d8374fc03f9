/*
 * Drives UI animation from a time/value table like AnimAudioRec, but takes the table and offset as
 * parameters so it can scale one RectTransform or a whole array. LeeSpectrum reads the table from
 * a text file and is shared with AnimAudioRec. The test entry points check the audio source, stop
 * running coroutines and start the per-frame scaling coroutines. The array variant also fades a
 * set of Images through Fade. The coroutines use the ref-slot overload of GetAnimValue, which
 * resumes its search from the slot found on the previous frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AnimCtrlr : MonoBehaviour {
	public AudioSource audiosource;
	public float[] rtimes;
	public float[] rspectrum;
	public int desfaseAnimAudio = 0;
	public RectTransform animTarget;
	public RectTransform[] animArrayTarget;

	[Space(20)]
	public Image[] fadeImgs;
	public AnimationCurve fadeCurve;
	public Color fadeFrom;
	public Color fadeTo;

	public string nameOnDisk = "spectrum";

	[Space(20)]
	public int desfaseArrayAudio1 = 1;
	/// <summary>
	/// Step in slots between consecutive array elements: element i reads the current slot plus i
	/// times this value, so with -1, element 3 shows the value three slots earlier.
	/// </summary>
	public int desfaseArrayAudioResto = -1;
	public float fadeTime = 1f;



	public float GetAnimValueFromSource(AudioSource audioSource, float[] times, float[] values, int desfase)
	{
		if (audioSource == null)
			return 0;
		if (audioSource.clip == null)
			return 0;
		float audDur = audioSource.clip.length;
		if (audDur == 0)
			return 0;

		int ll = times.Length;
		float ctime = audioSource.time;
		int ixSlot = -1;
		for (int i = 0; i < (ll - 1); i++)
		{
			if ((ctime >= times[i]) && (ctime < times[i + 1]))
			{
				ixSlot = i;
				break;
			}
		}
		ixSlot += desfase;
		if (ixSlot < 0) ixSlot = 0;
		if (ixSlot >= ll) ixSlot = ll - 1;

		return values[ixSlot];
	}

	public float GetAnimValue(float cTime, float[] times, float[] values, int desfase)
	{
		int ll = times.Length;
		int ixSlot = -1;
		for (int i = 0; i < (ll - 1); i++)
		{
			if ((cTime >= times[i]) && (cTime < times[i + 1]))
			{
				ixSlot = i;
				break;
			}
		}
		ixSlot += desfase;
		if (ixSlot < 0) ixSlot = 0;
		if (ixSlot >= ll) ixSlot = ll - 1;

		return values[ixSlot];
	}

    /// <summary>
    /// The forward search starts at lastSlot, the slot found on the previous call, so advancing
    /// playback needs few comparisons. With wrap, a miss is retried on slots 0 to lastSlot-2, which
    /// covers a rewind. Without wrap, a time earlier than lastSlot's slot finds nothing and falls
    /// back to slot 0.
    /// </summary>
    public float GetAnimValue(float cTime, float[] times, float[] values, int desfase,ref int lastSlot, bool wrap=false)
    {
        int ll = times.Length;
        // A negative slot starts the search at 0; a slot past the end returns the last value at
        // once, unless wrap restarts it at 0.
        if (lastSlot < 0) { lastSlot = 0; }
        else if (lastSlot >= ll) {
            if (wrap) { lastSlot = 0; } else { lastSlot = ll - 1; return values[lastSlot]; }
        }

        int ixSlot = -1;
        for (int i = lastSlot; i < (ll - 1); i++)
        {
            if ((cTime >= times[i]) && (cTime < times[i + 1]))
            {
                ixSlot = i;
                break;
            }
        }
        if ((ixSlot <0)&&wrap)
        {
            for (int i = 0; i < (lastSlot-1); i++)
            {
                if ((cTime >= times[i]) && (cTime < times[i + 1]))
                {
                    ixSlot = i;
                    break;
                }
            }
        }
    

       if (ixSlot < 0) ixSlot = 0;
        if (ixSlot >= ll) ixSlot = ll - 1;

        // lastSlot keeps the unshifted slot, so the offset below changes only which value is
        // returned, not where the next search begins.
        lastSlot = ixSlot;

        // For example, found slot 4 with desfase -2 returns values[2]; desfase 10 on a 6-entry
        // table clamps to values[5].
        int sslot = ixSlot + desfase;
        if (sslot < 0) sslot = 0;
        if (sslot >= ll) sslot= ll - 1;

        return values[sslot];
    }





    [ContextMenu("Load Spectrum from Disk")]
	public void edLoadCircuitsFromDisk()
	{
		LoadSpectrumFromDisk();
	}

	public void LoadSpectrumFromDisk(string fromFile = "")
	{
		LeeSpectrum(fromFile == "" ? Application.dataPath + "/" + nameOnDisk + ".txt" : fromFile, ref rtimes, ref rspectrum);
	}

	// el espectro en disco: una línea por muestra, "tiempo valor"
	public static void LeeSpectrum(string fname, ref float[] times, ref float[] values)
	{
		// A missing file only logs and returns, leaving both arrays as they were.
		if (!System.IO.File.Exists(fname))
		{
			Debug.Log("LoadSpectrumFromDisk >> File not found: " + fname);
			return;
		}
		List<float> t = new List<float>();
		List<float> v = new List<float>();
		foreach (string linea in System.IO.File.ReadAllLines(fname))
		{
			// Fields may be separated by spaces, tabs or semicolons; lines with fewer than two
			// fields, such as blank ones, are skipped, and extra fields are ignored.
			string[] s = linea.Split(new char[] { ' ', '\t', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (s.Length < 2)
				continue;
			// Parsed with the invariant culture, so decimals must use a dot whatever the system
			// locale; a malformed number makes float.Parse throw before either array is replaced.
			t.Add(float.Parse(s[0], System.Globalization.CultureInfo.InvariantCulture));
			v.Add(float.Parse(s[1], System.Globalization.CultureInfo.InvariantCulture));
		}
		// Both arrays are replaced together, so after a successful load they have equal length.
		times = t.ToArray();
		values = v.ToArray();
		Debug.Log("LoadSpectrumFromDisk >> " + values.Length + " valores de: " + fname);
	}

	[ContextMenu("Test Anim Rec")]
	public void TestAnimRecording()
	{
		if (audiosource == null)
			return;
		if (audiosource.clip == null)
			return;
		if (animTarget == null)
			return;
		float audDur = audiosource.clip.length;
		if (audDur == 0)
			return;

		// Stopping first keeps an earlier scaling or fade coroutine from writing to the same
		// targets.
		StopAllCoroutines();
		StartCoroutine(DoAnimRecording(animTarget,audiosource, rtimes,rspectrum,desfaseAnimAudio));

	}




	[ContextMenu("Test Array Anim Rec")]
	public void TestArrayAnimRecording()
	{
		if (audiosource == null)
			return;
		if (audiosource.clip == null)
			return;
		if (animTarget == null)
			return;
		float audDur = audiosource.clip.length;
		if (audDur == 0)
			return;

		StopAllCoroutines();
		int l = animArrayTarget.Length;
		for (int j = 0; j < l; j++)
		{
			// Scales are reset to 1 first because the coroutine takes the current scale as the
			// base it multiplies.
			animArrayTarget[j].localScale = new Vector3(1, 1, 1);
		}
		StartCoroutine(DoAnimRecordingArr(animArrayTarget, audiosource, rtimes, rspectrum, desfaseArrayAudio1, desfaseArrayAudioResto));
		StartCoroutine(Fade(fadeImgs, fadeTime, fadeCurve, fadeFrom, fadeTo));
	}



	[ContextMenu("Stop Anim")]
	public void StopAnim()
	{
		StopAllCoroutines();
	}


	[ContextMenu("Fade Stop Anim")]
	public void FadeStopAnim()
	{
		StartCoroutine(DoFadeStopAnim());
	}

	IEnumerator DoFadeStopAnim()
	{
		// Waits for the reverse fade, from fadeTo back to fadeFrom, before stopping every
		// coroutine, including the scaling ones.
		yield return StartCoroutine(Fade(fadeImgs, fadeTime, fadeCurve,fadeTo, fadeFrom));
		StopAllCoroutines();
	}


	IEnumerator DoAnimRecording(RectTransform rt, AudioSource au, float[] times, float[] values, int desfase)
	{

		float rdur = au.clip.length;
		float clipTime = au.time;

		Vector3 rtsOrig = rt.localScale;
		int lastSlot = -1;
		int ixSlot = -1;

		while (clipTime < rdur)
		{
			// Compares against the previous frame's time before updating clipTime, so a backwards
			// jump with the source stopped ends the loop.
			if (au.time < clipTime && !au.isPlaying) break;
			clipTime = au.time;

            // ixSlot is updated by ref to the newly found slot; that value seeds the next search
            // and is compared with lastSlot to skip frames whose slot has not changed.
            float value = GetAnimValue(clipTime, times, values, desfase,ref ixSlot);

			if (ixSlot != lastSlot)
			{
				lastSlot = ixSlot;
				Vector3 rts = rtsOrig;
				rts.x *= value;
				rts.y = rts.x;
				rt.localScale = rts;
			}

			yield return new WaitForSeconds(0f);
		}
	}



	IEnumerator DoAnimRecordingArr(RectTransform[] rt, AudioSource au, float[] times, float[] values, int desfase, int desfaseGrupo)
	{

		float rdur = au.clip.length;
		float clipTime = au.time;
		int ll = rt.Length;
		int rr = values.Length;
		Vector3[] rtsOrig = new Vector3[ll];
		for (int k = 0; k < ll; k++)
		{
			rtsOrig[k] = rt[k].localScale;
		}

		int lastSlot = -1;
		int ixSlot = -1;

		while (clipTime < rdur)
		{
			if (au.time < clipTime && !au.isPlaying) break;
			clipTime = au.time;

			// Only the slot update is used here; each element reads its own value from that slot
			// below.
			GetAnimValue(clipTime, times, values, desfase, ref ixSlot);

			if (ixSlot != lastSlot)
			{
				lastSlot = ixSlot;

				for (int i = 0; i < ll; i++)
				{
					// For example, slot 5 with step -1 over 4 elements reads slots 5, 4, 3, 2,
					// each clamped into the values range.
					int ix = lastSlot + (i * desfaseGrupo);
					if (ix < 0) ix = 0;
					if (ix >= rr) ix = rr - 1;
					Vector3 rts = rtsOrig[i];
					rts.x *= values[ix];
					rts.y = rts.x;
					rt[i].localScale = rts;
				}
			}

			yield return new WaitForSeconds(0f);
		}
	}



	IEnumerator Fade(Image[] img,float timeAnim,
							AnimationCurve ac,
							Color from,
							Color to)
	{
		float duration = timeAnim;
		int li = img.Length;
		// Elapsed time is measured in real time, unaffected by Time.timeScale.
		float starttime = Time.realtimeSinceStartup;
		while (true)
		{
			
			float ctime = (Time.realtimeSinceStartup - starttime);

			if (ctime > duration)
				break;

			// t runs from 0 to 1 over the duration and goes through the curve, so the curve sets
			// the easing; with fadeTime 1, at 0.25 s the curve is evaluated at 0.25.
			float t = ctime / duration;

			for (int i = 0; i < li; i++)
			{
				img[i].color = Color.Lerp(from, to, ac.Evaluate(t));
			}
			yield return new WaitForSeconds(0f);

		}

		// The loop exits before t reaches 1, so the final color is set explicitly.
		for (int i = 0; i < li; i++)
		{
			img[i].color = to;
		}

	}


	}
