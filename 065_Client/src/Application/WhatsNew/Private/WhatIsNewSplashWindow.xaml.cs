/*
 * Code-behind for the splash window; its constructor only loads the XAML.
 */
using System.Windows;

namespace Client.Application.WhatsNew.Private {
	public partial class WhatIsNewSplashWindow : Window {
		public WhatIsNewSplashWindow() {
			InitializeComponent();
		}
	}
}
