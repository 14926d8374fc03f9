/*
 * Builds randomized sets of Pista clues from two InfProp arrays, propsTrue and propsFalse. Each
 * FillPistas_ method first reads a fixed count from each array, then runs a fixed sequence of
 * steps: at each step UnityEngine.Random picks one clue template and a left flag picks operand
 * order, and the clue is appended through AddPista_2P or AddPista_1P. In every call the flag fits
 * the pair: Xor gets true only for one prop from each array, Or gets false only for two from
 * propsFalse, and Y gets true only for two from propsTrue. Every prop a method reads ends up in at
 * least one clue of every outcome.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Firebase.Analytics;

/// <summary>
/// Holds only static methods and no fields, so nothing carries over between calls except the
/// position in UnityEngine.Random's global sequence. Seeding that sequence beforehand makes the
/// template and order choices here repeat for the same inputs. Callers pick a filler by how many
/// props of each kind they have, and every filler appends to the list it is given without clearing
/// it, so clues from earlier calls stay in front.
/// </summary>
public class GameDefsCreatePistasR1 {

    /// <summary>
    /// Needs at least five entries in propsTrue and three in propsFalse; any extra entries are
    /// ignored. A coin flip r chooses between two scripts, and each appends seven clues, or eight
    /// when tipoE is 1. Both scripts end with the tipoE step, a three-way proTrueC step and six-way
    /// steps on proTrueE and then proTrueD. They differ in how proTrueA, proTrueB, proFalseA and
    /// proFalseB are linked first, and in the proTrueE options.
    /// </summary>
    public static void FillPistas_5t3f(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        // All eight reads happen before any clue is appended. A null or too-short array therefore
        // throws here and leaves tpistas unchanged, rather than leaving a half-built set in the
        // list.
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proTrueC = propsTrue[2];
        InfProp proTrueD = propsTrue[3];
        InfProp proTrueE = propsTrue[4];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        // left sets operand order through the pattern left ? X : Y, left ? Y : X. When left is
        // true the call gets (X, Y), and when it is false it gets (Y, X), so the same two props
        // arrive in either order. Random.Range(0, 2) with int arguments excludes the upper bound
        // and returns 0 or 1, so each order comes up one time in two. AddPista_2P stores the first
        // argument at index 0.
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        // r takes only 0 or 1, so exactly one of the two branches below runs. With 0, the opening
        // clue itself is drawn. With 1, the script starts with a fixed Xor-false clue on proTrueA
        // and proTrueB.
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            // Opening step with three options, each one in three: proTrueA with proTrueB under Xor
            // false, or proTrueA with proFalseB under Xor or Or, both carrying true. It reads the
            // left drawn at method entry, which was drawn before r.
            int r1 = UnityEngine.Random.Range(0, 3);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
            }
            // Every later step draws a fresh left. Each pair's order is then independent of the
            // others; one shared flag would put the first-listed prop on the same side in every
            // clue.
            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseA meets proTrueB. Y carries false and Xor carries true because the pair
            // spans both arrays, and each option is picked one time in two.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB against proFalseB under Or or Xor. Both options carry true, since exactly
            // one of the two comes from propsTrue.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }
            // This single left draw serves whichever tipoE option runs, including both clues of
            // option 1.
            left = UnityEngine.Random.Range(0, 2) == 0;
            // tipoE picks the clue on proFalseB and proFalseC. 0 gives an Xor-false pair. 1 gives
            // the same pair plus a one-prop false clue, which adds one to the clue count. Any
            // other value, negative ones included, falls to the Or-false pair. This step never
            // touches Random apart from left, so tipoE alone decides it.
            if (tipoE == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }else if (tipoE == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
                // The one-prop clue always names proFalseC, whichever order left gave the pair
                // just above.
                AddPista_1P(tpistas, false, proFalseC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }
            // Three-way step on proTrueC, each option one in three: with proFalseA under Xor true
            // or Or true, or with proTrueB under Xor false. Here r1 is drawn before left, the
            // reverse of the earlier steps; this only changes which random values feed which
            // choice.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueC : proTrueB, left ? proTrueB : proTrueC);
            }
            // Six equally likely clues, and each one contains proTrueE. Options 0 and 1 pair it
            // with proTrueA or proTrueB under Xor false. Options 2 to 5 pair it with proFalseA or
            // proFalseB under Or or Xor, always true. Example: r1 = 3 and left = false give Xor,
            // true, (proTrueE, proFalseA).
            r1 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueE, left ? proTrueE : proTrueA);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueB : proTrueE, left ? proTrueE : proTrueB);
            } else if (r1 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueE, left ? proTrueE : proFalseA);
            } else if (r1 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueE, left ? proTrueE : proFalseA);
            } else if (r1 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
            }
            // Same six-way shape for proTrueD, except that the two Xor-false options pair it with
            // proTrueE or proTrueA. Since proTrueE was already placed in the step above, option 0
            // links the two final props to each other.
            r1 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueE, left ? proTrueE : proTrueD);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueA, left ? proTrueA : proTrueD);
            } else if (r1 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            }
        } else if (r == 1) {
            // Second script. It opens unconditionally with Xor false on proTrueA and proTrueB, so
            // in this branch that pair is always the first clue this call appends.
            left = UnityEngine.Random.Range(0, 2) == 0;
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // r1 chooses how proTrueB meets proFalseA, Xor or Or, both with true.
            int r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                // This option passes proTrueB first no matter what left holds. The left drawn just
                // above is read only by the Or option below.
                AddPista_2P(tpistas, TipoPista.Xor, true, proTrueB, proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // Always added in this script: proFalseA and proFalseB under Xor false. The two props
            // come from the same array, so the flag is false.
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // Same tipoE rule as in the first script, on proFalseB and proFalseC. Value 1 again
            // appends the extra one-prop clue on proFalseC.
            if (tipoE == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            } else if (tipoE == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
                AddPista_1P(tpistas, false, proFalseC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }

            // The proTrueC step matches the first script: Xor true or Or true with proFalseA, or
            // Xor false with proTrueB.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueC : proTrueB, left ? proTrueB : proTrueC);
            }

            // Unlike the first script, three of the six options pair proTrueE with proTrueC,
            // proTrueB or proTrueA under Xor false, so an Xor-false clue comes up one time in two
            // here. The rest tie it to proFalseA or proFalseB with true, and Or is used only with
            // proFalseB.
            r1 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueE : proTrueC, left ? proTrueC : proTrueE);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueE : proTrueB, left ? proTrueB : proTrueE);
            } else if (r1 == 2) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueE : proTrueA, left ? proTrueA : proTrueE);
            } else if (r1 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueE, left ? proTrueE : proFalseA);
            } else if (r1 == 4) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
            }

            // The proTrueD step offers the same six options as in the first script.
            r1 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueE, left ? proTrueE : proTrueD);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueA, left ? proTrueA : proTrueD);
            } else if (r1 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            }
        }
    }

    /// <summary>
    /// Reads the same five true and three false props as FillPistas_5t3f and appends exactly seven
    /// clues in both scripts. There is no one-prop clue, so the count does not depend on tipoE. One
    /// script opens with Or false on two propsFalse entries, the other with Y true on two propsTrue
    /// entries.
    /// </summary>
    public static void FillPistas_5t3f_easy(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proTrueC = propsTrue[2];
        InfProp proTrueD = propsTrue[3];
        InfProp proTrueE = propsTrue[4];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        // r chooses the opening: 0 starts from proFalseA and proFalseB under Or false, 1 from
        // proTrueA and proTrueB under Y true.
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            // Or false on two propsFalse entries, using the left drawn at entry.
            AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseA joins proTrueA under Or or Xor. Both options carry true because the pair
            // spans the arrays.
            int r2 = UnityEngine.Random.Range(0, 2);
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueA, left ? proTrueA : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueA, left ? proTrueA : proFalseA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB with proFalseB, Or or Xor, both true. After this step each of proTrueA,
            // proTrueB, proFalseA and proFalseB has appeared at least once.
            r2 = UnityEngine.Random.Range(0, 2);
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // Places proFalseC in an Xor-false clue with either proFalseA or proFalseB, each half
            // the time. The second option lists proFalseC first when left is true, the opposite of
            // the first option.
            r2 = UnityEngine.Random.Range(0, 2);
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseC, left ? proFalseC : proFalseA);
            }else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseC : proFalseB, left ? proFalseB : proFalseC);
            }

            // r2 ranges over 0, 1 and 2, but only 0 selects Xor. Values 1 and 2 both reach the Or
            // branch, so proTrueC and proFalseC go under Or two times in three.
            r2 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 1) == 0;
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            }

            // Same six proTrueE options as the first script of FillPistas_5t3f. Example: r2 = 0
            // with left = true gives Xor, false, (proTrueA, proTrueE).
            r2 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueE, left ? proTrueE : proTrueA);
            } else if (r2 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueB : proTrueE, left ? proTrueE : proTrueB);
            } else if (r2 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueE, left ? proTrueE : proFalseA);
            } else if (r2 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueE, left ? proTrueE : proFalseA);
            } else if (r2 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
            }

            // Same six proTrueD options as in FillPistas_5t3f, with Xor false against proTrueE or
            // proTrueA.
            r2 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueE, left ? proTrueE : proTrueD);
            } else if (r2 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueA, left ? proTrueA : proTrueD);
            } else if (r2 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r2 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r2 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            }
        } else {
            left = UnityEngine.Random.Range(0, 2) == 0;
            // Y with a true flag appears only in the easy fillers, and always on proTrueA and
            // proTrueB.
            AddPista_2P(tpistas, TipoPista.Y, true, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);
            
            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB with proFalseB: Y false or Xor true, one in two each.
            int r2 = UnityEngine.Random.Range(0, 2);
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueA with proFalseA under the same Y-false or Xor-true choice. Together with the
            // step above, this places both propsFalse entries that the opener skipped.
            r2 = UnityEngine.Random.Range(0, 2);
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // Places proFalseC with proFalseA or proFalseB under Xor false, exactly as in the
            // first script.
            r2 = UnityEngine.Random.Range(0, 2);
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseC, left ? proFalseC : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseC : proFalseB, left ? proFalseB : proFalseC);
            }

            // As above, only r2 = 0 chooses Xor, so Or is picked two times in three.
            r2 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 1) == 0;
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            }

            // In this script all six proTrueE options pair it with a propsFalse entry (proFalseC,
            // proFalseA or proFalseB) under Or or Xor with true. This step therefore never yields
            // an Xor-false clue on two true props.
            r2 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueE : proFalseC, left ? proFalseC : proTrueE);
            } else if (r2 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueE : proFalseC, left ? proFalseC : proTrueE);
            } else if (r2 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueE, left ? proTrueE : proFalseA);
            } else if (r2 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueE, left ? proTrueE : proFalseA);
            } else if (r2 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
            }

            // The proTrueD step is unchanged from the first script.
            r2 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r2 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueE, left ? proTrueE : proTrueD);
            } else if (r2 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueA, left ? proTrueA : proTrueD);
            } else if (r2 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r2 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r2 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            }
        }
    }

    /// <summary>
    /// Needs five propsTrue and four propsFalse entries. It has no outer branch: eight steps run in
    /// a fixed order, and r is reused as the selector at each one. The list gains eight clues, or
    /// nine when tipoE is 1.
    /// </summary>
    public static void FillPistas_5t4f(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proTrueC = propsTrue[2];
        InfProp proTrueD = propsTrue[3];
        InfProp proTrueE = propsTrue[4];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        // proFalseD is used only in the second and third steps.
        InfProp proFalseD = propsFalse[3];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        // The first step ties proTrueB to proFalseB under Xor or Or, both true.
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // proFalseD gets either Xor false with proFalseB or Y false with proTrueB.
        r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseD, left ? proFalseD : proFalseB);
        } else {
            AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueB : proFalseD, left ? proFalseD : proTrueB);
        }
        
        left = UnityEngine.Random.Range(0, 2) == 0;
        // proFalseA gets either Xor false with proFalseD or Y false with proTrueB. If both this
        // step and the one above take the Y option, proTrueB appears in two Y clues.
        r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseD, left ? proFalseD : proFalseA);
        } else {
            AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueB : proFalseA, left ? proFalseA : proTrueB);
        }

        // Three-way proTrueC step: Xor or Or true with proFalseA, or Xor false with proTrueB.
        r = UnityEngine.Random.Range(0, 3);
        left = UnityEngine.Random.Range(0, 2) == 0;
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
        } else if (r == 1) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
        } else {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueC : proTrueB, left ? proTrueB : proTrueC);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // All six options contain proTrueA: Xor false with proTrueB or proTrueC, or Xor or Or true
        // with proFalseA or proFalseB. Here left is drawn before r.
        r = UnityEngine.Random.Range(0, 6);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);
        } else if (r == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueC, left ? proTrueC : proTrueA);
        } else if (r == 2) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        } else if (r == 3) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        } else if (r == 4) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // tipoE rule on proFalseB and proFalseC: 0 gives Xor false, 1 gives Xor false plus the
        // one-prop clue on proFalseC, and anything else gives Or false. This is where proFalseC
        // enters.
        if (tipoE == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
        } else if (tipoE == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            AddPista_1P(tpistas, false, proFalseC);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
        }

        // The proTrueE step draws from the same six options as FillPistas_5t3f's first script.
        r = UnityEngine.Random.Range(0, 6);
        left = UnityEngine.Random.Range(0, 2) == 0;
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueE, left ? proTrueE : proTrueA);
        } else if (r == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueB : proTrueE, left ? proTrueE : proTrueB);
        } else if (r == 2) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueE, left ? proTrueE : proFalseA);
        } else if (r == 3) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueE, left ? proTrueE : proFalseA);
        } else if (r == 4) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
        } else {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueE, left ? proTrueE : proFalseB);
        }

        // The proTrueD step closes the set, with Xor false against proTrueE or proTrueA as two of
        // its options.
        r = UnityEngine.Random.Range(0, 6);
        left = UnityEngine.Random.Range(0, 2) == 0;
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueE, left ? proTrueE : proTrueD);
        } else if (r == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueA, left ? proTrueA : proTrueD);
        } else if (r == 2) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
        } else if (r == 3) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
        } else if (r == 4) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
        } else {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
        }
    }

    /// <summary>
    /// Same two scripts as FillPistas_5t3f, but with four true props: the six-way step is on
    /// proTrueD, and there is no separate proTrueE step. It appends six clues, or seven when tipoE
    /// is 1, and needs propsTrue and propsFalse lengths of at least four and three.
    /// </summary>
    public static void FillPistas_4t3f(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proTrueC = propsTrue[2];
        InfProp proTrueD = propsTrue[3];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            // Opening step, one in three each: Xor false on proTrueA and proTrueB, or proTrueA
            // with proFalseB under Xor or Or with true.
            int r1 = UnityEngine.Random.Range(0, 3);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseA and proTrueB under Y false or Xor true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB with proFalseB, Or or Xor, both true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // tipoE rule on proFalseB and proFalseC, with the one-prop clue on proFalseC when
            // tipoE is 1.
            if (tipoE == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            } else if (tipoE == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
                AddPista_1P(tpistas, false, proFalseC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }
            // proTrueC meets proFalseA under Xor true or Or true, or proTrueB under Xor false,
            // each one in three.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueC : proTrueB, left ? proTrueB : proTrueC);
            }
            // The last step of this script holds proTrueD: Xor false with proTrueA or proTrueB, or
            // Or or Xor true with proFalseA or proFalseB. Example: r1 = 4 with left = true gives
            // Or, true, (proFalseB, proTrueD).
            r1 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueD, left ? proTrueD : proTrueA);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueB : proTrueD, left ? proTrueD : proTrueB);
            } else if (r1 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            }
        } else if (r == 1) {
            // The second script starts with the fixed Xor-false clue on proTrueA and proTrueB.
            left = UnityEngine.Random.Range(0, 2) == 0;
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            int r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                // Fixed order: proTrueB always comes first in this option.
                AddPista_2P(tpistas, TipoPista.Xor, true, proTrueB, proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // Always appended in this script: proFalseA and proFalseB under Xor false.
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // Same tipoE rule as the first script.
            if (tipoE == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            } else if (tipoE == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
                AddPista_1P(tpistas, false, proFalseC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }

            // proTrueC step, same three options as above.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueC : proTrueB, left ? proTrueB : proTrueC);
            }

            // In this script half of the proTrueD options are Xor false with proTrueC, proTrueB or
            // proTrueA. The rest pair proTrueD with proFalseA or proFalseB under Xor true, or with
            // proFalseB under Or true.
            r1 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueC, left ? proTrueC : proTrueD);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueB, left ? proTrueB : proTrueD);
            } else if (r1 == 2) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueD : proTrueA, left ? proTrueA : proTrueD);
            } else if (r1 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 4) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            }
        }
    }

    /// <summary>
    /// Easy counterpart of FillPistas_4t3f with the same two openings as FillPistas_5t3f_easy. It
    /// appends six clues in either script; it has no one-prop clue and no tipoE-dependent count.
    /// </summary>
    public static void FillPistas_4t3f_easy(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proTrueC = propsTrue[2];
        InfProp proTrueD = propsTrue[3];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            // Or false on proFalseA and proFalseB, ordered by the entry left.
            AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseA with proTrueA under Or or Xor, both true.
            int r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueA, left ? proTrueA : proFalseA);
            }else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueA, left ? proTrueA : proFalseA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB with proFalseB under Or or Xor, both true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // Brings in proFalseC with proFalseA or proFalseB, Xor false.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseC, left ? proFalseC : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseC : proFalseB, left ? proFalseB : proFalseC);
            }

            // Only r1 = 0 chooses Xor for proTrueC and proFalseC. Values 1 and 2 both give Or, two
            // times in three.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 1) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            }

            // proTrueD step: Xor false with proTrueA or proTrueB, or true under Or or Xor with
            // proFalseA or proFalseB.
            r1 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueD, left ? proTrueD : proTrueA);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueB : proTrueD, left ? proTrueD : proTrueB);
            } else if (r1 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            }
        } else {
            left = UnityEngine.Random.Range(0, 2) == 0;
            // Opens with Y true on proTrueA and proTrueB.
            AddPista_2P(tpistas, TipoPista.Y, true, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB with proFalseB: Y false or Xor true.
            int r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueA with proFalseA: Y false or Xor true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseC with proFalseA or proFalseB under Xor false.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseC, left ? proFalseC : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseC : proFalseB, left ? proFalseB : proFalseC);
            }

            // As above, Or is chosen two times in three for proTrueC and proFalseC.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 1) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            }

            // Here proTrueD is only ever paired with a propsFalse entry (proFalseC, proFalseA or
            // proFalseB), under Or or Xor with true.
            r1 = UnityEngine.Random.Range(0, 6);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueD : proFalseC, left ? proFalseC : proTrueD);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueD : proFalseC, left ? proFalseC : proTrueD);
            } else if (r1 == 2) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 3) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
            } else if (r1 == 4) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
            }
        }
    }

    /// <summary>
    /// Same fixed sequence as FillPistas_5t4f without the proTrueE step. It needs four entries in
    /// each array and appends seven clues, or eight when tipoE is 1.
    /// </summary>
    public static void FillPistas_4t4f(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proTrueC = propsTrue[2];
        InfProp proTrueD = propsTrue[3];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        InfProp proFalseD = propsFalse[3];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        int r = UnityEngine.Random.Range(0, 2);
        // proTrueB with proFalseB, Xor or Or, both true.
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // proFalseD goes Xor false with proFalseB, or Y false with proTrueB.
        r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseD, left ? proFalseD : proFalseB);
        } else {
            AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueB : proFalseD, left ? proFalseD : proTrueB);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // proFalseA goes Xor false with proFalseD, or Y false with proTrueB.
        r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseD, left ? proFalseD : proFalseA);
        } else {
            AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueB : proFalseA, left ? proFalseA : proTrueB);
        }

        // proTrueC step: Xor or Or true with proFalseA, or Xor false with proTrueB.
        r = UnityEngine.Random.Range(0, 3);
        left = UnityEngine.Random.Range(0, 2) == 0;
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
        } else if (r == 1) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
        } else {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueC : proTrueB, left ? proTrueB : proTrueC);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // Six options on proTrueA: Xor false with proTrueB or proTrueC, or Xor or Or true with
        // proFalseA or proFalseB.
        r = UnityEngine.Random.Range(0, 6);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);
        } else if (r == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueC, left ? proTrueC : proTrueA);
        } else if (r == 2) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        } else if (r == 3) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        } else if (r == 4) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // tipoE rule on proFalseB and proFalseC; 1 adds the one-prop clue on proFalseC.
        if (tipoE == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
        } else if (tipoE == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            AddPista_1P(tpistas, false, proFalseC);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
        }

        // The final clue holds proTrueD, drawn from the same six options as FillPistas_4t3f's
        // first script.
        r = UnityEngine.Random.Range(0, 6);
        left = UnityEngine.Random.Range(0, 2) == 0;
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueD, left ? proTrueD : proTrueA);
        } else if (r == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueB : proTrueD, left ? proTrueD : proTrueB);
        } else if (r == 2) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
        } else if (r == 3) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueD, left ? proTrueD : proFalseA);
        } else if (r == 4) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
        } else {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseB : proTrueD, left ? proTrueD : proFalseB);
        }
    }

    /// <summary>
    /// Three true and three false props; same first five steps as FillPistas_4t3f's scripts, but
    /// without the six-way step. Each script appends five clues, or six when tipoE is 1, and ends
    /// with the proTrueC step.
    /// </summary>
    public static void FillPistas_3t3f(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proTrueC = propsTrue[2];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            // Opening step, one in three each: Xor false on proTrueA and proTrueB, or proTrueA
            // with proFalseB under Xor or Or with true.
            int r1 = UnityEngine.Random.Range(0, 3);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseA and proTrueB under Y false or Xor true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB with proFalseB, Or or Xor, both true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // tipoE rule on proFalseB and proFalseC.
            if (tipoE == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }else if (tipoE == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
                AddPista_1P(tpistas, false, proFalseC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }
            // proTrueC closes this script: with proFalseA under Xor or Or true, or with proTrueB
            // under Xor false.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueC : proTrueB, left ? proTrueB : proTrueC);
            }
        } else if (r == 1) {
            left = UnityEngine.Random.Range(0, 2) == 0;
            // Second script opens with Xor false on proTrueA and proTrueB.
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            int r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                // Fixed order: proTrueB first. The left drawn above matters only to the Or option.
                AddPista_2P(tpistas, TipoPista.Xor, true, proTrueB, proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseA and proFalseB are always linked here under Xor false.
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // Same tipoE rule, on proFalseB and proFalseC.
            if (tipoE == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            } else if (tipoE == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
                AddPista_1P(tpistas, false, proFalseC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }
            // The same closing proTrueC step as in the first script.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 2) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueC : proTrueB, left ? proTrueB : proTrueC);
            }
        }
    }

    /// <summary>
    /// Easy counterpart of FillPistas_3t3f with the same openings as the other easy fillers. It
    /// appends five clues in either script.
    /// </summary>
    public static void FillPistas_3t3f_easy(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proTrueC = propsTrue[2];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            // Or false on proFalseA and proFalseB.
            AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseA with proTrueA under Or or Xor, both true.
            int r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueA, left ? proTrueA : proFalseA);
            }else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueA, left ? proTrueA : proFalseA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB with proFalseB under Or or Xor, both true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseC with proFalseA or proFalseB, Xor false.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseC, left ? proFalseC : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseC : proFalseB, left ? proFalseB : proFalseC);
            }

            // Only r1 = 0 gives Xor here, so the closing proTrueC clue is an Or two times in
            // three.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 1) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            }
        } else {
            left = UnityEngine.Random.Range(0, 2) == 0;
            // Y true on proTrueA and proTrueB.
            AddPista_2P(tpistas, TipoPista.Y, true, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB with proFalseB: Y false or Xor true.
            int r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueA with proFalseA: Y false or Xor true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseC with proFalseA or proFalseB, Xor false.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseC, left ? proFalseC : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseC : proFalseB, left ? proFalseB : proFalseC);
            }

            // Closing proTrueC step, Or two times in three.
            r1 = UnityEngine.Random.Range(0, 3);
            left = UnityEngine.Random.Range(0, 1) == 0;
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseC, left ? proFalseC : proTrueC);
            }
        }
    }
    /// <summary>
    /// Three true and four false props in one fixed sequence, like FillPistas_4t4f without the
    /// proTrueD step. It ends with the tipoE step and appends six clues, or seven when tipoE is 1.
    /// </summary>
    public static void FillPistas_3t4f(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proTrueC = propsTrue[2];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        InfProp proFalseD = propsFalse[3];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        int r = UnityEngine.Random.Range(0, 2);
        // proTrueB with proFalseB under Xor or Or, both true.
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // proFalseD with proFalseB under Xor false, or with proTrueB under Y false.
        r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseD, left ? proFalseD : proFalseB);
        } else {
            AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueB : proFalseD, left ? proFalseD : proTrueB);
        }
        
        left = UnityEngine.Random.Range(0, 2) == 0;
        // proFalseA with proFalseD under Xor false, or with proTrueB under Y false.
        r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseD, left ? proFalseD : proFalseA);
        } else {
            AddPista_2P(tpistas, TipoPista.Y, false, left ? proTrueB : proFalseA, left ? proFalseA : proTrueB);
        }

        // proTrueC step: Xor or Or true with proFalseA, or Xor false with proTrueB.
        r = UnityEngine.Random.Range(0, 3);
        left = UnityEngine.Random.Range(0, 2) == 0;
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
        } else if (r == 1) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueC : proFalseA, left ? proFalseA : proTrueC);
        } else {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueC : proTrueB, left ? proTrueB : proTrueC);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // Six options on proTrueA, matching FillPistas_5t4f's proTrueA step.
        r = UnityEngine.Random.Range(0, 6);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);
        } else if (r == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueC, left ? proTrueC : proTrueA);
        } else if (r == 2) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        } else if (r == 3) {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        } else if (r == 4) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // The last step is the tipoE rule on proFalseB and proFalseC, so with tipoE 1 the one-prop
        // clue on proFalseC ends the list.
        if (tipoE == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
        } else if (tipoE == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            AddPista_1P(tpistas, false, proFalseC);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
        }
    }

    /// <summary>
    /// Needs two entries in each array. It appends three clues, or four when tipoE is 1: one
    /// linking each true prop to the false prop at the same index, then the tipoE clue on the two
    /// false props.
    /// </summary>
    public static void FillPistas_2t2f(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        int r = UnityEngine.Random.Range(0, 2);
        // proTrueA with proFalseA under Xor or Or, both true.
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        }
        
        left = UnityEngine.Random.Range(0, 2) == 0;
        // proTrueB with proFalseB under Xor or Or, both true.
        r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
        }

        left = UnityEngine.Random.Range(0, 2) == 0;
        // Here the tipoE pair is proFalseA and proFalseB, and the one-prop clue for tipoE 1 names
        // proFalseB.
        if (tipoE == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);
        } else if (tipoE == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);
            AddPista_1P(tpistas, false, proFalseB);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);
        }
    }

    /// <summary>
    /// Two true and three false props. Each script appends four clues, or five when tipoE is 1.
    /// Both scripts end with the tipoE step on proFalseB and proFalseC.
    /// </summary>
    public static void FillPistas_2t3f(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proTrueB = propsTrue[1];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        InfProp proFalseC = propsFalse[2];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            // r1 has four values: 0 gives Xor false on proTrueA and proTrueB, 1 gives Xor true on
            // proTrueA and proFalseB, and both 2 and 3 give the Or option. Or is therefore picked
            // half the time.
            int r1 = UnityEngine.Random.Range(0, 4);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);
            } else if (r1 == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseB, left ? proFalseB : proTrueA);
            } else {
                // Fixed order: proTrueA always comes first, so the left drawn at entry has no
                // effect when this option runs.
                AddPista_2P(tpistas, TipoPista.Or, true, proTrueA, proFalseB);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseA and proTrueB under Y false or Xor true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Y, false, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // proTrueB with proFalseB, Or or Xor, both true.
            r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            } else {
                AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueB : proFalseB, left ? proFalseB : proTrueB);
            }
            left = UnityEngine.Random.Range(0, 2) == 0;
            // tipoE rule on proFalseB and proFalseC.
            if (tipoE == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }else if (tipoE == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
                AddPista_1P(tpistas, false, proFalseC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }
        } else if (r == 1) {
            left = UnityEngine.Random.Range(0, 2) == 0;
            // Second script opens with Xor false on proTrueA and proTrueB.
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proTrueA : proTrueB, left ? proTrueB : proTrueA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            int r1 = UnityEngine.Random.Range(0, 2);
            if (r1 == 0) {
                // Fixed order with proTrueB first; only the Or option reads left.
                AddPista_2P(tpistas, TipoPista.Xor, true, proTrueB, proFalseA);
            }else {
                AddPista_2P(tpistas, TipoPista.Or, true, left ? proFalseA : proTrueB, left ? proTrueB : proFalseA);
            }

            left = UnityEngine.Random.Range(0, 2) == 0;
            // proFalseA and proFalseB, always under Xor false in this script.
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);

            left = UnityEngine.Random.Range(0, 2) == 0;
            // Same tipoE rule as the first script.
            if (tipoE == 0) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            } else if (tipoE == 1) {
                AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
                AddPista_1P(tpistas, false, proFalseC);
            } else {
                AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseB : proFalseC, left ? proFalseC : proFalseB);
            }
        }
    }

    /// <summary>
    /// Needs one true and two false props. It appends two clues, or three when tipoE is 1: proTrueA
    /// with proFalseA, then the tipoE clue on proFalseA and proFalseB.
    /// </summary>
    public static void FillPistas_1t2f(List<Pista> tpistas, InfProp[] propsTrue, InfProp[] propsFalse, int tipoE) {
        InfProp proTrueA = propsTrue[0];
        InfProp proFalseA = propsFalse[0];
        InfProp proFalseB = propsFalse[1];
        bool left = UnityEngine.Random.Range(0, 2) == 0;
        // proTrueA with proFalseA under Xor or Or, both true.
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, true, left ? proTrueA : proFalseA, left ? proFalseA : proTrueA);
        }
        
        // left is not redrawn, so both clues share one order draw. With left true the calls get
        // (proTrueA, proFalseA) then (proFalseA, proFalseB). With left false they get (proFalseA,
        // proTrueA) then (proFalseB, proFalseA).
        if (tipoE == 0) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);
        } else if (tipoE == 1) {
            AddPista_2P(tpistas, TipoPista.Xor, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);
            AddPista_1P(tpistas, false, proFalseB);
        } else {
            AddPista_2P(tpistas, TipoPista.Or, false, left ? proFalseA : proFalseB, left ? proFalseB : proFalseA);
        }
    }

    /// <summary>
    /// Packs two props into one Pista and appends it, growing the list by one. Index 0 of both
    /// parallel arrays holds A's data and index 1 holds B's, so the order chosen by a caller's left
    /// flag becomes the stored order. tp and tf go to the Pista constructor unchanged.
    /// </summary>
    public static void AddPista_2P(List<Pista> tpistas, TipoPista tp, bool tf, InfProp A, InfProp B) {
        int[] ixprops = new int[2];
        ArrayInfSim[] aarrsims = new ArrayInfSim[2];
        // ixprops and aarrsims stay index-aligned: slot 0 is A's ixProp with A's isims, slot 1 is
        // B's. Whatever reads a Pista can pair them by position.
        ixprops[0] = A.ixProp;
        // Each ArrayInfSim is built with the length of the prop's isims, then its arrayInfSim is
        // assigned that prop's isims array.
        aarrsims[0] = new ArrayInfSim(A.isims.Length);
        aarrsims[0].arrayInfSim = A.isims;
        ixprops[1] = B.ixProp;
        aarrsims[1] = new ArrayInfSim(B.isims.Length);
        aarrsims[1].arrayInfSim = B.isims;

        // Add appends at the end, so clues keep the order in which the filler steps produce them.
        tpistas.Add(new Pista(tp, ixprops, tf, aarrsims));
    }

    /// <summary>
    /// One-prop form of AddPista_2P with one-element arrays. The type is fixed to TipoPista.Y, so a
    /// single-prop clue is stored as a Y clue. Every caller in this class passes false with a
    /// propsFalse entry.
    /// </summary>
    public static void AddPista_1P(List<Pista> tpistas, bool tf, InfProp A) {
        int[] ixprops = new int[1];
        ArrayInfSim[] aarrsims = new ArrayInfSim[1];
        ixprops[0] = A.ixProp;
        aarrsims[0] = new ArrayInfSim(A.isims.Length);
        aarrsims[0].arrayInfSim = A.isims;
        // The list grows by one, after the pair clue the caller appended just before it.
        tpistas.Add(new Pista(TipoPista.Y, ixprops, tf, aarrsims));
    }
}
