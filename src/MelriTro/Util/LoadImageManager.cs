using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace MelriTro.Util
{
    /// <summary>
    /// 加载网络图片
    /// </summary>
    public class LoadImageManager
    {
        public static readonly LoadImageManager instance = new LoadImageManager();

        /// <summary>
        /// callback gets the texture on success; an empty url or a failed request calls nothing.
        /// </summary>
        public IEnumerator LoadImage(string url, Action<Texture2D> callback)
        {
            if (string.IsNullOrEmpty(url))
            {
                yield break;
            }
            using (UnityWebRequest uwr = new UnityWebRequest(url))
            {
                DownloadHandlerTexture downloadTexture = new DownloadHandlerTexture(true);
                uwr.downloadHandler = downloadTexture;
                yield return uwr.SendWebRequest();
                if (!uwr.isNetworkError && !uwr.isHttpError)
                {
                    callback(downloadTexture.texture);
                }
            }
        }
    }
}
