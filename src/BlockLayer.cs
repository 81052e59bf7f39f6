using UnityEngine;
using DG.Tweening;

/// <summary>
/// Full-screen input blocker; only the most recent instance is tracked.
/// </summary>
public class BlockLayer : MonoBehaviour {

    static BlockLayer m_instance;
	// Use this for initialization
	void Awake () {

        // Set in Awake, while Show instantiates it, so a Remove in the same frame as Show finds it.
        m_instance = this;
	}
	
    public static void Show()
    {
        Instantiate(Resources.Load<BlockLayer>("BlockLayer"));
    }

    public static void Remove(float delay=0)
    {
        if (m_instance)
        {
            if (delay > 0)
            {
                // Invoke by name needs Dispose to stay public under that exact name.
                m_instance.Invoke("Dispose", delay);
            }
            else
            {
                m_instance.Dispose();
            }
        }
    }

    public void Dispose()
    {
        // A delayed Dispose removes its own blocker, and leaves a newer one tracked.
        Destroy(gameObject);
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
