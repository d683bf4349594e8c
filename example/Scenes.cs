/*
 * Builds each scene's objects in code: a builder calls Kept for the two managers that live across
 * scenes, Common for the per-scene managers, then makes its own objects and fills their fields.
 * Level scenes come from character maps: BuildLevel turns each character into a positioned object,
 * then joins level loaders and teleport pairs and adds the hero, camera, UI and, for one level,
 * decor. The static prefabs root is shared by all builders and reset at the start of each build
 * through Kept. Cut-scenes and the menu are trees of panels, labels, pictures and buttons made by
 * a few small helpers.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired.Integration.UnityUI;

/// <summary>
/// The scenes that the scripts load, built in code as the engine would load them from scene files:
/// objects, components and inspector values. Art is blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer index given to tiles, pass-through floors and ladder tops; the hero's mask 1 &lt;&lt;
    /// 8 = 256 selects this layer only.
    /// </summary>
    public const int Ground = 8;

    public static void Register()
    {
        // These names are the ones SceneManager.Load receives, including the level names written
        // into loaders and repair pickups below.
        Host.AddScene("Splash", Splash);
        Host.AddScene("Logos", Logos);
        Host.AddScene("Menu", Menu);
        Host.AddScene("Intro", Intro);
        Host.AddScene("Intro2", Intro2);
        Host.AddScene("End", End);
        Host.AddScene("Intro NG+", IntroNGP);
        Host.AddScene("End NG+", EndNGP);
        Host.AddScene("Level 1-2", Level12);
        Host.AddScene("Level 1-0", Level10);
    }

    // ---------- helpers ----------

    static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, bool active = true, string tag = "Untagged", int layer = 0)
    {
        // Tag and layer are set at creation; the position is local to the parent because SetParent
        // keeps local values when its second argument is false.
        var go = new GameObject(name) { tag = tag, layer = layer };
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.SetActive(active);
        return go;
    }

    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        // A UI node: a RectTransform and nothing else, left at its parent's origin.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string key = null, string text = "")
    {
        // With a key, a LocalizedText is added beside the Text, carrying that key.
        Text t = Panel(name, parent).AddComponent<Text>();
        t.text = text;
        if (key != null) t.gameObject.AddComponent<LocalizedText>().key = key;
        return t;
    }

    static Image Picture(string name, Transform parent, bool active = true)
    {
        Image i = Panel(name, parent, active).AddComponent<Image>();
        // Each picture gets its own sprite named after the object.
        i.sprite = new Sprite { name = name };
        return i;
    }

    /// <summary>A button: its own Image, a hidden selection Image, and a Text child.</summary>
    static Button Btn(string name, Transform parent, string key = null, bool active = true)
    {
        // Text, Selection and Button sit on or under the same object, so
        // GetComponentInChildren<Text> on the button finds its label.
        GameObject go = Panel(name, parent, active);
        go.AddComponent<Image>();
        Picture("Selection", go.transform, false);
        Label("Text", go.transform, key);
        return go.AddComponent<Button>();
    }

    static Sprite[] Sprites(string name, int count)
    {
        var s = new Sprite[count];
        // Names are numbered from zero: Sprites("loading", 2) gives loading0 and loading1.
        for (int i = 0; i < count; i++) s[i] = new Sprite { name = name + i };
        return s;
    }

    /// <summary>
    /// A silent mono clip at 44100 samples per second; 0.2 seconds gives (int)(44100 × 0.2) = 8820
    /// samples.
    /// </summary>
    static AudioClip Silence(string name, float seconds = 0.2f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    static SFXManager Sfx(Transform parent, int clips)
    {
        GameObject go = Obj("SFX", parent);
        go.AddComponent<AudioSource>();
        SFXManager sfx = go.AddComponent<SFXManager>();
        // Each rClips entry holds a single silent clip named sfx0, sfx1 and so on, one entry per
        // requested clip.
        sfx.rClips = new randomClips[clips];
        for (int i = 0; i < clips; i++) sfx.rClips[i] = new randomClips { clips = new[] { Silence("sfx" + i) } };
        return sfx;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger, float ox = 0f, float oy = 0f)
    {
        // Each call adds another collider, so several calls on one object stack several colliders
        // on it.
        BoxCollider2D b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.offset = new Vector2(ox, oy);
        b.isTrigger = trigger;
        return b;
    }

    static GameObject Skeleton(Transform parent)
    {
        GameObject go = Obj("Skeleton", parent);
        go.AddComponent<SkeletonAnimation>();
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// Set back to null by Kept at the start of every scene build, so the first Prefab call of a
    /// scene makes a fresh root for that scene.
    /// </summary>
    static Transform prefabs;
    /// <summary>A prefab: kept under an inactive root, so only its clones run.</summary>
    static GameObject Prefab(string name)
    {
        // The root is created inactive and without a parent, so every prefab under it is inactive
        // in the hierarchy.
        if (prefabs == null) prefabs = Obj("Prefabs", null, 0, 0, false).transform;
        return Obj(name, prefabs);
    }

    /// <summary>The managers that the scripts reach through instance, in the order they wake.</summary>
    static void Common(bool level)
    {
        // Kept runs first, so its two managers exist before anything else is created.
        Kept();

        FontManager fonts = Obj("FontManager").AddComponent<FontManager>();
        fonts.asianFont = new Font { name = "AsianFont" };
        fonts.euFont = new Font { name = "EuFont" };
        fonts.euMenuFont = new Font { name = "EuMenuFont" };

        // A GameManager exists only in level scenes; its 5 gems match the five gem pictures in
        // LevelUI and the five gems placed across the two maps.
        if (level)
        {
            GameManager game = Obj("GameManager").AddComponent<GameManager>();
            game.gemsCount = 5;
            game.gemsCountNG = 5;
        }
        Obj("SaveManager").AddComponent<SaveManager>();
        Obj("LocalizationManager").AddComponent<LocalizationManager>();

        GameObject musicGO = Obj("Music");
        MusicManager music = musicGO.AddComponent<MusicManager>();
        // One looping music source plus three layer sources, each with its own two-second silent
        // loop.
        music.music = MusicSource(musicGO.transform, "Music");
        music.powerLayers = new AudioSource[3];
        for (int i = 0; i < 3; i++) music.powerLayers[i] = MusicSource(musicGO.transform, "Layer" + i);

        GameObject loading = Panel("Loading", null);
        UILoadingManager ui = loading.AddComponent<UILoadingManager>();
        ui.fadeImage = Picture("Fade", loading.transform);
        ui.loadingImage = Picture("LoadingImage", loading.transform);
        ui.progressImage = Picture("Progress", loading.transform);
        ui.loadingText = Label("LoadingText", loading.transform, "Loading").gameObject;
        // The loading text and the loading animation start hidden; fade, loading image and
        // progress image start shown.
        ui.loadingText.SetActive(false);
        ui.loadingAnim = Picture("LoadingAnim", loading.transform, false).gameObject;
        ui.loadingAnimationImages = Sprites("loading", 2);
        Obj("SceneLoader").AddComponent<SceneLoader>();

        Obj("VibrationManager").AddComponent<VibrationManager>();

        TrophiesAchievementsManager trophies = Obj("Trophies").AddComponent<TrophiesAchievementsManager>();
        // Twenty names and descriptions, Trophy0 to Trophy19, plus twenty matching sprites; the
        // menu's trophy grid also has twenty cells.
        trophies.trophiesAchievementsName = new string[20];
        trophies.trophiesAchievementsDescription = new string[20];
        for (int i = 0; i < 20; i++)
        {
            trophies.trophiesAchievementsName[i] = "Trophy" + i;
            trophies.trophiesAchievementsDescription[i] = "TrophyDesc" + i;
        }
        trophies.trophiesAchievementsSprites = Sprites("trophy", 20);

        Obj("CheatManager").AddComponent<CheatManager>();
    }

    /// <summary>The two managers that keep themselves across scenes, made by the first scene that needs them.</summary>
    static void Kept()
    {
        prefabs = null;
        // Each manager is made only when none is present, so visiting later scenes adds no
        // duplicates. MyPlayerPrefs is found by searching the scene, ConsoleControllerManager by
        // its static instance.
        if (UnityEngine.Object.FindObjectOfType<MyPlayerPrefs>() == null) Obj("MyPlayerPrefs").AddComponent<MyPlayerPrefs>();
        if (ConsoleControllerManager.instance == null) Obj("ConsoleControllerManager").AddComponent<ConsoleControllerManager>();
    }

    static AudioSource MusicSource(Transform parent, string name)
    {
        AudioSource source = Obj(name, parent).AddComponent<AudioSource>();
        // Loops a two-second silent clip named after the source.
        source.clip = Silence(name, 2f);
        source.loop = true;
        return source;
    }

    // ---------- start ----------

    static void Splash()
    {
        // The first scene builds only the kept managers, not Common, and moves to "Logos" after a
        // one-second wait.
        Kept();
        Obj("DontDestroyOnLoadManager").AddComponent<DontDestroyOnLoadManager>();
        GameObject go = Obj("Splash");
        go.AddComponent<SpriteRenderer>();
        SplashScreen splash = go.AddComponent<SplashScreen>();
        splash._waitTime = 1f;
        splash._nextScene = "Logos";
        splash._jpLogo = new Sprite { name = "jpLogo" };
    }

    static void Logos()
    {
        // Three logo pictures are shown for one second each before "Menu" loads.
        Common(false);
        GameObject go = Panel("Logos", null);
        logoManager logos = go.AddComponent<logoManager>();
        logos.nextScene = "Menu";
        logos.displayTime = 1f;
        for (int i = 0; i < 3; i++) Picture("Logo" + i, go.transform);
    }

    // ---------- menu ----------

    static void Menu()
    {
        Common(false);
        // The MainCamera tag lets Camera.main find this camera.
        Obj("Main Camera", tag: "MainCamera").AddComponent<Camera>();

        GameObject events = Obj("EventSystem");
        EventSystem eventSystem = events.AddComponent<EventSystem>();
        // Input for UI navigation comes through the Rewired standalone input module.
        events.AddComponent<RewiredStandaloneInputModule>();
        events.AddComponent<TurnOffTouch>();

        GameObject root = Obj("MenuManager");
        MenuManager menu = root.AddComponent<MenuManager>();
        Sfx(root.transform, 3);
        menu.cameraCurve = AnimationCurve.Linear(0, 0, 1, 1);
        // Three camera targets at (0,0), (8,4) and (-8,-4); the menu starts on the first one.
        menu.targetList = new[] { Obj("Target0", null, 0, 0), Obj("Target1", null, 8, 4), Obj("Target2", null, -8, -4) };
        menu.target = menu.targetList[0];
        // The language list order is the order the option cycles through.
        menu.languages = new[] { FontManager.LanguageId.English, FontManager.LanguageId.French, FontManager.LanguageId.German, FontManager.LanguageId.Russian, FontManager.LanguageId.Spanish, FontManager.LanguageId.Japanese };

        GameObject canvas = Panel("Canvas", null);
        menu.ImageMainMenu = (RectTransform)Panel("MainImage", canvas.transform).transform;

        GameObject main = Panel("Main", canvas.transform);
        menu.mainMenuGO = main;
        menu.continueGO = Btn("Continue", main.transform, "Continue").gameObject;
        Button first = Btn("NewGame", main.transform, "NewGame");
        // These buttons are only created and named; MenuManager holds no reference to them.
        foreach (string key in new[] { "LoadGame", "DeleteGame", "Options", "Stats", "Trophies", "Exit" }) Btn(key, main.transform, key);
        // NewGame starts selected, so controller or keyboard navigation begins there.
        eventSystem.SetSelectedGameObject(first.gameObject);

        GameObject options = Panel("OptionsPanel", canvas.transform);
        menu.optionMenu = options;
        Button language = Btn("Language", options.transform);
        menu.languageButton = language.gameObject;
        menu.optionsTexts = new Text[5];
        // optionsTexts[0] is the language button's own label; entries 1 to 4 are value labels, so
        // "ScrollingText" fills optionsTexts[1] and "Vibration" fills optionsTexts[4].
        menu.optionsTexts[0] = language.GetComponentInChildren<Text>(true);
        string[] optionKeys = { "Language", "ScrollingText", "SFXVolume", "MusicVolume", "Vibration" };
        for (int i = 0; i < 5; i++)
        {
            Label(optionKeys[i] + "Label", options.transform, optionKeys[i]);
            if (i > 0) menu.optionsTexts[i] = Label(optionKeys[i] + "Value", options.transform);
        }
        Btn("Default", options.transform, "Default");
        menu.volumes = new Slider[3];
        // Three sliders and one toggle, all directly under the options panel.
        for (int i = 0; i < 3; i++) menu.volumes[i] = Panel("Slider" + i, options.transform).AddComponent<Slider>();
        menu.defilTextToggle = Panel("ScrollingToggle", options.transform).AddComponent<Toggle>();

        GameObject stats = Panel("StatsPanel", canvas.transform);
        string[] statKeys = { "TotalTime", "TotalDeaths", "BestAnyNormal", "BestAnyNG", "Best100Normal", "Best100NG" };
        menu.statTexts = new Text[6];
        for (int i = 0; i < 6; i++)
        {
            Label(statKeys[i] + "Label", stats.transform, statKeys[i]);
            // statTexts[i] is the value label of statKeys[i], so statTexts[1] shows TotalDeaths.
            menu.statTexts[i] = Label(statKeys[i] + "Value", stats.transform);
        }
        menu.powersHeadersStats = new GameObject[4];
        for (int i = 0; i < 4; i++) menu.powersHeadersStats[i] = Panel("PowersStats" + i, stats.transform);

        GameObject trophies = Panel("TrophiesPanel", canvas.transform);
        GameObject grid = Panel("TrophyGrid", trophies.transform);
        menu.trophyGrid = grid.transform;
        // Twenty cells, each a picture with Frame and Name children, in trophy index order under
        // trophyGrid.
        for (int i = 0; i < 20; i++)
        {
            Image cell = Picture("Trophy" + i, grid.transform);
            Picture("Frame", cell.transform);
            Label("Name", cell.transform);
        }
        menu.trophyImage = Picture("TrophyImage", trophies.transform);
        menu.trophyText = Label("TrophyText", trophies.transform);

        // The slots stay on screen; their delete buttons show in delete mode.
        GameObject slots = Panel("Slots", canvas.transform);
        // Eight slots, each with its own New, Load and hidden Delete button.
        menu.newButton = new Button[8];
        menu.loadButton = new Button[8];
        menu.deleteButton = new Button[8];
        menu.powersHeaders = new GameObject[16];
        for (int i = 0; i < 8; i++)
        {
            GameObject slot = Panel("Slot" + i, slots.transform);
            menu.newButton[i] = Btn("New", slot.transform);
            menu.loadButton[i] = Btn("Load", slot.transform);
            menu.deleteButton[i] = Btn("Delete", slot.transform, null, false);
            menu.powersHeaders[i] = Panel("Powers", slot.transform);
            // powersHeaders holds normal headers at 0 to 7 and NG headers at 8 to 15, so slot 3
            // uses entries 3 and 11.
            menu.powersHeaders[i + 8] = Panel("PowersNG", slot.transform);
        }
        menu.powersPics = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // Power pictures are prefabs under the inactive root, each with an Image.
            menu.powersPics[i] = Prefab("Power" + i);
            menu.powersPics[i].AddComponent<Image>();
        }

        menu.menuIndicators = new[] { Panel("Indicator0", canvas.transform), Panel("Indicator1", canvas.transform) };
        // MenuList order is main, options, stats, trophies.
        menu.MenuList = new[] { main, options, stats, trophies };

        GameObject demo = Obj("DemoBanner");
        demo.AddComponent<DemoActivation>();
        // The Demo label starts inactive under DemoBanner.
        Label("Demo", demo.transform, "Demo").gameObject.SetActive(false);
        // This object is set to deactivate itself on PC.
        Obj("ConsoleProfile").AddComponent<DesactivateGameObject>().desactivateIfPC = true;
        Obj("EditorNote").AddComponent<DeactivateAtStart>();
    }

    // ---------- cut-scenes ----------

    static GameObject TextBox(string name, Transform parent, bool active = true)
    {
        // A panel with a single Text child named Text.
        GameObject go = Panel(name, parent, active);
        Label("Text", go.transform);
        return go;
    }

    static GameObject Graphic(string name, Transform parent, bool active = true)
    {
        GameObject go = Panel(name, parent, active);
        // The SkeletonGraphic sits on a child named Skeleton, not on the returned object.
        Panel("Skeleton", go.transform).AddComponent<SkeletonGraphic>();
        return go;
    }

    static void Intro()
    {
        Common(false);
        GameObject root = Panel("Intro", null);
        // CockpitLights is created inactive before IntroManager is added.
        Panel("CockpitLights", root.transform, false);
        IntroManager intro = root.AddComponent<IntroManager>();
        Sfx(root.transform, 4);
        intro.spaceship = Graphic("Spaceship", root.transform);
        intro.cockpit = Graphic("Cockpit", root.transform, false);
        intro.text = TextBox("TextBox", root.transform);
        intro.text2 = TextBox("TextBox2", root.transform);
        // A curve from 0 to 0, so it evaluates to 0 everywhere between 0 and 1.
        intro.shakingCurveOnY = AnimationCurve.Linear(0, 0, 1, 0);
    }

    static void Intro2()
    {
        Common(false);
        GameObject root = Panel("Intro2", null);
        IntroManagerPart2 intro = root.AddComponent<IntroManagerPart2>();
        Sfx(root.transform, 1);
        intro.UI = Panel("UI", root.transform, false);
        intro.barreHaut = Panel("BarTop", intro.UI.transform, false);
        intro.barreBas = Panel("BarBottom", intro.UI.transform, false);
        intro.nextMessageImage = Picture("Next", intro.UI.transform).gameObject;
        intro.text = TextBox("TextBox", intro.UI.transform, false);
        intro.cargos = Obj("Cargos", root.transform);
        // Three inactive cargos at local x 0, 1 and 2 under Cargos.
        for (int i = 0; i < 3; i++) Obj("Cargo" + i, intro.cargos.transform, i, 0, false);
        // The second background starts 37.2 units below the first; both are held in backgrounds.
        intro.backgrounds = new[] { Obj("Background0", root.transform), Obj("Background1", root.transform, 0, -37.2f) };
        intro.backgroundSpeed = 2f;
        GameObject hero = Obj("Hero", root.transform);
        // The hero's sprite renderer starts disabled.
        hero.AddComponent<SpriteRenderer>().enabled = false;
        MoveObject move = hero.AddComponent<MoveObject>();
        move.animCurve = AnimationCurve.Linear(0, 0, 1, 1);
        move.moveTime = 2f;
        move.destination = new Vector3(0, -5, 0);
        move.enabled = false;
        // The MoveObject starts disabled, set to move over 2 seconds toward (0, -5, 0) along a
        // linear curve, and is handed to the intro here.
        intro.moveObjectPlayerScript = move;
        intro.fallPlanet = Obj("FallPlanet", root.transform, 0, 0, false);
    }

    static void End()
    {
        Common(false);
        GameObject root = Panel("End", null);
        EndManager end = root.AddComponent<EndManager>();
        Sfx(root.transform, 2);
        end.spaceship = Graphic("Spaceship", root.transform);
        end.text = TextBox("TextBox", root.transform);
        end.UIContinueOrMenu = Panel("ContinueOrMenu", root.transform, false);
        // The end screen's hidden choice panel holds two buttons, labelled by the keys NG+ and
        // Menu.
        Btn("Continue", end.UIContinueOrMenu.transform, "NG+");
        Btn("Menu", end.UIContinueOrMenu.transform, "Menu");
    }

    static void IntroNGP()
    {
        Common(false);
        GameObject root = Panel("IntroNGP", null);
        IntroNGPManager intro = root.AddComponent<IntroNGPManager>();
        Sfx(root.transform, 1);
        intro.text = TextBox("TextBox", root.transform);
    }

    static void EndNGP()
    {
        Common(false);
        GameObject root = Panel("EndNGP", null);
        Obj("Explosion", root.transform, 0, 0, false);
        EndNGPManager end = root.AddComponent<EndNGPManager>();
        Sfx(root.transform, 4);
        end.spaceship = Obj("Spaceship", root.transform);
        // The spaceship here is a plain object with a Skeleton child, unlike the Graphic used in
        // other cut-scenes.
        Skeleton(end.spaceship.transform);
        end.text = TextBox("TextBox", root.transform);
        end.textEnd = TextBox("TextEnd", root.transform);
        end.UIContinueOrMenu = Panel("ContinueOrMenu", root.transform, false);
        Btn("Menu", end.UIContinueOrMenu.transform, "Menu");
    }

    // ---------- levels ----------

    /// <summary>
    /// # tile, = pass-through floor, L ladder top over H ladder, W destructible wall, T teleporters
    /// (linked in pairs), M minimizer zone, Z zoom zone, g gem, ^ spikes, s saw, E enemy, P power (ids in order),
    /// R repair material, J jump repair, m moving allowed, D detector, K map, ! message, X exit,
    /// @ end trigger, digits level loaders (spawn ids).
    /// </summary>
    static readonly string[] Level12Map =
    {
        "############################################",
        "#..........................................#",
        "#0..............R......g...................#",
        "#.............######L####..................#",
        "#...................H......................#",
        "#...................H......................#",
        "#..............====.H......................#",
        "#m..!.J.g.2..PP.D.g.H.KP!.W.^.s....T.M.T.Z1#",
        "############################################",
    };

    /// <summary>
    /// The three dots in the floor row leave a gap over the three @ end triggers in the row below.
    /// </summary>
    static readonly string[] Level10Map =
    {
        "##################################################",
        "#................................................#",
        "#................................................#",
        "#...............E................................#",
        "#................................................#",
        "#................................................#",
        "#0...g1.2.3.................................g.!.X#",
        "#############...##################################",
        "#############@@@##################################",
        "##################################################",
    };

    /// <summary>
    /// Where a digit in a map leads: a level name, a spawn position id in that level, and the start
    /// point's x offset from the trigger.
    /// </summary>
    class Loader { public string level; public int position; public float startX; }

    static void Level12()
    {
        // Messages go to the map's ! cells in scan order, so the left ! in the bottom row gets id
        // 1 and the right one gets id 2. The three P cells become powers 0, 1 and 2 the same way.
        BuildLevel("Area12", 12, Level12Map, new Dictionary<char, Loader>
        {
            ['0'] = new Loader { level = "", position = 0 },
            ['1'] = new Loader { level = "Level 1-0", position = 0, startX = -2f },
            ['2'] = new Loader { level = "/", position = 2 },
        }, new[]
        {
            new MessageSpec { id = 1, keys = new[] { "Tuto1" }, power = (int)powerId.nothing },
            new MessageSpec { id = 2, keys = new[] { "Tuto2", "Tuto3" }, power = (int)powerId.enableJumping, pause = true },
        }, true);
    }

    static void Level10()
    {
        // Level 1-0 has no decor; its loader 0 leads back to Level 1-2 at spawn 1 with the start
        // point two units right.
        BuildLevel("Area10", 10, Level10Map, new Dictionary<char, Loader>
        {
            ['0'] = new Loader { level = "Level 1-2", position = 1, startX = 2f },
            ['1'] = new Loader { level = "/", position = 1 },
            ['2'] = new Loader { level = "", position = 2 },
            ['3'] = new Loader { level = "", position = 3 },
        }, new[]
        {
            new MessageSpec { id = 3, keys = new[] { "Story1" }, power = (int)powerId.nothing, pause = true },
        }, false);
    }

    /// <summary>
    /// One message cell: its id, the localization keys it shows, the power it shows for, and
    /// whether it pauses.
    /// </summary>
    class MessageSpec { public int id; public string[] keys; public int power; public bool pause; }

    /// <summary>
    /// Scans the map left to right and top to bottom, one object per character. Counters for gems,
    /// messages and powers advance in that order, so ids follow scan order. Loaders, teleports,
    /// hero, camera and UI are joined after the scan.
    /// </summary>
    static void BuildLevel(string area, int levelId, string[] map, Dictionary<char, Loader> loaders, MessageSpec[] messages, bool decor)
    {
        Common(true);
        // Eleven particle prefabs, handed to the hero in Hero.
        var particles = new GameObject[11];
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i] = Prefab("Particle" + i);
            particles[i].AddComponent<ParticleSystem>();
        }

        GameObject levelGO = Obj("Level");
        LevelManager level = levelGO.AddComponent<LevelManager>();
        level.aeraName = area;
        level.levelId = levelId;
        level.platformsHeader = Obj("Platforms", levelGO.transform);
        // Sixteen sprite sets for the level, two sprites each.
        level.spriteEmpty = Sprites("empty", 2); level.spriteFull = Sprites("full", 2);
        level.spriteUp = Sprites("up", 2); level.spriteDown = Sprites("down", 2);
        level.spriteLeft = Sprites("left", 2); level.spriteRight = Sprites("right", 2);
        level.spriteNoUp = Sprites("noUp", 2); level.spriteNoDown = Sprites("noDown", 2);
        level.spriteNoLeft = Sprites("noLeft", 2); level.spriteNoRight = Sprites("noRight", 2);
        level.spriteUpLeft = Sprites("upLeft", 2); level.spriteUpRight = Sprites("upRight", 2);
        level.spriteDownLeft = Sprites("downLeft", 2); level.spriteDownRight = Sprites("downRight", 2);
        level.spriteUpDown = Sprites("upDown", 2); level.spriteLeftRight = Sprites("leftRight", 2);

        // A cell's position is x = col − 20 and y = top − row with top = rows − 5, so the bottom
        // row always sits at y = −4. With nine rows, row 0 is at y = 4.
        int x0 = -20, top = map.Length - 5;
        // Sorted by digit, so levelLoaderTrigger is in digit order, not scan order. Level 1-2
        // meets 0, 2, 1 while scanning but stores them as 0, 1, 2.
        var spawns = new SortedDictionary<char, LevelLoaderTriggerManager>();
        var teleports = new List<TeleportManager>();
        // Gem ids start at 0 in Level 1-2, which has three gems (0 to 2), and at 3 in Level 1-0,
        // which then uses 3 and 4.
        int gem = levelId == 12 ? 0 : 3, message = 0, pickup = 0;
        Transform lt = levelGO.transform;
        for (int row = 0; row < map.Length; row++)
        {
            for (int col = 0; col < map[row].Length; col++)
            {
                char c = map[row][col];
                float x = x0 + col, y = top - row;
                GameObject go;
                switch (c)
                {
                    case '#':
                        go = Obj("Tile", level.platformsHeader.transform, x, y, layer: Ground);
                        go.AddComponent<SpriteRenderer>();
                        // Each tile gets three identical 1×1 solid colliders.
                        for (int i = 0; i < 3; i++) Box(go, 1, 1, false);
                        // Only the top-left tile gets ZST_SnapToGrid.
                        if (row == 0 && col == 0) go.AddComponent<ZST_SnapToGrid>();
                        break;
                    case '=':
                        // A run of = is one floor, as the hero tracks one floor at a time.
                        if (map[row][col - 1] == '=') break;
                        int run = 1;
                        while (map[row][col + run] == '=') run++;
                        // The floor is centred on its run: Level 1-2's four = start at x = −5, so
                        // it sits at −5 + 1.5 = −3.5 with width 4. Its 0.2-high box is raised 0.4,
                        // so its top lies at the cell's top edge.
                        go = Obj("PassThroughFloor", lt, x + (run - 1) / 2f, y, tag: "PassTroughFloor", layer: Ground);
                        Box(go, run, 0.2f, false, 0, 0.4f);
                        go.AddComponent<PlatformEffector2D>();
                        break;
                    case 'L':
                        int rungs = 0;
                        while (map[row + 1 + rungs][col] == 'H') rungs++;
                        // The ladder box spans the L and its rungs. In Level 1-2, L is at y = 1
                        // with four rungs, so the centre is 1 − 2.5 + 0.5 = −1 and the height is
                        // 5.
                        go = Obj("Ladder", lt, x, y - (rungs + 1) / 2f + 0.5f, tag: "Lader");
                        Box(go, 0.6f, rungs + 1, true);
                        // The top floor sits back at the L cell: local y = 2.5 − 0.5 = 2 above the
                        // centre, world y 1.
                        GameObject floor = Obj("LadderTop", go.transform, 0, (rungs + 1) / 2f - 0.5f, tag: "LadderGround", layer: Ground);
                        Box(floor, 1, 0.2f, true, 0, 0.4f).usedByEffector = true;
                        floor.AddComponent<PlatformEffector2D>();
                        break;
                    case 'W':
                        // Raised half a cell with height 2, so the wall covers its cell and the
                        // one above.
                        go = Obj("DestructibleWall", lt, x, y + 0.5f, tag: "DestructibleWall");
                        Box(go, 1, 2, false);
                        break;
                    case 'T':
                        go = Obj("Teleport", lt, x, y, tag: "Teleport");
                        Box(go, 0.6f, 1.2f, true);
                        Skeleton(go.transform);
                        // Teleports are paired in scan order, first with second and third with
                        // fourth; an odd last one is left unlinked.
                        teleports.Add(go.AddComponent<TeleportManager>());
                        break;
                    case 'M':
                        go = Obj("Minimizer", lt, x, y);
                        Box(go, 1, 1, true);
                        go.AddComponent<MinimizerManager>();
                        break;
                    case 'Z':
                        go = Obj("ZoomZone", lt, x, y + 0.5f);
                        Box(go, 1, 2, true);
                        go.AddComponent<ZoomManager>().mandatoryZoomValue = 4f;
                        break;
                    case 'g':
                        go = Obj("Gem" + gem, lt, x, y, tag: "Gems");
                        Box(go, 0.6f, 0.6f, true);
                        Skeleton(go.transform);
                        // The id is taken before the counter moves on, matching the object's GemN
                        // name.
                        go.AddComponent<GemsManager>().id = gem++;
                        break;
                    case '^':
                        go = Obj("Spikes", lt, x, y, tag: "Spikes");
                        // Two trigger boxes tagged Spikes: the main one covers the lower half of
                        // the cell, the child one the upper half.
                        Box(go, 1, 0.5f, true, 0, -0.25f);
                        SpikeParticleManager spikes = go.AddComponent<SpikeParticleManager>();
                        spikes.particle = Obj("Particles", go.transform).AddComponent<ParticleSystem>();
                        spikes.collider = Obj("SideCollider", go.transform);
                        Box(spikes.collider, 1, 0.5f, true, 0, 0.25f);
                        spikes.collider.tag = "Spikes";
                        break;
                    case 's':
                        go = Obj("Saw", lt, x, y);
                        SawManager saw = go.AddComponent<SawManager>();
                        // The saw's end point is three units right of where it starts; its blade
                        // child carries the Saw tag.
                        saw.endPoint = Obj("EndPoint", go.transform, 3, 0).transform;
                        GameObject blade = Obj("SawCollision", go.transform, 0, 0, tag: "Saw");
                        Box(blade, 0.8f, 0.8f, true);
                        Skeleton(blade.transform);
                        saw.sawCollision = blade.transform;
                        break;
                    case 'E':
                        go = Obj("Enemy", lt, x, y);
                        EnemyManager enemy = go.AddComponent<EnemyManager>();
                        // The patrol runs between local x 0 and 4; the enemy body is tagged Saw,
                        // like a saw blade.
                        enemy.points = new[] { Obj("Point0", go.transform).transform, Obj("Point1", go.transform, 4, 0).transform };
                        GameObject body = Obj("EnemyCollision", go.transform, 0, 0, tag: "Saw");
                        Box(body, 0.8f, 0.8f, true);
                        enemy.enemyCollision = body.transform;
                        enemy.enemyGraphics = Skeleton(body.transform).transform;
                        enemy.attackdistance = 2f;
                        Sfx(go.transform, 1);
                        break;
                    case 'P':
                        go = Obj("Power", lt, x, y, tag: "Powers");
                        Box(go, 0.8f, 0.8f, true);
                        Skeleton(go.transform);
                        PowersManager power = go.AddComponent<PowersManager>();
                        // Powers are numbered in scan order, and every pickup leads to spawn
                        // position 2.
                        power.id = pickup++;
                        power.positionIdInLevelToLoad = 2;
                        break;
                    case 'R':
                    case 'J':
                        go = Obj(c == 'R' ? "Battery" : "JumpingAllowed", lt, x, y, tag: c == 'R' ? "Battery" : "JumpingAllowed");
                        Box(go, 0.8f, 0.8f, true);
                        Obj("Sprite", go.transform).AddComponent<SpriteRenderer>();
                        RepairMaterialsManager repair = go.AddComponent<RepairMaterialsManager>();
                        // Repair material R gets id 0 and jump repair J gets id 3; both name
                        // "Level 1-0" as boss level and use spawn 2.
                        repair.id = c == 'R' ? 0 : 3;
                        repair.bossLevelName = "Level 1-0";
                        repair.positionIdInLevelToLoad = 2;
                        break;
                    case 'm':
                    case 'D':
                    case 'K':
                    case 'X':
                    case '@':
                        // The tag doubles as the object's name; only an X cell gets a component,
                        // ExitManager.
                        string tag = c == 'm' ? "MovingAllowed" : c == 'D' ? "Detector" : c == 'K' ? "Map" : c == 'X' ? "Exit" : "End";
                        go = Obj(tag, lt, x, y, tag: tag);
                        Box(go, 0.8f, 1f, true);
                        if (c == 'X') go.AddComponent<ExitManager>();
                        break;
                    case '!':
                        // Each ! takes the next message spec, so a map needs at least as many
                        // specs as ! cells or this indexing throws.
                        MessageSpec spec = messages[message++];
                        go = Obj("Message", lt, x, y);
                        MessageManager mm = go.AddComponent<MessageManager>();
                        mm.id = spec.id;
                        mm.messagesKeys = spec.keys;
                        mm.displayForPower = spec.power;
                        mm.pause = spec.pause;
                        Box(Obj("Trigger", go.transform, 0, 0, tag: "Message"), 0.8f, 2f, true, 0, 0.5f);
                        break;
                    default:
                        if (char.IsDigit(c))
                        {
                            // Every digit in the map needs an entry in loaders, or the dictionary
                            // lookup throws KeyNotFoundException.
                            Loader l = loaders[c];
                            go = Obj("LevelLoader" + c, lt, x, y);
                            LevelLoaderTriggerManager loader = go.AddComponent<LevelLoaderTriggerManager>();
                            loader.LevelToLoadName = l.level;
                            loader.positionIdInLevelToLoad = l.position;
                            // The start point sits startX units beside the trigger and half a unit
                            // up; Level 1-0's loader 0 places it two units right.
                            loader.startPoint = Obj("StartPoint", go.transform, l.startX, 0.5f);
                            Box(Obj("Trigger", go.transform, 0, 0, tag: "LevelLoader"), 0.8f, 2f, true, 0, 0.5f);
                            // If a digit appeared twice, the later loader would replace the
                            // earlier one here.
                            spawns[c] = loader;
                        }
                        break;
                }
            }
        }
        level.levelLoaderTrigger = new List<LevelLoaderTriggerManager>(spawns.Values).ToArray();
        for (int i = 0; i + 1 < teleports.Count; i += 2)
        {
            teleports[i].linkedTeleport = teleports[i + 1];
            teleports[i + 1].linkedTeleport = teleports[i];
        }

        GameObject hero = Hero(particles);

        GameObject camGO = Obj("Main Camera", null, 0, 0, tag: "MainCamera");
        // Pulled back to z = −10 so the camera sits in front of the level at z = 0.
        camGO.transform.localPosition = new Vector3(0, 0, -10);
        camGO.AddComponent<Camera>();
        DeadzoneCamera cam = camGO.AddComponent<DeadzoneCamera>();
        cam.target = hero;
        cam.deadzone = new Rect(-1, -1, 2, 2);
        // The limit box covers the whole map edge to edge: x from −20.5 over one unit per column
        // and y from −4.5 over one unit per row. For Level 1-2 that is 44 by 9.
        cam.limits = new[] { new Rect(x0 - 0.5f, top - map.Length + 0.5f, map[0].Length, map.Length) };
        // The zoom range is 3 to 7.
        cam.cameraZoom = new Vector2(3, 7);
        cam.lines = new LineRenderer[6];
        // Six line renderers on inactive children of the camera.
        for (int i = 0; i < 6; i++) cam.lines[i] = Obj("Line" + i, camGO.transform, 0, 0, false).AddComponent<LineRenderer>();
        cam.linesGapUpgrade = new Vector2(1, 1);
        cam.linesGapMap = new Vector2(0.5f, 0.5f);
        cam.linesGapPause = new Vector2(2, 2);
        cam.riskPrefab = Prefab("Risk");
        cam.riskPrefab.AddComponent<SpriteRenderer>();
        BlitTest blit = camGO.AddComponent<BlitTest>();
        // Two blit materials, named Normal and Repair.
        blit.mat = new[] { new Material { name = "Normal" }, new Material { name = "Repair" } };

        LevelUI();

        // Only Level 1-2 passes decor true.
        if (decor)
        {
            GameObject background = Obj("Background");
            background.AddComponent<ParallaxManager>().maxPos = new Vector2(4, 2);
            GameObject flicker = Obj("FlickeringLight", null, 2, 0);
            flicker.AddComponent<SpriteRenderer>();
            flicker.transform.localScale = new Vector3(10, 10, 1);
            flicker.AddComponent<LightFlickeringManager>();
            GameObject lamp = Obj("MusicLight", null, -2, 0);
            lamp.AddComponent<Light>().intensity = 1f;
            lamp.AddComponent<LightChangesFromAudio>();
        }
    }

    static GameObject Hero(GameObject[] particles)
    {
        GameObject hero = Obj("Hero", tag: "Player");
        Rigidbody2D rb = hero.AddComponent<Rigidbody2D>();
        // Gravity is tripled and rotation frozen, so the body falls faster and never tips over.
        rb.gravityScale = 3f;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        Box(hero, 0.6f, 1.2f, false);

        PlayerController player = hero.AddComponent<PlayerController>();
        playerCollision collision = hero.AddComponent<playerCollision>();
        Skeleton(hero.transform).transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        Sfx(hero.transform, 10);

        // The four sensor boxes are triggers on child objects; the solid box is the one on the
        // hero itself.
        collision.minimizerCollider = Box(Obj("Minimizer", hero.transform, tag: "PlayerMinimizer"), 0.4f, 0.4f, true);
        collision.groundCollider = Box(Obj("GroundCollider", hero.transform), 0.5f, 0.3f, true, 0, -0.6f);
        collision.preCollider = Box(Obj("PreCollider", hero.transform), 1.2f, 2f, true);
        collision.bodyCollider = Box(Obj("BodyCollider", hero.transform), 0.7f, 1.2f, true, 0, 0.05f);

        player.animationsToPlay = new List<string>();
        // Each public string field whose name starts with "animation" gets the rest of its name,
        // since Substring(9) drops those nine letters: a field animationX gets "X".
        foreach (var f in typeof(PlayerController).GetFields())
            if (f.Name.StartsWith("animation") && f.FieldType == typeof(string)) f.SetValue(player, f.Name.Substring(9));
        player.Lights = new[] { Obj("Light0", hero.transform), Obj("Light1", hero.transform) };
        player.parachute = Obj("Parachute", hero.transform, 0, 1, false);
        // The up collider is the same box as the pre-collider, not a separate one.
        player.upCollider = collision.preCollider;
        player.speed = 5f;
        player.maxVelocityY = new Vector2(-15f, 15f);
        player.ladderSpeed = 300f;
        player.jumpForce = 12f;
        player.dashSpeed = 15f;
        player.dashTime = 0.2f;
        player.dashCoolDownTime = 0.5f;
        // Ground checks use only the Ground layer, value 256.
        player.playerMask = 1 << Ground;
        // The ground point is 0.6 below centre, the same offset as the ground collider.
        player.playerGround = Obj("PlayerGround", hero.transform, 0, -0.6f).transform;
        player.particles = particles;
        return hero;
    }

    static void LevelUI()
    {
        GameObject canvas = Panel("UI", null);
        UIGameManager ui = canvas.AddComponent<UIGameManager>();
        // Two area-name labels are held together in areaNameText.
        ui.areaNameText = new[] { Label("AreaName", canvas.transform), Label("AreaNameFade", canvas.transform) };

        ui.gemsPicsHeader = Panel("GemsPics", canvas.transform, false);
        // Five gem pictures under a header that starts hidden.
        for (int i = 0; i < 5; i++) Picture("Gem" + i, ui.gemsPicsHeader.transform);

        ui.messagePanel = Panel("Message", canvas.transform);
        ui.messageText = Label("MessageText", ui.messagePanel.transform);

        ui.choicePanel = Panel("Choice", canvas.transform);
        Label("ChoiceTitle", ui.choicePanel.transform, "Choose");
        ui.choiceImages = new[] { Picture("Choice0", ui.choicePanel.transform), Picture("Choice1", ui.choicePanel.transform) };
        ui.choiceSelections = new[] { Picture("Selected0", ui.choicePanel.transform).gameObject, Picture("Selected1", ui.choicePanel.transform).gameObject };
        ui.powersSprites = Sprites("power", 6);

        ui.mapPanel = Panel("Map", canvas.transform);
        Label("MapTitle", ui.mapPanel.transform, "Map");
        GemsMapDisplay gems = Panel("MapGems", ui.mapPanel.transform).AddComponent<GemsMapDisplay>();
        // The map display starts at gem id 0 and has five hidden pictures, one per gem across both
        // levels.
        gems.firstGemId = 0;
        gems.gemsPics = new GameObject[5];
        for (int i = 0; i < 5; i++) gems.gemsPics[i] = Picture("MapGem" + i, gems.transform, false).gameObject;

        ui.pausePanel = Panel("Pause", canvas.transform);
        Label("PauseTitle", ui.pausePanel.transform, "Pause");
        ui.endPanel = Panel("EndPanel", canvas.transform);
        Label("EndQuestion", ui.endPanel.transform, "EndQuestion");

        // The trophy popup's picture, name and description are held separately so each can be
        // filled in on its own.
        ui.trophyPanel = Panel("TrophyPopup", canvas.transform);
        ui.trophyImage = Picture("TrophyImage", ui.trophyPanel.transform);
        ui.trophyNameText = Label("TrophyName", ui.trophyPanel.transform);
        ui.trophyDescriptionText = Label("TrophyDescription", ui.trophyPanel.transform);
    }
}
