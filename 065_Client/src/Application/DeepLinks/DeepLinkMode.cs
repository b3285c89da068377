/*
 * Values of the mode query parameter that select what a deep link does; the cache service compares
 * them case-sensitively to sort links into the navigational slot or the queue.
 */
namespace Client.Application.DeepLinks
{
    internal class DeepLinkMode
    {
        public const string Live = "live";
        public const string Recording = "recording";
        public const string Playback = "playback";
        public const string Export = "export";
        public const string Component = "component";
        public const string Plugin = "plugin";
        public const string Configuration = "configuration";
        public const string Device = "device";
        public const string Hotkey = "hotkey";
    }
}
