/*
 * Guards operations behind a boolean flag, turning a false flag into a not-implemented fault whose
 * reason names the calling member.
 */
namespace Telvonex.CameraStationApi.WebServiceFacades.Common
{
    using System.Runtime.CompilerServices;
    using Telvonex.CameraStationApi.WebServiceFacades.Error;

    internal class FeatureToggleHelper
    {
        /// <summary>
        /// The compiler fills functionName with the caller's member name, so callers pass only the
        /// flag.
        /// </summary>
        internal static void ThrowIfFeatureToggled(bool isFeatureToggled, [CallerMemberName] string functionName = "")
        {
            if (!isFeatureToggled)
            {
                throw CameraStationFaultException.OperationNotImplemented($"{functionName} has been deprecated. Contact PRIRORIO support for help at https://support.example/helpdesk");
            }
        }
    }
}
