/*
 * User control whose text and command are dependency properties, so XAML can bind them and the
 * control's markup reads them through GetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Common.UI.Controls
{
    public partial class ArrowHyperlink : UserControl
    {
        public ArrowHyperlink()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the text is null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty HyperlinkTextProperty =
            DependencyProperty.Register("HyperlinkText", typeof(string), typeof(ArrowHyperlink));

        public string HyperlinkText
        {
            get { return (string)GetValue(HyperlinkTextProperty); }
            set { SetValue(HyperlinkTextProperty, value); }
        }

        /// <summary>
        /// Also registered without a default, so the command stays null until bound.
        /// </summary>
        public static readonly DependencyProperty HyperlinkCommandProperty =
            DependencyProperty.Register("HyperlinkCommand", typeof(ICommand), typeof(ArrowHyperlink));

        public ICommand HyperlinkCommand
        {
            get { return (ICommand)GetValue(HyperlinkCommandProperty); }
            set { SetValue(HyperlinkCommandProperty, value); }
        }
    }
}
