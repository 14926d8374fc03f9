using System;
using UnityEngine;

/// <summary>
/// Search and selection criteria with one public field per tunable value. Callers read and write
/// the fields by name through SetValue, GetInt, GetBool and GetTipoVar, and FormatToString writes
/// them as one ';'-separated row under CabeceraToString.
/// </summary>
[System.Serializable]
public class CriterioSelectors
{
	public int pasosMin;
	public int pasosMax;

	public int lMIn;
	public int lMax;

    public int factorPL; //factor para búsquedas en PL de EF
    public string noIds;
    public string enIds;

    public int varP_elemsMax;
	public int varC_elemsMax;
	public SeleccVar filtroVar; //=0 TODAS las liendas tipo var, =1 sólo SIN variantes (excepto cabeza), =2 sólo CON variantes

	public int dtomPctgMin; //los dt se desplazan hacia más seis octavas desde su valor 
	public int dtomPctgMax;
	public SeleccDtoM dtomxNoDD;
	public SeleccDtoM dtomxDD;
	public bool dtomAllds;

	public int minDfLogMin; //factor mínimo... avanza de 0.05 en 0.05. Ej: 20,30,40 (factorTF>=2) o bien 4,6,8 (factorTF puede ser 5,10,15,20)
    public int maxDfLogMax; //idem
    public int factorTF;//factor de seleccion de transiciones problemáticas en la nueva línea (se lo facilito por si quiere usarlo como se desee) (x1)
	public int digitsMin;
	public int digitsMax;
	public int dtMin;
	public int dtMax;
	public int dfMin;
	public int dfLogMin;
	public int dFLogMax;
	public int nPropsMin;
	public int nPropsMax;

	public int p_elemsMin;
	public int p_elemsMax;
	public int p_dtMin;
	public int p_dtMax;
	public int p_dfMax;
	public int p_dFLogMax;
    public string p_eFmin;

	public int c_elemsMin;
	public int c_elemsMax;
	public int c_dtMin;
	public int c_dtMax;
    public int c_dfMax;
    public int c_dFLogMax;
    public string c_eFmin;

	public int propsAdicMin;
    public int propsExtraMin;
	public int allowPistasExtrasAdic;
    public bool filtrarXadic;

	public bool usePesos;
	public int deF; //deuda fluidez, penalización establecida
    public int dtpc; //penalización +- 50% de subida/-bajada de tono respecto alT respuesta

	public int allowAddEf;
	public int allowElimDf;

	public int incrEPmin; //incrementos a medias
	public int incrEPmax; //incrementos a medias
	public int incrECmin; //incrementos adicionales
	public int incrECmax; //incrementos adicionales

	public ModoRepo modorepo;
	public GameReposTag repotagS;
    public GameReposTag repotagD;
    public int repoid;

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
	/// Unity serializes the public fields of this class. Values saved by the serializer replace
	/// these defaults when the object is loaded, so changing a default here only affects new
	/// instances.
	/// </summary>
	public CriterioSelectors ()
	{
		//y el resto ya tiene unos defs razonables
		pasosMin = 0;
		pasosMax = 98;

		lMIn = 0;
		lMax = 99;

        filtroVar = SeleccVar.all;
		
		varP_elemsMax = 10;
        varC_elemsMax = 4;

        //los dt se desplazan hacia más seis octavas desde su valor 
        dtomPctgMin = 100;
        // With min and max both at 100, the default percentage range is the single value 100.
        dtomPctgMax = 100;
        dtomxNoDD = SeleccDtoM.normal;
        dtomxDD = SeleccDtoM.normal;

        minDfLogMin = 0; //factor mínimo... avanza de 0.05 en 0.05. Ej: 20,30,40 (factorTF>=2) o bien 4,6,8 (factorTF puede ser 5,10,15,20)
        maxDfLogMax = 0; //factor máximo
        factorTF = 50; //factor de seleccion de transiciones problemáticas en la nueva línea (se lo facilito por si quiere usarlo como se desee) (x1)
		
		digitsMin = 3;
		digitsMax = 6;

		factorPL = 200;
		propsAdicMin = 0;
        propsExtraMin = 0;
        allowPistasExtrasAdic = 3;
        filtrarXadic = true;
		noIds = string.Empty; 
		enIds = string.Empty;

		usePesos = false;
		deF = -1; //deuda fluidez, penalización establecida
        dtpc = -1; //penalización +- 50% de subida/-bajada de tono respecto al T respuesta
		dtomAllds = true;
        
        dtMin = 0;
		dtMax = 99;
		dfMin = 99;
        dfLogMin = 0;
        dFLogMax = 99;
        nPropsMin = 0;
		nPropsMax = 99;
		
		p_elemsMin = 0;
		p_elemsMax = 6;
		p_dtMin = 0;
		p_dtMax = 99;
		p_dfMax = 99;
        p_dFLogMax = 99;
        p_eFmin = string.Empty; //se puede pedir en la búsqueda (para buscar líneas) que sólo aparezcan ef que tengan esta dl[0]... OJO: implementación teórica, ésta y la anterior a la vez puede dar resultados impredecibles

        c_elemsMin = 0;
		c_elemsMax = 6;
		c_dtMin = 0;
		c_dtMax = 99;
		c_dfMax = 99;
        c_dFLogMax = 99;
        c_eFmin = string.Empty; //se puede pedir en la búsqueda (para buscar líneas) que sólo aparezcan ef que tengan esta dl[0]... OJO: implementación teórica, ésta y la anterior a la vez puede dar resultados impredecibles
        
        // Each pair has equal min and max (10 and 10, 4 and 4), so by default each range holds one
        // value.
        incrEPmin = 10;
		incrEPmax = 10;
		incrECmin = 4;
		incrECmax = 4;

		modorepo = ModoRepo.test; //test por defecto
		repotagS = GameReposTag.sencillas;
		repotagD = GameReposTag.dobles;
		repoid = 0;
		allowAddEf = 50;
        allowElimDf = 1; //=0 significa elimina df hasta donde pueda, =1 no permite que elimine df completamente de la cabeza, sólo valores, =2 empieza a elminar la segunda df, etc (es decir, un val mayor da más tiempo para que procesen fluidamente los valores)

        //selector de reposiciones con critlog (y seleccion de selector anterior, que no implica analisis de errores fluidez, digamos que preseleccion)
        factorSinPi = 100;
        factorPistas1x1 = 20;
        factorPistas1x3 = 20;
        factorPistas1x2 = 60;
        allowPistas1x1Trues = 100;
        allowPistas1x31T2F = 30;
        factorStart2Props = 50;
        allowStartTrues = -1; //-1 desactivación, es decir permite TODOS, =0 todos en primera propiedad elem, =1 todos en segunda propiedad elem

        factorNumPistasEfs = -1; //desactivados por defecto

        factorEfToDFL = 50; //penalización para busqueda de l desde modos ini, exc,... (desde modos elems) viendo el orden entre dfLog de elems de EFS y el de dfs para mismas propiedades desde modos linea
        factorLinfoDoble = 50; //cuando info de linea viene definida en esa misma línea para 2 propiedades, se busca (se listan) aquellos que tienen diferencias entre valores DF adicionales

	}
	/// <summary>
	/// The copy starts from a new instance, so any field left out below would silently keep its
	/// constructor default instead of this object's value. Every field is a value type or a string,
	/// so the copy shares nothing that can be changed through the original.
	/// </summary>
	public CriterioSelectors Clone ()
	{
		CriterioSelectors iClone = new CriterioSelectors ();
		iClone.pasosMin = this.pasosMin;
		iClone.pasosMax = this.pasosMax;

		iClone.lMIn = this.lMIn;
		iClone.lMax = this.lMax;

		iClone.filtroVar = this.filtroVar;
		
		iClone.varP_elemsMax = this.varP_elemsMax;
		iClone.varC_elemsMax = this.varC_elemsMax;

		iClone.dtomPctgMin = this.dtomPctgMin;
		iClone.dtomPctgMax = this.dtomPctgMax;
		iClone.dtomxNoDD = this.dtomxNoDD;
		iClone.dtomxDD = this.dtomxDD;

		iClone.minDfLogMin = this.minDfLogMin;
        iClone.maxDfLogMax = this.maxDfLogMax;
        iClone.factorTF = this.factorTF;
		iClone.digitsMin = this.digitsMin;
		iClone.digitsMax = this.digitsMax;

		iClone.factorPL = this.factorPL;
		iClone.propsAdicMin = this.propsAdicMin;
        iClone.propsExtraMin = this.propsExtraMin;
        iClone.allowPistasExtrasAdic = this.allowPistasExtrasAdic;
        iClone.filtrarXadic = this.filtrarXadic;
		iClone.noIds = this.noIds;
		iClone.enIds = this.enIds;

		iClone.usePesos = this.usePesos;
		iClone.deF = this.deF;
        iClone.dtpc = this.dtpc;

        iClone.dtomAllds = this.dtomAllds;

        iClone.dtMin = this.dtMin;
		iClone.dtMax = this.dtMax;
		iClone.dfMin = this.dfMin;
        iClone.dfLogMin = this.dfLogMin;
        iClone.dFLogMax = this.dFLogMax;
        iClone.nPropsMin = this.nPropsMin;
		iClone.nPropsMax = this.nPropsMax;

		iClone.p_elemsMin = this.p_elemsMin;
		iClone.p_elemsMax = this.p_elemsMax;
		iClone.p_dtMin = this.p_dtMin;
		iClone.p_dtMax = this.p_dtMax;
		iClone.p_dfMax = this.p_dfMax;
        iClone.p_dFLogMax = this.p_dFLogMax;
        iClone.p_eFmin = this.p_eFmin;

		iClone.c_elemsMin = this.c_elemsMin;
		iClone.c_elemsMax = this.c_elemsMax;
		iClone.c_dtMin = this.c_dtMin;
		iClone.c_dtMax = this.c_dtMax;
        iClone.c_dfMax = this.c_dfMax;
        iClone.c_dFLogMax = this.c_dFLogMax;
        iClone.c_eFmin = this.c_eFmin;

        iClone.allowAddEf = this.allowAddEf;
        iClone.allowElimDf = this.allowElimDf;

        iClone.incrEPmin = this.incrEPmin;
		iClone.incrEPmax = this.incrEPmax;
		iClone.incrECmin = this.incrECmin;
		iClone.incrECmax = this.incrECmax;

		iClone.modorepo = this.modorepo;
		iClone.repotagS = this.repotagS;
        iClone.repotagD = this.repotagD;
        iClone.repoid = this.repoid;

        iClone.factorSinPi = this.factorSinPi;
        iClone.factorPistas1x1 = this.factorPistas1x1;
        iClone.factorPistas1x3 = this.factorPistas1x3;
        iClone.factorPistas1x2 = this.factorPistas1x2;
        iClone.allowPistas1x1Trues = this.allowPistas1x1Trues;
        iClone.allowPistas1x31T2F = this.allowPistas1x31T2F;
        iClone.factorStart2Props = this.factorStart2Props;
        iClone.allowStartTrues = this.allowStartTrues;

        iClone.factorNumPistasEfs = this.factorNumPistasEfs;

        iClone.factorEfToDFL = this.factorEfToDFL;
        iClone.factorLinfoDoble = this.factorLinfoDoble;

		return iClone;  
	}
    /// <summary>
    /// Every field that CriterioSelectorsMultiVar declares is copied, so the result holds no
    /// leftover defaults. Fields that exist only here are not carried over, such as pasos,
    /// dtomPctg, factorPL, the dt and df ranges, the repo settings and the pistas factors.
    /// </summary>
    public CriterioSelectorsMultiVar ToCritSelMultiVar ()
    {
        CriterioSelectorsMultiVar iClone = new CriterioSelectorsMultiVar();
        iClone.lMIn = this.lMIn;
        iClone.lMax = this.lMax;
       
        iClone.filtroVar = this.filtroVar;

        iClone.varP_elemsMax = this.varP_elemsMax;
        iClone.varC_elemsMax = this.varC_elemsMax;

        //digitsMin y Max sólo variarían en los modos Ex y Ef
        iClone.dtomxNoDD = this.dtomxNoDD;
        iClone.dtomxDD = this.dtomxDD;
        iClone.digitsMin = this.digitsMin;
        iClone.digitsMax = this.digitsMax;
        //factorPL y maxDfLogMax son iguales que en multi critsel...

        //este de propsAdicMin no sé si es necesario que sea multivar o no
        //en gener, mejor que sea multi... lo dejamos así aunque sea siempre igual y así cambiamos después si fuera necesario
        iClone.propsAdicMin = this.propsAdicMin;
        iClone.propsExtraMin = this.propsExtraMin;

        //noIds y enIds según ellas mismas
        iClone.noIds = this.noIds;
        iClone.enIds = this.enIds;

        iClone.deF = this.deF;
        iClone.dtpc = this.dtpc;
        
        iClone.p_elemsMin = this.p_elemsMin;
        iClone.p_elemsMax = this.p_elemsMax;
        iClone.p_dtMin = this.p_dtMin;
        iClone.p_dtMax = this.p_dtMax;
        iClone.p_dfMax = this.p_dfMax;
        iClone.p_dFLogMax = this.p_dFLogMax;
        iClone.p_eFmin = this.p_eFmin;

        iClone.c_elemsMin = this.c_elemsMin;
        iClone.c_elemsMax = this.c_elemsMax;
        iClone.c_dtMin = this.c_dtMin;
        iClone.c_dtMax = this.c_dtMax;
        iClone.c_dfMax = this.c_dfMax;
        iClone.c_dFLogMax = this.c_dFLogMax;
        iClone.c_eFmin = this.c_eFmin;

        iClone.incrEPmin = this.incrEPmin;
        iClone.incrEPmax = this.incrEPmax;
        iClone.incrECmin = this.incrECmin;
        iClone.incrECmax = this.incrECmax;

        iClone.allowAddEf = this.allowAddEf;
        iClone.allowElimDf = this.allowElimDf;

        return iClone;
    }

    /// <summary>
    /// Copies only the pistas and factor group, the fields set at the end of the constructor.
    /// </summary>
    public CriteriosLogicos ToCriteriosLogicos()
    {
        CriteriosLogicos cLog = new CriteriosLogicos();

        cLog.factorSinPi = this.factorSinPi;
        cLog.factorPistas1x1 = this.factorPistas1x1;
        cLog.factorPistas1x3 = this.factorPistas1x3;
        cLog.factorPistas1x2 = this.factorPistas1x2;
        cLog.allowPistas1x1Trues = this.allowPistas1x1Trues;
        cLog.allowPistas1x31T2F = this.allowPistas1x31T2F;
        cLog.factorStart2Props = this.factorStart2Props;
        cLog.allowStartTrues = this.allowStartTrues;

        cLog.factorNumPistasEfs = this.factorNumPistasEfs;

        cLog.factorEfToDFL = this.factorEfToDFL;
        cLog.factorLinfoDoble = this.factorLinfoDoble;

        return cLog;
    }

    /// <summary>
    /// Names are compared with ==, so matching is exact and case-sensitive, and "lMIn" keeps its
    /// capital I. An unknown name, or the name of a field that is not an int or bool, changes
    /// nothing and raises no error. The three bool fields become true only for 1; 0, 2 and -1 all
    /// give false.
    /// </summary>
    public void SetValue(string qVar, int qValue)
	{
		if (qVar == "pasosMin")
			pasosMin = qValue;
        else if (qVar == "pasosMax")
            pasosMax = qValue;
        else if (qVar == "lMIn")
            lMIn = qValue;
        else if (qVar == "lMax")
            lMax = qValue;
        else if (qVar == "factorPL")
            factorPL = qValue;
        else if (qVar == "varP_elemsMax")
            varP_elemsMax = qValue;
        else if (qVar == "varC_elemsMax")
            varC_elemsMax = qValue;
        else if (qVar == "dtomPctgMin")
            dtomPctgMin = qValue;
        else if (qVar == "dtomPctgMax")
            dtomPctgMax = qValue;
        else if (qVar == "minDfLogMin")
            minDfLogMin = qValue;
        else if (qVar == "maxDfLogMax")
            maxDfLogMax = qValue;
        else if (qVar == "factorTF")
            factorTF = qValue;
        else if (qVar == "digitsMin")
            digitsMin = qValue;
        else if (qVar == "digitsMax")
            digitsMax = qValue;
        else if (qVar == "propsAdicMin")
            propsAdicMin = qValue;
        else if (qVar == "propsExtraMin")
            propsExtraMin = qValue;
        else if (qVar == "filtrarXadic")
            filtrarXadic = (qValue == 1);
        else if (qVar == "usePesos")
            usePesos = (qValue == 1);
        else if (qVar == "deF")
            deF = qValue;
        else if (qVar == "dtpc")
            dtpc = qValue;
        else if (qVar == "dtomAllds")
            dtomAllds = (qValue == 1);
        else if (qVar == "dtMin")
            dtMin = qValue;
        else if (qVar == "dtMax")
            dtMax = qValue;
        else if (qVar == "dfMin")
            dfMin = qValue;
        else if (qVar == "dfLogMin")
            dfLogMin = qValue;
        else if (qVar == "dFLogMax")
            dFLogMax = qValue;
        else if (qVar == "nPropsMin")
            nPropsMin = qValue;
        else if (qVar == "nPropsMax")
            nPropsMax = qValue;
        else if (qVar == "p_elemsMin")
            p_elemsMin = qValue;
        else if (qVar == "p_elemsMax")
            p_elemsMax = qValue;
        else if (qVar == "p_dtMin")
            p_dtMin = qValue;
        else if (qVar == "p_dtMax")
            p_dtMax = qValue;
        else if (qVar == "p_dfMax")
            p_dfMax = qValue;
        else if (qVar == "p_dFLogMax")
            p_dFLogMax = qValue;
        else if (qVar == "c_elemsMin")
            c_elemsMin = qValue;
        else if (qVar == "c_elemsMax")
            c_elemsMax = qValue;
        else if (qVar == "c_dtMin")
            c_dtMin = qValue;
        else if (qVar == "c_dtMax")
            c_dtMax = qValue;
        else if (qVar == "c_dfMax")
            c_dfMax = qValue;
        else if (qVar == "c_dFLogMax")
            c_dFLogMax = qValue;
        else if (qVar == "allowAddEf")
            allowAddEf = qValue;
        else if (qVar == "allowElimDf")
            allowElimDf = qValue;
        else if (qVar == "incrEPmin")
            incrEPmin = qValue;
        else if (qVar == "incrEPmax")
            incrEPmax = qValue;
        else if (qVar == "incrECmin")
            incrECmin = qValue;
        else if (qVar == "incrECmax")
            incrECmax = qValue;
        else if (qVar == "repoid")
            repoid = qValue;

        else if (qVar == "factorSinPi")
            factorSinPi = qValue;
        else if (qVar == "factorPistas1x1")
            factorPistas1x1 = qValue;
        else if (qVar == "factorPistas1x3")
            factorPistas1x3 = qValue;
        else if (qVar == "factorPistas1x2")
            factorPistas1x2 = qValue;
        else if (qVar == "allowPistas1x1Trues")
            allowPistas1x1Trues = qValue;
        else if (qVar == "allowPistas1x31T2F")
            allowPistas1x31T2F = qValue;
        else if (qVar == "factorStart2Props")
            factorStart2Props = qValue;
        else if (qVar == "allowStartTrues")
            allowStartTrues = qValue;

        else if (qVar == "factorNumPistasEfs")
            factorNumPistasEfs = qValue;

        else if (qVar == "factorEfToDFL")
            factorEfToDFL = qValue;
        else if (qVar == "factorLinfoDoble")
            factorLinfoDoble = qValue;
        
    }
	/// <summary>
	/// Same rules as the int overload, applied to the four string fields. The value is stored as
	/// given, including null.
	/// </summary>
	public void SetValue(string qVar, string qValue)
	{
		if (qVar == "noIds")
			noIds = qValue;
        else if (qVar == "enIds")
            enIds = qValue;
        else if (qVar == "p_eFmin")
            p_eFmin = qValue;
        else if (qVar == "c_eFmin")
            c_eFmin = qValue;
    }
	/// <summary>
	/// Each enum overload sets only the names it lists. Any other name, including a valid name of
	/// another type, is ignored.
	/// </summary>
	public void SetValue(string qVar, SeleccDtoM qValue)
	{
        if (qVar == "dtomxNoDD")
            dtomxNoDD = qValue;
        else if (qVar == "dtomxDD")
            dtomxDD = qValue;
	}
	public void SetValue(string qVar, SeleccVar qValue)
	{
		if (qVar == "filtroVar")
			filtroVar = qValue;
	}
	public void SetValue(string qVar, ModoRepo qValue)
	{
		if (qVar == "modorepo")
			modorepo = qValue; 
	}
	public void SetValue(string qVar, GameReposTag qValue)
	{
		if (qVar == "repotagS")
			repotagS = qValue; 
        else if (qVar == "repotagD")
            repotagD = qValue;
    }

    /// <summary>
    /// Returns "int", "bool", "string" or the enum type name of the field called qVar, which tells
    /// which SetValue overload accepts it. An unknown name gives string.Empty.
    /// </summary>
    public string GetTipoVar(string qVar)
    {
        string varIntList = ";pasosMin;pasosMax;lMIn;lMax;factorPL;varP_elemsMax;varC_elemsMax;dtomPctgMin;dtomPctgMax;minDfLogMin;maxDfLogMax;factorTF;digitsMin;digitsMax;propsAdicMin;propsExtraMin;deF;dtpc;dtMin;dtMax;dfMin;dfLogMin;dFLogMax;nPropsMin;nPropsMax;p_elemsMin;p_elemsMax;p_dtMin;p_dtMax;p_dfMax;p_dFLogMax;c_elemsMin;c_elemsMax;c_dtMin;c_dtMax;c_dfMax;c_dFLogMax;allowAddEf;allowElimDf;incrEPmin;incrEPmax;incrECmin;incrECmax;repoid;factorSinPi;factorPistas1x1;factorPistas1x3;factorPistas1x2;allowPistas1x1Trues;allowPistas1x31T2F;factorStart2Props;allowStartTrues;factorNumPistasEfs;factorEfToDFL;factorLinfoDoble;";
        string varBoolList = ";filtrarXadic;usePesos;dtomAllds;";
        string varStringList = ";noIds;enIds;p_eFmin;c_eFmin;";
        string varSeleccDtoMList = ";dtomxNoDD;dtomxDD;";
        string varSeleccVarList = ";filtroVar;";
        string varModoRepoList = ";modorepo;";
        string varGameReposTag = ";repotagS;repotagD;";
        string testStr = qVar;

        // Wrapping the name in ';' makes it match only a whole entry of the lists above, never
        // part of a longer name. For example, "dfMax" is not a field, but without the wrapping it
        // would be found inside "p_dfMax" and reported as "int". With the wrapping, ";dfMax;" is
        // not found, because "p_dfMax" is preceded by "_" in the list. Every list therefore has to
        // start and end with ';', and a new entry needs a ';' on both sides.
        testStr = ";" + testStr + ";";
            
        if (varIntList.IndexOf(testStr) >= 0)
            return "int";
        else if (varBoolList.IndexOf(testStr) >= 0)
            return "bool";
        else if (varStringList.IndexOf(testStr) >= 0)
            return "string";
        else if (varSeleccDtoMList.IndexOf(testStr) >= 0)
            return "SeleccDtoM";
        else if (varSeleccVarList.IndexOf(testStr) >= 0)
            return "SeleccVar";
        else if (varModoRepoList.IndexOf(testStr) >= 0)
            return "ModoRepo";
        else if (varGameReposTag.IndexOf(testStr) >= 0)
            return "GameReposTag";
        else
            return string.Empty;
    }

    /// <summary>
    /// For an unknown name this returns -999, which cannot be told apart from a field that actually
    /// holds -999. Call GetTipoVar first when the name is not fixed. It answers exactly the names
    /// that GetTipoVar lists as "int".
    /// </summary>
    public int GetInt(string qVar)
    {
        if (qVar == "pasosMin")
            return pasosMin;
        else if (qVar == "pasosMax")
            return pasosMax;
        else if (qVar == "lMIn")
            return lMIn;
        else if (qVar == "lMax")
            return lMax;
        else if (qVar == "factorPL")
            return factorPL;
        else if (qVar == "varP_elemsMax")
            return varP_elemsMax;
        else if (qVar == "varC_elemsMax")
            return varC_elemsMax;
        else if (qVar == "dtomPctgMin")
            return dtomPctgMin;
        else if (qVar == "dtomPctgMax")
            return dtomPctgMax;
        else if (qVar == "minDfLogMin")
            return minDfLogMin;
        else if (qVar == "maxDfLogMax")
            return maxDfLogMax;
        else if (qVar == "factorTF")
            return factorTF;
        else if (qVar == "digitsMin")
            return digitsMin;
        else if (qVar == "digitsMax")
            return digitsMax;
        else if (qVar == "propsAdicMin")
            return propsAdicMin;
        else if (qVar == "propsExtraMin")
            return propsExtraMin;
        else if (qVar == "deF")
            return deF;
        else if (qVar == "dtpc")
            return dtpc;
        else if (qVar == "dtMin")
            return dtMin;
        else if (qVar == "dtMax")
            return dtMax;
        else if (qVar == "dfMin")
            return dfMin;
        else if (qVar == "dfLogMin")
            return dfLogMin;
        else if (qVar == "dFLogMax")
            return dFLogMax;
        else if (qVar == "nPropsMin")
            return nPropsMin;
        else if (qVar == "nPropsMax")
            return nPropsMax;
        else if (qVar == "p_elemsMin")
            return p_elemsMin;
        else if (qVar == "p_elemsMax")
            return p_elemsMax;
        else if (qVar == "p_dtMin")
            return p_dtMin;
        else if (qVar == "p_dtMax")
            return p_dtMax;
        else if (qVar == "p_dfMax")
            return p_dfMax;
        else if (qVar == "p_dFLogMax")
            return p_dFLogMax;
        else if (qVar == "c_elemsMin")
            return c_elemsMin;
        else if (qVar == "c_elemsMax")
            return c_elemsMax;
        else if (qVar == "c_dtMin")
            return c_dtMin;
        else if (qVar == "c_dtMax")
            return c_dtMax;
        else if (qVar == "c_dfMax")
            return c_dfMax;
        else if (qVar == "c_dFLogMax")
            return c_dFLogMax;
        else if (qVar == "allowAddEf")
            return allowAddEf;
        else if (qVar == "allowElimDf")
            return allowElimDf;
        else if (qVar == "incrEPmin")
            return incrEPmin;
        else if (qVar == "incrEPmax")
            return incrEPmax;
        else if (qVar == "incrECmin")
            return incrECmin;
        else if (qVar == "incrECmax")
            return incrECmax;
        else if (qVar == "repoid")
            return repoid;

        else if (qVar == "factorSinPi")
            return factorSinPi;
        else if (qVar == "factorPistas1x1")
            return factorPistas1x1;
        else if (qVar == "factorPistas1x3")
            return factorPistas1x3;
        else if (qVar == "factorPistas1x2")
            return factorPistas1x2;
        else if (qVar == "allowPistas1x1Trues")
            return allowPistas1x1Trues;
        else if (qVar == "allowPistas1x31T2F")
            return allowPistas1x31T2F;
        else if (qVar == "factorStart2Props")
            return factorStart2Props;
        else if (qVar == "allowStartTrues")
            return allowStartTrues;

        else if (qVar == "factorNumPistasEfs")
            return factorNumPistasEfs;

        else if (qVar == "factorEfToDFL")
            return factorEfToDFL;
        else if (qVar == "factorLinfoDoble")
            return factorLinfoDoble;
                
        return -999;
    }

    /// <summary>
    /// For an unknown name this returns false, which is the same answer as a stored false.
    /// </summary>
    public bool GetBool(string qVar)
    {
        if (qVar == "filtrarXadic")
            return filtrarXadic;
        else if (qVar == "usePesos")
            return usePesos;
        else if (qVar == "dtomAllds")
            return dtomAllds;

        return false;
    }

    /// <summary>
    /// The values come out in the same order as the columns of CabeceraToString. Both strings end
    /// with a trailing ';', so the header and each row have the same number of separators. A new
    /// field has to go in at the same position in both. Enums are written by name and bools as
    /// "True" or "False".
    /// </summary>
    public string FormatToString()
    {
        //Devuelve el string con los datos formateados así dato1;dato2;dato3;...
        string stRes = pasosMin + ";" + pasosMax + ";" + lMIn + ";" + lMax
        + ";";
        stRes += filtroVar.ToString() + ";" + varP_elemsMax + ";" + varC_elemsMax + ";";
		// ToString("F2") on an int adds two decimals, so the default 100 is written as "100.00".
		// The decimal separator follows the current culture, giving "100,00" under a comma
		// culture. factorTF and factorPL below are written the same way, for example 50 as "50.00"
		// and 200 as "200.00".
		stRes += dtomPctgMin.ToString("F2") + ";" + dtomPctgMax.ToString("F2") + ";";
		stRes += dtomxNoDD.ToString() + ";" + dtomxDD.ToString() + ";";
		stRes += minDfLogMin + ";" + maxDfLogMax + ";" + factorTF.ToString("F2") + ";" + digitsMin
				+ ";" + digitsMax + ";"
				+ factorPL.ToString("F2") + ";" + propsAdicMin + ";" + propsExtraMin + ";" + allowPistasExtrasAdic + ";" + filtrarXadic.ToString() + ";";
		// Any ';' inside noIds or enIds becomes '+', so each of these fields still fills exactly
		// one column and the row stays aligned with CabeceraToString. Replace returns a new
		// string, so the stored fields keep their ';'. Both fields must be non-null here, or
		// Replace throws.
		stRes += noIds.Replace(';', '+') + ";" + enIds.Replace(';', '+') + ";" + usePesos.ToString() + ";"
                + deF + ";" + dtpc + ";" + dtomAllds.ToString() + ";" + dtMin + ";" + dtMax + ";" + dfMin + ";" + dfLogMin + ";" + dFLogMax + ";" + nPropsMin + ";" + nPropsMax + ";";
        
        stRes += p_elemsMin + ";" + p_elemsMax + ";" + p_dtMin + ";" + p_dtMax + ";" + p_dfMax + ";" + p_dFLogMax + ";" + p_eFmin + ";";
        stRes += c_elemsMin + ";" + c_elemsMax + ";" + c_dtMin + ";" + c_dtMax + ";" + c_dfMax + ";" + c_dFLogMax + ";" + c_eFmin + ";";

        stRes += incrEPmin.ToString() + ";" + incrEPmax.ToString() + ";" + incrECmin.ToString() + ";" + incrECmax.ToString() + ";"
               + modorepo.ToString() + ";" + repotagS.ToString() + ";" + repotagD.ToString() + ";" + repoid + ";"
               + allowAddEf + ";" + allowElimDf + ";"
               + factorSinPi + ";" + factorPistas1x1 + ";" + factorPistas1x3 + ";" + factorPistas1x2
               + ";" + allowPistas1x1Trues + ";" + allowPistas1x31T2F + ";" + factorStart2Props + ";" + allowStartTrues + ";"
               + factorNumPistasEfs + ";" + factorEfToDFL + ";" + factorLinfoDoble + ";";

        return stRes;
    }

    /// <summary>
    /// The column names follow the field order of FormatToString. Several differ from the field
    /// names (vPEmax, vCEmax, xnoDD, xDD, modoRepo, tagS, tagD, repoId1, allowElimDF), so these
    /// header names are not accepted by SetValue, GetInt or GetTipoVar.
    /// </summary>
    public string CabeceraToString()
    {
        //opción simple pienso a la sóla, aunque estoy dejando estof abierto para un futuro
        string cabecera = "pasosMin;pasosMax;lMIn;lMax;filtroVar;vPEmax;vCEmax;dtomPctgMin;dtomPctgMax" +
            ";xnoDD;xDD;minDfLogMin;maxDfLogMax;factorTF" +
            ";digitsMin;digitsMax;factorPL;propsAdicMin;propsExtraMin;allowPistasExtrasAdic;filtrarXadic;noIds;enIds;usePesos;deF" +
            ";dtpc;dtomAllds;dtMin;dtMax;dfMin;dfLogMin;dFLogMax;nPropsMin;nPropsMax;p_elemsMin;p_elemsMax;p_dtMin;p_dtMax;p_dfMax;p_dFLogMax;p_eFmin;c_elemsMin;c_elemsMax;c_dtMin;c_dtMax;c_dfMax;c_dFLogMax;c_eFmin" +
            ";incrEPmin;incrEPmax;incrECmin;incrECmax" +
            ";modoRepo;tagS;tagD;repoId1" +
            ";allowAddEf;allowElimDF"
            + ";factorSinPi;factorPistas1x1;factorPistas1x3;factorPistas1x2; allowPistas1x1Trues; allowPistas1x31T2F;factorStart2Props;allowStartTrues"
            + ";factorNumPistasEfs"
            + ";factorEfToDFL;factorLinfoDoble"
            + ";";

        return cabecera;
    }
    
}
/// <summary>
/// Holds a subset of the CriterioSelectors fields, with the same names and types; ToCritSelMultiVar
/// fills one from a CriterioSelectors.
/// </summary>
[System.Serializable]
public class CriterioSelectorsMultiVar
{
    public int digitsMin;
    public int digitsMax;

    public SeleccVar filtroVar;
    public int deF; //deuda fluidez, penalización establecida
    public int dtpc; //penalización +- 50% de subida/-bajada de tono respecto al T respuesta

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
    public string p_eFmin;

    public int c_elemsMin;
    public int c_elemsMax;
    public int c_dtMin;
    public int c_dtMax;
    public int c_dfMax;
    public int c_dFLogMax;
    public string c_eFmin;

    public int propsAdicMin;
    public int propsExtraMin;

    public int lMIn;
    public int lMax;

    public int incrEPmin; //incrementos a medias
    public int incrEPmax; //incrementos a medias
    public int incrECmin; //incrementos adicionales
    public int incrECmax; //incrementos adicionales

    public SeleccDtoM dtomxNoDD;
    public SeleccDtoM dtomxDD;

    public int allowAddEf;
    public int allowElimDf;

    /// <summary>
    /// These defaults equal the ones CriterioSelectors sets for the same fields, so a fresh
    /// instance of either class starts from the same values.
    /// </summary>
    public CriterioSelectorsMultiVar()
    {
        filtroVar = SeleccVar.all;
        varP_elemsMax = 10;
        varC_elemsMax = 4;

        dtomxNoDD = SeleccDtoM.normal;
        dtomxDD = SeleccDtoM.normal;

        digitsMin = 3;
        digitsMax = 6;
        propsAdicMin = 0;
        propsExtraMin = 0;
        lMIn = 0;
        lMax = 99;

        noIds = string.Empty;
        enIds = string.Empty;
        deF = -1; //deuda fluidez, penalización establecida
        dtpc = -1; //penalización +- 50% de subida/-bajada de tono respecto al T respuesta

        p_elemsMin = 0;
        p_elemsMax = 6;
        p_dtMin = 0;
        p_dtMax = 99;
        p_dfMax = 99;
        p_dFLogMax = 99;
        p_eFmin = string.Empty; //se puede pedir en la búsqueda (para buscar líneas) que sólo aparezcan ef que tengan esta dl[0]... OJO: implementación teórica, ésta y la anterior a la vez puede dar resultados impredecibles

        c_elemsMin = 0;
        c_elemsMax = 6;
        c_dtMin = 0;
        c_dtMax = 99;
        c_dfMax = 99;
        c_dFLogMax = 99;
        c_eFmin = string.Empty; //se puede pedir en la búsqueda (para buscar líneas) que sólo aparezcan ef que tengan esta dl[0]... OJO: implementación teórica, ésta y la anterior a la vez puede dar resultados impredecibles

        incrEPmin = 10;
        incrEPmax = 10;
        incrECmin = 4;
        incrECmax = 4;

        allowAddEf = 50;
        allowElimDf = 1;
    }

    /// <summary>
    /// Every field is copied on top of the constructor defaults. All of them are value types or
    /// strings, so the clone is independent of the original.
    /// </summary>
    public CriterioSelectorsMultiVar Clone()
    {
        CriterioSelectorsMultiVar iClone = new CriterioSelectorsMultiVar();

        iClone.filtroVar = this.filtroVar;

        iClone.varP_elemsMax = this.varP_elemsMax;
        iClone.varC_elemsMax = this.varC_elemsMax;

        //digitsMin y Max sólo variarían en los modos Ex y Ef
        iClone.dtomxNoDD = this.dtomxNoDD;
        iClone.dtomxDD = this.dtomxDD;
        iClone.digitsMin = this.digitsMin;
        iClone.digitsMax = this.digitsMax;
        //factorPL y maxDfLogMax son iguales que en multi critsel...

        //este de propsAdicMin no sé si es necesario que sea multivar o no
        //en gener, mejor que sea multi... lo dejamos así aunque sea siempre igual y así cambiamos después si fuera necesario
        iClone.propsAdicMin = this.propsAdicMin;
        iClone.propsExtraMin = this.propsExtraMin;
        iClone.lMIn = this.lMIn;
        iClone.lMax = this.lMax;

        //noIds y enIds según ellas mismas
        iClone.noIds = this.noIds;
        iClone.enIds = this.enIds;

        iClone.deF = this.deF;
        iClone.dtpc = this.dtpc;

        iClone.p_elemsMin = this.p_elemsMin;
        iClone.p_elemsMax = this.p_elemsMax;
        iClone.p_dtMin = this.p_dtMin;
        iClone.p_dtMax = this.p_dtMax;
        iClone.p_dfMax = this.p_dfMax;
        iClone.p_dFLogMax = this.p_dFLogMax;
        iClone.p_eFmin = this.p_eFmin;

        iClone.c_elemsMin = this.c_elemsMin;
        iClone.c_elemsMax = this.c_elemsMax;
        iClone.c_dtMin = this.c_dtMin;
        iClone.c_dtMax = this.c_dtMax;
        iClone.c_dfMax = this.c_dfMax;
        iClone.c_dFLogMax = this.c_dFLogMax;
        iClone.c_eFmin = this.c_eFmin;

        iClone.incrEPmin = this.incrEPmin;
        iClone.incrEPmax = this.incrEPmax;
        iClone.incrECmin = this.incrECmin;
        iClone.incrECmax = this.incrECmax;

        iClone.allowAddEf = this.allowAddEf;
        iClone.allowElimDf = this.allowElimDf;

        return iClone;
    }

    /// <summary>
    /// Only this class's fields are listed. Names found only in CriterioSelectors, such as pasosMin
    /// or factorPL, give string.Empty here.
    /// </summary>
    public string GetTipoVar(string qVar)
    {
        string varIntList = ";digitsMin;digitsMax;deF;dtpc;" +
            "varP_elemsMax;varC_elemsMax;" +
            "p_elemsMin;p_elemsMax;p_dtMin;p_dtMax;p_dfMax;p_dFLogMax;" +
            "c_elemsMin;c_elemsMax;c_dtMin;c_dtMax;c_dfMax;c_dFLogMax;propsAdicMin;propsExtraMin;lMIn;lMax;" +
            "incrEPmin;incrEPmax;incrECmin;incrECmax;allowAddEf;allowElimDf;";
        // An empty list holds no entries. IndexOf of a non-empty string in string.Empty is -1, so
        // the bool, ModoRepo and GameReposTag branches below never match for this class.
        string varBoolList = string.Empty;
        string varStringList = ";noIds;enIds;p_eFmin;c_eFmin;";
        string varSeleccDtoMList = ";dtomxNoDD;dtomxDD;";
        string varSeleccVarList = ";filtroVar;";
        string varModoRepoList = string.Empty;
        string varGameReposTag = string.Empty;
        string testStr = qVar;

        // Same whole-entry matching as in CriterioSelectors.GetTipoVar, so ";lMIn;" cannot match
        // inside a longer name. A null qVar becomes ";;", which no list contains, so it gives
        // string.Empty.
        testStr = ";" + testStr + ";";

        if (varIntList.IndexOf(testStr) >= 0)
            return "int";
        else if (varStringList.IndexOf(testStr) >= 0)
            return "string";
        else if (varSeleccDtoMList.IndexOf(testStr) >= 0)
            return "SeleccDtoM";
        else if (varSeleccVarList.IndexOf(testStr) >= 0)
            return "SeleccVar";
        else if (varBoolList.IndexOf(testStr) >= 0)
            return "bool";
        else if (varModoRepoList.IndexOf(testStr) >= 0)
            return "ModoRepo";
        else if (varGameReposTag.IndexOf(testStr) >= 0)
            return "GameReposTag";
        else
            return string.Empty;
    }

    /// <summary>
    /// Same layout rule as in CriterioSelectors: the order must match this class's
    /// CabeceraToString. Unlike there, neither the row nor the header ends with ';'. noIds and
    /// enIds must be non-null for Replace.
    /// </summary>
    public string FormatToString()
    {
        //Devuelve el string con los datos formateados así dato1;dato2;dato3;...
        string stRes = filtroVar.ToString() +
            ";" + varP_elemsMax + ";" + varC_elemsMax +
            ";" + dtomxNoDD.ToString() + ";" + dtomxDD.ToString()+
            ";" + digitsMin + ";" + digitsMax + ";" + propsAdicMin + ";" + propsExtraMin +
            ";" + noIds.Replace(';', '+') + ";" + enIds.Replace(';', '+') +
            ";" + deF + ";" + dtpc +
            ";" + lMIn + ";" + lMax
                + ";" + p_elemsMin + ";" + p_elemsMax + ";" + p_dtMin + ";" + p_dtMax + ";" + p_dfMax + ";" + p_dFLogMax + ";" + p_eFmin
                +";" + c_elemsMin + ";" + c_elemsMax + ";" + c_dtMin + ";" + c_dtMax + ";" + c_dfMax + ";" + c_dFLogMax + ";" + c_eFmin
                + ";" + incrEPmin.ToString() + ";" + incrEPmax.ToString() + ";" + incrECmin.ToString() + ";" + incrECmax.ToString()
                + ";" + allowAddEf + ";" + allowElimDf;

        return stRes;
    }

    /// <summary>
    /// The column order matches FormatToString above. "lMin" here differs in case from the field
    /// lMIn.
    /// </summary>
    public string CabeceraToString()
    {
        //opción simple pienso a la sóla, aunque estoy dejando estof abierto para un futuro
        string cabecera = "filtroVar" +
            ";vPEmax;vCEmax" +
            ";xnoDD;xDD"+
            ";digitsMin;digitsMax;propsAdicMin;propsExtraMin" +
            ";noIds;enIds;deF" +
            ";dtpc"+
            ";lMin;lMax" +
            ";p_elemsMin;p_elemsMax;p_dtMin;p_dtMax;p_dfMax;p_dFLogMax;p_eFmin" +
                                        ";c_elemsMin;c_elemsMax;c_dtMin;c_dtMax;c_dfMax;c_dFLogMax;c_eFmin" +
                                        ";incrEPmin;incrEPmax;incrECmin;incrECmax;allowAddEf" +
            ";allowElimDf";

        return cabecera;
    }



}
