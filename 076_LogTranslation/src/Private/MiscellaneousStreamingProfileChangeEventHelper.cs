namespace LogTranslation.Private
{
    using System.Collections.Generic;

    using WindowsClientApi.Common.LogHandling.Dtos;

    /// <summary>
    /// The miscellaneous streaming profile change entries, beside VideoStreamingProfileChangeEventHelper.
    /// DetailedLogType (WindowsClientApi) holds no miscellaneous streaming profile change types, so there is
    /// nothing to register.
    /// </summary>
    internal static class MiscellaneousStreamingProfileChangeEventHelper
    {
        internal static void AddDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }
    }
}
