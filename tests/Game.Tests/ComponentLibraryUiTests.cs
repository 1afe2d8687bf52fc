/*
 * Exercises the component library's UI helpers in the test engine, from panel stacking and
 * selection through fading, buttons, sliders, text, countdowns, tooltips and queued prompts to the
 * UI Extensions samples. Each test creates components on inactive objects where fields must be set
 * before activation and wires them by field name through Set. It then drives them by calling
 * pointer and click handlers directly or by running frames. Effects come from FxPlayer bundles
 * built by Toggles that switch objects, so an effect having played shows up in activeSelf. The
 * constructor resets the engine before each test.
 */
using System.Collections.Generic;
using System.Linq;
using MS.Tooltip;
using MS.UI;
using MS.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using static SceneKit;

/// <summary>The component library's UI helpers: panels, selection, highlight, buttons, sliders, text, countdown, tooltips, prompts and the UI Extensions examples (L15-L19, L27).</summary>
public class ComponentLibraryUiTests
{
    public ComponentLibraryUiTests() => Engine.Reset();

    /// <summary>A bundle that switches objects on or off.</summary>
    static FxPlayer Toggles(bool state, params GameObject[] objects)
    {
        var fx = Fx();
        // One container: every listed object is set to the single given state when the bundle
        // plays.
        fx.objectsActivator.objectsActivation = new[] { new ObjectsContainer { objects = objects, state = state } };
        return fx;
    }

    [Fact]
    public void L15_PanelsOpenInFrontCloseFromTheFrontAndSelectionFollows()
    {
        // The EventSystem's current selection is what the panel manager is expected to steer.
        var events = Obj("EventSystem").AddComponent<EventSystem>();
        // Built inactive so panelToOpenOnLastCancel is set before the manager wakes and makes its
        // first selection.
        var manager = Obj("ui", active: false).AddComponent<UiManager>();
        var title = Obj("title", active: false).AddComponent<UiPanel>();
        Set(manager, "panelToOpenOnLastCancel", title);
        // The test adds no UiPanel to menu; the call on it further down expects the manager to
        // have given it one.
        var menu = Obj("menu", parent: manager.transform);
        var play = Obj("play", parent: menu.transform).AddComponent<UiSelect>();
        var glow = Obj("glow", active: false);
        var options = Obj("options", active: false, parent: manager.transform).AddComponent<UiPanel>();
        Set(Set(options, "openFx", Toggles(true, glow)), "closeFx", Toggles(false, glow));
        var back = Obj("back", parent: options.transform).AddComponent<UiSelect>();
        manager.gameObject.SetActive(true);

        // On activation the first selectable in the front panel, play, is selected.
        Assert.Same(play.gameObject, events.currentSelectedGameObject);
        manager.OpenPanel(options);
        // Opening options plays its openFx, turning glow on, and moves it to sibling index 1, the
        // front of the manager's two children.
        Assert.True(glow.activeSelf && options.transform.GetSiblingIndex() == 1);
        Assert.Same(back.gameObject, events.currentSelectedGameObject);
        Engine.Frame();
        // The cleared selection is expected to be restored within a frame to the focused panel's
        // button.
        events.SetSelectedGameObject(null);
        Engine.Frame();
        Assert.Same(back.gameObject, events.currentSelectedGameObject);
        // Closing the front panel runs its closeFx and hands the selection back to play.
        manager.CloseFocusPanel();
        Engine.Frame();
        Assert.False(options.gameObject.activeSelf || glow.activeSelf);
        Assert.Same(play.gameObject, events.currentSelectedGameObject);
        manager.OpenPanel(options);
        // A pointer press on the menu brings it in front of options.
        menu.GetComponent<UiPanel>().OnPointerDown(null);
        Assert.Equal(1, menu.transform.GetSiblingIndex());
        manager.CloseFocusPanel();
        manager.CloseFocusPanel();
        Assert.False(menu.activeSelf || options.gameObject.activeSelf || title.gameObject.activeSelf);
        // After two closes have emptied the stack, this third close is expected to open
        // panelToOpenOnLastCancel.
        manager.CloseFocusPanel();

        Assert.True(title.gameObject.activeSelf);
    }

    [Fact]
    public void L15_GroupKeepsOneItemHighlightedAndTellsWhich()
    {
        var group = Obj("characters", active: false).AddComponent<HighlightGroupManager>();
        var items = Enumerable.Range(0, 3).Select(i =>
        {
            var go = Obj("item" + i, parent: group.transform);
            var item = go.AddComponent<SelectionHighlight>();
            var image = go.AddComponent<Image>();
            image.color = Color.white;
            // Each item gets a frame child shown only while selected, and an image tinted yellow
            // when selected and white otherwise.
            Set(Set(Set(item, "highlight", Obj("frame", parent: go.transform)), "image", image), "imageHighlightColor", Color.yellow);
            return item;
        }).ToArray();
        var outline = items[2].gameObject.AddComponent<Outline>();
        outline.effectDistance = new Vector2(1, 1);
        // Item 2 also widens its outline by 2 when selected, so (1, 1) becomes (3, 3) and goes
        // back on deselection.
        Set(Set(items[2], "hightlightWithOutline", true), "outlinehighlightSizeIncrease", 2);
        var chosen = new List<SelectionHighlight>();
        group.OnHighlightSelectionChanged += (sender, args) => chosen.Add(args.selectionHighlightChanged);
        group.gameObject.SetActive(true);
        group.AddChildren();

        items[0].OnPointerClick(null);
        // Clicking item 2 after item 0 must leave only item 2 selected.
        items[2].OnPointerClick(null);
        Assert.Equal(new[] { false, false, true }, items.Select(i => i.IsSelected));
        Assert.Equal(new[] { false, false, true }, items.Select(i => i.transform.GetChild(0).gameObject.activeSelf));
        Assert.Equal(new[] { Color.white, Color.white, Color.yellow }, items.Select(i => i.GetComponent<Image>().color));
        Assert.Equal(new Vector2(3, 3), outline.effectDistance);
        items[1].OnPointerClick(null);
        group.UnselectAll();

        // Each click adds exactly one event; UnselectAll adds none.
        Assert.Equal(new[] { items[0], items[2], items[1] }, chosen);
        Assert.Equal(new Vector2(1, 1), outline.effectDistance);
        Assert.False(group.HasBeenSelected || items.Any(i => i.IsSelected));
    }

    [Fact]
    public void L15_FaderFadesOutAfterThePointerLeavesAndBackInWhenItReturns()
    {
        var panel = Obj("hud", active: false);
        var group = panel.AddComponent<CanvasGroup>();
        var fader = panel.AddComponent<CanvasGroupFader>();
        (fader.fadeOnCursorExit, fader.fadingStartDelayOnExit, fader.fadeDuration, fader.fadedTransparency) = (true, 0.5f, 0.5f, 0.2f);
        var selected = Obj("chosen", active: false);
        selected.AddComponent<SelectionHighlight>();
        selected.AddComponent<OnEnableHighlight>();
        panel.SetActive(true);
        selected.SetActive(true);

        fader.OnPointerExit(null);
        // Twenty-nine frames are just short of the 0.5 s delay, so alpha is still 1.
        Engine.RunFrames(29);
        Assert.Equal(1f, group.alpha);
        // By frame 61 both the delay and the full 30-frame fade have passed.
        Engine.RunFrames(32);
        Assert.Equal(0.2f, group.alpha, 3);
        fader.OnPointerEnter(null);
        Engine.RunFrames(15);
        // Fifteen frames are half the 0.5 s fade back in: 0.2 + (1 − 0.2) × 0.5 = 0.6.
        Assert.Equal(0.6f, group.alpha, 1);

        // OnEnableHighlight is expected to select its highlight when the object is switched on.
        Assert.True(selected.GetComponent<SelectionHighlight>().IsSelected);
    }

    /// <summary>
    /// Adds the Button first and T after it on an inactive object, so the Button exists before T is
    /// added and T's fields can be set before the object is switched on.
    /// </summary>
    static T ButtonWith<T>(string name) where T : Component
    {
        var go = Obj(name, active: false);
        go.AddComponent<Button>();
        return go.AddComponent<T>();
    }

    [Fact]
    public void L16_ButtonsPlayFxToggleOpenLinksAndQuitBehindTheFade()
    {
        var lamp = Obj("lamp", active: false);
        var fxButton = ButtonWith<PlayFxButton>("fx");
        var burst = Toggles(true, lamp);
        int plays = 0;
        var played = new UnityEngine.Events.UnityEvent();
        played.AddListener(() => plays++);
        (burst.unityEvents.active, burst.unityEvents.actions) = (true, new[] { new UnityActionContainer { action = played } });
        Set(fxButton, "fx", burst);
        var toggle = ButtonWith<ToggleButton>("sound");
        var knob = Obj("knob").AddComponent<Image>();
        Sprite on = new Sprite { name = "on" }, off = new Sprite { name = "off" };
        var swap = new ToggleButton.SpriteSwap { image = knob, onSprite = on, offSprite = off };
        // onMovePoint sits at x = 20; switching on is expected to move the knob there.
        Set(swap, "onMovePoint", Obj("right", new Vector3(20, 0, 0)).transform);
        Set(Set(toggle, "spriteSwaps", new[] { swap }), "isOnFx", Toggles(true, lamp));
        Set(toggle, "isOffFx", Toggles(false, lamp));
        var link = ButtonWith<OpenUrlButton>("site");
        Set(link, "url", $"http://127.0.0.1:{Servers.Port}/uploads/logo.png");
        var sfx = Obj("SFXManager", active: false).AddComponent<SFXManager>();
        var sfxSource = sfx.gameObject.AddComponent<AudioSource>();
        // One AudioSource serves both slots; the click clip is what buttons are expected to play
        // through SFXManager.
        Set(Set(Set(sfx, "sfxAudioSource", sfxSource), "bgMusicAudioSource", sfxSource), "buttonClickSFX", new AudioClip { name = "click" });
        var quit = ButtonWith<QuitGameButton>("quit");
        var plain = ButtonWith<UiButtonFunction>("plain");
        foreach (var c in new Component[] { fxButton, toggle, link, sfx, quit, plain }) c.gameObject.SetActive(true);
        void Click(Component c) => c.GetComponent<Button>().onClick.Invoke();
        int taps = 0;
        plain.Button.onClick.AddListener(() => taps++);
        // Cycling enabled checks that re-enabling does not double the click handling: one click
        // must still give exactly one tap.
        plain.enabled = false;
        plain.enabled = true;
        Click(plain);

        // The fx button is likewise cycled off and on before its single click, and plays must be
        // 1.
        fxButton.gameObject.SetActive(false);
        fxButton.gameObject.SetActive(true);
        Click(fxButton);
        Assert.True(lamp.activeSelf && plays == 1 && taps == 1);
        Click(toggle);
        // Switching on swaps the sprite, moves the knob to onMovePoint and runs isOnFx, which
        // lights the lamp.
        Assert.True(toggle.IsOn && knob.sprite == on && knob.transform.position == new Vector3(20, 0, 0));
        Click(toggle);
        Assert.True(!toggle.IsOn && knob.sprite == off && !lamp.activeSelf);
        var heard = Heard(() =>
        {
            Click(link);
            Engine.Frame();
            Click(quit);
            Engine.RunFrames(20);
            // The quit request is held back past 20 frames, behind the fade, and is expected to be
            // made by frame 40.
            Assert.False(Engine.QuitRequested);
            Engine.RunFrames(20);
        });

        // The link is opened against the local test server and logged with its status code.
        Assert.Contains($"OpenURL http://127.0.0.1:{Servers.Port}/uploads/logo.png -> 200", heard);
        Assert.Contains("SFXManager plays once click", heard);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void L17_SlidersAndScrollbarsEaseToTheirTargetsAndTheCarouselTurns()
    {
        var bar = Obj("health", active: false);
        var slider = bar.AddComponent<Slider>();
        var smooth = bar.AddComponent<SmoothSlider>();
        var mirror = Obj("mirror", active: false).AddComponent<Slider>();
        mirror.maxValue = 10;
        Set(mirror.gameObject.AddComponent<SliderClone>(), "sliderToClone", slider);
        var heard = new List<string>();
        // FloatProperty drives the smooth slider with a maximum of 10; its max and min events are
        // recorded in order.
        var health = new FloatProperty { slider = smooth, max = 10 };
        health.OnMaxValueReached += (s, e) => heard.Add("max");
        health.OnMinValueReached += (s, e) => heard.Add("min");
        var pager = Obj("pager", active: false).AddComponent<ControlSliderUi>();
        var pages = Obj("pages").AddComponent<Scrollbar>();
        GameObject back = Obj("back"), forward = Obj("forward");
        Set(Set(Set(pager, "scrollbar", pages), "backButton", back.AddComponent<Button>()), "forwardButton", forward.AddComponent<Button>());
        var credits = Obj("credits", active: false).AddComponent<Scrollbar>();
        credits.value = 1;
        credits.gameObject.AddComponent<AutomaticScrollbar>();
        var carousel = Obj("carousel", active: false).AddComponent<Carousel>();
        Set(Set(Set(carousel, "nextStartPoint", Obj("next", new Vector3(10, 0, 0)).transform), "previousStartPoint", Obj("previous", new Vector3(-10, 0, 0)).transform), "showPoint", Obj("show").transform);
        carousel.carouselItems = Enumerable.Range(0, 3).Select(i => Obj("item" + i).transform).ToArray();
        foreach (var go in new[] { bar, mirror.gameObject, pager.gameObject, credits.gameObject, carousel.gameObject }) go.SetActive(true);

        Engine.Frame();
        Assert.True(forward.activeSelf && !back.activeSelf);
        // Setting 12, above the maximum of 10, is expected to raise the max event.
        health.Value = 12;
        // Ten forward clicks push the pager scrollbar to 1, where the forward button hides and the
        // back button shows.
        for (int i = 0; i < 10; i++) forward.GetComponent<Button>().onClick.Invoke();
        carousel.NextItem();
        Engine.RunFrames(30);
        // 2.5 after 30 frames means the slider moves toward its target at 5 units per second; the
        // later check uses the same rate.
        Assert.Equal(2.5f, slider.value, 2);
        Assert.Equal(slider.value, mirror.value, 2);
        // The credits scrollbar runs on its own from 1 down to 0.
        Assert.Equal((1f, 0f), (pages.value, credits.value));
        Assert.True(back.activeSelf && !forward.activeSelf);
        // After one NextItem, item 1 sits on the show point, item 0 at the next start point and
        // item 2 at the previous one.
        Assert.Equal(new[] { new Vector3(10, 0, 0), Vector3.zero, new Vector3(-10, 0, 0) }, carousel.carouselItems.Select(t => t.position));
        health.SetToMin();
        // With loop on, two steps back from item 1 wrap around to item 2.
        carousel.PreviousItem();
        carousel.PreviousItem();
        Engine.RunFrames(10);

        Assert.Equal(new[] { "max", "min" }, heard);
        Assert.Equal(Vector3.zero, carousel.carouselItems[2].position);
        // SetToMin starts the slider back down at the same 5 units per second: 10 frames take away
        // 50/60.
        Assert.Equal(2.5f - 50 / 60f, slider.value, 3);
        carousel.loop = false;
        // With loop off, stepping past the last item keeps item 2 shown, and three steps back stop
        // at item 0.
        carousel.NextItem();
        Engine.RunFrames(10);
        Assert.Equal(Vector3.zero, carousel.carouselItems[2].position);
        for (int i = 0; i < 3; i++) carousel.PreviousItem();
        Engine.RunFrames(10);
        Assert.Equal(Vector3.zero, carousel.carouselItems[0].position);
    }

    [Fact]
    public void L17_TextIsCopiedAndShownTheCountdownTicksInRealTimeAndTheLayoutFitsItsRect()
    {
        var score = Obj("score").AddComponent<Text>();
        score.text = "Score: 5";
        var copy = Obj("copy").AddComponent<TextMeshProUGUI>();
        // TextClone copies the legacy Text into the TMP text; the final check shows it also
        // follows changes made after start.
        Set(Set(Obj("clone", active: false).AddComponent<MS.TextClone>(), "fromText", score), "toTmpText", copy).gameObject.SetActive(true);
        var display = Obj("display").AddComponent<Text>().gameObject.AddComponent<TextDisplay>();
        var timer = Obj("timer", active: false);
        var label = timer.AddComponent<TextMeshProUGUI>();
        var countdown = timer.AddComponent<Countdown>();
        (countdown.endMessage, countdown.timeRunningOutThreeshold) = ("Go!", 2);
        var heard = new List<string>();
        countdown.OnCountdownStart += () => heard.Add("start");
        countdown.OnTimeRunningOutThreesholdReached += () => heard.Add("tick");
        countdown.OnCountdownEnd += () => heard.Add("end");
        var box = Obj("box", active: false);
        var element = box.AddComponent<LayoutElement>();
        (element.minWidth, element.minHeight) = (100, 60);
        var fit = box.AddComponent<AdjustLayoutWidth>();
        var rect = (RectTransform)Obj("content").transform;
        // The content is 200 wide and 20 high, against a cap of 180 by 300.
        rect.sizeDelta = new Vector2(200, 20);
        (fit.maxWidth, fit.maxHeight) = (180, 300);
        Set(fit, "rectTransform", rect);
        timer.SetActive(true);
        box.SetActive(true);

        // The label stays hidden until a countdown starts.
        Assert.False(label.enabled);
        countdown.StartCountdown(3);
        // The time scale is zeroed after starting, so the countdown is expected to run on real
        // time.
        Time.timeScale = 0;
        Engine.RunFrames(70);
        // Seventy frames are about 1.17 s of a 3 s countdown, so the label shows 2.
        Assert.Equal(("2", true), (label.text, label.enabled));
        score.text = "Score: 9";
        display.TextDisplayed = "Paused";
        // 120 more frames take the total past 3 s and end the countdown.
        Engine.RunFrames(120);

        Assert.Equal(new[] { "start", "tick", "tick", "end" }, heard);
        Assert.Equal(("Go!", false), (label.text, countdown.IsRunning));
        Assert.Equal("Score: 9", copy.text);
        Assert.Equal("Paused", display.GetComponent<Text>().text);
        // minWidth becomes the content's 200 capped at maxWidth 180; minHeight keeps 60 because
        // the content is only 20 high.
        Assert.Equal((180f, 60f), (element.minWidth, element.minHeight));
    }

    [Fact]
    public void L18_TooltipShowsAfterHoverAtTheMouseAndHidesOnLeaveOrDrag()
    {
        var popup = Obj("popup", active: false);
        var text = Obj("text", parent: popup.transform).AddComponent<TextMeshProUGUI>();
        var manager = Obj("tooltips", active: false).AddComponent<TooltipManager>();
        // The popup is expected at the mouse position plus this offset: (300, 200) + (10, −10) =
        // (310, 190).
        manager.mouseOffset = new Vector3(10, -10, 0);
        Set(Set(Set(Set(manager, "tooltipPopup", popup), "tooltipText", text), "showTooltipFx", Toggles(true, popup)), "hideTooltipFx", Toggles(false, popup));
        manager.gameObject.SetActive(true);
        var card = Obj("card").AddComponent<Tooltip>();
        card.tooltipMessage = "Deals 3 damage";
        var own = Obj("own popup", active: false);
        var relic = Obj("relic", active: false).AddComponent<Tooltip>();
        // relic uses its own popup, so the shared one must stay hidden while it shows.
        Set(relic, "overrideTooltipPopup", own).gameObject.SetActive(true);
        Input.mousePosition = new Vector3(300, 200, 0);

        card.OnPointerEnter(null);
        // The hover delay lies between 85 and 95 frames, roughly 1.4 to 1.6 s.
        Engine.RunFrames(85);
        Assert.False(popup.activeSelf);
        Engine.RunFrames(10);
        Assert.True(popup.activeSelf);
        Assert.Equal("Deals 3 damage", text.text);
        Assert.Equal(new Vector3(310, 190, 0), popup.transform.position);
        card.OnPointerExit(null);
        Assert.False(popup.activeSelf);
        // A press followed by a drag must keep the tooltip from appearing even after 90 more
        // frames.
        card.OnPointerDown(null);
        Engine.RunFrames(30);
        card.OnDrag(null);
        Engine.RunFrames(90);
        Assert.False(popup.activeSelf);
        relic.OnPointerEnter(null);
        Engine.RunFrames(95);

        Assert.True(own.activeSelf);
        Assert.False(popup.activeSelf);
    }

    [Fact]
    public void L19_PromptsWaitTheirTurnAndEachButtonAnswersTheOneShown()
    {
        Engine.DataPath = GameStart.DataPath();
        Prefabs.Register();
        PromptPopup.OnInitializeOnLoad();
        var popup = PromptPopup.Instance.transform.Find("Popup");
        // Reads text and clicks buttons by child path under the Popup object.
        string Shown(string name) => popup.Find(name).GetComponent<TMP_Text>().text;
        bool Click(string name) => popup.Find(name).GetComponent<Button>().Click();
        var answers = new List<string>();
        var icon = new Sprite { name = "full" };
        var warning = new PromptMessage
        {
            message = new LocalizedString("Deck is full"), confirmButtonLabel = new LocalizedString("OK"), cancelButtonLabel = new LocalizedString("Keep"),
            showImage = true, imageSprite = new LocalizedSprite(icon), audioClip = new AudioClip { name = "alert" },
        };

        PromptPopup.Instance.ShowMessage("Delete deck?", null, () => answers.Add("yes"), () => answers.Add("no"), null, "Yes", "No");
        // The warning is queued while the first prompt is still shown.
        warning.Prompt(() => answers.Add("ok"), () => answers.Add("kept"));
        Assert.Equal(("Delete deck?", "Yes", "No"), (Shown("Message"), Shown("Confirm/Text"), Shown("Cancel/Text")));
        // The first prompt passed no image, so the image object is hidden.
        Assert.False(popup.Find("Image").gameObject.activeSelf);
        Assert.True(Click("Cancel"));
        // Cancelling answers "no" and hides the popup; the queued warning does not appear until
        // frames run.
        Assert.False(popup.gameObject.activeSelf);
        // "Saved" is queued behind the warning.
        PromptPopup.Instance.ShowMessage("Saved");
        // Heard captures the alert clip being played once when the warning is shown.
        var heard = Heard(() => Engine.RunFrames(2));
        Assert.Equal(("Deck is full", "OK"), (Shown("Message"), Shown("Confirm/Text")));
        Assert.Same(icon, popup.Find("Image").GetComponent<Image>().sprite);
        Assert.Contains("plays once alert", heard);
        Assert.False(popup.Find("Cancel").gameObject.activeSelf);
        Assert.True(Click("Confirm"));
        Engine.RunFrames(2);
        // The plain message appears only after the warning has been confirmed.
        Assert.Equal("Saved", Shown("Message"));
        Assert.True(Click("Confirm"));
        Engine.RunFrames(2);

        // "Saved" had no callbacks, so confirming it adds nothing.
        Assert.Equal(new[] { "no", "ok" }, answers);
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void L27_KnobTakesTheTypedValueAndComboBoxesWarmUpWithTheExampleItems()
    {
        var panel = Obj("panel", active: false);
        var knobs = panel.AddComponent<KnobManagement>();
        (knobs.Knob, knobs.KnobValue, knobs.SetKnobValue) = (Obj("knob").AddComponent<UI_Knob>(), Obj("value").AddComponent<Text>(), Obj("input").AddComponent<InputField>());
        var combos = panel.AddComponent<WarmUpComboBoxes>();
        (combos.acb, combos.cb, combos.ddl) = (Obj("auto").AddComponent<AutoCompleteComboBox>(), Obj("combo").AddComponent<ComboBox>(), Obj("list").AddComponent<DropDownList>());
        panel.SetActive(true);

        // Types into the input field and applies it to the knob; the value text is checked after a
        // frame.
        knobs.SetKnobValue.Type("0.75");
        knobs.UpdateKnobValue();
        Engine.Frame();

        Assert.Equal("0.75", knobs.KnobValue.text);
        // The combo boxes are expected to be filled with these four example items, in this order.
        var items = new[] { "More", "ComboBox", "Example", "Goodness" };
        Assert.Equal(items, combos.acb.AvailableOptions);
        Assert.Equal(items, combos.cb.AvailableOptions);
        Assert.Equal(items, combos.ddl.Items);
    }
}
