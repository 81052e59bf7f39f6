/*
 * Opens pop-ups and dialogs from Resources the way the game opens them and checks that each answer
 * reaches its callback. The confirm and back-to-map alerts are answered by button name. Each
 * chapter dialog's intro is driven by ending whatever clip has started since the last look, until
 * onComplete fires.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The pop-ups and dialogs loaded from Resources, opened the way the game opens them and answered.
public class PopUpTests
{
    static void Click(Component root, string button) { EngineHost.Click(root.transform.Find(button).gameObject); }

    [Fact]
    public void ConfirmAndBackMapAnswersReachTheirCallbacks()
    {
        Scene.New("HomePage");
        bool? answer = null;
        var confirm = ConfirmPopUpController.CreateAlert();
        confirm.Show("Quit?", yes => answer = yes);
        EngineHost.Step(1f);
        // Buttons are picked by part of their name. After an answer the pop-up is destroyed, which
        // the == null check sees through Unity's object equality.
        EngineHost.Click(confirm.GetComponentsInChildren<Button>().First(b => b.name.Contains("No")));
        EngineHost.Step(1f);
        Assert.False(answer);
        Assert.True(confirm == null);

        confirm = ConfirmPopUpController.CreateAlert();
        confirm.Show("Quit?", yes => answer = yes);
        EngineHost.Step(1f);
        EngineHost.Click(confirm.GetComponentsInChildren<Button>().First(b => b.name.Contains("Yes")));
        EngineHost.Step(1f);
        Assert.True(answer);

        answer = null;
        var back = BackMapAlertPopController.CreateAlert();
        back.Show(yes => answer = yes);
        EngineHost.Step(1f);
        EngineHost.Click(back.GetComponentsInChildren<Button>().First(b => b.name.Contains("Yes")));
        EngineHost.Step(1f);
        Assert.True(answer);
        Assert.True(back == null);
        Scene.NoErrors();
    }

    // Each chapter dialog's intro runs to onComplete as its characters' clips end.
    [Theory]
    [InlineData("Housework1Dialog")]
    [InlineData("Housework2Dialog")]
    [InlineData("Housework3Dialog")]
    [InlineData("Housework4Dialog")]
    public void DialogIntroRunsToItsEnd(string prefab)
    {
        Scene.New("Map");
        var mask = Scene.Add<Image>("Mask", null, true);
        // The prefab's root carries the BaseDialogController. It gets the scene's mask, and one
        // frame passes before ShowDialog1.
        var dialog = (Object.Instantiate(Resources.Load(prefab)) as GameObject).GetComponent<BaseDialogController>();
        dialog.mask = mask;
        int completed = 0;
        dialog.onComplete = i => completed = i;
        EngineHost.Frames(1);
        dialog.ShowDialog1();

        // Inactive animators are included, so characters switched on later are tracked; played
        // holds each Animator's state history length at the last look.
        var animators = dialog.GetComponentsInChildren<Animator>(true);
        var played = animators.ToDictionary(a => a, a => 0);
        // At most ten rounds of 2.5 s each, and onComplete must report 1.
        for (int round = 0; round < 10 && completed == 0; round++)
        {
            EngineHost.Step(2.5f);
            // The clip that started since the last look ends now.
            foreach (var a in animators.Where(a => a.stateHistory.Count > played[a]).ToArray())
            {
                played[a] = a.stateHistory.Count;
                EngineHost.AnimationEvent(a.gameObject, "OnAnimationOverCallBack");
            }
        }
        Assert.Equal(1, completed);
        Scene.NoErrors();
    }
}
