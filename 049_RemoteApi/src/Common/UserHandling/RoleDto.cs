/*
 * A named role stored with an id and version. It carries a RoleTypeDto and its position in a
 * RolesCollectionDto, and that position is serialized so it survives transport.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class RoleDto : DBDto
    {
        [DataMember]
        private string name;
        [DataMember]
        private int index;
        [DataMember]
        private RoleTypeDto roleTypeDto;

        public RoleDto(int id, int version, string name)
            : base(id, version)
        {
            this.name = name;
            // -1 marks a role not yet placed in a collection; RolesCollectionDto.Add overwrites
            // it, and FindRoleByIndex(-1) returns null.
            this.index = -1;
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

        //index in RolesCollectionDto
        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        public RoleTypeDto RoleTypeDto
        {
            get
            {
                return this.roleTypeDto;
            }
            set
            {
                this.roleTypeDto = value;
            }
        }
    }
}
