/*
 * WPF code-behind for a user control whose content comes entirely from its XAML markup.
 */
using System.Windows.Controls;

namespace Client.Configuration.Cameras.PtzSettings
{
    public partial class SetConfigurationContentView : UserControl
    {
        #region Public constructor

        /// <summary>
        /// Creates a new instance of SetConfigurationContentView.
        /// </summary>
        public SetConfigurationContentView()
        {
            // Builds the markup-defined content; named elements stay null until this runs.
            this.InitializeComponent();
        }

        #endregion
    }
}
