/*
 * Code-behind for the site designer configuration page; its constructor only builds the visual
 * tree defined in markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Common.UI.Controls;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    public partial class SiteDesignerConfigurationView
    {
        public SiteDesignerConfigurationView()
        {
            InitializeComponent();
        }
    }
}
