/*
 * Drives one selectable answer option in a game panel. Switching its toggle on highlights the
 * image and reports the option to gameCtrlr; switching it off restores it. It also decides whether
 * a pointer drag scrolls the view or drags the option's symbols: OnBeginDrag records the start
 * point and forwards to gameCtrlr.scroll, OnDrag picks between scrolling and a symbol drag from
 * the movement, and OnEndDrag hides the drag overlay. When a symbol drag starts,
 * answerCtrlr.ixlsSymbDrag is set to proplsSymbIx, which is how answer frames tell a prop drag is
 * active, and GeneraDragImage copies the option's frames into gameCtrlr's drag overlay.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Random = UnityEngine.Random;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Rect = UnityEngine.Rect;

public class AnotPropCtrlr : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler 
{
   public PgCtrlrGame2 gameCtrlr;
   public PanelAnswerCtrlr answerCtrlr;
   
   /// <summary>
   /// Activa and Desactiva return early when propTogle is null, so an option without a toggle
   /// ignores selection.
   /// </summary>
   public Toggle                      propTogle;
   public Image                       propTogleImage;

   public int                         propPista;
   public int                         propIx;
   /// <summary>
   /// Index into gameCtrlr.lsSymbs; a negative or out-of-range value makes OnBeginDrag and
   /// GeneraDragImage return without doing anything.
   /// </summary>
   public int                         proplsSymbIx;
    
   /// <summary>
   /// ResaltaMarcos walks outlineMarcos by its length and indexes shadowMarcos with the same index,
   /// so shadowMarcos needs at least as many entries.
   /// </summary>
   public Shadow[]               shadowMarcos;  //Opt
   public Outline[]              outlineMarcos; //Opt

   /// <summary>
   /// Reset to true at each drag start and end, and cleared in OnDrag once the movement passes
   /// gameCtrlr.minDeltaXtoDragTrues, so that gesture no longer counts as a click.
   /// </summary>
   public bool                   allowClick = true;

   public bool                   dragging;
   /// <summary>
   /// Largest single-axis distance from the start point seen so far in the current gesture; zeroed
   /// on begin and end.
   /// </summary>
   private float                 maxDelta;
   private float                 lastDeltax;
   private float                 lastDeltay;

   /// <summary>
   /// The start point and maxScrollY are refreshed only when gameCtrlr.allowDragSymbsTrues is set
   /// at drag start; otherwise the previous gesture's values remain.
   /// </summary>
   private float                 startScrollPosX;
   private float                 startScrollPosY;
   private float                 maxScrollY;

   /// <summary>
   /// Switching on here passes true to Activa, so gameCtrlr.AnotPropSelected receives the option
   /// rather than SymbSelect.
   /// </summary>
   public void OnToggleCLick()
   {
      if (propTogle == null) return;

      if (propTogle.isOn) //La acabo d activar
      {  
         Activa(true);
      }
      else  // Se desactiva
      {
         Desactiva();
      }
   }

   /// <summary>
   /// Acts on propTogle.isOn rather than the passed argument; Activa() uses its default Anot =
   /// true.
   /// </summary>
   public void ToggleChange(bool value)
   {
      value = propTogle.isOn;

      if (value) //La acabo d activar
      {  
         Activa();
      }
      else  // Se desactiva
      {
         Desactiva();
      }
   }

   /// <summary>
   /// The toggle is made non-interactable so clicking it again cannot switch it off; Desactiva is
   /// the path that re-enables it. Anot chooses which gameCtrlr callback receives this option.
   /// </summary>
   public void Activa(bool Anot = true)
   {
      if (propTogle == null) return;

      propTogleImage.sprite = gameCtrlr.spImgAnotResalt;
      propTogle.interactable = false;

      if (Anot)  gameCtrlr.AnotPropSelected(this);
      else       gameCtrlr.SymbSelect(this);
   }


   public void Desactiva()
   {
      if (propTogle == null) return;

      propTogleImage.sprite = gameCtrlr.spImgAnotNorm;
      if (propTogleImage != null)
      {
         var col = propTogleImage.color;
         // Forces full opacity whatever alpha the image had.
         col.a = 1;
         propTogleImage.color = col;
      }
      
      propTogle.interactable = true;
      // Setting isOn to false raises the toggle's onValueChanged listeners if it was on.
      propTogle.isOn = false;
   }

   /// <summary>
   /// Passing gameCtrlr.colMarcaNada switches every frame back to its shadow; any other colour
   /// shows the outline in that colour and hides the shadow. With no outlineMarcos nothing changes.
   /// </summary>
   public void ResaltaMarcos(Color c)
   {
      int nMarcos = outlineMarcos != null ? outlineMarcos.Length : 0;
      bool resetToNoColor = c == gameCtrlr.colMarcaNada;

      for (int k = 0; k < nMarcos; k++)
      {
         if (resetToNoColor)
         {
            outlineMarcos[k].enabled = false;
            shadowMarcos [k].enabled = true;
         }
         else
         {
            outlineMarcos[k].enabled = true;
            outlineMarcos[k].effectColor = c;
            shadowMarcos[k].enabled = false;
         }   
      }
   }

 #region DragEvents

   public void OnBeginDrag(PointerEventData eventData)
   {
      if (proplsSymbIx < 0) return;

      if (gameCtrlr == null) return;

      int nSymbs = gameCtrlr.lsSymbs != null ? gameCtrlr.lsSymbs.Count : 0;
      if (proplsSymbIx >= nSymbs) return;

      var symb = gameCtrlr.lsSymbs[proplsSymbIx];

      dragging = false;
      // Clears any prop-drag index left from before, so answer frames treat the gesture as no prop
      // drag until OnDrag starts one.
      answerCtrlr.ixlsSymbDrag = -1;

      allowClick = true;

      maxDelta = 0;

      if (gameCtrlr.allowDragSymbsTrues)
      {
         startScrollPosX = eventData.position.x;
         startScrollPosY = eventData.position.y;

         maxScrollY = 0;           
      }

      // Forwarded so the scroll view can scroll if the gesture never becomes a symbol drag.
      gameCtrlr.scroll.OnBeginDrag(eventData);
   }

   public void OnEndDrag(PointerEventData eventData)
   {
      // Resets drag state whether or not a symbol drag happened, then hides the overlay and ends
      // the scroll view's drag.
      dragging = false;
      answerCtrlr.ixlsSymbDrag = -1;
 
      maxDelta = 0;

      allowClick = true;

  
      gameCtrlr.rtDragTrues.gameObject.SetActive(false);
      gameCtrlr.scroll.OnEndDrag(eventData);
   }

   public void OnDrag(PointerEventData eventData)
   {
      float posX = eventData.position.x;
      // Example: start (100,200), now (160,215) gives deltaX 60 and deltaY 15.
      float deltaX = Mathf.Abs(Mathf.Abs(posX)-Mathf.Abs(startScrollPosX));

      float posY = eventData.position.y;
      float deltaY = Mathf.Abs(Mathf.Abs(posY)-Mathf.Abs(startScrollPosY));
      if (deltaY > maxScrollY) maxScrollY = deltaY;

      // Right or left scroll? Check the bigger direction.      
      var delta = deltaX > deltaY ? deltaX : deltaY;
    
      if (delta > maxDelta) maxDelta = delta;

      // Because maxDelta never falls during a gesture, moving back to the start point does not
      // make it a click again.
      if (maxDelta > gameCtrlr.minDeltaXtoDragTrues) allowClick = false;

      // A symbol drag starts at most once per gesture, when both flags allow it and the motion is
      // mostly horizontal. E.g. threshold 20 and factors 1 and 2: deltaX 30, deltaY 10, maxScrollY
      // 15 starts it; a maxScrollY of 45 earlier in the gesture blocks it for the rest of the
      // gesture.
      if (answerCtrlr.allowDragProps && gameCtrlr.allowDragSymbsTrues && 
         deltaX > gameCtrlr.minDeltaXtoDragTrues  && deltaY < gameCtrlr.minDeltaXtoDragTrues * gameCtrlr.minDeltaYtoDragFactor &&
         maxScrollY < gameCtrlr.minDeltaXtoDragTrues * gameCtrlr.maxDeltaYtoDragFactor && 
         !dragging)
      {
         dragging = true;
         answerCtrlr.ixlsSymbDrag = proplsSymbIx;

         GeneraDragImage();
         gameCtrlr.rtDragTrues.gameObject.SetActive(true);
      }

      // While dragging, the overlay follows the mouse and the scroll view gets no drag events;
      // until then every drag event goes to the scroll view.
      if (dragging)
      {
          Canvas canvas = gameCtrlr.player.mainCanvasCanvas;
          // Overlay canvases take screen coordinates directly; other render modes convert the
          // mouse point through the canvas camera into a world position.
          if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
          {
             gameCtrlr.rtDragTrues.transform.position = Input.mousePosition;
          }
          else
          {
             Vector2 localPoint;
             RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out localPoint);
             gameCtrlr.rtDragTrues.transform.position = canvas.transform.TransformPoint(localPoint);
          }

         // ChkDragPag receives the overlay's anchored x after it has moved.
         gameCtrlr.ChkDragPag(gameCtrlr.rtDragTrues.anchoredPosition.x);
      }
      else
      {
         gameCtrlr.scroll.OnDrag(eventData);
      }
   }

   /// <summary>
   /// Sizes the overlay to the first answer image and fills up to four frame and symbol pairs laid
   /// out by symb.ixProp: 0 one cell, 1 two side by side, 3 two stacked, 4 a 2x2 grid with empty
   /// cells hidden. Other ixProp values only resize the overlay. Every shown frame and symbol gets
   /// alpha dragStartAlpha.
   /// </summary>
   void GeneraDragImage()
   {
      if (proplsSymbIx < 0) return;
      if (gameCtrlr == null) return;

      int nSymbs = gameCtrlr.lsSymbs != null ? gameCtrlr.lsSymbs.Count : 0;
      if (proplsSymbIx >= nSymbs) return;

      var symb = gameCtrlr.lsSymbs[proplsSymbIx];
      
      float sizex = answerCtrlr.imagenesRect[0].rect.width;
      float sizey = answerCtrlr.imagenesRect[0].rect.height;
      
      gameCtrlr.rtDragTrues.sizeDelta = new Vector2(sizex,sizey);
     
      if (symb.ixProp == 0)
      {
         RectTransform rt = gameCtrlr.imDragMarcos[0].transform.GetComponent<RectTransform>();
         rt.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
         rt.anchoredPosition = new Vector2(0, 0);

         // The symbol's sprite and colour come from the first child Image of each outline frame,
         // so each outlineMarcos entry used needs such a child.
         var im = outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();
  
         gameCtrlr.imDragSymbs[0].sprite = im.sprite;
         gameCtrlr.imDragSymbs[0].color  = im.color;

         // Unused overlay frames are hidden so frames from an earlier drag do not stay visible.
         for(int k=0; k<4; k++)
         {
            if (k == 0)
            {
               gameCtrlr.imDragMarcos[k].gameObject.SetActive(true);
               var col = gameCtrlr.imDragMarcos[k].color;
               col.a = gameCtrlr.dragStartAlpha;
               gameCtrlr.imDragMarcos[k].color = col;

               col = gameCtrlr.imDragSymbs[k].color;
               col.a = gameCtrlr.dragStartAlpha;
               gameCtrlr.imDragSymbs[k].color = col;
            }
            else gameCtrlr.imDragMarcos[k].gameObject.SetActive(false);
         }                
      }

      if (symb.ixProp == 1)
      {
         RectTransform rt = gameCtrlr.imDragMarcos[0].transform.GetComponent<RectTransform>();
         rt.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
         rt.anchoredPosition = new Vector2(0, 0);

         var im = outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();
  
         gameCtrlr.imDragSymbs[0].sprite = im.sprite;
         gameCtrlr.imDragSymbs[0].color  = im.color;

         rt = gameCtrlr.imDragMarcos[1].transform.GetComponent<RectTransform>();
         rt.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
         // The second cell sits at the x gap between the first two answer images, so the pair
         // keeps the grid spacing.
         float deltax = answerCtrlr.imagenesRect[1].anchoredPosition.x - answerCtrlr.imagenesRect[0].anchoredPosition.x;
         rt.anchoredPosition = new Vector2(deltax, 0);

         im = outlineMarcos[1].transform.GetChild(0).GetComponent<Image>();
  
         gameCtrlr.imDragSymbs[1].sprite = im.sprite;
         gameCtrlr.imDragSymbs[1].color  = im.color;

         for(int k=0; k<4; k++)
         {
            if (k <= 1)
            {
               gameCtrlr.imDragMarcos[k].gameObject.SetActive(true);
               var col = gameCtrlr.imDragMarcos[k].color;
               col.a = gameCtrlr.dragStartAlpha;
               gameCtrlr.imDragMarcos[k].color = col;

               col = gameCtrlr.imDragSymbs[k].color;
               col.a = gameCtrlr.dragStartAlpha;
               gameCtrlr.imDragSymbs[k].color = col;
            }
            else gameCtrlr.imDragMarcos[k].gameObject.SetActive(false);
         }                
      } 

      if (symb.ixProp == 3) // [0] -> [3]
      {                    // [1] -> [4]
         RectTransform rt = gameCtrlr.imDragMarcos[0].transform.GetComponent<RectTransform>();
         rt.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
         rt.anchoredPosition = new Vector2(0, 0);

         var im = outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();

         gameCtrlr.imDragSymbs[0].sprite  = im.sprite;
         gameCtrlr.imDragSymbs[0].color   = im.color;

         rt = gameCtrlr.imDragMarcos[1].transform.GetComponent<RectTransform>();
         rt.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
         // Index colsAnswrs picks the image one row below [0] when images are stored row by row;
         // its y difference becomes the second cell's offset.
         int qCols = answerCtrlr.colsAnswrs;
         int poz1 = qCols; 
         float deltax = answerCtrlr.imagenesRect[poz1].anchoredPosition.y - answerCtrlr.imagenesRect[0].anchoredPosition.y;
         rt.anchoredPosition = new Vector2(0, deltax);

         im = outlineMarcos[1].transform.GetChild(0).GetComponent<Image>();
  
         gameCtrlr.imDragSymbs[1].sprite = im.sprite;
         gameCtrlr.imDragSymbs[1].color  = im.color;

         for(int k=0; k<4; k++)
         {
            if (k <=1 )
            {
               gameCtrlr.imDragMarcos[k].gameObject.SetActive(true);
               var col = gameCtrlr.imDragMarcos[k].color;
               col.a = gameCtrlr.dragStartAlpha;
               gameCtrlr.imDragMarcos[k].color = col;

               col = gameCtrlr.imDragSymbs[k].color;
               col.a = gameCtrlr.dragStartAlpha;
               gameCtrlr.imDragSymbs[k].color = col;
            }
            else gameCtrlr.imDragMarcos[k].gameObject.SetActive(false);
         }         
      }    

      else if (symb.ixProp == 4) // [0] -> [1]
      {                          // [2] -> [3]

         // A cell counts as filled when its isims entry has a main or secondary value id of zero
         // or more; frames of empty cells are hidden.
         var haySim = new bool[4];
         for (int k = 0; k < 4; k++)
         {
            var sim = symb.isims[k];
            haySim[k] = sim.idValorPpal >= 0 || sim.idValorSec >= 0;
         }

         Vector2 siz = answerCtrlr.imagenesRect[0].sizeDelta;
         float dx = answerCtrlr.imagenesRect[1].anchoredPosition.x                   - answerCtrlr.imagenesRect[0].anchoredPosition.x;
         float dy = answerCtrlr.imagenesRect[answerCtrlr.colsAnswrs].anchoredPosition.y - answerCtrlr.imagenesRect[0].anchoredPosition.y;
         for(int k=0; k<4; k++)
         {
            if (!haySim[k])
            {
               gameCtrlr.imDragMarcos[k].gameObject.SetActive(false);
               continue;
            }

            RectTransform rt = gameCtrlr.imDragMarcos[k].transform.GetComponent<RectTransform>();
            rt.sizeDelta = siz;

            // k 0 and 2 stay in the left column, 1 and 3 shift by dx; k 0 and 1 stay on the top
            // row, 2 and 3 shift by dy. E.g. dx 110, dy -110 puts k=3 at (110,-110).
            float x = (k == 0 || k == 2) ? 0 : dx;
            float y = (k == 0 || k == 1) ? 0 : dy;
            rt.anchoredPosition = new Vector2(x,y);

            var im = outlineMarcos[k].transform.GetChild(0).GetComponent<Image>();
      
            gameCtrlr.imDragSymbs[k].sprite          = im.sprite;
            gameCtrlr.imDragSymbs[k].color           = im.color;

            var col = gameCtrlr.imDragMarcos[k].color;
            col.a = gameCtrlr.dragStartAlpha;
            gameCtrlr.imDragMarcos[k].color = col;

            col = gameCtrlr.imDragSymbs[k].color;
            col.a = gameCtrlr.dragStartAlpha;
            gameCtrlr.imDragSymbs[k].color = col;

            gameCtrlr.imDragMarcos[k].gameObject.SetActive(true);
         }      
      }        
   }
 #endregion
}
