/*
 * Edits an alarm action model, held in the AlarmAction dependency property, together with an
 * optional alarm procedure file. The constructor gets the dispatcher, alarm and view services from
 * the service locator. Upload lets the user pick a local file and checks its size against
 * maxFileSize. It then passes the file to the alarm service, and a non-null procedure returned
 * from there replaces the model's. Preview downloads the current procedure and shows it in a child
 * dialog. On OK, the procedure checkbox decides two cases: a missing procedure blocks closing, and
 * an existing one is dropped after the user confirms.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Application.Alarms;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI.Controls;
using Client.Common.UI.Dialogs;
using Client.Common.UI.UIHelpers;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using Microsoft.Win32;
using static CA.Core.Properties.ResourceStringExtensions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
	/// <summary>
	/// Alarm action dialog.
	/// </summary>
	public partial class AlarmActionDialog : ActionDialog
	{
		/// <summary>
		/// Identifies the AlarmAction dependency property
		/// </summary>
		public static readonly DependencyProperty AlarmActionProperty = DependencyProperty.Register(
			"AlarmAction", typeof(AlarmActionModel), typeof(AlarmActionDialog), null);

		/// <summary>
		/// Identifies the SelectedPtzPreset dependency property
		/// </summary>
		public static readonly DependencyProperty SelectedPtzPresetProperty = DependencyProperty.Register(
			"SelectedPtzPreset", typeof(string), typeof(AlarmActionDialog));

		private readonly IViewService viewService;
		private readonly IAlarm alarmHandling;
		private string lastFileName;
		/// <summary>
		/// Used both as the rule's limit and as the number shown in its too-big message, so the two
		/// always agree.
		/// </summary>
		private int maxFileSize = 50;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public AlarmActionDialog()
		{
			InitializeComponent();

			FocusManager.SetFocusedElement(this, TextBoxTitle);

			var dispatcher = ServiceLocator.Get<IDispatcherService>();
			alarmHandling = ServiceLocator.Get<IAlarm>();
			viewService = ServiceLocator.Get<IViewService>();

			// Dispatching select all to avoid some problems with focus logic.
			dispatcher.BeginDispatchOnUIThread(() => TextBoxTitle.SelectAll());
		}

		/// <summary>
		/// Gets or sets the model
		/// </summary>
		public override ActionModel Action
		{
			get { return AlarmAction; }
			// Anything that is not an AlarmActionModel becomes null through the as cast. The OK
			// and Loaded handlers read AlarmAction's members, so they need a real alarm model
			// here.
			set { AlarmAction = value as AlarmActionModel; }
		}

		/// <summary>
		/// Gets or sets the model
		/// </summary>
		public AlarmActionModel AlarmAction
		{
			get { return (AlarmActionModel)GetValue(AlarmActionProperty); }
			set { SetValue(AlarmActionProperty, value); }
		}

		/// <summary>
		/// Gets or sets selected item
		/// </summary>
		public string SelectedPtzPreset
		{
			get { return (string)GetValue(SelectedPtzPresetProperty); }
			set { SetValue(SelectedPtzPresetProperty, value); }
		}

		private bool ValidateFileSize(string fileName)
		{
			FileSizeValidationRule rule = new FileSizeValidationRule
			{
				FileDoesNotExistMessage = Properties.Resources.ValidationRuleMessage_FileDoesNotExist,
				FileTooBigMessage = Properties.Resources.ValidationRuleMessage_FileTooBig.FormatUI(maxFileSize),
				MaxFileSize = maxFileSize
			};
			// Validate runs once for the check and again to get the message text. A failure shows
			// an error box and returns false, so the caller skips the upload.
			if (rule.Validate(fileName, CultureInfo.CurrentCulture) != ValidationResult.ValidResult)
			{
				viewService.ShowMessageBoxWithTelemetry(this,
					rule.Validate(fileName, CultureInfo.CurrentCulture).ErrorContent.ToString(),
					Title,
					MessageBoxButton.OK,
					MessageBoxImage.Error,
					UserInteractionTelemetryResources.InvalidFileSize);
				return false;
			}
			return true;
		}

		private void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			// Commits pending bindings of title and duration first; if they are invalid, nothing
			// below runs and the dialog stays open.
			if (DataBindingHelper.ValidateAndUpdate(TextBoxTitle, NumericUpDownControlDuration))
			{
				Log.Info("ControlEvent - Button OK clicked");
				if (checkBoxDisplayAlarmProcedure.IsChecked.GetValueOrDefault())
				{
					// With the box ticked, a procedure that is null or has an empty file name
					// blocks closing.
					if (AlarmAction.AlarmProcedure == null ||
						(AlarmAction.AlarmProcedure != null && string.IsNullOrEmpty(AlarmAction.AlarmProcedure.FileName)))
					{
						viewService.ShowMessageBoxWithTelemetry(this,
							Properties.Resources.AlarmActionDialog_AlarmProcedure_Not_Specified,
							Title,
							MessageBoxButton.OK,
							MessageBoxImage.Error,
							UserInteractionTelemetryResources.AlarmProcedureNotSpecified);
						return;
					}
				}
				else
				{
					// With the box unticked, an existing procedure is removed only if the user
					// answers OK; any other answer keeps the dialog open and the procedure
					// unchanged.
					if (AlarmAction.AlarmProcedure != null && !string.IsNullOrEmpty(AlarmAction.AlarmProcedure.FileName))
					{
						if (viewService.ShowMessageBoxWithTelemetry(this,
							Properties.Resources.AlarmActionDialog_AlarmProcedure_Removed,
							Title,
							MessageBoxButton.OKCancel,
							MessageBoxImage.Warning,
							UserInteractionTelemetryResources.AlarmProcedureNoLongerActive) != MessageBoxResult.OK)
							return;
					}
					// Reached after confirming or when there was no file, so an unticked box never
					// leaves a procedure on the model.
					AlarmAction.AlarmProcedure = null;
				}

				// A true DialogResult closes the modal dialog and reports acceptance to the
				// caller.
				DialogResult = true;
			}
		}

		private void ButtonUpload_Click(object sender, RoutedEventArgs e)
		{
			// A click handler cannot await, so the upload task is started here and handed to
			// CrashOnFaulted.
			UploadAsync().CrashOnFaulted();
		}

		private async Task UploadAsync()
		{
			// The picker opens at the last uploaded file, and RestoreDirectory puts the process
			// working directory back after it closes.
			OpenFileDialog dialog = new OpenFileDialog
			{
				FileName = lastFileName,
				RestoreDirectory = true,
				Filter = Properties.Resources.AlarmActionDialog_SupportedFileTypes
			};

			if (dialog.ShowDialog().GetValueOrDefault() && ValidateFileSize(dialog.FileName))
			{
				var alarmProcedure =
					await alarmHandling.UploadAlarmProcedureAsync(this, ServerId, Path.GetFileName(dialog.FileName), dialog.FileName);
				// A null result keeps the previous procedure, though the chosen file name is still
				// remembered for the next picker.
				if (alarmProcedure != null)
				{
					AlarmAction.AlarmProcedure = alarmProcedure;
				}

				lastFileName = dialog.FileName;
			}
		}

		private void ButtonPreview_Click(object sender, RoutedEventArgs e)
		{
			PreviewAsync().CrashOnFaulted();
		}

		private async Task PreviewAsync()
		{
			// The procedure is first downloaded to a local file, and the preview dialog gets both
			// the model and that local path.
			var fileName = await alarmHandling.DownloadAlarmProcedureAsync(this, ServerId, AlarmAction.AlarmProcedure);
			AlarmProcedureDialog dialog = new AlarmProcedureDialog
			{
				AlarmProcedure = AlarmAction.AlarmProcedure,
				LocalFilePath = fileName,
				Owner = this,
				Title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.AlarmProcedureDialog_Title, AlarmAction.Title),
			};

			dialog.ShowDialog();
		}

		private void ActionDialog_Loaded(object sender, RoutedEventArgs e)
		{
			WindowHelper.SetupResizing(this);

			// This only ever ticks the box, so a model without a procedure keeps whatever state
			// the XAML gives the checkbox.
			if (AlarmAction.AlarmProcedure != null)
			{
				checkBoxDisplayAlarmProcedure.IsChecked = true;
			}
		}
	}
}
