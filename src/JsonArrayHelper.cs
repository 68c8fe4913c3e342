/*
 * Wraps arrays in an object with a single array field, because JsonUtility only reads and writes
 * objects at the top level. The T variants serialize each element to its own JSON string first, so
 * their format is an array of strings rather than an array of objects. Data must be read back with
 * the same pair of methods that wrote it.
 */
using UnityEngine;

public class JsonArrayHelper
{
	[System.Serializable]
	private class Wrapper<T>
	{
		public T[] array;
	}

	public static T[] getJsonArray<T>(string arrayJson)
	{
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(arrayJson);
		return wrapper.array;
	}

	public static string arrayToJson<T>(T[] array)
	{
		Wrapper<T> wrapper = new Wrapper<T>();
		wrapper.array = array;
		return JsonUtility.ToJson(wrapper);
	}

	public static T[] getJsonArrayT<T>(string arrayJson)
	{
		Wrapper<string> wrapper = JsonUtility.FromJson<Wrapper<string>>(arrayJson);
		// Each string element is a complete JSON document parsed on its own. For example,
		// {"array":["{\"a\":1}"]} yields one T.
		T[] array = new T[wrapper.array.Length];
		for(int i = 0; i < wrapper.array.Length; i++)
		{
			array[i] = JsonUtility.FromJson<T>(wrapper.array[i]);
		}
		return array;
	}
	public static string arrayToJsonT<T>(T[] array)
	{
		string[] stringArray = new string[array.Length];
		for(int i = 0; i < array.Length; i++)
		{
			stringArray[i] = JsonUtility.ToJson(array[i]);
		}

		return arrayToJson<string>(stringArray);
	}
}
