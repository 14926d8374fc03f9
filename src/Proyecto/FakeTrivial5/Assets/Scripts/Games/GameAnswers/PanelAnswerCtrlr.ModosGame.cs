public partial class PanelAnswerCtrlr {

	// valores de player.ModoPanelAnswers
	public enum ModosGame { game_crts = 0, answers = 1, prof = 2 }
}
