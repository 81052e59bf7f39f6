// Unity engine stand-in (engine code that cannot be had here): AudioSource and AudioListener. Nothing is
// heard: every sound started is reported as "sound: <clip name>" through EngineHost.Report.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's audio listener and source without making sound: where Unity plays the clip
    /// through the audio system, Play and PlayOneShot here only report "sound: &lt;clip name&gt;",
    /// and isPlaying is worked out from Time.time against clip.length.
    /// </summary>
    public class AudioBehaviour : Behaviour { }

    public class AudioListener : AudioBehaviour
    {
        static float s_Volume = 1f;
        /// <summary>The master volume, 0..1.</summary>
        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
    }

    /// <summary>Plays are timed with Time.time: a clip plays for clip.length seconds unless looping.</summary>
    public class AudioSource : AudioBehaviour
    {
        bool m_Playing, m_Paused;
        float m_Start, m_PausedElapsed, m_OneShotEnd = float.NegativeInfinity;
        float m_Volume = 1f;

        public AudioSource() { }

        public AudioClip clip;
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        float Length { get { return clip == null ? 0f : clip.length; } }
        float Elapsed { get { return m_Paused ? m_PausedElapsed : Time.time - m_Start; } }
        bool MainPlaying { get { return m_Playing && !m_Paused && clip != null && (loop || Elapsed < Length); } }

        public bool isPlaying { get { return MainPlaying || Time.time < m_OneShotEnd; } }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (clip == null || !CanPlay()) return;
            m_Playing = true; m_Paused = false; m_Start = Time.time;
            EngineHost.Report("sound: " + clip.name);
        }

        public void Stop() { m_Playing = false; m_Paused = false; m_OneShotEnd = float.NegativeInfinity; }

        public void Pause()
        {
            if (m_Playing && !m_Paused) { m_PausedElapsed = Elapsed; m_Paused = true; }
        }

        public void UnPause()
        {
            if (m_Paused) { m_Start = Time.time - m_PausedElapsed; m_Paused = false; }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!CanPlay()) return;
            m_OneShotEnd = Math.Max(m_OneShotEnd, Time.time + clip.length);
            EngineHost.Report("sound: " + clip.name);
        }

        /// <summary>Plays the clip from a temporary "One shot audio" object that is destroyed when it ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }
    }
}
