using System.Windows.Controls;
using JetBrains.Annotations;

namespace Client.Application.ModalBackground
{
    /// <summary>
    /// This control is used when the Acs application needs to display a modal 
    /// dialog. This control provides a semi transparent overlay that the user 
    /// can't interact with.
    /// </summary>
    public partial class ModalDialogBackgroundControl : UserControl
    {
        /// <summary>
        /// Instances are created from XAML or by reflection rather than from code, so the
        /// constructor carries this attribute.
        /// </summary>
        [UsedImplicitly]
        public ModalDialogBackgroundControl()
        {
            this.InitializeComponent();
        }
    }
}
