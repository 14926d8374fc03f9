/*
 * Makes one answer cell a click and drop target for PanelAnswerCtrlr, identified by indice. Each
 * pointer event first checks answrCtrlr.ixlsSymbDrag: while a prop drag is active (zero or more)
 * it passes the cell index to the controller's prop-drop methods and stops. Otherwise it handles a
 * symbol drag, raising the shared answrCtrlr.imDrag to full opacity while a permitted target is
 * hovered and returning it to dragStartAlpha on exit or drop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Random = UnityEngine.Random;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;


public class AnswerFrame : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public PanelAnswerCtrlr answrCtrlr;
    public int               indice;
    public float             timeToHold = 1.0f;

    private float lastTimePointerDn = 0;
    private bool imActivada;

    public void SetIndice(int qIndice)
    {
        indice = qIndice;
    }

    public int GetIndice()
    {
        return indice;

    }
    /// <summary>
    /// The button callback and the pointer click report the same selection.
    /// </summary>
    public void OnClick()
    {
        answrCtrlr.SetAnswerSelect(indice);
    }

     public void OnPointerClick(PointerEventData eventData)
    {
        answrCtrlr.SetAnswerSelect(indice);
    }

   void ResetImg()
   {
      // Stops any coroutine running on this component before restoring the alpha.
      StopAllCoroutines();

      var im = answrCtrlr.imDrag;
      if (im != null)
      {
         var col = im.color;
         col.a = answrCtrlr.dragStartAlpha;
         im.color = col;
      }

      imActivada = false;
   }

   void ActivaImg()
   {
      var im = answrCtrlr.imDrag;
      if (im != null)
      {
         var col = im.color;
         col.a = 1;
         im.color = col;
      }
      imActivada = true;
   }

    public void OnDrop(PointerEventData eventData)
    {
        // Prop drops return before ResetImg, so imDrag's alpha is left unchanged for them.
        if (answrCtrlr.ixlsSymbDrag >= 0)
        {
            answrCtrlr.DropProp(indice);
            return;
        }


       ResetImg();

       // Symbol drops reach SymbDrop only while answrCtrlr.symbDragging is set.
       if (answrCtrlr.symbDragging) answrCtrlr.SymbDrop(indice);
    }

    //Called when mouse enter this component
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (answrCtrlr.ixlsSymbDrag >= 0)
        {
            answrCtrlr.DropPropAllowed(indice);
            return;
        }

        if (!answrCtrlr.DropAllowed(indice)) return;

       ActivaImg();
    }

    //Called when mouse exit this component
    public void OnPointerExit(PointerEventData eventData)
    {
        if (answrCtrlr.ixlsSymbDrag >= 0)
        {
            answrCtrlr.ActivaDropProp(false);
            return;
        }

       // imActivada is set only after an enter passed DropAllowed, so leaving a refused cell
       // leaves imDrag alone.
       if (imActivada) ResetImg();
    }

    /// <summary>
    /// Loops until stopped, ramping img's alpha from dragFlashAlpha0 to dragFlashAlpha1 over
    /// timeToFill seconds and then restarting; StopAllCoroutines in ResetImg ends it.
    /// </summary>
    private IEnumerator DoColorFlash(Image img, float timeToFill)
    {
       var color = img.color;
       float duration = timeToFill;
       float starttime = Time.time;
       float factor = 0.0f;
       while (true)
       {
          starttime = Time.time;//StartTime always = current time
          //you don't want timer reseting every time loop ended
          while (Time.time - starttime <= duration)
          {
             float t = (Time.time - starttime)/ duration;
             factor = Mathf.Lerp(answrCtrlr.dragFlashAlpha0, answrCtrlr.dragFlashAlpha1 , t);
             color.a = factor;
             img.color = color;
             yield return new WaitForEndOfFrame();
          }
       }
    }
}
