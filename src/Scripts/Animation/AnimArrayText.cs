/*
 * Holds an array of ArrayStrings and stops all of its coroutines when disabled; its other methods
 * are empty.
 */
using UnityEngine;




public class AnimArrayText : MonoBehaviour
{
    public ArrayStrings[] aStrings;
    

    void OnEnable()
    {
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetLang()
    {
    }

    public void StartAnim()
    {
	}

}
