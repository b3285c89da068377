namespace WindowsClientApi.Common.AdvancedConfiguration.Dtos
{
    /// <summary>
    /// How changing an advanced setting went; the values of both generations of the settings page.
    /// </summary>
    public enum AddAdvancedServerSettingResultDto
    {
        Success,
        Ok,
        SuccessDefaultValue,
        SettingAlreadyAddedWithDefaultValue,
        SettingEmptyOrInvalid,
        SettingDoesNotExist,
        ValueEmpty,
        InvalidValue,
    }
}
