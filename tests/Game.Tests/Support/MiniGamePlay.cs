using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player's part in a mini-game reached from the map (sandwich, whac-a-mole, dog care): arriving through a
// Loading, the characters' lines, the pieces offered and dragged, and the scene's plain objects.
static class MiniGamePlay
{
    // The map sends the player through a Loading; the scene's objects are built as it loads.
    public static void Arrive(string scene, System.Action build, System.Func<bool> built)
    {
        Scene.New("MapPage");
        foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Object.DontDestroyOnLoad(root.gameObject);
        EngineHost.Scenes[scene] = build;
        Object.Instantiate(Resources.Load<Loading>("Loading")).nextScene = scene;
        Assert.True(Scene.RunUntil(() => built() && Loading.current == null));
    }

    public static void ArrivesAt(string scene, float wait)
    {
        Assert.True(Scene.RunUntil(() => EngineHost.ActiveScene == scene, wait), scene);
        Scene.NoErrors();
    }

    // A character's line plays; its clip's end event goes to the Animator's object.
    public static void Line(Component who, string state, float wait = 5f)
    {
        var anim = who.GetComponentInChildren<Animator>(true);
        Assert.True(Scene.RunUntil(() => anim.currentStateName == state, wait), state);
        EngineHost.AnimationEvent(anim.gameObject, "OnAnimationOverCallBack");
    }

    public static RectTransform Ui(string name, Transform parent = null) { return (RectTransform)Scene.Make(name, parent, true).transform; }

    public static Transform At(string name, Transform parent, float x, float y)
    {
        var t = Scene.Make(name, parent).transform;
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }

    public static Image Mask() { var mask = Scene.Add<Image>("Mask", null, true); mask.gameObject.SetActive(false); return mask; }

    // A sprite the player drags; its collider is off until the game offers it.
    public static GameObject Draggable(string name, Transform parent, Vector3 at)
    {
        var go = Scene.Sprite(name, Vector3.zero, parent, 0.5f);
        go.transform.localPosition = at;
        go.GetComponent<Collider2D>().enabled = false;
        go.AddComponent<SpriteDrag>();
        return go;
    }

    // Dropped on the target, it calls listener.method(arg), wired as the Inspector does.
    public static SpriteCollisionTriggerTool DropsOn(this GameObject go, Collider2D target, Object listener, string method, object arg)
    {
        var tool = go.AddComponent<SpriteCollisionTriggerTool>();
        tool.cols = new[] { target };
        tool.draggingTips = tool.tips = Scene.Make("Tips", go.transform).transform;
        tool.onDrop.AddPersistentListener(listener, method, arg);
        return tool;
    }

    // Once offered, the piece is pressed, dragged along the world points and let go.
    public static void Drag(Component piece, params Vector3[] path)
    {
        Assert.True(Scene.RunUntil(() => piece.GetComponent<Collider2D>().enabled, 8f), piece.name);
        EngineHost.Step(0.2f);
        EngineHost.PointerDown(EngineHost.ScreenOf(piece.transform.position));
        foreach (var p in path) EngineHost.PointerMove(EngineHost.ScreenOf(p), 20);
        EngineHost.PointerUp();
    }
}
