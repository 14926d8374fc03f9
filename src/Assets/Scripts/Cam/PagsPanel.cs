/*
 * Holds the settings for one panel: code, title, icon, colors, page RectTransforms and behavior
 * flags. It has no logic of its own.
 */
using UnityEngine;


public class PagsPanel : MonoBehaviour {
	public string cod;
	public int ixDiccTitulo = -1;
	public string titulo;
	public bool dragable;
    public bool resizable = true;
    public bool fondoShield = true;
    public RectTransform[] pags;
    public Sprite ico;
    public bool showIco = true;
    public Color colorIco = Color.white;
    public Color colorFondoPanel;
    public Color colorFondoShield;
    public int icoAccionPanel = -1;
    public int icoAccionPag = -1;
    public int pagActual = 0;
    public bool colorAuto = true;

}
