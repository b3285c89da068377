/*
 * Describes one action by Id and Name. The action is built from a template type and filled in by
 * free-form string parameters, and all of them are kept as plain strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules
{
    [DataContract]
    public class ActionDto
    {
        public ActionDto(string id, string name, string templateType, IDictionary<string, string> parameters)
        {
            Id = id;
            Name = name;
            TemplateType = templateType;
            Parameters = parameters;
        }

        [DataMember]
        public string Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string TemplateType { get; private set; }

        /// <summary>
        /// Stores the caller's dictionary reference. Keys and values stay plain strings and are
        /// neither parsed nor checked here.
        /// </summary>
        [DataMember]
        public IDictionary<string, string> Parameters { get; private set; }
    }
}
