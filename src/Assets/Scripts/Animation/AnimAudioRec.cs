/*
 * Scales a RectTransform in step with an AudioSource using a table in which rtimes holds slot
 * start times and rspectrum the factor for each slot. The recording entry points (context menu or
 * PlayRec) check the source and target, cache the slot count in rslots and start DoAnimRecording.
 * Each frame, that coroutine finds the slot holding the current playback time, shifts it by
 * desfaseAnimAudio, clamps it and rescales the target from its starting scale. animPlaying keeps a
 * second coroutine from starting while one runs. GetAnimValue and GetAnimValueFromSource do the
 * same lookup for callers that animate on their own, and AnimCtrlr.LeeSpectrum can fill the table
 * from a text file.
 */
using System.Collections;
using UnityEngine;

public class AnimAudioRec : MonoBehaviour
{
    public AudioSource audiosource;
    public RectTransform animTarget;

    //Utilizo estas floats para almacenar los datos de la animación
    public float[] rtimes;
    /// <summary>
    /// Indexed by the same slot as rtimes, so it needs at least as many entries as rtimes.
    /// </summary>
    public float[] rspectrum;
    /// <summary>
    /// Added to the found slot index before clamping; for example, 2 shows the value two slots
    /// ahead of the audio.
    /// </summary>
    public int desfaseAnimAudio = 0;

    public bool animPlaying = false;
    public string nameOnDisk = "spectrum";

    /// <summary>
    /// Copy of rtimes.Length taken when a recording starts; the coroutine bounds its search with
    /// this count rather than the live array length.
    /// </summary>
    int rslots;



	[ContextMenu("Start Anim Rec")]
	public void StartAnimtRecording()
	{
		// Restarts the clip from the beginning, whereas AnimtRecording follows whatever position
		// the source is already at.
		audiosource.time = 0;
		audiosource.Play();

		float audDur = audiosource.clip.length;
		rslots = rtimes.Length;

		if (animTarget == null)
			return;

		// animPlaying stays true while the coroutine runs, so a repeated call during playback does
		// not start a second one.
		if (!animPlaying)
			StartCoroutine(DoAnimRecording(animTarget));
	}


	[ContextMenu("Anim Rec")]
	public void AnimtRecording()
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

		rslots = rtimes.Length;

		if (!animPlaying)
			StartCoroutine(DoAnimRecording(animTarget));
    }

	[ContextMenu("Stop Anim")]
    public void StopAnim()
    {
        // Stopping the coroutine keeps it from clearing animPlaying itself, so the flag is reset
        // here; the target keeps the last scale it was given.
        StopAllCoroutines();
        animPlaying = false;
    }

    public void PlayRec(AudioSource audioSource)
    {
        audiosource = audioSource;
        AnimtRecording();
    }

    public void PlayRec(AudioSource audioSource, RectTransform rt)
    {
        animTarget = rt;
        audiosource = audioSource;
        AnimtRecording();
    }


    public float GetAnimValueFromSource(AudioSource audioSource)
    {
        if (audioSource == null)
            return 0;
        if (audioSource.clip == null)
            return 0;
        float audDur = audioSource.clip.length;
        if (audDur == 0)
            return 0;

        int ll = rtimes.Length;
        float ctime = audioSource.time;
        int ixSlot = -1;
        // Linear search for the i with rtimes[i] <= time < rtimes[i+1]; a time before the first
        // entry, or at or after the last one, leaves ixSlot at -1.
        for (int i = 0; i < (ll - 1); i++)
        {
            if ((ctime >= rtimes[i]) && (ctime < rtimes[i + 1]))
            {
                ixSlot = i;
                break;
            }
        }
        // With no match and desfaseAnimAudio 0, -1 clamps to slot 0. With rtimes {0, 0.5, 1.0},
        // time 0.7 gives slot 1; desfase 1 gives 2; desfase 2 gives 3, clamped to 2.
        ixSlot += desfaseAnimAudio;
        if (ixSlot < 0) ixSlot = 0;
        if (ixSlot >= ll) ixSlot = ll - 1;

        return rspectrum[ixSlot];
    }

    public float GetAnimValue(float cTime)
    {
        int ll = rtimes.Length;
        int ixSlot =-1;
        for (int i =0; i < (ll-1); i++)
        {
            if ((cTime >= rtimes[i]) && (cTime < rtimes[i + 1]))
            {
                ixSlot = i;
                break;
            }
        }
        ixSlot += desfaseAnimAudio;
        if (ixSlot < 0) ixSlot = 0;
        if (ixSlot >= ll) ixSlot = ll - 1;

        return rspectrum[ixSlot];
    }


    IEnumerator DoAnimRecording(RectTransform rt)
    {

        animPlaying = true;
        float rdur = audiosource.clip.length;
        float ctime = audiosource.time;
      
        // Every scale is computed from this starting scale rather than the previous frame's, so
        // factors do not compound.
        Vector3 rtsOrig = rt.localScale;
        int lastSlot = -1;
        int ixSlot = -1;

        while (ctime < rdur)
        {
            float prevTime = ctime;
            ctime = audiosource.time;
            // Time going backwards while the source is no longer playing means playback stopped
            // and rewound, which ends the loop early.
            if (ctime < prevTime && !audiosource.isPlaying)
                break;
            ixSlot = -1;
            for (int i = 0; i < (rslots - 1); i++)
            {
                if ((ctime >= rtimes[i]) && (ctime < rtimes[i + 1]))
                {
                    ixSlot = i;
                    break;
                }
            }

            ixSlot += desfaseAnimAudio;
            if (ixSlot < 0) ixSlot = 0;
            if (ixSlot >= rslots) ixSlot = rslots - 1;

            if (ixSlot != lastSlot)
            {
                lastSlot = ixSlot;
                Vector3 rts = rtsOrig;
                rts.x *= rspectrum[ixSlot];
                // y copies the scaled x, so both axes take the factor while z keeps its original
                // value.
                rts.y = rts.x;
                rt.localScale = rts;
            }

            // A zero-second wait resumes the loop on a later frame.
            yield return new WaitForSeconds(0f);
        }

        animPlaying = false;

    }






    [ContextMenu("Load Spectrum from Disk")]
    public void edLoadCircuitsFromDisk()
    {
        LoadSpectrumFromDisk();
    }


    public void LoadSpectrumFromDisk(string fromFile = "")
    {
        // An empty argument selects the default file, nameOnDisk plus .txt under
        // Application.dataPath.
        AnimCtrlr.LeeSpectrum(fromFile == "" ? Application.dataPath + "/" + nameOnDisk + ".txt" : fromFile, ref rtimes, ref rspectrum);
    }

}
