/*
 * Lays out a page for portrait or landscape. RecalcScreenPos reads player.isVertical, shows one of
 * two root panels and hides the other, and insets the active panel by inspector margins adjusted
 * by player's overscan values. It then splits the available width into equal columns and sizes and
 * places the child RectTransforms in them. Portrait uses three tutorial columns and two mini-app
 * columns. Landscape uses two halves, three video columns and two game columns, and moves the
 * video and game rows to one shared height. Results depend on player's values at the time of the
 * call, and OnReady only reruns this layout.
 */
using UnityEngine;

public class PgCtrlrInfo0 : MonoBehaviour
{

    public naveCtrlr player;

    /// <summary>
    /// Gap between the two rtPanelesHalf panels in landscape; it is subtracted once from panelHor's
    /// width before halving.
    /// </summary>
    public float sepHorPanelesHor = 20f;
    [Space(10)]
    public RectTransform rtPagUp; public RectTransform rtPagDn;
    /// <summary>
    /// Base y positions of the page up and down controls in portrait; the up control is lowered by
    /// twice player.oversacnTop and the down control is raised by it once.
    /// </summary>
    public float posyPagUp, posyPagDn;
    /// <summary>
    /// Shared y of the landscape video and game rows, before player.oversacnTop is added.
    /// </summary>
    public float posYHorButs;

    [Space(10)]
    public RectTransform panelHor;
    public RectTransform[] rtPanelesHalf;
    public float marginHor, marginBotHor, marginTopHor;

    [Space(10)]
    public RectTransform panelHorVideo;
    [Space(10)]
    public float sepHorTutsH = 10f;
    public float marHorTutsH = 10f;
    public RectTransform[] rtPanelesVideoHalf;
    public float marHorAppsH = 10f;
    public float sepHorAppsH = 20f;

    [Space(10)]
    public RectTransform panelHorGames;
    public RectTransform[] rtPanelesGamesHalf;

    [Space(30)]
    public RectTransform panelVer;
    public float marginPortr = 20f;
    public float marginBotPortr, marginTopPortr;
    public float sepHorTuts = 10f;
    public float marHorTuts = 10f;
    [Space(10)]
    public RectTransform[] rtTutorials;

    public RectTransform[] rtMiniApps;
    public float marHorApps = 10f;
    public float sepHorApps = 20f;

    #region UI

    // Updates the panels positions and margins 
    public void RecalcScreenPos() {

        // The other root panel is hidden before this one's offsets are set, so only one layout is
        // visible.
        if (player.isVertical) {
            panelHor.gameObject.SetActive(false); panelVer.gameObject.SetActive(true);

            // margenes
            panelVer.offsetMin = new Vector2(marginPortr - player.oversacnW, marginBotPortr - player.overscanH);
            // Margins inset the panel and player's overscan values push it back out; e.g.
            // marginPortr 20 with oversacnW 5 gives offsetMin.x 15 and offsetMax.x -15.
            panelVer.offsetMax = new Vector2(-marginPortr + player.oversacnW, -marginTopPortr + player.overscanH);

            rtPagUp.anchoredPosition = new Vector2(rtPagUp.anchoredPosition.x, posyPagUp - 2 * player.oversacnTop);
            rtPagDn.anchoredPosition = new Vector2(rtPagDn.anchoredPosition.x, posyPagDn + player.oversacnTop);

            // separacion y margenes de tutos verticales
            float wid = (panelVer.rect.width - 2 * sepHorTuts - 2 * marHorTuts) / 3;
            // Three columns with two gaps and two outer margins: width 400, sepHorTuts 10,
            // marHorTuts 10 gives wid 120, x at 10, 140 and 270, and a right edge at 390 that
            // leaves the 10 margin.
            for (int i = 0; i < rtTutorials.Length; i += 1) {
                rtTutorials[i].anchoredPosition = new Vector2(marHorTuts + i * sepHorTuts + i * wid, rtTutorials[i].anchoredPosition.y);
                rtTutorials[i].sizeDelta = new Vector2(wid, rtTutorials[i].sizeDelta.y);
            }

            // separacion y margenes de minis verticales

            wid = (panelVer.rect.width - sepHorApps - 2 * marHorApps) / 2;
            // Two columns with one gap: width 400, sepHorApps 20, marHorApps 10 gives wid 180,
            // with x at 10 and 210.
            for (int i = 0; i < rtMiniApps.Length; i += 1) {
                rtMiniApps[i].anchoredPosition = new Vector2(marHorApps + i * sepHorApps + i * wid, rtMiniApps[i].anchoredPosition.y);
                rtMiniApps[i].sizeDelta = new Vector2(wid, rtMiniApps[i].sizeDelta.y);
            }



        } else {
            panelVer.gameObject.SetActive(false); panelHor.gameObject.SetActive(true);

            // margenes
            panelHor.offsetMin = new Vector2(marginHor - player.oversacnW, marginBotHor - player.overscanH);
            // Same inset rule as portrait, using the landscape margins.
            panelHor.offsetMax = new Vector2(-marginHor + player.oversacnW, -marginTopHor + player.overscanH);


            // posiciones
            // los paneles horizontales principales estan a la altura de los botones del canvas
            for (int i = 0; i < rtPanelesVideoHalf.Length; i += 1) {
                // Only y is set here; the width loops below keep this y and change only x and
                // width.
                rtPanelesVideoHalf[i].anchoredPosition = new Vector2(rtPanelesVideoHalf[i].anchoredPosition.x, posYHorButs + player.oversacnTop);
            }
            for (int i = 0; i < rtPanelesGamesHalf.Length; i += 1) {
                rtPanelesGamesHalf[i].anchoredPosition = new Vector2(rtPanelesGamesHalf[i].anchoredPosition.x, posYHorButs + player.oversacnTop);
            }

            // separacion y margenes de paneles principales 

            float wid = (panelHor.rect.width - sepHorPanelesHor) / 2;
            for (int i = 0; i < rtPanelesHalf.Length; i += 1) {
                rtPanelesHalf[i].sizeDelta = new Vector2(wid, rtPanelesHalf[i].sizeDelta.y);
               }

            // separacion y margenes de tutos horizontales
            wid = (panelHorVideo.rect.width - 2 * sepHorTutsH - 2 * marHorTutsH) / 3;
            // Same three-column formula as portrait, measured on panelHorVideo.
            for (int i = 0; i < rtPanelesVideoHalf.Length; i += 1) {
                rtPanelesVideoHalf[i].anchoredPosition = new Vector2(marHorTutsH + i * sepHorTutsH + i * wid, rtPanelesVideoHalf[i].anchoredPosition.y);
                rtPanelesVideoHalf[i].sizeDelta = new Vector2(wid, rtPanelesVideoHalf[i].sizeDelta.y);
            }
            // separacion y margenes de minis horizontales
            wid = (panelHorGames.rect.width - sepHorAppsH - 2 * marHorAppsH) / 2;
            for (int i = 0; i < rtPanelesGamesHalf.Length; i += 1) {
                rtPanelesGamesHalf[i].anchoredPosition = new Vector2(marHorAppsH + i * sepHorAppsH + i * wid, rtPanelesGamesHalf[i].anchoredPosition.y);
                rtPanelesGamesHalf[i].sizeDelta = new Vector2(wid, rtPanelesGamesHalf[i].sizeDelta.y);
            }
        }
    }

    /// <summary>
    /// Reapplies the layout when the page becomes ready.
    /// </summary>
    public void OnReady() {
        RecalcScreenPos();
    }
    #endregion
}
