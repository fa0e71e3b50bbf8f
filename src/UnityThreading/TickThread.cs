/*
 * Calls an action over and over until the inherited exitEvent is signalled. After each call it
 * sleeps for up to tickLengthInMilliseconds. So the real period is the action's run time plus the
 * tick length.
 */
using System.Threading;
using System.Collections;
using System;

namespace UnityThreading
{
    public sealed class TickThread : ThreadBase
    {
        #region Fields

        private Action action;
        private int tickLengthInMilliseconds;
        ManualResetEvent tickEvent = new ManualResetEvent(false);

        #endregion

        #region Constructors

        public TickThread(Action action, int tickLengthInMilliseconds)
            : this(action, tickLengthInMilliseconds, true)
        {
        }

        public TickThread(Action action, int tickLengthInMilliseconds, bool autoStartThread)
            : base("TickThread", Dispatcher.CurrentNoThrow, false)
        {
            this.tickLengthInMilliseconds = tickLengthInMilliseconds;
            this.action = action;
            if (autoStartThread)
                this.Start();
        }

        #endregion

        protected override IEnumerator Do()
        {
            // The zero-millisecond check does not block. If exit is already signalled before the
            // first pass, the action never runs.
            while (!this.exitEvent.InterWaitOne(0))
            {
                this.action();
                // WaitAny returns 0 when exitEvent fires, 1 when tickEvent fires, and
                // WaitHandle.WaitTimeout when the tick length runs out. A tick length of 0 makes
                // the loop spin without pausing, and -1 waits with no limit.
                int index = WaitHandle.WaitAny(new System.Threading.WaitHandle[] { this.exitEvent, this.tickEvent }, this.tickLengthInMilliseconds);
                if (index == 0)
                    break;
            }
            return null;
        }
    }
}
