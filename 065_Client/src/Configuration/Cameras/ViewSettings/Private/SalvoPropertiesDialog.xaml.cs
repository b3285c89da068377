/*
 * Code-behind for a dialog that exposes the edited camera frame and its dwell time as bindable
 * dependency properties. It gives the dwell time input focus when created and closes with a true
 * result only when the bound inputs validate.
 */
using System.Windows;
using System.Windows.Input;
using Client.Common.UI.UIHelpers;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
using System.Diagnostics.CodeAnalysis;
using Client.LiveView.Views.Data;

    /// <summary>
    /// Interaction logic for SalvoPropertiesDialog
    /// </summary>
    public partial class SalvoPropertiesDialog
    {
        /// <summary>
        /// Defaults to null until a camera frame is assigned or bound.
        /// </summary>
        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register(
                "Camera", typeof(CameraViewFrame), typeof(SalvoPropertiesDialog), new PropertyMetadata(null));

        /// <summary>
        /// Registered without metadata, so its default is 0.
        /// </summary>
        public static readonly DependencyProperty DwellTimeProperty = 
            DependencyProperty.Register(
                "DwellTime", typeof(int), typeof(SalvoPropertiesDialog));

        public SalvoPropertiesDialog()
        {
            this.InitializeComponent();
            FocusManager.SetFocusedElement(this, this.DwellTimeNumericUpAndDown);
        }

        public int DwellTime 
        {
            get { return (int)this.GetValue(DwellTimeProperty); }

            set { this.SetValue(DwellTimeProperty, value); }
        }

        public CameraViewFrame Camera
        {
            get
            {
                return (CameraViewFrame)this.GetValue(CameraProperty);
            }

            set
            {
                this.SetValue(CameraProperty, value);
            }
        }

        /// <summary>
        /// Invalid input leaves the dialog open; setting DialogResult to true closes it as
        /// accepted.
        /// </summary>
        private void ButtonOK_Clicked(object sender, RoutedEventArgs e)
        {
            if (!DataBindingHelper.ValidateAndUpdate(this))
            {
                return;
            }

            this.DialogResult = true;
        }
    }
}
