namespace Client.Discovery.Private
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using Client.Common.RenderWindow;

    /// <summary>
    /// Interaction logic for CredentialsDialog.xaml.
    /// </summary>
    public class CredentialsDialog : ChromeWindow, System.Windows.Markup.IComponentConnector
    {
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "Used when XAML is generated.")]
        private System.Windows.Controls.TextBox userNameTextBox;

        private bool _contentLoaded;

        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialsDialog"/> class.
        /// </summary>
        public CredentialsDialog()
        {
            this.InitializeComponent();

            // The password box hands the typed password to the view model; it is kept nowhere else.
            var passwordBox = (System.Windows.Controls.PasswordBox)this.FindName("passwordBox");
            passwordBox.PasswordChanged += (sender, e) =>
            {
                if (this.DataContext is ICredentialsDialogViewModel viewModel)
                {
                    viewModel.Password = passwordBox.Password;
                }
            };
        }

        /// <summary>
        /// Initialize all the components in the credentials dialog.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            const string resourceLocater = "/Client;component/discovery/private/credentialsdialog.xaml";
            System.Windows.Application.LoadComponent(this, new System.Uri(resourceLocater, System.UriKind.Relative));
        }

        /// <summary>
        /// Connects the named controls in the credentials dialog.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Generated code.")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.userNameTextBox = ((System.Windows.Controls.TextBox)(target));
                return;
            }

            this._contentLoaded = true;
        }
    }
}
