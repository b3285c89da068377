using System;

namespace Client.Common.UI
{
    /// <summary>
    /// Runs an action again when it throws, up to a number of attempts.
    /// </summary>
    public static class ActionRepeater
    {
        /// <summary>
        /// onRetry runs after each failed attempt but the last; the last attempt's exception reaches
        /// the caller.
        /// </summary>
        public static void RetryOnException(int attempts, Action action, Action onRetry)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception) when (attempt < attempts)
                {
                    onRetry?.Invoke();
                }
            }
        }
    }
}
