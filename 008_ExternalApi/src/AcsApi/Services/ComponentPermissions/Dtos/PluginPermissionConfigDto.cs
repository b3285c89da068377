/*
 * Describes one permission a plugin declares: its id, string-keyed names, a type string, keys of
 * linked web pages and a default value. Outside the class, code creates it only through
 * CreateBoolPermissionConfig, which fixes Type to "Bool". Json.NET reaches the private constructor
 * through JsonConstructor, and With copies through that same constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telvonex.Core;
using Newtonsoft.Json;

namespace ExternalApi.AcsApi.Services.ComponentPermissions.Dtos
{
    [DataContract]
    public class PluginPermissionConfigDto
    {
        public const string BoolType = "Bool";

        /// <summary>
        /// Json.NET binds JSON properties to these parameters by name, ignoring case, so the
        /// parameter names are part of the wire format.
        /// </summary>
        [JsonConstructor]
        private PluginPermissionConfigDto(string permissionId, IReadOnlyDictionary<string, string> names,
            string type, IReadOnlyList<string> linkedWebPageKeys, object defaultValue)
        {
            PermissionId = permissionId;
            Names = names;
            Type = type;
            LinkedWebPageKeys = linkedWebPageKeys;
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// defaultValue is typed object and is not checked to be a bool, so any value, including
        /// null, is stored.
        /// </summary>
        public static PluginPermissionConfigDto CreateBoolPermissionConfig(string permissionId,
            IReadOnlyDictionary<string, string> names, IReadOnlyList<string> linkedWebPageKeys, object defaultValue)
        {
            return new PluginPermissionConfigDto(permissionId, names, BoolType, linkedWebPageKeys, defaultValue);
        }

        [DataMember]
        public string PermissionId { get; }
        
        [DataMember]
        public IReadOnlyDictionary<string, string> Names { get; }
        
        [DataMember]
        public string Type { get; }

        [DataMember]
        public IReadOnlyList<string> LinkedWebPageKeys { get; }
        
        /// <summary>
        /// Because the type is object, after Json.NET deserialization this holds whatever the
        /// reader produced for the token, such as a boolean for true or a JObject for a nested
        /// object.
        /// </summary>
        [DataMember]
        public object DefaultValue { get; }

        /// <summary>
        /// Can change Type away from "Bool", which the factory alone never produces; every other
        /// field falls back to its current value through Or.
        /// </summary>
        public PluginPermissionConfigDto With(
            With<string> permissionId = default,
            With<IReadOnlyDictionary<string, string>> names = default,
            With<string> type = default,
            With<IReadOnlyList<string>> linkedWebPageKeys = default,
            With<object> defaultValue = default)
        {
            return new PluginPermissionConfigDto(
                permissionId: permissionId.Or(PermissionId),
                names: names.Or(Names), 
                type: type.Or(Type),
                linkedWebPageKeys: linkedWebPageKeys.Or(LinkedWebPageKeys),
                defaultValue: defaultValue.Or(DefaultValue));
        }
    }
}
