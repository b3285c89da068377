/*
 * Reports the outcome of an add-server request: a result code plus the server's name, address and
 * id, all stored as given with no checks, so any of them may be null.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerManagement.Dtos
{
    [DataContract]
    public class AddServerResponseDto
    {
        /// <summary>
        /// The parameter order differs from the property order; the result code comes last here.
        /// </summary>
        public AddServerResponseDto(string name, string address, ServerIdDto serverIdDto, AddEditResultCodeDto addEditResultCodeDto)
        {
            AddEditResultCodeDto = addEditResultCodeDto;
            Name = name;
            Address = address;
            ServerIdDto = serverIdDto;
        }

        [DataMember]
        public AddEditResultCodeDto AddEditResultCodeDto { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public ServerIdDto ServerIdDto { get; private set; }

        [DataMember]
        public string Address { get; private set; }
    }
}
