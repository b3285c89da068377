/*
 * Code-behind for a recordings export tab that registers default column widths and remembers the
 * width of a preview column. The column settings are built once for the type and shared by every
 * instance. The preview width is restored on load, saved after each splitter drag, and the drag
 * handler is detached on unload. The two password boxes copy their text into the view model as it
 * changes.
 */
namespace Client.Recordings.Export.Private
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using Client.Common.UI;
    using Client.Configuration.Application.Settings.DialogConfiguration;

    public partial class ExportTabView : UserControl
    {
        public ExportTabView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Static, so it is acquired once when the class is first used; CreateColumnSettings is
        /// passed as a delegate, not called here.
        /// </summary>
        public static IDialogSettings Settings { get; } =
            DialogSettingsFactory.Acquire<ExportTabView>(CreateColumnSettings);

        private static DialogSettings CreateColumnSettings()
        {
            DialogSettings dialogSettings = new DialogSettings();

            dialogSettings.Register("StartTime", DefaultColumnWidths.DateAndTimeOnTwoLines);
            dialogSettings.Register("Duration", DefaultColumnWidths.Duration);
            dialogSettings.Register("EndTime", DefaultColumnWidths.DateAndTimeOnTwoLines);
            dialogSettings.Register("EventType", DefaultColumnWidths.EventType, false);
            dialogSettings.Register("QualityLevel", DefaultColumnWidths.Quality);
            dialogSettings.Register("ExportNotes", DefaultColumnWidths.ExportNotes);
            dialogSettings.Register("IsAudioEnabled", DefaultColumnWidths.IsAudioEnabled);
            dialogSettings.Register("IsVideoRedacted", DefaultColumnWidths.IsVideoRedacted);
            dialogSettings.Register("Buttons", DefaultColumnWidths.Buttons);
            dialogSettings.Register("ShowOverlay", DefaultColumnWidths.ShowOverlay);

            return dialogSettings;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            PreviewGridSplitter.DragCompleted += this.OnPreviewGridSplitterDragCompleted;

            // With no matching view model, no stored value, or a stored width of zero or less, the
            // column keeps its XAML width; a saved 320 gives a fixed 320-pixel column.
            if ((this.DataContext as ExportTabViewModel)?.RecordingUserSettings.ExportPreviewWidth is { } width && width > 0)
            {
                this.PreviewColumn.Width = new GridLength(width);
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Pairs with the subscription in OnLoaded, so repeated load and unload cycles do not
            // stack handlers on the splitter.
            PreviewGridSplitter.DragCompleted -= this.OnPreviewGridSplitterDragCompleted;
        }

        private void OnPreviewGridSplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (this.DataContext is ExportTabViewModel vm)
            {
                // ActualWidth is the rendered width after the drag, and it is the value OnLoaded
                // reads back next time.
                vm.RecordingUserSettings.ExportPreviewWidth = this.PreviewColumn.ActualWidth;
            }
        }

        // The export password goes to the view model only; the password boxes keep it nowhere else.
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ExportTabViewModel vm)
            {
                vm.Password = this.PasswordBox.Password;
            }
        }

        private void OnConfirmedPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ExportTabViewModel vm)
            {
                // This entry is kept in its own property, apart from Password, so the view model
                // receives both entries.
                vm.ConfirmedPassword = this.ConfirmedPasswordBox.Password;
            }
        }
    }
}
