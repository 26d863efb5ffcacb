// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners and
// persistent (inspector-style) listeners that Instantiate remaps to the copied objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

        /// <summary>像在检视面板中绑定一样：调用 target 上名为 methodName 的方法（公有或私有），
        /// 方法有一个参数时传入 arg，未给 arg 时传入事件参数</summary>
        public void AddPersistentListener(Object target, string methodName, object arg = null) => persistent.Add((target, methodName, arg));

        protected void InvokePersistent(object eventArg, bool hasArg)
        {
            foreach (var (t, n, a) in persistent.ToList())
            {
                if (!t) continue;
                // Methods are looked up by name and parameter count, private ones included, and
                // the overload is picked at call time. Unity instead binds each persistent call to
                // a method and argument mode chosen in the Inspector.
                var one = EngineHost.Method(t.GetType(), n, 1);
                if (one != null && (a != null || hasArg || EngineHost.Method(t.GetType(), n, 0) == null)) EngineHost.Call(t, one, a ?? eventArg);
                else EngineHost.Call(t, EngineHost.Method(t.GetType(), n, 0));
            }
        }

        // Instantiate 用：复制持久监听并映射目标，丢弃运行时监听
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase)System.Activator.CreateInstance(GetType(), true);
            e.persistent = persistent.Select(p => (map.TryGetValue(p.target, out var r) ? r : p.target, p.method, p.arg)).ToList();
            return e;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (var c in calls.ToList()) c();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (var c in calls.ToList()) c(arg0);
        }
    }
}
