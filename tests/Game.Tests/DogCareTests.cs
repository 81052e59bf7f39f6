/*
 * Plays the dog-care mini game through MiniGamePlay's helpers, against a yard built by Build. The
 * page field is shared by Build, Tool and the tests: MiniGamePlay.Arrive is given Build and waits
 * until page is set. The main test shampoos, rinses, feeds, waters and dresses the dog, checks the
 * Animator's state history, then uses Finish to reach MapPage with level 5 unlocked. The other two
 * tests check which dress-up lines are played and where the soaping hand goes.
 */
using System.Linq;
using DragonBone;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Dog care: shampoo, rinse, the shake, food and water, then the collar dress-up; Finish unlocks level 5.
public class DogCareTests
{
    /// <summary>
    /// Null until Build runs; Arrive's condition waits on exactly this.
    /// </summary>
    CleanAndFeedDogManager page;

    GameObject Tool(string name)
    {
        // Reads page.viewController, so Build must assign the view before calling Tool. Every tool
        // starts at (8, 0, -1) with a Pour particle child.
        var go = MiniGamePlay.Draggable(name, page.viewController.transform, new Vector3(8, 0, -1));
        Scene.Add<ParticleSystem>("Pour", go.transform);
        return go;
    }

    void Build()
    {
        page = Scene.Add<CleanAndFeedDogManager>("CleanAndFeedDogManager");
        page.preLoadImages.AddRange(new[] { "Housework2/LeftTree.png", "Housework2/RightTree.png", "Housework3/DogHouse.png" });
        var view = page.viewController = Scene.Add<CleanAndFeedDogController>("Yard");
        view.leftTree = Scene.Add<SpriteRenderer>("LeftTree", view.transform);
        view.rightTree = Scene.Add<SpriteRenderer>("RightTree", view.transform);
        view.dogHouse = Scene.Add<SpriteRenderer>("DogHouse", view.transform);
        // The dog, Max, holds the Animator, both collars, the dirt, and the particles the view
        // uses.
        var dog = Scene.Make("Max", view.transform).transform;
        view.dogAnim = dog.gameObject.AddComponent<Animator>();
        view.defaultCollar = Scene.Make("Collar", dog);
        view.changeCollars = Scene.Add<SpriteRenderer>("NewCollar", dog);
        // One dirt mesh and one head-dirt frame; the main test waits for both alphas to reach 0
        // after shampooing.
        view.dirtys = new[] { Scene.Add<SpriteMesh>("Dirt", dog) };
        view.frames = new[] { Scene.Add<SpriteFrame>("HeadDirt", dog) };
        var fx = new[] { "Head", "Body", "Water", "Sparkle" }.Select(n => Scene.Add<ParticleSystem>(n, dog)).ToArray();
        // The particles are assigned by their order in the list: Head, Body, Water, Sparkle.
        view.headParticle = fx[0]; view.bodyParticle = fx[1]; view.waterPaticle = fx[2]; view.dogComplteParticle = fx[3];

        var shampoo = view.shampooTool = Tool("Shampoo").AddComponent<DogShampooTool>();
        shampoo.foamPrefab = Scene.Make("Foam").transform;
        shampoo.foamAddContainer1 = MiniGamePlay.At("HeadFoam", dog, -1, 1);
        shampoo.foamAddContainer2 = MiniGamePlay.At("BodyFoam", dog, -1, -1);
        // Each zone: three check points a unit apart on a line through its container.
        shampoo.checkData1 = shampoo.checkData2 = ScribbleCheckData.CreateGrid(new Bounds(Vector3.zero, new Vector3(3, 0.5f)), new Vector2(100, 100));
        view.cleanTool = Tool("Shower").AddComponent<DogShampooCleanTool>();
        // The shower is linked to the shampoo tool; the main test expects rinsing to empty both
        // foam containers.
        view.cleanTool.shampooTool = shampoo;

        view.dogBasin = Scene.Sprite("Bowl", new Vector3(0, -8, 0), view.transform, 2).transform;
        Scene.Make("TopPos", view.dogBasin);
        foreach (var n in new[] { "Food", "Water" }) Scene.Add<SpriteRenderer>(n, view.dogBasin).gameObject.SetActive(false);
        Scene.Add<ParticleSystem>("Stars", view.dogBasin);
        var bowl = view.dogBasin.GetComponent<Collider2D>();
        // DropsOn ties a drop on the bowl's collider to the view's OnAddDogFood; the cup does the
        // same with OnAddDogWater.
        view.dogFoodTool = Tool("FoodBag").DropsOn(bowl, view, "OnAddDogFood", null);
        view.dogCupTool = Tool("Cup").DropsOn(bowl, view, "OnAddDogWater", null);

        var ui = page.uiController = Scene.Add<CleanAndFeedDogUIController>("UI", null, true);
        ui.progressBar = Scene.Add<ProgressBar>("ProgressBar", ui.transform, true);
        ui.progressBar.bar = Scene.Add<Image>("Bar", ui.progressBar.transform, true);
        Scene.Add<ParticleSystem>("Stars", ui.progressBar.transform, true);
        ui.buttonFinish = Scene.Add<Button>("Finish", ui.transform, true);
        // A persistent listener, stored as the Inspector stores one, that calls OnClickFinish by
        // name.
        ui.buttonFinish.onClick.AddPersistentListener(ui, "OnClickFinish");
        ui.decorListBar = MiniGamePlay.Ui("DecorList", ui.transform);
        ui.iconBarContent = MiniGamePlay.Ui("Content", ui.decorListBar);
        ui.decorListBar.gameObject.SetActive(false);
        ui.collarIconBar = MiniGamePlay.Ui("CollarBar", ui.transform);
        // Three icons, Collar1 to Collar3, each calling ChangeCollar with its own number 1 to 3.
        for (int i = 1; i <= 3; i++)
        {
            var icon = Scene.Add<UITouchScale>("Collar" + i, ui.collarIconBar, true).gameObject.AddComponent<ToolIconButton>();
            icon.onClickEvent.AddPersistentListener(view, "ChangeCollar", i);
        }
        ui.collarIconBar.gameObject.SetActive(false);
    }

    [Fact]
    public void WashFeedAndDressTheDogThenUnlockLevel5()
    {
        MiniGamePlay.Arrive("CleanAndFeedDog", Build, () => page != null);
        var view = page.viewController;
        var shampoo = view.shampooTool;
        // Corners of a rectangle from x -2.5 to 0.5 and y -1 to 1; one drag around it covers both
        // the y = 1 and y = -1 lines.
        var overBoth = new[] { new Vector3(-2.5f, 1, 0), new Vector3(0.5f, 1, 0), new Vector3(0.5f, -1, 0), new Vector3(-2.5f, -1, 0) };
        var bowl = new Vector3(0.2f, -2.49f, 0);

        MiniGamePlay.Drag(shampoo, overBoth);
        Assert.True(Scene.RunUntil(() => view.dirtys[0].color.a == 0 && view.frames[0].color.a == 0, 2f));
        // Shampooing leaves six foam pieces across the two containers and fills the progress bar.
        Assert.Equal(6, shampoo.foamAddContainer1.childCount + shampoo.foamAddContainer2.childCount);
        Assert.Equal(1f, page.uiController.progressBar.progress);
        MiniGamePlay.Drag(view.cleanTool, overBoth);
        Assert.True(Scene.RunUntil(() => view.dogAnim.currentStateName == "max_swing", 4f));
        Assert.Equal(0, shampoo.foamAddContainer1.childCount + shampoo.foamAddContainer2.childCount);

        MiniGamePlay.Drag(view.dogFoodTool, bowl);
        Assert.True(Scene.RunUntil(() => view.dogAnim.currentStateName == "max_eating", 8f));
        MiniGamePlay.Drag(view.dogCupTool, bowl);
        Assert.True(Scene.RunUntil(() => view.dogBasin == null, 15f));
        // The history must hold exactly these four states in this order, so no other state may
        // play in between.
        Assert.Equal(new[] { "max_shower", "max_swing", "max_eating", "max_drink" }, view.dogAnim.stateHistory);

        var ui = page.uiController;
        // For the dress-up, the collar bar is reparented under the decor list's content and shown.
        Assert.True(Scene.RunUntil(() => ui.collarIconBar.parent == ui.iconBarContent && ui.collarIconBar.gameObject.activeInHierarchy));
        var collar = view.changeCollars.sprite;
        // Child 1 is Collar2; its sprite must replace the current one within a second.
        EngineHost.Click(ui.collarIconBar.GetChild(1));
        Assert.True(Scene.RunUntil(() => view.changeCollars.sprite != collar, 1f));
        Assert.False(view.defaultCollar.activeSelf);

        EngineHost.Click(ui.buttonFinish);
        MiniGamePlay.ArrivesAt("MapPage", 5f);
        Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
    }

    // Collar choices: the first and then every third plays one of the page's dress-up lines.
    [Fact]
    public void CollarChoicesPlayTheDressLines()
    {
        MiniGamePlay.Arrive("CleanAndFeedDog", Build, () => page != null);
        page.StartDogDressup();
        var bar = page.uiController.collarIconBar;
        Assert.True(Scene.RunUntil(() => bar.gameObject.activeInHierarchy));
        // Clearing the reports and seeding Random makes only these clicks count and their line
        // choices repeatable.
        EngineHost.Reports.Clear();
        Random.InitState(7);

        // Thirty clicks cycle Collar1, Collar2, Collar3 in turn.
        for (int i = 0; i < 30; i++) EngineHost.Click(bar.GetChild(i % 3));

        var dressLines = new[] { "Pretty", "MyFavorite", "Cool", "Great", "Perfect", "Cute" };
        // Each report's text after its first space is matched against the six dress lines.
        var lines = EngineHost.Reports.Select(r => r.Substring(r.IndexOf(' ') + 1)).Where(dressLines.Contains).ToArray();
        // Thirty clicks give ten lines, from clicks 1, 4, 7 up to 28.
        Assert.Equal(10, lines.Length);
        Assert.Contains(lines, l => l == "Pretty" || l == "MyFavorite" || l == "Cute");
        Scene.NoErrors();
    }

    // Soaping by hand: the hand follows the pointer at its own depth, in front of the camera.
    [Fact]
    public void TheHandFollowsThePointerAtItsOwnDepth()
    {
        MiniGamePlay.Arrive("CleanAndFeedDog", Build, () => page != null);
        // The hand is assigned after arrival, as a fresh transform at the origin.
        var hand = page.viewController.shampooTool.hand = Scene.Make("Hand").transform;
        EngineHost.PointerDown(EngineHost.ScreenOf(new Vector3(-2.5f, 1, 0)));
        EngineHost.PointerMove(EngineHost.ScreenOf(new Vector3(0.5f, 1, 0)), 5);
        // The hand must end within 0.01 of the pointer's world point (0.5, 1, 0); on failure, the
        // message prints where it actually is.
        Assert.True(Vector3.Distance(new Vector3(0.5f, 1, 0), hand.position) < 0.01f, hand.position.ToString());
        EngineHost.PointerUp();
    }
}
