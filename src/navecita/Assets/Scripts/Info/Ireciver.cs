/*
 * Declares Ireciver, an abstract MonoBehaviour that accepts any object through Receive.
 */
using UnityEngine;

abstract public class Ireciver : MonoBehaviour 
{
    abstract public void Receive(object arg);
}
