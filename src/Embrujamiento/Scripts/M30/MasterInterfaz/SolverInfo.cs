/*
 * Serializable record of nine int fields: order, step, clue index, symbol index, calcTF, an
 * explanation code, two flags and an explanation text index. The parameterless constructor sets
 * the index fields and the explanation code to -1 and sets calcTF and both flags to 0. The other
 * constructor assigns each argument as given.
 */
using	System;

using	UnityEngine;

[Serializable]
public class SolverInfo
{
    public int orden;
    public int step;
    public int pistaIx;
    public int symbIx;
    public int calcTF;
    public int codExplicacion;
    public int flag1;
    public int flag2;
    public int explicTxtIx;

    public SolverInfo() { orden = -1; step = -1; pistaIx = -1; symbIx = -1; calcTF = 0; codExplicacion = -1; flag1 = 0; flag2 = 0; explicTxtIx = -1; }
    public SolverInfo(int orden, int step, int pistaIx, int symbIx, int calcTF, int codExplicacion, int flag1, int flag2, int explicTxtIx)
    {
        this.orden = orden;
        this.step = step;
        this.pistaIx = pistaIx;
        this.symbIx = symbIx;
        this.calcTF = calcTF;
        this.codExplicacion = codExplicacion;
        this.flag1 = flag1;
        this.flag2 = flag2;
        this.explicTxtIx = explicTxtIx;
    }
}
