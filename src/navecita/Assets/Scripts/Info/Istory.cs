using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Has the same language hooks as Ilang plus SetLangUsingCorut, but does not derive from Ilang.
/// </summary>
abstract public class Istory : MonoBehaviour
{
    abstract public void Inic();
    abstract public void Ready();
    abstract public void RecalcScreenPos();
    abstract public void SetIposes(int qEscenario);
    abstract public void GetIposes(int qEscenario);
    abstract public void Clean();
    abstract public void End();
    abstract public void StartShow(bool restart = false);
    /// <summary>
    /// inmed is optional and false when omitted; the member name is spelled StoptShow.
    /// </summary>
    abstract public void StoptShow(bool inmed = false);

    abstract public int GetNumPags();
    abstract public int GetPagActual();
    abstract public float GetTimePagActual();
    abstract public float GetDuracion();
    abstract public float GetDuracionPag(int qPag);
    /// <summary>
    /// innmed and startAt are optional; when omitted they are false and 0 seconds.
    /// </summary>
    abstract public void SetPagActual(int qPag, bool innmed = false, float startAt = 0f);

    abstract public void SetLang();
    abstract public void SetLangUsingCorut();
    abstract public void CollectLang(List<string> collectLangArray);     // generates a list of unique lang code
    abstract public void ResetIndexLang(List<string> collectLangArray);  // resets the index-list of the lang param, used to speed-up the gfx generation 
    abstract public void SetUiTextIndexLang(List<string> langArray);  // sets the index-list of the lang param, used to speed-up the gfx generation 
    abstract public void CollectUiTexts();     // generates a list of unique uiElements used for langs

    abstract public void SetTouchZoom(int qPag, float qZoom, Vector2 posTouch1, Vector2 posTouch2);

}
