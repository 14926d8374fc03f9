/*
 * Declares shared enums, d-pad input constants, an interface for d-pad driven sources and callback
 * delegates, with no logic of its own.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public enum Glanguage
{
	/// <summary>
	/// AUTO is 0 and the rest follow in order, so RU is 1 and EN is 2.
	/// </summary>
	AUTO = 0, RU, EN, DE, FR, UK, AF, AR, EU, BE, BG, HR, ZH, CS, DA, HL, ET, FO, FI, EL, HE, HU, IS, ID, IT, JA, KO, LV,
	LT, NO, PL, PT, RO, SK, SL, ES, SV, TH, TR, VI
}

/// <summary>
/// Unity serializes enum fields as their integer value, so reordering or inserting members changes
/// what saved scenes and assets mean.
/// </summary>
[Serializable]
public enum ModoRepo
{
	test, auto, repo, tag
}

[Serializable]
public enum PreAnimTipo
{
	scale, fade
}

[Serializable]
public enum SelectType
{
	button, sldrH, sldrV, togle, scrolH, scrolV, inpText, panel
};

[Serializable]
public enum TweenType
{
	none, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, easeSin, easeCos, easeSinDoble, easeCosDoble
};


[Serializable]
public enum Transiciones
{
	none, telon, escala, fade
}

[Serializable]
public enum MainPanel
{
	learn, start, game, cfg, welcome, end, pro, info, none
}

[Serializable]
public enum PanelAnim
{
	none, fade, zoom, zoomx, zoomy, reloj, telon
}

[Serializable]
public enum TipoPista
{
	Y, Xor, Or, Impl,
	Falsas, Desactiv,
	/// <summary>
	/// The aliases share values with the first four members, e.g. unaP, And and dosPistasTrue are
	/// all 0 and No equals Or. ToString on a shared value may return any of its names.
	/// </summary>
	unaP = Y, xtodos = Xor, dosPistas = Or, compuesta = Impl, And = Y, dosPistasTrue = Y, dosPistasFalse = Or, Un = Xor, No = Or
}

public enum TipoVarColor { sprite, color, both }

[Serializable]
public enum Kbool
{
	unknown, cierto, falso
};

[Serializable]
public enum TipoDtoM
{
	sinpc, undigito, any, dosdigitos, primerdigito, segundodigito, pc
}


[Serializable]
public enum AsignVar2
{
	auto, bydigits, bytrues, none
}

[Serializable]
public enum ShowBas
{
	siempre, nunca, flying, crash, flyAndCrash
}

[Serializable]
public enum ModoPI
{
	solucion, nunca, siempre
}

public enum Spanel
{
	central,
	izq,
	dch,
	pausa
}

/// <summary>
/// Contract for panels that can be shown, closed, queried for activity and fed d-pad navigation.
/// </summary>
public interface IDpSource
{
	void Show();
	void Close();
	bool IsActive();
	void dpaNavigation();
}

/// <summary>
/// The pop-up panels compare these codes with the results of player.DpaInput(); Dp.NONE (99) means
/// no input.
/// </summary>
public static class Dp
{
	public const int ESC = 0;
	public const int LF = 1;
	public const int RI = 2;
	public const int UP = 3;
	public const int DN = 4;
	public const int RET = 5;
	public const int NONE = 99;
}

[Serializable]
public enum DpKeyEvent { ok, esc, left, right, up, down }

[Serializable]
public enum DpPanelType { panel, form, popup, viewwr, cpit }

public enum SnapDirection { Horizontal, Vertical }

public enum GameReposTag { todas, sencillas, dobles, dificil, test };

public enum Format
{
	HTML, TEXT
};

public enum ArrsLangsRef
{
	game, slides, clues, pistasDefs, pistasDeduct, pistasDeduct2, pistasOpTrues, pistasOpFalses, pinfo, professor,
	solvereye, v2
}

public enum TipoVar
{
	sencilla, doble,
	/// <summary>
	/// All three aliases equal sencilla (0), so only two distinct values exist.
	/// </summary>
	tpuStd = sencilla, unitario = sencilla, ent = sencilla
}

[Serializable]
public enum SeleccVar
{
	all, simple, doble
}

[Serializable]
public enum ModoTestVar
{
	sencilla, doble
}

[Serializable]
public enum TipoAnswers
{
	all, xRrows, xCols,
	/// <summary>
	/// xRrows (1) and xRows (3) are distinct values; xColumns equals xCols, and xColor and unaFila
	/// equal all.
	/// </summary>
	xRows, fijos,
	xColumns = xCols, xColor = all, unaFila = all
}

[Serializable]
public enum ColorAnswers
{
	none, rows, cols
}

[Serializable]
public enum PsRot
{
	parent,
	pslocal,
	variable,
}

[Serializable]
public enum SimulFailStart
{
	errorPurchasr, errorToken
}

[Serializable]
public enum SimulIapProcess
{
	startFail, purchaseFail, purcahseOk, deferred, deferredAproved, deferredCanceled,
	/// <summary>
	/// start is an alias of startFail (0).
	/// </summary>
	start = startFail
}

[Serializable]
public enum SimulDeferrEstado
{
	deferred, pendiente
}

[Serializable]
public enum ModoLog
{
	basico, export
}

[Serializable]
public enum SeleccDtoM
{
	masfacil, facil, normal
}

[Serializable]
public enum ModoTestDtoM
{
	none,
	dtom,
	varspc
}


public enum ScreenProportion
{
	prop16x9, prop4x3
}

public enum ScreenResolution
{
	res1920x1080,
	res2560x1440,
	res2208x1242,
	res2732x2048
}

public enum SaveImagFormat
{
	png, jpg, raw
}

public enum SaveVideoImagFormat
{
	png,
	jpg,
	raw,
	ppm
}

public enum VideoResolution
{
	res1920x1080, res1600x1200
}

public enum TipoSlv
{
	principal, secundario
}

/// <summary>
/// Optional parameters take their defaults when the delegate is invoked without them.
/// </summary>
public delegate void ActivarProdPanel(int ixProd, bool on, float delay = 0, System.Action OnEnd = null);

public delegate void Activar(bool on, float delay = 0, System.Action OnEnd = null);

public delegate void IntWarning(int elemento);

[Serializable]
public enum ModoPagina
{
	sencilla,
	doble,
	/// <summary>
	/// All five aliases equal sencilla, so only sencilla and doble are distinct.
	/// </summary>
	pag1Tercio = sencilla, porCinco = sencilla, MpOcupaMedscr = sencilla, CompletoPorPag = sencilla, UnoYMitadMedia = sencilla
}

[Serializable]
public enum EcoKdb
{
	db, sol, solxtest
}

[Serializable]
public enum ModoEchoTest
{
	none,
	min,
	max,
	disable
}
