/*
 * A text box for password entry that keeps the typed characters only inside an Encrypter and shows
 * mask characters. On each user edit it replays the removed and inserted ranges into the
 * encrypter, then publishes the encrypter's EncryptedString through EncryptedPassword, which binds
 * two-way by default. It then overwrites Text with one mask character per symbol and restores the
 * caret and selection. A flag stops the text change it makes itself from being processed again.
 */
using System.Windows;
using Telvonex.Core;
using Telvonex.Net.RamObfuscation;
using System;
using System.Windows.Controls;

namespace Client.Common.RamPasswordEncryption
{
    public class TextBoxEncrypted : TextBox
    {
        public static readonly DependencyProperty EncryptedPasswordProperty = DependencyProperty.Register(
            nameof(EncryptedPassword), typeof(string), typeof(TextBoxEncrypted), new FrameworkPropertyMetadata()
            {
                BindsTwoWayByDefault = true,
            });

        private Encrypter encrypter;
        /// <summary>
        /// Setting Text inside OnTextChanged raises OnTextChanged again, and this flag makes that
        /// nested call do nothing.
        /// </summary>
        private bool ongoingSelfTextChange;

        public TextBoxEncrypted()
        {
            IsUndoEnabled = false;
            CharacterToShow = Convert.ToChar(0x2022);
            Margin = new Thickness(3.0, 0.0, 3.0, 0.0);
        }


        public char CharacterToShow { get; set; }

        public string EncryptedPassword
        {
            get => (string)GetValue(EncryptedPasswordProperty);
            set => SetValue(EncryptedPasswordProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            if (!ongoingSelfTextChange)
            {
                ongoingSelfTextChange = true;

                InitEncrypterIfNotDone();

                foreach (TextChange textChange in e.Changes)
                {
                    // Removals are applied before insertions at the same offset. The offsets line
                    // up with the encrypter's symbol positions because the displayed mask has one
                    // character per stored symbol.
                    if (textChange.RemovedLength > 0)
                    {
                        encrypter.RemoveSymbols(
                            textChange.Offset,
                            textChange.RemovedLength);
                    }

                    if (textChange.AddedLength > 0)
                    {
                        // This reads the real typed characters from Text before the mask
                        // overwrites them below.
                        string addedString =
                            Text.Substring(
                                textChange.Offset,
                                textChange.AddedLength);
                        encrypter.InsertSymbols(
                            textChange.Offset,
                            addedString);
                    }
                }
                EncryptedPassword = encrypter.EncryptedString;

                int selectionStart = SelectionStart;
                int selectionLength = SelectionLength;
                // Five stored symbols become five mask characters. The selection is saved and
                // restored around this because replacing Text moves the caret.
                Text = string.Empty.PadLeft(Text.Length, CharacterToShow);
                SelectionStart = selectionStart;
                SelectionLength = selectionLength;

                ongoingSelfTextChange = false;
            }
        }

        private void InitEncrypterIfNotDone()
        {
            // Created at the first text change, with the public keys from the key manager.
            if (encrypter == null)
            {
                encrypter =
                    new Encrypter(Telvonex.ClientCommunication.Connection.ClientRamEncryption.ClientRamEncryptionPublicKeyManager.PublicKeys);
            }
        }
    }
}
