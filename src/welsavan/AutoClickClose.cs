/*
 * Closes a panel when it is clicked. If selButOrigen is set, it sends that control a submit event
 * so the control handles the closing; otherwise it shrinks this object's width to zero over
 * timeAnim seconds and then deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Random = UnityEngine.Random;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;


public class AutoClickClose : MonoBehaviour, IPointerClickHandler
{
    public  Selectable selButOrigen;
    public  float      timeAnim = 0.3f;

    public void OnPointerClick(PointerEventData pointerEventData)
    {
       Close();        
    }

    public void Close()
    {
       if (selButOrigen != null)
       {
          ExecuteEvents.Execute(selButOrigen.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
       }
       else
       {
         // La animación de cierre
         RectTransform rt = gameObject.GetComponent<RectTransform>();
        
         // Coroutines start only on an active object, so an already hidden panel is left alone.
         if (rt != null && gameObject.activeInHierarchy)
         StartCoroutine(DoFillOutPanel(rt, timeAnim));
      }
    }

       private IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
    {
       float duration = timeToFill;
       float starttime = Time.time;
       rt.localScale = new Vector3(1, 1, 1);
       while (Time.time - starttime <= duration)
       {
          float t = (Time.time - starttime)/ duration;
          // Width factor cos(t·π/2): 1 at the start, about 0.71 halfway and 0 at the end.
          float factor = Mathf.Lerp(0, 1, Mathf.Cos(t * Mathf.PI*0.5f));
          rt.localScale = new Vector3(factor, 1, 1);   
          yield return new WaitForSeconds(0.0f);
       }
       rt.localScale = new Vector3(0, 1, 1);

       rt.gameObject.SetActive(false);
    }


}
