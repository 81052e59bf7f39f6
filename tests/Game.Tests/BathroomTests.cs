/*
 * Drives the whole bathroom level through the game's own controllers. Build recreates the scene
 * with every reference wired by hand, and the test then acts only through EngineHost input (taps,
 * drags and the row sweeps of Scrub) and elapsed time. Build runs twice, once per entry path, and
 * each call overwrites the view, ui, tub, toilet and carpetIcon fields, so assertions after the
 * second call read the second scene. Each step is judged by what the game leaves behind: objects
 * that compare to null, the active tip, view.step, the active scene and the unlocked map level.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GardenTests;

// The bathroom - from the map the dialog sends the player to the pillow battle; back from it the
// bathtub, the toilet and the carpet, and Finish unlocks level 6.
public class BathroomTests
{
    BathroomViewController view;
    CleanBathroomUIController ui;
    CleanBathtubController tub;
    CleanToiletViewController toilet;
    ToolIconButton carpetIcon;

    // A draggable tool, aside until its step brings it in.
    internal static T Tool<T>(string name, Transform parent) where T : Component
    {
        // Every tool starts as a 0.5-size sprite at (4, 4, 0), and the T component is returned
        // rather than the GameObject; Scrub later presses wherever the tool is by then, not at
        // this spot.
        var go = Scene.Sprite(name, new Vector3(4, 4, 0), parent, 0.5f);
        go.AddComponent<SpriteDrag>();
        return go.AddComponent<T>();
    }

    // Where the dirt of the bathtub and of the toilet lies, and the floor's.
    static readonly Vector3 Dirty = new Vector3(0, -0.5f, 0), Floor = new Vector3(0, -3, 0);

    static SpriteRenderer Render(string name, Transform parent) { return Scene.Add<SpriteRenderer>(name, parent); }

    /// <summary>
    /// Unlike Render, dirt goes through Scene.Sprite, so it sits at a given point with size 1.5,
    /// and the toilet's cleaner later reads a Collider2D from it.
    /// </summary>
    static SpriteRenderer Dirt(string name, Transform parent, Vector3 at) { return Scene.Sprite(name, at, parent, 1.5f).GetComponent<SpriteRenderer>(); }

    static RenderTexturePainter Painter(string name, Transform parent, Vector3 at)
    {
        // The checker and the painter must share one object: Find looks the sprite up again by
        // name under parent, so that name must be unique there, or the painter could land on
        // another child.
        Dirt(name, parent, at).gameObject.AddComponent<PaintCompleteChecker>();
        return parent.Find(name).gameObject.AddComponent<RenderTexturePainter>();
    }

    // The bathroom scene as its Inspector holds it, entered from the scene given.
    void Build(string from)
    {
        Scene.New("CleanBathroom");
        // The previous scene picks the path: from MapPage the dialog runs, from PillowBattle the
        // cleaning starts; it is set before any Step lets the manager run.
        Loading.prevSceneName = from;
        var manager = Scene.Add<CleanBathroomManager>("CleanBathroomManager");
        manager.mask = Off(Ui<Image>("Mask", null));
        ui = manager.uicontroller = PageUI<CleanBathroomUIController>("BathroomUI");
        ui.decorListBar = Rect("DecorList", ui.transform);
        ui.iconBarContent = Rect("Content", ui.decorListBar);
        ui.carpetIconBar = Off(Rect("CarpetBar", ui.transform));

        view = manager.bathroomViewController = Scene.Add<BathroomViewController>("Bathroom");
        view.gameObject.AddComponent<SpriteLayerInputManager>();
        var room = view.content = Scene.Make("Content", view.transform).transform;
        // Each part name plus "Renderer" forms a field name the test reads back later, e.g.
        // carpetDirty gives carpetDirtyRenderer, which must be null once the carpet is changed.
        foreach (var part in new[] { "carpet", "carpetDirty", "floorDirty", "bathubDirty", "toiletDirty" }) view.Set(part + "Renderer", Render(part, room));
        view.stepTips = new[] { Scene.Make("Tip0", room), Scene.Make("Tip1", room) };
        // Both tips start hidden; the test expects the game to show Tip0 a second after entering
        // from PillowBattle and Tip1 once the tub is done.
        foreach (var tip in view.stepTips) tip.SetActive(false);
        // These two sprites are the tap targets: TapWorld at (-2, -1) starts the bathtub step and
        // (2, -1) the toilet step.
        Scene.Sprite("Bathub", new Vector3(-2, -1, 0), room, 2);
        Scene.Sprite("Toilet", new Vector3(2, -1, 0), room, 2);
        carpetIcon = Ui<UITouchScale>("Carpet2", ui.carpetIconBar).gameObject.AddComponent<ToolIconButton>();
        // Clicking this icon calls view.ChangeCarpet with 2, which the test checks as a carpet
        // texture named 2.png.
        carpetIcon.onClickEvent.AddPersistentListener(view, "ChangeCarpet", 2);

        tub = manager.cleanBathubController = Scene.Add<CleanBathtubController>("Bathtub");
        // The tub's dirt and its water painter both sit on Dirty, the same centre Scrub sweeps for
        // all three tub tools.
        tub.bathtubDirtyRender = Dirt("TubDirty", tub.transform, Dirty);
        tub.bathtubWater = Painter("TubWater", tub.transform, Dirty);
        tub.bathtubCleanSprite = Render("TubClean", tub.transform);
        tub.foamTool = Tool<SpriteFoamTool>("Sponge", tub.transform);
        tub.foamTool.foamAddContainer = tub.bathtubDirtyRender.transform;
        tub.foamCleanTool = Tool<SpriteFoamCleanTool>("Shower", tub.transform);
        // The shower is linked to the sponge it rinses after.
        tub.foamCleanTool.foamTool = tub.foamTool;
        tub.ragTool = Off(Tool<SpriteScribbleTool>("Rag", tub.transform));
        // The rag paints only the tub's water layer.
        tub.ragTool.painters = new[] { tub.bathtubWater };

        toilet = manager.cleanToiletController = Scene.Add<CleanToiletViewController>("ToiletView");
        var t = toilet.transform;
        toilet.toiletDirtyRenderer = Dirt("ToiletDirty", t, Dirty);
        toilet.toiletDirty2Renderer = Off(Dirt("ToiletFoam", t, Dirty));
        toilet.toiletWater = Render("ToiletWater", t);
        toilet.floorDirtyCanvas = Painter("FloorDirty", t, Floor);
        toilet.dirtyParticle = Scene.Add<ParticleSystem>("Flies", t);
        toilet.mopTool = Tool<SpriteMopTool>("Mop", t);
        // The mop paints only the floor canvas, which lies on Floor, the centre the test scrubs
        // with it.
        toilet.mopTool.painters = new[] { toilet.floorDirtyCanvas };
        var cleaner = toilet.jiecelingTool = Tool<SpriteCollisionTriggerTool>("Cleaner", t);
        // The cleaner reacts to the toilet dirt's collider; DragWorld takes it onto Dirty, where
        // that collider is.
        cleaner.cols = new[] { toilet.toiletDirtyRenderer.GetComponent<Collider2D>() };
        cleaner.draggingTips = Scene.Make("DraggingTip", cleaner.transform).transform;
        Scene.Add<ParticleSystem>("Drops", cleaner.transform);
        // Hovering passes the toilet dirt's transform to OnToiletDirtyHover.
        cleaner.onHover.AddPersistentListener(toilet, "OnToiletDirtyHover", toilet.toiletDirtyRenderer.transform);
        toilet.toiletBrushTool = Tool<SpriteFoamTool>("Brush", t);
        toilet.toiletBrushTool.foamAddContainer = toilet.toiletDirty2Renderer.transform;
        toilet.waterSwitch = Scene.Sprite("Switch", new Vector3(2, 1, 0), t, 0.6f);
        // The switch starts with its collider off; the test taps it only after the brush step.
        toilet.waterSwitch.GetComponent<Collider2D>().enabled = false;
        toilet.waterSwitch.AddComponent<SpriteTouch>().onDown.AddPersistentListener(toilet, "OnClickWaterSwich");

        // Every path gets the Housework4/ prefix, e.g. "Carpet/0" becomes
        // "Housework4/Carpet/0.png", which the test later finds in the sprite cache.
        foreach (var image in new[] { "Carpet/0", "BathroomCarpetDirty", "BathroomFloorDirty", "BathroomBathubDirty", "BathroomToiletDirty",
            "BathtubDirty", "BathtubWater", "BathtubClean", "toiletDirty", "toiletDirty2", "toiletWater", "FloorDirty" })
            manager.preLoadImages.Add("Housework4/" + image + ".png");
    }

    // Takes the tool where it rests and sweeps it in rows over the 2x2 square around centre.
    static void Scrub(Component tool, Vector3 centre)
    {
        // The press starts on the tool itself, so the drag picks it up before sweeping.
        EngineHost.PointerDown(EngineHost.ScreenOf(tool.transform.position));
        // y runs -1, -0.8, ... up to about 1; the bound 1.01 instead of 1 keeps the last row
        // despite float drift from adding 0.2, giving 11 rows in all.
        for (float y = -1; y < 1.01f; y += 0.2f)
        {
            EngineHost.PointerMove(EngineHost.ScreenOf(centre + new Vector3(-1, y, 0)), 6);
            EngineHost.PointerMove(EngineHost.ScreenOf(centre + new Vector3(1, y, 0)), 6);
        }
        EngineHost.PointerUp();
        // Two seconds pass after release so the game can react before the caller goes on.
        EngineHost.Step(2f);
    }

    [Fact]
    public void PillowBattleFirstThenBathtubToiletAndCarpetUnlockLevelSix()
    {
        Build("MapPage");
        EngineHost.Step(1f);
        var dialog = Object.FindObjectOfType<CleanBathroomDialogController>();
        // After the dialog lines, entering from the map must leave the player in PillowBattle.
        Lines(dialog.kylie, dialog.alex, 3);
        Assert.Equal("PillowBattle", EngineHost.ActiveScene);

        // Second entry: back from PillowBattle, the cleaning starts with the tub tip showing.
        Build("PillowBattle");
        EngineHost.Step(1f);
        Assert.True(view.stepTips[0].activeSelf);
        EngineHost.TapWorld(new Vector3(-2, -1, 0));
        EngineHost.Step(3.5f);
        // Order matters: sponge, then shower, then rag, each swept over the tub dirt.
        foreach (Component tool in new Component[] { tub.foamTool, tub.foamCleanTool, tub.ragTool }) Scrub(tool, Dirty);
        EngineHost.Step(6f);
        // The tub step is done when its controller and the room's tub dirt compare to null and the
        // toilet tip shows.
        Assert.True(tub == null && view.bathubDirtyRenderer == null && view.stepTips[1].activeSelf);

        EngineHost.TapWorld(new Vector3(2, -1, 0));
        EngineHost.Step(3.5f);
        Scrub(toilet.mopTool, Floor);
        // The cleaner is dragged from where it rests onto the toilet dirt.
        EngineHost.DragWorld(toilet.jiecelingTool.transform.position, Dirty);
        EngineHost.Step(7f);
        Scrub(toilet.toiletBrushTool, Dirty);
        EngineHost.TapWorld(toilet.waterSwitch.transform.position);
        EngineHost.Step(9f);
        Assert.True(toilet == null && view.toiletDirtyRenderer == null && view.floorDirtyRenderer == null);
        // Two steps done, tub and toilet, before the carpet.
        Assert.Equal(2, view.step);

        EngineHost.Click(carpetIcon);
        EngineHost.Step(0.5f);
        Assert.Equal("2.png", view.carpetRenderer.sprite.texture.name);
        // Changing the carpet also removes the dirty carpet.
        Assert.True(view.carpetDirtyRenderer == null);
        // Carpet/0 was cached through the preload list, not by the carpet change.
        Assert.True(BasePageManager.cacheSprite["Housework4/Carpet/0.png"]);
        EngineHost.Click(ui.buttonFinish);
        EngineHost.Step(4f);
        Assert.Equal("MapPage", EngineHost.ActiveScene);
        // Finish returns to the map and raises the unlocked map level to 6.
        Assert.Equal(6, UnlockManager.instance.GetUnlockMapLevel());
        Scene.NoErrors();
    }
}
