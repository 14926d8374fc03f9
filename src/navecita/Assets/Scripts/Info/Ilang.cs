using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract language hooks with no behaviour here; the members that take a list work on a list
/// owned by the caller.
/// </summary>
abstract public class Ilang : MonoBehaviour 
{
    abstract public void SetLang();               // sets language data in object
    abstract public void CollectLang(List<string> collectLangArray);     // generates a list of unique lang code
    abstract public void ResetIndexLang(List<string> collectLangArray);  // resets the index-list of the lang param, used to speed-up the gfx generation 
    abstract public void CollectUiTexts();     // generates a list of unique uiElements used for langs
    abstract public void SetUiTextIndexLang(List<string> langArray);  // sets the index-list of the lang param, used to speed-up the gfx generation 
 }
