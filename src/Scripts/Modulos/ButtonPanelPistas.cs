using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//============================================================
//
//	Panel que se despliega debajo del botón asociado 
//	https://stackoverflow.com/questions/29721695/smoothly-animating-unity-ui-for-smooth-inventory-slide-open-and-closed
//
//============================================================
public class ButtonPanelPistas : IpopUp, IPointerDownHandler
{
    public GameObject winPanel;         // La ventana con los botones del btPanel
    public PgSupervisor pageSupervisor;
    public PgCtrlrGame2 pageCtrlr;

    [Space(10)]     // Separa colors de control
    public float timeToFadeIn = 0.25f;
    public float timeToFadeOut = 0.25f;
    public Color colorOn = Color.grey;
    public Color colorOff = Color.yellow;

    public Image buttonImage;  // OJO: Hijo del PopBtPanel que se ilumina al pulsar, aunque deberia ser padre
    public cpitCtrlr cpit;
        
    public Image panelImage;
    public float sizeV;
    /// <summary>
    /// These flags are true while an animation runs. They stop the same animation from being
    /// started twice.
    /// </summary>
    private bool desactivating, activating;

    // ButtonPanelPistas iniciado por botón lateral
    [ContextMenu("Inic Button Panel Pistas")]
    void Inic()
    {
        if (transform.childCount < 1) return;

        buttonImage = transform.GetChild(0).GetComponent<Image>();

        Transform tParent = transform.parent;
        while (tParent != null)
        {
            if (tParent.parent == null)
            {
                cpit = tParent.GetComponent<cpitCtrlr>();
                break;
            }
            tParent = tParent.parent;
        }
        if (cpit != null)
        {
            colorOn = cpit.colorButtonVarOn;
            colorOff = cpit.colorButtonVarOff;
        }
        panelImage = winPanel.GetComponent<Image>();
        sizeV = winPanel.GetComponent<RectTransform>().sizeDelta.y;
    }

    // Llamado por el botón lateral asociado
    public void ShowPanel(bool on)
    {
        if (pageSupervisor != null)
        {
            pageSupervisor.Clean();  // Modelo para limpiar la página
        }

        if (winPanel == null) return;

        if (on)
        {
            // Si ya está abierto no hace nada
            if (winPanel.activeSelf || activating) return;

            // Unlike ButtonPanel, running coroutines are not stopped here. Only the two flags gate
            // new ones.
            StartCoroutine(DoFillInImage(winPanel, panelImage, timeToFadeIn));   // Scale y colores
            
            // buttonImage must be assigned, through Inic or the inspector.
            buttonImage.color = colorOn;
        }
        else
        {
            // Si ya está cerrado no hace nada
            if (!winPanel.activeSelf || desactivating) return;

            StartCoroutine(DoFillOutImage(winPanel, panelImage, timeToFadeOut));  // Scale y colores
            
            buttonImage.color = colorOff;
        }
    }

    // Lamada por este panel abierto para cerrar abierto
    public override void Close()
    {
        if (winPanel == null) return;

        // If aready close do nothing
        if (!winPanel.activeSelf  || desactivating) return;

        StartCoroutine(DoFillOutImage(winPanel, panelImage, timeToFadeOut));   // Scale y colores

        buttonImage.color = colorOff;
    }

    public void SwitchPanel()
    {
        if (winPanel == null) return;

        if (winPanel.activeSelf)
        {
            ShowPanel(false);
        }
        else
        {
            ShowPanel(true);
        }
    }

    /// <summary>
    /// This class handles the press itself and toggles the panel.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        SwitchPanel();
    }

    // FillIn de la imagen
    IEnumerator DoFillInImage(GameObject panel, Image img, float timeToFill)
    {
        activating = true;
        float fillamount = 0f;
        panel.SetActive(true);
        img.fillAmount = fillamount;
        float duration = timeToFill;
        float starttime = Time.time;
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime / duration;
            float factor = Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
            img.fillAmount = factor;
            yield return new WaitForSeconds(0f);
        }
        img.fillAmount = 1f;
        activating = false;
    }
    
    // FilltOut de la imagen
    IEnumerator DoFillOutImage(GameObject panel, Image img, float timeToFill)
    {
        // desactivating stays true until the fill reaches 0. Only then is the panel deactivated.
        desactivating = true;
        float fillamount = 1f;
        img.fillAmount = fillamount;
        float duration = timeToFill;
        float starttime = Time.time;
        while (true)
        {
            float ctime = Time.time - starttime;
            if (ctime > duration) break;
            float t = ctime / duration;
            float factor = Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
            img.fillAmount = factor;

            yield return new WaitForSeconds(0f);
        }
        img.fillAmount = 0f;
        desactivating = false;
        panel.SetActive(false);
    }
}
