/*
 * Bindable row describing one certificate on one target device, with each property stored through
 * the ViewModelBase Get/Set pair. GetFilterableObjects exposes all five values for text filtering.
 */
using System;

using Telvonex.UI.Mvvm;

namespace Client.Management.Certificates.Private.UI.CertificateWizard
{
    public class PreInstallCertificateDeviceViewModel : ViewModelBase, IFilterable
    {
        public string TargetDevice
        {
            get { return Get<string>(); }
            set { Set(value);}
        }

        public string IssuedBy
        {
            get { return Get<string>(); }
            set { Set(value);}
        }

        public string IssuedTo
        {
            get { return Get<string>(); }
            set { Set(value);}
        }

        public DateTime? ValidTo
        {
            get { return Get<DateTime?>(); }
            set { Set(value);}
        }

        public string Issue
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Values are returned in declaration order; a null ValidTo shows up as a null entry.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { TargetDevice, IssuedBy, IssuedTo, ValidTo, Issue };
        }
    }
}
