/*
 * A WPF dialog for editing a scheduled-export configuration that the caller supplies through
 * Schedule, together with a SaveResult callback; both must be set before the window loads.
 * Assigning Schedule copies its time into ScheduleTimeText and the time picker, and each parsable
 * edit of that text is written back into Schedule.ScheduleTime. Loading fills the password boxes
 * from the stored password and builds a weekday list ordered for the current culture. OK validates
 * only an enabled schedule, stores the password, awaits SaveResult, and on success may warn about
 * an export gap before closing with true.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Telvonex.ClientCommunication.Prism;
using Client.Common.Cache;
using Telvonex.Core.Logging;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.Record.Data;
using Telvonex.ClientCommunication;
using Client.Common.UI.UIHelpers;
using Client.Common.UI.Controls;
using Client.Properties;
using Client.Common.Cameras.Process;
using System.Text.RegularExpressions;

namespace Client.Configuration.Cameras.Record.UI.ScheduledExport
{
	/// <summary>
	/// Interaction logic for ScheduledExportDialog.xaml
	/// </summary>
	
	public partial class ScheduledExportDialog : Window
	{
		/// <summary>
		/// The callback fires when a different Schedule object is assigned, not when properties
		/// inside the current one change.
		/// </summary>
		public static readonly DependencyProperty ScheduleProperty =
					  DependencyProperty.Register("Schedule", typeof(ScheduledExportConfigurationDO), 
				      typeof(ScheduledExportDialog), new PropertyMetadata(ScheduleChanged));

		public static readonly DependencyProperty ServerNameProperty =
				  DependencyProperty.Register("ServerName", typeof(string), typeof(ScheduledExportDialog));

		public SaveResultCallback SaveResult { get; set; }

		public ScheduledExportConfigurationDO Schedule
		{
			get { return (ScheduledExportConfigurationDO)GetValue(ScheduleProperty); }
			set { SetValue(ScheduleProperty, value); }
		}

		public string ServerName
		{
			get { return (string)GetValue(ServerNameProperty); }
			set { SetValue(ServerNameProperty, value); }
		}

		public WindowsClientApi.Video.Licensing.LicenseStatusDto LicenseStatus
		{
			get { return (WindowsClientApi.Video.Licensing.LicenseStatusDto)GetValue(LicenseStatusProperty); }
			set { SetValue(LicenseStatusProperty, value); }
		}

		public static readonly DependencyProperty LicenseStatusProperty =
				  DependencyProperty.Register("LicenseStatus", typeof(WindowsClientApi.Video.Licensing.LicenseStatusDto), typeof(ScheduledExportDialog));

		/// <summary>
		/// Each change runs ScheduleTimeTextChanged, which is the only place the edited time
		/// reaches Schedule.
		/// </summary>
		public static readonly DependencyProperty ScheduleTimeTextProperty =
					  DependencyProperty.Register("scheduleTimeText", typeof(string), typeof(ScheduledExportDialog),
				      new PropertyMetadata(ScheduleTimeTextChanged));

		/// <summary>
		/// The list is a reordered copy holding the same WeekdayScheduleDO objects, so ticking a
		/// day here also ticks it in Schedule.WeekdaySchedules.
		/// </summary>
		private static readonly DependencyProperty WeekdaySchedulesProperty =
					  DependencyProperty.Register("LocalizedWeekdaySchedules", typeof(ObservableCollection<WeekdayScheduleDO>), typeof(ScheduledExportDialog));

		private readonly ServerId serverId;
		private readonly ICacheService cacheService;
		private readonly IViewService viewService;

		/// <summary>
		/// serverId picks which server's camera cache ButtonSelect_Click reads.
		/// </summary>
		public ScheduledExportDialog(ServerId serverId)
		{
			this.serverId = serverId;
			this.cacheService = ServiceLocator.Get<ICacheService>();
			this.viewService = ServiceLocator.Get<IViewService>();
			InitializeComponent();
		}

		public string ScheduleTimeText
		{
			get { return (string)GetValue(ScheduleTimeTextProperty); }
			set { SetValue(ScheduleTimeTextProperty, value); }
		}
		
		private ObservableCollection<WeekdayScheduleDO> LocalizedWeekdaySchedules
		{
			get { return (ObservableCollection<WeekdayScheduleDO>)GetValue(WeekdaySchedulesProperty); }
			set { SetValue(WeekdaySchedulesProperty, value); }
		}

		private static void ScheduleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ScheduledExportDialog instance = (ScheduledExportDialog)d;
			// With no stored time the text defaults to midnight in the culture's short format,
			// e.g. "12:00 AM" or "00:00"; setting the text triggers ScheduleTimeTextChanged, which
			// then stores that time in Schedule.
			instance.ScheduleTimeText = instance.Schedule.ScheduleTime.HasValue ? instance.Schedule.ScheduleTime.Value.ToShortTimeString() : MidnightDateTime();
			instance.timeControl.SelectedValue = instance.ScheduleTimeText;
		}

		private static string MidnightDateTime()
		{
			// Only the time of day is used; the date is just today's.
			var midnight = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
			return midnight.ToShortTimeString();
		}

		private static void ScheduleTimeTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ScheduledExportDialog instance = (ScheduledExportDialog)d;
			DateTime time;
			// Text that does not parse leaves the previous ScheduleTime untouched; a time-only
			// string parses with today's date.
			if (DateTime.TryParse(instance.ScheduleTimeText, out time))
			{
				instance.Schedule.ScheduleTime = time;
			}
		}

		private bool IsWeekdaySelectionValid()
		{
			foreach (WeekdayScheduleDO weekday in Schedule.WeekdaySchedules)
			{
				if (weekday.IsChecked)
					return true;
			}
			return false;
		}
		
		private bool IsPasswordValid()
		{
			// Passwords are checked only when a signature is included and the checkbox is ticked;
			// a mismatch shows its own message box, while invalid boxes fail without one.
			if (Schedule.IncludeDigitalSignature && (UsePasswordCheckBox.IsChecked ?? false) == true)
				return ValidatedPasswordBox.IsValid && ConfirmValidatedPasswordBox.IsValid && ArePasswordFieldsEqual();

			return true;
		}

		private bool ArePasswordFieldsEqual()
		{
			if (ValidatedPasswordBox.Password == ConfirmValidatedPasswordBox.Password)
			{
				return true;
			}

			viewService.ShowMessageBox(this, Client.Properties.Resources.DigitalSignature_PasswordsDontMatch, Client.Properties.Resources.ScheduledExport_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
			return false;
		}
		
		/// <summary>
		/// Three states are stored: null means no signature, empty means a signature without a
		/// password, otherwise the typed password.
		/// </summary>
		private void SetPassword()
		{
			if (!Schedule.IncludeDigitalSignature)
			{
				Schedule.DigitalSignaturePassword = null;
			}
			else if ((UsePasswordCheckBox.IsChecked ?? false) == false)
			{
				Schedule.DigitalSignaturePassword = string.Empty;
			}
			else
			{
				Schedule.DigitalSignaturePassword = ValidatedPasswordBox.Password;
			}
		}
		
		private DateTime NextScheduledExport()
		{
			DateTime now = DateTime.Now;
			// WeekdaySchedules is indexed by DayOfWeek, Sunday being 0, matching how InitDialog
			// treats index 0 as Sunday.
			int weekday = (int)now.DayOfWeek;
			int index = 0;
			// If today's run time has already passed, the search starts tomorrow; index 7 is the
			// same weekday next week, covering the case where only today is checked.
			if (Schedule.ScheduleTime.Value.TimeOfDay < now.TimeOfDay) index = 1;
			while (index <= 7)
			{
				// Example: Wednesday (3) at 18:00, time 08:00, only Monday checked: index starts
				// at 1, days 4,5,6,0,1 are tried, so index 5 gives next Monday at 08:00.
				if (Schedule.WeekdaySchedules[(index + weekday) % 7].IsChecked)
				{
					DateTime next = now.AddDays(index);
                    // Hour, minute and second come from the schedule; any milliseconds are
                    // dropped.
                    return new DateTime(next.Year, next.Month, next.Day, Schedule.ScheduleTime.Value.Hour, Schedule.ScheduleTime.Value.Minute, Schedule.ScheduleTime.Value.Second);
				}
				index++;
			}

			throw new InvalidOperationException("Expected at least one weekday to be true");
		}

		private void NotifyUserAboutUnexportedRecordings()
		{
			if (Schedule.IsEnabled)
			{
				// The threshold is one week before the next run, e.g. next run Monday 08:00 gives
				// the previous Monday 08:00; a missing or older last export triggers the warning.
				DateTime oldestExportedFrom = NextScheduledExport().AddDays(-7);
				if (!Schedule.LastCompletedExport.HasValue || Schedule.LastCompletedExport.Value < oldestExportedFrom)
				{
					string msg = string.Format(CultureInfo.CurrentCulture, Client.Properties.Resources.ScheduledExport_MayResultInUnexportedRecordings, oldestExportedFrom);
					viewService.ShowMessageBox(this, msg, Client.Properties.Resources.ScheduledExport_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
				}
			}
		}

		private void InitDialog()
		{
			// A null or empty stored password leaves the checkbox unticked.
			UsePasswordCheckBox.IsChecked = !string.IsNullOrEmpty(Schedule.DigitalSignaturePassword);
			ValidatedPasswordBox.Password = Schedule.DigitalSignaturePassword;
			ConfirmValidatedPasswordBox.Password = Schedule.DigitalSignaturePassword;

			ObservableCollection<WeekdayScheduleDO> list = new ObservableCollection<WeekdayScheduleDO>(Schedule.WeekdaySchedules);
			// For Monday-first cultures Sunday moves to the end of the displayed copy only, so the
			// underlying list keeps its DayOfWeek order.
			if (CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Monday)
			{
				WeekdayScheduleDO sunday = list[0];
				list.RemoveAt(0);
				list.Add(sunday);
			}
			LocalizedWeekdaySchedules = list;

		}

		private void Window_Loaded(object sender, EventArgs e)
		{
			// These checks run on Loaded, so Schedule and SaveResult must be assigned before the
			// window is shown.
			if (Schedule == null)
			{
				throw new InvalidOperationException("Schedule must be set before using this dialog");
			}
			if (SaveResult == null)
			{
				throw new InvalidOperationException("Delegate SaveResult must be set before using this dialog");
			}
			InitDialog();
		}
		
		private void ButtonSelect_Click(object sender, RoutedEventArgs e)
		{
			Log.Info("ControlEvent - Select camera clicked");
			var cache = cacheService.GetCache<ICameraCache>(serverId);
			if (cache.List.Count == 0)
			{
				// An empty camera cache blocks the selection dialog; Regex.Unescape turns escape
				// sequences such as \n in the resource text into real characters.
				viewService.ShowMessageBox(this, Regex.Unescape(Client.Properties.Resources.ScheduledExport_AddAtLeastOneCamera), Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return;
			}

			var selectDialog = new Client.Common.UI.Dialogs.SelectCamerasDialog()
			{
				Description = Client.Properties.Resources.ScheduledExport_SelectCamerasDescription,
				Owner = this
			};
			selectDialog.PopulateList(cache.List, Schedule.SelectedCameras);
			selectDialog.HelpIdentifier = "ScheduledExportSelectCameras";
			// A null or false result keeps the previous camera selection.
			if (selectDialog.ShowDialog() ?? false)
			{
				Schedule.SelectedCameras = selectDialog.GetSelectedCameras();
			}
		}

		private void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			Log.Info("ControlEvent - OK clicked");
			// Click handlers return void, so the task is passed to FailOnFaulted instead of being
			// awaited.
			OKClickAsync().FailOnFaulted();
		}
		
		private async System.Threading.Tasks.Task OKClickAsync()
		{
			// A disabled schedule skips every check and can be saved without cameras or weekdays;
			// the password is still written below.
			if (Schedule.IsEnabled)
			{
				if (!DataBindingHelper.ValidateAndUpdate(this))
					return;
				// An explicit selection must hold at least one camera unless all cameras are
				// chosen.
				if (!Schedule.IsAllCamerasSelected && (Schedule.SelectedCameras == null || Schedule.SelectedCameras.Count == 0))
				{
					viewService.ShowMessageBox(this, Client.Properties.Resources.ScheduledExport_NoCamerasSelected, Client.Properties.Resources.ScheduledExport_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
					return;
				}
				if (!IsPasswordValid())
					return;
				if(!IsWeekdaySelectionValid())
				{
					viewService.ShowMessageBox(this, Client.Properties.Resources.ScheduledExport_NoWeekdaySelected, Client.Properties.Resources.ScheduledExport_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
					return;
				}
			}

			SetPassword();

			// A false result keeps the dialog open; the warning is shown before DialogResult
			// closes the window, so its owner still exists.
			if (await SaveResult())
			{
				NotifyUserAboutUnexportedRecordings();
				DialogResult = true;
			}
		}

		private void ValidatedPasswordBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			ValidatedPasswordBox passwordBox = (ValidatedPasswordBox)sender;
			// Disabling the box, e.g. by unticking the password checkbox, calls ClearInvalid;
			// events arriving before Schedule is set are ignored.
			if (passwordBox.IsEnabled || Schedule == null)
			{
				return;
			}
			passwordBox.ClearInvalid();
		}
	}
}
