/*
 * Builds the garden scene by hand and plays it through EngineHost: the lock and its rewarded
 * unlock, the opening dialog, the tip and countdown, the timed pest round, watering nine flowers
 * and the closing dialog. Build fills the shared fields that StartPests, Play and the tests read.
 * It seeds Random with 7 so that random choices repeat between runs. Ui, Rect, Off and PageUI are
 * internal and are shared with other test classes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The garden - the scene lock, the dialog, the pest round, the nine flowers, and the closing dialog
// back to the map; and the pest round's rules.
public class GardenTests
{
    GardenManager garden;
    GardenUIController ui;
    PyrethroidViewController bugs;
    GardenDialogController dialog;
    Flower[] flowers;
    SpriteCollisionTriggerTool can;

    internal static T Ui<T>(string name, Transform parent) where T : Component { return Scene.Add<T>(name, parent, true); }
    internal static RectTransform Rect(string name, Transform parent) { return (RectTransform)Scene.Make(name, parent, true).transform; }
    /// <summary>
    /// Off hides the part and returns it, so a hide and an assignment fit in one expression, as
    /// with mask and bugs.
    /// </summary>
    internal static T Off<T>(T part) where T : Component { part.gameObject.SetActive(false); return part; }

    // A button wired, as in the Inspector, to a method of the target.
    static Button Btn(string name, Component target, string method)
    {
        var button = Ui<Button>(name, target.transform);
        button.onClick.AddPersistentListener(target, method);
        return button;
    }

    // A page's UI: its progress bar, the stars the tools play, and Finish.
    internal static T PageUI<T>(string name) where T : MonoBehaviour
    {
        var ui = Ui<T>(name, null);
        // Set assigns a field given by name and returns the component, which lets the three
        // assignments chain.
        ui.Set("progressBar", Ui<ProgressBar>("ProgressBar", ui.transform)).Set("completeParticle", Ui<ParticleSystem>("Stars", ui.transform));
        return ui.Set("buttonFinish", Btn("Finish", ui, "OnClickFinish"));
    }

    // The garden scene as its Inspector holds it.
    void Build(bool unlocked)
    {
        Scene.New("GardenScene");
        Random.InitState(7);
        // Only Build(true) saves GardenScene as unlocked, so Build(false) shows the lock first.
        if (unlocked) UnlockManager.instance.SaveMapSceneUnlocked("GardenScene");
        garden = Scene.Add<GardenManager>("GardenManager");
        garden.mask = Off(Ui<Image>("Mask", null));
        ui = garden.uiController = PageUI<GardenUIController>("GardenUI");
        ui.gameTime = Rect("GameTime", ui.transform);
        ui.headIcons = Rect("HeadIcons", ui.transform);
        foreach (var text in new[] { "timeText", "alexText", "kylieText" }) ui.Set(text, Ui<Text>(text, ui.headIcons));
        var lifes = Rect("Lifes", ui.headIcons);
        for (int i = 0; i < 3; i++) Ui<Image>("Life" + i, lifes);

        bugs = garden.pyrethroidController = Off(Scene.Add<PyrethroidViewController>("Pyrethroid"));
        bugs.gameObject.AddComponent<SpriteLayerInputManager>();
        // An 8-second round with maxHitPests 3: the tests fail the round at 2 pests and pass it at
        // 3 or more.
        bugs.time = 8;
        bugs.maxHitPests = 3;
        bugs.completeParticle = Scene.Add<ParticleSystem>("Complete", bugs.transform);
        // Pests form the row at y = 2 and good insects the row at y = -2.
        bugs.pests = Worms("Chong1", 2);
        bugs.insects = Worms("Chong2", -2);

        var water = garden.waterPlantController = Off(Scene.Add<WaterThePlantsViewController>("WaterThePlants"));
        water.leftTree = Scene.Add<SpriteRenderer>("LeftTree", water.transform);
        water.rightTree = Scene.Add<SpriteRenderer>("RightTree", water.transform);
        // Nine flowers at x -4 to 4, all at y = -2.
        flowers = Enumerable.Range(0, 9).Select(i => Scene.Sprite("F" + i, new Vector3(i - 4, -2, 0), water.transform).AddComponent<Flower>()).ToArray();
        // Flower F0 goes to field f1 and so on up to F8 in f9.
        for (int i = 0; i < 9; i++) water.Set("f" + (i + 1), flowers[i].GetComponent<SpriteRenderer>());
        water.flyUpParticlePrefab = bugs.hitParticlePrefab = Resources.Load<ParticleSystem>("IconParticle");
        // The can's colliders are all nine flowers, and hovering over one calls OnWaterFlower.
        can = water.waterFlowerTool = BathroomTests.Tool<SpriteCollisionTriggerTool>("WaterCan", water.transform);
        can.cols = flowers.Select(f => f.GetComponent<Collider2D>()).ToArray();
        can.onHover.AddPersistentListener(water, "OnWaterFlower");

        dialog = garden.dialogController = Scene.Add<GardenDialogController>("Dialog");
        dialog.mask = garden.mask;
        dialog.kylie = Character("Kylie");
        dialog.alex = Character("Alex");

        var lockView = garden.lockController = Off(Ui<ScenLockedController>("SceneLock", null));
        lockView.mask = Ui<Image>("LockMask", lockView.transform);
        lockView.lockBtn = Btn("LockButton", lockView, "OnClickLock").transform;
        garden.preLoadImages.AddRange(new[] { "Housework2/LeftTree", "Housework2/RightTree", "Housework5/flower/hong1-3",
            "Housework5/flower/huang1-3", "Housework5/flower/lan1-3" }.Select(image => image + ".png"));
    }

    // Three worms in a row; their colliders are off until they have grown in.
    Collider2D[] Worms(string name, float y)
    {
        // Three worms at x = -2, 0 and 2.
        var worms = Enumerable.Range(0, 3).Select(i => Scene.Sprite(name + i, new Vector3(i * 2 - 2, y, 0), bugs.transform)
            .AddComponent<Animator>().GetComponent<Collider2D>()).ToArray();
        foreach (var worm in worms) worm.enabled = false;
        return worms;
    }

    /// <summary>
    /// Each character gets AnimationAudios and an Animator; Lines fires the end events on these
    /// objects.
    /// </summary>
    Transform Character(string name) { return Scene.Make(name, dialog.transform).AddComponent<AnimationAudios>().gameObject.AddComponent<Animator>().transform; }

    // The lines end in turn, Kylie's first, each with its clip's end event.
    internal static void Lines(Transform kylie, Transform alex, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // The first line waits 2.5 s and the rest 1 s. Even turns end Kylie's clip and odd
            // turns Alex's, so six lines go K, A, K, A, K, A.
            EngineHost.Step(i == 0 ? 2.5f : 1f);
            EngineHost.AnimationEvent((i % 2 == 0 ? kylie : alex).gameObject, "OnAnimationOverCallBack");
        }
        EngineHost.Step(2f);
    }

    // The opening dialog, the tip and the countdown, up to the running pest round.
    void StartPests()
    {
        Lines(dialog.kylie, dialog.alex, 6);
        // Closes the tip popup through its Container/BtnClose child.
        EngineHost.Click(GameTipAlertPopController.instance.transform.Find("Container/BtnClose").gameObject);
        EngineHost.Step(1.5f);
        // The countdown is reached through the private m_countDown field; its end event starts the
        // round.
        EngineHost.AnimationEvent(((Transform)ui.Get("m_countDown")).gameObject, "OnAnimationOverCallBack");
        Assert.True(bugs.gameIsRunning);
    }

    // Taps good insects, then pests, as they come out, up to the counts given, till the round ends.
    void Play(int pests, int insects)
    {
        // Each pass prefers an insect to a pest and steps a frame only when neither can be tapped.
        // The loop ends with the round, so the counts are upper limits.
        while (bugs.gameIsRunning)
        {
            if (insects > 0 && TapOne(bugs.insects)) insects--;
            else if (pests > 0 && TapOne(bugs.pests)) pests--;
            else EngineHost.Frames(1);
        }
    }

    static bool TapOne(Collider2D[] worms)
    {
        // The first worm that is not destroyed and is active and enabled, i.e. fully grown in.
        var worm = worms.FirstOrDefault(w => w && w.isActiveAndEnabled);
        if (worm) EngineHost.TapWorld(worm.transform.position);
        // Unity's implicit bool conversion makes this true only when a worm was found and tapped.
        return worm;
    }

    [Fact]
    public void PestsThenFlowersThenTheClosingDialogGoToTheMap()
    {
        Build(false);
        EngineHost.Step(1.5f);
        // Locked: after 1.5 s the lock view is shown and the dialog is not.
        Assert.True(garden.lockController.gameObject.activeSelf && !dialog.gameObject.activeSelf);
        EngineHost.Click(garden.lockController.lockBtn.gameObject);
        // The reward is made ready between the lock click and BtnGetFree in the purchase popup.
        PluginManager.Instance.adsPlugin.SetRewardReady(true);
        EngineHost.Click(Object.FindObjectOfType<IapPopUp>().transform.Find("Container/BtnGetFree").gameObject);
        Assert.True(Scene.RunUntil(() => dialog.gameObject.activeSelf, 3f));

        StartPests();
        // One insect costs one life, shown by Life2 scaled to zero. Three or more pests, and no
        // confirm popup, mean the round was won.
        Play(99, 1);
        Assert.Equal(Vector3.zero, ui.headIcons.Find("Lifes").GetChild(2).localScale);
        Assert.True(int.Parse(ui.kylieText.text) >= 3);
        Assert.Null(Object.FindObjectOfType<ConfirmPopUpController>());

        EngineHost.Step(4.5f);
        // After 4.5 s the pest view and the head icons are destroyed, and the can's collider is
        // enabled.
        Assert.True(bugs == null && ui.headIcons == null && can.GetComponent<Collider2D>().enabled);
        EngineHost.PointerDown(EngineHost.ScreenOf(can.transform.position));
        foreach (var f in flowers)
        {
            // Each flower is reached in 3 moves, then a longer run of moves stays on it.
            EngineHost.PointerMove(EngineHost.ScreenOf(f.transform.position), 3);
            EngineHost.PointerMove(EngineHost.ScreenOf(f.transform.position), 55);
        }
        EngineHost.PointerUp();
        Assert.All(flowers, f => Assert.True(f.value >= 1));
        EngineHost.Step(3f);
        Assert.Equal(1f, ui.progressBar.progress);

        EngineHost.Click(ui.buttonFinish);
        EngineHost.Step(3f);
        // The closing dialog has five lines: K, A, K, A, K.
        Lines(dialog.kylie, dialog.alex, 5);
        Assert.True(Scene.RunUntil(() => EngineHost.ActiveScene == "MapPage", 3f));
        Assert.Equal(true, BasePageManager.sharedData["LevelComplete"]);
        Scene.NoErrors();
    }

    [Fact]
    public void TooFewPestsWhenTimeIsUpFailsTheRound()
    {
        Build(true);
        StartPests();
        // Two pests only: the round runs out of time at 2 and the failure popup appears.
        Play(2, 0);
        Assert.Equal("2", ui.kylieText.text);
        Assert.Equal("0", ui.timeText.text);
        Assert.NotNull(Object.FindObjectOfType<ConfirmPopUpController>());
    }

    [Fact]
    public void TheLastLifeLostFailsTheRoundAtOnce()
    {
        Build(true);
        StartPests();
        // Three insects lose all three lives, so the failure comes with time still left.
        Play(0, 3);
        Assert.NotEqual("0", ui.timeText.text);
        Assert.NotNull(Object.FindObjectOfType<ConfirmPopUpController>());
    }
}
