/*
 * Opens a file for reading after rejecting a null, empty or white-space path; the caller gets the
 * open stream and must dispose it.
 */
using System.IO;
using Telvonex.Core.Contracts;

namespace Client.Management.Acap.Private
{
    class FileReader : IFileReader
    {
        public FileStream ReadFile(string filePath)
        {
            Parameter.RequiresNotNullOrWhiteSpace(filePath);
            return File.OpenRead(filePath);
        }
    }
}
