/*
 * Turns an icon image found by model name into a frozen WPF BitmapImage. TryGetIconBitmap rejects
 * a null or empty name, asks IIconFinder for a System.Drawing image, disposes it once converted,
 * and succeeds only when a bitmap was produced. ToBitmapImage round-trips the image through an
 * in-memory PNG and then calls UISafeRunner.EnsureSafeThreadPoolAccess with the dispatcher
 * service, whether decoding succeeded or threw.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Telvonex.Core.Contracts;
using Telvonex.UI.PIAIcons;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.UIHelpers;
using Image = System.Drawing.Image;

namespace Client.Common.PiaIcon;

public class PiaIconService : IPiaIconService
{
    private readonly IIconFinder iconFinder;

    [NotNull]
    private readonly IDispatcherService dispatcherService;

    public PiaIconService(IIconFinder iconFinder, [NotNull] IDispatcherService dispatcherService)
    {
        this.iconFinder = iconFinder;
        this.dispatcherService = dispatcherService;
    }

    public bool TryGetIconBitmap(string modelName, out BitmapImage iconBitmap)
    {
        iconBitmap = null;

        if (string.IsNullOrEmpty(modelName) || !iconFinder.TryGetIcon(modelName, out var icon))
        {
            return false;
        }

        using (icon)
        {
            iconBitmap = ToBitmapImage(icon);
        }

        return iconBitmap != null;
    }

    private BitmapImage ToBitmapImage(Image image)
    {
        if (image == null)
        {
            return null;
        }

        using (var memory = new MemoryStream())
        {
            image.Save(memory, ImageFormat.Png);
            // Rewinds after Save; otherwise the decoder would start at the end of the stream and
            // find no data.
            memory.Position = 0;

            try
            {
                var result = new BitmapImage();
                result.BeginInit();
                // OnLoad reads the whole stream during EndInit. Without it, decoding would happen
                // later from a MemoryStream that is disposed when this method returns.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = memory;
                result.EndInit();
                // A frozen bitmap is read-only and can be used from threads other than the one
                // that created it.
                result.Freeze();
                return result;
            }
            finally
            {
                UISafeRunner.EnsureSafeThreadPoolAccess(dispatcherService);
            }
        }
    }
}
