/*
 * Checks the component library's world-facing parts by building small scenes in code, running
 * engine frames and asserting on the results. The parts covered are ground and wall raycasts,
 * tracked velocity, object pools, spawners, trigger volumes, additive level swaps and level links.
 * Each test builds its own objects through the SceneKit helpers, wires private fields by name with
 * Set, steps time with Engine.RunFrames and then asserts positions, activity, parents or
 * callbacks. The timed checks assume 60 frames per second, so one frame is 1/60 s, and
 * Engine.Reset in the constructor gives each test a fresh engine.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MS;
using MS.Effects;
using MS.Manager;
using MS.Movement;
using MS.SpawnSystem;
using MS.Triggers;
using MS.UI;
using MS.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

/// <summary>The component library's raycasts, velocity, pools, spawners, triggers and level links (L6-L10, L25).</summary>
public class ComponentLibraryWorldTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one and no
    /// objects, scenes or singletons carry over.
    /// </summary>
    public ComponentLibraryWorldTests() => Engine.Reset();

    /// <summary>
    /// Compares two vectors by the distance between them, so the default tolerance of 0.01 bounds
    /// the whole error rather than each axis separately.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        => Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");

    /// <summary>
    /// Adds a raycaster of the given length that hits every layer, since a mask value of ~0 sets
    /// all bits; Set returns its target, so the two field writes chain.
    /// </summary>
    static Raycaster Ray(GameObject go, float length)
    {
        var ray = go.AddComponent<Raycaster>();
        return Set(Set(ray, "rayLength", length), "layersToHit", new LayerMask { value = ~0 });
    }

    [Fact]
    public void L6_GrounderRestsAtItsOffsetAndASnapperSitsOnTheHitNormal()
    {
        // Of the two boxes, the ground is what the grounder lands on and the wall is what the
        // sideways eye ray meets.
        Box(Obj("ground"), new Vector3(20, 1, 20));
        Box(Obj("wall", new Vector3(5, 3, 0)), new Vector3(1, 2, 2));
        var body = Obj("body", new Vector3(0, 3, 0));
        var feet = Obj("feet", parent: body.transform);
        // A 90 degree turn about x points the feet's forward axis, along which the ray is cast,
        // straight down.
        feet.transform.rotation = Quaternion.Euler(90, 0, 0);
        var grounder = body.AddComponent<Grounder>();
        Set(Set(grounder, "groundCheck", Ray(feet, 5)), "verticalOffset", 1f);
        var eye = Obj("eye", new Vector3(0, 3, 0));
        // A 90 degree turn about y points the eye's forward axis along +x, toward the wall.
        eye.transform.rotation = Quaternion.Euler(0, 90, 0);
        var crawler = Obj("crawler").AddComponent<PositionToRaycastHitNormal>();
        Set(crawler, "raycaster", Ray(eye, 10));

        // 30 frames are half a second, enough for the grounder and the snapper to settle.
        Engine.RunFrames(30);

        Assert.True(grounder.IsGrounded);
        // 1.5 equals the top of the ground box, half its height of 1 above the origin, plus the
        // verticalOffset of 1.
        Near(new Vector3(0, 1.5f, 0), body.transform.position);
        Near(new Vector3(3.5f, 3, 0), crawler.transform.position);
        // The snapper turns so that its up axis matches the hit normal, and the wall face that
        // looks back at the eye points along -x.
        Near(-Vector3.right, crawler.transform.up);
    }

    [Fact]
    public void L7_TrackedVelocityDrivesFlipTurnAndAnimator()
    {
        var body = Obj("body");
        var follower = body.AddComponent<Follower>();
        (follower.target, follower.hardFollow, follower.followSpeed) = (Obj("goal", new Vector3(100, 0, 0)).transform, false, 3);
        var tracker = body.AddComponent<VelocityTracker>();
        var sprite = body.AddComponent<SpriteRenderer>();
        var flip = Set(body.AddComponent<SpriteFlip>(), "velocityTracker", tracker);
        // flipX is set and moving right is marked as flipped, so moving along +x has to end with
        // the sprite flipped.
        flip.flipX = flip.movingRightX = true;
        Set(Set(body.AddComponent<RotateTowardMovingDirection>(), "velocityTracker", tracker), "directionToRotate", "Right");
        var animator = body.AddComponent<Animator>();
        var speed = new AnimatorFloatParameter { animator = animator, parameterHash = Animator.StringToHash("Speed") };
        Set(Set(body.AddComponent<AnimateMovementSpeed>(), "velocityTracker", tracker), "speed", speed);
        var spinner = Obj("spinner");
        spinner.AddComponent<Rotator>().rotationSpeed = 90;
        var spin = spinner.AddComponent<VelocityTracker>();

        // Ten frames give the tracker a steady velocity; the goal is 100 units away, so the body
        // is still moving when checked.
        Engine.RunFrames(10);

        Near(new Vector3(3, 0, 0), tracker.Velocity);
        Assert.True(sprite.flipX);
        Near(Vector3.right, body.transform.right);
        Assert.Equal(3f, animator.GetFloat(speed.parameterHash), 3);
        // A rotator speed of 90 degrees per second is π/2 radians per second about y.
        Near(new Vector3(0, Mathf.PI / 2, 0), spin.AngularVelocity);
        var turn = Obj("turn").AddComponent<VelocityTracker>();
        // The turn goes from 359 degrees to 0.5 degrees, a step of +1.5 degrees across the wrap;
        // at 1/60 s per frame that is 90 degrees per second, or π/2 rad/s. The expected value
        // therefore rules out reading it as a step of −358.5 degrees.
        turn.transform.rotation = Quaternion.Euler(0, 359, 0);
        Engine.RunFrames(1);
        turn.transform.rotation = Quaternion.Euler(0, 0.5f, 0);
        Engine.RunFrames(1);
        Near(new Vector3(0, Mathf.PI / 2, 0), turn.AngularVelocity);
    }

    [Fact]
    public void L8_PoolHandsOutFreeCopiesAndLifetimeReturnsThem()
    {
        var prefab = Prefab("Bullet", active: false);
        prefab.AddComponent<Lifetime>().lifetime = 0.5f;
        // The pool object starts inactive so that the prefab, count and parenting are set before
        // the component starts.
        var pool = Obj("pool", active: false).AddComponent<ObjectPool>();
        (pool.objectToPool, pool.spawnAmount, pool.spawnAsChildren) = (prefab, 2, true);
        pool.gameObject.SetActive(true);
        var spawned = new List<GameObject>();
        pool.OnObjectSpawned += (sender, args) => spawned.Add(args.spawnedObject);

        var first = pool.Spawn(new Vector3(1, 0, 0));
        var second = pool.Spawn(new Vector3(2, 0, 0));
        // The pool has two copies and is not unlimited, so a third request while both are out
        // returns null.
        Assert.Null(pool.Spawn());
        // 31 frames are about 0.517 s, just past the 0.5 s lifetime, so both copies have gone back
        // to the pool.
        Engine.RunFrames(31);
        Assert.False(first.activeSelf || second.activeSelf);
        var again = pool.Spawn(new Vector3(3, 0, 0));
        // The pool kept by the manager for the same prefab must grow to give out three distinct
        // active copies.
        var shared = ObjectPoolManager.Instance.GetPool(prefab);
        var extra = Enumerable.Range(0, 3).Select(_ => shared.Spawn()).ToArray();
        Engine.RunFrames(20);

        Assert.Equal(new[] { first, second, again }, spawned);
        // The freed copy is handed out again, and spawned records every handout through the event,
        // the reused copy included.
        Assert.Same(first, again);
        Assert.True(again.activeInHierarchy && again.transform.parent == pool.transform);
        Assert.Equal(3, extra.Distinct().Count(g => g.activeSelf));
        var lit = Obj("lit", active: false).AddComponent<ObjectPool>();
        (lit.objectToPool, lit.spawnAmount) = (Prefab("Spark"), 1);
        lit.gameObject.SetActive(true);
        Assert.NotNull(lit.Spawn());
    }

    [Fact]
    public void L9_SpawnersFillPointsAreasAndRows()
    {
        var prefab = Prefab("Crate");
        var point = Obj("point", new Vector3(0, 0, 7));
        var timer = Obj("timer", active: false).AddComponent<ObjectSpawnerTimer>();
        // The timer brings an ObjectPool on the same object, and its settings are written there.
        var timerPool = timer.GetComponent<ObjectPool>();
        (timerPool.objectToPool, timerPool.unlimited, timer.spawnRate) = (prefab, true, 0.5f);
        Set(timer, "spawnPoints", new[] { point.transform });
        var area = Box(Obj("area", new Vector3(10, 0, 0)), new Vector3(2, 2, 2));
        var within = Obj("within", active: false).AddComponent<ObjectSpawnWithinArea>();
        Set(Set(Set(Set(within, "objects", new[] { prefab }), "spawnArea", area), "spawnAmount", 3), "timeBetweenSpawns", 0f);
        var rows = Obj("rows", new Vector3(0, 10, 0), false).AddComponent<RowsSpawner>();
        Set(Set(Set(Set(Set(rows, "gameObjectPrefab", prefab), "columns", 3), "rows", 2), "horizontalDistance", 1f), "verticalDistance", 1f);
        foreach (var go in new[] { timer.gameObject, within.gameObject, rows.gameObject }) go.SetActive(true);
        // OnValidate is non-public, so it is run through reflection once the timer is configured
        // and active.
        typeof(ObjectSpawnerTimer).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(timer, null);
        var announced = new List<Vector3>();
        System.EventHandler<ObjectSpawnerManager.ObjectSpawnedEventArgs> heard = (s, e) => announced.Add(e.gameObject.transform.position);
        // The spawner manager's event is static, so the handler is taken off again after the
        // frames to keep it from reaching later tests.
        ObjectSpawnerManager.OnObjectSpawned += heard;
        new ObjectsSpawner { objectSpawners = new[] { new ObjectSpawner { gameObject = prefab, spawnAmount = 2, spawnDelay = 0.2f, spawnPoints = new[] { point.transform } } } }.Spawn();

        // 65 frames are about 1.08 s, in which the timer at one spawn per 0.5 s has made two
        // spawns at the point, and the two delayed spawns of 0.2 s have also fired.
        Engine.RunFrames(65);
        ObjectSpawnerManager.OnObjectSpawned -= heard;

        Assert.Equal(2, timerPool.objectPool.Count(o => o.activeSelf && o.transform.position == point.transform.position));
        var inArea = ObjectPoolManager.Instance.GetPool(prefab).objectPool;
        Assert.Equal(3, inArea.Count(o => o.activeSelf && area.bounds.Contains(o.transform.position)));
        // After its three spawns, the area spawner turns itself off.
        Assert.False(within.enabled);
        Assert.Equal(6, rows.transform.childCount);
        // With three columns and two rows spaced 1 apart from (0, 10, 0), the last child sits in
        // column 2 of row 1 at (2, 11, 0).
        Assert.Equal(new Vector3(2, 11, 0), rows.transform.GetChild(5).position);
        Assert.Equal(new[] { point.transform.position, point.transform.position }, announced);
    }

    [Fact]
    public void L10_VolumeTogglesParentsAndReportsWhatPassesThrough()
    {
        var player = Obj("player", new Vector3(-4, 0, 0));
        player.tag = "Player";
        Box(player, Vector3.one);
        var walk = player.AddComponent<SimpleMoveDirection>();
        (walk.direction, walk.moveSpeed) = (SimpleMoveDirection.Direction.Right, 4);
        // The crate reaches into the top of the volume, so it shows up as an enter event, but it
        // lacks the Player tag and toggles nothing.
        Box(Obj("crate", new Vector3(0, 1.2f, 0)), Vector3.one);
        var lamp = Obj("lamp", active: false);
        var room = Obj("room").transform;
        var volume = Obj("volume", active: false);
        Box(volume, new Vector3(2, 2, 2), true);
        var toggle = volume.AddComponent<TriggerToggleObject>();
        toggle.triggerTags = new[] { new TagPicker { tag = "Player" } };
        Set(toggle, "toggles", new[] { new TriggerToggleObject.ObjectToggle { gameObject = lamp } });
        var parenting = volume.AddComponent<TriggerSetParent>();
        parenting.triggerObjects = new[] { player };
        Set(parenting, "parentOnEnter", room);
        var events = volume.AddComponent<TriggerEvent>();
        var heard = new List<string>();
        events.OnVolumeEnter += c => heard.Add("in " + c.name);
        events.OnVolumeExit += c => heard.Add("out " + c.name);
        // The volume is enabled only after its components and lists are in place; the untagged
        // crate then shows up first among the events.
        volume.SetActive(true);

        Engine.RunFrames(60);
        Assert.True(lamp.activeSelf);
        Assert.Same(room, player.transform.parent);
        // 40 more frames carry the player to about x = 2.67, clear of the volume's edge at 1, so
        // the exit undoes the toggle and the parenting.
        Engine.RunFrames(40);

        Assert.False(lamp.activeSelf);
        Assert.Null(player.transform.parent);
        Assert.Equal(new[] { "in crate", "in player", "out player" }, heard);
    }

    [Fact]
    public void L10_AdditiveTriggerSwapsLevelsBehindAFade()
    {
        // Every scene loaded here gets one object named after it, so the test can tell which
        // levels are in memory.
        Engine.SceneBuilder = name => Obj(name + " floor");
        SceneManager.LoadScene("Level1", LoadSceneMode.Additive);
        Engine.Frame();
        var player = Obj("player", new Vector3(0, 0, 0));
        player.tag = "Player";
        Box(player, Vector3.one);
        var gate = Obj("gate", active: false);
        Box(gate, Vector3.one, true);
        var swap = gate.AddComponent<TriggerLevelLoadAddictive>();
        swap.triggerTags = new[] { new TagPicker { tag = "Player" } };
        Set(swap, "levelToLoad", new LevelLoader { level = new LevelPicker { levelName = "Level2" } });
        Set(swap, "levelToUnload", new LevelLoader { level = new LevelPicker { levelName = "Level1" } });
        gate.SetActive(true);

        Engine.RunFrames(30);
        // Half a second in, the swap is still under way behind the fade.
        Assert.True(swap.IsLoading);
        Engine.RunFrames(120);

        Assert.False(swap.IsLoading);
        Assert.Null(GameObject.Find("Level1 floor"));
        Assert.NotNull(GameObject.Find("Level2 floor"));
        // Once the swap finishes, the fader's canvas group is fully clear again.
        Assert.Equal(0f, ScreenFader.Instance.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void L25_DoorLoadsTheNextLevelAndPlacesThePlayerAtTheLink()
    {
        // Loading Level2 builds a Player far from the link, carrying MoveToLevelLink, so any
        // arrival at the link position comes from that component.
        Engine.SceneBuilder = name => Obj("Player", new Vector3(50, 0, 0)).AddComponent<MoveToLevelLink>();
        var link = LevelLinkManager.GenerateLevelLink("Level1 door", "Level2 start");
        link.position = new Vector3(7, 0, 3);
        link.rotation = Quaternion.Euler(0, 180, 0);
        var player = Obj("Player", new Vector3(-3, 0, 0));
        player.tag = "Player";
        Box(player, Vector3.one);
        var walk = player.AddComponent<SimpleMoveDirection>();
        (walk.direction, walk.moveSpeed) = (SimpleMoveDirection.Direction.Right, 6);
        var door = Obj("door", active: false);
        Box(door, Vector3.one, true);
        var trigger = door.AddComponent<TriggerLevelLoad>();
        trigger.triggerTags = new[] { new TagPicker { tag = "Player" } };
        Set(trigger, "levelToLoad", new LevelLoader { level = new LevelPicker { levelName = "Level2" }, levelLink = link });
        door.SetActive(true);

        Engine.RunFrames(90);

        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        // The door went away with the unloaded level, while the link asset stays alive across the
        // load.
        Assert.True(door == null && link != null);
        var arrived = GameObject.Find("Player").transform;
        Near(link.position, arrived.position);
        Assert.True(arrived.rotation == link.rotation);
    }

    [Fact]
    public void L25_ButtonLoadsAfterItsDelayAndTheFade()
    {
        var loaded = new List<(string, float)>();
        Engine.SceneBuilder = name => loaded.Add((name, Time.time));
        var go = Obj("button", active: false);
        var button = go.AddComponent<Button>();
        Set(go.AddComponent<LoadLevelButton>(), "level", new LevelLoader { level = new LevelPicker { levelName = "Menu" }, loadDelay = 0.5f });
        go.SetActive(true);

        button.onClick.Invoke();
        Engine.RunFrames(90);

        Assert.Equal("Menu", Assert.Single(loaded).Item1);
        // The 0.5 s delay plus the fade put the single load near one second.
        Assert.InRange(loaded[0].Item2, 0.99f, 1.1f);
    }
}
