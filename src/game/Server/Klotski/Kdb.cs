#define PROFILING

#define DEBUGEXTENDEDINFORMATION

using System;
using System.Collections.Generic;
using UnityEngine;

using uint64 = System.UInt64;
#if UNITY_ANDROID || UNITY_IOS || UNITY_WINRT || UNITY_BLACKBERRY || UNITY_WP8 || UNITY_METRO || DOTNET_CORE
using uint64_SP = System.Single;
#else
using uint64_SP = System.Double;
#endif

public partial class Kdb : MonoBehaviour
{
	#region Var Space
	string KDB_Explore_Var(int cp, int qvar)
	{
		int numRows = pgame.numRows;
		int numDigits = pgame.numDigits;
		int numVars = pgame.numVars;
		TipoAnswers tipoAswrs = pgame.tipoAnswrs;

		bool isSecilla = pgame.gamevars[qvar].tipoVar == TipoVar.sencilla;

		int numV = cp == 1 ? pgame.gamevars[qvar].numElements : pgame.gamevars[qvar].numSecundarios;

		//------------------------
		if ((cp == 0) && isSecilla)
		{
			return "!!! Error >> la variable  " + qvar + "  no es doble";
		}
		//------------------------

		if (numV == 0)
		{
			return "!!! Error >> la variable  " + qvar + "  no tiene elementos";
		}

		int Npks = cp == 1 ? CountPKanswr(qvar) : CountCKanswr(qvar);
		int Nrestantes = numDigits - Npks;

		if (Nrestantes == 0)
		{
			if (cp == 1)
			{
				UpdateSolPFromKanswr(qvar);
				return "P  >> var : " + qvar + "  >>  resuelto por kanswers P";
			}
			else
			{
				UpdateSolCFromKanswr(qvar);
				return "C  >> var : " + qvar + "  >>  resuelto por kanswers C";
			}
		}

		int xy = numDigits * (tipoAswrs == TipoAnswers.fijos ? numRows : 1);

		int nVrest = Nrestantes;
		List<int> eTrues = cp == 1 ? eKDB_P_true[qvar].listInts : eKDB_C_true[qvar].listInts;
		List<int> eFalses = cp == 1 ? eKDB_P_false[qvar].listInts : eKDB_C_false[qvar].listInts;
		List<V2i> dupTrues = cp == 1 ? dKDB_P_true[qvar].listV2i : dKDB_C_true[qvar].listV2i;
		List<V2i> dupFalses = cp == 1 ? dKDB_P_false[qvar].listV2i : dKDB_C_false[qvar].listV2i;

		int nEtrueFalses = numV - eFalses.Count;

		// P[int] > elements pasible
		int nP = eTrues.Count;
		int[] paPasible = new int[nEtrueFalses];
		int jj = 0;
		for (int i = 0; i < numV; i++)
		{
			if (!eFalses.Contains(i))
			{
				paPasible[jj] = i;
				jj++;
			}
		}

		int nDpTrues = dupTrues.Count;

		string msg0 = (cp == 1 ? "P >> " : "C  >> ") + "d: " + numDigits + " | vars: " + numVars + " | qvar: " + qvar + " | senci: " + (isSecilla ? "S" : "D") + " | nVp: " + nEtrueFalses + " | nP: " + nP;
		string msg1 = (cp == 1 ? "P >> " : "C  >> ") + "eT: " + eTrues.Count + " | eF: " + eFalses.Count + " | dT: " + dupTrues.Count + " | dF: " + dupFalses.Count;
		string msg2 = string.Empty;



		ArrayISols a_sols = cp == 1 ? solsP[qvar] : solsC[qvar];

		int[] kAnswer = cp == 1 ? SolPKanswr(qvar) : SolCKanswr(qvar);
		int vpa = Mathf.CeilToInt(Mathf.Pow(nEtrueFalses, nVrest));

		if (vpa < 10)
		{
			SolverByKanswer(qvar, cp, paPasible, kAnswer);

			msg2 = (cp == 1 ? "P" : "C") + " >>   var: " + qvar + "  >>  by kawnswer >> costeXkanswerLow  >> solucs: " + a_sols.listSoluciones.Count;
			return msg2;
		}
		if (xy == 3)
		{
			if (nDpTrues == 2)
			{
				for (int i = 0; i < nDpTrues; i++)
				{
					int[] sol = { dupTrues[i].i, dupTrues[i].f, -1 };
					int jV2 = (i + 1);
					if (jV2 >= nDpTrues)
					{
						jV2 = 0;
					}

					if (TestDupEnSol(sol, dupTrues[jV2]) && TestSol(cp, sol, qvar))
					{
						AddSol(sol, a_sols);
					}
				}
				msg2 = "KDB_CreateVarSpace >> 3d >> var: " + qvar + " >> 2 duplas >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues == 1)
			{
				V2i edoble = dupTrues[0];
				for (int i = 0; i < nEtrueFalses; i++)
				{
					int[] sol = { edoble.i, edoble.f, paPasible[i] }; if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
					sol = new int[] { paPasible[i], edoble.i, edoble.f }; if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
				}
				msg2 = "KDB_CreateVarSpace >> 3d >> var: " + qvar + " >> 1 dupla >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nP == 3)
			{
				int ip = nP * nP * nP;
				if (vpa < ip)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 3D >>  3e"  + "  >>  by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;
					return msg2;

				}
				for (int x = 0; x < 3; x++)
				{
					int x0 = eTrues[x];
					int y0, z0;
					y0 = z0 = -1;
					for (int y = 0; y < 3; y++)
					{
						y0 = eTrues[y];
						if (y0 != x0)
						{
							for (int z = 0; z < 3; z++)
							{
								z0 = eTrues[z];
								if (z0 != x0 && z0 != y0)
								{
									int[] sol = { x0, y0, z0 };
									if (TestSol(cp, sol, qvar))
									{
										a_sols.listSoluciones.Add(new ArrayInts(sol));
									}
								}
							}
						}
					}
				}
				msg2 = "KDB_CreateVarSpace >> 3d >> var: " + qvar + " >> 3 elementos >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nP == 2)
			{
				int ip = nP * nP * nEtrueFalses;

				if (vpa < ip)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 3D  >> 2e >>"  + " by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;
					return msg2;
				}
				for (int x = 0; x < 3; x++)
				{
					int x0 = (x == 2) ? -1 : eTrues[x];
					int y0, z0;
					y0 = z0 = -1;
					for (int y = 0; y < 3; y++)
					{
						y0 = (y == 2) ? -1 : eTrues[y];
						if (y0 != x0)
						{
							for (int z = 0; z < 3; z++)
							{
								z0 = (z == 2) ? -1 : eTrues[z];
								if (z0 != x0 && z0 != y0)
								{
									for (int j = 0; j < nEtrueFalses; j++)
									{
										int[] sol = { x0, y0, z0 };
										if (x0 == -1)
										{
											sol[0] = paPasible[j];
										}
										else if (y0 == -1)
										{
											sol[1] = paPasible[j];
										}
										else if (z0 == -1)
										{
											sol[2] = paPasible[j];
										}

										if (TestSol(cp, sol, qvar)) 
											AddSol(sol, a_sols);
									}
								}
							}
						}
					}
				}

				msg2 = "KDB_CreateVarSpace >> 3d >> var: " + qvar + " >> 2 elementos >> solucs: " + a_sols.listSoluciones.Count;

			}
			else
			{
				int aniq = Mathf.FloorToInt(Mathf.Pow(nEtrueFalses, nVrest));
				int aniqM = aniq;

				if (vpa < aniqM)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 3D  >> vp" + " >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;
					return msg2;
				}
				if (aniq <= maxSolsToEval)
				{
					int[] ix = new int[3];
					int[] fx = new int[3];
					for (int k = 0; k < 3; k++)
					{
						int x = cp == 1 ? kAnsw[qvar].arrayV2i[k].i : kAnsw[qvar].arrayV2i[k].f;
						int y = IxEnArr(x, paPasible);
						ix[k] = (y == -1 ? 0 : y);
						fx[k] = (y == -1 ? nEtrueFalses : (y + 1));
					}
					for (int x = ix[0]; x < fx[0]; x++)
					{
						for (int y = ix[1]; y < fx[1]; y++)
						{
							for (int z = ix[2]; z < fx[2]; z++)
							{
								int[] sol = { paPasible[x], paPasible[y], paPasible[z] };
								if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
							}
						}
					}

					msg2 = "KDB_CreateVarSpace >> 3d >> var: " + qvar + " >> tot variantes: " + aniq + "  >> solucs: " + a_sols.listSoluciones.Count;
				}
				else
				{
					msg2 = "KDB_CreateVarSpace >> 3d >> var: " + qvar + " >> tot variantes: " + aniq + "  >>  (no se calcula)";
				}
			}
		}
		else if (xy == 4)
		{
			int nd = nDpTrues > 1 ? DuplasDisjuntas(dupTrues, qvar, cp) : nDpTrues;
			if (nd == 2)
			{
				ArrayListV2i eduplaA = cp == 1 ? kdbDuplasBasP[qvar] : kdbDuplasBasC[qvar];
				for (int x = 0; x < nd; x++)
				{
					int next = x + 1; if (next >= nd)
					{
						next = 0;
					}

					int[] sol = { eduplaA.listV2i[x].i, eduplaA.listV2i[x].f, eduplaA.listV2i[next].i, eduplaA.listV2i[next].f };
					if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
				}
				msg2 = "KDB_CreateVarSpace >> 4d >> var: " + qvar + " >> 2 duplas disjuntas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues >= 3)
			{
				for (int x = 0; x < 3; x++)
				{
					V2i eduplaA = dupTrues[x];
					V2i eduplaB = new V2i();
					V2i eduplaC = new V2i();
					for (int y = 0; y < 3; y++)
					{
						eduplaB = dupTrues[y];
						if (!eduplaB.Equals(eduplaA))
						{
							for (int z = 0; z < 3; z++)
							{
								eduplaC = dupTrues[z];
								if (!eduplaC.Equals(eduplaA) && !eduplaC.Equals(eduplaB))
								{
									int[] sol = { eduplaA.i, eduplaA.f, -1, 99 };
									if (TestDupEnSol(sol, eduplaB))
									{
										sol[3] = -1;
										if (TestDupEnSol(sol, eduplaC))
										{
											if (TestSol(cp, sol, qvar))
											{
												AddSol(sol, a_sols);
											}
										}
									}
								}
							}
						}
					}
				}

				msg2 = "KDB_CreateVarSpace >> 4d >> var: " + qvar + " >> 3 duplas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues == 2)
			{
				Explore2duplas4d(cp, qvar, dupTrues[0], dupTrues[1], paPasible);

				msg2 = "KDB_CreateVarSpace >> 4d >> var: " + qvar + " >> 2 duplas  >> solucs: " + a_sols.listSoluciones.Count;

			}
			else if (nDpTrues == 1)
			{
				int aniq = 3 * nEtrueFalses * nEtrueFalses;
				int ip = aniq;

				if (vpa < ip)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 4D  >> 1 dupla >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;

					return msg2;

				}
				if (aniq <= maxSolsToEval)
				{
					V2i eduplaA = dupTrues[0];

					for (int x = 0; x < nEtrueFalses; x++)
					{
						for (int y = 0; y < nEtrueFalses; y++)
						{
							int[] sol = { eduplaA.i, eduplaA.f, paPasible[x], paPasible[y] };
							if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);

							sol = new int[] { paPasible[x], eduplaA.i, eduplaA.f, paPasible[y] };
							if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);

							sol = new int[] { paPasible[x], paPasible[y], eduplaA.i, eduplaA.f };
							if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
						}
					}

					msg2 = "KDB_CreateVarSpace >> 4d >> var: " + qvar + " >> 1 dupla >> tot variantes: " + aniq + "  >> solucs: " + a_sols.listSoluciones.Count;
				}
				else
				{
					msg2 = "KDB_CreateVarSpace >> 4d >> var: " + qvar + " >> 1 dupla >> tot variantes: " + aniq + "  >>  (no se calcula)";
				}
			}
			else if (nP == 4)
			{
				int ip = nP * nP * nP * nP;
				if (vpa < ip)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 4D  >> 4e" + " >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;
					return msg2;
				}


				for (int a = 0; a < nP; a++)
				{
					int a0 = eTrues[a];
					int b0, c0, d0;
					b0 = c0 = d0 = -1;
					for (int b = 0; b < nP; b++)
					{
						b0 = eTrues[b];
						if (b0 != a0)
						{
							for (int c = 0; c < nP; c++)
							{
								c0 = eTrues[c];
								if (c0 != a0 && c0 != b0)
								{
									for (int d = 0; d < nP; d++)
									{
										d0 = eTrues[d];
										if (d0 != a0 && d0 != b0 && d0 != c0)
										{
											int[] sol = { a0, b0, c0, d0 };
											if (TestSol(cp, sol, qvar))
											{
												a_sols.listSoluciones.Add(new ArrayInts(sol));
											}
										}
									}
								}
							}
						}
					}
				}

				msg2 = "KDB_CreateVarSpace >> 4d >> var: " + qvar + " >> 4 elementos >>  solucs: " + a_sols.listSoluciones.Count;

			}
			else
			{
				int aniq = Mathf.FloorToInt(Mathf.Pow(nEtrueFalses, nVrest));
				int aniqM = aniq;

				if (vpa < aniqM)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 4D  >> vp" + " >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;
					return msg2;

				}
				if (aniq <= maxSolsToEval)
				{
					int[] ix = new int[4];
					int[] fx = new int[4];
					for (int k = 0; k < 4; k++)
					{
						int x = cp == 1 ? kAnsw[qvar].arrayV2i[k].i : kAnsw[qvar].arrayV2i[k].f;
						int y = IxEnArr(x, paPasible);
						ix[k] = (y == -1 ? 0 : y);
						fx[k] = (y == -1 ? nEtrueFalses : (y + 1));
					}
					for (int x = ix[0]; x < fx[0]; x++)
					{
						for (int y = ix[1]; y < fx[1]; y++)
						{
							for (int z = ix[2]; z < fx[2]; z++)
							{
								for (int w = ix[3]; w < fx[3]; w++)
								{
									int[] sol = { paPasible[x], paPasible[y], paPasible[z], paPasible[w] };
									if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
								}
							}
						}
					}

					msg2 = "KDB_CreateVarSpace >> 4d >> var: " + qvar + " >> tot variantes: " + aniq + "  >> solucs: " + a_sols.listSoluciones.Count;
				}
				else
				{
					msg2 = "KDB_CreateVarSpace >> 4d >> var: " + qvar + " >> tot variantes: " + aniq + "  >>  (no se calcula)";
				}
			}
		}
		else if (xy == 5)
		{
			int nd = nDpTrues > 1 ? DuplasDisjuntas(dupTrues, qvar, cp) : nDpTrues;
			if (nd == 2)
			{
				ArrayListV2i fA = cp == 1 ? kdbDuplasBasP[qvar] : kdbDuplasBasC[qvar];
				Explore2duplas5d(cp, qvar, fA.listV2i[0], fA.listV2i[1], paPasible);


				msg2 = "KDB_CreateVarSpace >> 5d >> var: " + qvar + " >> 2 duplas  disjuntas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues >= 4)
			{
				for (int x = 0; x < 4; x++)
				{
					V2i dA = dupTrues[x];
					V2i dB = new V2i();
					V2i dC = new V2i();
					V2i dD = new V2i();
					for (int y = 0; y < 4; y++)
					{
						dB = dupTrues[y];
						if (!dB.Equals(dA))
						{
							for (int z = 0; z < 4; z++)
							{
								dC = dupTrues[z];
								if (!dC.Equals(dA) && !dC.Equals(dB))
								{
									for (int w = 0; w < 4; w++)
									{
										dD = dupTrues[w];
										if (!dD.Equals(dA) && !dD.Equals(dB) && !dD.Equals(dC))
										{
											int[] sol = { dA.i, dA.f, -1, 99, 99 };
											if (TestDupEnSol(sol, dB))
											{
												sol[3] = -1;
												if (TestDupEnSol(sol, dC))
												{
													sol[4] = -1;
													if (TestDupEnSol(sol, dD))
													{
														if (TestSol(cp, sol, qvar))
														{
															AddSol(sol, a_sols);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				msg2 = "KDB_CreateVarSpace >> 5d >> var: " + qvar + " >> 4 duplas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues == 3)
			{
				V2i dA = dupTrues[0];
				V2i dB = dupTrues[1];
				V2i dC = dupTrues[2];

				Explore3duplas5d(cp, qvar, dA, dB, dC, paPasible);

				for (int x = 0; x < 3; x++)
				{
					dA = dupTrues[x];
					dB = new V2i();
					dC = new V2i();
					for (int y = 0; y < 3; y++)
					{
						dB = dupTrues[y];
						if (!dB.Equals(dA))
						{
							for (int z = 0; z < 3; z++)
							{
								dC = dupTrues[z];
								if (!dC.Equals(dA) && !dC.Equals(dB))
								{
									int[] sol = { dA.i, dA.f, -1, 99 };
									if (TestDupEnSol(sol, dB))
									{
										sol[3] = -1;
										if (TestDupEnSol(sol, dC))
										{

											for (int w = 0; w < nEtrueFalses; w++)
											{
												int[] sol1 = { sol[0], sol[1], sol[2], sol[3], paPasible[w] };

												if (TestSol(cp, sol1, qvar))
												{
													AddSol(sol1, a_sols);
												}

												sol1 = new int[] { paPasible[w], sol[0], sol[1], sol[2], sol[3] };
												if (TestSol(cp, sol1, qvar))
												{
													AddSol(sol1, a_sols);
												}

											}
										}
									}
								}
							}
						}
					}
				}

				msg2 = "KDB_CreateVarSpace >> 5d >> var: " + qvar + " >> 3 duplas con No disjuntas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues == 2)
			{
				int aniq = 3 * nEtrueFalses * nEtrueFalses;
				int ip = aniq;

				if (vpa < ip)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 5D  >> 2 dupals no disj"  + " >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;
					return msg2;
				}

				if (aniq < maxSolsToEval)
				{

					Explore2duplas5d(cp, qvar, dupTrues[0], dupTrues[1], paPasible);
					V2i dA = new V2i(); V2i dB = new V2i();
					for (int i = 0; i < 2; i++)
					{
						dA = dupTrues[i];
						dB = i == 0 ? dupTrues[1] : dupTrues[0];
						if (dA.f == dB.i)
						{
							int[] sol = { dA.i, dA.f, dB.f, -1, -1 };
							for (int x = 0; x < nEtrueFalses; x++)
							{
								for (int y = 0; y < nEtrueFalses; y++)
								{
									sol[3] = paPasible[x];
									sol[4] = paPasible[y];
									if (TestSol(cp, sol, qvar))
										AddSol(sol, a_sols);
								}
							}
							sol = new int[] { -1, dA.i, dA.f, dB.f, -1 };
							for (int x = 0; x < nEtrueFalses; x++)
							{
								for (int y = 0; y < nEtrueFalses; y++)
								{
									sol[0] = paPasible[x];
									sol[4] = paPasible[y];
									if (TestSol(cp, sol, qvar))
										AddSol(sol, a_sols);
								}
							}
							sol = new int[] { -1, -1, dA.i, dA.f, dB.f };
							for (int x = 0; x < nEtrueFalses; x++)
							{
								for (int y = 0; y < nEtrueFalses; y++)
								{
									sol[0] = paPasible[x];
									sol[1] = paPasible[y];
									if (TestSol(cp, sol, qvar))
										AddSol(sol, a_sols);
								}
							}
						}
					}

					msg2 = "KDB_CreateVarSpace >> 5d >> var: " + qvar + " >> 2 duplas no  disjuntas  >> solucs: " + a_sols.listSoluciones.Count;
				}
				else
				{
					msg2 = "KDB_CreateVarSpace >> 5d >> var: " + qvar + "  2 duplas  no disjuntas >> tot variantes: " + aniq + "  >>  (no se calcula)";
				}

			}
			else if (nDpTrues == 1)
			{
				int aniq = 4 * nEtrueFalses * nEtrueFalses * nEtrueFalses;
				int ip = aniq;

				if (vpa < ip)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 5D  >> 1 dupla >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;

					return msg2;

				}
				if (aniq < maxSolsToEval)
				{

					V2i dA = dupTrues[0];

					int[] sol = { dA.i, dA.f, -1, -1, -1 };
					for (int x = 0; x < nEtrueFalses; x++)
					{
						for (int y = 0; y < nEtrueFalses; y++)
						{
							for (int z = 0; z < nEtrueFalses; z++)
							{
								sol[2] = paPasible[x];
								sol[3] = paPasible[y];
								sol[4] = paPasible[z];
								if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
							}
						}
					}

					sol = new int[] { -1, dA.i, dA.f, -1, -1 };
					for (int x = 0; x < nEtrueFalses; x++)
					{
						for (int y = 0; y < nEtrueFalses; y++)
						{
							for (int z = 0; z < nEtrueFalses; z++)
							{
								sol[0] = paPasible[x];
								sol[3] = paPasible[y];
								sol[4] = paPasible[z];
								if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
							}
						}
					}

					sol = new int[] { -1, -1, dA.i, dA.f, -1 };
					for (int x = 0; x < nEtrueFalses; x++)
					{
						for (int y = 0; y < nEtrueFalses; y++)
						{
							for (int z = 0; z < nEtrueFalses; z++)
							{
								sol[0] = paPasible[x];
								sol[1] = paPasible[y];
								sol[4] = paPasible[z];
								if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
							}
						}
					}

					sol = new int[] { -1, -1, -1, dA.i, dA.f };
					for (int x = 0; x < nEtrueFalses; x++)
					{
						for (int y = 0; y < nEtrueFalses; y++)
						{
							for (int z = 0; z < nEtrueFalses; z++)
							{
								sol[0] = paPasible[x];
								sol[1] = paPasible[y];
								sol[2] = paPasible[z];
								if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
							}
						}
					}

					msg2 = "KDB_CreateVarSpace >> 5d >> var: " + qvar + " >> 1 dupla  >> solucs: " + a_sols.listSoluciones.Count;
				}
				else
				{
					msg2 = "KDB_CreateVarSpace >> 5d >> var: " + qvar + "  1 dupla   >> tot variantes: " + aniq + "  >>  (no se calcula)";
				}
			}
			else
			{
				int aniq = Mathf.FloorToInt(Mathf.Pow(nEtrueFalses, nVrest));
				int aniqM = aniq;

				if (vpa < aniqM)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 5D  >> vp" + " >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;
					return msg2;

				}

				if (aniq < maxSolsToEval)
				{
					int[] ix = new int[5];
					int[] fx = new int[5];
					for (int k = 0; k < 5; k++)
					{
						int x = cp == 1 ? kAnsw[qvar].arrayV2i[k].i : kAnsw[qvar].arrayV2i[k].f;
						int y = IxEnArr(x, paPasible);
						ix[k] = (y == -1 ? 0 : y);
						fx[k] = (y == -1 ? nEtrueFalses : (y + 1));
					}

					for (int x = ix[0]; x < fx[0]; x++)
					{
						for (int y = ix[1]; y < fx[1]; y++)
						{
							for (int z = ix[2]; z < fx[2]; z++)
							{
								for (int w = ix[3]; w < fx[3]; w++)
								{
									for (int a = ix[4]; a < fx[4]; a++)
									{
										int[] sol = { paPasible[x], paPasible[y], paPasible[z], paPasible[w], paPasible[a] };
										if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
									}
								}
							}
						}
					}

					msg2 = "KDB_CreateVarSpace >> 5d >> var: " + qvar + " >> tot variantes: " + aniq + "  >> solucs: " + a_sols.listSoluciones.Count;
				}
				else
				{
					msg2 = "KDB_CreateVarSpace >> 5d >> var: " + qvar + " >> tot variantes: " + aniq + "  >>  (no se calcula)";
				}
			}
		}
		else if (xy == 6)
		{
			int nd = nDpTrues > 1 ? DuplasDisjuntas(dupTrues, qvar, cp) : nDpTrues;
			ArrayListV2i f = cp == 1 ? kdbDuplasBasP[qvar] : kdbDuplasBasC[qvar];
			if (nd == 3)
			{

				Explore3duplasDisjuntas6d(cp, qvar, new V2i[] { f.listV2i[0], f.listV2i[1], f.listV2i[2] });
				msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + " >> 3 duplas disjuntas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nd == 2)
			{
				Explore2duplasDisjuntas6d(cp, qvar, f.listV2i[0], f.listV2i[1], paPasible);
				msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + " >> 2 duplas disjuntas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues >= 5)
			{
				for (int x = 0; x < 5; x++)
				{
					V2i dA = dupTrues[x];
					V2i dB = new V2i();
					V2i dC = new V2i();
					V2i dD = new V2i();
					V2i dE = new V2i();
					for (int y = 0; y < 5; y++)
					{
						dB = dupTrues[y];
						if (!dB.Equals(dA))
						{
							for (int z = 0; z < 5; z++)
							{
								dC = dupTrues[z];
								if (!dC.Equals(dA) && !dC.Equals(dB))
								{
									for (int w = 0; w < 5; w++)
									{
										dD = dupTrues[w];
										if (!dD.Equals(dA) && !dD.Equals(dB) && !dD.Equals(dC))
										{
											for (int v = 0; v < 5; v++)
											{
												dE = dupTrues[v];
												if (!dE.Equals(dA) && !dE.Equals(dB) && !dE.Equals(dC) && !dE.Equals(dD))
												{
													int[] sol = { dA.i, dA.f, -1, 99, 99, 99 };
													if (TestDupEnSol(sol, dB))
													{
														sol[3] = -1;
														if (TestDupEnSol(sol, dC))
														{
															sol[4] = -1;
															if (TestDupEnSol(sol, dD))
															{
																sol[5] = -1;
																if (TestDupEnSol(sol, dE))
																{
																	if (TestSol(cp, sol, qvar))
																	{
																		AddSol(sol, a_sols);
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + " >> 5 duplas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues == 4)
			{
				V2i dA = dupTrues[0];
				V2i dB = dupTrues[1];
				V2i dC = dupTrues[2];
				V2i dD = dupTrues[3];

				for (int x = 0; x < 4; x++)
				{
					dA = dupTrues[x];
					dB = new V2i();
					dC = new V2i();
					dD = new V2i();
					for (int y = 0; y < 4; y++)
					{
						dB = dupTrues[y];
						if (!dB.Equals(dA))
						{
							for (int z = 0; z < 4; z++)
							{
								dC = dupTrues[z];
								if (!dC.Equals(dA) && !dC.Equals(dB))
								{
									for (int w = 0; w < 4; w++)
									{
										dD = dupTrues[w];
										if (!dD.Equals(dA) && !dD.Equals(dB) && !dD.Equals(dC))
										{
											int[] sol = { dA.i, dA.f, -1, 99, 99 };
											if (TestDupEnSol(sol, dB))
											{
												sol[3] = -1;
												if (TestDupEnSol(sol, dC))
												{
													sol[4] = -1;
													if (TestDupEnSol(sol, dD))
													{
														for (int z1 = 0; z1 < nEtrueFalses; z1++)
														{
															int[] sol1 = { sol[0], sol[1], sol[2], sol[3], sol[4], paPasible[z1] };
															if (TestSol(cp, sol1, qvar)) { AddSol(sol1, a_sols); }
															sol1 = new int[] { paPasible[z1], sol[0], sol[1], sol[2], sol[3], sol[4] };
															if (TestSol(cp, sol1, qvar)) { AddSol(sol1, a_sols); }
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				for (int x = 0; x < 4; x++)
				{
					dA = dupTrues[x];
					dB = new V2i();
					dC = new V2i();
					int uD = -1;
					V2i dDD = new V2i();
					for (int y = 0; y < 4; y++)
					{
						dB = dupTrues[y];
						if (!dB.Equals(dA))
						{
							for (int z = 0; z < 4; z++)
							{
								dC = dupTrues[z];
								if (!dC.Equals(dA) && !dC.Equals(dB))
								{
									int[] sol = { dA.i, dA.f, -1, 99 };
									if (TestDupEnSol(sol, dB))
									{
										sol[3] = -1;
										if (TestDupEnSol(sol, dC))
										{
											for (int w = 0; w < 4; w++)
											{
												if (w != x && w != y && w != z)
												{
													uD = w;
													break;
												}
											}
											if (uD != -1)
											{
												dDD = dupTrues[uD];
												int[] sol1 = { sol[0], sol[1], sol[2], sol[3], dDD.i, dDD.f };
												if (TestSol(cp, sol1, qvar))
												{
													AddSol(sol1, a_sols);
												}

												sol1 = new int[] { dDD.i, dDD.f, sol[0], sol[1], sol[2], sol[3] };
												if (TestSol(cp, sol1, qvar))
												{
													AddSol(sol1, a_sols);
												}
											}
										}
									}
								}
							}
						}
					}
				}

				for (int a = 0; a < 4; a++)
				{
					dA = dupTrues[a];
					dB = new V2i();
					dC = new V2i();
					dD = new V2i();
					for (int b = 0; b < 4; b++)
					{
						dB = dupTrues[b];
						if (!dB.Equals(dA))
						{
							if (dA.f == dB.i)
							{
								for (int c = 0; c < 4; c++)
								{
									if (c != a && c != b)
									{
										dC = dupTrues[c];
										for (int d = 0; d < 4; d++)
										{
											if (d != a && d != b && d != c)
											{
												dD = dupTrues[d];
												if (dC.f == dD.i)
												{
													int[] sol = { dA.i, dA.f, dB.f, dC.i, dC.f, dD.f };
													if (TestSol(cp, sol, qvar))
													{
														AddSol(sol, a_sols);
													}

													sol = new int[] { dC.i, dC.f, dD.f, dA.i, dA.f, dB.f };
													if (TestSol(cp, sol, qvar))
													{
														AddSol(sol, a_sols);
													}
												}
												if (dD.f == dC.i)
												{
													int[] sol = { dA.i, dA.f, dB.f, dD.i, dD.f, dC.f };
													if (TestSol(cp, sol, qvar))
													{
														AddSol(sol, a_sols);
													}

													sol = new int[] { dD.i, dD.f, dC.f, dA.i, dA.f, dB.f };
													if (TestSol(cp, sol, qvar))
													{
														AddSol(sol, a_sols);
													}
												}
											}
										}
									}
								}
							}
							if (dB.f == dA.i)
							{
								for (int c = 0; c < 4; c++)
								{
									if (c != a && c != b)
									{
										dC = dupTrues[c];
										for (int d = 0; d < 4; d++)
										{
											if (d != a && d != b && d != c)
											{
												dD = dupTrues[d];
												if (dC.f == dD.i)
												{
													int[] sol = { dB.i, dB.f, dA.f, dC.i, dC.f, dD.f };
													if (TestSol(cp, sol, qvar))
													{
														AddSol(sol, a_sols);
													}

													sol = new int[] { dC.i, dC.f, dD.f, dB.i, dB.f, dA.f };
													if (TestSol(cp, sol, qvar))
													{
														AddSol(sol, a_sols);
													}
												}
												if (dD.f == dC.i)
												{
													int[] sol = { dB.i, dB.f, dA.f, dD.i, dD.f, dC.f };
													if (TestSol(cp, sol, qvar))
													{
														AddSol(sol, a_sols);
													}

													sol = new int[] { dD.i, dD.f, dC.f, dB.i, dB.f, dA.f };
													if (TestSol(cp, sol, qvar))
													{
														AddSol(sol, a_sols);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + " >> 4 duplas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues == 3)
			{
				V2i dA = dupTrues[0];
				V2i dB = dupTrues[1];
				V2i dC = dupTrues[2];

				Explore3duplasDisjuntas6d(cp, qvar, new V2i[] { dA, dB, dC });
				Explore3duplas6d(cp, qvar, dA, dB, dC, paPasible);
				for (int x = 0; x < 3; x++)
				{
					dA = dupTrues[x];
					dB = new V2i();
					dC = new V2i();
					for (int y = 0; y < 3; y++)
					{
						dB = dupTrues[y];
						if (!dB.Equals(dA))
						{
							for (int z = 0; z < 3; z++)
							{
								dC = dupTrues[z];
								if (!dC.Equals(dA) && !dC.Equals(dB))
								{
									int[] sol = { dA.i, dA.f, -1, 99 };
									if (TestDupEnSol(sol, dB))
									{
										sol[3] = -1;
										if (TestDupEnSol(sol, dC))
										{
											for (int w = 0; w < nEtrueFalses; w++)
											{
												for (int w1 = 0; w1 < nEtrueFalses; w1++)
												{
													int[] sol1 = { sol[0], sol[1], sol[2], sol[3], paPasible[w], paPasible[w1] };
													if (TestSol(cp, sol1, qvar)) { AddSol(sol1, a_sols); }
													sol1 = new int[] { paPasible[w], sol[0], sol[1], sol[2], sol[3], paPasible[w1] };
													if (TestSol(cp, sol1, qvar)) { AddSol(sol1, a_sols); }
													sol1 = new int[] { paPasible[w], paPasible[w1], sol[0], sol[1], sol[2], sol[3] };
													if (TestSol(cp, sol1, qvar)) { AddSol(sol1, a_sols); }
												}
											}
										}
									}
								}
							}
						}
					}
				}

				msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + " >> 3 duplas No disjuntas  >> solucs: " + a_sols.listSoluciones.Count;
			}
			else if (nDpTrues == 2)
			{
				int aniq = 3 * nEtrueFalses * nEtrueFalses * nEtrueFalses;
				int ip = aniq;

				if (vpa < ip)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 6D  >> 2 duplas no disj"  + " >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;
					return msg2;
				}

				if (aniq <= maxSolsToEval)
				{
					Explore2duplas6d(cp, qvar, dupTrues[0], dupTrues[1], paPasible);
					V2i dA = new V2i(); V2i dB = new V2i();
					for (int i = 0; i < 2; i++)
					{
						dA = dupTrues[i];
						dB = i == 0 ? dupTrues[1] : dupTrues[0];
						if (dA.f == dB.i)
						{
							int[] sol = { dA.i, dA.f, dB.f, -1, -1, -1 };
							for (int x = 0; x < nEtrueFalses; x++)
							{
								for (int y = 0; y < nEtrueFalses; y++)
								{
									for (int z = 0; z < nEtrueFalses; z++)
									{
										sol[3] = paPasible[x];
										sol[4] = paPasible[y];
										sol[5] = paPasible[z];
										if (TestSol(cp, sol, qvar))
											AddSol(sol, a_sols);
									}
								}
							}
							sol = new int[] { -1, dA.i, dA.f, dB.f, -1, -1 };
							for (int x = 0; x < nEtrueFalses; x++)
							{
								for (int y = 0; y < nEtrueFalses; y++)
								{
									for (int z = 0; z < nEtrueFalses; z++)
									{
										sol[0] = paPasible[x];
										sol[4] = paPasible[y];
										sol[5] = paPasible[z];
										if (TestSol(cp, sol, qvar))
											AddSol(sol, a_sols);
									}
								}
							}
							sol = new int[] { -1, -1, dA.i, dA.f, dB.f, -1 };
							for (int x = 0; x < nEtrueFalses; x++)
							{
								for (int y = 0; y < nEtrueFalses; y++)
								{
									for (int z = 0; z < nEtrueFalses; z++)
									{
										sol[0] = paPasible[x];
										sol[1] = paPasible[y];
										sol[5] = paPasible[z];
										if (TestSol(cp, sol, qvar))
											AddSol(sol, a_sols);
									}
								}
							}
							sol = new int[] { -1, -1, -1, dA.i, dA.f, dB.f };
							for (int x = 0; x < nEtrueFalses; x++)
							{
								for (int y = 0; y < nEtrueFalses; y++)
								{
									for (int z = 0; z < nEtrueFalses; z++)
									{
										sol[0] = paPasible[x];
										sol[1] = paPasible[y];
										sol[2] = paPasible[z];
										if (TestSol(cp, sol, qvar))
											AddSol(sol, a_sols);
									}
								}
							}
						}
					}
					msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + " >> 2 duplas (no disjuntas)  >> solucs: " + a_sols.listSoluciones.Count;
				}
				else
				{
					msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + "  2 duplas (no disjuntas)   >> tot variantes: " + aniq + "  >>  (no se calcula)";
				}

			}
			else if (nDpTrues == 1)
			{
				int aniq = 5 * Mathf.FloorToInt(Mathf.Pow(nEtrueFalses, 4));
				int ip = aniq;

				if (vpa < ip)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 6D  >> 1 dupla >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;

					return msg2;

				}
				if (nEtrueFalses > 6)
				{
					msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + "  1 dupla  >> elementos posibles > 6   >>  (no se calcula)";
				}
				else
				{
					ExxploreVariac1Dupla6d(cp, qvar, dupTrues[0], paPasible);

					msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + " >> 1 dupla  >> solucs: " + a_sols.listSoluciones.Count;
				}
			}
			else
			{
				int aniq = Mathf.FloorToInt(Mathf.Pow(nEtrueFalses, nVrest));
				int aniqM = aniq;

				if (vpa < aniqM)
				{
					SolverByKanswer(qvar, cp, paPasible, kAnswer);

					msg2 = "KDB_CreateVarSpace >> " + " var: " + qvar + " 6D  >> vp" + " >> by kawnswer  >> solucs: " + a_sols.listSoluciones.Count;
					return msg2;
				}


				if (aniq < maxSolsToEval)
				{
					int[] ix = new int[6];
					int[] fx = new int[6];
					for (int k = 0; k < 6; k++)
					{
						int x = cp == 1 ? kAnsw[qvar].arrayV2i[k].i : kAnsw[qvar].arrayV2i[k].f;
						int y = IxEnArr(x, paPasible);
						ix[k] = (y == -1 ? 0 : y);
						fx[k] = (y == -1 ? nEtrueFalses : (y + 1));
					}

					for (int x = ix[0]; x < fx[0]; x++)
					{
						for (int y = ix[1]; y < fx[1]; y++)
						{
							for (int z = ix[2]; z < fx[2]; z++)
							{
								for (int w = ix[3]; w < fx[3]; w++)
								{
									for (int a = ix[4]; a < fx[4]; a++)
									{
										for (int b = ix[5]; b < fx[5]; b++)
										{
											int[] sol = { paPasible[x], paPasible[y], paPasible[z], paPasible[w], paPasible[a], paPasible[b] };
											if (TestSol(cp, sol, qvar)) AddSol(sol, a_sols);
										}
									}
								}
							}
						}
					}

					msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + "  >>  " + nDpTrues + " duplas  >> tot variantes: " + aniq + "  >> solucs: " + a_sols.listSoluciones.Count;
				}
				else
				{
					msg2 = "KDB_CreateVarSpace >> 6d >> var: " + qvar + "  >>  " + nDpTrues + " duplas  >> tot variantes: " + aniq + "  >>  (no se calcula)";
				}
			}
		}

		ArrayListV2i dupDisj = cp == 1 ? kdbDuplasBasP[qvar] : kdbDuplasBasC[qvar];
		if (dupDisj != null && dupDisj.listV2i != null)
		{
			msg1 += " | dup disj:  " + dupDisj.listV2i.Count;
		}
		else
		{
			msg1 += " | dup disj: 0 ";
		}

		return msg0 + "   " + msg1 + "   " + msg2;
	}

	#endregion
}
