/*
 * Holds the app name, package name and application id read from a package configuration file; each
 * value is set once in the constructor, and the id may be null.
 */
namespace Client.Management.Acap.Private
{
    class PackageConfFileInfo
    {
        public PackageConfFileInfo(string appName, string packageName, string applicationId)
        {
            this.AppName = appName;
            this.PackageName = packageName;
            this.ApplicationId = applicationId;
        }

        public string AppName { get; private set; }

        public string PackageName { get; private set; }

        public string ApplicationId { get; private set; }
    }
}
