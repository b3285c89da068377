/*
 * Publishes the running Windows version as the REAL_VERSION_NT property, encoded as major * 100 +
 * minor and read from the WMI Win32_OperatingSystem class. The action always returns Success. When
 * the query or parsing fails, the property still gets a value, which is 0 if nothing was parsed.
 */
using System;
using System.Globalization;
using System.Management;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionRealVersionNt
    {
        private const string Win32OsQuery = "SELECT * FROM Win32_OperatingSystem";
        private const string VersionKey = "Version";
        private const string RealVersionNtProperty = "REAL_VERSION_NT";

        [CustomAction]
        public static ActionResult TrySetRealVersionNt(Session session)
        {
            var version = string.Format("{0}", TryGetRealVersionNt(session));
            session[RealVersionNtProperty] = version;
            return ActionResult.Success;
        }

        private static int TryGetRealVersionNt(Session session)
        {
            var major = 0;
            var minor = 0;

            try
            {
                var version = string.Empty;

                // Version is not supported by System.OperatingSystem on pre-Win8 systems, even if compatibility mode is set
                var objects = new ManagementObjectSearcher(Win32OsQuery);
                // Each returned object overwrites version, so the Version of the last one is kept.
                foreach (var os in objects.Get())
                {
                    version = os[VersionKey].ToString();
                }

                if (!string.IsNullOrEmpty(version))
                {
                    var versions = version.Split('.');
                    if (versions.Length >= 2)
                    {
                        major = int.Parse(versions[0], CultureInfo.InvariantCulture);
                        minor = int.Parse(versions[1], CultureInfo.InvariantCulture);
                        session.Log(string.Format("{0}: Successfully retrieved the real Windows NT version ({1}.{2})", nameof(CustomActionRealVersionNt), major, minor));
                    }
                }
            }
            catch (Exception ex)
            {
                session.Log("CustomActionRealVersionNt: " + ex.Message);
                session.Log("CustomActionRealVersionNt: Failed to fully retrieve the real Windows NT version, falling back on the installer NT version");
            }

            // Version "6.1.7601" gives 601 and "10.0.19045" gives 1000; if an exception hits after
            // major was parsed but before minor, the result is major * 100.
            return (major * 100) + minor;
        }
    }
}
