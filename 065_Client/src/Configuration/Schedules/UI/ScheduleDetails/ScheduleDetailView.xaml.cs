using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Client.Configuration.Schedules.UI.ScheduleDetails.Timeline;

namespace Client.Configuration.Schedules.UI.ScheduleDetails;

/// <summary>
/// Interaction logic for ScheduleDetailView.xaml.
/// </summary>
public class ScheduleDetailView : System.Windows.Controls.UserControl, IComponentConnector
{
    internal ScheduleDetailView     UserControl;
    internal System.Windows.Controls.ScrollViewer ContentScrollViewer;
    internal System.Windows.Controls.ItemsControl TimeSlotViews;

    private bool _contentLoaded;

    public ScheduleDetailView()
    {
        InitializeComponent();
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.13.0")]
    public void InitializeComponent()
    {
        if (_contentLoaded)
        {
            return;
        }

        _contentLoaded = true;
        var resourceLocater = new System.Uri("/Client;component/configuration/schedules/ui/scheduledetails/scheduledetailview.xaml", System.UriKind.Relative);

        System.Windows.Application.LoadComponent(this, resourceLocater);
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.13.0")]
    internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
    {
        return System.Delegate.CreateDelegate(delegateType, this, handler);
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.13.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        switch (connectionId)
        {
            case 1:
                UserControl = (ScheduleDetailView)target;
                break;
            case 2:
                ContentScrollViewer = (System.Windows.Controls.ScrollViewer)target;
                break;
            case 3:
                TimeSlotViews = (System.Windows.Controls.ItemsControl)target;
                break;
            default:
                _contentLoaded = true;
                break;
        }
    }
}
