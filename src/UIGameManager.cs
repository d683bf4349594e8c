/*
 * Drives the level's overlay panels from the game state: each frame Update reads the gamepad only
 * for the current state, so input for the power choice, map, pause and end panel acts only while
 * that state is set. Panels go through openPanel and closePanel, which pair the state change with
 * the camera's UI lines, and closePanel goes back to play only if the state is still the one it
 * opened. Messages run as a coroutine gated by messageOnScreen, so at most one batch shows at a
 * time. A power choice flows from displayChoice, which stores the pickup id and its PowersManager,
 * to takeChoice, which writes the power into the current save slot, refreshes the player, level
 * and music from it, and saves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-level UI: messages, the power choice, the map, the pause, the end panel and the trophy
/// popup. Opening a panel sets the game state and the camera's frame lines.
/// </summary>
public class UIGameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the UI through it, so it holds whichever instance awoke
    /// last.
    /// </summary>
    public static UIGameManager instance;

    public Text[] areaNameText;
    public GameObject gemsPicsHeader;

    public GameObject messagePanel;
    public Text messageText;

    public GameObject choicePanel;
    public Image[] choiceImages;
    public GameObject[] choiceSelections;
    public Sprite[] powersSprites;

    public GameObject mapPanel;
    public GameObject pausePanel;
    public GameObject endPanel;

    public GameObject trophyPanel;
    public Image trophyImage;
    public Text trophyNameText;
    public Text trophyDescriptionText;
    /// <summary>
    /// Seconds a trophy popup stays up; a newer trophy restarts this count.
    /// </summary>
    public float trophyDisplayTime = 3f;

    /// <summary>
    /// True from an accepted addMessage until its coroutine ends; while set, further messages are
    /// refused.
    /// </summary>
    private bool messageOnScreen;
    /// <summary>
    /// choiceId is the pickup's pair index and choiceSelected is the side inside it; takeChoice
    /// combines them, so pair 2 with the right side gives power 5.
    /// </summary>
    private int choiceId;
    private int choiceSelected;
    /// <summary>
    /// The pickup whose choice is pending; takeChoice opens it once the power is granted.
    /// </summary>
    private PowersManager choiceCollect;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Every panel starts hidden, whatever its state in the scene.
        messagePanel.SetActive(false);
        choicePanel.SetActive(false);
        mapPanel.SetActive(false);
        pausePanel.SetActive(false);
        endPanel.SetActive(false);
        trophyPanel.SetActive(false);

        // The gem pictures header shows only when the current slot has the detector.
        gemsPicsHeader.SetActive(SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].displayDetector);
    }

    void Update()
    {
        switch (GameManager.instance.gameState)
        {
            case GameManager.GameState.upgrade:
                // The stick must pass half its range to pick a side; between -0.5 and 0.5 the
                // selection stays as it is.
                if (GamepadInput.GetAxisHorizontal() < -0.5f)
                {
                    selectChoice(0);
                }
                else if (GamepadInput.GetAxisHorizontal() > 0.5f)
                {
                    selectChoice(1);
                }
                // Jump is read after the stick, so a side moved to in the same frame is the one
                // taken.
                if (GamepadInput.JumpDown())
                {
                    takeChoice();
                }
                break;

            case GameManager.GameState.map:
                if (GamepadInput.MapDown() || GamepadInput.CancelDown())
                {
                    hideMap();
                }
                break;

            case GameManager.GameState.pause:
                if (GamepadInput.PauseDown() || GamepadInput.CancelDown())
                {
                    pausePanel.SetActive(false);
                    closePanel(GameManager.GameState.pause);
                }
                break;

            case GameManager.GameState.text:
                // Messages that pause also set the text state; jump and cancel act here only while
                // the end panel is up, otherwise the text state waits for the message coroutine.
                if (endPanel.activeSelf)
                {
                    if (GamepadInput.JumpDown())
                    {
                        endPanel.SetActive(false);
                        // The state leaves text before endGame runs, so this case stops reading
                        // input for the end panel.
                        GameManager.instance.gameState = GameManager.GameState.end;
                        FindObjectOfType<ExitManager>().endGame();
                    }
                    else if (GamepadInput.CancelDown())
                    {
                        endPanel.SetActive(false);
                        GameManager.instance.gameState = GameManager.GameState.play;
                        playerCollision.instance.removeMessage();
                    }
                }
                break;

            case GameManager.GameState.play:
                // When the map does not open, because the button was not pressed or the slot
                // forbids it, pause is checked; pressing both in one frame favours an allowed map.
                if (GamepadInput.MapDown() && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].mapAllowed)
                {
                    mapPanel.SetActive(true);
                    // The gem pictures are refreshed each time the map opens.
                    updateGemsDisplay();
                    openPanel(GameManager.GameState.map, DeadzoneCamera.instance.linesGapMap);
                }
                else if (GamepadInput.PauseDown())
                {
                    pausePanel.SetActive(true);
                    openPanel(GameManager.GameState.pause, DeadzoneCamera.instance.linesGapPause);
                }
                break;
        }
    }

    /// <summary>
    /// Used for the choice, map and pause panels; the end panel and messages only set the state and
    /// leave the camera lines as they are.
    /// </summary>
    private void openPanel(GameManager.GameState state, Vector2 linesGap)
    {
        GameManager.instance.gameState = state;
        DeadzoneCamera.instance.linesGap = linesGap;
        DeadzoneCamera.instance.UIlinesActivated = true;
    }

    /// <summary>
    /// Back to play only from the state the panel opened; a death in between is kept.
    /// </summary>
    private void closePanel(GameManager.GameState state)
    {
        DeadzoneCamera.instance.removeLinesUI();
        if (GameManager.instance.gameState == state)
        {
            GameManager.instance.gameState = GameManager.GameState.play;
        }
    }

    /// <summary>
    /// Returns false, showing nothing, while another message is on screen; callers retry later.
    /// </summary>
    public bool addMessage(string message, float time, bool pause = false)
    {
        return addMessage(new string[] { message }, time, pause);
    }

    public bool addMessage(string[] messages, float time, bool pause)
    {
        // A refused message is dropped, not queued; the caller must call again.
        if (messageOnScreen)
        {
            return false;
        }

        messageOnScreen = true;
        // The flag is set before the coroutine starts, so a second call in the same frame is
        // refused.
        StartCoroutine(Imessages(messages, time, pause));
        return true;
    }

    /// <summary>
    /// Each message stays time seconds; with pause the game waits in the text state meanwhile.
    /// </summary>
    IEnumerator Imessages(string[] messages, float time, bool pause)
    {
        if (pause)
        {
            GameManager.instance.gameState = GameManager.GameState.text;
        }

        messagePanel.SetActive(true);
        // The font is set once per batch, before the first message.
        messageText.font = LocalizationManager.instance.getFont();

        for (int i = 0; i < messages.Length; i++)
        {
            messageText.text = messages[i];
            // WaitForSeconds counts scaled time, so three messages of 2 seconds keep the panel up
            // about 6 seconds of game time, and longer if time is slowed.
            yield return new WaitForSeconds(time);
        }

        messagePanel.SetActive(false);
        messageText.text = string.Empty;

        // Play comes back only for a pausing batch and only if the state is still text, so a state
        // set meanwhile by other code is kept.
        if (pause && GameManager.instance.gameState == GameManager.GameState.text)
        {
            GameManager.instance.gameState = GameManager.GameState.play;
        }

        // Cleared last, after the state change, so the next message can start.
        messageOnScreen = false;
    }

    /// <summary>
    /// Power pickup id offers the powers id*2 and id*2+1.
    /// </summary>
    public void displayChoice(int id, PowersManager collect)
    {
        choiceId = id;
        choiceCollect = collect;

        for (int i = 0; i < choiceImages.Length; i++)
        {
            // Image i shows power id*2+i, so with two images pickup 1 offers powers 2 and 3;
            // powersSprites must hold at least id*2+2 sprites.
            choiceImages[i].sprite = powersSprites[id * 2 + i];
        }

        choicePanel.SetActive(true);
        // The left side is preselected each time the choice opens.
        selectChoice(0);
        openPanel(GameManager.GameState.upgrade, DeadzoneCamera.instance.linesGapUpgrade);
    }

    private void selectChoice(int selected)
    {
        choiceSelected = selected;
        for (int i = 0; i < choiceSelections.Length; i++)
        {
            choiceSelections[i].SetActive(i == selected);
        }
    }

    private void takeChoice()
    {
        // For choiceId 1 with the right side selected, power is 1*2+1 = 3.
        int power = choiceId * 2 + choiceSelected;
        Slot slot = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot];

        slot.powers[power] = true;
        slot.powerOrder.Add(power);
        slot.powersCount++;

        // The slot is written first so the calls below read the new power; setVolume, for one,
        // then raises the music layer of this power's pair unless the level disables it.
        SaveManager.instance.setPlayerPowers();
        LevelManager.instance.updatePassThroughFloor();
        LevelManager.instance.updateTeleport();
        MusicManager.instance.setVolume(false);

        choiceCollect.setOpen();
        choicePanel.SetActive(false);
        closePanel(GameManager.GameState.upgrade);

        // Saved last, after the state is back to play and the pickup is open.
        SaveManager.instance.save();
    }

    /// <summary>
    /// Updates the gem pictures of every map display in this UI.
    /// </summary>
    public void updateGemsDisplay()
    {
        // Inactive children are included, so displays inside a hidden panel are updated too.
        GemsMapDisplay[] displays = GetComponentsInChildren<GemsMapDisplay>(true);
        for (int i = 0; i < displays.Length; i++)
        {
            displays[i].updateGemsDisplay();
        }
    }

    public void hideMap()
    {
        mapPanel.SetActive(false);
        closePanel(GameManager.GameState.map);
    }

    public void restart()
    {
        SceneLoader.instance.reloadScene();
    }

    /// <summary>
    /// Jump confirms the end of the game; cancel goes back to play.
    /// </summary>
    public void displayUIEnd()
    {
        endPanel.SetActive(true);
        GameManager.instance.gameState = GameManager.GameState.text;
    }

    public void displayTrophy(string name, string description, Sprite sprite)
    {
        trophyImage.sprite = sprite;
        trophyNameText.font = LocalizationManager.instance.getFont();
        trophyDescriptionText.font = LocalizationManager.instance.getFont();
        // name and description are localization keys, turned into text here.
        trophyNameText.text = LocalizationManager.instance.GetLocalizedValue(name);
        trophyDescriptionText.text = LocalizationManager.instance.GetLocalizedValue(description);
        trophyPanel.SetActive(true);

        // Cancelling first gives a trophy shown within trophyDisplayTime of the last one its full
        // time, instead of being hidden by the older timer.
        CancelInvoke("hideTrophy");
        Invoke("hideTrophy", trophyDisplayTime);
    }

    private void hideTrophy()
    {
        trophyPanel.SetActive(false);
    }
}
