/*
 * Code-behind for the site designer import view; it fills one link text after loading.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Common.UI.Controls;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    /// <summary>
    /// Logica di interazione per SiteDesignerImportView.xaml
    /// </summary>
    public partial class SiteDesignerImportView
    {
        public SiteDesignerImportView()
        {
            InitializeComponent();

            // This runs after InitializeComponent, so the named element exists and this text
            // replaces any text given in markup.
            siteDesignerLink.Text = "sitedesigner.example";
        }
    }
}
