/*
 * Builds the end-of-game score panel from a ScoreData and animates it. PrepareGameEnd fills two
 * parallel widget groups (the *Fondo* group and the plain gameScore/gradeScore/ctoScore group),
 * chooses the grade news text and badge sprite, and lays out up to three high-score icons. Ready
 * must run after it, because it reads the counters PrepareGameEnd stored (scGradesNews, scStar,
 * scCtoNews, nhs, HSimgsToBlink) to pick an escenario from 0 to 3, move every Ipos to that layout
 * and start the blink, fill, rotate and scale coroutines. The other members implement the
 * IpanelCtrlr contract: localized strings collected and re-indexed through shared string lists,
 * width-only resizing, touch zoom forwarded to acGameEnd, and d-pad navigation over the
 * selectables array in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PnlGameEndCtrlr : IpanelCtrlr
{


    /// <summary>
    /// Supplies orientation (isVertical), gameStatus, the language dictionary dicc1, d-pad input,
    /// pause and HUD audio; PrepareGameEnd, Ready, SetLang, Update and OnEnable all read it, so it
    /// must be assigned before the panel is enabled.
    /// </summary>
    public naveCtrlr player;
    /// <summary>
    /// Holds the star sprite and its three colours, plus the circle, badge and circuit icon sprite
    /// tables that PrepareGameEnd indexes by circuit and grade ids.
    /// </summary>
    public RepoSprite repoSprites;
    /// <summary>
    /// Supplies the curves for the blink and fill coroutines, selected by ixCurvaBlink and
    /// ixCurvaNewLev.
    /// </summary>
    public RepoAnimCurves repoCurves;
    public GameDefs gamedefsCtrlr;
    /// <summary>
    /// Receives PrepereCeleb0 at the end of Ready, the 1.1/0.9 factor from SetTouchZoom and
    /// RacalcScreenPos after each resize.
    /// </summary>
    public AnimCtrlrGameEnd acGameEnd;

    [Space(10)]
    public Animator gameEndAnimator;
    public AnimationClip gameEndClip;


    [Space(10)]
    public Ipos[] iposes;

    [Space(10)]
    public Text txTituloPag;
    public Text txTituloScore;

    [Space(10)]
    public RectTransform gameScoreFondo_rtPnl;
    public Text gameScoreFondo_puntuacion;
    public Text gameScoreFondo_rotulo;
    public Image gameScoreFondo_borde;//ok

    [Space(5)]
    public RectTransform gradeScoreFondo_rtPnl;
    public Text gradeScoreFondo_puntuacion;
    public Text gradeScoreFondo_rotulo;
    public Text gradeScoreFondo_newsText;
    public Image gradeScoreFondo_newsImg;
    public Image gradeScoreFondo_borde;//ok

    [Space(5)]
    public RectTransform ctoScoreFondo_rtPnl;
    public Text ctoScoreFondo_puntuacion;
    public Text ctoScoreFondo_rotulo;
    public Text ctoScoreFondo_newsText;
    public Image ctoScoreFondo_borde;//ok
    public Image ctoScoreFondo_newsImgW;
    public Image ctoScoreFondo_newsImgR;
    public Image ctoScoreFondo_newsImgF;
    /// <summary>
    /// Spelled ctoScorFondoe_ unlike its siblings; it is the W back image of this group and every
    /// reference uses that spelling.
    /// </summary>
    public Image ctoScorFondoe_newsImgW_back;
    public Image ctoScoreFondo_newsImgR_back;
    public Image ctoScoreFondo_newsImgF_back;




    [Space(10)]
    public RectTransform gameScore_rtPnl;
    public Text gameScore_puntuacion;
    public Text gameScore_rotulo;

    [Space(5)]
    public RectTransform gradeScore_rtPnl;
    public Text gradeScore_puntuacion;
    public Text gradeScore_rotulo;
    public Text gradeScore_newsText;
    public Image gradeScore_newsImg;

    [Space(5)]
    public RectTransform ctoScore_rtPnl;
    public Text ctoScore_puntuacion;
    public Text ctoScore_rotulo;
    public Text ctoScore_newsText;
    public Image ctoScore_newsImgW;
    public Image ctoScore_newsImgR;
    public Image ctoScore_newsImgF;
    public Image ctoScore_newsImgW_back;
    public Image ctoScore_newsImgR_back;
    public Image ctoScore_newsImgF_back;

    [Space(10)]
    public Sprite dummy;
    /// <summary>
    /// Shown for gradeNews 1 without a star; it starts at fillAmount 0 and Ready's fill sweep
    /// reveals it.
    /// </summary>
    public Sprite spLev;
    /// <summary>
    /// Assigned to the high-score slots in the order W, R, F, keeping only the flags that are set.
    /// </summary>
    public Sprite spW;
    public Sprite spR;
    public Sprite spF;

    [Space(10)]
    public bool simulHS = false;
    public bool simulW = false;
    public bool simulR = false;
    public bool simulF = false;

    [Space(10)]
    public bool showGradesNews;

    [Space(10)]
    public int ixCurvaBlink = 1;
    /// <summary>
    /// Full cycle length in seconds: Blink spends half fading toward black and half fading back, so
    /// 1.0 gives 0.5 s each way.
    /// </summary>
    public float blinkPeriod = 1.0f;
    /// <summary>
    /// Start colour of the grade news text blink, and also the tint given to spLev and circle
    /// sprites.
    /// </summary>
    public Color colorGradoNewsText = Color.gray;
    /// <summary>
    /// Cycle length for the high-score text and icon blink, split in halves like blinkPeriod.
    /// </summary>
    public float blinkPeriodHS = 1.5f;
    public Color colorCtoNewsText = Color.gray;
    /// <summary>
    /// Cycle length of the fill sweep on the level sprite; with 1.5 it fills in 0.75 s and empties
    /// in 0.75 s.
    /// </summary>
    public float blinkPeriodNewLev = 1.5f;
    public int ixCurvaNewLev = 1;
    /// <summary>
    /// Evaluated against elapsed seconds in Rota to give the z angle in degrees; acScale gives the
    /// uniform x/y scale in ScalaInOut. Both are set to loop after their last key.
    /// </summary>
    public AnimationCurve acRot;
    public AnimationCurve acScale;
    public float maxAngToRot = 60;
    public float velocRot;






    [Space(10)]
    public RectTransform[] paneles;
    public int numChildPanels;

    [Space(10)]
    public RectTransform panelRect;
    public RectTransform viewRect;
    public RectTransform contentRect;

    /// <summary>
    /// Page width factor: with a screen width of 1080 and 0.9 each page becomes 972 wide.
    /// </summary>
    public float panelRateOfScreen = 1.0f;

    [Space(10)]
    public bool withCpit = false;
    public bool withManuApp = false;


    [Space(10)]
    public float fadeTime = 2.0f;
    public float fadePause = 0;
    public float fadeSostenido = 0;
    public int fadeVeces = -1;
    public AnimationCurve fadeCurve;
    public Color fadeFrom;
    public Color fadeTo;

    /// <summary>
    /// Parallel arrays: Awake and Ready index txtsToAnim with imagesToAnim's indices, so txtsToAnim
    /// must be at least as long; txtsToAnim[1] also receives the next/select game label.
    /// </summary>
    public Image[] imagesToAnim;
    public Text[] txtsToAnim;


    [Space(10)]
    public RectTransform[] fondos;

    public Text Titulo;

    [Space(10)]
    public int numImagsToAnim;
    public int numTxtsToAnim;
    public int numFondos;



    [Space(10)]
    public int maxEscenarios = 4;
    [Space(10)]
    public int cCto;
    public int cGrado;

    /// <summary>
    /// Snapshot of the ScoreData news counters; Ready and RecalcScreenPos derive escenario from
    /// scGradesNews, scStar and scCtoNews.
    /// </summary>
    public int scGradesNews;
    public int scCtoNews;
    public int scStar;
    public int scGradoStar;
    /// <summary>
    /// Number of high-score flags set; HSimgsToBlink is rebuilt with exactly this many entries.
    /// </summary>
    public int nhs;
    public Image[] HSimgsToBlink;

    /// <summary>
    /// Layout index 0 to 3 chosen from the news counters; the "esc editor" context menu entries
    /// also use it.
    /// </summary>
    public int escenario;



    [Space(10)]
    public string sTit1 = "CONGRATULATIONS";
    public string sTit2 = "YOU GOT IT";

    public string sNewGradeStar = "new grade star";
    public string sLevelCompleted = "level completed";
    public string sCircleCompleted = "circle completed";
    public string sGradeCompleted = "grade completed";
    public string sNewGrade = "new grade";
    public string sAllCircuitsCompleted = "all circuits completed";
    public string sNewHighscore = "New High Score";

    public string sNextGame = "next game";
    public string sSelectGame = "select game";



    [Space(10)]
    public Text[] LangTexts;
    public int[] LangTextsIds;
    /// <summary>
    /// Indices into the collected language list (and into dicc1 in SetLang); ResetIndexLang sets -1
    /// when a string is missing.
    /// </summary>
    public int sTit1Id;
    public int sTit2Id;
    public int sNewGradeStarId;
    public int sLevelCompletedId;
    public int sCircleCompletedId;
    public int sGradeCompletedId;
    public int sNewGradeId;
    public int sAllCircuitsCompletedId;
    public int sNewHighscoreId;
    public int sNextGameId;
    public int sSelectGameId;



    /// <summary>
    /// Current element and cycle start time for OldUpdate's fading rotation.
    /// </summary>
    int ix = 0;
    float starttime = 0;



    /// <summary>
    /// Previous pinch value, used only to tell whether the zoom grew or shrank.
    /// </summary>
    private float lastTouchZoom = 1;




    /// <summary>
    /// allowModoHorExp gates every change to activeModoHorExp.
    /// </summary>
    public bool allowModoHorExp;
    public bool activeModoHorExp = true;


    [Space(30)]
    public Selectable[] selectables;
    public string[] seelctTypes;
    /// <summary>
    /// Preferred first selection, used only when it is within the array; otherwise index 0 is used.
    /// </summary>
    public int ixInic;
    /// <summary>
    /// -1 means nothing selected yet; Update wraps it inside 0..count-1 once navigation starts.
    /// </summary>
    public int ixSelectableActual = -1;
    /// <summary>
    /// Update does nothing until InicDp sets this; OnEnable and ResetDp clear it.
    /// </summary>
    public bool dpReady;


    /// <summary>
    /// GetComponentsInChildren also returns an Ipos on this object itself and, by default, skips
    /// inactive children, so inactive Ipos objects are left out of the array.
    /// </summary>
    [ContextMenu("Fill Array Poses")]
    public void FillArrayPoses()
    {
        Ipos[] auxIpos=this.GetComponentsInChildren<Ipos>();
        iposes=new Ipos[auxIpos.Length];
        for (int i=0;i<iposes.Length;i++) {
            iposes[i]=auxIpos[i];
        }
    }
    /// <summary>
    /// Tells each Ipos how many escenario slots to keep.
    /// </summary>
    [ContextMenu("Inic escenarios en Array Poses")]
    public void InicEscenariosPoses()
    {
        for (int i=0;i<iposes.Length;i++) {
            iposes[i].SetNumEscenarios(maxEscenarios);
        }
    }
    /// <summary>
    /// Applies the layout stored for qEscenario to every Ipos; Ready and RecalcScreenPos call it
    /// after choosing escenario.
    /// </summary>
    public void RecalcAllIposes(int qEscenario)
    {
        for (int i=0;i<iposes.Length;i++) {
            iposes[i].RecalcScreenPos(qEscenario);
        }
    }
    /// <summary>
    /// Asks every Ipos to record its current screen position under qEscenario; the Save context
    /// menu entries below wrap it.
    /// </summary>
    public void SavecAllIposes(int qEscenario)
    {
        for (int i=0;i<iposes.Length;i++) {
            iposes[i].SetScreenPos(qEscenario);
        }
    }


    /// <summary>
    /// Editor shortcuts: each Save entry records the layout into one escenario slot and each Get
    /// entry below applies one; the "esc editor" entries use the current escenario field.
    /// </summary>
    [ContextMenu("Save Screen Poses esc editor")]
    public void SetEditorScreenPosQesc()
    {
        SavecAllIposes(escenario);
    }
    [ContextMenu("Save Screen Poses esc 0")]
    public void SetEditorScreenPos0()
    {
        SavecAllIposes(0);
    }
    [ContextMenu("Save Screen Poses esc 1")]
    public void SetEditorScreenPos1()
    {
        SavecAllIposes(1);
    }
    [ContextMenu("Save Screen Poses esc 2")]
    public void SetEditorScreenPos2()
    {
        SavecAllIposes(2);
    }
    [ContextMenu("Save Screen Poses esc 3")]
    public void SetEditorScreenPos3()
    {
        SavecAllIposes(3);
    }
    [ContextMenu("Save Screen Poses esc 4")]
    public void SetEditorScreenPos4()
    {
        SavecAllIposes(4);
    }


    [ContextMenu("Get Screen Poses esc editor")]
    public void GetEditorScreenPosQesc()
    {
        RecalcAllIposes(escenario);
    }
    [ContextMenu("Get Screen Poses esc 0")]
    public void GetEditorScreenPos0()
    {
        RecalcAllIposes(0);
    }
    [ContextMenu("Get Screen Poses esc 1")]
    public void GetEditorScreenPos1()
    {
        RecalcAllIposes(1);
    }
    [ContextMenu("Get Screen Poses esc 2")]
    public void GetEditorScreenPos2()
    {
        RecalcAllIposes(2);
    }
    [ContextMenu("Get Screen Poses esc 3")]
    public void GetEditorScreenPos3()
    {
        RecalcAllIposes(3);
    }
    [ContextMenu("Get Screen Poses esc 4")]
    public void GetEditorScreenPos4()
    {
        RecalcAllIposes(4);
    }

	/// <summary>
	/// Makes the title, score texts and news images fully opaque and the three plain score panels
	/// full size so the layout can be edited in the scene; ColorToAlpha keeps each colour's RGB and
	/// changes only alpha.
	/// </summary>
	[ContextMenu("Show Content for Edit")]
	public void ResetForEdit()
	{
		txTituloPag.color=ColorToAlpha(txTituloPag.color,1);
		txTituloScore.color=ColorToAlpha(txTituloScore.color,1);

		gameScoreFondo_puntuacion.color=ColorToAlpha(gameScoreFondo_puntuacion.color,1);
		gameScoreFondo_rotulo.color=ColorToAlpha(gameScoreFondo_rotulo.color,1);

		gradeScoreFondo_puntuacion.color=ColorToAlpha(gradeScoreFondo_puntuacion.color,1);
		gradeScoreFondo_rotulo.color=ColorToAlpha(gradeScoreFondo_rotulo.color,1);
		gradeScoreFondo_newsText.color=ColorToAlpha(gradeScoreFondo_newsText.color,1);
		gradeScoreFondo_newsImg.color=ColorToAlpha(gradeScoreFondo_newsImg.color,1);
		gradeScoreFondo_borde.color=ColorToAlpha(gradeScoreFondo_borde.color,1);

		ctoScoreFondo_puntuacion.color=ColorToAlpha(ctoScoreFondo_puntuacion.color,1);
		ctoScoreFondo_rotulo.color=ColorToAlpha(ctoScoreFondo_rotulo.color,1);
		ctoScoreFondo_newsText.color=ColorToAlpha(ctoScoreFondo_newsText.color,1);
		ctoScoreFondo_newsImgW.color=ColorToAlpha(ctoScoreFondo_newsImgW.color,1);
		ctoScoreFondo_newsImgR.color=ColorToAlpha(ctoScoreFondo_newsImgR.color,1);
		ctoScoreFondo_newsImgF.color=ColorToAlpha(ctoScoreFondo_newsImgF.color,1);
		ctoScorFondoe_newsImgW_back.color=ColorToAlpha(ctoScorFondoe_newsImgW_back.color,1);
		ctoScoreFondo_newsImgR_back.color=ColorToAlpha(ctoScoreFondo_newsImgR_back.color,1);
		ctoScoreFondo_newsImgF_back.color=ColorToAlpha(ctoScoreFondo_newsImgF_back.color,1);

		gameScore_rtPnl.localScale=new Vector3(1,1,1);
		gradeScore_rtPnl.localScale=new Vector3(1,1,1);
		ctoScore_rtPnl.localScale=new Vector3(1,1,1);
	}

	/// <summary>
	/// Starting state for play: only the page title stays opaque, every other listed text and image
	/// gets alpha 0, the three plain score panels get zero x/y scale (z stays 1), and all groups
	/// are activated so they exist but are invisible.
	/// </summary>
	[ContextMenu("Reset Content for Play")]
	public void ResetForPlay()
	{
		txTituloPag.color=ColorToAlpha(txTituloPag.color,1);
		txTituloScore.color=ColorToAlpha(txTituloScore.color,0);

		gameScoreFondo_puntuacion.color=ColorToAlpha(gameScoreFondo_puntuacion.color,0);
		gameScoreFondo_rotulo.color=ColorToAlpha(gameScoreFondo_rotulo.color,0);

		gradeScoreFondo_puntuacion.color=ColorToAlpha(gradeScoreFondo_puntuacion.color,0);
		gradeScoreFondo_rotulo.color=ColorToAlpha(gradeScoreFondo_rotulo.color,0);
		gradeScoreFondo_newsText.color=ColorToAlpha(gradeScoreFondo_newsText.color,0);
		gradeScoreFondo_newsImg.color=ColorToAlpha(gradeScoreFondo_newsImg.color,0);
		gradeScoreFondo_borde.color=ColorToAlpha(gradeScoreFondo_borde.color,0);

		ctoScoreFondo_puntuacion.color=ColorToAlpha(ctoScoreFondo_puntuacion.color,0);
		ctoScoreFondo_rotulo.color=ColorToAlpha(ctoScoreFondo_rotulo.color,0);
		ctoScoreFondo_newsText.color=ColorToAlpha(ctoScoreFondo_newsText.color,0);
		ctoScoreFondo_newsImgW.color=ColorToAlpha(ctoScoreFondo_newsImgW.color,0);
		ctoScoreFondo_newsImgR.color=ColorToAlpha(ctoScoreFondo_newsImgR.color,0);
		ctoScoreFondo_newsImgF.color=ColorToAlpha(ctoScoreFondo_newsImgF.color,0);
		ctoScorFondoe_newsImgW_back.color=ColorToAlpha(ctoScorFondoe_newsImgW_back.color,0);
		ctoScoreFondo_newsImgR_back.color=ColorToAlpha(ctoScoreFondo_newsImgR_back.color,0);
		ctoScoreFondo_newsImgF_back.color=ColorToAlpha(ctoScoreFondo_newsImgF_back.color,0);

		gameScore_rtPnl.localScale=new Vector3(0,0,1);
		gradeScore_rtPnl.localScale=new Vector3(0,0,1);
		ctoScore_rtPnl.localScale=new Vector3(0,0,1);

		txTituloPag.gameObject.SetActive(true);
		txTituloScore.gameObject.SetActive(true);
		ctoScoreFondo_rtPnl.gameObject.SetActive(true);
		gameScoreFondo_rtPnl.gameObject.SetActive(true);
		gradeScoreFondo_rtPnl.gameObject.SetActive(true);
		gameScore_rtPnl.gameObject.SetActive(true);
		gradeScore_rtPnl.gameObject.SetActive(true);
		ctoScore_rtPnl.gameObject.SetActive(true);
	}

    /// <summary>
    /// Must run before Ready, which reads the counters, nhs and HSimgsToBlink set here. Fills the
    /// grade block, then the cto/high-score block, then mirrors each block into its other widget
    /// group.
    /// </summary>
    public void PrepareGameEnd(ScoreData sc)
    {
        cCto = sc.circuito;
        cGrado = sc.grado;

        gameScoreFondo_puntuacion.text=sc.gamePuntos.ToString();
        gradeScoreFondo_puntuacion.text=sc.gradePuntos.ToString();
        scStar=sc.gradeNewStar;
        scGradoStar=sc.gradeStar;//le corre de uno, por eso lo sueldo abajo, a la derecha, abajo de estrella a la derecha
        scGradesNews=sc.gradeNews;
        scCtoNews=sc.ctoNews;//++++++++++++++nuevos HS, nuevo circuito, grad completado, cto completado, o all cto completed

        // A star overrides gradeNews 0, 1 and 2 with sNewGradeStar, while 3 to 6 keep their own
        // string whatever the star; e.g. gradeNews 2 with scStar 0 gives sCircleCompleted. A
        // gradeNews outside 0 to 6 matches no branch and leaves the previous text.
        if (sc.gradeNews==0 && scStar==0) {//por elevador ventanitas
            gradeScoreFondo_newsText.text=string.Empty;
        }
        if (sc.gradeNews==0 && scStar>0) {
            gradeScoreFondo_newsText.text=sNewGradeStar;
        } else if (sc.gradeNews==1 && scStar==0) {
            gradeScoreFondo_newsText.text=sLevelCompleted;
        } else if (sc.gradeNews==2 && scStar==0) {
            gradeScoreFondo_newsText.text=sCircleCompleted;
        } else if (sc.gradeNews==1 && scStar>0) {
            gradeScoreFondo_newsText.text=sNewGradeStar;
        } else if (sc.gradeNews==2 && scStar>0) {
            gradeScoreFondo_newsText.text=sNewGradeStar;
        } else if (sc.gradeNews==3) {
            gradeScoreFondo_newsText.text=sGradeCompleted;
        } else if (sc.gradeNews==4) {
            gradeScoreFondo_newsText.text=sNewGrade;
        } else if (sc.gradeNews==5) {
            gradeScoreFondo_newsText.text=sTit1;
        } else if (sc.gradeNews==6) {
            gradeScoreFondo_newsText.text=sAllCircuitsCompleted;
        }
        showGradesNews=(sc.gradeNews>0?true:false);

        bool playVert = player.isVertical;

        // Rotation, scale, fill and colour are reset because Rota, ScalaInOut and AnimFillAmountw
        // change them and a previous run would otherwise carry over.
        if (showGradesNews || scStar>0) {//por elevador ventanitas
            gradeScoreFondo_newsImg.enabled=true;
            gradeScoreFondo_borde.enabled=true;
            gradeScoreFondo_newsImg.rectTransform.localEulerAngles=Vector3.zero;
            gradeScoreFondo_newsImg.rectTransform.localScale=Vector3.one;
            gradeScoreFondo_newsImg.fillAmount=1;
            gradeScoreFondo_newsImg.color=Color.white;



            // For gradeNews 0 the star sprite is only set in horizontal mode; in vertical mode the
            // image is disabled below anyway.
            if (sc.gradeNews==0 && !playVert) {
                gradeScoreFondo_newsImg.sprite = repoSprites.spriteStar;
                // Star colour: scStar 1 picks colour A, 2 picks B, any higher value picks C.
                gradeScoreFondo_newsImg.color=(scStar==1?repoSprites.colorGradoStarA:(scStar==2?repoSprites.colorGradoStarB:repoSprites.colorGradoStarC));
            }

            if (sc.gradeNews==1) {
                if (scStar==0) {
                    gradeScoreFondo_newsImg.sprite = spLev;
                    gradeScoreFondo_newsImg.color=colorGradoNewsText;//castana oscura
                    // Starts empty so the fill sweep started in Ready can reveal it.
                    gradeScoreFondo_newsImg.fillAmount=0;
                } else {
                    gradeScoreFondo_newsImg.sprite = repoSprites.spriteStar;
                    gradeScoreFondo_newsImg.color=(scStar==1?repoSprites.colorGradoStarA:(scStar==2?repoSprites.colorGradoStarB:repoSprites.colorGradoStarC));
                }
            } else if (sc.gradeNews==2) {//circuit
                if (scStar==0) {
                    // The circuit's idSpritesCircles picks a sprite array and numLevsEnCirc picks
                    // the frame, so numLevsEnCirc must be within that array.
                    Sprite[] spru=repoSprites.spritesCircles[gamedefsCtrlr.circuits[sc.circuito].idSpritesCircles].arraySprites;
                    gradeScoreFondo_newsImg.sprite = spru[sc.numLevsEnCirc];
                    gradeScoreFondo_newsImg.color=colorGradoNewsText;//castana oscura
                } else {
                    gradeScoreFondo_newsImg.sprite = repoSprites.spriteStar;
                    gradeScoreFondo_newsImg.color=(scStar==1?repoSprites.colorGradoStarA:(scStar==2?repoSprites.colorGradoStarB:repoSprites.colorGradoStarC));
                }
            } else if (sc.gradeNews==3) {//grade - grado completed --- solo les muestro el grado anterior
                // gradoToShow is clamped into the grade range: with 4 grades, 6 becomes 3 and -2
                // becomes 0. The circuit must define at least one grade, since grades[0] is read
                // after clamping.
                int idCirc = gamedefsCtrlr.circuits[sc.circuito].idSpriteCto;

                int grad = sc.gradoToShow;
                if (grad >= gamedefsCtrlr.circuits[sc.circuito].grades.Length) {
                    grad = gamedefsCtrlr.circuits[sc.circuito].grades.Length - 1;
                }
                if (grad < 0) {
                    grad= 0;
                }
                int idGrado=gamedefsCtrlr.circuits[sc.circuito].grades[grad].idSpriteGrad;
                gradeScoreFondo_newsImg.sprite = grad>=0 ? repoSprites.spritesBadges[idCirc].arraySprites[idGrado] : repoSprites.spriteSinGrado;
            } else if (sc.gradeNews==4) {//grade - new grade available
                // Same clamp and badge lookup as gradeNews 3: the badge comes from
                // spritesBadges[idSpriteCto].arraySprites[idSpriteGrad].
                int idCirc = gamedefsCtrlr.circuits[sc.circuito].idSpriteCto;

                int grad =sc.gradoToShow;
                if (grad >= gamedefsCtrlr.circuits[sc.circuito].grades.Length) {
                    grad = gamedefsCtrlr.circuits[sc.circuito].grades.Length - 1;
                }
                if (grad < 0) {
                    grad= 0;
                }

                int idGrado=gamedefsCtrlr.circuits[sc.circuito].grades[grad].idSpriteGrad;
                gradeScoreFondo_newsImg.sprite = grad>=0 ? repoSprites.spritesBadges[idCirc].arraySprites[idGrado] : repoSprites.spriteSinGrado;
            } else if (sc.gradeNews==5) {//circuito completado
                // The circuit icon table is indexed directly by the circuit number.
                gradeScoreFondo_newsImg.sprite = repoSprites.spritesIcoCtoGr[sc.circuito];
            } else if (sc.gradeNews==6) {//omision de todos
                gradeScoreFondo_newsImg.sprite = repoSprites.icoCtoOmision;
            }
        } else {
            gradeScoreFondo_newsImg.enabled=false;
            gradeScoreFondo_borde.enabled=false;
        }
        // Vertical mode hides this image whatever was chosen above; the border keeps its state.
        if(playVert){
			gradeScoreFondo_newsImg.enabled=false;
        }

        gameScore_puntuacion.text=sc.gamePuntos.ToString();
        gradeScore_puntuacion.text=sc.gradePuntos.ToString();

        // The plain grade text always mirrors the Fondo text, including the empty case.
        gradeScore_newsText.text=gradeScoreFondo_newsText.text;
        gradeScore_newsText.enabled=true;

        // The plain image is shown for any star or for gradeNews 2 to 6, but not for gradeNews 1
        // without a star, and it takes the Fondo image's sprite and colour.
        if (scStar>0 || (showGradesNews&&scGradesNews!=1)) {
            gradeScore_newsImg.enabled=true;
            gradeScore_newsImg.sprite=gradeScoreFondo_newsImg.sprite;
            gradeScore_newsImg.color=gradeScoreFondo_newsImg.color;
        } else {
            gradeScore_newsImg.enabled=false;
        }

        ctoScore_puntuacion.text=sc.ctoPuntos.ToString();
        // Reset each call so Ready starts no high-score blink unless this call found flags.
        nhs=0;

        bool b1 = false;
        bool b2 = false;
        bool b3 = false;
        if (simulHS) {
            b1=simulW;
            b2=simulR;
            b3=simulF;
        } else {
            b1=sc.hsW;
            b2=sc.hsR;
            b3=sc.hsF;
        }

        // With simulHS set but no simul flag true, nhs stays 0: the "New High Score" text appears
        // but no icon shows and Ready starts no icon blink.
        if (sc.ctoNews==1 || simulHS) {
            scCtoNews=1;
            //ver si llegan + de uno de los sprites que llegan para que no se mueva el texto por querer ser centrado

            if (b1) {
                nhs++;
            }
            if (b2) {
                nhs++;
            }
            if (b3) {
                nhs++;
            }
            // spru holds the sprites of the set flags in W, R, F order, with no gaps.
            Sprite[] spru=new Sprite[nhs];

            HSimgsToBlink=new Image[nhs];

            int j=0;
            if (b1) {
                spru[j]=spW;
                j++;
            }
            if (b2) {
                spru[j]=spR;
                j++;
            }
            if (b3) {
                spru[j]=spF;
                j++;
            }
            ctoScore_newsText.text=sNewHighscore;
            int ihs=0;
            // Slot layout by count: 1 uses only the middle R slot, 2 uses the outer W and F slots,
            // 3 uses all three. Example: hsR and hsF set gives spru [spR, spF]; the W slot shows
            // spR, the F slot shows spF and R is hidden.
            if (nhs>=2) {
                ctoScore_newsImgW.enabled=true;
                ctoScore_newsImgW_back.enabled=true;
                ctoScore_newsImgW.sprite=spru[0];
                // HSimgsToBlink receives the Fondo images in slot order, so its length always
                // equals nhs.
                HSimgsToBlink[ihs]=ctoScoreFondo_newsImgW;
                ihs++;
            } else {
                ctoScore_newsImgW.enabled=false;
                ctoScore_newsImgW_back.enabled=false;
            }
            if (nhs==1|| nhs==3) {
                ctoScore_newsImgR.enabled=true;
                ctoScore_newsImgR_back.enabled=true;
                if (nhs==1) {
                    ctoScore_newsImgR.sprite=spru[0];    
                } else {
                    ctoScore_newsImgR.sprite=spru[1];
                }
                HSimgsToBlink[ihs]=ctoScoreFondo_newsImgR;
                ihs++;
            } else {
                ctoScore_newsImgR.enabled=false;
                ctoScore_newsImgR_back.enabled=false;
            }
            if (nhs>=2) {
                ctoScore_newsImgF.enabled=true;
                ctoScore_newsImgF_back.enabled=true;
                if (nhs==2) {
                    ctoScore_newsImgF.sprite=spru[1];
                } else {
                    ctoScore_newsImgF.sprite=spru[2];
                }
                HSimgsToBlink[ihs]=ctoScoreFondo_newsImgF;
                ihs++;
            } else {
                ctoScore_newsImgF.enabled=false;
                ctoScore_newsImgF_back.enabled=false;
            }
        } else {
            // No high-score news: text cleared and every slot and back image hidden.
            ctoScore_newsText.text=string.Empty;
            ctoScore_newsImgW.enabled=false;
            ctoScore_newsImgR.enabled=false;
            ctoScore_newsImgF.enabled=false;
            ctoScore_newsImgW_back.enabled=false;
            ctoScore_newsImgR_back.enabled=false;
            ctoScore_newsImgF_back.enabled=false;
        }

        // Copies the plain cto block into the Fondo group: text, visibility and sprites, including
        // the back images.
        ctoScoreFondo_puntuacion.text = ctoScore_puntuacion.text;
        ctoScoreFondo_newsText.text = ctoScore_newsText.text;


        ctoScoreFondo_newsImgW.enabled = ctoScore_newsImgW.enabled;
        ctoScoreFondo_newsImgR.enabled = ctoScore_newsImgR.enabled;
        ctoScoreFondo_newsImgF.enabled = ctoScore_newsImgF.enabled;
        ctoScorFondoe_newsImgW_back.enabled = ctoScore_newsImgW_back.enabled;
        ctoScoreFondo_newsImgR_back.enabled = ctoScore_newsImgR_back.enabled;
        ctoScoreFondo_newsImgF_back.enabled = ctoScore_newsImgF_back.enabled;


        ctoScoreFondo_newsImgW.sprite = ctoScore_newsImgW.sprite;
        ctoScoreFondo_newsImgR.sprite = ctoScore_newsImgR.sprite;
        ctoScoreFondo_newsImgF.sprite = ctoScore_newsImgF.sprite;
        ctoScorFondoe_newsImgW_back.sprite = ctoScore_newsImgW_back.sprite;
        ctoScoreFondo_newsImgR_back.sprite = ctoScore_newsImgR_back.sprite;
        ctoScoreFondo_newsImgF_back.sprite = ctoScore_newsImgF_back.sprite;



		// gameStatus above 2 shows the select game label, otherwise next game.
		if(player.gameStatus>2){
			txtsToAnim[1].text = sSelectGame;
		}else{
			txtsToAnim[1].text = sNextGame;
		}

    }






    // ********************************************************* INTERFAZ IPANEL

    public override bool GetPanelCpit ()
    {
        // Returned as configured in the inspector.
        return withCpit;
    }

    public override bool GetPanelAppMenu ()
    {
        return withManuApp;
    }
    public override int GetNumPags()
    {
        return numChildPanels;
    }

    public override int GetPagActual(){
        return 0;//siempre la pagina 0
    }

    /// <summary>
    /// The panel has a single page, so page requests are ignored.
    /// </summary>
    public override void SetPagActual(int qPag)
    {
    }
    // ******************************************************** fin INTERFAZ IPANEL







    public override void Ready()
    {
        // Play the end clip a single time instead of looping.
        if (gameEndClip != null) {
            gameEndClip.wrapMode=WrapMode.Once;
        }
        // The state is played by the hash of its name, on layer -1, from normalized time 0.
        int aux=Animator.StringToHash("GameEnd_1");
        if (gameEndAnimator != null) {
            gameEndAnimator.Play(aux, -1, 0f);//para que comience de 0 por las fokin loop cankeres
        }



        // Clears earlier blink, rotate and scale loops so repeated Ready calls do not stack
        // coroutines that would otherwise run until the component is disabled.
        StopAllCoroutines();

        // Layout choice: 0 for no news, 1 for grade news or a star only, 2 for cto news only, 3
        // for both; e.g. gradeNews 0, scStar 2, ctoNews 1 gives 3. If a negative counter matches
        // no branch, escenario keeps its previous value.
        if (scGradesNews==0 && scStar==0 && scCtoNews==0) {//ningun cartel ni foto--> solo score total (numeritos
            escenario=0;
        } else if ((scGradesNews>0 || scStar>0) && scCtoNews==0) {
            escenario=1;
        } else if (scGradesNews==0 && scStar==0 && scCtoNews>0) {
            escenario=2;
        } else if ((scGradesNews>0 || scStar>0) && scCtoNews>0) {
            escenario=3;
        }

		RecalcAllIposes(escenario);//acomoda cada ipos segun los valores de escenario

        // Restores full alpha on every image/text pair before the animations start.
        for (int i=0;i<imagesToAnim.Length;i++) {
            Color colo= imagesToAnim[i].color;
            colo.a=1;
            imagesToAnim[i].color = colo;
            colo= txtsToAnim[i].color;
            colo.a=1;
            txtsToAnim[i].color = colo;
        }

        // In horizontal mode: level news without a star gets a fill sweep from 0 to 1, circle news
        // without a star gets blink plus rotation, and every other case gets blink plus a scale
        // pulse. Images blink from their current colour toward black.
        if (showGradesNews || scStar>0) {
            StartCoroutine(Blink(gradeScoreFondo_newsText,blinkPeriod,repoCurves.GetCurva(ixCurvaBlink,false),colorGradoNewsText, Color.black));
            if(!player.isVertical){
	            if (scGradesNews==1 && scStar==0) {
	                StartCoroutine(AnimFillAmountw(gradeScoreFondo_newsImg,blinkPeriodNewLev,repoCurves.CurvaClon(ixCurvaNewLev,false),0.0f,1.0f));
	            } else if (scGradesNews==2 && scStar==0) {
	                StartCoroutine(Blink(gradeScoreFondo_newsImg,blinkPeriod,repoCurves.GetCurva(ixCurvaBlink,false),gradeScoreFondo_newsImg.color, Color.black));
	                StartCoroutine(Rota(gradeScoreFondo_newsImg.rectTransform ));
	            } else {
	                StartCoroutine(Blink(gradeScoreFondo_newsImg,blinkPeriod,repoCurves.GetCurva(ixCurvaBlink,false),gradeScoreFondo_newsImg.color, Color.black));
	                StartCoroutine(ScalaInOut(gradeScoreFondo_newsImg.rectTransform ));
	            }
            }
        }
        // Only when PrepareGameEnd found high-score flags; the text and all of HSimgsToBlink blink
        // together from white toward black.
        if (nhs>0) {
            StartCoroutine(Blink(ctoScoreFondo_newsText,blinkPeriodHS,repoCurves.GetCurva(ixCurvaBlink,false),colorCtoNewsText, Color.black));
            StartCoroutine(Blink(HSimgsToBlink,blinkPeriodHS,repoCurves.GetCurva(ixCurvaBlink,false),Color.white, Color.black));
        }


        acGameEnd.PrepereCeleb0();//texto


        // D-pad selection is set up last, after all panel content is in place.
        InicDp();
    }


    public override void End()
    {
        // Stops every blink and movement loop started by Ready.
        StopAllCoroutines();
    }

    /// <summary>
    /// Reads dicc1 at the ids built by ResetIndexLang; the title is sTit1 and sTit2 on two lines.
    /// </summary>
    public override void SetLang()
    {
        int largo=LangTexts.Length;
        for (int i=0;i<largo;i++) {
            LangTexts[i].text=player.dicc1[LangTextsIds[i]];
        }
        Titulo.text=player.dicc1[sTit1Id] + "\n" + player.dicc1[sTit2Id];
        sNewGradeStar = player.dicc1[sNewGradeStarId];
        sLevelCompleted = player.dicc1[sLevelCompletedId];
        sCircleCompleted = player.dicc1[sCircleCompletedId];
        sGradeCompleted = player.dicc1[sGradeCompletedId];
        sNewGrade = player.dicc1[sNewGradeId];
        sAllCircuitsCompleted = player.dicc1[sAllCircuitsCompletedId];
        sNewHighscore = player.dicc1[sNewHighscoreId];
        sNextGame = player.dicc1[sNextGameId];
        sSelectGame= player.dicc1[sSelectGameId];


    }

    //recolectarlenguaje por pagina -- se recolecta en lenguaje por orden de hierarachia de gameobject
    public override void CollectLang(List<string> collectLangArray)
    {
        int largo=LangTexts.Length;
        for (int i=0;i<largo;i++) {
            if (!(collectLangArray.Contains(LangTexts[i].text))) {
                collectLangArray.Add(LangTexts[i].text);
            }
        }

        if (!(collectLangArray.Contains(sTit1))) {
            collectLangArray.Add(sTit1);
        }
        if (!(collectLangArray.Contains(sTit2))) {
            collectLangArray.Add(sTit2);
        }
        if (!(collectLangArray.Contains(sNewGradeStar))) {
            collectLangArray.Add(sNewGradeStar);
        }
        if (!(collectLangArray.Contains(sLevelCompleted))) {
            collectLangArray.Add(sLevelCompleted);
        }
        if (!(collectLangArray.Contains(sCircleCompleted))) {
            collectLangArray.Add(sCircleCompleted);
        }
        if (!(collectLangArray.Contains(sGradeCompleted))) {
            collectLangArray.Add(sGradeCompleted);
        }
        if (!(collectLangArray.Contains(sNewGrade))) {
            collectLangArray.Add(sNewGrade);
        }
        if (!(collectLangArray.Contains(sAllCircuitsCompleted))) {
            collectLangArray.Add(sAllCircuitsCompleted);
        }
        if (!(collectLangArray.Contains(sNewHighscore))) {
            collectLangArray.Add(sNewHighscore);
        }
        if (!(collectLangArray.Contains(sNextGame))) {
            collectLangArray.Add(sNextGame);
        }
        if (!(collectLangArray.Contains(sSelectGame))) {
            collectLangArray.Add(sSelectGame);
        }
    }
    //recolectarlenguaje
    public override void ResetIndexLang(List<string> collectLangArray)
    {
        int iauxAux;

        iauxAux=collectLangArray.IndexOf(sTit1);
        sTit1Id=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sTit1);
        }
        iauxAux=collectLangArray.IndexOf(sTit2);
        sTit2Id=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sTit2);
        }       iauxAux=collectLangArray.IndexOf(sNewGradeStar);
        sNewGradeStarId=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sNewGradeStar);
        }       iauxAux=collectLangArray.IndexOf(sLevelCompleted);
        sLevelCompletedId=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sLevelCompleted);
        }       iauxAux=collectLangArray.IndexOf(sCircleCompleted);
        sCircleCompletedId=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sCircleCompleted);
        }       iauxAux=collectLangArray.IndexOf(sGradeCompleted);
        sGradeCompletedId=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sGradeCompleted);
        }       iauxAux=collectLangArray.IndexOf(sNewGrade);
        sNewGradeId=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sNewGrade);
        }       iauxAux=collectLangArray.IndexOf(sAllCircuitsCompleted);
        sAllCircuitsCompletedId=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sAllCircuitsCompleted);
        }       iauxAux=collectLangArray.IndexOf(sNewHighscore);
        sNewHighscoreId=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sNewHighscore);
        }
		iauxAux=collectLangArray.IndexOf(sNextGame);
        sNextGameId=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sNextGame);
        }       iauxAux=collectLangArray.IndexOf(sSelectGame);
        sSelectGameId=iauxAux;
        if (iauxAux<0) {
            Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>   texto: "+sSelectGame);
        }



        int largo=LangTexts.Length;
        LangTextsIds=new int[largo];
        for (int i=0;i<largo;i++) {
            iauxAux=collectLangArray.IndexOf(LangTexts[i].text);
            LangTextsIds[i]=iauxAux;
            if (iauxAux<0) {
                Debug.Log("ResetIndexLang >> texto no encontrado >> PnlGameEndCtrlr >>  uiText: "+ LangTexts[i].text +"  texto: "+LangTexts[i].text);
            }
        }	
    }


    //recolectarlenguajeUiText
    public override void CollectUiTexts()
    {
    }
    //recolectarlenguajeUiText
    public override void SetUiTextIndexLang(List<string> langArray)
    {
        // Replaces each string with langArray at its id; an id below 0 is logged and the current
        // text is kept.
        if (sTit1Id <0) {
            Debug.Log("SetUiTextIndexLang >> sTit1Id < 0  "+this.transform.name +"." +sTit1);
        } else {
            sTit1=langArray[sTit1Id];
        }
        if (sTit2Id <0) {
            Debug.Log("SetUiTextIndexLang >> sTit2Id < 0  "+this.transform.name +"." +sTit2);
        } else {
            sTit2=langArray[sTit2Id];
        }
        if (sNewGradeStarId <0) {
            Debug.Log("SetUiTextIndexLang >> sNewGradeStarId < 0  "+this.transform.name +"." +sNewGradeStar);
        } else {
            sNewGradeStar=langArray[sNewGradeStarId];
        }
        if (sLevelCompletedId <0) {
            Debug.Log("SetUiTextIndexLang >> sLevelCompletedId < 0  "+this.transform.name +"." +sLevelCompleted);
        } else {
            sLevelCompleted=langArray[sLevelCompletedId];
        }
        if (sCircleCompletedId <0) {
            Debug.Log("SetUiTextIndexLang >> sCircleCompletedId < 0  "+this.transform.name +"." +sCircleCompleted);
        } else {
            sCircleCompleted=langArray[sCircleCompletedId];
        }
        if (sGradeCompletedId <0) {
            Debug.Log("SetUiTextIndexLang >> sGradeCompletedId < 0  "+this.transform.name +"." +sGradeCompleted);
        } else {
            sGradeCompleted=langArray[sGradeCompletedId];
        }
        if (sNewGradeId <0) {
            Debug.Log("SetUiTextIndexLang >> sNewGradeId < 0  "+this.transform.name +"." +sNewGrade);
        } else {
            sNewGrade=langArray[sNewGradeId];
        }
        if (sAllCircuitsCompletedId <0) {
            Debug.Log("SetUiTextIndexLang >> sAllCircuitsCompletedId < 0  "+this.transform.name +"." +sAllCircuitsCompleted);
        } else {
            sAllCircuitsCompleted=langArray[sAllCircuitsCompletedId];
        }
        if (sNewHighscoreId <0) {
            Debug.Log("SetUiTextIndexLang >> sNewHighscoreId < 0  "+this.transform.name +"." +sNewHighscore);
        } else {
            sNewHighscore=langArray[sNewHighscoreId];
        }       
		if (sNextGameId <0) {
            Debug.Log("SetUiTextIndexLang >> sNextGameId < 0  "+this.transform.name +"." +sNextGame);
        } else {
            sNextGame=langArray[sNextGameId];
        }       
		if (sSelectGameId <0) {
            Debug.Log("SetUiTextIndexLang >> sSelectGameId < 0  "+this.transform.name +"." +sSelectGame);
        } else {
            sSelectGame=langArray[sSelectGameId];
        }



        // Same rule for the Text components: ids below 0 leave the Text unchanged.
        int largo=LangTextsIds.Length;
        for(int i=0;i<largo;i++){
            int uiTextID=LangTextsIds[i];
            if (uiTextID<0) {
                Debug.Log("SetUiTextIndexLang >> uiTextID < 0  "+this.transform.name +" >>  uiText: "+ LangTexts[i].name +"  texto: "+LangTexts[i].text);
            } else {
                LangTexts[i].text=langArray[uiTextID];
            }
        }
    }



    public override void SetTouchZoom(int qPag, float qZoom, Vector2 posTouch1, Vector2 posTouch2)
    {

        // Only the direction counts: going from 1.0 to 1.3 sends 1.1, while a smaller or equal
        // value sends 0.9.
        float ret=(qZoom>lastTouchZoom?1.1f:0.9f );
        lastTouchZoom=qZoom;
        acGameEnd.SetTouchZoom(ret);
    }

    void OnDisable()
    {
        // Ends Rota and ScalaInOut, which would otherwise keep looping once re-enabled.
        StopAllCoroutines();
    }


    [ContextMenu("Inic Panel-ctrlr Game End")]
    public override void Inic()
    {
        // Expects this object, a view child and a content grandchild whose children are the pages;
        // a missing level returns early and leaves the rects and page list unchanged.
        if (transform.childCount <1) {
            return;
        }
        if (transform.GetChild(0).childCount <1) {
            return;
        }
        Transform contr=transform.GetChild(0).GetChild(0);

        panelRect = GetComponent<RectTransform>();
        viewRect = transform.GetChild(0).GetComponent<RectTransform>();
        contentRect = contr.GetComponent<RectTransform>();

        numChildPanels = contr.childCount;
        if (numChildPanels <=0) {
            return;
        }
        paneles = new RectTransform[numChildPanels];

        for (int i= 0;i<numChildPanels;i++) {
            paneles[i]=contr.GetChild(i).GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Counts the animation arrays and starts OldUpdate's cycle timer.
    /// </summary>
    void Awake()
    {
        numImagsToAnim = ((imagesToAnim!=null)?imagesToAnim.Length:0);
        numTxtsToAnim = ((txtsToAnim!=null)?txtsToAnim.Length:0);
        numFondos = ((fondos!=null)?fondos.Length:0);

        starttime=Time.time;
        inicciclo=true;
        // Same alpha restore as Ready; txtsToAnim must be at least as long as imagesToAnim.
        for (int i=0;i<imagesToAnim.Length;i++) {
            Color colo= imagesToAnim[i].color;
            colo.a=1;
            imagesToAnim[i].color = colo;
            colo= txtsToAnim[i].color;
            colo.a=1;
            txtsToAnim[i].color = colo;
        }

    }
    bool inicciclo=true;
    /// <summary>
    /// Fades one image/text pair at a time: elapsed is 0.4 plus 0.6 times sin(0.3πt), with negative
    /// sine clamped by Lerp, so alpha 1.4 minus elapsed goes 1.0, down to 0.4 near t 1.67 s, back
    /// to 1.0 near 3.33 s. The first low reading after a restart is skipped via inicciclo; the next
    /// one advances ix, wrapping at the image count, and resets the timer.
    /// </summary>
    void OldUpdate()
    {
        if (numTxtsToAnim==0 && numImagsToAnim==0)  return;

        float t=Time.time-starttime;
        float elapsed = Mathf.Lerp(.40f,1f,Mathf.Sin(t*Mathf.PI*0.3f));

        if (elapsed<0.401f) {
            if (inicciclo) {
                inicciclo=false;
            } else {
                ix++;
                starttime=Time.time;
                inicciclo=true;
                if (ix>=numImagsToAnim) {
                    ix=0;    
                }
            }
        }
        elapsed=1.4f - elapsed;
        Color colo = imagesToAnim[ix].color;
        colo.a=elapsed;
        imagesToAnim[ix].color = colo;
        colo= txtsToAnim[ix].color;
        colo.a=elapsed;
        txtsToAnim[ix].color = colo;

    }

    public override bool GetPanelHorAllowModoExp()
    {
        return allowModoHorExp;
    }
    public override bool GetPanelHorModoExp()
    {
        return activeModoHorExp;
    }
    /// <summary>
    /// Returns the new state, or false when switching is not allowed, so false alone does not tell
    /// the two apart.
    /// </summary>
    public override bool SwitchPanelHorModoExp()
    {
        if (allowModoHorExp) {
            activeModoHorExp = !activeModoHorExp;
            return activeModoHorExp;
        }
        return false;
    }
    /// <summary>
    /// Same gate as the switch: the request only applies when allowModoHorExp is set.
    /// </summary>
    public override bool SetPanelHorModoExp(bool onoff)
    {
        if (allowModoHorExp) {
            activeModoHorExp = onoff;
            return activeModoHorExp;
        }
        return false;
    }

    /// <summary>
    /// Replaces only widths and keeps the panel's current height; e.g. width 1080 with
    /// panelRateOfScreen 1 gives pages 1080 wide.
    /// </summary>
    public override void RecalcScreenPos(float screenWidth, bool esCambioOrientac = false)
    {
        float aaltura = panelRect.sizeDelta.y;

        panelRect.sizeDelta = new Vector2 (screenWidth, aaltura);
        viewRect.sizeDelta = new Vector2 (screenWidth, aaltura);
		for (int i= 0;i<numChildPanels;i++) {
			paneles[i].sizeDelta = new Vector2(screenWidth*panelRateOfScreen,aaltura);
		}
		contentRect.sizeDelta = new Vector2 (screenWidth, aaltura);

        // Unlike Ready, escenario is reset to 0 first, so counters that match no branch fall back
        // to layout 0.
        escenario=0;
        if (scGradesNews==0 && scStar==0 && scCtoNews==0) {//ningun cartel ni foto--> solo score total (numeritos)
            escenario=0;
        } else if ((scGradesNews>0 || scStar>0) && scCtoNews==0) {
            escenario=1;
        } else if (scGradesNews==0 && scStar==0 && scCtoNews>0) {
            escenario=2;
        } else if ((scGradesNews>0 || scStar>0) && scCtoNews>0) {
            escenario=3;
        }

		RecalcAllIposes(escenario);//acomoda cada ipos segun los valores de escenario
        acGameEnd.RacalcScreenPos();
    }


    public override void Clean()
    {
    }

    public override void CleanMenuPanels()
    {
    }


    // ******************************************** DIRECT PAD - NAV BY APP
    void OnEnable()
    {
        // Navigation stays off until InicDp runs from Ready or EnterDpa.
        player.dpaNavApp = false;
        dpReady = false;
    }

    public override void ResetDp()
    {
        dpReady = false;
    }

    public override void EnterDpa(int enterNav)
    {
        InicDp();
    }

    /// <summary>
    /// Order matters: dpReady is set only after the starting index is chosen and selected, so
    /// Update never acts on a stale index.
    /// </summary>
    void InicDp()
    {
        player.dpaNavApp = false;//para qunse pueda mover el cursr

        ResetDp();

        ixSelectableActual = DpaIxFirstInPage();
        DpaSelect(ixSelectableActual);
        dpReady = true;
    }

    /// <summary>
    /// Selects the current ixSelectableActual after yielding once.
    /// </summary>
    IEnumerator WaitAndSelect(int ixSel)
    {
        yield return new WaitForSeconds(0);
        DpaSelect(ixSelectableActual);
    }

    void Update()
    {

        // No input is handled before InicDp or while the player has dpaNavApp set.
        if (!dpReady)  return;
        if (player.dpaNavApp) return;

        // A code of 99 returns at once; negative codes are treated like their positive value.
        int dpad = player.DpaInput();
		if(dpad == 99){
			return;
		}
        if (dpad<0) { 
            dpad=-dpad;
        }
        int cant=(selectables!=null?selectables.Length:0);
        if (cant==0) {
            return;
        }

        // Code 0 pauses the game, but only in d-pad mode.
        if (dpad==0  && player.modeDpad) {
            player.Pause();
        }
        // Index wraps both ways: with 3 selectables, 2 plus one gives 0 and 0 minus one gives 2.
        if ((dpad==2 || dpad==4)) {         //right  2      ||        down 4
            player.PlayAudioHud(player.click);
            ixSelectableActual++;
            if (ixSelectableActual>=cant) {
                ixSelectableActual = 0;
            }
            DpaSelect(ixSelectableActual);
        }
        if ((dpad==1 || dpad==3)) {         //left 1        ||      up 3
            player.PlayAudioHud(player.click);
            ixSelectableActual--;
            if (ixSelectableActual<0) {
                ixSelectableActual=cant-1;
            }
            DpaSelect(ixSelectableActual);
        }
		// Code 5 plays the click and, if nothing is selected, reselects the first entry only when
		// the index is out of range. Otherwise it sends Submit to the current selectable whether
		// or not it is the EventSystem's selection; the only difference is a log line.
		if(dpad==5){
			player.PlayAudioHud(player.click);
			if (EventSystem.current.currentSelectedGameObject == null) {
				if (ixSelectableActual<0 || ixSelectableActual >= cant) {
					ixSelectableActual = DpaIxFirstInPage();
					DpaSelect(ixSelectableActual);
				}
			} else if (EventSystem.current.currentSelectedGameObject == selectables [ixSelectableActual].gameObject) {
				ExecuteEvents.Execute<ISubmitHandler> (selectables [ixSelectableActual].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
			} else {
				Debug.Log (" return  en selectable que no es el activo");
				ExecuteEvents.Execute<ISubmitHandler> (selectables [ixSelectableActual].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
			}
		}
    }
    /// <summary>
    /// Returns ixInic when it lies within selectables, otherwise 0, including when the array is
    /// empty.
    /// </summary>
    int DpaIxFirstInPage() {

        int cant = (selectables!=null?selectables.Length:0);

        if (ixInic>=0 && ixInic<cant) {
            return ixInic;
        } else {
            return 0; 
        }
    }

    /// <summary>
    /// The range check reads ixSelectableActual; every call in this class passes that same field.
    /// Selection happens only in d-pad mode.
    /// </summary>
    void DpaSelect(int ix)
    {
        int cant = (selectables!=null?selectables.Length:0);
        if (ixSelectableActual>=0 && ixSelectableActual<cant && player.modeDpad) {
            selectables[ix].Select();
        }
    }

    /// <summary>
    /// An entry counts as active when its GameObject is active in the hierarchy, and an entry typed
    /// "but" also needs its Button component enabled.
    /// </summary>
    bool IsSelectableActivo(int ixSel)
    {




        int cant = (selectables!=null?selectables.Length:0);
        if (ixSel>=0 && ixSel <cant) {
            if ( seelctTypes[ixSelectableActual] == "but" ) {
                if (selectables[ixSelectableActual].gameObject.activeInHierarchy && selectables[ixSelectableActual].GetComponent<Button>().enabled) {
                    return true;
                }
            } else {
                if (selectables[ixSelectableActual].gameObject.activeInHierarchy) {
                    return true;
                }
            }
        }
        return false;
    }

    // ****************************************************  fin  DIRECT PAD - NAV BY APP




    //https://forum.unity3d.com/threads/change-the-color-of-a-canvas-in-all-children-components.432902/
    Color ColorToAlpha(Color c, float toAlplha)
    {
        // Keeps RGB and replaces only alpha.
        return new Color(c.r,c.g,c.b,toAlplha);
    }


    /// <summary>
    /// Runs on scaled Time.time, so pausing via timeScale freezes the angle; it ends when the
    /// component is disabled.
    /// </summary>
    IEnumerator Rota(RectTransform rt)
    {
        float ts = Time.time;
        acRot.postWrapMode=WrapMode.Loop;
        while(enabled) {
            float t = Time.time-ts;
            float angz = acRot.Evaluate(t);

            rt.localEulerAngles= new Vector3(rt.localEulerAngles.x,rt.localEulerAngles.y,angz);
            yield return new WaitForSeconds(0);
        }
    }

    /// <summary>
    /// Scales x and y by the curve value and keeps z at 1; runs on scaled time until the component
    /// is disabled.
    /// </summary>
    IEnumerator ScalaInOut(RectTransform rt)
    {
        float ts = Time.time;
        acScale.postWrapMode=WrapMode.Loop;
        while(enabled) {
            float t = Time.time-ts;
            float scl = acScale.Evaluate(t);

            rt.localScale=new Vector3(scl,scl,1);
            yield return new WaitForSeconds(0);
        }
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so it keeps blinking while timeScale is 0. Each half lasts
    /// timeAnim/2: with 1.5, 0.75 s toward `to` along the curve and 0.75 s back. It loops until the
    /// image is gone or from equals to, then leaves the colour at `from`.
    /// </summary>
    IEnumerator Blink(Image img,float timeAnim,AnimationCurve ac,Color from,Color to)
    {
        float duration=timeAnim/2;

        while (img!=null && from!=to) {
            float starttime= Time.realtimeSinceStartup;

            while(true) { //t= 0 a 1
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=ctime/duration;

                img.color=Color.Lerp(from,to,ac.Evaluate(t)); //t==1 at end
                yield return new WaitForSeconds(0);
            }
            starttime= Time.realtimeSinceStartup;
            while(true) { //t= 1 a 0
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=ctime/duration;

                img.color=Color.Lerp(from,to,ac.Evaluate(1-t)); //t==1 at end
                yield return new WaitForSeconds(0);
            }
        }
        img.color=from;
    }
    /// <summary>
    /// Same timing as the single-image version, applying one colour to every image each frame; an
    /// empty array only runs the timer.
    /// </summary>
    IEnumerator Blink(Image[] img,float timeAnim,AnimationCurve ac,Color from,Color to)
    {
        float duration=timeAnim/2;
        int li=img.Length;

        while (img!=null && from!=to) {
            float starttime= Time.realtimeSinceStartup;


            while(true) { //t= 0 a 1
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=ctime/duration;

                for(int i=0;i<li;i++) { 
                    img[i].color=Color.Lerp(from,to,ac.Evaluate(t)); //t==1 at end
                }
                yield return new WaitForSeconds(0);
            }
            starttime= Time.realtimeSinceStartup;
            while(true) { //t= 1 a 0
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=ctime/duration;

                for(int i=0;i<li;i++) { 
                    img[i].color=Color.Lerp(from,to,ac.Evaluate(1-t)); //t==1 at end
                }
                yield return new WaitForSeconds(0);
            }
        }
        for(int i=0;i<li;i++) { 
            img[i].color=from;
        }
    }
    /// <summary>
    /// Text version of the same blink, with identical timing and end state.
    /// </summary>
    IEnumerator Blink(Text img,float timeAnim,AnimationCurve ac,Color from,Color to)
    {
        float duration=timeAnim/2;

        while (img!=null && from!=to) {
            float starttime= Time.realtimeSinceStartup;

            while(true) { //t= 0 a 1
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=ctime/duration;

                img.color=Color.Lerp(from,to,ac.Evaluate(t)); //t==1 at end
                yield return new WaitForSeconds(0);
            }
            starttime= Time.realtimeSinceStartup;
            while(true) { //t= 1 a 0
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=ctime/duration;

                img.color=Color.Lerp(from,to,ac.Evaluate(1-t)); //t==1 at end
                yield return new WaitForSeconds(0);
            }
        }
        img.color=from;
    }

    /// <summary>
    /// Each half lasts timeAnim/2. fillOrigin switches from 0 to 1 between halves, so the fill
    /// empties toward the opposite side from where it grew. The loop has no end condition while the
    /// image exists and from differs from to, so it stops only through StopAllCoroutines or
    /// disabling.
    /// </summary>
    IEnumerator AnimFillAmountw(Image img,float timeAnim,AnimationCurve ac,float from,float to)
    {
        float duration=timeAnim/2;

        while (img!=null && from>=0 && to>=0 && from!=to) {
            float starttime= Time.realtimeSinceStartup;
            img.fillOrigin = 0;
            while(true) { //t= 0 a 1
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=ctime/duration;

                img.fillAmount=Mathf.Lerp(from,to,ac.Evaluate(t)); //t==1 at end
                yield return new WaitForSeconds(0);
            }
            starttime= Time.realtimeSinceStartup;
            img.fillOrigin = 1;
            while(true) { //t= 1 a 0
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=ctime/duration;

                img.fillAmount=Mathf.Lerp(from,to,ac.Evaluate(1-t)); //t==1 at end
                yield return new WaitForSeconds(0);
            }
        }
    }


    /// <summary>
    /// Fades one image/text pair in over timeAnim/2 (realtime), holds pauseUp, fades it out, waits
    /// pause, then moves to the next index, wrapping. Pauses use scaled WaitForSeconds. veces of 0
    /// or less repeats forever; e.g. veces 3 with two images plays indices 0, 1, 0 and then
    /// restores alpha 1 on all pairs. tx must be at least as long as img.
    /// </summary>
    IEnumerator FadeSecuencial(Image[] img,Text[] tx, float timeAnim,float pause,float pauseUp,int veces,AnimationCurve ac,Color from,Color to)
    {
        float duration=timeAnim/2;
        int li= img.Length;
        int ivez = 0;
        int ix = 0;
        while(veces <= 0 || ivez<veces) {
            float starttime= Time.realtimeSinceStartup;

            while(true) { //t= 0 a 1
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=ctime/duration;
                float factor=ac.Evaluate(t);
                Color colo= img[ix].color;
                colo.a = factor;
                img[ix].color = colo;
                colo= tx[ix].color;
                colo.a = factor;
                tx[ix].color = colo;

                yield return new WaitForSeconds(0);
            }
            yield return new WaitForSeconds(pauseUp);
            starttime= Time.realtimeSinceStartup;
            while(true) { //t= 1 a 0
                float ctime= Time.realtimeSinceStartup-starttime;

                if (ctime>duration) {
                    break; //breaks out of while(true) loop
                }

                float t=1-ctime/duration;
                float factor=ac.Evaluate(t);
                Color colo= img[ix].color;
                colo.a = factor;
                img[ix].color = colo;
                colo= tx[ix].color;
                colo.a = factor;
                tx[ix].color = colo;

                yield return new WaitForSeconds(0);
            }
            yield return new WaitForSeconds(pause);
            ix++;
            if (ix>=li) {
                ix =0;
            }
            ivez++;
        }

        for (int i=0;i<li;i++) {
            Color colo= img[i].color;
            colo.a = 1;
            img[i].color = colo;
            colo= tx[i].color;
            colo.a = 1;
            tx[i].color = colo;
        }
    }
}
