// Stand-in for the login SDK (cn.sharesdk.unity3d). GetUserInfo answers at once through
// showUserHandler from the local account JSON file named by MELRITRO_ACCOUNT_FILE, one entry a
// platform:
//   {"wechat": {"unionid": "..", "province": "..", "city": "..", "openid": "..", "sex": "1",
//               "nickname": "..", "headimgurl": "http://127.0.0.1:8181/.../a.png"},
//    "apple":  {"user": "..", "token": "..", "authCode": "..",
//               "fullName": {"firstName": "..", "lastName": ".."}}}
// Objects become Hashtables, strings stay strings, other values their JSON text. No setting or no
// entry for the platform answers Cancel; an unreadable file answers Fail with "msg".
using System;
using System.Collections;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { WeChat, AppleAccount }
    public enum ResponseState { Begin, Success, Fail, Cancel }
    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareSDK : MonoBehaviour
    {
        public EventHandler showUserHandler;
        int reqID;

        public int GetUserInfo(PlatformType platform)
        {
            var state = ResponseState.Cancel;
            Hashtable data = null;
            var file = Environment.GetEnvironmentVariable("MELRITRO_ACCOUNT_FILE");
            try
            {
                if (!string.IsNullOrEmpty(file) && JsonDocument.Parse(File.ReadAllText(file)).RootElement
                    .TryGetProperty(platform == PlatformType.WeChat ? "wechat" : "apple", out var e))
                {
                    data = (Hashtable)Convert(e);
                    state = ResponseState.Success;
                }
            }
            catch (Exception ex)
            {
                state = ResponseState.Fail;
                data = new Hashtable { ["msg"] = ex.Message };
            }
            showUserHandler?.Invoke(++reqID, state, platform, data ?? new Hashtable());
            return reqID;
        }

        static object Convert(JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.String) return e.GetString();
            if (e.ValueKind != JsonValueKind.Object) return e.GetRawText();
            var h = new Hashtable();
            foreach (var p in e.EnumerateObject()) h[p.Name] = Convert(p.Value);
            return h;
        }
    }

    public class MobSDK : MonoBehaviour
    {
        public void submitPolicyGrantResult(bool granted) { }
    }
}
