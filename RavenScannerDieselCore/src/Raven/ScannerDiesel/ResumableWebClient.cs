/*
 * Downloads a URL into a stream through chained asynchronous callbacks and reports progress and
 * completion through events. When it is given a stream that already holds bytes, it appends to
 * that stream and sends an HTTP Range request from the stream's length. DownloadDataAsync starts
 * the request, GetResponseCallback checks the status and starts reading, and ReadCallback writes
 * each chunk and issues the next read until the response ends. Any error along this path is sent
 * to the completion event instead of being thrown. The Task methods attach a temporary completion
 * handler that completes a TaskCompletionSource, and the running flag limits each instance to one
 * download at a time.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Raven.ScannerDiesel
{
    public class ResumableWebClient
    {
        /// <summary>
        /// DownloadDataAsync sets this flag and only RaiseDownloadDataCompleted clears it, so a
        /// second download is rejected until the first reports completion.
        /// </summary>
        private bool running;
        private HttpWebRequest request;
        private HttpWebResponse response;
        private Stream data;

        /// <summary>
        /// The total comes from ContentLength, which is -1 when the server sends no length. For a
        /// ranged reply it covers only the remaining bytes. bytesReceived also counts only this
        /// request, so resuming a 5000-byte file from 1000 bytes reports progress out of 4000.
        /// </summary>
        private long totalBytesToReceive;
        private long bytesReceived;

        private object userToken;

        private const int BufferSize = 2048;
        private Encoding encoding = Encoding.Default;

        /// <summary>
        /// One buffer serves every read, because the next BeginRead is issued only after EndRead
        /// has returned and the chunk has been written.
        /// </summary>
        private byte[] buffer = new byte[BufferSize];
        private Stream responseStream;

        public event EventHandler<ResumableDownloadProgressChangedEventArgs> DownloadProgressChanged;
        public event EventHandler<ResumableDownloadDataCompletedEventArgs> DownloadDataCompleted;

        public void DownloadDataAsync(Uri address, object userToken)
        {
            this.DownloadDataAsync(address, null, userToken);
        }

        /// <summary>
        /// A null stream gets a fresh MemoryStream. A caller's stream is written in place and is
        /// never closed here.
        /// </summary>
        public void DownloadDataAsync(Uri address, Stream data, object userToken)
        {
            //if already running
            if (this.running)
                throw new InvalidOperationException("Já existe um download em andamento");

            //clear private fields
            this.ClearState();

            this.running = true;
            this.request = (HttpWebRequest)WebRequest.Create(address);
            this.userToken = userToken;

            if (data == null)
                this.data = new MemoryStream();
            else
                this.data = data;

            // A stream passed in is also the target stream, so it is positioned at its end and the
            // new bytes are appended after the part already downloaded.
            if (data != null && data.Length > 0)
            {
                // The Range request then starts at the current length. A 1000-byte stream asks for
                // bytes from offset 1000 to the end.
                data.Seek(data.Length, SeekOrigin.Begin);

                //ranged requests
                this.request.AddRange(this.data.Length);
            }

            //get response
            this.request.BeginGetResponse(this.GetResponseCallback, null);
        }

        /// <summary>
        /// Wraps the event-based download in a Task. A failed download faults the task with its
        /// error.
        /// </summary>
        public async Task DownloadDataTaskAsync(Uri address, Stream data)
        {
            // The bytes go into the caller's stream, so this task carries no result value. The
            // handler is attached before the download starts so that completion cannot be missed,
            // and the finally block removes it even when DownloadDataAsync throws because a
            // download is already running.
            var tcs = new TaskCompletionSource<bool>();

            EventHandler<ResumableDownloadDataCompletedEventArgs> handler = (s, e) =>
            {
                if (e.Error != null)
                    tcs.SetException(e.Error);
                else
                    tcs.SetResult(true);
            };
            this.DownloadDataCompleted += handler;

            try
            {
                this.DownloadDataAsync(address, data, null);
                await tcs.Task;
            }

            finally
            {
                this.DownloadDataCompleted -= handler;
            }
        }

        public async Task<Stream> DownloadDataTaskAsync(Uri address)
        {
            var tcs = new TaskCompletionSource<Stream>();

            EventHandler<ResumableDownloadDataCompletedEventArgs> handler = (s, e) =>
            {
                if (e.Error != null)
                    tcs.SetException(e.Error);
                else
                    tcs.SetResult(e.Result);
            };
            this.DownloadDataCompleted += handler;

            try
            {
                this.DownloadDataAsync(address, null, null);
                await tcs.Task;

                // The task has already completed at this point, so reading Result does not block.
                // For this overload it is the MemoryStream copy made by the event args, positioned
                // at 0.
                return tcs.Task.Result;
            }

            finally
            {
                this.DownloadDataCompleted -= handler;
            }
        }

        /// <summary>
        /// The body is decoded with the charset and BOM detection in GetStringUsingEncoding. If
        /// decoding fails, the task ends with a null string instead of faulting, unless the
        /// download itself reported an error.
        /// </summary>
        public async Task<string> DownloadStringTaskAsync(string address)
        {
            var tcs = new TaskCompletionSource<string>();

            EventHandler<ResumableDownloadDataCompletedEventArgs> handler = (s, e) =>
             {
                 string x;

                 try
                 {
                     // The cast holds because this method passes no target stream, so the download
                     // goes into a MemoryStream and the event args copy it into another
                     // MemoryStream.
                     x = this.GetStringUsingEncoding(this.request, ((MemoryStream)e.Result).ToArray());
                 }
                 catch
                 {
                     x = null;
                 }

                 // A download error wins over any decoded text, so a failed request faults the
                 // task even if some bytes arrived.
                 if (e.Error != null)
                     tcs.SetException(e.Error);
                 else
                     tcs.SetResult(x);
             };

            this.DownloadDataCompleted += handler;

            try
            {
                this.DownloadDataAsync(new Uri(address), null);
                await tcs.Task;

                return tcs.Task.Result;
            }

            finally
            {
                this.DownloadDataCompleted -= handler;
            }
        }

        public bool IsBusy
        {
            get { return this.running; }
        }

        /// <summary>
        /// Resets per-download state only. The running flag, the buffer and Encoding are left as
        /// they are.
        /// </summary>
        private void ClearState()
        {
            this.request = null;
            this.response = null;
            this.data = null;

            this.totalBytesToReceive = 0;
            this.bytesReceived = 0;

            this.userToken = null;
            this.responseStream = null;
        }

        private void GetResponseCallback(IAsyncResult ar)
        {
            try
            {
                //get response
                this.response = (HttpWebResponse)this.request.EndGetResponse(ar);
                // If the stream already had bytes but the server did not answer 206 Partial
                // Content, the body is the whole resource. The stream is therefore truncated so
                // the body is not appended after the old part.
                if (this.data.Length > 0 && this.response.StatusCode != HttpStatusCode.PartialContent)
                    this.data.SetLength(0);
                this.totalBytesToReceive = this.response.ContentLength;

                this.responseStream = response.GetResponseStream();
                this.responseStream.BeginRead(this.buffer, 0, BufferSize, this.ReadCallback, null);
            }
            catch (Exception ex)
            {
                // Failures here, including HTTP error statuses thrown from EndGetResponse, reach
                // the caller through the completion event with whatever the stream holds.
                this.RaiseDownloadDataCompleted(this.data, ex, false, this.userToken);
            }
        }

        private void ReadCallback(System.IAsyncResult ar)
        {
            try
            {
                //get responseStream
                var bytes = this.responseStream.EndRead(ar);
                // EndRead returning 0 marks the end of the response body, which is the only path
                // to a successful completion.
                if (bytes > 0)
                {
                    this.data.Write(this.buffer, 0, bytes);
                    this.bytesReceived += bytes;

                    //Raise             
                    this.RaiseDownloadProgressChanged(this.bytesReceived, this.totalBytesToReceive, this.userToken);

                    //read again
                    this.responseStream.BeginRead(this.buffer, 0, BufferSize, this.ReadCallback, null);
                }
                else
                {
                    // Only the response objects are closed here. The data stream stays open and
                    // belongs to the caller or to the completion event args.
                    this.responseStream.Close();
                    this.response.Close();

                    //Finished!
                    this.RaiseDownloadDataCompleted(this.data, null, false, this.userToken);
                }
            }
            catch (Exception wex)
            {
                //Raise Async Event 
                this.RaiseDownloadDataCompleted(this.data, wex, false, this.userToken);
            }
        }

        /// <summary>
        /// Running is reset before the handlers run, so a handler, or a task continuation that runs
        /// inline, can start the next download on this instance.
        /// </summary>
        private void RaiseDownloadDataCompleted(Stream data, Exception ex, bool cancelled, object userToken)
        {
            this.running = false;

            // The handlers run on the thread that finished the I/O callback, not on the thread
            // that started the download.
            if (this.DownloadDataCompleted != null)
                this.DownloadDataCompleted(this, new ResumableDownloadDataCompletedEventArgs(data, ex, cancelled, userToken));
        }

        private void RaiseDownloadProgressChanged(long bytesReceived, long totalBytesToReceive, object userToken)
        {
            // This is raised once per chunk, which is at most BufferSize (2048) bytes.
            if (this.DownloadProgressChanged != null)
                this.DownloadProgressChanged(this, new ResumableDownloadProgressChangedEventArgs(userToken, bytesReceived, totalBytesToReceive));
        }

        /// <summary>
        /// Abort makes the pending EndGetResponse or EndRead throw, so a cancelled download is
        /// reported as an error with cancelled set to false. Any exception from Abort is swallowed,
        /// including the one thrown when no request exists yet.
        /// </summary>
        public void CancelAsync()
        {
            try
            {
                this.request.Abort();
            }
            catch { }
        }

        /// <summary>
        /// The encoding is resolved in order: charset in the request's ContentType, then a byte
        /// order mark, then the Encoding property. The matching preamble bytes are skipped before
        /// decoding.
        /// </summary>
        private string GetStringUsingEncoding(WebRequest request, byte[] data)
        {
            Encoding enc = null;
            int preambleLength = -1;

            // Identify charset in overridden attributes
            string contentType;
            // Some WebRequest types throw from ContentType, and that case is treated as having no
            // content type.
            try
            {
                contentType = request.ContentType;
            }
            catch (NotImplementedException)
            {
                contentType = null;
            }
            catch (NotSupportedException)
            {
                contentType = null;
            }

            if (contentType != null)
            {
                // "text/html; charset=utf-8" splits into text/html, an empty token, charset and
                // utf-8. Every token after "charset" is tried, and the first unknown name stops
                // the loop, which keeps the last encoding that was recognized.
                var attrValues = contentType.ToLower(CultureInfo.InvariantCulture).Split(';', '=', ' ');
                var isNextCharset = false;

                foreach (var value in attrValues)
                {
                    if (value == "charset")
                        isNextCharset = true;
                    else if (isNextCharset)
                    {
                        try
                        {
                            enc = Encoding.GetEncoding(value);
                        }
                        catch (ArgumentException) { break; }
                    }
                }
            }

            // Look for encoding in the byte order mark (BOM)
            if (enc == null)
            {
                // UTF32 is checked before Unicode because the UTF-32 little-endian BOM begins with
                // the UTF-16 little-endian BOM, and the other order would misread UTF-32 data.
                foreach (var encoding in new[] { Encoding.UTF8, Encoding.UTF32, Encoding.Unicode, Encoding.BigEndianUnicode })
                {
                    var bom = encoding.GetPreamble();

                    if (ByteArrayHasPrefix(bom, data))
                    {
                        enc = encoding;
                        preambleLength = bom.Length;
                        break;
                    }
                }
            }

            // Use predefined encoding
            if (enc == null)
                enc = this.Encoding;

            // Adjust preamble length
            if (preambleLength == -1)
            {
                byte[] preamble = enc.GetPreamble();
                // The fallback encoding's preamble is stripped only when the data actually starts
                // with it. An empty preamble matches and gives a length of 0.
                preambleLength = ByteArrayHasPrefix(preamble, data) ? preamble.Length : 0;
            }

            // For a 10-byte UTF-8 body with its 3-byte BOM, this decodes 7 bytes starting at
            // offset 3.
            return enc.GetString(data, preambleLength, data.Length - preambleLength);
        }

        private bool ByteArrayHasPrefix(byte[] prefix, byte[] byteArray)
        {
            if (prefix == null || byteArray == null || prefix.Length > byteArray.Length)
                return false;

            // The method is true when every prefix byte equals the byte at the same index. An
            // empty prefix counts as a match.
            return !prefix.Where((t, index) => t != byteArray[index]).Any();
        }

        public Encoding Encoding
        {
            get
            {
                return encoding;
            }
            set
            {
                // Rejecting null keeps a fallback encoding available to GetStringUsingEncoding.
                if (value == null)
                    throw new ArgumentNullException("Encoding");

                encoding = value;
            }
        }
    }

    /// <summary>
    /// A MemoryStream result is copied into a new MemoryStream positioned at 0, so each event args
    /// object has its own copy. Any other stream is passed through at the position where writing
    /// ended.
    /// </summary>
    public class ResumableDownloadDataCompletedEventArgs : AsyncCompletedEventArgs
    {
        public Stream Result { get; private set; }

        public ResumableDownloadDataCompletedEventArgs(Stream result, Exception exception, bool cancelled, object userToken)
            : base(exception, cancelled, userToken)
        {
            if (result is MemoryStream)
            {
                this.Result = new MemoryStream((int)result.Length);

                // The source is rewound before copying, which moves the position of the client's
                // own stream to 0 as well.
                result.Seek(0, SeekOrigin.Begin);
                result.CopyTo(this.Result);

                this.Result.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                this.Result = result;
            }
        }
    }


    public class ResumableDownloadProgressChangedEventArgs : EventArgs
    {
        public long BytesReceived { get; private set; }
        public long TotalBytesToReceive { get; private set; }
        public object UserState { get; private set; }

        public ResumableDownloadProgressChangedEventArgs(object userToken, long bytesReceived, long totalBytesToReceive)
        {
            this.UserState = userToken;
            this.BytesReceived = bytesReceived;
            this.TotalBytesToReceive = totalBytesToReceive;
        }
    }
}
