/*
 * A colour with integer channels on a 0..255 scale that converts to Unity's Color.
 */
using System;

using UnityEngine;

[Serializable]
public class rgba
{
    public int r;
    public int g;
    public int b;
    public int a;

    public rgba(int r, int g, int b, int a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    // alfa como fraccion 0..1
    public rgba(int r, int g, int b, float a) { this.r = r; this.g = g; this.b = b; this.a = Mathf.RoundToInt(a * 255f); }

    public rgba Clone()
    {
        return new rgba(r, g, b, a);
    }

    public Color ToColor()
    {
        // Divides each channel by 255; an alpha of 0.5 given to the float constructor is stored as
        // 128, which comes back here as about 0.502.
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
