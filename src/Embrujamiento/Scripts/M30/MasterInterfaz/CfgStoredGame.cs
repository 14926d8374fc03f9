/*
 * Serializable record of a stored game, round-tripped through Unity's JsonUtility. It holds an id,
 * a GameDef, answer and initial-clue V2i arrays, Pista clues, clue count limits and a zoom factor.
 * The field-wise constructor builds new arrays of the same lengths and assigns the elements one by
 * one, so the Pista objects are shared with the caller. The string constructor parses JSON and
 * takes the parsed fields without copying.
 */
using System;

using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]

public class CfgStoredGame
{
    public string	id;

    public GameDef	game;

    public V2i[] answers;
    public V2i[] pistasinic;
    public Pista[] pistas;
    public int minPistas;
    public int maxPistas;
    public int maxPistasAdic;
    public float zoomPistas;
    public CfgStoredGame()
    {
        this.id				= string.Empty;
        this.game           = null;
        this.answers		= null;
        this.pistasinic     = null;
        this.pistas			= null;
        this.minPistas      = 0;
        this.maxPistas      = 0;
        this.maxPistasAdic  = 0;
        // Defaults leave game and all three arrays null, with zero limits and a zoom of 1.
        this.zoomPistas		= 1;
    }

    public CfgStoredGame(string id, GameDef game, V2i[] answers, V2i[] pistasinic, Pista[] pistas, int minPistas, int maxPistas, int maxPistasAdic, float zoomPistas)
    {
        this.id				= id;
        this.game			= new GameDef(game);

        // A null argument array becomes an empty array here, whereas the parameterless constructor
        // leaves all three arrays null.
        int ansLen			= answers != null ? answers.Length : 0;
        this.answers		= new V2i[ansLen];
        for(int i = 0; i < ansLen; i++) this.answers[i]      = answers[i];

        int inicsLen		= pistasinic != null ? pistasinic.Length : 0;
        this.pistasinic     = new V2i[inicsLen];
        for (int i = 0; i < inicsLen; i++) this.pistasinic[i] = pistasinic[i];

        int pistitasLen		= pistas != null ? pistas.Length : 0;
        this.pistas 		= new Pista[pistitasLen];
        for (int i = 0; i < pistitasLen; i++) this.pistas[i] = pistas[i];

        this.minPistas      = minPistas;
        this.maxPistas      = maxPistas;
        this.maxPistasAdic  = maxPistasAdic;
        this.zoomPistas     = zoomPistas;
    }

    public CfgStoredGame(string cfgJson)
    {
        CfgStoredGame other     = new CfgStoredGame();
        // If JsonUtility throws, the instance falls back to the parameterless defaults instead of
        // passing the exception on.
        try                     { other  = JsonUtility.FromJson<CfgStoredGame>(cfgJson); }
        catch (Exception)       { other  = new CfgStoredGame(); }

        // A constructor cannot replace this, so each field is copied over from the parsed
        // instance.
        this.id				= other.id;
        this.game			= other.game;
        this.answers		= other.answers;
        this.pistasinic     = other.pistasinic;
        this.pistas 		= other.pistas;
        this.minPistas      = other.minPistas;
        this.maxPistas      = other.maxPistas;
        this.maxPistasAdic  = other.maxPistasAdic;
        this.zoomPistas		= other.zoomPistas;
    }
    /// <summary>
    /// Serializes the public fields with JsonUtility; the resulting text can be passed back to the
    /// string constructor.
    /// </summary>
    public string ToJson() { return JsonUtility.ToJson(this); }
}
