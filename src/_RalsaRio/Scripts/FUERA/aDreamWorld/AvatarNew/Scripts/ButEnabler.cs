/*
 * Activar turns the button on or off and sets the alpha of the border, text and icon to alfaActivo
 * or alfaInactivo, keeping each one's RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButEnabler : MonoBehaviour
{
    public Image Border;
    public Button boton;
    public Text texto;
    public Image ico;

    public RectTransform rectTransf;

    public float alfaActivo = 1f;
    public float alfaInactivo = .4f;
    
    public void Activar(bool on)
    {
        if (on)
        {
            Color col = Border.color;
            Border.color = new Color(col.r, col.g, col.b, alfaActivo);
            boton.enabled = true;
            col = texto.color;
            texto.color = new Color(col.r, col.g, col.b, alfaActivo);
            col = ico.color;
            ico.color = new Color(col.r, col.g, col.b, alfaActivo);
        }
        else
        {
            Color col = Border.color;
            Border.color = new Color(col.r, col.g, col.b, alfaInactivo);
            // A disabled Button component stops responding to clicks; the greyed look comes only
            // from the alpha values set here.
            boton.enabled = false;
            col = texto.color;
            texto.color = new Color(col.r, col.g, col.b, alfaInactivo);
            col = ico.color;
            ico.color = new Color(col.r, col.g, col.b, alfaInactivo);
        }
    }
}
