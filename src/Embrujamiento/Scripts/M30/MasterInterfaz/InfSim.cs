/*
 * Serializable records that pair a variable id with a main and a secondary value id; the default
 * constructor sets all three to -1. InfProp groups several of these under a proposition form
 * index, and InfPropTF adds whether that proposition is true.
 */
using System;

[Serializable]
public class InfSim
{
    public int idVar;
    public int idValorPpal;
    public int idValorSec;

    public InfSim() { idVar = -1; idValorPpal = -1; idValorSec = -1; }
    public InfSim(int idVar, int idValorPpal, int idValorSec) { this.idVar = idVar; this.idValorPpal = idValorPpal; this.idValorSec = idValorSec; }
    public InfSim(InfSim o) { idVar = o.idVar; idValorPpal = o.idValorPpal; idValorSec = o.idValorSec; }

    /// <summary>
    /// Drops idVar and keeps only the two value ids.
    /// </summary>
    public V2i ToV2i()
    {
        return new V2i(idValorPpal, idValorSec);
    }

    public bool IsEqual(InfSim o)
    {
        // Compares field by field; o must not be null.
        return idVar == o.idVar && idValorPpal == o.idValorPpal && idValorSec == o.idValorSec;
    }
}

public class InfProp
{
    public int      ixProp;     // forma de la proposicion (indice en RCxTipoProp)
    public InfSim[] isims;
}

public class InfPropTF
{
    public InfProp  iprop;
    public bool     esTrue;

    public InfPropTF(int ixProp, InfSim[] isims, bool esTrue)
    {
        // The isims array is stored by reference, so later changes to it show through here.
        iprop = new InfProp { ixProp = ixProp, isims = isims };
        this.esTrue = esTrue;
    }
}
