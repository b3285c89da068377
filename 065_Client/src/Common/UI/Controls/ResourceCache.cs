/*
 * Exposes application images as static properties, each pairing a pack URI in its Resource
 * attribute with a GetResourceImage call on the cache instance.
 */
namespace Client.Common.UI.Controls
{
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.ResourceCache;
    using System.Windows.Media;

    [SingleInstance]
    public class ResourceCache : ResourceCacheBase, IClientResourceCache
    {
        [Resource("pack://application:,,,/Resources/AppIcon.ico")]
        public static ImageSource ApplicationIcon => Instance.GetResourceImage();

        [Resource("pack://application:,,,/Resources/SplashScreenLight.png")]
        public static ImageSource SplashScreenLight => Instance.GetResourceImage();

        [Resource("pack://application:,,,/Resources/SplashScreenDark.png")]
        public static ImageSource SplashScreenDark => Instance.GetResourceImage();

        /// <summary>
        /// Resolved from ServiceLocator on every access rather than stored, so the static image
        /// properties only work once IClientResourceCache is registered in the container.
        /// </summary>
        private static IClientResourceCache Instance => ServiceLocator.Get<IClientResourceCache>();
    }
}
