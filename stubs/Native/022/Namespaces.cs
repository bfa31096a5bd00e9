// Stand-in for namespaces of the native product that files of 022 import with `using` but that hold
// nothing this repo builds: declared empty so the imports resolve.
namespace Pelvira.Polynom { }
namespace Pelvira.Architecture.Operations { }
namespace Pelvira.UtilityServices { }
namespace Pelvira.ObjectInterfaces { }
namespace Pelvira.DrawingObjects { }
namespace Pelvira.Architecture.SlabDialog { }
namespace Pelvira.DynamicProperties { }
namespace Pelvira.Extensions { }
namespace Pelvira.ServicesImplementation { }
namespace Pelvira.Properties.Editing { }
namespace Renlelia.GUI.Controls.McsPropertyGrid.Editors.TextEditors { }
namespace Pelvira.Architecture.Controls.Selector { }
