/*
 * One grade of a circuit: a set of circles, each built from the same level and game counts. It
 * also holds the point thresholds for three star ratings. Those thresholds start from the grade's
 * total points and subtract penalties from critGame per life used and per hint. Clone copies the
 * circles one by one and can give the copy a new sprite id.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Grade {
    public int idCelebGrade;
    public int idSpriteGrad;
    public CriterioMst critMst;
    public int numCirclesEnGrade;
    public int numLevelsEnCircle;
    public int numGamesEnLevel;
    public CriteriosGame critGame;
    /// <summary>
    /// The star thresholds use the same hint deduction for every game. They differ only in how many
    /// puntosXsalvavidas deductions they allow: one per game for C, one per circle for B, one in
    /// total for A. So A ≥ B ≥ C when the penalties are non-negative.
    /// </summary>
    public int puntosStarC;
    public int puntosStarB;
    public int puntosStarA;
    public int totGamesEnGrade;
    public int totPuntosEnGrade;
    public rgba fondoCircles;
    public rgba frontCirclese;
    public rgba fxCirclese;
    public bool clockwise;

    public Circle[] circles;

    public Grade() {
        idCelebGrade = 0;
        idSpriteGrad = 0;
        critMst = new CriterioMst();
        numCirclesEnGrade = 3;
        numLevelsEnCircle = 3;
        numGamesEnLevel = 3;
        critGame = new CriteriosGame();
        totGamesEnGrade = 27;
        // 27 games and 27000 points are fixed figures for 3 × 3 × 3. They are not computed from
        // critGame.puntosGame.
        totPuntosEnGrade = 27000;
        puntosStarC = totPuntosEnGrade - totGamesEnGrade * critGame.puntosXsalvavidas - totGamesEnGrade * critGame.puntosXpista;
        puntosStarB = totPuntosEnGrade - numCirclesEnGrade * critGame.puntosXsalvavidas - totGamesEnGrade * critGame.puntosXpista;
        puntosStarA = totPuntosEnGrade - critGame.puntosXsalvavidas - totGamesEnGrade * critGame.puntosXpista;
        fondoCircles = new rgba(98, 98, 98, 255);
        frontCirclese = new rgba(31, 131, 225, 255);
        fxCirclese = new rgba(31, 131, 225, 128);
        clockwise = true;
        circles = new Circle[numCirclesEnGrade];
        for (int c = 0; c < numCirclesEnGrade; c++) {
            circles[c] = new Circle(critMst, numLevelsEnCircle, numGamesEnLevel, critGame);
        }

    }

    public Grade(int idCelebGrade, int idSpriteGrad, CriterioMst criterioMst, int numCirclesEnGrade, int numLevelsEnCircle, int numGamesEnLevel, CriteriosGame critGame, rgba fondoCircles, rgba frontCirclese, rgba fxCirclese, bool clockwise) {
        this.idCelebGrade = idCelebGrade;
        this.idSpriteGrad = idSpriteGrad;
        critMst = criterioMst.Clone();
        this.numCirclesEnGrade = numCirclesEnGrade;
        this.numLevelsEnCircle = numLevelsEnCircle;
        this.numGamesEnLevel = numGamesEnLevel;
        this.critGame = critGame.Clone();
        totGamesEnGrade = numCirclesEnGrade * numLevelsEnCircle * numGamesEnLevel;
        totPuntosEnGrade = numCirclesEnGrade * numLevelsEnCircle * numGamesEnLevel * critGame.puntosGame;
        // Worked example with 27 games, 3 circles, 27000 points, salvavidas 100 and pista 50: C =
        // 27000 − 2700 − 1350 = 22950, B = 27000 − 300 − 1350 = 25350, A = 27000 − 100 − 1350 =
        // 25550.
        puntosStarC = totPuntosEnGrade - totGamesEnGrade * critGame.puntosXsalvavidas - totGamesEnGrade * critGame.puntosXpista;
        puntosStarB = totPuntosEnGrade - numCirclesEnGrade * critGame.puntosXsalvavidas - totGamesEnGrade * critGame.puntosXpista;
        puntosStarA = totPuntosEnGrade - critGame.puntosXsalvavidas - totGamesEnGrade * critGame.puntosXpista;
        this.fondoCircles = fondoCircles.Clone();
        this.frontCirclese = frontCirclese.Clone();
        // A null fxCirclese falls back to the front color with alpha 0.4f. fondoCircles and
        // frontCirclese must be non-null.
        this.fxCirclese = (fxCirclese != null) ? fxCirclese.Clone() : new rgba(frontCirclese.r, frontCirclese.g, frontCirclese.b, 0.4f);
        this.clockwise = clockwise;
        circles = new Circle[numCirclesEnGrade];
        for (int c = 0; c < numCirclesEnGrade; c++) {
            // Each circle gets its own critGame clone; the Circle constructor clones critMst
            // itself.
            circles[c] = new Circle(critMst, numLevelsEnCircle, numGamesEnLevel, critGame.Clone());
        }
    }

    /// <summary>
    /// -1 keeps the current sprite id; any other value replaces it in the copy.
    /// </summary>
    public Grade Clone(int nuevoSpriteGrad = -1) {
        // The default constructor first builds three throwaway circles, which are replaced below.
        Grade ret = new Grade();
        ret.idCelebGrade = idCelebGrade;
        ret.idSpriteGrad = (nuevoSpriteGrad != -1) ? nuevoSpriteGrad : idSpriteGrad;
        ret.critMst = critMst.Clone();
        ret.numCirclesEnGrade = numCirclesEnGrade;
        ret.numLevelsEnCircle = numLevelsEnCircle;
        ret.numGamesEnLevel = numGamesEnLevel;
        ret.critGame = critGame.Clone();
        ret.totGamesEnGrade = totGamesEnGrade;
        ret.totPuntosEnGrade = totPuntosEnGrade;
        ret.puntosStarC = puntosStarC;
        ret.puntosStarB = puntosStarB;
        ret.puntosStarA = puntosStarA;
        ret.fondoCircles = fondoCircles.Clone();
        ret.frontCirclese = frontCirclese.Clone();
        // This uses the same null fallback as the constructor, so the copy always has an fx color.
        ret.fxCirclese = (fxCirclese != null) ? fxCirclese.Clone() : new rgba(frontCirclese.r, frontCirclese.g, frontCirclese.b, 0.4f);
        ret.clockwise = clockwise;

        ret.circles = new Circle[numCirclesEnGrade];
        for (int c = 0; c < numCirclesEnGrade; c++) {
            ret.circles[c] = circles[c].Clone();
        }
        return ret;
    }
}
