/*
 * Describes an HTTP endpoint a component exposes: its URI, the HTTP methods it accepts and the
 * user permission it requires. It is serializable through data contracts and Json.NET, and With
 * returns changed copies through the public constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telvonex.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ExternalApi.AcsApi.Services.ComponentEndpoints.Dtos
{
    [DataContract]
    public class EndpointDto
    {
        public EndpointDto(Uri uri, IReadOnlyList<HttpMethodDto> methods, UserPermissionDto userPermission)
        {
            Uri = uri;
            Methods = methods;
            UserPermission = userPermission;
        }

        [DataMember]
        public Uri Uri { get; }

        [DataMember]
        public IReadOnlyList<HttpMethodDto> Methods { get; }
        
        /// <summary>
        /// Json.NET writes this enum as its member name, with DefaultNamingStrategy keeping the
        /// name's casing and the false argument rejecting integer values on read. Required.Always
        /// makes JSON without this property fail to deserialize.
        /// </summary>
        [DataMember, JsonProperty(Required = Required.Always), JsonConverter(typeof(StringEnumConverter), typeof(DefaultNamingStrategy), new object[] { }, false)]
        public UserPermissionDto UserPermission { get; }

        public EndpointDto With(
            With<Uri> uri = default,
            With<IReadOnlyList<HttpMethodDto>> methods = default,
            With<UserPermissionDto> userPermission = default)
        {
            return new EndpointDto(
                uri.Or(Uri),
                methods.Or(Methods),
                userPermission.Or(UserPermission));
        }
    }
}
