/*
 * Tests Loading, a prefab instantiated from Resources, against the ads plugin's recorded calls and
 * the engine host's scene switching. Each test starts in a fresh MapPage scene made by the
 * constructor. It then steps simulated time so that Loading either removes itself, waits for
 * Remove, or loads its next scene and stays.
 */
using UnityEngine;
using Xunit;

// The rules the core classes carry for every scene: an ad that isn't ready isn't shown, and Loading with and
// without a next scene.
public class CoreServicesTests
{
    /// <summary>
    /// Runs before each fact, so every test begins with MapPage active; the prevSceneName check in
    /// the second test depends on that name.
    /// </summary>
    public CoreServicesTests() { Scene.New("MapPage"); }

    static Loading NewLoading(string nextScene, AdType adType)
    {
        // Instantiate makes a copy, so the loaded prefab asset is left unchanged. The fields are
        // set right after, before any frame is stepped.
        var loading = Object.Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = nextScene;
        loading.adType = adType;
        return loading;
    }

    [Fact]
    public void LoadingWithoutNextSceneShowsOnlyAReadyAd()
    {
        // Precondition: no interstitial is ready yet, so the first Loading must remove itself
        // without recording any call that starts with "show".
        Assert.False(PluginManager.Instance.CheckAdIsLoaded(AdType.Interstitial));
        bool removed = false;
        NewLoading(null, AdType.Interstitial).OnRemoved += l => removed = true;
        EngineHost.Step(1f);
        Assert.True(removed);
        Assert.DoesNotContain(PluginManager.Instance.adsPlugin.calls, c => c.StartsWith("show"));

        PluginManager.Instance.adsPlugin.SetAdReady(AdType.Interstitial, true);
        removed = false;
        NewLoading(null, AdType.Interstitial).OnRemoved += l => removed = true;
        EngineHost.Step(1f);
        Assert.True(removed);
        Assert.Contains("show Interstitial", PluginManager.Instance.adsPlugin.calls);
        // Unity's overloaded == counts a destroyed Loading as null, so this holds whether current
        // was cleared or its object destroyed.
        Assert.True(Loading.current == null);

        // With no ad type it waits for its caller.
        var waiting = NewLoading(null, AdType.Empty);
        EngineHost.Step(2f);
        Assert.True(Loading.current == waiting);
        waiting.Remove();
        EngineHost.Step(1f);
        // After Remove and one more step, the destroyed component compares equal to null under
        // Unity's equality.
        Assert.True(waiting == null);
    }

    [Fact]
    public void LoadingWithNextSceneSurvivesTheLoadUntilRemoved()
    {
        var loading = NewLoading("StoryPage", AdType.Empty);
        bool ended = false;
        loading.OnLoadEnd += l => ended = true;
        EngineHost.Step(1f);

        // One second is enough for the switch: StoryPage is active and prevSceneName still holds
        // the constructor's MapPage.
        Assert.Equal("StoryPage", EngineHost.ActiveScene);
        Assert.Equal("MapPage", Loading.prevSceneName);
        Assert.True(ended && loading.loadingProgressIsEnd);
        // The Loading object outlived the scene load and stays current until Remove is called.
        Assert.True(Loading.current == loading);
        loading.Remove();
        EngineHost.Step(1f);
        Assert.True(Loading.current == null);
        Scene.NoErrors();
    }
}
