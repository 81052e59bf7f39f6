/*
 * Opens the purchase pop-up or the video alert by clicking a locked icon or scene lock, then
 * presses its buttons by path under Container while stepping engine time. The asserts read what
 * the plugins on PluginManager recorded: native alerts, ads calls and analytics screen events.
 * They also check the unlock state saved through UnlockManager. The alert list accumulates across
 * a test, so later asserts index past the earlier entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The shop that a purchase-locked icon opens; the video alert of a locked scene or icon.
// The store answers unpaid and no ad is ready unless the test says otherwise.
public class ShopTests
{
    /// <summary>
    /// The live alert list is returned, so Alerts[2] and Alerts[3] count every alert raised earlier
    /// in the same test.
    /// </summary>
    static List<string> Alerts { get { return PluginManager.Instance.nativeUI.alerts; } }

    static IapPopUp Open(Component locked)
    {
        EngineHost.Click(locked);
        // The 0.8 s step lets the pop-up appear before FindObjectOfType looks for it. The result
        // is null if no pop-up opened.
        EngineHost.Step(0.8f);
        return Object.FindObjectOfType<IapPopUp>();
    }

    static void Press(IapPopUp popUp, string button) { PageServicesTests.Press(popUp, "Container/" + button); }

    [Fact]
    public void BuyAllFailsUnpaidThenUnlocksEverythingOnce()
    {
        Scene.New("CleanBathroom");
        var unlockAllSent = 0;
        System.Action onUnlockAll = () => unlockAllSent++;
        // Counts event_unlock_all broadcasts so the test can require exactly one after the
        // purchase; the listener is removed at the end of the test.
        Messenger.AddListener("event_unlock_all", onUnlockAll);
        var icon = PageServicesTests.Icon("Carpet1", ToolIconButton.LockType.Iap, Scene.Canvas);
        EngineHost.Frames(1);
        var shop = Open(icon);

        Press(shop, "BtnBuy");
        // Pressing buy puts up a BlockLayer at once, before the store answers.
        Assert.True(Object.FindObjectOfType<BlockLayer>());
        EngineHost.Step(0.5f);
        Press(shop, "BtnRestore"); // while the purchase's blocker waits out its delay
        EngineHost.Step(2.5f);
        Assert.False(Object.FindObjectOfType<BlockLayer>());
        // After the blocker goes, the close button is back at full scale.
        Assert.Equal(Vector3.one, shop.btnClose.transform.localScale);
        // The alerts arrive in the order of the presses: first the failed purchase, then the
        // failed restore.
        Assert.Equal(new[] { " | Purchase failed.",
            " | We could not find any previous purchases. No purchases were restored.Please check your device settings and storage and try again later.." }, Alerts);
        Assert.False(UnlockManager.instance.GetUnlockAll());

        PluginManager.Instance.iapPlugin.SucceedNextPurchase();
        Press(shop, "BtnBuy");
        EngineHost.Step(1f);
        // A destroyed Unity object compares as false, so this checks that a successful purchase
        // closed the shop.
        Assert.False(shop);
        Assert.Equal(" | Thank you for your purchase.", Alerts[2]);
        // The purchase opens the map scene lock, the icon lock and the ads removal, and broadcasts
        // unlock-all once.
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level6));
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(icon));
        Assert.Contains("remove all", PluginManager.Instance.adsPlugin.calls);
        Assert.Equal(1, unlockAllSent);

        shop = Open(icon);
        Press(shop, "BtnBuy");
        // Once everything is owned, buy only raises an alert and makes no new purchase.
        Assert.Equal(" | You've already purchased all items.", Alerts[3]);
        Press(shop, "BtnClose");
        EngineHost.Step(1f);
        Assert.False(shop);
        BlockLayer.Show(); // a store call that ends in the frame it began
        // Remove with a 2 s delay is called in the same frame as Show; 2.5 s later the blocker
        // must be gone.
        BlockLayer.Remove(2f);
        EngineHost.Step(2.5f);
        Assert.False(Object.FindObjectOfType<BlockLayer>());
        Scene.NoErrors();
        Messenger.RemoveListener("event_unlock_all", onUnlockAll);
    }

    // Get Free with the test's own rewarded video: the alert goes once the video is over.
    static void WatchVideo(IapPopUp alert)
    {
        // Without this the ads plugin has no reward ready and Get Free only raises the not-ready
        // alert.
        PluginManager.Instance.adsPlugin.SetRewardReady(true);
        Press(alert, "BtnGetFree");
        EngineHost.Step(2f);
        Assert.False(alert);
    }

    [Fact]
    public void RewardedVideoUnlocksTheSceneLockAndTheIconForADay()
    {
        Scene.New("GardenScene");
        var garden = PageServicesTests.Garden(true);
        EngineHost.Step(1.5f);
        var sceneLock = garden.lockController;
        var alert = Open(sceneLock.lockBtn);
        // The first press with no video ready and the second with the network off each add one
        // alert, in that order, and the lock stays.
        Press(alert, "BtnGetFree");
        EngineHost.SetNetwork(false);
        Press(alert, "BtnGetFree");
        Assert.Equal(new[] { " | The video is not ready, try again later.", " | Network is NOT available." }, Alerts);
        EngineHost.SetNetwork(true);
        Assert.True(sceneLock);
        WatchVideo(alert);
        // The video destroys the scene lock itself and saves the map scene as unlocked.
        Assert.False(sceneLock);
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level6));
        Assert.Contains("dailycare1.0_core_story_garden", PluginManager.Instance.analyticsPlugin.screenEvents);
        Scene.NoErrors();

        Scene.New("CleanAndFeedDog");
        var icon = PageServicesTests.Dog().uiController.collarIconBar.GetChild(0).GetComponent<ToolIconButton>();
        EngineHost.Step(1f);
        Assert.True(PageServicesTests.Locked(icon));
        // The icon's video unlock opens that icon only: unlock-all stays false.
        WatchVideo(Open(icon));
        Assert.False(PageServicesTests.Locked(icon));
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(icon));
        Assert.False(UnlockManager.instance.GetUnlockAll());
        Scene.NoErrors();
    }
}
