/*
 * Builds a small story scene in code and plays a CSV script through it with NextStep and the
 * engine clock. The scene holds two sprite characters, a hidden story holder with the script, and
 * two bubble prefabs. The tests then check where each row left the characters' positions, scales,
 * animator states and material alpha, and which bubble is up. Shown finds a live bubble by its
 * clone name under the canvas, so a test can tell which side is speaking and when a bubble has
 * gone. The second test swaps in a comma-decimal culture and restores it in a finally block.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripted story: a CSV script moves, turns, animates and fades its characters, types their lines into the bubble
// on the speaker's side, and ends with OnStoryHideAction.
public class ScriptedStoryTests
{
    /// <summary>
    /// The columns are target, action, value, during, anim and wait. A value that holds commas is
    /// quoted, so the move position and the line "Hi, Kylie!" each stay one field. The waits before
    /// the first say row add up to 0.6 + 0.2 + 0.4 = 1.2 s, which is inside the 3 s the test allows
    /// for the left bubble.
    /// </summary>
    const string Script =
        "target,action,value,during,anim,wait\r\n" +
        ",show_story,,0.2,,0\r\n" +
        "Kylie,move_to,\"-1,0.5,0\",0.5,walk,0.6\r\n" +
        "Kylie,face,-1,,,0\r\n" +
        "Alex,anim,,,wave,0.2\r\n" +
        "Alex,fade,0.5,0.3,,0.4\r\n" +
        "Kylie,say,Hello Alex,1.5,talk,0\r\n" +
        "Alex,say,\"Hi, Kylie!\",1.5,,0\r\n" +
        ",interval,,0.5,,0.5\r\n" +
        ",hide_story,,0.2,,0\r\n";

    static GameObject Character(string name, float x)
    {
        // Each character gets a new Material of its own, so the fade row's alpha can be read back
        // from that sprite's sharedMaterial alone.
        var go = Scene.Sprite(name, new Vector3(x, 0, 0));
        go.GetComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
        // The Animator's stateHistory is where the test reads the anim column's states, in the
        // order they were played.
        go.AddComponent<Animator>();
        return go;
    }

    // A bubble prefab as the Inspector references it: kept out of play under an inactive holder.
    static DialogViewController Bubble(Transform prefabs, string name, float x)
    {
        var go = Scene.Make(name, prefabs, true);
        // The test later expects the shown left bubble at (-300, 200, 0), so a shown bubble keeps
        // its prefab's local position.
        go.transform.localPosition = new Vector3(x, 200, 0);
        var dialog = go.AddComponent<DialogViewController>();
        dialog.dialogText = Scene.Add<Text>("Text", go.transform, true);
        dialog.scale9Bg = Scene.Add<Image>("Bg", go.transform, true).rectTransform;
        return dialog;
    }

    // The story object as the scene holds it: hidden, its script and its two bubble prefabs set.
    static SimpleStoryViewController Story(string script)
    {
        var prefabs = Scene.Make("Prefabs");
        // The bubble prefabs sit under this inactive holder, so they never run in the scene
        // themselves.
        prefabs.SetActive(false);
        var holder = Scene.Make("Story");
        // The holder stays inactive until the script and both prefabs are set, because component
        // startup only runs when the object becomes active.
        holder.SetActive(false);
        var story = holder.AddComponent<SimpleStoryViewController>();
        story.storyCSV = new TextAsset(script);
        story.leftDialogPrefab = Bubble(prefabs.transform, "Left", -300);
        story.rightDialogPrefab = Bubble(prefabs.transform, "Right", 300);
        // The first test finds the holder inactive again right after this, so the story hides
        // itself until NextStep.
        holder.SetActive(true);
        return story;
    }

    static DialogViewController Shown(string name)
    {
        // Unity names instantiated copies "<prefab>(Clone)", so the result is null whenever that
        // side's bubble is not currently shown.
        return Scene.Canvas.GetComponentsInChildren<DialogViewController>().FirstOrDefault(d => d.name == name + "(Clone)");
    }

    [Fact]
    public void ScriptPlaysToTheEnd()
    {
        Scene.New("StoryPage");
        var kylie = Character("Kylie", -3);
        var alex = Character("Alex", 3);
        var story = Story(Script);
        var holder = story.gameObject;
        Assert.False(holder.activeSelf);
        bool hidden = false;
        story.OnStoryHideAction += () => hidden = true;

        story.NextStep();
        // The show_story row adds a StoryMask under the canvas, and the hide_story row removes it
        // again.
        Assert.True(Scene.RunUntil(() => GameObject.Find("/Canvas/StoryMask") != null, 1f));
        Assert.True(Scene.RunUntil(() => Shown("Left") != null, 3f));
        Assert.Equal(new Vector3(-1, 0.5f, 0), kylie.transform.localPosition);
        Assert.Equal(-1f, kylie.transform.localScale.x);
        Assert.Equal(new[] { "walk", "talk" }, kylie.GetComponent<Animator>().stateHistory);
        Assert.Equal(new[] { "wave" }, alex.GetComponent<Animator>().stateHistory);
        Assert.Equal(0.5f, alex.GetComponent<SpriteRenderer>().sharedMaterial.color.a, 3);

        var left = Shown("Left");
        // Text is typed in over time, so the bubble is not yet complete when it first appears; one
        // more second finishes it.
        Assert.NotEqual("Hello Alex", left.dialogText.text);
        EngineHost.Step(1f);
        Assert.Equal("Hello Alex", left.dialogText.text);
        Assert.Equal(new Vector3(-300, 200, 0), left.transform.localPosition);

        Assert.True(Scene.RunUntil(() => Shown("Right") != null, 1f));
        // Only one bubble is up at a time: the right speaker's bubble replaces the left one.
        Assert.Null(Shown("Left"));
        EngineHost.Step(1f);
        Assert.Equal("Hi, Kylie!", Shown("Right").dialogText.text);

        Assert.True(Scene.RunUntil(() => hidden, 3f));
        // One more frame lets the hide take effect before the holder, the mask and the bubble are
        // checked.
        EngineHost.Frames(1);
        Assert.False(holder.activeSelf);
        Assert.Null(GameObject.Find("/Canvas/StoryMask"));
        Assert.Null(Shown("Right"));
        Scene.NoErrors();
    }

    // A blank row pauses the script until the next NextStep; the numbers read the same under a comma-decimal
    // culture; a line typed again while typing restarts at the bubble's own pace.
    [Fact]
    public void BlankRowPausesNumbersReadAlikeAndARetypedLineKeepsItsPace()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as its decimal mark, so a culture-dependent parse of "0.5" would read
        // the numbers differently.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Scene.New("StoryPage");
            var kylie = Character("Kylie", -3);
            var story = Story("target,action,value,during,anim,wait\r\n" +
                "Kylie,move_to,\"-1.5,0.5,0\",0.2,,0.3\r\n" +
                ",,,,,\r\n" +
                "Kylie,face,-1,,,0\r\n" +
                "Kylie,say,The first line is long,3,,0\r\n");
            story.NextStep();
            // One second covers the 0.2 s move and its 0.3 s wait. The scale still being 1
            // afterwards shows that the blank row stopped the script before the face row.
            EngineHost.Step(1f);
            Assert.Equal(new Vector3(-1.5f, 0.5f, 0), kylie.transform.localPosition);
            Assert.Equal(1f, kylie.transform.localScale.x);

            // The second NextStep resumes with the row after the blank one.
            story.NextStep();
            Assert.True(Scene.RunUntil(() => Shown("Left") != null, 1f));
            Assert.Equal(-1f, kylie.transform.localScale.x);
            var bubble = Shown("Left");
            EngineHost.Step(0.25f);
            // The line is replaced 0.25 s into typing a row whose during is 3 s.
            bubble.SetText("Hi, Alex!");
            EngineHost.Step(0.4f);
            Assert.NotEqual("Hi, Alex!", bubble.dialogText.text);
            EngineHost.Step(0.5f);
            // Here 0.9 s after the replacement the new line is complete, which a 3 s pace could
            // not reach. So a retyped line runs at the bubble's own pace, not the row's.
            Assert.Equal("Hi, Alex!", bubble.dialogText.text);
            Scene.NoErrors();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
