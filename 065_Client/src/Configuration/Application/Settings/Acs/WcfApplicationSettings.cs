/*
 * Supplies connection limits and the session timeout to the communication layer from the
 * application's saved settings. Each property reads the settings again on every access, so later
 * reads pick up changed values.
 */
using System;
using Telvonex.ClientCommunication.Connection;
using Client.Properties;

namespace Client.Configuration.Application.Settings.Acs
{
    public class WcfApplicationSettings : IWcfApplicationSettings
    {
        public TimeSpan SessionTimeout
        {
            get
            {
                // With a debugger attached, the timeout is the fixed
                // WcfDefaultValues.DebugSessionTimeout. Otherwise the stored SessionTimeout counts
                // seconds, so a stored 600 becomes ten minutes.
                if (System.Diagnostics.Debugger.IsAttached)
                    return WcfDefaultValues.DebugSessionTimeout;
                else
                    return TimeSpan.FromSeconds(Client.Properties.Settings.Default.SessionTimeout);
            }
        }

        public int ReaderQuotasMaxArrayLength
        {
            get
            {
                return Client.Properties.Settings.Default.ReaderQuotas_MaxArrayLength;
            }
        }

        public int ReaderQuotasMaxDepth
        {
            get
            {
                return Client.Properties.Settings.Default.ReaderQuotas_MaxDepth;
            }
        }

        public int SerializerMaxItemsInObjectGraph
        {
            get
            {
                return Client.Properties.Settings.Default.Serializer_MaxItemsInObjectGraph;
            }
        }
    }
}
