/*
 * A file selection page that takes an entered pass phrase and raises an event to focus and empty
 * the pass phrase.
 */
using System;

namespace Client.Management.ExportImport.Internal.Import.FileSelectPage
{
    internal interface IFileSelectPage
    {
        event EventHandler SetFocusToAndEmptyPassPhrase;

        void PassPhraseEntered(string passPhrase);
    }
}
