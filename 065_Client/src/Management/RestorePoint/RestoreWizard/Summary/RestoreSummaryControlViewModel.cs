namespace Client.Management.RestorePoint.RestoreWizard.Summary
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Threading;
    using Client.Common.UI.Wizard;
    using Client.Management.RestorePoint.SummaryTable;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Properties;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// The restore summary control view model.
    /// </summary>
    internal class RestoreSummaryControlViewModel : WizardPageViewModelBase<WizardState>, IRestoreSummaryControlViewModel
    {
        /// <summary>
        /// The summary configuration table control view model.
        /// </summary>
        private readonly ISummaryTableControlViewModel summaryTableControlViewModel;

        /// <summary>
        /// The time of the selected restore point group.
        /// </summary>
        private DateTime selectedTime;

        /// <summary>
        /// Boolean value that determines where the window is in 'Restoring one device'-state or not.
        /// </summary>
        private bool isRestoringOneDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreSummaryControlViewModel"/> class.
        /// </summary>
        /// <param name="summaryTableControlViewModel">The summary configuration table control view model.</param>
        public RestoreSummaryControlViewModel(ISummaryTableControlViewModel summaryTableControlViewModel)
        {
            this.summaryTableControlViewModel = summaryTableControlViewModel;

            // This is the last page, so its next button finishes the wizard.
            NextButtonText = WizardNextButtonText.Finish;
        }

        /// <summary>
        /// Gets Title.
        /// </summary>
        public override string Title
        {
            get
            {
                // isRestoringOneDevice is set only on a forward apply and defaults to false, so
                // the many-devices title appears until then.
                return isRestoringOneDevice ? Resources.RestoreWizard_Summary_Title_OneDevice : Resources.RestoreWizard_Summary_Title_ManyDevices;
            }
        }

        /// <summary>
        /// Gets SubTitle.
        /// </summary>
        public string SubTitle
        {
            get
            {
                return ResourcesExtension.FormatUI(Resources.RestoreDevice_SelectedTime_SubTitle, selectedTime.ToString("g", CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Gets the summary configuration table control view model.
        /// </summary>
        public ISummaryTableControlViewModel SummaryTableControlViewModel
        {
            get { return summaryTableControlViewModel; }
        }

        /// <summary>
        /// Gets DevicesWithRestorePoints.
        /// </summary>
        public ObservableCollection<RestorePointDiffViewModel> DevicesWithRestorePoints
        {
            get
            {
                return Get<ObservableCollection<RestorePointDiffViewModel>>();
            }

            private set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the SelectedDeviceWithRestorePoint.
        /// </summary>
        public RestorePointDiffViewModel SelectedDeviceWithRestorePoint
        {
            get
            {
                return Get<RestorePointDiffViewModel>();
            }

            // The table is updated only when the selection has both items and supported types.
            // Otherwise it keeps showing the previous device's data.
            set
            {
                Set(value);

                // Sets the values of the table.
                if (value != null && value.RestorePointItems != null && value.SupportedTypes != null)
                {
                    summaryTableControlViewModel.Update(value.RestorePointItems, value.SupportedTypes);
                }

                // Visibility and text properties all depend on the selection, so all of them are
                // refreshed.
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Gets or sets searchbox text.
        /// </summary>
        public string SearchText
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);

                // This fills an empty selection with the first row of the default collection view,
                // which reflects the current search filter, when the text changes. A null result
                // leaves nothing selected.
                if (SelectedDeviceWithRestorePoint == null)
                {
                    SelectedDeviceWithRestorePoint = CollectionViewSource
                        .GetDefaultView(DevicesWithRestorePoints)
                        .OfType<RestorePointDiffViewModel>()
                        .FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Gets Visibility for Summary when there has been a successful restore.
        /// </summary>
        public Visibility SummaryVisibility
        {
            get
            {
                return SelectedDeviceWithRestorePoint == null || SelectedDeviceWithRestorePoint.StatusCodeDto != RestorePointDiffResultCodeDto.Ok ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets No configuration Visibility.
        /// </summary>
        public Visibility NoConfigurationVisibility
        {
            get
            {
                return SelectedDeviceWithRestorePoint == null || SelectedDeviceWithRestorePoint.StatusCodeDto == RestorePointDiffResultCodeDto.Ok ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the visibility of the "Multi device" related controls.
        /// </summary>
        public Visibility MultiDeviceVisibility
        {
            get
            {
                return isRestoringOneDevice ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the view header for SearchBox.
        /// </summary>
        public string SummaryHeader
        {
            get
            {
                if (SelectedDeviceWithRestorePoint == null)
                {
                    return null;
                }

                return SelectedDeviceWithRestorePoint.LocalTimestamp.ToString("g", CultureInfo.CurrentCulture) + ": " + SelectedDeviceWithRestorePoint.Description;
            }
        }

        /// <summary>
        /// Gets Text for grid when they haven't had a successful restore.
        /// </summary>
        public string NoConfigurationText
        {
            get
            {
                if (SelectedDeviceWithRestorePoint == null)
                {
                    return null;
                }

                string headerText;
                switch (SelectedDeviceWithRestorePoint.StatusCodeDto)
                {
                    case RestorePointDiffResultCodeDto.Ok:
                    case RestorePointDiffResultCodeDto.SuccessfulRestore:
                        return null;
                    case RestorePointDiffResultCodeDto.CommunicationError:
                    case RestorePointDiffResultCodeDto.DeviceCommunicationError:
                    case RestorePointDiffResultCodeDto.HttpError:
                    case RestorePointDiffResultCodeDto.Unreachable:
                        headerText = Resources.RestoreWizard_Summary_CommunicationError;
                        break;
                    case RestorePointDiffResultCodeDto.InvalidCredentials:
                        headerText = Resources.RestoreWizard_Summary_InvalidCredentials;
                        break;
                    case RestorePointDiffResultCodeDto.Error:
                    case RestorePointDiffResultCodeDto.InternalError:
                        headerText = Resources.RestoreWizard_Summary_Error;
                        break;
                    default:
                        // A status not listed above fails loudly instead of showing an empty
                        // message.
                        throw Asserter.FailException("Unhandled StatusCode: " + SelectedDeviceWithRestorePoint.StatusCodeDto);
                }

                return headerText + Environment.NewLine + Resources.RestoreWizard_Summary_NoRestore;
            }
        }

        /// <summary>
        /// Apply new data to the this page.
        /// </summary>
        /// <param name="wizardState">The wizard state.</param>
        /// <param name="direction">The direction.</param>
        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);

            if (direction == WizardDirection.Forward)
            {
                // Sorting by status descending relies on the numeric order of
                // RestorePointDiffResultCodeDto, and ties are ordered oldest first. First() below
                // throws if SelectedRestorePoints is empty, for instance when no device had any
                // restore point.
                DevicesWithRestorePoints = new ObservableCollection<RestorePointDiffViewModel>(
                    wizardState.SelectedRestorePoints
                        .OrderByDescending(device => device.StatusCodeDto)
                        .ThenBy(device => device.LocalTimestamp));

                // This is a fresh enumeration of DevicesToRestore, so the count can differ from
                // SelectedRestorePoints when some devices had no restore point.
                isRestoringOneDevice = wizardState.DevicesToRestore.Count() == 1;
                selectedTime = wizardState.SelectedRestorePointGroup.LocalTimestamp;
                // Setting the selection last means the table and every dependent property are
                // computed with isRestoringOneDevice and selectedTime already updated.
                SelectedDeviceWithRestorePoint = DevicesWithRestorePoints.First();
            }

            return TaskBuilder.FromIsCompleted();
        }

        /// <summary>
        /// Appends the previously remembered data to provided wizard state.
        /// </summary>
        /// <param name="wizardState">Wizard state to get the missing data from.</param>
        /// <param name="direction">The direction.</param>
        /// <remarks>
        /// The wizard step is required to append any data it captured previously into current wizard state object.
        /// </remarks>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }
    }
}
