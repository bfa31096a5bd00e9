using System.Security;

using Pelvira;
using Pelvira.Globals;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.Objects;
using Pelvira.DatabaseServices;
using Pelvira.PanelCalculator;
using Pelvira.Internal.Common;

namespace Pelvira.Objects
{
}
