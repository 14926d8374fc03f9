/*
 * Every frame copies rtFrom's width and/or height, plus deltaX or deltaY, onto rtTo; an axis whose
 * flag is off keeps rtTo's own size.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoAjustHeight : MonoBehaviour
{
   public RectTransform rtFrom;
   public RectTransform rtTo;

   public bool copyW = false;
   public float deltaX;
   public bool copyH = true;
   public float deltaY;

   void Update()
   {
      rtTo.sizeDelta = new Vector2(copyW ? rtFrom.sizeDelta.x + deltaX : rtTo.sizeDelta.x, copyH ? rtFrom.sizeDelta.y + deltaY : rtTo.sizeDelta.y);    
   }
}
