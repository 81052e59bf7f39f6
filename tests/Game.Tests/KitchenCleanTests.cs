/*
 * Builds the kitchen by hand, with a KitchenManager holding the UI, the cleaning view and a hidden
 * dish game, then plays the whole cleaning through pointer input and checks the order of its
 * stages. The stages run rubbish, mop, spray, rag. Before each tool is used, the test waits with
 * Scene.RunUntil until the previous tool is destroyed and the next one's collider is enabled.
 * DragKit builds the dirty layers and the draggable tools, and its Scrub wipes a rectangle, so the
 * layer sizes here are also the areas scrubbed. The run ends when the dish game is active and the
 * dishwash screen event is logged.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The kitchen clean: rubbish to the bin, then mop, spray and rag over the dirt; the bar fills and the dish game starts.
public class KitchenCleanTests
{
    // The water's box is wider than the wall's; its square picture then runs past the wiped rows.
    static readonly Vector2 WallSize = new Vector2(2, 1.5f), WaterSize = new Vector2(2.4f, 1.5f), DustSize = new Vector2(4, 1.5f);
    /// <summary>
    /// Centre of the dust layer; the mop scrubs the 4 by 1.5 rectangle around it.
    /// </summary>
    static readonly Vector3 Dust = new Vector3(-2, -2.5f, 0);
    /// <summary>
    /// X of the three walls, all at y 2.5; each matching water layer sits at z −0.1, in front of
    /// its wall.
    /// </summary>
    static readonly float[] WallX = { -4, -1.5f, 1 };

    [Fact]
    public void CleaningTheKitchenStartsTheDishGame()
    {
        Scene.New("KitchenClean");
        var manager = Scene.Add<KitchenManager>("KitchenManager");
        // Each name gets the Housework1 prefix, so "WallDirty1" becomes
        // "Housework1/WallDirty1.png".
        manager.preLoadImages.AddRange(new[] { "WallDirty1", "WallDirty2", "WallDirty3", "Dirty_CleanWater", "CleanFloor", "CleanWall", "Dirty_Dust" }.Select(n => "Housework1/" + n + ".png"));

        var ui = manager.uiController = Scene.Add<KitchenUIController>("UI", null, true);
        ui.progressBar = Scene.Add<ProgressBar>("ProgressBar", ui.transform, true);
        Scene.Add<ParticleSystem>("Particle", ui.progressBar.transform);
        manager.mask = Scene.Add<Image>("Mask", null, true);
        manager.mask.gameObject.SetActive(false);

        var clean = manager.gameCleanViewController = Scene.Add<KitchenGameCleanController>("CleanView");
        var view = clean.transform;
        var corner = Scene.Make("ToolCorner", view).transform;
        corner.position = new Vector3(5, -4, 0);
        // Local offset for the bin and every tool under the corner at (5, −4), which puts them at
        // (6.35, −5.35) in world space.
        var offScreen = new Vector3(1.35f, -1.35f, 0);
        var walls = WallX.Select((x, i) => DragKit.Layer("WallDirty" + i, new Vector3(x, 2.5f, 0), WallSize, view)).ToArray();
        var waters = WallX.Select((x, i) => DragKit.Layer("Water" + i, new Vector3(x, 2.5f, -0.1f), WaterSize, view)).ToArray();
        clean.dirty_wall = walls;
        clean.dirty_cleanwaters = waters;
        clean.dirty_dust = DragKit.Layer("Dust", Dust, DustSize, view);
        clean.cleanFloor = Scene.Add<SpriteRenderer>("CleanFloor", view);
        clean.cleanWall = Scene.Add<SpriteRenderer>("CleanWall", view);
        clean.cleanFloorFinishParticle = Scene.Add<ParticleSystem>("FloorParticle", view);
        clean.cleanWallFinishParticle = Scene.Add<ParticleSystem>("WallParticle", view);
        clean.rubbishTips = Scene.Make("RubbishTips", view);
        clean.rubbishTips.SetActive(false);

        var bin = Scene.Sprite("Dustbin", Vector3.zero, corner);
        bin.transform.localPosition = offScreen;
        Scene.Make("TopPos", bin.transform).transform.localPosition = new Vector3(0, 0.5f, 0);
        clean.dustbinTool = bin.transform;
        var mop = clean.mopTool = DragKit.Tool("Mop", corner, offScreen).gameObject.AddComponent<KitchenMopTool>();
        // The mop paints only the dust layer, while the rag paints all six wall and water layers,
        // so the water the spray lays down must be wiped as well.
        mop.painters = new[] { clean.dirty_dust };
        var spray = clean.sprayTool = DragKit.Tool("Spray", corner, offScreen).gameObject.AddComponent<KitchenSprayTool>();
        spray.cols = waters.Select(w => w.GetComponent<Collider2D>()).ToArray();
        var rag = clean.ragTool = DragKit.Tool("Rag", corner, offScreen).gameObject.AddComponent<KitchenRagTool>();
        rag.painters = walls.Concat(waters).ToArray();

        // Eight pieces at x = −5.5 + 1.1i, from −5.5 to 2.2, along y −4.3; dropping one on the
        // bin's collider calls AddToDustbin with that piece.
        var rubbish = Enumerable.Range(0, 8).Select(i =>
        {
            var piece = DragKit.Tool("Laji" + i, view, new Vector3(-5.5f + i * 1.1f, -4.3f, 0));
            var trigger = piece.gameObject.AddComponent<SpriteCollisionTriggerTool>();
            trigger.cols = new[] { bin.GetComponent<Collider2D>() };
            trigger.draggingTips = Scene.Make("DragTip", piece.transform).transform;
            trigger.onDrop.AddPersistentListener(clean, "AddToDustbin", piece.transform);
            return piece.transform;
        }).ToArray();

        var cupboard = Scene.Sprite("Cupboard", new Vector3(5, 3, 0), view).AddComponent<KitchenDecorOpenClose>();
        cupboard.openAnimName = "Open";
        var animator = cupboard.gameObject.AddComponent<Animator>();

        var dishes = manager.cleanDishController = DishGame();

        // The rubbish tips showing marks the cleaning as ready for input; the cupboard tap then
        // checks that the decor works during the rubbish stage.
        Assert.True(Scene.RunUntil(() => clean.rubbishTips.activeSelf));
        EngineHost.TapWorld(cupboard.transform.position);
        Assert.Equal("Open", animator.currentStateName);

        foreach (var piece in rubbish) EngineHost.DragWorld(piece.position, bin.transform.position);
        // The bin is expected to be destroyed once all eight pieces are in.
        Assert.True(Scene.RunUntil(() => bin == null));
        EngineHost.Step(0.2f);
        DragKit.Scrub(mop, Dust, DustSize);
        Assert.Equal(1f, clean.cleanFloor.color.a);

        Assert.True(Scene.RunUntil(() => mop == null && spray.GetComponent<Collider2D>().enabled));
        // The spray is held down across all three walls in one press: five frames to move over
        // each wall, 55 frames there, then release; after that every water layer's alpha must be
        // at least 1.
        EngineHost.PointerDown(EngineHost.ScreenOf(spray.transform.position));
        foreach (var x in WallX) { EngineHost.PointerMove(EngineHost.ScreenOf(new Vector3(x, 2.5f, 0)), 5); EngineHost.Frames(55); }
        EngineHost.PointerUp();
        Assert.All(waters, w => Assert.True(w.GetCanvasAlpha() >= 1f));

        Assert.True(Scene.RunUntil(() => spray == null && rag.GetComponent<Collider2D>().enabled));
        // Scrubbing each wall rectangle with the rag must bring the bar to 1 and the clean wall to
        // full alpha.
        foreach (var x in WallX) DragKit.Scrub(rag, new Vector3(x, 2.5f, 0), WallSize);
        EngineHost.Step(0.3f);
        Assert.Equal(1f, ui.progressBar.progress);
        Assert.Equal(1f, clean.cleanWall.color.a);

        // The dishwash event is waited for; then the cleaning view must be destroyed, the dish
        // game shown, and the kitchen cleaning event logged too.
        Assert.True(Scene.RunUntil(() => PluginManager.Instance.analyticsPlugin.screenEvents.Contains("dailycare1.0_core_dishwash")));
        Assert.True(clean == null && dishes.gameObject.activeSelf);
        Assert.Contains("dailycare1.0_core_cleaning_kitchen", PluginManager.Instance.analyticsPlugin.screenEvents);
        Scene.NoErrors();
    }

    // The dish game as the scene holds it, hidden until the cleaning hands over.
    static KitchenCleanDishController DishGame()
    {
        var go = Scene.Make("CleanDish");
        // Built inactive, so only the hand-over from the cleaning can show it.
        go.SetActive(false);
        go.AddComponent<SpriteLayerInputManager>();
        var dish = go.AddComponent<KitchenCleanDishController>();
        dish.dishContainer = Scene.Make("Dishes", go.transform).transform;
        // Eight pieces, canju_01 to canju_08, at x = i − 4, from −3 to 4.
        for (int i = 1; i <= 8; i++) Scene.Sprite("canju_0" + i, new Vector3(i - 4, 0, 0), dish.dishContainer);
        dish.shelf = Scene.Sprite("Shelf", new Vector3(4, 2, 0), go.transform).GetComponent<Collider2D>();
        dish.mianTool = DragKit.Tool("Mian", go.transform, new Vector3(-3, -3, 0)).gameObject.AddComponent<KitchenMianTool>();
        dish.maoJingTool = DragKit.Tool("MaoJing", go.transform, new Vector3(-2, -3, 0)).gameObject.AddComponent<KitchMaoJingTool>();
        dish.penTip = Scene.Make("PenTip", go.transform);
        return dish;
    }
}
