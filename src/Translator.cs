/*
 * Loads the Translations resource into a map on the first lookup, and keys without an entry come
 * back unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Translator
{
	private static Dictionary<string, string> _Translations;
	
	public static string GetTranslation(string pKey)
	{
		if(_Translations == null)
		{
			_Translations = new Dictionary<string, string>();
			string[] lines = (Resources.Load("Translations") as TextAsset).text.Split('\n');
			for(int i = 0; i < lines.Length; ++i)
			{
				int split = lines[i].IndexOf('=');
				// Keeps lines that start with # and contain =; the key keeps its #, and each
				// literal backslash-n becomes a line break.
				if(lines[i].StartsWith("#") && split > 0)
					_Translations[lines[i].Substring(0, split)] = lines[i].Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
		
		string text;
		return _Translations.TryGetValue(pKey, out text) ? text : pKey;
	}
}
