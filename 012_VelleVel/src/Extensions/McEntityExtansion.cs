using System;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using BelneNor;
using static Pelvira.Util;

namespace VelleVel.Extensions
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
	internal static class McEntityExtansion
	{
		/// <summary>
		/// Вернуть placement3D объекта c3d
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public static MbPlacement3D GetPlacementC3d(this McEntity entity)
		{
			// A null entity throws. Each call builds a new placement from the entity's ECS matrix.
			if (entity == null)
				throw new ArgumentNullException(GetNameOf(() => entity));

			// матрица в МСК
			entity.GetECS(out Matrix3d matrix);
			// матрица перевода из LCS в МСК
			return new MbPlacement3D(SmUtils.ToC3d(matrix));
		}
	}
}
