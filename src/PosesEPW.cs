/*
 * Screen layout settings for three elements, marked by the prefixes V, H and E. Each element has a
 * position, a size, a scale, an active flag and a maximum font value, plus an escenario number.
 * The defaults give zero positions and sizes, unit scale, all three elements active and a font cap
 * of 240. Clone runs the default constructor and then copies every field in its initializer. All
 * fields are value types, so the copy is fully independent.
 */
using UnityEngine;

[System.Serializable]
public class PosesEPW
{
    public int escenario;
    public float VposX;
    public float VposY;
    public float HposX;
    public float HposY;
    public float EposX;
    public float EposY;
    public float Vwidth;
    public float Vheight;
    public float Hwidth;
    public float Hheight;
    public float Ewidth;
    public float Eheight;
    /// <summary>
    /// Scale factors default to 1, which leaves an element at its size; zero-size defaults are kept
    /// as separate fields.
    /// </summary>
    public float HScaleX;
    public float HScaleY;
    public float EScaleX;
    public float EScaleY;
    public float VScaleX;
    public float VScaleY;
    public bool Hactivo;
    public bool Eactivo;
    public bool Vactivo;
	/// <summary>
	/// The three font caps are ints, unlike the float layout fields, and each defaults to 240.
	/// </summary>
	public int HmaxFont;
	public int EmaxFont;
	public int VmaxFont;

    public PosesEPW() 
    {
        escenario = 0;
        VposX = 0f;
        VposY = 0f;
        HposX = 0f;
        HposY = 0f;
        EposX = 0f;
        EposY = 0f;
        Vwidth = 0f;
        Vheight = 0f;
        Hwidth = 0f;
        Hheight = 0f;
        Ewidth = 0f;
        Eheight = 0f;
        HScaleX = 1f;
        HScaleY = 1f;
        EScaleX = 1f;
        EScaleY = 1f;
        VScaleX = 1f;
        VScaleY = 1f;
        Hactivo = true;
        Eactivo = true;
        Vactivo = true;
		HmaxFont = 240;
		VmaxFont = 240;
		EmaxFont = 240;

    }

	public PosesEPW Clone()
	{
		// Each field in the initializer overwrites the default set by the constructor. A new field
		// must be added here too, or clones will keep its default.
		return new PosesEPW()
		{
			escenario = escenario,
			VposX = VposX, 
			VposY = VposY, 
			HposX = HposX, 
			HposY = HposY, 
			EposX = EposX, 
			EposY = EposY, 
			Vwidth = Vwidth, 
			Vheight = Vheight, 
			Hwidth = Hwidth, 
			Hheight = Hheight, 
			Ewidth = Ewidth, 
			Eheight = Eheight,
			Hactivo = Hactivo,
			Eactivo = Eactivo,
			Vactivo = Vactivo,
			HScaleX = HScaleX,
			HScaleY = HScaleY,
			EScaleX = EScaleX,
			EScaleY = EScaleY,
			VScaleX = VScaleX,
			VScaleY = VScaleY,
			HmaxFont = HmaxFont,
			EmaxFont = EmaxFont,
			VmaxFont = VmaxFont
		};
	}
}
