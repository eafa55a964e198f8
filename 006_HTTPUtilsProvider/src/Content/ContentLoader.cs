/*
 * Sends an HTTP request to one URL and reads the whole response body into a byte array, reporting
 * progress and outcome through events. Load stores the parameters and runs runLoading either on a
 * new background thread or on the caller's thread. When parameters are present, doRequest first
 * writes a POST body, either URL-encoded or multipart with file contents streamed from disk. The
 * response is then copied byte by byte into memory while startLoad, progressLoad and completeLoad
 * fire in that order; network and file errors end in the cancel event instead. Loading flags and
 * byte counters are shared fields that callers may poll from other threads.
 */
using System;
using System.Text;
using HTTPUtils.Exception;

namespace HTTPUtils.Provider.Content
{
    /// <summary>
    /// Chooses how doRequest encodes the parameters: a URL-encoded form body, or
    /// multipart/form-data with file uploads.
    /// </summary>
    public enum RequestType
    {
        Just_POST,
        MultiPart_POST,
    }

    /// <summary>
    /// One instance serves one URL; a new Load stops any running thread before starting again, and
    /// bytes keeps the last successful body.
    /// </summary>
    public class ContentLoader : IDisposable
    {
        /// <summary>
        /// In async mode these events are raised on the worker thread, except the cancel raised by
        /// CancelLoad, which runs on the caller's thread.
        /// </summary>
        public event HandleCompleteLoad completeLoad;
        public event HandleProgressLoad progressLoad;
        public event HandleStartLoad startLoad;
        public event HandleCancelLoad cancel;
        public event HandleProgressUpload progressUpload;

        protected string _urlContent;
        private System.Threading.Thread _loadThread;
        /// <summary>
        /// Set to Running when a thread is started and changed only by abortLoadThread, so it does
        /// not follow a thread that ended by itself.
        /// </summary>
        private ThreadState _threadState;
        /// <summary>
        /// Becomes true only after a complete successful read; Load resets it to false.
        /// </summary>
        private bool _isLoad = true;
        private bool _isRunAsync = true;
        private bool _isLoading;

        /// <summary>
        /// Volatile because the worker writes these counters while other threads read them through
        /// GetTotalBytes and GetLoadedBytes.
        /// </summary>
        private volatile int _loadedBytes;
        private volatile int _totalBytes;

        /// <summary>
        /// Rebuilt for each multipart request; _uploadedBytes counts across all files rather than
        /// per file.
        /// </summary>
        private long _uploadedBytes;
        private long _uploadTotalBytes;

        protected byte[] bytes;
        private Params _requestParams;

        private RequestType _requestType;

        /// <summary>
        /// Defaults to URL-encoded POST bodies and asynchronous loading.
        /// </summary>
        public ContentLoader(string urlContent)
        {
            this._urlContent = urlContent;
            this._requestType = RequestType.Just_POST;
            this._isRunAsync = true;
        }

        public ContentLoader(string urlContent,
                             RequestType requestType,
                             bool runAsync): 
                                this(urlContent)
        {
            this._requestType = requestType;
            this._isRunAsync = runAsync;
        }

        #region IDisposable Members

        /// <summary>
        /// Only a thread marked Running is aborted; no other resource is held here, since
        /// runLoading closes its own streams.
        /// </summary>
        public void Dispose()
        {
            // Stop load if it is
            if(this._loadThread != null
                && this._threadState == ThreadState.Running)
            {
                abortLoadThread();
            }
        }


        #endregion

        /// <summary>
        /// Without parameters no body is written, and the request keeps HttpWebRequest's default
        /// method, GET.
        /// </summary>
        public void Load()
        {
            this.Load(null);
        }

        /// <summary>
        /// The flags are set before any thread starts, so IsLoading reads true at once even in
        /// async mode; in sync mode the call blocks and every event fires on the caller's thread.
        /// </summary>
        public void Load(Params prms)
        {
            this._requestParams = prms;

            this._isLoad = false;
            this._isLoading = true;

            if (this._isRunAsync)
            {
                if (!isInitThreadLoading())
                {
                    initThreadLoading();
                }
                else
                {
                    // A previous load still running is stopped first, so only the new thread
                    // writes to the fields and raises events.
                    abortLoadThread();
                    this._loadThread = null;
                    initThreadLoading();
                }
            }
            else
            {
                this.runLoading();
            }
        }

        /// <summary>
        /// The cancel event fires first, with isCancel true. Aborting then raises a
        /// ThreadAbortException in runLoading that neither catch block handles, but its finally
        /// block still closes the streams.
        /// </summary>
        public void CancelLoad()
        {
            notifCancel(true);
            if (this._loadThread != null)
            {
                abortLoadThread();
            }
        }
        #region private

        /// <summary>
        /// Abort is called only while the flag reads Running, and the flag becomes Aborted
        /// afterwards, so a second call does nothing.
        /// </summary>
        private void abortLoadThread()
        {
            if (this._threadState == ThreadState.Running)
            {
                this._loadThread.Abort();
                this._threadState = ThreadState.Aborted;
            }
        }

        /// <summary>
        /// A background thread does not keep the process alive, so an unfinished load ends with the
        /// application.
        /// </summary>
        private void initThreadLoading()
        {
            this._loadThread = null;
            System.Threading.ThreadStart stThread =
                    new System.Threading.ThreadStart(this.runLoading);
            System.Threading.Thread nThread;
            nThread = new System.Threading.Thread(stThread);
            this._loadThread = nThread;

            this._loadThread.IsBackground = true;
            this._loadThread.Priority = System.Threading.ThreadPriority.Normal;
            this._threadState = ThreadState.Running;

            nThread.Start();
        }

        /// <summary>
        /// True once any thread has been created, even if that thread has already finished.
        /// </summary>
        private bool isInitThreadLoading()
        {
            return this._loadThread != null;
        }

        /// <summary>
        /// Runs the whole request. A WebException or an IOException (such as a missing upload file)
        /// becomes a cancel event with isError set; any other exception propagates out of this
        /// method.
        /// </summary>
        private void runLoading()
        {
            this._isLoading = true;
            System.Net.HttpWebRequest hwrq = null;
            System.Net.HttpWebResponse hwrp = null;
            System.IO.Stream stream = null;
            try
            {
                hwrq = (System.Net.HttpWebRequest)
                     System.Net.WebRequest.Create(this._urlContent);
                hwrq.KeepAlive = true;
                hwrq.AllowWriteStreamBuffering = true;
                hwrq.Credentials = System.Net.CredentialCache.DefaultCredentials;
                System.IO.Stream newStream = null;
                // A body is written only when Load received parameters; the request stream is
                // closed to complete the body before GetResponse is called.
                if (this._requestParams != null)
                {
                    newStream = doRequest(hwrq);
                    newStream.Close();
                }

                hwrp = (System.Net.HttpWebResponse)hwrq.GetResponse();
                stream = hwrp.GetResponseStream();

                System.IO.MemoryStream ms = new System.IO.MemoryStream();

                int chunkByte;
                int chunkBytes = 512;
                // ContentLength is -1 when the server sends none, which turns progress events off;
                // startLoad still fires, with -1.
                bool showProgress = hwrp.ContentLength > 0;
                long total = hwrp.ContentLength;
                this._totalBytes = (int)hwrp.ContentLength;
                this._loadedBytes = 0;

                this.notifStartLoad(total);

                while ((chunkByte = stream.ReadByte()) != -1)
                {
                    ms.WriteByte((byte)chunkByte);
                    // Progress fires on every 512th byte. A 1300-byte body reports 512 and 1024,
                    // and the last 276 bytes show only through completeLoad.
                    if (showProgress && ms.Length % chunkBytes == 0)
                    {
                        this._loadedBytes = (int)ms.Length;
                        this.notifProgress();
                    }
                }
                bytes = ms.ToArray();

                // The flags change before completeLoad, so handlers already see IsLoad true and
                // IsLoading false.
                this._isLoad = true;
                this._isLoading = false;
                this.notifCompleteLoad();

            }
            catch (System.Net.WebException exception)
            {
                // An error status carries a response that holds the connection until closed.
                if (exception.Response != null) exception.Response.Close();
                // Handlers receive the original WebException as the inner exception of
                // ConnectException.
                ConnectException ex = new ConnectException(exception);
                this.notifCancel(ex);
            }
            catch (System.IO.IOException exception)
            {
                // FileInfo.Length in ReCalcUploadMultiPartBytesCount and the FileStream in
                // doWriteFileReqDisposition both raise errors of this kind.
                this.notifCancel(exception);
            }
            finally
            {
                // Runs whether runLoading returns or throws, so IsLoading is false once it has
                // left.
                this._isLoading = false;

                if (stream != null) stream.Close();
                if (hwrp != null) hwrp.Close();
            }
        }

        /// <summary>
        /// Returns the request stream with the body already written; runLoading closes it.
        /// </summary>
        protected System.IO.Stream doRequest(System.Net.HttpWebRequest HttpWReq)
        {
            HttpWReq.Method = "POST";
            System.IO.Stream resultStream = null;

            if (this._requestType == RequestType.MultiPart_POST)
            {
                return this.doMultiPartRequset(HttpWReq);
            }

            else if (this._requestType == RequestType.Just_POST)
            {

                String Output = ConvertToRequestParams(this._requestParams);
                // ASCII encoding is enough here, because UrlEncode output contains only ASCII
                // characters.
                byte[] ByteArrayOutput = new System.Text.ASCIIEncoding().GetBytes(Output);

                HttpWReq.ContentType = "application/x-www-form-urlencoded";
                HttpWReq.ContentLength = ByteArrayOutput.Length;
                resultStream = HttpWReq.GetRequestStream();
                resultStream.Write(ByteArrayOutput, 0, ByteArrayOutput.Length);
                resultStream.Flush();

                return resultStream;
            }

            return resultStream;
        }

        private System.IO.Stream doMultiPartRequset(System.Net.HttpWebRequest HttpWReq)
        {

            // Each part opens with "--" plus this boundary, and the body ends with "--" boundary
            // "--"; under multipart rules the boundary text must not occur inside any part.
            String boundary = "053007192644156";
            string lineBreak = "\r\n";

            HttpWReq.ContentType = "multipart/form-data; boundary=" + boundary;
            System.IO.Stream newStream = HttpWReq.GetRequestStream();

            byte[] boundaryB = new System.Text.ASCIIEncoding().GetBytes("--" + boundary);
            byte[] boundaryEndB = new System.Text.ASCIIEncoding().GetBytes("--" + boundary + "--");
            byte[] lineBreakB = new System.Text.ASCIIEncoding().GetBytes(lineBreak);

            // Totals are computed before anything is written, so upload progress events carry the
            // full size of all files.
            ReCalcUploadMultiPartBytesCount();

            RequestParam param = null;
            for (int k = 0; k < this._requestParams.getCount(); k++)
            {
                param = this._requestParams[k];
                // add boundary string
                newStream.Write(boundaryB, 0, boundaryB.Length);
                newStream.Write(lineBreakB, 0, lineBreakB.Length);

                // Add content disposition
                if (param is FileParam)
                {
                    doWriteFileReqDisposition(newStream, param as FileParam);
                }
                else if (param is Param)
                {
                    doWriteReqDisposition(newStream, param);
                }
            }
            // add last boundary string
            newStream.Write(boundaryEndB, 0, boundaryEndB.Length);
            newStream.Write(lineBreakB, 0, lineBreakB.Length);
            // write all buffer in the stream
            newStream.Flush();

            return newStream;
        }

        /// <summary>
        /// Sums the on-disk sizes of the FileParam entries only, leaving plain fields out: files of
        /// 1000 and 200 bytes give a total of 1200.
        /// </summary>
        private void ReCalcUploadMultiPartBytesCount()
        {
            this._uploadedBytes = 0;
            this._uploadTotalBytes = 0;

            for (int k = 0; k < this._requestParams.getCount(); k++)
            {
                if (this._requestParams[k] is FileParam)
                {
                    FileParam fParam =
                        this._requestParams[k] as FileParam;
                    System.IO.FileInfo f = new System.IO.FileInfo(fParam.value);
                    this._uploadTotalBytes += f.Length;
                }
            }

        }

        /// <summary>
        /// Writes one text part as header, blank line, value and line break, encoded as UTF-8. A
        /// null name becomes an empty name through UrlEncode.
        /// </summary>
        private void doWriteReqDisposition(
            System.IO.Stream newStream,
            RequestParam param
            )
        {
            string lineBreak = "\r\n";
            System.IO.StringWriter stWr = new System.IO.StringWriter();

            stWr.Write("Content-Disposition: form-data; name=\"" +
                                UrlEncode(param.name) + "\";");
            stWr.Write(lineBreak);
            stWr.Write(lineBreak);
            // The value is not escaped; it is sent as UTF-8.
            stWr.Write(param.value);
            stWr.Write(lineBreak);

            byte[] ByteArrayData = Encoding.UTF8.GetBytes(stWr.ToString());
            newStream.Write(ByteArrayData, 0, ByteArrayData.Length);
        }

        /// <summary>
        /// The header carries only the file's name, not its directory; the file is then copied byte
        /// by byte and the part ends with a line break.
        /// </summary>
        private void doWriteFileReqDisposition(
            System.IO.Stream newStream,
            FileParam param
            )
        {
            string lineBreak = "\r\n";
            System.IO.StringWriter stWr = new System.IO.StringWriter();

            stWr.Write("Content-Disposition: form-data; name=\"" +
                                    UrlEncode(param.name) +
                                    "\"; filename=\"" +
                                UrlEncode(System.IO.Path.GetFileName(param.value)) +
                                "\"");
            stWr.Write(lineBreak);
            stWr.Write(lineBreak);

            // The header is ASCII-safe because both the name and the file name went through
            // UrlEncode.
            byte[] ByteArrayData = new System.Text.ASCIIEncoding().GetBytes(stWr.ToString());
            newStream.Write(ByteArrayData, 0, ByteArrayData.Length);


            // Open as file
            System.IO.FileStream fstream =
                new System.IO.FileStream(
                param.value,
                System.IO.FileMode.Open,
                System.IO.FileAccess.Read);

            int chunkByte = -1;
            int chunkBytes = 512;
            try
            {
                while ((chunkByte = fstream.ReadByte()) != -1)
                {
                    newStream.WriteByte((byte)chunkByte);
                    this._uploadedBytes++;
                    // The test uses the running total, so with files of 1000 and 200 bytes
                    // progress fires at 512 and then at 1024, the second during the second file.
                    if (this._uploadedBytes % chunkBytes == 0)
                    {
                        this.NotifProgressUpload();
                    }
                }
            }
            finally
            {
                fstream.Close();
            }

            byte[] lineBreakB = new System.Text.ASCIIEncoding().GetBytes(lineBreak);
            newStream.Write(lineBreakB, 0, lineBreakB.Length);
        }

        private void NotifProgressUpload()
        {
            if (this.progressUpload != null)
            {
                this.progressUpload(this._uploadedBytes, this._uploadTotalBytes);
            }
        }

        /// <summary>
        /// Escapes with Uri.EscapeDataString, so "a b&amp;c" becomes "a%20b%26c"; null or empty
        /// input gives an empty string. On failure it reports a cancel carrying the error before
        /// rethrowing.
        /// </summary>
        protected string UrlEncode(string str)
        {
            try
            {
                string result = string.Empty;

                if (!string.IsNullOrEmpty(str))
                {
                    result = System.Uri.EscapeDataString(str);
                }
                return result;
            }
            catch (System.Exception ex)
            {
                this.notifCancel(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Raises cancel with isCancel true and no exception.
        /// </summary>
        protected void notifCancel(bool isCancel)
        {
            notifCancel(true, false, null);
        }

        protected void notifCancel(System.Exception e)
        {
            notifCancel(false, true, e);
        }

        /// <summary>
        /// isError in the event follows from whether e is non-null.
        /// </summary>
        protected void notifCancel(bool isCancel, bool isError, System.Exception e)
        {
            CancelLoadArgs args = new CancelLoadArgs();
            args.isCancel = isCancel;
            args.isError = e != null;
            args.exeption = e;
            if (this.cancel != null)
            {
                this.cancel(this, args);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can act on bytes before raising completeLoad, or in its place.
        /// </summary>
        protected virtual void notifCompleteLoad()
        {
            if (this.completeLoad != null)
            {
                this.completeLoad(this.bytes, this);
            }

        }

        /// <summary>
        /// The counters are ints, widened to long for the handler.
        /// </summary>
        protected void notifProgress()
        {
            if (this.progressLoad != null)
            {
                this.progressLoad(this.GetLoadedBytes(),
                                  this.GetTotalBytes());
            }
        }

        protected void notifStartLoad(long totalBytes)
        {
            if (this.startLoad != null)
            {
                this.startLoad(totalBytes);
            }
        }

        /// <summary>
        /// Joins escaped name=value pairs with "&amp;": (a, "1") and (b, "x y") give
        /// "a=1&amp;b=x%20y". An empty list gives "" and a zero-length body.
        /// </summary>
        private string ConvertToRequestParams(Params parms)
        {
            String Output = "";

            if (parms.getCount() > 0)
            {
                Output = UrlEncode(parms[0].name) +
                         "=" +
                         UrlEncode(parms[0].value);
            }

            for (int ind = 1; ind < parms.getCount(); ind++)
            {
                Output = Output + "&" +
                        UrlEncode(parms[ind].name) +
                         "=" +
                        UrlEncode(parms[ind].value);
            }

            return Output;
        }

        #endregion

        /// <summary>
        /// Returns -1 when the response had no Content-Length, and 0 before any response has
        /// arrived.
        /// </summary>
        public int GetTotalBytes()
        {
            return this._totalBytes;
        }

        /// <summary>
        /// Set only at each 512-byte step, so after a 1300-byte load it reads 1024.
        /// </summary>
        public int GetLoadedBytes()
        {
            return this._loadedBytes;
        }

        public bool IsLoading()
        {
            return this._isLoading;
        }

        /// <summary>
        /// Stays false after a cancel or error until a later load succeeds.
        /// </summary>
        public bool IsLoad()
        {
            return this._isLoad;
        }


    }
}
