/*
 * Carries the passphrase typed into the wizard to the OnPassPhraseEntered handlers.
 */
using System;

namespace Client.Management.ExportImport.Internal.Import
{
    public class PassPhraseEventArgs : EventArgs
    {
        public PassPhraseEventArgs(string passPhrase)
        {
            PassPhrase = passPhrase;
        }

        public string PassPhrase { get; }
    }
}
