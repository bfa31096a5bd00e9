/*
 * Builds a C3D placement from an entity's coordinate-system matrix, which GetECS returns and ToC3d
 * converts for the MbPlacement3D constructor.
 */
using System;
using Pelvira.DatabaseServices;
using BelneNor;

namespace VelleVel.Extensions
{
    static class McEntityExtansion
    {
        public static MbPlacement3D GetPlacementC3d(this McEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => entity));
            }
            entity.GetECS(out Pelvira.Geometry.Matrix3d tran);

            return new MbPlacement3D(tran.ToC3d());
        }
    }
}
