/*
 * Serializable wrapper around an InfSim array; the array-taking constructor keeps the caller's
 * reference.
 */
using System;
using UnityEngine;

[Serializable]
public class ArrayInfSim
{
    public InfSim[] arrayInfSim;
    public ArrayInfSim(int n) { arrayInfSim = new InfSim[n]; }
    public ArrayInfSim(InfSim[] arrayInfSim) { this.arrayInfSim = arrayInfSim; }
}
