/*
 * Runs HTTP requests as coroutines on one MonoBehaviour that it creates on first use. Each public
 * method only starts a coroutine. The coroutine prefixes the path with serverBaseUrl, sends the
 * request, waits for it, and then calls the callback once. The callback's first argument is true
 * on a network or HTTP error, and the rest carries either the payload or the error text. Post also
 * attaches the stored access token and folds the server's message into the failure string, which
 * WvHttp then interprets. Each UnityWebRequest is disposed by its using block after the callback
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriTro.CacheData;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

namespace MelriTro.Http
{
    /// <summary>
    /// 网络请求管理
    /// </summary>
    public class UnityNetworkManager : MonoBehaviour
    {
        // 设置 MELRITRO_SERVER_URL 时连这台机器上的服务器
        static string serverBaseUrl = Environment.GetEnvironmentVariable("MELRITRO_SERVER_URL") ?? "http://203.0.113.10:8181/melritroapi/";

        private static UnityNetworkManager instance;

        /// <summary>
        /// The first access builds a GameObject and adds this component so coroutines have a host.
        /// If that object is destroyed, Unity's overloaded null check makes the next access create
        /// a new one.
        /// </summary>
        public static UnityNetworkManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("UnityNetworkManager");
                    instance = go.AddComponent<UnityNetworkManager>();
                }
                return instance;
            }
        }


        /// <summary>
        /// 请求网页数据。不管404还是502都赢返回actionResult;
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        /// <returns></returns>
        public void Get(string url, Action<bool, string> actionResult)
        {
            // Returns at once. actionResult runs later on the main thread, when the coroutine
            // finishes.
            StartCoroutine(_Get(url, actionResult));
        }

        /// <summary>
        /// 请求数据
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        /// <returns></returns>
        public void GetBytes(string url, Action<bool, string, byte[]> actionResult)
        {
            StartCoroutine(_GetBytes(url, actionResult));
        }


        /// <summary>
        /// 请求贴图数据
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        public void GetTexture(string url, Action<bool, string, Texture2D> actionResult)
        {
            StartCoroutine(_GetTexture(url, actionResult));
        }

        /// <summary>
        /// 请求Asset数据
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        /// <returns></returns>
        public void GetAssetBundle(string url, Action<bool, string, AssetBundle> actionResult)
        {
            StartCoroutine(_GetAssetBundle(url, actionResult));
        }


        /// <summary>
        /// 请求音频数据
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        /// <returns></returns>
        public void GetAudioClip(string url, Action<bool, string, AudioClip> actionResult, AudioType audioType = AudioType.WAV)
        {
            StartCoroutine(_GetAudioClip(url, actionResult, audioType));
        }


        public void Post(string serverURL, List<IMultipartFormSection> lstformData, Action<bool, string> actionResult)
        {
            StartCoroutine(_Post(serverURL, lstformData, actionResult));
        }


        public void UploadByPut(string url, byte[] contentBytes, Action<bool> actionResult)
        {
            // Passes an empty content type, so the octet-stream default of _UploadByPut does not
            // apply to this call.
            StartCoroutine(_UploadByPut(url, contentBytes, actionResult, ""));
        }

        /// <summary>
        /// 请求网页数据。不管404还是502都赢返回actionResult;
        /// actionResult 成功时，返回结果 字符串，出错为 错误信息
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        /// <returns></returns>
        IEnumerator _Get(string url, Action<bool, string> actionResult)
        {
            // The path is joined to serverBaseUrl as plain text with no separator handling, so url
            // must be relative to that base.
            url = serverBaseUrl + url;
            using (UnityWebRequest uwr = UnityWebRequest.Get(url))
            {
                // Yielding the send operation suspends the coroutine across frames until the
                // request completes.
                yield return uwr.SendWebRequest();
                string resultStr = "";
                if (!uwr.isNetworkError && !uwr.isHttpError)
                {
                    resultStr = uwr.downloadHandler.text;
                }
                else
                {
                    resultStr = uwr.error;
                }

                if (actionResult != null)
                {
                    // The first argument is true on failure, the reverse of a success flag. On
                    // failure resultStr holds uwr.error instead of the body.
                    actionResult(uwr.isNetworkError || uwr.isHttpError, resultStr);
                }
            }
        }

        /// <summary>
        /// 请求数据接口
        /// actionResult 成功时，返回结果 字节数组，出错为 错误信息
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        /// <returns></returns>
        IEnumerator _GetBytes(string url, Action<bool, string, byte[]> actionResult)
        {
            url = serverBaseUrl + url;
            using (UnityWebRequest uwr = new UnityWebRequest(url))
            {
                // A buffer handler keeps the raw bytes. On success the string argument stays null,
                // and on failure the byte array stays null.
                DownloadHandlerBuffer downloadFile = new DownloadHandlerBuffer();
                uwr.downloadHandler = downloadFile;
                yield return uwr.SendWebRequest();
                byte[] result = null;
                string strResult = null;
                if (!uwr.isNetworkError && !uwr.isHttpError)
                {
                    // The bytes are read here, before the using block disposes the request.
                    result = downloadFile.data;
                }
                else
                {
                    strResult = uwr.error;
                }

                if (actionResult != null)
                {
                    actionResult(uwr.isNetworkError || uwr.isHttpError, strResult, result);
                }
            }
        }


        /// <summary>
        /// 请求贴图数据
        /// actionResult 成功时，返回结果 贴图，出错为 错误信息
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        IEnumerator _GetTexture(string url, Action<bool, string, Texture2D> actionResult)
        {
            url = serverBaseUrl + url;
            using (UnityWebRequest uwr = new UnityWebRequest(url))
            {
                // The true argument makes the texture readable from script, which keeps a CPU copy
                // of its pixels.
                DownloadHandlerTexture downloadTexture = new DownloadHandlerTexture(true);
                uwr.downloadHandler = downloadTexture;
                yield return uwr.SendWebRequest();
                Texture2D result = null;
                string strResult = null;
                if (!uwr.isNetworkError && !uwr.isHttpError)
                {
                    result = downloadTexture.texture;
                }
                else
                {
                    strResult = uwr.error;
                }

                if (actionResult != null)
                {
                    actionResult(uwr.isNetworkError || uwr.isHttpError, strResult, result);
                }
            }
        }

        /// <summary>
        /// 请求Asset数据
        /// actionResult 成功时，返回结果 AssetBundle，出错为 错误信息
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        /// <returns></returns>
        IEnumerator _GetAssetBundle(string url, Action<bool, string, AssetBundle> actionResult)
        {
            url = serverBaseUrl + url;
            using (UnityWebRequest uwr = new UnityWebRequest(url))
            {
                // Passing 0 as the CRC makes Unity skip the bundle's CRC check. uwr.url already
                // includes the base URL.
                DownloadHandlerAssetBundle downloadAssetBundle = new DownloadHandlerAssetBundle(uwr.url, 0);
                uwr.downloadHandler = downloadAssetBundle;
                yield return uwr.SendWebRequest();
                AssetBundle result = null;
                string strResult = null;
                if (!uwr.isNetworkError && !uwr.isHttpError)
                {
                    // The bundle stays loaded after the request is disposed, so the receiver has
                    // to unload it.
                    result = downloadAssetBundle.assetBundle;
                }
                else
                {
                    strResult = uwr.error;
                }

                if (actionResult != null)
                {
                    actionResult(uwr.isNetworkError || uwr.isHttpError, strResult, result);
                }
            }
        }

        /// <summary>
        /// 请求音频数据
        /// actionResult 成功时，返回结果 AudioClip，出错为 错误信息
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="actionResult">请求数据回调</param>
        /// <returns></returns>
        IEnumerator _GetAudioClip(string url, Action<bool, string, AudioClip> actionResult, AudioType audioType = AudioType.WAV)
        {
            url = serverBaseUrl + url;
            using (UnityWebRequest uwr = new UnityWebRequest(url))
            {
                // audioType tells the handler how to decode the body. It defaults to WAV, so any
                // other format must be passed explicitly.
                DownloadHandlerAudioClip downloadAudioClip = new DownloadHandlerAudioClip(url, audioType);
                uwr.downloadHandler = downloadAudioClip;
                yield return uwr.SendWebRequest();
                AudioClip result = null;
                string strResult = null;
                if (!uwr.isNetworkError && !uwr.isHttpError)
                {
                    result = downloadAudioClip.audioClip;
                }
                else
                {
                    strResult = uwr.error;
                }

                if (actionResult != null)
                {
                    actionResult(uwr.isNetworkError || uwr.isHttpError, strResult, result);
                }
            }
        }

        IEnumerator _Post(string url, List<IMultipartFormSection> lstformData, Action<bool, string> actionResult)
        {
            url = serverBaseUrl + url;
            using (UnityWebRequest uwr = UnityWebRequest.Post(url, lstformData))
            {
                // The token is read when each request is built, so a token that WvHttp cleared is
                // no longer sent. The header is skipped only when the stored token is exactly
                // empty.
                if (!CacheDataUser.Instance.getXAccessToken().Equals("")) {
                    uwr.SetRequestHeader("X-Access-Token", CacheDataUser.Instance.getXAccessToken());
                }
                yield return uwr.SendWebRequest();
                string resultStr = "";
                if (!uwr.isNetworkError && !uwr.isHttpError) {
                    resultStr = uwr.downloadHandler.text;
                }
                else {
					// Builds a string such as {error:HTTP/1.1 401 Unauthorized,message:x} from
					// that error and a body {"message":"x"}. WvHttp only searches this string with
					// IndexOf and never parses it.
					resultStr = "{error:"+uwr.error;
					if(uwr.downloadHandler.text != null){//后台返回有错误信息
						try{
							// A body that is not JSON, or not an object, or that has no message
							// key makes LitJson throw; the exception is swallowed and only the
							// error part is kept. A JSON null message becomes empty.
							JsonData data = JsonMapper.ToObject(uwr.downloadHandler.text);
							string message = data["message"]==null?"":data["message"]+"";
							resultStr = resultStr+",message:"+message;
						}catch(Exception){
							//返回内容不是有效的错误信息时忽略
						}
					}
					resultStr = resultStr+"}";
                }

                if (actionResult != null) {
                    // The string passed on is either the raw response body or the built error
                    // string.
                    actionResult(uwr.isNetworkError || uwr.isHttpError, resultStr);
                }
            }
        }

        IEnumerator _UploadByPut(string url, byte[] contentBytes, Action<bool> actionResult, string contentType = "application/octet-stream")
        {
            url = serverBaseUrl + url;
            using (UnityWebRequest uwr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPUT))
            {
                UploadHandler uploadHandler = new UploadHandlerRaw(contentBytes);
                uploadHandler.contentType = contentType;
                uwr.uploadHandler = uploadHandler;
                yield return uwr.SendWebRequest();

                // result means failure here. It starts true and turns false only on success, which
                // matches the error-first flag of the other callbacks.
                bool result = true;
                if (!uwr.isNetworkError && !uwr.isHttpError)
                {
                    result = false;
                }

                if (actionResult != null)
                {
                    actionResult(result);
                }
            }
        }
    }
}
