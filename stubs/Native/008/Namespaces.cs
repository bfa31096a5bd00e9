// Stand-in for namespaces of the native product that files of 008 (McSpec) import with `using` but
// that hold nothing this repo builds: declared empty so the imports resolve.

namespace Pelvira.Utility { }
