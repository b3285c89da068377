/*
 * Provides a WPF content control that shows a bindable string Message and takes its look from a
 * default style keyed to its own type. On construction, each instance sets the
 * IsConnectedToViewModel attached flag to true.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.Management.Firmware.Private.UI
{
    /// <summary>
    /// Displays information messages for the user.
    /// </summary>
    public class InformationBoxControl : ContentControl
    {
        public static readonly DependencyProperty MessageProperty;

        static InformationBoxControl()
        {
            MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(InformationBoxControl));
            // This replaces ContentControl's default style key, so WPF looks up a theme style
            // targeting InformationBoxControl instead of the ContentControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InformationBoxControl), new FrameworkPropertyMetadata(typeof(InformationBoxControl)));
        }

        public InformationBoxControl()
        {
            ViewServiceBehaviors.SetIsConnectedToViewModel(this, true);
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
    }
}
