// Stand-in for the Unity engine: prefabs read from JSON views, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Builds GameObject templates from JSON view files and performs Instantiate's deep copy. Load
    /// parses one file, and Build creates the tree depth first. Every component field assignment is
    /// queued in a list and run only after the whole tree exists, so a field given as a path such
    /// as "a/b" can reach an object declared further down. Templates are cached per path until
    /// Clear. Instantiate copies the hierarchy with CloneTree and records each source object with
    /// its copy in a map, then copies serialized fields through that map so references inside the
    /// copied tree point at the copies.
    /// </summary>
    internal static class Prefabs
    {
        static readonly Dictionary<string, GameObject> s_cache = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static void Clear() => s_cache.Clear();

        /// <summary>The prefab template for a view path (cached), or null when there is no such file.</summary>
        public static GameObject Load(string path)
        {
            if (s_cache.TryGetValue(path, out var go) && go) return go;
            var file = Resources.FindFile(path, ".json");
            if (file == null) return null;
            try
            {
                var json = JObject.Parse(File.ReadAllText(file));
                var refs = new List<Action>();
                go = Build(json, null, refs);
                foreach (var r in refs) r();
                return s_cache[path] = go;
            }
            catch (Exception e) { Debug.LogError("View " + path + ": " + e.Message); return null; }
        }

        static GameObject Build(JObject j, GameObject root, List<Action> refs)
        {
            var go = new GameObject((string)j["name"] ?? "GameObject", true);
            root ??= go;
            go.m_activeSelf = (bool?)j["active"] ?? true;
            go.layer = (int?)j["layer"] ?? 0;
            go.tag = (string)j["tag"] ?? "Untagged";
            if (j["position"] is JArray p) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), null);
            if (j["scale"] is JArray s) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3), null);
            if (j["rotation"] is JArray rot) go.transform.localEulerAngles = (Vector3)Convert(rot, typeof(Vector3), null);
            if (j["components"] is JObject comps)
                foreach (var prop in comps.Properties())
                {
                    // A second component of one type is keyed "Type#2".
                    var type = ResolveType(prop.Name.Split('#')[0]);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogWarning("View: unknown component type " + prop.Name); continue; }
                    var c = type == typeof(Transform) ? go.transform : go.AddComponentSilently(type);
                    if (prop.Value is JObject fields)
                        foreach (var f in fields.Properties())
                        {
                            var fr = f; var r = root;
                            refs.Add(() => SetMember(c, fr.Name, fr.Value, r));
                        }
                }
            if (j["children"] is JArray children)
                foreach (JObject cj in children)
                {
                    var child = Build(cj, root, refs);
                    child.transform.m_parent = go.transform;
                    go.transform.m_children.Add(child.transform);
                }
            return go;
        }

        /// <summary>Resolves a component type by short or full name across all loaded assemblies.</summary>
        public static Type ResolveType(string name)
        {
            if (s_types.TryGetValue(name, out var t)) return t;
            for (int pass = 0; pass < 2 && t == null; pass++)
            {
                if (pass == 1) LoadReferencedAssemblies();
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                    if (t != null) break;
                }
            }
            if (t != null) s_types[name] = t;
            return t;
        }
        static void LoadReferencedAssemblies()
        {
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().ToList())
                foreach (var r in a.GetReferencedAssemblies())
                    if (loaded.Add(r.Name)) try { Assembly.Load(r); } catch (Exception) { }
        }

        static void SetMember(object target, string name, JToken value, GameObject root)
        {
            try
            {
                for (var t = target.GetType(); t != null; t = t.BaseType)
                {
                    var f = t.GetField(name, All);
                    if (f != null && !f.IsStatic) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
                    var p = t.GetProperty(name, All);
                    if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
                }
                Debug.LogWarning("View " + root.name + ": " + target.GetType().Name + " has no member " + name);
            }
            catch (Exception e) { Debug.LogWarning("View " + root.name + ": cannot set " + target.GetType().Name + "." + name + ": " + e.Message); }
        }

        static object Convert(JToken v, Type type, GameObject root)
        {
            if (v == null || v.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(type, (string)v, true) : Enum.ToObject(type, (int)v);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Quaternion) || type == typeof(Rect))
            {
                var a = ((JArray)v).Select(x => (float)x).ToArray();
                float At(int i, float d) => i < a.Length ? a[i] : d;
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Vector4)) return new Vector4(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                if (type == typeof(Quaternion)) return Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Rect)) return new Rect(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                return new Color(At(0, 1), At(1, 1), At(2, 1), At(3, 1));
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var path = (string)v;
                var t = path == "" || path == "." ? root.transform : root.transform.Find(path);
                if (t == null) { Debug.LogWarning("View " + root.name + ": no object at " + path); return null; }
                if (type == typeof(GameObject)) return t.gameObject;
                var c = t.gameObject.GetComponent(type);
                if (c == null) Debug.LogWarning("View " + root.name + ": no " + type.Name + " on " + path);
                return c;
            }
            if (typeof(Object).IsAssignableFrom(type))
                return Resources.Load((string)v, type == typeof(Object) ? typeof(Texture2D) : type);
            if (type.IsArray)
            {
                var items = ((JArray)v).Select(x => Convert(x, type.GetElementType(), root)).ToArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in (JArray)v) list.Add(Convert(x, type.GetGenericArguments()[0], root));
                return list;
            }
            if (v is JObject o && !type.IsPrimitive && type != typeof(string))
            {
                var inst = Activator.CreateInstance(type, true);
                foreach (var p in o.Properties()) SetMember(inst, p.Name, p.Value, root);
                return inst;
            }
            return v.ToObject(type);
        }

        // ---------- Instantiate ----------

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? place = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.m_id = Object.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            var t = clone.transform;
            Vector3 wp = src.transform.position; Quaternion wr = src.transform.rotation;
            if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
            if (place != null) (wp, wr, worldPositionStays) = (place.Value.pos, place.Value.rot, true);
            if (parent == null || worldPositionStays) { t.position = wp; t.rotation = wr; }
            foreach (var x in t.SelfAndDescendants()) x.gameObject.m_template = false;
            if (t.m_parent == null) Engine.AddRoot(clone);
            Engine.Awaken(clone);
            return original is Component oc ? map[oc] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { layer = src.layer, tag = src.tag };
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go; map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.m_components)
                if (!(c is Transform) && c.IsAlive) map[c] = go.AddComponentSilently(c.GetType());
            foreach (var ct in src.transform.m_children)
            {
                if (!ct.IsAlive) continue;
                var child = CloneTree(ct.gameObject, map);
                child.transform.m_parent = go.transform;
                go.transform.m_children.Add(child.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CopyValue(x, map));
                    return list;
            }
            var type = v.GetType();
            // A field whose class lacks [Serializable] gets the same object as the source in this
            // stub, unlike Unity, which does not serialize such a field, so its clone keeps the
            // value its own field initializer or constructor set.
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false) || type.IsValueType && type.Namespace == "UnityEngine") return v;
            var copy = Activator.CreateInstance(type, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
