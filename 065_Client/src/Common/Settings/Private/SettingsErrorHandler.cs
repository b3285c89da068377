using System;
using System.IO;
using System.Xml;
using Telvonex.Core.Logging;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// A settings file that cannot be read or written is logged and skipped (defaults stay in use);
    /// other errors are not handled.
    /// </summary>
    internal class SettingsErrorHandler : ISettingsErrorHandler
    {
        public bool Handle(Exception e, out bool retry)
        {
            retry = false;
            if (e is IOException || e is UnauthorizedAccessException || e is XmlException || e is InvalidOperationException)
            {
                Log.Error("Settings file could not be used: {0}", e);
                return true;
            }

            return false;
        }
    }
}
