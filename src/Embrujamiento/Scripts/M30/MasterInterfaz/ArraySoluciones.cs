/*
 * Two serializable wrappers around lists of solutions: one holds ArrayV2i entries and the other
 * holds ArrayInts entries. Each list-taking constructor keeps the caller's list itself.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class ArraySoluciones
{
    public List<ArrayV2i> listSoluciones;
    public ArraySoluciones() { listSoluciones = new List<ArrayV2i>(); }
    public ArraySoluciones(List<ArrayV2i> listSoluciones) { this.listSoluciones = listSoluciones; }
}

[Serializable]
public class ArrayISols
{
    public List<ArrayInts> listSoluciones;
    public ArrayISols() { listSoluciones = new List<ArrayInts>(); }
    public ArrayISols(List<ArrayInts> listSoluciones) { this.listSoluciones = listSoluciones; }

}
