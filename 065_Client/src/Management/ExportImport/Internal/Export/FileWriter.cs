/*
 * Writes a byte array to a file with File.WriteAllBytes and reports the outcome as a boolean
 * instead of throwing. The caught exception types are null arguments, encoding, missing directory,
 * other I/O, access and security failures. Each is logged at info level and turned into false, and
 * any other exception reaches the caller.
 */
namespace Client.Management.ExportImport.Internal.Export
{
    using System;
    using System.IO;
    using System.Security;
    using System.Text;

    using Telvonex.Core.Logging;
    
    /// <inheritdoc cref="IFileWriter"/>
    internal class FileWriter : IFileWriter
    {
        /// <inheritdoc cref="IFileWriter.WriteFile"/>
        public bool WriteFile(string fileName, byte[] fileData)
        {
            try
            {
                // Creates the file, or replaces the whole content of an existing one.
                File.WriteAllBytes(fileName, fileData);
            }
            catch (ArgumentNullException argumentNullException)
            {
                Log.Info(argumentNullException);
                return false;
            }
            catch (EncoderFallbackException encoderFallbackException)
            {
                Log.Info(encoderFallbackException);
                return false;
            }
            catch (DirectoryNotFoundException directoryNotFoundException)
            {
                // Caught ahead of IOException, from which it derives. Both lead to the same logged
                // false.
                Log.Info(directoryNotFoundException);
                return false;
            }
            catch (IOException ioException)
            {
                Log.Info(ioException);
                return false;
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Log.Info(unauthorizedAccessException);
                return false;
            }
            catch (SecurityException securityException)
            {
                Log.Info(securityException);
                return false;
            }

            return true;
        }
    }
}
