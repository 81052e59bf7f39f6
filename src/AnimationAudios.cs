using UnityEngine;

/// <summary>
/// Sits beside a character's Animator. Its clips' events play the spoken lines here and, at the
/// end of a line, call OnAnimationOverCallBack, which is passed up to the dialog above. The page
/// stops and resumes the line with the app (GamePageManager.OnApplicationPause).
/// </summary>
public class AnimationAudios : MonoBehaviour
{
    private AudioSource m_audio;
    private bool m_isStopped;

    void Awake()
    {
        m_audio = GetComponent<AudioSource>();
        if (m_audio == null)
        {
            m_audio = gameObject.AddComponent<AudioSource>();
        }
        m_audio.playOnAwake = false;
        m_audio.loop = false;
    }

    /// <summary>
    /// Animation event: plays a spoken line, replacing the one before.
    /// </summary>
    public void PlayAudio(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        m_audio.Stop();
        m_audio.clip = clip;
        m_audio.Play();
        m_isStopped = false;
    }

    /// <summary>
    /// Animation event at the end of a clip. Animation events reach only the Animator's own
    /// object, so the call is sent on to the objects above it, where the dialog counts the lines.
    /// </summary>
    void OnAnimationOverCallBack()
    {
        Transform parent = transform.parent;
        while (parent != null)
        {
            // Another AnimationAudios above would pass it on a second time.
            if (parent.GetComponent<AnimationAudios>() == null)
            {
                parent.SendMessage("OnAnimationOverCallBack", SendMessageOptions.DontRequireReceiver);
            }
            parent = parent.parent;
        }
    }

    public void StopAudio()
    {
        if (m_audio && m_audio.isPlaying)
        {
            m_audio.Pause();
            m_isStopped = true;
        }
    }

    public void ResumeAudio()
    {
        if (m_audio && m_isStopped)
        {
            m_audio.UnPause();
            m_isStopped = false;
        }
    }
}
