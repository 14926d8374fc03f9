using UnityEngine;

// contador animado de puntos: el mismo rodillo de digitos que TimmerCounter, en decimal
public class PuntuacionCounter : TimmerCounter
{
    public PuntuacionCounter() {
        sepChar = string.Empty;
        leads0HMS = false;
    }

    public override void TimeToDIgits(float num, int[] an) {
        int v = Mathf.RoundToInt(num);
        for (int ii = 0; ii < nDigits; ii++) {
            an[ii] = v % 10;
            v /= 10;
        }
    }

    // anima los digitos hasta el nuevo valor
    public void SetValorTo(int nuevoValor) {
        SetValor(nuevoValor);
    }
}
