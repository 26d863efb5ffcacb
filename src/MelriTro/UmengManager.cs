/*
 * Passes an event id and label straight to AnalyticsSDK.GA.Event.
 */
namespace MelriTro
{
    /// <summary>
    /// 统计事件，交给统计SDK
    /// </summary>
    public class UmengManager
    {
        public static void Event(string eventId, string label)
        {
            AnalyticsSDK.GA.Event(eventId, label);
        }
    }
}
