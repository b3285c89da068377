/*
 * Holds one camera's row for the image-health list: device columns read from the camera model and
 * four checks (block, blur, redirect, under-exposure). Each check has a raise-alarm flag, a
 * mobile-notification flag, a derived ...Enabled flag and a text naming the enabled methods. Each
 * flag setter stores its value and then recomputes that check's Enabled flag as the OR of its
 * pair, so Enabled has only a private setter. UpdateFrom copies these flags from another
 * image-health view model through the same setters, keeping the derived flags consistent.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Properties;
using System;
using System.Collections.Generic;

namespace Client.Configuration.Server.ImageHealth
{
    public class ImageHealthCameraViewModel : CameraViewModel
    {
        public ImageHealthCameraViewModel(
            IServerInformationService serverInformationService,
            IPosterFrameService posterFrameService,
            Func<CameraModel, ICameraToolTipViewModel> toolTipProvider,
            CameraModel camera)
            : base(serverInformationService, posterFrameService, toolTipProvider, camera)
        {
            this.serverInformationService = serverInformationService;
        }

        /// <summary>
        /// Kept for ServerName. When it is null, ServerName is null too.
        /// </summary>
        private readonly IServerInformationService serverInformationService;

        // The list's columns (ImageHealthConfigurationView binds them).
        public string Name => Camera.Name;

        public string Address => Camera.DisplayAddressString;

        /// <summary>
        /// Model and Manufacturer are null when the camera has no Device.
        /// </summary>
        public string Model => Camera.Device?.Model;

        public string Manufacturer => Camera.Device?.Manufacturer;

        public string MacAddress => Camera.DisplayMacAddressString;

        /// <summary>
        /// Null when the service is null or returns no information for the camera's server.
        /// </summary>
        public string ServerName => serverInformationService?.TryGetServerInformation(Camera.ServerId)?.Name;

        /// <summary>
        /// Derived flag: true when either block method is on. Only the two block setters write it.
        /// </summary>
        public bool ImageHealthBlockEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ImageHealthBlockRaiseAlarmEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Reads the other flag's current value, so the result reflects both flags only
                // after each setter has run. For example, alarm true and then mobile false still
                // leaves BlockEnabled true.
                ImageHealthBlockEnabled = value || ImageHealthBlockMobileNotificationEnabled;
            }
        }

        public bool ImageHealthBlockMobileNotificationEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                ImageHealthBlockEnabled = value || ImageHealthBlockRaiseAlarmEnabled;
            }
        }

        public string ImageHealthBlockNotificationMethods => GetNotificationMethods(ImageHealthBlockMobileNotificationEnabled, ImageHealthBlockRaiseAlarmEnabled);

        public bool ImageHealthBlurEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ImageHealthBlurRaiseAlarmEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                ImageHealthBlurEnabled = value || ImageHealthBlurMobileNotificationEnabled;
            }
        }

        public bool ImageHealthBlurMobileNotificationEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                ImageHealthBlurEnabled = value || ImageHealthBlurRaiseAlarmEnabled;
            }
        }

        public string ImageHealthBlurNotificationMethods => GetNotificationMethods(ImageHealthBlurMobileNotificationEnabled, ImageHealthBlurRaiseAlarmEnabled);

        public bool ImageHealthRedirectEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ImageHealthRedirectRaiseAlarmEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                ImageHealthRedirectEnabled = value || ImageHealthRedirectMobileNotificationEnabled;
            }
        }

        public bool ImageHealthRedirectMobileNotificationEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                ImageHealthRedirectEnabled = value || ImageHealthRedirectRaiseAlarmEnabled;
            }
        }

        public string ImageHealthRedirectNotificationMethods => GetNotificationMethods(ImageHealthRedirectMobileNotificationEnabled, ImageHealthRedirectRaiseAlarmEnabled);

        public bool ImageHealthUnderExposureEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ImageHealthUnderExposureRaiseAlarmEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                ImageHealthUnderExposureEnabled = value || ImageHealthUnderExposureMobileNotificationEnabled;
            }
        }

        public bool ImageHealthUnderExposureMobileNotificationEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                ImageHealthUnderExposureEnabled = value || ImageHealthUnderExposureRaiseAlarmEnabled;
            }
        }

        public string ImageHealthUnderExposureNotificationMethods => GetNotificationMethods(ImageHealthUnderExposureMobileNotificationEnabled, ImageHealthUnderExposureRaiseAlarmEnabled);

        /// <summary>
        /// Set by the collection when the service reports support. It does not take part in any
        /// Enabled flag.
        /// </summary>
        public bool IsImageHealthSupported
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Base data is updated first. The image-health fields are copied only when source is an
        /// ImageHealthCameraViewModel, so other CameraViewModel sources leave them untouched.
        /// Unlike the collection's UpdateItem, this also copies IsReadyForConfiguration.
        /// </summary>
        public override void UpdateFrom(CameraViewModel source)
        {
            base.UpdateFrom(source);

            if (source is ImageHealthCameraViewModel imageHealthSource)
            {
                ImageHealthBlockRaiseAlarmEnabled = imageHealthSource.ImageHealthBlockRaiseAlarmEnabled;
                ImageHealthBlockMobileNotificationEnabled = imageHealthSource.ImageHealthBlockMobileNotificationEnabled;
                ImageHealthBlurRaiseAlarmEnabled = imageHealthSource.ImageHealthBlurRaiseAlarmEnabled;
                ImageHealthBlurMobileNotificationEnabled = imageHealthSource.ImageHealthBlurMobileNotificationEnabled;
                ImageHealthRedirectRaiseAlarmEnabled = imageHealthSource.ImageHealthRedirectRaiseAlarmEnabled;
                ImageHealthRedirectMobileNotificationEnabled = imageHealthSource.ImageHealthRedirectMobileNotificationEnabled;
                ImageHealthUnderExposureRaiseAlarmEnabled = imageHealthSource.ImageHealthUnderExposureRaiseAlarmEnabled;
                ImageHealthUnderExposureMobileNotificationEnabled = imageHealthSource.ImageHealthUnderExposureMobileNotificationEnabled;
                IsReadyForConfiguration = imageHealthSource.IsReadyForConfiguration;
                IsImageHealthSupported = imageHealthSource.IsImageHealthSupported;
            }
        }

        /// <summary>
        /// Lists mobile notification before raise alarm, joined by a comma and a space. Both on
        /// gives the two resource texts in that order, one on gives just that text, and both off
        /// gives an empty string.
        /// </summary>
        private static string GetNotificationMethods(bool mobileNotificationEnabled, bool raiseAlarmEnabled)
        {
            var enabledMethods = new List<string>();

            if (mobileNotificationEnabled) enabledMethods.Add(Resources.RecordingMethod_MobileAppNotification);
            if (raiseAlarmEnabled) enabledMethods.Add(Resources.RecordingMethod_RaiseAlarmNotification);

            return string.Join(", ", enabledMethods);
        }
    }
}
