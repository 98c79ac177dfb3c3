// Stand-in for the Unity engine (UnityEngine.dll): a download. file:// reads the file at once,
// http(s):// is fetched for real in the background; a coroutine that yields it resumes when it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string m_url;
        readonly Task<(byte[] bytes, string error)> m_task;
        byte[] m_bytes;
        string m_error;
        bool m_done;

        public WWW(string url)
        {
            url = Redirect(url);
            m_url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                Finish(ReadFile(url));
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                m_task = Fetch(url);
            else
                Finish((null, "unsupported URL"));
        }

        // Stand-in only: the environment variable UNITY_WWW_REDIRECT="from=to[;from=to...]" replaces the
        // start `from` of a URL with `to`, to point a fixed host of the game at a local server.
        static string Redirect(string url)
        {
            string setting = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
            if (string.IsNullOrEmpty(setting))
                return url;
            foreach (string rule in setting.Split(';'))
            {
                int eq = rule.IndexOf('=');
                if (eq > 0 && url.StartsWith(rule.Substring(0, eq), StringComparison.OrdinalIgnoreCase))
                    return rule.Substring(eq + 1) + url.Substring(eq);
            }
            return url;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url);
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        public bool isDone
        {
            get
            {
                if (!m_done && m_task != null && m_task.IsCompleted)
                    Finish(m_task.Result);
                return m_done;
            }
        }

        public float progress { get { return isDone ? 1f : 0f; } }

        public string error { get { return isDone ? m_error : null; } }

        public byte[] bytes { get { return isDone && m_bytes != null ? m_bytes : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, bom, b.Length - bom);
            }
        }

        // No image decoding: a blank texture stands for the downloaded picture.
        public Texture2D texture { get { return new Texture2D(2, 2); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || m_error != null)
                    return null;
                AssetBundle bundle = new AssetBundle();
                bundle.name = m_url;
                bundle.m_bytes = m_bytes;
                return bundle;
            }
        }

        // For a coroutine waiting on this: gives the request a moment of wall-clock time each frame,
        // so that a nearby server answers within the frame and runs stay repeatable.
        internal bool WaitDone()
        {
            if (!m_done && m_task != null)
                m_task.Wait(TimeSpan.FromMilliseconds(200));
            return isDone;
        }

        void Finish((byte[] bytes, string error) result)
        {
            m_bytes = result.bytes;
            m_error = result.error;
            m_done = true;
        }

        static (byte[], string) ReadFile(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            try
            {
                return (File.ReadAllBytes(path), null);
            }
            catch (Exception e)
            {
                return (null, e.Message);
            }
        }

        static async Task<(byte[], string)> Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await s_http.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        return (body, (int)response.StatusCode + " " + response.ReasonPhrase);
                    return (body, null);
                }
            }
            catch (Exception e)
            {
                return (null, e.GetBaseException().Message);
            }
        }
    }
}
