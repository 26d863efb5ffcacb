/*
 * Carries an event's type and payload to the handlers that TriggerEvent calls.
 */
using UnityEngine;

namespace MelriTro.Manager
{
    public class EventData
    {
        //事件类型
        public EventType type;
        //传值的参数
        public object data;
    }
}
