/*
 * Extension methods that turn an Action or Func into a UnityThreading task. RunAsync dispatches it
 * to the helper's shared task distributor or to a given one, while AsTask only wraps it without
 * dispatching.
 */
using System;

namespace UnityThreading
{
    public static class ActionExtension
    {
        public static Task RunAsync (this Action that)
        {
            return RunAsync (that, UnityThreadHelper.TaskDistributor);
        }

        public static Task RunAsync (this Action that, TaskDistributor target)
        {
            return target.Dispatch (that);
        }

        public static Task AsTask (this Action that)
        {
            return Task.Create (that);
        }


        public static Task<T> RunAsync<T> (this Func<T> that)
        {
            return RunAsync<T> (that, UnityThreadHelper.TaskDistributor);
        }

        public static Task<T> RunAsync<T> (this Func<T> that, TaskDistributor target)
        {
            return target.Dispatch (that);
        }

        public static Task<T> AsTask<T> (this Func<T> that)
        {
            return new Task<T> (that);
        }
    }
}
