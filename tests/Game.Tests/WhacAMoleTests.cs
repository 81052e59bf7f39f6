using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Helpers of the issue-11 tests (sandwich, whac-a-mole, dog care).
static class Play11
{
    // The map sends the player through a Loading; the scene's objects are built as it loads.
    public static void Arrive(string scene, System.Action build, System.Func<bool> built)
    {
        Scene.New("MapPage");
        foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Object.DontDestroyOnLoad(root.gameObject);
        EngineHost.Scenes[scene] = build;
        Object.Instantiate(Resources.Load<Loading>("Loading")).nextScene = scene;
        Assert.True(Scene.RunUntil(() => built() && Loading.current == null));
    }

    public static void ArrivesAt(string scene, float wait)
    {
        Assert.True(Scene.RunUntil(() => EngineHost.ActiveScene == scene, wait), scene);
        Scene.NoErrors();
    }

    // A character's line plays; its clip's end event goes to the Animator's object.
    public static void Line(Component who, string state, float wait = 5f)
    {
        var anim = who.GetComponentInChildren<Animator>(true);
        Assert.True(Scene.RunUntil(() => anim.currentStateName == state, wait), state);
        EngineHost.AnimationEvent(anim.gameObject, "OnAnimationOverCallBack");
    }

    public static RectTransform Ui(string name, Transform parent = null) { return (RectTransform)Scene.Make(name, parent, true).transform; }

    public static Transform At(string name, Transform parent, float x, float y)
    {
        var t = Scene.Make(name, parent).transform;
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }

    public static Image Mask() { var mask = Scene.Add<Image>("Mask", null, true); mask.gameObject.SetActive(false); return mask; }

    // A sprite the player drags; its collider is off until the game offers it.
    public static GameObject Draggable(string name, Transform parent, Vector3 at)
    {
        var go = Scene.Sprite(name, Vector3.zero, parent, 0.5f);
        go.transform.localPosition = at;
        go.GetComponent<Collider2D>().enabled = false;
        go.AddComponent<SpriteDrag>();
        return go;
    }

    // Dropped on the target, it calls listener.method(arg), wired as the Inspector does.
    public static SpriteCollisionTriggerTool DropsOn(this GameObject go, Collider2D target, Object listener, string method, object arg)
    {
        var tool = go.AddComponent<SpriteCollisionTriggerTool>();
        tool.cols = new[] { target };
        tool.draggingTips = tool.tips = Scene.Make("Tips", go.transform).transform;
        tool.onDrop.AddPersistentListener(listener, method, arg);
        return tool;
    }

    // Once offered, the piece is pressed, dragged along the world points and let go.
    public static void Drag(Component piece, params Vector3[] path)
    {
        Assert.True(Scene.RunUntil(() => piece.GetComponent<Collider2D>().enabled, 8f), piece.name);
        EngineHost.Step(0.2f);
        EngineHost.PointerDown(EngineHost.ScreenOf(piece.transform.position));
        foreach (var p in path) EngineHost.PointerMove(EngineHost.ScreenOf(p), 20);
        EngineHost.PointerUp();
    }
}

// Job 11: dialog, tip, countdown; critters score, bombs cost lives; a tie offers a retry; a win's result
// dialog, then CleanAndFeedDog.
public class WhacAMoleTests
{
    WhacAMoleGameManager game;
    HamsterController[] holes;

    void Build(float time, int opponent)
    {
        var ui = Scene.Add<WhacAmoleUIController>("UI", null, true);
        ui.mask = Play11.Mask();
        ui.timeText = Scene.Add<Text>("Time", ui.gameTime = Play11.Ui("GameTime", ui.transform), true);
        var icons = ui.headIcons = Play11.Ui("HeadIcons", ui.transform);
        ui.alexText = Scene.Add<Text>("Alex", icons, true);
        ui.kylieText = Scene.Add<Text>("Kylie", icons, true);
        for (int i = 0; i < 3; i++) Scene.Add<Image>("Life", icons.Find("Lifes") ?? Play11.Ui("Lifes", icons), true);

        var moles = Scene.Add<WhacAMoleGameController>("Holes");
        moles.gameObject.AddComponent<SpriteLayerInputManager>();
        moles.hammerPrefab = Scene.Make("Hammer");
        Scene.Make("Image", moles.hammerPrefab.transform);
        moles.bombParticle = Scene.Add<ParticleSystem>("Boom").gameObject;
        moles.hamsters = holes = Enumerable.Range(0, 6).Select(i =>
        {
            var hole = Play11.At("Hole", moles.transform, 1.6f * i - 4, -2);
            var critter = Scene.Add<HamsterController>("Hamster", hole);
            critter.gameObject.AddComponent<SpriteRenderer>();
            critter.bomb = Scene.Make("Bomb", hole).transform;
            critter.col = Scene.Add<BoxCollider2D>("Col" + i, hole);
            return critter;
        }).ToArray();

        game = Scene.Add<WhacAMoleGameManager>("WhacAMoleGameManager");
        game.uiController = ui; game.gameController = moles; game.mask = ui.mask; game.time = time; game.oppponentScore = opponent;
    }

    // From the map; the opening dialog's three lines, the tip's OK, the countdown.
    CleanAndFeedDialogController Play(float time, int opponent)
    {
        WhacAMoleGameManager.nextScene = "CleanAndFeedDog";
        Random.InitState(11);
        Play11.Arrive("WhacAmole", () => Build(time, opponent), () => game != null);
        var dialog = Object.FindObjectOfType<CleanAndFeedDialogController>();
        Play11.Line(dialog.alex, "alex_Housework_3_Now");
        Play11.Line(dialog.kylie, "kylie_Housework3_Ikindawanna");
        Play11.Line(dialog.alex, "alex_Housework_3_I_dont");
        Assert.True(Scene.RunUntil(() => GameTipAlertPopController.instance != null));
        EngineHost.Step(0.5f);
        EngineHost.Click(GameTipAlertPopController.instance.GetComponentInChildren<Button>());
        CountDown();
        return dialog;
    }

    // The countdown's clip ends (about 3 s) and the round runs.
    void CountDown()
    {
        GameObject count = null;
        Assert.True(Scene.RunUntil(() => (count = GameObject.Find("CountDown(Clone)")) != null));
        EngineHost.Step(3f);
        EngineHost.AnimationEvent(count, "OnAnimationOverCallBack");
        Assert.True(game.isRunningGame);
    }

    // Taps a hole once a critter (or a bomb) is up in it.
    void Hit(bool critter)
    {
        HamsterController up = null;
        Assert.True(Scene.RunUntil(() => (up = holes.FirstOrDefault(h => h.col.enabled && (bool)h.Get("m_enable")
            && (critter ? h.transform : h.bomb).localPosition.y > -0.05f)) != null));
        EngineHost.TapWorld(up.col.transform.position);
    }

    int Lives() { return game.uiController.headIcons.Find("Lifes").Cast<Transform>().Count(l => l.localScale.x > 0.5f); }

    [Fact]
    public void HitsScoreBombsCostALifeATieRetriesAndAWinGoesToTheDog()
    {
        var dialog = Play(4f, 1);
        Hit(true);
        Assert.Equal("1", game.uiController.kylieText.text);
        Hit(false);
        EngineHost.Step(0.5f);
        Assert.Equal(2, Lives());

        Assert.True(Scene.RunUntil(() => ConfirmPopUpController.instance != null, 5f));
        Assert.False(game.isRunningGame);
        EngineHost.Step(0.5f);
        EngineHost.Click(ConfirmPopUpController.instance.transform.Find("Container/BtnYes"));
        CountDown();
        Assert.Equal("0", game.uiController.kylieText.text);
        Assert.Equal(3, Lives());
        Hit(true);
        Hit(true);

        Play11.Line(dialog.kylie, "kylie_Housework3_lstillwanna", 6f);
        Play11.ArrivesAt("CleanAndFeedDog", 5f);
    }

    [Fact]
    public void LosingTheLastLifeEndsTheRoundAsALoss()
    {
        Play(60f, 0);
        for (int i = 0; i < 3; i++) Hit(false);
        Assert.False(game.isRunningGame);
        Assert.Null(ConfirmPopUpController.instance);
        Play11.ArrivesAt("CleanAndFeedDog", 2f);
    }
}
