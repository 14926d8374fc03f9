/*
 * Pattern-matching types over pairs of values, where -1 in a value field means unset. Dupla holds
 * two V2i, and XDupla holds two InfSim and also requires equal idVar values. Bxupla holds four
 * InfSim as two rows and extracts the Dupla of the row whose ends carry a given variable. Two
 * tests recur: a one-sided containment test where only the argument's -1 fields are wildcards, and
 * a two-sided compatibility test where -1 on either side is a wildcard. The list wrappers run
 * these tests over their entries, return true on the first entry that passes, and return false on
 * an empty list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class Dupla
{
    public V2i di;
    public V2i df;

    /// <summary>
    /// All four fields start at -1, so a default Dupla passed to Contains or Compatible matches
    /// anything.
    /// </summary>
    public Dupla() { di = new V2i(-1, -1); df = new V2i(-1, -1); }
    public Dupla(V2i di, V2i df) { this.di = di; this.df = df; }

    /// <summary>
    /// The argument is the pattern: each of its fields that is not -1 must equal the matching field
    /// of this. A -1 in this is not a wildcard, so this ((2,3),(4,5)) contains ((2,-1),(-1,5)), but
    /// ((2,-1),(4,5)) does not contain ((2,3),(4,5)).
    /// </summary>
    public bool Contains(Dupla dupla)
    {
        V2i ddi = dupla.di;
        V2i ddf = dupla.df;

        V2i tdi = this.di;
        V2i tdf = this.df;

        if (ddi.i != -1 && ddi.i != tdi.i) return false;
        if (ddi.f != -1 && ddi.f != tdi.f) return false;
        if (ddf.i != -1 && ddf.i != tdf.i) return false;
        if (ddf.f != -1 && ddf.f != tdf.f) return false;

        return true;
    }
    /// <summary>
    /// Symmetric test in which a field fails only when both sides set it and the values differ. For
    /// example, ((2,-1),(4,5)) and ((-1,7),(4,-1)) are compatible, while a 2 against a 3 in the
    /// same field is not.
    /// </summary>
    public bool Compatible (Dupla dupla)
    {
        V2i ddi = dupla.di;
        V2i ddf = dupla.df;

        V2i tdi = this.di;
        V2i tdf = this.df;

        if (ddi.i != -1 && tdi.i != -1 && ddi.i != tdi.i) return false;
        if (ddi.f != -1 && tdi.f != -1 && ddi.f != tdi.f) return false;
        if (ddf.i != -1 && tdf.i != -1 && ddf.i != tdf.i) return false;
        if (ddf.f != -1 && tdf.f != -1 && ddf.f != tdf.f) return false;

        return true;
    }
}


/// <summary>
/// A Dupla tagged with a variable index qvar; a default instance has qvar and all four values at
/// -1. It has no matching logic of its own.
/// </summary>
[Serializable]
public class VDupla
{
    public int qvar;
    public V2i di;
    public V2i df;

    public VDupla() { qvar = -1; di = new V2i(-1, -1); df = new V2i(-1, -1); }
    public VDupla(int qvar, V2i di, V2i df) { this.qvar = qvar; this.di = di; this.df = df; }

}

[Serializable]
public class ArrayListDuplas
{
    public List<Dupla> listDuplas;
    public ArrayListDuplas() { listDuplas = new List<Dupla>(); }
    public ArrayListDuplas(List<Dupla> listDuplas) { this.listDuplas = listDuplas; }

    /// <summary>
    /// Exact match through V2i.Equals on both members, where -1 is an ordinary value, unlike in
    /// Existe and Compatible.
    /// </summary>
    public bool Contains(Dupla dupla)
    {
        int numDuplas = listDuplas.Count;
        for (int i = 0; i < numDuplas; i++)
        {
            if (dupla.di.Equals(listDuplas[i].di) && dupla.df.Equals(listDuplas[i].df)) return true;
        }
        return false;
    }
    /// <summary>
    /// Same one-sided test as Dupla.Contains, with the argument as the pattern and each entry as
    /// the target.
    /// </summary>
    public bool Existe(Dupla dupla)
    {
        V2i ddi = dupla.di;
        V2i ddf = dupla.df;

        int numDuplas = listDuplas.Count;
        for (int i = 0; i < numDuplas; i++)
        {
            V2i tdi = listDuplas[i].di;
            V2i tdf = listDuplas[i].df;
            if (ddi.i != -1 && ddi.i != tdi.i) continue;
            if (ddi.f != -1 && ddi.f != tdi.f) continue;
            if (ddf.i != -1 && ddf.i != tdf.i) continue;
            if (ddf.f != -1 && ddf.f != tdf.f) continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// True if any entry passes the two-sided test of Dupla.Compatible against the argument.
    /// </summary>
    public bool Compatible(Dupla dupla)
    {
        V2i ddi = dupla.di;
        V2i ddf = dupla.df;

        int numDuplas = listDuplas.Count;
        for (int i = 0; i < numDuplas; i++)
        {
            V2i tdi = listDuplas[i].di;
            V2i tdf = listDuplas[i].df;
            if (ddi.i != -1 && tdi.i != -1 && ddi.i != tdi.i) continue;
            if (ddi.f != -1 && tdi.f != -1 && ddi.f != tdi.f) continue;
            if (ddf.i != -1 && tdf.i != -1 && ddf.i != tdf.i) continue;
            if (ddf.f != -1 && tdf.f != -1 && ddf.f != tdf.f) continue;
            return true;
        }
        return false;
    }

}



[Serializable]
public class XDupla
{
    public InfSim di;
    public InfSim df;

    /// <summary>
    /// Both ends default to InfSim(0, -1, -1).
    /// </summary>
    public XDupla() { di = new InfSim(0, -1, -1); df = new InfSim(0, -1, -1); }
    public XDupla(InfSim di, InfSim df) { this.di = di; this.df = df; }

    /// <summary>
    /// The idVar at both ends must match exactly, and a -1 idVar in the argument is not a wildcard.
    /// After that, each end's value pair is wrapped in a V2i and checked one-sided, as in
    /// Dupla.Contains.
    /// </summary>
    public bool Contains(XDupla xdupla)
    {
        int xdii            = xdupla.di.idVar;
        int xdif            = xdupla.df.idVar;
        V2i xddi            = new V2i(xdupla.di.idValorPpal, xdupla.di.idValorSec);
        V2i xddf            = new V2i(xdupla.df.idValorPpal, xdupla.df.idValorSec);

        int dii             = this.di.idVar;
        int dif             = this.df.idVar;
        V2i tdi             = new V2i(this.di.idValorPpal, this.di.idValorSec);
        V2i tdf             = new V2i(this.df.idValorPpal, this.df.idValorSec);

        if (xdii != dii)                            return false;
        if (xdif != dif)                            return false;
        if (xddi.i != -1 && xddi.i != tdi.i)        return false;
        if (xddi.f != -1 && xddi.f != tdi.f)        return false;
        if (xddf.i != -1 && xddf.i != tdf.i)        return false;
        if (xddf.f != -1 && xddf.f != tdf.f)        return false;

        return true;
    }
    /// <summary>
    /// The idVar values still have to be equal at both ends; then a value field fails only when
    /// both sides set it and the values differ.
    /// </summary>
    public bool Compatible(XDupla xdupla)
    {
        int xdii            = xdupla.di.idVar;
        int xdif            = xdupla.df.idVar;
        V2i xddi            = new V2i(xdupla.di.idValorPpal, xdupla.di.idValorSec);
        V2i xddf            = new V2i(xdupla.df.idValorPpal, xdupla.df.idValorSec);

        int dii             = this.di.idVar;
        int dif             = this.df.idVar;
        V2i tdi             = new V2i(this.di.idValorPpal, this.di.idValorSec);
        V2i tdf             = new V2i(this.df.idValorPpal, this.df.idValorSec);

        if (xdii != dii)                                return false;
        if (xdif != dif)                                return false;
        if (xddi.i  != -1 && tdi.i != -1 && xddi.i != tdi.i) return false;
        if (xddi.f  != -1 && tdi.f != -1 && xddi.f != tdi.f) return false;
        if (xddf.i  != -1 && tdf.i != -1 && xddf.i != tdf.i) return false;
        if (xddf.f  != -1 && tdf.f != -1 && xddf.f != tdf.f) return false;

        return true;
    }

    /// <summary>
    /// Drops both idVar fields and keeps only the value pairs, so XDuplas on different variables
    /// can yield equal Duplas.
    /// </summary>
    public Dupla ToDupla() { return new Dupla(new V2i(this.di.idValorPpal, this.di.idValorSec), new V2i(this.df.idValorPpal, this.df.idValorSec)); }

}
[Serializable]
public class ArrayListXDuplas
{
    public List<XDupla> listXDuplas;
    public ArrayListXDuplas() { listXDuplas = new List<XDupla>(); }
    public ArrayListXDuplas(List<XDupla> listXDuplas) { this.listXDuplas = listXDuplas; }

    /// <summary>
    /// Unlike ArrayListDuplas.Contains, this is a pattern match: each entry runs XDupla.Contains
    /// with the argument as the pattern, which gives the same answer as Existe below.
    /// </summary>
    public bool Contains(XDupla xdupla)
    {
        int numXDuplas = listXDuplas.Count;
        for (int i = 0; i < numXDuplas; i++)
        {
            if (listXDuplas[i].Contains(xdupla)) return true;
        }
        return false;
    }
    /// <summary>
    /// Inlined form of XDupla.Contains applied to each entry: it stops at the first entry whose
    /// idVars equal the argument's and whose values fit the argument's fields that are not -1.
    /// </summary>
    public bool Existe(XDupla xdupla)
    {
        int xdii            = xdupla.di.idVar;
        int xdif            = xdupla.df.idVar;
        V2i xddi            = new V2i(xdupla.di.idValorPpal, xdupla.di.idValorSec);
        V2i xddf            = new V2i(xdupla.df.idValorPpal, xdupla.df.idValorSec);

        int numXDuplas = listXDuplas.Count;
        for (int i = 0; i < numXDuplas; i++)
        {
            int dii             = listXDuplas[i].di.idVar;
            int dif             = listXDuplas[i].df.idVar;

            V2i tdi             = new V2i(listXDuplas[i].di.idValorPpal, listXDuplas[i].di.idValorSec);
            V2i tdf             = new V2i(listXDuplas[i].df.idValorPpal, listXDuplas[i].df.idValorSec);

            if (xdii != dii)                            continue;
            if (xdif != dif)                            continue;
            if (xddi.i != -1 && xddi.i != tdi.i)        continue;
            if (xddi.f != -1 && xddi.f != tdi.f)        continue;
            if (xddf.i != -1 && xddf.i != tdf.i)        continue;
            if (xddf.f != -1 && xddf.f != tdf.f)        continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// True if any entry has the same two idVars and passes the two-sided value test of
    /// XDupla.Compatible.
    /// </summary>
    public bool Compatible(XDupla xdupla)
    {
        int xdii            = xdupla.di.idVar;
        int xdif            = xdupla.df.idVar;
        V2i xddi            = new V2i(xdupla.di.idValorPpal, xdupla.di.idValorSec);
        V2i xddf            = new V2i(xdupla.df.idValorPpal, xdupla.df.idValorSec);

        int numXDuplas = listXDuplas.Count;
        for (int i = 0; i < numXDuplas; i++)
        {
            int dii             = listXDuplas[i].di.idVar;
            int dif             = listXDuplas[i].df.idVar;

            V2i tdi = new V2i(listXDuplas[i].di.idValorPpal, listXDuplas[i].di.idValorSec);
            V2i tdf = new V2i(listXDuplas[i].df.idValorPpal, listXDuplas[i].df.idValorSec);

            if (xdii                    != dii)                                 continue;
            if (xdif                    != dif)                                 continue;
            if (xddi.i  != -1 && tdi.i  != -1 && xddi.i  != tdi.i)              continue;
            if (xddi.f  != -1 && tdi.f  != -1 && xddi.f  != tdi.f)              continue;
            if (xddf.i  != -1 && tdf.i  != -1 && xddf.i  != tdf.i)              continue;
            if (xddf.f  != -1 && tdf.f  != -1 && xddf.f  != tdf.f)              continue;
            return true;
        }
        return false;
    }
}

/// <summary>
/// Four InfSim in two rows, d11 d12 and d21 d22; all default to InfSim(0, -1, -1).
/// </summary>
[Serializable]
public class Bxupla
{
    public InfSim d11;
    public InfSim d12;
    public InfSim d21;
    public InfSim d22;

    public Bxupla() { d11 = new InfSim(0, -1, -1); d12 = new InfSim(0, -1, -1); d21 = new InfSim(0, -1, -1); d22 = new InfSim(0, -1, -1); }
    public Bxupla(InfSim d11, InfSim d12, InfSim d21, InfSim d22) { this.d11 = d11; this.d12 = d12; this.d21 = d21; this.d22 = d22; }

    /// <summary>
    /// Tries the first row, then the second, and returns the values of the first row whose two ends
    /// both have idVar qvar; otherwise it returns null. An end with both values at -1 gives null,
    /// while an end with a single -1 value is kept in the result.
    /// </summary>
    public Dupla DuplaVarHor(int qvar)
    {
        if              (d11.idVar == qvar && d12.idVar == qvar)
        {
            // If the first row carries qvar but an end is unset, the method returns null right
            // away; the second row is not tried even when it also carries qvar.
            if (d11.idValorPpal == -1 && d11.idValorSec == -1)  return null;
            if (d12.idValorPpal == -1 && d12.idValorSec == -1)  return null;
            return      new Dupla(new V2i(d11.idValorPpal, d11.idValorSec), new V2i(d12.idValorPpal, d12.idValorSec));
        }
        else if (d21.idVar == qvar && d22.idVar == qvar)
        {
            if (d21.idValorPpal == -1 && d21.idValorSec == -1)  return null;
            if (d22.idValorPpal == -1 && d22.idValorSec == -1)  return null;
            return      new Dupla(new V2i(d21.idValorPpal, d21.idValorSec), new V2i(d22.idValorPpal, d22.idValorSec));
        }
        return null;
    }

    /// <summary>
    /// Chooses a row like the one-argument form, but also requires both ends of the other row to
    /// carry qvarSec. For example, d11 and d12 on variable 3 with d21 and d22 on variable 5 give a
    /// Dupla for (3,5) but null for (3,4).
    /// </summary>
    public Dupla DuplaVarHor(int qvar, int qvarSec)
    {
        if (d11.idVar == qvar && d12.idVar == qvar)
        {
            if (d11.idValorPpal == -1 && d11.idValorSec == -1) return null;
            if (d12.idValorPpal == -1 && d12.idValorSec == -1) return null;
            if (d21.idVar != qvarSec || d22.idVar != qvarSec) return null;
            return new Dupla(new V2i(d11.idValorPpal, d11.idValorSec), new V2i(d12.idValorPpal, d12.idValorSec));
        }
        else if (d21.idVar == qvar && d22.idVar == qvar)
        {
            // This branch checks qvarSec before the unset values, the reverse of the first branch,
            // but every failure returns null either way.
            if (d11.idVar != qvarSec || d12.idVar != qvarSec) return null;
            if (d21.idValorPpal == -1 && d21.idValorSec == -1) return null;
            if (d22.idValorPpal == -1 && d22.idValorSec == -1) return null;
            return new Dupla(new V2i(d21.idValorPpal, d21.idValorSec), new V2i(d22.idValorPpal, d22.idValorSec));
        }
        return null;
    }
}

[Serializable]
public class ArrayListBxuplas
{
    public List<Bxupla> listBxuplas;
    public ArrayListBxuplas() { listBxuplas = new List<Bxupla>(); }
    public ArrayListBxuplas(List<Bxupla> listBxuplas) { this.listBxuplas = listBxuplas; }

    /// <summary>
    /// An entry matches when all four idVars equal the argument's exactly and every value the
    /// argument sets equals the entry's; a -1 in the entry is not a wildcard. Returns false on an
    /// empty list.
    /// </summary>
    public bool Contains(Bxupla xd)
    {
        int xd11v = xd.d11.idVar;
        int xd11p = xd.d11.idValorPpal;
        int xd11s = xd.d11.idValorSec;
        int xd12v = xd.d12.idVar;
        int xd12p = xd.d12.idValorPpal;
        int xd12s = xd.d12.idValorSec;
        int xd21v = xd.d21.idVar;
        int xd21p = xd.d21.idValorPpal;
        int xd21s = xd.d21.idValorSec;
        int xd22v = xd.d22.idVar;
        int xd22p = xd.d22.idValorPpal;
        int xd22s = xd.d22.idValorSec;

        int numbs = this.listBxuplas.Count;
        for (int i = 0; i < numbs; i++)
        {
            Bxupla curXd    = this.listBxuplas[i];
            if (xd11v               != curXd.d11.idVar)                         continue;
            if (xd11p               != -1 && xd11p          != curXd.d11.idValorPpal)     continue;
            if (xd11s               != -1 && xd11s          != curXd.d11.idValorSec)      continue;
            if (xd12v               != curXd.d12.idVar)                         continue;
            if (xd12p               != -1 && xd12p          != curXd.d12.idValorPpal)     continue;
            if (xd12s               != -1 && xd12s          != curXd.d12.idValorSec)      continue;
            if (xd21v               != curXd.d21.idVar)                         continue;
            if (xd21p               != -1 && xd21p          != curXd.d21.idValorPpal)     continue;
            if (xd21s               != -1 && xd21s          != curXd.d21.idValorSec)      continue;
            if (xd22v               != curXd.d22.idVar)                         continue;
            if (xd22p               != -1 && xd22p          != curXd.d22.idValorPpal)     continue;
            if (xd22s                       != -1 && xd22s                  != curXd.d22.idValorSec)      continue;
            return true;
        }
        return false;
    }
}
