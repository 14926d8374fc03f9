/*
 * Declares IpopUp, an abstract MonoBehaviour base that requires a Close method.
 */
using UnityEngine;

abstract public class IpopUp : MonoBehaviour
{
    abstract public void Close();
}
