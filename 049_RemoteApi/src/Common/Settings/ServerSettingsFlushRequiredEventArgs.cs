namespace WindowsClientApi.Common.Settings
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The server's (ServerId) settings changed; clients holding them read them again.
    /// </summary>
    [DataContract]
    public class ServerSettingsFlushRequiredEventArgs : ServerEventArgs
    {
    }
}
