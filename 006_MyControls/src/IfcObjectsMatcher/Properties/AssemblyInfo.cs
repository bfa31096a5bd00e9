using System.Runtime.CompilerServices;

// The matcher's dialog and adapters are internal to the library; its tests reach them.
[assembly: InternalsVisibleTo("MyControls.Tests")]
