using UnityEngine;

// textos del profesor, uno por idioma
public class DiccProfessor : MonoBehaviour
{
    public naveCtrlr player;
    public ArrayStrings[] arrLangs;

    public string Dicc(int ix)
    {
        return arrLangs[player.ixLangActual].arrayStrings[ix];
    }
}
