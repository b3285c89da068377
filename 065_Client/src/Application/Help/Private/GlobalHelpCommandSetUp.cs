/*
 * Binds the standard Help command class-wide for every FrameworkElement and turns each request
 * into a help topic for the help service. The handler finds the sender's window and uses a topic
 * set on that window. Otherwise it searches the window's elements, then its owner's, for one
 * carrying a topic through the attached HelpTopic property or an IHelpTopic data context.
 * RegisterHelpCommand must run before Help commands reach the handler.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Client.Common.UI.UIHelpers;

namespace Client.Application.Help.Private
{
	[SingleInstance]
	internal class GlobalHelpCommandSetUp : IGlobalHelpCommandSetUp
	{
		private readonly IHelpService helpService;

		public GlobalHelpCommandSetUp(IHelpService helpService)
		{
			this.helpService = helpService;
		}

		public void RegisterHelpCommand()
		{
			CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(ApplicationCommands.Help, HandleHelpRequest));
		}

		private void HandleHelpRequest(object sender, ExecutedRoutedEventArgs e)
		{
			FrameworkElement frameworkElement = sender as FrameworkElement;
			if (frameworkElement == null)
			{
				// A sender that is not a FrameworkElement, or one with no window, still opens
				// help, with an empty topic and no owner.
				helpService.ShowHelpTopic(string.Empty);
				return;
			}

			Window window = frameworkElement as Window;
			if (window == null)
			{
				window = Window.GetWindow(frameworkElement);
			}

			if (window == null)
			{
				helpService.ShowHelpTopic(string.Empty);
				return;
			}

			string helpTopic = GetTopic(window);
			if (string.IsNullOrWhiteSpace(helpTopic))
			{
				UIElement featureElement = window.FindChildWhere(HasTopic, IsNotVisible);
				if (featureElement == null)
				{
					featureElement = window.Owner.FindChildWhere(HasTopic, IsNotVisible);
				}

				helpTopic = GetTopic(featureElement);
			}

			helpService.ShowHelpTopic(helpTopic ?? string.Empty, window);
		}

		private static bool HasTopic(UIElement element)
		{
			if (!string.IsNullOrWhiteSpace(HelpProperties.GetHelpTopic(element)))
			{
				return true;
			}

			// Matches GetTopic's order: the attached property first, then the data context; a
			// whitespace-only value counts as no topic.
			if (element is FrameworkElement frameworkElement && frameworkElement.DataContext is IHelpTopic helpTopic)
			{
				return !string.IsNullOrWhiteSpace(helpTopic.HelpTopic);
			}

			return false;
		}

		private static string GetTopic(UIElement element)
		{
			if (element is null)
			{
				return null;
			}

			string topic = HelpProperties.GetHelpTopic(element);
			if (!string.IsNullOrWhiteSpace(topic))
			{
				return topic;
			}

			return (element as FrameworkElement)?.DataContext is IHelpTopic helpTopic ? helpTopic.HelpTopic : null;
		}

		private static bool IsNotVisible(UIElement element)
		{
			return element.Visibility != Visibility.Visible;
		}
	}
}
