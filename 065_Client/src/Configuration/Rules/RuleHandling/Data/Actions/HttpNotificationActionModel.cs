/*
 * Holds the request settings of an HTTP notification rule action (URL, method, body, content type,
 * and optional authentication with a user name and password) and checks whether the authentication
 * settings are complete. All values are plain auto-properties. Clone keeps Id, Version and the
 * password-set flag, while Copy clears Id and Version and resets that flag.
 */
using System;
using System.Globalization;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    public class HttpNotificationActionModel : ActionModel
    {
        public HttpNotificationActionModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, WindowsClientApi.Services.RuleHandling.Actions.ActionType.HttpNotification)
        {
        }

        public string Url { get; set; }

        public bool IsAuthenticationRequired { get; set; }

        public HttpAuthenticationMethodDto AuthenticationMethod { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// When this is true, IsValid accepts an empty Password even if authentication is required.
        /// </summary>
        public bool HasPasswordSet { get; set; }

        /// <summary>
        /// Indicates if the password has changed.
        /// </summary>
        public bool IsDirtyPassword { get; set; }

        public HttpMethodType MethodType { get; set; }

        public string Body { get; set; }

        public string ContentType { get; set; }
        
        public bool IsMultiTriggeringEnabled { get; set; }

        public override string Description
        {
            get
            { 
                return string.Format(CultureInfo.CurrentCulture,
                    global::Client.Properties.Resources.RuleHandling_HttpNotificationDescription, Url); 
            }
        }

        public override bool IsValid
        {
            // The action is valid when no authentication is required, or when authentication is
            // required and either HasPasswordSet is true or Password is non-empty. For example,
            // required with HasPasswordSet false and Password "" gives false, while the same with
            // Password "x" gives true.
            get { return (IsAuthenticationRequired && (HasPasswordSet || !string.IsNullOrEmpty(Password))) || (!IsAuthenticationRequired); }
        }

        public override object Clone()
        {
            // Clone carries over every setting, including HasPasswordSet and IsDirtyPassword,
            // together with Id and Version.
            return new HttpNotificationActionModel(Id, Version, ServerId) { Url = Url, UserName = UserName, Password = Password, HasPasswordSet = HasPasswordSet, IsAuthenticationRequired = IsAuthenticationRequired, AuthenticationMethod = AuthenticationMethod, MethodType = MethodType, Body = Body, ContentType = ContentType, IsDirtyPassword = IsDirtyPassword, IsMultiTriggeringEnabled = IsMultiTriggeringEnabled };
        }

        public override object Copy()
        {
            // HasPasswordSet is forced to false, so a copy that requires authentication is only
            // valid if Password itself is non-empty.
            return new HttpNotificationActionModel(null, null, ServerId) { Url = Url, UserName = UserName, Password = Password, HasPasswordSet = false, IsAuthenticationRequired = IsAuthenticationRequired, AuthenticationMethod = AuthenticationMethod, MethodType = MethodType, Body = Body, ContentType = ContentType, IsDirtyPassword = IsDirtyPassword, IsMultiTriggeringEnabled = IsMultiTriggeringEnabled };
        }
    }
}
