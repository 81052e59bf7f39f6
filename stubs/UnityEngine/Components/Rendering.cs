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

        bool m_Enabled = true;
        Material m_Material;
        bool m_Instanced;

        public Renderer() { }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; }

        protected virtual Material DefaultMaterial { get { return null; } }

        public Material sharedMaterial
        {
            get { return m_Material != null ? m_Material : DefaultMaterial; }
            set { m_Material = value; m_Instanced = false; }
        }

        /// <summary>This renderer's own copy of the shared material, made on first use (as Unity does).</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced)
                {
                    var shared = sharedMaterial;
                    m_Material = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material(Shader.Find("Standard"));
                    m_Instanced = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_Instanced = true; }
        }

        public Material[] sharedMaterials
        {
            get { var m = sharedMaterial; return m != null ? new[] { m } : new Material[0]; }
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public sealed class SpriteRenderer : Renderer
    {
        Vector2? m_Size;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }

        /// <summary>The drawn size in local units: the sprite's own size unless set.</summary>
        public Vector2 size
        {
            get { return m_Size ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero); }
            set { m_Size = value; }
        }

        protected override Material DefaultMaterial { get { return SpritesDefault; } }

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                var b = sprite.bounds;
                var c = b.center;
                if (flipX) c.x = -c.x;
                if (flipY) c.y = -c.y;
                var s = transform.lossyScale;
                var sz = drawMode == SpriteDrawMode.Simple ? b.size : (Vector3)size;
                return new Bounds(transform.TransformPoint(c), new Vector3(Math.Abs(sz.x * s.x), Math.Abs(sz.y * s.y), Math.Abs(sz.z * s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public int fullPathHash { get { return Animator.StringToHash(m_Name ?? ""); } }
        public int shortNameHash { get { return fullPathHash; } }
        public int nameHash { get { return fullPathHash; } }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) { return name == m_Name || (m_Name != null && m_Name.EndsWith("." + name)); }
        public bool IsTag(string tag) { return false; }
    }

    /// <summary>Plays no clips: records the state last asked for (currentStateName, stateHistory) and the
    /// parameters. A state's length counts as one second for normalizedTime.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        float m_StateStart;

        public Animator() { }

        /// <summary>The state name from the last Play/CrossFade (null before any).</summary>
        public string currentStateName { get; private set; }
        public int currentStateLayer { get; private set; }
        /// <summary>Every state played, oldest first.</summary>
        public readonly List<string> stateHistory = new List<string>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion { get; set; }
        public int layerCount { get { return 1; } }
        public bool isInitialized { get { return true; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentStateName = stateName;
            currentStateLayer = layer < 0 ? 0 : layer;
            stateHistory.Add(stateName);
            float t = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_StateStart = Time.time - t / (speed == 0f ? 1f : Math.Abs(speed));
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(NameOfHash(stateNameHash), layer, normalizedTime);
        }

        string NameOfHash(int hash)
        {
            foreach (var s in stateHistory) if (StringToHash(s) == hash) return s;
            return "#" + hash;
        }

        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTime);
        }

        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f)
        {
            Play(stateName, layer, fixedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = currentStateName, length = 1f, speed = speed, normalizedTime = (Time.time - m_StateStart) * speed };
        }

        public bool IsInTransition(int layerIndex) { return false; }

        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void SetTrigger(int id) { SetTrigger("#" + id); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }
        public void ResetTrigger(int id) { ResetTrigger("#" + id); }
        /// <summary>Whether a trigger is set and not yet reset (nothing consumes triggers here).</summary>
        public bool IsTriggerSet(string name) { return m_Triggers.Contains(name); }

        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public void SetBool(int id, bool value) { SetBool("#" + id, value); }
        public bool GetBool(string name) { return m_Params.TryGetValue(name, out var v) && v is bool b && b; }
        public bool GetBool(int id) { return GetBool("#" + id); }
        public void SetInteger(string name, int value) { m_Params[name] = value; }
        public void SetInteger(int id, int value) { SetInteger("#" + id, value); }
        public int GetInteger(string name) { return m_Params.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public int GetInteger(int id) { return GetInteger("#" + id); }
        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public void SetFloat(int id, float value) { SetFloat("#" + id, value); }
        public float GetFloat(string name) { return m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public float GetFloat(int id) { return GetFloat("#" + id); }

        public void Rebind() { m_Params.Clear(); m_Triggers.Clear(); }
        public void Update(float deltaTime) { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    /// <summary>Emits nothing: keeps whether it is playing, paused or stopped. A non-looping system counts as
    /// playing for startDelay + duration + startLifetime seconds after Play.</summary>
    public class ParticleSystem : Component
    {
        bool m_Playing, m_Paused;
        float m_Start, m_PausedElapsed;

        public ParticleSystem() { }

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public float emissionRate { get; set; } = 10f;
        public int maxParticles { get; set; } = 1000;
        /// <summary>How many times Play started this system (for tests).</summary>
        public int playCount { get; private set; }

        float Elapsed { get { return m_Paused ? m_PausedElapsed : Time.time - m_Start; } }
        bool Alive { get { return m_Playing && (loop || Elapsed < startDelay + duration + startLifetime); } }

        public bool isPlaying { get { return Alive && !m_Paused; } }
        public bool isEmitting { get { return isPlaying && (loop || Elapsed < startDelay + duration); } }
        public bool isPaused { get { return Alive && m_Paused; } }
        public bool isStopped { get { return !Alive; } }
        public float time { get { return Alive ? Math.Max(0f, Elapsed - startDelay) % Math.Max(duration, 1e-5f) : 0f; } set { } }
        public int particleCount { get { return isEmitting ? 1 : 0; } }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.PlayOne(); }

        void PlayOne()
        {
            if (m_Paused && Alive) { m_Start = Time.time - m_PausedElapsed; m_Paused = false; return; }
            if (isPlaying) return;
            m_Playing = true; m_Paused = false; m_Start = Time.time; playCount++;
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Systems(withChildren)) { ps.m_Playing = false; ps.m_Paused = false; }
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.isPlaying) { ps.m_PausedElapsed = ps.Elapsed; ps.m_Paused = true; }
            }
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { foreach (var ps in Systems(withChildren)) if (ps.Alive) return true; return false; }
    }
}
