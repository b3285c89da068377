using System.Collections.Generic;
using System.IO;

namespace CA.Core.Components
{
    public interface IInstalledComponentEnumerator
    {
        /// <summary>One folder per installed component below the components folder; none when it is missing.</summary>
        IEnumerable<DirectoryInfo> GetComponentDirectories(string installedComponentsFolderPath);
    }
}
