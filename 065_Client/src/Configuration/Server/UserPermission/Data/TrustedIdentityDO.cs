using System;
using System.Security.Principal;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common;

namespace Client.Configuration.Server.UserPermission.Data
{
    /// <summary>
    /// Dependency Object representation of <see cref="TrustedIdentityDto"/>
    /// </summary>
    public class TrustedIdentityDO : DependencyObject
    {
        /// <summary>
        /// The backing Dependency Property declaration for <see cref="AuthorizationRuleId"/> 
        /// </summary>
        public static readonly DependencyProperty AuthorizationRuleIdProperty =
            DependencyProperty.Register("AuthorizationRuleId", typeof(int), typeof(TrustedIdentityDO), null);
        /// <summary>
        /// The backing Dependency Property declaration for <see cref="Sid"/> 
        /// </summary>
        public static readonly DependencyProperty SidProperty =
            DependencyProperty.Register("Sid", typeof(string), typeof(TrustedIdentityDO), null);
        /// <summary>
        /// The backing Dependency Property declaration for <see cref="Name"/> 
        /// </summary>
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(TrustedIdentityDO), null);
        /// <summary>
        /// The backing Dependency Property declaration for <see cref="IsAdmin"/> 
        /// </summary>
        public static readonly DependencyProperty IsAdminProperty =
            DependencyProperty.Register("IsAdmin", typeof(bool), typeof(TrustedIdentityDO), null);

        /// <summary>
        /// Initializes a new instance of the <see cref="TrustedIdentityDO"/> class. 
        /// </summary>
        public TrustedIdentityDO()
        {
        }

        /// <summary>Gets or sets the id of the associated rule.</summary>
        public int AuthorizationRuleId
        {
            // The casts depend on the registered types of int and bool. With null metadata, an
            // unset value is the type default: 0, false or null.
            get => (int)GetValue(AuthorizationRuleIdProperty);
            set => SetValue(AuthorizationRuleIdProperty, value);
        }

        /// <summary>Gets or sets the security id of the trusted user.</summary>
        public string Sid
        {
            get => (string)GetValue(SidProperty);
            set => SetValue(SidProperty, value);
        }

        /// <summary>Gets or sets the name of the trusted user.</summary>
        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        /// <summary>Gets or sets whether the trusted user is an admin.</summary>
        public bool IsAdmin
        {
            get => (bool)GetValue(IsAdminProperty);
            set => SetValue(IsAdminProperty, value);
        }
    }
}
