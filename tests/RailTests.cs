using UnityEngine;
using Xunit;

public class RailTests
{
    static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1 / 60f) Player.Step(1 / 60f);
    }

    [Fact]
    public void CameraWaitsThenWalksToTheNextPointAndTurnsToItsHeading()
    {
        Fresh.State();
        RailPoint[] points = new RailPoint[2];
        for (int i = 0; i < 2; i++)
        {
            points[i] = new GameObject("point " + i).AddComponent<RailPoint>();
            points[i].transform.position = new Vector3(0, 2, 10 * i);
        }
        points[1].transform.eulerAngles = new Vector3(0, 90, 0);
        GameObject fader = new GameObject("fader");
        fader.AddComponent<Renderer>();
        GameObject cameraObject = new GameObject("camera");
        cameraObject.AddComponent<Camera>();
        CameraRail rail = cameraObject.AddComponent<CameraRail>();
        rail.points = points;
        rail.fader = fader;

        Run(0.9f);
        Assert.Equal(new Vector3(0, 2, 0), cameraObject.transform.position);
        Run(6f);
        Assert.True((cameraObject.transform.position - points[1].transform.position).magnitude < 0.3f);
        Assert.InRange(cameraObject.transform.eulerAngles.y, 85f, 95f);
    }
}
