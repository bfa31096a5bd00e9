using System;
using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// Wraps a native displacement calculator; every call goes through the pointer held in the base
	/// class.
	/// </summary>
	public unsafe partial class MbDisplacementCalculator : NativeObjectWrapperBase
	{
	    internal unsafe MbDisplacementCalculator(global::MbDisplacementCalculator* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		/// <summary>
		/// The values are cast directly to the native enum, so their order must stay the same as
		/// the native declaration.
		/// </summary>
		public enum MbeDisplacementType
		{
			/// <summary>
			///      the displacement of inner edge by inner edge
			/// </summary>
			dt_InIn,

			/// <summary>
			///      the displacement of outer edge by inner edge
			/// </summary>
			dt_OutIn,

			/// <summary>
			///      the displacement of inner edge by outer edge
			/// </summary>
			dt_InOut,

			/// <summary>
			///      the displacement of outer edge by outer edge
			/// </summary>
			dt_OutOut,

			/// <summary>
			///      the displacement of the outer edge by the midline
			/// </summary>
			dt_OutProj,

			/// <summary>
			///      the displacement of the inner edge by the midline
			/// </summary>
			dt_InProj,

			/// <summary>
			///     the displacement of the center curve by the mid line
			/// </summary>
			dt_Center,

			/// <summary> The sheet-metal features' (012) own displacement kinds. </summary>
			None,
			MbeOnWidthBend,
			MbeOnDistFromTangEdges,
			MbeOnInternalRadius,
			MbeOnInnerBend,
			MbeOnThickness,
			MbeOnExternalRadius,
			ByBendEdge,
			BySelectedEdge
		};

			/// <summary>
		///     Return value of the specified displacement type <paramref name="type"/>.
		/// </summary>
		/// <param name="type">Specified type of displacement</param>
		/// <returns>Displacement value</returns>
		public double CalcDisplacement(MbeDisplacementType type)
			{
				// KeepAlive after the call keeps the wrapper reachable while the native code uses
				// RootNPtr.
				double r = Module1.lyr(RootNPtr, (global::MbDisplacementCalculator.MbeDisplacementType)type);
				GC.KeepAlive(this);
				return r;
			}

		/// <summary>
		///     Find the radius corresponding to the specified displacement <paramref name="displacement"/>.
		/// </summary>
		/// <param name="type">Specified type of displacement</param>
		/// <param name="displacement">Displacement value</param>
		/// <returns></returns>
		/// <status>Approved</status>
		/// <note>
		///     If as a result of the calculations it turns out that the radius is less than zero, 
		///     then the method will return an error "#c3dError.Error3D".
		/// </note>
		public double CalcRadiusByDisplacement(MbeDisplacementType type, double displacement)
			{
				// A negative radius is reported as an error by the native side, as the note above
				// says.
				double r = Module1.lyq(RootNPtr, (global::MbDisplacementCalculator.MbeDisplacementType)type, displacement);
				GC.KeepAlive(this);
				return r;
			}

		/////////////////////////////////////////////////////////////////////////////////////
		///  Non-public API
		/////////////////////////////////////////////////////////////////////////////////////
		internal global::MbDisplacementCalculator* NPtr => RootNPtr;


		internal global::MbDisplacementCalculator* NRef => RootNPtr;

		/// <summary>
		/// Setting a pointer never takes ownership and never deletes the current object, so the
		/// caller keeps ownership of both.
		/// </summary>
		public IntPtr MPtr
		{
			get
			{
				return new IntPtr(RootNPtr);
			}
			set
			{
				ReplaceNPtr((global::MbDisplacementCalculator*)value.ToPointer(), false/*pointerOwner*/, false/*needDeleteExistingObj*/);
			}
		}
	}
}
