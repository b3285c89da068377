/*
 * Represents a user-chosen UTC time range that defaults to the day before construction. The range
 * is edited through a date time range picker dialog shown over the external data tab. The dialog
 * view model is shared: it is loaded with the current range before showing and read back only when
 * the dialog returns true. Clones reuse the same services and dialog view model but copy the
 * range.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Recordings.ExternalData.Private.TimeSetting;

internal class CustomTimeSetting : Notifier, ITimeSetting
{
	private readonly IViewService viewService;
	private readonly ExternalDataTabViewModel externalDataTabViewModel;

	private readonly IDateTimeRangePickerDialogViewModel dateTimeRangePickerDialogViewModel;

	public CustomTimeSetting(IViewService viewService, IDateTimeRangePickerDialogViewModel dateTimeRangePickerDialogViewModel, ExternalDataTabViewModel externalDataTabViewModel)
	{
		this.viewService = viewService;
		this.externalDataTabViewModel = externalDataTabViewModel;
		this.dateTimeRangePickerDialogViewModel = dateTimeRangePickerDialogViewModel;

		StartUtc = System.DateTime.UtcNow.AddDays(-1);
		EndUtc = System.DateTime.UtcNow;
	}

	public string Name => Resources.TimeSetting_Custom;

	/// <summary>
	/// Both ends are shown in local time as short dates. Because this text is computed, the
	/// StartUtc and EndUtc setters raise its change notification.
	/// </summary>
	public string SelectedName => $"{StartUtc.ToLocalTime().ToShortDateString()} to {EndUtc.ToLocalTime().ToShortDateString()}";

	public string Tooltip => $"{StartUtc.ToLocalTime().ToShortDateString()} {StartUtc.ToLocalTime().ToShortTimeString()} to { EndUtc.ToLocalTime().ToShortDateString()} {EndUtc.ToLocalTime().ToShortTimeString()}";

	public string AutomationId => "time_setting_custom";

	public string TelemetryName => UserInteractionTelemetryResources.Custom;

	public System.DateTime StartUtc
	{
		get => Get<System.DateTime>();
		private set
		{
			Set(value);
			OnPropertyChanged(nameof(SelectedName));
		}
	}

	public System.DateTime EndUtc
	{
		get => Get<System.DateTime>();
		private set
		{
			Set(value);
			OnPropertyChanged(nameof(SelectedName));
		}
	}

	public bool OpenDateTimeRangePickerDialog()
	{
		bool isFinished = false;
		dateTimeRangePickerDialogViewModel.StartDateTimeUtc = StartUtc;
		dateTimeRangePickerDialogViewModel.EndDateTimeUtc = EndUtc;

		// A false or null dialog result leaves the range untouched and returns false.
		if (viewService.ShowDialog<DateTimeRangePickerDialog>(externalDataTabViewModel, dateTimeRangePickerDialogViewModel) is true)
		{
			StartUtc = dateTimeRangePickerDialogViewModel.StartDateTimeUtc;
			EndUtc = dateTimeRangePickerDialogViewModel.EndDateTimeUtc;
			isFinished = true;
		}

		return isFinished;
	}

	public object Clone()
	{
		// The object initializer can assign the private setters because it runs inside the class.
		return new CustomTimeSetting(viewService, dateTimeRangePickerDialogViewModel, externalDataTabViewModel)
		{
			StartUtc = StartUtc,
			EndUtc = EndUtc
		};
	}
}
