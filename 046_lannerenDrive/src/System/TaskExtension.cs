using System.Threading.Tasks;

namespace System
{
    /// <summary>
    /// Методы расширения для Task
    /// </summary>
    public static class TaskExtension
    {
        /// <summary>
        /// Синхронный запуск Task и вернуть результат
        /// </summary>
        public static TResult RunSync<TResult>(this Task<TResult> task)
        {
            try
            {
                // Blocks the calling thread. GetResult rethrows the original exception rather than
                // an AggregateException.
                var awaiter = task.GetAwaiter();
                return awaiter.GetResult();
            }
            catch (TaskCanceledException)
            {
                // A cancelled task yields default(TResult), so cancellation looks the same as a
                // null or zero result.
                return default(TResult);
            }
        }

        /// <summary>
        /// Синхронный запуск Task
        /// </summary>
        public static void RunSync(this Task task)
        {
            try
            {
                // Only TaskCanceledException is swallowed. Every other exception propagates to the
                // caller.
                task.GetAwaiter().GetResult();
            }
            catch (TaskCanceledException) { }
        }
    }
}
