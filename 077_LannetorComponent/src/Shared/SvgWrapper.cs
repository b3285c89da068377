/*
 * Loads the text of an SVG file from the Properties/Resources folder next to the running assembly.
 */
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace Lannetor.Component.Shared
{
    public static class SvgWrapper
    {
        public static string ReadSvg(string fileName)
        {
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            string? baseDir = Path.GetDirectoryName(assemblyLocation);
            string full = new DirectoryInfo($"{baseDir}/Properties/Resources/{fileName}.svg").FullName;
            // Throws the usual file I/O exceptions if the file is missing.
            return File.ReadAllText(full);
        }
    }
}
