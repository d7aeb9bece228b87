using System.Collections.Generic;
using KeyboardSports;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneFlowTests : GameTest
{
    public override void Dispose()
    {
        Settings.Instance.inactiveRestart = false;
        base.Dispose();
    }

    static string Active => SceneManager.GetActiveScene().name;

    static void Tap(KeyCode key)
    {
        EngineHost.PressKey(key);
        EngineHost.Frame();
        EngineHost.ReleaseKey(key);
        EngineHost.Frame();
    }

    /// <summary>A chapter screen with one box, whose fill it returns.</summary>
    static GameObject ChapterScreen(string setting, object value)
    {
        StartLoader();
        var screen = new GameObject("Chapter").AddComponent<PressKeyToContinue>();
        var box = new GameObject("Box").AddComponent<Image>();
        var fill = new GameObject("Fill");
        fill.transform.parent = box.transform;
        fill.SetActive(false);
        Set(screen, "boxes", new List<Image> { box });
        foreach (var text in new[] { "chapter", "title", "hint" }) Set(screen, text, new GameObject(text).AddComponent<Text>());
        Set(screen, "holdTime", 2f);
        Set(screen, setting, value);
        return fill;
    }

    [Fact]
    public void ChapterScreenLoadsTheNextSceneOnItsKey()
    {
        var fill = ChapterScreen("keycode", KeyCode.Space);
        EngineHost.RunSeconds(2);
        Tap(KeyCode.T);
        EngineHost.RunSeconds(2);
        Assert.False(fill.activeSelf);

        Tap(KeyCode.Space);
        Assert.True(fill.activeSelf);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal("3 fake sport", Active);
    }

    [Fact]
    public void FallingLevelWaitsForTheSKeyBeforeTheNextScene()
    {
        var level = TitleScene.Inactive("FallingLevel").AddComponent<FallingLevel>();
        Set(level, "player", TitleScene.Player());
        Set(level, "keyboardVisualizer", TitleScene.KeyboardVisualizer());
        level.gameObject.SetActive(true);
        StartLoader();
        var scene = Active;

        EngineHost.RunSeconds(6);
        Assert.Equal(scene, Active);

        Tap(KeyCode.S);
        EngineHost.RunSeconds(1);
        Assert.NotEqual(scene, Active);
    }

    [Fact]
    public void HoldAnyTwoNeedsTwoKeysHeldForHoldTime()
    {
        ChapterScreen("holdAnyTwo", true);
        EngineHost.PressKey(KeyCode.S);
        EngineHost.RunSeconds(5);
        EngineHost.PressKey(KeyCode.T);
        EngineHost.RunSeconds(2.9f);
        Assert.Equal("0 Title", Active);

        EngineHost.RunSeconds(0.2f);
        Assert.Equal("3 fake sport", Active);
    }

    [Fact]
    public void KioskRestartsAfterRestartTimeWithoutAKeyAndAKeyRestartsTheCount()
    {
        Settings.Instance.inactiveRestart = true;
        var go = new GameObject("InactiveRestart");
        go.SetActive(false);
        var text = go.AddComponent<TextMeshProUGUI>();
        Set(go.AddComponent<InactiveRestart>(), "textMesh", text);
        go.SetActive(true);
        StartLoader();

        EngineHost.RunSeconds(40);
        Assert.Contains("restarting in", text.text);
        Tap(KeyCode.T);
        EngineHost.RunSeconds(40);
        Assert.Equal("0 Title", Active);

        EngineHost.RunSeconds(6);
        Assert.Equal(Settings.Instance.restartLevelIndex, SceneManager.GetActiveScene().buildIndex);
    }
}
