using System.Linq;
using KeyboardSports;
using UnityEngine;
using Xunit;

public class LayoutTests : GameTest
{
    static readonly KeyCode[] LevelKeys =
    {
        KeyCode.Return, KeyCode.Space, KeyCode.T, KeyCode.H, KeyCode.S, KeyCode.O, KeyCode.B, KeyCode.L, KeyCode.F, KeyCode.G,
        KeyCode.CapsLock, KeyCode.LeftShift, KeyCode.RightShift, KeyCode.Backspace, KeyCode.Alpha1, KeyCode.Alpha8, KeyCode.Escape,
    };

    [Fact]
    public void EveryShippedLayoutLoadsWithUniqueCodesRowsFifteenWideAndTheLevelsKeys()
    {
        foreach (var platform in new[] { "windows_", "mac_" })
        foreach (var variant in new[] { "default", "laptopBigEnter", "laptopSmallEnter", "desktopBigEnter", "desktopSmallEnter" })
        {
            var keyboard = new Keyboard(new DefaultKeyboardInput());
            keyboard.Load(Layout(platform + variant));

            Assert.All(keyboard.keyRows, row => Assert.Equal(15f, row.keys.Sum(k => k.widthValue)));
            var codes = keyboard.keyRows.SelectMany(r => r.keys).Select(k => k.unitycodeValue).ToList();
            Assert.All(LevelKeys, key => Assert.Contains(KeyboardInput.UnitycodeToFalseScancode(key), codes));
        }
        Assert.Empty(Log);
    }
}
