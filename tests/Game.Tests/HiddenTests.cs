/*
 * Builds the Hidden scene around HiddenGameManager and plays one full run through EngineHost.
 * Build assigns private fields by name through Set, with the round's time at 8 and oppponentScore
 * at 2. Speak, EndCountDown, Hit and Miss each fire one step of input and then advance time. The
 * test unlocks the scene, ties 2 to 2 and retries, misses three times, wins 3 to 2, and checks the
 * switch to LaundryScene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Hide and seek, reached from the map on the way to the laundry. The locked scene opens by a video;
// the dialog, the tip and the countdown lead into the round; a tie offers a retry; a win goes on to LaundryScene.
public class HiddenTests
{
    HiddenGameManager manager;
    HiddenUIController ui;
    Transform hero;
    /// <summary>
    /// One hiding spot per furniture piece. Hit and Miss rely on the hero's parent always being one
    /// of these.
    /// </summary>
    Transform[] spots = new Transform[4];

    static RectTransform Rect(string name, Transform parent) { return (RectTransform)Scene.Make(name, parent, true).transform; }

    void Build()
    {
        Scene.New("Hidden");
        // A static, set before the manager exists; it names the scene a win leads to.
        HiddenGameManager.nextScene = "LaundryScene";
        ui = Scene.Add<HiddenUIController>("UI", null, true);
        var head = Rect("HeadIcons", ui.transform);
        Rect("Lifes", head);
        // Set returns its target, so the field assignments chain.
        ui.Set("mask", Scene.Add<Image>("Mask", null, true)).Set("gameTime", Rect("GameTime", ui.transform)).Set("headIcons", head)
          .Set("alexText", Scene.Add<Text>("Alex", head, true)).Set("kylieText", Scene.Add<Text>("Kylie", head, true))
          .Set("timeText", Scene.Add<Text>("Time", ui.transform, true));

        // The living room: tapping a piece of furniture (its hiding spot) looks behind it.
        var room = Scene.Make("Room");
        room.AddComponent<SpriteLayerInputManager>();
        var view = room.AddComponent<HiddenViewController>();
        string[] furniture = { "chuanglian", "guizi", "sofa1", "sofa2" };
        for (int i = 0; i < 4; i++)
        {
            var piece = Scene.Add<SpriteRenderer>(furniture[i], room.transform);
            view.Set(furniture[i], piece);
            // Spots Pos1 to Pos4 sit at x -4.5, -1.5, 1.5 and 4.5, each a child of its furniture
            // piece.
            spots[i] = Scene.Sprite("Pos" + (i + 1), new Vector3(3f * i - 4.5f, 0, 0), piece.transform, 2f).transform;
        }
        hero = Scene.Make("Hero", room.transform).transform;
        hero.gameObject.AddComponent<Animator>();
        hero.gameObject.SetActive(false);
        // ToArray gives the view its own array, separate from the test's spots.
        view.Set("hiddPositons", spots.ToArray()).Set("hero", hero).Set("posTip", Scene.Make("PosTip", room.transform))
            .Set("hitParticlePrefab", Resources.Load<ParticleSystem>("IconParticle"));

        var lockGo = Scene.Make("SceneLock", null, true);
        var sceneLock = lockGo.AddComponent<ScenLockedController>();
        var lockBtn = Scene.Add<Button>("LockBtn", lockGo.transform, true);
        lockBtn.onClick.AddPersistentListener(sceneLock, "OnClickLock");
        sceneLock.Set("mask", lockGo.AddComponent<Image>()).Set("lockBtn", lockBtn.transform);
        lockGo.SetActive(false);

        var white = Scene.Add<Image>("WhiteMask", null, true);
        white.gameObject.SetActive(false);
        manager = Scene.Make("HiddenGameManager").AddComponent<HiddenGameManager>();
        // The strings must match the manager's field names exactly as written, including
        // oppponentScore.
        manager.Set("gameController", view).Set("uiController", ui).Set("mask", white).Set("time", 8f).Set("oppponentScore", 2)
               .Set("lockController", sceneLock).Set("preLoadImages", new List<string> {
                   "Livingroom/chuanglian.png", "Livingroom/guizi.png", "Livingroom/sofa_001.png", "Livingroom/sofa_002.png" });
    }

    static void ClickButton(string name)
    {
        // Takes the first button in the scene with that name, whatever its parent; popup buttons
        // such as BtnGetFree, BtnClose and BtnYes are reached this way.
        EngineHost.Click(Object.FindObjectsOfType<Button>().First(b => b.name == name));
    }

    // The characters' lines end one after another (each clip's end event).
    void Speak(params string[] speakers)
    {
        // The dialog is read from the manager's private m_dialogController, cast to
        // LaundryDialogController.
        var dialog = (LaundryDialogController)manager.Get("m_dialogController");
        foreach (var who in speakers)
        {
            // Waits 2.5 s before each line's end event, and 2.5 s after the last one.
            EngineHost.Step(2.5f);
            EngineHost.AnimationEvent(dialog.transform.Find(who).gameObject, "OnAnimationOverCallBack");
        }
        EngineHost.Step(2.5f);
    }

    void EndCountDown()
    {
        EngineHost.Step(1f);
        // The first AnimationAudios under the UI is taken to be the countdown, and its end event
        // starts the round.
        EngineHost.AnimationEvent(ui.GetComponentInChildren<AnimationAudios>().gameObject, "OnAnimationOverCallBack");
    }

    void Hit()
    {
        // Taps the spot the hero is under, then allows 1.3 s for the find to play.
        EngineHost.TapWorld(hero.parent.position);
        EngineHost.Step(1.3f);
    }

    void Miss()
    {
        // Taps the first spot without the hero and waits only 0.1 s, so three misses come in quick
        // succession.
        EngineHost.TapWorld(spots.First(s => s != hero.parent).position);
        EngineHost.Step(0.1f);
    }

    [Fact]
    public void FindAlexBeforeTimeIsUpThenGoToTheLaundry()
    {
        Build();
        EngineHost.Step(1f);
        Assert.NotNull(ScenLockedController.Instance);
        EngineHost.Click(ScenLockedController.Instance.lockBtn);
        PluginManager.Instance.adsPlugin.SetRewardReady(true);
        ClickButton("BtnGetFree");
        EngineHost.Step(2f);
        Assert.Null(ScenLockedController.Instance);

        Speak("Kylie", "Alex", "Kylie");
        ClickButton("BtnClose");
        EndCountDown();

        // Two finds against Alex's two: a tie, and the player tries again.
        Hit(); Hit();
        Assert.Equal("2", ui.kylieText.text);
        // A 2 to 2 tie brings the confirm popup; BtnYes restarts the round with the score reset to
        // 0.
        Assert.True(Scene.RunUntil(() => ConfirmPopUpController.instance != null));
        EngineHost.Step(1f);
        ClickButton("BtnYes");
        EngineHost.Step(1.5f);
        Assert.Equal("0", ui.kylieText.text);
        EndCountDown();

        // Three misses in a row: he shows himself, smirking, and scores nothing.
        Miss(); Miss(); Miss();
        EngineHost.Step(1.2f);
        // After three misses, the last alex_hide state played must be alex_hide_smirked.
        Assert.Equal("alex_hide_smirked", hero.GetComponent<Animator>().stateHistory.Last(s => s.StartsWith("alex_hide")));
        Assert.Equal("0", ui.kylieText.text);
        Assert.True(hero.gameObject.activeSelf);
        Hit(); Hit(); Hit();
        Assert.Equal("3", ui.kylieText.text);

        // Time is up: three beat two, Kylie wins, and the laundry comes next.
        var kylie = ((Component)manager.Get("m_dialogController")).transform.Find("Kylie").GetComponent<Animator>();
        // The round ends on its own when the time runs out.
        Assert.True(Scene.RunUntil(() => !manager.isRunningGame));
        Speak("Kylie");
        Assert.Contains("kylie_Housework2_YeahDothelaundry", kylie.stateHistory);
        Assert.True(Scene.RunUntil(() => EngineHost.ActiveScene == "LaundryScene"));
        Scene.NoErrors();
    }
}
