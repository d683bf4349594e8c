/*
 * Loads a per-language JSON table of key/value strings from StreamingAssets and serves text
 * lookups and language-dependent fonts. Start builds the file name from the saved language, and
 * LoadLocalizedText fills the dictionary and raises the ready flag that other scripts poll before
 * calling GetLocalizedValue or getFont.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TMPro;

public class LocalizationManager : MonoBehaviour {
	public static LocalizationManager instance;

	private Dictionary<string, string> localizedText;
	private bool isReady = false;
	private string missingTextString = "Localized text not found";

	void Awake() {
		instance = this;
	}

	void Start() {
		string fileName = "localizedText_%.json";

		// Every "%" in the pattern becomes the saved language code.
		fileName = fileName.Replace("%", SaveManager.instance.saveState.language);

		Debug.Log("use translation file:" + fileName);

		LoadLocalizedText(fileName);
	}

	public void LoadLocalizedText(string fileName) {
		// Entries with a null key are skipped, and a repeated key makes Dictionary.Add throw,
		// which ends the load before isReady is set. A missing file still sets the flag, so
		// waiting scripts continue with an empty table.
		localizedText = new Dictionary<string, string>();
		string filePath = Path.Combine(Application.streamingAssetsPath, fileName);

		if (File.Exists(filePath)) {
			string dataAsJson = File.ReadAllText(filePath);
			LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

			for (int i = 0; i < loadedData.items.Length; i++) {
				if (loadedData.items[i].key != null) {
					localizedText.Add(
						loadedData.items[i].key,
						loadedData.items[i].value
					);
				}
			}

			Debug.Log(
				"Data loaded, dictionary contains: " + localizedText.Count + " entries"
			);
		}
		else {
			Debug.LogError("Cannot find file " + fileName);
		}

		isReady = true;
	}

	/// <summary>
	/// A "%" in the key is first replaced by "PC", then removed if that key is absent, so "JUMP_%"
	/// tries "JUMP_PC" and then "JUMP_". An unfound key returns the missing-text message with the
	/// key appended, and every result is upper-cased.
	/// </summary>
	public string GetLocalizedValue(string key) {
		string result = missingTextString + " / " + key;
		string oldKey = key;
		bool found = key.Contains("%");
		key = key.Replace("%", "PC"); //replace & force texts to script format

		if (localizedText.ContainsKey(key)) {
			result = localizedText[key];
		}
		else if (found) {
			key = oldKey.Replace("%", string.Empty);
			if (localizedText.ContainsKey(key)) {
				result = localizedText[key];
			}
		}

		return result.ToUpper();
	}

	public bool GetIsReady() {
		return isReady;
	}

	/// <summary>
	/// In all three overloads, language ids of 5 and above get the Asian font; below that, each
	/// overload returns the regular, menu or caller-supplied font.
	/// </summary>
	public Font getFont() {
		if (SaveManager.instance.saveState.languageId >= 5) {
			return FontManager.instance.asianFont;
		}

		return FontManager.instance.euFont;
	}

	public Font getFont(bool menu) {
		if (SaveManager.instance.saveState.languageId >= 5) {
			return FontManager.instance.asianFont;
		}

		return (menu) ? FontManager.instance.euMenuFont : FontManager.instance.euFont;
	}

	public Font getFont(Font f) {
		if (SaveManager.instance.saveState.languageId >= 5) {
			return FontManager.instance.asianFont;
		}

		return f;
	}
}

/// <summary>
/// Matches the JSON layout read by JsonUtility: an items array of key/value pairs.
/// </summary>
[System.Serializable]
public class LocalizationData {
	public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem {
	public string key;
	public string value;
}
