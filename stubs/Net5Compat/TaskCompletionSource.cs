// Stands in for the non-generic System.Threading.Tasks.TaskCompletionSource of .NET 5+, absent on net48.
namespace System.Threading.Tasks
{
    public class TaskCompletionSource : TaskCompletionSource<object>
    {
        public TaskCompletionSource() { }
        public TaskCompletionSource(TaskCreationOptions options) : base(options) { }
        public new Task Task => base.Task;
        public bool TrySetResult() => TrySetResult(null);
        public void SetResult() => SetResult(null);
    }
}
