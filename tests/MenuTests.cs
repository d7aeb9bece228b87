using System.Collections.Generic;
using System.Linq;
using KeyboardSports.Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static readonly (MenuActions action, int scene)[] Buttons =
    {
        (MenuActions.Chapter1, 8), (MenuActions.Chapter2, 10), (MenuActions.Chapter3, 12), (MenuActions.Chapter4, 17),
        (MenuActions.Chapter5, 21), (MenuActions.Restart, 1), (MenuActions.Resume, 23),
    };

    MenuController menu;
    readonly List<string> loads = new List<string>();

    public MenuTests()
    {
        EngineHost.SceneLoaded += OnSceneLoaded;
        StartLoader();
    }

    public override void Dispose()
    {
        EngineHost.SceneLoaded -= OnSceneLoaded;
        base.Dispose();
    }

    // The menu scene's content: one button per action, each with its box and its scene.
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        loads.Add(scene.name + " " + mode);
        if (scene.buildIndex != 23) return;
        menu = new GameObject("Menu").AddComponent<MenuController>();
        Set(menu, "chapterTitleText", menu.gameObject.AddComponent<Text>());
        Set(menu, "buttons", Buttons.Select(b =>
        {
            var button = new GameObject(b.action.ToString()).AddComponent<MenuButton>();
            Set(button, "buttonAction", b.action);
            Set(button, "boxObject", new GameObject("Box"));
            Set(button, "sceneName", SRScenes.All[b.scene].name);
            Set(button, "buildIndex", b.scene);
            return button;
        }).ToArray());
    }

    MenuLoader HoldToOpen()
    {
        var loader = new GameObject("MenuLoader").AddComponent<MenuLoader>();
        EngineHost.SetMouseButton(0, true);
        EngineHost.RunSeconds(2.1f);
        Assert.Null(menu);
        EngineHost.RunSeconds(0.2f);
        EngineHost.SetMouseButton(0, false);
        EngineHost.Frame();
        Assert.Equal(new[] { "X MainMenu Additive" }, loads);
        Assert.Equal(0, Time.timeScale);
        return loader;
    }

    void Click(MenuActions action)
    {
        menu.OnPointerClicked(Object.FindObjectsOfType<MenuButton>().Single(b => b.ButtonAction == action));
        EngineHost.RunSeconds(0.5f);
    }

    [Fact]
    public void HoldingTheLeftButtonAfterTheFirstSecondPausesIntoTheMenuAndResumeLeavesIt()
    {
        var loader = HoldToOpen();

        Click(MenuActions.Resume);

        Assert.False(menu);
        Assert.False(loader.IsInMenuScene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("0 Title", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(0.3f, true)]
    [InlineData(0.35f, false)]
    public void TenClicksWithinThreeSecondsOpenTheMenu(float gap, bool opens)
    {
        new GameObject("MenuLoader").AddComponent<MenuLoader>();
        EngineHost.RunSeconds(1.1f);
        for (int i = 0; i < 10; i++)
        {
            EngineHost.SetMouseButton(0, true);
            EngineHost.Frame();
            EngineHost.SetMouseButton(0, false);
            EngineHost.RunSeconds(gap - EngineHost.FrameTime);
        }
        EngineHost.RunSeconds(1.5f);

        Assert.Equal(opens, menu != null);
    }

    [Theory]
    [InlineData(MenuActions.Chapter3, "17 Plane")]
    [InlineData(MenuActions.Restart, "0 Title")]
    public void ChapterLoadsItsSceneByNameAndRestartByIndex(MenuActions action, string scene)
    {
        HoldToOpen();

        Click(action);

        Assert.Equal(scene + " Single", loads.Last());
        Assert.False(menu);
        Assert.Equal(1, Time.timeScale);
    }
}
