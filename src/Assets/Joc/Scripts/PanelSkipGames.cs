/*
 * Settings panel for skipping games. On enable it shows the player's selected grade, circle, level
 * and game, and loads the stored skip count, points percentage and celebration flag into the
 * sliders and toggle. The change handlers copy the controls back into those public fields, so the
 * values persist between openings.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSkipGames : MonoBehaviour 
{
	public naveCtrlr 	player;
	public ButtonPanel 	butPanel;

	[Space(10)]
	public Text 		iGr;
	public Text 		iCirc;
	public Text 		iLev;
	public Text 		iGame;
	public Text 		fGr;
	public Text 		fCirc;
	public Text 		fLev;
	public Text 		fGame;

	public Slider		sldrSkipGames;
	public Text			iSkip;
	public int			numGamesToSkip   = 1;

	public Slider		sldrPuntuac;
	public Text			iPuntuac;
	public int			pctgPuntosXgame  = 90;

	public Toggle		conCelebrac;
	public bool			celebrar		 = true;
//	---------------------------------------------------------------------
	void 			OnEnable()
	{
		iGr.text	 = player.gradoSelecc.ToString();
		iCirc.text	 = player.circuloSelecc.ToString();
		iLev.text	 = player.levelSelecc.ToString();
		iGame.text	 = player.gameSelecc.ToString();

		sldrSkipGames.value = numGamesToSkip;
		iSkip.text			= sldrSkipGames.value.ToString();

		sldrPuntuac.value = pctgPuntosXgame;
		iPuntuac.text	  = sldrPuntuac.value.ToString();
	
		conCelebrac.isOn  = celebrar;

	}

	public void		doSkip() 
	{
		butPanel.Close();
	}

	/// <summary>
	/// Each shortcut passes a fixed count and 10 directly, not numGamesToSkip or pctgPuntosXgame.
	/// </summary>
	public void		Skip10G() { player.SkipGames(10, 10, false); }
	public void		Skip50G() { player.SkipGames(50, 10, false); }
	public void		Skip100G(){ player.SkipGames(100, 10, false); }

	public void		sldrSkipChg(float valor)
	{
		// This reads the slider rather than the argument, and the cast truncates, so 2.7 becomes
		// 2.
		numGamesToSkip 	 = (int) sldrSkipGames.value;
		iSkip.text		 = sldrSkipGames.value.ToString();
	
	}

	public void		sldrPuntuacChg(float valor)
	{
		pctgPuntosXgame  = (int) sldrPuntuac.value;
		iPuntuac.text	 = sldrPuntuac.value.ToString();
	}

	public void		conCelebracChg(bool valor)
	{
		celebrar = conCelebrac.isOn;		
	}
}
