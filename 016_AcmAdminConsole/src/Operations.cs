/*
 * Writes single server settings through the registry accessor that ConsoleRegistry shares, with
 * one thin static method per setting. Each method passes its typed value on unchanged, except
 * SetProxyType, which stores the enum as its integer value. ConsoleRegistry.Initialize must run
 * first, because Server is null until then; Program.Main calls it before it handles any option.
 */
using AcmAdminConsole.RegistryAccess;
using Telvonex.Net;

namespace AcmAdminConsole
{
    public static class Operations
    {
        /// <summary>
        /// Takes an int that is already parsed; ServiceSettings.SetPort does the string parsing and
        /// rejects text that isn't a number.
        /// </summary>
        public static void SetServerPortNumber(int port)
        {
            ConsoleRegistry.Server.SetPortNumberBase(port);
        }

        public static void SetServerFriendlyName(string serverFriendlyName)
        {
            ConsoleRegistry.Server.SetServerFriendlyName(serverFriendlyName);
        }

        public static void SetProxyType(ProxyType proxyType)
        {
            // The enum is stored as its underlying int, so renumbering or reordering ProxyType
            // members would change what stored values mean.
            ConsoleRegistry.Server.SetProxyType((int)proxyType);
        }

        public static void SetProxyHost(string proxyHost)
        {
            ConsoleRegistry.Server.SetProxyHost(proxyHost);
        }

        public static void SetProxyPort(int proxyPort)
        {
            ConsoleRegistry.Server.SetProxyPort(proxyPort);
        }

        public static void SetProxyExceptions(string proxyExceptions)
        {
            ConsoleRegistry.Server.SetProxyExceptions(proxyExceptions);
        }

        public static void SetProxyBypassLocals(bool proxyBypassLocals)
        {
            ConsoleRegistry.Server.SetProxyBypassLocals(proxyBypassLocals);
        }

        public static void SetBackupCount(int backupCount)
        {
            ConsoleRegistry.Server.SetBackupCount(backupCount);
        }

        public static void SetBackupDirectory(string backupDirectory)
        {
            ConsoleRegistry.Server.SetBackupDirectory(backupDirectory);
        }


        public static void SetUseWebServices(bool useWebServices)
        {
            ConsoleRegistry.Server.SetUseWebServices(useWebServices);
        }

        public static void SetUseSsl(bool useSsl)
        {
            ConsoleRegistry.Server.SetUseSsl(useSsl);
        }

        public static void SetUseMetadataExchange(bool useMetadataExchange)
        {
            ConsoleRegistry.Server.SetUseMetadataExchange(useMetadataExchange);
        }

        public static void SetWebServicePort(int webServicePort)
        {
            ConsoleRegistry.Server.SetWebServicePort(webServicePort);
        }
    }
}
