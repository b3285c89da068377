using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    /// <summary>Data transfer object class describing users that exist on a device.</summary>
    [DataContract]
    public class DeviceUsersDto : DBDto
    {
        /// <summary>
        /// The device address.
        /// </summary>
        [DataMember]
        public string Address { get; private set; }

        /// <summary>
        /// The MAC address of the device
        /// </summary>
        [DataMember]
        public string MacAddress { get; private set; }

        /// <summary>
        /// Contains the maximum password length of the device.
        /// </summary>
        [DataMember]
        public int MaxPasswordLength { get; private set; }

        /// <summary>
        /// Contains a <c>DeviceOperationResult</c> that describes the result of the <c>devices user call</c>.
        /// </summary>
        /// <remarks>This property is used to describe all the errors within the <c>device user</c> part of the 
        /// system. If the <c>user operation</c> shoes a result that is not well-known, the result of the 
        /// operation will be <c>DeviceOperationResult.Unknown</c> and <see cref="Users"/> contains <c>null</c>.
        /// </remarks>
        [DataMember]
        public DeviceOperationResult Result { get; private set; }

        /// <summary>
        /// Contains a list of <c>UserDto</c>'s that hold information about each user.
        /// </summary>
        [DataMember]
        public IList<UserDto> Users { get; private set; }

        /// <summary>
        /// The password rules the device enforces; None until the server reports them.
        /// </summary>
        [DataMember]
        public PasswordPolicies PasswordPolicies { get; set; }

        /// <summary>Initializes the data transfer object</summary>
        /// <param name="id">User id. Null if not yet added to the database.</param>
        /// <param name="version">Version of the user. Null if not yet added to the database.</param>
        /// <param name="address">The address of the device</param>
        /// <param name="macAddress">The mac address of the device</param>
        /// <param name="maxPasswordLength">The maximum password length that the device supports</param>
        /// <param name="result">The result of the users operation</param>
        /// <param name="users">The users stored on the device</param>
        public DeviceUsersDto(int? id, int? version, string address, string macAddress, int maxPasswordLength, DeviceOperationResult result, IList<UserDto> users)
            : base(id, version)
        {
            // Address and MAC address must be non-empty whatever the result. Whitespace-only
            // strings are rejected too.
            if (string.IsNullOrWhiteSpace(address))
            {
                throw new ArgumentException("address parameter cannot be null or empty", "address");
            }
            if (string.IsNullOrWhiteSpace(macAddress))
            {
                throw new ArgumentException("MAC address parameter cannot be null or empty", "macAddress");
            }
            // A positive maximum password length is required only when the result is Ok. Failed
            // results may carry zero or a negative value.
            if (result == DeviceOperationResult.Ok && maxPasswordLength <= 0)
            {
                throw new ArgumentException("maxPasswordLength parameter must be a positive integer.", "maxPasswordLength");
            }
           
            // Users must never be null here, even for a result other than Ok. Pass an empty list
            // instead.
            if (users == null)
            {
                throw new ArgumentNullException("users");
            }

            Address = address;
            MacAddress = macAddress;
            MaxPasswordLength = maxPasswordLength;
            Result = result;
            Users = users;
        }
    }
}
