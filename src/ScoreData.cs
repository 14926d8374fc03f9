/*
 * Carries score state: which circuit, grade, circle and level, the game, grade and circuit points,
 * their previous values and flags for new results and high scores. It is a plain holder with no
 * logic. Both constructors only assign fields.
 */
using UnityEngine;

[System.Serializable]
public class ScoreData
{
    public int circuito;
    public int grado;
    public int circ;
    public int lev;
    public int numLevsEnCirc;
    public int gamePuntos;
    public int gradePuntos;
    public int ctoPuntos;
    public int gradeStar;

    /// <summary>
    /// The Prev fields sit beside the current points so both the old and the new value can be held
    /// together.
    /// </summary>
    public int gamePuntosPrev;
    public int gradePuntosPrev;
    public int ctoPuntosPrev;
    public int gradeNews;
    public int gradeNewStar;
    public int gradoToShow;
    public int ctoNews;
    public bool hsW;
    public bool hsR;
    public bool hsF;

    public ScoreData() {
        circuito = 0;
        grado = 0;
        circ = 0;
        lev = 0;
        // numLevsEnCirc defaults to 1, unlike the other counters, which start at 0.
        numLevsEnCirc = 1;
        gamePuntos = 0;
        gradePuntos = 0;
        ctoPuntos = 0;
        
        gamePuntosPrev = 0;
        gradePuntosPrev = 0;
        ctoPuntosPrev = 0;
        gradeStar = 0;
        gradeNews = 0;
        gradeNewStar = 0;
        gradoToShow = 0;
        ctoNews = 0;
        hsW = false;
        hsR = false;
        hsF = false;
    }
    /// <summary>
    /// In the parameter list, gradeStar follows the three Prev values, although it is declared
    /// before them. Positional callers must follow this parameter order, not the field order.
    /// </summary>
    public ScoreData(int circuito, int grado, int circ, int lev, int numLevsEnCirc, int gamePuntos, int gradePuntos, int ctoPuntos, int gamePuntosPrev, int gradePuntosPrev, int ctoPuntosPrev,int gradeStar, int gradeNews, int gradeNewStar, int gradoToShow, int ctoNews, bool hsW, bool hsR, bool hsF) {
        this.circuito = circuito;
        this.grado = grado;
        this.circ = circ;
        this.lev = lev;
        this.numLevsEnCirc = numLevsEnCirc;
        this.gamePuntos = gamePuntos;
        this.gradePuntos = gradePuntos;
        this.ctoPuntos = ctoPuntos;
        this.gradeStar = gradeStar;

        this.gamePuntosPrev = gamePuntosPrev;
        this.gradePuntosPrev = gradePuntosPrev;
        this.ctoPuntosPrev = ctoPuntosPrev;
        this.gradeNews = gradeNews;
        this.gradeNewStar = gradeNewStar;
        this.gradoToShow = gradoToShow;
        this.ctoNews = ctoNews;
        this.hsW = hsW;
        this.hsR = hsR;
        this.hsF = hsF;

    }
}
