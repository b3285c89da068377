using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Properties;
using Client.Recording.Bookmarks;
using Telvonex.ClientCommunication.Prism;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    /// <summary>
    /// The visual representation of a camera recording.
    /// </summary>
    public partial class RecordingControl
    {
        /// <summary>
        /// Loaded is hooked before InitializeComponent; OnLoaded detaches itself, so the background
        /// is copied from the view model only on the first load and not again if the control
        /// re-enters the tree.
        /// </summary>
        public RecordingControl()
        {
            Loaded += OnLoaded;
            ContextMenuOpening += OnContextMenuOpening;
            InitializeComponent();
        }

        /// <summary>
        /// Set up the context menu if it has not been set yet.
        /// Enable menu for export and add bookmark.
        /// </summary>
        private static void SetMenu(ContextMenu contextMenu, CameraRowControl cameraRowControl)
        {
            // Items are built on the first opening and then kept, so the export handler stays tied
            // to the row found that first time. A menu that already holds an export item (the
            // row's template gives one) gets only the bookmark item.
            if (contextMenu.Items.OfType<MenuItem>().Any(menuItem => menuItem.Command is IAddBookmarkCommand))
            {
                return;
            }

            if (contextMenu.Items.Count == 0)
            {
                var exportItem = new MenuItem();
                exportItem.Header = Properties.Resources.ExportRecordingContextMenuItem;
                // Without a parent row the export item still appears but does nothing when clicked.
                if (cameraRowControl != null)
                {
                    exportItem.Click += cameraRowControl.OnExportMenuItemClicked;
                }

                contextMenu.Items.Add(exportItem);
            }

            var item = new MenuItem();
            item.Header = Properties.Resources.BookmarkContextMenuItem;
            item.Command = ServiceLocator.Get<IAddBookmarkCommand>();
            contextMenu.Items.Add(item);
            contextMenu.FontWeight = FontWeights.Normal;
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var cameraRowControl = DataBindingHelper.FindVisualParent<CameraRowControl>(this);

            var cm = ContextMenu;
            if (cm != null)
            {
                SetMenu(cm, cameraRowControl);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Loaded -= OnLoaded;

            if (DataContext != null)
            {
                var recording = DataContext as RecordingViewModel;
                if (recording != null)
                {
                    Background = recording.BackGroundColor;
                }
            }
        }
    }
}
