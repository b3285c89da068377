using WindowsClientApi.Common.AdvancedConfiguration.Dtos;

namespace Client.Common.AdvancedServerSettings.Data {
	/// <summary>
	/// Values are set only in the constructor and cannot be changed afterwards.
	/// </summary>
	public class AdvancedServerSetting {
		public AdvancedServerSetting(string settingName, string value, string defaultValue) {
			SettingName = settingName;
			Value = value;
			DefaultValue = defaultValue;
		}

		public string SettingName { get; private set; }

		public string Value { get; private set; }

		public string DefaultValue { get; private set; }
	}

	/// <summary>
	/// AdvancedServerSettingDto converter for converting AdvancedServerSetting to AdvancedServerSettingDto
	/// and vice versa
	/// </summary>
	public static class DtoConverter {		
		/// <summary>
		/// Convert Advanced server setting Dto to object
		/// </summary>
		public static AdvancedServerSetting ToAdvancedServerSetting(this AdvancedServerSettingDto advancedServerSettingDto) {
			// Maps the DTO's Setting to SettingName. ToDto maps it back, so a round trip keeps all
			// three fields.
			return new AdvancedServerSetting(advancedServerSettingDto.Setting, advancedServerSettingDto.Value, advancedServerSettingDto.DefaultValue);
		}

		/// <summary>
		/// Convert Advanced server setting object to Dto
		/// </summary>
		public static AdvancedServerSettingDto ToDto(this AdvancedServerSetting advancedServerSetting) {
			return new AdvancedServerSettingDto(advancedServerSetting.SettingName, advancedServerSetting.Value, advancedServerSetting.DefaultValue);
		}
	}
} 
