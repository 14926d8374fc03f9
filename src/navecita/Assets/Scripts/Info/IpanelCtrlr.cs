using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Contract only; its language members repeat Ilang's, but it does not derive from Ilang, so panels
/// are not Ilang instances.
/// </summary>
abstract public class IpanelCtrlr : MonoBehaviour
{
    abstract public void Inic();
    /// <summary>
    /// esCambioOrientac is optional and false when omitted.
    /// </summary>
    abstract public void RecalcScreenPos(float screenWidth, bool esCambioOrientac = false);
    abstract public void Clean();
    abstract public void CleanMenuPanels();


    abstract public bool GetPanelCpit();

    abstract public bool GetPanelAppMenu();

    abstract public bool GetPanelHorAllowModoExp();

    /// <summary>
    /// The mode setters and the switch return a bool, unlike SetPagActual, which returns nothing.
    /// </summary>
    abstract public bool SetPanelHorModoExp(bool onoff);
    abstract public bool SwitchPanelHorModoExp();
    abstract public bool GetPanelHorModoExp();

    abstract public int GetNumPags();
    abstract public int GetPagActual();
    abstract public void SetPagActual(int qPag);
    abstract public void Ready();
    abstract public void End();

    abstract public void SetLang();               // sets language data in object
    abstract public void CollectLang(List<string> collectLangArray);     // generates a list of unique lang code
    abstract public void ResetIndexLang(List<string> collectLangArray);  // resets the index-list of the lang param, used to speed-up the gfx generation 
    abstract public void CollectUiTexts();     // generates a list of unique uiElements used for langs
    abstract public void SetUiTextIndexLang(List<string> langArray);  // sets the index-list of the lang param, used to speed-up the gfx generation 
    abstract public void SetTouchZoom(int qPag, float qZoom, Vector2 posTouch1, Vector2 posTouch2);
    

    abstract public void ResetDp();
    abstract public void EnterDpa(int enterNav);
}
