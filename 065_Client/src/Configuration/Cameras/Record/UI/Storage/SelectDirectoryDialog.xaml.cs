namespace Client.Configuration.Cameras.Record.UI.Storage
{
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Telvonex.UI.UIDispatcher;

    /// <summary>
    /// Select directory dialog.
    /// </summary>
    public partial class SelectDirectoryDialog
    {
        /// <summary>
        /// Directory path dependency property.
        /// </summary>
        public static readonly DependencyProperty DirectoryProperty =
            DependencyProperty.Register(
                "Directory",
                typeof(string),
                typeof(SelectDirectoryDialog));

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectDirectoryDialog" /> class.
        /// </summary>
        public SelectDirectoryDialog()
        {
            this.InitializeComponent();
            // Puts the caret in the text box so the operator can type straight away.
            FocusManager.SetFocusedElement(this, this.DirectoryTextBox);
            // SelectAll is deferred to the UI dispatcher because selecting during construction,
            // before the box is shown, does not stick.
            ServiceLocator.Get<IDispatcherService>()
                .BeginDispatchOnUIThread(() => this.DirectoryTextBox.SelectAll());
        }

        /// <summary>
        /// Gets or sets the selected directory.
        /// </summary>
        public string Directory
        {
            get { return (string)this.GetValue(DirectoryProperty); }
            set { this.SetValue(DirectoryProperty, value); }
        }

        /// <summary>
        /// Called when the OK button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The routed event args.</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - OK clicked");
            // Trimming and closing happen only when the binding has no validation error; otherwise
            // the dialog stays open. Directory is not null-checked, so an empty box that never set
            // it would throw here.
            if (!BindingOperations.GetBindingExpression(this.DirectoryTextBox, TextBox.TextProperty).HasError)
            {
                // Removes at most one leading and one trailing separator: "\\a\\" becomes "a",
                // while "\\\\a" becomes "\\a". Only the platform's primary separator is trimmed,
                // not the alternate one.
                if (this.Directory.StartsWith(Path.DirectorySeparatorChar.ToString(), System.StringComparison.Ordinal))
                {
                    this.Directory = this.Directory.Substring(1);
                }

                if (this.Directory.EndsWith(Path.DirectorySeparatorChar.ToString(), System.StringComparison.Ordinal))
                {
                    this.Directory = this.Directory.Substring(0, this.Directory.Length - 1);
                }

                this.DialogResult = true;
            }
        }
    }
}
