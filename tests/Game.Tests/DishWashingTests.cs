/*
 * Drives the kitchen dish-washing game end to end through simulated pointer input. Kitchen builds
 * the KitchenClean scene by hand, wiring every controller field, and StartDishes starts the dish
 * game and lets the tools land. WashDish then walks one dish through its steps: tap it, scrub its
 * copy over both foam points, tap again, towel over both water drops, and drag it to the shelf.
 * The tests check that eight washed dishes lead through Finish to map level 2 and back to MapPage,
 * and that dishes tapped out of turn stay put.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The kitchen's dish game, which starts when the floor and walls are clean (KitchenManager.StartCleanDish).
public class DishWashingTests
{
    /// <summary>
    /// World position of the shelf sprite. The final drag in WashDish drops each dish here, so it
    /// must match the position the shelf is created with in Kitchen.
    /// </summary>
    static readonly Vector3 ShelfPos = new Vector3(5, 2, 0);

    // The KitchenClean scene's objects: the page, the cleaning view (its layers and tools), the dish
    // game (input manager, eight dishes each with its scrubbable copy "_1" holding foam check points
    // and water drops, the shelf with a place per dish, sponge and towel) and the progress UI.
    static KitchenCleanDishController Kitchen()
    {
        Scene.New("KitchenClean");
        var page = Scene.Add<KitchenManager>("KitchenManager");
        // Each short name is prefixed and given an extension, e.g. "WallDirty1" becomes
        // "Housework1/WallDirty1.png".
        page.preLoadImages.AddRange(new[] { "WallDirty1", "WallDirty2", "WallDirty3", "Dirty_CleanWater", "CleanFloor", "CleanWall", "Dirty_Dust" }.Select(p => "Housework1/" + p + ".png"));
        page.mask = Scene.Add<Image>("Mask", null, true);
        page.mask.gameObject.SetActive(false);

        var clean = page.gameCleanViewController = Scene.Add<KitchenGameCleanController>("KitchenCleanView");
        // Local helper numbering from 1: Painters("Wall", 3) creates Wall1, Wall2 and Wall3 under
        // the cleaning view.
        RenderTexturePainter[] Painters(string name, int n) => Enumerable.Range(1, n).Select(i => Scene.Add<RenderTexturePainter>(name + i, clean.transform)).ToArray();
        clean.dirty_wall = Painters("Wall", 3);
        clean.dirty_cleanwaters = Painters("Water", 3);
        clean.dirty_dust = Painters("Dust", 1)[0];
        clean.cleanFloor = Scene.Add<SpriteRenderer>("CleanFloor", clean.transform);
        clean.cleanWall = Scene.Add<SpriteRenderer>("CleanWall", clean.transform);
        clean.mopTool = Tool<KitchenMopTool>("Mop", new Vector3(-6, -3, 0), clean.transform);
        // The mop is given only the dust layer, while the rag gets the three wall painters.
        clean.mopTool.painters = new[] { clean.dirty_dust };
        clean.sprayTool = Tool<KitchenSprayTool>("Spray", new Vector3(-6, 0, 0), clean.transform);
        clean.ragTool = Tool<KitchenRagTool>("Rag", new Vector3(-6, 3, 0), clean.transform);
        clean.ragTool.painters = clean.dirty_wall;
        clean.dustbinTool = Scene.Make("Dustbin", clean.transform).transform;
        clean.rubbishTips = Scene.Make("RubbishTips", clean.transform);
        clean.rubbishTips.SetActive(false);

        var game = Scene.Make("CleanDish");
        // The dish game root starts inactive; the tests only use it after StartCleanDish has run.
        game.SetActive(false);
        game.AddComponent<SpriteLayerInputManager>();
        var dishes = page.cleanDishController = game.AddComponent<KitchenCleanDishController>();
        dishes.mask = Scene.Add<SpriteRenderer>("DishMask", game.transform);
        dishes.mianTool = Tool<KitchenMianTool>("Sponge", new Vector3(-5, 2, 0), game.transform);
        dishes.mianTool.foamPrefab = Scene.Add<SpriteRenderer>("Foam", game.transform).transform;
        dishes.maoJingTool = Tool<KitchMaoJingTool>("Towel", new Vector3(-5, 0, 0), game.transform);
        // The shelf collider starts disabled. WashDish waits for it to be enabled before it drags
        // a dish onto it.
        dishes.shelf = Scene.Sprite("Shelf", ShelfPos, game.transform, 3).GetComponent<Collider2D>();
        dishes.shelf.enabled = false;
        dishes.penTip = Scene.Make("PenTip", game.transform);
        dishes.penTip.SetActive(false);
        dishes.waterParticle = Scene.Add<ParticleSystem>("Water", game.transform);
        dishes.dishContainer = Scene.Make("Dishes", game.transform).transform;
        // Dishes are numbered 1 to 8 at x = 1.2 * i - 5.4, so dish 1 sits at -4.2 and dish 8 at
        // 4.2, all at y = -3.
        for (int i = 1; i <= 8; i++)
        {
            Scene.Sprite("canju_0" + i, new Vector3(1.2f * i - 5.4f, -3, 0), dishes.dishContainer);
            // Each dish gets a hidden "_1" copy at the container's origin, with its collider and
            // SpriteDrag off. The copy, not the dish, is what gets scrubbed, dried and dragged.
            var dirty = Scene.Sprite("canju_0" + i + "_1", Vector3.zero, dishes.dishContainer);
            dirty.GetComponent<Collider2D>().enabled = false;
            dirty.AddComponent<SpriteDrag>().enabled = false;
            var toShelf = dirty.AddComponent<SpriteCollisionTriggerTool>();
            toShelf.cols = new[] { dishes.shelf };
            // Dropping the copy on the shelf collider calls OnShelf with that copy. The lambda
            // captures the loop's own dirty local, so each of the eight listeners refers to its
            // own dish.
            toShelf.onDrop.AddListener(() => dishes.OnShelf(dirty.transform));
            // foam1 and foam2 sit 0.3 to either side of the copy's centre; the sponge drag in
            // WashDish passes through exactly these local points.
            Scene.Make("foam1", dirty.transform).transform.localPosition = new Vector3(-0.3f, 0, 0);
            Scene.Make("foam2", dirty.transform).transform.localPosition = new Vector3(0.3f, 0, 0);
            // shuidi1 and shuidi2 start hidden, and the towel drag in WashDish goes to their
            // positions.
            Scene.Sprite("shuidi1", new Vector3(-0.3f, 0.2f, 0), dirty.transform, 0.3f).SetActive(false);
            Scene.Sprite("shuidi2", new Vector3(0.3f, -0.2f, 0), dirty.transform, 0.3f).SetActive(false);
            dirty.SetActive(false);
            // A hidden placeholder on the shelf, named like the copy ("canju_0" + i + "_1").
            // WashDish checks that it turns active once the dish is shelved.
            Scene.Make(dirty.name, dishes.shelf.transform).SetActive(false);
        }

        var ui = page.uiController = Scene.Add<KitchenUIController>("KitchenUI", null, true);
        ui.progressBar = Scene.Add<ProgressBar>("ProgressBar", ui.transform, true);
        ui.progressBar.bar = Scene.Add<Image>("Bar", ui.progressBar.transform, true);
        ui.buttonFinish = Scene.Add<Button>("ButtonFinish", ui.transform, true);
        ui.buttonFinish.onClick.AddListener(ui.OnClickFinish);
        ui.completeParticle = Scene.Add<ParticleSystem>("Stars", ui.transform);
        return dishes;
    }

    /// <summary>
    /// Creates a draggable sprite carrying T at the given point, e.g. the sponge at (-5, 2) under
    /// the dish game.
    /// </summary>
    static T Tool<T>(string name, Vector3 at, Transform parent) where T : Component
    {
        var go = Scene.Sprite(name, at, parent);
        go.AddComponent<SpriteDrag>();
        return go.AddComponent<T>();
    }

    // The floor and walls are done: the dish game comes in and its tools land.
    static KitchenCleanDishController StartDishes()
    {
        var dishes = Kitchen();
        // Two frames let the scene's components start up before StartCleanDish is called on the
        // manager's instance.
        EngineHost.Frames(2);
        KitchenManager.instance.StartCleanDish();
        EngineHost.Step(1.1f);
        return dishes;
    }

    /// <summary>
    /// Transform.Find returns null once a dish is gone, which ADishTappedOutOfTurnStays asserts for
    /// dish 1.
    /// </summary>
    static Transform Dish(KitchenCleanDishController dishes, int i) { return dishes.dishContainer.Find("canju_0" + i); }

    // Presses at a world point, passes the others, releases.
    static void Drag(Vector3 from, params Vector3[] path)
    {
        EngineHost.PointerDown(EngineHost.ScreenOf(from));
        foreach (var p in path) EngineHost.PointerMove(EngineHost.ScreenOf(p), 10);
        EngineHost.PointerUp();
    }

    static void WashDish(KitchenCleanDishController dishes, int i)
    {
        // Tapping the dish begins its wash; the wait below treats an enabled sponge collider as
        // the sign that the sponge is usable.
        EngineHost.TapWorld(Dish(dishes, i).position);
        var sponge = dishes.mianTool.GetComponent<Collider2D>();
        Assert.True(Scene.RunUntil(() => sponge.enabled));
        var dirty = dishes.dishContainer.Find("canju_0" + i + "_1");
        // The foam points are converted with TransformPoint because the copy is no longer at its
        // built position when it is scrubbed.
        Drag(sponge.transform.position, dirty.TransformPoint(new Vector3(-0.3f, 0, 0)), dirty.TransformPoint(new Vector3(0.3f, 0, 0)));

        // The scrub counts as done once a KitchenDishDirtyController has been added to the copy.
        Assert.True(Scene.RunUntil(() => dirty.GetComponent<KitchenDishDirtyController>() != null));
        EngineHost.Frames(1);
        EngineHost.TapWorld(dirty.position);
        var towel = dishes.maoJingTool.GetComponent<Collider2D>();
        Assert.True(Scene.RunUntil(() => towel.enabled));
        // Waits half a second after the towel becomes usable before drying.
        EngineHost.Step(0.5f);
        Drag(towel.transform.position, dirty.Find("shuidi1").position, dirty.Find("shuidi2").position);

        Assert.True(Scene.RunUntil(() => dishes.shelf.enabled));
        // The drop at ShelfPos lands inside the shelf collider, which fires the copy's onDrop and
        // so OnShelf.
        Drag(dirty.position, ShelfPos);
        // Once shelved, the copy is destroyed and its named placeholder on the shelf must be
        // active.
        Assert.True(Scene.RunUntil(() => dirty == null));
        Assert.True(dishes.shelf.transform.Find("canju_0" + i + "_1").gameObject.activeSelf);
    }

    [Fact]
    public void EightDishesWashedUnlockTheSecondChapter()
    {
        var dishes = StartDishes();
        Assert.True(Scene.RunUntil(() => dishes.penTip.activeSelf));
        for (int i = 1; i <= 8; i++) WashDish(dishes, i);

        var finish = KitchenManager.instance.uiController.buttonFinish;
        // Waits for the Finish button's local x to reach exactly -60, its position once it has
        // slid in.
        Assert.True(Scene.RunUntil(() => finish.transform.localPosition.x == -60));
        EngineHost.Click(finish);
        // Finish records level 2 both in the shared page data and in UnlockManager.
        Assert.Equal(2, BasePageManager.sharedData["UnlockedMap"]);
        Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());
        // After 2.5 s the kitchen is still active; the switch to MapPage comes later and is
        // awaited below.
        EngineHost.Step(2.5f);
        Assert.Equal("KitchenClean", EngineHost.ActiveScene);
        Assert.True(Scene.RunUntil(() => EngineHost.ActiveScene == "MapPage"));
        Scene.NoErrors();
    }

    // One dish at a time: a dish tapped while the tools come in, or while another is being washed, stays.
    [Fact]
    public void ADishTappedOutOfTurnStays()
    {
        var dishes = StartDishes();
        var first = Dish(dishes, 1).position;
        // This tap comes while the tools are landing, before penTip shows, and dish 1 keeps its x
        // a second later.
        EngineHost.TapWorld(first);
        EngineHost.Step(1f);
        Assert.Equal(first.x, Dish(dishes, 1).position.x);

        Assert.True(Scene.RunUntil(() => dishes.penTip.activeSelf));
        // With penTip shown, dish 1 is tapped and dish 2 right after, while dish 1 is still being
        // washed.
        EngineHost.TapWorld(first);
        var second = Dish(dishes, 2).position;
        EngineHost.TapWorld(second);
        EngineHost.Step(1f);
        // Dish 1 is gone from the container, while dish 2 keeps its position and its copy stays
        // hidden.
        Assert.Null(Dish(dishes, 1));
        Assert.Equal(second.x, Dish(dishes, 2).position.x);
        Assert.False(dishes.dishContainer.Find("canju_02_1").gameObject.activeSelf);
        Scene.NoErrors();
    }
}
