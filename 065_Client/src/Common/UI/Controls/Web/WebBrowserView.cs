/*
 * Declares a WPF control with no logic of its own that exposes nine dependency properties, eight
 * boolean switches and one command, for a template or bindings to read. The static constructor
 * registers each property with its default before any instance exists. It then points the default
 * style key at this type, so WPF looks for a style keyed by WebBrowserView to supply the visual
 * tree. The CLR properties are thin wrappers over GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Common.UI.Controls.Web
{
    public class WebBrowserView : Control
    {
        /// <summary>
        /// These public static readonly fields hold the identifiers returned by Register; bindings,
        /// styles and triggers reach the properties through them rather than through the CLR
        /// wrappers.
        /// </summary>
        public static readonly DependencyProperty IsShowingStatusMessageProperty;
        public static readonly DependencyProperty IsShowingLoadingMessageProperty;
        public static readonly DependencyProperty IsOverridingLoadingMessageProperty;
        public static readonly DependencyProperty IsContextMenuEnabledProperty;
        public static readonly DependencyProperty IsEmbeddingPopupsProperty;
        public static readonly DependencyProperty HasFixedNavigationBarProperty;
        public static readonly DependencyProperty IsShowingWarningMessageProperty;
        public static readonly DependencyProperty IsInteractionDisabledProperty;
        public static readonly DependencyProperty HomeCommandProperty;

        /// <summary>
        /// Runs once, before the type is first used; registering the same name twice for one owner
        /// type throws, so each registration must happen here exactly once.
        /// </summary>
        static WebBrowserView()
        {
            IsShowingStatusMessageProperty = DependencyProperty.Register("IsShowingStatusMessage", typeof(bool), typeof(WebBrowserView), new FrameworkPropertyMetadata(false));
            // Unlike most of the flags, the loading message, its override and popup embedding
            // default to true, so a bare instance starts with those on.
            IsShowingLoadingMessageProperty = DependencyProperty.Register("IsShowingLoadingMessage", typeof(bool), typeof(WebBrowserView), new FrameworkPropertyMetadata(true));
            IsOverridingLoadingMessageProperty = DependencyProperty.Register("IsOverridingLoadingMessage", typeof(bool), typeof(WebBrowserView), new FrameworkPropertyMetadata(true));
            IsContextMenuEnabledProperty = DependencyProperty.Register("IsContextMenuEnabled", typeof(bool), typeof(WebBrowserView), new PropertyMetadata(false));
            IsEmbeddingPopupsProperty = DependencyProperty.Register("IsEmbeddingPopups", typeof(bool), typeof(WebBrowserView), new PropertyMetadata(true));
            HasFixedNavigationBarProperty = DependencyProperty.Register("HasFixedNavigationBar", typeof(bool), typeof(WebBrowserView), new PropertyMetadata(false));
            IsShowingWarningMessageProperty = DependencyProperty.Register("IsShowingWarningMessage", typeof(bool), typeof(WebBrowserView), new PropertyMetadata(false));
            IsInteractionDisabledProperty = DependencyProperty.Register("IsInteractionDisabled", typeof(bool), typeof(WebBrowserView), new PropertyMetadata(false));
            // The command defaults to null, so anything invoking it has to check for null first.
            HomeCommandProperty = DependencyProperty.Register("HomeCommand", typeof(ICommand), typeof(WebBrowserView), new PropertyMetadata(null));

            // Without this override the control keeps Control's default style key, gets no
            // template of its own and renders nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WebBrowserView), new FrameworkPropertyMetadata(typeof(WebBrowserView)));
        }

        /// <summary>
        /// XAML loading and bindings call SetValue directly instead of these setters, so logic
        /// added to a wrapper would be skipped; change handling belongs in property metadata
        /// callbacks.
        /// </summary>
        public bool IsShowingStatusMessage
        {
            // The unboxing cast cannot fail, because the property is registered as bool with a
            // bool default.
            get { return (bool)GetValue(IsShowingStatusMessageProperty); }
            set { SetValue(IsShowingStatusMessageProperty, value); }
        }

        public bool IsShowingLoadingMessage
        {
            get { return (bool)GetValue(IsShowingLoadingMessageProperty); }
            set { SetValue(IsShowingLoadingMessageProperty, value); }
        }

        public bool IsShowingWarningMessage
        {
            get { return (bool)GetValue(IsShowingWarningMessageProperty); }
            set { SetValue(IsShowingWarningMessageProperty, value); }
        }

        public bool IsOverridingLoadingMessage
        {
            get { return (bool)GetValue(IsOverridingLoadingMessageProperty); }
            set { SetValue(IsOverridingLoadingMessageProperty, value); }
        }

        public bool IsContextMenuEnabled
        {
            get { return (bool)GetValue(IsContextMenuEnabledProperty); }
            set { SetValue(IsContextMenuEnabledProperty, value); }
        }

        public bool IsEmbeddingPopups
        {
            get { return (bool)GetValue(IsEmbeddingPopupsProperty); }
            set { SetValue(IsEmbeddingPopupsProperty, value); }
        }

        public bool HasFixedNavigationBar
        {
            get { return (bool)GetValue(HasFixedNavigationBarProperty); }
            set { SetValue(HasFixedNavigationBarProperty, value); }
        }

        public bool IsInteractionDisabled
        {
            get { return (bool)GetValue(IsInteractionDisabledProperty); }
            set { SetValue(IsInteractionDisabledProperty, value); }
        }

        public ICommand HomeCommand
        {
            get { return (ICommand)GetValue(HomeCommandProperty); }
            set { SetValue(HomeCommandProperty, value); }
        }
    }
}
