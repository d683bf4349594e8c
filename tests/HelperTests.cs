/*
 * Checks small helpers. One is grid snapping, which rounds each axis to the nearest multiple of
 * the side length and leaves values unchanged at length zero. Objects registered with
 * DontDestroyOnLoadManager outlive a Menu reload but not a Splash load. Button selection goes
 * through the event system, and the demo objects respond to SaveManager's demo flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HelperTests : GameTest
{
    [Fact]
    public void J22_SnapKeptObjectsButtonSelectionAndDemoAndPlatformSwitches()
    {
        var snap = new GameObject("Snap").AddComponent<ZST_SnapToGrid>();
        snap.gridSideLength = 0.5f;
        snap.transform.localPosition = new Vector3(1.3f, -0.2f, 0.74f);
        // 1.3, -0.2 and 0.74 round to the nearest halves 1.5, 0 and 0.5.
        Assert.Equal(new Vector3(1.5f, 0f, 0.5f), snap.GetGridPosition());
        snap.gridSideLength = 0f;
        // A zero side length returns the position unchanged instead of dividing by zero.
        Assert.Equal(new Vector3(1.3f, 0f, 0f), snap.GetSnappedPosition(new Vector3(1.3f, 0f, 0f)));

        Load("Menu", 3);
        GameObject kept = new GameObject("Kept");
        DontDestroyOnLoadManager.Add(kept);
        Load("Menu", 1);
        Assert.True(kept);
        Load("Splash", 1);
        Assert.False(kept);

        Load("Menu", 3);
        Button exit = GameObject.Find("Exit").GetComponent<Button>();
        TurnOffTouch.SelectButton(exit);
        Assert.Same(exit.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.False(GameObject.Find("ConsoleProfile"));
        Assert.False(GameObject.Find("EditorNote"));
        Assert.False(GameObject.Find("Demo"));

        // The demo flag alone still leaves no Demo object in the menu.
        SaveManager.instance.demo = true;
        Load("Menu", 3);
        Assert.False(GameObject.Find("Demo"));
        GameObject banner = GameObject.Find("DemoBanner");
        SaveManager.instance.demo = true;
        // The component is added after setting the flag so that its first frame sees demo on and
        // shows the banner's first child.
        banner.AddComponent<DemoActivation>();
        Frames(1);
        Assert.True(banner.transform.GetChild(0).gameObject.activeSelf);
    }
}
