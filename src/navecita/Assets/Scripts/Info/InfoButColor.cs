/*
 * When enabled, colours imagen with colorPagSelecc if player.panelActivo equals infoPag, otherwise
 * colorNormal. A missing image or player leaves it unchanged.
 */
using UnityEngine;

public class InfoButColor : MonoBehaviour{

    public naveCtrlr player;
    public int infoPag;

    public UnityEngine.UI.Image imagen;
    public Color colorNormal;
    public Color colorPagSelecc;
    
    void OnEnable()
    {
        if(imagen == null){
            return;
        }
        if(player == null){
            return;
        }
        if (player.panelActivo != infoPag)
        {
            imagen.color = colorNormal;
        }
        else
        {
            imagen.color = colorPagSelecc;
        }  
    }


}
