/*
 * Starts loading build scene 1 in the background and, on every frame until this object is
 * destroyed, swings each rtImages element sideways on a sine wave. Each element starts a little
 * later than the one before it. The images, all hidden at start, are shown one by one as load
 * progress passes each tenth. The coroutine in Start has no exit, so it keeps running until the
 * scene change removes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class BeginScene : MonoBehaviour
{
    public RectTransform[] rtImages;
    public Image[] images;

    [Space(10)]
    public float maxDy = 200;
    public float frec = .5f;
    public float fase = .125f;
    AsyncOperation sceneAO;

    IEnumerator Start()
    {
        for (int i = 0; i < images.Length; i++)
            images[i].enabled = false;

        //loading
        sceneAO = SceneManager.LoadSceneAsync(1);

        // The Y position is read once from the first element and used for all of them, so every
        // element moves along the same row.
        float posY = rtImages[0].anchoredPosition.y;

        float ts = Time.realtimeSinceStartup;
        while (true)
        {
            float te = Time.realtimeSinceStartup - ts;

            int ll = rtImages.Length;
            for (int i = 0; i < ll; i++) 
            {
                // Each element lags the one before it by fase seconds, and the clamp holds later
                // elements at x=0 until their turn; e.g. fase .125, i=2, te=.1 gives tlocal -.15,
                // clamped to 0.
                float tlocal = te - i * fase;
                if (tlocal < 0)
                    tlocal = 0;
                // x = maxDy·sin(π·frec·t); with frec .5 a full swing takes 4 s, reaching +200 at 1
                // s and -200 at 3 s.
                float px = maxDy * Mathf.Sin(tlocal * Mathf.PI * frec);
                rtImages[i].anchoredPosition = new Vector2(px, posY);

                //porcentaje loading
                float fapPorc = sceneAO.progress; 
                // The thresholds add up, so at progress .45 images 0 to 3 are on; images are never
                // turned off again, and the array needs at least nine entries.
                if (fapPorc >= 0.1f)
                    images[0].enabled = true;
                if (fapPorc >= 0.2f)
                    images[1].enabled = true;
                if (fapPorc >= 0.3f)
                    images[2].enabled = true;
                if (fapPorc >= 0.4f)
                    images[3].enabled = true;
                if (fapPorc >= 0.5f)
                    images[4].enabled = true;
                if (fapPorc >= 0.6f)
                    images[5].enabled = true;
                if (fapPorc >= 0.7f)
                    images[6].enabled = true;
                if (fapPorc >= 0.8f)
                    images[7].enabled = true;
                if (fapPorc >= 0.9f)
                    images[8].enabled = true;
            }
            // Yields once per frame; realtimeSinceStartup keeps the motion independent of
            // Time.timeScale.
            yield return null;
        }
    }
}
