// Stand-in for namespaces of another version of the API that files of 001 import with `using` but use
// nothing from: declared empty so the imports resolve.

namespace MapiBaseTypes { }
namespace Pelvira.ObjectModel { }
namespace Pelvira.Takeoffs { }
namespace Pelvira.Takeoffs.Symbols { }
namespace Pelvira.DataServices.Realization { }
