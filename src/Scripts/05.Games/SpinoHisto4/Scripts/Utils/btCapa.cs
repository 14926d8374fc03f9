/*
 * On click, calls pnlCtrlr.ActivaCapa with ixCapa, then ExternalSelectButCapa with ixButDpa.
 */
using UnityEngine;

public class btCapa : MonoBehaviour
{
    public int ixCapa;
    public int ixButDpa;
    public UnityEngine.UI.Image imFondo;
    public Panel_NewAvatar pnlCtrlr;

    public void OnClick()
    {
        pnlCtrlr.ActivaCapa(ixCapa);
        pnlCtrlr.ExternalSelectButCapa(ixButDpa);
    }
}
