/*
 * Stand-in for UnityThreading's Dispatcher: the task queue of the thread that created it, which
 * that thread runs (UnityThreadHelper runs the main thread's each frame). Dispatcher.Current is the
 * calling thread's own dispatcher.
 */
using System;
using System.Threading;

namespace UnityThreading
{
    public class Dispatcher : DispatcherBase
    {
        #region Fields

        [ThreadStatic]
        private static Dispatcher currentDispatcher;

        private readonly Thread ownerThread;

        #endregion

        #region Constructors

        public Dispatcher()
        {
            this.ownerThread = Thread.CurrentThread;
            currentDispatcher = this;
        }

        #endregion

        public static Dispatcher Current
        {
            get
            {
                if (currentDispatcher == null)
                    throw new InvalidOperationException("No Dispatcher found for the current thread.");
                return currentDispatcher;
            }
        }

        public static Dispatcher CurrentNoThrow
        {
            get { return currentDispatcher; }
        }

        protected override void CheckAccessLimitation()
        {
            if (Thread.CurrentThread != this.ownerThread)
                throw new InvalidOperationException("A Dispatcher's tasks run only on the thread that created it.");
        }
    }
}
