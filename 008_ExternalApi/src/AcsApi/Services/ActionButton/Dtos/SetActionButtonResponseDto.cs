/*
 * Carries a single flag, IsButtonSet, as the whole response to setting an action button.
 */
namespace ExternalApi.AcsApi.Services.ActionButton.Dtos
{
    public class SetActionButtonResponseDto
    {
        public SetActionButtonResponseDto(bool isButtonSet)
        {
            IsButtonSet = isButtonSet;
        }

        public bool IsButtonSet { get; }
    }
}
