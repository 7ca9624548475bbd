/*
 * Exercises level objects in Level 1 by sending collision messages by hand and stepping frames. A
 * button hides only the door sharing its id while pressed, and a box sounds only on hard landings.
 * Linked portals teleport with a cooldown, rising lava climbs and stops, and an obstacle restarts
 * the level or, in Online Levels, removes the player.
 */
using ChromaCore.Game;
using ChromaCore.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelObjectTests : EngineTest
{
    public LevelObjectTests() : base("Level 1") { }

    static GameObject Door(int id)
    {
        var door = new GameObject("Door") { tag = "Door" };
        door.AddComponent<Door>().id = id;
        return door;
    }

    [Fact]
    public void ButtonHidesTheDoorWithItsIdWhilePressed()
    {
        var sounds = SoundSystem();
        var (door, otherDoor) = (Door(1), Door(2));
        var button = new GameObject("Button");
        var anim = button.AddComponent<Animator>();
        button.AddComponent<ButtonObj>().id = 1;
        var box = new GameObject("Box");
        // Two frames pass before any collision is sent.
        Engine.Frames(2);

        button.SendMessage("OnCollisionEnter2D", new Collision2D(box));
        Engine.Frame();
        // Source 4 of the six plays on the press; the door with id 1 goes inactive, and the one
        // with id 2 is left alone.
        Assert.True(sounds.sounds[4].isPlaying);
        Assert.True(anim.GetBool("pressed"));
        Assert.False(door.activeSelf);
        Assert.True(otherDoor.activeSelf);

        button.SendMessage("OnCollisionExit2D", new Collision2D(box));
        Engine.Frame();
        Assert.False(anim.GetBool("pressed"));
        Assert.True(door.activeSelf);
    }

    [Fact]
    public void BoxPlaysTheImpactSoundOnlyForHardLandings()
    {
        var sounds = SoundSystem();
        var box = new GameObject("Box");
        box.AddComponent<Box>();
        var ground = new GameObject("Ground");

        // The threshold lies between 3.9 and 4 of vertical relative speed: 3.9 leaves source 5
        // silent, and 4 plays it.
        box.SendMessage("OnCollisionEnter2D", new Collision2D(ground, new Vector2(0, 3.9f)));
        Assert.False(sounds.sounds[5].isPlaying);
        box.SendMessage("OnCollisionEnter2D", new Collision2D(ground, new Vector2(0, 4)));
        Assert.True(sounds.sounds[5].isPlaying);
    }

    [Fact]
    public void PortalSendsToTheLinkedPortalWhichWaitsBeforeSendingBack()
    {
        var (a, b) = (new GameObject("Portal A"), new GameObject("Portal B"));
        var (portalA, portalB) = (a.AddComponent<Portal>(), b.AddComponent<Portal>());
        (portalA.other, portalB.other) = (b, a);
        b.transform.position = new Vector3(10, 2, 0);
        portalB.offset = new Vector2(1.5f, 0);
        var player = new GameObject("Player");

        a.SendMessage("OnCollisionEnter2D", new Collision2D(player));
        // Portal A moves the player to B's position plus B's offset: (10, 2) + (1.5, 0) = (11.5,
        // 2).
        Assert.Equal(new Vector3(11.5f, 2, 0), player.transform.position);
        b.SendMessage("OnCollisionEnter2D", new Collision2D(player));
        // B has just received the player and does not send it back at once.
        Assert.Equal(new Vector3(11.5f, 2, 0), player.transform.position);
        Engine.RunFor(0.12f);
        Assert.True(portalB.canTeleport);
        b.SendMessage("OnCollisionEnter2D", new Collision2D(player));
        // After 0.12 seconds B can send again, to A at the origin with no offset.
        Assert.Equal(Vector3.zero, player.transform.position);
    }

    [Fact]
    public void LavaRisesAtItsSpeedAndStopsAboveItsHeight()
    {
        var lava = new GameObject("Lava").AddComponent<RisingLava>();
        (lava.speed, lava.isEnabled) = (2, true);
        Engine.Frame();
        // Speed 2 times the fixed 0.02 s step rises 0.04 per frame, so ten frames reach 0.4.
        Assert.Equal(0.04f, lava.transform.position.y, 5);
        Engine.Frames(9);
        Assert.Equal(0.4f, lava.transform.position.y, 5);

        (lava.stopAt, lava.stopHeight) = (true, 0.5f);
        Engine.Frames(5);
        var top = lava.transform.position.y;
        Engine.Frames(5);
        // From 0.4 the next five frames pass 0.5; the lava then disables itself and stays put.
        Assert.True(top > 0.5f && !lava.isEnabled);
        Assert.Equal(top, lava.transform.position.y);
    }

    [Fact]
    public void ObstacleRestartsTheLevelOrEndsThePlaytest()
    {
        new GameObject("Game Manager").AddComponent<LevelManager>();
        var spike = new GameObject("Spike");
        spike.AddComponent<Obstacle>();
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Manager>();
        string reloaded = null;
        SceneManager.sceneLoaded += (scene, mode) => reloaded = scene.name;
        Engine.Frame();

        spike.SendMessage("OnCollisionEnter2D", new Collision2D(new GameObject("Box")));
        // A box touching the spike changes nothing; only the Player-tagged object reloads Level 1,
        // after which both are gone.
        Assert.True(spike && player && reloaded == null);
        spike.SendMessage("OnCollisionEnter2D", new Collision2D(player));
        Assert.Equal("Level 1", reloaded);
        Assert.False(spike || player);

        SceneManager.LoadScene("Online Levels");
        spike = new GameObject("Spike");
        spike.AddComponent<Obstacle>();
        player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Manager>();
        Engine.Frame();
        spike.SendMessage("OnCollisionEnter2D", new Collision2D(player));
        Engine.Frame();
        // In Online Levels the player is removed, while the active scene stays Online Levels.
        Assert.False(player);
        Assert.Equal("Online Levels", SceneManager.GetActiveScene().name);
    }
}
