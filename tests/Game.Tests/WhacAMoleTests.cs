/*
 * Assembles a Whac-a-mole scene in code and plays it from arrival through to the next scene. The
 * setup has a UI with time, scores and three life icons, six holes each holding a critter, a bomb
 * and a collider, and a manager given the round time and the score to beat. Play seeds Random,
 * walks the opening dialog and the tip, then fires the countdown's end event. Hit waits until a
 * critter or a bomb is up and taps it. The tests then check scores, lives, the retry pop-up on a
 * tie, and the scene that follows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Whac-a-mole: dialog, tip, countdown; critters score, bombs cost lives; a tie offers a retry; a win's result
// dialog, then CleanAndFeedDog.
public class WhacAMoleTests
{
    /// <summary>
    /// Set by Build during arrival and read by the helpers and the asserts.
    /// </summary>
    WhacAMoleGameManager game;
    HamsterController[] holes;

    void Build(float time, int opponent)
    {
        var ui = Scene.Add<WhacAmoleUIController>("UI", null, true);
        ui.mask = MiniGamePlay.Mask();
        ui.timeText = Scene.Add<Text>("Time", ui.gameTime = MiniGamePlay.Ui("GameTime", ui.transform), true);
        var icons = ui.headIcons = MiniGamePlay.Ui("HeadIcons", ui.transform);
        ui.alexText = Scene.Add<Text>("Alex", icons, true);
        ui.kylieText = Scene.Add<Text>("Kylie", icons, true);
        // The Lifes holder is created on the first pass and found again on the other two, so all
        // three life icons share it.
        for (int i = 0; i < 3; i++) Scene.Add<Image>("Life", icons.Find("Lifes") ?? MiniGamePlay.Ui("Lifes", icons), true);

        var moles = Scene.Add<WhacAMoleGameController>("Holes");
        moles.gameObject.AddComponent<SpriteLayerInputManager>();
        moles.hammerPrefab = Scene.Make("Hammer");
        Scene.Make("Image", moles.hammerPrefab.transform);
        moles.bombParticle = Scene.Add<ParticleSystem>("Boom").gameObject;
        // The holes sit 1.6 apart from x = -4 to x = 4, at y = -2.
        moles.hamsters = holes = Enumerable.Range(0, 6).Select(i =>
        {
            var hole = MiniGamePlay.At("Hole", moles.transform, 1.6f * i - 4, -2);
            var critter = Scene.Add<HamsterController>("Hamster", hole);
            critter.gameObject.AddComponent<SpriteRenderer>();
            critter.bomb = Scene.Make("Bomb", hole).transform;
            critter.col = Scene.Add<BoxCollider2D>("Col" + i, hole);
            return critter;
        }).ToArray();

        game = Scene.Add<WhacAMoleGameManager>("WhacAMoleGameManager");
        // time is the round length in seconds; oppponentScore is the score the player's score is
        // compared against at the end.
        game.uiController = ui; game.gameController = moles; game.mask = ui.mask; game.time = time; game.oppponentScore = opponent;
    }

    // From the map; the opening dialog's three lines, the tip's OK, the countdown.
    CleanAndFeedDialogController Play(float time, int opponent)
    {
        WhacAMoleGameManager.nextScene = "CleanAndFeedDog";
        // A fixed seed makes the order of critters and bombs repeat from run to run.
        Random.InitState(11);
        MiniGamePlay.Arrive("WhacAmole", () => Build(time, opponent), () => game != null);
        var dialog = Object.FindObjectOfType<CleanAndFeedDialogController>();
        MiniGamePlay.Line(dialog.alex, "alex_Housework_3_Now");
        MiniGamePlay.Line(dialog.kylie, "kylie_Housework3_Ikindawanna");
        MiniGamePlay.Line(dialog.alex, "alex_Housework_3_I_dont");
        TipThenCountDown();
        return dialog;
    }

    // The tip's OK, then the countdown.
    void TipThenCountDown()
    {
        Assert.True(Scene.RunUntil(() => GameTipAlertPopController.instance != null));
        EngineHost.Step(0.5f);
        EngineHost.Click(GameTipAlertPopController.instance.GetComponentInChildren<Button>());
        CountDown();
    }

    // The countdown's clip ends (about 3 s) and the round runs.
    void CountDown()
    {
        GameObject count = null;
        Assert.True(Scene.RunUntil(() => (count = GameObject.Find("CountDown(Clone)")) != null));
        EngineHost.Step(3f);
        // The round starts when the countdown clip's end event fires, so the test fires it itself
        // after the clip's length.
        EngineHost.AnimationEvent(count, "OnAnimationOverCallBack");
        Assert.True(game.isRunningGame);
    }

    // Taps a hole once a critter (or a bomb) is up in it.
    void Hit(bool critter)
    {
        HamsterController up = null;
        // A hole counts as up when its collider and m_enable are on and the critter, or its bomb,
        // has risen above y = -0.05.
        Assert.True(Scene.RunUntil(() => (up = holes.FirstOrDefault(h => h.col.enabled && (bool)h.Get("m_enable")
            && (critter ? h.transform : h.bomb).localPosition.y > -0.05f)) != null));
        EngineHost.TapWorld(up.col.transform.position);
    }

    /// <summary>
    /// A lost life shrinks its icon, so only icons with scale x above 0.5 are counted.
    /// </summary>
    int Lives() { return game.uiController.headIcons.Find("Lifes").Cast<Transform>().Count(l => l.localScale.x > 0.5f); }

    [Fact]
    public void HitsScoreBombsCostALifeATieRetriesAndAWinGoesToTheDog()
    {
        // The round lasts 4 s against a score of 1. One hit ties it, which brings up the retry
        // pop-up.
        var dialog = Play(4f, 1);
        Hit(true);
        Assert.Equal("1", game.uiController.kylieText.text);
        Hit(false);
        EngineHost.Step(0.5f);
        // The bomb takes one of the three lives.
        Assert.Equal(2, Lives());

        Assert.True(Scene.RunUntil(() => ConfirmPopUpController.instance != null, 5f));
        Assert.False(game.isRunningGame);
        EngineHost.Step(0.5f);
        EngineHost.Click(ConfirmPopUpController.instance.transform.Find("Container/BtnYes"));
        CountDown();
        Assert.Equal("0", game.uiController.kylieText.text);
        // The retry resets the score to 0 and the lives to three.
        Assert.Equal(3, Lives());
        Hit(true);
        // Two hits give 2 against 1, a win, so the result dialog line plays and the game moves on
        // to CleanAndFeedDog.
        Hit(true);

        MiniGamePlay.Line(dialog.kylie, "kylie_Housework3_lstillwanna", 6f);
        MiniGamePlay.ArrivesAt("CleanAndFeedDog", 5f);
    }

    [Fact]
    public void LosingTheLastLifeEndsTheRoundAsALoss()
    {
        Play(60f, 0);
        // Three bombs take all three lives, so the 60 s round ends at once.
        for (int i = 0; i < 3; i++) Hit(false);
        Assert.False(game.isRunningGame);
        // A loss offers no retry and still goes to CleanAndFeedDog.
        Assert.Null(ConfirmPopUpController.instance);
        MiniGamePlay.ArrivesAt("CleanAndFeedDog", 2f);
    }

    // Sent on to another scene the round still starts; a time that isn't a whole number of frames still runs
    // out; a lower score is no win.
    [Fact]
    public void AnyNextSceneStartsTheRoundAndAFractionalTimeEndsItWithoutAWin()
    {
        WhacAMoleGameManager.nextScene = "MapPage";
        // Arrive is called directly rather than through Play, so no opening dialog lines are
        // stepped through.
        MiniGamePlay.Arrive("WhacAmole", () => Build(0.505f, 1), () => game != null);
        TipThenCountDown();
        Assert.True(Scene.RunUntil(() => !game.isRunningGame, 2f));
        // 0.505 s is not a whole number of frames, yet the timer still reaches "0" and the round
        // ends.
        Assert.Equal("0", game.uiController.timeText.text);
        // A final score of 0 against 1 is a loss, so the win sound is never reported.
        Assert.DoesNotContain("sound: mini_game_win", EngineHost.Reports);
    }
}
