/*
 * Provides the runtime roots: the assembly folder, the machine-wide application data folder, and
 * an installation folder two levels above the assembly.
 */
using System;
using System.IO;



namespace AcsConfig.ApplicationSettings
{
    public class DynamicPaths : IDynamicPaths
    {
        public virtual string InstallationPath
        {
            get
            {
                // For an assembly folder C:\P\Core\App this gives C:\P.
                var installFolder = new DirectoryInfo(this.ApplicationAssemblyPath).Parent.Parent;
                return installFolder.FullName;
            }
        }

        public virtual string ApplicationAssemblyPath => AppContext.BaseDirectory;

        public virtual string ApplicationDataPath => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
    }
}
