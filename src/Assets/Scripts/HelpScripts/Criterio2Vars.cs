/*
 * Keeps a serializable set of integer, flag and enum settings and turns it into a resolved copy
 * for two sub-criteria, cvar1 and cvar2. Clone copies every setting, ToCriteriosLogicos extracts
 * the pista-related factors, and GetTipoVar reports a setting's type from its name.
 * AsignVarsByDigts and AsignVarsByTrues each return a new instance. In it the digit count is fixed
 * to one random value and varsSD to one simple/doble pairing, and the dt, props and pasos ranges
 * are derived and shared out between cvar1 and cvar2. The two methods differ in where the digit
 * count and pairing come from: a random draw from digitsMin..digitsMax, or a row of a fixed table
 * chosen by the dt range. Most other settings pass through unchanged; AsignVarsByDigts only reads
 * this instance, while AsignVarsByTrues also clamps its own dtMin and dtMax.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Marked Serializable so Unity can store these fields and show them in the inspector. Each
/// AsignVars method reads this instance as a template and writes its results into a fresh instance.
/// </summary>
[Serializable]
public class Criterio2Vars
{
   /// <summary>
   /// No method here branches on this value; Clone and both AsignVars methods only copy it.
   /// </summary>
   public AsignVar2 asignOn = AsignVar2.none;

   /// <summary>
   /// Inclusive range for the digit count. AsignVarsByDigts draws one value from it, and every
   /// result carries that value as both min and max, here and in cvar1 and cvar2.
   /// </summary>
   public int digitsMin = 3;
   public int digitsMax = 6;

   /// <summary>
   /// Code for the filtroVar pairing, cvar1 first: 2 simple/simple, 3 simple/doble, 4 doble/simple,
   /// 5 doble/doble. AsignVarsByDigts keeps an input of 2..6 and draws 2..5 for anything else. A 6
   /// matches no branch, so it ends as simple/simple and is rewritten to 2.
   /// </summary>
   public int varsSD = 1;

   /// <summary>
   /// Percentages 0..100 that scale the extra dt a doble variable adds in AsignVarsByDigts. A value
   /// outside 0..100 is replaced by a random one.
   /// </summary>
   public int dtomMin = 0;
   public int dtomMax = 100;

   /// <summary>
   /// AsignVarsByDigts computes these from digits and dtom. AsignVarsByTrues reads them as its
   /// input range and clamps them to 4..20 on this instance itself.
   /// </summary>
   public int dtMin = 0;
   public int dtMax = 30;
   /// <summary>
   /// Percentage added on top of the dt range to give the props range; for example, dt 10 with a
   /// factor of 50 gives 15 props.
   /// </summary>
   public int factorFlMin = 0;
   public int factorFlMax = 100;

   /// <summary>
   /// Percent of props per paso: pasos = props / (factorPasosProps / 100), so the default of 200
   /// halves the props count.
   /// </summary>
   public int factorPasosProps = 200;

   /// <summary>
   /// Output range; both AsignVars methods cap propsMax at 30 and leave propsMin uncapped.
   /// </summary>
   public int propsMin = 0;
   public int propsMax = 99;

   /// <summary>
   /// Output range; both AsignVars methods raise pasosMin to at least 3 and lower pasosMax to at
   /// most 12.
   /// </summary>
   public int pasosMin = 0;
   public int pasosMax = 98;

   /// <summary>
   /// 0 leaves the selectors alone, 1 sets deF and dtpc on the selector that varPPal picks, and 2
   /// sets them on both. When varNonDF is true, the same selectors also get c_dfMax 0 and c_eFmin
   /// "*".
   /// </summary>
   public int varRobusta = 0;
   public int varDef = 3;
   public int varDtpc = 1;
   public bool varNonDF = false;
   /// <summary>
   /// These totals are split between cvar1 and cvar2 in the same proportions as lMIn and lMax.
   /// </summary>
   public int propsAdicMin = 0;

   public int propsExtraMin = 0;
   public int propsXXextra = 4;

   public int varsPS = -1;  // -1 = los dos; 0 = principal; 1 = secundaria
   /// <summary>
   /// Index of the principal variable: 0 means cvar1, 1 means cvar2.
   /// </summary>
   public int varPPal = 0;
   public bool ForceLineal = false;

   public SeleccDtoM dtomxNoDD = SeleccDtoM.normal;
   public SeleccDtoM dtomxDD = SeleccDtoM.normal;
   public int allowAddEf = 50;
   public int allowElimDf = 1; // 0 = sólo elim, 1 = más elim que add, 2 = add y elim, 3 = mas add que elim, 4 = sólo add

   /// <summary>
   /// Copied unchanged into the result and into both cvar1 and cvar2.
   /// </summary>
   public int incrEPmin = 10;
   public int incrEPmax = 10;
   public int incrECmin = 4;
   public int incrECmax = 4;

   /// <summary>
   /// The vp and vs ranges below are passed through unchanged by both AsignVars methods; no method
   /// here reads them.
   /// </summary>
   public int vpFijosMin = 1;
   public int vpFijosMax = 2;
   public int vpfactorLmin = 0; // 0...100
   public int vpfactorLmax = 100; // 0...100

   public int vsMinOmitDuplas = 0; // Mínimo para omitir duplas - 0...100
   public int vsMaxOmitDuplas = 100; // Máximo para omitir duplas - 0...100
   public int vsfactorFmin = 0; // Factor de salto forzada - 0...100
   public int vsfactorFmax = 100; // Factor de salto forzada - 0...100
   public int vsfactorXmin = 0; // Factor de salto extra - 0...50
   public int vsfactorXmax = 50; // Factor de salto extra - 0...50
   public int vsfactorLmin = 0; // Factor de salto de linfo - 0...100
   public int vsfactorLmax = 100; // Factor de salto de linfo - 0...100

   public int AllowDuplaTrueSiLinfo = 100;
   public int AllowCCtrues = 100; // 0...100, 0 implica en cc siempre false, -1 implica cc es todo lo demás
   public int ConvertCCtoLinfo = 0; // 0...100
   public int AllowLinfo3cc = 100;
   public int AllowXinfo2cc = 100;

   /// <summary>
   /// factorSinPi through factorLinfoDoble form the group that ToCriteriosLogicos copies out.
   /// </summary>
   public int factorSinPi = 100;

   public int factorPistas1x1 = 20;
   public int factorPistas1x3 = 20;
   public int factorPistas1x2 = 60;
   public int allowPistas1x1Trues = 100;
   public int allowPistas1x31T2F = 30;

   public int factorStart2Props = 50;
   public int allowStartTrues = -1;

   public int factorNumPistasEfs = -1;
   public int factorEfToDFL = 50;
   public int factorLinfoDoble = 50;

   /// <summary>
   /// Repository selection; only copied, never read, by the methods here.
   /// </summary>
   public ModoRepo modorepo = ModoRepo.test;
   public GameReposTag repotagS = GameReposTag.sencillas;
   public GameReposTag repotagD = GameReposTag.dobles;
   public int repoid1 = 0;
   public int repoid2 = 0;

   /// <summary>
   /// Sub-criteria for the two variables. The AsignVars methods fill their digits, filtroVar,
   /// lMIn/lMax, propsAdicMin/propsExtraMin, dtom choices and increment ranges.
   /// </summary>
   public CriterioSelectorsMultiVar cvar1 = new CriterioSelectorsMultiVar();
   public CriterioSelectorsMultiVar cvar2 = new CriterioSelectorsMultiVar();

   /// <summary>
   /// Builds a new instance field by field, while cvar1 and cvar2 go through their own Clone
   /// methods. A field added to the class must also be added here, or the copy keeps that field's
   /// default value.
   /// </summary>
   public Criterio2Vars Clone()
   {
      return new Criterio2Vars()
      {
         asignOn = asignOn,
         pasosMin = pasosMin,
         pasosMax = pasosMax,
         factorPasosProps = factorPasosProps,
         propsMin = propsMin,
         propsMax = propsMax,
         propsAdicMin = propsAdicMin,
         propsExtraMin = propsExtraMin,
         propsXXextra = propsXXextra,
         dtMin = dtMin,
         dtMax = dtMax,
         dtomMin = dtomMin,
         dtomMax = dtomMax,
         dtomxNoDD = dtomxNoDD,
         dtomxDD = dtomxDD,
         allowAddEf = allowAddEf,
         allowElimDf = allowElimDf,
         factorFlMin = factorFlMin,
         factorFlMax = factorFlMax,
         digitsMin = digitsMin,
         digitsMax = digitsMax,
         incrEPmin = incrEPmin,
         incrEPmax = incrEPmax,
         incrECmin = incrECmin,
         incrECmax = incrECmax,
         varsSD = varsSD,
         varsPS = varsPS,
         varRobusta = varRobusta,
         varDef = varDef,
         varDtpc = varDtpc,
         varNonDF = varNonDF,
         ForceLineal = ForceLineal,
         varPPal = varPPal,
         vpFijosMin = vpFijosMin,
         vpFijosMax = vpFijosMax,
         vpfactorLmin = vpfactorLmin,
         vpfactorLmax = vpfactorLmax,
         vsMinOmitDuplas = vsMinOmitDuplas,
         vsMaxOmitDuplas = vsMaxOmitDuplas,
         vsfactorFmin = vsfactorFmin,
         vsfactorFmax = vsfactorFmax,
         vsfactorXmin = vsfactorXmin,
         vsfactorXmax = vsfactorXmax,
         vsfactorLmin = vsfactorLmin,
         vsfactorLmax = vsfactorLmax,
         AllowDuplaTrueSiLinfo = AllowDuplaTrueSiLinfo,
         AllowCCtrues = AllowCCtrues,
         ConvertCCtoLinfo = ConvertCCtoLinfo,
         AllowLinfo3cc = AllowLinfo3cc,
         AllowXinfo2cc = AllowXinfo2cc,
         modorepo = modorepo,
         repotagS = repotagS,
         repotagD = repotagD,
         repoid1 = repoid1,
         repoid2 = repoid2,
         factorSinPi = factorSinPi,
         factorPistas1x1 = factorPistas1x1,
         factorPistas1x3 = factorPistas1x3,
         factorPistas1x2 = factorPistas1x2,
         allowPistas1x1Trues = allowPistas1x1Trues,
         allowPistas1x31T2F = allowPistas1x31T2F,
         factorStart2Props = factorStart2Props,
         allowStartTrues = allowStartTrues,
         factorNumPistasEfs = factorNumPistasEfs,
         factorEfToDFL = factorEfToDFL,
         factorLinfoDoble = factorLinfoDoble,
         cvar1 = cvar1.Clone(),
         cvar2 = cvar2.Clone()
      };
   }

   /// <summary>
   /// Copies only the factorSinPi..factorLinfoDoble settings into a new CriteriosLogicos and leaves
   /// every other setting out.
   /// </summary>
   public CriteriosLogicos ToCriteriosLogicos()
   {
      return new CriteriosLogicos()
      {
         factorSinPi = factorSinPi,
         factorPistas1x1 = factorPistas1x1,
         factorPistas1x3 = factorPistas1x3,
         factorPistas1x2 = factorPistas1x2,
         allowPistas1x1Trues = allowPistas1x1Trues,
         allowPistas1x31T2F = allowPistas1x31T2F,
         factorStart2Props = factorStart2Props,
         allowStartTrues = allowStartTrues,
         factorNumPistasEfs = factorNumPistasEfs,
         factorEfToDFL = factorEfToDFL,
         factorLinfoDoble = factorLinfoDoble
      };
   }

   /// <summary>
   /// Returns the type name of the setting named qVar, or string.Empty when no list holds that
   /// name. The lists are checked in a fixed order and the first match wins.
   /// </summary>
   public string GetTipoVar(string qVar)
   {
      string vars_int = ";digitsMin;digitsMax;varsSD;dtomMin;dtomMax;dtMin;dtMax;factorFlMin;factorFlMax;factorPasosProps;" +
         "pasosMin;propsMin;propsMax;pasosMax;" +
         "varRobusta;varDef;varDtpc;" +
         "propsAdicMin;propsExtraMin;propsXXextra;" +
         "varsPS;varPPal;" +
         "allowAddEf;allowElimDf;" +
         "incrEPmin;incrEPmax;incrECmin;incrECmax;" +
         "vpFijosMin;vpFijosMax;vpfactorLmin;vpfactorLmax;" +
         "vsMinOmitDuplas;vsMaxOmitDuplas;vsfactorFmin;vsfactorFmax;vsfactorXmin;vsfactorXmax;vsfactorLmin;vsfactorLmax;" +
         "AllowDuplaTrueSiLinfo;AllowCCtrues;ConvertCCtoLinfo;AllowLinfo3cc;AllowXinfo2cc;" +
         "factorSinPi;factorPistas1x1;factorPistas1x3;factorPistas1x2;allowPistas1x1Trues;allowPistas1x31T2F;factorStart2Props;allowStartTrues;factorNumPistasEfs;factorEfToDFL;factorLinfoDoble;" +
         "repoid1;repoid2;repoid3;";
      string vars_tsty = ";varNonDF;ForceLineal;";
      string vars_tstr = "";
      string vars_tsdm = ";dtomxNoDD;dtomxDD;";
      string vars_svar = "";
      string vars_tmrp = ";modorepo;";
      string vars_trtg = ";repotagS;repotagD;";
      // Wrapping the name in semicolons means only whole entries match: "Min" becomes ";Min;",
      // which is not found inside ";digitsMin;". A null qVar becomes ";;", which appears in no
      // list.
      string sQvar = ";" + qVar + ";";
      if (vars_int.IndexOf(sQvar) >= 0)
         return "int";
      else if (vars_tsty.IndexOf(sQvar) >= 0)
         return "bool";
      else if (vars_tstr.IndexOf(sQvar) >= 0)
         return "string";
      else if (vars_tsdm.IndexOf(sQvar) >= 0)
         return "SeleccDtoM";
      else if (vars_svar.IndexOf(sQvar) >= 0)
         return "SeleccVar";  // reservado, not in use yet.
      else if (vars_tmrp.IndexOf(sQvar) >= 0)
         return "ModoRepo"; 
      else if (vars_trtg.IndexOf(sQvar) >= 0)
         return "GameReposTag";
      // asignOn, cvar1 and cvar2 appear in no list, so asking for them also lands here.
      return string.Empty;
   }

   /// <summary>
   /// Returns a new instance with one random digit count and a given or random simple/doble
   /// pairing. From these it derives the dt, props and pasos ranges and splits them between cvar1
   /// and cvar2.
   /// </summary>
   public Criterio2Vars AsignVarsByDigts()
   {
      Criterio2Vars crit = new Criterio2Vars();
      crit.asignOn = asignOn;
      // Random.Range on ints excludes the upper bound, hence the + 1: with digitsMin 3 and
      // digitsMax 6 the draw is 3, 4, 5 or 6.
      int digits = UnityEngine.Random.Range(digitsMin, digitsMax + 1);
      crit.digitsMin = digits;
      crit.digitsMax = digits;
      crit.cvar1.digitsMin = digits;
      crit.cvar1.digitsMax = digits;
      crit.cvar2.digitsMin = digits;
      crit.cvar2.digitsMax = digits;

      // Each variable contributes digits - 1 base units to dt; for example, 5 digits give 4.
      int digitsDenom = digits - 1;

      SeleccVar svA = SeleccVar.simple;
      SeleccVar svB = SeleccVar.simple;
      // Random.Range(2, 6) yields 2, 3, 4 or 5.
      if (varsSD < 2 || varsSD > 6)
      {
         crit.varsSD = UnityEngine.Random.Range(2, 6);
      }
      else
      {
         crit.varsSD = varsSD;
      }
      if (crit.varsSD == 2)
      {
         svA = SeleccVar.simple;
         svB = SeleccVar.simple;
      }
      else if (crit.varsSD == 3)
      {
         svA = SeleccVar.simple;
         svB = SeleccVar.doble;
      }
      else if (crit.varsSD == 4)
      {
         svA = SeleccVar.doble;
         svB = SeleccVar.simple;
      }
      else if (crit.varsSD == 5)
      {
         svA = SeleccVar.doble;
         svB = SeleccVar.doble;
      }

      crit.cvar1.filtroVar = svA;
      crit.cvar2.filtroVar = svB;

      // Rebuilds varsSD from the chosen pairing, so the stored code always agrees with the two
      // filtroVar values.
      if (svA == SeleccVar.simple && svB == SeleccVar.simple)
      {
         crit.varsSD = 2;
      }
      else if (svA == SeleccVar.simple && svB == SeleccVar.doble)
      {
         crit.varsSD = 3;
      }
      else if (svA == SeleccVar.doble && svB == SeleccVar.simple)
      {
         crit.varsSD = 4;
      }
      else
      {
         crit.varsSD = 5;
      }

      int dtomin = dtomMin;
      int dtomax = dtomMax;
      // An out-of-range dtomMin becomes a random 0..99. dtomMax is redrawn from dtomMin..100 when
      // it is out of range or below dtomMin.
      if (dtomMin < 0 || dtomMin > 100)
      {
         dtomin = UnityEngine.Random.Range(0, 100);
      }
      if (dtomMax < 0 || dtomMax > 100 || dtomMax < dtomMin)
      {
         dtomax = UnityEngine.Random.Range(dtomMin, 101);
      }
      crit.dtomMin = dtomin;
      crit.dtomMax = dtomax;

      crit.dtomxNoDD = dtomxNoDD;
      crit.dtomxDD = dtomxDD;

      crit.allowAddEf = allowAddEf;
      crit.allowElimDf = allowElimDf;

      crit.cvar1.dtomxDD = dtomxDD;
      crit.cvar1.dtomxNoDD = dtomxNoDD;
      crit.cvar1.allowAddEf = allowAddEf;
      crit.cvar1.allowElimDf = allowElimDf;

      crit.cvar2.dtomxDD = dtomxDD;
      crit.cvar2.dtomxNoDD = dtomxNoDD;
      crit.cvar2.allowAddEf = allowAddEf;
      crit.cvar2.allowElimDf = allowElimDf;

      float facmin = (float)dtomin / 100.0f;
      float facmax = (float)dtomax / 100.0f;

      int idgb = digitsDenom;
      // A doble variable adds floor(idgb * percentage) on top of its idgb base, while a simple one
      // adds only idgb. Example, simple/doble with 5 digits, dtomin 50 and dtomax 100: idgb is 4
      // and the extra is 4 + 2 = 6, so dtMin = 4 + 6 = 10. At 100 percent the extra is 8, so dtMax
      // = 12.
      int idgbextra = idgb + (int)Mathf.Floor(idgb * 1.0f * facmin);
      int digits_extramin = (svA == SeleccVar.simple ? idgb : idgbextra) + (svB == SeleccVar.simple ? idgb : idgbextra);

      idgbextra = idgb + (int)Mathf.Floor(idgb * 1.0f * facmax);
      int digits_extramax = (svA == SeleccVar.simple ? idgb : idgbextra) + (svB == SeleccVar.simple ? idgb : idgbextra);

      crit.dtMin = digits_extramin;
      crit.dtMax = digits_extramax;

      int flmin = factorFlMin;
      int flmax = factorFlMax;
      if (factorFlMin < 0 || factorFlMin > 100)
      {
         flmin = UnityEngine.Random.Range(0, 100);
      }
      if (factorFlMax < 0 || factorFlMax > 100 || factorFlMax < factorFlMin)
      {
         flmax = UnityEngine.Random.Range(factorFlMin, 101);
      }

      crit.factorFlMin = flmin;
      crit.factorFlMax = flmax;
      // props = floor(dt * (1 + fl / 100)). With dtMin 10 and flmin 0 this gives 10, and with
      // dtMax 12 and flmax 100 it gives 24; a propsmax over 30 is cut to 30.
      int propsmin = (int)Mathf.FloorToInt(digits_extramin * (1.0f + flmin / 100.0f));
      int propsmax = (int)Mathf.FloorToInt(digits_extramax * (1.0f + flmax / 100.0f));
      if (propsmax > 30)
         propsmax = 30;

      crit.propsMin = propsmin;
      crit.propsMax = propsmax;

      crit.propsAdicMin = propsAdicMin;
      crit.propsExtraMin = propsExtraMin;

      crit.propsXXextra = propsXXextra;

      // cvar2 always gets the remainder, so cvar1 plus cvar2 equals the total. Equal pairings
      // split in halves, and a mixed pairing gives the doble variable about two thirds. With
      // propsmin 10, simple/doble gives cvar1 3 and cvar2 7, and doble/simple gives cvar1 6 and
      // cvar2 4.
      if (svA == SeleccVar.simple && svB == SeleccVar.simple)
      {
         crit.cvar1.lMIn = (int)Mathf.FloorToInt(propsmin / 2.0f);
         crit.cvar1.lMax = (int)Mathf.FloorToInt(propsmax / 2.0f);
         crit.cvar2.lMIn = propsmin - crit.cvar1.lMIn;
         crit.cvar2.lMax = propsmax - crit.cvar1.lMax;
      }
      else if (svA == SeleccVar.simple && svB == SeleccVar.doble)
      {
         int trimin = (int)Mathf.FloorToInt(propsmin / 3.0f);
         int trimax = (int)Mathf.FloorToInt(propsmax / 3.0f);

         crit.cvar1.lMIn = trimin;
         crit.cvar1.lMax = trimax;
         crit.cvar2.lMIn = propsmin - crit.cvar1.lMIn;
         crit.cvar2.lMax = propsmax - crit.cvar1.lMax;
      }
      else if (svA == SeleccVar.doble && svB == SeleccVar.simple)
      {
         int trimin = (int)Mathf.FloorToInt(propsmin / 3.0f);
         int trimax = (int)Mathf.FloorToInt(propsmax / 3.0f);

         crit.cvar1.lMIn = trimin * 2;
         crit.cvar1.lMax = trimax * 2;
         crit.cvar2.lMIn = propsmin - crit.cvar1.lMIn;
         crit.cvar2.lMax = propsmax - crit.cvar1.lMax;
      }
      else
      {
         crit.cvar1.lMIn = (int)Mathf.FloorToInt(propsmin / 2.0f);
         crit.cvar1.lMax = (int)Mathf.FloorToInt(propsmax / 2.0f);
         crit.cvar2.lMIn = propsmin - crit.cvar1.lMIn;
         crit.cvar2.lMax = propsmax - crit.cvar1.lMax;
      }

      crit.factorPasosProps = factorPasosProps;
      // With the default of 200, pasos are half the props: 10 props give 5 and 24 props give 12.
      // The 3 and 12 limits are then applied to each end separately.
      crit.pasosMin = (int)Mathf.FloorToInt(propsmin / (factorPasosProps * 1.0f / 100.0f));
      if (crit.pasosMin < 3)
         crit.pasosMin = 3;
      crit.pasosMax = (int)Mathf.FloorToInt(propsmax / (factorPasosProps * 1.0f / 100.0f));
      if (crit.pasosMax > 12)
         crit.pasosMax = 12;

      // Because && binds tighter than ||, this reads as (simple and simple) or (doble and doble).
      // The split rule is the same as for lMIn and lMax.
      if (svA == SeleccVar.simple && svB == SeleccVar.simple || svA == SeleccVar.doble && svB == SeleccVar.doble)
      {
         crit.cvar1.propsAdicMin = (int)Mathf.FloorToInt(propsAdicMin / 2.0f);
         crit.cvar1.propsExtraMin = (int)Mathf.FloorToInt(propsExtraMin / 2.0f);
         crit.cvar2.propsAdicMin = propsAdicMin - crit.cvar1.propsAdicMin;
         crit.cvar2.propsExtraMin = propsExtraMin - crit.cvar1.propsExtraMin;
      }
      else if (svA == SeleccVar.simple && svB == SeleccVar.doble)
      {
         int trimin = (int)Mathf.FloorToInt(propsAdicMin / 3.0f);
         int xtrimin = (int)Mathf.FloorToInt(propsExtraMin / 3.0f);

         crit.cvar1.propsAdicMin = trimin;
         crit.cvar1.propsExtraMin = xtrimin;
         crit.cvar2.propsAdicMin = propsAdicMin - trimin;
         crit.cvar2.propsExtraMin = propsExtraMin - xtrimin;
      }
      else if (svA == SeleccVar.doble && svB == SeleccVar.simple)
      {
         int trimin = (int)Mathf.FloorToInt(propsAdicMin / 3.0f);
         int xtrimin = (int)Mathf.FloorToInt(propsExtraMin / 3.0f);

         crit.cvar1.propsAdicMin = trimin * 2;
         crit.cvar1.propsExtraMin = xtrimin * 2;
         crit.cvar2.propsAdicMin = propsAdicMin - trimin * 2;
         crit.cvar2.propsExtraMin = propsExtraMin - xtrimin * 2;
      }

      crit.varsPS = varsPS;
      // With varsPS -1 the principal index is drawn as 0 or 1. The clamps below test this
      // instance's varPPal, not the drawn value, so an out-of-range source value also replaces a
      // random pick.
      if (varsPS == -1)
         crit.varPPal = UnityEngine.Random.Range(0, 2);
      else
         crit.varPPal = varPPal;
      if (varPPal < 0)
         crit.varPPal = 0;
      if (varPPal > 1)
         crit.varPPal = 1;

      crit.varRobusta = varRobusta;
      crit.varDef = varDef;
      crit.varDtpc = varDtpc;
      crit.varNonDF = varNonDF;

      // csp is the principal selector and sec the other; varRobusta 1 configures only csp, and 2
      // configures both.
      CriterioSelectorsMultiVar csp = crit.varPPal == 0 ? crit.cvar1 : crit.cvar2;
      CriterioSelectorsMultiVar sec = crit.varPPal == 0 ? crit.cvar2 : crit.cvar1;

      if (varRobusta == 1 || varRobusta == 2)
      {

         csp.deF = varDef;
         csp.dtpc = varDtpc;
         if (varNonDF == true)
         {
            csp.c_dfMax = 0;
            csp.c_eFmin = "*";
         }
      }
      if (varRobusta == 2)
      {
         sec.deF = varDef;
         sec.dtpc = varDtpc;
         if (varNonDF == true)
         {
            sec.c_dfMax = 0;
            sec.c_eFmin = "*";
         }
      }

      // The remaining settings are copied unchanged; the increment ranges also go to both
      // sub-criteria.
      crit.incrEPmin = incrEPmin;
      crit.incrEPmax = incrEPmax;
      crit.incrECmin = incrECmin;
      crit.incrECmax = incrECmax;
      crit.cvar1.incrEPmin = incrEPmin;
      crit.cvar1.incrEPmax = incrEPmax;
      crit.cvar1.incrECmin = incrECmin;
      crit.cvar1.incrECmax = incrECmax;
      crit.cvar2.incrEPmin = incrEPmin;
      crit.cvar2.incrEPmax = incrEPmax;
      crit.cvar2.incrECmin = incrECmin;
      crit.cvar2.incrECmax = incrECmax;

      crit.factorSinPi = factorSinPi;

      crit.ForceLineal = ForceLineal;
      crit.vpFijosMin = vpFijosMin;
      crit.vpFijosMax = vpFijosMax;
      crit.vpfactorLmin = vpfactorLmin;
      crit.vpfactorLmax = vpfactorLmax;

      crit.vsMinOmitDuplas = vsMinOmitDuplas;
      crit.vsMaxOmitDuplas = vsMaxOmitDuplas;
      crit.vsfactorFmin = vsfactorFmin;
      crit.vsfactorFmax = vsfactorFmax;
      crit.vsfactorXmin = vsfactorXmin;
      crit.vsfactorXmax = vsfactorXmax;
      crit.vsfactorLmin = vsfactorLmin;
      crit.vsfactorLmax = vsfactorLmax;

      crit.AllowDuplaTrueSiLinfo = AllowDuplaTrueSiLinfo;
      crit.AllowCCtrues = AllowCCtrues;
      crit.ConvertCCtoLinfo = ConvertCCtoLinfo;
      crit.AllowLinfo3cc = AllowLinfo3cc;
      crit.AllowXinfo2cc = AllowXinfo2cc;

      crit.modorepo = modorepo;
      crit.repotagS = repotagS;
      crit.repotagD = repotagD;
      crit.repoid1 = repoid1;
      crit.repoid2 = repoid2;

      crit.factorPistas1x1 = factorPistas1x1;
      crit.factorPistas1x3 = factorPistas1x3;
      crit.factorPistas1x2 = factorPistas1x2;
      crit.allowPistas1x1Trues = allowPistas1x1Trues;
      crit.allowPistas1x31T2F = allowPistas1x31T2F;

      crit.factorStart2Props = factorStart2Props;
      crit.allowStartTrues = allowStartTrues;

      crit.factorNumPistasEfs = factorNumPistasEfs;
      crit.factorEfToDFL = factorEfToDFL;
      crit.factorLinfoDoble = factorLinfoDoble;

      return crit;
   }

   /// <summary>
   /// Works like AsignVarsByDigts, except that the digit count, pairing type and dtom range come
   /// from one table row whose imax lies inside the dt range. Props are derived from the dt range
   /// itself rather than from the digits. Unlike AsignVarsByDigts, it writes back to this
   /// instance's dtMin and dtMax.
   /// </summary>
   public Criterio2Vars AsignVarsByTrues()
   {
      // Fixed table of candidate rows. Each row gives imax for the selection, plus idgts, tipovar,
      // idtommin and idtommax for the result.
      Var2Trues[] ones = new Var2Trues[12];
      ones[0] = new Var2Trues(4, 4, 3, 2, 0, 0);
      ones[1] = new Var2Trues(4, 6, 3, 3, 0, 100);
      ones[2] = new Var2Trues(4, 8, 3, 5, 0, 100);
      ones[3] = new Var2Trues(6, 6, 4, 2, 0, 0);
      ones[4] = new Var2Trues(6, 9, 4, 3, 0, 100);
      ones[5] = new Var2Trues(6, 12, 4, 5, 0, 100);
      ones[6] = new Var2Trues(8, 8, 5, 2, 0, 0);
      ones[7] = new Var2Trues(8, 12, 5, 3, 0, 100);
      ones[8] = new Var2Trues(8, 16, 5, 5, 0, 100);
      ones[9] = new Var2Trues(10, 10, 6, 2, 0, 0);
      ones[10] = new Var2Trues(10, 15, 6, 3, 0, 100);
      ones[11] = new Var2Trues(10, 20, 6, 5, 0, 100);

      Criterio2Vars crit = new Criterio2Vars();
      crit.asignOn = asignOn;

      List<int> candidatos = new List<int>();

      // Clamps this instance's range to 4..20 and swaps it if it is inverted: dtMin 25 and dtMax
      // 30 become 25..20 and then 20..25.
      if (dtMin < 4) dtMin = 4;
      if (dtMax > 20) dtMax = 20;
      if (dtMin > dtMax)
      {
         int tmp = dtMax; dtMax = dtMin; dtMin = tmp;
      }

      int dtmin = dtMin;
      int dtmax = dtMax;
      crit.dtMin = dtMin;
      crit.dtMax = dtMax;

      // Collects every row whose imax lies within dtMin..dtMax, both ends included.
      for (int q = 0; q < 12; q++ )
      {
         if (dtMin <= ones[q].imax && ones[q].imax <= dtMax)
            candidatos.Add(q);

      }

      // Picks one candidate uniformly; when there is no candidate, row 0 is used.
      Var2Trues asig = candidatos.Count > 0 ? ones[candidatos[UnityEngine.Random.Range(0, candidatos.Count)]] : ones[0];

      int digits = asig.idgts;
      crit.digitsMin = digits;
      crit.digitsMax = digits;
      crit.cvar1.digitsMin = digits;
      crit.cvar1.digitsMax = digits;
      crit.cvar2.digitsMin = digits;
      crit.cvar2.digitsMax = digits;

      SeleccVar svA = SeleccVar.simple;
      SeleccVar svB = SeleccVar.simple;

      crit.varsSD = 2;

      // tipovar 5 gives doble/doble, and 3 gives an even chance of simple/doble or doble/simple,
      // since Random.Range(0, 10) < 5 covers five of ten values. Any other value leaves
      // simple/simple with varsSD 2.
      if (asig.tipovar == 5)
      {
         svA = SeleccVar.doble;
         svB = SeleccVar.doble;
         crit.varsSD = 5;
      }
      else if (asig.tipovar == 3)
      {
         if (UnityEngine.Random.Range(0, 10) < 5)
         {
            svA = SeleccVar.simple;
            svB = SeleccVar.doble;
            crit.varsSD = 3;
         }
         else
         {
            svA = SeleccVar.doble;
            svB = SeleccVar.simple;
            crit.varsSD = 4;
         }
      }

      crit.cvar1.filtroVar = svA;
      crit.cvar2.filtroVar = svB;

      // In-range dtomMin and dtomMax only decide the checks below; the values actually used come
      // from the chosen row. Out-of-range settings are replaced as in AsignVarsByDigts.
      int dtomin = asig.idtommin;
      int dtomax = asig.idtommax;
      if (dtomMin < 0 || dtomMin > 100)
      {
         dtomin = UnityEngine.Random.Range(0, 100);
      }
      if (dtomMax < 0 || dtomMax > 100 || dtomMax < dtomMin)
      {
         dtomax = UnityEngine.Random.Range(dtomMin, 101);
      }
      crit.dtomMin = dtomin;
      crit.dtomMax = dtomax;

      crit.dtomxNoDD = dtomxNoDD;
      crit.dtomxDD = dtomxDD;

      crit.allowAddEf = allowAddEf;
      crit.cvar1.dtomxDD = dtomxDD;
      crit.cvar1.dtomxNoDD = dtomxNoDD;
      crit.cvar1.allowAddEf = allowAddEf;
      crit.cvar1.allowElimDf = allowElimDf;

      crit.cvar2.dtomxDD = dtomxDD;
      crit.cvar2.dtomxNoDD = dtomxNoDD;
      crit.cvar2.allowAddEf = allowAddEf;
      crit.cvar2.allowElimDf = allowElimDf;

      int flmin = factorFlMin;
      int flmax = factorFlMax;
      if (factorFlMin < 0 || factorFlMin > 100)
      {
         flmin = UnityEngine.Random.Range(0, 100);
      }
      if (factorFlMax < 0 || factorFlMax > 100 || factorFlMax < factorFlMin)
      {
         flmax = UnityEngine.Random.Range(factorFlMin, 101);
      }

      crit.factorFlMin = flmin;
      crit.factorFlMax = flmax;
      // Props here scale the clamped dt range, not the row: dt 4..20 with fl 0..100 gives props
      // 4..40, and the 40 is then cut to 30.
      int propsmin = (int)Mathf.FloorToInt(dtmin * (1.0f + flmin / 100.0f));
      int propsmax = (int)Mathf.FloorToInt(dtmax * (1.0f + flmax / 100.0f));
      if (propsmax > 30)
         propsmax = 30;

      crit.propsMin = propsmin;
      crit.propsMax = propsmax;

      crit.propsAdicMin = propsAdicMin;
      crit.propsExtraMin = propsExtraMin;

      crit.propsXXextra = propsXXextra;

      // Same split as in AsignVarsByDigts: cvar2 takes the remainder, so the two always add up to
      // the total.
      if (svA == SeleccVar.simple && svB == SeleccVar.simple)
      {
         crit.cvar1.lMIn = (int)Mathf.FloorToInt(propsmin / 2.0f);
         crit.cvar1.lMax = (int)Mathf.FloorToInt(propsmax / 2.0f);
         crit.cvar2.lMIn = propsmin - crit.cvar1.lMIn;
         crit.cvar2.lMax = propsmax - crit.cvar1.lMax;
      }
      else if (svA == SeleccVar.simple && svB == SeleccVar.doble)
      {
         int trimin = (int)Mathf.FloorToInt(propsmin / 3.0f);
         int trimax = (int)Mathf.FloorToInt(propsmax / 3.0f);

         crit.cvar1.lMIn = trimin;
         crit.cvar1.lMax = trimax;
         crit.cvar2.lMIn = propsmin - crit.cvar1.lMIn;
         crit.cvar2.lMax = propsmax - crit.cvar1.lMax;
      }
      else if (svA == SeleccVar.doble && svB == SeleccVar.simple)
      {
         int trimin = (int)Mathf.FloorToInt(propsmin / 3.0f);
         int trimax = (int)Mathf.FloorToInt(propsmax / 3.0f);

         crit.cvar1.lMIn = trimin * 2;
         crit.cvar1.lMax = trimax * 2;
         crit.cvar2.lMIn = propsmin - crit.cvar1.lMIn;
         crit.cvar2.lMax = propsmax - crit.cvar1.lMax;
      }
      else 
      {
         crit.cvar1.lMIn = (int)Mathf.FloorToInt(propsmin / 2.0f);
         crit.cvar1.lMax = (int)Mathf.FloorToInt(propsmax / 2.0f);
         crit.cvar2.lMIn = propsmin - crit.cvar1.lMIn;
         crit.cvar2.lMax = propsmax - crit.cvar1.lMax;
      }

      // For example, 4 props give 2 pasos, which is raised to 3, and 30 props give 15, which is
      // lowered to 12.
      crit.factorPasosProps = factorPasosProps;
      crit.pasosMin = (int)Mathf.FloorToInt(propsmin / (factorPasosProps * 1.0f / 100.0f));
      if (crit.pasosMin < 3)
         crit.pasosMin = 3;
      crit.pasosMax = (int)Mathf.FloorToInt(propsmax / (factorPasosProps * 1.0f / 100.0f));
      if (crit.pasosMax > 12)
         crit.pasosMax = 12;

      // Same split rule as for lMIn and lMax, applied to propsAdicMin and propsExtraMin.
      if (svA == SeleccVar.simple && svB == SeleccVar.simple || svA == SeleccVar.doble && svB == SeleccVar.doble)
      {
         crit.cvar1.propsAdicMin = (int)Mathf.FloorToInt(propsAdicMin / 2.0f);
         crit.cvar1.propsExtraMin = (int)Mathf.FloorToInt(propsExtraMin / 2.0f);
         crit.cvar2.propsAdicMin = propsAdicMin - crit.cvar1.propsAdicMin;
         crit.cvar2.propsExtraMin = propsExtraMin - crit.cvar1.propsExtraMin;
      }
      else if (svA == SeleccVar.simple && svB == SeleccVar.doble)
      {
         int trimin = (int)Mathf.FloorToInt(propsAdicMin / 3.0f);
         int xtrimin = (int)Mathf.FloorToInt(propsExtraMin / 3.0f);

         crit.cvar1.propsAdicMin = trimin;
         crit.cvar1.propsExtraMin = xtrimin;
         crit.cvar2.propsAdicMin = propsAdicMin - trimin;
         crit.cvar2.propsExtraMin = propsExtraMin - xtrimin;
      }
      else if (svA == SeleccVar.doble && svB == SeleccVar.simple)
      {
         int trimin = (int)Mathf.FloorToInt(propsAdicMin / 3.0f);
         int xtrimin = (int)Mathf.FloorToInt(propsExtraMin / 3.0f);

         crit.cvar1.propsAdicMin = trimin * 2;
         crit.cvar1.propsExtraMin = xtrimin * 2;
         crit.cvar2.propsAdicMin = propsAdicMin - trimin * 2;
         crit.cvar2.propsExtraMin = propsExtraMin - xtrimin * 2;
      }

      // Same principal choice and clamping as in AsignVarsByDigts.
      crit.varsPS = varsPS;
      if (varsPS == -1)
         crit.varPPal = UnityEngine.Random.Range(0, 2);
      else
         crit.varPPal = varPPal;
      if (varPPal < 0)
         crit.varPPal = 0;
      if (varPPal > 1)
         crit.varPPal = 1;

      crit.varRobusta = varRobusta;
      crit.varDef = varDef;
      crit.varDtpc = varDtpc;
      crit.varNonDF = varNonDF;

      // The local names are swapped compared with AsignVarsByDigts, but sec here is the selector
      // that varPPal picks. So varRobusta 1 still configures the principal variable, and 2
      // configures both.
      CriterioSelectorsMultiVar sec =  crit.varPPal == 0 ? crit.cvar1 : crit.cvar2;
      CriterioSelectorsMultiVar csp = crit.varPPal == 0 ? crit.cvar2 : crit.cvar1;

      if (varRobusta == 1 || varRobusta == 2)
      {

         sec.deF = varDef;
         sec.dtpc = varDtpc;
         if (varNonDF == true)
         {
            sec.c_dfMax = 0;
            sec.c_eFmin = "*";
         }
      }
      if (varRobusta == 2)
      {
         csp.deF = varDef;
         csp.dtpc = varDtpc;
         if (varNonDF == true)
         {
            csp.c_dfMax = 0;
            csp.c_eFmin = "*";
         }
      }

      // The remaining settings are copied unchanged; the increment ranges also go to both
      // sub-criteria.
      crit.incrEPmin = incrEPmin;
      crit.incrEPmax = incrEPmax;
      crit.incrECmin = incrECmin;
      crit.incrECmax = incrECmax;
      crit.cvar1.incrEPmin = incrEPmin;
      crit.cvar1.incrEPmax = incrEPmax;
      crit.cvar1.incrECmin = incrECmin;
      crit.cvar1.incrECmax = incrECmax;
      crit.cvar2.incrEPmin = incrEPmin;
      crit.cvar2.incrEPmax = incrEPmax;
      crit.cvar2.incrECmin = incrECmin;
      crit.cvar2.incrECmax = incrECmax;

      crit.factorSinPi = factorSinPi;

      crit.ForceLineal = ForceLineal;
      crit.vpFijosMin = vpFijosMin;
      crit.vpFijosMax = vpFijosMax;
      crit.vpfactorLmin = vpfactorLmin;
      crit.vpfactorLmax = vpfactorLmax;

      crit.vsMinOmitDuplas = vsMinOmitDuplas;
      crit.vsMaxOmitDuplas = vsMaxOmitDuplas;
      crit.vsfactorFmin = vsfactorFmin;
      crit.vsfactorFmax = vsfactorFmax;
      crit.vsfactorXmin = vsfactorXmin;
      crit.vsfactorXmax = vsfactorXmax;
      crit.vsfactorLmin = vsfactorLmin;
      crit.vsfactorLmax = vsfactorLmax;

      crit.AllowDuplaTrueSiLinfo = AllowDuplaTrueSiLinfo;
      crit.AllowCCtrues = AllowCCtrues;
      crit.ConvertCCtoLinfo = ConvertCCtoLinfo;
      crit.AllowLinfo3cc = AllowLinfo3cc;
      crit.AllowXinfo2cc = AllowXinfo2cc;

      crit.modorepo = modorepo;
      crit.repotagS = repotagS;
      crit.repotagD = repotagD;
      crit.repoid1 = repoid1;
      crit.repoid2 = repoid2;

      crit.factorPistas1x1 = factorPistas1x1;
      crit.factorPistas1x3 = factorPistas1x3;
      crit.factorPistas1x2 = factorPistas1x2;
      crit.allowPistas1x1Trues = allowPistas1x1Trues;
      crit.allowPistas1x31T2F = allowPistas1x31T2F;

      crit.factorStart2Props = factorStart2Props;
      crit.allowStartTrues = allowStartTrues;

      crit.factorNumPistasEfs = factorNumPistasEfs;
      crit.factorEfToDFL = factorEfToDFL;
      crit.factorLinfoDoble = factorLinfoDoble;

      return crit;
   }
}
