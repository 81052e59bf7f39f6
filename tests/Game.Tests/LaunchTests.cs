/*
 * Starts the launch scene with its managers and checks that the scene changes only after the
 * fourth second and by the fifth. The first test stores audio 0 before the managers are created
 * and expects the listener muted, the frame rate taken from GlobalManager.FPS and multi-touch off.
 * The second saves every unlock first and expects no preload call and the volume left at 1.
 */
using UnityEngine;
using Xunit;

// The launch: the splash sends its screen event, preloads ads, applies the stored audio setting and, after its
// wait, goes through a Loading to the home page.
public class LaunchTests
{
    [Fact]
    public void SplashGoesToHomePage()
    {
        Scene.New("LaunchPage");
        PlayerPrefs.SetInt("audio", 0);
        new GameObject("GlobalManager").AddComponent<GlobalManager>();
        new GameObject("LaunchManager").AddComponent<LaunchManager>();
        // Checked right after AddComponent, so both must already be set when the managers are
        // created, not on a later frame.
        Assert.True(Application.targetFrameRate == GlobalManager.FPS && !Input.multiTouchEnabled);

        EngineHost.Step(4f);
        Assert.Equal("LaunchPage", EngineHost.ActiveScene);
        EngineHost.Step(1f);

        Assert.Contains("dailycare1.0_studio", PluginManager.Instance.analyticsPlugin.screenEvents);
        Assert.Contains(PluginManager.Instance.adsPlugin.calls, c => c.Contains("preload"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("HomePage", EngineHost.ActiveScene);
        Assert.Equal("LaunchPage", Loading.prevSceneName);
        Scene.NoErrors();
    }

    [Fact]
    public void SplashSkipsAdsWhenAllIsUnlocked()
    {
        Scene.New("LaunchPage");
        UnlockManager.instance.SaveAllUnlock();
        new GameObject("LaunchManager").AddComponent<LaunchManager>();
        EngineHost.Step(5f);

        Assert.DoesNotContain(PluginManager.Instance.adsPlugin.calls, c => c.Contains("preload"));
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("HomePage", EngineHost.ActiveScene);
    }
}
