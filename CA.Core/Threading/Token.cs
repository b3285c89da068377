using System.Threading;

namespace CA.Core.Threading
{
    /// <summary>A one-time token: the first TryTake gets it, every later one (on any thread) does not.</summary>
    public class Token
    {
        private int taken;

        public bool TryTake()
        {
            return Interlocked.Exchange(ref taken, 1) == 0;
        }

        /// <summary>Gives the token back so it can be taken again; false when it was not taken.</summary>
        public bool TryRelease()
        {
            return Interlocked.Exchange(ref taken, 0) == 1;
        }
    }
}
