/*
 * Holds one device feature for on-screen control as plain data: users, names, info text, an
 * optional channel, request type, payload, JSON template and URL, two string lists, a boolean flag
 * and a parameter list. No logic is attached, and every property has a public setter.
 */
using System.Collections.Generic;
using WindowsClientApi.Services.OnScreenControl;

namespace Client.Views.OnScreenControl
{
    public class DeviceFeature
    {
        /// <summary>
        /// Copies each argument into the property of the same name without checks, so null
        /// arguments stay null. List arguments are stored by reference, so later changes to the
        /// caller's lists show through here.
        /// </summary>
        public DeviceFeature(
            IList<UserTypeDto> users,
            string name,
            string niceName,
            string info,
            int? channel,
            string requestType,
            string requestPayload,
            string jsonTemplate,
            IReadOnlyList<string> vmsHints,
            IReadOnlyList<string> vmsRequirements,
            bool response,
            string requestUrl,
            IList<ParameterBase> parameters)
        {
            Users = users;
            Name = name;
            NiceName = niceName;
            Info = info;
            Channel = channel;
            RequestType = requestType;
            RequestPayload = requestPayload;
            JsonTemplate = jsonTemplate;
            VmsHints = vmsHints;
            VmsRequirements = vmsRequirements;
            Response = response;
            RequestUrl = requestUrl;
            Parameters = parameters;
        }

        public IList<UserTypeDto> Users { get; set; }
        public string Name { get; set; }
        public string NiceName { get; set; }
        public string Info { get; set; }
        /// <summary>
        /// Nullable, so a feature can be built with no channel value at all.
        /// </summary>
        public int? Channel { get; set; }
        public string RequestType { get; set; }
        public string JsonTemplate { get; set; }
        public string RequestPayload { get; set; }
        public IReadOnlyList<string> VmsHints { get; set; }
        public IReadOnlyList<string> VmsRequirements { get; set; }
        public bool Response { get; set; }
        public string RequestUrl { get; set; }
        public IList<ParameterBase> Parameters { get; set; }
    }
}
