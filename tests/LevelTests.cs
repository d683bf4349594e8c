/*
 * Checks the level objects in Level 1-2 that depend on powers. A wall lets the hero through in the
 * Ghost skin, a minimizer zone shrinks it, and teleporters move it to their link. A zoom zone sets
 * the camera's forced zoom. Each object shows its hint message when the power is missing, and a
 * power set in the slot is applied with setPlayerPowers before it counts.
 */
using Spine.Unity;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Holds the horizontal axis, then zeroes it and runs one frame so the stop is read.
    /// </summary>
    static void Walk(float axis, float seconds)
    {
        Host.SetAxis("Horizontal", axis);
        Seconds(seconds);
        Host.SetAxis("Horizontal", 0);
        Frames(1);
    }

    [Fact]
    public void J9_AWallLetsTheHeroThroughOnlyWithItsPowerAndHintsOnce()
    {
        Level("Level 1-2", Walking);
        Place(4.8f);
        // Without the power the wall shows message 83 and blocks the hero between 5.15 and 5.21.
        Walk(1, 0.5f);
        Assert.True(Slot.messages[83]);
        Assert.StartsWith("THIS WALL", UIGameManager.instance.messageText.text);
        Seconds(5f);
        Walk(1, 0.5f);
        Assert.InRange(Hero.transform.position.x, 5.15f, 5.21f);

        // With the power the skin turns Ghost at the wall and back to Base once the hero is past x
        // 6.5.
        Slot.powers[3] = true;
        SaveManager.instance.setPlayerPowers();
        Place(4.8f);
        Walk(1, 0.3f);
        Assert.Equal("Ghost", Hero.skeleton.Skin);
        Walk(1, 0.3f);
        Assert.True(Hero.transform.position.x > 6.5f);
        Assert.Equal("Base", Hero.skeleton.Skin);
    }

    [Fact]
    public void AMinimizerZoneShrinksTheHeroWithItsPowerFromThePickupAndHintsWithout()
    {
        Level("Level 1-2", Walking);
        // Without enough power, the zone keeps the scale at one and shows the gauge hint.
        Place(17f);
        Assert.Equal(Vector3.one, Hero.transform.localScale);
        Assert.True(Slot.messages[(int)messageId.NotEnoughPowerGauge]);
        Seconds(5f);

        // The pickup at x 3 offers power 4, and Jump accepts it.
        Place(3f);
        Assert.Equal("power4", UIGameManager.instance.choiceImages[0].sprite.name);
        Press("Jump");
        // Placing at 16 first makes the hero enter the zone afresh at 17, where it shrinks to
        // 0.65.
        Place(16f);
        Place(17f);
        Assert.Equal(0.65f, Hero.transform.localScale.x, 3);
        Walk(1, 0.3f);
        Seconds(0.5f);
        // Walking out restores the full scale with the hero still on the floor.
        Assert.Equal(Vector3.one, Hero.transform.localScale);
        Assert.Equal(-2.9f, Hero.transform.position.y, 1);
        Assert.True(Hero.transform.position.x > 17.5f);
    }

    [Fact]
    public void TeleportersSendTheHeroToTheirLinkAndHintWithoutThePower()
    {
        Level("Level 1-2", Walking);
        // Without the power the hero stays on the teleporter and message 85 is set.
        Place(15f);
        Assert.Equal(15f, Hero.transform.position.x, 1);
        Assert.True(Slot.messages[85]);

        Slot.powers[5] = true;
        SaveManager.instance.setPlayerPowers();
        // updateTeleport refreshes the teleporters after the power is granted; entering from 14
        // then sends the hero to 19.15 and plays Active.
        LevelManager.instance.updateTeleport();
        Place(14f);
        Place(15f);
        Assert.Equal(19.15f, Hero.transform.position.x, 1);
        Assert.Equal("Active", Find<TeleportManager>().GetComponentInChildren<SkeletonAnimation>().AnimationState.GetCurrent(0).Animation.Name);
    }

    [Fact]
    public void AZoomZoneForcesTheCameraZoomWhileTheHeroIsInside()
    {
        Level("Level 1-2", Walking);
        // The flag stays set only while the hero is inside the zone, giving size 4.
        Place(21f);
        Assert.True(DeadzoneCamera.instance.mandatoryZoom);
        Seconds(2f);
        Assert.Equal(4f, Camera.main.orthographicSize, 1);
        Place(18f);
        Assert.False(DeadzoneCamera.instance.mandatoryZoom);
    }
}
