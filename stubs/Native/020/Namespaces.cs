// Stand-in for namespaces of the native product that 020's TestTool.cs and CommandLine.cs import with `using` but
// that hold nothing this repo builds: declared empty so the imports resolve.

namespace Pelvira.AXModel { }
namespace Pelvira.DatabaseServices.Mc3D { }
namespace Pelvira.Editor.Tools { }
namespace Pelvira.GraphicsInterface { }
namespace Pelvira.InformationSystemServices.Data { }
namespace Pelvira.ObjectService.Shell { }
namespace Pelvira.PluginsPacks { }
namespace Pelvira.Statistics.Base { }
namespace Pelvira.Statistics.Fields { }
namespace Pelvira.Statistics.Rows { }
