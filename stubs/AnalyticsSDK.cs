// Stands in for the analytics SDK behind MelriTro.UmengManager: each event becomes a line in the host log.
namespace AnalyticsSDK
{
    public static class GA
    {
        public static void Event(string eventId, string label)
        {
            UnityEngine.EngineHost.Log.Add("analytics " + eventId + ": " + label);
        }
    }
}
