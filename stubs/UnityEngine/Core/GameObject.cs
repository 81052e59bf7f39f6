// Unity engine stand-in (engine code that cannot be had here): GameObject with its components, activation,
// lookups by name and tag, and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_isAsset;   // a prefab held by Resources: not part of any scene
        Transform m_transform;

        /// <summary>
        /// Any string can be assigned here, unlike Unity, where setting a tag that is not defined
        /// throws a UnityException.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect, bool asset = false)
        {
            this.name = name;
            m_isAsset = asset;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!asset) World.AddRoot(this);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return m_transform; } }

        internal void SwapTransform(Transform t)
        {
            int i = m_components.IndexOf(m_transform);
            t.m_gameObject = this;
            m_transform.CopyTo(t);
            m_components[i] = t;
            m_transform = t;
        }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf || m_isAsset) return false;
                var p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        internal bool IsAsset { get { var r = m_transform.root.gameObject; return r.m_isAsset; } }

        public void SetActive(bool value)
        {
            // A destroyed object is silently ignored here, whereas Unity throws a
            // MissingReferenceException when a destroyed GameObject is used.
            if (m_activeSelf == value || m_destroyed) return;
            bool before = activeInHierarchy;
            m_activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after) World.ActivationChanged(this, after);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(m_transform is RectTransform)) SwapTransform(new RectTransform());
                return m_transform;
            }
            var c = World.CreateComponent(type);
            AttachComponent(c);
            World.ComponentAdded(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (t != null && GetComponent(t) == null) AddComponent(t);
                }
            }
        }

        internal IEnumerable<Component> LiveComponents() { return m_components.Where(c => !c.m_destroyed); }

        public Component GetComponent(Type type) { return LiveComponents().FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return LiveComponents().OfType<T>().ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !IsAsset) yield break;
            if (!includeInactive && IsAsset && !m_activeSelf) yield break;
            yield return this;
            foreach (var child in m_transform.m_children.ToArray())
            {
                foreach (var go in child.gameObject.SelfAndDescendants(includeInactive)) yield return go;
            }
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.LiveComponents()).OfType<T>().ToArray();
        }

        /// <summary>
        /// Inactive game objects on the way up are searched too, unlike Unity, whose
        /// GetComponentInParent&lt;T&gt;() without includeInactive skips inactive ones.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && !o)) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in LiveComponents().OfType<MonoBehaviour>().ToArray())
            {
                if (World.CallMessage(c, methodName, value)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.StartsWith("/"))
            {
                var parts = name.Substring(1).Split('/');
                foreach (var root in World.Roots())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    if (parts.Length == 1) return root;
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            if (name.Contains("/"))
            {
                foreach (var go in World.AllSceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    var t = go.transform.Find(name);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return World.AllSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            if (!TagManager.IsDefined(tag)) throw new UnityException("Tag: " + tag + " is not defined.");
            return World.AllSceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
