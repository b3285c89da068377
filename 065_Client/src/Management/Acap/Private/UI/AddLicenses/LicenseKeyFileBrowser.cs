/*
 * Shows a multi-select open-file dialog filtered to .key and .xml files, with an all-files option,
 * and returns the chosen paths. A dismissed dialog yields an empty sequence, so callers can
 * iterate the result without a null check.
 */
using CA.Core.IO;
using System.Collections.Generic;
using System.Linq;

using Telvonex.UI.Mvvm;

using CA.Core.FileSystem;
using CA.Core.Properties;

using Client.Properties;

using WindowsClientApi.Common;

namespace Client.Management.Acap.Private.UI.AddLicenses
{
    internal class LicenseKeyFileBrowser : ILicenseKeyFileBrowser
    {
        private readonly IViewService viewService;

        public LicenseKeyFileBrowser(IViewService viewService)
        {
            this.viewService = viewService;
        }

        public IEnumerable<string> RetrieveLicenses(IViewModelBase owner, string initialDirectory)
        {
            var settings = new OpenFileDialogSettings
            {
                Title = Resources.AddLicensesControlViewModel_SelectLicenseKey,
                DefaultExt = ".key",
                Filter = Resources.AddLicensesControlViewModel_LicenseKeyFileFilter + "|*.key;*.xml|" + Resources.FileFilter_All_Files + "|*.*",
                CheckFileExists = true,
                InitialDirectory = PathUtilities.GetSafePath(initialDirectory),
                MultipleSelect = true,
            };

            // ShowOpenFileDialog returns a nullable bool; only true counts as confirmation, while
            // false and null both give no files.
            if (viewService.ShowOpenFileDialog(owner, settings) == true)
            {
                return settings.FileNames;
            }

            return Enumerable.Empty<string>();
        }
    }
}
