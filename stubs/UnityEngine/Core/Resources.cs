// Unity engine stand-in (engine code that cannot be had here): Resources.Load of the project's prefabs, read
// from the short JSON files in Resources/ (see README), with blank placeholders for art and sound; TextAsset; WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text ?? ""; }
        // As in Unity, a text asset prints as its text.
        public override string ToString() { return m_text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            var prefab = LoadPrefab(path);
            if (prefab != null)
            {
                if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
                return prefab.GetComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                // Only these four extensions are tried, whereas Unity also loads other text files,
                // such as .xml, .html and .yaml, as text assets.
                foreach (var ext in new[] { ".csv", ".txt", ".bytes", ".json" })
                {
                    var file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
                return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
            // Any other type with no file behind it gets a blank placeholder here, where Unity's
            // Resources.Load returns null.
            return Placeholder(type, Path.GetFileName(path));
        }

        // Missing art and sound: a blank asset of the asked type, named after the path.
        internal static Object Placeholder(Type type, string name)
        {
            Object asset;
            if (type == typeof(Sprite) || type == typeof(Object))
            {
                var tex = new Texture2D(4, 4);
                asset = Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(4, 4);
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded, and the operation is complete at once, unlike Unity, where the
            // operation runs in the background.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ClearCache() { s_prefabs.Clear(); }

        // ---- prefabs ----

        static GameObject LoadPrefab(string path)
        {
            if (s_prefabs.TryGetValue(path, out var cached)) return cached;
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var fields = new List<Action>();
                var root = BuildObject(doc.RootElement, null, false, fields);
                root.m_isAsset = true;
                s_prefab = root;
                foreach (var set in fields) set();
                s_prefab = null;
                s_prefabs[path] = root;
                return root;
            }
        }

        static GameObject s_prefab;

        static GameObject BuildObject(JsonElement e, Transform parent, bool parentRect, List<Action> fields)
        {
            bool rect = e.TryGetProperty("rect", out var r) ? r.GetBoolean() : parentRect;
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", rect, true);
            if (parent != null) { go.transform.m_parent = parent; parent.m_children.Add(go.transform); }
            if (e.TryGetProperty("active", out var a)) go.m_activeSelf = a.GetBoolean();
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out var layer)) go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            var t = go.transform;
            if (e.TryGetProperty("position", out var p)) t.localPosition = (Vector3)ReadValue(p, typeof(Vector3));
            if (e.TryGetProperty("scale", out var s)) t.localScale = (Vector3)ReadValue(s, typeof(Vector3));
            if (e.TryGetProperty("euler", out var eu)) t.localEulerAngles = (Vector3)ReadValue(eu, typeof(Vector3));
            if (e.TryGetProperty("size", out var size) && t is RectTransform rt) rt.sizeDelta = (Vector2)ReadValue(size, typeof(Vector2));
            if (e.TryGetProperty("components", out var comps))
            {
                foreach (var ce in comps.EnumerateArray())
                {
                    var type = FindType(ce.GetProperty("type").GetString());
                    Component c;
                    if (typeof(Transform).IsAssignableFrom(type)) c = go.transform;
                    else
                    {
                        c = World.CreateComponent(type);
                        c.m_gameObject = go;
                        go.m_components.Add(c);
                    }
                    if (ce.TryGetProperty("enabled", out var en) && c is Behaviour b) b.SetEnabledSilently(en.GetBoolean());
                    if (ce.TryGetProperty("fields", out var fe))
                    {
                        var fieldsCopy = fe.Clone();
                        fields.Add(() => SetFields(c, fieldsCopy));
                    }
                }
            }
            if (e.TryGetProperty("children", out var children))
            {
                foreach (var ch in children.EnumerateArray()) BuildObject(ch, t, rect, fields);
            }
            return go;
        }

        static void SetFields(Component c, JsonElement fields)
        {
            foreach (var prop in fields.EnumerateObject())
            {
                var type = c.GetType();
                var f = type.GetField(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                for (var bt = type; f == null && bt != null; bt = bt.BaseType)
                    f = bt.GetField(prop.Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(c, ReadValue(prop.Value, f.FieldType, f.GetValue(c))); continue; }
                var pi = type.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (pi == null) throw new InvalidOperationException("Prefab field " + type.Name + "." + prop.Name + " not found");
                pi.SetValue(c, ReadValue(prop.Value, pi.PropertyType, pi.CanRead ? pi.GetValue(c) : null));
            }
        }

        internal static Type FindType(string name)
        {
            // The game's own assembly may not be loaded yet when its first prefab is asked for.
            try { System.Reflection.Assembly.Load("Game"); } catch (System.IO.FileNotFoundException) { }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                var t = types.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x))
                        ?? types.FirstOrDefault(x => x.FullName == name);
                if (t != null) return t;
            }
            throw new InvalidOperationException("Unknown prefab type " + name);
        }

        static object ReadValue(JsonElement v, Type type, object current = null)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(float)) return v.GetSingle();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(double)) return v.GetDouble();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(string)) return v.GetString();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, v.GetInt32()) : Enum.Parse(type, v.GetString());
            if (type == typeof(Vector2)) { var f = Floats(v); return new Vector2(f[0], f[1]); }
            if (type == typeof(Vector3)) { var f = Floats(v); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f); }
            if (type == typeof(Color)) { var f = Floats(v); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f); }
            if (type == typeof(Rect)) { var f = Floats(v); return new Rect(f[0], f[1], f[2], f[3]); }
            if (type == typeof(LayerMask)) return (LayerMask)v.GetInt32();
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (Events.UnityEventBase)(current ?? Activator.CreateInstance(type, true));
                foreach (var call in v.EnumerateArray())
                {
                    object arg = null;
                    if (call.TryGetProperty("arg", out var ae))
                    {
                        arg = ae.ValueKind == JsonValueKind.String && ae.GetString().StartsWith("@") ? Reference(ae.GetString(), typeof(Object))
                            : ae.ValueKind == JsonValueKind.String ? ae.GetString()
                            : ae.ValueKind == JsonValueKind.Number ? (object)ae.GetSingle()
                            : ae.ValueKind == JsonValueKind.True || ae.ValueKind == JsonValueKind.False ? (object)ae.GetBoolean() : null;
                    }
                    ev.persistentCalls.Add(new Events.PersistentCall { target = (Object)Reference(call.GetProperty("target").GetString(), typeof(Object)), method = call.GetProperty("method").GetString(), arg = arg });
                }
                return ev;
            }
            if (type.IsArray)
            {
                var items = v.EnumerateArray().ToArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(ReadValue(items[i], type.GetElementType()), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in v.EnumerateArray()) list.Add(ReadValue(item, type.GetGenericArguments()[0]));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.String)
            {
                var s = v.GetString();
                if (s.StartsWith("#")) { var parts = s.Substring(1).Split(':'); return Placeholder(FindType(parts[0]), parts.Length > 1 ? parts[1] : parts[0]); }
                return Reference(s, type);
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                var obj = current ?? Activator.CreateInstance(type, true);
                foreach (var prop in v.EnumerateObject())
                {
                    var f = type.GetField(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    f.SetValue(obj, ReadValue(prop.Value, f.FieldType, f.GetValue(obj)));
                }
                return obj;
            }
            throw new InvalidOperationException("Can't read prefab value " + v + " as " + type.Name);
        }

        static float[] Floats(JsonElement v) { return v.EnumerateArray().Select(x => x.GetSingle()).ToArray(); }

        // "@path[:Type]": an object of the prefab by its path under the root ("@" is the root).
        static object Reference(string s, Type fieldType)
        {
            if (!s.StartsWith("@")) throw new InvalidOperationException("Bad prefab reference " + s);
            var body = s.Substring(1);
            string path = body, typeName = null;
            int colon = body.IndexOf(':');
            if (colon >= 0) { path = body.Substring(0, colon); typeName = body.Substring(colon + 1); }
            var t = path.Length == 0 ? s_prefab.transform : s_prefab.transform.Find(path);
            if (t == null) throw new InvalidOperationException("Prefab path not found: " + s);
            Type want = typeName != null ? FindType(typeName) : fieldType == typeof(Object) ? typeof(GameObject) : fieldType;
            if (want == typeof(GameObject)) return t.gameObject;
            var c = t.gameObject.GetComponent(want);
            if (c == null) throw new InvalidOperationException("Prefab component not found: " + s);
            return c;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_url;
        Texture2D m_texture;

        public WWW(string url)
        {
            m_url = url;
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            // No request is made: an error is set only for an http address that is not also an
            // existing local file, and a local file is never read.
            if (!File.Exists(path) && url.StartsWith("http")) error = "Cannot connect to destination host";
        }

        /// <summary>
        /// The download counts as finished at once, unlike Unity's WWW, where isDone stays false
        /// until the transfer ends.
        /// </summary>
        public bool isDone { get { return true; } }
        public string error { get; private set; }

        // No image decoder here: a picture the stand-in can't read is Unity's blank placeholder texture.
        public Texture2D texture { get { if (m_texture == null) { m_texture = new Texture2D(8, 8); m_texture.name = System.IO.Path.GetFileName(m_url); } return m_texture; } }
        public Texture2D textureNonReadable { get { return texture; } }

        public override bool keepWaiting { get { return false; } }

        public void Dispose() { }
    }
}
