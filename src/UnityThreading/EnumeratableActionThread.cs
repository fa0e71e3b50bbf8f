/*
 * Runs a caller-supplied function as the work of a ThreadBase and passes that function the thread.
 * The IEnumerator the function returns becomes the result of Do. Unless autoStartThread is false,
 * the constructor calls Start.
 */
using System.Collections;
using System;

namespace UnityThreading
{
    public sealed class EnumeratableActionThread : ThreadBase
    {
        #region Fields

        private Func<ThreadBase, IEnumerator> enumeratableAction;

        #endregion

        #region Constructors

        public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction)
            : this(enumeratableAction, true)
        {
        }

        public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction, bool autoStartThread)
            : base("EnumeratableActionThread", Dispatcher.Current, false)
        {
            this.enumeratableAction = enumeratableAction;
            if (autoStartThread)
                this.Start();
        }

        #endregion

        protected override IEnumerator Do()
        {
            // The function runs only when Do is called, not in the constructor, so its setup code
            // runs on the thread's schedule.
            return this.enumeratableAction(this);
        }
    }
}
