/*
 * Edits a salvo, which is a sequence view frame whose layout items each wrap a view frame with a
 * dwell time and an optional PTZ preset. Cameras come from the camera cache of the selected
 * server, and views come from the views list. Both are filtered by the search text and are added
 * by double-click, Enter or drag. Items are reordered by dragging or by the move commands, removed
 * by dragging them out of the list without Ctrl or by the remove command, and edited through a
 * properties dialog. Every add and move renumbers LayoutIndex. OK is accepted only after binding
 * validation and with at least two items.
 */
using Telvonex.ClientCommunication.Prism;
using Client.Common;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;

using CA.Core.Text;

using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.RenderWindow;
using Client.Common.UI;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.UIHelpers;
using UIHelpers = Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.LiveView.Views.Data;
using Client.Properties;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using MessageBox = System.Windows.MessageBox;
using DragEventArgs = System.Windows.DragEventArgs;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using ListBox = System.Windows.Controls.ListBox;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Key = System.Windows.Input.Key;
using IDispatcherService = Telvonex.UI.UIDispatcher.IDispatcherService;
using DisplayItem = Client.LiveView.Views.Data.LayoutItem;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using Client.Configuration.Cameras.ViewSettings.Private;

namespace Client.Configuration.Cameras.ViewSettings
{
    public partial class SalvoViewFrameDialog : ChromeWindow
    {
        /// <summary>
        /// Used only to show modal message boxes owned by this dialog.
        /// </summary>
        private readonly IViewService viewService;
        /// <summary>
        /// Gives the per-server camera cache whose accessible cameras fill the camera list.
        /// </summary>
        private readonly ICacheService cacheService;

        /// <summary>
        /// The sequence being edited. Every add, move and remove mutates its LayoutItems collection
        /// directly. DialogResult only reports whether the user accepted.
        /// </summary>
        public static readonly DependencyProperty SequenceViewFrameProperty = DependencyProperty.Register(
            "SequenceViewFrame",
            typeof (SequenceViewFrame),
            typeof (SalvoViewFrameDialog)
            );

        /// <summary>
        /// Replaced on each server selection change with the cache's accessible cameras. SetFilter
        /// then installs the search filter on it.
        /// </summary>
        public static readonly DependencyProperty CameraCollectionViewProperty = DependencyProperty.Register(
            "CameraCollectionView",
            typeof (CollectionView),
            typeof (SalvoViewFrameDialog)
            );

        /// <summary>
        /// Source of the views list. SetFilter filters its default collection view by view frame
        /// name.
        /// </summary>
        public static readonly DependencyProperty ViewsCollectionViewProperty = DependencyProperty.Register(
            "ViewsCollectionView",
            typeof (LayoutItemsCollection),
            typeof (SalvoViewFrameDialog)
            );

        /// <summary>
        /// Column settings for the dialog, acquired in the constructor.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
            "Settings",
            typeof (IDialogSettings),
            typeof (SalvoViewFrameDialog),
            null
            );

        /// <summary>
        /// Its change callback moves the ServerSelectionChanged subscription from the old model to
        /// the new one, so only the current model refreshes the camera list.
        /// </summary>
        public static readonly DependencyProperty ServerSelectionViewModelProperty =
            DependencyProperty.Register(
                "ServerSelectionViewModel",
                typeof(IServerSelectionControlViewModel),
                typeof(SalvoViewFrameDialog),
                new PropertyMetadata(ServerSelectionViewModelChanged));

        /// <summary>
        /// Dwell time given to newly added items. Copies made with Ctrl inside the salvo list keep
        /// their source item's dwell time instead.
        /// </summary>
        private static readonly int DefaultDwellTime = 5;

        /// <summary>
        /// Camera under the pointer at the last left press in the camera list. A drag starts only
        /// while the pointer is still over this camera. It is cleared on button up and after a
        /// drag, so one press starts at most one drag.
        /// </summary>
        private CameraModel mouseLeftButtonDownCamera;
        /// <summary>
        /// Same role as the pending camera, but for the views list: the view frame pressed or
        /// selected there, cleared on button up and after a drag.
        /// </summary>
        private ViewFrame lastViewSelected;
        /// <summary>
        /// Press position shared by both lists. Only the camera list compares it, so a move event
        /// at exactly the press point does not start a camera drag.
        /// </summary>
        private Point mouseLeftButtonDownPosition;

        /// <summary>
        /// The view service is injected, while the cache service is taken from the service locator.
        /// </summary>
        public SalvoViewFrameDialog(IViewService viewService)
        {
            this.viewService = viewService;

            this.cacheService = ServiceLocator.Get<ICacheService>();

            // The factory lambda registers three columns: Name uses the default camera-name width,
            // and the other two are registered with NaN instead of a fixed width. Settings is
            // assigned before InitializeComponent, so it already holds a value when the XAML
            // content is built.
            Settings = DialogSettingsFactory.Acquire<SalvoViewFrameDialog>(() => {
                var s = new DialogSettings();
                s.Register("Name", DefaultColumnWidths.CameraName, true);
                s.Register("DwellTime", double.NaN, true);
                s.Register("PresetName", double.NaN, true);
                return s;
            });

            InitializeComponent();

            // Puts focus on the name box. SelectAll is queued on the UI thread so it runs after
            // construction finishes, leaving the whole name selected for typing over.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), TextBoxName);
            var dispatcher = ServiceLocator.Get<IDispatcherService>();
            dispatcher.BeginDispatchOnUIThread(() => TextBoxName.SelectAll());
        }

        public SequenceViewFrame SequenceViewFrame
        {
            get { return (SequenceViewFrame) GetValue(SequenceViewFrameProperty); }
            set { SetValue(SequenceViewFrameProperty, value); }
        }

        public CollectionView CameraCollectionView
        {
            get { return (CollectionView) GetValue(CameraCollectionViewProperty); }
            set { SetValue(CameraCollectionViewProperty, value); }
        }

        public LayoutItemsCollection ViewsCollectionView
        {
            get { return (LayoutItemsCollection)GetValue(ViewsCollectionViewProperty); }
            set { SetValue(ViewsCollectionViewProperty, value); }
        }

        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return (IServerSelectionControlViewModel)GetValue(ServerSelectionViewModelProperty); }
            set { SetValue(ServerSelectionViewModelProperty, value); }
        }

        public IDialogSettings Settings
        {
            get { return (IDialogSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }
        #region Event handlers for the SalvoViewFrameDialog window

        /// <summary>
        /// Runs on load, in order. Resizing is set up and the two lists may grow without a height
        /// cap. The camera list's width is pinned to its measured width so it keeps that width when
        /// its content changes. Stale presets are then cleared. Finally, the camera list is filled
        /// for the server already selected; this relies on ServerSelectionViewModel being set by
        /// then.
        /// </summary>
        private void SalvoViewFrameDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);

            ListViewSalvoItems.MaxHeight = double.PositiveInfinity;
            ListBoxCameras.MaxHeight = double.PositiveInfinity;
            ListBoxCameras.Width = ListBoxCameras.ActualWidth;
            
            CheckValidPtzNames();
            HandleServerSelectionChanged(null, null);
        }

        /// <summary>
        /// Detaches from the server selection model so it no longer calls into this dialog after
        /// unload.
        /// </summary>
        private void SalvoViewFrameDialog_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (ServerSelectionViewModel != null)
            {
                ServerSelectionViewModel.ServerSelectionChanged -= HandleServerSelectionChanged;
            }
        }

        /// <summary>
        /// Static dependency-property callback. It unsubscribes the dialog from the previous model,
        /// if any, and subscribes it to the new one.
        /// </summary>
        private static void ServerSelectionViewModelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var control = (SalvoViewFrameDialog)o;
            if (e.OldValue != null)
            {
                var model = (IServerSelectionControlViewModel)e.OldValue;
                model.ServerSelectionChanged -= control.HandleServerSelectionChanged;
            }

            var newValue = (IServerSelectionControlViewModel)e.NewValue;
            newValue.ServerSelectionChanged +=
                   control.HandleServerSelectionChanged;
        }

        /// <summary>
        /// Sender and arguments are unused, which is why OnLoaded can call this with nulls. The new
        /// collection view carries no filter, so the search filter is reapplied right after the
        /// swap.
        /// </summary>
        private void HandleServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            var serverId = ServerSelectionViewModel.SelectedServerId;
            var cache = cacheService.GetCache<ICameraCache>(serverId);
            CameraCollectionView = cache.AccessibleCameras;
            SearchControl_TextChanged(null, null);
        }
        #endregion

        #region Window level drag'n'drop handlers

        /// <summary>
        /// Over any element outside the salvo list, the drop is refused unless a salvo item is
        /// being dragged without Ctrl, which is the removal gesture. Over the salvo list nothing is
        /// changed here, so the list's own drop handling applies.
        /// </summary>
        private void Window_PreviewDragOver(object sender, DragEventArgs e)
        {
            var originalSource = e.OriginalSource as DependencyObject;
            if (!(originalSource != null && ListViewSalvoItems.IsAncestorOf(originalSource)))
            {
                if (!IsRemovingLayoutItem(e))
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// A salvo item dropped anywhere handled by the window without Ctrl is removed from the
        /// sequence. Any other drop that reaches this handler is only marked handled.
        /// </summary>
        private void Window_Drop(object sender, DragEventArgs e)
        {
            Log.Info("ControlEvent - Item dropped on window");
            if (IsRemovingLayoutItem(e))
            {
                var layoutItem = (SalvoLayoutItem)e.Data.GetData(typeof(SalvoLayoutItem));
                if (layoutItem.ViewFrame == null)
                {
                    Log.Info("Removing ?? from list");
                }
                else
                {
                    Log.Info("Removing {0} from list", layoutItem.ViewFrame.Name);
                }

                SequenceViewFrame.LayoutItems.Remove(layoutItem);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Holding Ctrl turns a salvo item drag into a copy, so only a drag without Ctrl counts as
        /// removal.
        /// </summary>
        private static bool IsRemovingLayoutItem(DragEventArgs e)
        {
            return e.Data.GetDataPresent(typeof(SalvoLayoutItem)) &&
                    (e.KeyStates & DragDropKeyStates.ControlKey) != DragDropKeyStates.ControlKey;
        }
        #endregion

        #region ListViewSalvoItems event handlers

        /// <summary>
        /// Finds the salvo item under the drop point. IndexOf gives -1 when there is none. The
        /// payload's data format is then checked in a fixed order: camera, salvo item, grid, map,
        /// web page and camera view frame. Any other payload is only marked handled.
        /// </summary>
        private void ListViewSalvoItems_Drop(object sender, DragEventArgs e)
        {
            Log.Info("ControlEvent - Item dropped on list");
            var targetLayoutItem = UIHelpers.DataBindingHelper.GetBoundItemFromPoint(ListViewSalvoItems, e.GetPosition(ListViewSalvoItems)) as SalvoLayoutItem;
            var targetLayoutIndex = SequenceViewFrame.LayoutItems.IndexOf(targetLayoutItem);
            if (e.Data.GetDataPresent(typeof(CameraModel)))
            {
                // Dropped on empty space the camera is appended. Dropped on an item it is inserted
                // at that item's index, pushing the item down.
                if (targetLayoutItem == null)
                {
                    AddToSalvo(e.Data.GetData(typeof(CameraModel)) as CameraModel);
                }
                else
                {
                    var cameraModel = (CameraModel)e.Data.GetData(typeof(CameraModel));
                    AddToSalvo(cameraModel, targetLayoutIndex);
                }
            }
            else if (e.Data.GetDataPresent(typeof(SalvoLayoutItem)))
            {
                // A salvo item dragged within the list. Without Ctrl the two positions are
                // swapped. For example, dropping A onto C in [A,B,C,D] gives [C,B,A,D]. With Ctrl
                // a copy is inserted at the target index, or appended when the target is -1. A
                // drop on its own position, or of an item without a view frame, does nothing.
                var sourceLayoutItem = (SalvoLayoutItem)e.Data.GetData(typeof(SalvoLayoutItem));
                var sourceLayoutIndex = SequenceViewFrame.LayoutItems.IndexOf(sourceLayoutItem);

                if (sourceLayoutItem.ViewFrame == null || targetLayoutIndex == sourceLayoutIndex)
                {
                    e.Handled = true;
                    return;
                }

                if ((e.KeyStates & DragDropKeyStates.ControlKey) != DragDropKeyStates.ControlKey)
                {
                    MoveLayoutItem(sourceLayoutIndex, targetLayoutIndex);
                }
                else
                {
                    AddToSalvo(sourceLayoutItem, targetLayoutIndex);
                }
            }
            else if (e.Data.GetDataPresent(typeof(GridViewFrame)))
            {
                if (targetLayoutItem == null)
                {
                    AddToSalvo(e.Data.GetData(typeof(GridViewFrame)) as ViewFrame);
                }
                else
                {
                    var viewFrame = (ViewFrame)e.Data.GetData(typeof(GridViewFrame));
                    AddToSalvo(viewFrame, targetLayoutIndex);
                }
            }
            else if (e.Data.GetDataPresent(typeof(MapViewFrame)))
            {
                if (targetLayoutItem == null)
                {
                    AddToSalvo(e.Data.GetData(typeof(MapViewFrame)) as ViewFrame);
                }
                else
                {
                    var viewFrame = (ViewFrame)e.Data.GetData(typeof(MapViewFrame));
                    AddToSalvo(viewFrame, targetLayoutIndex);
                }
            }
            else if (e.Data.GetDataPresent(typeof(WebpageViewFrame)))
            {
                if (targetLayoutItem == null)
                {
                    AddToSalvo((ViewFrame)e.Data.GetData(typeof(WebpageViewFrame)));
                }
                else
                {
                    var viewFrame = (ViewFrame)e.Data.GetData(typeof(WebpageViewFrame));
                    AddToSalvo(viewFrame, targetLayoutIndex);
                }
            }
            else if (e.Data.GetDataPresent(typeof(CameraViewFrame)))
            {
                if (targetLayoutItem == null)
                {
                    AddToSalvo(e.Data.GetData(typeof(CameraViewFrame)) as ViewFrame);
                }
                else
                {
                    var viewFrame = (ViewFrame)e.Data.GetData(typeof(CameraViewFrame));
                    AddToSalvo(viewFrame, targetLayoutIndex);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// With the left button down over a salvo item that has a view frame, that item is selected
        /// and dragged as the payload. There is no movement threshold, and DoDragDrop blocks until
        /// the drop completes.
        /// </summary>
        private void ListViewSalvoItems_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var item = UIHelpers.DataBindingHelper.GetBoundItemFromPoint(ListViewSalvoItems, e.GetPosition(ListViewSalvoItems));
            var layoutItem = item as LayoutItem;

            if (layoutItem != null && layoutItem.ViewFrame != null)
            {
                ListViewSalvoItems.SelectedItem = layoutItem;
                DragDrop.DoDragDrop(ListViewSalvoItems, layoutItem, DragDropEffects.Copy | DragDropEffects.Move);
            }
        }
        #endregion

        #region ListBoxCameras Event Handling

        /// <summary>
        /// Only while a press is pending, the pending camera follows the selection, keeping the
        /// drag source aligned with the selected camera.
        /// </summary>
        private void ListBoxCameras_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mouseLeftButtonDownCamera != null)
            {
                mouseLeftButtonDownCamera = ListBoxCameras.SelectedItem as CameraModel;
            }
        }

        /// <summary>
        /// Records the press point and the camera under it, which is null when the press is not on
        /// a camera.
        /// </summary>
        private void ListBoxCameras_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseLeftButtonDownPosition = e.GetPosition(ListBoxCameras);
            mouseLeftButtonDownCamera = UIHelpers.DataBindingHelper.GetBoundItemFromPoint(ListBoxCameras, e.GetPosition(ListBoxCameras)) as CameraModel;
        }

        private void ListBoxCameras_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mouseLeftButtonDownCamera = null;
        }

        /// <summary>
        /// A drag starts only after the pointer has left the exact press point, and only while it
        /// is over the camera that was pressed. The comparison is exact, so a one-pixel move is
        /// enough.
        /// </summary>
        private void ListBoxCameras_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var mousePosition = e.GetPosition(ListBoxCameras);
            if (mousePosition.X == mouseLeftButtonDownPosition.X &&
                mousePosition.Y == mouseLeftButtonDownPosition.Y)
            {
                return;
            }

            var item = UIHelpers.DataBindingHelper.GetBoundItemFromPoint(ListBoxCameras, e.GetPosition(ListBoxCameras));
            var cameraItem = item as CameraModel;
            if (cameraItem != null && cameraItem == mouseLeftButtonDownCamera)
            {
                DragDrop.DoDragDrop(ListBoxCameras, cameraItem, DragDropEffects.Copy | DragDropEffects.Move);
                mouseLeftButtonDownCamera = null;
            }
        }

        /// <summary>
        /// Appends the double-clicked camera with the default dwell time.
        /// </summary>
        private void ListBoxCameras_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var item = UIHelpers.DataBindingHelper.GetBoundItemFromPoint(ListBoxCameras, e.GetPosition(ListBoxCameras));
            var cameraItem = item as CameraModel;
            if (cameraItem != null)
            {
                this.AddToSalvo(cameraItem);
            }
        }

        /// <summary>
        /// Enter appends the selected camera, if there is one.
        /// </summary>
        private void ListBoxCameras_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            var cameraItem = ListBoxCameras.SelectedItem as CameraModel;
            if (cameraItem != null)
            {
                this.AddToSalvo(cameraItem);
            }
        }
        #endregion

        #region ListBoxViews Event Handling

        /// <summary>
        /// Unlike the camera list, this records any non-null selection, whether or not a press is
        /// pending.
        /// </summary>
        private void ListBoxViews_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedViewFrame = ListBoxViews.SelectedItem as ViewFrame;
            if (selectedViewFrame != null)
            {
                this.lastViewSelected = selectedViewFrame;
            }
        }

        /// <summary>
        /// Stores the press position in the shared field and the pressed item's view frame as the
        /// drag candidate.
        /// </summary>
        private void ListBoxViews_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseLeftButtonDownPosition = e.GetPosition(ListBoxViews);
            var item = UIHelpers.DataBindingHelper.GetBoundItemFromPoint(ListBoxViews, e.GetPosition(ListBoxViews));
            var layoutItem = item as LayoutItem;
            if (layoutItem != null)
            {
                this.lastViewSelected = layoutItem.ViewFrame;
            }
        }

        private void ListBoxViews_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.lastViewSelected = null;
        }

        /// <summary>
        /// The pressed frame is dragged as the payload, and its runtime type selects the branch in
        /// the salvo list's drop handler. A sequence frame, or a grid that nests one at any depth,
        /// shows a restriction message instead of being dragged. In that case the candidate is left
        /// in place.
        /// </summary>
        private void ListBoxViews_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var hitItem = UIHelpers.DataBindingHelper.GetBoundItemFromPoint(ListBoxViews, e.GetPosition(ListBoxViews));
            if (hitItem == null)
            {
                return;
            }

            var layoutItem = hitItem as LayoutItem;
            var viewFrame = layoutItem.ViewFrame;
            if (viewFrame != null && viewFrame == this.lastViewSelected)
            {
                if (layoutItem.ViewFrame is SequenceViewFrame)
                {
                    ShowRestrictionMessage(Client.Properties.Resources.Salvo_UnauthorizedOperationMessage_SequenceInSequence);
                    return;
                }
                
                if (IsRecursivelyReferenced(layoutItem.ViewFrame))
                {
                    ShowRestrictionMessage(Client.Properties.Resources.Salvo_UnauthorizedOperationMessage_ViewContainASequence);
                    return;
                }

                DragDrop.DoDragDrop(ListBoxViews, viewFrame, DragDropEffects.Copy | DragDropEffects.Move);
                this.lastViewSelected = null;
            }
        }

        /// <summary>
        /// Double-click goes through the same nesting checks as a drag before appending.
        /// </summary>
        private void ListBoxViews_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var hitItem = UIHelpers.DataBindingHelper.GetBoundItemFromPoint(ListBoxViews, e.GetPosition(ListBoxViews));
            var layoutItem = hitItem as LayoutItem;
            if (layoutItem == null)
            {
                return;
            }

            VerifyAndAddToSalvo(layoutItem);
        }

        /// <summary>
        /// Enter goes through the same nesting checks as a drag before appending.
        /// </summary>
        private void ListBoxViews_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            var layoutItem = ListBoxViews.SelectedItem as LayoutItem;
            if (layoutItem == null)
            {
                return;
            }

            VerifyAndAddToSalvo(layoutItem);
        }
        #endregion

        #region Button event handlers

        /// <summary>
        /// Binding validation runs first, so an invalid field keeps the dialog open. A salvo with
        /// zero or one item shows a message and also stays open. Setting DialogResult to true
        /// closes the modal window.
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            if (!UIHelpers.DataBindingHelper.ValidateAndUpdate(this))
            {
                return;
            }

            if (this.SequenceViewFrame.LayoutItems.Count < 2)
            {
                this.viewService.ShowMessageBox(this, Client.Properties.Resources.SalvoViewFrameDialog_NotEnoughViews, this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            DialogResult = true;
        }
        #endregion

        #region SearchControl
        /// <summary>
        /// Both arguments are ignored. The filters read the search text directly.
        /// </summary>
        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            Log.Info("ControlEvent - Search control text changed");

            this.SetFilter();
        }
        #endregion

        /// <summary>
        /// Opens the properties dialog for the double-clicked item. SetProperties also works from
        /// the current selection.
        /// </summary>
        private void ListViewSalvoItems_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var item = UIHelpers.DataBindingHelper.GetBoundItemFromPoint(ListViewSalvoItems, e.GetPosition(ListViewSalvoItems));
            var salvoItem = item as SalvoLayoutItem;
            if (salvoItem == null)
            {
                return;
            }

            SetProperties(salvoItem);
        }

        #region Handle commands used in Context menus

        /// <summary>
        /// Enabled only for a single selected item that is not first. Because of the count check,
        /// the loop runs exactly once.
        /// </summary>
        private void CanExecuteMoveUpCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ListViewSalvoItems.SelectedItems.Count != 1)
            {
                e.CanExecute = false;
                return;
            }

            foreach (SalvoLayoutItem salvoItem in this.ListViewSalvoItems.SelectedItems)
            {
                var selectedIndex = this.ListViewSalvoItems.Items.IndexOf(salvoItem);
                if (selectedIndex == 0)
                {
                    e.CanExecute = false;
                    return;
                }
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// Enabled only for a single selected item that is not last.
        /// </summary>
        private void CanExecuteMoveDownCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ListViewSalvoItems.SelectedItems.Count != 1)
            {
                e.CanExecute = false;
                return;
            }

            foreach (SalvoLayoutItem salvoItem in this.ListViewSalvoItems.SelectedItems)
            {
                var selectedIndex = this.ListViewSalvoItems.Items.IndexOf(salvoItem);
                if (selectedIndex == (this.ListViewSalvoItems.Items.Count - 1))
                {
                    e.CanExecute = false;
                    return;
                }
            }

            e.CanExecute = true;
        }
        /// <summary>
        /// CanExecute is only ever set to true here, when at least one item is selected. Otherwise
        /// it keeps its incoming value.
        /// </summary>
        private void CanExecuteRemoveViewCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ListViewSalvoItems.SelectedItems.Count != 0)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Same rule as the remove command: set to true only when something is selected.
        /// </summary>
        private void CanExecuteSetPropertiesCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ListViewSalvoItems.SelectedItems.Count != 0)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Put selected view above (higher in the Salvo view list)
        /// </summary>
        private void MoveUpCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Swaps the selected item with the one above it. Requery is forced because the item's
            // new position changes whether up and down are still allowed.
            var sourceItemIndex = this.ListViewSalvoItems.SelectedIndex;
            MoveLayoutItem(sourceItemIndex, sourceItemIndex - 1);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Put selected view below (lower in the Salvo view list)
        /// </summary>
        private void MoveDownCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Swaps the selected item with the one below it. Requery is forced for the same reason
            // as moving up.
            var sourceItemIndex = this.ListViewSalvoItems.SelectedIndex;
            MoveLayoutItem(sourceItemIndex, sourceItemIndex + 1);
            CommandManager.InvalidateRequerySuggested();
        }

        private void RemoveViewCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // SelectedItems is copied first because removing items from LayoutItems changes the
            // selection while it is being enumerated.
            var removedItems = new ArrayList(this.ListViewSalvoItems.SelectedItems);
            foreach (SalvoLayoutItem salvoItem in removedItems)
            {
                SequenceViewFrame.LayoutItems.Remove(salvoItem);
            }
        }

        private void SetPropertiesCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // With several items selected, SelectedItem is the first of them.
            var salvoItem = (SalvoLayoutItem)this.ListViewSalvoItems.SelectedItem;
            SetProperties(salvoItem);
        }

        /// <summary>
        /// False for a null item or any non-camera frame. Otherwise the result comes from the
        /// camera's capabilities.
        /// </summary>
        private static bool HasPtz(SalvoLayoutItem salvoItem)
        {
            if (salvoItem == null || !(salvoItem.ViewFrame is CameraViewFrame))
            {
                return false;
            }

            var cameraViewFrame = salvoItem.ViewFrame as CameraViewFrame;
            return  cameraViewFrame.Camera.Capabilities.HasPtz;
        }
        #endregion

        #region Methods for adding view frames to Salvo

        /// <summary>
        /// Wraps the camera in a new camera view frame named after it and appends it with the
        /// default dwell time. Indexes are renumbered, and requery runs because move and remove
        /// availability depends on the items.
        /// </summary>
        private void AddToSalvo(CameraModel cameraModel)
        {
            Log.Info("Adding {0} to salvo list", cameraModel.Name);

            var salvoViewFrame = new CameraViewFrame(false) {
                Name = cameraModel.Name,
                Camera = cameraModel
            };

            var salvoLayoutItem = new SalvoLayoutItem(salvoViewFrame, true, SalvoViewFrameDialog.DefaultDwellTime);
            this.SequenceViewFrame.LayoutItems.Add(salvoLayoutItem);

            this.SetLayoutIndexes();

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Same as the append overload, but inserts at layoutIndex, which must lie between 0 and
        /// Count. Its only caller passes the index of an existing item.
        /// </summary>
        private void AddToSalvo(CameraModel cameraModel, int layoutIndex)
        {
            Log.Info("Adding {0} to salvo list at index {1}", cameraModel.Name, layoutIndex);

            var salvoViewFrame = new CameraViewFrame(false) {
                Name = cameraModel.Name,
                Camera = cameraModel
            };

            var salvoLayoutItem = new SalvoLayoutItem(salvoViewFrame, true, SalvoViewFrameDialog.DefaultDwellTime);
            this.SequenceViewFrame.LayoutItems.Insert(layoutIndex, salvoLayoutItem);

            this.SetLayoutIndexes();

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Copies a salvo item for a Ctrl drop. A camera item gets a fresh camera view frame with
        /// the same name and camera, and keeps the source's dwell time and preset. Any other item
        /// reuses the same view frame instance with the source's dwell time. A layoutIndex of -1
        /// means append.
        /// </summary>
        private void AddToSalvo(SalvoLayoutItem salvoItem, int layoutIndex)
        {
            SalvoLayoutItem salvoLayoutItem;
            if (salvoItem.ViewFrame is CameraViewFrame)
            {
                var viewFrame = (CameraViewFrame)salvoItem.ViewFrame;
                var salvoViewFrame = new CameraViewFrame(false) {
                    Name = viewFrame.Name,
                    Camera = viewFrame.Camera
                };

                salvoLayoutItem = new SalvoLayoutItem(salvoViewFrame, true, salvoItem.DwellTime, salvoItem.Preset);
            }
            else
            {
                salvoLayoutItem = new SalvoLayoutItem(salvoItem.ViewFrame, false, salvoItem.DwellTime);
            }

            Log.Info("Adding {0} to salvo list at index {1}", salvoItem.ViewFrame.Name, layoutIndex);

            if (layoutIndex == -1)
            {
                this.SequenceViewFrame.LayoutItems.Add(salvoLayoutItem);
            }
            else
            {
                this.SequenceViewFrame.LayoutItems.Insert(layoutIndex, salvoLayoutItem);
            }

            this.SetLayoutIndexes();

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// A camera frame is rebuilt as a new camera view frame, so the salvo item does not share
        /// the dragged or listed frame object. Other frames are referenced as they are. The item is
        /// appended with the default dwell time.
        /// </summary>
        private void AddToSalvo(ViewFrame viewFrame)
        {
            Log.Info("Adding {0} to salvo list", viewFrame.Name);

            SalvoLayoutItem salvoLayoutItem;
            if (viewFrame is CameraViewFrame)
            {
                var salvoViewFrame = new CameraViewFrame(false)
                {
                    Name = viewFrame.Name,
                    Camera = ((CameraViewFrame)viewFrame).Camera
                };

                salvoLayoutItem = new SalvoLayoutItem(salvoViewFrame, true, SalvoViewFrameDialog.DefaultDwellTime);
            }
            else
            {
                salvoLayoutItem = new SalvoLayoutItem(viewFrame, false, SalvoViewFrameDialog.DefaultDwellTime);
            }

            SequenceViewFrame.LayoutItems.Add(salvoLayoutItem);
            SetLayoutIndexes();
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Insert variant of the previous overload. It is called only with a non-negative target
        /// index.
        /// </summary>
        private void AddToSalvo(ViewFrame viewFrame, int layoutIndex)
        {
            SalvoLayoutItem layoutItem;
            if (viewFrame is CameraViewFrame)
            {
                var salvoViewFrame = new CameraViewFrame(false)
                {
                    Name = viewFrame.Name,
                    Camera = ((CameraViewFrame)viewFrame).Camera
                };

                layoutItem = new SalvoLayoutItem(salvoViewFrame, true, SalvoViewFrameDialog.DefaultDwellTime);
            }
            else
            {
                layoutItem = new SalvoLayoutItem(viewFrame, false, SalvoViewFrameDialog.DefaultDwellTime);
            }

            Log.Info("Adding a ViewFrameDO to salvo list index {0}", layoutIndex);
            
            SequenceViewFrame.LayoutItems.Insert(layoutIndex, layoutItem);
            SetLayoutIndexes();
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// True for a sequence frame, or for a grid that contains one at any depth of nested grids.
        /// For example, Grid[Camera, Grid[Sequence]] returns true through the inner call. Other
        /// frame types and null return false.
        /// </summary>
        private static bool IsRecursivelyReferenced(ViewFrame viewFrame)
        {
            var testedGridViewFrame = viewFrame as GridViewFrame;
            var testedSequenceViewFrame = viewFrame as SequenceViewFrame;

            if (testedSequenceViewFrame != null)
            {
                return true;
            }

            if (testedGridViewFrame != null)
            {
                foreach (var layoutItem in testedGridViewFrame.LayoutItems)
                {
                    var gridLayoutItem = (GridLayoutItem)layoutItem;
                    if (IsRecursivelyReferenced(gridLayoutItem.ViewFrame))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Swaps the two positions rather than shifting the items between them, and -1 means the
        /// last item. Trace for [A,B,C,D], 3 to 1: the first replace gives [A,B,C,B], the second
        /// gives [A,D,C,B]. When source equals target nothing changes. The moved item is reselected
        /// at its new index, so repeated up or down commands keep acting on it.
        /// </summary>
        private void MoveLayoutItem(int sourceItemIndex, int targetItemIndex)
        {
            if (targetItemIndex == -1)
            {
                targetItemIndex = SequenceViewFrame.LayoutItems.Count - 1;
            }

            Log.Info("Moving list item from {0} to {1}", sourceItemIndex, targetItemIndex);

            var sourceLayoutItem = SequenceViewFrame.LayoutItems[sourceItemIndex];
            var targetLayoutItem = SequenceViewFrame.LayoutItems[targetItemIndex];

            SequenceViewFrame.LayoutItems.RemoveAt(sourceItemIndex);
            SequenceViewFrame.LayoutItems.Insert(sourceItemIndex, targetLayoutItem);

            SequenceViewFrame.LayoutItems.RemoveAt(targetItemIndex);
            SequenceViewFrame.LayoutItems.Insert(targetItemIndex, sourceLayoutItem);

            SetLayoutIndexes();

            ListViewSalvoItems.UnselectAll();
            ListViewSalvoItems.SelectedIndex = targetItemIndex;
        }

        /// <summary>
        /// Numbers items 0, 1, 2 and so on in collection order, so LayoutIndex matches list
        /// position after each add or move.
        /// </summary>
        private void SetLayoutIndexes()
        {
            var index = 0;
            foreach (SalvoLayoutItem salvoLayoutItem in SequenceViewFrame.LayoutItems)
            {
                salvoLayoutItem.LayoutIndex = index++;
            }
        }

        /// <summary>
        /// The camera view is still null before the first server selection, so it is skipped then.
        /// Both filters read the search text each time they run and hide items that are not cameras
        /// or that lack a view frame. Assigning Filter refreshes the view.
        /// </summary>
        private void SetFilter()
        {
            var listView = this.CameraCollectionView;
            if (listView != null)
            {
                listView.Filter = o =>
                {
                    var cameraModel = o as CameraModel;
                    return cameraModel != null && SearchControl.FreeTextSearch(SearchControl.Text, cameraModel.Name);
                };
            }

            var viewsCollectionView = CollectionViewSource.GetDefaultView(this.ViewsCollectionView);

            viewsCollectionView.Filter = o =>
            {
                var layoutItem = o as LayoutItem;
                return layoutItem != null && layoutItem.ViewFrame != null && SearchControl.FreeTextSearch(SearchControl.Text, layoutItem.ViewFrame.Name);
            };
        }

        /// <summary>
        /// Check that the preset name found in catpure file fits current preset
        /// </summary>
        private void CheckValidPtzNames()
        {
            // For each item with a stored preset name, looks for a preset on its camera whose
            // name, after Format.EncodeFromUnicodeToUtf8, equals it under the current culture. The
            // flag turns true on a match, so Preset is cleared only when no match exists or there
            // is no camera.
            foreach (SalvoLayoutItem salvoItem in SequenceViewFrame.LayoutItems)
            {
                if (salvoItem.PresetName == null)
                {
                    continue;
                }

                var notFoundInCaptureFile = false;
                var cameraViewFrame = (CameraViewFrame)salvoItem.ViewFrame;
                var camera = cameraViewFrame != null ? cameraViewFrame.Camera : null;
                if (camera != null)
                {
                    foreach (var preset in camera.PtzPresets)
                    {
                        if (String.Compare(salvoItem.PresetName, Format.EncodeFromUnicodeToUtf8(preset.Name), StringComparison.CurrentCulture) == 0)
                        {
                            notFoundInCaptureFile = true;
                            break;
                        }
                    }
                }

                if (!notFoundInCaptureFile)
                {
                    salvoItem.Preset = null;
                }
            }
        }

        /// <summary>
        /// Show restriction message (because of sequence nesting)
        /// </summary>
        /// <param name="message">Message</param>
        private void ShowRestrictionMessage(string message)
        {
            // Shows a modal message owned by this dialog, using its title.
            viewService.ShowMessageBox(this, message, this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
        }

        private void SetProperties(SalvoLayoutItem salvoItem)
        {
            // With one item selected, a missing item or one without a view frame shows a message
            // and returns without opening the dialog.
            if (ListViewSalvoItems.SelectedItems.Count == 1)
            {
                if (salvoItem == null || salvoItem.ViewFrame == null)
                {
                    viewService.ShowMessageBox(this, Client.Properties.Resources.Salvo_Properties_CameraDeleted, this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                    return;
                }
            }

            var salvoPropertiesDialog = new SalvoPropertiesDialog { Owner = this };
            var appliedDwellTimes = new List<int>();
            var camViewFrame = salvoItem.ViewFrame as CameraViewFrame;
            var selectedSalvoItem = (SalvoLayoutItem)ListViewSalvoItems.SelectedItem;
            // Presets are offered only for a single selected camera that has PTZ and at least one
            // preset. The stored preset is preselected by rebuilding it from its name and token.
            if (camViewFrame != null && camViewFrame.Camera != null &&
                ListViewSalvoItems.SelectedItems.Count == 1 &&
                camViewFrame.Camera.PtzPresets.Any() &&
                HasPtz(selectedSalvoItem))
            {
                var selectedSalvoCamera = selectedSalvoItem.ViewFrame as CameraViewFrame;
                salvoPropertiesDialog.Camera = selectedSalvoCamera;
                if (selectedSalvoItem.PresetToken != null)
                {
                    salvoPropertiesDialog.PresetList.SelectedItem = new Preset(selectedSalvoItem.PresetName, selectedSalvoItem.PresetToken);
                }
            }

            // Collects the distinct dwell times in selection order, and the dialog shows the first
            // one. For example, dwell times 5, 10 and 5 give [5,10], so 5 is shown.
            foreach (SalvoLayoutItem layoutItems in ListViewSalvoItems.SelectedItems)
            {
                if (!appliedDwellTimes.Contains(layoutItems.DwellTime))
                {
                    appliedDwellTimes.Add(layoutItems.DwellTime);
                }
            }

            salvoPropertiesDialog.DwellTime = appliedDwellTimes[0];
            var result = salvoPropertiesDialog.ShowDialog();
            // Cancel or closing the dialog leaves every item unchanged.
            if (!result.HasValue || !result.Value)
            {
                return;
            }

            // The chosen dwell time goes to every selected item. A chosen preset goes only to the
            // first selected item, and only when one was picked.
            foreach (SalvoLayoutItem selectedItem in ListViewSalvoItems.SelectedItems)
            {
                selectedItem.DwellTime = salvoPropertiesDialog.DwellTime;
            }

            var selectedPreset = (Preset)salvoPropertiesDialog.PresetList.SelectedItem;
            if (selectedPreset != null)
            {
                selectedSalvoItem.Preset = selectedPreset;
            }
        }

        /// <summary>
        /// Appends a view after the nesting checks. A null item or a null frame adds nothing. A
        /// sequence frame gets one restriction message, and a grid nesting a sequence gets the
        /// other.
        /// </summary>
        private void VerifyAndAddToSalvo(LayoutItem layoutItem)
        {
            if (layoutItem == null)
            {
                return;
            }
            var viewFrame = layoutItem.ViewFrame;
            if (layoutItem.ViewFrame is SequenceViewFrame)
            {
                ShowRestrictionMessage(Client.Properties.Resources.Salvo_UnauthorizedOperationMessage_SequenceInSequence);
                return;
            }
            if (IsRecursivelyReferenced(viewFrame))
            {
                ShowRestrictionMessage(Client.Properties.Resources.Salvo_UnauthorizedOperationMessage_ViewContainASequence);
                return;
            }

            if (viewFrame != null)
            {
                this.AddToSalvo(viewFrame);
            }
        }
    }
}
