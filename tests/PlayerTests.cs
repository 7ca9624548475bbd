/*
 * Checks player movement, camera shake and colour cycling by building minimal objects and stepping
 * the simulated engine. The movement test follows position and Rigidbody2D velocity through
 * running, jumping, landing on ground or a wall, pausing and a scene change. The other tests
 * measure the camera's offset from its parent during a shake, and the colours set while the static
 * CharCustom.rgb is on.
 */
using ChromaCore.Menus;
using ChromaCore.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : EngineTest
{
    public PlayerTests() : base("Level 1") { }

    [Fact]
    public void PlayerRunsAndJumpsTwiceUntilGroundOrWallAndStopsWhilePaused()
    {
        var sounds = SoundSystem();
        new GameObject("Menus").AddComponent<Pause>();
        var player = new GameObject("Player") { tag = "Player" };
        var move = player.AddComponent<Movement>();
        move.rb = player.AddComponent<Rigidbody2D>();
        move.sounds = sounds;
        (move.speed, move.jumpVelocity, move.groundLayer) = (5, 300, 1 << 8);
        player.transform.position = new Vector3(0, 10, 0);
        // Each press gets one frame to register and 0.12 seconds before the next.
        void Press(KeyCode key) { Input.keysDown.Add(key); Engine.Frame(); Engine.RunFor(0.12f); }
        Engine.Frame();

        Input.axes["Horizontal"] = 1;
        Engine.Frame();
        // At speed 5, one frame moves 0.1, so a frame here is 0.02 seconds.
        Assert.Equal(0.1f, player.transform.position.x, 4);
        Input.axes["Horizontal"] = 0;
        Press(KeyCode.W);
        Press(KeyCode.UpArrow);
        Press(KeyCode.JoystickButton0);
        // 600 is twice jumpVelocity: the first two presses jump, and the third is past the
        // two-jump limit.
        Assert.Equal(600, move.rb.velocity.y);
        Assert.True(sounds.sounds[0].isPlaying);

        var block = new GameObject("Ground");
        block.AddComponent<BoxCollider2D>();
        block.transform.position = new Vector3(0, 8.6f, 0);
        Engine.Frame();
        Assert.Equal(2, move.jumpCount);
        // The block under the player resets nothing until it is on layer 8; at x -0.95 it then
        // touches the player's side, and that wall contact also resets the jumps.
        block.layer = 8;
        Engine.Frame();
        Assert.Equal(0, move.jumpCount);
        move.jumpCount = 2;
        block.transform.position = new Vector3(-0.95f, 10, 0);
        Engine.Frame();
        Assert.Equal(0, move.jumpCount);

        var x = player.transform.position.x;
        Press(KeyCode.Escape);
        Input.axes["Horizontal"] = 1;
        Press(KeyCode.W);
        Assert.Equal((x, 600f), (player.transform.position.x, move.rb.velocity.y));
        Press(KeyCode.Escape);
        Assert.True(player.transform.position.x > x);

        Object.DontDestroyOnLoad(player);
        SceneManager.LoadScene("Online Levels");
        x = player.transform.position.x;
        Press(KeyCode.W);
        Assert.True(player.transform.position.x > x);
        // 900 is the 600 kept through the pause plus one jump of 300, so the jump works in the
        // Online Levels scene too.
        Assert.Equal(900, move.rb.velocity.y);
    }

    [Fact]
    public void ShakeMovesTheCameraWithinTheAmountThenPutsItBack()
    {
        var player = new GameObject("Player");
        player.transform.position = new Vector3(3, 4, 0);
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.SetParent(player.transform);
        var manager = player.AddComponent<Manager>();
        Engine.Frame();

        manager.Shake(0.5f, 0.2f);
        // Eight frames span 0.16 seconds, inside the 0.2 second shake, and each moves the camera
        // by a nonzero x within the 0.5 amount.
        for (int i = 0; i < 8; i++)
        {
            var before = cam.transform.localPosition;
            Engine.Frame();
            var step = cam.transform.localPosition - before;
            Assert.True(step.x != 0 && System.Math.Abs(step.x) <= 0.5f && System.Math.Abs(step.y) <= 0.5f);
        }
        // At 0.22 seconds the shake is over and the camera is back at its parent's origin, where
        // it stays.
        Engine.RunFor(0.06f);
        Assert.Equal(Vector3.zero, cam.transform.localPosition);
        Engine.Frame();
        Assert.Equal(Vector3.zero, cam.transform.localPosition);
    }

    [Fact]
    public void PlayerAndTextColoursCycleThroughTheHues()
    {
        var sprite = new GameObject("Player").AddComponent<SpriteRenderer>();
        sprite.gameObject.AddComponent<CharCustom>();
        var text = new GameObject("Title").AddComponent<TMPro.TMP_Text>();
        var textRgb = text.gameObject.AddComponent<TextRGB>();

        CharCustom.rgb = true;
        Engine.RunFor(2);
        Assert.Equal((1f, 0f), (sprite.color.g, sprite.color.b));
        Assert.InRange(sprite.color.r, 0.45f, 0.55f);
        Assert.Equal(new Color(155 / 255f, 100 / 255f, 0), text.color);

        CharCustom.rgb = false;
        Engine.Frame();
        Assert.Equal(Color.white, sprite.color);
    }
}
