/*
 * Per-item sequence settings: an optional display duration, a PTZ preset token and a digital PTZ
 * preset name, a quality level and a nested view.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class SequenceLayoutParametersDto
    {
        public int? DisplayDuration { get; set; }
        public string PtzPresetToken { get; set; }
        public string QualityLevel { get; set; }
        public string DigitalPtzPresetName { get; set; }
        public ViewDto ViewToBeAdded { get; set; }
    }
}
