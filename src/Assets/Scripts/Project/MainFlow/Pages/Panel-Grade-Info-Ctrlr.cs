/*
 * Holds one grade entry's UI references and its index, and a click forwards that index to the
 * owning PanelGrades.
 */
using UnityEngine;
using UnityEngine.UI;


public class PanelGrade : MonoBehaviour {
    public PanelGrades panelgrades;
    public int indice;
    public RectTransform rtGradeRect;
    public Image iGradeBorder;
    public Image iPctgGames;
    public Text iGradePuntos;
    public Image iGradeImg;
    public Image iPctgPuntos;
    public Image iGradeStar;
    public Image iGradeStar2;
    public Image iGradeStar3;
    public Image iGradeStar4;
    public Image iGradeActivo;
    public Image iGradeActivo2;
    public Image iGradeActual;
    public Image iGradeActual2;
    public Image iGradeBorderSel;

    /// <summary>
    /// When panelgrades is unassigned the click is dropped instead of throwing.
    /// </summary>
    public void panelClick(){
        if(panelgrades != null)
        {
            panelgrades.GradeSelecc(indice);
        }
    }
}
