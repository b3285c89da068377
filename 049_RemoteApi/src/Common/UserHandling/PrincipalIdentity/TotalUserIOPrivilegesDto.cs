/*
 * Holds two flags for an identity's combined I/O access, read and write, each kept in a private
 * serialized field behind a plain property; both start false, so a new instance grants neither.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling.PrincipalIdentity
{
    [DataContract]
    public class TotalUserIOPrivilegesDto : Dto
    {
        [DataMember]
        private bool hasReadAccess;

        [DataMember]
        private bool hasWriteAccess;

        public bool HasReadAccess
        {
            get
            {
                return this.hasReadAccess;
            }
            set
            {
                this.hasReadAccess = value;
            }
        }

        public bool HasWriteAccess
        {
            get
            {
                return this.hasWriteAccess;
            }
            set
            {
                this.hasWriteAccess = value;
            }
        }
    }
}
