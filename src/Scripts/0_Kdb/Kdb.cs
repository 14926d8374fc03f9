using System.Collections.Generic;
using UnityEngine;

public partial class Kdb : MonoBehaviour
{
    public static Kdb instance;

    public V2i[] RCxTipoProp;

    public GameDef pgame;
    public V2i[] pgameAnswers;
    public V2i[] pgamePistasInic;
    public List<Pista> lpistas;

    [Space(10)]

    public ArrayListInts[] eKDB_P_true;
    public ArrayListInts[] eKDB_P_false;
    public ArrayListInts[] eKDB_C_true;
    public ArrayListInts[] eKDB_C_false;
    public ArrayListV2i[] eKDB_D_true;
    public ArrayListV2i[] eKDB_D_false;

    public ArrayListV2i[] dKDB_P_true;
    public ArrayListV2i[] dKDB_P_false;
    public ArrayListV2i[] dKDB_P_false_ori;
    public ArrayListV2i[] dKDB_C_true;
    public ArrayListV2i[] dKDB_C_false;
    public ArrayListV2i[] dKDB_C_false_ori;
    public ArrayListDuplas[] dKDB_D_true;
    public ArrayListDuplas[] dKDB_D_false;

    public ArrayListDuplas[] dKDB_D_FL;

    public List<XDupla> xKDB_D_true;
    public List<XDupla> xKDB_D_false;
    public List<XDupla> xdiKDB_D_true;
    public List<XDupla> xdiKDB_D_false;
    public List<XDupla> xddKDB_D_true;
    public List<XDupla> xddKDB_D_false;

    public List<Bxupla> bxKDB_D_true;
    public List<Bxupla> bxKDB_D_false;

    public int maxSolsToEval = 2000;

    public ArrayV2i[] kAnsw;

    public bool [] dfexclusion;
    [Space(10)]
    public bool nDupSufSkipCalc = true;
    [Space(10)]
    public ModoEchoTest testEcho = ModoEchoTest.max;

    public string[] dbgLogP;
    public string[] dbgLogC;

    public string[] dbgLogChkP;
    public string[] dbgLogChkC;
    public string[] dbgLogChkD;

    public ArrayListV2i[] kdbDuplasBasP;
    public ArrayListV2i[] kdbDuplasBasC;

    public ArrayISols[] solsP;
    public ArrayISols[] solsC;
    public ArraySoluciones[] solsD;

    [Space(10)]
    public int[] gPistasInicXvar;
    public int kdbChanges;
    public List<int> pistasPendientes;
    public bool solsSpaceAvailable;
    public int tries;
    public int maxTries = 10;
    public int[] dbgorden;



    public List<V3i> dfsRecalc;
    public List<V3i> efsRecalc;
    public List<VDupla> dtsRecalc;


    public ArrayListV2i[] df_P;
    public ArrayListV2i[] df_C;
    public ArrayListInts[] ef_P;
    public ArrayListInts[] ef_C;

    private List<V3i> dfsR;
    private List<V3i> efsR;
    private List<VDupla> dtsR;


    [Space(10)]

    public string[] ucolors = { "<color=lightblue>", "<color=red>", "<color=green>", "<color=yellow>" };

    public string uvacio = "▇";
    public string[] utest1 = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" };
    public string[] utest2 = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "K" };

    public int costeXkanswerLow = 10;

    [ContextMenu("Re Start")]
    void ReStart()
    {
        instance = this;
    }



    [ContextMenu("Inic tipo de prop RxC")]
    void InicPropsRxC()
    {
        // Nine combinations in row-major order. The index is (r-1)*3 + (c-1), so (2,3) sits at
        // index 5.
        RCxTipoProp = new V2i[9];
        RCxTipoProp[0] = new V2i(1, 1);
        RCxTipoProp[1] = new V2i(1, 2);
        RCxTipoProp[2] = new V2i(1, 3);
        RCxTipoProp[3] = new V2i(2, 1);
        RCxTipoProp[4] = new V2i(2, 2);
        RCxTipoProp[5] = new V2i(2, 3);
        RCxTipoProp[6] = new V2i(3, 1);
        RCxTipoProp[7] = new V2i(3, 2);
        RCxTipoProp[8] = new V2i(3, 3);
    }


    [ContextMenu("Debug  Repite Solver")]
    bool DbgRepiteSolver()
    {
        // The result lists keep appending across runs, so they are emptied first. They are only
        // set once KDB_SolverAll has run, so this needs a prior call.
        dfsR.Clear();
        efsR.Clear();
        dtsR.Clear();
        return KDB_SolverAll(pgame, pgameAnswers, pgamePistasInic, lpistas, dbgorden, df_P, df_C, ef_P, ef_C, dfsR, efsR, dtsR, ModoEchoTest.max);
    }


    [ContextMenu("Debug  create var space 0")]
    void DbgCreateVarSpace0()
    {
        int qvar = 0;
        // Solution containers are replaced before building so the var space starts from empty
        // lists.
        solsP[qvar] = new ArrayISols();
        solsC[qvar] = new ArrayISols();
        solsD[qvar] = new ArraySoluciones();
        KDB_CreateVarSpace(qvar);
    }


    [ContextMenu("Debug  create var space 1")]
    void DbgCreateVarSpace1()
    {
        int qvar = 1;
        solsP[qvar] = new ArrayISols();
        solsC[qvar] = new ArrayISols();
        solsD[qvar] = new ArraySoluciones();
        KDB_CreateVarSpace(qvar);
    }


    [ContextMenu("Debug  create var space 2")]
    void DbgCreateVarSpace2()
    {
        int qvar = 2;
        solsP[qvar] = new ArrayISols();
        solsC[qvar] = new ArrayISols();
        solsD[qvar] = new ArraySoluciones();
        KDB_CreateVarSpace(qvar);
    }



    public bool KDB_SolverAll(GameDef pgame, V2i[] pgameAnswers, V2i[] pgamePistasInic, List<Pista> lpistas, int [] orden, ArrayListV2i[] df_P_ori, ArrayListV2i[] df_C_ori, ArrayListInts[] ef_P_ori, ArrayListInts[] ef_C_ori, List<V3i> dfs, List<V3i> efs, List<VDupla> dts, ModoEchoTest testEcho)
    {
        this.pgame = pgame;
        this.pgameAnswers = pgameAnswers;
        this.pgamePistasInic = pgamePistasInic;
        this.lpistas = lpistas;
        this.testEcho = testEcho;
        int nvars = pgame.numVars;

        dbgorden = orden;


        // Recalc lists are new each run, so items found in an earlier call never leak into this
        // one.
        dfsRecalc = new List<V3i>();
        efsRecalc = new List<V3i>();
        dtsRecalc = new List<VDupla>();

        // These are the caller's arrays, not copies. The extra checks read df_P, df_C, ef_P and
        // ef_C through these fields.
        df_P = df_P_ori;
        df_C = df_C_ori;
        ef_P = ef_P_ori;
        ef_C = ef_C_ori;

        dfsR = dfs;
        efsR = efs;
        dtsR = dts;


        // inic variables de kdb / KDB_Inic
        KDB_Inic();



        // resolver typo 1 var
        ResuelveKDB();


        // crear variables y hacer testAll
        // orden 
        if (nvars == 1)
        {
            // solo un test de variable
            KDB_CreateVarSpace(0);
        }

        // orden en coleccion orden
        if (nvars == 2)
        {
            // exige orden correcto
            if (orden.Length != 2)
            {
                Debug.Log("KDB_SolverAll >> array orden no tiene longitud == 2 ");
                return false;
            }

            int o0 = orden[0];
            int o1 = orden[1];

           
            // creamos la primera var en secuencia que ha sido ordenada
            KDB_CreateVarSpace(o0);

            // actualizamos la k de la prencipal a la secundaria  si en la sec hay algo q definir
            UpdteKanswerPpalToSec(o1, o0);

            // creamos el space que corresponde del segundo
            KDB_CreateVarSpace(o1);
        }
    


        // orden: A) 1-0-2       B) 0-2-1       C) 0-1-2         D) 2-1-0

        if (nvars == 3)
        {

            // exige orden correcto
            if (orden.Length != 3)
            {
                Debug.Log("KDB_SolverAll >> array orden no tiene longitud == 3 ");
                return false;
            }


            //marco de donde sacar la answer y a donde la pongo
            int modo = 0;
            
            int o0 = orden[0];
            int o1 = orden[1];
            int o2 = orden[2];


            // Only four orders are accepted for three vars: 1-0-2, 0-2-1, 0-1-2 and 2-1-0. Any
            // other order returns false before any var space is built.
            if (o0 == 1 && o1 == 0 && o2 == 2)
            {
                modo = 1;
            }
            else if (o0 == 0 && o1 == 2 && o2 == 1)
            {
                modo = 2;
            }
            else if (o0 == 0 && o1 == 1 && o2 == 2)
            {
                modo = 3;
            }
            else if (o0 == 2 && o1 == 1 && o2 == 0)
            {
                modo = 4;
            }
            else
            {
                Debug.Log("KDB_SolverAll >> array orden no corresponde a un modo valido para nvars == 3.  Orden recibido: " + o0 + "-" + o1 + "-" + o2);
                return false;
            }


            if (modo == 1)
            {
                // creamos la primera var en secuencia que ha sido ordenada
                KDB_CreateVarSpace(o0);

                // actualizamos la k de la prencipal a la secundaria  si en la sec hay algo q definir
                UpdteKanswerPpalToSec(o1, o0);

                // creamos el space secundario 1
                KDB_CreateVarSpace(o1);

                // actualizamos la k de la prencipal a la ternaria  si en la sec hay algo q definir
                UpdteKanswerPpalToSec(o2, o0);

                // creamos el space terciario 2
                KDB_CreateVarSpace(o2);

            }
            else if (modo == 2)
            {
                // creamos la primera var en secuencia que ha sido ordenada
                KDB_CreateVarSpace(o0);

                // creamos space secundario 1  >> que sera la piv para el ternario
                KDB_CreateVarSpace(o1);

                // actualizamos la k de la prencipal A ternaria  si en alguna sec hay algo q definir
                UpdteKanswerPpalToSec(o2, o0);
                // In mode 2 the third var takes answers from both earlier vars, since the second
                // space acts as the pivot for the third.
                UpdteKanswerPpalToSec(o2, o1);
 
                // creamos el space terciario 2
                KDB_CreateVarSpace(o2);

            }
            else if (modo == 3 || modo == 4)
            {
                // creamos la primera var en secuencia que ha sido ordenada
                KDB_CreateVarSpace(o0);

                // actualizamos la k de la prencipal a la secundaria  si en la sec hay algo q definir
                UpdteKanswerPpalToSec(o1, o0);

                // creamos el space secundario 1
                KDB_CreateVarSpace(o1);

                // actualizamos la k de la prencipal a la ternaria  si en la sec hay algo q definir
                UpdteKanswerPpalToSec(o2, o1);

                // creamos el space terciario 2
                KDB_CreateVarSpace(o2);
            }

        }



        // probar todas las soluciones si nvars > 1
        if (nvars > 1)
        {
            TestAllSols();
        }


        bool solucionado = Solucionado();


        // The result messages are printed only when echo is not disabled.
        if (testEcho != ModoEchoTest.disable)
        {
            if (solucionado)
            {
                Msg_Solucion();
            }
            else
            {
                Msg_NoSolucion();
            }

            Msg_Confirm();
        }



        // si no esta solucionado
        if (!solucionado)
        {
            // Only when the puzzle is unsolved and the extra checks solve it do the recalculated
            // items reach the caller's dfs, efs and dts. They are appended, so those lists keep
            // whatever they already held.
            if (ChkSolsAdic())
            {
                // Falsas DFs
                for (int i = 0; i < dfsRecalc.Count; i++)
                {
                    dfs.Add(dfsRecalc[i]);
                }

                // Falsas efs
                for (int i = 0; i < efsRecalc.Count; i++)
                {
                    efs.Add(efsRecalc[i]);
                }


                // duplas true que faltan
                for (int i = 0; i < dtsRecalc.Count; i++)
                {
                    dts.Add(dtsRecalc[i]);
                }

                Debug.Log("!!!! se resuelve añadiendo "+dfsRecalc.Count+" duplas falsas oris    ;  "+ efsRecalc.Count + " elems falsos oris    ;  " +dtsRecalc.Count+" duplas true que faltan");

            }
            else
            {
                Debug.Log("!!!! no se resuelve añadiendo dfs , efs , dts");
            }

        }

        Msg_Confirm();

        return solucionado;
    }



    bool ChkSolsAdic()
    {
        // Returns true only if, after the extra df, ef and dT checks, every var reaches a single
        // solution (P for sencilla, D otherwise).
        bool soluciona = false;
        int nvars = pgame.numVars;
        int[] conds = new int[nvars];
        // conds is indexed by position in dbgorden, not by var number. strfy, further down, is
        // indexed by var number.
        for (int i = 0; i < nvars; i++)
        {
            // 0) !!! esta solucionado                1) P != 1 y C == 1 >> P y V  2) P == 1 y C != 1 >> C y V

            // 3) P != 1 y C != 1 >> P y C y V >> el mas completo del que poder partir >> /  y evaluar las dos opciones

            // 9) P y C ok pero no hay D >> inconsistencia en las pistas

            int qv = dbgorden[i];

            bool esSencilla = pgame.gamevars[qv].tipoVar == TipoVar.sencilla;
            bool esSolucionado = solsD[qv].listSoluciones.Count == 1;
            bool PSolucionado = solsP[qv].listSoluciones.Count == 1;
            bool CSolucionado = solsC[qv].listSoluciones.Count == 1;

            if (esSencilla)
            {
                if (PSolucionado)
                {
                    conds[i] = 0;
                }
                else
                {
                    conds[i] = 1;
                }
                continue;
            }


            if (esSolucionado)
            {
                conds[i] = 0;
            }
            else
            {
                if (PSolucionado && !CSolucionado)
                {
                    conds[i] = 2;
                    continue;
                }
                else if (CSolucionado && !PSolucionado)
                {
                    conds[i] = 1;
                    continue;
                }
                else if (!CSolucionado && !PSolucionado)
                {
                    conds[i] = 3;
                    continue;
                }
                else
                {
                    // Code 9 means P and C each have one solution but no single D solution. No
                    // branch of the second loop handles 9, so this var is left untouched and the
                    // final check fails on it.
                    conds[i] = 9;

                    if (testEcho != ModoEchoTest.disable)
                    {
                        Debug.Log("ChkSolsAdic  > inonsistencia en las pistas   var >> " + qv + "  >> P y C ok pero no hay D ");
                    }
                }
            }

        }
        


        if (testEcho != ModoEchoTest.disable)
        {
            Debug.Log("ChkSolsAdic (0: ok   1: P   2: C   3: PyC) >> ");
            for (int i = 0; i < nvars; i++)
            {
                Debug.Log("var  " + dbgorden[i] + "   > " + conds[i]);
            }                
        }



        string[] strfy = new string[nvars];

        // evaluar las condiciones en el orden dado
        for (int i = 0; i < nvars; i++)
        {           

            // 0) ok
            if (conds[i] == 0)
            {
                // y ok es gucci y nada que hacer, seguir a la siguiente
                continue;
            }


            // tratamos la que toca
            int qv = dbgorden[i];

            bool esSolucionado = false;
            

            // si es sencilla tratamos P por narices
            bool esSencilla = pgame.gamevars[qv].tipoVar == TipoVar.sencilla;
            // A sencilla var always goes through P, whatever its code. Its C and D are not
            // consulted.
            if (esSencilla)
            {
                string ss = ChkVar_PP(qv);
                esSolucionado = solsP[qv].listSoluciones.Count == 1;
                strfy[qv] = "var " + qv + "  >>  acciones  sobre var P  >>  " + ss + "   >> solucionado: " + (esSolucionado ? " si " : " no ");
            }

            // C ok y P no ok
            else if (conds[i] == 1)
            {

                // P solo
                string ssP = ChkVar_PP(qv);                
                esSolucionado = solsP[qv].listSoluciones.Count == 1;
                strfy[qv] = "var " + qv + "  >>  acciones  sobre var P  >>  " + ssP + "   >> solucionado: " + (esSolucionado ? " si " : " no ");


                if (esSolucionado)
                {
                    // ok ya esta >> sacamos la solucion de D a partir de PP y CC
                    GetSolD(qv);               
                }
            }

            // P estaba ok como unica sol y C no ok
            else if (conds[i] == 2)
            {
                // C solo
                string ssC = ChkVar_CC(qv);                
                esSolucionado = solsC[qv].listSoluciones.Count == 1;
                strfy[qv] = "var " + qv + "  >>  acciones  sobre var C  >>  " + ssC + "   >> solucionado: " + (esSolucionado ? " si " : " no ");
                

                if (esSolucionado)
                {
                    // ok ya esta >> sacamos la solucion de D a partir de PP y CC
                    GetSolD(qv);              
                }
                
            }

            // P y C no estaban ok
            else if (conds[i] == 3)
            {
                // probar primero el que menos sols tenga, P o C

                int nSolsP = solsP[qv].listSoluciones.Count;
                // An empty solution list is treated as 999999 so it never counts as the smaller
                // set. If both lists are empty, P is tried first because the test below is <=.
                if (nSolsP == 0)
                {
                    nSolsP = 999999;
                }
                int nSolsC = solsC[qv].listSoluciones.Count;
                if (nSolsC == 0)
                {
                    nSolsC = 999999;
                }

                // empezar por P que tiene menos soluciones que C
                if (nSolsP <= nSolsC)
                {
                    // P
                    string ssP = ChkVar_PP(qv);                    
                    bool esSolP = solsP[qv].listSoluciones.Count == 1;
                    strfy[qv] = "var " + qv + "  >>  acciones  sobre var P  >>  " + ssP + "   >> solucionado: " + (esSolP ? " si " : " no ");


                    // si C no esta ok >> C y se graba lo obtenido en strfy de P y C separados
                    if (solsC[qv].listSoluciones.Count != 1)
                    {
                        string ssC = ChkVar_CC(qv);                        
                        bool esSolC = solsC[qv].listSoluciones.Count == 1;
                        strfy[qv] += "  \nvar " + qv + "  >>  acciones  sobre var C  >>  " + ssC + "   >> solucionado: " + (esSolC ? " si " : " no ");
                    }          
                    else
                    {
                        strfy[qv] += "var " + qv + "  >>  acciones  sobre var C  >> se arreglo al arreglar P ";
                    }
                      

                }
                else
                {
                    // C
                    string ssC = ChkVar_CC(qv);                    
                    bool esSolC = solsC[qv].listSoluciones.Count == 1;
                    strfy[qv] = "var " + qv + "  >>  acciones  sobre var C  >>  " + ssC + "   >> solucionado: " + (esSolC ? " si " : " no ");


                    // si P no esta ok >> P y se graba lo obtenido en strfy de P y C separados
                    if (solsP[qv].listSoluciones.Count != 1)
                    {
                        string ssP = ChkVar_PP(qv);                        
                        bool esSolP = solsP[qv].listSoluciones.Count == 1;
                        strfy[qv] += "  \nvar " + qv + "  >>  acciones  sobre var P  >>  " + ssP + "   >> solucionado: " + (esSolP ? " si " : " no ");
                    }
                }

                // evaluar solucion principal

                // actualizar solD por si acaso
                GetSolD(qv);
                

                if (solsD[qv].listSoluciones.Count == 1)
                {
                    // lo consiguierron P y C, no hace falta evaluar D
                    strfy[qv] += "  \nvar " + qv + "  >>  P y C lo arreglaron, no ha hecho falta evaluar D";
                    esSolucionado = true;
                    
                }
                else
                {
                    // DD
                    string ssD = ChkVar_DD(qv);                    
                    esSolucionado = solsD[qv].listSoluciones.Count == 1;
                    strfy[qv] = "var " + qv + "  >>  acciones  sobre var D  >>  " + ssD + "   >> solucionado: " + (esSolucionado ? " si " : " no ");
                }
            }


            // pasar la solucion al siguiente
            if (esSolucionado && i < nvars - 1 && conds[i + 1] != 0)
            {
                UpdteKanswerPpalToSec(dbgorden[i + 1], dbgorden[i]);
            }

        }





        // comprobar si todas las vars tienen su D solucionado
        soluciona = true;

        // This check runs by var index, not by dbgorden. A sencilla var only needs a single P
        // solution; any other var needs a single D solution.
        for (int i = 0; i < nvars; i++)
        {
            bool isSenc = pgame.gamevars[i].tipoVar == TipoVar.sencilla;

            bool lasD = solsD[i].listSoluciones.Count == 1;
            bool lasP = solsP[i].listSoluciones.Count == 1;

            if (isSenc)
            {
                if (lasP == false)
                {
                    soluciona = false;
                    break;
                }

            }
            else
            {
                if (lasD == false)
                {
                    soluciona = false;
                    break;
                }
            }
           

        }

        return soluciona;
    }




    void GetSolD(int qvar)
    {
        int nsp = solsP[qvar].listSoluciones.Count;
        int nsc = solsC[qvar].listSoluciones.Count;
        int ndigs = pgame.numDigits;

        // solsD is rebuilt from scratch as every P×C combination that TestsolsD accepts. For
        // example, 3 P and 4 C solutions give 12 tests. Both int arrays must hold at least
        // numDigits values.
        solsD[qvar] = new ArraySoluciones();
        for (int la = 0; la < nsp; la++)
        {
            for (int lb = 0; lb < nsc; lb++)
            {
                int[] lsp = solsP[qvar].listSoluciones[la].arrayInts;
                int[] lsc = solsC[qvar].listSoluciones[lb].arrayInts;

                bool isSolD = TestsolsD(qvar, ndigs, lsp, lsc);

                if (isSolD)
                {
                    V2i[] pairs = new V2i[ndigs];
                    for (int i = 0; i < ndigs; i++)
                    {
                        // Digit i of the D solution is the pair (P digit i, C digit i).
                        pairs[i] = new V2i(lsp[i], lsc[i]);
                    }


                    solsD[qvar].listSoluciones.Add(new ArrayV2i(pairs));
                }


            }
        }
    }



    bool ChkSolOk(int qvar)
    {
        bool ok = false;

        bool psol = (solsP[qvar].listSoluciones.Count == 1);
        bool csol = (solsC[qvar].listSoluciones.Count == 1);

        // Returns early without touching solsD when P and C are both single. Otherwise solsD is
        // replaced as a side effect, even when the result is false.
        if (psol && csol)
        {
            return true;
        }


        // generar soluciones para comprobar

        int nsp = solsP[qvar].listSoluciones.Count;
        int nsc = solsC[qvar].listSoluciones.Count;
        int ndigs = pgame.numDigits;

        solsD[qvar] = new ArraySoluciones();
        for (int la = 0; la < nsp; la++)
        {
            for (int lb = 0; lb < nsc; lb++)
            {
                int[] lsp = solsP[qvar].listSoluciones[la].arrayInts;
                int[] lsc = solsC[qvar].listSoluciones[lb].arrayInts;


                bool solD = TestsolsD(qvar, ndigs, lsp, lsc);

                if (solD)
                {

                    V2i[] pairs = new V2i[ndigs];

                    for (int i = 0; i < ndigs; i++)
                    {
                        pairs[i] = new V2i(lsp[i], lsc[i]);
                    }

                    solsD[qvar].listSoluciones.Add(new ArrayV2i(pairs));
                }
            }
        }

        ok = solsD[qvar].listSoluciones.Count == 1;

        return ok;
    }



    string ChkVar_CC(int qvar)
    {
        string ss = string.Empty;


        // 1) df

        if (df_C[qvar].listV2i.Count > 0)
        {
            int dfaddC = ChkSolsDFadicCC(qvar);
            if (dfaddC > 0)
            {
                ss += " df, ";

                if (solsC[qvar].listSoluciones.Count == 1)
                {
                    return ss;
                }
            }
        }


        // 2) ef

        if (ef_C[qvar].listInts.Count > 0)
        {
            int efaddC = ChkSolsEFadicC(qvar);
            if (efaddC > 0)
            {
                ss += " ef, ";

                if (solsC[qvar].listSoluciones.Count == 1)
                {
                    return ss;
                }
            }
        }


        // 3) duplas true no pertenecientes a kdb
            int delSolsC = ChkSolsDTnoKdbCC(qvar);
            if (delSolsC > 0)
            {
                ss += " dT, ";

                if (solsC[qvar].listSoluciones.Count == 1)
                {
                    return ss;
                }
            }

        

        

        return ss;
    }



    string ChkVar_PP(int qvar)
    {
        string ss = string.Empty;


        // 1) df

        if (df_P[qvar].listV2i.Count > 0)
        {
            int dfaddP = ChkSolsDFadicPP(qvar);
            if (dfaddP > 0)
            {
                ss += " df, ";

                if (solsP[qvar].listSoluciones.Count == 1)
                {
                    return ss;
                }
            }
        }


        // 2) ef

        if (ef_P[qvar].listInts.Count > 0)
        {
            int efaddP = ChkSolsEFadicP(qvar);
            if (efaddP > 0)
            {
                ss += " ef, ";

                if (solsP[qvar].listSoluciones.Count == 1)
                {
                    return ss;
                }
            }
        }




        // 3) duplas true no pertenecientes a kdb
            int delSolsP = ChkSolsDTnoKdbPP(qvar);
            if (delSolsP > 0)
            {
                ss += " dT, ";

                if (solsP[qvar].listSoluciones.Count == 1)
                {
                    return ss;
                }
                
            }

       
        


        return ss;
    }



    string ChkVar_DD(int qvar)
    {
        string ss = string.Empty;
        

        // duplas true no pertenecientes a kdb
            int delSolsD = ChkSolsDTnoKdbDD(qvar);
            if (delSolsD > 0)
            {
                ss += " dT, ";

                if (solsD[qvar].listSoluciones.Count == 1)
                {
                    return ss;
                }
                
            }



        return ss;
    }



    int ChkSolsDFadicCC(int qvar)
    {
        int contAdd = 0;

        for (int i = 0; i < df_C[qvar].listV2i.Count; i++)
        {
            V2i dicc = df_C[qvar].listV2i[i];

            // comprobar si ya esta en lista false
            if (dKDB_C_false[qvar].Contains(dicc))
            {
                continue;
            }

            // Only C duplas pass this check over all vars before use; P duplas in ChkSolsDFadicPP
            // have no such gate.
            if ( !ChkDuplaCCFalseAllVars(dicc) )
            {
                continue;
            }


            // chequear sol C
            int delSolsC_fdec = ChkSolsC_DF(qvar, dicc);
            // A df is kept and recorded only if it removed at least one C solution.
            if (delSolsC_fdec > 0)
            {
                // añadir df a linko dfsRecalc
                dfsRecalc.Add(new V3i(qvar, 1, i));

                // añadir la dupla falsa a dKDB de C y de D
                dKDB_C_false[qvar].listV2i.Add(dicc);
                // D entries pair a P value with a C value. A C-only false dupla leaves the P half
                // as -1. For example, C pair (4,6) becomes ((-1,4),(-1,6)).
                dKDB_D_false[qvar].listDuplas.Add(new Dupla(new V2i(-1, dicc.i),new V2i(-1, dicc.f)));


                contAdd++;
            }
        }

        return contAdd;
    }

    int ChkSolsDFadicPP(int qvar)
    {
        int contAdd = 0;

        for (int i = 0; i < df_P[qvar].listV2i.Count; i++)
        {
            V2i dipp = df_P[qvar].listV2i[i];

            // comprobar si ya esta en lista false
            if (dKDB_P_false[qvar].Contains(dipp))
            {
                continue;
            }


            // chequear sol P
            int delSolsP_fdec = ChkSolsP_DF(qvar, dipp);
            if (delSolsP_fdec > 0)
            {
                // añadir df a linko dfsRecalc
                dfsRecalc.Add(new V3i(qvar, 0, i));

                // añadir la dupla falsa a dKDB de P y de D
                dKDB_P_false[qvar].listV2i.Add(dipp);
                // A P-only false dupla leaves the C half as -1. For example, P pair (4,6) becomes
                // ((4,-1),(6,-1)).
                dKDB_D_false[qvar].listDuplas.Add(new Dupla(new V2i(dipp.i, -1), new V2i(dipp.f, -1)));


                contAdd++;
            }

        }

        return contAdd;
    }



    int ChkSolsEFadicC(int qvar)
    {
        int contAdd = 0;

        for (int i = 0; i < ef_C[qvar].listInts.Count; i++)
        {
            int efC = ef_C[qvar].listInts[i];

            // comprobar si ya esta en lista false
            if (eKDB_C_false[qvar].listInts.Contains(efC))
            {
                continue;
            }


            // chequear sol C
            int delSolsC_felDec = ChkSolsC_EF(qvar, efC);
            // A false element is recorded only if it removed at least one C solution.
            if (delSolsC_felDec > 0)
            {
                // añadir ef a efsRecalc
                efsRecalc.Add(new V3i(qvar, 1, i));

                // añadir el elemento falso a eKDB de C y de D
                eKDB_C_false[qvar].listInts.Add(efC);
                // Same -1 convention for single elements: a false C element e is stored in D as
                // (-1, e).
                eKDB_D_false[qvar].listV2i.Add(new V2i(-1, efC));


                contAdd++;
            }

        }

        return contAdd;
    }

    int ChkSolsEFadicP(int qvar)
    {
        int contAdd = 0;

        for (int i = 0; i < ef_P[qvar].listInts.Count; i++)
        {
            int efP = ef_P[qvar].listInts[i];

            // comprobar si ya esta en lista false
            if (eKDB_P_false[qvar].listInts.Contains(efP))
            {
                continue;
            }
            

            // chequear sol P
            int delSolsP_felDec = ChkSolsP_EF(qvar, efP);
            // A false element is recorded only if it removed at least one P solution.
            if (delSolsP_felDec > 0)
            {
                // añadir ef a efsRecalc
                efsRecalc.Add(new V3i(qvar, 0, i));

                // añadir el elemento falso a eKDB de P y de D
                eKDB_P_false[qvar].listInts.Add(efP);
                eKDB_D_false[qvar].listV2i.Add(new V2i(efP, -1));

                
                contAdd++;
            }
            
        }

        return contAdd;
    }



    int ChkSolsDTnoKdbCC(int qvar)
    {
        int contDel = 0;

        // eval
        ArrayListV2i ldt_Cs_FromOri_noKDB = DTnoKdbCC(qvar);


        // Each missing true dupla is kept only if it removed at least one C solution. It is then
        // added to C as a plain pair and to D with -1 on the P side.
        for (int i = 0; i < ldt_Cs_FromOri_noKDB.listV2i.Count; i++)
        {
            V2i dt_nKdb_pp = ldt_Cs_FromOri_noKDB.listV2i[i];


            int delSolsC_dtNoKdb = ChkSolsC_DT(qvar, dt_nKdb_pp);
            if (delSolsC_dtNoKdb > 0)
            {
                // añadir a dts
                dtsRecalc.Add(new VDupla(qvar, new V2i(-1, dt_nKdb_pp.i), new V2i(-1, dt_nKdb_pp.f)));

                // añadir a kanswer true de C sin -1s
                dKDB_C_true[qvar].listV2i.Add(dt_nKdb_pp);

                // añadir a kanswer true de D con -1s
                dKDB_D_true[qvar].listDuplas.Add(new Dupla(new V2i(-1, dt_nKdb_pp.i),new V2i(-1, dt_nKdb_pp.f)));

                contDel++;
            }
            
        }



        return contDel;
    }

    int ChkSolsDTnoKdbPP(int qvar)
    {
        int contDel = 0;

        // eval
        ArrayListV2i ldt_Ps_FromOri_noKDB = DTnoKdbPP(qvar);

        

        // Each missing true dupla is kept only if it removed at least one P solution. It is then
        // added to P as a plain pair and to D with -1 on the C side.
        for (int i = 0; i < ldt_Ps_FromOri_noKDB.listV2i.Count; i++)
        {
            V2i dt_nKdb_pp = ldt_Ps_FromOri_noKDB.listV2i[i];


            int delSolsP_dtNoKdb = ChkSolsP_DT(qvar, dt_nKdb_pp);
            if (delSolsP_dtNoKdb > 0)
            {
                // añadir a dts
                dtsRecalc.Add(new VDupla(qvar, new V2i(dt_nKdb_pp.i, -1), new V2i(dt_nKdb_pp.f, -1)));

                // añadir a kanswer true de P sin -1s
                dKDB_P_true[qvar].listV2i.Add(dt_nKdb_pp);

                // añadir a kanswer true de D con -1s
                dKDB_D_true[qvar].listDuplas.Add(new Dupla(new V2i(dt_nKdb_pp.i, -1), new V2i(dt_nKdb_pp.f, -1)));

                contDel++;
            }
            
        }



        return contDel;
    }



    int ChkSolsDTnoKdbDD(int qvar)
    {
        int contDel = 0;

        // eval
        ArrayListDuplas ldt_DsOri_FromKDB = DTnoKdbDD(qvar);



        for (int i = 0; i < ldt_DsOri_FromKDB.listDuplas.Count; i++)
        {
            Dupla d_Kdb_D = ldt_DsOri_FromKDB.listDuplas[i];



            int delSolsD_dtNoKdb = ChkSolsDD_DT(qvar, d_Kdb_D);
            // A D dupla that removed solutions is recorded whole and also split into its P and C
            // pairs.
            if (delSolsD_dtNoKdb > 0)
            {
                // añadir a dts
                dtsRecalc.Add(new VDupla(qvar, d_Kdb_D.di, d_Kdb_D.df));

                // añadir a kanswer true de D
                dKDB_D_true[qvar].listDuplas.Add(d_Kdb_D);

                // separar las duplas de P y de C
                V2i piAux = new V2i(d_Kdb_D.di.i, d_Kdb_D.df.i);
                V2i ciAux = new V2i(d_Kdb_D.di.f, d_Kdb_D.df.f);


                // añadir a dKDB_P_true de P
                if (!dKDB_P_true[qvar].Contains(piAux))
                {
                    dKDB_P_true[qvar].listV2i.Add(piAux);
                }

                // añadir a dKDB_C_true de C
                if (!dKDB_C_true[qvar].Contains(ciAux))
                {
                    dKDB_C_true[qvar].listV2i.Add(ciAux);
                }

                contDel++;
            }
            
        }



        return contDel;
    }



    #region Recursos para Kdb ChkSols adic

    /////////////////////////////////////////////////////////////////////////////
    /////
    //////    Recursos para Kdb ChkSols adic


    // inspeccionar solsC y borrar las relacionadas con df  de C
    int ChkSolsC_DF(int qvar, V2i dCC)
    {
        int delSolsC = 0;

        for (int r = 0; r < solsC[qvar].listSoluciones.Count; r++)
        {
            int[] ansC = solsC[qvar].listSoluciones[r].arrayInts;

            // Only adjacent positions form a dupla: for length 5, h runs 0..3. A solution shorter
            // than 2 can never match.
            for (int h = 0; h < ansC.Length - 1; h++)
            {
                if (ansC[h] == dCC.i && ansC[h + 1] == dCC.f)
                {


                    if (testEcho != ModoEchoTest.disable)
                    {
                        Debug.Log("ChkSolsC_DF  >> borro solucion en var: " + qvar + "  >> " + PretyListaSolInts(ansC) + "   porque tiene la dupla CC: " + dCC.i + dCC.f);
                    }
                    
                    // After RemoveAt the next solution shifts into slot r, so r-- revisits it. The
                    // break stops the pair scan so one solution is counted and removed once.
                    solsC[qvar].listSoluciones.RemoveAt(r);
                    r--;
                    delSolsC++;
                    break;
                }
            }

        }


        return delSolsC;



    }

    // inspeccionar solsP y borrar las relacionadas con df  de P
    int ChkSolsP_DF(int qvar, V2i dPP)
    {
        int delSolsP = 0;


        for (int r = 0; r < solsP[qvar].listSoluciones.Count; r++)
        {
            int[] ansP = solsP[qvar].listSoluciones[r].arrayInts;

            for (int h = 0; h < ansP.Length - 1; h++)
            {
                if (ansP[h] == dPP.i && ansP[h + 1] == dPP.f)
                {

                    if (testEcho != ModoEchoTest.disable)
                    {
                        Debug.Log("ChkSolsP_DF >> borro solucion en var: " + qvar + "  >> " + PretyListaSolInts(ansP) + "   porque tiene la dupla PP: " + dPP.i + dPP.f);
                    }
                    
                    solsP[qvar].listSoluciones.RemoveAt(r);
                    r--;
                    delSolsP++;
                    break;
                }
            }

        }


        return delSolsP;
    }



    // inspeccionar solsP y borrar las relacionadas con ef  de P
    int ChkSolsP_EF(int qvar, int eP)
    {
        int delSolsP = 0;


        for (int r = 0; r < solsP[qvar].listSoluciones.Count; r++)
        {
            int[] ansP = solsP[qvar].listSoluciones[r].arrayInts;

            // Any position holding the false element removes the whole solution.
            for (int h = 0; h < ansP.Length; h++)
            {
                if (ansP[h] == eP)
                {

                    if (testEcho != ModoEchoTest.disable)
                    {
                        Debug.Log("ChkSolsP_EF >> borro solucion en var: " + qvar + "  >> " + PretyListaSolInts(ansP) + "   porque tiene el elemento P false: " + eP);
                    }
                    
                    solsP[qvar].listSoluciones.RemoveAt(r);
                    r--;
                    delSolsP++;
                    break;
                }
            }

        }


        return delSolsP;
    }


    // inspeccionar solsC y borrar las relacionadas con ef  de C
    int ChkSolsC_EF(int qvar, int eC)
    {
        int delSolsC = 0;

        for (int r = 0; r < solsC[qvar].listSoluciones.Count; r++)
        {
            int[] ansC = solsC[qvar].listSoluciones[r].arrayInts;

            // Any position holding the false element removes the whole solution.
            for (int h = 0; h < ansC.Length; h++)
            {
                if (ansC[h] == eC)
                {

                    if (testEcho != ModoEchoTest.disable)
                    {
                        Debug.Log("ChkSolsC_EF >> borro solucion en var: " + qvar + "  >> " + PretyListaSolInts(ansC) + "   porque tiene el elemento C false: " + eC);
                    }
                    
                    solsC[qvar].listSoluciones.RemoveAt(r);
                    r--;
                    delSolsC++;
                    break;
                }
            }

        }


        return delSolsC;

    }



    // inspeccionar solsP en busca de la dupla dPP y borrar las que no la tengan
    int ChkSolsP_DT(int qvar, V2i dPP)
    {
        int delSolsP = 0;


        for (int r = 0; r < solsP[qvar].listSoluciones.Count; r++)
        {
            bool encontrado = false;

            int[] ansP = solsP[qvar].listSoluciones[r].arrayInts;


            //busqueda de la dupla
            for (int h = 0; h < ansP.Length - 1; h++)
            {
                if (ansP[h] == dPP.i && ansP[h + 1] == dPP.f)
                {
                    encontrado = true;
                    break;
                }
            }

            // Solutions lacking the true dupla are dropped. If no solution holds it, the whole
            // list becomes empty rather than single.
            if (!encontrado)
            {
                if (testEcho != ModoEchoTest.disable)
                {
                    Debug.Log("ChkSolsP_DT >> borro solucion en var: " + qvar + "  >> " + PretyListaSolInts(ansP) + "   porque NO tiene la dupla PP: " + dPP.i + dPP.f);
                }
                
                solsP[qvar].listSoluciones.RemoveAt(r);
                r--;
                delSolsP++;
            }
        }
        return delSolsP;
    }





    // inspeccionar solsC en busca de la dupla dCC y borrar las que no la tengan
    int ChkSolsC_DT(int qvar, V2i dCC)
    {
        int delSolsC = 0;


        for (int r = 0; r < solsC[qvar].listSoluciones.Count; r++)
        {
            bool encontrado = false;

            int[] ansC = solsC[qvar].listSoluciones[r].arrayInts;


            //busqueda de la dupla
            for (int h = 0; h < ansC.Length - 1; h++)
            {
                if (ansC[h] == dCC.i && ansC[h + 1] == dCC.f)
                {
                    encontrado = true;
                    break;
                }
            }

            if (!encontrado)
            {
                if (testEcho != ModoEchoTest.disable)
                {
                    Debug.Log("ChkSolsC_DT >> borro solucion en var: " + qvar + "  >> " + PretyListaSolInts(ansC) + "   porque NO tiene la dupla CC: " + dCC.i + dCC.f);
                }
                
                solsC[qvar].listSoluciones.RemoveAt(r);
                r--;
                delSolsC++;
            }
        }
        return delSolsC;
    }


    // inspeccionar solsD en busca de la dd para ver si hay que borrarla por no pertenecer a la kdb
    int ChkSolsDD_DT(int qvar, Dupla dd)
    {
        int delSolsD = 0;


        for (int r = 0; r < solsD[qvar].listSoluciones.Count; r++)
        {
            bool encontrado = false;

            V2i[] ansD = solsD[qvar].listSoluciones[r].arrayV2i;


            //busqueda de la dupla
            for (int h = 0; h < ansD.Length - 1; h++)
            {
                V2i val = ansD[h];
                V2i vaf = ansD[h+1];

                // A D dupla matches only when both (P,C) positions at h and h+1 equal it in all
                // four values.
                if (val.i == dd.di.i && val.f == dd.di.f && vaf.i == dd.df.i && vaf.f == dd.df.f )
                {
                    encontrado = true;
                    break;
                }
            }

            if (!encontrado)
            {
                if (testEcho != ModoEchoTest.disable)
                {
                    Debug.Log("ChkSolsDD_DT >> borro solucion en var: " + qvar + "  >> " + PretyArrayV2iColorConv(ansD, 1) + "   porque NO tiene la dupla DD: " + PretyDuplaColorConv(dd));
                }
                
                solsD[qvar].listSoluciones.RemoveAt(r);
                r--;
                delSolsD++;
            }
        }
        return delSolsD;
    }



    //para comparanción con las soluciones posteriores a la creación de kanswer original en resolverKDB
    ArrayListDuplas DTnoKdbDD(int qvar)
    {

        //buscamos en las respuestas del juego las dts que no esten en kdb (en answers pueden estar todas o no)

        // como base para buscar lo dts contamos con las respuestas del juego

        // crear lista temporal con las respuestas de la variable a testear

        List<V2i> tempListAnsw = GetVarAnswers(qvar);


         //hacer la lista de las duplas de la var a evaluar
         ArrayListDuplas tempDuplasAnsw = new ArrayListDuplas();

         // Adjacent answers form candidate duplas: 5 answers give at most 4 duplas (0-1, 1-2, 2-3,
         // 3-4). Fewer than 2 answers give none, so the result is empty. A pair with any -1 half
         // is skipped because it is not a full P and C dupla.
         for (int i = 0, l = tempListAnsw.Count; i < l - 1; i++)
         {
             Dupla du = new Dupla(tempListAnsw[i], tempListAnsw[i + 1]);

             if (du.di.i == -1 || du.di.f == -1 || du.df.i == -1 || du.df.f == -1)
             {
                 continue;
             }

             if (!tempDuplasAnsw.Contains(du))
             {
                 tempDuplasAnsw.listDuplas.Add(du);
             }

         }

         // recuperar lista de dupla true de kdb para chequeo de duplas dT no pertenecientes a kdb

         // creamos nueva lista para copiar los datos de dKDB_D_true[qvar]
         List<Dupla> ldt_FromKdb_D_true = dKDB_D_true[qvar].listDuplas;
         ArrayListDuplas lst_FromKdb_D_true = new ArrayListDuplas();
         // Copy of the known true D duplas that drops every entry holding a -1. P-only or C-only
         // duplas added elsewhere with -1 halves therefore never count as known here, so only
         // complete (P,C) pairs hide an answer dupla.
         for (int i = ldt_FromKdb_D_true.Count, j = 0; j < i; j++)
         {
             Dupla dupi = ldt_FromKdb_D_true[j];
             if (dupi.di.i == -1 || dupi.di.f == -1 || dupi.df.i == -1 || dupi.df.f == -1)
             {
                 continue;
             }

             if (!lst_FromKdb_D_true.Contains(dupi))
             {
                 lst_FromKdb_D_true.listDuplas.Add(dupi);
             }

         }



         // comprobamos que duplas de la lista generada desde los answers de la variables, no estan en lst_FromKdb_D_true
         // y añadimos las que faltan a ldt_DsOri_FromKDB

         ArrayListDuplas ldt_DsOri_FromKDB = new ArrayListDuplas();


         // The result holds only answer duplas missing from the filtered kdb list, each once.
         // These are the dT candidates that ChkSolsDTnoKdbDD tests against solsD.
         for (int i = 0; i < tempDuplasAnsw.listDuplas.Count; i++)
         {
             Dupla du = tempDuplasAnsw.listDuplas[i];

             if (lst_FromKdb_D_true.Contains(du))
             {
                 continue;
             }

             if (ldt_DsOri_FromKDB.Contains(du))
             {
                 continue;
             }

             ldt_DsOri_FromKDB.listDuplas.Add(du);

         }



        return ldt_DsOri_FromKDB;
    }

    #endregion Recursos para Kdb ChkSols adic

}
