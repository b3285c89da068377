/*
 * Wraps one AuthorizationRuleDto as a bindable row in the user permission list, copying its name,
 * domain, details, identity kind, flags and first role into observable properties. The constructor
 * records the server and SID once and then calls RefreshViewModel, which can be called again with
 * a newer DTO to update the other properties in place. The role yields a localized role name, and
 * the saved flag and identity kind combine into a two-character sort key.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels
{
    using System.Linq;
    using System.Security.Principal;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    using Client.Configuration.Server.UserPermission.Data;
    using Client.Properties;

    using WindowsClientApi.Common.UserHandling;

    public class IdentityViewModel : ViewModelBase, IFilterable
    {
        /// <summary>
        /// Built once from the well-known built-in Administrators group SID in string form, and
        /// compared with incoming SIDs to give that group a readable description.
        /// </summary>
        private static readonly string LocalAdministratorsSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Value;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentityViewModel"/> class.
        /// </summary>
        /// <param name="identity">The identity change history.</param>
        /// <param name="server">Server reference</param>
        public IdentityViewModel(AuthorizationRuleDto identity, ServerInformation server)
        {
            this.Server = server;

            // Sid is assigned only here; RefreshViewModel does not update it.
            this.Sid = identity.Sid;

            this.RefreshViewModel(identity);
        }

        public AuthorizationRuleDto Dto { get; private set; }

        /// <summary>
        /// Gets name
        /// </summary>
        public string Name { get => this.Get<string>(); private set => this.Set(value); }
        /// <summary>
        /// Gets Domain
        /// </summary>
        public string Domain { get => this.Get<string>(); private set => this.Set(value); }
        /// <summary>
        /// Gets server which identity belongs to
        /// </summary>
        public ServerInformation Server { get => this.Get<ServerInformation>(); private set => this.Set(value); }
        /// <summary>
        /// Gets Details
        /// </summary>
        public string Details { get => this.Get<string>(); private set => this.Set(value); }
        /// <summary>
        /// Gets role type used to determine assigned privileges
        /// </summary>
        public RoleTypeDto Role { get => this.Get<RoleTypeDto>(); private set => this.Set(value); }

        /// <summary>
        /// Gets role name used for visualization
        /// </summary>
        public string RoleName { get => this.Get<string>(); private set => this.Set(value); }

        /// <summary>
        /// Gets a value containing the user/group SID
        /// </summary>
        public string Sid { get => this.Get<string>(); private set => this.Set(value); }

        /// <summary>
        /// Gets a value indicating whether or not this identity represents a group or not.
        /// </summary>
        public bool IsGroup { get => this.Get<bool>(); private set => this.Set(value); }

        /// <summary>
        /// Gets the IdentityType
        /// </summary>
        public IdentityType IdentityType { get => this.Get<IdentityType>(); private set { this.Set(value); this.IsGroup = value == IdentityType.Group; } }

        public bool IsLocal { get => this.Get<bool>(); private set => this.Set(value); }

        public bool IsSaved { get => this.Get<bool>(); private set => this.Set(value); }

        public bool IsProtected { get => this.Get<bool>(); private set => this.Set(value); }

        public string SortedTypeOrder { get => this.Get<string>(); private set => this.Set(value); }

        /// <summary>
        /// Server.Name is dereferenced here, so a null server passed to the constructor throws when
        /// filtering.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return
            [
                this.Name,
                this.RoleName,
                this.Server.Name,
                this.Domain,
                this.Details
            ];
        }

        public void RefreshViewModel(AuthorizationRuleDto identity)
        {
            this.Name = identity.Name;
            this.Domain = identity.Domain;
            this.Details = identity.IdentityDetails;
            // Any DTO that is not a UserAuthorizationRuleDto counts as a group; the IdentityType
            // setter also updates IsGroup.
            this.IdentityType = identity is UserAuthorizationRuleDto ? IdentityType.User : IdentityType.Group;

            this.Dto = identity;

            this.IsLocal = identity.IsLocal;
            this.IsSaved = identity.IsTrusted;
            this.IsProtected = identity.IsProtected;
            // A null Roles list, an empty list or a null first entry all fall back to the enum
            // default.
            this.Role = this.Dto.Roles?.FirstOrDefault()?.RoleTypeDto ?? default;
            // Must run after Role is assigned, because it maps the current Role to its display
            // text.
            this.UpdateRoleNameString();
            // First character is 1 for unsaved and 2 for saved, second is 1 for group and 2 for
            // user; an unsaved user gives "12", so a plain string sort puts unsaved before saved
            // and, within each, groups before users.
            this.SortedTypeOrder = (this.IsSaved ? "2" : "1") + (this.IdentityType == IdentityType.User ? "2" : "1");

            // Fills in a description only when the DTO brings none, so server-supplied details
            // still win for the Administrators group.
            if (this.Details == null && identity.Sid == LocalAdministratorsSid)
            {
                this.Details = Resources.UserManagement_GroupName_LocalAdministrators;
            }
        }

        private void UpdateRoleNameString()
        {
            // Any role other than Administrator, Operator and Viewer, including the default, shows
            // as an empty string.
            this.RoleName = this.Role switch
            {
                RoleTypeDto.Administrator => Resources.Administrator,
                RoleTypeDto.Operator => Resources.Operator,
                RoleTypeDto.Viewer => Resources.Viewer,
                _ => string.Empty,
            };
        }
    }
}
