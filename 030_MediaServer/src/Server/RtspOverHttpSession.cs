/*
 * Runs an RTSP tunnel over two HTTP connections: a GET response carries server-to-client packets,
 * and a base64-encoded POST body carries client-to-server packets, paired by x-sessioncookie.
 * Calls must come in the order AddGetResponse, AddPostRequest, Start, and each checks the state
 * under syncRoot and throws InvalidOperationException if it is wrong. Start launches two
 * background pump threads, one per direction, that loop while the shared state allows. The POST
 * stream ending, a TEARDOWN, the resource's stream ending or an exception each move the session to
 * Stopping, after which the connections are closed and the resource released.
 */
using System;
using System.Threading;
using Telvonex.Core.Logging;
using MediaServer.Http;
using MediaServer.Http.Filters;
using MediaServer.MediaStreaming.RtspOverHttp;
using MediaServer.Rtsp;
using MediaServer.Rtsp.Filters;

namespace MediaServer.Server
{
    public class RtspOverHttpSession : IHttpMediaSession
    {
        /// <summary>
        /// Since the state field is never initialised, the session begins in WaitingForGetResponse,
        /// the enum's default value.
        /// </summary>
        enum SessionState
        {
            WaitingForGetResponse,
            WaitingForPostRequest,
            ReadyForStart,
            Playing,
            Stopping,
            Stopped
        }

        readonly RtspOverHttpResource resource;
        /// <summary>
        /// The pump threads read this field to decide whether to keep looping, and they also write
        /// it when they stop.
        /// </summary>
        SessionState state;

        // GET:
        HttpOutboundResponse getResponse;
        /// <summary>
        /// Packets read from the resource are written through this filter onto the held GET
        /// response.
        /// </summary>
        RtspDepacketizerFilter getOutput;
        /// <summary>
        /// Stored so that AddPostRequest can match the POST's cookie to this GET.
        /// </summary>
        string xSessionCookie;

        // POST:
        HttpIncomingRequest postRequest;
        /// <summary>
        /// Client bytes pass from the POST body through the base64 decoder and then into postInput,
        /// which produces RTSP packets.
        /// </summary>
        Base64DecoderFilter postBase64Decoder;
        RtspPacketizerFilter postInput;

        readonly object syncRoot = new object();
        readonly ILog log = Telvonex.Core.Logging.Log.Create();

        public RtspOverHttpSession(RtspOverHttpResource resource)
        {
            this.resource = resource;
            log.Debug("Creating");
        }

        public void AddGetResponse(HttpOutboundResponse response, string xSessionCookie)
        {
            lock (syncRoot)
            {
                if (state != SessionState.WaitingForGetResponse)
                {
                    throw new InvalidOperationException("Not in WaitForGetResponse state.");
                }
                if (response == null)
                {
                    throw new ArgumentNullException("response");
                }

                this.xSessionCookie = xSessionCookie;
                this.getResponse = response;
                getOutput = new RtspDepacketizerFilter(getResponse);
                state = SessionState.WaitingForPostRequest;
            }
        }

        public void AddPostRequest(HttpIncomingRequest request)
        {
            lock (syncRoot)
            {
                if (state != SessionState.WaitingForPostRequest)
                {
                    throw new InvalidOperationException("Not in WaitForPostRequsest state.");
                }
                if (request == null)
                {
                    throw new ArgumentNullException("request");
                }
                if (request.Method != "POST")
                {
                    throw new ArgumentException("request method must be POST");
                }
                if (!request.Headers.Contains("x-sessioncookie"))
                {
                    throw new ArgumentException("request method must contain x-sessioncookie header");
                }
                // The header value is cast to string and compared ordinally. A differing value,
                // even in letter case only, rejects the POST with ArgumentException.
                if ((string)request.Headers["x-sessioncookie"] != xSessionCookie)
                {
                    throw new ArgumentException("requests x-sessioncookie header does not match");
                }

                postRequest = request;
                postBase64Decoder = new Base64DecoderFilter(postRequest);
                postInput = new RtspPacketizerFilter(postBase64Decoder);
                state = SessionState.ReadyForStart;
            }
        }

        public void Start()
        {
            log.Debug("Start");
            lock (syncRoot)
            {
                if (state != SessionState.ReadyForStart)
                {
                    throw new InvalidOperationException("Not in state ReadyForStart");
                }

                // Playing is set before the threads start, so that PumpDataFromClientToResource's
                // loop condition holds on its first check.
                state = SessionState.Playing;

                var clientToResource = new Thread(PumpDataFromClientToResource);
                var resourceToClient = new Thread(PumpDataFromResourceToClient);

                // Background threads do not keep the process alive if the pumps are still blocked
                // in Read at shutdown.
                clientToResource.IsBackground = true;
                resourceToClient.IsBackground = true;

                clientToResource.Start();
                resourceToClient.Start();
            }
            log.Trace("Started");
        }

        public void Stop()
        { 
            log.Debug("Stop");
            lock (syncRoot)
            {
                // Only while waiting for the POST is the GET response closed here, because no pump
                // thread exists yet to close it. After Start, closing happens on the
                // resource-to-client pump's exit path.
                if (state == SessionState.WaitingForPostRequest)
                {
                    getResponse.Close();
                }
                // Stopping is set from any state. The client-to-resource loop exits at its next
                // check, and WriteToResource drops any packet still in hand.
                state = SessionState.Stopping;
                resource.Stop();
            }
            log.Trace("Stopped");
        }

        /// <summary>
        /// Called from the pump catch blocks so that an exception thrown by Stop is logged instead
        /// of escaping the thread.
        /// </summary>
        private void EmergencyStop()
        {
            try
            {
                Stop();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                log.Error($"EmergenyStop failed: {ex}");
            }
        }

        private void WriteToResource(RtspPacket packet)
        {
            // Packets arriving after the state leaves Playing are discarded rather than forwarded.
            if (state == SessionState.Playing)
            {
                resource.Write(packet);
            }
        }

        void PumpDataFromClientToResource()
        {
            Telvonex.Core.Logging.Log.Context(() =>
            {
                try
                {
                    log.Info("PumpDataFromClientToResource started");
                    while (state == SessionState.Playing)
                    {
                        var packet = postInput.Read();
                        // A null packet means the client's POST stream has ended, so this
                        // direction stops and the resource is shut down.
                        if (packet == null)
                        {
                            state = SessionState.Stopping;
                            log.Debug("PumpDataFromClientToResource stopping");
                            resource.Shutdown();
                            break;
                        }

                        // The packet is forwarded before the TEARDOWN check below, so the resource
                        // still receives the TEARDOWN request itself.
                        WriteToResource(packet);

                        //When the Teardown command is received with the default filter settings, we want to not only stop from the server to the client,
                        //but also from the client to the server. This hard shutdown will result in the client receiving
                        //a "comm error" instead of a response from the server that the session has ended.
                        var request = packet as RtspRequest;
                        if (request != null && request.Method == "TEARDOWN")
                        {
                            state = SessionState.Stopping;
                            log.Debug("PumpDataFromClientToResource stopping TEARDOWN");
                            resource.Shutdown();
                            break;
                        }
                    }
                    log.Debug("PumpDataFromClientToResource stopped");
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    log.Error("PumpDataFromClientToResource: " + ex.Message);
                    EmergencyStop();
                }
            });
        }

        void PumpDataFromResourceToClient()
        {
            Telvonex.Core.Logging.Log.Context(() =>
            {
                try
                {
                    log.Debug("PumpDataFromResourceToClient started");
                    while (true)
                    {
                        // A null packet from the resource ends the outbound direction. This thread
                        // then closes both HTTP connections and disposes the resource.
                        var packet = resource.Read();
                        if (packet == null)
                        {
                            break;
                        }

                        getOutput.Write(packet);
                    }

                    log.Debug("PumpDataFromResourceToClient stopping");
                    // Setting Stopping here also ends the client-to-resource loop at its next
                    // check.
                    state = SessionState.Stopping;
                    postRequest.Close();
                    getResponse.Close();
                    resource.Dispose();
                    log.Debug("PumpDataFromResourceToClient stopped");
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    log.Error($"PumpDataFromResourceToClient: {ex}");
                    EmergencyStop();
                    // This cleanup repeats the normal exit path inside its own try, so a failing
                    // close is logged rather than escaping the thread.
                    try
                    {
                        postRequest.Close();
                        getResponse.Close();
                        resource.Dispose();
                    }
                    catch (Exception closeEx) when (closeEx.IsNotFatal())
                    {
                        log.Error($"PumpDataFromResourceToClient close failed: {closeEx}");
                    }
                }
                // Stopped is reached only here, after either exit path of the resource-to-client
                // pump.
                state = SessionState.Stopped;
            });
        }
    }
}
