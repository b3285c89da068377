namespace WindowsClientApi.DeviceHandling.Certificates
{
    using WindowsClientApi.Common;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for deleting certificates
    /// </summary>
    [DataContract]
    public class DeleteCertificatesDto : Dto
    {
        /// <summary>
        /// Intialize <see cref="DeleteCertificatesDto"/> with <see cref="Guid"/> for Management Server where Device is registered with its associated Certificates to be deleted.
        /// </summary>
        /// <param name="serverId">Management Server Id</param>
        /// <param name="devices">Associated Devices id list whose certificates are to be deleted.</param>
        /// <param name="certificates">Delete specific Associated Certificates; if null is provided, then all Associated Certificates will get deleted.</param>
        public DeleteCertificatesDto(Guid serverId, IList<int> devices, IList<int> certificates) : base(serverId)
        {
            // The list is kept by reference, not copied, so the caller can still change it after
            // construction.
            Devices = devices;
            // A null list means every certificate associated with the devices is deleted, not
            // none, so an empty list and null mean different things.
            Certificates = certificates;
        }

        /// <summary>
        /// Id of the Devices whose certificates are to be deleted
        /// </summary>
        [DataMember]
        public IList<int> Devices { get; }

        /// <summary>
        /// Id of the Certificates to be deleted
        /// </summary>
        [DataMember]
        public IList<int> Certificates { get; }
    }
}
