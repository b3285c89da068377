using System;
using System.Collections.ObjectModel;
using System.Windows;
using Telvonex.Core.Logging;

using Client.Configuration.Cameras.Record.Data;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
	public partial class SelectServerDiskDialog
	{
		/// <summary>
		/// Initializes an instance of <see cref="SelectServerDiskDialog"/>.
		/// </summary>
		public SelectServerDiskDialog()
		{
			InitializeComponent();
		}

        #region Dependency properties

		/// <summary>
		/// Defines a <see cref="System.Windows.DependencyProperty"/> for Disks.
		/// </summary>
		public static readonly DependencyProperty DisksProperty = DependencyProperty.Register("Disks", typeof(ObservableCollection<RecordingDiskDO>), typeof(SelectServerDiskDialog));

		/// <summary>
		/// Gets/sets the value of <see cref="DisksProperty"/>.
		/// </summary>
		public ObservableCollection<RecordingDiskDO> Disks
        {
            // ReSharper disable once ReturnTypeCanBeEnumerable.Global
            get { return (ObservableCollection<RecordingDiskDO>)GetValue(DisksProperty); }
			set { SetValue(DisksProperty, value); }
		}

		#endregion

		#region Events

		/// <summary>
		/// The chosen disk is not copied anywhere; because the combo box keeps the current item in
		/// sync, callers read it from the Disks collection view.
		/// </summary>
		private void OkButton_Click(Object sender, RoutedEventArgs e)
		{
            Log.Info("ControlEvent - OK clicked");
            // Closes the dialog as accepted even when no disk is selected.
            DialogResult = true;
        }
        
		#endregion
    }
}
