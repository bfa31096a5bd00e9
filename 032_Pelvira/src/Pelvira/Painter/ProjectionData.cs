using System.Windows;
using Pelvira.Runtime;
using System.Windows.Media.Media3D;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.UI;


namespace Pelvira.Painter
{
	/// <summary>
	/// A mutable value type: reading it from a property returns a copy, so setting a field on that
	/// copy does not change the original.
	/// </summary>
	public struct ProjectionData
	{
		/// <summary>
		/// Перспектива, градусы
		/// </summary>
		double m_viewAngle_deg;

		public double ViewAngleDeg {
			get { return m_viewAngle_deg; }
			set { m_viewAngle_deg = value; }
		}
		/// <summary>
		/// Положение камеры
		/// </summary>
		Point3d m_eye;

		public Point3d Eye {
			get { return m_eye; }
			set { m_eye = value; }
		}

		/// <summary>
		/// Вектор взгляда из камеры
		/// </summary>
		Vector3d m_fwDirection;

		public Vector3d DirectionFw {
			get { return m_fwDirection; }
			set { m_fwDirection = value; }
		}

		/// <summary>
		/// Направление вверх в камере
		/// </summary>
		Vector3d m_upDirection;

		public Vector3d DirectionUp {
			get { return m_upDirection; }
			set { m_upDirection = value; }
		}

	}
}
