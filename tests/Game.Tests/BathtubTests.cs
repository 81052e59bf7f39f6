/*
 * Checks the bathtub step alone in a smaller hand-built bathroom entered from PillowBattle:
 * manager, a UI with a progress bar, the room view, a toilet controller and the tub with three
 * DragKit tools parked at one corner. After a tap on the tub, the test waits with Scene.RunUntil
 * for the game to enable each tool's collider, scrubs the tub area with it and checks the result:
 * foam added, foam gone, progress full. It ends when the room reaches step 1 with the toilet tip
 * showing and the tub controller and room tub dirt compare to null.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The bathroom's bathtub: tap the tub, foam it, rinse the foam away, wipe it with the rag; the room comes back.
public class BathtubTests
{
    /// <summary>
    /// One centre and size serve the dirt collider, the water layer and all three scrubs, so each
    /// tool is swept over exactly the area it acts on.
    /// </summary>
    static readonly Vector3 Tub = new Vector3(-1, -0.5f, 0);
    static readonly Vector2 TubSize = new Vector2(4, 2);

    [Fact]
    public void FoamRinseAndRagCleanTheBathtub()
    {
        Scene.New("CleanBathroom");
        Loading.prevSceneName = "PillowBattle";
        var manager = Scene.Add<CleanBathroomManager>("CleanBathroomManager");
        // Paths get the Housework4/ prefix and .png, e.g. "Carpet/0" becomes
        // "Housework4/Carpet/0.png".
        manager.preLoadImages.AddRange(new[] { "Carpet/0", "BathroomCarpetDirty", "BathroomFloorDirty", "BathroomBathubDirty",
            "BathroomToiletDirty", "BathtubDirty", "BathtubWater", "BathtubClean", "toiletDirty", "toiletDirty2", "toiletWater", "FloorDirty" }
            .Select(n => "Housework4/" + n + ".png"));
        var ui = manager.uicontroller = Scene.Add<CleanBathroomUIController>("UI", null, true);
        ui.progressBar = Scene.Add<ProgressBar>("ProgressBar", ui.transform, true);
        Scene.Add<ParticleSystem>("Particle", ui.transform);
        manager.mask = Scene.Add<Image>("Mask", null, true);
        // The mask exists but starts inactive.
        manager.mask.gameObject.SetActive(false);

        var room = manager.bathroomViewController = Scene.Add<BathroomViewController>("Bathroom");
        room.gameObject.AddComponent<SpriteLayerInputManager>();
        room.content = Scene.Make("Content", room.transform).transform;
        SpriteRenderer R(string n, Transform p) => Scene.Add<SpriteRenderer>(n, p);
        room.carpetRenderer = R("Carpet", room.content);
        room.carpetDirtyRenderer = R("CarpetDirty", room.content);
        room.floorDirtyRenderer = R("FloorDirty", room.content);
        room.bathubDirtyRenderer = R("BathubDirty", room.content);
        room.toiletDirtyRenderer = R("ToiletDirty", room.content);
        room.stepTips = new[] { Scene.Make("TubTip", room.content), Scene.Make("ToiletTip", room.content) };
        // Only the toilet tip is hidden; the tub tip stays as created.
        room.stepTips[1].SetActive(false);
        // The tap target that starts the tub step.
        var tapTub = Scene.Sprite("Bathub", new Vector3(2, 1, 0), room.content);

        // The toilet controller gets its renderers and floor canvas though this test never reaches
        // the toilet.
        var toilet = manager.cleanToiletController = Scene.Add<CleanToiletViewController>("CleanToilet");
        toilet.toiletDirtyRenderer = R("ToiletDirty", toilet.transform);
        toilet.toiletDirty2Renderer = R("ToiletDirty2", toilet.transform);
        toilet.toiletWater = R("ToiletWater", toilet.transform);
        toilet.floorDirtyCanvas = Scene.Add<RenderTexturePainter>("FloorDirtyCanvas", toilet.transform);

        var tub = manager.cleanBathubController = Scene.Add<CleanBathtubController>("CleanBathtub");
        var corner = Scene.Make("ToolCorner", tub.transform).transform;
        // All three tools are made under this corner at (5, -3) with the same start point (1.5,
        // -0.5).
        corner.position = new Vector3(5, -3, 0);
        var dirty = Scene.Sprite("BathtubDirty", Tub, tub.transform);
        dirty.GetComponent<BoxCollider2D>().size = TubSize;
        tub.bathtubDirtyRender = dirty.GetComponent<SpriteRenderer>();
        tub.bathtubCleanSprite = R("BathtubClean", tub.transform);
        tub.bathtubWater = DragKit.Layer("BathtubWater", Tub, TubSize, tub.transform);
        var start = new Vector3(1.5f, -0.5f, 0);
        var foam = tub.foamTool = DragKit.Tool("Foam", corner, start).gameObject.AddComponent<SpriteFoamTool>();
        foam.foamAddContainer = dirty.transform;
        var rinse = tub.foamCleanTool = DragKit.Tool("Shower", corner, start).gameObject.AddComponent<SpriteFoamCleanTool>();
        rinse.foamTool = foam;
        var rag = tub.ragTool = DragKit.Tool("Rag", corner, start).gameObject.AddComponent<SpriteScribbleTool>();
        rag.painters = new[] { tub.bathtubWater };
        // The rag starts inactive and the foam and rinse colliders off, so each tool becomes
        // usable only when the game enables it, which RunUntil waits for.
        rag.gameObject.SetActive(false);
        foreach (var tool in new Component[] { foam, rinse }) tool.GetComponent<Collider2D>().enabled = false;

        EngineHost.Step(0.5f);
        EngineHost.TapWorld(tapTub.transform.position);
        Assert.True(Scene.RunUntil(() => foam.GetComponent<Collider2D>().enabled));
        DragKit.Scrub(foam, Tub, TubSize);
        // Foaming adds children under the dirt, the sponge's foamAddContainer; more than 25 shows
        // the sweep reached much of the area.
        Assert.True(dirty.transform.childCount > 25);

        Assert.True(Scene.RunUntil(() => rinse.GetComponent<Collider2D>().enabled));
        DragKit.Scrub(rinse, Tub, TubSize);
        EngineHost.Step(0.5f);
        // Rinsing plus half a second must remove every foam child.
        Assert.Equal(0, dirty.transform.childCount);

        Assert.True(Scene.RunUntil(() => rag.GetComponent<Collider2D>().enabled));
        DragKit.Scrub(rag, Tub, TubSize);
        EngineHost.Step(0.3f);
        // The rag's sweep must bring the progress bar to exactly 1.
        Assert.Equal(1f, ui.progressBar.progress);

        // The room moves to step 1 and shows the toilet tip on its own; RunUntil waits for both.
        Assert.True(Scene.RunUntil(() => room.step == 1 && room.stepTips[1].activeSelf));
        Assert.True(tub == null && room.bathubDirtyRenderer == null);
        Scene.NoErrors();
    }
}
