/*
 * Drives the home page, the story page and the map through simulated time, taps and clicks, and
 * after each step asserts on positions, animator states, ad-plugin calls and the active scene.
 * Each test starts a fresh scene with Scene.New and builds only the objects and fields the
 * managers are wired to, then advances with EngineHost.Step or Frames. The step lengths decide
 * when each assertion is read, so changing a wait can move a check before or after the transition
 * it is meant to catch. Story and Map are builders shared by the tests, and Map sets the unlocked
 * level before any map object exists. Static state such as Loading.prevSceneName,
 * BasePageManager.sharedData and the plugin call logs is set or read across steps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The home page, the story page and the map, built as their scenes hold them.
public class HomeStoryMapTests
{
    /// <summary>
    /// Makes a UI object under the parent at anchored position (0, y); the cast to RectTransform
    /// throws unless Scene.Make, with its third argument true, gives the object a RectTransform.
    /// </summary>
    static RectTransform Ui(string name, Transform parent, float y = 0)
    {
        var rt = (RectTransform)Scene.Make(name, parent, true).transform;
        rt.anchoredPosition = new Vector2(0, y);
        return rt;
    }

    /// <summary>
    /// Clicks the object at a path below root, such as "Container/BtnYes"; Transform.Find returns
    /// null for a missing path, so a wrong path fails here with a null reference.
    /// </summary>
    static void ClickIn(Component root, string path) { EngineHost.Click(root.transform.Find(path).gameObject); }

    // The home page: the intro, the audio toggle, Escape's quit prompt, the arrival interstitial and Play.
    [Fact]
    public void HomePageRunsItsIntroAndPlayGoesToTheStory()
    {
        Scene.New("HomePage");
        // Set before the page is built so the page starts as if it came from the launch page, the
        // case in which the arrival interstitial is expected to be preloaded and shown.
        Loading.prevSceneName = "LaunchPage";
        var ui = Scene.Add<HomePageUIController>("UI", null, true);
        var logo = Ui("Logo", ui.transform, 200);
        logo.localScale = Vector3.one * 0.5f;
        logo.gameObject.AddComponent<LogoController>();
        var play = Ui("BtnPlay", ui.transform);
        play.gameObject.AddComponent<Button>();
        play.gameObject.AddComponent<UITouchScale>();
        play.gameObject.AddComponent<HomePagePlayButtonController>();
        var audio = Ui("BtnAudio", ui.transform);
        audio.gameObject.AddComponent<Toggle>();
        ui.Set("logo", logo).Set("btnPlay", play).Set("btnAudio", audio);
        // Gives each remaining controller field a bare UI object, so none is left unset when the
        // page starts.
        foreach (var f in new[] { "bottomCenter", "btnWeb", "btnShop", "btnSound", "btnPrivacy" }) ui.Set(f, Ui(f, ui.transform));
        // Its animator state is how the intro is checked: home_motion after four seconds.
        var person = Scene.Add<Animator>("Person");
        Scene.Add<HomePageManager>("HomePageManager").Set("persionAnim", person).Set("uiController", ui);

        EngineHost.Step(1f);
        // One second in, the logo sits at 568 rather than its built y of 200 and Play is hidden;
        // three seconds later the logo is back within 199.9 to 210 and Play is shown at about full
        // scale.
        Assert.Equal(568f, logo.anchoredPosition.y);
        Assert.False(play.gameObject.activeSelf);
        Assert.Contains("preload Interstitial", PluginManager.Instance.adsPlugin.calls);
        // The show call is expected only after the plugin reports the interstitial ready, so the
        // order checked is preload, ready, show.
        PluginManager.Instance.adsPlugin.SetAdReady(AdType.Interstitial, true);
        Assert.Contains("show Interstitial", PluginManager.Instance.adsPlugin.calls);
        EngineHost.Step(3f);
        Assert.Equal("home_motion", person.currentStateName);
        Assert.InRange(logo.anchoredPosition.y, 199.9f, 210f);
        Assert.True(play.gameObject.activeSelf);
        Assert.InRange(play.localScale.x, 0.99f, 1.1f);
        // The logo tap has no assertion of its own; only Scene.NoErrors at the end checks that it
        // raised nothing.
        EngineHost.Click(logo);

        EngineHost.Click(audio);
        // With a default of 1 in GetInt, a missing key would fail this check, so the toggle must
        // actually write 0 as well as mute the listener.
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0f, AudioListener.volume);

        // Runs No before Yes, so the false quit check comes before any quit is requested; each
        // pass must also leave the pop-up destroyed so the next Escape builds a new one.
        foreach (var yes in new[] { false, true })
        {
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Step(1f);
            ClickIn(ConfirmPopUpController.instance, yes ? "Container/BtnYes" : "Container/BtnNo");
            EngineHost.Step(1f);
            Assert.True(ConfirmPopUpController.instance == null);
            Assert.Equal(yes, EngineHost.QuitRequested);
        }

        EngineHost.Click(play);
        // The scene is still HomePage one second after Play and StoryPage half a second later,
        // which pins the change between 1 and 1.5 seconds after the click.
        EngineHost.Step(1f);
        Assert.Equal("HomePage", EngineHost.ActiveScene);
        EngineHost.Step(0.5f);
        Assert.Equal("StoryPage", EngineHost.ActiveScene);
        Scene.NoErrors();
    }

    /// <summary>
    /// Builds the story page and returns its view, handing back kylieAnim through out so the test
    /// can fire its animation event; the animator sits under a Kylie object under the dialog, and
    /// that parent's position is what the test reads.
    /// </summary>
    static StoryViewController Story(out Animator kylieAnim)
    {
        Scene.New("StoryPage");
        var view = Scene.Add<StoryViewController>("StoryView");
        // Four panels, comic1 to comic4, under the view; their sprites start unset and the test
        // later expects each to hold one.
        for (int i = 1; i <= 4; i++) view.Set("comic" + i, Scene.Add<SpriteRenderer>("Comic" + i, view.transform));
        var skip = Scene.Add<Image>("BtnSkip", null, true).gameObject.AddComponent<Button>();
        view.Set("btnSkip", skip);
        var dialog = Scene.Add<StoryPageDialogController>("Dialog");
        var kylie = Scene.Make("Kylie", dialog.transform);
        kylieAnim = Scene.Add<Animator>("KylieAnim", kylie.transform);
        kylieAnim.gameObject.AddComponent<AnimationAudios>();
        dialog.Set("mask", Scene.Add<Image>("Mask", null, true)).Set("kylie", kylie.transform);
        var manager = Scene.Add<StoryPageManager>("StoryPageManager");
        manager.preLoadImages.AddRange(new[] { "Story/1.png", "Story/2.png", "Story/3.png", "Story/4.png" });
        manager.Set("viewController", view).Set("dialogController", dialog);
        return view;
    }

    // The story page: Kylie's line, the four panels, then the map; Skip goes there at once.
    [Fact]
    public void StoryPlaysToTheMapOrSkipsThere()
    {
        Animator kylie;
        var view = Story(out kylie);
        // After four seconds the Kylie object is at x 2.55 to three decimals, the animator is on
        // kylie_LoadingStory_Momanddad and Skip is visible.
        EngineHost.Step(4f);
        Assert.Equal(2.55f, kylie.transform.parent.localPosition.x, 3);
        Assert.Equal("kylie_LoadingStory_Momanddad", kylie.currentStateName);
        Assert.True(view.btnSkip.gameObject.activeSelf);

        // Fires the animation's end event by hand because no clip runs here; two seconds later the
        // character is expected hidden.
        EngineHost.AnimationEvent(kylie.gameObject, "OnAnimationOverCallBack");
        EngineHost.Step(2f);
        Assert.False(kylie.gameObject.activeInHierarchy);
        // With 4 + 2 + 11.2 seconds gone, all panels are at x 0 with sprites and the scene has not
        // changed; 1.5 more seconds reach MapPage, so the story ends between 17.2 and 18.7
        // seconds.
        EngineHost.Step(11.2f);
        var comics = new[] { view.comic1, view.comic2, view.comic3, view.comic4 };
        Assert.All(comics, c => Assert.Equal(0f, c.transform.localPosition.x, 3));
        Assert.All(comics, c => Assert.NotNull(c.sprite));
        Assert.Equal("StoryPage", EngineHost.ActiveScene);
        EngineHost.Step(1.5f);
        Assert.Equal("MapPage", EngineHost.ActiveScene);
        Scene.NoErrors();

        // Rebuilds the page through another Scene.New inside Story; this time Skip is clicked
        // after four seconds and the map must be active within 0.1 seconds.
        view = Story(out kylie);
        EngineHost.Step(4f);
        EngineHost.Click(view.btnSkip);
        EngineHost.Step(0.1f);
        Assert.Equal("MapPage", EngineHost.ActiveScene);
    }

    // The map as its scene holds it: chapters "1".."6" with a collider and particles, the input manager
    // beside the view, and the page manager.
    static GameObject Map(int level)
    {
        // Set before any map object exists, so the level is in place before the page's first
        // frame.
        UnlockManager.instance.SetMapLevel(level);
        var root = Scene.Make("Map");
        var view = Scene.Make("MapView", root.transform);
        var menus = Scene.Make("Menus", view.transform);
        for (int i = 1; i <= 6; i++)
        {
            // Places chapter i at x = 1.2i − 4.2, so chapter 1 is at −3 and chapter 6 at 3, 1.2
            // apart; the bare number as the name is what lets Chapter's path "MapView/Menus/" + i
            // find it.
            var chapter = Scene.Sprite(i.ToString(), new Vector3(i * 1.2f - 4.2f, 0, 0), menus.transform);
            // All chapters start gray; the tests expect unlocked ones turned white, so gray is the
            // locked look.
            chapter.GetComponent<SpriteRenderer>().color = Color.gray;
            // This Stars child is where the reveal test counts playCount.
            Scene.Add<ParticleSystem>("Stars", chapter.transform);
        }
        view.AddComponent<SpriteLayerInputManager>();
        var viewController = view.AddComponent<MapViewController>().Set("menuContainer", menus.transform);
        Scene.Add<MapPageManager>("MapPageManager", root.transform).Set("viewController", viewController);
        return root;
    }

    /// <summary>
    /// Find returns null for a chapter number with no object, which the callers would then hit as a
    /// null reference.
    /// </summary>
    static Transform Chapter(GameObject map, int i) { return map.transform.Find("MapView/Menus/" + i); }

    // The map: unlocked chapters are lit and tappable, a tap sets the next mini-game and loads the chapter.
    [Fact]
    public void MapOpensTheUnlockedChapters()
    {
        Scene.New("MapPage");
        var map = Map(3);
        // At level 3, chapters 1 to 3 must have enabled colliders and white sprites and 4 to 6
        // disabled and gray; with no LevelComplete flag, no rate-us pop-up appears.
        EngineHost.Step(1f);
        for (int i = 1; i <= 6; i++)
        {
            Assert.Equal(i <= 3, Chapter(map, i).GetComponent<Collider2D>().enabled);
            Assert.Equal(i <= 3 ? Color.white : Color.gray, Chapter(map, i).GetComponent<SpriteRenderer>().color);
        }
        Assert.Empty(Object.FindObjectsOfType<RateUsPopUp>());

        // Tapping locked chapter 4 must start no Loading.
        EngineHost.TapWorld(Chapter(map, 4).position);
        Assert.True(Loading.current == null);
        // With the interstitial ready, chapter 1 sets PillowBattleManager.nextScene to
        // KitchenClean and makes a Loading carrying the interstitial; after 2.5 seconds the ad has
        // been shown and PillowBattle, not the kitchen, is active.
        PluginManager.Instance.adsPlugin.SetAdReady(AdType.Interstitial, true);
        EngineHost.TapWorld(Chapter(map, 1).position);
        Assert.Equal("KitchenClean", PillowBattleManager.nextScene);
        Assert.Equal(AdType.Interstitial, Loading.current.adType);
        EngineHost.Step(2.5f);
        Assert.Contains("show Interstitial", PluginManager.Instance.adsPlugin.calls);
        Assert.Equal("PillowBattle", EngineHost.ActiveScene);
        Scene.NoErrors();

        // At level 6, chapter 5 queues CleanBathroom and that scene itself becomes active, unlike
        // chapter 1, which passes through PillowBattle.
        Scene.New("MapPage");
        map = Map(6);
        EngineHost.Step(1f);
        EngineHost.TapWorld(Chapter(map, 5).position);
        EngineHost.Step(2.5f);
        Assert.Equal("CleanBathroom", PillowBattleManager.nextScene);
        Assert.Equal("CleanBathroom", EngineHost.ActiveScene);
    }

    // The map's rules: a newly unlocked chapter is revealed before it can be tapped; a finished level
    // brings the rate-us pop-up once, and never again.
    [Fact]
    public void NewChapterIsRevealedAndRatingIsAskedOnce()
    {
        Scene.New("MapPage");
        // These shared values make the page treat level 3 as newly unlocked and a level as just
        // finished.
        BasePageManager.sharedData["UnlockedMap"] = 3;
        BasePageManager.sharedData["LevelComplete"] = true;
        var map = Map(3);
        // Two frames in, chapter 3 is still untappable though unlocked; after 1.5 seconds it is
        // enabled and white, and its stars have played exactly once.
        EngineHost.Frames(2);
        Assert.False(Chapter(map, 3).GetComponent<Collider2D>().enabled);
        EngineHost.Step(1.5f);
        Assert.True(Chapter(map, 3).GetComponent<Collider2D>().enabled);
        Assert.Equal(Color.white, Chapter(map, 3).GetComponent<SpriteRenderer>().color);
        Assert.Equal(1, Chapter(map, 3).GetComponentInChildren<ParticleSystem>().playCount);
        Assert.Single(Object.FindObjectsOfType<RateUsPopUp>());

        // Object.Destroy takes effect at the end of the frame, hence the frame step before the
        // next map is built.
        Object.Destroy(map);
        EngineHost.Frames(1);
        // Set true again, yet the count stays at one, so the second map adds no second pop-up.
        BasePageManager.sharedData["LevelComplete"] = true;
        Map(3);
        EngineHost.Step(1.5f);
        Assert.Single(Object.FindObjectsOfType<RateUsPopUp>());
        Scene.NoErrors();
    }
}
