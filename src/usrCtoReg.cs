/*
 * One user's progress record for a circuit: active flags, the current grade, circle, level and
 * game, points, a status code and completion counters. The short constructor starts a fresh record
 * at zero progress. Clone copies every field, and all of them are value types.
 */
using UnityEngine;
using System;

[System.Serializable]
public class usrCtoReg
{
    public int cto;
    public bool ctoActivo;
    public int grad;
    public int gradPuntos;
    public int status;
    public int gamesCompletos;
    public int levelsCompletos;
	public bool gradActivo;
	public int circ;
	public int lev;
	public int game;
	public int levPuntos;

    public usrCtoReg()
    {
        cto = 0;
        ctoActivo = false;
        grad = 0;
        gradPuntos = 0;
        status = 0;
		gradActivo = false;
		circ = 0;
		lev = 0;
		game = 0;
		levPuntos = 0;
        gamesCompletos = 0;
        levelsCompletos = 0;
    }
    /// <summary>
    /// One bool sets both ctoActivo and gradActivo, and sets status to 1 when true or 0 when false.
    /// All progress counters and points start at 0.
    /// </summary>
    public usrCtoReg(int cto, int grad, bool activo)
    {
        this.cto = cto;
        this.ctoActivo= activo;
        this.grad = grad;
        this.gradPuntos = 0;
        this.status = (activo) ? 1 : 0;
		this.gradActivo = activo;
		this.circ = 0;
		this.lev = 0;
		this.game = 0;
		this.levPuntos = 0;
        this.gamesCompletos = 0;
        this.levelsCompletos = 0;
    }
    /// <summary>
    /// Clone starts from the default constructor, then copies each field. Any field added later
    /// must be copied here as well.
    /// </summary>
    public usrCtoReg Clone()
    {
        usrCtoReg ret = new usrCtoReg();
        ret.cto = this.cto;
        ret.ctoActivo= this.ctoActivo;
		ret.grad = this.grad;
		ret.gradPuntos = this.gradPuntos;
		ret.status = this.status;
		ret.gradActivo = this.gradActivo;
		ret.circ = this.circ;
		ret.lev = this.lev;
		ret.game = this.game;
		ret.levPuntos = this.levPuntos;
		ret.gamesCompletos = this.gamesCompletos;
        ret.levelsCompletos = this.levelsCompletos;
        return ret;
    }
}
