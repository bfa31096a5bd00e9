using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("VelveNix.Tests")]
