/*
 * Whenever this object is enabled, turns raycast targeting back on for imToEnable, if it is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoEnableRaycast : MonoBehaviour
{
    public Image imToEnable;

    void OnEnable()
    {
        if (imToEnable != null)
            imToEnable.raycastTarget = true;
    }
}
