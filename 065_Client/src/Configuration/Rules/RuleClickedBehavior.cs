/*
 * Runs the bound RuleClickedCommand whenever the attached CheckBox is clicked, passing that
 * CheckBox itself as the command parameter. The Click handler is hooked in Initialize and unhooked
 * in Uninitialize, so it only fires while the behavior is attached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules
{
	public class RuleClickedBehavior : BehaviorBase<CheckBox>
	{
		public static readonly DependencyProperty RuleClickedCommandProperty = DependencyProperty.Register("RuleClickedCommand", typeof(ICommand), typeof(RuleClickedBehavior), new PropertyMetadata(null));

		public ICommand RuleClickedCommand
		{
			get => (ICommand)GetValue(RuleClickedCommandProperty);
			set => base.SetValue(RuleClickedCommandProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();
			base.AssociatedObject.Click += OnClicked;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();
			base.AssociatedObject.Click -= OnClicked;
		}

		private void OnClicked(object sender, RoutedEventArgs e)
		{
			this.RuleClickedCommand.Execute(this.AssociatedObject);
		}
	}
}
