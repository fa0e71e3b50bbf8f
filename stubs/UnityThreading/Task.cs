/*
 * Stand-in for UnityThreading's Task and Task<T>: one piece of work that a dispatcher runs once.
 * Whoever waits on it is released when the work has run, whether it finished or threw; an
 * exception is logged.
 */
using System;
using System.Threading;

namespace UnityThreading
{
    public class Task
    {
        #region Fields

        private Action action;
        private readonly ManualResetEvent endedEvent = new ManualResetEvent(false);

        #endregion

        #region Constructors

        protected Task()
        {
        }

        private Task(Action action)
        {
            this.action = action;
        }

        #endregion

        public static Task Create(Action action)
        {
            return new Task(action);
        }

        internal ManualResetEvent EndedEvent
        {
            get { return this.endedEvent; }
        }

        public void Wait()
        {
            this.endedEvent.WaitOne();
        }

        protected virtual void Do()
        {
            this.action();
        }

        internal void DoInternal()
        {
            try
            {
                this.Do();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            this.endedEvent.Set();
        }
    }

    public class Task<T> : Task
    {
        #region Fields

        private Func<T> function;

        #endregion

        #region Constructors

        public Task(Func<T> function)
        {
            this.function = function;
        }

        #endregion

        protected override void Do()
        {
            this.function();
        }
    }
}
