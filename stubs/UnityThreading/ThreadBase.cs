/*
 * Stand-in for UnityThreading's ThreadBase: a background thread that runs Do. When Do returns an
 * enumerator, the thread steps through it until it ends or exitEvent is set, and a Task that it
 * yields is waited for before the next step.
 */
using System.Collections;
using System.Threading;

namespace UnityThreading
{
    public abstract class ThreadBase
    {
        #region Fields

        private readonly string threadName;
        // The dispatcher of the thread that made this one (null when it had none).
        protected readonly Dispatcher targetDispatcher;
        protected readonly ManualResetEvent exitEvent = new ManualResetEvent(false);
        private Thread thread;

        #endregion

        #region Constructors

        protected ThreadBase(string threadName, Dispatcher targetDispatcher, bool autoStartThread)
        {
            this.threadName = threadName;
            this.targetDispatcher = targetDispatcher;
            if (autoStartThread)
                this.Start();
        }

        #endregion

        public void Start()
        {
            this.thread = new Thread(this.Run);
            this.thread.Name = this.threadName;
            this.thread.IsBackground = true;
            this.thread.Start();
        }

        protected abstract IEnumerator Do();

        private void Run()
        {
            IEnumerator steps = this.Do();
            if (steps == null)
                return;
            while (!this.exitEvent.WaitOne(0) && steps.MoveNext())
            {
                Task task = steps.Current as Task;
                if (task != null)
                    WaitHandle.WaitAny(new WaitHandle[] { this.exitEvent, task.EndedEvent });
            }
        }
    }
}
