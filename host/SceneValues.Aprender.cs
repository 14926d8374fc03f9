using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	// scene values of the learning pages, tutorial stories, help browser and learn index
	public static partial class SceneValues
	{
		static partial void Aprender(naveCtrlr nc)
		{
			// info panel (7): viewport > content > its two pages, learning level 1 and level 2; its own scroll panel on the scroll view
			// holding them (set by its editor tool Inic), named for the commands
			PnlCtrlInfo pi = Scene.Get<PnlCtrlInfo>();
			RectTransform vista = (RectTransform)Scene.NewObject("PnlCtrlInfo.viewport", pi.transform).transform;
			vista.SetSiblingIndex(0);
			RectTransform content = (RectTransform)Scene.NewObject("PnlCtrlInfo.content", vista).transform;
			for (int i = 0; i < 2; i++)
				Scene.NewObject("PnlCtrlInfo.pag" + i, content);
			ScrollPanel scp = pi.gameObject.AddComponent<ScrollPanel>();
			scp.scroll = pi.gameObject.AddComponent<ScrollRect>();
			scp.scroll.viewport = vista;
			scp.scroll.content = content;
			Scene.FillFields(scp, "PnlCtrlInfo.scrollCtrlr", pi.transform, 0);
			Scene.comps["PnlCtrlInfo.scrollCtrlr"] = scp;
			pi.Inic();

			// level 1: the answer cells (an image with its symbol image as child 0)
			PanelAnswersInfoCtrlr pai = Scene.Get<PanelAnswersInfoCtrlr>();
			pai.imagenes = Enumerable.Range(0, 24).Select(i => ConHijo<Image>("PanelAnswersInfoCtrlr.imagenes" + i, pai.transform, 1)).ToArray();
			pai.imagenesRect = pai.imagenes.Select(im => im.rectTransform).ToArray();
			pai.maxAnswerMarcos = pai.imagenes.Length;

			// the true/false buttons hold their text
			pistaInfoCtrlr pic = Scene.Get<pistaInfoCtrlr>();
			Botones(pic.rtButTrue, pic.ktxButTrue, pic.rtButFalse, pic.ktxButFalse);
			Scene.Get<wAciertoFallo>().gameObject.SetActive(false);

			// level 2: the clue panel models (as the game page's) and its buttons
			L2Ctrlr l2 = Scene.Get<L2Ctrlr>();
			l2.pistaPanelModelRect = PanelPista("L2Ctrlr.pistaPanelModelRect", false, false, out l2.pistaContentPanelModelRect, out l2.pistaContentTextOrden);
			l2.pistaPanelModelRectAlt = PanelPista("L2Ctrlr.pistaPanelModelRectAlt", true, false, out l2.pistaContentPanelModelRectAlt, out l2.pistaContentTextOrdenAlt);
			Botones(l2.rtButTrue, l2.ktxButTrue, l2.rtButFalse, l2.ktxButFalse, l2.rtButUnknown, l2.ktxButUnk);
			// the clue sentences (11 per language) under the clues, when clue texts are shown
			if (nc.langsCluesText.Length == 0)
				nc.langsCluesText = Enumerable.Range(0, numLangs).Select(i => new ArrayStrings(Enumerable.Repeat("", 11).ToArray())).ToArray();
			// the logic steps: knowing B (antecesor), "A op B" said true/false (two ways) gives A (deducida)
			l2.rlog = new Rlog[] {
				new Rlog(Kbool.cierto, true, TipoPista.Y, true, TipoPista.Xor, false),
				new Rlog(Kbool.cierto, false, TipoPista.Xor, true, TipoPista.Or, true),
				new Rlog(Kbool.falso, true, TipoPista.Y, false, TipoPista.Xor, true),
				new Rlog(Kbool.falso, false, TipoPista.Or, false, TipoPista.Xor, false),
				new Rlog(Kbool.unknown, true, TipoPista.Or, true, TipoPista.Or, true),
				new Rlog(Kbool.unknown, false, TipoPista.Y, false, TipoPista.Y, false)
			};

			// help browser: a pop-up on its own rect, closed at start; its panels of pages by code
			PanelInfoOps pio = Scene.Get<PanelInfoOps>();
			pio.rt = (RectTransform)pio.transform;
			pio.maxBacks = 5;
			string[] cods = { "howstart", "novedades", "index", "explore", "howsolver", "resumentool", "howanotations" };
			int[] numPags = { 3, 2, 3, 5, 3, 2, 3 };
			pio.pagsPanels = cods.Select((c, i) => PagsPanel(pio.transform, c, numPags[i])).ToArray();
			pio.pagsPanelindex = pio.pagsPanelOmisInfo = pio.pagsPanelOmisOps = pio.pagsPanels[2];
			pio.gameObject.SetActive(false);

			// tutorial: scCtrlr is on its own canvas, closed at start; three stories (vertical and horizontal) and the cover's tiles
			scCtrlr sc = Scene.Get<scCtrlr>();
			sc.canvas = sc.gameObject.AddComponent<Canvas>();
			sc.GetComponent<RectTransform>().sizeDelta = Scene.Get<cpitCtrlr>().GetComponent<RectTransform>().sizeDelta;
			sc.istories = new Istory[3];
			sc.istoriesV = Enumerable.Range(0, 3).Select(i => Historia<sStory>(sc, sc.transform, "scCtrlr.istoriesV" + i, 3)).ToArray();
			sc.istoriesH = Enumerable.Range(0, 3).Select(i => Historia<sStory>(sc, sc.transform, "scCtrlr.istoriesH" + i, 3)).ToArray();
			sc.chgStoryOrientation = new int[3];
			sc.asPanelsMore = Enumerable.Range(0, 2).Select(i => Historia<Sshow>(sc, sc.portada, "scCtrlr.asPanelsMore" + i, 2)).ToArray();
			sc.gameObject.SetActive(false);

			// learn index (panel 0): tiles of the three tutorials and the two learning levels in their containers (portrait, landscape),
			// buttons that open them and the d-pad's selectables
			PgCtrlrInfo0 p0 = Scene.Get<PgCtrlrInfo0>();
			Arr(p0, "rtTutorials", 3);
			Arr(p0, "rtMiniApps", 2);
			Arr(p0, "rtPanelesVideoHalf", 3);
			Arr(p0, "rtPanelesGamesHalf", 2);
			Arr(p0, "rtPanelesHalf", 2);
			p0.panelHorVideo.sizeDelta = p0.panelHorGames.sizeDelta = new Vector2(600, 300);
			PnlCtrlrIndiceAyuda pia = Scene.Get<PnlCtrlrIndiceAyuda>();
			pia.selectablesV = Teselas(nc, sc, p0.panelVer, p0.rtTutorials, p0.panelVer, p0.rtMiniApps);
			pia.selectablesH = Teselas(nc, sc, p0.panelHorVideo, p0.rtPanelesVideoHalf, p0.panelHorGames, p0.rtPanelesGamesHalf);
			pia.seelctTypes = Enumerable.Repeat("but", 5).ToArray();
		}

		// the tiles (in their containers, with a height) as buttons: the tutorials open their story, the levels their learning page
		static Selectable[] Teselas(naveCtrlr nc, scCtrlr sc, RectTransform enTuts, RectTransform[] tuts, RectTransform enNiveles, RectTransform[] niveles)
		{
			Selectable[] sel = new Selectable[tuts.Length + niveles.Length];
			for (int i = 0; i < sel.Length; i++)
			{
				int q = i;
				RectTransform rt = i < tuts.Length ? tuts[i] : niveles[i - tuts.Length];
				rt.SetParent(i < tuts.Length ? enTuts : enNiveles, false);
				rt.sizeDelta = new Vector2(0, 200);
				Button b = rt.gameObject.AddComponent<Button>();
				b.onClick.AddListener(() => { if (q < tuts.Length) sc.Entradilla(q + 1); else nc.ActiveInfopag(q - tuts.Length); });
				sel[i] = b;
			}
			return sel;
		}

		static PagsPanel PagsPanel(Transform parent, string cod, int n)
		{
			PagsPanel pp = Scene.NewComponent<PagsPanel>("PanelInfoOps." + cod, parent);
			pp.cod = cod;
			pp.titulo = "";
			pp.pags = Enumerable.Range(0, n).Select(i => (RectTransform)Scene.NewObject("PanelInfoOps." + cod + ".pag" + i, pp.transform).transform).ToArray();
			return pp;
		}

		// a story of n pages of 2 s each, hidden until it is shown
		static T Historia<T>(scCtrlr sc, Transform parent, string name, int n) where T : sStory
		{
			T st = Scene.NewComponent<T>(name, parent);
			st.scc = sc;
			st.pags = Enumerable.Range(0, n).Select(i => Scene.NewComponent<sPag>(name + ".pag" + i, st.transform)).ToArray();
			foreach (sPag p in st.pags)
			{
				p.story = st;
				p.go = p.gameObject;
				p.rt = (RectTransform)p.transform;
				p.pagDurac = 2f;
				p.LangTexts = new Text[0];
				p.LangRL = new Text[0];
				p.go.SetActive(false);
			}
			st.gameObject.SetActive(false);
			return st;
		}

		// each button (with a Button component) holds its text as a child
		static void Botones(params Component[] butYTexto)
		{
			for (int i = 0; i < butYTexto.Length; i += 2)
			{
				butYTexto[i].gameObject.AddComponent<Button>();
				butYTexto[i + 1].transform.SetParent(butYTexto[i].transform, false);
			}
		}
	}
}
