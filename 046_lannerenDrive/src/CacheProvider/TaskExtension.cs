/*
 * Blocks until a task finishes and returns its result, treating cancellation as a normal end: the
 * generic form yields default, and the other simply returns.
 */
using System.Threading.Tasks;

namespace lanneren.Drive.CacheProvider
{
    public static class TaskExtension
    {
        public static TResult RunSync<TResult>(this Task<TResult> task)
        {
            try
            {
                var awaiter = task.GetAwaiter();
                // GetResult rethrows the task's own exception rather than an AggregateException.
                return awaiter.GetResult();
            }
            catch (TaskCanceledException)
            {
                return default;
            }
        }

        public static void RunSync(this Task task)
        {
            try
            {
                task.GetAwaiter().GetResult();
            }
            catch (TaskCanceledException)
            {

            }
        }
    }
}
