/*
 * Top of a nested tree: a circuit holds grades, a grade holds circles, a circle holds levels. Each
 * constructor passes its counts, criteria, colors and direction down into the child constructors.
 * The game and point totals are products of the counts, taken once at construction. Changing a
 * count later leaves the totals and the grade array unchanged. Clone copies the whole tree through
 * each child's Clone. It can also cut out one grade and return it as a one-grade circuit whose
 * counts and totals come from that grade.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Circuit {
    public string uName;
    public int uid;
    public string owner;
    public int idSpriteCto;
    public int idCelebGrade;
    public int idCelebCircuit;
    public CriterioMst critMst;
    public int numGradesEnCircuit;
    public int numCirclesEnGrade;
    public int numLevelsEnCircle;
    public int numGamesEnLevel;
    public CriteriosGame critGame;
    /// <summary>
    /// These are derived values, kept in step with the counts only by the constructors and Clone.
    /// </summary>
    public int totGamesEnCircuit;
    public int totPuntosEnCircuit;
    public string idUrlBadges;
    public int idSpritesBadge;
    public int idSpritesCircles;
    public int idSpritesCirclesFx;
    public rgba fondoCircles;
    public rgba frontCirclese;
    public rgba fxCirclese;
    public bool clockwise;

    public Grade[] grades;

    public Circuit() {
        uName = "no circuit title";
        uid = 0;
        owner = "no owner";
        idSpriteCto = 0;
        idCelebGrade = 0;
        idCelebCircuit = 0;
        critMst = new CriterioMst();
        numGradesEnCircuit = 3;
        numCirclesEnGrade = 3;
        numLevelsEnCircle = 3;
        numGamesEnLevel = 3;
        critGame = new CriteriosGame();
        // 81 is 3 grades × 3 circles × 3 levels × 3 games. 81000 is fixed here rather than
        // computed from critGame.
        totGamesEnCircuit = 81;
        totPuntosEnCircuit = 81000;
        idUrlBadges = string.Empty;
        idSpritesBadge = 0;
        idSpritesCircles = 0;
        idSpritesCirclesFx = 1;
        fondoCircles = new rgba(98, 98, 98, 255);
        frontCirclese = new rgba(31, 131, 225, 255);
        fxCirclese = new rgba(31, 131, 225, 128);
        clockwise = true;
        grades = new Grade[numGradesEnCircuit];
        for (int g = 0; g < numGradesEnCircuit; g++) {
            // Grade g gets g as its sprite id, so default grades are numbered 0, 1, 2.
            grades[g] = new Grade(idCelebGrade, g, critMst, numCirclesEnGrade, numLevelsEnCircle, numGamesEnLevel, critGame, fondoCircles, frontCirclese, fxCirclese, clockwise);
        }

    }
    public Circuit(int uid, string uName, string owner, int idSpriteCto, int idCelebGrade, int idCelebCircuit, CriterioMst criterioMst,
            int numGradesEnCircuit, int numCirclesEnGrade, int numLevelsEnCircle, int numGamesEnLevel,
            CriteriosGame critGame, string idUrlBadges, int idSpritesBadge, int idSpritesCircles, int idSpritesCirclesFx,
            rgba fondoCircles, rgba frontCirclese, rgba fxCirclese, bool clockwise) {
        this.uid = uid;
        this.uName = uName;
        this.owner = owner;
        this.idSpriteCto = idSpriteCto;
        this.idCelebGrade = idCelebGrade;
        this.idCelebCircuit = idCelebCircuit;
        this.critMst = criterioMst.Clone();
        this.numGradesEnCircuit = numGradesEnCircuit;
        this.numCirclesEnGrade = numCirclesEnGrade;
        this.numLevelsEnCircle = numLevelsEnCircle;
        this.numGamesEnLevel = numGamesEnLevel;
        this.critGame = critGame.Clone();
        totGamesEnCircuit = numGradesEnCircuit * numCirclesEnGrade * numLevelsEnCircle * numGamesEnLevel;
        // For example, 2 grades × 3 circles × 3 levels × 4 games = 72 games. With puntosGame 1000
        // that is 72000 points.
        totPuntosEnCircuit = numGradesEnCircuit * numCirclesEnGrade * numLevelsEnCircle * numGamesEnLevel * critGame.puntosGame;
        this.idUrlBadges = idUrlBadges;
        this.idSpritesBadge = idSpritesBadge;
        this.idSpritesCircles = idSpritesCircles;
        this.idSpritesCirclesFx = idSpritesCirclesFx;
        // All three colors must be non-null, because each one is cloned.
        this.fondoCircles = fondoCircles.Clone();
        this.frontCirclese = frontCirclese.Clone();
        this.fxCirclese = fxCirclese.Clone();
        this.clockwise = clockwise;
        grades = new Grade[numGradesEnCircuit];
        for (int g = 0; g < numGradesEnCircuit; g++) {
            // The grades get this circuit's own copies of the criteria and colors, and the Grade
            // constructor clones them again.
            grades[g] = new Grade(idCelebGrade, g, critMst, numCirclesEnGrade, numLevelsEnCircle, numGamesEnLevel, critGame, fondoCircles, frontCirclese, fxCirclese, clockwise);
        }


    }

    /// <summary>
    /// If kgrado is outside 0..numGradesEnCircuit-1 (the default -1 is), the whole circuit is
    /// copied. Otherwise only that grade is copied. creaGrSpId sets each copied grade's sprite id
    /// to its original index; passing -1 keeps the existing id.
    /// </summary>
    public Circuit Clone(int kgrado = -1, bool creaGrSpId = false) {
        // Starting from the default constructor builds a throwaway three-grade tree; grades and
        // counts are replaced below.
        Circuit ret = new Circuit();

        ret.uid = uid;
        ret.uName = uName;
        ret.owner = owner;
        ret.idSpriteCto = idSpriteCto;
        ret.idCelebGrade = idCelebGrade;
        ret.idCelebCircuit = idCelebCircuit;
        ret.critMst = critMst.Clone();
        ret.critGame = critGame.Clone();
        ret.idUrlBadges = idUrlBadges;
        ret.idSpritesBadge = idSpritesBadge;
        ret.idSpritesCircles = idSpritesCircles;
        ret.idSpritesCirclesFx = idSpritesCirclesFx;
        ret.fondoCircles = fondoCircles.Clone();
        ret.frontCirclese = frontCirclese.Clone();
        ret.fxCirclese = fxCirclese.Clone();
        ret.clockwise = clockwise;

        if (kgrado < 0 || kgrado >= numGradesEnCircuit) {
            ret.grades = new Grade[numGradesEnCircuit];
            for (int g = 0; g < numGradesEnCircuit; g++) {
                ret.grades[g] = grades[g].Clone(creaGrSpId ? g : -1);
            }
            ret.numGradesEnCircuit = numGradesEnCircuit;
            ret.numCirclesEnGrade = numCirclesEnGrade;
            ret.numLevelsEnCircle = numLevelsEnCircle;
            ret.numGamesEnLevel = numGamesEnLevel;
            ret.totGamesEnCircuit = totGamesEnCircuit;
            ret.totPuntosEnCircuit = totPuntosEnCircuit;
        } else {
            // Example: for kgrado 1 of a 3-grade circuit, the result has one grade, a copy of
            // grades[1]. Its counts come from that grade, and totGamesEnCircuit equals that
            // grade's totGamesEnGrade, e.g. 27.
            ret.numGradesEnCircuit = 1;
            ret.grades = new Grade[1];
            ret.grades[0] = grades[kgrado].Clone(creaGrSpId ? kgrado : -1);
            ret.numCirclesEnGrade = ret.grades[0].numCirclesEnGrade;
            ret.numLevelsEnCircle = ret.grades[0].numLevelsEnCircle;
            ret.numGamesEnLevel = ret.grades[0].numGamesEnLevel;
            ret.totGamesEnCircuit = ret.grades[0].totGamesEnGrade;
            ret.totPuntosEnCircuit = ret.grades[0].totPuntosEnGrade;
        }
        return ret;
    }
}
