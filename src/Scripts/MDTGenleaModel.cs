/*
 * Plain serializable data holders for in-app purchase records, solution selectors and selector
 * groups, logic weights and game scoring settings. Most have a default constructor with fixed
 * starting values, a full constructor and a Clone that copies every field. The selector classes
 * also flatten themselves into semicolon-separated rows. Each row method has a matching header
 * method that lists the same columns in the same order. GrupoSelectorsSolDoble holds one or two
 * GrupoSelectorsSol and derives dtpc from their ndT values when it is built.
 */
using System;
using UnityEngine;

//LOGICO DEL JUEGO  //////////////////////////////////////////////////////////////////
[System.Serializable]
public class TransaccIap
{
    /// <summary>
    /// Each static factory sets this to its own fixed tag: "promoerr", "proerr", "deferrPurcahse",
    /// "cancelDeferred" or "purchaseNoToken". The default constructor leaves it empty.
    /// </summary>
    public string tipo;
    public string tPrchsrId;
    public string tCfgId;
    public string tToken;

    public string tTransacc;
    public string tReceipt;
    public string tStore;
    public string tProdStore;
    public string tPromoId;
    public int iProdId;
    public int tGoldens;
    public string tPro;
    public int status; // 0=no confirmado 1=confirmado  -2=con error -3=comprado pero pendiente autorizacion padres

    /// <summary>
    /// Every string starts empty rather than null, and every number, status included, starts at
    /// zero.
    /// </summary>
    public TransaccIap() {
        tipo = string.Empty; tPrchsrId = string.Empty;  tCfgId = string.Empty;
        tToken = string.Empty; tTransacc = string.Empty; tReceipt = string.Empty; tStore = string.Empty; tProdStore = string.Empty; tPromoId = string.Empty;
        iProdId = 0; tGoldens = 0; tPro = string.Empty; status = 0;
    }

    /// <summary>
    /// Only the six fields from tToken to tPromoId turn null into empty. tipo, tPrchsrId, tCfgId
    /// and tPro are stored exactly as passed, so they can still be null.
    /// </summary>
    public TransaccIap( string tipo, string tPrchsrId, string tCfgId, string tToken, string tTransacc, string tReceipt, string tStore, string tProdStore, string tPromoId, int iProdId, int tGoldens, string tPro, int status)
    {
        this.tipo = tipo; this.tPrchsrId = tPrchsrId; this.tCfgId = tCfgId;
        this.tToken = (tToken == null) ? string.Empty : tToken;
        this.tTransacc = (tTransacc == null) ? string.Empty : tTransacc;
        this.tReceipt = (tReceipt == null) ? string.Empty : tReceipt;
        this.tStore = (tStore == null) ? string.Empty : tStore;
        this.tProdStore = (tProdStore == null) ? string.Empty : tProdStore;
        this.tPromoId = (tPromoId == null) ? string.Empty : tPromoId;
        this.iProdId = iProdId; this.tGoldens = tGoldens; this.tPro = tPro; this.status = status;
    }

    /// <summary>
    /// Carries no token, transaction, receipt or store data. tPro is fixed to "0", and status is 0
    /// unless a value is passed.
    /// </summary>
    public static TransaccIap TransaccIapPromo(string tPrchsrId, string tCfgId, string tPromoId, int iProdId, int tGoldens, int status = 0) 
    {
        return new TransaccIap("promoerr", tPrchsrId, tCfgId, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, tPromoId, iProdId, tGoldens, "0", status);
    }

    /// <summary>
    /// The product fields are fixed here: iProdId is 3, tGoldens is 0, tPro is "1" and tPromoId is
    /// empty. Only the caller's transaction, receipt and store strings vary.
    /// </summary>
    public static TransaccIap TransaccIapPro(string tPrchsrId, string tCfgId, string tTransacc, string tReceipt, string tStore, string tProdStore, int status)
    {
        return new TransaccIap("proerr", tPrchsrId, tCfgId, string.Empty, 
            (tTransacc == null) ? string.Empty : tTransacc, 
            (tReceipt == null) ? string.Empty : tReceipt, 
            (tStore == null) ? string.Empty : tStore, 
            (tProdStore == null) ? string.Empty : tProdStore, string.Empty, 
            3, 0, "1", status);
    }

    /// <summary>
    /// Only the token and product data are kept. status is always 0, and tPro is stored as passed,
    /// null included.
    /// </summary>
    public static TransaccIap TransaccIapDeferr(string tPrchsrId, string tCfgId, string tToken, int iProdId, int tGoldens, string tPro)
    {
        return new TransaccIap("deferrPurcahse", tPrchsrId, tCfgId, tToken, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, iProdId, tGoldens, tPro, 0);
    }

    /// <summary>
    /// Keeps only the two identifiers and the product id. tGoldens is 0 and tPro is "0".
    /// </summary>
    public static TransaccIap TransaccIapCancelDeferr(string tPrchsrId, string tCfgId, int iProdId)
    {
        return new TransaccIap("cancelDeferred", tPrchsrId, tCfgId, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, iProdId, 0, "0", 0);
    }

    //TransaccIapPurchaseNoToken
    public static TransaccIap TransaccIapPurchaseNoToken(string tPrchsrId, string tCfgId, 
        string tTransacc, string tReceipt, string tStore, string tProdStore, int iProdId, int tGoldens, string tPro)
    {
        // The token is always empty. A null tPro becomes "0" here, while the other null strings
        // become empty.
        return new TransaccIap("purchaseNoToken", tPrchsrId, tCfgId, string.Empty, 
            (tTransacc == null) ? string.Empty : tTransacc,
            (tReceipt == null) ? string.Empty : tReceipt,
            (tStore == null) ? string.Empty : tStore,
            (tProdStore == null) ? string.Empty : tProdStore,
            string.Empty, iProdId, tGoldens, (tPro==null) ? "0" : tPro, 0);
    }

    /// <summary>
    /// Passes every field through the full constructor. A null in any of the six normalized string
    /// fields therefore comes back empty in the copy, while a null tipo, tPrchsrId, tCfgId or tPro
    /// stays null.
    /// </summary>
    public TransaccIap Clone()
    {
        return new TransaccIap(this.tipo, this.tPrchsrId, this.tCfgId, this.tToken, this.tTransacc,
            this.tReceipt, this.tStore, this.tProdStore, this.tPromoId, this.iProdId, this.tGoldens, this.tPro, this.status);
    }

} // END TransaccIap



[System.Serializable]
public class SelectorSol
{
  public int grupoId;
  public string solucion;
  public string PI;
  public string dT;
  public string dF;
  public string eF;
  /// <summary>
  /// PI and eF start as "*", and the other strings start empty.
  /// </summary>
  public SelectorSol() { grupoId =  0;   solucion = string.Empty;  PI = "*"; dT = string.Empty; dF = string.Empty; eF = "*"; }
  public SelectorSol(int grupoId, string solucion, string PI, string dT, string dF, string eF) { this.grupoId = grupoId; this.solucion = solucion; this.PI = PI; 
          this.dT = dT; this.dF = dF; this.eF = eF; }
  /// <summary>
  /// Joins the six fields in declaration order with ';'. For example, grupoId 2, solucion "abc" and
  /// the other defaults give "2;abc;*;;;*".
  /// </summary>
  public string FormatToString() { return grupoId + ";" + solucion + ";" + PI + ";" + dT + ";" + dF + ";" + eF; }

}


[System.Serializable]
public class GrupoSelectorsSol
{
  public int id;
  public int digits;
  public int ndT;
  public int ndF;
  public int nElems;
  public string eF;   //  "0;1;2;3"  "*": 0 a (ndF-1)
  public string PI;   //Picture indicator (*:anything  1P:last px equal T no F)
  public int dFLogMax;
  public int bonusMin;
  public int bonusMax;
  public int peso;
  public int numSelectors; //For some constructors it is not incremented.
  public int selectorsIx1; //to be set inside the list
  public int selectorsIx2; //to be set inside the list

  public GrupoSelectorsSol()
  {
       id = 0;
       digits = 3;
       ndT = 0;
       ndF = 0;
       nElems = 1;
      eF = "*"; //Any
      PI = "*";
      dFLogMax = 0;
      bonusMin = 0;
      bonusMax = 0;
      peso = 0;
      numSelectors = 0;
      selectorsIx1 = 0;
      selectorsIx2 = 0;
  }

  /// <summary>
  /// Stores the eleven given values. The counter and the two indices are left at zero here.
  /// </summary>
  public GrupoSelectorsSol(int id, int digits, int ndT, int ndF, int nElems, string eF, string PI, int dFLogMax, int bonusMin, int bonusMax, int peso) {
    this.id = id; this.digits = digits; this.ndT = ndT; this.ndF = ndF; this.nElems = nElems; this.eF = eF; this.PI = PI; 
    this.dFLogMax = dFLogMax;   this.bonusMin = bonusMin;   this.bonusMax = bonusMax; this.peso = peso;
      numSelectors = 0;
      selectorsIx1 = 0;
      selectorsIx2 = 0;

  }

    /// <summary>
    /// Copies all fourteen fields, including numSelectors and both indices, which the parameter
    /// constructor would reset to zero.
    /// </summary>
    public GrupoSelectorsSol Clone() { return new GrupoSelectorsSol() { id = this.id, digits= this.digits,
        ndT = this.ndT, ndF = this.ndF, nElems = this.nElems, eF = this.eF, PI = this.PI, dFLogMax = this.dFLogMax,
        bonusMin = this.bonusMin, bonusMax = this.bonusMax, peso = this.peso, numSelectors = this.numSelectors, selectorsIx1 = this.selectorsIx1, selectorsIx2 = this.selectorsIx2 }; }

  /// <summary>
  /// Writes fourteen fields in the same order as CabeceraToString. Adding or moving a field means
  /// changing both methods together.
  /// </summary>
  public string FormatToString()
  {
    return id  + ";" + digits + ";" + ndT + ";" + ndF + ";" + nElems + ";" + eF + ";" + PI + ";" +
            dFLogMax + ";" + bonusMin + ";" + bonusMax + ";" + peso + ";" + numSelectors + ";" +
            selectorsIx1 + ";" + selectorsIx2;
  }

    /// <summary>
    /// Drops id and digits and keeps the other twelve fields, in the order given by
    /// CabeceraToStringShort.
    /// </summary>
    public string FormatToStringShort() {
        return ndT + ";" + ndF + ";" + nElems + ";" + eF + ";" + PI + ";" +
                dFLogMax + ";" + bonusMin + ";" + bonusMax + ";" + peso + ";" + numSelectors + ";" +
                selectorsIx1 + ";" + selectorsIx2;
    }

    public string CabeceraToString()
    {
        return "id;digits;ndT;ndF;nElems;eF;PI;dFLogMax;bonusMin;bonusMax;peso;numSelectors;selectorsIx1;selectorsIx2";
    }

    public string CabeceraToStringShort() {
        return "ndT;ndF;nElems;eF;PI;dFLogMax;bonusMin;bonusMax;peso;numSelectors;selectorsIx1;selectorsIx2";
    }

}

[System.Serializable]
public class GrupoSelectorsSolDoble
{
    public int id;
    public int idP;
    public int idC;
    public int digits;
    public int nDD;
    public int nDE;
    public string PI;
    public int deF;
    public int dtpc; // 1 if max(ptj11.ndT, ptj12.ndT)==digits-1
    public int nsols; //  = nSols
    public GrupoSelectorsSol solP;
    public GrupoSelectorsSol solC;

    public GrupoSelectorsSolDoble() { id = 0; idP = 0; idC = 0;  digits = 3; nDD = 0; nDE = 0; PI = "*";  deF = 0; dtpc = 0; solP = null; solC = null; nsols = 0; }

    /// <summary>
    /// If idC is negative, only solP is read, so solC may be null. Otherwise both must be non-null.
    /// Example with digits 3: solP.ndT 2 gives dtpc 1; solP.ndT 1 with solC.ndT 2 gives max 2, so
    /// also 1; ndT values 0 and 1 give 0.
    /// </summary>
    public GrupoSelectorsSolDoble(int id, int idP, int idC, GrupoSelectorsSol solP, GrupoSelectorsSol solC, int digits, string PI, int deF, int nDD, int nDE)
    { this.id = id; this.idP = idP; this.idC = idC; 
        this.digits = digits; this.nDD = nDD; this.nDE = nDE; this.PI = PI;  this.deF = deF;
        this.solP = solP; this.solC = solC; 
        if (idC<0) {
            dtpc = (solP.ndT == digits - 1) ? 1 : 0;
        } else {
            dtpc = (Mathf.Max(solP.ndT, solC.ndT) == digits - 1) ? 1 : 0;
        }
        nsols = 0;
    }

    /// <summary>
    /// Same dtpc rule as the longer constructor, but nDD, nDE and deF are set to zero.
    /// </summary>
    public GrupoSelectorsSolDoble(int id, int idP, int idC, GrupoSelectorsSol solP, GrupoSelectorsSol solC, int digits, string PI)
    {
        this.id = id; this.idP = idP; this.idC = idC;
        this.digits = digits; nDD = 0; nDE = 0; this.PI = PI; deF = 0;
        this.solP = solP; this.solC = solC;
        if (idC < 0) {
            dtpc = (solP.ndT == digits - 1) ? 1 : 0;
        } else {
            dtpc = (Mathf.Max(solP.ndT, solC.ndT) == digits - 1) ? 1 : 0;
        }
        nsols = 0;
    }

    /// <summary>
    /// solP is cloned as well, so it must not be null. solC is cloned only when present, and the
    /// copy shares no selector group with the original.
    /// </summary>
    public GrupoSelectorsSolDoble Clone() { return new GrupoSelectorsSolDoble()
     { id = this.id, idP = this.idP, idC = this.idC, digits = this.digits, 
             nDD = this.nDD, nDE = this.nDE, PI = this.PI, deF = this.deF, dtpc = this.dtpc, solP = this.solP.Clone(), solC = (this.solC == null) ? null : this.solC.Clone(), nsols=this.nsols
        }; }

    /// <summary>
    /// Ten own fields come first, then solP's twelve short fields, then solC's. When solC is null,
    /// the eleven semicolons give twelve empty fields, so every row keeps thirty-four columns.
    /// </summary>
    public string FormatToString()
    {
        return id
            + ";" + idP + ";" + idC + ";" + digits + ";" + dtpc + ";" + nDD + ";" + nDE + ";" + deF + ";" + PI + ";" + nsols
            + ";" + solP.FormatToStringShort() + ";" + ((solC == null) ? ";;;;;;;;;;;" : solC.FormatToStringShort());
    }

    public string CabeceraToString()
    {
        // When solC is null, solP's short header names are repeated for the second block. This
        // keeps the header the same width as the rows; solP must be non-null.
        return "id;idP;idC;digits;dtpc;nDD;nDE;deF;PI;nSols;" + solP.CabeceraToStringShort() + ";" + ((solC == null) ? solP.CabeceraToStringShort() : solC.CabeceraToStringShort());
    }

} // GrupoSelectorsSolDoble


[System.Serializable]
public class CriteriosLogicos
{
  public int factorSinPi;
  public int factorPistas1x1;
  public int factorPistas1x3;
  public int factorPistas1x2;
  public int allowPistas1x1Trues;
  public int allowPistas1x31T2F;
  public int factorStart2Props;
  public int allowStartTrues;
  public int factorNumPistasEfs;
  public int factorEfToDFL;
  public int factorLinfoDoble;

  /// <summary>
  /// This is the only constructor and there is no Clone, so instances start from these values and
  /// are changed field by field. Two fields start at -1.
  /// </summary>
  public CriteriosLogicos() { factorSinPi = 100; factorPistas1x1 = 20; factorPistas1x3 = 20; factorPistas1x2 = 60; allowPistas1x1Trues = 100;
        allowPistas1x31T2F = 30;   factorStart2Props = 50; allowStartTrues = -1; factorNumPistasEfs = -1; factorEfToDFL=50;
    factorLinfoDoble = 50; }

}

[System.Serializable]
public class CriteriosGame
{
    public int salvavidas; //-1=infinite
    public int salvavidasAdv;
    public int salvavidasAdvXtra;
    public int tiempoBonificacion;
    public int puntosGame;
    public int puntosXsalvavidas;
    public int puntosXpista;
    public int puntosXTiempo;
    public int puntosXClickAnswer;

    /// <summary>
    /// Starting values used when no settings are supplied.
    /// </summary>
    public CriteriosGame() { salvavidas = 4; salvavidasAdv = 1; salvavidasAdvXtra = 1; tiempoBonificacion = 0; puntosGame = 1000;
        puntosXsalvavidas = 200; puntosXpista = 100; puntosXTiempo = 200; puntosXClickAnswer = 10; }

    public CriteriosGame(int salvavidas, int salvavidasAdv, int salvavidasAdvXtra, int tiempoBonificacion, int puntosGame,
        int puntosXsalvavidas, int puntosXpista, int puntosXTiempo, int puntosXClickAnswer) {
        this.salvavidas = salvavidas; this.salvavidasAdv = salvavidasAdv; this.salvavidasAdvXtra = salvavidasAdvXtra;
        this.tiempoBonificacion = tiempoBonificacion; this.puntosGame = puntosGame; this.puntosXsalvavidas = puntosXsalvavidas; this.puntosXpista = puntosXpista;
        this.puntosXTiempo = puntosXTiempo; this.puntosXClickAnswer = puntosXClickAnswer;
    }

    /// <summary>
    /// Passes the nine fields in the constructor's parameter order. Adding a field means updating
    /// the constructor, its argument list here and the field list together.
    /// </summary>
    public CriteriosGame Clone() { return new CriteriosGame(salvavidas, salvavidasAdv, salvavidasAdvXtra, tiempoBonificacion, puntosGame, puntosXsalvavidas, puntosXpista, puntosXTiempo, puntosXClickAnswer); }

}
