using UnityEngine;
using UnityEngine.UI;

// panel de puntuaciones maximas del circuito actual (player.scoreActual)
public class HsScreenCtrlr : MonoBehaviour
{
    public naveCtrlr player;
    public HsRegArray[] hsWorld;    // puntuaciones de fabrica del mundo, una por circuito
    public bool hsHasChanged;

    [Space(10)]
    public Text txTitulo;
    public Text[] txNombres;
    public Text[] txPuntos;

    public void UpdatePanelHs()
    {
        HsReg[] score = player.scoreActual != null ? player.scoreActual.score : new HsReg[0];
        for (int i = 0; i < txNombres.Length; i++)
        {
            bool hay = i < score.Length;
            txNombres[i].text = hay ? (i + 1) + ". " + score[i].uName : string.Empty;
            txPuntos[i].text = hay ? score[i].nPuntos.ToString() : string.Empty;
        }
        hsHasChanged = false;
    }

    public void UpdateTitPanelHs()
    {
        txTitulo.text = player.cfgActual.gameCircuitActual.cName;
    }

    // vacia el panel hasta que se asigne la nueva puntuacion
    public void ResetPanelHsLast()
    {
        for (int i = 0; i < txNombres.Length; i++)
        {
            txNombres[i].text = string.Empty;
            txPuntos[i].text = string.Empty;
        }
        hsHasChanged = true;
    }
}
