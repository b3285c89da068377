using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace Client.Common.UI.Controls
{
    /// <summary>
    /// A button that has a dropdown menu available from a small arrow on the right.
    /// </summary>
    [ContentProperty("Items")]
    [DefaultProperty("Items")]
    [TemplatePart(Name = "PART_DropDown", Type = typeof(ButtonBase))]
    public class ToolBarSplitButton : Button
    {
        public static readonly DependencyProperty DropDownToolTipProperty;


        /// <summary>
        /// Initializes a new instance of the <see cref="ToolBarSplitButton"/> class.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are declared in WPF.")]
        static ToolBarSplitButton()
        {
            DropDownToolTipProperty = DependencyProperty.Register("DropDownToolTip", typeof(string), typeof(ToolBarSplitButton));

            // Points the default style lookup at this type, so the theme's ToolBarSplitButton
            // style applies instead of the plain Button style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolBarSplitButton), new FrameworkPropertyMetadata(typeof(ToolBarSplitButton)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolBarSplitButton"/> class.
        /// </summary>
        public ToolBarSplitButton()
        {
            // Right-click is swallowed so the inherited ContextMenu, which holds the drop-down
            // items, never opens from a right click.
            PreviewMouseRightButtonUp += OnPreviewMouseRightButtonUp;
        }

        /// <summary>
        /// Gets or sets the tool tip.
        /// </summary>
        /// <value>The tool tip.</value>
        public string DropDownToolTip
        {
            get { return (string)GetValue(DropDownToolTipProperty); }
            set { SetValue(DropDownToolTipProperty, value); }
        }

        /// <summary>
        /// Gets the items contained in the System.Windows.Controls.ContextMenu.
        /// </summary>
        /// <returns>The collection of elements that comprise the System.Windows.Controls.ContextMenu.</returns>
        public ItemCollection Items
        {
            get
            {
                if (ContextMenu == null)
                {
                    // The context menu is created on first access because it doubles as the item
                    // store. Reading Items therefore always yields a non-null collection.
                    ContextMenu = new ContextMenu { Placement = PlacementMode.Bottom };
                }
                return ContextMenu.Items;
            }
        }

        /// <summary>
        /// Hooks the drop-down part of the template up to open the context menu.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without PART_DropDown is tolerated. The button then works as a plain
            // button and the menu can never be opened by a click.
            var secondaryButton = (ButtonBase)Template.FindName("PART_DropDown", this);
            if (secondaryButton != null)
            {
                secondaryButton.PreviewMouseDown += DropDownButton_PreviewMouseDown;
                // The arrow part also swallows right-clicks, so a right click on it does not open
                // the menu either.
                secondaryButton.PreviewMouseRightButtonUp += OnPreviewMouseRightButtonUp;
            }
        }

        /// <summary>
        /// Called when [preview mouse right button up].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Handles the PreviewMouseDown event of the DropDownButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void DropDownButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left press opens the menu, and only when it has items. An empty menu is never
            // shown.
            if (ContextMenu == null || !ContextMenu.HasItems || e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // The target is set on every open so that Bottom placement lines the menu up under
            // this whole button rather than under the arrow part.
            ContextMenu.PlacementTarget = this;
            ContextMenu.IsOpen = true;
            // Handling the preview press stops the arrow part from also acting as a click.
            e.Handled = true;
        }
    }
}
