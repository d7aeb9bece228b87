using System.Collections.Generic;
using KeyboardSports;
using KeyboardSports.Prototypes;
using KeyboardSports.Street;
using UnityEngine;
using Xunit;

public class StreetTests : GameTest
{
    /// <summary>A car prefab listed twice, as a scene does to weight its chance.</summary>
    static List<StraightOpponent> TwiceListedCar()
    {
        var car = new GameObject("Car");
        car.AddComponent<Rigidbody>();
        car.AddComponent<Opponent>();
        var prefab = car.AddComponent<StraightOpponent>();
        return new List<StraightOpponent> { prefab, prefab };
    }

    [Fact]
    public void CarsLevelStartsWithACarPrefabListedTwice()
    {
        var level = TitleScene.Inactive("CarsLevel").AddComponent<CarsLevel>();
        Set(level, "_keyboardVisualizer", TitleScene.KeyboardVisualizer());
        Set(level, "_opponentPrefabs", TwiceListedCar());
        level.gameObject.SetActive(true);
        StartLoader();

        // The keyboard is built after the pools, so the level got past them.
        Assert.NotNull(level.KeyboardVisualizer.GetVisualKey(KeyCode.Space));
    }

    [Fact]
    public void StreetLevelStartsWithACarPrefabListedTwice()
    {
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var go = TitleScene.Inactive("Player");
        var movement = go.AddComponent<FroggerMovement>();
        var animator = go.AddComponent<KeyboardSports.Prototypes.PlayerAnimator>();
        var player = go.AddComponent<WalkPlayer>();
        player.Movement = movement;
        player.Animator = animator;
        go.SetActive(true);
        var kv = TitleScene.KeyboardVisualizer();
        var level = TitleScene.Inactive("StreetLevel").AddComponent<StreetLevel>();
        Set(level, "_player", player);
        Set(level, "_stages", new[] { new Stage { KeyboardVisualizer = kv, CamPos = new GameObject("CamPos").transform } });
        Set(level, "_speech", new GameObject("Speech").AddComponent<SpeechBubble>());
        Set(level, "_opponentPrefabs", TwiceListedCar());
        level.gameObject.SetActive(true);
        StartLoader();

        // The player is made killable after the pools, so the level got past them.
        Assert.NotNull(player.GetComponent<Killable>());
    }
}
