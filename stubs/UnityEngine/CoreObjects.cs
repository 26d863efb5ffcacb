// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour,
// Instantiate/Destroy, Find, Resources, Debug and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }
        internal virtual bool Dead => destroyed;

        // 已销毁的物体与 null 相等
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.Dead, bn = b is null || b.Dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (obj) EngineHost.destroys.Add((obj, Time.time + t));
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            // The root of any object is marked to be kept, so a child marks its whole hierarchy.
            // Unity applies DontDestroyOnLoad only to root objects, or components on them, and
            // only warns for others.
            if (go) go.transform.root.gameObject.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.objs.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().Where(c => c).ToArray();

        public static Object Instantiate(Object original) => Instantiate<Object>(original);
        public static T Instantiate<T>(T original) where T : Object => Make(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Make(original, parent, null);
        /// <summary>
        /// The rotation argument is ignored, unlike Unity, which applies it to the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Make(original, null, position);

        // 复制整个层级；副本立即收到 Awake（若为激活状态）
        static T Make<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var go = Clone(original as GameObject ?? (original as Component).gameObject, map);
            go.name += "(Clone)";
            foreach (var p in map.ToList())
                if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
            if (parent) go.transform.Link(parent);
            if (position is Vector3 pos) go.transform.position = pos;
            EngineHost.Activate(go);
            return (T)map[original];
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, activeSelf = src.activeSelf };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            foreach (var c in src.comps.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.comps.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children) Clone(ch.gameObject, map).transform.Link(go.transform);
            return go;
        }

        // 像序列化拷贝一样复制 Component 以下声明的每个字段，层级内的引用指向副本
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Every instance field is copied, private non-serialized ones included. Lists and
            // one-dimensional arrays become new collections, but other reference objects stay
            // shared with the original. Unity's Instantiate copies only serialized fields and
            // deep-copies serializable classes.
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(EngineHost.Flags | System.Reflection.BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var r) ? r : o;
                case UnityEventBase e: return e.Copy(map);
                case Array a when a.Rank == 1:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Remap(x, map));
                    return nl;
                default: return v;
            }
        }
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool template, keep;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object gets a RectTransform as its first component, whereas Unity gives non-UI
            // objects a plain Transform.
            comps.Add(new RectTransform { go = this });
            EngineHost.objs.Add(this);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        internal bool ActiveChain => activeSelf && (transform.parent == null || transform.parent.gameObject.ActiveChain);
        public bool activeInHierarchy => !destroyed && ActiveChain && !transform.root.gameObject.template;

        public void SetActive(bool value)
        {
            activeSelf = value;
            EngineHost.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            EngineHost.Activate(this);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.ActiveChain) return;
                r.AddRange(g.comps.OfType<T>());
                foreach (var ch in g.transform.children) Walk(ch.gameObject);
            }
            Walk(this);
            return r.ToArray();
        }

        /// <summary>"a/b/c" 从激活的根物体按名字逐级查找；单个名字查找任意激活物体</summary>
        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return EngineHost.objs.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            var parts = name.TrimStart('/').Split('/');
            foreach (var root in EngineHost.objs.Where(g => g.name == parts[0] && g.transform.parent == null && g.activeInHierarchy))
            {
                var t = root.transform;
                foreach (var p in parts.Skip(1))
                    if ((t = t.children.FirstOrDefault(c => c.name == p && c.gameObject.activeSelf)) == null) break;
                if (t != null) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// Any tag string is accepted, and one no object carries gives null. Unity throws for a tag
        /// that is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objs.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;
        internal override bool Dead => destroyed || go == null || go.destroyed;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && go.activeInHierarchy) EngineHost.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => enabled && go.activeInHierarchy;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>注册的预制体；Resources 目录下的文件作为 TextAsset；美术资源给出空白占位对象</summary>
        public static Object Load(string path, Type type)
        {
            if (EngineHost.prefabs.TryGetValue(path, out var p)) return p;
            string key = path + "|" + type;
            if (EngineHost.assets.TryGetValue(key, out var a)) return a;
            // Files are read from a Resources folder beside the running assembly, matching any
            // extension. A path with no such file gives a blank instance of the requested type, or
            // of the registered placeholder type, rather than real asset data as Unity loads it.
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file != null && (type == null || type == typeof(TextAsset)))
                a = new TextAsset { text = File.ReadAllText(file) };
            else
            {
                type ??= EngineHost.placeholders.FirstOrDefault(f => path.StartsWith(f.Key)).Value;
                if (type == null || type == typeof(TextAsset) || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
                a = (Object)Activator.CreateInstance(type, true);
            }
            a.name = Path.GetFileName(path);
            return EngineHost.assets[key] = a;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Log.Add("" + message);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
}
