/*
 * A level within a circle: a game count, game criteria and an array of per-round criteria selected
 * by modoRound. Every constructor clones the criteria it receives, and Clone goes through the
 * array constructor, so copies share no criteria objects.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Level {
    public int numGamesEnLevel;
    public CriteriosGame critGame;
    public CriterioMst[] roundCriterios;
    public int modoRound;

    public Level() {
        numGamesEnLevel = 3;
        critGame = new CriteriosGame();
        modoRound = 0;
        roundCriterios = new CriterioMst[1];
        roundCriterios[0] = new CriterioMst();
    }
    public Level(int numGamesEnLevel, CriteriosGame critGame, CriterioMst[] roundCriterios, int modoRound) {
        this.numGamesEnLevel = numGamesEnLevel;
        this.critGame = critGame.Clone();
        this.modoRound = modoRound;
        // Every criterion is copied, so later changes to the caller's array do not reach this
        // level. A null array or a null element cannot be copied.
        this.roundCriterios = new CriterioMst[roundCriterios.Length];
        for (int r = 0; r < this.roundCriterios.Length; r++) {
            this.roundCriterios[r] = roundCriterios[r].Clone();
        }
    }
    public Level(int numGamesEnLevel, CriteriosGame critGame, CriterioMst criterioMst) {
        // Counts below 1 become 1, so 0 or −5 both give a one-game level. The array constructor
        // does not do this.
        if (numGamesEnLevel < 1) numGamesEnLevel = 1;
        this.numGamesEnLevel = numGamesEnLevel;
        this.critGame = critGame.Clone();
        this.modoRound = 0;
        roundCriterios = new CriterioMst[1];
        roundCriterios[0] = criterioMst.Clone();
        
    }
    public Level(CriterioMst criterioMst) {
        // A level built from a single criterion has 4 games by default, while the parameterless
        // constructor uses 3.
        numGamesEnLevel = 4;
        critGame = new CriteriosGame();
        this.modoRound = 0;
        roundCriterios = new CriterioMst[1];
        roundCriterios[0] = criterioMst.Clone();
    }
    public Level Clone() {
        return new Level(numGamesEnLevel, critGame, roundCriterios, modoRound);
    }
}
