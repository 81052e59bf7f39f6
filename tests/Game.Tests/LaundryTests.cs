/*
 * Builds the laundry scene by hand in Build, then plays it with world-space drags and taps, each
 * followed by a fixed wait. Drop wires every draggable piece so that landing on its target
 * collider calls a named method on the wash view, the machine or the dry view with the piece,
 * through a persistent listener. The fields keep the wash view, machine, drum, the sixteen clothes
 * and their sixteen line spots, so Sort and the tests can reach them after Build. Every test calls
 * Build first, since each one starts a new scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The laundry. Sort sixteen clothes into the white and the colour basin, wash each load in the machine
// (door, basin, detergent box, detergent, start, door, empty into the big basin), hang all sixteen, Finish.
public class LaundryTests
{
    WashClothesViewController wash;
    WashingMachineController machine;
    Transform drum;
    /// <summary>
    /// Filled in Build by index; even indices belong in the white basin, odd ones in the colour
    /// basin.
    /// </summary>
    readonly List<GameObject> clothes = new List<GameObject>();
    /// <summary>
    /// The sixteen line spots, made transparent; a hung cloth is expected to bring its spot to
    /// alpha 1.
    /// </summary>
    readonly List<SpriteRenderer> hung = new List<SpriteRenderer>();

    /// <summary>
    /// A sprite object with a circle collider of the given radius at a world position; used for the
    /// drum, the basins, the detergent target and the line spots.
    /// </summary>
    static CircleCollider2D Circle(string name, Vector3 at, Transform parent, float radius)
    {
        var go = Scene.Make(name, parent);
        go.transform.position = at;
        go.AddComponent<SpriteRenderer>();
        var circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        return circle;
    }

    // A dragged piece whose drop on its target calls the view's method with the piece, as the scene wires it.
    static GameObject Drop(GameObject go, Collider2D target, Object view, string method)
    {
        go.AddComponent<SpriteDrag>();
        var tool = go.AddComponent<SpriteCollisionTriggerTool>();
        tool.cols = new[] { target };
        // The listener passes the piece itself as the argument, so the target method receives
        // which piece landed.
        tool.onDrop.AddPersistentListener(view, method, go);
        return go;
    }

    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

    void Build()
    {
        Scene.New("LaundryScene");
        var room = Scene.Make("Wash").transform;
        wash = room.gameObject.AddComponent<WashClothesViewController>();
        var m = Scene.Make("WashingMachine", room);
        m.transform.position = new Vector3(3, 0, 0);
        m.AddComponent<SpriteLayerInputManager>();
        machine = m.AddComponent<WashingMachineController>();
        // ClotherContainer, the drum's circle at (3, 1) with radius 1; basins dropped on it load
        // the machine, and its rotation shows whether the machine runs.
        drum = Circle("ClotherContainer", new Vector3(3, 1, 0), m.transform, 1f).transform;
        var big = Circle("BigBasin", new Vector3(-4, -1, 0), room, 1f);
        // Starts disabled, as do the colliders of the washed piles dropped onto it later.
        big.enabled = false;
        foreach (var pile in new[] { "whiteAll", "colorfulAll" }) Hidden(Scene.Make(pile, drum));
        foreach (var pile in new[] { "Whites", "Colorfuls" })
            Hidden(Drop(Scene.Sprite(pile, drum.position, drum), big, wash, "AddToBigBasin")).GetComponent<Collider2D>().enabled = false;
        // For each part, sets the machine's collider field (trigger, box, and door from the gaizi
        // sprite) and a hidden tip field named part + "Tip".
        foreach (var (part, name, at) in new[] { ("trigger", "Trigger", new Vector3(5.5f, -2)), ("box", "box", new Vector3(5, 2.5f)), ("door", "gaizi", new Vector3(3, -1.5f)) })
            machine.Set(part, Scene.Sprite(name, at, m.transform).GetComponent<Collider2D>()).Set(part + "Tip", Hidden(Scene.Make(part + "Tip", m.transform)));
        machine.door.gameObject.AddComponent<Animator>();
        // Pos sits under the box at (5, 3.3), radius 0.4; it is the detergent's drop target, and
        // the test finds it by name.
        var pos = Circle("Pos", new Vector3(5, 3.3f, 0), machine.box.transform, 0.4f);
        machine.Set("whiteParticle", Scene.Add<ParticleSystem>("White", m.transform)).Set("colorParticle", Scene.Add<ParticleSystem>("Color", m.transform)).Set("clotherContainer", drum)
               .Set("trigger_on", Resources.Load<Sprite>("trigger_on")).Set("trigger_off", Resources.Load<Sprite>("trigger_off"));
        foreach (var kind in new[] { "Color", "White" })
        {
            // The two bottles start hidden with dragging off; dropping either on Pos calls
            // OnAddXiyiye with the bottle, and each carries a Pour child as its dragging tip.
            var bottle = Drop(Scene.Sprite("Xiyiye" + kind, new Vector3(4, -1, 0), m.transform), pos, machine, "OnAddXiyiye");
            bottle.GetComponent<SpriteDrag>().enabled = false;
            bottle.GetComponent<SpriteCollisionTriggerTool>().draggingTips = Scene.Make("Pour", bottle.transform).transform;
            machine.Set("xiyiye" + kind + "Tool", Hidden(bottle).transform);
        }

        // The basins take the sorted clothes, then go to the machine themselves.
        var toMachine = Hidden(Scene.Make("MoveToMachineTip", room));
        foreach (var kind in new[] { "White", "Color" }) Scene.Make("GestureSprite" + kind, toMachine.transform);
        var basins = new[] { "White", "Color" }.Select(kind =>
        {
            // White basin at (−5, 2) and colour basin at (−2, 2); dropping a basin on the drum
            // calls AddWihteClothes or AddColorClothes.
            var basin = Circle(kind + "Basin", new Vector3(kind == "White" ? -5 : -2, 2, 0), room, 1f);
            Drop(basin.gameObject, drum.GetComponent<Collider2D>(), machine, kind == "White" ? "AddWihteClothes" : "AddColorClothes");
            // Turns off the basin's drag and trigger; the wash test's later basin drags rely on
            // them being turned on again after sorting.
            foreach (var part in basin.GetComponents<MonoBehaviour>()) part.enabled = false;
            return basin;
        }).ToArray();
        wash.Set("whiteBasin", basins[0]).Set("colorBasin", basins[1]).Set("bigBasin", big).Set("washingMachine", machine)
            .Set("divideTip", Hidden(Scene.Make("DivideTip", room))).Set("moveToMachineTip", toMachine)
            .Set("moveToBigBasinTip", Hidden(Scene.Make("MoveToBigBasinTip", room))).Set("separateComParticle", Scene.Add<ParticleSystem>("Sorted", room));
        // Cloth i sits at x = i − 7.5, from −7.5 to 7.5, along y −3.5; even i drops on the white
        // basin through AddClothesToWhiteBasin and odd i on the colour basin, eight each.
        for (int i = 0; i < 16; i++)
            clothes.Add(Drop(Scene.Sprite("Cloth" + i, new Vector3(i - 7.5f, -3.5f, 0), room, 0.8f), basins[i % 2], wash, i % 2 == 0 ? "AddClothesToWhiteBasin" : "AddClothesToColorBasin"));

        // The garden: the washed clothes in the big basin, a place on the lines for each.
        var dry = Scene.Make("Dry").AddComponent<DryTheWashingViewController>();
        foreach (var part in new[] { "leftTree", "rightTree", "frontLine", "behindLine" }) dry.Set(part, Scene.Add<SpriteRenderer>(part, dry.transform));
        var dryBasin = Scene.Make("BigBasin", dry.transform).transform;
        // The garden basin sits at local (0, −6, −55) under the dry view.
        dryBasin.localPosition = new Vector3(0, -6, -55);
        for (int i = 0; i < 16; i++)
        {
            // Spot i is at x = i − 7.5 on y 3; its cloth starts in the basin at an offset of 0.5i
            // − 3.75, from −3.75 to 3.75, with its collider off, and a drop on its own spot calls
            // DragClothToLine.
            var spot = Circle("Spot" + i, new Vector3(i - 7.5f, 3, 0), dry.transform, 0.4f);
            hung.Add(spot.GetComponent<SpriteRenderer>());
            hung[i].color = new Color(1, 1, 1, 0);
            Drop(Scene.Sprite("Cloth" + i, dryBasin.position + new Vector3(0.5f * i - 3.75f, 0, 0), dryBasin, 0.4f), spot, dry, "DragClothToLine")
                .GetComponent<Collider2D>().enabled = false;
        }
        dry.Set("bigBasin", dryBasin);
        // The wash test finds this view with FindObjectOfType, which skips inactive objects, so
        // the view must be shown by the time the washing is done.
        Hidden(dry.gameObject);

        var ui = Scene.Add<LaundryUIController>("UI", null, true);
        var finish = Scene.Add<Button>("ButtonFinish", ui.transform, true);
        // The Finish button reaches OnClickFinish through a persistent listener.
        finish.onClick.AddPersistentListener(ui, "OnClickFinish");
        ui.Set("buttonFinish", finish);
        var manager = Scene.Make("LaundryManager").AddComponent<LaundryManager>();
        manager.Set("washViewController", wash).Set("dryWashingController", dry).Set("uiController", ui)
               .Set("mask", Hidden(Scene.Make("Mask", null, true)).AddComponent<Image>())
               .Set("preLoadImages", new List<string> { "Housework2/LeftTree.png", "Housework2/RightTree.png", "Housework2/Line.png" });
        // Half a second lets the page start before any input.
        EngineHost.Step(0.5f);
    }

    /// <summary>
    /// Drags from the piece's current world position to a point, then waits one second by default;
    /// Sort and the hanging use 0.1 seconds for quick runs of drags.
    /// </summary>
    static void Drag(Component piece, Vector3 to, float wait = 1f)
    {
        EngineHost.DragWorld(piece.transform.position, to);
        EngineHost.Step(wait);
    }

    static void Tap(Component part, float wait = 1f)
    {
        EngineHost.TapWorld(part.transform.position);
        EngineHost.Step(wait);
    }

    /// <summary>
    /// Drops every cloth on its own basin, even indices on white and odd on colour, 0.1 seconds
    /// apart, then waits a second.
    /// </summary>
    void Sort()
    {
        for (int i = 0; i < 16; i++) Drag(clothes[i].transform, (i % 2 == 0 ? wash.whiteBasin : wash.colorBasin).transform.position, 0.1f);
        EngineHost.Step(1f);
    }

    [Fact]
    public void WashBothLoadsHangThemAllAndFinish()
    {
        Build();
        Sort();
        // The odd indices give eight pieces in the colour basin.
        Assert.Equal(8, wash.colorBasin.transform.childCount);
        Tap(machine.door);
        // White first, then colour. Each load goes: basin to drum, box opened, detergent onto Pos
        // with four seconds to pour, trigger pressed with 10.5 seconds to wash, door tapped, and
        // the washed pile dragged to the big basin.
        foreach (var white in new[] { true, false })
        {
            Drag(white ? wash.whiteBasin : wash.colorBasin, drum.position);
            Tap(machine.box);
            Drag(white ? machine.xiyiyeWhiteTool : machine.xiyiyeColorTool, machine.box.transform.Find("Pos").position, 4f);
            Tap(machine.trigger, 10.5f);
            Tap(machine.door);
            Drag(drum.Find(white ? "Whites" : "Colorfuls"), wash.bigBasin.transform.position);
        }
        // Both piles, Whites and Colorfuls, end up as children of the big basin.
        Assert.Equal(2, wash.bigBasin.transform.childCount);

        EngineHost.Step(5f);
        var basket = Object.FindObjectOfType<DryTheWashingViewController>().bigBasin;
        // Copies the children first, since dropping a cloth may move it out of the basin while the
        // loop runs; each cloth goes to cols[0], the spot Build wired it to.
        foreach (var piece in basket.Cast<Transform>().ToArray()) Drag(piece, piece.GetComponent<SpriteCollisionTriggerTool>().cols[0].transform.position, 0.1f);

        EngineHost.Step(3f);
        // All sixteen spots at full alpha show every cloth hung; Finish then returns to the map
        // with level 3 unlocked.
        Assert.All(hung, h => Assert.Equal(1f, h.color.a));
        EngineHost.Click(GameObject.Find("ButtonFinish"));
        Assert.True(Scene.RunUntil(() => EngineHost.ActiveScene == "MapPage"));
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        Scene.NoErrors();
    }

    [Fact]
    public void ClothesDroppedInTheWrongBasinGoBack()
    {
        Build();
        // clothes[0] has index 0 and so belongs in the white basin, making the colour basin the
        // wrong one.
        var shirt = clothes[0];
        var from = shirt.transform.position;
        Drag(shirt.transform, wash.colorBasin.transform.position);
        // The cloth must land back exactly where it started and leave the colour basin empty.
        Assert.Equal(from, shirt.transform.position);
        Assert.Equal(0, wash.colorBasin.transform.childCount);
        Drag(shirt.transform, wash.whiteBasin.transform.position);
        Assert.Equal(wash.whiteBasin.transform, shirt.transform.parent);
        Scene.NoErrors();
    }

    [Fact]
    public void MachineDoesNotStartBeforeItIsLoaded()
    {
        Build();
        Sort();
        Tap(machine.door);
        // Presses the trigger with the door open but no basin or detergent in; after three seconds
        // the drum must not have turned and the switch must not show trigger_on.
        Tap(machine.trigger, 3f);
        Assert.Equal(0f, drum.localEulerAngles.z);
        Assert.NotEqual(machine.trigger_on, machine.trigger.GetComponent<SpriteRenderer>().sprite);
        Scene.NoErrors();
    }
}
