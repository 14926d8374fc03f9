/*
 * Serializable wrapper around an array of CfgUsersCtos that starts empty. Clone copies the array
 * itself, but both arrays share the same CfgUsersCtos elements.
 */
using UnityEngine;

[System.Serializable]
public class ArrayCfgUsersCtos
{
    public CfgUsersCtos[] arrayCfgUsersCtos;
     
    public ArrayCfgUsersCtos()
    {
        arrayCfgUsersCtos = new CfgUsersCtos[0];
    }
    public ArrayCfgUsersCtos(CfgUsersCtos[] arrayCfgUsersCtos)
    {
        this.arrayCfgUsersCtos = arrayCfgUsersCtos;
    }
    public ArrayCfgUsersCtos Clone()
    {
        return new ArrayCfgUsersCtos(arrayCfgUsersCtos == null ? null : (CfgUsersCtos[])arrayCfgUsersCtos.Clone());
    }
}
