namespace Client.Common.UI.Controls.MasterDetail
{
    using System.Windows.Controls;

    /// <summary>
    /// The frame of a configuration page that lists items (its content, e.g. a list view) to pick one to configure.
    /// </summary>
    public class MasterDetailConfigurationView : ContentControl
    {
    }
}
