/*
 * Exercises the component library's managed update loop and its movement components in the test
 * engine, one scenario per test. Each test builds objects with the SceneKit helpers and sets
 * fields directly or by name through Set. It then runs a fixed number of frames and checks
 * counters, positions or timestamps. xUnit creates a new instance for every test, so the
 * constructor resets the engine before each one. The expected numbers work out for frames of 1/60
 * s and a fixed step of 0.02 s.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS;
using MS.Manager;
using MS.Movement;
using MS.Test;
using MS.Utility;
using UnityEngine;
using VerticalShooter;
using Xunit;
using static SceneKit;

/// <summary>The component library's update loop and movers (L1-L5).</summary>
public class ComponentLibraryTests
{
    public ComponentLibraryTests() => Engine.Reset();

    /// <summary>Counts what the managed update loop calls.</summary>
    public class ManagedCounter : ManagedUpdateBehaviour
    {
        /// <summary>
        /// Tallies of each callback; ManagedFixedUpdate and Culled skip the base call, unlike the
        /// two update overrides.
        /// </summary>
        public int updates, lateUpdates, fixedUpdates, culls;
        public override void ManagedUpdate() { base.ManagedUpdate(); updates++; }
        public override void ManagedLateUpdate() { base.ManagedLateUpdate(); lateUpdates++; }
        public override void ManagedFixedUpdate() { fixedUpdates++; }
        public override void Culled() { culls++; }
    }

    /// <summary>A managed-update singleton.</summary>
    public class Hub : ManagedUpdateSingleton<Hub>
    {
        public int updates;
        public override void ManagedUpdate() { base.ManagedUpdate(); updates++; }
    }

    /// <summary>
    /// Adds T while the object is still inactive, runs set, then activates it, so any code the
    /// component runs on activation sees the values from set rather than its defaults.
    /// </summary>
    static T Managed<T>(string name, Action<T> set, Vector3 position = default) where T : ManagedUpdateBehaviour
    {
        var go = Obj(name, position, false);
        var c = go.AddComponent<T>();
        set(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Compares by distance, so tolerance bounds the whole error vector, not each axis separately.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        => Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");

    [Fact]
    public void L1_ManagedLoopRunsEachListOnItsIntervalAndDelaysCalls()
    {
        // The tagged main camera is the view that 'far' is expected to be culled against.
        Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        // Added to an already active object with default settings, so it is expected to update on
        // every one of the 60 frames.
        var every = Obj("every").AddComponent<ManagedCounter>();
        // An updateTime of 0.1 over 60 frames of 1/60 s gives about 10 updates, hence the 8 to 10
        // range; late and fixed updates are switched on for this counter only.
        var timed = Managed<ManagedCounter>("timed", c => { c.updateTime = 0.1f; c.lateUpdate = true; c.fixedUpdate = true; });
        var far = Managed<ManagedCounter>("far", c => c.cull = true, new Vector3(100, 0, 0));
        float firedAt = -1;
        // Scaled-time delay; firedAt records Time.time when the call runs and is expected to land
        // within about a frame after 0.5 s.
        UpdateManager.Instance.DelayMethodCall(0.5f, () => firedAt = Time.time);
        var prefab = Prefab("Probe");
        prefab.AddComponent<TestManagedUpdate>();
        // Built inactive so the private fields set by name below are in place before it wakes.
        var bench = Obj("bench", active: false).AddComponent<TestUpdateManager>();
        Set(Set(Set(bench, "testPrefab", prefab), "objectsToTest", 5), "amountToSpawnPerFrame", 2);
        bench.gameObject.SetActive(true);
        var hub = Hub.Instance;
        // Second instances of both singletons; the final assertion expects both objects to be
        // destroyed while the first instances stay current.
        var copies = new[] { Obj("extra hub").AddComponent<Hub>().gameObject, Obj("extra manager").AddComponent<UpdateManager>().gameObject };

        Engine.RunFrames(60);

        Assert.Equal(60, every.updates);
        Assert.InRange(timed.updates, 8, 10);
        Assert.Equal(60, timed.lateUpdates);
        // Sixty frames are 1 s, and a 0.02 s fixed step gives 50 fixed updates.
        Assert.Equal(50, timed.fixedUpdates);
        // At x = 100 the counter is expected to be culled on every frame and never updated.
        Assert.Equal((0, 60), (far.updates, far.culls));
        Assert.InRange(firedAt, 0.5f, 0.52f);
        Assert.Equal(6, bench.x);
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<TestManagedUpdate>().Length);
        Assert.Equal(60, hub.updates);
        Assert.True(hub == Hub.Instance && copies.All(c => c == null));
    }

    [Fact]
    public void L1_WhilePausedOnlyRealtimeDelaysRun()
    {
        // With timeScale set to 0 below, the 0.1 s interval never elapses, so zero updates are
        // expected.
        var timed = Managed<ManagedCounter>("timed", c => c.updateTime = 0.1f);
        var door = Obj("door", active: false);
        var fired = new List<string>();
        UpdateManager.Instance.DelayMethodCall(0.2f, () => fired.Add("scaled"));
        // The third argument marks this delay as realtime; it is the only call expected to fire
        // while paused.
        UpdateManager.Instance.DelayMethodCall(0.2f, () => fired.Add("realtime"), true);
        // The delayed activation is expected to complete even with the time scale at zero.
        UpdateManager.Instance.DelayObjectActivation(door, true, 0.2f);
        Time.timeScale = 0;

        Engine.RunFrames(30);

        Assert.Equal(new[] { "realtime" }, fired);
        Assert.True(door.activeSelf);
        Assert.Equal(0, timed.updates);
    }

    [Fact]
    public void L1_BehaviourThatSwitchesItselfOffDoesNotCostTheNextOneItsFrame()
    {
        // Lifetime switches its own object off after 0.1 s, partway through the run; the counter
        // added after it must still get an update on every one of the 30 frames.
        Managed<Lifetime>("shot", l => l.lifetime = 0.1f);
        var next = Obj("next").AddComponent<ManagedCounter>();

        Engine.RunFrames(30);

        Assert.Equal(30, next.updates);
    }

    [Fact]
    public void L1_SceneLoadKeepsTheManagerAndDropsItsPendingCalls()
    {
        // A no-op builder makes the 'Next' scene load empty.
        Engine.SceneBuilder = _ => { };
        var manager = UpdateManager.Instance;
        bool fired = false;
        manager.DelayMethodCall(0.5f, () => fired = true);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Next");
        var kept = Obj("kept");
        // Only this object survives the load. Its counter shows that the kept manager still drives
        // updates, while the 0.5 s call scheduled before the load must never fire.
        UnityEngine.Object.DontDestroyOnLoad(kept);
        var counter = kept.AddComponent<ManagedCounter>();

        Engine.RunFrames(60);

        Assert.True(manager == UpdateManager.Instance);
        Assert.False(fired);
        Assert.Equal(60, counter.updates);
    }

    [Fact]
    public void L2_MovePatternPingPongsBetweenPointsAndPatternsMoveAndTurn()
    {
        // A sits at the origin and B two units along x, turned 90° about y, so the pattern's
        // rotation can be compared with B's on arrival.
        Transform a = Obj("A").transform, b = Obj("B", new Vector3(2, 0, 0)).transform;
        b.rotation = Quaternion.Euler(0, 90, 0);
        var pattern = Managed<AdvancedMovePattern>("mover", m =>
        {
            Set(m, "moveType", "PingPong");
            m.rotate = true;
            Set(m, "movePoints", new[] { new AdvancedMovePattern.MovePoint { point = a, moveDuration = 0.5f }, new AdvancedMovePattern.MovePoint { point = b, moveDuration = 0.5f } });
        });
        var rotator = Obj("rotator").AddComponent<Rotator>();
        rotator.rotationSpeed = 90;
        var forward = Obj("forward").AddComponent<ForwardMover>();
        forward.moveSpeed = 3;

        // After 16 frames the mover is expected near x = 1, halfway along the 0.5 s leg from A to
        // B, hence the looser 0.05 tolerance.
        Engine.RunFrames(16);
        Near(new Vector3(1, 0, 0), pattern.transform.position, 0.05f);
        // By frame 32 the leg has finished, so the mover sits on B and, with rotate on, takes B's
        // rotation.
        Engine.RunFrames(16);
        Near(b.position, pattern.transform.position);
        Assert.True(b.rotation == pattern.transform.rotation);
        // Thirty more frames cover the 0.5 s return leg of the ping-pong back to A.
        Engine.RunFrames(30);
        Near(a.position, pattern.transform.position);

        // All 62 frames advance the rotator by 90°/s × 1/60 s = 1.5° each and the forward mover by
        // 3/60 units along z each.
        Near(new Vector3(0, 62 * 1.5f, 0), rotator.transform.eulerAngles, 0.1f);
        Near(new Vector3(0, 0, 62 * 3 / 60f), forward.transform.position);
    }

    [Fact]
    public void L2_MovePatternPingPongOnOnePointStaysThere()
    {
        // A single point gives PingPong nowhere to go back to; the mover is expected to settle on
        // it.
        var point = Obj("P", new Vector3(1, 2, 3)).transform;
        var pattern = Managed<AdvancedMovePattern>("mover", m =>
        {
            Set(m, "moveType", "PingPong");
            Set(m, "movePoints", new[] { new AdvancedMovePattern.MovePoint { point = point, moveDuration = 0.1f } });
        });

        Engine.RunFrames(30);

        Near(point.position, pattern.transform.position);
    }

    [Fact]
    public void L2_PatternClaimsItsTaggedPointsUntilItStopsThere()
    {
        var pointA = Obj("A", new Vector3(0, 1, 0));
        pointA.tag = "PointA";
        // Point A is tilted 30° about z so that arrival can also be checked by matching rotation.
        pointA.transform.rotation = Quaternion.Euler(0, 0, 30);
        var pointB = Obj("B", new Vector3(5, 0, 0));
        pointB.tag = "PointB";
        var pattern = Managed<SimpleMovementPattern>("enemy", p =>
        {
            Set(p, "movementType", "ToPoint");
            Set(p, "findMovePointsByTag", true);
            // disableOnPointReach is expected to turn the pattern off once it arrives.
            Set(p, "disableOnPointReach", true);
            Set(p, "tagPointA", new TagPicker { tag = "PointA" });
            Set(p, "tagPointB", new TagPicker { tag = "PointB" });
        });

        // While the pattern holds its claim, both tagged points are expected to be inactive.
        Engine.RunFrames(10);
        Assert.False(pointA.activeSelf || pointB.activeSelf);
        Engine.RunFrames(20);

        Assert.True(Vector3.Distance(pointA.transform.position, pattern.transform.position) <= 0.1f);
        Assert.True(pattern.transform.rotation == pointA.transform.rotation);
        Assert.False(pattern.enabled);
        // Once the pattern stops at A, both points are active again, which means they have been
        // released.
        Assert.True(pointA.activeSelf && pointB.activeSelf);
    }

    [Fact]
    public void L2_PatternKeepsItsPointWhenNoTaggedOneIsFreeAndReRollsOnlyFoundPoints()
    {
        var pointA = Obj("A", new Vector3(0, 1, 0));
        pointA.tag = "PointA";
        Obj("B", new Vector3(5, 0, 0)).tag = "PointB";
        var seeker = Managed<SimpleMovementPattern>("seeker", p =>
        {
            // claimMovePoints is off here, so this seeker does not switch its points off.
            Set(Set(Set(p, "movementType", "ToPoint"), "findMovePointsByTag", true), "claimMovePoints", false);
            Set(Set(p, "tagPointA", new TagPicker { tag = "PointA" }), "tagPointB", new TagPicker { tag = "PointB" });
        });
        var shuttle = Managed<SimpleMovementPattern>("shuttle", p =>
        {
            // This shuttle's points are assigned directly rather than found by tag; picking again
            // on each move must not raise an exception.
            Set(p, "randomizePointEachMove", true);
            (p.pointA, p.pointB) = (Obj("C", new Vector3(0, 0, 1)).transform, Obj("D").transform);
        });
        // Point A is switched off after setup, which leaves no free tagged point; the seeker
        // should keep the point it has and still reach it.
        pointA.SetActive(false);

        var heard = Heard(() => Engine.RunFrames(30));

        Assert.True(Vector3.Distance(pointA.transform.position, seeker.transform.position) <= 0.1f);
        // Heard returns the text written while the frames ran; any logged exception fails the
        // test.
        Assert.DoesNotContain("[Exception]", heard);
    }

    [Fact]
    public void L3_FollowFaceAndLockRotation()
    {
        var cam = Obj("Main Camera", new Vector3(0, 0, -10)).AddComponent<Camera>();
        cam.tag = "MainCamera";
        var target = Obj("target", new Vector3(10, 0, 0));
        target.tag = "Player";
        var follower = Obj("follower").AddComponent<Follower>();
        (follower.target, follower.hardFollow) = (target.transform, false);
        follower.followSpeed = 6;
        var facer = Obj("facer", new Vector3(0, 5, 0)).AddComponent<FaceTarget>();
        (facer.findTargetByTag, facer.targetTag.tag) = (true, "Player");
        // At z = 10 in front of a camera at z = -10, facing the camera means forward points along
        // -z.
        var billboard = Obj("billboard", new Vector3(0, 0, 10)).AddComponent<FaceMainCamera>();
        var locked = Obj("locked", active: false);
        locked.transform.rotation = Quaternion.Euler(0, 45, 0);
        locked.AddComponent<Rotator>().rotationSpeed = 90;
        // Rotation is locked at start while the rotator spins at 90°/s; the object must keep its
        // 45° yaw through all 30 frames.
        Set(locked.AddComponent<LockRotation>(), "lockRotationAtStart", true);
        locked.SetActive(true);
        var screen = Obj("marker", new Vector3(Screen.width / 2f + 108, Screen.height / 2f, 0));
        var pointer = Obj("pointer").AddComponent<FollowFromScreenToWorldPosition>();
        (pointer.target, pointer.hardFollow) = (screen.transform, true);
        var glider = Obj("glider").AddComponent<FollowFromScreenToWorldPosition>();
        (glider.target, glider.followSpeed) = (screen.transform, 6);

        Engine.RunFrames(30);

        Near(new Vector3(3, 0, 0), follower.transform.position);
        Near((target.transform.position - facer.transform.position).normalized, facer.transform.forward);
        Near(-Vector3.forward, billboard.transform.forward);
        Assert.True(locked.transform.rotation == Quaternion.Euler(0, 45, 0));
        Near(new Vector3(-1, 0, 20), pointer.transform.position);
        Near(new Vector3(-1, 0, 20).normalized * 3, glider.transform.position);
    }

    [Fact]
    public void L4_MoverWalksAnOpenNetworkToItsEndAndBack()
    {
        var network = Obj("network").AddComponent<WaypointNetwork>();
        foreach (var p in new[] { Vector3.zero, new Vector3(2, 0, 0), new Vector3(2, 2, 0) })
            network.waypoints.Add(Obj("waypoint", p, parent: network.transform).transform);
        var walker = Obj("walker", new Vector3(0.5f, 0, 0)).AddComponent<MoveOnWaypointNetwork>();
        Set(walker, "waypointNetwork", network);
        walker.moveSpeed = 6;
        float reachedEnd = -1, backHome = -1;

        // Frames are stepped one at a time to record the first moment the walker is within 0.1 of
        // the end, and after that of the origin.
        for (int i = 0; i < 120; i++)
        {
            Engine.Frame();
            float toEnd = Vector3.Distance(walker.transform.position, network.waypoints[2].position);
            if (reachedEnd < 0 && toEnd <= 0.1f) reachedEnd = Time.time;
            if (reachedEnd > 0 && backHome < 0 && walker.transform.position.magnitude <= 0.1f) backHome = Time.time;
        }

        // The return covers the full four units, about 0.67 s at speed 6, which is the gap between
        // the two windows.
        Assert.InRange(reachedEnd, 0.6f, 0.75f);
        Assert.InRange(backHome, 1.3f, 1.5f);
    }

    [Fact]
    public void L4_PausedMoverHoldsUntilResumedAndASwitchedWalkerTakesTheNewNetwork()
    {
        var network = Obj("network").AddComponent<WaypointNetwork>();
        network.waypoints.Add(Obj("far", new Vector3(10, 0, 0)).transform);
        var walker = Obj("walker").AddComponent<MoveOnWaypointNetwork>();
        Set(walker, "waypointNetwork", network);
        // The walker is expected to bring a WaypointNetworkMover on its object, which provides
        // Pause and Resume.
        var mover = walker.GetComponent<WaypointNetworkMover>();

        Engine.RunFrames(30);
        mover.Pause();
        float x = walker.transform.position.x;
        Engine.RunFrames(30);
        // Exact equality: a paused mover must not move at all.
        Assert.Equal(x, walker.transform.position.x);
        mover.Resume();
        Engine.RunFrames(30);

        // The 30 resumed frames (0.5 s) are expected to add about one unit.
        Assert.InRange(walker.transform.position.x, x + 0.9f, x + 1.1f);
        var home = Obj("home").AddComponent<WaypointNetwork>();
        home.waypoints.Add(Obj("start", new Vector3(-1, 0, 0)).transform);
        // Switching to a one-point network at x = -1 must turn the walker back there within 120
        // frames.
        walker.SetWaypointNetwork(home);
        Engine.RunFrames(120);
        Assert.InRange(walker.transform.position.x, -1.1f, -0.9f);
    }

    [Fact]
    public void L4_WalkerOfNetworksSwitchedOffAndOnWalksOnce()
    {
        var network = Obj("network").AddComponent<WaypointNetwork>();
        network.waypoints.Add(Obj("far", new Vector3(10, 0, 0)).transform);
        var walker = Obj("walker", active: false).AddComponent<MoveOnWaypointNetworks>();
        // Set returns the walker, so moveSpeed 2 is set in the same statement.
        Set(walker, "waypointNetworks", new[] { network }).moveSpeed = 2;
        walker.gameObject.SetActive(true);

        Engine.RunFrames(30);
        // Disabling and re-enabling must not start a second walk; 60 frames at speed 2 should
        // reach about x = 2 and no further.
        walker.enabled = false;
        walker.enabled = true;
        Engine.RunFrames(30);

        Assert.InRange(walker.transform.position.x, 1.9f, 2.1f);
    }

    [Fact]
    public void L5_AreaClampsOrWrapsAMover()
    {
        var area = Obj("area");
        area.tag = "PlayArea";
        var box = Box(area, new Vector3(10, 10, 10));
        var kept = Managed<LimitMovementWithinArea>("kept", l => Set(l, "playAreaTag", new TagPicker { tag = "PlayArea" }), new Vector3(3, 0, 0));
        var wrapped = Managed<TeleportToScreenOpposite>("wrapped", t => Set(Set(t, "playArea", box), "invertX", true), new Vector3(4, 0, 0));
        foreach (var go in new[] { kept.gameObject, wrapped.gameObject })
        {
            var move = go.AddComponent<SimpleMoveDirection>();
            (move.direction, move.moveSpeed) = (SimpleMoveDirection.Direction.Right, 6);
        }

        Engine.RunFrames(30);

        // At 6/60 = 0.1 units per frame, kept is held at x = 5.1 instead of reaching x = 6.
        Near(new Vector3(5.1f, 0, 0), kept.transform.position);
        // wrapped starts at 4 and is expected to reappear at -4.9 once it leaves the area, with
        // invertX set, and then travel 18 more frames at 0.1 units each.
        Near(new Vector3(-4.9f + 18 * 0.1f, 0, 0), wrapped.transform.position);
    }
}
