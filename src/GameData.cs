/*
 * Keeps game settings and progress in one static key-value table that lives for the whole run.
 * Load reads it once from an encrypted text file in the persistent data path, the typed Set and
 * Get methods read and change it in memory, and Save turns every entry back into text, encrypts it
 * and overwrites the file. Int values sit in the table XORed with a fixed mask and go to disk
 * unmasked, so reading them straight from the table gives masked numbers. Load should run before
 * any Get, or reads fall back to their defaults.
 */
using System;
using System.Collections;
using System.IO;

using LitJson;

using UnityEngine;

/// <summary>
/// 保存游戏数据， 如声音，玩家，排行，解锁等信息
/// </summary>
public class GameData : MonoBehaviour
{
	/// <summary>
	/// Ends each entry in the saved text; Load splits on it and drops empty pieces, so the one
	/// after the last entry is harmless.
	/// </summary>
	private const string SEPARATOR_ITEM = "\n_|_\n";

	/// <summary>
	/// Separates type name, key and value within an entry; a value containing this text splits into
	/// more than three parts and Load skips that entry.
	/// </summary>
	private const string SEPARATOR_KEYVALUE = " _|_ ";

	/// <summary>
	/// Holds ints masked, other value types and strings as they are, and objects read from the file
	/// as their JSON text until Get&lt;T&gt; parses them.
	/// </summary>
	private static Hashtable mapGameData = new Hashtable ();

	private static readonly string fileName = Application.persistentDataPath + "/GameData.txt";

	/// <summary>
	/// Set on the first Load that finds the file, so later calls do nothing; stays false while the
	/// file is missing, so Load can be tried again.
	/// </summary>
	private static bool isLoaded = false;

	/// <summary>
	/// Set by Set and Remove; Save writes nothing while it is false unless forced.
	/// </summary>
	private static bool hasChanged = false;

	public static void Load ()
	{
		if (!isLoaded && File.Exists (fileName)) {
			// Lets LitJson fill long fields from int JSON numbers when Get<T> later parses stored
			// objects.
			JsonMapper.RegisterImporter<int, long> (ImporterFunc);
			isLoaded = true;
			if (Debug.isDebugBuild) {
				Debug.Log (fileName);
			}
			string readFile = File.ReadAllText (fileName);
			if (!string.IsNullOrEmpty (readFile)) {
				string strData = StringEncryption.Decrypt (readFile);
				// In debug builds a file that already contains the item separator is read as plain
				// text, so an unencrypted file works.
				if (Debug.isDebugBuild && readFile.Contains (SEPARATOR_ITEM)) {
					strData = readFile;
				}
				mapGameData.Clear ();
				string[] arrData = strData.Split (new string[]{SEPARATOR_ITEM}, StringSplitOptions.RemoveEmptyEntries);
				foreach (string data in arrData) {
					try {
						// An entry such as "Int32 _|_ coins _|_ 5" splits into type name, key and
						// value, with the type name as Save wrote it from Type.Name.
						string[] arrValue = data.Split (new string[]{SEPARATOR_KEYVALUE}, StringSplitOptions.None);
						if (arrValue.Length == 3) {
							if (arrValue [0] == typeof(int).Name) {
								// The file holds the plain number; masking it here keeps the
								// table's rule for ints that GetInt undoes.
								mapGameData.Add (arrValue [1], int.Parse (arrValue [2]) ^ 0x789ABCDE);
							} else if (arrValue [0] == typeof(long).Name) {
								mapGameData.Add (arrValue [1], long.Parse (arrValue [2]));
							} else if (arrValue [0] == typeof(float).Name) {
								mapGameData.Add (arrValue [1], float.Parse (arrValue [2]));
							} else if (arrValue [0] == typeof(double).Name) {
								mapGameData.Add (arrValue [1], double.Parse (arrValue [2]));
							} else if (arrValue [0] == typeof(bool).Name) {
								mapGameData.Add (arrValue [1], bool.Parse (arrValue [2]));
							} else {
								// Unknown type names, including the JSON of objects, keep the raw
								// string, which Get<T> parses on demand.
								mapGameData.Add (arrValue [1], arrValue [2]);
							}
						} else {
							Debug.LogError ("Deserialize() Error: " + data + " has " + arrValue.Length + " element(s).");
						}
					} catch (Exception ex) {
						// A bad number, or a key already present (Hashtable.Add throws on
						// duplicates), drops only this entry; the first value for a key stays.
						Debug.LogError (ex.ToString ());
					}
				}
			}
		}
	}

	private static long ImporterFunc (int input)
	{
		return input;
	}

	public static bool HasKey (string key)
	{
		return mapGameData.ContainsKey (key);
	}

	public static void SetInt (string key, int value)
	{
		Set<int> (key, value);
	}

	public static void SetFloat (string key, float value)
	{
		Set<float> (key, value);
	}

	public static void SetBool (string key, bool value)
	{
		Set<bool> (key, value);
	}

	public static void SetString (string key, string value)
	{
		Set<string> (key, value);
	}

	/// <summary>
	/// Ints are stored masked and everything else as given, replacing any old value; the table is
	/// marked changed even when the value is equal.
	/// </summary>
	public static void Set<T> (string key, T value)
	{
		Type type = typeof(T);
		if (type == typeof(int)) {
			if (mapGameData.ContainsKey (key)) {
				mapGameData [key] = ((int)(object)value) ^ 0x789ABCDE;
			} else {
				mapGameData.Add (key, ((int)(object)value) ^ 0x789ABCDE);
			}
		} else if (mapGameData.ContainsKey (key)) {
			mapGameData [key] = value;
		} else {
			mapGameData.Add (key, value);
		}
		hasChanged = true;
	}

	public static int GetInt (string key, int defaultValue = default(int))
	{
		// Only a boxed int matches, so a key holding a long or a string returns the default; the
		// XOR removes the mask added by Set or Load.
		if (mapGameData.ContainsKey (key) && mapGameData [key] is int) {
			return (int)mapGameData [key] ^ 0x789ABCDE;
		}
		return defaultValue;
	}

	public static float GetFloat (string key, float defaultValue = default(float))
	{
		if (mapGameData.ContainsKey (key) && mapGameData [key] is float) {
			return (float)mapGameData [key];
		}
		return defaultValue;
	}

	public static bool GetBool (string key, bool defaultValue = default(bool))
	{
		if (mapGameData.ContainsKey (key) && mapGameData [key] is bool) {
			return (bool)mapGameData [key];
		}
		return defaultValue;
	}

	public static string GetString (string key, string defaultValue = "")
	{
		if (mapGameData.ContainsKey (key) && mapGameData [key] is string) {
			return (string)mapGameData [key];
		}
		return defaultValue;
	}

	/// <summary>
	/// Int, float, bool and string go to the typed getters. Any other T is returned as is if
	/// already stored as T; otherwise the stored value's text is parsed as JSON and written back,
	/// so the parse happens once, without marking the table changed. Failures are logged and give
	/// defaultValue.
	/// </summary>
	public static T Get<T> (string key, T defaultValue = default(T))
	{
		if (HasKey (key)) {
			try {
				if (typeof(T) == typeof(int)) {
					return (T)(object)GetInt (key, (int)(object)defaultValue);
				} else if (typeof(T) == typeof(float)) {
					return (T)(object)GetFloat (key, (float)(object)defaultValue);
				} else if (typeof(T) == typeof(bool)) {
					return (T)(object)GetBool (key, (bool)(object)defaultValue);
				} else if (typeof(T) == typeof(string)) {
					return (T)(object)GetString (key, (string)(object)defaultValue);
				}
				if (mapGameData [key] is T) {
					return (T)mapGameData [key];
				} else {
					mapGameData [key] = JsonMapper.ToObject<T> (mapGameData [key].ToString ());
					return (T)mapGameData [key];
				}
			} catch (Exception ex) {	
				Debug.LogError ("GetObj Error:" + ex.ToString ());
			}
		}
		return defaultValue;
	}

	public static void Remove (string key)
	{
		if (mapGameData.ContainsKey (key)) {
			mapGameData.Remove (key);
			hasChanged = true;
		}
	}

	/// <summary>
	/// Does nothing unless something was Set or Removed since load, or force is true.
	/// </summary>
	public static void Save (bool force = false)
	{
		if (!hasChanged && !force) {
			return;
		}
		string mapDataString = string.Empty;
		// Iterates a shallow copy, not the live table.
		Hashtable temp = (Hashtable)mapGameData.Clone ();
		IDictionaryEnumerator ie = temp.GetEnumerator ();
		Type t;
		while (ie.MoveNext ()) {
			t = ie.Value.GetType ();
			if (t == typeof(int)) {
				// Ints are unmasked before writing, so the file holds real numbers and Load masks
				// them again.
				mapDataString += t.Name + SEPARATOR_KEYVALUE + ie.Key + SEPARATOR_KEYVALUE + ((int)ie.Value ^ 0x789ABCDE).ToString () + SEPARATOR_ITEM;
			} else if (t.IsValueType || t == typeof(string)) {
				// Load turns only Int64, Single, Double and Boolean text back into numbers or
				// bools; any other value type comes back as a string.
				mapDataString += t.Name + SEPARATOR_KEYVALUE + ie.Key + SEPARATOR_KEYVALUE + ie.Value.ToString () + SEPARATOR_ITEM;
			} else {
				try {
					// Reference types are written as JSON tagged with their type name; one that
					// fails to serialize is logged and left out of the file.
					string jsonString = JsonMapper.ToJson (ie.Value);
					mapDataString += t.Name + SEPARATOR_KEYVALUE + ie.Key + SEPARATOR_KEYVALUE + jsonString + SEPARATOR_ITEM;
				} catch (Exception ex) {
					Debug.LogError ("Invalid data type for key: " + ie.Key + "\r\n" + ex.ToString ());
				}
			}
		}
		// The whole text is encrypted as one block and replaces what the file held.
		string encryptString = StringEncryption.Encrypt (mapDataString);
		File.WriteAllText (fileName, encryptString);
	}
}
