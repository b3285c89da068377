/*
 * Interlocked.Exchange makes IsFirst true for exactly one read across all threads; every read
 * marks the guard as checked.
 */
namespace CollectorService.Common;

internal class FirstCheckGuard
{
    private const int IsNotChecked = 0;
    private const int IsChecked = 1;

    private int state = IsNotChecked;

    public bool IsFirst => Interlocked.Exchange(ref this.state, IsChecked) == IsNotChecked;
}
