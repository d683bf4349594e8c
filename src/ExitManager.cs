/*
 * Finishes a run: endGame stops player movement, shows a closing story message, unlocks a trophy
 * and updates the best-time records kept in the save state. Five seconds later it rewrites the
 * current slot and loads an ending scene. Which message, trophy, records and ending scene are used
 * depends on whether the slot is already in new game plus.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class ExitManager : MonoBehaviour
{


    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Entry point; PlayerController, SaveManager and the other singletons must exist, since none
    /// of them is null-checked.
    /// </summary>
    public void endGame() {
        PlayerController.instance.movingAllowed = false;

        if (!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus) {
            normalGame();
        } else {
            ngpGame();
        }
    }

    void normalGame() {
        UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Story98"), 5, false);

        Invoke("winNormal", 5);

        TrophiesAchievementsManager.instance.unlockTrophiesAchievements(1);

        // A stored time of 0 counts as no record yet, so the first finish always sets it; after
        // that only a smaller playedTime replaces it, together with the slot's powerOrder.
        if (GameManager.instance.playedTime < SaveManager.instance.saveState.timeAnyNormal || SaveManager.instance.saveState.timeAnyNormal == 0) {
            SaveManager.instance.saveState.timeAnyNormal = GameManager.instance.playedTime;
            SaveManager.instance.saveState.powerOrderAnyNormal = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powerOrder;
        }

        // The full-completion record needs exactly 50 gems here; a faster finish with fewer gems
        // leaves it unchanged.
        if (GameManager.instance.playedTime < SaveManager.instance.saveState.time100Normal || SaveManager.instance.saveState.time100Normal == 0) {
            if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount == 50) {

                SaveManager.instance.saveState.time100Normal = GameManager.instance.playedTime;
                SaveManager.instance.saveState.powerOrder100Normal = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powerOrder;
            }
        }
    }

    void ngpGame() {
        UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Story99"), 5, false);

        Invoke("winNGP", 5);

        TrophiesAchievementsManager.instance.unlockTrophiesAchievements(2);

        if (GameManager.instance.playedTime < SaveManager.instance.saveState.timeAnyNG || SaveManager.instance.saveState.timeAnyNG == 0) {
            SaveManager.instance.saveState.timeAnyNG = GameManager.instance.playedTime;
            SaveManager.instance.saveState.powerOrderAnyNG = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powerOrder;
        }
        if (GameManager.instance.playedTime < SaveManager.instance.saveState.time100NG || SaveManager.instance.saveState.time100NG == 0) {
            // In new game plus the full-completion record needs exactly 100 gems.
            if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].gemsCount == 100) {


                SaveManager.instance.saveState.time100NG = GameManager.instance.playedTime;
                SaveManager.instance.saveState.powerOrder100NG = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].powerOrder;

            }
        }
    }


    /// <summary>
    /// Runs 5 s after normalGame. It switches the slot into new game plus, starting from "Intro
    /// NG+" at position 3 with movement allowed, saves, then loads the "End" scene.
    /// </summary>
    private void winNormal() {
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelName = "Intro NG+";
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].positionIdInLevel = 3;
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].movingAllowed = true;
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus = true;
        SaveManager.instance.save(false);


        SceneLoader.instance.loadScene("End");
    }

    /// <summary>
    /// Same slot rewrite for a finished new game plus run, restarting from "Level 1-0" at position
    /// 3, then loads "End NG+".
    /// </summary>
    private void winNGP() {
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelName = "Level 1-0";
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].positionIdInLevel = 3;
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].movingAllowed = true;
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].newgameplus = true;
        SaveManager.instance.save(false);
        SceneLoader.instance.loadScene("End NG+");
    }


}
