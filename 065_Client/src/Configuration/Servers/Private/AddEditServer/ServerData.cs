/*
 * Holds a server's name and its address in the form shown to users, which is the host alone when
 * the URI uses its scheme's default port.
 */
namespace Client.Configuration.Servers.Private.AddEditServer
{
    using System;
    using System.Globalization;

    public class ServerData
    {
        public ServerData(string name, Uri uri)
        {
            this.Name = name;

            if (uri.IsDefaultPort)
            {
                this.AddressAndPort = uri.Host;
            }
            else
            {
                // For example, a URI with host srv and port 8080 gives "srv:8080", written with
                // invariant culture.
                this.AddressAndPort = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", uri.Host, uri.Port);
            }
        }

        public string Name { get; private set; }

        public string AddressAndPort { get; private set; }
    }
}
