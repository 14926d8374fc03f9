/*
 * Holds in serialized fields the sprites and colours used across the UI, and exposes them through
 * a static instance that Awake assigns. Code that reads the instance before this Awake runs gets
 * null.
 */
using UnityEngine;

public class RepoSprite : MonoBehaviour{
	public static RepoSprite instance;

	public ArrayGameVarsSprites[] gameSprites;

	[Space(10)]
	public ArraySprites[] spritesBadges;
	public ArraySprites[] spritesCircles;
	public Sprite[] spritesDobleCtoW;
	public Sprite[] spritesDobleCtoF;
	public Sprite[] spritesDobleCtoFall;
	public Sprite[] spritesIcoCtoF;
	public Sprite[] spritesIcoCtoGr;

	[Space(10)]
	public Sprite empty;
	public Sprite answerEmpty;
	public Sprite answerSoloColor;
	public Sprite spUser00;
	public Sprite spriteSinGrado;
	public Sprite spriteStar;
	public Sprite icoCtoOmision;

	[Space(10)]
	public Sprite spopTrue;
	public Sprite spopFalse;
	public Sprite spopY;
	public Sprite spopOr;
	public Sprite spopXor;
	public Sprite spopSeparador;

	[Space(10)]
	public Color colorGradoStarA;
	public Color colorGradoStarB;
	public Color colorGradoStarC;

	/// <summary>
	/// Each Awake overwrites the instance, so with several copies in a scene the last one to wake
	/// is used.
	/// </summary>
	void Awake(){
		instance = this;
	}
}
