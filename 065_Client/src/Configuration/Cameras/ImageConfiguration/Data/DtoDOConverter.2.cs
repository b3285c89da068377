namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using WindowsClientApi.Video.ImageConfiguration;

    /// <summary>
    /// Class to covert between contract and domain object parameters.
    /// </summary>
    internal static class DtoDOConverter
    {
        #region To data transfer object methods
        /// <summary>
        /// Convert from image settings domain object to data transfer object
        /// </summary>
        /// <param name="source"> Is the image settings domain object </param>
        /// <returns></returns>
        internal static ImageSettingsDto ConvertToDto(ImageSettingsModel source)
        {
            // Selectable values go back as their raw Value string, so a null selection becomes a
            // null string in the dto.
            return new ImageSettingsDto
            {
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
                WhiteBalance = source.WhiteBalance?.Value,
            };
        }

        /// <summary>
        /// Convert from data transfer object to image settings domain object
        /// </summary>
        /// <param name="source"> Is the image settings data transfer object </param>
        /// <param name="capabilities"> Is image settings capabilities </param>
        /// <returns>ImageSettingsModel implementation</returns>
        internal static ImageSettingsModel ConvertToDO(ImageSettingsDto source, ImageCapabilitiesModel capabilities)
        {
            // Capabilities must be converted before settings, because the stored strings are
            // looked up among the capability entries. A stored value with no matching entry
            // becomes null. A missing WhiteBalance or ImageRotation capability also leaves its
            // selection null.
            var whiteBalance = GetSelectableString(source.WhiteBalance, capabilities.WhiteBalance?.SelectableStrings);
            var imageRotation = GetSelectableString(source.ImageRotation, capabilities.ImageRotation?.SelectableStrings);

            return new ImageSettingsModel
            {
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
                WhiteBalance = whiteBalance,
            };
        }

        /// <summary>
        /// Convert from image capabilities model model to data transfer object
        /// </summary>
        /// <param name="source"> Is the image capabilities domain object </param>
        /// <returns></returns>
        internal static ImageCapabilitiesDto ConvertToDto(ImageCapabilitiesModel source)
        {
            return new ImageCapabilitiesDto
            {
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
                WhiteBalance = ConvertToDto(source.WhiteBalance),
            };
        }

        /// <summary>
        /// Convert from image capabilities data transfer object to domain object
        /// </summary>
        /// <param name="source"> Is the image capabilities data transfer object </param>
        /// <returns></returns>
        internal static ImageCapabilitiesModel ConvertToDO(ImageCapabilitiesDto source)
        {
            return new ImageCapabilitiesModel
            {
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
                WhiteBalance = ConvertToDO(source.WhiteBalance),
            };
        }

        /// <summary>
        /// Convert from image configuration data transfer object to domain object
        /// </summary>
        /// <param name="source"> Image configuration data transfer object </param>
        /// <returns></returns>
        internal static ImageConfigurationModel ConvertToDO(ImageConfigurationDto source)
        {
            // Order matters: the settings conversion needs the already converted capabilities to
            // resolve its selectable strings.
            var capabilities = ConvertToDO(source.Capabilities);
            var settings = ConvertToDO(source.Settings, capabilities);

            return new ImageConfigurationModel
            {
                Capabilities = capabilities,
                Settings = settings,
            };
        }

        /// <summary>
        /// Convert from image configuration model to data transfer object
        /// </summary>
        /// <param name="source"> Is the image configuration domain model </param>
        /// <returns></returns>
        internal static ImageConfigurationDto ConvertToDto(ImageConfigurationModel source)
        {
            return new ImageConfigurationDto
            {
                Settings = ConvertToDto(source.Settings),
                Capabilities = ConvertToDto(source.Capabilities),
            };
        }

        /// <summary>
        /// Convert from integer capability data transfer object to model 
        /// </summary>
        /// <param name="source"> Is the integer capability data transfer object </param>
        /// <returns></returns>
        internal static IntegerCapabilityModel ConvertToDO(IntegerCapabilityDto source)
        {
            // A missing capability stays null instead of becoming an empty model. The same rule
            // holds for every capability converter here.
            if (source == null)
            {
                return null;
            }

            var model = ConvertToImageCapabilityDO<IntegerCapabilityModel>(source);

            model.MinValue = source.MinValue;
            model.MaxValue = source.MaxValue;
            model.MaxLength = source.MaxLength;

            return model;
        }

        /// <summary>
        /// Convert from integer capability model to data transfer object
        /// </summary>
        /// <param name="source"> Is the integer capability domain model </param>
        /// <returns></returns>
        internal static IntegerCapabilityDto ConvertToDto(IntegerCapabilityModel source)
        {
            if (source == null)
            {
                return null;
            }

            var dto = ConvertToImageCapabilityDto<IntegerCapabilityDto>(source);

            dto.MinValue = source.MinValue;
            dto.MaxValue = source.MaxValue;
            dto.MaxLength = source.MaxLength;

            return dto;
        }

        /// <summary>
        /// Convert from selectable string capability data transfer object to model 
        /// </summary>
        /// <param name="source"> Is the selectable string capability data transfer object </param>
        /// <returns></returns>
        internal static SelectableStringCapabilityModel ConvertToDO(SelectableStringCapabilityDto source)
        {
            if (source == null)
            {
                return null;
            }

            var model = ConvertToImageCapabilityDO<SelectableStringCapabilityModel>(source);

            // When the list is null, the model keeps the SelectableStrings default that T's
            // constructor gives it.
            if (source.SelectableStrings != null)
            {
                // An empty or null display name falls back to the raw value. For example, ("auto",
                // "") becomes ("auto", "auto").
                model.SelectableStrings = source.SelectableStrings
                    .Select(entry => new SelectableStringModel(entry.Value,
                        string.IsNullOrEmpty(entry.NiceValue) ? entry.Value : entry.NiceValue)).ToList();
            }

            // These repeat what ConvertToImageCapabilityDO already copied. The values are the
            // same.
            model.IsReadOnly = source.IsReadOnly;
            model.IsSupported = source.IsSupported;

            return model;
        }

        /// <summary>
        /// Convert from selectable string capability model to data transfer object
        /// </summary>
        /// <param name="source"> Is the selectable string capability domain model </param>
        /// <returns></returns>
        internal static SelectableStringCapabilityDto ConvertToDto(SelectableStringCapabilityModel source)
        {
            if (source == null)
            {
                return null;
            }

            var dto = ConvertToImageCapabilityDto<SelectableStringCapabilityDto>(source);

            if (source.SelectableStrings != null)
            {
                var selectableStringsDto = new List<SelectableStringDto>();

                foreach (var selectableString in source.SelectableStrings)
                {
                    // The display name is copied as it stands. The fallback applied on the way in
                    // is not undone, so a round trip fills in empty display names.
                    selectableStringsDto.Add(new SelectableStringDto(selectableString.Value, selectableString.NiceValue));
                }

                dto.SelectableStrings = selectableStringsDto;
            }

            dto.IsReadOnly = source.IsReadOnly;
            dto.IsSupported = source.IsSupported;

            return dto;
        }

        /// <summary>
        /// Convert from string capability data transfer object to model
        /// </summary>
        /// <param name="source"> Is the string capability data transfer object </param>
        /// <returns></returns>
        internal static StringCapabilityModel ConvertToDO(StringCapabilityDto source)
        {
            if (source == null)
            {
                return null;
            }

            var model = ConvertToImageCapabilityDO<StringCapabilityModel>(source);

            model.MaxLength = source.MaxLength;

            return model;
        }

        /// <summary>
        /// Convert from string capability model to data transfer object
        /// </summary>
        /// <param name="source"> Is the string capability domain model </param>
        /// <returns></returns>
        internal static StringCapabilityDto ConvertToDto(StringCapabilityModel source)
        {
            if (source == null)
            {
                return null;
            }

            var dto = ConvertToImageCapabilityDto<StringCapabilityDto>(source);

            dto.MaxLength = source.MaxLength;

            return dto;
        }

        /// <summary>
        /// Convert from bool capability data transfer object to model 
        /// </summary>
        /// <param name="source"> Is the bool capability data transfer object </param>
        /// <returns></returns>
        internal static BoolCapabilityModel ConvertToDO(BoolCapabilityDto source)
        {
            if (source == null)
            {
                return null;
            }

            var model = ConvertToImageCapabilityDO<BoolCapabilityModel>(source);

            model.FalseValue = source.FalseValue;
            model.TrueValue = source.TrueValue;

            return model;
        }

        /// <summary>
        /// Convert from bool capability model to data transfer object
        /// </summary>
        /// <param name="source"> Is the bool capability domain model </param>
        /// <returns></returns>
        internal static BoolCapabilityDto ConvertToDto(BoolCapabilityModel source)
        {
            if (source == null)
            {
                return null;
            }

            var dto = ConvertToImageCapabilityDto<BoolCapabilityDto>(source);

            dto.FalseValue = source.FalseValue;
            dto.TrueValue = source.TrueValue;

            return dto;
        }

        #endregion

        /// <summary>
        /// Matches by exact, case-sensitive Value and returns the first match. It returns null for
        /// a null input, a null list or no match.
        /// </summary>
        private static SelectableStringModel GetSelectableString(string stringValue, IEnumerable<SelectableStringModel> selectableStrings)
        {
            if (stringValue == null || selectableStrings == null)
            {
                return null;
            }

            return selectableStrings.FirstOrDefault(selectableString => selectableString.Value == stringValue);
        }

        private static T ConvertToImageCapabilityDto<T>(ImageCapabilityModel source) where T : ImageCapabilityDto, new()
        {
            if (source == null)
            {
                return null;
            }

            var dto = new T();

            dto.IsSupported = source.IsSupported;
            dto.IsReadOnly = source.IsReadOnly;

            return dto;
        }

        /// <summary>
        /// Has no null check. Every caller tests source for null before calling it.
        /// </summary>
        private static T ConvertToImageCapabilityDO<T>(ImageCapabilityDto source) where T : ImageCapabilityModel, new()
        {
            var model = new T();

            model.IsSupported = source.IsSupported;
            model.IsReadOnly = source.IsReadOnly;

            return model;
        }
    }
}
