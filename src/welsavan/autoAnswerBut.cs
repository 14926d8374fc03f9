/*
 * Each time it is enabled, shows goIL only when player.EsIlActivo() returns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class autoAnswerBut : MonoBehaviour
{
    public naveCtrlr  player;
    public GameObject goBut;
    public GameObject goZoomPan;
    public GameObject goIL;

   void OnEnable()
   {
      goIL.SetActive(player.EsIlActivo());
   }
}
