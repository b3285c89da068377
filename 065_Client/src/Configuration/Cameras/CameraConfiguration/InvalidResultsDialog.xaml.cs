/*
 * Splits the results of a camera operation into successful and failed ones and, when any failed,
 * shows a modal list of the failures in which the user can edit and resubmit selected cameras.
 * ShowInvalid fills the static ValidResults list with every Success or Unchanged result and opens
 * the dialog with the rest. After the dialog closes it returns ValidResults, or the caller's list
 * when nothing failed. Editing runs CameraDialog and passes the edited cameras to Operation.
 * HandleResult merges the new results back: fixed cameras leave the list and join ValidResults,
 * and still-failing ones replace their old rows. The dialog closes itself once no failures remain.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Telvonex.ClientCommunication.Prism;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI;
using Telvonex.UI.Mvvm;

using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;

using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.CameraConfiguration;

/// <summary>
/// Interaction logic for InvalidResultsDialog.xaml
/// </summary>
public partial class InvalidResultsDialog
{
    public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(InvalidResultsDialog));
    public static readonly DependencyProperty ResultsProperty = DependencyProperty.Register(nameof(Results), typeof(ObservableCollection<CameraResultDto>), typeof(InvalidResultsDialog));
    public static readonly DependencyProperty OperationProperty = DependencyProperty.Register("Operation", typeof(AddEditCameraOperation), typeof(InvalidResultsDialog));

    /// <summary>
    /// Shared by every instance and by the static ShowInvalid. It is cleared at the start of each
    /// ShowInvalid call and then appended to by every ExtractInvalidResults call, including those
    /// made while the dialog is open, so it collects the successes of the first run and of each
    /// resubmission.
    /// </summary>
    private static readonly IList<CameraResultDto> ValidResults = [];

    private readonly IViewService viewService;
    private readonly ICameraFacade cameraFacade;

    private readonly GridViewSorter sorter;

    /// <summary>
    /// Initializes a new instance of the <see cref="InvalidResultsDialog"/> class.
    /// </summary>
    public InvalidResultsDialog(IViewService viewService, ICameraFacade cameraFacade)
    {
        Parameter.RequiresNotNull(viewService);

        this.viewService = viewService;
        this.cameraFacade = cameraFacade;
        // The lambda builds the default settings, registering a width for each of the three result
        // columns under its column name.
        Settings = DialogSettingsFactory.Acquire<InvalidResultsDialog>(() =>
        {
            var settings = new DialogSettings();

            settings.Register("Name", DefaultColumnWidths.CameraName);
            settings.Register("Address", DefaultColumnWidths.DeviceAddress);
            settings.Register("Result", DefaultColumnWidths.AddCameraResult);

            return settings;
        });
        InitializeComponent();

        // Must exist before Results is assigned, because the Results setter configures it;
        // ShowInvalid assigns Results only after construction has finished.
        sorter = new GridViewSorter();
    }

    /// <summary>
    /// Resolves both services from the service locator; ShowInvalid creates the dialog through this
    /// constructor.
    /// </summary>
    public InvalidResultsDialog() : this(ServiceLocator.Get<IViewService>(), ServiceLocator.Get<ICameraFacade>())
    {}

    public IDialogSettings Settings
    {
        get => (IDialogSettings)GetValue(SettingsProperty);
        set => SetValue(SettingsProperty, value);
    }

    public ObservableCollection<CameraResultDto> Results
    {
        get => (ObservableCollection<CameraResultDto>)GetValue(ResultsProperty);
        // Assigning through this property also configures sorting for the new collection; a value
        // set by a binding or directly through SetValue skips SetSorter, because WPF does not call
        // the CLR wrapper.
        set
        {
            SetValue(ResultsProperty, value);
            SetSorter();
        }
    }

    public AddEditCameraOperation Operation
    {
        get => (AddEditCameraOperation)GetValue(OperationProperty);
        set => SetValue(OperationProperty, value);
    }

    private IEnumerable<CameraResultDto> SelectedItems => ListViewResults.SelectedItems.Cast<CameraResultDto>();

    /// <summary>
    /// Returns the caller's own list when nothing failed. For example, [Success, Unchanged] comes
    /// back unchanged, while [Success, ConnectionFailed] shows the dialog with one row and returns
    /// a list that holds at least the Success entry.
    /// </summary>
    internal static IList<CameraResultDto> ShowInvalid(Window owner, IList<CameraResultDto> results, AddEditCameraOperation operation)
    {
        ValidResults.Clear();

        IList<CameraResultDto> invalidResults = ExtractInvalidResults(results);
        if (invalidResults.Count == 0)
        {
            return results;
        }

        var dialog = new InvalidResultsDialog
                         {
                             Owner = owner,
                             Results = new ObservableCollection<CameraResultDto>(invalidResults),
                             Operation = operation
                         };
        // Blocks until the dialog closes, either through the Close button or through HandleResult
        // once no failures remain.
        dialog.ShowDialog();

        return ValidResults;
    }

    private void SetSorter()
    {
        // Sorting is applied to the default collection view of Results, so the
        // ObservableCollection itself keeps its insertion order.
        this.sorter.CollectionView = (CollectionView)CollectionViewSource.GetDefaultView(Results);

        this.sorter.RegisterSortCombination(NameColumn, "CameraConfigDto.Name");
        this.sorter.RegisterSortCombination(AddressColumn, "CameraConfigDto.DeviceConnection.MainAddress");
        this.sorter.RegisterSortCombination(ResultColumn, nameof(CameraResultDto.Result));

        // Name breaks ties, and the list starts out sorted by address.
        this.sorter.SetSecondaryItem(NameColumn);

        this.sorter.PerformSort(this, AddressColumn);
    }

    private void HandleResult(IList<CameraResultDto> results)
    {
        // The selection is copied first because the rows removed, added and reselected below
        // change ListViewResults.SelectedItems.
        var selectedItems = new object[ListViewResults.SelectedItems.Count];
        ListViewResults.SelectedItems.CopyTo(selectedItems, 0);

        // This call also adds every now-successful result to ValidResults.
        IList<CameraResultDto> remainingResults = ExtractInvalidResults(results);

        foreach (CameraResultDto editedResult in selectedItems)
        {
            bool hasBeenRemoved = true;

            foreach (CameraResultDto result in remainingResults)
            {
                // Matching uses the MAC address plus the video view, so an edited camera is
                // recognised in the new results even though they are new objects.
                if (IsSameDevice(editedResult.CameraConfigDto, result.CameraConfigDto))
                {
                    hasBeenRemoved = false;

                    // The new result replaces the old row and is removed from remainingResults, so
                    // no other edited camera can match it and it is not appended again below. It
                    // is then reselected so it can be edited again.
                    Results.Remove(editedResult);
                    Results.Add(result);
                    remainingResults.Remove(result);

                    ListViewResults.SelectedItems.Add(result);

                    break;
                }
            }

            // No still-failing result matched, so the camera either succeeded (and is now in
            // ValidResults) or is absent from the new results; either way its row is dropped.
            if (hasBeenRemoved)
            {
                Results.Remove(editedResult);
            }
        }

        // Failing results that matched no edited camera are appended as new rows.
        foreach (CameraResultDto remainingResult in remainingResults)
        {
            Results.Add(remainingResult);
        }

        // For example, editing rows A and B where the operation reports A failing again and B
        // succeeding leaves A's new result selected and drops B. If both succeed, Results becomes
        // empty and the dialog closes.
        if (Results.Count == 0)
        {
            Close();
        }
    }

    private static IList<CameraResultDto> ExtractInvalidResults(IList<CameraResultDto> results)
    {
        IList<CameraResultDto> invalidResults = [];

        foreach (CameraResultDto result in results)
        {
            // Success and Unchanged count as valid; every other outcome is treated as a failure to
            // show.
            if ((result.Result != DeviceOperationResult.Success) && (result.Result != DeviceOperationResult.Unchanged))
            {
                invalidResults.Add(result);
            }
            else
            {
                ValidResults.Add(result);
            }
        }

        return invalidResults;
    }

    private static bool IsSameDevice(CameraConfigDto cameraInfoX, CameraConfigDto cameraInfoY)
    {
        bool displayEquals;

        // Two cameras with no video view count as matching, one with and one without never match,
        // and otherwise VideoView.Equals compares token and name.
        if ((cameraInfoX.VideoView is null) != (cameraInfoY.VideoView is null))
        {
            displayEquals = false;
        }
        else if (cameraInfoX.VideoView is null)
        {
            displayEquals = true;
        }
        else
        {
            displayEquals = cameraInfoX.VideoView.Equals(cameraInfoY.VideoView);
        }

        return (cameraInfoX.MacAddress == cameraInfoY.MacAddress) && displayEquals;
    }

    /// <summary>
    /// Entry point for both the edit command and a double-click; it starts the asynchronous edit
    /// without awaiting it.
    /// </summary>
    private void ExecuteEditCamera(object sender, ExecutedRoutedEventArgs e)
    {
        // Note: ICommand normally expects synchronous behavior.
        ExecuteEditCameraAsync().CrashOnFaulted();
    }

    private async Task ExecuteEditCameraAsync()
    {
        // The double-click path calls in directly, so the button's enabled state stands in for the
        // command's CanExecute check here.
        if (!ButtonEdit.IsEnabled)
        {
            return;
        }

        Asserter.Requires(Operation is not null);
        Asserter.Requires(ListViewResults.SelectedItems.Count > 0);

        Log.Info("ControlEvent - Editing selected cameras");

        IList<CameraConfigDto> cameras = [];
        foreach (CameraResultDto selectedItem in ListViewResults.SelectedItems)
        {
            cameras.Add(selectedItem.CameraConfigDto);
        }

        // Video views are loaded only when exactly one camera is selected; with several cameras,
        // null is passed to the view model.
        IReadOnlyList<VideoView> videoViews = await GetVideoViewsAsync();
        var model = new CameraDialogViewModel(cameras, videoViews);

        // Results are resubmitted only when the dialog was confirmed and the model reports pending
        // changes; cancelling leaves the list as it is.
        if (this.viewService.ShowDialog<CameraDialog>(this, model) == true)
        {
            if (model.HasPendingChanges)
            {
                HandleResult(await Operation.Invoke(this, model.Cameras.ToList()));
            }
        }
    }

    private async Task<IReadOnlyList<VideoView>> GetVideoViewsAsync()
    {
        if (ListViewResults.SelectedItems.Count == 1)
        {
            var selectedItem = (CameraResultDto)ListViewResults.SelectedItems[0];
            // Fetches the views for the selected camera's server and device ID and converts the
            // DTOs into VideoView objects.
            return CameraConfiguration.Private.Convert.ToVideoViews(
                await this.cameraFacade.GetVideoViewsAsync(new(selectedItem.CameraConfigDto.ServerId, selectedItem.DeviceId)));
        }

        return null;
    }

    private void CanExecuteEdit(object sender, CanExecuteRoutedEventArgs e)
    {
        // Editing is enabled only by the listed failure outcomes; other failures among the
        // selected rows do not enable it. While Operation or the list is missing, CanExecute keeps
        // its default of false.
        if ((Operation is not null) && (ListViewResults is not null))
        {
            e.CanExecute = SelectedItems.Any(result => (result.Result == DeviceOperationResult.ConfigurationFailed) ||
                                                       (result.Result == DeviceOperationResult.ServerNotResponding) ||
                                                       (result.Result == DeviceOperationResult.DeviceExists) ||
                                                       (result.Result == DeviceOperationResult.ConnectionFailed) ||
                                                       (result.Result == DeviceOperationResult.Unauthenticated) ||
                                                       (result.Result == DeviceOperationResult.Unauthorized));
        }

        // The query is marked handled in every case, so it does not travel further up the element
        // tree.
        e.Handled = true;
    }

    private void ButtonClose_Click(object sender, RoutedEventArgs e)
    {
        Log.Info("ControlEvent - Button Close clicked");

        Close();
    }

    private void OnEdit(object sender, MouseButtonEventArgs e)
    {
        if (ListViewResults.SelectedItems.Count > 0)
        {
            ExecuteEditCamera(this, null);
        }
    }

    private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
    {
        Log.Info("ControlEvent - Sorting list");

        this.sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        WindowHelper.SetupResizing(this);

        // Set after WindowHelper.SetupResizing runs, so the window and the list can grow beyond
        // any limits that applied before loading.
        MaxWidth = double.PositiveInfinity;
        ListViewResults.MaxHeight = double.PositiveInfinity;
    }
}
