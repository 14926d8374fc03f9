using UnityEngine;

[System.Serializable]
public class ResultadoGruposSelectorsSol
{
    public GrupoSelectorsSolDoble grupo;
	public int pcdTmin;				// valores minimo de tiempo
	public int pcdTmax;				// valores máximo de tiempo
	public int dTmin;				// valores de tiempo después de ajustes
	public int dTmax;				// valores de tiempo después de ajustes
	public int dFmin_p;				// decrecimientos por defecto de fuerza en cada nivel
	public int dFmin_c;				// decrecimientos por defecto de fuerza en cada nivel y para cada ventana
	public int dFmin;				// decrecimiento final
	public int dfLogMin;		// valor mínimo de logaritmo para fuerzas
	public int dFLogMax;		// valor máximo de logaritmo para fuerzas
	public int bonusMin;			// bonus por número de propiedades repetidas
	public int bonusMax;			// bonus máximo por número de propiedades repetidas
	public int peso;				// pesos asignados a los distintos parámetros
	public int nPropsMin;			// valores mínimo de propiedades visibles en ventana de solucion
	public int nPropsMax;			// valor máximo de propiedades visibles en ventana de solución
	public int pasosMin;			// pasos mínimos para la resolución del juego
	public int pasosMax;			// pasos máximos para la resolución del juego
	public int lMin;				// longitud de P utilizada para la resolución
	public int lMax;				// longitud de P utilizada para la resolución
	public int dFAdicMax;			// decremento máximo de fuerza permitido
	public int rdT;					// razón/ratio de tiempo (permite comparar los juegos según tiempo)
	public int rDf;					// razón/ratio de fuerza decreciente (permite comparar los juegos según fuerza decreciente)
	public int rDfLog;			// razón/ratio de fuerza decreciente con logaritmo (permite comparar los juegos según fuerza decreciente)
	public int rPasos;				// razón/ratio de pasos necesarios para resolver el juego (permite comparar los juegos según pasos para resolver)
	public int rLprops;				// razón/ratio entre longitud de P / nº de propiedades visibles
	public int rPeF;				// razón/ratio entre paso / falta de cobertura de la fuerza decreciente
	public int rCeF;				// razón/ratio entre componente / falta de cobertura de la fuerza decreciente
	public string rPI;			// Razón de error para facilitar su identificación
	public ArrayListDuplas listDuplasT;

    /// <summary>
    /// grupo starts null, so both format methods return the placeholder text until it is set.
    /// </summary>
    public ResultadoGruposSelectorsSol()
    {
        grupo = null;
        pcdTmin = 0;
        pcdTmax = 0;
        dTmin = 0;
        dTmax = 0;
        dFmin_p = 0;
        dFmin_c = 0;
        dFmin = 0;
        dfLogMin = 0;
        dFLogMax = 0;
        bonusMin = 0;
        bonusMax = 0;
        peso = 0;
        nPropsMin = 0;
        nPropsMax = 0;
        pasosMin = 0;
        pasosMax = 0;
        lMin = 0;
        lMax = 0;
        dFAdicMax = 0;
        rdT = 0;
        rDf = 0;
        rDfLog = 0;
        rPasos = 0;
        rLprops = 0;
        rPeF = 0;
        rCeF = 0;
        rPI = "*";
    }

    public ResultadoGruposSelectorsSol Clone()
    {
        ResultadoGruposSelectorsSol ret = new ResultadoGruposSelectorsSol();
        // grupo is shared by reference, not copied, so both results point to the same group.
        ret.grupo = this.grupo;
        ret.pcdTmin = this.pcdTmin;
        ret.pcdTmax = this.pcdTmax;
        ret.dTmin = this.dTmin;
        ret.dTmax = this.dTmax;
        ret.dFmin_p = this.dFmin_p;
        ret.dFmin_c = this.dFmin_c;
        ret.dFmin = this.dFmin;
        ret.dfLogMin = this.dfLogMin;
        ret.dFLogMax = this.dFLogMax;
        ret.bonusMin = this.bonusMin;
        ret.bonusMax = this.bonusMax;
        ret.peso = this.peso;
        ret.nPropsMin = this.nPropsMin;
        ret.nPropsMax = this.nPropsMax;
        ret.pasosMin = this.pasosMin;
        ret.pasosMax = this.pasosMax;
        ret.lMin = this.lMin;
        ret.lMax = this.lMax;
        ret.dFAdicMax = this.dFAdicMax;
        ret.rdT = this.rdT;
        ret.rDf = this.rDf;
        ret.rDfLog = this.rDfLog;
        ret.rPasos = this.rPasos;
        ret.rLprops = this.rLprops;
        ret.rPeF = this.rPeF;
        ret.rCeF = this.rCeF;
        ret.rPI = this.rPI;
        return ret;
    }

    /// <summary>
    /// Builds one semicolon-separated row. The field order must match CabeceraToString, or columns
    /// and headers drift apart.
    /// </summary>
    public string FormatToString()
    {
        // With no group the result is a single text field instead of a full row.
        if (grupo == null) return "grupo no valido";

        return grupo.FormatToString() + ";" + pcdTmin + ";" + pcdTmax + ";" + dTmin + ";" + dTmax + ";" + dFmin_p + ";" + 
            dFmin_c + ";" + dFmin + ";" + dfLogMin + ";" + dFLogMax + ";" + bonusMin + ";" + bonusMax + ";" + peso + ";" + nPropsMin + ";" + nPropsMax + ";" + 
            pasosMin + ";" + pasosMax + ";" + lMin + ";" + lMax + ";" + dFAdicMax + ";" + rdT + ";" + rDf + ";" + rDfLog + ";" + rPasos + ";" + rLprops + ";" + rPeF + ";" +
            rCeF + ";" + rPI;

    }
    public string CabeceraToString()
    {
        if (grupo == null) return "grupo no valido";

        // Header names follow the same order as the values in FormatToString; change both
        // together.
        return grupo.CabeceraToString() + ";pcdTmin;pcdTmax;dTmin;dTmax;dFmin_p;dFmin_c;dFmin;dfLogMin;dFLogMax;bonusMin;bonusMax;peso;nPropsMin;nPropsMax;pasosMin;pasosMax;lMin;lMax;dFAdicMax;rdT;rDf;rDfLog;rPasos;rLprops;rPeF;rCeF;rPI";

    }

}
