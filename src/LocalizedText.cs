/*
 * Fills a Text or TextMeshProUGUI on the same object with the localized value of key once the
 * LocalizationManager reports ready.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {
	public string key;
	public bool menuFont;

	void Start() {
		StartCoroutine("ILocalizedText");
	}

	/// <summary>
	/// Waits until LocalizationManager has loaded the translations.
	/// </summary>
	IEnumerator ILocalizedText() {
		while (!LocalizationManager.instance.GetIsReady()) {
			yield return null;
		}

		Text uitext = GetComponent<Text>();
		// A legacy Text takes priority and also gets the language font, while a TextMeshProUGUI
		// only gets its text and keeps its own font.
		if (uitext != null) {
			uitext.text = LocalizationManager.instance.GetLocalizedValue(key);
			uitext.font = LocalizationManager.instance.getFont(menuFont);

			yield break;
		}

		TextMeshProUGUI textmesh = GetComponent<TextMeshProUGUI>();
		if (textmesh != null) {
			textmesh.SetText(LocalizationManager.instance.GetLocalizedValue(key));

			yield break;
		}
	}
}
