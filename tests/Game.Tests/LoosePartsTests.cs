/*
 * Builds each small component on its own in a fresh scene and checks its behaviour through events,
 * frames and pointer input: a loading fade, a step switcher, a two-stage broom, a layer scaler, a
 * tip pop-up and an open-close decor. Only what each component is wired to is created. The broom
 * test also adds a disabled KitchenManager and a kitchen UI, because the broom's progress is read
 * from that UI's bar. Timings are checked by stepping fixed amounts, so each wait bounds when a
 * change must land.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The loose parts that no other game code references, each as a scene would hold it.
public class LoosePartsTests
{
    /// <summary>
    /// Moves the held pointer to a world point over the given number of frames.
    /// </summary>
    static void Move(Vector3 world, int frames) { EngineHost.PointerMove(EngineHost.ScreenOf(world), frames); }

    [Fact]
    public void SceneLoadingFadeFadesInLoadsAndFadesOut()
    {
        Scene.New("HomePage");
        var fade = Scene.Add<SceneLoadingFade>("SceneLoadingFade");
        fade.group = fade.gameObject.AddComponent<CanvasGroup>();
        fade.nextScene = "MapPage";
        fade.delay = 0.2f;
        var said = new List<string>();
        // Records each event with the group's alpha at that moment, so both the order and the
        // alpha at loading and at the end are checked.
        fade.OnLoadStart += () => said.Add("start");
        fade.OnLoading += () => said.Add("loading " + fade.group.alpha);
        fade.OnLoadEnd += () => said.Add("end " + fade.group.alpha);

        // Waits up to three seconds for all three events; the extra frame lets the fade's own
        // destruction take effect before the null check.
        Assert.True(Scene.RunUntil(() => said.Count == 3, 3f));
        EngineHost.Frames(1);
        // The group is fully faded in, alpha 1, when loading fires and back to 0 at the end.
        Assert.Equal(new[] { "start", "loading 1", "end 0" }, said);
        Assert.Equal("MapPage", EngineHost.ActiveScene);
        Assert.True(fade == null);
        Scene.NoErrors();
    }

    [Fact]
    public void StepCollectMovesBetweenItsSteps()
    {
        Scene.New("KitchenClean");
        var steps = new[] { Scene.Make("Step0"), Scene.Make("Step1"), Scene.Make("Step2") };
        // Only Step1 starts active, and StepCollect is expected to take that one as active.
        steps[0].SetActive(false);
        steps[2].SetActive(false);
        var collect = Scene.Add<StepCollect>("Steps");
        collect.steps = steps;
        EngineHost.Frames(1);
        Assert.Same(steps[1], collect.active);

        collect.NextStep();
        // Step2 is the last of three, so IsOver is true there.
        Assert.True(steps[2].activeSelf && !steps[1].activeSelf && collect.IsOver());
        collect.PrevStep();
        Assert.True(steps[1].activeSelf && !steps[2].activeSelf && !collect.IsOver());
        collect.isRecycle = true;
        collect.PrevStep();
        collect.PrevStep(); // at the first step, going back shows it again
        Assert.True(steps[0].activeSelf && !steps[1].activeSelf);
    }

    [Fact]
    public void BroomSweepsTheDirtThenPushesThePile()
    {
        Scene.New("KitchenClean");
        var ui = Scene.Add<KitchenUIController>("KitchenUI", null, true);
        var bar = ui.progressBar = Scene.Add<ProgressBar>("ProgressBar", ui.transform, true);
        bar.bar = Scene.Add<Image>("Bar", bar.transform, true);
        var stars = Scene.Add<ParticleSystem>("Stars", bar.transform, true);
        var kitchen = Scene.Add<KitchenManager>("KitchenManager");
        kitchen.enabled = false; // the kitchen's own cleaning game is not played here
        kitchen.uiController = ui;

        // The heap is at (0, −2), with the two dirt pieces one unit to either side.
        var heap = Scene.Make("Dirt").transform;
        heap.position = new Vector3(0, -2, 0);
        var pieces = new[] { Scene.Sprite("Dirt1", new Vector3(-1, -2, 0), heap), Scene.Sprite("Dirt2", new Vector3(1, -2, 0), heap) };
        // The pile sits on the heap, invisible and with its collider off; the first stage is
        // expected to bring it to full alpha.
        var pile = Scene.Sprite("Pile", heap.position, null, 1.5f);
        pile.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        pile.GetComponent<Collider2D>().enabled = false;
        var broom = Scene.Sprite("Broom", new Vector3(0, 1, 0)).AddComponent<SpriteDrag>().gameObject.AddComponent<KitchenBroomTool>();
        broom.triggleColliders = new[] { pieces[0].GetComponent<Collider2D>(), pieces[1].GetComponent<Collider2D>() };
        broom.completeStatus = pile.GetComponent<SpriteRenderer>();
        int completes = 0;
        // Counts completions and hands on the second stage only on the first call; the guard stops
        // any later call from resetting it.
        broom.onComplete = () =>
        {
            if (++completes > 1) return;
            broom.step2EndPos = new Vector3(2, -2, 0); // as the kitchen would hand it on
            broom.CaluatePart2Distance();
            broom.EnableDrag(true);
        };
        EngineHost.Frames(1);

        // One press sweeps both pieces, each reached in 10 frames and then pushed to the heap over
        // 200 frames; after the first piece the bar is between 0.7 and 0.9.
        EngineHost.PointerDown(EngineHost.ScreenOf(broom.transform.position));
        Move(pieces[0].transform.position, 10);
        Move(heap.position, 200);
        Assert.InRange(bar.progress, 0.7f, 0.9f);
        Move(pieces[1].transform.position, 10);
        Move(heap.position, 200);
        EngineHost.PointerUp();
        // After release: one completion, step 2, both pieces destroyed, the pile fully shown, the
        // bar full and its stars playing.
        EngineHost.Step(0.6f);
        Assert.Equal(1, completes);
        Assert.Equal(2, broom.step);
        Assert.True(pieces[0] == null && pieces[1] == null);
        Assert.Equal(1f, pile.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(1f, bar.progress);
        Assert.True(stars.isPlaying);

        // Second stage: from the pile to (2, −2) over 260 frames; the pile must end within 0.2 of
        // that point, the broom must lose its SpriteDrag, and the bar must stay at 1.
        EngineHost.PointerDown(EngineHost.ScreenOf(broom.transform.position));
        Move(pile.transform.position, 10);
        Move(broom.step2EndPos, 260);
        EngineHost.PointerUp();
        EngineHost.Step(0.5f);
        Assert.Equal(2, completes);
        Assert.True(Vector3.Distance(pile.transform.position, broom.step2EndPos) < 0.2f);
        Assert.True(broom.GetComponent<SpriteDrag>() == null);
        Assert.Equal(1f, bar.progress);
        Scene.NoErrors();
    }

    [Fact]
    public void LayerScalerMatchesTheCanvas()
    {
        Scene.New("KitchenClean");
        var scaler = Scene.Canvas.gameObject.AddComponent<CanvasScaler>();
        Scene.Canvas.localScale = Vector3.one / 64f; // as the engine sizes a camera-space canvas
        var layer = Scene.Add<Native2DLayerScaler>("Layer");
        layer.referenceCanvas = scaler;
        EngineHost.Frames(1);
        // The layer is expected at 100 times the canvas scale: 100 × 1/64 = 1.5625 on each axis.
        Assert.Equal(Vector3.one * 100f / 64f, layer.transform.localScale);
    }

    [Fact]
    public void TipShowsItsTextAndClosesToTheCallback()
    {
        Scene.New("GardenScene");
        int calls = 0;
        // CreateAlert builds the pop-up itself, including Container/BtnClose.
        var tip = GameTipAlertPopController.CreateAlert();
        tip.Show("Tap the pests!", () => calls++);
        // Within 0.6 seconds the text is shown, the mask is at alpha 0.5 and the container at full
        // scale.
        EngineHost.Step(0.6f);
        Assert.Equal("Tap the pests!", tip.word.text);
        Assert.Equal(0.5f, tip.mask.color.a, 3);
        Assert.Equal(Vector3.one, tip.container.localScale);

        EngineHost.Click(tip.transform.Find("Container/BtnClose").gameObject);
        // The callback waits for the closing: it is not called on the click, and it is called once
        // 0.4 seconds later, when the pop-up is gone.
        Assert.Equal(0, calls);
        EngineHost.Step(0.4f);
        Assert.Equal(1, calls);
        Assert.True(tip == null);
        Scene.NoErrors();
    }

    [Fact]
    public void DecorOpensAndClosesOnATap()
    {
        Scene.New("KitchenClean");
        var cupboard = Scene.Sprite("Cupboard", new Vector3(2, 1, 0), null, 2);
        var animator = cupboard.AddComponent<Animator>();
        var sparkle = Scene.Add<ParticleSystem>("Sparkle", cupboard.transform);
        var decor = cupboard.AddComponent<KitchenDecorOpenClose>();
        decor.openAnimName = "Open";
        decor.closeAnimName = "Close";
        decor.particles = new[] { sparkle };
        EngineHost.Frames(1);

        // Taps alternate: the first plays Open and starts the sparkle, the second plays Close and
        // stops it.
        EngineHost.TapWorld(cupboard.transform.position);
        Assert.Equal("Open", animator.currentStateName);
        Assert.True(sparkle.isPlaying);
        EngineHost.TapWorld(cupboard.transform.position);
        Assert.Equal("Close", animator.currentStateName);
        Assert.False(sparkle.isPlaying);
        Scene.NoErrors();
    }
}
