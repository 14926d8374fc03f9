/*
 * Declares the abstract MonoBehaviour base ISas. Subclasses must provide initialization, starting
 * and stopping an animation, setting a strength (absolute or multiplied), a sort order and two
 * sprite indices, and combined configuration calls that also cover child sprites.
 */
using UnityEngine;

abstract public class ISas : MonoBehaviour
{
    abstract public void Inic();
    abstract public void ReInic();
    abstract public void StartAnim();
    abstract public void StopAnim(bool inmmed = false);
    abstract public void SetStrength(float toStrength);
    abstract public void SetMultiplyStrength(float multiplyStrength);
    abstract public void SetOrder(int toSortOrder);
    abstract public void SetMStrengthAndOrder(float multiplyStrength, int toSortOrder);
    abstract public void SetSprites(int sp1, int sp2);
    abstract public void SetCfg(int sp1, int sp2, float multiplyStrength, int toSortOrder);
    abstract public void SetCfgAndChilds(int sp1, int sp2, int sp11, int sp12, int sp21, int sp22, float multiplyStrength, int toSortOrder);


}
