/*
 * Code-behind for the restore point dialog: after the XAML loads, it puts keyboard focus on the
 * description box within the window's focus scope.
 */
using System.Windows.Input;

namespace Client.Management.RestorePoint.Private
{
    /// <summary>
    /// Interaction logic for CreateRestorePointDialog.xaml
    /// </summary>
    public partial class CreateRestorePointDialog
    {
        public CreateRestorePointDialog()
        {
            InitializeComponent();
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), textDescription);
        }
    }
}
