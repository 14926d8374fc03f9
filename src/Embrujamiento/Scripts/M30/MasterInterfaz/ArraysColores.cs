/*
 * Serializable pairing of a Color array with a description string, both stored as passed.
 */
using System;

using UnityEngine;

[Serializable]
public class ArrayColors
{
    public Color[]  arrayColors;
    public string   descrip;
    public ArrayColors(string descrip, Color[] arrayColors)
    {
        this.descrip    = descrip;
        this.arrayColors = arrayColors;
    }
}
