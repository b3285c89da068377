using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for HttpNotification action
    /// </summary>
    [DataContract]
    public class HttpNotificationActionDto : ActionDto
    {
        /// <summary>
        /// Creates an instance of <see cref="HttpNotificationActionDto"/>
        /// </summary>
        /// <param name="id">Id of the action. Null if not yet added to the database.</param>
        /// <param name="version">Version of the action. Null if not yet added to the database.</param>
        public HttpNotificationActionDto(int? id, int? version) : base(id, version, ActionType.HttpNotification)
        {
            // New actions default to GET. A deserialized instance carries the sender's value
            // instead, because the contract serializer does not run this constructor.
            MethodType = HttpMethodType.Get;
        }

        /// <summary>
        /// Url of the HTTP call
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "We are checking that the user enters a valid Url. There is no need to confirm that the Url is still valid when transfering it to the database.")]
        [DataMember] public string Url { get; set; }

        /// <summary>
        /// Is username and password required
        /// </summary>
        [DataMember] public bool IsAuthenticationRequired { get; set; }

        /// <summary>
        /// The username
        /// </summary>
        [DataMember] public string UserName { get; set; }

        /// <summary>
        /// Password in plain text
        /// </summary>
        [DataMember] public string Password { get; set; }

        /// <summary>
        /// Does the action have a password set
        /// </summary>
        [DataMember] public bool HasPasswordSet { get; set; }

        /// <summary>
        /// The HTTP method of the request
        /// </summary>
        [DataMember] public HttpMethodType MethodType { get; set; }

        /// <summary>
        /// The body of the HTTP request
        /// </summary>
        [DataMember] public string Body { get; set; }

        /// <summary>
        /// The content-type; may or may not be required depending on the body being specified.
        /// </summary>
        [DataMember] public string ContentType { get; set; }

        /// <summary>How the notification authenticates when IsAuthenticationRequired.</summary>
        [DataMember] public HttpAuthenticationMethodDto AuthenticationMethod { get; set; }

        /// <summary>True: the notification is sent on every trigger, not only on the first.</summary>
        [DataMember] public bool IsMultiTriggeringEnabled { get; set; }
    }
}
