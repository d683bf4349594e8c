/*
 * Checks the localized texts and fonts. The system UI culture picks the language and font when the
 * Menu loads. GetLocalizedValue handles missing keys and keys with a percent sign. getFont chooses
 * fonts by language. For each language, the menu and a level are dumped and searched for the
 * missing-text marker.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : GameTest
{
    [Fact]
    public void J18_TheSystemLanguagePicksTheTextsAndTheFont()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        // The finally block puts the culture back even if loading throws, so later tests see the
        // usual culture.
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
            Load("Menu", 3);
        }
        finally { CultureInfo.CurrentUICulture = culture; }
        // A ja-JP culture selects Japanese with id 5 and the Asian font for menu and stat texts.
        Assert.Equal("Japanese", State.language);
        Assert.Equal(5, State.languageId);
        Assert.Equal("つづきから", GameObject.Find("Continue").GetComponentInChildren<Text>().text);
        Assert.Same(FontManager.instance.asianFont, LocalizationManager.instance.getFont(true));
        Assert.Same(FontManager.instance.asianFont, Find<MenuManager>().statTexts[0].font);
    }

    [Fact]
    public void PercentKeysMissingKeysAndFontsPerLanguage()
    {
        Load("Menu", 3);
        LocalizationManager loc = LocalizationManager.instance;
        // A missing key gives a marker followed by the key, compared here in upper case.
        Assert.Equal("LOCALIZED TEXT NOT FOUND / NOSUCHKEY", loc.GetLocalizedValue("NoSuchKey").ToUpper());
        Assert.Contains("%", loc.GetLocalizedValue("Story97a"));
        // A percent sign inside the key is ignored, so "Story%1" reads as Story1.
        Assert.Equal(loc.GetLocalizedValue("Story1"), loc.GetLocalizedValue("Story%1"));
        Assert.Same(FontManager.instance.euMenuFont, loc.getFont(true));
        Assert.Same(FontManager.instance.euFont, loc.getFont());
        Font own = new Font();
        // Passing a font returns that same font.
        Assert.Same(own, loc.getFont(own));

        GameObject label = new GameObject("Label");
        TextMeshProUGUI pro = label.AddComponent<TextMeshProUGUI>();
        label.AddComponent<LocalizedText>().key = "Pause";
        // A new LocalizationManager fills the LocalizedText of the TextMeshPro label within two
        // frames.
        new GameObject("Loader").AddComponent<LocalizationManager>();
        Frames(2);
        Assert.Equal("PAUSE", pro.text);
    }

    [Theory]
    [InlineData("English")]
    [InlineData("French")]
    [InlineData("German")]
    [InlineData("Russian")]
    [InlineData("Spanish")]
    [InlineData("Japanese")]
    public void TheMenuAndALevelShowNoMissingTextInEachLanguage(string language)
    {
        Load("Menu", 1);
        State.language = language;
        // Enum.Parse throws for a name missing from LanguageId, which fails that case.
        State.languageId = (int)System.Enum.Parse<FontManager.LanguageId>(language);
        Walking(Slot);
        Slot.mapAllowed = true;
        Seconds(1f);
        // The language is saved and the Menu reloaded so that the texts come from the saved
        // setting.
        SaveManager.instance.save();
        Load("Menu", 3);
        string menu = Program.Show();
        Load("Level 1-0");
        Assert.Equal(language, State.language);
        Seconds(1f);
        // Shows a trophy popup so that its texts are part of the level dump.
        UIGameManager.instance.displayTrophy("Trophy3", "TrophyDesc3", null);
        Place(26f, -0.9f);
        string level = Program.Show();
        Assert.DoesNotContain("NOT FOUND", menu);
        Assert.DoesNotContain("NOT FOUND", level);
        // The dump must hold at least one text entry, so an empty dump does not pass.
        Assert.Contains("text: ", level);
    }
}
