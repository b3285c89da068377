/*
 * Plain data for camera features: CameraFeature describes one feature, its allowed user types,
 * display name, request details and parameters, and is converted to a request DTO when sent.
 * CameraFeatureResponse pairs a returned text with a display name, and
 * CameraFeatureResponseEventArgs carries it through an event. Every property stays settable after
 * construction.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Services.DeviceFeatureControl;

namespace Client.LiveView.CameraFeatures.Private
{
    public class CameraFeature
    {
        [SuppressMessage("Microsoft.Design", "CA1054:UriPropertiesShouldNotBeStrings", Justification = "Mirroring property JSON response")]
        public CameraFeature(
            IList<UserTypeDto> users,
            string name,
            string niceName,
            string info,
            string requestType,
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
            VmsHint = vmsHint;
            VmsRequirement = vmsRequirement;
            Response = response;
            RequestUrl = requestUrl;
            Parameters = parameters;
        }
        /// <summary>
        /// A list naming neither Operator nor Admin leaves the feature hidden from the menu.
        /// </summary>
        public IList<UserTypeDto> Users { get; set; }

        public string Name { get; set; }

        public string NiceName { get; set; }

        public string Info { get; set; }

        public string RequestType { get; set; }

        public string VmsHint { get; set; }

        /// <summary>
        /// Any non-empty value hides the feature from the menu.
        /// </summary>
        public string VmsRequirement { get; set; }

        public bool Response { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "Mirroring property JSON response")]
        public string RequestUrl { get; set; }

        /// <summary>
        /// Replaced with dialog results before sending, so it need not keep the values it was built
        /// with.
        /// </summary>
        public IList<ParameterBase> Parameters { get; set; }
    }

    public class CameraFeatureResponse : Notifier
    {

        public CameraFeatureResponse(string response, string requestName)
        {
            Response = response;
            RequestName = requestName;
        }
        public string Response { get; set; }
        /// <summary>
        /// Holds the feature's NiceName when raised by the feature service.
        /// </summary>
        public string RequestName { get; set; }
    }

    public class CameraFeatureResponseEventArgs : System.EventArgs
    {
        public CameraFeatureResponseEventArgs(CameraFeatureResponse response)
        {
            Response = response;
        }
        public CameraFeatureResponse Response { get; set; }
    }
}
