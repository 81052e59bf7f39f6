using UnityEngine;
using DG.Tweening;

/// <summary>
/// Full-screen input blocker; only the most recent instance is tracked.
/// </summary>
public class BlockLayer : MonoBehaviour {

    static BlockLayer m_instance;
	// Use this for initialization
	void Start () {

        // Set in Start rather than Show, so a Remove in the same frame as Show finds no instance.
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
        Destroy(m_instance.gameObject);
        m_instance = null;
    }
}
