using MelriTro.Bean;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MelriTro.Http{
    public class HomeHttp : WvHttp{
        public void checkVersion(string version, Action<bool, string> actionResult){
            string url = "/dpapi/apkupdate/version";
            List<IMultipartFormSection> formData = new List<IMultipartFormSection>();//参数
            formData.Add(new MultipartFormDataSection("version", version));
            string androidOrIos = "android";
#if UNITY_EDITOR || UNITY_ANDROID
            androidOrIos = "android";
#elif UNITY_IOS
			androidOrIos = "ios";
#endif
            formData.Add(new MultipartFormDataSection("androidOrIos", androidOrIos));
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
        }
    }
}
