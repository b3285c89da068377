/*
 * View model for the sequence being edited. It exposes the sequence view frame, a selection
 * collection and a scroll target for binding. It can also move a camera to the preset stored on a
 * sequence entry. EnumerableToBoolConverter reports whether a bound sequence has any items.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Properties;
using System;
using System.Collections.Generic;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.ViewSettings;
using Client.Views.Cameras;
using Client.Views.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;

namespace Client.Views.Add.Sequence.Private
{
	public class EditSequenceViewModel : ContainerViewBase
	{
		public EditSequenceViewModel(LayoutItem layoutItem, ViewBase parent, Guid tabId, IPtzService ptzService)
			: base(layoutItem, parent, tabId)
		{
			this.ptzService = ptzService;
			IsNavigationStop = true;

			SelectedChildren = new ConcurrentObservableCollection<object>();
		}

		/// <summary>
		/// Null when there is no layout item or its frame is not a SequenceViewFrame.
		/// </summary>
		public SequenceViewFrame ViewFrame => LayoutItem?.ViewFrame as SequenceViewFrame;

		public IConcurrentObservableCollection<object> SelectedChildren
		{
			get => Get<IConcurrentObservableCollection<object>>();
			set => Set(value);
		}

		public ViewBase ScrollToItem
		{
			get => Get<ViewBase>();
			set => Set(value);
		}

		public void GotoPtzPreset(ViewBase view)
		{
			// Presets are never applied in playback mode.
			if (IsPlaybackMode)
				return;

			// Only sequence entries that show a single camera frame carry a preset to apply.
			if (view?.LayoutItem is not SequenceLayoutItem sequenceItem
			    || sequenceItem.ViewFrame is not CameraViewFrame cameraViewFrame)
				return;

			// A digital preset is handed to the view as its initial digital PTZ preset and does
			// not go through the PTZ service.
			if (sequenceItem.Preset is DigitalPreset digitalPreset)
			{
				view.InitialDigitalPtzPreset = digitalPreset;
			}
			else
			{
				// A non-digital preset needs a name; without one nothing happens.
				if (string.IsNullOrEmpty(sequenceItem?.PresetName))
					return;

				// Not awaited; CrashOnFaulted deals with a faulted task, and the request cannot be
				// cancelled.
				ptzService.TryGotoPresetAsync(cameraViewFrame.Camera, sequenceItem.PresetName, sequenceItem.PresetToken, CancellationToken.None).CrashOnFaulted();
			}
		}

		private readonly IPtzService ptzService;
	}

	internal class EnumerableToBoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Binding.DoNothing leaves the target's current value unchanged for null or unset
			// input.
			if (value == null || value == DependencyProperty.UnsetValue)
				return Binding.DoNothing;

			// IEnumerable<object> matches only sequences of reference types. A List<int>, for
			// instance, fails this test and yields false.
			if (value is not IEnumerable<object> enumerable)
				return false;

			return enumerable.Any();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// One-way only; converting back always throws.
			throw new NotSupportedException();
		}
	}
}
