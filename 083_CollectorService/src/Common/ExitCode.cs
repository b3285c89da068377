/*
 * Process exit codes: 0 success, 1 general error, 2 startup error.
 */
namespace CollectorService.Common;

internal class ExitCode
{
    public static int Success => 0;
    public static int GeneralError => 1;
    public static int StartUpError => 2;
}
