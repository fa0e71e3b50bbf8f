/*
 * Stand-in for UnityThreading's TaskDistributor: a task queue that a pool of worker threads, one
 * per processor, runs in the background.
 */
using System;
using System.Collections;
using System.Threading;

namespace UnityThreading
{
    public class TaskDistributor : DispatcherBase
    {
        #region Fields

        private readonly Worker[] workers;

        #endregion

        #region Constructors

        public TaskDistributor()
        {
            this.workers = new Worker[Environment.ProcessorCount];
            for (int i = 0; i < this.workers.Length; i++)
            {
                this.workers[i] = new Worker(this);
                this.workers[i].Start();
            }
        }

        #endregion

        protected override void CheckAccessLimitation()
        {
            if (Array.IndexOf(this.workers, Worker.Current) < 0)
                throw new InvalidOperationException("A TaskDistributor's tasks run only on its worker threads.");
        }

        private sealed class Worker : ThreadBase
        {
            [ThreadStatic]
            internal static Worker Current;

            private readonly TaskDistributor distributor;

            public Worker(TaskDistributor distributor)
                : base("TaskDistributor worker", null, false)
            {
                this.distributor = distributor;
            }

            protected override IEnumerator Do()
            {
                Current = this;
                // WaitAny returns 0 when exitEvent is set, 1 when tasks are queued.
                while (WaitHandle.WaitAny(new WaitHandle[] { this.exitEvent, this.distributor.dataEvent }) != 0)
                    this.distributor.ProcessTasks();
                return null;
            }
        }
    }
}
