using System;

/// <summary>
/// Serializable so Unity stores the four neighbour indices with their owner.
/// </summary>
[Serializable]
public class SelMovTo
{
    // indice del selectable vecino en cada direccion (-1: salir)
    public int up;
    public int dn;
    public int lf;
    public int ri;
}
