/*
 * Wraps PlayerPrefs so that every stored value gets a companion checksum, and reads return a
 * default when the checksum does not match. Each key gets three side entries, key_checksum,
 * key_used_key and key_type. They record the checksum, the index of the salt drawn from keys, and
 * the value's type name. Setters write the raw value and then these entries, and getters recompute
 * the checksum from the stored salt index and compare. The static field initializer fills keys
 * before the class is used.
 */
using UnityEngine;
using System;
public class EncryptedPlayerPrefs {
	public static string [] keys;
	
	/// <summary>
	/// keysInitialized exists only so that InitializeKeys runs as part of static initialization.
	/// </summary>
	public static bool keysInitialized = InitializeKeys ();
	public static bool InitializeKeys() { // Generates keys for saving to player prefs
		keys = new string[5];
		keys[0] = "<KEY_00>";
		keys[1] = "<KEY_01>";
		keys[2] = "<KEY_02>";
		keys[3] = "<KEY_03>";
		keys[4] = "<KEY_04>";
		return true;
	}
	
	public static void Init () {
	}
	
	/// <summary>
	/// Maps each char c to 58c + 358, then subtracts 122 until the result is at most 122 and adds
	/// 48 while it is below 48. For example, '1' (49) gives 3200, which reduces to 28 and then to
	/// 76, 'L'. Only the first 15 characters are processed.
	/// </summary>
	public static string SimpleEncrypt(string s) {
		string encryptedString = string.Empty;
		for (int index = 0; index < Mathf.Min(15, s.Length); index++) {
			char car = s[index];
			int nA = (int)car + 358 + ((int)car * 57);
			while (nA > 122) // z
				nA -= 122;
			while (nA < 48) // 0
				nA += 48;
			encryptedString += (char)nA;
		}
		return encryptedString;
	}
	
	/// <summary>
	/// A random salt index is drawn on each save, so the same value can produce different checksums
	/// over time. The checksum input is type, then salt, then value.
	/// </summary>
	public static void SaveEncryption(string key, string type, string value) {
		
		int rndKeyIndex = UnityEngine.Random.Range(0, keys.Length);
		string rndKey = keys[rndKeyIndex];
		string encVal = SimpleEncrypt(type + rndKey + value);
		
		PlayerPrefs.SetString(key + "_checksum", encVal);
		PlayerPrefs.SetInt(key + "_used_key", rndKeyIndex);
		PlayerPrefs.SetString(key + "_type", type);
		// no need to save, set automatically
	}
	
	/// <summary>
	/// Uses the salt index saved by SaveEncryption; a key without a _checksum entry fails the
	/// check.
	/// </summary>
	public static bool CheckEncryption(string key, string type, string value) {
		
		int usedKeyIndex = PlayerPrefs.GetInt(key + "_used_key");
		string usedKey = keys[usedKeyIndex];
		string check = SimpleEncrypt(type + usedKey + value);
		
		if (!PlayerPrefs.HasKey(key + "_checksum"))
			return false;
		string checkRef = PlayerPrefs.GetString(key + "_checksum");
		return (checkRef == check);
	}
	
	public static void SetInt (string key, int value) {
		PlayerPrefs.SetInt(key, value);
		SaveEncryption(key, "int", value.ToString());
	}
	
	public static void SetFloat (string key, float value) {
		PlayerPrefs.SetFloat(key, value);
		// Floats are checked as the floor of value times 1000, so 1.2345 is checked as "1234"; the
		// getter must use the same rounding.
		SaveEncryption(key, "float", Mathf.Floor(value*1000f).ToString());
	}
	
	public static void SetString (string key, string value) {
		PlayerPrefs.SetString(key, value);
		SaveEncryption(key, "string", value);
	}
	
	public static int GetInt (string key) {
		return GetInt(key, 0);
	}
	
	public static float GetFloat (string key) {
		return GetFloat(key, 0f);
	}
	
	public static string GetString (string key) {
		return GetString(key, string.Empty);
	}
	
	/// <summary>
	/// PlayerPrefs.GetInt yields 0 for a missing key, so the checksum check decides whether the
	/// default is returned.
	/// </summary>
	public static int GetInt (string key, int defaultValue) {
		int val = PlayerPrefs.GetInt(key);
		if (!CheckEncryption(key, "int", val.ToString()))
			return defaultValue;
		return val;
	}
	
	public static float GetFloat (string key, float defaultValue) {
		float val = PlayerPrefs.GetFloat(key);
		if (!CheckEncryption(key, "float", Mathf.Floor(val*1000f).ToString()))
			return defaultValue;
		return val;
	}
	
	public static string GetString (string key, string defaultValue) {
		string val = PlayerPrefs.GetString(key);
		if (!CheckEncryption(key, "string", val))
			return defaultValue;
		return val;
	}
	
	private static string getValue (string key, string type) {
		string val = string.Empty;
		if (type == "string") {
			val = PlayerPrefs.GetString(key);
		}
		else if (type == "int") {
			int iVal = PlayerPrefs.GetInt(key);
			val = iVal.ToString();
		}
		else if (type == "float") {
			float fVal = PlayerPrefs.GetFloat(key);
			val = Mathf.Floor(fVal*1000f).ToString();
		}
		return val;
	}
	
	/// <summary>
	/// Uses the saved type name to rebuild the checked string; an unknown type makes getValue
	/// return an empty string.
	/// </summary>
	public static bool HasKey (string key) {
		if (!PlayerPrefs.HasKey(key))
			return false;
		string type = PlayerPrefs.GetString(key + "_type");
		string val = getValue(key, type);
		if (!CheckEncryption(key, type, val))
			return false;
		return true;
	}
	
	/// <summary>
	/// Removes the value and all three side entries together so a later save starts clean.
	/// </summary>
	public static void DeleteKey (string key) {
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.DeleteKey(key + "_checksum");
		PlayerPrefs.DeleteKey(key + "_used_key");
		PlayerPrefs.DeleteKey(key + "_type");
	}
}
