/*
 * Turns a Space key press on the attached ListBox, caught in the tunnelling PreviewKeyDown phase,
 * into a call to the bound RuleCheckedCommand with a null parameter. Initialize subscribes the
 * handler and Uninitialize removes it, so it runs only while the behavior is attached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules
{
    public class RuleCheckedBehavior : BehaviorBase<ListBox>
    {
        public static readonly DependencyProperty RuleCheckedCommandProperty = DependencyProperty.Register(nameof(RuleCheckedCommand), typeof(ICommand), typeof(RuleCheckedBehavior), new PropertyMetadata(null));

        public ICommand RuleCheckedCommand
        {
            get { return (ICommand)GetValue(RuleCheckedCommandProperty); }
            set { SetValue(RuleCheckedCommandProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The handler never sets e.Handled, so the ListBox still receives the Space key after
            // the command has run.
            AssociatedObject.PreviewKeyDown += OnKeyDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.PreviewKeyDown -= OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space)
            {
                return;
            }

            RuleCheckedCommand.Execute(null);
        }
    }
}
