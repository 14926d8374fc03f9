/*
 * Holds one generated game for an info page and passes work to its answers and hints panels.
 * InicGame stores the game definition, its variables, answers and hints, sets gameInfoInic, and
 * then has both panels initialize. OnReady asks gameCreator for a game only while gameInfoInic is
 * still false, and then resets both panels. The button and zoom methods pass requests on to
 * player, gameCreator and the panels.
 */
using UnityEngine;

public class PgCtrlrInfo1 : MonoBehaviour {
    public bool gameInfoInic = false;
    public naveCtrlr player;
    public PnlCtrlInfo pnlCtrlrInfo;
    public Crt gameCreator;
    public GameDefs gameDefs;
    public RepoColors repoColors;
    public PgSupervisor pageSupervisor;

    [Space(10)]
    public PanelAnswersInfoCtrlr panelAnswers;
    public pistaInfoCtrlr panelPistas;

    [Space(10)]
    public RectTransform pageRect;
    public RectTransform canvasRect;
    public RectTransform[] ancestorsRects;

    [Space(10)]
    // gamevars
    public GameDef gamedef;
    public int numGameVars;
    public int numGameSlvs;
    public int colorVarsSchema = 6; // el esquema de colores n4/n5/6/n7
    public GameVar[] gvars;
    public V2i[] gameAnswers;
	public Pista[] gamePistas;

    public RectTransform rtTitLearning;
    public RectTransform rtTitPag;
    public float titLearningWidth_Hor = 200;
    public float titLearningWidth_Ver = 75;
    public float titsSepWidth_Hor = 15;
    public float titsSepWidth_Ver = 10;
    public float titRightMargin_Hor = 100;
    public float titRightMargin_Ver = 50;

    #region UI
    [ContextMenu("Inic Page")]
    public void InicPageCtrlr() {
        // Takes the RectTransform of this object; it can be run from the context menu.
        pageRect = this.transform.GetComponent<RectTransform>();
    }

    #region recalc pos

    [ContextMenu("Recalc Screen Pos")]
    public void RecalcScreenPos() {

        panelAnswers.RecalcScreenPos(true);
        panelPistas.RecalcScreenPos();
    }

    #endregion

    #endregion

    #region butons, acciones

    public void BtNewGame() {
        // The button path updates player's "nL1" entry and flags pnlCtrlrInfo before NewGame,
        // which the context menu can also call alone.
        player.GstUpdt_Incr("nL1");
        pnlCtrlrInfo.butTestStarted = true;
        NewGame();
    }
    [ContextMenu("New Game")]
    public void NewGame() {
        player.PlayAudioHud(player.clickAction);
        gameCreator.CreateGame();
    }

    #endregion

    //  ========
    public void InicGame(GameDef newgame, V2i[] newanswers, Pista[] newpistas) {
        // Setting this flag stops OnReady from requesting another game.
        gameInfoInic = true;
        gamedef = newgame;
        gvars = gamedef.gamevars;
        gameAnswers = newanswers;
        gamePistas = newpistas;
        panelAnswers.InicGame();
        panelPistas.InicPistas();
    }

    public void OnReady() {

        if (!gameInfoInic) {
            // Requests a game only when none has arrived through InicGame yet.
            gameCreator.CreateGame(false, 1);
        }
        panelAnswers.ResetSpritesPanel();
        panelPistas.PistaOnReady();
    }

    #region zooms
    public void ZoomAnswers(float qZoom) {
        panelAnswers.SetZoom(qZoom);
        // Zooming the answers also refreshes the hints panel.
        panelPistas.PistaOnReady();
    }
    public void ZoomPistas(float qZoom) {
        panelPistas.SetTouchZoomPistas(qZoom);
    }

    #endregion

}
