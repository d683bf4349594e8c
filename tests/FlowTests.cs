/*
 * Checks the transitions between scenes: level loaders and their spawn points, checkpoints written
 * to the save, the area name display and spawn resolution when the save names another level. It
 * also covers the engine's input reset on scene load. Results are read from the current slot, the
 * raw save data and the hero's transform.
 */
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
    [Fact]
    public void J12_ALoaderOpensTheOtherLevelAtItsSpawnAndTheWayBackFacesLeft()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        // Standing at x 22 in Level 1-2 triggers the loader to Level 1-0 within half a second.
        Place(22f);
        Seconds(0.5f);
        Assert.Equal("Level 1-0", Scene);
        Frames(2);
        // Arrival uses spawn 0 at about (-17, -0.89) and sets entry 10 of levelVisited.
        Assert.Equal(0, Slot.positionIdInLevel);
        Assert.Equal(-17f, Hero.transform.position.x, 1);
        Assert.Equal(-0.89f, Hero.transform.position.y, 1);
        Assert.True(Slot.levelVisited[10]);

        Seconds(1f);
        // The loader on the left of Level 1-0 returns to Level 1-2 at spawn 1, x 20, with the
        // skeleton flipped to face left.
        Place(-19f, -0.9f);
        Seconds(0.5f);
        Assert.Equal("Level 1-2", Scene);
        Seconds(0.2f);
        Assert.Equal(1, Slot.positionIdInLevel);
        Assert.Equal(20f, Hero.transform.position.x, 1);
        Assert.Equal(-1f, Hero.skeletonAnimation.Skeleton.ScaleX);
    }

    [Fact]
    public void ACheckpointKeepsTheLevelAndSavesItsSpawn()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        Place(-10f);
        Assert.Equal("Level 1-2", Scene);
        // Reads the saved data rather than the in-memory slot, proving the checkpoint at x -10
        // wrote spawn 2 to the save without reloading the level.
        Assert.Equal(2, Serialize.deserialize<SaveState>(MyPlayerPrefs.GetData("save_2PFE")).slot[0].positionIdInLevel);
        Seconds(1f);
        Assert.Equal("Level 1-2", Scene);
    }

    [Fact]
    public void TheAreaNameShowsAndFadesOnlyOnceTheMapIsFound()
    {
        // With the map found, the area name is set and its second text fades from nearly opaque at
        // 1 s to at most 0.6 alpha at 2.5 s.
        Level("Level 1-2", s => { Walking(s); s.mapAllowed = true; });
        UnityEngine.UI.Text[] area = UIGameManager.instance.areaNameText;
        Assert.Equal(">CRASH SITE", area[0].text);
        Seconds(1f);
        Assert.InRange(area[1].color.a, 0.8f, 1f);
        Seconds(1.5f);
        Assert.InRange(area[1].color.a, 0f, 0.6f);

        Level("Level 1-2", Walking);
        Assert.Equal("", UIGameManager.instance.areaNameText[0].text);
    }

    [Fact]
    public void AnotherLevelThanTheSavedOneStartsAtSpawnZero()
    {
        // The save names Level 1-2 spawn 2, but loading Level 1-0 rewrites the slot to that level
        // and spawn 0.
        Level("Level 1-0", s => { Walking(s); s.levelName = "Level 1-2"; s.positionIdInLevel = 2; });
        Assert.Equal(0, Slot.positionIdInLevel);
        Assert.Equal("Level 1-0", Slot.levelName);
        Assert.Equal(-17f, Hero.transform.position.x, 1);
    }

    [Fact]
    public void InputAxesReadZeroJustAfterASceneLoads()
    {
        Load("Menu");
        Host.SetAxis("Horizontal", 1);
        Frames(1);
        Assert.Equal(1f, Input.GetAxis("Horizontal"));
        // After a direct engine load, the axis reads 0 for one frame and returns to the held value
        // two frames later.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Frames(1);
        Assert.Equal(0f, Input.GetAxis("Horizontal"));
        Frames(2);
        Assert.Equal(1f, Input.GetAxis("Horizontal"));
    }
}
