/*
 * Editor tooling for parallel per-language string tables, where index i means the same text in
 * every language. sColector gathers unique texts, and GetDiccId hands out their ids. InicScolector
 * seeds the collector from language 0. InicArrLangs and AddArrLangs copy collector texts into
 * every language, so untranslated entries hold the original text. LoadLangs replaces tables with
 * lines read by DiscoLangs.Lee from "<object name>/<language name>".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RepoLangs : MonoBehaviour {
	public naveCtrlr player;
	public Gtraductor gtraductor;
	[Space (10)]
	public ArrayStrings[] arrLangs;

	[Space (10)]
	public int nItemsScolectorAtStart;
	[Space (10)]
	public List<string> sColector = new List<string>();
	public int addDiccDedeIx = -1;

	[ContextMenu("Clear lista Colector")]
	public void ClearScolector(){
		sColector = new List<string>();
	}

	[ContextMenu("Inic lista Colector con Lang 0")]
	public void InicScolector(){
		sColector = new List<string>();
		int qCnt = 0;
		if(arrLangs != null && arrLangs.Length > 0){
			qCnt = arrLangs[0].arrayStrings.Length;
		}
		nItemsScolectorAtStart = qCnt;

		for (int i = 0; i < qCnt; i++){
			sColector.Add(arrLangs[0].arrayStrings[i]);
		}
	}

	/// <summary>
	/// Linear search for an exact match. Unknown text is appended, so repeated calls with the same
	/// text return the same id.
	/// </summary>
	public int GetDiccId(string texto){
		int i, qCnt = sColector != null ? sColector.Count : 0;
    	for (i = 0; i < qCnt; i++){
    		if( sColector[i] == texto )
    			return i;
    	}
		
        sColector.Add(texto);
		return sColector.Count - 1;  // ultimo anyadido y su id
	}

	[ContextMenu("Inic ArrLangs con Coletor")]
	public void InicArrLangs(){
		int qCnt = sColector != null ? sColector.Count : 0;
		// One table is built per entry of player.langs0.
		int qLangs = player.langs0.Length;

		arrLangs = new ArrayStrings[qLangs];
		arrLangs[0] = new ArrayStrings(new string[qCnt]);
		for (int i = 0; i < qCnt; i++){
			arrLangs[0].arrayStrings[i] = sColector[i];
		}
		for (int j = 1; j < qLangs; j++){
			arrLangs[j] = new ArrayStrings(new string[qCnt]);
			for (int i = 0; i < qCnt; i++){
				arrLangs[j].arrayStrings[i] = sColector[i];
			}
		}
	}

	[ContextMenu("Add colector a ArrLangs")]
	public void AddArrLangs(){
		int qCnt = sColector != null ? sColector.Count : 0;
		int qLangs = player.langs0.Length;
		// Example: seeded with 100 entries and grown to 108, every table grows by 8 and slots
		// 100–107 are filled. The tables must still hold exactly nItemsScolectorAtStart entries,
		// since writes start at that index.
		int incr = qCnt - nItemsScolectorAtStart;
		//  Incrementar len arr strings  en langsArrays
		IncrLangsArraysNitems(incr);

		for (int i = 0; i < incr; i++){
			arrLangs[0].arrayStrings[nItemsScolectorAtStart + i] = sColector[nItemsScolectorAtStart + i];
		}

		for (int qLang = 1; qLang < qLangs; qLang++){
			for (int i = 0; i < incr; i++){
				arrLangs[qLang].arrayStrings[nItemsScolectorAtStart + i] = sColector[nItemsScolectorAtStart + i];
			}
		}
	}

	public void  SearchInLang(int qIx, string qTxt){
		int totDiccs = arrLangs.Length;
		if (qIx < 0 || qIx >= totDiccs){
			UnityEngine.Debug.Log("RepoLangs >> SearchInLang >> indice langs no es correcto: " + qIx);
			return;
		}
		int cntR = 0;
		int qArrStrs = arrLangs[qIx].arrayStrings.Length;
		for (int i = 0; i < qArrStrs; i++){
			if (arrLangs[qIx].arrayStrings[i].Contains(qTxt)){
				UnityEngine.Debug.Log(">> " + i + " >> " + arrLangs[qIx].arrayStrings[i]);
				cntR++;
			}
		}
		UnityEngine.Debug.Log("RepoLangs >> SearchInLang >> dicc: " + qIx + "(" + player.langs0[qIx] + ") >> encontrados: " + cntR);
	}

	/// <summary>
	/// qTxt holds one string per language, written at entry qIx of each table in order.
	/// </summary>
	public void  UpdateIxLang(int qIx, string[] qTxt){
		int totDiccs = arrLangs.Length;
		int totTxts = qTxt.Length;
		if (totDiccs != totTxts){
			UnityEngine.Debug.Log("RepoLangs >> EditIxLang: " + qIx + " >> ERROR array strings length: " + totTxts);
			return;
		}
		for (int i = 0; i < totDiccs; i++){
			arrLangs[i].arrayStrings[qIx] = qTxt[i];
		}
		UnityEngine.Debug.Log("RepoLangs >> EditIxLang >> actualizado indice: " + qIx);
	}

	public void  IncrLangsArrays(){
		int qLangs = arrLangs.Length;
		int qStrs = arrLangs[0].arrayStrings.Length;
		int qStrsPlus1 = qStrs + 1;
		for (int i = 0; i < qLangs; i++){
			string[] sNew = new string[qStrsPlus1];
			for (int j = 0; j < qStrsPlus1; j++){
				if (j < qStrs){
					sNew[j] = arrLangs[i].arrayStrings[j];
				}
				else{
					sNew[j] = string.Empty;
				}
			}
			arrLangs[i].arrayStrings = sNew;
		}
		UnityEngine.Debug.Log("IncrLangsArrays >> " + qStrsPlus1);
	}

	/// <summary>
	/// Row length comes from language 0 and is applied to every language. New slots are filled with
	/// empty strings.
	/// </summary>
	public void IncrLangsArraysNitems(int nItems){
		int qLangs = arrLangs.Length;
		int qStrs = arrLangs[0].arrayStrings.Length;
		int qStrsPlusI = qStrs + nItems;
		for (int i = 0; i < qLangs; i++){
			string[] sNew = new string[qStrsPlusI];
			for (int j = 0; j < qStrsPlusI; j++){
				if (j < qStrs){
					sNew[j] = arrLangs[i].arrayStrings[j];
				}
				else{
					sNew[j] = string.Empty;
				}
			}
			arrLangs[i].arrayStrings = sNew;
		}
		UnityEngine.Debug.Log("RepoLangV2 >> IncrLangsArrays >> " + qStrsPlusI);
	}

	/// <summary>
	/// Clamps the language range to 1 or above and the item range to the table, then swaps reversed
	/// bounds. With the defaults and three languages, endLang -1 becomes 1 and endItem becomes 0,
	/// so the logged range is languages 1–1 and item 0–0.
	/// </summary>
	public void TraduccArrLangsRepo(int startLang = 1, int endLang = -1, int startItem = 0, int endItem = -1){
		int totLangs = arrLangs != null ? arrLangs.Length : 0;
		int totItems = totLangs > 0 ? arrLangs[0].arrayStrings.Length : 0;

		if (startLang < 1) startLang = 1;
		if (endLang >= totLangs) endLang = totLangs - 1;
		if (endLang < 1) endLang = 1;

		if (startItem < 0) startItem = 0;
		if (endItem >= totItems) endItem = totItems - 1;
		if (endItem < 0) endItem = 0;
		
		if (startLang > endLang){
			int inter = startLang; startLang = endLang; endLang = inter;
		}
		if (startItem > endItem){
			int inter = startItem; startItem = endItem; endItem = inter;
		}
		UnityEngine.Debug.Log(" Traducir >> Repo langs >>>  langs: " + startLang + "<>" + endLang + "   item: " + startItem + "<>" + endItem);
	}

	[ContextMenu("Log sOut RepoLangsV2 Dicc 1 - 300")]
	public void LogSout1(){
		int qCnt = sColector != null ? sColector.Count : 0;
		// Logs at most entries 0–299, one per line.
		int iniIx = 0; int endIx = qCnt > 300 ? 300 : qCnt;
		string sLog = string.Empty;
		for (int j = iniIx; j < endIx; j++){
			sLog += sColector[j] + '\n';
		}
		UnityEngine.Debug.Log(sLog);
	}

	[ContextMenu("Log sOut RepoLangsV2 Dicc 300 - 600")]
	public void LogSout2(){
		int qCnt = sColector != null ? sColector.Count : 0;
		int iniIx = 300; int endIx = qCnt > 600 ? 600 : qCnt;
		string sLog = string.Empty;
		for (int j = iniIx; j < endIx; j++){
			sLog += sColector[j] + '\n';
		}
		UnityEngine.Debug.Log(sLog);
	}

	[ContextMenu("Log sOut RepoLangsV2 Dicc 600 -")]
	public void LogSout3(){
		int qCnt = sColector != null ? sColector.Count : 0;
		int iniIx = 600; int endIx = qCnt;
		string sLog = string.Empty;
		for (int j = iniIx; j < endIx; j++){
			sLog += sColector[j] + '\n';
		}
		UnityEngine.Debug.Log(sLog);
	}

	[ContextMenu("Load Languages")]
	public void LoadLangs(){
		int qLangs = arrLangs != null ? arrLangs.Length : 0;
		for (int i = 0; i < qLangs; i++)
			LoadLangFromDisk(i);
	}

	[ContextMenu("Load Languages IT")]
	public void LoadLangsIT(){
		return;
	}

	[ContextMenu("Lee txts Adicionales")]
	public void LeeTxtsAdici(){
		if (addDiccDedeIx < 0) {
			Debug.Log("Lee txts Adicionales  >>  rellenar var >>  addDiccDedeIx");
		}
	}

	/// <summary>
	/// A non-empty filename is used as given; otherwise the path is built from this object's name
	/// and the first language name.
	/// </summary>
	string[] LoadLangFileFromDisk(string filename = ""){
		return DiscoLangs.Lee(filename == string.Empty ? name + "/" + player.langs0[0] : filename);
	}

	/// <summary>
	/// A null read leaves the existing table for that language in place.
	/// </summary>
	void LoadLangFromDisk(int qDicc, string filename = ""){
		string[] lineas = LoadLangFileFromDisk(filename == string.Empty ? name + "/" + player.langs0[qDicc] : filename);
		if (lineas != null)
			arrLangs[qDicc] = new ArrayStrings(lineas);
	}

}
