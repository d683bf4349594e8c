/*
 * Starts a level with a prepared slot, moves the hero onto pickup positions with Place, and checks
 * the slot flags, hidden sprites, disabled colliders, messages and saved data that each pickup
 * leaves. Gems, the repair material, power choices and the movement, jumping, detector and map
 * pickups are covered, and reloading the level checks that collected pickups stay gone. The first
 * second of waiting after Level lets the scene settle before a pickup is touched.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PickupTests : GameTest
{
    /// <summary>
    /// Linear search over all gem objects in the scene by id; returns null when no gem has that id.
    /// </summary>
    static GemsManager Gem(int id)
    {
        foreach (GemsManager g in Object.FindObjectsOfType<GemsManager>()) if (g.id == id) return g;
        return null;
    }

    [Fact]
    public void J10_AGemIsCountedHiddenAndStaysHiddenWhenTheLevelComesBack()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        // The gem with id 1 sits at x = -12 in this level.
        Place(-12f);
        Assert.True(Slot.gems[1]);
        Assert.Equal(1, Slot.gemsCount);
        Assert.False(Gem(1).GetComponentInChildren<SpriteRenderer>().enabled);
        Assert.False(Gem(1).GetComponent<Collider2D>().enabled);
        // The wait keeps the explicit save out of the half-second window that drops back-to-back
        // saves.
        Seconds(1f);
        SaveManager.instance.save();

        // After the reload, the collected gem starts hidden with no collider, while gem 2, not
        // collected, keeps its collider.
        Load("Level 1-2");
        Assert.False(Gem(1).GetComponentInChildren<SpriteRenderer>().enabled);
        Assert.False(Gem(1).GetComponent<Collider2D>().enabled);
        Assert.True(Gem(2).GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void TheLastGemTellsThatAllAreCollectedInEachMode()
    {
        // With four gems already counted, the pickup at -12 is the last one, and its message
        // depends on new game plus.
        Level("Level 1-2", s => { Walking(s); s.gemsCount = 4; });
        Seconds(1f);
        Place(-12f);
        Assert.Equal("ALL THE GEMS ARE YOURS!", UIGameManager.instance.messageText.text);

        Level("Level 1-2", s => { Walking(s); s.gemsCount = 4; s.newgameplus = true; });
        Seconds(1f);
        Place(-12f);
        Assert.Equal("ALL THE GEMS, AGAIN!", UIGameManager.instance.messageText.text);
    }

    [Fact]
    public void TheRepairMaterialIsSavedShowsTheScreenEffectAndOpensItsLevel()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        // The repair material sits at (-4, 2.1) and is above the gem line, so it needs a y value.
        Place(-4f, 2.1f);
        Assert.True(Slot.repairMat[0]);
        Assert.Equal(1, Slot.repairMatCount);
        Assert.False(Hero.movingAllowed);
        // The save already names Level 1-0 before the scene changes, so the pickup saves at once.
        Assert.Equal("Level 1-0", Serialize.deserialize<SaveState>(MyPlayerPrefs.GetData("save_2PFE")).slot[0].levelName);
        Assert.Equal("Repair", Graphics.lastMaterial.name);
        // After 1.5 s the material opens Level 1-0, and two frames later the hero stands at the
        // start point of loader trigger 2.
        Seconds(1.5f);
        Assert.Equal("Level 1-0", Scene);
        Frames(2);
        Assert.Equal(LevelManager.instance.levelLoaderTrigger[2].startPoint.transform.position.x, Hero.transform.position.x, 2);
        Assert.True(Slot.repairMat[0]);
    }

    [Fact]
    public void APowerPickupOffersItsPairAndTheChoiceGivesThePower()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        // Touching the power at x = -7 switches the game to the upgrade state and shows a two-way
        // choice, first option selected.
        Place(-7f);
        Assert.Equal(GameManager.GameState.upgrade, GameManager.instance.gameState);
        UIGameManager ui = UIGameManager.instance;
        Assert.True(ui.choicePanel.activeSelf);
        Assert.Equal("power0", ui.choiceImages[0].sprite.name);
        Assert.True(ui.choiceSelections[0].activeSelf);
        Assert.True(DeadzoneCamera.instance.UIlinesActivated);

        // One frame of right input moves the selection to the second option; Jump confirms it.
        Host.SetAxis("Horizontal", 1);
        Frames(1);
        Host.SetAxis("Horizontal", 0);
        Assert.True(ui.choiceSelections[1].activeSelf);
        Assert.False(ui.choiceSelections[0].activeSelf);
        Press("Jump");

        // Choosing gives power 1, records it as the first entry in powerOrder, sets the in-level
        // position to 2, enables dashing, turns on the first music power layer at 0.5 and writes
        // all of it to the save.
        Assert.True(Slot.powers[1]);
        Assert.Equal(new List<int> { 1 }, Slot.powerOrder);
        Assert.Equal(1, Slot.powersCount);
        Assert.Equal(2, Slot.positionIdInLevel);
        Assert.True(Hero.dashingAllowed);
        Assert.Equal(GameManager.GameState.play, GameManager.instance.gameState);
        Assert.False(ui.choicePanel.activeSelf);
        Assert.False(DeadzoneCamera.instance.UIlinesActivated);
        Assert.False(Find<PowersManager>().GetComponent<Collider2D>().enabled);
        Assert.Equal(0.5f, MusicManager.instance.powerLayers[0].volume);
        Assert.True(Serialize.deserialize<SaveState>(MyPlayerPrefs.GetData("save_2PFE")).slot[0].powers[1]);
    }

    [Fact]
    public void APowerPickupStaysOpenOnceOwnedAndInNewGamePlusUntilBothPowersAreOwned()
    {
        // A power pickup is closed in a normal game once either of its powers is owned, but in new
        // game plus stays open until both are.
        Level("Level 1-2", s => { Walking(s); s.powers[0] = true; });
        Assert.False(Find<PowersManager>().GetComponent<Collider2D>().enabled);

        Level("Level 1-2", s => { Walking(s); s.powers[0] = true; s.newgameplus = true; });
        Assert.True(Find<PowersManager>().GetComponent<Collider2D>().enabled);

        Level("Level 1-2", s => { Walking(s); s.powers[0] = s.powers[1] = true; s.newgameplus = true; });
        Assert.False(Find<PowersManager>().GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void MovingJumpingDetectorAndMapPickupsSetTheirSlotFlags()
    {
        // A slot that cannot move starts the intro pickup; two seconds in, moving is allowed,
        // gravity is 3 and the Injured skin shows.
        Level("Level 1-2", s => s.movingAllowed = false);
        Seconds(2f);
        Assert.True(Slot.movingAllowed);
        Assert.Equal(3f, Hero.rb.gravityScale);
        Assert.Equal("Injured", Hero.skeleton.Skin);

        // The jumping pickup at -14 switches the skin back to Base and hides its sprite.
        Place(-14f);
        Assert.True(Slot.jumpingAllowed);
        Assert.Equal("Base", Hero.skeleton.Skin);
        Assert.False(GameObject.Find("JumpingAllowed").GetComponentInChildren<SpriteRenderer>().enabled);

        Assert.False(UIGameManager.instance.gemsPicsHeader.activeSelf);
        // The detector at -4 shows the gem header on the HUD.
        Place(-4f);
        Assert.True(Slot.displayDetector);
        Assert.True(UIGameManager.instance.gemsPicsHeader.activeSelf);

        Seconds(1f);
        Place(2f);
        Assert.True(Slot.mapAllowed);
        // After reload, the detector header is still shown and the jumping pickup's collider stays
        // off.
        Load("Level 1-2");
        Assert.True(UIGameManager.instance.gemsPicsHeader.activeSelf);
        Assert.False(GameObject.Find("JumpingAllowed").GetComponent<Collider2D>().enabled);
    }
}
