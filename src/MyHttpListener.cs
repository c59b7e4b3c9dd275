/*
 * Runs a small HTTP server that maps URL paths to display commands and answers each request with a
 * six-key JSON object. Start builds a wildcard prefix on GlobalStatic.port, starts the shared
 * static listener and calls ReadMsg. ReadMsg loops on a pool thread, taking each incoming context
 * and queuing a handler for it. Each handler takes GlobalStatic._lock, records the URL and applies
 * the request-count and block gates. It then picks a branch by the trimmed, lower-cased path, runs
 * DisplayQr.ExecuteCommand with query or multipart values and writes the reply. Stop stops and
 * closes the listener, which ends the accept loop.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Management;
using System.Threading;
using ZXing;
using System.Media;
using System.Collections.Generic;
using System.Speech.Synthesis;
using System.Linq;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Globalization;

namespace QrDisplayTray
{
    /// <summary>
    /// Has no instance fields: prefixes and _listener are static, so every instance's Start, Stop
    /// and ReadMsg work on one shared listener, and whichever Start ran last decides which listener
    /// that is.
    /// </summary>
    public class MyHttpListener
    {
        public static string[] prefixes = new string[1];
        /// <summary>
        /// Start replaces this with a new HttpListener each time, so Stop and the accept loop in
        /// ReadMsg only ever reach the instance the latest Start created. Until Start runs, Stop
        /// acts on this unstarted initial object.
        /// </summary>
        public static HttpListener _listener = new HttpListener();

        /// <summary>
        /// Returns the boundary parameter of a multipart Content-Type, or null when there is none.
        /// For multipart/form-data; boundary=----x7 the split gives two pieces, the second trims to
        /// boundary=----x7, and the result is ----x7. Callers treat null as no file and reply No
        /// file to process. The attribute keeps the JIT from inlining the method, so it keeps its
        /// own stack frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string GetBoundary(string contentType)
        {
            // Null, not an empty string, means not found; both upload branches test for null
            // before building a parser.
            string boundary = null;
            // A value without semicolons gives one piece, the whole header, which matches only if
            // the header itself begins with boundary=.
            var items = contentType.Split(';');
            foreach (var item in items)
            {
                // Trimming drops the space usually written after each semicolon; without it the
                // piece would begin with a space and fail the StartsWith test below.
                var fixedItem = item.Trim();
                // The test is case-sensitive, so a parameter spelled Boundary= is not recognised
                // and the method returns null.
                if (fixedItem.StartsWith("boundary="))
                {
                    // Keeps everything after the nine characters of boundary=, e.g. boundary=abc
                    // gives abc; parameters after it were already split off at their semicolon.
                    boundary = fixedItem.Substring("boundary=".Length);

                    boundary = boundary.Trim('"'); // some browser's, like chrome, would surround boundary value with quotes.
                    // The first boundary parameter wins; any later one is never looked at.
                    break;
                }
            }
            return boundary;
        }

        /// <summary>
        /// Builds a wildcard prefix on GlobalStatic.port, creates and starts a new listener, then
        /// hands off to ReadMsg. If Prefixes.Add or HttpListener.Start throws, for example because
        /// the port is taken or the process may not register the wildcard prefix, ReadMsg never
        /// runs. The only sign is then a message box, shown when showError is true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Start(Boolean showError)
        {
            try
            {
                // A fresh one-slot array each call, so calling Start again never stacks prefixes
                // from earlier calls.
                prefixes = new string[1];
                prefixes[0] = "http://*:" + GlobalStatic.port + "/";
                // A new object is needed because a closed HttpListener cannot be started again;
                // the previous instance is simply replaced in the static field.
                _listener = new HttpListener();

                // The array always holds one entry here, so the body runs once; it adds
                // prefixes[0] whatever i is.
                for (int i = 0; i < prefixes.Length; i++)
                {
                    // Trim removes surrounding white space before registration; a prefix
                    // HttpListener will not accept makes Add throw, which lands in the catch
                    // below.
                    _listener.Prefixes.Add(prefixes[0].ToString().Trim());              
                }

                // Must succeed before ReadMsg is called: the accept loop tests IsListening first
                // and would exit at once on a listener that is not started.
                _listener.Start();
                // ReadMsg only queues its loop and returns, so Start returns to its caller without
                // waiting for any request.
                ReadMsg();
            }
            catch (Exception ex)
            {
                // With showError false a failure is swallowed completely, leaving a listener
                // object that may exist but is not listening.
                if (showError)
                {
                    // MessageBox.Show blocks the calling thread until the user dismisses the
                    // dialog.
                    MessageBox.Show(ex.Message);
                }
            }
        }


        /// <summary>
        /// Stops and closes the listener currently held in the static field. Once it stops, the
        /// GetContext call blocking in ReadMsg's loop throws, and that loop's empty catch ends the
        /// accept thread silently. Calling Stop on an already closed listener throws, which is
        /// reported only when showError is true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Stop(Boolean showError)
        {
            try
            {
                // Stop ends listening so IsListening turns false; Close then disposes the object,
                // which is why Start must create a new listener to listen again.
                _listener.Stop();
                _listener.Close();
            }
            catch (Exception ex)
            {
                if (showError)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Starts the accept loop on a thread-pool thread and returns at once. In each pass the
        /// blocking _listener.GetContext() is evaluated as the state argument before
        /// QueueUserWorkItem runs. Accepting therefore stays on the loop thread, while each
        /// accepted context is handled by its own pool work item. The loop stops when IsListening
        /// is false or GetContext throws after Stop; either way nothing is reported.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReadMsg()
        {
            // This outer work item holds one pool thread for the listener's whole lifetime, mostly
            // blocked inside GetContext.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                // An exception escaping the loop, including the one GetContext throws after Stop,
                // is caught by the empty catch at the end and ends the work item without any
                // report.
                try
                {
                    // IsListening is checked once per accepted request; a GetContext already
                    // waiting when Stop runs throws instead of returning, and that exception is
                    // what actually ends the loop.
                    while (_listener.IsListening)
                    {
                        // Each handler receives its own context through the state parameter c, so
                        // handlers never share a request object.
                        ThreadPool.QueueUserWorkItem((c) =>
                        {
                            // The as cast yields null for any state that is not an
                            // HttpListenerContext; the null check below then ends the handler
                            // without a reply.
                            var ctx = c as HttpListenerContext;
                            // Paired with a catch that replies with the exception text and a
                            // finally that closes the output stream, so a throwing request still
                            // tries to end its response.
                            try
                            {
                                // Every handler takes GlobalStatic._lock, so requests are
                                // processed one at a time even though each runs on its own pool
                                // thread. In this handler the counters, currentAdMode and
                                // DisplayQr.ExecuteCommand are touched only while holding it.
                                // Because each reply also sleeps 100 ms before closing inside the
                                // lock, at most about ten requests finish per second.
                                lock (GlobalStatic._lock)
                                {
                                    // Returning here leaves the lock at once and skips all
                                    // recording and counting.
                                    if (ctx == null)
                                    {
                                        return;
                                    }
                                    if (ctx != null)
                                    {
                                        // The full URL, host, port and query included, is what
                                        // gets recorded below.
                                        string wildcardPath = ctx.Request.Url.ToString();
                                        wildcardPath = wildcardPath.Replace("http://+", "").Replace("http://*", "");
                                        string path = "";

                                        path = new Uri(wildcardPath).AbsolutePath.Trim('/');
                                        // A multipart upload to the Skip/Advance routes goes to their upload branch, past their plain branches.
                                        bool upload = ctx.Request.HttpMethod == "POST" && ctx.Request.ContentType != null && ctx.Request.ContentType.Contains("multipart/form-data");


                                        // Route names are lower-cased once; each comparison below
                                        // lower-cases and trims both sides, so matching ignores
                                        // case and /GETQRSTRINGJA reaches the same branch as
                                        // /GetQrStringJa.
                                        string getqrstring_en = "GetQrString".ToLower();
                                        string getqrstring_zh_hant = "GetQrString_zh_Hant".ToLower();
                                        // The two Chinese route names differ in shape,
                                        // GetQrString_zh_Hant with an underscore before zh and
                                        // GetQrStringZh_Hans without one, so clients must send
                                        // them exactly as written apart from case.
                                        string getqrstring_zh_hans = "GetQrStringZh_Hans".ToLower();
                                        string getqrstring_ja = "GetQrStringJa".ToLower();

                                        // Holds the serialized reply text; only the branch that
                                        // answers assigns it.
                                        string quote = "";

                                        // The reply object for every routing branch, always filled
                                        // with the same six string keys: value, unit, number,
                                        // last_update, next_event_time and error_log. Branches
                                        // differ only in the number string and in error_log, so
                                        // clients tell outcomes apart by number and read command
                                        // output or error text from error_log.
                                        Dictionary<string, string> dicresulte1 = new Dictionary<string, string>();
                                        // Uses the raw URL path rather than the trimmed one, so
                                        // any path ending in /favicon.ico, such as /a/favicon.ico,
                                        // gets this reply. Being first, it runs before recording,
                                        // the request counter and the gates, so browser icon
                                        // requests are never recorded, counted or blocked.
                                        if (ctx.Request.Url.AbsolutePath.EndsWith("/favicon.ico"))
                                        {
                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            // 11.9 is sent only for favicon requests.
                                            dicresulte1.Add("number", "11.9");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", "".ToString());

                                            // Indented formatting puts each of the six pairs on
                                            // its own line; serializing before measuring makes
                                            // ContentLength64 match the bytes actually written.
                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);

                                            // The length comes from UTF-8 bytes, not characters: a
                                            // character outside ASCII in error_log takes two to
                                            // four bytes, so the string length would undercount.
                                            byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                            // ContentLength64 must be set before the first write
                                            // because headers are sent with the first body bytes;
                                            // changing it afterwards throws.
                                            ctx.Response.ContentLength64 = replyBytes.Length;
                                            ctx.Response.ContentType = "application/json";
                                            // These CORS headers let a script on a page from any
                                            // origin call the routes and read the JSON; like the
                                            // length, they have to be set before the write below
                                            // sends the headers.
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            // One write sends the whole reply; with the length
                                            // known in advance, the response is not chunked.
                                            ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                            // This pause runs while the shared lock is held, so
                                            // every request waiting behind this one is delayed by
                                            // at least 100 ms.
                                            System.Threading.Thread.Sleep(100);
                                            // Closing the output stream completes the response;
                                            // the finally closes it a second time inside its own
                                            // try, where a failure is ignored.
                                            ctx.Response.OutputStream.Close();
                                            // Returning leaves the lock and runs the finally; no
                                            // later check sees this request.
                                            return;
                                        }

                                        //record


                                        try
                                        {
                                            // A failure while recording is swallowed so it cannot
                                            // block the reply; what is recorded is the URL string
                                            // after the wildcard text was removed, query included.
                                            GlobalStatic.AddRecord(wildcardPath);
                                        }
                                        catch
                                        { }

                                        // Counts every request past the favicon check, including
                                        // those the gates then reject. Nothing in this file lowers
                                        // it, so after the limit is reached further requests keep
                                        // adding to it.
                                        GlobalStatic.counter++;
                                        // When the counter is at least 20 and isReg is false,
                                        // every request from then on gets 5011.12 before any route
                                        // runs. If the counter starts at zero, the 20th counted
                                        // request is the first one stopped; with isReg true this
                                        // check never stops a request.
                                        if ((GlobalStatic.counter >= 20) && (!GlobalStatic.isReg))
                                        {
                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "5011.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", "".ToString());

                                            // Serialized the same way as every other reply, so the
                                            // client sees the same six keys with number 5011.12
                                            // and empty strings elsewhere.
                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(quote);





                                            ctx.Response.ContentLength64 = buffer.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(buffer, 0, buffer.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close();
                                            return;
                                        }


                                        // Checked after the counter, so a blocked request is still
                                        // recorded and counted. While blockSoftware is true, every
                                        // request past the favicon check gets 400.09 with an empty
                                        // error_log. That is the same reply an unknown path gets,
                                        // so a client cannot tell the two apart.
                                        if (GlobalStatic.blockSoftware)
                                        {
                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "400.09");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", "".ToString());

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close();
                                            return;
                                        }


                                        // GetQrString itself runs no command; it answers 500.12 at
                                        // once. The localized names below only share its prefix,
                                        // and matching is exact apart from case, so /GetQrStringJa
                                        // never lands here.
                                        if (path.ToLower().Trim() == getqrstring_en.ToLower().Trim())
                                        {
                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            // 500.12 is sent only by this route.
                                            dicresulte1.Add("number", "500.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", "".ToString());

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = buffer.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(buffer, 0, buffer.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close();
                                            return;
                                        }

                                        // ClearQr runs a command only for a POST with a non-blank
                                        // body, passing the body under the command name
                                        // GetQrImage; any other method gets 507.12 and nothing
                                        // runs.
                                        if (path.ToLower().Trim() == "ClearQr".ToLower().Trim())
                                        {
                                            HttpListenerRequest request = ctx.Request;
                                            if (request.HttpMethod == "POST")
                                            {
                                                string body = "";
                                                // The body is decoded with request.ContentEncoding,
                                                // which follows the charset in Content-Type when one
                                                // is given; disposing the reader also closes the
                                                // request's input stream, which is not read again.
                                                using (System.IO.StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
                                                {
                                                    // ReadToEnd loads the whole body into memory before
                                                    // the blank check below.
                                                    body = reader.ReadToEnd();
                                                }
                                                // A missing or whitespace-only body, e.g. a body of
                                                // two spaces, stops here with 501.02 before
                                                // ExecuteCommand is called.
                                                if (string.IsNullOrWhiteSpace(body))
                                                {
                                                    dicresulte1.Clear();
                                                    dicresulte1.Add("value", "");
                                                    dicresulte1.Add("unit", "gb");
                                                    dicresulte1.Add("number", "501.02");
                                                    dicresulte1.Add("last_update", "".ToString());
                                                    dicresulte1.Add("next_event_time", "".ToString());
                                                    dicresulte1.Add("error_log", "".ToString());

                                                    quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(quote);

                                                    ctx.Response.ContentLength64 = buffer.Length;
                                                    ctx.Response.ContentType = "application/json";
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                    ctx.Response.OutputStream.Write(buffer, 0, buffer.Length);
                                                    System.Threading.Thread.Sleep(100);
                                                    ctx.Response.OutputStream.Close();
                                                    return;
                                                }                                            
                                                // currentAdMode is set to empty before and after the
                                                // command, so the command runs with no mode and any
                                                // mode left by an earlier upload route is cleared.
                                                GlobalStatic.currentAdMode = "";
                                                // The body is passed as the 19th argument with
                                                // GetQrImage as both command names. The returned
                                                // text is not used, so this reply's error_log stays
                                                // empty, unlike the other command routes.
                                                string results = DisplayQr.ExecuteCommand(false, "GetQrImage", "GetQrImage", "", "", "", "", "", "", null, false, false, false, "", "", "", "", "", body);
                                                GlobalStatic.currentAdMode = "";


                                                dicresulte1.Clear();
                                                dicresulte1.Add("value", "");
                                                dicresulte1.Add("unit", "gb");
                                                // 11.12 appears only in replies built after
                                                // ExecuteCommand has returned, here and in every
                                                // other command route, so it tells the client the
                                                // command ran to completion without throwing.
                                                dicresulte1.Add("number", "11.12");
                                                dicresulte1.Add("last_update", "".ToString());
                                                dicresulte1.Add("next_event_time", "".ToString());
                                                dicresulte1.Add("error_log", "".ToString());

                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                                ctx.Response.ContentLength64 = b.Length;
                                                ctx.Response.ContentType = "application/json";
                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                ctx.Response.OutputStream.Write(b, 0, b.Length);
                                                System.Threading.Thread.Sleep(100);
                                                ctx.Response.OutputStream.Close();
                                                return;
                                            }

                                            // Reached by GET or any other method besides POST.
                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            // 507.12 is sent only here.
                                            dicresulte1.Add("number", "507.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", "".ToString());

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b1 = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b1.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b1, 0, b1.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close();
                                            return;
                                        }

                                        else if (path.ToLower().Trim() == "GetClearQrString".ToLower().Trim())
                                        {
                                            // GetClearQrString reads four optional query values.
                                            // An absent key makes QueryString return null, the
                                            // ToString call then throws, and the empty catch
                                            // leaves the value at its empty default. A request
                                            // with only keyword=a therefore passes a, and empty
                                            // strings for the rest.
                                            string top = "";
                                            string bottom = "";
                                            try
                                            {
                                                top = ctx.Request.QueryString["top"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                bottom = ctx.Request.QueryString["bottom"].ToString();
                                            }
                                            catch
                                            { }

                                            string tag = "";
                                            try
                                            {
                                                tag = ctx.Request.QueryString["tag"].ToString();
                                            }
                                            catch
                                            { }


                                            string keyword = "";
                                            try
                                            {
                                                keyword = ctx.Request.QueryString["keyword"].ToString();
                                            }
                                            catch
                                            { }
                                            GlobalStatic.currentAdMode = "";
                                            // Here keyword, top and bottom fill the 14th to 16th
                                            // arguments and tag the 21st. The language routes
                                            // below use different positions: top and bottom 6th
                                            // and 8th, tag 18th. The command's return text is sent
                                            // back in error_log.
                                            string results = DisplayQr.ExecuteCommand(false, "GetClearQrString", "GetClearQrString", "", "", "", "", "", "", null, false, false, false, keyword, top, bottom, "", "", "", "", tag, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                            GlobalStatic.currentAdMode = "";

                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close();
                                            return;
                                        }


                                        else if (path.ToLower().Trim() == "GetMultipleDisplay".ToLower().Trim())
                                        {
                                            // GetMultipleDisplay takes up to sixteen query values,
                                            // string0 to string15, plus tag; each one not sent
                                            // stays empty, so string0=a alone passes a followed by
                                            // fifteen empty strings.
                                            string string0 = "";
                                            string string1 = "";
                                            string string2 = "";
                                            string string3 = "";
                                            string string4 = "";
                                            string string5 = "";
                                            string string6 = "";
                                            string string7 = "";
                                            string string8 = "";

                                            string string9 = "";
                                            string string10 = "";
                                            string string11 = "";
                                            string string12 = "";
                                            string string13 = "";
                                            string string14 = "";
                                            string string15 = "";
                                            string tag = "";
                                            // Each query value gets its own try, so one absent key
                                            // does not stop the rest from being read; with string3
                                            // absent, string4 is still read.
                                            try
                                            {
                                                string0 = ctx.Request.QueryString["string0"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string1 = ctx.Request.QueryString["string1"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string2 = ctx.Request.QueryString["string2"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string3 = ctx.Request.QueryString["string3"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string4 = ctx.Request.QueryString["string4"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string5 = ctx.Request.QueryString["string5"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string6 = ctx.Request.QueryString["string6"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string7 = ctx.Request.QueryString["string7"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string8 = ctx.Request.QueryString["string8"].ToString();
                                            }
                                            catch
                                            { }

                                            try
                                            {
                                                string9 = ctx.Request.QueryString["string9"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string10 = ctx.Request.QueryString["string10"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string11 = ctx.Request.QueryString["string11"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string12 = ctx.Request.QueryString["string12"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string13 = ctx.Request.QueryString["string13"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string14 = ctx.Request.QueryString["string14"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                string15 = ctx.Request.QueryString["string15"].ToString();
                                            }
                                            catch
                                            { }
                                            try
                                            {
                                                tag = ctx.Request.QueryString["tag"].ToString();
                                            }
                                            catch
                                            { }

                                            GlobalStatic.currentAdMode = "";
                                            // string0 to string15 fill the 21st to 36th arguments
                                            // in order and tag the 18th; aMenu is fixed at false
                                            // because this route does not read it.
                                            string results = DisplayQr.ExecuteCommand(false, "GetMultipleDisplay", "GetMultipleDisplay", "", "", "", "", "", "", null, false, false, false, "", "", "", "", tag, "", "", string0, string1, string2, string3, string4, string5, string6, string7, string8, string9, string10, string11, string12, string13, string14, string15);
                                            GlobalStatic.currentAdMode = "";

                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            // The command's return text goes back to the client
                                            // unchanged in error_log; a null result would
                                            // serialize as JSON null.
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close();
                                            return;
                                        }



                                        else if (path.ToLower().Trim() == getqrstring_zh_hant.ToLower().Trim())
                                        {
                                            // aMenu becomes true only for text Convert.ToBoolean
                                            // accepts as true, such as true, True or TRUE with
                                            // optional surrounding spaces. A missing value, 1 or
                                            // yes throws and falls back to false.
                                            bool aMenu = false;
                                            try
                                            {
                                                aMenu = Convert.ToBoolean(ctx.Request.QueryString["aMenu"].ToString());
                                            }
                                            catch
                                            {
                                                aMenu = false;
                                            }

                                            // top and bottom, like tag and keyword, default to
                                            // empty when absent from the query.
                                            string top = "";
                                            try
                                            {
                                                top = ctx.Request.QueryString["top"].ToString();
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                HttpUtility.UrlDecode(ctx.Request.QueryString["format"].ToString());
                                            }
                                            catch
                                            { }


                                            string bottom = "";
                                            try
                                            {
                                                bottom = ctx.Request.QueryString["bottom"].ToString();
                                            }
                                            catch
                                            { }

                                            string tag = "";
                                            try
                                            {
                                                tag = ctx.Request.QueryString["tag"].ToString();
                                            }
                                            catch
                                            { }

                                            string keyword = "";
                                            try
                                            {
                                                keyword = ctx.Request.QueryString["keyword"].ToString();
                                            }
                                            catch
                                            { }
                                            GlobalStatic.currentAdMode = "";
                                            // The lower-cased route name getqrstring_zh_hant is
                                            // passed as the command, not its mixed-case spelling.
                                            // top, bottom, keyword and tag go in the 6th, 8th,
                                            // 14th and 18th arguments, and aMenu in the first.
                                            string results = DisplayQr.ExecuteCommand(aMenu, getqrstring_zh_hant, getqrstring_zh_hant, "", "", top, "", bottom, "", null,  false, false, false, keyword, "", "", "", tag, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                            GlobalStatic.currentAdMode = "";


                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                            return;
                                        }
                                        else if (path.ToLower().Trim() == getqrstring_zh_hans.ToLower().Trim())
                                        {
                                            // Same parameters and argument layout as the zh_Hant
                                            // route; only the command name passed,
                                            // getqrstring_zh_hans, differs.
                                            bool aMenu = false;
                                            try
                                            {
                                                aMenu = Convert.ToBoolean(ctx.Request.QueryString["aMenu"].ToString());
                                            }
                                            catch
                                            {
                                                aMenu = false;
                                            }

                                            string top = "";
                                            try
                                            {
                                                top = ctx.Request.QueryString["top"].ToString();
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                HttpUtility.UrlDecode(ctx.Request.QueryString["format"].ToString());
                                            }
                                            catch
                                            { }



                                            string bottom = "";
                                            try
                                            {
                                                bottom = ctx.Request.QueryString["bottom"].ToString();
                                            }
                                            catch
                                            { }


                                            string tag = "";
                                            try
                                            {
                                                tag = ctx.Request.QueryString["tag"].ToString();
                                            }
                                            catch
                                            { }
                                            string keyword = "";
                                            try
                                            {
                                                keyword = ctx.Request.QueryString["keyword"].ToString();
                                            }
                                            catch
                                            { }
                                            GlobalStatic.currentAdMode = "";
                                            string results = DisplayQr.ExecuteCommand(aMenu, getqrstring_zh_hans, getqrstring_zh_hans, "", "", top, "", bottom, "", null,false, false, false, keyword, "", "", "", tag, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                            GlobalStatic.currentAdMode = "";

                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                            return;
                                        }
                                        else if (path.ToLower().Trim() == getqrstring_ja.ToLower().Trim())
                                        {
                                            // Same handling again, passing getqrstring_ja as the
                                            // command.
                                            bool aMenu = false;
                                            try
                                            {
                                                aMenu = Convert.ToBoolean(ctx.Request.QueryString["aMenu"].ToString());
                                            }
                                            catch
                                            {
                                                aMenu = false;
                                            }

                                            string top = "";
                                            try
                                            {
                                                top = ctx.Request.QueryString["top"].ToString();
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                HttpUtility.UrlDecode(ctx.Request.QueryString["format"].ToString());
                                            }
                                            catch
                                            { }


                                            string bottom = "";
                                            try
                                            {
                                                bottom = ctx.Request.QueryString["bottom"].ToString();
                                            }
                                            catch
                                            { }

                                            string tag = "";
                                            try
                                            {
                                                tag = ctx.Request.QueryString["tag"].ToString();
                                            }
                                            catch
                                            { }

                                            string keyword = "";
                                            try
                                            {
                                                keyword = ctx.Request.QueryString["keyword"].ToString();
                                            }
                                            catch
                                            { }
                                            GlobalStatic.currentAdMode = "";
                                            string results = DisplayQr.ExecuteCommand(aMenu, getqrstring_ja, getqrstring_ja, "", "", top, "", bottom, "", null, false, false, false, keyword, "", "", "", tag, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                            GlobalStatic.currentAdMode = "";

                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                            return;
                                        }
                                        else if (path.ToLower().Trim() == "GetQrString_th".ToLower().Trim())
                                        {
                                            // The Thai route is matched by a literal and passes
                                            // the mixed-case name GetQrString_th to
                                            // ExecuteCommand, whereas the three routes above pass
                                            // lower-cased names.
                                            bool aMenu = false;
                                            try
                                            {
                                                aMenu = Convert.ToBoolean(ctx.Request.QueryString["aMenu"].ToString());
                                            }
                                            catch
                                            {
                                                aMenu = false;
                                            }

                                            string top = "";
                                            string bottom = "";
                                            string tag = "";
                                            string keyword = "";

                                            try
                                            {
                                                top = ctx.Request.QueryString["top"].ToString();
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                HttpUtility.UrlDecode(ctx.Request.QueryString["format"].ToString());
                                            }
                                            catch
                                            { }

                                            try
                                            {
                                                bottom = ctx.Request.QueryString["bottom"].ToString();
                                            }
                                            catch
                                            { }

                                            try
                                            {
                                                tag = ctx.Request.QueryString["tag"].ToString();
                                            }
                                            catch
                                            { }

                                            try
                                            {
                                                keyword = ctx.Request.QueryString["keyword"].ToString();
                                            }
                                            catch
                                            { }
                                            GlobalStatic.currentAdMode = "";
                                            string results = DisplayQr.ExecuteCommand(aMenu, "GetQrString_th", "GetQrString_th", "", "", top, "", bottom, "", null, false, false, false, keyword, "", "", "", tag, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                            GlobalStatic.currentAdMode = "";

                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                            return;
                                        }


                                        else if (!upload && path.ToLower().Trim() == "SkipItem".ToLower().Trim())
                                        {
                                            // Only aMenu is read; every other argument is empty,
                                            // null or false, and the command's text comes back in
                                            // error_log.
                                            bool aMenu = false;
                                            try
                                            {
                                                aMenu = Convert.ToBoolean(ctx.Request.QueryString["aMenu"].ToString());
                                            }
                                            catch
                                            {
                                                aMenu = false;
                                            }
                                            GlobalStatic.currentAdMode = "";
                                            string results = DisplayQr.ExecuteCommand(aMenu, "SkipItem", "SkipItem", "", "", "", "", "", "", null,  false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                            GlobalStatic.currentAdMode = "";

                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                            return;
                                        }
                                        else if (!upload && path.ToLower().Trim() == "AdvanceItem".ToLower().Trim())
                                        {
                                            // Same shape as SkipItem, with AdvanceItem as the
                                            // command.
                                            bool aMenu = false;
                                            try
                                            {
                                                aMenu = Convert.ToBoolean(ctx.Request.QueryString["aMenu"].ToString());
                                            }
                                            catch
                                            {
                                                aMenu = false;
                                            }
                                            GlobalStatic.currentAdMode = "";
                                            string results = DisplayQr.ExecuteCommand(aMenu, "AdvanceItem", "AdvanceItem", "", "", "", "", "", "", null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                            GlobalStatic.currentAdMode = "";

                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                            return;
                                        }
                                        else if (!upload && path.ToLower().Trim() == "SkipToPreviousItem".ToLower().Trim())
                                        {
                                            // Same shape again with SkipToPreviousItem; no step
                                            // count is read for this direction, unlike
                                            // SkipToNextItem.
                                            bool aMenu = false;
                                            try
                                            {
                                                aMenu = Convert.ToBoolean(ctx.Request.QueryString["aMenu"].ToString());
                                            }
                                            catch
                                            {
                                                aMenu = false;
                                            }
                                            GlobalStatic.currentAdMode = "";
                                            string results = DisplayQr.ExecuteCommand(aMenu, "SkipToPreviousItem", "SkipToPreviousItem", "", "", "", "", "", "", null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                            GlobalStatic.currentAdMode = "";

                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                            return;
                                        }
                                        else if (!upload && path.ToLower().Trim() == "SkipToNextItem".ToLower().Trim())
                                        {
                                            // SkipToNextItem needs tag to hold an integer step. A
                                            // tag that does not parse, or one that is absent so
                                            // that ToString on null throws, gets 400.12 and runs
                                            // nothing.
                                            bool aMenu = false;
                                            // The default never reaches the command: a request
                                            // either supplies a parsed tag that replaces it or
                                            // ends with 400.12 first.
                                            int skipstep = 1;
                                            try
                                            {
                                                aMenu = Convert.ToBoolean(ctx.Request.QueryString["aMenu"].ToString());
                                            }
                                            catch
                                            {
                                                aMenu = false;
                                            }
                                            try
                                            {
                                                int tryint;
                                                // int.TryParse accepts an optional sign and
                                                // surrounding white space, so tag=3 gives 3 and
                                                // tag=-2 gives -2, while tag=2.5 or tag=abc fails;
                                                // no range is checked.
                                                if (int.TryParse(ctx.Request.QueryString["tag"].ToString(), out tryint))
                                                {
                                                    // Parses the same text a second time; TryParse has
                                                    // just shown it is a valid int, so this cannot
                                                    // throw.
                                                    skipstep = Convert.ToInt32(ctx.Request.QueryString["tag"].ToString());
                                                }
                                                else
                                                {
                                                    dicresulte1.Clear();
                                                    dicresulte1.Add("value", "");
                                                    dicresulte1.Add("unit", "gb");
                                                    // 400.12 is sent only by this route's tag checks.
                                                    dicresulte1.Add("number", "400.12");
                                                    dicresulte1.Add("last_update", "".ToString());
                                                    dicresulte1.Add("next_event_time", "".ToString());
                                                    dicresulte1.Add("error_log", "".ToString());

                                                    quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                    byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                                    ctx.Response.ContentLength64 = b.Length;
                                                    ctx.Response.ContentType = "application/json";
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                                                    System.Threading.Thread.Sleep(100);
                                                    ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                                    return;
                                                }
                                            }
                                            catch
                                            {
                                                // Reached when the tag lookup throws, and also when
                                                // writing the 400.12 reply above throws. In that
                                                // second case the dictionary already holds six keys,
                                                // and the Clear keeps Dictionary.Add from throwing
                                                // on duplicates.
                                                dicresulte1.Clear();
                                                dicresulte1.Add("value", "");
                                                dicresulte1.Add("unit", "gb");
                                                dicresulte1.Add("number", "400.12");
                                                dicresulte1.Add("last_update", "".ToString());
                                                dicresulte1.Add("next_event_time", "".ToString());
                                                dicresulte1.Add("error_log", "".ToString());

                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                                ctx.Response.ContentLength64 = b.Length;
                                                ctx.Response.ContentType = "application/json";
                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                ctx.Response.OutputStream.Write(b, 0, b.Length);
                                                System.Threading.Thread.Sleep(100);
                                                ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                                return;
                                            }
                                            GlobalStatic.currentAdMode = "";
                                            // skipstep is sent as text in the 6th argument, e.g.
                                            // tag=3 sends 3; currentAdMode is cleared before and
                                            // after, as on the other plain routes.
                                            string results = DisplayQr.ExecuteCommand(aMenu, "SkipToNextItem", "SkipToNextItem", "", "", skipstep.ToString(), "", "", "", null,false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                            GlobalStatic.currentAdMode = "";

                                            dicresulte1.Clear();
                                            dicresulte1.Add("value", "");
                                            dicresulte1.Add("unit", "gb");
                                            dicresulte1.Add("number", "11.12");
                                            dicresulte1.Add("last_update", "".ToString());
                                            dicresulte1.Add("next_event_time", "".ToString());
                                            dicresulte1.Add("error_log", results);

                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                            byte[] b1 = System.Text.Encoding.UTF8.GetBytes(quote);

                                            ctx.Response.ContentLength64 = b1.Length;
                                            ctx.Response.ContentType = "application/json";
                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                            ctx.Response.OutputStream.Write(b1, 0, b1.Length);
                                            System.Threading.Thread.Sleep(100);
                                            ctx.Response.OutputStream.Close(); //Don't forget to close!!
                                            return;
                                        }

                                        else if (path.ToLower().Trim() == "skipitem".ToLower().Trim() || path.ToLower().Trim() == "SkipToPreviousItem".ToLower().Trim() || path.ToLower().Trim() == "SkipToNextItem".ToLower().Trim() || path.ToLower().Trim() == "AdvanceItem".ToLower().Trim())
                                        {
                                            // Handles multipart POST uploads to the four Skip and
                                            // Advance paths, the only requests the plain branches
                                            // above let through for these names. Any exception
                                            // inside, for example from the Files lookup or the
                                            // command, is answered by the catch below with 400.09
                                            // and the full exception text in error_log.
                                            try
                                            {
                                                HttpListenerRequest request = ctx.Request;
                                                if (request.HttpMethod == "POST" && request.ContentType != null && request.ContentType.Contains("multipart/form-data"))
                                                {
                                                    // All four values come from multipart form fields,
                                                    // not the query string, so query parameters on an
                                                    // upload are ignored.
                                                    bool aMenu = false;
                                                    // isOrg falls back to true when its field cannot be
                                                    // read or converted, while aMenu falls back to
                                                    // false.
                                                    bool isOrg = false;
                                                    string filessss = "";
                                                    string base64data = "";
                                                    var boundary = "";
                                                    // A Content-Type without a boundary parameter leads
                                                    // to the No file to process reply.
                                                    boundary = GetBoundary(ctx.Request.ContentType);
                                                    if (boundary != null)
                                                    {
                                                        // The parser reads the request body from InputStream
                                                        // using the boundary; its Success flag chooses
                                                        // between processing and the Unknown file format
                                                        // reply.
                                                        var multi = new MultipartParser(ctx.Request.InputStream, boundary);

                                                        if (multi.Success)
                                                        {
                                                            try
                                                            {
                                                                // Convert.ToBoolean applies the same rule as for
                                                                // query values: true or false in any case, and
                                                                // anything else throws into the fallback.
                                                                isOrg = Convert.ToBoolean(multi.Parameters["isOrg"]);
                                                            }
                                                            catch
                                                            {
                                                                isOrg = true;
                                                            }

                                                            try
                                                            {
                                                                aMenu = Convert.ToBoolean(multi.Parameters["aMenu"]);
                                                            }
                                                            catch
                                                            {
                                                                aMenu = false;
                                                            }
                                                            try
                                                            {
                                                                filessss = multi.Parameters["filessss"];
                                                            }
                                                            catch
                                                            {
                                                                filessss = "";
                                                            }
                                                            try
                                                            {
                                                                // base64data is passed on as text; nothing here
                                                                // decodes or checks it.
                                                                base64data = multi.Parameters["base64data"];
                                                            }
                                                            catch
                                                            {
                                                                base64data = "";
                                                            }
                                                            // The uploaded file must be in the part named Data;
                                                            // both null and zero-length data get 400.09 with
                                                            // File is null.
                                                            byte[] fileData = multi.Files["Data"].Data;
                                                            if (fileData == null)
                                                            {
                                                                dicresulte1.Clear();
                                                                dicresulte1.Add("value", "");
                                                                dicresulte1.Add("unit", "gb");
                                                                dicresulte1.Add("number", "400.09");
                                                                dicresulte1.Add("last_update", "".ToString());
                                                                dicresulte1.Add("next_event_time", "".ToString());
                                                                dicresulte1.Add("error_log", "File is null".ToString());

                                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                                byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                                ctx.Response.ContentLength64 = replyBytes.Length;
                                                                ctx.Response.ContentType = "application/json";
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                                ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                                System.Threading.Thread.Sleep(100);
                                                                ctx.Response.OutputStream.Close();
                                                                return;
                                                            }
                                                            else if (fileData.Length == 0)
                                                            {
                                                                dicresulte1.Clear();
                                                                dicresulte1.Add("value", "");
                                                                dicresulte1.Add("unit", "gb");
                                                                dicresulte1.Add("number", "400.09");
                                                                dicresulte1.Add("last_update", "".ToString());
                                                                dicresulte1.Add("next_event_time", "".ToString());
                                                                dicresulte1.Add("error_log", "File is null".ToString());

                                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                                byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                                ctx.Response.ContentLength64 = replyBytes.Length;
                                                                ctx.Response.ContentType = "application/json";
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                                ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                                System.Threading.Thread.Sleep(100);
                                                                ctx.Response.OutputStream.Close();
                                                                return;
                                                            }
                                                            else
                                                            {
                                                                // optype carries the route's mixed-case name, so a
                                                                // request to /SKIPITEM still passes SkipItem.
                                                                string optype = "";
                                                                if (path.ToLower().Trim() == "skipitem".ToLower().Trim())
                                                                {
                                                                    optype = "SkipItem";
                                                                }
                                                                else if (path.ToLower().Trim() == "SkipToPreviousItem".ToLower().Trim())
                                                                {
                                                                    optype = "SkipToPreviousItem";
                                                                }
                                                                else if (path.ToLower().Trim() == "SkipToNextItem".ToLower().Trim())
                                                                {
                                                                    optype = "SkipToNextItem";
                                                                }
                                                                else if (path.ToLower().Trim() == "AdvanceItem".ToLower().Trim())
                                                                {
                                                                    optype = "AdvanceItem";
                                                                }

                                                                // Cleared before the command so the upload runs with
                                                                // no mode, whatever an earlier upload left.
                                                                GlobalStatic.currentAdMode = "";
                                                                // The raw uploaded bytes go in the 10th argument,
                                                                // where the plain routes pass null. The command is
                                                                // fixed as GetImage64BitSkipItem, with optype naming
                                                                // the route; filessss goes 4th, isOrg 11th and
                                                                // base64data 18th.
                                                                string results = DisplayQr.ExecuteCommand(aMenu, "GetImage64BitSkipItem", optype, filessss, "", "", "", "", "", fileData, isOrg, false, false, "", "", "", "", base64data, "");
                                                                // Unlike the plain routes, an upload leaves
                                                                // currentAdMode set to the route name after the
                                                                // command, and it stays set until the next command
                                                                // route clears it before running. Requests stopped
                                                                // by the gates or by an unknown path leave it
                                                                // unchanged.
                                                                if (path.ToLower().Trim() == "skipitem".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "SkipItem";
                                                                }
                                                                else if (path.ToLower().Trim() == "SkipToPreviousItem".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "SkipToPreviousItem";
                                                                }
                                                                else if (path.ToLower().Trim() == "SkipToNextItem".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "SkipToNextItem";
                                                                }
                                                                else if (path.ToLower().Trim() == "AdvanceItem".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "AdvanceItem";
                                                                }
                                                                else
                                                                {
                                                                    GlobalStatic.currentAdMode = "";
                                                                }


                                                                dicresulte1.Clear();
                                                                dicresulte1.Add("value", "");
                                                                dicresulte1.Add("unit", "gb");
                                                                dicresulte1.Add("number", "11.12");
                                                                dicresulte1.Add("last_update", "".ToString());
                                                                dicresulte1.Add("next_event_time", "".ToString());
                                                                // As on the plain routes, the command's text comes
                                                                // back in error_log with number 11.12.
                                                                dicresulte1.Add("error_log", results);

                                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                                byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                                                ctx.Response.ContentLength64 = b.Length;
                                                                ctx.Response.ContentType = "application/json";
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                                ctx.Response.OutputStream.Write(b, 0, b.Length);
                                                                System.Threading.Thread.Sleep(100);
                                                                ctx.Response.OutputStream.Close();
                                                                return;

                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A body the parser could not read as multipart gets
                                                            // 400.09 with Unknown file format.
                                                            dicresulte1.Clear();
                                                            dicresulte1.Add("value", "");
                                                            dicresulte1.Add("unit", "gb");
                                                            dicresulte1.Add("number", "400.09");
                                                            dicresulte1.Add("last_update", "".ToString());
                                                            dicresulte1.Add("next_event_time", "".ToString());
                                                            dicresulte1.Add("error_log", "Unknown file format".ToString());

                                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                            byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                            ctx.Response.ContentLength64 = replyBytes.Length;
                                                            ctx.Response.ContentType = "application/json";
                                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                            ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                            System.Threading.Thread.Sleep(100);
                                                            ctx.Response.OutputStream.Close();
                                                            return;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Reached when GetBoundary found no boundary
                                                        // parameter.
                                                        dicresulte1.Clear();
                                                        dicresulte1.Add("value", "");
                                                        dicresulte1.Add("unit", "gb");
                                                        dicresulte1.Add("number", "400.09");
                                                        dicresulte1.Add("last_update", "".ToString());
                                                        dicresulte1.Add("next_event_time", "".ToString());
                                                        dicresulte1.Add("error_log", "No file to process".ToString());

                                                        quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                        byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                        ctx.Response.ContentLength64 = replyBytes.Length;
                                                        ctx.Response.ContentType = "application/json";
                                                        ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                        ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                        ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                        ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                        System.Threading.Thread.Sleep(100);
                                                        ctx.Response.OutputStream.Close();
                                                        return;
                                                    }

                                                }
                                                else
                                                {

                                                    dicresulte1.Clear();
                                                    dicresulte1.Add("value", "");
                                                    dicresulte1.Add("unit", "gb");
                                                    dicresulte1.Add("number", "400.09");
                                                    dicresulte1.Add("last_update", "".ToString());
                                                    dicresulte1.Add("next_event_time", "".ToString());
                                                    dicresulte1.Add("error_log", "".ToString());

                                                    quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                    byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                    ctx.Response.ContentLength64 = replyBytes.Length;
                                                    ctx.Response.ContentType = "application/json";
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                    ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                    System.Threading.Thread.Sleep(100);
                                                    ctx.Response.OutputStream.Close();
                                                    return;
                                                }

                                            }
                                            catch (Exception exx1)
                                            {
                                                // Exception.ToString includes the type, message and
                                                // stack trace, so the client receives the whole
                                                // trace in error_log.
                                                dicresulte1.Clear();
                                                dicresulte1.Add("value", "");
                                                dicresulte1.Add("unit", "gb");
                                                dicresulte1.Add("number", "400.09");
                                                dicresulte1.Add("last_update", "".ToString());
                                                dicresulte1.Add("next_event_time", "".ToString());
                                                dicresulte1.Add("error_log", exx1.ToString());

                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                ctx.Response.ContentLength64 = replyBytes.Length;
                                                ctx.Response.ContentType = "application/json";
                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                System.Threading.Thread.Sleep(100);
                                                ctx.Response.OutputStream.Close();
                                                return;
                                            }
                                        }


                                        else if (path.ToLower().Trim() == "GetByteArrayImage64Bit".ToLower().Trim() || path.ToLower().Trim() == "GetByteArrayChromyImage64Bit".ToLower().Trim() || path.ToLower().Trim() == "GetChromyImage64Bit16".ToLower().Trim() || path.ToLower().Trim() == "GetChromyImage64Bit12".ToLower().Trim() || path.ToLower().Trim() == "GetChromyImage64Bit14".ToLower().Trim() || path.ToLower().Trim() == "GetQrStringRandomRotate".ToLower().Trim() || path.ToLower().Trim() == "similarproductdescparnioda32".ToLower().Trim())
                                        {
                                            // Seven upload routes share this branch, and all
                                            // require a multipart POST. They have no plain
                                            // counterpart above, so a GET to one of them gets
                                            // 400.09 with an empty error_log. Errors inside are
                                            // answered by the catch below with the exception text.
                                            try
                                            {
                                                HttpListenerRequest request = ctx.Request;
                                                if (request.HttpMethod == "POST" && request.ContentType != null && request.ContentType.Contains("multipart/form-data"))
                                                {
                                                    bool isOrg = false;
                                                    bool aMenu = false;
                                                    string filessss = "";
                                                    string base64data = "";
                                                    var boundary = "";
                                                    boundary = GetBoundary(ctx.Request.ContentType);
                                                    if (boundary != null)
                                                    {
                                                        // Parsing and field fallbacks match the Skip and
                                                        // Advance upload branch: isOrg true, aMenu false,
                                                        // and filessss and base64data empty when unreadable.
                                                        var multi = new MultipartParser(ctx.Request.InputStream, boundary);

                                                        if (multi.Success)
                                                        {
                                                            try
                                                            {
                                                                isOrg = Convert.ToBoolean(multi.Parameters["isOrg"]);
                                                            }
                                                            catch
                                                            {
                                                                isOrg = true;
                                                            }
                                                            try
                                                            {
                                                                aMenu = Convert.ToBoolean(multi.Parameters["aMenu"]);
                                                            }
                                                            catch
                                                            {
                                                                aMenu = false;
                                                            }
                                                            try
                                                            {
                                                                filessss = multi.Parameters["filessss"];
                                                            }
                                                            catch
                                                            {
                                                                filessss = "";
                                                            }
                                                            try
                                                            {
                                                                base64data = multi.Parameters["base64data"];
                                                            }
                                                            catch
                                                            {
                                                                base64data = "";
                                                            }
                                                            byte[] fileData = multi.Files["Data"].Data;
                                                            if (fileData == null)
                                                            {
                                                                dicresulte1.Clear();
                                                                dicresulte1.Add("value", "");
                                                                dicresulte1.Add("unit", "gb");
                                                                dicresulte1.Add("number", "400.09");
                                                                dicresulte1.Add("last_update", "".ToString());
                                                                dicresulte1.Add("next_event_time", "".ToString());
                                                                dicresulte1.Add("error_log", "File is null".ToString());

                                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                                byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                                ctx.Response.ContentLength64 = replyBytes.Length;
                                                                ctx.Response.ContentType = "application/json";
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                                ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                                System.Threading.Thread.Sleep(100);
                                                                ctx.Response.OutputStream.Close();
                                                                return;
                                                            }
                                                            else if (fileData.Length == 0)
                                                            {
                                                                dicresulte1.Clear();
                                                                dicresulte1.Add("value", "");
                                                                dicresulte1.Add("unit", "gb");
                                                                dicresulte1.Add("number", "400.09");
                                                                dicresulte1.Add("last_update", "".ToString());
                                                                dicresulte1.Add("next_event_time", "".ToString());
                                                                dicresulte1.Add("error_log", "File is null".ToString());

                                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                                byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                                ctx.Response.ContentLength64 = replyBytes.Length;
                                                                ctx.Response.ContentType = "application/json";
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                                ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                                System.Threading.Thread.Sleep(100);
                                                                ctx.Response.OutputStream.Close();
                                                                return;
                                                            }
                                                            else
                                                            {
                                                                // The upload goes through GlobalStatic.FromBmp16
                                                                // with 320 and 480, and that result, not the raw
                                                                // bytes, is what the command receives; if the
                                                                // conversion throws, the catch below answers 400.09.
                                                                byte[] buffer = GlobalStatic.FromBmp16(fileData, 320, 480);
                                                                GlobalStatic.currentAdMode = "";
                                                                // optype restores the route's mixed-case name
                                                                // whatever case the request used.
                                                                string optype = "";
                                                                if (path.ToLower().Trim() == "GetChromyImage64Bit16".ToLower().Trim())
                                                                {
                                                                    optype = "GetChromyImage64Bit16";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetChromyImage64Bit12".ToLower().Trim())
                                                                {
                                                                    optype = "GetChromyImage64Bit12";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetChromyImage64Bit14".ToLower().Trim())
                                                                {
                                                                    optype = "GetChromyImage64Bit14";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetByteArrayImage64Bit".ToLower().Trim())
                                                                {
                                                                    optype = "GetByteArrayImage64Bit";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetByteArrayChromyImage64Bit".ToLower().Trim())
                                                                {
                                                                    optype = "GetByteArrayChromyImage64Bit";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetQrStringRandomRotate".ToLower().Trim())
                                                                {
                                                                    optype = "GetQrStringRandomRotate";
                                                                }
                                                                else if (path.ToLower().Trim() == "similarproductdescparnioda32".ToLower().Trim())
                                                                {
                                                                    optype = "similarproductdescparnioda32";
                                                                }

                                                                // All seven routes share the command name
                                                                // GetImage64Bit and differ only in optype, the 3rd
                                                                // argument.
                                                                string results = DisplayQr.ExecuteCommand(aMenu, "GetImage64Bit", optype, filessss, "", "", "", "", "", buffer, isOrg, false, false, "", "", "", "", base64data, "");

                                                                // As for the Skip uploads, currentAdMode keeps the
                                                                // route name after the command until a later command
                                                                // route clears it.
                                                                if (path.ToLower().Trim() == "GetChromyImage64Bit12".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "GetChromyImage64Bit12";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetChromyImage64Bit14".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "GetChromyImage64Bit14";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetChromyImage64Bit16".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "GetChromyImage64Bit16";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetByteArrayImage64Bit".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "GetByteArrayImage64Bit";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetByteArrayChromyImage64Bit".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "GetByteArrayChromyImage64Bit";
                                                                }
                                                                else if (path.ToLower().Trim() == "GetQrStringRandomRotate".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "GetQrStringRandomRotate";
                                                                }
                                                                else if (path.ToLower().Trim() == "similarproductdescparnioda32".ToLower().Trim())
                                                                {
                                                                    GlobalStatic.currentAdMode = "similarproductdescparnioda32";
                                                                }
                                                                else
                                                                {
                                                                    GlobalStatic.currentAdMode = "";
                                                                }


                                                                dicresulte1.Clear();
                                                                dicresulte1.Add("value", "");
                                                                dicresulte1.Add("unit", "gb");
                                                                dicresulte1.Add("number", "11.12");
                                                                dicresulte1.Add("last_update", "".ToString());
                                                                dicresulte1.Add("next_event_time", "".ToString());
                                                                dicresulte1.Add("error_log", results);

                                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                                byte[] b = System.Text.Encoding.UTF8.GetBytes(quote);

                                                                ctx.Response.ContentLength64 = b.Length;
                                                                ctx.Response.ContentType = "application/json";
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                                ctx.Response.OutputStream.Write(b, 0, b.Length);
                                                                System.Threading.Thread.Sleep(100);
                                                                ctx.Response.OutputStream.Close();
                                                                return;

                                                            }
                                                        }
                                                        else
                                                        {
                                                            dicresulte1.Clear();
                                                            dicresulte1.Add("value", "");
                                                            dicresulte1.Add("unit", "gb");
                                                            dicresulte1.Add("number", "400.09");
                                                            dicresulte1.Add("last_update", "".ToString());
                                                            dicresulte1.Add("next_event_time", "".ToString());
                                                            dicresulte1.Add("error_log", "Unknown file format".ToString());

                                                            quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                            byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                            ctx.Response.ContentLength64 = replyBytes.Length;
                                                            ctx.Response.ContentType = "application/json";
                                                            ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                            ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                            ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                            ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                            System.Threading.Thread.Sleep(100);
                                                            ctx.Response.OutputStream.Close();
                                                            return;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        dicresulte1.Clear();
                                                        dicresulte1.Add("value", "");
                                                        dicresulte1.Add("unit", "gb");
                                                        dicresulte1.Add("number", "400.09");
                                                        dicresulte1.Add("last_update", "".ToString());
                                                        dicresulte1.Add("next_event_time", "".ToString());
                                                        dicresulte1.Add("error_log", "No file to process".ToString());

                                                        quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                        byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                        ctx.Response.ContentLength64 = replyBytes.Length;
                                                        ctx.Response.ContentType = "application/json";
                                                        ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                        ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                        ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                        ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                        System.Threading.Thread.Sleep(100);
                                                        ctx.Response.OutputStream.Close();
                                                        return;
                                                    }

                                                }
                                                else
                                                {

                                                    // Reached by any request to these seven paths that
                                                    // is not a multipart POST.
                                                    dicresulte1.Clear();
                                                    dicresulte1.Add("value", "");
                                                    dicresulte1.Add("unit", "gb");
                                                    dicresulte1.Add("number", "400.09");
                                                    dicresulte1.Add("last_update", "".ToString());
                                                    dicresulte1.Add("next_event_time", "".ToString());
                                                    dicresulte1.Add("error_log", "".ToString());

                                                    quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                    byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                    ctx.Response.ContentLength64 = replyBytes.Length;
                                                    ctx.Response.ContentType = "application/json";
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                    ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                    ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                    System.Threading.Thread.Sleep(100);
                                                    ctx.Response.OutputStream.Close();
                                                    return;
                                                }
                                            }
                                            catch (Exception exx1)
                                            {
                                                // Sends the full exception text, stack trace
                                                // included, in error_log.
                                                dicresulte1.Clear();
                                                dicresulte1.Add("value", "");
                                                dicresulte1.Add("unit", "gb");
                                                dicresulte1.Add("number", "400.09");
                                                dicresulte1.Add("last_update", "".ToString());
                                                dicresulte1.Add("next_event_time", "".ToString());
                                                dicresulte1.Add("error_log", exx1.ToString());

                                                quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                                byte[] replyBytes = System.Text.Encoding.UTF8.GetBytes(quote);
                                                ctx.Response.ContentLength64 = replyBytes.Length;
                                                ctx.Response.ContentType = "application/json";
                                                ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                                ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                                ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                                ctx.Response.OutputStream.Write(replyBytes, 0, replyBytes.Length);
                                                System.Threading.Thread.Sleep(100);
                                                ctx.Response.OutputStream.Close();
                                                return;
                                            }
                                        }


                                        // Any path no branch matched, such as /status or the site
                                        // root whose trimmed path is empty, ends here with 400.09
                                        // and an empty error_log.
                                        dicresulte1.Clear();
                                        dicresulte1.Add("value", "");
                                        dicresulte1.Add("unit", "gb");
                                        dicresulte1.Add("number", "400.09");
                                        dicresulte1.Add("last_update", "".ToString());
                                        dicresulte1.Add("next_event_time", "".ToString());
                                        dicresulte1.Add("error_log", "".ToString());

                                        quote = JsonConvert.SerializeObject(dicresulte1, Newtonsoft.Json.Formatting.Indented);
                                        byte[] reply = System.Text.Encoding.UTF8.GetBytes(quote);
                                        ctx.Response.ContentLength64 = reply.Length;
                                        ctx.Response.ContentType = "application/json";
                                        ctx.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                                        ctx.Response.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                                        ctx.Response.Headers.Add("Access-Control-Allow-Methods", "GET, POST, HEAD, OPTIONS, DELETE, PATCH");
                                        ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                                        System.Threading.Thread.Sleep(100);
                                        ctx.Response.OutputStream.Close();
                                        return;

                                    }
                                }
                            }
                            catch (Exception exx)
                            {
                                // Catches whatever the branches above did not, such as a Uri parse
                                // failure or an exception from ExecuteCommand on a plain route.
                                // The reply is plain text made of the exception type name, a colon
                                // and the message, for example System.UriFormatException: followed
                                // by its message. It is sent with the same application/json
                                // content type as the other replies.
                                try
                                {
                                    if (ctx != null)
                                    {
                                        // If a partial reply already sent the headers, setting the
                                        // length or writing throws here and the empty catch drops
                                        // that error, leaving the finally to close the stream.
                                        byte[] reply = System.Text.Encoding.UTF8.GetBytes(exx.GetType() + ":" + exx.Message);
                                        ctx.Response.ContentLength64 = reply.Length;
                                        ctx.Response.ContentType = "application/json";
                                        ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                                        System.Threading.Thread.Sleep(100);
                                        ctx.Response.OutputStream.Close();
                                    }
                                }
                                catch
                                {

                                }


                                // Returning from the catch still runs the finally below.
                                return;
                            }
                            finally
                            {
                                // Runs after every path, including the many that already closed
                                // the stream. The empty catch absorbs a second close that fails,
                                // so nothing thrown here reaches the thread pool, where an
                                // unhandled exception would end the process.
                                try
                                {
                                    if (ctx != null)
                                    {
                                        ctx.Response.OutputStream.Close();
                                    }
                                }
                                catch
                                {

                                }


                            }
                        }, _listener.GetContext());
                    }
                }
                catch (Exception)
                {
                }
            });
        }
    }
}
