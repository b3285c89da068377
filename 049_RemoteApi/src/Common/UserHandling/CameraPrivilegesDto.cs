/*
 * Describes one identity's privileges on one camera for editing and transport. Each grant (access,
 * PTZ, manual recording, audio in and out, and PTZ priority) is a ChangeAwareDto around a nullable
 * value, so edits can be detected. The plain Is...Capable flags sit beside the grants. AnyChanges
 * folds the five boolean grants' ValueChanged flags into one answer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class CameraPrivilegesDto : Dto
    {
        /// <summary>
        /// The private fields carry the DataMember attributes, so their names, not the property
        /// names, define the serialized contract.
        /// </summary>
        [DataMember]
        private int cameraId;

        [DataMember]
        private string name;

        [DataMember]
        private ChangeAwareDto<bool?> access;

        [DataMember]
        private ChangeAwareDto<bool?> ptz;

        [DataMember]
        private ChangeAwareDto<bool?> manualRecording;

        [DataMember]
        private ChangeAwareDto<bool?> audioIn;

        [DataMember]
        private ChangeAwareDto<bool?> audioOut;

        /// <summary>
        /// Unlike the grants above, these three flags are plain bools with no change tracking.
        /// </summary>
        [DataMember]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "InCapable")]
        private bool isAudioInCapable;

        [DataMember]
        private bool isAudioOutCapable;

        [DataMember]
        private bool isPtzCapable;

        public int CameraId
        {
            get { return this.cameraId; }
            set { this.cameraId = value; }
        }
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ChangeAwareDto<bool?> Access
        {
            get { return this.access; }
            set { this.access = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ptz")]
        public ChangeAwareDto<bool?> Ptz
        {
            get { return this.ptz; }
            set { this.ptz = value; }
        }

        /// <summary>
        /// PTZ priority level of the identity on this camera (0 = none).
        /// </summary>
        [DataMember]
        public ChangeAwareDto<uint?> PtzPriority { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ChangeAwareDto<bool?> ManualRecording
        {
            get { return this.manualRecording; }
            set { this.manualRecording = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ChangeAwareDto<bool?> AudioIn
        {
            get { return this.audioIn; }
            set { this.audioIn = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ChangeAwareDto<bool?> AudioOut
        {
            get { return this.audioOut; }
            set { this.audioOut = value; }
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "InCapable")]
        public bool IsAudioInCapable
        {
            get { return this.isAudioInCapable; }
            set { this.isAudioInCapable = value; }
        }
        public bool IsAudioOutCapable
        {
            get { return this.isAudioOutCapable; }
            set { this.isAudioOutCapable = value; }
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ptz")]
        public bool IsPtzCapable
        {
            get { return this.isPtzCapable; }
            set { this.isPtzCapable = value; }
        }

        /// <summary>
        /// The || chain stops at the first wrapper reporting ValueChanged. PtzPriority is not read
        /// here, so a change to it alone leaves this false. Capability flags, CameraId and Name are
        /// also outside this check.
        /// </summary>
        public bool AnyChanges
        {
            get
            {
                return this.Access.ValueChanged || this.AudioIn.ValueChanged || this.AudioOut.ValueChanged || this.Ptz.ValueChanged || this.ManualRecording.ValueChanged;
            }
        }
    }
}
