using UnityEngine;

    /// <summary>
    /// Counters for DD solutions; they start at zero and dPI starts empty.
    /// </summary>
    [System.Serializable]
    public class InfoSolsDD {
    public int nDD;     // total de soluciones DD
    public int nDE;     // al menos una desigualdad estricta
    public string dPI;  // al menos una desigualdad con paso impar
    public int deF;     // desigualdad con la fuerza menor
    public InfoSolsDD() {
        nDD = 0;
        nDE = 0;
        dPI = string.Empty;
        deF = 0;
    }
}
