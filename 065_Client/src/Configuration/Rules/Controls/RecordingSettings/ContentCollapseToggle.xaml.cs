/*
 * Keeps an expander's open state in step with a bindable checked flag while respecting a manual
 * collapse. Programmatic changes wrap the IsExpanded setter in isUpdatingExpanded so the expand
 * and collapse overrides, which WPF calls synchronously from that setter, can tell them apart from
 * user clicks. The checked flag is applied once on load and then on each later change.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.RecordingSettings
{
    public partial class ContentCollapseToggle : Expander
    {
        public static readonly DependencyProperty IsCardCheckedProperty = DependencyProperty.Register(
            nameof(IsCardChecked),
            typeof(bool),
            typeof(ContentCollapseToggle),
            new PropertyMetadata(false, OnIsCardCheckedChanged));

        /// <summary>
        /// True only while this class itself is setting IsExpanded.
        /// </summary>
        private bool isUpdatingExpanded;
        /// <summary>
        /// Once set, later checks keep the expander closed until the user expands it again; a
        /// programmatic collapse on uncheck does not clear it.
        /// </summary>
        private bool userCollapsedWhileChecked;

        public ContentCollapseToggle()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public bool IsCardChecked
        {
            get => (bool)GetValue(IsCardCheckedProperty);
            set => SetValue(IsCardCheckedProperty, value);
        }

        protected override void OnExpanded()
        {
            base.OnExpanded();

            if (!isUpdatingExpanded)
            {
                userCollapsedWhileChecked = false;
            }
        }

        protected override void OnCollapsed()
        {
            base.OnCollapsed();

            if (!isUpdatingExpanded && IsCardChecked)
            {
                userCollapsedWhileChecked = true;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            isUpdatingExpanded = true;
            // Applied here because the change callback ignores every change made before loading.
            IsExpanded = IsCardChecked;
            isUpdatingExpanded = false;

            SetToggleButtonAutomationId();
        }

        private void SetToggleButtonAutomationId()
        {
            // Finds the part only once the template is applied; otherwise no automation id is set.
            if (Template?.FindName("ToggleButton", this) is UIElement toggleButton)
            {
                AutomationProperties.SetAutomationId(toggleButton, "collapse_content_toggle_button");
            }
        }

        private static void OnIsCardCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not ContentCollapseToggle control || !control.IsLoaded)
            {
                return;
            }

            control.isUpdatingExpanded = true;
            // Checked with no manual collapse expands; checked after a manual collapse stays
            // closed; unchecked always collapses.
            control.IsExpanded = e.NewValue is true && !control.userCollapsedWhileChecked;
            control.isUpdatingExpanded = false;
        }
    }
}
