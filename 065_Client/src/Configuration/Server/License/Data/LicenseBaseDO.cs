/*
 * Provides a WPF DependencyObject base that holds license details for data binding. Each property
 * is a thin CLR wrapper over a dependency property registered on LicenseBaseDO, so every derived
 * license type shares one property set. No metadata is supplied at registration, so an unset
 * property reads as the default of its type: null for the string and the DateTime?, false for the
 * bools, 0 for the int, and default(DateTime) for the dates.
 */
using System;
using System.Windows;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Data
{
    public abstract class LicenseBaseDO : DependencyObject
    {
        /// <summary>
        /// Each registered name equals its wrapper's name, and the owner type is this base class,
        /// so derived classes inherit these registrations.
        /// </summary>
        public static readonly DependencyProperty LicenseDisplayTextProperty = DependencyProperty.Register("LicenseDisplayText", typeof(string), typeof(LicenseBaseDO));

        public static readonly DependencyProperty LicenseHasSupportProperty = DependencyProperty.Register("LicenseHasSupport", typeof(bool), typeof(LicenseBaseDO));

        public static readonly DependencyProperty LicenseTypeProperty = DependencyProperty.Register("LicenseType", typeof(LicenseTypeDto), typeof(LicenseBaseDO));

        public static readonly DependencyProperty ExpiresLocalProperty = DependencyProperty.Register("ExpiresLocal", typeof(DateTime), typeof(LicenseBaseDO));

        public static readonly DependencyProperty ExpiresGraceLocalProperty = DependencyProperty.Register("ExpiresGraceLocal", typeof(DateTime), typeof(LicenseBaseDO));

        /// <summary>
        /// Registered as DateTime?, so it reads null until a value is set.
        /// </summary>
        public static readonly DependencyProperty LicenseTimestampLocalProperty = DependencyProperty.Register("LicenseTimestampLocal", typeof(DateTime?), typeof(LicenseBaseDO));

        public static readonly DependencyProperty HasInstallationDateProperty = DependencyProperty.Register("HasInstallationDate", typeof(bool), typeof(LicenseBaseDO));

        public static readonly DependencyProperty IsGraceProperty = DependencyProperty.Register("IsGrace", typeof(bool), typeof(LicenseBaseDO));

        public static readonly DependencyProperty IsImplicitLicenseProperty = DependencyProperty.Register("IsImplicitLicense", typeof(bool), typeof(LicenseBaseDO));

        public static readonly DependencyProperty NumberOfCamerasProperty = DependencyProperty.Register("NumberOfCameras", typeof(int), typeof(LicenseBaseDO));

        /// <summary>
        /// WPF bindings call SetValue directly and bypass these wrappers, so extra logic added here
        /// would not run for bound updates.
        /// </summary>
        public string LicenseDisplayText
        {
            get { return (string)GetValue(LicenseDisplayTextProperty); }
            set { SetValue(LicenseDisplayTextProperty, value); }
        }

        public bool LicenseHasSupport
        {
            get { return (bool)GetValue(LicenseHasSupportProperty); }
            set { SetValue(LicenseHasSupportProperty, value); }
        }

        public LicenseTypeDto LicenseType
        {
            get { return (LicenseTypeDto)GetValue(LicenseTypeProperty); }
            set { SetValue(LicenseTypeProperty, value); }
        }

        /// <summary>
        /// Until set, this reads default(DateTime), i.e. DateTime.MinValue.
        /// </summary>
        public DateTime ExpiresLocal
        {
            get { return (DateTime)GetValue(ExpiresLocalProperty); }
            set { SetValue(ExpiresLocalProperty, value); }
        }

        public DateTime ExpiresGraceLocal
        {
            get { return (DateTime)GetValue(ExpiresGraceLocalProperty); }
            set { SetValue(ExpiresGraceLocalProperty, value); }
        }

        public DateTime? LicenseTimestampLocal
        {
            get { return (DateTime?)GetValue(LicenseTimestampLocalProperty); }
            set { SetValue(LicenseTimestampLocalProperty, value); }
        }

        public bool? HasInstallationDate
        {
            get { return (bool)GetValue(HasInstallationDateProperty); }
            set { SetValue(HasInstallationDateProperty, value); }
        }

        public bool IsGrace
        {
            get { return (bool)GetValue(IsGraceProperty); }
            set { SetValue(IsGraceProperty, value); }
        }

        public bool IsImplicitLicense
        {
            get { return (bool)GetValue(IsImplicitLicenseProperty); }
            set { SetValue(IsImplicitLicenseProperty, value); }
        }

        /// <summary>
        /// No validation callback is registered, so any int value is accepted, including negative
        /// ones.
        /// </summary>
        public int NumberOfCameras
        {
            get { return (int)GetValue(NumberOfCamerasProperty); }
            set { SetValue(NumberOfCamerasProperty, value); }
        }
    }
}
