namespace Telvonex.Net.Upnp
{
    #region File manifest
    /* Description:
     *      Auto-configuration of Internet gateway devices (ex. routers)
     *      See: http://www.upnp.org
     */
    #endregion

    using System;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Text;
    using System.Xml;
    using Telvonex.Core.Logging;
    using CA.Core.Threading;

    /// <summary>
    ///     Auto-configuration of Internet gateway devices (ex. routers)
    /// </summary>
    public class RouterConfigurator
    {
        /// <summary>Initializes a new instance of the <see cref="RouterConfigurator"/> class.</summary>
        private RouterConfigurator()
        {
        }

        /// <summary>The unicast response timeout.</summary>
        private const int UnicastTimeout = 2000;

        /// <summary>Gets or sets the adapter.</summary>
        public IPEndPoint Adapter { get; set; }

        /// <summary>
        /// Filled on first read of PortForwardRules and never refreshed, so later ForwardPort or
        /// delete calls are not reflected in it.
        /// </summary>
        private PortForwardRulesSet cachedPortforwardRules;

        /// <summary>Gets the service description URL.</summary>
        public Uri DescriptionUrl { get; private set; }

        /// <summary>
        ///     Gets the Uri for the event subscription of the port forwarding service.
        /// </summary>
        public Uri EventUrl { get; private set; }

        /// <summary>Gets the port forward rules.</summary>
        public PortForwardRulesSet PortForwardRules
        {
            // The first access makes one SOAP call per router entry and can be slow.
            get { return cachedPortforwardRules ?? (cachedPortforwardRules = GetForwardingRules()); }
        }

        /// <summary>
        ///     Gets the Uri for our 'forward entry'-'delete entry' port forwarding service.
        /// </summary>
        public Uri ServiceUrl { get; private set; }

        /// <summary>Discovers on all adapters.</summary>
        /// <returns>The routers on all eligible adapters.</returns>
        public static System.Collections.Generic.IList<RouterConfigurator> DiscoverOnAllAdapters()
        {
            // One discovery per adapter is started before any result is awaited, so the searches
            // run in parallel.
            var routerFuturesList = new System.Collections.Generic.List<Future<RouterConfigurator>>();

            var ipHelper = new IPAddressHelper();
            foreach (var info in ipHelper.LocalOperationalIpV4Addresses())
            {
                // Link-local addresses are skipped; only adapters with a routable IPv4 address are
                // searched.
                if (!ipHelper.IsLinkLocal(info.Address))
                {
                    // Copy of the loop variable so each lambda captures its own adapter address.
                    var info2 = info;
                    var routerDiscoveryFuture = new Future<RouterConfigurator>(
                        () => Discover(new IPEndPoint(info2.Address, 0))) { State = info };
                    routerFuturesList.Add(routerDiscoveryFuture);
                }
            }

            var routers = new System.Collections.Generic.List<RouterConfigurator>();
            foreach (var future in routerFuturesList)
            {
                RouterConfigurator routerConfigurator;
                try
                {
                    // Blocks until that adapter's discovery ends, at most the socket timeout for
                    // each silent wait plus any description fetches.
                    routerConfigurator = future.Get();
                }
                catch (System.IO.IOException)
                {
                    Log.Info("Could not perform discover. Future threw an IOException on adapter {0}.", ((UnicastIPAddressInformation)future.State).Address);
                    // An adapter that fails is skipped; the other adapters' results are still
                    // returned.
                    continue;
                }

                if (routerConfigurator != null)
                {
                    Log.Info("Found router {0}.", routerConfigurator);
                    routers.Add(routerConfigurator);
                }
            }
            return routers;
        }

        /// <summary>Discovers the specified search endpoint.</summary>
        /// <param name="searchEndpoint">The search endpoint.</param>
        /// <returns>RouterConfigurator.</returns>
        public static RouterConfigurator Discover(IPEndPoint searchEndpoint)
        {
            // This function is a bit low level and long, but it is the actual search for routers within range
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Broadcast is enabled on the socket before the multicast search is sent.
            socket.SetSocketOption(
                SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1); // Allow a broadcast send from it
            // Each Receive waits at most SocketTimeout (1500 ms); a wait with no reply ends the
            // search with null.
            socket.SetSocketOption(
                SocketOptionLevel.Socket,
                SocketOptionName.ReceiveTimeout,
                SocketTimeout); // Set a timeout on waiting for discover responses
            // Binding to the adapter's address sends the search out of that adapter; port 0 lets
            // the system choose a port.
            socket.Bind(searchEndpoint);

            // This is an M-SEARCH, Multicast Search for SSDP services
            byte[] query =
                Encoding.ASCII.GetBytes(
                    "M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: \"ssdp:discover\"\r\nST: upnp:rootdevice\r\nMX: 3\r\n\r\n");
            var server = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900);
            var receiveBuffer = new byte[BufferSize];

            // Send the search request, we 'blindly' send it three times, because there is no guarantee it will arrive the first time
            socket.SendTo(query, server);
            // SSDP runs over UDP and a datagram may be lost, so the same query is sent three
            // times.
            socket.SendTo(query, server);
            socket.SendTo(query, server);
            while (true)
            {
                int readBytes;
                try
                {
                    readBytes = socket.Receive(receiveBuffer);
                }
                catch (SocketException ex)
                {
                    // 10060 is the Windows socket timeout code that the receive timeout raises;
                    // any other socket error is thrown on.
                    if (ex.NativeErrorCode == 10060)
                    {
                        // Connection timed out. We are done and found no router
                        return null;
                    }
                    throw;
                }

                // A response was received, what follows is the location of the router's description document
                string resp = Encoding.ASCII.GetString(receiveBuffer, 0, readBytes);
                // Replies from other device types are skipped and the loop keeps reading until the
                // timeout.
                if (resp.Contains("upnp:rootdevice"))
                {
                    // Extract the location url from the response
                    string locationAndRest = resp.Substring(
                        resp.ToUpper(CultureInfo.InvariantCulture).IndexOf("LOCATION:", System.StringComparison.Ordinal) + 9);
                    // The URL ends at the first carriage return after the header; a Location
                    // header as the response's last line would not be found.
                    var locationUri = new Uri(locationAndRest.Substring(0, locationAndRest.IndexOf("\r", System.StringComparison.Ordinal)).Trim());

                    try
                    {
                        // A WebException here abandons only this device, and the loop goes on to
                        // wait for further replies.
                        RouterConfigurator router = GetRouter(locationUri);
                        Log.Debug("Investigating potential router at {0}.", locationUri);
                        if (router != null)
                        {
                            // Records which local adapter found the router.
                            router.Adapter = searchEndpoint;
                            return router;
                        }
                    }
                    catch (WebException)
                    {
                        // Timeout, or invalid response, no readBytes more responses, give up with this one.
                    }
                }
            }
        }

        /// <summary>Returns a <see cref="string" /> that represents this instance.</summary>
        /// <returns>A <see cref="string" /> that represents this instance.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Router<{0}>", ServiceUrl);
        }

        /// <summary>Forwards the port.</summary>
        /// <param name="clientAddress">The client address.</param>
        /// <param name="internalPort">The internal port.</param>
        /// <param name="externalPort">The external port.</param>
        /// <param name="protocol">The protocol.</param>
        /// <param name="description">The description.</param>
        /// <param name="leaseDuration">Duration of the lease.</param>
        public void ForwardPort(IPEndPoint clientAddress, int internalPort, int externalPort, ProtocolType protocol, string description, int leaseDuration)
        {
            // Create a SOAP request in the form the router expects (pretty much an RPC call)
            string func = "<u:AddPortMapping xmlns:u=\"urn:schemas-upnp-org:service:WANIPConnection:1\">" + "<NewRemoteHost></NewRemoteHost>" // This means all external hosts (or any host) can access this
                          + "<NewExternalPort>" + externalPort + "</NewExternalPort>" + "<NewProtocol>"
                          + protocol.ToString().ToUpperInvariant() + "</NewProtocol>" + "<NewInternalPort>"
                          + internalPort + "</NewInternalPort>" + "<NewInternalClient>" + clientAddress.Address
                          + "</NewInternalClient>" // The IP address receiving requests

                             // A value other than true only applies to similar entries (those having the same remote host IP Address, external port number, protocol, internal port number and internal client).
                          + "<NewEnabled>1</NewEnabled>" + "<NewPortMappingDescription>" + System.Security.SecurityElement.Escape(description)
                          + "</NewPortMappingDescription>" + "<NewLeaseDuration>" + leaseDuration
                          + "</NewLeaseDuration>" + "</u:AddPortMapping>";
            // A failed or rejected request surfaces as RouterException.
            SOAPRequest(ServiceUrl, func, "AddPortMapping");
        }

        /// <summary>Deletes the forwarding rule.</summary>
        /// <param name="rule">The rule.</param>
        public void DeleteForwardingRule(PortForwardRule rule)
        {
            // Create a SOAP request in the form the router expects (pretty much an RPC call)
            // The NewExternalPort + NewProtocol fields identifies the entry to remove
            string func = "<u:DeletePortMapping xmlns:u=\"urn:schemas-upnp-org:service:WANIPConnection:1\">"
                          + "<NewRemoteHost></NewRemoteHost>" // This means all hosts
                          + "<NewExternalPort>" + rule.ExternalPort + "</NewExternalPort>" + "<NewProtocol>"
                          + rule.NewProtocol + "</NewProtocol>" + "</u:DeletePortMapping>";
            SOAPRequest(ServiceUrl, func, "DeletePortMapping");
        }

        /// <summary>Gets the external IP address of the router.</summary>
        /// <returns>The router external IP.</returns>
        public IPAddress GetRouterExternalIP()
        {
            // Sends an xml formatted soap request for an external IP
            string func = "<u:GetExternalIPAddress xmlns:u=\"urn:schemas-upnp-org:service:WANIPConnection:1\">"
                          + "</u:GetExternalIPAddress>";
            XmlDocument xml = SOAPRequest(ServiceUrl, func, "GetExternalIPAddress");

            // Find the changed namespaces
            var xmlnsMan = new XmlNamespaceManager(xml.NameTable);
            // The response fields have no prefix, so the registered prefix is unused by the XPath
            // below.
            xmlnsMan.AddNamespace("tns", "urn:schemas-upnp-org:device-1-0");

            // Pull the response from the returned xml
            return IPAddress.Parse(xml.SelectSingleNode("//NewExternalIPAddress/text()", xmlnsMan).Value);
        }

        // Selects a single node from a given document and namespace, throws a RouterException if no match was found
        private static string SelectSingleNode(XmlNode document, string xpath, XmlNamespaceManager manager)
        {
            // Field names in responses have no namespace prefix, so the manager only serves any
            // prefixed paths.
            XmlNode node = document.SelectSingleNode(xpath, manager);
            if (node != null)
            {
                return node.Value;
            }
            Log.Info("Could not find matching expression for {0}.", xpath);
            // GetForwardingRules relies on this exception to detect the end of the mapping table.
            throw new RouterException(
                string.Format(CultureInfo.InvariantCulture, "Could not find matching expression for {0}", xpath));
        }

        // Sends a SOAP request to the specified service url for the specified function and parameters
        private static XmlDocument SOAPRequest(Uri url, string soap, string function)
        {
            // Create the SOAP request and insert the actual query that is being requested
            string req = "<?xml version=\"1.0\"?>"
                         + "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" "
                         + "s:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">" + "<s:Body>" + soap
                         + "</s:Body>" + "</s:Envelope>";
            try
            {
                // Create the request
                WebRequest r = WebRequest.Create(url);
                // 2000 ms applies to both the request and the response wait.
                r.Timeout = UnicastTimeout;
                r.Method = "POST";
                byte[] b = Encoding.UTF8.GetBytes(req);

                // Set the main headers (2 are not needed, there for example you speak with another url from the same router)
                r.Headers.Add("SOAPACTION", "\"urn:schemas-upnp-org:service:WANIPConnection:1#" + function + "\"");
                r.ContentType = "text/xml; charset=\"utf-8\"";
                r.ContentLength = b.Length;

                // The body must be written after ContentLength is set and before GetResponse.
                using (Stream reqStream = r.GetRequestStream())
                {
                    reqStream.Write(b, 0, b.Length);
                }

                // Handle and parse the response, throw an exception regarding failure on the router's part if it fails
                var resDoc = new XmlDocument { XmlResolver = null };
                using (WebResponse res = r.GetResponse())
                using (Stream resStream = res.GetResponseStream())
                {
                    resDoc.Load(resStream);
                }
                return resDoc;
            }
            catch (WebException ex)
            {
                // Router failures, including SOAP faults returned with an HTTP error status, are
                // all reported as this one exception type.
                throw new RouterException("No router response", ex);
            }
        }

        // Sets up the path and necessities for a router configuration instance
        private static RouterConfigurator GetRouter(Uri resp)
        {
            // Returns null, not an exception, when the description is not an internet gateway or
            // lacks the WANIPConnection service.
            var r = new RouterConfigurator { DescriptionUrl = resp };

            var response = new XmlDocument { XmlResolver = null };
            WebRequest request = WebRequest.Create(resp);
            request.Timeout = UnicastTimeout;
            // WebException is not caught here; Discover catches it and moves on to the next reply.
            response.Load(request.GetResponse().GetResponseStream());

            // Find the changed namespaces
            var xmlnsMan = new XmlNamespaceManager(response.NameTable);
            xmlnsMan.AddNamespace("tns", "urn:schemas-upnp-org:device-1-0");

            XmlNode deviceTypeNode = response.SelectSingleNode("//tns:device/tns:deviceType/text()", xmlnsMan);
            if (deviceTypeNode == null || !deviceTypeNode.Value.Contains("InternetGatewayDevice"))
            {
                // This wasn't the response we were looking for (we want a response form an internet gateway service)
                return null;
            }

            XmlNode controlUrlNode =
                response.SelectSingleNode(
                    "//tns:service[tns:serviceType=\"urn:schemas-upnp-org:service:WANIPConnection:1\"]/tns:controlURL/text()", 
                    xmlnsMan);
            if (controlUrlNode == null)
            {
                // The service we want isn't there
                return null;
            }

            XmlNode eventSubUrlNode =
                response.SelectSingleNode(
                    "//tns:service[tns:serviceType=\"urn:schemas-upnp-org:service:WANIPConnection:1\"]/tns:eventSubURL/text()", 
                    xmlnsMan);
            if (eventSubUrlNode == null)
            {
                // The service we want isn't there
                return null;
            }

            // Both URLs must resolve before the instance is returned, so ServiceUrl is never null
            // on a returned router.
            r.EventUrl = CombineUrls(resp, eventSubUrlNode.Value);
            r.ServiceUrl = CombineUrls(resp, controlUrlNode.Value);

            return r;
        }

        // Combines two Url's together, usually a baseurl and a relative one
        private static Uri CombineUrls(Uri url, string path)
        {
            // Absolute control URLs are used as given; otherwise the path is joined to the
            // description URL's scheme and host.
            if (Uri.IsWellFormedUriString(path, UriKind.Absolute))
            {
                return new Uri(path);
            }

            int p = url.ToString().IndexOf("://", System.StringComparison.Ordinal);
            p = url.ToString().IndexOf('/', p + 3);
            // A path without a leading slash would be glued straight onto the port.
            return new Uri(url.ToString().Substring(0, p) + path);
        }

        /// <summary>Reads all port forwarding entries from the router.</summary>
        /// <returns>
        /// A set of port forwarding rules registered at the router.
        /// </returns>
        private PortForwardRulesSet GetForwardingRules()
        {
            // Entries are read by index from 0 up until the router answers with an error.
            var set = new PortForwardRulesSet();
            var i = 0;
            while (true)
            {
                try
                {
                    // Request the current forward at i (first forward is 0, but is not guaranteed to exist)
                    string func =
                        "<u:GetGenericPortMappingEntry xmlns:u=\"urn:schemas-upnp-org:service:WANIPConnection:1\">"
                        + "<NewPortMappingIndex>" + i + "</NewPortMappingIndex>"
                        + "</u:GetGenericPortMappingEntry>";

                    XmlDocument doc = SOAPRequest(ServiceUrl, func, "GetGenericPortMappingEntry");
                    var docManager = new XmlNamespaceManager(doc.NameTable);
                    docManager.AddNamespace("tns", "urn:schemas-upnp-org:device-1-0");

                    // Extract the parameters of the set
                    string externalPortS = SelectSingleNode(doc, "//NewExternalPort/text()", docManager);
                    string internalPortS = SelectSingleNode(doc, "//NewInternalPort/text()", docManager);
                    string internalClientS = SelectSingleNode(doc, "//NewInternalClient/text()", docManager);
                    // Any missing field also ends the loop, so a single malformed entry silently
                    // stops the listing at that point.
                    string enabledS = SelectSingleNode(doc, "//NewEnabled/text()", docManager);
                    XmlNode descriptionNode = doc.SelectSingleNode("//NewPortMappingDescription", docManager);
                    string descriptionS = descriptionNode != null
                        ? descriptionNode.InnerText
                        : SelectSingleNode(doc, "//NewPortMappingDescription/text()", docManager);
                    string leaseTimeS = SelectSingleNode(doc, "//NewLeaseDuration/text()", docManager);
                    string protocolS = SelectSingleNode(doc, "//NewProtocol/text()", docManager);

                    // Create a new representing object
                    var newRule = new PortForwardRule
                    {
                        ClientIp = internalClientS,
                        Description = descriptionS,
                        Enabled = enabledS == "1",
                        ExternalPort = int.Parse(externalPortS, CultureInfo.InvariantCulture),
                        InternalPort = int.Parse(internalPortS, CultureInfo.InvariantCulture),
                        LeaseTime = int.Parse(leaseTimeS, CultureInfo.InvariantCulture),
                        NewProtocol = protocolS.ToUpper(CultureInfo.InvariantCulture)
                    };
                    Log.Debug("Created a new PortForwardRule object {0}", newRule);

                    // Add the new representing object to the set list, and query the router for the rule at i+1
                    set.Add(newRule);
                    // Only advances on success; any failure at index i is treated as the end of
                    // the table.
                    i++;
                }
                catch (RouterException)
                {
                    // Loop stops when we are unable to query for the port mapping at index i (no more entries)
                    break;
                }
            }
            // A router with no entries yields an empty set, not an exception.
            Log.Info("Returning result set with {0} PortForwardRules.", set.Count);
            return set;
        }

        // Server settings
        private const int BufferSize = 4096;
        /// <summary>
        /// Milliseconds; used as the receive timeout on the discovery socket.
        /// </summary>
        private const int SocketTimeout = 1500;
    }
}
