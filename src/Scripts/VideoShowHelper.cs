/*
 * Stores inspector-set references, a language index and text, a name string and time per game, and
 * a load time; no methods use them.
 */
using UnityEngine;

public class VideoShowHelper : MonoBehaviour
{
    public naveCtrlr player;
    public PgCtrlrGame2 game2ctrlr;
    public PanelAnswerCtrlr pnlAnswers;

    [Space(10)]
    public int qLang=0;
    public string tLang;

    [Space(10)]
    public string fnameGame1 = "G2b";
    public string fnameGame2 = "G2";
    public string fnameGame3 = "G3";

    public float timeCarga=2;
    public float timeGame1 = 15;
    public float timeGame2 = 15;
    public float timeGame3 = 30;
}
