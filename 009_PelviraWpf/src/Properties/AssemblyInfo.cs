using System.Windows;

// The default styles of the templated controls (McCalendarPanel) stand in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// Namespaces the files import that hold nothing the library defines.
namespace Pelvira.Wpf.Commands { }
namespace Pelvira.Wpf.Controls.McGanttChart.Events { }
namespace Pelvira.Wpf.Controls.Core.Converters { }
namespace Pelvira.Wpf.Controls.Core.Utilities { }
namespace Pelvira.Wpf.Controls.Common { }
namespace Pelvira.Wpf.Controls.General { }
namespace Pelvira.Wpf.Controls.DocumentManager { }
namespace Pelvira.Wpf.Controls.PropertyGrid.PropertyGridUtilities { }
namespace Pelvira.Wpf.Controls.PropertyGrid.Editors { }
namespace Pelvira.Wpf.Extensions.Collections { }
namespace Pelvira.Wpf.UiCore { }
namespace Pelvira.Wpf.Documents { }
namespace Pelvira.Wpf.Validations { }
namespace Pelvira.Wpf.ViewModels.Utility { }
namespace Pelvira.Wpf.ManagedNativeBridge { }
namespace Pelvira.Winwpf { }
namespace Pelvira.MacroInterface { }
