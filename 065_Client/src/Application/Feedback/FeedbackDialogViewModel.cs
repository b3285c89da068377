/*
 * Backs the feedback dialog. The view binds two satisfaction flags and a message, and the view
 * model turns them into a level and a ready flag. When the user confirms, OnOkAsync checks
 * connectivity, then the required fields, then sends a telemetry event and thanks the user. Only a
 * completed send returns true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CA.Core.Net;
using CA.Core.Telemetering;
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Application.Feedback
{
    public class FeedbackDialogViewModel : DialogViewModelBase, IFeedbackDialogViewModel
    {
        private readonly IViewService viewService;
        private readonly IInternetAvailabilityService internetAvailabilityService;

        public FeedbackDialogViewModel(IViewService viewService, IInternetAvailabilityService internetAvailabilityService)
        {
            this.viewService = viewService;
            this.internetAvailabilityService = internetAvailabilityService;
        }

        public bool SatisfactionSad
        {
            get
            {
                return Get<bool>("SatisfactionSad");
            }
            set
            {
                Set(value, "SatisfactionSad");
            }
        }

        public bool SatisfactionHappy
        {
            get
            {
                return Get<bool>("SatisfactionHappy");
            }
            set
            {
                Set(value, "SatisfactionHappy");
            }
        }

        public string FeedbackMessage
        {
            get
            {
                return Get<string>("FeedbackMessage");
            }
            set
            {
                Set(value, "FeedbackMessage");

                // This is recomputed on every message change. For example, a 150-character message
                // yields "1850 / 2000". The 2000 figure is only displayed here and is not
                // enforced.
                NbrCharactersLeft = string.Format("{0} / 2000", 2000 - FeedbackMessage?.Length ?? 0);
            }
        }

        public string NbrCharactersLeft
        {
            get
            {
                return Get<string>("NbrCharactersLeft");
            }
            set
            {
                Set(value, "NbrCharactersLeft");
            }
        }

        public bool ReadyToSend
        {
            get { return SatisfactionLevel > -1 && !string.IsNullOrEmpty(FeedbackMessage); }
        }

        public int SatisfactionLevel
        {
            // Happy wins if both flags are set and gives 1. Sad alone gives 0. Neither gives -1,
            // which keeps ReadyToSend false.
            get { return SatisfactionHappy ? 1 : SatisfactionSad ? 0 : -1; }
        }

        protected override async Task<bool> OnOkAsync()
        {
            try
            {
                // Connectivity is checked before the mandatory fields, so an offline user sees the
                // offline message even when the fields are empty.
                if (!internetAvailabilityService.IsConnectedToInternet)
                {
                    ShowFeedbackMessage(Resources.FeedbackDialog_OfflineMessage, UserInteractionTelemetryResources.CheckInternetConnection, MessageBoxImage.Exclamation);
                    return false;
                }

                if (!ReadyToSend)
                {
                    ShowFeedbackMessage(Resources.FeedbackDialog_MandatoryFields,
                        UserInteractionTelemetryResources.FillOutMandatoryFields, MessageBoxImage.Exclamation);
                    return false;
                }

                // The level is formatted with the invariant culture, so the telemetry value is the
                // same on every locale.
                var trackProperties = new Dictionary<TelemetryProperty, string>
                {
                    {FeedbackTelemetryProperty.Message, FeedbackMessage},
                    {FeedbackTelemetryProperty.SatisfactionLevel, SatisfactionLevel.ToString(CultureInfo.InvariantCulture)}
                };

                // The telemetry call runs on a thread pool thread and is awaited, so the thank-you
                // message appears only after it returns.
                await Task.Run(() => Telemetry.Event(ClientTelemetryCategory.UserFeedback, nameof(ClientTelemetryCategory.UserFeedback), trackProperties));

                ShowFeedbackMessage(Resources.FeedbackDialog_Response,
                    UserInteractionTelemetryResources.ThankYouForYourFeedback);

                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Non-fatal failures, including ones from telemetry, end the confirm with false
                // and show no message.
                return false;
            }
        }

        /// <summary>
        /// Every box uses the dialog title and an OK button. The icon defaults to Asterisk, which
        /// the thank-you notice uses.
        /// </summary>
        private void ShowFeedbackMessage(string errorMessage, string telemetryName, MessageBoxImage image = MessageBoxImage.Asterisk)
        {
            viewService.ShowMessageBoxWithTelemetry(errorMessage, Resources.FeedbackDialog_Title, MessageBoxButton.OK, image, telemetryName);
        }
    }
}
