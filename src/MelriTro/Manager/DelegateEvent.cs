using UnityEngine;

namespace MelriTro.Manager
{
    /// <summary>
    /// Wraps one multicast event for a single event type. EventManager drops the wrapper once
    /// HasListener is false.
    /// </summary>
    public class DelegateEvent
    {
        /// <summary>
        /// 控制绑定函数的委托
        /// </summary>
        /// <param name="data"></param>
        public delegate void EventHandler(EventData data);
        //事件处理
        public event EventHandler eventHandle;

        /// <summary>
        /// 触发绑定函数
        /// </summary>
        /// <param name="data"></param>
        public void Handle(EventData data)
        {
            if (eventHandle != null)
            {
                eventHandle(data);
            }
        }

        /// <summary>
        /// 移除绑定函数
        /// </summary>
        /// <param name="removeHandle"></param>
        public void RemoveListener(EventHandler removeHandle)
        {
            if (eventHandle != null)
            {
                // Removing a handler that was never added does nothing. If a handler was added
                // twice, one call removes one copy.
                eventHandle -= removeHandle;
            }
        }

        /// <summary>
        /// 是否还有绑定函数
        /// </summary>
        public bool HasListener()
        {
            return eventHandle != null;
        }

        /// <summary>
        /// 添加绑定函数
        /// </summary>
        /// <param name="addHandle"></param>
        public void AddListener(EventHandler addHandle)
        {
            // There is no duplicate check, so a handler added twice runs twice on each Handle.
            eventHandle += addHandle;
        }
    }
}
