// Unity engine stand-in (engine code that cannot be had here): renderers, the Animator (which only records
// the state it was told to play) and ParticleSystem (which only keeps its play state); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static Material s_SpritesDefault;
        internal static Material SpritesDefault
        {
            get { return s_SpritesDefault ? s_SpritesDefault : (s_SpritesDefault = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }); }
        }

        Material m_Material;

        public Renderer() { }

        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        protected virtual Material DefaultMaterial { get { return null; } }

        public Material sharedMaterial
        {
            get { return m_Material != null ? m_Material : DefaultMaterial; }
            set { m_Material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        protected override Material DefaultMaterial { get { return SpritesDefault; } }
    }

    /// <summary>Plays no clips: records the state last asked for (currentStateName, stateHistory).</summary>
    public class Animator : Behaviour
    {
        public Animator() { }

        /// <summary>The state name from the last Play (null before any).</summary>
        public string currentStateName { get; private set; }
        /// <summary>Every state played, oldest first.</summary>
        public readonly List<string> stateHistory = new List<string>();

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentStateName = stateName;
            stateHistory.Add(stateName);
        }
    }

    /// <summary>Emits nothing: keeps whether it is playing or stopped. A non-looping system counts as playing
    /// for startDelay + duration + startLifetime seconds after Play.</summary>
    public class ParticleSystem : Component
    {
        bool m_Playing;
        float m_Start;

        public ParticleSystem() { }

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        /// <summary>How many times Play started this system (for tests).</summary>
        public int playCount { get; private set; }

        public bool isPlaying { get { return m_Playing && (loop || Time.time - m_Start < startDelay + duration + startLifetime); } }

        /// <summary>Plays this system and those under it; one already playing goes on.</summary>
        public void Play()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            {
                if (ps.isPlaying) continue;
                ps.m_Playing = true; ps.m_Start = Time.time; ps.playCount++;
            }
        }

        public void Stop()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>()) ps.m_Playing = false;
        }
    }
}
