using System;

namespace Pelvira
{
	namespace Geometry
	{
		/// <summary>
		/// Tolerance - точность геометрии.
		/// </summary>
		/// <remarks>
		/// Не нужно путать эту структуру с "константами" кернела, расположенными в TOLER.H.
		/// Это просто хранилище описаний для двух видов погрешности - метрической и угловой.
		/// Аналоги: CNTools.McTolerance,McksGeomTolerance.
		/// </remarks>
		[Serializable]
		public struct Tolerance : Pelvira.IMcSerializable
		{
			internal double m_equalVector;
			internal double m_equalPoint;

			#region constructors
			public Tolerance(double equalPoint, double equalVector)
			{
				m_equalPoint  = equalPoint;
				m_equalVector = equalVector;
			}
			/// <summary>One value for both the point and the vector tolerance.</summary>
			public Tolerance(double equal) : this(equal, equal) { }
			/// <summary>
			/// The native getters are read in a different order from the IntPtr constructor; the
			/// order has no effect, since each only fills its own field.
			/// </summary>
			internal unsafe Tolerance( McGeTol* unmanagedPointer)
			{
				m_equalVector = Module1.ira(unmanagedPointer);
				m_equalPoint = Module1.ijc(unmanagedPointer);
			}
			/// <summary>
			/// A null pointer leaves both tolerances at zero through this(), with no exception.
			/// </summary>
			internal unsafe Tolerance(IntPtr unmanagedPointer) : this()
			{
				McGeTol* ptr = (McGeTol*)unmanagedPointer.ToPointer();
				if ( ptr != null)
				{
					m_equalPoint  = Module1.ijc(ptr);
					m_equalVector = Module1.ira(ptr);
				}
			}
			#endregion
			/// <summary>
			/// Writes the managed values into the native object the caller supplies and returns the
			/// same pointer; this allocates nothing.
			/// </summary>
			internal static unsafe McGeTol* CreateNativeCopy(McGeTol* a, Tolerance tolManaged)
			{
				Module1.iky(a, tolManaged.m_equalPoint, tolManaged.m_equalVector);
				return a;
			}
			/// <summary>A native copy for an engine call, in a scratch slot.</summary>
			internal unsafe McGeTol* op_Implicit() => CreateNativeCopy((McGeTol*)NativeScratch.Matrix(), this);
			#region implementation_IMcSerializable
			public hresult OnMcSerialization( McSerializationInfo info )
			{
				if (null == info)
					return hresult.e_InvalidArg;
				info.Add("Major", _MajorVersion);
				info.Add("Minor", _MinorVersion);
				info.Add("Point", m_equalPoint);
				info.Add("Vector", m_equalVector);
				return hresult.s_Ok;
			}
			public hresult OnMcDeserialization( McSerializationInfo info )
			{
				if (null == info)
					return hresult.e_InvalidArg;
				int major = -1, minor = -1;
				info.GetValue("Major", out major);
				info.GetValue("Minor", out minor);
				// Data written by a newer major version is not parsed; it asks to be kept as a
				// proxy so it is not lost.
				if (major > 1)
					return hresult.e_MakeMeProxy;
				// Only major version 1 is read. A missing or older major stays -1 or less and
				// gives e_Fail.
				if (1 == major)
				{
					info.GetValue("Point", out m_equalPoint);
					info.GetValue("Vector", out m_equalVector);
					return hresult.s_Ok;
				}
				else
					return hresult.e_Fail;
			}
			#endregion
			#region managed_properties
			public double EqualPoint { get { return m_equalPoint; } }
			public double EqualVector { get { return m_equalVector; } }
			/// <summary>Tolerance the geometry uses when a caller gives none.</summary>
			public static Tolerance Global { get; set; } = new Tolerance(1e-10, 1e-10);
			
			/// <summary>
			/// GetEffectiveTolerance - Возвращает tolerance с эффективной точностью по точкам
			/// maxSpaceGabarite - максимальный габариты пространства
			/// </summary>
			/// <returns>
			/// Tolerance
			/// </returns>
			/// <remarks>
			/// Если эффективная точность больше заданной точности 
			/// то возвращаем эффективное значение
			/// иначе возвращаем заданное значение током 
			/// </remarks>
			public Tolerance GetEffectiveTolerance(double maxSpaceGabarite)
			{
				// Only the point tolerance is made effective for the space size; the vector
				// tolerance is passed through unchanged.
				return new Tolerance(Module1.EFF_TOL(maxSpaceGabarite, m_equalPoint), m_equalVector);
			}
			/// <summary>
			/// GetEffectiveTolerance2 - Возвращает tolerance с эффективной точностью по точкам2, нежели предыдущая функция. 
			/// maxSpaceGabarite1 - максимальный габарит пространства 
			/// maxSpaceGabarite2 - максимальная протяженность (длина кривой или дуга контура)
			/// NumSignificantDecimalDigits - число значащих десятичных знаков
			/// </summary>
			/// <returns>
			/// Tolerance
			/// </returns>
			/// <remarks>
			/// maxSpaceGabarite1 - максимальный габарит пространства 
			/// maxSpaceGabarite2 - максимальная протяженность (длина кривой или дуга контура), 
			/// NumSignificantDecimalDigits - число значащих десятичных знаков
			/// </remarks>
			public Tolerance GetEffectiveTolerance2(double maxSpaceGabarite1, double maxSpaceGabarite2, int NumSignificantDecimalDigits)
			{
				// As with GetEffectiveTolerance, only the point tolerance depends on the sizes and
				// the digit count; the vector tolerance is kept as is.
				Tolerance retval = new Tolerance(Module1.EFF_TOL2(maxSpaceGabarite1, maxSpaceGabarite2, m_equalPoint, 
					NumSignificantDecimalDigits), m_equalVector);
				return retval;
			}

			#endregion managed_properties
			#region class_specific
			private static int _MinorVersion = 1;
			private static int _MajorVersion = 1;
			#endregion
		} 
	}
};
