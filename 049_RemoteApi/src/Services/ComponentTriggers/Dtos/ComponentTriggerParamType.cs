namespace WindowsClientApi.Services.ComponentTriggers.Dtos
{
    public enum ComponentTriggerParamType
    {
        Range,
        Enumeration,
    }
}
