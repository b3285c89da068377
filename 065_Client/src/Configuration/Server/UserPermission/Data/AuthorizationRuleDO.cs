/*
 * Wraps either an authorization rule from the server's trusted database or an identity search
 * result as a WPF dependency object, so list views can bind to name, domain, details, type and
 * flags and filter on name and details. The constructor taking an AuthorizationRuleDto keeps that
 * rule as Dto and copies its local, trusted and protected flags. The constructor taking an
 * IdentityItemDto fills Sid and IsGroup instead and leaves Dto null. Both constructors fall back
 * to a resource text for Details when no description came in and the SID is the built-in
 * Administrators group. RoleName and RoleTypeToString turn the rule's first role into display
 * text.
 */
using System;
using System.Security.Principal;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Configuration.Server.UserPermission.Data;
using Client.Properties;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Common.UserSearch;

namespace Client.Configuration.Server.UserPermission.Data
{
	public class AuthorizationRuleDO : DependencyObject, IFilterable
	{
		public static readonly DependencyProperty NameProperty =
			DependencyProperty.Register(nameof(Name), typeof(string), typeof(AuthorizationRuleDO));

		public static readonly DependencyProperty DomainProperty =
			DependencyProperty.Register(nameof(Domain), typeof(string), typeof(AuthorizationRuleDO));

		public static readonly DependencyProperty DetailsProperty =
			DependencyProperty.Register(nameof(Details), typeof(string), typeof(AuthorizationRuleDO));

		public static readonly DependencyProperty IdentityTypeProperty =
			DependencyProperty.Register(nameof(IdentityType), typeof(IdentityType), typeof(AuthorizationRuleDO));

		public static readonly DependencyProperty IsLocalProperty =
			DependencyProperty.Register(nameof(IsLocal), typeof(bool), typeof(AuthorizationRuleDO));

		public static readonly DependencyProperty IsTrustedProperty =
			DependencyProperty.Register(nameof(IsTrusted), typeof(bool), typeof(AuthorizationRuleDO));

		public static readonly DependencyProperty IsProtectedProperty =
			DependencyProperty.Register(nameof(IsProtected), typeof(bool), typeof(AuthorizationRuleDO));

		/// <summary>
		/// Both constructors compare incoming SID strings against this value, which is built once
		/// from the well-known built-in Administrators SID.
		/// </summary>
		private static readonly string LocalAdministratorsSid =
			new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Value;

		/// <summary>
		/// Set only by the AuthorizationRuleDto constructor, so Dto and RoleName rely on the object
		/// having been built from a rule.
		/// </summary>
		private AuthorizationRuleDto dto;

		public AuthorizationRuleDO(AuthorizationRuleDto identity)
		{
			ArgumentNullException.ThrowIfNull(identity, nameof(identity));
			Name = identity.Name;
			Domain = identity.Domain;
			Details = identity.IdentityDetails;
			// Any rule that is not a UserAuthorizationRuleDto is shown as a group.
			IdentityType = identity is UserAuthorizationRuleDto ? IdentityType.User : IdentityType.Group;
			dto = identity;

			IsLocal = identity.IsLocal;
			IsTrusted = identity.IsTrusted;
			IsProtected = identity.IsProtected;
			
			// The TrustDB configuration might not have a description. Use a description if it is the default admin group.
			if (Details == null && identity.Sid == LocalAdministratorsSid)
				Details = Resources.UserManagement_GroupName_LocalAdministrators;
		}

		public AuthorizationRuleDO(IdentityItemDto identity)
		{
			ArgumentNullException.ThrowIfNull(identity, nameof(identity));
			Name = identity.UserName;
			Domain = identity.Domain;
			Details = identity.CommonName;
			// IsGroup drives both IdentityType and the IsGroup property, so the two stay in step
			// for search results.
			IdentityType = identity.IsGroup ? IdentityType.Group : IdentityType.User;
			IsLocal = identity.IsLocalServerIdentity;
			Sid = identity.Sid;
			IsGroup = identity.IsGroup;

			// Local system does not report a canonical name. Use a description.
			if (Details == null && identity.Sid == LocalAdministratorsSid)
				Details = Resources.UserManagement_GroupName_LocalAdministrators;
		}

		public AuthorizationRuleDto Dto
		{
			get { return dto; }
		}

		public string Name
		{
			get { return (string) GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		public string Domain
		{
			get { return (string) GetValue(DomainProperty); }
			set { SetValue(DomainProperty, value); }
		}

		public string Details
		{
			get { return (string) GetValue(DetailsProperty); }
			set { SetValue(DetailsProperty, value); }
		}

		/// <summary>
		/// Only the first role of the rule is shown and any further roles are ignored; an empty
		/// role list throws rather than returning blank text.
		/// </summary>
		public string RoleName
		{
			get
			{
				if (Dto.Roles.Count < 1)
					throw new InvalidOperationException("Need at least one role!");

				return RoleTypeToString(Dto.Roles[0].RoleTypeDto);
			}
		}

		/// <summary>
		/// Sid and IsGroup are plain CLR properties, not dependency properties, so bindings get no
		/// change notification when they are set.
		/// </summary>
		public string Sid { get; set; }

		public bool IsGroup { get; set; }

		public IdentityType IdentityType
		{
			get { return (IdentityType) GetValue(IdentityTypeProperty); }
			set { SetValue(IdentityTypeProperty, value); }
		}

		/// <summary>
		/// Derived from IdentityType on each read: Group gives the group label and every other
		/// value gives the user label.
		/// </summary>
		public string TypeString
		{
			get
			{
				if (IdentityType == IdentityType.Group)
					return Resources.UserManagement_Type_Group;

				return Resources.User;
			}
		}

		public bool IsLocal
		{
			get { return (bool) GetValue(IsLocalProperty); }
			set { SetValue(IsLocalProperty, value); }
		}

		public bool IsTrusted
		{
			get { return (bool)GetValue(IsTrustedProperty); }
			set { SetValue(IsTrustedProperty, value); }
		}

		public bool IsProtected
		{
			get { return (bool)GetValue(IsProtectedProperty); }
			set { SetValue(IsProtectedProperty, value); }
		}

		/// <summary>
		/// Maps the three known role kinds to localized names; any other value, such as an unnamed
		/// enum value cast from an int, throws ArgumentException.
		/// </summary>
		public static string RoleTypeToString(RoleTypeDto typeDto)
		{
			switch (typeDto)
			{
				case RoleTypeDto.Administrator:
					return Resources.Administrator;
				case RoleTypeDto.Operator:
					return Resources.Operator;
				case RoleTypeDto.Viewer:
					return Resources.Viewer;

				default:
					throw new ArgumentException("Invalid role type", nameof(typeDto));
			}
		}

		/// <summary>
		/// Supplies the values that IFilterable filtering matches against, so only Name and Details
		/// are searched and Domain and type are not; either value may be null.
		/// </summary>
		public object[] GetFilterableObjects()
		{
			object[] roles = new[]
			{
				Name,
				Details,
			};
			return roles;
		}
	}
}
