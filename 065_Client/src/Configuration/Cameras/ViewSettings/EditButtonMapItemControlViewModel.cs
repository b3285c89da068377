/*
 * Describes an edit button placed on a map canvas, which starts at position 0.5, 0.5 with centred
 * horizontal and vertical alignment.
 */
namespace Client.Configuration.Cameras.ViewSettings {
	using System.Windows;

	public class EditButtonMapItemControlViewModel : MapItemControlViewModelBase {
		public EditButtonMapItemControlViewModel(int buttonId) {
			ButtonId = buttonId;
			PosX = .5;
			PosY = .5;
			HorizontalAlignment = HorizontalAlignment.Center;
			VerticalAlignment = VerticalAlignment.Center;
		}

		public int ButtonId { get => Property(() => ButtonId); set => Property(() => ButtonId, value); }
		public double PosX { get => Property(() => PosX); set => Property(() => PosX, value); }
		public double PosY { get => Property(() => PosY); set => Property(() => PosY, value); }
		/// <summary>
		/// Exposes PosX and PosY as one point. Setting it also marks the item dirty, which writing
		/// PosX or PosY directly does not do.
		/// </summary>
		public Point CanvasPosition {
			get => new Point(PosX, PosY);
			set {
				PosX = value.X;
				PosY = value.Y;
				IsDirty = true;
			}
		}
		public bool IsDirty { get => Property(() => IsDirty); set => Property(() => IsDirty, value); }
		public string Label { get => Property(() => Label); set => Property(() => Label, value); }
		public string ToolTip { get => Property(() => ToolTip); set => Property(() => ToolTip, value); }
		public string UntoggleLabel { get => Property(() => UntoggleLabel); set => Property(() => UntoggleLabel, value); }
	}
}
