using System;
using System.IO;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine, clean statics and no save file, with the example host's
/// scenes registered and a joystick plugged in.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly Joystick pad;

    protected GameTest()
    {
        Debug.printLogs = false;
        Host.Reset();
        ReInput.Reset();
        Steamworks.SteamManager.Completed.Clear();
        foreach (Type t in typeof(SaveManager).Assembly.GetTypes())
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.Name == "instance" || f.Name == "Instance") f.SetValue(null, null);
            PropertyInfo p = t.GetProperty("instance", BindingFlags.Static | BindingFlags.Public);
            if (p != null && p.CanWrite) p.SetValue(null, null);
        }
        ForgetLoadedSave();
        CheatManager.IsGodMode = false;
        CheatManager.FPSMode = false;
        Gamepad.Reset();
        Gamepad.LeftStick = Gamepad.LeftStickPrev = Vector2.zero;
        if (Directory.Exists("save")) Directory.Delete("save", true);
        Scenes.Register();
        pad = ReInput.PlugJoystick();
    }

    /// <summary>MyPlayerPrefs as a new program finds it: nothing mounted or loaded.</summary>
    protected static void ForgetLoadedSave()
    {
        foreach (string name in new[] { "_mounted", "_loaded", "_currentData" })
        {
            FieldInfo f = typeof(MyPlayerPrefs).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
            f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
        }
    }

    /// <summary>A script that threw during the test fails it, though the engine goes on.</summary>
    public void Dispose() => Assert.Empty(Host.Errors);

    protected static SaveState State => SaveManager.instance.saveState;
    protected static Slot Slot => State.slot[State.currentSlot];
    protected static PlayerController Hero => PlayerController.instance;
    protected static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Loads a scene the way the engine does and runs its first frames.</summary>
    protected static void Load(string scene, int frames = 2)
    {
        SceneManager.Load(scene);
        Host.RunFrames(frames);
    }

    /// <summary>Starts a level from a save whose current slot the setup prepares, as a loaded game would.</summary>
    protected static void Level(string scene, System.Action<Slot> setup = null, int frames = 2)
    {
        var state = new SaveState();
        setup?.Invoke(state.slot[0]);
        MyPlayerPrefs.SetData(Serialize.serialize(state), "save_2PFE");
        Load(scene, frames);
    }

    /// <summary>A slot that has left the parachute and can jump.</summary>
    protected static void Walking(Slot s)
    {
        s.movingAllowed = true;
        s.jumpingAllowed = true;
    }

    protected static void Frames(int n) => Host.RunFrames(n);
    protected static void Seconds(float s) => Host.RunSeconds(s);

    protected static void Press(string button)
    {
        Host.SetButton(button, true);
        Host.RunFrames(1);
        Host.SetButton(button, false);
        Host.RunFrames(1);
    }

    protected void Pad(string button)
    {
        pad.SetButton(button, true);
        Host.RunFrames(1);
        pad.SetButton(button, false);
        Host.RunFrames(1);
    }

    /// <summary>Puts the hero on the floor of the level at x (the floor's top is at y -3.5 in Level 1-2).</summary>
    protected static void Place(float x, float y = -2.9f)
    {
        Hero.transform.position = new Vector3(x, y, 0);
        Hero.rb.velocity = Vector2.zero;
        Host.RunFrames(2);
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
