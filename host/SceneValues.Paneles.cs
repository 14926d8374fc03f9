using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	// scene values of the start, the panels, the cockpit, pause, d-pad, server messages and the skip-games panel
	public static partial class SceneValues
	{
		static partial void Paneles(naveCtrlr nc)
		{
			cpitCtrlr cpc = Scene.Get<cpitCtrlr>();
			cpc.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);	// the canvas: a landscape screen

			// cockpit panel buttons (also the cockpit's d-pad selectables) and the side menu's buttons open their panel
			ButtonPanel menu = nc.icoAppButPanel;
			menu.isMenuApp = true;
			menu.winPanel.SetActive(false);
			menu.panelImage = menu.winPanel.AddComponent<Image>();
			nc.selectablesMenu = new Selectable[cpc.panels.Length + 1];
			for (int i = 0; i < cpc.panels.Length; i++)
			{
				int p = i;
				cpc.cpitButPanels[i].onClick.AddListener(() => nc.UpadteActivePanels(p));
				Button b = Scene.NewComponent<Button>("ButtonPanel.winPanel.button" + i, menu.winPanel.transform);
				b.onClick.AddListener(() => { menu.ShowPanel(false); nc.UpadteActivePanels(p); });
				nc.selectablesMenu[i] = b;
			}
			Button salir = Scene.NewComponent<Button>("ButtonPanel.winPanel.exit", menu.winPanel.transform);
			salir.onClick.AddListener(() => { menu.ShowPanel(false); nc.Pause(); });
			nc.selectablesMenu[cpc.panels.Length] = salir;
			nc.selectablesMenuType = Enumerable.Repeat("but", nc.selectablesMenu.Length).ToArray();
			nc.selectablesCpit = cpc.cpitButPanels;
			nc.selectablesCpitType = Enumerable.Repeat("but", cpc.cpitButPanels.Length).ToArray();

			// the start panel's d-pad selectables: the start button (creates and opens the selected game) and the score
			PnlCtrlStart ps = Scene.Get<PnlCtrlStart>();
			Button jugar = ps.rtbuttonNextGame.gameObject.AddComponent<Button>();
			jugar.onClick.AddListener(() => nc.GoGamePanel(true));
			Button puntos = Scene.NewComponent<Button>("PnlCtrlStart.butScore", ps.transform);
			puntos.onClick.AddListener(ps.BtScorePanelInfo);
			ps.selectables = new Selectable[] { jugar, puntos };
			ps.seelctTypes = new[] { "but", "but" };
			ps.selectPags = new[] { new V2i(0, 0), new V2i(0, 0) };
			ps.vSelectIx = ps.hSelectIx = ps.vSelectIxR = ps.hSelectIxR = new[] { 0 };

			// the welcome panel: its blinking text (its update, d-pad included, runs with something to animate);
			// its d-pad selectables: the language list and the button on to the start panel
			PnlCtrlWellcome pw = Scene.Get<PnlCtrlWellcome>();
			Arr(pw, "txtsToAnim", 1);
			Button seguir = Scene.NewComponent<Button>("PnlCtrlWellcome.butStart", pw.transform);
			seguir.onClick.AddListener(() => nc.UpadteActivePanels((int)MainPanel.start));
			pw.selectables = new Selectable[] { nc.dListLangsWelcome, seguir };
			pw.selectablesType = new[] { "drop", "but" };
			// the language list opens from its template, hidden: a scroll view (viewport > content > the item toggle)
			Dropdown dl = nc.dListLangsWelcome;
			ScrollRect plantilla = Scene.NewComponent<ScrollRect>("naveCtrlr.dListLangsWelcome.template", dl.transform);
			plantilla.viewport = Scene.NewObject("naveCtrlr.dListLangsWelcome.viewport", plantilla.transform).GetComponent<RectTransform>();
			plantilla.content = Scene.NewObject("naveCtrlr.dListLangsWelcome.content", plantilla.viewport).GetComponent<RectTransform>();
			Scene.NewComponent<Toggle>("naveCtrlr.dListLangsWelcome.item", plantilla.content);
			dl.template = plantilla.GetComponent<RectTransform>();
			dl.template.gameObject.SetActive(false);

			// page dots: sets of 2 to 5 inside the cockpit's pages indicator
			Image[][] pags = Enumerable.Range(2, 4).Select(n => Enumerable.Range(0, n)
				.Select(i => Scene.NewComponent<Image>("cpitCtrlr.pags" + n + "." + i, nc.rtPanelIcosPags)).ToArray()).ToArray();
			cpc.pags2 = pags[0]; cpc.pags3 = pags[1]; cpc.pags4 = pags[2]; cpc.pags5 = pags[3];

			// the pro panel: viewport > content > 4 pages, its own scroll panel (set by its editor tool Inic)
			PnlCtrlrPro pro = Scene.Get<PnlCtrlrPro>();
			Transform vista = Scene.NewObject("PnlCtrlrPro.viewport", pro.transform).transform;
			vista.SetSiblingIndex(0);
			Transform content = Scene.NewObject("PnlCtrlrPro.content", vista).transform;
			for (int i = 0; i < 4; i++)
				Scene.NewObject("PnlCtrlrPro.pag" + i, content);
			Scene.FillFields(pro.gameObject.AddComponent<ScrollPanel>(), "PnlCtrlrPro.scrollCtrlr", pro.transform, 0);
			pro.Inic();

			// the pause window lives in its own canvas, closed; the simple PauseManager is not active in this scene
			panelPause pause = cpc.panelESC;
			GameObject canvasPause = Scene.NewObject("panelPause.canvas", Scene.root.transform);
			pause.transform.SetParent(canvasPause.transform, false);
			pause.gameObject.SetActive(false);
			canvasPause.SetActive(false);
			// its buttons (also its d-pad selectables): resume, audio, menu, quit
			Button[] bsPause = new[] { "ButtonResume", "ButtonAudioOnOff", "ButtonMenu", "ButtonQuit" }.Select(n => Scene.NewComponent<Button>(n, pause.winRect)).ToArray();
			bsPause[0].onClick.AddListener(pause.DesPause);
			bsPause[1].onClick.AddListener(pause.SwitchAudioOnOff);
			bsPause[2].onClick.AddListener(pause.Reload);
			bsPause[3].onClick.AddListener(pause.Quit);
			nc.selectablesExit = bsPause;
			nc.selectablesExitType = Enumerable.Repeat("but", bsPause.Length).ToArray();
			Scene.Get<PauseManager>().enabled = false;
			PnlGameEndCtrlr fin = Scene.Get<PnlGameEndCtrlr>();
			fin.selectables = new Selectable[] { Scene.NewComponent<Button>("PnlGameEndCtrlr.butNext", fin.transform) };
			fin.seelctTypes = new[] { "but" };

			// the server message: its text inside its panel, closed
			nc.appmsg.txToShowMsg.transform.SetParent(nc.appmsg.rtShowPanel, false);
			nc.appmsg.rtShowPanel.gameObject.SetActive(false);

			// the skip-games debug panel inside its own button panel, closed; slider ranges
			PanelSkipGames skip = Scene.Get<PanelSkipGames>();
			skip.butPanel = Scene.NewComponent<ButtonPanel>("PanelSkipGames.butPanel", Scene.root.transform);
			skip.butPanel.player = nc;
			skip.butPanel.winPanel = skip.gameObject;
			skip.butPanel.panelImage = skip.gameObject.AddComponent<Image>();
			skip.gameObject.SetActive(false);
			Scene.comps[skip.butPanel.name] = skip.butPanel;
			skip.sldrSkipGames.maxValue = 100;
			skip.sldrSkipGames.minValue = 1;
			skip.sldrPuntuac.maxValue = 100;
			skip.sldrSkipGames.wholeNumbers = skip.sldrPuntuac.wholeNumbers = true;
		}
	}
}
