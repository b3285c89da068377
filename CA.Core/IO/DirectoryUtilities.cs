using System;
using System.IO;

namespace CA.Core.IO
{
    /// <summary>Folder queries and removal on the file system.</summary>
    public class DirectoryUtilities : IDirectoryUtilities
    {
        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public string GetParentFullName(string path)
        {
            return Directory.GetParent(path)?.FullName;
        }

        public bool TryRemoveDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }

                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return false;
            }
        }
    }
}
