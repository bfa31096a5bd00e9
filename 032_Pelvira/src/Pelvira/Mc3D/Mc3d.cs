using System.Runtime.CompilerServices;

namespace Pelvira.Mc3D
{
}
