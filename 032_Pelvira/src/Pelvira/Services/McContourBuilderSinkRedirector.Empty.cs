using System.Security;

using Pelvira.Internal.Common;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Globals;

namespace Pelvira.Services
{
}
