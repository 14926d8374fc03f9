/*
 * Serializable wrapper for an AnotPropCtrlr array: it is empty by default, or sized with null
 * slots.
 */
using System;

[Serializable]
public class ArrayAnotPropCtrlr
{
    public AnotPropCtrlr[] arrayPropsCtrlrs;

	public ArrayAnotPropCtrlr() { arrayPropsCtrlrs = new AnotPropCtrlr[0]; }
	public ArrayAnotPropCtrlr(int cuantos) { arrayPropsCtrlrs = new AnotPropCtrlr[cuantos]; }
}
