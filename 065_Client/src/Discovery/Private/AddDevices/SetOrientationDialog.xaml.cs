/*
 * Window code-behind that only loads its markup-defined components when constructed.
 */
using System.Diagnostics.CodeAnalysis;
using Client.Common.RenderWindow;

namespace Client.Discovery.Private.AddDevices
{
    public partial class SetOrientationDialog: ChromeWindow
    {
        public SetOrientationDialog()
        {
            InitializeComponent();
        }
    }
}
