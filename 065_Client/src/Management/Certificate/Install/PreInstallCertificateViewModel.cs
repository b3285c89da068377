/*
 * Holds one certificate's pre-install check as bindable properties stored through the base class's
 * Get/Set. The result code drives the derived Issue text and the HasIssue and IsUnmatchable flags.
 * GetFilterableObjects exposes the displayed values for filtering.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Install
{
    public class PreInstallCertificateViewModel : ViewModelBase, IFilterable
    {
        public CertificateTypeDto CertificateType
        {
            get => Get<CertificateTypeDto>();
            set => Set(value);
        }

        public string FilePath
        {
            get => Get<string>();
            set => Set(value);
        }

        public string FileName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string IssuedBy
        {
            get => Get<string>();
            set => Set(value);
        }

        public string IssuedTo
        {
            get => Get<string>();
            set => Set(value);
        }
        public DateTime? ValidTo
        {
            get => Get<DateTime?>();
            set => Set(value);
        }

        public string Password
        {
            get => Get<string>();
            set => Set(value);
        }

        public IReadOnlyList<int> TargetDevices
        {
            get => Get<IReadOnlyList<int>>();
            set => Set(value);
        }

        /// <summary>
        /// Reads TargetDevices.Count directly, so TargetDevices must be assigned before this is
        /// read.
        /// </summary>
        public int NbrTargetDevices => TargetDevices.Count;

        public CertificatePreInstallResult PreInstallResult
        {
            get => Get<CertificatePreInstallResult>();
            set
            {
                // Issue, HasIssue and IsUnmatchable are all computed from this value, so after
                // storing it every property is announced as changed to refresh those bindings as
                // well.
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Ok maps to an empty string, and each other known result maps to its localized resource
        /// text. An unmapped value throws instead of showing nothing.
        /// </summary>
        public string Issue
        {
            get
            {
                switch (PreInstallResult)
                {
                    case CertificatePreInstallResult.Ok:
                        return "";
                    case CertificatePreInstallResult.InvalidFileFormat:
                        return Resources.CertificateManagement_PreInstall_InvalidFileFormat;
                    case CertificatePreInstallResult.WrongPassword:
                        return Resources.CertificateManagement_PreInstall_WrongPassword;
                    case CertificatePreInstallResult.Unmatchable:
                        return Resources.CertificateManagement_PreInstall_Unmatchable;
                    case CertificatePreInstallResult.MultiMatch:
                        return Resources.CertificateManagement_PreInstall_MultiMatch;
                    case CertificatePreInstallResult.Expired:
                        return Resources.CertificateManagement_PreInstall_Expired;
                    default:
                        throw Asserter.FailException("Unknown result: " + PreInstallResult);
                }
            }
        }

        /// <summary>
        /// True for every result except Ok, so each error code counts as an issue.
        /// </summary>
        public bool HasIssue => PreInstallResult != CertificatePreInstallResult.Ok;

        public bool IsUnmatchable => PreInstallResult == CertificatePreInstallResult.Unmatchable;

        /// <summary>
        /// Returns the displayed values for the filter to match against, including the computed
        /// Issue text and the device count. ValidTo may be null.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { IssuedBy, IssuedTo, ValidTo, Issue, NbrTargetDevices };
        }
    }
}
