/*
 * Implements the three Ipos overrides with logging only: the two screen-position calls log their
 * name and whether player.isVertical is set, and SetNumEscenarios logs the count it receives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class SimplePos : Ipos {
	public	naveCtrlr	player;

	public override void RecalcScreenPos(int qEscenerio) {
		Debug.Log("SimplePos  >>  RecalcScreenPos");
		// player must be assigned; if it is null, this access throws after the first log line.
		if (player.isVertical) {
			Debug.Log("SimplePos  >>  RecalcScreenPos  >> vertical");
		}
		else {
			Debug.Log("SimplePos  >>  RecalcScreenPos  >> horizontal");
		}
	}
	public override void SetScreenPos(int qEscenerio) {
		Debug.Log("SimplePos  >>  SetScreenPos");
		if (player.isVertical) {
			Debug.Log("SimplePos  >>  SetScreenPos  >> vertical");
		}
		else {
			Debug.Log("SimplePos  >>  SetScreenPos  >> horizontal");
		}
	}
	public override void SetNumEscenarios(int qEscenerios) {
		Debug.Log("SimplePos  >>  SetNumEscenarios : "+qEscenerios);
	}

}
