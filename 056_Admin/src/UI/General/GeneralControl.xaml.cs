namespace Admin.UI.General
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for GeneralControl.xaml
    /// </summary>
    public partial class GeneralControl : UserControl
    {
        /// <summary>
        /// Everything for this page is laid out in XAML; the constructor only loads it.
        /// </summary>
        public GeneralControl()
        {
            this.InitializeComponent();
        }
    }
}
