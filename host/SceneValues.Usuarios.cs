using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	// scene values of users, avatars, friends groups and invites
	public static partial class SceneValues
	{
		static partial void Usuarios(naveCtrlr nc)
		{
			// avatar repository: 13 layers of blank sprites with their pixel sizes (0 faces: 9 V + 9 H, 11 eye bases: full size;
			// 1 and 12 a strip), two panels per layer (V, H) and four palettes of 36 colours
			RepoAvatars ra = Scene.Get<RepoAvatars>();
			Sprite full = Blanco(128, 128), tira = Blanco(64, 8), pieza = Blanco(64, 64);
			// Layer 0 has 18 sprites and the others 64. Layers 0 and 11 use the 128x128 sprite, 1
			// and 12 the 64x8 strip, and the rest the 64x64 piece. The number after the sprites is
			// 0 for layers 0 and 12, otherwise 1 + c % 3 (layer 4 gives 2).
			ra.avSpriteDefs = Enumerable.Range(0, 13).Select(c => new ArrayiSpAv(Enumerable.Range(0, c == 0 ? 18 : 64).Select(i =>
				c == 0 || c == 11 ? new iSpAv(full, 0, 0, 128, 128, -1) : c == 1 || c == 12 ? new iSpAv(tira, 32, 8, 64, 8, -1)
				: new iSpAv(pieza, 32, 32, 64, 64, -1)).ToArray(), c == 0 || c == 12 ? 0 : 1 + c % 3, "capa" + c)).ToArray();
			// Panel p belongs to layer p / 2. Panels 0 and 1 split layer 0's sprites as 0..8 and
			// 9..17. Later even panels take 0..31 and odd panels 32..63, so panel 5 holds layer 2,
			// entries 32..63.
			ra.avPanels = Enumerable.Range(0, 22).Select(p => new ArrayiPnlAv(new[] { new iPnlAv("", p % 2, 0,
				Enumerable.Range(p < 2 ? p * 9 : p % 2 * 32, p < 2 ? 9 : 32).Select(i => new V2i(p / 2, i)).ToArray()) })).ToArray();
			// Only layers 0..10 map to panels: layer c uses panels 2c and 2c+1.
			ra.capaToPanel = Enumerable.Range(0, 11).Select(c => new V2i(2 * c, 2 * c + 1)).ToArray();
			// Red is i % 6 / 5 and green is i / 6 / 5, so i = 7 gives 0.2 and 0.2. Blue is fixed
			// per palette, from 0.25 up to 1.
			ra.avColorsDefs = Enumerable.Range(0, 4).Select(p => new ArrayColors("", Enumerable.Range(0, 36)
				.Select(i => new Color((i % 6) / 5f, (i / 6) / 5f, (p + 1) / 4f, 1f)).ToArray())).ToArray();
			ra.avPanelsVH = new ArrayStrings[] { new ArrayStrings(Enumerable.Repeat("", 32).ToArray()), new ArrayStrings(Enumerable.Repeat("", 32).ToArray()) };
			ra.spVacio = Scene.BlankSprite();
			nc.dpUser.captionImage = Scene.NewComponent<Image>("naveCtrlr.dpUser.captionImage", nc.dpUser.transform);

			// the avatar editor: its 11 serialized layer infos; the images grid that the editor's "Crea y Distrib Imgs Avatar"
			// cloned from the seed image panel
			Panel_NewAvatar pna = Scene.Get<Panel_NewAvatar>();
			for (int c = 0; c < pna.icavs.Length; c++)
			{
				pna.icavs[c] = (InfoCreateAvSprite)Scene.New(typeof(InfoCreateAvSprite));
				Scene.FillFields(pna.icavs[c], "Panel_NewAvatar.icavs", pna.transform, 1);
			}
			PnlImgAvtr semilla = Scene.Get<PnlImgAvtr>();
			// The seed must be placed and assigned before the reflected call below; the call is
			// found by name.
			semilla.transform.SetParent(pna.rtImgsContent, false);
			pna.semillaImgsAvtrs = semilla.gameObject;
			typeof(Panel_NewAvatar).GetMethod("CreayDistribImAvtrs", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pna, null);
			pna.btsCapa = Enumerable.Range(0, 11).Select(c => Scene.NewComponent<btCapa>("Panel_NewAvatar.btsCapa" + c, pna.transform)).ToArray();
			for (int c = 0; c < 11; c++)
			{
				// Each button keeps its own layer index, 0..10.
				pna.btsCapa[c].ixCapa = c;
				pna.btsCapa[c].pnlCtrlr = pna;
				pna.btsCapa[c].imFondo = pna.btsCapa[c].gameObject.AddComponent<Image>();
			}

			// new user and new friends group: their own buttons; the warning texts inside their warning panels
			PanelNewUser pnu = Scene.Get<PanelNewUser>();
			PnlCtrlAdv adv = Scene.Get<PnlCtrlAdv>();
			// The same button object is shared by PnlCtrlAdv and the panel.
			adv.btCreteNewUser = pnu.btCreteNewUser = Boton("PnlCtrlAdv.btCreteNewUser", adv.transform);
			pnu.bClose = Boton("PanelNewUser.bClose", pnu.transform);
			pnu.bSelect = Boton("PanelNewUser.bSelect", pnu.transform);
			pnu.txWarnings.transform.SetParent(pnu.rtWarnings, false);
			pnu.txMsgs.transform.SetParent(pnu.rtMsgs, false);
			pnu.rtWarnings.SetParent(pnu.rtPnlContainer, false);
			pnu.rtMsgs.SetParent(pnu.rtPnlContainer, false);
			Panel_NewFriends pnf = Scene.Get<Panel_NewFriends>();
			adv.btCreteNewFriends = pnf.btCreteNewFriends = Boton("PnlCtrlAdv.btCreteNewFriends", adv.transform);
			pnf.bClose = Boton("Panel_NewFriends.bClose", pnf.transform);
			pnf.bSelect = Boton("Panel_NewFriends.bSelect", pnf.transform);
			pnf.bChk = Boton("Panel_NewFriends.bChk", pnf.transform);
			pnf.txWarnings.transform.SetParent(pnf.rtPanelMsgsName, false);
			pnf.txChk.transform.SetParent(pnf.rtChkText, false);
			pnf.rtChkText.SetParent(pnf.rtPanelChkName, false);
			foreach (RectTransform rt in new[] { pnf.rtPanelMsgsName, pnf.rtPanelChkName, pnf.rtPanelFormGroup })
				rt.SetParent(pnf.rtPnlContainer, false);

			// the panels' own texts (warnings, join/create) at their ids of the English table, from 1900
			string[] en = Scene.Get<RepoLangs>().arrLangs[0].arrayStrings;
			// The ids follow call order: 1900 to 1905. The English table must hold at least 1906
			// entries.
			int id = 1900;
			int Texto(string t) { en[id] = t; return id++; }
			pnu.wrnNoEmptyId = Texto(pnu.wrnNoEmpty);
			pnu.wrnExisteId = Texto(pnu.wrnExiste);
			pnu.wrnTooLongId = Texto(pnu.wrnTooLong);
			pnu.wrnErrCharsId = Texto(pnu.wrnErrChars);
			pnf.sJoinId = Texto(pnf.sJoin);
			pnf.sCreateId = Texto(pnf.sCreate);

			// the lists of users' progress: the row template is the first row of the list content
			Panel_ListCfg plc = Scene.Get<Panel_ListCfg>();
			plc.rowTemplate = Scene.Get<TemplateListCfgs>();
			plc.rowRt = (RectTransform)plc.rowTemplate.transform;
			// The template becomes the first row of the list content.
			plc.rowRt.SetParent(plc.rtListaContent, false);
			Lista_Scores ls = Scene.Get<Lista_Scores>();
			ls.rowTemplate = Scene.NewComponent<TemplateListCfgs>("Lista_Scores.rowTemplate", ls.rtListaContent);
			Scene.FillFields(ls.rowTemplate, "Lista_Scores.rowTemplate", ls.rowTemplate.transform, 0);
			ls.rowRt = (RectTransform)ls.rowTemplate.transform;

			// invites: the texts of the invites in the language table, as the editor's "Inic Txts" left them
			InvitesCtrlr ic = Scene.Get<InvitesCtrlr>();
			// Found by name through reflection; a rename makes GetMethod return null and Invoke
			// throw.
			typeof(InvitesCtrlr).GetMethod("InicTxts", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ic, null);
			ic.txInviteSent.transform.SetParent(ic.rtShowPanel, false);
		}

		static ButEnabler Boton(string name, Transform parent)
		{
			ButEnabler b = Scene.NewComponent<ButEnabler>(name, parent);
			Scene.FillFields(b, name, b.transform, 0);
			return b;
		}

		// missing art of a given size: a blank white placeholder
		static Sprite Blanco(int w, int h)
		{
			Texture2D tex = new Texture2D(w, h);
			// One white pixel per texel, for example 128x128 gives 16384.
			tex.SetPixels(Enumerable.Repeat(Color.white, w * h).ToArray());
			return Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100f);
		}
	}
}
