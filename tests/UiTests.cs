/*
 * Checks in-game UI: tutorial messages and their rules per slot, trophy pop-ups and achievement
 * reporting, the map, the pause, and the end-of-game exit in normal and new game plus. Tests start
 * a level with a prepared slot, move the hero with Place or held input, press named buttons, and
 * then check game state, panels, message text, slot flags and stats. Shows and Finish each reset
 * the level setup so one test can try several cases in a row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiTests : GameTest
{
    static UIGameManager UI => UIGameManager.instance;
    static GameManager.GameState GameState => GameManager.instance.gameState;

    [Fact]
    public void J13_ATutorialMessageShowsOncePerSlotAndATrophyPopsUpAndReachesSteam()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        // A message already showing blocks the tutorial trigger, so the slot does not mark it as
        // seen.
        UI.addMessage("BUSY", 1f);
        Place(-16f);
        Assert.False(Slot.messages[1]);
        Seconds(5f);
        // Leaving and re-entering the trigger shows the tutorial once the panel is free, and it
        // hides after about five seconds.
        Place(-18f);
        Place(-16f);
        Assert.True(UI.messagePanel.activeSelf);
        Assert.Equal("WALK WITH THE STICK OR THE ARROWS.", UI.messageText.text);
        Assert.True(Slot.messages[1]);
        Seconds(5.2f);
        Assert.False(UI.messagePanel.activeSelf);
        // Once marked seen in this slot, it is not shown again.
        Place(-18f);
        Place(-16f);
        Assert.False(UI.messagePanel.activeSelf);

        TrophiesAchievementsManager.instance.unlockTrophiesAchievements(16);
        Assert.True(UI.trophyPanel.activeSelf);
        Assert.Equal("DEAD", UI.trophyNameText.text);
        Assert.Equal("DIE FOR THE FIRST TIME", UI.trophyDescriptionText.text);
        // Unlocking trophy 16 also reports it as completed to Steam; its panel closes within 3.5
        // s.
        Assert.Contains("16", Steamworks.SteamManager.Completed);
        Seconds(3.5f);
        Assert.False(UI.trophyPanel.activeSelf);
    }

    [Fact]
    public void AchievementsAreNotSentInTheDemoNorForUnmappedIds()
    {
        Level("Level 1-2", Walking);
        // Trophy 14 has no achievement mapping and demo mode sends none; in both cases the trophy
        // flag is still set.
        TrophiesAchievementsManager.instance.unlockTrophiesAchievements(14);
        Assert.Empty(Steamworks.SteamManager.Completed);
        Assert.True(State.trophies[14]);
        SaveManager.instance.demo = true;
        TrophiesAchievementsManager.instance.unlockTrophiesAchievements(17);
        Assert.Empty(Steamworks.SteamManager.Completed);
        Assert.True(State.trophies[17]);
    }

    /// <summary>
    /// Installs a fresh slot that can walk and jump as the current slot, applies it to the player,
    /// runs setup, then resets and shows message id; returns whether the slot marked it seen after
    /// 0.5 s. Setups that change the player call setPlayer again themselves, since the first call
    /// comes before setup.
    /// </summary>
    static bool Shows(MessageManager m, int id, Action<Slot> setup = null)
    {
        Slot fresh = new Slot();
        fresh.movingAllowed = fresh.jumpingAllowed = true;
        State.slot[State.currentSlot] = fresh;
        SaveManager.instance.setPlayer();
        setup?.Invoke(fresh);
        m.id = id;
        m.removeMessage();
        m.displayMessage();
        Seconds(0.5f);
        return fresh.messages[id];
    }

    [Fact]
    public void MessageRulesFollowTheSlotsPowersGemsDeathsAndMode()
    {
        Level("Level 1-2", Walking);
        MessageManager m = Find<MessageManager>();
        // A 0.1 s display time lets each Shows call finish inside its half-second wait.
        m.displayTime = 0.1f;

        // Each pair gives one case that blocks a message and one that shows it: any gem blocks
        // "see", 100 gems are needed for "thanks", any death blocks "gem", and "gemLastLevel"
        // needs 2 deaths, not 1. Some messages also unlock a trophy.
        Assert.False(Shows(m, (int)messageId.see, s => s.gemsCount = 1));
        Assert.True(Shows(m, (int)messageId.see));
        Assert.True(State.trophies[(int)trophyId.PacifistIntro]);
        Assert.False(Shows(m, (int)messageId.thanks, s => s.gemsCount = 99));
        Assert.True(Shows(m, (int)messageId.thanks, s => s.gemsCount = 100));
        Assert.False(Shows(m, (int)messageId.gem, s => s.death = 1));
        Assert.True(Shows(m, (int)messageId.gem));
        Assert.True(State.trophies[(int)trophyId.GemsAreWorthIt]);
        Assert.False(Shows(m, (int)messageId.gemLastLevel, s => s.death = 1));
        Assert.True(Shows(m, (int)messageId.gemLastLevel, s => s.death = 2));
        // Owning power 3 blocks "feather"; 10 gems block "delete"; owning power 5 blocks "theEnd";
        // "retry" needs new game plus.
        Assert.False(Shows(m, (int)messageId.feather, s => s.powers[3] = true));
        Assert.True(Shows(m, (int)messageId.feather));
        Assert.True(State.trophies[(int)trophyId.TwoKings]);
        Assert.False(Shows(m, (int)messageId.delete, s => s.gemsCount = 10));
        Assert.False(Shows(m, (int)messageId.theEnd, s => s.powers[5] = true));
        Assert.True(Shows(m, (int)messageId.theEnd));
        Assert.True(State.trophies[(int)trophyId.BestDamnLastLevel]);
        Assert.False(Shows(m, (int)messageId.retry));
        Assert.True(Shows(m, (int)messageId.retry, s => s.newgameplus = true));

        // A message tied to a power shows only once that power is owned and applied to the player.
        m.displayForPower = (int)powerId.Dash;
        Assert.False(Shows(m, 50));
        Assert.True(Shows(m, 50, s => { s.powers[1] = true; SaveManager.instance.setPlayerPowers(); }));
        m.displayForPower = (int)powerId.enableJumping;
        Assert.False(Shows(m, 51, s => { s.jumpingAllowed = false; SaveManager.instance.setPlayer(); }));

        m.displayForPower = (int)powerId.nothing;
        SaveManager.instance.demo = true;
        // In demo mode the control message shows even without jumping, and the hero ends up able
        // to jump.
        Assert.True(Shows(m, (int)messageId.control, s => { s.jumpingAllowed = false; SaveManager.instance.setPlayer(); }));
        Assert.True(Hero.jumpingAllowed);
    }

    [Fact]
    public void J14_TheMapOpensOnceFoundWithTheGemPicturesAndClosesBackToPlay()
    {
        Level("Level 1-2", s => { Walking(s); s.gems[1] = true; s.gemsCount = 1; });
        Seconds(1f);
        // The map button does nothing until the slot has the map.
        Press("Map");
        Assert.Equal(GameManager.GameState.play, GameState);

        Slot.mapAllowed = true;
        Press("Map");
        Assert.Equal(GameManager.GameState.map, GameState);
        Assert.True(UI.mapPanel.activeSelf);
        GemsMapDisplay map = UI.GetComponentInChildren<GemsMapDisplay>(true);
        // Gem pictures on the map follow the slot's gems: gem 1 collected, gem 0 not.
        Assert.True(map.gemsPics[1].activeSelf);
        Assert.False(map.gemsPics[0].activeSelf);
        Assert.True(DeadzoneCamera.instance.UIlinesActivated);
        Assert.Equal(new Vector2(0.5f, 0.5f), DeadzoneCamera.instance.linesGap);
        Assert.Equal("Upgrade", Hero.currentAnimation);
        Seconds(1f);
        // The camera lines appear one second after the map opens and go away when Cancel closes
        // it.
        Assert.True(DeadzoneCamera.instance.lines[0].gameObject.activeSelf);

        Press("Cancel");
        Assert.Equal(GameManager.GameState.play, GameState);
        Assert.False(UI.mapPanel.activeSelf);
        Assert.False(DeadzoneCamera.instance.lines[0].gameObject.activeSelf);
    }

    [Fact]
    public void ThePauseOpensAndClosesWithMenuOrCancelAndPlayTimeGoesOn()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        Press("Menu");
        Assert.Equal(GameManager.GameState.pause, GameState);
        Assert.True(UI.pausePanel.activeSelf);
        // Pause sets the camera line gap to (2, 2), unlike the map's (0.5, 0.5).
        Assert.Equal(new Vector2(2, 2), DeadzoneCamera.instance.linesGap);
        float time = GameManager.instance.playedTime;
        Seconds(1f);
        // Played time keeps counting while paused, one second per second.
        Assert.Equal(time + 1f, GameManager.instance.playedTime, 1);
        Press("Menu");
        Assert.Equal(GameManager.GameState.play, GameState);
        Assert.False(UI.pausePanel.activeSelf);
        // Cancel closes the pause as well as the Menu button.
        Press("Menu");
        Press("Cancel");
        Assert.Equal(GameManager.GameState.play, GameState);
    }

    /// <summary>
    /// Starts Level 1-0 with the repair material, the given gem count and mode, power 4 appended to
    /// the order and 300 s played, then after one second places the hero at the exit (28, -0.9).
    /// </summary>
    static void Finish(bool ngp, int gems)
    {
        Level("Level 1-0", s =>
        {
            Walking(s);
            s.repairMat[0] = true;
            s.gemsCount = gems;
            s.newgameplus = ngp;
            s.powerOrder.Add(4);
            s.playedTime = 300f;
        });
        Seconds(1f);
        Place(28f, -0.9f);
    }

    [Fact]
    public void TheEndPanelEndsANormalGameWithItsBestTimeThenTheEndSceneAndNewGamePlus()
    {
        Finish(false, 50);
        Assert.True(UI.endPanel.activeSelf);
        // Cancel closes the end panel; stepping away to x = 25 and back re-enters the exit and
        // opens it again.
        Press("Cancel");
        Assert.Equal(GameManager.GameState.play, GameState);
        Assert.False(UI.endPanel.activeSelf);

        Place(25f, -0.9f);
        Place(28f, -0.9f);
        Assert.True(UI.endPanel.activeSelf);
        Press("Jump");
        Assert.Equal(GameManager.GameState.end, GameState);
        Assert.False(Hero.movingAllowed);
        Assert.Equal("THE SHIP IS REPAIRED. TIME TO GO HOME.", UI.messageText.text);
        Assert.True(State.trophies[1]);
        // The best times are 301 s: the seeded 300 s plus the one second waited in Finish.
        Assert.Equal(301f, State.timeAnyNormal, 0);
        Assert.Equal(301f, State.time100Normal, 0);
        Assert.Equal(4, State.powerOrderAnyNormal[0]);

        // 5.5 s after confirming, the End scene is loaded and the slot is turned to new game plus,
        // starting at "Intro NG+".
        Seconds(5.5f);
        Assert.Equal("End", Scene);
        Assert.True(Slot.newgameplus);
        Assert.Equal("Intro NG+", Slot.levelName);
    }

    [Fact]
    public void TheExitInNewGamePlusKeepsOnlyABetterTimeAndEndsInEndNgp()
    {
        Finish(true, 5);
        // An earlier best new game plus time of 100 s beats this run's 301 s, so it is kept; the
        // full-gems time stays 0 with only 5 gems.
        State.timeAnyNG = 100f;
        Press("Jump");
        Assert.StartsWith("REPAIRED ONCE MORE", UI.messageText.text);
        Assert.True(State.trophies[2]);
        Assert.Equal(100f, State.timeAnyNG);
        Assert.Equal(0f, State.time100NG);
        Seconds(5.5f);
        Assert.Equal("End NG+", Scene);
        Assert.Equal("Level 1-0", Slot.levelName);
        // The new game plus ending leaves the slot in Level 1-0 at position 3.
        Assert.Equal(3, Slot.positionIdInLevel);
    }

    [Fact]
    public void WalkingOnFromTheEnemyToTheExitShowsTheWarningTheLastGemTheSignAndTheEnding()
    {
        Level("Level 1-0", s => { Walking(s); s.repairMat[0] = true; s.gemsCount = 4; });
        Seconds(1f);
        Place(-4f, -0.9f);
        var seen = new HashSet<string>();
        Host.SetAxis("Horizontal", 1);
        // Holds right for up to 1800 frames, stopping when the end panel opens, and records each
        // message text seen on the way.
        for (int i = 0; i < 1800 && !UI.endPanel.activeSelf; i++)
        {
            Frames(1);
            seen.Add(UI.messageText.text);
        }
        Host.SetAxis("Horizontal", 0);
        Press("Jump");
        seen.Add(UI.messageText.text);
        Assert.Contains("SOMETHING IS MOVING OUT THERE. CAREFUL.", seen);
        Assert.Contains("ALL THE GEMS ARE YOURS!", seen);
        Assert.Contains("THE EXIT IS CLOSE. BRING THE GEMS.", seen);
        Assert.Contains("THE SHIP IS REPAIRED. TIME TO GO HOME.", seen);
    }

    [Fact]
    public void TheExitWithoutEnoughGemsTellsHowManyAreNeeded()
    {
        // Two gems are not enough to leave; the exit panel stays closed and the message states the
        // need of 5.
        Finish(false, 2);
        Assert.False(UI.endPanel.activeSelf);
        Assert.Equal("THE SHIP NEEDS 5 GEMS AND THE BATTERY TO LEAVE.", UI.messageText.text);
    }
}
