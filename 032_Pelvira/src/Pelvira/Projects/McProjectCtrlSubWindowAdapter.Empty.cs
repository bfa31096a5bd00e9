using Pelvira.Geometry;
using Pelvira.Internal.Common;
using Pelvira.Internal.Windows;

namespace Pelvira.Projects
{
}
