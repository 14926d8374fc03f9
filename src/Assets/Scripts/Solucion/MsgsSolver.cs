/*
 * A pop-up that shows one message from a fixed set of solver messages, scaling it in and out with
 * a sound. The message index picks its text from msgs, which SetLang refreshes from the
 * dictionary. ReCalcScreenPos fits the frame to the app area on each opening.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// pop-up con los mensajes del solver
public class MsgsSolver : MonoBehaviour
{
    public naveCtrlr player;
    public RectTransform rtPanel;       // marco del mensaje
    public RectTransform rtPanelApp;    // area de la app
    public float maxPanelWidth = 700;
    public float panelMargins = 4;
    public float timeAnim = 0.3f;
    public Text txMsg;

    [Space(10)]
    public string[] msgs;               // un texto por mensaje
    /// <summary>
    /// Read in parallel with msgs, so it must be at least as long.
    /// </summary>
    public int[] msgsIds;               // su indice en el diccionario (-1: no se traduce)
    /// <summary>
    /// Not reset on closing, so SetLang still refreshes the text of the last message shown.
    /// </summary>
    public int msgActual = -1;

    public void Activar(bool on, int qMsg)
    {
        // Stopping first lets a new opening cancel a closing animation that would otherwise
        // deactivate the object when it ends.
        StopAllCoroutines();
        if (on)
        {
            msgActual = qMsg;
            txMsg.text = msgs[qMsg];
            gameObject.SetActive(true);
            ReCalcScreenPos();
            StartCoroutine(DoScale(0f, 1f, false));
            player.PlayAudioHud(player.popupOn);
        }
        else if (gameObject.activeInHierarchy)
        {
            StartCoroutine(DoScale(1f, 0f, true));
            player.PlayAudioHud(player.popupOff);
        }
    }

    public void Close()
    {
        Activar(false, msgActual);
    }

    public void ReCalcScreenPos()
    {
        // The width is capped and centred: in an app 1000 wide, pnlW = 700 - 4 = 696 and offX =
        // 152; in one 500 wide, pnlW = 496 and offX = 2. Top and bottom keep panelMargins.
        float marcoW = rtPanelApp.rect.width;
        float pnlW = Mathf.Min(marcoW, maxPanelWidth) - panelMargins;
        float offX = (marcoW - pnlW) * 0.5f;
        rtPanel.offsetMin = new Vector2(offX, panelMargins);
        rtPanel.offsetMax = new Vector2(-offX, -panelMargins);
    }

    public void SetLang()
    {
        for (int i = 0; i < msgs.Length; i++)
        {
            // An id below 0 leaves its text untouched.
            if (msgsIds[i] >= 0) msgs[i] = player.dicc1[msgsIds[i]];
        }
        if (msgActual >= 0) txMsg.text = msgs[msgActual];
    }

    IEnumerator DoScale(float from, float to, bool desactivar)
    {
        float starttime = Time.time;
        while (Time.time - starttime < timeAnim)
        {
            float f = Mathf.Lerp(from, to, (Time.time - starttime) / timeAnim);
            transform.localScale = new Vector3(f, f, 1f);
            yield return new WaitForSeconds(0f);
        }
        transform.localScale = new Vector3(to, to, 1f);
        if (desactivar) gameObject.SetActive(false);
    }
}
