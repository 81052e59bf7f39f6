/*
 * Persistent singleton that survives scene loads and sets a 60 fps target, single touch and no
 * anti-aliasing. Any later copy destroys itself in Awake.
 */
using UnityEngine;

public class GlobalManager : MonoBehaviour
{
    public const int FPS = 60;
    public const string EVENT_UNLOCK_ALL = "event_unlock_all";

    private static GlobalManager m_instance;

    public static GlobalManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject manager = new GameObject("[GlobalManager]");
                // AddComponent runs Awake right away, which stores the new component in
                // m_instance.
                return manager.AddComponent<GlobalManager>();
            }

            return m_instance;
        }
    }

    void Awake()
    {
        if (m_instance)
        {
            Destroy (gameObject);
            return;
        }

        m_instance = this;

        DontDestroyOnLoad(gameObject);

        Application.targetFrameRate = FPS;
        Input.multiTouchEnabled = false;

        QualitySettings.antiAliasing = 0;
    }
}
