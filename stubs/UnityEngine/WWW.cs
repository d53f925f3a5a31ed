// Stand-in for the Unity engine: WWW and WWWForm, doing real file:// reads and HTTP requests (System.Net.Http) in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task work;
        byte[] content = new byte[0];
        string failure;
        Dictionary<string, string> headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            work = Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> requestHeaders)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) { content = File.ReadAllBytes(uri.LocalPath); return; }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (requestHeaders != null)
                    foreach (var header in requestHeaders)
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                using (var response = await client.SendAsync(request))
                {
                    content = await response.Content.ReadAsByteArrayAsync();
                    var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var header in response.Headers) received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    foreach (var header in response.Content.Headers) received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    headers = received;
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception exception)
            {
                failure = exception.GetBaseException().Message;
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return work.IsCompleted; } }
        /// <summary>
        /// Progress jumps from 0 to 1 when the work ends, while Unity reports the fraction
        /// downloaded in between.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? content : new byte[0]; } }
        public string text { get { return isDone ? new UTF8Encoding(false).GetString(content).TrimStart('\uFEFF') : ""; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? headers : new Dictionary<string, string>(); } }

        public Texture2D texture
        {
            get
            {
                var image = new Texture2D(2, 2);
                image.LoadImage(bytes);
                return image;
            }
        }

        /// <summary>
        /// Gives an empty clip named after the URL without decoding the downloaded data, unlike
        /// Unity, which builds the clip from that data.
        /// </summary>
        public AudioClip audioClip { get { return new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; } }

        // A bundle file holds at most one asset of the bundle's name: a WAV (RIFF) file is a sound clip, another non-empty file an image.
        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || failure != null) return null;
                var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(url) };
                if (content.Length > 4 && Encoding.ASCII.GetString(content, 0, 4) == "RIFF") bundle.mainAsset = new AudioClip { name = bundle.name };
                else if (content.Length > 0) { var texture = Texture2D.FromFile(content); texture.name = bundle.name; bundle.mainAsset = texture; }
                return bundle;
            }
        }

        /// <summary>
        /// Does nothing here, while in Unity Dispose aborts a download that is still running and
        /// frees its data.
        /// </summary>
        public void Dispose() { }

        // Downloads as a plain WWW; once done, the url and version count as cached.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var download = new WWW(url);
            download.work.ContinueWith(task => { if (download.failure == null) Caching.Add(url, version); });
            return download;
        }

        /// <summary>
        /// Uri.EscapeDataString writes a space as %20, where Unity's EscapeURL writes a plus sign.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.ConvertAll(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value)))); }
        }
    }
}
