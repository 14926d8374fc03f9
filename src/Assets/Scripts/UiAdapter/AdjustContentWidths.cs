/*
 * Lays out the panels under the first grandchild (the content) side by side, each a fixed fraction
 * of a given screen width. Inic, run from the context menu, must fill tcontent, paneles and
 * numChildPanels before AdjustPanelsWidth is called.
 */
using UnityEngine;

public class AdjustContentWidths : MonoBehaviour
{
    public Transform[] paneles ;
    public int numChildPanels;
    
    [Space(10)]
    public Transform tcontent;
    public float panelRateOfScreen = 0.5f;

    [ContextMenu("Inic Adjust Content Widths")]
    void Inic()
    {
        if (transform.childCount < 1) return;
        if (transform.GetChild(0).childCount < 1) return;//Content child

        tcontent = transform.GetChild(0).GetChild(0);//Content
        numChildPanels = tcontent.childCount;

        if (numChildPanels <= 0) return;

        paneles = new Transform[numChildPanels];
        for (int i = 0; i < numChildPanels; i++)
        {
            paneles[i] = tcontent.GetChild(i);
        }
    }

    void Awake ()
    {
    }
	
	public void AdjustPanelsWidth(float screenWidth) {
        for (int i = 0; i < numChildPanels; i++)
        {
            float oldSizeDeltaY =    paneles[i].GetComponent<RectTransform>().sizeDelta.y;
            float oldAnchoredPos =   paneles[i].GetComponent<RectTransform>().anchoredPosition.y;

            // Each panel gets width screenWidth times panelRateOfScreen and sits at i times that
            // width, keeping its height and y; 1080 at 0.5 gives 540-wide panels at x 0, 540,
            // 1080.
            paneles[i].GetComponent<RectTransform>().sizeDelta = new Vector2(screenWidth* panelRateOfScreen, oldSizeDeltaY);
            paneles[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(i * screenWidth * panelRateOfScreen, oldAnchoredPos);
        }

        // The content's new height comes from this object's own RectTransform height, not from the
        // content's previous height.
        float oldSizeDelta = GetComponent<RectTransform>().sizeDelta.y;
        tcontent.GetComponent<RectTransform>().sizeDelta = new Vector2(screenWidth* panelRateOfScreen * numChildPanels, oldSizeDelta);//Content


    }
}
