/*
 * Sends ONVIF SOAP requests to a device over WCF channels, picking HTTP or HTTPS transport and
 * Digest or username-token authentication from a per-URL cache. The public CallAsync overloads
 * check the URL and start CallInternalAsync on a long-running task. CallInternalAsync builds a
 * fresh channel factory and channel, runs the caller's delegate against the channel and then
 * closes it. On failure it clears the cached mode for the URL and maps WCF, HTTP and SOAP fault
 * errors to ONVIF exceptions. An authorization fault under Digest, or a bare
 * MessageSecurityException, stores UserNameToken in the cache and repeats the call, flagged so
 * that a second failure without a fault subcode ends as UnauthorizedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Onvif.Common.ServiceCommunication.UsernameToken;
using Telvonex.Onvif.Events;

namespace Telvonex.Onvif.Common.ServiceCommunication.Private
{
    /// <summary>
    /// T is the WCF service contract; channels created from it are cast to IClientChannel for
    /// closing and aborting, so T must be an interface that ChannelFactory can proxy.
    /// </summary>
    internal class OnvifService<T> : IOnvifService<T>
    {
        /// <summary>
        /// These three limits go onto both the HTTP and HTTPS transports; WCF rejects a response
        /// larger than MaxReceivedMessageSize with a CommunicationException, which ends in the
        /// CommunicationException branch of CallInternalAsync.
        /// </summary>
        private const long MaxReceivedMessageSize = 1048576; // 1MB
        private const int MaxBufferSize = 1048576; // 1MB
        private const int MaxBufferPoolSize = 1048576; // 1MB
        /// <summary>
        /// Maps a service URL to its authentication mode. Each attempt reads it once, any non-fatal
        /// failure removes the entry, and the username-token retry writes UserNameToken back before
        /// calling again.
        /// </summary>
        private readonly IAuthenticationModeCacheService authenticationModeCacheService;
        private readonly IHttpsValidationService httpsValidationService;
        /// <summary>
        /// Turns the XML body of a failed HTTP response into a SoapFault; only TryGetSoapFault uses
        /// it.
        /// </summary>
        private readonly IOnvifXmlErrorParser onvifXmlErrorParser;
        /// <summary>
        /// Used by every overload that takes no sendTimeout; it becomes the binding's SendTimeout.
        /// </summary>
        private readonly TimeSpan defaultSendTimeout = TimeSpan.FromSeconds(60);
        private readonly SoapFault unauthorizedSoapFault = new SoapFault(new SoapFaultCode("Sender", null), new SoapFaultCode("NotAuthorized", null), null, null, null);


        public OnvifService(IAuthenticationModeCacheService authenticationModeCacheService, IHttpsValidationService httpsValidationService, IOnvifXmlErrorParser onvifXmlErrorParser)
        {
            this.authenticationModeCacheService = authenticationModeCacheService;
            this.httpsValidationService = httpsValidationService;
            this.onvifXmlErrorParser = onvifXmlErrorParser;
            
        }

        public Task<TResult> CallAsync<TResult>(OnvifDevice device, Func<T, TResult> function, Uri url, CancellationToken ct)
        {
            ThrowIfUriIsNull(url);
            return CallFunctionAsync(device, function, url, null, defaultSendTimeout, ct);
        }
        
        /// <summary>
        /// The only overload that lets the caller set the send timeout; the others use
        /// defaultSendTimeout.
        /// </summary>
        public Task<TResult> CallAsync<TResult>(OnvifDevice device, Func<T, TResult> function, Uri url, IReadOnlyList<EndpointReferenceParameter> referenceParameters, TimeSpan sendTimeout, CancellationToken ct)
        {
            ThrowIfUriIsNull(url);
            return CallFunctionAsync(device, function, url, referenceParameters, sendTimeout, ct);
        }
        
        /// <summary>
        /// The action overloads go through CallActionAsync, which wraps the action so it shares the
        /// function path.
        /// </summary>
        public Task CallAsync(OnvifDevice device, Action<T> action, Uri url, CancellationToken ct)
        {
            ThrowIfUriIsNull(url);
            return CallActionAsync(device, action, url, null, defaultSendTimeout, ct);
        }

        public Task CallAsync(OnvifDevice device, Action<T> action, Uri url, IReadOnlyList<EndpointReferenceParameter> referenceParameters, CancellationToken ct)
        {
            ThrowIfUriIsNull(url);
            return CallActionAsync(device, action, url, referenceParameters, defaultSendTimeout, ct);
        }
        
        /// <summary>
        /// CallInternalAsync does no await before the channel call, so the blocking WCF request
        /// runs on the thread started here. StartNew with an async lambda yields a task of a task,
        /// which Unwrap flattens; passing ct to StartNew means an already cancelled token stops the
        /// delegate from starting.
        /// </summary>
        private Task<TResult> CallFunctionAsync<TResult>(OnvifDevice onvifDevice, Func<T, TResult> function, Uri url, IReadOnlyList<EndpointReferenceParameter> referenceParameters, TimeSpan sendTimeout, CancellationToken ct)        
        {
            // Will force task to run despite thread pool exhaustion.
            return Task.Factory
                .StartNew(() => CallInternalAsync(onvifDevice, function, url, referenceParameters, sendTimeout, ct), ct, TaskCreationOptions.LongRunning, TaskScheduler.Default)
                .WithCancellation(ct)
                .Unwrap();
        }
        
        private Task CallActionAsync(OnvifDevice device, Action<T> action, Uri url, IReadOnlyList<EndpointReferenceParameter> referenceParameters, TimeSpan sendTimeout, CancellationToken ct)
        {
            // The action is wrapped as a function returning a placeholder object so both paths
            // share CallInternalAsync. That path must not hit the null check that raises "Response
            // is missing".
            Func<T, object?> callFunction = i =>
            {
                action(i);
                return new object();
            };

            return Task.Factory
                .StartNew(async () => await CallInternalAsync(device, callFunction, url, referenceParameters, sendTimeout, ct), ct, TaskCreationOptions.LongRunning, TaskScheduler.Default)
                .WithCancellation(ct)
                .Unwrap();
        }
        
        /// <summary>
        /// Runs one attempt and may call itself once more through CallWithUserNameTokenAsync. That
        /// nested attempt runs inside this method's catch block, so this method's finally runs only
        /// after the nested attempt ends.
        /// </summary>
        private async Task<TResult> CallInternalAsync<TResult>(OnvifDevice device, Func<T, TResult> function, Uri url, IReadOnlyList<EndpointReferenceParameter> referenceParameters, TimeSpan sendTimeout, CancellationToken ct, bool hasPreviousAuthenticationError = false)
        {
            // Read at the start of each attempt, so a retry picks up the UserNameToken value just
            // stored by CallWithUserNameTokenAsync.
            var authenticationMode = authenticationModeCacheService.Get(url);

            try
            {
                // FindServicePoint returns the ServicePoint shared by every request to the same
                // scheme, host and port, so this setting also applies to other calls to that host
                // while this one runs; the finally block turns it back on.
                ToggleExpect100Continue(url, false);
                using (var channelFactory = CreateChannelFactory(url, referenceParameters, device.Protocol, authenticationMode, sendTimeout))
                {
                    
                    Log.Debug($"Calling {url} using {device.Protocol} {authenticationMode}");
                    // With a null credential the channel is created with no credentials
                    // configured.
                    var service = CreateChannel(authenticationMode, device.Credential, channelFactory);

                    // Cancelling ct aborts the channel, which surfaces as
                    // CommunicationObjectAbortedException and is turned back into cancellation
                    // below. A token already cancelled runs the abort at once, and disposing the
                    // registration after the call keeps a later cancel from touching this channel.
                    using (ct.Register(() => AbortChannel(service)))
                    {
                        var returnValue = HandleClientCall(function, service);
                        Log.Debug($"Call to {url} success: {returnValue}");
                        // A null result counts as an error response. The action path returns a
                        // placeholder object from its wrapper, so it does not end here.
                        return returnValue ?? throw new OnvifResponseException("Response is missing");
                    }
                }
            }
            catch (ArgumentException argumentException)
            {
                // Catches any ArgumentException from the try block, including ones raised by the
                // caller's delegate or while building the factory, and reports it as a parse
                // failure; the non-fatal handler below never sees it.
                throw new OnvifResponseException(argumentException, "Failed to parse response");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Debug($"Handling exception: {e.GetType().Name}:{e.Message}");

                // Runs for every non-fatal failure, so the next call for this URL starts with no
                // cached mode unless a username-token retry below stores one again.
                authenticationModeCacheService.Remove(url);

                // CommunicationObjectAbortedException, FaultException and
                // EndpointNotFoundException all derive from CommunicationException, so each is
                // tested before the general CommunicationException branch that would otherwise
                // take them.
                if (e is CommunicationObjectAbortedException)
                {
                    Log.Debug($"Call to {url} aborted: {e.Message}");
                    // When the abort came from the cancellation registration, this turns it into
                    // OperationCanceledException instead of a response error.
                    ct.ThrowIfCancellationRequested();
                    throw new OnvifResponseException(e, $"Call to {url} aborted");
                }
                
                if (e is FaultException faultException)
                {
                    Log.Debug($"Call to {url} failed - FaultException: {e.Message}");
                    ct.ThrowIfCancellationRequested();
                    if (faultException.Code?.SubCode != null)
                    {
                        // An authorization subcode under Digest goes to the username-token retry;
                        // under any other mode it is final. Example: subcode FailedAuthentication
                        // with Digest retries, and with UserNameToken throws
                        // UnauthorizedException.
                        if (HasNotAuthorizedFault(faultException.Code?.SubCode.Name))
                        {
                            if (authenticationMode == OnvifAuthenticationMode.Digest)
                            {
                                return await CallWithUserNameTokenAsync(device, function, url, referenceParameters, sendTimeout, ct, true);
                            }
                            throw new UnauthorizedException(e, "The client is unauthorized to access {0}", url);
                        }
                    }
                    else if (hasPreviousAuthenticationError)
                    {
                        // A fault without a subcode on the retried attempt is reported as
                        // unauthorized instead of as a plain fault.
                        Log.Warn($"SOAP response was null. {faultException}");
                        throw new UnauthorizedException(e, "The client is unauthorized to access {0}", url);
                    }

                    // Any other SOAP fault becomes an OnvifResponseException carrying its code and
                    // reason.
                    MessageFault soapFault = faultException.CreateMessageFault();
                    if (soapFault.HasDetail)
                    {
                        var reader = soapFault.GetReaderAtDetailContents();
                        // Only the first element of the detail is kept, keyed by its element name
                        // with its inner XML as the value.
                        var errorDetails = new Dictionary<string, string> { { reader.Name, reader.ReadInnerXml() } };
                        throw new OnvifResponseException(faultException, faultException.Code, faultException.Reason.ToString(), errorDetails);
                    }

                    throw new OnvifResponseException(faultException, faultException.Code, faultException.Reason.ToString());
                }

                if (e is EndpointNotFoundException)
                {
                    // Checked before the CommunicationException branch, which would otherwise
                    // report it as a plain connection failure.
                    throw new ConnectionException(e, "Endpoint is not found on {0}", url);
                }

                if (e is CommunicationException ce)
                {
                    SoapFault? soapFault = null;
                    soapFault = TryGetSoapFault(ce);

                    if (soapFault?.SubCode != null)
                    {
                        Log.Debug($"SOAP fault with sub code: {soapFault.SubCode.Name}");
                        if (ShouldTryUserNameToken(soapFault.SubCode.Name, authenticationMode))
                        {
                            return await CallWithUserNameTokenAsync(device, function, url, referenceParameters, sendTimeout, ct, true);
                        }

                        RemoveFromAuthenticationModeCacheIfInvalid(soapFault.SubCode.Name, authenticationMode, url);
                    }
                    else
                    {
                        // No subcode on the retried attempt means username token also failed, so
                        // no further retry is attempted.
                        if (hasPreviousAuthenticationError)
                        {
                            Log.Warn($"SOAP response was null. {ce}");
                            throw new UnauthorizedException(e, "The client is unauthorized to access {0}", url);
                        }

                        // A message security failure with no fault subcode triggers the
                        // username-token retry whatever the current mode is, including
                        // UserNameToken, because hasPreviousAuthenticationError is still false on
                        // the first attempt.
                        if (e is MessageSecurityException)
                        {
                            return await CallWithUserNameTokenAsync(device, function, url, referenceParameters, sendTimeout, ct, true);
                        }
                    }

                    // A TLS authentication failure nested inside a SecurityNegotiationException is
                    // reported as a trust problem instead of a connection error.
                    if (e is SecurityNegotiationException && e.InnerException is WebException webEx && webEx.InnerException is AuthenticationException authenticationException)
                    {
                        Log.Debug($"Authentication failed when calling {url}: {authenticationException.Message}");
                        throw new OnvifNoTrustException(authenticationException, "Unauthenticated call to {0}", url);
                    }

                    Log.Debug($"Call to {url} failed - CommunicationException: {ce.Message}");
                    ct.ThrowIfCancellationRequested();
                    // At this point the response body has already been read by TryGetSoapFault, so
                    // CreateOnvifException uses the parsed fault and the HTTP status.
                    throw CreateOnvifException(soapFault, ce, url);
                }
                
                // TimeoutException is not a CommunicationException, so it gets its own branch and
                // becomes a connection error.
                if (e is TimeoutException)
                {
                    Log.Debug($"Call to {url} failed - TimeoutException: {e.Message}");
                    ct.ThrowIfCancellationRequested();
                    throw new ConnectionException(e, "Timeout when trying to connect to {0}", url);
                }
                // Any other non-fatal exception is rethrown unchanged with its original stack.
                throw;

            }
            finally
            {
                // Runs on success, on failure and after a nested retry, so the service point is
                // always left with Expect: 100-continue turned back on.
                ToggleExpect100Continue(url, true);
            }
        }

        /// <summary>
        /// Acts only when the attempt already used UserNameToken and the subcode is an
        /// authorization failure.
        /// </summary>
        private void RemoveFromAuthenticationModeCacheIfInvalid(string faultSubCode, OnvifAuthenticationMode authenticationMode, Uri url)
        {
            if (ShouldRemoveDeviceFromCache(faultSubCode, authenticationMode))
            {
                authenticationModeCacheService.Remove(url);
            }
        }

        /// <summary>
        /// Credentials are set before CreateChannel because creating the channel opens the factory,
        /// after which its behaviors and credentials can no longer be changed.
        /// </summary>
        private T CreateChannel(OnvifAuthenticationMode authenticationMode, NetworkCredential credentials, ChannelFactory<T> channelFactory)
        {
            ConfigureEndpointCredentials(authenticationMode, credentials, channelFactory);

            return channelFactory.CreateChannel();
        }

        /// <summary>
        /// Abort tears the channel down at once without waiting for the call in flight, which makes
        /// that call fail with CommunicationObjectAbortedException.
        /// </summary>
        private static void AbortChannel(T service)
        {
            var channel = (IClientChannel)service;
            channel.Abort();
        }

        /// <summary>
        /// A new factory is built for each attempt, so a retry in another authentication mode gets
        /// its own binding and credentials.
        /// </summary>
        private static ChannelFactory<T> CreateChannelFactory(Uri url, IEnumerable<EndpointReferenceParameter>? referenceParameters, OnvifProtocolMode protocolMode, OnvifAuthenticationMode authenticationMode, TimeSpan sendTimeout)
        {
            var binding = CreateTransportBinding(protocolMode, authenticationMode, sendTimeout);
            var endpointAddress = GetEndpointAddress(url, referenceParameters);
            return new ChannelFactory<T>(binding, endpointAddress);
        }

        private static bool ShouldRemoveDeviceFromCache(string subCodeValue, OnvifAuthenticationMode authenticationMode)
        {
            return authenticationMode == OnvifAuthenticationMode.UserNameToken && HasNotAuthorizedFault(subCodeValue);
        }

        /// <summary>
        /// Also reached from the MessageSecurityException path, not only after a Digest failure.
        /// The cache write must come first because CallInternalAsync reads the mode from the cache.
        /// </summary>
        private async Task<TResult> CallWithUserNameTokenAsync<TResult>(OnvifDevice device, Func<T, TResult> function, Uri url, IReadOnlyList<EndpointReferenceParameter>? referenceParameters, TimeSpan sendTimeout, CancellationToken ct, bool hasPreviousAuthenticationError = false)
        {
            Log.Debug("Failed to connect with digest. Using user name token for {0}", url);
            authenticationModeCacheService.AddOrUpdate(url, OnvifAuthenticationMode.UserNameToken);
            return await CallInternalAsync(device, function, url, referenceParameters, sendTimeout, ct, hasPreviousAuthenticationError);
        }

        /// <summary>
        /// True only for an authorization subcode while not already using UserNameToken, so
        /// username token is never retried through this test.
        /// </summary>
        private static bool ShouldTryUserNameToken(string subCodeValue, OnvifAuthenticationMode authenticationMode)
        {
            return HasNotAuthorizedFault(subCodeValue) && authenticationMode != OnvifAuthenticationMode.UserNameToken;
        }

        /// <summary>
        /// The SOAP request itself happens inside the delegate. If the delegate throws, the close
        /// is skipped and the exception reaches CallInternalAsync. Close failures after a result
        /// are logged and the channel aborted, so the result is still returned.
        /// </summary>
        private static TResult? HandleClientCall<TResult>(Func<T, TResult> function, T service)
        {
            TResult? result = function(service);

            var clientChannel = (IClientChannel)service;

            try
            {
                // Closing a faulted channel would throw, so a faulted channel is left as it is.
                if (clientChannel.State != CommunicationState.Faulted)
                {
                    clientChannel.Close();
                }
            }
            catch (CommunicationObjectFaultedException e)
            {
                Log.Warn(e.Message);
                clientChannel.Abort();
            }
            catch (TimeoutException te)
            {
                Log.Warn(te.Message);
                clientChannel.Abort();
            }

            return result;
        }

        /// <summary>
        /// Each reference parameter becomes an address header, which WCF sends as a SOAP header on
        /// every message of the channel; an empty list gives the same address as null.
        /// </summary>
        private static EndpointAddress GetEndpointAddress(Uri url, IEnumerable<EndpointReferenceParameter>? referenceParameters)
        {
            if (referenceParameters == null)
                return new EndpointAddress(url);

            var builder = new EndpointAddressBuilder(new EndpointAddress(url));
            foreach (var r in referenceParameters)
                builder.Headers.Add(AddressHeader.CreateAddressHeader(r.Name, r.ParameterNamespace, r.Value));

            return builder.ToEndpointAddress();
        }

        private static void ConfigureEndpointCredentials(OnvifAuthenticationMode onvifAuthenticationMode, NetworkCredential credentials, ChannelFactory<T> channelFactory)
        {
            // A null credential leaves the factory with no credentials, so the call goes out
            // unauthenticated.
            if (credentials == null)
                return;

            switch (onvifAuthenticationMode)
            {
                case OnvifAuthenticationMode.Digest:
                    ConfigureEndpointDigestCredentials(credentials, channelFactory);
                    break;
                case OnvifAuthenticationMode.UserNameToken:
                    ConfigureEndpointUserNameTokenCredentials(credentials, channelFactory);
                    break;
                default:
                    Asserter.Fail("Unsupported authentication mode: {0}", onvifAuthenticationMode);
                    break;
            }
        }

        /// <summary>
        /// The ClientCredentials behavior is taken off the endpoint so the added
        /// SoapSecurityHeaderBehavior is what supplies the username and password.
        /// </summary>
        private static void ConfigureEndpointUserNameTokenCredentials(NetworkCredential? credentials, ChannelFactory<T> channelFactory)
        {
            Parameter.RequiresNotNull(credentials);

            var soapSecurityHeaderBehavior = new SoapSecurityHeaderBehavior(credentials.UserName, credentials.Password);
            channelFactory.Endpoint.EndpointBehaviors.Remove(typeof(ClientCredentials));
            channelFactory.Endpoint.EndpointBehaviors.Add(soapSecurityHeaderBehavior);
        }

        private static void ConfigureEndpointDigestCredentials(NetworkCredential? credentials, ChannelFactory<T> channelFactory)
        {
            Parameter.RequiresNotNull(credentials);
            Parameter.RequiresNotNull(channelFactory.Credentials);


            // The credential is set both as the HTTP Digest credential and as the UserName
            // credential so either transport path can find it.
            channelFactory.Credentials.HttpDigest.ClientCredential = credentials;
            // Mono's HTTP transport takes the Digest user from the UserName credential instead.
            channelFactory.Credentials.UserName.UserName = credentials.UserName;
            channelFactory.Credentials.UserName.Password = credentials.Password;
            // Disables interactive credential prompts, and the impersonation level is the one the
            // Digest credential is allowed to use.
            channelFactory.Credentials.SupportInteractive = false;
            channelFactory.Credentials.HttpDigest.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
        }

        private static void ToggleExpect100Continue(Uri url, bool enableExpectContinue)
        {
            var uriBuilder = new UriBuilder(url.Scheme, url.Host, url.Port);
            var servicePoint = ServicePointManager.FindServicePoint(uriBuilder.Uri);
            servicePoint.Expect100Continue = enableExpectContinue;
        }

        private static Binding CreateTransportBinding(OnvifProtocolMode onvifProtocolMode, OnvifAuthenticationMode onvifAuthenticationMode, TimeSpan sendTimeout)
        {
            // Every call uses SOAP 1.2 with WS-Addressing 1.0 and UTF-8, whatever the protocol
            // mode.
            var messageEncoding = new TextMessageEncodingBindingElement(MessageVersion.Soap12WSAddressing10, Encoding.UTF8);

            switch (onvifProtocolMode)
            {
                case OnvifProtocolMode.Http:
                    return CreateTransportBindingHttp(messageEncoding, onvifAuthenticationMode, sendTimeout);                    
                case OnvifProtocolMode.Https:
                    return CreateTransportBindingHttps(messageEncoding, onvifAuthenticationMode, sendTimeout);
                default:
                    throw Asserter.FailException("Unsupported onvif protocol mode: {0}", onvifProtocolMode);
            }
        }

        private static Binding CreateTransportBindingHttps(TextMessageEncodingBindingElement messageEncoding, OnvifAuthenticationMode onvifAuthenticationMode, TimeSpan sendTimeout)
        {
            // Keep-alive is off, so each call opens a new connection. Only Digest mode sets an
            // HTTP authentication scheme; username-token mode leaves the transport default and
            // authenticates in the SOAP header.
            var transport = new HttpsTransportBindingElement()
            {
                MaxReceivedMessageSize = MaxReceivedMessageSize,
                MaxBufferSize = MaxBufferSize,
                MaxBufferPoolSize = MaxBufferPoolSize,
                KeepAliveEnabled = false
            };

            if (onvifAuthenticationMode == OnvifAuthenticationMode.Digest)
            {
                transport.AuthenticationScheme = AuthenticationSchemes.Digest;
            }
            

            return new CustomBinding(messageEncoding, transport) { SendTimeout = sendTimeout };
        }

        private static Binding CreateTransportBindingHttp(TextMessageEncodingBindingElement messageEncoding, OnvifAuthenticationMode onvifAuthenticationMode, TimeSpan sendTimeout)
        {
            // Same settings as the HTTPS binding, only over plain HTTP.
            var transport = new HttpTransportBindingElement()
            {
                MaxReceivedMessageSize = MaxReceivedMessageSize,
                MaxBufferSize = MaxBufferSize,
                MaxBufferPoolSize = MaxBufferPoolSize,
                KeepAliveEnabled = false
            };

            if (onvifAuthenticationMode == OnvifAuthenticationMode.Digest)
            {
                transport.AuthenticationScheme = AuthenticationSchemes.Digest;
            }


            return new CustomBinding(messageEncoding, transport) { SendTimeout = sendTimeout };
        }

        /// <summary>
        /// Only HTTP protocol errors are examined further. Example: 401 gives UnauthorizedException
        /// even if a fault was parsed; 400 or 500 with a parsed fault gives the transformed fault;
        /// 500 without one, or any other status, gives ConnectionException.
        /// </summary>
        private static Exception CreateOnvifException(SoapFault? soapFault, CommunicationException e, Uri url)
        {
            if (e.InnerException is WebException we && we.Status == WebExceptionStatus.ProtocolError)
            {
                // Response is set for ProtocolError; its body was already read by TryGetSoapFault,
                // and only the status code is used here.
                using var response = (HttpWebResponse)we.Response!;

                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                    {
                        return new UnauthorizedException(e, "The client is unauthorized to access {0}", url);
                    }
                    case HttpStatusCode.BadRequest:
                    case HttpStatusCode.InternalServerError:
                    {
                        return soapFault == null ? new ConnectionException(e, "Could not connect to {0}", url) : GetTransformedOnvifException(soapFault, url);
                    }
                    default:
                    {
                        return new ConnectionException(e, "Could not connect to {0}", url);
                    }
                }
            }

            return new ConnectionException(e, "Could not connect to {0}", url);

        }

        /// <summary>
        /// Rebuilds a FaultException from the parsed fault so the ONVIF exception carries it as
        /// inner exception. An ArgumentException from the conversion is thrown as a parse failure
        /// instead of returned.
        /// </summary>
        private static Exception GetTransformedOnvifException(SoapFault soapFault, Uri url)
        {
            // A missing reason becomes an empty string so FaultReason gets a value.
            var soapReason = soapFault.Reason ?? string.Empty;
            try
            {
                FaultCode faultCode = Converter.ConvertToFaultCode(soapFault);
                var faultException = new FaultException(new FaultReason(soapReason), faultCode);

                if (soapFault.SubCode != null && HasNotAuthorizedFault(soapFault.SubCode.Name))
                {
                    return new UnauthorizedException(faultException, "The client is unauthorized to access {0}", url);
                }

                return new OnvifResponseException(faultException, faultCode, soapReason, soapFault.Details);
            }
            catch (ArgumentException argumentException)
            {
                throw new OnvifResponseException(argumentException, "Failed to parse response");
            }
        }
        /// <summary>
        /// Matches exact, case-sensitive local names only; any other subcode, including null, is
        /// not treated as an authorization failure.
        /// </summary>
        private static bool HasNotAuthorizedFault(string subCodeValue)
        {
            return subCodeValue == "NotAuthorized"
                   || subCodeValue == "FailedAuthentication"
                   || subCodeValue == "UserNotAuthorized"
                   || subCodeValue == "OperationProhibited";
        }

        /// <summary>
        /// Returns null unless the CommunicationException wraps a WebException with a response. An
        /// unreadable or empty body, or one the parser cannot turn into a fault, falls back to
        /// DefaultSoapFault by status code.
        /// </summary>
        private SoapFault? TryGetSoapFault(CommunicationException communicationException)
        {
            if (communicationException.InnerException is not WebException we) return null;

            var httpWebResponse = (HttpWebResponse?)we.Response;
            if (httpWebResponse == null)
            {
                Log.Debug("HTTP response is null");
                return null;
            }

            // Declared before the try so the OnvifException handler can log whatever body text was
            // read.
            var xmlError = string.Empty;

            try
            {
                // Reading consumes the response stream, so no later step can read the body again.
                using var stream = httpWebResponse.GetResponseStream();
                if (stream == null || !stream.CanRead)
                {
                    return DefaultSoapFault(httpWebResponse.StatusCode);
                }

                using var streamReader = new StreamReader(stream, Encoding.UTF8);
                xmlError = streamReader.ReadToEnd();
                if (string.IsNullOrEmpty(xmlError))
                {
                    return DefaultSoapFault(httpWebResponse.StatusCode);
                }

                var soapFault = onvifXmlErrorParser.Parse(xmlError);
                if (soapFault == null)
                {
                    return DefaultSoapFault(httpWebResponse.StatusCode);
                }

                Log.Debug("HTTP response status code: {0} subcode: {1} reason: {2}", httpWebResponse.StatusCode, soapFault.SubCode?.Name, soapFault.Reason);
                return soapFault;
            }
            catch (OnvifException e)
            {
                // A parser failure is logged with the raw body and treated like an empty body.
                return ExceptionSoapFault(e, xmlError, httpWebResponse);
            }
            catch(System.Net.WebException e)
            {
                Log.Warn($"Exception thrown when trying to read from HttpWebResponseStream {e}");
                return null;
            }
        }

        private SoapFault? DefaultSoapFault(HttpStatusCode statusCode)
        {
            if (statusCode.Equals(HttpStatusCode.Unauthorized))
            {
                var result = unauthorizedSoapFault;
                Log.Debug("HTTP response default status code: {0} subcode: {1}", statusCode, result?.SubCode?.Name);
                return result;
            }

            Log.Debug("HTTP response default status code: {0}", statusCode);
            return null;
        }

        private SoapFault? ExceptionSoapFault(Exception e, string xmlError, HttpWebResponse httpWebResponse)
        {
            Log.Warn("HTTP response exception: {0} {1}: {2}", e.GetType(), e.Message, xmlError);
            return DefaultSoapFault(httpWebResponse.StatusCode);
        }

        /// <summary>
        /// Throws ConnectionException synchronously, before any task is started, so a null URL
        /// never reaches the channel code.
        /// </summary>
        private void ThrowIfUriIsNull(Uri? uri)
        {
            if (uri == null)
            {
                Log.Warn("Unable to perform ONVIF call because URL is null.");
                throw new ConnectionException("URL is null");
            }
        }
    }
}
