using System.Collections.Generic;
using System.Linq;
using KeyboardSports;
using UnityEngine;
using Xunit;

public class KeyboardTests : GameTest
{
    /// <summary>The keyboard as Loader joins it: the default input, started, and the windows_default layout.</summary>
    static Keyboard Listening()
    {
        var input = new DefaultKeyboardInput();
        var keyboard = new Keyboard(input);
        keyboard.Load(Layout("windows_default"));
        keyboard.SetListening(true);
        input.Start();
        return keyboard;
    }

    [Fact]
    public void TypedKeyReachesOnKeyDownAsTheLayoutsKey()
    {
        var keyboard = Listening();
        var down = new List<string>();
        var up = new List<string>();
        keyboard.OnKeyDown += k => down.Add(k.humanName);
        keyboard.OnKeyUp += k => up.Add(k.humanName);

        EngineHost.PressKey(KeyCode.T, 't');
        EngineHost.Frame();
        EngineHost.ReleaseKey(KeyCode.T);
        EngineHost.Frame();

        Assert.Equal(new[] { "T" }, down);
        Assert.Equal(new[] { "T" }, up);
    }

    [Fact]
    public void ShiftWithoutKeyEventsIsReportedThroughTheModifier()
    {
        var keyboard = Listening();
        var events = new List<string>();
        keyboard.OnKeyDown += k => events.Add("down " + k.humanName);
        keyboard.OnKeyUp += k => events.Add("up " + k.humanName);

        EngineHost.PressKey(KeyCode.LeftShift);
        EngineHost.RunFrames(3);
        EngineHost.ReleaseKey(KeyCode.LeftShift);
        EngineHost.RunFrames(2);

        Assert.Equal(new[] { "down LeftShift", "up LeftShift" }, events);
    }

    [Fact]
    public void EscapeIsFirstDownOnlyOnTheFrameOfItsPress()
    {
        var keyboard = Listening();

        keyboard.OnKeyEvent(new KeyboardInput.KeyboardEvent { type = KeyboardInput.KeyboardEvent.EventType.scancode, scancode = Keyboard.escapeScancode, state = true });
        Assert.True(keyboard.IsEscapeFirstDownFrame);
        EngineHost.Frame();

        Assert.True(keyboard.IsEscapeDown);
        Assert.False(keyboard.IsEscapeFirstDownFrame);
    }

    const string TwoRows =
        "<keyboard><row>" +
        "<key value=\"1C\" flag=\"1\" humanName=\"Enter\" unityValue=\"13\" width=\"1\" height=\"1\" />" +
        "<key value=\"1D\" humanName=\"Twin\" unityValue=\"13\" width=\"1\" height=\"1\" />" +
        "</row><row>" +
        "<key value=\"39\" humanName=\"Space\" unityValue=\"32\" width=\"auto\" height=\"1\" />" +
        "</row></keyboard>";

    [Fact]
    public void LoadOffsetsFlaggedScancodesAndSkipsDuplicateUnityValues()
    {
        var keyboard = new Keyboard(new DefaultKeyboardInput());
        keyboard.Load(TwoRows);
        var down = new List<string>();
        keyboard.OnKeyDown += k => down.Add(k.humanName);

        keyboard.OnKeyEvent(new KeyboardInput.KeyboardEvent { type = KeyboardInput.KeyboardEvent.EventType.scancode, scancode = 0x1C + 256, state = true });
        keyboard.OnKeyEvent(new KeyboardInput.KeyboardEvent { type = KeyboardInput.KeyboardEvent.EventType.scancode, scancode = 0x1C, state = true });
        keyboard.OnKeyEvent(new KeyboardInput.KeyboardEvent { type = KeyboardInput.KeyboardEvent.EventType.unitycode, unitycode = KeyboardInput.UnitycodeToFalseScancode(KeyCode.Return), state = true });

        Assert.Equal(new[] { "Enter", "Enter" }, down);
        Assert.Contains("Duplicate in keyboard layout: " + KeyboardInput.UnitycodeToFalseScancode(KeyCode.Return), Log);
        var space = keyboard.keyRows[1].keys.Single();
        Assert.True(space.autoWidth);
        Assert.False(keyboard.keyRows[0].keys[0].autoWidth);
        Assert.Equal(1f, keyboard.keyRows[0].keys[0].widthValue);
    }
}
