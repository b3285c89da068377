/*
 * Reads typed values from one fixed key under HKEY_LOCAL_MACHINE. Every getter goes through
 * ReadRegistry, which reopens the key on each call and turns any exception into a logged null. The
 * getter then parses the value's text. On an absent or unparsable value it logs a warning and
 * returns null, or an empty string for text.
 */
using System;
using Lpr.Plugin.Common;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace Lpr.Plugin.Configuration
{
    public class RegistryService : IRegistryService
    {
        private readonly ILogger logger;

        public RegistryService(ILogger<RegistryService> logger)
        {
            this.logger = logger;
        }

        public Guid? GetRegistryGuid(string keyName)
        {
            var regObjVal = ReadRegistry(keyName);


            // Parsing the text form accepts a GUID stored as a string, with or without braces.
            if (regObjVal != null && Guid.TryParse(regObjVal.ToString(), out var result))
            {
                return result;
            }

            logger.LogWarning(keyName + " is missing in Windows Registry.");

            return null;
        }

        public int? GetRegistryInt(string keyName)
        {

            var regObjVal = ReadRegistry(keyName);

            if (regObjVal != null && int.TryParse(regObjVal.ToString(), out var result))
            {
                return result;
            }
            logger.LogWarning(keyName + " is missing in Windows Registry.");

            return null;
        }

        public string GetRegistryString(string keyName)
        {
            var regObjVal = ReadRegistry(keyName);

            if (regObjVal != null)
            {
                return regObjVal.ToString();
            }

            logger.LogWarning(keyName + " is missing Windows Registry.");
            // Callers cannot tell an absent value from a stored empty string.
            return string.Empty;
        }

        private object ReadRegistry(string keyName)
        {
            try
            {
                using var regKey = Registry.LocalMachine.OpenSubKey(StringConstants.RegistryBaseAddress);
                // A missing key leaves regKey null, which gives null without an exception.
                return regKey?.GetValue(keyName);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"ReadRegistry failed for key: {keyName}.");
                return null;
            }
        }
    }
}
