using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CA.Core.Components.Private
{
    internal class InstalledComponentEnumerator : IInstalledComponentEnumerator
    {
        public IEnumerable<DirectoryInfo> GetComponentDirectories(string installedComponentsFolderPath)
        {
            var folder = new DirectoryInfo(installedComponentsFolderPath);
            return folder.Exists ? folder.GetDirectories().ToList() : new List<DirectoryInfo>();
        }
    }
}
