/*
 * Plays the level frame by frame and checks the camera's rail: its positions and headings at the
 * points, the waits for a breakable and for zombies, the fade to the end screen, and that Escape
 * ends the player.
 */
using UnityEngine;
using Xunit;

public class RailTests
{
    /// <summary>
    /// Passes when the camera is within 0.3 units of the numbered point; a negative heading skips
    /// the yaw check, which otherwise allows one degree either way.
    /// </summary>
    static void AssertAt(Level level, int point, float heading)
    {
        Transform camera = level.cameraObject.transform;
        Assert.InRange((camera.position - level.points[point].transform.position).magnitude, 0, 0.3f);
        if (heading >= 0) Assert.InRange(camera.eulerAngles.y, heading - 1, heading + 1);
    }

    [Fact]
    public void CameraWaitsWalksTurnsAndFadesToTheEnd()
    {
        Level level = Fresh.Level();
        Fresh.Run(0.8f);
        AssertAt(level, 0, 0);

        // The second point waits for the crate and holds FRED until it breaks.
        Fresh.Run(8);
        AssertAt(level, 1, -1);
        Assert.True(CameraRail.waitingForBreakable);
        Assert.False(level.fred.gameObject.active);
        level.crate.Cut(level.crate.transform.position);
        Assert.True(level.fred.gameObject.active);

        // The camera moves on only when no zombie is left.
        Fresh.Run(4);
        AssertAt(level, 1, 30);
        level.fred.Death();
        Fresh.Run(2);
        Assert.InRange(level.cameraObject.transform.eulerAngles.y, 25, 35);
        Fresh.Run(6);
        AssertAt(level, 2, 60);
        Assert.True(level.cupboard.broken);
        Assert.True(level.bob.gameObject.active);

        level.bob.Death();
        Material fade = level.fader.renderer.material;
        Fresh.Run(4);
        Assert.Null(fade.mainTexture);
        Fresh.Run(2);
        Assert.True(level.fader.active);
        Assert.Equal("end screen", fade.mainTexture.name);
    }

    [Fact]
    public void EscapeQuits()
    {
        Fresh.Level();
        // Key presses clear after each Step, so the press is set just before the frame that reads
        // it.
        Input.keysDown.Add(KeyCode.Escape);
        Player.Step(Fresh.Frame);
        Assert.True(Player.quit);
    }
}
