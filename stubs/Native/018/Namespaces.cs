// Stand-in for the namespace of the Pelvira API that 018's NetGeomExtMain names and that holds no
// type in this build of the API (brilelio): declared empty so the directive resolves.
namespace Pelvira.AddInAplication { }
