namespace LogTranslation.Private
{
    using System.Collections.Generic;

    using WindowsClientApi.Common.LogHandling.Dtos;

    /// <summary>
    /// The audio streaming profile change entries, beside VideoStreamingProfileChangeEventHelper.
    /// DetailedLogType (WindowsClientApi) holds no audio streaming profile change types, so there is
    /// nothing to register.
    /// </summary>
    internal static class AudioStreamingProfileChangeEventHelper
    {
        internal static void AddDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }
    }
}
