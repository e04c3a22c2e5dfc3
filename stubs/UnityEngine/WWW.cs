// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// WWW: file:// URLs are read from disk at once; http(s) URLs are fetched with HttpClient, for hosts on this
// machine (loopback) only. It is a CustomYieldInstruction, so a coroutine that yields it waits until isDone.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();

        private volatile bool m_IsDone;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;

        public WWW(string url)
        {
            this.url = url;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                ReadFile(url);
            else
                Task.Run(() => Download(url));
        }

        public string url { get; private set; }
        public bool isDone { get { return m_IsDone; } }
        /// <summary>
        /// Progress only jumps from 0 to 1 in this stub, whereas Unity reports intermediate
        /// fractions while a download runs.
        /// </summary>
        public float progress { get { return m_IsDone ? 1f : 0f; } }
        public string error { get { return m_IsDone ? m_Error : null; } }
        public byte[] bytes { get { return m_IsDone ? m_Bytes : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }

        /// <summary>The body as UTF-8 text, without a leading byte order mark.</summary>
        public string text
        {
            get
            {
                byte[] data = bytes;
                int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, start, data.Length - start);
            }
        }

        public override bool keepWaiting { get { return !m_IsDone; } }

        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's Dispose releases the object and
        /// aborts a download that is still running.
        /// </summary>
        public void Dispose() { }

        private void ReadFile(string fileUrl)
        {
            string path = Uri.UnescapeDataString(fileUrl.Substring("file://".Length));
            if (path.Length >= 3 && path[0] == '/' && path[2] == ':')
                path = path.Substring(1); // file:///C:/x on Windows
            else if (path.StartsWith("//"))
                path = "/" + path.TrimStart('/');
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_Error = "Couldn't open file " + path + ": " + e.Message;
            }
            m_IsDone = true;
        }

        private async Task Download(string address)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(address, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                    m_Error = "Unsupported URL: " + address;
                else if (!IsLoopback(uri))
                    m_Error = "Cannot resolve destination host";
                else
                {
                    using (HttpResponseMessage response = await s_Client.GetAsync(uri).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (response.IsSuccessStatusCode)
                            m_Bytes = body;
                        else
                            m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            m_IsDone = true;
        }

        private static bool IsLoopback(Uri uri)
        {
            IPAddress address;
            if (uri.IsLoopback) return true;
            return IPAddress.TryParse(uri.Host, out address) && IPAddress.IsLoopback(address);
        }
    }
}
