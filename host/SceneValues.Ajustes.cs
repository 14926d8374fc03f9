using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	// scene values of the settings: language, audio, sensitivity, clue display, connection, export/import
	public static partial class SceneValues
	{
		static partial void Ajustes(naveCtrlr nc)
		{
			// the language lists show the language names; right-to-left languages
			foreach (Dropdown d in new[] { nc.dListLangs, nc.dListLangsWelcome })
			{
				d.AddOptions(nc.langs0.Select(l => new Dropdown.OptionData(l)).ToList());
				d.onValueChanged.AddListener(nc.ListaLangChange);	// a language picked in the list
			}
			nc.idiomasRL = new[] { "Arabic", "Hebrew" };

			// the settings panel's pop-ups translated with it; their messages in the language table (as the editor's collector left them)
			PnlCtrlAdv adv = Scene.Get<PnlCtrlAdv>();
			adv.pgLangs = Scene.comps.Values.OfType<Ilang>().ToArray();
			RepoLangs rl = Scene.Get<RepoLangs>();
			rl.InicScolector();
			foreach (Ilang p in adv.pgLangs)
				foreach (FieldInfo f in p.GetType().GetFields().Where(f => f.FieldType == typeof(int) && f.Name.EndsWith("Id")))
				{
					FieldInfo txt = p.GetType().GetField(f.Name.Substring(0, f.Name.Length - 2));
					if (txt != null && txt.FieldType == typeof(string))
						f.SetValue(p, rl.GetDiccId((string)txt.GetValue(p)));
				}
			rl.AddArrLangs();

			// slider ranges: overscan 0..MaxOverScan, scroll sensitivity and drag threshold in pixels, timeout in seconds, clue text size 0..2
			PgCtrlrAdv1 pg = Scene.Get<PgCtrlrAdv1>();
			Rango(pg.sliderSensibSlv, 0, nc.MaxOverScan, true);
			Rango(pg.sliderSensibScrolls, 1, 60, true);
			Rango(pg.sliderSysDragThr, 1, 60, true);
			Rango(pg.sldrTimeOut, 1, 20, false);
			Rango(nc.sldrCluesTextSize, 0, 2, true);
			// what each slider calls when its value changes
			pg.sliderSensibSlv.onValueChanged.AddListener(v => pg.SldrOverScanDrag());
			pg.sliderSensibScrolls.onValueChanged.AddListener(pg.SetScrollsSensib);
			pg.sliderSysDragThr.onValueChanged.AddListener(pg.SetSysDragThr);
			pg.sliderAudioFondo.onValueChanged.AddListener(pg.SetAudioFondo);
			pg.sliderAudioFx.onValueChanged.AddListener(pg.SetAudioFx);
			pg.sliderAudioHud.onValueChanged.AddListener(pg.SetAudioHud);
			pg.sldrTimeOut.onValueChanged.AddListener(v => pg.SldrTimeOutChange(true));
			nc.sldrCluesTextSize.onValueChanged.AddListener(v => nc.ChangeCluesTextSize(0));

			// the game page's bars under double variables (its layout is redone when the overscan changes)
			PgCtrlrGame1 pg1 = Scene.Get<PgCtrlrGame1>();
			if (pg1.rySlvDobles.Length == 0)
				pg1.rySlvDobles = Enumerable.Range(0, pg1.maxSlvsActivos).Select(i => Scene.NewComponent<Image>("PgCtrlrGame1.rySlvDobles" + i, pg1.transform).rectTransform).ToArray();

			// distinct buttons; warnings and messages inside their panels; the background music
			Panel_ExportCfg pe = Scene.Get<Panel_ExportCfg>();
			Panel_ImportCfg pi = Scene.Get<Panel_ImportCfg>();
			pe.bClose = Boton("Panel_ExportCfg.bClose", pe.transform);
			pe.bSelect = Boton("Panel_ExportCfg.bSelect", pe.transform);
			pi.bClose = Boton("Panel_ImportCfg.bClose", pi.transform);
			pi.bSelect = Boton("Panel_ImportCfg.bSelect", pi.transform);
			pg.bSend = Boton("PgCtrlrAdv1.bSend", pg.transform);
			pe.txWarnings.transform.SetParent(pe.rtWarnings, false);
			pe.txMsgs.transform.SetParent(pe.rtMsgs, false);
			pi.txWarnings.transform.SetParent(pi.rtWarnings, false);
			pi.txMsgs.transform.SetParent(pi.rtMsgs, false);
			nc.overtura = new AudioClip { length = 600f };
			nc.gaming = new AudioClip { length = 600f };
			nc.gameEnd = new AudioClip { length = 600f };
			nc.story = new AudioClip { length = 600f };

			// the connection reset goes back to the server the setting gave
			nc.srvUrlReset = nc.srvUrl;
		}

		static void Rango(Slider s, float min, float max, bool enteros)
		{
			s.minValue = min;
			s.maxValue = max;
			s.wholeNumbers = enteros;
		}
	}
}
