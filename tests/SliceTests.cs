/*
 * Drives the slicer with mouse and touch input and records the messages it sends to the crate. A
 * fast swipe cuts and shows the trail, particles and swipe sound, a slow drag only sends finger
 * messages, and a release or touch end away from the crate cancels the finger.
 */
using UnityEngine;
using Xunit;

public class SliceTests
{
    [Fact]
    public void MouseSwipeCutsFastDragsAndSendsFingerMessages()
    {
        Level level = Fresh.Level();
        Recorder crate = level.crate.gameObject.AddComponent<Recorder>();
        Vector3 c = Camera.main.WorldToScreenPoint(level.crate.transform.position);
        // Mouse positions have z set to zero, so the crate's screen point drops its depth.
        c.z = 0;

        // A fast drag from the right of the crate to its left, once the first sound cooldown is over.
        Fresh.Run(0.2f);
        Input.fire1Down = true;
        // fire1Down clears after the first Step, so only the first of these six frames is the
        // press; the mouse moves from 100 px right of the crate to 100 px left in steps of 40 px.
        for (int i = 0; i <= 5; i++) Fresh.Mouse(c + new Vector3(100 - 40 * i, 0, 0));
        Input.fire1Up = true;
        Fresh.Mouse(c - new Vector3(100, 0, 0));
        Assert.Contains("Cut", crate.calls);
        Vector3 local = level.crate.transform.InverseTransformPoint(crate.cutPoint);
        Assert.True(Mathf.Abs(local.x) < 0.51f && Mathf.Abs(local.y) < 0.51f && Mathf.Abs(local.z) < 0.51f);
        Assert.NotEmpty(level.slicer.sliceTrail.positions);
        Assert.All(level.slicer.sliceTrail.positions, point => Assert.Equal(0.5f, point.z, 3));
        Assert.True(level.slicer.sliceTrail.enabled);
        Assert.True(level.slicer.particles.emitted > 0);
        Assert.Equal(1, Fresh.Count(level, "effectSwipe"));

        // A slow drag from the crate and back cuts nothing; the release over it ends the finger.
        crate.calls.Clear();
        Input.fire1Down = true;
        // The offsets go 0, 5, up to 60 and back to 0 px left of the crate, moving 5 px a frame
        // over 25 frames.
        for (int i = -12; i <= 12; i++) Fresh.Mouse(c - new Vector3(60 - 5 * System.Math.Abs(i), 0, 0));
        Input.fire1Up = true;
        Fresh.Mouse(c);
        Assert.DoesNotContain("Cut", crate.calls);
        Assert.Equal("FingerBegin", crate.calls[0]);
        Assert.Contains("FingerMove", crate.calls);
        Assert.Equal("FingerEnd", crate.calls[crate.calls.Count - 1]);

        // Released away from the crate, the finger is cancelled.
        Input.fire1Down = true;
        Fresh.Mouse(c);
        Input.fire1Up = true;
        Fresh.Mouse(c + new Vector3(100, 0, 0));
        Assert.Equal("FingerCancel", crate.calls[crate.calls.Count - 1]);
        // Only the last message is a cancel; the earlier release over the crate ended its finger
        // without one.
        Assert.DoesNotContain("FingerCancel", crate.calls.GetRange(0, crate.calls.Count - 1));
    }

    /// <summary>
    /// Sets a single touch and steps one frame; touches clear after the Step, so each call is one
    /// event.
    /// </summary>
    static void Touch(int finger, TouchPhase phase, Vector3 screen)
    {
        Input.touches = new Touch[] { new Touch { fingerId = finger, phase = phase, position = screen } };
        Player.Step(Fresh.Frame);
    }

    [Fact]
    public void TouchesSendFingerMessagesToWhatTheyTouched()
    {
        Level level = Fresh.Level();
        Recorder crate = level.crate.gameObject.AddComponent<Recorder>();
        Vector3 c = Camera.main.WorldToScreenPoint(level.crate.transform.position);

        Touch(1, TouchPhase.Began, c);
        Touch(1, TouchPhase.Moved, c + new Vector3(5, 0, 0));
        Touch(1, TouchPhase.Ended, c);
        Touch(2, TouchPhase.Began, c);
        Touch(2, TouchPhase.Ended, c + new Vector3(100, 0, 0));
        Assert.Equal(new[] { "FingerBegin", "FingerMove", "FingerEnd", "FingerBegin", "FingerCancel" }, crate.calls);
    }
}
