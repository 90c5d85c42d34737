// Stand-in for Unity's WWW (UnityEngine): fetches a URL for real, http(s) with HttpClient and file:// from disk.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The fetch starts in the constructor on a background task; isDone turns true when it ends.
    /// A coroutine that yields a WWW resumes once it is done. error is null on success, and a
    /// message when the fetch failed or the server answered with a status of 400 or more.
    /// </summary>
    public sealed partial class WWW : IYieldWait, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private byte[] data = new byte[0];
        private string errorMessage;
        private long contentLength = -1;
        private int downloaded;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Fetch(url));
        }

        public string url { get; private set; }

        public bool isDone { get { return done; } }

        /// <summary>0 to 1: the share of the body received, when the server tells its length; 1 once done.</summary>
        public float progress
        {
            get
            {
                if (done) return 1f;
                long total = Interlocked.Read(ref contentLength);
                return total > 0 ? (float)Volatile.Read(ref downloaded) / total : 0f;
            }
        }

        public int bytesDownloaded { get { return Volatile.Read(ref downloaded); } }

        public string error { get { return done ? errorMessage : null; } }

        /// <summary>The body; empty until done.</summary>
        public byte[] bytes { get { return done ? data : new byte[0]; } }

        /// <summary>The body read as UTF-8; empty until done.</summary>
        public string text { get { return done ? Encoding.UTF8.GetString(data) : string.Empty; } }

        bool IYieldWait.KeepWaiting { get { return !done; } }

        private async Task Fetch(string address)
        {
            try
            {
                Uri uri = new Uri(address);
                if (uri.IsFile)
                {
                    data = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
                    Interlocked.Exchange(ref contentLength, data.Length);
                    Volatile.Write(ref downloaded, data.Length);
                    return;
                }
                using (HttpResponseMessage response = await client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    if ((int)response.StatusCode >= 400) errorMessage = (int)response.StatusCode + " " + response.ReasonPhrase;
                    Interlocked.Exchange(ref contentLength, response.Content.Headers.ContentLength ?? -1);
                    using (Stream body = await response.Content.ReadAsStreamAsync(cancel.Token))
                    using (MemoryStream received = new MemoryStream())
                    {
                        byte[] chunk = new byte[81920];
                        int read;
                        while ((read = await body.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
                        {
                            received.Write(chunk, 0, read);
                            Volatile.Write(ref downloaded, (int)received.Length);
                        }
                        data = received.ToArray();
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                data = new byte[0];
            }
            finally
            {
                done = true;
            }
        }

        /// <summary>Stops a fetch still running and lets go of the body.</summary>
        public void Dispose()
        {
            cancel.Cancel();
            data = new byte[0];
        }

        /// <summary>Decodes %XX escapes (as UTF-8) and '+' as a space.</summary>
        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }
    }
}
