// Stand-in for namespaces of the native product that files of 008 (McSpec) import with `using` but
// that hold nothing this repo builds: declared empty so the imports resolve.

namespace Pelvira.Utility { }
namespace Pelvira.Custom { }
namespace Pelvira.CustomStandardProperties { }
namespace Pelvira.DocumentManagement { }
namespace Pelvira.Model { }
namespace Pelvira.Properties { }
namespace Pelvira.Symbols.Reports { }
namespace Pelvira.Symbols.Specification.PM { }
namespace Pelvira.Symbols.Specification.Tree { }
namespace Pelvira.TransactionServices { }
namespace Pelvira.TypedValues { }
namespace Pelvira.Wpf.ThemesSupport { }
namespace Pelvira.Wpf.Views { }
namespace Pelvira.Wpf.ViewModels.Inspector { }
namespace Pelvira.Wpf.ViewModels.Windows { }
namespace McPropertyEditor { }
namespace PelviraLib { }
namespace McSpec.Properties { }
namespace Pelvira.Properties.UITypeEditors { }
namespace Pelvira.Utility.Conditions { }
