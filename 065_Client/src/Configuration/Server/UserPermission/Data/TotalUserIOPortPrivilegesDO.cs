/*
 * Bindable pair of read and write flags for an I/O port permission, stored as WPF dependency
 * properties and copyable through ICloneable.
 */
using System.Windows;

namespace Client.Configuration.Server.UserPermission.Data
{
    public class TotalUserIOPortPrivilegesDO : DependencyObject, System.ICloneable
    {
        /// <summary>
        /// Registered with no metadata, so the property default is false; the constructor also sets
        /// it explicitly.
        /// </summary>
        public static readonly DependencyProperty HasReadAccessProperty =
                    DependencyProperty.Register(nameof(HasReadAccess), typeof(bool), typeof(TotalUserIOPortPrivilegesDO), null);

        public static readonly DependencyProperty HasWriteAccessProperty =
                   DependencyProperty.Register(nameof(HasWriteAccess), typeof(bool), typeof(TotalUserIOPortPrivilegesDO), null);


        public TotalUserIOPortPrivilegesDO()
        {
            HasReadAccess = false;
            HasWriteAccess = false;
        }

        public bool HasReadAccess
        {
            get { return (bool)GetValue(HasReadAccessProperty); }
            set { SetValue(HasReadAccessProperty, value); }
        }

        public bool HasWriteAccess
        {
            get { return (bool)GetValue(HasWriteAccessProperty); }
            set { SetValue(HasWriteAccessProperty, value); }
        }

        /// <summary>
        /// Returns a new, independent instance holding the same two flag values; changing the copy
        /// leaves this one untouched.
        /// </summary>
        public object Clone()
        {
            var copy = new TotalUserIOPortPrivilegesDO
            {
                HasReadAccess = HasReadAccess,
                HasWriteAccess = HasWriteAccess
            };

            return copy;
        }
    }
}
