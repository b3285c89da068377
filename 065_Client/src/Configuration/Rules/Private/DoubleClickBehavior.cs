/*
 * Attaches to a ListBox and turns double-clicks into commands. A double-click on an item runs
 * EditCommand, and one whose source contains a ScrollContentPresenter runs NewCommand. Initialize
 * adds the MouseDoubleClick handler and Uninitialize removes that same handler.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Configuration.Rules.Private
{
    internal class DoubleClickBehavior : BehaviorBase<ListBox>
    {
        public ICommand EditCommand
        {
            get { return (ICommand)GetValue(EditCommandProperty); }
            set { SetValue(EditCommandProperty, value); }
        }

        public ICommand NewCommand
        {
            get
            {
                return (ICommand)GetValue(NewCommandProperty);
            }
            set
            {
                SetValue(NewCommandProperty, value);
            }
        }

        /// <summary>
        /// Registered with no default value, so an unbound command stays null and the ?. calls
        /// below make it a no-op.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EditCommandProperty = System.Windows.DependencyProperty.Register("EditCommand", typeof(ICommand), typeof(DoubleClickBehavior));
        public static readonly System.Windows.DependencyProperty NewCommandProperty = System.Windows.DependencyProperty.Register("NewCommand", typeof(ICommand), typeof(DoubleClickBehavior));

        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
        }

        /// <summary>
        /// Both commands receive a null parameter and run only when CanExecute(null) returns true.
        /// A source that is not a DependencyObject matches neither test and is ignored.
        /// </summary>
        private void OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The item test comes first, so a source inside a ListBoxItem always counts as an
            // edit.
            if (e.OriginalSource is System.Windows.DependencyObject && (e.OriginalSource as System.Windows.DependencyObject).FindParent<ListBoxItem>() != null)
            {
                if (EditCommand?.CanExecute(null) == true)
                {
                    EditCommand?.Execute(null);
                }
            }
            else if (e.OriginalSource is System.Windows.DependencyObject && (e.OriginalSource as System.Windows.DependencyObject).FindChild<ScrollContentPresenter>() != null)
            {
                // Reached only when the source is not inside an item but has a
                // ScrollContentPresenter among its descendants.
                if (NewCommand?.CanExecute(null) == true)
                {
                    NewCommand?.Execute(null);
                }
            }
        }
    }
}
