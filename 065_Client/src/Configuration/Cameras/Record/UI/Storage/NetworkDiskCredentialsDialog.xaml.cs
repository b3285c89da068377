/*
 * Code-behind of the credentials window: the constructor loads its XAML markup, and during loading
 * the markup's connection ids hand the path text box and the password box to the named fields.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Client.Common.RenderWindow;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
    /// <summary>
    /// Interaction logic for NetworkDiskCredentialsDialog.xaml
    /// </summary>
    public partial class NetworkDiskCredentialsDialog : ChromeWindow, IComponentConnector
    {
        /// <summary>
        /// Both fields are filled by Connect, not assigned anywhere else in this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal TextBox NetworkPathTextBox;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal PasswordBox PasswordBox;
        private bool _contentLoaded;

        public NetworkDiskCredentialsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the markup from its relative component URI only once; _contentLoaded makes later
        /// calls return immediately.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Client;component/configuration/cameras/record/ui/storage/networkdiskcredentialsdialog.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode"), GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            // Binds a named handler method on this window to a delegate of the given type.
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode, SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes"), GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never), SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Id 1 is the path text box and id 2 the password box; any other id sets
            // _contentLoaded, marking the content as loaded.
            switch (connectionId)
            {
                case 1:
                    this.NetworkPathTextBox = (System.Windows.Controls.TextBox)target;
                    break;
                case 2:
                    this.PasswordBox = (System.Windows.Controls.PasswordBox)target;
                    break;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
