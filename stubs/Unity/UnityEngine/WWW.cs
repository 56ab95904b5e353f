// Stand-in for UnityEngine's WWW: a real HTTP GET or form POST through HttpClient, which honours http_proxy (Unity cannot be had here).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private static readonly List<WWW> pending = new List<WWW>();

        private readonly Task<HttpResult> task;

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Send(url, form);
            pending.Add(this);
        }

        public string url { get; }

        // as in Unity, an answer is seen at a frame's end, never by the code that just made the request
        public bool isDone { get; private set; }

        public float progress
        {
            // Jumps from 0 to 1 at the frame the answer is seen, while Unity's progress rises
            // through fractions as the download goes on.
            get { return isDone ? 1f : 0f; }
        }

        public byte[] bytes
        {
            get { return isDone ? task.Result.body : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(0, 0);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public string error
        {
            get { return isDone ? task.Result.error : null; }
        }

        internal static void EndFrame()
        {
            foreach (WWW w in pending)
            {
                w.isDone = w.task.IsCompleted;
            }
        }

        internal static int inFlight
        {
            get
            {
                pending.RemoveAll(w => w.isDone);
                return pending.Count;
            }
        }

        private static async Task<HttpResult> Send(string url, WWWForm form)
        {
            HttpResult result = new HttpResult();
            try
            {
                using HttpResponseMessage response = form == null
                    ? await client.GetAsync(url).ConfigureAwait(false)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                result.body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                result.body = new byte[0];
                result.error = e.Message;
            }
            return result;
        }

        private sealed class HttpResult
        {
            public byte[] body;
            public string error;
        }
    }
}
