/*
 * Checks the prefs store and the SaveManager on top of it: typed values and byte blocks, the file
 * that holds them, reading it back, persistence across scenes and a fresh load, the throttle on
 * repeated saves, the death save, and the trophies that saving checks. Values set on the store
 * reach the file on the next frame, and Load(true) rereads the file, replacing what is in memory.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    const string File = "save/save_data.dat";

    [Fact]
    public void J1_ValuesArraysAndBlocksAreWrittenOnTheNextFrameAndReadBack()
    {
        Load("Splash", 0);
        MyPlayerPrefs.SetInt("int", 3);
        MyPlayerPrefs.SetFloat("float", 1.5f);
        MyPlayerPrefs.SetString("string", "hello");
        MyPlayerPrefs.SetBool("bool", true);
        MyPlayerPrefs.SetIntArray("ints", new[] { 1, 2 });
        MyPlayerPrefs.SetData(new byte[] { 7, 8 }, "block");
        // Setters only buffer; the file appears one frame later.
        Assert.False(System.IO.File.Exists(File));

        Frames(1);
        Assert.True(System.IO.File.Exists(File));
        ForgetLoadedSave();
        MyPlayerPrefs.Save();
        // This 4 is never written, so rereading the file with Load(true) brings back the stored 3.
        MyPlayerPrefs.SetInt("int", 4);
        MyPlayerPrefs.Load(true);

        Assert.Equal(3, MyPlayerPrefs.GetInt("int"));
        Assert.Equal(1.5f, MyPlayerPrefs.GetFloat("float"));
        Assert.Equal("hello", MyPlayerPrefs.GetString("string"));
        Assert.True(MyPlayerPrefs.GetBool("bool"));
        Assert.Equal(new[] { 1, 2 }, MyPlayerPrefs.GetIntArray("ints"));
        Assert.Equal(new byte[] { 7, 8 }, MyPlayerPrefs.GetData("block"));
    }

    [Fact]
    public void AMissingOrUnreadableFileGivesAnEmptySave()
    {
        Assert.False(MyPlayerPrefs.HasKey("int"));
        Directory.CreateDirectory("save");
        // Four arbitrary bytes are not a readable save, so the load leaves the store empty and
        // getters fall back to their default argument.
        System.IO.File.WriteAllBytes(File, new byte[] { 1, 2, 3, 4 });
        MyPlayerPrefs.SetInt("int", 1);
        MyPlayerPrefs.Load(true);
        Assert.False(MyPlayerPrefs.HasKey("int"));
        Assert.Equal(5, MyPlayerPrefs.GetInt("int", 5));
    }

    [Fact]
    public void J2_TheSaveStateOutlivesTheSceneAndTheProgram()
    {
        Load("Logos");
        // A save holds 8 slots and 20 trophy flags.
        Assert.Equal(8, State.slot.Length);
        Assert.Equal(20, State.trophies.Length);
        State.currentSlot = 3;
        Slot.gemsCount = 12;
        State.musicVolume = 0.8f;
        State.trophies[5] = true;
        Seconds(1);
        SaveManager.instance.save();
        Frames(1);

        // Slot data survives a scene change in memory; the Load(true) that follows proves it also
        // survives a reread from disk.
        Load("Menu");
        Assert.Equal(12, Slot.gemsCount);

        MyPlayerPrefs.Load(true);
        Load("Menu");
        Assert.Equal(3, State.currentSlot);
        Assert.Equal(0.8f, State.musicVolume);
        Assert.True(State.trophies[5]);
    }

    [Fact]
    public void SavesWithinHalfASecondAreDropped()
    {
        Load("Logos");
        Seconds(1);
        SaveManager.instance.save();
        Slot.gemsCount = 9;
        // A second save within half a second is dropped whole: the death is not counted and the
        // stored gem count stays 0.
        SaveManager.instance.save(true);
        Assert.Equal(0, Slot.death);
        Assert.Equal(0, Serialize.deserialize<SaveState>(MyPlayerPrefs.GetData("save_2PFE")).slot[0].gemsCount);

        // After 0.6 s the window has passed and the stored count becomes 9.
        Seconds(0.6f);
        SaveManager.instance.save();
        Assert.Equal(9, Serialize.deserialize<SaveState>(MyPlayerPrefs.GetData("save_2PFE")).slot[0].gemsCount);
    }

    [Fact]
    public void ADeathSaveCountsTheDeathAndRestoresWhatTheLevelStartedWith()
    {
        Load("Level 1-2");
        Slot.gems[0] = true;
        Slot.gemsCount = 1;
        Slot.repairMat[0] = true;
        Slot.repairMatCount = 1;
        Seconds(1);
        // A death save counts the death in the slot and in the global total, undoes gems and
        // repair material picked in this level, and unlocks trophy 16 on the first death.
        SaveManager.instance.save(true);

        Assert.Equal(1, Slot.death);
        Assert.Equal(1f, State.totalDeath);
        Assert.False(Slot.gems[0]);
        Assert.Equal(0, Slot.gemsCount);
        Assert.False(Slot.repairMat[0]);
        Assert.Equal(0, Slot.repairMatCount);
        Assert.True(State.trophies[16]);
    }

    [Fact]
    public void TrophiesForDeathsGemsAndThePlatinum()
    {
        Load("Level 1-2");
        // The death save takes 19 to 20 deaths, which unlocks trophy 11.
        Slot.death = 19;
        Seconds(1);
        SaveManager.instance.save(true);
        Assert.True(State.trophies[11]);

        // 49 gems is short of trophy 10; it needs 50.
        Slot.gemsCount = 49;
        SaveManager.instance.checkGems();
        Assert.False(State.trophies[10]);
        Slot.gemsCount = 50;
        // Gems 49 and 54 unlock trophies 17 and 18; trophy 19 waits for gem 59.
        Slot.gems[49] = Slot.gems[54] = true;
        SaveManager.instance.checkGems();
        SaveManager.instance.checkDoubleGems();
        Assert.True(State.trophies[10]);
        Assert.True(State.trophies[17] && State.trophies[18]);
        Assert.False(State.trophies[19]);

        // Platinum, trophy 0, needs every trophy from 1 to 19; with 19 still missing it stays
        // locked until gem 59 unlocks it.
        for (int i = 1; i < 19; i++) State.trophies[i] = true;
        SaveManager.instance.checkPlatine();
        Assert.False(State.trophies[0]);
        Slot.gems[59] = true;
        SaveManager.instance.checkDoubleGems();
        Assert.True(State.trophies[19]);
        Assert.True(State.trophies[0]);
        Assert.Equal("PLATINUM", UIGameManager.instance.trophyNameText.text);
    }
}
