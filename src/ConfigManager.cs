/*
 * Keeps one CSVReader per resource name, built and loaded on its first request. Clear empties the
 * map, so later requests reload their tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigManager {
	
	static Dictionary<string,CSVReader> csvCache = new Dictionary<string, CSVReader>();
	public static Dictionary<string,CSVReader> CsvCache
	{
		get{return csvCache;}
	}
	
	public static CSVReader GetCsvData(string csvfile)
	{
		CSVReader data;
		if (!csvCache.TryGetValue (csvfile, out data)) {
			data = new CSVReader (csvfile);
			csvCache.Add (csvfile, data);
		}
		return data;
	}
	
	public static void Clear()
	{
		csvCache.Clear ();
	}
}
