using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;

namespace Client.Management.CollectData.Private.Zip
{
    /// <summary>
    /// Utility for opening zip files 
    /// </summary>
    internal class ZipFileService : IZipFileService
    {
        /// <summary>
        /// method for creating a zip file
        /// </summary>
        /// <param name="filePath">The path to the zip file</param>
        /// <param name="zipfile">The created zipfile</param>
        /// <returns></returns>
        public bool TryCreate(string filePath, out IZipFile zipfile)
        {
            // A null path throws instead of returning false. Only ZipFileException is turned into
            // a false result.
            Parameter.RequiresNotNull(filePath);

            try
            {
                zipfile = new ZipFile(filePath);
                return true;
            }
            catch (ZipFileException exception)
            {
                Log.Warn("Failed to create zip-file: {0}", exception);
                // The out value is null whenever false is returned, so callers must check the
                // result before using it.
                zipfile = null;
                return false;
            }
        }
    }
}
