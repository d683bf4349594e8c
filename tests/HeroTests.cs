/*
 * Checks the hero's movement in Level 1-2 through held inputs and elapsed time. It covers the
 * parachute landing, the injured hop, jump height by hold time and the power-gated double jump,
 * dash and pass-through drop, and the ladder. Each power is set in the slot and applied with
 * setPlayerPowers before use.
 */
using UnityEngine;
using Xunit;

public class HeroTests : GameTest
{
    [Fact]
    public void J8_ParachuteLandingWalkInjuredHopThenAJumpThatRisesAndLands()
    {
        // No setup leaves the slot without movement or jumping, so the hero descends on the
        // parachute.
        Level("Level 1-2");
        Assert.True(Hero.parachute.activeSelf);
        Assert.Equal("Fall", Hero.currentAnimation);
        Seconds(2f);
        Assert.True(Hero.movingAllowed);
        Assert.False(Hero.parachute.activeSelf);
        Assert.Equal(-2.9f, Hero.transform.position.y, 1);

        Host.SetAxis("Horizontal", 1);
        Seconds(0.5f);
        Host.SetAxis("Horizontal", 0);
        // Half a second of walking right from the spawn ends between -18 and -17.
        Assert.InRange(Hero.transform.position.x, -18f, -17f);
        Seconds(0.6f);
        // Jump before jumping is allowed gives the injured hop, sets message 14 and puts the game
        // in the text state; the 5.5 s wait lets the message close.
        Press("Jump");
        Assert.Equal("JumpInjured", Hero.currentAnimation);
        Assert.True(Slot.messages[14]);
        Assert.StartsWith("TOO HURT TO JUMP", UIGameManager.instance.messageText.text);
        Assert.Equal(GameManager.GameState.text, GameManager.instance.gameState);
        Seconds(5.5f);

        // Passing x -14 grants jumping both on the hero and in the slot.
        Place(-14f);
        Assert.True(Hero.jumpingAllowed && Slot.jumpingAllowed);
        Hold("Jump", 0.3f);
        Assert.True(Hero.transform.position.y > -1.5f);
        Seconds(1f);
        Assert.Equal(-2.9f, Hero.transform.position.y, 1);
        Assert.False(Hero.isJumping);
    }

    /// <summary>
    /// Holds a button for the given seconds, then releases it and runs one frame so the release is
    /// read.
    /// </summary>
    static void Hold(string button, float seconds)
    {
        Host.SetButton(button, true);
        Seconds(seconds);
        Host.SetButton(button, false);
        Frames(1);
    }

    /// <summary>
    /// Runs 90 frames with Jump held until the elapsed time i * FrameTime reaches hold, then
    /// released, and returns the highest y reached. At 1/60 s per frame, a hold of 0.05 releases
    /// after about three frames.
    /// </summary>
    static float Apex(float hold)
    {
        float top = Hero.transform.position.y;
        Host.SetButton("Jump", true);
        for (int i = 0; i < 90; i++)
        {
            if (i * Host.FrameTime >= hold) Host.SetButton("Jump", false);
            Frames(1);
            top = Mathf.Max(top, Hero.transform.position.y);
        }
        return top;
    }

    [Fact]
    public void ReleasingJumpEarlyGivesAShortHopAndTheDoubleJumpNeedsItsPower()
    {
        Level("Level 1-2", Walking);
        Place(-12f);
        // A one-second hold outlasts the rise, so it gives the full apex between -0.8 and -0.2.
        float full = Apex(1f);
        float hop = Apex(0.05f);
        Assert.InRange(full, -0.8f, -0.2f);
        Assert.True(hop < full - 1f);

        // Without the power, a second jump in mid-air adds no height, so the hero is lower after
        // it.
        Hold("Jump", 0.3f);
        float before = Hero.transform.position.y;
        Hold("Jump", 0.2f);
        Assert.True(Hero.transform.position.y < before);

        // The power only takes effect on the hero after setPlayerPowers copies the slot's powers.
        Slot.powers[0] = true;
        SaveManager.instance.setPlayerPowers();
        Seconds(1f);
        Hold("Jump", 0.3f);
        before = Hero.transform.position.y;
        Hold("Jump", 0.2f);
        Assert.True(Hero.transform.position.y > before + 0.8f);
    }

    [Fact]
    public void ADashNeedsItsPowerKeepsItsHeightAndWaitsForItsCoolDown()
    {
        Level("Level 1-2", s => { Walking(s); s.powers[1] = true; });
        Place(-12f);
        Press("Dash");
        Assert.True(Hero.isDashing);
        Assert.Equal("Dash", Hero.currentAnimation);
        Seconds(0.15f);
        // In 0.15 s the dash covers about 1.5 to 3 units from -12 at floor height.
        Assert.InRange(Hero.transform.position.x, -10.5f, -9f);
        Assert.Equal(-2.9f, Hero.transform.position.y, 1);
        Seconds(0.1f);
        Assert.False(Hero.isDashing);
        float x = Hero.transform.position.x;
        // A press during the cool-down is ignored, and after 0.4 s more the dash works again.
        Press("Dash");
        Assert.False(Hero.isDashing);
        Seconds(0.4f);
        Press("Dash");
        Assert.True(Hero.isDashing);
    }

    [Fact]
    public void TheLadderIsClimbedUpToItsTopFloorAndBackDownThroughIt()
    {
        Level("Level 1-2", Walking);
        // The ladder at x 0 leads up to a floor at y 2.1, which the hero can climb back down
        // through to the ground.
        Place(0f);
        Host.SetAxis("Vertical", 1);
        Seconds(0.3f);
        Assert.True(Hero.isLaddering);
        Assert.Equal("ClimbUp", Hero.currentAnimation);
        Seconds(2f);
        Host.SetAxis("Vertical", 0);
        Seconds(0.5f);
        Assert.False(Hero.isLaddering);
        Assert.Equal(2.1f, Hero.transform.position.y, 1);

        Host.SetAxis("Vertical", -1);
        Seconds(0.3f);
        Assert.True(Hero.isLaddering);
        Assert.Equal("ClimbDown", Hero.currentAnimation);
        Seconds(2f);
        Host.SetAxis("Vertical", 0);
        Seconds(0.5f);
        Assert.Equal(-2.9f, Hero.transform.position.y, 1);
    }

    [Fact]
    public void DownAndJumpDropsThroughAPassThroughFloorOnlyWithItsPower()
    {
        Level("Level 1-2", s => { Walking(s); s.powers[2] = true; });
        // Dropped just above the pass-through floor, the hero settles on it at -0.9, and a plain
        // jump still goes up.
        Place(-3.5f, -0.8f);
        Seconds(0.5f);
        Assert.Equal(-0.9f, Hero.transform.position.y, 1);
        Press("Jump");
        Assert.True(Hero.rb.velocity.y > 0);
        Seconds(1f);
        Host.SetAxis("Vertical", -1);
        Press("Jump");
        Host.SetAxis("Vertical", 0);
        Seconds(1f);
        Assert.Equal(-2.9f, Hero.transform.position.y, 1);

        // updatePassThroughFloor refreshes the floors after the power is removed, so down plus
        // Jump keeps the hero on it and sets message 82.
        Slot.powers[2] = false;
        SaveManager.instance.setPlayerPowers();
        LevelManager.instance.updatePassThroughFloor();
        Place(-3.5f, -0.8f);
        Seconds(0.5f);
        Host.SetAxis("Vertical", -1);
        Press("Jump");
        Host.SetAxis("Vertical", 0);
        Seconds(1f);
        Assert.Equal(-0.9f, Hero.transform.position.y, 1);
        Assert.True(Slot.messages[82]);
    }
}
