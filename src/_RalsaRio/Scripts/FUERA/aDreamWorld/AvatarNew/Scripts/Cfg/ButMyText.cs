/*
 * Holds a button label whose text is replaced through SetText.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButMyText : MonoBehaviour
{
    public Panel_ExportCfg panel;
    public Text btext;
    
    public void SetText(string qText)
    {
        btext.text = qText;
    }
    
    public void Click()
    {
    
    }
}
