/*
 * A lookless control: the static constructor makes WPF resolve its default style and template by
 * the WebView type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Web
{
    public class WebView : Control
    {
        static WebView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (WebView), new FrameworkPropertyMetadata(typeof (WebView)));
        }

        public WebView()
        {
        }
    }
}
