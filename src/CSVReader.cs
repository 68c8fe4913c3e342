using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

public class CSVReader 
{
		
	private string[] m_keys;
	private string m_fileName = string.Empty;
	private static string LINE_SPLIT_RE = @"\r\n|\n\r|\n|\r";
	private char _Separator = '#';   
	
	private List<Dictionary<string, string>> m_dataList= new List<Dictionary<string, string>>();

	private Dictionary<string,Dictionary<string,string>> m_datadic = new Dictionary<string, Dictionary<string,string>>();

	#region 属性

	public string FileName
	{
		get { return m_fileName;}
		set { m_fileName = value;}
		
	}
	public Dictionary<string,Dictionary<string,string>> Datadic
	{
		get{return m_datadic;}
	}

	public List<Dictionary<string,string>> DataList
	{
		get{return m_dataList;}
	}
	#endregion

	public CSVReader()
	{
	}
	public CSVReader(string fileName)
	{
		Load(fileName);
	}
	public CSVReader(string fileName, string content)
	{
		LoadContent(fileName,content);
	}
	
	public void RefreshDataDic()
	{
		m_datadic.Clear ();
		for (int i = 0; i < m_dataList.Count; i++) 
		{
			Dictionary<string, string> d = m_dataList[i];
			string key = m_keys[0];
			string id = "-1";
			d.TryGetValue(key, out id);
			Dictionary<string, string> value;
			if (m_datadic.TryGetValue(id,out value))
			{
				Debug.LogError(m_fileName + " " + key + "   " + id + "  have added");
			}else
			{
				m_datadic.Add(id,d);
			}
		}
	}

	public void Load(string fileName)
	{
		m_fileName = fileName;
		Read(m_fileName);
		RefreshDataDic ();
	}

	private void LoadContent(string filename,string content)
	{
		
		m_fileName = filename;
		ReadContent (content);
		RefreshDataDic ();
	}

	private void Read(string file) 
	{
		TextAsset data = Resources.Load (file) as TextAsset;
		if (data != null) {
			ReadContent(data.text);	
		} else 
		{
			#if UNITY_EDITOR
			Debug.LogError("CSVReader can't load file : " + file);
			#endif
		}
	}

	private void ReadContent(string txt)
	{
		string[] lines = Regex.Split(txt, LINE_SPLIT_RE);
		if (lines.Length <= 2)
			return;

		string[] keys = lines[2].Split(_Separator);
		m_keys = keys;
		for (var i=3; i< lines.Length; ++i)   
		{   
			string[] cells = lines[i].Split(_Separator);
			if (cells.Length == 0 || cells[0]==string.Empty)
				continue;
			
			Dictionary<string, string> dataMap = new Dictionary<string, string> ();
			for(var j= 0; j < keys.Length && j < cells.Length; j++)
			{
				dataMap[keys[j]] = cells[j];
			}
			
			m_dataList.Add(dataMap);
		}   
	}

	public void PrintData()
	{
	}

	public int num()
	{
		return m_dataList.Count;
	}

	public int keynum()
	{
		return m_keys.Length;
	}

	public string get(int dataIdx, string typeName)
	{
		string v = string.Empty;
		if (m_dataList.Count > dataIdx) {
			Dictionary<string, string> d = m_dataList[dataIdx];
			
			d.TryGetValue(typeName,out v);

		}
		return v;
	}

	public int getInt(int dataIdx, string typeName)
	{
		string str = get (dataIdx, typeName);
		return int.Parse (str);
	}

	public float getFloat(int dataIdx, string typeName)
	{
		string str = get (dataIdx, typeName);
		return float.Parse (str, CultureInfo.InvariantCulture);
	}
	
	public string getById(string id,string typeName)
	{
		if (m_keys == null) {
			return "-1";
		}

		Dictionary<string, string> dic;
		m_datadic.TryGetValue(id,out dic);
		string text = "-1";

		if (dic != null) {
			dic.TryGetValue(typeName, out text);
		}
		if (string.IsNullOrEmpty(text)) {
			text = "-1";
		}
		return text;
		
	}

	public string getMultiLanById(string id,string typeName)
	{
		if (m_keys == null) {
			return "-1";
		}

		Dictionary<string, string> dic;
		m_datadic.TryGetValue(id, out dic);
		string text = "-1";

		if (dic != null) {
			dic.TryGetValue (typeName, out text);
		}
		
		if (string.IsNullOrEmpty (text)) {
			text = "-1";
		}
		return text;

	}
	
	public string getstringById(string id,string typeName)
	{
		if (m_keys == null) {
			return "-1";
		}

		Dictionary<string, string> dic;
		m_datadic.TryGetValue(id, out dic);
		string text = "-1";

		if (dic != null) {
		  dic.TryGetValue (typeName, out text);
		}

		if (string.IsNullOrEmpty (text)) {
			text = "-1";
		}
		return text;
	}
	
	public int getintById(string id,string typeName)
	{
		string text = getById(id,typeName);
		int value = -1;
		try
		{
			value = int.Parse(text);
		}
		catch
		{
		}
		return value;
	}
	
	public float getfloatById(string id,string typeName)
	{
		string text = getById(id,typeName);
		float value = -1f;
		try
		{
			value = float.Parse(text, CultureInfo.InvariantCulture);
		}
		catch
		{
			UnityEngine.Debug.Log(id+" "+typeName+" "+text);
		}
		return value;
	}
	
	public Vector3 getVector3ById(string id, string typeName)
	{
		string[] vecArray = getArrayById(id, typeName);
		if (vecArray.Length == 3) 
		{
			return new Vector3(
				float.Parse(vecArray[0], CultureInfo.InvariantCulture),
				float.Parse(vecArray[1], CultureInfo.InvariantCulture),
				float.Parse(vecArray[2], CultureInfo.InvariantCulture)
				);
		}
		return Vector3.zero;
	}
	
	public Vector2 getVector2ById(string id, string typeName)
	{
		string[] vecArray = getArrayById(id, typeName);
		if (vecArray.Length == 2) {
			return new Vector2(
				float.Parse(vecArray[0], CultureInfo.InvariantCulture),
				float.Parse(vecArray[1], CultureInfo.InvariantCulture)
				);
		}
		return Vector2.zero;
	}
	
	public string[] getArrayById (string id, string typeName)
	{
		string text = getById(id,typeName);
		if(text == "-1")
		{
			return new string[0];
		}
		return text.Split('|');
	}
}
