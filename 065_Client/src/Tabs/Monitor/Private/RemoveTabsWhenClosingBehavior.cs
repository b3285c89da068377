/*
 * Window behavior that removes the tab group named by TabGroupId from the tab service once the
 * window has closed.
 */
using System;
using Telvonex.UI.Mvvm;
using System.Windows;
using Telvonex.DependencyInjection;


namespace Client.Tabs.Monitor.Private
{
	internal class RemoveTabsWhenClosingBehavior : BehaviorBase<Window>
	{
		/// <summary>
		/// A dependency property, so the group id can be set or bound from XAML on the behavior.
		/// </summary>
		private static readonly DependencyProperty TabGroupIdProperty = DependencyProperty.Register("TabGroupId", typeof(Guid), typeof(RemoveTabsWhenClosingBehavior));
		
		private readonly ITabService tabService;
		
		public RemoveTabsWhenClosingBehavior()
		{
			tabService = ServiceResolver.Resolve<ITabService>();
		}

		public Guid TabGroupId
		{
			get => (Guid) GetValue(TabGroupIdProperty);
			set => SetValue(TabGroupIdProperty, value);
		}


		/// <inheritdoc />
		protected override void Initialize()
		{
			base.Initialize();
			AssociatedObject.Closed += OnClosed;
		}


		private void OnClosed(object sender, EventArgs eventArgs)
		{
			// Unsubscribing first makes the clear happen once per attached window.
			AssociatedObject.Closed -= OnClosed;
			// TabGroupId is read at close time, so the latest assigned value decides which group
			// is cleared.
			tabService.ClearTabGroup(TabGroupId);
		}
	}
}
