/*
 * Declares Ipos, an abstract MonoBehaviour base that positions things per scenario index.
 */
using UnityEngine;

abstract public class Ipos : MonoBehaviour 
{
    abstract public void RecalcScreenPos(int qEscenario);
    abstract public void SetScreenPos(int qEscenario);
    abstract public void SetNumEscenarios(int qEscenarios);
}
