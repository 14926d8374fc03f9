/*
 * Opens a professor panel with an icon, a main text that can be highlighted in colour, a zoom
 * text, at most one action panel and one "more" panel chosen by index, and a position in one of
 * nine spots inside rtZona. Open and Close both stop running coroutines first, so the latest call
 * wins. The animations scale the object between 0 and 1 over timeAnim, and panelAccionActual and
 * panelMoreActual return to -1 once a close finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// panel animado del profesor: icono, texto, panel de acciones (pPan*) y panel "mas" (pPanMore*/pPanWhy*/pPanZoom)
public class ProfessorInfo : MonoBehaviour
{
    public naveCtrlr player;
    public RectTransform rt;            // marco del profesor (anclado al centro de rtZona)
    public RectTransform rtZona;        // zona en la que se alinea el marco
    public Image imIcoProf;
    public Sprite[] icosProf;
    public Text txPpal;
    public Text txZoom;
    public GameObject goBtClose;
    public GameObject icoProfButGame;   // icono del profesor en el boton del juego
    public GameObject[] panelsAccion;
    public GameObject[] panelsMore;

    [Space(10)]
    public float acelerador = 1f;       // factor de las esperas del profesor
    public float timeAnim = 0.3f;
    public int panelAccionActual = -1;
    public int panelMoreActual = -1;
    public int abiertoDesde = 1;

    [Space(10)]
    public Text[] LangTexts;
    public int[] LangTextsIds;

    public void Open(int icoIx, string txt, string txtZoom, bool resaltar, string colorResalte, int panelAccion, bool conAudio,
        int panelMore, string alinH, string alinV, int inicFrom = 1, bool conCerrar = false, bool inmediato = false)
    {
        StopAllCoroutines();
        // An icon index out of range keeps the previous sprite.
        if (icoIx >= 0 && icoIx < icosProf.Length) imIcoProf.sprite = icosProf[icoIx];
        TxtPpal(txt, resaltar, colorResalte, conAudio);
        txZoom.text = txtZoom;

        panelAccionActual = panelAccion;
        panelMoreActual = panelMore;
        // An index outside the array, such as -1, hides every panel in that group.
        for (int i = 0; i < panelsAccion.Length; i++) panelsAccion[i].SetActive(i == panelAccion);
        for (int i = 0; i < panelsMore.Length; i++) panelsMore[i].SetActive(i == panelMore);
        goBtClose.SetActive(conCerrar);
        abiertoDesde = inicFrom;

        // Any string other than "Izq"/"Dcha" or "Abajo"/"Arriba" centres the frame. For example,
        // with a zone 1000 wide and a frame 400 wide, "Izq" gives x = -1 * 600 * 0.5 = -300, which
        // puts the frame's left edge on the zone's left edge.
        float ax = alinH == "Izq" ? -1f : alinH == "Dcha" ? 1f : 0f;
        float ay = alinV == "Abajo" ? -1f : alinV == "Arriba" ? 1f : 0f;
        rt.anchoredPosition = new Vector2(ax * (rtZona.rect.width - rt.rect.width) * 0.5f, ay * (rtZona.rect.height - rt.rect.height) * 0.5f);

        // Read before activation: an open panel, including one whose closing animation was just
        // stopped, snaps to full size instead of replaying the opening.
        bool yaAbierto = EstaActivo();
        gameObject.SetActive(true);
        if (inmediato || yaAbierto) transform.localScale = Vector3.one;
        else StartCoroutine(DoOpen());
    }

    public void TxtPpal(string txt, bool resaltar, string colorResalte, bool conAudio)
    {
        // Unity rich-text tag around the whole text; colorResalte must be a value the tag accepts,
        // such as a colour name or #RRGGBB.
        txPpal.text = resaltar ? "<color=" + colorResalte + ">" + txt + "</color>" : txt;
        if (conAudio) player.PlayAudioHud(player.popupOn);
    }

    public bool EstaActivo()
    {
        return gameObject.activeInHierarchy;
    }

    public void Close()
    {
        if (EstaActivo())
        {
            StopAllCoroutines();
            StartCoroutine(WaitClose());
        }
    }

    // cierra con animacion; termina cuando el panel esta cerrado
    public IEnumerator WaitClose()
    {
        // Public so a caller can yield on it and carry on once the panel is hidden; Close runs it
        // as a coroutine.
        player.PlayAudioHud(player.popupOff);
        float starttime = Time.time;
        while (Time.time - starttime < timeAnim)
        {
            // The scale falls linearly from 1 and is 0.5 halfway through timeAnim.
            float f = 1f - (Time.time - starttime) / timeAnim;
            transform.localScale = new Vector3(f, f, 1f);
            yield return new WaitForSeconds(0f);
        }
        panelAccionActual = -1;
        panelMoreActual = -1;
        gameObject.SetActive(false);
    }

    public void ActivaIcoProfButGame(bool on)
    {
        icoProfButGame.SetActive(on);
    }

    public void SetLang()
    {
        for (int i = 0; i < LangTexts.Length; i++)
        {
            // An id below 0 leaves that text as it is.
            if (LangTextsIds[i] >= 0) LangTexts[i].text = player.dicc1[LangTextsIds[i]];
        }
    }

    IEnumerator DoOpen()
    {
        float starttime = Time.time;
        while (Time.time - starttime < timeAnim)
        {
            float f = (Time.time - starttime) / timeAnim;
            transform.localScale = new Vector3(f, f, 1f);
            yield return new WaitForSeconds(0f);
        }
        transform.localScale = Vector3.one;
    }
}
