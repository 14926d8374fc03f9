using System;
using UnityEngine;

/// <summary>
/// Clue built over propositions pProps. nProps is kept equal to pProps.Length, and pistaSymbsIx
/// gets one zeroed slot per proposition.
/// </summary>
[Serializable]
public class Pista
{
    public TipoPista		tipoPista;          // Puede ser X (xduplas), Y (xduplas) o L (symbolos directos de fila o columna)
    public TipoPista		tipoPistaImpl1;     // tipoPista es L: Puede ser X o Y
    public TipoPista		tipoPistaImpl2;     // tipoPista es L: Puede ser X o Y
    public int				ixStartPistasImpl;  // en start de pistas deducidas, hay que saber cual son las pistaInic iniciales
    public int[]			pProps;   
    public int				nProps;             // en teoria no hace falta, el tammano de pProps define nprops, pero por compatibilidad con versiones anteriores lo uso
    public bool				esTrue;
    public ArrayInfSim[]	isimbolos;          // es el array que contiene los symbolos con los que se ha hecho la pista
    public int[]			pistaSymbsIx;       // guarda el indice del symbolo dentro del array de symbolos de la props_i_(i,j), porque hay props con distintos symbolos
                                                // (pe: db_(p_a_a + p_d_d =/!= 7)) que tienen distinto numero de elementos en los array de symbolos

    public Pista(TipoPista tipoPista, int[] pProps, bool esTrue, ArrayInfSim[] isimbolos)
    {
        // omite la param de indice de las pistas que quedan, la añado despues
        this.tipoPista        = tipoPista;
        // Both implied types default to Y, and ixStartPistasImpl defaults to 0, until they are set
        // later.
        tipoPistaImpl1        = TipoPista.Y;
        tipoPistaImpl2        = TipoPista.Y;
        ixStartPistasImpl     = 0;
        this.pProps           = pProps;
        // A null pProps gives nProps 0 and an empty pistaSymbsIx.
        this.nProps           = pProps != null ? pProps.Length : 0;
        this.esTrue           = esTrue;
        // isimbolos and pProps are kept by reference.
        this.isimbolos        = isimbolos;
        this.pistaSymbsIx     = new int[nProps];
    }

    public Pista(TipoPista tipoPista, TipoPista tipoPistaImpl1, TipoPista tipoPistaImpl2, int ixStartPistasImpl, int [] pProps, bool esTrue, ArrayInfSim[] isimbolos)
    {
        // omite la param de indice de las pistas que quedan, la añado despues
        this.tipoPista       = tipoPista;
        this.tipoPistaImpl1  = tipoPistaImpl1;
        this.tipoPistaImpl2  = tipoPistaImpl2;
        this.ixStartPistasImpl = ixStartPistasImpl;
        this.pProps           = pProps;
        // pProps must be non-null here, because a null throws, unlike in the other constructor.
        this.nProps           = pProps.Length;
        this.esTrue           = esTrue;
        this.isimbolos        = isimbolos;
        this.pistaSymbsIx     = new int[nProps];
    }
}
