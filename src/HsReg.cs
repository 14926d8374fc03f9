/*
 * High-score entry holding a player's name, id, avatar code, grade, grade star and points. Clone
 * makes a field copy and resets an avatar code shorter than two characters to "00". EsIgual
 * compares two entries field by field.
 */
using UnityEngine;

[System.Serializable]
public class HsReg
{
    public string uName;
    public string uid;
    public string sAvatar;
    public int nGrado;
    public int nGrStar;
    public int nPuntos;

    public HsReg()
    {
        uName = string.Empty;
        uid = string.Empty;
        sAvatar = "00";
        nGrado = 0;
        nGrStar = 0;
        nPuntos = 0;
    }
    public HsReg(string uName, string uid, string sAvatar, int nGrado, int nGrStar, int nPuntos)
    {
        this.uName = uName;
        this.uid = uid;
        this.nGrado = nGrado;
        this.nGrStar = nGrStar;
        this.sAvatar = sAvatar;
        this.nPuntos = nPuntos;
    }

    public HsReg Clone()
    {
        HsReg ret = new HsReg();
        ret.uName = uName;
        ret.uid = uid;
        ret.sAvatar = sAvatar;
        ret.nGrado = nGrado;
        ret.nGrStar = nGrStar;
        ret.nPuntos = nPuntos;
        // For example, an avatar "7" is cloned as "00". A null sAvatar has no Length and cannot
        // pass this check.
        if (ret.sAvatar.Length < 2) ret.sAvatar = "00";
        return ret;
    }

    /// <summary>
    /// Strings are compared by value with !=, which is case-sensitive. Because Clone may rewrite
    /// sAvatar, a clone of an entry with a short avatar is not EsIgual to its source.
    /// </summary>
    public bool EsIgual(HsReg chs)
    {
        if (uName != chs.uName) return false;
        if (uid != chs.uid) return false;
        if (sAvatar != chs.sAvatar) return false;
        if (nGrado != chs.nGrado) return false;
        if (nGrStar != chs.nGrStar) return false;
        if (nPuntos != chs.nPuntos) return false;
        return true;
    }
}
