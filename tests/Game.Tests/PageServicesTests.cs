/*
 * Drives four page-level services against hand-built scenes: the unlock-all purchase on the dog
 * page, the camera photo pop-up, the banner offset and app-pause handling on the garden page, and
 * the more-games button. The static builders wire each page's fields the way the scenes hold them,
 * and Garden, Dog, Icon, Locked, Press and RunPests are internal so other test classes can reuse
 * them. Each test starts with Scene.New and builds its objects. It then advances time with
 * EngineHost.Step and fires OnAnimationOverCallBack itself wherever a clip would end. Every test
 * closes with Scene.NoErrors, so an error logged anywhere fails it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Unlock-all in a page, the photo, the banner and pause, the more-games button.
// The pages are built as their scenes hold them (shared with ShopTests and MenuTests).
public class PageServicesTests
{
    /// <summary>
    /// Makes an object with the UI flag set and casts its transform to RectTransform, so this
    /// relies on Scene.Make giving UI objects a RectTransform; the cast throws otherwise.
    /// </summary>
    static RectTransform UI(string name, Transform parent = null) { return (RectTransform)Scene.Make(name, parent, true).transform; }

    /// <summary>
    /// Builds a character with a body and an Anim child that carries both the Animator and the
    /// AnimationAudios, so GetComponentsInChildren on any parent finds both for the pause lists.
    /// </summary>
    static Transform Character(string name, Transform parent)
    {
        var body = Scene.Make(name, parent);
        var anim = Scene.Make("Anim", body.transform);
        anim.AddComponent<Animator>();
        anim.AddComponent<AnimationAudios>();
        return body.transform;
    }

    /// <summary>
    /// Sets the fields every page needs before it starts: a top UI that the banner moves, and empty
    /// pause lists that Garden later replaces with the dialog's characters.
    /// </summary>
    static T Page<T>(T page) where T : GamePageManager
    {
        page.topUI = UI("TopUI");
        page.appPauseStopAnimators = new Animator[0];
        page.appPauseStopAudio = new AnimationAudios[0];
        return page;
    }

    // The garden: UI controller on the Canvas, dialog and pest game in the world, a hidden scene lock.
    internal static GardenManager Garden(bool withLock)
    {
        var ui = Scene.Canvas.gameObject.AddComponent<GardenUIController>();
        ui.timeText = Scene.Add<Text>("Time", null, true);
        ui.alexText = Scene.Add<Text>("Alex", null, true);
        ui.kylieText = Scene.Add<Text>("Kylie", null, true);
        ui.gameTime = UI("GameTime");
        ui.headIcons = UI("HeadIcons");
        // Lifes is added under HeadIcons as the scene holds it.
        UI("Lifes", ui.headIcons);
        var dialog = Scene.Add<GardenDialogController>("GardenDialog");
        dialog.mask = Scene.Add<Image>("DialogMask", null, true);
        dialog.kylie = Character("Kylie", dialog.transform);
        dialog.alex = Character("Alex", dialog.transform);
        var pests = Scene.Add<PyrethroidViewController>("Pyrethroid");
        // The pest game starts inactive with empty insect and pest arrays; RunPests checks that it
        // reports running once the countdown ends.
        pests.insects = new Collider2D[0];
        pests.pests = new Collider2D[0];
        pests.gameObject.SetActive(false);

        var page = Page(Scene.Add<GardenManager>("GardenManager"));
        page.uiController = ui;
        page.dialogController = dialog;
        page.pyrethroidController = pests;
        page.mask = Scene.Add<Image>("Mask", null, true);
        // The pause lists come from the dialog in hierarchy order, so index 0 is Kylie's Animator,
        // created before Alex's; RunPests and the banner test both rely on that order.
        page.appPauseStopAnimators = dialog.GetComponentsInChildren<Animator>();
        page.appPauseStopAudio = dialog.GetComponentsInChildren<AnimationAudios>();
        // With a lock, the scene lock object starts inactive, its mask sits on the lock object
        // itself, and its button's click calls OnClickLock.
        if (withLock)
        {
            var lockGo = Scene.Make("SceneLock", null, true);
            lockGo.SetActive(false);
            page.lockController = lockGo.AddComponent<ScenLockedController>();
            page.lockController.mask = lockGo.AddComponent<Image>();
            var lockBtn = Scene.Add<Button>("LockBtn", lockGo.transform, true);
            lockBtn.onClick.AddListener(page.lockController.OnClickLock);
            page.lockController.lockBtn = lockBtn.transform;
        }
        return page;
    }

    // The dog scene: the care game, and collar icons locked by video and by purchase.
    internal static CleanAndFeedDogManager Dog()
    {
        var view = Scene.Add<CleanAndFeedDogController>("DogView");
        view.leftTree = Scene.Add<SpriteRenderer>("LeftTree", view.transform);
        view.rightTree = Scene.Add<SpriteRenderer>("RightTree", view.transform);
        view.dogHouse = Scene.Add<SpriteRenderer>("DogHouse", view.transform);
        var tool = Scene.Sprite("ShampooTool", Vector3.zero, view.transform);
        tool.AddComponent<SpriteDrag>();
        view.shampooTool = tool.AddComponent<DogShampooTool>();
        view.shampooTool.checkData1 = ScriptableObject.CreateInstance<ScribbleCheckData>();
        view.shampooTool.checkData2 = ScriptableObject.CreateInstance<ScribbleCheckData>();
        var ui = Scene.Add<CleanAndFeedDogUIController>("DogUI", null, true);
        ui.progressBar = Scene.Add<ProgressBar>("ProgressBar", ui.transform, true);
        ui.collarIconBar = UI("CollarIconBar", ui.transform);
        // One collar is locked by video and one by purchase; the unlock-all test clicks the second
        // (index 1) to reach the shop.
        Icon("Collar1", ToolIconButton.LockType.Video, ui.collarIconBar);
        Icon("Collar2", ToolIconButton.LockType.Iap, ui.collarIconBar);

        var page = Page(Scene.Add<CleanAndFeedDogManager>("CleanAndFeedDogManager"));
        page.preLoadImages = new List<string> { "Housework2/LeftTree.png", "Housework2/RightTree.png", "Housework3/DogHouse.png" };
        page.viewController = view;
        page.uiController = ui;
        return page;
    }

    /// <summary>
    /// Builds an icon as the collar bar holds it, with the lock sprites loaded from Resources; the
    /// icon puts up the lockImg child that Locked looks for.
    /// </summary>
    internal static ToolIconButton Icon(string id, ToolIconButton.LockType lockType, Transform parent = null)
    {
        var go = Scene.Make(id, parent, true);
        go.AddComponent<Image>();
        go.AddComponent<UITouchScale>();
        var icon = go.AddComponent<ToolIconButton>();
        icon.id = id;
        icon.lockType = lockType;
        icon.iapUnlockSprite = Resources.Load<Sprite>("IapLock");
        icon.adUnlockSprite = Resources.Load<Sprite>("VideoLock");
        return icon;
    }

    /// <summary>
    /// The click listener is OnClickButton on a CameraButtonController added to the button's own
    /// object; both photo tests open the PhotoPopUp through this button.
    /// </summary>
    static Button CameraButton()
    {
        var button = Scene.Add<Button>("ButtonCamera", null, true);
        button.onClick.AddListener(button.gameObject.AddComponent<CameraButtonController>().OnClickButton);
        return button;
    }

    /// <summary>
    /// An icon counts as locked while it has a direct child named lockImg.
    /// </summary>
    internal static bool Locked(ToolIconButton icon) { return icon.transform.Find("lockImg") != null; }

    /// <summary>
    /// Transform.Find returns null for a wrong path, so a mistyped path throws here instead of
    /// clicking nothing.
    /// </summary>
    internal static void Press(Component root, string path) { EngineHost.Click(root.transform.Find(path).gameObject); }

    // Kylie's dialog lines, the tip and the countdown: the garden's pest game runs.
    internal static PyrethroidViewController RunPests(GardenManager page)
    {
        // Six animation-over events go to the first pause Animator (Kylie's), one for each clip
        // end the intro waits for.
        EngineHost.Step(1.5f);
        for (int i = 0; i < 6; i++) EngineHost.AnimationEvent(page.appPauseStopAnimators[0].gameObject, "OnAnimationOverCallBack");
        EngineHost.Step(2.5f);
        // By now the tip pop-up is up. Closing it starts the countdown, whose clone on the Canvas
        // is ended by hand, and only then does the game run.
        Press(GameTipAlertPopController.instance, "Container/BtnClose");
        EngineHost.Step(0.5f);
        EngineHost.AnimationEvent(Scene.Canvas.Find("CountDown(Clone)").gameObject, "OnAnimationOverCallBack");
        Assert.True(page.pyrethroidController.gameIsRunning);
        return page.pyrethroidController;
    }

    [Fact]
    public void UnlockAllBringsTheTopUiBackAndOpensTheIcons()
    {
        Scene.New("CleanAndFeedDog");
        // With a banner ready, the top UI sits at y -110 after a second (the check compares to 2
        // decimal places).
        PluginManager.Instance.adsPlugin.SetAdReady(AdType.Banner, true);
        var page = Dog();
        EngineHost.Step(1f);
        Assert.Equal(-110f, page.topUI.anchoredPosition.y, 2);
        var icons = page.uiController.collarIconBar.GetComponentsInChildren<ToolIconButton>();
        Assert.All(icons, i => Assert.True(Locked(i)));

        // The player buys everything from the shop that a locked collar opens.
        PluginManager.Instance.iapPlugin.SucceedNextPurchase();
        EngineHost.Click(icons[1]);
        // Clicking the purchase-locked icon (index 1) opens an IapPopUp, and its Buy button
        // completes the purchase; a second later the top UI is back at 0.
        Press(Object.FindObjectOfType<IapPopUp>(), "Container/BtnBuy");
        EngineHost.Step(1f);

        Assert.Equal(0f, page.topUI.anchoredPosition.y, 2);
        Assert.All(icons, i => Assert.False(Locked(i)));
        Scene.NoErrors();
    }

    [Fact]
    public void CameraButtonTakesTheScreenShowsAndSavesIt()
    {
        Scene.New("GardenScene");
        var plugins = PluginManager.Instance;
        // The click captures the screen into a PhotoPopUp. After 0.5 s the pop-up has scaled to
        // one, and its picture has the size of Screen.width by Screen.height.
        EngineHost.Click(CameraButton());
        var photo = Object.FindObjectOfType<PhotoPopUp>();
        EngineHost.Step(0.5f);
        Assert.Equal(Vector3.one, photo.transform.localScale);
        Assert.Equal(new Vector2(Screen.width, Screen.height), new Vector2(photo.pic.texture.width, photo.pic.texture.height));

        // The download button asks for permission once, then saves one image named
        // HouseCleaning_Day to a file that must exist on disk.
        EngineHost.Click(photo.btnDown);
        Assert.Equal(1, plugins.permissionPlugin.requestCount);
        Assert.Equal(new[] { "HouseCleaning_Day" }, plugins.sharePlugin.savedNames);
        Assert.True(System.IO.File.Exists(plugins.sharePlugin.lastSavedPath));

        // Closing destroys the pop-up (a destroyed Unity object converts to false). The banner,
        // hidden while the photo was open, is shown again, in exactly that call order.
        EngineHost.Click(photo.btnClose);
        EngineHost.Step(1f);
        Assert.False(photo);
        Assert.Equal(new[] { "hide Banner", "unhide Banner" }, plugins.adsPlugin.calls);
        Scene.NoErrors();
    }

    [Fact]
    public void BannerMovesTopUiAndPhonePauseStopsAndResumesThePage()
    {
        Scene.New("GardenScene");
        var ads = PluginManager.Instance.adsPlugin;
        ads.SetAdReady(AdType.Banner, true);
        var page = Garden(false);
        EngineHost.Step(1.5f);
        Assert.Equal(-110f, page.topUI.anchoredPosition.y, 2);

        // Kylie speaks when the phone app is left; on return the resume ad plays behind a Loading.
        EngineHost.SetPlatform(RuntimePlatform.Android);
        var kylie = page.appPauseStopAnimators[0];
        var voice = kylie.GetComponent<AudioSource>();
        // The PlayAudio event starts a line on Kylie's AudioSource: 441000 samples at 44100 Hz on
        // one channel is 10 s, long enough to still be playing across the pause.
        EngineHost.AnimationEvent(kylie.gameObject, "PlayAudio", AudioClip.Create("Line", 441000, 1, 44100, false));
        // Pausing on Android disables Kylie's Animator and stops her voice. A level-complete ad is
        // made ready while the app is away.
        EngineHost.Pause(true);
        Assert.False(kylie.enabled);
        Assert.False(voice.isPlaying);
        ads.SetAdReady(AdType.AdType_LevelComplete, true);
        // On resume a Loading becomes current and must clear within 2 s, having shown that ad;
        // only after that are the Animator and the voice running again.
        EngineHost.Pause(false);
        Assert.True(Loading.current);
        Assert.True(Scene.RunUntil(() => !Loading.current, 2));
        Assert.Contains("show AdType_LevelComplete", ads.calls);
        Assert.True(kylie.enabled);
        Assert.True(voice.isPlaying);

        // Taking a photo pauses the pest game (OnCameraStart).
        var pests = RunPests(page);
        // Closing the photo leaves the pest game paused, with its countdown removed and a
        // PausePopUp on the Canvas.
        EngineHost.Click(CameraButton());
        EngineHost.Step(0.5f);
        Press(Object.FindObjectOfType<PhotoPopUp>(), "Container/BtnClose");
        Assert.True((bool)pests.Get("m_isPause"));
        Assert.Null(Scene.Canvas.Find("CountDown(Clone)"));
        Assert.NotNull(Scene.Canvas.Find("PausePopUp(Clone)"));
        // Resume removes the pop-up, but the game stays paused until the new countdown's clip
        // ends.
        Press(Scene.Canvas, "PausePopUp(Clone)/BtnResume");
        EngineHost.Step(0.5f);
        Assert.Null(Scene.Canvas.Find("PausePopUp(Clone)"));
        Assert.True((bool)pests.Get("m_isPause"));
        EngineHost.AnimationEvent(Scene.Canvas.Find("CountDown(Clone)").gameObject, "OnAnimationOverCallBack");
        Assert.False((bool)pests.Get("m_isPause"));
        Scene.NoErrors();
    }

    [Fact]
    public void MoreGamesButtonAsksTheServiceOnlyOnAPhone()
    {
        // The not-phone pass sets no platform and expects no refresh, so it relies on Scene.New
        // starting with a fresh platform and more-games service.
        foreach (var phone in new[] { true, false })
        {
            Scene.New("HomePage");
            if (phone) EngineHost.SetPlatform(RuntimePlatform.IPhonePlayer);
            var button = Scene.Sprite("MoreGame", Vector3.zero);
            var picture = button.GetComponent<SpriteRenderer>().sprite;
            button.AddComponent<MoreGameButton>();
            // After 8 s the service has been refreshed once on a phone and never otherwise, and
            // the button keeps its own sprite either way.
            EngineHost.Step(8f);
            var moreGame = PluginManager.Instance.moreGame;
            Assert.Equal(phone ? 1 : 0, moreGame.refreshCount);
            Assert.Same(picture, button.GetComponent<SpriteRenderer>().sprite);

            // A tap shows more games exactly once, in portrait, on both platforms; isShowMoreGame
            // is set and clears again within 2.5 s.
            EngineHost.TapWorld(button.transform.position);
            Assert.Equal(MGMManager.MGM_ORIENTATION.MGM_ORIENTATION_PORTRAIT, Assert.Single(moreGame.shows));
            Assert.True(MoreGameButton.isShowMoreGame);
            EngineHost.Step(2.5f);
            Assert.False(MoreGameButton.isShowMoreGame);
            Scene.NoErrors();
        }
    }
}
