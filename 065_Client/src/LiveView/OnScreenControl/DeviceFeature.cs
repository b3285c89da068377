/*
 * Holds one on-screen control feature of a device: which user roles may use it, its display name
 * and info text, the request it sends (type, URL, payload, JSON template), a VMS hint and
 * requirement, whether a response is expected, and its parameters. OldOnScreenControlService
 * builds menu entries from these objects and makes one copy per option value for direct entries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Client.LiveView.OnScreenControl.UI;
using WindowsClientApi.Services.OnScreenControl;

namespace Client.LiveView.OnScreenControl
{
    public class DeviceFeature
    {
        /// <summary>
        /// Stores each argument as given, with no null checks, so Users and Parameters are the
        /// caller's own list instances.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1054:UriPropertiesShouldNotBeStrings",
            Justification = "Mirroring property JSON response")]
        public DeviceFeature(IList<UserTypeDto> users,
            string name,
            string niceName,
            string info,
            string requestType,
            string requestPayload,
            string jsonTemplate,
            string vmsHint,
            string vmsRequirement,
            bool response,
            string requestUrl,
            IList<ParameterBase> parameters)
        {
            Users = users;
            Name = name;
            NiceName = niceName;
            Info = info;
            RequestType = requestType;
            RequestPayload = requestPayload;
            JsonTemplate = jsonTemplate;
            VmsHint = vmsHint;
            VmsRequirement = vmsRequirement;
            Response = response;
            RequestUrl = requestUrl;
            Parameters = parameters;
        }

        public IList<UserTypeDto> Users { get; set; }
        public string Name { get; set; }
        public string NiceName { get; set; }
        public string Info { get; set; }
        public string RequestType { get; set; }
        public string JsonTemplate { get; set; }
        public string RequestPayload { get; set; }
        public string VmsHint { get; set; }
        public string VmsRequirement { get; set; }
        public bool Response { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings",
            Justification = "Mirroring property JSON response")]
        public string RequestUrl { get; set; }

        /// <summary>
        /// Can be replaced after construction: the service swaps this list for the user's input
        /// values plus the fixed JSON parameters just before sending.
        /// </summary>
        public IList<ParameterBase> Parameters { get; set; }
    }
}
