namespace Pelvira.Geometry
{
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// API функциональных расширений платформы для сложной геометрии.
	/// </summary>
	public partial class GeomExtension
	{
			/// <summary>
			/// Only forwards to the native initGeomExt; nothing here tracks whether it was already
			/// called.
			/// </summary>
			public static void Initialize()
			{
				NativeMethods.initGeomExt();
			}

		/// <summary>
		/// Построить аппроксимацию контура КМП. 
		/// </summary>
		/// <param name="Polyline">[in]Исходный контур.</param>
		/// <param name="OffsetData">[in]Параметры построения КМП.</param>
		/// <returns>[out]Контур, построенный в результате смещения.</returns>
		public virtual hresult GetPolylineTrimmedOffset(Polyline3d Polyline, Polyline3d.PolylineOffsetData OffsetData)
		{
			// The base implementation always returns e_NotImplemented and leaves Polyline
			// untouched; a derived class has to supply the offset.
			return hresult.e_NotImplemented;
		}

		/// <summary>
		/// Переключить режим сбора данных для диагностики работы GetPolylineTrimmedOffset.
		/// </summary>
		/// <param name="Polyline">[in]Исходный контур.</param>
		/// <param name="OffsetData">[in]Параметры построения КМП.</param>
		/// <returns>Удалось ли переключить режим сбора данных. При переключении режима сбор данных очищается.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetTrimOfs_Test_StoreSample(Polyline3d Polyline, Polyline3d.PolylineOffsetData OffsetData)
		{
			// The base switches no sampling mode and always reports failure.
			return false;
		}

		/// <summary>
		/// Получить число собранных сэмплов.
		/// </summary>
		/// <returns>Число собранных сэмплов.</returns>
		public virtual int	GetTrimOfs_Test_GetTestSamplesNumber()
		{
			// The base reports zero samples, so no idxSample is valid for
			// GetTrimOfs_Test_DoTestSample here.
			return 0;
		}

		public virtual hresult	GetTrimOfs_Test_DoTestSample(int	idxSample)
		{
			return hresult.e_NotImplemented;
		}


		/// <summary>
		/// ResNurbs must be assigned before returning because it is an out parameter; the base sets
		/// it to null and ignores Tolerance.
		/// </summary>
		public virtual hresult ApproximateOffsetCurveBySpline(OffsetCurve3d OfsCurve, out NurbCurve3d ResNurbs, double Tolerance)
		{
			ResNurbs = null;
			return hresult.e_NotImplemented;
		}


	}
}
