using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.Speaker
{
    /// <summary>
    /// A control that handles speaking, if there is something to speak to.
    /// </summary>
    /// <remarks>
    /// The pattern with using a custom control rather to associate a view model with a data template
    /// is due to the need of exposing certains visual states for animations to trigger on.
    /// </remarks>
    public class SpeakerControl : Control
    {
        /// <summary> Identifies the <see cref="IsFadedIn" /> dependency property. </summary>
        public static readonly DependencyProperty IsFadedInProperty = DependencyProperty.Register("IsFadedIn", typeof(bool), typeof(SpeakerControl));

        /// <summary> Static constructor. </summary>
        static SpeakerControl()
        {
            // Without this override the control would keep the base Control style, so its template
            // from the theme dictionary would never be picked up.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpeakerControl), new FrameworkPropertyMetadata(typeof(SpeakerControl)));
        }

        /// <summary> Gets or sets a value indicating whether this instance is faded in. </summary>
        public bool IsFadedIn
        {
            // Unboxing is safe because the property was registered with a bool type, so its
            // default is false rather than null.
            get => (bool)GetValue(IsFadedInProperty);

            set => SetValue(IsFadedInProperty, value);
        }
    }
}
