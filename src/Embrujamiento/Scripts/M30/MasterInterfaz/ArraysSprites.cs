/*
 * Serializable pairing of a Sprite array with a description string, both stored by reference
 * exactly as passed in.
 */
using System;

using UnityEngine;

[Serializable]
public class ArraySprites
{
    public UnityEngine.Sprite[] arraySprites;
    public string descrip;

    public ArraySprites(string descrip, UnityEngine.Sprite[] arraySprites)
    {
        this.descrip        = descrip;
        this.arraySprites	= arraySprites;
    }
}
