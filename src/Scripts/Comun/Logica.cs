/*
 * Holds serializable settings records with their defaults. VarValor is a group, variable and value
 * triple of strings. CriterioIVar keeps bounds in paired p_ and c_ fields; it can be copied,
 * report a field's type from its name, and write its values and matching headers as
 * semicolon-separated text. CriterioXVar is a much larger set of integer, bool and enum settings,
 * some of whose defaults depend on nvars, and it can also be copied. No state is shared between
 * instances, so each object can be changed alone.
 */
using System;

/// <summary>
/// A group, variable and value triple, with every part kept as a string whatever type the value
/// has.
/// </summary>
[System.Serializable]
public class VarValor {
    public string qGrupo;
    public string qVar;
    public string qValor;

    /// <summary>
    /// Starts all three parts as string.Empty rather than null, so a new or deserialized-by-default
    /// instance can be compared or concatenated straight away.
    /// </summary>
    public VarValor() {
        qGrupo = string.Empty;
        qVar = string.Empty;
        qValor = string.Empty;
    }
    /// <summary>
    /// Stores the arguments as given, with no trimming or null check, so a null passed here stays
    /// null.
    /// </summary>
    public VarValor(string qGrupo, string qVar, string qValor) {
        this.qGrupo = qGrupo;
        this.qVar = qVar;
        this.qValor = qValor;
    }
}

/// <summary>
/// Per-variable bounds, with p_ and c_ fields that mirror each other one for one. Field order
/// matters to FormatToString and CabeceraToString, which must list the same 25 columns in the same
/// sequence.
/// </summary>
[System.Serializable]
public class CriterioIVar {
    public bool bloqueda;
    /// <summary>
    /// deF and dtpc default to -1, a value outside the ranges the other integer fields default to.
    /// </summary>
    public int deF;
    public int dtpc;
    /// <summary>
    /// noIds and enIds are free text that may contain ';'. FormatToString turns each ';' into '+'
    /// so the list stays in one column.
    /// </summary>
    public string noIds;
    public string enIds;
    public int varP_elemsMax;
    public int varC_elemsMax;
    public int p_elemsMin;
    public int p_elemsMax;
    public int p_dtMin;
    public int p_dtMax;
    public int p_dfMax;
    public int p_dFLogMax;
    /// <summary>
    /// A string, unlike the integer bounds around it. It defaults to empty and is written to text
    /// as is.
    /// </summary>
    public string p_eFmin;
    public int c_elemsMin;
    public int c_elemsMax;
    public int c_dtMin;
    public int c_dtMax;
    public int c_dfMax;
    public int c_dFLogMax;
    public string c_eFmin;
    public int incrEPmin;
    public int incrEPmax;
    public int incrECmin;
    public int incrECmax;

    /// <summary>
    /// The elems and dt maxima default to 6 and the df maxima to 99, so a fresh instance restricts
    /// little. The incr pairs default to equal min and max, 10/10 and 4/4, which fixes those values
    /// until changed.
    /// </summary>
    public CriterioIVar() {
        bloqueda = false;
        varP_elemsMax = 6;
        varC_elemsMax = 4;
        noIds = string.Empty;
        enIds = string.Empty;
        deF = -1;
        dtpc = -1;
        p_elemsMin = 0;
        p_elemsMax = 6;
        p_dtMin = 0;
        p_dtMax = 6;
        p_dfMax = 99;
        p_dFLogMax = 99;
        p_eFmin = string.Empty;
        c_elemsMin = 0;
        c_elemsMax = 6;
        c_dtMin = 0;
        c_dtMax = 6;
        c_dfMax = 99;
        c_dFLogMax = 99;
        c_eFmin = string.Empty;
        incrEPmin = 10;
        incrEPmax = 10;
        incrECmin = 4;
        incrECmax = 4;
    }
    /// <summary>
    /// Builds a new instance whose every field is copied from this one. The object initializer runs
    /// after the parameterless constructor, so every default is overwritten. Strings are shared,
    /// but they are immutable, so changing one copy never changes the other.
    /// </summary>
    public CriterioIVar Clone() {
        return new CriterioIVar {
            bloqueda = bloqueda,
            varP_elemsMax = varP_elemsMax,
            varC_elemsMax = varC_elemsMax,
            noIds = noIds,
            enIds = enIds,
            deF = deF,
            dtpc = dtpc,
            p_elemsMin = p_elemsMin,
            p_elemsMax = p_elemsMax,
            p_dtMin = p_dtMin,
            p_dtMax = p_dtMax,
            p_dfMax = p_dfMax,
            p_dFLogMax = p_dFLogMax,
            p_eFmin = p_eFmin,
            c_elemsMin = c_elemsMin,
            c_elemsMax = c_elemsMax,
            c_dtMin = c_dtMin,
            c_dtMax = c_dtMax,
            c_dfMax = c_dfMax,
            c_dFLogMax = c_dFLogMax,
            c_eFmin = c_eFmin,
            incrEPmin = incrEPmin,
            incrEPmax = incrEPmax,
            incrECmin = incrECmin,
            incrECmax = incrECmax
        };
    }
    /// <summary>
    /// Maps a field name to a type name by searching semicolon-delimited name lists. Each list
    /// starts and ends with ';' so that a wrapped name matches only a whole entry.
    /// </summary>
    public string GetTipoVar(string qVar) {
        const string qvInt = ";deF;dtpc;varP_elemsMax;varC_elemsMax;" +
            "p_elemsMin;p_elemsMax;p_dtMin;p_dtMax;p_dfMax;p_dFLogMax;" +
            "c_elemsMin;c_elemsMax;c_dtMin;c_dtMax;c_dfMax;c_dFLogMax;" +
            "incrEPmin;incrEPmax;incrECmin;incrECmax;";
        const string qvBool = ";bloqueda;";
        const string qvText = ";noIds;enIds;p_eFmin;c_eFmin;";
        const string qvDtom = ";;";
        const string qvSelDV = ";;";
        const string qvSelPP = ";;";
        const string qvModRe = ";;";
        const string qvGTsD = ";;";

        // Wrapping the name stops partial matches. For example, "dtMax" becomes ";dtMax;", which
        // is not found in qvInt because there it is always preceded by "p_" or "c_". That call
        // falls through and returns string.Empty, while "p_dtMax" returns "int".
        string s = ";" + qVar + ";";
        // Each real field name appears in exactly one of the int, string and bool lists, so the
        // order of these checks only matters for names outside them.
        if (qvInt.IndexOf(s) >= 0) {
            return "int";
        }
        else if (qvText.IndexOf(s) >= 0) {
            return "string";
        }
        else if (qvDtom.IndexOf(s) >= 0) {
            return "SeleccDtoM";
        }
        else if (qvSelDV.IndexOf(s) >= 0) {
            return "SeleccVar";
        }
        else if (qvBool.IndexOf(s) >= 0) {
            return "bool";
        }
        else if (qvModRe.IndexOf(s) >= 0) {
            return "ModoRepo";
        }
        else if (qvGTsD.IndexOf(s) >= 0) {
            return "GameReposTag";
        }
        return string.Empty;
    }
    /// <summary>
    /// Writes the 25 fields as one semicolon-separated row in the order CabeceraToString names
    /// them. Bools print as "True" or "False" and ints in the current culture's default format. No
    /// trailing separator follows the last value.
    /// </summary>
    public string FormatToString() {
        return (bloqueda) + ";" +
            varP_elemsMax + ";" +
            varC_elemsMax + ";" +
            noIds.Replace(';', '+') + ";" +
            enIds.Replace(';', '+') + ";" +
            deF + ";" +
            dtpc + ";" +
            p_elemsMin + ";" +
            p_elemsMax + ";" +
            p_dtMin + ";" +
            p_dtMax + ";" +
            p_dfMax + ";" +
            p_dFLogMax + ";" +
            p_eFmin + ";" +
            c_elemsMin + ";" +
            c_elemsMax + ";" +
            c_dtMin + ";" +
            c_dtMax + ";" +
            c_dfMax + ";" +
            c_dFLogMax + ";" +
            c_eFmin + ";" +
            incrEPmin.ToString() + ";" +
            incrEPmax.ToString() + ";" +
            incrECmin.ToString() + ";" +
            incrECmax.ToString() ;
    }

    /// <summary>
    /// Returns the header row for FormatToString. The varP_elemsMax and varC_elemsMax columns are
    /// shortened to "vPEmax" and "vCEmax", so header text cannot be passed back to GetTipoVar as a
    /// field name. There is no trailing ';', matching the data row.
    /// </summary>
    public string CabeceraToString() {
        return
        "bloqueda;" +
        "vPEmax;" +
        "vCEmax;" +
        "noIds;" +
        "enIds;" +
        "deF;" +
        "dtpc;" +
        "p_elemsMin;" +
        "p_elemsMax;" +
        "p_dtMin;" +
        "p_dtMax;" +
        "p_dfMax;" +
        "p_dFLogMax;" +
        "p_eFmin;" +
        "c_elemsMin;" +
        "c_elemsMax;" +
        "c_dtMin;" +
        "c_dtMax;" +
        "c_dfMax;" +
        "c_dFLogMax;" +
        "c_eFmin;" +
        "incrEPmin;" +
        "incrEPmax;" +
        "incrECmin;" +
        "incrECmax";
    }
}

/// <summary>
/// Settings that span several variables. Most are integers set as min/max pairs, many defaulting to
/// 0 and 100, plus several enum selections and bool switches.
/// </summary>
[System.Serializable]
public class CriterioXVar {
    /// <summary>
    /// Drives some other defaults in the constructors: varSDmin/varSDmax and dtMin/dtMax are worked
    /// out from it only when an instance is built. Changing nvars later does not recompute them.
    /// </summary>
    public int nvars;
    public int fdf_PPmin;
    public int fdf_PPmax;
    public int fdf_DTmin;
    public int fdf_DTmax;
    public int fdf_DFmin;
    public int fdf_DFmax;
    public int fdf_VRmin;
    public int fdf_VRmax;
    public int fdf_VPSmin;
    public int fdf_VPSmax;
    public int fdf_PSTmin;
    public int fdf_PSTmax;
    public bool bloqueoRepo;
    /// <summary>
    /// modorepo, tagS and tagD are enum values whose defaults are ModoRepo.tag,
    /// GameReposTag.sencillas and GameReposTag.dobles.
    /// </summary>
    public ModoRepo modorepo;
    public GameReposTag tagS;
    public GameReposTag tagD;
    public int digitsMin;
    public int digitsMax;
    public int varSDmin;
    public int varSDmax;
    public int dtomMin;
    public int dtomMax;
    public bool forzeDVD;
    public int dFLmin;
    public int dFLmax;
    public int factorPasos;
    public int dtMin;
    public int dtMax;
    public bool filtaXpasos;
    public int propsMin;
    public int propsMax;
    public int pasosMin;
    public int pasosMax;
    public int factorTF;
    public int dfMin;
    public int dfLogMin;
    public int dFLogMax;
    /// <summary>
    /// varRobusta, varDef and varDtpc default to 0, 3 and 1.
    /// </summary>
    public int varRobusta;
    public int varDef;
    public int varDtpc;
    public bool varNonDF;
    public bool filtrarXadic;
    public int propsAdicMin;
    public int propsExtraMin;
    public int propsXXextra;
    public int allowAddEf;
    public int allowElimDf;
    public int incrEPmin;
    public int incrEPmax;
    public int incrECmin;
    public int incrECmax;
    /// <summary>
    /// Defaults to -1, as do allowStartTrues and factorNumPistasEfs, unlike the non-negative
    /// defaults around them.
    /// </summary>
    public int varsPS;
    public bool ForceLineal;
    public SeleccDtoM dtomxNoDD;
    public SeleccDtoM dtomxDD;
    public int vpFijosMin;
    public int vpFijosMax;
    public int vpfactorLmin;
    public int vpfactorLmax;
    public int vsMinOmitDuplas;
    public int vsMaxOmitDuplas;
    public int vsfactorFmin;
    public int vsfactorFmax;
    public int vsfactorXmin;
    public int vsfactorXmax;
    public int vsfactorLmin;
    public int vsfactorLmax;
    public int AllowDuplaTrueSiLinfo;
    public int AllowCCtrues;
    public int ConvertCCtoLinfo;
    public int AllowLinfo3cc;
    public int AllowXinfo2cc;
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
    public int repoid1;
    public int repoid2;
    public int repoid3;


    /// <summary>
    /// Fixes nvars at 2 before the dependent fields are set. The ternaries therefore give varSDmin
    /// 2 and varSDmax 5, and the if chain gives dtMin 4 and dtMax 20. Its body matches the int
    /// constructor's apart from nvars, so any change to a default must be made in both.
    /// </summary>
    public CriterioXVar() {
        nvars = 2;
        fdf_PPmin = 0;
        fdf_PPmax = 100;
        fdf_DTmin = 0;
        fdf_DTmax = 100;
        fdf_DFmin = 0;
        fdf_DFmax = 100;
        fdf_VRmin = 0;
        fdf_VRmax = 100;
        fdf_VPSmin = 0;
        fdf_VPSmax = 100;
        fdf_PSTmin = 0;
        fdf_PSTmax = 100;
        bloqueoRepo = false;
        modorepo = ModoRepo.tag;
        tagS = GameReposTag.sencillas;
        tagD = GameReposTag.dobles;
        digitsMin = 3;
        digitsMax = 6;
        // Only nvars == 2 gives 2 and 5. Every other count, including 1 and 3, gets 6 and 13.
        varSDmin = nvars == 2 ? 2 : 6;
        varSDmax = nvars == 2 ? 5 : 13;
        dtomMin = 0;
        dtomMax = 100;
        forzeDVD = false;
        dFLmin = 0;
        dFLmax = 100;
        factorPasos = 200;
        // nvars here is always 2, so only the middle branch runs in this constructor.
        if (nvars == 1) {
            dtMin = 1;
            dtMax = 10;
        }
        else if (nvars == 2) {
            dtMin = 4;
            dtMax = 20;
        }
        else if (nvars == 3) {
            dtMin = 6;
            dtMax = 30;
        }
        filtaXpasos = false;
        propsMin = 0;
        propsMax = 99;
        pasosMin = 0;
        pasosMax = 12;
        factorTF = 50;
        dfMin = 99;
        dfLogMin = 0;
        dFLogMax = 100;
        varRobusta = 0;
        varDef = 3;
        varDtpc = 1;
        varNonDF = true;
        filtrarXadic = false;
        propsAdicMin = 0;
        propsExtraMin = 0;
        propsXXextra = 4;
        allowAddEf = 50;
        allowElimDf = 1;
        incrEPmin = 10;
        incrEPmax = 10;
        incrECmin = 4;
        incrECmax = 4;
        varsPS = -1;
        ForceLineal = false;
        dtomxNoDD = SeleccDtoM.normal;
        dtomxDD = SeleccDtoM.normal;
        vpFijosMin = 1;
        vpFijosMax = 2;
        vpfactorLmin = 0;
        vpfactorLmax = 100;
        vsMinOmitDuplas = 0;
        vsMaxOmitDuplas = 100;
        vsfactorFmin = 0;
        vsfactorFmax = 100;
        vsfactorXmin = 0;
        vsfactorXmax = 50;
        vsfactorLmin = 0;
        vsfactorLmax = 100;
        AllowDuplaTrueSiLinfo = 100;
        AllowCCtrues = 100;
        ConvertCCtoLinfo = 0;
        AllowLinfo3cc = 100;
        AllowXinfo2cc = 100;
        factorSinPi = 100;
        factorPistas1x1 = 20;
        factorPistas1x3 = 20;
        factorPistas1x2 = 60;
        allowPistas1x1Trues = 100;
        allowPistas1x31T2F = 30;
        factorStart2Props = 50;
        allowStartTrues = -1;
        factorNumPistasEfs = -1;
        factorEfToDFL = 50;
        factorLinfoDoble = 50;
        repoid1 = 0;
        repoid2 = 0;
        repoid3 = 0;
    }

    /// <summary>
    /// Sets the same defaults as the parameterless constructor but takes nvars from the caller.
    /// With nvars = 3, varSDmin is 6, varSDmax 13, dtMin 6 and dtMax 30.
    /// </summary>
    public CriterioXVar(int nvars) {
        this.nvars = nvars;
        fdf_PPmin = 0;
        fdf_PPmax = 100;
        fdf_DTmin = 0;
        fdf_DTmax = 100;
        fdf_DFmin = 0;
        fdf_DFmax = 100;
        fdf_VRmin = 0;
        fdf_VRmax = 100;
        fdf_VPSmin = 0;
        fdf_VPSmax = 100;
        fdf_PSTmin = 0;
        fdf_PSTmax = 100;
        bloqueoRepo = false;
        modorepo = ModoRepo.tag;
        tagS = GameReposTag.sencillas;
        tagD = GameReposTag.dobles;
        digitsMin = 3;
        digitsMax = 6;
        // Any count other than 2 gets the wider 6..13 range, for example nvars = 1 as well as
        // nvars = 3.
        varSDmin = nvars == 2 ? 2 : 6;
        varSDmax = nvars == 2 ? 5 : 13;
        dtomMin = 0;
        dtomMax = 100;
        forzeDVD = false;
        dFLmin = 0;
        dFLmax = 100;
        factorPasos = 200;
        // Only 1, 2 and 3 are handled. For any other count, such as 0 or 4, dtMin and dtMax are
        // never assigned and stay 0.
        if (nvars == 1) {
            dtMin = 1;
            dtMax = 10;
        }
        else if (nvars == 2) {
            dtMin = 4;
            dtMax = 20;
        }
        else if (nvars == 3) {
            dtMin = 6;
            dtMax = 30;
        }
        filtaXpasos = false;
        propsMin = 0;
        propsMax = 99;
        pasosMin = 0;
        pasosMax = 12;
        factorTF = 50;
        dfMin = 99;
        dfLogMin = 0;
        dFLogMax = 100;
        varRobusta = 0;
        varDef = 3;
        varDtpc = 1;
        // varNonDF is the only bool here that defaults to true; bloqueoRepo, forzeDVD,
        // filtaXpasos, filtrarXadic and ForceLineal start false.
        varNonDF = true;
        filtrarXadic = false;
        propsAdicMin = 0;
        propsExtraMin = 0;
        propsXXextra = 4;
        allowAddEf = 50;
        allowElimDf = 1;
        incrEPmin = 10;
        incrEPmax = 10;
        incrECmin = 4;
        incrECmax = 4;
        varsPS = -1;
        ForceLineal = false;
        // dtomxNoDD and dtomxDD both default to SeleccDtoM.normal.
        dtomxNoDD = SeleccDtoM.normal;
        dtomxDD = SeleccDtoM.normal;
        // vpFijosMin and vpFijosMax default to 1 and 2.
        vpFijosMin = 1;
        vpFijosMax = 2;
        vpfactorLmin = 0;
        vpfactorLmax = 100;
        vsMinOmitDuplas = 0;
        vsMaxOmitDuplas = 100;
        vsfactorFmin = 0;
        vsfactorFmax = 100;
        vsfactorXmin = 0;
        vsfactorXmax = 50;
        vsfactorLmin = 0;
        vsfactorLmax = 100;
        AllowDuplaTrueSiLinfo = 100;
        AllowCCtrues = 100;
        ConvertCCtoLinfo = 0;
        AllowLinfo3cc = 100;
        AllowXinfo2cc = 100;
        factorSinPi = 100;
        factorPistas1x1 = 20;
        factorPistas1x3 = 20;
        factorPistas1x2 = 60;
        allowPistas1x1Trues = 100;
        allowPistas1x31T2F = 30;
        factorStart2Props = 50;
        // allowStartTrues and factorNumPistasEfs start at -1, while the other factor and allow
        // fields defaulted here are 0 or more.
        allowStartTrues = -1;
        factorNumPistasEfs = -1;
        factorEfToDFL = 50;
        factorLinfoDoble = 50;
        // The three repo ids start at 0 and can only be set by assigning the fields afterwards.
        repoid1 = 0;
        repoid2 = 0;
        repoid3 = 0;
    }

    /// <summary>
    /// Copies every field over the defaults of the parameterless constructor, nvars included. The
    /// nvars-derived fields take the source's values and are not recomputed. For example, a source
    /// built with nvars = 3 whose dtMax was later set to 25 gives a copy with dtMax 25, not 20 or
    /// 30. A field added to the class must also be listed here, or its copy keeps the parameterless
    /// default.
    /// </summary>
    public CriterioXVar Clone() {
        return new CriterioXVar() {
            nvars = nvars,
            fdf_PPmin = fdf_PPmin,
            fdf_PPmax = fdf_PPmax,
            fdf_DTmin = fdf_DTmin,
            fdf_DTmax = fdf_DTmax,
            fdf_DFmin = fdf_DFmin,
            fdf_DFmax = fdf_DFmax,
            fdf_VRmin = fdf_VRmin,
            fdf_VRmax = fdf_VRmax,
            fdf_VPSmin = fdf_VPSmin,
            fdf_VPSmax = fdf_VPSmax,
            fdf_PSTmin = fdf_PSTmin,
            fdf_PSTmax = fdf_PSTmax,
            bloqueoRepo = bloqueoRepo,
            modorepo = modorepo,
            tagS = tagS,
            tagD = tagD,
            digitsMin = digitsMin,
            digitsMax = digitsMax,
            varSDmin = varSDmin,
            varSDmax = varSDmax,
            dtomMin = dtomMin,
            dtomMax = dtomMax,
            forzeDVD = forzeDVD,
            dFLmin = dFLmin,
            dFLmax = dFLmax,
            factorPasos = factorPasos,
            dtMin = dtMin,
            dtMax = dtMax,
            filtaXpasos = filtaXpasos,
            propsMin = propsMin,
            propsMax = propsMax,
            pasosMin = pasosMin,
            pasosMax = pasosMax,
            factorTF = factorTF,
            dfMin = dfMin,
            dfLogMin = dfLogMin,
            dFLogMax = dFLogMax,
            varRobusta = varRobusta,
            varDef = varDef,
            varDtpc = varDtpc,
            varNonDF = varNonDF,
            filtrarXadic = filtrarXadic,
            propsAdicMin = propsAdicMin,
            propsExtraMin = propsExtraMin,
            propsXXextra = propsXXextra,
            allowAddEf = allowAddEf,
            allowElimDf = allowElimDf,
            incrEPmin = incrEPmin,
            incrEPmax = incrEPmax,
            incrECmin = incrECmin,
            incrECmax = incrECmax,
            varsPS = varsPS,
            ForceLineal = ForceLineal,
            dtomxNoDD = dtomxNoDD,
            dtomxDD = dtomxDD,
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
            repoid1 = repoid1,
            repoid2 = repoid2,
            repoid3 = repoid3
        };
    }
}
