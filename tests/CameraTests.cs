/*
 * Checks what the camera and level visuals do in Level 1-2. Each test loads the level from a
 * walking save, moves the hero with Place and lets time run. It then reads the main camera's
 * position and orthographic size against DeadzoneCamera's first limit rectangle, the zoom inputs,
 * the saw warnings and the parallax background. Tile sprites and colliders are looked up by exact
 * world position.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    static Camera Cam => Camera.main;

    /// <summary>
    /// Returns the first platform renderer whose position equals x and y exactly, and null if none
    /// does. Callers use the result without a null check, so a wrong coordinate fails with a
    /// NullReferenceException rather than an assertion.
    /// </summary>
    static SpriteRenderer Tile(float x, float y)
    {
        foreach (SpriteRenderer r in LevelManager.instance.platformsHeader.GetComponentsInChildren<SpriteRenderer>())
            if (r.transform.position.x == x && r.transform.position.y == y) return r;
        return null;
    }

    [Fact]
    public void J15_EachTileTakesTheSpriteOfItsOpenSides()
    {
        Level("Level 1-2", Walking);
        Assert.StartsWith("noRight", Tile(-6, 1).sprite.name);
        Assert.StartsWith("noLeft", Tile(-1, 1).sprite.name);
        Assert.StartsWith("upDown", Tile(-3, 1).sprite.name);
        Assert.StartsWith("downLeft", Tile(-20, -4).sprite.name);
        Assert.StartsWith("leftRight", Tile(-20, 0).sprite.name);
        // A tile open on one side has three box colliders, and only the first stays enabled.
        BoxCollider2D[] boxes = Tile(-6, 1).GetComponents<BoxCollider2D>();
        Assert.True(boxes[0].enabled);
        Assert.False(boxes[1].enabled || boxes[2].enabled);

        // A LevelManager on an object with no platforms must set itself up without a script error,
        // since Dispose fails the test on any logged error.
        new GameObject("No platforms").AddComponent<LevelManager>();
    }

    [Fact]
    public void J16_TheCameraFollowsThroughItsDeadZoneWithinItsLimits()
    {
        Level("Level 1-2", Walking);
        Seconds(2f);
        Place(-12f);
        Seconds(2f);
        float x = Cam.transform.position.x;
        // Once the camera has caught up, the hero stays within the dead zone of about one unit
        // from the camera's centre.
        Assert.InRange(-12f - x, -1.01f, 1.01f);
        Place(-11.5f);
        Seconds(1f);
        // A half-unit move inside the dead zone leaves the camera where it was, to two decimals.
        Assert.Equal(x, Cam.transform.position.x, 2);
        Place(-8f);
        Seconds(8f);
        // Example: the hero at -8 gives -8 - camX in [0.9, 1.05], so the camera settles between
        // -9.05 and -8.9, trailing at the zone's edge.
        Assert.InRange(-8f - Cam.transform.position.x, 0.9f, 1.05f);

        Place(-19f);
        Seconds(3f);
        Rect limit = DeadzoneCamera.instance.limits[0];
        // Near the left end the camera is clamped, so its centre sits half a view width inside
        // xMin; half the width is aspect times orthographicSize, about 8.89 for a 16:9 view of
        // size 5.
        Assert.Equal(limit.xMin + Cam.aspect * Cam.orthographicSize, Cam.transform.position.x, 1);
        // Vertically the top edge of the view meets yMax, so the centre is orthographicSize below
        // it.
        Assert.Equal(limit.yMax - Cam.orthographicSize, Cam.transform.position.y, 1);
    }

    [Fact]
    public void ZoomInOutLookDownAirAndForcedZoomAimAtTheirTargets()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        Place(-12f);
        Seconds(1f);
        // The resting size is 5; holding ZoomIn for a second narrows it to 3, and the pad's R1
        // widens it to 7.
        Assert.Equal(5f, Cam.orthographicSize, 1);
        Host.SetButton("ZoomIn", true);
        Seconds(1f);
        Host.SetButton("ZoomIn", false);
        Assert.Equal(3f, Cam.orthographicSize, 1);
        pad.SetButton("R1", true);
        Seconds(1f);
        pad.SetButton("R1", false);
        Assert.Equal(7f, Cam.orthographicSize, 1);
        // Released zoom buttons let the size return to 5 within a second.
        Seconds(1f);
        Assert.Equal(5f, Cam.orthographicSize, 1);

        // Holding down to look below widens the view to 6.
        Host.SetAxis("Vertical", -1);
        Seconds(1.5f);
        Host.SetAxis("Vertical", 0);
        Assert.Equal(6f, Cam.orthographicSize, 1);
        Seconds(1f);

        Host.SetButton("Jump", true);
        Seconds(0.4f);
        Host.SetButton("Jump", false);
        // While the hero is in the air after a jump, the view widens past the resting 5.
        Assert.True(Cam.orthographicSize > 5.05f);
        Seconds(1f);

        // The forced zoom flag gives size 4, and the text game state gives 3 once the flag is off.
        DeadzoneCamera.instance.mandatoryZoom = true;
        Seconds(2f);
        Assert.Equal(4f, Cam.orthographicSize, 1);
        DeadzoneCamera.instance.mandatoryZoom = false;
        GameManager.instance.gameState = GameManager.GameState.text;
        Seconds(2f);
        Assert.Equal(3f, Cam.orthographicSize, 1);
    }

    [Fact]
    public void ASawAboutToEnterTheViewGetsAWarningOnTheEdge()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        Place(1.5f);
        GameObject risk = null;
        // Polls one frame at a time for up to 600 frames for the warning clone that the game
        // instantiates.
        for (int i = 0; i < 600 && risk == null; i++)
        {
            Frames(1);
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>()) if (go.name == "Risk(Clone)") risk = go;
        }
        Assert.NotNull(risk);
        float right = Cam.transform.position.x + Cam.aspect * Cam.orthographicSize;
        // The warning's x matches the view's right edge, compared at zero decimals.
        Assert.Equal(right, risk.transform.position.x, 0);
        Place(-12f);
        Seconds(4f);
        // Unity's bool conversion makes a destroyed object false, so the warning is gone once the
        // hero is far away.
        Assert.False(risk);
    }

    [Fact]
    public void TheParallaxFollowsTheCameraWithinTheLimits()
    {
        Level("Level 1-2", Walking);
        Seconds(1f);
        Place(-19f);
        Seconds(3f);
        Transform background = Find<ParallaxManager>().transform;
        Rect limit = DeadzoneCamera.instance.limits[0];
        // The background x is 4 times the camera's fraction across the limit width; a camera
        // halfway across gives 2.
        float expected = 4f * (Cam.transform.position.x - limit.x) / limit.width;
        Assert.Equal(expected, background.position.x, 2);
        Place(20f);
        Seconds(3f);
        // Further right the background has moved more than a unit past the clamped-left value.
        Assert.True(background.position.x > expected + 1f);
    }
}
