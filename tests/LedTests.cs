using System.Reflection;
using System.Threading;
using KeyboardSports;
using UnityEngine;
using Xunit;

public class LedTests : GameTest
{
    class SomeLevel : Level
    {
    }

    public override void Dispose()
    {
        Settings.Instance.enableLeds = false;
        base.Dispose();
    }

    static T Field<T>(KeyboardLed led, string name) =>
        (T)typeof(KeyboardLed).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(led);

    [Fact]
    public void LoaderStartsTheLedsAPressedKeyLightsAndFadesAndDisablingStopsThem()
    {
        Settings.Instance.enableLeds = true;
        var led = new GameObject("Leds").AddComponent<KeyboardLed>();
        new GameObject("Level").AddComponent<SomeLevel>();
        new GameObject("Loader").AddComponent<Loader>();
        var thread = Field<Thread>(led, "thread"); // hands the grid to the native library
        var colors = Field<Color32[]>(led, "ledColors");
        Assert.NotEqual(ThreadState.Unstarted, thread.ThreadState);
        const int t = 2 * KeyboardLed.MAX_LED_COLUMN + 5; // T: lightRow 2, lightCol 5

        EngineHost.PressKey(KeyCode.T, 't');
        EngineHost.Frame();
        Assert.Equal((248, 162, 43, 255), (colors[t].r, colors[t].g, colors[t].b, colors[t].a));
        EngineHost.ReleaseKey(KeyCode.T);
        EngineHost.RunSeconds(0.25f);
        Assert.InRange(colors[t].r, 1, 247);
        EngineHost.RunSeconds(0.3f);
        Assert.Equal((0, 0, 0, 255), (colors[t].r, colors[t].g, colors[t].b, colors[t].a));

        led.enabled = false;
        Assert.True(thread.Join(5000));
        Assert.DoesNotContain(Log, l => l.Contains("Exception"));
    }
}
