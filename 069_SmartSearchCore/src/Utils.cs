/*
 * Deletes a directory tree, retrying while deletion fails with an IOException.
 */
namespace SmartSearchCore
{
    using System.IO;

    public class Utils
    {
        public static void TryDeleteDirectory<T>(string directory, ILogger<T> logger)
        {
            logger.LogInformation("Delete: " + directory);

            if (!Directory.Exists(directory))
            {
                logger.LogDebug($"Nothing to delete");
                return;
            }

            // i counts failures. An IOException while i is 0 to 5 waits one second and retries;
            // the seventh rethrows. That allows up to seven attempts over about six seconds. Other
            // exception types, such as UnauthorizedAccessException, propagate at once.
            var i = 0;
            while (true)
            {
                try
                {
                    Directory.Delete(directory, true);
                }
                catch (IOException e)
                {
                    if (i++ > 5)
                    {
                        throw;
                    }

                    logger.LogWarning($"Failed to delete directory: {e.Message}. Retrying...");
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }

                break;
            }
        }
    }
}
