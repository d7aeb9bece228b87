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
}
