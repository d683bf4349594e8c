/*
 * Covers what kills the hero in the Level 1-0 and Level 1-2 scenes and what follows. Spikes set
 * the dead state, record the death in the slot and drop gems gained since the checkpoint, and then
 * the level reloads. The tests also check god mode, the saw's sweep and its pause in the text
 * state, and the enemy's patrol and charge. A looping enemy and a boss enemy with an object to
 * activate on its death are covered too.
 */
using UnityEngine;
using Xunit;

public class HazardTests : GameTest
{
    [Fact]
    public void J11_SpikesKillTheHeroTheDeathIsSavedAndTheLevelReloadsWithoutTheNewGem()
    {
        // Spawn 2 is the checkpoint at x -10 that the reload returns to.
        Level("Level 1-2", s => { Walking(s); s.positionIdInLevel = 2; });
        Seconds(1f);
        Place(-12f);
        // Passing x -12 collects a gem, so the count goes from 0 to 1.
        Assert.Equal(1, Slot.gemsCount);
        Seconds(1f);
        Place(8f);
        Assert.Equal(GameManager.GameState.dead, GameManager.instance.gameState);
        Assert.Equal("Death", Hero.currentAnimation);
        Assert.False(Hero.Lights[0].activeSelf);
        Assert.Equal(1, Slot.death);
        // Dying removes the gem collected since the checkpoint, both from the count and from the
        // gems flags.
        Assert.Equal(0, Slot.gemsCount);
        Assert.False(Slot.gems[1]);

        // After 1.2 s the level has reloaded at the checkpoint with the death count kept and the
        // gem's collider enabled again.
        Seconds(1.2f);
        Assert.Equal("Level 1-2", Scene);
        Assert.Equal(GameManager.GameState.play, GameManager.instance.gameState);
        Assert.Equal(-10f, Hero.transform.position.x, 1);
        Assert.Equal(1, Slot.death);
        Assert.True(Find<GemsManager>().GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void GodModeKeepsTheHeroAliveOnSpikes()
    {
        Level("Level 1-2", Walking);
        // Set after loading, because the GameTest constructor clears it.
        CheatManager.IsGodMode = true;
        Seconds(1f);
        Place(8f);
        Assert.Equal(GameManager.GameState.play, GameManager.instance.gameState);
        Assert.Equal(0, Slot.death);
    }

    [Fact]
    public void TheSawMovesBackAndForthOnItsTrackAndKills()
    {
        Level("Level 1-2", Walking);
        SawManager saw = Find<SawManager>();
        Frames(1);
        Assert.True(saw.moveOnX);
        float min = 100, max = -100;
        // Samples 240 frames to record the sweep's extremes, which must land at about 10 and 13.
        for (int i = 0; i < 240; i++)
        {
            Frames(1);
            min = Mathf.Min(min, saw.sawCollision.position.x);
            max = Mathf.Max(max, saw.sawCollision.position.x);
        }
        Assert.InRange(min, 10f, 10.1f);
        Assert.InRange(max, 12.9f, 13f);

        // In the text game state the saw holds its position frame to frame.
        GameManager.instance.gameState = GameManager.GameState.text;
        float x = saw.sawCollision.position.x;
        Frames(10);
        Assert.Equal(x, saw.sawCollision.position.x);
        GameManager.instance.gameState = GameManager.GameState.play;

        // Putting the hero on the saw kills it at once, within Place's two frames.
        Place(saw.sawCollision.position.x, -2.9f);
        Assert.Equal(GameManager.GameState.dead, GameManager.instance.gameState);
        Assert.Equal("Death", Hero.currentAnimation);
    }

    [Fact]
    public void TheEnemyPatrolsItsPointsThenChargesTheHeroAndKills()
    {
        Level("Level 1-0", Walking);
        EnemyManager enemy = Find<EnemyManager>();
        // Patrol timing: about -1 at 1 s, near 0 at 1.4 s and back near -1.5 at 2 s.
        Seconds(1f);
        Assert.InRange(enemy.enemyCollision.position.x, -1.3f, -0.7f);
        Seconds(0.4f);
        Assert.InRange(enemy.enemyCollision.position.x, -0.1f, 0f);
        Seconds(0.6f);
        Assert.InRange(enemy.enemyCollision.position.x, -1.8f, -1.2f);

        // Coming within 1.5 units makes the camera track this enemy.
        Place(enemy.enemyCollision.position.x - 1.5f, -0.9f);
        Assert.Same(enemy, DeadzoneCamera.instance.em);
        // The hero hangs in the air with gravity off, so only the enemy's charge can reach it; the
        // kill also sets message 31.
        Hero.transform.position = new Vector3(enemy.enemyCollision.position.x - 1f, 1.5f, 0);
        Hero.rb.gravityScale = 0;
        Hero.rb.velocity = Vector2.zero;
        Seconds(1f);
        Assert.Equal(GameManager.GameState.dead, GameManager.instance.gameState);
        Assert.True(Slot.messages[31]);
    }

    [Fact]
    public void ALoopingEnemyTurnsWithoutWaitingAndABossDiesAtTheEndOfItsPath()
    {
        Level("Level 1-0", Walking);
        EnemyManager enemy = Find<EnemyManager>();
        // With loop set, the enemy turns without the pause at its end points, so at 1.5 s it is
        // between -0.6 and -0.3.
        enemy.loop = true;
        Seconds(1.5f);
        Assert.InRange(enemy.enemyCollision.position.x, -0.6f, -0.3f);

        Level("Level 1-0", Walking);
        enemy = Find<EnemyManager>();
        // The reward starts inactive, so an active reward proves the boss's death activated it,
        // and the enemy object is destroyed.
        GameObject reward = new GameObject("Reward");
        reward.SetActive(false);
        enemy.boss = true;
        enemy.activateOnDeath = new[] { reward };
        Seconds(1.5f);
        Assert.True(reward.activeSelf);
        Assert.Null(Find<EnemyManager>());
    }
}
