/*
 * Carries a web prompt's host, message, user input and origin. Title fills one resource string
 * with the tab name for web-proxy prompts, and with the host otherwise.
 */
using Telvonex.UI.Mvvm;
using CA.Core.Properties;

namespace Client.Common.UI.Controls.Web.Private
{
	public class PromptBoxViewModel : DialogViewModelBase
	{
		public string Host { get; set; }

		public string Message { get; set; }

		public string UserInput { get; set; }

		public string TabName { get; set; }

		public bool FromWebProxy { get; set; }

		public string Title => FromWebProxy ?
			ResourcesExtension.FormatUI(Client.Properties.Resources.PromptBoxViewModel_Title, new object[] { TabName }) :
			ResourcesExtension.FormatUI(Client.Properties.Resources.PromptBoxViewModel_Title, new object[] { Host });
	}
}
