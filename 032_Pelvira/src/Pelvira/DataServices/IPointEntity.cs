/*
 * GUID-tagged contract for an entity that reports a single 3D point.
 */
using Pelvira.Geometry;
using System;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [Guid("24F83842-8874-4961-B31D-377B8205A75B")]
    public interface IPointEntity
    {
        Point3d GetEntityPoint();
    }
}
