/*
 * Supplies the session timeout and the WCF message limits to the communication layer. Each getter
 * reads the application's saved Properties.Settings defaults every time it is called instead of
 * caching them, so a changed setting takes effect on the next read.
 */
namespace Client.Configuration.Application.Settings.Acm
{
    using System;
    using System.Diagnostics;

    using Telvonex.ClientCommunication.Connection;


    public class WcfApplicationSettings : IWcfApplicationSettings
    {
        public TimeSpan SessionTimeout
        {
            get
            {
                // With a debugger attached, the configured value is ignored and the fixed debug
                // timeout from WcfDefaultValues is returned instead.
                if (Debugger.IsAttached)
                {
                    return WcfDefaultValues.DebugSessionTimeout;
                }

                // The stored setting is a count of seconds, so a stored value of 90 gives a
                // timeout of one minute thirty seconds.
                return TimeSpan.FromSeconds(Properties.Settings.Default.SessionTimeout);
            }
        }

        public int ReaderQuotasMaxArrayLength
        {
            get
            {
                return Properties.Settings.Default.ReaderQuotas_MaxArrayLength;
            }
        }

        public int ReaderQuotasMaxDepth
        {
            get
            {
                return Properties.Settings.Default.ReaderQuotas_MaxDepth;
            }
        }

        public int SerializerMaxItemsInObjectGraph
        {
            get
            {
                return Properties.Settings.Default.Serializer_MaxItemsInObjectGraph;
            }
        }
    }
}
