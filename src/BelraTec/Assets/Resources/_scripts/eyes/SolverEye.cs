using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;											 
//----------------------------------
public class SolverEye : MonoBehaviour
{	
				   /// <summary>
				   /// Source of the language list (langs0) that sizes diccSolver, and of the
				   /// current language index read by ExplicacDicc.
				   /// </summary>
				   public naveCtrlr player;	
    /// <summary>
    /// Provides the solution grid gameAnswers and gamedef.gamevars, whose tipoVar decides whether a
    /// row is sencilla.
    /// </summary>
    public PgCtrlrGame1 gameCtrlr;
    /// <summary>
    /// Provides the player's grid userAnswers, its size (colsAnswrs, rowsAnswrs, numAnswrs) and the
    /// conversions from a flat cell index to row, column and variable.
    /// </summary>
    public PanelAnswerCtrlr answerCtrlr;
    /// <summary>
    /// Owns the clues (gpistas), the annotation symbols (lsSymbs) and numMaxPistas; the solver
    /// copies these references again at the start of most methods, so changes made there are picked
    /// up on the next call.
    /// </summary>
    public PgCtrlrGame2 pistasCtrlr;
				 
	[Space(10)]	
	public Gtraductor gtraduct;
	public int startLang=1;
    public int endLang = -1;
    //------------------		
    public int startItem;
	public int endItem = -1;
	
	//------------------		
	[Space(10)]
	public string[] explicacTxts;
	[Space(10)]
    public ArrayStrings[] diccSolver;
	
//ESTADISTICAS  --------------------------------------------	
    [Space(10)]
    public List<SolverInfo> solverInfo;

    //------------------------------------------------------------
    public Pista[] gpistas;
								
	/// <summary>
	/// Copy of pistasCtrlr.lsSymbs; each entry's cacTF is the solver's result, read by PropValLog
	/// as below 1 unknown, 1 true and 2 or more false, while realTF holds the expected value used
	/// for checking.
	/// </summary>
	public List<AnotatSymb> lsSymbs;
	
	
    /// <summary>
    /// Indices of the clues among the first numMaxPistas that are not yet resolved; a clue leaves
    /// it when ChkPistaLog fires on it or when EvalPistaLog finds all its symbols known.
    /// </summary>
    public List<int> pistasPendientes;
    /// <summary>
    /// Pass counter of the current run; SymbValue stamps it into each SolverInfo unless given its
    /// own step.
    /// </summary>
    public int step;
	//-------escenario
	public V2i[] escenario;
	[ContextMenu("Prepare Solver Dicc")]
	private void PrepareTxtxDicc()
	{
		// Both the text array and every language slot are sized by this count, so adding a text
		// means raising this number too; an index at or above it makes ExplicacDicc return "?".
		int maxItems = 21;
		
		explicacTxts = new string[maxItems];					
		
		explicacTxts[0] = "it's a direct clue";// direct 0
		explicacTxts[1] = "this element must be FALSE because one of them must be false and the other is already true";//xor false a = true -> !b
		explicacTxts[2] = "this element must be TRUE because one of them must be true and the other is already false";//xor false !a = true -> b
		explicacTxts[3] = "this element must be FALSE because only one of them can be true and the other is already true";//xor false b = true -> !a
		explicacTxts[4] = "this element must be TRUE because one of them must be true and the other is already false";//xor false !a = true -> b
		explicacTxts[5] = "this element must be TRUE because both must be equal (true or false) and the other is already true";//or false a = false -> b
		explicacTxts[6] = "this element must be FALSE because both must be equal (true or false) and the other is already false";//or false !a = false -> !b
		explicacTxts[7] = "this element must be FALSE because the others are already true, so this is the only one that can be false";//or true  --- !a   --x--> a+b   => b
		explicacTxts[8] = "this element must be TRUE because the others are already false, so this is the only one that can be true";//or true
		explicacTxts[9] = "this element must be FALSE because only one can be true and already one of them is true";//xor true
		explicacTxts[10] = "this element must be TRUE because one of them must be true and already all the others are false";//xor true
		explicacTxts[11] = "this element must be FALSE because already we know there can't be two trues, so all are false";//among true --- !a---!b----!c----!d
		explicacTxts[12] = "this element must be TRUE because already we know they can't be all false and it's the only way to have two trues";//among false
		explicacTxts[13] = "this element must be FALSE because it includes an element that we already know it is false ";
		explicacTxts[14] = "this element must be TRUE because we already know that this color exists in an element that we know is true";
		explicacTxts[15] = "this element must be FALSE because we already know that this color is false";
		explicacTxts[16] = "this element must be TRUE because we already know that this symbol exists in an element that we know is true";
		explicacTxts[17] = "this element must be FALSE because it can't fit in any place in the answers";
		explicacTxts[18] = "this element must be FALSE because both can't be true, they can't fit in answers";
		explicacTxts[19] = "this element is TRUE, it's a direct clue";
		explicacTxts[20] = "this element is FALSE, it's a direct clue";

		// diccSolver gets one slot per entry of player.langs0; slot 0 is written without a length
		// check, so at least one language is expected.
		int langN = player.langs0.Length;
		diccSolver = new ArrayStrings[langN];
		//----idioma 0
		diccSolver[0] = new ArrayStrings(new string[maxItems]);
		for (int n=0;n<maxItems;n++)
		{
			diccSolver[0].arrayStrings[n] = explicacTxts[n];
		}
		//---los siguientes idiomas copian los mismos textos
		for (int j=1;j<langN;j++)
		{
			// Each language gets its own new array holding the same texts, so later changing the
			// texts of one language leaves the others as they are.
			diccSolver[j] = new ArrayStrings(new string[maxItems]);
			for (int n=0;n<maxItems;n++)
			{
				diccSolver[j].arrayStrings[n] = explicacTxts[n];
			}				
		}
	}
    [ContextMenu("Traduce SolverEye Dicc")]
	public void Traduce()
	{
	}
	
	[ContextMenu("Log sOut Solver Dicc")]
	public void LogSout()
	{
		// Joins every text with a newline so all of them appear in a single console entry.
		int n = explicacTxts.Length;
		string s = string.Empty;
		
		for (int i=0;i<n;i++)
		{
			s+=explicacTxts[i]+'\n';
		}
		Debug.Log(s);
	}
	
	//------------------------------------------------
	
	public string ExplicacDicc(int ixExplicac)
	{
		// Returns the explanation text for the current language, or "?" when diccSolver is null,
		// the language index falls outside it, or the text index falls outside that language's
		// array; e.g. ixLangActual 2 with two languages gives "?".
		int langN = diccSolver!=null? diccSolver.Length:0;
		int ix = player.ixLangActual;
		if (ix<0 || ix>=langN)
			return "?";
		// A null language slot counts as zero texts, so every index for it gives "?".
		int itemsN = diccSolver[ix]!=null? diccSolver[ix].arrayStrings.Length:0;
		if (ixExplicac<0 || ixExplicac>=itemsN)
			return "?";
			
		return diccSolver[ix].arrayStrings[ixExplicac];
	}

  

	//-----------------------

    public bool SymbIsTrue(AnotatSymb asymb, int qTarget = 1)
    {
		// Chooses a search by ixProp (0 single cell, 1 horizontal pair, 3 vertical pair, 4
		// two-by-two block) and returns whether the symbol fits at least at one place in the grid
		// chosen by qTarget: 1 the game answers, 2 the user answers, anything else escenario. Any
		// other ixProp returns false.
		if (asymb.ixProp==0) //esquina
		{
			// A primary value of -1 means only the secondary value (the color) is given, so the
			// search runs by color over every non-sencilla row instead of inside the symbol's own
			// variable row.
			if (asymb.isims[0].idValorPpal==-1)
			{
				return CompatibleItemColor(asymb.isims[0].idValorSec, qTarget);
			}	
			return CompatibleItemEnVar(asymb.isims[0].ToV2i(), asymb.isims[0].idVar, qTarget);
		}
		
		if (asymb.ixProp == 1) //horizontal
		{
			// The color search runs only when both cells give just a color; if either has a
			// primary value, both cells are tested inside the row of isims[0].idVar.
			if (asymb.isims[0].idValorPpal == -1 && asymb.isims[1].idValorPpal == -1)
			{
				return CompatibleDuplaHorColor(asymb.isims[0].idValorSec, asymb.isims[1].idValorSec, qTarget);
			}	
			return CompatibleDuplaHorEnVar(asymb.isims[0].ToV2i(), asymb.isims[1].ToV2i(), asymb.isims[0].idVar, qTarget);
		}
		
		if (asymb.ixProp == 3) //vertical
		{
			if (asymb.isims[0].idValorPpal == -1 && asymb.isims[1].idValorPpal == -1)
			{
				return CompatibleDuplaVerColor(asymb.isims[0].idValorSec, asymb.isims[1].idValorSec, qTarget);
			}	
			// Vertical pairs pass both idVars because the two cells sit in different rows.
			return CompatibleDuplaVerEnVar(asymb.isims[0].ToV2i(), asymb.isims[1].ToV2i(), asymb.isims[0].idVar, asymb.isims[1].idVar, qTarget);
		}
		
		if (asymb.ixProp == 4) //cuadrupla
		{
			// Block symbols carry their own per-corner rules, so the whole symbol is passed on.
			return  CompatibleCuadrupla(asymb, qTarget);
		}
		return false;
	}
	//--------------
	
	public List<int> ListaPosSymb(AnotatSymb asymb, int qTarget = 1)
    {
		// Same dispatch as SymbIsTrue, but returns the flat index of every anchor cell where the
		// symbol fits (the cell itself, the left cell of a horizontal pair, the upper cell of a
		// vertical pair, the top-left of a block); an unknown ixProp gives an empty list.
		if (asymb.ixProp==0) //esquina
		{
			if (asymb.isims[0].idValorPpal==-1)
			{
				return ListaCompatibleItemColor(asymb.isims[0].idValorSec, qTarget);
			}	
			return ListaCompatibleItemEnVar(asymb.isims[0].ToV2i(), asymb.isims[0].idVar, qTarget);
		}
		
		if (asymb.ixProp == 1) //horizontal
		{
			if (asymb.isims[0].idValorPpal == -1 && asymb.isims[1].idValorPpal == -1)
			{
				return ListaCompatibleDuplaHorColor(asymb.isims[0].idValorSec, asymb.isims[1].idValorSec, qTarget);
			}	
			return ListaCompatibleDuplaHorEnVar(asymb.isims[0].ToV2i(), asymb.isims[1].ToV2i(), asymb.isims[0].idVar, qTarget);
		}
		
		if (asymb.ixProp == 3) //vertical
		{
			if (asymb.isims[0].idValorPpal == -1 && asymb.isims[1].idValorPpal == -1)
			{
				return ListaCompatibleDuplaVerColor(asymb.isims[0].idValorSec, asymb.isims[1].idValorSec, qTarget);
			}	
			return ListaCompatibleDuplaVerEnVar(asymb.isims[0].ToV2i(), asymb.isims[1].ToV2i(), asymb.isims[0].idVar, asymb.isims[1].idVar, qTarget);
		}
		
		if (asymb.ixProp == 4) //cuadrupla
		{
			return  ListaCompatibleCuadrupla(asymb, qTarget);
		}
		return new List<int>();
	}
	//--****************************************
	
	public bool ChkUserAnswersAllOk()
	{
		
		// A cell counts as right only when both its i and f equal the solution's; the result is
		// true only if every one of numAnswrs cells is right, and also true when there are zero
		// answers.
		int resu = 0;
		
		for (int n=0; n<answerCtrlr.numAnswrs; n++)
		{
			if (answerCtrlr.userAnswers[n].i==gameCtrlr.gameAnswers[n].i && answerCtrlr.userAnswers[n].f==gameCtrlr.gameAnswers[n].f)
			{
				resu++;
			}
		}		
		return resu==answerCtrlr.numAnswrs;
	}
	//--------
	
	public int UserAnswersOk()
	{
		
		// Same per-cell test as ChkUserAnswersAllOk, returning the count of right cells instead of
		// a yes or no.
		int resu = 0;
		
		for (int n=0; n<answerCtrlr.numAnswrs; n++)
		{
			if (answerCtrlr.userAnswers[n].i==gameCtrlr.gameAnswers[n].i && answerCtrlr.userAnswers[n].f==gameCtrlr.gameAnswers[n].f)
			{
				resu++;
			}
		}		
		return resu;
	}
	//-------------
	
	public int NextUserAnswersNoResuelta()
	{
		
		// Returns the first cell index, in flat order, whose i or f differs from the solution, or
		// -1 when all match.
		for (int n=0; n<answerCtrlr.numAnswrs; n++)
		{
			if (answerCtrlr.userAnswers[n].i!=gameCtrlr.gameAnswers[n].i || answerCtrlr.userAnswers[n].f!=gameCtrlr.gameAnswers[n].f)
			{
				return n;
			}
		}		
		return -1;
	}
	//--------
	
	
	public float UserAnswersOkPorcentaje()
	{
		// Returns a fraction from 0 to 1, not a percentage: 3 right cells out of 4 gives 0.75.
		int num = 0;
		int acierto = answerCtrlr.numAnswrs;
		
		// Guards the division below; with no answers the result is 0.
		if (acierto==0)
			return 0;
		
		for (int n=0; n<answerCtrlr.numAnswrs; n++)
		{
			if (answerCtrlr.userAnswers[n].i==gameCtrlr.gameAnswers[n].i && answerCtrlr.userAnswers[n].f==gameCtrlr.gameAnswers[n].f)
			{
				num++;
			}
		}
		return (num*1.0f)/(acierto*1.0f);
	}
	//---------------
	
	public int CountUserAnswersMal()
	{
        int resu = 0;

        for (int nx = 0; nx < answerCtrlr.numAnswrs; nx++)
        {
            // Counts cells whose IsAnswerOk state is neither 0 nor 4; every other state counts
            // toward the result.
            int estadoAnswer = answerCtrlr.IsAnswerOk(nx);
            if (estadoAnswer == 0 || estadoAnswer == 4)
                continue;        
            resu++;
                
        }
        return resu;
    }
    //-----
    public int CountAnotacMal()
    {
        // Refreshes lsSymbs from pistasCtrlr, then counts confirmed annotations (states 10 and 20)
        // that disagree with realTF.
        lsSymbs = pistasCtrlr.lsSymbs;
        int lsSymbsN = lsSymbs != null ? lsSymbs.Count : 0;
        int resu = 0;

        for (int n = 0; n < lsSymbsN; n++)
        {
            int estado = lsSymbs[n].anotacion; // 0 void, 1 true, 2 false,  10 true ok, 20 false ok, 11 true ko, 22 false ko, 12 true medios, 21 false medios
            if (estado == 10 || estado == 20)
            {
                // realTF 1 expects 10 and any other realTF expects 20; e.g. an annotation at 10 on
                // a symbol with realTF 2 adds one.
                int expected = lsSymbs[n].realTF == 1 ? 10 : 20;
                if (estado != expected)
                    resu++;
            }
        }
        return resu;
    }
    //------
    
    public int CountAnotaciones()
    {
        // Counts annotations in state 10 or 20; other states, including plain 1 or 2, are left
        // out.
        lsSymbs = pistasCtrlr.lsSymbs;
        int lsSymbsN = lsSymbs != null ? lsSymbs.Count : 0;
        int resu = 0;
		
        for (int n = 0; n < lsSymbsN; n++)
        {
            int estado = lsSymbs[n].anotacion; // 0 void, 1 true, 2 false,  10 true ok, 20 false ok, 11 true ko, 22 false ko, 12 true medios, 21 false medios
            if (estado == 10 || estado == 20)
                resu++;           
        }
        return resu;
    }
    //----
   
    public bool EsSenci(int ivar)
    {
	   
	   // Returns whether variable ivar is of type sencilla. A missing gamedef, missing gamevars or
	   // an index out of range also returns true after logging, so such rows are treated as
	   // sencilla and the color searches skip them.
	   if (gameCtrlr.gamedef==null)
	   {
		   Debug.Log("!!!!!!!!!!!!!");
		   return true;
	   }	   
	   
	   if (gameCtrlr.gamedef.gamevars==null)
	   {
		   Debug.Log("!!!!!!!!!!!!!!!!!");
		   return true;
	   }	
	   
	   int varSize = gameCtrlr.gamedef.gamevars.Length;


	   if (ivar<0 || ivar>=varSize)			
	   {
		   Debug.Log("!!!!!!!!!!!!!!!!!");
		   return true;
	   }
	   
	   return  gameCtrlr.gamedef.gamevars[ivar].tipoVar==TipoVar.sencilla;


    }
    //------
    
    #region ChkTrue(Enju____[var])
    
    
    private bool CompatibleItemEnVar(V2i qItem, int qvar, int qTarget = 1)
    {
        // Picks the grid by qTarget: 1 the game answers, 2 the user answers, otherwise escenario,
        // which has to be built beforehand.
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;
        // Rows are laid out one per variable, so row qvar starts at qvar * colsN; with 5 columns,
        // variable 2 covers cells 10 to 14.
        int rowBase = qvar * colsN;


        for (int n = 0; n < colsN; n++)
        {
            V2i item = eval[rowBase + n];
            // Fit is decided by V2i.CompatibleColor with the row's sencilla flag; the first
            // compatible cell ends the search with true.
            if (item.CompatibleColor(qItem, EsSenci(qvar)))
                return true;
        }
        return false;
    }
    //-------
    
    private bool CompatibleItemColor(int qItemColor, int qTarget=1)
    {
	   V2i[] eval;
       if (qTarget==1)
       {
		   eval = gameCtrlr.gameAnswers;
       }
       else if (qTarget==2)
       {
		   eval = answerCtrlr.userAnswers;
	   }
	   else
	   {
		   eval = escenario;
	   }

        
        // Searches only non-sencilla rows and compares only the f value with the color, ignoring
        // i.
        int colsN = answerCtrlr.colsAnswrs;
        int rowsN = answerCtrlr.rowsAnswrs;

        for (int k = 0; k < rowsN; k++)
        {
          	if (EsSenci(k))
          		continue;
          	
          	int rowBase = k * colsN;
          	
            for (int n = 0; n < colsN; n++)
            {
                V2i item = eval[rowBase + n];
                if (item.f == qItemColor)
                    return true;
            }  
        }
        
        
        return false;
    }
    //-------
    
    private bool CompatibleDuplaHorEnVar(V2i qItem1, V2i qItem2, int qvar, int qTarget = 1)
	{	
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;

        int rowBase = qvar * colsN;

        // Tries each pair of neighbouring cells n and n + 1 in the row; stopping at colsN - 2
        // keeps the right cell inside the same row, e.g. 4 columns give the pairs (0,1), (1,2) and
        // (2,3).
        for (int n = 0; n < colsN - 1; n++)
        {
            if (!eval[rowBase + n].CompatibleColor(qItem1, EsSenci(qvar)))
                continue;
            if (!eval[rowBase + n + 1].CompatibleColor(qItem2,EsSenci(qvar)))
                continue;

            return true;
        }
        return false;     
	} 
	//--------	
	
	
	private bool CompatibleDuplaHorColor(int qItemColor1, int qItemColor2, int qTarget = 1)
	{	
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;
        int rowsN = answerCtrlr.rowsAnswrs;

        // Scans every non-sencilla row for two neighbouring cells whose f values are color1 then
        // color2, in that order.
        for (int k = 0; k < rowsN; k++)
        {
        	 if (EsSenci(k))
          			continue;

            int rowBase = k * colsN;
            for (int n = 0; n < colsN - 1; n++)
            {

                if (eval[rowBase + n].f != qItemColor1)
                    continue;
                if (eval[rowBase + n + 1].f != qItemColor2)
                    continue;

                return true;
            }
        }
        return false;     
	} 
	//--------	
	
	
	private bool CompatibleDuplaVerEnVar(V2i qItem1, V2i qItem2, int qvar1, int qvar2, int qTarget = 1)
	{	
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;

        // The two cells share column n but sit in rows qvar1 and qvar2, each tested with its own
        // sencilla flag.
        int rowBase = qvar1 * colsN;
        int rowBase2 = qvar2 * colsN;


        for (int n = 0; n < colsN; n++)
        {
            if (!eval[rowBase + n].CompatibleColor(qItem1, EsSenci(qvar1)))
                continue;
            if (!eval[rowBase2 + n].CompatibleColor(qItem2, EsSenci(qvar2)))
                continue;

            return true;
        }
        return false;     
	}
	//------------
	
	private bool CompatibleDuplaVerColor(int qItemColor1, int qItemColor2, int qTarget = 1)
	{	
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;
        int rowsN = answerCtrlr.rowsAnswrs;

        // Row k is paired with row k + 1, so the last row has no partner and the loop ends one row
        // early; a pair is skipped when either row is sencilla.
        for (int k = 0; k < rowsN-1; k++)
        {
        	if (EsSenci(k))
        		continue;
        	if (EsSenci(k+1))
          			continue;

            int rowBase = k * colsN;
            int rowBase2 = (k+1) * colsN;

            for (int n = 0; n < colsN; n++)
            {

                if (eval[rowBase + n].f != qItemColor1)
                    continue;
                if (eval[rowBase2 + n].f != qItemColor2)
                    continue;

                return true;
            }
        }
        return false;     
	} 
	//------
	
	private bool CompatibleCuadrupla(AnotatSymb asymb, int qTarget = 1)
	{	        
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }
        
        int colsN = answerCtrlr.colsAnswrs;
        int rowsN = answerCtrlr.rowsAnswrs;      

		// The checks below index isims 0 to 3 directly, so a block symbol needs at least four
		// entries.
		int isimsN = asymb.isims.Length;

        // Each anchor (k, n) is the top-left of a two-by-two block, so anchors stop one row and
        // one column short of the edges.
        for (int k = 0; k < rowsN-1; k++)
        {
            int rowBase = k * colsN;
            int rowBase2 = (k + 1) * colsN;

			for (int n = 0; n < colsN-1; n++)
			{
				
				// isims are read in the order top-left, top-right, bottom-left, bottom-right. A
				// negative idVar makes that corner a wildcard; otherwise the corner's idVar must
				// equal the row it lands in (k for the top, k + 1 for the bottom) and its value
				// must be compatible; e.g. a top-left idVar of 2 only fits anchors in row 2.
				InfSim ss = asymb.isims[0];
				int var = ss.idVar;

				if (var>=0 && var!=k)
					continue;
				
				V2i item  = ss.ToV2i();			
				if (var>=0 && !eval[rowBase + n].CompatibleColor(item, EsSenci(var)))
					continue;				
				
				//-------------
				ss = asymb.isims[1];				
				var = ss.idVar;
				if (var>=0 && var!=k)
					continue;				
					
				item  = ss.ToV2i();
				if (var>=0 && !eval[rowBase + n+1].CompatibleColor(item, EsSenci(var)))
					continue;

				//-------------
				ss = asymb.isims[2];
				var = ss.idVar;
				// Bottom corners have to belong to the row below the anchor.
				if (var>=0 && var!=k+1)
					continue;
					
				item  = ss.ToV2i();
				if (var>=0 && !eval[rowBase2 + n].CompatibleColor(item, EsSenci(var)))
					continue;


				//-------------
				ss = asymb.isims[3];				
				var = ss.idVar;
				if (var>=0 && var!=k+1)
					continue;		
				
				item  = ss.ToV2i();
				if (var>=0 && !eval[rowBase2 + n+1].CompatibleColor(item, EsSenci(var)))
					continue;

				//-------------
				return true;
			}
			
        }
        return false;     
	} 
	
	#endregion

	#region Lista Enju____[var]
	
	
    /// <summary>
    /// List form of CompatibleItemEnVar: instead of stopping at the first fit it collects the flat
    /// index of every compatible cell in row qvar.
    /// </summary>
    private List<int> ListaCompatibleItemEnVar(V2i qItem, int qvar, int qTarget = 1)
    {
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;
        int rowBase = qvar * colsN;
        
        // The list starts empty, so a symbol that fits nowhere yields an empty list rather than
        // null, which ChkBothFalses reads as having no place.
        List<int> resu = new List<int>();


        for (int n = 0; n < colsN; n++)
        {
            V2i item = eval[rowBase + n];
            
            if (item.CompatibleColor(qItem, EsSenci(qvar)))
                resu.Add(rowBase + n);
        }
        return resu;
    }
    //-------
    
    private List<int> ListaCompatibleItemColor(int qItemColor, int qTarget=1)
    {
	   V2i[] eval;
       if (qTarget==1)
       {
		   eval = gameCtrlr.gameAnswers;
       }
       else if (qTarget==2)
       {
		   eval = answerCtrlr.userAnswers;
	   }
	   else
	   {
		   eval = escenario;
	   }

        
        int colsN = answerCtrlr.colsAnswrs;
        int rowsN = answerCtrlr.rowsAnswrs;
        
		List<int> resu = new List<int>();

        for (int k = 0; k < rowsN; k++)
        {
          	if (EsSenci(k))
          		continue;
          	
          	int rowBase = k * colsN;
          	
            for (int n = 0; n < colsN; n++)
            {
                V2i item = eval[rowBase + n];
                if (item.f == qItemColor)
                    resu.Add(rowBase + n);
            }  
        }
        
        
        return resu;
    }
    //-------
    
    private List<int> ListaCompatibleDuplaHorEnVar(V2i qItem1, V2i qItem2, int qvar, int qTarget = 1)
	{	
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;

        int rowBase = qvar * colsN;

        List<int> resu = new List<int>();

        for (int n = 0; n < colsN - 1; n++)
        {
            if (!eval[rowBase + n].CompatibleColor(qItem1, EsSenci(qvar)))
                continue;
            if (!eval[rowBase + n + 1].CompatibleColor(qItem2,EsSenci(qvar)))
                continue;
            
            // The recorded index is the left cell of the pair.
            resu.Add(rowBase + n);
        }
        return resu;     
	} 
	//--------	
	
	
	private List<int> ListaCompatibleDuplaHorColor(int qItemColor1, int qItemColor2, int qTarget = 1)
	{	
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;
        int rowsN = answerCtrlr.rowsAnswrs;

        List<int> resu = new List<int>();

        for (int k = 0; k < rowsN; k++)
        {
        	 if (EsSenci(k))
          			continue;

            int rowBase = k * colsN;
            for (int n = 0; n < colsN - 1; n++)
            {

                if (eval[rowBase + n].f != qItemColor1)
                    continue;
                if (eval[rowBase + n + 1].f != qItemColor2)
                    continue;

                // Records the left cell; e.g. a color pair found at cells 6 and 7 records 6.
                resu.Add(rowBase + n);
            }
        }
        return resu;     
	} 
	//--------	
	
	
	private List<int> ListaCompatibleDuplaVerEnVar(V2i qItem1, V2i qItem2, int qvar1, int qvar2, int qTarget = 1)
	{	
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;

        int rowBase = qvar1 * colsN;
        int rowBase2 = qvar2 * colsN;

        List<int> resu = new List<int>();


        for (int n = 0; n < colsN; n++)
        {
            if (!eval[rowBase + n].CompatibleColor(qItem1, EsSenci(qvar1)))
                continue;
            if (!eval[rowBase2 + n].CompatibleColor(qItem2, EsSenci(qvar2)))
                continue;

            // The recorded index is the cell in row qvar1.
            resu.Add(rowBase + n);
        }
        return resu;     
	}
	//------------
	
	private List<int> ListaCompatibleDuplaVerColor(int qItemColor1, int qItemColor2, int qTarget = 1)
	{	
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }

        int colsN = answerCtrlr.colsAnswrs;
        int rowsN = answerCtrlr.rowsAnswrs;

        List<int> resu = new List<int>();

        for (int k = 0; k < rowsN-1; k++)
        {
        	if (EsSenci(k))
        		continue;
        	if (EsSenci(k+1))
          			continue;

            int rowBase = k * colsN;
            int rowBase2 = (k+1) * colsN;

            for (int n = 0; n < colsN; n++)
            {

                if (eval[rowBase + n].f != qItemColor1)
                    continue;
                if (eval[rowBase2 + n].f != qItemColor2)
                    continue;

                // The recorded index is the upper cell, in row k.
                resu.Add(rowBase + n);
            }
        }
        return resu;     
	} 
	//------
	
	private List<int> ListaCompatibleCuadrupla(AnotatSymb asymb, int qTarget = 1)
	{	     
        V2i[] eval;
        if (qTarget == 1)
        {
            eval = gameCtrlr.gameAnswers;
        }
        else if (qTarget == 2)
        {
            eval = answerCtrlr.userAnswers;
        }
        else
        {
            eval = escenario;
        }
        
        int colsN = answerCtrlr.colsAnswrs;
        int rowsN = answerCtrlr.rowsAnswrs;      

		int isimsN = asymb.isims.Length;
        List<int> resu = new List<int>();
		
        for (int k = 0; k < rowsN-1; k++)
        {
            int rowBase = k * colsN;
            int rowBase2 = (k + 1) * colsN;

			for (int n = 0; n < colsN-1; n++)
			{				
				InfSim ss = asymb.isims[0];
				int var = ss.idVar;

				if (var>=0 && var!=k)
					continue;
				
				V2i item  = ss.ToV2i();			
				if (var>=0 && !eval[rowBase + n].CompatibleColor(item, EsSenci(var)))
					continue;				
				
				//-------------
				ss = asymb.isims[1];				
				var = ss.idVar;
				if (var>=0 && var!=k)
					continue;				
					
				item  = ss.ToV2i();
				if (var>=0 && !eval[rowBase + n+1].CompatibleColor(item, EsSenci(var)))
					continue;

				//-------------
				ss = asymb.isims[2];
				var = ss.idVar;
				if (var>=0 && var!=k+1)
					continue;
					
				item  = ss.ToV2i();
				if (var>=0 && !eval[rowBase2 + n].CompatibleColor(item, EsSenci(var)))
					continue;


				//-------------
				ss = asymb.isims[3];				
				var = ss.idVar;
				if (var>=0 && var!=k+1)
					continue;		
				
				item  = ss.ToV2i();
				if (var>=0 && !eval[rowBase2 + n+1].CompatibleColor(item, EsSenci(var)))
					continue;

				//-------------
				resu.Add(rowBase + n);
			}			
        }
        return resu;     
	} 
	
	
	#endregion
	//---------------------------------------------------------
	public void SolverPistasLog()
	{
		

        // Only the first numMaxPistas clues take part in the repeated deduction passes; the
        // remaining clues are checked once after the loop.
        int pistaMaxEvaluated = pistasCtrlr.numMaxPistas;
		int gpNum = pistasCtrlr.gpistas != null ? pistasCtrlr.gpistas.Length : 0;
		
		if (gpNum==0)
			return;

		
		// With numMaxPistas above the clue count, the run stops before changing anything.
		if (pistaMaxEvaluated>gpNum)
			return;
		
	
		int lsSymbsN = pistasCtrlr.lsSymbs != null ? pistasCtrlr.lsSymbs.Count : 0;
		if (lsSymbsN==0)
			return;
		
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
		
        for (int m=0;m<lsSymbsN;m++)
        {
			// Every computed value is cleared first, so the run starts from all unknown and an
			// earlier run leaves no trace.
			lsSymbs[m].cacTF = 0;
    	}
		

		// New lists each run; ChkPistaLog, Eval and SymbValue use them, so they have to exist
		// before the passes begin.
		pistasPendientes = new List<int>();
		solverInfo = new List<SolverInfo>();
		
									
		//------------
		for (int m=0; m<pistaMaxEvaluated; m++)
		{
			pistasPendientes.Add(m);
		}
		
		// Caps the passes at ten per evaluated clue, e.g. 6 clues allow up to 60 passes, so a set
		// of clues that never resolves still ends.
		int stopNum = pistaMaxEvaluated * 10;
		
		step = 0;
		// Counts deductions over the whole run and is not reset per pass, so the break below fires
		// only when the first pass finds nothing; later passes end through stopNum or an empty
		// pending list.
		int numTodosReales = 0;
		while (pistasPendientes.Count>0 && step<stopNum)
		{
			for (int m=0; m<pistaMaxEvaluated; m++)
			{
				if (pistasPendientes.Contains(m))
				{
					// On the first pass (step 0) only direct clues are applied; from the second
					// pass on, only the deductive rules of ChkPistaLog run, each needing values
					// set earlier.
					bool ok = ChkPistaLog(m, step==0);
					if (ok)
						numTodosReales++;
				}
			}
			//--------
			bool foundSomething = Eval();
			if (foundSomething)
				numTodosReales++;
				
			step++;
			
			if (numTodosReales==0) //*********************
			{
				break;
			}
		}
		
		// Clues past numMaxPistas get one deductive check each, after the passes, so they can only
		// use values already found; they are not in the pending list.
		for (int m=pistaMaxEvaluated; m<gpNum; m++)
		{				
			ChkPistaLog(m);
		}								
		//---------------------------------------------------

		if (pistasPendientes.Count>0)
		{
			// When clues remain unresolved, the run stops here without comparing results.
			Debug.LogError("No se han podido deducir todos las pistas ");										
			return;
		}
		
		Debug.Log("todos las pistas deducidas en  "+step+"  pasos");
		
		//---------------------		
		
		int numErr = 0;
		
		// Counts and logs symbols whose computed value differs from realTF; a symbol left unknown
		// (0) counts against any realTF other than 0.
		for (int gsn=0;gsn<lsSymbsN;gsn++)
		{
			if (lsSymbs[gsn].cacTF != lsSymbs[gsn].realTF)
			{
				numErr++;
				Debug.Log("El symb  "+gsn+"  no parece bien calculado  >>>   real: "+lsSymbs[gsn].realTF+"   calc: "+lsSymbs[gsn].cacTF);
		    }
		}		
		

		Debug.Log("todos las pistas deducidas en  "+step+"  pasos   >>>   errs: "+numErr);
	}
	
	//--------
	

	
	private void SymbValue(int ixSimb, int value, int qpistaIx, int codExplic, int explicTxtIx, int qstep = -1, int flag1 = -1, int flag2 = -1)
	{
		// Records one deduction: writes value (1 true, 2 false) into cacTF, replacing any earlier
		// value, and appends a SolverInfo whose running id equals the list's count. codExplic
		// groups the rule family (0 direct, 1 clue logic, 2 and up the EvalPistaLog checks) and
		// explicTxtIx selects the explanation text.
		lsSymbs = pistasCtrlr.lsSymbs;		
		lsSymbs[ixSimb].cacTF = value;
		
		// qstep -1 stamps the current pass; flag1 and flag2 carry extras such as the index of the
		// symbol that triggered the rule.
		solverInfo.Add(new SolverInfo(solverInfo.Count, qstep==-1?step:qstep, qpistaIx, ixSimb, value, codExplic, flag1, flag2, explicTxtIx));
	}
    //-----------
    
	
	public bool ChkPistaLog(int ipista, bool soloDirectas = false)
	{
		// Applies one clue's logic and returns true when it set at least one symbol, in which case
		// the clue also leaves pistasPendientes. Direct rules (single propositions, And true, Or
		// false) fire only when soloDirectas is true; the deductive rules fire only when it is
		// false. A clue whose condition is not met yet returns false and stays pending.
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
						  		
		//----------			
		//---PISTA NUEVA
		Pista newPista = gpistas[ipista];
		// The number of propositions comes from pProps while symbol indices come from
		// pistaSymbsIx, so both arrays are expected to have the same length.
		int propsN = newPista.pProps!=null? newPista.pProps.Length:0;
		
		if (propsN==0)
			return false;
							
		//-------------------------------------------------------------
		if (propsN==1 && soloDirectas)
		{						
			int iSymb = newPista.pistaSymbsIx[0];			
			// A direct clue fixes its single symbol to true (1) when the clue is true and to false
			// (2) otherwise.
			int value = newPista.esTrue? 1:2;
			
			SymbValue(iSymb, value, ipista, 0, 0); //0: directa
			
			if (pistasPendientes.Contains(ipista))
				pistasPendientes.Remove(ipista);
				
			return true;	
		}
		
		//------------------------------------------------
		if (propsN==2)
		{
			int si0 = newPista.pistaSymbsIx[0];
			int si1 = newPista.pistaSymbsIx[1];
			//-------and true: ambos ciertos
			if (newPista.tipoPista==TipoPista.And && newPista.esTrue && soloDirectas)
			{
				
				SymbValue(si0, 1, ipista, 0, 0); //0: directa
				SymbValue(si1, 1, ipista, 0, 0);

				if (pistasPendientes.Contains(ipista))
					pistasPendientes.Remove(ipista);				
				return true;	
			}
			
			//------------and false: uno cierto -> el otro falso
			if (newPista.tipoPista==TipoPista.And && !newPista.esTrue && !soloDirectas)
			{
				// A false And of two cannot have both true, so once one is known true the other is
				// set false; with neither known true nothing happens.
				if (PropValLog(si0) == Kbool.cierto)
				{ 
				    SymbValue(si1, 2, ipista, 1, 1); //1: falsa
		
				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				
				    return true;	
		 		}
				
				//-------
				if (PropValLog(si1) == Kbool.cierto)
				{ 
				    SymbValue(si0, 2, ipista, 1, 1); //1: falsa

				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				

				    return true;	
		 		}
			}
			//----or true: uno falso -> el otro cierto
			else if (newPista.tipoPista==TipoPista.Or && newPista.esTrue && !soloDirectas)
			{
				// A true Or of two needs one true, so a known false on one side sets the other
				// true.
				if (PropValLog(si0) == Kbool.falso)
				{ 
				    SymbValue(si1, 1, ipista, 1, 2);
  
				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				
				    return true;	
		 		}
				
				//-------
				if (PropValLog(si1) == Kbool.falso)
				{ 
				    SymbValue(si0, 1, ipista, 1, 2);

				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				

				    return true;	
		 		}
			}
			
			//----or false: ambos falsos
			else if (newPista.tipoPista==TipoPista.Or && !newPista.esTrue && soloDirectas)
			{
				
				SymbValue(si0, 2, ipista, 0, 0); //0: directa
				SymbValue(si1, 2, ipista, 0, 0);

				if (pistasPendientes.Contains(ipista))
					pistasPendientes.Remove(ipista);				
				return true;	
			}
			
			//---------xor true
			else if (newPista.tipoPista==TipoPista.Xor && newPista.esTrue && !soloDirectas)
			{
				// A true Xor of two makes the symbols opposite. The first symbol is tested first;
				// only when it is unknown does the second decide the first. Example: si0 known
				// false sets si1 true with text 4.
				if (PropValLog(si0) == Kbool.cierto)
				{ 
				    SymbValue(si1, 2, ipista, 1, 3); // b = false
				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				
				    return true;	
		 		}
				else if (PropValLog(si0) == Kbool.falso)
				{ 
				    SymbValue(si1, 1, ipista, 1, 4); // b = true
 
				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				

				    return true;	
		 		}
		 		//-------
				if (PropValLog(si1) == Kbool.cierto)
				{ 
				    SymbValue(si0, 2, ipista, 1, 3); // a = false

				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				

				    return true;	
		 		}
				else if (PropValLog(si1) == Kbool.falso)
				{ 
				    SymbValue(si0, 1, ipista, 1, 4); // a = true
  
				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				

				    return true;	
		 		}
			}
			//--------xor false: ambos iguales
			else if (newPista.tipoPista==TipoPista.Xor && !newPista.esTrue && !soloDirectas)
			{
				// A false Xor of two makes the symbols equal, copying whichever side is found
				// known first.
				if (PropValLog(si0) == Kbool.cierto)
				{ 
				    SymbValue(si1, 1, ipista, 1, 5); // b = true
					if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				
				    return true;	
		 		}
				else if (PropValLog(si0) == Kbool.falso)
				{ 
				    SymbValue(si1, 2, ipista, 1, 6); // b = false
	
				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				

				    return true;	
		 		}
		 		//-------
				if (PropValLog(si1) == Kbool.cierto)
				{ 
				    SymbValue(si0, 1, ipista, 1, 5); // a = true

				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				

				    return true;	
		 		}
				else if (PropValLog(si1) == Kbool.falso)
				{ 
				    SymbValue(si0, 2, ipista, 1, 6); // a = false
 
				    if (pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);				

				    return true;	
		 		}
			}
			//---------------------------------------------------------
		}		
		//-------------------------------------------------------------
		else if (propsN==3)
		{
			//----and true: todos ciertos
			if (newPista.tipoPista==TipoPista.And && newPista.esTrue && soloDirectas)
			{
				for (int n=0;n<newPista.nProps;n++)
				{
					SymbValue(newPista.pistaSymbsIx[n], 1, ipista, 0, 0); //0: directa
				}

				if (pistasPendientes.Contains(ipista))
					pistasPendientes.Remove(ipista);				
				return true;	
			}
			
			
			//------------and false: dos ciertos -> el otro falso
			else if (newPista.tipoPista==TipoPista.And && !newPista.esTrue && !soloDirectas)
			{
				// Collects the positions known true; exactly two known true leave the third false,
				// while three, or fewer than two, change nothing.
				List<int> qEncontrados = new List<int>();
				for (int qe=0; qe<3;qe++)
				{
					if (PropValLog(newPista.pistaSymbsIx[qe]) == Kbool.cierto)
					{
					    qEncontrados.Add(qe);
					}	
				}	
				//---hay dos cierto, y por tanto el otro es falso
				if (qEncontrados.Count==2)
				{
					for (int k=0; k<3;k++)
					{
						if (!qEncontrados.Contains(k))
						{
					        SymbValue(newPista.pistaSymbsIx[k], 2, ipista, 1, 7); //1: falsa
		
				            if (pistasPendientes.Contains(ipista))
					            pistasPendientes.Remove(ipista);				
				            return true;	
						}
					}
		 		}			
			}
			//--------------or true: dos falsos -> el otro cierto
			else if (newPista.tipoPista==TipoPista.Or && newPista.esTrue && !soloDirectas)
			{
				// Exactly two known false force the third true.
				List<int> qEncontrados = new List<int>();
				for (int qe=0; qe<3;qe++)
				{
					if (PropValLog(newPista.pistaSymbsIx[qe]) == Kbool.falso)
					{
					    qEncontrados.Add(qe);
					}	
				}	
				//---hay dos falso, y por tanto el otro es cierto
				if (qEncontrados.Count==2)
				{
					for (int k=0; k<3;k++)
					{
						if (!qEncontrados.Contains(k))
						{
					        SymbValue(newPista.pistaSymbsIx[k], 1, ipista, 1, 8);
		
				            if (pistasPendientes.Contains(ipista))
					            pistasPendientes.Remove(ipista);				
				            return true;	
						}
					}
		 		}			
			}			
			//-------or false: todos falsos
			else if (newPista.tipoPista==TipoPista.Or && !newPista.esTrue && soloDirectas)
			{
				for (int n=0;n<newPista.nProps;n++)
				{
					SymbValue(newPista.pistaSymbsIx[n], 2, ipista, 0, 0); //0: directa
				}

				if (pistasPendientes.Contains(ipista))
					pistasPendientes.Remove(ipista);				
				return true;	
			}			
			//------xor true
			else if (newPista.tipoPista==TipoPista.Xor && newPista.esTrue && !soloDirectas)
			{   //si uno es cierto, los demas pasan a falso
				// The first position found true sets the other two false, whether or not they were
				// already known.
				for (int k=0; k<3;k++)
				{
					if (PropValLog(newPista.pistaSymbsIx[k]) == Kbool.cierto)
					{  //entonces todos los que no sean esta, pasan a falso
						for(int l=0; l<3;l++)
						{
							if (k!=l)
							{
								SymbValue(newPista.pistaSymbsIx[l], 2, ipista, 1, 9);
							}
						}																
				        if (pistasPendientes.Contains(ipista))
					        pistasPendientes.Remove(ipista);				
				        return true;	
		 			}	
		 		}
		 		//------------
				List<int> qEncontrados = new List<int>();
				// When no position is true yet, exactly two known false make the remaining one
				// true.
				for (int qe=0; qe<3;qe++)
				{
					if (PropValLog(newPista.pistaSymbsIx[qe]) == Kbool.falso)
					{
					    qEncontrados.Add(qe);
					}	
				}	
				//---hay dos falso, y por tanto el otro es cierto
				if (qEncontrados.Count==2)
				{
					for (int k=0; k<3;k++)
					{
						if (!qEncontrados.Contains(k))
						{
					        SymbValue(newPista.pistaSymbsIx[k], 1, ipista, 1, 10);
		
			                if (pistasPendientes.Contains(ipista))
				                pistasPendientes.Remove(ipista);				
			                return true;	
						}
					}
		 		}			
			}
			//-------xor false
			else if (newPista.tipoPista==TipoPista.Xor && !newPista.esTrue && !soloDirectas)
			{
				// Exactly two known false set the remaining one false (text 11).
				List<int> qEncontradosF = new List<int>();
				for (int qe=0; qe<3;qe++)
				{
					if (PropValLog(newPista.pistaSymbsIx[qe]) == Kbool.falso)
					{
						qEncontradosF.Add(qe);
					}	
				}	
				if (qEncontradosF.Count==2)
				{
					for (int l=0; l<3;l++)
					{
						if (!qEncontradosF.Contains(l))
						{   //el que no esta en la lista pasa a ser falso
							SymbValue(newPista.pistaSymbsIx[l], 2, ipista, 1, 11);
							
							if (pistasPendientes.Contains(ipista))
						    	pistasPendientes.Remove(ipista);				
						    return true;	
						}
					}
				}
		 		//------ si hay dos, uno true y otro false, el tercero es true
				int ixTrue = -1;
				// Otherwise, one known true and one known false set the third true; e.g. values
				// true, unknown, false give ixTrue 0 and ixFalse 2, so position 1 is set true
				// (text 12).
				int ixFalse = -1;
				for (int k=0; k<3;k++)
				{
					if (PropValLog(newPista.pistaSymbsIx[k]) == Kbool.falso && ixFalse==-1)
					{												
						ixFalse=k;
					}
					if (PropValLog(newPista.pistaSymbsIx[k]) == Kbool.cierto && ixTrue==-1)
					{										
						ixTrue=k;
					}
				}
				
				if (ixTrue>-1 && ixFalse>-1)
				{
					for (int  l=0; l<3;l++)
					{
						if (l==ixTrue || l==ixFalse)
						{   
							continue;
						}
						SymbValue(newPista.pistaSymbsIx[l], 1, ipista, 1, 12);
						
						if (pistasPendientes.Contains(ipista))
					    	pistasPendientes.Remove(ipista);				
					    return true;							
					}
				}
		 	}			
		}
		//--------------------------------------
        //-----4 o mas
        else
        {
            //----and true: todos ciertos
            if (newPista.tipoPista == TipoPista.And && newPista.esTrue && soloDirectas)
            {
                // With four or more propositions only And true and Or false act here; other kinds
                // return false and stay pending for Eval's checks.
                for (int n = 0; n < newPista.nProps; n++)
                {
                    SymbValue(newPista.pistaSymbsIx[n], 1, ipista, 0, 0); //0: directa
                }

                if (pistasPendientes.Contains(ipista))
                    pistasPendientes.Remove(ipista);
                return true;
            }
            //-------or false: todos falsos
            else if (newPista.tipoPista == TipoPista.Or && !newPista.esTrue && soloDirectas)
            {
                for (int n = 0; n < newPista.nProps; n++)
                {
                    SymbValue(newPista.pistaSymbsIx[n], 2, ipista, 0, 0); //0: directa
                }

                if (pistasPendientes.Contains(ipista))
                    pistasPendientes.Remove(ipista);
                return true;
            }
        }
		//-----------------------
		return false;
	}
	
	//----------
	
	public Kbool PropValLog(int ixlsSymb)
	{
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
		
		Kbool resu = Kbool.unknown;
		
		// Maps cacTF to Kbool: below 1 unknown, exactly 1 cierto, anything above 1 falso.
		int valu = lsSymbs[ixlsSymb].cacTF;
		
		if (valu<1)
		{
			resu = Kbool.unknown;
		}
		else
		{
			if (valu==1)
			{
				resu = Kbool.cierto;
			}
			else
			{
				resu = Kbool.falso;
			}			
		}		
		
		return resu;
	}
	
	public bool PistaLogResuelta(int qPista)
	{
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
		
		// A clue counts as resolved when every symbol it names has a computed value of 1 or more;
		// a clue with no symbols counts as resolved.
		int qSymbs = gpistas[qPista].pistaSymbsIx.Length;
		
		for (int n=0;n<qSymbs;n++)
		{
			int lsSymbIx = gpistas[qPista].pistaSymbsIx[n];
			int lsSymbValue = lsSymbs[lsSymbIx].cacTF;
			if (lsSymbValue<1)
				return false;
		}		
		
		return true;
	}
	//---------
	
	public bool Eval()
	{
		bool resu = false;
		
 		// Applies EvalPistaLog to each pending clue among the first numMaxPistas and returns true
 		// if any of them set a value; all pending clues are visited even after one succeeds.
 		int pistaMaxEvaluated = pistasCtrlr.numMaxPistas;
		int gpNum = pistasCtrlr.gpistas != null ? pistasCtrlr.gpistas.Length : 0;
		
		if (gpNum==0)
			return false;
		
		if (pistaMaxEvaluated>gpNum)
			return false;
				
		//------------
		for (int m=0; m<pistaMaxEvaluated; m++)
		{
			if (pistasPendientes.Contains(m))
			{
				bool ok = EvalPistaLog(m);
				if (ok)
					resu = true;
			}			
		}
				
		return resu;		
	}
	//---
	
	public bool EvalPistaLog(int ipista)
	{
		// Runs grid and known-value checks on each unknown symbol of one clue and returns true if
		// any check set a value. Unlike ChkPistaLog, the clue leaves pistasPendientes only when
		// all its symbols are known. The checks run in order and each re-reads PropValLog, so a
		// symbol set by an earlier check is skipped by the later ones.
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
					  		
		//----------			
		//---PISTA NUEVA
		Pista newPista = gpistas[ipista];
		int propsN = newPista.pProps!=null? newPista.pProps.Length:0;
		
		if (propsN==0)
			return false;
		//-------------------
		bool hasSomething = false;
		
		//-------------------------------------------
		//--resuelve si algún elemento son conocidos como false
		for (int n=0;n<propsN;n++)
		{
			int ixs = newPista.pistaSymbsIx[n];
			
			if (PropValLog( ixs ) == Kbool.unknown)
			{
				// Looks for a known-false single element among the symbol's parts; a hit returns
				// that symbol's index, which is logged and stored as flag1.
				int conficto0 = ChkPropHasElemFalsas(lsSymbs[ixs]);
				
				if (conficto0>=0)
				{
					Debug.Log("EvalPistaLog  >> pista: "+ipista+"   >>  ixSymb: "+ixs+"  >>  es falso xq incluye el elemento conocido como falso: "+conficto0);
								
				    SymbValue(ixs, 2, ipista, 2, 13, -1, conficto0); //13 falso porque uno de los elems conocidos como falsos está dentro de la dupla
		            
		            if (PistaLogResuelta(ipista) && pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);
					    
					hasSomething = true;
				}
			}				
		}
		//-------------------------------------------
		//--resuelve si alguna dupla es conocida como false
		for (int n=0;n<propsN;n++)
		{
			int ixs = newPista.pistaSymbsIx[n];
		
			// pProps value 4 marks a two-by-two symbol, whose top or bottom pair is compared with
			// horizontal pairs already known false.
			if (newPista.pProps[n]==4 && PropValLog( ixs ) == Kbool.unknown)
			{
				int conficto0 = ChkProp2x2HasDuplaFalsas(lsSymbs[ixs]);
				
				if (conficto0>=0)
				{
					Debug.Log("EvalPistaLog  >> pista: "+ipista+"   >>  ixSymb: "+ixs+"  >>  es falso xq incluye una dupla conocida como falsa: "+conficto0);
								
				    SymbValue(ixs, 2, ipista, 3, 13, -1, conficto0); //13 falso porque una dupla conocida como falsa está dentro
		            
		            if (PistaLogResuelta(ipista) && pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);
					    
					hasSomething = true;
				}
			}				
		}
		//--------------------------------------
		//-----------resuelve si un color esta en otro simbolo TRUE o FALSE
		for (int n=0;n<propsN;n++)
		{
			int ixs = newPista.pistaSymbsIx[n];
			
			InfSim isim1 = lsSymbs[ixs].isims[0];
			int pValue = isim1.idValorPpal;
			int sValue = isim1.idValorSec;
			// Only single-element symbols (pProps 0) that give just a color qualify: a color
			// already present in a true symbol makes this one true (text 14).
			if (newPista.pProps[n]==0 && PropValLog( ixs ) == Kbool.unknown && pValue<0 && sValue>=0)
			{
				int conficto0 = KnownColorTrue(sValue);
				
				if (conficto0>=0)
				{
					Debug.Log("EvalPistaLog  >> pista: "+ipista+"   >>  ixSymb: "+ixs+"  >>  es true xq es un solo color que ya existe como true, ej: "+conficto0);
								
				    SymbValue(ixs, 1, ipista, 4, 14, -1, conficto0); //14 true porque es un solo color que ya existe en una variable como true
		            if (PistaLogResuelta(ipista) && pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);
					    
					hasSomething = true;
				}
			}	
			//--------
			if (newPista.pProps[n]==0 && PropValLog( ixs ) == Kbool.unknown && pValue<0 && sValue>=0)
			{
				int conficto0 = KnownColorFalse(sValue);
				
				if (conficto0>=0)
				{
					Debug.Log("EvalPistaLog  >> pista: "+ipista+"   >>  ixSymb: "+ixs+"  >>  es false xq es solo color y ya existe como false ese color en algun sitio, ej: "+conficto0);
								
				    SymbValue(ixs, 2, ipista, 5, 15, -1, conficto0); //15 false porque es un solo color que ya es conocido como false
		            if (PistaLogResuelta(ipista) && pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);
					    
					hasSomething = true;
				}
			}	
		}
		
		
		//-----------resuelve si un symb ixs esta TRUE ya en algun sitio, como elemento unidimensional
		for (int n=0;n<propsN;n++)
		{
			int ixs = newPista.pistaSymbsIx[n];

			InfSim isim1 = lsSymbs[ixs].isims[0];
			// A single element matching a part of a symbol already known true, in the same
			// variable, becomes true (text 16).
			if (newPista.pProps[n]==0 && PropValLog( ixs ) == Kbool.unknown)
			{
				int conficto0 = KnownElemTrue(isim1);
				
				if (conficto0>=0)
				{
					Debug.Log("EvalPistaLog  >> pista: "+ipista+"   >>  ixSymb: "+ixs+"  >>  ixSimb1 es true xq ya existe como true (compatible) en algun sitio, ej: "+conficto0);
								
				    SymbValue(ixs, 1, ipista, 6, 16, -1, conficto0); //16 true porque es un solo elemento que ya existe en una variable como true
		            
		            if (PistaLogResuelta(ipista) && pistasPendientes.Contains(ipista))
					    pistasPendientes.Remove(ipista);
					    
					hasSomething = true;
				}
			}		
		}
		//--------------------------------------
		//---------------------falso si no cabe en ninguna posicion de la respuesta
		for (int n=0;n<propsN;n++)
		{
			int ixs = newPista.pistaSymbsIx[n];
			AnotatSymb symb = lsSymbs[ixs];

			if (PropValLog(ixs) != Kbool.unknown)
			    continue;
			    
			// Tests the fit against the user answers (qTarget 2); a symbol with no compatible
			// place there is set false (text 17).
			bool qEnAnswer = SymbIsTrue(symb, 2);
			if (!qEnAnswer)
			{
				Debug.Log("EvalPistaLog  >> pista: "+ipista+"   >>  ixSymb: "+ixs+"  >>  ixSimb1 es falso xq no cabe en la userAnswers: ");
								
				SymbValue(ixs, 2, ipista, 8, 17, -1, -1); //17 falso porque no hay hueco en el tablero de respuestas
		            
				if (PistaLogResuelta(ipista) && pistasPendientes.Contains(ipista))
					pistasPendientes.Remove(ipista);
					    
				hasSomething = true;
			}
		}	
		//
		if (newPista.tipoPista==TipoPista.Xor && propsN==2 && !newPista.esTrue && PropValLog( newPista.pistaSymbsIx[0] ) == Kbool.unknown && PropValLog( newPista.pistaSymbsIx[1] ) == Kbool.unknown)
		{
			int ixs = newPista.pistaSymbsIx[0];
			int ixs2 = newPista.pistaSymbsIx[1];
			bool ambosFalso = ChkBothFalses(lsSymbs[ixs], lsSymbs[ixs2]);
			
			if(ambosFalso)
			{
				Debug.Log("EvalPistaLog  >> pista: "+ipista+"   >>  ixSymb1: "+ixs+"  ixSymb2: "+ixs2+"  >>  ambos son falsos xq no pueden ser los dos verdad ");
								
				SymbValue(ixs, 2, ipista, 9, 18, -1, -1); //18 falso porque no caben los dos en las respuestas
				SymbValue(ixs2, 2, ipista, 9, 18, -1, -1); //18 falso porque no caben los dos en las respuestas
		            
				if (PistaLogResuelta(ipista) && pistasPendientes.Contains(ipista))
					pistasPendientes.Remove(ipista);
					    
				hasSomething = true;
			}
		}
		//----------------------------------------------------
		return hasSomething;
	}
	
	
	public int ChkPropHasElemFalsas(AnotatSymb asymb)
	{							
		// Checks each part of the symbol and returns the index of the first known-false single
		// element that KnownElemFalso finds for it, or -1. Only parts whose primary and secondary
		// values are both negative are looked up.
		int n1 = asymb.isims.Length;
		
		for (int m=0;m<n1;m++)
		{
			InfSim ssym = asymb.isims[m];
			if (ssym.idValorPpal<0 && ssym.idValorSec<0)
			{
				int resu = KnownElemFalso(ssym);
				if (resu>=0)
					return resu; //--->>>>>
			}				
		}			
		return -1;
	}
	
	
	public int ChkProp2x2HasDuplaFalsas(AnotatSymb asymb)
	{							
		// Only four-part symbols are handled; any other count returns -1.
		bool[] haveElems = new bool[4];
		int n1 = asymb.isims.Length;
		
		//---si es 2x2
		if (n1!=4)
			return -1;
			
		//--si al menos un elemento es desconocido
		for (int m=0;m<n1;m++)
		{
			InfSim ssym = asymb.isims[m];
			if (ssym.idValorPpal<0 && ssym.idValorSec<0)
			{
				// A part counts as present when it gives a primary or a secondary value.
				haveElems[m] = false;
			}			
			else
			{
				haveElems[m] = true;
			}
		}			
		
		// The top pair is checked when both its parts are present; the bottom pair is checked only
		// when the top pair is incomplete, so at most one pair is looked up.
		if (haveElems[0] && haveElems[1])
		{   //hay dupla
            return KnownDuplaFalso(asymb.isims[0],asymb.isims[1]);
		}
		else if(haveElems[2] && haveElems[3])
		{
            return KnownDuplaFalso(asymb.isims[2],asymb.isims[3]);    
		}
		
		return -1;		
	}			
		
		
		
	     //----
	    
    #region Known___[?]

    /// <summary>
    /// return simbId: el simbolo que indica que el elemento  isim1 es igual al elemento isim2 (DUPLA)
    ///    normalmente estos elementos forman parte de uno unico simbolo mayor (quater, sextupla...)
    /// </summary>
    /// <param name="isim1"></param>
    /// <param name="isim2"></param>
    /// <returns></returns>
    public int KnownDuplaFalso(InfSim isim1, InfSim isim2)
	{
		// Returns the index of a horizontal pair symbol (ixProp 1) already known false that
		// matches the two parts, or -1. Both parts must share one variable of 0 or more.
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
				
				
		//   caso 1:  desconocidos del TIPO COLOR a los que afecta esta prueba
		if (isim1.idVar != isim2.idVar)
		 	return -1;//acaso se supone que no puede haber dos iguales de distinta prueba  ¿?
		 	
     	int qvar = isim1.idVar;	
        if (qvar < 0)
           return -1;
		 		
	
		int i1 = isim1.idValorPpal;
		int i2 = isim2.idValorPpal;
		int s1 = isim1.idValorSec;
		int s2 = isim2.idValorSec;
		
		// When both parts give only a color, a known-false pair matches if it is also color-only
		// with the same two colors in the same order.
		if (i1<0 && s1>=0 && i2<0 && s2>=0 )
		{   //ambas SEC----  caso 1:  desconocidos del TIPO COLOR a los que afecta esta prueba
    		int lsN = pistasCtrlr.lsSymbs.Count;
			for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
			{
				if (lsSymbs[n].ixProp!=1 || lsSymbs[n].cacTF<2)
					continue;
					
				if (lsSymbs[n].isims[0].idValorPpal==-1 && lsSymbs[n].isims[0].idValorSec==s1 &&
				     lsSymbs[n].isims[1].idValorPpal==-1 && lsSymbs[n].isims[1].idValorSec==s2   )
			        {
			        	return n; //--------->
			        }
			}		
			return -1;
		}
		//ambas PPAL----   caso 2:  desconocidos del TIPO PRINCIPALES
	
		bool EsSenci = gameCtrlr.gamedef.gamevars[qvar].tipoVar == TipoVar.sencilla;

		if (EsSenci) //caso 2 ov1
		{
    		int lsN = pistasCtrlr.lsSymbs.Count;
			for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
			{
				if (lsSymbs[n].ixProp!=1 || lsSymbs[n].cacTF<2)
					continue;
					
				if (lsSymbs[n].isims[0].idVar==qvar 
				        && lsSymbs[n].isims[0].idValorPpal==i1 
				         && lsSymbs[n].isims[1].idValorPpal==i2 )
				  {
					return n; //--------->
				  }
			}		
			return -1;
		}


		//caso 2 ov2   ....esto debe considerar la posibilidad de un idValorPpal -1
		else //idValorSec>=0
		{

			// For other variables each cell of the stored pair is matched by what it specifies: a
			// stored primary of -1 needs equal secondaries; a stored primary with secondary -1
			// needs equal primaries; a stored cell with both needs both equal. Example: stored (3,
			// -1) matches a query cell (3, 5).
			for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
			{
				if (lsSymbs[n].ixProp!=1 || lsSymbs[n].cacTF<2)
					continue;
					
				if (lsSymbs[n].isims[0].idVar != qvar)
					continue;
				
				int p1 = lsSymbs[n].isims[0].idValorPpal;
				int p2 = lsSymbs[n].isims[1].idValorPpal;
				int s10 = lsSymbs[n].isims[0].idValorSec;
				int s20 = lsSymbs[n].isims[1].idValorSec;
				
				//--------
				if (p1==-1) //en el n tenemos indeterminacion
				{
					if (s10!=s1) //y aqui se rompe
						continue;
				}
				else //en el n tenemos seguridad
				{
					if (s10==-1) //el nuevo es indeterminacion
					{
						if (p1!=i1)
							continue;
					}
					else //el nuevo n tenemos seguridad
					{
						if (p1!=i1)
							continue;
						if (s10!=s1) //y aqui se rompe
							continue;
					}
				}
				//-------
				if (p2==-1) //en el n tenemos indeterminacion
				{
					if (s20!=s2) //y aqui se rompe
						continue;
				}
				else //en el n tenemos seguridad
				{
					if (s20==-1) //el nuevo es indeterminacion
					{
						if (p2!=i2)
							continue;
					}
					else //el nuevo n tenemos seguridad
					{
						if (p2!=i2)
							continue;
						if (s20!=s2) //y aqui se rompe
							continue;
					}
				}
				
				return n;
			}	
			return -1;
		} 
	}
	//-----
	
	public int KnownElemFalso(InfSim isim)
	{
		// Returns the index of a single-element symbol (ixProp 0) known false that covers the
		// element, or -1; a part with a negative variable returns -1.
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;

     	int qvar = isim.idVar;	
		 		
        if (qvar < 0)
           return -1;
        
        bool EsSenci = gameCtrlr.gamedef.gamevars[qvar].tipoVar == TipoVar.sencilla;
        
        //--------------
		int ip = isim.idValorPpal;
		int iss = isim.idValorSec;
		
		// A sencilla variable has no secondary value, so only primaries in the same variable are
		// compared.
		if (EsSenci)
		{   //es de tipo principal porque en este caso no hay valorSec

    		int lsN = pistasCtrlr.lsSymbs.Count;
			for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
			{
				//los no conocidos no cuentan
				if (lsSymbs[n].ixProp!=0 || lsSymbs[n].cacTF<2)
					continue;
					
				if (lsSymbs[n].isims[0].idVar==qvar && lsSymbs[n].isims[0].idValorPpal==ip)
			    {
					return n; //--------->
				}
			}						
			return -1;
		}
		
		// A part giving only a color matches a known-false color-only element with that color.
		bool prLoco = isim.idValorPpal<0 && isim.idValorSec>=0; //el idValorPpal no es de esta variable . es idValorPpal==-1
		if (prLoco)
		{
    		int lsN = pistasCtrlr.lsSymbs.Count;
			for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
			{
				if (lsSymbs[n].ixProp!=0 || lsSymbs[n].cacTF<2)
					continue;
					
				if (lsSymbs[n].isims[0].idValorPpal==-1 && lsSymbs[n].isims[0].idValorSec==iss)
			    {
					return n; //--------->
				}
			}						
			
			return -1;
		}
		
		//el valor ppal esta seteado para esta variable
		for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
		{
			// With both values set, a known-false element in the same variable matches when it has
			// the same primary and either the same secondary or no secondary.
			if (lsSymbs[n].ixProp!=0 || lsSymbs[n].cacTF<2)
				continue;
			
			if (lsSymbs[n].isims[0].idVar==qvar)
			{
				if (lsSymbs[n].isims[0].idValorPpal==ip && lsSymbs[n].isims[0].idValorSec==iss)
			    {
					return n; //--------->
				}
				if (lsSymbs[n].isims[0].idValorPpal==ip && lsSymbs[n].isims[0].idValorSec==-1)
			    {
					return n; //--------->
				}
			}	
		}	
		
		//si no se encuentra con valorppal, se buscan elementos con el isim.idValorSec
		for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
		{
			// Failing that, a known-false color-only element with the same secondary matches,
			// whatever its variable.
			if (lsSymbs[n].ixProp!=0 || lsSymbs[n].cacTF<2)
				continue;
			
			if (lsSymbs[n].isims[0].idValorPpal==-1 && lsSymbs[n].isims[0].idValorSec==iss)
			{
				return n; //--------->
			}
		}				
		//---
		return -1;
	}
	//-----------
	
	public int KnownColorFalse(int icolor)
	{
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
		
		// Returns the first single-element symbol known false that gives only this color, or -1.
		for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
		{
			if (lsSymbs[n].ixProp!=0 || lsSymbs[n].cacTF<2)
				continue;
			
			if (lsSymbs[n].isims[0].idValorPpal==-1 && lsSymbs[n].isims[0].idValorSec==icolor)
			{
				return n; //--------->
			}
		}							
		return -1;
	}

	//-------------
	
	
	public int KnownColorTrue(int icolor)
	{
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
		
		// Returns the first symbol known true (cacTF exactly 1), of any shape, having any part
		// with this secondary value, or -1.
		for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
		{
			if (lsSymbs[n].cacTF!=1)
				continue;
				
			int iNum = lsSymbs[n].isims.Length;
			for (int m=0;m<iNum;m++)
			{
				if (lsSymbs[n].isims[m].idValorSec==icolor)
				{
					return n; //--------->
				}
			}
		}							
		return -1;
	}
	
	//------------
	
	public int KnownElemTrue(InfSim isim)
	{
		// Returns the index of a symbol known true in the same variable as the element and
		// containing a matching part, or -1; a part with a negative variable returns -1.
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
		
     	int qvar = isim.idVar;	
		 		
        if (qvar < 0)
           return -1;
        
        //--------------
		int ip = isim.idValorPpal;
		int iss = isim.idValorSec;
		
		// A color-only element defers to KnownColorTrue, which searches true symbols of any
		// variable.
		bool prLoco = ip<0 && iss>=0; //el idValorPpal no es de esta variable . es idValorPpal==-1
		if(prLoco)
			return KnownColorTrue(iss);
		//-------------
		
		for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
		{
			if (lsSymbs[n].cacTF!=1)
				continue;
			
			// Only true symbols whose first part lies in this variable are searched, and inside
			// them only parts in this variable.
			if(lsSymbs[n].isims[0].idVar!=qvar)
				continue;
				
			int iNum = lsSymbs[n].isims.Length;
			for (int m=0;m<iNum;m++)
			{
				if (lsSymbs[n].isims[m].idVar!=qvar)
					continue;
				// A matching part has to agree on whatever the element specifies: primary -1
				// compares secondaries, secondary -1 compares primaries, otherwise both must
				// match.
				if (ip==-1) //cualquier elemento en alguna de sus posiciones con este idValorSec
				{
					if (lsSymbs[n].isims[m].idValorSec==iss)
					{
						return n; //--------->
					}
				}
				else if (iss==-1) //solo cuenta el idValorPpal
				{
					if (lsSymbs[n].isims[m].idValorPpal==ip)
					{
						return n; //--------->
					}
				}
				else
				{
    				//queremos un elemento con este idValorPpal y este idValorSec
			    
					if (lsSymbs[n].isims[m].idValorPpal==ip && lsSymbs[n].isims[m].idValorSec==iss)
					{
						return n; //--------->
					}					
				}
			}			
		}	
		
		return -1;
	}
	
	#endregion
	//------------------------------
	public bool IsimCompatibleGameAnswerPos(InfSim isim, int qPosAnswer)
	{
		
		// Tests one part against one cell of the solution grid. Out-of-range positions give false;
		// a part with a negative variable or with no values fits anywhere.
		int iClns = gameCtrlr.gameAnswers != null ? gameCtrlr.gameAnswers.Length : 0;
		
		if (qPosAnswer<0 || qPosAnswer>=iClns)
			return false;

    	//area libre si idvars es <0
		if (isim.idVar < 0)
		   return true;
		   
		//son los isims indeterminados
		if (isim.idValorPpal<0 && isim.idValorSec<0)
		   return true;

		V2i answItem = gameCtrlr.gameAnswers[qPosAnswer];
		
		//elemento libre
		if (answItem.i<0 && answItem.f<0)
			return false;
			
		// The variable comes from the cell's position, not from the part.
		int qvar = answerCtrlr.indiceToVar(qPosAnswer); 
		
		
		//----si es simple
		bool EsSenci = gameCtrlr.gamedef.gamevars[qvar].tipoVar == TipoVar.sencilla;
		
		// In a sencilla row only primaries are compared and an empty primary never fits; other
		// rows defer to V2i.Compatible.
		if (EsSenci)
		{
			if (answItem.i>=0 && answItem.i==isim.idValorPpal)
			   return true;
		}
		
		else
		{
			bool chkCompat = answItem.Compatible(isim.ToV2i());		
		    return chkCompat;
		}
		
		return false;
	}
	
	//-------
	public bool IsimEstaEnAnswerPos(InfSim isim, int qPosAnswer)
	{
		
		// Tests one part against one cell of the user grid with the same early rules as
		// IsimCompatibleGameAnswerPos, then compares by what the cell holds.
		int iClns = answerCtrlr.userAnswers != null ? answerCtrlr.userAnswers.Length : 0;
		
		if (qPosAnswer<0 || qPosAnswer>=iClns)
			return false;

    	//area libre si idvars es <0
		if (isim.idVar < 0)
		   return true;
		   
		//son los isims indeterminados
		if (isim.idValorPpal<0 && isim.idValorSec<0)
		   return true;

		V2i answItem = answerCtrlr.userAnswers[qPosAnswer];
		
		//elemento libre
		if (answItem.i<0 && answItem.f<0)
			return false;
			
		int qvar = answerCtrlr.indiceToVar(qPosAnswer); 
		
		//----si es simple
		bool EsSenci = gameCtrlr.gamedef.gamevars[qvar].tipoVar == TipoVar.sencilla;
		
		if (EsSenci)
		{
			if (answItem.i==isim.idValorPpal)
			   return true;
			   
			return false;
		}
		//---si es parcial
		else if(answItem.i>=0 && answItem.f>=0) 
		{	
			// A cell with both values set fits a part when every value the part specifies matches.
			if (isim.idValorPpal>=0)
			{
				if (isim.idValorPpal != answItem.i)
					return false;
			}
			
			if (isim.idValorSec>=0)
			{
				if(isim.idValorSec != answItem.f)
					return false;
			}
			return true;
		}
		
		else if(answItem.i>=0 && answItem.f<0)
		{
		    // A cell holding only i fits only a part with the same primary and no secondary; e.g.
		    // cell (3, -1) fits part (3, -1) but not part (3, 5).
		    if (isim.idValorPpal != answItem.i)
			   return false;
			
			if ((isim.idValorPpal == answItem.i) && (isim.idValorSec >= 0))
			    return false;				
			
			return true;
		}
		
		else if(answItem.i<0 && answItem.f>=0) //el ppal esta a -1: en esta respuesta cabe cualquier valor con este segundo valor
		{
			// A cell holding only f fits only a part with the same secondary and no primary.
			if (isim.idValorSec != answItem.f)
			    return false;			
			
	    	if ((isim.idValorSec == answItem.f ) && (isim.idValorPpal >= 0))
		        return false;				
			
			return true;
		}
		
		return false;
	}
	
	
	//-------------------
	public int KnownDuplaVerFalso(InfSim isim1, InfSim isim2)
	{
		// Vertical counterpart of KnownDuplaFalso: returns a vertical pair symbol (ixProp 3) known
		// false that matches the two parts, or -1; each part may lie in its own variable, but both
		// variables must be 0 or more.
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
				
				
		//   caso 1:  desconocidos del TIPO COLOR a los que afecta esta prueba
		
     	int qvar = isim1.idVar;	
        if (qvar < 0)
           return -1;
		
     	int qvar2 = isim2.idVar;	
        if (qvar2 < 0)
           return -1;
           
		int i1 = isim1.idValorPpal;
		int i2 = isim2.idValorPpal;
		int s1 = isim1.idValorSec;
		int s2 = isim2.idValorSec;
		
		if (i1<0 && s1>=0 && i2<0 && s2>=0 )
		{   //ambas SEC----  caso 1:  desconocidos del TIPO COLOR a los que afecta esta prueba
    		int lsN = pistasCtrlr.lsSymbs.Count;
			for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
			{
				if (lsSymbs[n].ixProp!=3 || lsSymbs[n].cacTF<2)
					continue;
					
				if (lsSymbs[n].isims[0].idValorPpal==-1 && lsSymbs[n].isims[0].idValorSec==s1 &&
				     lsSymbs[n].isims[1].idValorPpal==-1 && lsSymbs[n].isims[1].idValorSec==s2   )
			        {
			        	return n; //--------->
			        }
			}		
			return -1;
		}
		//ambas PPAL----   caso 2:  desconocidos del TIPO PRINCIPALES
	
		bool EsSenci = gameCtrlr.gamedef.gamevars[qvar].tipoVar == TipoVar.sencilla;
		bool EsSenci2 = gameCtrlr.gamedef.gamevars[qvar2].tipoVar == TipoVar.sencilla;


	                 //caso 2 	...esto debe considerar la posibilidad de un idValorPpal -1
		for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
		{
			// A stored pair must have the same two variables in the same order; then each cell is
			// matched by primary alone in a sencilla row, or by the specified-values rule of
			// KnownDuplaFalso otherwise.
			if (lsSymbs[n].ixProp!=3 || lsSymbs[n].cacTF<2)
			   continue;
					
			if (lsSymbs[n].isims[0].idVar != qvar || lsSymbs[n].isims[1].idVar != qvar2)
			   continue;
				
			int p1 = lsSymbs[n].isims[0].idValorPpal;
			int p2 = lsSymbs[n].isims[1].idValorPpal;
			int s10 = lsSymbs[n].isims[0].idValorSec;
			int s20 = lsSymbs[n].isims[1].idValorSec;
				
			//--------
			if (EsSenci)
			{
				if (p1!=i1) //isim1 no sabe si su variable es sencilla
				    continue;
			}
			
			else
			{
				if (p1==-1) //en el n tenemos indeterminacion
				{
					if (s10!=s1) //y aqui se rompe
						continue;
				}
				else //en el n tenemos seguridad
				{
					if (s10==-1) //el nuevo es indeterminacion
					{
						if (p1!=i1)
							continue;
					}
					else //el nuevo n tenemos seguridad
					{
						if (p1!=i1)
							continue;
						if (s10!=s1) //y aqui se rompe
							continue;
					}
				}
			}
			
			//-------
			if (EsSenci2)
			{
				if (p2!=i2) //isim2 no sabe si su variable es sencilla
				    continue;
			}
			else
			{
				if (p2==-1) //en el n tenemos indeterminacion
				{
					if (s20!=s2) //y aqui se rompe
						continue;
				}
				else //en el n tenemos seguridad
				{
					if (s20==-1) //el nuevo es indeterminacion
					{
						if (p2!=i2)
							continue;
					}
					else //el nuevo n tenemos seguridad
					{
						if (p2!=i2)
							continue;
						if (s20!=s2) //y aqui se rompe
							continue;
					}
				}	
			}
				
			return n;
		}	
			
		return -1;
	} 
	
//-----		
public int KnownCuaDuplaVerFalso(InfSim isim1, InfSim isim2, InfSim isim3, InfSim isim4)
{
		// Returns a two-by-two symbol (ixProp 4) known false that matches four parts given as
		// top-left, top-right, bottom-left, bottom-right, or -1. Callers pass void parts
		// (-1,-1,-1) for corners outside a pattern, and a stored block must have the same four
		// variables, -1 included.
		gpistas = pistasCtrlr.gpistas;
		lsSymbs = pistasCtrlr.lsSymbs;
				
				
		//   caso 1:  desconocidos del TIPO COLOR a los que afecta esta prueba
		
     	int qvar = isim1.idVar;	
        // Returns early only when both top parts lack a variable.
        if (qvar < 0 && isim2.idVar < 0)
           return -1;
		
     	int qvar2 = isim2.idVar;	
        if (qvar2 < 0 && qvar < 0)
           return -1;

     	int qvar3 = isim3.idVar;	
     	int qvar4 = isim4.idVar;	
           
		int i1 = isim1.idValorPpal;
		int i2 = isim2.idValorPpal;
		int i3 = isim3.idValorPpal;
		int i4 = isim4.idValorPpal;
		int s1 = isim1.idValorSec;
		int s2 = isim2.idValorSec;
		int s3 = isim3.idValorSec;
		int s4 = isim4.idValorSec;
		
		
		//EsSenci ... comprueba si los simbolos indicados son parciales o no
		//EsSenci si var>0 && tipoVar == senci
		bool Xsenci = qvar>0 ? gameCtrlr.gamedef.gamevars[qvar].tipoVar == TipoVar.sencilla : false;
		bool Xsenci2 = qvar2>0 ? gameCtrlr.gamedef.gamevars[qvar2].tipoVar == TipoVar.sencilla : false;
		bool Xsenci3 = qvar3>0 ? gameCtrlr.gamedef.gamevars[qvar3].tipoVar == TipoVar.sencilla : false;
		bool Xsenci4 = qvar4>0 ? gameCtrlr.gamedef.gamevars[qvar4].tipoVar == TipoVar.sencilla : false;

		// When both top parts give only colors, only the first two parts of a stored block are
		// compared, by color.
		if (i1<0 && s1>=0 && i2<0 && s2>=0) //dos iniciales indeterminadas
		{   //ambas SEC----  caso 1:  desconocidos del TIPO COLOR a los que afecta esta prueba
    		int lsN = pistasCtrlr.lsSymbs.Count;
			for (int n=0;n<lsN;n++)
			{
				if (lsSymbs[n].ixProp!=4 || lsSymbs[n].cacTF<2) //no conocido, no cuenta
					continue;
					
				if (lsSymbs[n].isims[0].idValorPpal==-1 && lsSymbs[n].isims[0].idValorSec==s1 &&
				     lsSymbs[n].isims[1].idValorPpal==-1 && lsSymbs[n].isims[1].idValorSec==s2   )
			        {
			        	return n; //--------->
			        }
			}		
			return -1;
		}
		
		
		//ambas PPAL----   caso 2:  desconocidos del TIPO PRINCIPALES
		//----hay que contemplar que hayan indeterminados dentro de las isims
		for (int n=0;n<pistasCtrlr.lsSymbs.Count;n++)
		{
			if (lsSymbs[n].ixProp!=4)
			   continue;
				
			int nvar1 = lsSymbs[n].isims[0].idVar;
			int nvar2 = lsSymbs[n].isims[1].idVar;
			int nvar3 = lsSymbs[n].isims[2].idVar;
			int nvar4 = lsSymbs[n].isims[3].idVar;
					
			if (lsSymbs[n].cacTF<2) //no conocido, no cuenta
			   continue;
					
			// A stored block counts only when all four corner variables equal the query's.
			if (nvar1 != qvar || nvar2 != qvar2
			      || nvar3 != qvar3 || nvar4 != qvar4)
			   continue;
				
			int p1 = lsSymbs[n].isims[0].idValorPpal;
			int p2 = lsSymbs[n].isims[1].idValorPpal;
			int p3 = lsSymbs[n].isims[2].idValorPpal;
			int p4 = lsSymbs[n].isims[3].idValorPpal;
			
			int s10 = lsSymbs[n].isims[0].idValorSec;
			int s20 = lsSymbs[n].isims[1].idValorSec;
			int s30 = lsSymbs[n].isims[2].idValorSec;
			int s40 = lsSymbs[n].isims[3].idValorSec;
				
			//--------
			if (Xsenci)
			{
				if (p1!=i1)
				    continue;
			}
			
			else
			{
				if (p1==-1) //en el n tenemos indeterminacion
				{
					if (s10!=s1) //y aqui se rompe
						continue;
				}
				else //en el n tenemos seguridad
				{
					if (s10==-1) //el nuevo es indeterminacion
					{
						if (p1!=i1)
							continue;
					}
					else //el nuevo n tenemos seguridad
					{
						if (p1!=i1)
							continue;
						if (s10!=s1) //y aqui se rompe
							continue;
					}
				}
			}
			
			//-------
			if (Xsenci2)
			{
				if (p2!=i2)
				    continue;
			}
			else
			{
				if (p2==-1) //en el n tenemos indeterminacion
				{
					if (s20!=s2) //y aqui se rompe
						continue;
				}
				else //en el n tenemos seguridad
				{
					if (s20==-1) //el nuevo es indeterminacion
					{
						if (p2!=i2)
							continue;
					}
					else //el nuevo n tenemos seguridad
					{
						if (p2!=i2)
							continue;
						if (s20!=s2) //y aqui se rompe
							continue;
					}
				}	
			}
			//-------
			if (Xsenci3)
			{
				if (p3!=i3)
				    continue;
			}
			else
			{
				if (p3==-1) //en el n tenemos indeterminacion
				{
					if (s30!=s3) //y aqui se rompe
						continue;
				}
				else //en el n tenemos seguridad
				{
					if (s30==-1) //el nuevo es indeterminacion
					{
						if (p3!=i3)
							continue;
					}
					else //el nuevo n tenemos seguridad
					{
						if (p3!=i3)
							continue;
						if (s30!=s3) //y aqui se rompe
							continue;
					}
				}	
			}
			//------
			if (Xsenci4)
			{
				if (p4!=i4)
				    continue;
			}
			else
			{
				if (p4==-1) //en el n tenemos indeterminacion
				{
					if (s40!=s4) //y aqui se rompe
						continue;
				}
				else //en el n tenemos seguridad
				{
					if (s40==-1) //el nuevo es indeterminacion
					{
						if (p4!=i4)
							continue;
					}
					else //el nuevo n tenemos seguridad
					{
						if (p4!=i4)
							continue;
						if (s40!=s4) //y aqui se rompe
							continue;
					}
				}	
			}
				
			return n;
		}	
			
		return -1;		
}
//---
public int ChkSymbEnPosIsFalse(AnotatSymb asymb, int ixAnswPos, bool EnAnswers = true)//por defecto trabaja sobre una copia de las userAnswers
{
	//va buscando posiciones candidatas donde pudiese no caber
		List<ArrayInfSim> falsDuplasH = new List<ArrayInfSim>();
		// Places the symbol at ixAnswPos in a copy of the user answers, or of escenario when
		// EnAnswers is false, then looks at the patterns around each placed cell for one already
		// known false. Returns that known-false symbol's index, meaning the placement is ruled
		// out, or -1. The four lists hold pairs already examined during this call so none is
		// looked up twice.
		List<ArrayInfSim> falsDuplasV = new List<ArrayInfSim>();
		List<ArrayInfSim> falsDuplasX = new List<ArrayInfSim>();
		List<ArrayInfSim> falsDuplasL = new List<ArrayInfSim>();
		
		InfSim[] isimsX = asymb.isims;
		int isimsN = isimsX.Length;
		int aCols = answerCtrlr.indiceToCol(ixAnswPos);
		int aFils = answerCtrlr.indiceToRow(ixAnswPos);
		int maxcolsA = answerCtrlr.colsAnswrs;
		int qProps = asymb.ixProp;
		
		int maxScens = escenario!=null ? escenario.Length:0;		    
		int maxAnsw = EnAnswers ? answerCtrlr.userAnswers.Length : maxScens;
		
		// Placing the symbol rewrites entries of this new array only, so userAnswers and escenario
		// keep their contents.
		V2i[] checksAnsw = new V2i[maxAnsw];
		
		for (int n=0; n<maxAnsw; n++)
		{
		    checksAnsw[n] = EnAnswers ? answerCtrlr.userAnswers[n] : escenario[n];
		}
			
		if (ixAnswPos>maxAnsw)
			return -1;
			
		if (qProps == 0)//esquina
		{
			checksAnsw[ixAnswPos] =  asymb.isims[0].ToV2i();
		}
		//--------
		else if (qProps == 1) //H
		{
			// Each shape checks its last cell against the grid length before writing; e.g. with 4
			// columns a vertical symbol at 5 writes cells 5 and 9.
			if (ixAnswPos + 1 > maxAnsw)
				return -1;
			
		    checksAnsw[ixAnswPos] = asymb.isims[0].ToV2i();
			checksAnsw[ixAnswPos + 1] = asymb.isims[1].ToV2i();
		}
		//--------
		else if (qProps == 3) //V
		{
			if (ixAnswPos + maxcolsA > maxAnsw)
				return -1;
		    checksAnsw[ixAnswPos] = asymb.isims[0].ToV2i();
			checksAnsw[ixAnswPos + maxcolsA] = asymb.isims[1].ToV2i();
		}
		//--------
		else if (qProps == 4) //Q
		{
			if (ixAnswPos + maxcolsA + 1 > maxAnsw)
				return -1;
				
			checksAnsw[ixAnswPos] = asymb.isims[0].ToV2i();
			checksAnsw[ixAnswPos + 1] = asymb.isims[1].ToV2i();
			checksAnsw[ixAnswPos + maxcolsA] = asymb.isims[2].ToV2i();
			checksAnsw[ixAnswPos + maxcolsA + 1] = asymb.isims[3].ToV2i();

		}
		
		int contemplaFalso = -1;
		
		// A single cell is checked once, around its own position.
		if (qProps == 0)//esquina
		{
			contemplaFalso = ChkDuplasH(aCols, aFils, falsDuplasH, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
			contemplaFalso = ChkDuplasV(aCols, aFils, falsDuplasV, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;			
			contemplaFalso = ChkDuplasX(aCols, aFils, falsDuplasX, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
						
			contemplaFalso = ChkDuplasL(aCols, aFils, falsDuplasL, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
		}
		//--------
		else if (qProps == 1) //H
		{
			contemplaFalso = ChkDuplasH(aCols, aFils, falsDuplasH, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
			contemplaFalso = ChkDuplasV(aCols, aFils, falsDuplasV, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;			
			contemplaFalso = ChkDuplasX(aCols, aFils, falsDuplasX, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
						
			contemplaFalso = ChkDuplasL(aCols, aFils, falsDuplasL, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
			//se comprueban tambien las duplas falsas desde la segunda posición, conservando las duplas ya revisadas
			contemplaFalso = ChkDuplasH(aCols + 1, aFils, falsDuplasH, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
			contemplaFalso = ChkDuplasV(aCols + 1, aFils, falsDuplasV, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;			
			contemplaFalso = ChkDuplasX(aCols + 1, aFils, falsDuplasX, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
						
			contemplaFalso = ChkDuplasL(aCols + 1, aFils, falsDuplasL, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
						
		}
		//--------
		else if (qProps == 3) //V
		{
			contemplaFalso = ChkDuplasH(aCols, aFils, falsDuplasH, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
			contemplaFalso = ChkDuplasV(aCols, aFils, falsDuplasV, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;			
			contemplaFalso = ChkDuplasX(aCols, aFils, falsDuplasX, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
						
			contemplaFalso = ChkDuplasL(aCols, aFils, falsDuplasL, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
				

			// A vertical pair is also checked around its lower cell.
			contemplaFalso = ChkDuplasH(aCols, aFils + 1, falsDuplasH, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
			contemplaFalso = ChkDuplasV(aCols, aFils + 1, falsDuplasV, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;			
			contemplaFalso = ChkDuplasX(aCols, aFils + 1, falsDuplasX, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
						
			contemplaFalso = ChkDuplasL(aCols, aFils + 1, falsDuplasL, checksAnsw);
			if (contemplaFalso >= 0)
				return contemplaFalso;
		}
		//--------
		else if (qProps == 4) //Q
		{
			// For a block, only corners with a variable of 0 or more are checked, each around its
			// own cell.
			if (asymb.isims[0].idVar >= 0)
			{
		        contemplaFalso = ChkDuplasH(aCols, aFils, falsDuplasH, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
			    contemplaFalso = ChkDuplasV(aCols, aFils, falsDuplasV, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;			
			    contemplaFalso = ChkDuplasX(aCols, aFils, falsDuplasX, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
						
			    contemplaFalso = ChkDuplasL(aCols, aFils, falsDuplasL, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
			}
				
			if (asymb.isims[1].idVar >= 0)
			{
			    contemplaFalso = ChkDuplasH(aCols + 1, aFils, falsDuplasH, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
			    contemplaFalso = ChkDuplasV(aCols + 1, aFils, falsDuplasV, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;			
			    contemplaFalso = ChkDuplasX(aCols + 1, aFils, falsDuplasX, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
						
			    contemplaFalso = ChkDuplasL(aCols + 1, aFils, falsDuplasL, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
			}

			if (asymb.isims[2].idVar >= 0)
			{				 
			    contemplaFalso = ChkDuplasH(aCols, aFils + 1, falsDuplasH, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
			    contemplaFalso = ChkDuplasV(aCols, aFils + 1, falsDuplasV, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;			
			    contemplaFalso = ChkDuplasX(aCols, aFils + 1, falsDuplasX, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
						
			    contemplaFalso = ChkDuplasL(aCols, aFils + 1, falsDuplasL, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
			}
				
			if (asymb.isims[3].idVar >= 0)
			{
		        contemplaFalso = ChkDuplasH(aCols + 1, aFils + 1, falsDuplasH, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
			    contemplaFalso = ChkDuplasV(aCols + 1, aFils + 1, falsDuplasV, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;			
			    contemplaFalso = ChkDuplasX(aCols + 1, aFils + 1, falsDuplasX, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
						
			    contemplaFalso = ChkDuplasL(aCols + 1, aFils + 1, falsDuplasL, checksAnsw);
			    if (contemplaFalso >= 0)
				    return contemplaFalso;
			}
		}		
		//--------
		return -1;
	}
	//--
	
	
	private InfSim GetIsim(int nx, int ny, V2i[] scen)
	{
		// Returns the part held by the grid cell at column nx, row ny, tagged with that cell's
		// variable, or the void part (-1,-1,-1) when the cell lies outside the grid; e.g. with 4
		// columns, (1, 2) reads cell 9.
		InfSim resu = new InfSim(-1,-1,-1);
		
	    int colsN = answerCtrlr.colsAnswrs;
	    int filsN = answerCtrlr.rowsAnswrs;
	    
	    
	    int colsZMax = colsN - 1;
	    int filsZMax = filsN - 1;

	    if (nx < 0 || nx > colsZMax || ny<0 || ny>filsZMax)
	        return resu;	        
			
	    int aIx = ny * colsN + nx;
		
	    int qvarx = answerCtrlr.indiceToVar(aIx);
		
	    V2i aitem = scen[aIx];

	    // A cell with a positive i and no f also returns the void part, which stops the callers'
	    // checks.
	    if (aitem.i>0 && aitem.f<0)
	        return resu;
			
	    //si se deja indicado el primer elemento, pero no el segundo aunque la variable sea distinto a 'sencilla'
	    //asimilara el tipo -1 en el segundo
		return  new InfSim(qvarx, aitem.i, aitem.f);
		

	}
	
		private int ChkDuplasH(int x, int y, List<ArrayInfSim> duplas, V2i[] scen)
	{
	    // Checks the two horizontal pairs through (x, y): with its right neighbour, then with its
	    // left. A void cell in either pair ends the check with -1, so the second pair is not tried
	    // when the first is incomplete.
	    int colsN = answerCtrlr.colsAnswrs;
	    int filsN = answerCtrlr.rowsAnswrs;
		
		int colsZMax = colsN - 1;
	    int filsZMax = filsN - 1;

	    if (x < 0 || x > colsZMax || y<0 || y>filsZMax)
	        return -1;
	        
		InfSim isimVoid = new InfSim(-1,-1,-1);		        
	    //-----
		InfSim isim1 = GetIsim(x, y, scen);
		if (isim1.Equals(isimVoid))
			return -1;
			
		InfSim isim1b = GetIsim(x+1, y, scen);
		if (isim1b.Equals(isimVoid))
			return -1;
			
		InfSim[] symb0 = new InfSim[2];
		symb0[0] = isim1;
		symb0[1] = isim1b;
		
		//************************************
		if (SymbExisteEnLista(symb0, duplas))
		{
			// A pair already examined ends the check too, so the second pair is not tried either.
			return -1; //no pasamos por aquí dos veces
		}
		
		int qFalso0 = KnownDuplaFalso(isim1, isim1b);
		if (qFalso0>=0)
			return qFalso0;
			
		
		// A pair is recorded only when it is not known false, so later checks in the same call
		// skip it.
		duplas.Add(new ArrayInfSim(symb0));
		
		
		
		
		//--------
		
		isim1 = GetIsim(x-1, y, scen);
		if (isim1.Equals(isimVoid))
			return -1;
			
		isim1b = GetIsim(x, y, scen);
		if (isim1b.Equals(isimVoid))
			return -1;
		
		symb0 = new InfSim[2];
		symb0[0] = isim1;
		symb0[1] = isim1b;
		
		//************************************
		if (SymbExisteEnLista(symb0, duplas))
		{
			return -1; //no pasamos por aquí dos veces
		}
		
		qFalso0 = KnownDuplaFalso(isim1, isim1b);
		if (qFalso0>=0)
			return qFalso0;
			
		
		duplas.Add(new ArrayInfSim(symb0));
		
		return -1;
	}
	//------
	private int ChkDuplasV(int x, int y, List<ArrayInfSim> duplas, V2i[] scen)
	{
	    // Vertical counterpart: pairs (x, y - 1) with (x, y), then (x, y) with (x, y + 1), matched
	    // against known-false vertical pairs.
	    int colsN = answerCtrlr.colsAnswrs;
	    int filsN = answerCtrlr.rowsAnswrs;
		
		int colsZMax = colsN - 1;
	    int filsZMax = filsN - 1;

	    if (x < 0 || x > colsZMax || y<0 || y>filsZMax)
	        return -1;
	        
		InfSim isimVoid = new InfSim(-1,-1,-1);		        
	    //-----
		InfSim isim1 = GetIsim(x, y-1, scen);
		if (isim1.Equals(isimVoid))
			return -1;
			
		InfSim isim1b = GetIsim(x, y, scen);
		if (isim1b.Equals(isimVoid))
			return -1;
			
		InfSim[] symb0 = new InfSim[2];
		symb0[0] = isim1;
		symb0[1] = isim1b;
		
		//************************************
		if (SymbExisteEnLista(symb0, duplas))
		{
			return -1; //no pasamos por aquí dos veces
		}
		
		int qFalso0 = KnownDuplaVerFalso(isim1, isim1b);
		if (qFalso0>=0)
			return qFalso0;
			
		
		duplas.Add(new ArrayInfSim(symb0));
		
		
		
		
		//--------
		
		isim1 = GetIsim(x, y, scen);
		if (isim1.Equals(isimVoid))
			return -1;
			
		isim1b = GetIsim(x, y+1, scen);
		if (isim1b.Equals(isimVoid))
			return -1;
		
		symb0 = new InfSim[2];
		symb0[0] = isim1;
		symb0[1] = isim1b;
		
		//************************************
		if (SymbExisteEnLista(symb0, duplas))
		{
			return -1; //no pasamos por aquí dos veces
		}
		
		qFalso0 = KnownDuplaVerFalso(isim1, isim1b);
		if (qFalso0>=0)
			return qFalso0;
		
		duplas.Add(new ArrayInfSim(symb0));
		
		return -1;
		//--------		
	}
	//------
	private int ChkCuadupla(InfSim isim1, InfSim isim2, InfSim isim3, InfSim isim4, List<ArrayInfSim> duplas)
	{
		InfSim[] symb0 = new InfSim[4];
		symb0[0] = isim1;
		symb0[1] = isim2;
		symb0[2] = isim3;
		symb0[3] = isim4;
		
		//************************************
		if (SymbExisteEnLista(symb0, duplas))
		{
			return -1; //no pasamos por aquí dos veces
		}
		
		int qFalso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (qFalso0>=0)
			return qFalso0;
			
		
		duplas.Add(new ArrayInfSim(symb0));
		return -1;
	}
	
	//---------
	private int ChkDuplasX(int x, int y, List<ArrayInfSim> duplas, V2i[] scen)
	{
	    // Checks the four diagonal pairs through (x, y), each placed as opposite corners of a
	    // block with the other two corners void, against known-false blocks; e.g. (x - 1, y - 1)
	    // goes top-left and (x, y) bottom-right. A void cell ends the check with -1.
	    int colsN = answerCtrlr.colsAnswrs;
	    int filsN = answerCtrlr.rowsAnswrs;
		
		int colsZMax = colsN - 1;
	    int filsZMax = filsN - 1;

	    if (x < 0 || x > colsZMax || y<0 || y>filsZMax)
	        return -1;
	        
		InfSim isimVoid = new InfSim(-1,-1,-1);		        
	    //-----
	    
		InfSim isim1 = GetIsim(x-1, y-1, scen);
		InfSim isim2 = isimVoid;
		InfSim isim3 = isimVoid;
		InfSim isim4 = GetIsim(x, y, scen);
		
		if (isim1.Equals(isimVoid))
			return -1;
	
		if (isim4.Equals(isimVoid))
			return -1;
		
		int falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
		//*****************************
		
		isim1 = isimVoid;
		isim2 = GetIsim(x + 1, y-1, scen);
		isim3 = GetIsim(x, y, scen);
		isim4 = isimVoid;
		
		if (isim2.Equals(isimVoid))
			return -1;
	
		if (isim3.Equals(isimVoid))
			return -1;
		
		falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
		
		
		//****************************
		
		
		isim1 = GetIsim(x, y, scen);
		isim2 = isimVoid;
		isim3 = isimVoid;
		isim4 = GetIsim(x+1, y+1, scen);
		
		if (isim1.Equals(isimVoid))
			return -1;
	
		if (isim4.Equals(isimVoid))
			return -1;
		
		falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
		
			
		//***************************
		
		isim1 = isimVoid;
		isim2 = GetIsim(x , y, scen);
		isim3 = GetIsim(x-1, y+1, scen);
		isim4 = isimVoid;
		
		if (isim2.Equals(isimVoid))
			return -1;
	
		if (isim3.Equals(isimVoid))
			return -1;
		
		falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
			

		return -1;
	}
	//-----
	private int ChkDuplasL(int x, int y, List<ArrayInfSim> duplas, V2i[] scen)
	{
	    // Checks seven three-cell patterns around (x, y), each passed as a block with one corner
	    // void, against known-false blocks; any pattern with a void cell ends the check with -1.
	    int colsN = answerCtrlr.colsAnswrs;
	    int filsN = answerCtrlr.rowsAnswrs;
		
		int colsZMax = colsN - 1;
	    int filsZMax = filsN - 1;

	    if (x < 0 || x > colsZMax || y<0 || y>filsZMax)
	        return -1;
	        
		InfSim isimVoid = new InfSim(-1,-1,-1);		        
	    //-----
	    
		InfSim isim1 = GetIsim(x-1, y-1, scen);
		InfSim isim2 = GetIsim(x, y-1, scen);
		InfSim isim3 = isimVoid;
		InfSim isim4 = GetIsim(x, y, scen);
		
		if (isim1.Equals(isimVoid))
			return -1;
			
		if (isim2.Equals(isimVoid))
			return -1;
			
		if (isim4.Equals(isimVoid))
			return -1;
			
		int falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
		//**********************************
		isim1 = isimVoid;
		isim2 = GetIsim(x, y-1, scen);
		isim3 = GetIsim(x-1, y, scen);
		isim4 = GetIsim(x, y, scen);
		
		
		if (isim2.Equals(isimVoid))
			return -1;
		if (isim3.Equals(isimVoid))
			return -1;
		if (isim4.Equals(isimVoid))
			return -1;
			
			
		falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
		
		//*******************************
		isim1 = GetIsim(x, y-1, scen);
		isim2 = isimVoid;
		isim3 = GetIsim(x, y, scen);
		isim4 = GetIsim(x+1, y, scen);
		
		if (isim1.Equals(isimVoid))
			return -1;
		if (isim3.Equals(isimVoid))
			return -1;
		if (isim4.Equals(isimVoid))
			return -1;
			
		falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
		
		//*******************************
		isim1 = GetIsim(x, y-1, scen);
		isim2 = GetIsim(x+1, y-1, scen);
		isim3 = GetIsim(x, y, scen);
		isim4 = isimVoid;
		
		if (isim1.Equals(isimVoid))
			return -1;
		if (isim2.Equals(isimVoid))
			return -1;
		if (isim3.Equals(isimVoid))
			return -1;
			
		falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
		
		//*******************************
		isim1 = GetIsim(x, y-1, scen);
		isim2 = isimVoid;
		isim3 = GetIsim(x, y, scen);
		isim4 = GetIsim(x+1, y+1, scen);
		
		if (isim1.Equals(isimVoid))
			return -1;
		if (isim3.Equals(isimVoid))
			return -1;
		if (isim4.Equals(isimVoid))
			return -1;
			
		falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
		
		//*******************************
		isim1 = GetIsim(x, y, scen);
		isim2 = GetIsim(x+1, y, scen);
		isim3 = GetIsim(x,y+1, scen);
		isim4 = isimVoid;
		
		if (isim1.Equals(isimVoid))
			return -1;
		if (isim2.Equals(isimVoid))
			return -1;
		if (isim3.Equals(isimVoid))
			return -1;
			
		falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;
		
		
		//*******************************
		isim1 = GetIsim(x-1, y, scen);
		isim2 = GetIsim(x, y, scen);
		isim3 = isimVoid;
		isim4 = GetIsim(x, y+1, scen);
		
		if (isim1.Equals(isimVoid))
			return -1;
		if (isim2.Equals(isimVoid))
			return -1;
		if (isim4.Equals(isimVoid))
			return -1;
			
		falso0 = KnownCuaDuplaVerFalso(isim1, isim2, isim3, isim4);
		if (falso0>=0)
			return falso0;


		return -1;		
	}
	
	
	
	
	private bool SymbExisteEnLista(InfSim[] iSims, List<ArrayInfSim> arrayIsims)
	{
		// Returns whether the list holds an array of the same length whose parts match in order on
		// variable, primary and secondary; null inputs give false.
		if (iSims == null || arrayIsims==null)
		  return false;
	
		int n = iSims.Length;
		
		int arrayIsiMax = arrayIsims.Count;
		    
		for (int k=0; k<arrayIsiMax; k++)
		{
			 InfSim[] theArray = arrayIsims[k].arrayInfSim;
			 int nA = arrayIsims[k].arrayInfSim!=null? arrayIsims[k].arrayInfSim.Length:0;
			 if (nA == n)
			 {
				 bool eltosSonIguales = true;
				 for (int l=0; l<nA; l++)
				 {
					  if (theArray[l].idVar!=iSims[l].idVar)
					  {
						  eltosSonIguales = false;
						  break;
					  }
					  
					  if (theArray[l].idValorPpal!=iSims[l].idValorPpal)
					  {
						  eltosSonIguales = false;
						  break;
					  }
					  
					  if (theArray[l].idValorSec!=iSims[l].idValorSec)
					  {
						  eltosSonIguales = false;
						  break;
					  }
				 }
				 
				 if (eltosSonIguales)
				 {
				 	return true;
				 }
			 }						
		}		

		return false;
	}
	
	//-------------
	
	private bool ChkBothFalses(AnotatSymb asymb1, AnotatSymb asymb2) //xor entre symb1 y symb2 cuando ambos son desconocidos
	{
		//comprobaciones express
		if (CountUserAnswersMal() > 0) //si algun elemento de las respuestas da un resultado distinto al correcto
		{
            return false;
		}
		if (CountAnotacMal() > 0) //si hay anotaciones del usuario que no concuerdan con los datos del juego
		{
		    return false;
		}
		//------
		if (asymb1.realTF != 2 || asymb2.realTF!=2 )
        {
            return false;
        }
		//---------
		
		
		ResetEscenario();//copia las respuestas del answerCtrlr
		List<int> symList = ListaPosSymb(asymb1, 3); //3: respecto al escenario
		
		bool nuncaVaACaber = false;
		
		if (symList == null)
		{
		    return true; 
	    }
        // With no place at all for the first symbol, the two cannot both be true, so the result is
        // true.
        if (symList.Count == 0)
        {
		    return true;
        }
		
		for (int lss=0;lss<symList.Count;lss++)
		{
			// escenario is rebuilt for each placement so earlier trial placements do not pile up.
			ResetEscenario();
			AddAsymbToEscenario(asymb1, escenario, symList[lss]);

			List<int> symList2 = ListaPosSymb(asymb2, 3);
			
			if (symList2 == null)
          			continue;
                // A placement of the first symbol that leaves no place for the second counts as
                // ruled out.
                if (symList2.Count == 0)
          			continue;
          	for (int lss2=0;lss2<symList2.Count;lss2++)
		    {
		    	if (ChkSymbEnPosIsFalse(asymb2, symList2[lss2], false) < 0)  //la prueba false se hace sobre el escenario
		    	{
		    		return false;
		    	}
		    }
		}
		return true;
	}
	
	private void ResetEscenario()
	{
		 	// Builds escenario as a new array copying userAnswers entry by entry; null userAnswers
		 	// gives an empty grid.
		 	int answerLen = answerCtrlr.userAnswers != null ? answerCtrlr.userAnswers.Length : 0; //respuestas
			
			escenario = new V2i[answerLen];
			for (int n = 0; n < answerLen; n++)
			{
				escenario[n] = answerCtrlr.userAnswers[n];
			}
	}
	
	
    private void AddAsymbToEscenario(AnotatSymb asymb, V2i[] scen, int ixAnswPos)
    {
	    // Writes the symbol's parts into scen at ixAnswPos in the same layout as
	    // ChkSymbEnPosIsFalse; pairs and blocks whose last cell index is above the answer count
	    // leave scen unchanged.
	    int answersN = answerCtrlr.userAnswers.Length;
	    int colsN = answerCtrlr.colsAnswrs;
		
		int prop = asymb.ixProp;
		//-----
		if (prop==0)
		{   //esquina
			scen[ixAnswPos] = asymb.isims[0].ToV2i();			
		}
		else if(prop==1)
		{   //Horizontal
			if (ixAnswPos+1 > answersN)
			   return;
			   
			scen[ixAnswPos] = asymb.isims[0].ToV2i();			
			scen[ixAnswPos+1] = asymb.isims[1].ToV2i();			
		}
		else if(prop==3)
		{   //vertical
		    if (ixAnswPos+colsN > answersN)
			   return;
			   
			scen[ixAnswPos] = asymb.isims[0].ToV2i();			
			scen[ixAnswPos+colsN] = asymb.isims[1].ToV2i();			
		}
		else if(prop==4)
		{   //cuadrupla
		    if (ixAnswPos+colsN+1 > answersN)
			   return;
			   
			scen[ixAnswPos] = asymb.isims[0].ToV2i();			
			scen[ixAnswPos+1] = asymb.isims[1].ToV2i();
			scen[ixAnswPos+colsN] = asymb.isims[2].ToV2i();						
			scen[ixAnswPos+colsN+1] = asymb.isims[3].ToV2i();						
		}
	}
		
	//----
	
	private List<V2i> GetListVarAnswers(int qvar)
	{
    	List<V2i> resu = new List<V2i>();
		
		
	    int colsN = answerCtrlr.colsAnswrs;
	    int rbase = qvar * colsN;
	    //-----
		for (int n=0;n<colsN;n++)
		{
			resu.Add(gameCtrlr.gameAnswers[rbase+n]);
		}
		return resu;
	}
	//-------
	
	private V2i[] GetArrayVarAnswers(int qvar)
	{
	    int colsN = answerCtrlr.colsAnswrs;
    	V2i[] resu = new V2i[colsN];
		
	    int rbase = qvar * colsN;
	    //-----
		for (int n=0;n<colsN;n++)
		{
			resu[n] = (gameCtrlr.gameAnswers[rbase+n]);
		}
		return resu;
	}
}
