/*
 * Contract, tagged with a fixed GUID for COM, for area objects: boundary polylines, ids of
 * contained objects, and a cut by a contour that returns success.
 */
using Pelvira.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    [Guid("5A34FFCA-1541-409B-B9FB-F92B5972D25E")]
    public interface IAreaObject
    {
        List<Polyline3d> GetArea();
        List<Pelvira.McObjectId> GetInsideObjects();
        bool Cut(Polyline3d contour, bool bInside);
    }
}
