/*
 * Drives the main menu scene through its manager and checks what each call leaves in the buttons,
 * option texts, scene and save. Most tests first seed slots or global stats, wait a second, save,
 * and reload "Menu", so the screen is rebuilt from the stored state. Saved() reads the save back
 * from the prefs store, so a check sees what was written and not the live in-memory object. Menu
 * is looked up again on every access, so it still finds the current manager after a scene reload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static MenuManager Menu => Find<MenuManager>();

    /// <summary>
    /// Deserializes the stored SaveState on each call, so two calls give two independent snapshots.
    /// </summary>
    static SaveState Saved() => Serialize.deserialize<SaveState>(MyPlayerPrefs.GetData("save_2PFE"));

    [Fact]
    public void J4_NewGameInAnEmptySlotStartsTheIntroWithTheSlotFreshAndSaved()
    {
        Load("Menu", 3);
        Assert.True(Menu.newButton[2].interactable);
        Assert.False(Menu.loadButton[2].interactable);
        // The one-second wait keeps the save made by newGame clear of the half-second window in
        // which SaveTests shows a second save is dropped.
        Seconds(1);
        Menu.newGame(2);
        // Checked through the stored copy, which shows that newGame saves right away and not only
        // at scene change.
        Assert.Equal(2, Saved().currentSlot);
        Seconds(1);
        Assert.Equal("Intro", Scene);
        Assert.Equal("Level 1-2", Slot.levelName);
        Assert.Equal(0f, Slot.playedTime);
    }

    [Fact]
    public void SlotsShowTimeGemsAndPowersAndLoadContinueAndDeleteFollowThem()
    {
        Load("Menu", 1);
        Slot s = State.slot[1];
        // playedTime 100 seconds is expected to print as 00:01:40 on the load button.
        s.playedTime = 100f;
        s.levelName = "Level 1-0";
        s.gemsCount = 7;
        // With new game plus set, the gem total on the label reads out of 100; slot 4, without it,
        // reads out of 50.
        s.newgameplus = true;
        // Only two icons are expected for these three entries; the 99 entry yields no icon.
        s.powerOrder = new List<int> { 0, 99, 3 };
        // 3725.9 seconds is 1 h 2 min 5.9 s, and the label shows 01:02:05, so the fraction is
        // dropped and not rounded.
        State.slot[4].playedTime = 3725.9f;
        State.slot[4].gemsCount = 3;
        Seconds(1);
        SaveManager.instance.save();
        // Reloading the scene makes the buttons build their labels and interactable flags from the
        // save just written.
        Load("Menu", 3);

        Assert.Equal("00:01:40 - 7/100 - NEW GAME PLUS", Menu.loadButton[1].GetComponentInChildren<Text>().text);
        // Slot 4 has time but no level name, and its label sits on the new button, not the load
        // button.
        Assert.Equal("01:02:05 - 3/50", Menu.newButton[4].GetComponentInChildren<Text>().text);
        Assert.False(Menu.newButton[1].interactable);
        Assert.True(Menu.loadButton[1].interactable && Menu.deleteButton[1].interactable);
        Assert.Equal(2, Menu.powersHeaders[1].transform.childCount);
        Assert.Equal(2, Menu.powersHeaders[9].transform.childCount);

        // Starting a new game on a slot already in use is refused: the scene is still Menu a
        // second later.
        Menu.newGame(1);
        Seconds(1);
        Assert.Equal("Menu", Scene);

        // Deleting resets the slot and the buttons at once, with no reload needed; the label falls
        // back to zero time and 0/50.
        Menu.deleteGame(4);
        Seconds(0.1f);
        Assert.Equal(0f, State.slot[4].playedTime);
        Assert.True(Menu.newButton[4].interactable);
        Assert.False(Menu.loadButton[4].interactable);
        Assert.Equal("00:00:00 - 0/50", Menu.newButton[4].GetComponentInChildren<Text>().text);

        Seconds(1);
        Menu.loadGame(1);
        Seconds(1);
        Assert.Equal("Level 1-0", Scene);
    }

    [Fact]
    public void ContinueLoadsTheCurrentSlotsLevelOnlyWhenItWasPlayed()
    {
        Load("Menu", 3);
        // The current slot has no played time yet, so continue does nothing and its button stays
        // disabled.
        Menu.continueGame();
        Seconds(1);
        Assert.Equal("Menu", Scene);
        Assert.False(Menu.continueGO.GetComponent<Button>().interactable);

        // Giving the current slot played time and a level name is enough for continue to load that
        // level.
        Slot.playedTime = 5f;
        Slot.levelName = "Level 1-0";
        Menu.continueGame();
        Seconds(1);
        Assert.Equal("Level 1-0", Scene);
    }

    [Fact]
    public void J5_LanguageCycleReloadsTheMenuInItWithTheOptionsOpen()
    {
        Load("Menu", 3);
        Assert.Equal("English", State.language);
        Seconds(1);
        // Changing language reloads Menu; after the reload, two frames pass before the options
        // panel and texts are checked.
        Menu.changeLanguage();
        Seconds(1);
        Assert.Equal("Menu", Scene);
        Frames(2);
        Assert.Equal("French", State.language);
        Assert.Equal(1, State.languageId);
        Assert.True(Menu.optionMenu.activeSelf);
        Assert.False(Menu.mainMenuGO.activeSelf);
        // Option texts are rebuilt in the new language, including the yes/no text for scrolling
        // text.
        Assert.Equal("FRANÇAIS", Menu.optionsTexts[0].text);
        Assert.Equal("OUI", Menu.optionsTexts[1].text);
        Assert.Equal(0, State.comingfrom);

        // A language outside the cycle falls back to English on the next change.
        State.language = "Japanese";
        Menu.changeLanguage();
        Assert.Equal("English", State.language);
    }

    [Fact]
    public void VolumesStepWrapAndFollowTheSlidersAndDefaultsComeBack()
    {
        Load("Menu", 3);
        AudioSource sfx = Menu.GetComponentInChildren<AudioSource>();
        // From the 0.5 default, one step gives 0.6, and the audio source follows the setting.
        Menu.ChangeSFXVolume();
        Assert.Equal("60%", Menu.optionsTexts[2].text);
        Assert.Equal(0.6f, sfx.volume, 3);
        // A value past 1 wraps to 0% on the next step.
        State.SFXVolume = 1.05f;
        Menu.ChangeSFXVolume();
        Assert.Equal("0%", Menu.optionsTexts[2].text);

        // Music steps past 100%, from 1.0 to 110%, where SFX wraps; the two volumes use different
        // bounds.
        State.musicVolume = 1.0f;
        Menu.ChangeMusicVolume();
        Assert.Equal("110%", Menu.optionsTexts[3].text);
        // The music source plays at half the slider value, so 0.6 gives 0.3.
        Menu.SetMusicVolume(0.6f);
        Assert.Equal(0.3f, MusicManager.instance.music.volume, 3);

        // The pad vibration is also half the slider value: 0.4 gives 0.2.
        Menu.SetVibrationLevel(0.4f);
        Assert.Equal(0.2f, pad.lastVibration[0], 3);
        Menu.ChangeVibrationLevel();
        Assert.Equal("50%", Menu.optionsTexts[4].text);

        Menu.ChangeDefilText();
        Assert.False(State.defilText);
        Assert.Equal("NO", Menu.optionsTexts[1].text);

        // Defaults put SFX and music back to 0.5, vibration to 50% and scrolling text to YES.
        Menu.setDefaultOptions();
        Assert.Equal(0.5f, State.SFXVolume);
        Assert.Equal(0.5f, sfx.volume);
        Assert.Equal(0.5f, MusicManager.instance.music.volume);
        Assert.Equal("50%", Menu.optionsTexts[4].text);
        Assert.Equal("YES", Menu.optionsTexts[1].text);
    }

    [Fact]
    public void CancelClosesThePanelsAndReselectsTheRememberedButton()
    {
        Load("Menu", 3);
        // The remembered button is the one that Cancel reselects when it closes a panel.
        Menu.setMainButton(Menu.continueGO);
        Menu.displayMenu(Menu.optionMenu);
        Assert.False(Menu.mainMenuGO.activeSelf);
        Press("Cancel");
        Assert.True(Menu.mainMenuGO.activeSelf);
        Assert.False(Menu.optionMenu.activeSelf);
        Assert.Same(Menu.continueGO, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);

        // With nothing selected, Cancel still returns to the main menu.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        Menu.displayMenu(Menu.optionMenu);
        Press("Cancel");
        Assert.True(Menu.mainMenuGO.activeSelf);
    }

    [Fact]
    public void J6_StatsShowTotalsAndBestTimesWithTheirPowerOrderAndTrophiesTheirState()
    {
        // Global stats are seeded in one load and read after a reload, so the stats panel shows
        // saved values.
        Load("Menu", 1);
        State.totalPlayedTime = 3725.9f;
        State.totalDeath = 3;
        State.timeAnyNormal = 65f;
        State.powerOrderAnyNormal = new List<int> { 1, 99, 4 };
        State.trophies[1] = true;
        Seconds(1);
        SaveManager.instance.save();
        Load("Menu", 3);
        // Opens the stats panel through the click command path by name, which the check finds as
        // MenuList[2].
        Program.Run("click MenuManager displayMenu StatsPanel");
        Assert.True(Menu.MenuList[2].activeSelf);
        Assert.False(Menu.mainMenuGO.activeSelf);

        // 3725.9 s prints as 01:02:05 and 65 s as 00:01:05, the same truncating format as the slot
        // labels.
        Assert.Equal("01:02:05", Menu.statTexts[0].text);
        Assert.Equal("3", Menu.statTexts[1].text);
        Assert.Equal("00:01:05", Menu.statTexts[2].text);
        Assert.Equal(2, Menu.powersHeadersStats[0].transform.childCount);
        // The second best-time row has no run recorded, so it gets no power icons.
        Assert.Equal(0, Menu.powersHeadersStats[1].transform.childCount);

        // A locked trophy shows its name wrapped in brown color markup; trophy 1, unlocked, shows
        // its plain name and a white image.
        Assert.Equal("<color=brown>PLATINUM</color>", Menu.trophyGrid.GetChild(0).GetComponentInChildren<Text>(true).text);
        Assert.Equal("HOMEWARD", Menu.trophyGrid.GetChild(1).GetComponentInChildren<Text>(true).text);
        Assert.Equal(Color.white, Menu.trophyGrid.GetChild(1).GetComponentsInChildren<Image>(true)[1].color);

        Menu.displayTrophyInMenu(1);
        Assert.Equal("FINISH THE GAME", Menu.trophyText.text);
        // An unlocked trophy shows its description at full alpha; a locked one shows brown text
        // and an image at 0.25 alpha.
        Assert.Equal(1f, Menu.trophyImage.color.a);
        Menu.displayTrophyInMenu(2);
        Assert.Equal("<color=brown>FINISH NEW GAME PLUS</color>", Menu.trophyText.text);
        Assert.Equal(0.25f, Menu.trophyImage.color.a);
    }
}
