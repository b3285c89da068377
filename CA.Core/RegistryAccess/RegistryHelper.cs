using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace CA.Core.RegistryAccess
{
    /// <summary>Opens and creates registry keys given as path segments below a hive.</summary>
    public static class RegistryHelper
    {
        /// <summary>Whether the program runs as a service; set once at start.</summary>
        public static bool RunInService { get; private set; }

        public static void Initialize(bool runInService)
        {
            RunInService = runInService;
        }

        /// <summary>The key, or null when it does not exist.</summary>
        public static RegistryKey OpenRegistryKey(RegistryHive hive, RegistryView view, IEnumerable<string> pathSegments, bool writable)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
            {
                return baseKey.OpenSubKey(Path(pathSegments), writable);
            }
        }

        /// <summary>The key opened for writing, created with its parents when missing.</summary>
        public static RegistryKey CreateRegistryKey(RegistryHive hive, RegistryView view, IEnumerable<string> pathSegments)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
            {
                return baseKey.CreateSubKey(Path(pathSegments));
            }
        }

        private static string Path(IEnumerable<string> pathSegments)
        {
            return string.Join("\\", pathSegments.Where(segment => !string.IsNullOrEmpty(segment)));
        }
    }
}
