/*
 * One circle of a circuit: a fixed number of levels, each holding the same number of games. The
 * constructor builds every Level from the circle's counts and criteria, and Clone rebuilds the
 * level array by cloning each level. Game and point totals are set once, when the circle is built.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Circle {
    public CriterioMst critMst;
    public int numLevelsEnCircle;
    public int numGamesEnLevel;
    public CriteriosGame critGame;
    public int totGamesEnCircle;
    public int totPuntosEnCircle;
    public Level[] levels;

    public Circle() {
        critMst = new CriterioMst();
        numLevelsEnCircle = 3;
        numGamesEnLevel = 3;
        critGame = new CriteriosGame();
        totGamesEnCircle = 9;
        // The defaults are hard-coded to match 3 levels × 3 games = 9. The 9000 points is a fixed
        // figure, not read from critGame.puntosGame.
        totPuntosEnCircle = 9000;
        levels = new Level[numLevelsEnCircle];
        for (int l = 0; l < numLevelsEnCircle; l++) {
            levels[l] = new Level(numGamesEnLevel, critGame, critMst);
        }
        
    }
    public Circle(CriterioMst criterioMst, int numLevelsEnCircle, int numGamesEnLevel, CriteriosGame critGame) {
        critMst = criterioMst.Clone();
        this.numLevelsEnCircle = numLevelsEnCircle;
        this.numGamesEnLevel = numGamesEnLevel;
        this.critGame = critGame.Clone();
        totGamesEnCircle = numLevelsEnCircle * numGamesEnLevel;
        // For example, 3 levels × 4 games with puntosGame 500 gives totGamesEnCircle 12 and
        // totPuntosEnCircle 6000.
        totPuntosEnCircle = numLevelsEnCircle * numGamesEnLevel * critGame.puntosGame;
        levels = new Level[numLevelsEnCircle];
        for (int l = 0; l < numLevelsEnCircle; l++) {
            // Each level gets its own critGame clone. critMst is passed shared, but the Level
            // constructor clones it.
            levels[l] = new Level(numGamesEnLevel, critGame.Clone(), critMst);
        }
    }
    public Circle Clone() {
        // The default constructor first builds three throwaway levels; every field is overwritten
        // below.
        Circle ret = new Circle();
        ret.critMst = critMst.Clone();
        ret.numLevelsEnCircle = numLevelsEnCircle;
        ret.numGamesEnLevel = numGamesEnLevel;
        ret.critGame = critGame.Clone();
        ret.totGamesEnCircle = totGamesEnCircle;
        ret.totPuntosEnCircle = totPuntosEnCircle;

        ret.levels = new Level[numLevelsEnCircle];
        // This copies numLevelsEnCircle entries, so levels must hold at least that many.
        for (int l = 0; l < numLevelsEnCircle; l++) {
            ret.levels[l] = levels[l].Clone();
        }
        return ret;
    }
}
