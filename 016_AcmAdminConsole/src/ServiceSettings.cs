/*
 * Turns raw option strings from the command line into typed values and passes them to Operations.
 * It returns false when a value can't be parsed, so Main can report the failure and exit. Integers
 * go through int.TryParse and flags through bool.TryParse, which accepts only 'true' or 'false' in
 * any letter case. Setters that take text pass it on unchecked and always return true.
 */
using System;
using Telvonex.Net;

namespace AcmAdminConsole
{
    static class ServiceSettings
    {
        internal static bool SetPort(string value)
        {
            int portNumber;
            // int.TryParse rejects null, empty, non-numeric or overflowing input: '8080' gives
            // 8080, '99999999999' fails. No port range check happens here.
            if (!int.TryParse(value, out portNumber))
                return false;

            Operations.SetServerPortNumber(portNumber);
            return true;
        }

        internal static bool SetName(string value)
        {
            Operations.SetServerFriendlyName(value);
            return true;
        }

        internal static bool SetProxyAddress(string address)
        {
            Operations.SetProxyHost(address);
            return true;
        }

        internal static bool SetProxyPort(string value)
        {
            // A null or empty value counts as success and leaves the stored proxy port untouched.
            if (!String.IsNullOrEmpty(value))
            {
                int port;
                if (!int.TryParse(value, out port))
                    return false;

                Operations.SetProxyPort(port);
            }
            return true;
        }

        internal static bool SetBypassProxy(string value)
        {
            bool byPass;
            // 'True' parses, while '1' and 'yes' do not.
            if (!bool.TryParse(value, out byPass))
                return false;

            Operations.SetProxyBypassLocals(byPass);
            return true;
        }

        internal static bool SetBypassList(string bypassList)
        {
            Operations.SetProxyExceptions(bypassList);
            return true;
        }


        internal static bool SetBackupCount(string value)
        {
            int backupCount;
            // Zero and negative counts parse and are passed on as they are.
            if (!int.TryParse(value, out backupCount))
                return false;

            Operations.SetBackupCount(backupCount);
            return true;
        }

        internal static bool SetBackupDir(string backupDir)
        {
            Operations.SetBackupDirectory(backupDir);
            return true;
        }

        internal static bool SetUseWebServices(string value)
        {
            bool useWebServices;
            if (!bool.TryParse(value, out useWebServices))
                return false;

            Operations.SetUseWebServices(useWebServices);
            return true;
        }

        internal static bool SetUseSsl(string value)
        {
            bool useSsl;
            if (!bool.TryParse(value, out useSsl))
                return false;

            Operations.SetUseSsl(useSsl);
            return true;
        }

        internal static bool SetUseMetadataExchange(string value)
        {
            bool useMetadataExchange;
            if (!bool.TryParse(value, out useMetadataExchange))
                return false;

            Operations.SetUseMetadataExchange(useMetadataExchange);
            return true;
        }

        internal static bool SetWebServicePort(string value)
        {
            // The same empty-means-unchanged rule as SetProxyPort applies.
            if (!string.IsNullOrEmpty(value))
            {
                int port;
                if (!int.TryParse(value, out port))
                    return false;

                Operations.SetWebServicePort(port);
            }

            return true;
        }
    }
}
