/*
 * Builds a playable GameDef from a Gdef settings object. PrepareGame picks a base definition,
 * adjusts its digit and row counts, then gives each variable an element count, a color count and a
 * sprite repository, writing them into gamevars and the matching gameslvs slots. Repositories come
 * from FrstRndRepoMinElements, which starts at an index taken from shuffled queues (GetRnd,
 * SetListaRnds) and scans the tagged list for one with enough elements. Each chosen repository
 * goes into excludeReposId, which PrepareGame resets per game, so variables in one game get
 * different repositories.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameDefsCreateGame : MonoBehaviour {
    /// <summary>
    /// Repository ids already taken by earlier variables of the game being prepared; RepoEsExcluido
    /// reads it, so it must be set before FrstRndRepoMinElements runs.
    /// </summary>
    public List<int> excludeReposId;
    /// <summary>
    /// Queues of shuffled start indices, one per repository tag, consumed from the front by GetRnd;
    /// they persist across games, so later games start their scans at different positions.
    /// </summary>
    public List<int> rndDobles = new List<int>();
    public List<int> rndSencis = new List<int>();
    public List<int> rndDificil = new List<int>();

    public GameDef PrepareGame(Gdef gdef) {
        GameDefs gdefs = GameDefs.instance;
        int vars = gdef.vars;
        int baseGame = gdef.baseGame;
        bool baseGames = gdef.baseGames;
        int[] baseGamesList = gdef.baseGamesList;
        int digits = gdef.digits;
        int digits2 = gdef.digits2;
        int rows = gdef.rows;
        int elements = gdef.elements;
        int maxElements = gdef.maxElements;
        int colors = gdef.colors;
        int maxColors = gdef.maxColors;
        bool elemsByVar = gdef.elemsByVar;
        int[] elemsP = gdef.elemsP;
        int[] elemsC = gdef.elemsC;
        GameReposTag sencisTag = gdef.sencisTag;
        GameReposTag DoblesTag = gdef.DoblesTag;
        bool reposRnd = gdef.reposRnd;
        int[] reposXvar = gdef.reposXvar;
        // Reseeds from milliseconds since startup, e.g. 2.5 s gives seed 2500, so each call draws
        // a different sequence.
        Random.InitState(Mathf.FloorToInt(Time.realtimeSinceStartup * 1000));
        int maxRepoIx = gdefs.repoSprites.gameSprites.Length;
        // Base game priority: a random entry of baseGamesList when baseGames is set, else the
        // given index if valid, else a random definition.
        if (baseGames) {
            baseGame = baseGamesList[Random.Range(0, baseGamesList.Length)];
        } else if (baseGame<0 || baseGame >= gdefs.gameDefinitions.Length) {
            // A vars value outside 0..6 means any game; otherwise two passes count and then
            // collect the definitions with that numVars, e.g. numVars 2,3,2 with vars 2 gives
            // {0,2}, and one is picked at random.
            if (vars < 0 || vars > 6) {
                baseGame = Random.Range(0, gdefs.gameDefinitions.Length);
            } else {
                int numBaseGames = 0;
                for (int i = 0; i < gdefs.gameDefinitions.Length; i++) {
                    if (gdefs.gameDefinitions[i].numVars == vars) {
                        numBaseGames++;
                    }
                }
                int[] allBaseGames = new int[numBaseGames];
                numBaseGames = 0;
                for (int i = 0; i < gdefs.gameDefinitions.Length; i++) {
                    if (gdefs.gameDefinitions[i].numVars == vars) {
                        allBaseGames[numBaseGames] = i;
                        numBaseGames++;
                    }
                }
                baseGame = allBaseGames[Random.Range(0, numBaseGames)];
            }
        }

        GameDef gameDef = new GameDef(gdefs.gameDefinitions[baseGame]);

        // Adaptamos basegame si es necesario
        if (gameDef.numVars <= 3) {
            if (digits2 < 3 || digits2 > 6) {
                if (digits < 3 || digits > 6) {
                    digits = Random.Range(3, 7);
                }
            } else if (digits < 3 || digits > 6) {
                digits = Random.Range(3, 7);
            } else {
                digits = Random.Range(digits, digits2 + 1);
            }
            gameDef.numDigits = digits;
            gameDef.numCols = digits;
        }


        // Only base games 0 and 1 take a row count; a count below 1 becomes random 1..3 and
        // anything above 3 is clamped to 3.
        if (baseGame < 2) {
            if (rows < 1) {
                rows = Random.Range(1, 4);
            }
            if (rows > 3) {
                rows = 3;
            }
            gameDef.numRows = rows;
        }

        // Cleared per game so exclusions only apply between variables of the same game.
        excludeReposId = new List<int>();
        for (int v = 0; v < gameDef.numVars; v++) {
            // With reposRnd the per-variable repository is ignored and -1 forces a random pick
            // below; otherwise reposXvar needs an entry per variable.
            int ixRepo = (reposRnd) ? -1 : reposXvar[v];

            // Simple variables draw from sencisTag and get no colors; the others draw from
            // DoblesTag.
            bool goSencillo = gameDef.gamevars[v].tipoVar == TipoVar.sencilla;

            int repoPos = ixRepo;

            int vElements = elements;
            int vColors = colors;
            // With elemsByVar, elemsP and elemsC supply the counts for each variable instead of
            // the shared values.
            if (elemsByVar) {
                vElements = elemsP[v];
                vColors = elemsC[v];
            }
            // A maxElements in 3..10 overrides the count with random 3..maxElements; the fixed
            // repository is replaced when its index is out of range or it holds fewer elements
            // than needed.
            if (maxElements >= 3 && maxElements <= 10) {
                vElements = Random.Range(3, maxElements + 1);
                if (ixRepo < 0 || ixRepo >= maxRepoIx) {
                    repoPos = FrstRndRepoMinElements(vElements, (goSencillo) ? sencisTag : DoblesTag);
                } else if (gdefs.repoSprites.gameSprites[ixRepo].numElements < vElements) {
                    repoPos = FrstRndRepoMinElements(vElements, (goSencillo) ? sencisTag : DoblesTag);
                }
            } else if (vElements >= 3 && vElements <= 10) {
                if (ixRepo < 0 || ixRepo >= maxRepoIx) {
                    repoPos = FrstRndRepoMinElements(vElements, (goSencillo) ? sencisTag : DoblesTag);
                } else if (gdefs.repoSprites.gameSprites[ixRepo].numElements < vElements) {
                    repoPos = FrstRndRepoMinElements(vElements, (goSencillo) ? sencisTag : DoblesTag);
                }
            } else if (ixRepo < 0 || ixRepo >= maxRepoIx) {  // cualquiera
                repoPos = FrstRndRepoMinElements(3, (goSencillo) ? sencisTag : DoblesTag);
                int maxElementsInRepo = gdefs.repoSprites.gameSprites[repoPos].numElements;
                vElements = Random.Range(3, maxElementsInRepo);
            } else {
                int maxElementsInRepo = gdefs.repoSprites.gameSprites[ixRepo].numElements;
                // A fixed repository is kept only if its size is within 3..10.
                if (maxElementsInRepo >= 3 && maxElementsInRepo <= 10) {
                    vElements = Random.Range(3, maxElementsInRepo);
                } else {
                    repoPos = FrstRndRepoMinElements(3, (goSencillo) ? sencisTag : DoblesTag);
                    maxElementsInRepo = gdefs.repoSprites.gameSprites[repoPos].numElements;
                    vElements = Random.Range(3, maxElementsInRepo);
                }
            }

            if (!goSencillo) {
                // Colors apply only to non-simple variables: a maxColors in 2..4 gives random
                // 2..maxColors, otherwise vColors is kept when in 2..4 and drawn from 2..4 when
                // not.
                if (maxColors >= 2 && maxColors <= 4) {
                    vColors = Random.Range(2, maxColors + 1);
                } else if (vColors < 2 || vColors > 4) {
                    vColors = Random.Range(2, 5);
                }
            }


            gameDef.gamevars[v].numElements = vElements;
            gameDef.gamevars[v].numSecundarios = 0;
            // Simple variables have one variant per element; non-simple ones overwrite this below
            // with elements times colors, e.g. 5 × 3 = 15.
            gameDef.gamevars[v].numVariants = vElements;
                
            gameDef.gamevars[v].refToRepoP = repoPos;
            gameDef.gamevars[v].refToRepoF = -1;

            // The variable's solver slot receives the same repository and caps its sprites at the
            // element count.
            int ixSlvP = gameDef.gamevars[v].refToSlvP;
            gameDef.gameslvs[ixSlvP].repoId = repoPos;
            gameDef.gameslvs[ixSlvP].maxSprites = vElements;

            if (!goSencillo) {
                gameDef.gamevars[v].refToRepoC = gdefs.repo4Colors;
                // The fill repository is set only when the sprite repository names one; otherwise
                // refToRepoF stays -1.
                if (gdefs.repoSprites.gameSprites[repoPos].refToRepoFill >= 0) {
                    gameDef.gamevars[v].refToRepoF = gdefs.repoSprites.gameSprites[repoPos].refToRepoFill;
                }
                gameDef.gamevars[v].numSecundarios = vColors;
                gameDef.gamevars[v].numVariants = vElements * vColors;
                gameDef.gamevars[v].colores = new Color[vColors];
                // Takes the first vColors colors of the refTo4Cols collection.
                for (int c = 0; c < vColors; c++) {
                    gameDef.gamevars[v].colores[c] = gdefs.repoColors.colorsColections[gdefs.refTo4Cols].arrayColors[c];
                }
                int ixSlvC = gameDef.gamevars[v].refToSlvC;
                gameDef.gameslvs[ixSlvC].repoId = gdefs.repo4Colors;
                gameDef.gameslvs[ixSlvC].maxSprites = vColors;
            }

        }

        return gameDef;
    }

    /// <summary>
    /// Fills rndLista in place with numElemsCola distinct indices drawn without replacement from
    /// 0..numElemsTot-1, the count clamped to the total, e.g. total 4 and count 10 give a
    /// permutation such as 2,0,3,1. Returns with the list untouched when either count is below 1.
    /// </summary>
    public void SetListaRnds(int numElemsTot, int numElemsCola, List<int> rndLista) {
        if (numElemsTot < 1) {
            return;
        }
        if (numElemsCola < 1) {
            return;
        }

        if (numElemsCola > numElemsTot) {
            numElemsCola = numElemsTot;
        }

        if (rndLista == null) {
            rndLista = new List<int>();
        } else {
            rndLista.Clear();
        }

        List<int> elemsSource = new List<int>();
        for (int e = 0; e < numElemsTot; e++) {
            elemsSource.Add(e);
        }

        for (int e = 0; e < numElemsCola; e++) {
            int esCount = elemsSource.Count;
            int esPos = Random.Range(0, esCount);

            rndLista.Add(elemsSource[esPos]);
            // Removing the picked index prevents repeats in the queue.
            elemsSource.RemoveAt(esPos);
        }
    }
    /// <summary>
    /// Pops the front of the queue named by qLista, refilling it through SetListaRnds when empty;
    /// e.g. with 6 repositories and a count of 10 the queue holds 6 shuffled starts and is
    /// reshuffled on the seventh call. Returns -1 for an unknown name or when the refill adds
    /// nothing.
    /// </summary>
    public int GetRnd(int numElemsTot, int numElemsCola, string qLista) {
        if (qLista == "sencis") {
            if (rndSencis == null) {
                SetListaRnds(numElemsTot, numElemsCola, rndSencis);
            }

            if (rndSencis.Count < 1) {
                SetListaRnds(numElemsTot, numElemsCola, rndSencis);
            }

            if (rndSencis.Count < 1) {
                return -1;
            }

            int nxSencic = rndSencis[0];
            rndSencis.RemoveAt(0);
            return nxSencic;
        } else if (qLista == "dobles") {
            if (rndDobles == null) {
                SetListaRnds(numElemsTot, numElemsCola, rndDobles);
            }

            if (rndDobles.Count < 1) {
                SetListaRnds(numElemsTot, numElemsCola, rndDobles);
            }

            if (rndDobles.Count < 1) {
                return -1;
            }

            int nxSencic = rndDobles[0];
            rndDobles.RemoveAt(0);
            return nxSencic;
        } else if (qLista == "dificil") {
            if (rndDificil == null) {
                SetListaRnds(numElemsTot, numElemsCola, rndDificil);
            }

            if (rndDificil.Count < 1) {
                SetListaRnds(numElemsTot, numElemsCola, rndDificil);
            }

            if (rndDificil.Count < 1) {
                return -1;
            }

            int nxSencic = rndDificil[0];
            rndDificil.RemoveAt(0);
            return nxSencic;
        }
        return -1;
	}


    /// <summary>
    /// Maps the tag to a repository list; only dobles, sencillas and dificil have a start queue,
    /// while test and other tags start at a plain random index. Unmatched tags choose sencillos or
    /// dobles with even odds, since 0..4 of 0..9 are below 5.
    /// </summary>
    int FrstRndRepoMinElements(int minElements, GameReposTag enRepo) {
        GameDefs gdefs = GameDefs.instance;
        int[] repoList;
        string qList = string.Empty;
        if (enRepo == GameReposTag.dobles) {
            repoList = gdefs.reposDobles;
            qList = "dobles";
        } else if (enRepo == GameReposTag.sencillas) {
            repoList = gdefs.reposSencillos;
            qList = "sencis";
        } else if (enRepo == GameReposTag.dificil) {
            repoList = gdefs.reposDoblesDificil;
            qList = "dificil";
        } else if (enRepo == GameReposTag.test) {
            repoList = gdefs.reposTest;
        } else {
            repoList = ((Random.Range(0, 10) < 5) ? gdefs.reposSencillos : gdefs.reposDobles);
        }

        int numReposInRepoList = repoList.Length;
        // At most 10 shuffled start positions are queued per refill.
        int nxRnd = (qList != string.Empty) ? GetRnd(numReposInRepoList, 10, qList) : -1;
        if (nxRnd < 0) {
            nxRnd = Random.Range(0, numReposInRepoList);
        }

        // The two loops scan circularly from nxRnd to the end and then from 0 up to nxRnd, so each
        // entry is checked once, e.g. length 5 and start 3 give 3,4,0,1,2.
        for (int r = nxRnd; r < numReposInRepoList; r++) {
            if (RepoEsExcluido(repoList[r])) {
                continue;
            }
            if (gdefs.repoSprites.gameSprites[repoList[r]].numElements >= minElements) {
                int posRepo = repoList[r];
                // The list entry is excluded, not the element returned below, so later variables
                // of this game skip the whole repository.
                excludeReposId.Add(posRepo);
                // A repository with repoElements yields one of those at random instead of its own
                // index.
                if (gdefs.repoSprites.gameSprites[posRepo].repoElements.Length > 0) {
                    int xElemn = Random.Range(0, gdefs.repoSprites.gameSprites[posRepo].repoElements.Length);
                    return gdefs.repoSprites.gameSprites[posRepo].repoElements[xElemn];
                } else {
                    return posRepo;
                }
            }
        }

        for (int r = 0; r < nxRnd; r++) {
            if (RepoEsExcluido(repoList[r])) {
                continue;
            }
            if (gdefs.repoSprites.gameSprites[repoList[r]].numElements >= minElements) {
                int posRepo = repoList[r];
                excludeReposId.Add(posRepo);
                if (gdefs.repoSprites.gameSprites[posRepo].repoElements.Length > 0) {
                    int xElemn = Random.Range(0, gdefs.repoSprites.gameSprites[posRepo].repoElements.Length);
                    return gdefs.repoSprites.gameSprites[posRepo].repoElements[xElemn];
                } else {
                    return posRepo;
                }
            }
        }

        // No non-excluded repository has enough elements: logs an error and returns a fixed index.
        Debug.LogError("No se ha encontrado un repo valido");
        return 3; // por defecto, no debería llegar aquí
    }

    /// <summary>
    /// Linear membership test against the repositories already used in the current game.
    /// </summary>
    bool RepoEsExcluido(int ixrepo) {
        for (int i = 0; i < excludeReposId.Count; i++) {
            if (ixrepo == excludeReposId[i]) {
                return true;
            }
        }
        return false;
    }


}
