using System.Collections.Generic;
using UnityEngine;

//Este objeto centrela información general de una génesis dependiente de un criterio más elaborado
//el CriterioEOF define el rango y la posibilidad de que una génesis "nasca" en función de lo que suele ser aceptable al ser humano
//Se creará una serie de subplantillas - cadenas concatenadas, cuyos identificadores se guardarán en
//las variables "_or"
// tanto los minimos de EP como el de EC 
// incrEPmin siempre es añadir 1  

[System.Serializable]
public class Criterio3Vars  {
    public AsignVar2 asignOn;
    // El minimo de 1 (para suma) se aplica siempre como añadido / incremento
    // como ejemplos se puede imaginar pasos de 3 a 6 para 6 digitos (se añade 1 : 4..7)
    // tambien para 7 digitos de 3 a 7 pasos
    public int pasosMin;
    public int pasosMax;    
    public int factorPasosProps; // % de propsMin que se concidera como minimo de pasos
    public int propsMin; // minimo sumas o 2x2 restas.
    public int propsMax;
    /////////  		referido ->
    // Como el número de props podria llegar a significar que los digitos no son suficientes,
    // una vez obtenido el número de props podemos añadirle, se sumaría para los cálculos de (pistasMin..Max) en base a los datos que pongamos
    // en la variable "SeleccPropAdicionalV2 seleccProp" en el editor llamada: "Selecc prop adicional v2 ". el número total de props debe poner la correccion
    // sobre props extras, EP, EC definitivo lo pondrá el propio algoritmo
    public int propsAdicMin; // adicionales, añadidos como EF
    public int propsExtraMin; // props extras añadidos como digitos visibles
    public int propsXXextra; // De cada X props (operaciones) se añaden 
    public int dtMin; // mínimo de dígitos total
    public int dtMax;
    public int dtomMin; // de 0 - 100, porcentaje de dígitos obligatorios a seleccionar
    public int dtomMax;
    public int factorFlMin; // de 0 a 100 % entre minimo y máximo
    public int factorFlMax;
    public int digitsMin; // numero de digitos que se pueden poner. NO se usa para VarsGame
    public int digitsMax;
    public int incrEPmin; // el incremento (de 1+ , ya que siempre se suma 1) para el mismo test, repetido, EP. 10 sería aumento en 10 posibilidades
    public int incrEPmax;
    public int incrECmin; // el incremento (de 1+) en letras EC también para el mismo test. Si se pone 3: 3 x 13= 39 , (posiciones1..6) y 39 x letra1 (20..?) son 780 x 13
    public int incrECmax;

    public SeleccDtoM dtomxNoDD; // Donde seleccionaremos
    public SeleccDtoM dtomxDD;  // Donde seleccionaremos 
    public int allowAddEf; //ef extra que puede añadirse o no. Se obliga a añadirlo si hay huecos sobrantes y es menor de "digitsMax"
    public int allowElimDf; //df que puede eliminarse o no. Se obliga si el num de huecos es mayor que "digitsMin"

    /// <summary>
    // Valores por si utilizamos reglas predefinidas  para varsSD
    // Y PS ya lo tenemos
    //  D | S | S | 6
    //  D | D | S | 7 | minProps 3x4
    //  D | S | D | 8 | minprops 4x4
    //  S | D | D | 9 | minProps 4x4
    //  D | D | D | 10 | min props 5x5
    //  D | S | D | 11 | minProps 5x5
    //  S | D | D | 12 | minProps 5x5
    //  D | D | D | 13
    /// </summary>
    public int varsSD; 
    public int varsPS;
    public int varRobusta; // 0: no importa | 1 : Robusta en duplas true/f | 2: Robusta todas las variables,valores 
    public int varDef; // SeleccDifTrue, por defecto y si robusta true_f, variará según pasee la variable para combinar con la que no es robusta(Siguiente)
    public int varDtpc; // SeleccDigsTotalPasosCorregido _ Necesario si es robusta la primera variable
    public bool varNonDF; // si las variables son robustas, puede conservar el valor Negativo "*" o no 
    public bool ForceLineal;  // Versión 3.0: si es true, invalida duplas true, CC , CL, XF y puestas de factores y robustez

    public int varPPal; // Versión 3: Variable Principal : Si vale 0< q <4 se mantendrá todo el tiempo
    public int vpFijosMin; 
    public int vpFijosMax;
    public int vpfactorLmin;//la variable 0 tendrá fijos, desde X props a X props fijos [1-2 sumas (2-4) E 0/1 R]
    public int vpfactorLmax;

    public int vsMinOmitDuplas; // múltiplo de props, de cada "X" se asigna a linfo, ejemplo si es 2 y hay 10 props, 5 duplas, probabilidad sobre el total
    public int vsMaxOmitDuplas;
    public int vsfactorFmin; // posibilidad de que una var tenga que ser Duple o F
    public int vsfactorFmax;
    public int vsfactorXmin; // de que tenga o no las props de gnon o no
    public int vsfactorXmax;
    public int vsfactorLmin; // de que tenga duplas dobles (gnon) o no- si es !true es false. !inf se reparte entre Duple o f o ff
    public int vsfactorLmax;
    public int AllowDuplaTrueSiLinfo; // porcentaje de posibilidades de que el modo con Linfo sea critDos a aceptar duplas true
    public int AllowCCtrues; // con comparaciones cruzadas,si se dieran las condiciones (contexto) de sus dtoms (menor o igual que 10% de los digitos) para que ocurra, el algoritmo lo ha de aceptar antes. Estos son restos de digitos que acaban de forma muy concreta, es útil solo en casos de pocos digitos,de lo contrario no se obtiene nada.si habitual mejor robusta? la mejor opcion es dejar valor -1
    public int ConvertCCtoLinfo; // si se da la condición de pasearse por los digitos para forzar CC's y respuestas con pistas 1x0, se puede sacar el mayor partido modificando esta variable.Es como el anterior pero con probabilidad: Si la dificultad no requiere "post-procesos" -> CC, mejor modificar esta probabilidad a "0"
    public int AllowLinfo3cc; // si tiene alguna variable o + de ellas alguna linea_info_3cc o un número de CCs, pudiendo acecptarse
    public int AllowXinfo2cc; // pasa igual que el anterior pero respecto a lineas_info_2cc "XF"

    public ModoRepo modorepo;
    public GameReposTag repotagS; // marca grupal en el que se quiere buscar en la base de datos.
    public GameReposTag repotagD;
    public int repoid1;
    public int repoid2;
    public int repoid3;

    public int factorSinPi; // Contra las pistas true (1f/1f/2f) sin pista 1x1 [pasarse al genotipoP - modo dos variables completo por defecto] - posibilidad en % (0 - 100).1er criterio a aplicar, saltar1x1
    public int factorPistas1x1; // Siempre que se da una pistas 1x1, pasarse a un genotipo 1x1 - se minimiza una variable de Ef a DFTrue / D sin gen .El segundo a aplicar. Si se aplica 1º y 2º s deja el resto de pistas de 1x2; 1x3 y 0:2y3cell half.. para compensar el posible desequilibrio en una variable y dejar el otro FALSE a pistar 1x smpre
    public int factorPistas1x3; // Siempre que se da una pista 1x3, pasarse a un genotipo 2x3 - se maximizan 2 EF a DFTrue / D sin gen. El tercero. Si pista 0x0, se minimizan al máximo posible. Si se aplica 2º( o 3º), las demás pistas de 1x3, 0x1 deben contar 1x2 y 4x4 en Tot,permiten estimar la combinación.  Ejemplo código: (2/3) * 5 = 3 // pistas 1 de 5 entonces 3/5
    public int factorPistas1x2; // Siempre que se da una pista 1x2, pasarse a un genotipo 3x4 - se minimiza un EF a DFTrue / D sin gen. El cuarto. Si misma pista 2x2 (puros), deberá forzar 4x4 pasos máximos necesarios
    public int allowPistas1x1Trues;// si la pista que sigue a las anteriores o el que acabe de salir es 1x0(1x1*), sistema robusto. En calculo de proporcionalidades iniciales, fuerza un 0xx
    public int allowPistas1x31T2F; // Entre 1x3 y 1x0, plantillas con pistas 1T/2F
    public int factorStart2Props; // posible cambio de gn_2props, porcentaje a cualquevar a DF_T EF1 encima de 50% (100%-% = posibilidad de no cambiar) y por defecto ya sería 2 EF 
    public int allowStartTrues; // posible cambio de genon, no forzar siempre en 1 defecto es -1:   c_ef4d y f = Nada a   "pasos = " a             c_ef4g y f = Nada }    El total de pistas se quedaría con DFF, si lo primero es -1: c_ef4d y f = c_ef2d a c_ef2d y " "={duply}, se forzará más el salir por una pista DFT que quede igual y quede 1x1 . Entre 6-8 digitos SD6,7,8 frecuente que se puedan dar. Frecuente pista1x1-02false y pista0x1(EFG-DFG para genotipoS) 
    public int factorNumPistasEfs; // 1+ pistas por genotipo extra 1(+1),2,3,4 a generar (ver como) de pistas dobles en efs, para generar en plantilla mayor cantidad de genotipos aleatorios -1 por defecto;
    public int factorEfToDFL; // 0 a 100% sin límite de porcentajes de ef a DFL (último utilizado) en useVar[] : Genotipos ed_dfL, repos "Lineal" , genotipos "C"and"X"(no SD6s) donde un ef pasa a ser DFL y utiliza el "Linfo", total y repos; decidir o no antes de filtro de pista 1x0 (*)
    public int factorLinfoDoble; // posibilidad de que en un genon DFL solo aparezca una vez "Linfo", máx 2 props pasables en resto de hueco (Hay EF en GenonS y DF en GenonD)

    public CriterioSelectorsMultiVar cvar1; // este criterio, más amplio para 3 variables,tiene genes de la 1 y 2, la var3 es irresoluble sin E/DF y Ppal por lo que tiene
    //filtroVar que gestiona las conversiones a genes de "dtomMin,dtomMax,lMIn,etc" para var3; pero no las de vsfactor[], ni dificultades (dpppÍ)
    public CriterioSelectorsMultiVar cvar2; // Tiene filtroVar-lM,hm,pasos.
    public CriterioSelectorsMultiVar cvar3; // claves independientes para las variantes de la última variable,vpfactor, quees la secundaria en caso de elegir Ppal para var[1] Para obtener: qVar 0/1["2"] ppal ["2"] o no["3"]

    public Criterio3Vars() {

        asignOn = AsignVar2.none;
        pasosMin = 0;
        pasosMax = 98;
        factorPasosProps = 200;
        propsMin = 0;
        propsMax = 99;
        propsAdicMin = 0; // Si queremos complicar añadiendo props, aumentamos los pasos mínimimos  a 8 y le damos un hándicap mínimo de 10% a 50% aumentando el propsmax, sumará sobre dígitos máximos
        propsExtraMin = 0; // props con pasos de las que daremos las pistas en estructura de digitos visibles
        propsXXextra = 4;
        dtMin = 0;
        dtMax = 30;
        dtomMin = 0;
        dtomMax = 100;
        dtomxNoDD = SeleccDtoM.normal; // Donde seleccionaremos dígitos
        dtomxDD = SeleccDtoM.normal; // Donde mostraremos las props
        allowAddEf = 50; //ef extra que puede añadirse o no
        allowElimDf = 1; //df que puede eliminarse o no
        factorFlMin = 0;
        factorFlMax = 100;
        digitsMin = 3; // numero de digitos que se pueden poner
        digitsMax = 6;
        incrEPmin = 10; // el incremento (de 1+ , ya que siempre se suma 1) para el mismo test, repetido
        incrEPmax = 10;
        incrECmin = 4; // el incremento (de 1+) en letras también para el mismo test
        incrECmax = 4;
        varsSD = 1;
        varsPS = -1;
        varRobusta = 0; // 0: no importa | 1 : Robusta en duplas true/f | 2: Robusta todas las variables,valores 
        varDef = 3; // SeleccDifTrue, por defecto y si robusta true_f, variará según pasee la variable para combinar con la que no es robusta(Siguiente)
        varDtpc = 1; // SeleccDigsTotalPasosCorregido _ Necesario si es robusta la primera variable
        varNonDF = false; // si las variables son robustas, puede conservar el valor Negativo "*" o no 
        varPPal = 0; //Versión 2: variable Principal  : 0 := para ser keEF ? SI -> se toma keEF , NO -> se toma SIEMPRE ppal || 1 := keEFP? SI-SIEMPRE || ppal:= keEF? SI-SIEMPRE || 3 := NO, siempre principal (actual)
        ForceLineal = false;
        vpFijosMin = 1; 
        vpFijosMax = 2;
        vpfactorLmin = 0;//la variable 0 tendrá fijos, desde X props a X props fijos [1-2 sumas (2-4) E 0/1 R]
        vpfactorLmax = 100;
        vsMinOmitDuplas = 0; // múltiplo de props, de cada "X" se asigna a linfo, ejemplo si es 2 y hay 10 props, 5 duplas, probabilidad sobre el total
        vsMaxOmitDuplas = 100;
        vsfactorFmin = 0; // posibilidad de que una var tenga que ser Duple o F
        vsfactorFmax = 100;
        vsfactorXmin = 0; // de que tenga o no las props gnon X o no
        vsfactorXmax = 50;
        vsfactorLmin = 0; // de que tenga duplas dobles (linfo) o no
        vsfactorLmax = 100;
        AllowDuplaTrueSiLinfo = 100;
        AllowCCtrues = 100; // con comparaciones cruzadas
        ConvertCCtoLinfo = 0; // si se da la condición de pasearse por los digitos
        AllowLinfo3cc = 100;
        AllowXinfo2cc = 100;

        modorepo = ModoRepo.test;    
        repotagS = GameReposTag.sencillas; // marca grupal en el que se quiere buscar en la base de datos:sencillas,dobles nivel
        repotagD = GameReposTag.dobles;
        repoid1 = 0;
        repoid2 = 0;
        repoid3 = 0;

        factorSinPi = 100;
        factorPistas1x1 = 20; // Si se da alguna 1x0, SENCILLAS : 20 minimizar G.envíala a genotipos8 cambia las DF.. C.false /C.G:=x XX, posibilidad aumentar o disminuir seleccion de gn en biblioteca genotipos - encontrar genotipos que administre, (de forma aleatoria pues puede encontrarse/perderse una pista buena). Axioma->lógica de arriba tiene un puente y aporta posibilidad de un resultado posible
        factorPistas1x3 = 20; // MAX "SI" - EX: Si se da algún 1x0, ¿para SENCILLAS? 20 (minimizar G) envia\regenera "las dos/las tres" 1x3s Duply CF. Aumenta probabilidad de que una pista buena.
        factorPistas1x2 = 60;  // MAX "ESPECIAL" - Posibilidad de obligar a buscar la pista más escondida posible
        allowPistas1x1Trues = 100;// RESETEA progresión al completo( a mínims per a gnSDx) porque de pistes 2x2 en endavant seria perdre massa tentatives del jugador; si estantisThr no la autoritza
        allowPistas1x31T2F = 30; // 50F_50C(&C&XF&AF, !G;G ,etc) / massa "enfort.: 30?" O G(1T2F_F/5.T/F) / C(1T1F_F/3.T/F) - (pistas1x4: 1T3F fiable , 2T2F -fail)
        factorStart2Props = 50; //50 default 100  != 2 => El format "DF" es 1 Efecto i 2 Props - 50 sense canvi, 100 normal | Ex.1: amb SD9 CEL:071 AMB altes 3 CEL serien 41 + rest (lal-val...)
        allowStartTrues = -1; // Valor inicial del que es parteix per 'sprint-maratons inicials' -1 default, si es 2 o més la progressió total (d'1 inicial) s'incrementa a n EF

        factorNumPistasEfs = -1; // Força que la pista indicada, que en edDFL es  més recurrent
        factorEfToDFL = 50; // en .. son \ resto de DFLinfo: Nº EF a combinar amb DFL (estantisThr == false)
        factorLinfoDoble = 50; // Nº de salts al espais DFLinfo cap Lineal, fins a 2x ED que prevuguin al sistema de línies-info i haja màxim 2 props al hueco

        cvar1 = new CriterioSelectorsMultiVar();
        cvar2 = new CriterioSelectorsMultiVar();
        cvar3 = new CriterioSelectorsMultiVar();

    }

    public Criterio3Vars Clone() {

        Criterio3Vars rr = new Criterio3Vars();

        rr.asignOn = asignOn;
        rr.pasosMin = pasosMin;
        rr.pasosMax = pasosMax;    
        rr.factorPasosProps = factorPasosProps;
        rr.propsMin = propsMin;
        rr.propsMax = propsMax;
        rr.propsAdicMin = propsAdicMin;

        rr.propsExtraMin = propsExtraMin; // props extras añadidos como digitos visibles
        rr.propsXXextra = propsXXextra; // De cada X props (operaciones) se añaden 
        rr.dtMin = dtMin;
        rr.dtMax = dtMax;
        rr.dtomMin = dtomMin;
        rr.dtomMax = dtomMax;
        rr.factorFlMin = factorFlMin;
        rr.factorFlMax = factorFlMax;

        rr.digitsMin = digitsMin;
        rr.digitsMax = digitsMax;
        rr.incrEPmin = incrEPmin;
        rr.incrEPmax = incrEPmax;
        rr.incrECmin = incrECmin;
        rr.incrECmax = incrECmax;
        rr.varsSD = varsSD;
        rr.varsPS = varsPS;

        rr.varRobusta = varRobusta;
        rr.varDef = varDef; // SeleccDifTrue, por defecto y si robusta true_f, variará según pasee la variable para combinar con la que no es robusta(Siguiente)
        rr.varDtpc = varDtpc; // SeleccDigsTotalPasosCorregido _ Necesario si es robusta la primera variable
        rr.varNonDF = varNonDF; 
        rr.ForceLineal = ForceLineal; 
        
        rr.varPPal = varPPal;
        rr.vpFijosMin = vpFijosMin;
        rr.vpFijosMax = vpFijosMax;
        rr.vpfactorLmin = vpfactorLmin; 
        rr.vpfactorLmax = vpfactorLmax;

        rr.vsMinOmitDuplas = vsMinOmitDuplas; // múltiplo de props, de cada "X" se asigna a linfo, ejemplo si es 2 y hay 10 props, 5 duplas, probabilidad sobre el total
        rr.vsMaxOmitDuplas = vsMaxOmitDuplas;
        rr.vsfactorFmin = vsfactorFmin; // posibilidad de que una var tenga que ser Duple o F
        rr.vsfactorFmax = vsfactorFmax;
        rr.vsfactorXmin = vsfactorXmin; // de que tenga o no las props de gnon o no
        rr.vsfactorXmax = vsfactorXmax;

        rr.vsfactorLmin = vsfactorLmin; // de que tenga duplas dobles (gnon) o no
        rr.vsfactorLmax = vsfactorLmax;
        rr.AllowDuplaTrueSiLinfo = AllowDuplaTrueSiLinfo;
        rr.AllowCCtrues = AllowCCtrues;
        rr.ConvertCCtoLinfo = ConvertCCtoLinfo; // si se da la condición de pasearse por los digitos para forzar k con pistas 1x0, se saca el mayor partido
        rr.AllowLinfo3cc = AllowLinfo3cc; // si tiene alguna variable o + de ellas linfo3 o número de CCs
        rr.AllowXinfo2cc = AllowXinfo2cc; // idem(Xinfo2)
        rr.modorepo = modorepo;
        rr.repotagS = repotagS;
        rr.repotagD = repotagD;

        rr.repoid1  = repoid1;
        rr.repoid2  = repoid2;
        rr.repoid3 = repoid3;

        rr.factorSinPi = factorSinPi;
        rr.factorPistas1x1 = factorPistas1x1;
        rr.factorPistas1x3 = factorPistas1x3;
        rr.factorPistas1x2 = factorPistas1x2;
        rr.allowPistas1x1Trues = allowPistas1x1Trues; //todas
        rr.allowPistas1x31T2F = allowPistas1x31T2F; 
        rr.factorStart2Props = factorStart2Props;
        rr.allowStartTrues = allowStartTrues;

        rr.factorNumPistasEfs = factorNumPistasEfs;
        rr.factorEfToDFL = factorEfToDFL;
        rr.factorLinfoDoble = factorLinfoDoble;
        rr.cvar1 = cvar1.Clone();
        rr.cvar2 = cvar2.Clone();
        rr.cvar3 = cvar3.Clone();

        return rr;
    }

    public CriteriosLogicos ToCriteriosLogicos() {
        return new CriteriosLogicos() {
            factorSinPi = factorSinPi,
            factorPistas1x1 = factorPistas1x1,
            factorPistas1x3 = factorPistas1x3,
            factorPistas1x2 = factorPistas1x2,
            allowPistas1x1Trues = allowPistas1x1Trues, //todas
            allowPistas1x31T2F = allowPistas1x31T2F, 
            factorStart2Props = factorStart2Props,
            allowStartTrues = allowStartTrues,
            factorNumPistasEfs = factorNumPistasEfs,
            factorEfToDFL = factorEfToDFL,
            factorLinfoDoble = factorLinfoDoble
        };
    }

    /// <summary>
    /// primario, asigna variables (VarsGame) al azar dentro de su criterio principal y a partir de la premisa de "digitos exactos", fijados
    /// </summary>
    public Criterio3Vars AsignVarsByDigts() {

        Criterio3Vars rr = new Criterio3Vars();

        rr.asignOn = asignOn ;
        int digs = UnityEngine.Random.Range(digitsMin, digitsMax + 1);
        rr.digitsMin = digs;
        rr.digitsMax = digs;
        rr.cvar1.digitsMin = digs;
        rr.cvar1.digitsMax = digs;
        rr.cvar2.digitsMin = digs;
        rr.cvar2.digitsMax = digs;
        rr.cvar3.digitsMin = digs;
        rr.cvar3.digitsMax = digs;

        SeleccVar svar1 = SeleccVar.simple;
        SeleccVar svar2 = SeleccVar.simple;
        SeleccVar svar3 = SeleccVar.simple;

        if (varsSD < 6 || varsSD > 13)
            rr.varsSD = UnityEngine.Random.Range(6, 14);
        else
            rr.varsSD = varsSD;

        if (rr.varsSD == 6) {
            svar1 = SeleccVar.simple;    // ss
            svar2 = SeleccVar.simple;
            svar3 = SeleccVar.simple;
        }
        else if (rr.varsSD == 7) {
            svar1 = SeleccVar.simple;
            svar2 = SeleccVar.simple;
            svar3 = SeleccVar.doble;
        }
        else if (rr.varsSD == 8) {
            svar1 = SeleccVar.simple;
            svar2 = SeleccVar.doble;
            svar3 = SeleccVar.simple;
        }
        else if (rr.varsSD == 9) {
            svar1 = SeleccVar.doble;
            svar2 = SeleccVar.simple;
            svar3 = SeleccVar.simple;
        }
        else if (rr.varsSD == 10) {
            svar1 = SeleccVar.simple;    // 10: n n d d
            svar2 = SeleccVar.doble;
            svar3 = SeleccVar.doble;
        }
        else if (rr.varsSD == 11) {         // SD 11| S | D | D | 12 |
            svar1 = SeleccVar.doble;
            svar2 = SeleccVar.simple;
            svar3 = SeleccVar.doble;
        }
        else if (rr.varsSD == 12) {
            svar1 = SeleccVar.doble;   
            svar2 = SeleccVar.doble;
            svar3 = SeleccVar.simple;
        }
        else if (rr.varsSD == 13) {
            svar1 = SeleccVar.doble; 
            svar2 = SeleccVar.doble;
            svar3 = SeleccVar.doble;
        }

        rr.cvar1.filtroVar = svar1;
        rr.cvar2.filtroVar = svar2;
        rr.cvar3.filtroVar = svar3;

        //  La dificultad dtom ha de ser distinta ya que no estará dentro de la procedencia (filtroVar) sino dentro de siguiente y con otros parámetros (alloweadif,etc)
        //  con mínimo y máximo independientes (Dtom de var1 e inferiores estará conformado por máximos elementos de Dtom de anterior) y
        //  con porcentaje del maxDtom final (para un máximo real)  
        int dtcmin = dtomMin;
        int dtcmax = dtomMax;
        if (dtomMin < 0 || dtomMin > 100)
            dtcmin = UnityEngine.Random.Range(0, 101);
        if (dtomMax < 0 || dtomMax > 100 || dtomMax < dtomMin)
            dtcmax = UnityEngine.Random.Range(dtomMin, 101);

        rr.dtomMin = dtcmin;
        rr.dtomMax = dtcmax;

        rr.dtomxNoDD = dtomxNoDD;
        rr.dtomxDD = dtomxDD;
        rr.allowAddEf = allowAddEf;
        rr.allowElimDf = allowElimDf;
        rr.cvar1.dtomxDD = dtomxDD;
        rr.cvar1.dtomxNoDD = dtomxNoDD;
        rr.cvar1.allowAddEf = allowAddEf;
        rr.cvar1.allowElimDf = allowElimDf;
        rr.cvar2.dtomxDD = dtomxDD;
        rr.cvar2.dtomxNoDD = dtomxNoDD;
        rr.cvar2.allowAddEf = allowAddEf;
        rr.cvar2.allowElimDf = allowElimDf;
        rr.cvar3.dtomxDD = dtomxDD;
        rr.cvar3.dtomxNoDD = dtomxNoDD;
        rr.cvar3.allowAddEf = allowAddEf;
        rr.cvar3.allowElimDf = allowElimDf;

        float minFactorDtom = dtcmin / 100f;
        float maxFactorDtom = dtcmax / 100f; // pasar a %

        int nk = digs - 1; // smpre -1(si fuera 0 o neg se invalida algoritmo), 3 pasos para 3, menos 1 para 2 pasos .. porque la 1ª narranja
        int maxpistasExtra = nk + UnityEngine.Mathf.FloorToInt(nk * 1f * minFactorDtom);// pasos adicionales (resto) en séptimo
        // var[1:2] o ppal:S/d la del 6 = 3 7s añade 1 porque dig 7;8-9 = 4 adicionales // 10 = 5 11,12 6 adicionales (10 = 4 - 3digs = 1)
        int lmin = (svar1 == SeleccVar.simple ? nk : maxpistasExtra) + (svar2 == SeleccVar.simple ? nk : maxpistasExtra) + (svar3 == SeleccVar.simple ? nk : maxpistasExtra); // hay tantas como digitos-1 
        // que puede ser uno adicional
        maxpistasExtra = nk + UnityEngine.Mathf.FloorToInt(nk * 1f * maxFactorDtom);
        int lmax = (svar1 == SeleccVar.simple ? nk : maxpistasExtra) + (svar2 == SeleccVar.simple ? nk : maxpistasExtra) + (svar3 == SeleccVar.simple ? nk : maxpistasExtra);

        rr.dtMin = lmin;
        rr.dtMax = lmax;

        int f2min = factorFlMin;
        int f2max = factorFlMax;
        if (factorFlMin < 0 || factorFlMin > 100)
            f2min = UnityEngine.Random.Range(0, 100);
        if (factorFlMax < 0 || factorFlMax > 100 || factorFlMax < factorFlMin)
            f2max = UnityEngine.Random.Range(factorFlMin, 101);

        rr.factorFlMin = f2min;
        rr.factorFlMax = f2max;

        // Ejemplos: con 4: 3/5 (mínimos/máximos) más otro 0/100 = 6/10 min y máx 
        // con 10: mínimos 5 máximos 6 más otros 2 minimos/máximo : 7 mínimos y 8 máximo
        // con 11:     13             14 máximos                     el que le corresponda        
        // Criterios para random dificultades, todas las props_min/props_max : viables y ha de tener duplas
        int factF2MIn = UnityEngine.Mathf.FloorToInt(lmin * (1f + f2min / 100f));
        int factF2Max = UnityEngine.Mathf.FloorToInt(lmax * (1f + f2max / 100f));

        if (factF2Max > 30)
            factF2Max = 30;

        rr.propsMin = factF2MIn;
        rr.propsMax = factF2Max;
        rr.propsAdicMin = propsAdicMin;
        rr.propsExtraMin = propsExtraMin;
        rr.propsXXextra = propsXXextra;

        // mínimos de tipoComparadores(x.min) y minimos de Dobles: // ajuste de tipoVar()(DTO)       
        // preparar contadores PP con el factor de 'props' y 'lisrvar' en función del tipo de variables
        int vsds = rr.varsSD;
        int tipovarsSD = 3;
        if (vsds >= 7 && vsds <= 9)    // SD 7/8/9 su filtroVar es la segunda y por defecto 1º(0) y 3º(+1 al de doble) 
            tipovarsSD = 4;
        else if (vsds >= 10 && vsds <= 12)    //  10 || 11 || 12 duplas pares 
            tipovarsSD = 5;
        else if (vsds == 13)
            tipovarsSD = 6;

        float fxmin = UnityEngine.Mathf.FloorToInt(factF2MIn / (tipovarsSD * 1f)); // propsmin, variable de PP da mínimo de 3 y 4, SD 7,8,9 al menos 8 props(4+4),SD(10,11,12) 10 props(5/5)
        float fxmax = UnityEngine.Mathf.FloorToInt(factF2Max / (tipovarsSD * 1f)); // propsMax máximo de mismo tipo por si /3.2 = 10 : 3               

        // reglas por defecto ajustadas al tipoVariable
        rr.cvar1.lMIn = (svar1 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(fxmin) : UnityEngine.Mathf.FloorToInt(fxmin * 2f)); // a una var le dan propsmin, le damos el máximo y por si 3 (10/3=3,33=3)
        rr.cvar1.lMax = (svar1 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(fxmax) : UnityEngine.Mathf.CeilToInt(fxmax * 2f)); // a un máximo de 10/3 le ponemos 3+
        rr.cvar2.lMIn = (svar2 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(fxmin) : UnityEngine.Mathf.FloorToInt(fxmin * 2f)); // a una var le dan propsmin, le damos el máximo y por si 3 (10/3=3,33=3)
        rr.cvar2.lMax = (svar2 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(fxmax) : UnityEngine.Mathf.CeilToInt(fxmax * 2f));
        rr.cvar3.lMIn = (svar3 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(fxmin) : UnityEngine.Mathf.FloorToInt(fxmin * 2f)); // a una var le dan propsmin, le damos el máximo y por si 3 (10/3=3,33=3)
        rr.cvar3.lMax = (svar3 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(fxmax) : UnityEngine.Mathf.CeilToInt(fxmax * 2f));

        rr.factorPasosProps = factorPasosProps;
        rr.pasosMin = UnityEngine.Mathf.FloorToInt(factF2MIn / (factorPasosProps * 1f / 100f));
        if (rr.pasosMin < 3)
            rr.pasosMin = 3;

        rr.pasosMax = UnityEngine.Mathf.FloorToInt(factF2Max / (factorPasosProps * 1f / 100f));
        if (rr.pasosMax > 12)
            rr.pasosMax = 12;


        // Vuelta al original : Criterio mínimos y máximos, variables 1 y 2 : 
        float mmFpPm = UnityEngine.Mathf.FloorToInt(propsAdicMin / (tipovarsSD * 1f));
        float mmFpPm2 = UnityEngine.Mathf.FloorToInt(propsExtraMin / (tipovarsSD * 1f));
        rr.cvar1.propsAdicMin = (svar1 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(mmFpPm) : UnityEngine.Mathf.FloorToInt(mmFpPm * 2f));
        rr.cvar1.propsExtraMin = (svar1 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(mmFpPm2) : UnityEngine.Mathf.CeilToInt(mmFpPm2 * 2f));

        rr.cvar2.propsAdicMin = (svar2 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(mmFpPm) : UnityEngine.Mathf.FloorToInt(mmFpPm * 2f));
        rr.cvar2.propsExtraMin = (svar2 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(mmFpPm2) : UnityEngine.Mathf.CeilToInt(mmFpPm2 * 2f));

        rr.cvar3.propsAdicMin = (svar3 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(mmFpPm) : UnityEngine.Mathf.FloorToInt(mmFpPm * 2f));
        rr.cvar3.propsExtraMin = (svar3 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(mmFpPm2) : UnityEngine.Mathf.CeilToInt(mmFpPm2 * 2f));

        // Varinat resoltiva: preasignamos variables
        rr.varsPS = varsPS < 1 || varsPS > 4 ? UnityEngine.Random.Range(1, 5) : varsPS;
        rr.varRobusta = varRobusta;
        rr.varDef = varDef;
        rr.varDtpc = varDtpc;
        rr.varNonDF = varNonDF;
        if (varRobusta == 2) { // todas cvar robustas, no ha de asignarse ninguna ppal, tag interno con mensaje final
            rr.cvar1.deF = varDef;
            rr.cvar1.dtpc = varDtpc;
            rr.cvar2.deF = varDef;
            rr.cvar2.dtpc = varDtpc;
            rr.cvar3.deF = varDef;
            rr.cvar3.dtpc = varDtpc;
            if (varNonDF) {
                rr.cvar1.c_dfMax = 0;
                rr.cvar1.c_eFmin = "*";
                rr.cvar2.c_dfMax = 0;
                rr.cvar2.c_eFmin = "*";
                rr.cvar3.c_dfMax = 0;
                rr.cvar3.c_eFmin = "*";
            }
        }
        else if (varRobusta == 1) { // una variable robusta - es la primera _0 (0: no importa)
            // mostrar cadena "*" para var no robusta, comprobación de props totales (lpistas) correctas, de haberla (resolveArrpistas:ok)
            //  Con eso basta y sobra.
            if (rr.varsPS == 1) { // (1:var1,2:var2(ppal),3:var3) var1 una de las dos restantes
                rr.cvar2.deF = varDef;
                rr.cvar2.dtpc = varDtpc;
                if (varNonDF) {
                    rr.cvar2.c_dfMax = 0;
                    rr.cvar2.c_eFmin = "*";
                }
            }
            else if (rr.varsPS == 2) {
                rr.cvar1.deF = varDef;
                rr.cvar1.dtpc = varDtpc;
                rr.cvar3.c_dfMax = 0;
                rr.cvar3.c_eFmin = "*";
                if (varNonDF) {
                    rr.cvar1.c_dfMax = 0;
                    rr.cvar1.c_eFmin = "*";
                    rr.cvar3.c_dfMax = 0;
                    rr.cvar3.c_eFmin = "*";
                }
            }
            if (rr.varsPS == 3) { // !no es ppal 
                rr.cvar1.c_dfMax = 0;
                rr.cvar1.c_eFmin = "*";
                rr.cvar2.c_dfMax = 0;
                rr.cvar2.c_eFmin = "*";
                if (varNonDF) {
                    rr.cvar1.c_dfMax = 0;
                    rr.cvar1.c_eFmin = "*";
                    rr.cvar2.c_dfMax = 0;
                    rr.cvar2.c_eFmin = "*";
                }
            }
            if (rr.varsPS == 4) {
                rr.cvar2.deF = varDef;
                rr.cvar2.dtpc = varDtpc;
                rr.cvar3.deF = varDef;
                rr.cvar3.dtpc = varDtpc;
                if (varNonDF) {
                    rr.cvar2.c_dfMax = 0;
                    rr.cvar2.c_eFmin = "*";
                    rr.cvar3.c_dfMax = 0;
                    rr.cvar3.c_eFmin = "*";
                }
            }
        }
        rr.incrEPmin = incrEPmin;
        rr.incrEPmax = incrEPmax;
        rr.incrECmin = incrECmin;
        rr.incrECmax = incrECmax;
        // para cada var
        rr.cvar1.incrEPmin = incrEPmin;
        rr.cvar1.incrEPmax = incrEPmax;
        rr.cvar1.incrECmin = incrECmin;
        rr.cvar1.incrECmax = incrECmax;

        rr.cvar2.incrEPmin = incrEPmin;
        rr.cvar2.incrEPmax = incrEPmax;
        rr.cvar2.incrECmin = incrECmin;
        rr.cvar2.incrECmax = incrECmax;

        rr.cvar3.incrEPmin = incrEPmin;
        rr.cvar3.incrEPmax = incrEPmax;
        rr.cvar3.incrECmin = incrECmin;
        rr.cvar3.incrECmax = incrECmax;

        rr.ForceLineal = ForceLineal;

        rr.vpFijosMin = vpFijosMin;
        rr.vpFijosMax = vpFijosMax;
        rr.vpfactorLmin = vpfactorLmin;
        rr.vpfactorLmax = vpfactorLmax;

        rr.vsMinOmitDuplas = vsMinOmitDuplas;
        rr.vsMaxOmitDuplas = vsMaxOmitDuplas;
        rr.vsfactorFmin = vsfactorFmin; // posibilidad de que una var tenga que ser Duple o F 
        rr.vsfactorFmax = vsfactorFmax;
        rr.vsfactorXmin = vsfactorXmin; // de que tenga o no las props de gnon o no
        rr.vsfactorXmax = vsfactorXmax;
        rr.vsfactorLmin = vsfactorLmin; // de que tenga duplas dobles (gnon) o no
        rr.vsfactorLmax = vsfactorLmax;

        rr.AllowDuplaTrueSiLinfo = AllowDuplaTrueSiLinfo;
        rr.AllowCCtrues = AllowCCtrues;
        rr.ConvertCCtoLinfo = ConvertCCtoLinfo;
        rr.AllowLinfo3cc = AllowLinfo3cc;
        rr.AllowXinfo2cc = AllowXinfo2cc;
        rr.modorepo = modorepo;
        rr.repotagS = repotagS;
        rr.repotagD = repotagD;

        rr.repoid1 = repoid1;
        rr.repoid2 = repoid2;
        rr.factorSinPi = factorSinPi;
        rr.factorPistas1x1 = factorPistas1x1;
        rr.factorPistas1x3 = factorPistas1x3;
        rr.factorPistas1x2 = factorPistas1x2;
        rr.allowPistas1x1Trues = allowPistas1x1Trues; //todas
        rr.allowPistas1x31T2F = allowPistas1x31T2F;
        rr.factorStart2Props = factorStart2Props;
        rr.allowStartTrues = allowStartTrues;
        rr.factorNumPistasEfs = factorNumPistasEfs;
        rr.factorEfToDFL = factorEfToDFL;
        rr.factorLinfoDoble = factorLinfoDoble;

        return rr;
    }


    /// <summary>
    /// primario, asigna variables (VarsGame) al azar dentro de su criterio principal y a partir de la premisa de "nº trues fijos", fijados
    /// </summary>
    public Criterio3Vars AsignVarsByTrues() {

        Var2Trues[] arrTAsignaciones = new Var2Trues[] {

            new Var2Trues(6, 6, 3, 6, 0, 0),
            new Var2Trues(6, 8, 3, 7, 0, 100),
            new Var2Trues(6, 10, 3, 10, 0, 100),
            new Var2Trues(6, 12, 3, 13, 0, 100),           
            new Var2Trues(9, 9, 4, 6, 0, 0),
            new Var2Trues(9, 12, 4, 7, 0, 100),
            new Var2Trues(9, 15, 4, 10, 0, 100),
            new Var2Trues(9, 18, 4, 13, 0, 100),           
            new Var2Trues(12, 12, 5, 6, 0, 0),
            new Var2Trues(12, 16, 5, 7, 0, 100),
            new Var2Trues(12, 20, 5, 10, 0, 100),
            new Var2Trues(12, 24, 5, 13, 0, 100),           
            new Var2Trues(15, 15, 6, 6, 0, 0),
            new Var2Trues(15, 20, 6, 7, 0, 100),
            new Var2Trues(15, 25, 6, 10, 0, 100),
            new Var2Trues(15, 30, 6, 13, 0, 100)
        };


        Criterio3Vars rr = new Criterio3Vars();
        rr.asignOn = this.asignOn;

        List<int> posAcceptadas_idx = new List<int>();

        if (dtMin < 6)
            dtMin = 6;

        if (dtMax > 30)
            dtMax = 30;

        // Comprobación de min <= max
        if (dtMin > dtMax) {
            int x = dtMax;
            dtMax = dtMin;
            dtMin = x;
        }

        int copMin = dtMin;
        int copMax = dtMax;
        rr.dtMin = dtMin;
        rr.dtMax = dtMax;

        for (int i = 0; i < arrTAsignaciones.Length; i++) {

            if (dtMin <= arrTAsignaciones[i].imax && arrTAsignaciones[i].imax <= dtMax)
                posAcceptadas_idx.Add(i);
        }

        Var2Trues asignacion = posAcceptadas_idx.Count > 0 ? arrTAsignaciones[posAcceptadas_idx[UnityEngine.Random.Range(0, posAcceptadas_idx.Count)]] : arrTAsignaciones[0];

        int digs = asignacion.idgts;
        rr.digitsMin = digs;
        rr.digitsMax = digs;
        rr.cvar1.digitsMin = digs;
        rr.cvar1.digitsMax = digs;
        rr.cvar2.digitsMin = digs;
        rr.cvar2.digitsMax = digs;

        SeleccVar svar1 = SeleccVar.simple;
        SeleccVar svar2 = SeleccVar.simple;
        SeleccVar svar3 = SeleccVar.simple;

        rr.varsSD = 6;
        int sds = asignacion.tipovar;
        if (sds == 6 || sds == 13)
            rr.varsSD = sds;

        if (sds == 7)
            rr.varsSD = UnityEngine.Random.Range(7, 10);

        if (sds == 10)
            rr.varsSD = UnityEngine.Random.Range(10, 13);

        if (rr.varsSD == 6) { // ss
            svar1 = SeleccVar.simple;    
            svar2 = SeleccVar.simple;
            svar3 = SeleccVar.simple;
        }
        else if (rr.varsSD == 7) { // ssd
            svar1 = SeleccVar.simple;
            svar2 = SeleccVar.simple;
            svar3 = SeleccVar.doble;
        }
        else if (rr.varsSD == 8) { // sds
            svar1 = SeleccVar.simple;
            svar2 = SeleccVar.doble;
            svar3 = SeleccVar.simple;
        }
        else if (rr.varsSD == 9) { // dss
            svar1 = SeleccVar.doble;
            svar2 = SeleccVar.simple;
            svar3 = SeleccVar.simple;
        }
        else if (rr.varsSD == 10) { // 10: sdd
            svar1 = SeleccVar.simple;    
            svar2 = SeleccVar.doble;
            svar3 = SeleccVar.doble;
        }
        else if (rr.varsSD == 11) { // SD 11| S | D | D | 12 | dsd
            svar1 = SeleccVar.doble;
            svar2 = SeleccVar.simple;
            svar3 = SeleccVar.doble;
        }
        else if (rr.varsSD == 12) { // DDS
            svar1 = SeleccVar.doble;   
            svar2 = SeleccVar.doble;
            svar3 = SeleccVar.simple;
        }
        else if (rr.varsSD == 13) {  // ddd
            svar1 = SeleccVar.doble; 
            svar2 = SeleccVar.doble;
            svar3 = SeleccVar.doble;
        }

        rr.cvar1.filtroVar = svar1;
        rr.cvar2.filtroVar = svar2;
        rr.cvar3.filtroVar = svar3;

        //  La dificultad dtom ha de ser distinta ya que no estará dentro de la procedencia (filtroVar) sino dentro de siguiente y con otros parámetros (alloweadif,etc)
        //  con mínimo y máximo independientes (Dtom de var1 e inferiores estará conformado por máximos elementos de Dtom de anterior) y
        //  con porcentaje del maxDtom final (para un máximo real)  
        int dtcmin = asignacion.idtommin;
        int dtcmax = asignacion.idtommax;
        if (dtomMin < 0 || dtomMin > 100)
            dtcmin = UnityEngine.Random.Range(0, 100);
        if (dtomMax < 0 || dtomMax > 100 || dtomMax < dtomMin)
            dtcmax = UnityEngine.Random.Range(dtomMin, 101);

        rr.dtomMin = dtcmin;
        rr.dtomMax = dtcmax;

        rr.dtomxNoDD = dtomxNoDD;
        rr.dtomxDD = dtomxDD;
        rr.allowAddEf = allowAddEf;
        rr.allowElimDf = allowElimDf;
        rr.cvar1.dtomxDD = dtomxDD;
        rr.cvar1.dtomxNoDD = dtomxNoDD;
        rr.cvar1.allowAddEf = allowAddEf;
        rr.cvar1.allowElimDf = allowElimDf;
        rr.cvar2.dtomxDD = dtomxDD;
        rr.cvar2.dtomxNoDD = dtomxNoDD;
        rr.cvar2.allowAddEf = allowAddEf;
        rr.cvar2.allowElimDf = allowElimDf;
        rr.cvar3.dtomxDD = dtomxDD;
        rr.cvar3.dtomxNoDD = dtomxNoDD;
        rr.cvar3.allowAddEf = allowAddEf;
        rr.cvar3.allowElimDf = allowElimDf;

        int f2min = factorFlMin;
        int f2max = factorFlMax;
        if (factorFlMin < 0 || factorFlMin > 100)
            f2min = UnityEngine.Random.Range(0, 100);
        if (factorFlMax < 0 || factorFlMax > 100 || factorFlMax < factorFlMin)
            f2max = UnityEngine.Random.Range(factorFlMin, 101);

        rr.factorFlMin = f2min;
        rr.factorFlMax = f2max;

        // Ejemplos: con 4: 3/5 (mínimos/máximos) más otro 0/100 = 6/10 min y máx 
        // con 10: mínimos 5 máximos 6 más otros 2 minimos/máximo : 7 mínimos y 8 máximo
        // con 11:     13             14 máximos                     el que le corresponda        
        // Criterios para random dificultades, todas las props_min/props_max : viables y ha de tener duplas
        int factF2MIn = UnityEngine.Mathf.FloorToInt(copMin * (1f + f2min / 100f));
        int factF2Max = UnityEngine.Mathf.FloorToInt(copMax * (1f + f2max / 100f));

        if (factF2Max > 30)
            factF2Max = 30;

        rr.propsMin = factF2MIn;
        rr.propsMax = factF2Max;
        rr.propsAdicMin = propsAdicMin;
        rr.propsExtraMin = propsExtraMin;
        rr.propsXXextra = propsXXextra;

        // mínimos de tipoComparadores(x.min) y minimos de Dobles: // ajuste de tipoVar()(DTO)       
        // preparar contadores PP con el factor de 'props' y 'lisrvar' en función del tipo de variables
        int vsds = rr.varsSD;
        int tipovarsSD = 3;
        if (vsds >= 7 && vsds <= 9)    // SD 7/8/9 su filtroVar es la segunda y por defecto 1º(0) y 3º(+1 al de doble) 
            tipovarsSD = 4;
        else if (vsds >= 10 && vsds <= 12)    //  10 || 11 || 12 duplas pares 
            tipovarsSD = 5;
        else if (vsds == 13)
            tipovarsSD = 6;

        float fxmin = UnityEngine.Mathf.FloorToInt(factF2MIn / (tipovarsSD * 1f)); // propsmin, variable de PP da mínimo de 3 y 4, SD 7,8,9 al menos 8 props(4+4),SD(10,11,12) 10 props(5/5)
        float fxmax = UnityEngine.Mathf.FloorToInt(factF2Max / (tipovarsSD * 1f)); // propsMax máximo de mismo tipo por si /3.2 = 10 : 3               

        // reglas por defecto ajustadas al tipoVariable
        rr.cvar1.lMIn = (svar1 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(fxmin) : UnityEngine.Mathf.FloorToInt(fxmin * 2f)); // a una var le dan propsmin, le damos el máximo y por si 3 (10/3=3,33=3)
        rr.cvar1.lMax = (svar1 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(fxmax) : UnityEngine.Mathf.CeilToInt(fxmax * 2f)); // a un máximo de 10/3 le ponemos 3+
        rr.cvar2.lMIn = (svar2 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(fxmin) : UnityEngine.Mathf.FloorToInt(fxmin * 2f)); // a una var le dan propsmin, le damos el máximo y por si 3 (10/3=3,33=3)
        rr.cvar2.lMax = (svar2 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(fxmax) : UnityEngine.Mathf.CeilToInt(fxmax * 2f));
        rr.cvar3.lMIn = (svar3 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(fxmin) : UnityEngine.Mathf.FloorToInt(fxmin * 2f)); // a una var le dan propsmin, le damos el máximo y por si 3 (10/3=3,33=3)
        rr.cvar3.lMax = (svar3 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(fxmax) : UnityEngine.Mathf.CeilToInt(fxmax * 2f));

        rr.factorPasosProps = factorPasosProps;
        rr.pasosMin = UnityEngine.Mathf.FloorToInt(factF2MIn / (factorPasosProps * 1f / 100f));
        if (rr.pasosMin < 3)
            rr.pasosMin = 3;

        rr.pasosMax = UnityEngine.Mathf.FloorToInt(factF2Max / (factorPasosProps * 1f / 100f));
        if (rr.pasosMax > 18)
            rr.pasosMax = 18;


        // Vuelta al original : Criterio mínimos y máximos, variables 1 y 2 : 
        float mmFpPm = UnityEngine.Mathf.FloorToInt(propsAdicMin / (tipovarsSD * 1f));
        float mmFpPm2 = UnityEngine.Mathf.FloorToInt(propsExtraMin / (tipovarsSD * 1f));
        rr.cvar1.propsAdicMin = (svar1 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(mmFpPm) : UnityEngine.Mathf.FloorToInt(mmFpPm * 2f));
        rr.cvar1.propsExtraMin = (svar1 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(mmFpPm2) : UnityEngine.Mathf.CeilToInt(mmFpPm2 * 2f));

        rr.cvar2.propsAdicMin = (svar2 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(mmFpPm) : UnityEngine.Mathf.FloorToInt(mmFpPm * 2f));
        rr.cvar2.propsExtraMin = (svar2 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(mmFpPm2) : UnityEngine.Mathf.CeilToInt(mmFpPm2 * 2f));

        rr.cvar3.propsAdicMin = (svar3 == SeleccVar.simple ? UnityEngine.Mathf.FloorToInt(mmFpPm) : UnityEngine.Mathf.FloorToInt(mmFpPm * 2f));
        rr.cvar3.propsExtraMin = (svar3 == SeleccVar.simple ? UnityEngine.Mathf.CeilToInt(mmFpPm2) : UnityEngine.Mathf.CeilToInt(mmFpPm2 * 2f));

        // Variante resolutiva: preasignamos variables
        rr.varsPS = varsPS < 1 || varsPS > 4 ? UnityEngine.Random.Range(1, 5) : varsPS;
        rr.varRobusta = varRobusta;
        rr.varDef = varDef;
        rr.varDtpc = varDtpc;
        rr.varNonDF = varNonDF;
        if (varRobusta == 2) { // todas cvar robustas, no ha de asignarse ninguna ppal, tag interno con mensaje final
            rr.cvar1.deF = varDef;
            rr.cvar1.dtpc = varDtpc;
            rr.cvar2.deF = varDef;
            rr.cvar2.dtpc = varDtpc;
            rr.cvar3.deF = varDef;
            rr.cvar3.dtpc = varDtpc;
            if (varNonDF) {
                rr.cvar1.c_dfMax = 0;
                rr.cvar1.c_eFmin ="*";
                rr.cvar2.c_dfMax = 0;
                rr.cvar2.c_eFmin = "*";
                rr.cvar3.c_dfMax = 0;
                rr.cvar3.c_eFmin = "*";
            }
        }
        else if (varRobusta == 1) { // una variable robusta - es la primera _0 (0: no importa)
            // mostrar cadena "*" para var no robusta, comprobación de props totales (lpistas) correctas, de haberla (resolveArrpistas:ok)
            //  Con eso basta y sobra.
            if (rr.varsPS == 1) { // (1:var1,2:var2(ppal),3:var3) var1 una de las dos restantes
                rr.cvar2.deF = varDef;
                rr.cvar2.dtpc = varDtpc;
                if (varNonDF) {
                    rr.cvar2.c_dfMax = 0;
                    rr.cvar2.c_eFmin = "*";
                }
            }
            else if (rr.varsPS == 2){
                rr.cvar1.deF = varDef;
                rr.cvar1.dtpc = varDtpc;
                rr.cvar3.c_dfMax = 0;
                rr.cvar3.c_eFmin = "*";
                if (varNonDF) {
                    rr.cvar1.c_dfMax = 0;
                    rr.cvar1.c_eFmin = "*";
                    rr.cvar3.c_dfMax = 0;
                    rr.cvar3.c_eFmin = "*";
                }
            }
            if (rr.varsPS == 3){ // !no es ppal 
                rr.cvar1.c_dfMax = 0;
                rr.cvar1.c_eFmin = "*";
                rr.cvar2.c_dfMax = 0;
                rr.cvar2.c_eFmin = "*";
                if (varNonDF) {
                    rr.cvar1.c_dfMax = 0;
                    rr.cvar1.c_eFmin = "*";
                    rr.cvar2.c_dfMax = 0;
                    rr.cvar2.c_eFmin = "*";
                }
            }
            if (rr.varsPS == 4) {
                rr.cvar2.deF = varDef;
                rr.cvar2.dtpc = varDtpc;
                rr.cvar3.deF = varDef;
                rr.cvar3.dtpc = varDtpc;
                if (varNonDF) {
                    rr.cvar2.c_dfMax = 0;
                    rr.cvar2.c_eFmin = "*";
                    rr.cvar3.c_dfMax = 0;
                    rr.cvar3.c_eFmin = "*";
                }
            }
        }

        rr.incrEPmin = incrEPmin;
        rr.incrEPmax = incrEPmax;
        rr.incrECmin = incrECmin;
        rr.incrECmax = incrECmax;
        // para cada var
        rr.cvar1.incrEPmin = incrEPmin;
        rr.cvar1.incrEPmax = incrEPmax;
        rr.cvar1.incrECmin = incrECmin;
        rr.cvar1.incrECmax = incrECmax;

        rr.cvar2.incrEPmin = incrEPmin;
        rr.cvar2.incrEPmax = incrEPmax;
        rr.cvar2.incrECmin = incrECmin;
        rr.cvar2.incrECmax = incrECmax;

        rr.cvar3.incrEPmin = incrEPmin;
        rr.cvar3.incrEPmax = incrEPmax;
        rr.cvar3.incrECmin = incrECmin;
        rr.cvar3.incrECmax = incrECmax;

        rr.ForceLineal = ForceLineal;

        rr.vpFijosMin = vpFijosMin;
        rr.vpFijosMax = vpFijosMax;
        rr.vpfactorLmin = vpfactorLmin;
        rr.vpfactorLmax = vpfactorLmax;

        rr.vsMinOmitDuplas = vsMinOmitDuplas;
        rr.vsMaxOmitDuplas = vsMaxOmitDuplas;
        rr.vsfactorFmin = vsfactorFmin; // posibilidad de que una var tenga que ser Duple o F 
        rr.vsfactorFmax = vsfactorFmax;
        rr.vsfactorXmin = vsfactorXmin; // de que tenga o no las props de gnon o no
        rr.vsfactorXmax = vsfactorXmax;
        rr.vsfactorLmin = vsfactorLmin; // de que tenga duplas dobles (gnon) o no
        rr.vsfactorLmax = vsfactorLmax;

        rr.AllowDuplaTrueSiLinfo = AllowDuplaTrueSiLinfo;
        rr.AllowCCtrues = AllowCCtrues;
        rr.ConvertCCtoLinfo = ConvertCCtoLinfo;
        rr.AllowLinfo3cc = AllowLinfo3cc;
        rr.AllowXinfo2cc = AllowXinfo2cc;
        rr.modorepo = modorepo;
        rr.repotagS = repotagS;
        rr.repotagD = repotagD;

        rr.repoid1 = repoid1;
        rr.repoid2 = repoid2;

        rr.factorSinPi = factorSinPi;
        rr.factorPistas1x1 = factorPistas1x1;
        rr.factorPistas1x3 = factorPistas1x3;
        rr.factorPistas1x2 = factorPistas1x2;
        rr.allowPistas1x1Trues = allowPistas1x1Trues; //todas
        rr.allowPistas1x31T2F = allowPistas1x31T2F;
        rr.factorStart2Props = factorStart2Props;
        rr.allowStartTrues = allowStartTrues;
        rr.factorNumPistasEfs = factorNumPistasEfs;
        rr.factorEfToDFL = factorEfToDFL;
        rr.factorLinfoDoble = factorLinfoDoble;

        return rr;
    }

    public Criterio2Vars ToCritV2(int qVar0, int qVar1,int qvarSD,int qvarPpal) { // no forzar 0,1 (qVar 0 es la robusta, 3 sería la otra por no ser "2" ni "1")

        return new Criterio2Vars() {

            asignOn = this.asignOn,
            pasosMin = this.pasosMin,
            pasosMax = this.pasosMax,
            factorPasosProps = this.factorPasosProps,
            propsMin = this.propsMin,
            propsMax = this.propsMax,
            propsAdicMin = this.propsAdicMin,

            propsExtraMin = this.propsExtraMin, // props extras añadidos como digitos visibles
            propsXXextra = this.propsXXextra, // De cada X props (operaciones) se añaden 
            dtMin = this.dtMin,
            dtMax = this.dtMax,
            dtomMin = this.dtomMin,
            dtomMax = this.dtomMax,
            dtomxNoDD = this.dtomxNoDD,
            dtomxDD = this.dtomxDD,
            allowAddEf = this.allowAddEf, //ef extra que puede añadirse o no
            allowElimDf = this.allowElimDf, //df que puede eliminarse o no
            factorFlMin = this.factorFlMin,
            factorFlMax = this.factorFlMax,

            digitsMin = this.digitsMin,
            digitsMax = this.digitsMax,
            incrEPmin = this.incrEPmin,
            incrEPmax = this.incrEPmax,
            incrECmin = this.incrECmin,
            incrECmax = this.incrECmax,
            varsSD = qvarSD,
            varsPS = qvarPpal,
            varPPal = qvarPpal,
            varRobusta = this.varRobusta,
            varDef = this.varDef,
            varDtpc = this.varDtpc,
            varNonDF = this.varNonDF,
            ForceLineal = this.ForceLineal, // si es true, invalida duplas true, CC , CL, XF y puestas de factores y robustez
            // var[0] = ppal y es una de las que toma p props fijas
            vpFijosMin = this.vpFijosMin,
            vpFijosMax = this.vpFijosMax,

            vpfactorLmin = this.vpfactorLmin,
            vpfactorLmax = this.vpfactorLmax,
            vsMinOmitDuplas = this.vsMinOmitDuplas,
            vsMaxOmitDuplas = this.vsMaxOmitDuplas,
            vsfactorFmin = this.vsfactorFmin, // posibilidad de que una var tenga que ser Duple o F 
            vsfactorFmax = this.vsfactorFmax,
            vsfactorXmin = this.vsfactorXmin, // de que tenga o no las props de gnon o no
            vsfactorXmax = this.vsfactorXmax,
            vsfactorLmin = this.vsfactorLmin, // de que tenga duplas dobles (gnon) o no
            vsfactorLmax = this.vsfactorLmax,
            AllowDuplaTrueSiLinfo = this.AllowDuplaTrueSiLinfo,           
            AllowCCtrues = this.AllowCCtrues,    
            ConvertCCtoLinfo = this.ConvertCCtoLinfo, // si se da la condición de pasearse por los digitos para forzar k con pistas 1x0, se saca el mayor partido
            AllowLinfo3cc = this.AllowLinfo3cc, // si tiene alguna variable o + de ellas linfo3 o número de CCs
            AllowXinfo2cc = this.AllowXinfo2cc, // idem(Xinfo2)

            modorepo = this.modorepo,
            repotagS = this.repotagS,
            repotagD = this.repotagD,
            repoid1 = this.repoid1,
            repoid2 = this.repoid2,
            factorSinPi = this.factorSinPi,
            factorPistas1x1 = this.factorPistas1x1,
            factorPistas1x3 = this.factorPistas1x3,
            factorPistas1x2 = this.factorPistas1x2,

            allowPistas1x1Trues = this.allowPistas1x1Trues, //todas
            allowPistas1x31T2F = this.allowPistas1x31T2F,
            factorStart2Props = this.factorStart2Props,
            allowStartTrues = this.allowStartTrues,

            factorNumPistasEfs = this.factorNumPistasEfs,
            factorEfToDFL = this.factorEfToDFL,
            factorLinfoDoble = this.factorLinfoDoble,
            cvar1 = qVar0 == 0 ? cvar1.Clone() : qVar0 == 1 ? cvar2.Clone() : cvar3.Clone(),
            cvar2 = qVar1 == 0 ? cvar1.Clone() : qVar1 == 1 ? cvar2.Clone() : cvar3.Clone(),

        };
    }

}
