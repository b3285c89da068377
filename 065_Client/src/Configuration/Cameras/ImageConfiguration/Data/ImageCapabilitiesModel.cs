namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	using System;

	using Telvonex.UI.Mvvm;

	/// <summary>
	///   This class contains the image configuration capabilities of a camera.
	/// </summary>
	public class ImageCapabilitiesModel : Notifier, ICloneable
	{
		/// <summary>
		///   Gets or sets the auto rotation.
		/// </summary>
		/// <value>The auto rotation.</value>
		public StringCapabilityModel AutoRotation
		{
			// AutoRotation is a free string capability limited by MaxLength, unlike ImageRotation,
			// which offers a fixed list.
			get { return Get<StringCapabilityModel>();}
			set { Set(value);}
		}

		/// <summary>
		///   Gets or sets the brightness.
		/// </summary>
		/// <value>The brightness.</value>
		public IntegerCapabilityModel Brightness
		{
			// A capability missing from the DTO comes back from the converter as null, so check
			// for null before reading MinValue or MaxValue.
			get { return Get<IntegerCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the color level.
		/// </summary>
		/// <value>The color level.</value>
		public IntegerCapabilityModel ColorLevel
		{
			get { return Get<IntegerCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the contrast.
		/// </summary>
		/// <value>The contrast.</value>
		public IntegerCapabilityModel Contrast
		{
			get { return Get<IntegerCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the dynamic contrast level.
		/// </summary>
		/// <value>The dynamic contrast level.</value>
		public IntegerCapabilityModel DynamicContrastLevel
		{
			get { return Get<IntegerCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether this instance is auto rotation enabled.
		/// </summary>
		/// <value>
		///   <c>True</c> if this instance is auto rotation enabled;
		///   (IP camera: Flip/mirror enabled) (MJ-CAM: Rotation) otherwise, <c>false</c>.
		/// </value>
		public BoolCapabilityModel IsAutoRotationEnabled
		{
			// The converter carries IsSupported, IsReadOnly, TrueValue and FalseValue for each
			// bool capability.
			get { return Get<BoolCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets the image rotation.
		/// </summary>
		/// <value>The image rotation.</value>
		public SelectableStringCapabilityModel ImageRotation
		{
			// After conversion, ImageSettingsModel.ImageRotation points at one of these entries.
			// Replacing this list leaves the setting pointing at an entry that is no longer in it.
			get { return Get<SelectableStringCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether this instance is backlight compensation enabled.
		/// </summary>
		/// <value>
		///   <c>True</c> if this instance is backlight compensation enabled; otherwise, <c>false</c>.
		/// </value>
		public BoolCapabilityModel IsBacklightCompensationEnabled
		{
			get { return Get<BoolCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether this instance is dynamic contrast enabled.
		/// </summary>
		/// <value>
		///   <c>True</c> if this instance is dynamic contrast enabled; otherwise, <c>false</c>.
		/// </value>
		public BoolCapabilityModel IsDynamicContrastEnabled
		{
			get { return Get<BoolCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether this instance is  mirror image enabled.
		/// </summary>
		/// <value>
		///   <c>True</c> if this instance is mirror image enabled; otherwise, <c>false</c>.
		/// </value>
		public BoolCapabilityModel IsMirrorImageEnabled
		{
			get { return Get<BoolCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether advanced dewarp settings are enabled.
		/// </summary>
		/// <value>
		///   <c>True</c> if advanced dewarp settings are enabled; otherwise, <c>false</c>.
		/// </value>
		public BoolCapabilityModel IsAdvancedDewarpSettingsEnabled
		{
			get { return Get<BoolCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the sharpness.
		/// </summary>
		/// <value>The sharpness.</value>
		public IntegerCapabilityModel Sharpness
		{
			get { return Get<IntegerCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the white balance.
		/// </summary>
		/// <value>The white balance.</value>
		public SelectableStringCapabilityModel WhiteBalance
		{
			// The same sharing applies to ImageSettingsModel.WhiteBalance and these entries.
			get { return Get<SelectableStringCapabilityModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Clones this instance.
		/// </summary>
		/// <returns>a cloned instance.</returns>
		public object Clone()
		{
			// This is a shallow copy: the clone holds the same capability objects, so changing
			// Brightness.MaxValue on one shows on the other.
			return new ImageCapabilitiesModel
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
					IsAdvancedDewarpSettingsEnabled = IsAdvancedDewarpSettingsEnabled,
					Sharpness = Sharpness,
					WhiteBalance = WhiteBalance
				};
		}
	}
}
