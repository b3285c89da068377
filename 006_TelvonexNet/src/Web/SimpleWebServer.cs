/*
 * Serves in-memory pages over HTTP through a producer/consumer pair of background threads. Start
 * registers a prefix for every host on the port, starts the listener, and launches
 * ReceiveRequestLoop, which blocks on incoming requests and queues an HttpResponder for each. It
 * also launches RespondLoop, which dequeues them, looks up the requested path, optionally passes
 * the stored text through a preprocessor, and answers. The page table and the queue each have
 * their own lock, and the queue hands work over with Monitor wait and pulse. Stop or Dispose
 * closes the listener, marks the server stopped and wakes the responder so both loops end; a
 * stopped server cannot be started again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Telvonex.Core.Logging;

namespace Telvonex.Net.Web
{
    /// <summary>
    /// Is a http server which host static web pages (Which for example can be used to create local web pages for a plugin)
    ///
    /// Example of how to use:
    ///     server = new SimpleWebServer(Port);
    ///     server.AddOrUpdatePage("/index.html", "some text for the page");
    ///     server.Start();
    ///
    ///     The page is then served at http://localhost:Port/index.html
    /// </summary>
    public class SimpleWebServer : ISimpleWebServer, IDisposable
    {
        /// <summary>
        /// When a new request pushes the queue past this size, the oldest queued request is removed
        /// and RespondLoop never answers it.
        /// </summary>
        private const int MaxRequestsQueueSize = 100;

        private readonly HttpListener listener;

        private readonly int port;
        private readonly Dictionary<string, string> pages = new Dictionary<string, string>();
        private readonly object pagesSync = new object();

        /// <summary>
        /// Set by Stop and Dispose and never cleared; Start and both loops read it.
        /// </summary>
        private bool isStopped;

        private readonly object queueSyncObject = new object();

        private readonly Queue<HttpResponder> requestsToProcess = new Queue<HttpResponder>();

        /// <summary>
        /// Null when the server is built with the port-only constructor; given the request and the
        /// stored page, it returns the text that is actually sent.
        /// </summary>
        private readonly Func<HttpListenerRequest, string, string> pagePreprocessor;

        public SimpleWebServer(int port)
        {
            // Ports 0-1024 are refused; e.g. 80 throws while 8080 is accepted.
            if (port < 1025 || port > 65535)
            {
                throw new ArgumentException("Port must be in range 1025-65535", "port");
            }

            this.port = port;
            listener = new HttpListener();
        }

        public SimpleWebServer(int port, Func<HttpListenerRequest, string, string> pagePreprocessor)
        {
            if (port < 1025 || port > 65535)
            {
                throw new ArgumentException("Port must be in range 1025-65535", "port");
            }

            this.port = port;
            this.pagePreprocessor = pagePreprocessor;
            this.listener = new HttpListener();
        }

        public void Start()
        {
            if (isStopped)
            {
                throw new InvalidOperationException("You cannot restart a stopped web server.");
            }

            listener.Prefixes.Add(new UriBuilder("http", "*", port).ToString());
            listener.Start();

            var receiveRequestThread = new Thread(ReceiveRequestLoop) { IsBackground = true };
            var processRequestThread = new Thread(RespondLoop) { IsBackground = true };

            processRequestThread.Start();
            receiveRequestThread.Start();
            Log.Info("Started a HTTP server on port: " + port);
        }

        public void Stop()
        {
            // Closing the listener makes a GetContext call blocked in ReceiveRequestLoop throw,
            // which ends that loop; the pulse wakes RespondLoop from its wait so it sees
            // isStopped.
            listener.Close();

            isStopped = true;
            lock (queueSyncObject)
            {
                Monitor.PulseAll(queueSyncObject);
            }

            Log.Info("Stopped the HTTP server on port {0}.", port);
        }

        public void AddOrUpdatePage(string path, string contents)
        {
            lock (pagesSync)
            {
                // Replaces any earlier contents for the same path. Keys are matched
                // case-sensitively against the request's Url.AbsolutePath, so they must start with
                // /, as in /index.html.
                pages[path] = contents;
            }

            Log.Debug("Bound page {0} to serve static text.", path);
        }

        #region Implementation of IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <param name="disposing">if true, managed resources should be disposed; otherwise, only unmanaged resources should be released.</param>
        protected virtual void Dispose(bool disposing)
        {
            // If disposing equals true, dispose all managed 
            // and unmanaged resources. 
            if (disposing)
            {
                if (listener != null)
                {
                    listener.Close();
                }
            }

            // Runs even when disposing is false, so the loops are still told to stop.
            isStopped = true;
            lock (queueSyncObject)
            {
                Monitor.PulseAll(queueSyncObject);
            }
        }
        #endregion

        /// <summary>
        /// Blocking call, to be executed on a background thread.
        /// This method will continually listen for incoming requests and 
        /// add them to the queue of requests to be processed
        /// </summary>
        private void ReceiveRequestLoop()
        {
            try
            {
                while (!isStopped)
                {
                    HttpListenerContext httpListenerContext = listener.GetContext();
                    lock (queueSyncObject)
                    {
                        requestsToProcess.Enqueue(new HttpResponder(httpListenerContext));
                        // The new request is queued first and the oldest is dropped after, so at
                        // most 100 requests stay queued.
                        if (requestsToProcess.Count > MaxRequestsQueueSize)
                        {
                            Log.Error("Packet processing queue exceed maximum value - removing oldest");
                            requestsToProcess.Dequeue();
                        }
                        // Pulse wakes a single waiter, which is enough because only RespondLoop
                        // waits on this lock.
                        Monitor.Pulse(queueSyncObject);
                    }
                }
            }
            catch (ObjectDisposedException e)
            {
                Log.Info("Closing the web server since disposed {0}", e);
                return;
            }
            catch (HttpListenerException e)
            {
                Log.Info("Closing the web server since error {0}", e);
                return;
            }
        }

        /// <summary>
        /// Blocking call, to be executed on a background thread.
        /// This method will continually process request as soon as they are available.
        /// </summary>
        private void RespondLoop()
        {
            try
            {
                while (!isStopped)
                {
                    HttpResponder request;
                    // Wait for a request
                    lock (queueSyncObject)
                    {
                        // This loops because a wakeup does not guarantee a request. The 5-second
                        // timeout makes the stop flag get rechecked even if no pulse arrives.
                        while (!requestsToProcess.Any())
                        {
                            Monitor.Wait(queueSyncObject, TimeSpan.FromSeconds(5));
                            if (isStopped)
                            {
                                Log.Info("Exiting processing loop");
                                return;
                            }
                        }

                        // The request is taken inside the lock but answered outside it, so a slow
                        // response does not stop the receiving thread from queueing.
                        request = requestsToProcess.Dequeue();
                    }

                    // Look for request in the cache
                    string page;
                    bool foundPage;

                    lock (pagesSync)
                    {
                        foundPage = pages.TryGetValue(request.RequestedFile, out page);
                    }

                    // Serve
                    if (foundPage)
                    {
                        if (pagePreprocessor != null)
                        {
                            // A preprocessor that returns null or empty text turns the answer into
                            // a 404, because ProcessRequest treats such a page as not found.
                            page = pagePreprocessor(request.Request, page);
                        }

                        request.ProcessRequest(page);
                    }
                    else
                    {
                        Log.Warn("Could not find the corresponding page to: " + request.RequestedFile);
                        // Null makes HttpResponder answer 404 Not found.
                        request.ProcessRequest(null);
                    }
                }
            }
            catch (ObjectDisposedException e)
            {
                Log.Info("Closing the web server since disposed {0}", e);
                return;
            }
            catch (HttpListenerException e)
            {
                Log.Info("Closing the web server since error {0}", e);
                return;
            }
        }
    }
}
