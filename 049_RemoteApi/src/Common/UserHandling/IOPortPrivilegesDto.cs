/*
 * Describes one identity's read and write rights on one I/O port, together with the port's id,
 * name, direction flag and device names. Both rights are ChangeAwareDto wrappers around nullable
 * bools so edits can be detected, and AnyChanges reports whether either was edited.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class IOPortPrivilegesDto : Dto
    {
        [DataMember]
        private int portId;

        [DataMember]
        private string name;

        [DataMember]
        private bool isOutput;

        [DataMember]
        private ChangeAwareDto<bool?> readAccess;

        [DataMember]
        private ChangeAwareDto<bool?> writeAccess;

        public int PortId
        {
            get { return this.portId; }
            set { this.portId = value; }
        }
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Names of the devices the port belongs to.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<string> DeviceNames { get; set; }

        public bool IsOutput
        {
            get { return this.isOutput; }
            set { this.isOutput = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ChangeAwareDto<bool?> ReadAccess
        {
            get { return this.readAccess; }
            set { this.readAccess = value; }
        }
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ChangeAwareDto<bool?> WriteAccess
        {
            get { return this.writeAccess; }
            set { this.writeAccess = value; }
        }

        /// <summary>
        /// True if either read or write access reports ValueChanged; evaluation stops at ReadAccess
        /// when that one has changed. Port id, name, direction and device names are not considered.
        /// </summary>
        public bool AnyChanges
        {
            get
            {
                return this.ReadAccess.ValueChanged || this.WriteAccess.ValueChanged;
            }
        }
    }
}
