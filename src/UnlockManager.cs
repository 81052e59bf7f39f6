/*
 * Keeps unlock progress in PlayerPrefs behind a lazily created singleton. It stores the highest
 * unlocked map level, an all-unlocked flag saved under the purchase id, and per-id unlock times in
 * whole minutes that grant access for 1440 minutes. When that flag is 1, every unlock check
 * returns true before looking at anything else.
 */
using UnityEngine;
using System;

public class UnlockManager
{

    public const string all_iapId = "net.dorlavik.siblings.allnoads";

    public const string Level1 = "KitchenClean";
    public const string Level2 = "LaundryScene";
    public const string Level3 = "BreakScene";
    public const string Level4 = "CleanAndFeedDog";
    public const string Level5 = "CleanBathroom";
    public const string Level6 = "GardenScene";

    //extra
    public const string PillowBattle = "PillowBattle";
    public const string Hidden = "Hidden";
    public const string WhacAMole = "WhacAmole";

    public static int currentLv = 1;
    private static UnlockManager m_instance;
    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    /// <summary>
    /// Only ever raises the stored level: with 5 stored, SetMapLevel(4) leaves 5.
    /// </summary>
    public void SetMapLevel(int value)
    {
        var lv = GetUnlockMapLevel();
        if (lv < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }

    public void ResetMapLevel()
    {
        // Clears the MapInited flag along with the level and saves both.
        PlayerPrefs.SetInt("MapInited", 0);
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        PlayerPrefs.Save();
        currentLv = 1;
    }

    public bool GetUnlockAll()
    {
        if (PlayerPrefs.GetInt(UnlockManager.all_iapId, 0) == 1)
        {
            return true;
        }

        return false;
    }

    public void SaveAllUnlock()
    {
        PlayerPrefs.SetInt(UnlockManager.all_iapId, 1);
        PlayerPrefs.Save();
    }

    public bool GetMapSceneUnlockStatus(string id)
    {
        if (PlayerPrefs.GetInt(UnlockManager.all_iapId, 0) == 1)
        {
            return true;
        }

        // Current time in minutes from DateTime's tick origin. An id never saved defaults to two
        // days earlier, so it reads as locked. An id saved 100 minutes ago gives 100 < 1440 and
        // counts as unlocked.
        var allMin = (int)(DateTime.Now.Ticks * 1E-7f / 60);
        var sm = PlayerPrefs.GetInt(id, allMin - 1440 * 2);
        if (allMin - sm < 1440)
        {
            return true;
        }

        return false;
    }

    public void SaveMapSceneUnlocked(string id)
    {
        var allMin = (int)(DateTime.Now.Ticks * 1E-7f / 60);
        PlayerPrefs.SetInt(id, allMin);
        PlayerPrefs.Save();
    }

    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        if (PlayerPrefs.GetInt(UnlockManager.all_iapId, 0) == 1)
        {
            return true;
        }

        // Only video-locked icons with an id can be unlocked by time; any other icon needs the
        // all-unlocked flag.
        if (icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {
            var allMin = (int)(DateTime.Now.Ticks * 1E-7f / 60);
            var sm = PlayerPrefs.GetInt(icon.id, allMin - 1440 * 2);
            if (allMin - sm < 1440)
            {
                return true;
            }
        }

        return false;
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        // Icons without an id are not recorded, matching the check that skips them.
        if (!string.IsNullOrEmpty(icon.id))
        {
            var allMin = (int)(DateTime.Now.Ticks * 1E-7f / 60);
            PlayerPrefs.SetInt(icon.id, allMin);
            PlayerPrefs.Save();
        }
    }

}
