/*
 * A storage target that, when constructed, checks the path, opens a network resource when a user
 * name is given, and prepares the recording directory. Construction never throws for these steps:
 * any failure becomes the Error property and leaves the storage uninitialized. Disk monitoring
 * comes from StorageMonitor, and IsInitialized is true only when both this setup and the base
 * monitor succeeded. Dispose removes the recording directory at most once before passing on to the
 * base class.
 */
using System;
using System.Net.Sockets;
using Telvonex.Core.Logging;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Util;
using System.Management.Instrumentation;
using System.Management;
using System.Security.Principal;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Storage
{
    partial class RecordingStorage : StorageMonitor
    {
        string path;

        string password;
        string userName;

        NetworkResource networkResource;

        bool isInitialized = false;

        public RecordingStorage(string id, string path, string userName, string password, DateTime startTime)
            : base(id, path, startTime)
        {
            this.path = path;

            this.userName = userName;
            this.password = password;

            // Path and user name go into the reported properties; the password is never added.
            Properties.Add("path", path);
            if (string.IsNullOrEmpty(userName) == false)
            {
                Properties.Add("user", userName);
            }

            try
            {
                // Thrown here so that the general catch below turns it into a Storage error.
                if (string.IsNullOrEmpty(path))
                {
                    throw new Exception("No path defined");
                }

                if (!string.IsNullOrEmpty(userName))
                {
                    // Built only when a user name is given, and before CreateRecordingDirectory
                    // runs.
                    networkResource = new NetworkResource(path, userName, password);
                }

                CreateRecordingDirectory();

                isInitialized = true;
            }
            catch (ErrorException e)
            {
                // An ErrorException keeps the error code it already carries instead of being
                // turned into a generic Storage error.
                Error = e.Error;
            }
            catch (Exception e)
            {
                Error = new Error(ErrorCode.Storage, e.Message);
            }
        }

        public override bool IsInitialized
        {
            get
            {
                if (isInitialized)
                {
                    return base.IsInitialized;
                }

                return false;
            }
        }

        bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // The disposed flag makes the directory deletion run once even when Dispose is called
            // more than once.
            DeleteRecordingDirectory();
            
            disposed = true;
            
            base.Dispose(disposing);
        }
    }
}
