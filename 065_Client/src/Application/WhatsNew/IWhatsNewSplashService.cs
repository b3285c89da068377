namespace Client.Application.WhatsNew
{
    /// <summary>
    /// Shows the "What's new" splash screen.
    /// </summary>
    public interface IWhatsNewSplashService
    {
        /// <summary>
        /// True while the splash screen is shown.
        /// </summary>
        bool IsSplashOpen { get; }

        /// <summary>
        /// Check IsSplashOpen first, so the splash is not opened twice.
        /// </summary>
        void Show();
    }
}
