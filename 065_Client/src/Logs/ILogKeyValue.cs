namespace Client.Logs
{
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common.LogHandling.Dtos;

    /// <summary>
    /// What callers use of <see cref="LogKeyValue"/>.
    /// </summary>
    public interface ILogKeyValue
    {
        LogKey Key { get; set; }

        string StringValue { get; set; }
    }
}
