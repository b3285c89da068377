/*
 * Hosts the export window. Before the XAML content is built, it gets the dialog's column settings
 * from a factory and supplies a default set of six columns. A left double-click on a notes element
 * is turned into that row view model's edit-notes command.
 */
namespace Client.Recording.Export
{
    using CA.Core;
    using Client.Common;
    using Client.Common.RenderWindow;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Configuration.Application;
    using Client.Configuration.Application.Settings.DialogConfiguration;
    using Client.Properties;
    using JetBrains.Annotations;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// The export dialog window.
    /// </summary>
    public partial class ExportDialog : ChromeWindow
    {
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(nameof(Settings), typeof(IDialogSettings), typeof(ExportDialog));

        public ExportDialog()
        {
            // The delegate builds the default layout of start time, duration, end time, event
            // type, quality level and notes, each with its default width and registered with true.
            this.Settings = DialogSettingsFactory.Acquire<ExportDialog>(() =>
            {
                var settings = new DialogSettings();
                settings.Register("StartTime", DefaultColumnWidths.DateAndTime, true);
                settings.Register("Duration", DefaultColumnWidths.Duration, true);
                settings.Register("EndTime", DefaultColumnWidths.DateAndTime, true);
                settings.Register("EventType", DefaultColumnWidths.EventType, true);
                settings.Register("QualityLevel", DefaultColumnWidths.Quality, true);
                settings.Register("Notes", DefaultColumnWidths.ExportNotes, true);
                return settings;
            });

            // Settings is assigned first so the value is already in place when the XAML content is
            // created.
            this.InitializeComponent();
        }

        private IDialogSettings Settings
        {
            get { return (IDialogSettings)this.GetValue(SettingsProperty); }
            set { this.SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Only a left-button double click goes further. A sender that is not a FrameworkElement,
        /// or whose data context is not an ExportRecordingViewModel, is ignored by the
        /// null-conditional chain.
        /// </summary>
        private void Notes_OnMouseDown([CanBeNull] object sender, [NotNull] MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2 || e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            ((sender as FrameworkElement)?.DataContext as ExportRecordingViewModel)?.EditNotesCommand.Execute(null);
        }
    }
}
