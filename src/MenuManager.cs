/*
 * Runs the title menu. Once LocalizationManager reports ready, Istart and IsetButtonActiveOrNot
 * fill the stats, the power rows, the trophies, the option labels and the eight save-slot buttons
 * from SaveManager.instance.saveState. Update keeps the camera drifting between random targetList
 * points and turns a cancel press into a return to the main panel. Button handlers write settings
 * or the chosen slot into the save state and save it, then either refresh labels or load a scene
 * through SceneLoader. Panels are switched through hideAllMenu, and mainButton remembers which
 * main-menu button to reselect on cancel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;
using TMPro;
using Rewired;
using UnityEngine.EventSystems;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Every panel hideAllMenu switches off; displayMenu turns one of them back on.
    /// </summary>
    public GameObject[] MenuList;
    public AnimationCurve cameraCurve;
    public GameObject target;
    /// <summary>
    /// Camera waypoints; setNewTarget picks one at random each time the previous move ends.
    /// </summary>
    public GameObject[] targetList;
    /// <summary>
    /// newButton, loadButton and deleteButton are indexed by save slot, 0 to 7, to match
    /// saveState.slot.
    /// </summary>
    public Button[] newButton;
    public Button[] loadButton;
    public Button[] deleteButton;
    /// <summary>
    /// Fixed positions: 0 language, 1 defil text, 2 SFX volume, 3 music volume, 4 vibration level.
    /// </summary>
    public Text[] optionsTexts;
    /// <summary>
    /// Fixed positions: 0 total time, 1 deaths, then best times for any% normal, any% NG+, 100%
    /// normal and 100% NG+.
    /// </summary>
    public Text[] statTexts;
    /// <summary>
    /// Four rows in the same order as the best times, each filled from the matching powerOrder
    /// list.
    /// </summary>
    public GameObject[] powersHeadersStats;
    /// <summary>
    /// Sixteen rows: index i is slot i's normal header and i + 8 its NG+ header.
    /// </summary>
    public GameObject[] powersHeaders;
    /// <summary>
    /// Prefabs indexed by power id, so each entry of a power order picks its picture directly.
    /// </summary>
    public GameObject[] powersPics;
    /// <summary>
    /// Order in which changeLanguage cycles languages.
    /// </summary>
    public FontManager.LanguageId[] languages;
    public GameObject optionMenu;
    public GameObject languageButton;
    public Slider[] volumes;
    public Toggle defilTextToggle;
    public Transform trophyGrid;
    public Image trophyImage;
    public Text trophyText;

    /// <summary>
    /// Main-menu button that opened the current sub-panel; on cancel, Update reselects it and then
    /// clears it.
    /// </summary>
    private GameObject mainButton;
    /// <summary>
    /// Set while iCameraMoveTo runs, so Update does not start a second camera move on top of it.
    /// </summary>
    private bool cameraIsMoving;
    private SFXManager sfx;
    private Camera cam;

    #region MainMenu
    public GameObject mainMenuGO;
    public RectTransform ImageMainMenu;
    public GameObject[] menuIndicators;
    public GameObject continueGO;
    public float cameraSpeed = 10f;
    #endregion MainMenu

    /// <summary>
    /// Caches the SFXManager from the children before any handler plays a clip.
    /// </summary>
    private void Awake()
    {
        sfx = GetComponentInChildren<SFXManager>();
    }
    private void Start()
    {
        // revalue ImageMainMenu size
        int childActve = 0;
        for (int i = 0; i < mainMenuGO.transform.childCount; i++)
            if (mainMenuGO.transform.GetChild(i).gameObject.activeSelf)
                childActve ++;

        // Each active entry adds 70 units to a 60-unit base, so four visible entries give 60 + 4 *
        // 70 = 340.
        float size = 60 + childActve * 70;
        ImageMainMenu.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);

        cam = Camera.main;
        // Starts the first camera move; after that, Update starts each new one.
        setNewTarget();
        hideAllMenu();

        // Both coroutines wait for localization before they touch any text, so fonts and localized
        // values are available.
        StartCoroutine("IsetButtonActiveOrNot");
        StartCoroutine("Istart");
    }
    /// <summary>
    /// Splits seconds into hh:mm:ss with truncation, e.g. 3725.4 gives 1 h, 2 min, 5 s and
    /// "01:02:05". With "00", hours above 99 simply print more digits.
    /// </summary>
    private string getTime(float t)
    {
        int hour = ((int)(t / 3600));
        t -= hour * 3600;
        int min = ((int)(t / 60));
        t -= min * 60;
        int sec = ((int)(t));
        t -= sec;
        string Shour = hour.ToString("00");
        string Smin = min.ToString("00");
        string Ssec = sec.ToString("00");
        string res = Shour + ":" + Smin + ":" + Ssec;
        return res;
    }
    /// <summary>
    /// Fills the stats panel, the power rows, the option labels and the trophy names. It also picks
    /// the start panel from saveState.comingfrom and selects the matching button.
    /// </summary>
    private System.Collections.IEnumerator Istart()
    {
        while (!LocalizationManager.instance.GetIsReady())
            yield return null;

        // Stats
        statTexts[0].text = getTime(SaveManager.instance.saveState.totalPlayedTime);
        statTexts[1].text = SaveManager.instance.saveState.totalDeath.ToString();
        statTexts[2].text = getTime(SaveManager.instance.saveState.timeAnyNormal);
        statTexts[3].text = getTime(SaveManager.instance.saveState.timeAnyNG);
        statTexts[4].text = getTime(SaveManager.instance.saveState.time100Normal);
        statTexts[5].text = getTime(SaveManager.instance.saveState.time100NG);

        // Set font to text
        foreach (Text t in statTexts)
            t.font = LocalizationManager.instance.getFont();

        // One pass per row of powersHeadersStats, in the order of the switch below.
        for (int j = 0; j < 4; j++)
        {
            // destroying children
            for (int i = powersHeadersStats[j].transform.childCount - 1; i >= 0; i--)
                DestroyImmediate(powersHeadersStats[j].transform.GetChild(i).gameObject);

            // Create power pics
            List<int> powerOrder = new List<int>();
            switch (j)
            {
                case (0):
                    powerOrder = SaveManager.instance.saveState.powerOrderAnyNormal;
                    break;
                case (1):
                    powerOrder = SaveManager.instance.saveState.powerOrderAnyNG;
                    break;
                case (2):
                    powerOrder = SaveManager.instance.saveState.powerOrder100Normal;
                    break;
                case (3):
                    powerOrder = SaveManager.instance.saveState.powerOrder100NG;
                    break;
            }

            // A null list leaves the row empty; powerId.nothing in a power order marks an empty
            // entry and gets no picture.
            if (powerOrder != null)
                foreach (int s in powerOrder)
                    if (s != (int)powerId.nothing)
                        Instantiate(powersPics[s], powersHeadersStats[j].transform);
        }

        // Coming back from a language change: reopen options and focus the language button.
        // mainButton is set to continueGO so that cancel leads back there.
        if (SaveManager.instance.saveState.comingfrom == (int)PanelLogic.Options)
        {
            optionMenu.SetActive(true);
            mainMenuGO.SetActive(false);

            EventSystem.current.SetSelectedGameObject(languageButton);
            // Shows the second Image in the button's hierarchy (inactive ones included), the same
            // highlight Update and the continue branch switch on.
            languageButton.GetComponentsInChildren<Image>(true)[1].gameObject.SetActive(true);
            mainButton = continueGO;
        }
        else
        {
            // Continue is only selectable when the current slot has play time; otherwise its
            // button is made non-interactable.
            mainMenuGO.SetActive(true);
            // disable continue button if there is no game
            if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].playedTime != 0)
            {
                EventSystem.current.SetSelectedGameObject(continueGO);
                continueGO.GetComponentsInChildren<Image>(true)[1].gameObject.SetActive(true);
            }
            else continueGO.GetComponent<Button>().interactable = false;
        }
        // reset comingfrom
        if (SaveManager.instance.saveState.comingfrom != (int)PanelLogic.Nothing)
        {
            SaveManager.instance.saveState.comingfrom = (int)PanelLogic.Nothing;
            SaveManager.instance.save();
        }

        // Set Option Menu
        for (int i = 0; i < optionsTexts.Length; i++)
            optionsTexts[i].font = LocalizationManager.instance.getFont();

        // language
        optionsTexts[0].text = LocalizationManager.instance.GetLocalizedValue(SaveManager.instance.saveState.language);
        // defil text
        if (SaveManager.instance.saveState.defilText)    optionsTexts[1].text = LocalizationManager.instance.GetLocalizedValue("Yes");
        else optionsTexts[1].text = LocalizationManager.instance.GetLocalizedValue("No");

        // sfx volume
        // Stored volumes are fractions; the label truncates, so a value slightly under a step,
        // such as 0.2999, shows 29%.
        float vol = SaveManager.instance.saveState.SFXVolume * 100;
        optionsTexts[2].text = ((int)vol) + "%";
        // music volume
        vol = SaveManager.instance.saveState.musicVolume * 100;
        optionsTexts[3].text = ((int)vol) + "%";
        // vibration
        vol = SaveManager.instance.saveState.vibrationLevel * 100;
        optionsTexts[4].text = ((int)vol) + "%";

        setTrophyName();
    }

    /// <summary>
    /// Cancel (gamepad or Escape) always returns to the main panel, playing a sound and restoring
    /// the highlight on mainButton or on whatever is selected.
    /// </summary>
    private void Update()
    {
        // Undo button
        if (GamepadInput.CancelDown() || Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.LogError("CancelDown");
            sfx.playClip((int)sfxID.sfxOn);
            hideAllMenu();
            mainMenuGO.SetActive(true);
            if (mainButton != null)
            {
                setSelectionOn(mainButton);
                mainButton.GetComponentsInChildren<Image>(true)[1].gameObject.SetActive(true);
                mainButton = null;
            }
            else if (EventSystem.current.currentSelectedGameObject != null) EventSystem.current.currentSelectedGameObject.GetComponentsInChildren<Image>(true)[1].gameObject.SetActive(true);
        }
        // Keeps the camera wandering: as soon as a move ends, the next frame starts one towards a
        // new random target.
        if (!cameraIsMoving)
            setNewTarget();
    }

    /// <summary>
    /// Shows one trophy in the detail area. A locked trophy gets a quarter-alpha image, and its
    /// description is wrapped in brown rich-text color tags.
    /// </summary>
    public void displayTrophyInMenu(int id)
    {
        trophyImage.sprite = TrophiesAchievementsManager.instance.trophiesAchievementsSprites[id];
        if (SaveManager.instance.saveState.trophies[id])
            trophyImage.color = Color.white;
        else trophyImage.color = new Color(1f, 1f, 1f, 0.25f);

        trophyText.text = string.Empty;
        trophyText.font = LocalizationManager.instance.getFont();
        if (!SaveManager.instance.saveState.trophies[id])
            trophyText.text = "<color=brown>";
        trophyText.text += LocalizationManager.instance.GetLocalizedValue(TrophiesAchievementsManager.instance.trophiesAchievementsDescription[id]);
        if (!SaveManager.instance.saveState.trophies[id])
            trophyText.text += "</color>";
    }

    /// <summary>
    /// Assumes child i of trophyGrid stands for trophy i. Each locked name is browned and its
    /// second Image tinted red; unlocked ones stay white.
    /// </summary>
    private void setTrophyName()
    {
        for (int i = 0; i < trophyGrid.childCount; i++)
        {
            Transform child = trophyGrid.GetChild(i);
            Text t = child.GetComponentInChildren<Text>(true);
            Image[] image = child.GetComponentsInChildren<Image>(true);
            t.text = string.Empty;
            t.font = LocalizationManager.instance.getFont();
            if (!SaveManager.instance.saveState.trophies[i])
            {
                t.text = "<color=brown>";
                image[1].color = new Color(0.7f, 0f, 0.2f, 1f);
            }
            else image[1].color = Color.white;

            t.text += LocalizationManager.instance.GetLocalizedValue(TrophiesAchievementsManager.instance.trophiesAchievementsName[i]);
            if (!SaveManager.instance.saveState.trophies[i])
                t.text += "</color>";
        }
    }

    /// <summary>
    /// Refreshes all eight slots. A slot with nonzero playedTime counts as used: only load and
    /// delete are interactable. An empty slot offers only new. Each button's label shows time, gems
    /// and mode, e.g. 3725 s with 12 gems in normal mode gives "01:02:05 - 12/50".
    /// </summary>
    private void setButtonActiveOrNot()
    {
        for (int i = 0; i < 8; i++)
        {
            // Activeer buttons
            if (SaveManager.instance.saveState.slot[i].playedTime != 0)
            {
                newButton[i].interactable = false;
                loadButton[i].interactable = true;
                deleteButton[i].interactable = true;
            }
            else
            {
                newButton[i].interactable = true;
                loadButton[i].interactable = false;
                deleteButton[i].interactable = false;
            }

            // Set Text
            float time = SaveManager.instance.saveState.slot[i].playedTime;
            int Hour = ((int)(time / 3600));
            time -= Hour * 3600;
            int Min = ((int)(time / 60));
            time -= Min * 60;
            int Sec = ((int)(time));
            time -= Sec;
            string Shour = Hour.ToString("00");
            string Smin = Min.ToString("00");
            string Ssec = Sec.ToString("00");
            string text = string.Empty + Shour + ":" + Smin + ":" + Ssec + " - " + SaveManager.instance.saveState.slot[i].gemsCount;
            if (!SaveManager.instance.saveState.slot[i].newgameplus) text += "/50";
            else text += "/100 - " + LocalizationManager.instance.GetLocalizedValue("NG+"); 

            // Create power pics
            for (int j = powersHeaders[i].transform.childCount - 1; j >= 0; j--)
            {
                // Both headers of a slot are filled together below, so the NG+ row is taken to
                // hold as many children as the normal row counted here.
                DestroyImmediate(powersHeaders[i].transform.GetChild(j).gameObject);
                DestroyImmediate(powersHeaders[i + 8].transform.GetChild(j).gameObject);
            }
            // Slot power pictures are drawn at half alpha.
            Color grey = new Color(1f, 1f, 1f, 0.5f);
            foreach ( int j in SaveManager.instance.saveState.slot[i].powerOrder)
            {
                if (j != (int)powerId.nothing)
                {
                    // normal header
                    GameObject g = Instantiate(powersPics[j], powersHeaders[i].transform);
                    g.GetComponent<Image>().color = grey;

                    // ng+ header
                    g = Instantiate(powersPics[j], powersHeaders[i + 8].transform);
                    g.GetComponent<Image>().color = grey;
                }
            }

            // load text slot
            newButton[i].GetComponentInChildren<Text>().text = text;
            loadButton[i].GetComponentInChildren<Text>().text = text;
            deleteButton[i].GetComponentInChildren<Text>(true).text = text;

            // Set font to text
            newButton[i].GetComponentInChildren<Text>().font = LocalizationManager.instance.getFont();
            loadButton[i].GetComponentInChildren<Text>().font = LocalizationManager.instance.getFont();
            deleteButton[i].GetComponentInChildren<Text>(true).font = LocalizationManager.instance.getFont();
        }
    }
    /// <summary>
    /// Deferred version of setButtonActiveOrNot, so slot labels are not built before localization
    /// is ready.
    /// </summary>
    private System.Collections.IEnumerator IsetButtonActiveOrNot()
    {
        while (!LocalizationManager.instance.GetIsReady())
            yield return null;

        setButtonActiveOrNot();
    }
    public void setSelectionOn(GameObject b) { EventSystem.current.SetSelectedGameObject(b); }
    /// <summary>
    /// Selects the first interactable button of the list. If none is interactable, it falls back to
    /// b2, but only while mainButton is set.
    /// </summary>
    private void setSelectionOn(Button[] buttons, GameObject b2)
    {
        foreach (Button b in buttons)
        {
            if (b.IsInteractable())
            {
                setSelectionOn(b.gameObject);
                return;
            }
        }
        if (mainButton != null)
            setSelectionOn(b2);
        return;
    }
    public void setSelectionOnForNewButton(GameObject b) { setSelectionOn(newButton, b); }
    public void setSelectionOnForLoadButton(GameObject b) { setSelectionOn(loadButton, b); }
    /// <summary>
    /// Shows every delete button and enables those of used slots before selecting. Empty slots keep
    /// whatever interactable state they already had.
    /// </summary>
    public void setSelectionOnForDeleteButton(GameObject b)
    {
        for (int i = 0; i < deleteButton.Length; i++)
        {
            deleteButton[i].gameObject.SetActive(true);
            if (SaveManager.instance.saveState.slot[i].playedTime != 0)
                deleteButton[i].interactable = true;
        }
        setSelectionOn(deleteButton, b);
    }

    public void displayMenu(GameObject menu)
    {
        hideAllMenu();
        menu.SetActive(true);
    }
    /// <summary>
    /// Called by the main-menu buttons that open sub-panels, so cancel can come back to the same
    /// button.
    /// </summary>
    public void setMainButton(GameObject b)
    {
        sfx.playClip((int)sfxID.select);
        mainButton = b;
    }
    public void hideAllMenu()
    {
        foreach (GameObject menu in MenuList)
            menu.SetActive(false);

        RemoveAllMenuIndicators();
    }

    /// <summary>
    /// Makes s the current slot; deleteGame passes false because it saves right after replacing the
    /// slot anyway.
    /// </summary>
    private void setSlot(int s, bool save = true)
    {
        SaveManager.instance.saveState.currentSlot = s;
        if (save)
            SaveManager.instance.save();
    }
    /// <summary>
    /// Saves the chosen slot as current even when it is empty, but loads the slot's level only if
    /// it has play time.
    /// </summary>
    public void loadGame(int s) 
    {
        setSlot(s);
        sfx.playClip((int)sfxID.select);
        if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].playedTime != 0)
            SceneLoader.instance.loadScene(SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelName);
    }
    public void continueGame() 
    {
        sfx.playClip((int)sfxID.select);
        if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].playedTime != 0)
            SceneLoader.instance.loadScene(SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelName);
    }
    /// <summary>
    /// Only an empty slot (playedTime 0) is reset to a fresh Slot, saved and started from the
    /// "Intro" scene; a used slot is left untouched.
    /// </summary>
    public void newGame(int s)
    {
        setSlot(s);
        sfx.playClip((int)sfxID.select);
        if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].playedTime == 0)
        {
            SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot] = new Slot();
            SaveManager.instance.save();
            SceneLoader.instance.loadScene("Intro");
        }
    }

    /// <summary>
    /// Continue is disabled on any delete, whichever slot was chosen.
    /// </summary>
    public void deleteGame(int s) 
    { 
        // secure
        continueGO.GetComponent<Button>().interactable = false;

        setSlot(s, false);
        sfx.playClip((int)sfxID.delete);
        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot] = new Slot();
        SaveManager.instance.save();

        deleteButton[SaveManager.instance.saveState.currentSlot].GetComponentInChildren<Text>(true).gameObject.SetActive(true);
        // The three calls run 0.01 s apart in this order: disable, then re-enable the deleted
        // slot's delete button, then rebuild all slot buttons from the fresh Slot.
        Invoke("setInteractableFalse", 0.01f);
        Invoke("setInteractableTrue", 0.02f);
        Invoke("setButtonActiveOrNot", 0.03f);
    }
    private void setInteractableFalse() { deleteButton[SaveManager.instance.saveState.currentSlot].interactable = false; }
    private void setInteractableTrue() { deleteButton[SaveManager.instance.saveState.currentSlot].interactable = true; }

    /// <summary>
    /// Picks any waypoint at random, possibly the one the camera is already on, which iCameraMoveTo
    /// ends at once.
    /// </summary>
    private void setNewTarget()
    {
        cameraIsMoving = true;
        StartCoroutine(iCameraMoveTo(targetList[Random.Range(0, targetList.Length)].transform.position));
    }
    /// <summary>
    /// Moves the camera in x and y only, keeping its z. The move follows cameraCurve over a time
    /// that grows with distance, e.g. 40 units at cameraSpeed 10 take 10 s. The wait and the timing
    /// use unscaled time, so a zero timeScale does not stop it.
    /// </summary>
    private System.Collections.IEnumerator iCameraMoveTo(Vector3 targetPos)
    {
        // camera already in position
        if (cam.transform.position.x == targetPos.x && cam.transform.position.y == targetPos.y)
        {
            cameraIsMoving = false;
            yield break;
        }

        yield return new WaitForSecondsRealtime(0.5f);

        float dTime = 0;
        Vector3 pos;
        Vector3 initialPos = cam.transform.position;
        float timeForMove = Mathf.Abs(Vector3.Distance(initialPos, targetPos)) / 40f * cameraSpeed;

        // moving to targetPosition
        yield return null;
        while (dTime < timeForMove)
        {
            float percent = cameraCurve.Evaluate(dTime / timeForMove);
            pos = Vector3.Lerp(initialPos, targetPos, percent);
            pos.z = initialPos.z;
            cam.transform.position = pos;
            yield return null;
            dTime += Time.unscaledDeltaTime;
        }
        // Snaps to the exact target, since the loop stops at the last frame before timeForMove and
        // the curve may not end at 1.
        pos = targetPos;
        pos.z = initialPos.z;
        cam.transform.position = pos;

        cameraIsMoving = false;
    }

    /// <summary>
    /// Steps to the language after the saved one, wrapping past the end to index 0. A saved
    /// language not in the list also gives index 0. It then saves comingfrom = Options and reloads
    /// the Menu scene, so Istart reopens the options panel.
    /// </summary>
    public void changeLanguage()
    {
        sfx.playClip((int)sfxID.select);
        int i = 0;
        for (int j = 0; j < languages.Length; j++)
        {
            if (languages[j].ToString() == SaveManager.instance.saveState.language)
                i = j + 1;
        }

        if (i >= languages.Length) i = 0;

        SaveManager.instance.saveState.language = languages[i].ToString();
        SaveManager.instance.saveState.languageId = (int)languages[i];
        SaveManager.instance.saveState.comingfrom = (int)PanelLogic.Options;
        SaveManager.instance.save();
        SceneLoader.instance.loadScene("Menu");
    }
    /// <summary>
    /// The slider value is stored halved, e.g. a slider at 1 saves 0.5.
    /// </summary>
    public void SetSFXVolume(float vol)
    {
        SaveManager.instance.saveState.SFXVolume = vol / 2;
        SaveManager.instance.save();
        sfx.setVolume();
    }
    public void SetMusicVolume(float vol)
    {
        SaveManager.instance.saveState.musicVolume = vol / 2;
        SaveManager.instance.save();
        MusicManager.instance.setVolume(false);
    }
    /// <summary>
    /// Plays a short test vibration so the new level can be felt.
    /// </summary>
    public void SetVibrationLevel(float v)
    {
        SaveManager.instance.saveState.vibrationLevel = v;
        SaveManager.instance.save();
        VibrationManager.instance.vibration(0.5f, 0.5f, 0.1f, 0.1f);
    }
    public void SetDefilText(bool b)
    {
        SaveManager.instance.saveState.defilText = b;
        SaveManager.instance.save();
    }
    /// <summary>
    /// Resets SFX, music and vibration to 0.5 (labels show 50%) and defil text to on, applying
    /// each, then writes the save once at the end.
    /// </summary>
    public void setDefaultOptions()
    {
        // SFX
        SaveManager.instance.saveState.SFXVolume = 0.5f;
        sfx.setVolume();
        float vol = SaveManager.instance.saveState.SFXVolume * 100;
        optionsTexts[2].text = ((int)vol) + "%";

        //Music
        SaveManager.instance.saveState.musicVolume = 0.5f;
        MusicManager.instance.setVolume(false);
        vol = SaveManager.instance.saveState.musicVolume * 100;
        optionsTexts[3].text = ((int)vol) + "%";

        // Vibration
        SaveManager.instance.saveState.vibrationLevel = 0.5f;
        VibrationManager.instance.vibration(0.5f, 0.5f, 0.1f, 0.1f);
        vol = SaveManager.instance.saveState.vibrationLevel * 100;
        optionsTexts[4].text = ((int)vol) + "%";

        // DefilText
        SaveManager.instance.saveState.defilText = true;
        if (SaveManager.instance.saveState.defilText)
            optionsTexts[1].text = LocalizationManager.instance.GetLocalizedValue("Yes");
        else optionsTexts[1].text = LocalizationManager.instance.GetLocalizedValue("No");

        SaveManager.instance.save();
    }
    /// <summary>
    /// Steps by 0.1 per press and wraps to 0 once the sum passes 1.1. The same cycle is used for
    /// music and vibration below.
    /// </summary>
    public void ChangeSFXVolume()
    {
        SaveManager.instance.saveState.SFXVolume+=0.1f;
        if (SaveManager.instance.saveState.SFXVolume > 1.1f) SaveManager.instance.saveState.SFXVolume = 0f;
        SaveManager.instance.save();
        sfx.setVolume();

        float vol = SaveManager.instance.saveState.SFXVolume * 100;
        optionsTexts[2].text = ((int)vol) + "%";
    }
    public void ChangeMusicVolume()
    {
        SaveManager.instance.saveState.musicVolume+=0.1f;
        if (SaveManager.instance.saveState.musicVolume > 1.1f) SaveManager.instance.saveState.musicVolume = 0f;
        SaveManager.instance.save();
        MusicManager.instance.setVolume(false);
        float vol = SaveManager.instance.saveState.musicVolume * 100;
        optionsTexts[3].text = ((int)vol) + "%";
    }
    public void ChangeVibrationLevel()
    {
        SaveManager.instance.saveState.vibrationLevel += 0.1f;
        if (SaveManager.instance.saveState.vibrationLevel > 1.1f) SaveManager.instance.saveState.vibrationLevel = 0f;
        SaveManager.instance.save();
        VibrationManager.instance.vibration(0.5f, 0.5f, 0.1f, 0.1f);
        float vol = SaveManager.instance.saveState.vibrationLevel * 100;
        optionsTexts[4].text = ((int)vol) + "%";
    }
    public void ChangeDefilText()
    {
        SaveManager.instance.saveState.defilText = !SaveManager.instance.saveState.defilText;
        SaveManager.instance.save();

        if (SaveManager.instance.saveState.defilText)
            optionsTexts[1].text = LocalizationManager.instance.GetLocalizedValue("Yes");
        else optionsTexts[1].text = LocalizationManager.instance.GetLocalizedValue("No");
    }

    public void Exit() { Application.Quit(); }
    /// <summary>
    /// Hides every menu indicator; hideAllMenu calls it on each panel switch.
    /// </summary>
    public void RemoveAllMenuIndicators()
    {
        for (int i = 0; i < menuIndicators.Length; i++)
            menuIndicators[i].SetActive(false);
    }
}

/// <summary>
/// Where the menu comes back from; saved in SaveState.comingfrom.
/// </summary>
public enum PanelLogic
{
    /// <summary>
    /// Nothing makes Istart open the main panel; Options makes it open the options panel with the
    /// language button selected.
    /// </summary>
    Nothing = 0,
    Options
}

/// <summary>
/// Indices of the menu's SFXManager clips.
/// </summary>
public enum sfxID
{
    /// <summary>
    /// select plays on confirm actions, sfxOn on cancel and delete on slot deletion.
    /// </summary>
    select,
    sfxOn,
    delete
}
