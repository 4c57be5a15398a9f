/*
 * Uploads a local file to an HTTP endpoint in chunks and can resume a transfer that stopped part
 * way. Before each chunk, a HEAD request built by CreateRequest asks the server how much it
 * already holds, and ResponseParameterEntry parses the reply. The next POST then starts at the
 * server's position. Upload sends one POST per buffer until the server's position reaches its
 * reported size or Cancel sets the shared flag. After each chunk it raises OnUploading with one
 * UploadEventArgs instance that it reuses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Net.Configuration;
using System.Net.Mime;
using BreakpointTransmission.Client.Configuration;
using System.Web.Configuration;

namespace BreakpointTransmission.Client
{
    public class BreakpointUploader
    {
        /// <summary>
        /// Bytes read and sent per POST; the constructor keeps this at 1024 or more.
        /// </summary>
        private int m_BufferSize;

        private UploadType m_UploadType;

        private UploadEventArgs m_UploadEventArgs;

        /// <summary>
        /// Cancel sets this and each Upload call resets it. It is read only between chunks, so a
        /// chunk that is already being written still finishes.
        /// </summary>
        private bool isCancel = false;

        public BreakpointUploader(int bufferSize, UploadType uploadType)
        {
            // Sizes below 1024 are raised to 1024; for example, 100 becomes 1024.
            if (bufferSize < 1024)
            {
                m_BufferSize = 1024;
            }
            else
            {
                m_BufferSize = bufferSize;
            }
            m_UploadType = uploadType;

            // A no-op handler lets OnUploading be raised without a null check when no one has
            // subscribed.
            this.OnUploading = (sender, e) => { };
        }

        public BreakpointUploader(int bufferSize)
            : this(bufferSize, UploadType.Add) { }

        /// <summary>
        /// Defaults to 1 MiB chunks and UploadType.Add.
        /// </summary>
        public BreakpointUploader()
            : this(1024 * 1024) { }

        #region Public Method

        public UploadStatus Upload(string fileType, string filePath, string uploadUrl)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException("file not found.", filePath);
            }
           

            isCancel = false;
            bool isCompleted = false;
            m_UploadEventArgs = new UploadEventArgs { FileName = Path.GetFileName(filePath), FilePath = filePath, UploadUrl = uploadUrl };
            // This first HEAD decides whether anything is left to send. Exists values 0 and 2,
            // with the position equal to the size, count as finished; one progress event is then
            // raised and no POST is made.
            var r = this.PreUpload(fileType, filePath, uploadUrl);
            if ((r.Exists == 0 || r.Exists == 2) && r.CurrentPosition == r.FileSize)
            {
                isCompleted = true;
                m_UploadEventArgs.Position = r.CurrentPosition;
                m_UploadEventArgs.Length = r.FileSize;
                OnUploading(this, m_UploadEventArgs);
            }
            else
            {
                // Each pass builds a new request because an HttpWebRequest can be sent only once.
                // For example, a 2.5 MiB file with 1 MiB buffers, starting from position 0, takes
                // three passes, and each pass is a HEAD plus a POST.
                while (!isCancel)
                {
                    HttpWebRequest request = CreateRequest(fileType, filePath, uploadUrl);
                    isCompleted = Upload(fileType, filePath, request);
                    if (isCompleted)
                    {
                        break;
                    }
                }
            }

            // Cancellation is checked first, so a Cancel that arrives after the last chunk still
            // returns Canceld.
            if (isCancel)
            {
                return UploadStatus.Canceld;
            }

            if (isCompleted)
            {
                return UploadStatus.Completed;
            }
            return UploadStatus.Uploading;
        }

        /// <summary>
        /// Cancel one uploading file.
        /// </summary>
        public void Cancel()
        {
            isCancel = true;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Sends a single chunk. It reads the server's position again with its own HEAD instead of
        /// relying on the previous chunk's count, so the offset matches what the server reports.
        /// </summary>
        private bool Upload(string fileType, string filePath, HttpWebRequest request)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException("filePath");
            }
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
         
            bool isCompleted = false;
            var r = this.PreUpload(fileType, filePath, request.RequestUri.AbsoluteUri);
               
            request.Method = "POST";
            request.ContentType = "multipart/form-data";
            // When the server already holds the whole file, nothing is written and this request is
            // never sent.
            if ((r.Exists == 0 || r.Exists == 2) && r.CurrentPosition == r.FileSize)
            {

                isCompleted = true;
            }
            else
            {
                using (Stream s = request.GetRequestStream())
                {
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        // Seeking to the server's position is what lets a transfer resume. Only
                        // one buffer is read, and a shorter read at the end of the file is written
                        // as it is.
                        fileStream.Position = r.CurrentPosition;
                        byte[] bytes = new byte[m_BufferSize];
                        int readBytes = fileStream.Read(bytes, 0, bytes.Length);
                        s.Write(bytes, 0, readBytes);
                        // Completion is measured against the size the server reported, not the
                        // local file length.
                        if (fileStream.Position == r.FileSize)
                        {
                            isCompleted = true;
                        }
                        m_UploadEventArgs.Length = r.FileSize;
                        m_UploadEventArgs.Position = fileStream.Position;
                        OnUploading(this, m_UploadEventArgs);
                    }
                  
                }
                // Getting and disposing the response completes the POST and releases its
                // connection; an error status comes back as a WebException.
                using (request.GetResponse()) { }
                  
            }
            return isCompleted;
        }

        /// <summary>
        /// Fetches the server's state with a HEAD that carries the same headers a POST would.
        /// </summary>
        private ResponseParameterEntry PreUpload(string fileType, string filePath, string uploadUrl)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("file not found.", filePath);
            }
            HttpWebRequest request = CreateRequest(fileType, filePath, uploadUrl);
            request.Method = WebRequestMethods.Http.Head;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                return new ResponseParameterEntry(response);
            }
        }

        private HttpWebRequest CreateRequest(string fileType, string filePath, string uploadUrl)
        {
            if (string.IsNullOrWhiteSpace(uploadUrl))
            {
                throw new ArgumentNullException("uploadUrl");
            }

            HttpWebRequest request = WebRequest.Create(uploadUrl) as HttpWebRequest;
            string name = Path.GetFileName(filePath);
            FileInfo fileInfo = new FileInfo(filePath);
            // Values are URL-encoded so that names outside ASCII fit in a header. The size header
            // is the local file length, read again for every request.
            request.Headers[Const.Request_Parameter_FileType] = HttpUtility.UrlEncode(fileType);
            request.Headers[Const.Request_Parameter_FileName] = HttpUtility.UrlEncode(name);
            request.Headers[Const.Request_Parameter_Identity] = HttpUtility.UrlEncode(Dns.GetHostName());
            request.Headers[Const.Request_Parameter_FileSize] = fileInfo.Length.ToString();
            request.Headers[Const.Request_Parameter_UploadType] = ((int)m_UploadType).ToString();
            // Configured headers are applied after these, so one with the same key replaces the
            // built-in value.
            this.LoadRequestHeaders(filePath, uploadUrl, request);
            return request;
        }

        /// <summary>
        /// Load request headers.
        /// </summary>
        private void LoadRequestHeaders(string filePath, string uploadUrl, HttpWebRequest request)
        {
            // Static headers from configuration are applied first and handler headers after them,
            // so a handler wins on a shared key. UploadFactory creates the handlers again for
            // every request.
            List<KeyValuePair<string, string>> requestHeaders = UploadFactory.LoadReqeustHeaders();
            if (requestHeaders != null)
            {
                foreach (var kvp in requestHeaders)
                {
                    request.Headers[kvp.Key] = HttpUtility.UrlEncode(kvp.Value);
                }
            }
            List<ICreateRequestHeaders> handlers = UploadFactory.LoadRequestHeadersHandlers();
            if (handlers != null)
            {
                foreach (var handler in handlers)
                {
                    requestHeaders = handler.CreateRequestHeaders(filePath, uploadUrl);
                    if (requestHeaders != null)
                    {
                        foreach (var kvp in requestHeaders)
                        {
                            request.Headers[kvp.Key] = HttpUtility.UrlEncode(kvp.Value);
                        }
                    }
                }
            }
        }

        #endregion

        public event Uploading OnUploading;
    }

    /// <summary>
    /// Holds the server state parsed from a HEAD reply. A missing or unparseable position or size
    /// stays 0, and Exists becomes -1, which Upload never treats as finished.
    /// </summary>
    class ResponseParameterEntry
    {
        internal ResponseParameterEntry(HttpWebResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");

            }
            long currentPosition = 0;
            long fileSize = 0;
            int exists = 0;
            if (long.TryParse(response.Headers[Const.Response_Parameter_CurrentPosition], out currentPosition))
            {
                this.CurrentPosition = currentPosition;
            }
            if (long.TryParse(response.Headers[Const.Response_Parameter_FileSize], out fileSize))
            {
                this.FileSize = fileSize;
            }
            if (int.TryParse(response.Headers[Const.Response_Parameter_FileExsits], out exists))
            {
                this.Exists = exists;
            }
            else
            {
                this.Exists = -1;
            }
        }

        public long CurrentPosition { get; private set; }

        public long FileSize { get; private set; }

        public int Exists { get; private set; }
    }
}
