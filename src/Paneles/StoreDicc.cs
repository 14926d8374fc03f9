using UnityEngine;
using UnityEngine.UI;

// textos de la tienda en el idioma actual
public class StoreDicc : MonoBehaviour {
	public naveCtrlr player;
	public Text[] LangTexts;
	public int[] LangTextsIds;

	public void SetLang() {
		for (int i = 0; i < LangTexts.Length; i++) {
			if (LangTextsIds[i] >= 0 && LangTexts[i] != null) LangTexts[i].text = player.dicc1[LangTextsIds[i]];
		}
	}
}
