/*
 * Holds a button label whose text is replaced through SetText.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButListImport : MonoBehaviour
{
    public Panel_ImportCfg panel;
    public Text btext;

    public void SetText(string qText)
    {
        btext.text = qText;
    }
    
    public void Click()
    {
    
    }
}
