/*
 * Serializable data classes for avatar sprites, game setup presets, sprite repositories, game
 * variables and solutions, users, circuits, and a saved configuration with usage statistics. Most
 * types copy themselves through a Clone method or a copy constructor that builds a new instance
 * field by field, calling Clone or a copy constructor on nested objects, while Sprite references
 * and some string arrays stay shared between source and copy. Gdef constructors pick preset
 * parameter sets by an integer or a bool, some drawing a base game from UnityEngine.Random.
 * GameDef's default constructor builds one GameVar and derives its two GameSlv entries from that
 * variable's repository ids and counts. GameVar reads the RepoSprite and RepoColors singletons
 * while it is built, so what it gets depends on whether those instances exist at that moment.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Describes one avatar sprite: a layer index (capaSp), a sprite index within that layer, a color
/// index, its iSpAv data and a tint.
/// </summary>
[System.Serializable]
public class InfoCreateAvSprite
{
    public bool empty;
    public int capaSp;
    public int indiceSp;
    public int indiceColor;

    public iSpAv infoSpriteAv;
    public Color cTint;//color para los comodines

    /// <summary>
    /// Builds an entry with all three indexes at 0, a fresh iSpAv and a white tint, so only the
    /// empty flag comes from the caller.
    /// </summary>
    public InfoCreateAvSprite(bool empty)
    {
        this.empty = empty;
        this.capaSp = 0;
        this.indiceSp = 0;
        this.indiceColor = 0;
        this.infoSpriteAv = new iSpAv();
        this.cTint = Color.white;
    }
    public InfoCreateAvSprite(bool empty, int capaSp, int indiceSp, int indiceColor, iSpAv infoSpriteAv, Color cTint)
    {
        this.empty = empty;
        this.capaSp = capaSp;
        this.indiceSp = indiceSp;
        this.indiceColor = indiceColor;
        this.infoSpriteAv = infoSpriteAv;
        this.cTint = cTint;
    }
    /// <summary>
    /// Same as the full constructor, but the layer is taken from spRef.i and the sprite index from
    /// spRef.f.
    /// </summary>
    public InfoCreateAvSprite(bool empty, V2i spRef, int indiceColor, iSpAv infoSpriteAv, Color cTint)
    {
        this.empty = empty;
        this.capaSp = spRef.i;
        this.indiceSp = spRef.f;
        this.indiceColor = indiceColor;
        this.infoSpriteAv = infoSpriteAv;
        this.cTint = cTint;
    }
    /// <summary>
    /// The iSpAv is copied through its own Clone, so changing the copy's infoSpriteAv leaves the
    /// source alone; Color is a struct and is copied by value.
    /// </summary>
    public InfoCreateAvSprite Clone()
    {
        return new InfoCreateAvSprite(this.empty, this.capaSp, this.indiceSp, this.indiceColor, this.infoSpriteAv.Clone(), this.cTint);
    }
}//Fin clase InfoCreateAvSprite

[System.Serializable]
public class ArrayiPnlAv
{ //V0.2 Inicio

    public iPnlAv[] arrayiPnlAv;

    /// <summary>
    /// Keeps the caller's array reference, so later changes to that array show up here too.
    /// </summary>
    public ArrayiPnlAv(iPnlAv[] arrayiPnlAv)
    {
        this.arrayiPnlAv = arrayiPnlAv;
    }
    /// <summary>
    /// With clone false this behaves like the one-argument constructor; with clone true it builds a
    /// new array and fills it with Clone of each source element.
    /// </summary>
    public ArrayiPnlAv(iPnlAv[] arrayiPnlAv, bool clone)
    {
        if (!clone)
        {
            this.arrayiPnlAv = arrayiPnlAv;

        }
        else
        {
            // A null source gives an empty array rather than null, so readers of arrayiPnlAv can
            // use Length without a null check.
            if (arrayiPnlAv == null)
            {
                this.arrayiPnlAv = new iPnlAv[0];
                return;
            }
            int nE = arrayiPnlAv.Length;
            if (nE < 0)
            {
                this.arrayiPnlAv = new iPnlAv[0];
                return;
            }
            this.arrayiPnlAv = new iPnlAv[nE];
            for (int i = 0; i < nE; i++)
            {
                // Each element of the source must be non-null, since Clone is called on it
                // directly.
                this.arrayiPnlAv[i] = arrayiPnlAv[i].Clone();
            }
        }
    }


}//fin ArrayiPnlAv (V0.2 Fin)

//---------------------Gdefs-------------------
[System.Serializable]
public class Gdef
{
    public int vars = -1;//0,1,2
    public int baseGame = -1;//0=monovariable=2digits(0..99),1..15=vars x digits
    public bool baseGames = false;//0....2 o 3 v5.2.18
    public int[] baseGamesList;
    public int digits = -1;
    public int digits2 = -1;
    public int rows = -1;
    public int elements = -1;
    public int maxElements = -1;
    public int colors = -1;
    public int maxColors = -1;
    public bool elemsByVar;
    public int[] elemsP;
    public int[] elemsC;
    public GameReposTag sencisTag = GameReposTag.sencillas;
    public GameReposTag DoblesTag = GameReposTag.dobles;
    public bool reposRnd = true;
    public int[] reposXvar;

    public int minpistasInic = 1;
    public int maxPistasInic = 2;

    /// <summary>
    /// Every count is marked unset with -1 except rows, which starts at 1 here even though the
    /// field initializer gives -1.
    /// </summary>
    public Gdef()
    {
        this.vars = -1;
        this.baseGame = -1;
        this.baseGames = false;
        this.digits = -1;
        this.digits2 = -1;
        this.rows = 1;
        this.elements = -1;
        this.maxElements = -1;
        this.colors = -1;
        this.maxColors = -1;
        this.elemsByVar = false;

        this.sencisTag = GameReposTag.sencillas;
        this.DoblesTag = GameReposTag.dobles;

        this.reposRnd = true;
        this.minpistasInic = 1;
        this.maxPistasInic = 2;
    }
    /// <summary>
    /// Leaves everything unset except baseGame, which is random: true draws from 2 to 14, false
    /// draws 0 or 1 and fixes rows at 1.
    /// </summary>
    public Gdef(bool nvars)
    {//si es false > Gdef(0);
        if (nvars)
        {//si es true generamos una Gdef válida aleatoria para multivar
            this.vars = -1;
            // The int overload of Random.Range excludes its upper bound, so 15 is never chosen;
            // the lowest value is 2.
            this.baseGame = UnityEngine.Random.Range(2, 15);
            this.baseGames = false;
            this.digits = -1;
            this.digits2 = -1;
            this.rows = -1;
            this.elements = -1;
            this.maxElements = -1;
            this.colors = -1;
            this.maxColors = -1;
            this.elemsByVar = false;

            this.sencisTag = GameReposTag.sencillas;
            this.DoblesTag = GameReposTag.dobles;

            this.reposRnd = true;
            this.minpistasInic = 1;
            this.maxPistasInic = 2;

        }
        else
        {//si es false generamos una Gdef válida aleatoria para monovar

            this.vars = -1;
            // Range(0, 2) yields only 0 or 1.
            this.baseGame = UnityEngine.Random.Range(0, 2);
            this.baseGames = false;
            this.digits = -1;
            this.digits2 = -1;
            this.rows = 1;//siempre  de 1 fila
            this.elements = -1;
            this.maxElements = -1;
            this.colors = -1;
            this.maxColors = -1;
            this.elemsByVar = false;

            this.sencisTag = GameReposTag.sencillas;
            this.DoblesTag = GameReposTag.dobles;

            this.reposRnd = true;
            this.minpistasInic = 1;
            this.maxPistasInic = 2;
        }

    }
    /// <summary>
    /// Presets for gtipo 0 to 5; any other value leaves everything unset with rows at -1, unlike
    /// the parameterless constructor, which sets rows to 1.
    /// </summary>
    public Gdef(int gtipo)
    {

        if (gtipo == 0)
        {
            this.vars = -1;//0,1,2
            this.baseGame = 1;//0=monovariable=2digits(0..99),1..15=vars x digits
            this.baseGames = false;//0....2 o 3 v5.2.18
            this.digits = 3;
            this.digits2 = -1;
            this.rows = 1;
            this.elements = 3;
            this.maxElements = -1;
            this.colors = 3;
            this.maxColors = -1;
            this.elemsByVar = false;

            this.sencisTag = GameReposTag.sencillas;
            this.DoblesTag = GameReposTag.dobles;
            // Presets 0, 4 and 5 turn off reposRnd and give reposXvar a single entry; the other
            // presets leave reposXvar null.
            this.reposRnd = false;
            this.reposXvar = new int[1] {4 };
            this.minpistasInic = 1;
            this.maxPistasInic = 2;
        }
        else if (gtipo == 1)
        {
            this.vars = -1;//0,1,2
            this.baseGame = 0;//0=monovariable=2digits(0..99),1..15=vars x digits
            this.baseGames = false;//0....2 o 3 v5.2.18
            this.digits = 3;
            this.digits2 = -1;
            this.rows = 1;
            this.elements = 3;
            this.maxElements = -1;
            this.colors = -1;
            this.maxColors = -1;
            this.elemsByVar = false;

            this.sencisTag = GameReposTag.sencillas;
            this.DoblesTag = GameReposTag.dobles;
            this.reposRnd = true;
            this.minpistasInic = 1;
            this.maxPistasInic = 2;
        }
        else if (gtipo == 2)
        {
            this.vars = -1;//0,1,2
            this.baseGame = 1;//0=monovariable=2digits(0..99),1..15=vars x digits
            this.baseGames = false;//0....2 o 3 v5.2.18
            this.digits = 3;
            this.digits2 = -1;
            this.rows = 1;
            this.elements = 3;
            this.maxElements = -1;
            this.colors = 3;
            this.maxColors = -1;
            this.elemsByVar = false;

            this.sencisTag = GameReposTag.sencillas;
            this.DoblesTag = GameReposTag.dobles;

            this.reposRnd = true;
            this.minpistasInic = 1;
            this.maxPistasInic = 2;
        }
        else if (gtipo == 3)
        {
            this.vars = -1;//0,1,2
            this.baseGame = 0;//0=monovariable=2digits(0..99),1..15=vars x digits
            // Preset 3 is the only one that turns on baseGames; it sets a base game list of 2, 3,
            // 4 and 5 and a second digit count of 6.
            this.baseGames = true;
            this.baseGamesList = new int[] { 2, 3, 4, 5 };//0....2 o 3 v5.2.18
            this.digits = 3;
            this.digits2 = 6;
            this.rows = 1;
            this.elements = -1;
            this.maxElements = -1;
            this.colors = -1;
            this.maxColors = -1;
            this.elemsByVar = false;

            this.sencisTag = GameReposTag.sencillas;
            this.DoblesTag = GameReposTag.dobles;

            this.reposRnd = true;
            this.minpistasInic = 1;
            this.maxPistasInic = 2;
        }
        else if (gtipo == 4)
        {
            this.vars = 1;//0,1,2
            this.baseGame = 0;//0=monovariable=2digits(0..99),1..15=vars x digits
            this.baseGames = false;//0....2 o 3 v5.2.18
            this.digits = 3;
            this.digits2 = 6;
            this.rows = 1;
            this.elements = 3;
            this.maxElements = -1;
            this.colors = -1;
            this.maxColors = -1;
            this.elemsByVar = false;


            // Presets 4 and 5 use the todas tag for both the sencillas and dobles slots, where the
            // other presets keep sencillas and dobles.
            this.sencisTag = GameReposTag.todas;
            this.DoblesTag = GameReposTag.todas;

            this.reposRnd = false;
            this.reposXvar = new int[1] { 30 };

            this.minpistasInic = 1;
            this.maxPistasInic = 2;
        }
        else if (gtipo == 5)
        {
            this.vars = 1;//0,1,2
            this.baseGame = 1;//0=monovariable=2digits(0..99),1..15=vars x digits
            this.baseGames = false;//0....2 o 3 v5.2.18
            this.digits = 3;
            this.digits2 = 6;
            this.rows = 1;
            this.elements = 3;
            this.maxElements = -1;
            this.colors = 2;
            this.maxColors = -1;
            this.elemsByVar = false;

            this.sencisTag = GameReposTag.todas;
            this.DoblesTag = GameReposTag.todas;

            this.reposRnd = false;
            this.reposXvar = new int[1] { 30 };
            this.minpistasInic = 1;
            this.maxPistasInic = 2;
        }
        else
        {
            this.vars = -1;
            this.baseGame = -1;
            this.baseGames = false;
            this.digits = -1;
            this.digits2 = -1;
            this.rows = -1;
            this.elements = -1;
            this.maxElements = -1;
            this.colors = -1;
            this.maxColors = -1;
            this.elemsByVar = false;
            this.sencisTag = GameReposTag.sencillas;
            this.DoblesTag = GameReposTag.dobles;

            this.reposRnd = true;
            this.minpistasInic = 1;
            this.maxPistasInic = 2;
        }


    }


}//Fin Gdef

//---------------------Gdefs------------FIN-------------
//---------------------CreateGame-----------------------
[System.Serializable]
public class ArrayGameVarsSprites
{
    public string descrip;
    public bool isMain;//es el principal
    public int ix;
    public int numElements;
    public bool isTransp;
    public int refToRepoFill;//indice del repositorio trasparencias fill(que se usa con él si éste es trasparente)
    public Sprite[] arraySprites;
    public string tags;//para futuras mejoras. Uno o más tags separados por guiones ej "######" o "anim-01"
    public int[] repoElements;//idrepoElems de las dependencias creadas por clon(Duplica)  

    /// <summary>
    /// Starts with ix and refToRepoFill at -1 and with empty arrays, not null ones, so Length is
    /// safe on a new instance.
    /// </summary>
    public ArrayGameVarsSprites()
    {
        this.descrip = string.Empty;
        this.isMain = false;
        this.ix = -1;
        this.numElements = 0;
        this.isTransp = false;
        this.refToRepoFill = -1;//si es trasparente indica el indice del repositorio de fill que debe usar.
        this.arraySprites = new Sprite[0];
        this.tags = string.Empty;
        this.repoElements = new int[0];

    }
    /// <summary>
    /// numElements follows the array's length, or 0 for null; the array reference is stored, not
    /// copied.
    /// </summary>
    public ArrayGameVarsSprites(string descrip, Sprite[] arraySprites)
    {
        this.descrip = descrip;
        this.isMain = false;
        this.ix = -1;
        this.arraySprites = arraySprites;
        this.numElements = (arraySprites != null) ? arraySprites.Length : 0;
        this.isTransp = false;
        this.refToRepoFill = -1;
        this.tags = string.Empty;
        this.repoElements = new int[0];

    }
    /// <summary>
    /// Copies every field; the sprite array is new but holds the same Sprite references, and
    /// repoElements is copied value by value.
    /// </summary>
    public ArrayGameVarsSprites Clone()
    {
        ArrayGameVarsSprites nArr = new ArrayGameVarsSprites();
        nArr.descrip = this.descrip;
        nArr.isMain = this.isMain;
        nArr.ix = this.ix;
        nArr.numElements = this.numElements;
        nArr.isTransp = this.isTransp;
        nArr.refToRepoFill = this.refToRepoFill;
        nArr.tags = this.tags;
        //Sprites segÚn reposSprites
        if (arraySprites != null)
        {
            nArr.arraySprites = new Sprite[this.arraySprites.Length];
            for (int s = 0; s < this.arraySprites.Length; s++)
            {
                nArr.arraySprites[s] = this.arraySprites[s];
            }
        }
        else
        {
            // When the source has no sprites, the source's own null is replaced by an empty array;
            // the copy keeps the empty array its constructor made, and its numElements is forced
            // to 0.
            this.arraySprites = new Sprite[0];
            nArr.numElements = 0;//aseguramos que el num de elementos es AT
        }
        //Ahora los repoElements
        if (this.repoElements != null)
        {
            nArr.repoElements = new int[this.repoElements.Length];
            for (int r = 0; r < this.repoElements.Length; r++)
            {
                nArr.repoElements[r] = this.repoElements[r];
            }
        }
        else
        {
            // As with sprites, a null repoElements on the source becomes an empty array there, and
            // the copy keeps its own empty array.
            this.repoElements = new int[0];
        }
        return nArr;
    }//fin clone

    /// <summary>
    /// Makes a new non-main entry with the same sprites and settings, an empty repoElements list
    /// and a changed description, so the new entry owns no dependants.
    /// </summary>
    public ArrayGameVarsSprites Duplica()
    {
        ArrayGameVarsSprites nArr = new ArrayGameVarsSprites();
        //uso el ix actual (cuand se clona con clone lo cambio el que recibe el Clon
        nArr.ix = this.ix;
        nArr.numElements = this.numElements;
        nArr.isTransp = this.isTransp;
        nArr.refToRepoFill = this.refToRepoFill;
        nArr.tags = this.tags;
        //Sprites segÚn reposSprites
        if (arraySprites != null)
        {
            nArr.arraySprites = new Sprite[this.arraySprites.Length];
            for (int s = 0; s < this.arraySprites.Length; s++)
            {
                nArr.arraySprites[s] = this.arraySprites[s];
            }
        }
        else
        {//si no tenemos acutalizamos.
            this.arraySprites = new Sprite[0];
            nArr.numElements = 0;//aseguramos que el num de elementos es AT
        }
        // A main entry numbers the duplicate by its current dependant count plus one: with
        // description "A" and two repoElements, the duplicate is named "A - 3". This branch needs
        // repoElements to be non-null.
        if (this.isMain)
        {
            nArr.descrip = this.descrip + " - " + (this.repoElements.Length + 1);
            nArr.isMain = false;
            nArr.repoElements = new int[0];
        }
        else
        {
            // A non-main entry always gets the " - Dup" suffix, whatever it already holds.
            nArr.descrip = this.descrip + " - Dup";
            nArr.isMain = false;
            nArr.repoElements = new int[0];
        }
        return nArr;
    }//FIN DUPLICA

    /// <summary>
    /// Shuffles arraySprites in place by drawing each slot at random from a pool of the sprites not
    /// yet placed, so each sprite ends up exactly once; a null array or one with fewer than two
    /// sprites is left unchanged.
    /// </summary>
    public void RndRepos()
    {
        if (this.arraySprites == null)
        {
            return;
        }
        if (this.arraySprites.Length < 2)
        {
            return;
        }
        int qs = this.arraySprites.Length;
        List<Sprite> pool = new List<Sprite>();
        for (int i = 0; i < qs; i++)
        {
            pool.Add(this.arraySprites[i]);
        }
        for (int j = 0; j < qs; j++)
        {
            // The int overload excludes pool.Count, so the index is always valid, and it narrows
            // by one after each RemoveAt.
            int indexInPool = UnityEngine.Random.Range(0, pool.Count);
            this.arraySprites[j] = pool[indexInPool];
            pool.RemoveAt(indexInPool);
        }


    }

}//Fin clase ArrayGameVarsSprites


[System.Serializable]
public class GameDef
{//Definicion del juego- agrupa todas las definiciones
    public string name;
    public int dificultad;
    public TipoAnswers tipoAnswrs;
    public int numVars;
    public int numDigits;
    public int numRows;
    public int numCols;

    public GameVar[] gamevars;
    public GameSlv[] gameslvs;
    public int numSlvs;

    /// <summary>
    /// Defaults to one double variable with four digits, so numCols is also 4, plus two solutions
    /// built from that variable.
    /// </summary>
    public GameDef()
    {//Por defecto: 
        this.name = "game def";
        this.dificultad = 1;
        this.tipoAnswrs = TipoAnswers.all;
        this.numVars = 1;
        this.numDigits = 4;
        this.numRows = 1;
        this.numCols = this.numDigits;

        // Sized by numVars, which is 1 here, so only index 0 is filled.
        this.gamevars = new GameVar[numVars];
        GameVar nVar = new GameVar();
        this.gamevars[0] = nVar;


        this.numSlvs = 2;
        this.gameslvs = new GameSlv[this.numSlvs];
        // The principal solution takes the variable's main repository and its numElements (6 with
        // the default GameVar); the secondary one below takes refToRepoC and numSecundarios (4).
        GameSlv nSlvP = new GameSlv(refToVar: 0, tipoVar: TipoVar.doble, tipoSlv: TipoSlv.principal, tipoAnswrs: tipoAnswrs, rowcol: -1, repoId: nVar.refToRepoP, maxSprites: nVar.numElements);
        GameSlv nSlvC = new GameSlv(refToVar: 0, tipoVar: TipoVar.doble, tipoSlv: TipoSlv.secundario, tipoAnswrs: tipoAnswrs, rowcol: -1, repoId: nVar.refToRepoC, maxSprites: nVar.numSecundarios);

        this.gameslvs[0] = nSlvP;
        this.gameslvs[1] = nSlvC;

    }//FIN Constructor por defecto
    /// <summary>
    /// Sizes both arrays from o.numVars and o.numSlvs, so those counts must not exceed the lengths
    /// of o.gamevars and o.gameslvs; each element is copied through its own copy constructor.
    /// </summary>
    public GameDef(GameDef o)
    {//CloneConst
        this.name = o.name;
        this.dificultad = o.dificultad;
        this.tipoAnswrs = o.tipoAnswrs;
        this.numVars = o.numVars;
        this.numDigits = o.numDigits;
        this.numRows = o.numRows;
        this.numCols = o.numCols;

        this.gamevars = new GameVar[numVars];
        for (int v = 0; v < numVars; v++)
        {
            this.gamevars[v] = new GameVar(o.gamevars[v]);
        }

        this.numSlvs = o.numSlvs;
        this.gameslvs = new GameSlv[this.numSlvs];

        for (int s = 0; s < numSlvs; s++)
        {
            this.gameslvs[s] = new GameSlv(o.gameslvs[s]);
        }

    }//FIN Constructor CLONE


}//FIN Clase GameDef

[System.Serializable]
public class GameVar
{//Definición de una variable del juego
    public int refToVar;// Se usa para acceso a los comodines etc. Normalmente es igual a su ix
    public TipoVar tipoVar;
    public int rowcol;
    public int numElements;//cuantos de repoElements
    public int numSecundarios;//cuantos secundarios
    public int numVariants;
    public int refToRepoP;
    public int refToRepoC;
    public int refToRepoF;
    public int refToColorSecundario;
    public Color[] colores;

    public int refToSlvP;
    public int refToSlvC;

    /// <summary>
    /// numVariants is the number of combinations: for a double variable with 6 elements and 4
    /// secondaries it is 6 * 4 = 24; for a simple one it is just numElements.
    /// </summary>
    public GameVar(int refToVar, TipoVar tipoVar, int rowcol, int numElements, int numSecundarios, int refToRepoP, int refToRepoC, int refToColorSecundario, int refToSlvP, int refToSlvC)
    {//Constructor principal* el mejor!!!!
        this.refToVar = refToVar;
        this.tipoVar = tipoVar;
        this.rowcol = rowcol;
        this.numElements = numElements;
        this.numSecundarios = numSecundarios;
        if (tipoVar == TipoVar.doble)
        {
            this.numVariants = this.numElements * this.numSecundarios;
        }
        else
        {//simple
            this.numVariants = this.numElements;
        }

        this.refToRepoP = refToRepoP;
        this.refToRepoC = refToRepoC;
        // Must run after refToRepoP and refToVar are set, because CalcRepoF looks up the sprite
        // repository by those values.
        CalcRepoF();

        // A double variable fills its colors from the color repository; a simple one sets the
        // color reference to 0 and leaves colores unassigned (null).
        if (tipoVar == TipoVar.doble)
        {
            ColorsVarSecundaria(refToColorSecundario);//porque este es el secundario de la variable
        }
        else
        {
            this.refToColorSecundario = 0;
        }
        this.refToSlvP = refToSlvP;
        this.refToSlvC = refToSlvC;

    }//Fin constructor Principal*

    /// <summary>
    /// Sets fixed repository indexes directly (refToRepoF included) without querying RepoSprite,
    /// and fills four white colors.
    /// </summary>
    public GameVar()
    {//Default
        this.refToVar = 0;
        this.tipoVar = TipoVar.doble;
        this.rowcol = -1;
        this.numElements = 6;
        this.numSecundarios = 4;
        this.numVariants = this.numElements * this.numSecundarios;
        this.refToRepoP = 0;
        this.refToRepoC = 3;
        this.refToRepoF = 7;
        this.refToColorSecundario = 0;
        // tipoVar was just set to doble, so this branch always runs in this constructor.
        if (this.tipoVar == TipoVar.doble)
        {
            this.colores = new Color[this.numSecundarios];
            for (int c = 0; c < this.numSecundarios; c++)
            {
                this.colores[c] = Color.white;
            }
        }

        this.refToSlvP = 0;
        this.refToSlvC = 1;
    }//Fin constructor Defaul

    /// <summary>
    /// For a double variable the colors are copied into a new array, which needs o.colores to hold
    /// at least numSecundarios entries; a simple variable's colores stays null.
    /// </summary>
    public GameVar(GameVar o)
    {//Constructor Clone
        this.refToVar = o.refToVar;
        this.tipoVar = o.tipoVar;
        this.rowcol = o.rowcol;
        this.numElements = o.numElements;
        this.numSecundarios = o.numSecundarios;
        this.numVariants = o.numVariants;
        this.refToRepoP = o.refToRepoP;
        this.refToRepoC = o.refToRepoC;
        this.refToRepoF = o.refToRepoF;
        this.refToColorSecundario = o.refToColorSecundario;
        if (this.tipoVar == TipoVar.doble)
        {
            this.colores = new Color[this.numSecundarios];
            for (int c = 0; c < this.numSecundarios; c++)
            {
                this.colores[c] = o.colores[c];
            }
        }

        this.refToSlvP = o.refToSlvP;
        this.refToSlvC = o.refToSlvC;
    }//FIN constructor clone

    /// <summary>
    /// Updates refToRepoF only when RepoSprite.instance exists, refToRepoP is within gameSprites
    /// and that entry holds more sprites than refToVar; otherwise refToRepoF keeps whatever value
    /// it had.
    /// </summary>
    public void CalcRepoF()
    {
        if (RepoSprite.instance != null && RepoSprite.instance.gameSprites.Length > this.refToRepoP && RepoSprite.instance.gameSprites[this.refToRepoP].arraySprites.Length > this.refToVar)
        {
            // A transparent repository points to its fill repository through refToRepoFill; a
            // non-transparent one gets -1.
            if (RepoSprite.instance.gameSprites[this.refToRepoP].isTransp)
            {
                this.refToRepoF = RepoSprite.instance.gameSprites[this.refToRepoP].refToRepoFill;
            }
            else
            {
                this.refToRepoF = -1;
            }
        }
    }
    public void ColorRowSlv(int qColorRef)
    {
    }

    /// <summary>
    /// Always allocates a new array of numSecundarios colors; entries not filled below keep Color's
    /// default of all zeros, which is also the result when RepoColors is missing or the index is
    /// out of range.
    /// </summary>
    public void ColorsVarSecundaria(int qColorRef)
    {//copiamos los colores de la repo de colores para la slv secundaria
        this.refToColorSecundario = qColorRef;
        this.colores = new Color[this.numSecundarios];
        if (RepoColors.instance != null && RepoColors.instance.colorsColections.Length > this.refToColorSecundario)
        {
            int nCols = RepoColors.instance.colorsColections[this.refToColorSecundario].arrayColors.Length;
            // Copies the smaller of the two counts: 4 secondaries with a collection of 3 colors
            // copies 3 and leaves the last entry at the default.
            int maxCols = (numSecundarios > nCols) ? nCols : numSecundarios;
            for (int c = 0; c < maxCols; c++)
            {
                this.colores[c] = RepoColors.instance.colorsColections[this.refToColorSecundario].arrayColors[c];
            }

        }

    }


}//FIN CLASE GameVar

[System.Serializable]
public class GameSlv
{//definición de la solucion de una variable (tipo- rowcol - repo)
    public int refToVar;
    public TipoVar tipoVar;
    public TipoSlv tipoSlv;
    public TipoAnswers tipoAnswrs;
    public int rowcol;
    public int repoId;//refToRepoP refToRepoC en realidad y aquí guardaremos de cada slv
    public int maxSprites;
    /// <summary>
    /// Leaves every field at its type default, as needed for deserialization or later assignment.
    /// </summary>
    public GameSlv()
    { }
    public GameSlv(int refToVar, TipoVar tipoVar, TipoSlv tipoSlv, TipoAnswers tipoAnswrs, int rowcol, int repoId, int maxSprites)
    {
        this.refToVar = refToVar;
        this.tipoVar = tipoVar;
        this.tipoSlv = tipoSlv;
        this.tipoAnswrs = tipoAnswrs;
        this.rowcol = rowcol;
        this.repoId = repoId;
        this.maxSprites = maxSprites;
    }

    /// <summary>
    /// Field-by-field copy; all fields are values or enums, so the copy shares nothing with the
    /// source.
    /// </summary>
    public GameSlv(GameSlv o)
    {
        this.refToVar = o.refToVar;
        this.tipoVar = o.tipoVar;
        this.tipoSlv = o.tipoSlv;
        this.tipoAnswrs = o.tipoAnswrs;
        this.rowcol = o.rowcol;
        this.repoId = o.repoId;
        this.maxSprites = o.maxSprites;
    }
}//FIN CLASE GameSlv

[System.Serializable]
public class GameProps
{
    public string name;
    public string descrip;
    public int portada;
    public int escena;
    //para la única v0.2.0

    public GameProps()
    {

    }

}
//para luego
[System.Serializable]
public class GameExtra
{
    public string name;
    public string descrip;
    public int portada;
    public int escena;
    //para la única v0.2.0

    public GameExtra()
    {

    }

}
//----------------Create-Game--------- FIN------

[System.Serializable]
public class User
{
    public string uName;
    public string sAvatar;

    public User()
    {
        this.uName = string.Empty;
        this.sAvatar = "00";
    }
    /// <summary>
    /// An avatar that has fewer than two characters after trimming falls back to "00": " 7 " trims
    /// to "7", length 1, so "00" is stored. sAvatar must be non-null for Trim to run.
    /// </summary>
    public User(string uName, string sAvatar)
    {
        this.uName = uName;
        this.sAvatar = sAvatar;
        if (sAvatar.Trim().Length < 2)
        {//corregimos
            this.sAvatar = "00";
        }
    }
    /// <summary>
    /// Goes back through the constructor, so the avatar fallback is applied again on the copy.
    /// </summary>
    public User Clone()
    {
        return new User(uName, sAvatar);
    }

}//Fin User

//V0.2
[System.Serializable]
public class GameCircuit
{//Datos del circuito actual dependiendo del usuario
    public string wf;//world  world|friends
    public int kCto = 0;
    public int qCto = 0;//cuantos ha superado en el circuito (empezamos en 0 - de momento
    public int gGrad;//grad que superó para acceder al circuito kCto
    public string sGrad;//name del grad que va a recibir la recompensa v0.2.26
    public int fComods;//flags de los comodines desbloqueados para el cto wfKCto
    public string cName;//name del circuito solo del usuario actual  --world
    public int ixIco;//el icono a recibir el premio en cfgMain v0.2.26 -- en v0.3.24 solo visualización en pnlCircuito..
    public GameCircuit()
    {
        this.wf = "w";
        this.kCto = 0;
        this.qCto = 0;
        this.gGrad = -1;
        this.sGrad = string.Empty;
        this.fComods = 1;
        this.cName = "world";
        this.ixIco = 0;
    }
    /// <summary>
    /// Any wf other than "w" or "f" becomes "w". For "w", gGrad is forced to -1 and qCto starts
    /// equal to kCto; for "f", qCto starts at 0. ixIco always starts at kCto.
    /// </summary>
    public GameCircuit(string wf, int kCto, int gGrad, string sGrad, string cName, int fComods)
    {
        this.wf = wf;
        if (wf != "w" && wf != "f") { this.wf = "w"; }
        this.kCto = kCto;
        this.qCto = 0;
        this.gGrad = gGrad;
        if (this.wf == "w") { this.gGrad = -1;}
        this.sGrad = sGrad;
        this.fComods = fComods;
        // Example: wf "w" with kCto 3 gives qCto 3 and gGrad -1; wf "f" with kCto 3 gives qCto 0
        // and keeps the given gGrad.
        if (this.wf == "w") {
            this.qCto = this.kCto;
        }
        else {
            this.qCto = 0;
        }
        this.cName = cName;
        this.ixIco = kCto;
    }
    /// <summary>
    /// Same rules as the longer constructor, but with no grade: gGrad is -1 and sGrad empty for
    /// either wf.
    /// </summary>
    public GameCircuit(string wf, int kCto, string cName, int fComods)
    {
        this.wf = wf;
        if (wf != "w" && wf != "f") { this.wf = "w"; }
        this.kCto = kCto;
        this.qCto = 0;
        this.gGrad = -1;
        this.sGrad = string.Empty;
        if (this.wf == "w") {
            this.qCto = this.kCto;
        }
        else {
            this.qCto = 0;
        }
        this.fComods = fComods;
        this.cName = cName;
        this.ixIco = kCto;
    }
    /// <summary>
    /// Built through the constructor so the wf rules run again, then qCto and ixIco are restored
    /// from the source, because the constructor would reset them from kCto.
    /// </summary>
    public GameCircuit Clone()
    {
        GameCircuit nCto = new GameCircuit(wf, kCto, gGrad, sGrad, cName, fComods);
        nCto.qCto = this.qCto;
        nCto.ixIco = this.ixIco;
        return nCto;
    }

}//Fin de la clase GameCircuit V0.2

[System.Serializable]
public class Cfg0
{//V0.2.4- mantenemos mucho y nueva estructura para los mnuevos campos.
 //V0.2.13- esta es la clase que hay que pasar al Server
    public int idVersion;//editado por código a posteriori!!   
    public string uid;
    public string exportName;//name con el que se exporta el cfg0 v0.2. cfgId+USRNAME+
    public string exportCheck;//tocado por código
    public string lenguaje;
    public string cultura;
    public int sensibSys;
    public float sensibScrolls;
    public float sensibSlvs;
    public bool audioON;
    public float audioFondoVolume;
    public float audioFxVolume;
    public float audioHudVolume;
    public int lopAnd;
    public int lopOr;
    public int lopXor;
    public User uUser;//user V0.2.0
    public GroupDef uFriends;//Friend- nombre de grupo, lista de iconos y lista de users
    public string uRegion;
    public GameCircuit gameCircuitActual;//wf ='w'|'f'+cto cerrado (para check) + el grado que superamos para entrar en el circuito
    public User[] users;//lista users de sesión V0.2.0
    public GroupDef[] friends;//list grupos amigo
    public CfgUsersCtos[] wfctos;
    public CfgHS[] hsWorld;
    public CfgHS[] hsFriends;
    //V0.2.33 PanelAvalanchas
    public string[] pnlAvVs;//v -versus, h-horde (=avalanche) 
    public string[] pnlAvHs;//los guardamos como cadena, los parsearemos a la hora de activarlos
    //V0.2.148 Directa / BonusRound
    public string idLastGame;//last Directa or BonusRound Game

    //V0.2.141  No Ads Pro Version
    public string prchsrId;//purchaser Identifier
    public bool esPro;//true si han pagado
    public int lastGoldensSync;
    public int goldensConsumFromLastSync;
    public int lastGoldensUpdateId;
    //V0.2.149
    public TransaccIap[] transaccIapPdtes;//listado de iAps pendientes
    //V0.2.234 ----
    public string uMail;
    public bool showClluesText;
    //v0.3.30+++
    public Gstats gst;//estadísticas del juego
    //v0.3.80
    public bool esAnot;
    //v0.3.89 
    public int activeIL;
    public int cluesTxtSize;
    public int prNovActivo;
    public int prNov;

    public Cfg0()
    {


    }
    /// <summary>
    /// Value fields are copied directly. uUser and gst must be non-null because Clone is called on
    /// them without a check, while uFriends and gameCircuitActual may be null.
    /// </summary>
    public Cfg0 Clone()
    {
        Cfg0 clone = new Cfg0();
        clone.idVersion = this.idVersion;
        clone.uid = uid;
        clone.exportName = exportName;
        clone.exportCheck = exportCheck;
        clone.lenguaje = lenguaje;
        clone.cultura = cultura;
        clone.sensibSys = sensibSys;
        clone.sensibScrolls = sensibScrolls;
        clone.sensibSlvs = sensibSlvs;
        clone.audioON = audioON;
        clone.audioFondoVolume = audioFondoVolume;
        clone.audioFxVolume = audioFxVolume;
        clone.audioHudVolume = audioHudVolume;
        clone.lopAnd = lopAnd;
        clone.lopOr = lopOr;
        clone.lopXor = lopXor;

        clone.uUser = this.uUser.Clone();//V 0.2.0
        clone.uFriends = (uFriends == null) ? null : uFriends.Clone();//V0.2.0
        clone.uRegion = uRegion;//V0.2
        clone.gameCircuitActual = (gameCircuitActual == null) ? null : gameCircuitActual.Clone();

        //checks o estructuras básicas v0.2
        if (users != null)
        {
            int nUsers = users.Length;
            clone.users = new User[nUsers];
            for (int u = 0; u < nUsers; u++)
            {
                clone.users[u] = users[u].Clone();
            }
        }
        else
        {
            clone.users = null;
        }

        if (friends != null)
        {
            int nFriends = friends.Length;
            clone.friends = new GroupDef[nFriends];
            for (int f = 0; f < nFriends; f++)
            {
                clone.friends[f] = friends[f].Clone();
            }
        }
        else
        {
            clone.friends = null;
        }

        if (wfctos != null)
        {
            int nWfctos = wfctos.Length;
            clone.wfctos = new CfgUsersCtos[nWfctos];
            for (int c = 0; c < nWfctos; c++)
            {
                clone.wfctos[c] = wfctos[c].Clone();
            }

        }
        else
        {
            clone.wfctos = null;
        }

        if (hsWorld != null)
        {
            int hsw = hsWorld.Length;
            clone.hsWorld = new CfgHS[hsw];
            for (int hw = 0; hw < hsw; hw++)
            {
                clone.hsWorld[hw] = hsWorld[hw].Clone();
            }
        }
        else
        {
            clone.hsWorld = null;
        }

        if (hsFriends != null)
        {
            int hsf = hsFriends.Length;
            clone.hsFriends = new CfgHS[hsf];
            for (int hf = 0; hf < hsf; hf++)
            {
                clone.hsFriends[hf] = hsFriends[hf].Clone();
            }
        }
        else
        {
            clone.hsFriends = null;
        }

        // These string arrays are assigned, not copied, so the clone and the source share the same
        // array instances and a change to an element shows in both.
        clone.pnlAvVs = pnlAvVs;
        clone.pnlAvHs = pnlAvHs;
        //V0.2.148
        clone.idLastGame = idLastGame;

        //V0.2.141
        clone.prchsrId = prchsrId;
        clone.esPro = esPro;
        clone.lastGoldensSync = lastGoldensSync;
        clone.goldensConsumFromLastSync = goldensConsumFromLastSync;
        clone.lastGoldensUpdateId = lastGoldensUpdateId;
        // Pending transactions follow the same rule: null stays null, otherwise each element is
        // cloned into a new array.
        if (transaccIapPdtes != null)
        {
            int nTIap = this.transaccIapPdtes.Length;
            clone.transaccIapPdtes = new TransaccIap[nTIap];
            for (int tI = 0; tI < nTIap; tI++)
            {
                clone.transaccIapPdtes[tI] = transaccIapPdtes[tI].Clone();
            }
        }
        else
        {
            clone.transaccIapPdtes = null;
        }
        //V0.2.234 
        clone.uMail = uMail;
        clone.showClluesText = showClluesText;
        //v0.3.30 +++
        clone.gst = gst.Clone();
        //v.0.3.80
        clone.esAnot = esAnot;
        //v0.3.89
        clone.activeIL = activeIL;
        clone.cluesTxtSize = cluesTxtSize;
        clone.prNov = prNov;
        clone.prNovActivo = prNovActivo;
        return clone;
    }
}

//v0.3.30
[System.Serializable]
public class Gstats
{
    public int gVersion;//update version change

    public int origen;//game instance id
    public string plataforma;//as in device
    public string startDate;//first time
    public string lang;//as in options
    public string cfgId;//identifier
    public string prchsrId;//purchaser Id

    public string usrName;//user
    public string usrAvtr;//user

    public string lastDate;
    public int nDias;//de uso
    public int tTot;//tiempo de uso

    //SUMA TOT v0.3.89
    public int nL1;
    public int nL2;
    public int nS1;
    public int nS2;
    public int nS3;
    public int nInfo; 

    public int nFrJoin;
    public int nFrCreate;
    public int nInvSend;//invitations Proposals
    public int nInvReceived;//
    public int nGames;//games

    public int tPtos;//puntos

    public int nComodJuego;//puntos comodos
    public int nComodGolden;//puntos comodos con golden
    public int nComodExtra;//puntos comodos con dinero real

    public int nVecesVRnotReady;//intentos de ver video, not Ready
    public int nVecesVR;//intentos de ver video
    public int nVRShown;
    public int nVRErr;
    public int nVRCancel;
    public int nVROk;

    public int nVideoOcasiones;
    public int nVideoShown;
    public int nVideoErr;
    public int nVideoCancel;
    public int nVideoOk;

    public int nPrVideo;//Promo video
    public int nPrVideonotReady;//Promo video
    public int nPrVideoShown;
    public int nPrVidErr;
    public int nPrVidCancel;
    public int nPrVideoOk;

    public int nPromos;//Promo video
    public int tGoldens;//goldenes

    public int nIap0;
    public int nIap1;
    public int nIap2;
    public int nIap3;
    public int nIap4;
    public int nIap5;
    public int nIap6;
    public int nIap7;
    public int nIap8;
    public int nIap9;
    //new 89
    public int tTotGame;
    public int tTotLearn;
    public int tTotAdv;
    public int tTotStart;
    public int tTotGameEnd;
    public int tTotWelcome;
    public int tTotInfo;
    public int tTotTut;
    public int tTotInfoOp;
    public int tTotAvtrs;

    //v0.3.92 abortar juego
    public int nGrAcceso;
    public int nGrSelect;
    public int nGrreset;

    /// <summary>
    /// Records the running platform and stamps the start and last dates as local-time strings of
    /// two-digit year, month and day; nDias starts at 1 and counters not set here start at 0.
    /// </summary>
    public Gstats()
    {
        this.gVersion = 1;
        this.plataforma = Application.platform.ToString();
        this.startDate = System.DateTime.Now.ToString("yyMMdd"); ;
        this.lastDate = System.DateTime.Now.ToString("yyMMdd"); ;
        this.tTot = 0;
        this.nDias = 1;
    }
    /// <summary>
    /// Starts from a new Gstats and overwrites its fields with the source's values, including
    /// startDate and lastDate, so the constructor's current-date stamps do not carry into the copy.
    /// </summary>
    public Gstats Clone()
    {
        Gstats clone = new Gstats();
        clone.gVersion = gVersion;//update version change
        clone.origen = origen;
        clone.plataforma = plataforma;//as in device
        clone.lang = lang;
        clone.cfgId = cfgId;//identifier
        clone.prchsrId = prchsrId;

        clone.usrName = usrName;
        clone.usrAvtr = usrAvtr;

        clone.startDate = startDate;
        clone.lastDate = lastDate;
        clone.tTot = tTot;//tiempo de uso
        clone.nDias = nDias;//de uso

        clone.nFrJoin = nFrJoin;
        clone.nFrCreate = nFrCreate;
        clone.nInvSend = nInvSend;
        clone.nInvReceived = nInvReceived;//
        clone.nGames = nGames;//juegos

        clone.tPtos = tPtos;//puntos

        clone.nComodJuego = nComodJuego;//puntos comodos
        clone.nComodGolden = nComodGolden;//puntos comodos con golden
        clone.nComodExtra = nComodExtra;//puntos comodos con dinero real

        clone.nVecesVRnotReady = nVecesVRnotReady;//intentos de ver video, not Ready
        clone.nVecesVR = nVecesVR;//intentos de ver video
        clone.nVRShown = nVRShown;
        clone.nVRErr = nVRErr;//Err video
        clone.nVRCancel = nVRCancel;//cancel Video
        clone.nVROk = nVROk;//shown OK Video

        clone.nVideoOcasiones = nVideoOcasiones;
        clone.nVideoShown = nVideoShown;
        clone.nVideoErr = nVideoErr;//Err video
        clone.nVideoCancel = nVideoCancel;//cancel Video
        clone.nVideoOk = nVideoOk;//shown OK Video

        clone.nPrVideonotReady = nPrVideonotReady;
        clone.nPrVideo = nPrVideo;//Promo video
        clone.nPrVideoShown = nPrVideoShown;//Promo video
        clone.nPrVidErr = nPrVidErr;//Err pvideo
        clone.nPrVidCancel = nPrVidCancel;//cancel pVideo
        clone.nPrVideoOk = nPrVideoOk;//shown OK pVideo

        clone.nPromos = nPromos;//Promo video
        clone.tGoldens = tGoldens;//Goldens

        clone.nIap0 = nIap0;
        clone.nIap1 = nIap1;
        clone.nIap2 = nIap2;
        clone.nIap3 = nIap3;
        clone.nIap4 = nIap4;
        clone.nIap5 = nIap5;
        clone.nIap6 = nIap6;
        clone.nIap7 = nIap7;
        clone.nIap8 = nIap8;
        clone.nIap9 = nIap9;

        //suma tot v0.3.89
        clone.nL1 = nL1;
        clone.nL2 = nL2;
        clone.nS1 = nS1;
        clone.nS2 = nS2;
        clone.nS3 = nS3;
        clone.nInfo = nInfo;
        //suma tot v0.3.89
        clone.tTotGame = tTotGame;
        clone.tTotLearn = tTotLearn;
        clone.tTotAdv = tTotAdv;
        clone.tTotStart = tTotStart;
        clone.tTotGameEnd = tTotGameEnd;
        clone.tTotWelcome = tTotWelcome;
        clone.tTotInfo = tTotInfo;
        clone.tTotTut = tTotTut;
        clone.tTotInfoOp = tTotInfoOp;
        clone.tTotAvtrs = tTotAvtrs;

        clone.nGrAcceso = nGrAcceso;
        clone.nGrSelect = nGrSelect;
        clone.nGrreset = nGrreset;

        return clone;
    }


}
