using System.Diagnostics;
using System.Threading;

namespace BaseFunction
{
    /// <summary>
    /// Lazily created singleton for sleeping and for a millisecond tick count.
    /// </summary>
    public class BaseSleep
    {
        private static BaseSleep obj = null;
        private Stopwatch watch;
        private BaseSleep()
        {
            watch = Stopwatch.StartNew();
        }
        public static BaseSleep Instance
        {
            get
            {
                if (obj == null)
                    obj = new BaseSleep();
                return obj;
            }
        }
        public void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
        /// <summary>
        /// Milliseconds since the singleton was made.
        /// </summary>
        public double GetTickCount()
        {
            return watch.Elapsed.TotalMilliseconds;
        }
    }
}
