/*
 * Plays the chapter 1 pillow battle end to end. Build wires the PillowBattle scene's page, room
 * view and score UI, and the helpers end the dialog lines, the tip and the countdown the way clips
 * and taps would. The first test enters from the map through a Loading that runs Build as the
 * scene's loader, wins by tapping Alex and follows nextScene to the kitchen. The second plays a
 * two-second round with a heroShowTime of 100, expects a tie and takes the retry.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The pillow battle of chapter 1, reached from the map through a Loading.
public class PillowBattleTests
{
    // The PillowBattle scene's objects: the page, the living room with Alex's four hiding spots, the
    // top UI with the scores and the time.
    static PillowBattleManager Build(float time, float heroShowTime)
    {
        var page = Scene.Add<PillowBattleManager>("PillowBattleManager");
        page.time = time;
        page.preLoadImages.AddRange(new[] { "chuanglian.png", "guizi.png", "sofa_001.png", "sofa_002.png" }.Select(p => "Livingroom/" + p));
        page.mask = Scene.Add<Image>("Mask", null, true);
        page.mask.gameObject.SetActive(false);

        var view = page.gameController = Scene.Add<PillowBattleViewController>("Room");
        view.heroShowTime = heroShowTime;
        SpriteRenderer Art(string name) => Scene.Add<SpriteRenderer>(name, view.transform);
        (view.chuanglian, view.guizi, view.sofa1, view.sofa2) = (Art("chuanglian"), Art("guizi"), Art("sofa1"), Art("sofa2"));
        // The four hiding spots lie on y -1 at x = 3i - 7.5 for i from 1 to 4, giving -4.5, -1.5,
        // 1.5 and 4.5.
        view.hiddPositons = Enumerable.Range(1, 4).Select(i => Scene.Sprite("Pos" + i, new Vector3(3 * i - 7.5f, -1, 0), view.transform).transform).ToArray();
        var hero = Scene.Sprite("Alex", Vector3.zero, view.transform);
        hero.AddComponent<Animator>();
        hero.AddComponent<SpriteTouch>();
        // Alex starts hidden; the first test waits for his collider to be enabled before each tap.
        hero.SetActive(false);
        view.hero = hero.transform;
        // Alex's pillow hangs under a hand container on him, apart from the player's pillow under
        // the room.
        view.heroPillowContainer = Scene.Make("PillowHand", hero.transform).transform;
        view.pillow = Scene.Make("Pillow", view.heroPillowContainer).transform;
        view.playerPillow = Scene.Make("PlayerPillow", view.transform).transform;
        view.samllFeatherParticle = Scene.Add<ParticleSystem>("SmallFeathers", view.transform);
        view.bigFeatherParticle = Scene.Add<ParticleSystem>("BigFeathers", view.transform);

        var ui = page.uiController = Scene.Add<PillowBattleUIController>("UI", null, true);
        ui.mask = Scene.Add<Image>("DialogMask", ui.transform, true);
        ui.mask.gameObject.SetActive(false);
        ui.gameTime = (RectTransform)Scene.Make("GameTime", ui.transform, true).transform;
        ui.timeText = Scene.Add<Text>("Time", ui.gameTime, true);
        ui.headIcons = (RectTransform)Scene.Make("HeadIcons", ui.transform, true).transform;
        Scene.Make("Lifes", ui.headIcons, true);
        ui.kylieText = Scene.Add<Text>("Kylie", ui.headIcons, true);
        ui.alexText = Scene.Add<Text>("Alex", ui.headIcons, true);
        return page;
    }

    // A character's line plays, and its clip ends with the event the dialog counts.
    static void Line(Transform who, string clip)
    {
        var anim = who.GetComponentInChildren<Animator>();
        // The clip name is the failure message, so a stuck dialog reports which line never
        // started.
        Assert.True(Scene.RunUntil(() => anim.currentStateName == clip), clip);
        EngineHost.AnimationEvent(anim.gameObject, "OnAnimationOverCallBack");
    }

    // The countdown's clip ends; a round then runs.
    static void CountDown(PillowBattleManager page)
    {
        AnimationAudios countDown = null;
        // The countdown is the first AnimationAudios under the UI controller; the assignment
        // inside the lambda keeps it for the event.
        Assert.True(Scene.RunUntil(() => (countDown = page.uiController.GetComponentInChildren<AnimationAudios>()) != null));
        EngineHost.AnimationEvent(countDown.gameObject, "OnAnimationOverCallBack");
        Assert.True(page.isRunningGame);
    }

    static void CloseTipAndCount(PillowBattleManager page)
    {
        // The tip pop-up gets 0.6 s before its first Button is clicked to close it.
        Assert.True(Scene.RunUntil(() => GameTipAlertPopController.instance != null));
        EngineHost.Step(0.6f);
        EngineHost.Click(GameTipAlertPopController.instance.GetComponentInChildren<Button>());
        CountDown(page);
    }

    [Fact]
    public void TappingAlexWinsTheBattleAndTheKitchenFollows()
    {
        Scene.New("MapPage");
        // Every root object of the map scene is kept across loads, so the load into PillowBattle
        // does not destroy them.
        foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Object.DontDestroyOnLoad(root.gameObject);
        PillowBattleManager.nextScene = "KitchenClean";
        PillowBattleManager page = null;
        // The registered loader runs Build when PillowBattle loads and stores its page; the
        // Loading prefab then loads that scene.
        EngineHost.Scenes["PillowBattle"] = () => page = Build(6, 0.3f);
        Object.Instantiate(Resources.Load<Loading>("Loading")).nextScene = "PillowBattle";

        Assert.True(Scene.RunUntil(() => page != null && Loading.current == null));
        var dialog = Object.FindObjectOfType<KitchenDialogController>();
        Line(dialog.kylie, "kylie_Housework1_HeyAlexIknowwe");
        Line(dialog.alex, "alex_Housework_1_Sounds");
        Line(dialog.kylie, "kylie_Housework1_ReallyLetsbegin");
        CloseTipAndCount(page);
        Assert.Contains("dailycare1.0_minigame_pillowfight", PluginManager.Instance.analyticsPlugin.screenEvents);

        var ui = page.uiController;
        var hero = page.gameController.hero;
        var heroCollider = hero.GetComponent<Collider2D>();
        // Alex is tapped when he shows, his next throw is let land, then he is tapped each time till the end.
        Assert.True(Scene.RunUntil(() => heroCollider.enabled));
        // The first tap makes Kylie's score 1, and Alex's score reaches 1 when his next throw
        // lands untouched.
        EngineHost.TapWorld(hero.position);
        Assert.True(Scene.RunUntil(() => ui.kylieText.text == "1"));
        Assert.True(Scene.RunUntil(() => ui.alexText.text == "1"));
        // Each pass waits until Alex can be tapped or the round ends, and taps only while it still
        // runs; Alex's score stays at 1.
        while (Scene.RunUntil(() => heroCollider.enabled || !page.isRunningGame) && page.isRunningGame)
            EngineHost.TapWorld(hero.position);
        Assert.Equal("1", ui.alexText.text);
        Assert.True(int.Parse(ui.kylieText.text) > 1);

        // Kylie's closing line ends the battle, and nextScene takes play to KitchenClean.
        Line(dialog.kylie, "kylie_Housework1_Hahagoanddo");
        Assert.True(Scene.RunUntil(() => EngineHost.ActiveScene == "KitchenClean"));
        Scene.NoErrors();
    }

    // A tie offers another round instead of the result; yes starts it afresh.
    [Fact]
    public void TieOffersARetry()
    {
        Scene.New("PillowBattle");
        PillowBattleManager.nextScene = "CleanBathroom";
        var page = Build(2, 100);
        CloseTipAndCount(page);
        // The two-second round has ended by 2.2 s, and the confirm pop-up reports the tie instead
        // of a result.
        EngineHost.Step(2.2f);

        Assert.False(page.isRunningGame);
        var confirm = ConfirmPopUpController.instance;
        Assert.Contains("tied", confirm.txtInfo.text);
        EngineHost.Step(0.6f);
        // Yes, given 0.6 s first, starts a fresh countdown. The dialog mask stays off, and the
        // round is running a second later.
        EngineHost.Click(confirm.transform.Find("Container/BtnYes"));
        CountDown(page);
        Assert.False(page.uiController.mask.gameObject.activeSelf);
        EngineHost.Step(1f);
        Assert.True(page.isRunningGame);
        Scene.NoErrors();
    }
}
