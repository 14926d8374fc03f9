/*
 * Plays back three stored games as a script, started or stopped with the Space key or started from
 * the editor menu. Each of jGame1, jGame2 and jGame3 is loaded through gameCtrlr, marked answered
 * and solved after timeCarga, then left on screen for its own time. While the script runs,
 * game2ctrlr.videoshow is true and the main canvas renders in ScreenSpaceCamera. Stopping or
 * finishing sets videoshow back to false and the canvas back to ScreenSpaceOverlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayMemJuego : MonoBehaviour
{
    public naveCtrlr player;

    public PnlCtrltGame gameCtrlr;
    public PgCtrlrGame2 game2ctrlr;
    public PanelAnswerCtrlr pnlAnswers;

    /// <summary>
    /// Non-null while the script runs; Update uses it to choose between stopping and starting.
    /// </summary>
    private Coroutine corutSecuenciador;

    [Space(10)]

    public string fnameGame1 = "G2b";
    public string fnameGame2 = "G2";
    public string fnameGame3 = "G3";
    [Space(10)]
    public string jGame1 = string.Empty;
    public string jGame2 = string.Empty;
    public string jGame3 = string.Empty;

    /// <summary>
    /// Seconds waited after each load before the game is solved, then seconds each solved game
    /// stays on screen.
    /// </summary>
    public float timeCarga = 2f;
    public float timeGame1 = 15f;
    public float timeGame2 = 15f;
    public float timeGame3 = 30f;

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            if (corutSecuenciador != null)
            {
                // StopAllCoroutines stops every coroutine on this component, not only the script.
                StopAllCoroutines();
                corutSecuenciador = null;
                game2ctrlr.videoshow = false;
                ResetCanvas();
                return;
            }
            StartSecuenciador();
        }
    }
    [ContextMenu("Start Secuenciador")]
    public void StartSecuenciador()
    {
        // Starting while the script runs restarts it from the first game.
        if (corutSecuenciador != null)
        {
            this.StopAllCoroutines();
            corutSecuenciador = null;
            game2ctrlr.videoshow = false;

        }
        ChkCanvas();

        corutSecuenciador = StartCoroutine(Secuenciador());

    }

    private IEnumerator Secuenciador ()
    {
        int veces = 0;
        int maxveces = 100;
        game2ctrlr.videoshow = true;

        // The loop body ends with break, so the three games play once; with the default times a
        // run lasts 2+15 + 2+15 + 2+30 = 66 s.
        while (veces < maxveces)
        {
            veces++;

            gameCtrlr.PlayStoredGame(jGame1);
            yield return new WaitForSeconds(timeCarga);
            // The answer panel is marked answered before the game is solved.
            pnlAnswers.gameAnswered = true;
            game2ctrlr.SolveGame();
            yield return new WaitForSeconds(timeGame1);

            gameCtrlr.PlayStoredGame(jGame2);
            yield return new WaitForSeconds(timeCarga);
            pnlAnswers.gameAnswered = true;
            game2ctrlr.SolveGame();
            yield return new WaitForSeconds(timeGame2);

            gameCtrlr.PlayStoredGame(jGame3);
            yield return new WaitForSeconds(timeCarga);
            pnlAnswers.gameAnswered = true;
            game2ctrlr.SolveGame();
            yield return new WaitForSeconds(timeGame3);

            break;
        }

        game2ctrlr.videoshow = false;
        ResetCanvas();

        Debug.Log("Secuenciador  >> fin >> ");
        corutSecuenciador = null;
    }

    [ContextMenu("Chk Canvas")]
    public void ChkCanvas()
    {
        if (player.mainCanvasCanvas.renderMode != RenderMode.ScreenSpaceCamera)
        {
            player.mainCanvasCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        }
    }

    [ContextMenu("Reset Canvas")]
    public void ResetCanvas ()
    {
        if (player.mainCanvasCanvas.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            player.mainCanvasCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }
    }

}
