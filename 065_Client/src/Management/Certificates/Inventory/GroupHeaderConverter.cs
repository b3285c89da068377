/*
 * Turns the items of one grouped inventory section into its header text by counting the entries
 * that have a certificate and the entries that do not. Only counts above zero are shown. For
 * example, 3 with and 1 without gives the plural installed text, a comma, then the singular
 * without-certificate text. The conversion works one way only.
 */
using CA.Core.Properties;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Client.Management.Certificates.Inventory
{
    public class GroupHeaderConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Each item must be a DeviceCertificateViewModel, or the cast in the count throws.
            List<object> results = ((IEnumerable<object>)value).ToList();
            int installedCertificates = results.Count(c => ((DeviceCertificateViewModel)c).HasCertificate);
            int deviceWithoutCertificates = results.Count - installedCertificates;

            // An empty group has both counts at zero, takes this branch and shows the
            // without-certificate text for 0.
            if (installedCertificates == 0)
            {
                return GetDevicesWithoutCertificatesString(deviceWithoutCertificates);
            }
            else if (deviceWithoutCertificates == 0)
            {
                return GetInstalledCountString(installedCertificates);
            }
            return GetInstalledCountString(installedCertificates) + ", " + GetDevicesWithoutCertificatesString(deviceWithoutCertificates);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string GetInstalledCountString(int installedCertificates)
        {
            // Counts of 0 and 1 both use the singular resource, and only 2 or more use the plural.
            return installedCertificates <= 1 ? Client.Properties.ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_GroupInstalledCount_Singluar, installedCertificates)
                    : Client.Properties.ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_GroupInstalledCount_Plural, installedCertificates);
        }

        private static string GetDevicesWithoutCertificatesString(int devicesWithoutCertificates)
        {
            // The same rule holds here: 0 or 1 devices take the singular text.
            return devicesWithoutCertificates <= 1 ? Client.Properties.ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_GroupWithoutCertCount_Singluar, devicesWithoutCertificates)
                    : Client.Properties.ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_GroupWithoutCertCount_Plural, devicesWithoutCertificates);
        }
    }
}
