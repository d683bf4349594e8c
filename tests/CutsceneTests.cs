/*
 * Drives the cutscene scenes in real time and checks their texts, objects and scene changes. The
 * Intro types its texts and hands over to Intro2. Intro2 waits for a Jump press per message before
 * it loads Level 1-2. The End scene and the new game plus path lead through Intro NG+ into Level
 * 1-0 and from End NG+ back to the Menu. The scrolling-text setting is saved before a scene loads,
 * and the scrolling effect is then skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CutsceneTests : GameTest
{
    /// <summary>
    /// Passing true also finds Text components on inactive children.
    /// </summary>
    static string TextOf(GameObject box) => box.GetComponentInChildren<Text>(true).text;

    [Fact]
    public void J7_IntroTypesItsTextsThenIntro2WaitsForAKeyPerMessageThenLevel12()
    {
        Load("Intro");
        IntroManager intro = Find<IntroManager>();
        Seconds(1.5f);
        Assert.StartsWith("FAR FROM HOME", TextOf(intro.text));
        // Mid-typing, the rest of the sentence is already present but hidden behind a fully
        // transparent colour tag.
        Assert.Contains("<color=#00000000>", TextOf(intro.text));
        Seconds(2f);
        Assert.Equal("FAR FROM HOME, THE CARGO RUN GOES ON.", TextOf(intro.text));
        Seconds(5.5f);
        Assert.True(intro.cockpit.activeSelf);
        Assert.False(intro.spaceship.activeSelf);
        Seconds(11.5f);
        Assert.Equal("Intro2", Scene);

        IntroManagerPart2 part2 = Find<IntroManagerPart2>();
        Seconds(4f);
        Assert.Equal("THE SHIP CRASHED ON AN UNKNOWN PLANET.", TextOf(part2.text));
        Assert.True(part2.nextMessageImage.activeSelf);
        Seconds(2f);
        // Two more seconds without a key press leave the first message in place.
        Assert.Equal("THE SHIP CRASHED ON AN UNKNOWN PLANET.", TextOf(part2.text));
        // Each Jump press advances one message, so three presses reach the fourth.
        for (int i = 0; i < 3; i++)
        {
            Press("Jump");
            Seconds(2f);
        }
        Assert.Equal("TIME TO GO DOWN THERE.", TextOf(part2.text));
        Assert.True(part2.cargos.transform.GetChild(0).gameObject.activeSelf);
        Press("Jump");
        Seconds(1.5f);
        Assert.True(part2.moveObjectPlayerScript.enabled);
        Seconds(1f);
        // After the last press the player object is moved downward before the level loads.
        Assert.InRange(part2.moveObjectPlayerScript.transform.localPosition.y, -5f, -1f);
        Seconds(1.5f);
        Assert.Equal("Level 1-2", Scene);
    }

    [Fact]
    public void EndOffersNewGamePlusWhoseIntroStartsLevel10AndEndNgpGoesBackToTheMenu()
    {
        Load("End");
        EndManager end = Find<EndManager>();
        Seconds(3f);
        Assert.Equal("THE ENGINES ROAR AGAIN.", TextOf(end.text));
        Seconds(13f);
        Assert.True(end.UIContinueOrMenu.activeSelf);
        // Calls the handler directly instead of going through the on-screen choice.
        end.loadNGP();
        Seconds(1f);
        Assert.Equal("Intro NG+", Scene);

        Seconds(7f);
        Assert.Equal("Level 1-0", Scene);
        // Intro NG+ starts the slot in new game plus with movement allowed at spawn 3, and the
        // hero stands at that loader's start point two frames later.
        Assert.True(Slot.newgameplus && Slot.movingAllowed);
        Assert.Equal(3, Slot.positionIdInLevel);
        Frames(2);
        Vector3 spawn = LevelManager.instance.levelLoaderTrigger[3].startPoint.transform.position;
        Assert.Equal(spawn.x, Hero.transform.position.x, 2);

        Load("End NG+");
        EndNGPManager ngp = Find<EndNGPManager>();
        Seconds(23f);
        Assert.Equal("THE END", TextOf(ngp.textEnd));
        Assert.True(ngp.transform.GetChild(0).gameObject.activeSelf);
        Seconds(1.5f);
        Assert.True(ngp.UIContinueOrMenu.activeSelf);
        ngp.menu();
        Seconds(1f);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void WithScrollingTextOffTheEndAndTheIntrosShowWholeTexts()
    {
        Load("Menu");
        // The setting lives in the save state, so the helper below writes it to the save before
        // End loads; the End text is then complete after 0.6 s instead of about 3 s.
        State.defilText = false;
        SceneManager_Load("End");
        Seconds(0.6f);
        Assert.Equal("THE ENGINES ROAR AGAIN.", TextOf(Find<EndManager>().text));

        Load("Intro");
        IntroManager intro = Find<IntroManager>();
        Seconds(1.1f);
        // Intro loaded afterwards also shows whole texts at once, here after 1.1 s.
        Assert.Equal("FAR FROM HOME, THE CARGO RUN GOES ON.", TextOf(intro.text));
        Seconds(7f);
        Assert.Equal("AUTOPILOT ON. NOTHING CAN GO WRONG.", TextOf(intro.text2));

        Load("Intro NG+");
        Seconds(1.1f);
        Assert.Equal("THE WAY HOME CROSSES THE PLANET AGAIN.", TextOf(Find<IntroNGPManager>().text));
    }

    /// <summary>
    /// Lets a second run, writes the current save state with save(), then loads the scene.
    /// </summary>
    static void SceneManager_Load(string scene)
    {
        Seconds(1f);
        SaveManager.instance.save();
        Load(scene);
    }
}
