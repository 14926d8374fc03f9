/*
 * Serializable containers for V2i data: a fixed array with a Clone, plus lists of ints or of V2i.
 * The V2i list answers membership queries by linear scan. It can compare both fields, defer to
 * V2i.Compatible, or match only the i field or only the f field.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class ArrayV2i
{
    public V2i[] arrayV2i;
    public ArrayV2i(int numElements) { arrayV2i = new V2i[numElements]; }
    public ArrayV2i(V2i[] arrayV2i) { this.arrayV2i = arrayV2i; }

    /// <summary>
    /// Builds a new array of the same length and assigns the elements one by one; a null source
    /// yields an empty array rather than null.
    /// </summary>
    public ArrayV2i Clone()
    {
        int narriv2i = arrayV2i != null ? arrayV2i.Length : 0;
        ArrayV2i retVal = new ArrayV2i(narriv2i);
        for (int i = 0; i < narriv2i; i++)
        {
            retVal.arrayV2i[i] = arrayV2i[i];
        }
        return retVal;
    }
}


[Serializable]
public class ArrayListInts
{
    public List<int> listInts;
    public ArrayListInts() { listInts = new List<int>(); }
    public ArrayListInts(List<int> listInts) { this.listInts = listInts; }
}

[Serializable]
public class ArrayListV2i
{
    public List<V2i> listV2i;
    public ArrayListV2i() { listV2i = new List<V2i>(); }
    public ArrayListV2i(List<V2i> listV2i) { this.listV2i = listV2i; }

    /// <summary>
    /// Exact match on both i and f, unlike Compatible below, which leaves the test to
    /// V2i.Compatible.
    /// </summary>
    public bool Contains(V2i dupla)
    {
        int nViv2i = listV2i.Count;
        for (int i = 0; i < nViv2i; i++)
        {
            if (dupla.i == listV2i[i].i && dupla.f == listV2i[i].f) return true;
        }
        return false;
    }

    /// <summary>
    /// True as soon as any entry reports itself compatible with dupla; false for an empty list.
    /// </summary>
    public bool Compatible(V2i dupla)
    {
        int nViv2i = listV2i.Count;
        for (int i = 0; i < nViv2i; i++)
        {
            if (listV2i[i].Compatible(dupla)) return true;
        }
        return false;
    }
    /// <summary>
    /// True if any entry has the same f as vv, ignoring i; ExisteIenV2iLst does the same on i. Both
    /// return false on an empty list.
    /// </summary>
    public bool ExisteFenV2iLst(V2i vv)
    {
        int ff = vv.f;
        int numV2is = listV2i.Count;
        for (int i = 0; i < numV2is; i++)
        {
            if (listV2i[i].f == ff) return true;
        }
        return false;
    }

    public bool ExisteIenV2iLst(V2i vv)
    {
        int ii = vv.i;
        int numV2is = listV2i.Count;
        for (int i = 0; i < numV2is; i++)
        {
            if (listV2i[i].i == ii) return true;
        }
        return false;
    }
}
