/*
 * Keeps the result grid's first column fixed and its column settings in a dependency property. The
 * constructor gets dialog settings built from default widths for the Item, Description and Status
 * columns, then builds the markup and watches the grid view's column collection. When a column is
 * dragged to index 0, a deferred call moves it back to index 1, so the column that was first is
 * first again.
 */
namespace Client.Application.Tasks.Private.TaskResults.Generic
{
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using Client.Configuration.Application.Settings.DialogConfiguration;

    /// <summary>
    /// Interaction logic for GenericListControl.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "No way to reduce one.")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "stylecop isn't understanding myself.")]
    public partial class GenericListControl
    {
        /// <summary>
        /// Identifies the Settings dependency property.
        /// </summary>
        private static readonly System.Windows.DependencyProperty SettingsProperty =
            System.Windows.DependencyProperty.Register(
                "Settings",
                typeof(IDialogSettings),
                typeof(GenericListControl));

        /// <summary>
        /// Initializes a new instance of the GenericListControl class.
        /// </summary>
        public GenericListControl()
        {
            // Set before InitializeComponent runs, so the property already holds a value while the
            // markup is being built.
            this.Settings = DialogSettingsFactory.Acquire<GenericListControl>(GetColumnSettings);
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates TaskResultGridView.
            this.TaskResultGridView.Columns.CollectionChanged += this.TaskResultGridView_CollectionChanged;
        }

        /// <summary>
        /// Gets or sets settings for this dialog.
        /// </summary>
        private IDialogSettings Settings
        {
            get { return (IDialogSettings)this.GetValue(SettingsProperty); }
            set { this.SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Set column size and hidden styles.
        /// </summary>
        /// <returns>
        /// A DialogSettings instance.
        /// </returns>
        private static DialogSettings GetColumnSettings()
        {
            var result = new DialogSettings();
            result.Register("Item", DefaultColumnWidths.TaskResultItem, true);
            result.Register("Description", DefaultColumnWidths.TaskResultDescription, true);
            result.Register("Status", DefaultColumnWidths.TaskResultStatus, true);

            return result;
        }

        private void TaskResultGridView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move && e.NewStartingIndex == 0)
            {
                // Deferred because the collection cannot be changed inside its own
                // CollectionChanged handler. Example: dragging Status to the front gives Status,
                // Item, Description, and Move(0, 1) turns that into Item, Status, Description.
                this.Dispatcher.BeginInvoke(new Action(() => this.TaskResultGridView.Columns.Move(0, 1)));
            }
        }
    }
}
