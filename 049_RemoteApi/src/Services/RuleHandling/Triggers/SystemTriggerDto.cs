/*
 * Trigger data for system conditions. Boolean flags choose which conditions fire it (lost
 * connection, disk full, no contact with disk, recording error), and cameras are chosen either as
 * a list of ids or through AllCamerasSelected. The private fields carry the serialized values; the
 * properties only read and write them.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Specifies data for a system client trigger
    /// </summary>
    [DataContract]
    public class SystemTriggerDto : TriggerDto
    {
        /// <summary>
        /// The element type is int?, so the list can hold null entries as well as ids.
        /// </summary>
        [DataMember]
        private IList<int?> cameraIds;
        [DataMember]
        private bool onLostConnection;
        [DataMember]
        private bool onDiskFull;
        [DataMember]
        private bool onNoContactWithDisk;
        [DataMember]
        private bool allCamerasSelected;
        [DataMember]
        private bool onRecordingError;

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage.")]
        public IList<int?> CameraIds
        {
            get { return cameraIds; }
            // Replaces the whole list with the caller's reference, so null can be stored here.
            set { cameraIds = value; }
        }

        public bool OnLostConnection
        {
            get { return onLostConnection; }
            set { onLostConnection = value; }
        }

        public bool OnDiskFull
        {
            get { return onDiskFull; }
            set { onDiskFull = value; }
        }

        public bool OnNoContactWithDisk
        {
            get { return onNoContactWithDisk; }
            set { onNoContactWithDisk = value; }
        }

        public bool OnRecordingError
        {
            get { return onRecordingError; }
            set { onRecordingError = value; }
        }

        /// <summary>
        /// Determines if all cameras has been selected
        /// </summary>
        public bool AllCamerasSelected
        {
            get { return allCamerasSelected; }
            set { allCamerasSelected = value; }
        }

        /// <summary>
        /// The type is fixed to System. The camera list starts empty and every flag starts false.
        /// </summary>
        public SystemTriggerDto(int? id, int? version)
            : base(id, version, TriggerType.System)
        {
            cameraIds = new List<int?>();
        }
    }
}
