/*
 * Runs one callback as the work of a ThreadBase and passes the callback its own thread object.
 * Unless autoStartThread is false, the constructor calls Start at once.
 */
using System.Collections;
using System;

namespace UnityThreading
{
    public sealed class ActionThread : ThreadBase
    {
        #region Fields

        private Action<ActionThread> action;

        #endregion

        #region Constructors

        public ActionThread(Action<ActionThread> action)
            : this(action, true)
        {
        }

        public ActionThread(Action<ActionThread> action, bool autoStartThread)
            : base("ActionThread", Dispatcher.Current, false)
        {
            this.action = action;
            if (autoStartThread)
                this.Start();
        }

        #endregion

        protected override IEnumerator Do()
        {
            this.action(this);
            // Do returns no enumerator here, so the callback finishes all its work before Do
            // returns.
            return null;
        }
    }
}
