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
    }
}
