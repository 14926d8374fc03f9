/*
 * Holds serializable high-score tables and the configuration records around them. HsRegArray and
 * CfgHS each keep an array of HsReg entries. Order sorts that array by points, breaking ties by
 * nGrado and then nGrStar. The insertion methods add one entry while keeping the array in
 * descending order, capping its length and replacing the player's earlier, lower entry. Those
 * insertion methods expect the array to be sorted already, so Order comes first. CfgAll bundles a
 * Cfg0, user records and high-score tables by copying them on construction, while SortString and
 * GroupDef are small value holders with comparison or cloning.
 */
using System;

[System.Serializable]
public class HsRegArray
{
    /// <summary>
    /// Kept in descending point order by Order, and that order is relied on by the check and insert
    /// methods below.
    /// </summary>
    public HsReg[] hsregs;
    public HsRegArray()
    {
        hsregs = new HsReg[0];
    }
    
    /// <summary>
    /// A negative size is treated as zero, and every slot gets a fresh HsReg so no element is left
    /// null.
    /// </summary>
    public HsRegArray(int asize)
    {
        if(asize < 0)
        {
            asize = 0;
        }
        hsregs = new HsReg[asize];
        for(int i=0; i<asize; i++)
        {
            hsregs[i] = new HsReg();
        }
    }

    /// <summary>
    /// Makes a deep copy by cloning each element, so every element of the given array must be
    /// non-null.
    /// </summary>
    public HsRegArray(HsReg[] hsregs)
    {
        if(hsregs == null)
        {
            this.hsregs = new HsReg[0];
        }
        else
        {
            int asize = hsregs.Length;
            this.hsregs = new HsReg[asize];
            for(int i=0; i<asize; i++)
            {
                this.hsregs[i] = hsregs[i].Clone();
            }
        }
    }

    /// <summary>
    /// The placeholders made by the size constructor are overwritten by clones, so the result
    /// shares no HsReg with this table.
    /// </summary>
    public HsRegArray Clone()
    {
        HsRegArray hsra = new HsRegArray(hsregs.Length);
        for(int i=0; i<hsregs.Length; i++)
        {
            hsra.hsregs[i] = hsregs[i].Clone();
        }
        return hsra;
    }

    /// <summary>
    /// Does a selection sort in place, descending by nPuntos, then by higher nGrado, then by higher
    /// nGrStar. For example, points 5,7,7 with grados 1,2,3 become 7(g3),7(g2),5(g1). Because
    /// mValor starts at -1, entries with -1 or fewer points are never picked, and once only such
    /// entries remain they stay where they are.
    /// </summary>
    public void Order()
    {
        int xsize = hsregs.Length;
        // Only a swap temporary, and its initial value is never used.
        HsReg hsr = new HsReg();
        for(int i=0; i<xsize-1; i++)
        {
            int mValor = -1;
            int mIx = -1;
            for(int k=i; k<xsize; k++)
            {
                if(hsregs[k].nPuntos > mValor)
                {
                    mValor = hsregs[k].nPuntos;
                    mIx = k;
                }
                else if(hsregs[k].nPuntos == mValor && mIx >= 0)
                {
                    // En caso de empate por puntos se mira grado
                    if(hsregs[k].nGrado > hsregs[mIx].nGrado)
                    {
                        mValor = hsregs[k].nPuntos;
                        mIx = k;
                    }
                    // Si al empate en puntos se llega al mismo grado se decide por estrellas del grado
                    else if(hsregs[k].nGrado == hsregs[mIx].nGrado && hsregs[k].nGrStar > hsregs[mIx].nGrStar)
                    {
                        mValor = hsregs[k].nPuntos;
                        mIx = k;
                    }
                }
            }
            if(mIx < 0)
            {
                continue;
            }
            hsr = hsregs[i];
            hsregs[i] = hsregs[mIx];
            hsregs[mIx] = hsr;
        }
    }

    /// <summary>
    /// Returns true while the table holds fewer than maxElemnts entries. Otherwise it returns true
    /// only if qPuntos strictly beats some entry, which in a sorted table means beating the last
    /// one. With 10 entries and the last at 50, a score of 50 fails and 51 passes.
    /// </summary>
    public bool ChkPuntosEnHS(int qPuntos, int maxElemnts = 10)
    {
        int i;
        int xsize = hsregs.Length;
        if(xsize < maxElemnts)
        {
            return true;
        }
        i = xsize - 1;
        while(i >= 0)
        {
            if(qPuntos > hsregs[i].nPuntos)
            {
                return true;
            }
            i--;
        }
        return false;
    }

    /// <summary>
    /// Works like ChkPuntosEnHS, but first returns false if an entry with the same uName already
    /// has at least qPuntos.
    /// </summary>
    public bool ChkPuntosEnHSNoSelf(int qPuntos, string sName, int maxElemnts = 10)
    {
        int i;
        int xsize = hsregs.Length;
        for(i=0; i<xsize; i++)
        {
            if(hsregs[i].uName == sName && hsregs[i].nPuntos >= qPuntos)
            {
                return false;
            }
        }
        if(xsize < maxElemnts)
        {
            return true;
        }
        i = xsize - 1;
        while(i >= 0)
        {
            if(qPuntos > hsregs[i].nPuntos)
            {
                return true;
            }
            i--;
        }
        return false;
    }

    /// <summary>
    /// Inserts hsr by reference, without cloning, and returns whether it entered. A player, matched
    /// by uName, keeps only the best entry. With max 3, inserting 60 into [90,70,50] gives
    /// [90,70,60] and 50 drops out. With room, it gives [90,70,60,50].
    /// </summary>
    public bool ChkAndEnterEnHSNoSelf(HsReg hsr, int maxElemnts = 10)
    {
        int i;
        int xsize = hsregs.Length;
        bool lRoom = (xsize >= maxElemnts); // Se queda sin espacio en la tabla
        if(hsr == null)
        {
            return false;
        }
        int nPuntos = hsr.nPuntos;
        // An empty table simply takes the new entry as its only element.
        if(xsize == 0)
        {
            hsregs = new HsReg[1];
            hsregs[0] = hsr;
            return true;
        }
        // On a full table, a new score that only ties the last entry is rejected, so existing
        // entries win ties.
        if(lRoom && hsregs[xsize - 1].nPuntos >= nPuntos)
        {
            return false;
        }

        //Si hay otra entrada de self con la misma puntuación o mayor salimos sin añadir
        string uName = hsr.uName;
        for(i=0; i<xsize; i++)
        {
            if(hsregs[i].uName == uName && hsregs[i].nPuntos >= nPuntos)
            {
                return false;
            }
        }

        //Búsqueda de self en hsreg.
        int ixUserIn = -1;
        // Any entry found here must have fewer points than hsr, because the loop above already
        // returned on an equal or higher score.
        for(i=0; i<xsize; i++)
        {
            if(hsregs[i].uName == uName)
            {
                ixUserIn = i;
                break;
            }
        }
        // A one-entry table that belongs to this player is replaced in place.
        if(ixUserIn >= 0 && xsize == 1)
        {
            hsregs[0] = hsr;
            return true;
        }
        // Removes the player's old entry, which shrinks the array by one and can turn a full table
        // back into one with room.
        if(ixUserIn >= 0)
        {
            HsReg[] aux = new HsReg[xsize - 1]; //Non existence test done
            int j = 0;
            for(i=0; i<xsize; i++)
            {
                if(i != ixUserIn)
                {
                    aux[j] = hsregs[i];
                    j++;
                }
            }
            hsregs = aux;
        }
        xsize = hsregs.Length;
        lRoom = (xsize >= maxElemnts); // Se queda sin espacio en la tabla
        int ix = -1;
        // Finds the first entry with strictly fewer points, so the new entry lands after every
        // entry with equal points.
        for(i=0; i<xsize; i++)
        {
            if(hsregs[i].nPuntos < nPuntos)
            {
                ix = i;
                break;
            }
        }
        // The table is full and nothing scores lower, so there is no slot to take.
        if(ix < 0 && lRoom)
        {
            return false;
        }
        // With room, the array grows by one placeholder at the end. When full, the shift below
        // pushes the last entry out instead.
        if(!lRoom)
        {
            HsReg[] aux = new HsReg[xsize + 1];
            for(i=0; i<xsize; i++)
            {
                aux[i] = hsregs[i];
            }
            aux[xsize] = new HsReg();
            hsregs = aux;
        }
        xsize = hsregs.Length;
        // If no entry scores lower, the new entry is appended in the last slot.
        if(ix < 0)
        {
            ix = xsize - 1;
        }
        // Shifts entries from ix one step toward the end to open slot ix.
        for(i = xsize-1; i > ix; i--)
        {
            if(hsregs[i-1].uName != uName)
            {
                hsregs[i] = hsregs[i-1];
            }
        }
        hsregs[ix] = hsr;
        return true;
    }
};

[System.Serializable]
public class ArrayCfgHS
{
    /// <summary>
    /// Stores the array reference given to the constructor as is, with no copy and no null check.
    /// </summary>
    public CfgHS[] arrayCfgHS;
    public ArrayCfgHS()
    {
        arrayCfgHS = new CfgHS[0];
    }

    public ArrayCfgHS(CfgHS[] arrayCfgHS)
    {
        this.arrayCfgHS = arrayCfgHS;
    }
}

/// <summary>
/// Holds one named high-score table together with qCto and the idUpdate stamp.
/// </summary>
[System.Serializable]
public class CfgHS
{
    public string hsName;
    public int qCto;
    public int idUpdate;    // Valor de tiempo en que se actualizó en BD
    public HsReg[] score;

    public CfgHS()
    {
        hsName = string.Empty;
        qCto = 0;
        idUpdate = 0;
        score = new HsReg[0];
    }

    /// <summary>
    /// Clones each score, so the caller's array is not shared. idUpdate starts at zero.
    /// </summary>
    public CfgHS(string hsName, int qCto, HsReg[] score)
    {
        this.hsName = hsName;
        this.qCto = qCto;
        idUpdate = 0;
        if(score == null)
        {
            this.score = new HsReg[0];
        }
        else
        {
            this.score = new HsReg[score.Length];
            for(int i=0;i<score.Length; i++)
            {
                this.score[i] = score[i].Clone();
            }
        }
    }

    public CfgHS(string hsName, int qCto, int idUpdate, HsReg[] score)
    {
        this.hsName = hsName;
        this.qCto = qCto;
        this.idUpdate = idUpdate;
        if(score == null)
        {
            this.score = new HsReg[0];
        }
        else
        {
            this.score = new HsReg[score.Length];
            for(int i=0;i<score.Length; i++)
            {
                this.score[i] = score[i].Clone();
            }
        }
    }

    /// <summary>
    /// Uses the same ordering rules as HsRegArray.Order, applied to score.
    /// </summary>
    public void Order()
    {
        int xsize = score.Length;
        HsReg hsr = new HsReg();
        for(int i=0; i<xsize-1; i++)
        {
            int mValor = -1;
            int mIx = -1;
            for(int k=i; k<xsize; k++)
            {
                if(score[k].nPuntos > mValor)
                {
                    mValor = score[k].nPuntos;
                    mIx = k;
                }
                else if(score[k].nPuntos == mValor && mIx >= 0)
                {
                    // En caso de empate por puntos se mira grado
                    if(score[k].nGrado > score[mIx].nGrado)
                    {
                        mValor = score[k].nPuntos;
                        mIx = k;
                    }
                    // Si al empate en puntos se llega al mismo grado se decide por estrellas del grado
                    else if(score[k].nGrado == score[mIx].nGrado && score[k].nGrStar > score[mIx].nGrStar)
                    {
                        mValor = score[k].nPuntos;
                        mIx = k;
                    }
                }
            }
            if(mIx < 0)
            {
                continue;
            }
            hsr = score[i];
            score[i] = score[mIx];
            score[mIx] = hsr;
        }
    }

    /// <summary>
    /// Works like HsRegArray.ChkAndEnterEnHSNoSelf, except a player is matched by both uName and
    /// uid. On a full table, a tie with the last entry passes the first check, but it still enters
    /// only if the player's own lower entry gets removed.
    /// </summary>
    public bool ChkScore(HsReg hsr, int maxElemnts = 10)
    {
        int i;
        int xsize = score.Length;
        bool lRoom = (xsize >= maxElemnts); // Se queda sin espacio en la tabla
        if(hsr == null)
        {
            return false;
        }
        int nPuntos = hsr.nPuntos;
        string uName = hsr.uName;
        string uid = hsr.uid;
        if(xsize == 0)
        {
            score = new HsReg[1];
            score[0] = hsr;
            return true;
        }
        if(lRoom && score[xsize-1].nPuntos > nPuntos)
        {
            return false;
        }
        // If the player already has a higher score, the new one is rejected. An equal score
        // replaces that entry in place, keeping its position.
        for(i=0; i<xsize; i++)
        {
            if(score[i].uName == uName && score[i].uid == uid)
            {
                if(score[i].nPuntos > nPuntos)
                {
                    return false;
                }
                if(score[i].nPuntos == nPuntos)
                {
                    score[i] = hsr;
                    return true;
                }
            }
        }
        int ixUserIn = -1;
        for(i=0; i<xsize; i++)
        {
            if(score[i].uName == uName && score[i].uid == uid)
            {
                ixUserIn = i;
                break;
            }
        }
        if(ixUserIn >= 0 && xsize == 1)
        {
            score[0] = hsr;
            return true;
        }
        if(ixUserIn >= 0)
        {
            HsReg[] aux = new HsReg[xsize - 1]; //Non existence test done
            int j = 0;
            for(i=0; i<xsize; i++)
            {
                if(i != ixUserIn)
                {
                    aux[j] = score[i];
                    j++;
                }
            }
            score = aux;
        }
        xsize = score.Length;
        lRoom = (xsize >= maxElemnts); // Se queda sin espacio en la tabla
        int ix = -1;
        for(i=0; i<xsize; i++)
        {
            if(score[i].nPuntos < nPuntos)
            {
                ix = i;
                break;
            }
        }
        if(ix < 0 && lRoom)
        {
            return false;
        }
        if(!lRoom)
        {
            HsReg[] aux = new HsReg[xsize + 1];
            for(i=0; i<xsize; i++)
            {
                aux[i] = score[i];
            }
            aux[xsize] = new HsReg();
            score = aux;
        }
        xsize = score.Length;
        if(ix < 0)
        {
            ix = xsize - 1;
        }
        for(i = xsize-1; i > ix; i--)
        {
            if(score[i-1].uName != uName || score[i-1].uid != uid)
            {
                score[i] = score[i-1];
            }
        }
        score[ix] = hsr;
        return true;
    }

    /// <summary>
    /// Replaces the scores with clones from nuevoCfgHs only when hsName and qCto match. idUpdate is
    /// taken before the null check on score, so it changes even when false is returned.
    /// </summary>
    public bool UpdateScore(CfgHS nuevoCfgHs)
    {
        if(nuevoCfgHs == null)
        {
            return false;
        }
        if(nuevoCfgHs.hsName != hsName)
        {
            return false;
        }
        if(nuevoCfgHs.qCto != qCto)
        {
            return false;
        }
        idUpdate = nuevoCfgHs.idUpdate;
        if (nuevoCfgHs.score == null)
        {
            return false;
        }
        int sQty = nuevoCfgHs.score.Length;
        score = new HsReg[sQty];
        for(int i=0; i<sQty; i++)
        {
            score[i] = nuevoCfgHs.score[i].Clone();
        }
        return true;
    }

    /// <summary>
    /// Returns a deep copy of score, and null stays null.
    /// </summary>
    public HsReg[] CloneScore()
    {
        if(score == null)
        {
            return null;
        }
        int sQty = score.Length;
        HsReg[] cloneHsReg = new HsReg[sQty];
        for(int i=0; i<sQty; i++)
        {
            cloneHsReg[i] = score[i].Clone();
        }
        return cloneHsReg;
    }

    /// <summary>
    /// Goes through the four-argument constructor, so the scores are cloned and idUpdate is kept.
    /// </summary>
    public CfgHS Clone()
    {
        return new CfgHS(hsName, qCto, idUpdate, score);
    }

    /// <summary>
    /// Compares only hsName and qCto, and a null argument counts as different.
    /// </summary>
    public bool IsDifferentCto(CfgHS chs)
    {
        if(chs == null)
        {
            return true;
        }
        if(hsName!=chs.hsName)
        {
            return true;
        }
        if(qCto!=chs.qCto)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares name, qCto and each score in order through EsIgual. A null score array counts as
    /// empty, and idUpdate is ignored.
    /// </summary>
    public bool IsEqual(CfgHS chs)
    {
        if(chs == null)
        {
            return false;
        }
        if(hsName!=chs.hsName)
        {
            return false;
        }
        if(qCto!=chs.qCto)
        {
            return false;
        }
        int sz = (score != null)? score.Length : 0 ;
        int szChs = (chs.score != null)? chs.score.Length : 0 ;
        if(sz != szChs)
        {
            return false;
        }
        for(int i=0; i<sz; i++)
        {
            if(!score[i].EsIgual(chs.score[i]))
            {
                return false;
            }
        }
        return true;
    }
};

[System.Serializable]
public class CfgAll
{
    public Cfg0 cfgactual;
    public CfgUsersCtos[] cfgctos;
    public CfgHS[] cfghs;

    public CfgAll()
    {
        this.cfgactual = new Cfg0();
        this.cfgctos = new CfgUsersCtos[0];
        this.cfghs = new CfgHS[0];
    }

    /// <summary>
    /// Clones cfgactual, or uses a fresh Cfg0 when it is null. Each user record is rebuilt from its
    /// three fields, and each CfgHS is rebuilt through the constructor that clones its scores.
    /// </summary>
    public CfgAll(Cfg0 cfgactual, CfgUsersCtos[] cfgctos, CfgHS[] cfghs)
    {
        this.cfgactual = (cfgactual != null)? cfgactual.Clone() : new Cfg0();
        if(cfgctos == null)
        {
            this.cfgctos = new CfgUsersCtos[0];
        }
        else
        {
            this.cfgctos = new CfgUsersCtos[cfgctos.Length];
            for(int i=0; i < cfgctos.Length; i++)
            {
                this.cfgctos[i] = new CfgUsersCtos(cfgctos[i].uName, cfgctos[i].uFriends, cfgctos[i].uCtos);
            }
        }
        if(cfghs == null)
        {
            this.cfghs = new CfgHS[0];
        }
        else
        {
            this.cfghs = new CfgHS[cfghs.Length];
            for(int i=0; i < cfghs.Length; i++)
            {
                this.cfghs[i] = new CfgHS(cfghs[i].hsName, cfghs[i].qCto, cfghs[i].idUpdate, cfghs[i].score);
            }
        }
    }
};

[System.Serializable]
public class SortString : IComparable<SortString>
{
    public string sKey;
    public int sIx;
    public SortString()
    {
        sKey = string.Empty;
        sIx = 0;
    }
    public SortString(string sKey, int sIx)
    {
        this.sKey = sKey;
        this.sIx = sIx;
    }

    /// <summary>
    /// Orders by sKey only, using string.CompareTo, so sIx travels with its key without affecting
    /// the order.
    /// </summary>
    public int CompareTo(SortString other)
    {
        return sKey.CompareTo(other.sKey);
    }
};

[System.Serializable]
public class GroupDef
{
    public string gName;
    public string owner;
    public int gCto;
    public int gGrades;
    public string sGrades;
    public int ixIco;
    public int fComodines;
    public int open;
    public int acceptUsers;
    public string flags;

    /// <summary>
    /// gGrades and ixIco default to -1, and fComodines defaults to 1.
    /// </summary>
    public GroupDef()
    {
        this.gName = string.Empty;
        owner = string.Empty;
        this.gCto = 0;
        gGrades = -1;
        sGrades = string.Empty;
        ixIco = -1;
        this.fComodines = 1;
        open = 0;
        acceptUsers = 0;
        flags = string.Empty;
    }

    public GroupDef(string gName, int gCto, int gGrades, string sGrades, int fComodines)
    {
        this.gName = gName;
        owner = string.Empty;
        this.gCto = gCto;
        this.gGrades = gGrades;
        this.sGrades = sGrades;
        // This assigns the parameter rather than the field, so the field keeps the sGrades value
        // passed in.
        sGrades = string.Empty;
        ixIco = -1;
        this.fComodines = fComodines;
        open = 0;
        acceptUsers = 0;
        flags = string.Empty;
    }

    public GroupDef(string gName, int gCto, int gGrades, int fComodines)
    {
        this.gName = gName;
        owner = string.Empty;
        this.gCto = gCto;
        this.gGrades = gGrades;
        sGrades = string.Empty;
        ixIco = -1;
        this.fComodines = fComodines;
        open = 0;
        acceptUsers = 0;
        flags = string.Empty;
    }

    /// <summary>
    /// Copies every field, taking the five constructor values first and the rest by assignment.
    /// </summary>
    public GroupDef Clone()
    {
        GroupDef gdef = new GroupDef(gName, gCto, gGrades, sGrades, fComodines);
        gdef.owner = owner;
        gdef.ixIco = ixIco;
        gdef.open = open;
        gdef.acceptUsers = acceptUsers;
        gdef.flags = flags;
        return gdef;
    }
};
