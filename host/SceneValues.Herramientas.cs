using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	// scene values of the editor tools ([ContextMenu] entries)
	public static partial class SceneValues
	{
		static partial void Herramientas(naveCtrlr nc)
		{
			// store screenshots: every language is also an App Store language; the video's takes; the store's images
			nc.langsApple = nc.langs00.Select(l => true).ToArray();
			Scene.Get<ScreensShotsMngr>().gameObject.AddComponent<Camera>();	// the screenshot tool sits on the camera it captures
			ScreenVideoMngr sv = Scene.Get<ScreenVideoMngr>();
			sv.cfgTomas = new[] { Toma("G1", 2, 3), Toma("G2", 1, 2) };
			CopyToDir cd = Scene.Get<CopyToDir>();
			cd.dirBase = Application.dataPath + "/ScreenShots";
			cd.files_ph = cd.files_t7 = cd.files_t10 = new[] { "I.png" };

			// animation authoring: the recorders' music, the logo's pictures, the start panel's next-game curve
			Scene.Get<AnimAudioRec>().audiosource.clip = Scene.Get<AnimCtrlr>().audiosource.clip = new AudioClip { name = "spectrum", length = 4f };
			Morph mo = Scene.Get<Morph>();
			mo.txtrOrigen = new Texture2D(256, 256);
			mo.txtrDestino = new Texture2D(256, 256);
			Scene.Get<MorphCtrlr>().txtrOrigen = new Texture2D(256, 256);
			RepoAnimCurves rac = Scene.Get<RepoAnimCurves>();
			rac.curvas[0].descrip = Scene.Get<PnlCtrlStart>().curvaNextGameId = "nextGame";

			// a placed element keeps its five scenes of positions
			Arr(Scene.Get<posEPW>(), "escenarios", 5);
			Arr(Scene.Get<PosEPWT>(), "escenarios", 5);
			// the panels' placed elements (what their "Fill Array Poses" finds): the start button and its label, the levels and scores,
			// the end panel's score boxes (placed by its scene), the welcome titles
			PnlCtrlStart ps = Scene.Get<PnlCtrlStart>();
			PnlGameEndCtrlr fin = Scene.Get<PnlGameEndCtrlr>();
			PnlCtrlWellcome pw = Scene.Get<PnlCtrlWellcome>();
			foreach (RectTransform rt in new[] { ps.rtbuttonNextGame, ps.rtLevelsScores, fin.gameScore_rtPnl, fin.gradeScore_rtPnl, fin.ctoScore_rtPnl })
			{
				posEPW pe = rt.gameObject.AddComponent<posEPW>();
				pe.player = nc;
				pe.rt = rt;
				Arr(pe, "escenarios", 5);
			}
			foreach (Text tx in new[] { ps.txbuttonNextGame, pw.titUp, pw.titDn })
			{
				PosEPWT pt = tx.gameObject.AddComponent<PosEPWT>();
				pt.player = nc;
				pt.rt = tx.rectTransform;
				pt.tx = tx;
				Arr(pt, "escenarios", 5);
			}

			// the tools run on the scene's own clock and on the game's first symbol list
			Scene.comps["TimmerCounter"] = Contador(typeof(TimmerCounter), "TimmerCounter.reloj", Scene.Get<TimmerCounter>().transform);
			Scene.comps["SpriteListView"] = Scene.Get<PgCtrlrGame1>().slvs[0];

			// the invite simulators' groups
			InvitesCtrlr ic = Scene.Get<InvitesCtrlr>();
			ic.fr1 = "logic friends";
			ic.fr2 = "los lógicos";
			ic.fr3 = "club 3";
		}

		static CfgSaveVideo Toma(string id, int delay, int frames)
		{
			return new CfgSaveVideo { id = id, delayFrames = delay, numFramesToSave = frames, save = true };
		}
	}
}
