/*
 * Code-behind for the VMD2 configuration dialog, which only loads its XAML-defined content through
 * InitializeComponent in the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Client.Configuration.Cameras.MotionDetection.Vmd2
{
    /// <summary>
    /// Interaction logic for Vmd2ConfigurationDialog.xaml
    /// </summary>
    public partial class Vmd2ConfigurationDialog 
    {
        public Vmd2ConfigurationDialog()
        {
            InitializeComponent();
        }
    }
}
