using System;
using System.IO;
using Telvonex.Core.Logging;

namespace CA.Core.Diagnostics
{
    public class TemporaryDirectoryService : ITemporaryDirectoryService
    {
        public string CreateTemporaryDirectory()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        public void DeleteDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Log.Warn("Could not delete the temporary directory {0}: {1}", path, e.Message);
            }
        }
    }
}
