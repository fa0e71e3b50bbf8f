/*
 * Stand-in for UnityThreading's DispatcherBase: a queue of tasks that any thread may add to and
 * that only the dispatcher's own threads run, each task once, in the order added.
 */
using System;
using System.Collections.Generic;
using System.Threading;

// NullDispatcher, in the game's assembly, overrides AddTask and runs Task.DoInternal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PuzzleGame")]

namespace UnityThreading
{
    public abstract class DispatcherBase
    {
        #region Fields

        private readonly Queue<Task> taskQueue = new Queue<Task>();
        // Set while the queue holds tasks, so that idle worker threads can wait on it.
        internal readonly ManualResetEvent dataEvent = new ManualResetEvent(false);

        #endregion

        public Task Dispatch(Action action)
        {
            Task task = Task.Create(action);
            this.AddTask(task);
            return task;
        }

        public Task<T> Dispatch<T>(Func<T> function)
        {
            Task<T> task = new Task<T>(function);
            this.AddTask(task);
            return task;
        }

        internal virtual void AddTask(Task task)
        {
            lock (this.taskQueue)
            {
                this.taskQueue.Enqueue(task);
                this.dataEvent.Set();
            }
        }

        /// <summary>
        /// Runs the tasks queued when the call begins; tasks that they dispatch here wait for the
        /// next call.
        /// </summary>
        internal void ProcessTasks()
        {
            this.CheckAccessLimitation();
            int count;
            lock (this.taskQueue)
                count = this.taskQueue.Count;
            for (int i = 0; i < count; i++)
            {
                Task task;
                lock (this.taskQueue)
                {
                    if (this.taskQueue.Count == 0)
                        return;
                    task = this.taskQueue.Dequeue();
                    if (this.taskQueue.Count == 0)
                        this.dataEvent.Reset();
                }
                task.DoInternal();
            }
        }

        /// <summary>
        /// Throws unless the calling thread may run this dispatcher's tasks.
        /// </summary>
        protected abstract void CheckAccessLimitation();
    }
}
