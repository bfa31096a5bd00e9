// Namespaces the files import that hold nothing the built files use (other versions of the
// product kept their types there); declared so the using directives stand.
namespace Pelvira.AttributeHolders { }
namespace Pelvira.Attributes { }
namespace Pelvira.Constraints { }
namespace Pelvira.Datalinks { }
namespace Pelvira.DatabaseServices.Symbols { }
namespace Pelvira.FastaenerLibraryApi { }
namespace Pelvira.Geometry.Constraints { }
namespace Pelvira.Mc3D.Depr { }
namespace Pelvira.Mc3D.FuncTree { }
namespace Pelvira.McAD.MCADServices { }
namespace Pelvira.Swap { }
namespace Pelvira.Symbology { }
namespace Pelvira.Symbols.Details { }
namespace Pelvira.Symbols.Params { }
namespace Pelvira.UI { }
namespace System.Ribbon { }
namespace Pelvira.DynamicBlocks { }
namespace Pelvira.ExchangeServices.Ifc { }
namespace Pelvira.ObjectInteraction { }
namespace Pelvira_DevelopTest { }
namespace mctest { }
namespace System.Text.Json { }
