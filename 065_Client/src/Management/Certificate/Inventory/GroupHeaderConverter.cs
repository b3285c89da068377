/*
 * Builds the header text for one group in the inventory list from the rows in that group. It
 * counts installed certificates and devices without one, then joins the localized counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Client.Management.Certificate.Inventory;
using Client.Properties;

namespace Client.Management.Certificate.Inventory
{
    public class GroupHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // All of the group's items must be DeviceCertificateViewModel rows, because any other
            // item type fails the cast.
            var groupedItems = ((IEnumerable<dynamic>)value).ToList();
            var installedCertCount = groupedItems.Count(c => ((DeviceCertificateViewModel)c).HasCertificate);
            var devicesWithoutCertCount = groupedItems.Count - installedCertCount;

            string headerDescription;
            // For example, 3 rows with 2 certificates give installed 2 and without 1, which
            // produces the plural installed text, a comma, then the singular without-certificate
            // text. An empty group takes this branch with a count of 0.
            if (installedCertCount == 0)
            {
                headerDescription = GetDevicesWithoutCertificatesString(devicesWithoutCertCount);
            }
            else if (devicesWithoutCertCount == 0)
            {
                headerDescription = GetInstalledCountString(installedCertCount);
            }
            else
            {
                headerDescription = GetInstalledCountString(installedCertCount) + ", " + GetDevicesWithoutCertificatesString(devicesWithoutCertCount);
            }

            return headerDescription;
        }

        /// <summary>
        /// Header text cannot be turned back into items, so only one-way binding is supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Counts above 1 use the plural text, while 1 and 0 use the singular.
        /// </summary>
        private static string GetInstalledCountString(int installedCertificates)
        {
            return installedCertificates > 1
                ? ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_GroupInstalledCount_Plural, installedCertificates)
                : ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_GroupInstalledCount_Singluar, installedCertificates);
        }

        private static string GetDevicesWithoutCertificatesString(int devicesWithoutCertificates)
        {
            return devicesWithoutCertificates > 1
                ? ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_GroupWithoutCertCount_Plural, devicesWithoutCertificates)
                : ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_GroupWithoutCertCount_Singluar, devicesWithoutCertificates);
        }
    }
}
