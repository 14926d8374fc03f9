/*
 * Serializable wrapper that keeps a reference to a byte array.
 */
using System;

using UnityEngine;

[Serializable]
public class ArrayBytes
{
    public Byte[] bytes;
    public ArrayBytes(Byte[] bytes) { this.bytes = bytes; }
}
