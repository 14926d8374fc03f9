using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hint button that passes itself to the hint panel and reports its index to the game or info
/// controller.
/// </summary>
public class BtHelpPista : MonoBehaviour
{
    public naveCtrlr player;
    public PistasHelp pistahelpCtrlr;
    public PnlCtrltGame gamectrlr;
    public PnlCtrlInfo infoctrlr;

    //puestos de control
    public int orden; //0 es el primero
    
    //valores de pista
    public int tipoPista; //-1-decision tflag, 0-leelo tf, 1-desplaza texto, 2-desplaza temas, 3-fuentes 
    public bool pistaTf;
    public int numPistas;
    public RectTransform rt;
    public Color rtColorOrig;
    public float posY;
    public float sizeY;


    public void OnClick()
    {
        Debug.Log("click pista: " + orden + " ; tipoPista: " + tipoPista + "  ; pistaTf: " + pistaTf + "  ;  numPistas: " + numPistas + "  ; posY: " + posY + "  ; sizeY: " + sizeY + "  ; rt: " + rt.name);
        
        // The panel opens first. gamectrlr takes priority over infoctrlr, and if both are null
        // only the panel opens.
        pistahelpCtrlr.Open(this);

        if(gamectrlr != null)
            gamectrlr.ExternalPistasSel(orden - 1); //el origen es 0
        else if (infoctrlr != null)
            infoctrlr.ExternalPistasSel(orden - 1); //el origen es 0
    }
}
