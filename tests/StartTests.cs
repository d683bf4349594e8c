/*
 * Times the start sequence and the scene loader: Splash waits for the save, the logos fade one
 * after the other before the menu, and a scene load fades out, shows loading text, ignores a
 * second request and fades in.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void J3_SplashWaitsForTheSaveThenLogosFadeInTurnThenTheMenu()
    {
        Load("Splash", 1);
        Assert.True(MyPlayerPrefs.isLoaded());
        // Splash is still shown at 0.9 s and gone by 1.1 s.
        Seconds(0.9f);
        Assert.Equal("Splash", Scene);
        Seconds(0.2f);
        Assert.Equal("Logos", Scene);

        Image[] logos = Find<logoManager>().GetComponentsInChildren<Image>();
        Seconds(0.8f);
        // At 0.8 s the first logo is mid-fade and the second hidden; two seconds later they have
        // swapped.
        Assert.InRange(logos[0].color.a, 0.1f, 0.9f);
        Assert.Equal(0f, logos[1].color.a);
        Seconds(2f);
        Assert.InRange(logos[1].color.a, 0.1f, 1f);
        Assert.Equal(0f, logos[0].color.a);

        Seconds(5f);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void J21_ALoadFadesOutShowsTheLoadingUiIgnoresASecondLoadAndFadesIn()
    {
        Load("Logos");
        UILoadingManager ui = UILoadingManager.instance;
        Seconds(0.5f);
        Assert.Equal(0f, ui.fadeImage.canvasRenderer.GetAlpha());

        SceneLoader.instance.loadScene("Intro");
        // This second request while a load runs is ignored; Intro is what arrives.
        SceneLoader.instance.loadScene("End");
        Seconds(0.2f);
        // Fade-out is midway at 0.2 s; the loading text appears only once the screen is fully
        // dark, by 0.45 s.
        Assert.InRange(ui.fadeImage.canvasRenderer.GetAlpha(), 0.2f, 0.8f);
        Assert.False(ui.loadingText.activeSelf);
        Seconds(0.25f);
        Assert.True(ui.loadingText.activeSelf);
        Assert.Equal(1f, ui.fadeImage.canvasRenderer.GetAlpha());

        Frames(6);
        Assert.Equal("Intro", Scene);
        // Intro starts still faded and is clear 0.4 s later.
        Assert.InRange(UILoadingManager.instance.fadeImage.canvasRenderer.GetAlpha(), 0.5f, 1f);
        Seconds(0.4f);
        Assert.Equal(0f, UILoadingManager.instance.fadeImage.canvasRenderer.GetAlpha());
    }
}
