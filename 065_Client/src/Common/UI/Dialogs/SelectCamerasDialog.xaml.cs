/*
 * Code-behind for a dialog that shows checkable cameras in a sortable, searchable list.
 * PopulateList must run first: it creates CameraList the first time and attaches the sorter and
 * search filter to its default view. Afterwards, checkbox events, the Space key and the select and
 * deselect commands all go through SetCheckState. SetCheckState applies a change to every
 * highlighted row when the toggled camera is among them. OK closes the dialog only if the list is
 * empty or at least one camera is checked. The caller then reads the checked cameras through
 * GetSelectedCameras.
 */
namespace Client.Common.UI.Dialogs;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using Client.Common.Cameras.Data;
using Client.Common.RenderWindow;
using Client.Common.Telemetering;
using Client.Common.UI.Controls;
using Client.Common.UI.Dialogs.Private;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;

using CommandBinding = System.Windows.Input.CommandBinding;

/// <summary>
/// Interaction logic for SelectCamerasDialog.xaml.
/// </summary>
public partial class SelectCamerasDialog
{
    /// <summary>
    /// Dependency property for the the camera list.
    /// </summary>
    public static readonly DependencyProperty CameraListProperty = DependencyProperty.Register(
        nameof(CameraList),
        typeof(ObservableCollection<SelectableMinimalCameraModel>),
        typeof(SelectCamerasDialog));

    /// <summary>
    /// Dependency property for the settings.
    /// </summary>
    public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
        nameof(Settings),
        typeof(IDialogSettings),
        typeof(SelectCamerasDialog));

    /// <summary>
    /// Dependency property for the description.
    /// </summary>
    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(
        nameof(Description),
        typeof(string),
        typeof(SelectCamerasDialog));

    /// <summary>
    /// The sorter gets its collection view later, in SetSorter, once CameraList exists.
    /// </summary>
    private readonly GridViewSorter sorter;
    private readonly IViewService viewService;

    /// <summary>
    /// Initializes a new instance of the <see cref="SelectCamerasDialog"/> class.
    /// </summary>
    public SelectCamerasDialog()
    {
        // The factory builds default settings holding the camera name column and its default
        // width. Settings is assigned before InitializeComponent, so it already has a value when
        // the XAML elements are created.
        Settings = DialogSettingsFactory.Acquire<SelectCamerasDialog>(
            () =>
            {
                var dialogSettings = new DialogSettings();
                // nameof on a member access yields only the last name, so the column is registered
                // under "Name".
                dialogSettings.Register(nameof(SelectableMinimalCameraModel.Item.Name), DefaultColumnWidths.CameraName, true);

                return dialogSettings;
            });

        InitializeComponent();
        sorter = new GridViewSorter();
        viewService = ServiceResolver.Resolve<IViewService>();
    }

    /// <summary>
    /// Gets or sets the camera list.
    /// </summary>
    public ObservableCollection<SelectableMinimalCameraModel> CameraList
    {
        get => (ObservableCollection<SelectableMinimalCameraModel>)GetValue(CameraListProperty);
        private set => SetValue(CameraListProperty, value);
    }

    /// <summary>
    /// Gets the settings.
    /// </summary>
    public IDialogSettings Settings
    {
        get => (IDialogSettings)GetValue(SettingsProperty);
        set => SetValue(SettingsProperty, value);
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    /// <summary>
    /// The help page for the dialog, as the opener names it.
    /// </summary>
    public string HelpIdentifier { get; set; }

    /// <summary>
    /// Returns true on the first checked camera and false for an empty list. It assumes
    /// PopulateList has created CameraList.
    /// </summary>
    private bool IsAnyCameraSelected
    {
        get
        {
            foreach (var camera in CameraList)
            {
                if (camera.IsChecked)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Cameras the user cannot play back are left out. A null selectedCameras checks every listed
    /// camera, while an empty one checks none.
    /// </summary>
    internal void PopulateList(IList<CameraModel> cameraList, IEnumerable<MinimalCameraViewModel> selectedCameras)
    {
        // Returning here leaves CameraList as it was, possibly still null.
        if (cameraList == null)
        {
            return;
        }

        // The collection, sorter and filter are set up only once. Later calls append to the
        // existing list and do not replace it.
        if (CameraList == null)
        {
            CameraList = new ObservableCollection<SelectableMinimalCameraModel>();

            SetSorter();

            // The filter is applied to the same default view that SetSorter sorts and that
            // SearchControl_TextChanged refreshes.
            CollectionViewSource.GetDefaultView(CameraList).Filter = SearchFilter;
        }

        foreach (CameraModel cameraModel in cameraList)
        {
            if (cameraModel.UserPrivileges.HasPlaybackAccess)
            {
                var selectableMinimalCameraModel = new SelectableMinimalCameraModel();
                var isChecked = false;

                if (selectedCameras == null)
                {
                    isChecked = true;
                }
                else
                {
                    // Matching is by Id, checking each permitted camera against every previously
                    // selected one.
                    foreach (MinimalCameraViewModel camera in selectedCameras)
                    {
                        if (camera.Id == cameraModel.Id)
                        {
                            isChecked = true;
                            break;
                        }
                    }
                }

                selectableMinimalCameraModel.IsChecked = isChecked;
                selectableMinimalCameraModel.Item = Client.Common.Cameras.Data.DtoDOConverter.ConvertToMinimalCameraViewModel(cameraModel);
                CameraList.Add(selectableMinimalCameraModel);
            }
        }
    }

    /// <summary>
    /// Returns a new collection holding the wrapped items of the checked rows, in CameraList order,
    /// whatever the current search filter hides.
    /// </summary>
    internal ObservableCollection<MinimalCameraViewModel> GetSelectedCameras()
    {
        ObservableCollection<MinimalCameraViewModel> cameras = new ObservableCollection<MinimalCameraViewModel>();

        foreach (var camera in CameraList)
        {
            if (camera.IsChecked)
            {
                cameras.Add(camera.Item);
            }
        }

        return cameras;
    }

    /// <summary>
    /// The collection view must be assigned before the column can be registered and sorted.
    /// </summary>
    private void SetSorter()
    {
        sorter.CollectionView = (CollectionView)CollectionViewSource.GetDefaultView(CameraList);
        // The sort path is "Item.SortableName", so the name column sorts by SortableName rather
        // than the displayed Name.
        sorter.RegisterSortCombination(NameColumn, nameof(SelectableMinimalCameraModel.Item) + "." + nameof(SelectableMinimalCameraModel.Item.SortableName));
        sorter.SetSecondaryItem(NameColumn);
        // The list starts sorted by the name column.
        sorter.PerformSort(this, NameColumn);
    }

    private bool SearchFilter(object o)
    {
        // Only the camera name is searched. Items of any other type are hidden.
        return o is SelectableMinimalCameraModel model && SearchControl.FreeTextSearch(
            searchControl.Text,
            new string[] { model.Item.Name });
    }

    private static SelectableMinimalCameraModel GetCheckedCamera(object sender)
    {
        // Gets the row's camera from the checkbox's IsChecked binding. The sender must be a
        // CheckBox with that binding.
        return (SelectableMinimalCameraModel)((CheckBox)sender).GetBindingExpression(ToggleButton.IsCheckedProperty).DataItem;
    }

    /// <summary>
    /// Example: with three rows highlighted, checking the box on one of them checks all three.
    /// Checking a row that is not highlighted changes only that row.
    /// </summary>
    private void SetCheckState(SelectableMinimalCameraModel camera, bool isChecked)
    {
        if (listViewCameras.SelectedItems.Contains(camera))
        {
            foreach (SelectableMinimalCameraModel selectedCamera in listViewCameras.SelectedItems)
            {
                selectedCamera.IsChecked = isChecked;
            }
        }
        else
        {
            camera.IsChecked = isChecked;
        }

        // Refreshes the ItemsSource binding so the rows redraw with the new check states.
        DataBindingHelper.UpdateBinding(listViewCameras, ItemsControl.ItemsSourceProperty);
    }

    private void ButtonOK_Click(object sender, RoutedEventArgs e)
    {
        Log.Info("ControlEvent - Clicked OK");

        // An empty list lets OK close with nothing checked. A non-empty list with nothing checked
        // shows a message and keeps the dialog open.
        if (CameraList.Count != 0 && !IsAnyCameraSelected)
        {
            viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.SelectCamerasDialog_SelectAtLeastOneCamera, Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectAtLeastOneCamera);
        }
        else
        {
            // Setting DialogResult closes the dialog with a positive result.
            DialogResult = true;
        }
    }

    /// <summary>
    /// Both checkbox handlers route through SetCheckState so the change spreads to all highlighted
    /// rows.
    /// </summary>
    private void OnChecked(object sender, RoutedEventArgs e)
    {
        SetCheckState(GetCheckedCamera(sender), true);
    }

    private void OnUnchecked(object sender, RoutedEventArgs e)
    {
        SetCheckState(GetCheckedCamera(sender), false);
    }

    /// <summary>
    /// Refreshing the default view re-runs SearchFilter with the new search text.
    /// </summary>
    private void SearchControl_TextChanged(object sender, TextEventArgs e)
    {
        CollectionViewSource.GetDefaultView(CameraList).Refresh();
    }

    /// <summary>
    /// The clicked header comes from OriginalSource. A source that is not a GridViewColumnHeader is
    /// passed as null.
    /// </summary>
    private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
    {
        sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
    }

    private void ListView_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Space && listViewCameras.SelectedItem != null)
        {
            // The last entry in SelectedItems decides the new state. Example: if it is unchecked,
            // Space checks it and every other highlighted row.
            var lastSelectedIndex = listViewCameras.SelectedItems.Count - 1;

            var lastCamera = (SelectableMinimalCameraModel)listViewCameras.SelectedItems[lastSelectedIndex];
            SetCheckState(lastCamera, !lastCamera.IsChecked);

            // Marking the key handled stops the list view from processing the Space press any
            // further.
            e.Handled = true;
        }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Both height limits are lifted before WindowHelper.SetupResizing runs.
        listViewCameras.MaxHeight = double.PositiveInfinity;
        MaxHeight = double.PositiveInfinity;
        WindowHelper.SetupResizing(this);
    }

    private void SelectAll(object sender, ExecutedRoutedEventArgs e)
    {
        Log.Info("ControlEvent - select all click");

        // Iterating the default view covers only cameras that pass the current search filter. A
        // camera that is also highlighted checks every highlighted row, including hidden ones.
        foreach (SelectableMinimalCameraModel camera in CollectionViewSource.GetDefaultView(CameraList))
        {
            SetCheckState(camera, true);
        }
    }

    private void DeselectAll(object sender, ExecutedRoutedEventArgs e)
    {
        Log.Info("ControlEvent - unselect all");

        // Unlike SelectAll, this walks the whole CameraList, so cameras hidden by the search are
        // unchecked as well.
        foreach (var camera in CameraList)
        {
            SetCheckState(camera, false);
        }
    }
}
