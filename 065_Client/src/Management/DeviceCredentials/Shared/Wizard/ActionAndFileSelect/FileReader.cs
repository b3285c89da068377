using System;
using System.IO;
using System.Security;
using System.Text;
using Telvonex.Core.Logging;

namespace Client.Management.DeviceCredentials.Shared.Wizard.ActionAndFileSelect
{
    internal class FileReader : IFileReader
    {
        /// <summary>
        /// Returns the file bytes, or null after logging when the read fails for any of the caught
        /// reasons; other exceptions propagate.
        /// </summary>
        public byte[] TryReadFile(string fileName)
        {
            var fileData = (byte[])null;

            try
            {
                fileData = File.ReadAllBytes(fileName);
            }
            catch (ArgumentNullException e) // The path specified is a null reference.
            {
                Log.Info(e);
            }
            catch (EncoderFallbackException e) // Contents of path couldn't be decoded using UTF8 (or input encoding)
            {
                Log.Info(e);
            }
            catch (DirectoryNotFoundException e) // The specified path is invalid.
            {
                Log.Info(e);
            }
            catch (IOException e) // An I/O error occurred.
            {
                Log.Info(e);
            }
            catch (UnauthorizedAccessException e) // Caller doesn't have required permission.
            {
                Log.Info(e);
            }
            catch (SecurityException e) // Caller doesn't have required permission.
            {
                Log.Info(e);
            }

            return fileData;
        }
    }
}
