namespace Telvonex.Core.Threading
{
    /// <summary>Order in which a TaskThrottler starts waiting work; higher starts first.</summary>
    public enum TaskPriority
    {
        Lowest,
        Low,
        BelowNormal,
        Normal,
        High,
    }
}
