/*
 * Reports whether WPF can render in hardware with pixel shader 3.0 support. The answer is computed
 * lazily on first read of the property and then cached. The static constructor creates the Lazy
 * and subscribes to RenderCapability.TierChanged. On a tier change the handler replaces the Lazy,
 * so the next read evaluates the capability again and logs it.
 */
namespace Client.Common.OS
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    using CA.Core.OS;

    using Telvonex.Core.Logging;

    public static class RenderCapabilityService
    {
        /// <summary>
        /// Lazy cannot be reset, so a tier change swaps in a new instance instead of clearing the
        /// cached value.
        /// </summary>
        private static Lazy<bool> isHardwareRenderingSupported;

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "Static constructor needed to hook up event")]
        static RenderCapabilityService()
        {
            isHardwareRenderingSupported = new Lazy<bool>(HardwareAndShaderVersionSupported);

            RenderCapability.TierChanged += RenderCapabilityTierChanged;
        }

        public static bool IsHardwareAndShaderVersionSupported => isHardwareRenderingSupported.Value;

        private static void RenderCapabilityTierChanged(object sender, EventArgs e)
        {
            Log.Info("Render capability tier changed");
            isHardwareRenderingSupported = new Lazy<bool>(HardwareAndShaderVersionSupported);
        }

        private static bool HardwareAndShaderVersionSupported()
        {
            // RenderCapability.Tier keeps the rendering tier in its high word, so shifting by 16
            // gives 0, 1 or 2; a raw value of 0x00020000 becomes 2.
            var renderCapabilityTier =
                RenderCapability.Tier >> 16;

            var pixelShader3Supported = RenderCapability.IsPixelShaderVersionSupported(3, 0);

            // Both conditions must hold: tier 2 with shader 3.0 gives true, while tier 1 with
            // shader 3.0 still gives false.
            var hardwareAndShaderVersionSupported = renderCapabilityTier >= 2 && pixelShader3Supported;

            Log.Info(
                "Hardware rendering supported {0}, renderTier={1}, pixel shader 3 supported={2}",
                hardwareAndShaderVersionSupported,
                renderCapabilityTier,
                pixelShader3Supported);

            return hardwareAndShaderVersionSupported;
        }
    }
}
