using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Pelvira.Geometry;
using Pelvira;
using System.Runtime.Serialization;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Interface является базовым для остальных источников дополнительных примитивов
	/// </summary>
	interface IPelviraShapes : IDisposable, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Both overloads marshal their bool as one byte (U1); crossPoints is an out parameter, so
		/// it is assigned on every normal return.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool intersectBy(LineEnt3d axis, out List<Point3d> crossPoints);
		/// <param name="tol">допуск на совпадение с геометрией</param>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool intersectBy(LineEnt3d axis, out List<Point3d> crossPoints, Tolerance tol);
		public void transformBy(Matrix3d tfm);
		public Pelvira.Geometry.BoundBlock getBoundBlock();

	}
}
