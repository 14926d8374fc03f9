/*
 * Composites layered avatar sprites into a single new Sprite and converts avatars to and from a
 * fixed 55-character code. InfoAvFromString splits the code into 11 five-character slots, each
 * holding a two-digit sprite index, a two-digit color index and a spacer. It resolves each slot
 * through avSpriteDefs (which piece) and avColorsDefs (which tint) into an InfoCreateAvSprite. The
 * GetSprite methods copy a tinted base image into a Color buffer, then call BlendImgs once per
 * non-empty layer to paint each piece at its dx/dy offset. TexturaFromArrayColors turns the buffer
 * into a texture.
 */
using UnityEngine;
using System;


public class RepoAvatars : MonoBehaviour {

	/// <summary>
	/// Indexed [layer][sprite]; the layer index is the slot position in the code string, and each
	/// entry carries the sprite, its dx/dy/w/h placement inside the result and its ixToPanelColor.
	/// </summary>
	public ArrayiSpAv[] avSpriteDefs;
	public ArrayiPnlAv[] avPanels;
	public ArrayStrings[] avPanelsVH;
	/// <summary>
	/// Palettes picked by an ixToPanelColor value, then indexed by the two-digit color code of a
	/// slot.
	/// </summary>
	public ArrayColors[] avColorsDefs;
	public V2i[] capaToPanel;

	public Sprite spVacio; 

	public Sprite GetSpriteAvatarFromInfo(InfoCreateAvSprite[] icavs){
		// The buffer is taken from the base sprite, so that sprite's rect must be 128×128;
		// otherwise the length check in TexturaFromArrayColors fails and no texture is built.
		int w = 128; int h = 128;
		int qCapa5 = 9;
		int eliminaAlienOA9 = 11;
		int ini = 0;
		int capaInfante = 1;
		int TriSprInfante = 12;
        
		// If slot 9 is empty, slot 0's sprite and tint form the base and the loop starts at 1.
		// Otherwise the base is sprite indiceSp of layer 11, tinted with slot 9's color, and the
		// loop starts at 0, so slot 0 is then blended on top.
		bool empty0 = icavs[qCapa5].empty;
		ini = empty0 ? 1 : 0;

		Color[] baseC = ArrayColorsFromSprite( ini == 1 ? icavs[0].infoSpriteAv.sp : GetAvSprite( eliminaAlienOA9 , icavs[qCapa5].indiceSp ) );
		TintaArrayColors(baseC, ini == 1 ? icavs[0].cTint : icavs[qCapa5].cTint);

		// Reads slots 0 to 10, so the array needs at least 11 entries; empty slots add nothing.
		for (int i = ini; i < 11; i++){
			if (icavs[i].empty) continue;

			// Slot 1 first gets a piece from layer 12 at the same index, drawn with slot 1's
			// placement but slot 0's tint, underneath slot 1's own piece.
			if (i == capaInfante ) {
				InfoCreateAvSprite icaInf = icavs[capaInfante];
				iSpAv isInf = icaInf.infoSpriteAv;
				Sprite spInf = GetAvSprite(TriSprInfante, icaInf.indiceSp);
				BlendImgs(baseC, w, spInf, isInf.dx, isInf.dy, isInf.w, isInf.h, icavs[0].cTint, true);
			}

			iSpAv isPck = icavs[i].infoSpriteAv;
		 	// A value of -3 makes BlendImgs use the inverted tint; every other value multiplies.
		 	int ixColor = avSpriteDefs[icavs[i].capaSp].arrayiSpAv[icavs[i].indiceSp].ixToPanelColor;
			BlendImgs(baseC, w, isPck.sp, isPck.dx, isPck.dy, isPck.w, isPck.h, icavs[i].cTint, !(ixColor == -3) );

		}
		Texture2D tex = TexturaFromArrayColors(baseC, w, h);
		return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);
	}

	/// <summary>
	/// The buffer width and height come from slot 0's sprite rect and must equal resW×resH; each
	/// later piece keeps its own dx/dy/w/h.
	/// </summary>
	public Sprite GetSpriteFromInfo(InfoCreateAvSprite[] icavs, int resW, int resH){
		Color[] baseC = ArrayColorsFromSprite(icavs[0].infoSpriteAv.sp);
		TintaArrayColors(baseC, icavs[0].cTint);

		for (int i = 1; i < icavs.Length; i++){
			if (icavs[i].empty) continue;
			iSpAv isPck = icavs[i].infoSpriteAv;
			int ixColor = avSpriteDefs[icavs[i].capaSp].arrayiSpAv[icavs[i].indiceSp].ixToPanelColor;
			BlendImgs(baseC, resW, isPck.sp, isPck.dx, isPck.dy, isPck.w, isPck.h, icavs[i].cTint, !(ixColor == -3) );
		}
		Texture2D tex = TexturaFromArrayColors(baseC, resW, resH);
		return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);	
	}

	public Sprite GetSpriteFromInfoFreeSize(InfoCreateAvSprite[] icavs, int resW, int resH){
		Color[] baseC = ArrayColorsFromSprite(icavs[0].infoSpriteAv.sp);
		TintaArrayColors(baseC, icavs[0].cTint);

		for (int i = 1; i < icavs.Length; i++){
			if (icavs[i].empty) continue;
			iSpAv isPck = icavs[i].infoSpriteAv;
			int ixColor = avSpriteDefs[icavs[i].capaSp].arrayiSpAv[icavs[i].indiceSp].ixToPanelColor;
			// Every piece is drawn at the origin with the full resW×resH size, so each piece's
			// sprite must be exactly that size for the indexing in BlendImgs to line up.
			BlendImgs(baseC, resW, isPck.sp, 0, 0, resW, resH, icavs[i].cTint, !(ixColor == -3) );
		}
		Texture2D tex = TexturaFromArrayColors(baseC, resW, resH);
		return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);	
	}

	public Sprite GetSpriteAvatarFromS(string s){
		InfoCreateAvSprite[] icavs = InfoAvFromString(s);
		return GetSpriteAvatarFromInfo(icavs);
	}

	/// <summary>
	/// Reads only the sprite's rect out of its (possibly shared) texture, row by row from the
	/// bottom, giving width×height colors.
	/// </summary>
	Color[] ArrayColorsFromSprite(Sprite sp){
		if(sp == null) return null;
		Texture2D texPck = sp.texture;
		Rect rectPck = sp.rect;
		int qw = Mathf.FloorToInt(rectPck.width);
		int qh = Mathf.FloorToInt(rectPck.height);
		int inix = Mathf.FloorToInt(rectPck.x);
		int iniy = Mathf.FloorToInt(rectPck.y);

		Color[] baseC = texPck.GetPixels(inix, iniy, qw, qh);
		return baseC;
	}

	Texture2D TexturaFromArrayColors(Color[] acol, int w, int h){
		// For a 128×128 target the array must hold exactly 16384 colors; any other length logs and
		// returns null.
		if(acol.Length != w*h) {
			Debug.Log("TexturaFromArrayColors  >> error !  >>  acol.Length != w * h");
			return null;
		}
		Texture2D tex = new Texture2D(w, h);
		tex.SetPixels(acol);
		tex.Apply();
		return tex;
	}

	Texture2D TexturaFromSprite(Sprite sp){
		if(sp == null) return null;
		Texture2D texPck = sp.texture;
		Rect rectPck = sp.rect;
		int qw = Mathf.FloorToInt(rectPck.width);
		int qh = Mathf.FloorToInt(rectPck.height);
		int inix = Mathf.FloorToInt(rectPck.x);
		int iniy = Mathf.FloorToInt(rectPck.y);

		Color[] baseC = texPck.GetPixels(inix, iniy, qw, qh);
		Texture2D tex = new Texture2D(qw, qh);
		tex.SetPixels(baseC);
		tex.Apply();
		return tex;
	}

	Sprite SpriteFromSprite(Texture2D tx, float pivotX = 0.5f, float pivotY = 0.5f, float pixPerUnit = 100f){
		return Sprite.Create(tx, new Rect(0f, 0f, tx.width, tx.height), new Vector2(pivotX, pivotY), pixPerUnit);
	}

	/// <summary>
	/// Color multiplication also scales alpha, so a tint with a=0.5 halves the opacity of every
	/// pixel.
	/// </summary>
	void TintaArrayColors(Color[] colRes, Color cTint){
		for (int i = 0; i < colRes.Length; i++){
			colRes[i] = cTint * colRes[i];
		}
	}

	public void BlendImgs(Color[] colRes, int resW, Sprite sp, int spdX, int spdY, int spW, int spH, Color cTint, bool tintWhite = true){

		// Get the Color array of the source sprite.
		Color[] colSp = ArrayColorsFromSprite(sp);

		// Loop over the source pixels...
		for (int i = 0; i < spH; i++){
			for (int j = 0; j < spW; j++){
				// Index of the result pixel, offset by the sprite position, and of the source pixel
				int aux0 = (spdY + i) * resW + spdX + j;
				int aux1 = (i) * spW + j;
				// Fully transparent source pixels leave the result untouched.
				if (colSp[aux1].a == 0f) { continue; }

				// Blend the source pixel on top of the result pixel.
				// If this is a normal source pixel (i.e. alpha = 1), 
				// then the result pixel is just the same as the source pixel.
				// Otherwise, we have to blend the two pixels (using the "over"
				// compositing operator) to get the result pixel.

				// Tint color if different from white
				if (cTint.a > 0f){
					// A tint with zero alpha, or pure white in RGB, leaves the source pixel as it
					// is.
					if (cTint.r != 1f || cTint.g != 1f || cTint.b != 1 ){
						if (tintWhite){
							colSp[aux1] = cTint * colSp[aux1];
						}
						else{
							// Tints in inverted space: result = 1 - (1 - tint)(1 - color) per
							// channel. Example: tint 0.2 on 0.5 gives 1 - 0.8×0.5 = 0.6, so dark
							// tints lighten slightly instead of darkening. Alpha is still
							// multiplied by the tint's alpha.
							Color cInv = cTint;
							cInv.r = 1f - cInv.r; cInv.g = 1f - cInv.g; cInv.b = 1f - cInv.b;
							colSp[aux1].r = 1f - colSp[aux1].r; colSp[aux1].g = 1f - colSp[aux1].g; colSp[aux1].b = 1f - colSp[aux1].b;
							colSp[aux1] = cInv * colSp[aux1];
							colSp[aux1].r = 1f - colSp[aux1].r; colSp[aux1].g = 1f - colSp[aux1].g; colSp[aux1].b = 1f - colSp[aux1].b;
						}
					}
				}

				// Opaque pixels replace the result; partly transparent ones use the over operator.
				// Example: source a=0.5 over an opaque result gives a=1 and RGB = 0.5×source +
				// 0.5×result.
				if (colSp[aux1].a == 1f){
					colRes[aux0] = colSp[aux1];
				}else{
					Color colRes1 = colRes[aux0];
					Color colSp1 = colSp[aux1];
					float texAlpha = colSp1.a;
					float resAlpha = 1.0f - colSp1.a;
					float outAlpha = texAlpha + resAlpha * colRes1.a;
					Color outColor = (colSp1 * texAlpha + colRes1 * colRes1.a * resAlpha) / outAlpha;
					outColor.a = outAlpha;
					colRes[aux0] = outColor;
				}
			}
		}
	}

	/// <summary>
	/// Unlike BlendImgs, this tints every pixel, including white and fully transparent ones. It
	/// returns a new sprite with the source's pivot and pixelsPerUnit.
	/// </summary>
	public Sprite TintaSprite(Sprite sp, Color cTint, bool tintWhite = true){
        // Get the Color array of the source sprite.
        Color[] colSp = ArrayColorsFromSprite(sp);

		for (int i = 0; i < colSp.Length; i++){
			if (tintWhite){
				colSp[i] = cTint * colSp[i];
			}
			else{
				Color cInv = cTint;
				cInv.r = 1f - cInv.r; cInv.g = 1f - cInv.g; cInv.b = 1f - cInv.b;
				colSp[i].r = 1f - colSp[i].r; colSp[i].g = 1f - colSp[i].g; colSp[i].b = 1f - colSp[i].b;
				colSp[i] = cInv * colSp[i];
				colSp[i].r = 1f - colSp[i].r; colSp[i].g = 1f - colSp[i].g; colSp[i].b = 1f - colSp[i].b;
			}
		}
		Texture2D tex = new Texture2D(Mathf.FloorToInt(sp.rect.width), Mathf.FloorToInt(sp.rect.height));
		tex.SetPixels(colSp); tex.Apply();
		return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), sp.pivot, sp.pixelsPerUnit);
	}

	/// <summary>
	/// Returns null instead of throwing for an out-of-range layer or index.
	/// </summary>
	public Sprite GetAvSprite(int capa, int indice){
		int l1 = avSpriteDefs.Length;
		if (capa < 0 || capa >= l1) {
			return null;
		}
		int l2 = avSpriteDefs[capa].arrayiSpAv.Length;
		if (indice < 0 || indice >= l2) {
			return null;
		}
		return avSpriteDefs[capa].arrayiSpAv[indice].sp;
	}

	public iSpAv GetAvInfo(int capa, int indice){
		int l1 = avSpriteDefs.Length;
		if (capa < 0 || capa >= l1) {
			return null;
		}
		int l2 = avSpriteDefs[capa].arrayiSpAv.Length;
		if (indice < 0 || indice >= l2) {
			return null;
		}
		return avSpriteDefs[capa].arrayiSpAv[indice];
	}

	/// <summary>
	/// Falls back to opaque white for any out-of-range index. An entry ixToPanelColor of -2 means
	/// untinted. Both -1 and -3 defer to the layer-wide ixToPanelColor before indiceColor picks the
	/// color from that palette.
	/// </summary>
	public Color GetTint(int capaSp, int indiceSp, int indiceColor){
		int l1 = avSpriteDefs.Length;
		if (capaSp < 0 || capaSp >= l1) {
			return new Color(1f, 1f, 1f, 1f);
		}
		int l2 = avSpriteDefs[capaSp].arrayiSpAv.Length;
		if (indiceSp < 0 || indiceSp >= l2) {
			return new Color(1f, 1f, 1f, 1f);
		}

		int ixColor = avSpriteDefs[capaSp].arrayiSpAv[indiceSp].ixToPanelColor;
		if (ixColor == -2) return new Color(1f, 1f, 1f, 1f);

		if (ixColor == -1 || ixColor == -3){
			ixColor = avSpriteDefs[capaSp].ixToPanelColor;    // coger color de la capa
		}
		int l3 = avColorsDefs.Length;
		if (ixColor < 0 || ixColor >= l3) {
			return new Color(1f, 1f, 1f, 1f);
		}
		int l4 = avColorsDefs[ixColor].arrayColors.Length;
		if (indiceColor < 0 || indiceColor >= l4) {
			return new Color(1f, 1f, 1f, 1f);
		}
		return avColorsDefs[ixColor].arrayColors[indiceColor];

	}

	/// <summary>
	/// Decodes two ASCII digits, e.g. "07" gives 0×10 + 7 = 7. Anything whose result falls outside
	/// 0–99, such as a minus sign, gives 0.
	/// </summary>
	public int S2ToInt(string s){
		if( s.Length < 2) return 0;
		if( s == "  " ) return 0;
		char c0 = s[0] , c1 = s[1];
		int res = (c0-48)*10 + (c1-48);
		return res >= 0 && res <= 99 ? res : 0;
	}

	/// <summary>
	/// Always returns 11 entries. A slot whose first two characters are blank is empty; otherwise
	/// it gets its piece info and tint from layer i.
	/// </summary>
	public InfoCreateAvSprite[] InfoAvFromString(string s){
		InfoCreateAvSprite[] icavs = new InfoCreateAvSprite[11];
        // Trimming removes trailing empty slots, so the string is padded back to 55 characters.
        // Longer strings are read only up to character 55.
        s = s.Trim();
        if (s.Length < 2){
			s = "00";
		}
		// ajustar long 55 caract.
		if( s.Length < 55){
			s += "                                                       ";
			s = s.Substring(0, 55);
		}

		for (int i = 0; i < 11; i++){
			// The slot is trimmed before decoding, so a single digit such as " 7" shrinks to "7"
			// and S2ToInt reads it as 0.
			string s1 = s.Substring(i * 5, 2).Trim();
			if (s1 == string.Empty){			// capa 'empty'
				icavs[i] = new InfoCreateAvSprite(true);
			}else{
				int indiceSp = S2ToInt(s1);
				int indiceColor = S2ToInt(s.Substring(i * 5 + 2, 2));
				iSpAv isp = GetAvInfo(i, indiceSp);

				// An unknown sprite index falls back to sprite 0 of that layer.
				if (isp == null){
					indiceSp = 0;
				}
				icavs[i] = new InfoCreateAvSprite(false, i, indiceSp, indiceColor, GetAvInfo(i, indiceSp), GetTint(i, indiceSp, indiceColor));
			}
		}

		return icavs;
	}

	/// <summary>
	/// Same parsing as InfoAvFromString, but it overwrites the caller's array, which needs at least
	/// 11 entries.
	/// </summary>
	public void UpdateInfoAvFromString(InfoCreateAvSprite[] iavs, string s){
		s = s.Trim();
		if (s.Length < 2){
			s = "00";
		}
		// ajustar long 55 caract.
		if (s.Length < 55){
			s += "                                                       ";
			s = s.Substring(0, 55);
		}

		 for (int i = 0; i < 11; i++){
			string s1 = s.Substring(i * 5, 2).Trim();
			if (s1 == string.Empty){			// capa 'empty'
				iavs[i] = new InfoCreateAvSprite(true);
			}else{
				int indiceSp = S2ToInt(s1);
				int indiceColor = S2ToInt(s.Substring(i * 5 + 2, 2));
				if (GetAvInfo(i, indiceSp) == null){
					indiceSp = 0;
				}
				iavs[i] = new InfoCreateAvSprite(false, i, indiceSp, indiceColor, GetAvInfo(i, indiceSp), GetTint(i, indiceSp, indiceColor));
			}
		}
	}

	/// <summary>
	/// Inverse of InfoAvFromString. Each slot becomes its two-digit sprite and color codes plus a
	/// space, or five spaces if empty, e.g. sprite 3, color 12 gives "0312 ". Values of 100 or more
	/// write three digits and shift every later slot.
	/// </summary>
	public string InfoAvToString(InfoCreateAvSprite[] iavs){
		string s = string.Empty;
		// An empty slot 0 short-circuits to the five-character code "0000 ", which parses back as
		// sprite 0 and color 0 with every other slot empty.
		if(iavs[0].empty){
			return "0000 ";
		}
		for (int i = 0; i < iavs.Length; i++){
			if (iavs[i].empty){
				s += "     ";
			}
			else{
				int p = iavs[i].indiceSp;
				s += p < 10 ? "0" : string.Empty;
				s += p.ToString();
				int c = iavs[i].indiceColor;

				s += c < 10 ? "0" : string.Empty;
				s += c.ToString();
				s += " ";
			}
		}
		// ajustar long 55 caract.
		if (s.Length < 55){
			s += "                                                       ";
			s = s.Substring(0, 55);
		}
		return s;
	}

	/// <summary>
	/// One slot's code. Non-empty slots give five characters with the trailing space, while empty
	/// ones give four: spaces for layers above 0, and "0000" for layer 0.
	/// </summary>
	public string InfoCapaToString(InfoCreateAvSprite[] iavs, int qCapa){
		string s = string.Empty;
		if (iavs[qCapa].empty){
			return qCapa > 0 ? "    " : "0000";
		}

		int p = iavs[qCapa].indiceSp;
		s += p < 10 ? "0" : string.Empty;
		s += p.ToString();
		int c = iavs[qCapa].indiceColor;

		s += c < 10 ? "0" : string.Empty;
		s += c.ToString();

		s += " ";
		
		return s;
	}

	public string IntToS0(int qInt){
		return (qInt < 10 ? "0" : string.Empty) + qInt.ToString();
	}

	/// <summary>
	/// An out-of-range layer is ignored, and a negative indiceSp clears the slot. An out-of-range
	/// indiceSp stores null piece info with a white tint.
	/// </summary>
	public void AddCapaInfoToArray(InfoCreateAvSprite[] iavs, int capaSp, int indiceSp, int indiceColor){
		int l1 = iavs.Length;
		if (capaSp < 0 || capaSp >= l1){
			return;
		}
		else{
			if (indiceSp < 0){
				iavs[capaSp] = new InfoCreateAvSprite(true);
			}
			else{
				iavs[capaSp] = new InfoCreateAvSprite(false, capaSp, indiceSp, indiceColor, GetAvInfo(capaSp, indiceSp), GetTint(capaSp, indiceSp, indiceColor));
			}
		}
	}

	[ContextMenu("FixOCNB")]
	public void FixOCNB(){
		// Moves every piece of layers 1 to 4 down 8 pixels; each run shifts them again.
		for (int j = 1; j <= 4; j++){
			for (int i = 0, len = avSpriteDefs[j].arrayiSpAv.Length; i < len; i++){
				avSpriteDefs[j].arrayiSpAv[i].dy -= 8;
			}
		}
	}

}
