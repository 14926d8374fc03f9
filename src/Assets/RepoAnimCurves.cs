/*
 * Holds animation curves and gives access to them through a static instance that Awake assigns;
 * curves are looked up by index or by their descrip text.
 */
using UnityEngine;

public class RepoAnimCurves : MonoBehaviour{
	public static RepoAnimCurves instance;
	public Curva[] curvas;

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Context-menu entry that reassigns the static instance from the editor.
	/// </summary>
	[ContextMenu("Re Start")]
	void ReStart(){
		instance = this;
	}

	// la curva del repositorio (invertida: una copia)
	public AnimationCurve GetCurva(int ix, bool reverse){
		// When not reversed, the stored curve itself is returned, so editing it changes the
		// repository.
		return reverse ? curvas[ix].CloneAnimationCurve(true) : curvas[ix].curva;
	}

	public AnimationCurve CurvaClon(int ix, bool reverse){
		return curvas[ix].CloneAnimationCurve(reverse);
	}

	public AnimationCurve CurvaClon(string id, bool reverse){
		// Linear search in which the first matching descrip wins; an unknown id is logged and
		// returns null.
		for (int i = 0; i < curvas.Length; i++){
			if (curvas[i].descrip == id) return curvas[i].CloneAnimationCurve(reverse);
		}
		Debug.Log("RepoAnimCurves >> CurvaClon >> no existe la curva: " + id);
		return null;
	}
}
