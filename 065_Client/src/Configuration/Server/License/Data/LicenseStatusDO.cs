/*
 * Exposes the server's license status as bindable WPF properties: mode, licensed and remaining
 * camera counts, grace flags and demo state. Only the remaining-licenses count has a callback,
 * which makes WPF re-query command availability when it changes.
 */
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Video.Licensing;


namespace Client.Configuration.Server.License.Data
{
    public class LicenseStatusDO : DependencyObject
    {
        /// <summary>
        /// Until set, LicenseMode holds the enum's zero value, the counts hold 0 and the flags hold
        /// false, because no metadata gives defaults.
        /// </summary>
        public static readonly DependencyProperty LicenseModeProperty = DependencyProperty.Register("LicenseMode", typeof(LicenseModeDto), typeof(LicenseStatusDO));
        public static readonly DependencyProperty LicensedCameraCountProperty = DependencyProperty.Register("LicensedCameraCount", typeof(int), typeof(LicenseStatusDO));
        /// <summary>
        /// The callback runs only when the effective value changes, e.g. from 3 to 2, not when 2 is
        /// assigned again.
        /// </summary>
        public static readonly DependencyProperty CameraLicensesLeftProperty = DependencyProperty.Register("CameraLicensesLeft", typeof(int), typeof(LicenseStatusDO),new PropertyMetadata(OnCameraLicensesLeftChanged));
        public static readonly DependencyProperty HasLicensesInGraceModeProperty = DependencyProperty.Register("HasLicensesInGraceMode", typeof(bool), typeof(LicenseStatusDO));
        public static readonly DependencyProperty GraceModeExpiredForAllLicensesProperty = DependencyProperty.Register("GraceModeExpiredForAllLicenses", typeof(bool), typeof(LicenseStatusDO));
        /// <summary>
        /// The demo state is a DemoStatusDto stored under the registered name DemoHasExpired. The
        /// DemoStatus accessor below is the only code here that reads or writes it.
        /// </summary>
        public static readonly DependencyProperty DemoHasExpiredProperty = DependencyProperty.Register("DemoHasExpired", typeof(DemoStatusDto), typeof(LicenseStatusDO));
        public static readonly DependencyProperty DemoDaysLeftProperty = DependencyProperty.Register("DemoDaysLeft", typeof(int), typeof(LicenseStatusDO));     
     
        
        public LicenseModeDto LicenseMode
        {
            get { return (LicenseModeDto)GetValue(LicenseModeProperty); }
            set { SetValue(LicenseModeProperty, value); }
        }

        public int LicensedCameraCount
        {
            get { return (int)GetValue(LicensedCameraCountProperty); }
            set { SetValue(LicensedCameraCountProperty, value); }
        }

        public int CameraLicensesLeft
        {
            get { return (int)GetValue(CameraLicensesLeftProperty); }
            set { SetValue(CameraLicensesLeftProperty, value); }
        }

        public bool HasLicensesInGraceMode
        {
            get { return (bool)GetValue(HasLicensesInGraceModeProperty); }
            set { SetValue(HasLicensesInGraceModeProperty, value); }
        }

        public bool GraceModeExpiredForAllLicenses
        {
            get { return (bool)GetValue(GraceModeExpiredForAllLicensesProperty); }
            set { SetValue(GraceModeExpiredForAllLicensesProperty, value); }
        }
      public DemoStatusDto DemoStatus
        {
            get { return (DemoStatusDto)GetValue(DemoHasExpiredProperty); }
            set { SetValue(DemoHasExpiredProperty, value); }
        }

        public int DemoDaysLeft
        {
            get { return (int)GetValue(DemoDaysLeftProperty); }
            set { SetValue(DemoDaysLeftProperty, value); }
        }
        
        /// <summary>
        /// InvalidateRequerySuggested is static and raises RequerySuggested for every command
        /// routed through CommandManager, not only commands tied to this object. It queues the
        /// re-evaluation, which WPF performs later on the UI dispatcher.
        /// </summary>
        private static void OnCameraLicensesLeftChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            //Refresh the add button. UGLY UGLY UGLY.
            CommandManager.InvalidateRequerySuggested();
        }
    
    }


}
