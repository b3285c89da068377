/*
 * Checks whether a plugin package is a zip archive that holds plugin.zip, signature.sig and
 * certificate.crt. It tests only that the three entries exist and does not check the signature
 * itself. Non-fatal errors, such as a missing file or one that is not a zip, are logged and give
 * false.
 */
using System;
using System.IO;
using System.IO.Compression;
using Telvonex.Core.Logging;

namespace Client.Configuration.Server.Plugins
{
    public class PluginFileSignature : IPluginFileSignature
    {
        public bool IsVerifiable(string pluginPath)
        {
            try
            {
                using var packageStream = new FileStream(pluginPath, FileMode.Open); // stream is disposed by ZipArchive.
                using var archive = new ZipArchive(packageStream);

                var pluginEntry = archive.GetEntry("plugin.zip");
                var signatureEntry = archive.GetEntry("signature.sig");
                var certificateEntry = archive.GetEntry("certificate.crt");

                // A missing entry of any one of the three makes the package unverifiable.
                return pluginEntry != null && signatureEntry != null && certificateEntry != null;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Error occurred while reading plugin file: {pluginPath}. {ex}");
                return false;
            }
        }
    }
}
