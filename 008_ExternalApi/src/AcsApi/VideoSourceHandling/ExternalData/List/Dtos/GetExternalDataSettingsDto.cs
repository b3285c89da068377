/*
 * Carries a retention time, taking the constructor's retentionTime and exposing it as
 * RetentionTimeInDays without conversion.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.List.Dtos
{
    public class GetExternalDataSettingsDto
    {
        public GetExternalDataSettingsDto(int retentionTime)
        {
            RetentionTimeInDays = retentionTime;
        }

        public int RetentionTimeInDays { get; }
    }
}
