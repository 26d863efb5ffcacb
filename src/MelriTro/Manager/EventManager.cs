/*
 * Keeps a static map from event type to DelegateEvent, so listeners and triggers need no instance
 * of this component. An entry is created with its type's first listener and dropped when its last
 * listener is removed. Triggering a type that has no entry does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriTro.Manager
{
    public class EventManager : MonoBehaviour
    {
        private static Dictionary<EventType, DelegateEvent> eventTypeListeners = new Dictionary<EventType, DelegateEvent>();

        /// <summary>
        /// 添加监听
        /// </summary>
        /// <param name="type"></param>
        /// <param name="listenerFunc"></param>
        public static void AddEventListener(EventType type, DelegateEvent.EventHandler listenerFunc)
        {
            DelegateEvent delegateEvent;
            if (eventTypeListeners.ContainsKey(type))
            {
                delegateEvent = eventTypeListeners[type];
            }
            else {
                delegateEvent = new DelegateEvent();
                eventTypeListeners[type] = delegateEvent;
            }
            // Adding the same handler twice subscribes it twice, so it runs twice per trigger and
            // needs two removals.
            delegateEvent.AddListener(listenerFunc);
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="listenerFunc"></param>
        public static void RemoveEventListener(EventType type, DelegateEvent.EventHandler listenerFunc)
        {
            if (listenerFunc == null)
                return;
            if (!eventTypeListeners.ContainsKey(type))
            {
                return;
            }
            eventTypeListeners[type].RemoveListener(listenerFunc);
            // Dropping the empty entry keeps ContainsKey in TriggerEvent meaning that the type
            // still has a listener.
            if (!eventTypeListeners[type].HasListener())
                eventTypeListeners.Remove(type);
        }

        /// <summary>
        /// 移除全部事件
        /// </summary>
        public static void RemoveEventListener()
        {
            if (eventTypeListeners == null) return;
            // The keys are copied first because removing from a Dictionary while enumerating its
            // keys throws.
            foreach (EventType item in new List<EventType>(eventTypeListeners.Keys))
            {
                eventTypeListeners.Remove(item);
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        public static void TriggerEvent(EventType type, object data)
        {
            if (!eventTypeListeners.ContainsKey(type))
            {
                return;
            }
            // One EventData is built per trigger and shared by all handlers of that type, so a
            // change made by one handler is seen by the handlers after it.
            EventData eventData = new EventData();
            eventData.type = type;
            eventData.data = data;
            eventTypeListeners[type].Handle(eventData);
        }

        
    }
}
