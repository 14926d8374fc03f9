/*
 * A yes/no confirmation pop-up that scales in and out and can be driven by d-pad input. Activar
 * tells pnlLista to route d-pad navigation here and then shows the pop-up. Show and Close restart
 * a shared scale coroutine, and ixBoton tracks which button the d-pad acts on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// pop-up de confirmacion si/no; avisa a su panel para que le pase la navegacion dpad
public class PopAutoForm : MonoBehaviour, IDpSource
{
    public naveCtrlr player;
    public Panel_ListCfg pnlLista;   // panel que abre el pop-up
    public Button btSi;
    public Button btNo;
    public float timeAnim = 0.3f;
    //
    private int ixBoton = 1;    // 0: si ; 1: no
    //
    public void Activar(bool on, string qSelectableName)
    {
        if(on)
        {
            // An empty name shows the pop-up without notifying the list panel.
            if(qSelectableName != string.Empty) pnlLista.ExternalFormActiv(qSelectableName, this);
            Show();
        }
        else
        {
            Close();
        }
    }
    //
    public void Show()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        // Each opening starts on No, so a Return with no navigation answers No.
        ixBoton = 1;
        StartCoroutine(DoScale(0f, 1f, false));
    }
    //
    public void Close()
    {
        // A coroutine can't start on an inactive object, so an already hidden pop-up is simply
        // deactivated.
        if(gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            StartCoroutine(DoScale(1f, 0f, true));
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    //
    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }
    //
    public void dpaNavigation()
    {
        int dp = player.DpaInput();
        if(dp == Dp.LF || dp == Dp.RI)
        {
            // Left and right both toggle between the buttons: 1 becomes 0 and 0 becomes 1.
            ixBoton = 1 - ixBoton;
            (ixBoton == 0 ? btSi : btNo).Select();
        }
        else if(dp == Dp.RET)
        {
            (ixBoton == 0 ? btSi : btNo).onClick.Invoke();
        }
        else if(dp == Dp.ESC)
        {
            // Escape answers No whichever button is highlighted.
            btNo.onClick.Invoke();
        }
    }
    //
    IEnumerator DoScale(float from, float to, bool desactivar)
    {
        float starttime = Time.time;
        while(Time.time - starttime < timeAnim)
        {
            // Linear scale; with timeAnim 0.3, the scale is 0.5 at 0.15 s, and the step after the
            // loop snaps to the target.
            float f = Mathf.Lerp(from, to, (Time.time - starttime) / timeAnim);
            transform.localScale = new Vector3(f, f, 1f);
            yield return new WaitForSeconds(0f);
        }
        transform.localScale = new Vector3(to, to, 1f);
        if(desactivar) gameObject.SetActive(false);
    }
}
