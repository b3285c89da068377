/*
 * Converts camera image configuration between view DTOs and notifying model objects, in both
 * directions. The top-level pair for a whole configuration calls the pair for settings and the
 * pair for capabilities. Capabilities in turn call one overload per capability kind, and each
 * overload builds its object through a generic helper that copies the shared IsSupported and
 * IsReadOnly flags before adding the fields of its own kind. The DTO holds white balance and image
 * rotation as plain strings, but the model holds them as SelectableStringModel. Turning a settings
 * DTO into a model therefore needs the already converted capabilities, so the strings can be
 * looked up in them.
 */
using WindowsClientApi.Video.ImageConfiguration;
namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	using System.Collections.Generic;
	using System.Linq;
	using WindowsClientApi.Video.ImageConfiguration;

	/// <summary>
	///   Helper class used to convert view DTOs to domain objects and vice-versa.
	/// </summary>
	static class DtoDoConverter
	{
		/// <summary>
		/// Flattens the two selections to their Value strings, and a null selection gives a null
		/// string. The source must not be null, because it is read without a check.
		/// </summary>
		internal static ImageSettingsDto ConvertToDto(ImageSettingsModel source)
		{
			return new ImageSettingsDto
				{
					AutoRotation = source.AutoRotation,
					Brightness = source.Brightness,
					ColorLevel = source.ColorLevel,
					Contrast = source.Contrast,
					DynamicContrastLevel = source.DynamicContrastLevel,
					ImageRotation = source.ImageRotation?.Value,
					IsAutoRotationEnabled = source.IsAutoRotationEnabled,
					IsBacklightCompensationEnabled = source.IsBacklightCompensationEnabled,
					IsDynamicContrastEnabled = source.IsDynamicContrastEnabled,
					IsMirrorImageEnabled = source.IsMirrorImageEnabled,
					Sharpness = source.Sharpness,
					WhiteBalance = source.WhiteBalance?.Value
				};
		}

		/// <summary>
		/// capabilities must already be converted. A missing WhiteBalance or ImageRotation capability
		/// leaves its selection null.
		/// </summary>
		internal static ImageSettingsModel ConvertToDO(ImageSettingsDto source, ImageCapabilitiesModel capabilities)
		{
			// Each lookup yields null when the DTO string is null, when the capability or its list
			// is null, or when no entry has exactly that Value.
			SelectableStringModel whiteBalance = GetSelectableString(source.WhiteBalance, capabilities.WhiteBalance?.SelectableStrings);
			SelectableStringModel imageRotation = GetSelectableString(source.ImageRotation, capabilities.ImageRotation?.SelectableStrings);
			return new ImageSettingsModel
				{
					AutoRotation = source.AutoRotation,
					Brightness = source.Brightness,
					ColorLevel = source.ColorLevel,
					Contrast = source.Contrast,
					DynamicContrastLevel = source.DynamicContrastLevel,
					ImageRotation = imageRotation,
					IsAutoRotationEnabled = source.IsAutoRotationEnabled,
					IsBacklightCompensationEnabled = source.IsBacklightCompensationEnabled,
					IsDynamicContrastEnabled = source.IsDynamicContrastEnabled,
					IsMirrorImageEnabled = source.IsMirrorImageEnabled,
					Sharpness = source.Sharpness,
					WhiteBalance = whiteBalance
				};
		}

		/// <summary>
		/// Each capability goes through the overload for its type, and a null capability stays null
		/// in the DTO.
		/// </summary>
		internal static ImageCapabilitiesDto ConvertToDto(ImageCapabilitiesModel source)
		{
			return new ImageCapabilitiesDto
				{
					AutoRotation = ConvertToDto(source.AutoRotation),
					Brightness = ConvertToDto(source.Brightness),
					ColorLevel = ConvertToDto(source.ColorLevel),
					Contrast = ConvertToDto(source.Contrast),
					DynamicContrastLevel = ConvertToDto(source.DynamicContrastLevel),
					ImageRotation = ConvertToDto(source.ImageRotation),
					IsAutoRotationEnabled = ConvertToDto(source.IsAutoRotationEnabled),
					IsBacklightCompensationEnabled = ConvertToDto(source.IsBacklightCompensationEnabled),
					IsDynamicContrastEnabled = ConvertToDto(source.IsDynamicContrastEnabled),
					IsMirrorImageEnabled = ConvertToDto(source.IsMirrorImageEnabled),
					Sharpness = ConvertToDto(source.Sharpness),
					WhiteBalance = ConvertToDto(source.WhiteBalance)
				};
		}

		internal static ImageCapabilitiesModel ConvertToDO(ImageCapabilitiesDto source)
		{
			return new ImageCapabilitiesModel
				{
					AutoRotation = ConvertToDO(source.AutoRotation),
					Brightness = ConvertToDO(source.Brightness),
					ColorLevel = ConvertToDO(source.ColorLevel),
					Contrast = ConvertToDO(source.Contrast),
					DynamicContrastLevel = ConvertToDO(source.DynamicContrastLevel),
					ImageRotation = ConvertToDO(source.ImageRotation),
					IsAutoRotationEnabled = ConvertToDO(source.IsAutoRotationEnabled),
					IsBacklightCompensationEnabled = ConvertToDO(source.IsBacklightCompensationEnabled),
					IsDynamicContrastEnabled = ConvertToDO(source.IsDynamicContrastEnabled),
					IsMirrorImageEnabled = ConvertToDO(source.IsMirrorImageEnabled),
					Sharpness = ConvertToDO(source.Sharpness),
					WhiteBalance = ConvertToDO(source.WhiteBalance)
				};
		}

		internal static ImageConfigurationModel ConvertToDO(ImageConfigurationDto source)
		{
			// Capabilities are converted first because the settings conversion resolves its
			// selections against the model's capability lists, so swapping these two lines would
			// leave nothing to search.
			var modelCapabilities = ConvertToDO(source.Capabilities);
			var modelSettings = ConvertToDO(source.Settings, modelCapabilities);

			return new ImageConfigurationModel
				{
					Capabilities = modelCapabilities,
					Settings = modelSettings
				};
		}

		internal static ImageConfigurationDto ConvertToDto(ImageConfigurationModel source)
		{
			return new ImageConfigurationDto
				{
					Settings = ConvertToDto(source.Settings),
					Capabilities = ConvertToDto(source.Capabilities)
				};
		}

		/// <summary>
		/// Null in gives null out; otherwise the helper supplies the shared flags and the range and
		/// length fields are copied unchanged.
		/// </summary>
		internal static IntegerCapabilityModel ConvertToDO(IntegerCapabilityDto source)
		{
			if (source == null)
			{
				return null;
			}

			var result = ConvertToImageCapabilityDO<IntegerCapabilityModel>(source);
			result.MinValue = source.MinValue;
			result.MaxValue = source.MaxValue;
			result.MaxLength = source.MaxLength;

			return result;
		}

		internal static IntegerCapabilityDto ConvertToDto(IntegerCapabilityModel source)
		{
			if (source == null)
			{
				return null;
			}

			var result = ConvertToImageCapabilityDto<IntegerCapabilityDto>(source);
			result.MinValue = source.MinValue;
			result.MaxValue = source.MaxValue;
			result.MaxLength = source.MaxLength;

			return result;
		}

		internal static SelectableStringCapabilityModel ConvertToDO(SelectableStringCapabilityDto source)
		{
			if (source == null)
			{
				return null;
			}

			var result = ConvertToImageCapabilityDO<SelectableStringCapabilityModel>(source);

			if (source.SelectableStrings != null)
			{
				// Each entry's display text falls back to Value when NiceValue is null or empty,
				// so Value "auto" with NiceValue "" becomes ("auto", "auto"). ToList takes a
				// snapshot, so later changes to the DTO list are not seen, and a null list leaves
				// SelectableStrings unassigned.
				result.SelectableStrings = source.SelectableStrings.Select(entry =>
						new SelectableStringModel(entry.Value, !string.IsNullOrEmpty(entry.NiceValue) ? entry.NiceValue : entry.Value)).ToList();
			}

			result.IsReadOnly = source.IsReadOnly;
			result.IsSupported = source.IsSupported;

			return result;
		}

		internal static SelectableStringCapabilityDto ConvertToDto(SelectableStringCapabilityModel source)
		{
			if (source == null)
			{
				return null;
			}

			var result = ConvertToImageCapabilityDto<SelectableStringCapabilityDto>(source);
			if (source.SelectableStrings != null)
			{
				var strings = new List<SelectableStringDto>();
				foreach (SelectableStringModel selectableString in source.SelectableStrings)
				{
					// NiceValue is copied as it stands, so a fallback applied on the way in is
					// kept: the entry above goes back out with NiceValue "auto", not "".
					strings.Add(new SelectableStringDto(selectableString.Value, selectableString.NiceValue));
				}

				result.SelectableStrings = strings;
			}

			result.IsReadOnly = source.IsReadOnly;
			result.IsSupported = source.IsSupported;

			return result;
		}

		internal static StringCapabilityModel ConvertToDO(StringCapabilityDto source)
		{
			if (source == null)
			{
				return null;
			}

			// Only MaxLength is added on top of the shared flags.
			var result = ConvertToImageCapabilityDO<StringCapabilityModel>(source);
			result.MaxLength = source.MaxLength;

			return result;
		}

		internal static StringCapabilityDto ConvertToDto(StringCapabilityModel source)
		{
			if (source == null)
			{
				return null;
			}

			var result = ConvertToImageCapabilityDto<StringCapabilityDto>(source);
			result.MaxLength = source.MaxLength;

			return result;
		}

		internal static BoolCapabilityModel ConvertToDO(BoolCapabilityDto source)
		{
			if (source == null)
			{
				return null;
			}

			// TrueValue and FalseValue are copied unchanged after the shared flags.
			var result = ConvertToImageCapabilityDO<BoolCapabilityModel>(source);
			result.FalseValue = source.FalseValue;
			result.TrueValue = source.TrueValue;

			return result;
		}

		internal static BoolCapabilityDto ConvertToDto(BoolCapabilityModel source)
		{
			if (source == null)
			{
				return null;
			}

			var result = ConvertToImageCapabilityDto<BoolCapabilityDto>(source);
			result.FalseValue = source.FalseValue;
			result.TrueValue = source.TrueValue;

			return result;
		}

		/// <summary>
		/// Matching uses exact, case-sensitive string equality and returns the first hit, so with
		/// duplicate Values the earlier entry wins. The result is the very instance held in the
		/// capability list, not a new object.
		/// </summary>
		private static SelectableStringModel GetSelectableString(string stringValue, IEnumerable<SelectableStringModel> selectableStrings)
		{
			if (stringValue == null || selectableStrings == null)
			{
				return null;
			}

			return selectableStrings.FirstOrDefault(selectableString => selectableString.Value == stringValue);
		}

		/// <summary>
		/// The new() constraint lets one helper create any capability DTO subtype, and callers then
		/// fill in the fields of their own type.
		/// </summary>
		private static T ConvertToImageCapabilityDto<T>(ImageCapabilityModel source) where T : ImageCapabilityDto, new()
		{
			if (source == null)
			{
				return null;
			}

			var d = new T
				{
					IsSupported = source.IsSupported,
					IsReadOnly = source.IsReadOnly
				};

			return d;
		}

		/// <summary>
		/// Expects a non-null source, since it reads the source without a check; every caller in
		/// this class tests for null before calling.
		/// </summary>
		private static T ConvertToImageCapabilityDO<T>(ImageCapabilityDto source) where T : ImageCapabilityModel, new()
		{
			var d = new T
				{
					IsSupported = source.IsSupported,
					IsReadOnly = source.IsReadOnly
				};

			return d;
		}
	}
}
