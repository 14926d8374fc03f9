/*
 * Holds inspector references to a list row's txUser, txFriends, txPuntos and imGrado elements and
 * their RectTransforms.
 */
using UnityEngine;
using UnityEngine.UI;

public class TemplateListCfgs : MonoBehaviour {

	public Text txUser; public Text txFriends; public Text txPuntos; public Image imGrado;
	public RectTransform rtUser; public RectTransform rtFriends; public RectTransform rtPuntos; public RectTransform rtGrado;
}
