using System;

[Serializable]
public struct V2i
{
    public int i;   // elemento principal (-1: ninguno)
    public int f;   // elemento secundario / color (-1: ninguno)

    public V2i() { i = -1; f = -1; }
    public V2i(int i, int f) { this.i = i; this.f = f; }

    public bool Equal(V2i o)
    {
        return i == o.i && f == o.f;
    }

    // -1 en cualquiera de los dos lados vale como comodin
    public bool Compatible(V2i o)
    {
        if (i != -1 && o.i != -1 && i != o.i) return false;
        if (f != -1 && o.f != -1 && f != o.f) return false;
        return true;
    }

    // en las variables sencillas solo cuenta el principal
    public bool CompatibleColor(V2i o, bool sencilla)
    {
        if (i != -1 && o.i != -1 && i != o.i) return false;
        if (sencilla) return true;
        if (f != -1 && o.f != -1 && f != o.f) return false;
        return true;
    }
}

[Serializable]
public struct V3i
{
    public int x;
    public int y;
    public int z;

    public V3i(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
}
