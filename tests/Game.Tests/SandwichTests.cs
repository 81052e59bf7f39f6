/*
 * Plays the BreakScene sandwich mini-game from the map. Build wires the page, and every piece made
 * by Piece carries a drop trigger that calls a named method on the view or on another listener.
 * PlayToTheBoard walks the shared opening: the dialog, two bread cuts and toasts, then tomato and
 * ham. It leaves the bottom bread on the board, with Layer finding pieces on the plate or in the
 * sandwich and Stacked reading the stack by depth. The fields page, view and slices are set by
 * Build and read by every helper, so Build must run first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The sandwich: cut, toast, stack in order with a sauce, feed Alex; Finish unlocks level 4.
public class SandwichTests
{
    /// <summary>
    /// The order Stacked must return, highest z first; entries 0 and 5 are also the two toasted
    /// pieces.
    /// </summary>
    static readonly string[] Layers = { "BreakPiece", "CheesePiece", "TomatoPiece", "HamPiece", "Cai", "BreakPieceTop" };
    BreakSceneManager page;
    BreakGameViewController view;
    Transform[] slices;

    // A piece with its tip; dropped on the target it calls listener.method(piece), the view's by default.
    Transform Piece(string name, Transform parent, float x, Collider2D target, string method, Object listener = null)
    {
        // The tip child starts hidden, and the drop passes the piece's own transform as the
        // argument.
        var go = MiniGamePlay.Draggable(name, parent, new Vector3(x, 0, -0.1f));
        Scene.Make("Tip", go.transform).SetActive(false);
        go.DropsOn(target, listener ?? view, method, go.transform);
        return go.transform;
    }

    // An ingredient: whole, rest, falling slice, the cut slice(s), and the ends of the knife's guide line.
    SplitMaterialController Split(string name, params Transform[] cut)
    {
        var split = Scene.Add<SplitMaterialController>(name, view.transform);
        // steps holds Whole, Rest and Falling, then the cut pieces, so steps[3] is the first cut
        // piece; only Whole starts active.
        split.steps = new[] { "Whole", "Rest", "Falling" }.Select(n => Scene.Make(n, split.transform)).Concat(cut.Select(c => c.gameObject)).ToArray();
        foreach (var s in split.steps.Skip(1)) s.SetActive(false);
        // The cut pieces move under the ingredient and keep their local coordinates.
        foreach (var c in cut) c.SetParent(split.transform, false);
        // The knife's guide runs at x 0.5 from y 1.5 down to y -0.5; Cut drags the knife to its
        // minY.
        split.knifeMaxY = MiniGamePlay.At("KnifeMax", split.transform, 0.5f, 1.5f);
        split.knifeMinY = MiniGamePlay.At("KnifeMin", split.transform, 0.5f, -0.5f);
        split.gameObject.SetActive(false);
        return split;
    }

    void Build()
    {
        page = Scene.Add<BreakSceneManager>("BreakSceneManager");
        page.preLoadImages.Add("Break/table.png");
        var v = view = page.gameViewController = Scene.Add<BreakGameViewController>("Kitchen");
        v.mask = MiniGamePlay.Mask();
        v.table = Scene.Add<SpriteRenderer>("Table", v.transform);
        var board = Scene.Sprite("Board", new Vector3(-9, -1.36f, 0), v.transform, 1.5f).GetComponent<Collider2D>();
        board.enabled = false;
        v.caiBan = board.transform;
        var plate = Scene.Sprite("Plate", new Vector3(9, -2.8f, 0), v.transform, 2.5f).GetComponent<Collider2D>();
        v.panzi = plate.transform;
        Scene.Make("Tip1", Scene.Make("Tips", v.panzi).transform).SetActive(false);
        // Six layers lie on the plate at x = 0.5i - 1.25, from -1.25 to 1.25 in steps of 0.5. Each
        // one drops on the board, which starts disabled, and calls AddPieceToCaiBan.
        var layers = Layers.Select((n, i) => Piece(n, v.panzi, 0.5f * i - 1.25f, board, "AddPieceToCaiBan")).ToArray();
        var bread = layers[0].GetComponent<Collider2D>();
        // Every layer after the bottom bread takes the bread's collider as its first target, so
        // later drops land on that slice.
        foreach (var l in layers.Skip(1)) l.GetComponent<SpriteCollisionTriggerTool>().cols[0] = bread;
        foreach (var l in layers) l.gameObject.SetActive(false);
        // The bottom bread's Sauce renderer is where the chosen sauce sprite appears.
        Scene.Add<SpriteRenderer>("Sauce", layers[0]);

        // The knife prefab is parked at y -20; Cut looks for a KitchenKnifeTool under the view.
        v.knifeToolPrefab = MiniGamePlay.Draggable("Knife", null, new Vector3(0, -20, 0)).AddComponent<KitchenKnifeTool>();
        v.knifeToolPrefab.tip = Scene.Make("Tip", v.knifeToolPrefab.transform);

        var toaster = v.mianBaojiTool = Scene.Sprite("Toaster", new Vector3(9, 2, 0), v.transform, 1.5f).AddComponent<MianBaoJiTool>();
        // The toaster's input manager starts off; Toast waits for it to come on before tapping the
        // switch at (1.3, 0.712).
        toaster.gameObject.AddComponent<SpriteLayerInputManager>().enabled = false;
        toaster.top = MiniGamePlay.At("Top", toaster.transform, 0, 1);
        toaster.bottom = MiniGamePlay.At("Bottom", toaster.transform, 0, 0);
        toaster.onoff = MiniGamePlay.At("Switch", toaster.transform, 1.3f, 0.712f).gameObject.AddComponent<BoxCollider2D>();
        toaster.offFlag = Scene.Add<SpriteRenderer>("OffFlag", toaster.transform);
        toaster.tips = Scene.Make("Tips", toaster.transform).transform;
        // The two toasted pieces use the names of the bottom and top bread layers and drop on the
        // plate.
        toaster.bakeBreakPiece = Piece(Layers[0], toaster.transform, 0, plate, "AddPieceToPan");
        toaster.bakeBreakPiece1 = Piece(Layers[5], toaster.transform, 0, plate, "AddPieceToPan");
        foreach (var t in new[] { Scene.Make("Drop", toaster.tips).transform, Scene.Make("Press", toaster.tips).transform, toaster.bakeBreakPiece, toaster.bakeBreakPiece1 }) t.gameObject.SetActive(false);

        // Both slices drop on the toaster and call AddPieceToBake on the toaster rather than the
        // view, each passing its own SpriteRenderer.
        slices = Enumerable.Range(0, 2).Select(i => Piece("Slice", v.transform, 1.4f, toaster.GetComponent<Collider2D>(), "AddPieceToBake", toaster)).ToArray();
        foreach (var s in slices) s.GetComponent<SpriteCollisionTriggerTool>().onDrop.persistentCalls[0].arg = s.GetComponent<SpriteRenderer>();
        v.breakController = Split("Bread", slices);
        // The second slice is moved 0.6 below the first.
        slices[1].localPosition += new Vector3(0, -0.6f, 0);
        v.tomatoController = Split("Tomato", Piece("TomatoPiece", v.transform, 1.4f, plate, "AddPieceToPan"));
        v.hamController = Split("Ham", Piece("HamPiece", v.transform, 1.4f, plate, "AddPieceToPan"));

        // Three sauces at x 9 drop on the bottom bread and call AddSauceOnBreak; saucePingused and
        // sauceSprite get one new sprite per sauce.
        v.sauces = Enumerable.Range(1, 3).Select(i => Piece("Sauce" + i, v.transform, 9, bread, "AddSauceOnBreak")).ToArray();
        v.saucePingused = v.sauces.Select(s => new Sprite()).ToArray();
        v.sauceSprite = v.sauces.Select(s => new Sprite()).ToArray();

        v.alex = Scene.Sprite("Alex", new Vector3(9, 0.5f, 0), v.transform, 2).transform;
        v.alex.gameObject.AddComponent<Animator>();
        v.alex.gameObject.SetActive(false);
        // The sandwich drops on Alex with no argument and starts undraggable; the test waits for
        // its SpriteDrag to be enabled.
        var sandwich = v.sandwichContainer = Piece("Sandwich", v.transform, 0, v.alex.GetComponent<Collider2D>(), "OnSandwishDragToAlex");
        sandwich.GetComponent<SpriteCollisionTriggerTool>().onDrop.persistentCalls[0].arg = null;
        sandwich.GetComponent<SpriteDrag>().enabled = false;
        sandwich.gameObject.AddComponent<SpriteMask>().maskMaterials = new[] { new Material() };
        v.sandwidhCompleteParticle = Scene.Add<ParticleSystem>("Stars", sandwich);

        var dialog = page.dialogController = Scene.Add<BreakDialogController>("Dialog");
        dialog.mask = v.mask;
        dialog.kylie = Scene.Add<Animator>("Kylie", dialog.transform).transform;
        dialog.alex = Scene.Add<Animator>("Alex", dialog.transform).transform;
        foreach (var who in new[] { dialog.kylie, dialog.alex }) who.gameObject.AddComponent<AnimationAudios>();
        var ui = page.uiController = Scene.Add<BreakUIController>("UI", null, true);
        ui.buttonFinish = Scene.Add<Button>("Finish", ui.transform, true);
        ui.buttonFinish.onClick.AddPersistentListener(ui, "OnClickFinish");
    }

    /// <summary>
    /// Checks the plate first, then the sandwich; Find returns null for a missing child, so ??
    /// falls through.
    /// </summary>
    Transform Layer(string name) { return view.panzi.Find(name) ?? view.sandwichContainer.Find(name); }

    static void Drag(Transform piece, Transform to) { MiniGamePlay.Drag(piece, to.position); }

    void Cut()
    {
        KitchenKnifeTool knife = null;
        // Waits up to 8 s for a knife under the view, drags it to its lowest point and gives the
        // cut 1.2 s.
        Assert.True(Scene.RunUntil(() => (knife = view.GetComponentInChildren<KitchenKnifeTool>()) != null, 8f));
        MiniGamePlay.Drag(knife, knife.minY.position);
        EngineHost.Step(1.2f);
    }

    // The toaster takes a slice, its switch is tapped, and the toast goes to the plate.
    void Toast(Transform slice, Transform toast)
    {
        var toaster = view.mianBaojiTool;
        Drag(slice, toaster.transform);
        Assert.True(Scene.RunUntil(() => toaster.GetComponent<SpriteLayerInputManager>().enabled));
        EngineHost.TapWorld(toaster.onoff.transform.position);
        Drag(toast, view.panzi);
    }

    // The opening dialog; the bread cut twice and toasted, the tomato and the ham cut, all to the plate;
    // then the bottom slice on the board.
    Transform PlayToTheBoard()
    {
        MiniGamePlay.Arrive("BreakScene", Build, () => page != null);
        MiniGamePlay.Line(page.dialogController.alex, "alex_Launch_Break_Hey");
        MiniGamePlay.Line(page.dialogController.kylie, "kylie_LaunchBreak_Seriously");
        MiniGamePlay.Line(page.dialogController.kylie, "kylie_LaunchBreak_OKIllmakeyou");
        Cut();
        Cut();
        Toast(slices[0], view.mianBaojiTool.bakeBreakPiece);
        Toast(slices[1], view.mianBaojiTool.bakeBreakPiece1);
        foreach (var food in new[] { view.tomatoController, view.hamController })
        {
            // The cut piece is taken before Cut, and after the cut it is dragged to the plate.
            var piece = food.steps[3].transform;
            Cut();
            Drag(piece, view.panzi);
        }
        // The bottom bread moves to the board and is returned as the base for every later layer.
        Drag(Layer(Layers[0]), view.caiBan);
        return Layer(Layers[0]);
    }

    /// <summary>
    /// Only children with a SpriteRenderer count, so the Stars particle object is skipped.
    /// </summary>
    string[] Stacked() { return view.sandwichContainer.Cast<Transform>().Where(t => t.GetComponent<SpriteRenderer>()).OrderByDescending(t => t.localPosition.z).Select(t => t.name).ToArray(); }

    [Fact]
    public void CutToastStackAndFeedAlexThenUnlockLevel4()
    {
        var bread = PlayToTheBoard();
        // The second sauce goes on after the cheese, before tomato, ham, Cai and the top bread.
        Drag(Layer(Layers[1]), bread);
        Drag(view.sauces[1], bread);
        foreach (var name in Layers.Skip(2)) Drag(Layer(name), bread);

        var sandwich = view.sandwichContainer;
        Assert.True(Scene.RunUntil(() => sandwich.GetComponent<SpriteDrag>().enabled));
        // Once the sandwich can be dragged, the stack matches Layers, HamPiece and Cai are at
        // x-scale 0.85, and the Sauce shows sauceSprite[1].
        Assert.Equal(Layers, Stacked());
        Assert.All(new[] { "HamPiece", "Cai" }, n => Assert.Equal(0.85f, Layer(n).localScale.x, 3));
        Assert.Same(view.sauceSprite[1], bread.Find("Sauce").GetComponent<SpriteRenderer>().sprite);
        // Alex eats within 2 s; then the sandwich is destroyed and Finish slides to the left of x
        // -50.
        Drag(sandwich, view.alex);
        Assert.True(Scene.RunUntil(() => view.alex.GetComponent<Animator>().currentStateName == "alex_eating_003", 2f));

        var finish = page.uiController.buttonFinish;
        Assert.True(Scene.RunUntil(() => sandwich == null && finish.transform.localPosition.x < -50, 5f));
        // Finish plays Alex's closing line and goes back to the map, where level 4 is unlocked.
        EngineHost.Click(finish);
        MiniGamePlay.Line(page.dialogController.alex, "alex_Launch_Break_Hey_B", 6f);
        MiniGamePlay.ArrivesAt("MapPage", 5f);
        Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
    }

    [Fact]
    public void ALayerOutOfOrderStaysOnThePlate()
    {
        var bread = PlayToTheBoard();
        var ham = Layer("HamPiece");
        EngineHost.Step(1f);
        // The ham, out of order, is dragged in 20 steps onto the bottom bread but stays under the
        // plate.
        EngineHost.DragWorld(ham.position, bread.position, 20);
        EngineHost.Step(1f);
        Assert.Same(view.panzi, ham.parent);
        // The cheese is accepted. The first sauce's collider is enabled within 3 s, and the stack
        // holds only BreakPiece and CheesePiece.
        Drag(Layer("CheesePiece"), bread);
        Assert.True(Scene.RunUntil(() => view.sauces[0].GetComponent<Collider2D>().enabled, 3f));
        Assert.Equal(new[] { "BreakPiece", "CheesePiece" }, Stacked());
        Scene.NoErrors();
    }
}
