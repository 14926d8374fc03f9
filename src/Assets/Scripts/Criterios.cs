/*
 * Turns one stored set of settings into randomized selector objects for puzzles with one, two or
 * three variables. CriterioMst holds one CriterioXVar per variable count, three percentage weights
 * and six CriterioIVar per-variable override blocks: civ0 is read by ToCriterio1v, civ1 and civ2
 * by ToCriterio2v, and civ3 to civ5 by ToCriterio3v. Each To method first fixes a digit count, a
 * simple/doble type per variable and a dt range, either from the forced ranges in its CriterioXVar
 * or from a fixed lookup table. It then derives props or l ranges and step counts from those,
 * copies the remaining flags, and lets a locked override block replace the shared values. Because
 * UnityEngine.Random is drawn throughout, two calls on unchanged settings can return different
 * results.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable lets Unity store and show the public fields of this settings holder; the methods
/// below only read them and build new result objects.
/// </summary>
[System.Serializable]
public class CriterioMst
{
	public string id;
	/// <summary>
	/// Source settings for ToCriterio1v; criterio2v and criterio3v feed ToCriterio2v and
	/// ToCriterio3v in the same way.
	/// </summary>
	public CriterioXVar criterio1v;
	public CriterioXVar criterio2v;
	public CriterioXVar criterio3v;
	/// <summary>
	/// The defaults set in the constructor are 33, 33 and 34, which add up to 100.
	/// </summary>
	public int probCrit1v; // %
	public int probCrit2v; // %
	public int probCrit3v; // %
	/// <summary>
	/// civ0 is read only by ToCriterio1v, civ1 and civ2 only by ToCriterio2v, and civ3, civ4 and
	/// civ5 only by ToCriterio3v.
	/// </summary>
	public CriterioIVar civ0;    
	public CriterioIVar civ1;    
	public CriterioIVar civ2;    
	public CriterioIVar civ3;    
	public CriterioIVar civ4;    
	public CriterioIVar civ5;    
	/// <summary>
	/// Each CriterioXVar is built with its own variable count (1, 2 or 3), and every override block
	/// starts from its default constructor.
	/// </summary>
	public CriterioMst()
	{
		criterio1v = new CriterioXVar(1);
		criterio2v = new CriterioXVar(2);
		criterio3v = new CriterioXVar(3);
        probCrit1v = 33;
        probCrit2v = 33;
        probCrit3v = 34;
        civ0 = new CriterioIVar();
        civ1 = new CriterioIVar();
        civ2 = new CriterioIVar();
        civ3 = new CriterioIVar();
        civ4 = new CriterioIVar();
        civ5 = new CriterioIVar();
	}
        /// <summary>
        /// Builds the copy by calling Clone on each CriterioXVar and CriterioIVar rather than
        /// sharing the same instances, so edits to the copy's sub-objects leave this instance
        /// alone; the three percentage ints are plain value copies.
        /// </summary>
        public CriterioMst Clone()
        {
            return new CriterioMst
            {
                criterio1v = this.criterio1v.Clone(),
                criterio2v = this.criterio2v.Clone(),
                criterio3v = this.criterio3v.Clone(),
                probCrit1v = this.probCrit1v,
                probCrit2v = this.probCrit2v,
                probCrit3v = this.probCrit3v,
                civ0 = this.civ0.Clone(),
                civ1 = this.civ1.Clone(),
                civ2 = this.civ2.Clone(),
                civ3 = this.civ3.Clone(),
                civ4 = this.civ4.Clone(),
                civ5 = this.civ5.Clone()
            };
        }
    /// <summary>
    /// Builds the single-variable selectors. One of two branches sets digitsMin/digitsMax,
    /// filtroVar, the dtom range and dtMin/dtMax. If forzeDVD is set, these come straight from
    /// criterio1v with a random draw for the type; otherwise they come from a lookup table keyed by
    /// fdf_DTmin. The shared tail then derives lMIn/lMax and pasosMin/pasosMax from dtMin/dtMax and
    /// copies the remaining fields. Locked civ0 increments win over criterio1v's.
    /// </summary>
    public CriterioSelectors ToCriterio1v()
{
    CriterioSelectors selectors = new CriterioSelectors();
    CriterioXVar s = this.criterio1v; // CriterioXVar
    SeleccVar c = SeleccVar.simple;
    SeleccVar db = SeleccVar.simple;

    // Forced branch: the digit range is passed through unchanged, and only the simple/doble choice
    // and the dtom range involve randomness.
    if (s.forzeDVD)
    {
        selectors.digitsMin = s.digitsMin; 
        selectors.digitsMax = s.digitsMax;

        // Settings can arrive with min above max, so the two are swapped before drawing;
        // Random.Range needs min not above max to give a value inside the range.
        int tmp1 = s.varSDmin;
        int tmp2 = s.varSDmax;
        if (tmp1 > tmp2) // por si acaso me la han liao los de la interfaz de usuario
        {
            int tmp = tmp1;
            tmp1 = tmp2;
            tmp2 = tmp;
        }
        // Random.Range on ints excludes its upper bound, so the +1 makes varSDmax itself
        // reachable; with varSDmin 0 and varSDmax 1 the draw is 0 or 1.
        int rndVarsSD = UnityEngine.Random.Range(tmp1, tmp2 + 1);
        // Only a draw of exactly 0 gives simple; any other value, including negative ones from bad
        // settings, gives doble.
        if (rndVarsSD == 0)
        {
            selectors.filtroVar = SeleccVar.simple;
        }
        else
        {
            selectors.filtroVar = SeleccVar.doble;
        }

        selectors.dtomPctgMin = s.dtomMin;
        selectors.dtomPctgMax = s.dtomMax;
        // A negative or above-100 minimum, such as -1, is replaced by a random 0..99, so the later
        // max draw has a valid lower bound.
        if (selectors.dtomPctgMin < 0 || selectors.dtomPctgMin > 100) // -1...
        {
            selectors.dtomPctgMin = UnityEngine.Random.Range(0, 100);
        }
        // After this check the pair always satisfies 0 <= min <= max <= 100, because the max is
        // redrawn from min to 100 inclusive whenever it is out of range or below min.
        if (selectors.dtomPctgMax < 0 || selectors.dtomPctgMax > 100 || selectors.dtomPctgMax < selectors.dtomPctgMin) // -1...
        {
            selectors.dtomPctgMax = UnityEngine.Random.Range(selectors.dtomPctgMin, 101);
        }
        // In the forced branch dtMin/dtMax are copied without any range check, and they feed the
        // lMIn/lMax arithmetic in the shared tail.
        selectors.dtMin = s.dtMin;
        selectors.dtMax = s.dtMax;
    }
    else
    {
        // Lookup table of twelve rows, three per digit count from 3 to 6. Each row gives an
        // imin..imax window matched against fdf_DTmin, a digit count idgts, a tipovar (0 simple,
        // otherwise doble) and a dtom range. Rows are searched in array order, so their order
        // decides which one wins when windows overlap.
        fTtoTrues[] pf = new fTtoTrues[12];
        pf[0] = new fTtoTrues(2, 2, 3, 0, 0, 0);
        pf[1] = new fTtoTrues(2, 3, 3, 1, 0, 50);
        pf[2] = new fTtoTrues(3, 4, 3, 1, 50, 100);
        pf[3] = new fTtoTrues(3, 3, 4, 0, 0, 0);
        pf[4] = new fTtoTrues(3, 4, 4, 1, 0, 50);
        pf[5] = new fTtoTrues(4, 6, 4, 1, 50, 100);
        pf[6] = new fTtoTrues(4, 4, 5, 0, 0, 0);
        pf[7] = new fTtoTrues(4, 6, 5, 1, 0, 50);
        pf[8] = new fTtoTrues(6, 8, 5, 1, 50, 100);
        pf[9] = new fTtoTrues(5, 5, 6, 0, 0, 0);
        pf[10] = new fTtoTrues(5, 7, 6, 1, 0, 50);
        pf[11] = new fTtoTrues(7, 10, 6, 1, 50, 100);

        // Maps the 0..100 percentage onto 2..10. For example, fdf_DTmin 50 gives 2 + floor(8 *
        // 0.5) = 6, and 100 gives 10. Values outside 0..100 are caught by the clamps that follow.
        int fdf_DTmin = 2 + Mathf.FloorToInt(8f * s.fdf_DTmin / 100f);
        int fdf_DTmax = 2 + Mathf.FloorToInt(8f * s.fdf_DTmax / 100f);
        if(fdf_DTmin < 2) fdf_DTmin = 2;
        if(fdf_DTmin > 10) fdf_DTmin = 10;
        if(fdf_DTmax < 2) fdf_DTmax = 2;
        if(fdf_DTmax > 10) fdf_DTmax = 10;
        // Swapping keeps the pair ordered, but only fdf_DTmin takes part in the row matching
        // below.
        if(fdf_DTmin > fdf_DTmax)
        {
            int tmp = fdf_DTmax;
            fdf_DTmax = fdf_DTmin;
            fdf_DTmin = tmp;
        }
        // First pass: a row qualifies only if fdf_DTmin lies inside its imin..imax window and its
        // digit count lies inside criterio1v's digitsMin..digitsMax.
        List<int> cand = new List<int>();
        for (int i = 0; i < 12; i++)
        {
            if (fdf_DTmin <= pf[i].imax && fdf_DTmin >= pf[i].imin && pf[i].idgts >= s.digitsMin && pf[i].idgts <= s.digitsMax)
            {
                cand.Add(i);
            }
        }
        // Second pass: runs only when the first found nothing, and drops the digit condition so
        // the window alone decides.
        if (cand.Count == 0)
        { // No hay coincidencia en el rango de dígitos: se busca sin él.
            for (int i = 0; i < 12; i++)
            {
                if (fdf_DTmin <= pf[i].imax && fdf_DTmin >= pf[i].imin)
                {
                    cand.Add(i);
                }
            }
        }
        // Takes the first qualifying row in table order, so earlier rows win ties between
        // overlapping windows.
        fTtoTrues item = cand.Count > 0 ? pf[cand[0]] : pf[0]; // si por lo que sea no se ha encontrado
        int d = item.idgts;
        selectors.digitsMin = d;
        selectors.digitsMax = d;
        // tipovar 0 means simple; any other value, which is 1 in every row of this table, means
        // doble.
        if (item.tipovar == 0)
        {
            selectors.filtroVar = SeleccVar.simple;
        }
        else
        {
            selectors.filtroVar = SeleccVar.doble;
        }

        // The row's dtom bounds go through the same validation as forced values; every row here
        // already lies inside 0..100, so neither redraw fires for table values.
        selectors.dtomPctgMin = item.idtommin;
        selectors.dtomPctgMax = item.idtommax;
        if (selectors.dtomPctgMin < 0 || selectors.dtomPctgMin > 100) // -1...
        {
            selectors.dtomPctgMin = UnityEngine.Random.Range(0, 100);
        }
        if (selectors.dtomPctgMax < 0 || selectors.dtomPctgMax > 100 || selectors.dtomPctgMax < selectors.dtomPctgMin) // -1...
        {
            selectors.dtomPctgMax = UnityEngine.Random.Range(selectors.dtomPctgMin, 101);
        }
        float pctgMin = selectors.dtomPctgMin/100f;
        float pctgMax = selectors.dtomPctgMax/100f;
        // mayorMin is the digit count minus one. A simple variable gets mayorMin for both dtMin
        // and dtMax; a doble one adds floor(mayorMin * pct). With d = 4 and dtom 50..100: mayorMin
        // 3, dtMin = 3 + floor(1.5) = 4, dtMax = 3 + floor(3) = 6.
        int mayorMin = d-1;
        int ser = mayorMin + Mathf.FloorToInt((mayorMin * 1.0f * pctgMin));
        int dtmin = (selectors.filtroVar == SeleccVar.simple) ? mayorMin : ser;
        ser = mayorMin + Mathf.FloorToInt(mayorMin * 1.0f * pctgMax);
        int dtmax = (selectors.filtroVar == SeleccVar.simple) ? mayorMin : ser;
        selectors.dtMin = dtmin;
        selectors.dtMax = dtmax;
    }
    // Shared tail: the dFL bounds are validated the same way as dtom, so afterwards 0 <=
    // minDfLogMin <= maxDfLogMax <= 100.
    selectors.minDfLogMin = s.dFLmin;
    selectors.maxDfLogMax = s.dFLmax;
    if (selectors.minDfLogMin < 0 || selectors.minDfLogMin > 100) // -1...
    {
        selectors.minDfLogMin = UnityEngine.Random.Range(0, 100);
    }
    if (selectors.maxDfLogMax < 0 || selectors.maxDfLogMax > 100 || selectors.maxDfLogMax < selectors.minDfLogMin) // -1...
    {
        selectors.maxDfLogMax = UnityEngine.Random.Range(selectors.minDfLogMin, 101);
    }
    // l bounds scale the dt bounds up by the dFL percentages and round down. With dtMin 4 and
    // minDfLogMin 50, lMIn = floor(4 * 1.5) = 6. lMax is then capped at 12, but lMIn gets no
    // matching cap.
    selectors.lMIn = Mathf.FloorToInt(selectors.dtMin * (1 + selectors.minDfLogMin/100f));
    selectors.lMax = Mathf.FloorToInt(selectors.dtMax * (1 + selectors.maxDfLogMax/100f));
    if(selectors.lMax > 12) selectors.lMax = 12;
    selectors.propsAdicMin = s.propsAdicMin;
    selectors.propsExtraMin = s.propsExtraMin ;
    selectors.filtrarXadic = s.filtrarXadic;
    selectors.nPropsMin = s.propsMin;
    selectors.nPropsMax = s.propsMax;
    selectors.factorTF = s.factorTF;
    
    selectors.factorPL = s.factorPasos;
    // Steps come from dividing l by factorPL as a fraction. With lMIn 6 and factorPL 150, pasosMin
    // = floor(6 / 1.5) = 4. pasosMin is only raised to at least 1 and pasosMax is only lowered to
    // at most 8, so nothing here forces pasosMin <= pasosMax.
    selectors.pasosMin = Mathf.FloorToInt(selectors.lMIn / (selectors.factorPL / 100f));
    if(selectors.pasosMin < 1)
        selectors.pasosMin = 1;
    selectors.pasosMax = Mathf.FloorToInt(selectors.lMax / (selectors.factorPL / 100f));
    if(selectors.pasosMax > 8)
        selectors.pasosMax = 8;

    selectors.dtomxNoDD = s.dtomxNoDD;
    selectors.dtomxDD = s.dtomxDD;
    selectors.allowAddEf = s.allowAddEf;
    selectors.allowElimDf = s.allowElimDf;
    selectors.deF = s.varDef;
    selectors.dtpc = s.varDtpc;
    // With varNonDF set, c_dfMax becomes 0 and c_eFmin becomes "*"; without it, the method leaves
    // both fields untouched here.
    if(s.varNonDF)
    {
        selectors.c_dfMax = 0;
        selectors.c_eFmin = "*";
    }
    selectors.incrEPmin = s.incrEPmin;
    selectors.incrEPmax = s.incrEPmax;
    selectors.incrECmin = s.incrECmin;
    selectors.incrECmax = s.incrECmax;
    // When civ0 is locked, its four increment bounds replace the ones just taken from criterio1v;
    // the other civ0 fields further down are copied whether or not it is locked.
    if(civ0.bloqueda)
    {
        selectors.incrEPmin = civ0.incrEPmin;
        selectors.incrEPmax = civ0.incrEPmax;
        selectors.incrECmin = civ0.incrECmin;
        selectors.incrECmax = civ0.incrECmax;
    }
    selectors.modorepo = s.modorepo;
    selectors.repotagS = s.tagS;
    selectors.repotagD = s.tagD;
    selectors.repoid = s.repoid1; // solo uno

    selectors.factorSinPi = s.factorSinPi;
    selectors.factorPistas1x1 = s.factorPistas1x1;
    selectors.factorPistas1x3 = s.factorPistas1x3;
    selectors.factorPistas1x2 = s.factorPistas1x2;
    selectors.allowPistas1x1Trues = s.allowPistas1x1Trues;
    selectors.allowPistas1x31T2F = s.allowPistas1x31T2F;
    selectors.factorStart2Props = s.factorStart2Props;
    selectors.allowStartTrues = s.allowStartTrues;

    selectors.factorNumPistasEfs = s.factorNumPistasEfs;
    selectors.factorEfToDFL = s.factorEfToDFL;
    selectors.factorLinfoDoble = s.factorLinfoDoble;

    // These per-variable limits come only from civ0, never from criterio1v.
    selectors.enIds = civ0.enIds;
    selectors.noIds = civ0.noIds;
    selectors.varP_elemsMax = civ0.varP_elemsMax;
    selectors.varC_elemsMax = civ0.varC_elemsMax;
    selectors.p_elemsMin = civ0.p_elemsMin;
    selectors.p_elemsMax = civ0.p_elemsMax;
    selectors.p_dtMin = civ0.p_dtMin;
    selectors.p_dtMax = civ0.p_dtMax;
    selectors.p_dFLogMax = civ0.p_dFLogMax;
    selectors.c_elemsMin = civ0.c_elemsMin;
    selectors.c_elemsMax = civ0.c_elemsMax;
    selectors.c_dtMin = civ0.c_dtMin;
    selectors.c_dtMax = civ0.c_dtMax;
    selectors.c_dFLogMax = civ0.c_dFLogMax;

    return selectors;
}
    /// <summary>
    /// Builds the two-variable settings. As in ToCriterio1v, a forced branch or a lookup table
    /// fixes one digit count for both variables, a varsSD code that sets each variable's
    /// simple/doble type, and a summed dt range. The shared part then derives props and step counts
    /// and splits props and additional/extra minimums between cvar1 and cvar2 by type. It also
    /// picks the principal variable and applies civ1/civ2 overrides, where a locked block takes
    /// precedence.
    /// </summary>
    public Criterio2Vars ToCriterio2v()
	{
		CriterioXVar v = criterio2v;
		Criterio2Vars cr2v = new Criterio2Vars();
		cr2v.asignOn = AsignVar2.auto;
		SeleccVar val1 = SeleccVar.simple;
		SeleccVar val2 = SeleccVar.simple;
		if(v.forzeDVD)
		{
			// One digit count is drawn inclusively from digitsMin..digitsMax and used for the
			// whole result and both sub-variables, so they always share it.
			int rndDigs = UnityEngine.Random.Range(v.digitsMin, v.digitsMax + 1);
			cr2v.digitsMin = rndDigs;
			cr2v.digitsMax = rndDigs;
			cr2v.cvar1.digitsMin = rndDigs;
			cr2v.cvar1.digitsMax = rndDigs;
			cr2v.cvar2.digitsMin = rndDigs;
			cr2v.cvar2.digitsMax = rndDigs;
            
            val1 = SeleccVar.simple;
            val2 = SeleccVar.simple;
			int tmp1 = v.varSDmin;
			int tmp2 = v.varSDmax;
			if (tmp1 > tmp2) // por si acaso me la han liao los de la interfaz de usuario
			{
				int tmp = tmp1;
				tmp1 = tmp2;
				tmp2 = tmp;
			}
			// Draw-to-code mapping: 0 gives varsSD 2; 1 gives 3 or 4 with equal chance; any other
			// value gives 5. The codes below then set the types: 2 makes both simple, 3 makes
			// cvar1 simple and cvar2 doble, 4 is the reverse, and 5 makes both doble.
			int rndVarsSD = UnityEngine.Random.Range(tmp1, tmp2 + 1);
            if (rndVarsSD == 0)
            {
                cr2v.varsSD = 2;
            }
            else if (rndVarsSD == 1)
            {
                int rndRndVarsSD = UnityEngine.Random.Range(0,100)<50?3:4;
                cr2v.varsSD = rndRndVarsSD;
            }
            else
            {
                cr2v.varsSD = 5;
            }

            if (cr2v.varsSD == 1)
            {
                val1 = (SeleccVar)(UnityEngine.Random.Range(0, 10) < 5 ? 1 : 2);
                val2 = (SeleccVar)(UnityEngine.Random.Range(0, 10) < 5 ? 1 : 2);
            }
            else if (cr2v.varsSD == 2)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.simple;
            }
            else if (cr2v.varsSD == 3)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.doble;
            }
            else if (cr2v.varsSD == 4)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.simple;
            }
            else if (cr2v.varsSD == 5)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.doble;
            }

            cr2v.cvar1.filtroVar = val1;
			cr2v.cvar2.filtroVar = val2;
			cr2v.dtomMin = v.dtomMin;
            cr2v.dtomMax = v.dtomMax;
            if (cr2v.dtomMin < 0 || cr2v.dtomMin > 100) // -1...
            {
                cr2v.dtomMin = UnityEngine.Random.Range(0, 100);
            }
            if (cr2v.dtomMax < 0 || cr2v.dtomMax > 100 || cr2v.dtomMax < cr2v.dtomMin) // -1...
            {
                cr2v.dtomMax = UnityEngine.Random.Range(cr2v.dtomMin, 101);
            }
			// dt bounds add one term per variable, each worked out as in ToCriterio1v. With 4
			// digits, dtom 0..50 and varsSD 3: mayorMin 3, dtMin = 3 + 3 = 6, and the max doble
			// term is 3 + floor(1.5) = 4, so dtMax = 3 + 4 = 7.
			float pctgMin = cr2v.dtomMin/100f;
			float pctgMax = cr2v.dtomMax/100f;
			int mayorMin = rndDigs-1;
			int ser = mayorMin + Mathf.FloorToInt((mayorMin * 1.0f * pctgMin));
			int dtmin = ((val1 == SeleccVar.simple) ? mayorMin : ser) + ((val2 == SeleccVar.simple) ? mayorMin : ser);
			ser = mayorMin + Mathf.FloorToInt(mayorMin * 1.0f * pctgMax);
			int dtmax = ((val1 == SeleccVar.simple) ? mayorMin : ser) + ((val2 == SeleccVar.simple) ? mayorMin : ser);
			cr2v.dtMin = dtmin;
			cr2v.dtMax = dtmax;
		}
		else
		{
			// Two-variable table of twelve rows, three per digit count from 3 to 6. Its windows
			// cover 4..20, and tipovar runs 0..2, where 2 stands for both variables doble.
			fTtoTrues[] pf = new fTtoTrues[12];
			pf[0] = new fTtoTrues(4, 4, 3, 0, 0, 0);
			pf[1] = new fTtoTrues(4, 6, 3, 1, 0, 50);
			pf[2] = new fTtoTrues(6, 8, 3, 2, 50, 100);
			pf[3] = new fTtoTrues(6, 6, 4, 0, 0, 0);
			pf[4] = new fTtoTrues(6, 9, 4, 1, 0, 50);
			pf[5] = new fTtoTrues(9, 12, 4, 2, 50, 100);
			pf[6] = new fTtoTrues(8, 8, 5, 0, 0, 0);
			pf[7] = new fTtoTrues(8, 12, 5, 1, 0, 50);
			pf[8] = new fTtoTrues(12, 16, 5, 2, 50, 100);
			pf[9] = new fTtoTrues(10, 10, 6, 0, 0, 0);
			pf[10] = new fTtoTrues(10, 15, 6, 1, 0, 50);
			pf[11] = new fTtoTrues(15, 20, 6, 2, 50, 100);

			// Maps the percentage onto 4..20. For example, 50 gives 4 + floor(16 * 0.5) = 12; the
			// clamps after it cover inputs outside 0..100.
			int fdf_DTmin = 4 + Mathf.FloorToInt(16f * v.fdf_DTmin / 100f);
			int fdf_DTmax = 4 + Mathf.FloorToInt(16f * v.fdf_DTmax / 100f);
			if(fdf_DTmin < 4) fdf_DTmin = 4;
			if(fdf_DTmin > 20) fdf_DTmin = 20;
			if(fdf_DTmax < 4) fdf_DTmax = 4;
			if(fdf_DTmax > 20) fdf_DTmax = 20;
			if(fdf_DTmin > fdf_DTmax)
			{
				int tmp = fdf_DTmax;
				fdf_DTmax = fdf_DTmin;
				fdf_DTmin = tmp;
			}
			List<int> cand = new List<int>();
			for (int i = 0; i < 12; i++)
			{
				// Same two-pass search as in ToCriterio1v: window and digit range first, then the
				// window alone.
				if (fdf_DTmin <= pf[i].imax && fdf_DTmin >= pf[i].imin && pf[i].idgts >= v.digitsMin && pf[i].idgts <= v.digitsMax)
				{
					cand.Add(i);
				}
			}
			if (cand.Count == 0)
			{ // No hay coincidencia en el rango de dígitos: se busca sin él.
				for (int i = 0; i < 12; i++)
				{
					if (fdf_DTmin <= pf[i].imax && fdf_DTmin >= pf[i].imin)
					{
						cand.Add(i);
					}
				}
			}
			fTtoTrues item = cand.Count > 0 ? pf[cand[0]] : pf[0]; // si por lo que sea no se ha encontrado
			int d = item.idgts;
            cr2v.digitsMin = d;
            cr2v.digitsMax = d;
			cr2v.cvar1.digitsMin = d;
			cr2v.cvar1.digitsMax = d;
			cr2v.cvar2.digitsMin = d;
			cr2v.cvar2.digitsMax = d;

			val1 = SeleccVar.simple;
			val2 = SeleccVar.simple;
			// tipovar 0 gives varsSD 2, tipovar 1 gives 3 or 4 at random, and any other tipovar
			// gives 5; the same code table as the forced branch then sets val1 and val2.
			if (item.tipovar == 0)
			{
				cr2v.varsSD = 2;
			}
			else if (item.tipovar == 1)
			{
				int rndRndVarsSD = UnityEngine.Random.Range(0,100)<50?3:4;
				cr2v.varsSD = rndRndVarsSD;
			}
			else
			{
				cr2v.varsSD = 5;
			}

            if (cr2v.varsSD == 1)
            {
                val1 = (SeleccVar)(UnityEngine.Random.Range(0, 10) < 5 ? 1 : 2);
                val2 = (SeleccVar)(UnityEngine.Random.Range(0, 10) < 5 ? 1 : 2);
            }
            else if (cr2v.varsSD == 2)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.simple;
            }
            else if (cr2v.varsSD == 3)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.doble;
            }
            else if (cr2v.varsSD == 4)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.simple;
            }
            else if (cr2v.varsSD == 5)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.doble;
            }

            cr2v.cvar1.filtroVar = val1;
			cr2v.cvar2.filtroVar = val2;
			// Table dtom bounds are already inside 0..100, so the validation below leaves them
			// unchanged.
			cr2v.dtomMin = item.idtommin;
			cr2v.dtomMax = item.idtommax;
			if (cr2v.dtomMin < 0 || cr2v.dtomMin > 100) // -1...
			{
				cr2v.dtomMin = UnityEngine.Random.Range(0, 100);
			}
			if (cr2v.dtomMax < 0 || cr2v.dtomMax > 100 || cr2v.dtomMax < cr2v.dtomMin) // -1...
			{
				cr2v.dtomMax = UnityEngine.Random.Range(cr2v.dtomMin, 101);
			}
			float pctgMin = cr2v.dtomMin/100f;
			float pctgMax = cr2v.dtomMax/100f;
			int mayorMin = d-1;
			int ser = mayorMin + Mathf.FloorToInt((mayorMin * 1.0f * pctgMin));
			int dtmin = ((val1 == SeleccVar.simple) ? mayorMin : ser) + ((val2 == SeleccVar.simple) ? mayorMin : ser);
			ser = mayorMin + Mathf.FloorToInt(mayorMin * 1.0f * pctgMax);
			int dtmax = ((val1 == SeleccVar.simple) ? mayorMin : ser) + ((val2 == SeleccVar.simple) ? mayorMin : ser);
			cr2v.dtMin = dtmin;
			cr2v.dtMax = dtmax;
		}

        // Shared part: factorFl bounds are validated like dtom and scale dtMin/dtMax into props
        // bounds, rounding down. For example, dtMin 6 with factorFlMin 50 gives propsMin 9.
        // propsMax is capped at 40.
        cr2v.factorFlMin = v.dFLmin;
        cr2v.factorFlMax = v.dFLmax;
        if (cr2v.factorFlMin < 0 || cr2v.factorFlMin > 100) // -1...
        {
            cr2v.factorFlMin = UnityEngine.Random.Range(0, 100);
        }
        if (cr2v.factorFlMax < 0 || cr2v.factorFlMax > 100 || cr2v.factorFlMax < cr2v.factorFlMin) // -1...
        {
            cr2v.factorFlMax = UnityEngine.Random.Range(cr2v.factorFlMin, 101);
        }
        cr2v.propsMin = Mathf.FloorToInt(cr2v.dtMin * (1 + cr2v.factorFlMin/100f));
        cr2v.propsMax = Mathf.FloorToInt(cr2v.dtMax * (1 + cr2v.factorFlMax/100f));
        if(cr2v.propsMax > 40) cr2v.propsMax = 40;
        cr2v.propsAdicMin = v.propsAdicMin;
        cr2v.propsExtraMin = v.propsExtraMin ;
        cr2v.propsXXextra = v.propsXXextra;
        cr2v.factorPasosProps = v.factorPasos;
        // Steps are props divided by factorPasos as a fraction, rounded down, with pasosMin raised
        // to at least 3 and pasosMax lowered to at most 12. These bounds are wider than the
        // single-variable 1..8.
        cr2v.pasosMin = Mathf.FloorToInt(cr2v.propsMin / (cr2v.factorPasosProps / 100f));
        if(cr2v.pasosMin < 3)
            cr2v.pasosMin = 3;
        cr2v.pasosMax = Mathf.FloorToInt(cr2v.propsMax / (cr2v.factorPasosProps / 100f));
        if(cr2v.pasosMax > 12)
            cr2v.pasosMax = 12;
            
        // When both variables share a type, cvar1 gets the rounded-up half and cvar2 the
        // remainder, so the two always add back to the total. For example, propsMin 7 splits into
        // 4 and 3.
        if(val1==SeleccVar.simple && val2==SeleccVar.simple || val1==SeleccVar.doble && val2==SeleccVar.doble)
        {
        	cr2v.cvar1.lMIn = Mathf.CeilToInt(cr2v.propsMin / 2.0f);
            cr2v.cvar1.lMax = Mathf.CeilToInt(cr2v.propsMax / 2.0f);
        	cr2v.cvar2.lMIn = cr2v.propsMin - cr2v.cvar1.lMIn;
        	cr2v.cvar2.lMax = cr2v.propsMax - cr2v.cvar1.lMax;
        }
        else // asimetricas
		{
			float fact3 = cr2v.propsMin / 3f;
			int int3c = Mathf.CeilToInt(fact3);
			fact3 = cr2v.propsMax / 3f;
			int int3d = Mathf.CeilToInt(fact3);
			if (val1 == SeleccVar.simple)
			{
				cr2v.cvar1.lMIn = int3c;
				cr2v.cvar1.lMax = int3d;
				cr2v.cvar2.lMIn = cr2v.propsMin - cr2v.cvar1.lMIn;
				cr2v.cvar2.lMax = cr2v.propsMax - cr2v.cvar1.lMax;
			}
			else
			{
				cr2v.cvar1.lMIn = int3c * 2;
				cr2v.cvar1.lMax = int3d * 2;
				cr2v.cvar2.lMIn = cr2v.propsMin - cr2v.cvar1.lMIn;
				cr2v.cvar2.lMax = cr2v.propsMax - cr2v.cvar1.lMax;
			}
        }
        // The additional and extra minimums split the same way, but rounding down goes to cvar1.
        // For example, propsAdicMin 5 splits into 2 and 3, and cvar2 takes the remainder, so the
        // parts add back to the total.
        if(val1==SeleccVar.simple && val2==SeleccVar.simple || val1==SeleccVar.doble && val2==SeleccVar.doble)
        {
        	cr2v.cvar1.propsAdicMin = Mathf.FloorToInt(cr2v.propsAdicMin / 2.0f);
        	cr2v.cvar1.propsExtraMin = Mathf.FloorToInt(cr2v.propsExtraMin / 2.0f);
        	cr2v.cvar2.propsAdicMin = cr2v.propsAdicMin - cr2v.cvar1.propsAdicMin;
        	cr2v.cvar2.propsExtraMin = cr2v.propsExtraMin - cr2v.cvar1.propsExtraMin;
        }
        else
        {
			// Mixed types: one rounded-down third per share. cvar1 gets one share when simple and
			// two when doble, and cvar2 gets the rest. For propsAdicMin 7 with cvar1 doble: share
			// 2, cvar1 4, cvar2 3.
			float fact31 = cr2v.propsAdicMin / 3f;
			float fact32 = cr2v.propsExtraMin / 3f;
			int int31c = Mathf.FloorToInt(fact31);
			int int32c = Mathf.FloorToInt(fact32);
			if (val1 == SeleccVar.simple)
			{
				cr2v.cvar1.propsAdicMin = int31c;
				cr2v.cvar1.propsExtraMin = int32c;
				cr2v.cvar2.propsAdicMin = cr2v.propsAdicMin - int31c;
				cr2v.cvar2.propsExtraMin = cr2v.propsExtraMin - int32c;
			}
			else
			{
				cr2v.cvar1.propsAdicMin = int31c * 2;
				cr2v.cvar1.propsExtraMin = int32c * 2;
				cr2v.cvar2.propsAdicMin = cr2v.propsAdicMin - int31c * 2;
				cr2v.cvar2.propsExtraMin = cr2v.propsExtraMin - int32c * 2;
			}
        }
        cr2v.dtomxNoDD = v.dtomxNoDD;
        cr2v.dtomxDD = v.dtomxDD;
        cr2v.allowAddEf = v.allowAddEf;
        cr2v.allowElimDf = v.allowElimDf;
        cr2v.cvar1.dtomxDD = v.dtomxDD;
        cr2v.cvar1.dtomxNoDD = v.dtomxNoDD;
        cr2v.cvar1.allowAddEf = v.allowAddEf;
        cr2v.cvar1.allowElimDf = v.allowElimDf;
        cr2v.cvar2.dtomxDD = v.dtomxDD;
        cr2v.cvar2.dtomxNoDD = v.dtomxNoDD;
        cr2v.cvar2.allowAddEf = v.allowAddEf;
        cr2v.cvar2.allowElimDf = v.allowElimDf;

        // A varsPS of 0 or 1 is kept. Any other value becomes -1, and the principal variable
        // varPPal is then drawn as 0 or 1 (the upper bound 2 is excluded).
        cr2v.varsPS = v.varsPS;
        if(cr2v.varsPS<0 || cr2v.varsPS>1)
        {
            cr2v.varsPS = -1;
            cr2v.varPPal = UnityEngine.Random.Range(0,2);
        }
        // Keeps varPPal within 0..1 so exactly one of the two blocks below can match.
        if(cr2v.varPPal<0) cr2v.varPPal = 0;
        if(cr2v.varPPal>1) cr2v.varPPal = 1;

        cr2v.varRobusta = v.varRobusta;
        cr2v.varDef = v.varDef;
        cr2v.varDtpc = v.varDtpc;
        cr2v.varNonDF = v.varNonDF;


        // Each sub-variable starts from its own override block's deF, dtpc and c_ limits, whether
        // or not that block is locked.
        cr2v.cvar1.deF = civ1.deF;
        cr2v.cvar1.dtpc = civ1.dtpc;
        cr2v.cvar1.c_dfMax = civ1.c_dfMax;
        cr2v.cvar1.c_eFmin = civ1.c_eFmin;
        cr2v.cvar2.deF = civ2.deF;
        cr2v.cvar2.dtpc = civ2.dtpc;
        cr2v.cvar2.c_dfMax = civ2.c_dfMax;
        cr2v.cvar2.c_eFmin = civ2.c_eFmin;

        // The principal variable takes the shared varDef/varDtpc only if its override block is
        // unlocked and varRobusta is 1 or 2. With varNonDF it also gets c_dfMax 0 and c_eFmin "*".
        // The other variable keeps its override values.
        if(cr2v.varPPal==0 && !civ1.bloqueda)
        {   
            if(cr2v.varRobusta == 1 || cr2v.varRobusta == 2)
            {
                cr2v.cvar1.deF = cr2v.varDef;
                cr2v.cvar1.dtpc = cr2v.varDtpc;
                if(cr2v.varNonDF)
                {
                    cr2v.cvar1.c_dfMax = 0;
                    cr2v.cvar1.c_eFmin = "*";
                }
            }
        }
        if(cr2v.varPPal==1 && !civ2.bloqueda)
        {   
            if(cr2v.varRobusta == 1 || cr2v.varRobusta == 2)
            {
                cr2v.cvar2.deF = cr2v.varDef;
                cr2v.cvar2.dtpc = cr2v.varDtpc;
                if(cr2v.varNonDF)
                {
                    cr2v.cvar2.c_dfMax = 0;
                    cr2v.cvar2.c_eFmin = "*";
                }
            }
        }
        // Shared increment bounds; each sub-variable gets them below unless its override block is
        // locked.
        cr2v.incrEPmin = v.incrEPmin;
        cr2v.incrEPmax = v.incrEPmax;
        cr2v.incrECmin = v.incrECmin;
        cr2v.incrECmax = v.incrECmax;



        cr2v.ForceLineal = v.ForceLineal;

        cr2v.vpFijosMin = v.vpFijosMin;
        cr2v.vpFijosMax = v.vpFijosMax;
        cr2v.vpfactorLmin = v.vpfactorLmin;
        cr2v.vpfactorLmax = v.vpfactorLmax;
        cr2v.vsMinOmitDuplas = v.vsMinOmitDuplas;
        cr2v.vsMaxOmitDuplas = v.vsMaxOmitDuplas;
        cr2v.vsfactorFmin = v.vsfactorFmin;
        cr2v.vsfactorFmax = v.vsfactorFmax;
        cr2v.vsfactorXmin = v.vsfactorXmin;
        cr2v.vsfactorXmax = v.vsfactorXmax;
        cr2v.vsfactorLmin = v.vsfactorLmin;
        cr2v.vsfactorLmax = v.vsfactorLmax;
        cr2v.AllowDuplaTrueSiLinfo = v.AllowDuplaTrueSiLinfo;
        cr2v.AllowCCtrues = v.AllowCCtrues;
        cr2v.ConvertCCtoLinfo = v.ConvertCCtoLinfo;
        cr2v.AllowLinfo3cc = v.AllowLinfo3cc;
        cr2v.AllowXinfo2cc = v.AllowXinfo2cc;
        
        cr2v.modorepo = v.modorepo;		
        cr2v.repotagS = v.tagS;
        cr2v.repotagD = v.tagD;
        cr2v.repoid1 = v.repoid1;
        cr2v.repoid2 = v.repoid2;

        cr2v.factorSinPi = v.factorSinPi;
        cr2v.factorPistas1x1 = v.factorPistas1x1;
        cr2v.factorPistas1x3 = v.factorPistas1x3;
        cr2v.factorPistas1x2 = v.factorPistas1x2;
        cr2v.allowPistas1x1Trues = v.allowPistas1x1Trues;
        cr2v.allowPistas1x31T2F = v.allowPistas1x31T2F;
        cr2v.factorStart2Props = v.factorStart2Props;
        cr2v.allowStartTrues = v.allowStartTrues;

        cr2v.factorNumPistasEfs = v.factorNumPistasEfs;
        cr2v.factorEfToDFL = v.factorEfToDFL;
        cr2v.factorLinfoDoble = v.factorLinfoDoble;

        cr2v.cvar1.enIds = civ1.enIds;
        cr2v.cvar1.noIds = civ1.noIds;
        cr2v.cvar1.varP_elemsMax = civ1.varP_elemsMax;
        cr2v.cvar1.varC_elemsMax = civ1.varC_elemsMax;
        cr2v.cvar1.p_elemsMin = civ1.p_elemsMin;
        cr2v.cvar1.p_elemsMax = civ1.p_elemsMax;
        cr2v.cvar1.p_dtMin = civ1.p_dtMin;
        cr2v.cvar1.p_dtMax = civ1.p_dtMax;
        cr2v.cvar1.p_dFLogMax = civ1.p_dFLogMax;
        cr2v.cvar1.c_elemsMin = civ1.c_elemsMin;
        cr2v.cvar1.c_elemsMax = civ1.c_elemsMax;
        cr2v.cvar1.c_dtMin = civ1.c_dtMin;
        cr2v.cvar1.c_dtMax = civ1.c_dtMax;
        cr2v.cvar1.c_dFLogMax = civ1.c_dFLogMax;
        // A locked civ1 writes its deF, dtpc, p_ and c_ limits and increments onto cvar1 again.
        // The p_eFmin and p_dfMax fields are set only on this path. An unlocked civ1 leaves cvar1
        // with the shared increments instead.
        if(civ1.bloqueda)
        {
            cr2v.cvar1.deF = civ1.deF;
            cr2v.cvar1.dtpc = civ1.dtpc;
            cr2v.cvar1.p_eFmin = civ1.p_eFmin;
            cr2v.cvar1.p_dfMax = civ1.p_dfMax;
            cr2v.cvar1.c_eFmin = civ1.c_eFmin;
            cr2v.cvar1.c_dfMax = civ1.c_dfMax;
            cr2v.cvar1.incrEPmin = civ1.incrEPmin;
            cr2v.cvar1.incrEPmax = civ1.incrEPmax;
            cr2v.cvar1.incrECmin = civ1.incrECmin;
            cr2v.cvar1.incrECmax = civ1.incrECmax;
        }
        else
        {
            cr2v.cvar1.incrEPmin = cr2v.incrEPmin;
            cr2v.cvar1.incrEPmax = cr2v.incrEPmax;
            cr2v.cvar1.incrECmin = cr2v.incrECmin;
            cr2v.cvar1.incrECmax = cr2v.incrECmax;
        }
        
        cr2v.cvar2.enIds = civ2.enIds;
        cr2v.cvar2.noIds = civ2.noIds;
        cr2v.cvar2.varP_elemsMax = civ2.varP_elemsMax;
        cr2v.cvar2.varC_elemsMax = civ2.varC_elemsMax;
        cr2v.cvar2.p_elemsMin = civ2.p_elemsMin;
        cr2v.cvar2.p_elemsMax = civ2.p_elemsMax;
        cr2v.cvar2.p_dtMin = civ2.p_dtMin;
        cr2v.cvar2.p_dtMax = civ2.p_dtMax;
        cr2v.cvar2.p_dFLogMax = civ2.p_dFLogMax;
        cr2v.cvar2.c_elemsMin = civ2.c_elemsMin;
        cr2v.cvar2.c_elemsMax = civ2.c_elemsMax;
        cr2v.cvar2.c_dtMin = civ2.c_dtMin;
        cr2v.cvar2.c_dtMax = civ2.c_dtMax;
        cr2v.cvar2.c_dFLogMax = civ2.c_dFLogMax;
        // Same rule for cvar2 and civ2: locked takes its own values, unlocked takes the shared
        // increments.
        if(civ2.bloqueda)
        {
            cr2v.cvar2.deF = civ2.deF;
            cr2v.cvar2.dtpc = civ2.dtpc;
            cr2v.cvar2.p_eFmin = civ2.p_eFmin;
            cr2v.cvar2.p_dfMax = civ2.p_dfMax;
            cr2v.cvar2.c_eFmin = civ2.c_eFmin;
            cr2v.cvar2.c_dfMax = civ2.c_dfMax;
            cr2v.cvar2.incrEPmin = civ2.incrEPmin;
            cr2v.cvar2.incrEPmax = civ2.incrEPmax;
            cr2v.cvar2.incrECmin = civ2.incrECmin;
            cr2v.cvar2.incrECmax = civ2.incrECmax;
        }
        else
        {
            cr2v.cvar2.incrEPmin = cr2v.incrEPmin;
            cr2v.cvar2.incrEPmax = cr2v.incrEPmax;
            cr2v.cvar2.incrECmin = cr2v.incrECmin;
            cr2v.cvar2.incrECmax = cr2v.incrECmax;
        }

		return cr2v;
	}
	/// <summary>
	/// Builds the three-variable settings along the same lines as ToCriterio2v, using varsSD codes
	/// 6..13 for the eight simple/doble combinations. Props and additional/extra minimums are split
	/// in equal shares, one share per simple variable and two per doble one. varsPS (1..4) and
	/// varRobusta decide which sub-variables take the shared varDef/varDtpc and which lose their c_
	/// limits. Locked civ3/civ4/civ5 blocks are written back last, so they override what comes
	/// before.
	/// </summary>
	public Criterio3Vars ToCriterio3v()
	{
		Criterio3Vars cr3v = new Criterio3Vars();
		CriterioXVar v = criterio3v;
		cr3v.asignOn = AsignVar2.auto;
		SeleccVar val1 = SeleccVar.simple;
		SeleccVar val2 = SeleccVar.simple;
		SeleccVar val3 = SeleccVar.simple;
		if (v.forzeDVD)
		{
			// One inclusive draw from digitsMin..digitsMax sets the digit count for the whole
			// result and for all three sub-variables.
			int rndDigs = UnityEngine.Random.Range(v.digitsMin, v.digitsMax + 1);
			cr3v.digitsMin = rndDigs;
			cr3v.digitsMax = rndDigs;
			cr3v.cvar1.digitsMin = rndDigs;
			cr3v.cvar1.digitsMax = rndDigs;
			cr3v.cvar2.digitsMin = rndDigs;
			cr3v.cvar2.digitsMax = rndDigs;
			cr3v.cvar3.digitsMin = rndDigs;
			cr3v.cvar3.digitsMax = rndDigs;

			val1 = SeleccVar.simple;
			val2 = SeleccVar.simple;
			val3 = SeleccVar.simple;
			int tmp1 = v.varSDmin;
			int tmp2 = v.varSDmax;
			if (tmp1 > tmp2) // por si acaso me la han liao los de la interfaz de usuario
			{
                int tmp = tmp1;
                tmp1 = tmp2;
                tmp2 = tmp;
			}
			// Draw-to-code mapping: 0 gives 6 (all simple) and 3 gives 13 (all doble). 1 gives a
			// random 7..9 (exactly one doble) and 2 a random 10..12 (exactly two doble). A draw
			// outside 0..3 matches no branch here.
			int rndVarsSD = UnityEngine.Random.Range(tmp1, tmp2 + 1);
			if (rndVarsSD == 0)
			{
				cr3v.varsSD = 6;
			}
			else if (rndVarsSD == 3)
			{
				cr3v.varsSD = 13;
			}
			else if (rndVarsSD == 1)
			{
				int rnd4V = UnityEngine.Random.Range(7, 10);
				cr3v.varsSD = rnd4V;
			}
			else if (rndVarsSD == 2)
			{
				int rnd4V = UnityEngine.Random.Range(10, 13);
				cr3v.varsSD = rnd4V;
			}

            // Codes 7, 8 and 9 put the single doble on cvar3, cvar2 and cvar1 respectively. Codes
            // 10, 11 and 12 put the single simple on cvar1, cvar2 and cvar3 respectively.
            if (cr3v.varsSD == 6)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.simple;
                val3 = SeleccVar.simple;
            }
            else if (cr3v.varsSD == 7)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.simple;
                val3 = SeleccVar.doble;
            }
            else if (cr3v.varsSD == 8)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.doble;
                val3 = SeleccVar.simple;
            }
            else if (cr3v.varsSD == 9)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.simple;
                val3 = SeleccVar.simple;
            }
            else if (cr3v.varsSD == 10)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.doble;
                val3 = SeleccVar.doble;
            }
            else if (cr3v.varsSD == 11)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.simple;
                val3 = SeleccVar.doble;
            }
            else if (cr3v.varsSD == 12)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.doble;
                val3 = SeleccVar.simple;
            }
            else if (cr3v.varsSD == 13)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.doble;
                val3 = SeleccVar.doble;
            }

            cr3v.cvar1.filtroVar = val1;
			cr3v.cvar2.filtroVar = val2;
			cr3v.cvar3.filtroVar = val3;
			cr3v.dtomMin = v.dtomMin;
			cr3v.dtomMax = v.dtomMax;
			if (cr3v.dtomMin < 0 || cr3v.dtomMin > 100) // -1...
			{
				cr3v.dtomMin = UnityEngine.Random.Range(0, 100);
			}
			if (cr3v.dtomMax < 0 || cr3v.dtomMax > 100 || cr3v.dtomMax < cr3v.dtomMin) // -1...
			{
				cr3v.dtomMax = UnityEngine.Random.Range(cr3v.dtomMin, 101);
			}
			float pctgMin = cr3v.dtomMin/100f;
			float pctgMax = cr3v.dtomMax/100f;
			int mayorMin = rndDigs-1;
			int ser = mayorMin + Mathf.FloorToInt((mayorMin * 1.0f * pctgMin));
			// One term per variable. With 5 digits, dtom 0..30 and varsSD 7: mayorMin 4, dtMin = 4
			// + 4 + 4 = 12, and the max doble term is 4 + floor(1.2) = 5, so dtMax = 4 + 4 + 5 =
			// 13.
			int dtmin = ((val1 == SeleccVar.simple) ? mayorMin : ser) + ((val2 == SeleccVar.simple) ? mayorMin : ser) + ((val3 == SeleccVar.simple) ? mayorMin : ser);
			ser = mayorMin + Mathf.FloorToInt(mayorMin * 1.0f * pctgMax);
			int dtmax = ((val1 == SeleccVar.simple) ? mayorMin : ser) + ((val2 == SeleccVar.simple) ? mayorMin : ser) + ((val3 == SeleccVar.simple) ? mayorMin : ser);
			cr3v.dtMin = dtmin;
			cr3v.dtMax = dtmax;
		}
		else
		{
			// Sixteen rows, four per digit count from 3 to 6. tipovar runs 0..3, one value per
			// number of doble variables, and the windows cover 6..30.
			fTtoTrues[] pf = new fTtoTrues[16];
			pf[0] = new fTtoTrues(6, 6, 3, 0, 0, 0);
			pf[1] = new fTtoTrues(6, 8, 3, 1, 0, 30);
			pf[2] = new fTtoTrues(8, 10, 3, 2, 30, 60);
			pf[3] = new fTtoTrues(10, 12, 3, 3, 60, 100);					
			pf[4] = new fTtoTrues(9, 9, 4, 0, 0, 0);
			pf[5] = new fTtoTrues(9, 12, 4, 1, 0, 30);
			pf[6] = new fTtoTrues(12, 15, 4, 2, 30, 60);
			pf[7] = new fTtoTrues(15, 18, 4, 3, 60, 100);
			pf[8] = new fTtoTrues(12, 12, 5, 0, 0, 0);
			pf[9] = new fTtoTrues(12, 16, 5, 1, 0, 30);
			pf[10] = new fTtoTrues(16, 20, 5, 2, 30, 60);
			pf[11] = new fTtoTrues(20, 24, 5, 3, 60, 100);
			pf[12] = new fTtoTrues(15, 15, 6, 0, 0, 0);
			pf[13] = new fTtoTrues(15, 20, 6, 1, 0, 30);
			pf[14] = new fTtoTrues(20, 25, 6, 2, 30, 60);
			pf[15] = new fTtoTrues(25, 30, 6, 3, 60, 100);
			// Maps the percentage onto 6..30. For example, 50 gives 6 + floor(24 * 0.5) = 18; the
			// clamps after it cover inputs outside 0..100.
			int fdf_DTmin = 6 + Mathf.FloorToInt(24f * v.fdf_DTmin / 100f);
			int fdf_DTmax = 6 + Mathf.FloorToInt(24f * v.fdf_DTmax / 100f);
			if(fdf_DTmin < 6) fdf_DTmin = 6;
			if(fdf_DTmin > 30) fdf_DTmin = 30;
			if(fdf_DTmax < 6) fdf_DTmax = 6;
			if(fdf_DTmax > 30) fdf_DTmax = 30;
			if(fdf_DTmin > fdf_DTmax)
			{
				int tmp = fdf_DTmax;
				fdf_DTmax = fdf_DTmin;
				fdf_DTmin = tmp;
			}
			List<int> cand = new List<int>();
			for (int i = 0; i < 16; i++)
			{
				// Same two-pass first-match search as the other methods, over all sixteen rows.
				if (fdf_DTmin <= pf[i].imax && fdf_DTmin >= pf[i].imin && pf[i].idgts >= v.digitsMin && pf[i].idgts <= v.digitsMax)
				{
					cand.Add(i);
				}
			}
			if (cand.Count == 0)
			{ // No hay coincidencia en el rango de dígitos: se busca sin él.
				for (int i = 0; i < 16; i++)
				{
					if (fdf_DTmin <= pf[i].imax && fdf_DTmin >= pf[i].imin)
					{
						cand.Add(i);
					}
				}
			}
			fTtoTrues item = cand.Count > 0 ? pf[cand[0]] : pf[0]; // si por lo que sea no se ha encontrado
			int d = item.idgts;
            cr3v.digitsMin = d;
            cr3v.digitsMax = d;
			cr3v.cvar1.digitsMin = d;
			cr3v.cvar1.digitsMax = d;
			cr3v.cvar2.digitsMin = d;
			cr3v.cvar2.digitsMax = d;
			cr3v.cvar3.digitsMin = d;
			cr3v.cvar3.digitsMax = d;
			val1 = SeleccVar.simple;
			val2 = SeleccVar.simple;
			val3 = SeleccVar.simple;
			// tipovar uses the same mapping as the forced draw: 0 gives 6, 3 gives 13, 1 gives a
			// random 7..9 and 2 a random 10..12.
			if (item.tipovar == 0)
			{
				cr3v.varsSD = 6;
			}
			else if (item.tipovar == 3)
			{
				cr3v.varsSD = 13;
			}
			else if (item.tipovar == 1)
			{
				int rnd4V = UnityEngine.Random.Range(7, 10);
				cr3v.varsSD = rnd4V;
			}
			else if (item.tipovar == 2)
			{
				int rnd4V = UnityEngine.Random.Range(10, 13);
				cr3v.varsSD = rnd4V;
			}

            if (cr3v.varsSD == 6)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.simple;
                val3 = SeleccVar.simple;
            }
            else if (cr3v.varsSD == 7)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.simple;
                val3 = SeleccVar.doble;
            }
            else if (cr3v.varsSD == 8)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.doble;
                val3 = SeleccVar.simple;
            }
            else if (cr3v.varsSD == 9)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.simple;
                val3 = SeleccVar.simple;
            }
            else if (cr3v.varsSD == 10)
            {
                val1 = SeleccVar.simple;
                val2 = SeleccVar.doble;
                val3 = SeleccVar.doble;
            }
            else if (cr3v.varsSD == 11)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.simple;
                val3 = SeleccVar.doble;
            }
            else if (cr3v.varsSD == 12)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.doble;
                val3 = SeleccVar.simple;
            }
            else if (cr3v.varsSD == 13)
            {
                val1 = SeleccVar.doble;
                val2 = SeleccVar.doble;
                val3 = SeleccVar.doble;
            }

            cr3v.cvar1.filtroVar = val1;
			cr3v.cvar2.filtroVar = val2;
			cr3v.cvar3.filtroVar = val3;
			cr3v.dtomMin = item.idtommin;
			cr3v.dtomMax = item.idtommax;
			if (cr3v.dtomMin < 0 || cr3v.dtomMin > 100) // -1...
			{
				cr3v.dtomMin = UnityEngine.Random.Range(0, 100);
			}
			if (cr3v.dtomMax < 0 || cr3v.dtomMax > 100 || cr3v.dtomMax < cr3v.dtomMin) // -1...
			{
				cr3v.dtomMax = UnityEngine.Random.Range(cr3v.dtomMin, 101);
			}
			float pctgMin = cr3v.dtomMin/100f;
			float pctgMax = cr3v.dtomMax/100f;
			int mayorMin = d-1;
			int ser = mayorMin + Mathf.FloorToInt((mayorMin * 1.0f * pctgMin));
			int dtmin = ((val1 == SeleccVar.simple) ? mayorMin : ser) + ((val2 == SeleccVar.simple) ? mayorMin : ser) + ((val3 == SeleccVar.simple) ? mayorMin : ser);
			ser = mayorMin + Mathf.FloorToInt(mayorMin * 1.0f * pctgMax);
			int dtmax = ((val1 == SeleccVar.simple) ? mayorMin : ser) + ((val2 == SeleccVar.simple) ? mayorMin : ser) + ((val3 == SeleccVar.simple) ? mayorMin : ser);
			cr3v.dtMin = dtmin;
			cr3v.dtMax = dtmax;
		}


        // factorFl bounds are validated as before and scale dt into props, rounding down; propsMax
        // is capped at 60.
        cr3v.factorFlMin = v.dFLmin;
        cr3v.factorFlMax = v.dFLmax;
        if (cr3v.factorFlMin < 0 || cr3v.factorFlMin > 100) // -1...
        {
            cr3v.factorFlMin = UnityEngine.Random.Range(0, 100);
        }
        if (cr3v.factorFlMax < 0 || cr3v.factorFlMax > 100 || cr3v.factorFlMax < cr3v.factorFlMin) // -1...
        {
            cr3v.factorFlMax = UnityEngine.Random.Range(cr3v.factorFlMin, 101);
        }
        cr3v.propsMin = Mathf.FloorToInt(cr3v.dtMin * (1 + cr3v.factorFlMin/100f));
        cr3v.propsMax = Mathf.FloorToInt(cr3v.dtMax * (1 + cr3v.factorFlMax/100f));
        if(cr3v.propsMax > 60) cr3v.propsMax = 60;
        cr3v.propsAdicMin = v.propsAdicMin;
        cr3v.propsExtraMin = v.propsExtraMin ;
        cr3v.propsXXextra = v.propsXXextra;
        cr3v.factorPasosProps = v.factorPasos;
        // Step bounds: pasosMin is raised to at least 3 and pasosMax lowered to at most 18.
        cr3v.pasosMin = Mathf.FloorToInt(cr3v.propsMin / (cr3v.factorPasosProps / 100f));
        if(cr3v.pasosMin < 3)
            cr3v.pasosMin = 3;
        cr3v.pasosMax = Mathf.FloorToInt(cr3v.propsMax / (cr3v.factorPasosProps / 100f));
        if(cr3v.pasosMax > 18)
            cr3v.pasosMax = 18;
        
		int v0 = cr3v.varsSD;

        // ---------- propsMin/Max and propsAdicMin/Max . Building of the three Cvar's:
		int nTrues = 3;
		// nTrues counts shares, one per simple variable and two per doble one. That gives 3 for
		// code 6, 4 for 7..9, 5 for 10..12 and 6 for 13, and it divides the totals below.
		if(v0 >= 7 && v0 <= 9) nTrues = 4;
		else if(v0 >= 10 && v0 <= 12) nTrues = 5;
		else if(v0 == 13) nTrues = 6;

		// Escalamos: en % le corresponde el de la variable y el resto se calculan
		float pLMin = Mathf.CeilToInt(cr3v.propsMin / (nTrues * 1.0f));
		float pLMax = Mathf.CeilToInt(cr3v.propsMax / (nTrues * 1.0f));
		// Each share is the total divided by nTrues, rounded up, and a doble variable gets two
		// shares. With propsMin 13 and nTrues 4 the share is 4, so simple variables get 4 and the
		// doble one 8. Because of rounding up, the parts can add to more than the total (16 here).
		cr3v.cvar1.lMIn = (val1 == SeleccVar.simple) ? Mathf.FloorToInt(pLMin) : Mathf.FloorToInt(pLMin*2.0f);
		cr3v.cvar1.lMax = (val1 == SeleccVar.simple) ? Mathf.CeilToInt(pLMax) : Mathf.CeilToInt(pLMax*2.0f);
		cr3v.cvar2.lMIn = (val2 == SeleccVar.simple) ? Mathf.FloorToInt(pLMin) : Mathf.FloorToInt(pLMin*2.0f);
		cr3v.cvar2.lMax = (val2 == SeleccVar.simple) ? Mathf.CeilToInt(pLMax) : Mathf.CeilToInt(pLMax*2.0f);
		cr3v.cvar3.lMIn = (val3 == SeleccVar.simple) ? Mathf.FloorToInt(pLMin) : Mathf.FloorToInt(pLMin*2.0f);
		cr3v.cvar3.lMax = (val3 == SeleccVar.simple) ? Mathf.CeilToInt(pLMax) : Mathf.CeilToInt(pLMax*2.0f);

		float paMin = Mathf.CeilToInt(cr3v.propsAdicMin / (nTrues * 1.0f));
		float paExtra = Mathf.CeilToInt(cr3v.propsExtraMin / (nTrues * 1.0f));
		// Each share is at least 1, so every sub-variable gets a nonzero additional and extra
		// minimum even when the totals are 0.
		if(paMin < 1) paMin = 1;
		if(paExtra < 1) paExtra = 1;
		cr3v.cvar1.propsAdicMin = (val1 == SeleccVar.simple) ? Mathf.FloorToInt(paMin) : Mathf.FloorToInt(paMin*2.0f);
		cr3v.cvar1.propsExtraMin = (val1 == SeleccVar.simple) ? Mathf.CeilToInt(paExtra) : Mathf.CeilToInt(paExtra*2.0f);
		cr3v.cvar2.propsAdicMin = (val2 == SeleccVar.simple) ? Mathf.FloorToInt(paMin) : Mathf.FloorToInt(paMin*2.0f);
		cr3v.cvar2.propsExtraMin = (val2 == SeleccVar.simple) ? Mathf.CeilToInt(paExtra) : Mathf.CeilToInt(paExtra*2.0f);
		cr3v.cvar3.propsAdicMin = (val3 == SeleccVar.simple) ? Mathf.FloorToInt(paMin) : Mathf.FloorToInt(paMin*2.0f);
		cr3v.cvar3.propsExtraMin = (val3 == SeleccVar.simple) ? Mathf.CeilToInt(paExtra) : Mathf.CeilToInt(paExtra*2.0f);



        // The upper bound 5 is excluded, so an out-of-range varsPS is replaced by a random 1..4,
        // and the branches below always see a value from 1 to 4.
        cr3v.varsPS = v.varsPS < 1 || v.varsPS > 4 ? UnityEngine.Random.Range(1,5) : v.varsPS; // IMP: nunca cr3v.varsPS = 0
        cr3v.dtomxNoDD = v.dtomxNoDD;
        cr3v.dtomxDD = v.dtomxDD;
        cr3v.allowAddEf = v.allowAddEf;
        cr3v.allowElimDf = v.allowElimDf;
        cr3v.cvar1.dtomxDD = v.dtomxDD;
        cr3v.cvar1.dtomxNoDD = v.dtomxNoDD;
        cr3v.cvar1.allowAddEf = v.allowAddEf;
        cr3v.cvar1.allowElimDf = v.allowElimDf;
        cr3v.cvar2.dtomxDD = v.dtomxDD;
        cr3v.cvar2.dtomxNoDD = v.dtomxNoDD;
        cr3v.cvar2.allowAddEf = v.allowAddEf;
        cr3v.cvar2.allowElimDf = v.allowElimDf;
        cr3v.cvar3.dtomxDD = v.dtomxDD;
        cr3v.cvar3.dtomxNoDD = v.dtomxNoDD;
        cr3v.cvar3.allowAddEf = v.allowAddEf;
        cr3v.cvar3.allowElimDf = v.allowElimDf;
        
        cr3v.varRobusta = v.varRobusta;
        cr3v.varDef = v.varDef;
        cr3v.varDtpc = v.varDtpc;
        cr3v.varNonDF = v.varNonDF;
		// Each sub-variable starts from its own override block: cvar1 from civ3, cvar2 from civ4
		// and cvar3 from civ5.
		cr3v.cvar1.deF = civ3.deF;
		cr3v.cvar1.dtpc = civ3.dtpc;
		cr3v.cvar1.c_dfMax = civ3.c_dfMax;
		cr3v.cvar1.c_eFmin = civ3.c_eFmin;
		cr3v.cvar2.deF = civ4.deF;
		cr3v.cvar2.dtpc = civ4.dtpc;
		cr3v.cvar2.c_dfMax = civ4.c_dfMax;
		cr3v.cvar2.c_eFmin = civ4.c_eFmin;
		cr3v.cvar3.deF = civ5.deF;
		cr3v.cvar3.dtpc = civ5.dtpc;
		cr3v.cvar3.c_dfMax = civ5.c_dfMax;
		cr3v.cvar3.c_eFmin = civ5.c_eFmin;
        // varRobusta 2 ignores varsPS and gives all three sub-variables the shared varDef/varDtpc.
        if(cr3v.varRobusta == 2)
        {   // todas a imp:
            cr3v.cvar1.deF = cr3v.varDef;
            cr3v.cvar1.dtpc = cr3v.varDtpc;

            cr3v.cvar2.deF = cr3v.varDef;
            cr3v.cvar2.dtpc = cr3v.varDtpc;

            cr3v.cvar3.deF = cr3v.varDef;
            cr3v.cvar3.dtpc = cr3v.varDtpc;

            if(cr3v.varNonDF)
            {   // No se genera jerga en esta variable.
                cr3v.cvar1.c_dfMax = 0;
                cr3v.cvar1.c_eFmin = "*";
                cr3v.cvar2.c_dfMax = 0;
                cr3v.cvar2.c_eFmin = "*";
                cr3v.cvar3.c_dfMax = 0;
                cr3v.cvar3.c_eFmin = "*";
            }
        }
        else if(cr3v.varRobusta == 1)
        {
            if(cr3v.varsPS == 1)
            {
                cr3v.cvar2.deF = cr3v.varDef;
                cr3v.cvar2.dtpc = cr3v.varDtpc;
                if(cr3v.varNonDF)
                {   // c_ No se genera jerga en esta variable.
                    cr3v.cvar2.c_dfMax = 0;
                    cr3v.cvar2.c_eFmin = "*";
                }
            }
            else if(cr3v.varsPS == 2)
            {
                cr3v.cvar1.deF = cr3v.varDef;
                cr3v.cvar1.dtpc = cr3v.varDtpc;
                cr3v.cvar3.c_dfMax = 0;
                cr3v.cvar3.c_eFmin = "*";
                if(cr3v.varNonDF)
                {   // c_ No se genera jerga en esta variable.
                    cr3v.cvar1.c_dfMax = 0;
                    cr3v.cvar1.c_eFmin = "*";
                    cr3v.cvar3.c_dfMax = 0;
                    cr3v.cvar3.c_eFmin = "*";
                }
            }
            if(cr3v.varsPS == 3)
            {
                cr3v.cvar1.c_dfMax = 0;
                cr3v.cvar1.c_eFmin = "*";
                cr3v.cvar2.c_dfMax = 0;
                cr3v.cvar2.c_eFmin = "*";
                if(cr3v.varNonDF)
                {   // c_ No se genera jerga en esta variable.
                    cr3v.cvar1.c_dfMax = 0;
                    cr3v.cvar1.c_eFmin = "*";
                    cr3v.cvar2.c_dfMax = 0;
                    cr3v.cvar2.c_eFmin = "*";
                }
            }
            if(cr3v.varsPS == 4)
            {
                cr3v.cvar2.deF = cr3v.varDef;
                cr3v.cvar2.dtpc = cr3v.varDtpc;
                cr3v.cvar3.deF = cr3v.varDef;
                cr3v.cvar3.dtpc = cr3v.varDtpc;
                if(cr3v.varNonDF)
                {   // c_ No se genera jerga en esta variable.
                    cr3v.cvar2.c_dfMax = 0;
                    cr3v.cvar2.c_eFmin = "*";
                    cr3v.cvar3.c_dfMax = 0;
                    cr3v.cvar3.c_eFmin = "*";
                }
            }
        }



        // Uno asignado a todos si no estaba seteado como exception (if !bloqueda):
        cr3v.incrEPmin = v.incrEPmin;
        cr3v.incrEPmax = v.incrEPmax;
        cr3v.incrECmin = v.incrECmin;
        cr3v.incrECmax = v.incrECmax;
        // Unlike in ToCriterio2v, the shared increments are written here only to sub-variables
        // whose blocks are unlocked; a locked block's increments are written further down.
        if(!civ3.bloqueda)
        {
            cr3v.cvar1.incrEPmin = cr3v.incrEPmin;
            cr3v.cvar1.incrEPmax = cr3v.incrEPmax;
            cr3v.cvar1.incrECmin = cr3v.incrECmin;
            cr3v.cvar1.incrECmax = cr3v.incrECmax;
        }
        if(!civ4.bloqueda)
        {
            cr3v.cvar2.incrEPmin = cr3v.incrEPmin;
            cr3v.cvar2.incrEPmax = cr3v.incrEPmax;
            cr3v.cvar2.incrECmin = cr3v.incrECmin;
            cr3v.cvar2.incrECmax = cr3v.incrECmax;
        }
        if(!civ5.bloqueda)
        {
            cr3v.cvar3.incrEPmin = cr3v.incrEPmin;
            cr3v.cvar3.incrEPmax = cr3v.incrEPmax;
            cr3v.cvar3.incrECmin = cr3v.incrECmin;
            cr3v.cvar3.incrECmax = cr3v.incrECmax;
        }



        cr3v.ForceLineal = v.ForceLineal;
        cr3v.vpFijosMin = v.vpFijosMin;
        cr3v.vpFijosMax = v.vpFijosMax;
        cr3v.vpfactorLmin = v.vpfactorLmin;
        cr3v.vpfactorLmax = v.vpfactorLmax;
        cr3v.vsMinOmitDuplas = v.vsMinOmitDuplas;
        cr3v.vsMaxOmitDuplas = v.vsMaxOmitDuplas;
        cr3v.vsfactorFmin = v.vsfactorFmin;
        cr3v.vsfactorFmax = v.vsfactorFmax;
        cr3v.vsfactorXmin = v.vsfactorXmin;
        cr3v.vsfactorXmax = v.vsfactorXmax;
        cr3v.vsfactorLmin = v.vsfactorLmin;
        cr3v.vsfactorLmax = v.vsfactorLmax;
        cr3v.AllowDuplaTrueSiLinfo = v.AllowDuplaTrueSiLinfo;
        cr3v.AllowCCtrues = v.AllowCCtrues;
        cr3v.ConvertCCtoLinfo = v.ConvertCCtoLinfo;
        cr3v.AllowLinfo3cc = v.AllowLinfo3cc;
        cr3v.AllowXinfo2cc = v.AllowXinfo2cc;
        cr3v.modorepo = v.modorepo;
        cr3v.repotagS = v.tagS;
        cr3v.repotagD = v.tagD;
        cr3v.repoid1 = v.repoid1;
        cr3v.repoid2 = v.repoid2;
        cr3v.repoid3 = v.repoid3;
        cr3v.factorSinPi = v.factorSinPi;
        cr3v.factorPistas1x1 = v.factorPistas1x1;
        cr3v.factorPistas1x3 = v.factorPistas1x3;
        cr3v.factorPistas1x2 = v.factorPistas1x2;
        cr3v.allowPistas1x1Trues = v.allowPistas1x1Trues;
        cr3v.allowPistas1x31T2F = v.allowPistas1x31T2F;
        cr3v.factorStart2Props = v.factorStart2Props;
        cr3v.allowStartTrues = v.allowStartTrues;
        cr3v.factorNumPistasEfs = v.factorNumPistasEfs;
        cr3v.factorEfToDFL = v.factorEfToDFL;
        cr3v.factorLinfoDoble = v.factorLinfoDoble;
        cr3v.cvar1.enIds = civ3.enIds;
        cr3v.cvar1.noIds = civ3.noIds;
        cr3v.cvar1.varP_elemsMax = civ3.varP_elemsMax;
        cr3v.cvar1.varC_elemsMax = civ3.varC_elemsMax;
        cr3v.cvar1.p_elemsMin = civ3.p_elemsMin;
        cr3v.cvar1.p_elemsMax = civ3.p_elemsMax;
        cr3v.cvar1.p_dtMin = civ3.p_dtMin;
        cr3v.cvar1.p_dtMax = civ3.p_dtMax;
        cr3v.cvar1.p_dFLogMax = civ3.p_dFLogMax;
        cr3v.cvar1.c_elemsMin = civ3.c_elemsMin;
        cr3v.cvar1.c_elemsMax = civ3.c_elemsMax;
        cr3v.cvar1.c_dtMin = civ3.c_dtMin;
        cr3v.cvar1.c_dtMax = civ3.c_dtMax;
        cr3v.cvar1.c_dFLogMax = civ3.c_dFLogMax;
        // Because this runs after the varRobusta block, a locked civ3 restores its own deF, dtpc
        // and c_ limits over any shared values given to cvar1 above. It also sets the p_ limits
        // and increments, which no other path sets.
        if(civ3.bloqueda)
        {
            cr3v.cvar1.deF = civ3.deF;
            cr3v.cvar1.dtpc = civ3.dtpc;
            cr3v.cvar1.p_eFmin = civ3.p_eFmin;
            cr3v.cvar1.p_dfMax = civ3.p_dfMax;
            cr3v.cvar1.c_eFmin = civ3.c_eFmin;
            cr3v.cvar1.c_dfMax = civ3.c_dfMax;
            cr3v.cvar1.incrEPmin = civ3.incrEPmin;
            cr3v.cvar1.incrEPmax = civ3.incrEPmax;
            cr3v.cvar1.incrECmin = civ3.incrECmin;
            cr3v.cvar1.incrECmax = civ3.incrECmax;
        }
        cr3v.cvar2.enIds = civ4.enIds;
        cr3v.cvar2.noIds = civ4.noIds;
        cr3v.cvar2.varP_elemsMax = civ4.varP_elemsMax;
        cr3v.cvar2.varC_elemsMax = civ4.varC_elemsMax;
        cr3v.cvar2.p_elemsMin = civ4.p_elemsMin;
        cr3v.cvar2.p_elemsMax = civ4.p_elemsMax;
        cr3v.cvar2.p_dtMin = civ4.p_dtMin;
        cr3v.cvar2.p_dtMax = civ4.p_dtMax;
        cr3v.cvar2.p_dFLogMax = civ4.p_dFLogMax;
        cr3v.cvar2.c_elemsMin = civ4.c_elemsMin;
        cr3v.cvar2.c_elemsMax = civ4.c_elemsMax;
        cr3v.cvar2.c_dtMin = civ4.c_dtMin;
        cr3v.cvar2.c_dtMax = civ4.c_dtMax;
        cr3v.cvar2.c_dFLogMax = civ4.c_dFLogMax;
        // Same restore for cvar2 from a locked civ4.
        if(civ4.bloqueda)
        {
            cr3v.cvar2.deF = civ4.deF;
            cr3v.cvar2.dtpc = civ4.dtpc;
            cr3v.cvar2.p_eFmin = civ4.p_eFmin;
            cr3v.cvar2.p_dfMax = civ4.p_dfMax;
            cr3v.cvar2.c_eFmin = civ4.c_eFmin;
            cr3v.cvar2.c_dfMax = civ4.c_dfMax;
            cr3v.cvar2.incrEPmin = civ4.incrEPmin;
            cr3v.cvar2.incrEPmax = civ4.incrEPmax;
            cr3v.cvar2.incrECmin = civ4.incrECmin;
            cr3v.cvar2.incrECmax = civ4.incrECmax;
        }
        cr3v.cvar3.enIds = civ5.enIds;
        cr3v.cvar3.noIds = civ5.noIds;
        cr3v.cvar3.varP_elemsMax = civ5.varP_elemsMax;
        cr3v.cvar3.varC_elemsMax = civ5.varC_elemsMax;
        cr3v.cvar3.p_elemsMin = civ5.p_elemsMin;
        cr3v.cvar3.p_elemsMax = civ5.p_elemsMax;
        cr3v.cvar3.p_dtMin = civ5.p_dtMin;
        cr3v.cvar3.p_dtMax = civ5.p_dtMax;
        cr3v.cvar3.p_dFLogMax = civ5.p_dFLogMax;
        cr3v.cvar3.c_elemsMin = civ5.c_elemsMin;
        cr3v.cvar3.c_elemsMax = civ5.c_elemsMax;
        cr3v.cvar3.c_dtMin = civ5.c_dtMin;
        cr3v.cvar3.c_dtMax = civ5.c_dtMax;
        cr3v.cvar3.c_dFLogMax = civ5.c_dFLogMax;
        // Same restore for cvar3 from a locked civ5; after this, every locked block's values are
        // final.
        if(civ5.bloqueda)
        {
            cr3v.cvar3.deF = civ5.deF;
            cr3v.cvar3.dtpc = civ5.dtpc;
            cr3v.cvar3.p_eFmin = civ5.p_eFmin;
            cr3v.cvar3.p_dfMax = civ5.p_dfMax;
            cr3v.cvar3.c_eFmin = civ5.c_eFmin;
            cr3v.cvar3.c_dfMax = civ5.c_dfMax;
            cr3v.cvar3.incrEPmin = civ5.incrEPmin;
            cr3v.cvar3.incrEPmax = civ5.incrEPmax;
            cr3v.cvar3.incrECmin = civ5.incrECmin;
            cr3v.cvar3.incrECmax = civ5.incrECmax;
        }
		return cr3v;
	}
}
