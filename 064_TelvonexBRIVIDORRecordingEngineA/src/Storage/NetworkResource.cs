/*
 * Opens an authenticated connection to a remote UNC disk share through the Windows networking
 * functions in Mpr.dll, and closes it when the object is disposed or finalized. The constructor
 * connects first and keeps the share path only after the call succeeds. Any nonzero return code is
 * turned into a readable message through a fixed lookup table and raised as a NAS authentication
 * error. Dispose cancels the connection by the same path, and a flag ensures the cancel runs once,
 * whichever of Dispose or the finalizer comes first.
 */
namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Storage
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;

    /// <summary>
    /// The share stays connected while an instance is alive; disposing it ends the connection
    /// without waiting for garbage collection.
    /// </summary>
    internal class NetworkResource : IDisposable
    {
        #region Members

        /// <summary>
        /// Asks for a connection to a disk (shared folder) resource.
        /// </summary>
        private const int RESOURCETYPE_DISK = 0x00000001;

        /// <summary>
        /// Passed only to WNetCancelConnection2; the connect call itself passes no flags.
        /// </summary>
        private const int CONNECT_UPDATE_PROFILE = 0x00000001;

        /// <summary>
        /// Win32 system error codes that the WNet functions can return; zero means success, and any
        /// other value is looked up in ErrorList.
        /// </summary>
        private const int NO_ERROR = 0;
        private const int ERROR_ACCESS_DENIED = 5;
        private const int ERROR_BAD_NETPATH = 53;
        private const int ERROR_ALREADY_ASSIGNED = 85;
        private const int ERROR_BAD_DEVICE = 1200;
        private const int ERROR_BAD_NET_NAME = 67;
        private const int ERROR_BAD_PROVIDER = 1204;
        private const int ERROR_CANCELED = 1223;
        private const int ERROR_EXTENDED_ERROR = 1208;
        private const int ERROR_INVALID_ADDRESS = 487;
        private const int ERROR_INVALID_PARAMETER = 87;
        private const int ERROR_INVALID_PASSWORDNAME = 1216;
        private const int ERROR_INVALID_PASSWORD = 86;
        private const int ERROR_MORE_DATA = 234;
        private const int ERROR_NO_MORE_ITEMS = 259;
        private const int ERROR_NO_NET_OR_BAD_PATH = 1203;
        private const int ERROR_NO_NETWORK = 1222;
        private const int ERROR_BAD_PROFILE = 1206;
        private const int ERROR_CANNOT_OPEN_PROFILE = 1205;
        private const int ERROR_DEVICE_IN_USE = 2404;
        private const int ERROR_NOT_CONNECTED = 2250;
        private const int ERROR_OPEN_FILES = 2401;
        private const int ERROR_SESSION_CREDENTIAL_CONFLICT = 1219;
        private const int ERROR_LOGON_FAILURE = 1326;

        /// <summary>
        /// Declared as a class, so the marshaller passes it by reference, as the native structure
        /// pointer expects; the sequential layout means field order must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NETRESOURCE
        {
            public int dwScope = 0;
            public int dwType = 0;
            public int dwDisplayType = 0;
            public int dwUsage = 0;
            /// <summary>
            /// lpLocalName stays empty, so the share is connected without mapping a local drive
            /// letter.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpLocalName = "";
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpRemoteName = "";
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpComment = "";
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpProvider = "";
        }

        /// <summary>
        /// Returns a Win32 error code, where zero is success.
        /// </summary>
        [DllImport("Mpr.dll", EntryPoint = "WNetUseConnection", CharSet = CharSet.Unicode)]
        private static extern int WNetUseConnection(IntPtr hwndOwner, NETRESOURCE lpNetResource, string lpPassword, string lpUserID, int dwFlags, string lpAccessName, string lpBufferSize, string lpResult);

        [DllImport("Mpr.dll", EntryPoint = "WNetCancelConnection2", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string lpName, int dwFlags, [MarshalAs(UnmanagedType.Bool)] bool fForce);

        /// <summary>
        /// GetErrorForNumber searches this table in order and takes the first entry whose number
        /// matches, so ERROR_EXTENDED_ERROR, listed twice with the same text, resolves to its first
        /// entry.
        /// </summary>
        private static readonly ErrorClass[] ErrorList =
                {
                    new ErrorClass(ERROR_ACCESS_DENIED, "Error: Access Denied"),
                    new ErrorClass(ERROR_ALREADY_ASSIGNED, "Error: Already Assigned"),
                    new ErrorClass(ERROR_BAD_DEVICE, "Error: Bad Device"),
                    new ErrorClass(ERROR_BAD_NET_NAME, "Error: Bad Net Name"),
                    new ErrorClass(ERROR_BAD_NETPATH, "Error: Network path not found"),
                    new ErrorClass(ERROR_BAD_PROVIDER, "Error: Bad Provider"),
                    new ErrorClass(ERROR_CANCELED, "Error: Canceled"),
                    new ErrorClass(ERROR_EXTENDED_ERROR, "Error: Extended Error"),
                    new ErrorClass(ERROR_INVALID_ADDRESS, "Error: Invalid Address"),
                    new ErrorClass(ERROR_INVALID_PARAMETER, "Error: Invalid Parameter"),
                    new ErrorClass(ERROR_INVALID_PASSWORD, "Error: Invalid Password"),
                    new ErrorClass(ERROR_INVALID_PASSWORDNAME, "Error: Invalid Password Format"),
                    new ErrorClass(ERROR_MORE_DATA, "Error: More Data"),
                    new ErrorClass(ERROR_NO_MORE_ITEMS, "Error: No More Items"),
                    new ErrorClass(ERROR_NO_NET_OR_BAD_PATH, "Error: No Net Or Bad Path"),
                    new ErrorClass(ERROR_NO_NETWORK, "Error: No Network"),
                    new ErrorClass(ERROR_BAD_PROFILE, "Error: Bad Profile"),
                    new ErrorClass(ERROR_CANNOT_OPEN_PROFILE, "Error: Cannot Open Profile"),
                    new ErrorClass(ERROR_DEVICE_IN_USE, "Error: Device In Use"),
                    new ErrorClass(ERROR_EXTENDED_ERROR, "Error: Extended Error"),
                    new ErrorClass(ERROR_NOT_CONNECTED, "Error: Not Connected"),
                    new ErrorClass(ERROR_OPEN_FILES, "Error: Open Files"),
                    new ErrorClass(ERROR_SESSION_CREDENTIAL_CONFLICT, "Error: Session credential conflict"),
                    new ErrorClass(ERROR_LOGON_FAILURE, "Error: The user name or password is incorrect.")
                };

        private struct ErrorClass
        {
            public readonly int num;
            public readonly string message;
            public ErrorClass(int num, string message)
            {
                this.num = num;
                this.message = message;
            }
        }

        /// <summary>
        /// Null until the constructor's connect succeeds, and set back to null after disconnect.
        /// </summary>
        private string remoteUnc = null;

        /// <summary>
        /// Stops a second disconnect when Dispose is called explicitly and the finalizer would also
        /// run.
        /// </summary>
        private bool disposed = false;

        #endregion

        #region Methods

        /// <summary>
        /// NetworkResource class constructor.
        /// </summary>
        /// <param name="remoteUnc">Remote UNC resource.</param>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        public NetworkResource(string remoteUnc, string username, string password)
        {
            // Connect to network resource and initialize variable.
            string errorMessage = ConnectToRemote(remoteUnc, username, password);
            // A null message means WNetUseConnection returned NO_ERROR; any other result aborts
            // construction, so no instance exists for a failed connection.
            if (errorMessage != null)
            {
                throw new ErrorException(new RecordingEngineAMP.Error(ErrorCode.NasAuthentication, errorMessage));    
            }

            // Stored only after success, so Dispose later cancels exactly the path that was
            // connected.
            this.remoteUnc = remoteUnc;
        }

        /// <summary>
        /// ConnectToRemote member function.
        /// </summary>
        /// <param name="remoteUnc">Remote UNC resource.</param>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        /// <returns>
        /// Error description - or null if no error</returns>
        private static string ConnectToRemote(string remoteUnc, string username, string password)
        {
            NETRESOURCE nr = new NETRESOURCE();
            nr.dwType = RESOURCETYPE_DISK;
            nr.lpRemoteName = remoteUnc;
            // The null access-name, buffer-size and result arguments mean no redirected device
            // name is asked for in return.
            int ret = WNetUseConnection(IntPtr.Zero, nr, password, username, 0, null, null, null);

            // For example, a return of 1326 maps to the logon-failure message, while 0 yields
            // null.
            return ret == NO_ERROR ? null : GetErrorForNumber(ret);
        }

        /// <summary>
        /// DisconnectRemote member function.
        /// </summary>
        /// <param name="remoteUNC">Remote UNC resource.</param>
        /// <returns>Nas error, if any.</returns>
        private static string DisconnectRemote(string remoteUNC)
        {
            // Passing true for fForce cancels the connection even if files on the share are still
            // open.
            int ret = WNetCancelConnection2(remoteUNC, CONNECT_UPDATE_PROFILE, true);

            return ret == NO_ERROR ? null : GetErrorForNumber(ret);
        }

        /// <summary>
        /// GetErrorForNumber member function.
        /// </summary>
        /// <param name="errNum">Error identifier.</param>
        /// <returns>Error description.</returns>
        private static string GetErrorForNumber(int errNum)
        {
            // Returns on the first matching entry.
            foreach (ErrorClass er in ErrorList.Where(er => er.num == errNum))
            {
                return er.message;
            }

            // Codes not in the table keep their number in the text; for example, 1234 gives
            // "Error: Unknown, 1234".
            return "Error: Unknown, " + errNum;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// NetworkResource finalizer.
        /// </summary>
        ~NetworkResource()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization.
            Dispose();
        }

        /// <summary>
        /// Dispose member function. Closes network network resource.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                DisconnectRemote(this.remoteUnc);
                this.remoteUnc = null;
            }

            // Set outside the check, so later calls do nothing; SuppressFinalize stops the
            // finalizer from calling Dispose again.
            disposed = true;
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
