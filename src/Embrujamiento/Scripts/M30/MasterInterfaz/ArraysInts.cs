/*
 * Serializable wrapper that keeps a reference to an int array.
 */
using System;

using UnityEngine;

[Serializable]
public class ArrayInts
{
    public int[] arrayInts;
    public ArrayInts(int[] arrayInts) { this.arrayInts = arrayInts; }
}
