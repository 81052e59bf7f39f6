using UnityEngine;
using Xunit;

// Shared by the kitchen, bathtub and rule tests: dragged tools, wiped layers, the player's scrubbing.
public static class DragKit
{
    // A draggable sprite at a local point under its parent.
    public static SpriteDrag Tool(string name, Transform parent, Vector3 local)
    {
        var go = Scene.Sprite(name, Vector3.zero, parent, 0.8f);
        go.transform.localPosition = local;
        return go.AddComponent<SpriteDrag>();
    }

    // A layer a tool wipes: the painter and its checker take the surface from the box.
    public static RenderTexturePainter Layer(string name, Vector3 pos, Vector2 size, Transform parent)
    {
        var go = Scene.Sprite(name, pos, parent);
        go.GetComponent<BoxCollider2D>().size = size;
        go.AddComponent<PaintCompleteChecker>();
        return go.AddComponent<RenderTexturePainter>();
    }

    // Picks the tool up where it is, sweeps it row by row over the box (centre c, size s), lets go.
    public static void Scrub(Component tool, Vector3 c, Vector2 s)
    {
        EngineHost.PointerDown(EngineHost.ScreenOf(tool.transform.position));
        for (float y = c.y - s.y / 2; y <= c.y + s.y / 2 + 0.01f; y += 0.25f)
        {
            EngineHost.PointerMove(EngineHost.ScreenOf(new Vector3(c.x - s.x / 2, y)), 4);
            EngineHost.PointerMove(EngineHost.ScreenOf(new Vector3(c.x + s.x / 2, y)), 8);
        }
        EngineHost.PointerUp();
    }
}

// The rules of the drag and paint components that the mini-games rest on.
public class DragPaintRulesTests
{
    [Fact]
    public void ARefusedDragLeavesTheToolWhereItIs()
    {
        Scene.New("Rules");
        var tool = DragKit.Tool("Tool", null, new Vector3(1, 1, 0));
        tool.canDrag = false;
        int begun = 0;
        tool.OnBeginDragAction += d => begun++;
        EngineHost.Frames(1);

        EngineHost.DragWorld(new Vector3(1, 1, 0), new Vector3(-2, -2, 0));

        Assert.Equal(0, begun);
        Assert.False(tool.isDragging);
        Assert.Equal(new Vector3(1, 1, 0), tool.transform.position);
    }

    [Fact]
    public void AToolDroppedAwayFromEveryTargetTweensBack()
    {
        Scene.New("Rules");
        var target = Scene.Sprite("Bin", new Vector3(3, 0, 0));
        var drag = DragKit.Tool("Tool", null, new Vector3(-2, 0, 0));
        var tool = drag.gameObject.AddComponent<SpriteCollisionTriggerTool>();
        tool.cols = new Collider2D[] { target.GetComponent<Collider2D>() };
        int dropped = 0, back = 0;
        tool.onDrop.AddListener(() => dropped++);
        drag.OnTweenBackAction += d => back++;
        EngineHost.Frames(1);

        EngineHost.DragWorld(new Vector3(-2, 0, 0), new Vector3(0, 2, 0));
        Assert.Equal(0, back);
        Assert.NotEqual(new Vector3(-2, 0, 0), drag.transform.position);
        EngineHost.Step(0.5f);

        Assert.Equal(0, dropped);
        Assert.Equal(1, back);
        Assert.Equal(new Vector3(-2, 0, 0), drag.transform.position);
    }

    [Fact]
    public void TheCheckerReportsTheShareOfPointsTheBrushCovered()
    {
        Scene.New("Rules");
        var checker = Scene.Add<PaintCompleteChecker>("Checker");
        var data = ScriptableObject.CreateInstance<ScribbleCheckData>();
        data.checkPoints.AddRange(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(0, 2) });
        checker.checkData = data;
        Vector3 At(float x, float y) => EngineHost.ScreenOf(new Vector3(x, y, 0));

        checker.Drawing(At(0, 0));
        Assert.Equal(0.25f, checker.Progress);
        checker.Drawing(At(2, 0)); // the stroke joins its points: (1,0) is covered on the way
        Assert.Equal(0.75f, checker.Progress);
        checker.EndDraw();
        checker.Drawing(At(-2, 4)); // a new stroke: the line from (2,0) over (0,2) does not count
        Assert.Equal(0.75f, checker.Progress);
    }
}
