/*
 * Reads a whole file into memory, returning null instead of throwing when the name is null or the
 * file cannot be read.
 */
using System;
using System.IO;
using System.Security;
using System.Text;
using Telvonex.Core.Logging;

namespace Client.Management.ExportImport.Internal.Import
{
    internal class FileReader : IFileReader
    {
        public byte[] TryReadFile(string fileName)
        {
            byte[] fileData = null;
            try
            {
                fileData = File.ReadAllBytes(fileName);
            }
            catch (ArgumentNullException ex) { Log.Info(ex, string.Empty); }
            catch (EncoderFallbackException ex) { Log.Info(ex, string.Empty); }
            catch (DirectoryNotFoundException ex) { Log.Info(ex, string.Empty); }
            catch (IOException ex) { Log.Info(ex, string.Empty); }
            catch (UnauthorizedAccessException ex) { Log.Info(ex, string.Empty); }
            catch (SecurityException ex) { Log.Info(ex, string.Empty); }
            // Null means failure: each listed exception is logged at info level and swallowed,
            // while other exception types still propagate.
            return fileData;
        }
    }
}
