/*
 * Checks UnlockManager's map-level and lock rules against the PlayerPrefs values it reads and
 * writes. The constructor calls EngineHost.NewWorld for every test, because xUnit builds a new
 * class instance per test, so each test starts from its own world.
 */
using System;
using UnityEngine;
using Xunit;

// The map-progress rules that every chapter rests on, over the PlayerPrefs stand-in.
public class UnlockManagerTests
{
    public UnlockManagerTests() { EngineHost.NewWorld("MapPage"); }

    /// <summary>
    /// Ticks are 100 ns each, so multiplying by 1E-7 gives seconds and dividing by 60 gives
    /// minutes. A day is 1440 minutes, so 1445 minutes back lies five minutes past one day.
    /// </summary>
    static int NowMinutes() { return (int)(DateTime.Now.Ticks * 1E-7f / 60); }

    [Fact]
    public void MapLevelOnlyRisesAndResetReturnsToOne()
    {
        var unlock = UnlockManager.instance;
        Assert.Equal(1, unlock.GetUnlockMapLevel());
        unlock.SetMapLevel(3);
        // A lower level does not lower the saved level.
        unlock.SetMapLevel(2);
        Assert.Equal(3, unlock.GetUnlockMapLevel());

        unlock.ResetMapLevel();
        Assert.Equal(1, unlock.GetUnlockMapLevel());
        // The -1 default tells an absent key apart from the 0 that the reset writes.
        Assert.Equal(0, PlayerPrefs.GetInt("MapInited", -1));
    }

    [Fact]
    public void VideoUnlockLastsOneDayAndPurchaseOpensEveryLock()
    {
        var unlock = UnlockManager.instance;
        Assert.False(unlock.GetMapSceneUnlockStatus(UnlockManager.Level2));
        unlock.SaveMapSceneUnlocked(UnlockManager.Level2);
        Assert.True(unlock.GetMapSceneUnlockStatus(UnlockManager.Level2));

        // Saved a day and a bit ago: the lock is back.
        PlayerPrefs.SetInt(UnlockManager.Level2, NowMinutes() - 1445);
        Assert.False(unlock.GetMapSceneUnlockStatus(UnlockManager.Level2));

        Assert.False(unlock.GetUnlockAll());
        unlock.SaveAllUnlock();
        Assert.True(unlock.GetUnlockAll());
        // Unlock-all opens the Level2 scene even though its timed unlock has run out.
        Assert.True(unlock.GetMapSceneUnlockStatus(UnlockManager.Level2));
        Assert.True(unlock.GetMapSceneUnlockStatus(UnlockManager.Level6));
    }
}
