/*
 * Shows and edits the email recipients that get system alarm notifications for one server, and
 * whether those emails are sent at all. The caller creates the dialog with a server id and must
 * call InitRecipientList before the user adds or confirms, because Recipients stays null until
 * then. Window_Loaded fills the recipient-type choices and sorts the list. The add, edit and
 * remove handlers change Recipients in place. OK converts the list back to DTOs, passes it to the
 * IAlarm service for the stored server id, and closes the dialog with a true result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Client.Application.Alarms;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.Mail;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace Client.Configuration.Rules.RuleHandling.UI.List
{
    public partial class SystemAlarmNotificationDialog : Window
    {
        #region Dependency properties

        /// <summary>
        /// Registered without metadata, so it defaults to false until InitRecipientList copies the
        /// DTO's flag.
        /// </summary>
        public static readonly DependencyProperty SendEmailNotificationProperty =
            DependencyProperty.Register("SendEmailNotification", typeof(bool), typeof(SystemAlarmNotificationDialog));

        public bool SendEmailNotification
        {
            get
            {
                return (bool)GetValue(SendEmailNotificationProperty);
            }
            set
            {
                SetValue(SendEmailNotificationProperty, value);
            }
        }

        /// <summary>
        /// Default value is null; the private setter is used only by InitRecipientList, which
        /// replaces the whole collection on each call.
        /// </summary>
        public static readonly DependencyProperty RecipientsProperty =
            DependencyProperty.Register("Recipients", typeof(ObservableCollection<RecipientDO>), typeof(SystemAlarmNotificationDialog));

        public ObservableCollection<RecipientDO> Recipients
        {
            get
            {
                return (ObservableCollection<RecipientDO>)GetValue(RecipientsProperty);
            }
            private set
            {
                SetValue(RecipientsProperty, value);
            }
        }

        /// <summary>
        /// Filled once in Window_Loaded with the three recipient types in the order To, Cc, Bcc.
        /// </summary>
        public static readonly DependencyProperty TypeListProperty =
    DependencyProperty.Register("TypeList", typeof(ObservableCollection<RecipientTypeDto>),
                                typeof(SystemAlarmNotificationDialog));

        public ObservableCollection<RecipientTypeDto> TypeList
        {
            get
            {
                return (ObservableCollection<RecipientTypeDto>)GetValue(TypeListProperty);
            }
            private set
            {
                SetValue(TypeListProperty, value);
            }
        }

        /// <summary>
        /// ButtonAdd_Click reads this only after validating the NewRecipientAddress control, and
        /// skips null or empty values.
        /// </summary>
        public static readonly DependencyProperty RecipientAddressProperty =
            DependencyProperty.Register("RecipientAddress", typeof(string), typeof(SystemAlarmNotificationDialog));

        public string RecipientAddress
        {
            get
            {
                return (string)GetValue(RecipientAddressProperty);
            }
            set
            {
                SetValue(RecipientAddressProperty, value);
            }
        }

        public static readonly DependencyProperty ServerNameProperty =
            DependencyProperty.Register("ServerName", typeof(string), typeof(SystemAlarmNotificationDialog));

        public string ServerName
        {
            get
            {
                return (string)GetValue(ServerNameProperty);
            }
            set
            {
                SetValue(ServerNameProperty, value);
            }
        }

        #endregion

        private readonly ServerId serverId;
        private readonly IAlarm alarmHandling;

        /// <summary>
        /// The alarm service is resolved before InitializeComponent, so it is already set when any
        /// handler runs.
        /// </summary>
        public SystemAlarmNotificationDialog(ServerId serverId)
        {
            this.serverId = serverId;

            alarmHandling = ServiceLocator.Get<IAlarm>();

            InitializeComponent();
        }

        /// <summary>
        /// A null recipient list in the DTO gives an empty collection rather than null, so the add
        /// and OK handlers can always use Recipients afterwards.
        /// </summary>
        internal void InitRecipientList(SystemAlarmNotificationDto dto)
        {
            if (dto.Recipients == null)
            {
                Recipients = new ObservableCollection<RecipientDO>();
            }
            else
            {
                Recipients = new ObservableCollection<RecipientDO>(dto.Recipients.Select(recipient => DtoDOConverter.ConvertToRecipientDO(recipient)));
            }

            SendEmailNotification = dto.SendEmailNotification;
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button Add clicked");
            // Both conditions must hold: the address control passes validation and the bound
            // address is non-empty; otherwise nothing is added and the text is kept.
            if (DataBindingHelper.ValidateAndUpdate(NewRecipientAddress) && !string.IsNullOrEmpty(RecipientAddress))
            {
                // New entries get null for the first two constructor arguments and ServerId.Empty,
                // and take their type from whatever the combo box currently has selected.
                Recipients.Add(new RecipientDO(null, null, ServerId.Empty, (RecipientTypeDto)ComboBoxNewRecipientType.SelectedItem, RecipientAddress));
                NewRecipientAddress.Clear();
            }
            // The list binding is refreshed even when nothing was added.
            DataBindingHelper.UpdateBinding(RecipientList, ListBox.ItemsSourceProperty);
        }

        private void RecipientList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Log.Info("ControlEvent - RecipientList mouse double clicked");
            // Only copies the selected entry's address and type into the input fields; the entry
            // itself is unchanged, so adding afterwards creates a second entry unless the original
            // is removed.
            if (RecipientList.SelectedItem != null)
            {
                NewRecipientAddress.Text = ((RecipientDO)RecipientList.SelectedItem).Address;
                ComboBoxNewRecipientType.SelectedItem = ((RecipientDO)RecipientList.SelectedItem).RecipientType;
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // If validation of the whole window fails, nothing is sent and the dialog stays open.
            if (DataBindingHelper.ValidateAndUpdate(this))
            {
                Log.Info("ControlEvent - Button OK clicked");
                IList<RecipientDto> recipients = new List<RecipientDto>();
                foreach (var recipientDo in Recipients)
                {
                    recipients.Add(DtoDOConverter.ConvertToRecipientDto(recipientDo));
                }

                var dto = new SystemAlarmNotificationDto(recipients, SendEmailNotification);

                // The dialog passes itself as the first argument, together with the server id
                // given to the constructor.
                alarmHandling.SetSystemAlarmNotification(this, serverId, dto);
                // Setting DialogResult closes a window that was opened with ShowDialog.
                DialogResult = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs routedEventArgs)
        {
            WindowHelper.SetupResizing(this);

            TypeList = new ObservableCollection<RecipientTypeDto>();
            TypeList.Add(RecipientTypeDto.To);
            TypeList.Add(RecipientTypeDto.Cc);
            TypeList.Add(RecipientTypeDto.Bcc);

            // Makes To the default type for new recipients.
            ComboBoxNewRecipientType.SelectedItem = RecipientTypeDto.To;

            // Sorts the displayed items by their Type property in ascending order; the order of
            // the Recipients collection itself is not changed.
            RecipientList.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Type", System.ComponentModel.ListSortDirection.Ascending));
        }

        private void ExecuteRemoveAddress(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Execute remove address");
            // CanExecuteRemoveAddress allows this only while an item is selected, so the cast gets
            // a recipient. The input field is cleared as well.
            Recipients.Remove((RecipientDO)RecipientList.SelectedItem);
            NewRecipientAddress.Clear();
            DataBindingHelper.UpdateBinding(RecipientList, ListBox.ItemsSourceProperty);
        }

        private void ExecuteEditAddress(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Execute edit address");
            // Does the same as the double-click handler; CanExecuteEditAddress ensures an item is
            // selected before this runs.
            NewRecipientAddress.Text = ((RecipientDO)RecipientList.SelectedItem).Address;
            ComboBoxNewRecipientType.SelectedItem = ((RecipientDO)RecipientList.SelectedItem).RecipientType;
        }

        /// <summary>
        /// Enabled only while the list has a selection. Marking the event handled stops it from
        /// routing on to outer elements.
        /// </summary>
        private void CanExecuteRemoveAddress(object sender, CanExecuteRoutedEventArgs e)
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

        /// <summary>
        /// Same rule as for removal: an item must be selected, and the event is marked handled.
        /// </summary>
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
    }
}
