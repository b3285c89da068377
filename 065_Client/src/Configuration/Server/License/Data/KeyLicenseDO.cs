using System.Windows;

namespace Client.Configuration.Server.License.Data
{
    /// <summary>
    /// Holds the licence key, access code and server id as dependency properties so bindings see
    /// each change; all three default to null until set.
    /// </summary>
    public class KeyLicenseDO : LicenseBaseDO
    {
        /// <summary>
        ///     Register the dependency properties.
        /// </summary>
        public static readonly DependencyProperty LicenseKeyProperty = DependencyProperty.Register("LicenseKey",
            typeof(string),
            typeof(KeyLicenseDO));

        /// <summary>
        ///     Register the dependency properties.
        /// </summary>
        public static readonly DependencyProperty AccessCodeProperty = DependencyProperty.Register("AccessCode",
            typeof(string),
            typeof(KeyLicenseDO));

        /// <summary>
        ///     Register the dependency properties.
        /// </summary>
        public static readonly DependencyProperty ServerIdProperty = DependencyProperty.Register("ServerId",
            typeof(string),
            typeof(KeyLicenseDO));

        /// <summary>
        ///     Gets or sets the license key.
        /// </summary>
        public string LicenseKey
        {
            // Goes through the dependency property store rather than a field, so a binding or
            // style value can supply it.
            get { return (string)GetValue(LicenseKeyProperty); }
            set { SetValue(LicenseKeyProperty, value); }
        }

        /// <summary>
        ///     Gets or sets the access code.
        /// </summary>
        public string AccessCode
        {
            get { return (string)GetValue(AccessCodeProperty); }
            set { SetValue(AccessCodeProperty, value); }
        }

        /// <summary>
        ///     Gets or sets the server id.
        /// </summary>
        public string ServerId
        {
            get { return (string)GetValue(ServerIdProperty); }
            set { SetValue(ServerIdProperty, value); }
        }
    }
}
