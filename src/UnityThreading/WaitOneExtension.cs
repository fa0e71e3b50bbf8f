/*
 * Extension methods that wait on a ManualResetEvent with a timeout, always passing false for
 * exitContext.
 */
using System;
using System.Threading;

namespace UnityThreading
{
    public static class WaitOneExtension
    {
        public static bool InterWaitOne(this ManualResetEvent that, int ms)
        {
            // Returns true if the event is set within ms. A negative ms other than -1 throws
            // ArgumentOutOfRangeException.
            return that.WaitOne(ms, false);
        }

        public static bool InterWaitOne(this ManualResetEvent that, TimeSpan duration)
        {
            return that.WaitOne(duration, false);
        }
    }
}
