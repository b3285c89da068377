namespace WindowsClientApi.Services.PluginActions.Dtos
{
    public enum PluginActionParameterType
    {
        Range,
        Enum,
    }
}
