/*
 * Attaches an export context menu to a FrameworkElement whose DataContext is a camera stream view
 * model. Initialize makes sure a menu exists and hooks DataContextChanged and ContextMenuOpening.
 * Both events rebuild the items from the current view model, so each command closure refers to the
 * stream shown at that moment. Three items forward to commands on the bound ExportTabViewModel.
 * The fourth builds an export request from the stream's current snapshot through a resolved
 * factory and adds it to the tab. Uninitialize unhooks both events.
 */
using Client.Common.Telemetering;
using System.Windows;
using System.Windows.Controls;

using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Properties;
using Client.Recordings.Data;

using AcsCore.Export;

using Telvonex.MediaEngine.Streaming;
namespace Client.Recordings.Export.Private.Behaviors;

internal class ContextMenuBehavior : BehaviorBase<FrameworkElement>
{
    /// <summary>
    /// Registered as a dependency property so XAML can bind the export tab to the behavior. Until
    /// it is set, no menu items are built.
    /// </summary>
    private static readonly DependencyProperty ExportTabViewModelProperty = DependencyProperty.Register(nameof(ExportTabViewModel), typeof(ExportTabViewModel), typeof(ContextMenuBehavior));

    private readonly Func<ExportRequestParameters, ExportRequestModel> provider;

    public ContextMenuBehavior()
    {
        // Resolved once per behavior instance. It turns camera, position and snapshot parameters
        // into an ExportRequestModel.
        this.provider = ServiceResolver.Resolve<Func<ExportRequestParameters, ExportRequestModel>>();
    }

    public ExportTabViewModel ExportTabViewModel
    {
        get => (ExportTabViewModel)GetValue(ExportTabViewModelProperty);
        set => this.SetValue(ExportTabViewModelProperty, value);
    }

    protected override void Initialize()
    {
        base.Initialize();
        // A menu that already exists is kept, and only its items are replaced later.
        if (this.AssociatedObject.ContextMenu is null)
        {
            this.AssociatedObject.ContextMenu = new ContextMenu();

            UserInteractionTelemetry.SetTelemetryName(this.AssociatedObject.ContextMenu, "Export");
        }

        this.AssociatedObject.ContextMenuOpening += this.OnContextMenuOpening;
        this.AssociatedObject.DataContextChanged += this.OnDataContextChanged;

        // Fills the menu for the DataContext present at attach time, because DataContextChanged
        // fires only on later changes.
        this.UpdateContextMenuItems(this.AssociatedObject.DataContext as ICameraStreamViewModel);
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();
        this.AssociatedObject.ContextMenuOpening -= this.OnContextMenuOpening;
        this.AssociatedObject.DataContextChanged -= this.OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        this.UpdateContextMenuItems(e.NewValue as ICameraStreamViewModel);
    }

    private void UpdateContextMenuItems(ICameraStreamViewModel cameraStreamViewModel)
    {
        if (this.AssociatedObject.ContextMenu == null)
        {
            return;
        }

        // Clearing happens before the checks, so items bound to a previous view model disappear
        // even when nothing new is added.
        this.AssociatedObject.ContextMenu.Items.Clear();

        if (this.ExportTabViewModel == null || cameraStreamViewModel == null)
        {
            return;
        }

        var editRecording = new MenuItem()
        {
            Header = Resources.ExportTabView_EditRecording,
            Command = this.ExportTabViewModel.OpenVideoRedactionTabCommand
        };
        UserInteractionTelemetry.SetTelemetryName(editRecording, "Edit recording");
        this.AssociatedObject.ContextMenu.Items.Add(editRecording);

        var removeEditing = new MenuItem()
        {
            Header = Resources.ExportTabView_RemoveEditing,
            Command = this.ExportTabViewModel.RemoveVideoRedactionCommand
        };
        UserInteractionTelemetry.SetTelemetryName(removeEditing, "Remove editing");
        this.AssociatedObject.ContextMenu.Items.Add(removeEditing);

        var editNotes = new MenuItem()
        {
            Header = Resources.ExportTabView_EditNotes,
            Command = this.ExportTabViewModel.EditNotesCommand
        };
        UserInteractionTelemetry.SetTelemetryName(editNotes, "Edit notes");
        this.AssociatedObject.ContextMenu.Items.Add(editNotes);

        // The RelayCommand closures capture the view model passed to this rebuild, not whatever
        // DataContext holds later.
        var addSnapshotToExportList = new MenuItem()
        {
            Header = Resources.ContextMenuBehavior_AddSnapshotToExportList,
            Command = new RelayCommand(
                () => this.AddToSnapshotExportList(cameraStreamViewModel),
                () => this.CanAddSnapshotToExportList(cameraStreamViewModel))
        };
        UserInteractionTelemetry.SetTelemetryName(addSnapshotToExportList, "Add snapshot to export list");
        this.AssociatedObject.ContextMenu.Items.Add(addSnapshotToExportList);
    }

    private void AddToSnapshotExportList(ICameraStreamViewModel cameraStreamViewModel)
    {
        // Captures the stream's current UTC position and a snapshot from its controller at the
        // moment the command runs. The last parameter is left null.
        var exportRequest = this.provider(new ExportRequestParameters(
            cameraStreamViewModel.CameraViewFrame?.Camera,
            cameraStreamViewModel.SmoothVideoViewModel.StreamController.UtcPosition,
            cameraStreamViewModel.SmoothVideoViewModel.StreamController.GetSnapshot(),
            null));

        // Wraps the single request in a list and passes CancellationToken.None, so the add cannot
        // be cancelled from here.
        this.ExportTabViewModel.AddExportRequests(new List<ExportRequestModel> { exportRequest }, CancellationToken.None);
    }

    private bool CanAddSnapshotToExportList(ICameraStreamViewModel cameraStreamViewModel)
    {
        return this.CanAddSnapshotToExportList(
            cameraStreamViewModel?.CameraViewFrame?.Camera,
            cameraStreamViewModel?.SmoothVideoViewModel?.StreamController);
    }

    private bool CanAddSnapshotToExportList(CameraModel camera, IStreamController controller)
    {
        // A snapshot can be added only when a camera, the export tab and a stream controller are
        // all present and the graph is not Closed.
        return camera is not null &&
               this.ExportTabViewModel is not null &&
               controller is not null &&
               controller.GraphState != Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Closed;
    }

    private void OnContextMenuOpening(object? sender, ContextMenuEventArgs e)
    {
        // For any other DataContext the menu keeps its current items unchanged.
        if (this.AssociatedObject?.DataContext is not ICameraStreamViewModel
            cameraStreamViewModel)
        {
            return;
        }

        this.UpdateContextMenuItems(cameraStreamViewModel);
    }
}
