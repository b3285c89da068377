namespace Client.Management.ExportImport.Internal.Export
{
    /// <summary>
    /// A "constant" settings class to be used for enabling or disabling encryption software feature
    /// </summary>
    /// 
    /// <seealso cref="ConfigurationSoftwareSettings"/>
    /// <seealso cref="ExportInfo_v2"/>

    internal static class EncryptionSoftwareSettings
    {
        /// <summary>
        /// Compile-time switches; with EnableEncryption false the passphrase UI is hidden and
        /// EncryptAsDefault has no effect.
        /// </summary>
        public static bool EnableEncryption =>
            false;

        public static bool ShowWarningPopupWhenEncryptionCheckboxIsUnChecked =>
            true;

        public static bool EncryptAsDefault =>
            true;
    }
}
