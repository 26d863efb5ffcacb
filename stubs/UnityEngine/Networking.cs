// Stand-in for the engine's web requests (UnityEngine.Networking): real HTTP through HttpClient
// and file:// reads, done synchronously inside SendWebRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection { string sectionName { get; } byte[] sectionData { get; } }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public MultipartFormDataSection(string name, string data) { sectionName = name; sectionData = Encoding.UTF8.GetBytes(data); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request fails as a network error after ten seconds, whereas Unity's
        /// UnityWebRequest has no time limit unless timeout is set.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        List<IMultipartFormSection> form;
        public string url, method = "GET", error;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public long responseCode;
        public bool isDone, isHttpError, isNetworkError;
        public float downloadProgress => isDone ? 1 : 0;

        public const string kHttpVerbPUT = "PUT";
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Get(Uri uri) => Get(uri.AbsoluteUri);
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections) =>
            new UnityWebRequest(uri) { method = "POST", form = multipartFormSections, downloadHandler = new DownloadHandlerBuffer() };
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>请求在这里同步完成；HTTP 状态 >= 400 为 isHttpError，没有应答为 isNetworkError</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            byte[] data = new byte[0];
            try
            {
                if (url.StartsWith("file:")) data = File.ReadAllBytes(new Uri(url).LocalPath);
                else
                {
                    var rq = new HttpRequestMessage(new HttpMethod(method), url);
                    if (form != null)
                    {
                        var mp = new MultipartFormDataContent();
                        foreach (var s in form) mp.Add(new ByteArrayContent(s.sectionData), s.sectionName);
                        rq.Content = mp;
                    }
                    else if (uploadHandler != null)
                    {
                        rq.Content = new ByteArrayContent(uploadHandler.data);
                        if (!string.IsNullOrEmpty(uploadHandler.contentType)) rq.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
                    }
                    // HttpClient does not accept content headers such as Content-Type among
                    // request headers, so they are dropped without notice and only
                    // uploadHandler.contentType sets the body type; Unity's SetRequestHeader would
                    // send them.
                    foreach (var h in headers) rq.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using var rs = http.Send(rq);
                    responseCode = (long)rs.StatusCode;
                    data = rs.Content.ReadAsByteArrayAsync().Result;
                    if (isHttpError = responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + rs.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = (e.InnerException ?? e).Message;
            }
            downloadHandler?.Receive(data);
            isDone = true;
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public void Dispose() { }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        internal virtual void Receive(byte[] bytes) => data = bytes;
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture;
        public DownloadHandlerTexture(bool readable) { }
        internal override void Receive(byte[] bytes) { base.Receive(bytes); texture = Texture2D.FromBytes(bytes); }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        public AudioClip audioClip;
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
        internal override void Receive(byte[] bytes) { base.Receive(bytes); audioClip = new AudioClip(); }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle;
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        internal override void Receive(byte[] bytes) { base.Receive(bytes); assetBundle = new AssetBundle(); }
    }

    public class UploadHandler
    {
        public byte[] data;
        public string contentType;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
