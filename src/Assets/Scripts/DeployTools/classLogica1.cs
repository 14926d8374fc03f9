using System;

/// <summary>
/// Record of a deduction with two operands, as in the comment on deducida. Each TipoPista field
/// pairs with the Boolean that follows it.
/// </summary>
[System.Serializable]
public class Rlog
{
    public Kbool deducida;   // Sale de ej: R(5) = R(2) - R(3) o sale de R(5) = R(1) + R(10) o sale de R(3) Y R(8)
    public Boolean antecesor;  // Si es true es que el resultado de la operación es R(5) y en el segundo caso es R(3) o R(... sea el caso
    public TipoPista tp1;
    public Boolean vtf1;
    public TipoPista tp2;
    public Boolean vtf2;

    public Rlog()
    {
        this.deducida  = Kbool.cierto;
        this.antecesor = true;
        this.tp1      = TipoPista.Y;
        this.vtf1      = true;
        this.tp2      = TipoPista.Xor;
        this.vtf2      = false;
    }

    public Rlog(Kbool deducida, Boolean antecesor, TipoPista tp1, Boolean vtf1, TipoPista tp2, Boolean vtf2)
    {
        this.deducida = deducida;
        this.antecesor = antecesor;
        this.tp1       = tp1;
        this.vtf1       = vtf1;
        this.tp2       = tp2;
        this.vtf2       = vtf2;
    }
};

/// <summary>
/// Single-operand counterpart of Rlog, with one TipoPista and its Boolean.
/// </summary>
[System.Serializable]
public class Slog
{
    public Kbool deducida;   // Sale de ej: R(5) = R(2)
    public Boolean antecesor;  // Si es true es que el resultado de la operación es R(5) y en el segundo caso es R(2) o R(... sea el caso
    public TipoPista tp;
    public Boolean vtf;

    public Slog()
    {
        this.deducida = Kbool.cierto;
        this.antecesor = true;
        this.tp = TipoPista.Y;
        this.vtf      = true;
    }

    public Slog(Kbool deducida, Boolean antecesor, TipoPista tp, Boolean vtf)
    {
        this.deducida = deducida;
        this.antecesor = antecesor;
        this.tp = tp;
        this.vtf = vtf;
    }
};
