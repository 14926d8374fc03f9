using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Firebase;
using Firebase.Invites;
using Firebase.Analytics;

using UnityEngine.Advertisements;

public partial class PanelAnswerCtrlr : Ireciver {

	//
	// props
	//

	public void DropProp (int answer) {
		int numSymbs = (pgGame2ctrlr.lsSymbs == null) ? 0 : pgGame2ctrlr.lsSymbs.Count;
		if ((ixlsSymbDrag >= 0) && (ixlsSymbDrag < numSymbs)) {

			AnotatSymb anota = pgGame2ctrlr.lsSymbs[ixlsSymbDrag];
			if (!DropPropAllowed(answer)) {

				player.PlayAudioHud (player.queNo);
				StartCoroutine(DoReRotImage (imagenes[answer].transform.GetChild(0).GetComponent<Image>(), simbolRotTimeAnimac, simbolRotAnimLeft, simbolRotAnimRight));

				return;
			}

			int ultCon = 0;
			for (int ii=0; ii < anota.isims.Length; ii++) {
				InfSim sim = anota.isims[ii];
				if ((sim.idValorPpal >= 0) || (sim.idValorSec >= 0)) {
					ultCon = ii;
				}
			}	 


			if (anota.ixProp == 0) {
				

				StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal,
                        anota.isims[0].idValorSec, answer, true, true));



			} else if (anota.ixProp == 1) {
				StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal,
                        anota.isims[0].idValorSec, answer, false, false));
				StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal, 
                        anota.isims[1].idValorSec, answer+1, true, true));

			} else if (anota.ixProp == 3) {
				StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal,
                        anota.isims[0].idValorSec, answer, false, false));
				StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal,
                        anota.isims[1].idValorSec, answer+colsAnswrs, true, true));

			} else if (anota.ixProp == 4) {


				if ((anota.isims[0].idValorPpal >= 0) || (anota.isims[0].idValorSec >= 0)) {
					StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal,
                            anota.isims[0].idValorSec, answer, (ultCon==0), (ultCon==0)));
				}	

				if ((anota.isims[1].idValorPpal >= 0) || (anota.isims[1].idValorSec >= 0)) {
					StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal,
                            anota.isims[1].idValorSec, answer+1, (ultCon==1), (ultCon==1)));
				}	
				if ((anota.isims[2].idValorPpal >= 0) || (anota.isims[2].idValorSec >= 0)) {
					StartCoroutine(PropDropSelction(anota.isims[2].idVar, anota.isims[2].idValorPpal,
                            anota.isims[2].idValorSec, answer+colsAnswrs, (ultCon==2), (ultCon==2)));
				}		
				if ((anota.isims[3].idValorPpal >= 0) || (anota.isims[3].idValorSec >= 0)) {
					StartCoroutine(PropDropSelction(anota.isims[3].idVar, anota.isims[3].idValorPpal,
                            anota.isims[3].idValorSec, answer+colsAnswrs+1, (ultCon==3), (ultCon==3)));
				}															

			}

			player.PlayAudioHud (clipSymbSet);
			HistorialInsert();

		} else {
			Debug.Log("drop elemento prop no identificado  >> indice: "+ixlsSymbDrag);
		}

	}	

	public void ActivaDropProp (bool on) {
		float newalpha = (on) ? 1f : pgGame2ctrlr.dragStartAlpha;

		for (int i=0; i<4; i++) {
			Color c = pgGame2ctrlr.imDragMarcos[i].color;
			c.a = newalpha;
			pgGame2ctrlr.imDragMarcos[i].color = c;

			c = pgGame2ctrlr.imDragSymbs[i].color;
			c.a = newalpha;
			pgGame2ctrlr.imDragSymbs[i].color = c;
		}

	}

	public void PseudoDropProp (int ixlsSym, int answer) {
		int numSymbs = (pgGame2ctrlr.lsSymbs == null) ? 0 : pgGame2ctrlr.lsSymbs.Count;
		if ((ixlsSym >= 0) && (ixlsSym < numSymbs)) {

			AnotatSymb anota = pgGame2ctrlr.lsSymbs[ixlsSym];

			Debug.Log("pseudo drop   >>  answer prop: "+answer+"   indice ls: "+ixlsSym+"   tipo prop: "+anota.ixProp);

			// ultimo simbolo con indice valido
			// si ya no se encuentra la condición sigue la atrapa en si mismo 
			int ultCon = 0;
			for (int ii=0; ii < anota.isims.Length; ii++) {
				InfSim sim = anota.isims[ii];
				if ((sim.idValorPpal >= 0) || (sim.idValorSec >= 0)) {
					ultCon = ii;
				}
			}	 


			if (anota.ixProp == 0) {
				StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal, 
                        anota.isims[0].idValorSec, answer, true, true));

			} else if (anota.ixProp == 1) {
				StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal,
                        anota.isims[0].idValorSec, answer, false, false));
				StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal,
                        anota.isims[1].idValorSec, answer+1, true, true));

			} else if (anota.ixProp == 3) {
				StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal,
                        anota.isims[0].idValorSec, answer, false, false));
				StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal,
                        anota.isims[1].idValorSec, answer+colsAnswrs, true, true));

			} else if (anota.ixProp == 4) {


				if ((anota.isims[0].idValorPpal >= 0) || (anota.isims[0].idValorSec >= 0)) {
					StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal,
                            anota.isims[0].idValorSec, answer, (ultCon==0), (ultCon==0)));
				}	

				if ((anota.isims[1].idValorPpal >= 0) || (anota.isims[1].idValorSec >= 0)) {
					StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal,
                            anota.isims[1].idValorSec, answer+1, (ultCon==1), (ultCon==1)));
				}	
				if ((anota.isims[2].idValorPpal >= 0) || (anota.isims[2].idValorSec >= 0)) {
					StartCoroutine(PropDropSelction(anota.isims[2].idVar, anota.isims[2].idValorPpal,
                            anota.isims[2].idValorSec, answer+colsAnswrs, (ultCon==2), (ultCon==2)));
				}		
				if ((anota.isims[3].idValorPpal >= 0) || (anota.isims[3].idValorSec >= 0)) {
					StartCoroutine(PropDropSelction(anota.isims[3].idVar, anota.isims[3].idValorPpal,
                            anota.isims[3].idValorSec, answer+colsAnswrs+1, (ultCon==3), (ultCon==3)));
				}															

			}

			player.PlayAudioHud (clipSymbSet);
		
		} else {
			Debug.Log("pseud drop elemento prop no identificado  >> indice: "+ixlsSym);
		}

	}	

	public IEnumerator DoPseudoDropProp (int ixlsSym, int answer, bool eco = true) {
		int numSymbs = (pgGame2ctrlr.lsSymbs == null) ? 0 : pgGame2ctrlr.lsSymbs.Count;
		if ((ixlsSym >= 0) && (ixlsSym < numSymbs)) {

			AnotatSymb anota = pgGame2ctrlr.lsSymbs[ixlsSym];

			if (eco) {
				Debug.Log("pseudo drop   >>  answer prop: "+answer+"   indice ls: "+ixlsSym+"   tipo prop: "+anota.ixProp);
			}
			// ultimo simbolo con indice valido
			// si ya no se encuentra la condición sigue la atrapa en si mismo 
			int ultCon = 0;
			for (int ii=0; ii < anota.isims.Length; ii++) {
				InfSim sim = anota.isims[ii];
				if ((sim.idValorPpal >= 0) || (sim.idValorSec >= 0)) {
					ultCon = ii;
				}
			}	 


			if (anota.ixProp == 0) {
				yield return StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal, anota.isims[0].idValorSec,
													answer, true, true));

			} else if (anota.ixProp == 1) {
				StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal, anota.isims[0].idValorSec, 
                        answer, false, false));
				yield return StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal, anota.isims[1].idValorSec, 
				                                    answer+1, true, true));

			} else if (anota.ixProp == 3) {
				StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal, anota.isims[0].idValorSec, 
                        answer, false, false));
				yield return StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal, anota.isims[1].idValorSec, 
				                                    answer+colsAnswrs, true, true));

			} else if (anota.ixProp == 4) {


				if ((anota.isims[0].idValorPpal >= 0) || (anota.isims[0].idValorSec >= 0)) {
					if (ultCon == 0) {
						yield return StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal, 
                                anota.isims[0].idValorSec, answer, (ultCon==0), (ultCon==0)));
					} else {
						StartCoroutine(PropDropSelction(anota.isims[0].idVar, anota.isims[0].idValorPpal,
                                anota.isims[0].idValorSec, answer, (ultCon==0), (ultCon==0)));	
						}		
				}	

				if ((anota.isims[1].idValorPpal >= 0) || (anota.isims[1].idValorSec >= 0)) {
					if (ultCon == 1) {
						yield return StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal, 
                                anota.isims[1].idValorSec, answer+1, (ultCon==1), (ultCon==1)));		
					} else {
						StartCoroutine(PropDropSelction(anota.isims[1].idVar, anota.isims[1].idValorPpal, 
                                anota.isims[1].idValorSec, answer+1, (ultCon==1), (ultCon==1)));		
					}
				
				}	
				if ((anota.isims[2].idValorPpal >= 0) || (anota.isims[2].idValorSec >= 0)) {
					if (ultCon == 2) {
						yield return StartCoroutine(PropDropSelction(anota.isims[2].idVar, anota.isims[2].idValorPpal, 
                                anota.isims[2].idValorSec, answer+colsAnswrs, (ultCon==2), (ultCon==2)));		
					} else {
						StartCoroutine(PropDropSelction(anota.isims[2].idVar, anota.isims[2].idValorPpal, 
                                anota.isims[2].idValorSec, answer+colsAnswrs, (ultCon==2), (ultCon==2)));		
					}
					
				}		
				if ((anota.isims[3].idValorPpal >= 0) || (anota.isims[3].idValorSec >= 0)) {
					if (ultCon == 3) {
						yield return StartCoroutine(PropDropSelction(anota.isims[3].idVar, anota.isims[3].idValorPpal,
                                anota.isims[3].idValorSec, answer+colsAnswrs+1, (ultCon==3), (ultCon==3)));		
					} else {
						StartCoroutine(PropDropSelction(anota.isims[3].idVar, anota.isims[3].idValorPpal,
                                anota.isims[3].idValorSec, answer+colsAnswrs+1, (ultCon==3), (ultCon==3)));		
					}
				}															

			}
			
			HistorialInsert();

			player.PlayAudioHud (clipSymbSet);
		
		} else {
			if (eco) {
				Debug.Log("pseud drop elemento prop no identificado  >> indice: "+ixlsSym);
			}
		}

	}	

	//
	// user response
	//

	public void SetUserAnswerByIndice (int ix, V2i qValor, bool anim = false) {
		int ivr = indiceToVar(ix);
		Image imgSimbolo = imagenes[ix].transform.GetChild(0).GetComponent<Image>();
		
		bool esVarSencilla = (pgCtrlr.gamedef.gamevars[ivr].tipoVar == TipoVar.sencilla);

		if (esVarSencilla) {
			int refP = pgCtrlr.gamedef.gamevars[ivr].refToRepoP;
			userAnswers[ix] = new V2i(qValor.i, qValor.f);
			if ((qValor.i < 0) || (qValor.i >= pgCtrlr.gamedef.gamevars[ivr].numElements)) {
				imgSimbolo.sprite   = spriteQuestion;
			} else {
				imgSimbolo.sprite   = repoSprites.gameSprites[refP].arraySprites[qValor.i];
			}
			
			imgSimbolo.color    = Color.white;
		} else {
			int refF = pgCtrlr.gamedef.gamevars[ivr].refToRepoF;
			int refP = pgCtrlr.gamedef.gamevars[ivr].refToRepoP;
			int ff = qValor.f;
			int reffactor = ((ff < 0) || (refF < 0))? refP : refF;

			userAnswers[ix] = new V2i(qValor.i, qValor.f);
			if ((qValor.i < 0) || (qValor.i >= pgCtrlr.gamedef.gamevars[ivr].numElements)) {
				imgSimbolo.sprite   = (qValor.f < 0) ? spriteQuestion : spriteQuestionLight;
			} else {
				imgSimbolo.sprite   = repoSprites.gameSprites[reffactor].arraySprites[qValor.i];
			}
			
				
			int refFA = pgCtrlr.gamedef.gamevars[ivr].refToColorSecundario;
			
			if ((qValor.f < 0) || (qValor.f >= pgCtrlr.gamedef.gamevars[ivr].numSecundarios)) {
				if (qValor.i < 0) {
					imgSimbolo.sprite = spriteQuestion;
				}
				imgSimbolo.color = Color.white;
			} else {
				if (qValor.i < 0) {
					imgSimbolo.sprite = spriteQuestionLight;
				}
				imgSimbolo.color = repoColors.colorsColections[refFA].arrayColors[qValor.f];			
			}

		}

		#if UNITY_WEBGL 
		if (anim) {
			StartCoroutine(DoReScaleImage (imgSimbolo, simbolTimeAnimac, maxUserAnswerSimbolZoom));
		}
		if (pgGame2ctrlr!=null) {		
			pgGame2ctrlr.ChkAnswersInMenus (true);
		}
		#else
		if (anim) {
			StartCoroutine(DoReScaleImage (imgSimbolo, simbolTimeAnimac, maxUserAnswerSimbolZoom));
		}
		if (pgGame2ctrlr!=null) {		
			pgGame2ctrlr.ChkAnswersInMenus (true);
		}
		#endif		
	}	


	public void ResetUserAnswers () {
		for (int ii=0; ii<numAnswrs; ii++) {
			ResetAnswerByInidice(ii);
		}
	}


	public void SolverResetUserAnswers (int qReset = 0, float delay = 0f) {
		StartCoroutine(SolverResetDelay (qReset, delay));
	}

	IEnumerator SolverResetDelay (int qReset = 0, float delay = 0f) {
		yield return new WaitForSeconds(delay);
		HistorialInsert();
		#if UNITY_WEBGL && !UNITY_EDITOR
		if (qReset == 0) {
			if ((answerSelect >=0) && (answerSelect < numAnswrs)) {
				SolverResetAnswerByInidice(answerSelect);
			}	
		} else if (qReset == 1) {
			if ((answerSelect >=0) && (answerSelect < numAnswrs)) {
				int upf = Mathf.FloorToInt (answerSelect/colsAnswrs);

				for (int ii=0; ii<numAnswrs; ii++) {
					if (indiceToRow(ii) == upf) {
						SolverResetAnswerByInidice(ii);
					}
				}

			}	
		} else if (qReset == 2) {
			
				for (int ii=0; ii<numAnswrs; ii++) {
						SolverResetAnswerByInidice(ii);
				}

		}
		#else 
			if (qReset == 0) {
				if ((answerSelect >=0) && (answerSelect < numAnswrs)) {
					SolverResetAnswerByInidice(answerSelect);
				}	
			} else if (qReset == 1) {
				if ((answerSelect >=0) && (answerSelect < numAnswrs)) {
					int upf = Mathf.FloorToInt (answerSelect/colsAnswrs);

					for (int ii=0; ii<numAnswrs; ii++) {
						if (indiceToRow(ii) == upf) {
							SolverResetAnswerByInidice(ii);
						}
					}

				}	
			} else if (qReset == 2) {
				
					for (int ii=0; ii<numAnswrs; ii++) {
							SolverResetAnswerByInidice(ii);
					}

			}		
		#endif
	}

	//
	// auto-resolver 
	// 

	IEnumerator PropDropSelction (int idVar, int idValPpal, int idValSec, int aSel, bool restaPuntos, bool ChekGameEnd) {

		Image imgSimbolo = imagenes[aSel].transform.GetChild(0).GetComponent<Image>();
		yield return StartCoroutine(DoScaleOutImage(imgSimbolo, simbolTimeAnimac, 0.2f));

		bool esVarSencilla = (pgCtrlr.gamedef.gamevars[idVar].tipoVar == TipoVar.sencilla);

		if (esVarSencilla) {

			int refP = pgCtrlr.gamedef.gamevars[idVar].refToRepoP;
			if (idValPpal >= pgCtrlr.gamedef.gamevars[idVar].numElements) {
				userAnswers[aSel] = new V2i(-1, -1);
				imgSimbolo.sprite   = spriteQuestion;
			} else {
				userAnswers[aSel] = new V2i(idValPpal, -1);
				imgSimbolo.sprite   = repoSprites.gameSprites[refP].arraySprites[idValPpal];
			}
			
		} else {

			if (idValPpal>= 0) {
				int refF = pgCtrlr.gamedef.gamevars[idVar].refToRepoF;
				int refP = pgCtrlr.gamedef.gamevars[idVar].refToRepoP;
				int ff = userAnswers[aSel].f;
				int reffactor =(((ff < 0) || (refF < 0))? refP : refF);

				if (idValPpal >= pgCtrlr.gamedef.gamevars[idVar].numElements) {
					userAnswers[aSel] = new V2i(-1, ff);
					imgSimbolo.sprite   = (ff < 0)? spriteQuestion : spriteQuestionLight;
				} else {
					userAnswers[aSel] = new V2i(idValPpal, ff);
					imgSimbolo.sprite   = repoSprites.gameSprites[(refF >= 0)? refF: reffactor].arraySprites[idValPpal];
				}
			}



			if (idValSec>= 0) {
				int refFA = pgCtrlr.gamedef.gamevars[idVar].refToColorSecundario;


				if (idValSec >= pgCtrlr.gamedef.gamevars[idVar].numSecundarios) {
					userAnswers[aSel] = new V2i(userAnswers[aSel].i, -1);
					if (userAnswers[aSel].i == -1) {
						imgSimbolo.sprite = spriteQuestion;
					}
					imgSimbolo.color = Color.white;
				} else {
					userAnswers[aSel] = new V2i(userAnswers[aSel].i, idValSec);
					if (userAnswers[aSel].i == -1) {
						imgSimbolo.sprite = spriteQuestionLight;
					}
					imgSimbolo.color = repoColors.colorsColections[refFA].arrayColors[idValSec];
				}

			}
			


		}

		if (restaPuntos) {
			clicksAnswers += 1;
			if (clicksAnswers > maxClicksAnswers) {
				if (!gameAnswered) {
					player.SetPuntuacionDeltaGameActual(-critGame.puntosXClickAnswer);
				}
			}
		}
		yield return StartCoroutine(DoReScaleImageNoSelect (imgSimbolo, simbolTimeAnimac, maxUserAnswerSimbolZoom));
		if (pgGame2ctrlr!=null) {		
			pgGame2ctrlr.ChkAnswersInMenus (true);
			pgGame2ctrlr.ChkProfAnswerManual();
		}

		if (ChekGameEnd) {		
			yield return ChkGameCompleted ();
		}
	}


	IEnumerator UserSelction (int ixSlv, int varSlv, int qValor, int aSel, bool waitAnim = true, bool avisaProfesor=false) {		

		bool esVarSencilla = (pgCtrlr.gamedef.gamevars[varSlv].tipoVar == TipoVar.sencilla);
		if (esVarSencilla) {

			if (qValor >= pgCtrlr.gamedef.gamevars[varSlv].numElements) {
				userAnswers[aSel] = new V2i(-1, -1);
			} else {
				userAnswers[aSel] = new V2i(qValor, -1);
			}
			
		} else {
			bool esPpal   = (pgCtrlr.gamedef.gameslvs[ixSlv].tipoSlv == TipoSlv.principal);

			if (esPpal) {
				int ff = userAnswers[aSel].f;

				if (qValor >= pgCtrlr.gamedef.gamevars[varSlv].numElements) {
					userAnswers[aSel] = new V2i(-1, ff);
				} else {
					userAnswers[aSel] = new V2i(qValor, ff);
				}
			} else {

				if (qValor >= pgCtrlr.gamedef.gamevars[varSlv].numSecundarios) {
					userAnswers[aSel] = new V2i(userAnswers[aSel].i, -1);
				} else {
					userAnswers[aSel] = new V2i(userAnswers[aSel].i, qValor);
				}
				
			}
			

		}

		Image imgSimbolo = imagenes[aSel].transform.GetChild(0).GetComponent<Image>();
		yield return StartCoroutine(DoScaleOutImage(imgSimbolo, simbolTimeAnimac, 0.2f));

		if (esVarSencilla) {
			int refP = pgCtrlr.gamedef.gamevars[varSlv].refToRepoP;
			if (qValor >= pgCtrlr.gamedef.gamevars[varSlv].numElements) {
				userAnswers[aSel] = new V2i(-1, -1);
				imgSimbolo.sprite   = spriteQuestion;
			} else {
				userAnswers[aSel] = new V2i(qValor, -1);
				imgSimbolo.sprite   = repoSprites.gameSprites[refP].arraySprites[qValor];
				clicksAnswers += 1;
				if (clicksAnswers > maxClicksAnswers) {
					if (!gameAnswered) {
						player.SetPuntuacionDeltaGameActual(-critGame.puntosXClickAnswer);
					}
				}
			}	



		} else {
			
			bool esPpal   = (pgCtrlr.gamedef.gameslvs[ixSlv].tipoSlv == TipoSlv.principal);
			if (esPpal) {
				int refF = pgCtrlr.gamedef.gamevars[varSlv].refToRepoF;
				int refP = pgCtrlr.gamedef.gamevars[varSlv].refToRepoP;
				int ff = userAnswers[aSel].f;
				int reffactor = ((ff < 0) || (refF < 0))? refP : refF;

				if (qValor >= pgCtrlr.gamedef.gamevars[varSlv].numElements) {
					userAnswers[aSel] = new V2i(-1, ff);
					imgSimbolo.sprite   = (ff < 0)? spriteQuestion : spriteQuestionLight;
				} else {
					userAnswers[aSel] = new V2i(qValor, ff);
					imgSimbolo.sprite   = repoSprites.gameSprites[(refF >= 0)? refF: reffactor].arraySprites[qValor];
					clicksAnswers += 1;
					if (clicksAnswers > maxClicksAnswers) {
						if (!gameAnswered) {
							player.SetPuntuacionDeltaGameActual(-critGame.puntosXClickAnswer);
						}
					}
				}

				

			} else {
				int refFA = pgCtrlr.gamedef.gamevars[varSlv].refToColorSecundario;


				if (qValor >= pgCtrlr.gamedef.gamevars[varSlv].numSecundarios) {
					userAnswers[aSel] = new V2i(userAnswers[aSel].i, -1);
					if (userAnswers[aSel].i == -1) {
						imgSimbolo.sprite = spriteQuestion;
					}
					imgSimbolo.color = Color.white;
				} else {
					userAnswers[aSel] = new V2i(userAnswers[aSel].i, qValor);
					if (userAnswers[aSel].i == -1) {
						imgSimbolo.sprite = spriteQuestionLight;
					}
					imgSimbolo.color = repoColors.colorsColections[refFA].arrayColors[qValor];
					clicksAnswers += 1;
					if (clicksAnswers > maxClicksAnswers) {
						if (!gameAnswered) {
							player.SetPuntuacionDeltaGameActual(-critGame.puntosXClickAnswer);
						}
					}
				}
			}

			

		}



		//chequea final
		int aciertos = 0;
		for (int ii=0; ii<numAnswrs; ii++) {
			if ((userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i) && (userAnswers[ii].f == pgCtrlr.gameAnswers[ii].f)){
				aciertos += 1;
			}
		}

		// force sync when autoresolved
		if (aciertos == numAnswrs) {
			waitAnim = true;
		}

		if (waitAnim) {
			yield return StartCoroutine(DoReScaleImageNoSelect (imgSimbolo, simbolTimeAnimac, maxUserAnswerSimbolZoom));		
		} else {
			StartCoroutine(DoReScaleImageNoSelect (imgSimbolo, simbolTimeAnimac, maxUserAnswerSimbolZoom));		
		}

		if (pgGame2ctrlr!=null) {		
			pgGame2ctrlr.ChkAnswersInMenus (true);
		}
		if (pgGame2ctrlr!=null) {	
			if (avisaProfesor) {
				pgGame2ctrlr.ChkProfAnswerManual();
			}
		}

		yield return ChkGameCompleted ();
	
	}

	IEnumerator ChkGameCompleted () {
		//chquea si esta completo		
		int aciertos = 0;
		for (int ii=0; ii<numAnswrs; ii++) {
			if ((userAnswers[ii].i == pgCtrlr.gameAnswers[ii].i) && (userAnswers[ii].f == pgCtrlr.gameAnswers[ii].f)){
				aciertos += 1;
			}
		}
		if (aciertos == numAnswrs) {
			player.PlayAudioHud(player.gameCompleted);
			Image fimg = panelFondoAnswers.transform.GetComponent<Image>();
			fimg.enabled = true;
			Color qc = fimg.color;

			float duration = timeAnimGameCompleted;
			float starttime = Time.time;
			while (true) {
				float ctime = Time.time - starttime;
				if (ctime > duration) {
					break;
				}
				float t = ctime/duration;
				qc.a =  Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * loopsAnimGameCompleted));
				fimg.color = qc;
				yield return new WaitForSeconds(0);
			}

			qc.a = 1f;
			fimg.color = qc;		


			// profesor puede corregir mucho tiempo falta de la persistencia hasta que rcibe el reporte del profe
			// por eso lo muevo aca el reporte local
			if (!gameAnswered) { 
				float ttt = Time.time;
				int time = Mathf.CeilToInt(ttt - timeStart);
				Firebase.Analytics.FirebaseAnalytics.LogEvent (
					Firebase.Analytics.FirebaseAnalytics.EventLevelEnd,
					new Firebase.Analytics.Parameter (Firebase.Analytics.FirebaseAnalytics.ParameterLevelName, infoLevel),
					new Firebase.Analytics.Parameter ("time", (long)time),
					new Firebase.Analytics.Parameter ("points", (long)player.puntuacionGameActual),
					new Firebase.Analytics.Parameter ("cmdns", (long)comodinesUsed)
				);
				if (profesor.EstaActivo()) {
					yield return profesor.WaitClose();
				}
				player.GameCompleted(true); // not aviso. gana siempre puntos
			}

		}
	}


	//
	// golden reward 
	// 

	void StartFormGetGolden () {
		StartCoroutine (DoScaleInRt(rtNoneReward, timePanelNoneRewardScale));
	}

	public void btGotoAdvPag (int qPag) {
		StartCoroutine (DoGoAdvWait (qPag));
	}

	IEnumerator DoGoAdvWait (int qPag) {
		yield return DoScaleOutRt(rtNoneReward, 0.3f);
		player.ActiveAdvPag(qPag);
	}


	public void btCancelNone () {
		StartCoroutine (WaitAndCancelNone());
	}

	IEnumerator WaitAndCancelNone () {
		yield return StartCoroutine (DoScaleOutRt(rtNoneReward, 0.3f));
		panelGameCtrlr.ExternalSelectBut (sSelectablePpal);

	}


	public void StartFormVideoVr (bool esRestart = true) {
		if (coShowVideoVr != null) {
			StopCoroutine (coShowVideoVr);
		}
		coShowVideoVr = null;
		
		UpdtVrGoldensButton();

		InicAdvRecived();

		float wappcamptoscreen = panelGameCtrlr.viewRect.rect.width + player.overscanH * 2f;

		if (wappcamptoscreen > formVideoVrMaxWidth) {
			wappcamptoscreen = formVideoVrMaxWidth;
		}

		rtFormVideoVrContnr.sizeDelta = new Vector2 (wappcamptoscreen, rtFormVideoVrContnr.sizeDelta.y);		

		if (esRestart) {
			rtPanelVrAsk.gameObject.SetActive (false);
			rtPanelVrFull.gameObject.SetActive (true);
		} else {
			rtPanelVrAsk.gameObject.SetActive (true);
			rtPanelVrFull.gameObject.SetActive (false);
		}

		coShowVideoVr = StartCoroutine (DoShowSponsor (rtSponsoredReward, txSponsoredReward, msgGradSponsor, rtPanelSponsorVr, timeMsgAnim ));

		player.PlayAudioHud (player.popupOn);

	}

	public void ShowPanelVrFull () {
		rtPanelVrAsk.gameObject.SetActive (false);
		rtPanelVrFull.gameObject.SetActive (true);		
	}

	public void CloseVideoReward () {
		if (rtPanelSponsorVr.gameObject.activeInHierarchy) {
			StartCoroutine (DoScaleOutRt(rtPanelSponsorVr, timePanelNoneRewardScale));
		} else {
			rtPanelSponsorVr.gameObject.SetActive(false);
		}

	}

	// 
	// video vr available
	//

	IEnumerator DoShowSponsor (RectTransform rt, Text tx, Gradient gr, RectTransform panel, float timeToFill) {
		timeToWaitVrReady = 300f; // 5min

		panel.gameObject.SetActive (false);
		panel.gameObject.SetActive (true);
		InicDp ();

		panel.localScale = new Vector3(0, 1f, 1f);	
		float starttime = Time.time;
		float duration = timeToFill;
		float factor = 0f;
		while (true) {
			float ctime = Time.time - starttime;
			if (ctime > duration) {
				break;
			}
			float t = ctime/duration;
			factor =  Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f));
			panel.localScale = new Vector3(factor, 1f, 1f);
			yield return new WaitForSeconds(0);
		}
		panel.localScale = new Vector3(1f, 1f, 1f);	
		IsNotReadyAdvRecived();

		bool failed = true;
		float st = Time.realtimeSinceStartup;
		float et = 0f;
		while (et < timeToWaitVrReady) {
			if (Advertisement.IsReady("rewardedVideo")) {
				failed = false;
				break;
			}
			yield return new WaitForSeconds(timeReadyPoll);
			et = Time.realtimeSinceStartup - st;
		}

		yield return new WaitForSeconds(1f);
		if (failed) {
			IsFailAdvRecived();
			player.GstUpdt_Incr ("nVecesVRnotReady", null);
		} else {
			IsReadyAdvRecived();
		}
		coShowVideoVr = null;

	}
	
	void InicAdvRecived () {
		btWatchVideoReward.enabled = false;
		txWatchVideoReward.enabled = false;
		txWatchWait.enabled = true;
		imWatchWait.gameObject.SetActive (false);
		txNoVideoReward.enabled = false;

	}


	void IsReadyAdvRecived () {
		btWatchVideoReward.enabled = true;
		txWatchWait.enabled = false;
		txNoVideoReward.enabled = false;
		txWatchVideoReward.enabled = true;
		imWatchWait.gameObject.SetActive (false);
	}

	public void setReceiver () {
		if (Conectador._instance != null) Conectador._instance.reciver = this;
	}

	public void PrepAdv () {
		if (Conectador._instance != null) Conectador._instance.SendToUWP ("isReadyAdv");
	}

	public void ShowAdv () {
		if (Conectador._instance != null) Conectador._instance.SendToUWP ("showAdv");
	}

	public override void Receive (object arg) {
		if (arg is string) {
			string a = (arg as string).Trim ();
			if (a == "requestAd video") {
				uwpRequestOn = true;
				uwpfailsCount = 0;
			} else if (a == "request failed") {
				uwpRequestOn = false;
			} else if (a == "ReadyAdv") {
				uwpAdvReady = true;
				IsReadyAdvRecived ();
			} else if (a == "NotReadyAdv") {
				uwpAdvReady = false;
				IsNotReadyAdvRecived ();
			} else if (a.StartsWith ("ResultAdv:")) {
				uwpRequestOn = false;
				string result = a.Substring ("ResultAdv:".Length);
				if (result == "Finished") {
					VideoCallback (ShowResult.Finished);
				} else if (result == "Skipped") {
					VideoCallback (ShowResult.Skipped);
				} else if (result == "Ready") {
					uwpAdvReady = true;
				} else {
					VideoCallback (ShowResult.Failed);
				}
			}
			Debug.Log ("PanelAnswerCtrlr >> Receive >> " + a);
		}
	}

	//
	// dpad en el form de video vr
	//

	void InicDp () {
		player.dpaNavApp = false;
		ixSelectableActual = -1;
		int lls = selectables != null ? selectables.Length : 0;
		if (player.modeDpad && lls > 0) {
			ixSelectableActual = (ixVideo >= 0 && ixVideo < lls) ? ixVideo : 0;
			selectables[ixSelectableActual].Select ();
		}
	}

	public void dpaVideoVrNavigation () {
		int mov = player.DpaInput ();
		if (mov == Dp.NONE) {
			return;
		}
		if (mov < 0) {
			mov = -mov;
		}
		int lls = selectables != null ? selectables.Length : 0;
		if (mov == Dp.ESC) {
			player.PlayAudioHud (player.popupOff);
			if (ixCancel >= 0 && ixCancel < lls) {
				ExecuteEvents.Execute (selectables[ixCancel].gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
			} else {
				CloseVideoReward ();
			}
			return;
		}
		if (lls == 0) {
			return;
		}
		if (ixSelectableActual < 0 || ixSelectableActual >= lls) {
			ixSelectableActual = (ixVideo >= 0 && ixVideo < lls) ? ixVideo : 0;
			if (player.modeDpad) selectables[ixSelectableActual].Select ();
			return;
		}
		int lls2 = selectMovs != null ? selectMovs.Length : 0;
		if (mov >= Dp.LF && mov <= Dp.DN) {
			player.PlayAudioHud (player.click);
			for (int n = 0; n < lls; n++) {
				int vix;
				if (ixSelectableActual < lls2) {
					SelMovTo sm = selectMovs[ixSelectableActual];
					vix = mov == Dp.LF ? sm.lf : (mov == Dp.RI ? sm.ri : (mov == Dp.UP ? sm.up : sm.dn));
					if (vix < 0 || vix >= lls) break;
				} else {
					vix = ((mov == Dp.LF || mov == Dp.UP) ? ixSelectableActual - 1 + lls : ixSelectableActual + 1) % lls;
				}
				ixSelectableActual = vix;
				Selectable sel = selectables[ixSelectableActual];
				if (sel.gameObject.activeInHierarchy && sel.enabled && sel.IsInteractable ()) {
					break;
				}
			}
			if (player.modeDpad) selectables[ixSelectableActual].Select ();
		} else if (mov == Dp.RET) {
			player.PlayAudioHud (player.click);
			GameObject goSel = selectables[ixSelectableActual].gameObject;
			if (EventSystem.current.currentSelectedGameObject == goSel) {
				ExecuteEvents.Execute (goSel, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
			} else {
				selectables[ixSelectableActual].Select ();
			}
		}
	}
	
}
