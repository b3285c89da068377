/*
 * Backs a dialog that edits an email rule action: its recipients, the cameras to attach snapshots
 * from, whether trigger data is attached, and the minimum time between emails. Window_Loaded fills
 * the delay and recipient-type choices, sorts the recipient list by type and restores the check
 * boxes, selected cameras and delay from the action. The add and remove commands change the
 * action's Recipients as soon as they run, while ButtonOK_Click writes the snapshot, trigger-data
 * and delay settings only after validation passes. Action must hold an EmailActionModel before the
 * window loads, because every handler casts it without a type check.
 */
using WindowsClientApi.Common.Mail;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using System.Collections.ObjectModel;
using Client.Common;
using Client.Common.UI.UIHelpers;
using System.Windows.Controls;
using System.ComponentModel;
using Client.Common.UI;
using Client.Common.UI.Dialogs;
using Client.Common.Cameras.Data;
using Client.Common.Cache.Cameras;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using System.Globalization;
using System.Windows.Data;
using System.Text;
using Telvonex.UI;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using System.Text.RegularExpressions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// Interaction logic for EmailActionDialog.xaml
    /// </summary>
    public partial class EmailActionDialog : ActionDialog
    {
        /// <summary>
        /// These are registered as dependency properties so the XAML can bind to them; TypeList and
        /// EmailDelayList stay unset until Window_Loaded creates them.
        /// </summary>
        public static readonly DependencyProperty TypeListProperty = DependencyProperty.Register("TypeList", typeof(ObservableCollection<RecipientTypeDto>), typeof(EmailActionDialog), null);
        public static readonly DependencyProperty ActionProperty = DependencyProperty.Register("Action", typeof(ActionModel), typeof(EmailActionDialog));
        public static readonly DependencyProperty RecipientAddressProperty = DependencyProperty.Register("RecipientAddress", typeof(string), typeof(EmailActionDialog));
        public static readonly DependencyProperty SelectedCamerasProperty = DependencyProperty.Register("SelectedCameras", typeof(ObservableCollection<MinimalCameraViewModel>), typeof(EmailActionDialog));
        public static readonly DependencyProperty EmailDelayListProperty = DependencyProperty.Register("EmailDelayList", typeof(ObservableCollection<EmailDelayTime>), typeof(EmailActionDialog), null);

        /// <summary>
        /// Both services are resolved once from the service locator in the constructor and used for
        /// camera lookups and message boxes.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewService viewService;

        public EmailActionDialog() : base()
        {
            InitializeComponent();
            SelectedCameras = new ObservableCollection<MinimalCameraViewModel>();

            // Set value so that the textblock gets focus
            FocusManager.SetFocusedElement(this, NewRecipientAddress);

            // The text selection is queued through the dispatcher service rather than run inline,
            // after the focused element has been set above.
            Telvonex.ClientCommunication.Prism.ServiceLocator.Get<Telvonex.UI.UIDispatcher.IDispatcherService>().BeginDispatchOnUIThread(() =>
            {
                this.NewRecipientAddress.SelectAll();
            });

            cameraCacheService = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<ICameraCacheService>();
            viewService = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IViewService>();
        }

        public ObservableCollection<RecipientTypeDto> TypeList
        {
            get { return (ObservableCollection<RecipientTypeDto>)GetValue(TypeListProperty); }
            private set { SetValue(TypeListProperty, value); }
        }
        public override ActionModel Action
        {
            get { return (ActionModel)GetValue(ActionProperty); }
            set
            {
                // A null action is refused here because the handlers cast and read Action without
                // checking for null.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                SetValue(ActionProperty, value);
            }
        }
        public string RecipientAddress
        {
            get { return (string)GetValue(RecipientAddressProperty); }
            set { SetValue(RecipientAddressProperty, value); }
        }
        public ObservableCollection<MinimalCameraViewModel> SelectedCameras
        {
            get { return (ObservableCollection<MinimalCameraViewModel>)GetValue(SelectedCamerasProperty); }
            private set { SetValue(SelectedCamerasProperty, value); }
        }
        internal ObservableCollection<EmailDelayTime> EmailDelayList
        {
            get { return (ObservableCollection<EmailDelayTime>)GetValue(EmailDelayListProperty); }
            private set { SetValue(EmailDelayListProperty, value); }
        }

        private void ExecuteRemoveAddress(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Execute remove address");

            // CanExecuteRemoveAddress enables this command only while a recipient is selected, so
            // the selected item is not null here.
            EmailActionModel action = (EmailActionModel)Action;
            action.Recipients.Remove((RecipientModel)RecipientList.SelectedItem);

            NewRecipientAddress.Clear();
            // The list box re-reads its items source so that the changed Recipients collection is
            // shown.
            DataBindingHelper.UpdateBinding(RecipientList, ListBox.ItemsSourceProperty);
        }

        private void CanExecuteRemoveAddress(object sender, CanExecuteRoutedEventArgs e)
        {
            // Remove is enabled only with a selection, and marking the event handled stops it from
            // routing further.
            if (RecipientList.SelectedItem != null)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // If any binding in the window fails validation, nothing is written and the dialog
            // stays open.
            if (DataBindingHelper.ValidateAndUpdate(this))
            {
                Log.Info("ControlEvent - Button OK clicked");

                EmailActionModel emailAction = (EmailActionModel)Action;
                // The stored camera ids are cleared first, so an unchecked box saves an empty list
                // and a checked box replaces the old ids instead of appending to them.
                emailAction.SnapshotFromCameras.Clear();
                if (AttachSnapshotsCheckBox.IsChecked.GetValueOrDefault())
                {
                    // With the box checked and no camera chosen, a message is shown and the method
                    // returns without writing the other settings or setting DialogResult.
                    if (SelectedCameras.Count == 0)
                    {
                        viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.EmailActionDialog_NoCamerasSelected, Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectCameraToTakeSnapshotFrom);
                        return;
                    }

                    foreach (MinimalCameraViewModel cam in SelectedCameras)
                    {
                        // Only the numeric id is stored; Window_Loaded later pairs it with the
                        // dialog's ServerId to look the camera up again.
                        emailAction.SnapshotFromCameras.Add(cam.Id.Value);
                    }
                }

                emailAction.DoAttachTriggerData = DoAttachTriggerDataCheckBox.IsChecked.GetValueOrDefault();
                // A checked delay radio button stores the chosen entry, for example 00:05:00 for
                // five minutes, while an unchecked one stores TimeSpan.Zero.
                if (EmailDelayRadioButton.IsChecked.GetValueOrDefault())
                {
                    EmailDelayTime emailDelay = (EmailDelayTime)ComboBoxEmailDelayTime.SelectedValue;
                    // With no selection (a stored delay not in the list), the stored delay is kept.
                    if (emailDelay != null)
                    {
                        emailAction.TimeBetweenEmail = emailDelay.TimeSpan;
                    }
                }
                else
                {
                    emailAction.TimeBetweenEmail = TimeSpan.Zero;
                }

                // Setting DialogResult closes the window and makes ShowDialog return true to the
                // caller.
                this.DialogResult = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);

            // Four fixed choices are offered: 1 minute, 5 minutes, 30 minutes and 1 hour.
            EmailDelayList = new ObservableCollection<EmailDelayTime>();
            EmailDelayList.Add(new EmailDelayTime(new TimeSpan(0, 1, 0)));
            EmailDelayList.Add(new EmailDelayTime(new TimeSpan(0, 5, 0)));
            EmailDelayList.Add(new EmailDelayTime(new TimeSpan(0, 30, 0)));
            EmailDelayList.Add(new EmailDelayTime(new TimeSpan(1, 0, 0)));

            //Default email exist as enum
            TypeList = new ObservableCollection<RecipientTypeDto>();
            TypeList.Add(RecipientTypeDto.To);
            TypeList.Add(RecipientTypeDto.Cc);
            TypeList.Add(RecipientTypeDto.Bcc);
            ComboBoxNewRecipientType.SelectedItem = RecipientTypeDto.To;

            var sortedView = RecipientList.Items;
            // Sorting the view groups recipients by type on screen without reordering the action's
            // collection.
            sortedView.SortDescriptions.Add(new SortDescription("RecipientType", ListSortDirection.Ascending));

            EmailActionModel emailAction = (EmailActionModel)Action;
            // Ids that the camera cache cannot resolve are left out of SelectedCameras, so
            // pressing OK with the box checked saves only the cameras that were found.
            if (emailAction.SnapshotFromCameras.Count() > 0)
            {
                AttachSnapshotsCheckBox.IsChecked = true;
                // Get Camera from Id
                foreach (int cameraId in emailAction.SnapshotFromCameras)
                {
                    //look for the camera in the cache
                    CameraModel camera = cameraCacheService.FindCamera(new CameraId(cameraId, ServerId));
                    if (camera != null)
                    {
                        //only add cameras we have found in the cached list
                        SelectedCameras.Add(Client.Common.Cameras.Data.DtoDOConverter.ConvertToMinimalCameraViewModel(camera));
                    }
                }
            }
            DoAttachTriggerDataCheckBox.IsChecked = emailAction.DoAttachTriggerData;
            // This runs after EmailDelayList has been built, because SetEmailDelayTime searches
            // that list.
            SetEmailDelayTime(emailAction.TimeBetweenEmail);
        }

        private void SetEmailDelayTime(TimeSpan delayTime)
        {
            // A positive delay checks the radio button and selects the entry of equal length, or
            // nothing when no entry matches (10 minutes selects none, and OK then keeps 10
            // minutes). A zero or negative delay matches every entry, so the first entry, 1
            // minute, is shown as the default.
            bool delaySelected = delayTime > TimeSpan.Zero;
            EmailDelayRadioButton.IsChecked = delaySelected;
            ComboBoxEmailDelayTime.SelectedItem = EmailDelayList.FirstOrDefault(s => !delaySelected || s.TimeSpan == delayTime);
        }

        private void RecipientList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Log.Info("ControlEvent - RecipientList mouse double clicked");
            if (RecipientList.SelectedItem != null)
            {
                // The selected recipient is copied into the entry fields but stays in the list, so
                // adding it again creates a second entry.
                NewRecipientAddress.Text = ((RecipientModel)RecipientList.SelectedItem).Address;
                ComboBoxNewRecipientType.SelectedItem = ((RecipientModel)RecipientList.SelectedItem).RecipientType;
            }
        }

        private void ExecuteEditAddress(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Execute edit address");
            // CanExecuteEditAddress enables this command only when a recipient is selected.
            NewRecipientAddress.Text = ((RecipientModel)RecipientList.SelectedItem).Address;
            ComboBoxNewRecipientType.SelectedItem = ((RecipientModel)RecipientList.SelectedItem).RecipientType;
        }

        private void CanExecuteEditAddress(object sender, CanExecuteRoutedEventArgs e)
        {
            if (RecipientList.SelectedItem != null)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void SelectCameras_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only cameras on this rule's server are offered; Regex.Unescape turns escape
            // sequences such as \n in the resource text into real characters.
            List<CameraModel> recorderCameras = cameraCacheService.CameraList.Where(c => c.ServerId == ServerId).ToList();
            if (recorderCameras.Count == 0)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Client.Properties.Resources.EmailActionDialog_AddAtLeastOneCamera), Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.InstallCameraToTakeSnapshotFrom);
                return;
            }
            // Cameras without snapshot support are filtered out, so the picker can be empty even
            // though the server has cameras.
            var cameraList = new ObservableCameraCollection(recorderCameras.Where(c => c.Capabilities.SupportsSnapshot));
            SelectCamerasDialog dlg = new SelectCamerasDialog
            {
                Owner = this,
                Description = Client.Properties.Resources.Common_SelectCamerasDescriptionEmailAction
            };
            // The current selection is passed in for preselection, and it is replaced only when
            // the picker returns true.
            dlg.PopulateList(cameraList, SelectedCameras);
            if (dlg.ShowDialog().GetValueOrDefault())
            {
                SelectedCameras = dlg.GetSelectedCameras();
            }
        }

        private void ExecuteAddAddress(object sender, ExecutedRoutedEventArgs e)
        {
            // A recipient is added only if the address passes validation and is not empty;
            // duplicate addresses are not checked.
            if (DataBindingHelper.ValidateAndUpdate(NewRecipientAddress) && !String.IsNullOrEmpty(RecipientAddress))
            {
                Log.Info("ControlEvent - Button Add clicked");

                EmailActionModel emailAction = (EmailActionModel)Action;
                RecipientTypeDto type = (RecipientTypeDto)ComboBoxNewRecipientType.SelectedItem;
                // The new recipient has null ids and an empty server id, and takes its type from
                // the combo box.
                RecipientModel recipient = new RecipientModel(null, null, Telvonex.ClientCommunication.Servers.ServerId.Empty, type, RecipientAddress);
                emailAction.Recipients.Add(recipient);
                NewRecipientAddress.Clear();
            }

            // The refresh runs even when nothing was added, so the list is also redrawn after a
            // failed validation.
            DataBindingHelper.UpdateBinding(RecipientList, ListBox.ItemsSourceProperty);
        }
    }

    /// <summary>
    ///     Helper class for displaying a delay time in the EmailDelayComboBox.
    /// </summary>
    internal class EmailDelayTime
    {
        public EmailDelayTime(TimeSpan delay)
        {
            TimeSpan = delay;
        }

        public TimeSpan TimeSpan { get; private set; }

        /// <summary>
        /// The label is built from the Hours and Minutes components only, and each format receives
        /// the number followed by a space. For example, 01:00:00 uses OneHour with "1 ", 00:30:00
        /// uses NumberOfMinutes with "30 ", and a zero span gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (TimeSpan.Hours == 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.OneHour, "1 ");
            }
            else if (TimeSpan.Hours > 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.NumberOfHours, TimeSpan.Hours.ToString() + " ");
            }

            if (TimeSpan.Minutes == 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.OneMinute, "1 ");
            }
            else if (TimeSpan.Minutes > 1)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, Client.Properties.Resources.NumberOfMinutes, TimeSpan.Minutes.ToString() + " ");
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Returns true for any non-null value and false for null; the conversion works one way only,
    /// and ConvertBack throws.
    /// </summary>
    internal class HasCameraConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
