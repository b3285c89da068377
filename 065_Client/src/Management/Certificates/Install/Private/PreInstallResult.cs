namespace Client.Management.Certificates.Install.Private
{
    using System;
    using CA.Core.Certificates;
    using System.Collections.Generic;
    using Client.Management.DeviceManagement.List.DeviceList;


    /// <summary>
    /// Wrapper that holds results of a PreInstallCertificate operation.
    /// </summary>
    public class PreInstallResult : IDisposable
    {
        /// <summary>
        /// Makes a second Dispose call a no-op.
        /// </summary>
        private bool disposed;

        // Constructors
        #region Constructors

        /// <summary>
        /// Initializes the wrapper with a certificate.
        /// </summary>
        /// <param name="certificate">The actual certificate</param>
        public PreInstallResult(PreInstallCertificate certificate)
        {
            Certificate = certificate;
            // Starts empty so that ToList in the service never sees a null list.
            TargetDevices = new List<DeviceViewModel>();
        }

        #endregion
        // Properties
        #region Properties

        public PreInstallCertificate Certificate { get; set; }

        public IList<DeviceViewModel> TargetDevices { get; set; }

        #endregion

        // Methods
        #region IDisposable implementation

        /// <summary>
        /// Disposes the resources used by this <code>PreInstallResult</code>.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Can be overriden to dispose in a more appropriate way than via the IDispose interface.
        /// </summary>
        /// <param name="disposing">Flag indicating management of resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The wrapped certificate is only released on an explicit Dispose, never from a
                // finalizer path.
                if (disposing)
                    Certificate?.Certificate?.Dispose();

                disposed = true;
            }
        }

        #endregion
    }
}
