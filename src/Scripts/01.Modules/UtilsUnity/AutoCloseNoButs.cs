using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Closes a panel either by submitting its originating button or by shrinking the panel and then
/// deactivating it.
/// </summary>
public class AutoCloseNoButs : MonoBehaviour
{
    public Selectable selButOrigen;
    public float timeAnim = .3f; //la animacion de cierre se da por terminado en t=1, antes es solo una curvatura. Si es con el boton originario cualquiera de las dos opciones son validas

    public void Close()
    {
        if (selButOrigen != null)   //mejor si es mediante el boton de origen, por si es un panel con resultado (respuesta acertada)
            ExecuteEvents.Execute(selButOrigen.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        else
        {
            RectTransform rt = gameObject.GetComponent<RectTransform>();
            // A coroutine cannot start on an inactive object, so an inactive panel is left as is.
            if (rt != null && gameObject.activeInHierarchy)
                StartCoroutine(DoFillOutPanel(rt, timeAnim));
        }
    }

    protected IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
    {
        float duration = timeToFill;
        float starttime = Time.time;
        rt.localScale = new Vector3(1, 1, 1);
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration)
                break;

            float t = ctime / duration;
            // Scale follows a cosine from 1 down to 0 over timeToFill. At t = 0.5 it is about
            // 0.71.
            float factor = Mathf.Lerp(0, 1, Mathf.Cos(t * Mathf.PI * .5f));
            rt.localScale = new Vector3(factor, factor, 1);

            yield return new WaitForSeconds(0);
        }
        // Ends collapsed on X, then hidden.
        rt.localScale = new Vector3(0, 1, 1);
        rt.gameObject.SetActive(false);
    }
}
