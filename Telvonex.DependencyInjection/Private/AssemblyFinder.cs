using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Telvonex.DependencyInjection.Private
{
    internal static class AssemblyFinder
    {
        /// <summary>The loaded assembly of that name, else the one loaded by name; null when there is none.</summary>
        public static Assembly Find(string assemblyName)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase));
            if (loaded != null)
                return loaded;

            try
            {
                return Assembly.Load(new AssemblyName(assemblyName));
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (FileLoadException)
            {
                return null;
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }
    }
}
