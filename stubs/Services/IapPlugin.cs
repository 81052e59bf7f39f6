// Plain stand-in for the store's billing service: it answers unpaid on the next frame through PluginManager's events (a purchase fails, a restore finds nothing); only a test's SucceedNextPurchase makes one purchase succeed.
using System.Collections.Generic;
using UnityEngine;

public class IapPlugin
{
    private PluginManager m_manager;
    private bool m_succeedNext;
    private HashSet<string> m_purchased = new HashSet<string>();

    /// <summary>
    /// Calls made on the service, in order: "purchase id", "restore id".
    /// </summary>
    public readonly List<string> calls = new List<string>();

    public IapPlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    /// <summary>
    /// Test call: the next purchase is paid and succeeds (and can be restored afterwards).
    /// </summary>
    public void SucceedNextPurchase()
    {
        m_succeedNext = true;
    }

    /// <summary>
    /// Starts a store call (PluginManager.isIap, OnStartIapEvent); on the next frame it fails
    /// (OnPurchaseFailedEvent), or succeeds when a test said so, and ends (OnEndIapEvent).
    /// </summary>
    public void PurchaseById(string iapId, SkuType skuType)
    {
        calls.Add("purchase " + iapId);
        EngineHost.Report("iap: purchase " + iapId);

        bool success = m_succeedNext;
        m_succeedNext = false;

        m_manager.IapStarted();
        m_manager.RunNextFrame(() => {
            if (success)
            {
                m_purchased.Add(iapId);
                EngineHost.Report("iap: purchased " + iapId);
                m_manager.PurchaseSucceeded(iapId);
            }
            else
            {
                EngineHost.Report("iap: purchase failed " + iapId);
                m_manager.PurchaseFailed(iapId);
            }
            m_manager.IapEnded();
        });
    }

    /// <summary>
    /// Finds nothing to restore (OnNoRestoreEvent), unless the product was bought through this
    /// service before (OnRestoreSuccessEvent).
    /// </summary>
    public void RestorePurchaseById(string iapId)
    {
        calls.Add("restore " + iapId);
        EngineHost.Report("iap: restore " + iapId);

        m_manager.IapStarted();
        m_manager.RunNextFrame(() => {
            if (m_purchased.Contains(iapId))
            {
                EngineHost.Report("iap: restored " + iapId);
                m_manager.RestoreSucceeded(iapId);
            }
            else
            {
                EngineHost.Report("iap: nothing to restore");
                m_manager.NoRestore();
            }
            m_manager.IapEnded();
        });
    }
}
