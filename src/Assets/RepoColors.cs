/*
 * Publishes color collections through a static instance set on Awake, on Reset or from the menu.
 */
using UnityEngine;

public class RepoColors : MonoBehaviour{
	public static RepoColors instance;
	public ArrayColors[] colorsColections;

	void Awake(){
		instance = this;
	}

	void Reset(){
		instance = this;
	}

	[ContextMenu("Re Start")]
	void ReStart(){
		instance = this;
	}

}
