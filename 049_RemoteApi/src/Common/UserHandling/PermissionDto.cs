/*
 * A named permission stored with an id and version from the DBDto base; Name stays editable, and
 * the private field name is what gets serialized.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class PermissionDto : DBDto
    {
        [DataMember]
        private string name;
        public PermissionDto(int id, int version, string name)
            : base(id, version)
        {
            this.name = name;
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
    }
}
