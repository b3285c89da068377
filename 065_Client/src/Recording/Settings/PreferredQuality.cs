/*
 * Lists the two preferred quality choices: highest and lowest.
 */
namespace Client.Recording.Settings
{
    public enum PreferredQuality
    {
        Highest,
        Lowest,
    }
}
