/*
 * Bundles the server's license list with two camera counts for binding. The converter fills it
 * from the license support DTO.
 */
using System.Collections.Generic;
using System.Windows;

namespace Client.Configuration.Server.License.Data
{
    public class LicenseSupportDO:DependencyObject
    {
        /// <summary>
        /// The list is stored by reference, so adding or removing items raises no property change;
        /// only assigning a different list does. It is null until set and stays null when the DTO
        /// had no list.
        /// </summary>
        public static readonly DependencyProperty LicensesProperty = DependencyProperty.Register("Licenses",typeof(IList<LicenseBaseDO>),typeof(LicenseSupportDO));
        public static readonly DependencyProperty NumberOfLicensedCamerasProperty = DependencyProperty.Register("NumberOfLicensedCameras",typeof(int),typeof(LicenseSupportDO));
        public static readonly DependencyProperty RealNumberOfLicensedCamerasProperty = DependencyProperty.Register("RealNumberOfLicensedCameras",typeof(int),typeof(LicenseSupportDO));

        public IList<LicenseBaseDO> Licenses
        {
            get { return (IList<LicenseBaseDO>) GetValue(LicensesProperty); }
            set{ SetValue(LicensesProperty,value);}
        }
        /// <summary>
        /// The number of camera's the system "sees fit" to allow.
        /// </summary>
        public int NumberOfLicensedCameras
        {
            get { return (int)GetValue(NumberOfLicensedCamerasProperty); }
            set { SetValue(NumberOfLicensedCamerasProperty, value); }
        }
        /// <summary>
        /// The actual amount of licenses the system got
        /// </summary>
        public int RealNumberOfLicensedCameras
        {
            get { return (int)GetValue(RealNumberOfLicensedCamerasProperty); }
            set { SetValue(RealNumberOfLicensedCamerasProperty, value); }
        }
    }
}
