// The sub-namespaces the files name in their usings that hold no type of their own in this build.
namespace PeldeNor.CommandFunctions { }
namespace PeldeNor.AnimationCore.AnimationUI { }
namespace Pelvira.Serializers { }
namespace Pelvira.Symbols.Hole { }
namespace Pelvira.Symbols.HoleSystem { }
namespace Pelvira.Symbol3D { }
namespace PeldeNor.wpfUI.CmdLogic { }
namespace PeldeNor.wpfUI.Models { }
namespace PeldeNor.wpfUI.Windows { }
namespace Pelvira.Core { }
namespace Pelvira.Mc3D.Enums { }
namespace Renlelia.DocData { }
