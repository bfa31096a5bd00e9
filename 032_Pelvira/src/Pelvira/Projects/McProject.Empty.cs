using Pelvira.Globals;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.PointerObjects;
using Pelvira.CSharpAdapters;
using Pelvira.Objects;

using Pelvira.Internal.Common;
using Pelvira.Internal.License;

namespace Pelvira.Projects
{
}
