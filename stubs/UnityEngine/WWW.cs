// Stands in for Unity 4's WWW: real HTTP (or file://) in the background, polled by coroutines through isDone.
// With GAME_SERVER set (an origin such as http://127.0.0.1:5180) every http(s) request keeps its path and query
// and goes to that origin.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient http = new HttpClient();
        static int pending;
        volatile bool done;
        byte[] data;
        string failure;

        public WWW(string url) : this(url, null) { }

        // With postData the request is a POST of those bytes, form-encoded as Unity labels it.
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Interlocked.Increment(ref pending);
            Task.Run(() => Fetch(postData));
        }

        // No cache here: every call downloads.
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public string url { get; }
        public bool isDone => done;
        public float progress => done ? 1f : 0f;
        public string error => done ? failure : null;
        public byte[] bytes => done ? data : new byte[0];
        public string text => done && data != null ? System.Text.Encoding.UTF8.GetString(data) : "";
        // No image is decoded here: a downloaded picture is blank art.
        public Texture2D texture => new Texture2D { name = url };
        public AssetBundle assetBundle => done && failure == null ? new AssetBundle { name = url } : null;

        // Lets the frame wait (at most maxSeconds of real time) while requests are in flight, so that
        // frame time does not run ahead of the network.
        internal static void WaitForPending(float maxSeconds)
        {
            var clock = Stopwatch.StartNew();
            while (Volatile.Read(ref pending) > 0 && clock.Elapsed.TotalSeconds < maxSeconds) Thread.Sleep(1);
        }

        async Task Fetch(byte[] postData)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) { data = await File.ReadAllBytesAsync(uri.LocalPath); return; }
                string server = Environment.GetEnvironmentVariable("GAME_SERVER");
                if (!string.IsNullOrEmpty(server)) uri = new Uri(new Uri(server), uri.PathAndQuery);
                using var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                using HttpResponseMessage response = await http.SendAsync(request);
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.Message;
                data = new byte[0];
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref pending);
            }
        }
    }
}
