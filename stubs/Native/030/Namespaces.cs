// Stand-in for namespaces of the Pelvira API that 030's using directives name and that hold no
// type in this build of the API (brilelio): declared empty so the directives resolve.
namespace Pelvira.Topology { }
namespace Pelvira.Symbology { }
namespace Pelvira.Graphics.Colors { }
namespace Pelvira.Geometry.ExGeometry { }
namespace Pelvira.Symbols.Primitives { }
namespace Pelvira.Mc3D.Topology { }
namespace Pelvira.Drawing.Ribbon { }
namespace Pelvira.GeometryExternalApi { }
namespace Pelvira.DatabaseServices.StandardObjects.Linear { }
