using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds, loaded from Resources by path ("UI/...", "InGame/...", "Tools/...").
/// Sound effects are fire-and-forget; each music gets its own AudioSource and an id, and can be
/// stopped by path or by id.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject manager = new GameObject("[AudioManager]");
                // AddComponent runs Awake immediately, which assigns m_instance.
                return manager.AddComponent<AudioManager>();
            }

            return m_instance;
        }
    }

    /// <summary>
    /// One music started by PlayMusic.
    /// </summary>
    class Music
    {
        public string id;
        public string path;
        public AudioSource source;
    }

    private AudioSource m_effectSource;
    private List<Music> m_musics = new List<Music>();

    void Awake()
    {
        // Duplicates destroy themselves. The first instance persists across scene loads.
        if (m_instance)
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;
        DontDestroyOnLoad(gameObject);

        m_effectSource = gameObject.AddComponent<AudioSource>();
        m_effectSource.playOnAwake = false;
        m_effectSource.loop = false;
    }

    /// <summary>
    /// Plays a sound once. A delay runs as a coroutine here, so StopAllCoroutines on this object
    /// cancels the sounds still waiting.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        if (delay > 0)
        {
            StartCoroutine(DelayPlaySoundEffect(path, volume, delay));
        }
        else
        {
            PlayEffect(path, volume);
        }
    }

    IEnumerator DelayPlaySoundEffect(string path, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayEffect(path, volume);
    }

    void PlayEffect(string path, float volume)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip)
        {
            m_effectSource.PlayOneShot(clip, volume);
        }
    }

    /// <summary>
    /// Starts a music and returns its id. When the same path is already playing, restart stops it
    /// and starts it again from the beginning; otherwise the playing one is kept (callers may call
    /// this every frame) and its id is returned.
    /// </summary>
    public string PlayMusic(string path, float volume = 1, bool loop = false, bool restart = false)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        RemoveFinished();

        Music playing = m_musics.Find(m => m.path == path);
        if (playing != null)
        {
            if (!restart)
            {
                playing.source.volume = volume;
                playing.source.loop = loop;
                return playing.id;
            }

            StopMusic(playing);
        }

        Music music = new Music();
        music.id = Guid.NewGuid().ToString();
        music.path = path;

        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return music.id;
        }

        music.source = gameObject.AddComponent<AudioSource>();
        music.source.playOnAwake = false;
        music.source.clip = clip;
        music.source.volume = volume;
        music.source.loop = loop;
        music.source.Play();
        m_musics.Add(music);

        return music.id;
    }

    public void StopMusicByPath(string path)
    {
        foreach (Music music in m_musics.FindAll(m => m.path == path))
        {
            StopMusic(music);
        }
    }

    public void StopMusicByGUID(string id)
    {
        Music music = m_musics.Find(m => m.id == id);
        if (music != null)
        {
            StopMusic(music);
        }
    }

    void StopMusic(Music music)
    {
        m_musics.Remove(music);
        if (music.source)
        {
            music.source.Stop();
            Destroy(music.source);
        }
    }

    /// <summary>
    /// Drops the musics that played to their end.
    /// </summary>
    void RemoveFinished()
    {
        for (int i = m_musics.Count - 1; i >= 0; i--)
        {
            Music music = m_musics[i];
            if (music.source == null || (!music.source.loop && !music.source.isPlaying))
            {
                StopMusic(music);
            }
        }
    }
}
