/*
 * Extends the cached tab control with bindable properties for the new-tab data, full-screen state,
 * drop-area state and navigation content. It also exposes the template's add-tab button to its
 * automation peer and swallows Ctrl+Left and Ctrl+Right before the base control sees them.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Client.Tabs.Private.CachedTabControls
{
    [TemplatePart(Name = "AddNewTab", Type = typeof(Button))]
    [TemplatePart(Name = "NavigationContentPresenter", Type = typeof(ContentPresenter))]
    internal class ScrollableCachedTabControl : CachedTabControl
    {
        /// <summary>
        /// These are registered without metadata, so the defaults are null for the object-typed
        /// properties and false for the two flags.
        /// </summary>
        public static readonly DependencyProperty NewTabDataProperty = DependencyProperty.Register(nameof(NewTabData), typeof(INewTabData), typeof(ScrollableCachedTabControl));
        public static readonly DependencyProperty IsInFullScreenProperty = DependencyProperty.Register(nameof(IsInFullScreen), typeof(bool), typeof(ScrollableCachedTabControl));
        public static readonly DependencyProperty IsShowingDropAreasProperty = DependencyProperty.Register(nameof(IsShowingDropAreas), typeof(bool), typeof(ScrollableCachedTabControl));
        public static readonly DependencyProperty NavigationContentProperty = DependencyProperty.Register(nameof(NavigationContent), typeof(object), typeof(ScrollableCachedTabControl));

        public INewTabData NewTabData
        {
            get => (INewTabData)GetValue(NewTabDataProperty);
            set => SetValue(NewTabDataProperty, value);
        }

        public bool IsInFullScreen
        {
            get => (bool)GetValue(IsInFullScreenProperty);
            set => SetValue(IsInFullScreenProperty, value);
        }

        public bool IsShowingDropAreas
        {
            get => (bool)GetValue(IsShowingDropAreasProperty);
            set => SetValue(IsShowingDropAreasProperty, value);
        }

        public object NavigationContent
        {
            get => GetValue(NavigationContentProperty);
            set => SetValue(NavigationContentProperty, value);
        }

        internal ToggleButton AddTabButton { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as cast leaves AddTabButton null when the template has no AddNewTab element or
            // that element is not a ToggleButton. The automation peer then leaves it out.
            AddTabButton = GetTemplateChild("AddNewTab") as ToggleButton;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
            => new ScrollableCachedTabControlAutomationPeer(this);

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // This is an exact comparison, so only Control on its own matches, and
                // Ctrl+Shift+Left still reaches the base handling.
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // Handling the tunnelling preview event stops the key from reaching
                    // descendants and from raising the bubbling KeyDown. As a result, nothing
                    // inside the control acts on these combinations.
                    e.Handled = true;
                    return;
                }
            }

            base.OnPreviewKeyDown(e);
        }
    }
}
