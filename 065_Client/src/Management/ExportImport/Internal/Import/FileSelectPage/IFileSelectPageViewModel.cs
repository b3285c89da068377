/*
 * A wizard page over WizardDataRoot that raises browse and pass phrase events, holds a settable
 * file read status, and updates the shown file name.
 */
using System;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;

namespace Client.Management.ExportImport.Internal.Import.FileSelectPage
{
    internal interface IFileSelectPageViewModel : IWizardPage<WizardDataRoot>
    {
        event EventHandler<BrowseFileEventArgs> OnBrowseFile;
        event EventHandler<PassPhraseEventArgs> OnPassPhraseEntered;

        FileReadStatus FileReadStatus { get; set; }

        void UpdateFileNameText(string fileName);
    }
}
