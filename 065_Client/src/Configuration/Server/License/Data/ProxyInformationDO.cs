/*
 * Holds proxy settings as bindable WPF properties, with a Clone that copies them into a detached
 * instance. The converter maps it to and from ProxyConfigurationDto field for field.
 */
using System;
using System.Windows;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Data
{
    public class ProxyInformationDO:DependencyObject, ICloneable
    {
        /// <summary>
        /// No metadata is given, so until set ProxyType holds the enum's zero value, ProxyPort 0,
        /// ProxyBypassLocals false and both strings null.
        /// </summary>
        public static readonly DependencyProperty ProxyTypeProperty = DependencyProperty.Register("ProxyType",typeof(ProxyTypeDto),typeof(ProxyInformationDO));
        public static readonly DependencyProperty ProxyAddressProperty= DependencyProperty.Register("ProxyAddress", typeof(string), typeof(ProxyInformationDO));
        /// <summary>
        /// Stored as a plain int, and values outside the TCP port range 1 to 65535 are accepted as
        /// given.
        /// </summary>
        public static readonly DependencyProperty ProxyPortProperty= DependencyProperty.Register("ProxyPort", typeof(int), typeof(ProxyInformationDO));
        public static readonly DependencyProperty ProxyBypassLocalsProperty= DependencyProperty.Register("ProxyBypassLocals", typeof(bool), typeof(ProxyInformationDO));
        public static readonly DependencyProperty ProxyExceptionsProperty= DependencyProperty.Register("ProxyExceptions", typeof(string), typeof(ProxyInformationDO));
        
        public ProxyTypeDto ProxyType
        {
            get { return (ProxyTypeDto)GetValue(ProxyTypeProperty); }
            set { SetValue(ProxyTypeProperty, value); }
        }
        public string ProxyAddress
        {
            get { return (string)GetValue(ProxyAddressProperty); }
            set { SetValue(ProxyAddressProperty, value); }
        }
        public int ProxyPort
        {
            get { return (int) GetValue(ProxyPortProperty); }
            set { SetValue(ProxyPortProperty, value); }
        }
        public bool ProxyBypassLocals
        {
            get { return (bool) GetValue(ProxyBypassLocalsProperty); }
            set { SetValue(ProxyBypassLocalsProperty, value); }
        }
        public string ProxyExceptions
        {
            get { return (string) GetValue(ProxyExceptionsProperty); }
            set { SetValue(ProxyExceptionsProperty, value); }
        }

        /// <summary>
        /// Copies all five registered properties, so the clone can be edited and then discarded
        /// without touching the original. String values are shared, which has no effect because
        /// strings are immutable.
        /// </summary>
        public object Clone()
        {
            return new ProxyInformationDO
            {
                ProxyType = ProxyType,
                ProxyAddress = ProxyAddress,
                ProxyPort = ProxyPort,
                ProxyBypassLocals = ProxyBypassLocals,
                ProxyExceptions = ProxyExceptions
            };
        }
    }
}
