// Stand-in for namespaces of the native product that files of 022 import with `using` but that hold
// nothing this repo builds: declared empty so the imports resolve.
namespace Pelvira.Polynom { }
namespace Pelvira.Architecture.Operations { }
namespace Pelvira.UtilityServices { }
namespace Pelvira.ObjectInterfaces { }
namespace Pelvira.DrawingObjects { }
