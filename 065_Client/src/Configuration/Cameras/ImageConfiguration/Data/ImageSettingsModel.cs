namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	using System;

	using Telvonex.UI.Mvvm;

	/// <summary>
	///   This class contains the image configuration settings of a camera.
	/// </summary>
	public class ImageSettingsModel : Notifier, ICloneable, IEquatable<ImageSettingsModel>
	{
		/// <summary>
		///   Gets or sets the auto rotation.
		/// </summary>
		/// <value>The auto rotation.</value>
		public string AutoRotation
		{
			get { return Get<string>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the brightness.
		/// </summary>
		/// <value>The brightness.</value>
		public int? Brightness
		{
			// Null passes through conversion unchanged in both directions. IntegerCapabilityModel
			// gives the allowed range.
			get { return Get<int?>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the color level.
		/// </summary>
		/// <value>The color level.</value>
		public int? ColorLevel
		{
			get { return Get<int?>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the contrast.
		/// </summary>
		/// <value>The contrast.</value>
		public int? Contrast
		{
			get { return Get<int?>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the dynamic contrast level.
		/// </summary>
		/// <value>The dynamic contrast level.</value>
		public int? DynamicContrastLevel
		{
			get { return Get<int?>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether this instance is auto rotation enabled.
		/// </summary>
		/// <value>
		///   <c>True</c> if this instance is auto rotation enabled;
		///   (IP camera: Flip/mirror enabled) (MJ-CAM: Rotation) otherwise, <c>false</c>.
		/// </value>
		public bool? IsAutoRotationEnabled
		{
			get { return Get<bool?>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets the image rotation.
		/// </summary>
		/// <value>The image rotation.</value>
		public SelectableStringModel ImageRotation
		{
			// Holds an entry from ImageCapabilitiesModel.ImageRotation.SelectableStrings, or null
			// when the camera's value was not in that list.
			get { return Get<SelectableStringModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether this instance is backlight compensation enabled.
		/// </summary>
		/// <value>
		///   <c>True</c> if this instance is backlight compensation enabled; otherwise, <c>false</c>.
		/// </value>
		public bool? IsBacklightCompensationEnabled
		{
			get { return Get<bool?>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether this instance is dynamic contrast enabled.
		/// </summary>
		/// <value>
		///   <c>True</c> if this instance is dynamic contrast enabled; otherwise, <c>false</c>.
		/// </value>
		public bool? IsDynamicContrastEnabled
		{
			get { return Get<bool?>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether this instance is mirror image enabled.
		/// </summary>
		/// <value>
		///   <c>True</c> if this instance is mirror image enabled; otherwise, <c>false</c>.
		/// </value>
		public bool? IsMirrorImageEnabled
		{
			get { return Get<bool?>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the sharpness.
		/// </summary>
		/// <value>The sharpness.</value>
		public int? Sharpness
		{
			get { return Get<int?>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the white balance.
		/// </summary>
		/// <value>The white balance.</value>
		public SelectableStringModel WhiteBalance
		{
			get { return Get<SelectableStringModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Clones this instance.
		/// </summary>
		/// <returns>a cloned instance.</returns>
		public object Clone()
		{
			// This is a shallow copy: the two selection objects are shared rather than copied,
			// which keeps Equals true between a clone and its source.
			return new ImageSettingsModel
				{
					AutoRotation = AutoRotation,
					Brightness = Brightness,
					ColorLevel = ColorLevel,
					Contrast = Contrast,
					DynamicContrastLevel = DynamicContrastLevel,
					ImageRotation = ImageRotation,
					IsAutoRotationEnabled = IsAutoRotationEnabled,
					IsBacklightCompensationEnabled = IsBacklightCompensationEnabled,
					IsDynamicContrastEnabled = IsDynamicContrastEnabled,
					IsMirrorImageEnabled = IsMirrorImageEnabled,
					Sharpness = Sharpness,
					WhiteBalance = WhiteBalance
				};
		}
		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>True if the current object is equal to the other parameter; otherwise, false.</returns>
		public bool Equals(ImageSettingsModel other)
		{
			// A null argument is never equal.
			if (other == null)
			{
				return false;
			}

			// Each nullable field matches when both sides are null or both hold the same value, so
			// null and 0 differ.
			return other.AutoRotation == AutoRotation &&
			       other.Brightness == Brightness &&
			       other.ColorLevel == ColorLevel &&
			       other.Contrast == Contrast &&
			       other.DynamicContrastLevel == DynamicContrastLevel &&
			       other.ImageRotation == ImageRotation &&
			       other.IsAutoRotationEnabled == IsAutoRotationEnabled &&
			       other.IsBacklightCompensationEnabled == IsBacklightCompensationEnabled &&
			       other.IsDynamicContrastEnabled == IsDynamicContrastEnabled &&
			       other.IsMirrorImageEnabled == IsMirrorImageEnabled &&
			       other.Sharpness == Sharpness &&
			       other.WhiteBalance == WhiteBalance;
		}
	}
}
