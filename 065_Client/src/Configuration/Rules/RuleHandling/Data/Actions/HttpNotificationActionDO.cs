using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// Represents a rule action that sends an HTTP notification.
    /// </summary>
    public class HttpNotificationActionDO : ActionDO
    {
        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpNotificationActionDO"/> class.
        /// </summary>
        /// <param name="id">The id of the Http notification action.</param>
        /// <param name="version">The version of the Http notification action.</param>
        /// <param name="serverId">The id of the server that the Http notification action is located.</param>
        public HttpNotificationActionDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.HttpNotification)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets the Url associated with this action.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1056:UriPropertiesShouldNotBeStrings",
            Justification = "We are checking that the user enters a valid Url. There is no need to confirm that the Url is still valid when transferring it to the database.")]
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether authentication is required.
        /// </summary>
        public bool IsAuthenticationRequired { get; set; }

        /// <summary>
        /// Gets or sets the user name associated with the Url.
        /// </summary>
        public string UserName { get; set; }
        
        /// <summary>
        /// Gets or sets the password associated with the Url.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Url has a password set.
        /// </summary>
        public bool HasPasswordSet { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the password is a dirty password.
        /// <remarks>
        /// This property is used to determine whether to send a new password to the server
        /// or keep the existing one. This is typically set to true if the password has been changed.
        /// </remarks>
        /// </summary>
        public bool IsDirtyPassword { get; set; }

        /// <summary>
        /// Gets or sets the http method to use when sending the notification.
        /// </summary>
        public HttpMethodType MethodType { get; set; }

        /// <summary>
        /// Gets or sets the http body to use when sending the notification.
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Gets or sets the content type to use when sending the notification.
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Gets the description of the rule.
        /// </summary>
        public override string Description
        {
            // Only Url appears in the text; user name, password, body and method are left out. A
            // null Url formats as an empty string.
            [ExcludeFromCodeCoverage]
            [DebuggerStepThrough]
            get { return string.Format(CultureInfo.CurrentCulture, Resources.RuleHandling_HttpNotificationDescription, Url); }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "We are not interested in validating the arguments of this method, we only care of overwritting the default behaviour of Clone.")]
        public override object Clone()
        {
            // Every property is copied, including Password and IsDirtyPassword, so converting a
            // copy sends the same password decision to the server as the original would.
            // HasPasswordSet and IsDirtyPassword are kept apart because the DTO-to-DO conversion
            // fills only HasPasswordSet.
            return new HttpNotificationActionDO(Id, Version, ServerId)
                {
                    Url = Url,
                    UserName = UserName,
                    Password = Password,
                    HasPasswordSet = HasPasswordSet,
                    IsAuthenticationRequired = IsAuthenticationRequired,
                    MethodType = MethodType,
                    Body = Body, 
                    ContentType = ContentType,
                    IsDirtyPassword = IsDirtyPassword
                };
        }
    }
}
