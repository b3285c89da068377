namespace WindowsClientApi.VideoSourceHandling.PtzAutotracking
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// An autotracking event of a PTZ camera (the client hands it on as it arrives).
    /// </summary>
    [DataContract]
    public class PtzAutotrackingEventDto : Dto
    {
    }
}
