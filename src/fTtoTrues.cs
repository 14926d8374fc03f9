/*
 * Three serializable settings holders with the same six int fields and the same two constructors.
 * They differ only in their defaults: fTtoTrues uses imin 1, imax 10 and tipovar 1, Var2Trues uses
 * 4, 20 and 2, and Var3Trues uses 6, 30 and 2. All three default to idgts 3, idtommin 0 and
 * idtommax 100.
 */
using UnityEngine;

[System.Serializable]
public class fTtoTrues
{
    public int imin;
    public int imax;
    public int idgts;
    public int tipovar;
    public int idtommin;
    public int idtommax;

    public fTtoTrues()
    {
        imin = 1;
        imax = 10;
        idgts = 3;
        tipovar = 1;
        idtommin = 0;
        idtommax = 100;
    }

    /// <summary>
    /// Values are stored as given; nothing checks that imin ≤ imax or idtommin ≤ idtommax.
    /// </summary>
    public fTtoTrues(int imin, int imax, int idgts, int tipovar, int idtommin, int idtommax)
    {
        this.imin = imin;
        this.imax = imax;
        this.idgts = idgts;
        this.tipovar = tipovar;
        this.idtommin = idtommin;
        this.idtommax = idtommax;
    }

}


/// <summary>
/// Same shape as fTtoTrues, with defaults imin 4, imax 20 and tipovar 2.
/// </summary>
[System.Serializable]
public class Var2Trues
{
    public int imin;
    public int imax;
    public int idgts;
    public int tipovar;
    public int idtommin;
    public int idtommax;

    public Var2Trues()
    {
        imin = 4;
        imax = 20;
        idgts = 3;
        tipovar = 2;
        idtommin = 0;
        idtommax = 100;
    }

    public Var2Trues(int imin, int imax, int idgts, int tipovar, int idtommin, int idtommax)
    {
        this.imin = imin;
        this.imax = imax;
        this.idgts = idgts;
        this.tipovar = tipovar;
        this.idtommin = idtommin;
        this.idtommax = idtommax;
    }

}


/// <summary>
/// Same shape again, with defaults imin 6, imax 30 and tipovar 2. Its imin and imax defaults are
/// three times those of fTtoTrues.
/// </summary>
[System.Serializable]
public class Var3Trues
{
    public int imin;
    public int imax;
    public int idgts;
    public int tipovar;
    public int idtommin;
    public int idtommax;

    public Var3Trues()
    {
        imin = 6;
        imax = 30;
        idgts = 3;
        tipovar = 2;
        idtommin = 0;
        idtommax = 100;
    }

    public Var3Trues(int imin, int imax, int idgts, int tipovar, int idtommin, int idtommax)
    {
        this.imin = imin;
        this.imax = imax;
        this.idgts = idgts;
        this.tipovar = tipovar;
        this.idtommin = idtommin;
        this.idtommax = idtommax;
    }

}
