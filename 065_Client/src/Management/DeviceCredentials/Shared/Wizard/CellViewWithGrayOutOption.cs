/*
 * Cell value for a list column: the text plus a foreground brush, either light gray or black,
 * fixed by the flag given at construction.
 */
using System.Windows.Media;

namespace Client.Management.DeviceCredentials.Shared.Wizard
{
	class CellViewWithGrayOutOption
	{
		private readonly bool textShouldBeLight;


		private readonly SolidColorBrush telvonexLightGray = new SolidColorBrush(Color.FromRgb(192, 192, 192));

		public CellViewWithGrayOutOption(string text, bool textShouldBeLight)
		{
			this.Text = text;
			this.textShouldBeLight = textShouldBeLight;
		}

		public string Text { get; }

		public SolidColorBrush ColorBrush => this.textShouldBeLight
			? this.telvonexLightGray
			: Brushes.Black;
	}
}
