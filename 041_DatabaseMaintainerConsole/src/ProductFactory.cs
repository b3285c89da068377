/*
 * Maps a ProductType value to its concrete product, so Program depends only on ITelvonexProduct.
 */
using System.IO;

namespace DatabaseMaintainerConsole;

using System;
using Private;

internal static class ProductFactory
{
    private static readonly string TelvonexApplicationDataDirectory =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Example Vendor");

    public static ITelvonexProduct CreateTelvonexProduct(ProductType productType)
    {
        switch (productType)
        {
            // Acs is the only supported value; any other value, such as an out-of-range cast
            // integer, throws NotSupportedException.
            case ProductType.Acs:
                return new PribeVo();
            default:
                throw new NotSupportedException();
        }
    }
}
