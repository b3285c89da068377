/*
 * Sound choices: none, a beep, or a custom file.
 */
namespace Client.Common.Sound
{
    public enum SoundType
    {
        NoSound,
        Beep,
        CustomFile
    }
}
