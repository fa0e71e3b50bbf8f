/*
 * A dispatcher that runs each added task immediately on the calling thread and skips access
 * checks.
 */
namespace UnityThreading
{
    public class NullDispatcher : DispatcherBase
    {
        public static NullDispatcher Null = new NullDispatcher();

        protected override void CheckAccessLimitation()
        {
        }

        internal override void AddTask(Task task)
        {
            task.DoInternal();
        }
    }
}
