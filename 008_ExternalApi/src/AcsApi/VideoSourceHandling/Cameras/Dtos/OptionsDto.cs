/*
 * Holds camera options and substitutes empty strings for omitted text and 90 for an omitted
 * retention time, so no property is null.
 */
using System.Runtime.CompilerServices;
using static Telvonex.Core.Text.Txt;

namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class OptionsDto
    {
        public OptionsDto(
            string name = null,
            string description = null,
            int? retentionTime = null,
            string viewToken = null)
        {
            Name = name ?? string.Empty;
            Description = description ?? string.Empty;
            RetentionTime = retentionTime ?? 90;
            ViewToken = viewToken ?? string.Empty;
            // ViewToken is empty whether the token was null or "", so HasViewToken keeps the
            // difference: null gives false, and "" gives true.
            HasViewToken = viewToken != null;
        }

        public string ViewToken { get; }
        public bool HasViewToken { get; }
        public string Name { get; }
        public string Description { get; }
        public int RetentionTime { get; }

        public override string ToString()
        {
            // The quotes make empty strings visible, and HasViewToken is not printed.
            return I($"{nameof(Name)}: '{Name}', {nameof(Description)}: '{Description}', ",
                     $"{nameof(RetentionTime)}: {RetentionTime}, {nameof(ViewToken)}: '{ViewToken}'");
        }
    }
}
