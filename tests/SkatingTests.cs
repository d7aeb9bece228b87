using KeyboardSports;
using UnityEngine;
using Xunit;

public class SkatingTests : GameTest
{
    [Fact]
    public void MovingToAKeySpinsTheSkaterUntilStopSkate()
    {
        var keyboard = new Keyboard(new DefaultKeyboardInput());
        keyboard.Load(Layout("windows_default"));
        var kv = TitleScene.KeyboardVisualizer();
        kv.Initialize(keyboard);
        var player = TitleScene.Player();
        var movement = player.GetComponent<PlayerMovement>();
        movement.isUsingPathFinder = false;
        movement.runSpeed = 5f;
        movement.isAbletoSpin = true;
        player.Initialize(keyboard, kv, new KeyboardGraph(kv), KeyCode.F);
        Vector3 j = kv.GetVisualKey((KeyCode)'j').transform.position;

        // J is 3 units right of F: 8 degrees per unit, clockwise seen from above.
        movement.Target = kv.GetVisualKey((KeyCode)'j');
        Assert.True(EngineHost.RunUntil(() => Vector3.Distance(player.transform.position, new Vector3(j.x, 0f, j.z)) < 0.001f, 120));
        EngineHost.RunFrames(5);

        Assert.Equal(24f, player.transform.eulerAngles.y, 2);
        Assert.Equal(5f, movement.lastRotateSpeed, 2);
        Assert.Equal(1f, movement.lastRotateDir);

        movement.Target = kv.GetVisualKey(KeyCode.F);
        EngineHost.RunFrames(10);
        movement.StopSkate();
        Vector3 position = player.transform.position;
        float yaw = player.transform.eulerAngles.y;
        EngineHost.RunFrames(10);

        // Moving left turned it back, the other way round, until StopSkate.
        Assert.Equal(-1f, movement.lastRotateDir);
        Assert.InRange(yaw, 0f, 23.5f);
        Assert.Equal(yaw, player.transform.eulerAngles.y, 3);
        Assert.Equal(position, player.transform.position);

        // A warp through the base type moves the pathfinder's start node too.
        movement.isUsingPathFinder = true;
        Vector3 k = kv.GetVisualKey((KeyCode)'k').transform.position;
        player.movement.WarpTo(kv.GetVisualKey((KeyCode)'k'));
        movement.Target = kv.GetVisualKey((KeyCode)'l');
        EngineHost.RunFrames(5);
        Assert.True(player.transform.position.x > k.x);
    }

    [Fact]
    public void SpotLightHighAboveCirclesItsKeyAndSlidesOntoTheEndKeyWhileThePlayerIsUnderIt()
    {
        var keyboard = new Keyboard(new DefaultKeyboardInput());
        keyboard.Load(Layout("windows_default"));
        var kv = TitleScene.KeyboardVisualizer();
        kv.Initialize(keyboard);
        var player = TitleScene.Player();
        player.transform.position = new Vector3(100f, 0f, 0f);
        player.Initialize(keyboard, kv, new KeyboardGraph(kv));
        var movement = player.GetComponent<PlayerMovement>();
        var light = new GameObject("SpotLight");
        light.transform.position = new Vector3(0f, 10f, 0f);
        light.transform.localScale = Vector3.one * 13f;
        var spotLight = light.AddComponent<Skating.SpotLight>();
        Set(spotLight, "moveSpeed", 1f);
        Set(spotLight, "shrinkSpeed", 30f);
        Set(spotLight, "endScale", Vector3.one * 13f);
        bool done = false;
        spotLight.SetIsDoneListener(() => done = true);
        EngineHost.RunFrames(1);
        spotLight.Initialize(movement);
        Vector3 h = kv.GetVisualKey(KeyCode.H).transform.position;

        // It rises back to its own height, then goes on round the ellipse about H.
        float farthest = 0f;
        for (int i = 0; i < 30; i++)
        {
            EngineHost.RunSeconds(1);
            farthest = Mathf.Max(farthest, Mathf.Abs(light.transform.position.x - h.x));
        }
        Assert.True(farthest > 5f);
        Assert.False(done);

        // Under it, 10 units below: inside, as the light's height is left out.
        player.transform.position = new Vector3(h.x, 0f, h.z);
        Assert.True(EngineHost.RunUntil(() => done, 60 * 15));
        Assert.True(movement.IsInSpotlight);
        Assert.True(Vector3.Distance(light.transform.position, kv.GetVisualKey(KeyCode.T).transform.position) < 0.06f);
    }
}
