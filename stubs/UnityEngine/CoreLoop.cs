// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines, Invoke, the frame loop
// and the host surface (EngineHost) that the start and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; set; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;

        internal bool Ready => wait switch
        {
            WaitForSeconds _ => Time.time >= until - 1e-4f,
            AsyncOperation op => op.isDone && EngineHost.Frame > frame,
            Coroutine c => c.done,
            _ => EngineHost.Frame > frame,
        };

        // 运行到下一个 yield；嵌套的 IEnumerator 先运行到结束
        internal void Resume()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineHost.LogException(e); done = true; break; }
                if (done) break;
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator inner) { stack.Push(inner); continue; }
                wait = top.Current;
                frame = EngineHost.Frame;
                if (wait is WaitForSeconds w) until = Time.time + w.seconds;
                return;
            }
            EngineHost.routines.Remove(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName) =>
            Begin((IEnumerator)EngineHost.Method(GetType(), methodName, 0).Invoke(this, null), methodName);

        Coroutine Begin(IEnumerator routine, string n)
        {
            var c = new Coroutine { owner = this, name = n };
            c.stack.Push(routine);
            EngineHost.routines.Add(c);
            c.Resume();
            return c;
        }

        /// <summary>停止本组件所有以该名字启动的协程，包括正在调用它的那个</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var c in EngineHost.routines.Where(c => c.owner == this && c.name == methodName)) c.done = true;
            EngineHost.routines.RemoveAll(c => c.done);
        }

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.mb == this && i.name == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>
    /// 宿主接口：注册场景和预制体，逐帧运行（每帧 0.02 秒），读取日志
    /// </summary>
    public static partial class EngineHost
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objs = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour mb, string name, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Type> placeholders = new Dictionary<string, Type>();
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool building;
        static int logRead;
        internal static int? pendingScene;
        internal static int active = -1;

        /// <summary>print、Debug.Log、OpenURL、剪贴板、安装等输出的每一行</summary>
        public static readonly List<string> Log = new List<string>();
        internal static int Frame;

        public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);
        public static void RegisterPrefab(string resourcePath, GameObject prefab) => prefabs[resourcePath] = prefab;
        /// <summary>未注册预制体的路径在 folderPrefix 下时，无类型的 Resources.Load 给出该类型的空白占位对象</summary>
        public static void RegisterPlaceholders(string folderPrefix, Type type) => placeholders[folderPrefix] = type;

        /// <summary>新建预制体模板：不属于场景，不会被查找到，也不收到任何消息；挂在它下面的子物体同样如此</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name) { template = true };

        // 构建场景时推迟 Awake，构建完再唤醒所有激活的物体
        static void Build(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var g in objs.Where(g => g.transform.parent == null).ToList()) Activate(g);
        }

        /// <summary>立即加载场景：销毁场景物体（DontDestroyOnLoad 的除外），再运行该场景的构建方法</summary>
        public static void LoadScene(int index)
        {
            pendingScene = null;
            foreach (var g in objs.Where(g => g.transform.parent == null && !g.template && !g.keep).ToList()) Kill(g);
            active = index;
            Build(scenes[index].build);
        }

        /// <summary>运行一帧：Start、FixedUpdate、触发器、Update、协程、Invoke、帧末销毁、待加载的场景</summary>
        public static void Step()
        {
            Frame++;
            for (bool any = true; any;)
            {
                any = false;
                foreach (var c in Live().Where(c => c.awoken && !c.started).ToList())
                    if (!c.started && Runs(c)) { c.started = any = true; Send(c, "Start"); }
            }
            // Each Step runs exactly one FixedUpdate pass. Unity runs zero or several per frame,
            // depending on the real time that has passed.
            Broadcast("FixedUpdate");
            Physics2D.Check();
            Broadcast("Update");
            foreach (var c in routines.ToList())
                if (!c.done && (!c.owner || !c.owner.gameObject.activeInHierarchy)) { c.done = true; routines.Remove(c); }
                else if (!c.done && c.Ready) c.Resume();
            foreach (var i in invokes.ToList())
                if (Time.time >= i.at - 1e-4f && invokes.Remove(i) && i.mb) Call(i.mb, Method(i.mb.GetType(), i.name, 0));
            foreach (var d in destroys.ToList())
                if (Time.time >= d.at - 1e-4f && destroys.Remove(d) && d.obj)
                {
                    if (d.obj is GameObject g) Kill(g);
                    else if (d.obj is Component c) { if (c.awoken) Send(c, "OnDestroy"); c.destroyed = true; c.go.comps.Remove(c); }
                }
            // A scene queued with SceneManager.LoadScene replaces the current one at the end of
            // this same Step. In Unity the load completes during the next frame.
            if (pendingScene is int s) LoadScene(s);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++) Step();
        }

        /// <summary>日志中上次读取之后新增的行</summary>
        public static List<string> NewLog()
        {
            var r = Log.Skip(logRead).ToList();
            logRead = Log.Count;
            return r;
        }

        /// <summary>按层级顺序列出所有激活的场景物体</summary>
        public static List<GameObject> AllSceneObjects() =>
            objs.Where(g => g.transform.parent == null && g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<Transform>().Select(t => t.gameObject)).ToList();

        /// <summary>"Canvas/KBObject/C" 形式的路径</summary>
        public static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        /// <summary>销毁一切并清空场景、预制体、时间和日志，供测试从干净状态开始</summary>
        public static void Reset()
        {
            foreach (var g in objs.Where(g => g.transform.parent == null).ToList()) Kill(g);
            objs.Clear();
            foreach (var l in new IList[] { destroys, routines, invokes, Log }) l.Clear();
            prefabs.Clear(); assets.Clear(); placeholders.Clear(); scenes.Clear();
            Physics2D.touching.Clear();
            Frame = logRead = 0;
            pendingScene = null;
            active = -1;
            ResetPeriphery();
        }
        static partial void ResetPeriphery();

        static IEnumerable<Component> Live() => objs.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).ToList();
        static bool Runs(Component c) => c && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void Broadcast(string msg)
        {
            foreach (var c in Live())
                if (c.started && c is MonoBehaviour && Runs(c)) Send(c, msg);
        }

        // 物体及其子物体变为激活时，对尚未唤醒的组件调用 Awake
        internal static void Activate(GameObject g)
        {
            if (building || !g.activeInHierarchy) return;
            foreach (var c in g.comps.ToList())
                if (!c.awoken && c) { c.awoken = true; Send(c, "Awake"); }
            foreach (var t in g.transform.children.ToList()) Activate(t.gameObject);
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var t in g.transform.children.ToList()) Kill(t.gameObject);
            foreach (var c in g.comps.ToList())
                if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
            g.destroyed = true;
            g.transform.Link(null);
            objs.Remove(g);
            foreach (var c in routines.Where(c => c.owner.go == g)) c.done = true;
            routines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.mb.go == g);
        }

        internal static MethodInfo Method(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name, args), out var m)) return m;
            for (var b = t; m == null && b != null; b = b.BaseType)
                m = b.GetMethods(Flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(t, name, args)] = m;
        }

        /// <summary>按名字发送消息（公有或私有，可继承）；方法返回 IEnumerator 时作为协程运行</summary>
        internal static void Send(Component c, string msg, params object[] args)
        {
            var m = Method(c.GetType(), msg, args.Length);
            if (m != null && Call(c, m, args) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
        }

        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            try { return m?.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        // 像 Unity 一样记录异常并继续运行
        internal static void LogException(Exception e) =>
            Log.Add(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
    }
}
