/*
 * Serializable wrapper for a list of Pista objects; the list-taking constructor keeps the caller's
 * list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class ArrayIPistas
{
    public List<Pista> listPistas;
    public ArrayIPistas() { listPistas = new List<Pista>(); }
    public ArrayIPistas(List<Pista> listPistas) { this.listPistas = listPistas; }
}
