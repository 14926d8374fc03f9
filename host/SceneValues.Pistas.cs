using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	// scene values of the clues, clue help, wildcards, solver, annotations, summary and professor
	public static partial class SceneValues
	{
		static partial void Pistas(naveCtrlr nc)
		{
			PgCtrlrGame2 g2 = Scene.Get<PgCtrlrGame2>();

			// the clue list: scroll view > viewport > content (the clue panels are its children)
			g2.scrollViewRect.sizeDelta = g2.viewPortRect.sizeDelta = new Vector2(600, 800);
			// Viewport goes under the scroll view and content under the viewport, keeping their
			// local layout, which is the hierarchy ScrollRect expects.
			g2.viewPortRect.SetParent(g2.scrollViewRect, false);
			g2.contentRect.SetParent(g2.viewPortRect, false);
			// The width matches the 600 of the viewport; the height starts at 0.
			g2.contentRect.sizeDelta = new Vector2(600, 0);
			g2.contentTransf = g2.contentRect;
			// The ScrollRect has no viewport or content until the next two lines, so they must
			// stay together.
			g2.scroll = g2.scrollViewRect.gameObject.AddComponent<ScrollRect>();
			g2.scroll.viewport = g2.viewPortRect;
			g2.scroll.content = g2.contentRect;
			// its own vertical scroll panel (the d-pad scrolls the list with it)
			g2.scrollpanel = g2.scrollViewRect.gameObject.AddComponent<ScrollPanel>();
			g2.scrollpanel.scroll = g2.scroll;
			g2.scrollpanel.direction = SnapDirection.Vertical;
			g2.scrollpanel.player = nc;
			g2.butMoreClues.onClick.AddListener(g2.MorePistas);	// the "more clues" button

			// clue panel models (outside the scene, as prefabs): icons, text, and text with annotations
			g2.pistaPanelModelRect = PanelPista("PgCtrlrGame2.pistaPanelModelRect", false, false, out g2.pistaContentPanelModelRect, out g2.pistaContentTextOrden);
			// The Alt and Anot models both carry the clue text; only Anot adds the cchk annotation
			// child.
			g2.pistaPanelModelRectAlt = PanelPista("PgCtrlrGame2.pistaPanelModelRectAlt", true, false, out g2.pistaContentPanelModelRectAlt, out g2.pistaContentTextOrdenAlt);
			g2.pistaPanelModelRectAnot = PanelPista("PgCtrlrGame2.pistaPanelModelRectAnot", true, true, out g2.pistaContentPanelModelRectAnot, out g2.pistaContentTextOrdenAnot);

			// the prop bases, one per prop kind (ixProp 0..4: 1 symbol, 2 in a row, 2 of one var, 2 in a column, 2x2)
			int[] frames = { 1, 2, 2, 2, 4 };
			g2.pistasNumFrames = frames;
			// One frame is 40x40, two frames 80x40 in a row, and four frames 80x80 as a 2x2
			// square, not 160 wide.
			g2.pistasBaseSizes = frames.Select(n => new Vector2(n == 4 ? 80 : 40 * n, n == 4 ? 80 : 40)).ToArray();
			g2.pistasBase = frames.Select((n, i) => BasePista("PgCtrlrGame2.pistasBase" + i, n, false)).ToArray();
			// The Alt bases are built like the plain ones; only Anot gets the toggle and
			// AnotPropCtrlr, and only Resumen gets the SymbCtrlr.
			g2.pistasBaseAlt = frames.Select((n, i) => BasePista("PgCtrlrGame2.pistasBaseAlt" + i, n, false)).ToArray();
			g2.pistasBaseAnot = frames.Select((n, i) => BasePista("PgCtrlrGame2.pistasBaseAnot" + i, n, true)).ToArray();
			g2.pistasBaseResumen = frames.Select((n, i) => BasePista("PgCtrlrGame2.pistasBaseResumen" + i, n, false, true)).ToArray();
			// Sizes are matched by prop index, so every base array must have one entry per frames
			// entry.
			foreach (RectTransform[] bases in new[] { g2.pistasBase, g2.pistasBaseAlt, g2.pistasBaseAnot, g2.pistasBaseResumen })
				for (int i = 0; i < bases.Length; i++)
					bases[i].sizeDelta = g2.pistasBaseSizes[i];
			// the zoom sliders of the clues (both layouts)
			foreach (Slider sl in new[] { g2.sliderZoom, g2.s1sliderZoom })
			{
				sl.maxValue = g2.zoomMaxPActual;
				sl.minValue = g2.zoomMinPActual;
				// The value is set last so it is clamped against both new bounds.
				sl.value = g2.zoomStartPActual;
			}
			// Listeners are added only after the starting value is set, so that assignment does
			// not call SetZoomPistas.
			g2.sliderZoom.onValueChanged.AddListener(g2.SetZoomPistas);
			g2.s1sliderZoom.onValueChanged.AddListener(g2.SetZoomPistasS1);
			g2.op.sizeDelta = new Vector2(20, 40);
			g2.op.gameObject.AddComponent<Image>();
			g2.fondoListaItemSymbs.gameObject.AddComponent<Image>();
			// the operator icons (the options of the logic-operator dropdowns) and the separator of the clues as text
			Scene.Get<RepoSprite>().spopSeparador = Icono("spopSeparador");
			// Each option gets its own sprite, named after its dropdown object and option index,
			// so no two options share an icon.
			foreach (Dropdown dp in new[] { nc.dpLopAnd, nc.dpLopOr, nc.dpLopXor })
				for (int i = 0; i < dp.options.Count; i++)
					dp.options[i].image = Icono(dp.name + i);

			// the image dragged from a true symbol to the answers: four frames, each with its symbol
			g2.imDragMarcos = Enumerable.Range(0, 4).Select(i => ConHijo<Image>("PgCtrlrGame2.imDragMarcos" + i, g2.rtDragTrues, 1)).ToArray();
			// This relies on ConHijo putting the symbol image at child 0 of each frame.
			g2.imDragSymbs = g2.imDragMarcos.Select(m => m.transform.GetChild(0).GetComponent<Image>()).ToArray();
			// Parented after the four frames, so it becomes the last child and draws over them.
			g2.rtDragTruesPc.SetParent(g2.rtDragTrues, false);

			// pop-ups (distinct objects in the game panel, hidden until opened): too many clues (two layouts) and wildcard
			PnlCtrltGame pg = Scene.Get<PnlCtrltGame>();
			g2.popupMaxPistas = PopUp("PgCtrlrGame2.popupMaxPistas", pg.transform, pg.txWClue);
			g2.popupMaxPistasS1 = PopUp("PgCtrlrGame2.popupMaxPistasS1", pg.transform, pg.txWClueS1);
			PanelAnswerCtrlr pa = Scene.Get<PanelAnswerCtrlr>();
			pa.popupMaxPistas = PopUp("PanelAnswerCtrlr.popupMaxPistas", pg.transform, pg.txWoks);
			pa.answSelectOk.gameObject.AddComponent<Image>();
			pa.cAnswOk = new[] { Color.green, Color.yellow, new Color(1f, 0.5f, 0f), Color.red, Color.gray };	// by GetAnswerEsOk: ok .. wrong, empty

			// the solver's messages (texts held by the scene) and the solver's explanations (made by its "Prepare Solver Dicc")
			MsgsSolver ms = Scene.Get<MsgsSolver>();
			// Twelve message slots, each with an empty text and -1 as its id.
			ms.msgs = Enumerable.Repeat("", 12).ToArray();
			ms.msgsIds = Enumerable.Repeat(-1, 12).ToArray();
			ms.gameObject.SetActive(false);
			SolverEye se = Scene.Get<SolverEye>();
			// The method is found by name; if it is renamed, GetMethod returns null and Invoke
			// throws.
			typeof(SolverEye).GetMethod("PrepareTxtxDicc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(se, null);

			// the professor: frame in its zone, one action panel per pPan* and one "more" panel per pPanWhy*/pPanZoom
			ProfessorInfo pr = Scene.Get<ProfessorInfo>();
			pr.rtZona.sizeDelta = new Vector2(600, 800);
			pr.rt.sizeDelta = new Vector2(400, 200);
			pr.icosProf = Sprites(2);
			Arr(pr, "panelsAccion", 9);
			Arr(pr, "panelsMore", 6);
			pr.gameObject.SetActive(false);
			Scene.Get<AutoCLoseLandscape>().gameObject.SetActive(false);
			nc._esSolver = false;	// the solver is bought (prosolver) or opened by Pro

			// clue help panels: their texts per language (held by the scene), hidden until opened
			PistasHelp ph = Scene.Get<PistasHelp>();
			// One string array per language, each holding 12 empty entries.
			ph.stxDefs = Textos(12);
			ph.stxDedt = Textos(8);
			ph.stxDedt2 = Textos(4);
			// imFondo is parented first so it draws behind the order text, clue text and
			// scrollbar.
			foreach (Component c in new Component[] { ph.imFondo, ph.txOrden, ph.txPista, ph.rtScrollBar })
				c.transform.SetParent(ph.rtPanel, false);
			ph.rtHandle.SetParent(ph.rtScrollBar, false);
			// Hidden only after all children are in place.
			ph.rtPanel.gameObject.SetActive(false);
			PistasOpInfo po = Scene.Get<PistasOpInfo>();
			po.stxTrues = Textos(4);
			po.stxFalses = Textos(4);
			foreach (Component c in new Component[] { po.imOp, po.txOrden, po.txPista, po.rtScrollBar })
				c.transform.SetParent(po.rtPanel, false);
			po.rtHandle.SetParent(po.rtScrollBar, false);
			po.rtPanel.gameObject.SetActive(false);
		}

		// a pop-up window (its own rect) holding its text
		static wMaxPistas PopUp(string name, Transform parent, Text tx)
		{
			GameObject go = Scene.NewObject(name, parent);
			wMaxPistas w = go.AddComponent<wMaxPistas>();
			Scene.FillFields(w, name, go.transform, 0);
			w.winRect = go.GetComponent<RectTransform>();
			// The given text leaves its old parent and moves into the pop-up.
			tx.transform.SetParent(go.transform, false);
			go.SetActive(false);
			return w;
		}

		// a blank icon of its own (the operator icons are told apart by the clue view)
		static Sprite Icono(string name)
		{
			// A new texture each call, so every icon is a separate sprite object.
			Sprite sp = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f);
			sp.name = name;
			return sp;
		}

		static ArrayStrings[] Textos(int n)
		{
			return Enumerable.Range(0, numLangs).Select(i => new ArrayStrings(Enumerable.Repeat("", n).ToArray())).ToArray();
		}

		// a clue panel: [cchk (annotations)], order text, true/false image, content, [clue text]; tapping it opens the clue help
		static RectTransform PanelPista(string name, bool conTexto, bool anot, out RectTransform content, out Text orden)
		{
			RectTransform rt = Scene.NewObject(name, null).GetComponent<RectTransform>();
			rt.gameObject.AddComponent<Image>();
			// When present, cchk is the first child and moves the later children down one index.
			if (anot)
				Scene.NewObject("cchk", rt);
			orden = Scene.NewComponent<Text>(name + ".orden", rt);
			Scene.NewComponent<Image>(name + ".tf", rt);
			content = Scene.NewObject(name + ".content", rt).GetComponent<RectTransform>();
			if (conTexto)
				Scene.NewComponent<Text>(name + ".text", Scene.NewObject("pistaContentText", rt).transform);
			BtHelpPista bh = rt.gameObject.AddComponent<BtHelpPista>();
			bh.player = Scene.Get<naveCtrlr>();
			bh.pistahelpCtrlr = Scene.Get<PistasHelp>();
			bh.gamectrlr = Scene.Get<PnlCtrltGame>();
			rt.gameObject.AddComponent<Button>().onClick.AddListener(bh.OnClick);
			return rt;
		}

		// a prop base: [annotation toggle], n frames (an image with its symbol image as child 0, outlined or shadowed);
		// in the clues with annotations it is an AnotPropCtrlr, in the summary a SymbCtrlr
		static RectTransform BasePista(string name, int n, bool anot, bool resumen = false)
		{
			RectTransform rt = Scene.NewObject(name, null).GetComponent<RectTransform>();
			// tg is null without annotations; it is used only inside the anot branch.
			Toggle tg = anot ? Scene.NewComponent<Toggle>(name + ".anotation", rt) : null;
			Image[] marcos = Enumerable.Range(0, n).Select(i => ConHijo<Image>(name + ".frame" + i, rt, 1)).ToArray();
			// Every frame gets an Outline; only the annotation bases also get a Shadow.
			Outline[] outlines = marcos.Select(m => m.gameObject.AddComponent<Outline>()).ToArray();
			if (anot)
			{
				AnotPropCtrlr ap = rt.gameObject.AddComponent<AnotPropCtrlr>();
				ap.gameCtrlr = Scene.Get<PgCtrlrGame2>();
				ap.answerCtrlr = Scene.Get<PanelAnswerCtrlr>();
				ap.propTogle = tg;
				ap.propTogleImage = tg.gameObject.AddComponent<Image>();
				ap.outlineMarcos = outlines;
				ap.shadowMarcos = marcos.Select(m => m.gameObject.AddComponent<Shadow>()).ToArray();
			}
			if (resumen)
			{
				SymbCtrlr sc = rt.gameObject.AddComponent<SymbCtrlr>();
				sc.gameCtrlr = Scene.Get<PgCtrlrGame2>();
				sc.answerCtrlr = Scene.Get<PanelAnswerCtrlr>();
				// In the summary, the root object's Image is the border.
				sc.imBrdr = rt.gameObject.AddComponent<Image>();
				sc.outlineMarcos = outlines;
			}
			return rt;
		}
	}
}
