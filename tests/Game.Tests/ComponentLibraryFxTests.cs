using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CardGameUIEffect;
using HeathenEngineering.UX.Samples;
using MS.BezierCurve;
using MS.Discord;
using MS.Effects;
using MS.Manager;
using MS.Serialization;
using MS.Utility;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static SceneKit;

/// <summary>The component library's effects, animator, sound, time, curves, card fan, webhook, save files, weighted choice, sprite helpers and event bus (L11-L14, L20-L24, L26, L28).</summary>
public class ComponentLibraryFxTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Engine.Reset runs before every test and clears
    /// the shared static engine.
    /// </summary>
    public ComponentLibraryFxTests() => Engine.Reset();

    /// <summary>A behaviour with the public fields a field changer sets.</summary>
    public class Gauge : MonoBehaviour
    {
        public int hp;
        public float speed;
        public bool open;
        public List<CardInfo> pile;
        /// <summary>
        /// Stores the list and adds one to hp, so hp counts the calls; the event bus test uses this
        /// to see how often the listener ran.
        /// </summary>
        public void InitDrawPile(List<CardInfo> cards) => (pile, hp) = (cards, hp + 1);
    }

    /// <summary>
    /// Compares by distance so float error from the transform and curve maths stays within the
    /// tolerance.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        => Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");

    [Fact]
    public void L11_OneCallPlaysEveryPartNowOrAfterItsDelay()
    {
        // shown starts inactive and is switched on; hidden starts active, and its container, which
        // has no state set, switches it off after 0.5 s.
        GameObject shown = Obj("shown", active: false), hidden = Obj("hidden");
        // Box gives the object a collider; its container has no delay and no state, so the
        // collider is disabled at once.
        var wall = Box(Obj("wall"), Vector3.one);
        var gauge = Obj("gauge").AddComponent<Gauge>();
        var sparks = Obj("sparks").AddComponent<ParticleSystem>();
        int events = 0;
        var action = new UnityEvent();
        action.AddListener(() => events++);
        var fx = Fx();
        fx.objectsActivator.objectsActivation = new[] { new ObjectsContainer { objects = new[] { shown }, state = true }, new ObjectsContainer { objects = new[] { hidden }, delay = 0.5f } };
        fx.collidersActivator.collidersActivation = new[] { new CollidersContainer { colliders = new Collider[] { wall } } };
        fx.behavioursActivator.behavioursActivation = new[] { new BehavioursContainer { behaviours = new MonoBehaviour[] { gauge }, delay = 0.5f } };
        (fx.unityEvents.active, fx.unityEvents.actions) = (true, new[] { new UnityActionContainer { action = action }, new UnityActionContainer { action = action, delay = 0.5f } });
        // hp is lerped from 0 to 10 over 1 s, speed jumps to 2.5 after 0.5 s, and open is set at
        // once.
        fx.fieldChangers.fieldChangers = new[]
        {
            new FieldChanger { behaviour = gauge, field = "hp", intValue = 10, lerp = true, duration = 1 },
            new FieldChanger { behaviour = gauge, field = "speed", floatValue = 2.5f, delay = 0.5f },
            new FieldChanger { behaviour = gauge, field = "open", boolValue = true },
        };
        fx.particles.particleEmitters = new[] { new ParticleEmitter { particleSystem = sparks, quantityToEmit = 5 } };
        var host = Obj("host", active: false).AddComponent<OnEnableFx>();
        Set(host, "enableFx", fx);
        // Enabling the host is what plays the bundle.
        host.gameObject.SetActive(true);

        // 15 frames are 0.25 s. Every undelayed part has run, and the lerp is a quarter through:
        // 10 × 0.25 = 2.5, so hp is 2 or 3 by rounding and start frame. Nothing delayed has
        // happened yet.
        Engine.RunFrames(15);
        Assert.True(shown.activeSelf && hidden.activeSelf && !wall.enabled && gauge.enabled && gauge.open);
        Assert.InRange(gauge.hp, 2, 3);
        // One of the two queued events has fired, speed is still unchanged, and the five particles
        // were emitted at once.
        Assert.Equal((1, 0f, 5), (events, gauge.speed, sparks.particleCount));
        // 75 frames in all are 1.25 s, past the 0.5 s delays and the end of the 1 s lerp, so hp
        // has reached 10.
        Engine.RunFrames(60);

        Assert.False(hidden.activeSelf || gauge.enabled);
        Assert.Equal((2, 2.5f, 10), (events, gauge.speed, gauge.hp));
    }

    [Fact]
    public void L11_TimedPlayerTakesTurnsAndADictionaryFindsBundlesByName()
    {
        var lamps = Enumerable.Range(0, 2).Select(i => Obj("lamp" + i, active: false)).ToArray();
        var bursts = lamps.Select(lamp =>
        {
            var fx = Fx();
            fx.objectsActivator.objectsActivation = new[] { new ObjectsContainer { objects = new[] { lamp }, state = true } };
            return fx;
        }).ToArray();
        var timed = Obj("timed", active: false).AddComponent<TimedFxPlayer>();
        // updateTime 0.5 spaces the two bursts half a second apart.
        timed.updateTime = 0.5f;
        Set(timed, "fxs", bursts);
        var named = Obj("named", active: false).AddComponent<FxDictionary>();
        named.fxes = new[] { new FxDictionary.FxData { name = "first", fx = bursts[0] } };
        timed.gameObject.SetActive(true);
        named.gameObject.SetActive(true);

        // 31 frames are about 0.52 s, which is enough for one burst but not for the second, 0.5 s
        // later; by 61 frames both lamps are on.
        Engine.RunFrames(31);
        Assert.Single(lamps, l => l.activeSelf);
        Engine.RunFrames(30);

        Assert.All(lamps, l => Assert.True(l.activeSelf));
        // The dictionary, filled when named was enabled, returns the very bundle registered under
        // first.
        Assert.Same(bursts[0], named.fxDictionary["first"]);
    }

    [Fact]
    public void L12_AnimatorPartsPlayStatesSetParametersWeighLayersAndSwapControllers()
    {
        var animator = Obj("hero").AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController
        {
            layers = new[] { "Base Layer", "Upper" },
            animationClips = new[] { new AnimationClip { name = "Idle" }, new AnimationClip { name = "Wave", layer = 1, length = 0.5f } },
        };
        int H(string name) => Animator.StringToHash(name);
        AnimatorState State(string name, float delay = 0) => new AnimatorState { animator = animator, stateName = name, delayAnimation = delay };
        var fx = Fx();
        fx.animations.animatorStates = new[] { State("Idle"), State("Wave", 0.5f) };
        // Set fills the layer's layerName and returns the layer, so it fits in the array; Upper is
        // layer index 1 in the controller.
        fx.animatorLayers.animatorLayers = new[] { Set(new AnimatorLayer { animator = animator, layerWeight = 0.3f }, "layerName", "Upper") };
        fx.animatorParameters.animatorParametersSets = new[] { new AnimatorParametersSet
        {
            setBool = new AnimatorBoolParameter { animator = animator, parameterHash = H("Armed"), value = true },
            setTrigger = new AnimatorTriggerParameter { animator = animator, parameterHash = H("Jump"), value = true },
            setInt = new AnimatorIntParameter { animator = animator, parameterHash = H("Combo"), value = 3 },
            setFloat = new AnimatorFloatParameter { animator = animator, parameterName = "Speed" },
        } };
        var later = new AnimatorPlayer { animatorStates = new[] { State("Idle") } };
        var swap = new AnimatorOverrideController();
        var toggle = Obj("toggle").AddComponent<ToggleSetAnimatorBoolean>();
        (toggle.animator, toggle.booleanName) = (animator, "Shield");

        fx.Play();
        // Playing the bundle starts Idle on layer 0 at once; layer 1 reads hash 0 until the
        // delayed Wave starts.
        Assert.Equal(H("Idle"), animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
        Assert.Equal(0, animator.GetCurrentAnimatorStateInfo(1).shortNameHash);
        // 31 frames pass the 0.5 s delay, so Wave now runs on layer 1 and the other parts have
        // applied; Speed was given no value, so it reads 0.
        Engine.RunFrames(31);
        Assert.Equal(H("Wave"), animator.GetCurrentAnimatorStateInfo(1).shortNameHash);
        Assert.Equal(0.3f, animator.GetLayerWeight(1));
        Assert.Equal((true, true, 3, 0f), (animator.GetBool(H("Armed")), animator.GetBool(H("Jump")), animator.GetInteger(H("Combo")), animator.GetFloat(H("Speed"))));
        // Run is played by hand, and then a delayed player is started to bring Idle back.
        animator.Play(H("Run"));
        toggle.StartCoroutine(later.PlayDelayed(new WaitForSeconds(0.25f)));
        // After 25 frames Run still holds; by 35 frames the delayed player has played Idle.
        Engine.RunFrames(25);
        Assert.Equal(H("Run"), animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
        Engine.RunFrames(10);
        Assert.Equal(H("Idle"), animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
        toggle.SetBoolean(true);
        new AnimatorSwapper { animator = animator, newAnimator = swap }.Swap();

        Assert.True(animator.GetBool(H("Shield")));
        Assert.Same(swap, animator.runtimeAnimatorController);
    }

    [Fact]
    public void L12_WaitsEndWhenThePlayedStatesEnd()
    {
        var animator = Obj("hero").AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController
        {
            layers = new[] { "Base Layer", "Upper" },
            animationClips = new[] { new AnimationClip { name = "Idle", length = 0.25f }, new AnimationClip { name = "Wave", layer = 1, length = 0.5f } },
        };
        AnimatorState State(string name, float delay = 0) => new AnimatorState { animator = animator, stateName = name, delayAnimation = delay };
        var host = Obj("host").AddComponent<ToggleSetAnimatorBoolean>();
        // Runs the wait as a coroutine on host, steps frames until it finishes, and returns the
        // scaled time that passed, up to a few frames late.
        float Waited(IEnumerator wait)
        {
            float start = Time.time, end = -1;
            IEnumerator Then() { yield return wait; end = Time.time; }
            host.StartCoroutine(Then());
            while (end < 0) Engine.Frame();
            return end - start;
        }

        // Wave waits its 0.5 s delay and then its 0.5 s length, 1 s in all.
        Assert.InRange(Waited(State("Wave", 0.5f).PlayAndWaitForAnimationEnd()), 1f, 1.05f);
        // The player waits for its longest state: Idle's 0.5 s delay plus 0.25 s gives 0.75 s,
        // against Wave's 0.5 s.
        Assert.InRange(Waited(new AnimatorPlayer { animatorStates = new[] { State("Idle", 0.5f), State("Wave") } }.PlayAndWaitForAnimationEnd()), 0.75f, 0.8f);
        var either = new AnimatorPlayer { playRandom = true, animatorStates = new[] { State("Idle"), State("Wave") } };
        for (int i = 0; i < 6; i++)
        {
            animator.Play(Animator.StringToHash("Run"), 0);
            animator.Play(Animator.StringToHash("Nod"), 1);
            float waited = Waited(either.PlayAndWaitForAnimationEnd());
            bool waved = animator.GetCurrentAnimatorStateInfo(1).shortNameHash == Animator.StringToHash("Wave");
            // Exactly one of the two states played, and the wait matches its clip: 0.5 s for Wave,
            // 0.25 s for Idle.
            Assert.NotEqual(waved, animator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("Idle"));
            Assert.InRange(waited, waved ? 0.5f : 0.25f, waved ? 0.55f : 0.3f);
        }
    }

    [Fact]
    public void L13_SoundsPlayInTurnThroughTheManagerOrASourceAndMusicLoops()
    {
        AudioClip Clip(string name) => new AudioClip { name = name };
        // With playRandom off, the clips play in turn and wrap back to the first.
        var steps = new SoundPlayer { playRandom = false, sounds = new[] { Clip("step1"), Clip("step2") } };
        var speaker = Obj("speaker").AddComponent<AudioSource>();
        // boom bypasses the sound manager and plays on speaker after a 0.5 s delay.
        var boom = new SoundPlayer { useSoundManager = false, audioSource = speaker, sounds = new[] { Clip("boom") }, delay = 0.5f };
        var fx = Fx();
        fx.sounds = steps;

        var heard = Heard(() =>
        {
            // The bundle's Play and the two direct calls share steps, so they give step1, step2
            // and then step1 again.
            fx.Play();
            steps.Play();
            steps.Play();
            boom.Play();
            SoundManager.Instance.SetBGM(Clip("theme"), 0.5f);
            // 20 frames are 0.33 s, which ends before boom's delay, so boom is absent from the
            // first log.
            Engine.RunFrames(20);
            SoundManager.Instance.PauseAudio();
        });
        // Keeps the text after the [audio] tag and the space that follows it.
        var played = heard.Split('\n').Where(l => l.Contains("[audio]")).Select(l => l.Substring(l.IndexOf("[audio]") + 8).Trim());

        Assert.Equal(new[] { "SoundManager plays once step1", "SoundManager plays once step2", "SoundManager plays once step1", "SoundManager plays looping theme" }, played);
        Assert.False(SoundManager.Instance.GetComponent<AudioSource>().isPlaying);
        // 15 more frames pass 0.5 s in all, so boom is now heard on its own source.
        Assert.Contains("speaker plays once boom", Heard(() => Engine.RunFrames(15)));
    }

    [Fact]
    public void L14_ShakeJittersInScaledTimeWhileSlowMotionAndPauseHoldTheClock()
    {
        var start = new Vector3(1, 2, 3);
        var cam = Obj("camera", start).transform;
        var fx = Fx();
        // The offsets keep the test's farthest check: with sizes of 0.5 to 1 on x and y, each
        // jitter lies between √0.5 ≈ 0.71 and √2 ≈ 1.41 from the start.
        fx.shake.shakes = new[] { new Shake { objectsToShake = new[] { cam }, duration = 0.5f, xStrenght = new Vector2(0.5f, 1), yStrenght = new Vector2(-1, -0.5f) } };
        // Slow motion lasts 0.5 s of real time: frame 90 is back at scale 1, while 0.5 s of scaled
        // time at 0.25 would take 120 frames.
        fx.slowMotion.slowMotionFxs = new[] { new SlowMotionFx { duration = 0.5f, slowMotionTime = 0.25f } };
        float farthest = 0;
        int lastMoved = 0;

        fx.Play();
        for (int frame = 1; frame <= 90; frame++)
        {
            Engine.Frame();
            if (frame == 28) Assert.Equal(0.25f, Time.timeScale);
            if (cam.position != start) (lastMoved, farthest) = (frame, Math.Max(farthest, Vector3.Distance(start, cam.position)));
        }
        Assert.Equal(1f, Time.timeScale);
        // The shake runs in scaled time. The first 30 frames give it only 0.125 s, and the
        // remaining 0.375 s takes about 23 more frames, so the camera stops moving near frame 53.
        Assert.InRange(lastMoved, 50, 60);
        Assert.InRange(farthest, 0.7f, 1.42f);
        // When the shake is done, the camera is back exactly at its start.
        Assert.Equal(start, cam.position);

        var pause = Obj("pause menu").AddComponent<PauseGameWhileActive>();
        Engine.Frame();
        Assert.Equal(0f, Time.timeScale);
        pause.gameObject.SetActive(false);
        // After the pause object is deactivated, the scale stays at 0 for more than 5 frames and
        // is back to 1 by the 7th.
        Engine.RunFrames(5);
        Assert.Equal(0f, Time.timeScale);
        Engine.RunFrames(2);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void L20_ObjectsSitAlongTheCurveFacingItsWayAndFollowItsPoints()
    {
        var curveObject = Obj("curve", active: false);
        var curve = curveObject.AddComponent<BezierCurve>();
        (curve.startPoint, curve.controlPointStart, curve.controlPointEnd, curve.endPoint) =
            (Obj("A").transform, Obj("B", new Vector3(0, 2, 0)).transform, Obj("C", new Vector3(4, 2, 0)).transform, Obj("D", new Vector3(4, 0, 0)).transform);
        // The curve is cubic, with A at the origin, B at (0,2,0), C at (4,2,0) and D at (4,0,0);
        // the arrows sit at t 0, 0.5 and 1.
        var arrows = new[] { 0f, 0.5f, 1f }.Select(at => new BezierCurveRenderer.BezierRenderObject { transform = Obj("arrow").transform, positionInBazier = at }).ToArray();
        var line = curveObject.AddComponent<BezierCurveRenderer>();
        (line.bezierRenderObjects, line.rotateDirection) = (arrows, BezierCurveRenderer.RotateDirection.Right);
        curveObject.SetActive(true);

        Engine.Frame();
        Near(Vector3.zero, arrows[0].transform.position);
        // At t = 0.5 the weights are 1/8, 3/8, 3/8 and 1/8, giving (0 + 0 + 1.5 + 0.5, 0 + 0.75 +
        // 0.75 + 0) = (2, 1.5).
        Near(new Vector3(2, 1.5f, 0), arrows[1].transform.position);
        // The tangent there is 3 × (0.25 × (0,2) + 0.5 × (4,0) + 0.25 × (4,−2)) = (9,0), so with
        // RotateDirection.Right the arrow's right axis points along +x.
        Near(Vector3.right, arrows[1].transform.right, 0.11f);
        // A moved point is picked up on the next frame, so the end arrow follows D to (8,0,0).
        curve.endPoint.position = new Vector3(8, 0, 0);
        Engine.Frame();
        Near(new Vector3(8, 0, 0), arrows[2].transform.position);
        line.ToggleRenderers(false);

        Assert.DoesNotContain(arrows, a => a.transform.gameObject.activeSelf);
    }

    [Fact]
    public void L21_HandFansItsCardsAroundItsCentreAndLeavesAHeldCard()
    {
        // A card speed of 1000 lets every card reach its fanned place within the two frames run
        // below.
        var hand = Obj("hand", new Vector3(0, -3, 0)).AddComponent<FanningCards>();
        (hand.cardMoveSpeed, hand.oddBeforeMidcardsSpacing, hand.oddPastMidCardsSpacing) = (1000, new Vector3(0.05f, 0, 0), new Vector3(0.05f, 0, 0));
        (hand.oddBeforeMidextraRotation, hand.oddPastMidExtraRotation) = (new Vector3(0, 0, -10), new Vector3(0, 0, -10));
        var cards = Enumerable.Range(0, 3).Select(i => Obj("card" + i, new Vector3(0, 5, 0), parent: hand.transform)).ToArray();
        foreach (var card in cards) card.tag = "Card";
        // Beginning a drag on card 2 marks it as held, so the fan leaves it out and does not move
        // it.
        cards[2].AddComponent<ButtonEvents>().OnBeginDrag(null);

        Engine.RunFrames(2);

        // These are the two cards left in the fan: the first sits 0.96 left of the hand's centre,
        // tilted 10 degrees about z, and the second sits at the centre.
        Near(new Vector3(-0.96f, -3, 0), cards[0].transform.position);
        Near(new Vector3(0, -3, 0), cards[1].transform.position);
        Near(new Vector3(0, 0, 10), cards[0].transform.eulerAngles);
        // The held card stays at y 5 relative to the hand's y of −3, which is world (0,2,0).
        Near(new Vector3(0, 2, 0), cards[2].transform.position);
    }

    [Fact]
    public void L22_WebhookPostsSubjectAndMessageAndReportsHowItWent()
    {
        // Servers runs a local HTTP listener for the tests: /webhook reports success, and the
        // /missing path below reports failure.
        string url = $"http://127.0.0.1:{Servers.Port}/webhook";
        var hook = new DiscordWebhook { webhookUrl = url, subject = "Bug", message = "The door sticks" };
        var outcomes = new List<string>();

        var heard = Heard(() =>
        {
            hook.SendMessage(() => outcomes.Add("sent"), () => outcomes.Add("failed"));
            // Three frames give each request time to complete before the next one starts.
            Engine.RunFrames(3);
            hook.SendMessage(url + "/missing", "Bug", "again", () => outcomes.Add("sent"), () => outcomes.Add("failed"));
            Engine.RunFrames(3);
        });

        Assert.Equal(new[] { "sent", "failed" }, outcomes);
        // The listener logged a body made of the subject, a blank line and then the message.
        Assert.Contains("[webhook] Bug\n\nThe door sticks", heard);
    }

    [Fact]
    public void L23_SavedFileLoadsBackUntilItIsDeleted()
    {
        string root = Directory.CreateTempSubdirectory("saves").FullName;
        var decks = new Dictionary<string, int[]> { ["Fire"] = new[] { 2, 5, 12 }, ["Ice"] = new int[0] };

        // Files go under a Data folder inside the given root, as the File.Exists check shows.
        OdinSerializer.Save(decks, DataFormat.Binary, "decks.bin", root);
        var loaded = OdinSerializer.Load<Dictionary<string, int[]>>(DataFormat.Binary, "decks.bin", root);
        Assert.Equal(decks, loaded);
        Assert.True(File.Exists(Path.Combine(root, "Data", "decks.bin")));
        OdinSerializer.DeleteSaveFile("decks.bin", root);
        // After the file is deleted, Load gives null rather than throwing.
        Assert.Null(OdinSerializer.Load<Dictionary<string, int[]>>(DataFormat.Binary, "decks.bin", root));
        OdinSerializer.DeleteDirectory(root);

        Assert.False(Directory.Exists(Path.Combine(root, "Data")));
    }

    [Fact]
    public void L24_BagDrawsInProportionToWeightAndNothingWhenEmpty()
    {
        var bag = new WeightedRandomBag<string>();
        Assert.Null(bag.GetRandom());
        bag.AddEntry("common", 7);
        bag.AddEntry("rare", 2.5);
        // The weights total 10, so the expected shares are 70%, 25%, 5% and 0%. Out of 20000 draws
        // that is about 14000, 5000 and 1000, checked within ±500, ±400 and ±200.
        bag.AddEntry("never", 0);
        bag.AddEntry("epic", 0.5);

        var counts = Enumerable.Range(0, 20000).Select(_ => bag.GetRandom()).GroupBy(x => x).ToDictionary(g => g.Key, g => g.Count());
        bag.clearEntries();

        Assert.InRange(counts["common"], 13500, 14500);
        Assert.InRange(counts["rare"], 4600, 5400);
        Assert.InRange(counts["epic"], 800, 1200);
        Assert.False(counts.ContainsKey("never"));
        Assert.Null(bag.GetRandom());
    }

    [Fact]
    public void L26_GradientTintsASpriteUntilOffAndLayersAndParentsAreSet()
    {
        var gem = Obj("gem", active: false);
        var sprite = gem.AddComponent<SpriteRenderer>();
        sprite.color = Color.red;
        var glow = gem.AddComponent<SpriteGradientEffect>();
        // Set returns the object, so both settings chain: speed 0.5, and a gradient from opaque
        // black at 0 to white at 1.
        Set(Set(glow, "effectSpeed", 0.5f), "gradient", new Gradient { colorKeys = new[] { new GradientColorKey(new Color(0, 0, 0, 1), 0), new GradientColorKey(Color.white, 1) } });
        var holder = Obj("holder", new Vector3(1, 1, 1));
        // loose is created inactive at local (2,0,0) under holder at (1,1,1), so its world
        // position is (3,1,1).
        var loose = Obj("loose", new Vector3(2, 0, 0), false, holder.transform);
        loose.AddComponent<ClearParent>();
        gem.SetActive(true);
        loose.SetActive(true);

        Engine.RunFrames(60);
        // 60 frames are 1 s; at effectSpeed 0.5 that is gradient time 0.5, halfway from black to
        // white, so green is 0.5.
        Assert.Equal(0.5f, sprite.color.g, 3);
        // Disabling the effect restores the red the sprite had before it started.
        glow.enabled = false;
        new SpriteLayer("Default", 4).SetLayer(sprite);

        Assert.Equal(Color.red, sprite.color);
        Assert.Equal(4, sprite.sortingOrder);
        // ClearParent unparented loose when it became active, and its world position was kept.
        Assert.Null(loose.transform.parent);
        Assert.Equal(new Vector3(3, 1, 1), loose.transform.position);
    }

    [Fact]
    public void L28_EventBusCallsEachListenerOnceAndTheDemoDealsAndHidesItsToast()
    {
        var pile = Obj("pile").AddComponent<Gauge>();
        // Although the same listener is registered twice, the pile is called only once below.
        EventManager.RegisterEvent(Events.InitDrawPile, pile, "InitDrawPile");
        EventManager.RegisterEvent(Events.InitDrawPile, pile, "InitDrawPile");
        // The demo hand sends its own card list on InitDrawPile, which reaches the pile.
        var hand = Obj("hand").AddComponent<HandController>();
        var toast = Obj("toast").AddComponent<ToastController>();
        toast.duration = 0.5f;

        // After 20 frames (0.33 s) the toast is still shown; the 15 more frames that follow pass
        // its 0.5 s duration.
        Engine.RunFrames(20);
        Assert.True(toast.gameObject.activeSelf);
        Engine.RunFrames(15);
        // Unregistering succeeds, so the trigger with an empty list below no longer reaches the
        // pile.
        Assert.True(EventManager.UnRegisterEvent(Events.InitDrawPile, pile, "InitDrawPile"));
        EventManager.TriggerEvent(Events.InitDrawPile, new List<CardInfo>());

        Assert.False(toast.gameObject.activeSelf);
        // hp of 1 and the hand's own 15-card list show that the pile received only the hand's
        // single call.
        Assert.Equal(1, pile.hp);
        Assert.Equal(15, pile.pile.Count);
        Assert.Same(hand.cardInfos, pile.pile);
        Assert.Equal((90f, 270f), (Utils.GetAngleByVector(-1, 0), Utils.GetAngleByVector(1, 0)));
    }
}
