using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	// The few scene values that the code needs with content, in one place (the rest are Unity's defaults).
	public static partial class SceneValues
	{
		public const int numLangs = 12;
		public const int diccSize = 2000;

		public static void Set()
		{
			naveCtrlr nc = Scene.Get<naveCtrlr>();
			cpitCtrlr cpc = Scene.Get<cpitCtrlr>();

			nc.panelActivo = (int)MainPanel.start;

			// panels in MainPanel order
			cpc.panels = new MonoBehaviour[] {
				Scene.Get<PnlCtrlrIndiceAyuda>(), Scene.Get<PnlCtrlStart>(), Scene.Get<PnlCtrltGame>(), Scene.Get<PnlCtrlAdv>(),
				Scene.Get<PnlCtrlWellcome>(), Scene.Get<PnlGameEndCtrlr>(), Scene.Get<PnlCtrlrPro>(), Scene.Get<PnlCtrlInfo>()
			}.Select(p => p.gameObject).ToArray();
			cpc.cpitButPanels = cpc.panels.Select((p, i) => ConHijo<Button>("cpitCtrlr.cpitButPanels" + i, cpc.transform, 1)).ToArray();

			// language tables: blank strings where the scene held text
			string[] langs = { "English", "Spanish", "French", "German", "Italian", "Portuguese", "Russian", "Chinese", "Japanese", "Korean", "Arabic", "Hebrew" };
			nc.langs0 = langs;
			nc.langs00 = langs;
			Scene.Get<RepoLangs>().arrLangs = Diccs();
			nc.repoLangsV2 = Scene.NewComponent<RepoLangs>("naveCtrlr.repoLangsV2", nc.transform);
			nc.repoLangsV2.arrLangs = Diccs();
			Scene.Get<DiccProfessor>().arrLangs = Diccs();
			nc.sCircuitsNamesIds = new int[8];

			// pages and option lists the panels index
			PnlCtrlAdv adv = Scene.Get<PnlCtrlAdv>();
			Arr(adv, "LangStrings", 3);
			Arr(adv, "LangStringsIds", 3);
			Opciones(adv.dpWarn, 3);
			Scene.Get<PgCtrlrAdv1>().dpWarn = adv.dpWarn;	// the comments page's warning level: the panel's dropdown (the panel translates its options)
			Opciones(nc.dpLopAnd, 3);
			Opciones(nc.dpLopOr, 3);
			Opciones(nc.dpLopXor, 3);
			Arr(Scene.Get<PagsCtrlr>(), "pags", 2);
			Arr(Scene.Get<PnlCtrlInfo>(), "LangStrings", 7);
			Arr(Scene.Get<PnlCtrlInfo>(), "LangStringsIds", 7);
			Arr(Scene.Get<PnlCtrlrIndiceAyuda>(), "paneles", 1);
			Arr(Scene.Get<PnlGameEndCtrlr>(), "txtsToAnim", 2);
			Arr(Scene.Get<PgCtrlrAdv1>(), "mainPanelsScrolls", 1);
			Arr(adv, "mbButtonsRt", 1);

			// the answer cells: an image with its symbol image as child 0, inside the answers' panel
			PanelAnswerCtrlr pa = Scene.Get<PanelAnswerCtrlr>();
			pa.imagenes = Enumerable.Range(0, 24).Select(i => ConHijo<Image>("PanelAnswerCtrlr.imagenes" + i, pa.panelRect, 1)).ToArray();
			pa.imagenesRect = pa.imagenes.Select(im => im.rectTransform).ToArray();

			// each score/time counter of the scene is an object of its own, with its six digit rollers
			foreach (MonoBehaviour c in Scene.comps.Values.ToList())
				foreach (System.Reflection.FieldInfo f in c.GetType().GetFields().Where(f => typeof(TimmerCounter).IsAssignableFrom(f.FieldType)))
					f.SetValue(c, Contador(f.FieldType, c.GetType().Name + "." + f.Name, c.transform));

			// repositories of sprites and colours: blank sprites, plain colours
			RepoSprite rs = Scene.Get<RepoSprite>();
			rs.gameSprites = Enumerable.Range(0, 31).Select(i => new ArrayGameVarsSprites { ix = i, numElements = 9, arraySprites = Sprites(9) }).ToArray();
			rs.spritesBadges = Enumerable.Range(0, 8).Select(i => new ArraySprites("", Sprites(8))).ToArray();
			rs.spritesCircles = Enumerable.Range(0, 8).Select(i => new ArraySprites("", Sprites(8))).ToArray();
			rs.spritesDobleCtoW = rs.spritesDobleCtoF = rs.spritesDobleCtoFall = rs.spritesIcoCtoF = rs.spritesIcoCtoGr = Sprites(8);
			rs.colorGradoStarA = rs.colorGradoStarB = rs.colorGradoStarC = Color.white;
			Color[] colores = { Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.magenta, Color.white, Color.gray, Color.black };
			Scene.Get<RepoColors>().colorsColections = Enumerable.Range(0, 8).Select(i => new ArrayColors("", colores)).ToArray();

			RepoAvatars ra = Scene.Get<RepoAvatars>();
			ra.avPanelsVH = new ArrayStrings[] { new ArrayStrings(new string[32]), new ArrayStrings(new string[32]) };

			// circuits and games
			GameDefs gd = Scene.Get<GameDefs>();
			gd.kcircuits = new Circuit[] { new Circuit() };
			gd.gameDefinitions = Enumerable.Range(0, 16).Select(i => new GameDef()).ToArray();
			Scene.Get<HsScreenCtrlr>().hsWorld = gd.kcircuits.Select(c => new HsRegArray()).ToArray();

			// the server: a setting points it at this machine
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			nc.srvUrl = string.IsNullOrEmpty(url) ? "http://127.0.0.1:5080/" : url;
			IapCtrlr iap = Scene.Get<IapCtrlr>();
			iap.srvPagGetPrchsr = "GetPrchsr.php";
			iap.srvPagGetOwns = "GetOwns.php";
			iap.srvPagGetPromo = "GetPromo.php";
			iap.srvPageGetTransaccToken = "GetTransaccToken.php";
			iap.srvPageGetPurchaseToken = "GetPurchaseToken.php";
			iap.srvPagePurchaseProErr = "PurchaseProErr.php";
			iap.srvPageCancelToken = "CancelToken.php";

			// the scene values each group of jobs needs (host/SceneValues.*.cs)
			Paneles(nc);
			Juegos(nc);
			Pistas(nc);
			Aprender(nc);
			Usuarios(nc);
			Ajustes(nc);
			Tienda(nc);
			Herramientas(nc);
		}

		static partial void Paneles(naveCtrlr nc);
		static partial void Juegos(naveCtrlr nc);
		static partial void Pistas(naveCtrlr nc);
		static partial void Aprender(naveCtrlr nc);
		static partial void Usuarios(naveCtrlr nc);
		static partial void Ajustes(naveCtrlr nc);
		static partial void Tienda(naveCtrlr nc);
		static partial void Herramientas(naveCtrlr nc);

		// n elements for a serialized array field of a scene component: new named objects, blank strings or zeros
		static void Arr(MonoBehaviour c, string field, int n)
		{
			System.Reflection.FieldInfo f = c.GetType().GetField(field);
			Type t = f.FieldType.GetElementType();
			Array a = Array.CreateInstance(t, n);
			for (int i = 0; i < n; i++)
			{
				string name = c.GetType().Name + "." + field + i;
				if (t == typeof(GameObject))
					a.SetValue(Scene.NewObject(name, c.transform), i);
				else if (t == typeof(RectTransform) || t == typeof(Transform))
					a.SetValue(Scene.NewObject(name, c.transform).transform, i);
				else if (typeof(Component).IsAssignableFrom(t))
					a.SetValue(Scene.NewObject(name, c.transform).AddComponent(t), i);
				else if (t == typeof(Sprite))
					a.SetValue(Scene.BlankSprite(), i);
				else if (t == typeof(string))
					a.SetValue("", i);
				else if (!t.IsValueType)
					a.SetValue(Scene.New(t), i);
			}
			f.SetValue(c, a);
		}

		static void Opciones(Dropdown d, int n)
		{
			d.AddOptions(Enumerable.Range(0, n).Select(i => new Dropdown.OptionData("", Scene.BlankSprite())).ToList());
		}

		// a component on a new object with n child images (what the code reads with GetChild)
		static T ConHijo<T>(string name, Transform parent, int n) where T : Component
		{
			T c = Scene.NewComponent<T>(name, parent);
			for (int i = 0; i < n; i++)
				Scene.NewComponent<Image>(name + ".child" + i, c.transform);
			return c;
		}

		static TimmerCounter Contador(Type t, string name, Transform parent)
		{
			TimmerCounter tc = (TimmerCounter)Scene.NewObject(name, parent).AddComponent(t);
			tc.digits1 = Enumerable.Range(0, 6).Select(i => Scene.NewComponent<Text>(name + ".digits1" + i, tc.transform)).ToArray();
			tc.digits2 = Enumerable.Range(0, 6).Select(i => Scene.NewComponent<Text>(name + ".digits2" + i, tc.transform)).ToArray();
			tc.sephm = Scene.NewComponent<Text>(name + ".sephm", tc.transform);
			tc.sepms = Scene.NewComponent<Text>(name + ".sepms", tc.transform);
			tc.acDelta = AnimationCurve.EaseInOut(0, 0, 1, 1);
			tc.EdInic();
			return tc;
		}

		static Sprite[] Sprites(int n)
		{
			return Enumerable.Repeat(Scene.BlankSprite(), n).ToArray();
		}

		static ArrayStrings[] Diccs()
		{
			return Enumerable.Range(0, numLangs).Select(i => new ArrayStrings(Enumerable.Repeat("", diccSize).ToArray())).ToArray();
		}

	}
}
