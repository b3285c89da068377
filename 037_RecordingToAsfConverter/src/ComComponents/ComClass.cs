using System;
using System.Globalization;
using Microsoft.Win32;

namespace RecordingToAsfConverter.ComComponents
{
    /// <summary>
    /// <para>Represents registry and file information for a COM class.</para>
    /// </summary>
    public class ComClass
    {
        /// <summary>
        /// Constructor for the ComClass class.
        /// </summary>
        /// <param name="clsid">The Clsid of this COM class.</param>
        public ComClass(Guid clsid)
        {
            this.clsid = clsid;
            registrationStatus = RegistrationStatus.Unknown;
        }

        /// <summary>
        /// Constructor for the ComClass class.
        /// </summary>
        /// <param name="clsid">The Clsid of this COM class.</param>
        public ComClass(string clsid)
            : this(new Guid(clsid))
        {
        }

        private readonly Guid clsid;
        private RegistrationStatus registrationStatus;
        private string registryName;
        private string filePath;

        /// <summary>
        /// Unknown is the first member, so it is the default value, and the constructor also sets
        /// it explicitly.
        /// </summary>
        private enum RegistrationStatus
        {
            Unknown,
            Registered,
            NotRegistered,
        }
        /// <summary>
        /// <para>Gets the Clsid of the COM class.</para>
        /// </summary>
        public Guid Clsid { get { return clsid; } }

        /// <summary>
        /// <para>Checks weither this COM class is registered.</para>
        /// </summary>
        /// <remarks>
        /// Note that the class can be registered with a different file. As long as the Clsid is registered this will return true.
        /// <para>This method may trigger a reread of the registration from the registry.</para>
        /// </remarks>
        /// <returns>True if this COM class has a registration.</returns>
        public bool IsRegistered
        {
            get
            {
                // The registry is read lazily, only once, on first use. Afterwards the cached
                // status is returned until RereadRegistration is called again.
                if (registrationStatus == RegistrationStatus.Unknown)
                    RereadRegistration();
                return registrationStatus == RegistrationStatus.Registered;
            }
        }

        /// <summary>
        /// <para>Gets the registered name for this COM class.</para>
        /// </summary>
        /// <exception cref="MemberAccessException">Thrown if this COM class is not registered.</exception>
        public string RegistryName
        {
            get
            {
                CheckRegistrationStatus();
                return registryName;
            }
        }

        /// <summary>
        /// <para>Gets the path to the DLL that is used for this COM class.</para>
        /// </summary>
        /// <exception cref="MemberAccessException">Thrown if this COM class is not registered.</exception>
        public string FilePath
        {
            get
            {
                CheckRegistrationStatus();
                return filePath;
            }
        }

        /// <summary>
        /// <para>Gets the version of the file that is registered to this COM class.</para>
        /// </summary>
        /// <exception cref="MemberAccessException">Thrown if this COM class is not registered.</exception>
        public string FileVersion
        {
            get
            {
                CheckRegistrationStatus();
                // The file is read on every call rather than cached, so the version shown follows
                // the file currently on disk. A null or missing path makes GetVersionInfo throw.
                var info = System.Diagnostics.FileVersionInfo.GetVersionInfo(filePath);
                // The four parts are joined with dots, e.g. 5.2.0.117. They are integers, so the
                // current culture does not change the output.
                return string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}.{3}", info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
            }
        }

        /// <summary>
        /// <para>Reloads the COM registration from the registry.</para>
        /// </summary>
        public void RereadRegistration()
        {
            // Guid.ToString() gives the lowercase "D" format, and the doubled braces write literal
            // braces, e.g. CLSID\{ba7a56eb-d1b9-443b-96e9-086532a378f1}. Registry key lookups
            // ignore case, so uppercase registrations still match.
            var key = string.Format(CultureInfo.InvariantCulture, @"CLSID\{{{0}}}", clsid.ToString());

            using (RegistryKey current = Registry.ClassesRoot.OpenSubKey(key))
            {
                if (current != null)
                {
                    // Status is set before InprocServer32 is checked. If that check throws, the
                    // status stays Registered, so later getters skip the reread and return
                    // whatever registryName and filePath now hold.
                    registrationStatus = RegistrationStatus.Registered;

                    // Get registered name of this COM class.
                    registryName = (string)current.GetValue(null);

                    // The default value may be missing, leaving filePath null even though the
                    // class counts as registered.
                    RegistryKey inprocKey = current.OpenSubKey("InprocServer32");
                    if (inprocKey == null)
                    {
                        // Only in-process servers are handled. A CLSID whose key has no
                        // InprocServer32 subkey, such as an out-of-process server, raises this
                        // exception instead of being reported as not registered.
                        throw new MemberAccessException(
                            string.Format(CultureInfo.InvariantCulture,
                                          "Corrupted COM class registration. Cannot read registry key {0}\\InprocServer32",
                                          current.Name));
                    }
                    // Get path to registered .DLL or .OCX file.
                    filePath = (string)inprocKey.GetValue(null);
                }
                else
                    registrationStatus = RegistrationStatus.NotRegistered;
            }
        }

        /// <summary>
        /// Shared guard for the data getters. Unknown triggers a registry read, and only
        /// NotRegistered throws. Registered returns with no check that the stored name or path is
        /// non-null.
        /// </summary>
        private void CheckRegistrationStatus()
        {
            if (registrationStatus == RegistrationStatus.Unknown)
                RereadRegistration();
            if (registrationStatus == RegistrationStatus.NotRegistered)
                throw new MemberAccessException("COM class is not registered");
        }

    }
}
