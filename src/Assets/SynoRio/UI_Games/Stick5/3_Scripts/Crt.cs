/*
 * Builds one puzzle's clue set from the true, false and filler item lists held per variable, then
 * hands it to the game controllers. MakeGame sizes the clue budget from criterioW3 and its
 * arguments, turns the kDB lists into InfPropTF props and asks CreatePistasBas for the base clues.
 * It then adds deducible, element and paired clues, taking each from its own reserved index range
 * of one shuffled filler list. It shuffles the result into gPistas, may move the start position
 * for one-variable games and, when chkKDb is set, runs kdb.KDB_SolverAll and adds clues for
 * whatever the solver reports missing. FindInfProptf and PreparePista3P choose the partners for
 * three-prop clues.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Crt : MonoBehaviour
{
	/// <summary>
	/// Returns false when the esForL2 check fails, when the solver fails with nothing reported
	/// missing and ecoDebug off, or at the final debugOnOkNext check. With debugOnOkNext set, a
	/// solved game returns true before the controllers are initialised. lpi and lsSol are read only
	/// for one-variable games with three or four columns, and lsSol must then hold at least that
	/// many entries. With toGame false, the method stops once infoCtrlr is set up and skips the
	/// solver.
	/// </summary>
	private bool MakeGame(int modo3V, int modo2V, int propsMin, int propsMax, int pasosMin, int pasosMax, int propsAdicMin, int propsExtraMin, CriteriosLogicos clog, bool toGame, bool esGameTest, 
	                      bool   esForL2 = false,   int lpi = -1, List<V2i> lsSol = null)
	{
		int numVars = pgame.numVars;

		// Both clue lists are replaced on every call; lPistas collects the unshuffled clues and
		// ends empty after the shuffle, while gPistas receives the final order.
		lPistas = new List<Pista>();
		gPistas = new List<Pista>();
		List<Pista> lPistas_2parTrues   = new List<Pista>();


		///////////////////

		int iProps_d = 0;
		// Counts doble variables, which add column digits on top of the per-variable base in the
		// limits below.
		for (int i=0; i< pgame.numVars; i++)
		{
			if (pgame.gamevars[i].tipoVar == TipoVar.doble)
				iProps_d++;
		}

		// Low and high estimates of the initial clue count are numVars*(numDigits-1) plus a
		// dtomMin or dtomMax percentage of the doble share; for example 2 vars, one of them doble,
		// 4 digits and dtomMin 50 give 6 + floor(1*3*0.5) = 7.
		int tot_Ini_MnVar   = pgame.numVars * (pgame.numDigits - 1) +  Mathf.FloorToInt(iProps_d * (pgame.numDigits - 1) * (criterioW3.dtomMin / 100f));
		int tot_Ini_MxVar   = pgame.numVars * (pgame.numDigits - 1) +  Mathf.FloorToInt(iProps_d * (pgame.numDigits - 1) * (criterioW3.dtomMax / 100f));

		// Each estimate is raised by factorFlMin or factorFlMax percent; 7 with factorFlMin 40
		// gives floor(7*1.4) = 9, so 2 filler props are wanted at the low end.
		int tot_Fls_MnVar   = Mathf.FloorToInt(tot_Ini_MnVar * (1 + criterioW3.factorFlMin / 100f) );
		int tot_Fls_MxVar   = Mathf.FloorToInt(tot_Ini_MxVar * (1 + criterioW3.factorFlMax / 100f) );

		// With one variable, the caller's propsMin and propsMax replace the raised totals, so the
		// filler range is measured against them.
		if (pgame.numVars == 1)
		{
			tot_Fls_MnVar = propsMin;
			tot_Fls_MxVar = propsMax;
		}


		int iPropsFLc_Mn = tot_Fls_MnVar - tot_Ini_MnVar;
		int iPropsFLc_Mx = tot_Fls_MxVar - tot_Ini_MxVar;

		int iPropsFLc_Med = Mathf.FloorToInt( 0.5f * (iPropsFLc_Mn + iPropsFLc_Mx) );


		// jx counts every true item of all five list kinds, jxf counts the false duplas, and jfl
		// counts the filler and false x, xi, xd and l items; jfl covers the same items later
		// loaded into lv0_tf, so lv1_tf.Count equals jfl.
		int jx = 0;
		for (int i=0; i<numVars; i++)
		{			
			jx += dKDB_D_true[i].listDuplas.Count + xKDB_D_true[i].listXDuplas.Count + xiKDB_D_true[i].listXDuplas.Count + xdKDB_D_true[i].listXDuplas.Count + lKDB_D_true[i].listBxuplas.Count;
		}

		int jxf = 0;
		for (int i=0; i<numVars; i++)
		{			
			jxf += dKDB_D_false[i].listDuplas.Count;
		}

		int jfl = 0;
		for (int i=0; i<numVars; i++)
		{			
			jfl += dKDB_D_FL[i].listDuplas.Count + xKDB_D_false[i].listXDuplas.Count + xiKDB_D_false[i].listXDuplas.Count + xdKDB_D_false[i].listXDuplas.Count + lKDB_D_false[i].listBxuplas.Count;
		}


		int iProps_Ini_Sume = jx + jxf;
		// The total is drawn in [propsMin, propsMax]. If it leaves too little room for the trues
		// plus the filler midpoint, it is raised and the difference is kept in iProps_Medio_Extra,
		// which only the log uses. It is then raised again to at least all trues plus false
		// duplas.
		int     iProps_Medio = UnityEngine.Random.Range(propsMin, propsMax + 1);
		int     iIniFl_Medio = jx + iPropsFLc_Med;
		int iProps_Medio_Extra = 0;

		if (iProps_Medio < iIniFl_Medio) 
		{ 	
			int itemp = iProps_Medio; iProps_Medio = iIniFl_Medio; iProps_Medio_Extra = iProps_Medio - itemp;
		}


		if (iProps_Medio < iProps_Ini_Sume) { iProps_Medio = iProps_Ini_Sume;}
		
		// Steps are drawn in [pasosMin, pasosMax] and kept below the total props.
		int iPasos_Medio = UnityEngine.Random.Range(pasosMin, pasosMax + 1);

		if (iPasos_Medio >= iProps_Medio) {iPasos_Medio = iProps_Medio - 1;}
		if (iPasos_Medio < 0)             {iPasos_Medio = 1;}


		// Filler props needed to reach the total once every true item and false dupla is used; the
		// value is floored at zero.
		int iPropsFLc = iProps_Medio - iProps_Ini_Sume;

		if (iPropsFLc < 0) {iPropsFLc = 0;}


		////

		int nProps_Adic_Min = (propsAdicMin > 0)? propsAdicMin + 1 : 0;
		int nProps_Extra    = propsExtraMin;

		// Splits the jfl filler items into consecutive ranges of lv1_tf: the first iPropsFLc go to
		// lv2_eks, the next nProps_Adic_Min become additional clues, and the next nProps_Extra (at
		// most 3) go to lPistas_2parTrues. Example: jfl 10, iPropsFLc 4 and propsAdicMin 2 give
		// nProps_Adic_Min 3 with 6 spare, so nProps_Extra = min(6-3, 3) = 3. Every branch keeps
		// iPropsFLc + nProps_Adic_Min <= jfl.
		if (jfl >= iPropsFLc)
		{
			int iPropsFLc_Adic = jfl - iPropsFLc;

			if (iPropsFLc_Adic < 0) {iPropsFLc_Adic = 0;}


			if (iPropsFLc_Adic >= nProps_Adic_Min)
			{
				nProps_Extra = iPropsFLc_Adic - nProps_Adic_Min;
				if (nProps_Extra < 0) { nProps_Extra = 0; }

				if (nProps_Extra > 3) { nProps_Extra = 3; }
			}
			else
			{
				// Too few spare items: all of them become additional and none extra.
				nProps_Adic_Min = iPropsFLc_Adic;
				nProps_Extra = 0;
			}
		}
		else
		{
			// With fewer filler items than needed, all of them are used and nothing else is
			// reserved, so iPropsFLc never exceeds lv1_tf.Count.
			iPropsFLc = jfl;

			nProps_Adic_Min = 0;
			nProps_Extra    = 0;
		}



		// The first line logs only with toGame and ecoSolver set; the second logs on every call.
		if (toGame && ecoSolver) { Debug.Log( "totProps:" + iProps_Medio + " ; totTrues: " + jx + "  ; totFalses: " + jxf + "  ; totFL: " + jfl + "  ; necDFL: " + iPropsFLc + "  ; totPasos:" + iPasos_Medio);	}
		Debug.Log( "totProps:" + iProps_Medio + " ; totTrues: " + jx + "  ; totFalses: " + jxf + "   ; Fmin: " + iIniFl_Medio + "   ; deltaProps: " + iProps_Medio_Extra + "  ; totFL: " + jfl + "  ; necDFL: " + iPropsFLc + "  ; totPasos:" + iPasos_Medio);

		////

		List<InfPropTF> lv0_tf = new List<InfPropTF>();
		List<InfPropTF> lv1_tf = new List<InfPropTF>();

		for (int i=0; i<numVars; i++)
		{			
			for (int n=0; n<dKDB_D_FL[i].listDuplas.Count; n++)
			{
				lv0_tf.Add(  FillPropTF_Dupla(i, dKDB_D_FL[i].listDuplas[n], false));
			}

			for (int n=0; n<xKDB_D_false[i].listXDuplas.Count; n++)
			{
				lv0_tf.Add( FillPropTF_xdupla(xKDB_D_false[i].listXDuplas[n], false));
			}

			for (int n=0; n<xiKDB_D_false[i].listXDuplas.Count; n++)
			{
				lv0_tf.Add( FillPropTF_xidupla(xiKDB_D_false[i].listXDuplas[n], false));
			}

			for (int n=0; n<xdKDB_D_false[i].listXDuplas.Count; n++)
			{
				lv0_tf.Add( FillPropTF_xddupla(xdKDB_D_false[i].listXDuplas[n], false));
			}

			for (int n=0; n<lKDB_D_false[i].listBxuplas.Count; n++)
			{
				lv0_tf.Add( FillPropTF_ldupla(lKDB_D_false[i].listBxuplas[n], false));
			}
		}


		// Lote inicial de pistas (por lo menos 1)  que engloba a todas las duplas


		for (int i = lv0_tf.Count, iz=0; iz < i; iz++)
		{
			// Drawing a random index and removing it moves lv0_tf into lv1_tf in random order and
			// leaves lv0_tf empty; the reserved ranges are cut from this order.
			int rang_lv0 = UnityEngine.Random.Range(0,lv0_tf.Count);

			lv1_tf.Add(lv0_tf[rang_lv0]); lv0_tf.RemoveAt(rang_lv0);
		}

		//////////////////////////////////////////////////////////////////////////////////////////////////

		List<InfPropTF> lv0_eks = new List<InfPropTF>();
		List<InfPropTF> lv1_eks = new List<InfPropTF>();
		List<InfPropTF> lv2_eks = new List<InfPropTF>();


		// todas las duplas ciertas

		for (int i=0; i<numVars; i++)
		{
			for (int n=0; n<dKDB_D_true[i].listDuplas.Count; n++)
			{
				lv1_eks.Add(  FillPropTF_Dupla(i, dKDB_D_true[i].listDuplas[n], true));
			}

			for (int n=0; n<xKDB_D_true[i].listXDuplas.Count; n++)
			{
				lv1_eks.Add( FillPropTF_xdupla(xKDB_D_true[i].listXDuplas[n], true));
			}

			for (int n=0; n<xiKDB_D_true[i].listXDuplas.Count; n++)
			{
				lv1_eks.Add( FillPropTF_xidupla(xiKDB_D_true[i].listXDuplas[n], true));
			}

			for (int n=0; n<xdKDB_D_true[i].listXDuplas.Count; n++)
			{
				lv1_eks.Add( FillPropTF_xddupla(xdKDB_D_true[i].listXDuplas[n], true));
			}

			for (int n=0; n<lKDB_D_true[i].listBxuplas.Count; n++)
			{
				lv1_eks.Add( FillPropTF_ldupla(lKDB_D_true[i].listBxuplas[n], true));
			}


			// todas las duplas falsas ORI
			for (int n=0; n<dKDB_D_false[i].listDuplas.Count; n++)
			{
				lv2_eks.Add(  FillPropTF_Dupla(i, dKDB_D_false[i].listDuplas[n], false));
			}
		}


		// Stays in bounds because iPropsFLc was capped at jfl, the length of lv1_tf.
		for (int i=0; i<iPropsFLc; i++)
		{
			lv2_eks.Add(lv1_tf[i]);
		}

		///////////////////////////


		int iax = 0;
		List<InfPropTF> lv20_ex = new List<InfPropTF>();


		// Element props carry the value in the P slot with -1 in C or, for doble variables, the
		// reverse; iax ends equal to lv20_ex.Count.
		for (int i=0; i<numVars; i++)
		{
			for (int n=0; n<gKDB_P_eF[i].listInts.Count; n++)
			{
				V2i itemp = new V2i(gKDB_P_eF[i].listInts[n], -1);
				lv20_ex.Add(FillPropTF_Elem(i,itemp, false));
				iax++;
			}

			if (pgame.gamevars[i].tipoVar == TipoVar.doble)
			{
				for (int n=0; n<gKDB_C_eF[i].listInts.Count; n++)
				{
					V2i itemp = new V2i(-1, gKDB_C_eF[i].listInts[n]);
					lv20_ex.Add(FillPropTF_Elem(i,itemp, false));
					iax++;
				}
			}	
		}



		// CREAR PISTAS  DEDUCIBLES   NIVEL 1
		CreatePistasBas(lPistas, iProps_Medio, iPasos_Medio, lv1_eks, lv2_eks, lv0_eks, clog);


		if (esForL2)
		{
			// The level 2 handoff needs at least two true props and two false or element props,
			// and it skips all clue building below.
			if (lv1_eks.Count < 2 || (lv2_eks.Count + lv20_ex.Count) < 2) { return false;}

			l2ctrlr.SetGameInfoProps(pgame.gamevars, lv1_eks, lv2_eks, lv20_ex);
			return true;
		}

		///////////////////////
		// CREAR PISTAS  DEDUCIBLES   NIVEL 2
		///////////////////////


		int ipA_tiaf = UnityEngine.Random.Range(0, iax - 2);
		// ipA_tiaf is drawn in [0, iax-3]. This path runs on a factorEfToDFL percent chance and
		// only when iax > 2 and the draw is nonzero.
		bool quepistas_2nd_Etf = UnityEngine.Random.Range(0,100) < clog.factorEfToDFL && iax > 2 && ipA_tiaf > 0;


		if (quepistas_2nd_Etf)  // solo para 2P
		{
			List<InfPropTF> lical_tiaf = new List<InfPropTF>();  // 2P

			int ipA_tiaf_N = 0;
			// ipA_tiaf is below lv20_ex.Count, so this fills lical_tiaf with exactly ipA_tiaf
			// distinct elements. Each is removed, so the false element clues added next cannot
			// reuse it.
			for (int i=0; i<ipA_tiaf; i++)
			{
				if (lv20_ex.Count > 0)
				{
					int x1 = UnityEngine.Random.Range(0, lv20_ex.Count);
					InfPropTF int_tiaf = lv20_ex[x1];
					lical_tiaf.Add( new InfPropTF(int_tiaf.iprop.ixProp, int_tiaf.iprop.isims, false));
					lv20_ex.RemoveAt(x1); ipA_tiaf_N++;

					if (ipA_tiaf_N >= ipA_tiaf) { break;}
				}						
			}


			///////
			// PISTAS DEDUCIBLES  conclu 1a + 2a

			for (int i=0; i<ipA_tiaf; i++)
			{
				if (lv0_eks.Count > 0)
				{
					int x1 = UnityEngine.Random.Range(0, lv0_eks.Count);

					CreatePistadeducible(lPistas, lv0_eks[x1], lical_tiaf[i]);
				}				
			}

			int nfakesElems = clog.factorNumPistasEfs;
			// A negative factorNumPistasEfs means a random value: 50 to 100 when more than five
			// elements remain, else 0 to 50.
			if (nfakesElems < 0) { nfakesElems = (lv20_ex.Count > 5)? UnityEngine.Random.Range(50,101)	: UnityEngine.Random.Range(0,51);}

			AddPistasElemsFalses(lPistas, nfakesElems, lv20_ex);
		}
		else
		{
			int nfakesElems = clog.factorNumPistasEfs;
			if (nfakesElems < 0) { nfakesElems = (lv20_ex.Count > 5)? UnityEngine.Random.Range(50,101)	: UnityEngine.Random.Range(0,51);}

			AddPistasElemsFalses(lPistas, nfakesElems, lv20_ex);
		}



		// With two or more additional items, the first two form one false Or clue. The Count test
		// always passes here because the split leaves at least nProps_Adic_Min items after
		// iPropsFLc. Each remaining item is wrapped with a random lv0_eks partner.
		if (nProps_Adic_Min >= 2  && lv1_tf.Count >= iPropsFLc + 1)
		{
			AddPista_2P(lPistas, TipoPista.Or, false, lv1_tf[iPropsFLc].iprop, lv1_tf[iPropsFLc + 1].iprop);


			if (lv0_eks.Count > 0)
			{
				for (int i=2; i < nProps_Adic_Min; i++)
				{
					int iOff = iPropsFLc + i;

					if (iOff >= lv1_tf.Count) {continue;}

					int x1 = UnityEngine.Random.Range(0, lv0_eks.Count);

					CreatePistadeducible(lPistas, lv0_eks[x1], lv1_tf[iOff]);
				}
			}
		}
		else if (lv0_eks.Count > 0)
		{
			// Otherwise each additional item becomes a deducible clue; none are added while
			// lv0_eks is empty.
			for (int i=0; i<nProps_Adic_Min; i++)
			{
				int iOff = iPropsFLc + i;

				if (iOff >= lv1_tf.Count) {continue;}

				int x1 = UnityEngine.Random.Range(0, lv0_eks.Count);

				CreatePistadeducible(lPistas, lv0_eks[x1], lv1_tf[iOff]);
			}			
		}		


		//////////////////////////////////////////////////////////////////////////////////////////////////
		//////////////////////////////////////////////////////////////////////////////////////////////////
		//// MEZCLAR PISTAS


		int np_ini = lPistas.Count;

		// lkpistas keeps the unshuffled base set, so the solver branch can add clues to it and
		// shuffle again.
		lkpistas = new List<Pista>();
		for(int i=0; i< np_ini; i++)
		{
			lkpistas.Add(lPistas[i]);
		}


		for (int i=0; i< np_ini; i++)
		{
			int irandom = UnityEngine.Random.Range(0,lPistas.Count);

			gPistas.Add(lPistas[irandom]);
			lPistas.RemoveAt(irandom);
		}

		////

		int ipistasinip = gPistas.Count;
		// Sets how many clues show up front: all of them when fewer than 5, otherwise a random
		// count that hides 1 to 3 clues (for 5 to 7) or 1 to 5 clues (for 8 or more); 10 clues
		// give 5 to 9.
		int nPistasprevias      = (ipistasinip < 5)? ipistasinip  :  (ipistasinip < 8)? UnityEngine.Random.Range(ipistasinip - 3, ipistasinip)  :  UnityEngine.Random.Range(ipistasinip - 5, ipistasinip) ;

		/////////////////

		lPistas_2parTrues = new List<Pista>();


		for (int i=0; i < nProps_Extra; i++)
		{
			if (lv0_eks.Count > 0)
			{
				// Extra items sit right after the additional ones in lv1_tf; their clues go to
				// lPistas_2parTrues, not lPistas.
				int iOff = iPropsFLc + nProps_Adic_Min + i;

				if (iOff >= lv1_tf.Count) {continue;}

				int x1 = UnityEngine.Random.Range(0, lv0_eks.Count);

				CreatePistadeducible(lPistas_2parTrues, lv0_eks[x1], lv1_tf[iOff]);
			}
		}

		// Appended after the shuffled block, so InicPistas counts them as gPistas.Count -
		// ipistasinip.
		for (int i=0; i<lPistas_2parTrues.Count; i++)
		{
			gPistas.Add(lPistas_2parTrues[i]);
		}


		if (!toGame)
		{
			// Without toGame, the clues go to infoCtrlr only.
			CreatePistasExtraBall(gPistas, lv0_eks, 8,4);

			infoCtrlr.InicGame(pgame, pgameAnswers, gPistas.ToArray());
			return true;
		}
			

		int nIntentos = Mathf.FloorToInt(gPistas.Count / 4.0f);
		if (nIntentos > 3) { nIntentos = 3; }

////////////////////////////////////////////////////////////////////////////////


		bool Is1Var_3dig    = (pgame.numVars == 1 && pgame.numCols == 3 && lpi != -1);

		// Looks for true clues with one prop whose pProps[0] is 1 and whose first two symbols
		// match solution digits 1 and 2 (detected_1t) or 2 and 3 (detected_3t). Both found sets
		// lpi to 2; lpi 1 with only the right pair becomes 3; lpi 3 with only the left pair
		// becomes 1.
		if (Is1Var_3dig)
		{
			int idg_1 = pIx[0].arrayInts[lsSol[0].i];
			int idg_2 = pIx[0].arrayInts[lsSol[1].i];
			int idg_3 = pIx[0].arrayInts[lsSol[2].i];

			bool detected_1t = false;
			bool detected_3t = false;


			for (int i=0; i<gPistas.Count; i++)
			{
				Pista crt = gPistas[i];

				if (crt.esTrue && crt.nProps == 1 && crt.pProps[0] == 1 )
				{
					int i1 = crt.isimbolos[0].arrayInfSim[0].idValorPpal;
					int i2 = crt.isimbolos[0].arrayInfSim[1].idValorPpal;

					if (i1 == idg_1 && i2 == idg_2 && i2 != idg_3)
					{
						detected_1t = true;
					}

					if (i1 == idg_2 && i2 == idg_3 && i1 != idg_1)
					{
						detected_3t = true;
					}
				}
			}
			
			if (detected_1t && detected_3t) 
			{
				Debug.Log(">> pistas evidentes Izq y Dcha >>  pasar PI al centro : 2");
				lpi = 2;
			}   

			if (lpi == 1 && detected_3t) 
			{
				if (detected_1t) {Debug.Log(">> pistas evidentes x Dcha >>  y pistas evidente x Izq >>  pasar PI al centro: pos = 2"); lpi = 2;}
				else             {Debug.Log(">> pistas evidentes x Dcha >>  se puede cambiar PI a pos = 3 ");                          lpi = 3;}
			}
			else if (lpi == 3 && detected_1t) 
			{
				if (detected_3t) {Debug.Log(">> pistas evidentes x Izq >>  y pistas evidente x Dcha >>  pasar PI al centro: pos = 2"); lpi = 2;}
				else             {Debug.Log(">> pistas evidentes x Izq >>  se puede cambiar PI a pos = 1 ");                          lpi = 1;}
			}

			PrepareVarPistasInic(0, lpi);
		}


		bool Is1Var_4dig    = (pgame.numVars == 1 && pgame.numCols == 4 && lpi != -1);

		// Runs the same scan for four columns with pairs 1-2 and 3-4. Both found sets lpi to 1 or
		// 4 with even odds; lpi 2 with only the right pair becomes 3, and lpi 3 with only the left
		// pair becomes 2.
		if (Is1Var_4dig)
		{
			int idg_1 = pIx[0].arrayInts[lsSol[0].i];
			int idg_2 = pIx[0].arrayInts[lsSol[1].i];
			int idg_3 = pIx[0].arrayInts[lsSol[2].i];
			int idg_4 = pIx[0].arrayInts[lsSol[3].i];

			Debug.Log(">> 1 var Sencilla 4 digits  >> revisar pistas buscando  >> PI: " + lpi + "  >> buscar ... ");

			Debug.Log("  >> buscar pistas T con 1 Prop tipo 1 con simbs x Izq: " + idg_1 + " , " + idg_2);
			Debug.Log("  >> buscar pistas T con 1 Prop tipo 1 con simbs x Dcha: " + idg_3 + " , " + idg_4);


			Debug.Log("  >> PI actual = : " + lpi + "  >>  buscar primero por:  " + ((lpi == 2)? "Dcha" : "Izq"));

			bool detected_1t = false;
			bool detected_3t = false;


			for (int i=0; i<gPistas.Count; i++)
			{
				Pista crt = gPistas[i];

				if (crt.esTrue && crt.nProps == 1 && crt.pProps[0] == 1 )
				{
					int i1 = crt.isimbolos[0].arrayInfSim[0].idValorPpal;
					int i2 = crt.isimbolos[0].arrayInfSim[1].idValorPpal;

					if (i1 == idg_1 && i2 == idg_2 && i1 != idg_3 && i2 != idg_3)
					{
						detected_1t = true;
					}

					if (i1 == idg_3 && i2 == idg_4 && i1 != idg_2 && i2 != idg_2)
					{
						detected_3t = true;
					}
				}
			}


			if (detected_1t && detected_3t)
			{
				Debug.Log(">> pistas evidentes Izq y Dcha >>  pasar PI a pos 1 o 4");
				lpi = (UnityEngine.Random.Range(0,10) < 5)? 1 : 4;
			}

			if (lpi == 2 && detected_3t) 
			{
				if (detected_1t) {Debug.Log(">> pistas evidentes x Dcha >>  y pistas evidente x Izq >>  pasar PI a pos 1 o 4"); lpi = (UnityEngine.Random.Range(0,10) < 5)? 1 : 4;
				}
				else             {Debug.Log(">> pistas evidentes x Dcha >>  se puede cambiar PI a pos = 3 ");                  lpi = 3;}
			}
			else if (lpi == 3 && detected_1t) 
			{
				if (detected_3t) {Debug.Log(">> pistas evidentes x Izq >>  y pistas evidente x Dcha >>  pasar PI a pos 1 o 4"); lpi = (UnityEngine.Random.Range(0,10) < 5)? 1 : 4;}
				else             {Debug.Log(">> pistas evidentes x Izq >>  se puede cambiar PI a pos = 2 ");                  lpi = 2;}
			}

			PrepareVarPistasInic(0, lpi);
		}


		if (chkKDb)
		{
			// Sets the variable order for the solver by mode; a modo3V outside 1 to 4 leaves all
			// zeros, and any modo2V other than 0 reverses the two variables.
			int[] orders = new int[numVars];
				
			if (numVars == 3)
			{
				if (modo3V == 1) {orders[0] = 1; orders[1] = 0; orders[2] = 2;}
				else if (modo3V == 2) {orders[0] = 0; orders[1] = 2; orders[2] = 1;}
				else if (modo3V == 3) {orders[0] = 0; orders[1] = 1; orders[2] = 2;}
				else if (modo3V == 4) {orders[0] = 2; orders[1] = 1; orders[2] = 0;}
			}		
			else if (numVars == 2)
			{
				if (modo2V == 0) {orders[0] = 0; orders[1] = 1;}
				else {orders[0] = 1; orders[1] = 0;}
			}
			else if (numVars == 1)
			{
				orders[0] = 0; 
			}
		
			List<V3i>  fdinvs_P  = new List<V3i>();
			List<V3i>  fdinvs_C  = new List<V3i>();
			List<VDupla>  ftrues_D  = new List<VDupla>();

			// The three lists start empty and are read afterwards as what the solver still lacked.
			bool solved = kdb.KDB_SolverAll(pgame, pgameAnswers, pgamePistasInic, gPistas, orders, dKDB_P_false_ori, dKDB_C_false_ori, eKDB_P_false, eKDB_C_false, fdinvs_P, fdinvs_C, ftrues_D, ModoEchoTest.none);

			if (solved == false)
			{
				if (fdinvs_P.Count > 0 || fdinvs_C.Count > 0 || ftrues_D.Count > 0)
				{	

					// make props
					List<InfPropTF>  propsfalta = new List<InfPropTF>();


					// Each entry is (variable, 0 for the P list or else C, index). The stored pair
					// is rebuilt as a false dupla with -1 in the unused slot, matching the element
					// layout above.
					for (int i=0; i<fdinvs_P.Count; i++)
					{
						int ivar = fdinvs_P[i].x;
						int inicfi = fdinvs_P[i].y;
						int iff = fdinvs_P[i].z;
						V2i irel = (inicfi == 0)? dKDB_P_false_ori[ivar].listV2i[iff] : dKDB_C_false_ori[ivar].listV2i[iff];


						Dupla icrDupla = (inicfi == 0)? new Dupla(new V2i(irel.i, -1), new V2i(irel.f, -1)) : new Dupla(new V2i(-1, irel.i), new V2i(-1, irel.f));


						propsfalta.Add(FillPropTF_Dupla(ivar, icrDupla, false));
					}

					// Uses the same layout, indexing the false element lists.
					for (int i=0; i<fdinvs_C.Count; i++)
					{
						int ivar = fdinvs_C[i].x;
						int inicfi = fdinvs_C[i].y;
						int idati = fdinvs_C[i].z;

						int ixxx = (inicfi == 0)? eKDB_P_false[ivar].listInts[idati] : eKDB_C_false[ivar].listInts[idati];
						
						V2i icrdati = (inicfi == 0)? new V2i(ixxx, -1) : new V2i(-1, ixxx);

						propsfalta.Add(FillPropTF_Elem(ivar, icrdati, false));
					}


					for (int i=0; i<ftrues_D.Count; i++)
					{
						int ivar = ftrues_D[i].qvar;
						V2i icrev_I = ftrues_D[i].di;
						V2i icrev_dt = ftrues_D[i].df;

						Dupla icrDupla = new Dupla(icrev_I, icrev_dt);  

						propsfalta.Add(FillPropTF_Dupla(ivar, icrDupla, true));
					}


					// The first 100 - factorPistas1x1 - factorPistas1x3 percent become deducible
					// clues, the next factorPistas1x3 percent three-prop clues, and the rest plain
					// one-prop clues. Rounding up favours earlier groups: 10 props with 20 and 30
					// give 5, 3 and 2; 3 props give ceil(1.5) = 2 and ceil(2.4) = 3, so 2, 1 and
					// 0.
					int iN_props_1x1 = 100 - clog.factorPistas1x1 - clog.factorPistas1x3; 	
					int iN_props_3x1_lim = iN_props_1x1 + clog.factorPistas1x3;

					int iN_props_r = 100;
					int iA_props = propsfalta.Count;

					int iA_props_1x1 = Mathf.CeilToInt(iA_props * iN_props_1x1 / 100f) ;
					int iA_props_3x1_lim = Mathf.CeilToInt(iA_props * iN_props_3x1_lim / 100f) ;
					int iA_props_r = Mathf.CeilToInt(iA_props * iN_props_r / 100f) ;


					if (iA_props_1x1 > iA_props) { iA_props_1x1 = iA_props;}
					if (iA_props_3x1_lim > iA_props) { iA_props_3x1_lim = iA_props;}
					if (iA_props_r > iA_props) { iA_props_r = iA_props;}


					int i_adics = 0;

					// pistas 1P
					for (int i=0; i< iA_props_1x1; i++)
					{
						int x2 = UnityEngine.Random.Range(0, lv0_eks.Count);

						// New clues go into lkpistas, the unshuffled base set, so the reshuffle
						// below mixes them in.
						CreatePistadeducible(lkpistas, lv0_eks[x2], propsfalta[i]);

						i_adics++;
					}


					// pistas 3P
					for (int i=iA_props_1x1; i < iA_props_3x1_lim; i++)
					{
						PreparePista3P(lkpistas, lv0_eks, propsfalta[i]);

						i_adics++;
					}


					for (int i=iA_props_3x1_lim; i < iA_props; i++)
					{
						AddPista_1P(lkpistas, propsfalta[i].esTrue, propsfalta[i].iprop);
						i_adics++;
					}

					// Counts differ only when the computed bounds are out of order.
					if (i_adics != iA_props)
					{
						Debug.Log("Nuevas Pistas kdb >> ERROR >> no se han añadido todas las pistas");
					}

					////////////////  MEZCLAR PISTAS CON LAS PISTAS DE BALL EN BRUTO

					int np_ini2 = lkpistas.Count;

					// Rebuilds gPistas from lkpistas, recomputes the shown count and re-appends
					// the lPistas_2parTrues tail, so InicPistas still sees the tail as separate.
					gPistas = new List<Pista>();
					for (int i=0; i< np_ini2; i++)
					{
						int irandom = UnityEngine.Random.Range(0, lkpistas.Count);

						gPistas.Add(lkpistas[irandom]);
						lkpistas.RemoveAt(irandom);
					}

					////
					////

					ipistasinip = gPistas.Count;
					nPistasprevias      = (ipistasinip < 5)? ipistasinip  :  (ipistasinip < 8)? UnityEngine.Random.Range(ipistasinip - 3, ipistasinip)  :  UnityEngine.Random.Range(ipistasinip - 5, ipistasinip) ;

				  	for (int i=0; i<lPistas_2parTrues.Count; i++)
					{
						gPistas.Add(lPistas_2parTrues[i]);
					}
						



					/////////////////////////////////////////



					if (ecoDebug)
					{
						// With ecoDebug, the enlarged set is solved again; on failure a
						// ModoEchoTest.max run follows and solved stays false. Without ecoDebug,
						// solved keeps false from the first run.
						string sahow = "  " + fdinvs_P.Count + " duplas falsas oris    ;  " + fdinvs_C.Count + " elems falsos oris    ;  " + ftrues_D.Count + " duplas true que faltan";
						string sanot = ">> No se ha encontrado solucion  >>> Necesita Pistas adicionales !!!!   >> " + sahow + "  >>>  añadidas las NUEVAS PISTAS  >>> ";

						fdinvs_P  = new List<V3i>();
						fdinvs_C  = new List<V3i>();
						ftrues_D  = new List<VDupla>();
						solved = kdb.KDB_SolverAll(pgame, pgameAnswers, pgamePistasInic, gPistas, orders, dKDB_P_false_ori, dKDB_C_false_ori, eKDB_P_false, eKDB_C_false, fdinvs_P, fdinvs_C, ftrues_D, ModoEchoTest.none);

						if (solved)
						{
							Debug.Log(sanot +  "  CONFIRMADA  SOLUCION OK con las nuevas pistas\n");		
						}
						else
						{
							Debug.LogError(sanot + "  !!!!  las nuevas pistas df,ef,dt  NO dieron solucion  !!!!  >> volvemos para debug ");

							solved = kdb.KDB_SolverAll(pgame, pgameAnswers, pgamePistasInic, gPistas, orders, dKDB_P_false_ori, dKDB_C_false_ori, eKDB_P_false, eKDB_C_false, fdinvs_P, fdinvs_C, ftrues_D, ModoEchoTest.max);
							solved = false;
						}
					}
				}
				else if (ecoDebug)
				{
					// With nothing reported missing, ecoDebug reruns verbosely and carries on with
					// the unsolved game; otherwise the build fails.
					Debug.LogError("\n!!!! NO SE HA ENCONTRADO LA SOLUCION  !!!!  >>  volvemos para debug ");

					fdinvs_P  = new List<V3i>();
					fdinvs_C  = new List<V3i>();
					ftrues_D  = new List<VDupla>();
					solved = kdb.KDB_SolverAll(pgame, pgameAnswers, pgamePistasInic, gPistas, orders, dKDB_P_false_ori, dKDB_C_false_ori, eKDB_P_false, eKDB_C_false, fdinvs_P, fdinvs_C, ftrues_D, ModoEchoTest.max);
				}
				else
				{
					return false;	
				}
			}


			// Returns before the difficulty is set and the controllers are initialised.
			if (debugOnOkNext && solved)
			{ 
				return true;
			}
		

			// This method sets debugSolved only inside the chkKDb block; without it, the final
			// check reads whatever value the field already holds.
			debugSolved = solved;
		}

		////////////////////////

		if (numVars == 3)
		{
			// Difficulty code is 10 + modo3V for three variables, modo2V for two, and -1
			// otherwise.
			pgame.dificultad = 10 + modo3V;
		}
		else if (numVars == 2)
		{
			pgame.dificultad = modo2V;
		}
		else
		{
			pgame.dificultad = -1;
		}



		// make game2

		gamePageCtrlr.InicGame(pgame, pgameAnswers, pgamePistasInic, esGameTest);
		// Passes the shown count, the size of the shuffled block and the size of the appended
		// tail.
		gamePistasCtrlr.InicPistas(gPistas.ToArray(), pgame.gamevars, nPistasprevias, ipistasinip, gPistas.Count - ipistasinip, 1f);

		// Runs after the controllers are set up, so a false return here still leaves the game
		// initialised.
		if (debugOnOkNext && debugSolved == false)
		{ 
			return false;
		}

		return true;
	}


	// cogiendo hacia arriba

	private InfPropTF FindInfProptf(List<InfPropTF> infpropstf, bool queseaTrue, InfPropTF evitaIx = null)
	{
		// Scans from a random start to the end, then from 0, and returns the first prop whose
		// esTrue matches and which is not evitaIx; 5 entries starting at 3 are checked as 3, 4, 0,
		// 1, 2. It returns null when none qualifies, including for an empty list.
		int n = infpropstf.Count;

		int iA = UnityEngine.Random.Range(0, n);

		for (int j=iA; j<n; j++)
		{
			if (infpropstf[j].esTrue == queseaTrue && infpropstf[j] != evitaIx) {return infpropstf[j];}
		}

		for (int j=0; j<iA; j++)
		{
			if (infpropstf[j].esTrue == queseaTrue  && infpropstf[j] != evitaIx) {return infpropstf[j];}
		}

		return null;
	}


	/// <summary>
	/// Wraps one missing prop in a three-prop clue, or falls back to a one-prop clue when a partner
	/// is null. A true prop gets a false partner plus, with even odds, a second distinct false one
	/// or a true one; two false partners give a true Un or No clue, otherwise a false Xor. A false
	/// prop takes two neighbouring entries from a random index, wrapping to 0, so a one-entry list
	/// pairs that entry with itself. Two trues give a false Y, two falses a false Xor, and a mix a
	/// true Xor.
	/// </summary>
	private void PreparePista3P(List<Pista> lPistas, List<InfPropTF> infpropstf, InfPropTF estaIproptf)
	{
		int n = infpropstf.Count;

		if (estaIproptf.esTrue)
		{
			InfPropTF xx1 = FindInfProptf(infpropstf, false);
			InfPropTF xx2 = (UnityEngine.Random.Range(0,10) < 5)? FindInfProptf(infpropstf, false, xx1) : FindInfProptf(infpropstf, true);

			if (xx1 == null || xx2 == null) 
			{  
				AddPista_1P(lPistas, estaIproptf.esTrue, estaIproptf.iprop);
				return;					
			}


			if (xx1.esTrue == false && xx2.esTrue == false)
			{
				TipoPista tp = (UnityEngine.Random.Range(0,4) < 2)? TipoPista.Un : TipoPista.No;
				AddPista_3P(lPistas, tp, true, estaIproptf.iprop, xx1.iprop, xx2.iprop);
			}
			else
			{
				AddPista_3P(lPistas, TipoPista.Xor, false, estaIproptf.iprop, xx1.iprop, xx2.iprop);
			}
		}
		else
		{					
			int irf1 = UnityEngine.Random.Range(0, infpropstf.Count);
			InfPropTF infPropTF1 = infpropstf[irf1]; irf1++; if (irf1 >= infpropstf.Count){irf1 = 0;}
			InfPropTF infPropTF2 = infpropstf[irf1];

			if (infPropTF1 == null || infPropTF2 == null) 
			{  
				AddPista_1P(lPistas, estaIproptf.esTrue, estaIproptf.iprop);
				return;					
			}


			if (infPropTF1.esTrue && infPropTF2.esTrue)
			{
				AddPista_3P(lPistas, TipoPista.Y, false, estaIproptf.iprop, infPropTF1.iprop, infPropTF2.iprop);
			}
			else if (infPropTF1.esTrue == false && infPropTF2.esTrue == false)
			{
				AddPista_3P(lPistas, TipoPista.Xor, false, estaIproptf.iprop, infPropTF1.iprop, infPropTF2.iprop);
			}
			else 
			{
				AddPista_3P(lPistas, TipoPista.Xor, true, estaIproptf.iprop, infPropTF1.iprop, infPropTF2.iprop);
			}
		}
	}
}
