using System;
using System.Text;

// cifra la linea de configuracion que se guarda en il35.cfg (Liala) y la descifra al leerla (DesLiala)
[Serializable]
public class Srnd
{
    public int semilla = 35;

    public string Liala(string texto)
    {
        byte[] b = Encoding.UTF8.GetBytes(texto);
        Mezcla(b);
        return Convert.ToBase64String(b);
    }

    // una linea que no se puede descifrar da una cfg vacia (el llamador restaura la de fabrica)
    public string DesLiala(string texto)
    {
        byte[] b;
        try
        {
            b = Convert.FromBase64String(texto);
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        Mezcla(b);
        return Encoding.UTF8.GetString(b);
    }

    // xor con la serie pseudoaleatoria de la semilla
    void Mezcla(byte[] b)
    {
        uint x = (uint)semilla;
        for (int i = 0; i < b.Length; i++)
        {
            x = x * 1664525u + 1013904223u;
            b[i] ^= (byte)(x >> 24);
        }
    }
}
