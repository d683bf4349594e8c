/*
 * Short new game plus intro: a localized text appears at 1 s and is removed at 4 s. At 6 s the
 * current slot is set to new game plus, starting at "Level 1-0" position 3, then it is saved and
 * that level is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroNGPManager : MonoBehaviour
{

    SFXManager sfx;
    public GameObject text;

    void Start()
    {
        sfx = GetComponentInChildren<SFXManager>();

        text.GetComponentInChildren<Text>().text = string.Empty;

       

        Invoke("addText", 1);
        Invoke("removeText", 4);

        
        Invoke("lauchNGP", 6);

    }

    void Update()
    {

    }

    void lauchNGP() {
        // Same slot rewrite as at the end of a new game plus run, so the save already points at
        // the level being loaded.
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelName = "Level 1-0";
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].positionIdInLevel = 3;
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].movingAllowed = true;
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus = true;
        SaveManager.instance.save(false);
        SceneLoader.instance.loadScene("Level 1-0");
    }



    void removeText() {
        text.SetActive(false);
    }

    void addText() {
        StartCoroutine(IAddtext(LocalizationManager.instance.GetLocalizedValue("IntroNGP"), text.GetComponentInChildren<Text>()));
    }


    /// <summary>
    /// Same letter reveal as the main intro; with letter-by-letter text off, the whole text is written at once.
    /// </summary>
    IEnumerator IAddtext(string message, Text t) {
        t.font = LocalizationManager.instance.getFont();
        if (SaveManager.instance.saveState.defilText) {
            sfx.playClip(0);
            // Shows j characters and keeps the rest transparent so the layout does not shift; one
            // character per 1/30 s of real time.
            for (int j = 0; j < message.Length; j++) {
                t.text = message.Substring(0, j);
                t.text += "<color=#00000000>";
                t.text += message.Substring(j, message.Length - j);
                t.text += "</color>";
                yield return new WaitForSecondsRealtime(1f / 30f);
                if (!sfx.isPlaying()) {
                    sfx.playClip(0);
                }
            }
            sfx.stopClip();
        }
        // This final assignment shows the full text, including the last character the loop leaves
        // covered.
        t.text = message;

    }
}
