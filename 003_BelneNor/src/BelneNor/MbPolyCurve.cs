/*
 * Declares managed wrapper classes for many curve and surface kinds, each deriving from a more
 * general wrapper. The managed hierarchy thus mirrors chains such as MbChannelSurface,
 * MbFilletSurface, MbSmoothSurface, MbSurface. No class keeps its own state: both constructors of
 * each one pass either an MbRefItemPtr or a raw native MbRefItem pointer straight to the base. The
 * only logic here is MbHermit.HermitDerivative, which turns managed points and a vector into
 * native pointers and calls Module1.
 */
using BelneNor;

namespace BelneNor
{
	public class MbPolyCurve : BelneNor.MbCurve
	{
		/// <summary>
		/// Hands the wrapped reference to MbCurve unchanged; neither this class nor its subclasses
		/// check the native item's actual kind.
		/// </summary>
		public MbPolyCurve(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		/// <summary>
		/// The raw pointer goes to the base without a null test in this class.
		/// </summary>
		unsafe public MbPolyCurve(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbPolyCurve

	/// <summary>
	/// Sits two levels under MbCurve, by way of MbPolyCurve, so an MbBezier can be used wherever
	/// either base type is expected.
	/// </summary>
	public class MbBezier : BelneNor.MbPolyCurve
	{
		public MbBezier(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbBezier(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbBezier

	/// <summary>
	/// Base for the chamfer, fillet and channel wrappers below; it derives directly from MbSurface.
	/// </summary>
	public class MbSmoothSurface : BelneNor.MbSurface
	{
		public MbSmoothSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbSmoothSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbSmoothSurface

	/// <summary>
	/// MbChamferSurface and MbFilletSurface are siblings under MbSmoothSurface, so neither can
	/// stand in for the other.
	/// </summary>
	public class MbChamferSurface : BelneNor.MbSmoothSurface
	{
		public MbChamferSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbChamferSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbChamferSurface

	public class MbFilletSurface : BelneNor.MbSmoothSurface
	{
		public MbFilletSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbFilletSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbFilletSurface

	/// <summary>
	/// Three levels below MbSurface: first MbFilletSurface, then MbSmoothSurface, then MbSurface.
	/// </summary>
	public class MbChannelSurface : BelneNor.MbFilletSurface
	{
		public MbChannelSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbChannelSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbChannelSurface

	public class MbCharacterCurve : BelneNor.MbCurve
	{
		public MbCharacterCurve(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbCharacterCurve(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbCharacterCurve

	public partial class MbConeSurface : BelneNor.MbElementarySurface
	{
		/// <summary>
		/// Shares MbElementarySurface as its base with MbCylinderSurface.
		/// </summary>
		public MbConeSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbConeSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbConeSurface

	/// <summary>
	/// Derives from MbContour, and it is the only class here whose base is that wrapper.
	/// </summary>
	public class MbContourWithBreaks : BelneNor.MbContour
	{
		public MbContourWithBreaks(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbContourWithBreaks(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbContourWithBreaks

	public class MbCornerSurface : BelneNor.MbSurface
	{
		public MbCornerSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbCornerSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbCornerSurface

	public class MbCosinusoid : BelneNor.MbCurve
	{
		public MbCosinusoid(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbCosinusoid(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbCosinusoid

	public class MbCoverSurface : BelneNor.MbSurface
	{
		public MbCoverSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbCoverSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbCoverSurface

	/// <summary>
	/// Another MbPolyCurve subclass, alongside MbBezier, MbHermit and MbNurbs.
	/// </summary>
	public class MbCubicSpline : BelneNor.MbPolyCurve
	{
		public MbCubicSpline(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbCubicSpline(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbCubicSpline

	public class MbCurveBoundedSurface : BelneNor.MbSurface
	{
		public MbCurveBoundedSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbCurveBoundedSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbCurveBoundedSurface

	public class MbCylinderSurface : BelneNor.MbElementarySurface
	{
		public MbCylinderSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbCylinderSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbCylinderSurface

	public class MbLoftedSurface : BelneNor.MbSurface
	{
		public MbLoftedSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbLoftedSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbLoftedSurface

	/// <summary>
	/// Derives from MbLoftedSurface rather than directly from MbSurface.
	/// </summary>
	public class MbElevationSurface : BelneNor.MbLoftedSurface
	{
		public MbElevationSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbElevationSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbElevationSurface

	public class MbSweptSurface : BelneNor.MbSurface
	{
		public MbSweptSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbSweptSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbSweptSurface

	/// <summary>
	/// Middle of the chain MbExactionSurface, MbEvolutionSurface, MbSweptSurface;
	/// MbExpansionSurface and MbExtrusionSurface are its siblings.
	/// </summary>
	public class MbEvolutionSurface : BelneNor.MbSweptSurface
	{
		public MbEvolutionSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbEvolutionSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbEvolutionSurface

	public class MbExactionSurface : BelneNor.MbEvolutionSurface
	{
		public MbExactionSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbExactionSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbExactionSurface

	public class MbExpansionSurface : BelneNor.MbSweptSurface
	{
		public MbExpansionSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbExpansionSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbExpansionSurface

	public class MbExtrusionSurface : BelneNor.MbSweptSurface
	{
		public MbExtrusionSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbExtrusionSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbExtrusionSurface

	/// <summary>
	/// Like every class in this file except MbHermit, it adds nothing beyond its two constructors.
	/// </summary>
	public class MbGregorySurface : BelneNor.MbSurface
	{
		public MbGregorySurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbGregorySurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbGregorySurface

	public class MbGridSurface : BelneNor.MbSurface
	{
		public MbGridSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbGridSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbGridSurface

	/// <summary>
	/// Its constructors match those of every sibling class; its one extra member is the static
	/// HermitDerivative.
	/// </summary>
	public class MbHermit : BelneNor.MbPolyCurve
	{
		public MbHermit(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbHermit(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
		/// <summary>
		/// Static, so it needs no MbHermit instance. It reads NPtr from each of the four wrappers
		/// and passes them, with both parameter deltas, to Module1.HermitDerivative. A null wrapper
		/// argument throws NullReferenceException before the native call. Because the method
		/// returns void, any result has to come back through the native object behind derivative.
		/// </summary>
		unsafe public static void HermitDerivative(BelneNor.MbCartPoint pPrev, BelneNor.MbCartPoint point, BelneNor.MbCartPoint pNext, double paramDeltaPrev, double paramDeltaNext, BelneNor.MbVector derivative)
		{
			global::MbCartPoint* pPrevPtr;
			global::MbCartPoint* pointPtr;
			global::MbCartPoint* pNextPtr;
			global::MbVector* derivativePtr;
			pPrevPtr = pPrev.NPtr;
			derivativePtr = derivative.NPtr;
			pNextPtr = pNext.NPtr;
			pointPtr = point.NPtr;
			// The deltas are passed on unchanged; no check for zero or negative values is made
			// here.
			global::Module1.HermitDerivative(pPrevPtr, pointPtr, pNextPtr, paramDeltaPrev, paramDeltaNext, derivativePtr);
		}
	}; // MbHermit

	public class MbJoinSurface : BelneNor.MbSurface
	{
		public MbJoinSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbJoinSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbJoinSurface

	public class MbMeshSurface : BelneNor.MbSurface
	{
		public MbMeshSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbMeshSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbMeshSurface

	public class MbNurbs : BelneNor.MbPolyCurve
	{
		public MbNurbs(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbNurbs(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbNurbs

	/// <summary>
	/// Derives straight from MbCurve, not from MbPolyCurve.
	/// </summary>
	public class MbOffsetCurve : BelneNor.MbCurve
	{
		public MbOffsetCurve(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbOffsetCurve(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbOffsetCurve

	/// <summary>
	/// Derives straight from MbSurface.
	/// </summary>
	public class MbOffsetSurface : BelneNor.MbSurface
	{
		public MbOffsetSurface(BelneNor.MbRefItemPtr ptr)
			: base(ptr)
		{
		}
		unsafe public MbOffsetSurface(global::MbRefItem* ptr)
			: base(ptr)
		{
		}
	}; // MbOffsetSurface
} // namespace NetC3D
