/*
 * Serializable wrapper that keeps a reference to a string array.
 */
using System;

using UnityEngine;

[Serializable]
public class ArrayStrings
{
    public string[] arrayStrings;
    public ArrayStrings(string[] arrayStrings) { this.arrayStrings = arrayStrings; }
}
