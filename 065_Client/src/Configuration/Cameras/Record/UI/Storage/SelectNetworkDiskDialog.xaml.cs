/*
 * Code-behind for a dialog in which the user enters a root directory. On OK it validates the
 * bindings, makes sure the path ends with a backslash and closes with a true result. The
 * RootDirectory dependency property carries the value in and out for the caller.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Telvonex.ClientCommunication.Prism;
using Client.Common.UI.UIHelpers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
	public partial class SelectNetworkDiskDialog
	{
	    private readonly IViewService viewService;

		/// <summary>
		/// Initializes an instance of <see cref="SelectNetworkDiskDialog"/>.
		/// </summary>
		public SelectNetworkDiskDialog()
		{
			InitializeComponent();

			// Keyboard focus goes to the text box, and the select-all below is handed to the
			// dispatcher service, so the user can overwrite a preset path straight away.
			FocusManager.SetFocusedElement(this, RootDirectoryTextBox);
			IDispatcherService dispatcherService = ServiceLocator.Get<IDispatcherService>();
		    viewService = ServiceLocator.Get<IViewService>();
			
            dispatcherService.BeginDispatchOnUIThread(() => RootDirectoryTextBox.SelectAll());
		}
        
		#region Dependency properties

		/// <summary>
		/// Defines a <see cref="System.Windows.DependencyProperty"/> for Root directory.
		/// </summary>
		public static readonly DependencyProperty RootDirectoryProperty = DependencyProperty.Register("RootDirectory", typeof(String), typeof(SelectNetworkDiskDialog));

		/// <summary>
		/// Gets/sets the value of <see cref="RootDirectoryProperty"/>.
		/// </summary>
		public String RootDirectory
		{
			get { return (String)GetValue(RootDirectoryProperty); }
			set { SetValue(RootDirectoryProperty, value); }
		}

		#endregion

		#region Event handlers

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
            Log.Info("ControlEvent - OK clicked");
            // If validation fails, DialogResult is left unset and the dialog stays open for
            // correction.
            bool inputIsValid = DataBindingHelper.ValidateAndUpdate(this);

			if (inputIsValid == true)
			{
                // Ordinal check for a trailing backslash. For example, Recordings becomes
                // Recordings\ while Recordings\ is left as it is.
                if (RootDirectory.EndsWith("\\", StringComparison.Ordinal) == false)
				{
					RootDirectory = RootDirectory + "\\";
				}

				// Setting DialogResult closes a dialog shown with ShowDialog and returns true to
				// the caller.
				DialogResult = true;
			}
		}

		#endregion
	}
}
