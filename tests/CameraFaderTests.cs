using System.Reflection;
using UnityEngine;
using Xunit;

public class CameraFaderTests : GameTest
{
    static float Value(CameraFader fader, string field) =>
        (float)typeof(CameraFader).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fader);

    [Fact]
    public void FadeAnimatesForItsDurationThenCallsOnDoneOnce()
    {
        var fader = CameraFader.Instance;
        int done = 0;
        fader.CloseEyes(0.5f, () => done++);

        EngineHost.RunSeconds(0.4f);
        Assert.True(fader.IsAnimating);
        Assert.InRange(Value(fader, "closedEyesValue"), 0.5f, 0.95f);
        Assert.Equal(0, done);

        EngineHost.RunSeconds(0.2f);
        Assert.False(fader.IsAnimating);
        Assert.Equal(1f, Value(fader, "closedEyesValue"));
        Assert.True(fader.AreEyesBlack);
        EngineHost.RunFrames(5);
        Assert.Equal(1, done);
    }

    [Fact]
    public void AtOnceFormSetsTheValueInTheSameFrame()
    {
        var fader = CameraFader.Instance;
        fader.SetBlack(true, true);

        Assert.False(fader.IsAnimating);
        Assert.Equal(1f, Value(fader, "blackValue"));
    }

    [Fact]
    public void OpeningEyesTakeOverTheBlack()
    {
        var fader = CameraFader.Instance;
        fader.SetBlack(true, true);
        fader.OpenEyes(0.5f);
        Assert.Equal(0f, Value(fader, "blackValue"));
        Assert.Equal(1f, Value(fader, "closedEyesValue"));

        EngineHost.RunSeconds(0.6f);
        Assert.Equal(0f, Value(fader, "blackValue"));
        Assert.Equal(0f, Value(fader, "closedEyesValue"));
    }

    [Fact]
    public void ClearingTheBlackReopensAClosedCircle()
    {
        var fader = CameraFader.Instance;
        fader.CloseCircle(Vector3.zero, Vector3.zero, 0.2f);
        EngineHost.RunSeconds(0.3f);
        Assert.Equal(1f, Value(fader, "circleValue"));

        fader.SetBlack(false, true);
        Assert.Equal(0f, Value(fader, "circleValue"));
    }

    [Fact]
    public void BlinkOpensTheEyesThenEndsWithThemShut()
    {
        var fader = CameraFader.Instance;
        fader.BlinkEyes(0.6f);
        EngineHost.RunSeconds(0.36f);
        Assert.InRange(Value(fader, "closedEyesValue"), 0f, 0.5f);

        EngineHost.RunSeconds(0.3f);
        Assert.Equal(1f, Value(fader, "closedEyesValue"));
        Assert.True(fader.AreEyesBlack);
    }
}
