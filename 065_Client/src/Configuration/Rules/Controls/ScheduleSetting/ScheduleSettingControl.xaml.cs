/*
 * Code-behind for a Grid-based control that only loads its XAML, plus a view model subclass that
 * fills in sample data. It passes null to each of the four base constructor arguments and builds
 * one schedule with id 0, an empty server id and type Always.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Rules.Controls.ScheduleSetting;

/// <summary>
/// Interaction logic for ScheduleSettingControl.xaml
/// </summary>
public partial class ScheduleSettingControl : Grid
{
    public ScheduleSettingControl()
    {
        InitializeComponent();
    }
}

[SuppressMessage("SonarQube", "S3459: Remove unused auto-implemented properties", Justification = "False positive, these properties are used.")]
internal sealed class ScheduleSettingDesignTimeOnlyViewModel : ScheduleSettingViewModel
{
    public ScheduleSettingDesignTimeOnlyViewModel() : base(null!, null!, null!, null!)
    {
        var scheduleModel = new ScheduleModel(0, ServerId.Empty)
        {
            ScheduleType = ScheduleType.Always
        };

        // The same instance is put in the list and selected, so the selection matches an entry in
        // the list.
        PopulateSchedules(new List<ScheduleModel> { scheduleModel });
        SelectedSchedule = scheduleModel;
    }
}
