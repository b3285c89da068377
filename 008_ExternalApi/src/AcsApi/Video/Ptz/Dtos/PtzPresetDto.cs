/*
 * One PTZ preset, with a numeric id, a display name and a token string.
 */
namespace ExternalApi.AcsApi.Video.Ptz.Dtos
{
    public class PtzPresetDto
    {
        public PtzPresetDto(int id, string name, string token)
        {
            Id = id;
            Name = name;
            Token = token;
        }

        public int Id { get; }
        public string Name { get; }
        public string Token { get; }
    }
}
