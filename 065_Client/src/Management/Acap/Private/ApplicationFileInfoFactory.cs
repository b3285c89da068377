/*
 * Maps an application type to a fixed name, application id, optional download URI and bundled
 * package file name, built from the constants below.
 */
using System;
using Client.Management.Acap.Private.UI;
using Telvonex.Core.Contracts;

namespace Client.Management.Acap.Private
{
    internal static class ApplicationFileInfoFactory
    {
        private const string Vmd3AppName = "VMD3";
        private const string Vmd3FriendlyName = "TELVONEX Video Motion Detection 3";
        private const string Vmd3AppId = "46396";
        private const string Vmd3DownloadUrl = "http://downloads.vendor.example/ftp/pub_soft/applications/acap/VMD3/latest/Video_Motion_Detection_3.eap";
        private const string Vmd3BundledFileName = "TELVONEX_Video_Motion_Detection_3_0-1.eap";

        private const string Vmd2AppName = "VideoMotionDetection";
        private const string Vmd2FriendlyName = "TELVONEX Video Motion Detection 2";
        private const string Vmd2AppId = "8546";
        private const string Vmd2DownloadUrl = "http://downloads.vendor.example/ftp/pub_soft/applications/acap/VMD2/latest/VideoMotionDetection.eap";
        private const string Vmd2BundledFileName = "TELVONEX_Video_Motion_Detection_2_2-0.eap";

        private const string MetadataAppName = "Metadata";
        private const string MetadataFriendlyName = "TELVONEX Video Content Stream 1.0";
        private const string MetadataAppId = "22929";
        private const string MetaDataFileName = "TELVONEX_Video_Content_Stream_ACS_1_0-3_lua.eap";

        public static ApplicationFileInfo GetApplicationFileInfo(ApplicationType appType)
        {
            if (appType == ApplicationType.Vmd2)
            {
                // Vmd2 gets both a download URI and a bundled file name for the package.
                return new ApplicationFileInfo(Vmd2AppName, Vmd2AppId, new Uri(Vmd2DownloadUrl), Vmd2BundledFileName);
            }
            else if (appType == ApplicationType.Metadata)
            {
                // Metadata has no download URI, so callers receive null for DownloadUrl and rely
                // only on the bundled file name.
                return new ApplicationFileInfo(MetadataAppName, MetadataAppId, null, bundledFileName: MetaDataFileName);
            }
            else
            {
                // Any other value is treated as a failure: the exception built by
                // Asserter.FailException is thrown here, so the method never returns null.
                var failMsg = "Unexpected application type selected: " + appType;
                throw Asserter.FailException(failMsg);
            }
        }
    }
}
