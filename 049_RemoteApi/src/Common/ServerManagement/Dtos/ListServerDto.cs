/*
 * Describes one server in a listing: its id, name, roles, status and URI, all set once in the
 * constructor without checks and read-only afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerManagement.Dtos
{
    [DataContract]
    public class ListServerDto
    {
        public ListServerDto(ServerIdDto serverIdDto, 
            HashSet<ServerRoleDto> serverRoles, 
            ServerStatusDto serverStatusDto,
            Uri uri,
            string name)
        {
            ServerIdDto = serverIdDto;
            ServerRoles = serverRoles;
            ServerStatusDto = serverStatusDto;
            Uri = uri;
            Name = name;
        }

        [DataMember]
        public ServerIdDto ServerIdDto { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public HashSet<ServerRoleDto> ServerRoles { get; private set; }
        
        [DataMember]
        public ServerStatusDto ServerStatusDto { get; private set; }

        [DataMember]
        public Uri Uri { get; private set; }

        #region Overrides of Object

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Formats as ServerId:Name, so a server named Lobby gives
            // 3f2504e0-4f89-11d3-9a0c-0305e82c3301:Lobby; a null ServerIdDto throws
            // NullReferenceException, while a null Name leaves nothing after the colon.
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", ServerIdDto.ServerId, Name);
        }

        #endregion
    }
}
