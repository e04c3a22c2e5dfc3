using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace AllalorTools.Net
{
    /// <summary>
    /// Downloads one URL in the background, to memory or to a file. file:// URLs are read from disk;
    /// http(s) URLs are fetched for hosts on this machine only (the server is set in the bundle
    /// settings). The completion events are raised on the download's thread; a handler added after
    /// the download ended is called at once, so no completion is missed.
    /// </summary>
    public class DownloadClient : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();
        private const int BUFFER_SIZE = 81920;

        private readonly object m_Lock = new object();
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private Action<byte[], Exception, bool> m_DataCompleted;
        private Action<Exception, bool> m_FileCompleted;
        private bool m_Done;
        private bool m_IsFile;
        private byte[] m_Data;
        private Exception m_Error;
        private bool m_Cancelled;
        private long? m_Length;

        /// <summary>Bytes received so far and total bytes (-1 when the server does not tell).</summary>
        public event Action<long, long> DownloadProgressChanged;

        /// <summary>The data (null on failure), the error (null on success), and whether it was cancelled.</summary>
        public event Action<byte[], Exception, bool> DownloadDataCompleted
        {
            add { if (AddHandler(() => m_DataCompleted += value) && !m_IsFile) value(m_Data, m_Error, m_Cancelled); }
            remove { lock (m_Lock) m_DataCompleted -= value; }
        }

        /// <summary>The error (null on success) and whether it was cancelled.</summary>
        public event Action<Exception, bool> DownloadFileCompleted
        {
            add { if (AddHandler(() => m_FileCompleted += value) && m_IsFile) value(m_Error, m_Cancelled); }
            remove { lock (m_Lock) m_FileCompleted -= value; }
        }

        public void DownloadDataAsync(Uri aAddress)
        {
            Task.Run(() => Run(aAddress, null));
        }

        public void DownloadFileAsync(Uri aAddress, string aFileName)
        {
            m_IsFile = true;
            Task.Run(() => Run(aAddress, aFileName));
        }

        /// <summary>Cancels a download still running.</summary>
        public void Dispose()
        {
            m_Cancel.Cancel();
        }

        /// <summary>Adds the handler while running; returns true when the download has ended and the caller must call it.</summary>
        private bool AddHandler(Action aAdd)
        {
            lock (m_Lock)
            {
                if (!m_Done)
                {
                    aAdd();
                }
                return m_Done;
            }
        }

        private async Task Run(Uri aAddress, string aFileName)
        {
            byte[] lData = null;
            Exception lError = null;
            bool lCancelled = false;
            try
            {
                using (Stream lSource = await Open(aAddress).ConfigureAwait(false))
                using (Stream lTarget = aFileName != null ? File.Create(aFileName) : new MemoryStream())
                {
                    long lTotal = lSource.CanSeek ? lSource.Length : (m_Length ?? -1);
                    byte[] lBuffer = new byte[BUFFER_SIZE];
                    long lReceived = 0;
                    int lCount;
                    while ((lCount = await lSource.ReadAsync(lBuffer, 0, lBuffer.Length, m_Cancel.Token).ConfigureAwait(false)) > 0)
                    {
                        await lTarget.WriteAsync(lBuffer, 0, lCount, m_Cancel.Token).ConfigureAwait(false);
                        lReceived += lCount;
                        DownloadProgressChanged?.Invoke(lReceived, lTotal);
                    }
                    if (aFileName == null)
                    {
                        lData = ((MemoryStream)lTarget).ToArray();
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                lError = e;
                lCancelled = true;
            }
            catch (Exception e)
            {
                lError = e;
            }
            Finish(lData, lError, lCancelled);
        }

        private async Task<Stream> Open(Uri aAddress)
        {
            if (aAddress.IsFile)
            {
                return File.OpenRead(aAddress.LocalPath);
            }
            if (aAddress.Scheme != Uri.UriSchemeHttp && aAddress.Scheme != Uri.UriSchemeHttps)
            {
                throw new NotSupportedException("Unsupported URL: " + aAddress);
            }
            IPAddress lIp;
            if (!aAddress.IsLoopback && !(IPAddress.TryParse(aAddress.Host, out lIp) && IPAddress.IsLoopback(lIp)))
            {
                throw new WebException("Cannot resolve destination host " + aAddress.Host);
            }
            HttpResponseMessage lResponse = await s_Client.GetAsync(aAddress, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token).ConfigureAwait(false);
            if (!lResponse.IsSuccessStatusCode)
            {
                lResponse.Dispose();
                throw new WebException((int)lResponse.StatusCode + " " + lResponse.ReasonPhrase);
            }
            m_Length = lResponse.Content.Headers.ContentLength;
            return await lResponse.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        private void Finish(byte[] aData, Exception aError, bool aCancelled)
        {
            Action<byte[], Exception, bool> lDataCompleted;
            Action<Exception, bool> lFileCompleted;
            lock (m_Lock)
            {
                m_Data = aData;
                m_Error = aError;
                m_Cancelled = aCancelled;
                m_Done = true;
                lDataCompleted = m_DataCompleted;
                lFileCompleted = m_FileCompleted;
            }
            if (m_IsFile)
            {
                lFileCompleted?.Invoke(aError, aCancelled);
            }
            else
            {
                lDataCompleted?.Invoke(aData, aError, aCancelled);
            }
        }
    }
}
