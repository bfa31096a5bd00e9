/*
 * GUID-tagged contract for an entity that reports its path as a 3D polyline.
 */
using Pelvira.Geometry;
using System;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [Guid("F6C9CA7E-78A3-4141-BF71-23E1344003F9")]
    public interface IPathEntity
    {
        Polyline3d GetEntityPath();
    }
}
