/*
 * Serializable sprite layout data. iSpAv places one sprite at a pixel offset and size with a
 * colour index, ArrayiSpAv groups them with a description and a colour index of its own, and
 * iPnlAv lists references into those groups as V2i pairs. ArrayiSpAv can keep the caller's array
 * or copy it entry by entry, while iPnlAv.Clone shares its reference array.
 */
using UnityEngine;
using System;

[Serializable]
public class iSpAv
{
    public Sprite   sp;             // normalmente tipo avatar o panel. utilizado por PanelAvatar
    public int      dx;             // posiciones en px iniciales respecto del panel avatar padre
    public int      dy;
    public int      w;
    public int      h;
    public int      ixToPanelColor; // indice al array arrayColors en panelAvatar para colorear el objeto

    /// <summary>
    /// The default is no sprite at offset 0,0 with a 128 by 128 size and colour index 0.
    /// </summary>
    public iSpAv() { sp = null; dx = 0; dy = 0; w = 128; h = 128; ixToPanelColor = 0; }

    public iSpAv(Sprite sp, int dx, int dy, int w, int h, int ixToPanelColor)
    {
        this.sp             = sp;
        this.dx             = dx;
        this.dy             = dy;
        this.w              = w;
        this.h              = h;
        this.ixToPanelColor = ixToPanelColor;
    }
    /// <summary>
    /// Copies the fields into a new iSpAv, but the Sprite is the same object in both.
    /// </summary>
    public iSpAv Clone() { return new iSpAv(sp, dx, dy, w, h, ixToPanelColor); }
}

[Serializable]
public class ArrayiSpAv
{
    public string           descrip;
    public int              ixToPanelColor; // indice a los arrayColors en panelAvatar para los colores rgb de los avatares
    public iSpAv[]          arrayiSpAv;
    public ArrayiSpAv(iSpAv[] arrayiSpAv, int ixToPanelColor, string descrip)
    {
        this.arrayiSpAv         = arrayiSpAv;
        this.ixToPanelColor     = ixToPanelColor;
        this.descrip            = descrip;
    }

    /// <summary>
    /// With clone false this acts like the three-argument constructor. With clone true the array is
    /// rebuilt from a Clone of each entry, so later field edits to the source entries don't reach
    /// this object.
    /// </summary>
    public ArrayiSpAv(iSpAv[] arrayiSpAv, int ixToPanelColor, string descrip, bool clone)
    {
        if (!clone)
        {
            this.arrayiSpAv         = arrayiSpAv;
            this.ixToPanelColor     = ixToPanelColor;
            this.descrip            = descrip;
            return;
        }

        // When cloning, a null or empty source yields an empty array, never null.
        if (arrayiSpAv == null) { this.arrayiSpAv = new iSpAv[0]; this.ixToPanelColor = ixToPanelColor; this.descrip = descrip; return; }
        int n = arrayiSpAv.Length;

        if (n == 0) { this.arrayiSpAv = new iSpAv[0]; this.ixToPanelColor = ixToPanelColor; this.descrip = descrip; return; }

        this.descrip        = descrip;
        this.ixToPanelColor = ixToPanelColor;
        this.arrayiSpAv     = new iSpAv[n];

        for (int i = 0; i < n; i++)
        {
            // Every entry of a non-empty source must be non-null, since Clone is called on each
            // one.
            this.arrayiSpAv[i] = arrayiSpAv[i].Clone();
        }
    }
}

[Serializable]
public class iPnlAv
{
    public string	descrip;
    public int		vh;
    public int		ixToPanelColor;

    public V2i[]	refToiSpAv;	// referencia al array de spavs (array de spavs, idx)
    /// <summary>
    /// The defaults are an empty description, vh 2, colour index 0 and an empty reference array.
    /// </summary>
    public iPnlAv() { descrip = string.Empty; vh = 2; ixToPanelColor = 0; refToiSpAv = new V2i[0]; }
    public iPnlAv(string descrip, int vh, int ixToPanelColor, V2i[] refToiSpAv)
    {
        this.descrip        = descrip;
        this.vh             = vh;
        this.ixToPanelColor = ixToPanelColor;
        this.refToiSpAv     = refToiSpAv;
    }

    /// <summary>
    /// The clone shares the same refToiSpAv array, so replacing an element through either object
    /// shows in both.
    /// </summary>
    public iPnlAv Clone() { return new iPnlAv(descrip, vh, ixToPanelColor, refToiSpAv); }
}
