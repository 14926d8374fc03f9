using System;

using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Annotation of a symbol set for proposition ixProp. duplaVar is -1 until that variable is
/// deduced.
/// </summary>
[Serializable]
public class AnotatSymb
{
    public int		ixProp;
    public InfSim[] isims;
    public int      realTF;     // true ixl false del valor
    public int      cacTF;      // true ixl false calculado
    public int		anotacion;  // el numero de anotacion con el que se añadio el symbolo
    public int		duplaVar;   // si no es -1, se cumple que cvar[duplaVar] == isims[0].idValorSec && cvar[duplaVar] == isims[1].idValorSec
                                // ie, la variable duplaVar ya esta deducida
    public bool iVar0, iVar1, iVar2;

	public AnotatSymb() { ixProp = 0; isims = new InfSim[0]; realTF = 0; cacTF = 0; anotacion = 0; duplaVar = -1; iVar0 = false; iVar1 = false; iVar1 = false; }
    /// <summary>
    /// A null isims gives an empty array. Each element is rebuilt with new InfSim, so the array is
    /// never the caller's own.
    /// </summary>
    public AnotatSymb(int ixProp, InfSim[] isims)
    {
        this.ixProp = ixProp;
        int nisims = isims != null ? isims.Length : 0;
        this.isims = new InfSim[nisims];
        for (int i = 0; i < nisims; i++)
        {
            this.isims[i] = new InfSim(isims[i]);
        }
        realTF      = 0;
        cacTF       = 0;
        anotacion   = 0;
        duplaVar    = -1;
        iVar0       = false; iVar1 = false; iVar1 = false;
    }

    /// <summary>
    /// Copies isims the same way. cacTF always starts at 0, whatever realTF is passed.
    /// </summary>
    public AnotatSymb(int ixProp, InfSim[] isims, int realTF, int anotacion)
    {
        this.ixProp = ixProp;
        int nisims = isims != null ? isims.Length : 0;
        this.isims = new InfSim[nisims];
        for (int i = 0; i < nisims; i++)
        {
            this.isims[i] = new InfSim(isims[i]);
        }
        this.realTF         = realTF;
        this.cacTF          = 0;
        this.anotacion      = anotacion;
        this.duplaVar       = -1;
        iVar0               = false; iVar1 = false; iVar1 = false;
    }
}
