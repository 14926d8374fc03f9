using UnityEngine;
using System.Collections.Generic;
using System.IO;

// los textos de idiomas en disco: un archivo de texto por lista, un string por línea, en Assets/Langs/<carpeta>/<nombre>.txt
public static class DiscoLangs {

	public static string Ruta(string nombre){
		if (Path.GetExtension(nombre) == string.Empty)
			nombre += ".txt";
		return Path.IsPathRooted(nombre) ? nombre : Path.Combine(Application.dataPath, "Langs", nombre);
	}

	public static string[] Lee(string nombre){
		string fn = Ruta(nombre);
		if (!File.Exists(fn)){
			Debug.Log("DiscoLangs >> File not found: " + fn);
			return null;
		}
		string[] lineas = File.ReadAllLines(fn);
		for (int i = 0; i < lineas.Length; i++)
			lineas[i] = lineas[i].Replace("\\n", "\n");
		Debug.Log("DiscoLangs >> leidos " + lineas.Length + " de: " + fn);
		return lineas;
	}

	public static void Escribe(string nombre, IList<string> textos){
		string fn = Ruta(nombre);
		int n = textos != null ? textos.Count : 0;
		string[] lineas = new string[n];
		for (int i = 0; i < n; i++)
			lineas[i] = (textos[i] ?? string.Empty).Replace("\n", "\\n");
		Directory.CreateDirectory(Path.GetDirectoryName(fn));
		File.WriteAllLines(fn, lineas);
		Debug.Log("DiscoLangs >> escritos " + n + " en: " + fn);
	}

	// el idioma qDicc de un diccionario desde su archivo; sin archivo se queda como estaba
	public static void LeeDicc(ArrayStrings[] arrLangs, int qDicc, string nombre){
		string[] lineas = Lee(nombre);
		if (lineas != null)
			arrLangs[qDicc] = new ArrayStrings(lineas);
	}

	public static List<string> LeeLista(string nombre, List<string> actual){
		string[] lineas = Lee(nombre);
		return lineas != null ? new List<string>(lineas) : actual;
	}
}
