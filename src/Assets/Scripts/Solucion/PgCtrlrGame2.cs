/*
 * Runs the tutor's guided solving flow for a logic puzzle: it checks for wrong annotations and
 * wrong answers, reveals missing clues, marks the next deduced symbol, applies every symbol of a
 * step, or solves the whole game, then hands over to the answers phase. Public entry points are
 * called from buttons or tutor panels. Each one first checks the coroutine fields
 * corutNextNpistas, corutMarcaSymb, corutNextAnswerStep or corutDoGame so a new sequence cannot
 * start over a running one. It then starts a coroutine that opens a `profesor` dialog with a panel
 * id and a follow-up panel id, waits delays scaled by `profesor.acelerador`, changes marks through
 * Anot or AnotPropMarcaResetMalas, and refreshes menus with ChkAnswersInMenus(false). A symbol's
 * correct mark is 10 when its realTF is 1 and 20 otherwise.
 */
using AppsDortezo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PgCtrlrGame2 : MonoBehaviour {

    #region ASK OTHER ANSWERS ALL STEPS
    /// <summary>
    /// Starts automatic answering only when SymbsAnotAllok() holds, all clues are shown (numPistas
    /// &gt;= numMaxPistas), the user's answers are not already all correct, no answer-step
    /// coroutine runs and ptrsTrues has entries. byProps picks the solver coroutine
    /// (DoSolveGameByProps or DoSolveGameBySlv) and the dialog side, "Izq" or "Dcha".
    /// </summary>
    public void StartAnswersAllSteps( bool byProps = true) {

        // Setting both to -1 makes a later WaitResetFiltersAndNextMove take its else branch
        // instead of replaying a remembered symbol and action.
        lastDsymb = -1;
        lastAccion = -1;

        if ( !SymbsAnotAllok() || numPistas < numMaxPistas ) {
            player.PlayAudioHud( player.queNo );
            return;
        }

        if ( solvereye.ChkUserAnswersAllOk() ) {
            player.PlayAudioHud( player.queNo );
            return;
        }

        // A running answer-step coroutine plays the warning sound instead of queNo, so the two
        // refusals sound different.
        if ( corutNextAnswerStep != null ) {
            player.PlayAudioHud( player.warning );
            return;
        }

        CancelFiltros();

        // A null ptrsTrues counts as zero and refuses with queNo, after filters have already been
        // cancelled.
        int ctrues = ptrsTrues != null ? ptrsTrues.Count : 0;
        if ( ctrues == 0 ) {
            player.PlayAudioHud( player.queNo );
            return;
        }
        string ptx = d.Dicc( 43 );
        if ( byProps ) {
            profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanDummy, true, pPanMoreNone, "Izq", "Abajo", 1 );
        } else {
            profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanDummy, true, pPanMoreNone, "Dcha", "Abajo", 1 );
        }

        // Score is zeroed and gameAnswered set before the solver starts; DoProfesorSolverAllStep
        // applies its score penalty only while gameAnswered is false, so it is skipped from here
        // on.
        player.SetPuntuacionTo0();
        panelAnswers.gameAnswered = true;
        StartCoroutine( WaitAnswersAllSteps( byProps ) );
    }

    /// <summary>
    /// Any earlier solver coroutine is stopped first, so two solvers never run on the board
    /// together; the solved message opens only after the new one finishes.
    /// </summary>
    IEnumerator WaitAnswersAllSteps(bool byProps = true) {

        if ( corutDoGame != null ) StopCoroutine( corutDoGame );
        // The assignment's value is the Coroutine itself, so yielding it both stores the handle in
        // corutDoGame and waits for the solver to complete.
        if ( byProps ) yield return corutDoGame = StartCoroutine( DoSolveGameByProps() );
        else yield return corutDoGame = StartCoroutine( DoSolveGameBySlv() );

        // Bold Dicc(35), a line break, then Dicc(44) in light blue; the dialog opens with
        // pPanGameSolved.
        string ptx = "<b>"  + d.Dicc(35) + "</b>" + drc +
            colorLightblue + d.Dicc(44) + finColor;
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanGameSolved, true, pPanMoreNone, "Izq", "Abajo", 1 );
    }
    #endregion

    #region ASK DEDUCCION O NEXT NPISTAS
    /// <summary>
    /// Waits for an open tutor dialog to close before GetProfPromo and GoGamePanel(true), so the
    /// game panel does not appear under the dialog.
    /// </summary>
    public void StartGameSameLevel() {

        StartCoroutine( WaitStartGame() );
    }
    IEnumerator WaitStartGame() {

        // WaitClose is yielded only when a dialog is active; otherwise the panel switch happens in
        // the same frame.
        if ( profesor.EstaActivo() ) {
            yield return profesor.WaitClose();
        }
        player.GetProfPromo();
        player.GoGamePanel( true );
    }
    /// <summary>
    /// Clears gameAnswered before GameCompleted(true), after any open dialog closes, so the next
    /// game starts with a fresh answered state.
    /// </summary>
    public void ProfEndGame() {

        StartCoroutine( WaitEndGame() );
    }
    IEnumerator WaitEndGame() {
        if ( profesor.EstaActivo() ) {
            yield return profesor.WaitClose();
        }
        panelAnswers.gameAnswered = false;
        player.GameCompleted( true );
    }

    /// <summary>
    /// Reacts only while the tutor is open on pPanAnswStep, the clues are complete, annotations are
    /// all ok, answers are not all correct yet and no solver coroutine is stored in corutDoGame;
    /// any failed condition returns silently, with no sound.
    /// </summary>
    public void ChkProfAnswerManual() {

        if ( !profesor.EstaActivo() ) return;

        if ( !SymbsAnotAllok() || numPistas < numMaxPistas ) {
            return;
        }

        if ( solvereye.ChkUserAnswersAllOk() ) {
            return;
        }

        if ( profesor.panelAccionActual != pPanAnswStep ) {
            return;
        }

        if ( corutDoGame != null ) {
            return;
        }

        // pareceOk is true when no user answer is wrong, which selects the "all ok" text over the
        // apology text.
        StartCoroutine( WaitLetsGo( solvereye.CountUserAnswersMal() == 0) );
    }

    IEnumerator WaitLetsGo(bool pareceOk) {
        // This fixed half second is not scaled by profesor.acelerador, unlike the other delays
        // here.
        yield return new WaitForSeconds( 0.5f );

        string ptxOk = d.Dicc( 39 ) + coma;       //"Todo ok"
        string ptxMal = d.Dicc( 45 ) + coma;      //<color = orange > Perdona ( manualmente o mostrar boton salir )</color>
        // Either Dicc(39) or Dicc(45), each with a comma, then a line break and Dicc(3) in orange;
        // reopening on pPanAnswStep with pPanWhyNextAnswer keeps the player in answer stepping.
        string ptx2 = ( pareceOk ? ptxOk : ptxMal ) +
            drc + colorOrange + d.Dicc( 3 ) + finColor;  //" <color = orange > ... te enseño</color>. "
        profesor.Open( icoIxProf, ptx2, string.Empty, false, sincolor, pPanAnswStep, true, pPanWhyNextAnswer, "Izq", "Abajo", 1 );

    }
    #endregion

    #region SOLVER_STEPS

    #region >>>>>>>>>>      RESET FILTERS  AND NEXT MOVE           <<<<<<<<<<<<<<<<<
    /// <summary>
    /// Both entry points run the same coroutine and differ only in the resetAllFilters flag passed
    /// on to ChkSymInResumenFiltro.
    /// </summary>
    public void ResetAllFiltersAndNextMove() {

        StartCoroutine( WaitResetFiltersAndNextMove( true ) );
    }

    public void ResetFiltersAndNextMove() {

        StartCoroutine( WaitResetFiltersAndNextMove( false ) );
    }

    /// <summary>
    /// Replays the last answer move when both lastDsymb and lastAccion are 0 or more. Otherwise it
    /// turns off the next-answer highlighters and reopens the answer-step dialog.
    /// </summary>
    public IEnumerator WaitResetFiltersAndNextMove( bool resetAllFilters ) {

        if ( lastDsymb >= 0 && lastAccion >= 0 ) {
            ChkSymInResumenFiltro( lastDsymb, resetAllFilters );
            // The summary-filter and menu coroutines are yielded in turn, so
            // NextAnswerMove(lastAccion) runs only after both have finished.
            yield return StartCoroutine( WaitResumenFiltro() );
            yield return StartCoroutine( WaitMenuResumen( true, false ) );
            NextAnswerMove( lastAccion );
        } else {
            DesactivaDestacadoresNextAnswer();
            string ptx = colorOrange + d.Dicc( 3 ) + finColor;  //" <color = orange > ... te enseño</color>. "
            profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnswStep, true, pPanWhyNextAnswer, "Izq", "Abajo", 1 );
        }
    }
    #endregion

    #region >>>>>>>>>>      SOLVER NEXT DEDUCT - SOLVER NEXT STEP           <<<<<<<<<<<<<<<<<
    //flujo:
    /*
    if( userAnotaciones_mal )    dialog "respoendemos las anotaciones mal"  dialog correspodninete a respoondre mal e ir al menu
         in dialog wait ::  cleanAnotationsMal  and solvegame yield ::  Resumen de la anotacion y dialog correspondiente a ir a solverNextdeduct
    else if( numPistas < numMaxPistas )   dialog "hay mas pistas" dialog de introduccion a hi_MorePistas
        in dialog wait :: more pistas and solvegame yield :: ya hay pistas y dialog correspondiente a marcaBtDeduct
    else checkFirstMarca 
        if no anotaciones   dialog respondere indicar  y marca la pista en fornmal hightlight puesdenun totargets o no
        else marca solvesymb       Resumen de la anotacion y dialog correspondiente a ir a solverNextdeduct
    */
    public void SolverNextDeduct() {
        // Checks in a fixed order: busy coroutines, wrong annotations, wrong answers, completion,
        // missing clues, then the next deduction. A player with both wrong annotations and wrong
        // answers gets the annotation dialog first.
        if ( corutNextNpistas != null ) {
            Debug.Log( "SolverNextDeduct >>  corutNextNpistas esta activa" );
            player.PlayAudioHud( player.queNo );
            return;
        }

        if ( corutMarcaSymb != null ) {
            Debug.Log( "SolverNextDeduct >>  corutMarcaSymb esta activa" );
            player.PlayAudioHud( player.queNo );
            return;
        }

        if ( solvereye.CountAnotacMal() > 0 ) {
            Debug.Log( "SolverNextDeduct >>  anotaciones mal  >> reset anotaciones malas" );
            AskWrongAnotations();
            return;
        }

        if ( solvereye.CountUserAnswersMal() > 0 ) {
            Debug.Log( "SolverNextDeduct >>  answers mal  >> reset answers malas" );
            AskWrongAnswers();
            return;
        }

        // When this test fails and the clue test below also fails, the code below runs with every
        // clue shown but some annotation still not ok.
        solvereye.SolverPistasLog();
        if ( SymbsAnotAllok() && numPistas >= numMaxPistas ) {
            Debug.Log( "SolverNextDeduct >>  SymbsAnotAllok() && numPistas >= numMaxPistas" );
            PrepareProfCluesDoneInicAnswers();
            return;
        }

        if ( numPistas < numMaxPistas ) {
            Debug.Log( "SolverNextDeduct >>  numPistas < numMaxPistas  >>  More pistas " );
            StartCoroutine( WaitProfMorePistas() );
            return;
        }

        // A negative index from SolverInfoNextDeduct, or an entry with a negative symbIx, means
        // nothing is left to deduce, so the flow moves on to the answers intro.
        int ssinfo = SolverInfoNextDeduct();
        if ( ssinfo < 0 ) {
            Debug.Log( "SolverNextDeduct >>  no hay mas symbols que deducir " );
            PrepareProfCluesDoneInicAnswers();
            return;
        }

        int symbIx = solvereye.solverInfo[ssinfo].symbIx;
        if ( symbIx < 0 ) {
            Debug.Log( "SolverNextDeduct >>  no hay mas symbols que deducir " );
            PrepareProfCluesDoneInicAnswers();
            return;
        }

        // With no annotations yet, WaitFirstMarca shows an introductory dialog before marking.
        // Otherwise both outcomes of the SymbsAnotStep test stop any previous corutMarcaSymb and
        // start WaitMarcaSymb directly.
        int countAnot = solvereye.CountAnotaciones();

        if ( countAnot == 0 ) {
            // Storing the handle makes the corutMarcaSymb guards in this and the other step entry
            // points refuse input until WaitMarcaSymb clears the field.
            corutMarcaSymb = StartCoroutine( WaitFirstMarca( ssinfo ) );
        } else {
            int symbs_anot_step = SymbsAnotStep();
            if ( symbs_anot_step == 0 ) {
                if ( corutMarcaSymb != null ) StopCoroutine( corutMarcaSymb );
                corutMarcaSymb = StartCoroutine( WaitMarcaSymb( ssinfo ) );
            } else {
                if ( corutMarcaSymb != null ) StopCoroutine( corutMarcaSymb );
                corutMarcaSymb = StartCoroutine( WaitMarcaSymb( ssinfo ) );
            }
        }
    }
    #endregion

    #region WRONG ANSWERS - WRONG ANOTATION
    /// <summary>
    /// Removes wrong answers after an optional delay with no tutor dialog, then refreshes menus and
    /// plays the small click.
    /// </summary>
    public void CleaInfonWrongAnswers( float delay = 0f ) {
        StartCoroutine( DoCleanInfoAnswersWrong( delay ) );
    }

    IEnumerator DoCleanInfoAnswersWrong(float delay = 0f) {
        yield return new WaitForSeconds( delay );
        // DoQuitaAnswersMal is yielded so the menus are refreshed only after the wrong answers are
        // actually removed.
        yield return StartCoroutine( panelAnswers.DoQuitaAnswersMal() );
        ChkAnswersInMenus( false );
        player.PlayAudioHud( player.clickActionPeq );
    }
    #endregion

    #region ANOTACIONES MAL
    /// <summary>
    /// Only shows the warning dialog on pPanWrongAnot; the wrong marks stay until a cleanup method
    /// such as CleanWrongAnot or BtCleanWrongAnot runs.
    /// </summary>
    void AskWrongAnotations() {
        string ptx = d.Dicc(46) + coma + drc +              //"... ahm"  <br>
                     d.Dicc(47) + " ... ";                  //"podriamos mirarlo mas despacito?" ...   <br>
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanWrongAnot, true, pPanZoom, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.warning );
    }

    /// <summary>
    /// Clears wrong annotation marks at once, without a dialog; BtCleanWrongAnotDelay does the same
    /// after waiting delay seconds.
    /// </summary>
    public void BtCleanWrongAnot() {
        AnotPropMarcaResetMalas();
        ChkAnswersInMenus( false );
    }
    public void BtCleanWrongAnotDelay( float delay = 0f ) {
        StartCoroutine( DoCleanWrongAnotDelay( delay ) );
    }
    
    IEnumerator DoCleanWrongAnotDelay(float delay = 0f) {
        yield return new WaitForSeconds( delay );
        AnotPropMarcaResetMalas();
        ChkAnswersInMenus( false );
    }

    public void CleanWrongAnot() {
        StartCoroutine( DoCleanAnotWrong() );
    }

    /// <summary>
    /// Resets wrong marks first, then after 0.2 × acelerador confirms with Dicc(48) and Dicc(49)
    /// and reopens pPanAnotStep with pPanWhyNextDeduct, so the next deduction can follow.
    /// </summary>
    IEnumerator DoCleanAnotWrong() {
        AnotPropMarcaResetMalas();
        ChkAnswersInMenus( false );

        yield return new WaitForSeconds( 0.2f * profesor.acelerador );
        string ptx = d.Dicc(48) + punto + drc +                 //"Corregido"   <br>
                     d.Dicc(49) + " ... " + drc +               //"veamos la deducción" ...   <br>
                     colorOrange + d.Dicc(3) + finColor;        //" <color = orange > ... te enseño</color>. "
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnotStep, true, pPanWhyNextDeduct, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.clickActionPeq );
    }

    /// <summary>
    /// Narrated variant: a warning dialog on pPanNone, the reset 1 × acelerador later, and the
    /// confirmation 2 × acelerador after that. With acelerador 0.5 the waits are 0.5 s and 1 s.
    /// </summary>
    IEnumerator WaitCleanAnotWrong() {
        string ptx = d.Dicc( 46 ) + coma + rc +                //"... ahm"  <br>
                     d.Dicc( 50 ) + " ... ";                   //"podriamos mirarlo mas despacito?" ...   <br>
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanNone, true, pPanMoreNone, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.warning );

        yield return new WaitForSeconds( 1f * profesor.acelerador );
        AnotPropMarcaResetMalas();
        ChkAnswersInMenus( false );

        yield return new WaitForSeconds( 2f * profesor.acelerador );
        ptx = d.Dicc(48) + punto + drc +                 //"Corregido"   <br>
            d.Dicc(49) + " ... " + drc +               //"veamos la deducción" ...   <br>
            colorOrange + d.Dicc(3) + finColor;        //" <color = orange > ... te enseño</color>. "
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnotStep, true, pPanWhyNextDeduct, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.clickActionPeq );
    }
    #endregion

    #region RESPUESTAS MAL    habAnwersMal ChkAnswersInMenus( bool verMenu )
    /// <summary>
    /// Same warning dialog as for annotations but with Dicc(51) and pPanWrongAnsw; nothing is
    /// removed here.
    /// </summary>
    void AskWrongAnswers() {
        string ptx = d.Dicc(51) + coma + drc +              //"... ahm"  <br>
                     d.Dicc(47);                            //"podriamos mirarlo mas despacito?"   <br>
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanWrongAnsw, true, pPanZoom, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.warning );
    }

    public void CleanWrongAnswers() {
        StartCoroutine( DoCleanAnswersWrong() );
    }

    /// <summary>
    /// Waits for DoQuitaAnswersMal to finish before refreshing menus, then confirms with Dicc(52)
    /// instead of the annotation text Dicc(48), and leads back to the deduction step.
    /// </summary>
    IEnumerator DoCleanAnswersWrong() {
        yield return StartCoroutine( panelAnswers.DoQuitaAnswersMal() );
        ChkAnswersInMenus( false );

        yield return new WaitForSeconds( 0.2f * profesor.acelerador );
        string ptx = d.Dicc(52) + punto + drc +                 //"Corregido"   <br>
                     d.Dicc(49) + " ... " + drc +               //"veamos la deducción" ...   <br>
                     colorOrange + d.Dicc(3) + finColor;        //" <color = orange > ... te enseño</color>. "
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnotStep, true, pPanWhyNextDeduct, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.clickActionPeq );
    }

    /// <summary>
    /// Narrated answer cleanup with the same 1 s and 2 s waits, scaled by acelerador, as
    /// WaitCleanAnotWrong.
    /// </summary>
    IEnumerator WaitCleanAnswersWrong() {
        string ptx = d.Dicc( 51 ) + coma + rc +                //"... ahm"  <br>
                     d.Dicc( 53 ) + " ... ";                   //"podriamos mirarlo mas despacito?" ...   <br>
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanNone, true, pPanMoreNone, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.warning );

        yield return new WaitForSeconds( 1f * profesor.acelerador );
        yield return StartCoroutine( panelAnswers.DoQuitaAnswersMal() );
        ChkAnswersInMenus( false );

        yield return new WaitForSeconds( 2f * profesor.acelerador );
        ptx = d.Dicc(52) + punto + drc +                     //"Corregido"   <br>
            d.Dicc(49) + " ... " + drc +                   //"veamos la deducción" ...   <br>
            colorOrange + d.Dicc(3) + finColor;        //" <color = orange > ... te enseño</color>. "
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnotStep, true, pPanWhyNextDeduct, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.clickActionPeq );
    }

    /// <summary>
    /// Differs from AskWrongAnswers only in pPanWrongAnswStep, the panel used while stepping
    /// through answers rather than deductions.
    /// </summary>
    void AskWrongAnswersStep() {
        string ptx = d.Dicc(51) + coma + drc +                  //"... ahm"  <br>
                     d.Dicc(47) + " ... ";                      //"podriamos mirarlo mas despacito?" ...   <br>
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanWrongAnswStep, true, pPanZoom, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.warning );
    }

    public void CleanWrongAnswersStep() {
        StartCoroutine( DoCleanAnswersWrongStep() );
    }

    /// <summary>
    /// Unlike DoCleanAnswersWrong, this ends on pPanAnswStep with pPanWhyNextAnswer, returning to
    /// answer stepping instead of the deduction step.
    /// </summary>
    IEnumerator DoCleanAnswersWrongStep() {

        yield return StartCoroutine( panelAnswers.DoQuitaAnswersMal() );
        ChkAnswersInMenus( false );

        yield return new WaitForSeconds( 0.2f * profesor.acelerador );
        string ptx = d.Dicc(52) + punto + drc +                 //"Corregido"   <br>
                     d.Dicc(49) + " ... " + drc +               //"veamos la respuesta" ...   <br>
                     colorOrange + d.Dicc(3) + finColor;        //" <color = orange > ... te enseño</color>. "
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnswStep, true, pPanWhyNextAnswer, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.clickActionPeq );
    }
    #endregion

    #region    >>   MAS PISTAS
    /// <summary>
    /// Announces missing clues, waits for WaitMaxPistasLogicas to reveal them, refreshes menus,
    /// then opens the deduction-step dialog. Each pause lasts 1 × acelerador.
    /// </summary>
    IEnumerator WaitProfMorePistas() {

        string ptx = d.Dicc( 54 ) + drc +                     //"vemos que ya has solucionado esa... <br> 
            colorLightblue + d.Dicc( 55 ) + finColor;        //"<color=lightblue>Buscare mas pistas?</color>"
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanNone, true, pPanWhyMorePistas, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.warning );

        yield return new WaitForSeconds( 1f * profesor.acelerador );
        yield return StartCoroutine( WaitMaxPistasLogicas() );
        ChkAnswersInMenus( false );

        yield return new WaitForSeconds( 1f * profesor.acelerador );
        ptx = d.Dicc( 49 ) + " ... " + drc +               //"veamos la deducción" ...   <br>
            colorOrange + d.Dicc( 3 ) + finColor;        //" <color = orange > ... te enseño</color>. "
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnotStep, true, pPanWhyNextDeduct, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.clickActionPeq );
    }
    #endregion

    #region >>    FIRST MARCA
    /// <summary>
    /// Shown only when no annotation exists yet: an intro dialog on pPanWhyDirectPistas, a 2 ×
    /// acelerador pause, then the mark of the given solverInfo entry, run to completion before the
    /// menus refresh.
    /// </summary>
    IEnumerator WaitFirstMarca(int solverInfoIx) {

        string ptx = d.Dicc( 56 ) + drc +                     //"vemos que ya has solucionado esa... <br> 
            colorLightblue + d.Dicc( 55 ) + finColor;        //"<color=lightblue>?</color>"
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanNone, true, pPanWhyDirectPistas, "Izq", "Abajo", 1 );
        player.PlayAudioHud( player.warning );

        yield return new WaitForSeconds( 2f * profesor.acelerador );
        if ( corutMarcaSymb != null ) StopCoroutine( corutMarcaSymb );
        yield return corutMarcaSymb = StartCoroutine( WaitMarcaSymb( solverInfoIx ) );
        ChkAnswersInMenus(false);
    }
    #endregion

    #region >>    DIRECT MARCA
    /// <summary>
    /// Same sequence as WaitFirstMarca but with a fixed English text through TxtPpal and a 1.5 ×
    /// acelerador pause.
    /// </summary>
    IEnumerator WaitDirectClueMarca(int solverInfoIx) {

        profesor.TxtPpal( "let's locate all direct clues " + '\n' + '\n' +
            "<color=lightblue>Why?</color> ", false, string.Empty, false );
        player.PlayAudioHud( player.warning );

        yield return new WaitForSeconds( 1.5f * profesor.acelerador );
        if ( corutMarcaSymb != null ) StopCoroutine( corutMarcaSymb );
        yield return corutMarcaSymb = StartCoroutine( WaitMarcaSymb( solverInfoIx ) );
        ChkAnswersInMenus( false );
    }
    #endregion

    #region    >>>>        MARCA SYMBOL PISTA
    /// <summary>
    /// Marks one deduced symbol with narration. It reads the symbol, explanation and clue from
    /// solverInfo, disables that clue's prop, sets the correct mark, scrolls to the clue, explains
    /// and highlights it, frames the prop, then commits with Anot and moves on to the answers or
    /// the next step.
    /// </summary>
    IEnumerator WaitMarcaSymb(int solverInfoIx) {

        SolverInfo sinfo = solvereye.solverInfo[solverInfoIx];

        int qSymb = sinfo.symbIx;
        int ixTxtExpl = sinfo.explicTxtIx;
        int qPista = sinfo.pistaIx;

        AnotPropCtrlr aprop = SymbInPistaToProp( qSymb, qPista );
        RectTransform rtMarkProp = aprop.propTogleImage.transform.GetComponent<RectTransform>();
        aprop.Activa( false );

        AnotatSymb asymb = lsSymbs[qSymb];
        bool esTrue = ( asymb.realTF == 1 );
        string explicacion = solvereye.ExplicacDicc( ixTxtExpl );
        asymb.anotacion = esTrue ? 10 : 20;
        // Light-blue Dicc(57) followed by Dicc(0) for a true symbol or Dicc(1) for a false one,
        // appended under the explanation.
        string ptx = colorLightblue + d.Dicc(57) + sp +
                            ( esTrue ? d.Dicc( 0 ) + sp : d.Dicc( 1 ) + sp ) +
                            finColor;

        // The scroll is yielded so the clue is on screen before the dialog and the highlight
        // start.
        yield return StartCoroutine( WaitScrollToPista( aprop.propPista ));

        profesor.Open( icoIxProf, explicacion + drc + ptx, string.Empty, false, sincolor, pPanNone, true, pPanZoom, "Izq", "Abajo", 1 );

        // Pulses the prop's toggle image from white toward colorTrue or colorFalse, using the
        // propHi_ timing and size settings.
        destacador.AutoStart( rtMarkProp, Color.white, esTrue ? colorTrue : colorFalse,
            propHi_ciclosToColor2, string.Empty, propHi_sizeFactor, propHi_durationIn, propHi_durationOut, propHi_timeToAutoEnd );
        yield return new WaitForSeconds( 2f * profesor.acelerador );

        int marca = asymb.anotacion;
        aprop.ResaltaMarcos( ColorFromMarca( marca ) );
        player.PlayAudioHud( player.clickActionPeq );
        ChkAnswersInMenus( false );

        yield return new WaitForSeconds( 1f * profesor.acelerador );
        Anot( qSymb, marca );
        destacador.AutoEnd( false );

        yield return new WaitForSeconds( 1f * profesor.acelerador );
        // After the mark, completion sends the flow to the answers intro; otherwise Dicc(3)
        // reopens pPanAnotStep for another deduction.
        if ( SymbsAnotAllok() && numPistas >= numMaxPistas ) {
            PrepareProfCluesDoneInicAnswers();
        } else {
            ptx = d.Dicc( 3 );   //... <color orange> te enseño </color>
            // This call passes true and "orange" where the other Open calls pass false and
            // sincolor.
            profesor.Open( icoIxProf, ptx, string.Empty, true, "orange", pPanAnotStep, true, pPanZoom, "Izq", "Abajo", 1 );
        }

        // Clearing the field releases the corutMarcaSymb guards. A coroutine halted with
        // StopCoroutine never reaches this line, so the field keeps its old handle until it is
        // reassigned.
        corutMarcaSymb = null;
    }
    #endregion

    #region   >>>  NEXT STEP  BOTON ONLY STEP
    //solver "mensaje profe de paso y solverNextStep confirmadas solo esas anotaciones"
    public void ProfesorSolverNextStep() {
        // Same gate order as SolverNextDeduct, but instead of narrating one symbol it marks every
        // symbol of the current step at once. It then either goes to the answers intro or opens
        // the deduction-step dialog with Dicc(58).
        if ( corutNextNpistas != null ) {
            Debug.Log( "SolverNextDeduct >>  corutNextNpistas esta activa" );
            player.PlayAudioHud( player.queNo );
            return;
        }

        if ( corutMarcaSymb != null ) {
            Debug.Log( "SolverNextDeduct >>  corutMarcaSymb esta activa" );
            player.PlayAudioHud( player.queNo );
            return;
        }

        if ( solvereye.CountAnotacMal() > 0 ) {
            Debug.Log( "SolverNextDeduct >>  anotaciones mal  >> reset anotaciones malas" );
            AskWrongAnotations();
            return;
        }

        if ( solvereye.CountUserAnswersMal() > 0 ) {
            Debug.Log( "SolverNextDeduct >>  answers mal  >> reset answers malas" );
            AskWrongAnswers();
            return;
        }

        solvereye.SolverPistasLog();
        if ( SymbsAnotAllok() && numPistas >= numMaxPistas ) {
            Debug.Log( "SolverNextDeduct >>  SymbsAnotAllok() && numPistas >= numMaxPistas" );
            PrepareProfCluesDoneInicAnswers();
            return;
        }

        if ( numPistas < numMaxPistas ) {
            Debug.Log( "SolverNextDeduct >>  numPistas < numMaxPistas  >>  More pistas " );
            StartCoroutine( WaitProfMorePistas() );
            return;
        }

        // Example: if SymbsAnotStep() returns 2, every solverInfo entry with step 2 and pistaIx
        // below numMaxPistas gets mark 10 or 20 through Anot; entries on clues at or past
        // numMaxPistas are skipped.
        int ssteps = SymbsAnotStep();
        int lla = solvereye.solverInfo != null ? solvereye.solverInfo.Count : 0;
        for ( int a = 0; a < lla; a += 1 ) {
            if ( solvereye.solverInfo[a].pistaIx >= numMaxPistas ) continue;

            if ( solvereye.solverInfo[a].step == ssteps ) {
                int symbIx = solvereye.solverInfo[a].symbIx;
                AnotatSymb asymb = lsSymbs[symbIx];
                bool esTrue = ( asymb.realTF == 1 );
                asymb.anotacion = esTrue ? 10 : 20;
                Anot( symbIx, asymb.anotacion );
            }
        }

        CancelFiltros();
        player.PlayAudioHud( player.clickAction );
        ChkAnswersInMenus( false );

        // Checked again because applying a step can complete all annotations.
        if ( SymbsAnotAllok() && numPistas >= numMaxPistas ) {
            Debug.Log( "SolverNextDeduct >>  SymbsAnotAllok() && numPistas >= numMaxPistas" );
            PrepareProfCluesDoneInicAnswers();
            return;
        }

        string ptx = d.Dicc(58) + drc +                 //"Ok... veamos la deducción" ...   <br>
                   colorOrange + d.Dicc( 3 ) + finColor;        //" <color = orange > ... te enseño</color>. "
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnotStep, true, pPanWhyNextDeduct, "Izq", "Abajo", 1 );
    }

    /// <summary>
    /// Privileged players get SolverNextStep directly in landscape. Others go through quieter
    /// checks that show msgSolverPanl messages instead of tutor dialogs: message 0 for wrong
    /// annotations, and message 2 after MaxPistasLogicas reveals missing clues.
    /// </summary>
    public void BtSolverNextStep() {

        // && binds tighter than ||, so v is EsPro, or a promo, or the whole clause circuitSelecc
        // <= 1 && gradoSelecc == 0 && circuloSelecc == 0. For example circuitSelecc 1, grado 0,
        // circulo 0 gives true.
        bool v = player.EsPro || player.EsProffPromo() || player.circuitSelecc <= 1 && player.gradoSelecc == 0 && player.circuloSelecc == 0;
        if (v && !player.isVertical ) {
            SolverNextStep();
        } else {

            if ( corutNextNpistas != null ) {
                Debug.Log( "BtSolverNextStep >>  corutNextNpistas esta activa  >>  return" );
                player.PlayAudioHud( player.queNo );
                return;
            }

            if ( corutMarcaSymb != null ) {
                Debug.Log( "BtSolverNextStep >>  corutMarcaSymb esta activa  >>  return" );
                player.PlayAudioHud( player.queNo );
                return;
            }

            // This path has no wrong-answer check; SolverNextStep, called at the end, does not
            // check it either.
            if ( solvereye.CountAnotacMal() > 0 ) {
                Debug.Log( "BtSolverNextStep >>  anotaciones mal  >> return" );
                msgSolverPanl.Activar( true,0 );
                return;

            }

            solvereye.SolverPistasLog();
            if ( SymbsAnotAllok() && numPistas >= numMaxPistas ) {
                Debug.Log( "BtSolverNextStep >>  SymbsAnotAllok() && numPistas >= numMaxPistas  >>  return" );
                ChkAnswersInMenus( false );
                player.PlayAudioHud( player.queNo );
                return;
            }

            if ( numPistas < numMaxPistas ) {
                Debug.Log( "BtSolverNextStep >>  numPistas < numMaxPistas  >>  return " );
                MaxPistasLogicas();
                msgSolverPanl.Activar( true, 2 );
                return;

            }
            SolverNextStep();
        }
    }
    /// <summary>
    /// Applies every symbol of the current step, like ProfesorSolverNextStep, but without the
    /// wrong-answer check or a closing dialog. When everything is already done it only refreshes
    /// menus and plays queNo.
    /// </summary>
    public void SolverNextStep() {
        if ( corutNextNpistas != null ) {
            Debug.Log( "SolverNextStep >>  corutNextNpistas esta activa" );
            player.PlayAudioHud( player.queNo );
            return;
        }

        if ( corutMarcaSymb != null ) {
            Debug.Log( "SolverNextStep >>  corutMarcaSymb esta activa" );
            player.PlayAudioHud( player.queNo );
            return;
        }

        if ( solvereye.CountAnotacMal() > 0 ) {
            Debug.Log( "SolverNextStep >>  anotaciones mal  >> reset anotaciones malas" );
            AskWrongAnotations();
            return;
        }

        solvereye.SolverPistasLog();
        if ( SymbsAnotAllok() && numPistas >= numMaxPistas ) {
            Debug.Log( "SolverNextStep >>  SymbsAnotAllok() && numPistas >= numMaxPistas" );
            ChkAnswersInMenus( false );
            player.PlayAudioHud( player.queNo );
            return;
        }

        if ( numPistas < numMaxPistas ) {
            Debug.Log( "SolverNextStep >>  numPistas < numMaxPistas  >>  More pistas " );
            StartCoroutine( WaitProfMorePistas() );
            return;
        }

        int ssteps = SymbsAnotStep();
        int symb_steps = SymbsMaxStep();
        // Steps are logged 1-based: ssteps 0 with SymbsMaxStep() 3 prints "step:1 of 4".
        Debug.Log( "SolverNextStep >>  step:" + ( ssteps + 1 ).ToString() + " of " + ( symb_steps + 1 ).ToString() );
        int lla = solvereye.solverInfo != null ? solvereye.solverInfo.Count : 0;
        for ( int a = 0; a < lla; a += 1 ) {
            if ( solvereye.solverInfo[a].pistaIx >= numMaxPistas ) continue;

            if ( solvereye.solverInfo[a].step == ssteps ) {
                int symbIx = solvereye.solverInfo[a].symbIx;
                AnotatSymb asymb = lsSymbs[symbIx];
                bool esTrue = ( asymb.realTF == 1 );
                asymb.anotacion = esTrue ? 10 : 20;
                Anot( symbIx, asymb.anotacion );
            }
        }

        CancelFiltros();
        ChkAnswersInMenus( false );
        player.PlayAudioHud( player.clickAction );
    }

    /// <summary>
    /// True when solverInfo holds an entry for this symbol at this step whose clue index is at most
    /// numPistas - 1, meaning a clue among the first numPistas. With numPistas 3, pistaIx 0, 1 and
    /// 2 count.
    /// </summary>
    bool SymbApareceEnStep(int isymb, int step) {
        int npistasInPanel = numPistas - 1;
        int lla = solvereye.solverInfo != null ? solvereye.solverInfo.Count : 0;
        for ( int a = 0; a < lla; a += 1 ) {
            if ( solvereye.solverInfo[a].step == step && solvereye.solverInfo[a].symbIx == isymb ) {
                if ( solvereye.solverInfo[a].pistaIx <= npistasInPanel ) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Solves the whole board as one narrated sequence: fix wrong annotations, fix wrong answers,
    /// reveal missing clues, set every symbol's correct mark, apply a score penalty, reset clues,
    /// then open the answers intro once everything is complete. Each stage waits a multiple of
    /// acelerador.
    /// </summary>
    public IEnumerator DoProfesorSolverAllStep() {

        if ( solvereye.CountAnotacMal() > 0 ) {
            Debug.Log( "SolverNextDeduct >>  anotaciones mal  >> reset anotaciones malas" );
            string ptx = d.Dicc(46) + coma + rc +                //"... ahm"  <br>
                         d.Dicc(50) + " ... ";                   //"podriamos mirarlo mas despacito?" ...   <br>
            profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanNone, true, pPanMoreNone, "Izq", "Abajo", 1 );
            player.PlayAudioHud( player.warning );

            yield return new WaitForSeconds( 1f * profesor.acelerador );
            AnotPropMarcaResetMalas();
            ChkAnswersInMenus( false );

            yield return new WaitForSeconds( 2f * profesor.acelerador );
            ptx = d.Dicc(48) + punto + drc +                     //"Corregido"   <br>
                d.Dicc(49) + " ... ";                   //"veamos la deducción" ...   <br>
            profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanNone, true, pPanMoreNone, "Izq", "Abajo", 1 );
            player.PlayAudioHud( player.clickActionPeq );

            yield return new WaitForSeconds( 1f * profesor.acelerador );
        }

        if ( solvereye.CountUserAnswersMal() > 0 ) {
            Debug.Log( "SolverNextDeduct >>  answers mal  >> reset answers malas" );
            string ptx = d.Dicc(51) + coma + rc +                //"... ahm"  <br>
                         d.Dicc(53) + " ... ";                   //"podriamos mirarlo mas despacito?" ...   <br>
            profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanNone, true, pPanMoreNone, "Izq", "Abajo", 1 );
            player.PlayAudioHud( player.warning );

            yield return new WaitForSeconds( 1f * profesor.acelerador );
            yield return StartCoroutine( panelAnswers.DoQuitaAnswersMal() );
            ChkAnswersInMenus( false );

            yield return new WaitForSeconds( 2f * profesor.acelerador );
            ptx = d.Dicc(52) + punto + drc +                     //"Corregido"   <br>
                d.Dicc(49) + " ... ";                   //"veamos la deducción" ...   <br>
            profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnotStep, true, pPanWhyNextDeduct, "Izq", "Abajo", 1 );
            player.PlayAudioHud( player.clickActionPeq );

            yield return new WaitForSeconds( 1f * profesor.acelerador );
        }

        solvereye.SolverPistasLog();
        // This block runs only when annotations are incomplete or clues are missing, so an already
        // solved board goes straight to the final check.
        if ( !SymbsAnotAllok() || numPistas < numMaxPistas ) {

            if ( numPistas < numMaxPistas ) {
                Debug.Log( "SolverNextDeduct >>  numPistas < numMaxPistas  >>  More pistas " );
                string ptx = d.Dicc( 54 ) + drc +                     //"vemos que ya has solucionado esa... <br> 
                    colorLightblue + d.Dicc( 55 ) + finColor;        //"<color=lightblue>Buscare mas pistas?</color>"
                profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanNone, true, pPanWhyMorePistas, "Izq", "Abajo", 1 );
                player.PlayAudioHud( player.warning );

                yield return new WaitForSeconds( 1f * profesor.acelerador );
                yield return StartCoroutine( WaitMaxPistasLogicas() );
                ChkAnswersInMenus( false );

                yield return new WaitForSeconds( 1f * profesor.acelerador );
                ptx = d.Dicc( 59 ) + " ... ";               //"deducción rapida ..." ...   <br>
                profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanNone, true, pPanZoom, "Izq", "Abajo", 1 );
                player.PlayAudioHud( player.clickActionPeq );

                yield return new WaitForSeconds( 1f * profesor.acelerador );
            }

            // Marks are written directly on every entry of lsSymbs; unlike the step methods, this
            // loop does not call Anot.
            int lla = ( lsSymbs != null ? lsSymbs.Count : 0 );
            for ( int a = 0; a < lla; a += 1 ) {
                AnotatSymb asymb = lsSymbs[a];
                bool esTrue = ( asymb.realTF == 1 );
                asymb.anotacion = esTrue ? 10 : 20;
            }

            // The penalty counts solverInfo entries: with puntosXClickAnswer 5 and 12 entries the
            // score changes by -60. It is skipped when critGame is null or the game is already
            // answered.
            lla = solvereye.solverInfo != null ? solvereye.solverInfo.Count : 0;
            if ( panelAnswers.critGame != null && !panelAnswers.gameAnswered ) {
                player.SetPuntuacionDeltaGameActual( -panelAnswers.critGame.puntosXClickAnswer * lla );
            }

            yield return new WaitForSeconds( 1f * profesor.acelerador );
            CancelFiltros();
            ResetPistas();
            string ptx2 = d.Dicc( 60 ) + drc + d.Dicc( 61 );
            profesor.Open( icoIxProf, ptx2, string.Empty, false, sincolor, pPanNone, true, pPanMoreNone, "Izq", "Abajo", 1 );
            player.PlayAudioHud( player.warning );

            yield return new WaitForSeconds( 2f * profesor.acelerador );
            ChkAnswersInMenus( false );
        }

        // Reached either after the solving block or directly, when the board was already complete
        // on entry.
        if ( SymbsAnotAllok() && numPistas >= numMaxPistas ) {
            PrepareProfInicAnswers();
            player.PlayAudioHud( player.warning );
            yield return new WaitForSeconds( 1f * profesor.acelerador );
            ChkAnswersInMenus( false );
        }
    }

    /// <summary>
    /// Resets summary filters, rebuilds the true/false symbol lists, then opens pPanAnswInic with
    /// pPanWhyPanelResumen. It differs from PrepareProfCluesDoneInicAnswers only in the missing
    /// Dicc(63) prefix.
    /// </summary>
    void PrepareProfInicAnswers() {
        ResetResumenFiltros();
        PrepListasSymbsTF();                    //rellena los symbs krnlyptrs
        string ptx = d.Dicc(62) + drc +                       //"Tus respuestas deben estar bajo la cinta [color = orange >] Verificar[/ color], como te he explicado y ya sabes, si no, te explico. <" +
                    colorLightblue + d.Dicc( 55 ) + finColor;        //"<color=lightblue>Inicio de respuestas?</color>"
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnswInic, true, pPanWhyPanelResumen, "Izq", "Abajo", 1 );
    }

    void PrepareProfCluesDoneInicAnswers() {
        ResetResumenFiltros();
        PrepListasSymbsTF();                    //rellena los symbs krnlyptrs

        string ptx = d.Dicc( 63 ) + punto + drc +                 //", <br> ya hemos encontrado todas las pistas y ..." ...<br> 
            d.Dicc(62) + drc +                       //"Tus respuestas deben estar bajo la cinta [color = orange >] Verificar[/ color], como te he explicado y ya sabes, si no, te explico. <" +
            colorLightblue + d.Dicc( 55 ) + finColor;        //"<color=lightblue>Inicio de respuestas?</color>"
        profesor.Open( icoIxProf, ptx, string.Empty, false, sincolor, pPanAnswInic, true, pPanWhyPanelResumen, "Izq", "Abajo", 1 );
    }
    #endregion

    #region >>>>    SOLVER ALL STEPS

    /// <summary>
    /// Only the busy-coroutine guards are checked here; wrong annotations, wrong answers and
    /// missing clues are handled inside DoProfesorSolverAllStep.
    /// </summary>
    public void ProfesorSolverAllStep() {
        if ( corutNextNpistas != null ) {
            Debug.Log( "SolverNextDeduct >>  corutNextNpistas esta activa" );
            player.PlayAudioHud( player.queNo );
            return;
        }

        if ( corutMarcaSymb != null ) {
            Debug.Log( "SolverNextDeduct >>  corutMarcaSymb esta activa" );
            player.PlayAudioHud( player.queNo );
            return;
        }

        StartCoroutine( DoProfesorSolverAllStep() );
    }
    #endregion

    #endregion
}
